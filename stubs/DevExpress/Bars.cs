// Stands in for the DevExpress suite (DevExpress.Xpf.Bars), not the real library: only the members the project uses.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]

namespace DevExpress.Xpf.Bars
{
    public enum BarItemDisplayMode { Default, Content, ContentAndGlyph }
    public enum GlyphSize { Default, Small, Large, Custom }
    public enum BarContainerType { None, Top, Left, Right, Bottom, Floating }

    /// <summary>Something a bar, menu or sub-item lists: an item or a link to one.</summary>
    public interface IBarItem
    {
    }

    public class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItemCollection : ObservableCollection<BarItem>
    {
    }

    public class BarItemLinkCollection : ObservableCollection<IBarItem>
    {
    }

    public class BarCollection : ObservableCollection<Bar>
    {
    }

    public abstract class BarItem : FrameworkContentElement, IBarItem
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(BarItem));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(BarItem));
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register("Glyph", typeof(ImageSource), typeof(BarItem));
        public ImageSource Glyph { get { return (ImageSource)GetValue(GlyphProperty); } set { SetValue(GlyphProperty, value); } }
        public static readonly DependencyProperty LargeGlyphProperty = DependencyProperty.Register("LargeGlyph", typeof(ImageSource), typeof(BarItem));
        public ImageSource LargeGlyph { get { return (ImageSource)GetValue(LargeGlyphProperty); } set { SetValue(LargeGlyphProperty, value); } }
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(BarItem), new PropertyMetadata(true));
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public static readonly DependencyProperty BarItemDisplayModeProperty = DependencyProperty.Register("BarItemDisplayMode", typeof(BarItemDisplayMode), typeof(BarItem));
        public BarItemDisplayMode BarItemDisplayMode { get { return (BarItemDisplayMode)GetValue(BarItemDisplayModeProperty); } set { SetValue(BarItemDisplayModeProperty, value); } }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick, as a click on the item's link does.</summary>
        public void PerformClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, null));
        }
    }

    public class BarButtonItem : BarItem
    {
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(BarButtonItem), new PropertyMetadata(SystemFonts.MessageFontSize));
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
    }

    public class BarSplitButtonItem : BarButtonItem
    {
    }

    public class BarCheckItem : BarItem
    {
    }

    public class BarStaticItem : BarItem
    {
    }

    public class BarItemSeparator : BarItem
    {
    }

    [ContentProperty("ItemLinks")]
    public class BarSubItem : BarItem
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
    }

    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(BarEditItem));
        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
        public static readonly DependencyProperty EditWidthProperty = DependencyProperty.Register("EditWidth", typeof(double), typeof(BarEditItem), new PropertyMetadata(double.NaN));
        public double EditWidth { get { return (double)GetValue(EditWidthProperty); } set { SetValue(EditWidthProperty, value); } }
        public static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(DevExpress.Xpf.Editors.Settings.BaseEditSettings), typeof(BarEditItem));
        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get { return (DevExpress.Xpf.Editors.Settings.BaseEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
        public static readonly DependencyProperty EditTemplateProperty = DependencyProperty.Register("EditTemplate", typeof(DataTemplate), typeof(BarEditItem));
        public DataTemplate EditTemplate { get { return (DataTemplate)GetValue(EditTemplateProperty); } set { SetValue(EditTemplateProperty, value); } }
    }

    public abstract class BarItemLinkBase : FrameworkContentElement, IBarItem
    {
    }

    public class BarItemLinkSeparator : BarItemLinkBase
    {
    }

    public class BarItemLink : BarItemLinkBase
    {
        public static readonly DependencyProperty BarItemNameProperty = DependencyProperty.Register("BarItemName", typeof(string), typeof(BarItemLink));
        public string BarItemName { get { return (string)GetValue(BarItemNameProperty); } set { SetValue(BarItemNameProperty, value); } }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class BarEditItemLink : BarItemLink
    {
    }

    public class BarStaticItemLink : BarItemLink
    {
    }

    public class BarSubItemLink : BarItemLink
    {
    }

    public class BarDockInfo : DependencyObject
    {
        public static readonly DependencyProperty ContainerTypeProperty = DependencyProperty.Register("ContainerType", typeof(BarContainerType), typeof(BarDockInfo));
        public BarContainerType ContainerType { get { return (BarContainerType)GetValue(ContainerTypeProperty); } set { SetValue(ContainerTypeProperty, value); } }
    }

    [ContentProperty("ItemLinks")]
    public class Bar : FrameworkContentElement
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }

        public static readonly DependencyProperty DockInfoProperty = DependencyProperty.Register("DockInfo", typeof(BarDockInfo), typeof(Bar));
        public BarDockInfo DockInfo { get { return (BarDockInfo)GetValue(DockInfoProperty); } set { SetValue(DockInfoProperty, value); } }
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(Bar));
        public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public static readonly DependencyProperty IsMainMenuProperty = DependencyProperty.Register("IsMainMenu", typeof(bool), typeof(Bar));
        public bool IsMainMenu { get { return (bool)GetValue(IsMainMenuProperty); } set { SetValue(IsMainMenuProperty, value); } }
        public static readonly DependencyProperty UseWholeRowProperty = DependencyProperty.Register("UseWholeRow", typeof(bool), typeof(Bar));
        public bool UseWholeRow { get { return (bool)GetValue(UseWholeRowProperty); } set { SetValue(UseWholeRowProperty, value); } }
        public static readonly DependencyProperty AllowCustomizationMenuProperty = DependencyProperty.Register("AllowCustomizationMenu", typeof(bool), typeof(Bar), new PropertyMetadata(true));
        public bool AllowCustomizationMenu { get { return (bool)GetValue(AllowCustomizationMenuProperty); } set { SetValue(AllowCustomizationMenuProperty, value); } }
        public static readonly DependencyProperty AllowQuickCustomizationProperty = DependencyProperty.Register("AllowQuickCustomization", typeof(bool), typeof(Bar), new PropertyMetadata(true));
        public bool AllowQuickCustomization { get { return (bool)GetValue(AllowQuickCustomizationProperty); } set { SetValue(AllowQuickCustomizationProperty, value); } }
        public static readonly DependencyProperty BarItemDisplayModeProperty = DependencyProperty.Register("BarItemDisplayMode", typeof(BarItemDisplayMode), typeof(Bar));
        public BarItemDisplayMode BarItemDisplayMode { get { return (BarItemDisplayMode)GetValue(BarItemDisplayModeProperty); } set { SetValue(BarItemDisplayModeProperty, value); } }
        public static readonly DependencyProperty GlyphSizeProperty = DependencyProperty.Register("GlyphSize", typeof(GlyphSize), typeof(Bar));
        public GlyphSize GlyphSize { get { return (GlyphSize)GetValue(GlyphSizeProperty); } set { SetValue(GlyphSizeProperty, value); } }
        public static readonly DependencyProperty GlyphStretchProperty = DependencyProperty.Register("GlyphStretch", typeof(Stretch), typeof(Bar));
        public Stretch GlyphStretch { get { return (Stretch)GetValue(GlyphStretchProperty); } set { SetValue(GlyphStretchProperty, value); } }
        public static readonly DependencyProperty IsAutoHideEnabledProperty = DependencyProperty.Register("IsAutoHideEnabled", typeof(bool), typeof(Bar));
        public bool IsAutoHideEnabled { get { return (bool)GetValue(IsAutoHideEnabledProperty); } set { SetValue(IsAutoHideEnabledProperty, value); } }
        public static readonly DependencyProperty ItemLinkAlignRowHeightProperty = DependencyProperty.Register("ItemLinkAlignRowHeight", typeof(bool), typeof(Bar));
        public bool ItemLinkAlignRowHeight { get { return (bool)GetValue(ItemLinkAlignRowHeightProperty); } set { SetValue(ItemLinkAlignRowHeightProperty, value); } }
        public static readonly DependencyProperty ItemLinkFontSizeProperty = DependencyProperty.Register("ItemLinkFontSize", typeof(double), typeof(Bar));
        public double ItemLinkFontSize { get { return (double)GetValue(ItemLinkFontSizeProperty); } set { SetValue(ItemLinkFontSizeProperty, value); } }
        public static readonly DependencyProperty ItemLinkMarginProperty = DependencyProperty.Register("ItemLinkMargin", typeof(Thickness), typeof(Bar));
        public Thickness ItemLinkMargin { get { return (Thickness)GetValue(ItemLinkMarginProperty); } set { SetValue(ItemLinkMarginProperty, value); } }
        public static readonly DependencyProperty ShowDragWidgetProperty = DependencyProperty.Register("ShowDragWidget", typeof(bool), typeof(Bar), new PropertyMetadata(true));
        public bool ShowDragWidget { get { return (bool)GetValue(ShowDragWidgetProperty); } set { SetValue(ShowDragWidgetProperty, value); } }
    }

    public class BarManager : ContentControl
    {
        private readonly BarCollection bars = new BarCollection();
        private readonly BarItemCollection items = new BarItemCollection();
        public BarCollection Bars { get { return bars; } }
        public BarItemCollection Items { get { return items; } }

        public static readonly DependencyProperty AllowCustomizationProperty = DependencyProperty.Register("AllowCustomization", typeof(bool), typeof(BarManager), new PropertyMetadata(true));
        public bool AllowCustomization { get { return (bool)GetValue(AllowCustomizationProperty); } set { SetValue(AllowCustomizationProperty, value); } }
        public static readonly DependencyProperty AllowHideToolbarsOnDeactivatingFormProperty = DependencyProperty.Register("AllowHideToolbarsOnDeactivatingForm", typeof(bool), typeof(BarManager));
        public bool AllowHideToolbarsOnDeactivatingForm { get { return (bool)GetValue(AllowHideToolbarsOnDeactivatingFormProperty); } set { SetValue(AllowHideToolbarsOnDeactivatingFormProperty, value); } }
        public static readonly DependencyProperty AllowQuickCustomizationProperty = DependencyProperty.Register("AllowQuickCustomization", typeof(bool), typeof(BarManager), new PropertyMetadata(true));
        public bool AllowQuickCustomization { get { return (bool)GetValue(AllowQuickCustomizationProperty); } set { SetValue(AllowQuickCustomizationProperty, value); } }
        public static readonly DependencyProperty CategoryNameProperty = DependencyProperty.Register("CategoryName", typeof(string), typeof(BarManager));
        public string CategoryName { get { return (string)GetValue(CategoryNameProperty); } set { SetValue(CategoryNameProperty, value); } }
        public static readonly DependencyProperty CreateStandardLayoutProperty = DependencyProperty.Register("CreateStandardLayout", typeof(bool), typeof(BarManager));
        public bool CreateStandardLayout { get { return (bool)GetValue(CreateStandardLayoutProperty); } set { SetValue(CreateStandardLayoutProperty, value); } }
        public static readonly DependencyProperty HasNamedItemLinksProperty = DependencyProperty.Register("HasNamedItemLinks", typeof(bool), typeof(BarManager));
        public bool HasNamedItemLinks { get { return (bool)GetValue(HasNamedItemLinksProperty); } set { SetValue(HasNamedItemLinksProperty, value); } }
        public static readonly DependencyProperty IsAutoHideGroupedItemsProperty = DependencyProperty.Register("IsAutoHideGroupedItems", typeof(bool), typeof(BarManager));
        public bool IsAutoHideGroupedItems { get { return (bool)GetValue(IsAutoHideGroupedItemsProperty); } set { SetValue(IsAutoHideGroupedItemsProperty, value); } }
        public static readonly DependencyProperty IsCustomizationEnabledProperty = DependencyProperty.Register("IsCustomizationEnabled", typeof(bool), typeof(BarManager));
        public bool IsCustomizationEnabled { get { return (bool)GetValue(IsCustomizationEnabledProperty); } set { SetValue(IsCustomizationEnabledProperty, value); } }
        public static readonly DependencyProperty ToolbarGlyphSizeProperty = DependencyProperty.Register("ToolbarGlyphSize", typeof(GlyphSize), typeof(BarManager));
        public GlyphSize ToolbarGlyphSize { get { return (GlyphSize)GetValue(ToolbarGlyphSizeProperty); } set { SetValue(ToolbarGlyphSizeProperty, value); } }

        public static readonly DependencyProperty DXContextMenuProperty = DependencyProperty.RegisterAttached("DXContextMenu", typeof(PopupMenu), typeof(BarManager));
        public static void SetDXContextMenu(DependencyObject d, PopupMenu value) { d.SetValue(DXContextMenuProperty, value); }
        public static PopupMenu GetDXContextMenu(DependencyObject d) { return (PopupMenu)d.GetValue(DXContextMenuProperty); }
    }

    [ContentProperty("ItemLinks")]
    public class PopupMenu : FrameworkContentElement
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
    }

    [ContentProperty("Items")]
    public class ToolBarControl : Control
    {
        private readonly BarItemLinkCollection items = new BarItemLinkCollection();
        public BarItemLinkCollection Items { get { return items; } }

        public static readonly DependencyProperty AllowCustomizationMenuProperty = DependencyProperty.Register("AllowCustomizationMenu", typeof(bool), typeof(ToolBarControl), new PropertyMetadata(true));
        public bool AllowCustomizationMenu { get { return (bool)GetValue(AllowCustomizationMenuProperty); } set { SetValue(AllowCustomizationMenuProperty, value); } }
        public static readonly DependencyProperty AllowQuickCustomizationProperty = DependencyProperty.Register("AllowQuickCustomization", typeof(bool), typeof(ToolBarControl), new PropertyMetadata(true));
        public bool AllowQuickCustomization { get { return (bool)GetValue(AllowQuickCustomizationProperty); } set { SetValue(AllowQuickCustomizationProperty, value); } }
        public static readonly DependencyProperty ShowDragWidgetProperty = DependencyProperty.Register("ShowDragWidget", typeof(bool), typeof(ToolBarControl), new PropertyMetadata(true));
        public bool ShowDragWidget { get { return (bool)GetValue(ShowDragWidgetProperty); } set { SetValue(ShowDragWidgetProperty, value); } }
    }
}
