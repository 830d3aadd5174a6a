// Written from its callers: the chooser of a new substantiation method type.
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.PriceSubstantiations
{
    /// <summary>
    /// Выбор одного из доступных типов метода обоснования; выбранный в SelectedMethodType после DialogResult == true.
    /// </summary>
    public partial class Wnd_SubstantiationMethodType : DXWindow
    {
        public Wnd_SubstantiationMethodType(Dictionary<SubstantiationMethodType, string> methodTypes)
        {
            InitializeComponent();
            lbMethodTypes.ItemsSource = methodTypes;
            lbMethodTypes.SelectedIndex = 0;
        }

        public SubstantiationMethodType SelectedMethodType { get; private set; }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (lbMethodTypes.SelectedItem == null)
                return;
            SelectedMethodType = ((KeyValuePair<SubstantiationMethodType, string>)lbMethodTypes.SelectedItem).Key;
            DialogResult = true;
        }
    }
}
