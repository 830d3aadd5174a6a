/*
 * Base for view models that implement INotifyPropertyChanged. Calling OnPropertyChanged with no
 * argument from a setter reports that property's name through CallerMemberName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Основа моделей представления: уведомление об изменении свойств.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
