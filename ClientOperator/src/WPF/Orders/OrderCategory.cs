namespace Velvotra.Entities
{
    /// <summary>
    /// Строка цветовой легенды реестра заявок: категория заявки и её цвет.
    /// </summary>
    public class OrderCategory
    {
        public string CategoryName { get; set; }

        public string CategoryColor { get; set; }
    }
}
