/*
 * Wraps a DateTimePicker whose checkbox decides whether a date exists, so that Value is null while
 * it is unchecked. Every change of value, checked state or Format ends in ApplyFormat, which shows
 * the pattern only while checked and blanks the text otherwise. The picker's ValueChanged and
 * CloseUp are re-raised with this control as sender.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Поле даты, допускающее пустое значение: флажок слева включает дату,
	/// снятый флажок означает Value == null (поле тогда пустое).
	/// </summary>
	public class NullableDatePicker : UserControl
	{
		private readonly DateTimePicker _picker;
		private string _format = "dd.MM.yyyy";
		private bool _readOnly;

		public event EventHandler ValueChanged;
		public event EventHandler CloseUp;

		public NullableDatePicker()
		{
			_picker = new DateTimePicker
			{
				Dock = DockStyle.Fill,
				ShowCheckBox = true,
				Checked = false,
				Format = DateTimePickerFormat.Custom
			};
			_picker.ValueChanged += (s, e) =>
			{
				ApplyFormat();
				if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
			};
			_picker.CloseUp += (s, e) => { if (CloseUp != null) CloseUp(this, EventArgs.Empty); };
			Controls.Add(_picker);
			Height = _picker.Height;
			ApplyFormat();
		}

		/// <summary>Дата или null, если дата не задана.</summary>
		public DateTime? Value
		{
			get { return _picker.Checked ? _picker.Value : (DateTime?)null; }
			set
			{
				if (value.HasValue)
				{
					_picker.Value = value.Value;
					_picker.Checked = true;
				}
				else
				{
					_picker.Checked = false;
				}
				ApplyFormat();
			}
		}

		/// <summary>Формат показа даты: шаблон ("dd.MM.yyyy HH:mm") или стандартный спецификатор ("G").</summary>
		public string Format
		{
			get { return _format; }
			set
			{
				// Null or empty falls back to the default, so ApplyFormat never meets an empty
				// pattern.
				_format = string.IsNullOrEmpty(value) ? "dd.MM.yyyy" : value;
				ApplyFormat();
			}
		}

		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				// Disabling also locks the checkbox, so a read-only field cannot be cleared
				// either.
				_picker.Enabled = !value;
			}
		}

		private void ApplyFormat()
		{
			string format = _format;
			// A single letter is a standard specifier and becomes the culture's first pattern for
			// it, since CustomFormat needs a full pattern.
			if (format.Length == 1)
			{
				format = CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns(format[0])[0];
			}
			// A single space, not an empty string, makes an unchecked field look blank.
			_picker.CustomFormat = _picker.Checked ? format : " ";
		}
	}
}
