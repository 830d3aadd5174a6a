/*
 * Selectable searcher entity that wraps loaded entity data and exposes its container's Tag, Name
 * and Desc. On load it copies the container and selection from a source SearcherEntity, or uses
 * the entity itself as container when it is one. Selection changes on a Modified entity are turned
 * into Added or Deleted state. HasContainer looks through child entities when this one has none.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Velvotra.Common.WPF.Tools.DataSource;

namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
	class SearcherEntity<T>
		: EntityDataCustom<SearcherEntity<T>, T>, ISearcherContainer, ISearcherSelected, INotifyPropertyChanged
	{
		protected ISearcherContainer Container;

		bool _isSelected;

		public SearcherEntity(SearcherEntity<T> parent = null)
			: base(parent)
		{ }

		/// <summary>
		/// With restate, the selection is derived from the loaded state: Added or Unmodified means
		/// selected, and any other state means not selected.
		/// </summary>
		public SearcherEntity(IEntityCustom<T> entity, bool restate = false)
			: base(null)
		{
			Load(entity);

			if (restate)
			{
				_isSelected = (State == EntityState.Added || State == EntityState.Unmodified);
			}
		}

		public override string ToString()
		{
			return Source?.ToString();
		}

		public object Tag { get { return Container?.Tag; } }
		public string Name { get { return Container?.Name; } }
		public string Desc { get { return Container?.Desc; } }

		/// <summary>
		/// Only a Modified entity changes state here: selecting it marks it Added and deselecting
		/// marks it Deleted. Entities in other states keep their state.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				this.OnPropertyCached(ref _isSelected, value, "IsSelected");
				if (State == EntityState.Modified)
				{
					if (value)
					{
						State = EntityState.Added;
					}
					else
					{
						State = EntityState.Deleted;
					}
				}
			}
		}

		public bool HasContainer
		{
			// Without its own container, this is true when any child, searched recursively, has
			// one.
			get { return (Container == null) ? this.Any(x => x.HasContainer) : true; }
		}


		/// <summary>
		/// Assigning IsSelected here goes through the setter, so its state rule applies to this
		/// instance's current state before the base load runs.
		/// </summary>
		protected override bool LoadEx(IEntityCustom<T> entity)
		{
			Container = (entity is SearcherEntity<T>) ? (entity as SearcherEntity<T>).Container : (entity is ISearcherContainer) ? entity as ISearcherContainer : null;
			IsSelected = (entity is SearcherEntity<T>) ? (entity as SearcherEntity<T>).IsSelected : false;
			return base.LoadEx(entity);
		}
	}

	class VmSearcherPageEntityIsNullException
		: NullReferenceException
	{
		public VmSearcherPageEntityIsNullException()
			: base() { }
	}
}
