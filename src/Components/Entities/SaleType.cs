/*
 * Carries a type id and a page index as a two-field protobuf-net message.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class SaleType
    {
        [ProtoMember(1)]
        public int TypeId { get; set; }
        [ProtoMember(2)]
        public int PageIndex { get; set; }
    }
}
