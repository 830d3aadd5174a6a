using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Adds through this class subscribe each order's change event so any order change raises a
    /// whole-object PropertyChanged.
    /// </summary>
    public class OrderCollection : ObservableCollection<Order>, IHaveFocusedObject
    {
        public virtual void OnChanged(object sender, EventArgs e)
        {
            // A null property name tells bindings that every property of the collection may have
            // changed.
            OnPropertyChanged(new PropertyChangedEventArgs(null));
        }
        /// <summary>
        /// This hides rather than overrides Add; items added through a base-typed reference are not
        /// subscribed.
        /// </summary>
        public void Add(Order order)
        {
            order.Changed += (sender, args) => { OnChanged(null, null); };
            base.Add(order);
        }

        /// <summary>
        /// True если выбран хотя-бы 1 элемент коллекции
        /// </summary>
        public bool AnyItemSelected { get { return Items.Any(order => order.IsSelected); } }
    
        public void SetSelection(bool value)
        {
            foreach(var order in Items)
            {
                order.IsSelected = value;
            }
        }

        private IFocusedObject LastFocusedObject { get; set; }

        /// <summary>
        /// Установка фокуса на элементе коллекции
        /// </summary>
        /// <param name="index">Индекс выделенного элемента</param>
        ///
        /// <returns>Индекс переданного выбранного элемента или -1 если элемент не найден(индекс за границами коллекции)</returns>
        public int SetFocus(int index)
        {
            // Реализация проверки индекса
            if (index < 0 || index >= Count)
            {
                return -1;
            }
            //  Снятие "выделения"
            if (LastFocusedObject != null)
            {
                LastFocusedObject.IsFocused = false;
            }
            //  присвоение да index'е элемента "фокуса"
            LastFocusedObject = Items[index];
            LastFocusedObject.IsFocused = true;
            return index; // Нужно для вьюшки чтобы проверить
        }

        //  Переопрелелние метода установки фокуса 
        public void SetFocus(IFocusedObject newFocusedObject)
        {
            //  Снятие фокуса
            if (LastFocusedObject != null)
            {
                LastFocusedObject.IsFocused = false;
            }
            //  присвоение фокуса
            if (newFocusedObject != null)
            {
                newFocusedObject.IsFocused = true;
            }
            //  Обновление информации о выделенном объекте
            LastFocusedObject = newFocusedObject;
        }
    }
}
