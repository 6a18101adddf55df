/*
 * Protobuf contract for a character's level and experience figures, and for AC, MAC, DC, MC and
 * SC, each paired with its Max value. The ProtoMember numbers 1 to 13 are the wire field tags.
 * Client and server agree only while these tags stay unchanged, whatever the property names or
 * order.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Ability
    {
        [ProtoMember(1)]
        public int Level { get; set; }
        [ProtoMember(2)]
        public int Exp { get; set; }
        [ProtoMember(3)]
        public int MaxExp { get; set; }
        [ProtoMember(4)]
        public int AC { get; set; }
        [ProtoMember(5)]
        public int MaxAc { get; set; }
        [ProtoMember(6)]
        public int MAC { get; set; }
        [ProtoMember(7)]
        public int MaxMac { get; set; }
        [ProtoMember(8)]
        public int DC { get; set; }
        [ProtoMember(9)]
        public int MaxDc { get; set; }
        [ProtoMember(10)]
        public int MC { get; set; }
        [ProtoMember(11)]
        public int MaxMc { get; set; }
        [ProtoMember(12)]
        public int SC { get; set; }
        [ProtoMember(13)]
        public int MaxSc { get; set; }
    }
}
