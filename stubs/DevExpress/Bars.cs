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
    public enum BarItemDisplayMode { Default, ContentAndGlyph }
    public enum GlyphSize { Default, Large }
    public enum BarContainerType { None, Top }

    /// <summary>Something a bar, menu or sub-item lists: an item or a link to one.</summary>
    public interface IBarItem
    {
    }

    public class ItemClickEventArgs : RoutedEventArgs
    {
        public BarItem Item { get; set; }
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
        public static readonly DependencyProperty ContentProperty = Dp.Of<BarItem, object>("Content");
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public static readonly DependencyProperty ContentTemplateProperty = Dp.Of<BarItem, DataTemplate>("ContentTemplate");
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public static readonly DependencyProperty GlyphProperty = Dp.Of<BarItem, ImageSource>("Glyph");
        public ImageSource Glyph { get => (ImageSource)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
        public static readonly DependencyProperty LargeGlyphProperty = Dp.Of<BarItem, ImageSource>("LargeGlyph");
        public ImageSource LargeGlyph { get => (ImageSource)GetValue(LargeGlyphProperty); set => SetValue(LargeGlyphProperty, value); }
        public static readonly DependencyProperty IsVisibleProperty = Dp.Of<BarItem, bool>("IsVisible", true);
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public static readonly DependencyProperty BarItemDisplayModeProperty = Dp.Of<BarItem, BarItemDisplayMode>("BarItemDisplayMode");
        public BarItemDisplayMode BarItemDisplayMode { get => (BarItemDisplayMode)GetValue(BarItemDisplayModeProperty); set => SetValue(BarItemDisplayModeProperty, value); }
        public static readonly DependencyProperty CommandProperty = Dp.Of<BarItem, System.Windows.Input.ICommand>("Command");
        public System.Windows.Input.ICommand Command { get => (System.Windows.Input.ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public static readonly DependencyProperty CommandParameterProperty = Dp.Of<BarItem, object>("CommandParameter");
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick, as a click on the item's link does.</summary>
        public void PerformClick()
        {
            // This stub only raises ItemClick, leaving the args' Item null and running no Command.
            // In DevExpress, the click args name the clicked item and the item's Command is
            // executed.
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }

    public class BarButtonItem : BarItem
    {
        public static readonly DependencyProperty FontSizeProperty = Dp.Of<BarButtonItem, double>("FontSize", SystemFonts.MessageFontSize);
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    }

    public class BarSplitButtonItem : BarButtonItem
    {
        /// <summary>
        /// This is a plain CLR property here, so it cannot be bound or styled, whereas DevExpress
        /// declares it as a dependency property.
        /// </summary>
        public PopupMenu PopupControl { get; set; }
    }

    /// <summary>
    /// The body is empty here, so there is no IsChecked and no checked-state event. The DevExpress
    /// check item keeps a checked state that a click toggles.
    /// </summary>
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
        public static readonly DependencyProperty EditValueProperty = Dp.Of<BarEditItem, object>("EditValue");
        public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
        public static readonly DependencyProperty EditWidthProperty = Dp.Of<BarEditItem, double>("EditWidth", double.NaN);
        public double EditWidth { get => (double)GetValue(EditWidthProperty); set => SetValue(EditWidthProperty, value); }
        public static readonly DependencyProperty EditSettingsProperty = Dp.Of<BarEditItem, DevExpress.Xpf.Editors.Settings.BaseEditSettings>("EditSettings");
        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get => (DevExpress.Xpf.Editors.Settings.BaseEditSettings)GetValue(EditSettingsProperty); set => SetValue(EditSettingsProperty, value); }
        public static readonly DependencyProperty EditTemplateProperty = Dp.Of<BarEditItem, DataTemplate>("EditTemplate");
        public DataTemplate EditTemplate { get => (DataTemplate)GetValue(EditTemplateProperty); set => SetValue(EditTemplateProperty, value); }
    }

    public abstract class BarItemLinkBase : FrameworkContentElement, IBarItem
    {
    }

    public class BarItemLinkSeparator : BarItemLinkBase
    {
    }

    public class BarItemLink : BarItemLinkBase
    {
        /// <summary>
        /// In this stub the name is only stored and nothing looks it up. In DevExpress, a link
        /// finds its item by this name among the manager's items.
        /// </summary>
        public static readonly DependencyProperty BarItemNameProperty = Dp.Of<BarItemLink, string>("BarItemName");
        public string BarItemName { get => (string)GetValue(BarItemNameProperty); set => SetValue(BarItemNameProperty, value); }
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
        public static readonly DependencyProperty ContainerTypeProperty = Dp.Of<BarDockInfo, BarContainerType>("ContainerType");
        public BarContainerType ContainerType { get => (BarContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
    }

    [ContentProperty("ItemLinks")]
    public class Bar : FrameworkContentElement
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }

        public static readonly DependencyProperty DockInfoProperty = Dp.Of<Bar, BarDockInfo>("DockInfo");
        public BarDockInfo DockInfo { get => (BarDockInfo)GetValue(DockInfoProperty); set => SetValue(DockInfoProperty, value); }
        public static readonly DependencyProperty CaptionProperty = Dp.Of<Bar, string>("Caption");
        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public static readonly DependencyProperty IsMainMenuProperty = Dp.Of<Bar, bool>("IsMainMenu");
        public bool IsMainMenu { get => (bool)GetValue(IsMainMenuProperty); set => SetValue(IsMainMenuProperty, value); }
        public static readonly DependencyProperty UseWholeRowProperty = Dp.Of<Bar, bool>("UseWholeRow");
        public bool UseWholeRow { get => (bool)GetValue(UseWholeRowProperty); set => SetValue(UseWholeRowProperty, value); }
        public static readonly DependencyProperty AllowCustomizationMenuProperty = Dp.Of<Bar, bool>("AllowCustomizationMenu", true);
        public bool AllowCustomizationMenu { get => (bool)GetValue(AllowCustomizationMenuProperty); set => SetValue(AllowCustomizationMenuProperty, value); }
        public static readonly DependencyProperty AllowQuickCustomizationProperty = Dp.Of<Bar, bool>("AllowQuickCustomization", true);
        public bool AllowQuickCustomization { get => (bool)GetValue(AllowQuickCustomizationProperty); set => SetValue(AllowQuickCustomizationProperty, value); }
        public static readonly DependencyProperty BarItemDisplayModeProperty = Dp.Of<Bar, BarItemDisplayMode>("BarItemDisplayMode");
        public BarItemDisplayMode BarItemDisplayMode { get => (BarItemDisplayMode)GetValue(BarItemDisplayModeProperty); set => SetValue(BarItemDisplayModeProperty, value); }
        public static readonly DependencyProperty GlyphSizeProperty = Dp.Of<Bar, GlyphSize>("GlyphSize");
        public GlyphSize GlyphSize { get => (GlyphSize)GetValue(GlyphSizeProperty); set => SetValue(GlyphSizeProperty, value); }
        public static readonly DependencyProperty GlyphStretchProperty = Dp.Of<Bar, Stretch>("GlyphStretch");
        public Stretch GlyphStretch { get => (Stretch)GetValue(GlyphStretchProperty); set => SetValue(GlyphStretchProperty, value); }
        public static readonly DependencyProperty IsAutoHideEnabledProperty = Dp.Of<Bar, bool>("IsAutoHideEnabled");
        public bool IsAutoHideEnabled { get => (bool)GetValue(IsAutoHideEnabledProperty); set => SetValue(IsAutoHideEnabledProperty, value); }
        public static readonly DependencyProperty ItemLinkAlignRowHeightProperty = Dp.Of<Bar, bool>("ItemLinkAlignRowHeight");
        public bool ItemLinkAlignRowHeight { get => (bool)GetValue(ItemLinkAlignRowHeightProperty); set => SetValue(ItemLinkAlignRowHeightProperty, value); }
        public static readonly DependencyProperty ItemLinkFontSizeProperty = Dp.Of<Bar, double>("ItemLinkFontSize");
        public double ItemLinkFontSize { get => (double)GetValue(ItemLinkFontSizeProperty); set => SetValue(ItemLinkFontSizeProperty, value); }
        public static readonly DependencyProperty ItemLinkMarginProperty = Dp.Of<Bar, Thickness>("ItemLinkMargin");
        public Thickness ItemLinkMargin { get => (Thickness)GetValue(ItemLinkMarginProperty); set => SetValue(ItemLinkMarginProperty, value); }
        public static readonly DependencyProperty ShowDragWidgetProperty = Dp.Of<Bar, bool>("ShowDragWidget", true);
        public bool ShowDragWidget { get => (bool)GetValue(ShowDragWidgetProperty); set => SetValue(ShowDragWidgetProperty, value); }
    }

    /// <summary>
    /// This stub only holds its content and the two collections, and nothing reads Bars or Items,
    /// so no toolbar or menu appears. The DevExpress manager builds visible bars from them.
    /// </summary>
    public class BarManager : ContentControl
    {
        private readonly BarCollection bars = new BarCollection();
        private readonly BarItemCollection items = new BarItemCollection();
        public BarCollection Bars { get { return bars; } }
        public BarItemCollection Items { get { return items; } }

        public static readonly DependencyProperty AllowCustomizationProperty = Dp.Of<BarManager, bool>("AllowCustomization", true);
        public bool AllowCustomization { get => (bool)GetValue(AllowCustomizationProperty); set => SetValue(AllowCustomizationProperty, value); }
        public static readonly DependencyProperty AllowHideToolbarsOnDeactivatingFormProperty = Dp.Of<BarManager, bool>("AllowHideToolbarsOnDeactivatingForm");
        public bool AllowHideToolbarsOnDeactivatingForm { get => (bool)GetValue(AllowHideToolbarsOnDeactivatingFormProperty); set => SetValue(AllowHideToolbarsOnDeactivatingFormProperty, value); }
        public static readonly DependencyProperty AllowQuickCustomizationProperty = Dp.Of<BarManager, bool>("AllowQuickCustomization", true);
        public bool AllowQuickCustomization { get => (bool)GetValue(AllowQuickCustomizationProperty); set => SetValue(AllowQuickCustomizationProperty, value); }
        public static readonly DependencyProperty CategoryNameProperty = Dp.Of<BarManager, string>("CategoryName");
        public string CategoryName { get => (string)GetValue(CategoryNameProperty); set => SetValue(CategoryNameProperty, value); }
        public static readonly DependencyProperty CreateStandardLayoutProperty = Dp.Of<BarManager, bool>("CreateStandardLayout");
        public bool CreateStandardLayout { get => (bool)GetValue(CreateStandardLayoutProperty); set => SetValue(CreateStandardLayoutProperty, value); }
        public static readonly DependencyProperty HasNamedItemLinksProperty = Dp.Of<BarManager, bool>("HasNamedItemLinks");
        public bool HasNamedItemLinks { get => (bool)GetValue(HasNamedItemLinksProperty); set => SetValue(HasNamedItemLinksProperty, value); }
        public static readonly DependencyProperty IsAutoHideGroupedItemsProperty = Dp.Of<BarManager, bool>("IsAutoHideGroupedItems");
        public bool IsAutoHideGroupedItems { get => (bool)GetValue(IsAutoHideGroupedItemsProperty); set => SetValue(IsAutoHideGroupedItemsProperty, value); }
        public static readonly DependencyProperty IsCustomizationEnabledProperty = Dp.Of<BarManager, bool>("IsCustomizationEnabled");
        public bool IsCustomizationEnabled { get => (bool)GetValue(IsCustomizationEnabledProperty); set => SetValue(IsCustomizationEnabledProperty, value); }
        public static readonly DependencyProperty ToolbarGlyphSizeProperty = Dp.Of<BarManager, GlyphSize>("ToolbarGlyphSize");
        public GlyphSize ToolbarGlyphSize { get => (GlyphSize)GetValue(ToolbarGlyphSizeProperty); set => SetValue(ToolbarGlyphSizeProperty, value); }

        /// <summary>
        /// The menu is only stored on the element here, and no right-click handling opens it. In
        /// DevExpress, the attached menu is shown on a right-click of the element.
        /// </summary>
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

        public static readonly DependencyProperty AllowCustomizationMenuProperty = Dp.Of<ToolBarControl, bool>("AllowCustomizationMenu", true);
        public bool AllowCustomizationMenu { get => (bool)GetValue(AllowCustomizationMenuProperty); set => SetValue(AllowCustomizationMenuProperty, value); }
        public static readonly DependencyProperty AllowQuickCustomizationProperty = Dp.Of<ToolBarControl, bool>("AllowQuickCustomization", true);
        public bool AllowQuickCustomization { get => (bool)GetValue(AllowQuickCustomizationProperty); set => SetValue(AllowQuickCustomizationProperty, value); }
        public static readonly DependencyProperty ShowDragWidgetProperty = Dp.Of<ToolBarControl, bool>("ShowDragWidget", true);
        public bool ShowDragWidget { get => (bool)GetValue(ShowDragWidgetProperty); set => SetValue(ShowDragWidgetProperty, value); }
    }
}
