// Written from its caller Wnd_CompetitionCommissionOperator: one chat tab of the online session.
using System.Windows;
using DevExpress.Xpf.Docking;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Вкладка чата с членом комиссии ComMemberId (-1 - всем пользователям); Text - переписка,
    /// которую показывает шаблон ChatPanelTemplate.
    /// </summary>
    public class ChatLayoutPanel : LayoutPanel
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ChatLayoutPanel), new PropertyMetadata(string.Empty));

        public int ComMemberId { get; set; }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
