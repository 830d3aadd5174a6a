using System.IO;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Справочники плана закупок.
    /// Вызывающие (ServerProxyCommon) только передают объект; членов не используют. В потоке: состояние.
    /// </summary>
    public class PurchasePlanDirectories : BaseDataClass
    {
        public PurchasePlanDirectories()
        {
        }

        public PurchasePlanDirectories(Stream stream) : base(stream)
        {
        }
    }
}
