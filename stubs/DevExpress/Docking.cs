// Stands in for the DevExpress suite (DevExpress.Xpf.Docking), not the real library: only the members the project uses.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Xpf.Docking")]

namespace DevExpress.Xpf.Docking
{
    public enum ClosingBehavior { Default, HideToClosedPanelsCollection, ImmediatelyRemoveFromLayout }
    public enum AutoHideMode { Default, Inline, Overlay, Fly }

    public abstract class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(BaseLayoutItem));
        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(GridLength), typeof(BaseLayoutItem), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));
        public GridLength ItemWidth { get { return (GridLength)GetValue(ItemWidthProperty); } set { SetValue(ItemWidthProperty, value); } }
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(GridLength), typeof(BaseLayoutItem), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));
        public GridLength ItemHeight { get { return (GridLength)GetValue(ItemHeightProperty); } set { SetValue(ItemHeightProperty, value); } }
        public static readonly DependencyProperty AllowCloseProperty = DependencyProperty.Register("AllowClose", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool AllowClose { get { return (bool)GetValue(AllowCloseProperty); } set { SetValue(AllowCloseProperty, value); } }
        public static readonly DependencyProperty AllowDockProperty = DependencyProperty.Register("AllowDock", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool AllowDock { get { return (bool)GetValue(AllowDockProperty); } set { SetValue(AllowDockProperty, value); } }
        public static readonly DependencyProperty AllowHideProperty = DependencyProperty.Register("AllowHide", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool AllowHide { get { return (bool)GetValue(AllowHideProperty); } set { SetValue(AllowHideProperty, value); } }
        public static readonly DependencyProperty AllowMoveProperty = DependencyProperty.Register("AllowMove", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool AllowMove { get { return (bool)GetValue(AllowMoveProperty); } set { SetValue(AllowMoveProperty, value); } }
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.Register("AllowDrag", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool AllowDrag { get { return (bool)GetValue(AllowDragProperty); } set { SetValue(AllowDragProperty, value); } }
        public static readonly DependencyProperty AllowFloatProperty = DependencyProperty.Register("AllowFloat", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool AllowFloat { get { return (bool)GetValue(AllowFloatProperty); } set { SetValue(AllowFloatProperty, value); } }
        public static readonly DependencyProperty AllowMinimizeProperty = DependencyProperty.Register("AllowMinimize", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool AllowMinimize { get { return (bool)GetValue(AllowMinimizeProperty); } set { SetValue(AllowMinimizeProperty, value); } }
        public static readonly DependencyProperty ShowCaptionProperty = DependencyProperty.Register("ShowCaption", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool ShowCaption { get { return (bool)GetValue(ShowCaptionProperty); } set { SetValue(ShowCaptionProperty, value); } }
        public static readonly DependencyProperty ShowCloseButtonProperty = DependencyProperty.Register("ShowCloseButton", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool ShowCloseButton { get { return (bool)GetValue(ShowCloseButtonProperty); } set { SetValue(ShowCloseButtonProperty, value); } }
        public static readonly DependencyProperty ShowMaximizeButtonProperty = DependencyProperty.Register("ShowMaximizeButton", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool ShowMaximizeButton { get { return (bool)GetValue(ShowMaximizeButtonProperty); } set { SetValue(ShowMaximizeButtonProperty, value); } }
        public static readonly DependencyProperty ShowInWindowMenuProperty = DependencyProperty.Register("ShowInWindowMenu", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        public bool ShowInWindowMenu { get { return (bool)GetValue(ShowInWindowMenuProperty); } set { SetValue(ShowInWindowMenuProperty, value); } }
    }

    public class LayoutGroupItemCollection : ObservableCollection<BaseLayoutItem>
    {
    }

    [ContentProperty("Items")]
    public class LayoutGroup : BaseLayoutItem
    {
        private readonly LayoutGroupItemCollection items = new LayoutGroupItemCollection();
        public LayoutGroupItemCollection Items { get { return items; } }
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LayoutGroup));
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
    }

    public class DocumentGroup : LayoutGroup
    {
    }

    public class TabbedGroup : LayoutGroup
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(BaseLayoutItem), typeof(TabbedGroup),
            new PropertyMetadata(null, (d, e) => ((TabbedGroup)d).SelectedItemChanged?.Invoke(d, new Base.SelectedItemChangedEventArgs(e.OldValue as BaseLayoutItem, e.NewValue as BaseLayoutItem))));
        public BaseLayoutItem SelectedItem { get { return (BaseLayoutItem)GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public event Base.SelectedItemChangedEventHandler SelectedItemChanged;
        public void Add(BaseLayoutItem item) { Items.Add(item); }
    }

    public class LayoutPanel : BaseLayoutItem
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(LayoutPanel));
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public static readonly DependencyProperty AllowDockAsTabbedDocumentProperty = DependencyProperty.Register("AllowDockAsTabbedDocument", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool AllowDockAsTabbedDocument { get { return (bool)GetValue(AllowDockAsTabbedDocumentProperty); } set { SetValue(AllowDockAsTabbedDocumentProperty, value); } }
        public static readonly DependencyProperty AllowDockBottomProperty = DependencyProperty.Register("AllowDockBottom", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool AllowDockBottom { get { return (bool)GetValue(AllowDockBottomProperty); } set { SetValue(AllowDockBottomProperty, value); } }
        public static readonly DependencyProperty AllowDockFillProperty = DependencyProperty.Register("AllowDockFill", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool AllowDockFill { get { return (bool)GetValue(AllowDockFillProperty); } set { SetValue(AllowDockFillProperty, value); } }
        public static readonly DependencyProperty AllowDockLeftProperty = DependencyProperty.Register("AllowDockLeft", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool AllowDockLeft { get { return (bool)GetValue(AllowDockLeftProperty); } set { SetValue(AllowDockLeftProperty, value); } }
        public static readonly DependencyProperty AllowDockRightProperty = DependencyProperty.Register("AllowDockRight", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool AllowDockRight { get { return (bool)GetValue(AllowDockRightProperty); } set { SetValue(AllowDockRightProperty, value); } }
        public static readonly DependencyProperty AllowDockTopProperty = DependencyProperty.Register("AllowDockTop", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool AllowDockTop { get { return (bool)GetValue(AllowDockTopProperty); } set { SetValue(AllowDockTopProperty, value); } }
        public static readonly DependencyProperty AllowDockToNestedGroupsProperty = DependencyProperty.Register("AllowDockToNestedGroups", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool AllowDockToNestedGroups { get { return (bool)GetValue(AllowDockToNestedGroupsProperty); } set { SetValue(AllowDockToNestedGroupsProperty, value); } }
        public static readonly DependencyProperty AutoHideModeProperty = DependencyProperty.Register("AutoHideMode", typeof(AutoHideMode), typeof(LayoutPanel));
        public AutoHideMode AutoHideMode { get { return (AutoHideMode)GetValue(AutoHideModeProperty); } set { SetValue(AutoHideModeProperty, value); } }
        public static readonly DependencyProperty FloatOnDoubleClickProperty = DependencyProperty.Register("FloatOnDoubleClick", typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));
        public bool FloatOnDoubleClick { get { return (bool)GetValue(FloatOnDoubleClickProperty); } set { SetValue(FloatOnDoubleClickProperty, value); } }
    }

    public class DocumentPanel : LayoutPanel
    {
    }

    [ContentProperty("LayoutRoot")]
    public class DockLayoutManager : Control
    {
        public static readonly DependencyProperty ActiveItemProperty = DependencyProperty.Register("ActiveItem", typeof(BaseLayoutItem), typeof(DockLayoutManager));
        public BaseLayoutItem ActiveItem { get { return (BaseLayoutItem)GetValue(ActiveItemProperty); } set { SetValue(ActiveItemProperty, value); } }
        public void Activate(BaseLayoutItem item) { ActiveItem = item; }
        public static readonly DependencyProperty LayoutRootProperty = DependencyProperty.Register("LayoutRoot", typeof(LayoutGroup), typeof(DockLayoutManager));
        public LayoutGroup LayoutRoot { get { return (LayoutGroup)GetValue(LayoutRootProperty); } set { SetValue(LayoutRootProperty, value); } }
        public static readonly DependencyProperty ClosingBehaviorProperty = DependencyProperty.Register("ClosingBehavior", typeof(ClosingBehavior), typeof(DockLayoutManager));
        public ClosingBehavior ClosingBehavior { get { return (ClosingBehavior)GetValue(ClosingBehaviorProperty); } set { SetValue(ClosingBehaviorProperty, value); } }
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(BaseLayoutItem oldItem, BaseLayoutItem item) { OldItem = oldItem; Item = item; }
        public BaseLayoutItem OldItem { get; private set; }
        public BaseLayoutItem Item { get; private set; }
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
}
