/*
 * Validates a CandidateCoversData2022 instance before saving. When saving should not proceed, it
 * shows the reason through the optional message box service and returns false. Checks run in
 * order: registry-number sanity, then covers not allowed but lacking rejection reasons, then a
 * confirmation when the commission's result has changed. The two data checks are virtual so
 * subclasses can replace them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public class CandidateCoversDataChecker : ICandidateCoversDataChecker
    {
        public IMessageBoxService MessageBoxService { get; }

        public CandidateCoversData2022 CandidateCoversData { get; }

        public CandidateCoversDataChecker(CandidateCoversData2022 candidateCoversData, IMessageBoxService messageBoxService)
        {
            MessageBoxService = messageBoxService;
            CandidateCoversData = candidateCoversData;
        }

        public bool CheckCandidateCoversData()
        {
            // A sanity check message stops the save. Rejection reasons are checked after that check
            // passes.
            var sanityMessage = SanityCheck(CandidateCoversData,
                Parameters.Instance["AllowDuplicateCoverRegistryNumbers"]);
            if (!string.IsNullOrEmpty(sanityMessage))
            {
                MessageBoxService?.Show(sanityMessage, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            {
                var notAllowedCovers = GetNotAllowedCovers(CandidateCoversData);
                // Covers that are not allowed must carry at least one rejection reason.
                // Competitions whose type value is 301 or 306 skip this rule.
                if (notAllowedCovers.Count > 0 && (  (decimal) CandidateCoversData.Competition.Type != 301 && (decimal) CandidateCoversData.Competition.Type != 306))
                {
                    var notAllowedRegistryNumbers = notAllowedCovers.Select(cover => "№ " + cover.RegistryNumber);
                    MessageBoxService?.Show($"Для заявок: {Environment.NewLine}{string.Join(Environment.NewLine, notAllowedRegistryNumbers)}" +
                        $"{Environment.NewLine} не задана причина отклонения. Измените допуск заявок или задайте причины отклонения",
                        "Внимание", MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
                }
            }
            // When results have changed the user must confirm. Without a message box service, this
            // returns false.
            if (CandidateCoversData.ResultChanged)
            {
                return MessageBoxService?.Show("Действие приведет к изменению решений комиссии. Продолжить?", "Изменение решения",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the data passes, otherwise the text to show. Deleted covers are
        /// ignored. Duplicates are checked only when the allowDuplicateRegistryNumbers argument is
        /// false.
        /// </summary>
        protected virtual string SanityCheck(CandidateCoversData2022 candidateCoversData, bool allowDuplicateRegistryNumbers)
        {
            if (candidateCoversData.Covers.Any(cover => !cover.IsDeleted && string.IsNullOrEmpty(cover.RegistryNumber)))
            {
                return "Не по всем конвертам заполнен регистрационный номер.";
            }
            StringBuilder registryNumberBuilder = new StringBuilder();
            if (!allowDuplicateRegistryNumbers)
            {
                List<string> registryNumbers = new List<string>();
                // Each non-deleted cover is compared with the later ones, and a number is recorded
                // once, at its first repeated pair. Numbers A, B, A, A give one entry: cover 0
                // pairs with cover 2, and cover 2's pair with cover 3 is skipped because A is
                // already listed. The outer loop stops one short because the last cover has no
                // later partner.
                for (int i = 0; i < candidateCoversData.Covers.Count - 1; i++)
                {
                    if (!candidateCoversData.Covers[i].IsDeleted)
                    {
                        for (int j = i + 1; j < candidateCoversData.Covers.Count; j++)
                        {
                            if (!candidateCoversData.Covers[j].IsDeleted && candidateCoversData.Covers[i].RegistryNumber == candidateCoversData.Covers[j].RegistryNumber
                                && !registryNumbers.Contains(candidateCoversData.Covers[i].RegistryNumber))
                            {
                                registryNumbers.Add(candidateCoversData.Covers[i].RegistryNumber);
                                break;
                            }
                        }
                    }
                }
                if (registryNumbers.Count > 0)
                {
                    // The result is a header line followed by each duplicated number on its own
                    // line.
                    registryNumberBuilder.AppendLine("Дублирование номеров конвертов: ");
                    foreach (var registryNumber in registryNumbers)
                    {
                        registryNumberBuilder.AppendLine(registryNumber);
                    }
                    return registryNumberBuilder.ToString();
                }
            }
            if (registryNumberBuilder.Length != 0)
            {
                return registryNumberBuilder.ToString();
            }
            return null;
        }

        /// <summary>
        /// Selects non-deleted covers that are not allowed, have no rejection reasons and already
        /// have a candidate. Covers without a candidate are not reported.
        /// </summary>
        protected virtual List<CandidateCover2022> GetNotAllowedCovers(CandidateCoversData2022 candidateCoversData)
        {
            return candidateCoversData.Covers.FindAll(cover => !cover.IsDeleted && !cover.Allowed &&
                                                                !cover.CandidateToCompAccessRejects.Any() && cover.CandidateId.HasValue);
        }
    }
}
