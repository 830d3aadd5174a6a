/*
 * Lets an operator manage candidates' offers for one competition, working on the `_data` dataset
 * and grid controls inherited from `OffersForm`. The operator can add offers for checked lots on
 * behalf of a candidate and set status or rejection reason in bulk on the selected offer rows. The
 * constructors create the designer controls first; outside the designer they then bind the lot
 * grid and combo boxes and decide which controls are visible or editable. That decision uses
 * competition status, competition type, application parameters and local permissions. Edits stay
 * in `_data` until `SaveData`, which validates ratings and rejection reasons, sends only changed
 * rows to the server and then accepts them. Closing the form asks whether to save, discard or stay
 * when `_data` has pending changes.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Velvotra.DataSets;

namespace Velvotra.Common
{
    #region OffersOperatorForm
    /// <summary>
    /// Relies on members of `OffersForm` such as `_data`, `_competitionRow`, `_candidateId`,
    /// `dgOffers`, `cbCandidates`, the `tbcOffer*` column styles and `RefreshOffers`.
    /// </summary>
    public class OffersOperatorForm : OffersForm
    {
        /// <summary>
        /// Set in the Load handler. The status and reason handlers read the selected offer rows
        /// through it, so they expect Load to have run.
        /// </summary>
        private CurrencyManager cm;

        private System.Windows.Forms.Button btnOffersOperatorRefresh;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnSendRequest;
        private System.Windows.Forms.Button showSetOfferPanelButton;
        private System.Windows.Forms.Panel pnlSendOffer;
        private System.Windows.Forms.DataGridTextBoxColumn tbcMark;
        private System.Windows.Forms.DataGridTableStyle dgtsSendOffer;
        private System.Windows.Forms.DataGridBoolColumn bcSendOffer;
        private System.Windows.Forms.DataGridTextBoxColumn tbcLotNumber;
        private System.Windows.Forms.DataGridTextBoxColumn tbcLotName;
        private System.Windows.Forms.DataGrid dgSendOffer;
        private System.Windows.Forms.DataGridTextBoxColumn tbcLotSum;
        private System.Windows.Forms.Splitter horizontalSplitter;
        private System.Windows.Forms.DataGridTextBoxColumn tbcSendOfferSum;
        private System.Windows.Forms.Button btnChangeOfferStatus;
        private System.Windows.Forms.GroupBox grpbOfferStatus;
        private System.Windows.Forms.ComboBox cbOfferStatus;
        private System.Windows.Forms.GroupBox grpbOfferRG3Rezult;
        private System.Windows.Forms.Button btnChangeOfferRG3Rezult;
        private System.Windows.Forms.ComboBox cbOfferRG3Rezult;
        private System.Windows.Forms.Label lblOfferStatus;
        private System.Windows.Forms.Label lblOfferRG3Rezult;
        private DataGridTextBoxColumn tbcRating;
        /// <summary>
        /// Mirrors `lotSumOfferPriceCheckBox`. When true, a checked lot with no entered offer sum
        /// is offered at its `Lot_Sum`.
        /// </summary>
        private bool lotSumOfferPrice;
        private System.Windows.Forms.Button bOfferCriteria;
        private System.Windows.Forms.Button bOffer_Mark;
        private System.Windows.Forms.Button bOfferMarkItog;
        private System.Windows.Forms.Button saveChangesButton;
        private GroupBox groupBox2;
        private DataGridTextBoxColumn dataGridTextBoxColumn6;
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel changeOfferStatusPanel;
        private CheckBox lotSumOfferPriceCheckBox;
        private GroupBox changeOfferStatusGroupBox;
        private DataGridTextBoxColumn tbcRG3_Rezult_Text;
        private Button deleteOfferButton;
        private Button viewHistoryButton;
        private System.Windows.Forms.DataGridTextBoxColumn tbcOfferSumMark;

        /// <summary>
        /// The base constructor runs first, so `_data` and `_competitionRow` are already set when
        /// the extra setup below reads them.
        /// </summary>
        public OffersOperatorForm(int competitionId, int candidateId, int lotNumber)
            : base(competitionId, candidateId, lotNumber)
        {
            // Must come first, because `InitializeComponentAdditional` and `SetupForm` assign
            // properties on the controls created here.
            InitializeComponent();

            //HACK: предотвратить выполнение хелперов при построении формы в дизайнере WinForms: WinForms пытается перегенерировать предиактор
            if (!this.DesignMode)
            {
                InitializeComponentAdditional();
                SetupForm();
            }
        }

        /// <summary>
        /// Same setup sequence as the other constructor, but calls the base overload that takes no
        /// candidate id.
        /// </summary>
        public OffersOperatorForm(int competitionId, int lotNumber)
           : base(competitionId, lotNumber)
        {
            InitializeComponent();

            //HACK: предотвратить выполнение хелперов при построении формы в дизайнере WinForms: WinForms пытается перегенерировать предиактор
            if (!this.DesignMode)
            {
                InitializeComponentAdditional();
                SetupForm();
            }
        }

        /// <summary>
        /// Releases the `components` container, which owns the tooltip, before the base form
        /// disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //провести дополнительную инициализацию
        private void InitializeComponentAdditional()
        {
            //инициализация таблца для подачи предложений
            dgSendOffer.DataSource = ClientUtils.CopyTableInControlTag(dgSendOffer, _data.Lot);
            ((DataView)dgSendOffer.DataSource).AllowDelete = false;
            ((DataView)dgSendOffer.DataSource).AllowNew = false;

            // Added to the table behind the send-offer grid. It defaults to false and disallows
            // null, so the `SendOffer = TRUE` select in `btnSendRequest_Click` sees a definite
            // bool on every row.
            DataColumn sendOffer = new DataColumn("SendOffer", typeof(bool));
            sendOffer.DefaultValue = false;
            sendOffer.AllowDBNull = false;
            ((DataView)dgSendOffer.DataSource).Table.Columns.Add(sendOffer);
            // Nullable decimal, where null means no sum was typed. The send handler reads that
            // null together with `lotSumOfferPrice` to choose the price.
            sendOffer = new DataColumn("SendOfferSum", typeof(decimal));
            ((DataView)dgSendOffer.DataSource).Table.Columns.Add(sendOffer);

            // Для типов соревнований 3 и 6 дополнительно показывать итоговый балл
            int compType = _competitionRow.Type;
            // Only types 3 and 6 get the read-only `SumMark` column. Every type gets the reason,
            // mark and rating columns, appended to the styles already in `dgtsOffers`.
            if (compType == 3 || compType == 6)
            {
                tbcOfferSumMark = new DataGridTextBoxColumn() { Alignment = HorizontalAlignment.Left, Format = string.Empty, FormatInfo = null, HeaderText = "Итоговый балл", MappingName = "SumMark", NullText = string.Empty, ReadOnly = true, Width = 75, };
                dgtsOffers.GridColumnStyles.AddRange(new DataGridColumnStyle[] { tbcRG3_Rezult_Text, tbcMark, tbcRating, tbcOfferSumMark });
            }
            else
            {
                dgtsOffers.GridColumnStyles.AddRange(new DataGridColumnStyle[] { tbcRG3_Rezult_Text, tbcMark, tbcRating });
            }

            // The status combo reuses the lookup source and column names of the grid's status
            // column. Chosen values therefore match what `tbcOfferStatus.Activate` expects.
            cbOfferStatus.DataSource = tbcOfferStatus.DependDataSource;
            cbOfferStatus.DisplayMember = tbcOfferStatus.DisplayColumnName;
            cbOfferStatus.ValueMember = tbcOfferStatus.ValueColumnName;

            // `Clone` copies only the schema. Rows for this competition type are imported first
            // and rows with a null `CompetitionType` second, so the combo lists type-specific
            // reasons before the common ones.
            DataTable tblOfferResult = ((DataTable)tbcOfferResult.DependDataSource).Clone();
            //сначала вставляем данные фильтруя по типу соревнования 
            foreach (DataRow dr in ((DataTable)tbcOfferResult.DependDataSource).Select(string.Format("[CompetitionType]={0}", _competitionRow.Competition_TypeRow.Competition_Type)))
                tblOfferResult.ImportRow(dr);
            //затем вставляем записи для всех видов торгов, т.е. с полем CompetitionType = null
            foreach (DataRow dr in ((DataTable)tbcOfferResult.DependDataSource).Select(string.Format("[CompetitionType] is null")))
                tblOfferResult.ImportRow(dr);
            // The combo is bound to the filtered copy, not the shared lookup table, so reasons of
            // other competition types do not appear.
            cbOfferRG3Rezult.DataSource = tblOfferResult;
            cbOfferRG3Rezult.DisplayMember = tblOfferResult.Columns["ResultName"].ToString();
            cbOfferRG3Rezult.ValueMember = tblOfferResult.Columns["Id_Result"].ToString();

            // Не показывать кнопку удаления предложения, если не хватает прав
            deleteOfferButton.Visible = Security.PermissionSet.LocalPermissions["Competition", "DeleteOffers"];
        }

        /// <summary>
        /// Computes `isSubmitting` and `isEditing` from the competition and applies them to the
        /// controls. Example: type 2 with `UseRG3ForOnlineCompetition` on and status `TRADE` gives
        /// `isSubmitting` false and `isEditing` true. The save button and status panel then show,
        /// while the offer grid stays read-only and the send-offer button is disabled.
        /// </summary>
        private void SetupForm()
        {
            // Использовать обложки
            bool usePlate = Parameters.Instance["UseCovers"];

            // Определить видимость кнопок и панели установки Предложений как участника
            showSetOfferPanelButton.Visible = !usePlate;
            // With covers in use, the send-offer button and the splitter above the offers are
            // hidden entirely, not just disabled.
            horizontalSplitter.Visible = !usePlate;

            // Может подавать предложения, если соревнование в наборе, в торгах или ожидает подтверждения для перехода в торги
            bool isSubmitting = _competitionRow.Comp_Status == "PUBLIC" || _competitionRow.Comp_Status == "TRADE" || _competitionRow.Comp_Status == "CONFIRMFORTRADE";
            // Может модерировать, если соревнование в наборе, в торгах или ожидает подтверждения для перехода в торги
            bool isEditing = _competitionRow.Comp_Status == "PUBLIC" || _competitionRow.Comp_Status == "TRADE" || _competitionRow.Comp_Status == "CONFIRMFORTRADE";

            // Проверяем типы Торгов, чтобы определить отличия
            int curCompUserType = _competitionRow.Type;

            // Types other than 2 and 13 keep the status-based flags. Type 13 takes `isSubmitting`
            // from a permission whatever the status, and keeps the status-based `isEditing`.
            switch (curCompUserType)
            {
                // 
                // Торги в электронной форме
                // 
                case 2:
                    isSubmitting = false;
                    isEditing = Parameters.Instance["UseRG3ForOnlineCompetition"];
                    break;
                // 
                // Торги в электронной форме №31
                // 
                case 13:
                    isSubmitting = Security.PermissionSet.LocalPermissions["OnlineCompetitionBy31", "EditCovers"];
                    break;
            }

            // `|` on two bools gives the same result as `||` here; either flag is enough to show
            // saving and the status panel.
            saveChangesButton.Visible = isSubmitting | isEditing;
            changeOfferStatusPanel.Visible = changeOfferStatusGroupBox.Visible = isSubmitting | isEditing;

            // управление панелью подачи предложения производится в зависимости от права доступа, выставленного в зависимости от статуса соревнования
            if (!usePlate)
            {
                showSetOfferPanelButton.Enabled = isSubmitting;
            }

            ((DataTable)_data.Offer).DefaultView.AllowEdit = isSubmitting;
            // Read-only is set on the default view, the grid, its table style and the individual
            // columns alike, so editing follows `isSubmitting` at each level.
            dgOffers.ReadOnly = !isSubmitting;

            ((DataGridTableStyle)dgtsOffers).ReadOnly = !isSubmitting;
            tbcOfferRezume.ReadOnly = !isSubmitting;
            // Price stays editable only when the user has `CanChangeOfferPrice` and `isSubmitting`
            // is true.
            tbcOfferPrice.ReadOnly = !(Security.PermissionSet.LocalPermissions["Competition", "CanChangeOfferPrice"] & isSubmitting);
            tbcOfferDate.ReadOnly = !isSubmitting;
        }

        /// <summary>
        /// Returns false, without sending anything, on the first rule violation. Returns true when
        /// data was sent, and also when there was nothing to send.
        /// </summary>
        private bool SaveData()
        {
            //проверяем, что все значения в Rating уникальны
            DataRow[] ratedOffers = _data.Tables["Offer"].Select("(Rating IS NOT NULL) AND (Rating <> 0)", "Offer_Id");
            // Rows with a null or zero rating are skipped, so any number of unrated offers may
            // share a lot. Example: offers 10 and 11 on lot 5 both rated 2. Checking offer 10
            // finds offer 11, so a message is shown and nothing is saved.
            foreach (var row in ratedOffers)
            {
                var r = (CompetitionsDS.OfferRow)row;
                int lotID = r.Lot_Id;
                int rating = r.Rating;
                int offerID = r.Offer_Id;
                if (_data.Tables["Offer"].Select(string.Format("Offer_Id <> {0} AND Lot_Id = {1} AND Rating = {2}", offerID, lotID, rating)).Length > 0)
                {
                    MessageBox.Show(this, "Рейтинг двух предложений по одному лоту не должен совпадать! Данные не могут быть сохранены!");
                    return false;
                }
            }

            //проверяем на то, что выбраны причины отказа, если статус = отклонение
            // также проверяем на то, что если выбраны причины отказа, то статус = отклонение
            DataRow[] offers = _data.Tables["Offer"].Select();
            // An `RG3_Rezult` of "0" or an empty string counts as no reason. A `REJECTED` offer
            // must have a reason, and any other status must have none.
            foreach (var row in offers)
            {
                bool isReject = row["Offer_Status"].ToString() == "REJECTED";
                string reason = row["RG3_Rezult"].ToString();
                if (isReject)
                {
                    if (reason == "0" || reason == "")
                    {
                        MessageBox.Show("Выберите причину отклонения у " + row["Candidate_Name"], "Данные не будут сохранены!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
                else
                {
                    if (reason != "0" && reason != "")
                    {
                        MessageBox.Show("Уберите причину отклонения у " + row["Candidate_Name"], "Данные не будут сохранены!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
            }

            // Only added, modified or deleted rows are sent. `AcceptChanges` comes after the
            // server call, so if that call throws, the changes stay pending and can be saved
            // again.
            if (_data.HasChanges())
            {
                DataSet changes = _data.GetChanges();
                ServerProxyCommon.Instance.SetOperatorOffer(changes, _competitionId);
                _data.AcceptChanges();
                // Auto-summing is offered only when the `CompetitionAutoItog` parameter is set and
                // the user answers Yes. Its result only chooses which message is shown.
                if (((bool)Parameters.Instance["CompetitionAutoItog"] == true) &&
                   (MessageBox.Show("Подвести итоги?", "Предложения участников", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
                {
                    if (ServerProxyCommon.Instance.CompAutoItog(_competitionRow.Comp_Id, 0, -1))
                    {
                        System.Windows.Forms.MessageBox.Show(this, "Подведение итогов выполнено!", "Извещение", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Итоги не были подведены! Не все предложения по торгам были рассмотрены.", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }

            return true;
        }

        private void OffersOperator_Load(object sender, EventArgs e)
        {
            // Taken for the same data source and member as `dgOffers`, so
            // `DataGridUtils.GetSelectedRows` can resolve the grid's selected rows through it.
            cm = (CurrencyManager)this.BindingContext[dgOffers.DataSource, dgOffers.DataMember];
        }

        private void btnOffersOperatorRefresh_Click(object sender, EventArgs e)
        {
            RefreshOffers();
        }

        private void btnSendOfferView_Click(object sender, EventArgs e)
        {
            // Toggles the send-offer panel; the designer creates it hidden.
            pnlSendOffer.Visible = !pnlSendOffer.Visible;
        }

        private void btnSendRequest_Click(object sender, EventArgs e)
        {
            // A candidate must be picked in the combo. The duplicate check and the new rows below
            // still use `_candidateId`.
            if (cbCandidates.SelectedIndex < 0)
            {
                System.Windows.Forms.MessageBox.Show("Не выбран Соискатель для подачи предложения.", "Ошибка!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            if (((DataView)dgSendOffer.DataSource).Table.Rows.Count > 0)
            {
                foreach (DataRow row in ((DataView)dgSendOffer.DataSource).Table.Select("SendOffer = TRUE"))
                {
                    // A lot gets a new offer only if `_data.Offer` has no row for this candidate
                    // and lot yet. Checking the same lot twice therefore adds it once.
                    string filter = String.Format("(Candidate_Id = {0}) AND (Lot_Id = {1})", _candidateId, row["Lot_Id"]);

                    //определяем является ли сумма предложения меньше суммы лота
                    //получаем сумму заявки
                    decimal offerPrice = 0;
                    // Example with `Lot_Sum` 1000. Box checked and no sum entered gives price
                    // 1000. Box checked and `Lot_Sum` null skips the lot. Box unchecked and no sum
                    // gives price 0 with `nullOfferPrice` true, so the new offer's price is set to
                    // null.
                    if (lotSumOfferPrice && (bool)row.IsNull("SendOfferSum"))
                    {
                        if ((bool)row.IsNull("Lot_Sum"))
                        {
                            continue;
                        }
                        offerPrice = (decimal)row["Lot_Sum"];
                    }
                    else
                    {
                        offerPrice = (row.IsNull("SendOfferSum")) ? 0 : (decimal)row["SendOfferSum"];
                    }
                    bool nullOfferPrice = (bool)row.IsNull("SendOfferSum") && !lotSumOfferPrice;

                    if (((DataTable)_data.Offer).Select(filter).Length == 0)
                    {
                        NewOffer((int)row["Lot_Id"], offerPrice, nullOfferPrice);
                    }
                }
            }
            Utils.UpdateExpressions(_data);
            // Всегда сбрасываем значения
            foreach (DataRow row in ((DataView)dgSendOffer.DataSource).Table.Rows)
            {
                // Every lot row is reset, including unchecked or skipped ones. `AcceptChanges`
                // then makes the resets the table's baseline state.
                row["SendOffer"] = false;
                row["SendOfferSum"] = System.DBNull.Value;
            }
            ((DataView)dgSendOffer.DataSource).Table.AcceptChanges();
        }

        /// <summary>
        /// Builds an `ACCEPTED` offer dated now for `_candidateId`, using `price` for both price
        /// arguments. It also adds an empty `Offer_Criteria` row for every row in
        /// `_data.Lot_Criteria`.
        /// </summary>
        private void NewOffer(int lot, decimal price, bool nullOfferPrice)
        {
            CompetitionsDS.LotRow lr = _data.Lot.FindByLot_Id(lot);
            //заполняем данными строку предложения
            CompetitionsDS.OfferRow offer = _data.Offer.AddOfferRow(_candidateId, lr, "ACCEPTED", DateTime.Now, price, price,
                false, DateTime.Now, 0, 0, 0, string.Empty, string.Empty, string.Empty, 0, 0, string.Empty, 0);
            // The row is created with a numeric price first and only then set to null, which keeps
            // the typed `AddOfferRow` call uniform.
            if (nullOfferPrice) offer.SetOffer_PriceNull();

            //заполняем данными критерии
            foreach (CompetitionsDS.Lot_CriteriaRow lcr in _data.Lot_Criteria.Rows)
            {
                _data.Offer_Criteria.AddOffer_CriteriaRow(lcr.Lot_Head_Id, offer, String.Empty);
            }
        }

        /// <summary>
        /// The result of `SaveData` is ignored here, because validation failures already show their
        /// own message.
        /// </summary>
        private void btnSaveOffer_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        private void btnChangeOfferStatus_Click(object sender, EventArgs e)
        {
            // Does nothing when no status is chosen.
            if (cbOfferStatus.SelectedIndex >= 0)
            {
                this.dgOffers.SuspendLayout();
                // Applies the chosen status to every selected row. A row that is currently
                // `REJECTED` first has its rejection reason and `Rezume` cleared, even if the new
                // status is `REJECTED` again. This keeps the `SaveData` rule that only rejected
                // offers carry a reason.
                foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgOffers))
                {
                    //при изменении статуса отклонённого предложения параметры "Основание отклонения" и "Примечание" сбрасываются.
                    if (row["Offer_Status"].ToString() == "REJECTED")
                    {
                        tbcOfferResult.Activate(row, tbcOfferResult.NullText, 0);
                        //провести очистку поля Примечание
                        row["Rezume"] = tbcOfferRezume.NullText;
                    }
                    tbcOfferStatus.Activate(row, cbOfferStatus.Text, cbOfferStatus.SelectedValue);
                }
                this.dgOffers.ResumeLayout(true);
            }
        }

        private void btnChangeOfferRG3Rezult_Click(object sender, EventArgs e)
        {
            if (cbOfferRG3Rezult.SelectedIndex >= 0)
            {
                this.dgOffers.SuspendLayout();
                // Only selected rows already `REJECTED` get the reason; other selected rows are
                // left as they are, since `SaveData` would refuse a reason on them.
                foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgOffers))
                {
                    if (row["Offer_Status"].ToString() == "REJECTED")
                    {
                        //при изменении основание отклонения присваиваем это значение выбранным заявкам
                        tbcOfferResult.Activate(row, cbOfferRG3Rezult.Text, cbOfferRG3Rezult.SelectedValue);
                    }
                }
                this.dgOffers.ResumeLayout(true);
            }
        }

        private void OffersOperator_Closing(object sender, CancelEventArgs e)
        {
            //при этом должно измениться значение поля, которое редактировали
            saveChangesButton.Focus();
            if (_data.GetChanges() != null)
            {
                DialogResult dr = MessageBox.Show("В данные были внесены изменения. Хотите сохранить изменения перед выходом?", "Редактирование заявки", MessageBoxButtons.YesNoCancel);
                // Yes saves and keeps the form open if validation fails. No discards every pending
                // change in `_data`. Cancel keeps the form open.
                if (dr == DialogResult.Yes)
                {
                    if (!SaveData())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                if (dr == DialogResult.No)
                {
                    _data.RejectChanges();
                }
                if (dr == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void bOfferCriteria_Click(object sender, EventArgs e)
        {
            // Does nothing when the grid has no current row. The dialog receives the shared
            // `Offer_Criteria` table together with that row.
            DataRow row = DataGridUtils.GetCurrentRow(dgOffers);
            if (row == null)
                return;
            using (var form = new OfferMark.OfferCriteria(this._data.Tables["Offer_Criteria"], row))
            {
                form.ShowDialog(this);
            }
        }

        private void bOffer_Mark_Click(object sender, EventArgs e)
        {
            // The dialog is built from the competition id only and disposed after it closes.
            using (Velvotra.Common.OfferMark.OfferMark mark = new Velvotra.Common.OfferMark.OfferMark(_competitionRow.Comp_Id))
            {
                mark.ShowDialog(this);
            }
        }

        private void bOfferMarkItog_Click(object sender, EventArgs e)
        {
            // With fewer than two mark types, no choice is shown: type 1 is sent directly, and the
            // offers are not refreshed afterwards.
            if (_data.Tables["Offer_Mark_Type"].Rows.Count < 2)
            {
                ServerProxyCommon.Instance.OfferMarkItog(_competitionRow.Comp_Id, 1);
                return;
            }
            ComboBox cb = new ComboBox()
            {
                DataSource = _data.Tables["Offer_Mark_Type"],
                ValueMember = "Offer_Mark_Type_Id",
                DisplayMember = "MarkDescription",
                DropDownStyle = ComboBoxStyle.DropDownList,
            };
            using (PopupForm form = new PopupForm("Тип оценки", cb))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // `SelectedValue` can be null or non-int when nothing was chosen. The `is int`
                    // test covers that before the cast, and -1 is also treated as no choice.
                    if ((!(cb.SelectedValue is int)) || ((int)cb.SelectedValue == -1))
                        return;
                    ServerProxyCommon.Instance.OfferMarkItog(_competitionRow.Comp_Id, (int)cb.SelectedValue);
                    RefreshOffers();
                }
            }
        }

        private void lotSumOfferPriceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            lotSumOfferPrice = lotSumOfferPriceCheckBox.Checked;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Besides creating this form's own controls, it repositions controls inherited from the
        /// base form and docks the send-offer panel and splitter at the top.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OffersOperatorForm));
            this.toolTip = new System.Windows.Forms.ToolTip(components);
            this.btnOffersOperatorRefresh = new System.Windows.Forms.Button();
            this.btnSendRequest = new System.Windows.Forms.Button();
            this.showSetOfferPanelButton = new System.Windows.Forms.Button();
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.btnChangeOfferStatus = new System.Windows.Forms.Button();
            this.btnChangeOfferRG3Rezult = new System.Windows.Forms.Button();
            this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.pnlSendOffer = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lotSumOfferPriceCheckBox = new System.Windows.Forms.CheckBox();
            this.dgSendOffer = new System.Windows.Forms.DataGrid();
            this.dgtsSendOffer = new System.Windows.Forms.DataGridTableStyle();
            this.bcSendOffer = new System.Windows.Forms.DataGridBoolColumn();
            this.tbcLotNumber = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcLotName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcLotSum = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcSendOfferSum = new System.Windows.Forms.DataGridTextBoxColumn();
            this.lblOfferRG3Rezult = new System.Windows.Forms.Label();
            this.lblOfferStatus = new System.Windows.Forms.Label();
            this.grpbOfferStatus = new System.Windows.Forms.GroupBox();
            this.cbOfferStatus = new System.Windows.Forms.ComboBox();
            this.grpbOfferRG3Rezult = new System.Windows.Forms.GroupBox();
            this.cbOfferRG3Rezult = new System.Windows.Forms.ComboBox();
            this.tbcMark = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcRG3_Rezult_Text = new System.Windows.Forms.DataGridTextBoxColumn();
            this.horizontalSplitter = new System.Windows.Forms.Splitter();
            this.tbcRating = new System.Windows.Forms.DataGridTextBoxColumn();
            this.bOfferCriteria = new System.Windows.Forms.Button();
            this.bOffer_Mark = new System.Windows.Forms.Button();
            this.bOfferMarkItog = new System.Windows.Forms.Button();
            this.changeOfferStatusGroupBox = new System.Windows.Forms.GroupBox();
            this.changeOfferStatusPanel = new System.Windows.Forms.Panel();
            this.deleteOfferButton = new System.Windows.Forms.Button();
            this.viewHistoryButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._data)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgOffers)).BeginInit();
            this.pnlFunctionButtons.SuspendLayout();
            this.pnlMainMenu.SuspendLayout();
            this.offersPanel.SuspendLayout();
            this.pnlSendOffer.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgSendOffer)).BeginInit();
            this.grpbOfferStatus.SuspendLayout();
            this.grpbOfferRG3Rezult.SuspendLayout();
            this.changeOfferStatusGroupBox.SuspendLayout();
            this.changeOfferStatusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgOffers
            // 
            this.dgOffers.CaptionText = "Поданные предложения";
            this.dgOffers.CaptionVisible = true;
            this.dgOffers.Location = new System.Drawing.Point(0, 64);
            this.dgOffers.Size = new System.Drawing.Size(680, 238);
            this.dgOffers.TabIndex = 5;
            // 
            // bOffer_Pos
            // 
            this.bOffer_Pos.Size = new System.Drawing.Size(96, 28);
            this.bOffer_Pos.TabIndex = 0;
            // 
            // pnlFunctionButtons
            // 
            this.pnlFunctionButtons.Controls.Add(this.bOfferCriteria);
            this.pnlFunctionButtons.Controls.Add(this.deleteOfferButton);
            this.pnlFunctionButtons.Controls.Add(this.bOffer_Mark);
            this.pnlFunctionButtons.Controls.Add(this.bOfferMarkItog);
            this.pnlFunctionButtons.Location = new System.Drawing.Point(680, 212);
            this.pnlFunctionButtons.Size = new System.Drawing.Size(112, 354);
            this.pnlFunctionButtons.TabIndex = 6;
            this.pnlFunctionButtons.Controls.SetChildIndex(this.bOfferMarkItog, 0);
            this.pnlFunctionButtons.Controls.SetChildIndex(this.bOffer_Mark, 0);
            this.pnlFunctionButtons.Controls.SetChildIndex(this.deleteOfferButton, 0);
            this.pnlFunctionButtons.Controls.SetChildIndex(this.bOfferCriteria, 0);
            this.pnlFunctionButtons.Controls.SetChildIndex(this.bOffer_Pos, 0);
            // 
            // pnlMainMenu
            // 
            this.pnlMainMenu.Controls.Add(this.viewHistoryButton);
            this.pnlMainMenu.Controls.Add(this.btnOffersOperatorRefresh);
            this.pnlMainMenu.Controls.Add(this.saveChangesButton);
            this.pnlMainMenu.Controls.Add(this.showSetOfferPanelButton);
            this.pnlMainMenu.Location = new System.Drawing.Point(0, 212);
            this.pnlMainMenu.Size = new System.Drawing.Size(680, 52);
            this.pnlMainMenu.TabIndex = 0;
            this.pnlMainMenu.Controls.SetChildIndex(this.showSetOfferPanelButton, 0);
            this.pnlMainMenu.Controls.SetChildIndex(this.cbCandidates, 0);
            this.pnlMainMenu.Controls.SetChildIndex(this.chbCandidateFilter, 0);
            this.pnlMainMenu.Controls.SetChildIndex(this.saveChangesButton, 0);
            this.pnlMainMenu.Controls.SetChildIndex(this.btnOffersOperatorRefresh, 0);
            this.pnlMainMenu.Controls.SetChildIndex(this.viewHistoryButton, 0);
            // 
            // cbCandidates
            // 
            this.cbCandidates.Location = new System.Drawing.Point(443, 25);
            this.cbCandidates.TabIndex = 4;
            // 
            // chbCandidateFilter
            // 
            this.chbCandidateFilter.Location = new System.Drawing.Point(443, 8);
            this.chbCandidateFilter.Size = new System.Drawing.Size(160, 15);
            // 
            // offersPanel
            // 
            this.offersPanel.Controls.Add(this.changeOfferStatusPanel);
            this.offersPanel.Location = new System.Drawing.Point(0, 264);
            this.offersPanel.Size = new System.Drawing.Size(680, 302);
            this.offersPanel.Controls.SetChildIndex(this.changeOfferStatusPanel, 0);
            this.offersPanel.Controls.SetChildIndex(this.dgOffers, 0);
            // 
            // btnOffersOperatorRefresh
            // 
            this.btnOffersOperatorRefresh.ForeColor = System.Drawing.SystemColors.WindowText;
            this.btnOffersOperatorRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnOffersOperatorRefresh.Image")));
            this.btnOffersOperatorRefresh.Location = new System.Drawing.Point(11, 8);
            this.btnOffersOperatorRefresh.Name = "btnOffersOperatorRefresh";
            this.btnOffersOperatorRefresh.Size = new System.Drawing.Size(88, 40);
            this.btnOffersOperatorRefresh.TabIndex = 0;
            this.btnOffersOperatorRefresh.Text = "Обновить данные";
            this.btnOffersOperatorRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOffersOperatorRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.btnOffersOperatorRefresh, "Обновить список Предложений");
            this.btnOffersOperatorRefresh.Click += new System.EventHandler(this.btnOffersOperatorRefresh_Click);
            // 
            // btnSendRequest
            // 
            this.btnSendRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSendRequest.ForeColor = System.Drawing.SystemColors.WindowText;
            this.btnSendRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnSendRequest.Image")));
            this.btnSendRequest.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendRequest.Location = new System.Drawing.Point(624, 7);
            this.btnSendRequest.Name = "btnSendRequest";
            this.btnSendRequest.Size = new System.Drawing.Size(151, 32);
            this.btnSendRequest.TabIndex = 1;
            this.btnSendRequest.Text = "Подать предложения";
            this.btnSendRequest.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.btnSendRequest, "Подать предложение по выбранным лотам");
            this.btnSendRequest.Click += new System.EventHandler(this.btnSendRequest_Click);
            // 
            // showSetOfferPanelButton
            // 
            this.showSetOfferPanelButton.Enabled = false;
            this.showSetOfferPanelButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.showSetOfferPanelButton.Image = ((System.Drawing.Image)(resources.GetObject("showSetOfferPanelButton.Image")));
            this.showSetOfferPanelButton.Location = new System.Drawing.Point(317, 8);
            this.showSetOfferPanelButton.Name = "showSetOfferPanelButton";
            this.showSetOfferPanelButton.Size = new System.Drawing.Size(120, 40);
            this.showSetOfferPanelButton.TabIndex = 2;
            this.showSetOfferPanelButton.Text = "Подача предложений";
            this.showSetOfferPanelButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.showSetOfferPanelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.showSetOfferPanelButton, "Подача предложения");
            this.showSetOfferPanelButton.Click += new System.EventHandler(this.btnSendOfferView_Click);
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.saveChangesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveChangesButton.Image")));
            this.saveChangesButton.Location = new System.Drawing.Point(105, 8);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(102, 40);
            this.saveChangesButton.TabIndex = 1;
            this.saveChangesButton.Text = "Сохранить изменения";
            this.saveChangesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.saveChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.saveChangesButton, "Сохранить");
            this.saveChangesButton.Click += new System.EventHandler(this.btnSaveOffer_Click);
            // 
            // btnChangeOfferStatus
            // 
            this.btnChangeOfferStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeOfferStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeOfferStatus.ForeColor = System.Drawing.SystemColors.Control;
            this.btnChangeOfferStatus.Image = ((System.Drawing.Image)(resources.GetObject("btnChangeOfferStatus.Image")));
            this.btnChangeOfferStatus.Location = new System.Drawing.Point(184, 8);
            this.btnChangeOfferStatus.Name = "btnChangeOfferStatus";
            this.btnChangeOfferStatus.Size = new System.Drawing.Size(20, 20);
            this.btnChangeOfferStatus.TabIndex = 1;
            this.toolTip.SetToolTip(this.btnChangeOfferStatus, "Изменить в текущей строке");
            this.btnChangeOfferStatus.Click += new System.EventHandler(this.btnChangeOfferStatus_Click);
            // 
            // btnChangeOfferRG3Rezult
            // 
            this.btnChangeOfferRG3Rezult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeOfferRG3Rezult.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeOfferRG3Rezult.ForeColor = System.Drawing.SystemColors.Control;
            this.btnChangeOfferRG3Rezult.Image = ((System.Drawing.Image)(resources.GetObject("btnChangeOfferRG3Rezult.Image")));
            this.btnChangeOfferRG3Rezult.Location = new System.Drawing.Point(184, 8);
            this.btnChangeOfferRG3Rezult.Name = "btnChangeOfferRG3Rezult";
            this.btnChangeOfferRG3Rezult.Size = new System.Drawing.Size(20, 20);
            this.btnChangeOfferRG3Rezult.TabIndex = 1;
            this.toolTip.SetToolTip(this.btnChangeOfferRG3Rezult, "Изменить в текущей строке");
            this.btnChangeOfferRG3Rezult.Click += new System.EventHandler(this.btnChangeOfferRG3Rezult_Click);
            // 
            // dataGridTextBoxColumn6
            // 
            this.dataGridTextBoxColumn6.Format = "";
            this.dataGridTextBoxColumn6.FormatInfo = null;
            this.dataGridTextBoxColumn6.HeaderText = "Статус предложения";
            this.dataGridTextBoxColumn6.MappingName = "Offer_Status_Text";
            this.dataGridTextBoxColumn6.NullText = "";
            this.dataGridTextBoxColumn6.Width = 75;
            // 
            // pnlSendOffer
            // 
            this.pnlSendOffer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSendOffer.Controls.Add(this.groupBox2);
            this.pnlSendOffer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSendOffer.Location = new System.Drawing.Point(0, 0);
            this.pnlSendOffer.Name = "pnlSendOffer";
            this.pnlSendOffer.Padding = new System.Windows.Forms.Padding(3);
            this.pnlSendOffer.Size = new System.Drawing.Size(792, 204);
            this.pnlSendOffer.TabIndex = 21;
            this.pnlSendOffer.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Controls.Add(this.dgSendOffer);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(784, 196);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Подача предложений";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lotSumOfferPriceCheckBox);
            this.panel1.Controls.Add(this.btnSendRequest);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 145);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(778, 48);
            this.panel1.TabIndex = 2;
            // 
            // lotSumOfferPriceCheckBox
            // 
            this.lotSumOfferPriceCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lotSumOfferPriceCheckBox.Location = new System.Drawing.Point(8, 8);
            this.lotSumOfferPriceCheckBox.Name = "lotSumOfferPriceCheckBox";
            this.lotSumOfferPriceCheckBox.Size = new System.Drawing.Size(160, 32);
            this.lotSumOfferPriceCheckBox.TabIndex = 0;
            this.lotSumOfferPriceCheckBox.Text = "Сумма предложения по стартовой цене лота";
            this.lotSumOfferPriceCheckBox.CheckedChanged += new System.EventHandler(this.lotSumOfferPriceCheckBox_CheckedChanged);
            // 
            // dgSendOffer
            // 
            this.dgSendOffer.AllowNavigation = false;
            this.dgSendOffer.CaptionText = "Подача предложений";
            this.dgSendOffer.CaptionVisible = false;
            this.dgSendOffer.DataMember = "";
            this.dgSendOffer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgSendOffer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgSendOffer.Location = new System.Drawing.Point(3, 16);
            this.dgSendOffer.Name = "dgSendOffer";
            this.dgSendOffer.ParentRowsVisible = false;
            this.dgSendOffer.Size = new System.Drawing.Size(778, 177);
            this.dgSendOffer.TabIndex = 1;
            this.dgSendOffer.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsSendOffer});
            // 
            // dgtsSendOffer
            // 
            this.dgtsSendOffer.DataGrid = this.dgSendOffer;
            this.dgtsSendOffer.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.bcSendOffer,
            this.tbcLotNumber,
            this.tbcLotName,
            this.tbcLotSum,
            this.tbcSendOfferSum});
            this.dgtsSendOffer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgtsSendOffer.MappingName = "Lot";
            // 
            // bcSendOffer
            // 
            this.bcSendOffer.AllowNull = false;
            this.bcSendOffer.HeaderText = "Предложение";
            this.bcSendOffer.MappingName = "SendOffer";
            this.bcSendOffer.Width = 75;
            // 
            // tbcLotNumber
            // 
            this.tbcLotNumber.Format = "";
            this.tbcLotNumber.FormatInfo = null;
            this.tbcLotNumber.HeaderText = "№ лота";
            this.tbcLotNumber.MappingName = "Lot_Numer";
            this.tbcLotNumber.ReadOnly = true;
            this.tbcLotNumber.Width = 50;
            // 
            // tbcLotName
            // 
            this.tbcLotName.Format = "";
            this.tbcLotName.FormatInfo = null;
            this.tbcLotName.HeaderText = "Наименование лота";
            this.tbcLotName.MappingName = "Lot_Name";
            this.tbcLotName.ReadOnly = true;
            this.tbcLotName.Width = 150;
            // 
            // tbcLotSum
            // 
            this.tbcLotSum.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcLotSum.Format = "C";
            this.tbcLotSum.FormatInfo = null;
            this.tbcLotSum.HeaderText = "Сумма лота";
            this.tbcLotSum.MappingName = "Lot_Sum";
            this.tbcLotSum.ReadOnly = true;
            this.tbcLotSum.Width = 150;
            // 
            // tbcSendOfferSum
            // 
            this.tbcSendOfferSum.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcSendOfferSum.Format = "C";
            this.tbcSendOfferSum.FormatInfo = null;
            this.tbcSendOfferSum.HeaderText = "Сумма предложения";
            this.tbcSendOfferSum.MappingName = "SendOfferSum";
            this.tbcSendOfferSum.NullText = "(отсутствует)";
            this.tbcSendOfferSum.Width = 150;
            // 
            // lblOfferRG3Rezult
            // 
            this.lblOfferRG3Rezult.Location = new System.Drawing.Point(352, 16);
            this.lblOfferRG3Rezult.Name = "lblOfferRG3Rezult";
            this.lblOfferRG3Rezult.Size = new System.Drawing.Size(80, 32);
            this.lblOfferRG3Rezult.TabIndex = 2;
            this.lblOfferRG3Rezult.Text = "Отклонение:";
            this.lblOfferRG3Rezult.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOfferStatus
            // 
            this.lblOfferStatus.Location = new System.Drawing.Point(8, 16);
            this.lblOfferStatus.Name = "lblOfferStatus";
            this.lblOfferStatus.Size = new System.Drawing.Size(88, 32);
            this.lblOfferStatus.TabIndex = 0;
            this.lblOfferStatus.Text = "Статус предложения:";
            this.lblOfferStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpbOfferStatus
            // 
            this.grpbOfferStatus.Controls.Add(this.btnChangeOfferStatus);
            this.grpbOfferStatus.Controls.Add(this.cbOfferStatus);
            this.grpbOfferStatus.Location = new System.Drawing.Point(104, 16);
            this.grpbOfferStatus.Name = "grpbOfferStatus";
            this.grpbOfferStatus.Size = new System.Drawing.Size(216, 32);
            this.grpbOfferStatus.TabIndex = 1;
            this.grpbOfferStatus.TabStop = false;
            // 
            // cbOfferStatus
            // 
            this.cbOfferStatus.DisplayMember = "Enum_Value";
            this.cbOfferStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOfferStatus.DropDownWidth = 250;
            this.cbOfferStatus.Location = new System.Drawing.Point(8, 8);
            this.cbOfferStatus.Name = "cbOfferStatus";
            this.cbOfferStatus.Size = new System.Drawing.Size(173, 21);
            this.cbOfferStatus.TabIndex = 0;
            this.cbOfferStatus.ValueMember = "Enum_Value";
            // 
            // grpbOfferRG3Rezult
            // 
            this.grpbOfferRG3Rezult.Controls.Add(this.btnChangeOfferRG3Rezult);
            this.grpbOfferRG3Rezult.Controls.Add(this.cbOfferRG3Rezult);
            this.grpbOfferRG3Rezult.Location = new System.Drawing.Point(432, 16);
            this.grpbOfferRG3Rezult.Name = "grpbOfferRG3Rezult";
            this.grpbOfferRG3Rezult.Size = new System.Drawing.Size(216, 32);
            this.grpbOfferRG3Rezult.TabIndex = 3;
            this.grpbOfferRG3Rezult.TabStop = false;
            // 
            // cbOfferRG3Rezult
            // 
            this.cbOfferRG3Rezult.DisplayMember = "Enum_Value";
            this.cbOfferRG3Rezult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOfferRG3Rezult.DropDownWidth = 250;
            this.cbOfferRG3Rezult.Location = new System.Drawing.Point(8, 8);
            this.cbOfferRG3Rezult.Name = "cbOfferRG3Rezult";
            this.cbOfferRG3Rezult.Size = new System.Drawing.Size(173, 21);
            this.cbOfferRG3Rezult.TabIndex = 0;
            this.cbOfferRG3Rezult.ValueMember = "Enum_Value";
            // 
            // tbcMark
            // 
            this.tbcMark.Format = "";
            this.tbcMark.FormatInfo = null;
            this.tbcMark.HeaderText = "Балл";
            this.tbcMark.MappingName = "Mark";
            this.tbcMark.NullText = "0";
            this.tbcMark.Width = 75;
            // 
            // tbcRG3_Rezult_Text
            // 
            this.tbcRG3_Rezult_Text.Format = "";
            this.tbcRG3_Rezult_Text.FormatInfo = null;
            this.tbcRG3_Rezult_Text.HeaderText = "Отклонение";
            this.tbcRG3_Rezult_Text.MappingName = "RG3_Rezult_Text";
            this.tbcRG3_Rezult_Text.ReadOnly = true;
            this.tbcRG3_Rezult_Text.Width = 75;
            // 
            // horizontalSplitter
            // 
            this.horizontalSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.horizontalSplitter.Location = new System.Drawing.Point(0, 204);
            this.horizontalSplitter.Name = "horizontalSplitter";
            this.horizontalSplitter.Size = new System.Drawing.Size(792, 8);
            this.horizontalSplitter.TabIndex = 3;
            this.horizontalSplitter.TabStop = false;
            // 
            // tbcRating
            // 
            this.tbcRating.Format = "";
            this.tbcRating.FormatInfo = null;
            this.tbcRating.HeaderText = "Рейтинг";
            this.tbcRating.MappingName = "Rating";
            this.tbcRating.Width = 75;
            // 
            // bOfferCriteria
            // 
            this.bOfferCriteria.Location = new System.Drawing.Point(8, 56);
            this.bOfferCriteria.Name = "bOfferCriteria";
            this.bOfferCriteria.Size = new System.Drawing.Size(96, 39);
            this.bOfferCriteria.TabIndex = 1;
            this.bOfferCriteria.Text = "Предложения по критериям";
            this.bOfferCriteria.Click += new System.EventHandler(this.bOfferCriteria_Click);
            // 
            // bOffer_Mark
            // 
            this.bOffer_Mark.Location = new System.Drawing.Point(8, 113);
            this.bOffer_Mark.Name = "bOffer_Mark";
            this.bOffer_Mark.Size = new System.Drawing.Size(96, 39);
            this.bOffer_Mark.TabIndex = 2;
            this.bOffer_Mark.Text = "Балльная оценка";
            this.bOffer_Mark.Click += new System.EventHandler(this.bOffer_Mark_Click);
            // 
            // bOfferMarkItog
            // 
            this.bOfferMarkItog.Location = new System.Drawing.Point(8, 158);
            this.bOfferMarkItog.Name = "bOfferMarkItog";
            this.bOfferMarkItog.Size = new System.Drawing.Size(96, 70);
            this.bOfferMarkItog.TabIndex = 3;
            this.bOfferMarkItog.Text = "Подведение итогов по балльной оценке";
            this.bOfferMarkItog.Click += new System.EventHandler(this.bOfferMarkItog_Click);
            // 
            // changeOfferStatusGroupBox
            // 
            this.changeOfferStatusGroupBox.Controls.Add(this.lblOfferRG3Rezult);
            this.changeOfferStatusGroupBox.Controls.Add(this.lblOfferStatus);
            this.changeOfferStatusGroupBox.Controls.Add(this.grpbOfferStatus);
            this.changeOfferStatusGroupBox.Controls.Add(this.grpbOfferRG3Rezult);
            this.changeOfferStatusGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.changeOfferStatusGroupBox.Location = new System.Drawing.Point(3, 3);
            this.changeOfferStatusGroupBox.Name = "changeOfferStatusGroupBox";
            this.changeOfferStatusGroupBox.Size = new System.Drawing.Size(674, 58);
            this.changeOfferStatusGroupBox.TabIndex = 0;
            this.changeOfferStatusGroupBox.TabStop = false;
            this.changeOfferStatusGroupBox.Text = "Изменение статуса и основания отклонения";
            // 
            // changeOfferStatusPanel
            // 
            this.changeOfferStatusPanel.Controls.Add(this.changeOfferStatusGroupBox);
            this.changeOfferStatusPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.changeOfferStatusPanel.Location = new System.Drawing.Point(0, 0);
            this.changeOfferStatusPanel.Name = "changeOfferStatusPanel";
            this.changeOfferStatusPanel.Padding = new System.Windows.Forms.Padding(3);
            this.changeOfferStatusPanel.Size = new System.Drawing.Size(680, 64);
            this.changeOfferStatusPanel.TabIndex = 3;
            // 
            // deleteOfferButton
            // 
            this.deleteOfferButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteOfferButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.deleteOfferButton.Location = new System.Drawing.Point(8, 263);
            this.deleteOfferButton.Name = "deleteOfferButton";
            this.deleteOfferButton.Size = new System.Drawing.Size(96, 29);
            this.deleteOfferButton.TabIndex = 4;
            this.deleteOfferButton.Text = "Удалить";
            this.deleteOfferButton.UseVisualStyleBackColor = true;
            this.deleteOfferButton.Click += new System.EventHandler(this.deleteOfferButton_Click);
            // 
            // viewHistoryButton
            // 
            this.viewHistoryButton.Image = global::Velvotra.Common.Properties.Resources.utilityText_22x22;
            this.viewHistoryButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.viewHistoryButton.Location = new System.Drawing.Point(213, 8);
            this.viewHistoryButton.Name = "viewHistoryButton";
            this.viewHistoryButton.Size = new System.Drawing.Size(87, 40);
            this.viewHistoryButton.TabIndex = 5;
            this.viewHistoryButton.Text = "Просмотр истории";
            this.viewHistoryButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.viewHistoryButton, "История");
            this.viewHistoryButton.UseVisualStyleBackColor = true;
            this.viewHistoryButton.Click += new System.EventHandler(this.viewHistoryButton_Click);
            // 
            // OffersOperatorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.horizontalSplitter);
            this.Controls.Add(this.pnlSendOffer);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "OffersOperatorForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OffersOperator_Closing);
            this.Load += new System.EventHandler(this.OffersOperator_Load);
            this.Controls.SetChildIndex(this.pnlSendOffer, 0);
            this.Controls.SetChildIndex(this.horizontalSplitter, 0);
            this.Controls.SetChildIndex(this.pnlFunctionButtons, 0);
            this.Controls.SetChildIndex(this.pnlMainMenu, 0);
            this.Controls.SetChildIndex(this.offersPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this._data)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgOffers)).EndInit();
            this.pnlFunctionButtons.ResumeLayout(false);
            this.pnlMainMenu.ResumeLayout(false);
            this.offersPanel.ResumeLayout(false);
            this.pnlSendOffer.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgSendOffer)).EndInit();
            this.grpbOfferStatus.ResumeLayout(false);
            this.grpbOfferRG3Rezult.ResumeLayout(false);
            this.changeOfferStatusGroupBox.ResumeLayout(false);
            this.changeOfferStatusPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void deleteOfferButton_Click(object sender, EventArgs e)
        {
            // The user confirms first. Permission is then checked again, although the button is
            // already hidden without `DeleteOffers`.
            if (DialogResult.No == MessageBox.Show(this, "Вы действительно хотите удалить предложение?", "Удаление предложения.", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }
            if (!Security.PermissionSet.LocalPermissions["Competition", "DeleteOffers"])
            {
                MessageBox.Show(this, "Недостаточно прав.", "Удаление предложения.", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            DataRow row = DataGridUtils.GetCurrentRow(dgOffers);
            if (row == null)
            {
                MessageBox.Show(this, "Не выбрано предложение для удаления.", "Удаление предложения.", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // Deletes on the server by `Offer_Id` instead of removing the row from `_data`, then
            // reloads the offers through `RefreshOffers`.
            ServerProxyCommon.Instance.DeleteOffer((int)row["Offer_Id"]);
            RefreshOffers();
        }

        private void viewHistoryButton_Click(object sender, EventArgs e)
        {
            // Returns silently when there is no current row, no `ViewHistory` permission, or no
            // journal data for the offer.
            DataRow row = DataGridUtils.GetCurrentRow(dgOffers);
            if (row == null)
            {
                return;
            }
            if (!Security.PermissionSet.LocalPermissions["Competition", "ViewHistory"])
            {
                return;
            }
            Messages.Entities.WebJournalHistory history = ServerProxyCommon.Instance.GetWebDocJournalDataByDescription("Offer", (int)row["Offer_Id"]);
            if (history == null)
            {
                return;
            }
            // The history window gets the journal object with `ShowData` set, and is shown
            // modally.
            Common.WPF.Customer.Wnd_History _wnd_History = new Common.WPF.Customer.Wnd_History(history);
            _wnd_History.ShowData = true;
            _wnd_History.ShowDialog();
        }
    }
    #endregion
}
