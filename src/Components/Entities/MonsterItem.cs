/*
 * Links a monster name to an item name, with MinPoint, MaxPoint and a Count, as a protobuf-net
 * message; the class does not check that MinPoint is at most MaxPoint.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class MonsterItem
    {
        [ProtoMember(1)]
        public string MonsterName { get; set; }
        [ProtoMember(2)]
        public int MIID { get; set; }
        [ProtoMember(3)]
        public int MinPoint { get; set; }
        [ProtoMember(4)]
        public int MaxPoint { get; set; }
        [ProtoMember(5)]
        public string ItemName { get; set; }
        [ProtoMember(6)]
        public int Count { get; set; }
    }
}
