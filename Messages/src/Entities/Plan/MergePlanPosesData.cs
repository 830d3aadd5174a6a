using System.IO;

namespace Velvotra.Messages.Entities.Plan
{
    /// <summary>
    /// Данные сводного плана (позиции для свода).
    /// Вызывающие (ServerProxyCommon) только передают объект; членов не используют. В потоке: состояние.
    /// </summary>
    public class MergePlanPosesData : BaseDataClass
    {
        public MergePlanPosesData()
        {
        }

        public MergePlanPosesData(Stream stream) : base(stream)
        {
        }
    }
}
