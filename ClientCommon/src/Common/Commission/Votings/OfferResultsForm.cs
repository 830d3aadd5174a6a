/*
 * Builds a bid-result dialog and hands back the user's choices through RG3, Status and Comment.
 * The constructor fills a map from reason id to default comment, binds both lists and restores the
 * saved extension values. Picking a reason overwrites the comment with that reason's default text,
 * and the Accept and Reject buttons preset both lists at once. Setting TradePlatforms_Id caps the
 * comment length from a per-platform setting.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velvotra.Messages.Votings;
using System.Collections;
using Velvotra.Common.Properties;

namespace Velvotra.Common.Commission.Votings
{
  /// <summary>
  /// Dialog that records whether a bid on a lot is accepted, with a reason, status and comment. OK
  /// keeps it open until both a reason and a status are chosen.
  /// </summary>
  public class OfferResultsForm : Form
  {
    private ComboBox rg3ComboBox;
    private Label label1;
    private Label label2;
    private TextBox commentTextBox;
    private Button okButton;
    private Button cancelButton;
    private ComboBox statusComboBox;
    /// <summary>
    /// Maps reason Id to its default comment. It is filled before DataSource is set, so the change
    /// handler fired by binding can already find entries. A duplicate Id throws from Hashtable.Add.
    /// </summary>
    private Hashtable _idCommentMap = new Hashtable();
    private Label label3;
    private Button acceptButton;
    private Button rejectButton;
    /// <summary>
    /// While this is null, the comment length falls back to 32767.
    /// </summary>
    private int? _tradePlatforms_Id = null;

    private ErrorProvider errorProvider;
    private IContainer components;

    /// <summary>
    /// Creates the controls only. The public constructor chains here so the controls exist before
    /// any binding.
    /// </summary>
    protected OfferResultsForm()
    {
      InitializeComponent();
    }

    public OfferResultsForm(OffersReasonsData reasons, OfferVotingExtension extension) : this()
    {
      foreach (var item in reasons.RG3)
      {
        _idCommentMap.Add(item.Id, item.Comment);
      }

      rg3ComboBox.DataSource = reasons.RG3;
      rg3ComboBox.DisplayMember = "Description";
      rg3ComboBox.ValueMember = "Id";
      rg3ComboBox.SelectedValue = extension.RG3;
      // This comes after SelectedValue because the change handler replaces the comment with the
      // reason's default text.
      commentTextBox.Text = extension.RG3Comment;

      statusComboBox.DataSource = reasons.Statuses;
      statusComboBox.DisplayMember = "Description";
      statusComboBox.ValueMember = "Id";
      // Status ids are strings, unlike the int reason ids.
      statusComboBox.SelectedValue = extension.Status;
    }

    /// <summary>
    /// components owns errorProvider, so disposing it here also releases the provider.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    public int? TradePlatforms_Id
    {
      get { return _tradePlatforms_Id; }
      set
      {
        _tradePlatforms_Id = value;
        int maxLength = 0;
        if (_tradePlatforms_Id.HasValue)
        {
          // A missing or non-numeric setting leaves maxLength at 0, which the next line turns into
          // the 32767 default.
          int.TryParse(Parameters.Instance.GetValue(string.Format("TradePlatformsRestrictions_{0}", _tradePlatforms_Id.ToString())), out maxLength);
        }
        commentTextBox.MaxLength = maxLength == 0 ? 32767 : maxLength;
      }
    }

    public int RG3
    {
      get
      {
        if (rg3ComboBox.SelectedValue != null)
        {
          // This unboxing cast only succeeds because reason Ids are boxed ints.
          return (int)rg3ComboBox.SelectedValue;
        }
        // Returns -1 when no reason is selected.
        return -1;
      }
    }

    public string Status
    {
      get
      {
        if (statusComboBox.SelectedValue != null)
        {
          return (string)statusComboBox.SelectedValue;
        }
        // Returns null when no status is selected.
        return null;
      }
    }

    public string Comment
    {
      get { return commentTextBox.Text; }
    }

    /// <summary>
    /// okButton carries DialogResult.OK. Resetting DialogResult to None cancels that close, so the
    /// form stays open with the error icons shown. A filled field has its earlier error cleared.
    /// </summary>
    public void SanityCheck()
    {
      if (rg3ComboBox.SelectedValue == null)
      {
        errorProvider.SetError(rg3ComboBox, "Не выбрано основание отклонения");
        errorProvider.SetIconAlignment(rg3ComboBox, ErrorIconAlignment.MiddleLeft);
        // With DialogResult set to None, ShowDialog does not return and the user stays on the
        // form.
        DialogResult = DialogResult.None;
      }
      else
      {
        // An empty message removes the error icon for that control.
        errorProvider.SetError(rg3ComboBox, string.Empty);
      }

      if (statusComboBox.SelectedValue == null)
      {
        errorProvider.SetError(statusComboBox, "Не указан статус заявки на лот");
        errorProvider.SetIconAlignment(statusComboBox, ErrorIconAlignment.MiddleLeft);
        DialogResult = DialogResult.None;
      }
      else
      {
        errorProvider.SetError(statusComboBox, string.Empty);
      }
    }

    private void acceptButton_Click(object sender, EventArgs e)
    {
      // The change handler fires here and replaces any typed comment with this reason's default.
      rg3ComboBox.SelectedValue = 0;
      // These strings must match Id values in reasons.Statuses for the selection to take.
      statusComboBox.SelectedValue = "ACCEPTED";
    }

    private void rejectButton_Click(object sender, EventArgs e)
    {
      rg3ComboBox.SelectedValue = 4;
      statusComboBox.SelectedValue = "REJECTED";
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      // Click runs before the form acts on the button's DialogResult, so the check can still veto
      // the close.
      SanityCheck();
    }

    private void rg3ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Clears the error as soon as a reason is picked rather than waiting for the next OK.
      errorProvider.SetError(rg3ComboBox, string.Empty);
      // SelectedValue can be null while binding or clearing. A reason missing from the map leaves
      // the comment as it is.
      if (rg3ComboBox.SelectedValue != null && _idCommentMap.ContainsKey(rg3ComboBox.SelectedValue))
      {
        commentTextBox.Text = _idCommentMap[rg3ComboBox.SelectedValue].ToString();
      }
    }

    private void statusComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      errorProvider.SetError(statusComboBox, string.Empty);
    }

    /// <summary>
    /// AcceptButton and CancelButton map Enter to OK and Esc to Cancel, so Enter also runs the OK
    /// check.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      rg3ComboBox = new ComboBox();
      label1 = new Label();
      label2 = new Label();
      commentTextBox = new TextBox();
      okButton = new Button();
      cancelButton = new Button();
      statusComboBox = new ComboBox();
      label3 = new Label();
      errorProvider = new ErrorProvider(components);
      rejectButton = new Button();
      acceptButton = new Button();
      ((ISupportInitialize)(errorProvider)).BeginInit();
      SuspendLayout();
      // 
      // rg3ComboBox
      // 
      rg3ComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
      rg3ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      rg3ComboBox.Location = new System.Drawing.Point(135, 41);
      rg3ComboBox.Name = "rg3ComboBox";
      rg3ComboBox.Size = new System.Drawing.Size(202, 21);
      rg3ComboBox.TabIndex = 0;
      rg3ComboBox.SelectedIndexChanged += new EventHandler(rg3ComboBox_SelectedIndexChanged);
      // 
      // label1
      // 
      label1.Location = new System.Drawing.Point(9, 41);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(120, 23);
      label1.TabIndex = 1;
      label1.Text = "Причина отклонения:";
      // 
      // label2
      // 
      label2.Location = new System.Drawing.Point(9, 93);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(100, 23);
      label2.TabIndex = 2;
      label2.Text = "Комментарий:";
      // 
      // commentTextBox
      // 
      commentTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
      commentTextBox.Location = new System.Drawing.Point(12, 108);
      commentTextBox.Multiline = true;
      commentTextBox.Name = "commentTextBox";
      commentTextBox.ScrollBars = ScrollBars.Vertical;
      commentTextBox.Size = new System.Drawing.Size(325, 123);
      commentTextBox.TabIndex = 3;
      // 
      // okButton
      // 
      okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new System.Drawing.Point(180, 237);
      okButton.Name = "okButton";
      okButton.Size = new System.Drawing.Size(75, 23);
      okButton.TabIndex = 4;
      okButton.Text = "OK";
      okButton.Click += new EventHandler(okButton_Click);
      // 
      // cancelButton
      // 
      cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Location = new System.Drawing.Point(261, 237);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new System.Drawing.Size(75, 23);
      cancelButton.TabIndex = 5;
      cancelButton.Text = "Отмена";
      // 
      // statusComboBox
      // 
      statusComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
      statusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      statusComboBox.Items.AddRange(new object[] {
            "Принята",
            "Отклонена"});
      statusComboBox.Location = new System.Drawing.Point(135, 64);
      statusComboBox.Name = "statusComboBox";
      statusComboBox.Size = new System.Drawing.Size(202, 21);
      statusComboBox.TabIndex = 6;
      statusComboBox.SelectedIndexChanged += new EventHandler(statusComboBox_SelectedIndexChanged);
      // 
      // label3
      // 
      label3.Location = new System.Drawing.Point(9, 64);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(120, 23);
      label3.TabIndex = 1;
      label3.Text = "Статус:";
      // 
      // errorProvider
      // 
      errorProvider.ContainerControl = this;
      // 
      // rejectButton
      // 
      rejectButton.Image = Resources.undo;
      rejectButton.Location = new System.Drawing.Point(108, 12);
      rejectButton.Name = "rejectButton";
      rejectButton.Size = new System.Drawing.Size(90, 23);
      rejectButton.TabIndex = 8;
      rejectButton.Text = "Отклонить";
      rejectButton.TextImageRelation = TextImageRelation.ImageBeforeText;
      rejectButton.Click += new EventHandler(rejectButton_Click);
      // 
      // acceptButton
      // 
      acceptButton.Image = Resources.accept;
      acceptButton.Location = new System.Drawing.Point(12, 12);
      acceptButton.Name = "acceptButton";
      acceptButton.Size = new System.Drawing.Size(90, 23);
      acceptButton.TabIndex = 7;
      acceptButton.Text = "Принять";
      acceptButton.TextImageRelation = TextImageRelation.ImageBeforeText;
      acceptButton.Click += new EventHandler(acceptButton_Click);
      // 
      // OfferResultsForm
      // 
      AcceptButton = okButton;
      AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      CancelButton = cancelButton;
      ClientSize = new System.Drawing.Size(344, 272);
      Controls.Add(rejectButton);
      Controls.Add(acceptButton);
      Controls.Add(statusComboBox);
      Controls.Add(cancelButton);
      Controls.Add(okButton);
      Controls.Add(commentTextBox);
      Controls.Add(label2);
      Controls.Add(label1);
      Controls.Add(rg3ComboBox);
      Controls.Add(label3);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimumSize = new System.Drawing.Size(350, 260);
      Name = "OfferResultsForm";
      StartPosition = FormStartPosition.CenterParent;
      Text = "Допуск участника по лоту";
      ((ISupportInitialize)(errorProvider)).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
