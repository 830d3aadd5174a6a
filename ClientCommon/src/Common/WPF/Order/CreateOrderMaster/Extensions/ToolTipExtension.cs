/*
 * Declares an attached string property "Field", with an empty-string default, that XAML elements
 * can carry and read through the static GetField and SetField accessors.
 */
using System.Windows;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Extensions
{
    public class ToolTipExtension : DependencyObject
    {
        /// <summary>
        /// The property is keyed on this owner type, so it is separate from HighlightingExtension's
        /// "Field".
        /// </summary>
        public static readonly DependencyProperty FieldProperty = DependencyProperty.RegisterAttached(
            "Field", typeof(string), typeof(ToolTipExtension), new PropertyMetadata(""));

        public static string GetField(DependencyObject d)
        {
            return (string)d.GetValue(FieldProperty);
        }

        public static void SetField(DependencyObject d, string value)
        {
            d.SetValue(FieldProperty, value);
        }
    }
}
