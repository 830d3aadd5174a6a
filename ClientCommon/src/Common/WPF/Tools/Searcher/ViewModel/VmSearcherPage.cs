/*
 * Wraps a bindable list of selectable items for a search page and keeps two tri-state "all
 * selected" flags, one for the whole list and one for the current matches, in step with the items'
 * IsSelected values. The list-taking constructor hooks each item's IsSelected change and the
 * search box's Completed event to OnChangeAllSelected, which recomputes both flags. Bulk changes
 * go through BindingAction. It mutes list-change and property notifications while an action runs,
 * then recomputes the flags with notifications back on, so item updates made inside it do not each
 * start a recomputation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools.Command;

namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
    /// <summary>
    /// Raised by the list-taking constructor when it is given a null list.
    /// </summary>
    class VmSearcherPageIsNullException : NullReferenceException
    {
        public VmSearcherPageIsNullException()
        {
            
        }
    }

    public class VmSearcherPage<T> : INotifyPropertyChanged, ISearcherPage, ISearcherBox where T : ISearcherSelected
    {
        /// <summary>
        /// True while BindingAction runs an action. It mutes OnPropertyChanged and stops the item
        /// IsSelected handlers from starting a nested recomputation.
        /// </summary>
        bool IsBindingActionEvents;

        T _selectedMatch;
        /// <summary>
        /// Set by RestateAllSelected to true when the list is non-empty and every item is selected,
        /// and to null otherwise.
        /// </summary>
        bool? _isSourcesAllSelected;
        bool? _isMatchesAllSelected;

        public VmSearcherPage()
        {
        }

        public VmSearcherPage(BindingList<T> enumerable, Func<string, T, bool> predicate, bool isReadOnly) : this()
        {
            if (enumerable == null)
            {
                throw new VmSearcherPageIsNullException();
            }

            IsReadOnly = isReadOnly;
            Sources = enumerable;

            // Only items already in the list at this point get the handler. The flag check skips
            // events raised by bulk updates inside BindingAction.
            foreach (T source in Sources)
            {
                source.PropertyChanged += (s, e)=>
                {
                    if (e.PropertyName == "IsSelected" && !IsBindingActionEvents)
                    {
                        OnChangeAllSelected();
                    }
                };
            }

            Searcher = new VmSearcherBox<T>(Sources,predicate,IsReadOnly);
            // Completed triggers a recomputation so that IsMatchesAllSelected follows the current
            // Matches.
            Searcher.Completed += (s, e) => { OnChangeAllSelected(); };

            OnChangeAllSelected();
        }

        public VmSearcherPage(BindingList<T> enumerable, Func<string, T, bool> predicate, ICommand viewDetail, bool isReadOnly):this(enumerable,predicate,isReadOnly)
        {
            ClickViewDetail = viewDetail;
        }

        #region Interface INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string prop)
        {
            if (!IsBindingActionEvents)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        #endregion Interface INotifyPropertyChanged

        #region Methods

        /// <summary>
        /// Saves the current settings instead of forcing them back on afterwards. A nested call
        /// therefore restores the outer call's muted state, and only the outermost call's final
        /// RestateAllSelected raises notifications. The finally block restores everything even when
        /// the action throws.
        /// </summary>
        public void BindingAction(Action action)
        {
            bool sourcesRaiseListSatate = Sources.RaiseListChangedEvents;
            bool matchesRaiseListSatate = Matches.RaiseListChangedEvents;
            bool isBindingActionEvents = IsBindingActionEvents;

            IsBindingActionEvents = true;
            Sources.RaiseListChangedEvents = false;
            Matches.RaiseListChangedEvents = false;

            try
            {
                action();
            }
            finally
            {
                Sources.RaiseListChangedEvents = sourcesRaiseListSatate;
                Matches.RaiseListChangedEvents = matchesRaiseListSatate;
                IsBindingActionEvents = isBindingActionEvents;

                RestateAllSelected();
            }
        }

        /// <summary>
        /// The inner RestateAllSelected only updates the fields, because notifications are muted
        /// there. The closing RestateAllSelected in BindingAction then raises them.
        /// </summary>
        void OnChangeAllSelected()
        {
            BindingAction(()=>
            {
                RestateAllSelected();
            });
        }

        #endregion Methods

        #region Properties
        public string Title { get; set; }

        public string NullText
        {
            get { return Searcher.NullText; }
            set { Searcher.NullText = value; }
        }

        public bool IsReadOnly
        {
            get;
        }

        public VmSearcherBox<T> Searcher { get; }

        public BindingList<T> Sources { get; }

        public BindingList<T> Matches
        {
            get { return Searcher.Matches; }
        }

        public T SelectedMatch
        {
            get { return _selectedMatch; }
            set
            {
                _selectedMatch = value;
                OnPropertyChanged("SelectedMatch");
            }
        }

        public bool? IsSourcesAllSelected
        {
            get { return _isSourcesAllSelected; }
            // True or false is written to every source item, and null changes no item. The
            // recomputation that follows turns false into null: clearing three items leaves the
            // flag null, not false.
            set
            {
                _isSourcesAllSelected = value;

                if (value != null)
                {
                    RefreshSelectedItem(Sources, value);
                }

                OnPropertyChanged("IsSourcesAllSelected");
                OnChangeAllSelected();
            }
        }

        public bool? IsMatchesAllSelected
        {
            get { return _isMatchesAllSelected; }
            set
            {
                _isMatchesAllSelected = value;

                if (value != null)
                {
                    RefreshSelectedItem(Matches, value);
                }

                OnPropertyChanged("IsMatchesAllSelected");
                OnChangeAllSelected();
            }
        }

        #endregion Properties

        #region Sapport methods

        void RestateAllSelected()
        {
            // An empty list yields null, and so does a list with two of three items selected.
            _isSourcesAllSelected = Sources.Any() && !Sources.Any(x => !x.IsSelected) ? true : (bool?)null;
            _isMatchesAllSelected = Matches.Any() && !Matches.Any(x => !x.IsSelected) ? true : (bool?)null;

            OnPropertyChanged("IsSourcesAllSelected");
            OnPropertyChanged("IsMatchesAllSelected");
        }

        void RefreshSelectedItem(IEnumerable<T> target, bool? value)
        {
            BindingAction(()=>
            {
                foreach (var item in target)
                {
                    item.IsSelected = (bool)value;
                }
            });
        }

        #endregion Sapport methods

        #region Commands

        /// <summary>
        /// Builds a new command on each read. An argument that is not a T, including null, is
        /// ignored.
        /// </summary>
        public virtual ICommand SelectedMatchCommand
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    if (obj != null && obj is T)
                        SelectedMatch = (T)obj;
                });
            }
        }

        public ICommand ClickViewDetail
        {
            get;
            set;
        }

        #endregion Commands
    }
}
