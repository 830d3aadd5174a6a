/*
 * Internal read-only view of an entity's EntityState.
 */
namespace Velvotra.Common.WPF.Tools.DataSource
{
    internal interface IEntityState
    {
        EntityState State { get; }
    }
}
