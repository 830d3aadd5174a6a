// Stands in for the DevExpress suite (DevExpress.Mvvm), not the real library: only the members the project uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Mvvm.Native
{
    public static class LinqExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        public static ReadOnlyObservableCollection<T> ToReadOnlyObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ReadOnlyObservableCollection<T>(new ObservableCollection<T>(source));
        }
    }
}

namespace DevExpress.Mvvm
{
    public enum MessageButton { OK = 0, OKCancel = 1 }
    public enum MessageIcon { Error = 16, Question = 32, Warning = 48 }
    public enum MessageResult { None = 0, OK = 1 }

    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult);
    }

    /// <summary>The short forms of IMessageBoxService.Show; each passes its values on to the service.</summary>
    public static class MessageBoxServiceExtensions
    {
        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText)
        {
            return service.Show(messageBoxText, string.Empty);
        }

        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText, string caption)
        {
            return service.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // MessageBoxImage.None casts to 0, which this stub's MessageIcon leaves unnamed, while
            // DevExpress names it None.
            return (MessageBoxResult)service.Show(messageBoxText, caption, (MessageButton)button, (MessageIcon)icon, MessageResult.None);
        }

        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption, MessageButton button, MessageIcon icon)
        {
            return service.Show(messageBoxText, caption, button, icon, MessageResult.None);
        }
    }
}
