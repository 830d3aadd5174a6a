// Written from its callers CompLotHead, CriteriaTreeListView and AttribManager.
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Messages;

namespace Velvotra.Common
{
    /// <summary>
    /// Правка адреса места поставки; по OK в Address остается введенный адрес.
    /// </summary>
    public class OrderDestinationAddressForm : Form
    {
        private readonly TextBox _addressTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        public OrderDestinationAddressForm(OrderDestinationAddress address)
        {
            Text = "Адрес места поставки";
            ClientSize = new Size(500, 120);
            StartPosition = FormStartPosition.CenterParent;
            // Address starts as the object passed in, so after Cancel it is still that same
            // object.
            Address = address;
            // The box shows the whole address as GetFullAddress returns it, and the edited text is
            // read back as one string.
            _addressTextBox.Text = address.GetFullAddress();
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_addressTextBox);
            Controls.Add(buttons);
            // Only the OK button replaces Address, with a new object built from the edited text
            // even when it is unchanged. Enter also goes through this button as AcceptButton.
            ok.Click += (s, e) => Address = new OrderDestinationAddress(_addressTextBox.Text);
        }

        public OrderDestinationAddress Address { get; private set; }
    }
}
