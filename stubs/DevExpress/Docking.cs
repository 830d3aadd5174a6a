// Stands in for the DevExpress suite (DevExpress.Xpf.Docking), not the real library: only the members the project uses.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Xpf.Docking")]

namespace DevExpress.Xpf.Docking
{
    public enum ClosingBehavior { ImmediatelyRemoveFromLayout }
    public enum AutoHideMode { Fly }

    /// <summary>
    /// In this stub all the Allow and Show flags are only stored, and no code reads them. In
    /// DevExpress, these flags govern whether an item can be closed, docked, floated, dragged or
    /// minimized, and which buttons it shows.
    /// </summary>
    public abstract class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty = Dp.Of<BaseLayoutItem, object>("Caption");
        public object Caption { get => GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public static readonly DependencyProperty ItemWidthProperty = Dp.Of<BaseLayoutItem, GridLength>("ItemWidth", new GridLength(1, GridUnitType.Star));
        public GridLength ItemWidth { get => (GridLength)GetValue(ItemWidthProperty); set => SetValue(ItemWidthProperty, value); }
        public static readonly DependencyProperty ItemHeightProperty = Dp.Of<BaseLayoutItem, GridLength>("ItemHeight", new GridLength(1, GridUnitType.Star));
        public GridLength ItemHeight { get => (GridLength)GetValue(ItemHeightProperty); set => SetValue(ItemHeightProperty, value); }
        public static readonly DependencyProperty AllowCloseProperty = Dp.Of<BaseLayoutItem, bool>("AllowClose", true);
        public bool AllowClose { get => (bool)GetValue(AllowCloseProperty); set => SetValue(AllowCloseProperty, value); }
        public static readonly DependencyProperty AllowDockProperty = Dp.Of<BaseLayoutItem, bool>("AllowDock", true);
        public bool AllowDock { get => (bool)GetValue(AllowDockProperty); set => SetValue(AllowDockProperty, value); }
        public static readonly DependencyProperty AllowHideProperty = Dp.Of<BaseLayoutItem, bool>("AllowHide", true);
        public bool AllowHide { get => (bool)GetValue(AllowHideProperty); set => SetValue(AllowHideProperty, value); }
        public static readonly DependencyProperty AllowMoveProperty = Dp.Of<BaseLayoutItem, bool>("AllowMove", true);
        public bool AllowMove { get => (bool)GetValue(AllowMoveProperty); set => SetValue(AllowMoveProperty, value); }
        public static readonly DependencyProperty AllowDragProperty = Dp.Of<BaseLayoutItem, bool>("AllowDrag", true);
        public bool AllowDrag { get => (bool)GetValue(AllowDragProperty); set => SetValue(AllowDragProperty, value); }
        public static readonly DependencyProperty AllowFloatProperty = Dp.Of<BaseLayoutItem, bool>("AllowFloat", true);
        public bool AllowFloat { get => (bool)GetValue(AllowFloatProperty); set => SetValue(AllowFloatProperty, value); }
        public static readonly DependencyProperty AllowMinimizeProperty = Dp.Of<BaseLayoutItem, bool>("AllowMinimize", true);
        public bool AllowMinimize { get => (bool)GetValue(AllowMinimizeProperty); set => SetValue(AllowMinimizeProperty, value); }
        public static readonly DependencyProperty ShowCaptionProperty = Dp.Of<BaseLayoutItem, bool>("ShowCaption", true);
        public bool ShowCaption { get => (bool)GetValue(ShowCaptionProperty); set => SetValue(ShowCaptionProperty, value); }
        public static readonly DependencyProperty ShowCloseButtonProperty = Dp.Of<BaseLayoutItem, bool>("ShowCloseButton", true);
        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
        public static readonly DependencyProperty ShowMaximizeButtonProperty = Dp.Of<BaseLayoutItem, bool>("ShowMaximizeButton", true);
        public bool ShowMaximizeButton { get => (bool)GetValue(ShowMaximizeButtonProperty); set => SetValue(ShowMaximizeButtonProperty, value); }
        public static readonly DependencyProperty ShowInWindowMenuProperty = Dp.Of<BaseLayoutItem, bool>("ShowInWindowMenu", true);
        public bool ShowInWindowMenu { get => (bool)GetValue(ShowInWindowMenuProperty); set => SetValue(ShowInWindowMenuProperty, value); }
    }

    public class LayoutGroupItemCollection : ObservableCollection<BaseLayoutItem>
    {
    }

    [ContentProperty("Items")]
    public class LayoutGroup : BaseLayoutItem
    {
        private readonly LayoutGroupItemCollection items = new LayoutGroupItemCollection();
        public LayoutGroupItemCollection Items { get { return items; } }
        public static readonly DependencyProperty OrientationProperty = Dp.Of<LayoutGroup, Orientation>("Orientation");
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    public class DocumentGroup : LayoutGroup
    {
    }

