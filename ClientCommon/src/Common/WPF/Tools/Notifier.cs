/*
 * Gives view models a PropertyChanged event and a way to raise it for every public instance
 * property that carries BindableAttribute.
 */
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;

namespace Velvotra.Common.WPF.Tools
{
    public class Notifier : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName = "")
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Uses object.Equals, so two nulls count as unchanged.
        /// </summary>
        internal bool IsUnchanged<T>(T oldValue, T newValue)
        {
            return Equals(oldValue, newValue);
        }
        #endregion

        public void OnPropertiesChanged()
        {
            // Properties are looked up by reflection on every call, and properties without
            // BindableAttribute get no event.
            var propertyCaches = GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Where((System.Reflection.PropertyInfo x) => x.GetCustomAttribute(typeof(BindableAttribute)) != null);
            foreach (var property in propertyCaches)
            {
                OnPropertyChanged(property.Name);
            }
        }

    }
}
