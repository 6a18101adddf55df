/*
 * Defines one magic's static values as a protobuf-net message: id, name, effect type and effect,
 * Spell/Power/MAXPower, a matching Def set, job, three requirement-and-train pairs, delay and
 * description. HumMagic nests this type under its own tag 6, so changing a tag here changes how
 * stored HumMagic records read back.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Magic
    {
        [ProtoMember(1)]
        public int MagicID { get; set; }
        [ProtoMember(2)]
        public string MagicName { get; set; }
        [ProtoMember(3)]
        public int EffectType { get; set; }
        [ProtoMember(4)]
        public int Effect { get; set; }
        [ProtoMember(5)]
        public int Spell { get; set; }
        [ProtoMember(6)]
        public int Power { get; set; }
        [ProtoMember(7)]
        public int MAXPower { get; set; }
        [ProtoMember(8)]
        public int DefSpell { get; set; }
        [ProtoMember(9)]
        public int DefPower { get; set; }
        [ProtoMember(10)]
        public int DefMaxPower { get; set; }
        [ProtoMember(11)]
        public int Job { get; set; }
        /// <summary>
        /// NeedL1/L1Train, NeedL2/L2Train and NeedL3/L3Train follow each other as three pairs under
        /// tags 12 to 17, and the class does not check that they rise from one pair to the next.
        /// </summary>
        [ProtoMember(12)]
        public int NeedL1 { get; set; }
        [ProtoMember(13)]
        public int L1Train { get; set; }
        [ProtoMember(14)]
        public int NeedL2 { get; set; }
        [ProtoMember(15)]
        public int L2Train { get; set; }
        [ProtoMember(16)]
        public int NeedL3 { get; set; }
        [ProtoMember(17)]
        public int L3Train { get; set; }
        [ProtoMember(18)]
        public int Delay { get; set; }
        [ProtoMember(19)]
        public string Descr { get; set; }
    }
}
