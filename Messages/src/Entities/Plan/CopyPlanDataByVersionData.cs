using System.IO;

namespace Velvotra.Messages.Entities.Plan
{
    /// <summary>
    /// Данные плана по версиям для копирования.
    /// Вызывающие (ServerProxyCommon) только передают объект; членов не используют. В потоке: состояние.
    /// </summary>
    public class CopyPlanDataByVersionData : BaseDataClass
    {
        public CopyPlanDataByVersionData()
        {
        }

        public CopyPlanDataByVersionData(Stream stream) : base(stream)
        {
        }
    }
}
