/*
 * Wraps an AttachedDocument record as a bindable entity that serves both as a root list and as
 * each row in it, with row properties reading from and writing through to Source. A root's
 * selection flag is pushed down to its rows, and every list change recomputes it from them. After
 * import or load, change notifications are raised again for the Source-backed properties. The
 * entity also supplies options to file receiving, sending and signing, and stores each operation's
 * progress detail in a shared Process object for display. Extension helpers filter rows by error,
 * bulk-update rows under ModifiedIgnore, and test or clear the three details.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.FileReceiving;
using Velvotra.Common.WPF.Tools.FileSending;
using Velvotra.Common.WPF.Tools.FileSign;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
  public class AttachedDocumentsEntity : BaseClassEntity<AttachedDocumentsEntity, AttachedDocument>, IAttachedDocumentEntity, IAttachedDocument,
    IDocumentToFileReceiving, IOptionsFileReceiving, IBelongsToFileSending, IOptionsFileSending, IOptionsSigningAFile
  {
    private bool _isSelected;
    private string _lastError;

    // Values for columns
    public CrossEntity<AttachedDocumentSign> CrossDocumentSign = new CrossEntity<AttachedDocumentSign>(null)
    {
      GetId = s => s.AttachedDocumentSign_Id,
      GetTitle = s => s.FileName
    };

    public CrossEntity<AttachedDocumentType> CrossDocumentType = new CrossEntity<AttachedDocumentType>(null)
    {
      GetId = s => s.AttachedDocumentType_Id,
      GetTitle = s => s.DisplayedName
    };

    /// <summary>
    /// Status is a string, so its cross id is taken from the hash code of the status text.
    /// </summary>
    public CrossEntity<AttachedDocumentStatus> CrossDocumentStatus = new CrossEntity<AttachedDocumentStatus>(null)
    {
      GetId = s => s.AttachedDocument_Status.GetHashCode(),
      GetTitle = s => s.Status_Text
    };

    public AttachedDocumentsEntityProcess Process { get; private set; } = new AttachedDocumentsEntityProcess();

    /// <summary>
    /// Source must be assigned before SetEvent runs, because SetEvent writes Source.Owner_Id for
    /// rows created under an AttachedDocumentsEntity parent.
    /// </summary>
    public AttachedDocumentsEntity(IEntityCustom parent = null)
      : base(parent)
    {
      //Initialization to Source
      Source = new AttachedDocument
      {
        AttachedDocumentType_Id = Int32.MinValue,
        EditDate = DateTime.MinValue,
        Actual = true
      };
      SetEvent();
    }

    public AttachedDocumentsControl Control
    {
      // A row resolves to its parent's control first, so all rows under one root share the same
      // control.
      get { return (Parent?.Control ?? base.Control) as AttachedDocumentsControl; }
    }

    public bool IsSelected
    {
      get { return _isSelected; }
      // On a root with rows, the new value is copied to every row through SetSelected, and each
      // row raises its own change.
      set
      {
        _isSelected = value;
        if (this.Any()) SetSelected(this, value);
        OnPropertyChanged(nameof(IsSelected));
      }
    }
    public string LastError
    {
      get { return _lastError; }
      set
      {
        _lastError = value;
        OnPropertyChanged(nameof(LastError));
      }
    }
    public override object UniqueId { get { return AttachedDocument_Id; } }

    public int AttachedDocument_Id
    {
      get { return Source.AttachedDocument_Id; }
      set { Source.AttachedDocument_Id = value; }
    }

    public int AttachedDocumentType_Id
    {
      get { return Source.AttachedDocumentType_Id; }
      // These setters go through OnPropertyCached, unlike the AttachedDocument_Id setter, which
      // writes Source directly and raises no notification.
      set { OnPropertyCached(value, Source, x => x.AttachedDocumentType_Id); }
    }

    public int OwnerRow_Id
    {
      get { return Source.Owner_Id; }
      set { OnPropertyCached(value, Source, x => x.Owner_Id); }
    }

    public string FileName
    {
      get { return Source.FileName; }
      set { OnPropertyCached(value, Source, x => x.FileName); }
    }

    public string DocumentName
    {
      get { return Source.DocumentName; }
      set { OnPropertyCached(value, Source, x => x.DocumentName); }
    }

    public string DocumentDesc
    {
      get { return Source.DocumentDesc; }
      set { OnPropertyCached(value, Source, x => x.DocumentDesc); }
    }

    public DateTime TS
    {
      get { return Source.TS; }
    }

    public string AttachedDocument_Status
    {
      get { return Source.AttachedDocument_Status; }
      set { OnPropertyCached(value, Source, x => x.AttachedDocument_Status); }
    }

    public bool Actual
    {
      get { return Source.Actual; }
      set { OnPropertyCached(value, Source, x => x.Actual); }
    }

    #region Events

    protected override void SetEvent()
    {
      base.SetEvent();

      // Every state change of the entity is mirrored into Source.State so the record carries its
      // add, delete or modify mark.
      StateChanged += (s, e) => OnUnitStateChanged(this, s, e);
      if (Parent == null)
        ListChanged += (s, e) =>
        {
          // The root is selected only when it has at least one row and all rows are selected. For
          // example, with 2 of 3 rows selected it is false. The field is written directly,
          // bypassing the setter, so the rows are not overwritten.
          _isSelected = this.Any() && !this.Any(a => !a.IsSelected);
          OnPropertyChanged(nameof(IsSelected));
        };

      // The owner id is copied once, when the row is created, and later changes to the parent's
      // OwnerRow_Id do not reach existing rows.
      if (Parent != null && Parent is AttachedDocumentsEntity)
      {
        var parent = Parent as AttachedDocumentsEntity;
        Source.Owner_Id = parent.OwnerRow_Id;
      }
    }

    public void SetSelected(IEnumerable<AttachedDocumentsEntity> target, bool value)
    {
      ModifiedIgnore(() =>
      {
        foreach (var row in target)
          row.IsSelected = value;
      });
    }

    /// <summary>
    /// Import and load replace Source values without calling the setters, so bound views are told
    /// to re-read them here. IsSign is included because it depends on the loaded id.
    /// </summary>
    private void NotifyPropertyChange()
    {
      OnPropertyChanged(nameof(AttachedDocumentType_Id));
      OnPropertyChanged(nameof(FileName));
      OnPropertyChanged(nameof(DocumentName));
      OnPropertyChanged(nameof(DocumentDesc));
      OnPropertyChanged(nameof(TS));
      OnPropertyChanged(nameof(IsSign));
      OnPropertyChanged(nameof(AttachedDocument_Status));
      OnPropertyChanged(nameof(Actual));
    }

    protected override void OnImportEx(AttachedDocument source)
    {
      base.OnImportEx(source);
      NotifyPropertyChange();
    }

    protected override void OnLoadEx(IEntityCustom<AttachedDocument> entity)
    {
      base.OnLoadEx(entity);
      NotifyPropertyChange();
    }

    protected static void OnUnitStateChanged(IEntityCustom<AttachedDocument> entity, object sender, StateChangedEventArgs e)
    {
      // An entity in the Ignore state keeps its Source.State, and states not listed below leave it
      // unchanged too.
      if (entity.State == EntityState.Ignore) return;
      switch (e.State)
      {
        case EntityState.Added:
          entity.Source.State = UnitState.Added;
          break;
        case EntityState.Deleted:
          entity.Source.State = UnitState.Deleted;
          break;
        case EntityState.Modified:
          entity.Source.State = UnitState.Modified;
          break;
        case EntityState.Unmodified:
          entity.Source.State = UnitState.Unstate;
          break;
      }
    }

    #endregion

    #region Helpers
    public void ClearError()
    {
      LastError = null;
    }

    /// <summary>
    /// These lookups search the cross lists of the entity held by the control, and return null when
    /// there is no control, no entity or no match.
    /// </summary>
    public string DocumentKindName => Control?.Entity?.CrossDocumentType?.FirstOrDefault(x => x.Source.AttachedDocumentType_Id == AttachedDocumentType_Id)?.Title;
    
    /// <summary>
    /// True only when a sign record exists for this document whose SignedBy equals the control's
    /// current user id.
    /// </summary>
    public bool IsSign => Control?.Entity?.CrossDocumentSign?.Any(a => a.Source.AttachedDocument_Id == AttachedDocument_Id && a.Source.SignedBy == Control?.CurrentUserId) == true;

    public string DocumentStatusName => Control?.Entity?.CrossDocumentStatus?.FirstOrDefault(x => x.Source.AttachedDocument_Status == AttachedDocument_Status)?.Title;
    #endregion

    #region External Process

    /// <summary>
    /// Receiving and sending report their part counters directly, for example part 2 of 5.
    /// </summary>
    public void UpdateProcess(IDetailFileReceiving detail)
    {
      Process.Message = detail.Message;
      Process.Current = detail.CurrentPart;
      Process.Count = detail.PartsCount;
      UpdateDetail(detail);
      OnPropertyChanged(nameof(Process));
    }

    public void UpdateProcess(IDetailFileSending detail)
    {
      Process.Message = detail.Message;
      Process.Current = detail.CurrentPart;
      Process.Count = detail.PartsCount;
      UpdateDetail(detail);
      OnPropertyChanged(nameof(Process));
    }

    public void UpdateProcess(IDetailSigningAFile detail)
    {
      Process.Message = detail.Message;
      // Signing progress is staged: 0 with no container, 1 with a container but no certificate, 2
      // with a certificate but a null or empty result, and 3 once the result has items. For
      // example, a container plus certificate gives 2 of 3.
      Process.Current = string.IsNullOrEmpty(detail.Container)
        ? 0
        : detail.Certificate == null
          ? 1
          : detail.Result?.Any() == true
            ? 3
            : 2;
      Process.Count = 3;
      UpdateDetail(detail);
      OnPropertyChanged(nameof(Process));
    }

    public void ClearProcess()
    {
      // A new Process instance replaces the old one, so bindings receive a fresh object with
      // default values.
      Process = new AttachedDocumentsEntityProcess();
      OnPropertyChanged(nameof(Process));
    }
    #endregion

    #region Receiving
    string IOptionsFileReceiving.FilePath { get; }
    byte[] IOptionsFileReceiving.FileData { get; }
    IContractServerMethodForFileReceiving IDocumentToFileReceiving.Contract => Control.Contract;
    int IOptionsFileReceiving.MaxAttempts => MaxAttemptsReceive;

    public int MaxAttemptsReceive { get; set; }

    public int DocumentId => AttachedDocument_Id;

    public IDetailFileReceiving DetailReceiving { get; private set; }

    public void UpdateDetail(IDetailFileReceiving detail)
    {
      DetailReceiving = detail;
      OnPropertyChanged(nameof(DetailReceiving));
    }
    public void ClearReceiving()
    {
      UpdateDetail(null as IDetailFileReceiving);
    }
    #endregion

    #region Sending
    /// <summary>
    /// Sending uses the stored FileName as its file path.
    /// </summary>
    string IOptionsFileSending.FilePath => FileName;
    byte[] IOptionsFileSending.FileData { get; }
    int IOptionsFileSending.MaxAttempts => MaxAttemptsSend;

    public int MaxAttemptsSend { get; set; }

    public string BelongsTo { get; set; }

    /// <summary>
    /// Uploads are grouped by owner row, so owner 42 gives the folder "42".
    /// </summary>
    public string FolderName => OwnerRow_Id.ToString();

    public int PartSize { get; set; }

    public int AccessParameter { get; set; }

    public IDetailFileSending DetailSending { get; private set; }

    public void UpdateDetail(IDetailFileSending detail)
    {
      DetailSending = detail;
      OnPropertyChanged(nameof(DetailSending));
    }

    public void ClearSending()
    {
      UpdateDetail(null as IDetailFileSending);
    }
    #endregion

    #region Signing
    string IOptionsSigningAFile.FilePath { get; }
    byte[] IOptionsSigningAFile.FileData { get; }
    public string Container { get; set; }

    public IDetailSigningAFile DetailSigning { get; private set; }

    public void UpdateDetail(IDetailSigningAFile detail)
    {
      DetailSigning = detail;
      OnPropertyChanged(nameof(DetailSigning));
    }

    public void ClearSigning()
    {
      UpdateDetail(null as IDetailSigningAFile);
    }
    #endregion
  }

  public static class AttachedDocumentsEntityHelper
  {
    /// <summary>
    /// Keeps only the entities whose LastError is null or empty.
    /// </summary>
    public static AttachedDocumentsEntity[] HasSuccess(this AttachedDocumentsEntity[] entities)
    {
      return entities.Where(w => String.IsNullOrEmpty(w.LastError)).ToArray();
    }

    public static void Update(this AttachedDocumentsEntity parent, Func<AttachedDocumentsEntity, bool> predicate, Action<AttachedDocumentsEntity> action)
    {
      parent.ModifiedIgnore(() =>
      {
        // A null predicate selects every row. The rows are copied to an array first, so the action
        // may change the list without breaking the loop.
        foreach (var row in parent.Where(x => predicate?.Invoke(x) ?? true).ToArray())
          action(row);
      });
    }

    public static bool HasDetail(this AttachedDocumentsEntity entity)
    {
      // True while any of the three operations has left a detail on the row.
      return entity.DetailSending != null || entity.DetailSigning != null || entity.DetailReceiving != null;
    }

    /// <summary>
    /// Each call raises its own property change, so all three detail bindings refresh.
    /// </summary>
    public static void ClearDetail(this AttachedDocumentsEntity entity)
    {
      entity.UpdateDetail(null as IDetailFileReceiving);
      entity.UpdateDetail(null as IDetailSigningAFile);
      entity.UpdateDetail(null as IDetailFileSending);
    }
  }

  /// <summary>
  /// An entity with no parent, which acts as a root.
  /// </summary>
  public class AttachedDocumentsEntityEmpty : AttachedDocumentsEntity
  {
    public AttachedDocumentsEntityEmpty()
      : base(null)
    {
    }
  }
}
