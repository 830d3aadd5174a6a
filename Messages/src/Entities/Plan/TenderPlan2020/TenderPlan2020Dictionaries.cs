using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    /// <summary>
    /// Справочники плана-графика 2020.
    /// Вызывающие (ServerProxyCommon) только передают объект; членов не используют. В потоке: состояние.
    /// </summary>
    public class TenderPlan2020Dictionaries : BaseDataClass
    {
        public TenderPlan2020Dictionaries()
        {
        }

        public TenderPlan2020Dictionaries(Stream stream) : base(stream)
        {
        }
    }
}
