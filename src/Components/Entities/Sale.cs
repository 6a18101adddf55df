/*
 * Describes one listing as a protobuf-net message: an id, an HIId, gold and diamond amounts, the
 * time it was added, the nested HumItems record, a seller name and seller id, and a buyer held as
 * an int. Because HumItems itself nests Items, one Sale carries three levels of message.
 */
using System;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Sale
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        [ProtoMember(2)]
        public int HIId { get; set; }
        [ProtoMember(3)]
        public int Gold { get; set; }
        [ProtoMember(4)]
        public int Diamond { get; set; }
        [ProtoMember(5)]
        public DateTime AddTime { get; set; }
        [ProtoMember(6)]
        public HumItems HumItems { get; set; }
        [ProtoMember(7)]
        public string Saler { get; set; }
        [ProtoMember(8)]
        public int Buyer { get; set; }
        [ProtoMember(9)]
        public int SalerId { get; set; }
    }
}
