/*
 * Names a character and a monster by their name strings in a two-field protobuf-net message.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumFightMonster
    {
        [ProtoMember(1)]
        public string HumName { get; set; }
        [ProtoMember(2)]
        public string MonsterName { get; set; }
    }
}
