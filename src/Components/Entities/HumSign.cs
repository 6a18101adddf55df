/*
 * Records a sign entry for one character index as a protobuf-net message: an id, the sign time and
 * a sign count.
 */
using System;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumSign
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        [ProtoMember(2)]
        public int HumIdx { get; set; }
        [ProtoMember(3)]
        public DateTime SignTime { get; set; }
        [ProtoMember(4)]
        public int SignCount { get; set; }
    }
}
