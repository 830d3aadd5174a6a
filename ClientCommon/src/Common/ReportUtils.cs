/*
 * Builds a PDF that appends a rendered stamp report to an existing OpenXml document. The report is
 * rendered in AWDOCX format through ClientReport and saved to a file by ClientUtils.ViewReport
 * without opening it. That file and the source document are each loaded into a DevExpress
 * RichEditDocumentServer, and the stamp content is appended after the source content before
 * export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit;
using System.IO;
using System.Windows;

namespace Velvotra.Common
{
    public static class ReportUtils
    {
        public static void CreateCombinedDocument(Report report, string documentPath, string outputPath, int timeout)
        {
            if (!File.Exists(documentPath))
                throw new FileNotFoundException("Не найден файл для формирования отпечатков подписей");

            // First throws InvalidOperationException if no format is named AWDOCX.
            var extension = ReportFormat.List.Cast<ReportFormat>().First(x => x.Name == "AWDOCX");
            var clientReport = new ClientReport(report);
            var pfd = clientReport.Render(extension.Name, timeout);
            string stampsFile = "";
            // Any render error other than None stops here, before the output directory or file is
            // touched.
            if (pfd.Error == Velvotra.Messages.Entities.ReportRenderResult.RenderError.None)
                stampsFile = ClientUtils.ViewReport(pfd.ReportBody, extension.Extension, dontOpen: true);
            else
                throw new FileNotFoundException("Невозможно получить отпечатки подписей");

            var stampDocument = new RichEditDocumentServer();
            stampDocument.LoadDocument(stampsFile, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);

            var selectedDocument = new RichEditDocumentServer();
            selectedDocument.LoadDocument(documentPath, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);

            var newdir = Path.GetDirectoryName(outputPath);
            // A bare file name gives an empty directory, so nothing is created.
            if (!string.IsNullOrEmpty(newdir) && !Directory.Exists(newdir))
                Directory.CreateDirectory(newdir);

            // This is the same object as selectedDocument, so the appended stamps change that
            // loaded instance.
            var outputDocument = selectedDocument;
            outputDocument.Document.AppendDocumentContent(stampDocument.Document.Range);

            // FileMode.Create overwrites an existing file at outputPath.
            using (var fs = File.Open(outputPath, FileMode.Create))
            {
                outputDocument.ExportToPdf(fs);
                fs.Close();
            }
        }
    }
}
