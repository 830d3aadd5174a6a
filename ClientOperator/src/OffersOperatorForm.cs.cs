/*
 * Lets an operator review and edit the offers of a competition lot and enter offers for a
 * candidate, on top of the shared offers form. The constructors build the designer controls first.
 * Outside design mode they then copy the lot table into a submission grid, add the extra offer
 * columns and set what is visible and editable from the competition status and type. Submitting
 * inserts offer rows and their criteria rows into _data locally, and Save validates ratings before
 * sending only the changed rows to the server. The Load handler caches the binding manager that
 * the bulk status and rejection buttons need to find the selected rows.
 */
using System;

using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Velvotra.Common;
using Velvotra.DataSets;
using System.Collections.Generic;
using Velvotra.Security;


namespace Velvotra.Client.Operator
{

    #region OffersOperatorForm

    /// <summary>
    /// Operator variant of the offers form; all data comes from the inherited _data set,
    /// _competitionRow and _candidateId.
    /// </summary>
    public class OffersOperatorForm : Velvotra.Common.OffersForm // System.Windows.Forms.Form
        {
            /// <summary>
            /// Менеджер привязки таблицы предложений
            /// </summary>
            private CurrencyManager cm;

            /// <summary>
            /// Признак того, что в строке "Подача предложений" должна автоматически заполняться сумма предложения по
            /// стартовой цене лота.
            /// Если этот признак не выставлен, то вместо суммы поставляется значение NULL.
            /// </summary>
            private bool lotSumOfferPrice = false;


            private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6;
            private System.ComponentModel.IContainer components;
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
            private System.Windows.Forms.DataGridTextBoxColumn tbcRating;
            private System.Windows.Forms.Button bOfferCriteria;
            private System.Windows.Forms.Button bOffer_Mark;
            private System.Windows.Forms.Button bOfferMarkItog;
            private System.Windows.Forms.Button saveChangesButton;
            private GroupBox groupBox2;
            private Panel panel1;
            private Panel panel2;
            private CheckBox lotSumOfferPriceCheckBox;
            private GroupBox changeOfferStatusGroupBox;
            private DataGridTextBoxColumn tbcRG3_Rezult_Text;
            /// <summary>
            /// Created only for competition types 3 and 6 in InitializeComponentAdditional; for
            /// other types it stays null and is never added to the grid.
            /// </summary>
            private DataGridTextBoxColumn tbcOfferSumMark;

            /// <summary>
            /// Конструктор на основании идентификатора конкурса, кода организатора, номера лота.
            /// </summary>
            /// <param name="competitionId"></param>
            /// <param name="candidateId"></param>
            /// <param name="lotNumber"></param>
            public OffersOperatorForm(int competitionId, int candidateId, int lotNumber)
                :
                base(competitionId, candidateId, lotNumber)
            {
                // InitializeComponent must run before the additional setup, because that setup
                // reads and configures the controls it creates.
                InitializeComponent();
                if (!DesignMode)
                {
                    // The additional setup fills the send-offer grid and the combos from _data, so
                    // it is skipped in design mode, where that data is absent.
                    InitializeComponentAdditional();
                    SetupForm();
                }
            }

            /// <summary>
            ///  Конструктор на основании идентификатора конкурса и номера лота.
            ///  Будут показаны предложения данного лота в рамках данного конкурса от всех участников.
            /// </summary>
            /// <param name="competitionId"></param>
            /// <param name="lotNumber"></param>
            public OffersOperatorForm(int competitionId, int lotNumber)
                :
                base(competitionId, lotNumber)
            {
                InitializeComponent();
                if (!DesignMode)
                {
                    InitializeComponentAdditional();
                    SetupForm();
                } 
               
            }


