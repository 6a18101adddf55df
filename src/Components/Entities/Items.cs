/*
 * Defines one item type's static values as a protobuf-net message: id, name, mode, shape, weight,
 * appearance numbers, durability cap, stat pairs, requirements, price and stock. Each stat is a
 * pair of ints (AC/AC2, Mac/Mac2, DC/DC2, MC/MC2, SC/SC2) under tags 11 to 20, and nothing orders
 * the two values of a pair. HumItems nests this type and MonsterInMapData lists it, so changing a
 * tag here also changes how those messages read back.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Items
    {
        [ProtoMember(1)]
        public int ItemID { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public int StdMode { get; set; }
        [ProtoMember(4)]
        public int Shape { get; set; }
        [ProtoMember(5)]
        public int Weight { get; set; }
        [ProtoMember(6)]
        public int AniCount { get; set; }
        [ProtoMember(7)]
        public int Source { get; set; }
        [ProtoMember(8)]
        public int Reserved { get; set; }
        [ProtoMember(9)]
        public int Looks { get; set; }
        [ProtoMember(10)]
        public int DuraMax { get; set; }
        [ProtoMember(11)]
        public int AC { get; set; }
        [ProtoMember(12)]
        public int AC2 { get; set; }
        [ProtoMember(13)]
        public int Mac { get; set; }
        [ProtoMember(14)]
        public int Mac2 { get; set; }
        [ProtoMember(15)]
        public int DC { get; set; }
        [ProtoMember(16)]
        public int DC2 { get; set; }
        [ProtoMember(17)]
        public int MC { get; set; }
        [ProtoMember(18)]
        public int MC2 { get; set; }
        [ProtoMember(19)]
        public int SC { get; set; }
        [ProtoMember(20)]
        public int SC2 { get; set; }
        [ProtoMember(21)]
        public int Need { get; set; }
        [ProtoMember(22)]
        public int NeedLevel { get; set; }
        /// <summary>
        /// Price and Stock are independent ints with no range check, so negative values pass
        /// through serialization unchanged.
        /// </summary>
        [ProtoMember(23)]
        public int Price { get; set; }
        [ProtoMember(24)]
        public int Stock { get; set; }

    }
}
