/*
 * A modal editor for one provision DataRow. The constructor copies the row's columns into the
 * controls through SetValues. When OK is pressed, SaveValues writes the controls back into that
 * same row, so the caller's DataTable is changed in place. Cancel never writes anything back. The
 * two payment sums are kept in decimal fields: their text boxes show a plain number while focused
 * and a currency string otherwise, and the fields are updated on KeyUp and Leave. The participant
 * is picked from one of two directory dialogs, chosen by a parameter, and the picked id is kept in
 * the name label's Tag.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Controls;
using Velvotra.Common.WPF.Candidate;
using ITs.PrimaryForms.ControlsOperations;

namespace Velvotra.Common.Provision
{
    public class CompProvisionEdit : Form
    {
        /// <summary>
        /// Builds the controls only. No row is loaded, so every field starts blank and both sums
        /// stay at the decimal default of 0.
        /// </summary>
        public CompProvisionEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run before SetValues, because SetValues writes into controls
        /// that only exist after it.
        /// </summary>
        public CompProvisionEdit(DataRow ProvisionRow, DataTable CandidateTable)
        {
            InitializeComponent();
            provisionrow = ProvisionRow;
            candidatetable = CandidateTable;
            SetValues();
        }
        
        /// <summary>
        /// Besides the layout, this wires the sum boxes' Enter, KeyPress, KeyUp and Leave handlers.
        /// It also gives OK and Cancel their DialogResult values, which close the form after their
        /// Click handlers unless a handler resets it.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.dvCandidate = new System.Data.DataView();
            this.gbTreasuryPayment = new System.Windows.Forms.GroupBox();
            this.dtpTreasury_Payment_Date = new Velvotra.Controls.NullableDatePicker();
            this.tbTreasury_Payment_Sum = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbTreasury_Payment_N = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbCandidate_Payment_Sum = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tbCandidate_Payment_N = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.dtpCandidate_Payment_Date = new Velvotra.Controls.NullableDatePicker();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tbCandidate_Category = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tbReturn_Payment_N = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.dtpReturn_Payment_Date = new Velvotra.Controls.NullableDatePicker();
            this.tbDate_Consideration_Protocol = new System.Windows.Forms.TextBox();
            this.lCandidateName = new System.Windows.Forms.Label();
            this.bSelectCandidate = new System.Windows.Forms.Button();
            this.dtpReject_Date = new Velvotra.Controls.NullableDatePicker();
            this.dtpDate_Return_Provision = new Velvotra.Controls.NullableDatePicker();
            this.dtpContract_Date = new Velvotra.Controls.NullableDatePicker();
            this.dtpLetter_Date = new Velvotra.Controls.NullableDatePicker();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dvCandidate)).BeginInit();
            this.gbTreasuryPayment.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Участник";
            // 
            // dvCandidate
            // 
            this.dvCandidate.AllowDelete = false;
            this.dvCandidate.AllowEdit = false;
            this.dvCandidate.AllowNew = false;
            // 
            // gbTreasuryPayment
            // 
            this.gbTreasuryPayment.Controls.Add(this.dtpTreasury_Payment_Date);
            this.gbTreasuryPayment.Controls.Add(this.tbTreasury_Payment_Sum);
            this.gbTreasuryPayment.Controls.Add(this.label4);
            this.gbTreasuryPayment.Controls.Add(this.label3);
            this.gbTreasuryPayment.Controls.Add(this.tbTreasury_Payment_N);
            this.gbTreasuryPayment.Controls.Add(this.label2);
            this.gbTreasuryPayment.Location = new System.Drawing.Point(8, 48);
            this.gbTreasuryPayment.Name = "gbTreasuryPayment";
            this.gbTreasuryPayment.Size = new System.Drawing.Size(544, 56);
            this.gbTreasuryPayment.TabIndex = 1;
            this.gbTreasuryPayment.TabStop = false;
            this.gbTreasuryPayment.Text = "Платежное поручение из казначейства";
            // 
            // dtpTreasury_Payment_Date
            // 
            this.dtpTreasury_Payment_Date.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dtpTreasury_Payment_Date.Location = new System.Drawing.Point(144, 24);
            this.dtpTreasury_Payment_Date.Name = "dtpTreasury_Payment_Date";
            this.dtpTreasury_Payment_Date.Padding = new System.Windows.Forms.Padding(3);
            this.dtpTreasury_Payment_Date.ReadOnly = false;
            this.dtpTreasury_Payment_Date.Size = new System.Drawing.Size(120, 20);
            this.dtpTreasury_Payment_Date.TabIndex = 2;
            // 
            // tbTreasury_Payment_Sum
            // 
            this.tbTreasury_Payment_Sum.Location = new System.Drawing.Point(336, 24);
            this.tbTreasury_Payment_Sum.Name = "tbTreasury_Payment_Sum";
            this.tbTreasury_Payment_Sum.Size = new System.Drawing.Size(136, 20);
            this.tbTreasury_Payment_Sum.TabIndex = 3;
            this.tbTreasury_Payment_Sum.Enter += new System.EventHandler(this.tbTreasury_Payment_Sum_Enter);
            this.tbTreasury_Payment_Sum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbTreasury_Payment_Sum_KeyPress);
            this.tbTreasury_Payment_Sum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbTreasury_Payment_Sum_KeyUp);
            this.tbTreasury_Payment_Sum.Leave += new System.EventHandler(this.tbTreasury_Payment_Sum_Leave);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(280, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 23);
            this.label4.TabIndex = 4;
            this.label4.Text = "Сумма";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(104, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(32, 24);
            this.label3.TabIndex = 2;
            this.label3.Text = "Дата";
            // 
            // tbTreasury_Payment_N
            // 
            this.tbTreasury_Payment_N.Location = new System.Drawing.Point(32, 24);
            this.tbTreasury_Payment_N.Name = "tbTreasury_Payment_N";
            this.tbTreasury_Payment_N.Size = new System.Drawing.Size(56, 20);
            this.tbTreasury_Payment_N.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "№";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbCandidate_Payment_Sum);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.tbCandidate_Payment_N);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.dtpCandidate_Payment_Date);
            this.groupBox1.Location = new System.Drawing.Point(8, 112);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(544, 56);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Платежное поручение из заявки";
            // 
            // tbCandidate_Payment_Sum
            // 
            this.tbCandidate_Payment_Sum.Location = new System.Drawing.Point(336, 24);
            this.tbCandidate_Payment_Sum.Name = "tbCandidate_Payment_Sum";
            this.tbCandidate_Payment_Sum.Size = new System.Drawing.Size(136, 20);
            this.tbCandidate_Payment_Sum.TabIndex = 3;
            this.tbCandidate_Payment_Sum.Enter += new System.EventHandler(this.tbCandidate_Payment_Sum_Enter);
            this.tbCandidate_Payment_Sum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbCandidate_Payment_Sum_KeyPress);
            this.tbCandidate_Payment_Sum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbCandidate_Payment_Sum_KeyUp);
            this.tbCandidate_Payment_Sum.Leave += new System.EventHandler(this.tbCandidate_Payment_Sum_Leave);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(280, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 23);
            this.label5.TabIndex = 4;
            this.label5.Text = "Сумма";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(104, 24);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 24);
            this.label6.TabIndex = 2;
            this.label6.Text = "Дата";
            // 
            // tbCandidate_Payment_N
            // 
            this.tbCandidate_Payment_N.Location = new System.Drawing.Point(32, 24);
            this.tbCandidate_Payment_N.Name = "tbCandidate_Payment_N";
            this.tbCandidate_Payment_N.Size = new System.Drawing.Size(56, 20);
            this.tbCandidate_Payment_N.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(24, 16);
            this.label7.TabIndex = 0;
            this.label7.Text = "№";
            // 
            // dtpCandidate_Payment_Date
            // 
            this.dtpCandidate_Payment_Date.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dtpCandidate_Payment_Date.Location = new System.Drawing.Point(144, 24);
            this.dtpCandidate_Payment_Date.Name = "dtpCandidate_Payment_Date";
            this.dtpCandidate_Payment_Date.Padding = new System.Windows.Forms.Padding(3);
            this.dtpCandidate_Payment_Date.ReadOnly = false;
            this.dtpCandidate_Payment_Date.Size = new System.Drawing.Size(120, 20);
            this.dtpCandidate_Payment_Date.TabIndex = 2;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 184);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(120, 23);
            this.label8.TabIndex = 3;
            this.label8.Text = "Дата отзыва заявки";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 219);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(120, 20);
            this.label9.TabIndex = 5;
            this.label9.Text = "Дата протокола";
            // 
            // tbCandidate_Category
            // 
            this.tbCandidate_Category.Location = new System.Drawing.Point(416, 184);
            this.tbCandidate_Category.Name = "tbCandidate_Category";
            this.tbCandidate_Category.ReadOnly = true;
            this.tbCandidate_Category.Size = new System.Drawing.Size(120, 20);
            this.tbCandidate_Category.TabIndex = 6;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(288, 184);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(120, 20);
            this.label10.TabIndex = 7;
            this.label10.Text = "Категория участника";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 256);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(128, 32);
            this.label12.TabIndex = 12;
            this.label12.Text = "Контрольная дата возврата обеспечения ";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 304);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(128, 32);
            this.label13.TabIndex = 13;
            this.label13.Text = "Дата заключения контракта";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(296, 304);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(112, 32);
            this.label14.TabIndex = 15;
            this.label14.Text = "Дата отправки письма";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.tbReturn_Payment_N);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.dtpReturn_Payment_Date);
            this.groupBox2.Location = new System.Drawing.Point(8, 336);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(528, 48);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Возврат суммы поставщику";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(288, 16);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(72, 20);
            this.label16.TabIndex = 2;
            this.label16.Text = "Дата";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbReturn_Payment_N
            // 
            this.tbReturn_Payment_N.Location = new System.Drawing.Point(112, 20);
            this.tbReturn_Payment_N.Name = "tbReturn_Payment_N";
            this.tbReturn_Payment_N.Size = new System.Drawing.Size(100, 20);
            this.tbReturn_Payment_N.TabIndex = 1;
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(32, 16);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(80, 20);
            this.label15.TabIndex = 0;
            this.label15.Text = "№ поручения ";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtpReturn_Payment_Date
            // 
            this.dtpReturn_Payment_Date.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dtpReturn_Payment_Date.Location = new System.Drawing.Point(376, 16);
            this.dtpReturn_Payment_Date.Name = "dtpReturn_Payment_Date";
            this.dtpReturn_Payment_Date.Padding = new System.Windows.Forms.Padding(3);
            this.dtpReturn_Payment_Date.ReadOnly = false;
            this.dtpReturn_Payment_Date.Size = new System.Drawing.Size(120, 20);
            this.dtpReturn_Payment_Date.TabIndex = 2;
            // 
            // tbDate_Consideration_Protocol
            // 
            this.tbDate_Consideration_Protocol.Location = new System.Drawing.Point(134, 220);
            this.tbDate_Consideration_Protocol.Name = "tbDate_Consideration_Protocol";
            this.tbDate_Consideration_Protocol.ReadOnly = true;
            this.tbDate_Consideration_Protocol.Size = new System.Drawing.Size(120, 20);
            this.tbDate_Consideration_Protocol.TabIndex = 5;
            // 
            // lCandidateName
            // 
            this.lCandidateName.Location = new System.Drawing.Point(112, 16);
            this.lCandidateName.Name = "lCandidateName";
            this.lCandidateName.Size = new System.Drawing.Size(312, 23);
            this.lCandidateName.TabIndex = 32;
            // 
            // bSelectCandidate
            // 
            this.bSelectCandidate.Location = new System.Drawing.Point(448, 16);
            this.bSelectCandidate.Name = "bSelectCandidate";
            this.bSelectCandidate.Size = new System.Drawing.Size(75, 23);
            this.bSelectCandidate.TabIndex = 0;
            this.bSelectCandidate.Text = "...";
            this.bSelectCandidate.Click += new System.EventHandler(this.bSelectCandidate_Click);
            // 
            // dtpReject_Date
            // 
            this.dtpReject_Date.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dtpReject_Date.Location = new System.Drawing.Point(136, 184);
            this.dtpReject_Date.Name = "dtpReject_Date";
            this.dtpReject_Date.Padding = new System.Windows.Forms.Padding(3);
            this.dtpReject_Date.ReadOnly = false;
            this.dtpReject_Date.Size = new System.Drawing.Size(120, 20);
            this.dtpReject_Date.TabIndex = 3;
            // 
            // dtpDate_Return_Provision
            // 
            this.dtpDate_Return_Provision.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dtpDate_Return_Provision.Location = new System.Drawing.Point(136, 256);
            this.dtpDate_Return_Provision.Name = "dtpDate_Return_Provision";
            this.dtpDate_Return_Provision.Padding = new System.Windows.Forms.Padding(3);
            this.dtpDate_Return_Provision.ReadOnly = false;
            this.dtpDate_Return_Provision.Size = new System.Drawing.Size(120, 20);
            this.dtpDate_Return_Provision.TabIndex = 7;
            // 
            // dtpContract_Date
            // 
            this.dtpContract_Date.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dtpContract_Date.Location = new System.Drawing.Point(136, 304);
            this.dtpContract_Date.Name = "dtpContract_Date";
            this.dtpContract_Date.Padding = new System.Windows.Forms.Padding(3);
            this.dtpContract_Date.ReadOnly = false;
            this.dtpContract_Date.Size = new System.Drawing.Size(120, 20);
            this.dtpContract_Date.TabIndex = 8;
            // 
            // dtpLetter_Date
            // 
            this.dtpLetter_Date.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dtpLetter_Date.Location = new System.Drawing.Point(416, 304);
            this.dtpLetter_Date.Name = "dtpLetter_Date";
            this.dtpLetter_Date.Padding = new System.Windows.Forms.Padding(3);
            this.dtpLetter_Date.ReadOnly = false;
            this.dtpLetter_Date.Size = new System.Drawing.Size(120, 20);
            this.dtpLetter_Date.TabIndex = 9;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(396, 393);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 11;
            this.buttonOK.Text = "Принять";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(477, 393);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 12;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // CompProvisionEdit
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(560, 428);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.bSelectCandidate);
            this.Controls.Add(this.lCandidateName);
            this.Controls.Add(this.tbDate_Consideration_Protocol);
            this.Controls.Add(this.tbCandidate_Category);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.gbTreasuryPayment);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.dtpReject_Date);
            this.Controls.Add(this.dtpDate_Return_Provision);
            this.Controls.Add(this.dtpContract_Date);
            this.Controls.Add(this.dtpLetter_Date);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CompProvisionEdit";
            this.Text = "Обеспечение заявки";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CompProvisionEdit_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.dvCandidate)).EndInit();
            this.gbTreasuryPayment.ResumeLayout(false);
            this.gbTreasuryPayment.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // InitializeComponent never assigns components, so it stays null and this branch
                // is skipped.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        // Установка значений
        private void SetValues()
        {
            // With no row, the controls keep their designer defaults.
            if (provisionrow == null) return;

            // The label's Tag is set only when the row already has a participant. Otherwise it
            // stays null, and buttonOK_Click refuses to save until one is selected.
            if (provisionrow["Candidate_Id"] != null && provisionrow["Candidate_Id"] != System.DBNull.Value)
            {
                lCandidateName.Tag = provisionrow["Candidate_Id"];
                lCandidateName.Text = provisionrow["Candidate_Name"].ToString();
            }
            // The sums are cached as decimals because the text boxes below hold currency-formatted
            // text, which is not parsed back. For example, 1500 formatted with "C" under en-US
            // reads "$1,500.00". A null column becomes 0.
            if (!provisionrow.IsNull("Treasury_payment_Sum")) treasury_payment_Sum = (decimal)provisionrow["Treasury_payment_Sum"];
            else treasury_payment_Sum = 0;
            if (!provisionrow.IsNull("Candidate_payment_Sum")) candidate_payment_sum = (decimal)provisionrow["Candidate_payment_Sum"];
            else candidate_payment_sum = 0;

            tbTreasury_Payment_N.Text = provisionrow["Treasury_payment_N"].ToString();
            tbTreasury_Payment_Sum.Text = treasury_payment_Sum.ToString("C");
            tbCandidate_Payment_N.Text = provisionrow["Candidate_payment_N"].ToString();
            tbCandidate_Payment_Sum.Text = candidate_payment_sum.ToString("C");
            tbCandidate_Category.Text = provisionrow["Candidate_Category"].ToString();
            tbReturn_Payment_N.Text = provisionrow["Return_Payment_N"].ToString();


            // A date column counts as empty when it is null or equals Constants.MinDBTimeStamp;
            // the picker is then left blank. SaveValues writes a blank picker as DBNull, so a row
            // loaded with MinDBTimeStamp comes back as DBNull after OK.
            if (!provisionrow.IsNull("Treasury_payment_Date") && (DateTime)provisionrow["Treasury_payment_Date"] != Constants.MinDBTimeStamp)
                dtpTreasury_Payment_Date.Value = (DateTime)provisionrow["Treasury_payment_Date"];

            if (!provisionrow.IsNull("Candidate_payment_Date") && (DateTime)provisionrow["Candidate_payment_Date"] != Constants.MinDBTimeStamp)
                dtpCandidate_Payment_Date.Value = (DateTime)provisionrow["Candidate_payment_Date"];

            if (!provisionrow.IsNull("Reject_Date") && (DateTime)provisionrow["Reject_Date"] != Constants.MinDBTimeStamp)
                dtpReject_Date.Value = (DateTime)provisionrow["Reject_Date"];

            if (!provisionrow.IsNull("Date_Return_Provision") && (DateTime)provisionrow["Date_Return_Provision"] != Constants.MinDBTimeStamp)
                dtpDate_Return_Provision.Value = (DateTime)provisionrow["Date_Return_Provision"];

            if (!provisionrow.IsNull("Contract_Date") && (DateTime)provisionrow["Contract_Date"] != Constants.MinDBTimeStamp)
                dtpContract_Date.Value = (DateTime)provisionrow["Contract_Date"];

            if (!provisionrow.IsNull("Letter_Date") && (DateTime)provisionrow["Letter_Date"] != Constants.MinDBTimeStamp)
                dtpLetter_Date.Value = (DateTime)provisionrow["Letter_Date"];

            if (!provisionrow.IsNull("Return_Payment_Date") && (DateTime)provisionrow["Return_Payment_Date"] != Constants.MinDBTimeStamp)
                dtpReturn_Payment_Date.Value = (DateTime)provisionrow["Return_Payment_Date"];
        }

        // Сохранение значений
        private void SaveValues()
        {
            // buttonOK_Click already checks the Tag before calling this, so the guard only matters
            // for other callers.
            if (lCandidateName.Tag == null) return;
            provisionrow["Candidate_Id"] = lCandidateName.Tag;
            provisionrow["Candidate_Name"] = lCandidateName.Text;
           
            provisionrow["Treasury_payment_N"] = tbTreasury_Payment_N.Text;
            // A picker with no value stores DBNull in the row rather than a sentinel date. The
            // same pattern is used for every date below.
            if (dtpTreasury_Payment_Date.Value == null)
                provisionrow["Treasury_payment_Date"] = DBNull.Value;
            else
                provisionrow["Treasury_payment_Date"] = dtpTreasury_Payment_Date.Value;
            // The sum is taken from the field, not the text box. It holds the value parsed at the
            // last KeyUp or Leave.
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

            // The category box is read-only, so this writes back the value SetValues loaded.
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
        /// The body is empty, so closing is never cancelled here. Whether the row changed depends
        /// only on whether OK ran SaveValues.
        /// </summary>
        private void CompProvisionEdit_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the field in step while typing. Empty text becomes 0. Text that TryParse rejects
        /// leaves the previous value, so for "12" followed by an unparsable edit the field stays
        /// 12.
        /// </summary>
        private void tbTreasury_Payment_Sum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            decimal value;
            if (tbTreasury_Payment_Sum.Text.Equals(string.Empty))
                treasury_payment_Sum = 0;
            else if (Decimal.TryParse(tbTreasury_Payment_Sum.Text, out value))
                treasury_payment_Sum = value;
        }

        /// <summary>
        /// Blocks every typed character except digits, commas and control keys such as Backspace.
        /// Pasted text does not go through KeyPress, which is why the KeyUp and Leave handlers
        /// still rely on TryParse. Whether the comma is read as a decimal separator depends on the
        /// current culture.
        /// </summary>
        private void tbTreasury_Payment_Sum_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            char k = e.KeyChar;
            if ((!Char.IsDigit(k)) && (k != ',') && (!Char.IsControl(k)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-parses using the same rules as KeyUp, then shows the field in currency format. Typing
        /// "1500" and tabbing away stores 1500 and displays it with the culture's currency symbol.
        /// </summary>
        private void tbTreasury_Payment_Sum_Leave(object sender, System.EventArgs e)
        {
            decimal value;
            if (tbTreasury_Payment_Sum.Text.Equals(string.Empty))
                treasury_payment_Sum = 0;
            else if (Decimal.TryParse(tbTreasury_Payment_Sum.Text, out value))
                treasury_payment_Sum = value;
            tbTreasury_Payment_Sum.Text = treasury_payment_Sum.ToString("C");
        }

        /// <summary>
        /// Swaps the currency text for the plain decimal, so the user edits a number that TryParse
        /// can read rather than a string carrying a symbol.
        /// </summary>
        private void tbTreasury_Payment_Sum_Enter(object sender, System.EventArgs e)
        {
            tbTreasury_Payment_Sum.Text = treasury_payment_Sum.ToString();
        }

        /// <summary>
        /// Same as the treasury Enter handler, for the participant's payment sum.
        /// </summary>
        private void tbCandidate_Payment_Sum_Enter(object sender, System.EventArgs e)
        {
            tbCandidate_Payment_Sum.Text = candidate_payment_sum.ToString();
        }

        /// <summary>
        /// Same parse-then-format step as the treasury Leave handler, stored into
        /// candidate_payment_sum.
        /// </summary>
        private void tbCandidate_Payment_Sum_Leave(object sender, System.EventArgs e)
        {
            decimal value;
            if (tbCandidate_Payment_Sum.Text.Equals(string.Empty))
                candidate_payment_sum = 0;
            else if (Decimal.TryParse(tbCandidate_Payment_Sum.Text, out value))
                candidate_payment_sum = value;
            tbCandidate_Payment_Sum.Text = candidate_payment_sum.ToString("C");
        }

        /// <summary>
        /// Same character filter as the treasury sum box.
        /// </summary>
        private void tbCandidate_Payment_Sum_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            char k = e.KeyChar;
            if ((!Char.IsDigit(k)) && (k != ',') && (!Char.IsControl(k)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same live update as the treasury KeyUp handler, feeding candidate_payment_sum.
        /// </summary>
        private void tbCandidate_Payment_Sum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            decimal value;
            if (tbCandidate_Payment_Sum.Text.Equals(string.Empty))
                candidate_payment_sum = 0;
            else if (Decimal.TryParse(tbCandidate_Payment_Sum.Text, out value))
                candidate_payment_sum = value;
        }

        /// <summary>
        /// The parameter picks the window. The WPF window's ShowDialog returns a nullable bool,
        /// hence the comparison with true, and it reads the selection by column name. The Forms
        /// dialog exposes typed properties and is disposed by the using block. In both paths,
        /// cancelling or selecting nothing leaves the current participant unchanged.
        /// </summary>
        private void bSelectCandidate_Click(object sender, System.EventArgs e)
        {
            if (Parameters.Instance["UseDevExCandidateWindows"])
            {

                var wndCandidatesDir = new Wnd_CandidatesDir();
                if (wndCandidatesDir.ShowDialog() == true && wndCandidatesDir.SelectedCandidate != null)
                {
                    // The Candidate_Id column is cast to int, so the Tag holds a boxed int from
                    // this path.
                    lCandidateName.Tag = (int)(wndCandidatesDir.SelectedCandidate)["Candidate_Id"];
                    lCandidateName.Text = (wndCandidatesDir.SelectedCandidate)["Candidate_Name"] as string;
                }
            }
            else
            {
                using (CandidatesDirForm f = new CandidatesDirForm())
                {
                    f.SelectMode = true;
                    f.Text = "Реестр соискателей. Выберите соискателя:";
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        if (f.SelectedCandidate != null)
                        {
                            lCandidateName.Tag = f.SelectedCandidate.Candidate_Id;
                            lCandidateName.Text = f.SelectedCandidate.Candidate_Name;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The button's DialogResult would close the form. Resetting it to None keeps the form
        /// open, so the user can choose a participant and press OK again.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if (lCandidateName.Tag == null)
            {
                MessageBox.Show(this, "Не выбран участник!", "Сохранение обеспечения",
                                  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                DialogResult = DialogResult.None;
                return;
            }
            // Runs only once a participant is set. After it returns, the form closes with OK and
            // the row already holds the edits.
            SaveValues();
        }

        private Label label1;
        private GroupBox gbTreasuryPayment;
        private Label label2;
        private Label label3;
        private Label label4;
        private GroupBox groupBox1;
        private TextBox tbCandidate_Payment_Sum;
        private Label label5;
        private Label label6;
        private TextBox tbCandidate_Payment_N;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label12;
        private Label label13;
        private Label label14;
        private GroupBox groupBox2;
        private Label label15;
        private TextBox tbReturn_Payment_N;
        private Label label16;

        /// <summary>
        /// These fields are the values actually saved. The sum text boxes only display them and are
        /// parsed into them by the key and focus handlers.
        /// </summary>
        Decimal treasury_payment_Sum;
        Decimal candidate_payment_sum;

        /// <summary>
        /// This is the caller's row, edited in place by SaveValues.
        /// </summary>
        DataRow provisionrow;
        DataTable candidatetable;
        DataView dvCandidate;
        
        private TextBox tbTreasury_Payment_Sum;
        private TextBox tbTreasury_Payment_N;
        private TextBox tbCandidate_Category;
        private TextBox tbDate_Consideration_Protocol;
        private Label lCandidateName;
        private Button bSelectCandidate;

        /// <summary>
        /// Each picker's Value is null when no date is set. SetValues and SaveValues map that to
        /// null, DBNull or Constants.MinDBTimeStamp in the row.
        /// </summary>
        private NullableDatePicker dtpTreasury_Payment_Date;
        private NullableDatePicker dtpCandidate_Payment_Date;
        private NullableDatePicker dtpReject_Date;
        private NullableDatePicker dtpDate_Return_Provision;
        private NullableDatePicker dtpContract_Date;
        private NullableDatePicker dtpLetter_Date;
        private NullableDatePicker dtpReturn_Payment_Date;
        private Button buttonOK;
        private Button buttonCancel;

        private System.ComponentModel.Container components = null;

    }
}
