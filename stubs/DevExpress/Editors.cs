// Stands in for the DevExpress suite (DevExpress.Xpf.Editors), not the real library: only the members the project uses.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Editors.Settings;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.Settings")]

namespace DevExpress.Xpf.Editors
{
    public enum MaskType { None, Numeric, Simple }
    public enum GlyphKind { None, Regular, Cancel, Apply, Plus, Search }

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class EditValueChangingEventArgs : EditValueChangedEventArgs
    {
        public EditValueChangingEventArgs(object oldValue, object newValue) : base(oldValue, newValue) { }
        public bool IsCancel { get; set; }
    }

    public class ValidationEventArgs : RoutedEventArgs
    {
        public ValidationEventArgs() { IsValid = true; }
        public bool IsValid { get; set; }
        public object ErrorContent { get; set; }
        public DevExpress.XtraEditors.DXErrorProvider.ErrorType ErrorType { get; set; }
    }

    public class SpinEventArgs : RoutedEventArgs
    {
    }

    public class OpenPopupEventArgs : RoutedEventArgs
    {
    }

    public class ClosePopupEventArgs : RoutedEventArgs
    {
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);
    public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
    public delegate void OpenPopupEventHandler(object sender, OpenPopupEventArgs e);
    public delegate void ClosePopupEventHandler(object sender, ClosePopupEventArgs e);
    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    public class ButtonInfoCollection : ObservableCollection<ButtonInfo>
    {
    }

