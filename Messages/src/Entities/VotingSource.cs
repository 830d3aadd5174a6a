/*
 * Represents one source of voting data for a candidate or offer: status, comment, admission
 * decision, reject reasons and voting rows, plus row-state tracking from BaseDataClass. The
 * setters of Status, Resume and EnableComp pass the new and old values to SetState. Delete,
 * IsChanged and ApplyChanges extend the base behaviour to the reject reasons and voting rows.
 * Editing goes through CreateEditingCopy and then CommitChanges, which writes the edited values
 * back through those setters.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Messages.Entities.Votings;
using VotingRow = Velvotra.Messages.Entities.Votings.VotingRow;

namespace Velvotra.Messages.Entities {
  /// <summary>
  /// Источник данных голосования
  /// </summary>
  public class VotingSource: BaseDataClass, ISerializableListItem {

    /// <summary>
    /// Идентификатор источника голосвания 
    /// </summary>
    public int SourceId { get; set; }

    /// <summary>
    /// Идентификатор кандидата
    /// </summary>
    public int CandidateId { get; set; }

    /// <summary>
    /// Идентификатор ставки
    /// </summary>
    public int OfferId { get; set; }

    /// <summary>
    /// Тип источника
    /// </summary>
    public VotingSourceType VotingSourceType { get; set; }

    /// <summary>
    /// Наименование кандидата
    /// </summary>
    public string CandidateName { get; set; } = string.Empty;

    /// <summary>
    /// Текущий статус
    /// </summary>
    private string _status;
    public string Status {
      get => _status;
      set {
        // SetState is called with the new and old values before the field is assigned, so it sees
        // the value being replaced.
        SetState(value, _status);
        _status = value;
      }
    }

    /// <summary>
    /// Причины отклонения
    /// </summary>
    public List<BaseIdDataClass<int>> RejectReasons { get; set; } = new List<BaseIdDataClass<int>>();

    /// <summary>
    /// Комментарий
    /// </summary>
    private string _resume;
    public string Resume {
      get => _resume;
      set {
        SetState(value, _resume);
        _resume = value;
      }
    }

    /// <summary>
    /// Имя обложки файла 
    /// </summary>
    public string CoverName { get; set; } = string.Empty;

    /// <summary>
    /// Решение допустить
    /// </summary>
    private bool _enableComp;
    public bool EnableComp {
      get => _enableComp;
      set {
        SetState(value, _enableComp);
        _enableComp = value;
      }
    }

    /// <summary>
    ///  Строки голосования
    /// </summary>
    public List<VotingRow> Votings { get; set; } = new List<VotingRow>();

    public VotingSource() {
      RowState = DataRowState.Added;
    }

    public VotingSource(Stream stream) {
      Read(stream);
    }

    public override sealed void Read(Stream stream) {
      _reader = new BinaryReader(stream);
      Read(_reader);
    }
    
    /// <summary>
    /// Builds a VotingRow, not a VotingSource, from the stream.
    /// </summary>
    public ISerializableListItem OutRead(Stream stream) {
      return new VotingRow(stream);
    }

    public override void Read(BinaryReader reader) {
      var rowState = (DataRowState)reader.ReadInt32();
      SourceId = reader.ReadInt32();
      VotingSourceType = (VotingSourceType)reader.ReadInt32();
      OfferId = reader.ReadInt32();
      CandidateId = reader.ReadInt32();
      CandidateName = reader.ReadString();
      // Status goes through the nullable-string helpers, so a null status survives the round trip.
      // Resume and the other strings are written as empty when null.
      Status = reader.ReadNullableString();
      Resume = reader.ReadString();
      CoverName = reader.ReadString();
      EnableComp = reader.ReadBoolean();
      RejectReasons = GetCollectionFromStream<BaseIdDataClass<int>>(reader);
      Votings = GetCollectionFromStream<VotingRow>(reader);
      // The Status, Resume and EnableComp assignments above go through SetState, so the stored row
      // state is assigned last and is the one that remains.
      RowState = rowState;
    }

    public override void Write(Stream stream) {
      _writer = new BinaryWriter(stream);
      Write(_writer);
    }

    public override void Write(BinaryWriter writer) {
      writer.Write((int)_rowState);
      writer.Write(SourceId);
      writer.Write((int)VotingSourceType);
      writer.Write(OfferId);
      writer.Write(CandidateId);
      writer.Write(CandidateName ?? string.Empty);
      writer.WriteNullable(Status);
      writer.Write(Resume ?? string.Empty);
      writer.Write(CoverName ?? string.Empty);
      writer.Write(EnableComp);
      SetCollectionToStream(RejectReasons, writer);
      SetCollectionToStream(Votings, writer);
    }

    public override void Delete() {
      base.Delete();

      RejectReasons?.ForEach(x => x.Delete());
      Votings?.ForEach(x => x.Delete());
    }

    public override bool IsChanged {
      get {
        // Reports a change when the source itself or any reject reason or voting row changed;
        // ResultChanged below looks only at the source.
        return base.IsChanged || (this.RejectReasons.Any(x => x.IsChanged) || this.Votings?.Any(x => x.IsChanged) == true);
      }
    }

    public override void ApplyChanges() {
      base.ApplyChanges();

      RejectReasons?.ForEach(x => x.ApplyChanges());
      Votings?.ForEach(x => x.ApplyChanges());
    }

    public bool IsDeleted => RowState == DataRowState.Deleted;

    /// <summary>
    /// A source counts as new when it has no positive id or when it is marked Added. SourceId 0 is
    /// new whatever its state, while SourceId 5 is new only if Added.
    /// </summary>
    public bool IsNew => (SourceId <= 0 || RowState == DataRowState.Added);

    /// <summary>
    /// Создает редактируемую копию
    /// </summary>
    public virtual VotingSource CreateEditingCopy() {
      // The copy starts as Added from its constructor. Reject reasons are rebuilt as new objects
      // with the same ids, so edits to the copy's list leave the original's untouched. The row
      // state is copied last to match the source.
      var result = new VotingSource();
      CopyData(this, result);
      result.RejectReasons = RejectReasons.Select(x => new BaseIdDataClass<int>(x.Id)).ToList();
      result.RowState = RowState;
      return result;
    }

    /// <summary>
    /// Сохраняет данных в редактируемом копия в основном экземпляре
    /// </summary>
    public void CommitChanges(VotingSource editing) {
      // Only Status, Resume and EnableComp are transferred, each through its setter; the copy's
      // reject reasons and other fields are not.
      Status = editing.Status;
      Resume = editing.Resume;
      EnableComp = editing.EnableComp;
    }

    /// <summary>
    /// Результат
    /// </summary>
    public bool? Result {
      get {
        // For a Voiting source the decision flag is the result. Otherwise the status decides:
        // "ACCEPTED" gives true, "REJECTED" gives false, and any other value, including null,
        // gives null.
        if (VotingSourceType == VotingSourceType.Voiting) return EnableComp;
        if (Status == "ACCEPTED") return true;
        if (Status == "REJECTED") return false;
        return null;
      }
    }

    /// <summary>
    /// Изменился результат
    /// </summary>
    public bool ResultChanged => base.IsChanged;
  }
}
