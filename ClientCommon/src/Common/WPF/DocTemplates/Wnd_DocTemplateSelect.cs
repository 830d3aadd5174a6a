/*
 * Shows a list of document templates fetched from the server and opens an editor for the one the
 * user picks. The constructor starts a background fetch; when it completes, the DataSet is stored
 * and a TemplateList change notification is raised. On choose, the selected row's SystemName and a
 * dictionary of order details go to Wnd_DocEditTemplate. The string properties are read only at
 * click time, so callers can set them after construction.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Tools;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.DocTemplates
{
	/// <summary>
	/// Interaction logic for Wnd_DocTemplateSelect.xaml
	/// </summary>
	public partial class Wnd_DocTemplateSelect : DXWindow, INotifyPropertyChanged
	{
		/// <summary>
		/// Set to true when the fetch starts and back to false when it completes, whether or not a
		/// result arrived.
		/// </summary>
		public static readonly DependencyProperty IsMembersDataLoadingProperty =
		DependencyProperty.Register("IsMembersDataLoading", typeof(bool), typeof(Wnd_DocTemplateSelect),
		new PropertyMetadata(false));
		public bool IsMembersDataLoading
		{
			get { return (bool)GetValue(IsMembersDataLoadingProperty); }
			set { SetValue(IsMembersDataLoadingProperty, value); }
		}
		/// <summary>
		/// Kept from the constructor and passed unchanged to the editor window.
		/// </summary>
		private int _id = 0, _orderType = 0; bool _forCoopComp = false;
		MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

		private DataSet _templateListDS = null;
		/// <summary>
		/// Null until the fetch delivers a DataSet, and also null if the set has no table with this
		/// name.
		/// </summary>
		public DataTable TemplateList { get { return _templateListDS?.Tables["OrderDocumentsTemplateType"]; } }

		public string CustomerName { get; set; }
		public string OrderName { get; set; }
		public string FinanceSource { get; set; }
		public string IKZ { get; set; }
		public string DeliveryPlace { get; set; }
		public string DeliveryDate { get; set; }

		public Wnd_DocTemplateSelect(int id, int orderType, bool forCoopComp)
		{
			InitializeComponent();
			_id = id; _orderType = orderType;
			_forCoopComp = forCoopComp;
			FetchInitialData();
		}


		private void bChooseTemplate_Click(object sender, RoutedEventArgs e)
		{
			DataRowView selTemplate = dgTemplates.SelectedItem as DataRowView;
			if (selTemplate == null)
			{
				DXMessageBox.Show("Не выбран шаблон", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}
			// A DBNull cell also turns into an empty string through ToString.
			string systemName = (selTemplate["SystemName"] ?? string.Empty).ToString();
			// Blank or whitespace values get a "not specified" placeholder; the delivery date uses
			// the feminine form of the word.
			Dictionary<string, string> replacingData = new Dictionary<string, string>();
			replacingData.Add("param_customerName", string.IsNullOrWhiteSpace(CustomerName) ? "(не указан)" : CustomerName);
			replacingData.Add("param_orderFullName", string.IsNullOrWhiteSpace(OrderName) ? "(не указан)" : OrderName);
			replacingData.Add("param_financeSource", string.IsNullOrWhiteSpace(FinanceSource) ? "(не указан)" : FinanceSource);
			replacingData.Add("param_IKZ", string.IsNullOrWhiteSpace(IKZ) ? "(не указан)" : IKZ);
			replacingData.Add("param_deliveryPlace", string.IsNullOrWhiteSpace(DeliveryPlace) ? "(не указан)" : DeliveryPlace);
			replacingData.Add("param_deliveryDate", string.IsNullOrWhiteSpace(DeliveryDate) ? "(не указана)" : DeliveryDate);
			Wnd_DocEditTemplate wnd = new Wnd_DocEditTemplate(_id, systemName, replacingData, _forCoopComp);
			wnd.Show();
			wnd.LoadStartData();
		}

		private void FetchInitialData()
		{
			IsMembersDataLoading = true;
			// The first delegate runs off the UI thread and the second handles its result.
			_myBackgroundWorker.UseBackgroundWorker((o, args) =>
			{
				args.Result = ServerProxyCommon.Instance.GetDocumentTemplateList();
			},
			(o, args) =>
			{
				if (args.Result != null)
				{
					// A result that is not a DataSet makes the list null.
					_templateListDS = args.Result as DataSet;
					OnPropertyChanged("TemplateList");
				}
				IsMembersDataLoading = false;
			}
			);
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string name)
		{
			// Copying to a local means a handler removed between the check and the call cannot
			// cause a null invocation.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion INotifyPropertyChanged Members
	}
}
