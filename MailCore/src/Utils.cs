using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Velvotra.MailCore
{
	/// <summary>
	/// Кодирование заголовков и тела письма (RFC 2047, base64, UTF-7) и разбор адресов
	/// </summary>
	public class Utils
	{
		private static Regex _encodedWord = new Regex(@"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", RegexOptions.Compiled);

		/// <summary>
		/// Тело письма в UTF-8 и base64, строки по 76 символов
		/// </summary>
		public static string Encode(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text), Base64FormattingOptions.InsertLineBreaks);
		}

		public static string DecodeBody(string text)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(text.Trim()));
		}

		public static string DecodeUTF7(string text)
		{
			return Encoding.UTF7.GetString(Encoding.ASCII.GetBytes(text));
		}

		/// <summary>
		/// Строка заголовка целиком в виде "=?UTF-8?B?...?=", чтобы в ней не осталось ';' и не-ASCII символов
		/// </summary>
		public static string EncodeLine(string text)
		{
			if (text.Length == 0)
				return text;
			return string.Format("=?UTF-8?B?{0}?=", Convert.ToBase64String(Encoding.UTF8.GetBytes(text)));
		}

		/// <summary>
		/// Раскодирует слова вида "=?charset?B|Q?...?=", остальной текст остается как есть
		/// </summary>
		public static string DecodeLine(string text)
		{
			return _encodedWord.Replace(text, delegate(Match m)
			{
				Encoding encoding = Encoding.GetEncoding(m.Groups[1].Value);
				string data = m.Groups[3].Value;
				if (m.Groups[2].Value.ToUpper() == "B")
					return encoding.GetString(Convert.FromBase64String(data));
				// Q: '_' - пробел, "=XX" - байт
				byte[] bytes = new byte[data.Length];
				int count = 0;
				for (int i = 0; i < data.Length; i++)
				{
					if (data[i] == '=' && i + 2 < data.Length)
					{
						bytes[count++] = Convert.ToByte(data.Substring(i + 1, 2), 16);
						i += 2;
					}
					else
						bytes[count++] = (byte)(data[i] == '_' ? ' ' : data[i]);
				}
				return encoding.GetString(bytes, 0, count);
			});
		}

		/// <summary>
		/// Пробелы между соседними закодированными словами (после склейки перенесенных строк) не входят в текст
		/// </summary>
		public static string DecodeHeader(string text)
		{
			return DecodeLine(Regex.Replace(text, @"\?=\s+=\?", "?==?"));
		}

		/// <summary>
		/// "Имя &lt;ящик&gt;, ...": кодируется только имя
		/// </summary>
		public static string EncodeEmail(string text)
		{
			string[] addresses = text.Split(',');
			for (int i = 0; i < addresses.Length; i++)
			{
				int pos = addresses[i].IndexOf('<');
				string name = pos > 0 ? addresses[i].Substring(0, pos).Trim() : string.Empty;
				if (name.Length > 0)
					addresses[i] = string.Format("{0} {1}", EncodeLine(name), addresses[i].Substring(pos).Trim());
				else
					addresses[i] = addresses[i].Trim();
			}
			return string.Join(", ", addresses);
		}

		public static string DecodeEmail(string text)
		{
			return DecodeHeader(text);
		}

		/// <summary>
		/// Адрес без имени: "Ann &lt;ann@x&gt;" дает "ann@x"
		/// </summary>
		public static string GetEmailOnly(string text)
		{
			int start = text.IndexOf('<');
			int end = text.IndexOf('>', start + 1);
			if (start < 0 || end < 0)
				return text.Trim();
			return text.Substring(start + 1, end - start - 1).Trim();
		}

		public static string GenerateBoundary()
		{
			return string.Format("----=_NextPart_{0}", Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// Концы строк приводятся к CRLF
		/// </summary>
		public static string NormalizeEOL(string text)
		{
			return Regex.Replace(text, "\r\n|\r|\n", "\r\n");
		}

		public static DateTime ParseDateTime(string value)
		{
			return Velvotra.Common.Utils.ParseDateTime(value);
		}
	}
}
