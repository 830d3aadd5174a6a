/*
 * Holds one position of a lot as plain settable properties, linked to its lot through Parent and
 * ParentID and to a PositionOrder through Source. Only IsNew and IsChanged have logic: they call
 * the base OnChanged when their value really changes, and AllPropertyChanged raises change
 * notifications for those two properties.
 */
namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Позиция лота торгов
    /// </summary>
    public class PositionComp : BaseObjForCollection, IHaveParent
    {
        private bool _isNew;
        private bool _isChanged;

        public override string GetName()
        {
            // Example: Code "12" and Name "Paper" give Позиция:12 "Paper"; a null Code or Name
            // leaves its place empty.
            return string.Format("Позиция:{0} \"{1}\"", Code, Name);
        }

        public int ParentID { get; set; }
        public LotComp Parent { get; set; }

        /// <summary>
        /// Позиция заявки, из которой сделана эта
        /// </summary>
        public PositionOrder Source { get; set; }
        public string Name { get; set; }
        public decimal? Quantity { get; set; }
        public decimal MaxPrice { get; set; }
        public decimal Summ { get; set; }
        public string Code { get; set; }
        public int? NodeId { get; set; }
        public string NodeName { get; set; }
        public string MeasureUnits { get; set; }
        public int CatalogType { get; set; }
        public string CustomerName { get; set; }
        public bool MustSpecifyDrugPackage { get; set; }
        public string SpecifyDrugPackageReason { get; set; }
        public string CatalogMnnName { get; set; }
        public string OKVEDCode { get; set; }
        public int? OKVEDId { get; set; }
        public string OKVEDName { get; set; }
        public int? CatalogTRUId { get; set; }
        public string AddCharacteristicInfoReason { get; set; }
        public string TRUCode { get; set; }
        public string TRUName { get; set; }
        public int? CatalogJnvlpId { get; set; }
        public string CatalogJnvlpName { get; set; }
        public bool? IsJNVLP { get; set; }
        public int? MnnId { get; set; }
        public string DrugChangeReasonName { get; set; }
        public string DrugChangeGrlsRef { get; set; }
        public string DrugChangeComment { get; set; }
        public bool HasNumericAmount { get; set; }

        /// <summary>
        /// Позиция добавлена в лот и ещё не сохранена
        /// </summary>
        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                // Assigning the current value again is ignored, so repeated sets do not call
                // OnChanged.
                if (value != _isNew)
                {
                    _isNew = value;
                    OnChanged(null, null);
                }
            }
        }

        public bool IsChanged
        {
            get { return _isChanged; }
            set
            {
                if (value != _isChanged)
                {
                    _isChanged = value;
                    // Same rule as IsNew: OnChanged runs with null arguments only when the flag
                    // flips.
                    OnChanged(null, null);
                }
            }
        }

        public override void AllPropertyChanged()
        {
            // Only these two flags are announced; the other properties raise no notification in
            // this class.
            OnPropertyChanged("IsNew");
            OnPropertyChanged("IsChanged");
        }
    }
}
