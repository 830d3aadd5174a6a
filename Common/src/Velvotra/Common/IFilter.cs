/*
 * Contract for a yes-or-no test applied to a single object value.
 */
namespace Velvotra.Common
{
    public interface IFilter
    {
        bool Check(object value);
    }
}
