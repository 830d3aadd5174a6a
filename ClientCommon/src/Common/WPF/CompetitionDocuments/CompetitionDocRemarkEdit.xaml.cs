/*
 * A dialog that creates a remark on a competition document or edits an existing one. It also shows
 * a list of reusable remark samples, which can be copied into the text box, added, edited or
 * deleted. Both constructors load the samples from the server through RefreshData, and every
 * change to a sample calls it again to rebind the list. Saving writes the remark only when its
 * text changed and the local permissions allow it, then closes the window. The expander handlers
 * and window state handlers share _storedHeight and resize two grid rows so the sample area can be
 * folded away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Velvotra.Messages.CompetitionDocuments;
using Velvotra.Security;

namespace Velvotra.Common.WPF.CompetitionDocuments
{
    /// <summary>
    /// Interaction logic for Wnd_CompetitionDocRemarkEdit.xaml
    /// </summary>
    public partial class Wnd_CompetitionDocRemarkEdit
    {
        /// <summary>
        /// The remark being created or edited; Save copies the text box into it before sending it
        /// to the server.
        /// </summary>
        private CompetitionDocRemark _entity;
        /// <summary>
        /// Chooses in btn_Save_Click between WriteCompetitionDocRemark for a new remark and
        /// EditCompetitionDocRemark for an existing one.
        /// </summary>
        private Boolean _isNew;

        /// <summary>
        /// Starts a new remark bound to the given document id; the text box starts empty.
        /// </summary>
        public Wnd_CompetitionDocRemarkEdit(Int32 docId)
        {
            _entity = new CompetitionDocRemark();
            _entity.DocId = docId;
            _isNew = true;
            InitializeComponent();
            // RefreshData runs after InitializeComponent because it uses sampleList, which exists
            // only once the XAML is loaded.
            RefreshData();
        }

        public Wnd_CompetitionDocRemarkEdit(CompetitionDocRemark entity)
        {
            _entity = entity;
            _isNew = false;            
            InitializeComponent();
            RefreshData();
            // The text box is filled only after InitializeComponent, because topTextBox exists
            // only from then.
            topTextBox.Text = _entity.RemarkText;
        }

        List<CompetitionDocRemarkSample> samples;
      
        private void RefreshData()
        {
            // Clearing the source first makes the list rebind, so a freshly loaded set of samples
            // is shown.
            sampleList.ItemsSource = null;
            samples = (from x in ServerProxyCommon.Instance.GetRemarkSamples() select x).ToList();
            sampleList.ItemsSource = samples;                       
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // An unchanged text sends nothing to the server, though the window still closes below.
            if (_entity.RemarkText != topTextBox.Text)
            {
                // The text is stored on _entity before the permission check, so a denied save
                // still leaves the new text on that object.
                _entity.RemarkText = topTextBox.Text;
                if (_isNew)
                {
                    //Добавление замечания
                    if (PermissionSet.LocalPermissions["CompDoc", "AddCompetitionDocRemarks"])
                    {
                        ServerProxyCommon.Instance.WriteCompetitionDocRemark(_entity);
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Недостаточно прав!", "Замечания к документу по торгам", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    //редактирование замечания
                    if (PermissionSet.LocalPermissions["CompDoc", "EditCompetitionDocRemarks"] || (PermissionSet.LocalPermissions["CompDoc", "EditMyCompetitionDocRemarks"] && _entity.IsMine))
                    {
                        ServerProxyCommon.Instance.EditCompetitionDocRemark(_entity);
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Недостаточно прав!", "Замечания по документам к торгам", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            // Reached on every path, including a denied save, so the window closes whatever the
            // outcome.
            this.Close();
        }

        /// <summary>
        /// Copies the selected sample's text over the whole text box; with no selection nothing
        /// happens.
        /// </summary>
        private void use_Click(object sender, RoutedEventArgs e)
        {
            if (sampleList.SelectedItem != null)
            {
                CompetitionDocRemarkSample sample = (CompetitionDocRemarkSample)sampleList.SelectedItem;
                topTextBox.Text = sample.RemarkText;
            }
        }

        /// <summary>
        /// Double-clicking a sample does the same as the Use button.
        /// </summary>
        private void sampleList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sampleList.SelectedItem != null)
            {
                CompetitionDocRemarkSample sample = (CompetitionDocRemarkSample)sampleList.SelectedItem;
                topTextBox.Text = sample.RemarkText;
            }
        }

        /// <summary>
        /// The sample window decides between writing and editing by the sample's ID; the list
        /// reloads only on a true DialogResult, which that window sets after saving.
        /// </summary>
        private void btn_AddSample_Click(object sender, RoutedEventArgs e)
        {
            Wnd_CompetitionDocRemarkSampleEdit window = new Wnd_CompetitionDocRemarkSampleEdit(new CompetitionDocRemarkSample());
            if (window.ShowDialog() == true)
            {
                RefreshData();
            }
        }

        private void edit_Click(object sender, RoutedEventArgs e)
        {
            if (sampleList.SelectedItem != null)
            {
                // The selected sample object itself is passed, so a saved edit changes it in place
                // before RefreshData reloads the list from the server.
                Wnd_CompetitionDocRemarkSampleEdit window = new Wnd_CompetitionDocRemarkSampleEdit((CompetitionDocRemarkSample)sampleList.SelectedItem);
                if (window.ShowDialog() == true)
                {
                    RefreshData();
                }
            }
        }

        private void btn_DeleteSample_Click(object sender, RoutedEventArgs e)
        {
            if (sampleList.SelectedItem != null)
            {
                CompetitionDocRemarkSample sample = (CompetitionDocRemarkSample)sampleList.SelectedItem;
                // Any answer other than No counts as consent to delete.
                if (DXMessageBox.Show(this, "Вы действительно хотите удалить данный шаблон?", "Редактирование замечания к документам по торгам", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                {
                    ServerProxyCommon.Instance.DeleteRemarkSample(sample);
                    RefreshData();
                }
            }
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Holds row2's height, taken when the expander collapses in a maximized window, so that
        /// expanding can give that space back to row1; window_StateChanged sets it to 300 when the
        /// window is maximized while collapsed.
        /// </summary>
        double _storedHeight;

        private void exp_Collapsed(object sender, RoutedEventArgs e)
        {
            window.MinHeight = 375;           

            if (window.WindowState == WindowState.Maximized) //maximized, просто восстанавливаем все назад
            {
                _storedHeight = row2.ActualHeight;

                // Example: with row1 at 300 and row2 at 250, row1 becomes 300 + 250 - 23 = 527,
                // taking over row2's space.
                row1.Height = new GridLength(row1.ActualHeight + row2.ActualHeight - 23);
            }
            else //обычное окно
            {
                // In a normal window the window shrinks to fit its content instead of resizing the
                // rows.
                SizeToContent = SizeToContent.Height;
            }


        }

        private void exp_Expanded(object sender, RoutedEventArgs e)
        {
            window.MinHeight = 600;
            row2.Height = new GridLength(210, GridUnitType.Star);

            if (window.WindowState == WindowState.Maximized) //maximized, просто восстанавливаем все назад
            {
                // Reverses the collapse: with row1 at 527 and _storedHeight at 250, row1 goes back
                // to 527 - 250 + 23 = 300, and row2, reset to a star height above, takes the freed
                // space.
                row1.Height = new GridLength(row1.ActualHeight - _storedHeight + 23);
            }
            else //обычное окно
            {
                SizeToContent = SizeToContent.Height;
            }
        }

        private void window_StateChanged(object sender, EventArgs e)
        {
            if (window.WindowState == WindowState.Maximized) //maximized, просто восстанавливаем все назад
            {
                if (!exp.IsExpanded)
                {
                    // Maximizing while collapsed gives row2 a small star share and sets
                    // _storedHeight, so a later expand has a value to subtract.
                    row2.Height = new GridLength(8, GridUnitType.Star);
                    _storedHeight = 300;
                }
            }
            else if (window.WindowState == WindowState.Normal) //обычное окно
            {
                // Going back to a normal window resets row1 to a star height and lets the window
                // size itself to its content in both directions.
                row1.Height = new GridLength(270, GridUnitType.Star);
                SizeToContent = SizeToContent.WidthAndHeight;
            }
        }

        private void window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (window.WindowState == WindowState.Normal && !exp.IsExpanded) //обычное окно
            {

                // Keeps row2 at a small star share after every resize while the window is normal
                // and the expander is collapsed.
                row2.Height = new GridLength(22, GridUnitType.Star);


            }
        }
    }
}
