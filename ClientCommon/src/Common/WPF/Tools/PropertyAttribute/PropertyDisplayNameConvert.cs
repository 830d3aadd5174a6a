/*
 * Value converter that reduces the base converter's result to the DisplayName string; any result
 * that is not a DisplayNameAttribute, including null, yields null.
 */
using System;
using System.ComponentModel;
using System.Globalization;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	public sealed class PropertyDisplayNameConvert : PropertyAttributeConverter<DisplayNameAttribute> {
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var attribute = base.Convert(value, targetType, parameter, culture);
			return attribute is DisplayNameAttribute displayNameAttribute ? displayNameAttribute.DisplayName : null;
		}
	}
}
