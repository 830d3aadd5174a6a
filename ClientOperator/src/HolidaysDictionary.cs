/*
 * Loads the holidays calendar from the server as a DataSet and shows it in a modal calendar
 * dialog. Edits are saved back only if the user holds the DayOff/Edit permission and closes the
 * dialog with OK. Load must return true before Show is called.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
	public class HolidaysDictionary
	{
		DataSet _data = null;
		bool _readOnly = false;

		public HolidaysDictionary()
		{
			_readOnly = !PermissionSet.LocalPermissions["DayOff", "Edit"];
		}

		public bool Load()
		{
			_data = ServerProxyCommon.Instance.GetHolidaysCalendar();
			return _data != null;
		}

		public void Show(IWin32Window parent)
		{
			if (_data == null)
				throw new ApplicationException("dictionary data don't load");
			using (CalendarForm dlg = new CalendarForm(_data)) {
				dlg.ReadOnly = _readOnly;
				dlg.ShowDialog(parent);
				if (dlg.DialogResult == DialogResult.OK && !_readOnly) {
					// GetChanges returns null when no rows were added, changed or deleted, so an
					// unchanged calendar is not sent back.
					if (_data.GetChanges() != null) {
						ServerProxyCommon.Instance.SetHolidays(_data);
					}
				}
			}
		}
	}
}
