/*
 * Gathers one character's saved state into a single protobuf-net message: name and current map,
 * currencies, ability ids, login details, fight counters and a set of timed bonuses. The bonuses
 * come as pairs, each Add value followed by a DateTime under the next tag (AddDC/DCTime,
 * AddMc/MCTime, AddSc/SCTime, AddHP/HPTime, AddMP/MPTime, AddAC/ACTime, AddMAC/MACTime). The class
 * enforces no link between a bonus and its time.
 */
using System;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class HumData
    {
        [ProtoMember(1)]
        public int nIdx { get; set; }
        [ProtoMember(2)]
        public string sChrName { get; set; }
        [ProtoMember(3)]
        public string sCurMap { get; set; }
        [ProtoMember(4)]
        public bool btSex { get; set; }
        [ProtoMember(5)]
        public int btJob { get; set; }
        [ProtoMember(6)]
        public int nGold { get; set; }
        [ProtoMember(7)]
        public int nBindGold { get; set; }
        [ProtoMember(8)]
        public int nAbilID { get; set; }
        [ProtoMember(9)]
        public int nNakedAbilID { get; set; }
        [ProtoMember(10)]
        public int nNakedAbilCount { get; set; }
        [ProtoMember(11)]
        public DateTime LoginTime { get; set; }
        [ProtoMember(12)]
        public string LoginAddr { get; set; }
        [ProtoMember(13)]
        public int nGameDiamond { get; set; }
        [ProtoMember(14)]
        public int nGameGrid { get; set; }
        [ProtoMember(15)]
        public int nPKPoint { get; set; }
        [ProtoMember(16)]
        public int nIncSpell { get; set; }
        [ProtoMember(17)]
        public int nIncHealing { get; set; }
        [ProtoMember(18)]
        public float dBodyLuck { get; set; }
        [ProtoMember(19)]
        public int nExpRate { get; set; }
        /// <summary>
        /// nExpTime is a string, unlike the DateTime time fields below, so any time it holds is
        /// text that this class never parses.
        /// </summary>
        [ProtoMember(20)]
        public string nExpTime { get; set; }
        /// <summary>
        /// Nested object written as a sub-message under tag 21, so its type must be one
        /// protobuf-net can serialize; a null value is simply not written.
        /// </summary>
        [ProtoMember(21)]
        public Ability ablility { get; set; }
        [ProtoMember(22)]
        public int HumInfoIdx { get; set; }
        [ProtoMember(23)]
        public int AddDC { get; set; }
        [ProtoMember(24)]
        public DateTime DCTime { get; set; }
        [ProtoMember(25)]
        public int AddMc { get; set; }
        [ProtoMember(26)]
        public DateTime MCTime { get; set; }
        [ProtoMember(27)]
        public int AddSc { get; set; }
        [ProtoMember(28)]
        public DateTime SCTime { get; set; }
        [ProtoMember(29)]
        public int AddHP { get; set; }
        [ProtoMember(30)]
        public DateTime HPTime { get; set; }
        [ProtoMember(31)]
        public int AddMP { get; set; }
        [ProtoMember(32)]
        public DateTime MPTime { get; set; }

        /// <summary>
        /// Tags jump from 32 to 34, so no member uses 33. Tags only need to be unique, but giving a
        /// new member a number that stored data already uses would make old bytes land in the wrong
        /// member.
        /// </summary>
        [ProtoMember(34)]
        public DateTime SignTime { get; set; }
        /// <summary>
        /// TotalFightCount and TowerFightCount are doubles while JjcFightCount under tag 43 is an
        /// int; changing a member's type under an existing tag would make values written earlier
        /// read back wrongly.
        /// </summary>
        [ProtoMember(35)]
        public double TotalFightCount { get; set; }
        [ProtoMember(36)]
        public float VipRate { get; set; }

        [ProtoMember(37)]
        public double TowerFightCount { get; set; }
        [ProtoMember(38)]
        public bool IsInFighting { get; set; }

        [ProtoMember(39)]
        public int AddAC { get; set; }
        [ProtoMember(40)]
        public DateTime ACTime { get; set; }

        [ProtoMember(41)]
        public int AddMAC { get; set; }
        [ProtoMember(42)]
        public DateTime MACTime { get; set; }

        [ProtoMember(43)]
        public int JjcFightCount { get; set; }
    }
}
