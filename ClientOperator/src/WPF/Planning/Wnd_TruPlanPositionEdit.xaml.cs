/*
 * Edits a copy of a planning position, so cancelling leaves the original untouched. The caller
 * sets Dictionaries, AllowEdit, LockByTemplate, ReadOnlyFields and LocalPublicDiscussion after
 * construction, and the Loaded handler applies them to the controls. OK writes the name, unit,
 * quantity and price back into Position only when AllowEdit is true. The unit's name and code are
 * taken from the dictionary when its id is found there.
 */
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Позиция (товар, работа, услуга) строки плана-графика: правится копия переданной позиции, ОК переносит правку
    /// в позицию и закрывает с DialogResult = true. Единица измерения - из справочников (Dictionaries), закрыта при
    /// LockByTemplate; наименование и единица, количество, цена закрыты полями шаблона (ReadOnlyFields).
    /// </summary>
    public partial class Wnd_TruPlanPositionEdit : DXWindow
    {
        private readonly PlanningPosition _editing;

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public PlanningPosition Position { get; }
        public SimplePlanPosData PlanData { get; set; }
        public PlanningInfo Dictionaries { get; set; }
        public bool AllowEdit { get; set; }
        public bool LocalPublicDiscussion { get; set; }
        public bool LockByTemplate { get; set; }
        public PlanReadOnlyFields ReadOnlyFields { get; set; }

        public Wnd_TruPlanPositionEdit(PlanningPosition position, SimplePlanPosData planData)
        {
            Position = position;
            PlanData = planData;
            // The copy is made before binding, so all edits in the form go to the copy and not to
            // Position.
            _editing = position.CreateEditingCopy();
            InitializeComponent();
            DataContext = _editing;
            Loaded += (s, e) =>
            {
                cbUnit.ItemsSource = Dictionaries?.MeasureUnits;
                tbName.IsReadOnly = ReadOnlyFields?.PositionData == true;
                // The unit is locked either by the template or by the position-data flag; the name
                // is locked only by the flag.
                cbUnit.IsReadOnly = LockByTemplate || ReadOnlyFields?.PositionData == true;
                seQuantity.IsReadOnly = ReadOnlyFields?.PositionQuantity == true;
                sePrice.IsReadOnly = ReadOnlyFields?.PositionPrice == true;
                ceDiscussion.IsChecked = LocalPublicDiscussion;
            };
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Without AllowEdit, OK closes with false and Position stays unchanged.
            if (!AllowEdit)
            {
                DialogResult = false;
                return;
            }
            // If the unit id is not in MeasureUnits, or Dictionaries is null, unit is null and
            // EnumName and EnumCode keep the copy's values.
            var unit = Dictionaries?.MeasureUnits.FirstOrDefault(u => u.Id == _editing.EnumId);
            Position.Name = _editing.Name;
            Position.EnumId = _editing.EnumId;
            Position.EnumName = unit?.FullName ?? _editing.EnumName;
            Position.EnumCode = unit?.Code ?? _editing.EnumCode;
            Position.Quantity = _editing.Quantity;
            Position.Price = _editing.Price;
            DialogResult = true;
        }
    }
}
