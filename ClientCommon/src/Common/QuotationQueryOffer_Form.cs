/*
 * Loads a quotation offer from the server as a DataSet, shows its fields and a list, and sends
 * edits back. Both parameterised constructors store ids and call RefreshData. RefreshData replaces
 * the DataSet, gives tables their keys and relation, then fills the labels, text boxes and list.
 * The list shows either offer positions, with columns taken from CompetitionRequestProperties, or
 * header requirements from Offer_Head, switched by ToggleView. Before a switch or a save,
 * UpdateDataTable copies list cells and text boxes into DataSet rows; saving sends GetChanges and
 * reloads. Sending prints, asks for confirmation, obtains a certificate and passes its raw data
 * with the cover id.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;


using System.Linq;

using Velvotra.Controls;

namespace Velvotra.Common
{
    /// <summary>
    /// Редактирование котировочной заявки.
    /// </summary>
    public partial class QuotationQueryOffer_Form : Form
    {
        /// <summary>
        /// Replaced as a whole on every RefreshData; every list and handler method reads its tables
        /// by name from it. It stays null when only the parameterless constructor runs, because
        /// that constructor never calls RefreshData.
        /// </summary>
        DataSet offerDS;

        /// <summary>
        /// Id фирмы-участника конкурса.
        /// </summary>
        int _comp_Id;

        /// <summary>
        /// Id участника конкурса.
        /// </summary>
        int _candidate_Id;        

        /// <summary>
        /// Id заявки.
        /// </summary>
        int _cover_Id;

        /// <summary>
        /// Значение цены предложения.
        /// </summary>
        decimal _offerPrice;

        /// <summary>
        /// Строка раболичего представления котировочной заявки.
        /// </summary>
        DataRow coverRow;

        /// <summary>
        /// Текущее представление данных: "Pos" - табличная часть, "Head" - заголовок.
        /// </summary>
        string _currentView = "Pos";

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="T:QuotationQueryOffer_Form"/>.
        /// </summary>
        public QuotationQueryOffer_Form()
        {
            // Must run before RefreshData in the chained constructors, because RefreshData writes
            // to labels, text boxes and the list created here.
            InitializeComponent();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="T:QuotationQueryOffer_Form"/>.
        /// </summary>
        /// <param name="Comp_Id">УИД фирма (id участника конкурса).</param>
        /// <param name="Candidate_Id">УИД Участника конкурса.</param>
        public QuotationQueryOffer_Form(int Comp_Id, int Candidate_Id) : this()
        {
            // _cover_Id is left at zero here; RefreshData then takes it from the first CompCovers
            // row the server returns.
            _comp_Id = Comp_Id;
            _candidate_Id = Candidate_Id;

            RefreshData();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="T:QuotationQueryOffer_Form"/>.
        /// </summary>
        /// <param name="CompCover">УИД котировочной заявки.</param>
        public QuotationQueryOffer_Form(int CompCover) : this()
        {
            // _comp_Id and _candidate_Id stay zero on this path, so the candidate card opened
            // later receives 0 as its id.
            _cover_Id = CompCover;            
            RefreshData();
        }                

        #region Обработка данных       

        /// <summary>
        /// Приведение таблиц данных в соответствии с требованиями.
        /// </summary>
        private void NormalizeDataSet()
        {
            // Ключ таблицы котировочной заявки
            if (offerDS.Tables["CompCovers"].PrimaryKey.Length == 0)
            {
                // A key is set only when the table arrived without one. Rows.Find, used throughout
                // this class, throws MissingPrimaryKeyException on a table that has no primary
                // key.
                offerDS.Tables["CompCovers"].PrimaryKey = new DataColumn[] { 
                                    offerDS.Tables["CompCovers"].Columns["Cover_Id"] 
                                        };
            }

            // Ключ таблицы представлений котировочной заявки
            if (offerDS.Tables["Offer_Pos"].PrimaryKey.Length == 0)
            {
                offerDS.Tables["Offer_Pos"].PrimaryKey = new DataColumn[] { 
                                    offerDS.Tables["Offer_Pos"].Columns["Offer_Pos_Id"] 
                                        };
            }

            // Ключ таблицы характеристик представлений котировочных заявок 
            if (offerDS.Tables["Offer_Pos_Prop"].PrimaryKey.Length == 0)
            {
                // The key order is Prop_Id first, then Offer_Pos_Id. The object arrays passed to
                // Find in AddRowtoList and UpdateDateTablePos use this same order, so changing it
                // here breaks those lookups.
                offerDS.Tables["Offer_Pos_Prop"].PrimaryKey = new DataColumn[] { 
                                    offerDS.Tables["Offer_Pos_Prop"].Columns["Prop_Id"],
                                    offerDS.Tables["Offer_Pos_Prop"].Columns["Offer_Pos_Id"] 
                                        };
            }

            // Таблица характеристик запроса котировки
            if (offerDS.Tables["Properties"].PrimaryKey.Length == 0)
            {
                offerDS.Tables["Properties"].PrimaryKey = new DataColumn[] { 
                                                offerDS.Tables["Properties"].Columns["Prop_Id"] 
                                                    };
            }

            if (offerDS.Tables["Properties"].PrimaryKey.Length == 0)
            {
                offerDS.Tables["Properties"].PrimaryKey = new DataColumn[] { 
                                                offerDS.Tables["Properties"].Columns["Prop_Id"] 
                                                    };
            }

            // Таблица выбранных (в запросе котировки) характеристик запроса котировки
            if (offerDS.Tables["CompetitionRequestProperties"].PrimaryKey.Length == 0)
            {
                offerDS.Tables["CompetitionRequestProperties"].PrimaryKey = new DataColumn[] { 
                                                offerDS.Tables["CompetitionRequestProperties"].Columns["Prop_Id"] 
                                                    };
            }

            // Таблица реквизитов котировочной заявки
            if (offerDS.Tables["Offer_Head"].PrimaryKey.Length == 0)
            {
                offerDS.Tables["Offer_Head"].PrimaryKey = new DataColumn[] { 
                                                offerDS.Tables["Offer_Head"].Columns["Offer_Head_Id"] 
                                                    };
            }

            // Автогенерация первичного ключа
            offerDS.Tables["Offer_Pos"].Columns["Offer_Pos_Id"].AutoIncrement = true;
            // A seed of -1 and a step of -1 give the positions created in buttonAddPos_Click the
            // ids -1, -2, -3 and so on. These stay apart from loaded ids as long as the loaded ids
            // are not negative.
            offerDS.Tables["Offer_Pos"].Columns["Offer_Pos_Id"].AutoIncrementSeed = -1;
            offerDS.Tables["Offer_Pos"].Columns["Offer_Pos_Id"].AutoIncrementStep = -1;

            // Связи между таблицами
            DataRelation relation = new DataRelation("OfferWithPos",
                offerDS.Tables["Offer_Pos"].Columns["Offer_Pos_Id"], offerDS.Tables["Offer_Pos_Prop"].Columns["Offer_Pos_Id"], true);

            // A relation name can be added to a DataSet only once. That holds here because
            // RefreshData always installs a fresh DataSet before it calls this method.
            offerDS.Relations.Add(relation);
            // With cascading rules, deleting an Offer_Pos row in buttonDeletePos_Click also
            // deletes its Offer_Pos_Prop rows. Changing an Offer_Pos_Id carries the new value over
            // to the children.
            relation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
            relation.ChildKeyConstraint.UpdateRule = Rule.Cascade;            
        }
        #endregion

        #region Обновление данных
        /// <summary>
        /// Обновить данные.
        /// </summary>
        void RefreshData()
        {
            // The server receives all three ids, and any of them may be zero depending on which
            // constructor ran.
            offerDS = ServerProxyCommon.Instance.GetQuotationQueryOffers(_comp_Id, _candidate_Id, _cover_Id);

            // On a null result or an empty CompCovers table the controls keep their previous
            // content and coverRow keeps its previous value, which is null on first load.
            if (offerDS == null || offerDS.Tables["CompCovers"].Rows.Count == 0)
            {
                return;
            }

            // The list is rebuilt in positions mode below, so the mode flag is reset to match.
            // Otherwise a save made from header mode would leave the flag saying "Head" over a
            // positions list.
            _currentView = "Pos";

            // Only the first CompCovers row is used; it is the row that UpdateDataTable later
            // writes the name and price into.
            coverRow = offerDS.Tables["CompCovers"].Rows[0];

            if (_cover_Id == 0)
            {
                // The Cover_Id column must hold an int for this cast to succeed.
                _cover_Id = (int)coverRow["Cover_Id"];
            }

            // Has to come before SetColumns and FillPositionsList, because both call Rows.Find on
            // tables that need the keys set here.
            NormalizeDataSet();

            labelComp_Name.Text = coverRow.IsNull("FullName") ? string.Empty : coverRow["FullName"].ToString();
            // For example, CompCode 15 yields "Котировочная заявка  на №15" with two spaces,
            // because the argument itself starts with a space. A null CompCode leaves only the
            // prefix and one trailing space.
            labelCompCode.Text = string.Format("Котировочная заявка {0}", coverRow.IsNull("CompCode") ? string.Empty : " на №" 
                + coverRow["CompCode"].ToString());

            textBoxCoverName.Text = coverRow.IsNull("CoverName") ? string.Empty : coverRow["CoverName"].ToString();

            // _offerPrice holds the numeric value, while the text box shows it in the current
            // culture's currency format. The Enter and Leave handlers switch between these two
            // forms.
            _offerPrice = coverRow.IsNull("Offer_Price") ? decimal.Zero : (decimal)coverRow["Offer_Price"];
            textBoxOfferPrice.Text = _offerPrice.ToString("C");

            // Колонки списка представлений
            listOfferPos.Columns.Clear();
            listOfferPos.Items.Clear();
            // The columns are built before any items, because AddRowtoList walks the columns to
            // decide what goes into each cell.
            SetColumns();
            // Stretches the first column into the width the other columns leave free.
            ResizeListColumns();

            // Наполняем список
            FillPositionsList();

            // A null Sent value counts as not sent, so editing stays allowed.
            bool isLocked = coverRow.IsNull("Sent") ? false : (bool)coverRow["Sent"];

            // Если заявка отправлена, запрещаем дальнейшее редактирование
            textBoxCoverName.ReadOnly = isLocked;
            textBoxOfferPrice.ReadOnly = isLocked;
            // The list, the text boxes, the edit panel and the save and send buttons all follow
            // this one flag.
            listOfferPos.ReadOnly = isLocked;
            labelSent.Visible = isLocked;
            panelEdit.Enabled = !isLocked;
            buttonSave.Enabled = !isLocked;
            buttonSend.Enabled = !isLocked;

            if (isLocked)
            {
                labelSent.Text = "Заявка отправлена!";
                labelSent.ForeColor = Color.Red;
            }
            else
            {
                labelSent.Text = string.Empty;
                labelSent.ForeColor = Color.Black;
            }
        }
        #endregion

        #region Работа со списком данных
        /// <summary>
        /// Настройка шапки требований котировочной заявки
        /// </summary>
        void FillOfferHead()
        {
            // In header mode there are exactly two fixed columns, and neither has a Tag.
            // UpdateDateTablePos would therefore skip them, and UpdateDateTableHead reads the
            // second one instead.
            listOfferPos.Items.Clear();
            listOfferPos.Columns.Clear();
            listOfferPos.Columns.Add("Требование", 200);
            listOfferPos.Columns.Add("Значение", 350);

            foreach (DataRow hr in offerDS.Tables["Offer_Head"].Rows)
            {
                GLItem newItem = new GLItem();

                newItem.Text = hr.IsNull("Name") ? string.Empty : hr["Name"].ToString();

                newItem.SubItems.Add(string.Empty);
                // The Value column is the second sub-item. UpdateDateTableHead and the
                // double-click editor both read and write it at index 1.
                newItem.SubItems[1].Text = hr.IsNull("Value") ? string.Empty : hr["Value"].ToString();

                // Here the Tag holds the Offer_Head row itself, unlike positions mode, where it
                // holds only the Offer_Pos_Id value.
                newItem.Tag = hr;

                listOfferPos.Items.Add(newItem);
            }
        }

        /// <summary>
        /// Пересоздать колонки представлений
        /// </summary>
        void SetColumns()
        {
            listOfferPos.Columns.Clear();

            // The numbering column has no Tag. Every loop that tests column.Tag skips it, and
            // ResizeListColumns stretches it.
            GLColumn numericColumn = new GLColumn();
            numericColumn.Text = "№";
            numericColumn.Width = 30;

            listOfferPos.Columns.Add(numericColumn);

            // Задаются только значения, которые записаны в таблице характеристик запроса котировки
            foreach (DataRow row in offerDS.Tables["CompetitionRequestProperties"].Rows)
            {
                GLColumn rowColumn = new GLColumn();

                // TypeProp "Column" means the value is stored in the Offer_Pos column named by
                // Prop_Id. Any other type is looked up in the table named by TableName and stored
                // per position in Offer_Pos_Prop.
                if (row["TypeProp"].ToString().Equals("Column"))
                {
                    string columnHeader = string.Empty;
                    int columnWidth = 100;
                    // A Prop_Id other than the three listed still gets a column 100 wide, with an
                    // empty header.
                    switch (row["Prop_Id"].ToString())
                    {
                        case "Nom_Name":
                            columnHeader = "Ассортимент";
                            break;
                        case "Quantity":
                            columnHeader = "Количество";
                            break;
                        case "Price":
                            columnHeader = "Цена за единицу";
                            break;
                    }
                    
                    rowColumn.ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
                    rowColumn.CheckBoxes = false;
                    rowColumn.ImageIndex = -1;
                    rowColumn.Name = "Column";
                    rowColumn.NumericSort = false;
                    rowColumn.Width = columnWidth;
                    rowColumn.TextAlignment = ContentAlignment.MiddleLeft;                    

                    rowColumn.Text = columnHeader;                                        
                    rowColumn.Tag = row["Prop_Id"];
                    // Only this branch reads Editable. A null value makes the column read-only,
                    // and so does false.
                    rowColumn.ReadOnly = row.IsNull("Editable") ? true : !(bool)row["Editable"];
                }
                else
                {
                   // TableName must name a table in offerDS whose primary key is Prop_Id alone,
                   // since Find receives a single value.
                   DataRow propRow = offerDS.Tables[row["TableName"].ToString()].Rows.Find(row["Prop_Id"]);
                    if (propRow == null)
                    {
                        // When the property is missing from its source table, that request row
                        // produces no column at all.
                        continue;
                    }

                    // Only a property from the Properties table with Prop_Type "E" gets a combo
                    // box editor. Its entries are filled in
                    // listOfferPos_EmbeddedControlActivating.
                    if (row["TableName"].ToString().Equals("Properties") && propRow["Prop_Type"].ToString().Equals("E"))
                    {
                        rowColumn.ActivatedEmbeddedType = GLActivatedEmbeddedTypes.ComboBox;
                    }
                    else
                    {
                        rowColumn.ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
                    }

                    rowColumn.CheckBoxes = false;
                    rowColumn.ImageIndex = -1;
                    rowColumn.Name = "Column";
                    rowColumn.NumericSort = false;
                    rowColumn.Width = 100;
                    rowColumn.TextAlignment = ContentAlignment.MiddleLeft;
                    rowColumn.Text = propRow["Prop_Name"].ToString();
                    rowColumn.Tag = row["Prop_Id"];
                }
                                
                listOfferPos.Columns.Add(rowColumn);
            }
        }

        /// <summary>
        /// Добавить строку в список представлений
        /// </summary>
        /// <param name="OfferPos">Строка индексирования представлений котировочной заявки.</param>
        void AddRowtoList(DataRow OfferPos)
        {
            GLItem item = new GLItem();
            // The Tag holds the Offer_Pos_Id value, which is negative for rows not yet saved.
            // Deletion and UpdateDateTablePos use it to find the DataRow again.
            item.Tag = OfferPos["Offer_Pos_Id"];

            // The number is the current item count plus one, so the third item added reads "3".
            int itemcount = listOfferPos.Items.Count + 1;

            item.SubItems[0].Text = itemcount.ToString();

            foreach (GLColumn column in listOfferPos.Columns)
            {
                if (column.Tag == null)
                {
                    continue;
                }

                DataRow compReqProp = offerDS.Tables["CompetitionRequestProperties"].Rows.Find(column.Tag);
                if (compReqProp == null)
                {
                    continue;
                }

                if (compReqProp["TypeProp"].ToString().Equals("Column"))
                {
                    // column.Tag, the Prop_Id, is used as a column name of Offer_Pos, so every
                    // "Column" property must exist as a column of that table.
                    item.SubItems[listOfferPos.Columns.GetColumnIndex(column.Name)].Text = OfferPos[column.Tag.ToString()].ToString();
                }
                else
                {
                    string tableName = compReqProp["TableName"].ToString();
                    DataRow propRow = offerDS.Tables[tableName].Rows.Find(column.Tag);
                    // The lookup key is the pair (Prop_Id, Offer_Pos_Id). When no Offer_Pos_Prop
                    // row exists yet, as for a new position, the cell stays empty.
                    DataRow opProp = offerDS.Tables["Offer_Pos_Prop"].Rows.Find(new object[] { propRow["Prop_Id"], OfferPos["Offer_Pos_Id"] });

                    if (opProp != null)
                    {
                        item.SubItems[listOfferPos.Columns.GetColumnIndex(column.Name)].Text = opProp["Prop_Value"].ToString();
                    }                    
                }
            }

            listOfferPos.Items.Add(item);

            listOfferPos.Refresh();
        }

        /// <summary>
        /// Переключение с отображением таблицы представлений и требований котировочной заявки.
        /// </summary>
        void ToggleView()
        {
            // Writes the current mode's edits into the DataSet first, because the list is cleared
            // and rebuilt below. Without this step the typed values would be lost.
            UpdateDataTable();

            if (_currentView == "Pos")
            {
                FillOfferHead();
                
                // In header mode the items are Offer_Head rows, so the edit panel is switched off.
                panelEdit.Enabled = false;                
                _currentView = "Head";

                label1.Text = "Свойства котировочной заявки";
            }
            else if (_currentView == "Head")
            {
                panelEdit.Enabled = true;

                SetColumns();
                FillPositionsList();

                _currentView = "Pos";

                label1.Text = "Позиции котировочной заявки";

                // Only positions mode re-stretches the first column. Header mode keeps its fixed
                // widths of 200 and 350.
                ResizeListColumns();
            }
        }

        /// <summary>
        /// Наполнить список данными
        /// </summary>
        void FillPositionsList()
        {
            // Удафляем все записи из списка
            listOfferPos.Items.Clear();

            // Добавляем записи, поместив id записи в тэг.
            foreach (DataRow offerPos in offerDS.Tables["Offer_Pos"].Rows)
            {
                // Each row goes through AddRowtoList, which numbers it by the count of items
                // already in the list.
                AddRowtoList(offerPos);
            }
        }

        /// <summary>
        /// Активно внедряемые элементы.
        /// </summary>
        private void listOfferPos_EmbeddedControlActivating(object sender, EmbeddedControlEventArgs e)
        {
            GLColumn column = listOfferPos.Columns[e.ColumnIndex];

            DataRow compReqProp = offerDS.Tables["CompetitionRequestProperties"].Rows.Find(column.Tag);

            if (compReqProp == null)
            {
                return;
            }

            // Если это столбец таблицы Offer_Pos
            if (compReqProp["TypeProp"].ToString().Equals("Column"))
            {
                // In SetColumns, "Column" properties always get a TextBox editor, so this cast
                // matches. Every such column except Nom_Name also gets the numeric key filter.
                TextBox valueBox = (TextBox)e.EmbeddedControl;
                if (!compReqProp["Prop_Id"].ToString().Equals("Nom_Name"))
                {
                    valueBox.KeyPress += new KeyPressEventHandler(ItemTextChanged);
                }
                return;
            }

            if (column.Tag == null)
            {
                return;
            }

            // Если это столбец из таблицы хранения критериев участника конкурса
            DataRow compCoverProp = offerDS.Tables["Properties"].Rows.Find(column.Tag);
            if (compCoverProp == null)
            {
                return;
            }

            if (!compCoverProp["Prop_Type"].ToString().Equals("E"))
            {
                return;
            }

            // Если свойство является перечислимым тиом
            ComboBox propEnums = (ComboBox)e.EmbeddedControl;

            // The cast needs Prop_Id in Properties to be an int. Id 1 takes its entries from the
            // RusName column of EnumOKEU rather than from Properties_Enum.
            if ((int)compCoverProp["Prop_Id"] == 1)
            {
                // Единица измерения 
                foreach (DataRow okeiRow in offerDS.Tables["EnumOKEU"].Rows)
                {
                    propEnums.Items.Add(okeiRow["RusName"]);
                }
            }
            else
            {
                // Получаем дочерние (перечисляемые) свойства 
                DataRow[] query = offerDS.Tables["Properties_Enum"].Select(
                    string.Format("Prop_Id = {0}", compCoverProp["Prop_Id"])
                    );

                foreach (DataRow row in query)
                {
                    propEnums.Items.Add(row["Enum_Value"]);
                }
            }
        }

        /// <summary>
        /// обработчик события Click кнопки.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Runs before UpdateDataTable, so the active cell editor is dealt with before the
            // items are read back into rows.
            listOfferPos.DestroyActivatedEmbedded(true);

            UpdateDataTable();

            // GetChanges returns null when no row was added, modified or deleted. In that case
            // nothing is sent and the form is not reloaded.
            DataSet changes = offerDS.GetChanges();
            if (changes != null)
            {
                ServerProxyCommon.Instance.SetQuotationQueryOffers(changes, _cover_Id);
                // Reloading replaces offerDS, which discards the local negative ids and returns
                // the list to positions mode.
                RefreshData();
            }
        }

        /// <summary>
        /// Обновление БД в соответствии с текущем отображением
        /// </summary>
        [SuppressMessage("Microsoft.Critical", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        void UpdateDataTable()
        {
            // The name and price are written only when they differ from the stored values.
            if (!textBoxCoverName.Text.Equals(coverRow["CoverName"].ToString()))
            {
                coverRow["CoverName"] = textBoxCoverName.Text;
            }

            // A null stored price counts as zero, so if the price stays 0 the field is left null.
            if (_offerPrice != (coverRow.IsNull("Offer_Price") ? decimal.Zero : (decimal)coverRow["Offer_Price"]))
            {
                coverRow["Offer_Price"] = _offerPrice;
            }

            // Only the mode on screen is written back, because the list holds only that mode's
            // items.
            if (_currentView == "Pos")
            {
                UpdateDateTablePos();
            }

            if (_currentView == "Head")
            {
                UpdateDateTableHead();
            }
        }

        /// <summary>
        /// Обновление реквизитов котировочной заявки.
        /// </summary>
        void UpdateDateTableHead()
        {
            DataRow row;
            foreach (GLItem item in listOfferPos.Items)
            {
                // In header mode the tags are Offer_Head rows. The loop stops at the first item
                // whose Tag is not a DataRow.
                row = item.Tag as DataRow;

                if (row == null)
                {
                    return;
                }

                row["Value"] = item.SubItems[1].Text;
            }
        }

        /// <summary>
        /// Обновление представлений котировочной заявки.
        /// </summary>
        void UpdateDateTablePos()
        {
            DataRow rowToUpdate, propData, propOfOffer;
            object offerPos_Id;

            // Проберка столбцов только для строк списка
            foreach (GLItem item in listOfferPos.Items)
            {
                // The position's Offer_Pos_Id, placed in the Tag by AddRowtoList.
                offerPos_Id = item.Tag;

                foreach (GLColumn column in listOfferPos.Columns)
                {
                    int columnIndex = listOfferPos.Columns.GetColumnIndex(column.Name);

                    object Prop_Id = column.Tag;

                    // Проверка являлась ли колонка столбцом свойства
                    if (Prop_Id == null)
                    {
                        continue;
                    }

                    DataRow compReqProp = offerDS.Tables["CompetitionRequestProperties"].Rows.Find(Prop_Id);

                    if (compReqProp == null)
                    {
                        continue;
                    }

                    // Если это не столбец св-ва таблицы Offer_Pos, то обновляем таблицу Offer_Pos_Prop
                    if (!compReqProp["TypeProp"].ToString().Equals("Column"))
                    {
                        // The key array order (Prop_Id, Offer_Pos_Id) matches the key set in
                        // NormalizeDataSet.
                        propOfOffer = offerDS.Tables["Offer_Pos_Prop"].Rows.Find(new object[] { Prop_Id, offerPos_Id });
                        if (propOfOffer == null)
                        {
                            // A missing link row is created even for an empty cell. For example,
                            // two positions with three property columns and no stored values give
                            // six new Offer_Pos_Prop rows.
                            propOfOffer = offerDS.Tables["Offer_Pos_Prop"].NewRow();

                            propOfOffer["Prop_Id"] = Prop_Id;
                            propOfOffer["Offer_Pos_Id"] = offerPos_Id;
                            propOfOffer["Prop_Value"] = item.SubItems[columnIndex].Text;

                            offerDS.Tables["Offer_Pos_Prop"].Rows.Add(propOfOffer);
                        }
                        else
                        {
                            if (!propOfOffer["Prop_Value"].ToString().Equals(item.SubItems[columnIndex].Text))
                            {
                                propOfOffer["Prop_Value"] = item.SubItems[columnIndex].Text;
                            }
                        }
                    }
                    else
                    {
                        // Обновление стобцов в таблице Offer_Pos
                        rowToUpdate = offerDS.Tables["Offer_Pos"].Rows.Find(offerPos_Id);
                        // The cell text is assigned as a string, so the Offer_Pos column must
                        // accept it. Text that does not convert to the column's type makes the
                        // assignment throw.
                        if (rowToUpdate != null && !rowToUpdate[Prop_Id.ToString()].ToString().Equals(item.SubItems[columnIndex].Text))
                        {
                            rowToUpdate[Prop_Id.ToString()] = item.SubItems[columnIndex].Text;
                        }
                    }
                }
            }
        }
        #endregion

        #region Обработчики событий

        /// <summary>
        /// Обработчик события добавления строки в таблицу предложений.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="e">Параметры отправленного сообщения.</param>
        private void buttonAddPos_Click(object sender, EventArgs e)
        {
            // NewRow draws the next negative Offer_Pos_Id from the auto-increment settings in
            // NormalizeDataSet.
            DataRow newOfferRow = offerDS.Tables["Offer_Pos"].NewRow();

            newOfferRow["Offer_Id"] = coverRow["Offer_Id"];
            newOfferRow["Nom_Name"] = string.Empty;
            newOfferRow["Quantity"] = 0;
            newOfferRow["Price"] = 0;

            // Once added, the row has state Added, so the next GetChanges in buttonSave_Click
            // includes it.
            offerDS.Tables["Offer_Pos"].Rows.Add(newOfferRow);

            // The row is appended at the end of the list, numbered one past the current count.
            AddRowtoList(newOfferRow);

            listOfferPos.Refresh();
        }

        /// <summary>
        /// Обработчик события удаления строки.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="e">Параметры отправленного сообщения.</param>
        private void buttonDeletePos_Click(object sender, EventArgs e)
        {
            if (listOfferPos.SelectedItems.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(this, "Вы действительно хотите удалить выбранную строку?", "Удаление строки",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // Only the first selected item is removed, even when several are selected.
            GLItem item = listOfferPos.SelectedItems[0];

            DataRow row = offerDS.Tables["Offer_Pos"].Rows.Find(item.Tag);
            // Deleting a row loaded from the server marks it Deleted for GetChanges, while a row
            // added since the last load is removed outright. The cascade rule also deletes its
            // Offer_Pos_Prop rows.
            row.Delete();

            listOfferPos.Items.Remove(item);
            listOfferPos.Refresh();
        }

        /// <summary>
        /// Обработчик события. Проверяет нажатие и разрешает обработку нажатий клавиш.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="e">Параметры отправленного сообщения.</param>
        private void ItemTextChanged(object sender, KeyPressEventArgs e)
        {
            char words = e.KeyChar;
            // '\b' - delete, '\r' - enter
            // цифры числа запятая и точка
            if (!Char.IsDigit(words) && words != '.' && words != ',' && !Char.IsControl(words))
            {
                // Swallowing the key keeps it out of the cell editor; digits, both decimal
                // separators and control keys still pass.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Обработчик события Click кнопки. Посылка данных на сервер.
        /// </summary>
        private void buttonSend_Click(object sender, EventArgs e)
        {
            // The offer is printed first, so the user sees the document before confirming.
            PrintOffer();

            if (MessageBox.Show(this, "Подтвердить отправку заявки? После отправки изменение заявки будет не возможно.",
                "Отправка заявки", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                // In the designer buttonSend carries DialogResult.OK, which would close the form
                // after this handler. Resetting the result to None keeps the form open.
                DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }

            // Получаем контейнер с сертификатом
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = null;

            // When the container dialog or the provider throws a CryptoException, the message is
            // shown and certificate stays null. The else branch below then keeps the form open.
            try
            {
                // контейнер с сертификатом пользователя
                string containerName = Cryptography.Providers.CryptoProProvider.ShowSelectContainerDialog();

                // Если диалог был прерван пользователем, выходим ничего не сохраняя
                if (containerName == null)
                {
                    // A null container name means the dialog was cancelled, so the form stays open
                    // and nothing is sent.
                    DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }

                // The provider is disposed right after the certificate is taken, so only the
                // certificate object remains in use below.
                using (Cryptography.Providers.CryptoProProvider provider = new Cryptography.Providers.CryptoProProvider(containerName, false))
                {
                    // копия сертефиката в буфер
                    certificate = provider.GetProviderCertificate();
                }
            }
            catch (Velvotra.Cryptography.Exceptions.CryptoException ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Если сертификат получен, передаем его на сервер, иначе оставляем форму открытой
            if (certificate != null)
            {
                // Передаем сертификат на сервер
                ServerProxyCommon.Instance.SendQuotationQueryOffer(_cover_Id,
                    certificate.RawData);
            }
            else
            {
                // Without a certificate nothing is sent. With one, DialogResult stays OK and the
                // form closes.
                DialogResult = System.Windows.Forms.DialogResult.None;
            }
        }

        /// <summary>
        /// Обработчик события. Обновление ширины столбцов.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="e">Параметры отправленного сообщения.</param>
        private void listOfferPos_Resize(object sender, EventArgs e)
        {
            // Resize can fire before RefreshData has built any columns; the method below returns
            // early in that case.
            ResizeListColumns();
        }

        /// <summary>
        /// Метод ResizeListColumns. Обновление ширины столбцов.
        /// </summary>
        void ResizeListColumns()
        {
            if (listOfferPos.Columns.Count == 0)
            {
                return;
            }

            // Example: a client width of 840 and three other columns of 100 each leave 540, so
            // column 0 becomes 535. A remainder of 40 or less leaves column 0 unchanged.
            int remainder = listOfferPos.ClientRectangle.Width;
            
            for (int i = 1; i < listOfferPos.Columns.Count; i++)
            {
                remainder -= listOfferPos.Columns[i].Width;
            }

            if (remainder > 40)
            {
                listOfferPos.Columns[0].Width = remainder - 5;
            }
        }

        /// <summary>
        /// Обработчик события Click кнопки. Печать заявки.
        /// </summary>
        private void buttonPrint_Click(object sender, EventArgs e)
        {
            PrintOffer();
        }

        /// <summary>
        /// Метод вызова печати.
        /// </summary>
        void PrintOffer()
        {
            // A missing or null DeliveryWorks counts as 0. The value 0, 1 or 2 picks the matching
            // report, and any other value leaves report null.
            int workType = coverRow.Table.Columns.Contains("DeliveryWorks") && !coverRow.IsNull("DeliveryWorks") ?
                (int)coverRow["DeliveryWorks"] : 0;

            Report report = null;
            switch (workType)
            {
                case 0:
                    report = ClientReport.List["report_comp_Offer_ZK0"];
                    break;
                case 1:
                    report = ClientReport.List["report_comp_Offer_ZK1"];
                    break;
                case 2:
                    report = ClientReport.List["report_comp_Offer_ZK2"];
                    break;
            }

            // Every case that leaves report null, including an unmatched work type, ends in the
            // warning below.
            if (report != null)
            {
                report.Parameters["Cover_Id"].Value = _cover_Id;

                using (UniversalReportForm frm = new UniversalReportForm(report))
                {
                    frm.ShowDialog(this);
                }
            }
            else
            {
                MessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Отчеты",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        /// <summary>
        /// Обработчик события Enter textBoxOfferPrice. Фокус на поле цены предложения.
        /// </summary>
        private void textBoxOfferPrice_Enter(object sender, EventArgs e)
        {
            // On entry the raw number replaces the currency text, so the user edits digits only.
            textBoxOfferPrice.Text = _offerPrice.ToString();
        }

        /// <summary>
        /// Обработчик события textBoxOfferPrice_Leave Потеря фокуса на поле цены предложении.
        /// </summary>
        private void textBoxOfferPrice_Leave(object sender, EventArgs e)
        {
            // The parsed value is what UpdateDataTable later copies into Offer_Price. The box then
            // returns to currency format.
            _offerPrice = Utils.StringToDecimal(textBoxOfferPrice.Text);
            textBoxOfferPrice.Text = _offerPrice.ToString("C");
        }

        /// <summary>
        /// Обработчик события textBoxOfferPrice_KeyPress. Проверка ввода только цифровых данных в цену предложение.
        /// </summary>
        private void textBoxOfferPrice_KeyPress(object sender, KeyPressEventArgs e)
        {
            char words = e.KeyChar;
            // '\b' - delete, '\r' - enter
            // цифры числа запятая и точка
            if (!Char.IsDigit(words) && words != '.' && words != ',' && !Char.IsControl(words))
            {
                // Uses the same rule as ItemTextChanged: only digits, '.', ',' and control keys
                // reach the box.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Обработчик события buttonEditCoverName_Click Переключение отображения и редактирования КЗ.
        /// </summary>
        private void buttonEditCoverName_Click(object sender, EventArgs e)
        {
            textBoxCoverName.Visible = !textBoxCoverName.Visible;
        }

        /// <summary>
        /// Обработчик события buttonToggle_Click. Переключает отображение котировочной заявки.
        /// </summary>
        private void buttonToggle_Click(object sender, EventArgs e)
        {
            // Both the save and the rebuild of the list happen inside ToggleView.
            ToggleView();
        }

        /// <summary>
        /// Обработчик события listOfferPos_DoubleClick. Выполняет двойной щелчок по элементу списка и запускает форму
        /// для просмотра и редактирования, данных имеющих много значений.
        /// </summary>
        private void listOfferPos_DoubleClick(object sender, EventArgs e)
        {
            // Only header mode opens the text editor; a double click in positions mode does
            // nothing.
            if (_currentView == "Head")
            {
                if (listOfferPos.SelectedItems.Count == 0)
                {
                    return;                    
                }

                GLItem item = listOfferPos.SelectedItems[0];

                TextForm frm = new TextForm();
                frm.TextValue = item.SubItems[1].Text;
                frm.FormCaption = item.SubItems[0].Text;
                
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // Only the list cell changes here. The Offer_Head row receives the text on the
                    // next toggle or save, through UpdateDateTableHead.
                    item.SubItems[1].Text = frm.TextValue;
                }
            }
        }

        /// <summary>
        /// Обработчик buttonCandidateCard события Click. Выполняет функцию вызова формы с редактированием и просмотром 
        /// участника котировочного запроса.
        /// </summary>
        private void buttonCandidateCard_Click(object sender, EventArgs e)
        {
            // _candidate_Id is zero when the form was opened with the cover-id constructor.
            using (CandidateDetailForm frm = new CandidateDetailForm(_candidate_Id))
            {
                // The card opens read-only unless the local permission set grants "Edit" on
                // "Candidate". It is shown modally without an owner.
                frm.ReadOnly = !Security.PermissionSet.LocalPermissions["Candidate", "Edit"];
                frm.ShowDialog();
            }
        }
    }
}
