/*
 * Shows a dialog that edits one provision DataRow in place. The two-argument constructor copies
 * the row's values into the controls. The two amount text boxes keep their decimal fields in step
 * through Enter, KeyPress, KeyUp and Leave handlers. The candidate is picked in a separate
 * directory dialog, and its id is stored in lCandidateName.Tag. On OK the form checks that a
 * candidate is set and then writes every control back into the same row. Cancel closes the form
 * without touching the row.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Velvotra.Controls;
using Velvotra.Common;

namespace Velvotra.Client.Operator.Provision {
	/// <summary>
	/// Форма редактирования обеспечения
	/// </summary>
	public class CompProvisionEdit : System.Windows.Forms.Form {

		#region Объявление переменных
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox gbTreasuryPayment;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbTreasury_Payment_Sum;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox tbCandidate_Payment_Sum;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox tbCandidate_Category;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label lCandidateName;
		private System.Windows.Forms.Button bSelectCandidate;
		NullableDatePicker dtpTreasury_Payment_Date;
		NullableDatePicker dtpCandidate_Payment_Date;
		NullableDatePicker dtpReject_Date;
		NullableDatePicker dtpDate_Return_Provision;
		private System.Windows.Forms.TextBox tbDate_Consideration_Protocol;
		private System.Windows.Forms.Label label12;
		NullableDatePicker dtpContract_Date;
		NullableDatePicker dtpLetter_Date;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.GroupBox groupBox2;
		NullableDatePicker dtpReturn_Payment_Date;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TextBox tbTreasury_Payment_N;
		private System.Windows.Forms.TextBox tbCandidate_Payment_N;
		private System.Windows.Forms.TextBox tbReturn_Payment_N;
		private System.Windows.Forms.TextBox tbDate_Rate_Protocol;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// These hold the parsed amounts. The text boxes show them only as formatted text, and
		/// SaveValues stores these fields rather than re-reading the boxes.
		/// </summary>
		decimal treasury_payment_Sum;
		decimal candidate_payment_sum;
		/// <summary>
		/// This is the caller's row, and SaveValues writes into it directly, so the caller sees the
		/// edits without getting anything back.
		/// </summary>
		DataRow provisionrow;
		DataTable candidatetable;
		private DataView dvCandidate;
		#endregion
		
		/// <summary>
		/// Конструктор. 
		/// </summary>
		public CompProvisionEdit() {
			// This constructor leaves provisionrow null and skips SetValues, so both sums start at
			// zero and every date picker keeps its default.
			InitializeComponent();
		}
		
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="ProvisionRow"></param>
		/// <param name="CandidateTable"></param>
		public CompProvisionEdit(DataRow ProvisionRow, DataTable CandidateTable) {
			InitializeComponent();
			provisionrow=ProvisionRow;
			candidatetable=CandidateTable;
			// SetValues writes into controls, so it has to run after InitializeComponent has
			// created them.
			SetValues();
		}

		/// <summary>
		/// Освобождение ресурсов
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(  disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Инициализация компонентов
		/// </summary>
		private void InitializeComponent() {
			label1 = new System.Windows.Forms.Label();
			dvCandidate = new System.Data.DataView();
			gbTreasuryPayment = new System.Windows.Forms.GroupBox();
			dtpTreasury_Payment_Date = new NullableDatePicker();
			tbTreasury_Payment_Sum = new System.Windows.Forms.TextBox();
			label4 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			tbTreasury_Payment_N = new System.Windows.Forms.TextBox();
			label2 = new System.Windows.Forms.Label();
			groupBox1 = new System.Windows.Forms.GroupBox();
			tbCandidate_Payment_Sum = new System.Windows.Forms.TextBox();
			label5 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			tbCandidate_Payment_N = new System.Windows.Forms.TextBox();
			label7 = new System.Windows.Forms.Label();
			dtpCandidate_Payment_Date = new NullableDatePicker();
			label8 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			tbCandidate_Category = new System.Windows.Forms.TextBox();
			label10 = new System.Windows.Forms.Label();
			label11 = new System.Windows.Forms.Label();
			label12 = new System.Windows.Forms.Label();
			label13 = new System.Windows.Forms.Label();
			label14 = new System.Windows.Forms.Label();
			groupBox2 = new System.Windows.Forms.GroupBox();
			label16 = new System.Windows.Forms.Label();
			tbReturn_Payment_N = new System.Windows.Forms.TextBox();
			label15 = new System.Windows.Forms.Label();
			dtpReturn_Payment_Date = new NullableDatePicker();
			tbDate_Consideration_Protocol = new System.Windows.Forms.TextBox();
			tbDate_Rate_Protocol = new System.Windows.Forms.TextBox();
			lCandidateName = new System.Windows.Forms.Label();
			bSelectCandidate = new System.Windows.Forms.Button();
			dtpReject_Date = new NullableDatePicker();
			dtpDate_Return_Provision = new NullableDatePicker();
			dtpContract_Date = new NullableDatePicker();
			dtpLetter_Date = new NullableDatePicker();
			buttonOK = new System.Windows.Forms.Button();
			buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dvCandidate)).BeginInit();
			gbTreasuryPayment.SuspendLayout();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.Location = new System.Drawing.Point(24, 16);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(128, 23);
			label1.TabIndex = 0;
			label1.Text = "Участник";
			// 
			// dvCandidate
			// 
			dvCandidate.AllowDelete = false;
			dvCandidate.AllowEdit = false;
			dvCandidate.AllowNew = false;
			// 
			// gbTreasuryPayment
			// 
			gbTreasuryPayment.Controls.Add((System.Windows.Forms.Control)(this.dtpTreasury_Payment_Date));
			gbTreasuryPayment.Controls.Add(this.tbTreasury_Payment_Sum);
			gbTreasuryPayment.Controls.Add(this.label4);
			gbTreasuryPayment.Controls.Add(this.label3);
			gbTreasuryPayment.Controls.Add(this.tbTreasury_Payment_N);
			gbTreasuryPayment.Controls.Add(this.label2);
			gbTreasuryPayment.Location = new System.Drawing.Point(8, 48);
			gbTreasuryPayment.Name = "gbTreasuryPayment";
			gbTreasuryPayment.Size = new System.Drawing.Size(544, 56);
			gbTreasuryPayment.TabIndex = 1;
			gbTreasuryPayment.TabStop = false;
			gbTreasuryPayment.Text = "Платежное поручение из казначейства";
			// 
			// dtpTreasury_Payment_Date
			// 
			dtpTreasury_Payment_Date.BorderStyle = BorderStyle.Fixed3D;
			dtpTreasury_Payment_Date.Location = new System.Drawing.Point(144, 24);
			dtpTreasury_Payment_Date.Name = "dtpTreasury_Payment_Date";
			dtpTreasury_Payment_Date.Padding = new System.Windows.Forms.Padding(3);
			dtpTreasury_Payment_Date.ReadOnly = false;
			dtpTreasury_Payment_Date.Size = new System.Drawing.Size(120, 20);
			dtpTreasury_Payment_Date.TabIndex = 2;
			// 
			// tbTreasury_Payment_Sum
			// 
			tbTreasury_Payment_Sum.Location = new System.Drawing.Point(336, 24);
			tbTreasury_Payment_Sum.Name = "tbTreasury_Payment_Sum";
			tbTreasury_Payment_Sum.Size = new System.Drawing.Size(136, 20);
			tbTreasury_Payment_Sum.TabIndex = 3;
			tbTreasury_Payment_Sum.Enter += new System.EventHandler(tbTreasury_Payment_Sum_Enter);
			tbTreasury_Payment_Sum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(tbTreasury_Payment_Sum_KeyPress);
			tbTreasury_Payment_Sum.KeyUp += new System.Windows.Forms.KeyEventHandler(tbTreasury_Payment_Sum_KeyUp);
			tbTreasury_Payment_Sum.Leave += new System.EventHandler(tbTreasury_Payment_Sum_Leave);
			// 
			// label4
			// 
			label4.Location = new System.Drawing.Point(280, 24);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(48, 23);
			label4.TabIndex = 4;
			label4.Text = "Сумма";
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(104, 24);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(32, 24);
			label3.TabIndex = 2;
			label3.Text = "Дата";
			// 
			// tbTreasury_Payment_N
			// 
			tbTreasury_Payment_N.Location = new System.Drawing.Point(32, 24);
			tbTreasury_Payment_N.Name = "tbTreasury_Payment_N";
			tbTreasury_Payment_N.Size = new System.Drawing.Size(56, 20);
			tbTreasury_Payment_N.TabIndex = 1;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(8, 24);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(24, 16);
			label2.TabIndex = 0;
			label2.Text = "№";
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(this.tbCandidate_Payment_Sum);
			groupBox1.Controls.Add(this.label5);
			groupBox1.Controls.Add(this.label6);
			groupBox1.Controls.Add(this.tbCandidate_Payment_N);
			groupBox1.Controls.Add(this.label7);
			groupBox1.Controls.Add((System.Windows.Forms.Control)(this.dtpCandidate_Payment_Date));
			groupBox1.Location = new System.Drawing.Point(8, 112);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(544, 56);
			groupBox1.TabIndex = 2;
			groupBox1.TabStop = false;
			groupBox1.Text = "Платежное поручение из заявки";
			// 
			// tbCandidate_Payment_Sum
			// 
			tbCandidate_Payment_Sum.Location = new System.Drawing.Point(336, 24);
			tbCandidate_Payment_Sum.Name = "tbCandidate_Payment_Sum";
			tbCandidate_Payment_Sum.Size = new System.Drawing.Size(136, 20);
			tbCandidate_Payment_Sum.TabIndex = 3;
			tbCandidate_Payment_Sum.Enter += new System.EventHandler(tbCandidate_Payment_Sum_Enter);
			tbCandidate_Payment_Sum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(tbCandidate_Payment_Sum_KeyPress);
			tbCandidate_Payment_Sum.KeyUp += new System.Windows.Forms.KeyEventHandler(tbCandidate_Payment_Sum_KeyUp);
			tbCandidate_Payment_Sum.Leave += new System.EventHandler(tbCandidate_Payment_Sum_Leave);
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(280, 24);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(48, 23);
			label5.TabIndex = 4;
			label5.Text = "Сумма";
			// 
			// label6
			// 
			label6.Location = new System.Drawing.Point(104, 24);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(32, 24);
			label6.TabIndex = 2;
			label6.Text = "Дата";
			// 
			// tbCandidate_Payment_N
			// 
			tbCandidate_Payment_N.Location = new System.Drawing.Point(32, 24);
			tbCandidate_Payment_N.Name = "tbCandidate_Payment_N";
			tbCandidate_Payment_N.Size = new System.Drawing.Size(56, 20);
			tbCandidate_Payment_N.TabIndex = 1;
			// 
			// label7
			// 
			label7.Location = new System.Drawing.Point(8, 24);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(24, 16);
			label7.TabIndex = 0;
			label7.Text = "№";
			// 
			// dtpCandidate_Payment_Date
			// 
			dtpCandidate_Payment_Date.BorderStyle = BorderStyle.Fixed3D;
			dtpCandidate_Payment_Date.Location = new System.Drawing.Point(144, 24);
			dtpCandidate_Payment_Date.Name = "dtpCandidate_Payment_Date";
			dtpCandidate_Payment_Date.Padding = new System.Windows.Forms.Padding(3);
			dtpCandidate_Payment_Date.ReadOnly = false;
			dtpCandidate_Payment_Date.Size = new System.Drawing.Size(120, 20);
			dtpCandidate_Payment_Date.TabIndex = 2;
			// 
			// label8
			// 
			label8.Location = new System.Drawing.Point(8, 184);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(120, 23);
			label8.TabIndex = 3;
			label8.Text = "Дата отзыва заявки";
			// 
			// label9
			// 
			label9.Location = new System.Drawing.Point(8, 216);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(120, 32);
			label9.TabIndex = 5;
			label9.Text = "Дата протокола рассмотрения";
			// 
			// tbCandidate_Category
			// 
			tbCandidate_Category.Location = new System.Drawing.Point(416, 216);
			tbCandidate_Category.Name = "tbCandidate_Category";
			tbCandidate_Category.ReadOnly = true;
			tbCandidate_Category.Size = new System.Drawing.Size(128, 20);
			tbCandidate_Category.TabIndex = 6;
			// 
			// label10
			// 
			label10.Location = new System.Drawing.Point(288, 216);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(120, 24);
			label10.TabIndex = 7;
			label10.Text = "Категория участника";
			// 
			// label11
			// 
			label11.Location = new System.Drawing.Point(288, 184);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(128, 32);
			label11.TabIndex = 8;
			label11.Text = "Дата протокола оценки";
			// 
			// label12
			// 
			label12.Location = new System.Drawing.Point(8, 256);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(128, 32);
			label12.TabIndex = 12;
			label12.Text = "Контрольная дата возврата обеспечения ";
			// 
			// label13
			// 
			label13.Location = new System.Drawing.Point(8, 304);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(128, 32);
			label13.TabIndex = 13;
			label13.Text = "Дата заключения контракта";
			// 
			// label14
			// 
			label14.Location = new System.Drawing.Point(296, 304);
			label14.Name = "label14";
			label14.Size = new System.Drawing.Size(112, 32);
			label14.TabIndex = 15;
			label14.Text = "Дата отправки письма";
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(this.label16);
			groupBox2.Controls.Add(this.tbReturn_Payment_N);
			groupBox2.Controls.Add(this.label15);
			groupBox2.Controls.Add((System.Windows.Forms.Control)(this.dtpReturn_Payment_Date));
			groupBox2.Location = new System.Drawing.Point(8, 336);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(528, 48);
			groupBox2.TabIndex = 10;
			groupBox2.TabStop = false;
			groupBox2.Text = "Возврат суммы поставщику";
			// 
			// label16
			// 
			label16.Location = new System.Drawing.Point(288, 16);
			label16.Name = "label16";
			label16.Size = new System.Drawing.Size(72, 20);
			label16.TabIndex = 2;
			label16.Text = "Дата";
			label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbReturn_Payment_N
			// 
			tbReturn_Payment_N.Location = new System.Drawing.Point(112, 20);
			tbReturn_Payment_N.Name = "tbReturn_Payment_N";
			tbReturn_Payment_N.Size = new System.Drawing.Size(100, 20);
			tbReturn_Payment_N.TabIndex = 1;
			// 
			// label15
			// 
			label15.Location = new System.Drawing.Point(32, 16);
			label15.Name = "label15";
			label15.Size = new System.Drawing.Size(80, 20);
			label15.TabIndex = 0;
			label15.Text = "№ поручения ";
			label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dtpReturn_Payment_Date
			// 
			dtpReturn_Payment_Date.BorderStyle = BorderStyle.Fixed3D;
			dtpReturn_Payment_Date.Location = new System.Drawing.Point(376, 16);
			dtpReturn_Payment_Date.Name = "dtpReturn_Payment_Date";
			dtpReturn_Payment_Date.Padding = new System.Windows.Forms.Padding(3);
			dtpReturn_Payment_Date.ReadOnly = false;
			dtpReturn_Payment_Date.Size = new System.Drawing.Size(120, 20);
			dtpReturn_Payment_Date.TabIndex = 2;
			// 
			// tbDate_Consideration_Protocol
			// 
			tbDate_Consideration_Protocol.Location = new System.Drawing.Point(136, 216);
			tbDate_Consideration_Protocol.Name = "tbDate_Consideration_Protocol";
			tbDate_Consideration_Protocol.ReadOnly = true;
			tbDate_Consideration_Protocol.Size = new System.Drawing.Size(120, 20);
			tbDate_Consideration_Protocol.TabIndex = 5;
			// 
			// tbDate_Rate_Protocol
			// 
			tbDate_Rate_Protocol.Location = new System.Drawing.Point(416, 184);
			tbDate_Rate_Protocol.Name = "tbDate_Rate_Protocol";
			tbDate_Rate_Protocol.ReadOnly = true;
			tbDate_Rate_Protocol.Size = new System.Drawing.Size(128, 20);
			tbDate_Rate_Protocol.TabIndex = 4;
			// 
			// lCandidateName
			// 
			lCandidateName.Location = new System.Drawing.Point(112, 16);
			lCandidateName.Name = "lCandidateName";
			lCandidateName.Size = new System.Drawing.Size(312, 23);
			lCandidateName.TabIndex = 32;
			// 
			// bSelectCandidate
			// 
			bSelectCandidate.Location = new System.Drawing.Point(448, 16);
			bSelectCandidate.Name = "bSelectCandidate";
			bSelectCandidate.Size = new System.Drawing.Size(75, 23);
			bSelectCandidate.TabIndex = 0;
			bSelectCandidate.Text = "...";
			bSelectCandidate.Click += new System.EventHandler(bSelectCandidate_Click);
			// 
			// dtpReject_Date
			// 
			dtpReject_Date.BorderStyle = BorderStyle.Fixed3D;
			dtpReject_Date.Location = new System.Drawing.Point(136, 184);
			dtpReject_Date.Name = "dtpReject_Date";
			dtpReject_Date.Padding = new System.Windows.Forms.Padding(3);
			dtpReject_Date.ReadOnly = false;
			dtpReject_Date.Size = new System.Drawing.Size(120, 20);
			dtpReject_Date.TabIndex = 3;
			// 
			// dtpDate_Return_Provision
			// 
			dtpDate_Return_Provision.BorderStyle = BorderStyle.Fixed3D;
			dtpDate_Return_Provision.Location = new System.Drawing.Point(136, 256);
			dtpDate_Return_Provision.Name = "dtpDate_Return_Provision";
			dtpDate_Return_Provision.Padding = new System.Windows.Forms.Padding(3);
			dtpDate_Return_Provision.ReadOnly = false;
			dtpDate_Return_Provision.Size = new System.Drawing.Size(120, 20);
			dtpDate_Return_Provision.TabIndex = 7;
			// 
			// dtpContract_Date
			// 
			dtpContract_Date.BorderStyle = BorderStyle.Fixed3D;
			dtpContract_Date.Location = new System.Drawing.Point(136, 304);
			dtpContract_Date.Name = "dtpContract_Date";
			dtpContract_Date.Padding = new System.Windows.Forms.Padding(3);
			dtpContract_Date.ReadOnly = false;
			dtpContract_Date.Size = new System.Drawing.Size(120, 20);
			dtpContract_Date.TabIndex = 8;
			// 
			// dtpLetter_Date
			// 
			dtpLetter_Date.BorderStyle = BorderStyle.Fixed3D;
			dtpLetter_Date.Location = new System.Drawing.Point(416, 304);
			dtpLetter_Date.Name = "dtpLetter_Date";
			dtpLetter_Date.Padding = new System.Windows.Forms.Padding(3);
			dtpLetter_Date.ReadOnly = false;
			dtpLetter_Date.Size = new System.Drawing.Size(120, 20);
			dtpLetter_Date.TabIndex = 9;
			// 
			// buttonOK
			// 
			buttonOK.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			buttonOK.Location = new System.Drawing.Point(396, 393);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new System.Drawing.Size(75, 23);
			buttonOK.TabIndex = 11;
			buttonOK.Text = "Принять";
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(477, 393);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new System.Drawing.Size(75, 23);
			buttonCancel.TabIndex = 12;
			buttonCancel.Text = "Отмена";
			buttonCancel.UseVisualStyleBackColor = true;
			// 
			// CompProvisionEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(560, 428);
			this.Controls.Add(buttonCancel);
			this.Controls.Add(buttonOK);
			this.Controls.Add(tbDate_Rate_Protocol);
			this.Controls.Add(bSelectCandidate);
			this.Controls.Add(lCandidateName);
			this.Controls.Add(tbDate_Consideration_Protocol);
			this.Controls.Add(tbCandidate_Category);
			this.Controls.Add(groupBox2);
			this.Controls.Add(label14);
			this.Controls.Add(label13);
			this.Controls.Add(label12);
			this.Controls.Add(label11);
			this.Controls.Add(label10);
			this.Controls.Add(label9);
			this.Controls.Add(label8);
			this.Controls.Add(gbTreasuryPayment);
			this.Controls.Add(label1);
			this.Controls.Add(groupBox1);
			this.Controls.Add(dtpReject_Date);
			this.Controls.Add(dtpDate_Return_Provision);
			this.Controls.Add(dtpContract_Date);
			this.Controls.Add(dtpLetter_Date);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "CompProvisionEdit";
			this.Text = "Обеспечение заявки";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CompProvisionEdit_Closing);
			((System.ComponentModel.ISupportInitialize)(this.dvCandidate)).EndInit();
			gbTreasuryPayment.ResumeLayout(false);
			gbTreasuryPayment.PerformLayout();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		/// <summary>
		/// Присваивает значения компонентам для данной строки DataRow
		/// </summary>
		private void SetValues() {
			
			if (provisionrow == null)
				return;

			// The candidate is loaded only when the id column holds a value. lCandidateName.Tag
			// then carries that id, and both buttonOK_Click and SaveValues treat a null Tag as
			// meaning no candidate is chosen.
			if (provisionrow["Candidate_Id"] != null && provisionrow["Candidate_Id"] != DBNull.Value) {
				lCandidateName.Tag = provisionrow["Candidate_Id"];
				lCandidateName.Text = provisionrow["Candidate_Name"].ToString();
			}
			// A null amount becomes 0, which ToString("C") below then shows in the current
			// culture's currency format.
			if (!provisionrow.IsNull("Treasury_payment_Sum"))
				treasury_payment_Sum = (decimal)provisionrow["Treasury_payment_Sum"];
			else
				treasury_payment_Sum = 0;
			if (!provisionrow.IsNull("Candidate_payment_Sum"))
				candidate_payment_sum = (decimal)provisionrow["Candidate_payment_Sum"];
			else
				candidate_payment_sum = 0;

			tbTreasury_Payment_N.Text = provisionrow["Treasury_payment_N"].ToString();
			tbTreasury_Payment_Sum.Text = treasury_payment_Sum.ToString("C");
			
			tbCandidate_Payment_N.Text = provisionrow["Candidate_payment_N"].ToString();
			tbCandidate_Payment_Sum.Text = candidate_payment_sum.ToString("C");
			
			tbCandidate_Category.Text = provisionrow["Candidate_Category"].ToString();
			
			tbReturn_Payment_N.Text = provisionrow["Return_Payment_N"].ToString();
			

			// Даты
			if (!provisionrow.IsNull("Treasury_payment_Date")
				&& ((DateTime)provisionrow["Treasury_payment_Date"]) != Constants.MinDBTimeStamp) 
				dtpTreasury_Payment_Date.Value = (DateTime?)provisionrow["Treasury_payment_Date"];

			// As with the treasury date above, each date is copied only if it is not null and not
			// equal to Constants.MinDBTimeStamp. That value counts as no date, so the picker keeps
			// its default.
			if (!provisionrow.IsNull("Candidate_payment_Date")
				&& ((DateTime)provisionrow["Candidate_payment_Date"]) != Constants.MinDBTimeStamp) 
				dtpCandidate_Payment_Date.Value = (DateTime?)provisionrow["Candidate_payment_Date"];
			
			if (!provisionrow.IsNull("Reject_Date")
				&& ((DateTime)provisionrow["Reject_Date"]) != Constants.MinDBTimeStamp) 
				dtpReject_Date.Value = (DateTime?)provisionrow["Reject_Date"];

			if (!provisionrow.IsNull("Date_Return_Provision")
				&& ((DateTime)provisionrow["Date_Return_Provision"]) != Constants.MinDBTimeStamp) 
				dtpDate_Return_Provision.Value = (DateTime?)provisionrow["Date_Return_Provision"];
			
			if (!provisionrow.IsNull("Contract_Date")
				&& ((DateTime)provisionrow["Contract_Date"]) != Constants.MinDBTimeStamp) 
				dtpContract_Date.Value = (DateTime?)provisionrow["Contract_Date"];
			
			if (!provisionrow.IsNull("Letter_Date")
				&& ((DateTime)provisionrow["Letter_Date"]) != Constants.MinDBTimeStamp) 
				dtpLetter_Date.Value = (DateTime?)provisionrow["Letter_Date"];
			
			if (!provisionrow.IsNull("Return_Payment_Date")
				&& ((DateTime)provisionrow["Return_Payment_Date"]) != Constants.MinDBTimeStamp) 
				dtpReturn_Payment_Date.Value = (DateTime?)provisionrow["Return_Payment_Date"];
		}
		
		/// <summary>
		/// Сохраняет введенные данные в строке
		/// </summary>
		private void SaveValues() 
		{
			// Without a candidate the row is left untouched. buttonOK_Click checks the Tag first,
			// so from the OK path this return is not reached.
			if (lCandidateName.Tag == null)
				return;
			
			provisionrow["Candidate_Id"] = lCandidateName.Tag;
			provisionrow["Candidate_Name"] = lCandidateName.Text;
			provisionrow["Treasury_payment_N"] = tbTreasury_Payment_N.Text;
			// A null picker value is saved as DBNull.Value. An empty date therefore goes back as a
			// database null, not as Constants.MinDBTimeStamp.
			if (dtpTreasury_Payment_Date.Value == null)
				provisionrow["Treasury_payment_Date"] = DBNull.Value;
			else
				provisionrow["Treasury_payment_Date"] = dtpTreasury_Payment_Date.Value;
			// The stored value is the decimal field kept current by the KeyUp and Leave handlers,
			// not the text box text.
			provisionrow["Treasury_payment_Sum"] = treasury_payment_Sum;
			provisionrow["Candidate_payment_N"] = tbCandidate_Payment_N.Text;
			if (dtpCandidate_Payment_Date.Value == null)
				provisionrow["Candidate_payment_Date"] = DBNull.Value;
			else
				provisionrow["Candidate_payment_Date"] = dtpCandidate_Payment_Date.Value;
			provisionrow["Candidate_payment_Sum"] = candidate_payment_sum;
			if (dtpReject_Date.Value == null)
				provisionrow["Reject_Date"] = DBNull.Value;
			else
				provisionrow["Reject_Date"] = dtpReject_Date.Value;
			provisionrow["Candidate_Category"] = tbCandidate_Category.Text;
			if (dtpDate_Return_Provision.Value == null)
				provisionrow["Date_Return_Provision"] = DBNull.Value;
			else
				provisionrow["Date_Return_Provision"] = dtpDate_Return_Provision.Value;
			if (dtpContract_Date.Value == null)
				provisionrow["Contract_Date"] = DBNull.Value;
			else
				provisionrow["Contract_Date"] = dtpContract_Date.Value;
			if (dtpLetter_Date.Value == null)
				provisionrow["Letter_Date"] = DBNull.Value;
			else
				provisionrow["Letter_Date"] = dtpLetter_Date.Value;
			provisionrow["Return_Payment_N"] = tbReturn_Payment_N.Text;
			if (dtpReturn_Payment_Date.Value == null)
				provisionrow["Return_Payment_Date"] = DBNull.Value;
			else
				provisionrow["Return_Payment_Date"] = dtpReturn_Payment_Date.Value;

		}
		
		/// <summary>
		/// This handler is empty. The form is kept open by buttonOK_Click setting DialogResult to
		/// None, not by this handler.
		/// </summary>
		private void CompProvisionEdit_Closing(object sender, System.ComponentModel.CancelEventArgs e) 
		{

		}
		
		/// <summary>
		/// This keeps the field in step while the user types. Empty text gives 0, and text that
		/// fails to parse leaves the last good value in place. For example, with a comma as the
		/// culture's decimal separator, typing "12,5" sets the field to 12.5, and a lone ","
		/// changes nothing.
		/// </summary>
		private void tbTreasury_Payment_Sum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) 
		{
			if (tbTreasury_Payment_Sum.Text.Equals(string.Empty)) {
				treasury_payment_Sum = 0;
				return;
			}
			decimal sum;
			if (decimal.TryParse(tbTreasury_Payment_Sum.Text, out sum))
				treasury_payment_Sum = sum;
		}
		
		private void tbTreasury_Payment_Sum_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{
			char c = e.KeyChar;
			// Only digits, the comma and control characters such as Backspace get through, so a
			// minus sign or a period cannot be typed.
			if (!char.IsDigit(c) && c != ',' && !char.IsControl(c)) {
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// The final text is parsed once more and then replaced with the currency-formatted field.
		/// Text that does not parse falls back to the last valid amount.
		/// </summary>
		private void tbTreasury_Payment_Sum_Leave(object sender, System.EventArgs e) 
		{
			decimal sum;
			if (tbTreasury_Payment_Sum.Text.Equals(string.Empty))
				treasury_payment_Sum = 0;
			else if (decimal.TryParse(tbTreasury_Payment_Sum.Text, out sum))
				treasury_payment_Sum = sum;
			tbTreasury_Payment_Sum.Text = treasury_payment_Sum.ToString("C");
		}
		
		private void tbTreasury_Payment_Sum_Enter(object sender, System.EventArgs e) 
		{
			// Plain ToString() shows the raw number for editing. The currency string, with its
			// symbol, would not get through decimal.TryParse's default number style if the user
			// left it unchanged.
			tbTreasury_Payment_Sum.Text = treasury_payment_Sum.ToString();
		}

		private void tbCandidate_Payment_Sum_Enter(object sender, System.EventArgs e) 
		{
			// This does the same as the treasury Enter handler, for the candidate amount.
			tbCandidate_Payment_Sum.Text = candidate_payment_sum.ToString();
		}
		
		private void tbCandidate_Payment_Sum_Leave(object sender, System.EventArgs e) {
			// This mirrors the treasury Leave handler: empty text gives 0, an unparsable entry
			// keeps the previous amount, and the result is then shown as currency.
			decimal sum;
			if (tbCandidate_Payment_Sum.Text.Equals(string.Empty))
				candidate_payment_sum = 0;
			else if (decimal.TryParse(tbCandidate_Payment_Sum.Text, out sum))
				candidate_payment_sum = sum;
			tbCandidate_Payment_Sum.Text = candidate_payment_sum.ToString("C");    
		}
		
		private void tbCandidate_Payment_Sum_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{
			char c = e.KeyChar;
			// This uses the same keystroke filter as the treasury sum box.
			if (!char.IsDigit(c) && c != ',' && !char.IsControl(c))
				e.Handled = true;        
		}
		
		private void tbCandidate_Payment_Sum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) 
		{
			// This mirrors the treasury KeyUp handler and updates candidate_payment_sum on each
			// key release.
			decimal sum;
			if (tbCandidate_Payment_Sum.Text.Equals(string.Empty))
				candidate_payment_sum = 0;
			else if (decimal.TryParse(tbCandidate_Payment_Sum.Text, out sum))
				candidate_payment_sum = sum;
		}
		
		/// <summary>
		/// Вызов окна для выбора участника
		/// </summary>
		private void bSelectCandidate_Click(object sender, System.EventArgs e) {
			// The using block disposes the picker dialog once it has been closed.
			using (CandidatesDirForm form = new CandidatesDirForm()) {
				form.SelectMode = true;
                form.Text = "Реестр соискателей. Выберите соискателя:";
				// The label changes only on OK with a non-null selection, so cancelling leaves the
				// earlier candidate and its Tag as they were.
				if (form.ShowDialog() == DialogResult.OK && form.SelectedCandidate != null) {
					lCandidateName.Tag = form.SelectedCandidate.Candidate_Id;
					lCandidateName.Text = form.SelectedCandidate.Candidate_Name;
				} 
			} 
		}
		
		/// <summary>
		/// Закрытие формы по кнопке OK
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e) {
			if (lCandidateName.Tag == null) {
				MessageBox.Show(this, "Не выбран участник!", "Сохранение обеспечения",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// buttonOK has DialogResult.OK, which would close the form. Resetting it to None
				// keeps the dialog open so the user can choose a candidate.
				DialogResult = DialogResult.None;
				return;
			}
			else
				SaveValues();
		}
	}
}
