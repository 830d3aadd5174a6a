/*
 * Carries two lookup lists used when deciding on an offer, rejection reasons and offer statuses,
 * and moves them in a length-prefixed binary layout. The BinaryReader constructor and
 * Write(BinaryWriter) must stay in step. The layout is the reason count, then for each reason its
 * id, description, required-comment flag and comment, then the status count, then for each status
 * its id and name. The Stream overloads only wrap the stream, so reading and writing start
 * wherever the stream is positioned.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Votings
{
    //справочники для решения по предложению: причины отклонения (как у CandidateAccessReasonsData) и статусы предложения
    [DataContract]
    public class OffersReasonsData : ISerializable
    {
        [DataMember(Name = nameof(RG3))]
        public List<RG3Class> RG3 { get; set; } = new List<RG3Class>();

        [DataMember(Name = nameof(Statuses))]
        public List<StatusClass> Statuses { get; set; } = new List<StatusClass>();

        public OffersReasonsData()
        {
        }

        //чтение с текущего места потока (CandidateCoverDirectories)
        public OffersReasonsData(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        //порядок полей тот же, что пишет Write: причины, затем статусы
        public OffersReasonsData(BinaryReader reader)
        {
            // Each list is preceded by its Int32 count; a count of zero skips the loop and leaves
            // the list empty.
            var countRg3 = reader.ReadInt32();
            for (var i = 0; i < countRg3; i++)
                RG3.Add(new RG3Class(reader.ReadInt32(), reader.ReadString(), reader.ReadBoolean(), reader.ReadString()));

            var countStatuses = reader.ReadInt32();
            for (var i = 0; i < countStatuses; i++)
                Statuses.Add(new StatusClass(reader.ReadString(), reader.ReadString()));
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(RG3.Count);
            foreach (var element in RG3)
            {
                bw.Write(element.Id);
                bw.Write(element.Description);
                bw.Write(element.RequiredComment);
                // A null comment is written as an empty string because BinaryWriter.Write(string)
                // throws on null; after a round trip such a comment reads back as empty, not null.
                bw.Write(element.Comment ?? string.Empty);
            }

            bw.Write(Statuses.Count);
            foreach (var status in Statuses)
            {
                bw.Write(status.Id);
                bw.Write(status.Name);
            }
        }

        /// <summary>
        /// Setters are internal, so code outside this assembly fills entries only through the
        /// constructor, whose argument order matches the order the reader consumes the fields.
        /// </summary>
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

        //статус предложения: ACCEPTED, REJECTED ...
        public class StatusClass
        {
            [DataMember(Name = nameof(Id))]
            public string Id { get; internal set; }
            [DataMember(Name = nameof(Name))]
            public string Name { get; internal set; }

            public StatusClass(string id, string name)
            {
                Id = id;
                Name = name;
            }
        }
    }
}
