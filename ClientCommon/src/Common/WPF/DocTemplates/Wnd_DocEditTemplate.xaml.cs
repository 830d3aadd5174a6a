/*
 * Lets a user edit a document template fetched from the server as a WPF FlowDocument and send the
 * edited result back. Each step passes data through fixed files under Documents\Templates in the
 * current directory. The raw template bytes go to SubLanguage_Template.xml, and the
 * parameter-filled markup goes to FlowDocument_Result.xml, which XamlReader parses into the page
 * viewer. Saved edits are serialized back and converted into SubLanguage_Result.xml before upload.
 * The diff path also writes FlowDocument_PreFillTemplate.xml from a freshly fetched template, and
 * Wnd_DocumentDiff reads that file and SubLanguage_Result.xml by name, so both must be written
 * before that window opens.
 */
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Xml;

namespace Velvotra.Common.WPF.DocTemplates
{
    /// <summary>
    /// Логика взаимодействия для Wnd_DocEditTemplate.xaml
    /// </summary>
    public partial class Wnd_DocEditTemplate : System.Windows.Window
    {
        /// <summary>
        /// _id, _templateType and _forCoopComp select the template on every server call; only the
        /// parameterized constructor sets them, otherwise they stay 0, null and false.
        /// </summary>
        int _id;
        string _templateType;
        /// <summary>
        /// Parameter values substituted into the template: first the constructor argument, then the
        /// server values fetched by each FillTemplate call, and PrepareTemlate reuses them to build
        /// the diff baseline.
        /// </summary>
        Dictionary<string, string> _templateDefaultValues = new Dictionary<string, string>();
        public Wnd_DocEditTemplate()
        {
            this.InitializeComponent();
            // Makes no server call and renders an already existing SubLanguage_Template.xml with
            // built-in sample values; File.Open with FileMode.Open throws if that file is absent.
            b_Open_Click(null, null);
        }

        bool _forCoopComp = false;
        /// <summary>
        /// Only stores the selection and parameters; the caller must then call LoadStartData to
        /// download and display the template.
        /// </summary>
        public Wnd_DocEditTemplate(int id, string templateType, Dictionary<string, string> parameters, bool forCoopComp)
        {
            InitializeComponent();
            _templateDefaultValues = parameters;
            _id = id;
            _templateType = templateType;
            _forCoopComp = forCoopComp;
        }