    public class ButtonInfo : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty = Dp.Of<ButtonInfo, object>("Content");
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public static readonly DependencyProperty GlyphKindProperty = Dp.Of<ButtonInfo, GlyphKind>("GlyphKind");
        public GlyphKind GlyphKind { get => (GlyphKind)GetValue(GlyphKindProperty); set => SetValue(GlyphKindProperty, value); }
        public static readonly DependencyProperty IsCheckedProperty = Dp.Of<ButtonInfo, bool?>("IsChecked");
        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public static readonly DependencyProperty VisibilityProperty = Dp.Of<ButtonInfo, Visibility>("Visibility");
        public Visibility Visibility { get => (Visibility)GetValue(VisibilityProperty); set => SetValue(VisibilityProperty, value); }
        public event RoutedEventHandler Click;
    }

    public class ButtonClose : Button
    {
    }

    public abstract class BaseEdit : Control
    {
        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent("EditValueChanged", RoutingStrategy.Direct, typeof(EditValueChangedEventHandler), typeof(BaseEdit));
        public event EditValueChangedEventHandler EditValueChanged { add { AddHandler(EditValueChangedEvent, value); } remove { RemoveHandler(EditValueChangedEvent, value); } }

        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(BaseEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BaseEdit)d).RaiseEvent(new EditValueChangedEventArgs(e.OldValue, e.NewValue) { RoutedEvent = EditValueChangedEvent })));
        public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
        public static readonly DependencyProperty IsReadOnlyProperty = Dp.Of<BaseEdit, bool>("IsReadOnly");
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public static readonly DependencyProperty ShowBorderProperty = Dp.Of<BaseEdit, bool>("ShowBorder", true);
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
        /// <summary>
        /// EditValueChanging is never raised in this stub, so setting IsCancel has no effect;
        /// DevExpress raises it before EditValue changes and drops the change when a handler
        /// cancels it.
        /// </summary>
        public event EditValueChangingEventHandler EditValueChanging;
        public event ValidationEventHandler Validate;

        /// <summary>Raises Validate and tells whether the handlers found the editor's value valid.</summary>
        public bool DoValidate()
        {
            var e = new ValidationEventArgs();
            Validate?.Invoke(this, e);
            return e.IsValid;
        }
    }

    public class TextEditBase : BaseEdit
    {
        /// <summary>
        /// Text is a plain stored value here and is not kept in step with EditValue, unlike
        /// DevExpress, where changing one updates the other.
        /// </summary>
        public static readonly DependencyProperty TextProperty = Dp.Of<TextEditBase, string>("Text");
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    }

    public class TextEdit : TextEditBase
    {
        /// <summary>
        /// The mask settings are only stored: this stub formats and checks no input against them,
        /// unlike DevExpress.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = Dp.Of<TextEdit, string>("Mask");
        public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
        public static readonly DependencyProperty MaskTypeProperty = Dp.Of<TextEdit, MaskType>("MaskType");
        public MaskType MaskType { get => (MaskType)GetValue(MaskTypeProperty); set => SetValue(MaskTypeProperty, value); }
        public static readonly DependencyProperty MaskUseAsDisplayFormatProperty = Dp.Of<TextEdit, bool>("MaskUseAsDisplayFormat");
        public bool MaskUseAsDisplayFormat { get => (bool)GetValue(MaskUseAsDisplayFormatProperty); set => SetValue(MaskUseAsDisplayFormatProperty, value); }
        public static readonly DependencyProperty AcceptsReturnProperty = Dp.Of<TextEdit, bool>("AcceptsReturn");
        public bool AcceptsReturn { get => (bool)GetValue(AcceptsReturnProperty); set => SetValue(AcceptsReturnProperty, value); }
        public static readonly DependencyProperty TextWrappingProperty = Dp.Of<TextEdit, TextWrapping>("TextWrapping");
        public TextWrapping TextWrapping { get => (TextWrapping)GetValue(TextWrappingProperty); set => SetValue(TextWrappingProperty, value); }
        public static readonly DependencyProperty MaxLengthProperty = Dp.Of<TextEdit, int>("MaxLength");
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public static readonly DependencyProperty NullTextProperty = Dp.Of<TextEdit, string>("NullText");
        public string NullText { get => (string)GetValue(NullTextProperty); set => SetValue(NullTextProperty, value); }
        public static readonly DependencyProperty EditValueTypeProperty = Dp.Of<TextEdit, Type>("EditValueType");
        public Type EditValueType { get => (Type)GetValue(EditValueTypeProperty); set => SetValue(EditValueTypeProperty, value); }
    }

    [ContentProperty("Buttons")]
    public class ButtonEdit : TextEdit
    {
        private readonly ButtonInfoCollection buttons = new ButtonInfoCollection();
        public ButtonInfoCollection Buttons { get { return buttons; } }
        public static readonly DependencyProperty AllowDefaultButtonProperty = Dp.Of<ButtonEdit, bool>("AllowDefaultButton", true);
        public bool AllowDefaultButton { get => (bool)GetValue(AllowDefaultButtonProperty); set => SetValue(AllowDefaultButtonProperty, value); }
        public static readonly DependencyProperty ShowDefaultButtonProperty = Dp.Of<ButtonEdit, bool>("ShowDefaultButton", true);
        public bool ShowDefaultButton { get => (bool)GetValue(ShowDefaultButtonProperty); set => SetValue(ShowDefaultButtonProperty, value); }
        public static readonly DependencyProperty IsTextEditableProperty = Dp.Of<ButtonEdit, bool>("IsTextEditable", true);
        public bool IsTextEditable { get => (bool)GetValue(IsTextEditableProperty); set => SetValue(IsTextEditableProperty, value); }
        public static readonly DependencyProperty ShowEditorButtonsProperty = Dp.Of<ButtonEdit, bool>("ShowEditorButtons", true);
        public bool ShowEditorButtons { get => (bool)GetValue(ShowEditorButtonsProperty); set => SetValue(ShowEditorButtonsProperty, value); }
        /// <summary>
        /// DefaultButtonClick and Spin, like ButtonInfo.Click, are never raised in this stub, which
        /// draws no buttons; DevExpress raises them when the user clicks a button or spins the
        /// value.
        /// </summary>
        public event RoutedEventHandler DefaultButtonClick;
        public event SpinEventHandler Spin;
    }

    public class PopupBaseEdit : ButtonEdit
    {
        public static readonly DependencyProperty PopupContentTemplateProperty = Dp.Of<PopupBaseEdit, ControlTemplate>("PopupContentTemplate");
        public ControlTemplate PopupContentTemplate { get => (ControlTemplate)GetValue(PopupContentTemplateProperty); set => SetValue(PopupContentTemplateProperty, value); }
        public static readonly DependencyProperty ShowSizeGripProperty = Dp.Of<PopupBaseEdit, bool>("ShowSizeGrip");
        public bool ShowSizeGrip { get => (bool)GetValue(ShowSizeGripProperty); set => SetValue(ShowSizeGripProperty, value); }
        public double PopupWidth { get; set; } = double.NaN;
        public double PopupMaxHeight { get; set; } = double.PositiveInfinity;
        public event OpenPopupEventHandler PopupOpening;
        public event ClosePopupEventHandler PopupClosing;

        /// <summary>Closes the popup: raises PopupClosing (the stand-in draws no popup).</summary>
        public void ClosePopup() { PopupClosing?.Invoke(this, new ClosePopupEventArgs()); }
    }

    [ContentProperty("Items")]
    public class LookUpEditBase : PopupBaseEdit
    {
        private readonly ObservableCollection<object> items = new ObservableCollection<object>();
        public ObservableCollection<object> Items { get { return items; } }
        public static readonly DependencyProperty ItemsSourceProperty = Dp.Of<LookUpEditBase, object>("ItemsSource");
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty DisplayMemberProperty = Dp.Of<LookUpEditBase, string>("DisplayMember");
        public string DisplayMember { get => (string)GetValue(DisplayMemberProperty); set => SetValue(DisplayMemberProperty, value); }
        public static readonly DependencyProperty ValueMemberProperty = Dp.Of<LookUpEditBase, string>("ValueMember");
        public string ValueMember { get => (string)GetValue(ValueMemberProperty); set => SetValue(ValueMemberProperty, value); }
        public static readonly DependencyProperty StyleSettingsProperty = Dp.Of<LookUpEditBase, BaseEditStyleSettings>("StyleSettings");
        public BaseEditStyleSettings StyleSettings { get => (BaseEditStyleSettings)GetValue(StyleSettingsProperty); set => SetValue(StyleSettingsProperty, value); }
        /// <summary>
        /// SelectedIndex, SelectedItem and EditValue are independent in this stub, so setting one
        /// leaves the others unchanged, unlike DevExpress, which keeps them in step.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(LookUpEditBase),
            new PropertyMetadata(-1, (d, e) => ((LookUpEditBase)d).SelectedIndexChanged?.Invoke(d, new RoutedEventArgs())));
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public static readonly DependencyProperty SelectedItemProperty = Dp.Of<LookUpEditBase, object>("SelectedItem");
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public event RoutedEventHandler SelectedIndexChanged;
    }

    public class ComboBoxEdit : LookUpEditBase
    {
        /// <summary>
        /// RefreshData does nothing in this stub; in DevExpress it reloads the editor's items from
        /// its data source.
        /// </summary>
        public void RefreshData() { }
    }

    public class ComboBoxEditItem : ListBoxItem
    {
    }

    public class DateEdit : PopupBaseEdit
    {
    }

    public class MemoEdit : PopupBaseEdit
    {
        public static readonly DependencyProperty MemoTextWrappingProperty = Dp.Of<MemoEdit, TextWrapping>("MemoTextWrapping");
        public TextWrapping MemoTextWrapping { get => (TextWrapping)GetValue(MemoTextWrappingProperty); set => SetValue(MemoTextWrappingProperty, value); }
        public static readonly DependencyProperty ShowIconProperty = Dp.Of<MemoEdit, bool>("ShowIcon", true);
        public bool ShowIcon { get => (bool)GetValue(ShowIconProperty); set => SetValue(ShowIconProperty, value); }
    }

    public class SpinEdit : ButtonEdit
    {
        public static readonly DependencyProperty IsFloatValueProperty = Dp.Of<SpinEdit, bool>("IsFloatValue", true);
        public bool IsFloatValue { get => (bool)GetValue(IsFloatValueProperty); set => SetValue(IsFloatValueProperty, value); }
        /// <summary>
        /// Value is a plain property here, not tied to EditValue and not held at or above MinValue,
        /// unlike DevExpress, where Value mirrors EditValue and is limited to the editor's range.
        /// </summary>
        public decimal Value { get; set; }
        public static readonly DependencyProperty MinValueProperty = Dp.Of<SpinEdit, decimal?>("MinValue");
        public decimal? MinValue { get => (decimal?)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
    }

    public class CheckEdit : BaseEdit
    {
        public static readonly DependencyProperty ContentProperty = Dp.Of<CheckEdit, object>("Content");
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        /// <summary>
        /// Only true and false raise an event here; a null value raises nothing, where DevExpress
        /// raises Indeterminate, and IsChecked is not kept in step with EditValue as it is in
        /// DevExpress.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(CheckEdit),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                var edit = (CheckEdit)d;
                if (e.NewValue as bool? == true) edit.Checked?.Invoke(edit, new RoutedEventArgs());
                else if (e.NewValue as bool? == false) edit.Unchecked?.Invoke(edit, new RoutedEventArgs());
            }));
        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;
        public static readonly DependencyProperty IsThreeStateProperty = Dp.Of<CheckEdit, bool>("IsThreeState");
        public bool IsThreeState { get => (bool)GetValue(IsThreeStateProperty); set => SetValue(IsThreeStateProperty, value); }
    }

    public class ListBoxEdit : BaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty = Dp.Of<ListBoxEdit, object>("ItemsSource");
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty DisplayMemberProperty = Dp.Of<ListBoxEdit, string>("DisplayMember");
        public string DisplayMember { get => (string)GetValue(DisplayMemberProperty); set => SetValue(DisplayMemberProperty, value); }
        public static readonly DependencyProperty ItemTemplateProperty = Dp.Of<ListBoxEdit, DataTemplate>("ItemTemplate");
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public static readonly DependencyProperty SelectionModeProperty = Dp.Of<ListBoxEdit, SelectionMode>("SelectionMode");
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public static readonly DependencyProperty StyleSettingsProperty = Dp.Of<ListBoxEdit, BaseEditStyleSettings>("StyleSettings");
        public BaseEditStyleSettings StyleSettings { get => (BaseEditStyleSettings)GetValue(StyleSettingsProperty); set => SetValue(StyleSettingsProperty, value); }
        private readonly ObservableCollection<object> items = new ObservableCollection<object>();
        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        public ObservableCollection<object> Items { get { return items; } }
        public IList SelectedItems { get { return selectedItems; } }
        /// <summary>
        /// Only SelectedItems is cleared: SelectedIndex and SelectedItem keep their values in this
        /// stub, unlike DevExpress, where clearing the selection also resets them.
        /// </summary>
        public void UnSelectAll() { selectedItems.Clear(); }
        /// <summary>
        /// As in LookUpEditBase, SelectedIndex, SelectedItem and SelectedItems are not kept in step
        /// with each other in this stub.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(ListBoxEdit),
            new PropertyMetadata(-1, (d, e) => ((ListBoxEdit)d).SelectedIndexChanged?.Invoke(d, new RoutedEventArgs())));
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public static readonly DependencyProperty SelectedItemProperty = Dp.Of<ListBoxEdit, object>("SelectedItem");
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public event RoutedEventHandler SelectedIndexChanged;
    }

    public class SearchControl : ButtonEdit
    {
        public static readonly DependencyProperty ColumnProviderProperty = Dp.Of<SearchControl, object>("ColumnProvider");
        public object ColumnProvider { get => GetValue(ColumnProviderProperty); set => SetValue(ColumnProviderProperty, value); }
        public static readonly DependencyProperty FilterCriteriaProperty = Dp.Of<SearchControl, object>("FilterCriteria");
        public object FilterCriteria { get => GetValue(FilterCriteriaProperty); set => SetValue(FilterCriteriaProperty, value); }
    }

    public class SelectorEditColumnProvider : DependencyObject
    {
    }

    public abstract class BaseEditStyleSettings : DependencyObject
    {
    }

    public class CustomItem
    {
        private string displayText;
        public string DisplayText { get { return GetDisplayTextInternal(); } set { displayText = value; } }
        protected virtual string GetDisplayTextInternal() { return displayText; }
    }

    public class EmptyItem : CustomItem
    {
    }

    public class ComboBoxStyleSettings : BaseEditStyleSettings
    {
        protected virtual System.Collections.Generic.IEnumerable<CustomItem> GetCustomItems(LookUpEditBase editor) { return new CustomItem[0]; }
    }

    public class CheckedComboBoxStyleSettings : BaseEditStyleSettings
    {
    }

    public class CheckedListBoxEditStyleSettings : BaseEditStyleSettings
    {
    }
}

