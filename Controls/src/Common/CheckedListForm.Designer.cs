namespace Velvotra.Common
{
    partial class CheckedListForm
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            panel4 = new System.Windows.Forms.Panel();
            groupBoxName = new System.Windows.Forms.GroupBox();
            checkBoxSelectAll = new System.Windows.Forms.CheckBox();
            LVItems = new System.Windows.Forms.ListView();
            columnItems = new System.Windows.Forms.ColumnHeader();
            panel1 = new System.Windows.Forms.Panel();
            Cancelbutton = new System.Windows.Forms.Button();
            OKbutton = new System.Windows.Forms.Button();
            panel4.SuspendLayout();
            groupBoxName.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel4
            // 
            panel4.Controls.Add(groupBoxName);
            panel4.Dock = System.Windows.Forms.DockStyle.Top;
            panel4.Location = new System.Drawing.Point(0, 0);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(187, 206);
            panel4.TabIndex = 12;
            // 
            // groupBoxName
            // 
            groupBoxName.Controls.Add(checkBoxSelectAll);
            groupBoxName.Controls.Add(LVItems);
            groupBoxName.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxName.Location = new System.Drawing.Point(0, 0);
            groupBoxName.Name = "groupBoxName";
            groupBoxName.Size = new System.Drawing.Size(187, 206);
            groupBoxName.TabIndex = 1;
            groupBoxName.TabStop = false;
            groupBoxName.Text = "Выберите значения";
            // 
            // checkBoxSelectAll
            // 
            checkBoxSelectAll.AutoSize = true;
            checkBoxSelectAll.Location = new System.Drawing.Point(6, 21);
            checkBoxSelectAll.Name = "checkBoxSelectAll";
            checkBoxSelectAll.Size = new System.Drawing.Size(91, 17);
            checkBoxSelectAll.TabIndex = 1;
            checkBoxSelectAll.Text = "Выбрать всё";
            checkBoxSelectAll.UseVisualStyleBackColor = true;
            checkBoxSelectAll.CheckedChanged += checkBoxSelectAll_CheckedChanged;
            // 
            // LVItems
            // 
            LVItems.CheckBoxes = true;
            LVItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnItems });
            LVItems.Dock = System.Windows.Forms.DockStyle.Bottom;
            LVItems.FullRowSelect = true;
            LVItems.GridLines = true;
            LVItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            LVItems.HideSelection = false;
            LVItems.Location = new System.Drawing.Point(3, 44);
            LVItems.Name = "LVItems";
            LVItems.Size = new System.Drawing.Size(181, 159);
            LVItems.TabIndex = 0;
            LVItems.UseCompatibleStateImageBehavior = false;
            LVItems.View = System.Windows.Forms.View.Details;
            LVItems.SizeChanged += LVItems_SizeChanged;
            // 
            // columnItems
            // 
            columnItems.Text = "";
            columnItems.Width = 175;
            // 
            // panel1
            // 
            panel1.Controls.Add(Cancelbutton);
            panel1.Controls.Add(OKbutton);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 209);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(187, 46);
            panel1.TabIndex = 13;
            // 
            // Cancelbutton
            // 
            Cancelbutton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancelbutton.Location = new System.Drawing.Point(109, 11);
            Cancelbutton.Name = "Cancelbutton";
            Cancelbutton.Size = new System.Drawing.Size(75, 23);
            Cancelbutton.TabIndex = 1;
            Cancelbutton.Text = "Отмена";
            Cancelbutton.UseVisualStyleBackColor = true;
            Cancelbutton.Click += Cancelbutton_Click;
            // 
            // OKbutton
            // 
            OKbutton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            OKbutton.Location = new System.Drawing.Point(3, 11);
            OKbutton.Name = "OKbutton";
            OKbutton.Size = new System.Drawing.Size(75, 23);
            OKbutton.TabIndex = 0;
            OKbutton.Text = "Выбрать";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += OKbutton_Click;
            // 
            // CheckedListForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(187, 255);
            Controls.Add(panel1);
            Controls.Add(panel4);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            MaximizeBox = false;
            MinimumSize = new System.Drawing.Size(195, 279);
            Name = "CheckedListForm";
            ShowIcon = false;
            VisibleChanged += CheckedListForm_VisibleChanged;
            panel4.ResumeLayout(false);
            groupBoxName.ResumeLayout(false);
            groupBoxName.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.GroupBox groupBoxName;
        private System.Windows.Forms.CheckBox checkBoxSelectAll;
        private System.Windows.Forms.ListView LVItems;
        private System.Windows.Forms.ColumnHeader columnItems;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button Cancelbutton;
        private System.Windows.Forms.Button OKbutton;
        #endregion

        private void CheckedListForm_VisibleChanged(object sender, System.EventArgs e)
        {
            if (Visible)
                CheckedList_Shown(sender, e);
        }
    }
}
