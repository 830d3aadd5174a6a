// Written from its caller UC_OrderInLot (declared nowhere): the dialog that asks for a new competition's name, type,
// publication date and group; the caller fills the new Competition row of Comp_DS from it and sends it to CreateCompetition.
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Новые торги: наименование, тип торгов, дата публикации, группа торгов. Comp_DS - набор, чья таблица Competition
    /// (схема таблицы торгов экрана, GetLotPosWithComps) принимает новую строку; типы торгов - видимые виды закупок,
    /// по которым создаются торги (Catalogs.Competition_Types).
    /// </summary>
    public class NewCompetitionDialog : Form
    {
        private readonly int? _authorizedAgencyId;
        private int? _groupId;
        private readonly TextBox _name = new TextBox { Left = 140, Top = 10, Width = 300 };
        private readonly ComboBox _type = new ComboBox { Left = 140, Top = 40, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly DateTimePicker _datePublic = new DateTimePicker { Left = 140, Top = 70, Width = 150, Format = DateTimePickerFormat.Short };
        private readonly TextBox _group = new TextBox { Left = 140, Top = 100, Width = 260, ReadOnly = true };

        public NewCompetitionDialog(int? authorizedAgencyId)
        {
            _authorizedAgencyId = authorizedAgencyId;
            Text = "Новые торги";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(460, 170);
            Controls.Add(new Label { Text = "Наименование", Left = 10, Top = 14, Width = 125 });
            Controls.Add(new Label { Text = "Тип торгов", Left = 10, Top = 44, Width = 125 });
            Controls.Add(new Label { Text = "Дата публикации", Left = 10, Top = 74, Width = 125 });
            Controls.Add(new Label { Text = "Группа торгов", Left = 10, Top = 104, Width = 125 });
            Controls.AddRange(new Control[] { _name, _type, _datePublic, _group });
            Button selectGroup = new Button { Text = "...", Left = 405, Top = 99, Width = 35 };
            selectGroup.Click += SelectGroup_Click;
            Button ok = new Button { Text = "OK", Left = 280, Top = 135, Width = 75 };
            ok.Click += Ok_Click;
            Button cancel = new Button { Text = "Отмена", Left = 365, Top = 135, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { selectGroup, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;

            Comp_DS = ServerProxyCommon.Instance.GetLotPosWithComps(-1, authorizedAgencyId ?? -1);
            _type.DisplayMember = "Competition_Type_Text";
            _type.ValueMember = "Competition_Type";
            _type.DataSource = Catalogs.Competition_Types;
        }

        /// <summary>Набор с таблицей Competition, в которую вызывающий добавляет строку новых торгов.</summary>
        public DataSet Comp_DS { get; private set; }

        public string CompName { get { return _name.Text.Trim(); } }

        public int Competition_Type { get { return Convert.ToInt32(_type.SelectedValue); } }

        /// <summary>Вид размещения, заданный для выбранного типа торгов (DBNull, если не задан).</summary>
        public object PlacingWay
        {
            get { return (object)ServerProxyCommon.Instance.GetPlacingWayId(Competition_Type) ?? DBNull.Value; }
        }

        /// <summary>Владелец новых торгов - текущий оператор.</summary>
        public string Operator_Id { get { return OperatorConfig.Instance.Common.Transport.UserId; } }

        public DateTime DatePublic { get { return _datePublic.Value.Date; } }

        public object Competition_Group { get { return (object)_groupId ?? DBNull.Value; } }

        public object AuthorizedAgencyId { get { return (object)_authorizedAgencyId ?? DBNull.Value; } }

        private void SelectGroup_Click(object sender, EventArgs e)
        {
            using (CompetitionGroupDirForm form = new CompetitionGroupDirForm(true))
            {
                form.SelectMode = true;
                if (form.ShowDialog(this) == DialogResult.OK && form.SelectedGroup != null)
                {
                    _groupId = (int)form.SelectedGroup["Competition_Group_Id"];
                    _group.Text = form.SelectedGroup["Group_Name"].ToString();
                }
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (CompName.Length == 0 || _type.SelectedValue == null)
            {
                MessageBox.Show(this, "Укажите наименование и тип торгов.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
