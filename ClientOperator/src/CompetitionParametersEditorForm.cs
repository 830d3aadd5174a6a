/*
 * Edits the parameters of one competition: it loads them from the server into a typed dataset,
 * shows them in the form's controls, and sends back only the rows the user changed. The
 * constructor calls LoadData. LoadData fills _data, finds _competitionRow, builds _cardTypeMapping
 * and the breaks list, and then accepts the row so the loaded values do not count as edits. The
 * Load handler locks fields for competitions whose status is not NEW and calls
 * ChangeTradeTypeView, which runs again each time the type combo changes. SaveData copies the
 * controls into _competitionRow and recomputes stage dates if the type changed. For type 2 it also
 * saves the breaks, and then it passes GetChanges to UpdateCompetitionInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using System.ServiceModel;

using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.DataSets;
using Velvotra.Security;

using Velvotra.Messages;



namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Form that holds the dataset, the current competition row and the selected type and group as
    /// fields shared by the load, view and save methods.
    /// </summary>
    public class CompetitionParametersEditorForm : Form
    {
        //#1 Получить информацию о Торгах

        CompetitionParametersDS _data = null;
        /// <summary>
        /// The row of _data.Competition whose Id matches _competition. It stays null if loading
        /// fails or finds no row, and SaveData then returns without doing anything.
        /// </summary>
        CompetitionParametersDS.CompetitionRow _competitionRow = null;

        /// <summary>
        /// The breaks list that LoadBreaksDirectory builds at run time. Each item carries its
        /// CompetitionBreaks DataRow in Tag, and SaveBreaksDirectory walks these items.
        /// </summary>
        ListViewDirectoryControl breaksDirectory;
        //---------------------------------------

        int _competition = 0;
        /// <summary>
        /// The type currently chosen in competitionTypeComboBox. ChangeTradeTypeView uses it to
        /// pick the visible group boxes and the subtype list. SaveData uses it to decide whether to
        /// save breaks (type 2) and whether to keep a trade platform (type 13).
        /// </summary>
        int _competitionType = 0;
        /// <summary>
        /// The competition group id. It is set from the loaded row when that value is non-null and
        /// non-zero, or from the group selection dialog. SaveData refuses to write anything while
        /// it has no value.
        /// </summary>
        int? _orderGroup = null;
        /// <summary>
        /// Passed unchanged to both GetCompetitionInfo and UpdateCompetitionInfo, so loading and
        /// saving use the same agency.
        /// </summary>
        int? _authorizedAgency = null;

        /// <summary>
        /// LoadBreaksDirectory reads this during construction, before any caller can set ReadOnly,
        /// so the value it sees there is the default false.
        /// </summary>
        bool _readOnly = false;
        bool _enableWWW = false;
        //----------------------------------

        // соответствие Типа торгов и Типа размещения заказа 
        // согласно 94-ФЗ 
        Dictionary<int, List<MyItems>> _cardTypeMapping = new Dictionary<int,List<MyItems>>();

        /// <summary>
        /// The type as loaded. It is never updated from the combo, so SaveData compares it with the
        /// row's new Type to decide whether to reset and recompute the stage dates.
        /// </summary>
        int _compType;

        //----------------------------------

        protected CompetitionParametersEditorForm()
        {
            // Creates every control, so it must run before the public constructor touches
            // lotClosePeriodPanel or calls LoadData.
            InitializeComponent();
        }

        /// <summary>
        /// competition is the Id looked up in the loaded Competition table. authorizedAgency goes
        /// to the server with every load and save request.
        /// </summary>
        public CompetitionParametersEditorForm(int competition, int? authorizedAgency)
            : this()
        {
            _competition = competition;
            _authorizedAgency = authorizedAgency;

            // If this parameter is off, the period panel is hidden and SaveData does not write
            // LotClosePeriod.
            if (!Parameters.Instance["CustomLotClosePeriod"])
                lotClosePeriodPanel.Visible = false;

            //-------------------------
            // Данные формы
            LoadData();
            //------------------------------


            uC_MaskEditor.Create += new EventHandler(uC_MaskEditor_Create);
        }

        /// <summary>
        /// Shows or hides the link panel. SaveData writes WWWLink only while this panel is visible
        /// and its text box is not empty.
        /// </summary>
        public bool EnableCompetitionWWW
        {
            get { return _enableWWW; }
            set
            {
                _enableWWW = value;
                competitionWWWPanel.Visible = _enableWWW;
            }
        }

        /// <summary>
        /// Switches the main editable controls between editing and viewing, and disabling the save
        /// button keeps the user from reaching SaveData. The breaks list is not touched, because
        /// its handlers are fixed when LoadBreaksDirectory runs.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                tbComp_Name.ReadOnly = _readOnly;
                tbFull_Name.ReadOnly = _readOnly;
                tbGovLink.ReadOnly = _readOnly;

                cbCloseOpen.Enabled = !_readOnly;
                competitionTypeComboBox.Enabled = !_readOnly;
                deliveryWorksComboBox.Enabled = !_readOnly;
                // Owner changes also need the ChangeOwner permission, whatever the read-only
                // state.
                cbUser_Name.Enabled = !_readOnly && PermissionSet.LocalPermissions["Competition", "ChangeOwner"];
                measureUnitComboBox.Enabled = !_readOnly;
                preferenceComboBox.Enabled = !_readOnly;

                saveChangesButton.Enabled = !_readOnly;

                uC_MaskEditor.ReadOnly = _readOnly;
            }
        }

        /// <summary>
        /// Fetches the competition data, merges it into _data and copies the row's values into the
        /// controls. Each combo is bound to a table of _data and selected by the row's stored
        /// value. The method ends by accepting the row, so only later user edits show up in
        /// GetChanges.
        /// </summary>
        private void LoadData()
        {
            DataSet data;

            // _data is created once and reused, so later loads refill the same dataset that the
            // combos are bound to.
            if (_data == null)
            {
                _data = new CompetitionParametersDS();
            }

            // Заполняем необходимую информацию по Торгам, Операторам,
            // типам торгов, и размерностей предложений.
            data = ServerProxyCommon.Instance.GetCompetitionInfo(_competition, _authorizedAgency);

            // если данных нет
            if (data == null)
                return;

            // восстанавливание данных
            try
            {
                // Clear before Merge, so rows from a previous load do not survive. AcceptChanges
                // marks the merged data as unchanged, so only later edits count as changes.
                _data.Clear();
                _data.Merge(data);
                _data.AcceptChanges();
            }
            catch (ConstraintException )
            {
                // Collects the row errors left by the failed merge and shows them as the details
                // of the error box.
                string errorvar = DataUtils.GetDataSetErrorsMessage(_data);

                ErrorMessageBox.Show(this, "Извините, при обработке данных формы произошла ошибка. " +
                    "Обратитесь, пожалуйста, в службу технической поддержки.", "Ошибка обработки данных", errorvar);

                // Returning here leaves the controls at their designer defaults and
                // _competitionRow unset.
                return;
            }
                            
            // ищем строку с данными для конкретных торгов
            if ((_competitionRow = (CompetitionParametersDS.CompetitionRow)_data.Competition.FindById(_competition)) == null)
            {
                // A missing row leaves _competitionRow null, so SaveData returns at its first
                // check.
                MessageBox.Show(null, "Не найдены данные по торгам!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // наполняем словарь типами размещения
            _competition = _competitionRow.Id;
            // _competitionType starts equal to _compType. Only _competitionType follows later
            // changes of the combo.
            _competitionType = _competitionRow.Type;
            _compType = _competitionRow.Type;
            int compType = 0;
            long placingWayId = 0;
            string name;

            // Competition_Type and PlacingWay_Id are cast directly, so these columns must be int
            // and long. Repeated types add to the existing list, and nothing is deduplicated.
            // Repeated loads append duplicates, because the dictionary is never cleared.
            foreach (DataRow row in _data.Tables["CardTypeMapping"].Rows)
            {
                compType = (int)row["Competition_Type"];
                placingWayId = (long)row["PlacingWay_Id"];
                name = (string)row["Name"];

                if (_cardTypeMapping.ContainsKey(compType))
                {
                    _cardTypeMapping[compType].Add(new MyItems(name, placingWayId.ToString()));
                }
                else
                {
                    _cardTypeMapping.Add(compType, new List<MyItems>() { new MyItems(name, placingWayId.ToString()) });
                }
            }

            // The window title joins the registry number from GetReestrNumber and the competition
            // name.
            Text = string.Format("Параметры торгов №{0} {1}", 
                _competitionRow.GetReestrNumber(), _competitionRow.Name);
            
            if (!_competitionRow.IsNull("OffersCount"))
            {
                // offersCountNumeric accepts 0 to 1000 (set in the designer), and a NumericUpDown
                // throws when given a value outside its range.
                offersCountNumeric.Value = _competitionRow.OffersCount;
            }
            
            tbComp_Name.Text = _competitionRow.Name;
            tbFull_Name.Text = _competitionRow.FullName;
            // CloseOpen is used directly as an index into the two designer items of cbCloseOpen.
            cbCloseOpen.SelectedIndex = _competitionRow.CloseOpen;
            // DeliveryWorks is an index into the three designer items of deliveryWorksComboBox,
            // and SaveData stores the index back the same way.
            deliveryWorksComboBox.SelectedIndex = _competitionRow.DeliveryWorks;
            tbGovLink.Text = (_competitionRow.IsWWWLinkNull()) ? String.Empty : _competitionRow.WWWLink;

            // A null flag is treated as unchecked.
            ruPreferenceCheckBox.Checked = (!_competitionRow.IsNull("RuPreferenced")) ?
                (bool)_competitionRow["RuPreferenced"] : false;

            /* Заполняем выпадающие списки */

            // Ответственный исполнитель
            cbUser_Name.DataSource = _data.Operators;
            cbUser_Name.DisplayMember = "Name";
            cbUser_Name.ValueMember = "UserId";
            // Owner is matched against the UserId column of the Operators table.
            cbUser_Name.SelectedValue = _competitionRow.Owner;

            // Тип торгов
            competitionTypeComboBox.DisplayMember = "Text";
            // DisplayMember and ValueMember are set before DataSource. Binding can raise
            // SelectedIndexChanged, and that handler casts SelectedValue to int. Without
            // ValueMember, SelectedValue would be the row object itself.
            competitionTypeComboBox.ValueMember = "Id";
            competitionTypeComboBox.DataSource = _data.CompetitionTypes;
            // Selecting the stored type runs competitionTypeComboBox_SelectedIndexChanged, which
            // updates _competitionType. ChangeTradeTypeView changes nothing while the form is not
            // yet visible.
            competitionTypeComboBox.SelectedValue = _competitionRow.Type;

            // Единица размерности предложения
            measureUnitComboBox.DisplayMember = "FullName";
            measureUnitComboBox.ValueMember = "Id";
            measureUnitComboBox.DataSource = _data.Tables["EnumOKEU"];
            measureUnitComboBox.SelectedValue = _competitionRow.EnumOKEU_Id;

            // The group button is enabled only when there are groups to choose from. The Load
            // handler disables it again for competitions whose status is not NEW.
            SelectGroupbutton.Enabled = _data.CompetitionGroups.Rows.Count > 0;

            // Заполняем Группу торгов
           
            if (!_competitionRow.IsCompetitionGroupIdNull() && _competitionRow.CompetitionGroupId != 0)
            {
                _orderGroup = _competitionRow.CompetitionGroupId;

                // The id comes from an int field, so the filter expression holds only digits.
                DataRow[] cgDs = _data.CompetitionGroups.Select("[Id] = " + _orderGroup.ToString());
                // If no group row matches, the text box stays empty but _orderGroup keeps the
                // stored id, so SaveData still accepts the save.
                if (cgDs.Length > 0)
                {
                    competitionGroupTextBox.Text = (string)cgDs[0]["Name"];
                }
            }

            preferenceComboBox.DisplayMember = "Text";
            preferenceComboBox.ValueMember = "Id";
            preferenceComboBox.DataSource = _data.Preference;
            
            // Zero and null both select the 0 item, if the list has one.
            if (!_competitionRow.IsPreferenceIdNull() && _competitionRow.PreferenceId != 0)
            {
                preferenceComboBox.SelectedValue = _competitionRow.PreferenceId;
            }
            else
            {
                preferenceComboBox.SelectedValue = 0;
            }

            
            //--------------------------------------------
            //Эл. аукц-1

            checkBoxToSale.Checked = _competitionRow.ToSale;

            //Эл. аукц-9

            limitTradeBySiteCheckBox.Visible = Parameters.Instance["EA-LimitTradeBySite"];
            // The check box reflects the stored value even when the parameter hides it. SaveData
            // writes it back only while the parameter is on.
            limitTradeBySiteCheckBox.Checked = _competitionRow.LimitTradeBySite;

            //Эл. аукц-20

            hideLotsSumsCheckBox.Checked = _competitionRow.HideLotSums;

            //----------
            lotClosePeriodNumericUpDown.Value = Math.Min(Math.Max(_competitionRow.LotClosePeriod, 5), 3600);
            //----------

            #region Реестровые номера

            string dataStr;
            // Position of the backquote that separates the mask from its separators.
            int i;

            //ReesterNumberMask
            if (!_competitionRow.IsReesterNumberMaskNull())
            {
                dataStr = _competitionRow.ReesterNumberMask;
                // The mask is stored as "mask`separators". Text before the backquote is the mask
                // and text after it is the separators. Without a backquote the mask is emptied and
                // the separators keep their current value.
                i = dataStr.IndexOf('`');
                if (i >= 0)
                {
                    // For example, "ab`cd" gives i = 2, so Separates = Substring(3, 5 - 2 - 1) =
                    // "cd" and Mask = Substring(0, 2) = "ab".
                    uC_MaskEditor.Separates = dataStr.Substring(i + 1, dataStr.Length - i - 1);
                    uC_MaskEditor.Mask = dataStr.Substring(0, i);
                }
                else
                {
                    uC_MaskEditor.Mask = string.Empty;
                }
            }

            //ReesterNumber
            if (!_competitionRow.IsReesterNumberNull())
                uC_MaskEditor.Text = _competitionRow.ReesterNumber;

            // Null registry and URL fields leave their text boxes empty. SaveData then writes the
            // empty text back.
            if (!_competitionRow.IsReestrNumberOSNull())
                reestrNumberOSTextBox.Text = _competitionRow.ReestrNumberOS;
            if (!_competitionRow.IsUrlOSNull())
                urlOSTextBox.Text = _competitionRow.UrlOS;

            if (!_competitionRow.IsReestrNumberETPNull())
                reestrNumberETPTextBox.Text = _competitionRow.ReestrNumberETP;

            #endregion

            #region Вид размещения 223-ФЗ
            municipalTypeComboBox.DisplayMember = "Text";
            municipalTypeComboBox.ValueMember = "Id";
            municipalTypeComboBox.DataSource = _data.MunicipalTypes;
            // A null or zero type selects the item with Id 0, if the table has one.
            if (!_competitionRow.IsMunicipalTypeNull()
                && _competitionRow.MunicipalType != 0)
            {
                municipalTypeComboBox.SelectedValue = _competitionRow.MunicipalType;
            }
            else
            {
                municipalTypeComboBox.SelectedValue = 0;
            }
            // An empty table disables the combo, and SaveData writes MunicipalType only while the
            // combo is enabled, so the stored value survives.
            municipalTypeComboBox.Enabled = _data.MunicipalTypes.Rows.Count > 0;
            #endregion

            #region Платформа электронных торгов 615-ФЗ
            tradePlatformComboBox.DisplayMember = "Name";
            tradePlatformComboBox.ValueMember = "TradePlatforms_Id";
            tradePlatformComboBox.DataSource = _data.TradePlatforms;

            if (!_competitionRow.IsTradePlatforms_IdNull())
            {
                // The stored platform is selected whatever the competition type is. SaveData keeps
                // it only for type 13.
                tradePlatformComboBox.SelectedValue = _competitionRow.TradePlatforms_Id;
            }
            else
            {
                tradePlatformComboBox.SelectedValue = 0;
            }

            // An empty platform table disables the combo. SaveData then leaves TradePlatforms_Id
            // as loaded.
            this.tradePlatformComboBox.Enabled = _data.TradePlatforms.Rows.Count > 0;
            #endregion

            #region Заказчик, от имени которого размещаются торги
            authorizedAgencyComboBox.DataSource = _data.Tables["AuthorizedAgencies"];
            authorizedAgencyComboBox.DisplayMember = "FullName";
            authorizedAgencyComboBox.ValueMember = "CustomerId";
            // -1 stands for "no agency" when the column is null. SaveData turns -1 back into
            // DBNull.
            authorizedAgencyComboBox.SelectedValue = _competitionRow.IsAuthorizedAgencyIdNull() ?
                -1 : _competitionRow.AuthorizedAgencyId;

            // The customer choice is shown only when there is more than one row to choose from.
            authorizedAgencyPanel.Visible = (_data.Tables["AuthorizedAgencies"].Rows.Count > 1);
            #endregion

            // The breaks list is built last, after _data holds the merged CompetitionBreaks and
            // CompetitionAutoBreaks tables.
            LoadBreaksDirectory();

            // Programmatic assignments during loading must not count as edits. Only this row is
            // accepted here.
            _competitionRow.AcceptChanges();
        }

        /// <summary>
        /// Builds the breaks list from CompetitionBreaks and adds it to breaksGroupBox. It then
        /// fills the automatic-break controls from the first CompetitionAutoBreaks row. The four
        /// columns, in order, are read and written as SubItems 0 to 3 by the add, edit and save
        /// code.
        /// </summary>
        private void LoadBreaksDirectory()
        {
            // This builds a fresh list control on each call and adds it to the group box. Calling
            // it twice would stack two lists.
            breaksDirectory = new ListViewDirectoryControl();

            breaksDirectory.Columns.Add(new GLColumn("enable", "#", 20, ContentAlignment.MiddleCenter));
            breaksDirectory.Columns.Add(new GLColumn("start", "Начало перерыва", 115, ContentAlignment.MiddleCenter));
            breaksDirectory.Columns.Add(new GLColumn("end", "Окончание перерыва", 115, ContentAlignment.MiddleCenter));
            breaksDirectory.Columns.Add(new GLColumn("comment", "Описание", 200, ContentAlignment.MiddleLeft));
            // Column 0 shows a check box per item, which mirrors the row's Enable flag.
            breaksDirectory.Columns["enable"].CheckBoxes = true;

            // Without a CompetitionBreaks table the list stays empty. The add handler still
            // expects that table to exist.
            if (_data.Tables.Contains("CompetitionBreaks"))
            {
                foreach (DataRow r in _data.Tables["CompetitionBreaks"].Rows)
                {
                    GLItem item = new GLItem();
                    // Each item keeps its DataRow in Tag, so the check state and edits go straight
                    // back to that row.
                    item.SubItems[0].Checked = (bool)r["Enable"];
                    // The dates are shown with ToString, but the edit handler reads the real
                    // values back from the row in Tag, not from this text.
                    item.SubItems[1].Text = r["BreakStart_Date"].ToString();
                    item.SubItems[2].Text = r["BreakFinish_Date"].ToString();
                    if (!r.IsNull("Comment"))
                        item.SubItems[3].Text = (string)r["Comment"];

                    item.Tag = r;

                    breaksDirectory.Items.Add(item);
                }
            }

            // When the form is read-only, add and edit handlers are not attached, so the list only
            // displays.
            if (!_readOnly)
            {
                breaksDirectory.AddItem += new GLItemEventHandler(breaksDirectory_AddItem);
                breaksDirectory.EditItem += new GLItemEventHandler(breaksDirectory_EditItem);

                // Add and edit are the only hooks that write to break rows. The check boxes are
                // copied into the rows later, by SaveBreaksDirectory.
                breaksDirectory.Refresh();
            }

            breaksDirectory.Dock = DockStyle.Fill;

            // Docked to fill, the list takes up the whole group box.
            breaksGroupBox.Controls.Add(breaksDirectory);

            #region Автоматические перерывы

            if (_data.Tables.Contains("CompetitionAutoBreaks") &&
                _data.Tables["CompetitionAutoBreaks"].Rows.Count > 0)
            {
                // Only the first auto-break row is used. Times are restored only when both ends
                // are present.
                DataRow autoBreak = _data.Tables["CompetitionAutoBreaks"].Rows[0];

                // Enable and KeepHolidays are cast straight to bool, so these columns must not be
                // null in the first row.
                autoBreaksCheckBox.Checked = (bool)autoBreak["Enable"];
                keepHolidaysCheckBox.Checked = (bool)autoBreak["KeepHolidays"];

                if (!autoBreak.IsNull("Start") && !autoBreak.IsNull("Finish"))
                {
                    DateTime dt = (DateTime)autoBreak["Start"];
                    // Only hour and minute reach the up-downs (0–23 and 0–59 in the designer), so
                    // any seconds or date part of the stored value is dropped.
                    abStartHourUpDown.Value = dt.Hour;
                    abStartMinutesUpDown.Value = dt.Minute;
                    dt = (DateTime)autoBreak["Finish"];
                    abFinishHourUpDown.Value = dt.Hour;
                    abFinishMinutesUpDown.Value = dt.Minute;
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles the list's add request. It opens a break dialog prepared by CalculateNewBreak,
        /// and on OK it creates both a CompetitionBreaks row and a list item that share the same
        /// data. On cancel, e.Success is left as it came and no row is added.
        /// </summary>
        private void breaksDirectory_AddItem(object sender, GLItemEventArgs e)
        {
            using (CompetitionBreakEditForm form = new CompetitionBreakEditForm())
            {
                form.CalculateNewBreak();

                form.ShowDialog(this);

                if (form.DialogResult == DialogResult.OK)
                {
                    // The new break is added to the dataset at once, so it is sent on the next
                    // save even if the dialog is later closed.
                    DataRow r = _data.Tables["CompetitionBreaks"].NewRow();
                    // The new row is tied to the competition being edited through Comp_Id.
                    r["Comp_Id"] = _competition;
                    r["BreakStart_Date"] = form.StartTime;
                    r["BreakFinish_Date"] = form.FinishTime;
                    r["Comment"] = form.Comment;
                    // New breaks start enabled, matching the checked state given to the item
                    // below.
                    r["Enable"] = true;

                    _data.Tables["CompetitionBreaks"].Rows.Add(r);

                    GLItem item = new GLItem();
                    item.SubItems[0].Checked = true;
                    item.SubItems[1].Text = form.StartTime.ToString();
                    item.SubItems[2].Text = form.FinishTime.ToString();
                    item.SubItems[3].Text = form.Comment;

                    item.Tag = r;

                    // The finished item is handed back through the event arguments, and Success
                    // true reports that the add succeeded.
                    e.Item = item;
                    e.Success = true;
                }
            }
        }

        /// <summary>
        /// Handles the list's edit request. It opens the dialog with the row's current start,
        /// finish and comment, and on OK it writes the new values into both the row and the item.
        /// </summary>
        private void breaksDirectory_EditItem(object sender, GLItemEventArgs e)
        {
            DataRow r = (DataRow)e.Item.Tag;

            // A null comment is passed to the dialog as an empty string.
            using (CompetitionBreakEditForm form = new CompetitionBreakEditForm((DateTime)r["BreakStart_Date"],
                (DateTime)r["BreakFinish_Date"], r.IsNull("Comment") ? String.Empty : (string)r["Comment"]))
            {
                form.ShowDialog(this);

                if (form.DialogResult == DialogResult.OK)
                {
                    // Writing into the row marks it Modified, so GetChanges in SaveData includes
                    // it.
                    r["BreakStart_Date"] = form.StartTime;
                    r["BreakFinish_Date"] = form.FinishTime;
                    r["Comment"] = form.Comment;

                    e.Item.SubItems[1].Text = form.StartTime.ToString();
                    e.Item.SubItems[2].Text = form.FinishTime.ToString();
                    e.Item.SubItems[3].Text = form.Comment;

                    e.Success = true;
                }
                else
                {
                    // Setting Success false on cancel reports that nothing was changed.
                    e.Success = false;
                }
            }
        }

        /// <summary>
        /// Copies each item's check state into its row and validates the automatic-break hours. If
        /// they pass, it writes the automatic-break settings into the first CompetitionAutoBreaks
        /// row, creating that row when the table is empty. It returns false only when validation
        /// fails.
        /// </summary>
        private bool SaveBreaksDirectory()
        {
            DataRow r;
            // Every item's row gets its Enable value rewritten, even if the check box did not
            // change.
            foreach (GLItem item in breaksDirectory.Items)
            {
                r = (DataRow)item.Tag;

                // The check boxes are written back into the rows only at save time.
                r["Enable"] = item.SubItems[0].Checked;
            }

            #region Автоматические перерывы

            // The check runs only when automatic breaks are on, and it rejects a finish hour that
            // is not later than the start hour. Minutes are ignored here, so 10:00–10:30 is
            // rejected while 10:59–11:00 passes. Returning false stops SaveData before anything is
            // sent.
            if (autoBreaksCheckBox.Checked &&
                abStartHourUpDown.Value <= abFinishHourUpDown.Value)
            {
                MessageBox.Show(this, "Время окончания автоматических перерывов не может быть больше (или равно) " +
                    "времени начала, т.к. перерыв не может превышать 24 часа!", "Автоматические перерывы", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }
            else
            {
                DataRow autoBreak;

                // A new row is added only when the table is empty, so there is at most one
                // automatic-break row per save.
                if (_data.Tables["CompetitionAutoBreaks"].Rows.Count == 0)
                {
                    _data.Tables["CompetitionAutoBreaks"].Rows.Add(_data.Tables["CompetitionAutoBreaks"].NewRow());
                }

                autoBreak = _data.Tables["CompetitionAutoBreaks"].Rows[0];

                // Enable and KeepHolidays are written even when automatic breaks are off, so the
                // holiday choice is kept.
                autoBreak["Enable"] = autoBreaksCheckBox.Checked;
                autoBreak["KeepHolidays"] = keepHolidaysCheckBox.Checked;

                // Only the time of day in this value matters. It is anchored one year after
                // MinDBTimeStamp, so 14:30 is stored as that date plus 14 h 30 min. Loading reads
                // back only Hour and Minute.
                DateTime t = Velvotra.Common.Constants.MinDBTimeStamp;
                t = t.AddYears(1);
                t = t.AddHours((int)abStartHourUpDown.Value);
                t = t.AddMinutes((int)abStartMinutesUpDown.Value);
                autoBreak["Start"] = t;

                // Finish uses the same anchor date as Start, so the two values differ only in
                // their time of day.
                t = Velvotra.Common.Constants.MinDBTimeStamp;
                t = t.AddYears(1);
                t = t.AddHours((int)abFinishHourUpDown.Value);
                t = t.AddMinutes((int)abFinishMinutesUpDown.Value);
                autoBreak["Finish"] = t;
            }
            #endregion

            // true lets SaveData go on to send the changes.
            return true;
        }

        /// <summary>
        /// Shows the group box that matches _competitionType and fills the placing-way subtype list
        /// from _cardTypeMapping. It selects the stored PlacingWay_Id when there is one. A call
        /// that arrives while the form is hidden changes nothing.
        /// </summary>
        private void ChangeTradeTypeView()
        {
            //Эл. аукц-1
            //Эл. аукц-9
            //Эл. аукц-20
            //Эл. аукц-115

            if(this.Visible)
            {
                // Layout is suspended while two group boxes change visibility, so the table layout
                // is recomputed once.
                this.SuspendLayout();

                // Type 2 shows the breaks, to-sale, site-limit and hide-sums controls. Type 13
                // shows the offers count and trade platform.
                onlineTradeGroupBox.Visible = _competitionType == 2;

                onlineAuction31GroupBox.Visible = _competitionType == 13;

                this.ResumeLayout();

                // Only types that have CardTypeMapping rows get a subtype list.
                if (_cardTypeMapping.ContainsKey(_competitionType))
                {
                    // The subtype list is only ever enabled here. A competition with status other
                    // than NEW keeps the disabled state set in the Load handler.
                    if (_competitionRow.Status == "NEW")
                    {
                        oosCompetitionTypeComboBox.Enabled = true;
                    }
                    // The entries are MyItems objects. Value holds the placing-way id as text, and
                    // SaveData converts it with Convert.ToInt64.
                    oosCompetitionTypeComboBox.DisplayMember = "Name";
                    oosCompetitionTypeComboBox.ValueMember = "Value";
                    // The list stored in the dictionary is bound directly, so every call for the
                    // same type binds the same list instance.
                    oosCompetitionTypeComboBox.DataSource = _cardTypeMapping[_competitionType];

                    // This reads PlacingWay_Id from the first Competition row, not from
                    // _competitionRow. The two agree only when the table holds the single loaded
                    // competition.
                    if (_data.Competition.Rows[0]["PlacingWay_Id"] != DBNull.Value)
                    {
                        // В существующей записи есть вид размещения. Выбираем его.
                        MyItems selectedPlacingWay = null;
                        foreach (MyItems placingWay in _cardTypeMapping[_competitionType])
                        {
                            // Placing ways are compared as strings because MyItems holds its value
                            // as text. The last match in the list wins.
                            if (placingWay.Value == _data.Competition.Rows[0]["PlacingWay_Id"].ToString())
                            {
                                selectedPlacingWay = placingWay;
                            }
                        }

                        if (selectedPlacingWay != null)
                        {
                            // With no match, the combo keeps whatever selection binding gave it.
                            oosCompetitionTypeComboBox.SelectedItem = selectedPlacingWay;
                        }
                    }
                    else if (!oosCompetitionTypeComboBox.Enabled)
                    {
                        // В существующей записи нет вида размещения, и этот ComboBox заблокирован.
                        // В этом случае показывать его смысла нет.
                        oosCompetitionTypeComboBox.DataSource = null;
                        oosCompetitionTypeComboBox.Text = String.Empty;
                    }   
                }
                else
                {
                    // Если для типа закупки подтипы не предусмотрены - очищаем ComboBox.
                    oosCompetitionTypeComboBox.DataSource = null;
                    // A null DataSource here makes SaveData leave PlacingWay_Id unchanged.
                    oosCompetitionTypeComboBox.Text = String.Empty;

                    oosCompetitionTypeComboBox.Enabled = false;
                }
            }            
        }

        /// <summary>
        /// Copies the control values into _competitionRow. When the type has changed it recomputes
        /// the stage dates, and for type 2 it saves the breaks. It then sends the dataset's changes
        /// to the server and accepts them once the call returns.
        /// </summary>
        private void SaveData()
        {
            // проверка на ненулевую строку
            if (_competitionRow == null)
                return;

            // A competition group is mandatory. Without one, no field is written to the row.
            if (!_orderGroup.HasValue)
            {
                // Returning here leaves the row and the dataset untouched.
                MessageBox.Show("Задайте группу торгов!");
                return;
            }

            //---------

            if (competitionWWWPanel.Visible && tbGovLink.Text != string.Empty)
                _competitionRow.WWWLink = tbGovLink.Text;

            // Name and FullName are copied whatever the read-only state, though the save button is
            // disabled while read-only.
            _competitionRow.Name = tbComp_Name.Text;
            _competitionRow.FullName = tbFull_Name.Text;
            // SelectedValue must be an int. _compType keeps the loaded type so that a change can
            // be detected below.
            _competitionRow.Type = (int)competitionTypeComboBox.SelectedValue;

            // A null DataSource means the type has no subtypes, or the row has no stored subtype
            // while the list is locked. In both cases the stored value is left unchanged.
            if (oosCompetitionTypeComboBox.DataSource != null)
            {
                // Convert.ToInt64 turns the text value into a number, and a null SelectedValue
                // becomes 0.
                _competitionRow.PlacingWay_Id = Convert.ToInt64(oosCompetitionTypeComboBox.SelectedValue);
            }

            // Changing the type resets every stage date to the 1900-01-01 placeholder, then
            // rebuilds some of them from DatePublic. For example, with DatePublic at day D, type 3
            // ends with DateCloseOffer and DateDocument at D+30, Finish_Date at D+40, DateItog at
            // D+50 and DateContract at D+51. Type 9 keeps only the placeholders.
            if (_compType != _competitionRow.Type)
            {
                // 1900-01-01 is the placeholder for "no date". The time-of-day checks for type 0
                // compare against the same value.
                DateTime emptyTime = new DateTime(1900, 1, 1);
                //сброс дат
                _competitionRow.Start_Date = emptyTime;
                _competitionRow.Finish_Date = emptyTime;
                _competitionRow.DateDocument = emptyTime;
                _competitionRow.DateCloseOffer = emptyTime;
                _competitionRow.DateInvitation= emptyTime;
                _competitionRow.DateItog = emptyTime;
                _competitionRow.DateOffer = emptyTime;
                _competitionRow.DateContract = emptyTime;
                _competitionRow.DatePressPublic = emptyTime;
                _competitionRow.OfferEstimatingDate = emptyTime;
                //перерасчёт некоторых дат в зависимости от типа торгов
                switch (_competitionRow.Type)
                {
                    case 9: //ЭА - электронный аукцион
                        break;
                    case 2: //ОА - Открытый аукцион
                        // For DatePublic = D, Start_Date is D+10 and DateContract is D+11. All
                        // other dates keep the placeholder.
                        _competitionRow.DateContract = _competitionRow.DatePublic.AddDays(11);
                        _competitionRow.Start_Date = _competitionRow.DatePublic.AddDays(10);
                        break;
                    case 0: //ЗК - Запрос котировок
                        // For DatePublic = D, the result is Start_Date D, DateCloseOffer D+1,
                        // Finish_Date D+5, DateContract D+6, DateInvitation D+7 and DateOffer D+8.
                        // The three dates set by parameters then get their time of day replaced.
                        _competitionRow.DateContract = _competitionRow.DatePublic.AddDays(6);
                        _competitionRow.DateInvitation = _competitionRow.DatePublic.AddDays(7); 
                        _competitionRow.Finish_Date = _competitionRow.DatePublic.AddDays(5);
                        _competitionRow.DateOffer = _competitionRow.DatePublic.AddDays(8);
                        _competitionRow.Start_Date = _competitionRow.DatePublic;
                        _competitionRow.DateCloseOffer = _competitionRow.DatePublic.AddDays(1);
                        // DateCloseOffer was set just above, so it differs from the placeholder
                        // unless DatePublic is itself 1900-01-01. In that case the time-of-day
                        // override is skipped. The same holds for the two checks below.
                        DateTime dt = Convert.ToDateTime(_competitionRow.DateCloseOffer);
                        if (dt != emptyTime)
                        {
                            // The parameter value must be convertible by Convert.ToDateTime. Only
                            // its hour and minute are used, so a value of 10:00 turns
                            // DateCloseOffer into D+1 at 10:00:00.
                            DateTime dt2 = Convert.ToDateTime(Velvotra.Common.Parameters.Instance.GetValue("TimeBiddingStartForQuot"));
                            // This keeps the calendar day and takes the hour and minute from a
                            // configured parameter. The seconds are always zero.
                            _competitionRow.DateCloseOffer = new DateTime(dt.Year, dt.Month, dt.Day, dt2.Hour, dt2.Minute, 0);
                        }
                        dt = Convert.ToDateTime(_competitionRow.DateInvitation);
                        if (dt != emptyTime)
                        {
                            DateTime dt2 = Convert.ToDateTime(Velvotra.Common.Parameters.Instance.GetValue("TimeBiddingEndForQuot"));
                            _competitionRow.DateInvitation = new DateTime(dt.Year, dt.Month, dt.Day, dt2.Hour, dt2.Minute, 0);
                        }
                        dt = Convert.ToDateTime(_competitionRow.DateOffer);
                        if (dt != emptyTime)
                        {
                            DateTime dt2 = Convert.ToDateTime(Velvotra.Common.Parameters.Instance.GetValue("TimeOfferConsideringForQuot"));
                            _competitionRow.DateOffer = new DateTime(dt.Year, dt.Month, dt.Day, dt2.Hour, dt2.Minute, 0);
                        }
                        break;
                    case 1: //КК - конкурс по критериям
                        // For DatePublic = D, the result is DateInvitation D+20, Finish_Date D+25,
                        // Start_Date D+26 and DateContract D+27.
                        _competitionRow.DateContract = _competitionRow.DatePublic.AddDays(27);
                        _competitionRow.DateInvitation = _competitionRow.DatePublic.AddDays(20);
                        _competitionRow.Finish_Date = _competitionRow.DatePublic.AddDays(25);
                        _competitionRow.Start_Date = _competitionRow.DatePublic.AddDays(26);
                        break;
                    case 3: //ОК - открытый конкурс
                        _competitionRow.DateCloseOffer = _competitionRow.DatePublic.AddDays(30);
                        _competitionRow.DateContract = _competitionRow.DatePublic.AddDays(51);
                        _competitionRow.DateDocument = _competitionRow.DatePublic.AddDays(30);
                        _competitionRow.DateItog = _competitionRow.DatePublic.AddDays(50);
                        _competitionRow.Finish_Date = _competitionRow.DatePublic.AddDays(40);
                        break;
                    /*---эл. аукц - 615-ФЗ---*/
                    case 13: // Эл. аукц-115
                        // For DatePublic = D, the result is DatePressPublic D, DateInvitation D+7,
                        // DateOffer D+14, Start_Date D+17 and OfferEstimatingDate D+23.
                        _competitionRow.DatePressPublic = _competitionRow.DatePublic;
                        _competitionRow.DateInvitation = _competitionRow.DatePublic.AddDays(7);
                        _competitionRow.DateOffer = _competitionRow.DatePublic.AddDays(14);
                        _competitionRow.Start_Date = _competitionRow.DatePublic.AddDays(17);
                        _competitionRow.OfferEstimatingDate = _competitionRow.DatePublic.AddDays(23);

                        break;
                    /*---эл. аукц - 615-ФЗ---*/
                }
            }

            // The index of the open/closed combo is stored as is, even though the combo is hidden
            // in the designer.
            _competitionRow.CloseOpen = cbCloseOpen.SelectedIndex;

            _competitionRow.ReesterNumber = uC_MaskEditor.Text;

            // A missing selection is saved as 0, the first item.
            if (deliveryWorksComboBox.SelectedIndex >= 0)
            {
                _competitionRow.DeliveryWorks = deliveryWorksComboBox.SelectedIndex;
            }
            else
            {
                _competitionRow.DeliveryWorks = 0;
            }

            // SelectedValue comes from the UserId column and is cast to string. No selection
            // stores an empty owner.
            _competitionRow.Owner = cbUser_Name.SelectedValue != null ? (string)cbUser_Name.SelectedValue : string.Empty;

            // A missing measure-unit selection is stored as 0. Otherwise the value must be an int.
            _competitionRow.EnumOKEU_Id = measureUnitComboBox.SelectedValue != null ? (int)measureUnitComboBox.SelectedValue : 0;

            // _orderGroup was checked at the top, so Value is always set here.
            _competitionRow.CompetitionGroupId = _orderGroup.Value;

            // A missing preference selection is stored as 0, the same value LoadData treats as
            // "none".
            _competitionRow.PreferenceId = preferenceComboBox.SelectedValue != null ? (int)preferenceComboBox.SelectedValue : 0;

            //----------
            _competitionRow.ReestrNumberOS = reestrNumberOSTextBox.Text;
            _competitionRow.UrlOS = urlOSTextBox.Text;

            _competitionRow.ReestrNumberETP = reestrNumberETPTextBox.Text;

            // RuPreferenced is written through the indexer by name, the same way LoadData reads
            // it.
            _competitionRow["RuPreferenced"] = ruPreferenceCheckBox.Checked;

            //----------

            if (onlineAuction31GroupBox.Visible)
            {
                // OffersCount is written only while the type-13 group box is visible. Otherwise
                // the stored count is kept.
                _competitionRow.OffersCount = (int)offersCountNumeric.Value;
            }
            
            //Эл. аукц-1

            _competitionRow.ToSale = checkBoxToSale.Checked;

            //Эл. аукц-9

            if(Parameters.Instance["EA-LimitTradeBySite"])
                _competitionRow.LimitTradeBySite = limitTradeBySiteCheckBox.Checked;

            if (Parameters.Instance["CustomLotClosePeriod"])
            { 
                // The up-down's range of 5 to 3600 bounds this value, and the cast drops the
                // decimal part.
                _competitionRow.LotClosePeriod = (int)lotClosePeriodNumericUpDown.Value;
            }
            //Эл. аукц-20

            _competitionRow.HideLotSums = hideLotsSumsCheckBox.Checked;

            #region Вид размещения
            // A disabled list keeps the stored value. When the list is enabled, SelectedValue must
            // be an int and not null.
            if (municipalTypeComboBox.Enabled)
            {
                // SelectedValue must be an int here. The designer does not make this combo a
                // drop-down list, so its text can be edited.
                _competitionRow.MunicipalType = (int)municipalTypeComboBox.SelectedValue;
            }
            #endregion

            #region Платформа электронных торгов
            if (tradePlatformComboBox.Enabled)
            {
                // если это "электронный аукцион" и платформа выбрана - записываем в БД
                if (_competitionType == 13 && tradePlatformComboBox.SelectedIndex >= 0)
                {
                    // The platform is kept only for type 13 when an item is selected.
                    _competitionRow.TradePlatforms_Id = (int)tradePlatformComboBox.SelectedValue;
                }
                else
                {
                    // With the combo enabled, any other type or an empty selection clears the
                    // platform to null.
                    _competitionRow.SetTradePlatforms_IdNull();
                }
            }
            #endregion

            // Заказчик, от имени которого размещается торг.
            if (authorizedAgencyComboBox.SelectedValue == null)
            {
                // With no selection, the row gets -1, while the -1 item from LoadData is stored as
                // DBNull.
                _competitionRow["AuthorizedAgencyId"] = -1;
            }
            else if ((int)authorizedAgencyComboBox.SelectedValue == -1)
            {
                // DBNull.Value - значит "самостоятельно"
                _competitionRow["AuthorizedAgencyId"] = DBNull.Value;
            }
            else
            {
                // Any other selection is stored as the chosen CustomerId.
                _competitionRow["AuthorizedAgencyId"] = authorizedAgencyComboBox.SelectedValue;
            }
            //---------------------------------------

            if (_competitionType == 2)
            {
                // When validation fails, the fields already copied into _competitionRow above stay
                // in _data as pending changes and go out with the next successful save.
                if (!SaveBreaksDirectory())
                    return;
            }

            // Сохранение данных
            if (_data.HasChanges())
            {
                // GetChanges holds only rows added, modified or deleted since the last
                // AcceptChanges, so unchanged rows are not sent.
                DataSet changes = _data.GetChanges();

                try
                {
                    if (changes != null)
                    {
                        // If the server call throws, AcceptChanges is skipped and the edits stay
                        // pending in _data. The finally block still disposes the change set.
                        ServerProxyCommon.Instance.UpdateCompetitionInfo(_competition, _authorizedAgency, changes);
                        // Accepting after a successful send makes the next HasChanges see only
                        // later edits.
                        _data.AcceptChanges();
                    }
                }
                finally
                {
                    if (changes != null)
                        changes.Dispose();
                }
            }
        }

        //------------------------------------------------------------------
        // Обработчики событий
        
        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            // The only shown path to SaveData. The button is disabled while ReadOnly is set.
            SaveData();
        }

        /// <summary>
        /// Runs after the constructor's LoadData. It locks the classification fields for
        /// competitions whose status is not NEW, then redraws the type-dependent parts of the form.
        /// </summary>
        private void CompParamEdit_Load(object sender, EventArgs e)
        {
            // Competitions with status other than NEW lock their classification fields. This runs
            // on Load, after LoadData, so the locking wins over data binding.
            if (_competitionRow.Status != "NEW")
            {
                competitionTypeComboBox.Enabled = false;
                oosCompetitionTypeComboBox.Enabled = false;
                deliveryWorksComboBox.Enabled = false;
                preferenceComboBox.Enabled = false;
                SelectGroupbutton.Enabled = false;
                municipalTypeComboBox.Enabled = false;
                tradePlatformComboBox.Enabled = false;
                ruPreferenceCheckBox.Enabled = false;
            }
            // Run after the locking, so ChangeTradeTypeView sees the disabled subtype combo when
            // it decides whether to keep showing that list.
            ChangeTradeTypeView();
        }

        /// <summary>
        /// Keeps _competitionType in step with the combo and refreshes the type-dependent controls.
        /// SaveData still reads the type from the combo itself.
        /// </summary>
        private void competitionTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection maps to type 0.
            _competitionType = competitionTypeComboBox.SelectedValue != null ? (int)competitionTypeComboBox.SelectedValue : 0;
            
            // Refreshes the group boxes and the subtype list for the newly chosen type.
            ChangeTradeTypeView();
        }

        private void autoBreaksCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The time and holiday controls can be edited only while automatic breaks are on.
            autoBreaksGroupBox.Enabled = autoBreaksCheckBox.Checked;
        }

        /// <summary>
        /// Runs when the mask editor raises Create. It asks the server to generate a registry
        /// number for this competition. A null answer changes nothing, and a normal answer replaces
        /// the editor text.
        /// </summary>
        void uC_MaskEditor_Create(object sender, EventArgs e)
        {
            string reestrnumber = ServerProxyCommon.Instance.GenerateCompetitionCode(_competition);
            if (reestrnumber != null)
            {
                // The server reports failure as text prefixed with "<error>". The message after
                // that 7-character prefix is shown, and the editor text is left unchanged.
                if (reestrnumber.StartsWith("<error>"))
                {
                    MessageBox.Show(this, reestrnumber.Substring(7), "Формирование реестрового номера", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }

                // The new number is only shown in the editor. It reaches the row when SaveData
                // copies uC_MaskEditor.Text.
                uC_MaskEditor.Text = reestrnumber;
            }
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompetitionParametersEditorForm));
            this.tbComp_Name = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbFull_Name = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.competitionTypeComboBox = new System.Windows.Forms.ComboBox();
            this.cbCloseOpen = new System.Windows.Forms.ComboBox();
            this.cbUser_Name = new System.Windows.Forms.ComboBox();
            this.deliveryWorksComboBox = new System.Windows.Forms.ComboBox();
            this.lblCompCode = new System.Windows.Forms.Label();
            this.lblGovLink = new System.Windows.Forms.Label();
            this.tbGovLink = new System.Windows.Forms.TextBox();
            this.toolBoxPanel = new System.Windows.Forms.Panel();
            this.measureUnitComboBox = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.competitionWWWPanel = new System.Windows.Forms.Panel();
            this.onlineTradeGroupBox = new System.Windows.Forms.GroupBox();
            this.autoBreaksCheckBox = new System.Windows.Forms.CheckBox();
            this.autoBreaksGroupBox = new System.Windows.Forms.GroupBox();
            this.abStartMinutesUpDown = new System.Windows.Forms.NumericUpDown();
            this.abFinishMinutesUpDown = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.autoBreakFinishLabel = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.autoBreakStartLabel = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.abFinishHourUpDown = new System.Windows.Forms.NumericUpDown();
            this.abStartHourUpDown = new System.Windows.Forms.NumericUpDown();
            this.keepHolidaysCheckBox = new System.Windows.Forms.CheckBox();
            this.hideLotsSumsCheckBox = new System.Windows.Forms.CheckBox();
            this.breaksGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBoxToSale = new System.Windows.Forms.CheckBox();
            this.limitTradeBySiteCheckBox = new System.Windows.Forms.CheckBox();
            this.tradePlatformLabel = new System.Windows.Forms.Label();
            this.tradePlatformComboBox = new System.Windows.Forms.ComboBox();
            this.label24 = new System.Windows.Forms.Label();
            this.preferenceComboBox = new System.Windows.Forms.ComboBox();
            this.lPreference = new System.Windows.Forms.Label();
            this.lotClosePeriodPanel = new System.Windows.Forms.Panel();
            this.label26 = new System.Windows.Forms.Label();
            this.lotClosePeriodNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label25 = new System.Windows.Forms.Label();
            this.municipalTypeLabel = new System.Windows.Forms.Label();
            this.onlineAuction31GroupBox = new System.Windows.Forms.GroupBox();
            this.offersCountNumeric = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.commonPanel = new System.Windows.Forms.Panel();
            this.authorizedAgencyPanel = new System.Windows.Forms.Panel();
            this.authorizedAgencyComboBox = new System.Windows.Forms.ComboBox();
            this.authorizedAgencyLabel = new System.Windows.Forms.Label();
            this.ruPreferenceCheckBox = new System.Windows.Forms.CheckBox();
            this.competitionGroupTextBox = new System.Windows.Forms.TextBox();
            this.SelectGroupbutton = new System.Windows.Forms.Button();
            this.oosCompetitionTypeComboBox = new System.Windows.Forms.ComboBox();
            this.oosCompTypeLabel = new System.Windows.Forms.Label();
            this.reestrNumberETPTextBox = new System.Windows.Forms.TextBox();
            this.reestrNumberETPLabel = new System.Windows.Forms.Label();
            this.reestrNumberOSTextBox = new System.Windows.Forms.TextBox();
            this.reestrNumberOSLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.urlOSTextBox = new System.Windows.Forms.TextBox();
            this.osLabel = new System.Windows.Forms.Label();
            this.municipalTypeComboBox = new System.Windows.Forms.ComboBox();
            this.uC_MaskEditor = new Velvotra.Common.UC_MaskEditor();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.toolBoxPanel.SuspendLayout();
            this.competitionWWWPanel.SuspendLayout();
            this.onlineTradeGroupBox.SuspendLayout();
            this.autoBreaksGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.abStartMinutesUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.abFinishMinutesUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.abFinishHourUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.abStartHourUpDown)).BeginInit();
            this.lotClosePeriodPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lotClosePeriodNumericUpDown)).BeginInit();
            this.onlineAuction31GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.offersCountNumeric)).BeginInit();
            this.commonPanel.SuspendLayout();
            this.authorizedAgencyPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbComp_Name
            // 
            this.tbComp_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbComp_Name.BackColor = System.Drawing.SystemColors.Window;
            this.tbComp_Name.Location = new System.Drawing.Point(168, 143);
            this.tbComp_Name.Name = "tbComp_Name";
            this.tbComp_Name.Size = new System.Drawing.Size(713, 20);
            this.tbComp_Name.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(30, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 23);
            this.label1.TabIndex = 8;
            this.label1.Text = "Торги";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(30, 166);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 48);
            this.label2.TabIndex = 10;
            this.label2.Text = "Полное наименование торгов";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbFull_Name
            // 
            this.tbFull_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFull_Name.BackColor = System.Drawing.SystemColors.Window;
            this.tbFull_Name.Location = new System.Drawing.Point(168, 169);
            this.tbFull_Name.Multiline = true;
            this.tbFull_Name.Name = "tbFull_Name";
            this.tbFull_Name.Size = new System.Drawing.Size(713, 48);
            this.tbFull_Name.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(30, 221);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 23);
            this.label3.TabIndex = 12;
            this.label3.Text = "Тип размещения";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(30, 345);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(136, 23);
            this.label4.TabIndex = 0;
            this.label4.Text = "Вид торгов";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label4.Visible = false;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(30, 280);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(136, 34);
            this.label5.TabIndex = 15;
            this.label5.Text = "Ответственный исполнитель";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveChangesButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.saveChangesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveChangesButton.Image")));
            this.saveChangesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.saveChangesButton.Location = new System.Drawing.Point(773, -1);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(104, 32);
            this.saveChangesButton.TabIndex = 32;
            this.saveChangesButton.Text = "Сохранить";
            this.saveChangesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.saveChangesButton.Click += new System.EventHandler(this.btnSaveChanges_Click);
            // 
            // competitionTypeComboBox
            // 
            this.competitionTypeComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.competitionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.competitionTypeComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.competitionTypeComboBox.Location = new System.Drawing.Point(168, 223);
            this.competitionTypeComboBox.Name = "competitionTypeComboBox";
            this.competitionTypeComboBox.Size = new System.Drawing.Size(339, 21);
            this.competitionTypeComboBox.TabIndex = 9;
            this.competitionTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.competitionTypeComboBox_SelectedIndexChanged);
            // 
            // cbCloseOpen
            // 
            this.cbCloseOpen.BackColor = System.Drawing.SystemColors.Window;
            this.cbCloseOpen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCloseOpen.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cbCloseOpen.Items.AddRange(new object[] {
            "Открытый",
            "Закрытый"});
            this.cbCloseOpen.Location = new System.Drawing.Point(168, 347);
            this.cbCloseOpen.Name = "cbCloseOpen";
            this.cbCloseOpen.Size = new System.Drawing.Size(235, 21);
            this.cbCloseOpen.TabIndex = 17;
            this.cbCloseOpen.Visible = false;
            // 
            // cbUser_Name
            // 
            this.cbUser_Name.BackColor = System.Drawing.SystemColors.Window;
            this.cbUser_Name.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUser_Name.Enabled = false;
            this.cbUser_Name.Location = new System.Drawing.Point(168, 288);
            this.cbUser_Name.Name = "cbUser_Name";
            this.cbUser_Name.Size = new System.Drawing.Size(235, 21);
            this.cbUser_Name.TabIndex = 12;
            // 
            // deliveryWorksComboBox
            // 
            this.deliveryWorksComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.deliveryWorksComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.deliveryWorksComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.deliveryWorksComboBox.DropDownWidth = 300;
            this.deliveryWorksComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.deliveryWorksComboBox.Items.AddRange(new object[] {
            "Поставка",
            "Выполнение работ",
            "Услуги"});
            this.deliveryWorksComboBox.Location = new System.Drawing.Point(513, 223);
            this.deliveryWorksComboBox.Name = "deliveryWorksComboBox";
            this.deliveryWorksComboBox.Size = new System.Drawing.Size(368, 21);
            this.deliveryWorksComboBox.TabIndex = 10;
            // 
            // lblCompCode
            // 
            this.lblCompCode.Location = new System.Drawing.Point(13, 35);
            this.lblCompCode.Name = "lblCompCode";
            this.lblCompCode.Size = new System.Drawing.Size(153, 28);
            this.lblCompCode.TabIndex = 0;
            this.lblCompCode.Text = "Реестровый номер АИС";
            this.lblCompCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblGovLink
            // 
            this.lblGovLink.Location = new System.Drawing.Point(3, 7);
            this.lblGovLink.Name = "lblGovLink";
            this.lblGovLink.Size = new System.Drawing.Size(101, 16);
            this.lblGovLink.TabIndex = 0;
            this.lblGovLink.Text = "Cсылка на ЭТП:";
            // 
            // tbGovLink
            // 
            this.tbGovLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbGovLink.BackColor = System.Drawing.SystemColors.Window;
            this.tbGovLink.Location = new System.Drawing.Point(95, 4);
            this.tbGovLink.Name = "tbGovLink";
            this.tbGovLink.Size = new System.Drawing.Size(326, 20);
            this.tbGovLink.TabIndex = 5;
            // 
            // toolBoxPanel
            // 
            this.toolBoxPanel.Controls.Add(this.saveChangesButton);
            this.toolBoxPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolBoxPanel.Location = new System.Drawing.Point(3, 746);
            this.toolBoxPanel.Name = "toolBoxPanel";
            this.toolBoxPanel.Size = new System.Drawing.Size(886, 34);
            this.toolBoxPanel.TabIndex = 0;
            // 
            // measureUnitComboBox
            // 
            this.measureUnitComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.measureUnitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.measureUnitComboBox.Location = new System.Drawing.Point(168, 319);
            this.measureUnitComboBox.Name = "measureUnitComboBox";
            this.measureUnitComboBox.Size = new System.Drawing.Size(235, 21);
            this.measureUnitComboBox.TabIndex = 14;
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(30, 312);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(136, 33);
            this.label23.TabIndex = 0;
            this.label23.Text = "Размерность предложения";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // competitionWWWPanel
            // 
            this.competitionWWWPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.competitionWWWPanel.Controls.Add(this.tbGovLink);
            this.competitionWWWPanel.Controls.Add(this.lblGovLink);
            this.competitionWWWPanel.Location = new System.Drawing.Point(455, 103);
            this.competitionWWWPanel.Name = "competitionWWWPanel";
            this.competitionWWWPanel.Size = new System.Drawing.Size(426, 27);
            this.competitionWWWPanel.TabIndex = 6;
            // 
            // onlineTradeGroupBox
            // 
            this.onlineTradeGroupBox.Controls.Add(this.autoBreaksCheckBox);
            this.onlineTradeGroupBox.Controls.Add(this.autoBreaksGroupBox);
            this.onlineTradeGroupBox.Controls.Add(this.hideLotsSumsCheckBox);
            this.onlineTradeGroupBox.Controls.Add(this.breaksGroupBox);
            this.onlineTradeGroupBox.Controls.Add(this.checkBoxToSale);
            this.onlineTradeGroupBox.Controls.Add(this.limitTradeBySiteCheckBox);
            this.onlineTradeGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.onlineTradeGroupBox.Location = new System.Drawing.Point(3, 432);
            this.onlineTradeGroupBox.Name = "onlineTradeGroupBox";
            this.onlineTradeGroupBox.Size = new System.Drawing.Size(886, 237);
            this.onlineTradeGroupBox.TabIndex = 0;
            this.onlineTradeGroupBox.TabStop = false;
            this.onlineTradeGroupBox.Text = "Аукцион в электронной форме";
            // 
            // autoBreaksCheckBox
            // 
            this.autoBreaksCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.autoBreaksCheckBox.Location = new System.Drawing.Point(603, 121);
            this.autoBreaksCheckBox.Name = "autoBreaksCheckBox";
            this.autoBreaksCheckBox.Size = new System.Drawing.Size(168, 24);
            this.autoBreaksCheckBox.TabIndex = 24;
            this.autoBreaksCheckBox.Text = "Автоматические перерывы";
            this.autoBreaksCheckBox.CheckedChanged += new System.EventHandler(this.autoBreaksCheckBox_CheckedChanged);
            // 
            // autoBreaksGroupBox
            // 
            this.autoBreaksGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.autoBreaksGroupBox.Controls.Add(this.abStartMinutesUpDown);
            this.autoBreaksGroupBox.Controls.Add(this.abFinishMinutesUpDown);
            this.autoBreaksGroupBox.Controls.Add(this.label8);
            this.autoBreaksGroupBox.Controls.Add(this.autoBreakFinishLabel);
            this.autoBreaksGroupBox.Controls.Add(this.label10);
            this.autoBreaksGroupBox.Controls.Add(this.label7);
            this.autoBreaksGroupBox.Controls.Add(this.autoBreakStartLabel);
            this.autoBreaksGroupBox.Controls.Add(this.label9);
            this.autoBreaksGroupBox.Controls.Add(this.abFinishHourUpDown);
            this.autoBreaksGroupBox.Controls.Add(this.abStartHourUpDown);
            this.autoBreaksGroupBox.Controls.Add(this.keepHolidaysCheckBox);
            this.autoBreaksGroupBox.Enabled = false;
            this.autoBreaksGroupBox.Location = new System.Drawing.Point(595, 129);
            this.autoBreaksGroupBox.Name = "autoBreaksGroupBox";
            this.autoBreaksGroupBox.Size = new System.Drawing.Size(280, 96);
            this.autoBreaksGroupBox.TabIndex = 0;
            this.autoBreaksGroupBox.TabStop = false;
            // 
            // abStartMinutesUpDown
            // 
            this.abStartMinutesUpDown.Location = new System.Drawing.Point(192, 40);
            this.abStartMinutesUpDown.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.abStartMinutesUpDown.Name = "abStartMinutesUpDown";
            this.abStartMinutesUpDown.Size = new System.Drawing.Size(40, 20);
            this.abStartMinutesUpDown.TabIndex = 27;
            // 
            // abFinishMinutesUpDown
            // 
            this.abFinishMinutesUpDown.Location = new System.Drawing.Point(192, 64);
            this.abFinishMinutesUpDown.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.abFinishMinutesUpDown.Name = "abFinishMinutesUpDown";
            this.abFinishMinutesUpDown.Size = new System.Drawing.Size(40, 20);
            this.abFinishMinutesUpDown.TabIndex = 29;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(232, 64);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(32, 16);
            this.label8.TabIndex = 10;
            this.label8.Text = "мин.";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // autoBreakFinishLabel
            // 
            this.autoBreakFinishLabel.Location = new System.Drawing.Point(8, 64);
            this.autoBreakFinishLabel.Name = "autoBreakFinishLabel";
            this.autoBreakFinishLabel.Size = new System.Drawing.Size(128, 24);
            this.autoBreakFinishLabel.TabIndex = 6;
            this.autoBreakFinishLabel.Text = "Окончание перерыва:";
            this.autoBreakFinishLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(176, 40);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(16, 16);
            this.label10.TabIndex = 3;
            this.label10.Text = "ч.";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(176, 64);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(16, 16);
            this.label7.TabIndex = 8;
            this.label7.Text = "ч.";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // autoBreakStartLabel
            // 
            this.autoBreakStartLabel.Location = new System.Drawing.Point(8, 40);
            this.autoBreakStartLabel.Name = "autoBreakStartLabel";
            this.autoBreakStartLabel.Size = new System.Drawing.Size(128, 16);
            this.autoBreakStartLabel.TabIndex = 1;
            this.autoBreakStartLabel.Text = "Начало перерыва:";
            this.autoBreakStartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(232, 40);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(32, 16);
            this.label9.TabIndex = 5;
            this.label9.Text = "мин.";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // abFinishHourUpDown
            // 
            this.abFinishHourUpDown.Location = new System.Drawing.Point(136, 64);
            this.abFinishHourUpDown.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.abFinishHourUpDown.Name = "abFinishHourUpDown";
            this.abFinishHourUpDown.Size = new System.Drawing.Size(40, 20);
            this.abFinishHourUpDown.TabIndex = 28;
            // 
            // abStartHourUpDown
            // 
            this.abStartHourUpDown.Location = new System.Drawing.Point(136, 40);
            this.abStartHourUpDown.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.abStartHourUpDown.Name = "abStartHourUpDown";
            this.abStartHourUpDown.Size = new System.Drawing.Size(40, 20);
            this.abStartHourUpDown.TabIndex = 26;
            // 
            // keepHolidaysCheckBox
            // 
            this.keepHolidaysCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.keepHolidaysCheckBox.Location = new System.Drawing.Point(16, 16);
            this.keepHolidaysCheckBox.Name = "keepHolidaysCheckBox";
            this.keepHolidaysCheckBox.Size = new System.Drawing.Size(168, 24);
            this.keepHolidaysCheckBox.TabIndex = 25;
            this.keepHolidaysCheckBox.Text = "Учитывать выходные дни";
            // 
            // hideLotsSumsCheckBox
            // 
            this.hideLotsSumsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.hideLotsSumsCheckBox.Location = new System.Drawing.Point(603, 81);
            this.hideLotsSumsCheckBox.Name = "hideLotsSumsCheckBox";
            this.hideLotsSumsCheckBox.Size = new System.Drawing.Size(264, 32);
            this.hideLotsSumsCheckBox.TabIndex = 23;
            this.hideLotsSumsCheckBox.Text = "Запретить регистрацию на аукцион после начала процедуры";
            // 
            // breaksGroupBox
            // 
            this.breaksGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.breaksGroupBox.Location = new System.Drawing.Point(6, 19);
            this.breaksGroupBox.Name = "breaksGroupBox";
            this.breaksGroupBox.Size = new System.Drawing.Size(581, 206);
            this.breaksGroupBox.TabIndex = 0;
            this.breaksGroupBox.TabStop = false;
            this.breaksGroupBox.Text = "Текущие перерывы";
            // 
            // checkBoxToSale
            // 
            this.checkBoxToSale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxToSale.Location = new System.Drawing.Point(603, 17);
            this.checkBoxToSale.Name = "checkBoxToSale";
            this.checkBoxToSale.Size = new System.Drawing.Size(264, 24);
            this.checkBoxToSale.TabIndex = 21;
            this.checkBoxToSale.Text = "Аукцион на продажу";
            // 
            // limitTradeBySiteCheckBox
            // 
            this.limitTradeBySiteCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.limitTradeBySiteCheckBox.Location = new System.Drawing.Point(603, 49);
            this.limitTradeBySiteCheckBox.Name = "limitTradeBySiteCheckBox";
            this.limitTradeBySiteCheckBox.Size = new System.Drawing.Size(264, 24);
            this.limitTradeBySiteCheckBox.TabIndex = 22;
            this.limitTradeBySiteCheckBox.Text = "Аукцион проводится на сайте";
            // 
            // tradePlatformLabel
            // 
            this.tradePlatformLabel.Location = new System.Drawing.Point(11, 16);
            this.tradePlatformLabel.Name = "tradePlatformLabel";
            this.tradePlatformLabel.Size = new System.Drawing.Size(141, 46);
            this.tradePlatformLabel.TabIndex = 0;
            this.tradePlatformLabel.Text = "Площадка для проведения электронного аукциона";
            this.tradePlatformLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tradePlatformComboBox
            // 
            this.tradePlatformComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tradePlatformComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.tradePlatformComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tradePlatformComboBox.Location = new System.Drawing.Point(168, 30);
            this.tradePlatformComboBox.Name = "tradePlatformComboBox";
            this.tradePlatformComboBox.Size = new System.Drawing.Size(467, 21);
            this.tradePlatformComboBox.TabIndex = 30;
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(457, 317);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(50, 23);
            this.label24.TabIndex = 0;
            this.label24.Text = "Группа";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // preferenceComboBox
            // 
            this.preferenceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preferenceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.preferenceComboBox.Location = new System.Drawing.Point(513, 288);
            this.preferenceComboBox.Name = "preferenceComboBox";
            this.preferenceComboBox.Size = new System.Drawing.Size(368, 21);
            this.preferenceComboBox.TabIndex = 13;
            // 
            // lPreference
            // 
            this.lPreference.Location = new System.Drawing.Point(444, 286);
            this.lPreference.Name = "lPreference";
            this.lPreference.Size = new System.Drawing.Size(63, 23);
            this.lPreference.TabIndex = 0;
            this.lPreference.Text = "Закупка у";
            this.lPreference.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lotClosePeriodPanel
            // 
            this.lotClosePeriodPanel.Controls.Add(this.label26);
            this.lotClosePeriodPanel.Controls.Add(this.lotClosePeriodNumericUpDown);
            this.lotClosePeriodPanel.Controls.Add(this.label25);
            this.lotClosePeriodPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lotClosePeriodPanel.Location = new System.Drawing.Point(3, 389);
            this.lotClosePeriodPanel.Name = "lotClosePeriodPanel";
            this.lotClosePeriodPanel.Size = new System.Drawing.Size(886, 37);
            this.lotClosePeriodPanel.TabIndex = 0;
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(406, 9);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(72, 16);
            this.label26.TabIndex = 2;
            this.label26.Text = "(в минутах)";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lotClosePeriodNumericUpDown
            // 
            this.lotClosePeriodNumericUpDown.Location = new System.Drawing.Point(168, 8);
            this.lotClosePeriodNumericUpDown.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.lotClosePeriodNumericUpDown.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.lotClosePeriodNumericUpDown.Name = "lotClosePeriodNumericUpDown";
            this.lotClosePeriodNumericUpDown.Size = new System.Drawing.Size(235, 20);
            this.lotClosePeriodNumericUpDown.TabIndex = 19;
            this.lotClosePeriodNumericUpDown.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(16, 8);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(136, 16);
            this.label25.TabIndex = 0;
            this.label25.Text = "Время до закрытия лота";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // municipalTypeLabel
            // 
            this.municipalTypeLabel.Location = new System.Drawing.Point(409, 344);
            this.municipalTypeLabel.Name = "municipalTypeLabel";
            this.municipalTypeLabel.Size = new System.Drawing.Size(98, 25);
            this.municipalTypeLabel.TabIndex = 25;
            this.municipalTypeLabel.Text = "Вид размещения";
            this.municipalTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // onlineAuction31GroupBox
            // 
            this.onlineAuction31GroupBox.Controls.Add(this.offersCountNumeric);
            this.onlineAuction31GroupBox.Controls.Add(this.label6);
            this.onlineAuction31GroupBox.Controls.Add(this.tradePlatformLabel);
            this.onlineAuction31GroupBox.Controls.Add(this.tradePlatformComboBox);
            this.onlineAuction31GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.onlineAuction31GroupBox.Location = new System.Drawing.Point(3, 675);
            this.onlineAuction31GroupBox.Name = "onlineAuction31GroupBox";
            this.onlineAuction31GroupBox.Size = new System.Drawing.Size(886, 65);
            this.onlineAuction31GroupBox.TabIndex = 0;
            this.onlineAuction31GroupBox.TabStop = false;
            this.onlineAuction31GroupBox.Text = "Аукцион в электронной форме по главе 3.1";
            // 
            // offersCountNumeric
            // 
            this.offersCountNumeric.Location = new System.Drawing.Point(775, 30);
            this.offersCountNumeric.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.offersCountNumeric.Name = "offersCountNumeric";
            this.offersCountNumeric.Size = new System.Drawing.Size(102, 20);
            this.offersCountNumeric.TabIndex = 31;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(668, 25);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 26);
            this.label6.TabIndex = 3;
            this.label6.Text = "Количество поданных заявок";
            // 
            // commonPanel
            // 
            this.commonPanel.Controls.Add(this.ruPreferenceCheckBox);
            this.commonPanel.Controls.Add(this.authorizedAgencyPanel);
            this.commonPanel.Controls.Add(this.competitionGroupTextBox);
            this.commonPanel.Controls.Add(this.SelectGroupbutton);
            this.commonPanel.Controls.Add(this.oosCompetitionTypeComboBox);
            this.commonPanel.Controls.Add(this.oosCompTypeLabel);
            this.commonPanel.Controls.Add(this.reestrNumberETPTextBox);
            this.commonPanel.Controls.Add(this.reestrNumberETPLabel);
            this.commonPanel.Controls.Add(this.reestrNumberOSTextBox);
            this.commonPanel.Controls.Add(this.reestrNumberOSLabel);
            this.commonPanel.Controls.Add(this.panel1);
            this.commonPanel.Controls.Add(this.cbCloseOpen);
            this.commonPanel.Controls.Add(this.label4);
            this.commonPanel.Controls.Add(this.municipalTypeComboBox);
            this.commonPanel.Controls.Add(this.preferenceComboBox);
            this.commonPanel.Controls.Add(this.municipalTypeLabel);
            this.commonPanel.Controls.Add(this.competitionWWWPanel);
            this.commonPanel.Controls.Add(this.lblCompCode);
            this.commonPanel.Controls.Add(this.label1);
            this.commonPanel.Controls.Add(this.lPreference);
            this.commonPanel.Controls.Add(this.label24);
            this.commonPanel.Controls.Add(this.label2);
            this.commonPanel.Controls.Add(this.label23);
            this.commonPanel.Controls.Add(this.measureUnitComboBox);
            this.commonPanel.Controls.Add(this.tbComp_Name);
            this.commonPanel.Controls.Add(this.tbFull_Name);
            this.commonPanel.Controls.Add(this.cbUser_Name);
            this.commonPanel.Controls.Add(this.uC_MaskEditor);
            this.commonPanel.Controls.Add(this.label5);
            this.commonPanel.Controls.Add(this.label3);
            this.commonPanel.Controls.Add(this.competitionTypeComboBox);
            this.commonPanel.Controls.Add(this.deliveryWorksComboBox);
            this.commonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commonPanel.Location = new System.Drawing.Point(3, 3);
            this.commonPanel.Name = "commonPanel";
            this.commonPanel.Size = new System.Drawing.Size(886, 380);
            this.commonPanel.TabIndex = 0;
            // 
            // authorizedAgencyPanel
            // 
            this.authorizedAgencyPanel.Controls.Add(this.authorizedAgencyComboBox);
            this.authorizedAgencyPanel.Controls.Add(this.authorizedAgencyLabel);
            this.authorizedAgencyPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.authorizedAgencyPanel.Location = new System.Drawing.Point(0, 0);
            this.authorizedAgencyPanel.Name = "authorizedAgencyPanel";
            this.authorizedAgencyPanel.Size = new System.Drawing.Size(886, 32);
            this.authorizedAgencyPanel.TabIndex = 0;
            // 
            // authorizedAgencyComboBox
            // 
            this.authorizedAgencyComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.authorizedAgencyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.authorizedAgencyComboBox.FormattingEnabled = true;
            this.authorizedAgencyComboBox.Location = new System.Drawing.Point(168, 5);
            this.authorizedAgencyComboBox.Name = "authorizedAgencyComboBox";
            this.authorizedAgencyComboBox.Size = new System.Drawing.Size(713, 21);
            this.authorizedAgencyComboBox.TabIndex = 0;
            // 
            // authorizedAgencyLabel
            // 
            this.authorizedAgencyLabel.AutoSize = true;
            this.authorizedAgencyLabel.Location = new System.Drawing.Point(58, 8);
            this.authorizedAgencyLabel.Name = "authorizedAgencyLabel";
            this.authorizedAgencyLabel.Size = new System.Drawing.Size(108, 13);
            this.authorizedAgencyLabel.TabIndex = 0;
            this.authorizedAgencyLabel.Text = "Размещение через:";
            // 
            // ruPreferenceCheckBox
            // 
            this.ruPreferenceCheckBox.AutoSize = true;
            this.ruPreferenceCheckBox.Location = new System.Drawing.Point(514, 258);
            this.ruPreferenceCheckBox.Name = "ruPreferenceCheckBox";
            this.ruPreferenceCheckBox.Size = new System.Drawing.Size(292, 17);
            this.ruPreferenceCheckBox.TabIndex = 28;
            this.ruPreferenceCheckBox.Text = "Преференция товарам российского происхождения";
            this.ruPreferenceCheckBox.UseVisualStyleBackColor = true;
            // 
            // competitionGroupTextBox
            // 
            this.competitionGroupTextBox.Location = new System.Drawing.Point(513, 319);
            this.competitionGroupTextBox.Name = "competitionGroupTextBox";
            this.competitionGroupTextBox.ReadOnly = true;
            this.competitionGroupTextBox.Size = new System.Drawing.Size(335, 20);
            this.competitionGroupTextBox.TabIndex = 15;
            // 
            // SelectGroupbutton
            // 
            this.SelectGroupbutton.Location = new System.Drawing.Point(854, 318);
            this.SelectGroupbutton.Name = "SelectGroupbutton";
            this.SelectGroupbutton.Size = new System.Drawing.Size(27, 21);
            this.SelectGroupbutton.TabIndex = 16;
            this.SelectGroupbutton.Text = "...";
            this.SelectGroupbutton.UseVisualStyleBackColor = true;
            this.SelectGroupbutton.Click += new System.EventHandler(this.SelectGroupbutton_Click);
            // 
            // oosCompetitionTypeComboBox
            // 
            this.oosCompetitionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.oosCompetitionTypeComboBox.Location = new System.Drawing.Point(168, 255);
            this.oosCompetitionTypeComboBox.Name = "oosCompetitionTypeComboBox";
            this.oosCompetitionTypeComboBox.Size = new System.Drawing.Size(339, 21);
            this.oosCompetitionTypeComboBox.TabIndex = 11;
            // 
            // oosCompTypeLabel
            // 
            this.oosCompTypeLabel.AutoSize = true;
            this.oosCompTypeLabel.Location = new System.Drawing.Point(54, 258);
            this.oosCompTypeLabel.Name = "oosCompTypeLabel";
            this.oosCompTypeLabel.Size = new System.Drawing.Size(112, 13);
            this.oosCompTypeLabel.TabIndex = 27;
            this.oosCompTypeLabel.Text = "Подтип размещения";
            // 
            // reestrNumberETPTextBox
            // 
            this.reestrNumberETPTextBox.Location = new System.Drawing.Point(168, 106);
            this.reestrNumberETPTextBox.Name = "reestrNumberETPTextBox";
            this.reestrNumberETPTextBox.Size = new System.Drawing.Size(253, 20);
            this.reestrNumberETPTextBox.TabIndex = 5;
            // 
            // reestrNumberETPLabel
            // 
            this.reestrNumberETPLabel.Location = new System.Drawing.Point(16, 98);
            this.reestrNumberETPLabel.Name = "reestrNumberETPLabel";
            this.reestrNumberETPLabel.Size = new System.Drawing.Size(150, 28);
            this.reestrNumberETPLabel.TabIndex = 5;
            this.reestrNumberETPLabel.Text = "Реестровый номер на ЭТП";
            this.reestrNumberETPLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // reestrNumberOSTextBox
            // 
            this.reestrNumberOSTextBox.Location = new System.Drawing.Point(168, 74);
            this.reestrNumberOSTextBox.Name = "reestrNumberOSTextBox";
            this.reestrNumberOSTextBox.Size = new System.Drawing.Size(253, 20);
            this.reestrNumberOSTextBox.TabIndex = 3;
            // 
            // reestrNumberOSLabel
            // 
            this.reestrNumberOSLabel.Location = new System.Drawing.Point(16, 69);
            this.reestrNumberOSLabel.Name = "reestrNumberOSLabel";
            this.reestrNumberOSLabel.Size = new System.Drawing.Size(150, 28);
            this.reestrNumberOSLabel.TabIndex = 2;
            this.reestrNumberOSLabel.Text = "Реестровый номер на ОС";
            this.reestrNumberOSLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.urlOSTextBox);
            this.panel1.Controls.Add(this.osLabel);
            this.panel1.Location = new System.Drawing.Point(455, 68);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(426, 29);
            this.panel1.TabIndex = 4;
            // 
            // urlOSTextBox
            // 
            this.urlOSTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.urlOSTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.urlOSTextBox.Location = new System.Drawing.Point(95, 4);
            this.urlOSTextBox.Name = "urlOSTextBox";
            this.urlOSTextBox.Size = new System.Drawing.Size(326, 20);
            this.urlOSTextBox.TabIndex = 4;
            // 
            // osLabel
            // 
            this.osLabel.Location = new System.Drawing.Point(3, 7);
            this.osLabel.Name = "osLabel";
            this.osLabel.Size = new System.Drawing.Size(87, 16);
            this.osLabel.TabIndex = 0;
            this.osLabel.Text = "Cсылка на ОС:";
            // 
            // municipalTypeComboBox
            // 
            this.municipalTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.municipalTypeComboBox.FormattingEnabled = true;
            this.municipalTypeComboBox.Location = new System.Drawing.Point(513, 347);
            this.municipalTypeComboBox.Name = "municipalTypeComboBox";
            this.municipalTypeComboBox.Size = new System.Drawing.Size(368, 21);
            this.municipalTypeComboBox.TabIndex = 18;
            // 
            // uC_MaskEditor
            // 
            this.uC_MaskEditor.AutoSize = true;
            this.uC_MaskEditor.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.uC_MaskEditor.Location = new System.Drawing.Point(168, 38);
            this.uC_MaskEditor.Mask = "";
            this.uC_MaskEditor.Name = "uC_MaskEditor";
            this.uC_MaskEditor.ReadOnly = false;
            this.uC_MaskEditor.Separates = "./";
            this.uC_MaskEditor.Size = new System.Drawing.Size(304, 28);
            this.uC_MaskEditor.TabIndex = 2;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.toolBoxPanel, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.onlineAuction31GroupBox, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.lotClosePeriodPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.commonPanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.onlineTradeGroupBox, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(892, 783);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // CompetitionParametersEditorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(892, 783);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "CompetitionParametersEditorForm";
            this.Text = "Параметры торгов";
            this.Load += new System.EventHandler(this.CompParamEdit_Load);
            this.toolBoxPanel.ResumeLayout(false);
            this.competitionWWWPanel.ResumeLayout(false);
            this.competitionWWWPanel.PerformLayout();
            this.onlineTradeGroupBox.ResumeLayout(false);
            this.autoBreaksGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.abStartMinutesUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.abFinishMinutesUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.abFinishHourUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.abStartHourUpDown)).EndInit();
            this.lotClosePeriodPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lotClosePeriodNumericUpDown)).EndInit();
            this.onlineAuction31GroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.offersCountNumeric)).EndInit();
            this.commonPanel.ResumeLayout(false);
            this.commonPanel.PerformLayout();
            this.authorizedAgencyPanel.ResumeLayout(false);
            this.authorizedAgencyPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private IContainer components;

        private TextBox tbComp_Name;
        private Label label1;
        private Label label2;
        private TextBox tbFull_Name;
        private Label label3;
        private Label label4;
        private Label label5;
        private ComboBox cbCloseOpen;
        private ComboBox cbUser_Name;
        private ComboBox deliveryWorksComboBox;
        private TextBox tbGovLink;
        private Label lblGovLink;
        private Label lblCompCode;
        private Button saveChangesButton;
        /// <summary>
        /// Holds the registry number. LoadData sets its Mask and Separates from ReesterNumberMask
        /// and its text from ReesterNumber.
        /// </summary>
        private Velvotra.Common.UC_MaskEditor uC_MaskEditor;
        private Panel toolBoxPanel;
        private ComboBox measureUnitComboBox;
        private Label label23;
        private Panel competitionWWWPanel;
        private ComboBox competitionTypeComboBox;
        private GroupBox onlineTradeGroupBox;
        private Label label24;
        private ComboBox preferenceComboBox;
        private Label lPreference;
        private CheckBox checkBoxToSale;
        private CheckBox limitTradeBySiteCheckBox;
        private Label label25;
        private NumericUpDown lotClosePeriodNumericUpDown;
        private Label label26;
        private GroupBox breaksGroupBox;
        private CheckBox hideLotsSumsCheckBox;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private GroupBox autoBreaksGroupBox;
        private CheckBox autoBreaksCheckBox;
        private Label autoBreakStartLabel;
        private NumericUpDown abStartMinutesUpDown;
        private NumericUpDown abStartHourUpDown;
        private CheckBox keepHolidaysCheckBox;
        private NumericUpDown abFinishMinutesUpDown;
        private NumericUpDown abFinishHourUpDown;
        private Label autoBreakFinishLabel;
        private Label municipalTypeLabel;
        private Label tradePlatformLabel;
        private ComboBox tradePlatformComboBox;
        private GroupBox onlineAuction31GroupBox;
        public Panel commonPanel;
        private TableLayoutPanel tableLayoutPanel;
        private ComboBox municipalTypeComboBox;
        private Panel panel1;
        private TextBox urlOSTextBox;
        private Label osLabel;
        private TextBox reestrNumberETPTextBox;
        private Label reestrNumberETPLabel;
        private TextBox reestrNumberOSTextBox;
        private Label reestrNumberOSLabel;
        /// <summary>
        /// When its DataSource is null, SaveData leaves the stored PlacingWay_Id unchanged.
        /// </summary>
        private ComboBox oosCompetitionTypeComboBox;
        private Label oosCompTypeLabel;
        private Panel lotClosePeriodPanel;
        private Label label6;
        private NumericUpDown offersCountNumeric;
        private Button SelectGroupbutton;
        /// <summary>
        /// Read-only in the designer. It is filled from the group table on load or from the group
        /// dialog.
        /// </summary>
        private TextBox competitionGroupTextBox;
        private Panel authorizedAgencyPanel;
        /// <summary>
        /// Bound to the AuthorizedAgencies table. It is shown only when that table has more than
        /// one row.
        /// </summary>
        private ComboBox authorizedAgencyComboBox;
        private Label authorizedAgencyLabel;
        private CheckBox ruPreferenceCheckBox;

        /// <summary>
        /// Opens the group directory in selection mode. On OK with a chosen row, it replaces
        /// _orderGroup and the shown group name. Cancelling or choosing no row keeps the current
        /// group.
        /// </summary>
        private void SelectGroupbutton_Click(Object sender, EventArgs e)
        {
            using (CompetitionGroupDirForm form = new CompetitionGroupDirForm(true))
            {
                form.SelectMode = true;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // A null selection leaves both the group id and its text box as they were.
                    DataRow row = form.SelectedGroup;
                    if (row != null)
                    {
                        // The group id and name come from the chosen row, and the id is what
                        // SaveData requires.
                        _orderGroup = (int)row["Competition_Group_Id"];
                        // Only the displayed name is set here. The new id is written to the row on
                        // the next save.
                        this.competitionGroupTextBox.Text = row["Group_Name"].ToString();
                    }
                }
            }
        }
    }
}
