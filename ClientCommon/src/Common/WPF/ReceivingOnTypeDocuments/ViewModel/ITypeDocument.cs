/*
 * Document type item exposing a read-only id and title.
 */
namespace Velvotra.Common.WPF.ReceivingOnTypeDocuments.ViewModel
{
    public interface ITypeDocument
    {
        int Id { get; }

        string Title { get; }
    }
}
