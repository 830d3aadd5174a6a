/*
 * View model for a search box. Clicking ClickSearch runs SearcherEnumerable with the supplied text
 * predicate and copies every match into the bindable Matches list. Current follows the single
 * match reported through Completed, so repeated clicks with the same text step from match to
 * match. Changing SearchText resets the cursor so the next click starts from the first match
 * again. Completed is raised after every click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools.Command;

namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
    /// <summary>
    /// Thrown by the constructor when the predicate or the source is null.
    /// </summary>
    class VmSearcherBoxIsNullException
        : NullReferenceException
    {
        public VmSearcherBoxIsNullException()
            : base() { }
    }

    public class VmSearcherBox<T>
        : INotifyPropertyChanged, ISearcherBox
    {
        #region Constructors

        public VmSearcherBox()
            : base()
        {
        }

        public VmSearcherBox(IEnumerable<T> enumerable, Func<string, T, bool> predicate, bool isReadOnly)
            : this()
        {
            if (predicate == null || enumerable == null)
            {
                throw new VmSearcherBoxIsNullException();
            }

            IsReadOnly = isReadOnly;
            _source = new SearcherEnumerable<T>(enumerable);
            // The sender is the match the search stopped on, so Current moves with each step.
            _source.Completed += (s, e) =>
            {
                Current = (T)s;
            };
            _predicate = predicate;
            Matches = new BindingList<T>();
        }

        #endregion

        #region Interface

        public event EventHandler Completed;

        protected virtual void OnCompleted()
        {
            Completed?.Invoke(this, new EventArgs());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        #endregion

        #region Properties

        readonly SearcherEnumerable<T> _source;
        readonly Func<string, T, bool> _predicate;

        public string Title { get; set; }

        [DisplayName("Искомый текст")]
        [Description("Искомый текст для поиска совпадений.")]
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Only a different text resets the cursor; assigning the same text keeps the
                // position.
                if (_searchText != value)
                {
                    _source.Clear();
                }
                _searchText = value;
                OnPropertyChanged("SearchText");
            }
        }
        string _searchText;

        public T Current
        {
            get { return _current; }
            set
            {
                _current = value;
                OnPropertyChanged("Current");
            }
        }
        T _current;

        [DisplayName("Искомый текст")]
        public BindingList<T> Matches { get; }

        public string NullText { get; set; } = "It's me Mario!";

        /// <summary>
        /// Null or empty text matches nothing, and the predicate is never called for it.
        /// </summary>
        bool IsSearch(T item)
        {
            return !string.IsNullOrEmpty(SearchText) && _predicate(SearchText, item);
        }

        public bool IsReadOnly { get; }

        #endregion

        #region Commands

        /// <summary>
        /// A new command is built on every get. The list is refilled with change events suspended
        /// and one reset raised afterwards, so a bound view refreshes once rather than once per
        /// item. Refilling enumerates the lazy matches again, which runs the predicate again.
        /// </summary>
        [DisplayName("Найти")]
        [Description("Выполнить поиск совпадений.")]
        public ICommand ClickSearch
        {
            get
            {

                return new DelegateCommand(
                    localCommand =>
                    {
                        if (_source.Search(IsSearch))
                        {
                            Matches.RaiseListChangedEvents = false;
                            Matches.Clear();

                            foreach (T match in _source.Matches)
                            {
                                Matches.Add(match);
                            }

                            Matches.RaiseListChangedEvents = true;
                            Matches.ResetBindings();
                        }
                        else
                        {
                            // No match empties the list; Clear raises its own reset notification.
                            Matches.Clear();
                        }

                        OnCompleted();
                    }, null);
            }
        }

        #endregion
    }
}
