/*
 * Shows the positions of one offer in a read-only grid, next to the quantities, prices and sums
 * that the lot requires. The public constructor loads the data through OfferPositionsManager. Only
 * when loading succeeds does it build the column layout in SettingGUI and bind the grid to the
 * Offer_Pos table. Two application parameters decide which name columns lead the grid and which of
 * them carries a link label. Clicking that label opens a modal property popup for the grid's
 * current row.
 */
using System;
using System.Windows.Forms;

using Velvotra.Controls;
using Velvotra.DataSets;

namespace Velvotra.Common
{
	public class OfferPositionsForm : System.Windows.Forms.Form
	{
		#region variables

		protected OfferPositionsManager		offerManager;
		protected int						_offerId;
		protected int						_lotId;

		private DataGridLinkLabel llOfferPos;

		protected System.Windows.Forms.DataGridTableStyle	dgtsOffer_Pos;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcNode_Name;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcLotPositionName;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcLotPrice;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcLotQuantity;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcLotSum;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcNom_Name;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcQuantity;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcPrice;
		private System.Windows.Forms.DataGridTextBoxColumn	tbcSum;
		protected System.Windows.Forms.Panel					pnlFunctionButtons;
		protected System.Windows.Forms.DataGrid dgOfferPos;
		protected System.Windows.Forms.Panel pnlMainMenu;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion
		
		#region constructor & destructor

		/// <summary>
		/// Only runs the designer setup, so a derived form gets the empty panels and grid without
		/// loading an offer or building columns.
		/// </summary>
		protected OfferPositionsForm()
		{
			InitializeComponent();
		}

