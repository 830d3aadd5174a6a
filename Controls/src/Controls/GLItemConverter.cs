using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Globalization;

namespace Velvotra.Controls
{
	/// <summary>
	/// A type converter to convert an GLItem to an object.
	/// </summary>
	public class GLItemConverter : TypeConverter
	{
		/// <summary>
		/// Can we convert the instance to another type?
		/// </summary>
		/// <param name="context">Type descriptor context </param>
		/// <param name="destinationType">Desired destination type</param>
		/// <returns>True if we can convert to the desired type, false otherwise</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// We support conversion to an instance descriptor
			if (destinationType == typeof(InstanceDescriptor))
			{
				// Returning true tells the designer it may ask ConvertTo for an
				// InstanceDescriptor, which is how it writes code that recreates the item.
				return true;
			}

			// We don't support anything else
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// This code converts the item to an instance of InstanceDescriptor.  Because the
		/// designer supports this conversion (among others) it will take the instance descriptor
		/// returned from us and use it for serializing the item.
		/// </summary>
		/// <param name="context">Type descriptor context </param>
		/// <param name="culture">Culture information</param>
		/// <param name="value">Value to convert</param>
		/// <param name="destinationType"></param>
		/// <returns>An instance descriptor for the item</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Convert to an instance descriptor?
			if (destinationType == typeof(InstanceDescriptor) && value is GLItem)
			{
				GLItem ClassObj = (GLItem)value;
				// See if there is a well-known constructor for this item.
				// What WE think a well-known constructor is: the parameterless constructor
				System.Reflection.ConstructorInfo ci = typeof(GLItem).GetConstructor(new Type[] { });

				// GetConstructor returns null when GLItem has no public parameterless constructor,
				// and the base converter then handles the value. The descriptor is marked
				// incomplete, so the serializer also writes the item's property values after
				// constructing it.
				if (ci != null)
				{
					// We found a well-known constructor, so construct an instance descriptor
					return new InstanceDescriptor(ci, null, false);
				}
			}

			// Let the base class handle it for us
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
