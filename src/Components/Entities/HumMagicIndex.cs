/*
 * Carries only a magic id, a character index and an in-use value, which HumMagic also has but
 * under tags 2, 3 and 8, so bytes of one type do not read as the other.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumMagicIndex
    {
        [ProtoMember(1)]
        public int MagicID { get; set; }
        [ProtoMember(2)]
        public int HumIdx { get; set; }
        [ProtoMember(3)]
        public int IsInUse { get; set; }
    }
}
