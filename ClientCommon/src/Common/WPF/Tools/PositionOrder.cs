namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Позиция лота заявки
    /// </summary>
    public class PositionOrder : BaseObjForCollection, IHaveParent
    {
        private bool _isDeleted;
        private bool _isSelected;

        public override string GetName()
        {
            return string.Format("Позиция:{0} \"{1}\"", Code, Name);
        }

        public int ParentID { get; set; }
        public LotOrder Parent { get; set; }
        public int? CustLotNumer { get; set; }
        public string Name { get; set; }
        public decimal Quantity { get; set; }
        public decimal Summ { get; set; }
        public decimal MaxPrice { get; set; }
        public string Recipient { get; set; }
        public string Node_Name { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Удалённая позиция; удаление снимает выделение
        /// </summary>
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (value != _isDeleted)
                {
                    _isDeleted = value;
                    if (_isDeleted)
                        _isSelected = false;
                    OnChanged(null, null);
                }
            }
        }

        public override bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    // Снятие выделения позиции снимает его и с лота
                    if (Parent != null && value == false)
                        Parent.RestSelection();
                    _isSelected = value;
                    OnChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Меняет флаг выделения при выделении лота
        /// </summary>
        public void SetSelected(bool val)
        {
            if (val != _isSelected)
            {
                _isSelected = val;
                OnPropertyChanged("IsSelected");
            }
        }

        public override void AllPropertyChanged()
        {
            OnPropertyChanged("IsDeleted");
            OnPropertyChanged("IsSelected");
        }
    }
}