            /// <summary>
            /// Заполняет и упорядочивает панель выбора статуса предложений
            /// </summary>
            private void InitializeComponentAdditional()
            {
                // The send-offer grid is bound to the view returned for the lot table, and the
                // casts below rely on it being a DataView; deleting and adding rows are switched
                // off so only the checkbox and sum cells can change.
                dgSendOffer.DataSource
             = ClientUtils.CopyTableInControlTag(dgSendOffer, _data.Lot);
                ((DataView)dgSendOffer.DataSource).AllowDelete = false;
                ((DataView)dgSendOffer.DataSource).AllowNew = false;

                //  В данную таблицу добавляется два столбца: SendOffer и SendOfferSum
                var dc = new DataColumn("SendOffer", typeof(Boolean));
                // A false default with nulls disallowed gives every lot row a definite unchecked
                // value, so the later Select on "SendOffer = TRUE" never meets a null.
                dc.DefaultValue = false;
                dc.AllowDBNull = false;
                ((DataView)dgSendOffer.DataSource).Table.Columns.Add(dc);
                // SendOfferSum may be null; the grid shows null as "(отсутствует)", and
                // btnSendRequest_Click reads null as "no amount typed".
                dc = new DataColumn("SendOfferSum", typeof(Decimal));
                ((DataView)dgSendOffer.DataSource).Table.Columns.Add(dc);


                int competitionType = _competitionRow.Type;
                // В зависимости от типа конкурса показывается или нет колонка с итоговым баллом предложения
                switch (competitionType)
                {
                    // Types 3 and 6 get a fourth, read-only column bound to SumMark after the
                    // rejection, mark and rating columns; every other type gets only those three.
                    case 3:
                    case 6:
                        tbcOfferSumMark = new DataGridTextBoxColumn();
                        tbcOfferSumMark.Alignment = HorizontalAlignment.Left;
                        tbcOfferSumMark.Format = String.Empty;
                        tbcOfferSumMark.FormatInfo = null;
                        tbcOfferSumMark.HeaderText = "Итоговый балл";
                        tbcOfferSumMark.MappingName = "SumMark";
                        tbcOfferSumMark.NullText = String.Empty;
                        tbcOfferSumMark.ReadOnly = true;
                        tbcOfferSumMark.Width = 75;
                        dgtsOffers.GridColumnStyles.AddRange(new DataGridColumnStyle[] { tbcRG3_Rezult_Text, tbcMark, tbcRating, tbcOfferSumMark });
                        break;
                    default:
                        dgtsOffers.GridColumnStyles.AddRange(new DataGridColumnStyle[] { tbcRG3_Rezult_Text, tbcMark, tbcRating});
                        break;
                }

                #region статус предложений

                // Both combos reuse the lookup source and column names of the grid's own status
                // and result columns, so a bulk choice always matches a value those columns can
                // hold.
                cbOfferStatus.DataSource = tbcOfferStatus.DependDataSource;
                cbOfferStatus.DisplayMember = tbcOfferStatus.DisplayColumnName;
                cbOfferStatus.ValueMember = tbcOfferStatus.ValueColumnName;

                #endregion

                #region статус отклонений

                cbOfferRG3Rezult.DataSource = tbcOfferResult.DependDataSource;
                cbOfferRG3Rezult.DisplayMember = tbcOfferResult.DisplayColumnName;
                cbOfferRG3Rezult.ValueMember = tbcOfferResult.ValueColumnName;

                #endregion
            }


            /// <summary>
            /// Проверяет режим отображения формы. 
            /// Если форма в режиме просмотра - отключает возможность редактирования.
            /// </summary>
            private void SetupForm()
            {
                // When the UseCovers parameter is on, the send-offer toggle button and the
                // splitter are hidden, so the submission panel cannot be opened.
                bool fUseCovers = Parameters.Instance["UseCovers"];
                showSetOfferPanelButton.Visible = !fUseCovers;
                horizontalSplitter.Visible = !fUseCovers;
                
                // Both flags start equal: true only for the PUBLIC, TRADE and CONFIRMFORTRADE
                // statuses. Type 2 then forces both false, and type 13 replaces only
                // statusNotPublic with the EditCovers permission.
                bool statusNotPublic = _competitionRow.Comp_Status == "PUBLIC" ||
                    _competitionRow.Comp_Status == "TRADE" ||
                    _competitionRow.Comp_Status == "CONFIRMFORTRADE";
                
                bool statusis_ReadOnly = _competitionRow.Comp_Status == "PUBLIC" ||
                    _competitionRow.Comp_Status == "TRADE" ||
                    _competitionRow.Comp_Status == "CONFIRMFORTRADE";
                
                switch (_competitionRow.Type)
                {
                    case 2:
                        statusNotPublic = false;
                        statusis_ReadOnly = false;
                        break;
                    case 13:
                        statusNotPublic = PermissionSet.LocalPermissions["OnlineCompetitionBy31", "EditCovers"];
                        break;
                }
                // The ternary equals statusNotPublic || statusis_ReadOnly. Example: type 13,
                // status TRADE, no permission gives false || true, so Save and the status box are
                // shown while the grid below stays read-only.
                saveChangesButton.Visible = (statusNotPublic ? true : statusis_ReadOnly);
                changeOfferStatusGroupBox.Visible = (statusNotPublic ? true : statusis_ReadOnly);
                if (!fUseCovers)
                {
                    showSetOfferPanelButton.Enabled = statusNotPublic;
                }
                // Editability is applied at every level at once: the default view, the grid, its
                // table style and the base form's summary, price and date columns all follow
                // statusNotPublic.
                _data.Offer.DefaultView.AllowEdit = statusNotPublic;
                dgOffers.ReadOnly = !statusNotPublic;
                dgtsOffers.ReadOnly = !statusNotPublic;
                tbcOfferRezume.ReadOnly = !statusNotPublic;
                tbcOfferPrice.ReadOnly = !statusNotPublic;
                tbcOfferDate.ReadOnly = !statusNotPublic;

            }

