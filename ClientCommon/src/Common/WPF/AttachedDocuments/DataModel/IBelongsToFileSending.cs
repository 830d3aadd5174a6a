/*
 * Adds an owner label and folder name to file-sending options.
 */
using Velvotra.Common.WPF.Tools.FileSending;

namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    public interface IBelongsToFileSending : IOptionsFileSending
    {
        string BelongsTo { get; }
        string FolderName { get; }
    }
}
