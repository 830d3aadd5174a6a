/*
 * Common state for every method edit model: id, type and its display name, foundation and subtype
 * choices, report date and edit flag. CopySubstantiationMethod loads these from a
 * SubstantiationMethod and builds the foundation and subtype lists from the dictionaries.
 * CommitChanges writes the editable ones back, and derived models override both and call the base
 * first. CopySubstantiationSource does nothing here and is overridden by models that keep source
 * data.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Базовая модель для описания параметров обоснования метода
    /// </summary>
    public abstract class SubstantiationMethodBaseDataModel : Notifier, ISubstantiationMethodDataModel
    {
        #region ISubstantiationMethodDataModel

        public SubstantiationMethodType MethodType => this._methodType;
        protected SubstantiationMethodType _methodType;

        public int Id { get; set; }

        public string MethodTypeName { get; set; }

        public List<SubstantiationFoundation> Foundations { get; set; }

        /// <summary>
        /// Foundations is null until CopySubstantiationMethod runs, so this and
        /// VisibleSubstantiationMethodSubTypes need that call first.
        /// </summary>
        public bool VisibleFoundation => this.Foundations.Any();

        public List<SubstantiationMethodSubType> SubstantiationMethodSubTypes { get; set; }

        public bool VisibleSubstantiationMethodSubTypes => this.SubstantiationMethodSubTypes.Any();

        public int? FoundationId { get; set; }

        DateTime? _reportDate;
        public DateTime? ReportDate
        {
            get
            {
                return _reportDate;
            }
            set
            {
                if (IsUnchanged(_reportDate, value))
                    return;

                _reportDate = value;
                OnPropertyChanged("ReportDate");

                // Raised only after an actual change, carrying the new date, which may be null.
                ReportDateUpdated?.Invoke(this, new SubstantiationEventArgs { ReportDate = _reportDate });
            }
        }

        protected bool _allowEdit { get; set; }

        public bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                if (this.IsUnchanged(_allowEdit, value))
                    return;

                _allowEdit = value;
                this.OnPropertyChanged("AllowEdit");
            }
        }

        public virtual int? MethodSudTypeId { get; set; }

        public virtual void CopySubstantiationMethod(SubstantiationMethod method, SubstantiationDictionaries dictionaries)
        {
            // _methodType is set first because the name lookup and both list filters below read
            // it.
            this._methodType = method.MethodType;
            this.Id = method.Id;
            this.FoundationId = method.FoundationId;
            this.MethodTypeName = dictionaries.SubstantiationMethodTypes[this._methodType];
            this.MethodSudTypeId = method.MethodSudTypeId;
            // Goes through the property, so loading a different date also raises
            // ReportDateUpdated.
            this.ReportDate = method.ReportDate;
            // Keeps foundations of this method type that have no subtype or have the method's
            // subtype. The saved foundation is also kept even if it would not match, so the
            // current choice stays in the list.
            this.Foundations = new List<SubstantiationFoundation>(dictionaries.SubstantiationFoundations
                .Where(p => (p.MethodType == this._methodType && (p.MethodSudTypeId == null || p.MethodSudTypeId == method.MethodSudTypeId)) || p.Id == method.FoundationId));
            this.SubstantiationMethodSubTypes = new List<SubstantiationMethodSubType>(dictionaries.SubstantiationMethodSubTypes.Where(p => p.MethodType == this._methodType));
        }

        public virtual void CopySubstantiationSource(SubstantiationSource source)
        { }

        public virtual void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            // Only foundation, subtype and report date are written; Id and MethodType are not
            // copied back.
            method.FoundationId = FoundationId;
            method.MethodSudTypeId = this.MethodSudTypeId;
            method.ReportDate = this.ReportDate;
        }
        #endregion ISubstantiationMethodDataModel

        public event EventHandler<SubstantiationEventArgs> ReportDateUpdated = (a, b) => { };
        
        protected SubstantiationMethodBaseDataModel()
        { }
    }
}
