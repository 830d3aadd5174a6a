/*
 * A control that cannot save or reload: Commit, CommitEx, Refresh and RefreshEx each throw
 * DocumentsControlNotImplementedException. The parameterless constructor builds it over a new
 * AttachedDocumentsEntity created with null. Neither constructor sets Contract, so Contract stays
 * null.
 */
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    class DocumentsControlEmpty : AttachedDocumentsControl
    {
        public DocumentsControlEmpty()
            : base(new AttachedDocumentsEntity(null))
        {

        }

        public DocumentsControlEmpty(AttachedDocumentsEntity entity)
            : base(entity)
        {

        }

        public override bool Commit(List<ErrorMessage> resultMessages)
        {
            throw new DocumentsControlNotImplementedException();
        }

        protected override bool CommitEx(ref Action<bool> doWordMainThread)
        {
            throw new DocumentsControlNotImplementedException();
        }

        public override bool Refresh(List<AttachedDocument> resultDocuments)
        {
            throw new DocumentsControlNotImplementedException();
        }

        protected override bool RefreshEx(ref Action<bool> doWordMainThread)
        {
            throw new DocumentsControlNotImplementedException();
        }
    }
}
