using DevExpress.Xpf.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Interaction logic for UC_Plan.xaml
    /// </summary>
    public partial class UC_Plan : CustomUserControl, ITools
    {
        /// <summary>
        /// Свойство зависимости состояния загрузки данных
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
        DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(UC_Plan),
        new PropertyMetadata(false));

        /// <summary>
        /// Имя строки с номерами позиций для каждого отображаемого отдела
        /// </summary>
        private static string _positionRootIdName = "Root_Id";

        /// <summary>
        /// Метод обработки перед обновлением
        /// </summary>
        /// <param name="s">Объект события</param>
        /// <param name="e">Аргументы события</param>
        private void BeforeRefreshHandler(object s, EventArgs e)
        {
            // Runs before every refresh, so the column filter row values are brought up to date
            // before the grid reloads its positions. The sender and event arguments are not read,
            // so this handler behaves the same whichever source raises the event.
            RefreshAutoFilterRowValues();
        }
    }
}
