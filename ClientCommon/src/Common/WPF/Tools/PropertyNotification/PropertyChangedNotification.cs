/*
 * Keeps a per-property cache of values and validation flags so WPF bindings can validate through
 * IDataErrorInfo. Property getters pass their values through OnGetValid, and setters pass theirs
 * through OnSetValid, which stores the value as unvalidated and raises PropertyChanged. When WPF
 * queries the indexer, OnValidate reads the cached value (or fetches it through TypeDescriptor the
 * first time) and checks it with DataAnnotations' Validator.TryValidateProperty. It then stores
 * whether the value passed. HasValidate combines those flags, and PropertyChangedValidation runs
 * the same machinery against the attributes and values of a separate object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Velvotra.Common.WPF.Tools.PropertyNotification
{
    public abstract class PropertyChangedNotification
        : PropertyChangedNotify, IDataErrorInfo
    {
        /// <summary>
        /// Cache entry holding the last value seen for a property and whether that value passed its
        /// latest validation. The constructor always clears the flag, so any replaced entry must be
        /// validated again before HasValidate can report true.
        /// </summary>
        internal struct PropertyValidateResult
        {
            public object Value { get; set; }

            public bool IsValidate { get; set; }

            public PropertyValidateResult(object value)
            {
                Value = value;
                IsValidate = false;
            }
        }

        /// <summary>
        /// Keyed by property name and shared by every get, set and validate path; an entry appears
        /// the first time any of them touches that name.
        /// </summary>
        internal readonly Dictionary<string, PropertyValidateResult> _values = new Dictionary<string, PropertyValidateResult>();

        /// <summary>
        /// Returns true only when no remaining entry has a false flag; with no entries at all it
        /// returns true. For example, exclude {"Name"} ignores an unvalidated Name entry.
        /// </summary>
        public virtual bool HasValidate(IEnumerable<string> exclude = null)
        {
            return !_values
                .Where(x => exclude == null || !exclude.Contains(x.Key))
                .Any(x => !x.Value.IsValidate);
        }

        /// <summary>
        /// Getter path: the flag is reset only when the value differs by Object.Equals. If "a" was
        /// validated and the getter returns "a" again, the flag stays true; if it returns "b", the
        /// entry is replaced and the flag becomes false.
        /// </summary>
        protected T OnGetValid<T>(string propertyName, T value)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Invalid property name", propertyName);
            }

            if (!_values.ContainsKey(propertyName))
            {
                _values.Add(propertyName, new PropertyValidateResult(value));
            }
            else if (!Object.Equals(_values[propertyName].Value, value))
            {
                _values[propertyName] = new PropertyValidateResult(value);
            }

            return value;
        }

        /// <summary>
        /// Setter path: replaces the entry even when the value is equal, then notifies, so the
        /// binding queries the indexer and validation runs again.
        /// </summary>
        protected T OnSetValid<T>(string propertyName, T value)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Invalid property name", propertyName);
            }

            _values[propertyName] = new PropertyValidateResult(value);

            OnPropertyChanged(propertyName);

            return value;
        }

        /// <summary>
        /// The lambda body must be a plain property access such as t =&gt; t.Name; any other shape
        /// fails the casts before the name check is reached. The new value is written to target
        /// through reflection.
        /// </summary>
        protected void OnSetValid<TType, TTarget>(TType newValue, TTarget target, Expression<Func<TTarget, TType>> expression)
        {
            PropertyInfo propertyInfo = (PropertyInfo)((MemberExpression)expression.Body).Member;

            string propertyName = propertyInfo.Name;
            object oldValue = propertyInfo.GetValue(target, null);

            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Invalid property name", propertyName);
            }

            _values[propertyName] = new PropertyValidateResult(newValue);
            propertyInfo.SetValue(target, newValue, null);

            OnPropertyChanged(propertyName);
        }

        protected virtual string OnValidate(string propertyName)
        {
            return OnValidateEx(propertyName, this);
        }

        /// <summary>
        /// Validates the value returned by GetValue, which may come from the cache rather than the
        /// live property, against the attributes of source's property with this name. Only the
        /// first error message is returned, and an empty string means the value is valid.
        /// </summary>
        protected string OnValidateEx(string propertyName, object source)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Invalid property name", propertyName);
            }

            string error = String.Empty;

            object value = GetValue(propertyName);
            var results = new List<ValidationResult>(1);
            bool result = Validator.TryValidateProperty(
                value,
                new ValidationContext(source, null, null)
                {
                    MemberName = propertyName
                },
                results);

            if (!result)
            {
                error = results.First().ErrorMessage;
            }

            _values[propertyName] = new PropertyValidateResult(value) { IsValidate = result };
            return error;
        }

        /// <summary>
        /// Virtual so a derived class can read values from another object.
        /// </summary>
        protected virtual object GetValue(string propertyName)
        {
            return GetValueEx(propertyName, this);
        }

        /// <summary>
        /// On a cache miss, reads the current value by exact-case name and caches it with the flag
        /// false. A name the type does not have throws ArgumentException.
        /// </summary>
        protected object GetValueEx(string propertyName, object source)
        {
            PropertyValidateResult validate;
            if (!_values.TryGetValue(propertyName, out validate))
            {
                PropertyDescriptor descriptor = TypeDescriptor
                    .GetProperties(source.GetType())
                    .Find(propertyName, false);

                if (descriptor == null)
                {
                    throw new ArgumentException("Invalid property name", propertyName);
                }

                validate.Value = descriptor.GetValue(source);
                _values[propertyName] = validate;
            }

            return validate.Value;
        }

        /// <summary>
        /// WPF calls this for each bound property, so every query validates that property again and
        /// refreshes its flag.
        /// </summary>
        string IDataErrorInfo.this[string propertyName]
        {
            get
            {
                return OnValidate(propertyName);
            }
        }

        /// <summary>
        /// Throws NotSupportedException; errors are only available per property through the
        /// indexer.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                throw new NotSupportedException("IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead.");
            }
        }
    }

    /// <summary>
    /// Public wrappers around the protected methods; values and attributes come from Source, while
    /// the cache stays in this instance. OnValidate is hidden with new rather than overridden, so
    /// the IDataErrorInfo indexer still goes through the base virtual OnValidate, which passes this
    /// as the validation source.
    /// </summary>
    public sealed class PropertyChangedValidation : PropertyChangedNotification
    {
        private readonly object Source;

        public PropertyChangedValidation(object source)
        {
            Source = source;
        }

        public new T OnGetValid<T>(string propertyName, T value)
        {
            return base.OnGetValid<T>(propertyName, value);
        }

        public new T OnSetValid<T>(string propertyName, T value)
        {
            return base.OnSetValid<T>(propertyName, value);
        }

        public new string OnValidate(string propertyName)
        {
            return base.OnValidateEx(propertyName, Source);
        }

        protected override object GetValue(string propertyName)
        {
            return base.GetValueEx(propertyName, Source);
        }
    }
}
