/*
 * Loads the holidays calendar from the server, shows it in a modal calendar form and saves it back
 * when the user confirms with OK. Edit rights are read once at construction. Load must return true
 * before Show, which otherwise throws.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Security;

namespace Velvotra.Common.Holidays
{
    public class HolidaysDictionary
    {
        private DataSet _data;

        public HolidaysDictionary()
        {
            var pm = PermissionSet.LocalPermissions;
            _readOnly = !pm["DayOff", "Edit"];
        }

        public bool Load()
        {
            _data = ServerProxyCommon.Instance.GetHolidaysCalendar();
            return _data != null;
        }

        public void Show(IWin32Window parent)
        {
            if (_data == null)
            {
                throw new ApplicationException("dictionary data don't load");
            }

            using (var f = new CalendarForm(_data)
            {
                ReadOnly = _readOnly
            })
            {
                f.ShowDialog(parent);

                if (f.DialogResult == DialogResult.OK)
                {
                    // GetChanges yields null when nothing was edited, so an unchanged set is not
                    // sent to the server.
                    if (!_readOnly && _data.GetChanges() != null)
                    {
                        ServerProxyCommon.Instance.SetHolidays(_data);
                    }
                }
            }
        }

        private readonly bool _readOnly;
    }
}
