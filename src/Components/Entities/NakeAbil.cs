/*
 * Holds one set of base values per Idx as a protobuf-net message, with Level, Exp and Job
 * alongside Ac, Mac, Mc, Sc, Dc, HP and MP. Only some values have a max partner (MaxDC, MaxMC,
 * MaxSc, MaxAc), and tags do not follow property order: Dc sits at 7 between HP and MP, and the
 * max values are spread over tags 10, 11, 14 and 15.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class NakeAbil
    {
        [ProtoMember(1)]
        public int Idx { get; set; }
        [ProtoMember(2)]
        public int Ac { get; set; }
        [ProtoMember(3)]
        public int Mac { get; set; }
        [ProtoMember(4)]
        public int Mc { get; set; }
        [ProtoMember(5)]
        public int Sc { get; set; }
        [ProtoMember(6)]
        public int HP { get; set; }
        [ProtoMember(7)]
        public int Dc { get; set; }
        [ProtoMember(8)]
        public int MP { get; set; }
        [ProtoMember(9)]
        public int Level { get; set; }
        [ProtoMember(10)]
        public int MaxDC { get; set; }
        [ProtoMember(11)]
        public int MaxMC { get; set; }
        [ProtoMember(12)]
        public int Exp { get; set; }
        [ProtoMember(13)]
        public int Job { get; set; }
        [ProtoMember(14)]
        public int MaxSc { get; set; }
        [ProtoMember(15)]
        public int MaxAc { get; set; }

    }
}
