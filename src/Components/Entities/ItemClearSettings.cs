/*
 * Holds a character name and a single Settings string; the class does not parse or check what the
 * string contains.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class ItemClearSettings
    {
        [ProtoMember(1)]
        public string Settings { get; set; }
        [ProtoMember(2)]
        public string sChrName { get; set; }
    }
}
