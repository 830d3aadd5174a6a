/*
 * Shows the rows of a DataTable as a tree, linking each row to its parent through the Parent
 * column, and lets the user edit a row's values in place through controls laid over the selected
 * node. FillTree builds the nodes from rows whose Parent is 0 downward and stores each row's key
 * in the node Tag, so later code can find the row again with Rows.Find. Pressing Enter or
 * double-clicking calls AddSubControl, which picks editors for the row's FieldName from a registry
 * of typed controls and records them in a list of shown editors. Committing an editor goes through
 * SetSelectedNodeValue, which validates and writes the row, removes the editors and rebuilds the
 * node's label and children. After each WM_PAINT the editors are moved back onto the selected
 * node, and TableValues and PrimaryKey must be set before FillTree, with a primary key defined on
 * the table.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace Velvotra.Common
{
    /// <summary>
    /// Дерево значений параметров с полем редактирования
    /// </summary>
    public class CriteriaTreeView : TreeView
    {
        /// <summary>
        /// Win32 message number for WM_PAINT, matched in WndProc to reposition the editors after a
        /// repaint.
        /// </summary>
        private const int WM_PAINT = 15;
        /// <summary>
        /// Pairs an editor that is currently shown with the tree node it edits; _subctrl holds one
        /// entry per shown editor.
        /// </summary>
        private struct SubCtrl 
        {
             public Control Control;
             public TreeNode Item;
        }

        /// <summary>
        /// Registry entry: Type is compared with a row's FieldName, BindingField names the column
        /// the control reads and writes back (it is also copied into the control's Tag), and system
        /// marks entries made by the constructor so that ClearTypedControls keeps them.
        /// </summary>
        private struct TypedControl
        {
            public Control Control;
            public string  Type;
            public string  BindingField;
            public bool system;
        }
        /// <summary>
        /// Source rows; the code reads Parent, Name, Type, Criteria, Property, FieldName,
        /// Attrib_TextValue and Attrib_BoolValue from them.
        /// </summary>
        private DataTable _tableValues;
        /// <summary>
        /// Name of the column copied into each node's Tag; its values are cast to Int32 and passed
        /// to Rows.Find, so it has to hold Int32 values that match the table's primary key.
        /// </summary>
        private string _primaryKey;
        /// <summary>
        /// Editors currently placed on the tree, as SubCtrl entries.
        /// </summary>
        private ArrayList _subctrl = new ArrayList();
        /// <summary>
        /// Registered editor types, as TypedControl entries, searched in registration order by
        /// AddSubControl.
        /// </summary>
        private ArrayList _controls = new ArrayList();
        private bool _enableEdit = true;
        /// <summary>
        /// Extra DataTable.Select expression joined to the Parent test with AND when not empty; a
        /// filter of "Visible = 1" gives "[Parent] = 5 AND Visible = 1".
        /// </summary>
        private string _nodeFilter = "";

        /// <summary>
        /// One ComboBox and one TextBox are each registered under every criteria type name, so both
        /// are shared among rows. A criteria row gets the combo bound to Criteria followed by the
        /// text box bound to Attrib_TextValue, and a Weight row gets only the text box. Type names
        /// are enum member names from ToString, which AddSubControl compares with FieldName.
        /// </summary>
        public CriteriaTreeView()
        {
            ComboBox cb = new ComboBox();
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Items.Add("Не критерий");
            cb.Items.Add("Критерий");
            this._addTypedControl(cb, Criterias.CriteriaType.Continuous.ToString(),
                "Criteria", true);
            this._addTypedControl(cb, Criterias.CriteriaType.Discrete.ToString(),
                "Criteria", true);
            this._addTypedControl(cb, Criterias.CriteriaType.Element.ToString(),
                "Criteria", true);
            this._addTypedControl(cb, Criterias.CriteriaType.Integer.ToString(),
                "Criteria", true);
            this._addTypedControl(cb, Criterias.CriteriaType.Interval.ToString(),
                "Criteria", true);
            this._addTypedControl(cb, Criterias.CriteriaType.PowerUnit.ToString(),
                "Criteria", true);
            this._addTypedControl(cb, Criterias.CriteriaType.PowerUnitState.ToString(),
                "Criteria", true);
            this._addTypedControl(cb, Criterias.CriteriaType.Set.ToString(),
                "Criteria", true);

            TextBox tb = new TextBox();
            this._addTypedControl(tb, Criterias.CriteriaType.Continuous.ToString(),
                "Attrib_TextValue", true);
            this._addTypedControl(tb, Criterias.CriteriaType.Discrete.ToString(),
                "Attrib_TextValue", true);
            this._addTypedControl(tb, Criterias.CriteriaType.Element.ToString(),
                "Attrib_TextValue", true);
            this._addTypedControl(tb, Criterias.CriteriaType.Integer.ToString(),
                "Attrib_TextValue", true);
            this._addTypedControl(tb, Criterias.CriteriaType.Interval.ToString(),
                "Attrib_TextValue", true);
            this._addTypedControl(tb, Criterias.CriteriaType.PowerUnit.ToString(),
                "Attrib_TextValue", true);
            this._addTypedControl(tb, Criterias.CriteriaType.PowerUnitState.ToString(),
                "Attrib_TextValue", true);
            this._addTypedControl(tb, Criterias.CriteriaType.Set.ToString(),
                "Attrib_TextValue", true);

            this._addTypedControl(tb, "Weight",
                "Attrib_TextValue", true);
            this.BeforeSelect += new TreeViewCancelEventHandler(CriteriaView_BeforeSelect);
        }

        public DataTable TableValues
        {
            set
            {
                this._tableValues = value;
            }
            get
            {
                return this._tableValues;
            }
        }

        public bool EnableEdit
        {
            set
            {
                this._enableEdit = value;
            }
            get
            {
                return this._enableEdit;
            }
        }

        public string PrimaryKey
        {
            set
            {
                this._primaryKey = value;
            }
            get
            {
                return this._primaryKey;
            }
        }

        public string NodesFilter
        {
            set
            {
                this._nodeFilter = value;
            }
            get
            {
                return this._nodeFilter;
            }
        }

        /// <summary>
        /// Reads or writes Attrib_TextValue of the selected node's row. With no selection the
        /// getter returns "" and the setter does nothing; the setter does not refresh the node's
        /// text.
        /// </summary>
        public string SelectedNodeValue
        {
            set
            {
                TreeNode node = this.SelectedNode;
                if (node != null)
                {
                    Int32 key = (Int32)node.Tag;
                    DataRow row = this._tableValues.Rows.Find(key);
                    row["Attrib_TextValue"] = value;
                }
            }
            get
            {
                TreeNode node = this.SelectedNode;
                if (node == null)
                {
                    return "";
                }
                Int32 key = (Int32)node.Tag;
                DataRow row = this._tableValues.Rows.Find(key);
                return row["Attrib_TextValue"].ToString();
            }
        }

        /// <summary>
        /// Adds nodes for the rows whose Parent equals parent, then recurses depth-first into each
        /// row that has matching children. Label example: Name "Pump", Attrib_TextValue "10",
        /// Discrete type, Attrib_BoolValue true and Criteria true give ":  10", then ": Да :  10",
        /// then "Pump (критерий) : Да :  10". Shown editors are cleared on every call, and
        /// ExpandAll runs at the end of each recursion level.
        /// </summary>
        private void _fillTree(Int32 parent)
        {
            this.ClearSubControls();
            foreach (DataRow node in this._tableValues.Select(string.Format("[Parent] = {0} {1}", parent, this._nodeFilter.Equals("") ? "" : string.Format("AND {0}", this._nodeFilter))))
            {
                string str = "";
                str = node.IsNull("Attrib_TextValue") || (node["Attrib_TextValue"].ToString().Equals("")) ? "" : string.Format(":  {0}", node["Attrib_TextValue"]);
                if ((int)node["Type"] == (int)Criterias.CriteriaType.Discrete)
                {
                    str = string.Format(": {0} {1}", ((bool)node["Attrib_BoolValue"]) ? "Да" : "Нет", str);
                }
                if ((bool)node["Criteria"])
                {
                    str = string.Format("(критерий) {0}", str.Equals("")? "":str);
                }
                TreeNode item = new TreeNode(string.Format("{0} {1}", node["Name"], str));
                // The key kept in Tag is how FindNode, RefreshBranch, the editors and the public
                // members reach the row again.
                item.Tag = node[this._primaryKey];

                // Parent 0 marks a root row.
                if (parent == 0)
                {
                    this.Nodes.Add(item);
                }
                else
                {
                    // FindNode searches every level of the tree. A row whose parent node is not
                    // in the tree is therefore skipped here, and it is not added.
                    TreeNode n = this.FindNode(parent);
                    if (n == null)
                    {
                        continue;
                    }
                    // A child node is attached only when the parent's Criteria flag equals the
                    // child's Property flag, so property rows go under criteria and non-property
                    // rows under non-criteria. A row that gets no node still recurses, but its own
                    // children find no parent node and are skipped as well.
                    DataRow par = this._tableValues.Rows.Find(parent);
                    if (((bool)par["Criteria"] && (bool)node["Property"])
                        || (!(bool)par["Criteria"] && !(bool)node["Property"]))
                    {
                        n.Nodes.Add(item);
                    }
                }
                // The child test uses the same filter, so recursion happens only when at least one
                // child row would be selected.
                if (this._tableValues.Select(string.Format("[Parent] = {0} {1}", node[_primaryKey], this._nodeFilter.Equals("")?"" : string.Format("AND {0}", _nodeFilter)) ).Length > 0)
                {
                    this._fillTree((Int32)node[_primaryKey]);
                }
            }
            this.ExpandAll();
        }

        /// <summary>
        /// Depth-first search of the whole tree for the node whose Tag equals ID; returns null when
        /// none is found.
        /// </summary>
        private TreeNode FindNode(Int32 ID)
        {
            return this.FindNode(this.Nodes, ID);
        }

        private TreeNode FindNode(TreeNodeCollection nodes, Int32 ID)
        {
            foreach (TreeNode node in nodes)
            {
                if (!(node.Tag is int))
                {
                    return null;
                }
                int key = (int)node.Tag;
                if (key == ID)
                {
                    return node;
                }
                TreeNode found = this.FindNode(node.Nodes, ID);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds one node after its row changed. It drops the node's children, recomputes the
        /// label by the same rules as _fillTree, then calls _fillTree with the row's key, which
        /// finds this node through FindNode and adds the children again.
        /// </summary>
        private void RefreshBranch(TreeNode node)
        {
            node.Nodes.Clear();
            Int32 key = (Int32)node.Tag;
            DataRow row = this._tableValues.Rows.Find(key);

            string str = "";
            str = row.IsNull("Attrib_TextValue") || (row["Attrib_TextValue"].ToString().Equals("")) ? "" : string.Format(":  {0}", row["Attrib_TextValue"]);
           if ((int)row["Type"] == (int)Criterias.CriteriaType.Discrete)
            {
                str = string.Format(": {0} {1}", ((bool)row["Attrib_BoolValue"]) ? "Да" : "Нет", str);
            }
            if ((bool)row["Criteria"])
            {
                str = string.Format("(критерий) {0}", str.Equals("")?"":str);
            }
          node.Text = string.Format("{0} {1}", row["Name"], str);
          _fillTree((Int32)row[this._primaryKey]);
        }

        /// <summary>
        /// Deletes a row together with its subtree. The row is marked deleted before recursing; its
        /// children are still current rows, so Select returns them, and each one removes its node
        /// and then its own children. An ID with no row ends that branch.
        /// </summary>
        private void _deleteNode(Int32 ID)
        {
            DataRow row;
            TreeNode node;

            row = this._tableValues.Rows.Find(ID);
            if(row == null)
            {
                return;
            }
            row.Delete();
            
            node = this.FindNode(ID);
            if (node != null)
            {
                node.Remove();
            }

            foreach (DataRow r in this._tableValues.Select(string.Format("[Parent] = {0}", ID)))
            {
                this._deleteNode((int)r[this._primaryKey]);
            }
        }

        /// <summary>
        /// Removes every shown editor from the tree and the list, detaching its handlers first; the
        /// loop runs backward so removals do not shift entries not yet visited.
        /// </summary>
        private void ClearSubControls()
        {
            for (int i = _subctrl.Count - 1; i >= 0; i--)
            {
                SubCtrl ctrl = (SubCtrl)_subctrl[i];
                if (this.Controls.Contains(ctrl.Control))
                {
                    this.ClearControlEvents(ctrl.Control);
                    this.Controls.Remove(ctrl.Control);
                }
                _subctrl.Remove(ctrl);
            }
        }

        /// <summary>
        /// Places the item's editors over the value part of its label. The first starts at the
        /// node's left edge plus the label width minus the value width, and each next one starts
        /// where the previous one ends. Example: Bounds.X 40, label width 120 and value width 20
        /// put the first editor at x 140.
        /// </summary>
        private void SetSubControlPositionOnItem(TreeNode item)
        {
            int x = 0;
            using (Graphics g = this.CreateGraphics())
            {
                for (int i = 0; i < this._subctrl.Count; i++)
                {
                    SubCtrl c = (SubCtrl)this._subctrl[i];
                    if (c.Item == item)
                    {
                        if (!(item.Tag is int))
                        {
                            return;
                        }
                        int key = (int)item.Tag;
                        DataRow row = this._tableValues.Rows.Find(key);
                        if(row == null)
                        {
                            return;
                        }
                        SizeF valsize;
                        valsize = g.MeasureString(row["Attrib_TextValue"].ToString(), this.Font, 0, StringFormat.GenericTypographic);
                        SizeF namesize;
                        namesize = g.MeasureString(item.Text, this.Font, 0, StringFormat.GenericTypographic);

                        if (x == 0)
                        {
                            x = item.Bounds.X + (int)namesize.Width - (int)valsize.Width;
                        }
                        c.Control.Location = new Point(x, item.Bounds.Y);
                        x += c.Control.Size.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Opens editors for the node. Each registered control whose Type equals the row's
        /// FieldName is loaded from its bound column, then sized, placed, added to the tree and
        /// focused, unless it is already shown. Returns early when editing is off, the Tag is not
        /// an int or no row matches.
        /// </summary>
        private void AddSubControl(TreeNode item)
        {
            if (!this._enableEdit)
            {
                return;
            }
            if (!(item.Tag is int))
            {
                return;
            }
            int key = (int)item.Tag;
            DataRow row = this._tableValues.Rows.Find(key);
            if(row == null)
            {
                return;
            }
            string ft = row["FieldName"].ToString();

            Control c;
            int x = 0;
            for (int k = 0; k < this._controls.Count; k++)
            {
                TypedControl ctrl = (TypedControl)_controls[k];
                if(ctrl.Type == ft)
                {
                    c = ctrl.Control;
                    // Registered controls are shared, so the Tag is overwritten here with the
                    // field this control will write back to.
                    c.Tag = ctrl.BindingField;
                    // c.Tag was just set on this same instance, so the Tag test holds whenever the
                    // control test does; the loop only checks whether the control is already
                    // shown.
                    bool exists = false;
                    for (int i = 0; i < this._subctrl.Count; i++)
                    {
                        SubCtrl sc = (SubCtrl)this._subctrl[i];
                        if (sc.Control == c && sc.Control.Tag == c.Tag)
                        {
                            exists = true;
                            break;
                        }
                    }

                    if(!exists)
                    {
                    // The combo's index is set before its SelectedIndexChanged handler is
                    // attached, so loading the current value does not commit it. For Criteria the
                    // bool maps to one of the two item texts; FindString matches by prefix and
                    // gives -1 when nothing matches, which leaves no item selected.
                    if (c is ComboBox)
                    {
                        string s = "";
                        if (ctrl.BindingField.Equals("Criteria"))
                            s = ((bool)row["Criteria"]) ? "Критерий" : "Не критерий";
                        else
                            s = row[ctrl.BindingField].ToString();
                        int j = ((ComboBox)c).FindString(s);
                        ((ComboBox)c).SelectedIndex = j;
                        ((ComboBox)c).SelectedIndexChanged += new EventHandler(this.cb_SelectedIndexChanged);
                    }
                    else if (c is TextBox)
                    {
                        ((TextBox)c).Text = row[ctrl.BindingField].ToString();
                    }
                    else if (c is CheckBox)
                    {
                        ((CheckBox)c).Checked = (bool)row["Attrib_BoolValue"];
                        ((CheckBox)c).CheckedChanged += new EventHandler(this.c_CheckedChanged);
                    }
                    c.KeyPress += new KeyPressEventHandler(this.cb_KeyPress);
                    SizeF valsize;
                    valsize = this.CreateGraphics().MeasureString(row[ctrl.BindingField].ToString(), this.Font, 4000, StringFormat.GenericDefault);
                    SizeF namesize;
                    namesize = this.CreateGraphics().MeasureString(item.Text, this.Font, 4000, StringFormat.GenericDefault);
                    // Width is the value text's width with a floor of 70 pixels; height is the
                    // measured text height, or 20 when that is 0.
                    int w = (int)valsize.Width;
                    if (w < 70)
                    {
                        w = 70;
                    }
                    int h = (int)valsize.Height;
                    if (h == 0)
                    {
                        h = 20;
                    }
                    // The first editor is placed as in SetSubControlPositionOnItem, and each later
                    // one starts at x plus the previous width.
                    if (x == 0)
                    {
                        x = item.Bounds.X + (int)namesize.Width - (int)valsize.Width;
                    }
                    c.Size = new Size(w, h);
                    c.Location = new Point(x, item.Bounds.Y);
                    SubCtrl ctl;
                    ctl.Control = c;
                    ctl.Item = item;
                    this._subctrl.Add(ctl);
                    this.Controls.Add(c);
                    x += w;
                    c.Focus();
                    }
                }
            }

            // Runs only when the shown list is still empty, which means no registered control
            // matched this FieldName. A null or Continuous Type gets a new TextBox bound to
            // Attrib_TextValue, and any other type gets a new CheckBox bound to Attrib_BoolValue.
            // These controls are created on each call and are not added to the registry.
            if (this._subctrl.Count == 0 && row.Table.Columns.Contains("Type"))
            {
                SubCtrl ctl;
                ctl.Item = item;
                if (row.IsNull("Type") || ((int)row["Type"]) == ((int)Criterias.CriteriaType.Continuous))
                {
                    TextBox cbx = new TextBox();
                    cbx.Tag = "Attrib_TextValue";
                    cbx.Text = row["Attrib_TextValue"].ToString();
                    cbx.KeyPress += new KeyPressEventHandler(this.cb_KeyPress);
                    ctl.Control = cbx;
                    this.Controls.Add(cbx);
                    cbx.Focus();
                }
                else
                {
                    CheckBox cbx = new CheckBox();
                    cbx.Tag = "Attrib_BoolValue";
                    cbx.Checked = (bool)row["Attrib_BoolValue"];
                    cbx.CheckedChanged += new EventHandler(this.c_CheckedChanged);
                    ctl.Control = cbx;
                    this.Controls.Add(cbx);
                    cbx.Focus();
                }
                this._subctrl.Add(ctl);
                
                this.SetSubControlPositionOnItem(item);

            }
        }

        /// <summary>
        /// Removes the given editor from the shown list and the tree and detaches its handlers; the
        /// editors' own handlers call it once a value is committed or dropped.
        /// </summary>
        private void DeleteControl(Control c)
        {
            for (int i = 0; i < _subctrl.Count; i++)
            {
                SubCtrl ctl = (SubCtrl)this._subctrl[i];
                if (ctl.Control == c)
                {
                    this._subctrl.Remove(ctl);
                    this.Controls.Remove(c);
                    this.ClearControlEvents(c);
                }
            }
        }

        /// <summary>
        /// Removes every editor attached to item; the backward loop keeps removals from shifting
        /// entries not yet visited.
        /// </summary>
        private void DeleteControls(TreeNode item)
        {
            for (int i = _subctrl.Count - 1; i >= 0; i--)
            {
                SubCtrl ctl = (SubCtrl)this._subctrl[i];
                if (ctl.Item == item)
                {
                    this._subctrl.Remove(ctl);
                    this.Controls.Remove(ctl.Control);
                    this.ClearControlEvents(ctl.Control);
                }
            }
        }

        /// <summary>
        /// Detaches the handlers that AddSubControl attaches, so a shared registered control that
        /// is shown again does not collect duplicate handlers.
        /// </summary>
        private void ClearControlEvents(Control c)
        {
            if (c is ComboBox)
            {
                ((ComboBox)c).SelectedIndexChanged -= new EventHandler(this.cb_SelectedIndexChanged);
            }
            if (c is CheckBox)
            {
                ((CheckBox)c).CheckedChanged -= new EventHandler(this.c_CheckedChanged);
            }
            c.KeyPress -= new KeyPressEventHandler(this.cb_KeyPress);
        }

        /// <summary>
        /// Appends to the registry; the order of these calls sets the left-to-right order of
        /// editors on a node.
        /// </summary>
        private void _addTypedControl(Control c, string Type, string field, bool system)
        {
            TypedControl tc;
            tc.Control = c;
            tc.Type = Type;
            tc.BindingField = field;
            tc.system = system;
            this._controls.Add(tc);
        }

        #region -- Обработка событий --

        /// <summary>
        /// Base handling runs first, so the tree is painted before the editors are moved onto the
        /// selected node, which keeps them aligned with its label.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            TreeNode node;

            switch (m.Msg)
            {
                case CriteriaTreeView.WM_PAINT:
                    node = this.SelectedNode;
                    if (node == null)
                    {
                        return;
                    }
                    this.SetSubControlPositionOnItem(node);
                    return;
            }
        }

        /// <summary>
        /// SelectedNode is still the node being left, so its editors are removed before the
        /// selection moves.
        /// </summary>
        private void CriteriaView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = this.SelectedNode;
            if (node != null)
            {
                this.DeleteControls(node);
            }
        }

        /// <summary>
        /// Enter opens editors on the selected node. With no selection the method returns before
        /// base.OnKeyPress, so the KeyPress event is not raised.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            TreeNode node = this.SelectedNode;
            if (node == null)
            {
                return;
            }
            if (e.KeyChar.Equals('\r'))
            {
                this.AddSubControl(node);
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Отрабатывает двойной щелчок мыши на дереве
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            // With a selected node, base.OnDoubleClick is not called, so DoubleClick subscribers
            // are notified only when nothing is selected; otherwise editors open and the node
            // expands.
            TreeNode node = this.SelectedNode;
            if (node == null)
            {
                base.OnDoubleClick(e);
                return;
            }
            this.AddSubControl(node);
            node.Expand();
        }

        /// <summary>
        /// Picking a combo item commits it at once to the column named in the combo's Tag, then
        /// removes the combo.
        /// </summary>
        private void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            this.SetSelectedNodeValue(((ComboBox)sender).SelectedItem,((Control)sender).Tag.ToString());
            this.DeleteControl(cb);
        }

        /// <summary>
        /// Enter commits the combo item or the text box text to the column named in the Tag and
        /// removes the editor; Escape (27) removes it without writing. For a check box, Enter only
        /// removes it, because its value is written on CheckedChanged.
        /// </summary>
        private void cb_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('\r'))
            {
                if(sender is ComboBox)
                {
                    this.SetSelectedNodeValue(((ComboBox)sender).SelectedItem, ((Control)sender).Tag.ToString());
                }
                else if (sender is TextBox)
                {
                    this.SetSelectedNodeValue(((TextBox)sender).Text, ((Control)sender).Tag.ToString());
                }
                this.DeleteControl(sender as Control);
            }
            else if (e.KeyChar.Equals((char)27))
            {
                this.DeleteControl(sender as Control);
            }            
        }

        private void c_LostFocus(object sender, EventArgs e)
        {
            this.DeleteControl(sender as Control);
        }

        /// <summary>
        /// Toggling a check box commits the bool at once and removes the check box.
        /// </summary>
        private void c_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cc = sender as CheckBox;
            this.SetSelectedNodeValue(cc.Checked, cc.Tag.ToString());
            this.DeleteControl(cc);
        }

        /// <summary>
        /// Writes val into the selected row, then removes the node's editors and rebuilds its label
        /// and children through RefreshBranch. Branches in order: the Criteria flag of a
        /// criteria-type row becomes true only for the text "Критерий"; a Weight row is checked
        /// against its parent's criteria type, with nothing written when the parent row is missing;
        /// a row marked as criterion is checked by CheckCriteriaValue; any other row is written
        /// unchecked. A failed check shows its message and leaves the row unchanged.
        /// </summary>
        private void SetSelectedNodeValue(object val, string field)
        {
            TreeNode node = this.SelectedNode;
            if (node != null)
            {
                Int32 key = (Int32)node.Tag;
                DataRow row = this._tableValues.Rows.Find(key);                
                if (Criterias.TypeIsCriteria(row["FieldName"].ToString()) && field.Equals("Criteria"))
                {
                    row["Criteria"] = val.ToString().Equals("Критерий");
                }
                else if(row["FieldName"].ToString().Equals("Weight"))
                {
                    DataRow parrow = _tableValues.Rows.Find(row["Parent"]);
                    if (parrow != null)
                    {
                        string message;
                        if (Criterias.CheckCriteriaWeight(Criterias.TypeByString(parrow["FieldName"].ToString()), val, 0, out message))
                        {
                            row[field] = val;
                        }
                        else
                        {
                            MessageBox.Show(message);
                        }
                    }
                }
                else if (Criterias.TypeIsCriteria(row["FieldName"].ToString())
                    && ((bool)row["Criteria"]))
                {
                    string message;
                    if (Criterias.CheckCriteriaValue(Criterias.TypeByString(row["FieldName"].ToString()), val, out message))
                    {
                        row[field] = val;
                    }
                    else
                    {
                        MessageBox.Show(message);
                    }
                }
                else
                {
                    row[field] = val;
                }
                this.DeleteControls(node);
                this.RefreshBranch(node);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole tree, starting from the root rows whose Parent is 0.
        /// </summary>
        public void FillTree()
        {
            this.Nodes.Clear();
            this._fillTree(0);
        }

        /// <summary>
        /// Registers an extra editor for rows whose FieldName equals Type; unlike the constructor's
        /// entries, ClearTypedControls can remove it later.
        /// </summary>
        public void AddTypedControl(Control c, string Type, string field)
        {
             this._addTypedControl(c, Type, field, false);
        }

        /// <summary>
        /// The backward loop keeps indices valid while entries are removed.
        /// </summary>
        public void ClearTypedControls()
        {
            for (int i = this._controls.Count - 1; i >= 0; i--)
            {
                TypedControl c = (TypedControl)this._controls[i];
                if (!c.system)
                {
                    this._controls.Remove(c);
                }
            }
        }

        /// <summary>
        /// Deletes the node's row and all of its descendants, marking the rows deleted in the table
        /// and removing their nodes.
        /// </summary>
        public void DeleteNode(TreeNode node)
        {
            if(node == null)
            {
                return;
            }
            Int32 key = (Int32)node.Tag;
            this._deleteNode(key);
        }

        /// <summary>
        /// True when the selected row's FieldName names a criteria type; false when nothing is
        /// selected.
        /// </summary>
        public bool SelectedNodeIsCriteria()
        {
            TreeNode node = this.SelectedNode;
            if (node == null)
            {
                return false;
            }
            Int32 key = (Int32)node.Tag;
            DataRow row = this._tableValues.Rows.Find(key);
            return (Criterias.TypeIsCriteria(row["FieldName"].ToString()));
        }
    }
}
