/*
 * Shows each dictionary entry as a checkable row whose text is the value and whose ImageKey holds
 * the key. The select-all box and the per-row handler update each other, with two flags stopping
 * each from re-triggering the other. OK copies the checked entries into CheckedItemList and builds
 * Feedback; when the form becomes visible again, the rows are re-checked from that list, so
 * changes left by Cancel are undone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Velvotra.Common
{
    public partial class CheckedListForm : Form
    {
        Dictionary<string, string> ShownItemList;
        public Dictionary<string, string> CheckedItemList = new Dictionary<string, string>();
        private string _feedback = "Все";

        public CheckedListForm(Dictionary<string, string> itemslist, string title)
        {
            InitializeComponent();
            ShownItemList = itemslist;
            FillItemList(ShownItemList);
            checkBoxSelectAll.Checked = true;
            groupBoxName.Text = title;
            // Hooked up after the list is filled and all rows checked, so building the form does
            // not run the per-row handler.
            LVItems.ItemChecked += listViewItems_ItemChecked;
        }

        public string Feedback { get => _feedback; }

        bool checkingAll;
        bool checking;

        private void listViewItems_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!checkingAll)
            {
                checking = true;
                // All returns true on an empty list, so select-all stays checked when there are no
                // rows.
                checkBoxSelectAll.Checked = LVItems.Items.Cast<ListViewItem>()
                                            .All(item => item.Checked);
                checking = false;
            }
        }

        private void checkBoxSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (!checking)
            {
                checkingAll = true;
                foreach (ListViewItem item in LVItems.Items)
                {
                    item.Checked = checkBoxSelectAll.Checked;
                }
                checkingAll = false;
            }
        }

        void FillItemList(Dictionary<string, string> itemsList)
        {
            foreach (KeyValuePair<string, string> item in itemsList)
            {
                // The key goes into ImageKey so OK and the re-check on show can find the entry
                // again.
                LVItems.Items.Add(new ListViewItem(item.Value, item.Key));
            }
            checkBoxSelectAll.Checked = true;
        }

        private void Cancelbutton_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void OKbutton_Click(object sender, EventArgs e)
        {
            CheckedItemList.Clear();
            // For example, with values A and C checked out of three, Feedback becomes "A, C"; with
            // none checked it is empty.
            if (checkBoxSelectAll.Checked) { _feedback = "Все"; }
            else { _feedback = string.Empty; }

            foreach (ListViewItem item in LVItems.Items)
            {
                if (item.Checked)
                {
                    CheckedItemList.Add(item.ImageKey, ShownItemList[item.ImageKey]);

                    if (!checkBoxSelectAll.Checked)
                    {
                        _feedback += (_feedback == string.Empty ? string.Empty : ", ") + ShownItemList[item.ImageKey];
                    }
                }
            }

            Hide();
        }

        private void CheckedList_Shown(object sender, EventArgs e)
        {
            // When nothing has been stored, the rows keep the state they were last left in.
            if (CheckedItemList.Count > 0)
            {
                foreach (ListViewItem item in LVItems.Items)
                {
                    item.Checked = CheckedItemList.ContainsKey(item.ImageKey);
                }
            }
        }

        private void LVItems_SizeChanged(object sender, EventArgs e)
        {
            LVItems.Columns[0].Width = LVItems.Width - 7;
        }
    }
}
