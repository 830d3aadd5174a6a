using System.Windows;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Размеры элементов разметки
    /// </summary>
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Естественный размер элемента без ограничений (например, ширина текста TextBlock в одну строку)
        /// </summary>
        public static Size GetVisualSize(this FrameworkElement element)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return element.DesiredSize;
        }
    }
}
