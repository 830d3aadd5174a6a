// Written from its callers: a new document pattern of the chosen document type; its Word file is
// loaded afterwards with the tab's edit button.
using System;
using System.Windows.Forms;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    public class NewPatternWordDoc : Form
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };

        public NewPatternWordDoc(int wordDocTypeId)
        {
            Text = "Новый шаблон";
            Width = 400;
            Height = 130;
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (s, e) =>
            {
                if (String.IsNullOrWhiteSpace(_name.Text))
                    return;
                ServerProxyCommon.Instance.AddWordDocPattern(wordDocTypeId, _name.Text);
                DialogResult = DialogResult.OK;
            };
            Controls.Add(ok);
            Controls.Add(_name);
            Controls.Add(new Label { Text = "Наименование шаблона", Dock = DockStyle.Top });
            AcceptButton = ok;
        }
    }
}
