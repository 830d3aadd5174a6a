using System.Collections.Generic;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// These are read-only lookups. Method names are keyed by SubstantiationMethodType, whose named
    /// values run from 0 to 10; the other members are plain lists of entries.
    /// </summary>
    public interface ISubstantiationDictionary
    {
        /// <summary>
        /// Список возможных обоснований
        /// </summary>
        List<SubstantiationFoundation> SubstantiationFoundations { get; }

        /// <summary>
        /// Наименования способов обоснования
        /// </summary>
        Dictionary<SubstantiationMethodType, string> SubstantiationMethodTypes { get; }

        /// <summary>
        /// Список возможных видов обоснований в категории
        /// </summary>
        List<SubstantiationMethodSubType> SubstantiationMethodSubTypes { get; }

        /// <summary>
        /// Список возможных источников определения/обоснования НМЦК
        /// </summary>
        List<SubstantiationSourceUserType> SubstantiationSourceUserTypes { get; }

        /// <summary>
        /// Список разных способов обоснования
        /// </summary>
        List<SubstantiationDiffMethodBaseVariant> DiffMethodBaseVariants { get; }
    }
}
