// Written from its callers (declared nowhere in the first commit): "Импорт шаблонов" of the main menu. The chosen file goes to the server,
// which creates the joint purchase templates from it; a double click on a created template opens it in the templates register.
using System;
using System.Data;
using System.IO;
using System.Windows.Input;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    public class Wnd_CoopCompTemplateImport : DirectoryWindow
    {
        public event EventHandler CoopCompTemplateLinkClick;

        public Wnd_CoopCompTemplateImport()
            : base("Импорт шаблонов", false, Import)
        {
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
        }

        private static object Import()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            if (dialog.ShowDialog() != true)
                return null;
            return ServerProxyCommon.Instance.ImportCoopCompTemplates(File.ReadAllBytes(dialog.FileName), Path.GetExtension(dialog.FileName));
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = dgMain.SelectedItem as DataRowView;
            if (row != null && CoopCompTemplateLinkClick != null)
                CoopCompTemplateLinkClick(this, new CellClickEventArgs { FilterData = new FilterData { FieldName = "CoopCompTemplate_Id", TextValue = row["CoopCompTemplate_Id"].ToString() } });
        }
    }
}
