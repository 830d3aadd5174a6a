/*
 * Wraps a CandidateCover2022 as a bindable view model. Each setter returns early when the value is
 * unchanged, writes through to the cover and raises change notifications, including for the edit
 * flags derived from it. Changing Allowed or OfferItogStatus clears the related rejects and
 * resume. When MainVm.BuildResumeFromRejectReasons is set, editing a reject list rebuilds its
 * resume from the directory comments.
 */
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs;
using Velvotra.Messages.Covers2022;
using Velvotra.Messages.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs {
	public class OK20CandidateCoverVM : CandidateCoverVM {
		public OK20CandidateCoverVM(CandidateCover2022 cover, CandidateCoversDataVm mainVm)
			: base(cover, mainVm) {
		}

		public bool Allowed {
			get {
				return Cover.Allowed;
			}
			set {
				if (Cover.Allowed == value) {
					return;
				}

				Cover.Allowed = value;
				OnPropertyChanged("Allowed");
				// Toggling Allowed drops the previous reject reasons and their resume text, so no
				// stale rejection survives the change.
				Cover.ClearCoverRejects();
				OnPropertyChanged("CoverRejects");
				Resume = string.Empty;
			}
		}

		public virtual IEnumerable<object> CoverRejects {
			get {
				return Cover.CandidateToCompAccessRejects.GetBaseIdsToObjectList<int>();
			}
			set {
				// When SetBaseIdDataClasses returns false, no notification is raised and the
				// resume is not rebuilt.
				if (!Cover.CandidateToCompAccessRejects.SetBaseIdDataClasses(value)) { return; }
				OnPropertyChanged("CoverRejects");
				RefreshCoverResume();
			}
		}
		
		public virtual string Resume {
			get {
				return Cover.Resume;
			}
			set {
				if (Cover.Resume == value) {
					return;
				}

				Cover.Resume = value;
				OnPropertyChanged("Resume");
			}
		}

		public string OfferItogStatus {
			get {
				return Cover.OfferItogStatus;
			}
			set {
				if (Cover.OfferItogStatus == value) {
					return;
				}

				Cover.OfferItogStatus = value;
				OnPropertyChanged("OfferItogStatus");
				OnPropertyChanged("AllowEditOfferItogRejects");
				// Any status other than REJECTED, including null, clears the offer result rejects
				// and empties their resume.
				if ("REJECTED".Equals(OfferItogStatus) == false) {
					Cover.OfferItog.ClearRejects();
					OfferItogResume = string.Empty;
				}
			}
		}

		public virtual IEnumerable<object> OfferItogRejects {
			get {
				return Cover.OfferItog.OfferItogRejects.GetBaseIdsToObjectList<int>();
			}
			set {
				if (!Cover.OfferItog.OfferItogRejects.SetBaseIdDataClasses(value)) { return; }
				OnPropertyChanged("OfferItogRejects");
				RefreshOfferItogResume();
			}
		}

		public virtual string OfferItogResume {
			get {
				return Cover.OfferItogResume;
			}
			set {
				if (Cover.OfferItogResume == value) {
					return;
				}

				Cover.OfferItogResume = value;
				OnPropertyChanged("OfferItogResume");
			}
		}

		public decimal? OfferEstimate {
			get {
				return Cover.Offer.Estimate;
			}
			set {
				if (Cover.Offer.Estimate == value) {
					return;
				}

				Cover.Offer.Estimate = value;
				OnPropertyChanged("OfferEstimate");
			}
		}

		public override string AllowedStatus {
			get {
				return base.AllowedStatus;
			}
			set {
				// The base setter stores the value. Both edit flags below are computed from
				// AllowedStatus, so bound controls must be told to re-read them.
				base.AllowedStatus = value; 
				OnPropertyChanged("AllowEditOfferItogStatus");
				OnPropertyChanged("AllowEditOfferRejects");
			}
		}

		public bool AllowEditOfferItogStatus {
			get {
				// A null status gives false, so editing stays disabled.
				return "ACCEPTED".Equals(AllowedStatus);
			}
		}

		public bool AllowEditOfferItogRejects {
			get {
				return "REJECTED".Equals(OfferItogStatus);
			}
		}

		public bool AllowEditOfferRejects {
			get {
				return "REJECTED".Equals(AllowedStatus);
			}
		}

		private void RefreshOfferItogResume() {
			if (MainVm.BuildResumeFromRejectReasons) {
				// Comments are joined in directory order, and reject ids missing from the
				// directory are ignored. For example, rejects {5, 2} with entries Id 2 "A" and Id
				// 5 "B" give "A; B". No matching ids gives an empty string.
				OfferItogResume = string.Join("; ", MainVm.CandidateCoverDirectories.OfferItogRejectReasons
					.Where(x => OfferItogRejects.Any(y => (int)y == x.Id))
					.Select(x => x.Comment));
			}
		}

		private void RefreshCoverResume() {
			if (MainVm.BuildResumeFromRejectReasons) {
				// This works like RefreshOfferItogResume but reads the RG3 directory and writes to
				// Resume.
				Resume = string.Join("; ", MainVm.CandidateCoverDirectories.OrdersReasonsData.RG3
					.Where(x => CoverRejects.Any(y => (int)y == x.Id))
					.Select(x => x.Comment));
			}
		}
	}
}
