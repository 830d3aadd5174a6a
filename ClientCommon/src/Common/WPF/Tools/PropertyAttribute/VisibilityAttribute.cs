using System;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	/// <summary>
	/// Видимость свойства в представлении (по умолчанию свойства видимы).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class VisibilityAttribute : Attribute {
		public VisibilityAttribute(System.Windows.Visibility visibility) {
			Visibility = visibility;
		}

		public System.Windows.Visibility Visibility { get; }
	}
}
