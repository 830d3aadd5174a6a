/*
 * Lists every occupation as a checkbox, checked when its Id is in the passed filter. The choice is
 * reported through the button's DialogResult and the Filter property.
 */
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Candidates;

namespace Velvotra.Common
{
    /// <summary>
    /// Фильтр реестра соискателей по видам деятельности: OK - применить отмеченные (Filter),
    /// Abort - сбросить фильтр, Cancel - оставить как было.
    /// </summary>
    public class CandidateDirFilterForm : Form
    {
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };

        public CandidateDirFilterForm(OccupationsList occupations, int[] filter)
        {
            Text = "Фильтр по видам деятельности";
            Width = 500;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;
            // A null filter leaves every item unchecked.
            foreach (Occupation occupation in occupations.List)
                _list.Items.Add(occupation, filter != null && filter.Contains(occupation.Id));

            var okButton = new Button { Text = "Применить", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            var resetButton = new Button { Text = "Сбросить", DialogResult = DialogResult.Abort, Dock = DockStyle.Right, Width = 90 };
            var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
            var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            // All three buttons dock to the right and the last one added is placed first. Cancel
            // ends up at the far right and Apply ends up leftmost.
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Controls.Add(resetButton);
            buttonsPanel.Controls.Add(cancelButton);

            Controls.Add(_list);
            Controls.Add(buttonsPanel);
            // Pressing Escape closes the form with DialogResult.Cancel.
            CancelButton = cancelButton;
        }

        public int[] Filter
        {
            // Filter is rebuilt from the checked items on each read, and it reflects the checks
            // even after Abort or Cancel. Only the dialog result tells whether the value should be
            // used.
            get { return _list.CheckedItems.Cast<Occupation>().Select(x => x.Id).ToArray(); }
        }
    }
}
