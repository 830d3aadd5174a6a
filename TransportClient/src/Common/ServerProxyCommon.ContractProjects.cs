using Velvotra.Integration.Units;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>Проект контракта по закупке, размещённой на ЭП</summary>
        public Contract GetContractByPurchase(int purchaseId)
        {
            return (Contract)CallMethod("GetContractByPurchase", purchaseId);
        }

        /// <summary>Сохранение проекта контракта (номер контракта и Id файлов на ЭП)</summary>
        public void UpdateContractProject(Contract contract)
        {
            CallMethod("UpdateContractProject", contract);
        }
    }
}
