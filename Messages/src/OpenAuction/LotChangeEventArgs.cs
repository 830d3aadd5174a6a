// Written from its callers: the open auction view's lot change (IOpenAuctionFormAbs.LotChange, OpenAuctionPresenter).
using System;

namespace Velvotra.Messages.OpenAuction
{
    /// <summary>
    /// Смена лота на форме открытого аукциона: Id лота и отмечен ли он.
    /// </summary>
    public class LotChangeEventArgs : EventArgs
    {
        public LotChangeEventArgs(int id, bool selected)
        {
            Id = id;
            Selected = selected;
        }

        public int Id { get; private set; }

        public bool Selected { get; private set; }
    }
}
