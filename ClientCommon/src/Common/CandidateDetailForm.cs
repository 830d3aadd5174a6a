/*
 * Shows and edits one participant card, loaded from the server by its id into a typed dataset
 * whose single Candidate row is shared by three panels: one for a natural person, one for a legal
 * entity and one for a sole proprietor. The type combo box decides which panel is visible.
 * Switching types first copies the old panel's values into the shared row, then loads the new
 * panel from it. Saving reads the visible panel and the bottom controls back into the row, checks
 * the INN and the accreditation dates, sends only the dataset's changes to the server and reloads
 * the card. Closing asks whether to save when the data really changed, and side buttons open
 * certificates, activities, history, a printed report and register-number generation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Velvotra.Security;
using Velvotra.DataSets;
using Velvotra.Controls;
using Velvotra.Messages.Entities;
using System.Linq;

namespace Velvotra.Common
{
    /// <summary>
    /// Карточка участника
    /// </summary>
    public class CandidateDetailForm : Form
    {

        #region "Private Fields"

        /// <summary>
        /// Код соискателя
        /// </summary>
        int _candidate;

        /// <summary>
        /// Признак "Только для просмотра"
        /// </summary>
        bool _readOnly;

        /// <summary>
        /// Датасет
        /// </summary>
        CandidateDetailDS candidateDetailDS;

        /// <summary>
        /// Строка "Карточки соискателя"
        /// </summary>
        CandidateDetailDS.CandidateRow _candidateRow;

        /// <summary>
        /// Тип - Физическое лицо
        /// </summary>
        FaceType _physicalFaceType;

        /// <summary>
        /// Тип - Юридическое лицо
        /// </summary>
        FaceType _legalFaceType;

        /// <summary>
        /// Тип - Индивидуалный предприниматель
        /// </summary>
        FaceType _busynessmanFaceType;
                  
        /// <summary>
        /// Подсказки
        /// </summary>
        private ToolTip toolTip; 
   
        /// <summary>
        /// Контейнер компонентов
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion "Private Fields"

        #region Windows Form Designer generated code

        /// <summary>
        /// Item shown in the type combo box: ToString supplies the visible caption, and Value is
        /// the code written to and read from the row's FaceType column.
        /// </summary>
        private class FaceType
        {
            public FaceType(string displayName, int value)
            {
                _displayName = displayName;
                _value = value;
            }

            /// <summary>
            /// Code stored in FaceType; the public constructor uses 2 for a natural person, 1 for a
            /// legal entity and 0 for a sole proprietor, and the switches in ReadDataFromForm and
            /// UpdateVisibleControl match on these same numbers.
            /// </summary>
            public int Value { get { return _value; } }

            /// <summary>
            /// The combo box calls ToString to draw each item, so this caption is what the user
            /// sees.
            /// </summary>
            public override string ToString()
            {
                return _displayName;
            }

            private string _displayName;

            private int _value;
        }
        
        private Label label38;
        private ComboBox faceComboBox;
        private Button saveChangesButton;
        private Panel pSystemData;
        private CheckBox cbVisible;

        /// <summary>
        /// The three type panels share one location and all start hidden in the designer;
        /// UpdateVisibleControl shows the one matching the selected type.
        /// </summary>
        private CandidateDetailUserControl2 candidateDetailUserControl21;
        private CandidateDetailUserControl3 candidateDetailUserControl31;
        private Label label1;
        private Label lastModification;
        private Button historyButton;
        private Button candidateProfileButton;
        private Button certificatesDirectoryButton;        
        private Label label2;
        private GroupBox accreditationGroupBox;
        private Panel actualPanel;
        private NullableDatePicker accreditationEndDatePicker;
        private NullableDatePicker accreditationFinishDatePicker;
        private CheckBox accreditationCheckBox;
        private NullableDatePicker accreditationStartDatePicker;
        private Button printButton;
        private CandidateDetailUserControl candidateDetailUserControl1;

        /// <summary>
        /// Builds the controls only, with no candidate loaded; the public constructor chains to it
        /// before touching any control.
        /// </summary>
        protected CandidateDetailForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }


        /// <summary>
        /// Order matters here: the three type items must be in the combo box before RefreshData,
        /// because FillForm selects one of these same instances to pick the visible panel.
        /// </summary>
        public CandidateDetailForm(int candidate) : this()
        {
            _candidate = candidate;

            _physicalFaceType = new FaceType("Физическое лицо", 2);
            _legalFaceType = new FaceType("Юридическое лицо", 1);
            _busynessmanFaceType = new FaceType("Индивидуальный предприниматель", 0);

            faceComboBox.Items.Add(_physicalFaceType);
            faceComboBox.Items.Add(_legalFaceType);
            faceComboBox.Items.Add(_busynessmanFaceType);
            // DropDownList limits the choice to the three items, so SelectedItem is either one of
            // these FaceType objects or null.
            faceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            // Permission-dependent controls are hidden here once; ReadDataFromForm checks
            // SetVisible again before writing, so a hidden checkbox cannot change the row.
            cbVisible.Visible = PermissionSet.LocalPermissions["Candidate", "SetVisible"];
            
            // Проверяем, если прав на внесения изменения об аккредитвации, то скрываем форму аккредитации
            accreditationCheckBox.Visible = PermissionSet.LocalPermissions["Candidate", "SetAccreditaion"];
            accreditationGroupBox.Visible = PermissionSet.LocalPermissions["Candidate", "SetAccreditaion"];

            certificatesDirectoryButton.Visible = PermissionSet.LocalPermissions["Candidate", "ViewCertificates"];
            // Loads the card from the server at once, so constructing the form already makes a
            // server call and throws if the candidate is not in the returned data.
            RefreshData();
        }

        /// <summary>
        /// <see cref="Control.Dispose"/>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal is the designer container released; the base class handles
            // the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Признак "Только для просмотра"
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            // Locks or unlocks the save button, the type selector and all three panels together;
            // SaveChanges and the closing handler also check the flag, so a read-only form never
            // sends data.
            set
            {
                _readOnly = value;
                saveChangesButton.Enabled = !_readOnly;
                faceComboBox.Enabled = !_readOnly;

                candidateDetailUserControl1.ReadOnly = _readOnly;

                candidateDetailUserControl21.ReadOnly = _readOnly;
                candidateDetailUserControl31.ReadOnly = _readOnly;

               
            }
        }

        #endregion

        #region "Private Members"


        /// <summary>
        /// Заполнение формы
        /// </summary>
        private void FillForm()
        {
            // The title uses FullName and falls back to Candidate_Name when FullName is null.
            Text = string.Format("Карточка участника: {0}", 
                _candidateRow.IsNull("FullName") ? (String)_candidateRow["Candidate_Name"] : 
                    (String)_candidateRow["FullName"]);

            DataTable webDocJournalTable = candidateDetailDS.Tables["WebDocJournal"];
                   
            // The last row in table order is taken as the latest change; with no journal rows the
            // label is cleared.
            if (webDocJournalTable.Rows.Count > 0)
            {
                DataRow webDocJournalRow = webDocJournalTable.Rows[webDocJournalTable.Rows.Count - 1];
                lastModification.Text = string.Format("Последнее изменение:\n{0} {1}", webDocJournalRow["user"], webDocJournalRow["date"]);
            }
            else
                lastModification.Text = "";

            // A null type selects the legal-entity item; otherwise 1 maps to legal entity, 0 to
            // sole proprietor, and every other value, 2 included, to natural person. Setting
            // SelectedItem can raise SelectedIndexChanged, which also runs UpdateVisibleControl.
            if (_candidateRow.IsNull("FaceType"))
                faceComboBox.SelectedItem = _legalFaceType;
            else
                faceComboBox.SelectedItem = ((int)_candidateRow["FaceType"]) == _legalFaceType.Value ? _legalFaceType :
                    (int)_candidateRow["FaceType"] == _busynessmanFaceType.Value ? _busynessmanFaceType : _physicalFaceType;                

            // Called directly because no SelectedIndexChanged fires when the selection stays the
            // same, yet the shown panel must still match the freshly loaded row.
            UpdateVisibleControl();

            // A null Visible or Accreditation value shows as unchecked; setting
            // accreditationCheckBox.Checked also fires its handler, which enables or disables the
            // date group.
            cbVisible.Checked = !_candidateRow.IsNull("Visible") ? (bool)_candidateRow["Visible"] : false;

        // заполнение аккредитации
            accreditationCheckBox.Checked = !_candidateRow.IsNull("Accreditation") ? (bool)_candidateRow["Accreditation"] : false;
            accreditationStartDatePicker.Value = getDate("AccreditationStartDate");
            accreditationFinishDatePicker.Value = getDate("AccreditationFinishDate");

            #region Раскраска обязательных полей
            // Each parameter is a semicolon-separated list of field names, lowercased before being
            // passed to the matching panel; for example "Inn;Phone" highlights "inn" and "phone".
            // A trailing semicolon yields an empty name, which is passed on as well.
            if (Parameters.Instance.Contains("RequiredFieldsForNaturalPerson"))
            {
                string[] fields = Parameters.Instance.GetValue("RequiredFieldsForNaturalPerson").Split(';');
                foreach (string toHighLight in fields)
                {
                    string fieldName = toHighLight.ToLower();
                    candidateDetailUserControl1.HighlightControl(fieldName);
                }
            }
            if (Parameters.Instance.Contains("RequiredFieldsForLawPerson"))
            {
                string[] fields = Parameters.Instance.GetValue("RequiredFieldsForLawPerson").Split(';');
                foreach (string toHighLight in fields)
                {
                    string fieldName = toHighLight.ToLower();
                    candidateDetailUserControl21.HighlightControl(fieldName);                
                }
            }            
            if (Parameters.Instance.Contains("RequiredFieldsForSoleProprietor"))
            {
                string[] fields = Parameters.Instance.GetValue("RequiredFieldsForSoleProprietor").Split(';');
                foreach (string toHighLight in fields)
                {
                    string fieldName = toHighLight.ToLower();
                    candidateDetailUserControl31.HighlightControl(fieldName);                
                }
            }
            #endregion

            // Параметры отображения
            candidateDetailUserControl21.groupBox4.Visible = Parameters.Instance["ShowCandidateBookkeeper"];
            // The legal-entity and sole-proprietor panels get the same visibility settings for
            // their bookkeeper and worker group boxes; none are set on the natural-person panel.
            candidateDetailUserControl31.groupBox4.Visible = Parameters.Instance["ShowCandidateBookkeeper"];

            candidateDetailUserControl21.groupBox7.Visible = Parameters.Instance["ShowCandidateWorkers"];
            candidateDetailUserControl31.groupBox7.Visible = Parameters.Instance["ShowCandidateWorkers"];

            // Lookup tables are assigned before LoadData so the panel can resolve the row's codes
            // against them. The natural-person panel gets regions, accounts, areas and OKVED only.
            candidateDetailUserControl1.Regions = candidateDetailDS.REG;
            candidateDetailUserControl1.Accounts = candidateDetailDS.CandidateAccount;

            candidateDetailUserControl1.Areas = candidateDetailDS.Tables["Area"];
            candidateDetailUserControl1.Okved = candidateDetailDS.Tables["OKVED"];

            candidateDetailUserControl1.LoadData(_candidateRow);
            candidateDetailUserControl1.CandidateId = string.Format("Идентификатор соискателя: {0}", _candidateRow["Candidate_Id"]);

            // The legal-entity panel also gets licenses, statuses, contact persons and founders.
            candidateDetailUserControl21.Regions = candidateDetailDS.REG;
            candidateDetailUserControl21.Areas = candidateDetailDS.Tables["Area"];
            candidateDetailUserControl21.Okved = candidateDetailDS.Tables["OKVED"];
            candidateDetailUserControl21.Accounts = candidateDetailDS.CandidateAccount;
            candidateDetailUserControl21.Licenses = candidateDetailDS.CandidateLicense;
            candidateDetailUserControl21.Status = candidateDetailDS.Tables["CandidateStatus"];
            candidateDetailUserControl21.ContactPersons = candidateDetailDS.CandidateContactPersons;
            candidateDetailUserControl21.CandidateFounders = candidateDetailDS.CandidateFounders;

            candidateDetailUserControl21.LoadData(_candidateRow);
            candidateDetailUserControl21.CandidateId = string.Format("Идентификатор соискателя: {0}", _candidateRow["Candidate_Id"]);
        
            // The sole-proprietor panel receives the same tables as the legal-entity panel except
            // founders.
            candidateDetailUserControl31.Regions = candidateDetailDS.REG;
            candidateDetailUserControl31.Areas = candidateDetailDS.Tables["Area"];
            candidateDetailUserControl31.Okved = candidateDetailDS.Tables["OKVED"];
            candidateDetailUserControl31.Accounts = candidateDetailDS.CandidateAccount;
            candidateDetailUserControl31.Licenses = candidateDetailDS.CandidateLicense;
            candidateDetailUserControl31.Status = candidateDetailDS.Tables["CandidateStatus"];
            candidateDetailUserControl31.ContactPersons = candidateDetailDS.CandidateContactPersons;

            candidateDetailUserControl31.LoadData(_candidateRow);
            candidateDetailUserControl31.CandidateId = string.Format("Идентификатор соискателя: {0}", _candidateRow["Candidate_Id"]);

            // Unsubscribing before subscribing keeps one handler per panel even though FillForm
            // runs again after every RefreshData; otherwise each save would add another handler
            // and one click would generate several times.
            candidateDetailUserControl1.ReestrNumberGenerate -= candidateDetailUserControl_ReestrNumberGenerate;
            candidateDetailUserControl31.ReestrNumberGenerate -= candidateDetailUserControl_ReestrNumberGenerate;
            candidateDetailUserControl21.ReestrNumberGenerate -= candidateDetailUserControl_ReestrNumberGenerate;
            candidateDetailUserControl1.ReestrNumberGenerate += candidateDetailUserControl_ReestrNumberGenerate;
            candidateDetailUserControl31.ReestrNumberGenerate += candidateDetailUserControl_ReestrNumberGenerate;
            candidateDetailUserControl21.ReestrNumberGenerate += candidateDetailUserControl_ReestrNumberGenerate;
        }


        /// <summary>
        /// Генерация реестрового номера участника
        /// </summary>
        private string GenerateRegisterNumber()
        {
            // The form's values are pushed into the row first so unsaved edits show up as
            // differences between the Original and Current versions.
            ReadDataFromForm();

            bool modified = false;

            // Only a row in the Modified state has an Original version to compare; Added or
            // Unchanged rows are treated as unmodified. Any difference in Region, Area, FaceType
            // or OKBED blocks generation until the card is saved.
            if (_candidateRow.RowState != DataRowState.Modified)
                modified = false;
            else
            {
                modified |= !_candidateRow["Region", DataRowVersion.Original].Equals(_candidateRow["Region", DataRowVersion.Current]);                
                modified |= !_candidateRow["Area", DataRowVersion.Original].Equals(_candidateRow["Area", DataRowVersion.Current]);                
                modified |= !_candidateRow["FaceType", DataRowVersion.Original].Equals(_candidateRow["FaceType", DataRowVersion.Current]);                
                modified |= !_candidateRow["OKBED", DataRowVersion.Original].Equals(_candidateRow["OKBED", DataRowVersion.Current]);                
            }
                

            if (modified)
            {
                MessageBox.Show("Сохраните изменения");
                return null;
            }

            // A null or empty OKBED stops generation with a message; both refusal paths return
            // null, which the event handler treats as "leave the number unchanged".
            if (_candidateRow.IsNull("OKBED") || _candidateRow["OKBED"].Equals(String.Empty)) 
            {
                MessageBox.Show("Вид деятельности не заполнен");
                return null;
            }

            // Only the candidate id is sent; the event handler writes the result into the row but
            // does not save it.
            return ServerProxyCommon.Instance.GenerateCandidateReestrNumber(_candidate);
        }      
        
        /// <summary>
        /// Проверка корректности ИНН
        /// </summary>
        private string SanityCheck()
        {
            // Returns an empty string when the INN is empty or passes ValidateInn, otherwise the
            // error text.
            StringBuilder sb = new StringBuilder();

            string inn = (_candidateRow.IsNull("Inn") ? "" : (string)_candidateRow["Inn"]);
      
            if (inn != string.Empty && !ValidateInn(inn))
            {
                sb.Append("Некорректный ИНН");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Просмотр списка сертификатов, относящихся к данному участнику
        /// </summary>
        private void ViewCandidateCertificatesInfo()
        {
            // A null result or a dataset without a Certificate table shows nothing at all.
            DataSet dataSet = ServerProxyCommon.Instance.GetCandidateCertificatesInfo(_candidate);
            if (dataSet != null)
                if (dataSet.Tables.Contains("Certificate"))
                {
                    DataTable table = dataSet.Tables["Certificate"];

                    // Widths are in pixels; the four columns line up by index with the four
                    // SubItems filled for each row below.
                    GLColumn[] columns = new GLColumn[4];
                    columns[0] = new GLColumn("validFrom", "Действителен с", 115, ContentAlignment.MiddleCenter);
                    columns[1] = new GLColumn("validTo", "Действителен до", 115, ContentAlignment.MiddleCenter);
                    columns[2] = new GLColumn("candidateName", "ФИО лица, получившего ЭЦП", 300, ContentAlignment.MiddleLeft);
                    columns[3] = new GLColumn("candidatePost", "Должность", 200, ContentAlignment.MiddleLeft);

                    GLItem[] items = new GLItem[table.Rows.Count];
                    int index = 0;
                    // Rows are added in table order; ValidFrom and ValidTo are cast straight to
                    // DateTime and shown as day.month.year hour:minute, a null subject name
                    // becomes empty and a null post becomes "(не указана)".
                    foreach (DataRow row in table.Rows)
                    {
                        items[index] = new GLItem();
                        items[index].SubItems[0].Text = ((DateTime)row["ValidFrom"]).ToString("dd.MM.yyyy HH:mm");
                        items[index].SubItems[1].Text = ((DateTime)row["ValidTo"]).ToString("dd.MM.yyyy HH:mm");
                        items[index].SubItems[2].Text = row.IsNull("SubjectCN") ? string.Empty : (string)row["SubjectCN"];
                        items[index].SubItems[3].Text = row.IsNull("SubjectT") ? "(не указана)" : (string)row["SubjectT"];
                        index++;
                    }

                    // The list is shown modally and disposed as soon as it closes.
                    using (ListViewDirectoryForm form = new ListViewDirectoryForm())
                    {
                        form.Columns.AddRange(columns);
                        form.Items.AddRange(items);
                        form.Size = new Size(800, 600);
                        form.Text = "Список сертификатов участника";
                        form.ShowDialog(this);
                    }
                }

        }

        /// <summary>
        /// Считывание значений с формы в строку "Карточки соискателя"
        /// </summary>
        private void ReadDataFromForm()
        {
            // Without the SetVisible permission the row keeps its loaded Visible value.
            if (PermissionSet.LocalPermissions["Candidate", "SetVisible"])
                _candidateRow["Visible"] = cbVisible.Checked;

            _candidateRow["Accreditation"] = accreditationCheckBox.Checked;
            // A cleared date picker is stored as DBNull, which is what SaveChanges tests for the
            // finish date.
            _candidateRow["AccreditationStartDate"] = accreditationStartDatePicker.Value == null? DBNull.Value : (object)accreditationStartDatePicker.Value.Value;
            _candidateRow["AccreditationFinishDate"] = accreditationFinishDatePicker.Value == null? DBNull.Value : (object)accreditationFinishDatePicker.Value.Value;

            // Only the panel for the selected type writes its fields; values typed into a hidden
            // panel reach the row only through UpdateVisibleControl when the type changes. The
            // type code is written after the panel data, so it reflects the current selection.
            if (faceComboBox.SelectedItem != null)
            {
                FaceType faceType = (FaceType)faceComboBox.SelectedItem;

                switch (faceType.Value)
                {
                    // Физического лица
                    case 2:
                        candidateDetailUserControl1.GetData(_candidateRow);
                        break;

                    // Юридического лица
                    case 1:
                        candidateDetailUserControl21.GetData(_candidateRow);
                        // Property is set only when the legal-entity panel holds a value;
                        // otherwise the row keeps what it had.
                        if (!(candidateDetailUserControl21.PropertyValueIsNull()))
                            _candidateRow["Property"] = candidateDetailUserControl21.PropertyValueGetString();
                        break;

                    // Индивидуального предпринимателя
                    case 0:
                        candidateDetailUserControl31.GetData(_candidateRow);
                        break;
                }

                _candidateRow["FaceType"] = faceType.Value;
            }

        }

        /// <summary>
        /// Обновить данные
        /// </summary>
        private void RefreshData()
        {
            // A null dataset from the server leaves the form and row as they were.
            DataSet data = ServerProxyCommon.Instance.GetCard(_candidate);
            if (data != null)
            {
                // Clear then Merge replaces every table's contents, so pending local changes are
                // dropped and _candidateRow has to be looked up again in the new data.
                candidateDetailDS.Clear();
                candidateDetailDS.Merge(data);

                _candidateRow = candidateDetailDS.Candidate.FindByCandidate_Id(_candidate);
                if (_candidateRow == null)
                    throw new ApplicationException("Указанный вами Соискатель содне найден");

                FillForm();
            }
        }


        /// <summary>
        /// Сохранение изменений в БД
        /// </summary>
        private void SaveChanges()
        {
            // The row is refreshed from the form before the checks, so they see what the user
            // typed. The Accreditation cast below works because ReadDataFromForm has just written
            // a boolean into it.
            ReadDataFromForm();

            //Проверка ИНН            
            string inn = (_candidateRow.IsNull("Inn") ? "" : (string)_candidateRow["Inn"]);
            if (inn != string.Empty && !ValidateInn(inn))
            {
                MessageBox.Show(this, "Некорректный ИНН", "Ошибка заполнения", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }            
            // Accreditation switched on needs a finish date; the start date may stay empty.
            if ((bool)_candidateRow["Accreditation"] && _candidateRow.IsNull("AccreditationFinishDate"))
            {
                MessageBox.Show("Заполните дату окончания аккредитации", "Ошибка заполнения", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            // In read-only mode the checks still run but nothing is sent.
            if (!_readOnly)
            {
                // GetChanges returns null when nothing changed, in which case no call is made and
                // no message is shown.
                DataSet ds = candidateDetailDS.GetChanges();
                if (ds != null)
                {
                    string error = ServerProxyCommon.Instance.UpdateCandidateDetails(ds);
                    // Only an empty string counts as success; null or any text is reported as an
                    // error and the changes stay pending, which the closing handler relies on to
                    // keep the window open.
                    if (error == null || error != string.Empty)
                    {
                        MessageBox.Show(this, "Во время сохранения произошла ошибка. " + error, "Сохранение изменений", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    // Accepting clears the pending state; RefreshData then replaces the data with
                    // the server's copy and refills the form.
                    candidateDetailDS.AcceptChanges();

                    RefreshData();

                    MessageBox.Show(this, "Данные сохранены успешно!", "Карточка участника", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Проверка корректности ИНН
        /// </summary>
        /// <returns></returns>
        private bool ValidateInn(string value)
        {
            // The length picks the scheme: 10 digits for a legal entity, 12 for a natural person,
            // 20 characters accepted with no check, and every other length rejected.
            switch (value.Length)
            {
                // Юридическое лицо (10)
                case 10:
                    //Проверка на соответствие маске
                    if (value.Length == 10)
                    {
                        // The first nine digits are multiplied by the weights and summed; sum
                        // minus (sum / 11) * 11 is the remainder modulo 11, and a remainder of 10
                        // becomes 0. For "1000000002" the sum is 1 * 2 = 2, the remainder is 2 and
                        // the tenth digit is 2, so it passes.
                        int sum = 0;
                        int rem = 0;
                        int[] w = new int[] { 2, 4, 10, 3, 5, 9, 4, 6, 8 };
                        int[] n = new int[9];
                        for (int i = 0; i < 9; i++)
                        {
                            // Characters are not checked to be digits: each one contributes its
                            // character code minus 48, which equals its value only for '0' to '9'.
                            n[i] = Convert.ToInt32(value[i]) - 48;
                            sum += n[i] * w[i];
                        }

                        rem = sum / 11;
                        rem *= 11;
                        sum -= rem;
                        if (sum == 10)
                            sum = 0;

                        return sum == Convert.ToInt32(value[9]) - 48;
                    }
                    else
                        return false;

                // Физическое лицо (12)
                case 12:
                    //Проверка на соответствие маске
                    if (value.Length == 12)
                    {
                        int sum = 0;
                        int rem = 0;
                        // Two control digits: the first ten digits weighted by w give the
                        // eleventh, then the first eleven weighted by w2 give the twelfth, each by
                        // the same modulo-11 rule. The trailing zeros keep both arrays twelve long
                        // but are never read, since the loops stop at 10 and 11.
                        int[] w = new int[] { 7, 2, 4, 10, 3, 5, 9, 4, 6, 8, 0, 0 };
                        int[] w2 = new int[] { 3, 7, 2, 4, 10, 3, 5, 9, 4, 6, 8, 0 };
                        int[] n = new int[12];
                        for (int i = 0; i < 10; i++)
                        {
                            n[i] = Convert.ToInt32(value[i]) - 48;
                            sum += n[i] * w[i];
                        }

                        rem = sum / 11;
                        rem *= 11;
                        sum -= rem;
                        if (sum == 10)
                            sum = 0;

                        // The second check runs only if the eleventh digit matches; otherwise the
                        // INN is rejected at once.
                        if ((sum != 10 && Convert.ToInt32(value[10]) - 48 == sum) || (sum == 10 && Convert.ToInt32(value[10]) - 48 == 0))
                        {
                            sum = 0;
                            rem = 0;

                            for (int i = 0; i < 11; i++)
                            {
                                n[i] = Convert.ToInt32(value[i]) - 48;
                                sum += n[i] * w2[i];
                            }

                            rem = sum / 11;
                            rem *= 11;
                            sum -= rem;
                            if (sum == 10)
                                sum = 0;

                            return ((sum != 10 && Convert.ToInt32(value[11]) - 48 == sum) || (sum == 10 && Convert.ToInt32(value[11]) - 48 == 0));
                        }
                        else
                            return false;
                    }
                    else
                        return false;

                // РНН (20)
                case 20:
                    // Twenty-character values return true without any look at their content.
                    return true;

                // Не ИНН
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the row's date column as a nullable value, so DBNull becomes an empty date in
        /// the picker.
        /// </summary>
        private DateTime? getDate(string name)
        {
            if (!_candidateRow.IsNull(name))
                return (DateTime)_candidateRow[name];
            else
                return null;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Runs when the form loads so the visible panel and history controls match the selection
        /// made during construction.
        /// </summary>
        private void CandidateCardForm_Load(object sender, EventArgs e)
        {
            UpdateVisibleControl();
        }

        /// <summary>
        /// The form's values are read into the dataset first; rewriting a field with its old value
        /// is not counted as a change.
        /// </summary>
        private void CandidateDetailForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // In read-only mode the form closes with no prompt, even if values were changed.
            if (!_readOnly)
            {
                ReadDataFromForm();
                if (Velvotra.Client.Common.WPF.Candidates.Wnd_CandidatesDetailWindow.DataSetHasRealyChanges(candidateDetailDS))
                {

                    DialogResult dr = MessageBox.Show(this, "В данные были внесены изменения. Сохранить изменения?", "Карточка участника",
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (dr)
                    {
                        // Сохранение данных
                        case DialogResult.Yes:
                            // After Yes the window stays open if saving left changes pending, for
                            // example after a validation message or a server error, so the user
                            // can correct the data.
                            SaveChanges();
                            e.Cancel = candidateDetailDS.HasChanges();
                            break;

                        // Отказ о закрытия окна
                        case DialogResult.Cancel:
                            e.Cancel = true;
                            break;

                        // Отказ от сохранения данных
                        case DialogResult.No:
                            // No discards every pending change in the dataset, including the
                            // values just read from the form, and lets the window close.
                            candidateDetailDS.RejectChanges();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Lets digits and control keys such as Backspace through and swallows every other key
        /// press.
        /// </summary>
        private void Check_DigitField(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Сохранение изменений
        /// </summary>
        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            SaveChanges();
        }
        /// <summary>
        /// History label and button visibility follow the ShowHistory permission on every call. For
        /// the chosen type, the panel that was visible is hidden and its values copied into the
        /// shared row before the new panel loads from it, so common fields carry over between
        /// types.
        /// </summary>
        private void UpdateVisibleControl()
        {
            lastModification.Visible = historyButton.Visible = PermissionSet.LocalPermissions["Candidate", "ShowHistory"];

            // Nothing happens with no selection; a type value other than 0, 1 or 2 throws.
            if (faceComboBox.SelectedItem != null)
                switch (((FaceType)faceComboBox.SelectedItem).Value)
                {

                    case 2:
                        // Закрываем панельку с данными по для юриков если она была активной
                        // И получаем введенные значения
                        if (candidateDetailUserControl21.Visible)
                        {
                            candidateDetailUserControl21.Visible = false;
                            candidateDetailUserControl21.GetData(_candidateRow);
                        }
                        else if (candidateDetailUserControl31.Visible)
                        {
                            candidateDetailUserControl31.Visible = false;
                            candidateDetailUserControl31.GetData(_candidateRow);
                        }
                                                
                        // LoadData runs even when this panel was already visible, so it is
                        // refilled from the row each time.
                        candidateDetailUserControl1.LoadData(_candidateRow);
                        candidateDetailUserControl1.Visible = true;
                        break;

                    case 1:
                        // Закрываем панельку с данными по для физиков если она была активной
                        // И получаем введенные значения
                        if (candidateDetailUserControl1.Visible)
                        {
                            candidateDetailUserControl1.Visible = false;
                            candidateDetailUserControl1.GetData(_candidateRow);
                        }
                        else if (candidateDetailUserControl31.Visible)
                        {
                            candidateDetailUserControl31.Visible = false;
                            candidateDetailUserControl31.GetData(_candidateRow);
                        }

                        candidateDetailUserControl21.LoadData(_candidateRow);
                        candidateDetailUserControl21.Visible = true;
                        break;

                    case 0:
                        // Закрываем панельку с данными по для физиков если она была активной
                        // И получаем введенные значения
                        if (candidateDetailUserControl1.Visible)
                        {                            
                            candidateDetailUserControl1.Visible = false;
                            candidateDetailUserControl1.GetData(_candidateRow);
                        }
                        else if (candidateDetailUserControl21.Visible)
                        {
                            candidateDetailUserControl21.Visible = false;
                            candidateDetailUserControl21.GetData(_candidateRow);
                        }
                        
                        candidateDetailUserControl31.LoadData(_candidateRow);
                        candidateDetailUserControl31.Visible = true;
                        break;

                    default:
                        throw new ApplicationException("Неизвестное значение");
                }
        }

        /// <summary>
        /// Fires both when the user picks a type and when FillForm sets SelectedItem in code.
        /// </summary>
        private void faceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateVisibleControl();
        }
        #endregion

        #region компонента Windows Form Designer

        /// <summary>
        /// Designer-built layout: the three panels start hidden at the same spot, the accreditation
        /// group starts disabled, and Closing, Load and the button Click events are wired here to
        /// the handlers in this class.
        /// </summary>
        private void InitializeComponent() 
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CandidateDetailForm));
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.candidateDetailDS = new Velvotra.DataSets.CandidateDetailDS();
            this.label38 = new System.Windows.Forms.Label();
            this.faceComboBox = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pSystemData = new System.Windows.Forms.Panel();
            this.accreditationCheckBox = new System.Windows.Forms.CheckBox();
            this.accreditationGroupBox = new System.Windows.Forms.GroupBox();
            this.accreditationFinishDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.accreditationStartDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.historyButton = new System.Windows.Forms.Button();
            this.printButton = new System.Windows.Forms.Button();
            this.actualPanel = new System.Windows.Forms.Panel();
            this.lastModification = new System.Windows.Forms.Label();
            this.cbVisible = new System.Windows.Forms.CheckBox();
            this.accreditationEndDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.candidateProfileButton = new System.Windows.Forms.Button();
            this.certificatesDirectoryButton = new System.Windows.Forms.Button();
            this.candidateDetailUserControl21 = new Velvotra.Common.CandidateDetailUserControl2();
            this.candidateDetailUserControl1 = new Velvotra.Common.CandidateDetailUserControl();
            this.candidateDetailUserControl31 = new Velvotra.Common.CandidateDetailUserControl3();
            ((System.ComponentModel.ISupportInitialize)(this.candidateDetailDS)).BeginInit();
            this.pSystemData.SuspendLayout();
            this.accreditationGroupBox.SuspendLayout();
            this.actualPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveChangesButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.saveChangesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveChangesButton.Image")));
            this.saveChangesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.saveChangesButton.Location = new System.Drawing.Point(977, 24);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(104, 32);
            this.saveChangesButton.TabIndex = 45;
            this.saveChangesButton.Text = "Сохранить данные";
            this.saveChangesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.saveChangesButton, "Cохранение всех введенных данных");
            this.saveChangesButton.Click += new System.EventHandler(this.btnSaveChanges_Click);
            // 
            // candidateDetailDS
            // 
            this.candidateDetailDS.DataSetName = "CandidateDetailDS";
            this.candidateDetailDS.Locale = new System.Globalization.CultureInfo("ru-RU");
            this.candidateDetailDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // label38
            // 
            this.label38.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label38.Location = new System.Drawing.Point(8, 7);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(32, 16);
            this.label38.TabIndex = 102;
            this.label38.Text = "Тип*";
            // 
            // faceComboBox
            // 
            this.faceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.faceComboBox.Location = new System.Drawing.Point(40, 6);
            this.faceComboBox.Name = "faceComboBox";
            this.faceComboBox.Size = new System.Drawing.Size(606, 21);
            this.faceComboBox.TabIndex = 0;
            this.faceComboBox.SelectedIndexChanged += new System.EventHandler(this.faceComboBox_SelectedIndexChanged);
            // 
            // pSystemData
            // 
            this.pSystemData.Controls.Add(this.accreditationCheckBox);
            this.pSystemData.Controls.Add(this.accreditationGroupBox);
            this.pSystemData.Controls.Add(this.historyButton);
            this.pSystemData.Controls.Add(this.printButton);
            this.pSystemData.Controls.Add(this.saveChangesButton);
            this.pSystemData.Controls.Add(this.actualPanel);
            this.pSystemData.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pSystemData.Location = new System.Drawing.Point(8, 704);
            this.pSystemData.Name = "pSystemData";
            this.pSystemData.Padding = new System.Windows.Forms.Padding(3);
            this.pSystemData.Size = new System.Drawing.Size(1103, 67);
            this.pSystemData.TabIndex = 104;
            // 
            // accreditationCheckBox
            // 
            this.accreditationCheckBox.Location = new System.Drawing.Point(224, 0);
            this.accreditationCheckBox.Name = "accreditationCheckBox";
            this.accreditationCheckBox.Size = new System.Drawing.Size(104, 16);
            this.accreditationCheckBox.TabIndex = 48;
            this.accreditationCheckBox.Text = "Аккредитован";
            this.accreditationCheckBox.CheckedChanged += new System.EventHandler(this.accreditationCheckBox_CheckedChanged);
            // 
            // accreditationGroupBox
            // 
            this.accreditationGroupBox.Controls.Add(this.accreditationFinishDatePicker);
            this.accreditationGroupBox.Controls.Add(this.label2);
            this.accreditationGroupBox.Controls.Add(this.label1);
            this.accreditationGroupBox.Controls.Add(this.accreditationStartDatePicker);
            this.accreditationGroupBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.accreditationGroupBox.Enabled = false;
            this.accreditationGroupBox.Location = new System.Drawing.Point(216, 3);
            this.accreditationGroupBox.Name = "accreditationGroupBox";
            this.accreditationGroupBox.Size = new System.Drawing.Size(200, 66);
            this.accreditationGroupBox.TabIndex = 53;
            this.accreditationGroupBox.TabStop = false;
            // 
            // accreditationFinishDatePicker
            // 
            this.accreditationFinishDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.accreditationFinishDatePicker.Location = new System.Drawing.Point(80, 40);
            this.accreditationFinishDatePicker.Name = "accreditationFinishDatePicker";
            this.accreditationFinishDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.accreditationFinishDatePicker.ReadOnly = false;
            this.accreditationFinishDatePicker.Size = new System.Drawing.Size(112, 20);
            this.accreditationFinishDatePicker.TabIndex = 52;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 16);
            this.label2.TabIndex = 50;
            this.label2.Text = "Начало";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 16);
            this.label1.TabIndex = 50;
            this.label1.Text = "Окончание";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // accreditationStartDatePicker
            // 
            this.accreditationStartDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.accreditationStartDatePicker.Location = new System.Drawing.Point(80, 16);
            this.accreditationStartDatePicker.Name = "accreditationStartDatePicker";
            this.accreditationStartDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.accreditationStartDatePicker.ReadOnly = false;
            this.accreditationStartDatePicker.Size = new System.Drawing.Size(112, 20);
            this.accreditationStartDatePicker.TabIndex = 51;
            // 
            // historyButton
            // 
            this.historyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.historyButton.Image = ((System.Drawing.Image)(resources.GetObject("historyButton.Image")));
            this.historyButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.historyButton.Location = new System.Drawing.Point(769, 24);
            this.historyButton.Name = "historyButton";
            this.historyButton.Size = new System.Drawing.Size(104, 32);
            this.historyButton.TabIndex = 47;
            this.historyButton.Text = "История";
            this.historyButton.Visible = false;
            this.historyButton.Click += new System.EventHandler(this.historyButton_Click);
            // 
            // printButton
            // 
            this.printButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.printButton.Image = ((System.Drawing.Image)(resources.GetObject("printButton.Image")));
            this.printButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.printButton.Location = new System.Drawing.Point(873, 24);
            this.printButton.Name = "printButton";
            this.printButton.Size = new System.Drawing.Size(104, 32);
            this.printButton.TabIndex = 46;
            this.printButton.Text = "Печать";
            this.printButton.Click += new System.EventHandler(this.printButton_Click);
            // 
            // actualPanel
            // 
            this.actualPanel.Controls.Add(this.lastModification);
            this.actualPanel.Controls.Add(this.cbVisible);
            this.actualPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.actualPanel.Location = new System.Drawing.Point(3, 3);
            this.actualPanel.Name = "actualPanel";
            this.actualPanel.Padding = new System.Windows.Forms.Padding(2);
            this.actualPanel.Size = new System.Drawing.Size(213, 66);
            this.actualPanel.TabIndex = 54;
            // 
            // lastModification
            // 
            this.lastModification.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lastModification.Location = new System.Drawing.Point(2, 18);
            this.lastModification.Name = "lastModification";
            this.lastModification.Size = new System.Drawing.Size(209, 46);
            this.lastModification.TabIndex = 52;
            // 
            // cbVisible
            // 
            this.cbVisible.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbVisible.Location = new System.Drawing.Point(2, 2);
            this.cbVisible.Name = "cbVisible";
            this.cbVisible.Size = new System.Drawing.Size(209, 16);
            this.cbVisible.TabIndex = 0;
            this.cbVisible.Text = "Актуальность";
            // 
            // accreditationEndDatePicker
            // 
            this.accreditationEndDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.accreditationEndDatePicker.Location = new System.Drawing.Point(0, 0);
            this.accreditationEndDatePicker.Name = "accreditationEndDatePicker";
            this.accreditationEndDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.accreditationEndDatePicker.ReadOnly = false;
            this.accreditationEndDatePicker.Size = new System.Drawing.Size(120, 20);
            this.accreditationEndDatePicker.TabIndex = 0;
            // 
            // candidateProfileButton
            // 
            this.candidateProfileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.candidateProfileButton.Location = new System.Drawing.Point(982, 7);
            this.candidateProfileButton.Name = "candidateProfileButton";
            this.candidateProfileButton.Size = new System.Drawing.Size(120, 26);
            this.candidateProfileButton.TabIndex = 105;
            this.candidateProfileButton.Text = "Виды деятельности";
            this.candidateProfileButton.Click += new System.EventHandler(this.candidateProfileButton_Click);
            // 
            // certificatesDirectoryButton
            // 
            this.certificatesDirectoryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.certificatesDirectoryButton.Image = ((System.Drawing.Image)(resources.GetObject("certificatesDirectoryButton.Image")));
            this.certificatesDirectoryButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.certificatesDirectoryButton.Location = new System.Drawing.Point(862, 7);
            this.certificatesDirectoryButton.Name = "certificatesDirectoryButton";
            this.certificatesDirectoryButton.Size = new System.Drawing.Size(112, 26);
            this.certificatesDirectoryButton.TabIndex = 107;
            this.certificatesDirectoryButton.Text = "Сертификаты";
            this.certificatesDirectoryButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.certificatesDirectoryButton.Click += new System.EventHandler(this.certificatesDirectoryButton_Click);
            // 
            // candidateDetailUserControl21
            // 
            this.candidateDetailUserControl21.Accounts = this.candidateDetailDS.CandidateAccount;
            this.candidateDetailUserControl21.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.candidateDetailUserControl21.CandidateId = null;
            this.candidateDetailUserControl21.Licenses = this.candidateDetailDS.CandidateLicense;
            this.candidateDetailUserControl21.Location = new System.Drawing.Point(8, 30);
            this.candidateDetailUserControl21.Name = "candidateDetailUserControl21";
            this.candidateDetailUserControl21.ReadOnly = false;
            this.candidateDetailUserControl21.Regions = this.candidateDetailDS.REG;
            this.candidateDetailUserControl21.Size = new System.Drawing.Size(1103, 668);
            this.candidateDetailUserControl21.Status = null;
            this.candidateDetailUserControl21.TabIndex = 103;
            this.candidateDetailUserControl21.Visible = false;
            // 
            // candidateDetailUserControl1
            // 
            this.candidateDetailUserControl1.Accounts = this.candidateDetailDS.CandidateAccount;
            this.candidateDetailUserControl1.CandidateId = null;
            this.candidateDetailUserControl1.Location = new System.Drawing.Point(8, 30);
            this.candidateDetailUserControl1.Name = "candidateDetailUserControl1";
            this.candidateDetailUserControl1.ReadOnly = false;
            this.candidateDetailUserControl1.Regions = this.candidateDetailDS.REG;
            this.candidateDetailUserControl1.Size = new System.Drawing.Size(496, 460);
            this.candidateDetailUserControl1.TabIndex = 104;
            this.candidateDetailUserControl1.Visible = false;
            // 
            // candidateDetailUserControl31
            // 
            this.candidateDetailUserControl31.Accounts = this.candidateDetailDS.CandidateAccount;
            this.candidateDetailUserControl31.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.candidateDetailUserControl31.CandidateId = null;
            this.candidateDetailUserControl31.Location = new System.Drawing.Point(8, 30);
            this.candidateDetailUserControl31.Name = "candidateDetailUserControl31";
            this.candidateDetailUserControl31.ReadOnly = false;
            this.candidateDetailUserControl31.Regions = this.candidateDetailDS.REG;
            this.candidateDetailUserControl31.Size = new System.Drawing.Size(1068, 668);
            this.candidateDetailUserControl31.Status = null;
            this.candidateDetailUserControl31.TabIndex = 103;
            this.candidateDetailUserControl31.Visible = false;
            // 
            // CandidateDetailForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1114, 772);
            this.Controls.Add(this.certificatesDirectoryButton);
            this.Controls.Add(this.candidateProfileButton);
            this.Controls.Add(this.pSystemData);
            this.Controls.Add(this.label38);
            this.Controls.Add(this.faceComboBox);
            this.Controls.Add(this.candidateDetailUserControl21);
            this.Controls.Add(this.candidateDetailUserControl1);
            this.Controls.Add(this.candidateDetailUserControl31);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(880, 512);
            this.Name = "CandidateDetailForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Карточка участника:";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CandidateDetailForm_Closing);
            this.Load += new System.EventHandler(this.CandidateCardForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.candidateDetailDS)).EndInit();
            this.pSystemData.ResumeLayout(false);
            this.accreditationGroupBox.ResumeLayout(false);
            this.actualPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Does nothing when no type is selected. A null report shows a warning; a render error
        /// shows nothing.
        /// </summary>
        private void printButton_Click(object sender, EventArgs e)
        {
            if (faceComboBox.SelectedItem != null)
            {
                Report report = ClientReport.List.GetReportByMappingCatalog("Candidate");
                if (report != null)
                {
                    ClientReport clientReport = new ClientReport(report);
                    // The report is found by catalog name and given only the candidate id as a
                    // parameter.
                    clientReport.Parameters["Candidate_Id"].Value = _candidateRow["Candidate_Id"];
                    ReportRenderResult result = clientReport.Render("AWDOC");

                    if (result.Error == ReportRenderResult.RenderError.None)
                    {
                        // The rendered "AWDOC" output is opened as a "doc" file.
                        ClientUtils.ViewReport(result.ReportBody, "doc");
                    }
                }
                else
                {
                    MessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Отчеты", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void historyButton_Click(object sender, EventArgs e)
        {
            // The history dialog gets the journal table loaded with the card, so it shows the
            // state as of the last RefreshData.
            using (CandidateDetailHistory form = new CandidateDetailHistory(candidateDetailDS.Tables["WebDocJournal"]))
            {
                form.ShowDialog(this);
            }
        }

        void candidateDetailUserControl_ReestrNumberGenerate(object sender, EventArgs e)
        {
            // Nothing is written when generation is refused. All three controls are reloaded so the
            // visible one shows the number, whichever type is selected.
            string reestrNumber = GenerateRegisterNumber();
            if (reestrNumber != null)
                _candidateRow["ReestrNumber"] = reestrNumber;
            candidateDetailUserControl1.LoadData(_candidateRow);
            
            candidateDetailUserControl21.LoadData(_candidateRow);
            candidateDetailUserControl31.LoadData(_candidateRow);
        }

        /// <summary>
        /// The date group is editable only while the box is ticked; ReadDataFromForm still reads
        /// and saves the dates when it is not.
        /// </summary>
        private void accreditationCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            accreditationGroupBox.Enabled = accreditationCheckBox.Checked;
        }

        /// <summary>
        /// Loads the activity list separately from the card and opens it with the form's read-only
        /// flag.
        /// </summary>
        private void candidateProfileButton_Click(object sender, EventArgs e)
        {
            // Виды деятельности
            DataSet activityDataSet = ServerProxyCommon.Instance.GetOccupationData(_candidate);
            if (activityDataSet != null)
            {
                using (OccupationForm form = new OccupationForm(activityDataSet))
                {
                    // The handler is attached to each new dialog instance, and that instance is
                    // disposed on close.
                    form.ListModified += form_ListModified;
                    form.ReadOnly = _readOnly;
                    form.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Each modification in the dialog is saved to the server right away, separately from the
        /// card's own Save button, and the dialog is refreshed when data comes back.
        /// </summary>
        void form_ListModified(object sender, EventArgs e)
        {
            OccupationForm form = (OccupationForm)sender;
            DataSet returnedDataSet = ServerProxyCommon.Instance.SaveOccupationData(_candidate, form.Data);

            if (returnedDataSet != null)
                form.UpdateData(returnedDataSet);
        }

        /// <summary>
        /// The permission is checked again even though the constructor hides the button without it.
        /// </summary>
        private void certificatesDirectoryButton_Click(object sender, EventArgs e)
        {
            // Подстраховка, вроде бы всегда консистентно будут показывать кнопки
            if (!PermissionSet.LocalPermissions["Candidate", "ViewCertificates"])
            {
                MessageBox.Show("Недостаточно прав", "Недостаточно прав", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            ViewCandidateCertificatesInfo();
        }
    }
}
