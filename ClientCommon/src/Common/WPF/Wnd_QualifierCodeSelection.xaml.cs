/*
 * Selection dialog over the given QualifierYear rows. OK copies the list's selected rows into
 * SelectedPositions as a List<QualifierYear> and closes with a true result; any other way of
 * closing leaves SelectedPositions null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_QualifierCodeSelection.xaml: выбор строк КБК (QualifierYear)
    /// </summary>
    public partial class Wnd_QualifierCodeSelection : DXWindow
    {
        public List<QualifierYear> Qualifiers { get; private set; }

        /// <summary>
        /// Выбранные строки (List&lt;QualifierYear&gt;)
        /// </summary>
        public object SelectedPositions { get; private set; }

        public Wnd_QualifierCodeSelection(List<QualifierYear> qualifiers)
        {
            Qualifiers = qualifiers;
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // OfType drops any selected item that is not a QualifierYear; an empty selection gives
            // an empty list.
            SelectedPositions = lvQualifiers.SelectedItems.OfType<QualifierYear>().ToList();
            DialogResult = true;
            Close();
        }
    }
}
