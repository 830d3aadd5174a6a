using System.Windows;

namespace Velvotra.Client.Operator.WPF.OfferPrice
{
    /// <summary>
    /// Просмотр ценового предложения (кнопка «Просмотр» реестра предложений) с переходом к его документам.
    /// </summary>
    public partial class Wnd_OfferPriceEdit
    {
        public Wnd_OfferPriceEdit()
        {
            InitializeComponent();
        }

        public Velvotra.Messages.Entities.OfferPrice OfferPrice { get; set; }

        private void btnDocuments_OnClick(object sender, RoutedEventArgs e)
        {
            if (OfferPrice != null)
                new Wnd_OfferPriceDocuments(OfferPrice.Id) { Owner = this }.ShowDialog();
        }
    }
}
