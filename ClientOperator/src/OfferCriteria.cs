/*
 * Shows one offer's evaluation criteria as a tree and lets the user enter the offer's value for
 * each criterion. The constructor stores the criteria table and the offer row, then builds the
 * tree recursively from rows filtered by Parent and Offer_Id, tagging each node with its DataRow.
 * Selecting a node copies that row's fields into the text box and labels. Apply validates the text
 * through Criterias and writes it into the row, while Clear empties it. Edits go straight into the
 * rows passed in, so the caller sees them without any separate save step.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Критерии оценки предложения.
    /// </summary>
    public class OfferCriteria : Form
    {
        /// <summary>
        /// Дата таблица критерий оценки.
        /// </summary>
        private System.Data.DataTable dtOfferCriteria;
        /// <summary>
        /// Идентификатор предложения.
        /// </summary>
        private int _offer_id;
        /// <summary>
        /// Строка предложения.
        /// </summary>
        private System.Data.DataRow _offer;
        private Button bSaveCriteria;
        private Button bDeleteCriteria;
        private Label label1;
        private TreeView tvOfferCriteria;
        private TextBox tbTextCriteria;
        private Label lCriteriaName;
        private Label lCriteriaWeightingFactor;
        private Panel panel1;
        private Splitter splitter1;
        private Panel panel2;

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public OfferCriteria()
        {
            // Builds only the controls: the table and the offer stay unset and the tree stays
            // empty.
            InitializeComponent();
        }

        /// <summary>
        /// Конструктор по заданными параметрами.
        /// </summary>
        /// <param name="dt">Задаваемая таблица.</param>
        /// <param name="offer">Предложение.</param>
        public OfferCriteria(System.Data.DataTable dt, System.Data.DataRow offer)
        {
            InitializeComponent();

            dtOfferCriteria = dt;
            // The offer row must hold an int in Offer_Id, or this unboxing cast throws.
            _offer_id = (int)offer["Offer_Id"];
            _offer = offer;

            // Runs after the fields are set, because AddBranch filters rows by _offer_id.
            FillCriteriaTree();
        }

        /// <summary>
        /// Очистка ресурсов.
        /// </summary>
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

        #region Component Designer generated code
        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.tvOfferCriteria = new System.Windows.Forms.TreeView();
            this.tbTextCriteria = new System.Windows.Forms.TextBox();
            this.bSaveCriteria = new System.Windows.Forms.Button();
            this.bDeleteCriteria = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lCriteriaName = new System.Windows.Forms.Label();
            this.lCriteriaWeightingFactor = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvOfferCriteria
            // 
            this.tvOfferCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvOfferCriteria.FullRowSelect = true;
            this.tvOfferCriteria.ImageIndex = -1;
            this.tvOfferCriteria.Location = new System.Drawing.Point(0, 0);
            this.tvOfferCriteria.Name = "tvOfferCriteria";
            this.tvOfferCriteria.SelectedImageIndex = -1;
            this.tvOfferCriteria.Size = new System.Drawing.Size(328, 494);
            this.tvOfferCriteria.TabIndex = 0;
            this.tvOfferCriteria.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvOfferCriteria_AfterSelect);
            // 
            // tbTextCriteria
            // 
            this.tbTextCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTextCriteria.Location = new System.Drawing.Point(0, 136);
            this.tbTextCriteria.Multiline = true;
            this.tbTextCriteria.Name = "tbTextCriteria";
            this.tbTextCriteria.Size = new System.Drawing.Size(344, 360);
            this.tbTextCriteria.TabIndex = 1;
            this.tbTextCriteria.Text = "";
            // 
            // bSaveCriteria
            // 
            this.bSaveCriteria.Location = new System.Drawing.Point(16, 80);
            this.bSaveCriteria.Name = "bSaveCriteria";
            this.bSaveCriteria.TabIndex = 2;
            this.bSaveCriteria.Text = "Применить";
            this.bSaveCriteria.Click += new System.EventHandler(this.bSaveCriteria_Click);
            // 
            // bDeleteCriteria
            // 
            this.bDeleteCriteria.Location = new System.Drawing.Point(104, 80);
            this.bDeleteCriteria.Name = "bDeleteCriteria";
            this.bDeleteCriteria.TabIndex = 3;
            this.bDeleteCriteria.Text = "Очистить";
            this.bDeleteCriteria.Click += new System.EventHandler(this.bDeleteCriteria_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(8, 112);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(328, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Предложение по критерию";
            // 
            // lCriteriaName
            // 
            this.lCriteriaName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lCriteriaName.Location = new System.Drawing.Point(8, 8);
            this.lCriteriaName.Name = "lCriteriaName";
            this.lCriteriaName.Size = new System.Drawing.Size(336, 24);
            this.lCriteriaName.TabIndex = 5;
            // 
            // lCriteriaWeightingFactor
            // 
            this.lCriteriaWeightingFactor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lCriteriaWeightingFactor.Location = new System.Drawing.Point(8, 40);
            this.lCriteriaWeightingFactor.Name = "lCriteriaWeightingFactor";
            this.lCriteriaWeightingFactor.Size = new System.Drawing.Size(336, 32);
            this.lCriteriaWeightingFactor.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tvOfferCriteria);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(328, 494);
            this.panel1.TabIndex = 7;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(328, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 494);
            this.splitter1.TabIndex = 8;
            this.splitter1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.bSaveCriteria);
            this.panel2.Controls.Add(this.bDeleteCriteria);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.lCriteriaName);
            this.panel2.Controls.Add(this.lCriteriaWeightingFactor);
            this.panel2.Controls.Add(this.tbTextCriteria);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(331, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(349, 494);
            this.panel2.TabIndex = 9;
            // 
            // OfferCriteria
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(680, 494);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.Name = "OfferCriteria";
            this.Text = "Предложения по критериям";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void bSaveCriteria_Click(object sender, System.EventArgs e)
        {
            TreeNode node = tvOfferCriteria.SelectedNode;
            // With no selected node the click does nothing.
            if (node == null) return;

            System.Data.DataRow row = (System.Data.DataRow)node.Tag;
            
            string msg;
            // The row's CriteriaType string picks the criteria type, which decides how the entered
            // text is checked.
            Velvotra.Common.Criterias.CriteriaType ct = Velvotra.Common.Criterias.TypeByString(row["CriteriaType"].ToString());

            // On failure CheckCriteriaValue fills msg with the reason, which is then shown to the
            // user.
            if (Velvotra.Common.Criterias.CheckCriteriaValue(ct, tbTextCriteria.Text, out msg))
            {
                row["CriteriaOffer"] = tbTextCriteria.Text;
                // For a Money criterion the same text is also written to the offer's Offer_Price,
                // so the price follows that criterion's value.
                if (ct.Equals(Velvotra.Common.Criterias.CriteriaType.Money)) _offer["Offer_Price"] = tbTextCriteria.Text;

                // Redraws the node label so it shows the value just applied.
                SetNodeText(node);
            }
            else
                System.Windows.Forms.MessageBox.Show(msg);
        }
        /// <summary>
        /// Заполняет дерево критерий.
        /// </summary>
        private void FillCriteriaTree()
        {
            // Starts from the root rows, whose Parent is 0.
            AddBranch(dtOfferCriteria, 0);
        }
        /// <summary>
        /// Устанавливает текст ноды.
        /// </summary>
        /// <param name="node">Дерево-объект.</param>
        private void SetNodeText(TreeNode node)
        {
            System.Data.DataRow row = (System.Data.DataRow)node.Tag;

            // Top-level rows (Parent null or 0) show the factor with "%", and nested rows with "
            // б.". For example, Name "Срок", factor 30, Parent 0 and value "10" give "[Срок: 30%]
            // : 10".
            node.Text = String.Format("[{0}: {1}{2}] : {3}",
                row["Criteria_Name"],
                row["Weighting_Factor"],
                (row.IsNull("Parent") || (int)row["Parent"] == 0) ? "%" : " б.",
                row["CriteriaOffer"]
                );
        }
        /// <summary>
        /// Добавляет ветвь.
        /// </summary>
        /// <param name="dt">Таблица с критериями оценки.</param>
        /// <param name="par_id">Родительский id.</param>
        private void AddBranch(System.Data.DataTable dt, int par_id)
        {
            // Takes the direct children of par_id that belong to this offer, in the order returned
            // by Select.
            foreach (System.Data.DataRow row in dtOfferCriteria.Select("[Parent] = " + par_id.ToString() + " AND Offer_Id = " + _offer_id.ToString()))
            {
                TreeNode newNode = new TreeNode();
                // If a node for this Lot_Head_Id is already in the tree, no second node is made.
                // Its children are still visited so that any missing ones get added.
                if (FindNodeById((int)row["Lot_Head_Id"], null) != null)
                {
                    // Добавляем только тех кого нет, а этого есть - значит идем дальше рекурсивно
                    if (dtOfferCriteria.Select("[Parent] = " + row["Lot_Head_Id"] + " AND Offer_Id = " + _offer_id.ToString()).Length > 0)
                        AddBranch(dt, (int)row["Lot_Head_Id"]);
                    continue;
                }

                newNode.Tag = row;
                SetNodeText(newNode);

                // The parent node is looked up by the row's Parent id. For a root row no node
                // matches 0, so fnd is null and the node goes to the top level.
                TreeNode fnd = FindNodeById((int)row["Parent"], null);
                AddNode(newNode, fnd);

                // Recursing straight after the add builds the tree depth-first, so each parent
                // node exists before its children look it up.
                if (dtOfferCriteria.Select("[Parent] = " + row["Lot_Head_Id"] + " AND Offer_Id = " + _offer_id.ToString()).Length > 0)
                    AddBranch(dt, (int)row["Lot_Head_Id"]);
            }
        }
        /// <summary>
        /// Добавляет ноду.
        /// </summary>
        /// <param name="node">Нода-дерево.</param>
        /// <param name="parent_node">Родительская нода-дерево.</param>
        public void AddNode(TreeNode node, TreeNode parent_node)
        {
            // Guards against duplicates: a Lot_Head_Id already present anywhere in the tree is not
            // added again.
            if (FindNodeById((int)((System.Data.DataRow)node.Tag)["Lot_Head_Id"], null) != null)
                return;

            if (parent_node != null)
                parent_node.Nodes.Add(node);
            else
                tvOfferCriteria.Nodes.Add(node);
        }
        /// <summary>
        /// Ищет ноду по id.
        /// </summary>
        /// <param name="node_id">Идентификатор ноды.</param>
        /// <param name="parent_node">Родительская нода.</param>
        /// <returns>Нода.</returns>
        public TreeNode FindNodeById(int node_id, TreeNode parent_node)
        {
            // A null parent means searching the whole tree, starting from the root nodes. The
            // search is depth-first, and the first match is returned.
            if (parent_node == null)
            {
                foreach (TreeNode n in tvOfferCriteria.Nodes)
                {
                    int id = (int)((System.Data.DataRow)n.Tag)["Lot_Head_Id"];
                    if (id == node_id)
                        return n;

                    TreeNode temp = FindNodeById(node_id, n);
                    if (temp != null)
                        return temp;
                }
            }
            else
            {
                foreach (TreeNode n in parent_node.Nodes)
                {

                    if ((int)((System.Data.DataRow)n.Tag)["Lot_Head_Id"] == node_id)
                        return n;

                    FindNodeById(node_id, n);
                    TreeNode temp = FindNodeById(node_id, n);
                    if (temp != null)
                        return temp;
                }
            }
            // Null when no node in the searched subtree carries node_id.
            return null;
        }

        private void tvOfferCriteria_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            TreeNode node = tvOfferCriteria.SelectedNode;
            if (node == null) return;
            
            System.Data.DataRow row = (System.Data.DataRow)node.Tag;
            // A null CriteriaOffer or Criteria_Name shows as empty text instead of a labelled
            // value.
            tbTextCriteria.Text = row.IsNull("CriteriaOffer") ? string.Empty : row["CriteriaOffer"].ToString();
            lCriteriaName.Text = row.IsNull("Criteria_Name") || row["Criteria_Name"].ToString().Equals(String.Empty) ? string.Empty : "Наименование: " + row["Criteria_Name"].ToString();
            lCriteriaWeightingFactor.Text = row.IsNull("Weighting_Factor") ? string.Empty : "Весовой коэффициент: " + row["Weighting_Factor"].ToString() + "%";
            // The Enum value is always appended after "; ". With a null factor the label becomes
            // "; " followed by that value.
            lCriteriaWeightingFactor.Text = String.Format("{0}; {1}", lCriteriaWeightingFactor.Text, row["Enum"]);
        }

        private void bDeleteCriteria_Click(object sender, System.EventArgs e)
        {
            TreeNode node = tvOfferCriteria.SelectedNode;
            // With no selected node the click does nothing.
            if (node == null) return;

            System.Data.DataRow row = (System.Data.DataRow)node.Tag;

            // Sets the value to an empty string rather than DBNull, and runs no validation.
            row["CriteriaOffer"] = "";

            SetNodeText(node);
        }
    }
}
