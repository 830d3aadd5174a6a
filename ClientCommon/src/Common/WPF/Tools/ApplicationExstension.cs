/*
 * Finds the application's current window: the one reporting IsActive, or failing that the one
 * reporting IsFocused.
 */
using System.Linq;
using System.Windows;

namespace Velvotra.Common.WPF.Tools
{
    public static class ApplicationExstension
    {
        /// <summary>
        /// SingleOrDefault throws when more than one window matches.
        /// </summary>
        public static Window ActiveWindow => Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
        public static Window FocusedWindow => Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsFocused);
        public static Window CurrentWindow => ActiveWindow ?? FocusedWindow;

    }
}
