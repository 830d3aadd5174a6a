/*
 * Carries two lookup lists, Status and EnumOKEU, and writes and reads them through the
 * BaseDirectories collection helpers in a fixed order, Status first.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Справочники формы разноски справки о нормировании
    /// </summary>
    public class RationingDirectories : BaseDirectories
    {
        /// <summary>
        /// Статусы. 1 – Черновик; 2 – Опубликована
        /// </summary>
        public List<MyItems> Status { get; set; }

        public List<MyItems> EnumOKEU { get; set; }

        public RationingDirectories()
        {
            Status = new List<MyItems>();
            EnumOKEU = new List<MyItems>();
        }

        public RationingDirectories(Stream stream)
        {
            // Reuses an existing reader if one is already set; otherwise it binds a new one to
            // this stream.
            _reader = _reader ?? new BinaryReader(stream);

            Status = GetCollectionFromStream<MyItems>(stream);
            EnumOKEU = GetCollectionFromStream<MyItems>(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = _writer ?? new BinaryWriter(stream);

            SetCollectionToStream(Status, stream);
            SetCollectionToStream(EnumOKEU, stream);
        }
    }
}
