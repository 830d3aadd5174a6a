/*
 * Plain holder of the order values used to check whether an order may be edited: ids, status,
 * owner, creator, a cooperative flag and a signature count.
 */
namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Класс с данными для проверки возможности изменения заказа
    /// </summary>
    public class OrderDataForAllowEditCheck: BaseDataClass
    {
        /// <summary>
        /// Sets nothing, so the row state is whatever the base constructor leaves.
        /// </summary>
        public OrderDataForAllowEditCheck()
        {

        }

        public int OrderId { get; set; }

        public int CustId { get; set; }

        public string OrderStatus { get; set; }

        public string Owner { get; set; }

        public bool IsCoopOrder { get; set; }

        public int OrderCreator { get; set; }
        
        public int SignsCount { get; set; }
        
        public string OrderCreatorUserId { get; set; }        
    }
}
