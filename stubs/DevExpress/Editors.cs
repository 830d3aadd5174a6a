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
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, TimeSpan, TimeSpanAdvancingCaret }
    public enum GlyphKind { None, User, Custom, Regular, Cancel, Apply, Up, Down, Left, Right, Plus, Minus, Redo, Undo, Refresh, Search, NextPage, PrevPage, Last, First, Edit, DropDown }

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
        public ValidationEventArgs(object value) { Value = value; IsValid = true; }
        public object Value { get; private set; }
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
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ButtonInfo));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public static readonly DependencyProperty GlyphKindProperty = DependencyProperty.Register("GlyphKind", typeof(GlyphKind), typeof(ButtonInfo));
        public GlyphKind GlyphKind { get { return (GlyphKind)GetValue(GlyphKindProperty); } set { SetValue(GlyphKindProperty, value); } }
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ButtonInfo));
        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(ButtonInfo));
        public Visibility Visibility { get { return (Visibility)GetValue(VisibilityProperty); } set { SetValue(VisibilityProperty, value); } }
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
        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(BaseEdit));
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register("ShowBorder", typeof(bool), typeof(BaseEdit), new PropertyMetadata(true));
        public bool ShowBorder { get { return (bool)GetValue(ShowBorderProperty); } set { SetValue(ShowBorderProperty, value); } }
        public event EditValueChangingEventHandler EditValueChanging;
        public event ValidationEventHandler Validate;

        /// <summary>Raises Validate for the current EditValue and tells whether the handlers found it valid.</summary>
        public bool DoValidate()
        {
            var e = new ValidationEventArgs(EditValue);
            Validate?.Invoke(this, e);
            return e.IsValid;
        }
    }

    public class TextEditBase : BaseEdit
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextEditBase));
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
    }

    public class TextEdit : TextEditBase
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(TextEdit));
        public string Mask { get { return (string)GetValue(MaskProperty); } set { SetValue(MaskProperty, value); } }
        public static readonly DependencyProperty MaskTypeProperty = DependencyProperty.Register("MaskType", typeof(MaskType), typeof(TextEdit));
        public MaskType MaskType { get { return (MaskType)GetValue(MaskTypeProperty); } set { SetValue(MaskTypeProperty, value); } }
        public static readonly DependencyProperty MaskUseAsDisplayFormatProperty = DependencyProperty.Register("MaskUseAsDisplayFormat", typeof(bool), typeof(TextEdit));
        public bool MaskUseAsDisplayFormat { get { return (bool)GetValue(MaskUseAsDisplayFormatProperty); } set { SetValue(MaskUseAsDisplayFormatProperty, value); } }
        public static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(TextEdit));
        public bool AcceptsReturn { get { return (bool)GetValue(AcceptsReturnProperty); } set { SetValue(AcceptsReturnProperty, value); } }
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextEdit));
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(TextEdit));
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }
        public static readonly DependencyProperty NullTextProperty = DependencyProperty.Register("NullText", typeof(string), typeof(TextEdit));
        public string NullText { get { return (string)GetValue(NullTextProperty); } set { SetValue(NullTextProperty, value); } }
        public static readonly DependencyProperty EditValueTypeProperty = DependencyProperty.Register("EditValueType", typeof(Type), typeof(TextEdit));
        public Type EditValueType { get { return (Type)GetValue(EditValueTypeProperty); } set { SetValue(EditValueTypeProperty, value); } }
    }

    [ContentProperty("Buttons")]
    public class ButtonEdit : TextEdit
    {
        private readonly ButtonInfoCollection buttons = new ButtonInfoCollection();
        public ButtonInfoCollection Buttons { get { return buttons; } }
        public static readonly DependencyProperty AllowDefaultButtonProperty = DependencyProperty.Register("AllowDefaultButton", typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true));
        public bool AllowDefaultButton { get { return (bool)GetValue(AllowDefaultButtonProperty); } set { SetValue(AllowDefaultButtonProperty, value); } }
        public static readonly DependencyProperty ShowDefaultButtonProperty = DependencyProperty.Register("ShowDefaultButton", typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true));
        public bool ShowDefaultButton { get { return (bool)GetValue(ShowDefaultButtonProperty); } set { SetValue(ShowDefaultButtonProperty, value); } }
        public static readonly DependencyProperty IsTextEditableProperty = DependencyProperty.Register("IsTextEditable", typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true));
        public bool IsTextEditable { get { return (bool)GetValue(IsTextEditableProperty); } set { SetValue(IsTextEditableProperty, value); } }
        public static readonly DependencyProperty ShowEditorButtonsProperty = DependencyProperty.Register("ShowEditorButtons", typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true));
        public bool ShowEditorButtons { get { return (bool)GetValue(ShowEditorButtonsProperty); } set { SetValue(ShowEditorButtonsProperty, value); } }
        public event RoutedEventHandler DefaultButtonClick;
        public event SpinEventHandler Spin;
    }

    public class PopupBaseEdit : ButtonEdit
    {
        public static readonly DependencyProperty PopupContentTemplateProperty = DependencyProperty.Register("PopupContentTemplate", typeof(ControlTemplate), typeof(PopupBaseEdit));
        public ControlTemplate PopupContentTemplate { get { return (ControlTemplate)GetValue(PopupContentTemplateProperty); } set { SetValue(PopupContentTemplateProperty, value); } }
        public static readonly DependencyProperty ShowSizeGripProperty = DependencyProperty.Register("ShowSizeGrip", typeof(bool), typeof(PopupBaseEdit));
        public bool ShowSizeGrip { get { return (bool)GetValue(ShowSizeGripProperty); } set { SetValue(ShowSizeGripProperty, value); } }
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
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(LookUpEditBase));
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(LookUpEditBase));
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember", typeof(string), typeof(LookUpEditBase));
        public string ValueMember { get { return (string)GetValue(ValueMemberProperty); } set { SetValue(ValueMemberProperty, value); } }
        public static readonly DependencyProperty StyleSettingsProperty = DependencyProperty.Register("StyleSettings", typeof(BaseEditStyleSettings), typeof(LookUpEditBase));
        public BaseEditStyleSettings StyleSettings { get { return (BaseEditStyleSettings)GetValue(StyleSettingsProperty); } set { SetValue(StyleSettingsProperty, value); } }
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(LookUpEditBase),
            new PropertyMetadata(-1, (d, e) => ((LookUpEditBase)d).SelectedIndexChanged?.Invoke(d, new RoutedEventArgs())));
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(LookUpEditBase));
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public event RoutedEventHandler SelectedIndexChanged;
    }

    public class ComboBoxEdit : LookUpEditBase
    {
    }

    public class ComboBoxEditItem : ListBoxItem
    {
    }

    public class DateEdit : PopupBaseEdit
    {
    }

    public class MemoEdit : PopupBaseEdit
    {
        public static readonly DependencyProperty MemoTextWrappingProperty = DependencyProperty.Register("MemoTextWrapping", typeof(TextWrapping), typeof(MemoEdit));
        public TextWrapping MemoTextWrapping { get { return (TextWrapping)GetValue(MemoTextWrappingProperty); } set { SetValue(MemoTextWrappingProperty, value); } }
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register("ShowIcon", typeof(bool), typeof(MemoEdit), new PropertyMetadata(true));
        public bool ShowIcon { get { return (bool)GetValue(ShowIconProperty); } set { SetValue(ShowIconProperty, value); } }
    }

    public class SpinEdit : ButtonEdit
    {
        public static readonly DependencyProperty IsFloatValueProperty = DependencyProperty.Register("IsFloatValue", typeof(bool), typeof(SpinEdit), new PropertyMetadata(true));
        public bool IsFloatValue { get { return (bool)GetValue(IsFloatValueProperty); } set { SetValue(IsFloatValueProperty, value); } }
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(SpinEdit));
        public decimal Value { get { return (decimal)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal?), typeof(SpinEdit));
        public decimal? MinValue { get { return (decimal?)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
    }

    public class CheckEdit : BaseEdit
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(CheckEdit));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(CheckEdit),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                var edit = (CheckEdit)d;
                if (e.NewValue as bool? == true) edit.Checked?.Invoke(edit, new RoutedEventArgs());
                else if (e.NewValue as bool? == false) edit.Unchecked?.Invoke(edit, new RoutedEventArgs());
            }));
        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;
        public static readonly DependencyProperty IsThreeStateProperty = DependencyProperty.Register("IsThreeState", typeof(bool), typeof(CheckEdit));
        public bool IsThreeState { get { return (bool)GetValue(IsThreeStateProperty); } set { SetValue(IsThreeStateProperty, value); } }
    }

    public class ListBoxEdit : BaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(ListBoxEdit));
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(ListBoxEdit));
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ListBoxEdit));
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ListBoxEdit));
        public SelectionMode SelectionMode { get { return (SelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }
        public static readonly DependencyProperty StyleSettingsProperty = DependencyProperty.Register("StyleSettings", typeof(BaseEditStyleSettings), typeof(ListBoxEdit));
        public BaseEditStyleSettings StyleSettings { get { return (BaseEditStyleSettings)GetValue(StyleSettingsProperty); } set { SetValue(StyleSettingsProperty, value); } }
        private readonly ObservableCollection<object> items = new ObservableCollection<object>();
        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        public ObservableCollection<object> Items { get { return items; } }
        public IList SelectedItems { get { return selectedItems; } }
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(ListBoxEdit),
            new PropertyMetadata(-1, (d, e) => ((ListBoxEdit)d).SelectedIndexChanged?.Invoke(d, new RoutedEventArgs())));
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ListBoxEdit));
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public event RoutedEventHandler SelectedIndexChanged;
    }

    public class SearchControl : ButtonEdit
    {
        public static readonly DependencyProperty ColumnProviderProperty = DependencyProperty.Register("ColumnProvider", typeof(object), typeof(SearchControl));
        public object ColumnProvider { get { return GetValue(ColumnProviderProperty); } set { SetValue(ColumnProviderProperty, value); } }
        public static readonly DependencyProperty FilterCriteriaProperty = DependencyProperty.Register("FilterCriteria", typeof(object), typeof(SearchControl));
        public object FilterCriteria { get { return GetValue(FilterCriteriaProperty); } set { SetValue(FilterCriteriaProperty, value); } }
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
        public static readonly DependencyProperty DisplayFormatProperty = DependencyProperty.Register("DisplayFormat", typeof(string), typeof(BaseEditSettings));
        public string DisplayFormat { get { return (string)GetValue(DisplayFormatProperty); } set { SetValue(DisplayFormatProperty, value); } }
    }

    public class TextEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(TextEditSettings));
        public string Mask { get { return (string)GetValue(MaskProperty); } set { SetValue(MaskProperty, value); } }
        public static readonly DependencyProperty MaskTypeProperty = DependencyProperty.Register("MaskType", typeof(DevExpress.Xpf.Editors.MaskType), typeof(TextEditSettings));
        public DevExpress.Xpf.Editors.MaskType MaskType { get { return (DevExpress.Xpf.Editors.MaskType)GetValue(MaskTypeProperty); } set { SetValue(MaskTypeProperty, value); } }
        public static readonly DependencyProperty MaskUseAsDisplayFormatProperty = DependencyProperty.Register("MaskUseAsDisplayFormat", typeof(bool), typeof(TextEditSettings));
        public bool MaskUseAsDisplayFormat { get { return (bool)GetValue(MaskUseAsDisplayFormatProperty); } set { SetValue(MaskUseAsDisplayFormatProperty, value); } }
    }

    public class CheckEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(CheckEditSettings));
        public HorizontalAlignment HorizontalContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); } set { SetValue(HorizontalContentAlignmentProperty, value); } }
    }

    public class ComboBoxEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(ComboBoxEditSettings));
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(ComboBoxEditSettings));
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember", typeof(string), typeof(ComboBoxEditSettings));
        public string ValueMember { get { return (string)GetValue(ValueMemberProperty); } set { SetValue(ValueMemberProperty, value); } }
        public static readonly DependencyProperty IsTextEditableProperty = DependencyProperty.Register("IsTextEditable", typeof(bool), typeof(ComboBoxEditSettings), new PropertyMetadata(true));
        public bool IsTextEditable { get { return (bool)GetValue(IsTextEditableProperty); } set { SetValue(IsTextEditableProperty, value); } }
    }

    public class DateEditSettings : TextEditSettings
    {
    }

    public class SpinEditSettings : TextEditSettings
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal?), typeof(SpinEditSettings));
        public decimal? MinValue { get { return (decimal?)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
    }
}
