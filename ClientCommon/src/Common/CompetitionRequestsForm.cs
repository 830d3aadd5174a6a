/*
 * Shows the requests that candidates have filed for one competition in an editable grid, and saves
 * the edits back through ServerProxyCommon. The constructor loads a CompetitionRequests snapshot
 * and builds the columns. Load then decides from the competition's type and status whether rows
 * may be added, deleted or rejected. Each grid row keeps its CandidateRequest in Tag, and ReadForm
 * copies the edited cells into those objects before anything checks HasChanges. SaveChanges checks
 * every row, sends only the changes, replaces the snapshot with the server's answer and rebuilds
 * the grid. Refreshing or closing the form first offers to save any pending changes.
 */
using Velvotra.Messages;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Controls;
using Velvotra.Common.Covers;
using Velvotra.Common.WPF.Candidate;
using Velvotra.Common.CandidateToCompetitionDocuments;

namespace Velvotra.Common
{
    /// <summary>
    /// Форма для отображения заявок по торгам
    /// </summary>
    public class CompetitionRequestsForm : System.Windows.Forms.Form
    {
        #region Fields (10) 

        /// <summary>
        /// Set once by the public constructor and passed to every server call and child form for
        /// this competition.
        /// </summary>
        private int _competitionId;
        /// <summary>
        /// Current snapshot of the requests, replaced after each successful reload or save. It
        /// stays null if the first load returned null, and Load then throws.
        /// </summary>
        private CompetitionRequests _data;
        /// <summary>
        /// Backing field of AllowReject. Only the property setter keeps it in step with the list
        /// view's ReadOnly flag.
        /// </summary>
        private bool _allowReject = false;
        private Panel pnlFunctionalButtons;
        private Button coversEditButton;
        private Panel pnlMainToolBar;
        private ListViewDirectoryControl directoryControl;
        private Button candidatesDocumentsButton;
        private Button offersButton;
        private Button saveChangesButton;

        #endregion Fields 

        #region Constructors (2) 


        /// <summary>
        /// Builds the controls and starts with editing off. The public constructor chains here, so
        /// the columns it adds go onto a control that already exists.
        /// </summary>
        protected CompetitionRequestsForm()
        {
            AllowEdit = false;
            InitializeComponent();
            directoryControl.SourceListView.LockControlIfReadOnly = true;
        }