namespace DevExpress.Xpf.Editors.Popups
{
    public class PopupContentControl : ContentControl
    {
        public PopupBaseEdit Editor { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Native
{
    public class VisualClientOwner
    {
        public FrameworkElement InnerEditor { get; set; }
    }

    /// <summary>The stand-in draws no popups: an editor's visual client holds no inner editor.</summary>
    public static class LookUpEditHelper
    {
        public static VisualClientOwner GetVisualClient(LookUpEditBase editor) { return new VisualClientOwner(); }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public abstract class BaseEditSettings : DependencyObject
    {
        public static readonly DependencyProperty DisplayFormatProperty = Dp.Of<BaseEditSettings, string>("DisplayFormat");
        public string DisplayFormat { get => (string)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
    }

    public class TextEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty MaskProperty = Dp.Of<TextEditSettings, string>("Mask");
        public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
        public static readonly DependencyProperty MaskTypeProperty = Dp.Of<TextEditSettings, DevExpress.Xpf.Editors.MaskType>("MaskType");
        public DevExpress.Xpf.Editors.MaskType MaskType { get => (DevExpress.Xpf.Editors.MaskType)GetValue(MaskTypeProperty); set => SetValue(MaskTypeProperty, value); }
        public static readonly DependencyProperty MaskUseAsDisplayFormatProperty = Dp.Of<TextEditSettings, bool>("MaskUseAsDisplayFormat");
        public bool MaskUseAsDisplayFormat { get => (bool)GetValue(MaskUseAsDisplayFormatProperty); set => SetValue(MaskUseAsDisplayFormatProperty, value); }
    }

    public class CheckEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = Dp.Of<CheckEditSettings, HorizontalAlignment>("HorizontalContentAlignment");
        public HorizontalAlignment HorizontalContentAlignment { get => (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); set => SetValue(HorizontalContentAlignmentProperty, value); }
    }

    public class ComboBoxEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty ItemsSourceProperty = Dp.Of<ComboBoxEditSettings, object>("ItemsSource");
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty DisplayMemberProperty = Dp.Of<ComboBoxEditSettings, string>("DisplayMember");
        public string DisplayMember { get => (string)GetValue(DisplayMemberProperty); set => SetValue(DisplayMemberProperty, value); }
        public static readonly DependencyProperty ValueMemberProperty = Dp.Of<ComboBoxEditSettings, string>("ValueMember");
        public string ValueMember { get => (string)GetValue(ValueMemberProperty); set => SetValue(ValueMemberProperty, value); }
        public static readonly DependencyProperty IsTextEditableProperty = Dp.Of<ComboBoxEditSettings, bool>("IsTextEditable", true);
        public bool IsTextEditable { get => (bool)GetValue(IsTextEditableProperty); set => SetValue(IsTextEditableProperty, value); }
    }

    public class DateEditSettings : TextEditSettings
    {
    }

    public class SpinEditSettings : TextEditSettings
    {
        public static readonly DependencyProperty MinValueProperty = Dp.Of<SpinEditSettings, decimal?>("MinValue");
        public decimal? MinValue { get => (decimal?)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
    }
}
