using System;
using System.Data;
using System.Windows;

namespace CompetiotionOrdersLibrary.CommissionSession
{
    /// <summary>
    /// Тип, дата и место заседания комиссии: новое заседание или правка выбранного (Wnd_SelectCommissionSeission).
    /// </summary>
    public partial class Wnd_CommissionSessionEdit : Window
    {
        public int CommissionSessionId { get; set; }

        public int SessionTypeIdValue { get; set; }

        public DateTime DateValue { get; set; } = DateTime.Now;

        public string PlaceValue { get; set; } = string.Empty;

        /// <summary>
        /// Таблица SessionTypes из данных LoadCommissionSessions.
        /// </summary>
        public DataTable SessionTypesData { get; set; }

        public Wnd_CommissionSessionEdit()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
