/*
 * Extends the individual's detail control with two bottom group boxes and two more related tables.
 * When the base creates an editor, the override of GetFieldContainer sends any column whose name
 * contains "Bookkeeper" or "Worker", in any case, into that group's flow panel instead of the
 * shared field table. Licenses and ContactPersons add or replace their tabs the same way as
 * Accounts.
 */
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Реквизиты соискателя - индивидуального предпринимателя: поля и счета как у физического лица,
    /// плюс лицензии и контактные лица; поля главного бухгалтера (столбцы с "Bookkeeper") - в
    /// groupBox4, поля работников (с "Worker") - в groupBox7.
    /// </summary>
    public class CandidateDetailUserControl3 : CandidateDetailUserControl
    {
        public GroupBox groupBox4 = new GroupBox { Text = "Главный бухгалтер", Dock = DockStyle.Bottom, Height = 80 };
        public GroupBox groupBox7 = new GroupBox { Text = "Работники", Dock = DockStyle.Bottom, Height = 80 };
        private readonly FlowLayoutPanel _bookkeeperFields = new FlowLayoutPanel { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel _workerFields = new FlowLayoutPanel { Dock = DockStyle.Fill };
        private DataTable _licenses;
        private DataTable _contactPersons;

        public CandidateDetailUserControl3()
        {
            groupBox4.Controls.Add(_bookkeeperFields);
            groupBox7.Controls.Add(_workerFields);
            // Both boxes dock at the bottom and are added after the base controls. The field
            // table, added first, fills whatever space remains.
            Controls.Add(groupBox4);
            Controls.Add(groupBox7);
        }

        /// <summary>Справочник статусов соискателя.</summary>
        public DataTable Status { get; set; }

        public DataTable Licenses
        {
            get { return _licenses; }
            set { _licenses = value; AddTable("Лицензии", value); }
        }

        public DataTable ContactPersons
        {
            get { return _contactPersons; }
            set { _contactPersons = value; AddTable("Контактные лица", value); }
        }

        protected override Control GetFieldContainer(DataColumn column)
        {
            // "Bookkeeper" is checked first, so a name containing both words, such as
            // BookkeeperWorkerPhone, lands in the bookkeeper group.
            if (column.ColumnName.IndexOf("Bookkeeper", System.StringComparison.OrdinalIgnoreCase) >= 0)
                return _bookkeeperFields;
            if (column.ColumnName.IndexOf("Worker", System.StringComparison.OrdinalIgnoreCase) >= 0)
                return _workerFields;
            return base.GetFieldContainer(column);
        }
    }
}
