/*
 * Holds a container name and a certificate store path, written as child elements, plus a
 * select-on-start flag, written as an attribute.
 */
using System;
using System.Text;

namespace Velvotra.XmlConfig.CommonConfigs
{
	public class CryptoProConfig : XConfig
	{
		bool _selectContainerOnStart = true;
		string _certStoreFile = @".\CertStore.sto";
		string _containerName = string.Empty;

		public CryptoProConfig(string prefix)
			: base("CryptoPro", prefix)
		{

		}

		public CryptoProConfig()
			: base("CryptoPro")
		{

		}

		public string ContainerName
		{
			get { return _containerName; }
			set 
			{ 
				// Null becomes empty and whitespace is trimmed. An empty name forces selection on
				// start.
				_containerName = value != null ? value.Trim() : string.Empty;
				if (_containerName == string.Empty)
				{
					_selectContainerOnStart = true;
				}
			}   
		}

		public string CertStorePath
		{
			get { return _certStoreFile; }
			set { _certStoreFile = value; }
		}

		public bool SelectContainerOnStart
		{
			get 
			{
				return _selectContainerOnStart;
			}
			set { _selectContainerOnStart = value; }
		}

		public string DefaultCertStorePath
		{
			get
			{
				return @".\CertStore.sto";
			}
		}

		protected override void BeforeWrite()
		{
			Elements.SetValue("ContainerName", ContainerName, null);
			Elements.SetValue("CertStorePath", CertStorePath, null);
			Attributes.SetValue("selectOnStart", SelectContainerOnStart);
		}

		protected override void AfterRead()
		{
			// The flag is read before ContainerName so that an empty name can still force it to
			// true. A missing attribute reads as false, and a missing CertStorePath element gives
			// an empty string rather than DefaultCertStorePath.
			SelectContainerOnStart = Attributes.GetBool("selectOnStart");
			ContainerName = Elements.GetString("ContainerName");
			CertStorePath = Elements.GetString("CertStorePath");
		}
	}
}
