/*
 * Serves as the abstract base for items shown in a collection, holding a list of name/value
 * properties and raising change notifications. Derived classes supply AllPropertyChanged and
 * GetName, and OnChanged calls AllPropertyChanged before forwarding to Changed subscribers.
 * Selection members report not selected and ignore writes unless overridden, while focus is stored
 * in _isFocused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools
{
    public abstract class BaseObjForCollection : INotifyPropertyChanged, IHaveProperty, ISelectedObject, IFocusedObject
    {
        public List<BaseProperty> Propertes = new List<BaseProperty>();
        public bool _isFocused;

        public abstract void AllPropertyChanged();

        public abstract string GetName();

        public int ID { get; set; }

        public IEnumerable<BaseProperty> GetPropertyList()
        {
            return Propertes;
        }

        /// <summary>
        /// Calls with fewer than two arguments are ignored. Otherwise they map to Name, Value and
        /// an optional FullValue, and anything past the third is dropped; AddProperty("Size", "10")
        /// leaves FullValue empty.
        /// </summary>
        public void AddProperty(params string[] args)
        {
            if (args.Length < 2)
                return;
            Propertes.Add(new BaseProperty() { Name = args[0], Value = args[1], FullValue = args.Length > 2 ? args[2] : string.Empty });
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        public event EventHandler Changed;
        /// <summary>
        /// Handlers receive the caller's sender rather than this object.
        /// </summary>
        public virtual void OnChanged(object sender, EventArgs e)
        {
            AllPropertyChanged();
            EventHandler changed = Changed;
            if (changed != null)
            {
                changed(sender, e);
            }
        }
        #region ISelectedObject Members
        public virtual bool IsSelected
        {
            get { return false; }
            set { }
        }
        /// <summary>
        /// The base IsSelected setter discards the value, so this only has an effect when a
        /// subclass overrides IsSelected.
        /// </summary>
        public void InvertSelection()
        {
            IsSelected = !IsSelected;
        }
        public virtual void SelectAllItems(bool val)
        {

        }

        public virtual bool? SelectedState
        {
            get { return false; }
        }
        #endregion

        #region IFocusedObject Members
        public virtual bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                if (value != _isFocused)
                {
                    _isFocused = value;
                    // With no argument the name is null, which WPF bindings treat as every
                    // property having changed.
                    OnPropertyChanged();
                }
            }
        }
        #endregion

    }
}
