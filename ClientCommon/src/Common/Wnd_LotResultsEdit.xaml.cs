/*
 * Edits the results of one lot in a modal window: status, RG3, decision, decision date and
 * document, summary, and two check lists of preferences and constraints. The constructor fills the
 * combo boxes from LotsData and builds both check lists, either from the server or from the static
 * dictionaries on LotInfo, then marks the entries whose ids the lot already holds. The Checked
 * flags of the lists drive the text shown in each check combo box. Only the OK handler writes
 * back, and it changes the LotInfo object passed in, so the caller sees the edits once the window
 * closes.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

using Velvotra.Messages.Lots;

using System.Collections.Generic;

namespace Velvotra.Common
{
    /// <summary>
    /// One entry of a check list: a fixed id and name plus a Checked flag, which starts false, is
    /// set from the lot's ids and is read back on OK.
    /// </summary>
    public class CheckedDictionaryEnt
    {
        private int _id;
        private string _name;
        private bool _checked;

        public CheckedDictionaryEnt(int id, string name)
        {
            this._id = id;
            this._name = name;
        }

        public int Id
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }
    }

    public partial class Wnd_LotResultsEdit : DXWindow
    {
        private LotsData _data;
        private LotInfo _lot;

        /// <summary>
        /// These lists belong to this window, so toggling entries changes only them until OK copies
        /// the checked ids into the lot; Cancel therefore discards the toggles.
        /// </summary>
        private List<CheckedDictionaryEnt> preferencesList;
        private List<CheckedDictionaryEnt> constraintList;

        protected Wnd_LotResultsEdit()
        {
            this.InitializeComponent();
        }

        public Wnd_LotResultsEdit(LotsData data, LotInfo lot)
            : this()
        {
            _data = data;
            _lot = lot;
            statusComboBox.ItemsSource = _data.Statuses;
            statusComboBox.SelectedItem = _lot.Status;
            rg3ComboBox.ItemsSource = _data.RG3;
            rg3ComboBox.SelectedItem = _lot.RG3;
            lotDecisionComboBox.ItemsSource = _data.Decisions;
            lotDecisionComboBox.SelectedItem = _lot.LotDecision;
            lotDecisionDatePicker.SelectedDate = _lot.LotDecisionDate;
            lotDecisionDocumentTextBox.Text = _lot.LotDecisionDocument;
            summaryTextBox.Text = _lot.Summary;
            this.Title = string.Format("Редактирование результатов лота №{0} {1}", _lot.Number, _lot.Name);
            
            // If the shared dictionary has not been filled yet, names come straight from the
            // server. Otherwise the cached dictionary is used and entries with blank names are
            // left out, a filter the server path does not apply.
            if (LotInfo.PreferencesGlobalInfo == null)
            {
                Messages.Preference[] preferencies = 
                    Velvotra.Common.GlobalOperatorInfo.ServerProxyCommon_Instance_FetchPreferences();

                preferencesList = new List<CheckedDictionaryEnt>();
                foreach (Velvotra.Messages.Preference item in preferencies)
                {
                    CheckedDictionaryEnt CheckedDict_item = new CheckedDictionaryEnt(item.Id, item.Name);
                    preferencesList.Add(CheckedDict_item);
                }
            }
            else
            {
                preferencesList = new List<CheckedDictionaryEnt>();
                foreach (KeyValuePair <int, string> item in LotInfo.PreferencesGlobalInfo)
                {
                    if (!string.IsNullOrEmpty(item.Value.Trim()))
                    {
                        CheckedDictionaryEnt CheckedDict_item =
                            new CheckedDictionaryEnt(item.Key, item.Value);
                        preferencesList.Add(CheckedDict_item);
                    }
                }
            }

            //отмечаем CheckBox-ы pre-collection 
            if (_lot.PreferenceId != null)
            {
                // Ids held by the lot that have no entry in the list are ignored; each id that
                // does match marks its entry as checked.
                foreach (int prefId in _lot.PreferenceId)
                {
                    if (preferencesList.Find(x => x.Id == prefId) != null)
                        preferencesList.Find(x => x.Id == prefId).Checked = true;
                }
            }
       
            lotPreferenceCCB.ItemsSource = preferencesList;
            
            
            // Constraints use the same two sources and the same blank-name filter as preferences.
            if (LotInfo.ConstraintGlobalInfo == null)
            {
                Messages.Preference[] constraints =
                    Velvotra.Common.GlobalOperatorInfo.ServerProxyCommon_Instance_FetchConstraint();

                constraintList = new List<CheckedDictionaryEnt>();
                foreach (Messages.Preference item in constraints)
                {
                    CheckedDictionaryEnt CheckedDict_item = new CheckedDictionaryEnt(item.Id, item.Name);
                    constraintList.Add(CheckedDict_item);
                }
            }
            else
            {
                constraintList = new List<CheckedDictionaryEnt>();
                foreach (KeyValuePair<int, string> item in LotInfo.ConstraintGlobalInfo)
                {
                    if (!string.IsNullOrEmpty(item.Value.Trim()))
                    {
                        CheckedDictionaryEnt CheckedDict_item =
                            new CheckedDictionaryEnt(item.Key, item.Value);
                        constraintList.Add(CheckedDict_item);
                    }
                }
            }

            //отмечаем CheckBox-ы constr-collection 
            if (_lot.ConstraintId != null)
            {
                foreach (int constrId in _lot.ConstraintId)
                {
                    if (constraintList.Find(x => x.Id == constrId) != null)
                        constraintList.Find(x => x.Id == constrId).Checked = true;
                }
            }

            lotConstraintCCB.ItemsSource = constraintList;
       
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // A combo box with no selection leaves the lot's previous value. The date, document
            // and summary fields always overwrite it, so clearing them in the form clears them in
            // the lot.
            if (statusComboBox.SelectedItem != null)
                _lot.Status = (LotStatus)statusComboBox.SelectedItem;
            if (rg3ComboBox.SelectedItem != null)
                _lot.RG3 = (LotRG3)rg3ComboBox.SelectedItem;
            if (lotDecisionComboBox.SelectedItem != null)
                _lot.LotDecision = (LotDecision)lotDecisionComboBox.SelectedItem;
            _lot.LotDecisionDate = lotDecisionDatePicker.SelectedDate;
            _lot.LotDecisionDocument = lotDecisionDocumentTextBox.Text;
            _lot.Summary = summaryTextBox.Text;

            //собираем идентификаторы отмеченных преференций

            List<int> selectedPrefList = new List<int>();
            // Ids are collected in list order, so checking entries 5 and 2 in a list ordered 2, 5
            // stores [2, 5]. With nothing checked, the lot gets an empty array rather than null.
            foreach (var item in preferencesList)
            {
                if (item.Checked)
                {
                    selectedPrefList.Add(item.Id);
                }
            }
            _lot.PreferenceId = selectedPrefList.ToArray();
            selectedPrefList.Clear();

            //собираем идентификаторы отмеченных ограничений
            List<int> selectedConstrList = new List<int>();
            foreach (var item in constraintList)
            {
                if (item.Checked)
                { 
                    selectedConstrList.Add(item.Id); 
                }
            }

            _lot.ConstraintId = selectedConstrList.ToArray();
 
            // The window closes without setting DialogResult; the results reach the caller only
            // through the changed lot object.
            this.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox Cast_Sender = (ComboBox)sender;
            // Clearing the selection keeps the drop-down from holding a picked row, so the box
            // shows only the text built from the checked entries.
            Cast_Sender.SelectedIndex = -1; //очищаем выделение
        }

        private void PreferenceChecked()
        {
            // Rebuilds the text from scratch, putting a semicolon after each checked name: checked
            // A and B give "A;B;", and no checked entries give an empty text.
            lotPreferenceCCB.Text = string.Empty;
            foreach (var item in preferencesList)
            { 
                if(item.Checked)
                    lotPreferenceCCB.Text += item.Name + ";";
            }
        }

        private void ConstraintChecked()
        {
            // Uses the same text rule as for preferences, over the constraint list.
            lotConstraintCCB.Text = string.Empty;
            foreach (var item in constraintList)
            { 
                if(item.Checked)
                    lotConstraintCCB.Text += item.Name + ";";
            }
        }

        private void PrefCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            PreferenceChecked();
        }

        private void ConstrCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ConstraintChecked();
        }

        private void lotResultsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreferenceChecked();
            ConstraintChecked();
        }
    }
}
