/*
 * Converter yielding the Visibility stored in the VisibilityAttribute that the base converter
 * returns.
 */
using System;
using System.Globalization;
using System.Windows;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	public sealed class PropertyVisibilityConvert : PropertyAttributeConverter<VisibilityAttribute> {
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var attribute = base.Convert(value, targetType, parameter, culture);
			// Any other result, null included, gives Visible, so an element stays shown without
			// the attribute.
			return attribute is VisibilityAttribute visibility ? visibility.Visibility : Visibility.Visible;
		}
	}
}
