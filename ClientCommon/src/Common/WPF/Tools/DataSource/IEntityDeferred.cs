/*
 * Holds items set aside by SetDef until CommitDef applies them or ClearDef drops them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    internal interface IEntityDeferred<TEntity> : IEnumerable<TEntity>
    {
        bool SetDef(IEnumerable<TEntity> items);
        bool CommitDef();
        void ClearDef();
	}
}