        /// <summary>
        /// Loads the snapshot straight away, so a null result leaves the default title and fails
        /// later in Load. The column order set up below must match the SubItems indices 0 to 7 that
        /// Row2Item and the rejection-reason editor write to.
        /// </summary>
        public CompetitionRequestsForm(int competition) : this()
        {
            this._competitionId = competition;

            var data = ServerProxyCommon.Instance.GetCompetitionRequestes(_competitionId);
            if (data != null)
            {
                _data = data;
                this.Text = string.Format("Заявки на участие в торгах № {0} / {1}",
                    _data.Competition.ReestrNumber, _data.Competition.Name);
            }

            // The control's refresh command runs RefreshData, which includes the prompt to save
            // unsaved changes.
            directoryControl.RefreshItems += new EventHandler(refreshButton_Click);
            directoryControl.SourceListView.EmbeddedControlActivating += new EmbeddedControlEventHandler(SourceListView_EmbeddedControlActivating);
            directoryControl.SourceListView.EmbeddedControlDeactivating += new EmbeddedControlEventHandler(SourceListView_EmbeddedControlDeactivating);

            // Row2Item fills these columns by position, while ReadForm and SaveChanges read them
            // by name. Inserting a column here shifts every index after it.
            directoryControl.Columns.Add(new GLColumn("covers", "Заявки", 48, ContentAlignment.MiddleLeft));
            directoryControl.Columns.Add(new GLColumn("candidateName", "Соискатель", 200, ContentAlignment.MiddleLeft));
            directoryControl.Columns.Add(new GLColumn("acceptedColumn", "Допущен", 60, ContentAlignment.MiddleLeft));
            directoryControl.Columns["acceptedColumn"].CheckBoxes = true;
            directoryControl.Columns["acceptedColumn"].CheckBoxAlignment = ContentAlignment.MiddleCenter;
            directoryControl.Columns.Add(new GLColumn("rg3Rezult", "Основание отклонения", 150, ContentAlignment.MiddleLeft));
            // Cells in this column are edited through a drop-down that
            // SourceListView_EmbeddedControlActivating fills from RG3Results.
            directoryControl.Columns["rg3Rezult"].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.DropDownList;
            directoryControl.Columns.Add(new GLColumn("rezume", "Резюме", 300, ContentAlignment.MiddleLeft));
            directoryControl.Columns["rezume"].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.MultilineTextbox;

            directoryControl.Columns.Add(new GLColumn("acceptedLots", "Лоты с допуском", 200, ContentAlignment.MiddleLeft));
            directoryControl.Columns.Add(new GLColumn("rejectedLots", "Лоты с отклонением", 200, ContentAlignment.MiddleLeft));

            if (data != null)
            {
                // Only competition types 13 and 3 get an eighth column, and Row2Item writes
                // SubItems[7] under the same test. Both checks have to change together.
                if (_data.Competition.Type == 13 || _data.Competition.Type == 3)
                {
                    directoryControl.Columns.Add(new GLColumn("preference217Column", "Преимущества по 217му приказу", 120, ContentAlignment.MiddleLeft));
                    directoryControl.Columns["preference217Column"].CheckBoxes = true;
                    directoryControl.Columns["preference217Column"].CheckBoxAlignment = ContentAlignment.MiddleCenter;
                    directoryControl.Columns["preference217Column"].ReadOnly = true;
                }
            }

            // The covers dialog can be opened only when the "UseCovers" parameter is on.
            this.coversEditButton.Enabled = Parameters.Instance["UseCovers"];
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Разрешает редактирование данных формы
        /// </summary>
        private bool AllowEdit { get; set; }

        /// <summary>
        /// Разрешает отклонять процесс рассмотрения заявок
        /// </summary>
        private bool AllowReject
        {
            get
            {
                return _allowReject;
            }
            set
            {
                _allowReject = value;
                // When rejection is not allowed, the grid becomes read-only, so the admission
                // checkboxes and reason cells cannot be edited.
                directoryControl.SourceListView.ReadOnly = !_allowReject;
            }
        }

        /// <summary>
        /// Not used inside this form; it is handed on to OffersOperatorForm.
        /// </summary>
        public int? TradePlatforms_Id { get; set; }
        #endregion Properties 

        #region Methods (16) 

        // Public Methods (1) 

        /// <summary>
        /// Обновляет данные формы
        /// </summary>
        public bool RefreshData()
        {
            // Copies the grid edits into the requests first, because otherwise HasChanges would
            // miss changes made only in the cells.
            ReadForm();

            CompetitionRequests data = null;
            if (_data != null && _data.HasChanges)
            {
                var result = MessageBox.Show("В данные были внесены изменения. Хотите сохранить изменения?",
                    "Заявки участников на торги", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    // A failed save (for example a missing rejection reason) stops the reload, so
                    // the user's edits stay on screen.
                    if (!SaveChanges())
                    {
                        return false;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    return false;
                }
            }

            // Reached after Yes with a successful save, after No, or when nothing changed. After
            // No, the unsaved edits are discarded by this reload.
            data = ServerProxyCommon.Instance.GetCompetitionRequestes(_competitionId);

            if (data != null)
            {
                _data = data;
                this.Text = string.Format("Заявки на участие в торгах № {0} / {1}",
                    _data.Competition.ReestrNumber, _data.Competition.Name);

                RefreshForm();

                return true;
            }

            // When the server returns null, the old snapshot and grid are kept.
            return false;
        }

        // Private Methods (15) 

        /// <summary>
        /// Обновляет интерфейс формы
        /// </summary>
        private void RefreshForm()
        {
            directoryControl.SuspendLayout();

            directoryControl.Items.Clear();

            foreach (CandidateRequest request in _data.Requests)
            {
                // Requests marked Deleted stay in _data.Requests but get no row.
                if (request.State != CandidateRequest.ParameterState.Deleted)
                {
                    directoryControl.Items.Add(Row2Item(request));
                }
            }

            directoryControl.ResumeLayout(true);
            directoryControl.Refresh();
        }

        /// <summary>
        /// Создает элемент списка по данным заявки.
        /// </summary>
        /// <param name="request">Заявка.</param>
        private GLItem Row2Item(CandidateRequest request)
        {
            GLItem item = new GLItem();
            item.SubItems[0].Text = request.CoverNames ?? string.Empty;
            // A request without a candidate id shows a placeholder instead of a name.
            item.SubItems[1].Text = request.CandidateId.HasValue ? request.CandidateName : "(участник не определен)";
            item.SubItems[2].Checked = request.Allowed;
            // An RG3 code with no entry in RG3Results shows an empty reason.
            item.SubItems[3].Text = _data.RG3Results.ContainsKey(request.RG3) ? _data.RG3Results[request.RG3] : string.Empty;
            item.SubItems[4].Text = request.Comment ?? string.Empty;
            item.SubItems[5].Text = request.AcceptedLots ?? string.Empty;
            item.SubItems[6].Text = request.RejectedLots ?? string.Empty;
            if (_data.Competition.Type == 13 || _data.Competition.Type == 3)
            {
                // A null preference value leaves the checkbox unchecked.
                if (request.IsPreferense217.HasValue)
                {
                    item.SubItems[7].Checked = request.IsPreferense217.Value;
                }
            }
            // Links the row to its request. ReadForm, SaveChanges and the event handlers cast Tag
            // back to CandidateRequest.
            item.Tag = request;

            return item;
        }

        /// <summary>
        /// Читает данные, введенные на форме
        /// </summary>
        private void ReadForm()
        {
            foreach (GLItem item in directoryControl.Items)
            {
                CandidateRequest request = (CandidateRequest)(item.Tag);
                // The comment is overwritten from the cell on every pass, without calling
                // SetChanged.
                request.Comment = item.SubItems["rezume"].Text;
                var allowed = item.SubItems["acceptedColumn"].Checked;
                // A request is marked changed only when its admission flag differs from the
                // checkbox. The new value is also passed to SetAllowedChanged.
                if (request.Allowed != allowed)                
                {
                    request.Allowed = allowed;
                    request.SetChanged();

                    if (allowed)
                    {
                        request.SetAllowedChanged(true);
                    }
                    else
                    {
                        request.SetAllowedChanged(false);
                    }
                }
            }
        }

        /// <summary>
        /// Сохраняет изменения введенные на форме
        /// </summary>
        private bool SaveChanges()
        {
            // Pulls in the latest cell values before the rows are checked and before GetChanges is
            // called.
            ReadForm();

            foreach (GLItem item in directoryControl.Items)
            {
                CandidateRequest request = (CandidateRequest)(item.Tag);
                // For an admitted row, any rejection reason is cleared in the cell and RG3 is set
                // back to 0.
                if (item.SubItems["acceptedColumn"].Checked)
                {
                    // У допущенной заявки основание отклонения сбрасывается
                    if (!string.IsNullOrEmpty(item.SubItems["rg3Rezult"].Text))
                    {
                        item.SubItems["rg3Rezult"].Text = "";
                        request.RG3 = 0;
                    }
                }
                // Если заявка не удовлетворена то должна быть указана какая-либо причина отказа
                else if (item.SubItems["rg3Rezult"].Text == "" || item.SubItems["rg3Rezult"].Text == null)
                {
                    // One unadmitted row without a reason cancels the whole save and sends
                    // nothing. For example, with two edited rows where only the second lacks a
                    // reason, neither row is saved.
                    MessageBox.Show("Соискатель \"" + item.SubItems["candidateName"].Text + "\" не допущен, выберите \"Основание отклонения\"", "Требование", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // A null result means there is nothing to send, and the method still reports success.
            CompetitionRequests changes = _data.GetChanges();
            if (changes != null)
            {
                // The server returns the refreshed snapshot. A null answer counts as a failure and
                // keeps the current _data.
                CompetitionRequests data = ServerProxyCommon.Instance.UpdateCompetitionRequestes(_competitionId, changes);
                if (data != null)
                {
                    _data = data;
                    this.RefreshForm();
                    // The "CompetitionAutoItog" parameter decides whether the user is asked about
                    // summing up the results after a save.
                    if (Parameters.Instance["CompetitionAutoItog"])
                    {
                        if (MessageBox.Show("Подвести итоги?", "Заявки соискателей на участие в торгах", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // The boolean result only picks which message is shown. The save
                            // itself has already succeeded.
                            if (ServerProxyCommon.Instance.CompAutoItog(_competitionId, 0,-1))
                            {
                                MessageBox.Show(this, "Подведение итогов выполнено!", "Извещение", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                MessageBox.Show("Итоги не были подведены! Не все предложения по торгам были рассмотрены.", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private void CompetitionRequestesForm_Load(object sender, System.EventArgs e)
        {
            // Fails when the constructor could not load any data.
            if (_data == null)
            {
                throw new ApplicationException("Отсутствуют данные для формы.");
            }

            // Type 2 lets a permission decide rejection and never allows editing. Type 13 leaves
            // both flags at their starting false values without calling the AllowReject setter.
            // Other types allow rejection only in the statuses listed, and allow adding or
            // deleting rows only when covers are off.
            switch (_data.Competition.Type)
            {
                case 2:
                    AllowReject = PermissionSet.LocalPermissions["OnlineCompetition", "EditRequestes"];
                    AllowEdit = false;
                    break;
                case 13:
                    break;
                default:
                    if (_data.Competition.Status != "PUBLIC" && _data.Competition.Status != "TRADE" && _data.Competition.Status != "CONFIRMFORTRADE" && _data.Competition.Status != "PAUSED")
                    {
                        AllowEdit = false;
                        AllowReject = false;
                    }
                    else
                    {
                        AllowEdit = !Parameters.Instance["UseCovers"];
                        AllowReject = true;
                    }
                    break;
            }

            // Adding and deleting rows are available only when editing is allowed. Removing a
            // handler that was never attached has no effect in C#, so the else branch is harmless
            // on a first load.
            if (AllowEdit)
            {
                directoryControl.AddItem += new GLItemEventHandler(addRequestButton_Click);
                directoryControl.DeleteItems += new GLItemListEventHandler(directoryControl_DeleteItems);
            }
            else
            {
                directoryControl.AddItem -= new GLItemEventHandler(addRequestButton_Click);
                directoryControl.DeleteItems -= new GLItemListEventHandler(directoryControl_DeleteItems);
            }

            directoryControl.Refresh();
        }

        private void CompetitionRequestesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Uses the same save prompt as RefreshData. Setting e.Cancel keeps the form open when
            // the save fails or the user chooses Cancel.
            ReadForm();

            if (_data != null && _data.HasChanges)
            {
                var result = MessageBox.Show("В данные были внесены изменения. Хотите сохранить изменения?",
                    "Заявки участников на торги", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    if (!SaveChanges())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void offersButton_Click(object sender, System.EventArgs e)
        {
            // Candidate 0 is passed when no row is selected or the selected request has no
            // candidate.
            int candidate = 0;
            if (directoryControl.SelectedItem != null)
            {
                CandidateRequest request = (CandidateRequest)(directoryControl.SelectedItem.Tag);
                if (request.CandidateId.HasValue)
                {
                    candidate = request.CandidateId.Value;
                }
            }

            using (var form = new OffersOperatorForm(_competitionId, candidate, 0))
            {
                form.TradePlatforms_Id = TradePlatforms_Id;
                form.ShowDialog();
            }
        }

        private void coversEditButton_Click(object sender, EventArgs e)
        {
            using (CandidateCoversForm form = new CandidateCoversForm(this._competitionId))
            {
                // The covers dialog opens only if its data loaded.
                if (form.LoadData())
                {
                    form.ShowDialog(this);
                }
            }
        }

        private void bCandidateTocompetitionDocuments_Click(object sender, EventArgs e)
        {
            using (CandidateToCompetitionDocuments.CandidateToCompetitionDocuments form = new CandidateToCompetitionDocuments.CandidateToCompetitionDocuments(this._competitionId))
            {
                // The documents dialog opens only if its data loaded.
                if (form.RefreshData())
                {
                    form.ShowDialog(this);
                }
            }
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void saveChangesButton_Click(object sender, EventArgs e)
        {
            directoryControl.Focus();
            SaveChanges();
        }

        private void addRequestButton_Click(object sender, GLItemEventArgs e)
        {
            int candidateId;
            string candidateName;

            // The "UseDevExCandidateWindows" parameter picks which candidate picker is shown.
            // Cancelling either picker returns without setting e.Success, so no row is added.
            if (Parameters.Instance["UseDevExCandidateWindows"])
            {
                Wnd_CandidatesDir wnd = new Wnd_CandidatesDir();
                if (!wnd.ShowDialog().GetValueOrDefault() || wnd.SelectedCandidate == null) return;
                candidateId = (int)wnd.SelectedCandidate["Candidate_Id"];
                candidateName = wnd.SelectedCandidate["Candidate_Name"] as String;
            }
            else
            {
                using (var dlg = new CandidatesDirForm())
                {
                    dlg.Text = "Выберите участника";
                    dlg.SelectMode = true;
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog(this);
                    if (dlg.DialogResult != DialogResult.OK || dlg.SelectedCandidate == null) return;
                    candidateId = dlg.SelectedCandidate.Candidate_Id;
                    candidateName = dlg.SelectedCandidate.Candidate_Name;
                }
            }

            // A candidate can have only one request, so a second request for the same candidate is
            // refused.
            if (_data.RequestAlreadyExist(candidateId))
            {
                MessageBox.Show("Заявка от данного участника уже подана!", "Ошибка!", MessageBoxButtons.OK,
                  MessageBoxIcon.Warning);
                return;
            }

            // A new request gets id -1, starts as admitted and has no rejection reason. It is
            // added to the snapshot and handed back to the control as a row through e.Item.
            CandidateRequest request = new CandidateRequest(-1) { Allowed = true, RG3 = 0 };
            request.SetCandidate(candidateId, candidateName);

            _data.AddNewRequest(request);

            e.Item = Row2Item(request);
            e.Success = true;
        }

        private void directoryControl_DeleteItems(object sender, GLItemListEventArgs e)
        {
            // A null or empty selection does nothing. Answering No also leaves e.Success false, so
            // the rows stay.
            if (e.Items != null && e.Items.Length > 0)
            {
                if (MessageBox.Show(this, "Подтвердить удаление заявки на торги?",
                    "Удаление заявки на торги", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                // Every selected row passed in is deleted from the data.
                foreach (var item in e.Items)
                {
                    CandidateRequest request = (CandidateRequest)(item.Tag);

                    // Removal happens in the snapshot, and the change reaches the server only on
                    // the next SaveChanges.
                    _data.DeleteRequest(request);
                }
                e.Success = true;
            }
        }

        private void SourceListView_EmbeddedControlActivating(object sender, EmbeddedControlEventArgs e)
        {
            // Fills the reason drop-down with every RG3Results entry and preselects the row's
            // current code.
            if (directoryControl.Columns[e.ColumnIndex].Name == "rg3Rezult")
            {
                ComboBox cb = (ComboBox)(e.EmbeddedControl);
                cb.DropDownStyle = ComboBoxStyle.DropDownList;

                int result = ((CandidateRequest)(e.Item.Tag)).RG3;
                foreach (var rg3Result in _data.RG3Results.Keys)
                {
                    int index = cb.Items.Add(new ListItem(rg3Result, _data.RG3Results[rg3Result]));
                    if (rg3Result == result)
                    {
                        cb.SelectedIndex = index;
                    }
                }
                cb.SelectedValue = ((CandidateRequest)(e.Item.Tag)).RG3;
            }
        }

        private void SourceListView_EmbeddedControlDeactivating(object sender, EmbeddedControlEventArgs e)
        {
            // Runs only when the edit in the reason column was committed and an item is selected.
            if (e.Success && directoryControl.Columns[e.ColumnIndex].Name == "rg3Rezult")
            {
                ComboBox cb = (ComboBox)(e.EmbeddedControl);
                if (cb.SelectedItem != null)
                {
                    CandidateRequest request = (CandidateRequest)(e.Item.Tag);
                    // Stores the chosen code and marks the request changed. ReadForm then picks up
                    // the other cells, and the row is redrawn the same way Row2Item draws it,
                    // except for column 7.
                    request.RG3 = ((ListItem)(cb.SelectedItem)).Value;
                    request.SetChanged();
                    ReadForm();
                    e.Item.SubItems[0].Text = request.CoverNames ?? string.Empty;
                    e.Item.SubItems[1].Text = request.CandidateId.HasValue ? request.CandidateName : "(участник не определен)";
                    e.Item.SubItems[2].Checked = request.Allowed;
                    e.Item.SubItems[3].Text = _data.RG3Results.ContainsKey(request.RG3) ? _data.RG3Results[request.RG3] : string.Empty;
                    e.Item.SubItems[4].Text = request.Comment ?? string.Empty;
                    e.Item.SubItems[5].Text = request.AcceptedLots ?? string.Empty;
                    e.Item.SubItems[6].Text = request.RejectedLots ?? string.Empty;
                }
            }
        }

        #endregion Methods 

        /// <summary>
        /// Designer layout: the toolbar with the save button sits on top, the side panel on the
        /// right, and the grid fills the rest. It also attaches the Click, Load and Closing
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompetitionRequestsForm));
            this.offersButton = new System.Windows.Forms.Button();
            this.pnlFunctionalButtons = new System.Windows.Forms.Panel();
            this.candidatesDocumentsButton = new System.Windows.Forms.Button();
            this.coversEditButton = new System.Windows.Forms.Button();
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.pnlMainToolBar = new System.Windows.Forms.Panel();
            this.directoryControl = new Velvotra.Controls.ListViewDirectoryControl();
            this.pnlFunctionalButtons.SuspendLayout();
            this.pnlMainToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // offersButton
            // 
            this.offersButton.Location = new System.Drawing.Point(8, 56);
            this.offersButton.Name = "offersButton";
            this.offersButton.Size = new System.Drawing.Size(112, 32);
            this.offersButton.TabIndex = 1;
            this.offersButton.Text = "Предложения";
            this.offersButton.Click += new System.EventHandler(this.offersButton_Click);
            // 
            // pnlFunctionalButtons
            // 
            this.pnlFunctionalButtons.Controls.Add(this.candidatesDocumentsButton);
            this.pnlFunctionalButtons.Controls.Add(this.coversEditButton);
            this.pnlFunctionalButtons.Controls.Add(this.offersButton);
            this.pnlFunctionalButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFunctionalButtons.Location = new System.Drawing.Point(664, 0);
            this.pnlFunctionalButtons.Name = "pnlFunctionalButtons";
            this.pnlFunctionalButtons.Size = new System.Drawing.Size(128, 466);
            this.pnlFunctionalButtons.TabIndex = 2;
            // 
            // candidatesDocumentsButton
            // 
            this.candidatesDocumentsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.candidatesDocumentsButton.Location = new System.Drawing.Point(8, 94);
            this.candidatesDocumentsButton.Name = "candidatesDocumentsButton";
            this.candidatesDocumentsButton.Size = new System.Drawing.Size(112, 40);
            this.candidatesDocumentsButton.TabIndex = 2;
            this.candidatesDocumentsButton.Text = "Документы на торги";
            this.candidatesDocumentsButton.Click += new System.EventHandler(this.bCandidateTocompetitionDocuments_Click);
            // 
            // coversEditButton
            // 
            this.coversEditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.coversEditButton.Image = ((System.Drawing.Image)(resources.GetObject("coversEditButton.Image")));
            this.coversEditButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.coversEditButton.Location = new System.Drawing.Point(8, 8);
            this.coversEditButton.Name = "coversEditButton";
            this.coversEditButton.Size = new System.Drawing.Size(112, 41);
            this.coversEditButton.TabIndex = 0;
            this.coversEditButton.Text = "Заявки\r\n участников";
            this.coversEditButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.coversEditButton.Click += new System.EventHandler(this.coversEditButton_Click);
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.saveChangesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveChangesButton.Image")));
            this.saveChangesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.saveChangesButton.Location = new System.Drawing.Point(8, 7);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(88, 33);
            this.saveChangesButton.TabIndex = 1;
            this.saveChangesButton.Text = "Сохранить";
            this.saveChangesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.saveChangesButton.Click += new System.EventHandler(this.saveChangesButton_Click);
            // 
            // pnlMainToolBar
            // 
            this.pnlMainToolBar.Controls.Add(this.saveChangesButton);
            this.pnlMainToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMainToolBar.Location = new System.Drawing.Point(0, 0);
            this.pnlMainToolBar.Name = "pnlMainToolBar";
            this.pnlMainToolBar.Size = new System.Drawing.Size(664, 45);
            this.pnlMainToolBar.TabIndex = 1;
            // 
            // directoryControl
            // 
            this.directoryControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.directoryControl.Location = new System.Drawing.Point(0, 45);
            this.directoryControl.Name = "directoryControl";
            this.directoryControl.SelectedItem = null;
            this.directoryControl.Size = new System.Drawing.Size(664, 421);
            this.directoryControl.TabIndex = 0;
            // 
            // CompetitionRequestsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 466);
            this.Controls.Add(this.directoryControl);
            this.Controls.Add(this.pnlMainToolBar);
            this.Controls.Add(this.pnlFunctionalButtons);
            this.MinimumSize = new System.Drawing.Size(512, 272);
            this.Name = "CompetitionRequestsForm";
            this.Text = "Заявки Соискателей на участие в торгах";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CompetitionRequestesForm_Closing);
            this.Load += new System.EventHandler(this.CompetitionRequestesForm_Load);
            this.pnlFunctionalButtons.ResumeLayout(false);
            this.pnlMainToolBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
