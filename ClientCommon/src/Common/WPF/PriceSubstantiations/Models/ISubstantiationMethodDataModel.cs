/*
 * Model of one substantiation method: CopySubstantiationMethod and CopySubstantiationSource fill
 * it from a method with dictionaries or from a source, settable members hold foundations, report
 * date and edit rights, and CommitChanges takes a method and its PriceSubstantiation to update.
 * ReportDateUpdated carries SubstantiationEventArgs.
 */
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    public interface ISubstantiationMethodDataModel
    {
        List<SubstantiationFoundation> Foundations { get; set; }
        string MethodTypeName { get; set; }
        int? FoundationId { get; set; }
        DateTime? ReportDate { get; set; }
        bool AllowEdit { get; set; }
        int? MethodSudTypeId { get; set; }

        bool VisibleFoundation { get; }

        SubstantiationMethodType MethodType { get; }

        event EventHandler<SubstantiationEventArgs> ReportDateUpdated;

        void CopySubstantiationMethod(SubstantiationMethod method, SubstantiationDictionaries dictionaries);
        void CopySubstantiationSource(SubstantiationSource source);

        void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation);
    }
}
