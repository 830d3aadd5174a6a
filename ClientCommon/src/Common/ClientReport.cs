using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    /// <summary>
    /// Формирование отчета сервера на клиенте; List - отчеты, доступные пользователю
    /// (загружаются с сервера при первом обращении).
    /// </summary>
    public class ClientReport
    {
        private static ReportList _list;

        public static ReportList List
        {
            get { return _list ?? (_list = new ReportList(ServerProxyCommon.Instance.GetReportsList())); }
        }

        public readonly Report _report;

        public ClientReport(Report report)
        {
            _report = report;
        }

        public ReportParameterCollection Parameters
        {
            get { return _report.Parameters; }
        }

        /// <summary>
        /// Отчет в формате format; ответ сервера, начинающийся с "Err", - текст ошибки.
        /// </summary>
        public ReportRenderResult Render(string format)
        {
            byte[] data = ServerProxyCommon.Instance.GetReport(_report, format);
            if (data == null || (data.Length >= 3 && Encoding.ASCII.GetString(data, 0, 3) == "Err"))
            {
                return new ReportRenderResult { Error = ReportRenderResult.RenderError.Unknown };
            }
            return new ReportRenderResult { Error = ReportRenderResult.RenderError.None, ReportBody = data };
        }

        /// <summary>
        /// Отчет в формате format; сервер формирует его не дольше timeout, иначе TooLong.
        /// </summary>
        public ReportRenderResult Render(string format, int timeout)
        {
            return ServerProxyCommon.Instance.RenderReport(_report, format, timeout);
        }

        /// <summary>
        /// Запрос на формирование отчета в фоне; Id запроса на сервере (null - запрос не принят).
        /// </summary>
        public int? SendReportCreationRequest(string format, bool separateInteractionPanel)
        {
            return ServerProxyCommon.Instance.SendReportCreationRequest(_report, format, separateInteractionPanel);
        }

        public class ReportList : List<Report>
        {
            public ReportList(IEnumerable<Report> reports) : base(reports ?? new Report[0])
            {
            }

            public Report this[string name]
            {
                get { return Find(r => r.Name == name); }
            }

            /// <summary>Первый отчет раздела mappingCatalog или null.</summary>
            public Report GetReportByMappingCatalog(string mappingCatalog)
            {
                return this.FirstOrDefault(r => r.MappingCatalog == mappingCatalog);
            }
        }
    }
}