            /// <summary>
            /// Сохраняет изменения, внесенные в таблицы
            /// </summary>
            private void SaveData()
            {
                int lot;    // Lot_id предложения
                int rating = 0; // рейтинг предложения
                int idOffer = 0; // ID предложения

                // ищем все строки таблицы _data.Tables["Offer"], у которых заполнено поле Rating
                foreach (DataRow rw in _data.Tables["Offer"].Select("(Rating IS NOT NULL) AND (Rating <> 0)", "Offer_Id"))
                {
                    CompetitionsDS.OfferRow offerRw = (CompetitionsDS.OfferRow)rw;
                    lot = offerRw.Lot_Id;
                    rating = offerRw.Rating;
                    idOffer = offerRw.Offer_Id;

                    // Ищем все строки, у которых ID Лота и Рейтинг совпадают, но ID предложения отличается.
                    // Если таковые найдены, то просим пользователя изменить рейтинг, так как рейтинги двух разных
                    // предложений соответствующему лоту не должны совпадать
                    if (
                            _data.Tables["Offer"].
                                Select(
                                        String.Format("Offer_Id <> {0} AND Lot_Id = {1} AND Rating = {2}", idOffer, lot, rating)
                                       ).Length > 0
                       )
                    {
                        MessageBox.Show(this, "Рейтинг двух предложений по одному лоту не должен совпадать! Данные не могут быть сохранены!");
                        return;
                    }
                }
                // Only the changed rows go to the server. AcceptChanges runs after the call, so if
                // SetOperatorOffer throws, the edits stay pending and the closing prompt still
                // sees them.
                if (_data.HasChanges())
                {
                    DataSet changes = _data.GetChanges();
                    ServerProxyCommon.Instance.SetOperatorOffer(changes);
                    _data.AcceptChanges();
                }

            }


            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }


            private void OffersOperator_Load(object sender, EventArgs e)
            {
                // The manager for the offers grid binding is cached here; the status and rejection
                // handlers pass it to GetSelectedRows to resolve the selected grid rows into
                // DataRows.
                this.cm = (CurrencyManager)this.BindingContext[dgOffers.DataSource, dgOffers.DataMember];
            }


            private void btnAddRezume_Click(object sender, EventArgs e)
            {
                // With no current offer row the summary editor is not opened.
                CompetitionsDS.OfferRow curOffer = (CompetitionsDS.OfferRow)DataGridUtils.GetCurrentRow(dgOffers);
                if (curOffer == null) return;

                using (OfferResumeEditForm f = new OfferResumeEditForm())
                {
                    // A null summary is shown as an empty text; the row is written back only when
                    // the dialog returns OK.
                    f.ResumeText = curOffer.IsNull("Rezume") ? String.Empty : curOffer.Rezume;
                    f.ShowDialog();

                    if (f.DialogResult == DialogResult.OK)
                    {
                        curOffer.Rezume = f.ResumeText;
                        // The derived values in _data are recalculated after the edit, as
                        // btnSendRequest_Click does after adding offers.
                        Utils.UpdateExpressions(_data);
                    }
                }
            }


