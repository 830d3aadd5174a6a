/*
 * A reference-list item whose fields IdNameListItem reads and writes; OutRead gives list reading a
 * way to build each entry from the stream.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Вид поставки (работ) (элемент справочника).
    /// </summary>
    public class DeliveryWorksType : IdNameListItem
    {
        public DeliveryWorksType()
        {
        }

        public DeliveryWorksType(Stream stream)
        {
            Read(stream);
        }

        public override ISerializableListItem OutRead(Stream stream)
        {
            return new DeliveryWorksType(stream);
        }
    }
}
