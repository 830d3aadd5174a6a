/*
 * Code-behind for a window that shows a WebJournalHistory, passed in as DataContext, in the
 * dgHistory grid. Double-clicking a row opens a modal detail window. That window shows either a
 * hosted WinForms RichTextBox with highlighted error and warning markers, or a plain read-only
 * TextBox, chosen by NeedFormatedText from a local permission and the selected row's user name.
 * The detail window's last size and position live in static fields, so every history window in the
 * process shares them. A second action fetches a row's signed comment from the server and opens it
 * in a sign viewer.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvotra.Messages.Entities;
using System.Windows.Media;
using DevExpress.Xpf.LayoutControl;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Signs;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Customer
{
    public partial class Wnd_History : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing flag for both ShowDetail and ShowData. ShowData just forwards to ShowDetail.
        /// </summary>
        private bool _showData;

        public bool ShowData
        {
            get { return ShowDetail; }
            set { ShowDetail = value; }
        }

        /// <summary>
        /// Computed fresh on every read. Bindings learn of a change only through the notification
        /// raised in wndHistory_FocusedRowChanged.
        /// </summary>
        public bool dgHistoryViewRow
        {
            get
            {
                if (dgHistory.GetSelectedRowHandles().Count() > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool ShowDetail
        {
            get { return _showData; }
            set
            {
                _showData = value;
                // Besides showing or hiding the column, the same flag decides whether the
                // double-click text includes the description.
                dgHistory.Columns["Description"].Visible = _showData;
            }
        }

        public object OwnerAny
        {
            // Write-only. The owner object of any type is handed to GlobalOperatorInfo.Owner,
            // which applies it to this window.
            set { GlobalOperatorInfo.Owner(this, value); }
        }

        private Wnd_History()
        {
            // Every public constructor chains here, so dgHistory exists before they set column
            // widths on it.
            InitializeComponent();
        }

        public Wnd_History(Window owner, WebJournalHistory historyData) : this()
        {
            // A null owner leaves Owner unset, which is the path the single-argument constructor
            // takes.
            if (owner != null)
                Owner = owner;
            DataContext = historyData;
            GlobalOperatorInfo.SetColWidths(this, dgHistory);
            GlobalOperatorInfo.SetStartPosAndSize(this);
        }

        public Wnd_History(WebJournalHistory historyData) : this(null, historyData)

        {
        }

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion INotifyPropertyChanged Implementation

        /// <summary>
        /// Static and null until the first detail window closes; from then on it is shared by all
        /// instances.
        /// </summary>
        private static Nullable<Point> lastsize = null;
        private static Nullable<Point> lastpos = null;

        public Window CreateWindowWithTextEdit(string innertext)
        {
            DevExpress.Xpf.Core.DXWindow wndw = new DevExpress.Xpf.Core.DXWindow();
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(wndw, "DXStyle");
            // Escape sets DialogResult to false, which closes the window; this relies on it being
            // shown with ShowDialog.
            wndw.PreviewKeyDown += delegate(object o, KeyEventArgs e)
            {
                if (e.Key == Key.Escape)
                {
                    wndw.DialogResult = false;
                }
            };
            wndw.Owner = this;
            wndw.Icon = Icon;
            wndw.Height = 400;
            wndw.Width = 600;
            wndw.MinHeight = 300;
            wndw.MinWidth = 300;
            wndw.Title = "Подробное описание";
            wndw.Closing += delegate(object o, CancelEventArgs e)
            {
                lastsize = new Point(wndw.Width, wndw.Height);
                // X holds Top and Y holds Left; the restore below reads them back in the same
                // order.
                lastpos = new Point(wndw.Top, wndw.Left);
            };
            if (lastsize != null)
            {
                // Only a remembered size larger than 100 in both dimensions is reused. For
                // example, 700x500 is restored, while 80x500 keeps the 600x400 default.
                if (lastsize.Value.X > 100 && lastsize.Value.Y > 100)
                {
                    wndw.Width = lastsize.Value.X;
                    wndw.Height = lastsize.Value.Y;
                }
            }
            if (lastpos != null)
            {
                wndw.Top = lastpos.Value.X;
                wndw.Left = lastpos.Value.Y;
            }
            DockPanel dp = new DockPanel();
            wndw.Content = dp;
            // NeedFormatedText reads the grid's selected row, which is the row that was just
            // double-clicked.
            if (NeedFormatedText)
            {
                var tb = new System.Windows.Forms.Integration.WindowsFormsHost()
                {
                    Margin = new Thickness(2.0),
                    Child = CreateFormattedRichTextBox(innertext)
                };
                dp.Children.Add(tb);
                // Highlighting runs after the RichTextBox has been placed in its host.
                HighLightRichTextBox(tb.Child as System.Windows.Forms.RichTextBox);
            }
            else
            {
                TextBox tb = new TextBox()
                {
                    Margin = new Thickness(2.0),
                    TextWrapping = TextWrapping.Wrap,
                    AcceptsReturn = true,
                    Text = innertext,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    IsReadOnly = true
                };
                dp.Children.Add(tb);
            }

            return wndw;
        }

        /// <summary>
        /// Each marker is found repeatedly with IndexOf, starting one character past the previous
        /// hit. In "a error: b error:", for example, "error:" is found at 2 and then 11. Each hit
        /// is selected and restyled: error markers become dark red and underlined, warning markers
        /// are underlined only. Any exception is swallowed, so the text still shows, just without
        /// highlighting.
        /// </summary>
        public static void HighLightRichTextBox(System.Windows.Forms.RichTextBox tb)
        {
            if (tb == null)
                return;
            try
            {
                string[] errors = new string[] { "error:", "Ошибка с ЕИС:", "Ошибка:" };
                string[] warnings = new string[] { "warning:", "Предупреждение с ЕИС:", "Предупреждение:" };
                tb.Refresh();
                foreach (var item in errors)
                {
                    int startIndex = -1;
                    while ((startIndex = tb.Text.IndexOf(item, startIndex + 1)) != -1)
                    {
                        tb.SelectionStart = startIndex;
                        tb.SelectionLength = item.Length;
                        tb.SelectionColor = System.Drawing.Color.DarkRed;
                        // The new font keeps the selection's name and size but replaces its style
                        // with Underline alone.
                        tb.SelectionFont = new System.Drawing.Font(tb.SelectionFont.Name, tb.SelectionFont.Size,
                            System.Drawing.FontStyle.Underline);
                    }
                }

                foreach (var item in warnings)
                {
                    int startIndex = -1;
                    while ((startIndex = tb.Text.IndexOf(item, startIndex + 1)) != -1)
                    {
                        tb.SelectionStart = startIndex;
                        tb.SelectionLength = item.Length;
                        tb.SelectionFont = new System.Drawing.Font(tb.SelectionFont.Name, tb.SelectionFont.Size,
                            System.Drawing.FontStyle.Underline);
                    }
                }

                // Clears the selection left behind by the last match.
                tb.SelectionStart = 0;
                tb.SelectionLength = 0;
            }
            catch
            {
            }
        }

        public static System.Windows.Forms.RichTextBox CreateFormattedRichTextBox(string stringContent)
        {
            var tb = new System.Windows.Forms.RichTextBox();
            // Turning CRLF into LF first makes each line break a single character in Text,
            // matching the offsets the highlighting computes.
            tb.Text = stringContent.Replace("\r\n", "\n");
            tb.ReadOnly = true;
            tb.BackColor = System.Drawing.Color.WhiteSmoke;
            tb.MouseUp += delegate(object oo, System.Windows.Forms.MouseEventArgs ee)
            {
                if (ee.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // A fresh one-item context menu is built and assigned on every right-button
                    // release.
                    var contextmenu = new System.Windows.Forms.ContextMenu();
                    var mi = new System.Windows.Forms.MenuItem("Копировать");
                    mi.Click += delegate(object ooo, EventArgs eee)
                    {
                        // Copies the selection, or the whole text when the selection is blank.
                        // Normalising to LF and then expanding to CRLF avoids doubling breaks that
                        // were already CRLF.
                        if (string.IsNullOrWhiteSpace(tb.SelectedText))
                            Clipboard.SetText(tb.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                        else
                            Clipboard.SetText(tb.SelectedText.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                    };
                    contextmenu.MenuItems.Add(mi);
                    tb.ContextMenu = contextmenu;
                }
            };
            return tb;
        }

        /// <summary>
        /// Запрос на необходимость показывать сообщения в исходном формате
        /// </summary>
        private bool NeedFormatedText
        {
            // The local permission "View"/"NoNeedFormatedText" always forces plain text. Otherwise
            // the result is true only for a selected row whose user name contains one of the
            // listed substrings; some of them are compared in lower case, others case-sensitively.
            get
            {
                if (PermissionSet.LocalPermissions["View", "NoNeedFormatedText"])
                    return false;
                if (dgHistory == null)
                    return false;
                var historyUnit = dgHistory.SelectedItem as WebJournalHistory.HistoryUnit;
                if (historyUnit == null || historyUnit.UserName == null)
                    return false;
                if (historyUnit.UserName.ToLower().Contains("пользователь") ||
                    historyUnit.UserName.ToLower().Contains("robot") ||
                    historyUnit.UserName.ToLower().Contains("oos_extegration") ||
                    historyUnit.UserName.Contains("ООС") ||
                    historyUnit.UserName.Contains("ООС")
                    || historyUnit.UserName.Contains("OOC") ||

                    historyUnit.UserName.ToLower().Contains("робот"))
                    return true;
                return false;
            }
        }

        private void dgHistoryView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            WebJournalHistory.HistoryUnit item = dgHistory.SelectedItem as WebJournalHistory.HistoryUnit;
            if (item != null)
            {
                // The header line is date, user and action. The description follows on the next
                // line only when the detail flag is on.
                string text = string.Format("{0} {1} {2} \r\n{3}",item.ActionDateTime,item.UserName,item.ActionName, _showData ? item.Description : string.Empty);
                Window wind = CreateWindowWithTextEdit(text);
                wind.ShowDialog();
            }
        }

        private void BtnViewCommentSign_OnClick(object sender, RoutedEventArgs e)
        {
            WebJournalHistory.HistoryUnit item = dgHistory.SelectedItem as WebJournalHistory.HistoryUnit;
            if (item != null)
            {
                // Rows without an ID do nothing, and so does a null server result.
                if (item.ID.HasValue)
                {
                    SignDataClass signWebDoc = ServerProxyCommon.Instance.GetSignedWebDocJournalComment(item.ID.Value);
                    if (signWebDoc != null)
                    {
                        // Signed bytes present are decoded as UTF-16 into the comment; otherwise
                        // the row's description is used instead.
                        if (signWebDoc.SignObjectData != null && signWebDoc.SignObjectData.Count() != 0)
                            signWebDoc.Comment = Encoding.Unicode.GetString(signWebDoc.SignObjectData);
                        else
                        {
                            signWebDoc.Comment = item.Description;
                        }
                        Wnd_TextEditWithSign wnd = new Wnd_TextEditWithSign(signWebDoc);
                        wnd.ShowDialog();
                    }
                }
            }
        }

        private void wndHistory_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Makes bindings to dgHistoryViewRow re-read the selection state.
            OnPropertyChanged("dgHistoryViewRow");
        }
    }
}