            //  Обновить данные
            private void btnOffersOperatorRefresh_Click(object sender, EventArgs e)
            {
                RefreshOffers();
            }
            //  Показать или скрыть панель подачи предложений
            private void btnSendOfferView_Click(object sender, EventArgs e)
            {
                // Toggles the submission panel; SetupForm may have disabled or hidden this button.
                pnlSendOffer.Visible = !pnlSendOffer.Visible;
            }

            //  Сформировать предложения по выбранным лотам
            private void btnSendRequest_Click(object sender, EventArgs e)
            {
                // Если соискатель не выбран, выдать сообщение
                if (cbCandidates.SelectedIndex < 0)
                {
                    // No offers are built without a selected candidate.
                    MessageBox.Show(
                                "Не выбран Соискатель для подачи предложения.", "Ошибка!",
                                MessageBoxButtons.OK, MessageBoxIcon.Error
                                );
                    return;
                }
                
                // На основании данных в грид-таблице, которая возвращает текущие данные о лотах для которых
                // можно подавать предложение, формируются предложения. Предложения могут быть сформированы
                // для Лота с определенным ID, только если они еще не подавались. 
                if (((DataView)dgSendOffer.DataSource).Table.Rows.Count > 0)
                {
                    // The sum and flag are reassigned for each checked lot before use, so no value
                    // carries over between rows.
                    decimal sendOfferSum = 0;
                    bool offerPriceById = true;
                    string whereStr;
                    // Выбираются только те строки, у которых checkbox установлен 
                    foreach (DataRow dr in ((DataView)dgSendOffer.DataSource).Table.Select("SendOffer = TRUE"))
                    {

                        // An existing offer is looked up by _candidateId and the lot, so a lot
                        // already offered by this candidate is skipped without a message.
                        whereStr = String.Format("(Candidate_Id = {0}) AND (Lot_Id = {1})", _candidateId, dr["Lot_Id"]);

                        // Определяется цена предложения. Если в поле SendOfferSum для данной строки отсутствует значение цены,
                        // но установлена галка "Сумма предложения по стартовой цене лота", цена определяется на основании
                        // цены лота. Если же отсутствуют и то, и другое, цена предложения будет NULL.
                        if (lotSumOfferPrice && dr.IsNull("SendOfferSum"))
                        {
                            if (dr.IsNull("Lot_Sum"))
                                continue;
                            else
                                sendOfferSum = (decimal)dr["Lot_Sum"];
                        }
                        else
                        {
                            // With the checkbox off, a missing sum becomes 0 here, and the flag
                            // computed next tells NewOffer to store a null price instead.
                            sendOfferSum = dr.IsNull("SendOfferSum") ? 0 : (decimal)dr["SendOfferSum"];
                        }
                        
                        // Example: sum typed as 500, so the flag is false and the price is 500;
                        // checkbox off and no sum, so the flag is true and the price ends up null.
                        offerPriceById = dr.IsNull("SendOfferSum") && !lotSumOfferPrice;
                        // Если предложения для данного лота еще не подавалась, создается новое предложение
                        if (_data.Offer.Select(whereStr).Length == 0)
                        {
                            NewOffer((int)dr["Lot_Id"], sendOfferSum, offerPriceById);
                        }
                    }


                }

                //  Обновляет рейтинги
                Utils.UpdateExpressions(_data);

                //  После формирования предложений все строки таблицы подачи предложений переходят в состояние "выбор в лоте отсутствует"
                foreach (DataRow dr in ((DataView)dgSendOffer.DataSource).Table.Rows)
                {
                    // Every lot row is cleared after a submit, whether or not offers were made,
                    // and AcceptChanges leaves this grid's table with no pending changes.
                    dr["SendOffer"] = false;
                    dr["SendOfferSum"] = DBNull.Value;
                }
                ((DataView)dgSendOffer.DataSource).Table.AcceptChanges();
            }

