namespace Velvotra.Client.Operator.WPF.CompDoc
{
    /// <summary>
    /// Действия журнала конкурсного документа (смена статуса); фильтр реестра передает серверу их имена.
    /// </summary>
    public enum DocJournalMethod
    {
        CreationDoc,
        OnVerifyDoc,
        VerificationDoc,
        OnRevisionDoc,
        OnPublicationDoc,
        CancelOnPublicationDoc,
        ReadyForETPSend,
        SendToETP,
        PublicationOnETP
    }
}
