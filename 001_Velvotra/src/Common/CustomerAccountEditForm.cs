// Written from its callers (declared nowhere in the first commit): edits one bank account of a customer.
using System.Windows.Forms;
using Velvotra.Messages;

namespace Velvotra.Common
{
	/// <summary>
	/// Банковский счет заказчика. Значения переносятся в счет только по OK.
	/// </summary>
	public class CustomerAccountEditForm : Form
	{
		private readonly TextBox _bankName = new TextBox();
		private readonly TextBox _bik = new TextBox();
		private readonly TextBox _paymentAccount = new TextBox();
		private readonly TextBox _corrAccount = new TextBox();
		private readonly TextBox _personalAccount = new TextBox();
		private readonly TextBox _bankAddress = new TextBox();
		private readonly CheckBox _actual = new CheckBox { Text = "Действующий" };
		private readonly CheckBox _isDefault = new CheckBox { Text = "По умолчанию" };

		public CustomerAccount CustomerAccount { get; }

		public CustomerAccountEditForm(CustomerAccount account)
		{
			CustomerAccount = account;
			Text = "Банковский счет";
			_bankName.Text = account.BankName;
			_bik.Text = account.BIK;
			_paymentAccount.Text = account.PaymentAccount;
			_corrAccount.Text = account.CorrAccount;
			_personalAccount.Text = account.PersonalAccount;
			_bankAddress.Text = account.BankAddress;
			_actual.Checked = account.Actual;
			_isDefault.Checked = account.IsDefault;
			EditFormLayout.Build(this, () =>
			{
				account.BankName = _bankName.Text;
				account.BIK = _bik.Text;
				account.PaymentAccount = _paymentAccount.Text;
				account.CorrAccount = _corrAccount.Text;
				account.PersonalAccount = _personalAccount.Text;
				account.BankAddress = _bankAddress.Text;
				account.Actual = _actual.Checked;
				account.IsDefault = _isDefault.Checked;
			},
				"Банк", _bankName, "БИК", _bik, "Расчетный счет", _paymentAccount, "Корр. счет", _corrAccount,
				"Лицевой счет", _personalAccount, "Адрес банка", _bankAddress, "", _actual, "", _isDefault);
		}
	}
}
