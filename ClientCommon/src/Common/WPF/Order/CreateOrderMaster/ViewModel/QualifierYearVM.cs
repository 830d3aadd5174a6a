using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Строка КБК заказа в разделе "Финансирование".
    /// </summary>
    public class QualifierYearVM : BaseViewModel
    {
        public QualifierYearVM(QualifierYear qualifier)
        {
            Qualifier = qualifier;
        }

        public QualifierYear Qualifier { get; }

        public int Id => Qualifier.Id;

        public string QualifierCode => Qualifier.Code;

        /// <summary>
        /// Переносит правку из копии в строку заказа.
        /// </summary>
        public void CommitChanges(QualifierYear edit)
        {
            Qualifier.CommitChanges(edit);
            OnPropertyChanged(nameof(Qualifier));
            OnPropertyChanged(nameof(QualifierCode));
        }
    }
}
