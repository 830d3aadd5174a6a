/*
 * Holds a list of reason entries, each an id, description, required-comment flag and comment, and
 * moves it to and from a binary stream. The Stream and BinaryReader constructors fill the list
 * through Read. Write emits the same layout: an Int32 count, then for each entry an Int32, a
 * length-prefixed string, a Boolean and a second string. The list is also exposed to data contract
 * serialization, through both the private field and the property.
 */
using Velvotra.Messages.Entities;
using Velvotra.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    [DataContract]
    public class CandidateAccessReasonsData : BaseDataClass, ISelfSerializable
    {
        [DataMember(Name = nameof(_rg3List))]
        private List<RG3Class> _rg3List = new List<RG3Class>();

        public CandidateAccessReasonsData()
        {
        }

        public CandidateAccessReasonsData(Stream stream)
        {
            Read(stream);
        }
        [DataMember(Name = nameof(RG3))]
        public List<RG3Class> RG3
        {
            get { return _rg3List; }
            set { _rg3List = value; }
        }

        /// <summary>
        /// Sealed, so the constructors' calls to Read cannot reach an override in a derived class.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }
        public CandidateAccessReasonsData(BinaryReader br)
        {
            Read(br);
        }

        public sealed override void Read(BinaryReader reader)
        {
            // Entries are appended to the existing list rather than replacing it, so reading twice
            // into one instance doubles them. A zero or negative count adds nothing.
            var countRg3 = reader.ReadInt32();

            for (var i = 0; i < countRg3; i++)
            {
                var rg3Id = reader.ReadInt32();
                var rg3Description = reader.ReadString();
                var rg3RequiredComment = reader.ReadBoolean();
                var rg3Comment = reader.ReadString();

                RG3.Add(new RG3Class(rg3Id, rg3Description, rg3RequiredComment, rg3Comment));
            }
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(_rg3List.Count);

            foreach (var element in _rg3List)
            {
                bw.Write(element.Id);
                bw.Write(element.Description);
                bw.Write(element.RequiredComment);
                // A null comment is written as an empty string, so it reads back as empty rather
                // than null.
                bw.Write(element.Comment ?? string.Empty);
            }
        }

        public class RG3Class
        {
            [DataMember(Name = nameof(Id))]
            public int Id { get; internal set; }
            [DataMember(Name = nameof(Description))]
            public string Description { get; internal set; }
            [DataMember(Name = nameof(RequiredComment))]
            public bool RequiredComment { get; internal set; }
            [DataMember(Name = nameof(Comment))]
            public string Comment { get; internal set; }

            public RG3Class(int id, string description, bool requiredComment, string comment)
            {
                Id = id;
                Description = description;
                RequiredComment = requiredComment;
                Comment = comment;
            }
        }
    }
}
