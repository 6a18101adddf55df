/*
 * Links a magic id to a character index with a level, train point, train level and in-use value,
 * and nests the full Magic record under tag 6. IsInUse is an int, not a bool, so the class does
 * not limit it to two values.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumMagic
    {
        [ProtoMember(1)]
        public int HMIdx { get; set; }
        [ProtoMember(2)]
        public int MagicID { get; set; }
        [ProtoMember(3)]
        public int HumIdx { get; set; }
        [ProtoMember(4)]
        public int Level { get; set; }
        [ProtoMember(5)]
        public int TrainPoint { get; set; }
        [ProtoMember(6)]
        public Magic MagicInfo { get; set; }
        [ProtoMember(7)]
        public int TrainLevel { get; set; }
        [ProtoMember(8)]
        public int IsInUse { get; set; }
    }
}
