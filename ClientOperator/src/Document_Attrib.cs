/*
 * Edits one agency's document attributes, its attribute templates and the links that place
 * attributes inside a template. All three are held in one Attrib_Template that is loaded from the
 * server when the form opens. The left tree shows the attribute hierarchy, and the right tree
 * shows the positions of the template picked in the combo box; both are rebuilt from the in-memory
 * lists after each edit and follow the show-invisible check box. Most edits stay local until
 * Saving: new items get negative temporary IDs, changes set IsChanged and removals set IsDeleted
 * or hide the item, but template deletion reaches the server at once. Saving sends attributes,
 * then templates, then links, and runs from the save button or, after a prompt, when the form
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Entities;
using System.Collections;
using System.Drawing;
using Velvotra.Common;


namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Keeps one shared model in data; the two trees, the combo box and Id_For_check are views
    /// rebuilt from it after edits.
    /// </summary>
    public class Document_Attrib : System.Windows.Forms.Form
    {
        private TextBox tbName;
        private ComboBox cbType;
        private TextBox tbFieldName;
        private ComboBox cbTemplates;
        private Button bNewTemplate;
        private Button bChangeTemplate;
        private Button bDelTemplate;
        private TreeView tvTemplatePos;
        private TreeView tvDocumentAttrib;
        private Button bAdd;
        private Button bDel;
        private Button bNewDocAttrib;
        private Button bChangeDocAttrib;
        private Button bDelDocAttrib;
        private Panel panel1;
        private Panel panel2;
        private Splitter splitter1;
        private Panel panel3;
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        private TextBox tbRezume;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private TextBox tbTempPosID;
        private TextBox tbDefaulValue;
        private Label label6;
        private GroupBox groupBox1;
        private Button bSaveAttrib;
        /// <summary>
        /// Agency whose templates are loaded and which becomes CustumerId of new templates; it
        /// stays 0 until setAuthorizedAgency is called.
        /// </summary>
        int AuthorizedAgency;
        private Label label1;
        private ImageList imageList1;
        private Button bAccept;
        private CheckBox cbDefaultValue;
        /// <summary>
        /// Write-only; it must be set before the form is shown, because the Load handler reads
        /// AuthorizedAgency to fetch the data.
        /// </summary>
        public int setAuthorizedAgency { set { AuthorizedAgency = value; } }
        private Attrib_Template data; // Тут хранятся атрибуты, шаблоны и их связи
        /// <summary>
        /// Loads the model, resets the temporary ID counters and fills the template combo box with
        /// Id_For_check kept in step, so combo index k maps to template ID Id_For_check[k].
        /// Selecting index 0 fires SelectedIndexChanged, which draws the position tree; the
        /// explicit refresh calls also cover the case with no templates and draw the attribute
        /// tree.
        /// </summary>
        private void Document_Attrib_Load(object sender, EventArgs e)
        {
            GetData();
            NewTemplateIndex = 0;
            NewCrossIndex = 0;
            NewAtribIndex = 0;
            Id_For_check = new List<int>();

            // Unlike RefreshTemplate, this loop does not skip templates flagged IsDeleted.
            for (int i = 0; i < data.Template.Count; i++)
            {
                cbTemplates.Items.Add(data.Template[i].Name);
                Id_For_check.Add(data.Template[i].ID_template);
            };
            if (cbTemplates.Items.Count > 0) 
                cbTemplates.SelectedIndex = 0;
            RefreshTemplatePos(false);
            RefreshDocumentAttrib(false);
        }
        
        private void GetData() //Получаем все данные по атрибутам,шаблонам и их связям
        {
            // Replaces the whole local model, so any unsaved edits held in the previous one are
            // dropped.
            data = ServerProxyCommon.Instance.GetTempl(AuthorizedAgency);
        }
        /// <summary>
        /// Template IDs in the same order as cbTemplates.Items; getnodeTemplate uses it to turn the
        /// selected combo index into a template ID.
        /// </summary>
        private List<int> Id_For_check;
        /// <summary>
        /// Counters for temporary IDs: each new template, link or attribute takes the next negative
        /// number (-1, -2, ...), which marks it as not yet on the server until Saving replaces it.
        /// </summary>
        private int NewTemplateIndex;
        private int NewCrossIndex;
        private CheckBox cbVisible;
        int NewAtribIndex;
        /// <summary>
        /// When checked, both trees also include attributes whose Visible is false, drawn in gray.
        /// </summary>
        private CheckBox cbInvisible;
        private CheckBox cbAttribRequired;
        /// <summary>
        /// Clears the model; the refresh methods then draw empty trees because they test data for
        /// null before building nodes.
        /// </summary>
        private void GetInvisibleData()
        {
            data = null;
        }

        /// <summary>
        /// Builds the attribute subtree under parent ID parrent (0 for the top level) by scanning
        /// data.Attrib for non-deleted children and recursing with each child's ID_atr. A hidden
        /// attribute is left out together with its whole subtree unless cbInvisible is checked,
        /// because recursion only starts from nodes that pass the filter. Each node's Tag holds the
        /// Attributes object, which the handlers cast back. Example: attributes 5 (Parent 0) and 7
        /// (Parent 5) give one root node 5 with child 7.
        /// </summary>
        private TreeNode[] getnodeAtr(int parrent)
        {
            ArrayList MyArr = new ArrayList();
            foreach (Attributes MyAtr in data.Attrib)
                if (!(MyAtr.IsDeleted))
                    if (MyAtr.Visible || cbInvisible.Checked)
                        if (MyAtr.Parent == parrent)
                        {

                            TreeNode MyTNode = new TreeNode(MyAtr.Name);
                            MyTNode.Tag = MyAtr;
                            if (MyAtr.Visible == false) MyTNode.ForeColor = Color.Gray;
                            TreeNode[] dd = getnodeAtr(MyAtr.ID_atr);
                            if (dd != null && dd.Length > 0)
                                MyTNode.Nodes.AddRange(dd);
                            MyArr.Add(MyTNode);
                        };

            // Copies the ArrayList into a typed array for TreeNodeCollection.AddRange; when
            // nothing matches, an empty array is returned.
            TreeNode[] node = new TreeNode[MyArr.Count];
            Array.Copy(MyArr.ToArray(), node, MyArr.Count);
            return node;
        }
        /// <summary>
        /// Builds the position tree of the selected template from data.Cross. A link qualifies when
        /// it is not deleted, belongs to the template ID at Id_For_check[selected index], has
        /// ID_parent equal to Parent and points to a visible attribute or cbInvisible is checked.
        /// Nesting follows link IDs, not attribute IDs: a child link's ID_parent holds its parent
        /// link's ID. Node text comes from the linked attribute while the Tag holds the
        /// CrossAttributesTemplate; with no selected template nothing qualifies.
        /// </summary>
        private TreeNode[] getnodeTemplate(int Parent)
        {
            ArrayList MyArr = new ArrayList();
            foreach (CrossAttributesTemplate MyAtr in data.Cross)
                if (cbTemplates.SelectedIndex != -1)
                    if(!(MyAtr.IsDeleted))
                        if ((MyAtr.ID_templ == Id_For_check[cbTemplates.SelectedIndex]))
                            if ((data.Attrib[data.NumAtr_by_IdAtr(MyAtr.ID_atr)].Visible) || cbInvisible.Checked)
                             if (MyAtr.ID_parent == Parent)
                             {
                                 int Index = data.NumAtr_by_IdAtr(MyAtr.ID_atr);
                                 TreeNode MyTNode = new TreeNode(data.Attrib[Index].Name);
                                 MyTNode.Tag = MyAtr;
                                 if (data.Attrib[Index].Visible == false) MyTNode.ForeColor = Color.Gray;
                                 TreeNode[] dd = getnodeTemplate(MyAtr.ID);
                                 if (dd != null && dd.Length > 0)
                                     MyTNode.Nodes.AddRange(dd);
                                 MyArr.Add(MyTNode);
                             };
            TreeNode[] node = new TreeNode[MyArr.Count];
            Array.Copy(MyArr.ToArray(), node, MyArr.Count);
            return node;
        }
        /// <summary>
        /// Shows the selected position: the attribute's FieldName, the Required flag and the
        /// default value. Defaults are cleared first and then filled by attribute type, which is
        /// the cbType index: 1 (text) shows Default_Text, 2 (check box) shows Default_Bool, 3 (text
        /// plus check box) shows both, while types 0 and 4 show no default.
        /// </summary>
        private void tvTemplatePos_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CrossAttributesTemplate MyData = (CrossAttributesTemplate)e.Node.Tag;
            if (MyData == null)
            {
                tbTempPosID.Text = "";
                return;
            };

            tbDefaulValue.Text = "";
            cbDefaultValue.Checked = false;
            int Index=data.NumAtr_by_IdAtr(MyData.ID_atr);
            tbTempPosID.Text = data.Attrib[Index].FieldName;
            cbAttribRequired.Checked = MyData.Required;
            switch (data.Attrib[Index].Type)
            {
                // The text appears only when Default_Bool is set as well as Default_Text.
                case 1: if (MyData.Default_Bool != null && MyData.Default_Text != null)
                    {
                        tbDefaulValue.Text = MyData.Default_Text;
                    };
                    break;
                case 2:
                        if (MyData.Default_Bool != null) cbDefaultValue.Checked = MyData.Default_Bool.Value;
                    break;
                case 3: if (MyData.Default_Bool != null && MyData.Default_Text != null)
                    {
                        tbDefaulValue.Text = MyData.Default_Text;
                        cbDefaultValue.Checked = MyData.Default_Bool.Value;
                    }
                    break;
            }
        }
        /// <summary>
        /// Copies the selected attribute into the read-only detail fields below the left tree; a
        /// node without a Tag clears them instead.
        /// </summary>
        private void tvDocumentAttrib_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Attributes MyData = (Attributes)e.Node.Tag;
            if (MyData == null)
            {
                tbFieldName.Text = "";
                tbFieldName.Text = "";
                cbType.SelectedIndex = -1;
                cbVisible.Checked = false;
                tbRezume.Text = "";
                return;
            }
            tbName.Text = MyData.Name;
            tbFieldName.Text = MyData.FieldName == null ? "" : MyData.FieldName;
            // Type is used directly as an index into cbType's five entries, from 0 (heading) to 4.
            cbType.SelectedIndex = MyData.Type;
            cbVisible.Checked = this.Visible;
            tbRezume.Text = MyData.Rezume == null ? "" : MyData.Rezume;
        }


        public Document_Attrib()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Redraws the attribute tree from data.Attrib starting at the top level (parent 0). With
        /// Full_Ref true the attribute list is first replaced by a fresh one from the server, which
        /// drops unsaved attribute edits.
        /// </summary>
        private void RefreshDocumentAttrib(bool Full_Ref)
        {
            if (Full_Ref)
            {
                Attrib_Template MyAtt_Template = new Attrib_Template();
                MyAtt_Template = ServerProxyCommon.Instance.GetAttribForTemplate();
                data.Attrib = MyAtt_Template.Attrib;
            }
                tvDocumentAttrib.Nodes.Clear();
                if (data != null)
                    tvDocumentAttrib.Nodes.AddRange(getnodeAtr(0));
            
        }
        /// <summary>
        /// Redraws the position tree of the selected template; with Full_Ref true it first replaces
        /// data.Template by the agency's templates from the server. BeginUpdate and EndUpdate keep
        /// the tree from repainting while nodes are added.
        /// </summary>
        private void RefreshTemplatePos(bool Full_Ref)
        {
            if (Full_Ref)
            {
                Attrib_Template MyAtt_Template = new Attrib_Template();
                MyAtt_Template = ServerProxyCommon.Instance.GetTemplForTemplate(AuthorizedAgency);
                data.Template = MyAtt_Template.Template;
            }
            tvTemplatePos.Nodes.Clear();
            tvTemplatePos.BeginUpdate();
            if (data != null)
            {
                tvTemplatePos.Nodes.AddRange(getnodeTemplate(0));
            }
            tvTemplatePos.EndUpdate();
        }
        /// <summary>
        /// Rebuilds cbTemplates and Id_For_check from the templates not flagged IsDeleted, keeping
        /// both in the same order, then restores the previously selected combo index. With Full_Ref
        /// true it first reloads the links from the server and, through the two other refresh
        /// methods, the attributes and templates too.
        /// </summary>
        private void RefreshTemplate(bool Full_Ref)
        {
            if (Full_Ref)
            {
                Attrib_Template MyAtt_Template = new Attrib_Template();
                MyAtt_Template = ServerProxyCommon.Instance.GetCrossForTemplate();
                data.Cross = MyAtt_Template.Cross;
                RefreshDocumentAttrib(true);
                RefreshTemplatePos(true);
            }
            
            // Kept aside because Items.Clear leaves the combo box with no selection.
            int selected = cbTemplates.SelectedIndex;
            Id_For_check.Clear();
            cbTemplates.Items.Clear();
            for (int i = 0; i < data.Template.Count; i++)
            {
                if (!data.Template[i].IsDeleted) {
                    cbTemplates.Items.Add(data.Template[i].Name);
                    Id_For_check.Add(data.Template[i].ID_template);
                }
            };
            // When selected is not -1, setting it fires SelectedIndexChanged, which redraws the
            // position tree.
            if (cbTemplates.Items.Count > 0) cbTemplates.SelectedIndex = selected;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Document_Attrib));
            this.tvDocumentAttrib = new System.Windows.Forms.TreeView();
            this.tbName = new System.Windows.Forms.TextBox();
            this.cbType = new System.Windows.Forms.ComboBox();
            this.tbFieldName = new System.Windows.Forms.TextBox();
            this.cbTemplates = new System.Windows.Forms.ComboBox();
            this.tvTemplatePos = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cbInvisible = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbRezume = new System.Windows.Forms.TextBox();
            this.bDel = new System.Windows.Forms.Button();
            this.bAdd = new System.Windows.Forms.Button();
            this.cbVisible = new System.Windows.Forms.CheckBox();
            this.bNewDocAttrib = new System.Windows.Forms.Button();
            this.bChangeDocAttrib = new System.Windows.Forms.Button();
            this.bDelDocAttrib = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cbAttribRequired = new System.Windows.Forms.CheckBox();
            this.cbDefaultValue = new System.Windows.Forms.CheckBox();
            this.bAccept = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.bDelTemplate = new System.Windows.Forms.Button();
            this.bSaveAttrib = new System.Windows.Forms.Button();
            this.bChangeTemplate = new System.Windows.Forms.Button();
            this.bNewTemplate = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.tbDefaulValue = new System.Windows.Forms.TextBox();
            this.tbTempPosID = new System.Windows.Forms.TextBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvDocumentAttrib
            // 
            this.tvDocumentAttrib.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvDocumentAttrib.HideSelection = false;
            this.tvDocumentAttrib.Location = new System.Drawing.Point(11, 62);
            this.tvDocumentAttrib.Name = "tvDocumentAttrib";
            this.tvDocumentAttrib.Size = new System.Drawing.Size(398, 450);
            this.tvDocumentAttrib.TabIndex = 0;
            this.tvDocumentAttrib.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvDocumentAttrib_AfterSelect);
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.Location = new System.Drawing.Point(94, 518);
            this.tbName.Multiline = true;
            this.tbName.Name = "tbName";
            this.tbName.ReadOnly = true;
            this.tbName.Size = new System.Drawing.Size(314, 40);
            this.tbName.TabIndex = 1;
            // 
            // cbType
            // 
            this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbType.Enabled = false;
            this.cbType.Items.AddRange(new object[] {
            "Заголовок",
            "Текст",
            "Крыжик",
            "Текст + Крыжик",
            "КЛАДР"});
            this.cbType.Location = new System.Drawing.Point(96, 568);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(313, 21);
            this.cbType.TabIndex = 2;
            // 
            // tbFieldName
            // 
            this.tbFieldName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFieldName.Location = new System.Drawing.Point(96, 592);
            this.tbFieldName.Name = "tbFieldName";
            this.tbFieldName.ReadOnly = true;
            this.tbFieldName.Size = new System.Drawing.Size(313, 20);
            this.tbFieldName.TabIndex = 3;
            // 
            // cbTemplates
            // 
            this.cbTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTemplates.DisplayMember = "Template_Name";
            this.cbTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemplates.Location = new System.Drawing.Point(5, 54);
            this.cbTemplates.Name = "cbTemplates";
            this.cbTemplates.Size = new System.Drawing.Size(293, 21);
            this.cbTemplates.TabIndex = 5;
            this.cbTemplates.ValueMember = "Template_Id";
            this.cbTemplates.SelectedIndexChanged += new System.EventHandler(this.cbTemplates_SelectedIndexChanged);
            // 
            // tvTemplatePos
            // 
            this.tvTemplatePos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvTemplatePos.HideSelection = false;
            this.tvTemplatePos.Location = new System.Drawing.Point(64, 100);
            this.tvTemplatePos.Name = "tvTemplatePos";
            this.tvTemplatePos.Size = new System.Drawing.Size(304, 412);
            this.tvTemplatePos.TabIndex = 11;
            this.tvTemplatePos.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTemplatePos_AfterSelect);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(792, 648);
            this.panel1.TabIndex = 19;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.cbInvisible);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.tbRezume);
            this.panel3.Controls.Add(this.tvDocumentAttrib);
            this.panel3.Controls.Add(this.tbName);
            this.panel3.Controls.Add(this.cbType);
            this.panel3.Controls.Add(this.tbFieldName);
            this.panel3.Controls.Add(this.cbVisible);
            this.panel3.Controls.Add(this.bNewDocAttrib);
            this.panel3.Controls.Add(this.bChangeDocAttrib);
            this.panel3.Controls.Add(this.bDelDocAttrib);
            this.panel3.Controls.Add(this.label3);
            this.panel3.Controls.Add(this.label4);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Location = new System.Drawing.Point(3, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(414, 648);
            this.panel3.TabIndex = 0;
            // 
            // cbInvisible
            // 
            this.cbInvisible.Location = new System.Drawing.Point(187, 21);
            this.cbInvisible.Name = "cbInvisible";
            this.cbInvisible.Size = new System.Drawing.Size(222, 24);
            this.cbInvisible.TabIndex = 8;
            this.cbInvisible.Text = "Отображать невидимые требования";
            this.cbInvisible.CheckedChanged += new System.EventHandler(this.cbInvisible_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.Location = new System.Drawing.Point(8, 528);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 32);
            this.label2.TabIndex = 20;
            this.label2.Text = "Название";
            // 
            // tbRezume
            // 
            this.tbRezume.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbRezume.Location = new System.Drawing.Point(96, 616);
            this.tbRezume.Name = "tbRezume";
            this.tbRezume.ReadOnly = true;
            this.tbRezume.Size = new System.Drawing.Size(313, 20);
            this.tbRezume.TabIndex = 4;
            // 
            // bDel
            // 
            this.bDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.bDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDel.ForeColor = System.Drawing.SystemColors.Control;
            this.bDel.Image = ((System.Drawing.Image)(resources.GetObject("bDel.Image")));
            this.bDel.Location = new System.Drawing.Point(11, 232);
            this.bDel.Name = "bDel";
            this.bDel.Size = new System.Drawing.Size(48, 32);
            this.bDel.TabIndex = 9;
            this.toolTip.SetToolTip(this.bDel, "Исключить атрибут");
            this.bDel.Click += new System.EventHandler(this.bDel_Click);
            // 
            // bAdd
            // 
            this.bAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.bAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bAdd.ForeColor = System.Drawing.SystemColors.Control;
            this.bAdd.Image = ((System.Drawing.Image)(resources.GetObject("bAdd.Image")));
            this.bAdd.Location = new System.Drawing.Point(11, 270);
            this.bAdd.Name = "bAdd";
            this.bAdd.Size = new System.Drawing.Size(48, 32);
            this.bAdd.TabIndex = 10;
            this.toolTip.SetToolTip(this.bAdd, "Добавить атрибут");
            this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
            // 
            // cbVisible
            // 
            this.cbVisible.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbVisible.Location = new System.Drawing.Point(11, 492);
            this.cbVisible.Name = "cbVisible";
            this.cbVisible.Size = new System.Drawing.Size(10, 20);
            this.cbVisible.TabIndex = 4;
            this.cbVisible.Text = "включать в документ";
            this.cbVisible.Visible = false;
            // 
            // bNewDocAttrib
            // 
            this.bNewDocAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bNewDocAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bNewDocAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bNewDocAttrib.Image")));
            this.bNewDocAttrib.Location = new System.Drawing.Point(18, 15);
            this.bNewDocAttrib.Name = "bNewDocAttrib";
            this.bNewDocAttrib.Size = new System.Drawing.Size(30, 30);
            this.bNewDocAttrib.TabIndex = 5;
            this.toolTip.SetToolTip(this.bNewDocAttrib, "Новый");
            this.bNewDocAttrib.Click += new System.EventHandler(this.bNewDocAttrib_Click);
            // 
            // bChangeDocAttrib
            // 
            this.bChangeDocAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bChangeDocAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bChangeDocAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bChangeDocAttrib.Image")));
            this.bChangeDocAttrib.Location = new System.Drawing.Point(58, 15);
            this.bChangeDocAttrib.Name = "bChangeDocAttrib";
            this.bChangeDocAttrib.Size = new System.Drawing.Size(30, 30);
            this.bChangeDocAttrib.TabIndex = 6;
            this.toolTip.SetToolTip(this.bChangeDocAttrib, "Изменить");
            this.bChangeDocAttrib.Click += new System.EventHandler(this.bChangeDocAttrib_Click);
            // 
            // bDelDocAttrib
            // 
            this.bDelDocAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDelDocAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bDelDocAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bDelDocAttrib.Image")));
            this.bDelDocAttrib.Location = new System.Drawing.Point(96, 15);
            this.bDelDocAttrib.Name = "bDelDocAttrib";
            this.bDelDocAttrib.Size = new System.Drawing.Size(30, 30);
            this.bDelDocAttrib.TabIndex = 7;
            this.toolTip.SetToolTip(this.bDelDocAttrib, "Удалить");
            this.bDelDocAttrib.Click += new System.EventHandler(this.bDelDocAttrib_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.Location = new System.Drawing.Point(8, 568);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 21);
            this.label3.TabIndex = 20;
            this.label3.Text = "Тип";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.Location = new System.Drawing.Point(8, 592);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(96, 24);
            this.label4.TabIndex = 20;
            this.label4.Text = "Идентификатор";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.Location = new System.Drawing.Point(8, 616);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 20);
            this.label5.TabIndex = 20;
            this.label5.Text = "Комментарий";
            // 
            // splitter1
            // 
            this.splitter1.Enabled = false;
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 648);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.cbAttribRequired);
            this.panel2.Controls.Add(this.cbDefaultValue);
            this.panel2.Controls.Add(this.bAccept);
            this.panel2.Controls.Add(this.bDel);
            this.panel2.Controls.Add(this.bAdd);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.tbDefaulValue);
            this.panel2.Controls.Add(this.tbTempPosID);
            this.panel2.Controls.Add(this.tvTemplatePos);
            this.panel2.Location = new System.Drawing.Point(419, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(373, 648);
            this.panel2.TabIndex = 10;
            // 
            // cbAttribRequired
            // 
            this.cbAttribRequired.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAttribRequired.Location = new System.Drawing.Point(35, 556);
            this.cbAttribRequired.Name = "cbAttribRequired";
            this.cbAttribRequired.Size = new System.Drawing.Size(208, 24);
            this.cbAttribRequired.TabIndex = 13;
            this.cbAttribRequired.Text = "Обязательно для заполнения";
            // 
            // cbDefaultValue
            // 
            this.cbDefaultValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDefaultValue.Location = new System.Drawing.Point(203, 520);
            this.cbDefaultValue.Name = "cbDefaultValue";
            this.cbDefaultValue.Size = new System.Drawing.Size(16, 24);
            this.cbDefaultValue.TabIndex = 12;
            // 
            // bAccept
            // 
            this.bAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bAccept.Image = ((System.Drawing.Image)(resources.GetObject("bAccept.Image")));
            this.bAccept.Location = new System.Drawing.Point(318, 582);
            this.bAccept.Name = "bAccept";
            this.bAccept.Size = new System.Drawing.Size(32, 24);
            this.bAccept.TabIndex = 15;
            this.toolTip.SetToolTip(this.bAccept, "задания значение по умолчанию");
            this.bAccept.Click += new System.EventHandler(this.bAccept_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(4, 610);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 24);
            this.label1.TabIndex = 21;
            this.label1.Text = "Идентификатор";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.groupBox1.Controls.Add(this.bDelTemplate);
            this.groupBox1.Controls.Add(this.bSaveAttrib);
            this.groupBox1.Controls.Add(this.bChangeTemplate);
            this.groupBox1.Controls.Add(this.bNewTemplate);
            this.groupBox1.Controls.Add(this.cbTemplates);
            this.groupBox1.Location = new System.Drawing.Point(64, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(304, 86);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Шаблоны наборов атрибутов документов";
            // 
            // bDelTemplate
            // 
            this.bDelTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.bDelTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDelTemplate.ForeColor = System.Drawing.SystemColors.Control;
            this.bDelTemplate.Image = ((System.Drawing.Image)(resources.GetObject("bDelTemplate.Image")));
            this.bDelTemplate.Location = new System.Drawing.Point(102, 17);
            this.bDelTemplate.Name = "bDelTemplate";
            this.bDelTemplate.Size = new System.Drawing.Size(32, 32);
            this.bDelTemplate.TabIndex = 3;
            this.toolTip.SetToolTip(this.bDelTemplate, "Удалить");
            this.bDelTemplate.Click += new System.EventHandler(this.bDelTemplate_Click);
            // 
            // bSaveAttrib
            // 
            this.bSaveAttrib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSaveAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bSaveAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bSaveAttrib.Image = global::Velvotra.Client.Operator.Properties.Resources.save_changes_24x24;
            this.bSaveAttrib.Location = new System.Drawing.Point(268, 16);
            this.bSaveAttrib.Name = "bSaveAttrib";
            this.bSaveAttrib.Size = new System.Drawing.Size(30, 30);
            this.bSaveAttrib.TabIndex = 4;
            this.toolTip.SetToolTip(this.bSaveAttrib, "Сохранить");
            this.bSaveAttrib.Click += new System.EventHandler(this.bSaveAttrib_Click);
            // 
            // bChangeTemplate
            // 
            this.bChangeTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.bChangeTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bChangeTemplate.ForeColor = System.Drawing.SystemColors.Control;
            this.bChangeTemplate.Image = ((System.Drawing.Image)(resources.GetObject("bChangeTemplate.Image")));
            this.bChangeTemplate.Location = new System.Drawing.Point(53, 16);
            this.bChangeTemplate.Name = "bChangeTemplate";
            this.bChangeTemplate.Size = new System.Drawing.Size(32, 32);
            this.bChangeTemplate.TabIndex = 2;
            this.bChangeTemplate.Click += new System.EventHandler(this.bChangeTemplate_Click);
            // 
            // bNewTemplate
            // 
            this.bNewTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.bNewTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bNewTemplate.ForeColor = System.Drawing.SystemColors.Control;
            this.bNewTemplate.Image = ((System.Drawing.Image)(resources.GetObject("bNewTemplate.Image")));
            this.bNewTemplate.Location = new System.Drawing.Point(6, 16);
            this.bNewTemplate.Name = "bNewTemplate";
            this.bNewTemplate.Size = new System.Drawing.Size(32, 32);
            this.bNewTemplate.TabIndex = 1;
            this.toolTip.SetToolTip(this.bNewTemplate, "Новый");
            this.bNewTemplate.Click += new System.EventHandler(this.bNewTemplate_Click);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.Location = new System.Drawing.Point(32, 525);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(152, 16);
            this.label6.TabIndex = 15;
            this.label6.Text = "Значение по умолчанию";
            // 
            // tbDefaulValue
            // 
            this.tbDefaulValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDefaulValue.Location = new System.Drawing.Point(11, 586);
            this.tbDefaulValue.Name = "tbDefaulValue";
            this.tbDefaulValue.Size = new System.Drawing.Size(301, 20);
            this.tbDefaulValue.TabIndex = 14;
            // 
            // tbTempPosID
            // 
            this.tbTempPosID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTempPosID.Location = new System.Drawing.Point(105, 612);
            this.tbTempPosID.Multiline = true;
            this.tbTempPosID.Name = "tbTempPosID";
            this.tbTempPosID.ReadOnly = true;
            this.tbTempPosID.Size = new System.Drawing.Size(245, 24);
            this.tbTempPosID.TabIndex = 16;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Document_Attrib
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(808, 662);
            this.Controls.Add(this.panel1);
            this.Name = "Document_Attrib";
            this.Text = "Атрибуты документов";
            this.Load += new System.EventHandler(this.Document_Attrib_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocumentAttrib_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Asks for a new template's name, visibility and competition type and appends it with the
        /// next negative temporary ID and the current agency as CustumerId. It then rebuilds the
        /// combo box and selects its last entry, counting templates not flagged IsDeleted: with
        /// three live templates plus the new one, i is 4 and index 3 is selected. The selection
        /// moves to the last entry even when the dialog is cancelled.
        /// </summary>
        private void bNewTemplate_Click(object sender, EventArgs e)
        {
            using (TemplateNameForm RedForm = new TemplateNameForm())
            {
                RedForm.TemplateName = "";
                RedForm.TemplateVisible = true;
                if (RedForm.ShowDialog() == DialogResult.OK)
                {
                    Template Element = new Template();
                    // The compound assignment both decrements the counter and yields the new
                    // value, so the first new template gets -1 and the next -2.
                    Element.ID_template = NewTemplateIndex -= 1;
                    Element.Name = RedForm.TemplateName;
                    Element.Visible = RedForm.TemplateVisible;
                    Element.CustumerId = AuthorizedAgency;
                    Element.CompetitionType = RedForm.TemplateCompType;
                    data.Template.Add(Element);
                }
            };
            RefreshTemplate(false);
            int i = 0;
            for (int g = 0; g < data.Template.Count; g++)
                if (!data.Template[g].IsDeleted) i += 1;
            cbTemplates.SelectedIndex = i - 1;
            RefreshDocumentAttrib(false);
        }
        /// <summary>
        /// Edits the selected template's name, visibility and competition type in place and sets
        /// IsChanged so that Saving sends ChangeTemplate. The combo index is used directly as the
        /// index into data.Template.
        /// </summary>
        private void bChangeTemplate_Click(object sender, EventArgs e)
        {
            if (cbTemplates.SelectedItem == null)
            {
                MessageBox.Show("Не выбран шаблон", "Ошибка редактирования шаблона", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            using (TemplateNameForm RedForm = new TemplateNameForm())
            {
                RedForm.TemplateName = data.Template[cbTemplates.SelectedIndex].Name;
                RedForm.TemplateVisible = data.Template[cbTemplates.SelectedIndex].Visible;
                RedForm.TemplateCompType = data.Template[cbTemplates.SelectedIndex].CompetitionType;
                if (RedForm.ShowDialog() == DialogResult.OK)
                {
                    data.Template[cbTemplates.SelectedIndex].Name = RedForm.TemplateName;
                    data.Template[cbTemplates.SelectedIndex].Visible = RedForm.TemplateVisible;
                    data.Template[cbTemplates.SelectedIndex].CompetitionType = RedForm.TemplateCompType;
                    data.Template[cbTemplates.SelectedIndex].IsChanged = true;
                }
            };
            RefreshTemplate(false);
        }
        /// <summary>
        /// Deletes the selected template after confirmation. This removal reaches the server at
        /// once through DeleteTemplate, and the template is then dropped from data.Template, so
        /// Saving has nothing left to send for it. Its links are removed from data.Cross only
        /// locally, without DeleteCross calls.
        /// </summary>
        private void bDelTemplate_Click(object sender, EventArgs e)
        {
            if (cbTemplates.SelectedItem == null)
            {
                MessageBox.Show("Не выбран шаблон", "Ошибка удаления шаблона", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            int i = cbTemplates.SelectedIndex;
            // Read before the list changes, because the template is removed from data.Template at
            // the end of the method.
            int id = data.Template[i].ID_template; //Запоминаем id 
            if (MessageBox.Show("Удалить шаблон атрибутов " + data.Template[i].Name, "Удаление шаблона атрибутов " + data.Template[i].Name, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                for (int j = 0; j < data.Cross.Count; j++)
                    if (id == data.Cross[j].ID_templ)
                    {
                        data.Cross.RemoveAt(j);
                        // Steps back so the item that slid into index j after RemoveAt is checked
                        // too.
                        j -= 1;
                    }; 
                // Flagged first so that RefreshTemplate leaves it out of the combo box; the
                // removal from the list itself follows the server call.
                data.Template[i].IsDeleted = true;
                if (data.Template.Count>0)cbTemplates.SelectedIndex = 0;
                RefreshTemplatePos(false);
                RefreshTemplate(false);
                ServerProxyCommon.Instance.DeleteTemplate(id);
                data.Template.RemoveAt(i);
            }
        }

        /// <summary>
        /// getnodeTemplate filters links by the selected combo index, so each change of template
        /// redraws the position tree.
        /// </summary>
        private void cbTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshTemplatePos(false);
        }

        /// <summary>
        /// Adds the attribute selected in the left tree to the selected template as a top-level
        /// position (ID_parent 0), refusing hidden attributes. If a link between the two already
        /// exists, a deleted one is restored instead of creating a duplicate and a live one is
        /// reported. A new link gets the next negative temporary ID from NewCrossIndex.
        /// </summary>
        private void bDel_Click(object sender, EventArgs e)
        {
            if (tvDocumentAttrib.SelectedNode == null)
            {
                MessageBox.Show("Не выбран атрибут для включения в шаблон", "Ошибка добавления атрибута", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Attributes MyAtrRow = (Attributes)tvDocumentAttrib.SelectedNode.Tag;
            if (MyAtrRow.Visible == false)
            {
                MessageBox.Show("Выбран невидимый атрибут, его включение в шаблон невозможно", "Ошибка добавления атрибута", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (cbTemplates.SelectedItem == null)
            {
                MessageBox.Show("Не выбран шаблон", "Ошибка добавления атрибута", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Template MyTemp = data.Template[cbTemplates.SelectedIndex];
            // A non-negative result is used as the index of the existing link in data.Cross; a
            // negative one means there is none.
            int Chk_Result= data.Check_IsCross_ByIdAtrIdTempl(MyAtrRow.ID_atr, MyTemp.ID_template);
            if (Chk_Result>=0)
            {
                if(data.Cross[Chk_Result].IsDeleted)
                {
                    data.Cross[Chk_Result].IsDeleted = false;
                    RefreshTemplatePos(false);
                    return;
                }
                MessageBox.Show("Такой атрибут есть", "Ошибка добавления атрибута", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            CrossAttributesTemplate Nenw_CrossAttributesTemplate = new CrossAttributesTemplate();
            Nenw_CrossAttributesTemplate.ID = NewCrossIndex-=1;
            Nenw_CrossAttributesTemplate.ID_atr = MyAtrRow.ID_atr;
            Nenw_CrossAttributesTemplate.ID_parent = 0;
            Nenw_CrossAttributesTemplate.ID_templ = MyTemp.ID_template;
            data.Cross.Add(Nenw_CrossAttributesTemplate);
            RefreshTemplatePos(false);
        }

        /// <summary>
        /// Removes the selected position from the template by setting IsDeleted on its link; the
        /// link stays in data.Cross until Saving sends DeleteCross. getnodeTemplate skips deleted
        /// links, so child positions under it vanish from the tree as well.
        /// </summary>
        private void bAdd_Click(object sender, EventArgs e)
        {
            if (tvTemplatePos.SelectedNode == null)
            {
                MessageBox.Show("Не выбран атрибут шаблона", "Ошибка исключения атрибута", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            CrossAttributesTemplate MyData = (CrossAttributesTemplate)tvTemplatePos.SelectedNode.Tag;
            MyData.IsDeleted = true;
            RefreshTemplatePos(false);
        }

        /// <summary>
        /// Refuses ReadOnly attributes, then after confirmation hides the attribute and its
        /// descendants through RemAttr and redraws both trees, since positions of hidden attributes
        /// also leave the template tree unless cbInvisible is checked.
        /// </summary>
        private void bDelDocAttrib_Click(object sender, EventArgs e)
        {
            if (tvDocumentAttrib.SelectedNode == null)
            {
                MessageBox.Show("Не выбран атрибут ", "Ошибка удаления атрибута", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Attributes MyData = (Attributes)tvDocumentAttrib.SelectedNode.Tag;
            if (MyData.ReadOnly)
            {
                MessageBox.Show("Выбранный атрибут недоступен для удаления", "Ошибка удаления атрибута", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (MessageBox.Show("Удалить атрибут " + MyData.Name, "Удаление атрибута " + MyData.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                RemAttr(MyData);
                RefreshDocumentAttrib(false);
                RefreshTemplatePos(false);
            };
        }
        /// <summary>
        /// Removal here only hides: each attribute in the subtree gets Visible false and IsChanged
        /// true, so Saving sends ChangeAttribute rather than DeleteAttribute. Has_Atr_Child_ByID
        /// returns null for a leaf; otherwise its values serve as indexes into data.Attrib and the
        /// method recurses, handling descendants before the attribute itself. Example: for A with
        /// child B and grandchild C, C is hidden first, then B, then A.
        /// </summary>
        private void RemAttr(Attributes Atr)
        {
            int[] Arr_Id_Child = data.Has_Atr_Child_ByID(Atr.ID_atr);
            if (Arr_Id_Child == null)
            {
                Atr.Visible = false;
                Atr.IsChanged = true;
                return;
            }
            for (int i = 0; i < Arr_Id_Child.Length; i++)
                RemAttr(data.Attrib[Arr_Id_Child[i]]);
            Atr.Visible = false;
             Atr.IsChanged = true;
        }

        /// <summary>
        /// Opens the attribute editor prefilled with the selected attribute and, on OK, writes
        /// every field back and sets IsChanged. The Child option is hidden because an existing
        /// attribute's parent is not changed here; ReadOnly attributes are refused.
        /// </summary>
        private void bChangeDocAttrib_Click(object sender, EventArgs e)
        {
            if (tvDocumentAttrib.SelectedNode == null)
            {
                MessageBox.Show("Не выбран атрибут", "Ошибка редактирования атрибута", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
                return;
            }
            Attributes MyData = (Attributes)tvDocumentAttrib.SelectedNode.Tag;
            if (MyData.ReadOnly == false)
            {
                using (TemplateAttributeForm RedForm = new TemplateAttributeForm())
                {
                    RedForm.AtrType = MyData.Type;
                    RedForm.AtrName = MyData.Name;
                    RedForm.AtrFieldName = MyData.FieldName;
                    RedForm.AtrFullName = MyData.FullName;
                    RedForm.AtrVisible = MyData.Visible;
                    RedForm.AtrRezume = MyData.Rezume;
                    RedForm.AtrSort = MyData.Sort.ToString();
                    RedForm.Child.Visible = false;
                    if (RedForm.ShowDialog() == DialogResult.OK)
                    {
                        MyData.Type = RedForm.AtrType;
                        MyData.Name = RedForm.AtrName;
                        MyData.FieldName = RedForm.AtrFieldName;
                        MyData.FullName = RedForm.AtrFullName;
                        MyData.Visible = RedForm.AtrVisible;
                        MyData.Rezume = RedForm.AtrRezume;
                        // AtrSort comes back as text and is parsed with Convert.ToInt32, which
                        // throws FormatException for text that is not a whole number.
                        MyData.Sort = Convert.ToInt32(RedForm.AtrSort);
                        MyData.IsChanged = true;
                    }
                }
            }
            else
            {
                MessageBox.Show("Выбранный атрибут недоступен для редактирования", "Ошибка редактирования атрибута", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            RefreshDocumentAttrib(false);
        }

        /// <summary>
        /// Creates an attribute from a blank editor and appends it to data.Attrib with the next
        /// negative temporary ID and ReadOnly false. The Child option is offered only when a node
        /// is selected in the left tree; when chosen, that attribute becomes the parent, and its ID
        /// may itself still be temporary. Otherwise the new attribute goes to the top level (Parent
        /// 0).
        /// </summary>
        private void bNewDocAttrib_Click(object sender, EventArgs e)
        {
            Attributes MyData = new Attributes();
            using (TemplateAttributeForm RedForm = new TemplateAttributeForm())
            {
                RedForm.AtrType = 0;
                RedForm.AtrName = "";
                RedForm.AtrFieldName = "";
                RedForm.AtrFullName = "";
                RedForm.AtrVisible = true;
                RedForm.AtrRezume = "";
                RedForm.AtrSort = "";
                if (tvDocumentAttrib.SelectedNode == null) RedForm.Child.Visible = false;
                if (RedForm.ShowDialog() == DialogResult.OK)
                {
                    MyData.ID_atr = NewAtribIndex-=1;
                    MyData.Type = RedForm.AtrType;
                    MyData.Name = RedForm.AtrName;
                    MyData.FieldName = RedForm.AtrFieldName;
                    MyData.FullName = RedForm.AtrFullName;
                    MyData.Visible = RedForm.AtrVisible;
                    MyData.Rezume = RedForm.AtrRezume;
                    MyData.ReadOnly = false;
                    MyData.Sort = Convert.ToInt32(RedForm.AtrSort);
                    if (RedForm.AtrChild)
                    {
                        Attributes MyAtr = (Attributes)tvDocumentAttrib.SelectedNode.Tag;
                        MyData.Parent = MyAtr.ID_atr;
                    }
                    else
                    {
                        MyData.Parent = 0;
                    }
                    data.Attrib.Add(MyData);
                }
            }
            RefreshDocumentAttrib(false);
        }

        /// <summary>
        /// Stores the default text, default check box and Required flag on the selected position's
        /// link and sets IsChanged. Both default values are written whatever the attribute type;
        /// tvTemplatePos_AfterSelect later shows only those that fit the type.
        /// </summary>
        private void bAccept_Click(object sender, EventArgs e)
        {
            if (tvTemplatePos.SelectedNode == null)
            {
                MessageBox.Show("Не выбран атрибут", "Ошибка задания значения по умолчанию", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            CrossAttributesTemplate MyTemp = (CrossAttributesTemplate)tvTemplatePos.SelectedNode.Tag;
            if (MyTemp == null) return;
              MyTemp.IsChanged = true;
              MyTemp.Default_Text=tbDefaulValue.Text;
              MyTemp.Default_Bool=cbDefaultValue.Checked;
              MyTemp.Required = cbAttribRequired.Checked;
              RefreshTemplatePos(false);
              return;
        }

        /// <summary>
        /// Calls Saving only when something is pending: a template, attribute or link flagged
        /// IsDeleted or IsChanged, or still holding a negative temporary ID. Each loop stops as
        /// soon as TestChanged turns true, and the later loops are skipped by the same condition.
        /// </summary>
        private void bSaveAttrib_Click(object sender, EventArgs e)
        {
            //Проверяем есть ли изменения.
            int i; bool TestChanged = false;
            i = 0;
            while (i < data.Template.Count && !TestChanged)
            {
                if (data.Template[i].IsDeleted || data.Template[i].IsChanged || data.Template[i].ID_template < 0) TestChanged = true;
                i++;
            };
            i = 0;
            while (i < data.Attrib.Count && !TestChanged)
            {
                if (data.Attrib[i].IsDeleted || data.Attrib[i].IsChanged || data.Attrib[i].ID_atr < 0) TestChanged = true;
                i++;
            };
            i = 0;
            while (i < data.Cross.Count && !TestChanged)
            {
                if (data.Cross[i].IsDeleted || data.Cross[i].IsChanged || data.Cross[i].ID < 0) TestChanged = true;
                i++;
            };
            
            if (TestChanged)
            {
                Saving();
            }
        
        }
        /// <summary>
        /// Sends every pending edit to the server, first attributes, then templates, then links, so
        /// attributes and templates already have server IDs when the links are processed. In each
        /// list a deleted item is removed on the server and locally, a new one is added and its
        /// temporary ID replaced by the returned one, and a changed one is sent with its Change
        /// call. Afterwards the counters restart at 0, and the combo box, Id_For_check and both
        /// trees are rebuilt.
        /// </summary>
        private void Saving()
        {
            int i;
            int NewId, TempIndex;
            i = 0;
            while (i < data.Attrib.Count)
            {
                if (data.Attrib[i].IsDeleted)
                {
                    ServerProxyCommon.Instance.DeleteAttribute(data.Attrib[i].ID_atr);
                    // continue skips i++ because RemoveAt shifts the next item into index i.
                    data.Attrib.RemoveAt(i); continue;
                }
                if (data.Attrib[i].ID_atr < 0)
                {
                    TempIndex = data.Attrib[i].ID_atr;
                    NewId = ServerProxyCommon.Instance.AddAttribute(data.Attrib[i]);
                    data.Attrib[i].ID_atr = NewId;
                    // AttributeFullChangeID receives the server ID and the old temporary ID, for
                    // instance NewId 57 and TempIndex -2 for the second attribute created.
                    data.AttributeFullChangeID(NewId, TempIndex);
                    // Cleared so the IsChanged check below does not also send ChangeAttribute for
                    // the item just added.
                    data.Attrib[i].IsChanged = false;
                }
                if (data.Attrib[i].IsChanged)
                {
                    ServerProxyCommon.Instance.ChangeAttribute(data.Attrib[i]);
                }
                i++;
            };
            i = 0;
            while (i < data.Template.Count)
            {
                if (data.Template[i].IsDeleted)
                {
                    ServerProxyCommon.Instance.DeleteTemplate(data.Template[i].ID_template);
                    data.Template.RemoveAt(i); continue;
                }
                if (data.Template[i].ID_template < 0)
                {
                    TempIndex = data.Template[i].ID_template;
                    NewId = ServerProxyCommon.Instance.AddTemplate(data.Template[i]);
                    data.Template[i].ID_template = NewId;
                    data.TemplateFullChangeID(NewId, TempIndex);
                    data.Template[i].IsChanged = false;
                }
                if (data.Template[i].IsChanged)
                {
                    ServerProxyCommon.Instance.ChangeTemplate(data.Template[i]);
                }
                i++;
            };
            i = 0;
            while (i < data.Cross.Count)
            {
                if (data.Cross[i].IsDeleted)
                {
                    ServerProxyCommon.Instance.DeleteCross(data.Cross[i].ID);
                    data.Cross.RemoveAt(i); continue;
                }
                if (data.Cross[i].ID < 0)
                {
                    TempIndex = data.Cross[i].ID;
                    NewId = ServerProxyCommon.Instance.AddCross(data.Cross[i]);
                    data.Cross[i].ID = NewId;
                    data.CrossFullChangeID(NewId, TempIndex);
                    data.Cross[i].IsChanged = false;
                }
                if (data.Cross[i].IsChanged)
                {
                    ServerProxyCommon.Instance.ChangeCross(data.Cross[i]);
                }
                i++;
            }
            // Once every added item holds a server ID, no negative ID is left in the model, so
            // numbering can start again from 0.
            NewTemplateIndex = 0;
            NewCrossIndex = 0;
            NewAtribIndex = 0;
            Id_For_check = new List<int>();
            cbTemplates.Items.Clear();

            // Every remaining template is listed here, since the deleted ones were removed from
            // the list above.
            for (i = 0; i < data.Template.Count; i++)
            {
                cbTemplates.Items.Add(data.Template[i].Name);
                Id_For_check.Add(data.Template[i].ID_template);
            };
            if (cbTemplates.Items.Count > 0)
                cbTemplates.SelectedIndex = 0;
            RefreshDocumentAttrib(false);
            RefreshTemplatePos(false);
        }

        /// <summary>
        /// Runs the same pending-change check as the save button and, if anything is pending, asks
        /// whether to save; Yes runs Saving and No closes without saving. Closing is not cancelled
        /// in either case.
        /// </summary>
        private void DocumentAttrib_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Проверяем есть ли изменения.
            int i; bool TestChanged = false;
            i = 0;
            while (i < data.Template.Count && !TestChanged)
            {
                if (data.Template[i].IsDeleted || data.Template[i].IsChanged || data.Template[i].ID_template < 0) TestChanged = true;
                i++;
            };
            i = 0;
            while (i < data.Attrib.Count && !TestChanged)
            {
                if (data.Attrib[i].IsDeleted || data.Attrib[i].IsChanged || data.Attrib[i].ID_atr < 0) TestChanged = true;
                i++;
            };
            i = 0;
            while (i < data.Cross.Count && !TestChanged)
            {
                if (data.Cross[i].IsDeleted || data.Cross[i].IsChanged || data.Cross[i].ID < 0) TestChanged = true;
                i++;
            };
            if (TestChanged)
            {
                if (System.Windows.Forms.MessageBox.Show(this, "Сохранить изменения перед выходом?", "Завершение работы", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    Saving();
                }
            }
            
        }

        /// <summary>
        /// Both trees read cbInvisible while they are built, so each change of the box redraws
        /// them.
        /// </summary>
        private void cbInvisible_CheckedChanged(object sender, EventArgs e)
        {
            RefreshTemplatePos(false);
            RefreshDocumentAttrib(false);
        }
    }
}
