// Written from its callers: "Импорт шаблонов" of the main menu. The chosen file goes to the server,
// which creates the joint purchase templates from it; a double click on a created template opens it in the templates register.
// From a template card (ctor with its data) the templates are created by that template's pattern, and a link click closes the card too.
using System;
using System.Data;
using System.IO;
using System.Windows.Input;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities.CoopCompTemplate;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    public class Wnd_CoopCompTemplateImport : DirectoryWindow
    {
        public event EventHandler CoopCompTemplateLinkClick;

        /// <summary>
        /// Окно закрыто переходом по ссылке на созданный шаблон
        /// </summary>
        public bool closeOnLink { get; private set; }

        public Wnd_CoopCompTemplateImport()
            : base("Импорт шаблонов", false, Import)
        {
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
        }

        /// <summary>
        /// Импорт по образцу шаблона data
        /// </summary>
        public Wnd_CoopCompTemplateImport(CoopCompTemplateData data)
            : base("Импорт шаблонов по образцу шаблона " + data.ReestrNumber, false, () => Import(data.Id))
        {
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
        }

        private static object Import()
        {
            return Import(null);
        }

        private static object Import(int? templateId)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            if (dialog.ShowDialog() != true)
                return null;
            return templateId.HasValue
                ? ServerProxyCommon.Instance.ImportCoopCompTemplates(File.ReadAllBytes(dialog.FileName), Path.GetExtension(dialog.FileName), templateId.Value)
                : ServerProxyCommon.Instance.ImportCoopCompTemplates(File.ReadAllBytes(dialog.FileName), Path.GetExtension(dialog.FileName));
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = dgMain.SelectedItem as DataRowView;
            if (row != null && CoopCompTemplateLinkClick != null)
            {
                CoopCompTemplateLinkClick(this, new CellClickEventArgs { FilterData = new FilterData { FieldName = "CoopCompTemplate_Id", TextValue = row["CoopCompTemplate_Id"].ToString() } });
                closeOnLink = true;
                Close();
            }
        }
    }
}
