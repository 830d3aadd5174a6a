// Written from its callers (declared nowhere in the first commit): "Каталог характеристик по ОКПД" of the main menu; with AllowEdit the rows
// can be changed and saved.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Messages.Entities.Characteristic;

namespace Velvotra.Common.WPF.Characteristic
{
    public class Wnd_CharacteristicDirectory : DirectoryWindow
    {
        private List<OkpdCharacteristic> _characteristics;

        public Wnd_CharacteristicDirectory()
            : base("Каталог характеристик по ОКПД", false, null)
        {
            Fetch = () => _characteristics = ServerProxyCommon.Instance.GetOkpdCharacteristics();
        }

        public bool AllowEdit
        {
            get { return !dgMain.IsReadOnly; }
            set
            {
                dgMain.IsReadOnly = !value;
                if (!value)
                    return;
                var save = new Button { Content = "Сохранить", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(4) };
                save.Click += (s, e) => ServerProxyCommon.Instance.SaveOkpdCharacteristics(_characteristics, new List<int>());
                var panel = new DockPanel();
                DockPanel.SetDock(save, Dock.Top);
                Content = null;
                panel.Children.Add(save);
                panel.Children.Add(dgMain);
                Content = panel;
            }
        }
    }
}
