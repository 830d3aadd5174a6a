/*
 * Dialog that lets the operator set the trade end date either to a given start date or to a value
 * picked by hand. The caller builds it with the start date, shows it, and reads FinishDate. The
 * radio buttons switch the picker on and off. The OK and Cancel buttons carry their own
 * DialogResult values and are also the form's accept and cancel buttons, so Enter and Esc close it
 * too.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// This dialog asks for the trade end date. The caller reads FinishDate after OK.
	/// </summary>
	public class RequestFinDate : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button accessButton;
		private System.Windows.Forms.GroupBox grpbTradeEndTime;
		private System.Windows.Forms.RadioButton rbCustomDate;
		private System.Windows.Forms.RadioButton rbStartDate;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.DateTimePicker finishDateTimePicker;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// This is set only by the public constructor. The protected one leaves it at
		/// default(DateTime).
		/// </summary>
		private System.DateTime _startDate;

		/// <summary>
		/// Protected, so outside code has to use the constructor that supplies a start date.
		/// </summary>
		protected RequestFinDate()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public RequestFinDate(System.DateTime startDate) : this()
		{
			_startDate = startDate;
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

        /// <summary>
        /// With the custom option, this returns the picker value passed through
        /// Utils.TruncToMinute. Otherwise it returns the start date given to the constructor,
        /// unchanged.
        /// </summary>
        public DateTime FinishDate
        {
			get
			{
				// FinishDate reads the radio state when it is called, so it can also be read
				// before the dialog is closed. The picker's range runs from 1990 to 2090.
				if (rbCustomDate.Checked)
					return Utils.TruncToMinute(finishDateTimePicker.Value);
				else
					return _startDate;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.accessButton = new System.Windows.Forms.Button();
			this.grpbTradeEndTime = new System.Windows.Forms.GroupBox();
			this.finishDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.rbCustomDate = new System.Windows.Forms.RadioButton();
			this.rbStartDate = new System.Windows.Forms.RadioButton();
			this.cancelButton = new System.Windows.Forms.Button();
			this.grpbTradeEndTime.SuspendLayout();
			this.SuspendLayout();
			// 
			// accessButton
			// 
			this.accessButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.accessButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.accessButton.ForeColor = System.Drawing.SystemColors.WindowText;
			this.accessButton.Location = new System.Drawing.Point(140, 138);
			this.accessButton.Name = "accessButton";
			this.accessButton.Size = new System.Drawing.Size(75, 23);
			this.accessButton.TabIndex = 4;
			this.accessButton.Text = "OK";
			// 
			// grpbTradeEndTime
			// 
			this.grpbTradeEndTime.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpbTradeEndTime.Controls.Add(this.finishDateTimePicker);
			this.grpbTradeEndTime.Controls.Add(this.rbCustomDate);
			this.grpbTradeEndTime.Controls.Add(this.rbStartDate);
			this.grpbTradeEndTime.Location = new System.Drawing.Point(8, 8);
			this.grpbTradeEndTime.Name = "grpbTradeEndTime";
			this.grpbTradeEndTime.Size = new System.Drawing.Size(288, 123);
			this.grpbTradeEndTime.TabIndex = 5;
			this.grpbTradeEndTime.TabStop = false;
			this.grpbTradeEndTime.Text = " Выберите дату";
			// 
			// finishDateTimePicker
			// 
			this.finishDateTimePicker.CustomFormat = "dd.MM.yyyy HH:mm:ss";
			this.finishDateTimePicker.Enabled = false;
			this.finishDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.finishDateTimePicker.Location = new System.Drawing.Point(32, 96);
			this.finishDateTimePicker.MaxDate = new System.DateTime(2090, 12, 31, 0, 0, 0, 0);
			this.finishDateTimePicker.MinDate = new System.DateTime(1990, 1, 1, 0, 0, 0, 0);
			this.finishDateTimePicker.Name = "finishDateTimePicker";
			this.finishDateTimePicker.Size = new System.Drawing.Size(200, 20);
			this.finishDateTimePicker.TabIndex = 3;
			// 
			// rbCustomDate
			// 
			this.rbCustomDate.Location = new System.Drawing.Point(16, 64);
			this.rbCustomDate.Name = "rbCustomDate";
			this.rbCustomDate.Size = new System.Drawing.Size(248, 32);
			this.rbCustomDate.TabIndex = 1;
			this.rbCustomDate.Text = "установить выбранную дату завершения торгов";
			this.rbCustomDate.CheckedChanged += new System.EventHandler(this.rbCustomDate_CheckedChanged);
			// 
			// rbStartDate
			// 
			this.rbStartDate.Checked = true;
			this.rbStartDate.Location = new System.Drawing.Point(16, 24);
			this.rbStartDate.Name = "rbStartDate";
			this.rbStartDate.Size = new System.Drawing.Size(248, 32);
			this.rbStartDate.TabIndex = 0;
			this.rbStartDate.TabStop = true;
			this.rbStartDate.Text = "установить дату завершения торгов равной дате начала торгов";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(221, 138);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// RequestFinDate
			// 
			this.AcceptButton = this.accessButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(306, 168);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.grpbTradeEndTime);
			this.Controls.Add(this.accessButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "RequestFinDate";
			this.Text = "Введите дату и время окончания торгов";
			this.grpbTradeEndTime.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void rbCustomDate_CheckedChanged(object sender, System.EventArgs e)
		{
			// The picker is editable only while the custom option is selected. It starts disabled
			// because rbStartDate is checked by default.
			finishDateTimePicker.Enabled = rbCustomDate.Checked;
		}

	}
}
