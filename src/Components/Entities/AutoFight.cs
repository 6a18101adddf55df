/*
 * Carries a map code, a character name and an offline time as a protobuf-net message with tags 1
 * to 3; here MapCode is an int.
 */
using System;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class AutoFight
    {
        [ProtoMember(1)]
        public int MapCode { get; set; }
        [ProtoMember(2)]
        public string sChrName { get; set; }
        [ProtoMember(3)]
        public DateTime OffLineTime { get; set; }
    }
}
