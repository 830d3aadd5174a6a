/*
 * A modal dialog that shows a competition, a candidate and optionally an offer as read-only text,
 * then asks for either a rating or a yes/no vote, plus an optional comment. The constructor picks
 * the mode, the title and which rows are visible. Load copies the values from the data rows into
 * the text boxes and resets the choice to index 0. The OK handler validates the choice and closes
 * with DialogResult.OK only when it passes, after which the caller reads Rezult, Comment and
 * AllPosition.
 */
using System.Windows.Forms;
using static Velvotra.DataSets.CompetitionsDS;

namespace Velvotra.Common
{
    public class SignWorkDocRG : Form
    {
        private System.Windows.Forms.TextBox tbComp_Id;
        private System.Windows.Forms.TextBox tbComp_Name;
        private System.Windows.Forms.Button bOk;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.TextBox tbCandidate_Name;
        private System.Windows.Forms.Label lComp_Id;
        private System.Windows.Forms.Label lComp_Name;
        private System.Windows.Forms.Label lComment;
        private System.Windows.Forms.Label lCandidate_Name;
        private System.Windows.Forms.TextBox tbOffer;
        private System.Windows.Forms.Label lOffer;

        /// <summary>
        /// Dereferenced in Load whenever the form is not in design mode, so at runtime it must be
        /// non-null and must have a CompetitionRow.
        /// </summary>
        private CandidateToCompAccessRow compaccess;
        /// <summary>
        /// A null row means the dialog concerns an application rather than an offer. The offer
        /// label and box are then hidden and never filled.
        /// </summary>
        OfferRow Offer_Row;
        private System.Windows.Forms.ComboBox cbRezult;
        private System.Windows.Forms.Label lRezult;
        private System.Windows.Forms.TextBox tbComment;
        private System.Windows.Forms.CheckBox cbAllPosition;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// YesNo switches from rating to voting. CommentVisible controls the comment box, and with
        /// it whether bOk_Click demands a comment for a negative choice.
        /// </summary>
        public SignWorkDocRG(CandidateToCompAccessRow compaccess, OfferRow Offer_Row, bool YesNo, bool CommentVisible)
        {
            InitializeComponent();
            this.compaccess = compaccess;
            this.Offer_Row = Offer_Row;
            // The title set here can be overwritten by the YesNo branch below, which runs later.
            // So in vote mode the vote title always wins over the offer title.
            if (Offer_Row == null )
            {
                lOffer.Visible = tbOffer.Visible = false;
            }
            else
                this.Text = "Подпись предложения на участие в торгах";

            if (YesNo)
            {
                // The designer's rating items are replaced, so indexes shift meaning. The checks
                // in bOk_Click rely on index 0 being "not set".
                cbRezult.Items.Clear();
                cbRezult.Items.AddRange(new object[] { "Неопределен", "Да", "Нет" });
                lRezult.Text = "Голос";
                if (Offer_Row != null)
                {
                    this.Text = "Голосование по предложению на участие в торгах";
                }
                else
                {
                    this.Text = "Голосование по заявке на участие в торгах";
                }
            }
            

            // bOk_Click tests tbComment.Visible, so passing false here also removes the rule that
            // a negative choice needs a comment.
            lComment.Visible = tbComment.Visible = CommentVisible;

        }

