/*
 * Special purchase group whose stream form is the row state as an Int32 followed by the Id. Write
 * and Read handle the state themselves instead of calling the base methods, so both sides must
 * keep this order.
 */
using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    /// <summary>
    /// Особая группа закупок плана-графика 2020.
    /// В потоке: состояние, Id.
    /// </summary>
    public class TenderPlan2020SpecialGroup : BaseDataClass
    {
        public int Id { get; set; }

        public TenderPlan2020SpecialGroup()
        {
        }

        public TenderPlan2020SpecialGroup(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // The state is cast to int so Read can cast it back to DataRowState.
            _writer.Write((int)_rowState);
            _writer.Write(Id);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            _rowState = (System.Data.DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
        }
    }
}
