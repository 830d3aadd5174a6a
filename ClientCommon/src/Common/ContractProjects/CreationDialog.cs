/*
 * Shows a fixed question about whether to create a contract project, with no data in or out. Both
 * buttons carry a DialogResult, so the caller reads only the result of ShowDialog: OK for Create,
 * Cancel otherwise.
 */
using System.Windows.Forms;

namespace Velvotra.Common.ContractProjects
{
    /// <summary>
    /// Подтверждение создания проекта контракта по торгам, для которых проектов не найдено.
    /// </summary>
    public class CreationDialog : Form
    {
        public CreationDialog()
        {
            Text = "Проект контракта";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            Width = 420;
            Height = 140;

            var label = new Label
            {
                Text = "Проекты контракта по торгам не найдены. Создать проект контракта?",
                Dock = DockStyle.Fill,
                Padding = new Padding(8)
            };
            var okButton = new Button { Text = "Создать", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Controls.Add(cancelButton);

            Controls.Add(label);
            Controls.Add(buttonsPanel);
            // Enter presses Create and Escape presses Cancel, and each closes the dialog with its
            // button's result.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }
    }
}
