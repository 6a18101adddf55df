/*
 * Holds one entry as a protobuf-net message: a monster name, gold, diamond and experience amounts,
 * and Equip and HumName strings. It refers to the monster by name rather than by Monster.Idx and
 * never parses Equip.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Tower
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        [ProtoMember(2)]
        public string MonsterName { get; set; }
        [ProtoMember(3)]
        public int Gold { get; set; }
        [ProtoMember(4)]
        public int Diamond { get; set; }
        [ProtoMember(5)]
        public int Exp { get; set; }
        [ProtoMember(6)]
        public string Equip { get; set; }
        [ProtoMember(7)]
        public string HumName { get; set; }
    }
}
