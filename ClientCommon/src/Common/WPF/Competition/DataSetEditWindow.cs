// Added helper for the editor windows written from their callers (provision, commission): the tables of one DataSet on tabs, saved by the server call each window names.
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF
{
	/// <summary>
	/// Таблицы набора данных на вкладках; «Сохранить» передаёт изменения в save и закрывает окно.
	/// </summary>
	public class DataSetEditWindow : Window
	{
		protected DataSet Data;

		public DataSetEditWindow(string title, DataSet data, Action<DataSet> save)
		{
			Title = title;
			Width = 900;
			Height = 550;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			Data = data;
			var tabs = new TabControl();
			foreach (DataTable table in data.Tables)
				tabs.Items.Add(new TabItem { Header = table.TableName, Content = new DataGrid { ItemsSource = table.DefaultView, AutoGenerateColumns = true, CanUserAddRows = false } });
			var saveButton = new Button { Content = "Сохранить", Width = 100, Margin = new Thickness(4) };
			saveButton.Click += (s, e) =>
			{
				try
				{
					DataSet changes = Data.GetChanges();
					if (changes != null)
						save(changes);
					Close();
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			};
			var panel = new DockPanel();
			DockPanel.SetDock(saveButton, Dock.Bottom);
			saveButton.HorizontalAlignment = HorizontalAlignment.Right;
			panel.Children.Add(saveButton);
			panel.Children.Add(tabs);
			Content = panel;
		}
	}
}
