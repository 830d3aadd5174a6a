/*
 * Edits the registration data of one order or of several orders at once: registry number, incoming
 * date, performer, priority, trading platform, archive date and number, public deadline date and
 * category. The constructors only store the order ids. RefreshData asks the server proxy for one
 * record per id, fills the controls, and folds the shared fields of all records into a comparator,
 * setting a flag in _rezultAllEqual for each field. A field whose values differ is hidden behind
 * an unlock button; its click handler shows the control and, where the right allows, sets the flag
 * back to true. On OK, SaveChanges copies the control values into the records in _data, which only
 * RefreshData fills, and sends them to the server.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using Velvotra.Controls;
using Velvotra.Security;
using Velvotra.Messages;
using Velvotra.Messages.Orders;
using Velvotra.Common.Properties;

namespace Velvotra.Common.Order
{
    public class EditOrderRegistration : Form
    {
        /// <summary>
        /// Ids of the selected orders. The count decides single or multi-order mode through
        /// ManyOrders, and the first id is the one passed when a registry number is generated.
        /// </summary>
        private List<int> _orderId;
        /// <summary>
        /// Records returned for _orderId. _data[0] supplies the comment and the lookup lists for
        /// every combo box. SaveChanges writes into these same objects before sending them.
        /// </summary>
        private List<OrderRegistrationData> _data;
        /// <summary>
        /// Nullable, but both public constructors set it; it is passed unchanged to the server
        /// request in RefreshData.
        /// </summary>
        private int? _authorizedAgency;
        private ComboBox _ownerComboBox;
        private Label _ownerLabel;
        private Button _creatReestrNumberButton;
        private Label _reestrNumberLabel;
        private TextBox _reestrNumberTextBox;
        private Button _okButton;
        private Button _cancelButton;
        private ComboBox _priorityComboBox;
        private Label _priorityLabel;
        private Label _incomingDateLabel;
        private NullableDatePicker _incomingDatePicker;
        private Label _tradePlatformLabel;
        private ComboBox _tradePlatformComboBox;
        private NullableDatePicker _archiveDateDatePicker;
        private Label _label1;
        private Label _label2;
        private TextBox _archiveNumberTextBox;
        private Button _btnAllowEditDate;
        private Button _btnAllowEditPerformer;
        private Button _btnAllowEditOrderPriority;
        private Button _btnAllowEditPlatform;
        private Button _btnAllowEditDateArchive;
        private Label _lbPerfomerDiff;
        private Label _lbIncomingDataDiff;
        private Label _lbPriorityDiff;
        private Label _lbPlatformDiff;
        private Label _lbAchiveDateDiff;
        private Label _label3;
        private Button _btnCommentText;
        private TextBox _tbCommentText;
        /// <summary>
        /// Each field row sits in its own panel docked to the top, so hiding a panel, as
        /// RefreshData does with the category row, closes the gap between the remaining rows.
        /// </summary>
        private Panel _controlButtonsPanel;
        private Panel _commentPanel;
        private Panel _publicDeadLineDatePanel;
        private Panel _archiveNumberPanel;
        private Panel _archiveDatePanel;
        private Panel _tradePlatformPanel;
        private Panel _priorityPanel;
        private Panel _ownerPanel;
        private Panel _icomingDatePanel;
        private Panel _reestrNumberPanel;
        private NullableDatePicker _publicDeadLineDateDatePicker;
        private Label _publicDeadLineDateLabel;
        private Label _lPublicDeadLineDateDiff;
        private Button _btnAllowEditPublicDeadLineDate;
        private Container _components;
        private ComboBox categoryComboBox;
        private Label label1;
        private Panel categoryPanel;
        private Label lbCategoryDiff;
        private Button btnAllowEditCategory;

        /// <summary>
        /// Выбраны несколько заявок для редактиврования?
        /// </summary>
        public bool ManyOrders
        {
            // An empty id list also gives false, so such a form runs the single-order paths that
            // index element 0.
            get { return _orderId.Count > 1; }
        }

        /// <summary>
        /// Словарь позволяет определить возможно ли изменение даннных при множестве выбранных заявок
        /// </summary>
        private readonly Dictionary<string, bool> _rezultAllEqual = new Dictionary<string, bool>();

        /// <summary>
        /// Constructor
        /// </summary>
        protected EditOrderRegistration()
        {
            // This must run before the tooltips are set, because the buttons they attach to are
            // created inside InitializeComponent.
            InitializeComponent();

            // Only the incoming date, archive date, priority, performer and platform unlock
            // buttons get the tooltip text, which reads "Edit".
            var tipk = new ToolTip();
            tipk.SetToolTip(_btnAllowEditDate, "Редактировать");
            tipk.SetToolTip(_btnAllowEditDateArchive, "Редактировать");
            tipk.SetToolTip(_btnAllowEditOrderPriority, "Редактировать");
            tipk.SetToolTip(_btnAllowEditPerformer, "Редактировать");
            tipk.SetToolTip(_btnAllowEditPlatform, "Редактировать");

            // When SystemUUID.IsRalrolioKrai is true, the incoming date row is labelled
            // "Registration date". Its behaviour is unchanged.
            if (SystemUUID.IsRalrolioKrai)
            {
                _incomingDateLabel.Text = "Дата регистрации";
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="orderId">Код заявки</param>
        /// <param name="authorizedAgency">Автрорезированый орган</param>
        public EditOrderRegistration(int orderId, int authorizedAgency)
            : this()
        {
            // A single id is wrapped in a one-element list, so ManyOrders is false and every
            // single-order path can read _orderId[0] and _data[0].
            _orderId = new List<int> { orderId };
            _authorizedAgency = authorizedAgency;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="orderId">Коды заявок</param>
        /// <param name="authorizedAgency">Автрорезированый орган</param>
        public EditOrderRegistration(List<int> orderId, int authorizedAgency)
            : this()
        {
            // The caller's list is kept by reference, so adding or removing ids later changes
            // ManyOrders and the ids sent by RefreshData.
            _orderId = orderId;
            _authorizedAgency = authorizedAgency;
        }

        /// <summary>
        /// Освобождает занятые ресурсы
        /// </summary>
        /// <param name="disposing">Признак необходимости освобождения занятых ресурсов</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true, that is, on an explicit
            // Dispose call. The base class then disposes the child controls.
            if (disposing)
            {
                if (_components != null)
                    _components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Обмен данными с базой
        /// </summary>
        /// <returns>Признак успешного выполнения обмена данными</returns>
        public bool RefreshData()
        {
            // Each call starts from a new list, but _rezultAllEqual and the combo box items
            // persist from any earlier call.
            _data = new List<OrderRegistrationData>();
            // The same list receives the server result for every requested id; code below reads
            // _data[0] unguarded, so an empty result throws rather than returning false.
            _data.AddRange(ServerProxyCommon.Instance.GetManyOrdersRegistrationData(_orderId.ToArray(), _authorizedAgency));

            if (_data != null)
            {
                // The comment is shown read-only, and it is the first order's comment even when
                // several orders are selected.
                _tbCommentText.ReadOnly = true;
                _tbCommentText.Text = _data[0].OrderComment;
                // Without the view right the whole category row is hidden. The category combo box
                // is still filled below, and SaveChanges still writes the category if the change
                // right is held.
                if (!PermissionSet.LocalPermissions["Order", "AllowViewOrderCategory"])
                {
                    categoryPanel.Visible = false;
                }
                // The registry number is editable only with the ChangeReestrNumber right and only
                // for a single order. In multi-order mode the box is disabled and left empty.
                _reestrNumberTextBox.Enabled = PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"];
                if (ManyOrders)
                {
                    _reestrNumberTextBox.Enabled = false;
                }
                if (!ManyOrders)
                {
                    if (_data[0].ReestrNumber != null)
                        _reestrNumberTextBox.Text = _data[0].ReestrNumber;
                }
                // The incoming date shares the ChangeReestrNumber right with the registry number,
                // here and in SaveChanges.
                _incomingDatePicker.Enabled = PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"];
                // A non-empty UseTimeForOrderRegistration parameter is used verbatim as the
                // picker's display format. The archive date picker gets the same treatment further
                // down.
                if (!string.IsNullOrEmpty(Parameters.Instance.GetValue("UseTimeForOrderRegistration")))
                {
                    _incomingDatePicker.Format = Parameters.Instance.GetValue("UseTimeForOrderRegistration");
                }

                // The deadline row is visible with either the view right or the change right, but
                // only the change right enables the picker.
                _publicDeadLineDatePanel.Visible = PermissionSet.LocalPermissions["Order", "ViewOrderPublicDeadLineDate"] || PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"];
                _publicDeadLineDateDatePicker.Enabled = PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"];

                //Компаратор
                bool isFirst = true;
                // The comparator carries id 0 and empty strings for the per-order number fields;
                // only the shared fields are compared, and ArchiveNumber stays empty here.
                OrderRegistrationData comparator = new OrderRegistrationData(0, string.Empty,
                    _data[0].IncomingDate, _data[0].Performer, _data[0].Priority, 
                    _data[0].TradePlatform, _data[0].ArchiveDate, string.Empty, _data[0].PublicDeadLineDate, _data[0].Category);

                //Если выбрано несколько заявок, то необходимо устанавливать эксклюзивные данные
                foreach (OrderRegistrationData data in _data)
                {
                    // The first record seeds the comparator and registers every key in
                    // _rezultAllEqual with true; later records only lower a flag to false. Because
                    // Add is used, calling RefreshData twice on one form throws on the duplicate
                    // key.
                    if (isFirst)
                    {
                        //Для дальнейших рассчетов внесем в компаратор данные первоко элемента _data
                        comparator.IncomingDate = data.IncomingDate;
                        _rezultAllEqual.Add("IncomingDate", true);

                        comparator.Performer = data.Performer;
                        _rezultAllEqual.Add("Performer", true);

                        comparator.Priority = data.Priority;
                        _rezultAllEqual.Add("Priority", true);

                        comparator.TradePlatform = data.TradePlatform;
                        _rezultAllEqual.Add("TradePlatform", true);

                        comparator.ArchiveDate = data.ArchiveDate;
                        _rezultAllEqual.Add("ArchiveDate", true);

                        comparator.PublicDeadLineDate = data.PublicDeadLineDate;
                        _rezultAllEqual.Add("PublicDeadLineDate", true);

                        comparator.Category = data.Category;
                        _rezultAllEqual.Add("Category", true);

                        isFirst = false;
                    }
                    else
                    {
                        //В соответствии с содановой политикой 17.05 все заявки (может быть несколько ) должны быть в одном статусе
                        //А форма доступна не для всех статусов врйдли может быть ситуация где в качестве выделенных заявок будут заявки 
                        //нескеольких лотов там соответственно позиции будут проигнорены
                        //IncomingDate
                        //Дата может быть установлена в значение NULL
                        if ((comparator.IncomingDate == null) && (data.IncomingDate == null))
                        {
                            // Dates are merged by calendar day only. For example, with dates of
                            // the 1st at 10:00, the 1st at 15:00 and the 2nd, the first two match.
                            // The third clears the comparator and sets the flag to false. Once the
                            // comparator is null, any later order with a date takes the mixed
                            // branch and keeps the flag false. If two orders both have no date,
                            // the flag stays true.
                            comparator.IncomingDate = null;
                        }
                        else if ((comparator.IncomingDate != null) && (data.IncomingDate != null))
                        {
                            if (!comparator.IncomingDate.Value.Date.Equals(data.IncomingDate.Value.Date))
                            {
                                comparator.IncomingDate = null;
                                _rezultAllEqual["IncomingDate"] = false;
                            }
                        }
                        else
                        {
                            comparator.IncomingDate = null;
                            _rezultAllEqual["IncomingDate"] = false;
                        }
                        //Performer
                        //Пользователь поумолчанию должен быть задействован
                        if ((comparator.Performer == null) && (data.Performer == null))
                        {
                            comparator.Performer = null;
                        }
                        else if ((comparator.Performer != null) && (data.Performer != null))
                        {
                            // Performer, priority, platform and category are compared with the
                            // types' own Equals, not by day or by name.
                            if (!comparator.Performer.Equals(data.Performer))
                            {
                                comparator.Performer = null;
                                _rezultAllEqual["Performer"] = false;
                            }
                        }
                        else
                        {
                            comparator.Performer = null;
                            _rezultAllEqual["Performer"] = false;
                        }
                        //Priority
                        if ((comparator.Priority == null) && (data.Priority == null))
                        {
                            comparator.Priority = null;
                        }
                        else if ((comparator.Priority != null) && (data.Priority != null))
                        {
                            if (!comparator.Priority.Equals(data.Priority))
                            {
                                comparator.Priority = null;
                                _rezultAllEqual["Priority"] = false;
                            }
                        }
                        else
                        {
                            comparator.Priority = null;
                            _rezultAllEqual["Priority"] = false;
                        }
                        //TradePlatform
                        if ((comparator.TradePlatform == null) && (data.TradePlatform == null))
                        {
                            comparator.TradePlatform = null;
                        }
                        else if ((comparator.TradePlatform != null) && (data.TradePlatform != null))
                        {
                            if (!comparator.TradePlatform.Equals(data.TradePlatform))
                            {
                                comparator.TradePlatform = null;
                                _rezultAllEqual["TradePlatform"] = false;
                            }
                        }
                        else
                        {
                            comparator.TradePlatform = null;
                            _rezultAllEqual["TradePlatform"] = false;
                        }
                        //ArchiveDate
                        if ((comparator.ArchiveDate == null) && (data.ArchiveDate == null))
                        {
                            comparator.ArchiveDate = null;
                        }
                        else if ((comparator.ArchiveDate != null) && (data.ArchiveDate != null))
                        {
                            // Archive dates, like incoming and deadline dates, ignore the time of
                            // day, so 1st 09:00 and 1st 18:00 count as equal.
                            if (!comparator.ArchiveDate.Value.Date.Equals(data.ArchiveDate.Value.Date))
                            {
                                comparator.ArchiveDate = null;
                                _rezultAllEqual["ArchiveDate"] = false;
                            }
                        }
                        else
                        {
                            comparator.ArchiveDate = null;
                            _rezultAllEqual["ArchiveDate"] = false;
                        }

                        if ((comparator.PublicDeadLineDate == null) && (data.PublicDeadLineDate == null))
                        {
                            comparator.PublicDeadLineDate = null;
                        }
                        else if ((comparator.PublicDeadLineDate != null) && (data.PublicDeadLineDate != null))
                        {
                            if (!comparator.PublicDeadLineDate.Value.Date.Equals(data.PublicDeadLineDate.Value.Date))
                            {
                                comparator.PublicDeadLineDate = null;
                                _rezultAllEqual["PublicDeadLineDate"] = false;
                            }
                        }
                        else
                        {
                            comparator.PublicDeadLineDate = null;
                            _rezultAllEqual["PublicDeadLineDate"] = false;
                        }
                        //Category
                        if ((comparator.Category == null) && (data.Category == null))
                        {
                            comparator.Category = null;
                        }
                        else if ((comparator.Category != null) && (data.Category != null))
                        {
                            if (!comparator.Category.Equals(data.Category))
                            {
                                comparator.Category = null;
                                _rezultAllEqual["Category"] = false;
                            }
                        }
                        else
                        {
                            comparator.Category = null;
                            _rezultAllEqual["Category"] = false;
                        }
                    }
                }

                // A null comparator date with the flag still true means every order had no date;
                // with the flag false the values differed and the field is hidden behind its
                // unlock button.
                if (comparator.IncomingDate != null)
                {
                    // The picker receives the first order's full value, including its time. Other
                    // orders that matched only by day are overwritten with this value on save.
                    _incomingDatePicker.Value = comparator.IncomingDate.Value;
                }
                else
                {
                    //Если данные не заданны то это ознчает что он различаются
                    if (_rezultAllEqual["IncomingDate"])
                    {
                        // When every order has no date, the parameter decides whether the picker
                        // proposes the current moment or stays empty.
                        if (Parameters.Instance["UseNowInsteadNullInOrderRegistrationDate"])
                        {
                            _incomingDatePicker.Value = DateTime.Now;
                        }
                        else
                        {
                            _incomingDatePicker.Value = null;
                        }
                    }
                    else
                    {
                        // The picker is disabled and hidden, and the flag is false. SaveChanges
                        // therefore leaves the incoming date of every order untouched unless the
                        // unlock button is pressed.
                        _incomingDatePicker.Enabled = false;
                        _incomingDatePicker.Visible = false;

                        _btnAllowEditDate.Visible = true;
                        _lbIncomingDataDiff.Visible = true;
                    }
                }

                //Исполнитель всегда определен по умолчанию
                Performer nullPerformer = new Performer(null, "(исполнитель не определен)");

                //Загрузка списка исполнителей
                foreach (OrderRegistrationData data in _data)
                {
                    // The first order's performer list is extended with any other order's current
                    // performer that is missing from it. This way each order's performer can be
                    // displayed and selected. Contains relies on Performer's equality.
                    if ((data.Performer != null) && (!_data[0].PerformerList.Contains(data.Performer)))
                        _data[0].PerformerList.Add(data.Performer);
                }

                // DropDownList limits the user to listed items. The Simple style set in the
                // designer is restored below only for read-only display.
                _ownerComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // The placeholder performer with a null UserId is always item 0; SaveChanges turns
                // it back into a null Performer, and the unlock handler selects it by index.
                _ownerComboBox.Items.Add(nullPerformer);
                _ownerComboBox.Items.AddRange(_data[0].PerformerList.ToArray());
                _ownerComboBox.Enabled = true;

                // There are three outcomes. With equal values and the right, the user picks from a
                // list. With equal values and no right, a disabled plain-text box shows the shared
                // name. With differing values, the combo box is hidden behind its unlock button.
                if (_rezultAllEqual["Performer"])
                {
                    if (PermissionSet.LocalPermissions["Order", "ChangeOwner"])
                    {
                        if (comparator.Performer == null)
                            _ownerComboBox.SelectedItem = nullPerformer; //По умолчанию
                        else
                            _ownerComboBox.SelectedItem = comparator.Performer;
                    }
                    else
                    {
                        _ownerComboBox.DropDownStyle = ComboBoxStyle.Simple;
                        // Without change rights the combo box becomes a plain text display showing
                        // the shared value, so nothing can be selected.
                        _ownerComboBox.Text = _ownerComboBox.Text = (comparator.Performer != null) ? comparator.Performer.Name : "(исполнитель не определен)";
                        _ownerComboBox.Enabled = false;
                    }
                }
                else
                {
                    _ownerComboBox.Enabled = false;
                    _ownerComboBox.Visible = false;

                    _btnAllowEditPerformer.Visible = true;
                    _lbPerfomerDiff.Visible = true;
                }

                //Сначала делается список приоритетов из которых всегда есть ПО умолчанию
                _priorityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // Unlike performer, platform and category, the priority list gets no placeholder
                // entry, so the unlock handler selects whatever priority the server listed first.
                _priorityComboBox.Items.AddRange(_data[0].PriorityList.ToArray());

                if (_rezultAllEqual["Priority"])
                {
                    if (PermissionSet.LocalPermissions["Order", "ChangePriority"])
                    {
                        _priorityComboBox.Enabled = true;
                        // The shared priority is selected only if an item in the server's priority
                        // list equals it.
                        _priorityComboBox.SelectedItem = comparator.Priority;
                    }
                    else
                    {
                        // Without the right, the box shows the priority's Description as text and
                        // cannot be changed.
                        _priorityComboBox.DropDownStyle = ComboBoxStyle.Simple;
                        // With all priorities null the text is left empty.
                        _priorityComboBox.Text = (comparator.Priority != null) ? comparator.Priority.Description : string.Empty;
                        _priorityComboBox.Enabled = false;
                    }
                }
                else
                {
                    _priorityComboBox.Enabled = false;
                    _priorityComboBox.Visible = false;

                    _btnAllowEditOrderPriority.Visible = true;
                    _lbPriorityDiff.Visible = true;
                }

                //Сначала делается список торговых площадок из которых всегда есть ПО умолчанию
                TradePlatform nullTradePlatform = new TradePlatform(null, "(торговая площадка не определена)");

                // The platform rows follow the same three-way pattern as the performer. When no
                // order has a platform, the placeholder is selected.
                _tradePlatformComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // The placeholder platform with a null Id is item 0 and maps back to a null
                // TradePlatform on save.
                _tradePlatformComboBox.Items.Add(nullTradePlatform);
                _tradePlatformComboBox.Items.AddRange(_data[0].TradePlatformList.ToArray());

                if (_rezultAllEqual["TradePlatform"])
                {
                    if (PermissionSet.LocalPermissions["Order", "ChangeTradePlatform"])
                    {
                        _tradePlatformComboBox.Enabled = true;
                        // A null shared platform selects the placeholder, which SaveChanges turns
                        // back into null, so saving unchanged keeps the platform empty.
                        _tradePlatformComboBox.SelectedItem = comparator.TradePlatform ?? nullTradePlatform;
                    }
                    else
                    {
                        _tradePlatformComboBox.DropDownStyle = ComboBoxStyle.Simple;
                        _tradePlatformComboBox.Text = (comparator.TradePlatform == null) ? "(торговая площадка не определена)" : comparator.TradePlatform.Name;
                        _tradePlatformComboBox.Enabled = false;
                    }
                }
                else
                {
                    _tradePlatformComboBox.Enabled = false;
                    _tradePlatformComboBox.Visible = false;

                    _btnAllowEditPlatform.Visible = true;
                    _lbPlatformDiff.Visible = true;
                }

                //Список категорий, в котором всегда есть категория по умолчанию
                categoryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // The category placeholder is built with a null first argument, mirroring the
                // performer and platform placeholders.
                OrderCategory nullCategory = new OrderCategory(null, "(категория не определена)");
                // The placeholder category is item 0; on save it is assigned as is, not converted
                // to null.
                categoryComboBox.Items.Add(nullCategory);
                categoryComboBox.Items.AddRange(_data[0].CategoryList.ToArray());

                if (_rezultAllEqual["Category"])
                {
                    if (PermissionSet.LocalPermissions["Order", "AllowChangeOrderCategory"])
                    {
                        categoryComboBox.Enabled = true;
                        // As with the platform, a null shared category selects the placeholder, so
                        // the list never starts with no selection.
                        categoryComboBox.SelectedItem = comparator.Category ?? nullCategory;
                    }
                    else
                    {
                        categoryComboBox.DropDownStyle = ComboBoxStyle.Simple;
                        categoryComboBox.Text = (comparator.Category != null) ? comparator.Category.Description : "(категория не определена)";
                        categoryComboBox.Enabled = false;
                    }
                }
                else
                {
                    categoryComboBox.Enabled = false;
                    categoryComboBox.Visible = false;

                    btnAllowEditCategory.Visible = true;
                    lbCategoryDiff.Visible = true;
                }

                // The archive date picker is enabled by ChangeOrderArchiveInfo, uses the same
                // format parameter as the incoming date, and gets a value only when the orders
                // share a non-null date.
                if (_rezultAllEqual["ArchiveDate"])
                {
                    _archiveDateDatePicker.Enabled = PermissionSet.LocalPermissions["Order", "ChangeOrderArchiveInfo"];
                    if (!string.IsNullOrEmpty(Parameters.Instance.GetValue("UseTimeForOrderRegistration")))
                    {
                        _archiveDateDatePicker.Format = Parameters.Instance.GetValue("UseTimeForOrderRegistration");
                    }
                    if (comparator.ArchiveDate != null)
                        _archiveDateDatePicker.Value = comparator.ArchiveDate.Value;
                }
                else
                {
                    _archiveDateDatePicker.Enabled = false;
                    _archiveDateDatePicker.Visible = false;

                    _btnAllowEditDateArchive.Visible = true;
                    _lbAchiveDateDiff.Visible = true;
                }

                // Archive and registry numbers are per-order, so with several orders they are
                // never editable and never loaded.
                if (ManyOrders)
                {
                    _archiveNumberTextBox.Enabled = false;
                }
                else
                {
                    // With a single order, the archive number box follows the
                    // ChangeOrderArchiveInfo right, and the text comes from the first record.
                    _archiveNumberTextBox.Enabled = PermissionSet.LocalPermissions["Order", "ChangeOrderArchiveInfo"];
                    if (comparator.ArchiveNumber != null)
                        _archiveNumberTextBox.Text = _data[0].ArchiveNumber;
                }


                if (_rezultAllEqual["PublicDeadLineDate"])
                {
                    // The deadline picker is enabled only with the change right. With a null
                    // shared date it keeps the value it had before.
                    _publicDeadLineDateDatePicker.Enabled = PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"];
                    if (comparator.PublicDeadLineDate != null)
                        _publicDeadLineDateDatePicker.Value = comparator.PublicDeadLineDate.Value;
                }
                else
                {

                    _publicDeadLineDateDatePicker.Enabled = false;
                    _publicDeadLineDateDatePicker.Visible = false;
                    _btnAllowEditPublicDeadLineDate.Visible = true;
                    _lPublicDeadLineDateDiff.Visible = true;
                }
                

                // The lookup lists are cleared after filling the controls so they are not sent
                // back with the data on save.
                foreach (OrderRegistrationData data in _data)
                {
                    data.PriorityList.Clear();
                    data.PerformerList.Clear();
                    data.TradePlatformList.Clear();
                    data.CategoryList.Clear();
                }

                // This is reached after all controls are filled and the lookup lists are emptied.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Сохраняет изменения регистрационных данных заявки
        /// </summary>
        private void SaveChanges()
        {
            // In multi-order mode a field is written only when its flag is true, either because
            // all orders agreed or because the user unlocked it, and only with the matching right.
            if (ManyOrders)
            {
                // Every selected record receives the same control values, so one chosen performer,
                // priority or date replaces the differing values of all orders.
                foreach (OrderRegistrationData roData in _data)
                {
                    // The date is written whenever the flag and right allow, even if the user did
                    // not touch it. Whether a record is then sent is decided by its HasChanges.
                    if ((_rezultAllEqual["IncomingDate"]) && (PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"]))
                    {
                        roData.IncomingDate = _incomingDatePicker.Value;
                    }

                    // A null SelectedItem leaves the order's performer untouched instead of
                    // clearing it.
                    if ((_rezultAllEqual["Performer"]) && (PermissionSet.LocalPermissions["Order", "ChangeOwner"]) && (_ownerComboBox.SelectedItem != null))
                    {
                        // The placeholder performer has a null UserId, so choosing it clears the
                        // performer of every order.
                        var selectPerformer = ((Performer)_ownerComboBox.SelectedItem);
                        if (selectPerformer.UserId != null)
                            roData.Performer = selectPerformer;
                        else
                            roData.Performer = null;
                    }

                    // The priority list has no placeholder, so any selection is a real priority
                    // and a priority can never be cleared here.
                    if ((_rezultAllEqual["Priority"]) && (PermissionSet.LocalPermissions["Order", "ChangePriority"]) && (_priorityComboBox.SelectedItem != null))
                    {
                        roData.Priority = (OrderPriority)_priorityComboBox.SelectedItem;
                    }

                    if ((_rezultAllEqual["TradePlatform"]) && (PermissionSet.LocalPermissions["Order", "ChangeTradePlatform"]) && (_tradePlatformComboBox.SelectedItem != null))
                    {
                        var selectPlatform = (TradePlatform)_tradePlatformComboBox.SelectedItem;
                        if (selectPlatform.Id != null)
                            roData.TradePlatform = selectPlatform;
                        else
                            roData.TradePlatform = null;
                    }

                    if ((_rezultAllEqual["ArchiveDate"]) && (PermissionSet.LocalPermissions["Order", "ChangeOrderArchiveInfo"]))
                    {
                        _archiveNumberTextBox.Text.Trim();
                        // In multi-order mode only the archive date is written. The per-order
                        // archive number is never changed on this path.
                        roData.ArchiveDate = _archiveDateDatePicker.Value;
                    }

                    if ((_rezultAllEqual["PublicDeadLineDate"]) && (PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"]))
                    {
                        // A null picker value clears the deadline of every selected order.
                        roData.PublicDeadLineDate = _publicDeadLineDateDatePicker.Value;
                    }

                    if ((_rezultAllEqual["Category"]) && (PermissionSet.LocalPermissions["Order", "AllowChangeOrderCategory"]) && (categoryComboBox.SelectedItem != null))
                    {
                        roData.Category = (OrderCategory)categoryComboBox.SelectedItem;
                    }
                }

                //Выполним передачу данных
                List<OrderRegistrationData> resultByLots = new List<OrderRegistrationData>();

                // Only records whose HasChanges is true go into the batch. If none changed, no
                // server call is made.
                foreach (OrderRegistrationData roData in _data)
                {
                    if (roData.HasChanges)
                        resultByLots.Add(roData);
                }

                //сохранение данных заявок выбранных пользователями
                if (resultByLots.Count > 0)
                {
                    // All changed orders are sent in one call. This path leaves DialogResult at
                    // OK, so the form closes after the call.
                    ServerProxyCommon.Instance.UpdateOrderRegistrationDataForManyOrder(resultByLots.ToArray());
                }
            }

            // ManyOrders is not changed by the branch above, so exactly one of the two branches
            // runs.
            if (!ManyOrders)
            {
                // With a single order the registry number and incoming date share the
                // ChangeReestrNumber right; a blank or whitespace number is stored as null.
                if (PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"])
                {
                    // Text is trimmed before it is stored. For example, "  A-12 " becomes "A-12",
                    // and a blank or whitespace-only box stores null.
                    if (_reestrNumberTextBox.Text.Trim() != string.Empty)
                        _data[0].ReestrNumber = _reestrNumberTextBox.Text.Trim();
                    else
                        _data[0].ReestrNumber = null;
                    // With the right, the incoming date is written even when unchanged, including
                    // a null value from an empty picker.
                    _data[0].IncomingDate = _incomingDatePicker.Value;
                }

                // A missing selection leaves the performer as loaded. The placeholder, with a null
                // UserId, clears it.
                if (PermissionSet.LocalPermissions["Order", "ChangeOwner"] && _ownerComboBox.SelectedItem != null)
                {
                    var selectPerformer = ((Performer)_ownerComboBox.SelectedItem);
                    if (selectPerformer.UserId != null)
                        _data[0].Performer = selectPerformer;
                    else
                        _data[0].Performer = null;
                }

                if (PermissionSet.LocalPermissions["Order", "ChangePriority"] && _priorityComboBox.SelectedItem != null)
                {
                    _data[0].Priority = (OrderPriority)_priorityComboBox.SelectedItem;
                }

                // As with the performer, the placeholder platform, whose Id is null, is stored as
                // a null platform.
                if (PermissionSet.LocalPermissions["Order", "ChangeTradePlatform"] && _tradePlatformComboBox.SelectedItem != null)
                {
                    var selectPlatform = (TradePlatform)_tradePlatformComboBox.SelectedItem;
                    if (selectPlatform.Id != null)
                        _data[0].TradePlatform = selectPlatform;
                    else
                        _data[0].TradePlatform = null;
                }

                if (PermissionSet.LocalPermissions["Order", "ChangeOrderArchiveInfo"])
                {
                    // An archive number that is empty after trimming is stored as null. The
                    // archive date is written as the picker holds it.
                    var tmpText = _archiveNumberTextBox.Text.Trim();
                    _data[0].ArchiveNumber = string.IsNullOrEmpty(tmpText) ? null : tmpText;
                    _data[0].ArchiveDate = _archiveDateDatePicker.Value;
                }

                if (PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"])
                {
                    _data[0].PublicDeadLineDate = _publicDeadLineDateDatePicker.Value;
                }

                // The selected category, including the placeholder, is assigned directly.
                if (PermissionSet.LocalPermissions["Order", "AllowChangeOrderCategory"] && categoryComboBox.SelectedItem != null)
                {
                    _data[0].Category = (OrderCategory)categoryComboBox.SelectedItem;
                }

                // When the server returns null the dialog result is reset to None so the form
                // stays open with the user's edits.
                if (_data[0].HasChanges && ServerProxyCommon.Instance.UpdateOrderRegistrationData(_data[0]) == null)
                    DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Реализует обработчик события нажатия кнопки создания для заявки регистрационного номера
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void bCreatReestrNumber_Click(object sender, EventArgs e)
        {
            // A registry number is generated only for a single order; in multi-order mode the
            // button does nothing.
            if (!ManyOrders)
            {
                // The server generates the number for the first id. It only appears in the box and
                // is stored when OK saves with the ChangeReestrNumber right.
                string reestrNumber = ServerProxyCommon.Instance.GenerateOrderCode((int)_orderId[0]);
                _reestrNumberTextBox.Text = reestrNumber;
            }
        }

        /// <summary>
        /// Реализует обработчик события нажатия кнопки OK
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Because _okButton carries DialogResult.OK, the form closes once this handler returns
            // unless SaveChanges has reset DialogResult to None. The Enter key reaches this
            // handler too, since _okButton is the AcceptButton.
            SaveChanges();
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Проводит инициализацию формы
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(EditOrderRegistration));
            _ownerComboBox = new ComboBox();
            _ownerLabel = new Label();
            _creatReestrNumberButton = new Button();
            _reestrNumberLabel = new Label();
            _reestrNumberTextBox = new TextBox();
            _okButton = new Button();
            _cancelButton = new Button();
            _priorityComboBox = new ComboBox();
            _priorityLabel = new Label();
            _incomingDateLabel = new Label();
            _incomingDatePicker = new NullableDatePicker();
            _tradePlatformLabel = new Label();
            _tradePlatformComboBox = new ComboBox();
            _archiveDateDatePicker = new NullableDatePicker();
            _label1 = new Label();
            _label2 = new Label();
            _archiveNumberTextBox = new TextBox();
            _btnAllowEditDate = new Button();
            _btnAllowEditPerformer = new Button();
            _btnAllowEditOrderPriority = new Button();
            _btnAllowEditPlatform = new Button();
            _btnAllowEditDateArchive = new Button();
            _lbPerfomerDiff = new Label();
            _lbIncomingDataDiff = new Label();
            _lbPriorityDiff = new Label();
            _lbPlatformDiff = new Label();
            _lbAchiveDateDiff = new Label();
            _label3 = new Label();
            _btnCommentText = new Button();
            _tbCommentText = new TextBox();
            _controlButtonsPanel = new Panel();
            _commentPanel = new Panel();
            _publicDeadLineDatePanel = new Panel();
            _publicDeadLineDateDatePicker = new NullableDatePicker();
            _publicDeadLineDateLabel = new Label();
            _lPublicDeadLineDateDiff = new Label();
            _btnAllowEditPublicDeadLineDate = new Button();
            _archiveNumberPanel = new Panel();
            _archiveDatePanel = new Panel();
            _tradePlatformPanel = new Panel();
            _priorityPanel = new Panel();
            _ownerPanel = new Panel();
            _icomingDatePanel = new Panel();
            _reestrNumberPanel = new Panel();
            categoryComboBox = new ComboBox();
            label1 = new Label();
            categoryPanel = new Panel();
            lbCategoryDiff = new Label();
            btnAllowEditCategory = new Button();
            _controlButtonsPanel.SuspendLayout();
            _commentPanel.SuspendLayout();
            _publicDeadLineDatePanel.SuspendLayout();
            _archiveNumberPanel.SuspendLayout();
            _archiveDatePanel.SuspendLayout();
            _tradePlatformPanel.SuspendLayout();
            _priorityPanel.SuspendLayout();
            _ownerPanel.SuspendLayout();
            _icomingDatePanel.SuspendLayout();
            _reestrNumberPanel.SuspendLayout();
            categoryPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _ownerComboBox
            // 
            _ownerComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _ownerComboBox.DropDownStyle = ComboBoxStyle.Simple;
            _ownerComboBox.Location = new Point(126, 0);
            _ownerComboBox.Name = "_ownerComboBox";
            _ownerComboBox.Size = new Size(303, 21);
            _ownerComboBox.TabIndex = 4;
            // 
            // _ownerLabel
            // 
            _ownerLabel.Location = new Point(14, -2);
            _ownerLabel.Name = "_ownerLabel";
            _ownerLabel.Size = new Size(100, 23);
            _ownerLabel.TabIndex = 3;
            _ownerLabel.Text = "Исполнитель:";
            _ownerLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _creatReestrNumberButton
            // 
            _creatReestrNumberButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _creatReestrNumberButton.FlatStyle = FlatStyle.Flat;
            _creatReestrNumberButton.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point,
                                                    ((Byte)(204)));
            _creatReestrNumberButton.ForeColor = SystemColors.Control;
            _creatReestrNumberButton.Image = ((Image)(resources.GetObject("creatReestrNumberButton.Image")));
            _creatReestrNumberButton.ImageAlign = ContentAlignment.MiddleLeft;
            _creatReestrNumberButton.Location = new Point(402, 1);
            _creatReestrNumberButton.Name = "_creatReestrNumberButton";
            _creatReestrNumberButton.Size = new Size(30, 24);
            _creatReestrNumberButton.TabIndex = 2;
            _creatReestrNumberButton.Text = "Назначить реестровый номер";
            _creatReestrNumberButton.TextAlign = ContentAlignment.MiddleRight;
            _creatReestrNumberButton.Click += bCreatReestrNumber_Click;
            // 
            // _reestrNumberLabel
            // 
            _reestrNumberLabel.Location = new Point(14, 1);
            _reestrNumberLabel.Name = "_reestrNumberLabel";
            _reestrNumberLabel.Size = new Size(100, 23);
            _reestrNumberLabel.TabIndex = 0;
            _reestrNumberLabel.Text = "Входящий номер:";
            _reestrNumberLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _reestrNumberTextBox
            // 
            _reestrNumberTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _reestrNumberTextBox.Location = new Point(126, 3);
            _reestrNumberTextBox.Name = "_reestrNumberTextBox";
            _reestrNumberTextBox.Size = new Size(277, 20);
            _reestrNumberTextBox.TabIndex = 1;
            _reestrNumberTextBox.TextAlign = HorizontalAlignment.Center;
            // 
            // _okButton
            // 
            _okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Location = new Point(273, 3);
            _okButton.Name = "_okButton";
            _okButton.Size = new Size(75, 23);
            _okButton.TabIndex = 7;
            _okButton.Text = "OK";
            _okButton.Click += okButton_Click;
            // 
            // _cancelButton
            // 
            _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new Point(354, 3);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.TabIndex = 8;
            _cancelButton.Text = "Отмена";
            // 
            // _priorityComboBox
            // 
            _priorityComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _priorityComboBox.DropDownStyle = ComboBoxStyle.Simple;
            _priorityComboBox.Location = new Point(126, 1);
            _priorityComboBox.Name = "_priorityComboBox";
            _priorityComboBox.Size = new Size(303, 21);
            _priorityComboBox.TabIndex = 5;
            // 
            // _priorityLabel
            // 
            _priorityLabel.AutoSize = true;
            _priorityLabel.Location = new Point(14, 6);
            _priorityLabel.Name = "_priorityLabel";
            _priorityLabel.Size = new Size(103, 13);
            _priorityLabel.TabIndex = 5;
            _priorityLabel.Text = "Приоритет заявки:";
            // 
            // _incomingDateLabel
            // 
            _incomingDateLabel.Location = new Point(14, 0);
            _incomingDateLabel.Name = "_incomingDateLabel";
            _incomingDateLabel.Size = new Size(100, 23);
            _incomingDateLabel.TabIndex = 9;
            _incomingDateLabel.Text = "Входящая дата:";
            _incomingDateLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _incomingDatePicker
            // 
            _incomingDatePicker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _incomingDatePicker.BorderStyle = BorderStyle.Fixed3D;
            _incomingDatePicker.Location = new Point(126, 3);
            _incomingDatePicker.Name = "_incomingDatePicker";
            _incomingDatePicker.Padding = new Padding(3);
            _incomingDatePicker.ReadOnly = false;
            _incomingDatePicker.Size = new Size(303, 20);
            _incomingDatePicker.TabIndex = 3;
            // 
            // _tradePlatformLabel
            // 
            _tradePlatformLabel.AutoSize = true;
            _tradePlatformLabel.Location = new Point(14, 6);
            _tradePlatformLabel.Name = "_tradePlatformLabel";
            _tradePlatformLabel.Size = new Size(109, 13);
            _tradePlatformLabel.TabIndex = 11;
            _tradePlatformLabel.Text = "Торговая площадка";
            // 
            // _tradePlatformComboBox
            // 
            _tradePlatformComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _tradePlatformComboBox.DropDownStyle = ComboBoxStyle.Simple;
            _tradePlatformComboBox.Location = new Point(126, 3);
            _tradePlatformComboBox.Name = "_tradePlatformComboBox";
            _tradePlatformComboBox.Size = new Size(303, 21);
            _tradePlatformComboBox.TabIndex = 6;
            // 
            // _archiveDateDatePicker
            // 
            _archiveDateDatePicker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _archiveDateDatePicker.BorderStyle = BorderStyle.Fixed3D;
            _archiveDateDatePicker.Location = new Point(126, 5);
            _archiveDateDatePicker.Name = "_archiveDateDatePicker";
            _archiveDateDatePicker.Padding = new Padding(3);
            _archiveDateDatePicker.ReadOnly = false;
            _archiveDateDatePicker.Size = new Size(303, 20);
            _archiveDateDatePicker.TabIndex = 12;
            // 
            // _label1
            // 
            _label1.Location = new Point(14, -1);
            _label1.Name = "_label1";
            _label1.Size = new Size(109, 32);
            _label1.TabIndex = 13;
            _label1.Text = "Дата передачи в архив:";
            _label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _label2
            // 
            _label2.AutoSize = true;
            _label2.Location = new Point(14, 3);
            _label2.Name = "_label2";
            _label2.Size = new Size(95, 13);
            _label2.TabIndex = 15;
            _label2.Text = "Архивный номер:";
            // 
            // _archiveNumberTextBox
            // 
            _archiveNumberTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _archiveNumberTextBox.Location = new Point(126, 3);
            _archiveNumberTextBox.Name = "_archiveNumberTextBox";
            _archiveNumberTextBox.Size = new Size(303, 20);
            _archiveNumberTextBox.TabIndex = 16;
            // 
            // _btnAllowEditDate
            // 
            _btnAllowEditDate.FlatStyle = FlatStyle.Flat;
            _btnAllowEditDate.ForeColor = SystemColors.Control;
            _btnAllowEditDate.Image = Resources.edit;
            _btnAllowEditDate.Location = new Point(321, 1);
            _btnAllowEditDate.Name = "_btnAllowEditDate";
            _btnAllowEditDate.Size = new Size(21, 20);
            _btnAllowEditDate.TabIndex = 17;
            _btnAllowEditDate.UseVisualStyleBackColor = true;
            _btnAllowEditDate.Visible = false;
            _btnAllowEditDate.Click += btnAllowEditDate_Click;
            // 
            // _btnAllowEditPerformer
            // 
            _btnAllowEditPerformer.FlatStyle = FlatStyle.Flat;
            _btnAllowEditPerformer.ForeColor = SystemColors.Control;
            _btnAllowEditPerformer.Image = Resources.edit;
            _btnAllowEditPerformer.Location = new Point(321, -1);
            _btnAllowEditPerformer.Name = "_btnAllowEditPerformer";
            _btnAllowEditPerformer.Size = new Size(21, 20);
            _btnAllowEditPerformer.TabIndex = 18;
            _btnAllowEditPerformer.UseVisualStyleBackColor = true;
            _btnAllowEditPerformer.Visible = false;
            _btnAllowEditPerformer.Click += btnAllowEditPerformer_Click;
            // 
            // _btnAllowEditOrderPriority
            // 
            _btnAllowEditOrderPriority.FlatStyle = FlatStyle.Flat;
            _btnAllowEditOrderPriority.ForeColor = SystemColors.Control;
            _btnAllowEditOrderPriority.Image = Resources.edit;
            _btnAllowEditOrderPriority.Location = new Point(321, 2);
            _btnAllowEditOrderPriority.Name = "_btnAllowEditOrderPriority";
            _btnAllowEditOrderPriority.Size = new Size(21, 20);
            _btnAllowEditOrderPriority.TabIndex = 19;
            _btnAllowEditOrderPriority.UseVisualStyleBackColor = true;
            _btnAllowEditOrderPriority.Visible = false;
            _btnAllowEditOrderPriority.Click += btnAllowEditOrderPriority_Click;
            // 
            // _btnAllowEditPlatform
            // 
            _btnAllowEditPlatform.FlatStyle = FlatStyle.Flat;
            _btnAllowEditPlatform.ForeColor = SystemColors.Control;
            _btnAllowEditPlatform.Image = Resources.edit;
            _btnAllowEditPlatform.Location = new Point(321, 2);
            _btnAllowEditPlatform.Name = "_btnAllowEditPlatform";
            _btnAllowEditPlatform.Size = new Size(21, 20);
            _btnAllowEditPlatform.TabIndex = 20;
            _btnAllowEditPlatform.UseVisualStyleBackColor = true;
            _btnAllowEditPlatform.Visible = false;
            _btnAllowEditPlatform.Click += btnAllowEditPlatform_Click;
            // 
            // _btnAllowEditDateArchive
            // 
            _btnAllowEditDateArchive.FlatStyle = FlatStyle.Flat;
            _btnAllowEditDateArchive.ForeColor = SystemColors.Control;
            _btnAllowEditDateArchive.Image = Resources.edit;
            _btnAllowEditDateArchive.Location = new Point(318, 5);
            _btnAllowEditDateArchive.Name = "_btnAllowEditDateArchive";
            _btnAllowEditDateArchive.Size = new Size(21, 20);
            _btnAllowEditDateArchive.TabIndex = 21;
            _btnAllowEditDateArchive.UseVisualStyleBackColor = true;
            _btnAllowEditDateArchive.Visible = false;
            _btnAllowEditDateArchive.Click += btnAllowEditDateArchive_Click;
            // 
            // _lbPerfomerDiff
            // 
            _lbPerfomerDiff.AutoSize = true;
            _lbPerfomerDiff.Location = new Point(129, 4);
            _lbPerfomerDiff.Name = "_lbPerfomerDiff";
            _lbPerfomerDiff.Size = new Size(179, 13);
            _lbPerfomerDiff.TabIndex = 22;
            _lbPerfomerDiff.Text = "Данные по заявкам различаются";
            _lbPerfomerDiff.Visible = false;
            // 
            // _lbIncomingDataDiff
            // 
            _lbIncomingDataDiff.AutoSize = true;
            _lbIncomingDataDiff.Location = new Point(129, 6);
            _lbIncomingDataDiff.Name = "_lbIncomingDataDiff";
            _lbIncomingDataDiff.Size = new Size(179, 13);
            _lbIncomingDataDiff.TabIndex = 23;
            _lbIncomingDataDiff.Text = "Данные по заявкам различаются";
            _lbIncomingDataDiff.Visible = false;
            // 
            // _lbPriorityDiff
            // 
            _lbPriorityDiff.AutoSize = true;
            _lbPriorityDiff.Location = new Point(130, 8);
            _lbPriorityDiff.Name = "_lbPriorityDiff";
            _lbPriorityDiff.Size = new Size(179, 13);
            _lbPriorityDiff.TabIndex = 24;
            _lbPriorityDiff.Text = "Данные по заявкам различаются";
            _lbPriorityDiff.Visible = false;
            // 
            // _lbPlatformDiff
            // 
            _lbPlatformDiff.AutoSize = true;
            _lbPlatformDiff.Location = new Point(129, 8);
            _lbPlatformDiff.Name = "_lbPlatformDiff";
            _lbPlatformDiff.Size = new Size(179, 13);
            _lbPlatformDiff.TabIndex = 25;
            _lbPlatformDiff.Text = "Данные по заявкам различаются";
            _lbPlatformDiff.Visible = false;
            // 
            // _lbAchiveDateDiff
            // 
            _lbAchiveDateDiff.AutoSize = true;
            _lbAchiveDateDiff.Location = new Point(127, 5);
            _lbAchiveDateDiff.Name = "_lbAchiveDateDiff";
            _lbAchiveDateDiff.Size = new Size(179, 13);
            _lbAchiveDateDiff.TabIndex = 26;
            _lbAchiveDateDiff.Text = "Данные по заявкам различаются";
            _lbAchiveDateDiff.Visible = false;
            // 
            // _label3
            // 
            _label3.AutoSize = true;
            _label3.Location = new Point(14, 6);
            _label3.Name = "_label3";
            _label3.Size = new Size(80, 13);
            _label3.TabIndex = 27;
            _label3.Text = "Комментарий:";
            // 
            // _btnCommentText
            // 
            _btnCommentText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnCommentText.FlatStyle = FlatStyle.Flat;
            _btnCommentText.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point,
                                           ((Byte)(204)));
            _btnCommentText.ForeColor = SystemColors.Control;
            _btnCommentText.Image = Resources.search_16x16;
            _btnCommentText.ImageAlign = ContentAlignment.MiddleLeft;
            _btnCommentText.Location = new Point(402, 0);
            _btnCommentText.Name = "_btnCommentText";
            _btnCommentText.Size = new Size(30, 24);
            _btnCommentText.TabIndex = 29;
            _btnCommentText.Text = "Назначить реестровый номер";
            _btnCommentText.TextAlign = ContentAlignment.MiddleRight;
            _btnCommentText.Click += btnCommentText_Click;
            // 
            // _tbCommentText
            // 
            _tbCommentText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _tbCommentText.Location = new Point(126, 3);
            _tbCommentText.Name = "_tbCommentText";
            _tbCommentText.Size = new Size(275, 20);
            _tbCommentText.TabIndex = 28;
            _tbCommentText.TextAlign = HorizontalAlignment.Center;
            // 
            // _controlButtonsPanel
            // 
            _controlButtonsPanel.Controls.Add(_okButton);
            _controlButtonsPanel.Controls.Add(_cancelButton);
            _controlButtonsPanel.Dock = DockStyle.Bottom;
            _controlButtonsPanel.Location = new Point(0, 262);
            _controlButtonsPanel.Name = "_controlButtonsPanel";
            _controlButtonsPanel.Size = new Size(432, 29);
            _controlButtonsPanel.TabIndex = 30;
            // 
            // _commentPanel
            // 
            _commentPanel.Controls.Add(_label3);
            _commentPanel.Controls.Add(_tbCommentText);
            _commentPanel.Controls.Add(_btnCommentText);
            _commentPanel.Dock = DockStyle.Top;
            _commentPanel.Location = new Point(0, 182);
            _commentPanel.Name = "_commentPanel";
            _commentPanel.Size = new Size(432, 28);
            _commentPanel.TabIndex = 33;
            // 
            // _publicDeadLineDatePanel
            // 
            _publicDeadLineDatePanel.Controls.Add(_publicDeadLineDateDatePicker);
            _publicDeadLineDatePanel.Controls.Add(_publicDeadLineDateLabel);
            _publicDeadLineDatePanel.Controls.Add(_lPublicDeadLineDateDiff);
            _publicDeadLineDatePanel.Controls.Add(_btnAllowEditPublicDeadLineDate);
            _publicDeadLineDatePanel.Dock = DockStyle.Top;
            _publicDeadLineDatePanel.Location = new Point(0, 210);
            _publicDeadLineDatePanel.Name = "_publicDeadLineDatePanel";
            _publicDeadLineDatePanel.Size = new Size(432, 32);
            _publicDeadLineDatePanel.TabIndex = 32;
            // 
            // _publicDeadLineDateDatePicker
            // 
            _publicDeadLineDateDatePicker.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            _publicDeadLineDateDatePicker.BorderStyle = BorderStyle.Fixed3D;
            _publicDeadLineDateDatePicker.Location = new Point(126, 6);
            _publicDeadLineDateDatePicker.Name = "_publicDeadLineDateDatePicker";
            _publicDeadLineDateDatePicker.Padding = new Padding(3);
            _publicDeadLineDateDatePicker.ReadOnly = false;
            _publicDeadLineDateDatePicker.Size = new Size(303, 20);
            _publicDeadLineDateDatePicker.TabIndex = 15;
            // 
            // _publicDeadLineDateLabel
            // 
            _publicDeadLineDateLabel.Location = new Point(14, 0);
            _publicDeadLineDateLabel.Name = "_publicDeadLineDateLabel";
            _publicDeadLineDateLabel.Size = new Size(109, 32);
            _publicDeadLineDateLabel.TabIndex = 14;
            _publicDeadLineDateLabel.Text = "Срок публикации извещения:";
            _publicDeadLineDateLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _lPublicDeadLineDateDiff
            // 
            _lPublicDeadLineDateDiff.AutoSize = true;
            _lPublicDeadLineDateDiff.Location = new Point(130, 10);
            _lPublicDeadLineDateDiff.Name = "_lPublicDeadLineDateDiff";
            _lPublicDeadLineDateDiff.Size = new Size(179, 13);
            _lPublicDeadLineDateDiff.TabIndex = 27;
            _lPublicDeadLineDateDiff.Text = "Данные по заявкам различаются";
            _lPublicDeadLineDateDiff.Visible = false;
            // 
            // _btnAllowEditPublicDeadLineDate
            // 
            _btnAllowEditPublicDeadLineDate.FlatStyle = FlatStyle.Flat;
            _btnAllowEditPublicDeadLineDate.ForeColor = SystemColors.Control;
            _btnAllowEditPublicDeadLineDate.Image = Resources.edit;
            _btnAllowEditPublicDeadLineDate.Location = new Point(321, 6);
            _btnAllowEditPublicDeadLineDate.Name = "_btnAllowEditPublicDeadLineDate";
            _btnAllowEditPublicDeadLineDate.Size = new Size(21, 20);
            _btnAllowEditPublicDeadLineDate.TabIndex = 28;
            _btnAllowEditPublicDeadLineDate.UseVisualStyleBackColor = true;
            _btnAllowEditPublicDeadLineDate.Visible = false;
            _btnAllowEditPublicDeadLineDate.Click += btnAllowEditPublicDeadLineDate_Click;
            // 
            // _archiveNumberPanel
            // 
            _archiveNumberPanel.Controls.Add(_archiveNumberTextBox);
            _archiveNumberPanel.Controls.Add(_label2);
            _archiveNumberPanel.Dock = DockStyle.Top;
            _archiveNumberPanel.Location = new Point(0, 156);
            _archiveNumberPanel.Name = "_archiveNumberPanel";
            _archiveNumberPanel.Size = new Size(432, 26);
            _archiveNumberPanel.TabIndex = 34;
            // 
            // _archiveDatePanel
            // 
            _archiveDatePanel.Controls.Add(_archiveDateDatePicker);
            _archiveDatePanel.Controls.Add(_lbAchiveDateDiff);
            _archiveDatePanel.Controls.Add(_btnAllowEditDateArchive);
            _archiveDatePanel.Controls.Add(_label1);
            _archiveDatePanel.Dock = DockStyle.Top;
            _archiveDatePanel.Location = new Point(0, 126);
            _archiveDatePanel.Name = "_archiveDatePanel";
            _archiveDatePanel.Size = new Size(432, 30);
            _archiveDatePanel.TabIndex = 35;
            // 
            // _tradePlatformPanel
            // 
            _tradePlatformPanel.Controls.Add(_tradePlatformComboBox);
            _tradePlatformPanel.Controls.Add(_lbPlatformDiff);
            _tradePlatformPanel.Controls.Add(_btnAllowEditPlatform);
            _tradePlatformPanel.Controls.Add(_tradePlatformLabel);
            _tradePlatformPanel.Dock = DockStyle.Top;
            _tradePlatformPanel.Location = new Point(0, 100);
            _tradePlatformPanel.Name = "_tradePlatformPanel";
            _tradePlatformPanel.Size = new Size(432, 26);
            _tradePlatformPanel.TabIndex = 36;
            // 
            // _priorityPanel
            // 
            _priorityPanel.Controls.Add(_priorityComboBox);
            _priorityPanel.Controls.Add(_lbPriorityDiff);
            _priorityPanel.Controls.Add(_btnAllowEditOrderPriority);
            _priorityPanel.Controls.Add(_priorityLabel);
            _priorityPanel.Dock = DockStyle.Top;
            _priorityPanel.Location = new Point(0, 76);
            _priorityPanel.Name = "_priorityPanel";
            _priorityPanel.Size = new Size(432, 24);
            _priorityPanel.TabIndex = 37;
            // 
            // _ownerPanel
            // 
            _ownerPanel.Controls.Add(_ownerComboBox);
            _ownerPanel.Controls.Add(_btnAllowEditPerformer);
            _ownerPanel.Controls.Add(_lbPerfomerDiff);
            _ownerPanel.Controls.Add(_ownerLabel);
            _ownerPanel.Dock = DockStyle.Top;
            _ownerPanel.Location = new Point(0, 53);
            _ownerPanel.Name = "_ownerPanel";
            _ownerPanel.Size = new Size(432, 23);
            _ownerPanel.TabIndex = 38;
            // 
            // _icomingDatePanel
            // 
            _icomingDatePanel.Controls.Add(_incomingDatePicker);
            _icomingDatePanel.Controls.Add(_lbIncomingDataDiff);
            _icomingDatePanel.Controls.Add(_btnAllowEditDate);
            _icomingDatePanel.Controls.Add(_incomingDateLabel);
            _icomingDatePanel.Dock = DockStyle.Top;
            _icomingDatePanel.Location = new Point(0, 27);
            _icomingDatePanel.Name = "_icomingDatePanel";
            _icomingDatePanel.Size = new Size(432, 26);
            _icomingDatePanel.TabIndex = 39;
            // 
            // _reestrNumberPanel
            // 
            _reestrNumberPanel.Controls.Add(_reestrNumberTextBox);
            _reestrNumberPanel.Controls.Add(_reestrNumberLabel);
            _reestrNumberPanel.Controls.Add(_creatReestrNumberButton);
            _reestrNumberPanel.Dock = DockStyle.Top;
            _reestrNumberPanel.Location = new Point(0, 0);
            _reestrNumberPanel.Name = "_reestrNumberPanel";
            _reestrNumberPanel.Size = new Size(432, 27);
            _reestrNumberPanel.TabIndex = 40;
            // 
            // categoryComboBox
            // 
            categoryComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            categoryComboBox.DropDownStyle = ComboBoxStyle.Simple;
            categoryComboBox.Location = new Point(126, 1);
            categoryComboBox.Name = "categoryComboBox";
            categoryComboBox.Size = new Size(303, 21);
            categoryComboBox.TabIndex = 5;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(14, 6);
            label1.Name = "label1";
            label1.Size = new Size(102, 13);
            label1.TabIndex = 5;
            label1.Text = "Категория заявки:";
            // 
            // categoryPanel
            // 
            categoryPanel.Controls.Add(categoryComboBox);
            categoryPanel.Controls.Add(lbCategoryDiff);
            categoryPanel.Controls.Add(btnAllowEditCategory);
            categoryPanel.Controls.Add(label1);
            categoryPanel.Dock = DockStyle.Top;
            categoryPanel.Location = new Point(0, 242);
            categoryPanel.Name = "categoryPanel";
            categoryPanel.Size = new Size(432, 24);
            categoryPanel.TabIndex = 41;
            // 
            // lbCategoryDiff
            // 
            lbCategoryDiff.AutoSize = true;
            lbCategoryDiff.Location = new Point(130, 8);
            lbCategoryDiff.Name = "lbCategoryDiff";
            lbCategoryDiff.Size = new Size(179, 13);
            lbCategoryDiff.TabIndex = 24;
            lbCategoryDiff.Text = "Данные по заявкам различаются";
            lbCategoryDiff.Visible = false;
            // 
            // btnAllowEditCategory
            // 
            btnAllowEditCategory.FlatStyle = FlatStyle.Flat;
            btnAllowEditCategory.ForeColor = SystemColors.Control;
            btnAllowEditCategory.Image = Resources.edit;
            btnAllowEditCategory.Location = new Point(321, 2);
            btnAllowEditCategory.Name = "btnAllowEditCategory";
            btnAllowEditCategory.Size = new Size(21, 20);
            btnAllowEditCategory.TabIndex = 19;
            btnAllowEditCategory.UseVisualStyleBackColor = true;
            btnAllowEditCategory.Visible = false;
            btnAllowEditCategory.Click += btnAllowEditCategory_Click;
            // 
            // EditOrderRegistration
            // 
            AcceptButton = _okButton;
            AutoScaleBaseSize = new Size(5, 13);
            AutoSize = true;
            CancelButton = _cancelButton;
            ClientSize = new Size(432, 291);
            Controls.Add(categoryPanel);
            Controls.Add(_publicDeadLineDatePanel);
            Controls.Add(_commentPanel);
            Controls.Add(_archiveNumberPanel);
            Controls.Add(_archiveDatePanel);
            Controls.Add(_tradePlatformPanel);
            Controls.Add(_priorityPanel);
            Controls.Add(_ownerPanel);
            Controls.Add(_icomingDatePanel);
            Controls.Add(_reestrNumberPanel);
            Controls.Add(_controlButtonsPanel);
            MaximizeBox = false;
            MaximumSize = new Size(600, 330);
            MinimizeBox = false;
            MinimumSize = new Size(300, 290);
            Name = "EditOrderRegistration";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Изменение регистрационных данных заявки";
            _controlButtonsPanel.ResumeLayout(false);
            _commentPanel.ResumeLayout(false);
            _commentPanel.PerformLayout();
            _publicDeadLineDatePanel.ResumeLayout(false);
            _publicDeadLineDatePanel.PerformLayout();
            _archiveNumberPanel.ResumeLayout(false);
            _archiveNumberPanel.PerformLayout();
            _archiveDatePanel.ResumeLayout(false);
            _archiveDatePanel.PerformLayout();
            _tradePlatformPanel.ResumeLayout(false);
            _tradePlatformPanel.PerformLayout();
            _priorityPanel.ResumeLayout(false);
            _priorityPanel.PerformLayout();
            _ownerPanel.ResumeLayout(false);
            _ownerPanel.PerformLayout();
            _icomingDatePanel.ResumeLayout(false);
            _icomingDatePanel.PerformLayout();
            _reestrNumberPanel.ResumeLayout(false);
            _reestrNumberPanel.PerformLayout();
            categoryPanel.ResumeLayout(false);
            categoryPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Unlocking a differing date starts from now or empty, depending on the parameter, not
        /// from any order's value, and marks the field so it is saved for every selected order.
        /// </summary>
        private void btnAllowEditDate_Click(object sender, EventArgs e)
        {
            _incomingDatePicker.Enabled = true;
            if (Parameters.Instance["UseNowInsteadNullInOrderRegistrationDate"])
            {
                _incomingDatePicker.Value = DateTime.Now;
            }
            else
            {
                _incomingDatePicker.Value = null;
            }
            _incomingDatePicker.Visible = true;
            // From here on, SaveChanges writes the picker value, possibly null, to every selected
            // order that the user has the right to change.
            _rezultAllEqual["IncomingDate"] = true;

            _btnAllowEditDate.Visible = false;
            _lbIncomingDataDiff.Visible = false;
        }

        /// <summary>
        /// Item 0 is the placeholder performer, so unlocking proposes no performer. Without the
        /// right the flag stays false and the field only shows that values differ.
        /// </summary>
        private void btnAllowEditPerformer_Click(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["Order", "ChangeOwner"])
            {
                // Only with the ChangeOwner right does the flag become true, so the save writes
                // the chosen performer to all orders.
                _ownerComboBox.SelectedItem = _ownerComboBox.Items[0];
                _ownerComboBox.Enabled = true;
                _ownerComboBox.Visible = true;
                _rezultAllEqual["Performer"] = true;
            }
            else
            {
                // Without the right, the box is shown as disabled text stating that the values
                // differ, and the flag stays false, so nothing is written.
                _ownerComboBox.DropDownStyle = ComboBoxStyle.Simple;
                _ownerComboBox.Text = "Данные по заявкам различаются";
                _ownerComboBox.Enabled = false;
                _ownerComboBox.Visible = true;
            }

            _btnAllowEditPerformer.Visible = false;
            _lbPerfomerDiff.Visible = false;
        }

        /// <summary>
        /// Unlocking the priority with the right selects whatever priority the server listed first,
        /// since this list has no placeholder. The flag becomes true, and that priority will be
        /// written to all orders. Without the right, the box shows disabled text stating that the
        /// values differ, and the flag stays false. The combo box is made visible in both cases.
        /// </summary>
        private void btnAllowEditOrderPriority_Click(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["Order", "ChangePriority"])
            {
                _priorityComboBox.Enabled = true;
                _priorityComboBox.SelectedItem = _priorityComboBox.Items[0];
                _rezultAllEqual["Priority"] = true;
            }
            else
            {
                _priorityComboBox.DropDownStyle = ComboBoxStyle.Simple;
                _priorityComboBox.Text = "Данные по заявкам различаются";
                _priorityComboBox.Enabled = false;
            }

            _priorityComboBox.Visible = true;
            _btnAllowEditOrderPriority.Visible = false;
            _lbPriorityDiff.Visible = false;
        }

        private void btnAllowEditPlatform_Click(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["Order", "ChangeTradePlatform"])
            {
                _tradePlatformComboBox.Enabled = true;
                // Item 0 is the platform placeholder, so unless the user picks another entry,
                // saving clears the platform of every selected order.
                _tradePlatformComboBox.SelectedItem = _tradePlatformComboBox.Items[0];
                _rezultAllEqual["TradePlatform"] = true;
            }
            else
            {
                _tradePlatformComboBox.DropDownStyle = ComboBoxStyle.Simple;
                // Without ChangeTradePlatform the flag stays false, and SaveChanges checks the
                // right as well, so nothing is written.
                _tradePlatformComboBox.Text = "Данные по заявкам различаются";
                _tradePlatformComboBox.Enabled = false;
            }

            _tradePlatformComboBox.Visible = true;
            _btnAllowEditPlatform.Visible = false;
            _lbPlatformDiff.Visible = false;
        }

        /// <summary>
        /// The flag is set even when the user lacks the archive right; SaveChanges still checks
        /// that right before writing.
        /// </summary>
        private void btnAllowEditDateArchive_Click(object sender, EventArgs e)
        {
            // The picker is enabled only with ChangeOrderArchiveInfo. RefreshData set no value on
            // it for differing dates, so it starts from whatever it held before.
            _archiveDateDatePicker.Enabled = PermissionSet.LocalPermissions["Order", "ChangeOrderArchiveInfo"];
            if (!string.IsNullOrEmpty(Parameters.Instance.GetValue("UseTimeForOrderRegistration")))
            {
                _archiveDateDatePicker.Format = Parameters.Instance.GetValue("UseTimeForOrderRegistration");
            }
            // Once the flag is true, a save with the right writes this picker's value, even an
            // empty one, to every selected order.
            _rezultAllEqual["ArchiveDate"] = true;
            _archiveDateDatePicker.Visible = true;
            _btnAllowEditDateArchive.Visible = false;
            _lbAchiveDateDiff.Visible = false;
        }

        /// <summary>
        /// Opens the first order's comment read-only in a separate window, since the inline text
        /// box is narrow.
        /// </summary>
        private void btnCommentText_Click(object sender, EventArgs e)
        {
            using (TextForm tb = new TextForm())
            {
                tb.ShowMessage = false;
                // Int32.MaxValue is passed as the maximum length, so no practical cap is placed on
                // the text shown.
                tb.MaxTextLenght = Int32.MaxValue;

                tb.StartPosition = FormStartPosition.CenterParent;
                // The comment is trimmed for display only. The read-only window cannot change the
                // stored comment.
                tb.TextValue = _data[0].OrderComment.Trim();
                tb.FormCaption = "Комментарий";
                tb.ReadOnly = true;

                tb.ShowDialog(this);
            }
        }

        /// <summary>
        /// The picker keeps its previous value, which is empty after RefreshData found differing
        /// dates.
        /// </summary>
        private void btnAllowEditPublicDeadLineDate_Click(object sender, EventArgs e)
        {
            _publicDeadLineDateDatePicker.Visible = true;
            // The picker is made visible even without the change right, but then it stays
            // disabled, and SaveChanges also requires that right before writing.
            _publicDeadLineDateDatePicker.Enabled = PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"];
            _rezultAllEqual["PublicDeadLineDate"] = true;
            _btnAllowEditPublicDeadLineDate.Visible = false;
            _lPublicDeadLineDateDiff.Visible = false;
        }

        /// <summary>
        /// Item 0 is the placeholder category, so unlocking proposes no category.
        /// </summary>
        private void btnAllowEditCategory_Click(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["Order", "AllowChangeOrderCategory"])
            {
                categoryComboBox.Enabled = true;
                // Unless the user picks another entry, the placeholder category is written to
                // every selected order.
                categoryComboBox.SelectedItem = categoryComboBox.Items[0];
                _rezultAllEqual["Category"] = true;
            }
            else
            {
                // Without AllowChangeOrderCategory the flag stays false, and the box only shows
                // text stating that the values differ.
                categoryComboBox.DropDownStyle = ComboBoxStyle.Simple;
                categoryComboBox.Text = "Данные по заявкам различаются";
                categoryComboBox.Enabled = false;
            }

            categoryComboBox.Visible = true;
            btnAllowEditCategory.Visible = false;
            lbCategoryDiff.Visible = false;
        }
    }
}
