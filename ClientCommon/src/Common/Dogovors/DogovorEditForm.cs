// Written from its callers: the Windows Forms card of a contract (договор)
// without a type, opened from the registers with a read-only flag and the place it is opened from.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velvotra.Controls;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.Dogovors
{
    /// <summary>
    /// Карточка договора (Windows Forms): шапка договора, его позиции (правятся в DogovorPosForm) и классификаторы.
    /// Договор с положительным TypeId открывается не здесь, а в Wnd_DogovorEdit.
    /// </summary>
    public class DogovorEditForm : Form
    {
        /// <summary>
        /// Откуда открыта карточка. NoModified - договор, который нельзя изменять (AllowEdit = false).
        /// </summary>
        public enum EditingType
        {
            /// <summary>
            /// Normal is what the parameterless constructor uses. Of these values, only NoModified
            /// changes behaviour in this form, through Locked.
            /// </summary>
            Normal,
            NoModified,
            Edit,
            EditDialog,
            Reg
        }

        /// <summary>
        /// Together with _editingType this decides Locked, and both are fixed at construction.
        /// </summary>
        private readonly bool _readOnly;
        private readonly EditingType _editingType;
        /// <summary>
        /// Filled in the Load handler. The add-position button, the positions grid and saving all
        /// work on this object.
        /// </summary>
        private DogovorData _data;

        private readonly TextBox tbNumer = new TextBox();
        private readonly NullableDatePicker dpDate = new NullableDatePicker();
        /// <summary>
        /// Customer and supplier are only displayed. bSave_Click never copies them back into
        /// Dogovor.
        /// </summary>
        private readonly TextBox tbCustomer = new TextBox { ReadOnly = true };
        private readonly TextBox tbCandidate = new TextBox { ReadOnly = true };
        private readonly TextBox tbNamePos = new TextBox();
        private readonly TextBox tbSumm = new TextBox();
        private readonly NullableDatePicker dpDateBegin = new NullableDatePicker();
        private readonly NullableDatePicker dpDateEnd = new NullableDatePicker();
        private readonly TextBox tbStatus = new TextBox { ReadOnly = true };
        private readonly TextBox tbComment = new TextBox();
        /// <summary>
        /// Bound to _data.DogovorPos. A double-click on a row opens that position through EditPos,
        /// read-only when the card is locked.
        /// </summary>
        private readonly DataGridView dgvPos = new DataGridView();
        private readonly DataGridView dgvQualifiers = new DataGridView();
        private readonly Button bAddPos = new Button { Text = "Добавить позицию", AutoSize = true };
        private readonly Button bSave = new Button { Text = "Сохранить" };
        /// <summary>
        /// Also the form's CancelButton, so Esc closes the card with DialogResult.Cancel.
        /// </summary>
        private readonly Button bClose = new Button { Text = "Закрыть", DialogResult = DialogResult.Cancel };

        /// <summary>
        /// Must be set before the form is shown, because the Load handler reads it without a null
        /// check. After a successful save it is replaced by the object the server returns.
        /// </summary>
        public Dogovor Dogovor { get; set; }

        /// <summary>
        /// When true, the header fields become read-only, Save and Add are disabled, and positions
        /// open read-only.
        /// </summary>
        private bool Locked
        {
            get { return _readOnly || _editingType == EditingType.NoModified; }
        }

        /// <summary>
        /// Классификаторы нового, ещё не сохранённого договора; если заданы, заменяют полученные с сервера.
        /// </summary>
        public List<DogovorQualifier> DogovorQualifiers { get; set; }

        public DogovorEditForm() : this(false, EditingType.Normal)
        {
        }

        public DogovorEditForm(bool readOnly, EditingType editingType)
        {
            _readOnly = readOnly;
            _editingType = editingType;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Text = "Договор";
            Width = 900;
            Height = 650;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = bClose;

            var header = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            header.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            EditFormLayout.AddRow(header, "Номер", tbNumer);
            EditFormLayout.AddRow(header, "Дата", dpDate);
            EditFormLayout.AddRow(header, "Заказчик", tbCustomer);
            EditFormLayout.AddRow(header, "Поставщик", tbCandidate);
            EditFormLayout.AddRow(header, "Предмет договора", tbNamePos);
            EditFormLayout.AddRow(header, "Сумма", tbSumm);
            EditFormLayout.AddRow(header, "Дата начала", dpDateBegin);
            EditFormLayout.AddRow(header, "Дата окончания", dpDateEnd);
            EditFormLayout.AddRow(header, "Статус", tbStatus);
            EditFormLayout.AddRow(header, "Комментарий", tbComment);

            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(GridPage("Позиции", dgvPos));
            tabs.TabPages.Add(GridPage("Классификаторы", dgvQualifiers));

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(bClose);
            buttons.Controls.Add(bSave);
            buttons.Controls.Add(bAddPos);
            bSave.Click += bSave_Click;
            bAddPos.Click += (s, e) => { if (EditPos(_data, null, false, dpDate.Value)) RefreshPos(); };
            dgvPos.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && EditPos(_data, (DogovorPos)dgvPos.Rows[e.RowIndex].DataBoundItem, Locked, dpDate.Value)) RefreshPos(); };

            Controls.Add(tabs);
            Controls.Add(header);
            Controls.Add(buttons);
            Load += DogovorEditForm_Load;
        }

        /// <summary>
        /// The grids are read-only so that positions change only through DogovorPosForm and
        /// EditPos.
        /// </summary>
        private static TabPage GridPage(string caption, DataGridView grid)
        {
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            var page = new TabPage(caption);
            page.Controls.Add(grid);
            return page;
        }

        /// <summary>
        /// Договор с Id > 0 берётся с сервера вместе с позициями и классификаторами;
        /// новый договор (Id &lt;= 0) показывается как пришёл от вызывающего.
        /// </summary>
        private void DogovorEditForm_Load(object sender, EventArgs e)
        {
            // Only a contract with a positive Id is requested from the server. A new contract, or
            // a server reply of null, gets an empty DogovorData.
            _data = Dogovor.Id > 0 ? ServerProxyCommon.Instance.GetDogovorData(Dogovor.Id) : null;
            if (_data == null)
                _data = new DogovorData();
            // The caller's Dogovor object replaces the one in the loaded data, so the header and
            // the save both use the instance the caller holds.
            _data.Dogovor = Dogovor;
            // Qualifiers that the caller supplies take precedence over those loaded from the
            // server.
            if (DogovorQualifiers != null)
                _data.DogovorQualifiers = DogovorQualifiers;

            Text = "Договор " + Dogovor.Numer;
            tbNumer.Text = Dogovor.Numer;
            dpDate.Value = Dogovor.Date;
            tbCustomer.Text = Dogovor.CustomerName;
            tbCandidate.Text = Dogovor.CandidateName;
            tbNamePos.Text = Dogovor.NamePos;
            // Shown with group separators and two decimals, for example 1,234.50 for 1234.5 in an
            // en-US culture. decimal.TryParse in bSave_Click accepts the thousands separators of
            // the same culture.
            tbSumm.Text = Dogovor.Summ.ToString("N2");
            dpDateBegin.Value = Dogovor.DateBegin;
            dpDateEnd.Value = Dogovor.DateEnd;
            tbStatus.Text = Dogovor.StatusText;
            tbComment.Text = Dogovor.Comment;
            dgvPos.DataSource = _data.DogovorPos;
            dgvQualifiers.DataSource = _data.DogovorQualifiers;

            // The positions grid stays enabled while locked, so positions can still be opened for
            // viewing.
            if (Locked)
            {
                foreach (var tb in new[] { tbNumer, tbNamePos, tbSumm, tbComment })
                    tb.ReadOnly = true;
                foreach (var dp in new[] { dpDate, dpDateBegin, dpDateEnd })
                    dp.ReadOnly = true;
                bSave.Enabled = false;
                bAddPos.Enabled = false;
            }
        }

        /// <summary>
        /// Clearing DataSource and setting it again makes the grid re-read the list, so an added or
        /// edited position appears.
        /// </summary>
        private void RefreshPos()
        {
            dgvPos.DataSource = null;
            dgvPos.DataSource = _data.DogovorPos;
        }

        /// <summary>
        /// Позиция договора в DogovorPosForm: новая (pos = null) добавляется в data, у имеющейся принимается правка её копии;
        /// true - форма позиции закрыта с OK.
        /// </summary>
        public static bool EditPos(DogovorData data, DogovorPos pos, bool readOnly, DateTime? dogovorDate)
        {
            // An existing position is edited as a copy, so cancelling the form leaves the original
            // untouched. A new position is created through data with the contract's Id.
            DogovorPos edited = pos == null ? data.CreateNewDogovorPos(data.Dogovor.Id, false) : pos.CreateCopy();
            using (var form = new DogovorPosForm(readOnly) { Position = edited, MeasureUnits = Catalogs.EnumOKEU, DogovorDate = dogovorDate })
            {
                // The using block disposes the position form once its result has been read.
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
            }
            // A new position is appended to data. An existing one takes the edited values through
            // AcceptChanges.
            if (pos == null)
                data.DogovorPos.Add(edited);
            else
                pos.AcceptChanges(edited);
            return true;
        }

        /// <summary>
        /// Форма закрывается с OK только после успешного сохранения; сообщение сервера показывается.
        /// </summary>
        private void bSave_Click(object sender, EventArgs e)
        {
            // The sum is checked first, so an invalid amount returns before any field of Dogovor
            // is changed.
            decimal summ;
            if (!decimal.TryParse(tbSumm.Text, out summ))
            {
                MessageBox.Show(this, "Неверно указана сумма договора.", "Сохранение договора", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Dogovor.Numer = tbNumer.Text;
            Dogovor.Date = dpDate.Value;
            Dogovor.NamePos = tbNamePos.Text;
            Dogovor.Summ = summ;
            Dogovor.DateBegin = dpDateBegin.Value;
            Dogovor.DateEnd = dpDateEnd.Value;
            Dogovor.Comment = tbComment.Text;
            // Marks the contract as changed after the header fields have been copied in.
            Dogovor.SetChanged();

            // "DogovorUpdate1cIntegration" шлёт импорт из 1С; карточка шлёт своё обычное обновление
            var result = ServerProxyCommon.Instance.SaveDogovorData(_data, Dogovor, "DogovorUpdate");
            // A null result returns without any message, and the card stays open with the edited
            // fields already written into Dogovor.
            if (result == null)
                return;
            if (!string.IsNullOrEmpty(result.Message))
                MessageBox.Show(this, result.Message, "Сохранение договора", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // сохранённый договор сервер возвращает; без него договор не сохранён и форма остаётся открытой
            if (result.Dogovor == null)
                return;
            // The returned contract replaces the caller's object, and DialogResult OK closes the
            // modal card.
            Dogovor = result.Dogovor;
            DialogResult = DialogResult.OK;
        }
    }
}
