using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs;
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services.CandidateCoverVmFactories
{
    /// <summary>
    /// Фабрика для создания вью-моделей строк заявок
    /// </summary>
    public class CoverVmFactory
    {
        /// <summary>
        /// Для ОК20 строка заявки с допуском и причинами отказа, для прочих торгов - обычная строка
        /// </summary>
        public CandidateCoverVM CreateCandidateCoverVm(CandidateCover2022 cover, CandidateCoversDataVm mainVm)
        {
            if (mainVm is OK20CoversVm)
                return new OK20CandidateCoverVM(cover, mainVm);

            return new CandidateCoverVM(cover, mainVm);
        }
    }
}
