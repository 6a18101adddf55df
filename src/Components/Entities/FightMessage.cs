/*
 * Describes one exchange in a fight as a protobuf-net message: both sides' names, life and mp, the
 * damage and skill name, the round number, drop and message text, experience and a level-up flag.
 * Tags run 1 to 13 in order, and any new field needs a fresh tag number so that readers without it
 * skip it.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class FightMessage
    {
        [ProtoMember(1)]
        public string AttackerName { get; set; }
        [ProtoMember(2)]
        public string DefenserName { get; set; }
        [ProtoMember(3)]
        public int AttackDemage { get; set; }
        [ProtoMember(4)]
        public string SkillName { get; set; }
        [ProtoMember(5)]
        public int AttackerLife { get; set; }
        [ProtoMember(6)]
        public int DefenserLife { get; set; }
        [ProtoMember(7)]
        public string DropMessage { get; set; }
        [ProtoMember(8)]
        public int Exp { get; set; }
        [ProtoMember(9)]
        public bool IsLevelUp { get; set; }
        [ProtoMember(10)]
        public int AttackerMp { get; set; }
        [ProtoMember(11)]
        public int DefenserMp { get; set; }
        [ProtoMember(12)]
        public int Round { get; set; }
        [ProtoMember(13)]
        public string Message { get; set; }
    }
}
