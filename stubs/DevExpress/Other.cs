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
        public RibbonPropertyChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public delegate void RibbonPropertyChangedEventHandler(object sender, RibbonPropertyChangedEventArgs e);

    [ContentProperty("Categories")]
    public class RibbonControl : Control
    {
        private readonly ObservableCollection<RibbonPageCategoryBase> categories = new ObservableCollection<RibbonPageCategoryBase>();
        public ObservableCollection<RibbonPageCategoryBase> Categories { get { return categories; } }
        public static readonly DependencyProperty SelectedPageProperty = DependencyProperty.Register("SelectedPage", typeof(RibbonPage), typeof(RibbonControl),
            new PropertyMetadata(null, (d, e) => ((RibbonControl)d).SelectedPageChanged?.Invoke(d, new RibbonPropertyChangedEventArgs(e.OldValue, e.NewValue))));
        public RibbonPage SelectedPage { get { return (RibbonPage)GetValue(SelectedPageProperty); } set { SetValue(SelectedPageProperty, value); } }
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
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(RibbonPage));
        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
    }

    [ContentProperty("ItemLinks")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(RibbonPageGroup));
        public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(RibbonPageGroup), new PropertyMetadata(true));
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
    }
}

namespace DevExpress.Xpf.LayoutControl
{
    public class LayoutGroup : StackPanel
    {
    }

    public class LayoutControl : LayoutGroup
    {
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(LayoutControl));
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public static readonly DependencyProperty AllowHorizontalSizingProperty = DependencyProperty.RegisterAttached("AllowHorizontalSizing", typeof(bool), typeof(LayoutControl));
        public static void SetAllowHorizontalSizing(DependencyObject d, bool value) { d.SetValue(AllowHorizontalSizingProperty, value); }
        public static bool GetAllowHorizontalSizing(DependencyObject d) { return (bool)d.GetValue(AllowHorizontalSizingProperty); }
        public static readonly DependencyProperty AllowVerticalSizingProperty = DependencyProperty.RegisterAttached("AllowVerticalSizing", typeof(bool), typeof(LayoutControl));
        public static void SetAllowVerticalSizing(DependencyObject d, bool value) { d.SetValue(AllowVerticalSizingProperty, value); }
        public static bool GetAllowVerticalSizing(DependencyObject d) { return (bool)d.GetValue(AllowVerticalSizingProperty); }
    }

    public class LayoutItem : ContentControl
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(object), typeof(LayoutItem));
        public object Label { get { return GetValue(LabelProperty); } set { SetValue(LabelProperty, value); } }
    }
}

namespace DevExpress.Xpf.Charts
{
    [ContentProperty("Diagram")]
    public class ChartControl : Control
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(object), typeof(ChartControl));
        public object DataSource { get { return GetValue(DataSourceProperty); } set { SetValue(DataSourceProperty, value); } }
        public static readonly DependencyProperty DiagramProperty = DependencyProperty.Register("Diagram", typeof(Diagram), typeof(ChartControl));
        public Diagram Diagram { get { return (Diagram)GetValue(DiagramProperty); } set { SetValue(DiagramProperty, value); } }
    }

    public abstract class Diagram : FrameworkContentElement
    {
    }

    public class XYDiagram2D : Diagram
    {
        public static readonly DependencyProperty SeriesDataMemberProperty = DependencyProperty.Register("SeriesDataMember", typeof(string), typeof(XYDiagram2D));
        public string SeriesDataMember { get { return (string)GetValue(SeriesDataMemberProperty); } set { SetValue(SeriesDataMemberProperty, value); } }
        public static readonly DependencyProperty SeriesTemplateProperty = DependencyProperty.Register("SeriesTemplate", typeof(Series), typeof(XYDiagram2D));
        public Series SeriesTemplate { get { return (Series)GetValue(SeriesTemplateProperty); } set { SetValue(SeriesTemplateProperty, value); } }
    }

    public abstract class Series : FrameworkContentElement
    {
        public static readonly DependencyProperty ArgumentDataMemberProperty = DependencyProperty.Register("ArgumentDataMember", typeof(string), typeof(Series));
        public string ArgumentDataMember { get { return (string)GetValue(ArgumentDataMemberProperty); } set { SetValue(ArgumentDataMemberProperty, value); } }
        public static readonly DependencyProperty ValueDataMemberProperty = DependencyProperty.Register("ValueDataMember", typeof(string), typeof(Series));
        public string ValueDataMember { get { return (string)GetValue(ValueDataMemberProperty); } set { SetValue(ValueDataMemberProperty, value); } }
    }

    public class BarSideBySideSeries2D : Series
    {
    }
}

namespace DevExpress.Xpf.PivotGrid
{
    public class PivotFieldListControl : Control
    {
        public static readonly DependencyProperty OwnerProperty = DependencyProperty.Register("Owner", typeof(object), typeof(PivotFieldListControl));
        public object Owner { get { return GetValue(OwnerProperty); } set { SetValue(OwnerProperty, value); } }
    }
}
