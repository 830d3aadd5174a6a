/*
 * Event arguments carrying a list of integer codes; the list passed in is stored as given, not
 * copied.
 */
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    public class DocumentsSelectedEventArgs : EventArgs
    {
        public DocumentsSelectedEventArgs(List<int> compCodes)
        {
            this.CompCodes = compCodes;
        }

        public List<int> CompCodes { get; set; }
    }
}
