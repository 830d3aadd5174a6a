/*
 * Internal accessor for an entity's cache, typed by source.
 */
namespace Velvotra.Common.WPF.Tools.DataSource
{
    internal interface IEntityCache<TSource>
    {
        IEntityCustom<TSource> Cache { get;}
    }
}
