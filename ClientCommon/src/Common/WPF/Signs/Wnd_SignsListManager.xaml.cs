using System;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities.Bases;

namespace Velvotra.Common.WPF.Signs
{
    /// <summary>
    /// Список подписей объекта; список берётся с сервера вызовом, выбранным по режиму
    /// </summary>
    public partial class Wnd_SignsListManager : DXWindow
    {
        private readonly int _id;
        private readonly SignsListMode _mode;

        /// <summary>
        /// Статус объекта (задают торги)
        /// </summary>
        public string ObjectStatus { get; set; }

        public Wnd_SignsListManager(int id, string name, SignsListMode mode)
        {
            _id = id;
            _mode = mode;
            InitializeComponent();
            Title = "Подписи " + name;
        }

        private SignDataClass[] FetchSigns()
        {
            switch (_mode)
            {
                case SignsListMode.Order:
                    return ServerProxyCommon.Instance.GetOrderSignsList(_id);
                case SignsListMode.Competition:
                    return ServerProxyCommon.Instance.GetCompetitionSignsList(_id);
                case SignsListMode.Dogovors:
                    return ServerProxyCommon.Instance.GetDogovorSignsList(_id);
                case SignsListMode.CheckListDoc:
                    return ServerProxyCommon.Instance.GetCheckListDocSignsList(_id);
                case SignsListMode.PurchasePlanDoc:
                    return ServerProxyCommon.Instance.GetPurchasePlanDocSignsList(_id);
                case SignsListMode.PurchasePlan223Doc:
                    return ServerProxyCommon.Instance.GetPurchasePlan223DocSignsList(_id);
                case SignsListMode.TenderPlanDoc:
                    return ServerProxyCommon.Instance.GetTenderPlanDocSignsList(_id);
                case SignsListMode.InterdepartmentalComissionSessionDoc:
                    return ServerProxyCommon.Instance.GetInterdepartmentalComissionSessionDocSignsList(_id);
                default:
                    throw new NotSupportedException("Режим " + _mode + " не поддерживается");
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mgrid.ItemsSource = FetchSigns();
        }
    }
}
