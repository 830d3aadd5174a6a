/*
 * Describes one method type for choosing a differentiation base: the type, its display name from
 * the dictionaries, the chosen DiffMethodBaseId and the variants offered for it. One constructor
 * starts from a saved cross link and keeps its chosen id; the other starts from a bare method
 * type.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages.Entities;
    using System.Collections.Generic;
    using System.Linq;

    public class SubstantiationDiffMethodModel: Notifier
    {
        public SubstantiationMethodType MethodType { get; }

        public string MethodTypeName { get; }

        public int? DiffMethodBaseId { get; set; }

        public List<SubstantiationDiffMethodBaseVariant> DiffMethodBaseVariants { get; } = new List<SubstantiationDiffMethodBaseVariant>();

        public SubstantiationDiffMethodModel(SubstantiationDiffMethodCrossLink methodBase, SubstantiationDictionaries dictionaries)
        {
            MethodType = methodBase.MethodType;
            MethodTypeName = dictionaries.SubstantiationMethodTypes[methodBase.MethodType];
            DiffMethodBaseId = methodBase.DiffMethodBaseId;
            // Variants of this method type are offered. The currently chosen variant is also kept
            // even if it belongs to another type, so a saved choice stays selectable.
            DiffMethodBaseVariants.AddRange(dictionaries.DiffMethodBaseVariants
                .Where(p => p.MethodType == MethodType || p.Id == DiffMethodBaseId));
        }

        public SubstantiationDiffMethodModel(SubstantiationMethodType methodType, SubstantiationDictionaries dictionaries)
        {
            MethodType = methodType;
            MethodTypeName = dictionaries.SubstantiationMethodTypes[methodType];
            DiffMethodBaseVariants.AddRange(dictionaries.DiffMethodBaseVariants
                .Where(p => p.MethodType == MethodType || p.Id == DiffMethodBaseId));
        }
    }
}
