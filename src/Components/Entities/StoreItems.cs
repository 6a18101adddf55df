/*
 * Links a HumItemsIdx and a UserID under its own Idx as a three-field protobuf-net message;
 * HumItemsIdx is an int while HumItems.Idx is a long.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class StoreItems
    {
        [ProtoMember(1)]
        public int Idx { get; set; }
        [ProtoMember(2)]
        public int HumItemsIdx { get; set; }
        [ProtoMember(3)]
        public int UserID { get; set; }
    }
}
