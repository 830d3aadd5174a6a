/*
 * Trade subtype directory item: IdNameListItem supplies its fields and stream format, and OutRead
 * lets list readers build each element from the stream.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Подвид торгов (элемент справочника).
    /// </summary>
    public class TradeSubType : IdNameListItem
    {
        public TradeSubType()
        {
        }

        public TradeSubType(Stream stream)
        {
            Read(stream);
        }

        public override ISerializableListItem OutRead(Stream stream)
        {
            return new TradeSubType(stream);
        }
    }
}