            /// <summary>
            /// Создает предложение
            /// После создания строки в набор _data добавляются предложения по критериям для созданного предложения
            /// </summary>
            /// <param name="lot"> Идентификатор лота </param>
            /// <param name="price"> Цена лота </param>
            /// <param name="nullOfferPrice"> Выставляет цену равную NULL в том случае, если не была указана цены предложения</param>
            private void NewOffer(int lot, decimal price, bool nullOfferPrice)
            {
                // Adds one offer row in ACCEPTED status, stamped with the current time for both
                // dates and given the same price in both price fields, followed by its criteria
                // rows. Nothing is sent to the server until SaveData runs.
                CompetitionsDS.OfferRow offerRow;

                CompetitionsDS.LotRow lotRow = _data.Lot.FindByLot_Id(lot);
                offerRow =
                    _data.Offer.AddOfferRow(
                        _candidateId,
                        //LOT_ID
                        lotRow,
                        // Статус: предложение принято
                        "ACCEPTED",
                        //OFFER_DATE
                        DateTime.Now,
                        //OFFER_PRICE
                        price,
                        // CDS 
                        price,
                        //OBL
                        false,
                        //TDATE
                        DateTime.Now,
                        // MARK
                        0,
                        // NOTE
                        0,
                        // RATING
                        0,
                        // REZUME
                        String.Empty,
                        // SIGNATURE
                        String.Empty,
                        // SIGN
                        String.Empty,
                        // JUR
                        0,
                        // POST
                        0,
                        // TIME_TO_FILL_ACC
                        String.Empty,
                        // SUM MARK 
                        0
                        );

                // The row is created with the passed price (0 in this case) and then has
                // Offer_Price cleared to null; the second price field keeps the passed value.
                if (nullOfferPrice)
                {
                    offerRow.SetOffer_PriceNull();
                }

                // One Offer_Criteria row with an empty value is added for every row in
                // _data.Lot_Criteria, each linked to the new offer.
                foreach (CompetitionsDS.Lot_CriteriaRow crw in _data.Lot_Criteria.Rows)
                {
                    _data.Offer_Criteria.AddOffer_CriteriaRow(
                        crw.Lot_Head_Id,
                        offerRow,
                        "");
                }
            }
            // Сохранить изменения
            private void btnSaveOffer_Click(object sender, EventArgs e)
            {
                SaveData();
            }

            // Смена статуса предложения
            private void btnChangeOfferStatus_Click(object sender, EventArgs e)
            {
                // Without a selected combo item nothing changes. Otherwise every selected grid row
                // receives the chosen text and value through the status column's Activate, and
                // layout is suspended for the batch.
                if (cbOfferStatus.SelectedIndex >= 0)
                {
                    dgOffers.SuspendLayout();

                    DataRow[] currRows = DataGridUtils.GetSelectedRows(cm, dgOffers);

                    foreach (DataRow currRow in currRows)
                    {
                        tbcOfferStatus.Activate(currRow,
                            cbOfferStatus.Text,
                            cbOfferStatus.SelectedValue);
                    }

                    dgOffers.ResumeLayout(true);
                }
            }

            // смена результата по предложению от 31 постановления
            private void btnChangeOfferRG3Rezult_Click(object sender, EventArgs e)
            {
                // Same bulk pattern as the status change, applied to the rejection-result column.
                if (cbOfferRG3Rezult.SelectedIndex >= 0)
                {
                    dgOffers.SuspendLayout();

                    DataRow[] currRows = DataGridUtils.GetSelectedRows(cm, dgOffers);

                    foreach (DataRow currRow in currRows)
                    {
                        tbcOfferResult.Activate(currRow,
                            cbOfferRG3Rezult.Text,
                            cbOfferRG3Rezult.SelectedValue);
                    }

                    dgOffers.ResumeLayout(true);
                }
            }

