using System;

namespace Velvotra.Common.WPF.Tools.ViewModels {
  /// <summary>
  /// Marks a member as data; the parameterless form counts it as data by default.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class ObjDataProperty : Attribute {
    public bool IsDataProperty { get; }

    /// <summary>
    /// Указывает, входит ли данное свойство в IsDataProperty
    /// </summary>
    public ObjDataProperty(bool isDataProperty) {
      IsDataProperty = isDataProperty;
    }

    public ObjDataProperty() {
      IsDataProperty = true;
    }
  }
}
