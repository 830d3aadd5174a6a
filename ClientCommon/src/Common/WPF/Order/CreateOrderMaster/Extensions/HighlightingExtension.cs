/*
 * Declares an attached string property "Field", registered with an empty-string default, that XAML
 * can set on any element through the static get and set accessors.
 */
using System.Windows;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Extensions
{
    public class HighlightingExtension : DependencyObject
    {
        /// <summary>
        /// The Get and Set method names follow the attached-property naming pattern for the "Field"
        /// name.
        /// </summary>
        public static readonly DependencyProperty FieldProperty = DependencyProperty.RegisterAttached(
            "Field", typeof(string), typeof(HighlightingExtension), new PropertyMetadata(""));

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
