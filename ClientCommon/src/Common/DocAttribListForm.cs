/*
 * A dialog that shows the document attribute catalogue as a tree and copies a chosen subtree into
 * a head table owned by the caller: competition, order, order lot, or a plain DataTable for
 * competition head or competition lot rows. Each constructor merges the server's attribute list
 * into docAttribDS, builds the tree from the roots (Parent 0) with getNodes, and records in
 * useType which table to write. Clicking the select button sets the static firstNode flag and
 * calls AddToHead, which walks the node's subtree, adds rows and raises RowsToHeadAdded. The
 * checkbox picks the parent passed for the root and, in order and lot modes, lets existing rows be
 * added again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Velvotra.DataSets;

namespace Velvotra.Common
{
    public class DocAttribListForm : Form
    {
        /// <summary>
        /// Static, so it is shared by every open instance of this form. bSelect_Click sets it just
        /// before AddToHead, and each branch clears it after building its first row, so only the
        /// selected root sees true. Only the Competition and Comp_Head branches read it.
        /// </summary>
        private static bool firstNode = false;
        /// <summary>
        /// Raised once for each node that AddToHead processes, after that node's children, so one
        /// selection can raise it many times. A node skipped by an early return, and its subtree,
        /// raise nothing.
        /// </summary>
        public event EventHandler RowsToHeadAdded;

        /// <summary>
        /// Holds "Competition", "Order", "Order_Lot", "Comp_Head" or "Comp_Lot" and picks the
        /// AddToHead branch. It stays empty if the DataTable constructor gets any other type
        /// string, and then selecting adds nothing.
        /// </summary>
        private string useType = string.Empty;
        /// <summary>
        /// Owner id written into new rows in every mode except Comp_Lot, which uses lotID instead.
        /// nodeID is the existing head row that a selection can hang under.
        /// </summary>
        private int ID;
        private int nodeID;
        private int lotID;
        private CompetitionsDS.Comp_HeadDataTable compHead;
        private OrderDS.Order_HeadDataTable orderHead;
        private OrderDS.Order_Lot_HeadDataTable ordLotHead;
        private DataTable DefTable;

        private Document_AttribDS docAttribDS;

        private TreeView treeView1;
        private Button bSelect;
        private Button bCancel;
        private ToolTip toolTip;
        private IContainer components;
    	private CheckBox nodeAsChildComboBox;

        public DocAttribListForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor shows the wait cursor while the attribute list is fetched. The
        /// table passed in is kept by reference, so added rows land in the caller's table.
        /// </summary>
        public DocAttribListForm(CompetitionsDS.Comp_HeadDataTable _compHead, int _compID, int _nodeID)
            : this()
        {
            if (!DesignMode)
            {
                Cursor.Current = Cursors.WaitCursor;
                compHead = _compHead;
                ID = _compID;
                nodeID = _nodeID;
                docAttribDS = new Document_AttribDS();
                docAttribDS.Clear();
                docAttribDS.Merge(ServerProxyCommon.Instance.GetAttributesList(true));
                treeView1.Nodes.AddRange(getNodes(0));
                useType = "Competition";
                Cursor.Current = Cursors.Default;
            }
        }

        public DocAttribListForm(OrderDS.Order_HeadDataTable _orderHead, int _orderID, int _nodeID)
            : this()
        {
            if (!DesignMode)
            {
                orderHead = _orderHead;
                ID = _orderID;
                nodeID = _nodeID;
                docAttribDS = new Document_AttribDS();
                docAttribDS.Clear();
                docAttribDS.Merge(ServerProxyCommon.Instance.GetAttributesList(true));
                treeView1.Nodes.AddRange(getNodes(0));
                useType = "Order";
            }
        }

        public DocAttribListForm(OrderDS.Order_Lot_HeadDataTable _lotTable, int _ID, int _nodeID)
            : this()
        {
            if (!DesignMode)
            {
                ordLotHead = _lotTable;
                ID = _ID;
                nodeID = _nodeID;
                docAttribDS = new Document_AttribDS();
                docAttribDS.Clear();
                docAttribDS.Merge(ServerProxyCommon.Instance.GetAttributesList(true));
                treeView1.Nodes.AddRange(getNodes(0));
                useType = "Order_Lot";
            }
        }

        /// <summary>
        /// The type check is an exact, case-sensitive string match. Comp_Lot stores the id in
        /// lotID, not ID.
        /// </summary>
        public DocAttribListForm(DataTable _table, int _Id, string type, int _nodeID) : this()
        {
            if (!DesignMode)
            {
                if (type.Equals("Comp_Head"))
                {
                    DefTable = _table;
                    ID = _Id;
                    nodeID = _nodeID;
                    docAttribDS = new Document_AttribDS();
                    docAttribDS.Clear();
                    docAttribDS.Merge(ServerProxyCommon.Instance.GetAttributesList(true));
                    treeView1.Nodes.AddRange(getNodes(0));
                    useType = "Comp_Head";
                }
                if (type.Equals("Comp_Lot"))
                {
                    DefTable = _table;
                    lotID = _Id;
                    nodeID = _nodeID;
                    docAttribDS = new Document_AttribDS();
                    docAttribDS.Clear();
                    docAttribDS.Merge(ServerProxyCommon.Instance.GetAttributesList(true));
                    treeView1.Nodes.AddRange(getNodes(0));
                    useType = "Comp_Lot";
                }
            }
        }

        /// <summary>
        /// Recursively builds tree nodes for the catalogue rows whose Parent equals the given id.
        /// Each node's Tag holds its attribute row, and its children come from the rows whose
        /// Parent is that row's DocumentAttrib_Id. Example: rows A(id 5, parent 0) and B(id 7,
        /// parent 5) give one root A with child B.
        /// </summary>
        private TreeNode[] getNodes(int parent)
        {
            ArrayList nodes = new ArrayList();

            foreach (Document_AttribDS.Document_AttribRow row in docAttribDS.Document_Attrib.Select(string.Format("[Parent] = {0}", parent)))
            {
                TreeNode tn = new TreeNode(row.Name);
                tn.Tag = row;
                tn.Nodes.AddRange(getNodes(row.DocumentAttrib_Id));
                nodes.Add(tn);
            }

            return (TreeNode[])nodes.ToArray(typeof(TreeNode));
        }

        /// <summary>
        /// SNode.Tag must hold a Document_AttribRow. The parent argument is the head row id the new
        /// row goes under; each branch passes its new row's id down to the children.
        /// </summary>
        private void AddToHead(TreeNode SNode, int parent)
        {
            if (useType.Equals("Competition"))
            {
                Document_AttribDS.Document_AttribRow row =
                    (Document_AttribDS.Document_AttribRow)(SNode.Tag);

                CompetitionsDS.Comp_HeadRow newRow = compHead.NewComp_HeadRow();

                newRow.DocumentAttrib_Id = row.DocumentAttrib_Id;
                newRow.Type = row.Type;
                newRow.Name = row.Name;
                newRow.Comp_Id = ID;
                // Only the selected root takes nodeID as its parent. Descendants copy the
                // catalogue row's Parent, and this branch never reads the parent argument, so the
                // checkbox has no effect here.
                if (firstNode)
                {
                    newRow.Parent = nodeID;
                }
                else
                {
                    newRow.Parent = row.Parent;
                }
				firstNode = false;
                compHead.AddComp_HeadRow(newRow);

                foreach (TreeNode node in SNode.Nodes)
                {
                    AddToHead(node, newRow.Comp_Head_Id);
                }

                if (RowsToHeadAdded != null)
                    RowsToHeadAdded(this, EventArgs.Empty);
            }

            if (useType.Equals("Order"))
            {
                Document_AttribDS.Document_AttribRow row =
                    (Document_AttribDS.Document_AttribRow)(SNode.Tag);
                bool insertParent = false;

                // Skips the node and its whole subtree when a row with the same attribute, order
                // and parent already exists. The checkbox being checked, or a FieldName that
                // Criterias.TypeIsCriteria accepts, allows the row to be added again.
                if (orderHead.Select(String.Format("[DocumentAttrib_Id] = {0} AND [Order_Id] = {1} AND [Parent] = {2}"
                    , row.DocumentAttrib_Id, ID, parent)).Length > 0
                    && !nodeAsChildComboBox.Checked && !Criterias.TypeIsCriteria(row["FieldName"].ToString()))
                    return;
                else
                {
                    // Looks up the parent head row by primary key. For a root passed 0 this is
                    // normally null, and neither criteria rule applies.
                    DataRow parentDR = orderHead.Rows.Find(parent);
                    
                    // If the parent row is marked Criteria, the new row is marked too, so the flag
                    // passes down a subtree. A criteria-type attribute is placed only under a
                    // Criteria parent; otherwise it and its subtree are dropped.
                    if (parentDR != null && (bool)parentDR["Criteria"])
                        insertParent = true;

                    if (parentDR != null && Criterias.TypeIsCriteria(row["FieldName"].ToString()) && !insertParent)
                        return;
                }

                OrderDS.Order_HeadRow newRow = orderHead.NewOrder_HeadRow();

                newRow.Order_Id = ID;
                newRow.DocumentAttrib_Id = row.DocumentAttrib_Id;
                newRow.Type = row.Type;
                newRow.Name = row.Name;
                newRow.Attrib_BoolValue = false;
                newRow.Attrib_TextValue = string.Empty;
                newRow.Required = false;
                newRow["Criteria"] = insertParent;
                newRow["FieldName"] = row["FieldName"];
                newRow.Parent = parent;
                newRow["CustomName"] = row.Name;

                // Cleared here too, although this branch never reads it.
                firstNode = false;

                orderHead.AddOrder_HeadRow(newRow);

                foreach (TreeNode node in SNode.Nodes)
                {
                    // Children use the new row's Order_Head_Id, read after the row is added, so
                    // the head rows mirror the tree's shape.
                    AddToHead(node, newRow.Order_Head_Id);
                }

                if (RowsToHeadAdded != null)
                    RowsToHeadAdded(this, EventArgs.Empty);
            }

            if (useType.Equals("Order_Lot"))
            {
                Document_AttribDS.Document_AttribRow row =
                    (Document_AttribDS.Document_AttribRow)(SNode.Tag);
                bool insertParent = false;

                // Same duplicate and criteria rules as Order mode, matched on Order_Lot_Id.
                if (ordLotHead.Select(String.Format("[DocumentAttrib_Id] = {0} AND [Order_Lot_Id] = {1} AND [Parent] = {2}"
                    , row.DocumentAttrib_Id, ID, parent)).Length > 0
                    && !nodeAsChildComboBox.Checked && !Criterias.TypeIsCriteria(row["FieldName"].ToString()))
                    return;
                else
                {
                    DataRow parentDR = ordLotHead.Rows.Find(parent);
                    
                    if (parentDR != null && (bool)parentDR["Criteria"])
                        insertParent = true;

                    if (parentDR != null && Criterias.TypeIsCriteria(row["FieldName"].ToString()) && !insertParent)
                        return;
                }

                OrderDS.Order_Lot_HeadRow newRow = ordLotHead.NewOrder_Lot_HeadRow();

                newRow.Order_Lot_Id = ID;
                newRow.DocumentAttrib_Id = row.DocumentAttrib_Id;
                newRow.Type = row.Type;
                newRow.Name = row.Name;
                newRow.Attrib_BoolValue = false;
                newRow.Attrib_TextValue = string.Empty;
                newRow["Criteria"] = insertParent;
                newRow["FieldName"] = row["FieldName"];
                newRow.Parent = parent;
                newRow["CustomName"] = row.Name;
                newRow.Required = false;

                firstNode = false;

                ordLotHead.AddOrder_Lot_HeadRow(newRow);

                foreach (TreeNode node in SNode.Nodes)
                {
                    AddToHead(node, newRow.Order_Lot_Head_Id);
                }

                if (RowsToHeadAdded != null)
                    RowsToHeadAdded(this, EventArgs.Empty);
            }
            
            if (useType.Equals("Comp_Lot"))
            {
                Document_AttribDS.Document_AttribRow row =
                    (Document_AttribDS.Document_AttribRow)(SNode.Tag);
                bool insertParent = false;

                // Duplicates are matched on lotID, the id that the DataTable constructor stored
                // for Comp_Lot.
                if (DefTable.Select(String.Format("[DocumentAttrib_Id] = {0} AND [Lot_Id] = {1} AND [Parent] = {2}"
                    , row.DocumentAttrib_Id, lotID, parent)).Length > 0
                    && !nodeAsChildComboBox.Checked && !Criterias.TypeIsCriteria(row["FieldName"].ToString()))
                    return;
                else
                {
                    // DefTable is a plain table, so the parent is found with a Select on
                    // Lot_Head_Id, not Rows.Find. The first match is used.
                    DataRow[] parents = DefTable.Select(String.Format("[Lot_Head_Id] = {0}", parent));
                    DataRow parentDR = null;
                    if (parents.Length > 0) parentDR = parents[0];

                    if (parentDR != null && (bool)parentDR["Criteria"])
                        insertParent = true;

                    if (parentDR != null && Criterias.TypeIsCriteria(row["FieldName"].ToString()) && !insertParent)
                        return;
                }

                DataRow newRow = DefTable.NewRow();

                newRow["Lot_Id"] = lotID;
                newRow["DocumentAttrib_Id"] = row.DocumentAttrib_Id;
                newRow["Type"] = row.Type;
                newRow["Name"] = row.Name;
                newRow["Attrib_BoolValue"] = false;
                newRow["Attrib_TextValue"] = string.Empty;
                newRow["Criteria"] = insertParent;
                newRow["FieldName"] = row["FieldName"];
                newRow["Parent"] = parent;
                newRow["CustomName"] = row.Name;
                newRow["Required"] = false;

                firstNode = false;

                DefTable.Rows.Add(newRow);

                foreach (TreeNode node in SNode.Nodes)
                {
                    // Children use the Lot_Head_Id the new row holds after Rows.Add.
                    AddToHead(node, (int)newRow["Lot_Head_Id"]);
                }

                if (RowsToHeadAdded != null)
                    RowsToHeadAdded(this, EventArgs.Empty);
            }

            if (useType.Equals("Comp_Head"))
            {
                Document_AttribDS.Document_AttribRow row =
                    (Document_AttribDS.Document_AttribRow)(SNode.Tag);

                DataRow newRow = DefTable.NewRow();

                newRow["DocumentAttrib_Id"] = row.DocumentAttrib_Id;
                newRow["Type"] = row.Type;
                newRow["Name"] = row.Name;
                newRow["Attrib_BoolValue"] = false;
                newRow["Attrib_TextValue"] = string.Empty;
                newRow["Required"] = false;
                newRow["Comp_Id"] = ID;
                // Competition head mode. Because firstNode is cleared right after this, any other
                // node gets the catalogue Parent even when the root had children.
                if (firstNode)
                {
                    newRow["Parent"] = nodeID;
                }
                else
                {
                    newRow["Parent"] = row.Parent;
                }
				firstNode = false;

                // Only leaf nodes become rows; a node with children is replaced by its leaves.
                // Example: selecting A with leaves B and C adds rows B and C, whose Parent is A's
                // catalogue id, and no row for A. The 0 passed to the children is never read here.
                if (SNode.Nodes.Count == 0)
                    DefTable.Rows.Add(newRow);

                foreach (TreeNode node in SNode.Nodes)
                {
                    AddToHead(node, 0);
                }

                if (RowsToHeadAdded != null)
                    RowsToHeadAdded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// With no node selected nothing happens. The root's parent is nodeID when the checkbox is
        /// checked and 0 otherwise. The form stays open, so the user can add more nodes.
        /// </summary>
        private void bSelect_Click(object sender, System.EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                firstNode = true;
                AddToHead(treeView1.SelectedNode, nodeAsChildComboBox.Checked ? nodeID : 0);
            }
        }

        /// <summary>
        /// Designer layout. bCancel carries DialogResult.Cancel, so it closes the form when shown
        /// modally; bSelect has no DialogResult and adds rows without closing.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.bSelect = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.nodeAsChildComboBox = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.treeView1.Location = new System.Drawing.Point(8, 8);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(432, 224);
			this.treeView1.TabIndex = 0;
			// 
			// bSelect
			// 
			this.bSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bSelect.Location = new System.Drawing.Point(280, 240);
			this.bSelect.Name = "bSelect";
			this.bSelect.Size = new System.Drawing.Size(75, 23);
			this.bSelect.TabIndex = 1;
			this.bSelect.Text = "Выбрать";
			this.bSelect.Click += new System.EventHandler(this.bSelect_Click);
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(361, 240);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "Закрыть";
			// 
			// nodeAsChildComboBox
			// 
			this.nodeAsChildComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.nodeAsChildComboBox.Location = new System.Drawing.Point(16, 240);
			this.nodeAsChildComboBox.Name = "nodeAsChildComboBox";
			this.nodeAsChildComboBox.Size = new System.Drawing.Size(147, 24);
			this.nodeAsChildComboBox.TabIndex = 3;
			this.nodeAsChildComboBox.Text = "Как дочерний элемент";
			// 
			// DocAttribListForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 269);
			this.Controls.Add(this.nodeAsChildComboBox);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bSelect);
			this.Controls.Add(this.treeView1);
			this.Name = "DocAttribListForm";
			this.Text = "Общий список требований";
			this.ResumeLayout(false);
		}
    }
}
