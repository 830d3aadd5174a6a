// Written from its callers: edits one contact person of a customer.
using System.Windows.Forms;
using Velvotra.Messages;

namespace Velvotra.Common
{
	/// <summary>
	/// Контактное лицо заказчика. Значения переносятся только по OK.
	/// </summary>
	public class CustomerContactPersonEditForm : Form
	{
		private readonly TextBox _post = new TextBox();
		private readonly TextBox _name = new TextBox();
		private readonly TextBox _phone = new TextBox();
		private readonly TextBox _email = new TextBox();
		private readonly TextBox _comment = new TextBox();

		public CustomerContactPerson CustomerContactPerson { get; }

		public CustomerContactPersonEditForm(CustomerContactPerson person)
		{
			// The caller's object is kept and later updated in place, so the caller reads the
			// edits from the instance it passed.
			CustomerContactPerson = person;
			Text = "Контактное лицо";
			// The boxes are filled from person before the layout is built, so the form opens with
			// the current values. person must not be null.
			_post.Text = person.Post;
			_name.Text = person.Name;
			_phone.Text = person.Phone;
			_email.Text = person.EMail;
			_comment.Text = person.Comment;
			// The lambda copies the five boxes back into person. The remaining arguments go in
			// label–control pairs, label first.
			EditFormLayout.Build(this, () =>
			{
				person.Post = _post.Text;
				person.Name = _name.Text;
				person.Phone = _phone.Text;
				person.EMail = _email.Text;
				person.Comment = _comment.Text;
			},
				"Должность", _post, "Ф.И.О.", _name, "Тел.", _phone, "E-mail", _email, "Направление деятельности", _comment);
		}
	}
}
