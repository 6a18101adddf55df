/*
 * Links a monster name to a map code, both strings, with an int MIMID, as a three-field
 * protobuf-net message.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class MonsterInMap
    {
        [ProtoMember(1)]
        public string MonsterName { get; set; }
        [ProtoMember(2)]
        public int MIMID { get; set; }
        [ProtoMember(3)]
        public string MapCode { get; set; }
    }
}
