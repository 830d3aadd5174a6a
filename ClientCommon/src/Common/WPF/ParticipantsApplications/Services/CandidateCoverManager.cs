/*
 * Handles cover editing actions for one CandidateCoversData2022 instance: creating a cover through
 * a dialog, removing it, assigning a participant, and opening the history, competition card,
 * documents and parameters windows. New covers are pre-filled with provisional negative ids, a
 * default Allowed flag and the lot's details. They are added only after their registry number
 * passes a duplicate check against the full collection. Confirmations go through the optional
 * message box service, and where one is required but no service is present, the action is not
 * performed.
 */
using Velvotra.Messages.Covers2022;
using System;
using System.Linq;
using Velvotra.Common.WPF.Candidate;
using Velvotra.Common.WPF.Tools;
using Velvotra.Security;
using System.Windows;
using DevExpress.Mvvm;
namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public class CandidateCoverManager : ICandidateCoverManager
    {
        public IMessageBoxService MessageBoxService { get; }
        public CandidateCoversData2022 CandidateCoversData { get; }

        /// <summary>
        /// Default for a new cover's Allowed flag. Subclasses override it, as
        /// OK20CandidateCoverManager does.
        /// </summary>
        protected virtual bool DefaultAllowValue => true;

        public CandidateCoverManager(CandidateCoversData2022 candidateCoversData, IMessageBoxService messageBoxService = null)
        {
            CandidateCoversData = candidateCoversData;
            MessageBoxService = messageBoxService;
        }

        /// <summary>
        /// Returns true only when a cover ends up in the collection: either the new one, or a
        /// deleted one with the same registry number that is restored. ShowDialog yields a nullable
        /// bool, so a window closed with null counts as a cancel.
        /// </summary>
        public bool GetNewCover(CandidateCover2022 candidateCover)
        {
            FillNewCover(candidateCover);
            bool result = false;

            var vol = new Wnd_NewOrder(candidateCover);
            vol.Owner = ApplicationExstension.CurrentWindow;
            vol.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var dialogResult = vol.ShowDialog();
            const bool dialogResultPositive = true;

            if (dialogResult == dialogResultPositive)
            {
                // FullCoversCollection can hold deleted covers (the next branch checks for them),
                // so a number held by a deleted cover does not count as free.
                if (CandidateCoversData.FullCoversCollection.All(cover => cover.RegistryNumber != candidateCover.RegistryNumber))
                {
                    CandidateCoversData.Add(candidateCover);
                    result = true;
                }
                //Конверт с таким номером был удален
                else if (CandidateCoversData.FullCoversCollection.FirstOrDefault(cover => cover.RegistryNumber == candidateCover.RegistryNumber)?.IsDeleted ?? false)
                {
                    // With no message box service the answer counts as a refusal, and the
                    // follow-up warning is skipped too, so nothing is added.
                    bool answer = MessageBoxService?.ShowMessage("Заявка с заданным номером была удалена. Отменить удаление?", "Внимание", MessageButton.OKCancel,
                        MessageIcon.Question) == MessageResult.OK;
                    if (answer)
                    {
                        // Restoring reuses the existing deleted cover. The freshly filled
                        // candidateCover object is discarded.
                        CandidateCoversData.Restore(CandidateCoversData.FullCoversCollection.First(cover => cover.RegistryNumber == candidateCover.RegistryNumber));
                        result = true;
                    }
                    else
                    {
                        MessageBoxService?.ShowMessage("Заданный номер заявки уже существует.", "Внимание", MessageButton.OK, MessageIcon.Warning);
                    }
                }
                else
                {
                    MessageBoxService?.ShowMessage("Заданный номер заявки уже существует.", "Внимание", MessageButton.OK, MessageIcon.Warning);
                }
            }
            return result;
        }

        /// <summary>
        /// Id example: existing ids {5, 12} give Math.Min(5, 0) - 1 = -1, ids {-3, 7} give -4, and
        /// an empty collection gives -1. A new id is always negative and below every existing id.
        /// </summary>
        private void FillNewCover(CandidateCover2022 candidateCover)
        {
            candidateCover.Id = CandidateCoversData.FullCoversCollection.Any() ?
                Math.Min(CandidateCoversData.FullCoversCollection.Min(x => x.Id), 0) - 1 : -1;
            candidateCover.Allowed = DefaultAllowValue;
            // Offer ids come only from new covers in Covers, with a missing offer counted as 0.
            // New offers -1 and -2 make the next one -3, and no new covers gives -1.
            var offerIds = CandidateCoversData.Covers.Where(x => x.IsNew).Select(x => x.Offer?.OfferId ?? 0);
            candidateCover.Offer = new CandidateCoverOffer2022
            {
                OfferId = offerIds.Any() ? offerIds.Min() - 1 : -1
            };
            candidateCover.Offer.LotId = CandidateCoversData.CompetitionLotInfo.LotId;
            candidateCover.Offer.LotNumber = CandidateCoversData.CompetitionLotInfo.LotNumber;
            candidateCover.Offer.LotName = CandidateCoversData.CompetitionLotInfo.LotName;
            // The last cover in collection order supplies the previous registry number, or an
            // empty string when there is none.
            var lastRegistryNumber = CandidateCoversData.FullCoversCollection.LastOrDefault()?.RegistryNumber ?? String.Empty;
            var competNumber = CandidateCoversData.Competition.ReestrNumber;
            bool neededNewRegistryNumber = Parameters.Instance["CoversAutoNumbering"];
            // CreateRegistryNumber returns an empty string unless a system setting matches one of
            // its numbering rules.
            if (neededNewRegistryNumber)
            {
                candidateCover.RegistryNumber = InternalTools.CreateRegistryNumber(competNumber, lastRegistryNumber);
            }
        }

        /// <summary>
        /// Returns true whenever the user confirms, even if no cover has that Id. Without a message
        /// box service, nothing is removed.
        /// </summary>
        public bool RemoveCover(CandidateCover2022 cover)
        {
            if (cover != null)
            {
                var answer = MessageBoxService?.Show("Подтверждаете удаление конверта?", "Удалить конверт", MessageBoxButton.YesNo,
                         MessageBoxImage.Question) == MessageBoxResult.Yes;
                if (answer)
                {
                    // Never-saved covers are dropped from the list outright. Any saved cover left
                    // with that Id then gets Delete called instead of being removed.
                    CandidateCoversData.Covers.RemoveAll(x => x.IsNew && cover.Id == x.Id);
                    CandidateCoversData.Covers.FirstOrDefault(x => x.Id == cover.Id)?.Delete();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Covers received from ETP stay unchanged unless the caller allows editing them. The
        /// participant comes from a candidates directory window in select mode. It is applied only
        /// when that window returns true and a candidate is selected.
        /// </summary>
        public bool AssignMember(CandidateCover2022 cover, bool allowEditCoversFromEtp)
        {
            if (cover != null && cover.FromEtp && !allowEditCoversFromEtp)
            {
                return false;
            }

            if (cover != null)
            {
                var candDir = new Wnd_CandidatesDir()
                {
                    Title = "Выберите участника",
                    SelectMode = true,
                    Owner = ApplicationExstension.CurrentWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                candDir.ShowDialog();
                const bool dialogResultPositive = true;
                if (candDir.DialogResult == dialogResultPositive && candDir.SelectedCandidate != null)
                {
                    cover.SetCandidate(candDir.SelectedCandidate.Candidate_Id, candDir.SelectedCandidate.Candidate_Name,
                    candDir.SelectedCandidate.AddressLegal);
                    return true;
                }
            }
            return false;
        }

        public void ShowCompetitionCard()
        {
            var calendarInfo = ServerProxyCommon.Instance.GetCalendarInfo();
            using (CompetitionCardForm ccf = new CompetitionCardForm(CandidateCoversData.Competition.Id, calendarInfo))
            {
                // The card is shown only when RefreshData succeeds. The form is disposed either
                // way.
                if (ccf.RefreshData())
                {
                    ccf.ShowDialog();
                }
            }
        }

        public void ShowHistory(CandidateCover2022 candidateCover)
        {
            if (candidateCover != null)
            {
                // History is looked up on the server by Id, so it is requested only for covers
                // that are not new.
                if (!candidateCover.IsNew)
                {
                    var data = ServerProxyCommon.Instance.GetWebDocJournalDataByDescription("CompCovers", candidateCover.Id);
                    if (data != null)
                    {
                        var wh = new Velvotra.Common.WPF.Customer.Wnd_History(ApplicationExstension.CurrentWindow, data)
                        {
                            Title = "История заявки №" + candidateCover.RegistryNumber,
                            ShowData = true,
                            Owner = ApplicationExstension.CurrentWindow,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        wh.ShowDialog();
                    }
                    else
                    {
                        MessageBoxService?.Show("По выбранному конверту нет данных", "История конверта");
                    }
                }
                else
                {
                    MessageBoxService?.Show("Конверт только что добавлен, - просмотр истории не возможен.",
                        "История конверта", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        public void ShowDocumentsForSale(Action save)
        {
            var answer = MessageBoxService?.Show("Перед открытием окна \"Документы на торги\" необходимо сохранить изменения. Сохранить изменения?",
                "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            // Declining the prompt leaves the documents window closed. Agreeing runs the caller's
            // save before the window opens.
            if (answer)
            {
                save?.Invoke();
                // The documents window is keyed by competition Id and shown only if its
                // RefreshData call succeeds.
                using (var cd = new Common.CandidateToCompetitionDocuments.CandidateToCompetitionDocuments(CandidateCoversData.Competition.Id))
                {
                    if (cd.RefreshData())
                    {
                        cd.ShowDialog();
                    }
                }
            }
        }

        public void ShowCompetitionParameters()
        {
            // Edit rights come from owning the competition, or from the local "Edit" permission
            // named after the CompetitionType member matching the competition's type.
            var typeName = Enum.GetName(typeof(Constants.CompetitionType), CandidateCoversData.Competition.Type);
            bool hasRightToEdit = CandidateCoversData.Competition.IsOwner || PermissionSet.LocalPermissions[typeName, "Edit"];
            if (!hasRightToEdit)
            {
                MessageBoxService.Show("Недостаточно прав!");
            }
            else
            {
                var parametersWindow = new Competition.Wnd_CompetitionParametersEdit(CandidateCoversData.Competition.Id, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
                parametersWindow.OwnerAny = ApplicationExstension.CurrentWindow;
                parametersWindow.ShowDialog();
            }
        }
    }
}
