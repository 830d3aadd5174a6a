/*
 * Backs an order attribute edited through a drop-down list, building the list of allowed values
 * and tracking which one is selected. The base constructor stores the attribute and the full enum
 * list, then InitData runs only when enum rows exist for this attribute's id. Those rows are
 * filtered by id, the stored text value is appended if it is not among them, and FillSelectedItems
 * hands the result to SetItemSource. SetItemSource publishes the list and selects the entry whose
 * value equals the text. RefreshData then re-announces the bound properties. The complement, fill,
 * set-source and refresh steps are virtual so the multi-select subclass can change them, and
 * GetDocumentAttribEnums lets it hide items that do not fit the current order.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs
{
    /// <summary>
    /// Реализует тип аттрибута как комбобокс и мульти-комбобокс
    /// </summary>
    public class HeadAttribComboboxVM : HeadAttribVM
    {
        /// <summary>
        /// Заполняет ComboboxItemSource с учетом добавленных в существующую модель строк
        /// </summary>
        protected void FillComboboxItemSource()
        {
            // Only enum rows whose attribute id equals this attribute's id are offered, then the
            // current text is merged in before selection so the selected value always has a
            // matching entry.
            FillSelectedItems(ComplementComboboxItemSource(DocumentAttribEnums.Where(a => a.Document_Attrib_Id == Source.DocumentAttrib_Id)));
        }

        /// <summary>
        /// Заполняет ComboboxSelectedItem и ComboboxSelectedItems в наследниках
        /// </summary>
        /// <param name="itmssrc">ItemsSource</param>
        protected virtual void FillSelectedItems(IEnumerable<DocumentAttribEnums> itmssrc)
        {
            // The base version only sets the item source; the multi-select subclass overrides this
            // to pick a different filling path for some field names.
            SetItemSource(itmssrc);
        }

        /// <summary>
        /// Для создания ComboBoxItemSource, когда ComboBoxSelectedItem содержит пользовательское значение
        /// </summary>
        protected virtual IEnumerable<DocumentAttribEnums> ComplementComboboxItemSource(IEnumerable<DocumentAttribEnums> itmssrc)
        {
            // Keeps a free-typed value visible: with enum values "A" and "B" and a stored text of
            // "C", the list becomes A, B, C; with text "A" it stays A, B; blank text adds nothing.
            if (!string.IsNullOrWhiteSpace(TextValue))
            {
                if (!itmssrc.Any(x => x.DocumentAttribEnums_Value == Source.Attrib_TextValue))
                {
                    itmssrc = itmssrc.Concat(new List<DocumentAttribEnums>()
                    {
                        new DocumentAttribEnums() { Document_Attrib_Id = Source.DocumentAttrib_Id, DocumentAttribEnums_Value = TextValue }
                    });
                }
            }

            return itmssrc;
        }

        protected virtual void SetItemSource(IEnumerable<DocumentAttribEnums> itmssrc)
        {
            // The setter ignores a list equal to the current one, so unchanged data raises no
            // notification.
            ComboboxItemSource = itmssrc;
            // Blank text leaves any earlier selection in place rather than clearing it.
            if (!string.IsNullOrWhiteSpace(TextValue))
            {
                if ((ComboboxSelectedItem as DocumentAttribEnums)?.DocumentAttribEnums_Value != TextValue)
                {
                    // Reached only when the current selection's value differs from the text;
                    // FirstOrDefault yields null if no entry has that value.
                    ComboboxSelectedItem = itmssrc.FirstOrDefault(x => x.DocumentAttribEnums_Value == TextValue);
                }
            }
        }

        /// <summary>
        /// Iterator with deferred execution, so the order flags and positions are read each time
        /// the result is enumerated, not when this method is called; items with any other field
        /// name pass through unchanged.
        /// </summary>
        protected IEnumerable<DocumentAttribEnums> GetDocumentAttribEnums(IEnumerable<DocumentAttribEnums> itmssrc)
        {
            foreach (var item in itmssrc)
            {
                switch (item.Document_Attrib_FieldName)
                {
                    case "CertifiedCopyAuthorization":
                        if (this.OrderData.IsMedicalProduct == true || this.OrderData.IsDrugPurchase == true)
                        {
                            yield return item;
                        }
                        break;

                    case "AccompanyingDocMedProduct":

                        if (this.OrderData.IsDrugPurchase == true)
                        {
                            yield return item;
                        }
                        break;
                    case "DocConfirmingWarranty":
                        // A missing QualityAssurance head row gives an empty label, which drops
                        // this item just like a blank text value.
                        var label = this.OrderData.Order_Head.Find(x => x.Document_Attrib_FieldName == "QualityAssurance")?.Attrib_TextValue ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(label))
                        {
                            yield return item;
                        }
                        break;
                    case "DocConfirmingSafety":
                        // Kept when at least one order position has a TruCode from this fixed
                        // list; the array is rebuilt for every position tested.
                        if (this.OrderData.Positions.Any(p => (new[]
                                                                {
                                                                    "01.47.21.000-00000001",
                                                                    "10.12.10.000-00000009",
                                                                    "10.11.11.110-00000007",
                                                                    "10.11.11.120-00000007",
                                                                    "10.11.12.110-00000007",
                                                                    "10.11.13.110-00000007",
                                                                    "10.11.13.130-00000007",
                                                                    "10.11.20.110-00000002",
                                                                    "10.11.20.120-00000002"
                                                                }.Contains(p.TruCode))))
                        {
                            yield return item;
                        }
                        break;
                    case "QualityCertificateProduct":
                        if (this.OrderData.Positions.Any(p => (new[]
                                                                {
                                                                    "10.61.33.111-00000004",
                                                                    "10.61.32.117-00000004",
                                                                    "10.61.32.116-00000006",
                                                                    "10.61.32.115-00000004",
                                                                    "10.61.32.113-00000005",
                                                                    "10.61.32.111-00000003",
                                                                    "10.61.31.111-00000001",
                                                                    "10.61.31.110-00000001",
                                                                    "10.61.21.110-00000001",
                                                                    "10.61.22.110-00000001",
                                                                    "10.61.22.120-00000001",

                                                                }.Contains(p.TruCode))))

                        {
                            yield return item;
                        }
                        break;
                    case "CertificateApprovalMeasuring":
                        // The null-conditional means an order with no competition group fails this
                        // name test, leaving only the medical-product flag.
                        if (this.OrderData.IsMedicalProduct == true || this.OrderData.CompetitionGroup?.Name == "Прочее")
                        {
                            yield return item;
                        }
                        break;
                    default:
                        yield return item;
                        break;
                }
            }
        }

        protected virtual void RefreshData()
        {
            // Notifications are raised unconditionally so bindings re-read values that were set
            // during construction.
            OnPropertyChanged(nameof(ComboboxItemSource));
            OnPropertyChanged(nameof(TextValue));
            OnPropertyChanged(nameof(ComboboxSelectedItem));
        }

        /// <summary>
        /// Информацию об управлении видимостью аттрибутов
        /// </summary>
        public FullOrderData OrderData { get; set; }

        /// <summary>
        /// Коллекция энумераторов для свойства, задает ItemsSource для комбобоксов и мульти-комбобоксов под аттрибуты
        /// </summary>
        public IEnumerable<DocumentAttribEnums> ComboboxItemSource
        {
            get => _comboboxItemSource;
            set
            {
                // A null value is always stored and announced; a non-null value is skipped only
                // when it matches the current list element by element under the default equality
                // comparer.
                if (value != null)
                {
                    if (_comboboxItemSource?.SequenceEqual(value) == true)
                    {
                        return;
                    }
                }

                _comboboxItemSource = value;
                OnPropertyChanged(nameof(ComboboxItemSource));
            }
        }

        /// <summary>
        /// Выбранное значения для свойства, задает SelectedItem для комбобоксов
        /// </summary>
        public object ComboboxSelectedItem
        {
            get => _comboboxSelectedItem;
            set
            {
                _comboboxSelectedItem = value;
                OnPropertyChanged(nameof(ComboboxSelectedItem));
            }
        }


        /// <summary>
        /// The base constructor sets Source and the enum list first, because InitData reads both.
        /// </summary>
        public HeadAttribComboboxVM(Uniform_Head source, List<DocumentAttribEnums> enums, FullOrderData orderData) : base(source, enums)
        {
            OrderData = orderData;
            // InitData calls virtual members, so a subclass's overrides run here, before that
            // subclass's own constructor body.
            InitData();
        }

        private void InitData()
        {
            // With no enum rows for this attribute, the item source stays the initial empty list
            // and nothing is selected.
            if (DocumentAttribEnums.Any(a => a.Document_Attrib_Id == Source.DocumentAttrib_Id))
            {
                FillComboboxItemSource();
                RefreshData();
            }
        }

        private IEnumerable<DocumentAttribEnums> _comboboxItemSource = new List<DocumentAttribEnums>();

        private object _comboboxSelectedItem;
    }
}
