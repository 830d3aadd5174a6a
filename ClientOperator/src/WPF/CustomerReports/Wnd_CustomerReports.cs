/*
 * Builds read-only windows that show one customer report. The base constructor fetches the report
 * by id, then adds its common fields as caption and read-only text box pairs to one scrolling
 * vertical panel, and ends with a grid of attachments. Each derived constructor then appends its
 * own section. Because the base constructor finishes first, that section always comes after the
 * attachments. When the server returns no report, the panel stays empty and each derived
 * constructor stops at its own null check.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF
{
    /// <summary>
    /// Просмотр отчета заказчика (UC_CustomerReports, кнопка "Просмотр"): общие сведения отчета, его часть и вложения.
    /// </summary>
    public abstract class Wnd_CustomerReportViewBase : Window
    {
        /// <summary>
        /// Set once in the base constructor and may be null, so derived constructors read it
        /// through null-conditional access.
        /// </summary>
        protected readonly CustomerReport Report;
        /// <summary>
        /// Every row goes into this panel in call order, so the order of the AddField and AddList
        /// calls is the order on screen.
        /// </summary>
        private readonly StackPanel _fields = new StackPanel();

        protected Wnd_CustomerReportViewBase(int customerReportId, string title)
        {
            // The report comes back from this call before any content is set up, so every AddField
            // below reads an already loaded object.
            Report = ServerProxyCommon.Instance.GetCustomerReport(customerReportId);
            Title = title;
            Width = 700;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Only the panel scrolls, so a long report fits inside the fixed 700 by 600 window.
            Content = new ScrollViewer { Content = _fields };
            // With no report, the window still opens, with an empty panel.
            if (Report == null)
                return;
            AddField("Номер в ЕИС", Report.EisId);
            AddField("Дата документа", Report.DocDate?.ToShortDateString());
            AddField("Дата публикации", Report.DocPublishDate?.ToShortDateString());
            AddField("Версия", Report.Version?.ToString());
            AddField("Заказчик", Report.PublishCustomerName);
            AddField("Подписант", Report.Fio);
            AddField("Должность подписанта", Report.SignerPosition);
            AddField("Ссылка", Report.Href);
            AddField("Причина изменения", Report.ModificationReason);
            // The invalidation date and reason are added only for a report marked invalid.
            if (Report.IsInvalid)
            {
                AddField("Признан недействительным", Report.InvalidPublishDate?.ToShortDateString());
                AddField("Причина", Report.InvalidReason);
            }
            AddList("Вложения", Report.Attachments, "FileName", "DocDescription", "DocDate", "Uri");
        }

        /// <summary>
        /// Each call adds two children: a caption with a 4-unit top gap and a read-only box. A null
        /// value is shown as an empty box.
        /// </summary>
        protected void AddField(string label, string value)
        {
            _fields.Children.Add(new TextBlock { Text = label, Margin = new Thickness(4, 4, 4, 0) });
            _fields.Children.Add(new TextBox { Text = value ?? string.Empty, IsReadOnly = true, Margin = new Thickness(4, 0, 4, 0) });
        }

        /// <summary>
        /// Each name in columns is both the binding path and the header text, in the order given. A
        /// path missing on the item type leaves its cells empty rather than throwing. The 8-unit
        /// top gap sets lists apart from plain fields.
        /// </summary>
        protected void AddList(string label, IEnumerable items, params string[] columns)
        {
            _fields.Children.Add(new TextBlock { Text = label, Margin = new Thickness(4, 8, 4, 0) });
            var grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, ItemsSource = items, Margin = new Thickness(4, 0, 4, 0) };
            foreach (var column in columns)
                grid.Columns.Add(new DataGridTextColumn { Header = column, Binding = new System.Windows.Data.Binding(column) });
            _fields.Children.Add(grid);
        }
    }

    /// <summary>
    /// Отчет заказчика о заключении контракта с единственным подрядчиком
    /// </summary>
    public class Wnd_CustomerReportsSingleContractor : Wnd_CustomerReportViewBase
    {
        public Wnd_CustomerReportsSingleContractor(int customerReportId)
            : base(customerReportId, "Отчет о заключении контракта с единственным подрядчиком")
        {
            var part = Report?.SingleContractors;
            if (part == null)
                return;
            AddField("Заказчик по контракту", part.CustomerName);
            AddField("Номер закупки", part.PurchaseNumber);
            AddField("Реестровый номер контракта", part.ContractRegNumber);
            AddField("Номер лота", part.LotNumber?.ToString());
            // Trim drops the space left by a missing part, for example a null code and the name
            // "X" give "X", and both null give an empty string.
            AddField("Основание", string.Format("{0} {1}", part.ReasonCode, part.ReasonName).Trim());
        }
    }

    /// <summary>
    /// Отчет заказчика об объеме закупок у субъектов малого предпринимательства (отчет несет только общие сведения)
    /// </summary>
    public class Wnd_CustomerReportsSmallBusiness : Wnd_CustomerReportViewBase
    {
        public Wnd_CustomerReportsSmallBusiness(int customerReportId)
            : base(customerReportId, "Отчет об объеме закупок у субъектов малого предпринимательства")
        {
        }
    }

    /// <summary>
    /// Отчет заказчика об исполнении контракта
    /// </summary>
    public class Wnd_CustomerReportContractExecution : Wnd_CustomerReportViewBase
    {
        public Wnd_CustomerReportContractExecution(int customerReportId)
            : base(customerReportId, "Отчет об исполнении контракта")
        {
            var part = Report?.ContractExecution;
            if (part == null)
                return;
            AddField("Заказчик по контракту", part.CustomerName);
            AddField("Реестровый номер контракта", part.ContractRegNumber);
            AddField("Идентификационный код закупки", part.PurchaseCode);
            // The lists sit between the fields, in the order of these calls.
            AddList("Объекты закупки", part.Products, "OKPD", "Name", "FinancesNames");
            AddList("Поставщики", part.Suppliers, "Fullname", "INN", "KPP", "Address", "Phone", "Email", "Status");
            AddField("Срок исполнения по контракту", part.ProvideContractDate?.ToShortDateString());
            AddField("Фактический срок исполнения", part.ProvideExecutionDate?.ToShortDateString());
            // N2 formats with group separators and two decimals in the current culture, for
            // example 1234.5 becomes "1,234.50" under en-US.
            AddField("Цена контракта", part.PriceByContract?.ToString("N2"));
            AddField("Оплачено", part.PriceExecution?.ToString("N2"));
            AddField("Документ об оплате", part.PriceDocument);
        }
    }
}
