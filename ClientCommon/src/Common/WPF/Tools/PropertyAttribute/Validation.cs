/*
 * Validation attributes that judge a property against a sibling property found by name on the
 * validated object: PeriodAttribute by strict DateTime order, RequiredIfAttribute by the sibling's
 * value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	public class PeriodAttribute : ValidationAttribute {
		readonly string _property;
		readonly bool _reverse;

		public PeriodAttribute(string property, bool reverse) {
			_property = property;
			_reverse = reverse;
		}

		protected override ValidationResult IsValid(object value, ValidationContext validationContext) {
			object instance = validationContext.ObjectInstance;
			System.Type type = instance.GetType();
			// The lookup is case-sensitive, and a name that matches nothing throws rather than
			// producing a validation result.
			PropertyDescriptor otherProperty = TypeDescriptor.GetProperties(type).Find(_property, false);
			if(otherProperty == null) {
				throw new ArgumentException("Invalid property name", _property);
			}
			object propertyValue = otherProperty.GetValue(instance);
			if(!_reverse) {
				// Without reverse the sibling must be strictly later: sibling 5 March with value 1
				// March passes, while equal dates or a null on either side fail.
				return propertyValue == null || value == null || !((DateTime)propertyValue > (DateTime)value)
					? new ValidationResult(ErrorMessage)
					: ValidationResult.Success;
			}
			// With reverse the sibling must be strictly earlier; values that are not DateTime make
			// the casts throw.
			return propertyValue == null || value == null || !((DateTime)propertyValue < (DateTime)value)
				? new ValidationResult(ErrorMessage)
				: ValidationResult.Success;
		}
	}

	public class RequiredIfAttribute : RequiredAttribute {
		readonly string _property;
		readonly object _value;

		public RequiredIfAttribute(string property, object value) {
			_property = property;
			_value = value;
		}

		protected override ValidationResult IsValid(object value, ValidationContext validationContext) {
			object instance = validationContext.ObjectInstance;
			Type type = instance.GetType();
			PropertyDescriptor otherProperty = TypeDescriptor.GetProperties(type).Find(_property, false);
			if(otherProperty == null) {
				throw new ArgumentException("Invalid property name", _property);
			}
			object propertyValue = otherProperty.GetValue(instance);
			// The required check runs only when the sibling differs from _value under
			// object.Equals; a match, both null included, accepts any value.
			return !Equals(propertyValue, _value) 
				? base.IsValid(value, validationContext) 
				: ValidationResult.Success;
		}
	}
}
