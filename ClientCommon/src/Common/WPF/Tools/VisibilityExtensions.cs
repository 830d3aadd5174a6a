using System.Windows;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Видимость по признаку (как Utils.BoolToVisibility)
    /// </summary>
    public static class VisibilityExtensions
    {
        public static Visibility BoolToVisibility(this bool value)
        {
            return Utils.BoolToVisibility(value);
        }
    }
}
