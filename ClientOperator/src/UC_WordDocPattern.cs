/*
 * Manages Word document templates on the server from a user control. A document type and a
 * template are chosen in two combo boxes, both bound to one typed DataSet that is filled from the
 * server. Editing downloads the template to Documents\templates under the startup folder and opens
 * it with the shell. Saving uploads that local copy back and then deletes it, and loading uploads
 * an external file in its place. For .rtf, .doc and .docx files, Word is started through COM to
 * collect the bookmark names, which are sent along with the file bytes and the extension.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;
using System.Diagnostics;

using Velvotra.DataSets;
using Velvotra.Common;
using Velvotra.Config;

namespace Velvotra.Client.Operator
{
    public class UC_WordDocPattern : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Button buttonListFieldsCompetitionDoc;
        private System.Windows.Forms.ComboBox comboBoxPattern;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonNewPattern;

        /// <summary>
        /// Set only while a load or save reads bookmarks, then set back to null; _wordDoc follows
        /// the same pattern.
        /// </summary>
        private Microsoft.Office.Interop.Word._Application _wordApp;
        private Microsoft.Office.Interop.Word._Document _wordDoc;
        private Microsoft.Office.Interop.Word.ApplicationEvents2_Event WordCloseHandler;

        private Button buttonDeleteDoc;
        private Button buttonEditPattern;
        private ComboBox cbWordDocType;
        private Button bDocAttrib;
        /// <summary>
        /// Holds the last WordDocPattern row found by the field-list action.
        /// </summary>
        private Velvotra.DataSets.WordDocPatternDS.WordDocPatternRow worddocpattern;
        private ArrayList tempfiles = new ArrayList();
        private OpenFileDialog openFileDialog1;
        private Button bLoadWordDoc;
        private ToolTip toolTip;
        private Button bSaveTemplate;
        private WordDocPatternDS wordDocPatternDS;
        /// <summary>
        /// Passed by ref for every optional Word COM parameter that is left unset.
        /// </summary>
        private static object _missing = System.Reflection.Missing.Value;

        /// <summary>
        /// Конструктор
        /// </summary>
        public UC_WordDocPattern()
        {
            // Требуется для поддержки конструктора формы Windows
            InitializeComponent();
            VelvotraHelpProvider.AddHelpProvider(this, "WordDocPattern");
        }

        /// <summary>
        /// Очищаем используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region=================Основные функции======================
        /// <summary>
        /// Null when no authorized agency is selected, so the server request is then sent without
        /// an agency id.
        /// </summary>
        protected int? SelectedAuthorizedAgencyId
        {
            get
            {
                var sAgency = GlobalOperatorInfo.SelectedAuthorizedAgency;
                return (sAgency == null) ? (int?)null : sAgency.Id;
            }
        }

        /// <summary>
        /// Получение списка шаблонов от сервера и отображение данных в comboBox
        /// </summary>
        private void RefreshListPatternWordDoc()
        {
            // If the server returns null, the current lists and selection stay as they are.
            DataSet ds = ServerProxyCommon.Instance.GetListWordDocPattern(SelectedAuthorizedAgencyId);
            if (ds == null)
                return;

            // Clears and refills the DataSet and then rebinds both combo boxes.
            MergeData(ds, true);

            // Selects the first template so that the actions which cast SelectedValue to int have
            // a value to work with.
            if (this.comboBoxPattern.Items.Count > 0)
                this.comboBoxPattern.SelectedIndex = 0;
        }

        /// <summary>
        /// Проверка: существует ли выбранный шаблон (существуют ли шаблоны вообще)
        /// </summary>
        /// <returns> Состояние успешности операции </returns>
        private bool CheckPattern()
        {
            //проверка: есть ли шаблоны вообще
            if (this.comboBoxPattern.Items.Count <= 0)
            {
                // Each failed check shows its own message before returning false, so callers just
                // return.
                MessageBox.Show("Нет доступных шаблонов");
                return false;
            }
            //проверка: выбран ли шаблон
            if (this.comboBoxPattern.SelectedIndex < 0)
            {
                MessageBox.Show("Шаблон не выбран");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Функция обновления информации в DataSet
        /// </summary>
        /// <param name="clearBeforeMerge">Очищать ли DataSet перед слиянием</param>
        private void MergeData(DataSet data = null, bool clearBeforeMerge = false)
        {
            // Both combo boxes are unbound first so that they don't react to the DataSet while it
            // is cleared and merged.
            this.comboBoxPattern.DataSource = null;
            this.cbWordDocType.DataSource = null;

            if (clearBeforeMerge)
            {
                // очищаем DataSet для дальнейшей возможности обработки данных
                this.wordDocPatternDS.Clear();
                // A null argument merges an empty DataSet, which leaves every table empty after
                // the clear.
                this.wordDocPatternDS.Merge(data ?? (new DataSet()));
            }

            // Marks the merged rows unchanged, so later merges and clears start from a state with
            // no pending changes.
            this.wordDocPatternDS.AcceptChanges();
            // Выделяем для comboBox шаблонов поле pattern_id (значение по умолчанию выделяем поле pattern_id)
            comboBoxPattern.DisplayMember =
                "WordDocType.WordDocTypeWordDocPatternList.patternname";

            // The template box is bound through the WordDocType relation to the same DataSet as
            // cbWordDocType, so it lists only the templates of the type currently selected there.
            comboBoxPattern.ValueMember =
                "WordDocType.WordDocTypeWordDocPatternList.pattern_id";

            // Заполняем comboBox шаблонов данными
            this.comboBoxPattern.DataSource = wordDocPatternDS;

            cbWordDocType.DisplayMember = "WordDocType.Descr";
            cbWordDocType.ValueMember = "WordDocType.WordDocType_Id";
            cbWordDocType.DataSource = wordDocPatternDS;
        }
        #endregion==============================

        private void buttonRefresh_Click(object sender, System.EventArgs e)
        {
            RefreshListPatternWordDoc();
        }

        private void buttonNewPattern_Click(object sender, System.EventArgs e)
        {
            // A template can't be created without a type, so nothing happens when none is
            // selected.
            if (cbWordDocType.SelectedIndex == -1)
                return;

            // Passes the selected type id to the creation dialog.
            NewPatternWordDoc npwd = new NewPatternWordDoc((int)cbWordDocType.SelectedValue);
            npwd.ShowDialog();
            // Reloads the list after the dialog closes, whatever the dialog's result.
            RefreshListPatternWordDoc();
        }

        private void buttonEditPattern_Click(object sender, System.EventArgs e)
        {
            // проверяем существует ли выбранный шаблон
            if ((this.comboBoxPattern.SelectedValue != null) && !CheckPattern())
            {
                // Returns only when a value is selected but the check fails; an empty selection is
                // caught just below.
                return;
            }

            // отображаем информацию о выбранном шаблоне
            if (comboBoxPattern.SelectedValue == null) return;
            DataTable table = ServerProxyCommon.Instance.GetWordDocPattern(
                (int)comboBoxPattern.SelectedValue);

            if (table == null)
                return;

            if (table.Rows.Count == 0)
            {
                MessageBox.Show("Нет документов для отображения");
                return;
            }

            // The local file name is the template id followed by its stored extension, for example
            // 12 and ".docx" give "12.docx".
            string filename = table.Rows[0]["pattern_id"].ToString() + table.Rows[0]["patternext"].ToString();

            // Creates the templates folder so that the file can be written or checked there.
            if (!Directory.Exists(Application.StartupPath + "\\Documents\\templates\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\Documents\\templates\\");
            }

            //открываем редактирование шаблона...
            if (File.Exists(Application.StartupPath + @"\Documents\templates\" + filename)
                && MessageBox.Show("Обнаружена локальная копия шаблона. Открыть ее?", "Документация",
                       MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // If the user accepts the local copy, it is opened as is and nothing is
                // downloaded.
                try
                {
                    Process.Start(Application.StartupPath + @"\Documents\templates\" + filename);
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Ошибка при запуске файла\r\n" + exc.Message);
                    return;
                }
                return;
            }

            FileStream fw = null;
            // сохраняем файл в папке шаблонов приложения
            try
            {
                // FileMode.Create overwrites any earlier local copy with the server version.
                fw = new FileStream(Application.StartupPath + @"\Documents\templates\" + filename,
                                   FileMode.Create);
                // If the server row holds no file, the file is still created but left empty.
                if (table.Rows[0]["patternFile"]!=null && table.Rows[0]["patternFile"] != System.DBNull.Value)
                {
                    byte[] b2 = (byte[])table.Rows[0]["patternFile"];
                    fw.Write(b2, 0, b2.Length);
                }
                fw.Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ошибка при открытии файла\r\n" + exc.Message);
                if (fw != null)
                    fw.Close();
                return;
            }
            try
            {
                // Opens the downloaded file with the program the shell associates with its
                // extension.
                Process.Start(Application.StartupPath + @"\Documents\templates\" + filename);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ошибка при запуске файла\r\n" + exc.Message);
                return;
            }
        }
        private void FormEnable(bool i)
        {
            this.bLoadWordDoc.Enabled = 
                this.buttonRefresh.Enabled =
                this.buttonListFieldsCompetitionDoc.Enabled =
                this.buttonDeleteDoc.Enabled =
                this.buttonEditPattern.Enabled =
                this.buttonNewPattern.Enabled = 
                this.comboBoxPattern.Enabled =
                this.cbWordDocType.Enabled = 
                i;
        }

        /// <summary>
        /// The check comes first so that the cast of SelectedValue to int below has a selected
        /// template.
        /// </summary>
        private void buttonDeleteDoc_Click(object sender, System.EventArgs e)
        {
            if(!CheckPattern())
                return;

            // удаляем шаблон
            if (!DesignMode)
                ServerProxyCommon.Instance.DeleteWordDocPattern(
                    (int)this.comboBoxPattern.SelectedValue);

            RefreshListPatternWordDoc();
        }

        private void buttonListFieldsCompetitionDoc_Click(object sender, System.EventArgs e)
        {
            if (!CheckPattern())
                return;

            DataTable dt = null;
            dt = ServerProxyCommon.Instance.GetWordDocPattern(
                (int)this.comboBoxPattern.SelectedValue);

            if (dt == null)
                return;

            // Only the WordDocPattern table is replaced, so the type and template lists stay
            // loaded for the merge below.
            this.wordDocPatternDS.Tables["WordDocPattern"].Clear();
            this.wordDocPatternDS.Merge(dt);

            // Called with no arguments, this only accepts the changes and rebinds the combo boxes
            // without clearing anything.
            MergeData();
            worddocpattern = null;
            // выводим список полей
            foreach (
                Velvotra.DataSets.WordDocPatternDS.WordDocPatternRow wDPR in wordDocPatternDS.Tables["WordDocPattern"].Rows
                )
            {
                // When there are several rows, the last one wins.
                worddocpattern = wDPR;
            }
            if (worddocpattern == null)
            {
                MessageBox.Show("Для шаблона не создана документация");
                return;
            }
            // A row with no patterndata has no field list to show.
            if (worddocpattern.IspatterndataNull())
            {
                MessageBox.Show("Нет полей в документации");
                return;
            }

            // Shows the template's field data under a title built from the template name.
            Velvotra.Common.WPF.WordDocPattern.ViewXML wnd_View = new Velvotra.Common.WPF.WordDocPattern.ViewXML(
                worddocpattern.patterndata,
                "Поля данных для документации " + worddocpattern.patternname);
            wnd_View.ShowDialog();
        }

        private void bDocAttrib_Click(object sender, EventArgs e)
        {
            try
            {
                Velvotra.Common.WPF.WordDocPattern.Wnd_Document_Attrib wnd_Doc_Attrib = new Velvotra.Common.WPF.WordDocPattern.Wnd_Document_Attrib();
                // Gives the WPF window this control as its owner; any exception from the window is
                // shown as a message.
                wnd_Doc_Attrib.OwnerAny = this;
                wnd_Doc_Attrib.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void UC_WordDocPattern_Load(object sender, EventArgs e)
        {
            // Loads from the server only at run time, not in the designer.
            if (!DesignMode)
                RefreshListPatternWordDoc();
        }

        private void bLoadWordDoc_Click(object sender, EventArgs e)
        {
            if (!CheckPattern())
                return;
            // Read before the file dialog opens, so the upload goes to the template that was
            // selected at that moment.
            int patternid = (int)comboBoxPattern.SelectedValue;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string patternword = "";
                object filename = "";

                FileStream fo;

                try
                {
                    fo = new FileStream(
                        openFileDialog1.FileName, FileMode.Open, FileAccess.Read);
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Ошибка открытия файла\r\n" + exc.Message);
                    return;
                }

                // The whole file is read into memory; its size was already limited in
                // openFileDialog1_FileOk.
                int userFileLength = (int)fo.Length;
                byte[] b = new byte[userFileLength];
                fo.Read(b, 0, userFileLength);
                fo.Close();

                // Only an exact, case-sensitive match on one of the three extensions starts Word;
                // other files are uploaded with an empty bookmark list.
                if (System.IO.Path.GetExtension(openFileDialog1.FileName)==".rtf"
                    || System.IO.Path.GetExtension(openFileDialog1.FileName)==".doc" 
                    || System.IO.Path.GetExtension(openFileDialog1.FileName)==".docx")
                {
                    try
                    {
                        // Creates a COM object from the fixed class id and casts it to the Word
                        // Application interface.
                        _wordApp = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                    }
                    catch (Exception r)
                    {
                        Console.WriteLine("Can't create a word document " + r.ToString());
                    }
                    Microsoft.Office.Interop.Word.Documents docs;
                    docs = _wordApp.Documents;
                    filename = openFileDialog1.FileName;
                    object format = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatAuto;

                    // Opens with automatic format detection and every other option left to Word's
                    // defaults.
                    _wordDoc = docs.Open2000(ref filename, ref _missing, ref _missing,
                                     ref _missing, ref _missing, ref _missing,
                                     ref _missing, ref _missing, ref _missing,
                                     ref format, ref _missing, ref _missing);
                    foreach (Microsoft.Office.Interop.Word.Bookmark bookmark in _wordDoc.Bookmarks)
                    {
                        // Joins the bookmark names with a newline after each, for example
                        // "Name\nDate\n".
                        patternword += bookmark.Name + "\n";
                    }
                    object saveChanges = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    // Marking the document saved, together with wdDoNotSaveChanges, lets Word quit
                    // without asking about changes.
                    _wordDoc.Saved = true;
                    // Word is quit only when this document is the only one open in that Word
                    // instance.
                    if (_wordApp.Documents.Count == 1)
                    {
                        _wordApp.Quit(ref saveChanges, ref _missing, ref _missing);
                    }
                    _wordDoc = null;
                    _wordApp = null;
                }

                string patternext = System.IO.Path.GetExtension(openFileDialog1.FileName);
                // Sends the template id, the file bytes, the bookmark list and the extension in
                // one call.
                ServerProxyCommon.Instance.UpdateWordDocPattern(
                    patternid, b, patternword, patternext);
            }
        }

        void _wordDoc_Close( ref object Save, ref object OriginalFormat, ref object RouteDocument)
        {
        }

        private void bSaveTemplate_Click(object sender, EventArgs e)
        {
            if (!CheckPattern())
                return;

            // Looks up the template's list row to get its stored extension.
            DataRow[] dr4 = wordDocPatternDS.Tables["WordDocPatternList"].Select(
                "pattern_id=" + comboBoxPattern.SelectedValue);

            string patternword = "";
            if (dr4.Length!=0)
            {
                // The same path that the edit action downloads to, so a save needs an earlier edit
                // to have left a local copy.
                object filename = 
                    Application.StartupPath + @"\Documents\templates\" + comboBoxPattern.SelectedValue.ToString() + 
                    dr4[0]["patternext"];

                // проверяем существует шаблон или нет
                if (!System.IO.File.Exists(filename.ToString()))
                {
                    MessageBox.Show("Файл с шаблоном для сохранения не найден!");
                    return;
                }

                FileStream fo;

                try
                {
                    fo = new FileStream(
                        filename.ToString(), FileMode.Open, FileAccess.Read);
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Ошибка открытия файла\r\n" + exc.Message);
                    return;
                }

                int userFileLength = (int)fo.Length;
                byte[] b = new byte[userFileLength];
                fo.Read(b, 0, userFileLength);
                fo.Close();


                // The extension comes from the stored row, not from the file name, and the same
                // exact match applies.
                if (dr4[0]["patternext"].ToString()==".rtf"
                    || dr4[0]["patternext"].ToString()==".doc" 
                    || dr4[0]["patternext"].ToString()==".docx")
                {
                    try
                    {
                        _wordApp = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                    }
                    catch (Exception r)
                    {
                        Console.WriteLine("Can't create a word document " + r.ToString());
                    }
                    Microsoft.Office.Interop.Word.Documents docs;
                    docs = _wordApp.Documents;
                    object format = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatAuto;

                    // Bookmarks are read from the local copy, so the upload includes any bookmarks
                    // added while it was edited.
                    _wordDoc = docs.Open2000(ref filename, ref _missing, ref _missing,
                                     ref _missing, ref _missing, ref _missing,
                                     ref _missing, ref _missing, ref _missing,
                                     ref format, ref _missing, ref _missing);
                    foreach (Microsoft.Office.Interop.Word.Bookmark bookmark in _wordDoc.Bookmarks)
                    {
                        patternword += bookmark.Name + "\n";
                    }
                    object saveChanges = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    _wordDoc.Saved = true;
                    if (_wordApp.Documents.Count == 1)
                    {
                        _wordApp.Quit(ref saveChanges, ref _missing, ref _missing);
                    }
                    _wordDoc = null;
                    _wordApp = null;
                }
                string patternext = System.IO.Path.GetExtension(filename.ToString());
                ServerProxyCommon.Instance.UpdateWordDocPattern(
                    (int)comboBoxPattern.SelectedValue, b, patternword, patternext);

                #region delete temp files if exist
                // After the upload the local copy is deleted, so the next edit downloads the
                // server version again; errors from the delete are ignored.
                if (System.IO.File.Exists(filename.ToString()))
                {
                    try
                    {
                        System.IO.File.Delete(filename.ToString());
                    }
                    catch { }
                }
                #endregion                
            }
        }

        #region Component Designer generated code
        private Button button_FatedWord;

        /// <summary> 
        /// Требуемый метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonListFieldsCompetitionDoc = new System.Windows.Forms.Button();
            this.comboBoxPattern = new System.Windows.Forms.ComboBox();
            this.wordDocPatternDS = new Velvotra.DataSets.WordDocPatternDS();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonNewPattern = new System.Windows.Forms.Button();
            this.buttonDeleteDoc = new System.Windows.Forms.Button();
            this.buttonEditPattern = new System.Windows.Forms.Button();
            this.cbWordDocType = new System.Windows.Forms.ComboBox();
            this.bDocAttrib = new System.Windows.Forms.Button();
            this.bLoadWordDoc = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.bSaveTemplate = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.button_FatedWord = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.wordDocPatternDS)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonListFieldsCompetitionDoc
            // 
            this.buttonListFieldsCompetitionDoc.Image = global::Velvotra.Client.Operator.Properties.Resources.utilityText_16x16;
            this.buttonListFieldsCompetitionDoc.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonListFieldsCompetitionDoc.Location = new System.Drawing.Point(16, 168);
            this.buttonListFieldsCompetitionDoc.Name = "buttonListFieldsCompetitionDoc";
            this.buttonListFieldsCompetitionDoc.Size = new System.Drawing.Size(314, 23);
            this.buttonListFieldsCompetitionDoc.TabIndex = 9;
            this.buttonListFieldsCompetitionDoc.Text = "Список полей";
            this.buttonListFieldsCompetitionDoc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.buttonListFieldsCompetitionDoc, "Список полей шаблона");
            this.buttonListFieldsCompetitionDoc.Click += new System.EventHandler(this.buttonListFieldsCompetitionDoc_Click);
            // 
            // comboBoxPattern
            // 
            this.comboBoxPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPattern.ImeMode = System.Windows.Forms.ImeMode.On;
            this.comboBoxPattern.Location = new System.Drawing.Point(16, 48);
            this.comboBoxPattern.Name = "comboBoxPattern";
            this.comboBoxPattern.Size = new System.Drawing.Size(393, 21);
            this.comboBoxPattern.TabIndex = 3;
            this.toolTip.SetToolTip(this.comboBoxPattern, "Выбор шаблонов");
            // 
            // wordDocPatternDS
            // 
            this.wordDocPatternDS.DataSetName = "WordDocPatternDS";
            this.wordDocPatternDS.Locale = new System.Globalization.CultureInfo("ru-RU");
            this.wordDocPatternDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Image = global::Velvotra.Client.Operator.Properties.Resources.refresh;
            this.buttonRefresh.Location = new System.Drawing.Point(415, 14);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(85, 23);
            this.buttonRefresh.TabIndex = 2;
            this.buttonRefresh.Text = "Обновить";
            this.buttonRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.buttonRefresh, "Обновление данных о документации");
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonNewPattern
            // 
            this.buttonNewPattern.Image = global::Velvotra.Client.Operator.Properties.Resources.create;
            this.buttonNewPattern.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonNewPattern.Location = new System.Drawing.Point(16, 75);
            this.buttonNewPattern.Name = "buttonNewPattern";
            this.buttonNewPattern.Size = new System.Drawing.Size(314, 23);
            this.buttonNewPattern.TabIndex = 4;
            this.buttonNewPattern.Text = "Создать шаблон";
            this.buttonNewPattern.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.buttonNewPattern, "Создание нового шаблона");
            this.buttonNewPattern.Click += new System.EventHandler(this.buttonNewPattern_Click);
            // 
            // buttonDeleteDoc
            // 
            this.buttonDeleteDoc.Image = global::Velvotra.Client.Operator.Properties.Resources.delete_16x16;
            this.buttonDeleteDoc.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonDeleteDoc.Location = new System.Drawing.Point(16, 136);
            this.buttonDeleteDoc.Name = "buttonDeleteDoc";
            this.buttonDeleteDoc.Size = new System.Drawing.Size(314, 23);
            this.buttonDeleteDoc.TabIndex = 8;
            this.buttonDeleteDoc.Text = "Удалить шаблон";
            this.buttonDeleteDoc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.buttonDeleteDoc, "Удаление выбранного шаблона");
            this.buttonDeleteDoc.Click += new System.EventHandler(this.buttonDeleteDoc_Click);
            // 
            // buttonEditPattern
            // 
            this.buttonEditPattern.Image = global::Velvotra.Client.Operator.Properties.Resources.edit;
            this.buttonEditPattern.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonEditPattern.Location = new System.Drawing.Point(16, 104);
            this.buttonEditPattern.Name = "buttonEditPattern";
            this.buttonEditPattern.Size = new System.Drawing.Size(154, 23);
            this.buttonEditPattern.TabIndex = 6;
            this.buttonEditPattern.Text = "Редактировать шаблон";
            this.buttonEditPattern.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.buttonEditPattern, "Редактирование выбранного шаблона");
            this.buttonEditPattern.Click += new System.EventHandler(this.buttonEditPattern_Click);
            // 
            // cbWordDocType
            // 
            this.cbWordDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWordDocType.Location = new System.Drawing.Point(16, 16);
            this.cbWordDocType.Name = "cbWordDocType";
            this.cbWordDocType.Size = new System.Drawing.Size(393, 21);
            this.cbWordDocType.TabIndex = 1;
            this.toolTip.SetToolTip(this.cbWordDocType, "Выбор типа документации");
            // 
            // bDocAttrib
            // 
            this.bDocAttrib.Location = new System.Drawing.Point(336, 75);
            this.bDocAttrib.Name = "bDocAttrib";
            this.bDocAttrib.Size = new System.Drawing.Size(164, 23);
            this.bDocAttrib.TabIndex = 5;
            this.bDocAttrib.Text = "Каталог атрибутов";
            this.toolTip.SetToolTip(this.bDocAttrib, "Просмотр и редактирование атрибутов документа");
            this.bDocAttrib.Click += new System.EventHandler(this.bDocAttrib_Click);
            // 
            // bLoadWordDoc
            // 
            this.bLoadWordDoc.Image = global::Velvotra.Client.Operator.Properties.Resources.folderOpen_16x16;
            this.bLoadWordDoc.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bLoadWordDoc.Location = new System.Drawing.Point(16, 200);
            this.bLoadWordDoc.Name = "bLoadWordDoc";
            this.bLoadWordDoc.Size = new System.Drawing.Size(314, 23);
            this.bLoadWordDoc.TabIndex = 10;
            this.bLoadWordDoc.Text = "Загрузить внешний документ";
            this.bLoadWordDoc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.bLoadWordDoc, "Ввод документа из файла");
            this.bLoadWordDoc.Click += new System.EventHandler(this.bLoadWordDoc_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "*.*";
            this.openFileDialog1.Filter = "Все файлы | *.*";
            this.openFileDialog1.ReadOnlyChecked = true;
            this.openFileDialog1.Title = "Выбор документа  шаблона ";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // bSaveTemplate
            // 
            this.bSaveTemplate.Image = global::Velvotra.Client.Operator.Properties.Resources.save_16x16;
            this.bSaveTemplate.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bSaveTemplate.Location = new System.Drawing.Point(176, 104);
            this.bSaveTemplate.Name = "bSaveTemplate";
            this.bSaveTemplate.Size = new System.Drawing.Size(154, 23);
            this.bSaveTemplate.TabIndex = 7;
            this.bSaveTemplate.Text = "Сохранить шаблон";
            this.bSaveTemplate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bSaveTemplate.Click += new System.EventHandler(this.bSaveTemplate_Click);
            // 
            // button_FatedWord
            // 
            this.button_FatedWord.Location = new System.Drawing.Point(336, 200);
            this.button_FatedWord.Name = "button_FatedWord";
            this.button_FatedWord.Size = new System.Drawing.Size(164, 23);
            this.button_FatedWord.TabIndex = 11;
            this.button_FatedWord.Text = "Редактирование закладок";
            this.button_FatedWord.UseVisualStyleBackColor = true;
            this.button_FatedWord.Click += new System.EventHandler(this.button_FatedWord_Click);
            // 
            // UC_WordDocPattern
            // 
            this.Controls.Add(this.button_FatedWord);
            this.Controls.Add(this.bSaveTemplate);
            this.Controls.Add(this.bLoadWordDoc);
            this.Controls.Add(this.bDocAttrib);
            this.Controls.Add(this.cbWordDocType);
            this.Controls.Add(this.buttonListFieldsCompetitionDoc);
            this.Controls.Add(this.comboBoxPattern);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.buttonNewPattern);
            this.Controls.Add(this.buttonDeleteDoc);
            this.Controls.Add(this.buttonEditPattern);
            this.Name = "UC_WordDocPattern";
            this.Size = new System.Drawing.Size(516, 236);
            this.Load += new System.EventHandler(this.UC_WordDocPattern_Load);
            ((System.ComponentModel.ISupportInitialize)(this.wordDocPatternDS)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void button_FatedWord_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the WPF window for editing bookmarks; any exception is shown as a message.
                Velvotra.Common.WPF.WordDocPattern.Wnd_FatedWordEdit wnd_FatedWordEdit = new Velvotra.Common.WPF.WordDocPattern.Wnd_FatedWordEdit();
                wnd_FatedWordEdit.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }        
        }

        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            // When the file doesn't exist, the dialog is allowed to finish.
            if (!File.Exists(openFileDialog1.FileName))
                return;

            try
            {
                long fileSize = (new FileInfo(openFileDialog1.FileName)).Length;
                long maxSizeM;
                // The limit is read in megabytes from the MaxSizeDocPattern parameter, and 256 is
                // used when the value can't be parsed as a long.
                if (!long.TryParse(Parameters.Instance.GetValue("MaxSizeDocPattern"), out maxSizeM))
                    maxSizeM = 256;
                // With 256 the limit is 256 × 1024 × 1024 = 268,435,456 bytes.
                if (fileSize > maxSizeM * 1024 * 1024)
                {
                    MessageBox.Show("Максимально допустимый размер файла не должен превышать " + 
                        maxSizeM.ToString() + "Мб.");
                    // Cancelling keeps the dialog open, so bLoadWordDoc_Click never receives a
                    // file that is too large.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка при получении информации о файле\r\n" + ex.Message);
                // A file whose size can't be read is also refused, so the dialog stays open.
                e.Cancel = true;
            }
        }
    }
}
