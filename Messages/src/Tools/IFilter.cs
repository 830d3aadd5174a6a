/*
 * A filter that decides through Check whether a given value passes.
 */
namespace Velvotra.Messages.Tools
{
    public  interface IFilter
    {
        bool Check(object value);
    }
}
