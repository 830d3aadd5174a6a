/*
 * Attaches event handlers to elements that WPF builds from styles and templates in the orders
 * view's markup, where no named field can be assigned. As the XAML loader creates each such
 * element, it passes the element's connection id and the element itself to Connect. Connect casts
 * the element to the expected control type and subscribes handlers. Most handlers come from the
 * CustomUserControl base and are shared by many similar elements, while the row-template and
 * cell-label handlers are declared on UCOrders. The call happens once per created element, so
 * every instance of a repeated template gets its own subscriptions.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Editors;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages.Entities.Interfaces;

namespace Velvotra.Client.Operator.WPF.Orders
{
/// <summary>
/// Interaction logic for UCOrders.xaml
/// </summary>
public partial class UCOrders : CustomUserControl, ITools, IComponentConnector, IStyleConnector
{
/// <summary>
/// This is an explicit interface implementation, so it can only be reached through an
/// IStyleConnector reference, which is how the WPF loader calls it. The attributes make the
/// debugger step over it and hide it from editor completion. Each case id must match the connection
/// id the markup build gives the matching styled element in UCOrders.xaml. Adding or reordering
/// styled elements there changes which case a given element reaches.
/// </summary>
[DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
void IStyleConnector.Connect(int connectionId, object target)
{
	// Only ids 2 to 17 and 93 to 155 have cases. Any other id falls through the switch and does
	// nothing, so that element gets no handlers and no error is raised. Every cast is a direct
	// cast, so a listed id whose target has a different type throws InvalidCastException while the
	// view loads.
	switch (connectionId)
	{
	// Ids 2 to 4 form a group of a ButtonInfo, a Grid and a Button that all use base handlers. Ids
	// 5 to 7 and 8 to 10 repeat this group with the same three handlers, so changing a base
	// handler affects all three groups.
	case 2:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	// The handler runs on Grid.Loaded, not on a popup event. Loaded can be raised again whenever
	// the Grid re-enters the visual tree, so it may run more than once for the same Grid.
	case 3:
		((Grid)target).Loaded += base.DateTimeGroup_PopupOpened;
		break;
	case 4:
		((Button)target).Click += base.controlButtonDatetimeGroup_Click;
		break;
	// The second of the three identical groups: which group raised an event is known only from the
	// sender the handler receives.
	case 5:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 6:
		((Grid)target).Loaded += base.DateTimeGroup_PopupOpened;
		break;
	case 7:
		((Button)target).Click += base.controlButtonDatetimeGroup_Click;
		break;
	case 8:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 9:
		((Grid)target).Loaded += base.DateTimeGroup_PopupOpened;
		break;
	case 10:
		((Button)target).Click += base.controlButtonDatetimeGroup_Click;
		break;
	// Case 11 is the only ButtonEdit here. Edits reach the base AutoFilterRowCell_TextChanging
	// through EditValueChanging, which the editor raises before the new value is committed. The
	// default button goes to a handler declared on UCOrders itself. The BaseEdit cast only picks
	// the type that declares the event; the object is still the same ButtonEdit.
	case 11:
		((BaseEdit)(ButtonEdit)target).EditValueChanging += base.AutoFilterRowCell_TextChanging;
		((ButtonEdit)target).DefaultButtonClick += beAutoFilterCustomersRowTemplateControl_DefaultButtonClick;
		break;
	// Attaches the same base clear handler as ids 2, 5 and 8.
	case 12:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	// Ids 13 to 16 attach base handlers for clearing the filter and for saving, loading and
	// dropping grid parameters. Of these Button cases, only id 17 uses a handler declared on
	// UCOrders.
	case 13:
		((Button)target).Click += base.btnFilterClear_Click;
		break;
	case 14:
		((Button)target).Click += base.btnSaveGridParams_Click;
		break;
	case 15:
		((Button)target).Click += base.btnLoadGridParams_Click;
		break;
	case 16:
		((Button)target).Click += base.btnDropGridParams_Click;
		break;
	case 17:
		((Button)target).Click += btnRefresh_Click;
		break;
	// From 93 to 145, each odd id is a ComboBoxEdit and the next even id is a ButtonInfo wired to
	// the base clear handler, giving pairs such as 93 and 94. ComboBoxEdit_SelectedIndexChanged is
	// subscribed to both SelectedIndexChanged and EditValueChanged, so one selection change can
	// reach it through both events. Changes to that handler need to account for it being invoked
	// twice. Only case 93 also attaches Control_OnMouseDoubleClick.
	case 93:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		((Control)(ComboBoxEdit)target).MouseDoubleClick += Control_OnMouseDoubleClick;
		break;
	// Which editor this button clears is decided inside the base handler, not by the id here.
	case 94:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	// Cases 95 onward repeat case 93 without the double-click handler. Each pair is wired
	// independently, so changing one case leaves the others untouched.
	case 95:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 96:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 97:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 98:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 99:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 100:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 101:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 102:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 103:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 104:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 105:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 106:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 107:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 108:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 109:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 110:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 111:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 112:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 113:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 114:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 115:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 116:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 117:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 118:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 119:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 120:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 121:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 122:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 123:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 124:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 125:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 126:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	// Cases 127, 129 and 131 subscribe Loaded before EditValueChanged. These are different events,
	// so the order of subscription has no effect on when either handler runs.
	case 127:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		break;
	case 128:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 129:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		break;
	case 130:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 131:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		break;
	case 132:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 133:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 134:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 135:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 136:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 137:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 138:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 139:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 140:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 141:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 142:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 143:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 144:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	case 145:
		((LookUpEditBase)(ComboBoxEdit)target).SelectedIndexChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((BaseEdit)(ComboBoxEdit)target).EditValueChanged += base.ComboBoxEdit_SelectedIndexChanged;
		((FrameworkElement)(ComboBoxEdit)target).Loaded += base.ComboBoxEdit_OnLoaded;
		break;
	case 146:
		((ButtonInfo)target).Click += base.btnClearAutoFilterItemValue_Click;
		break;
	// Ids 147 to 155 each attach MouseLeftButtonUp on a Label to a separate handler declared on
	// UCOrders. The event is raised when the left button is released over the label, so a press
	// that starts elsewhere and ends on the label can still trigger it.
	case 147:
		((Label)target).MouseLeftButtonUp += ReestrNumberOOSCell_MouseLeftButtonUp;
		break;
	case 148:
		((Label)target).MouseLeftButtonUp += CompetitionCell_MouseLeftButtonUp;
		break;
	case 149:
		((Label)target).MouseLeftButtonUp += PlanCell_MouseLeftButtonUp;
		break;
	case 150:
		((Label)target).MouseLeftButtonUp += OrderIdCell_MouseLeftButtonUp;
		break;
	case 151:
		((Label)target).MouseLeftButtonUp += PurchasePlanCell_MouseLeftButtonUp;
		break;
	case 152:
		((Label)target).MouseLeftButtonUp += CoopCompTemplateCell_MouseLeftButtonUp;
		break;
	case 153:
		((Label)target).MouseLeftButtonUp += PreliminaryOrderCell_MouseLeftButtonUp;
		break;
	case 154:
		((Label)target).MouseLeftButtonUp += PreviousOrderCell_MouseLeftButtonUp;
		break;
	// Id 155 is the highest handled id; any larger id leaves its element unwired.
	case 155:
		((Label)target).MouseLeftButtonUp += DogovorCell_MouseLeftButtonUp;
		break;
	}
}
}
}
