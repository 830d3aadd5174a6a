/*
 * Access flags; Fully (-1) sets all 64 bits of the long.
 */
using System;

namespace Velvotra.Common.WPF.ReceivingOnTypeDocuments.ViewModel
{
    [Flags()]
    public enum AccessToMethod : long
    {
        Default = 1,
        SkipConfirm = 0x00000002,
        Fully = -1
    }
}
