/*
 * Lets a user link catalog entries to competition groups by ticking them in a tree, and sends
 * those links when Save is pressed. The constructor loads the catalog, the group names and the
 * existing links through ServerProxyCommon, builds the catalog hierarchy, and fills the group list
 * and the first two tree levels. Selecting a group enables the tree and copies that group's links
 * onto the check boxes. Ticking or unticking a box edits the shared link model. The _userMode flag
 * tells ticks the user makes apart from ticks the code sets. Search lists matching catalog nodes,
 * and activating a result expands the tree down to that node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages;

namespace Velvotra.Common
{
    /// <summary>
    /// The three data fields at the bottom are assigned only in the constructor, and the handlers
    /// read them for the rest of the form's life.
    /// </summary>
    public class CompetitionGroupCatalogForm : Form
    {
        private IContainer components;
        private ListView lvSearchResults;
        private SplitContainer outerSplitContainer;
        private SplitContainer innerSplitContainer;
        private ListView searchResultListView;
        private SplitContainer splitContainer1;
        private Button btnUndoSearch;
        private Button bShow;
        private ColumnHeader codeColumnHeader;
        private ColumnHeader nameColumnHeader;
        private TreeView catalogTreeView;
        private Button closeButton;
        private Button saveButton;
        private ImageList imageForCatalog;
        private ListView compGroupListView;
        private ColumnHeader text;
        private TextBox searchStringTextBox;
        private Button btnSearch;

        private readonly ToolTip toolTip1 = new ToolTip();
        private readonly ToolTip toolTip2 = new ToolTip();
        private readonly ToolTip toolTip3 = new ToolTip();

        public int ImageIndex { get; set; }
        public bool Cancel { get; set; }
        /// <summary>
        /// Must be put back to true after every Checked assignment the code makes; if it stays
        /// false, the user's ticks stop reaching the link model.
        /// </summary>
        private bool _userMode = true;

        public CompetitionGroupCatalogForm()
        {
            InitializeComponent();
            toolTip1.SetToolTip(btnSearch, "Поиск");
            toolTip2.SetToolTip(btnUndoSearch, "Очистить результаты поиска");
            toolTip3.SetToolTip(bShow, "Показать позицию в каталоге");

            // These loads must finish before OutputCompetitionGroup and InitCatalogTree run,
            // because those read _compGroups and _catalogRoots. An exception from any server call
            // escapes the constructor.
            var catalog = ServerProxyCommon.Instance.GetCompetitionGroupCatalog();
            _catalogRoots = CatalogNode.ConstructCatalogHierarchy(catalog);

            _compGroups = ServerProxyCommon.Instance.GetCompetitionGroupName()
                .Select(m => new CompetitionGroup(m)).ToArray();

            // One model holds the links for every group. AfterCheck edits it, SetNodeCheckedState
            // reads it, and saveButton_Click sends it.
            _compGroupToCatalog = new CompGroupToCatalog(ServerProxyCommon.Instance.GetCrossCompGroupCatalog());

            OutputCompetitionGroup();
            InitCatalogTree();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree starts disabled and shows check boxes. bShow's Click and the result list's
        /// ItemActivate share one handler, so the button and a double-click both jump to the
        /// selected result.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(CompetitionGroupCatalogForm));
            catalogTreeView = new TreeView();
            imageForCatalog = new ImageList(components);
            closeButton = new Button();
            saveButton = new Button();
            compGroupListView = new ListView();
            text = new ColumnHeader();
            searchStringTextBox = new TextBox();
            btnSearch = new Button();
            outerSplitContainer = new SplitContainer();
            bShow = new Button();
            btnUndoSearch = new Button();
            innerSplitContainer = new SplitContainer();
            searchResultListView = new ListView();
            codeColumnHeader = new ColumnHeader();
            nameColumnHeader = new ColumnHeader();
            lvSearchResults = new ListView();
            splitContainer1 = new SplitContainer();
            ((ISupportInitialize)outerSplitContainer).BeginInit();
            outerSplitContainer.Panel1.SuspendLayout();
            outerSplitContainer.Panel2.SuspendLayout();
            outerSplitContainer.SuspendLayout();
            ((ISupportInitialize)innerSplitContainer).BeginInit();
            innerSplitContainer.Panel1.SuspendLayout();
            innerSplitContainer.Panel2.SuspendLayout();
            innerSplitContainer.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // catalogTreeView
            // 
            catalogTreeView.CheckBoxes = true;
            catalogTreeView.Dock = DockStyle.Fill;
            catalogTreeView.Enabled = false;
            catalogTreeView.FullRowSelect = true;
            catalogTreeView.HideSelection = false;
            catalogTreeView.ImageIndex = 0;
            catalogTreeView.ImageList = imageForCatalog;
            catalogTreeView.Location = new Point(0, 0);
            catalogTreeView.Name = "catalogTreeView";
            catalogTreeView.SelectedImageIndex = 0;
            catalogTreeView.Size = new Size(432, 461);
            catalogTreeView.TabIndex = 8;
            catalogTreeView.Tag = 2;
            catalogTreeView.AfterCheck += catalogTreeView_AfterCheck;
            catalogTreeView.AfterExpand += catalogTreeView_AfterExpand;
            // 
            // imageForCatalog
            // 
            imageForCatalog.ColorDepth = ColorDepth.Depth8Bit;
            imageForCatalog.ImageSize = new Size(16, 16);
            imageForCatalog.TransparentColor = Color.Transparent;
            // 
            // closeButton
            // 
            closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            closeButton.Location = new Point(747, 528);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(75, 23);
            closeButton.TabIndex = 7;
            closeButton.Text = "Закрыть";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += closeButton_Click;
            // 
            // saveButton
            // 
            saveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            saveButton.Location = new Point(665, 528);
            saveButton.Name = "saveButton";
            saveButton.Size = new Size(75, 23);
            saveButton.TabIndex = 6;
            saveButton.Text = "Сохранить";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += saveButton_Click;
            // 
            // compGroupListView
            // 
            compGroupListView.Columns.AddRange(new[] { text });
            compGroupListView.Dock = DockStyle.Fill;
            compGroupListView.HideSelection = false;
            compGroupListView.Location = new Point(0, 0);
            compGroupListView.MultiSelect = false;
            compGroupListView.Name = "compGroupListView";
            compGroupListView.ShowItemToolTips = true;
            compGroupListView.Size = new Size(165, 504);
            compGroupListView.TabIndex = 9;
            compGroupListView.UseCompatibleStateImageBehavior = false;
            compGroupListView.View = View.Details;
            compGroupListView.SelectedIndexChanged += compGroupListView_SelectedIndexChanged;
            // 
            // text
            // 
            text.Text = "Наименование группы торгов";
            text.Width = 241;
            // 
            // searchStringTextBox
            // 
            searchStringTextBox.Location = new Point(12, 8);
            searchStringTextBox.Name = "searchStringTextBox";
            searchStringTextBox.Size = new Size(483, 20);
            searchStringTextBox.TabIndex = 10;
            // 
            // btnSearch
            // 
            btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSearch.Image = (Image)resources.GetObject("btnSearch.Image");
            btnSearch.Location = new Point(504, 8);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new Size(42, 26);
            btnSearch.TabIndex = 11;
            btnSearch.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += btnSearch_Click;
            // 
            // outerSplitContainer
            // 
            outerSplitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            outerSplitContainer.Location = new Point(12, 12);
            outerSplitContainer.Name = "outerSplitContainer";
            outerSplitContainer.Panel1.Controls.Add(compGroupListView);
            outerSplitContainer.Panel2.Controls.Add(bShow);
            outerSplitContainer.Panel2.Controls.Add(btnUndoSearch);
            outerSplitContainer.Panel2.Controls.Add(innerSplitContainer);
            outerSplitContainer.Panel2.Controls.Add(btnSearch);
            outerSplitContainer.Panel2.Controls.Add(searchStringTextBox);
            outerSplitContainer.Size = new Size(810, 504);
            outerSplitContainer.SplitterDistance = 165;
            outerSplitContainer.TabIndex = 0;
            // 
            // bShow
            // 
            bShow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bShow.Image = (Image)resources.GetObject("bShow.Image");
            bShow.Location = new Point(598, 8);
            bShow.Name = "bShow";
            bShow.Size = new Size(39, 26);
            bShow.TabIndex = 14;
            bShow.UseVisualStyleBackColor = true;
            bShow.Click += searchResultListView_ItemActivate;
            // 
            // btnUndoSearch
            // 
            btnUndoSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnUndoSearch.Image = (Image)resources.GetObject("btnUndoSearch.Image");
            btnUndoSearch.Location = new Point(552, 8);
            btnUndoSearch.Name = "btnUndoSearch";
            btnUndoSearch.Size = new Size(40, 26);
            btnUndoSearch.TabIndex = 13;
            btnUndoSearch.UseVisualStyleBackColor = true;
            btnUndoSearch.Click += btnUndoSearch_Click;
            // 
            // innerSplitContainer
            // 
            innerSplitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            innerSplitContainer.Location = new Point(12, 40);
            innerSplitContainer.Name = "innerSplitContainer";
            innerSplitContainer.Panel1.Controls.Add(catalogTreeView);
            innerSplitContainer.Panel2.Controls.Add(searchResultListView);
            innerSplitContainer.Size = new Size(626, 461);
            innerSplitContainer.SplitterDistance = 432;
            innerSplitContainer.TabIndex = 12;
            // 
            // searchResultListView
            // 
            searchResultListView.Columns.AddRange(new[] { codeColumnHeader, nameColumnHeader });
            searchResultListView.Dock = DockStyle.Fill;
            searchResultListView.FullRowSelect = true;
            searchResultListView.HideSelection = false;
            searchResultListView.Location = new Point(0, 0);
            searchResultListView.MultiSelect = false;
            searchResultListView.Name = "searchResultListView";
            searchResultListView.Size = new Size(190, 461);
            searchResultListView.TabIndex = 0;
            searchResultListView.UseCompatibleStateImageBehavior = false;
            searchResultListView.View = View.Details;
            searchResultListView.ItemActivate += searchResultListView_ItemActivate;
            // 
            // codeColumnHeader
            // 
            codeColumnHeader.Text = "Код";
            codeColumnHeader.Width = 50;
            // 
            // nameColumnHeader
            // 
            nameColumnHeader.Text = "Наименование";
            nameColumnHeader.Width = 157;
            // 
            // lvSearchResults
            // 
            lvSearchResults.HideSelection = false;
            lvSearchResults.Location = new Point(0, 0);
            lvSearchResults.Name = "lvSearchResults";
            lvSearchResults.Size = new Size(121, 97);
            lvSearchResults.TabIndex = 0;
            lvSearchResults.UseCompatibleStateImageBehavior = false;
            // 
            // splitContainer1
            // 
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel2.Controls.Add(lvSearchResults);
            splitContainer1.Panel2MinSize = 0;
            splitContainer1.Size = new Size(672, 437);
            splitContainer1.SplitterDistance = 668;
            splitContainer1.TabIndex = 26;
            // 
            // CompetitionGroupCatalogForm
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(834, 563);
            Controls.Add(outerSplitContainer);
            Controls.Add(closeButton);
            Controls.Add(saveButton);
            MinimumSize = new Size(850, 600);
            Name = "CompetitionGroupCatalogForm";
            ShowIcon = false;
            Text = "ОКДП2 по группам торгов";
            FormClosing += CompetitionGroupCatalogForm_FormClosing;
            outerSplitContainer.Panel1.ResumeLayout(false);
            outerSplitContainer.Panel2.ResumeLayout(false);
            outerSplitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)outerSplitContainer).EndInit();
            outerSplitContainer.ResumeLayout(false);
            innerSplitContainer.Panel1.ResumeLayout(false);
            innerSplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)innerSplitContainer).EndInit();
            innerSplitContainer.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Each item keeps its CompetitionGroup in Tag, and every handler reads the selected group
        /// back from SelectedItems[0].Tag.
        /// </summary>
        private void OutputCompetitionGroup()
        {
            foreach (var compGroup in _compGroups)
            {
                var item = new ListViewItem {Text = compGroup.Name, Tag = compGroup};
                compGroupListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Only roots and their direct children are created here, so each root shows an expand
        /// mark; deeper levels are added in AfterExpand. ArrangeChecks does nothing at this point,
        /// because no group is selected yet.
        /// </summary>
        public void InitCatalogTree()
        {
            foreach (var root in _catalogRoots)
            {
                var nodeTree = new TreeNode(GetNameForNode(root)) { Tag = root };
                catalogTreeView.Nodes.Add(nodeTree);

                foreach (var child in root.Children)
                {
                    var childNode = new TreeNode(GetNameForNode(child)) { Tag = child };
                    nodeTree.Nodes.Add(childNode);
                }
            }
            ArrangeChecks();
        }

        private void catalogTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (!_userMode)
                return;

            // The tree is enabled only while a group is selected, so SelectedItems[0] exists
            // whenever the user can tick a box.
            var selectedGroup = (CompetitionGroup)compGroupListView.SelectedItems[0].Tag;

            // The CatalogNode in the ticked tree node's Tag is linked to, or unlinked from, the
            // selected group.
            if (e.Node.Checked)
                _compGroupToCatalog.AddCrossLink(selectedGroup, (CatalogNode)e.Node.Tag);
            else
                _compGroupToCatalog.RemoveCrossLink(selectedGroup, (CatalogNode)e.Node.Tag);

            // Re-read every visible node from the link model so the tree always matches the links
            // for this group.
            ArrangeChecks();
        }

        /// <summary>
        /// With no group selected this returns at once and the boxes keep their current state.
        /// </summary>
        private void ArrangeChecks()
        {
            if (compGroupListView.SelectedItems.Count == 0)
                return;

            var selectedGroup = (CompetitionGroup) compGroupListView.SelectedItems[0].Tag;

            // Only tree nodes that already exist are visited; levels not yet loaded get their
            // state when AfterExpand creates them.
            WalkCatalogTree(n => SetNodeCheckedState(selectedGroup, n));
        }

        private void SetNodeCheckedState(CompetitionGroup selectedCompGroup, TreeNode treeNode)
        {
            if (selectedCompGroup == null)
                return;

            // Setting Checked raises AfterCheck; with _userMode false that handler returns at
            // once, so syncing the display never adds or removes links.
            _userMode = false;
            
            var catalogNode = (CatalogNode) treeNode.Tag;
            // The box is ticked exactly when the model holds a link between this group and this
            // catalog node.
            treeNode.Checked = _compGroupToCatalog.HasCrossLink(selectedCompGroup, catalogNode);

            _userMode = true;
        }

        private void WalkCatalogTree(TreeNodeVisitor visitNode)
        {
            foreach (var node in catalogTreeView.Nodes.Cast<TreeNode>())
            {
                visitNode(node);
                WalkCatalogBranch(node, visitNode);
            }
        }

        /// <summary>
        /// Depth-first and parent before children, following the TreeView's own node collections,
        /// not the CatalogNode hierarchy.
        /// </summary>
        private void WalkCatalogBranch(TreeNode node, TreeNodeVisitor visitNode)
        {
            visitNode(node);

            foreach (var child in node.Nodes.Cast<TreeNode>())
            {
                WalkCatalogBranch(child, visitNode);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Ticks for all groups build up in _compGroupToCatalog; nothing is sent until this is
            // pressed.
            _compGroupToCatalog.Save();
        }

        /// <summary>
        /// Lazy loading runs one level ahead: expanding a node fills in its children's children, so
        /// those children show expand marks. A child with no catalog children stays empty and is
        /// looked at again on each expand. With no group selected, new nodes stay unchecked.
        /// </summary>
        private void catalogTreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            CompetitionGroup selectedCompGroup = compGroupListView.SelectedItems.Count == 0
                ? null
                : (CompetitionGroup) compGroupListView.SelectedItems[0].Tag;

            foreach (var node in e.Node.Nodes.Cast<TreeNode>())
            {
                // Only a node with no tree children is filled, so expanding the same node again
                // adds no duplicate children.
                if (node.Nodes.Count == 0)
                {
                    foreach (var child in ((CatalogNode) node.Tag).Children)
                    {
                        TreeNode newNode = new TreeNode(GetNameForNode(child)) {Tag = child};
                        node.Nodes.Add(newNode);

                        // Each new node takes its state from the model as it is created, because
                        // ArrangeChecks ran before this node existed.
                        SetNodeCheckedState(selectedCompGroup, newNode);
                    }
                }
            }
        }

        /// <summary>
        /// Disabling the tree with nothing selected keeps ticks from landing on no group.
        /// </summary>
        private void compGroupListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (compGroupListView.SelectedItems.Count == 0)
            {
                catalogTreeView.Enabled = false;
            }
            else
            {
                catalogTreeView.Enabled = true;
                ArrangeChecks();
            }
                
        }

        /// <summary>
        /// The prompt appears on every close, whether or not anything changed. Answering No keeps
        /// the form open.
        /// </summary>
        private void CompetitionGroupCatalogForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MessageBox.Show("Удостоверьтесь, что сохранили изменения. Всё равно закрыть?",
                    "Внимание", MessageBoxButtons.YesNo) == DialogResult.No)
                e.Cancel = true;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(btnSearch, "Поиск");

            // Fewer than 3 characters after trimming is refused. For example, "  ab " is too
            // short.
            if (searchStringTextBox.Text.Trim().Length < 3)
            {
                MessageBox.Show("Поиск должен осуществляться как минимум по 3 символам!", @"Неверный параметр поиска.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The same trimmed text that passed the length check is upper-cased for matching.
            var searchCondition = searchStringTextBox.Text.Trim().ToUpper();

            // Only the name is upper-cased before matching; the code is compared with the
            // upper-cased text as it stands.
            var searchResult = _catalogRoots.FindAllNodes(n => n.Name.ToUpper().Contains(searchCondition) || n.Code.Contains(searchCondition));

            // Earlier results are cleared, so each search replaces the list and does not add to
            // it.
            searchResultListView.Items.Clear();

            if (searchResultListView.Width <= 30)
                outerSplitContainer.SplitterDistance = 430;

            foreach (var c in searchResult) 
            {
                // The code goes in the first column and the name in the second. The CatalogNode is
                // kept in Tag for searchResultListView_ItemActivate.
                var item = new ListViewItem(c.Code) {Tag = c};
                item.SubItems.Add(c.Name);
                searchResultListView.Items.Add(item);           
            }
        }

        private void btnUndoSearch_Click(object sender, EventArgs e)
        {
            toolTip2.SetToolTip(btnUndoSearch, "Очистить результаты поиска");
            searchResultListView.Items.Clear();
        }

        /// <summary>
        /// Runs both on item activation and on bShow clicks. With no result selected, nothing
        /// changes.
        /// </summary>
        private void searchResultListView_ItemActivate(object sender, EventArgs e)
        {
            toolTip3.SetToolTip(bShow, "Показать позицию в каталоге");

            if (searchResultListView.SelectedItems.Count == 0)
                return;

            var selectedCatalogNode = (CatalogNode)searchResultListView.SelectedItems[0].Tag;

            catalogTreeView.SearchNode(n => ((CatalogNode)n.Tag).Id == selectedCatalogNode.Id);

            // Setting SelectedNode highlights the found node, and HideSelection false keeps it
            // highlighted after focus moves back to the result list.
            var treeNode = EnsureVisible(selectedCatalogNode);
            catalogTreeView.SelectedNode = treeNode;               
        }

        /// <summary>
        /// Ancestors are expanded starting from the root. Each Expand makes the next level's tree
        /// nodes exist, so the target's node exists once its parent is reached.
        /// </summary>
        private TreeNode EnsureVisible(CatalogNode catalogNode)
        {
            var treeNodes = catalogTreeView.Nodes.Cast<TreeNode>();
            // Example: for a target whose ancestors are root A and its child B, A is found among
            // the roots and expanded, then B among A's tree children, then the target among B's
            // tree children.
            foreach (var parent in catalogNode.GetAncestors().Reverse())
            {
                var parentTreeNode = FindConformantTreeNode(parent, treeNodes);
                // Expand raises AfterExpand, which fills the children's children. Without it, the
                // next level searched here could be missing its tree nodes.
                parentTreeNode.Expand();
                treeNodes = parentTreeNode.Nodes.Cast<TreeNode>();
            }

            return FindConformantTreeNode(catalogNode, treeNodes);
        }

        private TreeNode FindConformantTreeNode(CatalogNode catalogNode, IEnumerable<TreeNode> treeNodes)
        {
            // Nodes are matched by reference, so the CatalogNode must be the same object that is
            // held in _catalogRoots. First throws if no tree node matches.
            return treeNodes.First(n => n.Tag == (object) catalogNode);
        }

        /// <summary>
        /// For example, code "01.11" and name "Wheat" give "[01.11] Wheat".
        /// </summary>
        private string GetNameForNode(CatalogNode node)
        {
            return "[" + node.Code + "] " + node.Name;
        }

        /// <summary>
        /// Roots built by CatalogNode.ConstructCatalogHierarchy. The tree, the search and
        /// EnsureVisible all start from these objects.
        /// </summary>
        private CatalogNode[] _catalogRoots;
        private CompetitionGroup[] _compGroups;
        private CompGroupToCatalog _compGroupToCatalog;

        /// <summary>
        /// Called once for each node a walk visits. ArrangeChecks passes a lambda that sets that
        /// node's check box.
        /// </summary>
        private delegate void TreeNodeVisitor(TreeNode node);
    }
}
