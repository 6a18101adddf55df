/*
 * Pairs a character index with a character name as a two-field protobuf-net message.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumDataIndex
    {
        [ProtoMember(1)]
        public int nIdx { get; set; }
        [ProtoMember(2)]
        public string sChrName { get; set; }
    }
}
