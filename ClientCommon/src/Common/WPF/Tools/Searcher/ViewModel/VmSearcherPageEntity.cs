/*
 * Runs a selection page over entity wrappers. The chosen entities, marked selected, are merged
 * with the source entities into one ordered list, and that list is handed to a VmSearcherPage for
 * searching and tri-state selection. Accept copies selected or changed wrappers back into the
 * chosen collection and closes the window passed in. Cancel rolls back pending changes with
 * notifications muted. The loaded command moves the view's data context to the inner page.
 */
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.DataSource;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
    public class VmSearcherPageEntity<T> : ISearcherPage, ISearcherBox
    {
        IEntityCustom<T> _selected;
        SearcherEntity<T> _entity = new SearcherEntity<T>();

        public VmSearcherPageEntity()
        {
        }

        public VmSearcherPageEntity(IEntityCustom<T> source, IEntityCustom<T> selected, Func<string,T,bool> predicate, bool isReadOnly) : this()
        {
            if (source == null || selected == null)
            {
                throw new VmSearcherPageEntityIsNullException();
            }

            IsReadOnly = isReadOnly;
            _selected = selected;

            // Chosen entities are wrapped with the selected mark set, and the source items are
            // appended after them.
            var marks = selected.AsCustomers.Select(c=> new SearcherEntity<T>(c,true));
            _entity.ModifiedIgnore(()=>
            {
                SearcherEntity<T> dummy = new SearcherEntity<T>();
                dummy.ReloadRange(marks);
                dummy.ReloadRange(source.AsCustomers, EntitySettings.Append);

                // The sort keys are: deleted 1, added and selected 2, unmodified and selected 3,
                // anything else 4. OrderBy keeps input order within a key, so chosen items stay
                // ahead of equal-keyed source items.
                var orderby = dummy.OrderBy(x =>
                {
                    return x.State == EntityState.Deleted ? 1 :
                           x.State == EntityState.Added && x.IsSelected ? 2 :
                           x.State == EntityState.Unmodified && x.IsSelected ? 3 : 4;
                });

                _entity.ReloadRange(orderby);
            });


            // A null predicate matches every item. Otherwise the predicate gets the wrapped
            // entity, not the wrapper.
            _searcher = new VmSearcherPage<SearcherEntity<T>>(_entity, (s, o) => predicate == null || predicate(s, o.Source),IsReadOnly);
        }

        VmSearcherPage<SearcherEntity<T>> _searcher { get; set; }

        public string NullText
        {
            get { return _searcher.NullText; }
            set { _searcher.NullText = value; }
        }

        public bool IsReadOnly
        {
            get;
        }

        [DisplayName("Подтвердить")]
        public ICommand ClickAccept
        {
            get
            {
                // Rebuilds the collection from wrappers that are selected or not Unmodified, so a
                // deselected but deleted item is still carried back. The command is disabled on
                // read-only pages.
                return new DelegateCommand
                (
                    (obj) =>
                    {
                         _selected.Clear();
                         _selected.ReloadRange
                         (
                             _entity.Where(x=> x.IsSelected || x.State != EntityState.Unmodified)
                         );

                         ClickClose?.Execute(obj);
                    },
                    (obj)=> !IsReadOnly
                );
            }
        }

        [DisplayName("Отменить")]
        public ICommand ClickCancel
        {
            get
            {
                return new DelegateCommand
                (
                    (obj) => 
                    {
                         // Running Cancel inside BindingAction mutes list and flag notifications
                         // during the rollback and recomputes the all-selected flags afterwards.
                         _searcher.BindingAction(()=> 
                         {
                             _entity.Cancel();
                         });
                    }
                    , (obj)=> _entity.HasChanges()
                );
            }
        }

        [DisplayName("Закрыть")]
        public ICommand ClickClose
        {
            get
            {
                return new DelegateCommand
                (
                    (obj)=>
                    {
                        if(obj != null && obj is Window)
                            (obj as Window).Close();
                    }
                );
            }
        }

        public ICommand ClickViewDetail
        {
            get { return _searcher.ClickViewDetail; }
            set { _searcher.ClickViewDetail = value; }
        }

        public ICommand SearcherLoadedCommand
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // Only a control that already has a data context is rebound. Null or
                    // non-control arguments are ignored.
                    if (obj != null && obj is UserControl && (obj as UserControl).DataContext != null)
                    {
                        (obj as UserControl).DataContext = _searcher;
                    }
                });
            }
        }
    }
}
