/*
 * Holds HTTP proxy settings and maps them to and from the "HttpProxy" configuration section
 * through the XConfig read and write hooks. AfterRead takes the flags from attributes and the
 * address, port and credentials from child elements. BeforeWrite writes the same keys back in the
 * same layout. The setters trim strings and clamp the port, so values loaded from the file are
 * normalized the same way as values set in code. UseSystemParameters is a separate entry point
 * that sets the two enable flags from the process-wide default web proxy.
 */
using System;
using System.Text;
using System.Net;
using Velvotra.XmlConfig;

namespace Velvotra.Config {

	/// <summary>
	/// Конфигурация http proxy сервера
	/// </summary>
	public class HttpProxyConfig : XConfig {
		#region field
		private bool _use;
		private bool _useDefault;
		private string _address = string.Empty;
		private int _port;
		private bool _authentication;
		private string _user = string.Empty;
		private string _password = string.Empty;
		private bool _useForUpdate = true;

		private bool _useCache;
		private bool _savePassword;
		#endregion

		#region constructor
		public HttpProxyConfig() : base("HttpProxy") {
		}
		#endregion

		#region property

		/// <summary>
		/// Использовать proxy-сервер
		/// </summary>
		public bool UseProxy {
			get { return(_use); }
			set { _use = value; }
		}

		/// <summary>
		/// Использовать параметры прозрачного доступа
		/// </summary>
		public bool UseDefault {
			get { return(_useDefault); }
			set { _useDefault = value; }
		}

		/// <summary>
		/// http адрес прокси-сервера
		/// </summary>
		public string Address {
			get { return (_address); }
			set {
				// Null is stored as is, and any other value loses leading and trailing whitespace,
				// so " host " becomes "host".
				_address = value != null ? value.Trim() : value;
			}
		}

		/// <summary>
		/// Порт proxy-сервера
		/// </summary>
		public int Port {
			get { return(_port); }
			set {
				// Clamps the value to 0..65535 and then maps 0 to 80. For example, -5 becomes 0
				// and then 80, and 70000 becomes 65535, so the stored port is always between 1 and
				// 65535.
				_port = Math.Min(Math.Max(value, 0), 65535);
				if(_port == 0)
					_port = 80;
			}
		}

		/// <summary>
		/// Идентификация на прокси-сервере
		/// </summary>
		public bool Authentication {
			get { return(_authentication); }
			set { _authentication = value; }
		}

		/// <summary>
		/// Логин на proxy-сервере
		/// </summary>
		public string User {
			get { return (_user); }
			set {
				_user = value != null ? value.Trim() : value;
			}
		}

		/// <summary>
		/// Пароль пользователя
		/// </summary>
		public string Password {
			get { return (_password); }
			set {
				_password = value != null ? value.Trim() : value;
			}
		}

		/// <summary>
		/// Использовать при обновлении
		/// </summary>
		public bool UseForUpdate {
			get { return(_useForUpdate); }
			set { _useForUpdate = value; }
		}

		#region service
		/// <summary>
		/// Использовать кэширование файлов
		/// </summary>
		public bool UseCache {
			get { return(_useCache); }
			set { _useCache = value; }
		}
		/// <summary>
		/// Запомнить поле пароля
		/// </summary>
		public bool SavePassword {
			get { return(_savePassword); }
			set { _savePassword = value; }
		}

		/// <summary>
		/// Returns the Base64 form of the UTF-8 bytes, so "abc" becomes "YWJj". DecodePassword
		/// reverses this when the section is read.
		/// </summary>
		private string CodePassword() {
			return(Convert.ToBase64String(Encoding.UTF8.GetBytes(_password)));
		}

		private void DecodePassword(string codePassword) {
			byte[] bytes = Convert.FromBase64String(codePassword);
			_password = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}
		
		#endregion // service
		#endregion // property

		#region method

		/// <summary>
		/// Установить необходимые значения на основе системных параметров
		/// </summary>
		public void UseSystemParameters() {
			// A null default proxy, or one of any type other than WebProxy, turns both flags off.
			if(WebRequest.DefaultWebProxy == null || !(WebRequest.DefaultWebProxy is WebProxy)) {
				UseProxy = false;
				UseDefault = false;
				return;
			}
			WebProxy proxy = (WebRequest.DefaultWebProxy as WebProxy);
			// Both flags get the same value, which is true only when the WebProxy has an address.
			UseProxy = (proxy != null && proxy.Address != null);
			UseDefault = (proxy != null && proxy.Address != null);

		}

		/// <summary>
		/// Вызывается после успешного считывания конфигурации
		/// </summary>
		protected override void AfterRead() {
			// Authentication and SavePassword are read before the credential elements because they
			// decide whether User and Password are loaded. When Authentication is false, both keep
			// their current values.
			UseProxy = Attributes.GetBool("use");
			UseDefault = Attributes.GetBool("default");
			Authentication = Attributes.GetBool("auth");
			UseCache = Attributes.GetBool("cache");
			UseForUpdate = Attributes.GetBool("forUpdate");
			SavePassword = Attributes.GetBool("savePass");
			Address = Elements.GetString("Address");
			// The value goes through the Port setter, so a stored 0 comes back as 80.
			Port = Elements.GetInt32("Port");
			if(Authentication) {
				User = Elements.GetString("User");
				if(SavePassword)
					DecodePassword(Elements.GetString("Password"));
			}
		}
		/// <summary>
		/// Вызывается перед сохранением конфигурации
		/// </summary>
		protected override void BeforeWrite() {
			Attributes.SetValue("use", UseProxy);
			Attributes.SetValue("default", UseDefault);
			Attributes.SetValue("auth", Authentication);
			Attributes.SetValue("cache", UseCache);
			Attributes.SetValue("forUpdate", UseForUpdate);
			Attributes.SetValue("savePass", SavePassword);
			Elements.SetValue("Address", Address);
			Elements.SetValue("Port", Port);
			// User is written only when Authentication is on, and Password only when SavePassword
			// is also on. These are the same conditions AfterRead uses to read them.
			if(Authentication) {
				Elements.SetValue("User", User);
				if(SavePassword)
					Elements.SetValue("Password", CodePassword());
			}
		}

		#endregion // method
	}
}
