/*
 * A detail window that loads one candidate record from the server as a DataSet, lets the user edit
 * it through bound properties and small generated dialogs, and sends only the changed rows back on
 * save. Loading runs once, on first render. It fills _CandidateDataSet and _candidateRow, which
 * nearly every property, handler and check here reads. The face type (0–2) chooses the window
 * size, the visible panels and the top grid's column layout. Calculate recomputes a shared editor
 * width whenever the window or grid size changes. Server calls go through
 * GlobalOperatorInfo.ThrowNewAsyncAction, each paired with one of the _Thread methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Client.Common.WPF.Candidates
{
    public partial class Wnd_CandidatesDetailWindow : DXWindow, System.ComponentModel.INotifyPropertyChanged, System.Collections.IEnumerable
    {
        /// <summary>
        /// Set on the first content render so the data load in mwindow_Loaded runs once for this
        /// window, even if the override is entered again.
        /// </summary>
        bool _OnContentRendered_ignore = false;
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            if (_OnContentRendered_ignore) return;
            _OnContentRendered_ignore = true;
            // The load is started here rather than from a Loaded event, so sender and args are
            // this window and null.
            mwindow_Loaded(this, null);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String propertyName = null)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Write-only; owner assignment is left entirely to GlobalOperatorInfo.Owner.
        /// </summary>
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public Wnd_CandidatesDetailWindow(int candId)
        {
            // Stored before InitializeComponent so the id is already set for the later load and
            // for the reestr-number, certificate and occupation calls.
            this.candidateId = candId;
            InitializeComponent();
            // Must follow InitializeComponent: it walks the logical tree, which holds the XAML
            // controls only after that call.
            SetUpHighLight();
            this.Activated += (o, e) =>
            {
                // Recomputes HalfSizingWidth on each activation, so sizes stay in step after the
                // window regains focus.
                Calculate();
            };

            GlobalOperatorInfo.SetStartPosAndSize(this);
        }
        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Blocks through GlobalOperatorInfo while ServerProxyCommon_Instance_GetCard_Thread
            // fetches the card for candidateId; the reply is taken only if it is a DataSet.
            object getcardResult = GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение данных о участнике", ServerProxyCommon_Instance_GetCard_Thread, candidateId);

            System.Data.DataSet ds = getcardResult as System.Data.DataSet;
            if (ds == null)
            {
                // Any non-DataSet reply, null included, shows a message and closes the window
                // before any state is set.
                DXMessageBox.Show(this, "Не удалось получить данные, окно будет закрыто");
                this.Close();
                return;
            }

            _CandidateDataSet = ds;
            // Assumes the Candidate table is present and has at least one row; row 0 is the record
            // every property edits.
            _candidateRow = _CandidateDataSet.Tables["Candidate"].Rows[0];

            //Force load okopfTable
            GlobalOperatorInfo.ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable(this); 

            // Face type 0 gets a fixed 550 x 650 layout. Other types get 1200 wide, with the
            // current height capped at 900; for example, a height of 1000 becomes 900 and a height
            // of 700 stays 700.
            this.Width = CandidateFaceType == 0 ? 550 : 1200;
            this.Height = (CandidateFaceType == 0) ? 650 : (this.Height > 900 ? 900 : this.Height);
            // After the explicit size is set, the height is handed back to follow the content.
            this.SizeToContent = System.Windows.SizeToContent.Height;

            // A null property name tells WPF bindings that every property changed, so all
            // dataset-driven bindings re-read at once.
            OnPropertyChanged(null);

            // Applies the column layout for the loaded face type; the CandidateFaceType setter is
            // not used here, so the row is not marked modified.
            RefreshPanelForFaceType(this.CandidateFaceType);

            Calculate();
        }

        /// <summary>
        /// Each table property returns null until the dataset is loaded, and also when the dataset
        /// lacks that table name.
        /// </summary>
        public System.Data.DataTable RegionTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["REG"]; } }
        public System.Data.DataTable AreaTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["Area"]; } }
        public System.Data.DataTable OkvedTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["Okved"]; } }
        public System.Data.DataTable CandidateStatusTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["CandidateStatus"]; } }
        public System.Data.DataTable CandidateFoundersTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["CandidateFounders"]; } }
        public System.Data.DataTable ContactPersonsTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["CandidateContactPersons"]; } }
        public System.Data.DataTable AccountsTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["CandidateAccount"]; } }
        public System.Data.DataTable LicensesTable { get { return (_CandidateDataSet == null) ? null : _CandidateDataSet.Tables["CandidateLicense"]; } }
        /// <summary>
        /// A new dictionary is built on every read. Its keys 0, 1 and 2 are exactly the values the
        /// CandidateFaceType setter accepts.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> CandidateFaceTypeList { get { return new Dictionary<int, string>() { { 2, "Физическое лицо" }, { 1, "Юридическое лицо" }, { 0, "Индивидуальный предприниматель" } }; } }

        /// <summary>
        /// Backing value for the width bound by editors in the top area; Calculate rewrites it on
        /// size changes.
        /// </summary>
        int _HalfSizingWidth = 200;
        /// <summary>
        /// Zero or negative values are replaced by 200; for example, a computed -7 becomes 200. The
        /// change is announced by name so the bound widths update.
        /// </summary>
        public int HalfSizingWidth { get { return _HalfSizingWidth; } set { if (value <= 0) value = 200; _HalfSizingWidth = value; this.OnPropertyChanged("HalfSizingWidth"); } }

        //Это используется при загрузке окна или при изминении OPF
        GridLength? last_Grid_TopElementsOfWindow_ColumnDefinition1 = null;
        /// <summary>
        /// Face type 0 collapses column 1 of the top grid to zero width. Its previous width is
        /// saved only on the first collapse, so a later collapse cannot overwrite it with 0. Any
        /// other type restores the 100–9990 width limits and, if a width was saved, puts it back;
        /// if the column was never collapsed, its width is left as it is.
        /// </summary>
        public void RefreshPanelForFaceType(int facetype)
        {
            if (facetype == 0)
            {
                if (!last_Grid_TopElementsOfWindow_ColumnDefinition1.HasValue)
                {
                    last_Grid_TopElementsOfWindow_ColumnDefinition1 = Grid_TopElementsOfWindow_ColumnDefinition1.Width;
                }
                Grid_TopElementsOfWindow_ColumnDefinition1.Width = new GridLength(0);
                Grid_TopElementsOfWindow_ColumnDefinition1.MinWidth = 0;
                Grid_TopElementsOfWindow_ColumnDefinition1.MaxWidth = 0;
            }
            if (facetype != 0)
            {
                Grid_TopElementsOfWindow_ColumnDefinition1.MinWidth = 100;
                Grid_TopElementsOfWindow_ColumnDefinition1.MaxWidth = 9990;
                if (last_Grid_TopElementsOfWindow_ColumnDefinition1.HasValue)
                {
                    Grid_TopElementsOfWindow_ColumnDefinition1.Width = new GridLength(1, GridUnitType.Star);
                    Grid_TopElementsOfWindow_ColumnDefinition1.Width = last_Grid_TopElementsOfWindow_ColumnDefinition1.Value;
                }
            }
        }

        /// <summary>
        /// Each visibility property reads the local permission on every get and maps true to
        /// Visible and false to Collapsed. A permission change shows only after a property-changed
        /// notification.
        /// </summary>
        public System.Windows.Visibility cb_Visible_Visibility { get { return (PermissionSet.LocalPermissions["Candidate", "SetVisible"]) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility groupBox_accreditation_Visibility { get { return (PermissionSet.LocalPermissions["Candidate", "SetAccreditaion"]) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility btn_certificatesDirectory_Visibility { get { return (PermissionSet.LocalPermissions["Candidate", "ViewCertificates"]) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility btn_History_Visibility { get { return (PermissionSet.LocalPermissions["Candidate", "ShowHistory"]) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility tb_BossCellular_Visibility { get { return (PermissionSet.LocalPermissions["Candidate", "ViewCellular"]) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        /// <summary>
        /// Shows the user and date of the last WebDocJournal row on separate lines. It is null when
        /// nothing is loaded, the table is missing or the table has no rows.
        /// </summary>
        public String textBlock_lastModified_Text
        {
            get
            {
                if (_CandidateDataSet == null || !_CandidateDataSet.Tables.Contains("WebDocJournal")) return null;
                var webdocjournal = _CandidateDataSet.Tables["WebDocJournal"];
                if (webdocjournal.Rows.Count > 0)
                {
                    DataRow last = webdocjournal.Rows[webdocjournal.Rows.Count - 1];
                    return String.Format("Последнее изменение:\n{0}\n{1}", last["user"], last["date"]);
                }
                return null;
            }
        }
        /// <summary>
        /// Fetched through GlobalOperatorInfo on every read, with no owner window passed.
        /// </summary>
        public System.Data.DataTable CatalogOKOPF { get { return GlobalOperatorInfo.ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable(null); } }

        public bool PermissionSetVisible { get { return PermissionSet.LocalPermissions["Candidate", "SetVisible"]; } }

        /// <summary>
        /// Bindings for the candidate fields go through this row; it is null until the load
        /// completes.
        /// </summary>
        public System.Data.DataRow Candidate { get { return _candidateRow; } }

        /// <summary>
        /// Re-entry flag for the CandidateFaceType setter.
        /// </summary>
        bool CandidateFaceType_Gag = false;
        /// <summary>
        /// Reads -1 before load. The setter ignores calls before load, nested calls made while a
        /// set is running, and values outside 0–2. The panel layout is refreshed first, then the
        /// row is written, and only then does Calculate run, because Calculate reads the new face
        /// type. The final OnPropertyChanged(null) re-reads every binding, including any bound to
        /// this property; the flag turns a nested set from that into a no-op.
        /// </summary>
        public int CandidateFaceType { get { return (_candidateRow == null) ? -1 : (int)_candidateRow["FaceType"]; } set { if (_candidateRow == null || CandidateFaceType_Gag) return; CandidateFaceType_Gag = true; if (value >= 0 && value <= 2) { this.RefreshPanelForFaceType(value); _candidateRow["FaceType"] = value; Calculate(); OnPropertyChanged(null); } CandidateFaceType_Gag = false; } }
        /// <summary>
        /// Before load (-1) all six FaceTypeIs properties are Visible. Once data is loaded, face
        /// type 1 shows FaceTypeIs1, FaceTypeIsNot0 and FaceTypeIsNot2, and collapses FaceTypeIs0,
        /// FaceTypeIsNot1 and FaceTypeIs2.
        /// </summary>
        public System.Windows.Visibility FaceTypeIs0 { get { return CandidateFaceType == -1 ? System.Windows.Visibility.Visible : (CandidateFaceType == 0) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility FaceTypeIsNot0 { get { return CandidateFaceType == -1 ? System.Windows.Visibility.Visible : (CandidateFaceType != 0) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility FaceTypeIs1 { get { return CandidateFaceType == -1 ? System.Windows.Visibility.Visible : (CandidateFaceType == 1) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility FaceTypeIsNot1 { get { return CandidateFaceType == -1 ? System.Windows.Visibility.Visible : (CandidateFaceType != 1) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility FaceTypeIs2 { get { return CandidateFaceType == -1 ? System.Windows.Visibility.Visible : (CandidateFaceType == 2) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }
        public System.Windows.Visibility FaceTypeIsNot2 { get { return CandidateFaceType == -1 ? System.Windows.Visibility.Visible : (CandidateFaceType != 2) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; } }

        bool _IsReadOnly = false;
        /// <summary>
        /// Only an actual change re-walks the control tree, so setting the same value twice does no
        /// work.
        /// </summary>
        public bool IsReadOnly { get { return _IsReadOnly; } set { if (_IsReadOnly == value) return; _IsReadOnly = value; RefreshReadOnly(); } }

        /// <summary>
        /// Values edited by the one open add/edit dialog, one element per field. The dialog binds
        /// to its elements by index through this window, so only one dialog's values can live here
        /// at a time.
        /// </summary>
        public object[] CreateAddEditWindow_DataContext { get; set; }

        /// <summary>
        /// Shows errormsg and returns null when nothing is selected. Otherwise it assumes the grid
        /// rows are DataRowViews and returns the underlying DataRow.
        /// </summary>
        private DataRow GetSelectedRow(GridControl gctempl, string errormsg)
        {
            if (gctempl.SelectedItem == null)
            {
                DXMessageBox.Show(errormsg);
                return null;
            }
            return ((System.Data.DataRowView)gctempl.SelectedItem).Row;
        }

        /// <summary>
        /// The three type checks accept either an editor control type or the matching data type, so
        /// a template can describe a field by either one.
        /// </summary>
        private bool IsStringType(Type t)
        {
            return t == typeof(TextBox) || t == typeof(System.String) || t == typeof(string);
        }
        private bool IsBooledType(Type t)
        {
            return t == typeof(CheckBox) || t == typeof(Boolean) || t == typeof(bool);
        }
        private bool IsDateTimeType(Type t)
        {
            return t == typeof(DateEdit) || t == typeof(DateTime);
        }

        /// <summary>
        /// Copies dialog values back by position: grid column i takes element i, and null becomes
        /// DBNull. It depends on the array having been built from the same grid's column order,
        /// with at least as many elements as columns.
        /// </summary>
        private void CreateAddEditWindow_ApplyRow(GridControl gctempl, DataRow inptdrow)
        {
            for (int i = 0; i < gctempl.Columns.Count; i++)
            {
                inptdrow[gctempl.Columns[i].FieldName] = this.CreateAddEditWindow_DataContext[i] ?? DBNull.Value;
            }
        }

        /// <summary>
        /// Builds the field template from each grid column's FieldType and header text. In edit
        /// mode it also reads the row's current values by FieldName, in the same column order that
        /// CreateAddEditWindow_ApplyRow later writes back.
        /// </summary>
        private DXWindow CreateAddEditWindow(string wndheader, bool addmode, GridControl gctempl, DataRow inptdrow, Dictionary<int, Dictionary<DependencyProperty, object>> addionPropertys)
        {
            List<KeyValuePair<Type, string>> templ = new List<KeyValuePair<Type, string>>();

            List<object> vals = new List<object>();
            for (int n1 = 0; n1 < gctempl.Columns.Count; n1++)
            {
                templ.Add(new KeyValuePair<Type, string>(gctempl.Columns[n1].FieldType, gctempl.Columns[n1].Header.ToString()));
                if (inptdrow != null)
                {
                    vals.Add(inptdrow[gctempl.Columns[n1].FieldName]);
                }
            }
            return CreateAddEditWindow(wndheader, addmode, templ.ToArray(), vals.ToArray(), addionPropertys);
        }

        private DXWindow CreateAddEditWindow(string wndheader, bool addmode, KeyValuePair<Type, string>[] wndcontentTemplate, object[] inpvals, Dictionary<int, Dictionary<DependencyProperty, object>> addionPropertys)
        {
            // In add mode any passed values are discarded. Each field starts as null, except
            // boolean fields, which start as false; for example, columns of string, bool and
            // DateTime give null, false, null.
            if (addmode)
            {
                List<object> defscINPT = new List<object>();
                for (int n1 = 0; n1 < wndcontentTemplate.Count(); n1++)
                {
                    if (IsBooledType(wndcontentTemplate[n1].Key))
                    {
                        defscINPT.Add(false);
                        continue;
                    }
                    defscINPT.Add(null);
                }
                inpvals = defscINPT.ToArray();
            }

            // The dialog's bindings read and write this array, so the caller reads the edited
            // values from it after ShowDialog returns.
            this.CreateAddEditWindow_DataContext = inpvals;

            DXWindow wnd = new DXWindow();
            wnd.ShowIcon = false;
            wnd.Owner = this;
            wnd.ResizeMode = System.Windows.ResizeMode.NoResize;
            wnd.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.Title = wndheader;

            DockPanel contentpanel = new DockPanel() { Margin = new Thickness(2) };

            Grid gridbutton = new Grid();

            Button savebtn = new Button { Content = (addmode ? "Добавить" : "Изменить"), HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
            // Setting DialogResult closes a modal window. Save makes ShowDialog return true and
            // Cancel makes it return false; callers apply values only on true.
            savebtn.Click += (o, e) => { wnd.DialogResult = true; };

            Button cancelbtn = new Button { Content = "Отмена", HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
            cancelbtn.Click += (o, e) => { wnd.DialogResult = false; };

            // DataContext is this window, so the indexed bindings below resolve to this window's
            // CreateAddEditWindow_DataContext.
            StackPanel content = new StackPanel() { Orientation = System.Windows.Controls.Orientation.Vertical, DataContext = this, Width = 300 };

            // Each field becomes a row with a 150-wide header docked left and an editor filling
            // the rest. The editor is chosen by type: text box, check box or date editor. A type
            // that matches none of these gets only its header.
            for (int n1 = 0; n1 < wndcontentTemplate.Count(); n1++)
            {
                DockPanel cdp = new DockPanel() { Margin = new Thickness(2) };
                TextBlock header = new TextBlock() { Text = wndcontentTemplate[n1].Value, Width = 150 };
                cdp.Children.Add(header);
                DockPanel.SetDock(header, System.Windows.Controls.Dock.Left);

                FrameworkElement body = null;
                if (IsStringType(wndcontentTemplate[n1].Key))
                {
                    body = new TextBox();
                    // The two-way binding with an index path writes the edited value straight into
                    // element n1 of the shared array.
                    body.SetBinding(TextBox.TextProperty, new Binding("CreateAddEditWindow_DataContext[" + n1.ToString() + "]") { Mode = BindingMode.TwoWay });
                    cdp.Children.Add(body);
                }

                if (IsBooledType(wndcontentTemplate[n1].Key))
                {
                    body = new CheckBox();
                    body.SetBinding(CheckBox.IsCheckedProperty, new Binding("CreateAddEditWindow_DataContext[" + n1.ToString() + "]") { Mode = BindingMode.TwoWay });
                    cdp.Children.Add(body);
                }

                if (IsDateTimeType(wndcontentTemplate[n1].Key))
                {
                    body = new DateEdit();
                    body.SetBinding(DateEdit.EditValueProperty, new Binding("CreateAddEditWindow_DataContext[" + n1.ToString() + "]") { Mode = BindingMode.TwoWay });
                    cdp.Children.Add(body);
                }

                // Extra property values are keyed by field index and applied to the editor. A
                // Visibility value is also applied to the whole row, so the header hides along
                // with the editor.
                if (addionPropertys != null && addionPropertys.ContainsKey(n1))
                {
                    foreach (DependencyProperty dp in addionPropertys[n1].Keys)
                    {
                        body.SetValue(dp, addionPropertys[n1][dp]);
                        if (dp == UIElement.VisibilityProperty)
                        {
                            cdp.SetValue(dp, addionPropertys[n1][dp]);
                        }
                    }
                }
                content.Children.Add(cdp);
            }

            gridbutton.Children.Add(savebtn);
            gridbutton.Children.Add(cancelbtn);

            // The button grid is added first and docked to the bottom. The field stack, as the
            // last child, fills the remaining space.
            contentpanel.Children.Add(gridbutton);
            contentpanel.Children.Add(content);

            wnd.Content = contentpanel;
            DockPanel.SetDock(gridbutton, System.Windows.Controls.Dock.Bottom);
            return wnd;
        }


        /// <summary>
        /// Each _Thread method reads its arguments by position from
        /// GlobalOperatorInfo.InputedValues and stores the server reply in ReturnedValue at
        /// ReturnedValue_curId. Callers pass matching arguments, in the same order, to
        /// ThrowNewAsyncAction and take its return value as that reply.
        /// </summary>
        public void ServerProxyCommon_Instance_GetCard_Thread() { int inpt_candidateId = (int)GlobalOperatorInfo.InputedValues[0]; GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GetCard(inpt_candidateId); }
        public void ServerProxyCommon_Instance_GenerateCandidateReestrNumber_Thread() { int param0 = (int)GlobalOperatorInfo.InputedValues[0]; GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GenerateCandidateReestrNumber(param0); }
        public void ServerProxyCommon_Instance_SaveOccupationData_Thread() { int param0 = (int)GlobalOperatorInfo.InputedValues[0]; int[] param1 = (int[])GlobalOperatorInfo.InputedValues[1]; GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.SaveOccupationData(param0, param1); }
        public void ServerProxyCommon_Instance_GetOccupationData_Thread() { int param0 = (int)GlobalOperatorInfo.InputedValues[0]; GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GetOccupationData(param0); }
        public void ServerProxyCommon_Instance_GetCandidateCertificatesInfo_Thread() { int param0 = (int)GlobalOperatorInfo.InputedValues[0]; GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GetCandidateCertificatesInfo(param0); }
        /// <summary>
        /// Sends the DataSet given as the first input and stores the server's reply; btn_Save_Click
        /// treats an empty string as success.
        /// </summary>
        public void ServerProxyCommon_Instance_UpdateCandidateDetails_Thread() { System.Data.DataSet ds = (System.Data.DataSet)GlobalOperatorInfo.InputedValues[0]; GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.UpdateCandidateDetails(ds); }

        /// <summary>
        /// These three are set once by mwindow_Loaded; everything else reads them, and they stay at
        /// their defaults if loading fails.
        /// </summary>
        int candidateId = 0;
        System.Data.DataSet _CandidateDataSet = null;
        System.Data.DataRow _candidateRow = null;

        /// <summary>
        /// Starts from the actual width of the top grid's first column, or for face type 0 the
        /// whole grid width minus the offset. Half of the width beyond 302 is used when it exceeds
        /// 57; for example, 800 gives (800-302)/2 = 249, so 242. Otherwise the width minus 157 is
        /// used; for example, 400 gives 49, which is not above 57, so 243. Very narrow widths fall
        /// to 200 through the HalfSizingWidth setter.
        /// </summary>
        void Calculate()
        {
            int topElmBodyWidth = (int)this.Grid_TopElementsOfWindow.ColumnDefinitions[0].ActualWidth;
            if (CandidateFaceType == 0)
            {
                topElmBodyWidth = (int)Grid_TopElementsOfWindow.ActualWidth - Grid_TopElementsOfWindow_Width_offset;
            }

            int hwts = (topElmBodyWidth - (300) - 2) / 2;
            if (hwts > 57)
            {
                this.HalfSizingWidth = hwts - 7;
            }
            else
            {
                this.HalfSizingWidth = topElmBodyWidth - 150 - (1 + 1) - 5;
            }
        }

        /// <summary>
        /// Recomputes on every size change of the top grid and at the end of a splitter drag, but
        /// not during the drag.
        /// </summary>
        private void Grid_TopElementsOfWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Calculate();
        }
        private void GridSplitter_DragCompleted_1(object sender, DragCompletedEventArgs e)
        {
            Calculate();
        }
        private void GridSplitter_DragDelta_1(object sender, DragDeltaEventArgs e)
        { }


        /// <summary>
        /// Subtracted from the grid width in Calculate for face type 0; with its initial 0, the
        /// whole grid width is used.
        /// </summary>
        int Grid_TopElementsOfWindow_Width_offset = 0;

        void RefreshReadOnly()
        {
            RefreshReadOnly_TreeRecurse(this);
        }
        /// <summary>
        /// Walks the logical tree. Editor controls are enabled or disabled by IsReadOnly. A button
        /// is switched only when its name contains one of the keywords, ignoring case; for example,
        /// "btn_AccountsAdd" contains "add" and is switched, while "btn_Print" is left alone. The
        /// walk stops at any matched control, so the children of editors and buttons are never
        /// visited.
        /// </summary>
        void RefreshReadOnly_TreeRecurse(DependencyObject depobj)
        {
            if (depobj is TextBox || depobj is ComboBox || depobj is DateEdit || depobj is TextEdit || depobj is CheckBox || depobj is ButtonEdit)
            {
                UIElement uel = depobj as UIElement;
                if (uel != null)
                {
                    uel.IsEnabled = !IsReadOnly;
                }
                return;
            }
            if (depobj is Button)
            {
                Button uel = depobj as Button;
                if (uel != null && new[] { "insert", "edit", "add", "remove", "clear", "del", "save", "ok" }.Any(x => uel.Name.ToLower().Contains(x.ToLower())))
                {
                    uel.IsEnabled = !IsReadOnly;
                }
                return;
            }
            foreach (object child in LogicalTreeHelper.GetChildren(depobj))
            {
                if (child is DependencyObject)
                {
                    RefreshReadOnly_TreeRecurse(child as DependencyObject);
                }
            }
        }

        void SetUpHighLight()
        {
            SetUpHighLight_TreeRecurse(this);
        }
        /// <summary>
        /// Attaches the focus handlers to the text-like editors in the logical tree at construction
        /// time, so controls created later, such as the add/edit dialogs, get no highlighting.
        /// Check boxes are not included.
        /// </summary>
        void SetUpHighLight_TreeRecurse(DependencyObject depobj)
        {
            if (depobj is TextBox || depobj is ComboBox || depobj is DateEdit || depobj is TextEdit || depobj is ButtonEdit)
            {
                UIElement uel = depobj as UIElement;
                if (uel != null)
                {
                    uel.GotFocus += uel_GotFocus;
                    uel.LostFocus += uel_LostFocus;
                }
                return;
            }
            foreach (object child in LogicalTreeHelper.GetChildren(depobj))
            {
                if (child is DependencyObject)
                {
                    SetUpHighLight_TreeRecurse(child as DependencyObject);
                }
            }
        }
        /// <summary>
        /// Treats the first visual sibling as the label, but only when the parent has at least two
        /// visual children and that first child is a TextBlock; otherwise it returns null.
        /// </summary>
        private TextBlock GetFirstChildTextBlock(DependencyObject depobj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(depobj);
            if (parent == null || VisualTreeHelper.GetChildrenCount(parent) < 2) { return null; }
            DependencyObject child = VisualTreeHelper.GetChild(parent, 0);
            if (!(child is TextBlock)) { return null; }
            return child as TextBlock;
        }
        /// <summary>
        /// The label is made bold while its editor has focus and set back to regular weight when
        /// focus leaves.
        /// </summary>
        private void uel_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBlock first = GetFirstChildTextBlock(sender as DependencyObject);
            if (first == null) { return; }
            first.FontWeight = FontWeights.Bold;
        }
        private void uel_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBlock first = GetFirstChildTextBlock(sender as DependencyObject);
            if (first == null) { return; }
            first.FontWeight = FontWeights.Regular;
        }


        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // Returns silently when no row holds a real change, so a modified flag with all values
            // equal to the originals sends nothing.
            if (!DataSetHasRealyChanges(this._CandidateDataSet))
            {
                return;
            }
            // Only added, modified and deleted rows go into this copy; that copy, not the full
            // dataset, is what the server receives.
            System.Data.DataSet ds = _CandidateDataSet.GetChanges();
            if (ds != null)
            {
                // When only child tables changed, the candidate row is forced into the change set,
                // because the code below writes to Rows[0] of its Candidate table.
                if (ds.Tables["Candidate"].Rows.Count == 0)
                {
                    _CandidateDataSet.Tables["Candidate"].Rows[0].SetModified();
                    ds = _CandidateDataSet.GetChanges();
                }

                // For face type 0 with a selection, the OKOPF choice is replaced by the catalog
                // row whose code is 50102, when such a row exists.
                if (this.CandidateFaceType == 0 && cb_Property.SelectedValue != null)
                {
                    System.Data.DataRow[] drlist = this.CatalogOKOPF.Select("code = " + 50102.ToString());
                    if (drlist != null && drlist.Length > 0)
                    {
                        cb_Property.SelectedValue = drlist[0]["CatalogOKOPF_Id"];
                    }
                }

                // The Property column of the outgoing candidate row gets the selected catalog
                // row's fullname. If reading that fails, the combo box text is used instead.
                if (cb_Property.SelectedValue != null)
                {
                    try { ds.Tables["Candidate"].Rows[0]["Property"] = (string)((System.Data.DataRowView)cb_Property.SelectedItem)["fullname"]; }
                    catch { ds.Tables["Candidate"].Rows[0]["Property"] = cb_Property.Text; }
                }

                object newCandidateDetailsResult = GlobalOperatorInfo.ThrowNewAsyncAction(this, "сохранение изменений", ServerProxyCommon_Instance_UpdateCandidateDetails_Thread, ds);
                string news = newCandidateDetailsResult as string;
                // Only an empty string counts as success. Null or any other text reports an error
                // with that text appended, and the local changes stay pending.
                if (news == null || news != string.Empty)
                {
                    DXMessageBox.Show(this, "Во время сохранения произошла ошибка. " + news, "Сохранение изменений", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                if (news != null && news.Trim() == String.Empty)
                {
                    DXMessageBox.Show(this, "сохранение прошло успешно");
                    // Accepting the changes makes the current values the originals, so
                    // DataSetHasRealyChanges returns false and closing no longer prompts.
                    _CandidateDataSet.AcceptChanges();
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Hides the founder dialog fields at indexes 3 and 4, which are the grid's fourth and
        /// fifth columns. Both keys share one dictionary instance.
        /// </summary>
        private Dictionary<int, Dictionary<DependencyProperty, object>> GetCandidateFoundersAdditionProperty()
        {
            Dictionary<int, Dictionary<DependencyProperty, object>> ret = new Dictionary<int, Dictionary<DependencyProperty, object>>();

            Dictionary<DependencyProperty, object> CDateProps = new Dictionary<DependencyProperty, object>();
            CDateProps.Add(UIElement.VisibilityProperty, Visibility.Collapsed);

            ret.Add(3, CDateProps);
            ret.Add(4, CDateProps);

            return ret;
        }

        /// <summary>
        /// Add handlers create a new row only when the dialog returns true. The row stays in the
        /// local dataset in the Added state until the next save.
        /// </summary>
        private void btn_CandidateFoundersAdd_Click(object sender, RoutedEventArgs e)
        {
            bool? dlgr = CreateAddEditWindow("Добавить учредителя", true, gc_CandidateFounders, null, this.GetCandidateFoundersAdditionProperty()).ShowDialog();
            if (dlgr == true)
            {
                DataRow inptdrow = this.CandidateFoundersTable.NewRow();
                this.CreateAddEditWindow_ApplyRow(gc_CandidateFounders, inptdrow);
                this.CandidateFoundersTable.Rows.Add(inptdrow);
            }
        }
        /// <summary>
        /// Edit handlers write the dialog values into the selected row in place, which marks it
        /// Modified. Cancelling leaves the row untouched.
        /// </summary>
        private void btn_CandidateFoundersEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow currow = GetSelectedRow(gc_CandidateFounders, "Выберите учредителя");
            if (currow == null) { return; }

            bool? dlgr = CreateAddEditWindow("Изменить данные учредителя", false, gc_CandidateFounders, currow, this.GetCandidateFoundersAdditionProperty()).ShowDialog();
            if (dlgr == true)
            {
                this.CreateAddEditWindow_ApplyRow(gc_CandidateFounders, currow);
            }

        }

        private void btn_ContactPersonsAdd_Click(object sender, RoutedEventArgs e)
        {
            bool? dlgr = CreateAddEditWindow("Добавить контактное лицо", true, gc_ContactPersons, null, null).ShowDialog();
            if (dlgr == true)
            {
                DataRow inptdrow = this.ContactPersonsTable.NewRow();
                this.CreateAddEditWindow_ApplyRow(gc_ContactPersons, inptdrow);
                this.ContactPersonsTable.Rows.Add(inptdrow);
            }
        }
        private void btn_ContactPersonsEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow currow = GetSelectedRow(gc_ContactPersons, "Выберите контактное лицо");
            if (currow == null) { return; }

            bool? dlgr = CreateAddEditWindow("Изменить контактное лицо", false, gc_ContactPersons, currow, null).ShowDialog();
            if (dlgr == true)
            {
                this.CreateAddEditWindow_ApplyRow(gc_ContactPersons, currow);
            }

        }
        /// <summary>
        /// Deletion asks for confirmation, then calls DataRow.Delete. An Added row is removed
        /// outright; any other row is marked Deleted and sent to the server on the next save.
        /// </summary>
        private void btn_ContactPersonsDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRow currow = GetSelectedRow(gc_ContactPersons, "Выберите контактное лицо");
            if (currow == null) { return; }
            if (DXMessageBox.Show(this, "удалить контактное лицо?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                currow.Delete();
            }
        }

        private void btn_AccountsAdd_Click(object sender, RoutedEventArgs e)
        {
            bool? dlgr = CreateAddEditWindow("Добавить банковский счет", true, gc_Accounts, null, null).ShowDialog();
            if (dlgr == true)
            {
                DataRow inptdrow = this.AccountsTable.NewRow();
                this.CreateAddEditWindow_ApplyRow(gc_Accounts, inptdrow);
                this.AccountsTable.Rows.Add(inptdrow);
            }
        }
        private void btn_AccountsEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow currow = GetSelectedRow(gc_Accounts, "Выберите банковский счет");
            if (currow == null) { return; }

            bool? dlgr = CreateAddEditWindow("Изменить банковский счет", false, gc_Accounts, currow, null).ShowDialog();
            if (dlgr == true)
            {
                this.CreateAddEditWindow_ApplyRow(gc_Accounts, currow);
            }

        }
        private void btn_AccountsDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRow currow = GetSelectedRow(gc_Accounts, "Выберите банковский счет");
            if (currow == null) { return; }

            if (DXMessageBox.Show(this, "удалить банковский счет?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                currow.Delete();
            }
        }

        /// <summary>
        /// Makes the license dialog field at index 5 a wrapping, multi-line text box 60 units tall.
        /// </summary>
        private Dictionary<int, Dictionary<DependencyProperty, object>> GetLicensesAdditionProperty()
        {
            Dictionary<int, Dictionary<DependencyProperty, object>> ret = new Dictionary<int, Dictionary<DependencyProperty, object>>();

            //Задает стиль
            Dictionary<DependencyProperty, object> CTextBox = new Dictionary<DependencyProperty, object>();
            CTextBox.Add(TextBox.TextWrappingProperty, System.Windows.TextWrapping.Wrap);
            CTextBox.Add(TextBox.HeightProperty, 60.0d);
            CTextBox.Add(TextBox.AcceptsReturnProperty, true);

            ret.Add(5, CTextBox);

            return ret;
        }

        private void btn_LicensesAdd_Click(object sender, RoutedEventArgs e)
        {
            bool? dlgr = CreateAddEditWindow("Добавить лицензию", true, gc_Licenses, null, this.GetLicensesAdditionProperty()).ShowDialog();
            if (dlgr == true)
            {
                DataRow inptdrow = this.LicensesTable.NewRow();
                this.CreateAddEditWindow_ApplyRow(gc_Licenses, inptdrow);
                this.LicensesTable.Rows.Add(inptdrow);
            }
        }
        private void btn_LicensesEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow currow = GetSelectedRow(gc_Licenses, "Выберите лицензию");
            if (currow == null) { return; }

            bool? dlgr = CreateAddEditWindow("Изменить лицензию", false, gc_Licenses, currow, this.GetLicensesAdditionProperty()).ShowDialog();
            if (dlgr == true)
            {
                this.CreateAddEditWindow_ApplyRow(gc_Licenses, currow);
            }

        }
        private void btn_LicensesDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRow currow = GetSelectedRow(gc_Licenses, "Выберите лицензию");
            if (currow == null) { return; }

            if (DXMessageBox.Show(this, "удалить лицензию?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                currow.Delete();
            }
        }

        private void btn_Print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is printed before the data has loaded. A render result other than NO
                // shows nothing, and any exception shows one generic message.
                if (CandidateFaceType != -1)
                {
                    Velvotra.Common.Report report = Velvotra.Common.ClientReport.List.GetReportByMappingCatalog("Candidate");
                    if (report != null)
                    {
                        Velvotra.Common.ClientReport r = new Velvotra.Common.ClientReport(report);
                        // The report takes the candidate id from the loaded row, not from the
                        // candidateId field.
                        r.Parameters["Candidate_Id"].Value = _candidateRow["Candidate_Id"];
                        ReportRenderResult result = r.Render("AWDOC");

                        if (result.Error == ReportRenderResult.RenderError.NO)
                        {
                            Velvotra.Common.ClientUtils.ViewReport(result.ReportBody, "doc");
                        }
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Отчеты", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch
            {
                DXMessageBox.Show(this, "Произошла ошибка");
            }
        }

        /// <summary>
        /// Passes the loaded WebDocJournal table to the history dialog, which is disposed when it
        /// closes.
        /// </summary>
        private void btn_History_Click(object sender, RoutedEventArgs e)
        {
            using (var form = new CandidateDetailHistory(_CandidateDataSet.Tables["WebDocJournal"]))
            { form.ShowDialog(); }
        }

        private void btn_CertificatesDirectory_Click(object sender, RoutedEventArgs e)
        {
            // The permission is checked again here, in addition to the button's visibility
            // binding.
            if (!PermissionSet.LocalPermissions["Candidate", "ViewCertificates"])
            {
                DXMessageBox.Show(this, "Недостаточно прав для просмотра сертификатов участников");
                return;
            }
            ViewCandidateCertificatesInfo();
        }
        void ViewCandidateCertificatesInfo()
        {
            // Shows nothing when the reply is not a DataSet or has no Certificate table.
            System.Data.DataSet ds = GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение информации о сертификатах", ServerProxyCommon_Instance_GetCandidateCertificatesInfo_Thread, this.candidateId) as System.Data.DataSet;
            if (ds != null && ds.Tables.Contains("Certificate"))
            {
                System.Data.DataTable certificateTable = ds.Tables["Certificate"];

                // Four fixed columns with widths in pixels. Each certificate row fills one item's
                // sub-items in the same order.
                GLColumn[] _EtalonColumns = new GLColumn[]
                        {
                            new GLColumn("validFrom", "Действителен с", 115, ContentAlignment.MiddleCenter),
                            new GLColumn("validTo", "Действителен до", 115, ContentAlignment.MiddleCenter),
                            new GLColumn("candidateName", "ФИО лица, получившего ЭЦП", 300, ContentAlignment.MiddleLeft),
                            new GLColumn("candidatePost", "Должность", 200, ContentAlignment.MiddleLeft)
                        };

                GLItem[] items = new GLItem[certificateTable.Rows.Count];
                int index = 0;
                foreach (System.Data.DataRow r in certificateTable.Rows)
                {
                    items[index] = new GLItem();
                    // Both validity dates are shown as day.month.year hours:minutes. A missing
                    // name becomes empty text, and a missing post shows a placeholder.
                    items[index].SubItems[0].Text = ((System.DateTime)r["ValidFrom"]).ToString("dd.MM.yyyy HH:mm");
                    items[index].SubItems[1].Text = ((System.DateTime)r["ValidTo"]).ToString("dd.MM.yyyy HH:mm");
                    items[index].SubItems[2].Text = r.IsNull("SubjectCN") ? string.Empty : (String)r["SubjectCN"];
                    items[index].SubItems[3].Text = r.IsNull("SubjectT") ? "(не указана)" : (String)r["SubjectT"];
                    index++;
                }

                using (ListViewDirectoryForm newform = new ListViewDirectoryForm())
                {
                    newform.Columns.AddRange(_EtalonColumns);
                    newform.Items.AddRange(items);
                    newform.Size = new System.Drawing.Size(800, 600);
                    newform.Text = "Список сертификатов участника";
                    newform.ShowDialog();
                }
            }
        }

        private void btn_CandidateProfile_Click(object sender, RoutedEventArgs e)
        {
            // The occupation list is loaded and saved separately from the candidate dataset, so it
            // does not take part in btn_Save_Click or the unsaved-changes check.
            System.Data.DataSet ds = GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение доп информации", ServerProxyCommon_Instance_GetOccupationData_Thread, this.candidateId) as System.Data.DataSet;
            if (ds != null)
            {
                using (var form = new OccupationForm(ds))
                {
                    form.ListModified += form_ListModified;
                    // The form is made read-only whenever this window is read-only.
                    form.ReadOnly = this.IsReadOnly;
                    form.ShowDialog();
                }
            }
        }

        private void form_ListModified(object sender, EventArgs e)
        {
            OccupationForm src = (OccupationForm)sender;
            // Each list change is sent to the server at once with the candidate id and the form's
            // data. A DataSet reply refreshes the form; any other reply leaves it as it is.
            System.Data.DataSet ds = GlobalOperatorInfo.ThrowNewAsyncAction(this, "сохранение видов деятельности", ServerProxyCommon_Instance_SaveOccupationData_Thread, this.candidateId, src.Data) as System.Data.DataSet;
            if (ds != null) { src.UpdateData(ds); }
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Added or Deleted rows count as changes straight away. A Modified row counts only if some
        /// column's original and current values differ by Equals; for example, a field edited from
        /// "A" to "B" and back to "A" is Modified but not a real change.
        /// </summary>
        public static bool DataSetHasRealyChanges(System.Data.DataSet ds)
        {
            if (ds == null) { return false; }

            foreach (System.Data.DataTable dt in ds.Tables)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    if (row.RowState == System.Data.DataRowState.Added || row.RowState == System.Data.DataRowState.Deleted)
                    {
                        return true;
                    }
                    if (row.RowState == System.Data.DataRowState.Modified)
                    {
                        foreach (System.Data.DataColumn col in dt.Columns)
                        {
                            if (!row[col.ColumnName, System.Data.DataRowVersion.Original].Equals(row[col.ColumnName, System.Data.DataRowVersion.Current]))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Cancel keeps the window open. Yes runs the normal save, and the close goes on only if
        /// no unsaved changes remain after it.
        /// </summary>
        private void mwindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no real changes the window closes without a prompt. Answering No closes it and
            // drops the local edits.
            if (DataSetHasRealyChanges(_CandidateDataSet))
            {
                MessageBoxResult dlgr = DXMessageBox.Show(this, "Имеются не сохраненные изменения, сохранить их?", "", MessageBoxButton.YesNoCancel);
                if (dlgr == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (dlgr == MessageBoxResult.Yes)
                {
                    btn_Save_Click(null, null);
                    if (DataSetHasRealyChanges(_CandidateDataSet)) { e.Cancel = true; }
                }
            }
        }

        private void be_ReestrNumber_Click(object sender, RoutedEventArgs e)
        {
            ButtonEdit uel = sender as ButtonEdit;

            bool iseq = false;

            // Region, Area, FaceType and OKBED changed but not yet saved block number generation,
            // because the server receives only candidateId and sees only saved values.
            if (_candidateRow.RowState == System.Data.DataRowState.Modified)
            {
                iseq |= !_candidateRow["Region", System.Data.DataRowVersion.Original].Equals(_candidateRow["Region", System.Data.DataRowVersion.Current]);
                iseq |= !_candidateRow["Area", System.Data.DataRowVersion.Original].Equals(_candidateRow["Area", System.Data.DataRowVersion.Current]);
                iseq |= !_candidateRow["FaceType", System.Data.DataRowVersion.Original].Equals(_candidateRow["FaceType", System.Data.DataRowVersion.Current]);
                iseq |= !_candidateRow["OKBED", System.Data.DataRowVersion.Original].Equals(_candidateRow["OKBED", System.Data.DataRowVersion.Current]);
            }

            if (iseq)
            {
                DXMessageBox.Show(this, "Сохраните изменения");
                uel.Text = null;
                return;
            }

            // An empty or null OKBED also blocks generation, and the editor text is cleared.
            if (_candidateRow.IsNull("OKBED") || _candidateRow["OKBED"].Equals(string.Empty))
            {
                DXMessageBox.Show(this, "Вид деятельности не заполнен");
                uel.Text = null;
                return;
            }

            // The reply goes into the editor text; a reply that is not a string leaves it empty.
            uel.Text = GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение реестрового номера", ServerProxyCommon_Instance_GenerateCandidateReestrNumber_Thread, candidateId) as string;
        }



        private void btn_Click_accred_doc(object sender, RoutedEventArgs e)
        {
            // Opened modeless, so it can stay open alongside this window.
            AccreditationDocuments wind = new AccreditationDocuments(candidateId);
            wind.Show();
        }

        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            // WPF stops sizing to content once the user resizes the window, so expanding a section
            // turns height-to-content back on.
            this.SizeToContent = SizeToContent.Height;
        }

        public IEnumerator GetEnumerator()
        {
            return null;
        }
    }
}
