/*
 * Shows the first table of a supplied DataSet in a grid, in one of three modes picked once in the
 * constructor. The constructor retitles the window, relabels or hides columns and sets
 * mode-specific cell templates. Clicks on labels inside those templates act on the grid's selected
 * row. Some clicks open a read-only detail form. Others store a FilterData and close the dialog
 * with a true result, so the caller can read LinkFilterData.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Velvotra.Client.Common.WPF.Candidates;
using Velvotra.Common.Contracts;
using Velvotra.Common.Dogovors;
using Velvotra.Common.WPF.Customer;
using Velvotra.Messages;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Limits
{
	/// <summary>
	/// Interaction logic for AcceptedLimitsList.xaml
	/// </summary>
	public partial class AcceptedLimitsList
	{
		/// <summary>
		/// The values start at 1, so the default 0, which the parameterless constructor leaves in
		/// CurrentType, matches no member.
		/// </summary>
		public enum SelectedType
		{
			Contracts = 1,
			Dogovors = 2,
			Competitions = 3
		}

		/// <summary>
		/// Passed to the customer dialog when a customer cell is clicked; it stays -1 unless a
		/// caller sets Agency first.
		/// </summary>
		private int _agency = -1;
		private SelectedType _currentType;
		private DataSet mainDataSet = new DataSet();
		/// <summary>
		/// Set by the label handlers just before they end the dialog with a true result; otherwise
		/// it keeps whatever value it already had.
		/// </summary>
		private FilterData _linkFilterData;

		public int Agency { get
			{
				return _agency;
			}
			set
			{
				_agency = value;
			}
		}

		public SelectedType CurrentType
		{
			get
			{
				return _currentType;
			}
			set
			{
				_currentType = value;
			}
		}

		public FilterData LinkFilterData
		{
			get
			{
				return _linkFilterData;
			}
			set
			{
				_linkFilterData = value;
			}
		}

		/// <summary>
		/// Each branch calls InitializeComponent before it touches gcMainView, because the grid
		/// exists only after that call. A null Data skips binding but still sets the title and
		/// templates; a non-null Data must hold at least one table. Customer and candidate
		/// templates are applied only when the local permissions grant View on Customer or
		/// Candidate. A value outside the three members runs no branch, so InitializeComponent is
		/// never called.
		/// </summary>
		public AcceptedLimitsList(DataSet Data, SelectedType type, string kbk)
		{
			CurrentType = type;
			switch (type)
			{
				case SelectedType.Contracts:
					mainDataSet = Data;
					InitializeComponent();

					if (mainDataSet != null)
					{
						gcMainView.ItemsSource = mainDataSet.Tables[0];
					}

					wndAcceptedLimitsList.Title = string.Format("{0}путем заключения контракта по КБК {1}", wndAcceptedLimitsList.Title, kbk);

					if (gcMainView.Columns["FullName"] != null)
					{
						gcMainView.Columns["FullName"].CellTemplate = gcMainView.Resources["ContractsNameCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["ReestrNumber"] != null)
					{
						gcMainView.Columns["ReestrNumber"].CellTemplate = gcMainView.Resources["ContractsReestrNumberCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["CustomerName"] != null && PermissionSet.LocalPermissions["Customer", "View"])
					{
						gcMainView.Columns["CustomerName"].CellTemplate = gcMainView.Resources["ContractsCustomerCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["CandidateName"] != null && PermissionSet.LocalPermissions["Candidate", "View"])
					{
						gcMainView.Columns["CandidateName"].CellTemplate = gcMainView.Resources["ContractsCandidateCellTemplate"] as DataTemplate;
					}
					break;
				case SelectedType.Dogovors:
					mainDataSet = Data;
					InitializeComponent();

					RecreateFormForDogovors();
					if (mainDataSet != null)
					{
						gcMainView.ItemsSource = mainDataSet.Tables[0];
					}

					wndAcceptedLimitsList.Title = string.Format("{0}путем заключения договоров, соглашений по КБК {1}", wndAcceptedLimitsList.Title, kbk);

					if (gcMainView.Columns["FullName"] != null)
					{
						gcMainView.Columns["FullName"].CellTemplate = gcMainView.Resources["DogovorsCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["ReestrNumber"] != null)
					{
						gcMainView.Columns["ReestrNumber"].CellTemplate = gcMainView.Resources["DogovorsReestrNumberCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["CustomerName"] != null && PermissionSet.LocalPermissions["Customer", "View"])
					{
						gcMainView.Columns["CustomerName"].CellTemplate = gcMainView.Resources["ContractsCustomerCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["CandidateName"] != null && PermissionSet.LocalPermissions["Candidate", "View"])
					{
						gcMainView.Columns["CandidateName"].CellTemplate = gcMainView.Resources["ContractsCandidateCellTemplate"] as DataTemplate;
					}
					break;
				case SelectedType.Competitions:
					mainDataSet = Data;
					InitializeComponent();

					RecreateFormForCompetitions();
					if (mainDataSet != null)
					{
						gcMainView.ItemsSource = mainDataSet.Tables[0];
					}

					wndAcceptedLimitsList.Title = string.Format("{0}по объявленным торгам по КБК {1}", wndAcceptedLimitsList.Title, kbk);

					if (gcMainView.Columns["FullName"] != null)
					{
						gcMainView.Columns["FullName"].CellTemplate = gcMainView.Resources["CompetitionsCellTemplate"] as DataTemplate;
					}

					// Competitions put their link on the Number column, while the other two modes
					// use ReestrNumber.
					if (gcMainView.Columns["Number"] != null)
					{
						gcMainView.Columns["Number"].CellTemplate = gcMainView.Resources["CompetitionsReestrNumberCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["CustomerName"] != null && PermissionSet.LocalPermissions["Customer", "View"])
					{
						gcMainView.Columns["CustomerName"].CellTemplate = gcMainView.Resources["ContractsCustomerCellTemplate"] as DataTemplate;
					}

					if (gcMainView.Columns["CandidateName"] != null && PermissionSet.LocalPermissions["Candidate", "View"])
					{
						gcMainView.Columns["CandidateName"].CellTemplate = gcMainView.Resources["ContractsCandidateCellTemplate"] as DataTemplate;
					}
					break;
			}
		}

		/// <summary>
		/// Assumes the grid defines the FullName, KBKSumm and Number columns; a missing one makes
		/// the header assignment throw.
		/// </summary>
		private void RecreateFormForCompetitions()
		{
			gcMainView.Columns["FullName"].Header = "Предмет торгов";
			gcMainView.Columns["KBKSumm"].Header = "Сумма по КБК в торгах";
			gcMainView.Columns["Number"].Header = "Номер торгов";
		}

		/// <summary>
		/// Also hides TypeName and ReestrNumber, so it needs those two columns as well.
		/// </summary>
		private void RecreateFormForDogovors()
		{
			gcMainView.Columns["FullName"].Header = "Предмет договора";
			gcMainView.Columns["KBKSumm"].Header = "Сумма по КБК в договре";
			gcMainView.Columns["Number"].Header = "Номер договора";
			gcMainView.Columns["TypeName"].Visible = false;
			gcMainView.Columns["ReestrNumber"].Visible = false;
		}

		/// <summary>
		/// Loads the XAML only: no data is bound, no column is restyled and CurrentType stays 0.
		/// </summary>
		public AcceptedLimitsList()
		{
			InitializeComponent();
		}

		/// <summary>
		/// CandidateId holds candidates separated by semicolons; the list is reversed and the
		/// label's Tag picks the index. For "3;7;9" with Tag 0, the reversed list is 9, 7, 3, so
		/// candidate 9 opens read-only. A Tag past the end throws ArgumentOutOfRangeException.
		/// </summary>
		private void ContractCandidate_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					new Wnd_CandidatesDetailWindow(Convert.ToInt32(row["CandidateId"].ToString().Split(';').AsEnumerable().Reverse().ToList()[Convert.ToInt32(lbl.Tag)]))
					{
						Owner = this,
						IsReadOnly = true
					}.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Opens the selected row's CustomerId together with Agency; Convert.ToInt32 throws if
		/// CustomerId is DBNull.
		/// </summary>
		private void ContractCustomer_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					Wnd_CustomerEdit.ShowDialogWithAllowEdit(Convert.ToInt32(row["CustomerId"]), Agency, false);
				}
			}
		}

		private void ContractsReestrNumber_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					// Id must hold an int, because the unboxing cast throws on any other type or
					// on DBNull; the form is disposed once the modal dialog closes.
					using (var frm = new ContractForm((int)row["Id"]) { ReadOnly = true })
					{
						frm.ShowDialog();
					}
				}
			}
		}

		private void Contracts_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					// The caller reads this through LinkFilterData after ShowDialog returns true.
					_linkFilterData = new FilterData { TextValue = row["FullName"].ToString(), FieldName = "ContractsName" };
					DialogResult = true;
					Close();
				}
			}
		}

		private void DogovorsReestrNumber_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					// Same hand-off as for contracts, but it filters on ReestrNumber.
					_linkFilterData = new FilterData { TextValue = row["ReestrNumber"].ToString(), FieldName = "ReestrNumber" };
					DialogResult = true;
					Close();
				}
			}
		}

		private void Competitions_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					_linkFilterData = new FilterData { TextValue = row["FullName"].ToString(), FieldName = "FullName" };
					DialogResult = true;
					Close();
				}
			}
		}

		private void Dogovors_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					// The form is built first and only then given the dogovor fetched from the
					// server by the row's Id.
					using (var frm = new DogovorEditForm(true, DogovorEditForm.EditingType.Edit))
					{
						frm.Dogovor = ServerProxyCommon.Instance.GetDogovorById((int)row["Id"]);
						frm.ShowDialog();
					}
				}
			}
		}

		private void CompetitionsReestrNumber_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var lbl = sender as Label;
			if (lbl != null)
			{
				var row = gcMainView.SelectedItem as DataRowView;
				if (row != null)
				{
					// Calendar info is fetched on every click. The card is shown only when
					// RefreshData returns true; otherwise it is disposed without being shown.
					var data = ServerProxyCommon.Instance.GetCalendarInfo();
					using (var frm = new CompetitionCardForm((int)row["Id"], data))
					{
						if (frm.RefreshData())
						{
							frm.ShowDialog();
						}
					}
				}
			}
		}

		private void BExit_OnClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void MiCopyCellValue_OnClick(object sender, RoutedEventArgs e)
		{
			var currentCell = gcMainView.GetFocusedRowCellValue(gcMainView.CurrentColumn.FieldName);
			CopyCellValue(currentCell);
		}

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		internal void CopyCellValue(object cellValue)
		{
			try
			{
				if (gcMainView.CurrentColumn.EditSettings != null && gcMainView.CurrentColumn.EditSettings.DisplayFormat != null)
				{
					Clipboard.SetText(string.Format(gcMainView.CurrentColumn.EditSettings.DisplayFormat, cellValue));
				}
				else if (cellValue != null)
				{
					Clipboard.SetText(cellValue.ToString());
				}
			}
			catch
			{
			}
		}

		private void ComboBoxEdit_OnLoaded(object sender, RoutedEventArgs e)
		{
			//choose default combobox item
			var itemSourceTable = (sender as DevExpress.Xpf.Editors.ComboBoxEdit)?.ItemsSource as DataTable;
			// Preselects the first row only when the source is a DataTable with rows.
			if (itemSourceTable?.Rows != null && itemSourceTable.Rows.Count > 0)
			{
				((DevExpress.Xpf.Editors.ComboBoxEdit)sender).SelectedIndex = 0;
			}
		}

		private void BiExportToXls_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
		{
			var dialog = new Microsoft.Win32.SaveFileDialog
			{
				AddExtension = true,
				DefaultExt = "xlsx",
				Filter = "Книга Excel (*.xlsx)|*.xlsx|Книга Excel 97-2003 (*.xls)|*.xls"
			};

			var result = dialog.ShowDialog();

			// ShowDialog returns a nullable bool, so both null and false mean the dialog was
			// cancelled.
			if (result != null && (bool)result)
			{
				// The comparison is exact and case-sensitive, so every other extension, including
				// ".XLSX", is written in XLS format.
				if (System.IO.Path.GetExtension(dialog.FileName) == ".xlsx")
				{
					gcMainTableView.ExportToXlsx(dialog.FileName);
				}
				else
				{
					gcMainTableView.ExportToXls(dialog.FileName);
				}
			}
		}
	}
}
