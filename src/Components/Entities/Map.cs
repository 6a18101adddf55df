/*
 * Holds a map's numeric id, its name and a MapCode string as a three-field protobuf-net message;
 * MonsterInMap also refers to maps by a string MapCode.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Map
    {
        [ProtoMember(1)]
        public int MapID { get; set; }
        [ProtoMember(2)]
        public string MapName { get; set; }
        [ProtoMember(3)]
        public string MapCode { get; set; }
    }
}
