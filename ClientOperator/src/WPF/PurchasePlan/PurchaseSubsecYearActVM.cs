// Written from its callers: Wnd_PurchasePositionEdit lists the yearly subsection
// acts of a purchase plan line through this wrapper (Act, Delete) and edits one in Wnd_PurchaseSubsecYearActEdit.
using System;
using System.ComponentModel;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PurchasePlan;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Сведение подтверждения обоснования цены строки плана закупок для показа и правки.
    /// </summary>
    public class PurchaseSubsecYearActVM : INotifyPropertyChanged
    {
        private readonly PurchaseSubsecYearAct _act;

        public event PropertyChangedEventHandler PropertyChanged;

        public PurchaseSubsecYearActVM(PurchaseSubsecYearAct act)
        {
            _act = act;
        }

        public ISubsecYearAct Act => _act;

        public DateTime? Date { get => _act.Date; set { _act.Date = value; Changed(nameof(Date)); } }
        public string Name { get => _act.Name; set { _act.Name = value; Changed(nameof(Name)); } }
        public string Number { get => _act.Number; set { _act.Number = value; Changed(nameof(Number)); } }
        public string Type { get => _act.Type; set { _act.Type = value; Changed(nameof(Type)); } }
        public int CurrentYear { get => _act.CurrentYear; set { _act.CurrentYear = value; Changed(nameof(CurrentYear)); } }

        public void Delete()
        {
            _act.Delete();
        }

        private void Changed(string propertyName)
        {
            // Правка сохранённого сведения помечает его изменённым.
            if (_act.IsUnchangedState())
            {
                _act.SetModifiedState();
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
