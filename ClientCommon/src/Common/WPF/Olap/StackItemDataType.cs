/*
 * Data-contract enum of a stack item's value kind; members serialize under their own names.
 */
using System.Runtime.Serialization;

namespace Velvotra.Common.WPF.Olap
{
    [DataContract]
    public enum StackItemDataType
    {
        [EnumMember]
        None,
        [EnumMember]
        DateTime,
        [EnumMember]
        String,
        [EnumMember]
        Double,
        [EnumMember]
        Int
    }
}
