/*
 * Edits one contract procedure in a modal dialog by working on a clone of it. The constructor
 * creates the clone before the XAML is loaded, because StageEndDate reads and writes through that
 * clone. Apply commits the clone and closes the dialog with a true result only once a stage end
 * date is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities.Contracts.WPF;
using Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure;

namespace Velvotra.Client.Operator.WPF.Contracts
{
    public partial class Wnd_ContractProcedureEdit : DXWindow, INotifyPropertyChanged
    {
        public ContractProcedureDataClass ContractProcedureData { get; set; }
        public ContractDataClass ContractData { get; set; }

        /// <summary>
        /// Typed as object for the editor binding. A cleared editor (null) is stored as null, not
        /// as DateTime.MinValue.
        /// </summary>
        public object StageEndDate
        {
            get { return ContractProcedureData.ContractProcedureDataClone.ProcedureExecutionsData.StageEndDate; }
            // Any non-null editor value goes through Convert.ToDateTime, so a DateTime passes
            // through unchanged and other convertible values are converted.
            set { ContractProcedureData.ContractProcedureDataClone.ProcedureExecutionsData.StageEndDate = value == null ? (DateTime?)null : Convert.ToDateTime(value); }
        }

        public Wnd_ContractProcedureEdit(ContractDataClass contractData, ContractProcedureDataClass currentProcedure)
        {
            ContractData = contractData;
            // The clone must exist before InitializeComponent, because bindings to StageEndDate
            // dereference ContractProcedureDataClone.
            currentProcedure.CreateContractProcedureDataClone();
            ContractProcedureData = currentProcedure;
            InitializeComponent();
        }

        private void btnApply_OnClick(object sender, RoutedEventArgs e)
        {
            // Without a date, nothing is committed and the window stays open behind a warning, so
            // edits remain only in the clone.
            if (ContractProcedureData.ContractProcedureDataClone.ProcedureExecutionsData.StageEndDate != null)
            {
                // DialogResult is set before Close, so the caller sees true once ShowDialog
                // returns.
                DialogResult = true;
                ContractProcedureData.CommitChanges();
                Close();
            }
            else
                DXMessageBox.Show("Не выбрана дата окончания исполнения этапа", "Внимание", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
