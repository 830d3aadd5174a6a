/*
 * Two-way link between form controls and the properties of any object, looked up by name through
 * reflection. LoadData copies property values into the controls and GetData reads them back,
 * converting them with ToPropertyType. Each control kind is handled its own way, and any other
 * control goes through its Text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Связывает элементы формы со свойствами объекта: LoadData показывает значения свойств,
	/// GetData записывает введённое обратно в объект.
	/// </summary>
	public class DataBinder : Component, ISupportInitialize
	{
		private readonly Dictionary<Control, string> _binds = new Dictionary<Control, string>();

		/// <summary>Связывает элемент со свойством объекта</summary>
		public void SetBind(Control control, string propertyName)
		{
			// Binding a control again replaces its property name.
			_binds[control] = propertyName;
		}

		public void LoadData(object data)
		{
			foreach (KeyValuePair<Control, string> bind in _binds)
			{
				// The property is looked up on the runtime type each time; missing or unreadable
				// properties are skipped.
				PropertyInfo property = data.GetType().GetProperty(bind.Value);
				if (property == null || !property.CanRead)
					continue;
				object value = property.GetValue(data, null);
				Control control = bind.Key;
				if (control is NullableDatePicker)
					((NullableDatePicker)control).Value = value as DateTime?;
				else if (control is CheckBox)
					((CheckBox)control).Checked = value is bool && (bool)value;
				else if (control is ComboBox && !string.IsNullOrEmpty(((ComboBox)control).ValueMember))
					((ComboBox)control).SelectedValue = value ?? DBNull.Value;
				else
					control.Text = value == null ? string.Empty : Convert.ToString(value);
			}
		}

		public void GetData(object data)
		{
			foreach (KeyValuePair<Control, string> bind in _binds)
			{
				PropertyInfo property = data.GetType().GetProperty(bind.Value);
				if (property == null || !property.CanWrite)
					continue;
				Control control = bind.Key;
				object value;
				if (control is NullableDatePicker)
					value = ((NullableDatePicker)control).Value;
				else if (control is CheckBox)
					value = ((CheckBox)control).Checked;
				else if (control is ComboBox && !string.IsNullOrEmpty(((ComboBox)control).ValueMember))
					value = ((ComboBox)control).SelectedValue;
				else
					value = control.Text;
				property.SetValue(data, ToPropertyType(value, property.PropertyType), null);
			}
		}

		/// <summary>Пустое значение даёт null (или значение по умолчанию), иначе приводится к типу свойства</summary>
		private static object ToPropertyType(object value, Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			// An empty string counts as no value except for a string property. Example: "" gives 0
			// for int and null for int?.
			if (value == null || value is DBNull || (value is string && ((string)value).Length == 0 && target != typeof(string)))
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			if (target.IsInstanceOfType(value))
				return value;
			if (target.IsEnum)
				return value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, value);
			// "12" becomes 12 for an int property; text that cannot be converted throws.
			return Convert.ChangeType(value, target);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}
