/*
 * Holds one user account record as a protobuf-net message: id, email, password string, balance,
 * add time, state and a RePwd string. Upwd and RePwd are separate strings, and the class neither
 * compares them nor checks any field.
 */
using System;
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Users
    {
        [ProtoMember(1)]
        public int Userid { get; set; }
        [ProtoMember(2)]
        public string Uemail { get; set; }
        [ProtoMember(3)]
        public string Upwd { get; set; }
        [ProtoMember(4)]
        public int Ubalance { get; set; }
        [ProtoMember(5)]
        public DateTime Uaddtime { get; set; }
        [ProtoMember(6)]
        public int Ustate { get; set; }
        [ProtoMember(7)]
        public string RePwd { get; set; }
    }
}
