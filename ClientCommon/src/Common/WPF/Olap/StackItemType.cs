/*
 * Stack item kind: measures are 1, properties 2; there is no zero member.
 */
namespace Velvotra.Common.WPF.Olap
{
    public enum StackItemType
    {
        Measures = 1,
        Properties = 2
    }
}
