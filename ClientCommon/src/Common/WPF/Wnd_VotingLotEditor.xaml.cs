/*
 * A dialog for editing the decision stored in a voting's extension, which is a candidate-access
 * extension or an offer extension depending on the constructor used. The constructor copies the
 * extension's values into the window's fields, which the XAML binds to. The buttons and handlers
 * change those fields and raise PropertyChanged by hand. OK checks the comment length, sets
 * DialogResult, writes the values back to the extension and closes. Cancel closes without writing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Core;
using System.Windows;
using Velvotra.Common;
using Velvotra.Messages.Votings;

namespace Velvotra.Common
{
public partial class Wnd_VotingLotEditor : DXWindow, INotifyPropertyChanged
{
    private readonly object rg3List;
    /// <summary>
    /// At most one of these two is non-null, set by the constructor that ran; btnOk_Click writes
    /// back only to the one that is set.
    /// </summary>
    private readonly CandidateAccessVotingExtension candidateAccessVotingExtension;
    private readonly OfferVotingExtension offersVotingExtension;
    private int reasonId;
    private bool allowed;
    private string reasonText;
    private string status;

    /// <summary>
    /// Reason filled in when the status leaves ACCEPTED while no reason is chosen; the offer
    /// constructor replaces it with 4.
    /// </summary>
    private int defaultRejectReasonID = 10;

    public int ReasonId
    {
        get { return reasonId; }
        set { reasonId = value; }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public object GetCandidateReasons => rg3List;
    public object StatusesList { get; set; }

    public string Status
    {
        get { return status; }
        // Example in the offer window: setting "REJECTED" while reasonId is 0 makes ReasonId 4 and
        // Allowed false; setting "ACCEPTED" only makes Allowed true.
        set
        {
            status = value;
            if (value != "ACCEPTED" && reasonId == 0)
            {
                ReasonId = defaultRejectReasonID;
                OnPropertyChanged(nameof(ReasonId));
            }
            allowed = value == "ACCEPTED";
            OnPropertyChanged(nameof(Allowed));
        }
    }

    public bool Allowed
    {
        get { return allowed; }
        // Raises no PropertyChanged for Allowed itself; clearing it with no reason only fills in
        // the default reason.
        set
        {
            allowed = value;
            if (!value && reasonId == 0)
            {
                reasonId = defaultRejectReasonID;
                OnPropertyChanged(nameof(ReasonId));
            }
        }
    }

    /// <summary>
    /// Items are cast back to int in btnOk_Click, so each must be a boxed int.
    /// </summary>
    public List<object> ReasonsId { get; set; } = new List<object>();

    public string ReasonText
    {
        get { return reasonText; }
        set { reasonText = value; }
    }

    public bool ForAllWorkGroup { get; set; }

    public int MaxCommentLength
    {
        get
        {
            // Reads the parameter on every access; an empty value gives 0, which turns off the
            // length check in btnOk_Click; non-numeric text makes Convert.ToInt32 throw.
            return string.IsNullOrEmpty(Parameters.Instance.GetValue("PartIResumeTextAmount"))
                ? 0
                : Convert.ToInt32(Parameters.Instance.GetValue("PartIResumeTextAmount"));
        }
    }
    /// <summary>
    /// With a 12-character comment and a limit of 500 this gives "Комментарий (12/500) :"; it is
    /// refreshed by TeComment_EditValueChanging.
    /// </summary>
    public string CommentLabelText => $"Комментарий ({reasonText?.Length ?? 0}/{MaxCommentLength}) :";

    protected virtual void OnPropertyChanged(string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Создание окна выбора причины просмотра заявки
    /// </summary>
    public Wnd_VotingLotEditor(CandidateAccessReasonsData reasonsData, Voting currVoting)
    {
        rg3List = reasonsData.RG3;
        candidateAccessVotingExtension = currVoting.Extension as CandidateAccessVotingExtension;

        if (candidateAccessVotingExtension != null)
        {
            allowed = candidateAccessVotingExtension.Allowed;
            // An allowed extension starts with no reason, no comment and an empty reason list.
            reasonId = allowed ? 0 : candidateAccessVotingExtension.RG3;
            reasonText = allowed ? string.Empty : candidateAccessVotingExtension.RG3Comment;
            ReasonsId = allowed ? new List<object>() : candidateAccessVotingExtension.RG3Results.Select(x => (object) x).ToList();
        }

        // The fields are filled before InitializeComponent so the bindings pick up the initial
        // values.
        InitializeComponent();
        cbReason.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Окно настройки статуса перевода
    /// </summary>
    public Wnd_VotingLotEditor(OffersReasonsData reasonsData, Voting currVoting)
    {
        rg3List = reasonsData.RG3;
        StatusesList = reasonsData.Statuses;
        if (currVoting.Type.Id == (int) TransportTypes.OffDuty)
        {
            // For OffDuty votings, only statuses whose Id upper-cased is ACCEPTED or REJECTED
            // remain; the cast throws if Statuses is not a List<OffersReasonsData.StatusClass>.
            StatusesList =
                ((List<OffersReasonsData.StatusClass>) StatusesList).Where(x => new[] {"ACCEPTED", "REJECTED"}.Contains(
                    x.Id.ToUpper()));
        }

        defaultRejectReasonID = 4;

        offersVotingExtension = currVoting.Extension as OfferVotingExtension;
        if (offersVotingExtension != null)
        {
            allowed = offersVotingExtension.Status == "ACCEPTED";
            status = offersVotingExtension.Status;
            // Unlike the candidate constructor, the reason and comment are copied whatever the
            // status is.
            reasonId = offersVotingExtension.RG3;
            reasonText = offersVotingExtension.RG3Comment;
            ReasonsId = allowed ? new List<object>() : offersVotingExtension.RG3Results.Select(x => (object) x).ToList();
        }

        InitializeComponent();
        // The reasons box is shown only for OffDuty votings; the status box is always shown.
        cbReasons.Visibility = currVoting.Type.Id == (int) TransportTypes.OffDuty
            ? Visibility.Visible
            : Visibility.Collapsed;
        cbStatus.Visibility = Visibility.Visible;
        cheAllowtraiding.Visibility = Visibility.Hidden;
    }

    #region OnEvents
        
    /// <summary>
    /// Обработка нажатия кнопки подтверждения.
    /// </summary>
    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
        // A null ReasonText makes the length comparison false, so it passes.
        if (MaxCommentLength > 0 && ReasonText?.Length > MaxCommentLength)
        {
            DXMessageBox.Show(this, "Комментарий превышает допустимое количество символов.", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }

        if (candidateAccessVotingExtension != null)
        {
            // DialogResult is true when Allowed, the reason or the comment differs from the stored
            // value, or when ForAllWorkGroup is set.
            DialogResult = candidateAccessVotingExtension.Allowed != Allowed
                           || candidateAccessVotingExtension.RG3 != ReasonId 
                           || candidateAccessVotingExtension.RG3Comment != ReasonText
                           || ForAllWorkGroup;
            candidateAccessVotingExtension.Allowed = Allowed;
            // When allowed, the stored reason, comment and reason list are cleared.
            candidateAccessVotingExtension.RG3 = Allowed ? 0 : ReasonId;
            candidateAccessVotingExtension.RG3Comment = Allowed ? string.Empty : ReasonText;
            candidateAccessVotingExtension.RG3Results = Allowed ? new List<int>() : ReasonsId.Select(x => (int)x).ToList();
        }

        if (offersVotingExtension != null)
        {
            // Offers compare Status rather than Allowed, and clearing depends on Status being
            // exactly "ACCEPTED".
            DialogResult = offersVotingExtension.Status != Status
                           || offersVotingExtension.RG3 != ReasonId 
                           || offersVotingExtension.RG3Comment != ReasonText
                           || ForAllWorkGroup;
            offersVotingExtension.Status = Status;
            offersVotingExtension.RG3 = Status == "ACCEPTED" ? 0 : ReasonId;
            offersVotingExtension.RG3Comment = Status == "ACCEPTED" ? string.Empty : ReasonText;
            offersVotingExtension.RG3Results = Status == "ACCEPTED" ? new List<int>() : ReasonsId.Select(x => (int)x).ToList();
        }

        Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void btnRefuse_Click(object sender, RoutedEventArgs e)
    {
        cheAllowtraiding.EditValue = false;
        // Goes through the setter so the default reason and Allowed are updated; Status itself is
        // notified here because the setter does not do it.
        Status = "REJECTED";
        OnPropertyChanged(nameof(Status));
    }

    private void btnAccept_Click(object sender, RoutedEventArgs e)
    {
        cheAllowtraiding.EditValue = true;
        // Writes the backing fields directly, so the Status setter is bypassed and allowed is not
        // changed here.
        reasonId = 0;
        status = "ACCEPTED";
        OnPropertyChanged(nameof(ReasonId));
        OnPropertyChanged(nameof(Status));
    }

    private void cbReason_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
    {
        // Only an RG3Class selection copies its Comment into ReasonText.
        if (cbReason.SelectedItem is OffersReasonsData.RG3Class comment)
        {
            ReasonText = comment.Comment;
            OnPropertyChanged(nameof(ReasonText));
        }
    }

    private void TeComment_EditValueChanging(object sender, DevExpress.Xpf.Editors.EditValueChangingEventArgs e)
    {
        // Asks the binding to re-read the label so the character counter follows the typing.
        OnPropertyChanged(nameof(CommentLabelText));
    }
        
    #endregion
}
}
