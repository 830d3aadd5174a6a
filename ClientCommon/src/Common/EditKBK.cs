/*
 * Edits one budget code entry in a modal dialog: name, sum, year, budget type and either a
 * segmented code or a free-text code. The caller passes in the qualifier reference list and the
 * budget types, sets the properties, shows the form and reads the properties back after OK. A full
 * code string is split into fixed-width segment boxes, which are checked against masks and looked
 * up in the qualifier list to show their names. Each segment edit rebuilds the combined code box.
 * The chosen budget type decides which of the two code inputs is visible. The OK handler validates
 * every input and keeps the dialog open while any check fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class EditKBK : Form
    {
        /// <summary>
        /// Reference data for the segment boxes: it supplies their autocomplete entries and the
        /// names shown beside them.
        /// </summary>
        List<Qualifier> _qualifiers;
        /// <summary>
        /// Holds the list passed in by the caller, not a copy, so the placeholder entry added in
        /// FillTypeBudgetList also shows up in the caller's list.
        /// </summary>
        List<TypeBudget> _typeBudgetList = new List<TypeBudget>();

        /// <summary>
        /// Last code assigned through Code, or the code rebuilt by bOK_Click; typing in the boxes
        /// alone does not change it.
        /// </summary>
        string _code = string.Empty;
        string _name = string.Empty;
        /// <summary>
        /// Updated only by the Sum setter and by a successful parse in SumText_Leave, so the box
        /// can hold invalid text while this keeps the last good value.
        /// </summary>
        decimal _sum = 0m;
        /// <summary>
        /// Written by the TypeBudget setter and by bOK_Click; merely picking an item in the combo
        /// box leaves it unchanged.
        /// </summary>
        int _typeBudget;
        /// <summary>
        /// Cleared while SplitCode fills the segment boxes, so their TextChanged handlers do not
        /// rewrite KBKText mid-split.
        /// </summary>
        bool _mustUpdateKBK = true;

        private ErrorProvider errorProvider = new ErrorProvider();
        
        /// <summary>
        /// FillData must run after InitializeComponent because it configures controls that the
        /// designer creates.
        /// </summary>
        public EditKBK(List<Qualifier> list, List<TypeBudget> typeBudget)
        {
            InitializeComponent();

            _qualifiers = list;
            _typeBudgetList = typeBudget;
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            FillData();
            
            // A year of 0 is the NumericUpDown default, so an unset year falls back to the current
            // year.
            if (yearUpDown.Value == 0)
                yearUpDown.Value = DateTime.Now.Year;
        }

        /// <summary>
        /// Fills the budget type combo box and hides both code inputs; the combo box's
        /// SelectedValueChanged handler later shows one of them.
        /// </summary>
        private void FillTypeBudgetList()
        {
            if (SystemUUID.IsKhakasia)
            {
                typeBudgetpanel.Visible = false;
            }
            // Adds an empty entry with Id 0 when none exists. bOK_Click refuses Id 0, so this
            // entry acts as a "not chosen" choice.
            if (_typeBudgetList.Find((t) => { return t.Id == 0; }) == null)
                _typeBudgetList.Add(new TypeBudget(0, string.Empty, 5, true));
            typeBudgetComboBox.Items.Clear();
            typeBudgetComboBox.Items.AddRange(_typeBudgetList.ToArray());
            // DisplayMember and ValueMember refer to properties of TypeBudget named Text and Id.
            typeBudgetComboBox.DisplayMember = "Text";
            typeBudgetComboBox.ValueMember = "Id";
            qualifierCodegroupBox.Visible = qualifierCodePanel.Visible = false;

        }
        
        /// <summary>
        /// Выбранный в диалоге КБК
        /// </summary>
        /// <returns></returns>
        public string SelectedKBK()
        {
            // Empty boxes are skipped rather than joined as blanks, so partial input never yields
            // doubled spaces.
            List<string> kbk = new List<string>();
            if (CustomerCode.Text != string.Empty)
                kbk.Add(CustomerCode.Text);

            if (FunctionalClassification.Text != string.Empty)
                kbk.Add(FunctionalClassification.Text);

            if (TargetArticle.Text != string.Empty)
                kbk.Add(TargetArticle.Text);

            if (CostsType.Text != string.Empty)
                kbk.Add(CostsType.Text);

            if (KOSGU.Text != string.Empty)
                kbk.Add(KOSGU.Text);

            if (AdditionalClassification.Text != string.Empty)
                kbk.Add(AdditionalClassification.Text);

            // Segments are joined with single spaces, e.g. "123 4567 8901234 567 890" for a
            // 20-character code with no additional part.
            return String.Join(" ", kbk.ToArray());
        }

        /// <summary>
        /// Код со всеми кодами
        /// </summary>
        public string Code
        {
            get { return _code; }
            set
            {
                // Setting the field boxes through SplitCode fires their TextChanged handlers.
                // Assigning KBKText then fires KBKText_TextChanged, which splits the text a second
                // time after filtering out separators.
                _code = value;
                SplitCode(_code);
                KBKText.Text = _code;
                codeText.Text = _code;
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string CodeName
        {
            get { return NameText.Text; }
            set { NameText.Text = value; }
        }

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal Sum
        {
            get { return _sum; }
            set
            {
                _sum = value;
                // Displayed in the current culture's currency format. SumText_Enter swaps this for
                // the raw number while the box is being edited.
                SumText.Text = _sum.ToString("C");
            }
        }

        /// <summary>
        /// Вид бюджета
        /// </summary>
        public int TypeBudget
        {
            get { return _typeBudget; }
            set 
            {
                _typeBudget = value;
                // Selecting an item fires typeBudgetComboBox_SelectedValueChanged, which switches
                // the code input. An Id not in the list yields null and clears the selection.
                typeBudgetComboBox.SelectedItem = _typeBudgetList.Where(t => t.Id == _typeBudget).FirstOrDefault();
            }
        }

        public string TypeBudgetText
        {
            // Returns null when no budget type has the stored Id.
            get { return _typeBudgetList.Where(t => t.Id == _typeBudget).Select(t => t.Text).FirstOrDefault(); }
        }


        /// <summary>
        /// Год
        /// </summary>
        public int Year
        {
            // The cast drops any fractional part, though the designer leaves DecimalPlaces at
            // zero.
            get { return (int)yearUpDown.Value; }
            set { yearUpDown.Value = value; }
        }
        
        /// <summary>
        /// Autocomplete suggestions come only from the qualifier list, and each code goes to the
        /// box for its type. Qualifiers of other types are ignored.
        /// </summary>
        private void FillData()
        {
            FillTypeBudgetList();

            CustomerCode.AutoCompleteMode = AutoCompleteMode.Suggest;
            CustomerCode.AutoCompleteSource = AutoCompleteSource.CustomSource;

            FunctionalClassification.AutoCompleteMode = AutoCompleteMode.Suggest;
            FunctionalClassification.AutoCompleteSource = AutoCompleteSource.CustomSource;

            TargetArticle.AutoCompleteMode = AutoCompleteMode.Suggest;
            TargetArticle.AutoCompleteSource = AutoCompleteSource.CustomSource;

            CostsType.AutoCompleteMode = AutoCompleteMode.Suggest;
            CostsType.AutoCompleteSource = AutoCompleteSource.CustomSource;

            KOSGU.AutoCompleteMode = AutoCompleteMode.Suggest;
            KOSGU.AutoCompleteSource = AutoCompleteSource.CustomSource;

            AdditionalClassification.AutoCompleteMode = AutoCompleteMode.Suggest;
            AdditionalClassification.AutoCompleteSource = AutoCompleteSource.CustomSource;

            

            // Duplicate codes are added as many times as they appear in the list.
            foreach (Qualifier q in _qualifiers)
            {
                switch (q.Type)
                {
                    case QualifierType.CustomerCode:
                        CustomerCode.AutoCompleteCustomSource.Add(q.Code);
                        break;
                    case QualifierType.FunctionalClassification:
                        FunctionalClassification.AutoCompleteCustomSource.Add(q.Code);
                        break;
                    case QualifierType.TargetArticle:
                        TargetArticle.AutoCompleteCustomSource.Add(q.Code);
                        break;
                    case QualifierType.CostsType:
                        CostsType.AutoCompleteCustomSource.Add(q.Code);
                        break;
                    case QualifierType.KOSGU:
                        KOSGU.AutoCompleteCustomSource.Add(q.Code);
                        break;
                    case QualifierType.AdditionalClassification:
                        AdditionalClassification.AutoCompleteCustomSource.Add(q.Code);
                        break;
                }
            }
        }

        /// <summary>
        /// Checks the text against a mask of three required character positions and shows or clears
        /// the error icon on CustomerCode. The other Check methods follow the same pattern with
        /// their own widths and boxes.
        /// </summary>
        private bool CheckCustomerCode(string code)
        {
            MaskedTextProvider mtp = new MaskedTextProvider(@"&&&");
            // MaskedTextProvider.Set reports false when the text cannot be placed in the mask, for
            // example when it is longer than the mask.
            bool res = mtp.Set(code);
            if (res)
            {
                errorProvider.SetError(CustomerCode, string.Empty);
                return res;
            }

            errorProvider.SetError(CustomerCode, "Неверное значение");
            return res;
        }

        private bool CheckFunctionalClassification(string code)
        {
            // Four positions, matching the FunctionalClassification box's MaxLength of 4.
            MaskedTextProvider mtp = new MaskedTextProvider(@"&&&&");
            bool res = mtp.Set(code);
            if (res)
            {
                errorProvider.SetError(FunctionalClassification, string.Empty);
                return res;
            }

            errorProvider.SetError(FunctionalClassification, "Неверное значение");
            return res;

        }

        private bool CheckTargetArticle(string code)
        {
            // Seven positions, matching the TargetArticle box's MaxLength of 7.
            MaskedTextProvider mtp = new MaskedTextProvider(@"&&&&&&&");
            bool res = mtp.Set(code);
            if (res)
            {
                errorProvider.SetError(TargetArticle, string.Empty);
                return res;
            }

            errorProvider.SetError(TargetArticle, "Неверное значение");
            return res;

        }


        private bool CheckCostsType(string code)
        {
            MaskedTextProvider mtp = new MaskedTextProvider(@"&&&");
            bool res = mtp.Set(code);
            if (res)
            {
                errorProvider.SetError(CostsType, string.Empty);
                return res;
            }

            errorProvider.SetError(CostsType, "Неверное значение");
            return res;

        }


        private bool CheckKOSGU(string code)
        {
            MaskedTextProvider mtp = new MaskedTextProvider(@"&&&");
            bool res = mtp.Set(code);
            if (res)
            {
                errorProvider.SetError(KOSGU, string.Empty);
                return res;
            }

            errorProvider.SetError(KOSGU, "Неверное значение");
            return res;

        }

        /// <summary>
        /// Cuts a code at fixed offsets: 3, 4, 7, 3 and 3 characters, with the remainder going to
        /// the additional box. A segment is filled only when the code reaches its end, otherwise
        /// its box is emptied. For example, a 17-character code fills the first four boxes and
        /// empties KOSGU and the additional box. Returns true only when every present segment
        /// passes its mask and the code has at least 20 characters.
        /// </summary>
        private bool SplitCode(string code)
        {
            _mustUpdateKBK = false;
            bool error = false;
            if (code.Length >= 3)
            {
                // A segment that fails its check leaves the box's old text in place and only marks
                // the error.
                if (CheckCustomerCode(code.Substring(0, 3)))
                    CustomerCode.Text = code.Substring(0, 3);
                else
                    error = true;
            }
            else
                CustomerCode.Text = string.Empty;

            if (code.Length >= 7)
            {
                if (CheckFunctionalClassification(code.Substring(3, 4)))
                    FunctionalClassification.Text = code.Substring(3, 4);
                else
                    error = true;
            }
            else
                FunctionalClassification.Text = string.Empty;

            if (code.Length >= 14)
            {
                if (CheckTargetArticle(code.Substring(7, 7)))
                    TargetArticle.Text = code.Substring(7, 7);
                else
                    error = true;
            }
            else
                TargetArticle.Text = string.Empty;

            if (code.Length >= 17)
            {
                if (CheckCostsType(code.Substring(14, 3)))
                    CostsType.Text = code.Substring(14, 3);
                else
                    error = true;
            }
            else
                CostsType.Text = string.Empty;

            if (code.Length >= 20)
            {
                if (CheckKOSGU(code.Substring(17, 3)))
                    KOSGU.Text = code.Substring(17, 3);
                else
                    error = true;
            }
            else
                KOSGU.Text = string.Empty;

            // The additional segment has no mask check, so any length beyond 20 is accepted here.
            if (code.Length > 20)
                AdditionalClassification.Text = code.Substring(20, code.Length - 20);
            else
                AdditionalClassification.Text = string.Empty;

            if (error)
                errorProvider.SetError(KBKText, "Неверное значение");
            else
                if (code.Length < 20)
                {
                    error = true;
                    errorProvider.SetError(KBKText, "Длина кода должна быть не менее 20 символов");
                }
                else
                    errorProvider.SetError(KBKText, string.Empty);

            // Restored before returning so later edits to single boxes update KBKText again.
            _mustUpdateKBK = true;

            return !error;
        }

        /// <summary>
        /// Writes the spaced, combined code into KBKText. The TextChanged handler is detached
        /// meanwhile, so the assignment does not call SplitCode and rewrite the boxes being edited.
        /// </summary>
        private void UpdateKBKText()
        {
            if (!_mustUpdateKBK)
                return;
            KBKText.TextChanged -= new EventHandler(KBKText_TextChanged);
            KBKText.Text = SelectedKBK();
            KBKText.TextChanged += new EventHandler(KBKText_TextChanged);
        }
        #region EventsHandlers
        /// <summary>
        /// Each segment handler validates its box, shows the name of the first qualifier with the
        /// same code and type or a "not found" text, and then refreshes KBKText. The handlers below
        /// differ only in box and type.
        /// </summary>
        private void CustomerCode_TextChanged(object sender, EventArgs e)
        {
            CheckCustomerCode(CustomerCode.Text);
            Qualifier q = _qualifiers.Find(x => ((x.Code == CustomerCode.Text) && (x.Type == QualifierType.CustomerCode)));
            if (q != null)
                CustomerCodeDescription.Text = q.Name;
            else
                CustomerCodeDescription.Text = @"(не найдено)";
            UpdateKBKText();
        }

        private void FunctionalClassification_TextChanged(object sender, EventArgs e)
        {
            CheckFunctionalClassification(FunctionalClassification.Text);
            Qualifier q = _qualifiers.Find(x => ((x.Code == FunctionalClassification.Text) && (x.Type == QualifierType.FunctionalClassification)));
            if (q != null)
                FunctionalClassificationDescription.Text = q.Name;
            else
                FunctionalClassificationDescription.Text = @"(не найдено)";
            UpdateKBKText();
        }

        private void TargetArticle_TextChanged(object sender, EventArgs e)
        {
            CheckTargetArticle(TargetArticle.Text);
            Qualifier q = _qualifiers.Find(x => ((x.Code == TargetArticle.Text) && (x.Type == QualifierType.TargetArticle)));
            if (q != null)
                TargetArticleDescription.Text = q.Name;
            else
                TargetArticleDescription.Text = @"(не найдено)";
            UpdateKBKText();
        }

        private void CostsType_TextChanged(object sender, EventArgs e)
        {
            CheckCostsType(CostsType.Text);
            Qualifier q = _qualifiers.Find(x => ((x.Code == CostsType.Text) && (x.Type == QualifierType.CostsType)));
            if (q != null)
                CostsTypeDescription.Text = q.Name;
            else
                CostsTypeDescription.Text = @"(не найдено)";
            UpdateKBKText();
        }

        private void KOSGU_TextChanged(object sender, EventArgs e)
        {
            CheckKOSGU(KOSGU.Text);
            Qualifier q = _qualifiers.Find(x => ((x.Code == KOSGU.Text) && (x.Type == QualifierType.KOSGU)));
            if (q != null)
                KOSGUDescription.Text = q.Name;
            else
                KOSGUDescription.Text = @"(не найдено)";
            UpdateKBKText();
        }

        private void AdditionalClassification_TextChanged(object sender, EventArgs e)
        {
            // This segment has no format check; only the lookup and the refresh run.
            Qualifier q = _qualifiers.Find(x => ((x.Code == AdditionalClassification.Text) && (x.Type == QualifierType.AdditionalClassification)));
            if (q != null)
                AdditionalClassificationDescription.Text = q.Name;
            else
                AdditionalClassificationDescription.Text = @"(не найдено)";
            UpdateKBKText();
        }

        private void SumText_Leave(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToDecimal parses with the current culture. On failure _sum keeps its
                // previous value and the box keeps the bad text.
                _sum = Convert.ToDecimal(SumText.Text);
                SumText.Text = _sum.ToString("C");
                errorProvider.SetError(SumText, string.Empty);
            }
            catch
            {
                errorProvider.SetError(SumText, "Значение неверно");
            }
        }

        private void SumText_Enter(object sender, EventArgs e)
        {
	        // Shows the plain number without currency formatting, so SumText_Leave can parse it
	        // back.
	        SumText.Text = _sum.ToString();
        }

        private void KBKText_TextChanged(object sender, EventArgs e)
        {
            // Strips every character other than digits and Cyrillic letters, so spaced input such
            // as "123 4567" splits as "1234567".
            SplitCode(Regex.Replace(KBKText.Text, "[^0-9а-яА-Я]", string.Empty));
        }

        /// <summary>
        /// The OK button's DialogResult is OK. Setting the form's DialogResult to None in any check
        /// below keeps the dialog open, and every check runs, so all errors are marked at once.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            if (typeBudgetpanel.Visible)
            {
                // Id 0 is the placeholder added in FillTypeBudgetList, so choosing it counts as no
                // selection.
                if (typeBudgetComboBox.SelectedItem == null || ((typeBudgetComboBox.SelectedItem as TypeBudget).Id == 0))
                {
                    errorProvider.SetError(typeBudgetComboBox, "Не выбран вид бюджета");
                    DialogResult = DialogResult.None;
                }
                else
                    _typeBudget = (typeBudgetComboBox.SelectedItem as TypeBudget).Id;
            }

            if (qualifierCodegroupBox.Visible)
            {
                // _code is rebuilt from the segment boxes, while validation runs on KBKText. The
                // segment boxes were filled from KBKText, so normally the two agree.
                _code = Regex.Replace(SelectedKBK(), "[^0-9а-яА-Я]", string.Empty);
                if (!SplitCode(Regex.Replace(KBKText.Text, "[^0-9а-яА-Я]", string.Empty)))
                    DialogResult = DialogResult.None;
            }
            if (qualifierCodePanel.Visible)
            {
                // In free-text mode the code is taken trimmed, with no format check beyond being
                // non-empty.
                _code = codeText.Text.Trim();
                if (codeText.Text.Trim() == string.Empty)
                {
                    errorProvider.SetError(codeText, "Код не может быть пустым");
                    DialogResult = DialogResult.None;
                }
            }

            if (NameText.Text.Trim() == string.Empty)
            {
                errorProvider.SetError(NameText, "Наименование не может быть пустым");
                DialogResult = DialogResult.None;
            }
            if (yearUpDown.Value < 0)
            {
                errorProvider.SetError(yearUpDown, "Неверное значение года");
                DialogResult = DialogResult.None;
            }
            // _sum is checked rather than the box text, so an unparsed entry counts as the last
            // good value, which starts at zero.
            if (_sum == 0m)
            {
                errorProvider.SetError(SumText, "Сумма не может быть нулевой");
                DialogResult = DialogResult.None;
            }

            // One message box sums up all failures; the error icons mark the individual fields.
            if (DialogResult == DialogResult.None)
            {
                MessageBox.Show(this, "Допущены ошибки, сохранение невозможно.",
                    "Сохранение кода", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        private void typeBudgetComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
	        TypeBudget selected = typeBudgetComboBox.SelectedItem as TypeBudget;
            if (selected!=null)
	        {
		        // Tests whether the decimal form of Id contains the digit 0, not whether Id equals
		        // 0. Id 0 or 10 shows the segment editor, while Id 3 goes to the else branch.
		        if(selected.Id.ToString().Contains('0')) 
                {
                    qualifierCodegroupBox.Visible = true;
                    qualifierCodePanel.Visible = false;
                }
                else
                {
                    if (SystemUUID.IsKemerovo)
                    {
                        qualifierCodegroupBox.Visible = true;
                        qualifierCodePanel.Visible = false;
                        // Presetting these boxes fires their TextChanged handlers, which validate
                        // the values and refresh KBKText.
                        FunctionalClassification.Text = "0000";
                        TargetArticle.Text = "0000000";
                        CostsType.Text = "000";
                    }
                    else
                    {
                        qualifierCodegroupBox.Visible = false;
                        qualifierCodePanel.Visible = true;
                    }
                }
	        }
        }

        /// <summary>
        /// On leaving, the raw text is replaced by the spaced form rebuilt from the boxes.
        /// Detaching the handler stops this from being split again.
        /// </summary>
        private void KBKText_Leave(object sender, EventArgs e)
        {
            KBKText.TextChanged -= new EventHandler(KBKText_TextChanged);
            KBKText.Text = SelectedKBK();
            KBKText.TextChanged += new EventHandler(KBKText_TextChanged);
        }

        /// <summary>
        /// On entry, separators are stripped so the user edits the plain code. The handler is
        /// detached, so the boxes stay as they are.
        /// </summary>
        private void KBKText_Enter(object sender, EventArgs e)
        {
            KBKText.TextChanged -= new EventHandler(KBKText_TextChanged);
            KBKText.Text = Regex.Replace(KBKText.Text, "[^0-9а-яА-Я]", string.Empty);
            KBKText.TextChanged += new EventHandler(KBKText_TextChanged);
        }
    }
}
