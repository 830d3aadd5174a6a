/*
 * Checks that clearing a status on the candidate cover view models writes null through to the
 * wrapped CandidateCover2022 and raises PropertyChanged for the matching list of reject reasons.
 * The view therefore drops the reasons shown when the status is emptied in the dropdown.
 */
using System.Collections.Generic;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs;
using Velvotra.Messages.Covers2022;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Строка заявки в окне заявок участников: очистка статуса в списке выбора.
    /// </summary>
    public class CandidateCoverVMTests
    {
        [Fact]
        public void Clearing_the_admission_status_drops_the_reject_reasons_and_tells_the_view()
        {
            var cover = new CandidateCover2022 { AllowedStatus = "REJECTED" };
            var vm = new CandidateCoverVM(cover, null);
            var raised = new List<string>();
            // Every raised property name is recorded, so the assertion can find the reasons list
            // among any other notifications the setter sends.
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            vm.AllowedStatus = null;

            Assert.Null(cover.AllowedStatus);
            Assert.Contains("OfferRejects", raised);
        }

        [Fact]
        public void Clearing_the_final_offer_status_and_changing_admission_drop_their_reasons_and_tell_the_view()
        {
            var cover = new CandidateCover2022 { OfferItogStatus = "REJECTED" };
            var vm = new OK20CandidateCoverVM(cover, null);
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            vm.OfferItogStatus = null;
            // Setting Allowed to the opposite of its current value makes this a real change
            // whatever the cover's default is.
            vm.Allowed = !cover.Allowed;

            Assert.Null(cover.OfferItogStatus);
            // CoverRejects is raised by the OfferItogStatus or Allowed change; OfferRejects in the
            // first test comes from AllowedStatus.
            Assert.Contains("CoverRejects", raised);
        }
    }
}
