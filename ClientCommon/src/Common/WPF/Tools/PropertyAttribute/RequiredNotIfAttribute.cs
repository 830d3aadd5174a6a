using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	/// <summary>
	/// Required only while the named property equals the given value (the reverse of RequiredIf).
	/// </summary>
	public class RequiredNotIfAttribute : RequiredAttribute {
		readonly string _property;
		readonly object _value;

		public RequiredNotIfAttribute(string property, object value) {
			_property = property;
			_value = value;
		}

		protected override ValidationResult IsValid(object value, ValidationContext validationContext) {
			object instance = validationContext.ObjectInstance;
			PropertyDescriptor otherProperty = TypeDescriptor.GetProperties(instance.GetType()).Find(_property, false);
			if(otherProperty == null) {
				throw new ArgumentException("Invalid property name", _property);
			}
			return Equals(otherProperty.GetValue(instance), _value)
				? base.IsValid(value, validationContext)
				: ValidationResult.Success;
		}
	}
}