		public OfferPositionsForm(int offerId) : this()
		{
			offerManager = new OfferPositionsManager(offerId);
			// If Load returns false, the grid stays unbound with no table style, the title keeps
			// its designer text, and llOfferPos is never created.
			if (offerManager.Load() == true)
			{
				// The table style is added before the data source is set. Its MappingName must
				// equal the bound table's name, Offer_Pos, for these columns to be used instead of
				// the grid's default ones.
				SettingGUI();
				dgOfferPos.DataSource = offerManager.DataSource.Offer_Pos;
				
				this.Text = String.Format("Позиции предложения №{0}", offerId);
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region init
		private void SettingGUI()
		{
			// The column layout is built between SuspendLayout and ResumeLayout so the grid does
			// not relayout after each column is added.
			this.dgOfferPos.SuspendLayout();

			this.dgtsOffer_Pos = new System.Windows.Forms.DataGridTableStyle();
			this.dgtsOffer_Pos.GridColumnStyles.Clear();

			this.dgtsOffer_Pos.DataGrid = this.dgOfferPos;
			this.dgtsOffer_Pos.MappingName = "Offer_Pos";

			this.tbcNode_Name = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcNode_Name.Format = "";
			this.tbcNode_Name.FormatInfo = null;
			this.tbcNode_Name.HeaderText = "Требуется (по каталогу товаров)";
			this.tbcNode_Name.MappingName = "Node_Name";
			this.tbcNode_Name.NullText = "";
			this.tbcNode_Name.ReadOnly = true;
			this.tbcNode_Name.Width = 150;

			this.tbcLotPositionName = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcLotPositionName.Format = "";
			this.tbcLotPositionName.FormatInfo = null;
			this.tbcLotPositionName.HeaderText = "Требуется (наименование)";
			this.tbcLotPositionName.MappingName = "LotPositionName";
			this.tbcLotPositionName.NullText = "";
			this.tbcLotPositionName.ReadOnly = true;
			this.tbcLotPositionName.Width = 150;

			this.tbcLotQuantity = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcLotQuantity.Alignment = HorizontalAlignment.Right;
			this.tbcLotQuantity.Format = "";
			this.tbcLotQuantity.FormatInfo = null;
			this.tbcLotQuantity.HeaderText = "Количество (по лоту)";
			this.tbcLotQuantity.MappingName = "LotQuantity";
			this.tbcLotQuantity.NullText = "";
			this.tbcLotQuantity.ReadOnly = true;
			this.tbcLotQuantity.Width = 75;

			this.tbcLotPrice = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcLotPrice.Alignment = HorizontalAlignment.Right;
			// "C" shows the value in currency format.
			this.tbcLotPrice.Format = "C";
			this.tbcLotPrice.FormatInfo = null;
			this.tbcLotPrice.HeaderText = "Цена за единицу (по лоту)";
			this.tbcLotPrice.MappingName = "LotPrice";
			this.tbcLotPrice.NullText = "";
			this.tbcLotPrice.ReadOnly = true;
			this.tbcLotPrice.Width = 75;

			this.tbcLotSum = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcLotSum.Alignment = HorizontalAlignment.Right;
			this.tbcLotSum.Format = "C";
			this.tbcLotSum.FormatInfo = null;
			this.tbcLotSum.HeaderText = "Сумма (по лоту)";
			this.tbcLotSum.MappingName = "LotSum";
			this.tbcLotSum.Width = 75;

			this.tbcNom_Name = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcNom_Name.Format = "";
			this.tbcNom_Name.FormatInfo = null;
			this.tbcNom_Name.HeaderText = "Предложено";
			this.tbcNom_Name.MappingName = "Nom_Name";
			this.tbcNom_Name.NullText = "";
			this.tbcNom_Name.ReadOnly = true;
			this.tbcNom_Name.Width = 150;

			this.tbcQuantity = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcQuantity.Alignment = HorizontalAlignment.Right;
			this.tbcQuantity.Format = "";
			this.tbcQuantity.FormatInfo = null;
			this.tbcQuantity.HeaderText = "Количество";
			this.tbcQuantity.MappingName = "Quantity";
			this.tbcQuantity.NullText = "";
			this.tbcQuantity.ReadOnly = true;
			this.tbcQuantity.Width = 75;
			this.tbcPrice = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcPrice.Alignment = HorizontalAlignment.Right;
			this.tbcPrice.Format = "C";
			this.tbcPrice.FormatInfo = null;
			this.tbcPrice.HeaderText = "Цена";
			this.tbcPrice.MappingName = "Price";
			this.tbcPrice.Width = 75;

			this.tbcSum = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcSum.Alignment = HorizontalAlignment.Right;
			this.tbcSum.Format = "C";
			this.tbcSum.FormatInfo = null;
			this.tbcSum.HeaderText = "Сумма";
			this.tbcSum.MappingName = "Sum";
			this.tbcSum.Width = 75;

			// If UseCatalogForPos and UsePosName are both on, the grid shows Node_Name then
			// LotPositionName, with the link on LotPositionName. If UseCatalogForPos is on and
			// UsePosName is off, it shows Node_Name alone with the link on it. If UseCatalogForPos
			// is off, it shows LotPositionName alone with the link on it, whatever UsePosName is.
			if (Parameters.Instance["UseCatalogForPos"])
			{
				this.dgtsOffer_Pos.GridColumnStyles.Add(this.tbcNode_Name);
				if (Parameters.Instance["UsePosName"])
				{
					this.dgtsOffer_Pos.GridColumnStyles.Add(this.tbcLotPositionName);
					this.llOfferPos = new Velvotra.Controls.DataGridLinkLabel(this.tbcLotPositionName.TextBox, false);
				}
				else
				{
					this.llOfferPos = new Velvotra.Controls.DataGridLinkLabel(this.tbcNode_Name.TextBox, false);
				}
			}
			else
			{
				this.dgtsOffer_Pos.GridColumnStyles.Add(this.tbcLotPositionName);
				this.llOfferPos = new Velvotra.Controls.DataGridLinkLabel(this.tbcLotPositionName.TextBox, false);
			}

			// The seven value columns follow the name columns in a fixed order: lot quantity, lot
			// price and lot sum, then the proposed item, quantity, price and sum.
			this.dgtsOffer_Pos.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {this.tbcLotQuantity,
																										this.tbcLotPrice,
																										this.tbcLotSum,
																										this.tbcNom_Name,
																										this.tbcQuantity,
																										this.tbcPrice,
																										this.tbcSum});
			this.dgOfferPos.TableStyles.Add(this.dgtsOffer_Pos);

			// Each of the three branches above assigns llOfferPos, so it is non-null here.
			this.llOfferPos.Click += new EventHandler(llOfferPos_Click);

			this.dgOfferPos.ResumeLayout(false);
		}

		private void llOfferPos_Click(object sender, EventArgs e)
		{
			// Takes the grid's current row, and nothing opens when none is returned. The cast
			// relies on the grid being bound to Offer_Pos, as the constructor does.
			OfferDS.Offer_PosRow row = (OfferDS.Offer_PosRow)DataGridUtils.GetCurrentRow(dgOfferPos);
			if (row != null)
			{
				// The using block disposes the popup once its modal ShowDialog returns.
				using (PopupForm pf = new PopupForm("Свойство позиции предложения", new UC_OfferPosProp(row)))
				{
					pf.ShowDialog(this);
				}
			}
		}
		#endregion

		#region Designer generated code

		private void InitializeComponent()
		{
            this.dgOfferPos = new System.Windows.Forms.DataGrid();
            this.pnlFunctionButtons = new System.Windows.Forms.Panel();
            this.pnlMainMenu = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dgOfferPos)).BeginInit();
            this.SuspendLayout();
            // 
            // dgOfferPos
            // 
            this.dgOfferPos.AllowNavigation = false;
            this.dgOfferPos.CaptionVisible = false;
            this.dgOfferPos.DataMember = "";
            this.dgOfferPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgOfferPos.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgOfferPos.Location = new System.Drawing.Point(0, 32);
            this.dgOfferPos.Name = "dgOfferPos";
            this.dgOfferPos.ReadOnly = true;
            this.dgOfferPos.Size = new System.Drawing.Size(480, 414);
            this.dgOfferPos.TabIndex = 0;
            // 
            // pnlFunctionButtons
            // 
            this.pnlFunctionButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFunctionButtons.Location = new System.Drawing.Point(480, 0);
            this.pnlFunctionButtons.Name = "pnlFunctionButtons";
            this.pnlFunctionButtons.Size = new System.Drawing.Size(152, 446);
            this.pnlFunctionButtons.TabIndex = 21;
            // 
            // pnlMainMenu
            // 
            this.pnlMainMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMainMenu.Location = new System.Drawing.Point(0, 0);
            this.pnlMainMenu.Name = "pnlMainMenu";
            this.pnlMainMenu.Size = new System.Drawing.Size(480, 32);
            this.pnlMainMenu.TabIndex = 22;
            // 
            // OfferPositionsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(632, 446);
            this.Controls.Add(this.dgOfferPos);
            this.Controls.Add(this.pnlMainMenu);
            this.Controls.Add(this.pnlFunctionButtons);
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "OfferPositionsForm";
            this.Text = "Позиции предложений";
            ((System.ComponentModel.ISupportInitialize)(this.dgOfferPos)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
