namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        // Все заказчики (справочник Directories.Customers); имя операции по образцу GetAreas/GetRegions — догадка
        public Velvotra.Messages.Customer[] GetCustomers()
        {
            return (Velvotra.Messages.Customer[])CallMethod("GetCustomers");
        }
    }
}
