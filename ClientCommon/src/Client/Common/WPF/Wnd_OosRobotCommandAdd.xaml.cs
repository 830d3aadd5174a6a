/*
 * Runs a dialog where the operator picks a robot command from a server-supplied list, reads its
 * description and fills in parameter values in a table. Command names and descriptions are fetched
 * once and kept in static dictionaries shared by every window. Each command's parameter table is
 * also cached statically the first time that command is selected. Selecting a command rebinds the
 * grid to that table and raises change notifications. ParametrsString then turns the entered
 * values into one string.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvotra.Client.Common.WPF
{
	/// <summary>
	/// Interaction logic for Wnd_OosRobotCommandAdd.xaml
	/// </summary>
	public partial class Wnd_OosRobotCommandAdd : DevExpress.Xpf.Core.DXWindow, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		#region private Dictionary<string, string> _commandsDescriptions;

		/// <summary>
		/// Static and shared by all windows; it is filled together with _commandsName in the
		/// constructor, so it is set once any window has been built.
		/// </summary>
		static Dictionary<string, string> _commandsDescriptions;

		#endregion

		#region public Dictionary<string, string> CommandsName

		static Dictionary<string, string> _commandsName;

		public Dictionary<string, string> CommandsName
		{
			get { return _commandsName; }
			set
			{
				_commandsName = value;

				OnPropertyChanged("CommandsName");
			}
		}

		#endregion

		#region private DataTable _commandParametrs;

		DataTable _commandParametrs;

		#endregion

		#region public DataTable CommandParametrs

		public DataTable CommandParametrs
		{
			get { return _commandParametrs; }
			set
			{
				_commandParametrs = value;

				OnPropertyChanged("CommandParametrs");
			}
		}

		#endregion

		#region public bool HasAcceptedCommand

		public bool HasAcceptedCommand
		{
			get { return !string.IsNullOrEmpty(AcceptedCommand); }
		}

		#endregion

		#region public string AcceptedCommand { get; set; }

		public string AcceptedCommand { get; set; }

		#endregion

		public Wnd_OosRobotCommandAdd()
		{
			InitializeComponent();

			// Loads only for the first window in the process. Each info entry supplies a key at
			// index 0, a display name at 1 and a description at 2. A duplicate key makes
			// ToDictionary throw.
			if (_commandsName == null)
			{
				var commands = ServerProxyCommon.Instance.GetOosRobotCommandsInfo();

				_commandsName = commands.ToDictionary(x => x[0], x => x[1]);
				_commandsDescriptions = commands.ToDictionary(x => x[0], x => x[2]);
			}

			OnPropertyChanged("CommandsName");


			GlobalOperatorInfo.SetStartPosAndSize(this);
			// Customer mode defaults to true and is switched off only when this permission is
			// granted.
			if (Security.PermissionSet.LocalPermissions["System", "OosRobotCommand"])
			{
				_IsCustomerMode = false;
			}
		}
		bool _IsCustomerMode = true;
		public bool IsCustomerMode
		{
			get { return _IsCustomerMode; }
		}
		public bool IsCustomerModeInverse
		{
			get { return !IsCustomerMode; }
		}
		public string ParametrsString
		{
			get
			{
				// In customer mode a single parameter row yields just its value, for example "5".
				// Any other case yields "Name=Value" pairs, each followed by ";".
				if (IsCustomerMode && CommandParametrs.Rows.Count == 1)
				{
					return (CommandParametrs
												.Rows
												.Cast<DataRow>()
												.FirstOrDefault()
												?["ParametrValue"]?.ToString()) ?? "";
				}
				// Line breaks and semicolons inside a value become commas so they cannot be read
				// as separators. For example, rows A="1" and B="x\ny;z" give "A=1;B=x,y,z;". An
				// empty table gives ";".
				return string.Join(";", CommandParametrs
												.Rows
												.Cast<DataRow>()
												.Select(x => x["Name"]?.ToString()
															+ "="
															+ x["ParametrValue"]?.ToString()?.Replace("\r\n", "\n").Replace("\n", ",").Replace(";", ",")))
											 + ";";
			}
		}

		private static Dictionary<string, DataTable> _CommandParametrs;

		#region Событие выбора команды (Command_OnSelectedIndexChanged)

		private void Command_OnSelectedIndexChanged(object sender, RoutedEventArgs e)
		{
			var combobox = sender as DevExpress.Xpf.Editors.ComboBoxEdit;

			if (combobox != null)
			{
				if (_CommandParametrs == null)
				{
					_CommandParametrs = new Dictionary<string, DataTable>();
				}

				var selectedCommand = ((KeyValuePair<string, string>)combobox.SelectedItem).Key;

				// The same DataTable instance is stored and reused, so values typed earlier remain
				// when the command is selected again.
				if (!_CommandParametrs.ContainsKey(selectedCommand))
				{
					_CommandParametrs.Add(selectedCommand,
						ServerProxyCommon.Instance.GetOosrobotCommandParametrs(selectedCommand));
				}

				CommandParametrs = _CommandParametrs[selectedCommand];

				if (_commandsDescriptions.ContainsKey(selectedCommand) && !string.IsNullOrWhiteSpace(_commandsDescriptions[selectedCommand]))
				{
					// The stored description holds literal backslash-n pairs, which are turned
					// into real line breaks here.
					CommandDescription_TextBox.Text = _commandsDescriptions[selectedCommand]?.Replace("\\n", "\n");
					CommandDescription_TextBox.Visibility = Visibility.Visible;
				}
				else
				{
					CommandDescription_TextBox.Visibility = Visibility.Collapsed;
				}
			}

			// Adds the editable value column to the cached table only once.
			if (!CommandParametrs.Columns.Contains("ParametrValue"))
			{
				CommandParametrs.Columns.Add("ParametrValue");
			}

			OnPropertyChanged("CommandParametrs");
			OnPropertyChanged("HasAcceptedCommand");
		}

		#endregion

		private void Accept_OnClick(object sender, RoutedEventArgs e)
		{
			// In a modal WPF window, setting DialogResult also closes it.
			DialogResult = true;
		}

		private void Cancel_OnClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void ComboBoxTemplate_Loaded(object sender, RoutedEventArgs e)
		{
			var combobox = sender as ComboBox;
			// ComboBoxDictionary holds "key=value" pairs separated by ";", for example " a = 1
			// ;b=2", which becomes {a:1, b:2}.
			var items = (combobox.DataContext as DataRowView).Row["ComboBoxDictionary"].ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			var source = new Dictionary<string, string>();

			foreach (var item in items)
			{
				var pair = item.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

				// An item without "=" maps to itself, because First and Last are then the same. A
				// repeated key throws.
				source.Add(pair.First().Trim(), pair.Last().Trim());
			}

			combobox.ItemsSource = source;
		}
	}
}
