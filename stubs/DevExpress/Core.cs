// Stands in for the DevExpress suite (DevExpress.Xpf.Core), not the real library: only the members the project uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]

namespace DevExpress
{
    /// <summary>Registers the stand-in's dependency properties.</summary>
    internal static class Dp
    {
        public static DependencyProperty Of<TOwner, T>(string name) { return DependencyProperty.Register(name, typeof(T), typeof(TOwner)); }
        public static DependencyProperty Of<TOwner, T>(string name, T defaultValue) { return DependencyProperty.Register(name, typeof(T), typeof(TOwner), new PropertyMetadata(defaultValue)); }
    }
}

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// This is a plain WPF window that adds only ShowIcon, and nothing reads that value. It has
    /// none of the themed window chrome of the DevExpress window.
    /// </summary>
    public class DXWindow : Window
    {
        public static readonly DependencyProperty ShowIconProperty = Dp.Of<DXWindow, bool>("ShowIcon", true);
        public bool ShowIcon { get => (bool)GetValue(ShowIconProperty); set => SetValue(ShowIconProperty, value); }
    }

    public static class DXMessageBox
    {
        /// <summary>
        /// Each overload passes its arguments unchanged to the WPF MessageBox, so the standard
        /// system box appears rather than the DevExpress-themed one.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText) { return MessageBox.Show(messageBoxText); }
        public static MessageBoxResult Show(string messageBoxText, string caption) { return MessageBox.Show(messageBoxText, caption); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) { return MessageBox.Show(messageBoxText, caption, button); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) { return MessageBox.Show(messageBoxText, caption, button, icon); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult) { return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult); }
        public static MessageBoxResult Show(Window owner, string messageBoxText) { return MessageBox.Show(owner, messageBoxText); }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption) { return MessageBox.Show(owner, messageBoxText, caption); }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button) { return MessageBox.Show(owner, messageBoxText, caption, button); }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) { return MessageBox.Show(owner, messageBoxText, caption, button, icon); }
        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) { return MessageBox.Show(Window.GetWindow(owner), messageBoxText, caption, button, icon); }
        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText) { return MessageBox.Show(Window.GetWindow(owner), messageBoxText); }
        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption) { return MessageBox.Show(Window.GetWindow(owner), messageBoxText, caption); }
        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button) { return MessageBox.Show(Window.GetWindow(owner), messageBoxText, caption, button); }
        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult) { return MessageBox.Show(Window.GetWindow(owner), messageBoxText, caption, button, icon, defaultResult); }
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
    }

    public static class ThemeManager
    {
        /// <summary>
        /// The theme name is only stored here, and setting it changes no styles. The DevExpress
        /// theme manager applies the named theme to the application or element.
        /// </summary>
        public static string ApplicationThemeName { get; set; }

        public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));
        public static void SetThemeName(DependencyObject d, string value) { d.SetValue(ThemeNameProperty, value); }
    }

    public class SimpleButton : Button
    {
    }

    public class LoadingDecorator : Decorator
    {
        public static readonly DependencyProperty IsSplashScreenShownProperty = Dp.Of<LoadingDecorator, bool?>("IsSplashScreenShown");
        public bool? IsSplashScreenShown { get => (bool?)GetValue(IsSplashScreenShownProperty); set => SetValue(IsSplashScreenShownProperty, value); }
    }

    public class WaitIndicator : ContentControl
    {
        public bool DeferedVisibility { get; set; }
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
        public object Item { get; set; }
        public bool ShouldSerialize { get; set; } = true;
    }

    public class XtraCreateCollectionItemEventArgs : RoutedEventArgs
    {
        public string CollectionName { get; set; }
        public object CollectionItem { get; set; }
    }

    public delegate void XtraShouldSerializeCollectionItemEventHandler(object sender, XtraShouldSerializeCollectionItemEventArgs e);
    public delegate void XtraCreateCollectionItemEventHandler(object sender, XtraCreateCollectionItemEventArgs e);

    public static class DXSerializer
    {
        /// <summary>
        /// These events are only registered here; nothing in the stub raises them, because no
        /// layout is saved or restored. DevExpress raises them while writing and reading a layout.
        /// </summary>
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

    public static class VisualTreeExtensions
    {
        /// <summary>The elements of the visual tree under element, depth first (element itself first if asked).</summary>
        public static IEnumerable<DependencyObject> VisualChildren(this DependencyObject element, bool includeSelf)
        {
            if (includeSelf)
                yield return element;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
                foreach (var child in System.Windows.Media.VisualTreeHelper.GetChild(element, i).VisualChildren(true))
                    yield return child;
        }

        /// <summary>The first element under element (itself included) whose Name is name, or null.</summary>
        public static FrameworkElement GetElementByName(this DependencyObject element, string name)
        {
            return element.VisualChildren(true).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name);
        }
    }

    public static class UIElementExtensions
    {
        public static void SetVisible(this UIElement element, bool visible) { element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed; }
    }
}

