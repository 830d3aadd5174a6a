/*
 * Holds the list of session types and moves it as one collection through the base class helpers.
 * Write emits it, and the stream constructor reads it back.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class SessionDirectories : BaseDirectories
    {

        /// <summary>
        /// Справочник типов сессий
        /// </summary>
        public List<MyItems> SessionTypes { get; set; }

        public SessionDirectories()
        {
            SessionTypes = new List<MyItems>();
        }

        public SessionDirectories(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);
            // The list is taken entirely from the stream, with no empty list created beforehand.
            SessionTypes = this.GetCollectionFromStream<MyItems>(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = _writer ?? new BinaryWriter(stream);
            this.SetCollectionToStream(SessionTypes, stream);
        }
    }
}
