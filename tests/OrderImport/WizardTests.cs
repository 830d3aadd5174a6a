using System.Windows.Forms;
using Velvotra.Controls;
using Xunit;

namespace Velvotra.Tests.OrderImport
{
    public class WizardTests
    {
        [Fact]
        public void Next_stays_on_a_page_whose_check_cancels_and_goes_on_in_page_order_otherwise()
        {
            var wizard = new Wizard();
            var options = new WizardPage();
            var data = new WizardPage();
            wizard.Pages.Add(options);
            wizard.Pages.Add(data);
            wizard.CurrentPage = options;
            bool valid = false;
            options.Next += (s, e) => e.Cancel = !valid;
            var next = FindButton(wizard, "Далее >");

            next.PerformClick();
            Assert.Same(options, wizard.CurrentPage);

            valid = true;
            next.PerformClick();
            Assert.Same(data, wizard.CurrentPage);
            Assert.Equal(1, wizard.SelectedIndex);
        }

        private static Button FindButton(Control parent, string text)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Button button && button.Text == text)
                    return button;
                var inner = FindButton(control, text);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }
}
