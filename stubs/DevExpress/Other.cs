// Stands in for the DevExpress suite (DevExpress.Xpf.Ribbon, .LayoutControl, .Charts, .PivotGrid), not the real library: only the members the project uses.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "DevExpress.Xpf.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/layoutcontrol", "DevExpress.Xpf.LayoutControl")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/charts", "DevExpress.Xpf.Charts")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/pivotgrid", "DevExpress.Xpf.PivotGrid")]

namespace DevExpress.Xpf.Ribbon
{
    public class RibbonPropertyChangedEventArgs : RoutedEventArgs
    {
        public RibbonPropertyChangedEventArgs(object newValue) { NewValue = newValue; }
        public object NewValue { get; private set; }
    }

    public delegate void RibbonPropertyChangedEventHandler(object sender, RibbonPropertyChangedEventArgs e);

    [ContentProperty("Categories")]
    public class RibbonControl : Control
    {
        private readonly ObservableCollection<RibbonPageCategoryBase> categories = new ObservableCollection<RibbonPageCategoryBase>();
        public ObservableCollection<RibbonPageCategoryBase> Categories { get { return categories; } }
        public static readonly DependencyProperty SelectedPageProperty = DependencyProperty.Register("SelectedPage", typeof(RibbonPage), typeof(RibbonControl),
            new PropertyMetadata(null, (d, e) => ((RibbonControl)d).SelectedPageChanged?.Invoke(d, new RibbonPropertyChangedEventArgs(e.NewValue))));
        public RibbonPage SelectedPage { get => (RibbonPage)GetValue(SelectedPageProperty); set => SetValue(SelectedPageProperty, value); }
        public event RibbonPropertyChangedEventHandler SelectedPageChanged;
    }

    [ContentProperty("Pages")]
    public abstract class RibbonPageCategoryBase : FrameworkContentElement
    {
        private readonly ObservableCollection<RibbonPage> pages = new ObservableCollection<RibbonPage>();
        public ObservableCollection<RibbonPage> Pages { get { return pages; } }
    }

    public class RibbonDefaultPageCategory : RibbonPageCategoryBase
    {
    }

    [ContentProperty("Groups")]
    public class RibbonPage : FrameworkContentElement
    {
        private readonly ObservableCollection<RibbonPageGroup> groups = new ObservableCollection<RibbonPageGroup>();
        public ObservableCollection<RibbonPageGroup> Groups { get { return groups; } }
        public static readonly DependencyProperty CaptionProperty = Dp.Of<RibbonPage, object>("Caption");
        public object Caption { get => GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
    }

    [ContentProperty("ItemLinks")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
        public static readonly DependencyProperty CaptionProperty = Dp.Of<RibbonPageGroup, string>("Caption");
        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public static readonly DependencyProperty IsVisibleProperty = Dp.Of<RibbonPageGroup, bool>("IsVisible", true);
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    }
}

namespace DevExpress.Xpf.LayoutControl
{
    public class LayoutGroup : StackPanel
    {
    }

    public class LayoutControl : LayoutGroup
    {
        /// <summary>
        /// Padding is stored but takes no part in layout in this stub, unlike the real
        /// LayoutControl, which applies it around its content.
        /// </summary>
        public static readonly DependencyProperty PaddingProperty = Dp.Of<LayoutControl, Thickness>("Padding");
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        /// <summary>
        /// Both sizing flags are only stored and read back; nothing in this stub lets the user
        /// resize an item, unlike the real LayoutControl.
        /// </summary>
        public static readonly DependencyProperty AllowHorizontalSizingProperty = DependencyProperty.RegisterAttached("AllowHorizontalSizing", typeof(bool), typeof(LayoutControl));
        public static void SetAllowHorizontalSizing(DependencyObject d, bool value) { d.SetValue(AllowHorizontalSizingProperty, value); }
        public static bool GetAllowHorizontalSizing(DependencyObject d) { return (bool)d.GetValue(AllowHorizontalSizingProperty); }
        public static readonly DependencyProperty AllowVerticalSizingProperty = DependencyProperty.RegisterAttached("AllowVerticalSizing", typeof(bool), typeof(LayoutControl));
        public static void SetAllowVerticalSizing(DependencyObject d, bool value) { d.SetValue(AllowVerticalSizingProperty, value); }
        public static bool GetAllowVerticalSizing(DependencyObject d) { return (bool)d.GetValue(AllowVerticalSizingProperty); }
    }

    public class LayoutItem : ContentControl
    {
        /// <summary>
        /// Label is stored but never shown, since a ContentControl with no template of its own
        /// renders only its Content, unlike the real LayoutItem, which shows the label beside the
        /// content.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = Dp.Of<LayoutItem, object>("Label");
        public object Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    }
}

namespace DevExpress.Xpf.Charts
{
    [ContentProperty("Diagram")]
    public class ChartControl : Control
    {
        public static readonly DependencyProperty DataSourceProperty = Dp.Of<ChartControl, object>("DataSource");
        public object DataSource { get => GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public static readonly DependencyProperty DiagramProperty = Dp.Of<ChartControl, Diagram>("Diagram");
        public Diagram Diagram { get => (Diagram)GetValue(DiagramProperty); set => SetValue(DiagramProperty, value); }
    }

    public abstract class Diagram : FrameworkContentElement
    {
    }

    public class XYDiagram2D : Diagram
    {
        public static readonly DependencyProperty SeriesDataMemberProperty = Dp.Of<XYDiagram2D, string>("SeriesDataMember");
        public string SeriesDataMember { get => (string)GetValue(SeriesDataMemberProperty); set => SetValue(SeriesDataMemberProperty, value); }
        public static readonly DependencyProperty SeriesTemplateProperty = Dp.Of<XYDiagram2D, Series>("SeriesTemplate");
        public Series SeriesTemplate { get => (Series)GetValue(SeriesTemplateProperty); set => SetValue(SeriesTemplateProperty, value); }
    }

    public abstract class Series : FrameworkContentElement
    {
        public static readonly DependencyProperty ArgumentDataMemberProperty = Dp.Of<Series, string>("ArgumentDataMember");
        public string ArgumentDataMember { get => (string)GetValue(ArgumentDataMemberProperty); set => SetValue(ArgumentDataMemberProperty, value); }
        public static readonly DependencyProperty ValueDataMemberProperty = Dp.Of<Series, string>("ValueDataMember");
        public string ValueDataMember { get => (string)GetValue(ValueDataMemberProperty); set => SetValue(ValueDataMemberProperty, value); }
    }

    public class BarSideBySideSeries2D : Series
    {
    }

    public class SimpleDiagram2D : Diagram
    {
    }

    public class SimpleDiagram3D : Diagram
    {
    }

    public class XYDiagram3D : Diagram
    {
    }
}

namespace DevExpress.Xpf.PivotGrid
{
    public class PivotFieldListControl : Control
    {
        public static readonly DependencyProperty OwnerProperty = Dp.Of<PivotFieldListControl, object>("Owner");
        public object Owner { get => GetValue(OwnerProperty); set => SetValue(OwnerProperty, value); }
    }
}
