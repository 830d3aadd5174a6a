/*
 * Reference-list item for a kind of financial support. The stream constructor fills the item
 * through the inherited Read, and OutRead returns a new item read that way.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Вид финансового обеспечения (элемент справочника).
    /// </summary>
    public class FinansSupportType : IdNameListItem
    {
        public FinansSupportType()
        {
        }

        public FinansSupportType(Stream stream)
        {
            Read(stream);
        }

        public override ISerializableListItem OutRead(Stream stream)
        {
            return new FinansSupportType(stream);
        }
    }
}
