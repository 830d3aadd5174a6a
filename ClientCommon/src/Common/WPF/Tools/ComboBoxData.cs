/*
 * Holds three strings that name a combo box's display member, value member and items source.
 */
namespace Velvotra.Common.WPF.Tools
{
    public class ComboBoxData
    {
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public string ItemsSource { get; set; }
    }
}
