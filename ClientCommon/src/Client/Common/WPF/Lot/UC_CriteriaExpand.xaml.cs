/*
 * A WPF user control that edits one LotCriteria. The LotCriteria setter copies an entity into the
 * text boxes, check boxes and combo box, and the getter writes the current control values back
 * into that same instance and returns it. Picking an entry in the default-criteria combo loads a
 * copy of it through the setter. Check-box handlers switch parts of the form on or off, and the
 * two numeric boxes strip non-digits as the user types. Comment and proof-document texts can also
 * be edited in a modal Wnd_LongTextEdit.
 */
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Client.Common.WPF.Lot
{
    public partial class UC_CriteriaExpand
    {
        private LotCriteria _lotCriteria;
        private List<LotCriteria> _defaultCriteriaList;
        private bool _isDefault;

        /// <summary>
        /// Besides binding the combo, this list supplies the LotId the LotCriteria getter uses when
        /// it has to create a new entity.
        /// </summary>
        public List<LotCriteria> DefaultCriteriaList
        {
            get { return _defaultCriteriaList; }
            set
            {
                _defaultCriteriaList = value;
                cmb_DefaultCriteria.ItemsSource = _defaultCriteriaList;
                cmb_DefaultCriteria.DisplayMemberPath = "CriteriaName";
            }
        }

        public bool IsChecked
        {
            // Assumes the header box is never in the null (indeterminate) state, because reading
            // Value on a null bool? throws.
            get { return chb_Header.IsChecked.Value; }
            set { chb_Header.IsChecked = value; }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                // Only true changes the layout: it collapses the description row, and setting
                // false later leaves that height at 0.
                if (_isDefault)
                {
                    gridDescription.Height = 0;
                }
            }
        }

        public LotCriteria LotCriteria
        {
            // Every read first writes the control values into the stored instance, so reading this
            // property also updates the entity a caller may already hold.
            get
            {
                if (_lotCriteria == null)
                {
                    _lotCriteria = new LotCriteria { RowState = System.Data.DataRowState.Unchanged };
                    if (_defaultCriteriaList != null && _defaultCriteriaList.Count > 0)
                    {
                        _lotCriteria.LotId = _defaultCriteriaList[0].LotId;
                    }
                }

                // -1 marks an unassigned id. It is replaced by this control's LotId or ParentId,
                // and those also default to -1.
                if (_lotCriteria.LotId == -1)
                {
                    _lotCriteria.LotId = LotId;
                }

                if (_lotCriteria.Parent == -1)
                {
                    _lotCriteria.Parent = ParentId;
                }

                _lotCriteria.CriteriaName = string.IsNullOrWhiteSpace(tb_CriteriaDescription.Text) ? string.Empty : tb_CriteriaDescription.Text;
                // The TextChanged filter leaves only digits here. Values above int.MaxValue do not
                // parse, so the earlier value is kept.
                int weightingFactor;
                int maxValue;
                // Examples: an empty box gives 0, and "12" gives 12.
                _lotCriteria.Weighting_Factor = string.IsNullOrWhiteSpace(tb_WeightingFactor.Text) ? 0 : (int.TryParse(tb_WeightingFactor.Text, out weightingFactor) ? weightingFactor : _lotCriteria.Weighting_Factor);
                _lotCriteria.MaxValue = string.IsNullOrWhiteSpace(tb_MaxValue.Text) ? 0 : (int.TryParse(tb_MaxValue.Text, out maxValue) ? maxValue : _lotCriteria.MaxValue);
                _lotCriteria.Comment = string.IsNullOrWhiteSpace(tb_Comment.Text) ? string.Empty : tb_Comment.Text;
                _lotCriteria.ProofDocuments = string.IsNullOrWhiteSpace(tb_proofDocuments.Text) ? string.Empty : tb_proofDocuments.Text;
                _lotCriteria.UseRatingScale = chb_UseRatingScale.IsChecked.Value;
                // Only the fields of the active mode are written. The other mode's fields keep the
                // values they had before.
                if (chb_UseRatingScale.IsChecked.Value)
                {
                    _lotCriteria.RatingScale = string.IsNullOrWhiteSpace(tb_RatingScale.Text) ? string.Empty : tb_RatingScale.Text;
                }
                else
                {
                    _lotCriteria.BestOfferType = cmb_BestOfferType.SelectedIndex;
                    _lotCriteria.Value = string.IsNullOrWhiteSpace(tb_Value.Text) ? string.Empty : tb_Value.Text;
                }
                _lotCriteria.ConstraintNotSet = chb_ConstraintNotSet.IsChecked.Value;

                return _lotCriteria;
            }
            set
            {
                _lotCriteria = value;
                // Only StateFlag 1 makes the form editable. Any other value disables grid_Main.
                grid_Main.IsEnabled = _lotCriteria.StateFlag == 1;
                chb_Header.Tag = _lotCriteria;
                tb_CriteriaDescription.Text = _lotCriteria.CriteriaName;
                tb_WeightingFactor.Text = _lotCriteria.Weighting_Factor.ToString();
                tb_MaxValue.Text = _lotCriteria.MaxValue.ToString();
                tb_Comment.Text = _lotCriteria.Comment;
                tb_proofDocuments.Text = _lotCriteria.ProofDocuments;
                chb_UseRatingScale.IsChecked = _lotCriteria.UseRatingScale;
                // The click handlers are called directly so the enabled states and the rating box
                // height match the loaded values. They ignore the event args, so null is accepted.
                chb_UseRatingScale_Click(chb_UseRatingScale, null);
                if (_lotCriteria.UseRatingScale)
                {
                    tb_RatingScale.Text = _lotCriteria.RatingScale;
                }
                else
                {
                    cmb_BestOfferType.SelectedIndex = _lotCriteria.BestOfferType;
                    if(!string.IsNullOrEmpty(_lotCriteria.Value))
                    {
                    tb_Value.Text = _lotCriteria.Value;
                    }
                    else
                    {
                    tb_Value.Text = string.Empty;
                    }
                }
                chb_ConstraintNotSet.IsChecked = _lotCriteria.ConstraintNotSet;
                chb_ConstraintNotSet_Click(chb_ConstraintNotSet, null);
            }
        }
        /// <summary>
        /// -1 means not set. See the getter, which uses these as fallbacks.
        /// </summary>
        public int LotId { get; set; } = -1;
        public int ParentId { get; set; } = -1;
        public UC_CriteriaExpand()
        {
            InitializeComponent();
        }
        private void chb_ExpanderHeader_Click(object sender, RoutedEventArgs e)
        {
            // Walks up from the checkbox to its Grid and then to the Expander, and takes the
            // Expander's Grid content. A different XAML nesting would make one of these casts null
            // and throw.
            Grid grid = (sender as CheckBox).Parent as Grid;
            Expander parent = grid.Parent as Expander;
            Grid grid_Content = parent.Content as Grid;
            grid_Content.IsEnabled = (sender as CheckBox).IsChecked.Value;
            // The LotCriteria getter runs first and syncs the control values, then the entity is
            // marked as modified.
            LotCriteria.SetModify();
        }
        private void chb_UseRatingScale_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chb = sender as CheckBox;
            // Each Grid child of the checkbox's parent grid is enabled only when rating scale is
            // off. The rating box is enabled and grown to 84 when it is on, and shrunk to 23 when
            // it is off.
            foreach (var item in (chb.Parent as Grid).Children)
            {
                if(item.GetType() == typeof(Grid))
                {
                    (item as Grid).IsEnabled = !chb.IsChecked.Value;
                    tb_RatingScale.IsEnabled = chb.IsChecked.Value;
					if (chb.IsChecked.Value) {
						tb_RatingScale.Height = 84;
					} else {
						tb_RatingScale.Height = 23;
					}
                }
            }
        }

        private void chb_ConstraintNotSet_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chb = sender as CheckBox;
            // When no constraint is set, there is no value to enter.
            tb_Value.IsEnabled = !chb.IsChecked.Value;
        }

        private void cmb_DefaultCriteria_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmb_DefaultCriteria.SelectedIndex != -1)
            {
                // A copy is edited so changes do not alter the entry held in DefaultCriteriaList.
                // The form is then enabled whatever StateFlag the copy has.
                var lotCriteria = (cmb_DefaultCriteria.SelectedItem as LotCriteria).Copy();

                LotCriteria = lotCriteria;
                grid_Main.IsEnabled = true;
            }
        }

        private void tb_WeightingFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text raises TextChanged again. On that second pass nothing is stripped, so
            // the recursion stops. For example, "1a2" becomes "12" and the caret moves to the end.
            string strPreviousText = tb_WeightingFactor.Text;
            if (strPreviousText != "")
            {
                tb_WeightingFactor.Text = Regex.Replace(tb_WeightingFactor.Text, "[^0-9]", "");
                if (strPreviousText != tb_WeightingFactor.Text)
                    tb_WeightingFactor.Select(tb_WeightingFactor.Text.Length, 0);
            }
        }

        private void btn_proofDocumentsEdit_Click(object sender, RoutedEventArgs e)
        {
            // The box is updated only when the dialog returns true (Save). Cancel keeps the old
            // text.
            Wnd_LongTextEdit wnd = new Wnd_LongTextEdit(tb_proofDocuments.Text);
            if (wnd.ShowDialog().Value)
            {
                tb_proofDocuments.Text = wnd.Text;
            }
        }

        private void btn_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit wnd = new Wnd_LongTextEdit(tb_Comment.Text);
            if (wnd.ShowDialog().Value)
            {
                tb_Comment.Text = wnd.Text;
            }
        }

        /// <summary>
        /// Same filtering as the weighting factor box: "5x0" becomes "50".
        /// </summary>
        private void tb_MaxValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            string strPreviousText = tb_MaxValue.Text;
            if (strPreviousText != "")
            {
                tb_MaxValue.Text = Regex.Replace(tb_MaxValue.Text, "[^0-9]", "");
                if (strPreviousText != tb_MaxValue.Text)
                    tb_MaxValue.Select(tb_MaxValue.Text.Length, 0);
            }
        }
    }
}
