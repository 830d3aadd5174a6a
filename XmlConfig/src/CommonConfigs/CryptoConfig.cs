/*
 * Stores which crypto system is active as the "active" attribute of a Crypto node, and holds one
 * nested CryptoPro settings node. AfterRead parses the attribute, registers the nested config and
 * loads it from its child element. BeforeWrite puts both back so that Rebuild can emit them.
 */
using System;
using System.Text;

namespace Velvotra.XmlConfig.CommonConfigs
{
	public enum CryptoSystem
	{
		[Description("")]
		None,
		[Description("TestXor")]
		TestXor,
		[Description("CryptoPro")]
		CryptoPro,
		[Description("RSA")]
		RSA,
		[Description("CryptoPro2012")]
		CryptoPro2012
	}

	public class CryptoSystemParser
	{
		public static CryptoSystem Parse(string value)
		{
			if (value == CryptoSystem.None.ToString())
				return CryptoSystem.None;

			if (value == CryptoSystem.TestXor.ToString())
				return CryptoSystem.TestXor;

			if (value == CryptoSystem.CryptoPro.ToString())
				return CryptoSystem.CryptoPro;

			if (value == CryptoSystem.RSA.ToString())
				return CryptoSystem.RSA;

			if (value == CryptoSystem.CryptoPro2012.ToString())
				return CryptoSystem.CryptoPro2012;

			// Text that matches no member name exactly falls back to CryptoPro. The match is
			// case-sensitive, so "rsa" also gives CryptoPro.
			return CryptoSystem.CryptoPro;
		}
	}

	public class CryptoConfig : XConfig
	{
		private CryptoProConfig _cryptoPro;
		private CryptoSystem _active = CryptoSystem.CryptoPro;

		public CryptoConfig(string prefix)
			: base("Crypto", prefix)
		{
			_cryptoPro = new CryptoProConfig();
		}

		public CryptoConfig()
			: this(string.Empty)
		{}

		public CryptoSystem ActiveSystem
		{
			get { return _active; }
			set { _active = value; }
		}
		
		public XConfig ActiveConfig
		{
			get 
			{
				// RSA shares the CryptoPro settings object. None, TestXor and CryptoPro2012 yield
				// null.
				switch (_active)
				{
					case CryptoSystem.CryptoPro:
						return _cryptoPro;
					case CryptoSystem.RSA:
						return _cryptoPro;
					default:
						return null;
				}
			}
		
		}

		public CryptoProConfig CryptoPro
		{
			get { return _cryptoPro; }
			set { _cryptoPro = value; }
		}

		protected override void BeforeWrite()
		{
			this.Attributes.SetValue("active", ActiveSystem);
			// Replace adds the nested config on first use and overwrites the entry afterwards, so
			// an object assigned through the CryptoPro setter is the one that is written.
			this._subConfigs.Replace(_cryptoPro);
		}

		protected override void AfterRead()
		{
			this.ActiveSystem = CryptoSystemParser.Parse(Attributes.GetString("active"));
			this._subConfigs.Replace(_cryptoPro);

			this.LoadSubConfigs();
		}
	}
}
