/*
 * Stores one character entry's listing data as a protobuf-net message: index, name, account, two
 * deletion flags, a selection flag, a modification date, a count, a head id and the last logout
 * time. The two deletion flags are independent booleans, so the class allows both, either or
 * neither to be set.
 */
using System;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumInfo
    {
        [ProtoMember(1)]
        public int nIndx { get; set; }
        [ProtoMember(2)]
        public string sChrName { get; set; }
        [ProtoMember(3)]
        public string nAccount { get; set; }
        [ProtoMember(4)]
        public bool boDeleted { get; set; }
        [ProtoMember(5)]
        public bool boGMDeleted { get; set; }
        [ProtoMember(6)]
        public bool obSelected { get; set; }
        [ProtoMember(7)]
        public DateTime dModDate { get; set; }
        [ProtoMember(8)]
        public int btCount { get; set; }
        [ProtoMember(9)]
        public int HeadId { get; set; }
        [ProtoMember(10)]
        public DateTime LastLogOutTime { get; set; }
    }
}
