using System;
using JetBrains.Annotations;

namespace Velvotra.Common.Annotations
{
  /// <summary>
  /// This meta attribute defines a string property of an attribute with a given name.
  /// The property does not actually have to exist at this point.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class ValueProviderAttribute : Attribute
  {
    /// <summary>
    /// The private setter means Name never changes after construction.
    /// </summary>
    public ValueProviderAttribute([NotNull] string name)
    {
      Name = name;
    }

    [NotNull]
    public string Name { get; private set; }
  }


  /// <summary>
  /// AllowMultiple lets one method carry several contracts, each as its own attribute instance.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public sealed class ContractAnnotationAttribute : Attribute
  {
    /// <summary>
    /// Passes false, so ForceFullStates is true only when the two-argument overload is given true.
    /// </summary>
    public ContractAnnotationAttribute([NotNull] string contract)
      : this(contract, false)
    { }

    public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
    {
      Contract = contract;
      ForceFullStates = forceFullStates;
    }

    [NotNull]
    public string Contract { get; private set; }

    public bool ForceFullStates { get; private set; }
  }

  /// <summary>
  /// Describes HTML attributes values.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class HtmlElementAttributesAttribute : Attribute
  {
    /// <summary>
    /// Leaves Name unset, which is why Name here may be null while the sibling attributes mark it
    /// NotNull.
    /// </summary>
    public HtmlElementAttributesAttribute()
    {
    }

    public HtmlElementAttributesAttribute([NotNull] string name)
    {
      Name = name;
    }

    /// <summary>
    /// Null when the parameterless constructor was used; the one-argument overload always sets it.
    /// </summary>
    [CanBeNull]
    public string Name { get; private set; }
  }

  /// <summary>
  /// Describes HTML attributes values.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class HtmlAttributeValueAttribute : Attribute
  {
    public HtmlAttributeValueAttribute([NotNull] string name)
    {
      Name = name;
    }

    [NotNull]
    public string Name { get; private set; }
  }
}
