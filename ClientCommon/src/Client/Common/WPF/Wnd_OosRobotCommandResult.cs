// Written from its caller Wnd_OosRobotCommand: the results of one robot command.
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Velvotra.Common;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Результаты команды робота ООС (строки GetOosRobotCommandResults) списком.
    /// </summary>
    public class Wnd_OosRobotCommandResult : DXWindow
    {
        /// <summary>
        /// Действие по результатам выполнено - список команд надо обновить (сбрасывает Wnd_OosRobotCommand)
        /// </summary>
        public static bool ActionWasPressed { get; set; }

        private Wnd_OosRobotCommandResult(DataTable results, bool isEnd, DataRowView command)
        {
            Title = "Результат команды " + command["id"];
            Width = 800;
            Height = 500;
            Content = new DataGrid
            {
                ItemsSource = results == null ? null : results.DefaultView,
                IsReadOnly = true,
                AutoGenerateColumns = true
            };
        }

        public static void ShowWindow(object owner, DataTable results, bool isEnd, DataRowView command)
        {
            var wnd = new Wnd_OosRobotCommandResult(results, isEnd, command);
            GlobalOperatorInfo.Owner(wnd, owner);
            wnd.Show();
        }
    }
}
