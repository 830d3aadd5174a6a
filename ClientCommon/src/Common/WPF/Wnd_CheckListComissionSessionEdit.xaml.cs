/*
 * A dialog for editing a commission session's date, place and each work group's vote. The caller
 * assigns SavedSession before showing it, and the Loaded handler then pushes that session to the
 * bindings. The grid handlers keep each row's Yes, No and Ignore flags mutually exclusive, and
 * they block or clear votes for absent groups. Clicking a comment cell opens a text editor. OK
 * closes with a true result only after the date and place checks pass.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
	public partial class Wnd_CheckListComissionSessionEdit : DXWindow, System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
		}
		
		/// <summary>
		/// Возможность менять данные.
		/// </summary>
		public bool AllowEdit
		{
			// True only when a session has been assigned; with no setter, bindings learn of it
			// through the notification raised on Loaded.
			get { return SavedSession != null; }
		}
		
		public CheckListDocumentComissionSession SavedSession {get; set; }

		public List<CheckListDocumentVoitingResult> VoitingResults
		{
			// Builds a new list sorted by WorkGroupName on every read, so edits to its items reach
			// the session's objects; it is null when there is no session or no results.
			get { return SavedSession?.VoitingResults?.OrderBy(r => r.WorkGroupName).ToList(); }
		}
		
		
		public Wnd_CheckListComissionSessionEdit()
		{
			InitializeComponent();
		}
		
		private bool CheckChanges()
		{
			var errs = new List<ErrorMessage>();
			if (!SavedSession.Date.HasValue) errs.Add(new ErrorMessage("Не выбрана дата заседания.", MessageType.Error));
			if (string.IsNullOrWhiteSpace(SavedSession.Place)) 
				errs.Add(new ErrorMessage("Не заполнено место проведения заседания.", MessageType.Error));
			
			// OK proceeds only when this returns true; the errors collected above cover a missing
			// date and a blank place.
			return GeneralMethods.ShowCheckResultsAndAsk(this, errs, "Имеются ошибки, данные не сохранены.");
		}
		
		private void mwindow_Loaded(object sender, RoutedEventArgs e)
		{
			// SavedSession is set without notification, so these calls make bindings read the
			// values assigned before the window showed.
			OnPropertyChanged("SavedSession");
			OnPropertyChanged("VoitingResults");
			OnPropertyChanged("AllowEdit");
		}

		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			if (!CheckChanges()) return;
			
			DialogResult = true;
			Close();
		}

		private void tableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			var row = (e.Row as CheckListDocumentVoitingResult);
			if (e.Column != null && row != null)
			{
				// For example, ticking No on a row with Yes set clears Yes and Ignore, leaving at
				// most one of the three true; RefreshData redraws the cleared cells.
				if (e.Column.FieldName == "Yes" && (bool)e.Value)
				{
					row.No = false;
					row.Ignore = false;
					mgrid.RefreshData();
				}
				if (e.Column.FieldName == "No" && (bool)e.Value)
				{
					row.Yes = false;
					row.Ignore = false;
					mgrid.RefreshData();
				}
				if (e.Column.FieldName == "Ignore" && (bool)e.Value)
				{
					row.Yes = false;
					row.No = false;
					mgrid.RefreshData();
				}
				// Unticking IsPresent drops all votes and the comment.
				if (e.Column.FieldName == "IsPresent" && !(bool)e.Value)
				{
					row.Yes = false;
					row.No = false;
					row.Ignore = false;
					row.Comment = string.Empty;
					mgrid.RefreshData();
				}
			}
		}

		private void CellWithComment_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var pnl = sender as System.Windows.Controls.Label;
			// Disabled labels and rows with IsPresent false ignore clicks.
			if (pnl?.IsEnabled != true) return;
			var row = (pnl?.DataContext as EditGridCellData)?.RowData.Row as CheckListDocumentVoitingResult;
			if (row == null || !row.IsPresent) return;

			var editWindow = new Wnd_TextEdit
			{
				AllowEdit = true,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				Title = "Комментарий " + row.WorkGroupName,
				SavedTextValue = row.Comment
			};
			
			// Cancelling leaves the comment untouched; on OK both the row and the label show the
			// new text.
			if (editWindow.ShowDialog() == true)
			{
				row.Comment = editWindow.SavedTextValue;
				pnl.Content = editWindow.SavedTextValue;
				OnPropertyChanged("VoitingResults");
			}
		}

		private void tableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			var row = (e.Row as CheckListDocumentVoitingResult);
			// Absent rows cannot open vote editors, matching the clearing done when IsPresent is
			// unticked.
			if (e.Column != null && row != null && !row.IsPresent &&
			    (e.Column.FieldName == "Yes" || e.Column.FieldName == "No" || e.Column.FieldName == "Ignore"))
				e.Cancel = true;
		}
	}
}
