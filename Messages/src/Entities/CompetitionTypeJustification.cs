/*
 * A reference-list item whose Id and name are read and written by IdNameListItem; OutRead lets
 * list reading create a new instance from the stream.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Обоснование выбора способа определения поставщика (элемент справочника).
    /// </summary>
    public class CompetitionTypeJustification : IdNameListItem
    {
        public CompetitionTypeJustification()
        {
        }

        public CompetitionTypeJustification(Stream stream)
        {
            Read(stream);
        }

        public override ISerializableListItem OutRead(Stream stream)
        {
            return new CompetitionTypeJustification(stream);
        }
    }
}
