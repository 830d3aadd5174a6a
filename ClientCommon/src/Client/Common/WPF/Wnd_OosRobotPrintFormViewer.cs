/*
 * This window asks a server robot which print forms exist for one object, lets the user pick one,
 * and fetches that form's XML and XSL files into the temp folder. It shows the XML in an embedded
 * WinForms browser and can save the shown file. ShowWindow keeps a single instance, and the first
 * render runs mwindow_Loaded, which parses the list reply into two dictionaries sharing the same
 * form keys. GenerateButton_Click uses the selected key to request the form. A reply is a string
 * array: a single element holds error text, element 1 is a semicolon-separated header of
 * name=value|... directives, and later elements are payloads referenced by index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Velvotra.Common;
using Velvotra.Security;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.PivotGrid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Spreadsheet;

 using System.IO;

namespace Velvotra.Client.Common.WPF
{
	public partial class Wnd_OosRobotPrintFormViewer : DXWindow
    {
		/// <summary>
		/// Assigning any object sets the window owner through GlobalOperatorInfo.Owner; there is no
		/// getter.
		/// </summary>
		public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        #region MEF
        /// <summary>
        /// Статическая переменная экземпляра формы
        /// </summary>
        static Wnd_OosRobotPrintFormViewer instance;
        /// <summary>
        /// Статическая функция показа формы(если еще не открыта, то создает новую, если открыта, то разворачивает старую на передний план)
        /// </summary>
        public static void ShowWindow(object owner,string _type, int _objId)
        {
            // While a window is open, a second call reuses it and ignores the new type and id; it
            // only shows the window and restores it from minimized.
            if (instance == null)
                instance = new Wnd_OosRobotPrintFormViewer(_type, _objId) { OwnerAny = owner };
            //в конструкторе принимает параметры на показ и выбранное
            instance.Show();
            instance.WindowState = WindowState.Normal;
        }
        public const string CompIdType = "CompId";
        public const string TP_PlanPosIdType = "TP_PlanPosId";
        public const string PP_Root_IdType = "PP_Root_Id";
        /// <summary>
        /// The type and id passed to ShowWindow, sent as text in every request.
        /// </summary>
        string type = "";
        int objId = -1;
        /// <summary>
        /// Maps each form key to its display text; it is filled from the list reply and bound to
        /// the combo box.
        /// </summary>
        Dictionary<string, string> PF2Rus = new Dictionary<string, string>();
        /// <summary>
        /// Maps the same form keys to the base name under which the form's stylesheet is cached in
        /// the temp folder.
        /// </summary>
        Dictionary<string, string> PF2XSL = new Dictionary<string, string>();
        #endregion

        /// <summary>
        /// Hosted in wfhForBrowser and navigated to a generated XML file by its path.
        /// </summary>
        System.Windows.Forms.WebBrowser wbrowser = new System.Windows.Forms.WebBrowser();
        System.Windows.Forms.SaveFileDialog saveFileD = new System.Windows.Forms.SaveFileDialog() { Filter = "xml|*.xml"};

        private Wnd_OosRobotPrintFormViewer(string _type,int _objId)
        {
            type = _type;
            objId = _objId;
            InitializeComponent(); 
            // Clearing the static reference on close lets the next ShowWindow build a new window.
            this.Closed += delegate { instance = null; };
            this.Closing += (oo, ee) => { instance= null; };
            wfhForBrowser.Child = wbrowser;
            try
            {
                // If the Documents folder can't be resolved, the failure is ignored and the dialog
                // keeps its default folder.
                saveFileD.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            catch{}
        }

        protected override void OnContentRendered(EventArgs e)
	    {
		    base.OnContentRendered(e);
		    // On the first call the flag is false, so the assignment sets it to true, the
		    // comparison yields false, and loading runs. Every later render returns at the first
		    // operand, so loading happens once.
		    if (_OnContentRendered_ignore || (_OnContentRendered_ignore = true) == false) return;
		    mwindow_Loaded(this, null);
	    }
	    private bool _OnContentRendered_ignore = false;

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Lets the hosted WinForms browser receive keyboard input inside this modeless WPF
            // window.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            GlobalOperatorInfo.SetStartPosAndSize(this);
            wbrowser.IsWebBrowserContextMenuEnabled = false;
            wbrowser.WebBrowserShortcutsEnabled = false;
            // The browser treats every key as an input key, and the WPF host marks its preview key
            // events handled so they go no further through WPF routing.
            wbrowser.PreviewKeyDown += (oo, ee) => { ee.IsInputKey = true; };
            wfhForBrowser.PreviewKeyDown += (oo, ee) => { ee.Handled = true; };

            // The save button is shown only with this local permission; otherwise it keeps the
            // visibility set in the markup.
            if (PermissionSet.LocalPermissions["System", "OosRobotPrintFormViewer_SaveXmlButton"]) 
                SaveXmlButton.Visibility = System.Windows.Visibility.Visible;
            ToolTipService.SetToolTip(helpTextBlock,"Данное окно отображает данные сервиса, который отправляет данные на ЕИС, подобно кнопке \"отправить на ЕИС\".\r\n"
                +"Данные могут отличаться от тех, что отправятся.\r\n"
                +"В случае если данные данные заполнены с ошибками или возникновение ошибок данных, на этапе отправке/генерации, результат может быть отображен не в полном объеме.\r\n"
                 + "Некотороые элементы требуют значительного времени, в случае отказа или \"превышения времени\" вы получите ответ предыдущей попытки.");

            try 
            {
                // Example request: "type=CompId;objId=5;getListPFs=null;", which HiOosRobot sends
                // with "ver=1;" in front.
                string[] res = HiOosRobot(string.Format("type={0};objId={1};getListPFs=null;", type, objId));
                if (res == null || res.Length == 0)
                {
                    DXMessageBox.Show(this, "Не удалось получить список возможных печатных форм.");
                    Close();
                    return;
                }
                // A single element is the server's error text, not a header.
                if (res.Length == 1)
                { 
                    DXMessageBox.Show(this, "Не удалось получить список\r\n" + res[0]);
                    Close();
                    return;
                }
                int countOfArray = 0;
                foreach (var s in res[1].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // For example, "countOfArray=2" gives ss[0] the name and ss[1] the value. A
                    // piece without a value, or a count that isn't a number, throws and is
                    // reported by the catch below.
                    var ss = s.Split(new char[] { '=', '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if(ss[0].ToLower()== "countOfArray".ToLower())
                    {
                        countOfArray = int.Parse(ss[1]);
                    }
                    else if (ss[0].ToLower() == "sendOk".ToLower())
                    {
                        // Acknowledges the reply id on a background thread.
                        SendFeedbackRecieveOk(ss[1]);
                    }
                    else if (ss[0].ToLower() == "info".ToLower())
                    {
                        DXMessageBox.Show(this, ReplaceSpliter(ss[1]));
                    }
                }
                // With countOfArray=2, res[2] to res[5] are key/name pairs for PF2Rus and res[6]
                // to res[9] are key/XSL pairs for PF2XSL. A duplicate key or a short array throws.
                int startIndex = 2;
                for(int i=0;i< countOfArray; i++)
                {
                    PF2Rus.Add(res[startIndex + i * 2], res[startIndex + i * 2+1]);
                }
                startIndex += countOfArray * 2;
                for (int i = 0; i < countOfArray; i++)
                {                    
                    PF2XSL.Add(res[startIndex + i * 2], res[startIndex + i * 2 + 1]);
                }
                PrintFormTypeComboBox.ItemsSource = PF2Rus;
                if (PrintFormTypeComboBox.HasItems)
                { 
                    PrintFormTypeComboBox.SelectedIndex = 0;
                }
            } 
            catch (Exception ex) 
            {
                // After an exception the window stays open, unlike the empty-reply and error-reply
                // cases above, which close it.
                DXMessageBox.Show(this, ex.Message);
            }      
        }

        /// <summary>
        /// Restores the characters that would otherwise break header splitting; blank input gives
        /// null.
        /// </summary>
        private string ReplaceSpliter(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return null;
            return input.Replace("{eq}", "=").Replace("{dotcoma}", ";").Replace("{split}", "|");
        }
        private string[] HiOosRobot(string msg)
        {
            // The action is marked as interruptible. The lambda stores the server reply in
            // ReturnedValue under the current id, and the result is cast with as, so a non-array
            // result becomes null and callers treat it as no reply.
            GlobalOperatorInfo.ThrowNewAsyncAction_CanInterrupt = true;
            return GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение ответа",
                () =>
                {
                    GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] =
                        ServerProxyCommon.Instance.HiOosRobot("ver=1;" + msg);
                }) as string[];
        }
        private void SendFeedbackRecieveOk(string res_id)
        {
            // Fire-and-forget: nothing waits for the thread, and any failure of the
            // acknowledgement is swallowed.
            var t = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            ServerProxyCommon.Instance.HiOosRobot_Ok(res_id);
                        }
                        catch { }
                    }
                );
            t.Start();
        }
        private void GenerateButton_Click(object sender, RoutedEventArgs e)
        {
            if (PrintFormTypeComboBox.SelectedValue == null)
            {
                DXMessageBox.Show(this, "Выберите элемент печатной формы.");
                return;
            }
            try
            {
                string tempFolder = Path.GetTempPath();

                // A key missing from PF2XSL throws KeyNotFoundException, which the catch below
                // shows as a message.
                string selectedPFtypeServername= PF2XSL[PrintFormTypeComboBox.SelectedValue.ToString()];

                string selectedXslPath = GetPathInFolder(tempFolder, selectedPFtypeServername + ".xsl");

                // The hash of the cached stylesheet text is sent with the request, or -1 when
                // nothing is cached.
                int lastXslHashCode = -1;
                if(File.Exists(selectedXslPath))
                {
                    lastXslHashCode = File.ReadAllText(selectedXslPath).GetHashCode();
                }

                string[] res = HiOosRobot(string.Format("type={0};objId={1};getPF={2};xslhashcode={3}"
                    ,type,objId, PrintFormTypeComboBox.SelectedValue, lastXslHashCode));
                if (res == null || res.Length == 0)
                {
                    DXMessageBox.Show(this, "Не удалось получить печатную форму.");
                    return;
                }
                if (res.Length == 1)
                {
                    DXMessageBox.Show(this, "При создании произошла ошибка\r\n" + res[0]);
                    return;
                }
                foreach (var s in res[1].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var ss = s.Split(new char[] { '=', '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (ss[0].ToLower() == "xsl".ToLower())
                    {
                        // For "xsl=name|3", ss[1] is the file name and ss[2] is the payload index.
                        // The text is written under that name and also to the cache path, so the
                        // next request sends its hash.
                        int ValueIndex = int.Parse(ss[2]);
                        File.WriteAllText(GetPathInFolder(tempFolder, ss[1]), res[ValueIndex]);
                        File.WriteAllText(selectedXslPath, res[ValueIndex]);
                    }
                    else if (ss[0].ToLower() == "xml".ToLower())
                    {
                        // Each xml directive replaces the displayed file, so the last one in the
                        // header is what stays shown.
                        int ValueIndex = int.Parse(ss[2]);
                        string xmlPath = GetPathInFolder(tempFolder, ss[1]);
                        File.WriteAllText(xmlPath, res[ValueIndex]);
                        ShowFile(xmlPath);
                    }
                    else if (ss[0].ToLower() == "sendOk".ToLower())
                    {
                        SendFeedbackRecieveOk(ss[1]);
                    }
                    else if (ss[0].ToLower() == "info".ToLower())
                    {
                        DXMessageBox.Show(this, ReplaceSpliter(ss[1]));
                    }
                }
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(this, ex.Message);
            }
        }
        /// <summary>
        /// Resolves fileName inside folder and throws if the result leaves it; for example,
        /// "..\x.xml" resolves to the parent folder and is rejected.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            string fullFolder = Path.GetFullPath(folder);
            // The trailing separator keeps a sibling folder whose name starts with the same text
            // from passing the prefix check.
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullFolder += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(fullFolder, fileName));
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Недопустимое имя файла: " + fileName);
            return fullPath;
        }
        string ShowFile_lastFileName;
        void ShowFile(string path)
        {
            // Remembered so SaveXmlButton_Click copies exactly the file now displayed.
            ShowFile_lastFileName = path;
            wbrowser.Navigate(path); 
        }

        private void SaveXmlButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing has been shown yet, or the temp file has since disappeared; both cases are
            // reported instead of copied.
            if (string.IsNullOrWhiteSpace(ShowFile_lastFileName))
            { DXMessageBox.Show(this, "Отсутствует полученный пакет"); return; }
            if (!File.Exists(ShowFile_lastFileName))
            { DXMessageBox.Show(this, "Не найден отображаемый файл"); return; }
            if (saveFileD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Overwrites an existing file at the chosen path.
                File.Copy(ShowFile_lastFileName, saveFileD.FileName, true);
            }
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
