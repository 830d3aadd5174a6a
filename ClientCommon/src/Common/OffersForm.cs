/*
 * Shows the offers (bids) of one competition in a read-only grid, with optional filtering by lot
 * and by candidate. The parameterless constructor builds the designer controls and then the grid
 * column styles and two filters. The derived constructors record the competition, lot and optional
 * candidate, then call RefreshOffers. RefreshOffers loads the server data into the shared _data
 * set, adds the lookup text columns the column styles map to, and ends in RefreshDS. RefreshDS
 * turns the lot and candidate filters on or off from _lotNumber, _candidateId and the checkbox.
 * The combo box and checkbox handlers re-run RefreshDS whenever the candidate choice changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velvotra.Controls;
using Velvotra.DataSets;

namespace Velvotra.Common
{
	public class OffersForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Lot to filter by; 0 means no lot filter is applied in RefreshDS.
		/// </summary>
		private int _lotNumber;
		protected int _competitionId;
		/// <summary>
		/// Candidate to filter by; 0 disables the candidate filter. It is overwritten by the combo
		/// box handler whenever the selection changes.
		/// </summary>
		protected int _candidateId;
		protected System.Windows.Forms.DataGrid dgOffers;
		protected Velvotra.Controls.DataGridTableStyleWithFilter dgtsOffers;
		private System.Data.DataView dvOffers;
		private System.Windows.Forms.DataGridBoolColumn bcIsBest;
		private System.Windows.Forms.DataGridBoolColumn isPreference217BoolColumn;
		private System.Windows.Forms.DataGridTextBoxColumn tbcLotNumer;
		private System.Windows.Forms.DataGridTextBoxColumn tbcLotName;
		private System.Windows.Forms.DataGridTextBoxColumn tbcCoverNumber;
		private System.Windows.Forms.DataGridTextBoxColumn tbcCandidateName;
		protected System.Windows.Forms.DataGridTextBoxColumn tbcOfferPrice;
		protected System.Windows.Forms.DataGridTextBoxColumn tbcOfferDate;
		protected Velvotra.Controls.DependDGTBColumn tbcOfferStatus;
		protected Velvotra.Controls.DependDGTBColumn tbcOfferResult;
		protected System.Windows.Forms.DataGridTextBoxColumn tbcOfferRezume;
		protected System.Windows.Forms.Button bOffer_Pos;
		protected System.Windows.Forms.Panel pnlFunctionButtons;
		protected System.Windows.Forms.Panel pnlMainMenu;
		protected System.Windows.Forms.ComboBox cbCandidates;
		protected System.Windows.Forms.CheckBox chbCandidateFilter;

		/// <summary>
		/// Shared dataset behind the grid view, the candidate combo box and the lookup tables the
		/// dependent columns read.
		/// </summary>
		protected Velvotra.DataSets.CompetitionsDS _data;
		protected Velvotra.DataSets.CompetitionsDS.CompetitionRow _competitionRow;
		protected System.Windows.Forms.Panel offersPanel;
		private System.ComponentModel.Container components;

        /// <summary>
        /// Builds the designer controls first, because InitializeComponentAdditional adds column
        /// styles to dgOffers and reads tables from _data, and both are created there.
        /// </summary>
        protected OffersForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (!this.DesignMode)
			{
				InitializeComponentAdditional();	
			}
		}

		/// <summary>
		/// The chained this() has already added the filters, using the still-zero lot and candidate
		/// values. RefreshOffers then pushes the real values through RefreshDS.
		/// </summary>
		protected OffersForm(int competitionId, int candidateId, int lotNumber): this()
		{
			_lotNumber = lotNumber;
			_candidateId = candidateId;

			_competitionId = competitionId;
			if (!this.DesignMode)
			{
				RefreshOffers();	
			}
		}
		
		/// <summary>
		/// Turns off the checkbox that the designer leaves checked, so no candidate filter is
		/// applied. Its CheckedChanged handler runs RefreshDS at this point with _candidateId still
		/// 0.
		/// </summary>
		protected OffersForm(int competitionId, int lotNumber): this()
		{
			_lotNumber = lotNumber;
			chbCandidateFilter.Checked = false;
			_competitionId = competitionId;
			if (!this.DesignMode)
			{
				RefreshOffers();	
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Additional initialization
		/// <summary>
		/// Builds the grid table style by hand and attaches it to dgOffers. Its MappingName "Offer"
		/// matches dvOffers' table, so the styles apply to the offer rows.
		/// </summary>
		private void InitializeComponentAdditional()
		{
			// Offer_Status and Offer_Result must exist in _data before the status and result
			// columns take them as their DependDataSource below.
			Utils.ClearOrCreateTables(_data, new string[] 
			{ 
				"Offer_Status",
				"Offer_Result"
			});

			this.tbcLotNumer = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcLotNumer.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbcLotNumer.Format = "";
			this.tbcLotNumer.FormatInfo = null;
			this.tbcLotNumer.HeaderText = "№ лота";
			this.tbcLotNumer.MappingName = "Lot_Numer";
			this.tbcLotNumer.NullText = "";
			this.tbcLotNumer.Width = 75;
			this.tbcLotNumer.ReadOnly = true;
			// 
			// tbcLotName
			// 
			this.tbcLotName = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcLotName.Format = "";
			this.tbcLotName.FormatInfo = null;
			this.tbcLotName.HeaderText = "Наименование лота";
			this.tbcLotName.MappingName = "Lot_Name";
			this.tbcLotName.NullText = "";
			this.tbcLotName.Width = 175;
			this.tbcLotName.ReadOnly = true;
			// 
			// tbcCoverNumber
			// 
			this.tbcCoverNumber = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcCoverNumber.Format = "";
			this.tbcCoverNumber.FormatInfo = null;
			this.tbcCoverNumber.HeaderText = "№ конверта";
			this.tbcCoverNumber.MappingName = "RegNumber";
			this.tbcCoverNumber.NullText = "";
			this.tbcCoverNumber.Width = 80;
			this.tbcCoverNumber.ReadOnly = true;
			// 
			// tbcCandidateName
			// 
			this.tbcCandidateName = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcCandidateName.Format = "";
			this.tbcCandidateName.FormatInfo = null;
			this.tbcCandidateName.HeaderText = "Соискатель";
			this.tbcCandidateName.MappingName = "Candidate_Name";
			this.tbcCandidateName.NullText = "";
			this.tbcCandidateName.Width = 75;
			this.tbcCandidateName.ReadOnly = true;
			// 
			// tbcOfferPrice
			// 
			this.tbcOfferPrice = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcOfferPrice.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbcOfferPrice.Format = "C";
			this.tbcOfferPrice.FormatInfo = null;
			this.tbcOfferPrice.HeaderText = "Сумма";
			this.tbcOfferPrice.MappingName = "Offer_Price";
			this.tbcOfferPrice.NullText = "";
			this.tbcOfferPrice.ReadOnly = true;
			this.tbcOfferPrice.Width = 75;
			// 
			// tbcOfferDate
			// 
			this.tbcOfferDate = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcOfferDate.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbcOfferDate.Format = "";
			this.tbcOfferDate.FormatInfo = null;
			this.tbcOfferDate.HeaderText = "Время подачи";
			this.tbcOfferDate.MappingName = "Offer_Date";
			this.tbcOfferDate.NullText = "";
			this.tbcOfferDate.ReadOnly = true;
			this.tbcOfferDate.Width = 75;
			// 
			// tbcOfferStatus
			// 
			this.tbcOfferStatus = new Velvotra.Controls.DependDGTBColumn();
			this.tbcOfferStatus.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbcOfferStatus.Format = "";
			this.tbcOfferStatus.FormatInfo = null;
			this.tbcOfferStatus.HeaderText = "Статус";
			// Maps the text column that RefreshOffers adds through the parent relation on
			// Offer_Status.
			this.tbcOfferStatus.MappingName = "Offer_Status_Text";
			this.tbcOfferStatus.NullText = "";
			this.tbcOfferStatus.ReadOnly = true;
			this.tbcOfferStatus.Width = 75;
			this.tbcOfferStatus.DependFlag = true;
			this.tbcOfferStatus.DependDataSource = _data.Tables["Offer_Status"];
			this.tbcOfferStatus.DisplayColumnName = "Offer_Status_Text";
			this.tbcOfferStatus.ValueColumnName = "Offer_Status";
			this.tbcOfferStatus.ValueColumnTarget = "Offer_Status";
			// 
			// tbcOfferResult
			// 
			this.tbcOfferResult = new Velvotra.Controls.DependDGTBColumn();
			this.tbcOfferResult.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbcOfferResult.DependDataSource = _data.Tables["Offer_Result"];
			this.tbcOfferResult.DependFlag = true;
			this.tbcOfferResult.Format = "";
			this.tbcOfferResult.FormatInfo = null;
			this.tbcOfferResult.HeaderText = "Отклонение";
			this.tbcOfferResult.MappingName = "Offer_Result_Text";
			this.tbcOfferResult.NullText = "(отсутствует)";
			this.tbcOfferResult.ReadOnly = true;
			this.tbcOfferResult.ValueColumnName = "Id_Result";
			// Shows ResultName from the Offer_Result lookup, matched by the offer's RG3_Rezult
			// against the lookup's Id_Result.
			this.tbcOfferResult.ValueColumnTarget = "RG3_Rezult";
			this.tbcOfferResult.DisplayColumnName = "ResultName";
			this.tbcOfferResult.Width = 75;
			// 
			// tbcOfferRezume
			// 
			this.tbcOfferRezume = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcOfferRezume.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.tbcOfferRezume.Format = "";
			this.tbcOfferRezume.FormatInfo = null;
			this.tbcOfferRezume.HeaderText = "Резюме";
			this.tbcOfferRezume.MappingName = "Rezume";
			this.tbcOfferRezume.NullText = "(отсутствует)";
			this.tbcOfferRezume.ReadOnly = true;
			this.tbcOfferRezume.Width = 75;
			// Starting limit only; RefreshOffers replaces it from the trade-platform setting.
			this.tbcOfferRezume.TextBox.MaxLength = 500;
			// 
			// bcIsBest
			// 
			this.bcIsBest = new System.Windows.Forms.DataGridBoolColumn();
			this.bcIsBest.FalseValue = false;
			this.bcIsBest.HeaderText = "Лучшее";
			this.bcIsBest.MappingName = "IsBest";
			this.bcIsBest.NullText = "";
			this.bcIsBest.ReadOnly = true;
			this.bcIsBest.TrueValue = true;
			this.bcIsBest.Width = 75;
			// 
			// isPreference217BoolColumn
			// 
			this.isPreference217BoolColumn = new System.Windows.Forms.DataGridBoolColumn();
			this.isPreference217BoolColumn.FalseValue = false;
			this.isPreference217BoolColumn.HeaderText = "Преимущество по 217му приказу";
			this.isPreference217BoolColumn.MappingName = "Preference217";
			this.isPreference217BoolColumn.NullText = "Отказано";
			this.isPreference217BoolColumn.ReadOnly = false;
			this.isPreference217BoolColumn.TrueValue = true;
			this.isPreference217BoolColumn.NullValue = true;
			this.isPreference217BoolColumn.Width = 75;
			// 
			// dgtsOffers
			// 
			this.dgtsOffers = new Velvotra.Controls.DataGridTableStyleWithFilter();
			this.dgtsOffers.DataGrid = this.dgOffers;
			this.dgtsOffers.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
				this.tbcLotNumer,
				this.tbcLotName,
				this.tbcCoverNumber,
				this.tbcCandidateName,
				this.tbcOfferPrice,
				this.tbcOfferDate,
				this.tbcOfferStatus,
				this.tbcOfferResult,
				this.bcIsBest,
				this.tbcOfferRezume,
				this.isPreference217BoolColumn});
			this.dgtsOffers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgtsOffers.MappingName = "Offer";
			this.dgtsOffers.ReadOnly = true;
			this.dgOffers.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {this.dgtsOffers});
			// Both filters are added with the values held now, which are 0 when called from the
			// constructor. RefreshDS later replaces them through ChangeFilterValue and switches
			// them on or off by name.
			dgtsOffers.AddFilter(false, "Candidate_Ident", FilterType.Backgraund, "Candidate_Id", typeof(System.Int32), "=", _candidateId.ToString(), 0);
			dgtsOffers.AddFilter(false, "Lot_Numer", FilterType.Backgraund, "Lot_Numer", typeof(System.Int32), "=", _lotNumber.ToString(), 0);
		}

		public int? TradePlatforms_Id { get; set; }

		#endregion
		/// <summary>
		/// Looks filters up by the names given in AddFilter, so any rename must change both places.
		/// Example: _candidateId 7 with the box checked and _lotNumber 0 gives a candidate filter
		/// of 7 and no lot filter.
		/// </summary>
		private void RefreshDS()
		{
			// Установка филтра по соискателю
			if (_candidateId != 0 && chbCandidateFilter.Checked) 
			{
				dgtsOffers.ChangeFilterValue("Candidate_Ident", _candidateId);
				dgtsOffers.FilterEnable("Candidate_Ident", true);
			} 
			else 
			{
				dgtsOffers.FilterEnable("Candidate_Ident", false);
			}
			// Установка филтра по лоту
			if (_lotNumber != 0) 
			{
				dgtsOffers.ChangeFilterValue("Lot_Numer", _lotNumber);
				dgtsOffers.FilterEnable("Lot_Numer", true);
			} 
			else 
			{
				dgtsOffers.FilterEnable("Lot_Numer", false);
			}	
		}

		/// <summary>
		/// Replaces the whole dataset with a fresh server copy. A null result leaves the form
		/// unchanged.
		/// </summary>
		protected void RefreshOffers()
		{
			// Загружаем данные по заявкам
			System.Data.DataSet ds = ServerProxyCommon.Instance.GetOffers(_competitionId);
			if (ds != null)
			{
				// Clear and Merge rebind the candidate combo box, and its SelectedIndexChanged
				// handler overwrites _candidateId. The value is kept here and restored after the
				// merge.
				int candidateId = _candidateId;
				
				try
				{
					_data.Clear();
					_data.Merge(ds);
					_data.AcceptChanges();
				}
				catch (System.Data.ConstraintException )
				{
					string errorMessages = DataUtils.GetDataSetErrorsMessage(_data);
					Velvotra.Controls.ErrorMessageBox.Show(
						this, 
						"Извините, при обработке данных формы произошла ошибка. Обратитесь, пожалуйста, в службу технической поддержки.", 
						"Ошибка обработки данных",
						errorMessages);
					// The relations, title, length limit and filters below are skipped, so the
					// grid keeps its previous filter state.
					return;
				}
				
				_competitionRow = _data.Competition.FindByComp_Id(_competitionId);

				Utils.AddParentRelation(_data.Offer.Columns["Offer_Status"], _data.Tables["Offer_Status"].Columns["Offer_Status"],
					"Offer_Status_Text", _data.Tables["Offer_Status"].Columns["Offer_Status_Text"]);
				// The added text columns Offer_Status_Text, Offer_Result_Text and Candidate_Name
				// are the MappingNames of the status, result and candidate grid columns.
				Utils.AddParentRelation(_data, "Offer", "Offer_Result", "RG3_Rezult", "Id_Result", "Offer_Result_Text", typeof(String), "ResultName");
								
				// Добавляем связь с соискателем
				Utils.AddParentRelation(_data, "Offer", "Candidate", "Candidate_Id", "Candidate_Id", "Candidate_Name", typeof(String), "Candidate_Name");
				
				// Runs after all three relations are added, so the new expression columns are
				// evaluated.
				Utils.UpdateExpressions(_data);
				
				_candidateId = candidateId;

				// Selecting the saved candidate raises SelectedIndexChanged again, which assigns
				// _candidateId and reruns RefreshDS.
				cbCandidates.SelectedValue = candidateId;

				Text = string.Format("Предложения по торгам №{0} / {1}", _competitionRow.CompCode, _competitionRow.Comp_Name);

				// Stays 0 when no platform is set or the setting does not parse, since TryParse
				// writes 0 on failure.
				var restrictions = 0;
				if (TradePlatforms_Id != null)
				{
					// Example: TradePlatforms_Id 5 reads the setting
					// "TradePlatformsRestrictions_5". A value of "1000" limits the summary column
					// to 1000 characters.
					int.TryParse(Parameters.Instance.GetValue(string.Format("TradePlatformsRestrictions_{0}", TradePlatforms_Id.ToString())), out restrictions);
				}
				// A limit of 0 falls back to 32767.
				tbcOfferRezume.TextBox.MaxLength = restrictions == 0 ? 32767 : restrictions;	// 32767 максимальное кол-во символов в ячейке Grid'а

				RefreshDS();	
			}
		}

		/// <summary>
		/// Virtual, so derived forms can replace how the current offer's positions are opened.
		/// </summary>
		protected virtual void bOffer_Pos_Click(object sender, System.EventArgs e)
		{
			CompetitionsDS.OfferRow offerRow = (CompetitionsDS.OfferRow) DataGridUtils.GetCurrentRow(dgOffers);
			if (offerRow == null) 
			{
				System.Windows.Forms.MessageBox.Show("Не выбрано предложение на участие в торгах!", "Ошибка", 
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
				return;
			}

			// Opens the positions of the selected offer as a modal dialog. The dialog is disposed
			// when it closes.
			using (OfferPositionsForm frm = new OfferPositionsForm(offerRow.Offer_Id))
				frm.ShowDialog();
		}

		private void cbCandidates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// An index of -1 means no candidate is selected. _candidateId then becomes 0, which
			// makes RefreshDS drop the candidate filter.
			if (cbCandidates.SelectedIndex >= 0)
			{
				_candidateId = (int)cbCandidates.SelectedValue;
			}
			else
			{
				_candidateId = 0;
			}
			RefreshDS();
		}

		/// <summary>
		/// Rechecks the candidate filter, which applies only when the box is checked and a
		/// candidate is set.
		/// </summary>
		private void chbCandidateFilter_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshDS();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dgOffers = new System.Windows.Forms.DataGrid();
			this.dvOffers = new System.Data.DataView();
			this._data = new Velvotra.DataSets.CompetitionsDS();
			this.bOffer_Pos = new System.Windows.Forms.Button();
			this.pnlFunctionButtons = new System.Windows.Forms.Panel();
			this.pnlMainMenu = new System.Windows.Forms.Panel();
			this.chbCandidateFilter = new System.Windows.Forms.CheckBox();
			this.cbCandidates = new System.Windows.Forms.ComboBox();
			this.offersPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.dgOffers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOffers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._data)).BeginInit();
			this.pnlFunctionButtons.SuspendLayout();
			this.pnlMainMenu.SuspendLayout();
			this.offersPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgOffers
			// 
			this.dgOffers.AllowNavigation = false;
			this.dgOffers.CaptionVisible = false;
			this.dgOffers.DataMember = "";
			this.dgOffers.DataSource = this.dvOffers;
			this.dgOffers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgOffers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOffers.Location = new System.Drawing.Point(0, 0);
			this.dgOffers.Name = "dgOffers";
			this.dgOffers.RowHeadersVisible = false;
			this.dgOffers.Size = new System.Drawing.Size(520, 306);
			this.dgOffers.TabIndex = 0;
			this.dgOffers.DoubleClick += new System.EventHandler(this.dgOffers_DoubleClick);
			// 
			// dvOffers
			// 
			this.dvOffers.AllowNew = false;
			this.dvOffers.Sort = "Lot_Id";
			this.dvOffers.Table = this._data.Offer;
			// 
			// _data
			// 
			this._data.DataSetName = "CompetitionsDS";
			this._data.Locale = new System.Globalization.CultureInfo("ru-RU");
			this._data.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// bOffer_Pos
			// 
			this.bOffer_Pos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bOffer_Pos.Location = new System.Drawing.Point(8, 8);
			this.bOffer_Pos.Name = "bOffer_Pos";
			this.bOffer_Pos.Size = new System.Drawing.Size(112, 23);
			this.bOffer_Pos.TabIndex = 5;
			this.bOffer_Pos.Text = "Позиции";
			this.bOffer_Pos.Click += new System.EventHandler(this.bOffer_Pos_Click);
			// 
			// pnlFunctionButtons
			// 
			this.pnlFunctionButtons.Controls.Add(this.bOffer_Pos);
			this.pnlFunctionButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlFunctionButtons.Location = new System.Drawing.Point(520, 0);
			this.pnlFunctionButtons.Name = "pnlFunctionButtons";
			this.pnlFunctionButtons.Size = new System.Drawing.Size(128, 358);
			this.pnlFunctionButtons.TabIndex = 18;
			// 
			// pnlMainMenu
			// 
			this.pnlMainMenu.Controls.Add(this.chbCandidateFilter);
			this.pnlMainMenu.Controls.Add(this.cbCandidates);
			this.pnlMainMenu.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlMainMenu.Location = new System.Drawing.Point(0, 0);
			this.pnlMainMenu.Name = "pnlMainMenu";
			this.pnlMainMenu.Size = new System.Drawing.Size(520, 52);
			this.pnlMainMenu.TabIndex = 19;
			// 
			// chbCandidateFilter
			// 
			this.chbCandidateFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chbCandidateFilter.Checked = true;
			this.chbCandidateFilter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbCandidateFilter.Location = new System.Drawing.Point(280, 7);
			this.chbCandidateFilter.Name = "chbCandidateFilter";
			this.chbCandidateFilter.Size = new System.Drawing.Size(184, 15);
			this.chbCandidateFilter.TabIndex = 3;
			this.chbCandidateFilter.Text = "Выборка по соискателю:";
			this.chbCandidateFilter.CheckedChanged += new System.EventHandler(this.chbCandidateFilter_CheckedChanged);
			// 
			// cbCandidates
			// 
			this.cbCandidates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbCandidates.DataSource = this._data;
			this.cbCandidates.DisplayMember = "CandidateToCompAccess.Candidate_Name";
			this.cbCandidates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCandidates.Location = new System.Drawing.Point(280, 22);
			this.cbCandidates.Name = "cbCandidates";
			this.cbCandidates.Size = new System.Drawing.Size(232, 21);
			this.cbCandidates.TabIndex = 2;
			this.cbCandidates.Tag = true;
			this.cbCandidates.ValueMember = "CandidateToCompAccess.Candidate_Id";
			this.cbCandidates.SelectedIndexChanged += new System.EventHandler(this.cbCandidates_SelectedIndexChanged);
			// 
			// offersPanel
			// 
			this.offersPanel.Controls.Add(this.dgOffers);
			this.offersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.offersPanel.Location = new System.Drawing.Point(0, 52);
			this.offersPanel.Name = "offersPanel";
			this.offersPanel.Size = new System.Drawing.Size(520, 306);
			this.offersPanel.TabIndex = 20;
			// 
			// OffersForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(648, 358);
			this.Controls.Add(this.offersPanel);
			this.Controls.Add(this.pnlMainMenu);
			this.Controls.Add(this.pnlFunctionButtons);
			this.Name = "OffersForm";
			this.Text = "Offers";
			((System.ComponentModel.ISupportInitialize)(this.dgOffers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOffers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._data)).EndInit();
			this.pnlFunctionButtons.ResumeLayout(false);
			this.pnlMainMenu.ResumeLayout(false);
			this.offersPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void dgOffers_DoubleClick(object sender, System.EventArgs e)
		{
			// Only redraws the grid and does not reload any data.
			dgOffers.Refresh();
		}
	}
}
