using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Carries no logic of its own; reading and writing come from BaseCounterCollection.
    /// </summary>
    public class PurchaseTemplateCollection : BaseCounterCollection<PurchaseTemplate>
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public PurchaseTemplateCollection()
            : base()
        {
            ;
        }

        /// <summary>
        /// Конструктор для чтения коллекции из потока
        /// </summary>
        /// <param name="stream"></param>
        public PurchaseTemplateCollection(Stream stream)
            : base(stream)
        {
            ;
        }
    }
}
