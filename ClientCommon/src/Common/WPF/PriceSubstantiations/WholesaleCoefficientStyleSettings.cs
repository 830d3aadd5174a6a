/*
 * Supplies a DevExpress combo box style whose only custom item is a WholesaleCoefficientItem, an
 * empty-value entry. The style sets the item's DisplayText to the editor's NullText, while the
 * item's GetDisplayTextInternal override returns a fixed label.
 */
using DevExpress.Xpf.Editors;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.PriceSubstantiations
{
    class WholesaleCoefficientStyleSettings : ComboBoxStyleSettings
    {
        protected override IEnumerable<CustomItem> GetCustomItems(LookUpEditBase editor)
        {
            List<CustomItem> result = new List<CustomItem>();
            result.Add(new WholesaleCoefficientItem()
            {
                DisplayText = editor.NullText
            });
            return result;
        }
    }

    class WholesaleCoefficientItem : EmptyItem
    {
        protected override string GetDisplayTextInternal()
        {
            return "Без надбавок";
        }
    }
}
