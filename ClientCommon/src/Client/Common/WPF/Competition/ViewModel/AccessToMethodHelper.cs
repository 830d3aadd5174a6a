// Written from its callers (the attached documents and ListGWS enums have their own):
// the competition register's rights for the calendar window, one flag per permission.
using System;

namespace Velvotra.Client.Common.WPF.Competition.ViewModel
{
    public static class AccessToMethodHelper
    {
        /// <summary>
        /// Право, если условие выполнено, иначе Default (как "? флаг : 1" в реестре торгов)
        /// </summary>
        public static AccessToMethod ReturnOrDefault(this AccessToMethod access, Func<bool> predicate)
        {
            if (!(predicate?.Invoke() ?? true))
                return AccessToMethod.Default;

            return access;
        }
    }
}
