/*
 * Holds one pricing substantiation method for a plan, with per-object row state tracking. It
 * stores the method's type, its name, the texts for applying it or for why it cannot be applied,
 * and a parent id. The four field-backed properties pass the old and new values to SetState before
 * storing, while Id and ParentId are plain. Write and Read share a fixed binary layout that starts
 * with the row state and ends with ParentId; Foundations and the selection flag are not part of
 * it. IsChanged, IsDeleted and Changed read or set the row state using Id and FoundationText.
 */
namespace Velvotra.Messages.Entities.Plan
{
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using JetBrains.Annotations;

    public class PlanSubstantiation : BaseDataClass
    {
        private SubstantiationMethodType _type;
        private string _name;
        private string _inabilityFoundationText;
        private string _foundationText;
        
        #region Props
        /// <summary>
        /// Идентификатор
        /// </summary>
        [UsedImplicitly]
        public int Id { get; set; }
        /// <summary>
        /// Тип обоснования
        /// </summary>
        [UsedImplicitly]
        public SubstantiationMethodType Type
        {
            get { return _type; }
            set
            {
                SetState(_type, value);

                _type = value;
            }
        }

        /// <summary>
        /// Название
        /// </summary>
        [UsedImplicitly]
        public string Name
        {
            get { return _name; }
            set
            {
                SetState(_name, value);

                _name = value;
            }
        }
			
        /// <summary>
        /// Ссылка на основание невозможности применения метода
        /// </summary>
        [UsedImplicitly]
        public string InabilityFoundationText
        {
            get { return _inabilityFoundationText; }
            set
            {
                SetState(_inabilityFoundationText, value);

                _inabilityFoundationText = value;
            }
        }

        /// <summary>
        /// Ссылка на основание применения метода
        /// </summary>
        [UsedImplicitly]
        public string FoundationText
        {
            get { return _foundationText; }
            set
            {
                SetState(_foundationText, value);

                _foundationText = value;
            }
        }

        /// <summary>
        /// Признак изменения объекта
        /// </summary>
        [UsedImplicitly]
        public bool IsChanged
        {
            get
            {
                // An object counts as changed unless it is Unchanged, an Added one with empty
                // FoundationText, or a Deleted one with a negative Id. For example, Added with
                // FoundationText "x" gives true, Deleted with Id -1 gives false, and Modified
                // gives true.
                return (RowState != DataRowState.Unchanged)
                       && (RowState != DataRowState.Added || !string.IsNullOrEmpty(FoundationText))
                       && (RowState != DataRowState.Deleted || Id >= 0);
            }
        }
        /// <summary>
        /// Признак удаления
        /// </summary>
        [UsedImplicitly]
        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// Ссылка на родителя
        /// </summary>
        [UsedImplicitly]
        public int ParentId { get; set; }

        /// <summary>
        /// Выбран ли данный метод
        /// </summary>
        [UsedImplicitly]
        private bool _isSelected { get; set; }

        /// <summary>
        /// Записи по формированию цены
        /// </summary>
        [UsedImplicitly]
        public List<string> Foundations { get; set; } = new List<string>();

        public bool IsSelected
        {
            // A non-empty FoundationText makes the method selected whatever the stored flag holds,
            // so setting IsSelected to false has no visible effect in that case.
            get { return !string.IsNullOrEmpty(FoundationText) || _isSelected; }
            set { _isSelected = value; }
        }

        #endregion

        public PlanSubstantiation(System.IO.Stream stream)
        {
            Read(stream);
        }

        public PlanSubstantiation()
        { }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
			
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write((int)_type);
            // Null strings are written as empty, so after a round trip through Read they come back
            // as "" rather than null.
            _writer.Write(Name ?? string.Empty);
            _writer.Write(InabilityFoundationText ?? string.Empty);
            _writer.Write(FoundationText ?? string.Empty);
            _writer.Write(ParentId);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // Row state is read first but stored only at the end, after the property setters below
            // have called SetState, so the final state is the one from the stream.
            var rowState = (DataRowState)_reader.ReadInt32();

            Id = _reader.ReadInt32();
            Type = (SubstantiationMethodType)_reader.ReadInt32();
            Name = _reader.ReadString();
            InabilityFoundationText = _reader.ReadString();
            FoundationText = _reader.ReadString();
            ParentId = _reader.ReadInt32();

            _rowState = rowState;
        }

        public PlanSubstantiation CopyData()
        {
            var result = new PlanSubstantiation();
            CopyData(this, result);
            return result;
        }
        
        /// <summary>
        /// Изменение состояния обоснования
        /// </summary>
        public void Changed() => RowState = Id <= 0 ? DataRowState.Added : DataRowState.Modified;

    }
}
