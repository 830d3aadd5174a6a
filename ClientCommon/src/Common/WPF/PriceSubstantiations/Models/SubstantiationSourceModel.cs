/*
 * Editable view of a single substantiation source, either new and blank or copied from a stored
 * SubstantiationSource entity. Only AllowEdit raises property-change notification through
 * Notifier. A binding to any other property sees that value once and does not see later changes to
 * it. FilePathName always comes from the caller, never from the entity.
 */
using System;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Tools;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    public class SubstantiationSourceModel : Notifier, IHasExternalReferenceSubstantiation
    {
        private bool _allowEdit;

        public int Id { get; set; }

        public int Sort { get; set; }

        public SubstantiationSourceType SourceType { get; set; }

        public int? SourceUserTypeId { get; set; }

        public DateTime? IncomingDate { get; set; }

        public string IncomingNumber { get; set; }

        public string WebAddress { get; set; }

        public string SourceAddress { get; set; }

        public string SourceName { get; set; }

        public string BasicDocumentName { get; set; }

        public bool IsFileLoaded { get; set; }
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                // Returns early when IsUnchanged reports the same value, so PropertyChanged fires
                // only on a real change.
                if (this.IsUnchanged(_allowEdit, value))
                    return;

                _allowEdit = value;
                OnPropertyChanged(nameof(AllowEdit));
            }
        }

        public string FilePathName { get; set; }

        /// <summary>
        /// Creates a new source, leaving Id and Sort at 0, all text and date fields null, and
        /// AllowEdit false.
        /// </summary>
        public SubstantiationSourceModel(SubstantiationSourceType type, string filePathName)
        {
            SourceType = type;
            FilePathName = filePathName;
        }

        /// <summary>
        /// Copies the entity field by field, so later edits here do not touch it. AllowEdit is not
        /// copied and starts false. A null source throws on the first read.
        /// </summary>
        public SubstantiationSourceModel(SubstantiationSource source, string filePathName)
        {
            Id = source.Id;
            Sort = source.Sort;
            SourceType = source.SourceType;
            SourceUserTypeId = source.SourceUserTypeId;
            IncomingDate = source.IncomingDate;
            IncomingNumber = source.IncomingNumber;
            WebAddress = source.WebAddress;
            SourceAddress = source.SourceAddress;
            SourceName = source.SourceName;
            BasicDocumentName = source.BasicDocumentName;
            FilePathName = filePathName;
            IsFileLoaded = source.IsFileLoaded;
        }
    }
}
