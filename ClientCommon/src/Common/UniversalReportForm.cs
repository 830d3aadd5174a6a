/*
 * Builds a dialog where the user fills in a report's parameters in a grid, picks an output format
 * and requests the report from the server. The constructor copies the report, adds one grid row
 * per visible parameter that has no preset value, wires dependent combo boxes, loads option lists
 * and picks a starting format. The generate button, or AutoLaunchForSigns, validates the cells
 * with CollectValues and writes the values into the copy. It then queues a background request, or
 * queues a request that a timer polls until it can be downloaded, or in select mode renders at
 * once and stores the resulting file path. Value cells are tracked by parameter name in
 * _valueControls, which the combo and validation handlers search to map the current grid cell back
 * to its parameter.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using Velvotra.Common.WPF.Tools;
using Velvotra.Controls;
using Velvotra.Messages.Entities;
using Velvotra.Config;
using System.Threading;

namespace Velvotra.Common
{
    public partial class UniversalReportForm : Form
    {
        /// <summary>
        /// Backing field. The setter also relabels the button, so switching modes changes its
        /// caption between "Выбрать" and "Сформировать".
        /// </summary>
        private bool _onlySelectMode = false;
        public bool OnlySelectMode
        {
            get
            {
                return _onlySelectMode;
            }
            // OnlySelectMode decides the path in getReportButton_Click: when true, the report is
            // rendered synchronously and its file path is returned through FilePathResult.
            set
            {
                _onlySelectMode = value;
                getReportButton.Text = OnlySelectMode ? "Выбрать" : "Сформировать";
            }
        }
        /// <summary>
        /// Set only in select mode, from ClientUtils.ViewReport or from a finished download;
        /// otherwise it stays null.
        /// </summary>
        public string FilePathResult { get; private set; }
        /// <summary>
        /// Working copy made in the constructor. Values collected from the grid and the chosen
        /// FormatName are written here, not into the caller's object.
        /// </summary>
        private Report _report;

        /// <summary>
        /// Maps a parameter name to the grid cell that holds its value. Only parameters that are
        /// not Hidden and have a null Value get an entry, so lookups elsewhere either check
        /// ContainsKey or rely on those same conditions.
        /// </summary>
        private Dictionary<string, DataGridViewCell> _valueControls = new Dictionary<string, DataGridViewCell>();

        /// <summary>
        /// Static, so it is shared by every instance of the form for the life of the process.
        /// CollectValues records each collected value as a string under its parameter name.
        /// </summary>
        public static Dictionary<string, string> savedParametrsValuesFromOtherOpenings
            = new Dictionary<string, string>();
        /// <summary>
        /// Set by AddParameter. When no row was added, the required-parameters note (label2) is
        /// hidden.
        /// </summary>
        private bool parametrsWasAdded;
        /// <summary>
        /// Polling timer. Its first interval is 2000 ms, and each tick recomputes it. Because it is
        /// a WinForms timer, Tick runs on the UI thread.
        /// </summary>
        System.Windows.Forms.Timer tmrCheckREquestIsDone = new System.Windows.Forms.Timer { Interval = 2000 }; // Формат: 1000 = 1 секунда

        /// <summary>
        /// Client request built on each click from _report. The tick handler also reads the report
        /// title through it.
        /// </summary>
        private ClientReport report;
        private ReportRenderResult lastReportRenderResult;
        /// <summary>
        /// Server request id returned in normal mode. When it is non-null after a click, polling
        /// starts.
        /// </summary>
        private int? linqrequestId;
        /// <summary>
        /// Static: the format used on the last validated click of any instance. It becomes the
        /// default when a report has no FormatName.
        /// </summary>
        private static ReportFormat _lastUsedFormat = null;
        /// <summary>
        /// Extra milliseconds added to the poll interval. It is reset to 0 on each click and grows
        /// with every pending poll.
        /// </summary>
        private int incrementwait = 0;
        /// <summary>
        /// Cleared while LoadComboBoxes fills independent combos, so the dependency handlers, which
        /// check this flag, don't reload dependent lists during the fill.
        /// </summary>
        bool reloadAllowed = true;
        /// <summary>
        /// Start of the current wait. The tick handler gives up two minutes after this moment.
        /// </summary>
        DateTime dateOfStartAwait = DateTime.Now;
        public UniversalReportForm(Report report)
        {
            // The copy keeps parameter edits local to this form. InitializeComponent must run
            // before LoadParameters, which uses the grid.
            _report = new Report(report);
            InitializeComponent();

            Text = _report.Title;
            // For the "root_operator" user, the title is prefixed with the report name and an
            // engine tag: "Sti" when IsStimulsoft is set, otherwise "Asp".
            if (GlobalOperatorInfo.UserInfo?.UserId == "root_operator")
                Text = $"[{_report.Name}, {(_report.IsStimulsoft ? "Sti" : "Asp")}] {Text}";

            // LoadParameters may call the server for option lists and default values, so building
            // the form can block on the network.
            LoadParameters();
            formatComboBox.DataSource = ReportFormat.List;

            // Format precedence: the report's own FormatName, then the static last-used format,
            // then the "DefaultReportFormat" setting, and only when that setting is absent,
            // "EXCEL". Example: no FormatName, no last-used format, setting present but empty: the
            // index stays -1 and the first format is chosen below.
            int tmpSelectedItem = -1;
            if (!string.IsNullOrWhiteSpace(_report.FormatName))
            {
                // IndexOf returns -1 when the name is not in the list; that case is handled by the
                // fallback below.
                tmpSelectedItem = ReportFormat.List.IndexOf(_report.FormatName);
            }
            else if (_lastUsedFormat == null)
            {
                if (Parameters.Instance.Contains("DefaultReportFormat"))
                {
                    string defReportFormat = Parameters.Instance.GetValue("DefaultReportFormat");
                    if (!string.IsNullOrEmpty(defReportFormat))
                        tmpSelectedItem = ReportFormat.List.IndexOf(defReportFormat);
                }
                else
                    tmpSelectedItem = ReportFormat.List.IndexOf("EXCEL");
            }
            else
            {
                tmpSelectedItem = ReportFormat.List.IndexOf(_lastUsedFormat);
            }

            // A negative index selects the first format. An empty list leaves nothing selected,
            // which makes getReportButton_Click return early.
            if (formatComboBox.Items.Count > 0)
            {
                if (tmpSelectedItem >= 0)
                    formatComboBox.SelectedIndex = tmpSelectedItem;
                else if (formatComboBox.Items.Count > 0)
                    formatComboBox.SelectedIndex = 0;
            }

            getReportButton.Focus();

            // Subscribed once per form. The timer stays disabled until a request id is obtained.
            tmrCheckREquestIsDone.Tick += TmrCheckREquestIsDone_Tick; //Активация события
        }
        /// <summary>
        /// Drives the form from code. It switches to select mode, optionally forces a format by
        /// name, then runs the same path as the button. In select mode a click always takes the
        /// synchronous Render branch, so the caller reads FilePathResult and DialogResult
        /// afterwards. An unknown format shows a message and keeps the current selection.
        /// </summary>
        public void AutoLaunchForSigns(string forceFormat = null)
        {
            OnlySelectMode = true;
            if (forceFormat != null)
            {
                int tmpSelectedItem = ReportFormat.List.IndexOf(forceFormat);
                if (tmpSelectedItem == -1)
                    System.Windows.Forms.MessageBox.Show($"формат {forceFormat} не найден или не поддерживается");
                else
                    formatComboBox.SelectedIndex = tmpSelectedItem;
            }
            getReportButton_Click(getReportButton, new EventArgs());
        }
        /// <summary>
        /// Columns are added only when the report has parameters. The order matters:
        /// SetUpDependencies and LoadComboBoxes look up cells that AddParameters registers.
        /// </summary>
        private void LoadParameters()
        {
            if (_report.Parameters.Count > 0)
            {
                dgvParametrs.Visible = true;
                dgvParametrs.Columns.Add(new DataGridViewColumn { HeaderText = "Название параметра" });
                dgvParametrs.Columns.Add(new DataGridViewColumn { HeaderText = "Значение параметра" });
            }
            AddParameters();
            SetUpDependencies();
            LoadComboBoxes();

            // When every parameter is hidden or preset, the grid is hidden and its height is
            // removed from the form, leaving only the format row and buttons.
            if (dgvParametrs.Rows.Count == 0)
            {
                dgvParametrs.Visible = false;
                this.Height -= dgvParametrs.Height;
            }
        }

        /// <summary>
        /// Fills combos for parameters that have a query, are not searchable and have no
        /// dependencies. Dependent combos are filled through SetUpDependencies; searchable ones are
        /// filled on Enter or on validation.
        /// </summary>
        private void LoadComboBoxes()
        {
            foreach (ReportParameter parameter in _report.Parameters)
            {
                if (!parameter.Hidden && parameter.Value == null && parameter.QueryPresent &&
                        !parameter.Searchable && String.IsNullOrEmpty(parameter.Depends) && parameter.IsComboBox)
                {
                    // The cast holds because these filter conditions imply the ones in
                    // AddParameters, and AddParameter gives every IsComboBox parameter a
                    // DataGridViewComboBoxCell.
                    DataGridViewComboBoxCell comboBox =
                        (DataGridViewComboBoxCell)_valueControls[parameter.Name];
                    comboBox.ReadOnly = false;
                    reloadAllowed = false;

                    // Multi-value: the cell's list is a one-element array holding an empty pair,
                    // and the server table goes into Tag. The editing-control handler later opens
                    // a tree dialog from that Tag and overwrites element 0 with the chosen ids and
                    // names.
                    if (parameter.MultiValue) //comboBox
                    {
                        DataTable data =
                            Velvotra.Common.ServerProxyCommon.Instance.GetReportMultiValues(_report, parameter.Name);
                        comboBox.DataSource = new ReportStringValuePair[] { new ReportStringValuePair(null, null) };
                        comboBox.Tag = data;
                    }
                    else if (parameter.IsInt)
                    {
                        // The first pair's Id becomes the initial value, so an int combo does not
                        // start empty when the server returns items.
                        ReportIntValuePair[] values = ServerProxyCommon.Instance.GetReportIntValuePairs(_report, parameter.Name);
                        comboBox.DataSource = values;
                        if (values == null)
                        {
                            // A null list means loading failed. The message shows now and the form
                            // closes as soon as its Load event fires. Returning here skips the
                            // remaining parameters and leaves reloadAllowed false.
                            MessageBox.Show("произошла ошибка загрузки параметра отчёта");
                            Load += delegate { Close(); };
                            return;
                        }
                        if (values.Length > 0)
                            comboBox.Value = values[0].Id;
                    }
                    else if (parameter.IsString)
                    {
                        ReportStringValuePair[] values =
                            ServerProxyCommon.Instance.GetReportStringValuePairs(_report, parameter.Name);
                        if (values == null)
                        {
                            MessageBox.Show("произошла ошибка загрузки параметра отчёта");
                            Load += delegate { Close(); };
                            return;
                        }
                        comboBox.DataSource = values;
                        if (values.Length > 0)
                            comboBox.Value = values[0].Id;
                    }
                    reloadAllowed = true;
                }
            }
        }

        /// <summary>
        /// For each parameter with a space-separated Depends list: when a dependency already has a
        /// value, the options load now. Otherwise a CellValueChanged handler reloads them whenever
        /// that dependency's combo changes.
        /// </summary>
        private void SetUpDependencies()
        {
            foreach (ReportParameter par in _report.Parameters)
            {
                if (par.Value == null && !String.IsNullOrEmpty(par.Depends))
                {
                    // Example: Depends "region  city" yields ["region", "city"];
                    // RemoveEmptyEntries drops the doubled space.
                    string[] dependencies = par.Depends.Split(new[] { ' ' },
                        StringSplitOptions.RemoveEmptyEntries);

                    foreach (string dep in dependencies)
                    {
                        // A preset dependency has no grid cell. Its value already sits in _report,
                        // so the list is loaded once immediately.
                        if (_report.Parameters[dep].Value == null)
                        {
                            // Only combo dependencies get a handler. A dependency shown as a text,
                            // date or checkbox cell never reloads this list.
                            if (_valueControls[dep] is DataGridViewComboBoxCell)
                            {
                                var dComboBox = _valueControls[dep] as DataGridViewComboBoxCell;
                                var comboBox = (DataGridViewComboBoxCell)_valueControls[par.Name];

                                // Locals captured by the closure. There is one handler per
                                // dependency name, so a parameter with two combo dependencies
                                // reacts to either of them.
                                var tmpPar = par;
                                ReportParameter depPar = _report.Parameters[dep];
                                dgvParametrs.CellValueChanged += delegate (object sender,
                                                            DataGridViewCellEventArgs e)
                                {
                                    if (e.RowIndex == dComboBox.RowIndex &&
                                        e.ColumnIndex == dComboBox.ColumnIndex)
                                    {
                                        // The dependency's selection is written into the report
                                        // copy before the server call, because
                                        // ListParameterAlternatives sends the whole _report. When
                                        // the list comes back null, the previous list is kept.
                                        // When the value is null or reloading is suspended, the
                                        // dependent cell is locked instead.
                                        if (dComboBox.Value != null && reloadAllowed)
                                        {
                                            depPar.Value = dComboBox.Value;
                                            comboBox.ReadOnly = false;
                                            comboBox.DataSource = ListParameterAlternatives(tmpPar)
                                                                    ?? comboBox.DataSource;
                                        }
                                        else
                                        {
                                            comboBox.ReadOnly = true;
                                        }
                                    }
                                };
                            }
                        }
                        else
                        {
                            DataGridViewComboBoxCell comboBox =
                                (DataGridViewComboBoxCell)_valueControls[par.Name];
                            comboBox.ReadOnly = false;
                            comboBox.DataSource = ListParameterAlternatives(par) ?? comboBox.DataSource;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks parameters from last to first, so grid rows appear in reverse of the report's
        /// parameter order.
        /// </summary>
        private void AddParameters()
        {
            for (int i = _report.Parameters.Count - 1; i >= 0; i--)
            {
                if (_report.Parameters[i].Value == null && !_report.Parameters[i].Hidden)
                {
                    AddParameter(_report.Parameters[i]);
                }
            }

            if (!parametrsWasAdded)
                label2.Visible = false;
        }

        /// <summary>
        /// Builds one row: a read-only name cell prefixed with "*" for required parameters (a space
        /// otherwise), plus a value cell chosen by type, registered under the parameter name.
        /// Dictionary.Add throws on a repeated name. The method always returns true.
        /// </summary>
        private bool AddParameter(ReportParameter parameter)
        {
            bool parametrIsAdded = true;
            DataGridViewTextBoxCell nameCell = new DataGridViewTextBoxCell();
            nameCell.Value = (parameter.Required ? "*" : " ") + parameter.Description;

            DataGridViewRow row = new DataGridViewRow();
            row.Cells.Add(nameCell);
            nameCell.ReadOnly = true;
            // The form grows by one row height per parameter until the next row would pass 600
            // pixels. Example: at Height 590 with a 22-pixel row, 612 exceeds 600, so the form
            // stays at 590 and the grid scrolls.
            if (this.Height + row.Height <= 600)
            {
                this.Height += row.Height;
            }

            if (parameter.IsComboBox)
            {
                DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
                comboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                comboBoxCell.DropDownWidth = 250;
                comboBoxCell.ValueMember = "Id";
                comboBoxCell.DisplayMember = "Title";
                row.Cells.Add(comboBoxCell);
                // Dependent combos start read-only. SetUpDependencies or its handler unlocks them
                // once options are loaded.
                comboBoxCell.ReadOnly = (!String.IsNullOrEmpty(parameter.Depends));

                dgvParametrs.Rows.Add(row);
                _valueControls.Add(parameter.Name, comboBoxCell);
            }
            else
            {
                DataGridViewCell valueCell = GetGridEditCell(parameter);
                _valueControls.Add(parameter.Name, valueCell);
                row.Cells.Add(valueCell);
                dgvParametrs.Rows.Add(row);
            }

            parametrsWasAdded |= parametrIsAdded;
            return true;
        }

        /// <summary>
        /// Picks the value cell by type: a date picker defaulting to today, a checkbox defaulting
        /// to false, otherwise a text cell. For parameters with a query, a non-null server default
        /// replaces those fallbacks.
        /// </summary>
        private DataGridViewCell GetGridEditCell(ReportParameter parameter)
        {
            object defaultValue = null;
            if (parameter.QueryPresent)
            {
                defaultValue = ServerProxyCommon.Instance.GetReportParametrDefaultValue(_report, parameter.Name);
            }

            if (parameter.IsDateTime)
            {
                DataGridViewDateTimePickerCell cell = new DataGridViewDateTimePickerCell();
                cell.Style.Format = "d"; // short date format
                cell.Value = defaultValue ?? DateTime.Today;

                return cell;
            }

            if (parameter.IsBool)
            {
                DataGridViewCheckBoxCell cell = new DataGridViewCheckBoxCell();
                cell.Value = defaultValue ?? false;

                return cell;
            }

            DataGridViewTextBoxCell tcell = new DataGridViewTextBoxCell();
            tcell.Value = defaultValue;

            return tcell;
        }

        /// <summary>
        /// Returns true when the input is bad. Error texts from earlier attempts are cleared first.
        /// Then required cells are checked, values are copied into _report, and begin/end date
        /// pairs are compared.
        /// </summary>
        private bool CollectValues()
        {
            dgvParametrs.ShowCellErrors = true;
            bool isBadFill = false;

            foreach (ReportParameter parameter in _report.Parameters)
            {
                if (_valueControls.ContainsKey(parameter.Name))
                {
                    _valueControls[parameter.Name].ErrorText = String.Empty;
                }
            }

            foreach (ReportParameter parameter in _report.Parameters)
            {
                if (_valueControls.ContainsKey(parameter.Name))
                {
                    DataGridViewCell cell = _valueControls[parameter.Name];

                    if (parameter.Required)
                    {
                        // Empty means null, or a value whose string form is empty. The parameter
                        // keeps its old Value, but checking goes on, so every missing cell is
                        // marked at once.
                        if (cell.Value == null || cell.Value.ToString() == String.Empty)
                        {
                            cell.ErrorText = "Введите значение";
                            isBadFill = true;
                            continue;
                        }
                    }
                    // Cells that are not required still overwrite the parameter, even with null.
                    parameter.Value = cell.Value;


                    if (!savedParametrsValuesFromOtherOpenings.ContainsKey(parameter.Name))
                        savedParametrsValuesFromOtherOpenings.Add(parameter.Name, null);
                    savedParametrsValuesFromOtherOpenings[parameter.Name] = cell.Value?.ToString();
                }
            }


            // The name pairs come from 2 left chunks × 2 right chunks × 2 delimiters × 2 orders =
            // 16 entries. Example: "date", "begin", "_" gives "begin_date"→"end_date" and
            // "date_begin"→"date_end"; the empty delimiter gives "begindate"→"enddate".
            var dateLeftChunks = new List<string> { "data", "date" };
            var dateRightChunks = new List<string> { "begin", "start" };
            var dateDelims = new List<string> { "_", "" };

            Dictionary<string, string> toCheckParametersToHaveCorrectValue
                = new Dictionary<string, string>();
            foreach (var lch in dateLeftChunks)
                foreach (var rch in dateRightChunks)
                    foreach (var delim in dateDelims)
                    {
                        toCheckParametersToHaveCorrectValue.Add($"{rch}{delim}{lch}", $"end{delim}{lch}");
                        toCheckParametersToHaveCorrectValue.Add($"{lch}{delim}{rch}", $"{lch}{delim}end");
                    }
            //toCheckParametersToHaveCorrectValue[custom parameter name] = paired parameter name (depending on first)

            foreach (var needtocheckParameter in toCheckParametersToHaveCorrectValue)
                foreach (ReportParameter parameter in _report.Parameters)
                    if (_valueControls.ContainsKey(parameter.Name) && parameter.Required == true &&
                            parameter.Name.ToLower() == needtocheckParameter.Key)
                        foreach (ReportParameter secondParameter in _report.Parameters)
                            if (_valueControls.ContainsKey(secondParameter.Name) && secondParameter.Required == true &&
                                    secondParameter.Name.ToLower() == needtocheckParameter.Value)
                            {
                                // A pair is checked only when both parameters are required, have
                                // grid cells and match by lower-cased name. Example: "Date_Begin"
                                // becomes "date_begin" and pairs with "DATE_END".
                                DataGridViewCell beginCell = _valueControls[parameter.Name];
                                DataGridViewCell endCell = _valueControls[secondParameter.Name];

                                // Both values must be DateTime objects, so a text cell holding a
                                // date string is not compared. Equal dates pass; only a begin
                                // later than the end marks both cells.
                                if (beginCell.Value != null && beginCell.Value.ToString() != "" &&
                                        beginCell.Value is DateTime && endCell.Value != null && endCell.Value.ToString() != "" &&
                                        endCell.Value is DateTime )
                                {
                                    DateTime begin = (DateTime)beginCell.Value;
                                    DateTime end = (DateTime)endCell.Value;
                                    if (begin > end)
                                    {
                                        beginCell.ErrorText = "Дата начала должна быть меньше даты конца";
                                        endCell.ErrorText = "Дата окончания должна быть больше даты начала";
                                        isBadFill = true;
                                    }
                                }
                            }
            return isBadFill;
        }

        /// <summary>
        /// Shared by the button, the Enter key through AcceptButton, and AutoLaunchForSigns.
        /// Reaching the end disables the button, so repeats do nothing until the tick handler
        /// re-enables it.
        /// </summary>
        private void getReportButton_Click(object sender, EventArgs e)
        {
            if(!getReportButton.Enabled)
                return;

            // Stops any earlier polling before a new request is made.
            tmrCheckREquestIsDone.Enabled = false;
            if (formatComboBox.SelectedItem == null)
                return;

            if (CollectValues())
            {
                MessageBox.Show(this, "Некорректные данные!", "Получение отчета", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
                return;
            }

            // Stored as the static default only after validation passes, so a rejected attempt
            // does not change the format for the next opening.
            ReportFormat format = (ReportFormat)formatComboBox.SelectedItem;

            _lastUsedFormat = format;

            // Request wrapper for this click. The tick handler reads the report title through it.
            report = new ClientReport(_report);

            _report.FormatName = format.Name;

            // Three paths: Tough reports in normal mode are queued and the form closes; other
            // reports in normal mode are queued and polled here; select mode renders
            // synchronously.
            if (_report.Tough && !OnlySelectMode) //"фоновый" режим. должен срабатывать только при нажатии кнопки сформировать
            {
                report.SendReportCreationRequest(format.Name, separateInteractionPanel: true);
                ReportRequestsWatcher.NewRequest();
                MessageBox.Show(this, "Отчет формируется в фоновом режиме. Он откроется через некоторое время.",
                        "Формирование отчета", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            else if (!OnlySelectMode)
            {
                linqrequestId = report.SendReportCreationRequest(format.Name, separateInteractionPanel: true);
            }
            else //простое формирование для цифровой подписи
            {
                // The render timeout is 80% of the transport timeout, truncated: a Timeout of 100
                // gives 80.
                ReportRenderResult reportRenderResult =
                        report.Render(format.Name, (int)(0.8 * ClientConfig.Instance.Transport.Timeout));

                lastReportRenderResult = reportRenderResult;

                // Returns before the button is disabled, so the user can try again.
                if (reportRenderResult == null)
                    return; //exit

                if (reportRenderResult.Error == ReportRenderResult.RenderError.None)
                {
                    if (Parameters.Instance["UseReadableReportNameForRender"])
                        FilePathResult = ClientUtils.ViewReport(reportRenderResult.ReportBody,
                                            format.Extension, OnlySelectMode, _report.Title);
                    else
                        FilePathResult = ClientUtils.ViewReport(reportRenderResult.ReportBody,
                                            format.Extension, OnlySelectMode, null);
                    // Setting DialogResult closes the form when it is shown modally.
                    DialogResult = DialogResult.OK;
                }
                else if (reportRenderResult.Error == ReportRenderResult.RenderError.TooLong)
                {
                    // When present, the first four bytes of the body are read as an int request id
                    // in the machine's byte order. This id is stored on the report before the
                    // background request is sent. The form stays open.
                    if (reportRenderResult.ReportBody.Length > 0)
                    {
                        report._report.RequestId = BitConverter.ToInt32(reportRenderResult.ReportBody, 0);
                    }

                    report.SendReportCreationRequest(format.Name, separateInteractionPanel: true);
                    ReportRequestsWatcher.NewRequest();

                    MessageBox.Show(this, "Отчет выполняется слишком долго. Переход в фоновый режим.",
                        "Формирование отчета", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (reportRenderResult.Error == ReportRenderResult.RenderError.UnknownParameter)
                {
                    MessageBox.Show(this, "Неизвестный системный параметр отчета.", "Ошибка формирования",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Polling starts only when a request id was obtained in normal mode.
            if (linqrequestId != null)
            {
                incrementwait = 0;
                dateOfStartAwait = DateTime.Now;
                tmrCheckREquestIsDone.Enabled = true;
                progressBar1.Visible = true;
            }
            // Disabled on every path that reaches here, including render errors. Only the tick
            // handler enables it again.
            getReportButton.Enabled = false;
        }

        /// <summary>
        /// Polls the request once per tick. The timer is stopped on entry and restarted only when
        /// the request is still pending, so slow server calls and downloads cannot overlap ticks.
        /// </summary>
        private void TmrCheckREquestIsDone_Tick(object sender, EventArgs e)
        {
            tmrCheckREquestIsDone.Enabled = false;

            var timespan = DateTime.Now - dateOfStartAwait;

            // Two minutes after the click, polling ends for good: the timer stays disabled and
            // only a message is shown.
            if (timespan.TotalMinutes > 2)
            {
                try
                {
                    MessageBox.Show($"Время ожидания отчёта '{report._report.Title}' вышло,\r\nон будет доступен в списке сформированных отчётов.");
                }
                catch (Exception) {}

                return;
            }

            // The interval is the configured seconds (3 when the setting is missing or doesn't
            // parse) times 1000, plus incrementwait, capped at 25000 ms. Example: setting "4" with
            // incrementwait 1100 gives 4000 + 1100 = 5100 ms.
            tmrCheckREquestIsDone.Interval =
                    Parameters.Instance.GetValue("TimeoutFetchReportRequests_UniversalReportFormSeconds")?.TryParseToInt() ?? 3;
            tmrCheckREquestIsDone.Interval *= 1000;

            tmrCheckREquestIsDone.Interval += incrementwait;//варьирование проверок "ожидания".
            if (tmrCheckREquestIsDone.Interval > 25000)
                tmrCheckREquestIsDone.Interval = 25000;

            if (linqrequestId != null)
            {
                // A null reply counts as a failure; its message then carries no error text.
                ReportRequestMessage req = ServerProxyCommon.Instance.FetchReportRenderResultStiServerLocalId((int)linqrequestId);
                if (req == null || req.Status == Constants.ReportRequestStatuses.FAILED)
                {
                    MessageBox.Show(this, "При выполнении отчета произошла ошибка.\r\n" + req?.Error, "Формирование отчета",
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    progressBar1.Visible = false;
                    getReportButton.Enabled = true;
                    return;
                }
                else if (req.Status == Constants.ReportRequestStatuses.READY)
                {
                    // In select mode the file goes to a generated path, named after the readable
                    // title when UseReadableReportNameForRender is set, and that path becomes
                    // FilePathResult.
                    if (OnlySelectMode)
                    {
                        string filePath = ClientUtils.ViewReportGenerateteName(ReportFormat.GetExtensionByName(_report.FormatName),
                             Parameters.Instance["UseReadableReportNameForRender"] ? _report.Title : null);
                        ReportRequestsWatcher.NewRequest();
                        var download = ReportDownloader.StartNewDownload(req, false, filePath);
                        // Blocks the UI thread in 250 ms steps until the download reports it has
                        // ended. The form does not repaint meanwhile.
                        Thread.Sleep(250);
                        while (!download.IsEnded)
                            Thread.Sleep(250);
                        FilePathResult = download.ReportFilePath;
                        DialogResult = DialogResult.OK;
                        download.TryKillWindow();
                    }
                    else
                    {
                        ReportRequestsWatcher.NewRequest();
                        var download = ReportDownloader.StartNewDownload(req, false, null);
                        Thread.Sleep(250);
                        while (!download.IsEnded)
                            Thread.Sleep(250);
                        download.TryKillWindow();
                    }
                    progressBar1.Visible = false;
                    getReportButton.Enabled = true;
                    return;
                }
                // Backoff: each pending poll adds 20% of the current extra wait plus 500 ms,
                // capped at 7000. Trace: 0 → 500 → 1100 → 1820 → 2684 → 3720.
                incrementwait += (int)(incrementwait * 0.2) + 500; // +20% +500ms каждое ожидание
                if (incrementwait > 7000)
                    incrementwait = 7000; //не более 7с.

                tmrCheckREquestIsDone.Enabled = true;
            }
        }

        /// <summary>
        /// Handles Enter. The values are validated first; then, if a searchable combo cell is
        /// selected, its list is reloaded, filtered by its current value, and its drop-down opened.
        /// The key is passed on to the base handling afterwards.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                // Invalid input shows a message and returns false, so the key is not reported as
                // handled.
                if (CollectValues())
                {
                    MessageBox.Show(this, "Данные не внесены!", "Получение отчета", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                    return false;
                }

                foreach (var name in _valueControls.Keys)
                {
                    var cell = _valueControls[name];
                    var par = _report.Parameters[name];
                    if (par.Searchable && cell is DataGridViewComboBoxCell && cell.Selected)
                    {
                        var comboBox = (DataGridViewComboBoxCell)cell;

                        // The value is set before the call, because the server filters on the
                        // parameter values inside _report.
                        par.Value = comboBox.Value;
                        comboBox.DataSource = ListParameterAlternatives(par) ?? comboBox.DataSource;

                        // Making the combo the current cell puts the grid into editing, so
                        // EditingControl is the combo whose list is opened.
                        dgvParametrs.CurrentCell = comboBox;
                        ((ComboBox)dgvParametrs.EditingControl).DroppedDown = true;
                        break;
                    }
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void dgvParametrs_EditingControlShowing(object sender,
                                                        DataGridViewEditingControlShowingEventArgs e)
        {
            // Assumes the current cell is a registered value cell; FindParameterForCell throws
            // otherwise.
            ReportParameter parameter = FindParameterForCell();

            // Multi-value combos use a tree dialog instead of the native list, and DropDownHeight
            // 1 keeps that list out of sight. The grid reuses its editing control, so Tag keeps its
            // original drop-down height and the DropDown handler is attached once. The handler reads the cell from
            // CurrentCell on every drop-down.
            if (parameter.MultiValue && parameter.QueryPresent)
            {
                var cBox = e.Control as ComboBox;
                if (cBox == null) 
                    return;
                if (!(cBox.Tag is int))
                {
                    cBox.Tag = cBox.DropDownHeight;
                    cBox.DropDown += delegate (object dropDownSender, EventArgs dropDownArgs)
                    {
                        var comboBox = dgvParametrs.CurrentCell as DataGridViewComboBoxCell;
                        var treeData = comboBox?.Tag as DataTable;
                        if (treeData == null)
                            return;

                        var tree = new Wnd_CheckedTreeView(treeData, multiChoose: true) { Title = parameter.Description };
                        if (!String.IsNullOrEmpty((string)comboBox.Value))
                            tree.SelectedItemsIds = (string)comboBox.Value;

                        tree.ShowDialog();
                        if (tree.DialogResult == true)
                        {
                            var newValuePair = new ReportStringValuePair(tree.SelectedItemsIds, tree.SelectedItemsNames);
                            (comboBox.DataSource as ReportStringValuePair[])[0] = newValuePair;
                            comboBox.Value = newValuePair.Id;
                            dgvParametrs.CurrentCell =
                                dgvParametrs.Rows[comboBox.OwningRow.Index].Cells[0];
                        }
                    };
                }
                cBox.DropDownHeight = 1;
                return;
            }

            // Ordinary combos get back the drop-down height saved in Tag, since the shared editing
            // control may have been shrunk to 1 by a multi-value cell.
            var editingCombo = e.Control as DataGridViewComboBoxEditingControl;
            if (editingCombo == null)
                return;
            if (editingCombo.Tag is int)
                editingCombo.DropDownHeight = (int)editingCombo.Tag;

            // Searchable combos accept free text, and ComboBoxValidating turns typed text into a
            // server search. Other combos allow picking from the list only.
            if (parameter.Searchable)
            {
                editingCombo.DropDownStyle = ComboBoxStyle.DropDown;
                editingCombo.Validating += ComboBoxValidating;
            }
            else
            {
                editingCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            }
        }

        /// <summary>
        /// Runs when a searchable combo loses focus. Text equal to an existing Title (current
        /// culture, case-insensitive) or empty text is left as it is. Other text becomes the
        /// parameter's search value; the cell is cleared, the list reloaded from the server, and
        /// the drop-down opened.
        /// </summary>
        private void ComboBoxValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DataGridViewComboBoxEditingControl editingComboBox = sender as DataGridViewComboBoxEditingControl;
            bool contains =
                editingComboBox.Items.OfType<ReportIntValuePair>().Any(
                    p => p.Title.Equals(editingComboBox.Text, StringComparison.CurrentCultureIgnoreCase)) ||
                editingComboBox.Items.OfType<ReportStringValuePair>().Any(
                    p => p.Title.Equals(editingComboBox.Text, StringComparison.CurrentCultureIgnoreCase));

            if (contains)
                return;
            if (string.IsNullOrEmpty(editingComboBox.Text))
                return;

            ReportParameter parameter = FindParameterForCell();

            parameter.Value = editingComboBox.Text;
            DataGridViewComboBoxCell comboBox = (DataGridViewComboBoxCell)dgvParametrs.CurrentCell;
            comboBox.Value = "";
            editingComboBox.Text = "";

            object[] values = ListParameterAlternatives(parameter);
            if (values == null)
                return;

            // A data-bound combo gets the new array as its DataSource. A combo filled through
            // Items has its items replaced instead.
            if (comboBox.DataSource != null || editingComboBox.DataSource != null)
            {
                editingComboBox.DataSource = values;
                comboBox.DataSource = values;
            }
            else
            {
                editingComboBox.Items.Clear();
                comboBox.Items.Clear();
                editingComboBox.Items.AddRange(values);
                comboBox.Items.AddRange(values);
            }

            editingComboBox.DroppedDown = true;
        }

        /// <summary>
        /// Finds the parameter whose value cell is the grid's current cell, comparing cells by
        /// reference.
        /// </summary>
        private ReportParameter FindParameterForCell()
        {
            string paramName =
                _valueControls.Where(pair => pair.Value == dgvParametrs.CurrentCell)
                    .Select(pair => pair.Key)
                    .First();
            return _report.Parameters[paramName];
        }

        /// <summary>
        /// Int and string parameters fetch their options from the server using all current values
        /// in _report. Other types return null, which callers treat as "keep the old list".
        /// </summary>
        private object[] ListParameterAlternatives(ReportParameter parameter)
        {
            if (parameter.IsInt)
                return ServerProxyCommon.Instance.GetReportIntValuePairs(_report, parameter.Name);
            else if (parameter.IsString)
                return ServerProxyCommon.Instance.GetReportStringValuePairs(_report, parameter.Name);
            return null;
        }

        /// <summary>
        /// In select mode the timer is simply stopped. Otherwise, if a poll is pending, the user
        /// chooses: Cancel keeps the form open, No stops polling, and Yes lets the form close with
        /// the timer still enabled.
        /// </summary>
        private void UniversalReportForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            if (OnlySelectMode)
            {
                tmrCheckREquestIsDone.Stop();
                return;
            }

            if ( ! tmrCheckREquestIsDone.Enabled)
                return;

            DialogResult t = MessageBox.Show("Ожидание отчёта. Он будет в списке отчётов. " + 
                    "\r\n Да - открыть отчёт, как только он будет сформирован.\r\n Нет - не открывать отчёт. " +
                    "\r\n Отмена - вернуться в ожидание.", "", MessageBoxButtons.YesNoCancel);

            if (t == DialogResult.Cancel)
                e.Cancel = true;
            else if (t == DialogResult.No)
                tmrCheckREquestIsDone.Stop();
        }
    }
}
