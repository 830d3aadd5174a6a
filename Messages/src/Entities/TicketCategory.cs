using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class TicketCategory : BaseDataClass, ISerializableListItem
    {
        public int CategoryId { get; set; }

        int _parentCategoryId;
        public int ParentCategoryId
        {
            get { return _parentCategoryId; }
            set
            {
                // Each setter records a change through SetState before it assigns, so it compares
                // the new value with the old one.
                SetState(value, _parentCategoryId);
                _parentCategoryId = value;
            }
        }

        string _categoryName;
        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                SetState(value, _categoryName);
                _categoryName = value;
            }
        }

        bool _actual;
        public bool Actual
        {
            get { return _actual; }
            set
            {
                SetState(value, _actual);
                _actual = value;
            }
        }

        public bool IsHeadLevel { get; set; }


        public bool IsDeleted
        {
            get { return RowState == DataRowState.Deleted; }
        }

        public bool IsNew
        {
            get { return RowState == DataRowState.Added || CategoryId < 0; }
        }

        /// <summary>
        /// A null Questions list counts as having no questions.
        /// </summary>
        public bool HasQuestions
        {
            get
            {
                return (Questions?.Count ?? 0) > 0;
            }
        }

        public List<Question> Questions { get; set; } = new List<Question>();

        public TicketCategory()
            : base()
        {
            CategoryName = String.Empty;
        }

        public TicketCategory(Stream stream)
        {
            Read(stream);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // The state is taken before the setters run and set again at the end. Setting
            // properties during Read would otherwise mark the category as changed.
            var rowState = (DataRowState)_reader.ReadInt32();

            CategoryId = _reader.ReadInt32();
            ParentCategoryId = _reader.ReadInt32();
            CategoryName = _reader.ReadString();
            Actual = _reader.ReadBoolean();
            // Questions are appended to the existing list, which starts empty in a new instance.
            var questiionsCount = _reader.ReadInt32();
            for (int i = 0; i < questiionsCount; i++)
            {
                Questions.Add(new Question(stream));
            }

            RowState = rowState;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(CategoryId);
            _writer.Write(ParentCategoryId);
            _writer.Write(CategoryName);
            _writer.Write(Actual);
            // Questions must be non-null here. Unlike HasQuestions, this line has no null check.
            _writer.Write(Questions.Count);
            foreach (var question in Questions)
            {
                question.Write(stream);
            }
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new TicketCategory(stream);
        }
    }
}
