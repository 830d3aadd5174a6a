/*
 * A dialog for a candidate's admission decision: an allowed flag, a reason picked from a combo
 * box, and a comment. The constructor records each reason's default comment by id, binds the combo
 * to the reasons, then loads the saved values. Picking a reason replaces the comment with its
 * stored text and ticks the flag only for id 0. The accept and reject buttons set the flag and
 * reason together. Results are read back through RG3, RG3Comment and Allowed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velvotra.Messages.Votings;
using System.Collections;
using Velvotra.Common.Properties;

namespace Velvotra.Common.Commission.Votings
{
  public class CandidateResultsForm : Form
  {
    /// <summary>
    /// Reason id to default comment. Hashtable.Add throws if reasons.RG3 repeats an id.
    /// </summary>
    private Hashtable _idCommentMap = new Hashtable();
    private int? _tradePlatforms_Id = null;
    private IContainer components;
    private Button rejectButton;
    private Button acceptButton;
    private Button cancelButton;
    private Button okButton;
    private TextBox commentTextBox;
    private Label label2;
    private Label label1;
    private ComboBox rg3ComboBox;
    private CheckBox allowedCheckBox;

    protected CandidateResultsForm()
    {
      InitializeComponent();
    }

    public CandidateResultsForm(CandidateAccessReasonsData reasons, CandidateAccessVotingExtension extension) : this()
    {
      foreach (var item in reasons.RG3)
      {
        _idCommentMap.Add(item.Id, item.Comment);
      }

      rg3ComboBox.DataSource = reasons.RG3;
      rg3ComboBox.DisplayMember = "Description";
      rg3ComboBox.ValueMember = "Id";
      rg3ComboBox.SelectedValue = extension.RG3;

      allowedCheckBox.Checked = extension.Allowed;
      commentTextBox.Text = extension.RG3Comment;
    }

    public int RG3
    {
      get
      {
        if (rg3ComboBox.SelectedValue != null)
        {
          return (int)rg3ComboBox.SelectedValue;
        }
        // -1 when nothing is selected, such as with an empty reasons list.
        return -1;
      }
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
          // Example: TradePlatformsRestrictions_5 set to "500" gives MaxLength 500. A non-numeric
          // value leaves maxLength at 0.
          int.TryParse(Parameters.Instance.GetValue(string.Format("TradePlatformsRestrictions_{0}", _tradePlatforms_Id.ToString())), out maxLength);
        }
        // 0 means no limit, so the TextBox default of 32767 is used.
        commentTextBox.MaxLength = maxLength == 0 ? 32767 : maxLength;
      }
    }

    public string RG3Comment
    {
      get { return commentTextBox.Text; }
    }

    public bool Allowed
    {
      get { return allowedCheckBox.Checked; }
    }

    private void acceptButton_Click(object sender, EventArgs e)
    {
      allowedCheckBox.Checked = true;
      rg3ComboBox.SelectedValue = 0;
    }

    private void rejectButton_Click(object sender, EventArgs e)
    {
      allowedCheckBox.Checked = false;
      // The handler loads reason 10's comment and clears the flag, because 10 is not 0.
      rg3ComboBox.SelectedValue = 10;
    }

    private void rg3ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (rg3ComboBox.SelectedValue != null && _idCommentMap.ContainsKey(rg3ComboBox.SelectedValue))
      {
        commentTextBox.Text = _idCommentMap[rg3ComboBox.SelectedValue].ToString();
      }

      // A SelectedValue that is not an int leaves the flag unchanged.
      if (rg3ComboBox.SelectedValue is int)
      {
        allowedCheckBox.Checked = ((int)rg3ComboBox.SelectedValue == 0);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      rejectButton = new Button();
      acceptButton = new Button();
      cancelButton = new Button();
      okButton = new Button();
      commentTextBox = new TextBox();
      label2 = new Label();
      label1 = new Label();
      rg3ComboBox = new ComboBox();
      allowedCheckBox = new CheckBox();
      SuspendLayout();
      // 
      // rejectButton
      // 
      rejectButton.Image = Resources.undo;
      rejectButton.Location = new System.Drawing.Point(117, 15);
      rejectButton.Name = "rejectButton";
      rejectButton.Size = new System.Drawing.Size(90, 23);
      rejectButton.TabIndex = 18;
      rejectButton.Text = "Отклонить";
      rejectButton.TextImageRelation = TextImageRelation.ImageBeforeText;
      rejectButton.Click += new EventHandler(rejectButton_Click);
      // 
      // acceptButton
      // 
      acceptButton.Image = Resources.accept;
      acceptButton.Location = new System.Drawing.Point(10, 15);
      acceptButton.Name = "acceptButton";
      acceptButton.Size = new System.Drawing.Size(90, 23);
      acceptButton.TabIndex = 17;
      acceptButton.Text = "Принять";
      acceptButton.TextImageRelation = TextImageRelation.ImageBeforeText;
      acceptButton.Click += new EventHandler(acceptButton_Click);
      // 
      // cancelButton
      // 
      cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Location = new System.Drawing.Point(261, 236);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new System.Drawing.Size(75, 23);
      cancelButton.TabIndex = 15;
      cancelButton.Text = "Отмена";
      // 
      // okButton
      // 
      okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new System.Drawing.Point(180, 236);
      okButton.Name = "okButton";
      okButton.Size = new System.Drawing.Size(75, 23);
      okButton.TabIndex = 14;
      okButton.Text = "OK";
      // 
      // commentTextBox
      // 
      commentTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      commentTextBox.Location = new System.Drawing.Point(10, 111);
      commentTextBox.Multiline = true;
      commentTextBox.Name = "commentTextBox";
      commentTextBox.ScrollBars = ScrollBars.Vertical;
      commentTextBox.Size = new System.Drawing.Size(327, 119);
      commentTextBox.TabIndex = 13;
      // 
      // label2
      // 
      label2.Location = new System.Drawing.Point(7, 96);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(100, 23);
      label2.TabIndex = 12;
      label2.Text = "Комментарий:";
      // 
      // label1
      // 
      label1.Location = new System.Drawing.Point(7, 73);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(120, 23);
      label1.TabIndex = 10;
      label1.Text = "Причина отклонения:";
      // 
      // rg3ComboBox
      // 
      rg3ComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      rg3ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      rg3ComboBox.Location = new System.Drawing.Point(133, 73);
      rg3ComboBox.Name = "rg3ComboBox";
      rg3ComboBox.Size = new System.Drawing.Size(204, 21);
      rg3ComboBox.TabIndex = 9;
      rg3ComboBox.SelectedIndexChanged += new EventHandler(rg3ComboBox_SelectedIndexChanged);
      // 
      // allowedCheckBox
      // 
      allowedCheckBox.AutoSize = true;
      allowedCheckBox.Location = new System.Drawing.Point(10, 44);
      allowedCheckBox.Name = "allowedCheckBox";
      allowedCheckBox.Size = new System.Drawing.Size(128, 17);
      allowedCheckBox.TabIndex = 19;
      allowedCheckBox.Text = "Допустить к торгам";
      allowedCheckBox.UseVisualStyleBackColor = true;
      // 
      // CandidateResultsForm
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(344, 275);
      Controls.Add(allowedCheckBox);
      Controls.Add(rejectButton);
      Controls.Add(acceptButton);
      Controls.Add(cancelButton);
      Controls.Add(okButton);
      Controls.Add(commentTextBox);
      Controls.Add(label2);
      Controls.Add(label1);
      Controls.Add(rg3ComboBox);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimumSize = new System.Drawing.Size(350, 267);
      Name = "CandidateResultsForm";
      Text = "Допуск участника по торгам";
      ResumeLayout(false);
      PerformLayout();
    }
    #endregion
  }
}
