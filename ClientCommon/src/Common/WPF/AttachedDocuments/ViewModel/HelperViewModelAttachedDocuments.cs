/*
 * Extension helpers over AccessToMethod flags, plus an exception type, derived from
 * NullReferenceException, for a missing attached-documents view model.
 */
using System;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.Signs;
using System.Windows;

namespace Velvotra.Common.WPF.AttachedDocuments.ViewModel
{
    public static class AccessToMethodHelper
    {
        public static AccessToMethod ReturnOrDefault(this AccessToMethod access, Func<bool> predicate)
        {
            // A null predicate counts as true and keeps access; only a false result falls back to
            // Default.
            if (!(predicate?.Invoke() ?? true))
                return AccessToMethod.Default;

            return access;
        }

        public static bool HasAccess(this AccessToMethod containerAccesses, AccessToMethod access)
        {
            // Every bit of access must be set: container 6 with access 2 gives true, with access 3
            // false.
            return (containerAccesses & access) == access;
        }
    }

    class VmAttachedDocumentsIsNullException : NullReferenceException
    {
        public VmAttachedDocumentsIsNullException()
        {
        }
    }
}
