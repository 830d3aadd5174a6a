// Written from its callers: "Сводная таблица" of the main menu (hidden there).
using System;
using System.Data;
using System.Windows;
using DevExpress.Xpf.PivotGrid;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Сводная таблица по данным сервера: поля-числа - в области данных, остальные поля - в области строк
    /// </summary>
    public class Wnd_PivotGridViewer : Window
    {
        private readonly PivotGridControl pivotGrid = new PivotGridControl();

        public Wnd_PivotGridViewer()
        {
            Title = "Сводная таблица";
            Width = 800;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = pivotGrid;
            Loaded += (s, e) => LoadData();
        }

        private void LoadData()
        {
            DataSet data = ServerProxyCommon.Instance.GetPivotGridData();
            if (data == null || data.Tables.Count == 0)
                return;
            DataTable table = data.Tables[0];
            foreach (DataColumn column in table.Columns)
            {
                TypeCode type = Type.GetTypeCode(column.DataType);
                bool isNumber = type >= TypeCode.SByte && type <= TypeCode.Decimal;
                pivotGrid.Fields.Add(new PivotGridField { FieldName = column.ColumnName, Area = isNumber ? FieldArea.DataArea : FieldArea.RowArea });
            }
            pivotGrid.DataSource = table;
        }
    }
}
