// Written from its callers: the requirement attributes (Uniform_Head) of a competition (UC_Competitions, UC_ZMOCompetitions).
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.Competitions
{
    /// <summary>
    /// Атрибуты (требования) сущности в UC_Uniform_Head: GetUniform_Head, сохранение - SetUniform_Head.
    /// </summary>
    public class Wnd_Uniform_Head : Window
    {
        private readonly Uniform_Head.TypeEnum _type;
        private readonly int _entityId;
        private readonly UC_Uniform_Head _uniformHead = new UC_Uniform_Head();

        public Wnd_Uniform_Head(Uniform_Head.TypeEnum type, int entityId)
        {
            _type = type;
            _entityId = entityId;
            Title = "Требования";
            Width = 800;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _uniformHead.Initialize(true, type, ServerProxyCommon.Instance.GetUniform_Head(type, entityId).ToList());

            var btnSave = new Button { Content = "Сохранить", Width = 100, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            btnSave.Click += btnSave_Click;
            var panel = new DockPanel();
            DockPanel.SetDock(btnSave, Dock.Bottom);
            panel.Children.Add(btnSave);
            panel.Children.Add(_uniformHead);
            Content = panel;
        }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ServerProxyCommon.Instance.SetUniform_Head(_type, _entityId, _uniformHead.Items.ToArray()))
                    DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
