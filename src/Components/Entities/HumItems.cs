/*
 * Describes one held item as a protobuf-net message. It links a character index to an item index,
 * records where the item is stored and how many there are, and carries its own AC, DC, MC, MAC,
 * SC, Luck, HP and MP values plus maker details. The Items member under tag 6 nests a full Items
 * record, so each serialized instance carries those base values alongside its own.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumItems
    {
        /// <summary>
        /// Idx is a long while HumIdx and ItemIdx are ints; narrowing it to int would cut off
        /// values above 2,147,483,647.
        /// </summary>
        [ProtoMember(1)]
        public long Idx { get; set; }
        [ProtoMember(2)]
        public int HumIdx { get; set; }
        [ProtoMember(3)]
        public int ItemIdx { get; set; }
        [ProtoMember(4)]
        public int StoreWhere { get; set; }
        [ProtoMember(5)]
        public int Count { get; set; }
        [ProtoMember(6)]
        public Items Items { get; set; }

        [ProtoMember(7)]
        public int AC { get; set; }

        [ProtoMember(8)]
        public int DC { get; set; }

        [ProtoMember(9)]
        public int MC { get; set; }

        [ProtoMember(10)]
        public int MAC { get; set; }

        [ProtoMember(11)]
        public int SC { get; set; }

        [ProtoMember(12)]
        public int Luck { get; set; }

        [ProtoMember(13)]
        public int HP { get; set; }

        [ProtoMember(14)]
        public int MP { get; set; }

        [ProtoMember(15)]
        public bool IsNew { get; set; }

        [ProtoMember(16)]
        public int MakeCount { get; set; }

        [ProtoMember(17)]
        public string Maker { get; set; }
    }
}
