using System;

// ReSharper disable once CheckNamespace

namespace Velvotra.Common.WPF.Tools.PropertyAttribute {
	/// <summary>
	/// Путь к значку свойства в представлении.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class GlyphAttribute : Attribute {
		public GlyphAttribute(string path) {
			Path = path;
		}

		public string Path { get; }
	}
}
