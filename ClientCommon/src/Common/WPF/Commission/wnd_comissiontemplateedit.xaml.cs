/*
 * A small dialog for editing a template row that the caller supplies through TemplateRow. Saving
 * closes the dialog with DialogResult true, but only when the row's Name is not empty.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF.Commission
{
	public partial class Wnd_ComissionTemplateEdit : DXWindow, INotifyPropertyChanged
	{
		public Wnd_ComissionTemplateEdit()
		{
			InitializeComponent();
			
		}

		private DataRow _templateRow;

		public DataRow TemplateRow
		{
			get
			{ return _templateRow; }
			set { _templateRow = value;
				OnPropertyChanged("TemplateRow");
			}
		}

		private void bSaveTemplate_OnClick(object sender, RoutedEventArgs e)
		{
			// Requires TemplateRow to be set. A DBNull name converts to an empty string and is
			// rejected.
			if (TemplateRow["Name"].ToString() != "")
			{
				DialogResult = true;
				Close();
			}
			else
			{
				DXMessageBox.Show("Поле Название является обязательным", "Ошибка", MessageBoxButton.OK,
					MessageBoxImage.Error);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
	}
}
