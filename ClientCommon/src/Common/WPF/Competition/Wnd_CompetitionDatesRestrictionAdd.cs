// Written from its caller: the editor of one competition dates restriction rule (Wnd_CompetitionDatesRestrictions: add, edit).
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Competition
{
    /// <summary>
    /// Поля правила (кроме ключа в первой колонке): DiffParametr - выбор из справочника параметров, остальные - текстом.
    /// «Сохранить» пишет значения в строку: RezultRow - эта строка, AcceptedToSave - признак сохранения.
    /// </summary>
    public class Wnd_CompetitionDatesRestrictionAdd : Window
    {
        private readonly Dictionary<DataColumn, Control> _editors = new Dictionary<DataColumn, Control>();

        public Wnd_CompetitionDatesRestrictionAdd(DataSet dateNames, DataTable parametrs, DataRow row)
        {
            RezultRow = row;
            Title = "Ограничение по датам торгов";
            Width = 500;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(4) };
            for (int i = 1; i < row.Table.Columns.Count; i++)
            {
                DataColumn column = row.Table.Columns[i];
                Control editor;
                if (column.ColumnName == "DiffParametr")
                    editor = new ComboBox { ItemsSource = parametrs.DefaultView, DisplayMemberPath = "Description", SelectedValuePath = "Name", SelectedValue = row[column] as string };
                else
                    editor = new TextBox { Text = row.IsNull(column) ? string.Empty : row[column].ToString() };
                _editors.Add(column, editor);
                var line = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
                line.Children.Add(new Label { Content = column.ColumnName, Width = 180 });
                line.Children.Add(editor);
                panel.Children.Add(line);
            }
            var btnSave = new Button { Content = "Сохранить", Width = 90, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            btnSave.Click += btnSave_Click;
            panel.Children.Add(btnSave);
            Content = panel;
        }

        public DataRow RezultRow { get; private set; }

        public bool AcceptedToSave { get; private set; }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (KeyValuePair<DataColumn, Control> editor in _editors)
                {
                    object value = editor.Value is ComboBox ? ((ComboBox)editor.Value).SelectedValue : ((TextBox)editor.Value).Text;
                    RezultRow[editor.Key] = value == null || value as string == string.Empty ? DBNull.Value : Convert.ChangeType(value, editor.Key.DataType);
                }
                AcceptedToSave = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
