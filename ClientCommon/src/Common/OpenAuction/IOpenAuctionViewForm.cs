/*
 * Internal contract for a view-only auction form: set it up, fill it, show it, close it.
 */
using System;

namespace Velvotra.Common.OpenAuction
{
    // Форма просмотра хода открытого аукциона
    internal interface IOpenAuctionViewForm
    {
        event EventHandler ClosedForm;

        void Init();
        void FillForm(OpenAuctionDisplay data);
        void ShowForm();
        void CloseForm();
    }
}
