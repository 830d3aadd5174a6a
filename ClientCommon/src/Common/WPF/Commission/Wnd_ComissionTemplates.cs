// Written from its callers: the name under which the main menu and the check list
// commission manager open ComissionSamplesForm (the organizer's commission members and templates).
using Velvotra.Client.Operator;

namespace Velvotra.Common.WPF.Commission
{
    /// <summary>
    /// Члены и шаблоны конкурсных комиссий организатора: форма ComissionSamplesForm.
    /// </summary>
    public class Wnd_ComissionTemplates : ComissionSamplesForm
    {
        /// <param name="authorizedAgency">id организатора</param>
        public Wnd_ComissionTemplates(int authorizedAgency)
            : base(authorizedAgency)
        {
        }
    }
}
