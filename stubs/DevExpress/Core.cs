// Stands in for the DevExpress suite (DevExpress.Xpf.Core), not the real library: only the members the project uses.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register("ShowIcon", typeof(bool), typeof(DXWindow), new PropertyMetadata(true));
        public bool ShowIcon { get { return (bool)GetValue(ShowIconProperty); } set { SetValue(ShowIconProperty, value); } }
    }

    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) { return MessageBox.Show(messageBoxText); }
        public static MessageBoxResult Show(string messageBoxText, string caption) { return MessageBox.Show(messageBoxText, caption); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) { return MessageBox.Show(messageBoxText, caption, button); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) { return MessageBox.Show(messageBoxText, caption, button, icon); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult) { return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult); }
        public static MessageBoxResult Show(Window owner, string messageBoxText) { return MessageBox.Show(owner, messageBoxText); }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption) { return MessageBox.Show(owner, messageBoxText, caption); }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button) { return MessageBox.Show(owner, messageBoxText, caption, button); }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) { return MessageBox.Show(owner, messageBoxText, caption, button, icon); }
    }

    public class DXTabControl : TabControl
    {
    }

    public class DXTabItem : TabItem
    {
    }

    public class DXBorder : Border
    {
    }

    public interface IDropTargetFactory
    {
    }

    public class EmptyDropTargetFactory : IDropTargetFactory
    {
    }

    public static class DragManager
    {
        public static readonly DependencyProperty DropTargetFactoryProperty = DependencyProperty.RegisterAttached("DropTargetFactory", typeof(IDropTargetFactory), typeof(DragManager));
        public static void SetDropTargetFactory(DependencyObject d, IDropTargetFactory value) { d.SetValue(DropTargetFactoryProperty, value); }
        public static IDropTargetFactory GetDropTargetFactory(DependencyObject d) { return (IDropTargetFactory)d.GetValue(DropTargetFactoryProperty); }
    }

    public static class ThemeManager
    {
        public static string ApplicationThemeName { get; set; }

        public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));
        public static void SetThemeName(DependencyObject d, string value) { d.SetValue(ThemeNameProperty, value); }
        public static string GetThemeName(DependencyObject d) { return (string)d.GetValue(ThemeNameProperty); }
    }

    public class SimpleButton : Button
    {
    }

    public class LoadingDecorator : Decorator
    {
        public static readonly DependencyProperty IsSplashScreenShownProperty = DependencyProperty.Register("IsSplashScreenShown", typeof(bool?), typeof(LoadingDecorator));
        public bool? IsSplashScreenShown { get { return (bool?)GetValue(IsSplashScreenShownProperty); } set { SetValue(IsSplashScreenShownProperty, value); } }
    }

    public class WaitIndicator : ContentControl
    {
        public static readonly DependencyProperty DeferedVisibilityProperty = DependencyProperty.Register("DeferedVisibility", typeof(bool), typeof(WaitIndicator));
        public bool DeferedVisibility { get { return (bool)GetValue(DeferedVisibilityProperty); } set { SetValue(DeferedVisibilityProperty, value); } }
    }

    public class RadioButtonList : ListBox
    {
    }

    /// <summary>Image of the DevExpress image library by its name; the stand-in holds the name and gives no image.</summary>
    public class DXImageExtension : MarkupExtension
    {
        public DXImageExtension() { }
        public DXImageExtension(string image) { Image = image; }
        public string Image { get; set; }
        public override object ProvideValue(IServiceProvider serviceProvider) { return null; }
    }

    public class NegationConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) { return !(value is bool && (bool)value); }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { return !(value is bool && (bool)value); }
        public override object ProvideValue(IServiceProvider serviceProvider) { return this; }
    }
}

namespace DevExpress.Xpf.Core.Serialization
{
    public class XtraShouldSerializeCollectionItemEventArgs : RoutedEventArgs
    {
    }

    public class XtraCreateCollectionItemEventArgs : RoutedEventArgs
    {
    }

    public delegate void XtraShouldSerializeCollectionItemEventHandler(object sender, XtraShouldSerializeCollectionItemEventArgs e);
    public delegate void XtraCreateCollectionItemEventHandler(object sender, XtraCreateCollectionItemEventArgs e);

    public static class DXSerializer
    {
        public static readonly RoutedEvent ShouldSerializeCollectionItemEvent = EventManager.RegisterRoutedEvent("ShouldSerializeCollectionItem", RoutingStrategy.Direct, typeof(XtraShouldSerializeCollectionItemEventHandler), typeof(DXSerializer));
        public static readonly RoutedEvent CreateCollectionItemEvent = EventManager.RegisterRoutedEvent("CreateCollectionItem", RoutingStrategy.Direct, typeof(XtraCreateCollectionItemEventHandler), typeof(DXSerializer));
    }
}

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        /// <summary>The first element of the visual tree under root (root included) that the condition accepts, or null.</summary>
        public static FrameworkElement FindElement(FrameworkElement root, Predicate<FrameworkElement> predicate)
        {
            if (root == null)
                return null;
            if (predicate(root))
                return root;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(root); i++)
            {
                var found = FindElement(System.Windows.Media.VisualTreeHelper.GetChild(root, i) as FrameworkElement, predicate);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public static class UIElementExtensions
    {
        public static void SetVisible(this UIElement element, bool visible) { element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed; }
    }
}

