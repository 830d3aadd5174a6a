using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Velvotra.Common.WPF.Tools.PropertyNotification
{
    /// <summary>
    /// Основа объектов с уведомлением об изменении свойств.
    /// </summary>
    public abstract class PropertyChangedNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
