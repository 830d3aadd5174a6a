/*
 * Shows a filters-and-sorting control in a small, sizable tool window that it fills. The grid
 * given to the constructor, or set through CurrentDataGrid, is passed straight to that control,
 * which keeps it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Velvotra.Common
{
    /// <summary>
    /// Окно фильтров и сортировки
    /// </summary>
    public class FiltersAndSortingForm : Form
    {
        private UC_FiltersAndSortingForm uC_FiltersAndSortingForm;

        public FiltersAndSortingForm( Form parentForm, DataGrid dg)
        {
            // With a null parent the form is left without an owner.
            if (parentForm != null)
                this.Owner = parentForm;

            InitializeComponent();

            // This must follow InitializeComponent, which creates the control and sets its grid to
            // null. Assigning the grid earlier would fail on the missing control.
            this.uC_FiltersAndSortingForm.CurrentDataGrid = dg;
        }

        /// <summary>
        /// Текущий DataGrid
        /// </summary>
        public DataGrid CurrentDataGrid
        {
            set
            {
                this.uC_FiltersAndSortingForm.CurrentDataGrid = value;
            }
            get
            {
                return this.uC_FiltersAndSortingForm.CurrentDataGrid;
            }
        }



        #region Инициализация формы
        private void InitializeComponent()
        {
            this.uC_FiltersAndSortingForm = new Velvotra.Common.UC_FiltersAndSortingForm();
            this.SuspendLayout();
            // 
            // uC_FiltersAndSortingForm
            // 
            this.uC_FiltersAndSortingForm.CurrentDataGrid = null;
            this.uC_FiltersAndSortingForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uC_FiltersAndSortingForm.Enabled = false;
            this.uC_FiltersAndSortingForm.Location = new System.Drawing.Point(0, 0);
            this.uC_FiltersAndSortingForm.Name = "uC_FiltersAndSortingForm";
            this.uC_FiltersAndSortingForm.Size = new System.Drawing.Size(272, 46);
            this.uC_FiltersAndSortingForm.TabIndex = 0;

            // 
            // FiltersAndSortingForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(272, 46);
            this.Controls.Add(this.uC_FiltersAndSortingForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(0, 72);
            this.Name = "FiltersAndSortingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Фильтры и сортировка";
            this.ResumeLayout(false);
        }
        #endregion

    }// end public class FiltersAndSortingForm : Form
}
