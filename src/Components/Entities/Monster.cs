/*
 * Defines one monster type's static values as a protobuf-net message: index, name, race and
 * appearance numbers, level, flags, experience, HP and MP, defence and damage values, and speed
 * and walking timings, under tags 1 to 23 in order. MonsterInMapData sends lists of these, while
 * MonsterInMap, MonsterItem and Tower refer to a monster by its name string rather than by Idx.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Monster
    {
        [ProtoMember(1)]
        public int Idx { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public int Race { get; set; }
        [ProtoMember(4)]
        public int RaceImg { get; set; }
        [ProtoMember(5)]
        public int Appr { get; set; }
        [ProtoMember(6)]
        public int Lvl { get; set; }
        /// <summary>
        /// Undead and CoolEye are ints, not bools, so the class allows any int value in them.
        /// </summary>
        [ProtoMember(7)]
        public int Undead { get; set; }
        [ProtoMember(8)]
        public int CoolEye { get; set; }
        [ProtoMember(9)]
        public int Exp { get; set; }
        [ProtoMember(10)]
        public int HP { get; set; }
        [ProtoMember(11)]
        public int MP { get; set; }
        [ProtoMember(12)]
        public int AC { get; set; }
        [ProtoMember(13)]
        public int MAC { get; set; }
        /// <summary>
        /// DC and DCMAX form a pair under tags 14 and 15, while MC and SC have no max partner;
        /// nothing here checks DC against DCMAX.
        /// </summary>
        [ProtoMember(14)]
        public int DC { get; set; }
        [ProtoMember(15)]
        public int DCMAX { get; set; }
        [ProtoMember(16)]
        public int MC { get; set; }
        [ProtoMember(17)]
        public int SC { get; set; }
        [ProtoMember(18)]
        public int SPEED { get; set; }
        [ProtoMember(19)]
        public int HIT { get; set; }
        [ProtoMember(20)]
        public int WALK_SPD { get; set; }
        [ProtoMember(21)]
        public int WALKSTEP { get; set; }
        [ProtoMember(22)]
        public int WALKWAIT { get; set; }
        [ProtoMember(23)]
        public int ATTACK_SPD { get; set; }
    }
}
