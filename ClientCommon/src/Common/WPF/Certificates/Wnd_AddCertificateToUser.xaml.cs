/*
 * A dialog for choosing a certificate in one of two ways, picked by radio buttons: as a .cer, .crt
 * or .p7b file path through a WinForms file dialog, or from a list in Wnd_CertificateSelect. OK
 * checks that the chosen way has a value, then sets DialogResult to true. The caller then reads
 * FromFile or FromList, and CertFilePath or Certificate. UserName and AllowViewAllCertificates
 * must be set before the list button is clicked, because that handler reads them.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Certificates.InternalClasses;
using Velvotra.Messages.Certificates;

namespace Velvotra.Common.WPF.Certificates
{
	/// <summary>
	/// Interaction logic for Wnd_AddCertificateToUser.xaml
	/// </summary>
	public partial class Wnd_AddCertificateToUser : INotifyPropertyChanged
	{
		/// <summary>
		/// Used only when AllowViewAllCertificates is false, as the Subject filter passed to the
		/// selection window.
		/// </summary>
		public string UserName;
		#region PropertyChanged & OnPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		#endregion
		public string CertFilePath { get { return teFromFile.Text; } }
		public object Certificate { get; set; }

		public bool FromFile
		{
			get
			{
				// IsChecked is a nullable bool, so an indeterminate (null) radio button counts as
				// not chosen.
				return rbAddFromFile.IsChecked != null && (bool)rbAddFromFile.IsChecked;
			}
		}

		public bool FromList { get { return rbAddFromList.IsChecked != null && (bool)rbAddFromList.IsChecked; } }
		/// <summary>
		/// When false, the list button opens the selection window filtered to Subject = UserName
		/// instead of the default unfiltered one.
		/// </summary>
		public bool AllowViewAllCertificates = true; // разрешение вывода всех сертификатов
		#region EventHandlers
		public Wnd_AddCertificateToUser()
		{
			InitializeComponent();
		}
		private void Cancel_OnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			Close();
		}
		private void BOk_OnClick(object sender, RoutedEventArgs e)
		{
			// Only the field of the checked mode is validated, so if neither radio button is
			// checked OK passes with no value.
			if (FromFile&&string.IsNullOrEmpty(this.teFromFile.Text))
			{
				DXMessageBox.Show(this, "Выберите файл", "Файл не выбран", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}
			if(FromList&&string.IsNullOrEmpty(this.teFromList.Text))
			{
				DXMessageBox.Show(this, "Выберите сертификат", "Сертификат не выбран", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}
			DialogResult = true;
			Close();
		}

		private void BAddFromFile_OnClick(object sender, RoutedEventArgs e)
		{
			using (var ofd = new OpenFileDialog() {  })
			{
			    ofd.Filter = "Security Certificate (*.cer;*.crt)|*.cer;*.crt|P7B certificates (*.p7b)|*.p7b";
				if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					teFromFile.Text = ofd.FileName;
				}
			}
		}

		private void BAddFromList_OnClick(object sender, RoutedEventArgs e)
		{
			Wnd_CertificateSelect wnd;
			if (!AllowViewAllCertificates)
				wnd = new Wnd_CertificateSelect(new CertificateItemFilter() { Subject = UserName },false,true);
			else wnd = new Wnd_CertificateSelect();
			wnd.ShowDialog();
			// If the selection window closes without a CertificateItemVM, the current text and
			// Certificate stay unchanged.
			var cert = wnd.Selected as CertificateItemVM;
			if (cert != null)
			{
				teFromList.Text = cert.Subject;
				Certificate = cert.Certificate;
			}
		}

		private void Redresh_OnClick(object sender, RoutedEventArgs e)
		{
			// FromList and FromFile are computed from the radio buttons and never notify on their
			// own, so this handler raises the notices that make bindings re-read them.
			OnPropertyChanged("FromList");
			OnPropertyChanged("FromFile");
		}
		#endregion
	}


}
