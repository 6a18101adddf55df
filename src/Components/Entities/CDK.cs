/*
 * Protobuf-net message of six fields. The tag number in each ProtoMember, not the property name,
 * identifies a field on the wire, so tags must stay fixed once data has been written.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class CDK
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        [ProtoMember(2)]
        public string cdk { get; set; }
        [ProtoMember(3)]
        public string PWD { get; set; }
        [ProtoMember(4)]
        public int State { get; set; }
        [ProtoMember(5)]
        public int Value { get; set; }
        [ProtoMember(6)]
        public string sCharName { get; set; }
    }
}
