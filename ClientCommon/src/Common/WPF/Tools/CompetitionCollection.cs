using System;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Core;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Items added or inserted here are linked back to this collection and their changes raise a
    /// whole-object PropertyChanged.
    /// </summary>
    public class CompetitionCollection : ObservableCollection<Competition>, IHaveFocusedObject
    {
        public virtual void OnChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(null));
        }
        public void Add(Competition competition)
        {
            competition.Colection = this;
            competition.Changed += (sender, args) => { OnChanged(null, null); };
            base.Add(competition);
        }
        /// <summary>
        /// An index at or past the end appends instead of throwing.
        /// </summary>
        public void Insert(int index, Competition competition)
        {
            competition.Colection = this;
            // Each call adds another handler, so an item inserted again keeps firing extra
            // notifications.
            competition.Changed += (sender, args) => { OnChanged(null, null); };
            if (index >= Count)
            {
                base.Add(competition);
            }
            else
            {
                base.Insert(index, competition);
            }
        }
    
        public void SetSelection(bool value)
        {
            foreach (var comp in Items)
            {
                comp.IsSelected = value;
            }
        }

        /// <summary>
        /// Удаление торгов из колекции
        /// </summary>
        /// <param name="comp"></param>
        public void RemoveCollection(Competition comp)
        {
            Remove(comp);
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

        /// <summary>
        /// Removing and reinserting at the same index makes bound views refresh the item. The item
        /// must be in the collection: IndexOf returns -1 otherwise, and inserting at -1 throws.
        /// </summary>
        public void Update(Competition competition)
        {
            var index = IndexOf(competition);            
            Remove(competition);
            Insert(index, competition);
        }
    }
}
