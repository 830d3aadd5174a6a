/*
 * Lets XAML attach an adorner to an element by naming its type, and toggle whether it shows.
 * Setting the Adorner type hooks the element's Loaded event. On load, an instance is built with
 * the element as its constructor argument, given a visibility from ShowAdorner, and added to the
 * element's adorner layer. Later ShowAdorner changes flip the visibility of the first adorner
 * found on that element.
 */
using System;
using System.Windows;
using System.Windows.Documents;

namespace Velvotra.Common.WPF.Tools
{
    public class AttachedAdorner : DependencyObject
    {
        /// <summary>
        /// The type needs a constructor taking the element; an instance that is not an Adorner is
        /// discarded.
        /// </summary>
        public static readonly DependencyProperty AdornerProperty = DependencyProperty
            .RegisterAttached("Adorner", typeof(Type), typeof(AttachedAdorner),
                new FrameworkPropertyMetadata(null, PropertyChangedCallback));

        public static readonly DependencyProperty ShowAdornerProperty =
            DependencyProperty.RegisterAttached("ShowAdorner", typeof(bool), typeof(AttachedAdorner),
                new UIPropertyMetadata(false, OnShowAdornerChanged));
        /// <summary>
        /// Elements that are not FrameworkElements get no Loaded hook, so no adorner is ever
        /// created for them.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Each change of the type keeps a single Loaded handler on the element.
            if (dependencyObject is FrameworkElement element)
            {
                // Item is an element.
                // Listen for the Loaded event.
                element.Loaded -= Loaded;
                element.Loaded += Loaded;
            }
        }
        /// <summary>
        /// Loaded can fire again when the element re-enters the tree, hence the check for an
        /// existing adorner.
        /// </summary>
        private static void Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // Skip if an adorner of this type is already present.
                var existing = AdornerLayer.GetAdornerLayer(element)?.GetAdorners(element);
                // Only an exact type match counts; a null layer leaves existing null, so creation
                // proceeds.
                if (existing != null && Array.Exists(existing, a => a.GetType() == GetAdorner(element)))
                {
                    return;
                }
                // Create the adorner.
                if (Activator.CreateInstance(GetAdorner(element), new object[] { element }) is Adorner adorner)
                {
                    // Determine visibility.
                    adorner.Visibility = element.GetValue(ShowAdornerProperty) as bool? == true ? Visibility.Visible : Visibility.Hidden;
                    // Get the adorner layer and add the adorner.
                    AdornerLayer.GetAdornerLayer(element)?.Add(adorner);
                }
            }
        }
        public static void SetAdorner(DependencyObject element, Type value)
        {
            element.SetValue(AdornerProperty, value);
        }
        public static Type GetAdorner(DependencyObject element)
        {
            return (Type)element.GetValue(AdornerProperty);
        }
        private static void OnShowAdornerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (!(dependencyObject is UIElement element))
            {
                return;
            }
            // See if the item has an adorner.
            var adorners = AdornerLayer.GetAdornerLayer(element)?.GetAdorners(element);
            if (adorners is null || adorners.Length == 0)
            {
                return;
            }
            // Toggle the visibility of the adorner.
            var adorner = adorners[0];
            // Only true makes it visible; anything else hides it.
            adorner.Visibility = e.NewValue as bool? == true ? Visibility.Visible : Visibility.Hidden;
        }
        public static void SetShowAdorner(DependencyObject element, bool value)
        {
            element.SetValue(ShowAdornerProperty, value);
        }
        public static bool GetShowAdorner(DependencyObject element)
        {
            return (bool)element.GetValue(ShowAdornerProperty);
        }
    }
}