        /// <summary>
        /// Downloads the template with the third argument false (PrepareTemlate passes true),
        /// writes it to SubLanguage_Template.xml, fills it through FillTemplate and loads the
        /// resulting FlowDocument_Result.xml into the viewer.
        /// </summary>
        public void LoadStartData()
        {
            byte[] templateData = ServerProxyCommon.Instance.FetchDocumentTemplate(_id, _templateType, false, _forCoopComp);

            // The folder is created before the null check, so it exists even when the download
            // fails.
            string folderPath = string.Format("{0}\\Documents\\Templates", Directory.GetCurrentDirectory());
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // On a null download the window closes before anything is written, so any earlier
            // template file on disk is left as it was.
            if (templateData == null)
            {
                MessageBox.Show("Ошибка при получении документа!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
                return;
            }

            // FileMode.Create truncates, so a shorter template keeps no trailing bytes from a
            // previous download.
            using (FileStream fs = new FileStream(folderPath + System.IO.Path.DirectorySeparatorChar + "SubLanguage_Template.xml", FileMode.Create, FileAccess.Write))
            {
                fs.Write(templateData, 0, templateData.Length);
            }

            // Has to follow the write above, because FillTemplate reads SubLanguage_Template.xml
            // back from disk rather than taking the bytes.
            FillTemplate();

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\FlowDocument_Result.xml", 
              Directory.GetCurrentDirectory()), FileMode.Open))
            {
                // Malformed markup makes XamlReader.Load throw here, and the cast throws if the
                // root element is not a FlowDocument.
                var doc = (System.Windows.Documents.FlowDocument)System.Windows.Markup.XamlReader.Load(fs);

                if(doc == null)
                {
                    MessageBox.Show("Ошибка при загрузке документа");
                    return;
                }

                flowdocumentpageviewer_container.Document = doc;
            }
        }

        /// <summary>
        /// Serializes the viewer's current document and converts it into SubLanguage_Result.xml
        /// through FlowdocToSimpleText, then uploads that file's bytes as the template for _id and
        /// _templateType.
        /// </summary>
        private void b_SaveChanges_Click(object sender, RoutedEventArgs e)
        {
            FlowdocToSimpleText("FlowDocument_Result.xml");

            try
            {
                // Open the file to read.
                using (System.IO.FileStream fs = new System.IO.FileStream(string.Format("{0}\\Documents\\Templates\\SubLanguage_Result.xml", 
                    Directory.GetCurrentDirectory()), FileMode.Open, FileAccess.Read))
                {
                    // The whole file is read into one buffer sized from its length.
                    int size = (int)fs.Length;
                    byte[] tempTemplateData = new byte[size];
                    // Read the file into a byte array.
                    fs.Read(tempTemplateData, 0, size);
                    ServerProxyCommon.Instance.AddTemplateDocument(_id, _templateType, tempTemplateData, _forCoopComp);
                } // close file
            }
            catch (IOException ioException)
            {
                // Only IOException is wrapped as a user-facing error; exceptions of other types,
                // including those from AddTemplateDocument, propagate as they are.
                throw new UserErrorException("Файл не найден или поврежден", ioException);
            }
        }

        /// <summary>
        /// Replaces _templateDefaultValues with the server's values, reads
        /// SubLanguage_Template.xml, passes it through ToXML and then FillParams, and writes the
        /// text to FlowDocument_Result.xml for LoadStartData to parse.
        /// </summary>
        public void FillTemplate()
        {
            _templateDefaultValues = ServerProxyCommon.Instance.FetchDocumentTemplateParametrs(_id, _templateType, _forCoopComp);

            string xmlStr;
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\SubLanguage_Template.xml", 
              Directory.GetCurrentDirectory()), FileMode.Open))
            {
                xmlStr = new StreamReader(fs).ReadToEnd();
                xmlStr = xmlStr.ToXML();
                xmlStr.Trim();

                // Substitution runs on the text already converted by ToXML, not on the raw
                // downloaded bytes.
                xmlStr = xmlStr.FillParams(_templateDefaultValues);
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\FlowDocument_Result.xml", 
              Directory.GetCurrentDirectory()), FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(xmlStr);
                }
            }
        }

        /// <summary>
        /// Preview path: fills the local SubLanguage_Template.xml with fixed sample values instead
        /// of server values, writes FlowDocument_Result.xml and shows it in the viewer.
        /// </summary>
        private void b_Open_Click(object sender, RoutedEventArgs e)
        {
            string xmlString;

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\SubLanguage_Template.xml", 
              Directory.GetCurrentDirectory()), FileMode.Open))
            {
                xmlString = new StreamReader(fs).ReadToEnd();
                xmlString = xmlString.ToXML();
                xmlString.Trim();

                // Keys are the parameter names passed to FillParams; each value replaces the
                // server value that FillTemplate would otherwise supply.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("param_customerName", "Тестовое наименование заказчика");
                parameters.Add("param_orderFullName", "Тестовое наименование заявки");
                parameters.Add("param_financeSource", "Тестовый источник финансирования");
                parameters.Add("param_IKZ", "(не указан)");
                parameters.Add("param_deliveryPlace", "(не указан)");
                parameters.Add("param_deliveryDate", "03.11.2017");
                xmlString = xmlString.FillParams(parameters);
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\FlowDocument_Result.xml", 
              Directory.GetCurrentDirectory()), FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(xmlString);
                }
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\FlowDocument_Result.xml", 
              Directory.GetCurrentDirectory()), FileMode.Open))
            {
                var doc = (System.Windows.Documents.FlowDocument)System.Windows.Markup.XamlReader.Load(fs);

                if (doc == null)
                {
                    MessageBox.Show("Ошибка при загрузке документа");
                    return;
                }

                flowdocumentpageviewer_container.Document = doc;
            }                 
        }

        /// <summary>
        /// Order matters: FlowdocToSimpleText writes SubLanguage_Result.xml and
        /// prepareDocumentsToDiff writes FlowDocument_PreFillTemplate.xml. Wnd_DocumentDiff is
        /// created only after both, because its constructor reads both files immediately.
        /// </summary>
        private void b_Differentiate_Click(object sender, RoutedEventArgs e)
        {
            FlowdocToSimpleText("FlowDocument_Result.xml");
            prepareDocumentsToDiff();
            Wnd_DocumentDiff wnd = new Wnd_DocumentDiff();
            wnd.Show();
        }

        /// <summary>
        /// Serializes the current document to FlowDocument_tmp.xml, converts it to an RTF file with
        /// a per-call name and opens that file.
        /// </summary>
        private void b_ShowDocument_Click(object sender, RoutedEventArgs e)
        {  
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), "FlowDocument_tmp.xml"), FileMode.Create))
            {
               XmlWriterSettings set = new XmlWriterSettings();
               set.NewLineOnAttributes = false;
               // Fragment conformance lets the writer accept XamlWriter output without requiring a
               // full XML document structure.
               set.ConformanceLevel = ConformanceLevel.Fragment;
               set.Indent = true;
               set.NewLineHandling = NewLineHandling.Entitize;
               XmlWriter wr = XmlWriter.Create(fs, set);
               System.Windows.Markup.XamlWriter.Save(this.flowdocumentpageviewer_container.Document, wr);
            }

            // The name is _id, _templateType, a yyyyMMddhhmmss timestamp (hh is the 12-hour field)
            // and the millisecond count without padding, so millisecond 7 adds one digit and
            // millisecond 420 adds three.
            string nameWithoutExtension = String.Format("{0}-{1}-{2:yyyyMMddhhmmss}{3}", _id, _templateType, DateTime.Now, DateTime.Now.Millisecond);
            FlowDocToRft("FlowDocument_tmp.xml", String.Format("{0}_tmp.rtf", nameWithoutExtension));

            // Process.Start on a file path opens it with the program associated with the .rtf
            // extension.
            System.Diagnostics.Process.Start(string.Format("{0}\\Documents\\Templates\\{1}_tmp.rtf", Directory.GetCurrentDirectory(), nameWithoutExtension));
        }

        /// <summary>
        /// Overwrites FlowDocument_Result.xml with an indented serialization of the current
        /// document, replacing the unindented one FlowdocToSimpleText wrote just before, then
        /// builds the diff baseline through PrepareTemlate.
        /// </summary>
        private void prepareDocumentsToDiff()
        {
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), "FlowDocument_Result.xml"), FileMode.Create))
            {
                XmlWriterSettings set = new XmlWriterSettings();
                set.NewLineOnAttributes = false;
                set.ConformanceLevel = ConformanceLevel.Fragment;
                set.Indent = true;
                set.NewLineHandling = NewLineHandling.Entitize;
                XmlWriter wr = XmlWriter.Create(fs, set);
                System.Windows.Markup.XamlWriter.Save(this.flowdocumentpageviewer_container.Document, wr);
            }

            PrepareTemlate();
        }

        private void PrepareTemlate()
        {
            byte[] templateData = ServerProxyCommon.Instance.FetchDocumentTemplate(_id, _templateType, true, _forCoopComp);

            string folderPath = string.Format("{0}\\Documents\\Templates", Directory.GetCurrentDirectory());
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // The return leaves only this method, and b_Differentiate_Click still goes on to open
            // the diff window afterwards.
            if (templateData == null)
            {
                MessageBox.Show("Ошибка при получении шаблона!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
                return;
            }

            using (FileStream fs = new FileStream(folderPath + System.IO.Path.DirectorySeparatorChar + "SubLanguage_Template.xml", FileMode.Create, FileAccess.Write))
            {
                fs.Write(templateData, 0, templateData.Length);
            }

            string xmlString;
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\SubLanguage_Template.xml", 
              Directory.GetCurrentDirectory()), FileMode.Open))
            {
                xmlString = new StreamReader(fs).ReadToEnd();
                xmlString = xmlString.ToXML();
                xmlString.Trim();

                // _templateDefaultValues holds what the last FillTemplate fetched, or the
                // constructor argument if FillTemplate has not run.
                xmlString = xmlString.FillParams(_templateDefaultValues);
                xmlString = xmlString.ToDocumentWithParams();
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\FlowDocument_PreFillTemplate.xml", 
              Directory.GetCurrentDirectory()), FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(xmlString);
                }
            }
        }

        /// <summary>
        /// Reads a named file from the templates folder, passes it through ToXML and writes the
        /// text to another named file there; unlike FillTemplate, it substitutes no parameters.
        /// </summary>
        private void SubLanguageToFlowDoc(string subLanguageDocumentName, string resultFileName)
        {
            string xmlString;

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), subLanguageDocumentName), FileMode.Open))
            {
                xmlString = new StreamReader(fs).ReadToEnd();
                xmlString = xmlString.ToXML();
                xmlString.Trim();
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), resultFileName), FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(xmlString);
                }
            }
        }

        /// <summary>
        /// Reads a serialized FlowDocument, converts it with FlowdocToRTFDocument and writes it in
        /// code page 1251. All other files here are written with the StreamWriter default, UTF-8.
        /// </summary>
        private void FlowDocToRft(string flowDocumentName, string resultFileName)
        {
            string textDocument;
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), flowDocumentName), FileMode.Open))
            {
                textDocument = new StreamReader(fs).ReadToEnd();
                textDocument = textDocument.FlowdocToRTFDocument();
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), resultFileName), FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(1251)))
                {
                    sw.Write(textDocument);
                }
            }
        }

        private void FlowdocToSimpleText(string flowDocumentName)
        {
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), flowDocumentName), FileMode.Create))
            {
                XmlWriterSettings set = new XmlWriterSettings();
                set.NewLineOnAttributes = false;
                set.ConformanceLevel = ConformanceLevel.Fragment;
                set.Indent = false;
                set.NewLineHandling = NewLineHandling.Entitize;
                XmlWriter wr = XmlWriter.Create(fs, set);
                System.Windows.Markup.XamlWriter.Save(this.flowdocumentpageviewer_container.Document, wr);
            }

            string xmlString;
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), flowDocumentName), FileMode.Open))
            {
                xmlString = new StreamReader(fs).ReadToEnd();
                xmlString = xmlString.ToDocumentWithParams();
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\SubLanguage_Result.xml", 
              Directory.GetCurrentDirectory()), FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(xmlString);
                }
            }
        }
    }
}
