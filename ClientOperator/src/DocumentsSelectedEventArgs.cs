/*
 * Event data holding the selected documents as one string, which handlers can also overwrite.
 */
using System;

namespace Velvotra.Client.Operator
{
    public class DocumentsSelectedEventArgs : EventArgs
    {
        public DocumentsSelectedEventArgs(string documents)
        {
            Documents = documents;
        }

        public string Documents { get; set; }
    }
}
