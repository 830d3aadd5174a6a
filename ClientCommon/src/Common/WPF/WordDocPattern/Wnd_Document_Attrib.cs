// Written from its callers: the attributes of documents (main menu and the document patterns tab).
// As Document_Attrib form (out of the build, written for an older attribute API) did, the attributes of the
// authorized agency's template set (GetTemplate) are edited and saved by DeleteAttribute, AddAttribute and ChangeAttribute.
using System.Linq;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.WordDocPattern
{
    public class Wnd_Document_Attrib : DirectoryWindow
    {
        public Wnd_Document_Attrib()
            : base("Атрибуты документов", false, () => ServerProxyCommon.Instance.GetTemplate(GlobalOperatorInfo.SelectedAuthorizedAgencyId).Attrib)
        {
            EnableEditing(changes =>
            {
                foreach (Attributes attribute in changes.Deleted.Cast<Attributes>())
                    ServerProxyCommon.Instance.DeleteAttribute(attribute.AttributeId);
                foreach (Attributes attribute in changes.Added.Cast<Attributes>())
                    ServerProxyCommon.Instance.AddAttribute(attribute);
                foreach (Attributes attribute in changes.Changed.Cast<Attributes>())
                    ServerProxyCommon.Instance.ChangeAttribute(attribute);
            }, () => new Attributes { Visible = true });
        }
    }
}
