/*
 * Operations a register view exposes: filling parameters, filtering by one or many filters, saving
 * monitoring data and reading cells.
 */
namespace Velvotra.Messages.Entities.Interfaces
{
    public interface IRegisters
    {
        void FillRegisterParameters();
        void ShowFilteredData(FilterData filterData);
        void ShowFilteredData(FilterData[] filterData);
        void SaveQueriesMonitoringData();
        bool IsRegister { get; set; }
        object GetCurrentRowCellValue(string fieldName);
    }
}
