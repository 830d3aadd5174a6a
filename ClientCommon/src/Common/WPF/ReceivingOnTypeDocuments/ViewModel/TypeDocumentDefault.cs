// Written from its caller ReceivingOnTypeDocumentsFactoryWnd.
namespace Velvotra.Common.WPF.ReceivingOnTypeDocuments.ViewModel
{
    /// <summary>
    /// Тип документа для выбора в списке: идентификатор и наименование
    /// </summary>
    public class TypeDocumentDefault : ITypeDocument
    {
        public int Id { get; set; }

        public string Title { get; set; }
    }
}
