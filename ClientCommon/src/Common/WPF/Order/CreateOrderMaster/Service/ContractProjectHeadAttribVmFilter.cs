/*
 * Decides whether a head attribute is shown by reading, through reflection, a public instance
 * property of the visibility tools object whose name equals the attribute's field name.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Messages.Entities;
using System.Reflection;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public class ContractProjectHeadAttribVmFilter : IHeadAttribVmFilter
    {
        protected ContractProjectOrderMasterItemVisibilityTools VisibilityTools { get; }

        public ContractProjectHeadAttribVmFilter(ContractProjectOrderMasterItemVisibilityTools visibilityTools)
        {
            VisibilityTools = visibilityTools;
        }

        public bool IsVisibleHeadAttrib(Uniform_Head source)
        {
            var property = VisibilityTools?.GetType().GetProperty(source.Document_Attrib_FieldName, BindingFlags.Public | BindingFlags.Instance);
            var value = property?.GetValue(VisibilityTools) as bool?;
            // A missing tools object, a missing property or a value that is not bool all give
            // true, so unknown fields stay visible; only a property returning false hides one.
            return value != null ? value.Value : true;
        }
    }
}
