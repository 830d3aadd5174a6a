// Added for ComissionSamplesForm, moved here from ClientOperator: its toolbar names these images in ClientOperator's
// resources; here they are ClientCommon's images of the same use.
using System.Drawing;

namespace Velvotra.Client.Operator.Properties
{
    internal static class Resources
    {
        internal static Bitmap save_16x16 => global::Velvotra.Common.Properties.Resources.save;

        internal static Bitmap refresh => global::Velvotra.Common.Properties.Resources.refresh;

        internal static Bitmap add_16x16 => global::Velvotra.Common.Properties.Resources.add;

        internal static Bitmap delete_16x16 => global::Velvotra.Common.Properties.Resources.delete;
    }
}
