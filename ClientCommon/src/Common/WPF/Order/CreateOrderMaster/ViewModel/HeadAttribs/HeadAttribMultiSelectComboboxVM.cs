/*
 * Extends the drop-down attribute so several values can be chosen, stored in the text value as one
 * string separated by ';'. Construction reaches the overrides through the base InitData: extra
 * typed values are appended to the list, and the text is split to preselect matching entries. The
 * "DocForCust" field first filters items against the order, then selects everything or adds only
 * required items. Items whose IsEnabled is false count as required. They are added back whenever
 * the selection list is assigned and again when the popup closes.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;
using System.Windows.Input;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs
{
    /// <summary>
    /// Реализует тип аттрибута как мульти-комбобокс
    /// </summary>
    public class HeadAttribMultiSelectComboboxVM : HeadAttribComboboxVM
    {
        /// <summary>
        /// Bound to the popup-closed event so required items are restored after the user edits the
        /// selection.
        /// </summary>
        public ICommand AttribComboCellTemplatePopupClosedCommand { get; }
        /// <summary>
        /// Выбранные значения для свойства, задает SelectedItems для комбобоксов/мульти-комбобоксов
        /// </summary>
        public List<object> ComboboxSelectedItems
        {
            get => _comboboxSelectedItems;
            set
            {
                // Null becomes an empty list; an element-wise equal list is skipped, so required
                // items are not re-added and no notification fires.
                if (value != null)
                {
                    if (_comboboxSelectedItems?.SequenceEqual(value) == true)
                    {
                        return;
                    }
                }

                _comboboxSelectedItems = value ?? new List<object>();
                // Appends required items into the list just stored, which is the caller's own list
                // object when one was passed in.
                AddRequiredItems();
                OnPropertyChanged(nameof(ComboboxSelectedItems));
            }
        }

        /// <summary>
        /// Field initializers run before the base constructor, so this list already exists when the
        /// base InitData calls the overrides.
        /// </summary>
        private List<object> _comboboxSelectedItems = new List<object>();

        public HeadAttribMultiSelectComboboxVM(Uniform_Head source, List<DocumentAttribEnums> enums, FullOrderData orderData) : base(source, enums, orderData)
        {
            AttribComboCellTemplatePopupClosedCommand = new RelayCommand(x =>
            {
                AttribComboCellTemplatePopupClosed();
            }, null);
        }

        protected override void SetItemSource(IEnumerable<DocumentAttribEnums> itmssrc)
        {
            var data = TextValue;
            ComboboxItemSource = itmssrc;
            if (!string.IsNullOrWhiteSpace(data))
            {
                // Text "A;B" selects the entries with values A and B, in item-source order; values
                // absent from the list are not selected.
                var elements = data.Split(';');
                ComboboxSelectedItems = itmssrc.Where(x => elements.Contains(x.DocumentAttribEnums_Value)).Select(x => x as object).ToList();
            }
        }

        /// <summary>
        /// Для создания ComboBoxItemSource, когда ComboBoxSelectedItem содержит пользовательское значение
        /// </summary>
        protected override IEnumerable<DocumentAttribEnums> ComplementComboboxItemSource(IEnumerable<DocumentAttribEnums> itmssrc)
        {
            if (!string.IsNullOrWhiteSpace(TextValue))
            {
                // Empty pieces are dropped, so "A;;C" gives A and C; each missing value is
                // appended once as a new entry tied to this attribute id.
                var elements = TextValue.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < elements.Length; i++)
                {
                    string str = elements[i];
                    if (!itmssrc.Any(a => a.DocumentAttribEnums_Value.Equals(str)))
                    {
                        var item = new DocumentAttribEnums()
                        {
                            Document_Attrib_Id = Source.DocumentAttrib_Id,
                            DocumentAttribEnums_Value = str
                        };

                        itmssrc = itmssrc.Concat(new[] { item });
                    }
                }
            }

            return itmssrc;
        }

        private void FillComboboxSelectedItems(IEnumerable<DocumentAttribEnums> enums)
        {
            // An empty selection takes every given item; otherwise only required items not yet
            // selected are added, and the text is then rebuilt from the selection joined with ';'.
            if (ComboboxSelectedItems.Any())
            {
                foreach (var enumItem in enums.Where(a => !a.IsEnabled == true))
                {
                    if (!ComboboxSelectedItems.Contains(enumItem))
                    {
                        ComboboxSelectedItems.Add(enumItem);
                    }
                }
            }
            else
            {
                ComboboxSelectedItems.AddRange(enums);
            }

            TextValue = string.Join(";", ComboboxSelectedItems);
        }

        protected override void RefreshData()
        {
            base.RefreshData();
            OnPropertyChanged(nameof(ComboboxSelectedItems));
        }

        protected override void FillSelectedItems(IEnumerable<DocumentAttribEnums> itmssrc)
        {
            switch (Source.Document_Attrib_FieldName)
            {
                case "DocForCust":
                    // For this field the filtered, order-dependent items become the list, the text
                    // picks the initial selection, and FillComboboxSelectedItems then selects all
                    // items if none matched, or adds only the required ones.
                    var enums = GetDocumentAttribEnums(itmssrc);
                    var fillItems = TextValue?.Split(';');
                    if (enums != null)
                    {
                        ComboboxItemSource = enums;
                        ComboboxSelectedItems = ComboboxItemSource.Where(x => fillItems != null && fillItems.Contains(x.DocumentAttribEnums_Value)).Select(s => s as object).ToList();
                    }
                    FillComboboxSelectedItems(ComboboxItemSource);
                    break;
                default:
                    SetItemSource(itmssrc);
                    break;
            }
        }

        public void AttribComboCellTemplatePopupClosed()
        {
            // Modifies the current list in place instead of assigning a new one, so the setter's
            // equality check and its notification are not used.
            foreach (var enumItem in ComboboxItemSource.Where(a => !a.IsEnabled == true))
            {
                if (!ComboboxSelectedItems.Contains(enumItem))
                {
                    ComboboxSelectedItems.Add(enumItem);
                }
            }
        }

        private void AddRequiredItems()
        {
            // Items whose IsEnabled is false are treated as required and always kept in the
            // selection.
            var requiredValues = ComboboxItemSource.Where(w => !w.IsEnabled == true);
            if (requiredValues.Any())
            {

                if (ComboboxItemSource != null)
                {
                    var resultSelectedValues = ComboboxSelectedItems.Select(s => s as DocumentAttribEnums);
                    ComboboxSelectedItems.AddRange(requiredValues.Where(w => !resultSelectedValues.Contains(w)));
                }
                else
                {
                    ComboboxSelectedItems = new List<object>();
                    ComboboxSelectedItems.AddRange(requiredValues);
                }
            }
        }
    }
}
