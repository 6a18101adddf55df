/*
 * Names two characters, HumName and OtherHumName, in a two-field protobuf-net message.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumFightHum
    {
        [ProtoMember(1)]
        public string HumName { get; set; }
        [ProtoMember(2)]
        public string OtherHumName { get; set; }
    }
}
