using System.Data;
using System.Linq;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Сведения о причине изменения сведений о лекарственном препарате: причина (справочник DrugChangeReason),
    /// комментарий или номер обращения, ссылка на ГРЛС.
    /// В потоке: состояние, Id, причина с флагом наличия, наименование причины, комментарий, ссылка, признак своих сведений.
    /// </summary>
    public class DrugChangeReasonInfo : BaseDataClass
    {
        private int? _changeReasonId;
        private string _commentOrRequestNumber;
        private string _grlsRef;

        /// <summary>
        /// Пустые сведения (без причины) изменением не считаются
        /// </summary>
        public DrugChangeReasonInfo()
        {
            Id = -1;
            SetUnchangedState();
        }

        public DrugChangeReasonInfo(BinaryReader reader)
        {
            Read(reader);
        }

        public int Id { get; set; }

        public int? ChangeReasonId
        {
            get => _changeReasonId;
            set { SetState(_changeReasonId, value); _changeReasonId = value; }
        }

        public string ChangeReasonName { get; set; }

        public string CommentOrRequestNumber
        {
            get => _commentOrRequestNumber;
            set { SetState(_commentOrRequestNumber, value); _commentOrRequestNumber = value; }
        }

        public string GrlsRef
        {
            get => _grlsRef;
            set { SetState(_grlsRef, value); _grlsRef = value; }
        }

        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// Сведения заведены для этой позиции (false — у обобщённой позиции собственных сведений нет)
        /// </summary>
        public bool OwnInfo { get; set; } = true;

        /// <summary>
        /// Скопировать сведения о причине (без Id) из другого экземпляра
        /// </summary>
        public void CopyOwnerInfo(DrugChangeReasonInfo source)
        {
            ChangeReasonId = source.ChangeReasonId;
            ChangeReasonName = source.ChangeReasonName;
            CommentOrRequestNumber = source.CommentOrRequestNumber;
            GrlsRef = source.GrlsRef;
        }

        /// <summary>
        /// Принять изменения из редактируемой копии
        /// </summary>
        public void CommitChanges(DrugChangeReasonInfo editingCopy)
        {
            CopyOwnerInfo(editingCopy);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)_rowState);
            writer.Write(Id);
            writer.WriteNullable(ChangeReasonId);
            writer.WriteNullable(ChangeReasonName);
            writer.WriteNullable(CommentOrRequestNumber);
            writer.WriteNullable(GrlsRef);
            writer.Write(OwnInfo);
        }

        public override void Read(BinaryReader reader)
        {
            _rowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            _changeReasonId = reader.ReadNullableInt();
            ChangeReasonName = reader.ReadNullableString();
            _commentOrRequestNumber = reader.ReadNullableString();
            _grlsRef = reader.ReadNullableString();
            OwnInfo = reader.ReadBoolean();
        }

        /// <summary>
        /// Причина; комментарий или номер обращения; ссылка на ГРЛС (пустые части опускаются)
        /// </summary>
        public override string ToString()
        {
            return string.Join("; ", new[] { ChangeReasonName, CommentOrRequestNumber, GrlsRef }.Where(p => !string.IsNullOrEmpty(p)));
        }
    }

    /// <summary>
    /// Сведения о причине изменения для лекарственного препарата позиции плана
    /// </summary>
    public class PlanPositionDrugChangeReasonInfo : DrugChangeReasonInfo
    {
        public PlanPositionDrugChangeReasonInfo()
        {
        }

        public PlanPositionDrugChangeReasonInfo(BinaryReader reader) : base(reader)
        {
        }
    }
}
