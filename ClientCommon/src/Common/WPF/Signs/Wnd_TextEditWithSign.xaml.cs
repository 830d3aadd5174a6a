using System.Windows;
using Velvotra.Messages.Entities.Bases;

namespace Velvotra.Common.WPF.Signs
{
    /// <summary>
    /// Просмотр подписанного комментария вместе с данными подписи
    /// </summary>
    public partial class Wnd_TextEditWithSign : Window
    {
        public Wnd_TextEditWithSign(SignDataClass signData)
        {
            DataContext = signData;
            InitializeComponent();
        }
    }
}
