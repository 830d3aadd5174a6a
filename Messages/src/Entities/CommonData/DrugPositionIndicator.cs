/*
 * Holds two justification texts for a drug position with a row state and moves them through a
 * binary stream. Each Stream overload of Read and Write wraps the stream in a reader or writer,
 * stores it in the inherited field, and delegates to the BinaryReader or BinaryWriter overload, so
 * the field order lives in one pair of methods. The setters hand a change to SetState only when
 * the old and the new text are both non-empty.
 */
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.CommonData
{
    public class DrugPositionIndicator : BaseDataClass
    {
        private string _medicamentalFormJustification;
        private string _dosageJustification;

        public bool IsDeleted => this.RowState == DataRowState.Deleted;

        public string MedicamentalFormJustification
        {
            get { return _medicamentalFormJustification; }
            // SetState is skipped when either side is null or empty. Filling an empty field (null
            // to "a") or clearing it ("a" to null) writes the field directly, and only a change
            // like "a" to "b" goes through SetState.
            set
            {
                if(!string.IsNullOrEmpty(_medicamentalFormJustification) &&
                    !string.IsNullOrEmpty(value))
                    this.SetState(_medicamentalFormJustification, value);

                _medicamentalFormJustification = value;
            }
        }

        public string DosageJustification
        {
            get { return _dosageJustification; }
            set
            {
                if (!string.IsNullOrEmpty(_dosageJustification) &&
                    !string.IsNullOrEmpty(value))
                    this.SetState(_dosageJustification, value);

                _dosageJustification = value;
            }
        }

        /// <summary>
        /// Чтение данных объекта
        /// </summary>
        /// <param name="stream">Входной поток чтения</param>
        public sealed override void Read(Stream stream)
        {
            this._reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Чтение данных объекта
        /// </summary>
        /// <param name="reader">Входной поток чтения</param>
        public sealed override void Read(BinaryReader reader)
        {
            // The row state is first in the stream but is applied last, so it replaces whatever
            // the setters did while the values were read.
            DataRowState dt = (DataRowState)reader.ReadInt32();
            this.MedicamentalFormJustification = reader.ReadString();
            this.DosageJustification = reader.ReadString();
            RowState = dt;
        }


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream"></param>
        public DrugPositionIndicator(Stream stream)
            : base()
        {
            this.Read(stream);
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="br"></param>
        public DrugPositionIndicator(BinaryReader br)
            : base()
        {
            this.Read(br);
        }
        
        /// <summary>
        /// Конструктор
        /// </summary>
        public DrugPositionIndicator()
            : base()
        {
        }

        #region BaseDataClass implementation

        public override void Write(Stream stream)
        {
            this._writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public override void Write(BinaryWriter writer)
        {
            // Nulls are written as empty strings, so a null text reads back as "". HasAnyValue
            // treats that the same as null.
            writer.Write((int)this._rowState);
            writer.Write(this.MedicamentalFormJustification ?? string.Empty);
            writer.Write(this.DosageJustification ?? string.Empty);
        }

        /// <summary>
        /// Заполнение данных объекта
        /// </summary>
        /// <param name="value">Указатель </param>
        public void Fill(DrugPositionIndicator value)
        {
            // The argument must not be null. Both values pass through the setters, so the SetState
            // rule above applies to each one.
            this.DosageJustification = value.DosageJustification;
            this.MedicamentalFormJustification = value.MedicamentalFormJustification;
        }

        public override void Delete()
        {
            // Setting the texts to null after base.Delete never reaches SetState, because the new
            // value is empty.
            base.Delete();
            this.DosageJustification = null;
            this.MedicamentalFormJustification = null;
        }

        public bool HasAnyValue()
        {
            return !string.IsNullOrEmpty(DosageJustification) ||
                !string.IsNullOrEmpty(MedicamentalFormJustification);
        }
        #endregion

    }
}
