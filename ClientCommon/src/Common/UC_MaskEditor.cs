/*
 * Edits a code string that follows a mask. The Mask is split on each character of Separates into
 * segments. A segment wrapped in braces becomes a drop-down list of its '|'-separated options; any
 * other segment becomes a text box that takes digits at '#', letters at '$' and the exact
 * character elsewhere. An empty mask gives one free-text box. Text is assembled from the controls'
 * texts joined by the separators taken from the mask, and setting Text splits it back across the
 * controls. Setting Mask rebuilds the controls but setting Separates does not, so Separates must
 * be set before Mask.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Velvotra;

namespace Velvotra.Common
{
    /// <summary>
    /// Контрол для работы с описанием меток
    /// </summary>
    public class UC_MaskEditor : System.Windows.Forms.UserControl
    {
        #region Events

        /// <summary>
        /// Raised by the create button. The editor itself does nothing else when it is clicked.
        /// </summary>
        public event EventHandler Create;

        #endregion

        #region Consts

        /// <summary>
        /// A text box for one mask segment. Mask holds that segment's pattern. PrevTextbox and
        /// NextTextbox chain the segment boxes in order, skipping drop-downs, so typing can move
        /// focus from one box to the next.
        /// </summary>
        internal class MaskTextBox : TextBox
        {
            public MaskTextBox PrevTextbox;
            public MaskTextBox NextTextbox;
            public string Mask = string.Empty;
        }

        #endregion

        #region Vars

        private string _text = string.Empty;
        private string _mask = string.Empty;
        private string _separates = string.Empty;
        /// <summary>
        /// The separator characters of the current mask, in order. ToString puts _splitters[i]
        /// after the text of control i.
        /// </summary>
        private string _splitters = string.Empty;

        /// <summary>
        /// The control's size right after construction. Each rebuild restores it.
        /// </summary>
        private Size _defaultSize;

        /// <summary>
        /// Where the next generated control goes in maskPanel. Each Add method moves it right by
        /// the new control's width plus 10.
        /// </summary>
        private System.Drawing.Point current_point;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// One control per mask segment, in mask order. It stays null until the first rebuild.
        /// </summary>
        private System.Windows.Forms.Control[] ControlsCollection;

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.Button createButton;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Panel maskPanel;
        private bool _readOnly = false;

        public UC_MaskEditor()
        {
            InitializeComponent();

            this._defaultSize = this.Size;
        }


        #region properties

        /// <summary>
        /// Маска для текста
        /// </summary>
        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value;

                ReloadControls();
            }
        }

        /// <summary>
        /// Символ используемый как разделитель
        /// </summary>
        public string Separates
        {
            get { return _separates; }
            set
            {
                // Only stores the value. The controls keep the old split until Mask is set again
                // or the control loads.
                _separates = value;
            }
        }


        public override string Text
        {
            // Before any controls exist, this returns the last value assigned. After that, it is
            // rebuilt from the controls.
            get { return this.ToString(); }
            set
            {
                this._text = value;
                ReloadText();
            }
        }

        #endregion

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                this.clearButton.Enabled = !_readOnly;
                this.createButton.Enabled = !_readOnly;
                // Segment text boxes become read-only and drop-downs are disabled, so the layout
                // stays the same while editing is blocked.
                if (ControlsCollection != null)
                    foreach (Control control in ControlsCollection)
                    {
                        if (control is System.Windows.Forms.TextBox)
                            ((control as System.Windows.Forms.TextBox)).ReadOnly = _readOnly;
                        else if (control is System.Windows.Forms.ComboBox)
                            ((control as System.Windows.Forms.ComboBox)).Enabled = !_readOnly;
                    }
            }
        }

        /// <summary>
        /// Rebuilds the controls from the current mask and then puts any Text set earlier into
        /// them.
        /// </summary>
        private void UC_Competition_Code_Load(object sender, EventArgs e)
        {
            ReloadControls();
            ReloadText();
        }

        #region mask editor methods

        private MaskTextBox AddMaskTextBox(string code_part)
        {
            MaskTextBox mtb_current = new MaskTextBox();
            mtb_current.Location = new System.Drawing.Point(current_point.X, current_point.Y);
            // The width allows 12 pixels per mask character plus 6. For example, "###" gives a
            // 42-pixel box, and the next control starts 52 pixels further right.
            mtb_current.Size = new System.Drawing.Size(12 * (code_part.Length) + 6, 20);
            mtb_current.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            mtb_current.MaxLength = code_part.Length;
            mtb_current.TextAlign = HorizontalAlignment.Center;
            mtb_current.Text = string.Empty;
            mtb_current.Mask = code_part;
            mtb_current.KeyPress += new KeyPressEventHandler(tb_KeyPress);

            this.maskPanel.Controls.Add(mtb_current);
            current_point.X += mtb_current.Size.Width + 10;

            return mtb_current;
        }

        private System.Windows.Forms.TextBox AddTextBox()
        {
            TextBox mtb_current = new TextBox();
            mtb_current.Location = new System.Drawing.Point(current_point.X, current_point.Y);
            mtb_current.Size = new System.Drawing.Size(255, 20);
            mtb_current.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            mtb_current.TextAlign = HorizontalAlignment.Center;
            mtb_current.Text = string.Empty;
            mtb_current.BackColor = System.Drawing.SystemColors.Window;
            mtb_current.ReadOnly = this._readOnly;
            this.maskPanel.Controls.Add(mtb_current);
            current_point.X += mtb_current.Size.Width + 10;

            return mtb_current;
        }

        private System.Windows.Forms.ComboBox AddComboBox(string code_part)
        {
            ComboBox cb_current = new ComboBox();
            cb_current.Location = new System.Drawing.Point(current_point.X, current_point.Y);
            // For example, "{AB|CDE}" loses its braces and becomes the options AB and CDE. The
            // longest option has 3 characters, so the width is 12*3+25 = 61.
            code_part = code_part.Replace("{", string.Empty);
            code_part = code_part.Replace("}", string.Empty);
            string[] items = code_part.Split('|');
            cb_current.Items.AddRange(items);
            int max_length = 0;
            foreach (string s in items)
                if (s.Length > max_length) max_length = s.Length;
            // DropDownList allows only the listed options.
            cb_current.DropDownStyle = ComboBoxStyle.DropDownList;
            cb_current.Size = new System.Drawing.Size(12 * (max_length) + 25, 20);
            cb_current.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            cb_current.BackColor = System.Drawing.SystemColors.Window;
            cb_current.MaxLength = max_length;
            cb_current.Enabled = !_readOnly;
            this.maskPanel.Controls.Add(cb_current);
            current_point.X += cb_current.Size.Width + 10;

            return cb_current;
        }

        /// <summary>
        /// Decides whether a typed character may go into a segment box. A full box returns true,
        /// which leaves the box's MaxLength to block the extra character. Backspace (char 8) is
        /// always allowed. Otherwise the mask character at the caret decides: '#' needs a digit and
        /// '$' a letter. Any other mask character must equal the typed one, compared at the
        /// position given by the current text length. For example, with mask "##A" and text "12",
        /// typing 'A' matches mask[2].
        /// </summary>
        private bool MaskCheck(MaskTextBox mask, char chr)
        {
            string s = mask.Text;
            int position = s.Length;
            if (mask.Mask.Length == s.Length) return true;
            if (chr == (char)8) return true;
            switch (mask.Mask[mask.SelectionStart])
            {
                case '#':
                    if (!char.IsNumber(chr)) return false;
                    break;
                case '$':
                    if (!char.IsLetter(chr)) return false;
                    break;
                default:
                    if (mask.Mask[position] != chr) return false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Joins each control's text with the separator that followed its segment. The last control
        /// has no separator after it. For example, the texts "12" and "AB" with the splitters "-"
        /// give "12-AB".
        /// </summary>
        public override string ToString()
        {
            if (ControlsCollection == null) return _text;
            StringBuilder ret_val = new StringBuilder();
            for (int i = 0; i < ControlsCollection.Length; i++)
            {
                ret_val.Append(ControlsCollection[i].Text);
                if (i < _splitters.Length)
                    ret_val.Append(_splitters[i]);
            }
            return ret_val.ToString();
        }

        private void ReloadText()
        {
            if (ControlsCollection == null) return;
            if (_mask == string.Empty)
            {
                ControlsCollection[0].Text = _text;
                return;
            }
            // Extra pieces beyond the number of controls are ignored. If there are fewer pieces,
            // the remaining controls keep their current text.
            string[] s = _text.Split(_separates.ToCharArray());
            for (int i = 0; i < s.Length; i++)
            {
                if (i >= ControlsCollection.Length) return;
                ControlsCollection[i].Text = s[i];
            }
        }

        private void ReloadControls()
        {
            if (ControlsCollection != null)
            {
                foreach (Control cnt in ControlsCollection)
                    this.maskPanel.Controls.Remove(cnt);
                Array.Clear(ControlsCollection, 0, ControlsCollection.Length);
                this.Size = _defaultSize;
            }

            // Splitting an empty mask gives one empty segment. The array therefore has exactly one
            // slot, which the else branch fills with a free-text box.
            string[] mask = this._mask.Split(_separates.ToCharArray());
            ControlsCollection = new Control[mask.Length];
            current_point = new Point(0, 3);

            MaskTextBox prev_mtb = null;
            if (_mask != string.Empty)
            {
                MaskTextBox current_mtb;
                for (int i = 0; i < mask.Length; i++)
                {
                    if (mask[i].StartsWith("{") && mask[i].EndsWith("}"))
                        ControlsCollection[i] = AddComboBox(mask[i]);
                    else
                    {
                        current_mtb = AddMaskTextBox(mask[i]);
                        if (prev_mtb != null)
                            prev_mtb.NextTextbox = current_mtb;
                        current_mtb.PrevTextbox = prev_mtb;
                        prev_mtb = current_mtb;
                        ControlsCollection[i] = current_mtb;
                    }
                }
                // Finds the separators by deleting each segment from the mask, one at a time.
                // After i deletions, segment i starts at index i, because only i separators come
                // before it. For example, "##-$$/#" becomes "-$$/#", then "-/#", then "-/".
                _splitters = _mask;
                int j = 0;
                for (int i = 0; i < mask.Length; i++)
                {

                    this._splitters = this._splitters.Remove(j++, mask[i].Length);
                }
            }
            else
            {
                ControlsCollection[0] = AddTextBox();
            }
        }

        private void tb_KeyPress(object sender, KeyPressEventArgs e)
        {
            MaskTextBox mtb = (MaskTextBox)sender;

            // Handled is set to reject any character MaskCheck refuses. An accepted character that
            // fills the box sends focus to the next segment box. A backspace in an empty box sends
            // focus to the previous one.
            if (!(e.Handled = !MaskCheck(mtb, e.KeyChar)))
            {
                if (mtb.Text.Length + 1 == mtb.MaxLength && e.KeyChar != (char)8)
                    if (mtb.NextTextbox != null) mtb.NextTextbox.Focus();
                if (mtb.Text.Length == 0 && e.KeyChar == (char)8)
                    if (mtb.PrevTextbox != null) mtb.PrevTextbox.Focus();
            }
        }

        /// <summary>
        /// Clears every segment. Drop-downs also lose their selection.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            foreach (Control ctrl in ControlsCollection)
            {
                ctrl.Text = string.Empty;
                if (ctrl is ComboBox)
                    (ctrl as ComboBox).SelectedIndex = -1;
            }
        }

        #endregion mask editor methods

        /// <summary>
        /// Raises Create only if it has subscribers.
        /// </summary>
        private void createButton_Click(object sender, EventArgs e)
        {
            if (Create != null)
                Create(this, EventArgs.Empty);
        }

        /// <summary>
        /// Also disposes the generated segment controls held in ControlsCollection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                if (ControlsCollection != null)
                    foreach (Control control in ControlsCollection)
                    {
                        control.Dispose();
                    }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hooks the Load handler that builds the first set of segment controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UC_MaskEditor));
            this.clearButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.createButton = new System.Windows.Forms.Button();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.maskPanel = new System.Windows.Forms.Panel();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // clearButton
            // 
            this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.clearButton.ForeColor = System.Drawing.SystemColors.Control;
            this.clearButton.Image = ((System.Drawing.Image)(resources.GetObject("clearButton.Image")));
            this.clearButton.Location = new System.Drawing.Point(27, 3);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(21, 21);
            this.clearButton.TabIndex = 0;
            this.toolTip.SetToolTip(this.clearButton, "Очистить");
            this.clearButton.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // createButton
            // 
            this.createButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.createButton.ForeColor = System.Drawing.SystemColors.Control;
            this.createButton.Image = ((System.Drawing.Image)(resources.GetObject("createButton.Image")));
            this.createButton.Location = new System.Drawing.Point(3, 3);
            this.createButton.Name = "createButton";
            this.createButton.Size = new System.Drawing.Size(21, 21);
            this.createButton.TabIndex = 1;
            this.toolTip.SetToolTip(this.createButton, "Создать");
            this.createButton.Click += new System.EventHandler(this.createButton_Click);
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.createButton);
            this.buttonsPanel.Controls.Add(this.clearButton);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonsPanel.Location = new System.Drawing.Point(253, 0);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(51, 28);
            this.buttonsPanel.TabIndex = 2;
            // 
            // maskPanel
            // 
            this.maskPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.maskPanel.Location = new System.Drawing.Point(0, 0);
            this.maskPanel.Name = "maskPanel";
            this.maskPanel.Size = new System.Drawing.Size(253, 28);
            this.maskPanel.TabIndex = 3;
            // 
            // UC_MaskEditor
            // 
            this.Controls.Add(this.maskPanel);
            this.Controls.Add(this.buttonsPanel);
            this.Name = "UC_MaskEditor";
            this.Size = new System.Drawing.Size(304, 28);
            this.Load += new System.EventHandler(this.UC_Competition_Code_Load);
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
