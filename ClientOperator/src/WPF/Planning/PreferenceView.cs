/*
 * Wraps one Preference and the shared list of plan-preference cross-links so a WPF view can bind
 * its selection and comment. A preference counts as selected when the list holds a link for its Id
 * that is not IsDeleted. Selecting adds a New link or revives a deleted one. Deselecting drops a
 * link that is still new, or else calls Delete on it. The caller's list instance is kept, so these
 * edits show up there directly.
 */
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan.Plan2014;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Client.Operator.WPF.Planning
{
    public class PreferenceView : INotifyPropertyChanged
    {
        #region Events implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
        #region Fields
        private readonly List<PlanPreferenceCrossLink> _crossLinks;
        private readonly Preference _preference;
        /// <summary>
        /// Stays -1 only when the private constructor is used; the public one overwrites it with
        /// the id that is stamped onto new links.
        /// </summary>
        private int _parentId = -1;
        private PlanPreferenceCrossLink _crossLink;

        #endregion
        #region Constructor
        private PreferenceView() { }
        public PreferenceView(int parentId, Preference preference, List<PlanPreferenceCrossLink> crossLinks)
        {
            _parentId = parentId;
            _preference = preference ?? new Preference();
            _crossLinks = crossLinks ?? new List<PlanPreferenceCrossLink>();
            // The first link whose PreferenceId matches sets the initial state; null means
            // unselected.
            _crossLink = _crossLinks.FirstOrDefault(p => p.PreferenceId == _preference.Id);
        }
        #endregion
        #region Properties

        #region Name

        public string Name => _preference.Name;

        #endregion

        #region Id

        public int Id => _preference.Id;

        #endregion

        #region PreferenceType

        public PreferenceType PreferenceType => _preference.Type;

        #endregion

        #region AllowComment

        /// <summary>
        /// Depends on IsSelected, which is why its setter also raises AllowComment.
        /// </summary>
        public bool AllowComment => _preference.AllowComment && IsSelected;

        #endregion

        #region NotForIntegration

        public bool NotForIntegration => _preference.NotForIntegration;

        #endregion

        #region Comment

        public string Comment
        {
            // Reads as empty when there is no link, and writes are then silently dropped.
            get => _crossLink?.Comment ?? string.Empty;
            set
            {
                if (_crossLink != null)
                {
                    _crossLink.Comment = value;
                    OnPropertyChanged("Comment");
                }
            }
        }

        #endregion

        #region IsSelected

        public bool IsSelected
        {
            get => _crossLink != null && !_crossLink.IsDeleted;
            set
            {
                if (value)
                {
                    if (_crossLink == null)
                    {
                        _crossLink = new PlanPreferenceCrossLink
                        {
                            PlanPosId = _parentId,
                            State = UnitState.New,
                            PreferenceId = _preference.Id,
                        };
                        _crossLinks.Add(_crossLink);
                    }
                    else if (_crossLink.IsDeleted)
                        _crossLink.State = UnitState.Default;
                }
                else if (_crossLink != null && _crossLink.IsNew)
                {
                    // Removes every link with this preference Id, duplicates included, rather than
                    // marking the link deleted.
                    _crossLinks.RemoveAll(p => p.PreferenceId == _crossLink.PreferenceId);
                    _crossLink = null;
                    // Raised because the Comment getter now falls back to an empty string.
                    OnPropertyChanged("Comment");
                }
                else
                    _crossLink?.Delete();
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("AllowComment");
            }
        }
        #endregion
        #endregion
    }
}
