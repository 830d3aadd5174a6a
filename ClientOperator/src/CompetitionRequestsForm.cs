/*
 * Shows and edits the participation requests submitted for one competition (trade). RefreshData
 * loads a CompetitionRequests snapshot from ServerProxyCommon and must succeed before the form is
 * shown, because the Load handler throws when no data is present. RefreshForm turns each request
 * into a list row and keeps the request object in the row's Tag. Edits reach the requests in two
 * ways: ReadForm copies the "Допущен" checkboxes back, and the embedded combo-box handlers write
 * the RG3 rejection reason. SaveChanges sends only the changed part to the server and swaps in the
 * returned snapshot; refreshing or closing first asks whether to save pending changes.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.Extensions;
using Velvotra.Messages;
using Word = Microsoft.Office.Interop.Word;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
    public class CompetitionRequestsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set once by the public constructor; passed to every server call and child form.
        /// </summary>
        private int _competitionId;

        /// <summary>
        /// Null until the first successful RefreshData. It is replaced as a whole after a refresh
        /// or a successful save, so rows must be rebuilt by RefreshForm to point their Tags at the
        /// new request objects.
        /// </summary>
        private Messages.CompetitionRequests _data;

        private bool _allowEdit; // Возможность редактировать исходные данные
        private bool _allowReject; // Возможность отклонять заявки

        /// <summary>
        /// Only builds the designer controls; the public constructor chains here so the controls
        /// exist before columns and handlers are attached.
        /// </summary>
        protected CompetitionRequestsForm()
        {
            InitializeComponent();
        }

        public CompetitionRequestsForm(int competition)
            : this()
        {

            _competitionId = competition;

            // The directory control's own refresh command goes through RefreshData, so it gets the
            // same save prompt as the refresh button.
            directoryControl.RefreshItems += new EventHandler(refreshButton_Click);
            directoryControl.SourceListView.EmbeddedControlActivating += new EmbeddedControlEventHandler(SourceListView_EmbeddedControlActivating);
            directoryControl.SourceListView.EmbeddedControlDeactivating += new EmbeddedControlEventHandler(SourceListView_EmbeddedControlDeactivating);

            // Column order matters: Row2Item and the deactivating handler write SubItems by index,
            // so index 2 must stay the checkbox column and index 5 the reason column.
            directoryControl.Columns.Add(new GLColumn("covers", "Заявки", 75, System.Drawing.ContentAlignment.MiddleLeft));
            directoryControl.Columns.Add(new GLColumn("candidateName", "Соискатель", 200, System.Drawing.ContentAlignment.MiddleLeft));
            directoryControl.Columns.Add(new GLColumn("acceptedColumn", "Допущен", 75, System.Drawing.ContentAlignment.MiddleLeft));
            // Clicking a checkbox only changes the cell; request.Allowed is updated later by
            // ReadForm.
            directoryControl.Columns["acceptedColumn"].CheckBoxes = true;
            directoryControl.Columns["acceptedColumn"].CheckBoxAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            directoryControl.Columns.Add(new GLColumn("acceptedLots", "Лоты с допуском", 200, System.Drawing.ContentAlignment.MiddleLeft));
            directoryControl.Columns.Add(new GLColumn("rejectedLots", "Лоты с отклонением", 200, System.Drawing.ContentAlignment.MiddleLeft));
            directoryControl.Columns.Add(new GLColumn("rg3Rezult", "Основание отклонения", 300, System.Drawing.ContentAlignment.MiddleLeft));
            // The combo box for this column is filled anew from _data.RG3Results on every
            // activation.
            directoryControl.Columns["rg3Rezult"].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.ComboBox;

            // The covers button depends on the UseCovers parameter alone, not on the edit or
            // reject rights set in Load.
            coversEditButton.Enabled = Parameters.Instance["UseCovers"];
        }

        #region Properties

        /// <summary>
        /// Read only in the Load handler, where it decides whether add and delete commands are
        /// wired; setting it later does not rewire them.
        /// </summary>
        private bool AllowEdit
        {
            get { return _allowEdit; }
            set { _allowEdit = value; }
        }

        /// <summary>
        /// When rejecting is not allowed, the whole list becomes read-only, which blocks both the
        /// checkboxes and the reason combo.
        /// </summary>
        private bool AllowReject
        {
            get { return _allowReject; }
            set 
            {
                _allowReject = value;
                directoryControl.SourceListView.ReadOnly = !_allowReject;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns false when the user cancels, when saving fails, or when the server returns null;
        /// in the last case the old _data and rows stay on screen. If the user answers No, pending
        /// changes are dropped because _data is overwritten by the fresh snapshot.
        /// </summary>
        public bool RefreshData()
        {
            // Checkbox states must be copied into the requests first, or toggles made since the
            // last read would not count in HasChanges.
            ReadForm();
            if (_data != null && _data.HasChanges)
            {
                DialogResult result = MessageBox.Show("В данные были внесены изменения. Хотите сохранить изменения?", "Заявки участников на торги", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    if (!SaveChanges())
                        return false;
                }
                else if (result == DialogResult.Cancel)
                    return false;
            }

            CompetitionRequests data = ServerProxyCommon.Instance.GetCompetitionRequestes(_competitionId);
            if (data != null)
            {
                _data = data;
                this.Text = string.Format("Заявки на участие в торгах № {0} / {1}", _data.Competition.ReestrNumber, _data.Competition.Name);

                RefreshForm();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Requests in the Void state are skipped, so they remain in _data.Requests but get no row.
        /// </summary>
        private void RefreshForm()
        {
            directoryControl.SuspendLayout();
            directoryControl.Items.Clear();

            foreach (Messages.CandidateRequest request in _data.Requests)
            {
                if (request.State != CandidateRequest.ParameterState.Void)
                    directoryControl.Items.Add(Row2Item(request));
            }

            directoryControl.ResumeLayout(true);
            directoryControl.Refresh();
        }

        /// <summary>
        /// The request is stored in Tag so ReadForm, deletion and the combo handlers can reach it
        /// from the row. A reason code missing from RG3Results shows as empty text; a new request
        /// with RG3 = 0 shows empty unless 0 is a key.
        /// </summary>
        private GLItem Row2Item(Messages.CandidateRequest request)
        {

            GLItem item = new GLItem();
            item.SubItems[0].Text = request.CoverNames == null ? string.Empty : request.CoverNames;
            item.SubItems[1].Text = request.CandidateId == null ? "(участник не определен)" : request.CandidateName;
            item.SubItems[2].Checked = request.Allowed;
            item.SubItems[3].Text = request.AcceptedLots == null ? string.Empty : request.AcceptedLots;
            item.SubItems[4].Text = request.RejectedLots == null ? string.Empty : request.RejectedLots;
            item.SubItems[5].Text = _data.RG3Results.ContainsKey(request.RG3) ? _data.RG3Results[request.RG3] : string.Empty;
            
            item.Tag = request;


            return item;
        }


        /// <summary>
        /// Marks a request changed only when the checkbox differs from Allowed, so a box ticked and
        /// then unticked again before a read adds no change. Every row is expected to carry a
        /// CandidateRequest in Tag.
        /// </summary>
        private void ReadForm()
        {
            Messages.CandidateRequest request;
            bool allow;
            foreach (GLItem item in directoryControl.Items)
            {
                request = item.Tag as Messages.CandidateRequest;
                allow = item.SubItems["acceptedColumn"].Checked;

                if (request.Allowed != allow)
                {
                    request.Allowed = allow;
                    request.SetChanged();
                }
            }

        }

        /// <summary>
        /// Returns true when there is nothing to send (GetChanges gives null) or when the server
        /// accepts the update. It returns false only when the server returns null; _data then keeps
        /// its changes so a later save can try again.
        /// </summary>
        private bool SaveChanges()
        {
            ReadForm();
            Messages.CompetitionRequests changes = _data.GetChanges();
            if (changes != null)
            {
                Messages.CompetitionRequests data = ServerProxyCommon.Instance.UpdateCompetitionRequestes(_competitionId, changes);
                if (data != null)
                {
                    _data = data;
                    RefreshForm();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Methods

        #region Event Handlers

        /// <summary>
        /// The caller must have run RefreshData successfully before the form is shown, or this
        /// throws.
        /// </summary>
        private void CompetitionRequestesForm_Load(object sender, EventArgs e)
        {
            if (_data == null)
                throw new ApplicationException("Отсутствуют данные для формы.");

            // ComOnline takes the reject right from local permissions and never allows edit.
            // Bankrupt sets nothing, so both fields stay false and the AllowReject setter, which
            // would change ReadOnly, is never called.
            switch (_data.Competition.Type)
            {
                case OnEtp.CompetitionType.ComOnline:
                    AllowReject = PermissionSet.LocalPermissions["OnlineCompetition", "EditRequestes"];
                    AllowEdit = false;
                    break;
                case OnEtp.CompetitionType.Bankrupt:
                    break;
                default:
                    {
                        // Other types are editable only in these four statuses. With UseCovers on,
                        // adding and deleting stay off while rejecting is still allowed.
                        if (_data.Competition.Status != "PUBLIC" && 
                            _data.Competition.Status != "TRADE" &&
                            _data.Competition.Status != "CONFIRMFORTRADE" &&
                            _data.Competition.Status != "PAUSED")
                        {
                            AllowEdit = false;
                            AllowReject = false;
                        }
                        else
                        {
                            AllowEdit = !Velvotra.Common.Parameters.Instance["UseCovers"];
                            AllowReject = true;
                        }
                    }
                    break;
            }
            // Add and delete commands from the directory control reach this form only while these
            // handlers are attached.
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

        /// <summary>
        /// Uses the same prompt as RefreshData. Cancel, or Yes followed by a failed save, keeps the
        /// form open; No closes it and discards the changes.
        /// </summary>
        private void CompetitionRequestesForm_Closing(object sender, CancelEventArgs e)
        {
            ReadForm();
            if (_data != null && _data.HasChanges)
            {
                DialogResult result = MessageBox.Show("В данные были внесены изменения. Хотите сохранить изменения?", "Заявки участников на торги", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    if (!SaveChanges())
                        e.Cancel = true;
                }
                else if (result == DialogResult.Cancel)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// candidateId stays 0 when nothing is selected or the selected request has no candidate.
        /// </summary>
        private void offersButton_Click(object sender, EventArgs e)
        {
            int candidateId = 0;
            if (directoryControl.SelectedItem != null)
            {
                Messages.CandidateRequest request = directoryControl.SelectedItem.Tag as Messages.CandidateRequest;
                if (request.CandidateId != null) candidateId = (int)request.CandidateId;
            }

            using (OffersOperatorForm form = new OffersOperatorForm(_competitionId, candidateId, 0))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The covers dialog opens only if its data loaded.
        /// </summary>
        private void coversEditButton_Click(object sender, EventArgs e)
        {
            using (CandidateCoversForm child = new CandidateCoversForm(_competitionId))
            {
                if (child.LoadData())
                    child.ShowDialog(this);
            }
        }

        /// <summary>
        /// Builds a single-table DataSet ("CandTS") with one row per request that has a candidate,
        /// each stamped with the current time. Unlike RefreshForm, this does not filter out Void
        /// requests. The button is hidden in the designer.
        /// </summary>
        private void btnImportOffers_Click(object sender, EventArgs e)
        {
            DataSet CandNames = new DataSet();
            DataTable CandNamesTable = CandNames.Tables.Add("CandTS");
            CandNamesTable.Columns.Add("Candidate_Name", typeof(string));
            CandNamesTable.Columns.Add("TS", typeof(DateTime));
            foreach (Velvotra.Messages.CandidateRequest request in _data.Requests)
                if (request.CandidateId != null)
                    CandNamesTable.Rows.Add(request.CandidateName, DateTime.Now);
            using (OfferPriceImport frm = new OfferPriceImport(CandNames))
            {
                frm.GetCompId = _competitionId;
                frm.GetCompName = _data.Competition.Name;
                frm.GetCompDate = DateTime.Now;
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Opened modeless, so this form stays usable while the reduce form is open; the button is
        /// hidden in the designer.
        /// </summary>
        private void btnOfferReduce_Click(object sender, EventArgs e)
        {
            OfferReduceForm fOfferReduce = new OfferReduceForm(_competitionId);
            fOfferReduce.Show();
        }

        private void bCandidateTocompetitionDocuments_Click(object sender, EventArgs e)
        {
            using (CandidateToCompetitionDocuments child = new CandidateToCompetitionDocuments(_competitionId))
            {
                if (child.RefreshData())
                    child.ShowDialog(this);
            }
        }

        /// <summary>
        /// Ignores RefreshData's result; on failure the current rows simply stay.
        /// </summary>
        private void refreshButton_Click(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void saveChangesButton_Click(object sender, EventArgs e)
        {
            SaveChanges();
        }

        /// <summary>
        /// Wired only when AllowEdit is true. If the picker is cancelled, e.Success stays unset and
        /// the control adds no row.
        /// </summary>
        private void addRequestButton_Click(object sender, GLItemEventArgs e)
        {
            int candidateId = 0;
            string candidateName = string.Empty;
            using (CandidatesDirForm child = new CandidatesDirForm())
            {
                child.Text = "Выберите участника";
                child.SelectMode = true;
                child.StartPosition = FormStartPosition.CenterParent;

                child.ShowDialog(this);

                if (child.DialogResult == DialogResult.OK && child.SelectedCandidate != null)
                {
                    candidateId = child.SelectedCandidate.Candidate_Id;
                    candidateName = child.SelectedCandidate.Candidate_Name;
                }
                else return;
            }

            // Stops a second request from the same candidate before anything is added to _data.
            if (_data.RequestAlreadyExist(candidateId))
            {
                MessageBox.Show("Заявка от данного участника уже подана!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The new request gets id -1 and is admitted by default with reason code 0. The row
            // returned in e.Item is what the control inserts.
            CandidateRequest request = new CandidateRequest(-1);
            request.Allowed = true;
            request.RG3 = 0;
            request.SetCandidate(candidateId, candidateName);
            _data.AddNewRequest(request);

            e.Item = Row2Item(request);
            e.Success = true;
        }

        /// <summary>
        /// Does nothing for a null or empty selection. Answering No leaves e.Success unset so the
        /// rows stay. Each deleted row's request is removed through _data.DeleteRequest.
        /// </summary>
        private void directoryControl_DeleteItems(object sender, GLItemListEventArgs e)
        {
            if (e.Items != null && e.Items.Length > 0)
            {
                if (MessageBox.Show(this, "Подтвердить удаление заявки на торги?", "Удаление заявки на торги", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                foreach (GLItem item in e.Items)
                {
                    CandidateRequest request = item.Tag as Messages.CandidateRequest;
                    _data.DeleteRequest(request);
                }
                e.Success = true;
            }
        }

        /// <summary>
        /// Only the reason column is handled. The combo lists every code/text pair from RG3Results
        /// and preselects the entry whose key equals the request's current RG3.
        /// </summary>
        private void SourceListView_EmbeddedControlActivating(object sender, EmbeddedControlEventArgs e)
        {
            if (directoryControl.Columns[e.ColumnIndex].Name == "rg3Rezult")
            {
                ComboBox comboBox = (ComboBox)e.EmbeddedControl;
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                int currentValue = (e.Item.Tag as Messages.CandidateRequest).RG3;

                int index;
                foreach (int value in _data.RG3Results.Keys)
                {
                    index = comboBox.Items.Add(new ListItem(value, _data.RG3Results[value]));
                    if (value == currentValue)
                    {
                        comboBox.SelectedIndex = index;
                    }
                }

                comboBox.SelectedValue = (e.Item.Tag as Messages.CandidateRequest).RG3;
            }
        }

        /// <summary>
        /// Acts only when the edit was confirmed (e.Success) and an entry is selected.
        /// </summary>
        private void SourceListView_EmbeddedControlDeactivating(object sender, EmbeddedControlEventArgs e)
        {
            if (e.Success && directoryControl.Columns[e.ColumnIndex].Name == "rg3Rezult")
            {
                ComboBox comboBox = (ComboBox)e.EmbeddedControl;
                if (comboBox.SelectedItem != null)
                {
                    Messages.CandidateRequest request = e.Item.Tag as Messages.CandidateRequest;
                    request.RG3 = ((ListItem)comboBox.SelectedItem).Value;
                    request.SetChanged();
                    // ReadForm also picks up pending checkbox changes on every row before this
                    // row's cells are rewritten.
                    ReadForm();

                    // Rewrites the six cells of only this row, the same way Row2Item builds them,
                    // so the reason text follows the new code.
                    e.Item.SubItems[0].Text = request.CoverNames == null ? string.Empty : request.CoverNames;
                    e.Item.SubItems[1].Text = request.CandidateId == null ? "(участник не определен)" : request.CandidateName;
                    e.Item.SubItems[2].Checked = request.Allowed;
                    e.Item.SubItems[3].Text = request.AcceptedLots == null ? string.Empty : request.AcceptedLots;
                    e.Item.SubItems[4].Text = request.RejectedLots == null ? string.Empty : request.RejectedLots;
                    e.Item.SubItems[5].Text = _data.RG3Results.ContainsKey(request.RG3) ? _data.RG3Results[request.RG3] : string.Empty;
                }
            }
        }

        #endregion


        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-created controls; directoryControl carries the request rows, and the others are
        /// toolbar and side-panel buttons.
        /// </summary>
        private Button offersButton;
        private Panel pnlFunctionalButtons;
        private Button coversEditButton;
        private Button btnOfferReduce;
        private Button btnImportOffers;
        private Panel pnlMainToolBar;
        private ListViewDirectoryControl directoryControl;
        private Button candidatesDocumentsButton;
        private Button saveChangesButton;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompetitionRequestsForm));
            this.offersButton = new System.Windows.Forms.Button();
            this.pnlFunctionalButtons = new System.Windows.Forms.Panel();
            this.candidatesDocumentsButton = new System.Windows.Forms.Button();
            this.coversEditButton = new System.Windows.Forms.Button();
            this.btnOfferReduce = new System.Windows.Forms.Button();
            this.btnImportOffers = new System.Windows.Forms.Button();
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
            this.pnlFunctionalButtons.Controls.Add(this.btnOfferReduce);
            this.pnlFunctionalButtons.Controls.Add(this.btnImportOffers);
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
            this.coversEditButton.Text = "Конверты \n на торги";
            this.coversEditButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.coversEditButton.Click += new System.EventHandler(this.coversEditButton_Click);
            //
            // btnOfferReduce
            // 
            this.btnOfferReduce.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOfferReduce.Location = new System.Drawing.Point(8, 186);
            this.btnOfferReduce.Name = "btnOfferReduce";
            this.btnOfferReduce.Size = new System.Drawing.Size(112, 40);
            this.btnOfferReduce.TabIndex = 4;
            this.btnOfferReduce.Text = "Сведение предложений";
            this.btnOfferReduce.Visible = false;
            this.btnOfferReduce.Click += new System.EventHandler(this.btnOfferReduce_Click);
            // 
            // btnImportOffers
            // 
            this.btnImportOffers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImportOffers.Image = ((System.Drawing.Image)(resources.GetObject("btnImportOffers.Image")));
            this.btnImportOffers.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImportOffers.Location = new System.Drawing.Point(8, 140);
            this.btnImportOffers.Name = "btnImportOffers";
            this.btnImportOffers.Size = new System.Drawing.Size(112, 40);
            this.btnImportOffers.TabIndex = 3;
            this.btnImportOffers.Text = "Импорт предложений";
            this.btnImportOffers.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImportOffers.Visible = false;
            this.btnImportOffers.Click += new System.EventHandler(this.btnImportOffers_Click);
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
            // CompetitionRequestesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 466);
            this.Controls.Add(this.directoryControl);
            this.Controls.Add(this.pnlMainToolBar);
            this.Controls.Add(this.pnlFunctionalButtons);
            this.MinimumSize = new System.Drawing.Size(512, 272);
            this.Name = "CompetitionRequestesForm";
            this.Text = "Заявки Соискателей на участие в торгах";
            this.Load += new System.EventHandler(this.CompetitionRequestesForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CompetitionRequestesForm_Closing);
            this.pnlFunctionalButtons.ResumeLayout(false);
            this.pnlMainToolBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
 
    }
}
