/*
 * Value converter that maps the base converter's result to the GlyphAttribute's Path, returning
 * null whenever that result is not a GlyphAttribute.
 */
using System;
using System.Globalization;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	public sealed class PropertyGlyphConvert : PropertyAttributeConverter<GlyphAttribute> {
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var attribute = base.Convert(value, targetType, parameter, culture);
			return attribute is GlyphAttribute glyphAttribute ? glyphAttribute.Path : null;
		}
	}
}
