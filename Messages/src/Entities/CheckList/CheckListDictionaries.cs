/*
 * Holds the lookup lists a checklist editor needs: statuses, national projects, item attributes
 * and investment programs. Write sends them as four count-prefixed collections in that fixed
 * order, and the stream constructor reads them back through the inherited collection helpers.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.CheckList
{
    public class CheckListDictionaries : BaseDirectories
    {
        public List<ObjectStatus> Status { get; set; }
        public List<NationalProject> NationalProjects { get; set; }
        public List<CheckListItemAttrib> Attribs { get; set; }
        public List<MyItems> InvestPrograms { get; set; }

        public CheckListDictionaries()
        {
            Status = new List<ObjectStatus>();
            NationalProjects = new List<NationalProject>();
            Attribs = new List<CheckListItemAttrib>();
            InvestPrograms = new List<MyItems>();
        }

        public CheckListDictionaries(Stream stream)
        {
            // The reader and writer are created only if not already set, and the helper calls for
            // the same stream then share them.
            _reader = _reader ?? new BinaryReader(stream);
            Status = GetCollectionFromStream<ObjectStatus>(stream);
            NationalProjects = GetCollectionFromStream<NationalProject>(stream);
            Attribs = GetCollectionFromStream<CheckListItemAttrib>(stream);
            InvestPrograms = GetCollectionFromStream<MyItems>(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = _writer ?? new BinaryWriter(stream);
            SetCollectionToStream(Status, stream);
            SetCollectionToStream(NationalProjects, stream);
            SetCollectionToStream(Attribs, stream);
            SetCollectionToStream(InvestPrograms, stream);
        }

    }
}
