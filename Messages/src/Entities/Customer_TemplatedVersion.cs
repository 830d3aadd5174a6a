namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Заказчик в списке заказчиков окна (по нему Uniform_Head.GetCustomer находит заказчика строки).
    /// </summary>
    public class Customer_TemplatedVersion
    {
        public int Id { get; set; }
    }
}
