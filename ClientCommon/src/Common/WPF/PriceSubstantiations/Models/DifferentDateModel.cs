/*
 * Edits a price-substantiation method that compares against a different date, keeping its per-type
 * difference bases and one external source reference. CopySubstantiationMethod must run first: it
 * creates DiffMethodBases, and CommitChanges iterates that list, so committing before copying hits
 * a null list. CopySubstantiationSource fills the reference fields from a source entity.
 * CommitChanges writes the bases back onto the method and the reference fields onto the method's
 * first source of type Different.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    public class DifferentDateModel : SubstantiationMethodBaseDataModel, IHasExternalReferenceSubstantiation
    {
        public List<SubstantiationDiffMethodModel> DiffMethodBases { get; private set; }

        /// <summary>
        /// True only when the list exists and has at least one entry, so it stays false before
        /// CopySubstantiationMethod runs.
        /// </summary>
        public bool VisibleDiffMethodBases
        {
            get
            {
                return DiffMethodBases?.Any() == true;
            }
        }

        public string SourceAddress { get; set; }

        public string WebAddress { get; set; }

        public string SourceName { get; set; }

        public string FilePathName { get; set; }

        public bool IsFileLoaded { get; set; }

        public override void CopySubstantiationMethod(SubstantiationMethod method, SubstantiationDictionaries dictionaries)
        {
            base.CopySubstantiationMethod(method, dictionaries);

            // New entries are appended to an existing list rather than replacing it.
            DiffMethodBases = DiffMethodBases ?? new List<SubstantiationDiffMethodModel>();
            foreach (var model in method.DiffMethodBases)
            {
                DiffMethodBases.Add(new SubstantiationDiffMethodModel(model, dictionaries));
            }
            // Adds an empty entry for every method type that has variants in the dictionaries but
            // no entry yet. For example, with types A, B and C, variants only for A and B, and a
            // stored base for A, only B is added.
            foreach (var methodType in dictionaries.SubstantiationMethodTypes.Keys)
            {
                if (dictionaries.DiffMethodBaseVariants.Any(p => p.MethodType == methodType) && DiffMethodBases.All(p => p.MethodType != methodType))
                {
                    DiffMethodBases.Add(new SubstantiationDiffMethodModel(methodType, dictionaries));
                }
            }
        }

        public override void CopySubstantiationSource(SubstantiationSource basicSource)
        {
            // A null source clears all three strings and sets IsFileLoaded to false; FilePathName
            // is left untouched.
            SourceAddress = basicSource?.SourceAddress;
            WebAddress = basicSource?.WebAddress;
            SourceName = basicSource?.SourceName;
            IsFileLoaded = basicSource?.IsFileLoaded ?? false;
        }

        public override void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            base.CommitChanges(method, priceSubstantiation);

            // Each entry is written back, including the empty ones added for types that had no
            // stored base.
            foreach (var diffMethodBase in DiffMethodBases)
            {
                method.AddDiffMethodBases(diffMethodBase.MethodType, diffMethodBase.DiffMethodBaseId);
            }

            // Only the first matching source is updated, and if none exists the reference fields
            // are dropped. IsFileLoaded is not written back.
            var source = priceSubstantiation.GetSources(method.Id, SubstantiationSourceType.Different)?.FirstOrDefault();
            if (source != null)
            {
                source.SourceAddress = SourceAddress;
                source.WebAddress = WebAddress;
                source.SourceName = SourceName;
            }
        }
    }
}
