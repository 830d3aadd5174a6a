namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Примечание к смене статуса конкурсного документа на ONCONFIRM (параметр UseNoteDocONCONFIRM).
    /// </summary>
    public class NoteStatusONCONFIRMForm : RejectDocumentForm
    {
        public NoteStatusONCONFIRMForm()
            : base("Примечание")
        {
        }
    }
}
