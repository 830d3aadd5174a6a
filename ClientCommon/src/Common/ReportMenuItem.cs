using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Пункт меню отчетов раздела: отчет (Name - имя отчета) или папка пути отчетов (Name пусто),
    /// Parent - папка, в которой пункт лежит (null - верхний уровень).
    /// </summary>
    public class ReportMenuItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public ReportMenuItem Parent { get; set; }

        public ToolStripMenuItem MenuItem { get; set; }

        public Report Report { get; set; }

        /// <summary>
        /// Формирует отчет для объекта id (параметр "comp_id" отчета), пользователь выбирает формат и
        /// остальные параметры; путь к файлу отчета или null, если отчет не сформирован.
        /// </summary>
        public object CreateReport(string id)
        {
            // Копия отчета: значение параметра не остается в общем списке отчетов.
            var report = new Report(Report);
            foreach (ReportParameter parameter in report.Parameters)
            {
                if (parameter.Name.ToLower() == "comp_id")
                    parameter.Value = parameter.IsInt ? (object)int.Parse(id) : id;
            }
            using (var form = new UniversalReportForm(report) { OnlySelectMode = true })
            {
                return form.ShowDialog() == DialogResult.OK ? form.FilePathResult : null;
            }
        }
    }
}