    public class TabbedGroup : LayoutGroup
    {
        /// <summary>
        /// The event fires whenever SelectedItem changes, but its args carry no item, so handlers
        /// must read SelectedItem themselves. The DevExpress args name the newly selected and the
        /// previous item.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(BaseLayoutItem), typeof(TabbedGroup),
            new PropertyMetadata(null, (d, e) => ((TabbedGroup)d).SelectedItemChanged?.Invoke(d, new Base.SelectedItemChangedEventArgs())));
        public BaseLayoutItem SelectedItem { get => (BaseLayoutItem)GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public event Base.SelectedItemChangedEventHandler SelectedItemChanged;
        public void Add(BaseLayoutItem item) { Items.Add(item); }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
    }

    public class LayoutPanel : BaseLayoutItem
    {
        public static readonly DependencyProperty HeaderProperty = Dp.Of<LayoutPanel, object>("Header");
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public static readonly DependencyProperty AllowDockAsTabbedDocumentProperty = Dp.Of<LayoutPanel, bool>("AllowDockAsTabbedDocument", true);
        public bool AllowDockAsTabbedDocument { get => (bool)GetValue(AllowDockAsTabbedDocumentProperty); set => SetValue(AllowDockAsTabbedDocumentProperty, value); }
        public static readonly DependencyProperty AllowDockBottomProperty = Dp.Of<LayoutPanel, bool>("AllowDockBottom", true);
        public bool AllowDockBottom { get => (bool)GetValue(AllowDockBottomProperty); set => SetValue(AllowDockBottomProperty, value); }
        public static readonly DependencyProperty AllowDockFillProperty = Dp.Of<LayoutPanel, bool>("AllowDockFill", true);
        public bool AllowDockFill { get => (bool)GetValue(AllowDockFillProperty); set => SetValue(AllowDockFillProperty, value); }
        public static readonly DependencyProperty AllowDockLeftProperty = Dp.Of<LayoutPanel, bool>("AllowDockLeft", true);
        public bool AllowDockLeft { get => (bool)GetValue(AllowDockLeftProperty); set => SetValue(AllowDockLeftProperty, value); }
        public static readonly DependencyProperty AllowDockRightProperty = Dp.Of<LayoutPanel, bool>("AllowDockRight", true);
        public bool AllowDockRight { get => (bool)GetValue(AllowDockRightProperty); set => SetValue(AllowDockRightProperty, value); }
        public static readonly DependencyProperty AllowDockTopProperty = Dp.Of<LayoutPanel, bool>("AllowDockTop", true);
        public bool AllowDockTop { get => (bool)GetValue(AllowDockTopProperty); set => SetValue(AllowDockTopProperty, value); }
        public static readonly DependencyProperty AllowDockToNestedGroupsProperty = Dp.Of<LayoutPanel, bool>("AllowDockToNestedGroups", true);
        public bool AllowDockToNestedGroups { get => (bool)GetValue(AllowDockToNestedGroupsProperty); set => SetValue(AllowDockToNestedGroupsProperty, value); }
        public static readonly DependencyProperty AutoHideModeProperty = Dp.Of<LayoutPanel, AutoHideMode>("AutoHideMode");
        public AutoHideMode AutoHideMode { get => (AutoHideMode)GetValue(AutoHideModeProperty); set => SetValue(AutoHideModeProperty, value); }
        public static readonly DependencyProperty FloatOnDoubleClickProperty = Dp.Of<LayoutPanel, bool>("FloatOnDoubleClick", true);
        public bool FloatOnDoubleClick { get => (bool)GetValue(FloatOnDoubleClickProperty); set => SetValue(FloatOnDoubleClickProperty, value); }
    }

    public class DocumentPanel : LayoutPanel
    {
    }

    [ContentProperty("LayoutRoot")]
    public class DockLayoutManager : Control
    {
        public BaseLayoutItem ActiveItem { get; set; }
        /// <summary>
        /// Here Activate only records the item in ActiveItem: it raises no event and neither
        /// focuses nor brings the item forward, unlike the DevExpress manager, which makes the item
        /// the active, visible one.
        /// </summary>
        public void Activate(BaseLayoutItem item) { ActiveItem = item; }
        public static readonly DependencyProperty LayoutRootProperty = Dp.Of<DockLayoutManager, LayoutGroup>("LayoutRoot");
        public LayoutGroup LayoutRoot { get => (LayoutGroup)GetValue(LayoutRootProperty); set => SetValue(LayoutRootProperty, value); }
        public static readonly DependencyProperty ClosingBehaviorProperty = Dp.Of<DockLayoutManager, ClosingBehavior>("ClosingBehavior");
        public ClosingBehavior ClosingBehavior { get => (ClosingBehavior)GetValue(ClosingBehaviorProperty); set => SetValue(ClosingBehaviorProperty, value); }
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
}
