using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	/// <summary>
	/// Gives the attribute of type TAttribute on the property of the bound object named by the converter
	/// parameter, or null when the object, the property or the attribute is missing.
	/// </summary>
	public abstract class PropertyAttributeConverter<TAttribute> : IValueConverter where TAttribute : Attribute {
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var name = parameter as string;
			if(value == null || string.IsNullOrEmpty(name)) {
				return null;
			}
			var property = TypeDescriptor.GetProperties(value).Find(name, false);
			return property?.Attributes.OfType<TAttribute>().FirstOrDefault();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			return Binding.DoNothing;
		}
	}
}
