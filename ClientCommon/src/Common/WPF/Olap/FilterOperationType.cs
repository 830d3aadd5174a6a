/*
 * Codes filter operations 1 to 9 for OLAP filtering; 0 stands for unknown.
 */
namespace Velvotra.Common.WPF.Olap
{
    public enum FilterOperationType
    {
        unknown = 0,
        euqal = 1,
        above = 2,
        belove = 3,
        beetween = 4,
        contains = 5,
        dateabove = 6,
        datebelove = 7,
        datebeetween = 8,
        measureeuqal = 9
    }
}
