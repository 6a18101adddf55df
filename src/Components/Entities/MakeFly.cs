/*
 * Pairs a character index with an int Type in a two-field protobuf-net message.
 */
using System;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class MakeFly
    {
        [ProtoMember(1)]
        public int HumIdx { get; set; }
        [ProtoMember(2)]
        public int Type { get; set; }
    }
}
