/*
 * Bundles a list of Monster records and a list of Items records; an empty list writes no elements,
 * so a reader cannot tell it apart from a null list.
 */
using System.Collections.Generic;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class MonsterInMapData
    {
        [ProtoMember(1)]
        public List<Monster> MonsterList { get; set; }
        [ProtoMember(2)]
        public List<Items> MonsterItemList { get; set; }
    }
}
