using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class TicketDictionaries : BaseDirectories
    {
        public List<TicketCategory> TicketCategories { get; set; }
        public List<TypeEntity> TypeEntityList { get; set; }


        public override void Write(Stream stream)
        {
            // The writer is reused if one already exists, so an older writer may still point at an
            // earlier stream.
            _writer = _writer ?? new BinaryWriter(stream);

            SetCollectionToStream(TicketCategories, stream);
            SetCollectionToStream(TypeEntityList, stream);
        }

        public TicketDictionaries()
        {
            // The ?? keeps any value that base-class construction may already have set.
            TicketCategories = TicketCategories ?? new List<TicketCategory>();
            TypeEntityList = TypeEntityList ?? new List<TypeEntity>();
        }

        public TicketDictionaries(Stream stream)
        {
            // The collections are read in the same order Write puts them: categories, then entity
            // types.
            _reader = _reader ?? new BinaryReader(stream);

            TicketCategories = GetCollectionFromStream<TicketCategory>(stream);
            TypeEntityList = GetCollectionFromStream<TypeEntity>(stream);
        }
    }
}
