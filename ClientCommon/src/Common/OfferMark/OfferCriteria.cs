/*
 * Shows one offer's criteria as a tree and lets the user edit that offer's value for each
 * criterion. The constructor stores the shared criteria table and the offer row, then builds the
 * tree recursively from rows whose Parent is 0. Each node's Tag holds its DataRow. Selecting a
 * node fills the text box and labels from that row. Apply validates the text and writes it back
 * into the same row, while Clear blanks it; both edit the caller's rows in place.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common.OfferMark
{
	public partial class OfferCriteria : Form
	{
        /// <summary>
        /// May hold rows of several offers, which is why every Select also filters by Offer_Id.
        /// </summary>
        private System.Data.DataTable dtOfferCriteria;
        private int _offer_id;
        private System.Data.DataRow _offer;
        
        public OfferCriteria()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// The offer row must carry an int Offer_Id, or the cast throws; the fields are set before
        /// FillCriteriaTree because AddBranch reads _offer_id.
        /// </summary>
        public OfferCriteria(System.Data.DataTable dt, System.Data.DataRow offer) {
            InitializeComponent();
            dtOfferCriteria = dt;
            _offer_id = (int)offer["Offer_Id"];
            _offer = offer;
            FillCriteriaTree();
        }

		/// <summary>
		/// Clean up any resources being used.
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

        private void bSaveCriteria_Click(object sender, System.EventArgs e) {
            TreeNode node = tvOfferCriteria.SelectedNode;
            if (node == null)
                return;
            System.Data.DataRow row = (System.Data.DataRow)node.Tag;

            string message;
            Criterias.CriteriaType type =
                    Criterias.TypeByString(row["CriteriaType"].ToString());
            // When validation fails only the message is shown and the row stays unchanged.
            if (Criterias.CheckOfferCriterisValue(type, tbTextCriteria.Text, out message)) {
                row["CriteriaOffer"] = tbTextCriteria.Text;
                // For a DEC criterion the same text is also copied into the offer's Offer_Price.
                if (type.Equals(Criterias.CriteriaType.DEC))
                    _offer["Offer_Price"] = tbTextCriteria.Text;

                SetNodeText(node);
            } else {
                MessageBox.Show(message);
            }
        }


        #region CriteriaTree
        private void FillCriteriaTree() {
            AddBranch(dtOfferCriteria, 0);
        }

        private void SetNodeText(TreeNode node) {
            DataRow row = (DataRow)node.Tag;
            // Example: Criteria_Name "Price", Weighting_Factor 40, Parent 0 and CriteriaOffer
            // "100" give "[Price: 40%] : 100"; rows with a non-zero Parent get " б." instead of
            // "%".
            node.Text = String.Format("[{0}: {1}{2}] : {3}", row["Criteria_Name"], row["Weighting_Factor"],
                (row.IsNull("Parent") || (int)row["Parent"] == 0) ? "%" : " б.", row["CriteriaOffer"]);
        }

        /// <summary>
        /// Adds the rows whose Parent is par_id under the node whose Lot_Head_Id equals that
        /// Parent, then recurses into each row's children. A row whose Lot_Head_Id is already in
        /// the tree is not added again, but its children are still visited.
        /// </summary>
        private void AddBranch(DataTable dt, int par_id) {
            TreeNode node;
            DataRow[] rows = dtOfferCriteria.Select(
                "[Parent] = " + par_id.ToString() + " AND Offer_Id = " +
                _offer_id.ToString());
            foreach (DataRow row in rows) {
                node = new TreeNode();
                if (FindNodeById((int)row["Lot_Head_Id"], null) != null) {
                    if (dtOfferCriteria.Select(
                        "[Parent] = " + row["Lot_Head_Id"].ToString() +
                            " AND Offer_Id = " + _offer_id.ToString()).Length != 0)
                        AddBranch(dt, (int)row["Lot_Head_Id"]);
                    continue;
                }
                node.Tag = row;
                SetNodeText(node);
                // For top-level rows with Parent 0, no node matches unless some row has
                // Lot_Head_Id 0, so they are added at the root.
                TreeNode par_node = FindNodeById((int)row["Parent"], null);
                AddNode(node, par_node);
                if (dtOfferCriteria.Select(
                    "[Parent] = " + row["Lot_Head_Id"].ToString() + " AND Offer_Id = " +
                    _offer_id.ToString()).Length != 0)
                    AddBranch(dt, (int)row["Lot_Head_Id"]);
            }
        }

        /// <summary>
        /// Skips any node whose Lot_Head_Id is already present, so each id appears at most once in
        /// the tree.
        /// </summary>
        public void AddNode(TreeNode node, TreeNode parent_node) {
            if (FindNodeById((int)(((DataRow)node.Tag)["Lot_Head_Id"]), null) != null)
                return;
            if (parent_node != null) {
                parent_node.Nodes.Add(node);
            }
            else {
                tvOfferCriteria.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Depth-first search in preorder that returns the first node with this Lot_Head_Id, or
        /// null. A null parent_node starts the search from the root nodes. Every node's Tag must be
        /// a DataRow with an int Lot_Head_Id.
        /// </summary>
        public TreeNode FindNodeById(int node_id, TreeNode parent_node) {
            if (parent_node == null) {
                foreach (TreeNode lparent_node in tvOfferCriteria.Nodes) {
                    if ((int)(((System.Data.DataRow)lparent_node.Tag)["Lot_Head_Id"]) == node_id)
                        return lparent_node;
                    TreeNode res = FindNodeById(node_id, lparent_node);
                    if (res != null)
                        return res;
                }
            }
            else {
                foreach (TreeNode node in parent_node.Nodes) {
                    if ((int)(((System.Data.DataRow)node.Tag)["Lot_Head_Id"]) == node_id)
                        return node;
                    FindNodeById(node_id, node);
                    TreeNode res = FindNodeById(node_id, node);
                    if (res != null)
                        return res;
                }
            }
            return null;
        }

        private void tvOfferCriteria_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
            TreeNode node = tvOfferCriteria.SelectedNode;
            if (node == null) return;
            System.Data.DataRow _CurrentSetEmptyGood;
            _CurrentSetEmptyGood = (System.Data.DataRow)node.Tag;
            // A DBNull CriteriaOffer shows as empty text rather than failing.
            tbTextCriteria.Text = _CurrentSetEmptyGood.IsNull("CriteriaOffer") ? String.Empty :
                                    _CurrentSetEmptyGood["CriteriaOffer"].ToString();

            lCriteriaName.Text = _CurrentSetEmptyGood.IsNull("Criteria_Name") ||
                                    _CurrentSetEmptyGood["Criteria_Name"].ToString().Equals(String.Empty) ? String.Empty :
                                    "Наименование: " + _CurrentSetEmptyGood["Criteria_Name"].ToString();
            lCriteriaWeightingFactor.Text = _CurrentSetEmptyGood.IsNull("Weighting_Factor") ? String.Empty :
                                                "Весовой коэффициент: " + _CurrentSetEmptyGood["Weighting_Factor"].ToString() + "%";
            // The Enum column is always appended after "; ". For example, Weighting_Factor 40 with
            // Enum "E" gives "Весовой коэффициент: 40%; E", and a null weight gives "; E".
            lCriteriaWeightingFactor.Text = String.Format("{0}; {1}", lCriteriaWeightingFactor.Text,
                                                _CurrentSetEmptyGood["Enum"]);
        }
        #endregion


        /// <summary>
        /// Sets CriteriaOffer to an empty string rather than DBNull, then refreshes the node text;
        /// Offer_Price is not changed.
        /// </summary>
        private void bDeleteCriteria_Click(object sender, System.EventArgs e) {
            TreeNode node = tvOfferCriteria.SelectedNode;
            if (node == null)
                return;
            System.Data.DataRow row = (System.Data.DataRow)node.Tag;

            row["CriteriaOffer"] = "";
            SetNodeText(node);
        }


	}
}
