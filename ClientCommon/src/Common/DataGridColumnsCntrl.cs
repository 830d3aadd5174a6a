/*
 * Lets the user choose which column styles a DataGrid table style shows and in what order. Hidden
 * columns are parked in a second DataGridTableStyle in the same grid's TableStyles. Its mapping
 * name is the prefix below plus the current style's mapping name, so the next dialog opened on
 * that grid finds them again. The constructor finds or creates that holder and fills the two
 * ListBoxRich lists from both styles. The arrow buttons only move ListItem entries between or
 * within the lists, and nothing reaches the grid until the apply button rebuilds both styles from
 * the lists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Velvotra.Common
{
	/// <summary>
	/// Форма для конфигурации колонок грида
	/// </summary>
	public class DataGridColumnsCntrl : System.Windows.Forms.Form
	{

        /// <summary>
        /// Style being edited; on apply its GridColumnStyles are cleared and refilled from the
        /// active list.
        /// </summary>
        private DataGridTableStyle curDGTableStyle;
        /// <summary>
        /// Holder for hidden columns, looked up or created by name in the constructor and refilled
        /// from the floating list on apply.
        /// </summary>
        private DataGridTableStyle deactDGTableStyle;
        /// <summary>
        /// Entries shown in the grid; their order in this list becomes the column order.
        /// </summary>
        private Velvotra.Controls.ListBoxRich lstbActiveColumns;
        /// <summary>
        /// Entries kept out of view; they are written to deactDGTableStyle.
        /// </summary>
        private Velvotra.Controls.ListBoxRich lstbFloatingColumns;
        /// <summary>
        /// Prefix of the holder's mapping name, e.g. a style mapped to "Orders" gets a holder named
        /// "deactivateOrders".
        /// </summary>
        private const string deaIdnt = "deactivate";

		private System.Windows.Forms.DataGrid curDataGrid;
		private System.Windows.Forms.Button btnArrowLeft;
		private System.Windows.Forms.Button btnArrowRight;
		private System.Windows.Forms.Button btnArrowLeftMass;
		private System.Windows.Forms.Button btnArrowRightMass;
        private System.Windows.Forms.Button btnArrowUp;
        private System.Windows.Forms.Button btnArrowDown;
        private System.Windows.Forms.Button btnApplyNewTableStyle;
		private System.Windows.Forms.ToolTip toolTip;

		private System.Windows.Forms.Label lblActiveColumns;
		private System.Windows.Forms.Label lblFloatingColumns;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Конструктор формы
		/// </summary>
		/// <param name="parentForm">Родительская форма</param>
		/// <param name="dg">Грид, колонки которого изменяются</param>
		/// <param name="curDGts">Текущий DataGridTableStyle</param>
		public DataGridColumnsCntrl(Form parentForm, DataGrid dg, DataGridTableStyle curDGts)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Owner = parentForm;
			this.curDataGrid = dg;
			this.curDGTableStyle = curDGts;

			// A missing name yields null here. The first opening therefore creates and registers
			// the holder, and later openings reuse it with its saved columns.
			if (curDataGrid.TableStyles[deaIdnt + curDGTableStyle.MappingName] != null)
			{
				this.deactDGTableStyle = curDataGrid.TableStyles[deaIdnt + curDGTableStyle.MappingName];
			}
			else
			{
				this.deactDGTableStyle = new DataGridTableStyle();
				this.deactDGTableStyle.MappingName = deaIdnt + curDGTableStyle.MappingName;
				curDataGrid.TableStyles.Add(deactDGTableStyle);
			}	

            // Must run after deactDGTableStyle is set, since both lists are filled from the two
            // styles.
            AnalyzeDataGridTableStyle();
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

		/// <summary>
        /// Анализирует действующий и отключенные стили грида
		/// </summary>
        private void AnalyzeDataGridTableStyle()
		{
			// Each ListItem wraps the column style object itself, with its header text for
			// display, so moving items moves those same instances.
			for(int i = 0; i < curDGTableStyle.GridColumnStyles.Count; i++)
				this.lstbActiveColumns.Items.Add(new Velvotra.Controls.ListItem(this.curDGTableStyle.GridColumnStyles[i], 
                    this.curDGTableStyle.GridColumnStyles[i].HeaderText));

			for(int i = 0; i < deactDGTableStyle.GridColumnStyles.Count; i++)
                this.lstbFloatingColumns.Items.Add(new Velvotra.Controls.ListItem(this.deactDGTableStyle.GridColumnStyles[i], 
                    this.deactDGTableStyle.GridColumnStyles[i].HeaderText));
		}

        /// <summary>
        /// Изменяет стили грида
        /// </summary>
        private void ChangeGridTableStyle(DataGrid dg, DataGridTableStyle dgts)
        {
            dg.Enabled = false;
            ((System.ComponentModel.ISupportInitialize)(dg)).BeginInit();
            this.SuspendLayout();

            // GenerateGridTableColumns copies the active list into an array and then clears
            // curDGTableStyle. Its only caller passes that same style, so the columns are removed
            // and re-added in list order.
            dgts.GridColumnStyles.AddRange(GenerateGridTableColumns());

            ((System.ComponentModel.ISupportInitialize)(dg)).EndInit();
            this.ResumeLayout(false);
            dg.Enabled = true;
        }

        /// <summary>
        /// Генерирует DataGridColumnStyle[] для стилей грида
        /// </summary>
        /// <returns>Массив сгенерированных стилей</returns>
        private System.Windows.Forms.DataGridColumnStyle[] GenerateGridTableColumns()
        {
            // One slot per active item; slot i receives the column of item i.
            System.Windows.Forms.DataGridColumnStyle[] tableStyles = new System.Windows.Forms.DataGridColumnStyle[this.lstbActiveColumns.Items.Count];
            tableStyles = InsertColumnsInDGCS(tableStyles, this.lstbActiveColumns);
            // Safe to clear only now, because the array already holds the column objects.
            this.curDGTableStyle.GridColumnStyles.Clear();

            return tableStyles;
        }

		/// <summary>
		/// Сохраняет отключенные колонки в грид
		/// </summary>
		private void SaveDeactivateColumns()
		{
			// Same copy-then-replace as for the active list, so the holder ends up with exactly
			// the floating entries in list order.
			System.Windows.Forms.DataGridColumnStyle[] tableStyles = new System.Windows.Forms.DataGridColumnStyle[this.lstbFloatingColumns.Items.Count];
			tableStyles = InsertColumnsInDGCS(tableStyles, this.lstbFloatingColumns);
			deactDGTableStyle.GridColumnStyles.Clear();
			deactDGTableStyle.GridColumnStyles.AddRange(tableStyles);
		}

		/// <summary>
		/// Извлекает из таблицы колонок DGCS каждую колонку и вставлет в объект DGCS
		/// </summary>
		/// <param name="dgcs">Объект колонок таблицы</param>
		/// <param name="lstbColumns">Таблица колонок</param>
		/// <returns>Массив колонок таблицы</returns>
		private System.Windows.Forms.DataGridColumnStyle[] InsertColumnsInDGCS(System.Windows.Forms.DataGridColumnStyle[] dgcs, Velvotra.Controls.ListBoxRich lstbColumns)
		{
			// Only DependDGTBColumn, DataGridTextBoxColumn and DataGridBoolColumn values are
			// copied. An item of any other type leaves its slot null.
			for(int i = 0; i < lstbColumns.Items.Count; i++)
			{
                if (((Velvotra.Controls.ListItem)lstbColumns.Items[i]).ValueObject is Velvotra.Controls.DependDGTBColumn)
                    dgcs[i] = (Velvotra.Controls.DependDGTBColumn)((Velvotra.Controls.ListItem)lstbColumns.Items[i]).ValueObject;
                if (((Velvotra.Controls.ListItem)lstbColumns.Items[i]).ValueObject is System.Windows.Forms.DataGridTextBoxColumn)
                    dgcs[i] = (System.Windows.Forms.DataGridTextBoxColumn)((Velvotra.Controls.ListItem)lstbColumns.Items[i]).ValueObject;
                if (((Velvotra.Controls.ListItem)lstbColumns.Items[i]).ValueObject is System.Windows.Forms.DataGridBoolColumn)
                    dgcs[i] = (System.Windows.Forms.DataGridBoolColumn)((Velvotra.Controls.ListItem)lstbColumns.Items[i]).ValueObject;
			}

			return dgcs;
		}

		/// <summary>
		/// Убирает элемент из списка отображаемых колонок
		/// </summary>
		private void btnArrowLeft_Click(object sender, System.EventArgs e)
		{
			// These handlers change only the lists; the grid keeps its old columns until apply.
			this.lstbActiveColumns.MoveTo(this.lstbFloatingColumns);
		}

		/// <summary>
		/// Добавляет элемент в список отображаемых колонок
		/// </summary>
		private void btnArrowRight_Click(object sender, System.EventArgs e)
		{
			this.lstbFloatingColumns.MoveTo(this.lstbActiveColumns);
		}

		/// <summary>
		/// Убирает все элементы из списка отображаемых колонок
		/// </summary>
		private void btnArrowLeftMass_Click(object sender, System.EventArgs e)
		{
			this.lstbActiveColumns.MoveToGroup(this.lstbFloatingColumns);
		}

		/// <summary>
		/// Добавляет все элементы в список отображаемых колонок
		/// </summary>
		private void btnArrowRightMass_Click(object sender, System.EventArgs e)
		{
			this.lstbFloatingColumns.MoveToGroup(this.lstbActiveColumns);
		}

		/// <summary>
		/// Отображает в грид колонки, внесенные в списки
        /// Отображает в неактивные колонки, не указанные в списке активных
		/// </summary>
		private void btnApplyNewTableStyle_Click(object sender, System.EventArgs e)
		{
            // The current style is rebuilt first and the holder second, then the grid is repainted
            // to show the new set and order.
            this.ChangeGridTableStyle(curDataGrid, curDGTableStyle);
			this.SaveDeactivateColumns();
			curDataGrid.Update();
			curDataGrid.Refresh();
		}

		/// <summary>
		/// Смещает выделенный элемент списка на одну позицию вверх
		/// </summary>
		private void btnArrowUp_Click(object sender, System.EventArgs e)
		{
			// Reordering acts only on the active list, since only its order reaches the grid.
			this.lstbActiveColumns.MoveUp();
		}

		/// <summary>
		/// Смещает выделенный элемент списка на одну позицию вниз
		/// </summary>
		private void btnArrowDown_Click(object sender, System.EventArgs e)
		{
			this.lstbActiveColumns.MoveDown();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataGridColumnsCntrl));
            this.lstbActiveColumns = new Velvotra.Controls.ListBoxRich();
            this.lstbFloatingColumns = new Velvotra.Controls.ListBoxRich();
            this.lblActiveColumns = new System.Windows.Forms.Label();
            this.lblFloatingColumns = new System.Windows.Forms.Label();
            this.btnArrowLeft = new System.Windows.Forms.Button();
            this.btnArrowRight = new System.Windows.Forms.Button();
            this.btnArrowLeftMass = new System.Windows.Forms.Button();
            this.btnArrowRightMass = new System.Windows.Forms.Button();
            this.btnArrowUp = new System.Windows.Forms.Button();
            this.btnArrowDown = new System.Windows.Forms.Button();
            this.btnApplyNewTableStyle = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lstbActiveColumns
            // 
            this.lstbActiveColumns.Location = new System.Drawing.Point(232, 22);
            this.lstbActiveColumns.Name = "lstbActiveColumns";
            this.lstbActiveColumns.Size = new System.Drawing.Size(192, 251);
            this.lstbActiveColumns.TabIndex = 0;
            // 
            // lstbFloatingColumns
            // 
            this.lstbFloatingColumns.Location = new System.Drawing.Point(8, 22);
            this.lstbFloatingColumns.Name = "lstbFloatingColumns";
            this.lstbFloatingColumns.Size = new System.Drawing.Size(192, 251);
            this.lstbFloatingColumns.TabIndex = 1;
            // 
            // lblActiveColumns
            // 
            this.lblActiveColumns.Location = new System.Drawing.Point(232, 7);
            this.lblActiveColumns.Name = "lblActiveColumns";
            this.lblActiveColumns.Size = new System.Drawing.Size(136, 15);
            this.lblActiveColumns.TabIndex = 2;
            this.lblActiveColumns.Text = "Отображаемые колонки:";
            // 
            // lblFloatingColumns
            // 
            this.lblFloatingColumns.Location = new System.Drawing.Point(8, 8);
            this.lblFloatingColumns.Name = "lblFloatingColumns";
            this.lblFloatingColumns.Size = new System.Drawing.Size(136, 15);
            this.lblFloatingColumns.TabIndex = 3;
            this.lblFloatingColumns.Text = "Возможные колонки";
            // 
            // btnArrowLeft
            // 
            this.btnArrowLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnArrowLeft.ForeColor = System.Drawing.SystemColors.Control;
            this.btnArrowLeft.Image = ((System.Drawing.Image)(resources.GetObject("btnArrowLeft.Image")));
            this.btnArrowLeft.Location = new System.Drawing.Point(200, 52);
            this.btnArrowLeft.Name = "btnArrowLeft";
            this.btnArrowLeft.Size = new System.Drawing.Size(32, 30);
            this.btnArrowLeft.TabIndex = 4;
            this.toolTip.SetToolTip(this.btnArrowLeft, "Убрать элемент из списка");
            this.btnArrowLeft.Click += new System.EventHandler(this.btnArrowLeft_Click);
            // 
            // btnArrowRight
            // 
            this.btnArrowRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnArrowRight.ForeColor = System.Drawing.SystemColors.Control;
            this.btnArrowRight.Image = ((System.Drawing.Image)(resources.GetObject("btnArrowRight.Image")));
            this.btnArrowRight.Location = new System.Drawing.Point(200, 89);
            this.btnArrowRight.Name = "btnArrowRight";
            this.btnArrowRight.Size = new System.Drawing.Size(32, 30);
            this.btnArrowRight.TabIndex = 5;
            this.toolTip.SetToolTip(this.btnArrowRight, "Добавить элемент в спискок");
            this.btnArrowRight.Click += new System.EventHandler(this.btnArrowRight_Click);
            // 
            // btnArrowLeftMass
            // 
            this.btnArrowLeftMass.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnArrowLeftMass.ForeColor = System.Drawing.SystemColors.Control;
            this.btnArrowLeftMass.Image = ((System.Drawing.Image)(resources.GetObject("btnArrowLeftMass.Image")));
            this.btnArrowLeftMass.Location = new System.Drawing.Point(200, 163);
            this.btnArrowLeftMass.Name = "btnArrowLeftMass";
            this.btnArrowLeftMass.Size = new System.Drawing.Size(32, 30);
            this.btnArrowLeftMass.TabIndex = 6;
            this.toolTip.SetToolTip(this.btnArrowLeftMass, "Убрать все элементы из списка");
            this.btnArrowLeftMass.Click += new System.EventHandler(this.btnArrowLeftMass_Click);
            // 
            // btnArrowRightMass
            // 
            this.btnArrowRightMass.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnArrowRightMass.ForeColor = System.Drawing.SystemColors.Control;
            this.btnArrowRightMass.Image = ((System.Drawing.Image)(resources.GetObject("btnArrowRightMass.Image")));
            this.btnArrowRightMass.Location = new System.Drawing.Point(200, 201);
            this.btnArrowRightMass.Name = "btnArrowRightMass";
            this.btnArrowRightMass.Size = new System.Drawing.Size(32, 29);
            this.btnArrowRightMass.TabIndex = 7;
            this.toolTip.SetToolTip(this.btnArrowRightMass, "Добавить все элементы в список");
            this.btnArrowRightMass.Click += new System.EventHandler(this.btnArrowRightMass_Click);
            // 
            // btnArrowUp
            // 
            this.btnArrowUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnArrowUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnArrowUp.ForeColor = System.Drawing.SystemColors.Control;
            this.btnArrowUp.Image = ((System.Drawing.Image)(resources.GetObject("btnArrowUp.Image")));
            this.btnArrowUp.Location = new System.Drawing.Point(432, 24);
            this.btnArrowUp.Name = "btnArrowUp";
            this.btnArrowUp.Size = new System.Drawing.Size(27, 25);
            this.btnArrowUp.TabIndex = 8;
            this.toolTip.SetToolTip(this.btnArrowUp, "Сдвинуть элемент на одну позицию вверх");
            this.btnArrowUp.Click += new System.EventHandler(this.btnArrowUp_Click);
            // 
            // btnArrowDown
            // 
            this.btnArrowDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnArrowDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnArrowDown.ForeColor = System.Drawing.SystemColors.Control;
            this.btnArrowDown.Image = ((System.Drawing.Image)(resources.GetObject("btnArrowDown.Image")));
            this.btnArrowDown.Location = new System.Drawing.Point(432, 64);
            this.btnArrowDown.Name = "btnArrowDown";
            this.btnArrowDown.Size = new System.Drawing.Size(27, 25);
            this.btnArrowDown.TabIndex = 9;
            this.toolTip.SetToolTip(this.btnArrowDown, "Сдвинуть элемент на одну позицию вниз");
            this.btnArrowDown.Click += new System.EventHandler(this.btnArrowDown_Click);
            // 
            // btnApplyNewTableStyle
            // 
            this.btnApplyNewTableStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApplyNewTableStyle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApplyNewTableStyle.ForeColor = System.Drawing.SystemColors.Control;
            this.btnApplyNewTableStyle.Image = ((System.Drawing.Image)(resources.GetObject("btnApplyNewTableStyle.Image")));
            this.btnApplyNewTableStyle.Location = new System.Drawing.Point(432, 232);
            this.btnApplyNewTableStyle.Name = "btnApplyNewTableStyle";
            this.btnApplyNewTableStyle.Size = new System.Drawing.Size(32, 29);
            this.btnApplyNewTableStyle.TabIndex = 10;
            this.toolTip.SetToolTip(this.btnApplyNewTableStyle, "Применить внесенные изменения");
            this.btnApplyNewTableStyle.Click += new System.EventHandler(this.btnApplyNewTableStyle_Click);
            // 
            // DataGridColumnsCntrl
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(466, 280);
            this.Controls.Add(this.btnApplyNewTableStyle);
            this.Controls.Add(this.btnArrowDown);
            this.Controls.Add(this.btnArrowUp);
            this.Controls.Add(this.btnArrowRightMass);
            this.Controls.Add(this.btnArrowLeftMass);
            this.Controls.Add(this.btnArrowRight);
            this.Controls.Add(this.btnArrowLeft);
            this.Controls.Add(this.lblFloatingColumns);
            this.Controls.Add(this.lblActiveColumns);
            this.Controls.Add(this.lstbFloatingColumns);
            this.Controls.Add(this.lstbActiveColumns);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataGridColumnsCntrl";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Конфигурация колонок";
            this.ResumeLayout(false);

		}
		#endregion
    }
}
