// Written from its callers: NewCustomerDetailForm's handle on the
// account card Wnd_CustomerAccountEdit, which edits the account in place and restores it on Cancel.
using Velvotra.Common.WPF.Customer;
using Velvotra.Messages;

namespace Velvotra.Common
{
	/// <summary>
	/// Банковский счет заказчика: окно Wnd_CustomerAccountEdit.
	/// </summary>
	public class CustomerAccountEditForm : WindowDialogAdapter
	{
		public CustomerAccount CustomerAccount { get; }

		public CustomerAccountEditForm(CustomerAccount account)
			: base(new Wnd_CustomerAccountEdit(account) { ReadOnly = false })
		{
			CustomerAccount = account;
		}
	}
}
