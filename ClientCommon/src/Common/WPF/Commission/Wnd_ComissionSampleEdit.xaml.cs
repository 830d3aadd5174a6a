/*
 * Dialog window for editing one commission template held in a DataRow, which it exposes through a
 * property that raises PropertyChanged so bindings can follow it. OK keeps the edits in the row
 * for the caller, while Cancel rolls them back before closing.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;

namespace Velvotra.Client.Operator.WPF
{
    /// <summary>
    /// Interaction logic for Wnd_ComissionSampleEdit.xaml
    /// </summary>
	public partial class Wnd_ComissionSampleEdit : INotifyPropertyChanged
    {
		#region Локальные переменные
		private DataRow _comissionSample;
		#endregion Локальные переменные

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		public Wnd_ComissionSampleEdit(): base()
		{
			InitializeComponent();
		}

		public Wnd_ComissionSampleEdit(DataRow row):this()
		{
			this.ComissionSample = row;
			// Falls back to a fixed caption when the row's Name is null.
			this.Title = row.IsNull("Name") ? "Шаблон комиссии" : (string)row["Name"];
		}

		public DataRow ComissionSample
		{
			get => _comissionSample;
			set
			{
				_comissionSample = value;
				OnPropertyChanged("ComissionSample");
			}
		}

		private void okButton_OnClick(object sender, RoutedEventArgs e)
		{
			// In a dialog opened with ShowDialog, setting DialogResult also closes the window, and
			// the edits stay in the row.
			DialogResult = true;
		}

		private void cancelButton_OnClick(object sender, RoutedEventArgs e)
		{
			// Detached rows are left as they are; attached rows lose their edits since the last
			// accepted values.
			if (ComissionSample.RowState != DataRowState.Detached)
				ComissionSample.RejectChanges();

			Close();
		}
	}
}
