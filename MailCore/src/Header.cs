/*
 * Holds a header value with named options. ToString writes the value followed by '; key="option"'
 * for each option, for example text/plain; charset="utf-8", in the Hashtable's enumeration order.
 */
using System.Collections;

namespace Velvotra.MailCore
{
	public class Header
	{
		private string _value;
		private IDictionary _options;

		public IDictionary Options{
			get{
				return _options;
			}
		}

		public string Value{
			get{
				return _value;
			}
			set{
				_value = value;
			}
		}

		public Header(string value)
		{
			_value = value;
			_options= new Hashtable();
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(_value);
			foreach(string key in _options.Keys)
			{
				sb.AppendFormat("; {0}=\"{1}\"",key,_options[key]);
			}
			return sb.ToString();
		}
	}
}
