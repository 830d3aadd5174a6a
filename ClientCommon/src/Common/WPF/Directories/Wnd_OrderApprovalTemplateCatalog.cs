// Written from its callers: the order approval templates (main menu). Templates are
// added, renamed and deleted here and saved by SaveOrderApprovalTemplate (a changed template is fetched
// whole by GetOrderApprovalTemplate first) and DeleteOrderApprovalTemplateById; a new template belongs to the selected
// authorized agency. The catalog's rows carry Id and Name, as the order approvals window reads them.
using System;
using System.Data;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_OrderApprovalTemplateCatalog : DirectoryWindow
    {
        public Wnd_OrderApprovalTemplateCatalog()
            : base("Шаблоны согласования заявок", false, () => ServerProxyCommon.Instance.GetOrderApprovalTemplateCatalog(null))
        {
            EnableEditing(changes =>
            {
                foreach (DataRow row in changes.ChangedRows.Rows)
                {
                    switch (row.RowState)
                    {
                        case DataRowState.Deleted:
                            ServerProxyCommon.Instance.DeleteOrderApprovalTemplateById(Convert.ToInt32(row["Id", DataRowVersion.Original]));
                            break;
                        case DataRowState.Modified:
                            OrderApprovalTemplate template = ServerProxyCommon.Instance.GetOrderApprovalTemplate(Convert.ToInt32(row["Id"]));
                            template.Name = row["Name"] as string;
                            ServerProxyCommon.Instance.SaveOrderApprovalTemplate(template);
                            break;
                        case DataRowState.Added:
                            ServerProxyCommon.Instance.SaveOrderApprovalTemplate(new OrderApprovalTemplate { Name = row["Name"] as string ?? string.Empty, CustId = GlobalOperatorInfo.SelectedAuthorizedAgencyId });
                            break;
                    }
                }
            }, null);
        }
    }
}
