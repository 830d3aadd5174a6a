/*
 * Value converter that turns the base converter's result into the Description text, or null when
 * that result is not a DescriptionAttribute.
 */
using System;
using System.ComponentModel;
using System.Globalization;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	public sealed class PropertyDescriptionConvert : PropertyAttributeConverter<DescriptionAttribute> {
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var attribute = base.Convert(value, targetType, parameter, culture);
			return attribute is DescriptionAttribute attrib ? attrib.Description : null;
		}
	}
}