        /// <summary>
        /// Rating mode with the comment box shown.
        /// </summary>
        public SignWorkDocRG(CandidateToCompAccessRow compaccess, OfferRow Offer_Row) : this(compaccess, Offer_Row, false, true)
        {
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lComp_Id = new System.Windows.Forms.Label();
            this.tbComp_Id = new System.Windows.Forms.TextBox();
            this.tbComp_Name = new System.Windows.Forms.TextBox();
            this.lComp_Name = new System.Windows.Forms.Label();
            this.tbComment = new System.Windows.Forms.TextBox();
            this.lComment = new System.Windows.Forms.Label();
            this.bOk = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.tbCandidate_Name = new System.Windows.Forms.TextBox();
            this.lCandidate_Name = new System.Windows.Forms.Label();
            this.tbOffer = new System.Windows.Forms.TextBox();
            this.lOffer = new System.Windows.Forms.Label();
            this.cbRezult = new System.Windows.Forms.ComboBox();
            this.lRezult = new System.Windows.Forms.Label();
            this.cbAllPosition = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lComp_Id
            // 
            this.lComp_Id.Location = new System.Drawing.Point(8, 8);
            this.lComp_Id.Name = "lComp_Id";
            this.lComp_Id.Size = new System.Drawing.Size(104, 23);
            this.lComp_Id.TabIndex = 0;
            this.lComp_Id.Text = "Торги  №";
            this.lComp_Id.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbComp_Id
            // 
            this.tbComp_Id.Location = new System.Drawing.Point(120, 8);
            this.tbComp_Id.Name = "tbComp_Id";
            this.tbComp_Id.ReadOnly = true;
            this.tbComp_Id.TabIndex = 1;
            this.tbComp_Id.Text = "textBox1";
            // 
            // tbComp_Name
            // 
            this.tbComp_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.tbComp_Name.Location = new System.Drawing.Point(120, 32);
            this.tbComp_Name.Name = "tbComp_Name";
            this.tbComp_Name.ReadOnly = true;
            this.tbComp_Name.Size = new System.Drawing.Size(304, 20);
            this.tbComp_Name.TabIndex = 3;
            this.tbComp_Name.Text = "textBox2";
            // 
            // lComp_Name
            // 
            this.lComp_Name.Location = new System.Drawing.Point(8, 32);
            this.lComp_Name.Name = "lComp_Name";
            this.lComp_Name.Size = new System.Drawing.Size(104, 23);
            this.lComp_Name.TabIndex = 2;
            this.lComp_Name.Text = "Наименование";
            this.lComp_Name.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbComment
            // 
            this.tbComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.tbComment.Location = new System.Drawing.Point(120, 144);
            this.tbComment.Multiline = true;
            this.tbComment.Name = "tbComment";
            this.tbComment.Size = new System.Drawing.Size(304, 88);
            this.tbComment.TabIndex = 5;
            this.tbComment.Text = "";
            // 
            // lComment
            // 
            this.lComment.Location = new System.Drawing.Point(8, 152);
            this.lComment.Name = "lComment";
            this.lComment.Size = new System.Drawing.Size(104, 23);
            this.lComment.TabIndex = 4;
            this.lComment.Text = "Коменнтарий";
            this.lComment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bOk
            // 
            this.bOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOk.Location = new System.Drawing.Point(232, 240);
            this.bOk.Name = "bOk";
            this.bOk.TabIndex = 6;
            this.bOk.Text = "Ок";
            this.bOk.Click += new System.EventHandler(this.bOk_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(328, 240);
            this.bCancel.Name = "bCancel";
            this.bCancel.TabIndex = 7;
            this.bCancel.Text = "Отмена";
            // 
            // tbCandidate_Name
            // 
            this.tbCandidate_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.tbCandidate_Name.Location = new System.Drawing.Point(120, 56);
            this.tbCandidate_Name.Name = "tbCandidate_Name";
            this.tbCandidate_Name.ReadOnly = true;
            this.tbCandidate_Name.Size = new System.Drawing.Size(304, 20);
            this.tbCandidate_Name.TabIndex = 9;
            this.tbCandidate_Name.Text = "textBox2";
            // 
            // lCandidate_Name
            // 
            this.lCandidate_Name.Location = new System.Drawing.Point(8, 56);
            this.lCandidate_Name.Name = "lCandidate_Name";
            this.lCandidate_Name.Size = new System.Drawing.Size(104, 23);
            this.lCandidate_Name.TabIndex = 8;
            this.lCandidate_Name.Text = "Соискатель";
            this.lCandidate_Name.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbOffer
            // 
            this.tbOffer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.tbOffer.Location = new System.Drawing.Point(120, 80);
            this.tbOffer.Name = "tbOffer";
            this.tbOffer.ReadOnly = true;
            this.tbOffer.Size = new System.Drawing.Size(304, 20);
            this.tbOffer.TabIndex = 11;
            this.tbOffer.Text = "textBox2";
            // 
            // lOffer
            // 
            this.lOffer.Location = new System.Drawing.Point(8, 80);
            this.lOffer.Name = "lOffer";
            this.lOffer.Size = new System.Drawing.Size(104, 23);
            this.lOffer.TabIndex = 10;
            this.lOffer.Text = "Предложение";
            this.lOffer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbRezult
            // 
            this.cbRezult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRezult.Items.AddRange(new object[] {
            "Оценка не задана",
            "Соотвествует",
            "Не соотвествует",
            "Соотвествует не полностью"});
            this.cbRezult.Location = new System.Drawing.Point(120, 112);
            this.cbRezult.Name = "cbRezult";
            this.cbRezult.Size = new System.Drawing.Size(200, 21);
            this.cbRezult.TabIndex = 12;
            // 
            // lRezult
            // 
            this.lRezult.Location = new System.Drawing.Point(8, 112);
            this.lRezult.Name = "lRezult";
            this.lRezult.Size = new System.Drawing.Size(104, 23);
            this.lRezult.TabIndex = 13;
            this.lRezult.Text = "Оценка";
            this.lRezult.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbAllPosition
            // 
            this.cbAllPosition.Location = new System.Drawing.Point(8, 240);
            this.cbAllPosition.Name = "cbAllPosition";
            this.cbAllPosition.Size = new System.Drawing.Size(184, 24);
            this.cbAllPosition.TabIndex = 14;
            this.cbAllPosition.Text = "Для всех выбранных позиций";
            // 
            // SignWorkDocRG
            // 
            this.AcceptButton = this.bOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(432, 270);
            this.Controls.Add(this.cbAllPosition);
            this.Controls.Add(this.lRezult);
            this.Controls.Add(this.cbRezult);
            this.Controls.Add(this.tbOffer);
            this.Controls.Add(this.lOffer);
            this.Controls.Add(this.tbCandidate_Name);
            this.Controls.Add(this.lCandidate_Name);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.tbComment);
            this.Controls.Add(this.lComment);
            this.Controls.Add(this.tbComp_Name);
            this.Controls.Add(this.lComp_Name);
            this.Controls.Add(this.tbComp_Id);
            this.Controls.Add(this.lComp_Id);
            this.Name = "SignWorkDocRG";
            this.Text = "Подпись заявки на участие в торгах";
            this.Load += new System.EventHandler(this.SignWorkDocRG_Load);
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// The dialog never reads this checkbox itself. It only carries the user's choice out, or a
        /// preset value in, for the caller.
        /// </summary>
        public bool AllPosition
        {
            get { return cbAllPosition.Checked; }
            set { cbAllPosition.Checked = value; }
        }
        /// <summary>
        /// The raw combo index is returned. In rating mode 1 means match, 2 no match, 3 partial. In
        /// vote mode 1 is yes and 2 is no. Index 0 never leaves through OK.
        /// </summary>
        public int Rezult
        {
            get
            {
                return cbRezult.SelectedIndex; 
            }
        }

        /// <summary>
        /// Returned as typed, untrimmed. Only the OK check trims it. When the box is hidden it
        /// keeps the designer's empty text.
        /// </summary>
        public string Comment
        {
            get
            {
                return tbComment.Text;
            }
        }

        private void SignWorkDocRG_Load(object sender, System.EventArgs e)
        {
            // compaccess is null in the designer, so data binding is skipped there.
            if (!DesignMode)
            {
                tbComp_Id.Text = compaccess.Comp_Id.ToString();
                tbComp_Name.Text = compaccess.CompetitionRow.Comp_Name;
                tbCandidate_Name.Text = compaccess.Candidate_Name;
                if (Offer_Row != null)
                {
                    // Example: Offer_Id 15 on lot number 3 named "Lot" gives "15 по лоту № 3 Lot".
                    tbOffer.Text = Offer_Row.Offer_Id.ToString() + " по лоту № " + Offer_Row.LotRow.Lot_Numer + " " + Offer_Row.LotRow.Lot_Name;
                }
                // Starting at index 0 forces an explicit choice before OK is accepted.
                cbRezult.SelectedIndex = 0;
            }
        }

        private void bOk_Click(object sender, System.EventArgs e)
        {
            if (cbRezult.SelectedIndex == 0)
            {
                MessageBox.Show("Не выбрана оценка", "Ошибка");
                // bOk has no DialogResult of its own. Resetting to None keeps the dialog open
                // after the error message.
                DialogResult = DialogResult.None;
                return;
            }
            // Any choice past index 1 is negative in both modes: "Не соотвествует" and
            // "Соотвествует не полностью" for a rating, "Нет" for a vote. It needs a non-blank
            // comment, but only while the comment box is shown.
            if (cbRezult.SelectedIndex > 1 && tbComment.Visible && tbComment.Text.Trim().Length == 0)
            {
                MessageBox.Show("Нет коментария оценки", "Ошибка");
                DialogResult = DialogResult.None;
                return;

            }
            // Reached only with index 1, or with a higher index when the comment is non-blank or
            // the box is hidden.
            DialogResult = DialogResult.OK;
        }
    }
}
