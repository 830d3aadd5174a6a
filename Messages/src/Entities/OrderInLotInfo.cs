using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Дополнительные данные экрана заявок в лоте (GetOrderInLotAdditionalData). Вызывающие только
    /// передают объект дальше, поэтому полей у него нет.
    /// </summary>
    public class OrderInLotInfo : Velvotra.Serialization.ISerializable
    {
        public OrderInLotInfo()
        {
        }

        public OrderInLotInfo(Stream stream)
        {
        }

        public void Write(Stream stream)
        {
        }
    }
}
