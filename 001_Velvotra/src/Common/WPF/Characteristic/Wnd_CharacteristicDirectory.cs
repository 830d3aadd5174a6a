// Written from its callers (declared nowhere in the first commit): "Каталог характеристик по ОКПД" of the main menu; with AllowEdit the rows
// can be changed, deleted and saved.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvotra.Messages.Entities.Characteristic;

namespace Velvotra.Common.WPF.Characteristic
{
    public class Wnd_CharacteristicDirectory : DirectoryWindow
    {
        // характеристики, как их прислал сервер: удаленные строки - те из них, которых нет в таблице
        private List<OkpdCharacteristic> _fetched;

        public Wnd_CharacteristicDirectory()
            : base("Каталог характеристик по ОКПД", false, null)
        {
            Fetch = () =>
            {
                var characteristics = ServerProxyCommon.Instance.GetOkpdCharacteristics();
                _fetched = new List<OkpdCharacteristic>(characteristics);
                return characteristics;
            };
        }

        public bool AllowEdit
        {
            get { return !dgMain.IsReadOnly; }
            set
            {
                dgMain.IsReadOnly = !value;
                if (!value)
                    return;
                dgMain.RowEditEnding += (s, e) =>
                {
                    if (e.EditAction == DataGridEditAction.Commit)
                        ((OkpdCharacteristic)e.Row.Item).SetChanged();
                };
                var delete = new Button { Content = "Удалить", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(4) };
                delete.Click += (s, e) => ApplicationCommands.Delete.Execute(null, dgMain);
                var save = new Button { Content = "Сохранить", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(4) };
                save.Click += (s, e) => Save();
                var buttons = new StackPanel { Orientation = Orientation.Horizontal };
                buttons.Children.Add(delete);
                buttons.Children.Add(save);
                var content = (UIElement)Content;
                Content = null;
                var panel = new DockPanel();
                DockPanel.SetDock(buttons, Dock.Top);
                panel.Children.Add(buttons);
                panel.Children.Add(content);
                Content = panel;
            }
        }

        /// <summary>
        /// Характеристики в таблице и ОКПД (NodeId) удаленных из нее характеристик
        /// </summary>
        private void Save()
        {
            dgMain.CommitEdit(DataGridEditingUnit.Row, true);
            var characteristics = dgMain.Items.OfType<OkpdCharacteristic>().ToList();
            var deletedOkpd = _fetched.Except(characteristics).Select(x => x.Okpd.NodeId).ToList();
            ServerProxyCommon.Instance.SaveOkpdCharacteristics(characteristics, deletedOkpd);
            RefreshData();
        }
    }
}
