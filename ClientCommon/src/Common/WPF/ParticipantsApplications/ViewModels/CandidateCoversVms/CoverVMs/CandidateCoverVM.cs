/*
 * Wraps one CandidateCover2022 for WPF binding. Each editable property reads from the cover and
 * writes back to it, and raises a change notice only when the value really differs. The parent
 * CandidateCoversDataVm supplies the message box service, the list of sibling covers used for the
 * registry number check, and the reject-reason directory. It also supplies the edit flag that
 * every permission property combines with local permissions and the cover's ETP origin. Choosing
 * reject reasons can rebuild the summary text, and leaving the rejected status clears both.
 */
using DevExpress.Mvvm;
using Velvotra.Messages.Covers2022;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs
{
    public class CandidateCoverVM : BaseViewModel
    {
        public CandidateCover2022 Cover { get; }
        public CandidateCoversDataVm MainVm { get; }
        public IMessageBoxService MessageBoxService { get; }
        /// <summary>
        /// Filled once in the constructor from Cover.DocumentsCollection. Later changes to that
        /// collection are not copied here.
        /// </summary>
        public ObservableCollection<CandidateCoverDocument2022> Documents { get; set; } = new ObservableCollection<CandidateCoverDocument2022>();

        public CandidateCoverVM(CandidateCover2022 cover, CandidateCoversDataVm mainVm)
        {
            Cover = cover;
            MainVm = mainVm;
            // mainVm may be null at this point, but the constructor and several properties below
            // use MainVm without a check.
            MessageBoxService = mainVm?.MessageBoxService;
            foreach (var document in Cover.DocumentsCollection)
            {
                Documents.Add(document);
            }
            // AllowEdit depends on MainVm, so it is announced once the parent is set.
            OnPropertyChanged("AllowEdit");
        }

        public bool IsNew
        {
            get { return Cover.IsNew; }
        }

        public virtual string AllowedStatus
        {
            get { return Cover.AllowedStatus; }
            set
            {
                if (Cover.AllowedStatus != value)
                {
                    Cover.AllowedStatus = value;
                    OnPropertyChanged("AllowedStatus");
                    // Leaving the "REJECTED" status drops every reject reason and empties the
                    // summary text, so switching back to rejected starts from nothing. The
                    // comparison is case-sensitive, and a null status counts as not rejected.
                    if (!"REJECTED".Equals(AllowedStatus))
                    {
                        Cover.Offer.ClearRejects();
                        OnPropertyChanged("OfferRejects");
                        Resume2 = string.Empty;
                    }
                }
            }
        }

        public virtual IEnumerable<object> OfferRejects
        {
            get { return Cover.Offer.OfferRejects.GetBaseIdsToObjectList<int>(); }
            set
            {
                // When the helper reports no change, there is no notice and the summary is not
                // rebuilt.
                if (!Cover.Offer.OfferRejects.SetBaseIdDataClasses<int>(value))
                    return;
                OnPropertyChanged("OfferRejects");
                RefreshOfferResume();
            }
        }

        public virtual string RegistryNumber
        {
            get { return Cover.RegistryNumber; }
            set
            {
                if (Cover.RegistryNumber != value)
                {
                    // Checks every cover in the parent for the new number. This cover cannot
                    // match, because its current number differs from the value. A duplicate only
                    // triggers a warning, and the value is stored anyway.
                    if (MainVm.Covers.Any(x => x.RegistryNumber == value))
                    {
                        MessageBoxService?.Show("Заданный номер заявки уже существует.", "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    }
                    Cover.RegistryNumber = value;
                    OnPropertyChanged("RegistryNumber");
                }
            }
        }

        public virtual string IdentityNumber
        {
            get { return Cover.IdentityNumber; }
            set
            {
                if (Cover.IdentityNumber != value)
                {
                    Cover.IdentityNumber = value;
                    OnPropertyChanged("IdentityNumber");
                }
            }
        }

        public virtual DateTime? RegistryDate
        {
            get { return Cover.RegistryDate; }
            set
            {
                if (Cover.RegistryDate != value)
                {
                    Cover.RegistryDate = value;
                    OnPropertyChanged("RegistryDate");
                }
            }
        }

        public virtual string CandidateName
        {
            get { return Cover.CandidateName; }
            set
            {
                if (Cover.CandidateName != value)
                {
                    Cover.CandidateName = value;
                    OnPropertyChanged("CandidateName");
                }
            }
        }

        public virtual bool RussianProductOrigin
        {
            get { return Cover.RussianProductOrigin; }
            set
            {
                if (Cover.RussianProductOrigin != value)
                {
                    Cover.RussianProductOrigin = value;
                    OnPropertyChanged("RussianProductOrigin");
                }
            }
        }

        public virtual string Resume2
        {
            get { return Cover.OfferResume; }
            set
            {
                if (Cover.OfferResume != value)
                {
                    Cover.OfferResume = value;
                    OnPropertyChanged("Resume2");
                }
            }
        }

        public virtual string Note
        {
            get { return Cover.Note; }
            set
            {
                if (Cover.Note != value)
                {
                    Cover.Note = value;
                    OnPropertyChanged("Note");
                }
            }
        }

        public virtual int Rating
        {
            // A null rating is shown as 0.
            get { return Cover.Rating.GetValueOrDefault(); }
            set
            {
                // Compares the stored int? with an int, so a null rating differs from 0 and
                // setting 0 stores it.
                if (Cover.Rating != value)
                {
                    Cover.Rating = value;
                    OnPropertyChanged("Rating");
                }
            }
        }

        public virtual decimal OfferPrice
        {
            get { return Cover.OfferPrice; }
            set
            {
                if (Cover.OfferPrice != value)
                {
                    Cover.OfferPrice = value;
                    OnPropertyChanged("OfferPrice");
                }
            }
        }

        public virtual IEnumerable<object> PreferencesId
        {
            // Soft-deleted entries are hidden, and the ids are boxed so they can bind to a
            // multi-select editor.
            get { return Cover.Offer.PreferencesId.Where(x => !x.IsDeleted).Select(x => (object)x.Id).ToList(); }
            set
            {
                // A null selection counts as empty, so every current preference is marked for
                // removal.
                var newValue = value?.Select(x => (int)x) ?? Enumerable.Empty<int>();
                // Example: stored 1 (persisted) and 2 (IsNew), new selection {2,3}. Then forDel =
                // [1], entry 1 is kept but has Delete called on it, and 3 is added below.
                var forDel = Cover.Offer.PreferencesId.Where(x => !x.IsDeleted && !newValue.Contains(x.Id)).ToList();
                if (forDel.Any())
                {
                    // New entries are dropped from the list outright. Persisted ones stay and are
                    // marked through Delete on the next line.
                    Cover.Offer.PreferencesId.RemoveAll(x => x.IsNew && forDel.Any(y => y.Id == x.Id));
                    forDel.ForEach(x => x.Delete());
                }
                // The getter runs again after the deletions, so an id that was just soft-deleted
                // and is selected again gets a fresh entry beside the deleted one. The ids must be
                // boxed ints, or the casts fail.
                Cover.Offer.PreferencesId.AddRange(newValue.Where(x => !PreferencesId.Contains((object)x)).Select(s => new BaseIdDataClass<int>(s)));
                OnPropertyChanged("PreferencesId");
            }
        }

        public virtual DateTime? OfferDate
        {
            get { return Cover.OfferDate; }
            set
            {
                if (Cover.OfferDate != value)
                {
                    Cover.OfferDate = value;
                    OnPropertyChanged("OfferDate");
                }
            }
        }

        public bool FromEtp
        {
            get { return Cover.FromEtp; }
        }

        public bool AllowEditFromEtp
        {
            get { return PermissionSet.LocalPermissions["Competition", "EditCoversFromEtp"]; }
        }

        public bool AllowEdit
        {
            get { return MainVm?.AllowEdit ?? false; }
        }

        public virtual bool AllowEditCover
        {
            // Covers that came from ETP also need the EditCoversFromEtp permission, and every
            // cover needs the parent's edit flag.
            get { return (!FromEtp || AllowEditFromEtp) && AllowEdit; }
        }

        public bool AllowEditRating
        {
            get
            {
                // Requires both N126 and N1289 on the lot info, together with the matching local
                // permission.
                return AllowEditCover
                    && MainVm.CandidateCoversData.CompetitionLotInfo.N126
                    && MainVm.CandidateCoversData.CompetitionLotInfo.N1289
                    && PermissionSet.LocalPermissions["Competition", "EditCoverRatingFor126&1289"];
            }
        }

        public virtual bool AllowSetCoverDate
        {
            get { return PermissionSet.LocalPermissions["Competition", "SetCoverDate"] && AllowEditCover; }
        }

        private void RefreshOfferResume()
        {
            // Leaves Resume2 alone unless the parent asks for the summary to be built from the
            // reject reasons.
            if (MainVm.BuildResumeFromRejectReasons)
            {
                // Joins the comments in RG3 order, not in selection order. With reasons 2, 5, 7 in
                // RG3 and 5 and 2 selected, the result is "c2;c5". With nothing selected, the
                // summary becomes an empty string.
                Resume2 = string.Join(";", MainVm.CandidateCoverDirectories.OffersReasonsData.RG3
                    .Where(x => OfferRejects.Any(y => (int)y == x.Id))
                    .Select(x => x.Comment));
            }
        }
    }
}
