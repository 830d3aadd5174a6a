/*
 * Internal, settable change counter; IEntityCustom exposes the same count read-only.
 */
namespace Velvotra.Common.WPF.Tools.DataSource
{
    internal interface IEntityChanges
    {
        int Changes { set; get; }
    }
}
