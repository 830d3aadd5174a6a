/*
 * Loads the full area list from the server proxy into a DataSet, shows it in a filterable list
 * dialog and sends only the changed rows back. Load must return true before Show, which throws
 * otherwise. The Area/Edit permission, read once in the constructor, decides whether editing is
 * allowed and whether the add and edit handlers are attached. AddUnit and EditUnit write into the
 * same DataSet that Show later checks with GetChanges.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Security;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
	public class AreasDictionary : IDisposable
	{
		private DataSet _data;
		private bool _readOnly;

		public AreasDictionary()
		{
			// The permission is read only here, so later permission changes do not affect this
			// instance.
			this._readOnly = !PermissionSet.LocalPermissions["Area", "Edit"];
		}

		public bool Load()
		{
			this._data = ServerProxyCommon.Instance.GetAreasFullList();
			// A null result from the proxy yields false and leaves _data null, so Show would
			// throw.
			return this._data != null;
		}

		private DataGridTableStyle CreateStyle()
		{
			Controls.DataGridTableStyleWithFilter ts = new Controls.DataGridTableStyleWithFilter();
			ts.MappingName = "Area";
			// The table style is read-only whatever the permission, so cells are not edited in
			// place and changes arrive through the add and edit forms.
			ts.ReadOnly = true;
			// Регион
			DataGridTextBoxColumn tc = new DataGridTextBoxColumn();
			tc.HeaderText = "Регион";
			tc.MappingName = "Region_Id";
			tc.Width = 50;
			ts.GridColumnStyles.Add(tc);
			// Код
			tc = new DataGridTextBoxColumn();
			tc.HeaderText = "Код территории";
			tc.MappingName = "Code_Area";
			tc.Width = 110;
			ts.GridColumnStyles.Add(tc);
			// Название
			tc = new DataGridTextBoxColumn();
			tc.HeaderText = "Наименование территории";
			tc.MappingName = "Name_Area";
			tc.Width = 200;
			ts.GridColumnStyles.Add(tc);
			DataGridBoolColumn c = new DataGridBoolColumn();
			c.HeaderText = "Активность";
			c.MappingName = "Visible";
			c.Width = 75;
			ts.GridColumnStyles.Add(c);
			return ts;
		}

		public void Show(IWin32Window parent)
		{
			if (this._data == null)
			{
				throw new ApplicationException("dictionary data don't load");
			}

			using (DirectoryListForm frmlist = new DirectoryListForm(this._data.Tables["Area"], CreateStyle()))
			{
				frmlist.Text = "Справочник территорий";
				frmlist.AcceptButtonText = "Сохранить";
				frmlist.ListControl.AllowEdit = !this._readOnly;
				frmlist.ListControl.UseFilters = true;
				frmlist.IsDialog = !this._readOnly;
				if (!this._readOnly)
				{
					frmlist.SetAddItemEvent(new DirectoryListEventHandler(this.AddUnit));
					frmlist.SetEditItemEvent(new DirectoryListEventHandler(this.EditUnit));
				}
				frmlist.ShowDialog(parent);
				// Изменения
				if (frmlist.DialogResult == DialogResult.OK && !this._readOnly)
				{
					// GetChanges returns null when no row was added or modified, so no server call
					// is made. AcceptChanges then clears the row states so a later Show does not
					// resend the same rows.
					DataSet changes = this._data.GetChanges();
					if (changes != null)
					{
						ServerProxyCommon.Instance.UpdateAreas(changes);
						this._data.AcceptChanges();
					}
				}
			}
		}

		// Добавить территорию
		private void AddUnit(object sender, DirectoryListEventArgs e)
		{
			// Success stays false when the form is cancelled, so the list gains no row.
			e.Success = false;
			using (AreaEditForm frm = new AreaEditForm())
			{
				frm.ShowDialog((IWin32Window)sender);
				if (frm.DialogResult == DialogResult.OK)
				{
					// NewRow gives a row with the table's schema, and it counts as a change only
					// once Rows.Add runs.
					e.Row = this._data.Tables["Area"].NewRow();
					// обновление данных
					frm.WriteDataFromForm(e.Row);
					this._data.Tables["Area"].Rows.Add(e.Row);
					e.Success = true;
				}
			}
		}

		// Корректировать территорию
		private void EditUnit(object sender, DirectoryListEventArgs e)
		{
			e.Success = false;
			// When IsNull is set, nothing opens and Success stays false.
			if (!e.IsNull)
			{
				using (AreaEditForm frm = new AreaEditForm(e.Row))
				{
					frm.ShowDialog((IWin32Window)sender);
					if (frm.DialogResult == DialogResult.OK)
					{
						// обновление данных
						frm.WriteDataFromForm(e.Row);
						e.Success = true;
					}
				}
			}
		}

		public void Dispose()
		{
			// The null check lets Dispose run twice or before Load without failing.
			if (this._data != null)
			{
				this._data.Dispose();
				this._data = null;
			}
		}
	}
}