            /// <summary>
            /// GetChanges returns null when nothing is pending. Yes saves and keeps the form open
            /// if changes remain, for example when duplicate ratings abort the save; No discards
            /// all pending edits; Cancel keeps the form open.
            /// </summary>
            private void OffersOperator_Closing(object sender, CancelEventArgs e)
            {
                if (_data.GetChanges() != null)
                {
                    DialogResult result =
                        MessageBox.Show(
                            "В данные были внесены изменения. Хотите сохранить изменения перед выходом?",
                            "Редактирование заявки",
                            MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Yes)
                    {
                        // The save handler ignores its arguments, so it is called directly with
                        // nulls.
                        btnSaveOffer_Click(null, null);
                        e.Cancel = _data.HasChanges();
                    }
                    if (result == DialogResult.No)
                    {
                        _data.RejectChanges();
                    }

                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }

            //Показать форму "Предложение по критериям"
            private void bOfferCriteria_Click(object sender, EventArgs e)
            {
                // выбирается строка
                DataRow currRow = DataGridUtils.GetCurrentRow(dgOffers);
                // With no current offer the criteria dialog is not shown; the dialog receives the
                // whole Offer_Criteria table together with the current row.
                if (currRow == null) return;

                using (OfferCriteria offerCrit = new OfferCriteria(_data.Tables["Offer_Criteria"], currRow))
                    offerCrit.ShowDialog(this);
            }

            // Показать форму "Балльная оценка"
            private void bOffer_Mark_Click(object sender, EventArgs e)
            {
                // The mark dialog gets only the competition id and loads its own data.
                using (OfferMark offerCrit = new OfferMark(_competitionRow.Comp_Id))
                    offerCrit.ShowDialog(this);
            }

            /// <summary>
            /// Computes final mark totals on the server. With fewer than two mark types it uses
            /// type 1 directly and does not reload the offers afterward. Otherwise the user picks a
            /// type in a popup list; a non-int or -1 selection stops here, and a valid choice is
            /// sent to the server and the offers are then refreshed.
            /// </summary>
            private void bOfferMarkItog_Click(object sender, EventArgs e)
            {
                
                // если нет сохраненного типа оценки, на выбор
                if (_data.Tables["Offer_Mark_Type"].Rows.Count < 2)
                {
                    ServerProxyCommon.Instance.OfferMarkItog(_competitionRow.Comp_Id,1);
                }
                else
                {
                    ComboBox cb = new ComboBox();
                    cb.DataSource = _data.Tables["Offer_Mark_Type"];
                    cb.ValueMember = "Offer_Mark_Type_Id";
                    cb.DisplayMember = "MarkDescription";
                    cb.DropDownStyle = ComboBoxStyle.DropDownList;

                    using (PopupForm form = new PopupForm("Тип оценки", cb))
                    {
                        if (form.ShowDialog(this) == DialogResult.OK)
                        {
                            if (!(cb.SelectedValue is int) || (int)cb.SelectedValue == -1)
                            {
                                return;
                            }

                            ServerProxyCommon.Instance.OfferMarkItog(_competitionRow.Comp_Id, (int)cb.SelectedValue);
                            RefreshOffers();
                        }
                    }
                }
            }

            private void lotSumOfferPriceCheckBox_CheckedChanged(object sender, EventArgs e)
            {
                // Keeps the field in step with the checkbox; btnSendRequest_Click reads the field,
                // not the control.
                lotSumOfferPrice = lotSumOfferPriceCheckBox.Checked;
            }
            #region Designer

            /// <summary>
            /// Builds the controls. The send panel and splitter dock to the top below the main
            /// menu, in the order set by SetChildIndex. The toggle button starts disabled and Save
            /// starts hidden until SetupForm runs. tbcMark, tbcRating and tbcRG3_Rezult_Text are
            /// configured here but are added to the offers grid only in
            /// InitializeComponentAdditional.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OffersOperatorForm));
                this.toolTip = new System.Windows.Forms.ToolTip(this.components);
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
                this.panel2 = new System.Windows.Forms.Panel();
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
                this.panel2.SuspendLayout();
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
                this.pnlFunctionButtons.Controls.Add(this.bOffer_Mark);
                this.pnlFunctionButtons.Controls.Add(this.bOfferMarkItog);
                this.pnlFunctionButtons.Location = new System.Drawing.Point(680, 0);
                this.pnlFunctionButtons.Size = new System.Drawing.Size(112, 566);
                this.pnlFunctionButtons.TabIndex = 6;
                this.pnlFunctionButtons.Controls.SetChildIndex(this.bOfferMarkItog, 0);
                this.pnlFunctionButtons.Controls.SetChildIndex(this.bOffer_Mark, 0);
                this.pnlFunctionButtons.Controls.SetChildIndex(this.bOfferCriteria, 0);
                this.pnlFunctionButtons.Controls.SetChildIndex(this.bOffer_Pos, 0);
                // 
                // pnlMainMenu
                // 
                this.pnlMainMenu.Controls.Add(this.btnOffersOperatorRefresh);
                this.pnlMainMenu.Controls.Add(this.saveChangesButton);
                this.pnlMainMenu.Controls.Add(this.showSetOfferPanelButton);
                this.pnlMainMenu.Size = new System.Drawing.Size(680, 52);
                this.pnlMainMenu.TabIndex = 0;
                this.pnlMainMenu.Controls.SetChildIndex(this.showSetOfferPanelButton, 0);
                this.pnlMainMenu.Controls.SetChildIndex(this.cbCandidates, 0);
                this.pnlMainMenu.Controls.SetChildIndex(this.chbCandidateFilter, 0);
                this.pnlMainMenu.Controls.SetChildIndex(this.saveChangesButton, 0);
                this.pnlMainMenu.Controls.SetChildIndex(this.btnOffersOperatorRefresh, 0);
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
                this.offersPanel.Controls.Add(this.panel2);
                this.offersPanel.Location = new System.Drawing.Point(0, 264);
                this.offersPanel.Size = new System.Drawing.Size(680, 302);
                this.offersPanel.Controls.SetChildIndex(this.panel2, 0);
                this.offersPanel.Controls.SetChildIndex(this.dgOffers, 0);
                // 
                // btnOffersOperatorRefresh
                // 
                this.btnOffersOperatorRefresh.ForeColor = System.Drawing.SystemColors.WindowText;
                this.btnOffersOperatorRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnOffersOperatorRefresh.Image")));
                this.btnOffersOperatorRefresh.Location = new System.Drawing.Point(11, 8);
                this.btnOffersOperatorRefresh.Name = "btnOffersOperatorRefresh";
                this.btnOffersOperatorRefresh.Size = new System.Drawing.Size(110, 40);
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
                this.btnSendRequest.Location = new System.Drawing.Point(512, 7);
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
                this.showSetOfferPanelButton.Location = new System.Drawing.Point(281, 8);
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
                this.saveChangesButton.Location = new System.Drawing.Point(127, 8);
                this.saveChangesButton.Name = "saveChangesButton";
                this.saveChangesButton.Size = new System.Drawing.Size(110, 40);
                this.saveChangesButton.TabIndex = 1;
                this.saveChangesButton.Text = "Сохранить изменения";
                this.saveChangesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                this.saveChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                this.toolTip.SetToolTip(this.saveChangesButton, "Сохранить");
                this.saveChangesButton.Visible = false;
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
                this.pnlSendOffer.Location = new System.Drawing.Point(0, 52);
                this.pnlSendOffer.Name = "pnlSendOffer";
                this.pnlSendOffer.Padding = new System.Windows.Forms.Padding(3);
                this.pnlSendOffer.Size = new System.Drawing.Size(680, 204);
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
                this.groupBox2.Size = new System.Drawing.Size(672, 196);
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
                this.panel1.Size = new System.Drawing.Size(666, 48);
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
                this.dgSendOffer.Size = new System.Drawing.Size(666, 177);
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
                this.horizontalSplitter.Location = new System.Drawing.Point(0, 256);
                this.horizontalSplitter.Name = "horizontalSplitter";
                this.horizontalSplitter.Size = new System.Drawing.Size(680, 8);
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
                // panel2
                // 
                this.panel2.Controls.Add(this.changeOfferStatusGroupBox);
                this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
                this.panel2.Location = new System.Drawing.Point(0, 0);
                this.panel2.Name = "panel2";
                this.panel2.Padding = new System.Windows.Forms.Padding(3);
                this.panel2.Size = new System.Drawing.Size(680, 64);
                this.panel2.TabIndex = 3;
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
                this.Controls.SetChildIndex(this.pnlFunctionButtons, 0);
                this.Controls.SetChildIndex(this.pnlMainMenu, 0);
                this.Controls.SetChildIndex(this.pnlSendOffer, 0);
                this.Controls.SetChildIndex(this.horizontalSplitter, 0);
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
                this.panel2.ResumeLayout(false);
                this.ResumeLayout(false);

            }

            #endregion

        }
    #endregion
}
