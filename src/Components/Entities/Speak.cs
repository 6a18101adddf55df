/*
 * Carries a character index, a type id and a text content string as a three-field protobuf-net
 * message.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Speak
    {
        [ProtoMember(1)]
        public int HumIdx { get; set; }
        [ProtoMember(2)]
        public int TypeId { get; set; }
        [ProtoMember(3)]
        public string SpeakContent { get; set; }
    }
}
