/*
 * Holds a CryptoAPI CSP context handle obtained one of three ways: a verify-only context for a
 * GOST provider type, a named key container, or the private key behind a certificate. Other
 * classes use Handle for key and message calls, and the context also lists containers and shows
 * the container selection dialog. Dispose releases the handle once, except when the certificate
 * path reports that the caller does not own it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvotra.Cryptography.Exceptions;
using System.Runtime.InteropServices;
using System.Collections;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
	/// <summary>
	/// Контекст CSP
	/// </summary>
	internal class ProviderContext : IDisposable
	{
		/// <summary>
		/// Maps the enum to a provider name and numeric type; NONE matches no case and leaves an
		/// empty name and type 0 for CryptAcquireContext.
		/// </summary>
		public ProviderContext(GostProvType provType = GostProvType.PROV_GOST_2001_DH)
		{
			string ctxProv = string.Empty;
			uint provider = 0;
			switch (provType)
			{
				case GostProvType.PROV_GOST_2001_DH:
					ctxProv = CryptoProConstants.CP_GR3410_2001_PROV;
					provider = CryptoProConstants.PROV_GOST_2001_DH;
					break;
				case GostProvType.PROV_GOST_2012_256:
					ctxProv = CryptoProConstants.CP_GR3410_2012_PROV;
					provider = CryptoProConstants.PROV_GOST_2012_256;
					break;
				case GostProvType.PROV_GOST_2012_512:
					ctxProv = CryptoProConstants.CP_GR3410_2012_STRONG_PROV;
					provider = CryptoProConstants.PROV_GOST_2012_512;
					break;
			}

			IntPtr hCtx;
			// CRYPT_VERIFYCONTEXT opens no key container, so this context serves operations that
			// need no private key, such as importing a public key.
			if (!CryptoAPI.CryptAcquireContext(out hCtx, null, ctxProv, provider, CryptoAPI.CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
            {
                throw new CryptoAPIException("CryptAcquireContext", Marshal.GetLastWin32Error());
            }
            _handle = hCtx;
        }

		/// <summary>
		/// Reads the name of the given handle, not this instance's; the first call only fills size,
		/// the second reads the name.
		/// </summary>
		public GostProvType GetProviderContextType(IntPtr contextHandle)
		{
			uint size = 0;
			byte[] data = new byte[5];
			CryptoAPI.CryptGetProvParam(contextHandle, CryptoAPI.ProviderParameter.PP_NAME, 
				data, ref size, 0);
			data = new byte[size];
			CryptoAPI.CryptGetProvParam(contextHandle, CryptoAPI.ProviderParameter.PP_NAME,
				data, ref size, 0);
			// The ANSI bytes keep their trailing NUL, which Contains ignores.
			string str = Encoding.Default.GetString(data);
			// Checks run in order and Contains matches substrings, so the first provider name
			// found in the string decides the result.
			if(str.Contains(CryptoProConstants.CP_GR3410_2001_PROV))
            {
				return GostProvType.PROV_GOST_2001_DH;
            }
			if (str.Contains(CryptoProConstants.CP_GR3410_2012_PROV))
			{
				return GostProvType.PROV_GOST_2012_256;
			}
			if (str.Contains(CryptoProConstants.CP_GR3410_2012_STRONG_PROV))
			{
				return GostProvType.PROV_GOST_2012_512;
			}
			throw new NotSupportedException("Unknown crypto provider gost type");
		}

		/// <summary>
		/// A null provider name lets CryptoAPI pick the default CSP for provType; without silent
		/// the CSP may show its own UI.
		/// </summary>
		public ProviderContext(string containerName, bool silent, uint provType)
		{
			IntPtr hCtx;
			if (!CryptoAPI.CryptAcquireContext(out hCtx, containerName, null,
				provType,
				silent ? CryptoAPI.CryptAcquireContextFlags.CRYPT_SILENT : 0))
			{
				throw new CryptoAPIException("CryptAcquireContext", Marshal.GetLastWin32Error());
			}
			_handle = hCtx;
		}

		/// <summary>
		/// Конструктор, получающий контекст CSP по закрытому ключу пользователя.
		/// <param name="certificateHandle">Дескриптор сертификата с ссылкой на закрытый ключ.</param>
		/// </summary>
		public ProviderContext(IntPtr certificateHandle)
		{
			IntPtr hCtx;
			uint paramType = 0;
			bool freeProv;
			// Dispose releases the handle only when freeProv reports that the caller owns it.
			if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certificateHandle,
				0, IntPtr.Zero, out hCtx, out paramType, out freeProv))
			{
				throw new CryptoAPIException("CryptAcquireCertificatePrivateKey", Marshal.GetLastWin32Error());
			}

			_handle = hCtx;
			_ownsHandle = freeProv;
		}

		/// <summary>
		/// Освобождение ресурсов
		/// </summary>
		public void Dispose()
		{
			// Zeroing the handle makes a second Dispose do nothing and makes Handle return Zero
			// afterwards.
			if (_handle != IntPtr.Zero)
			{
				if (_ownsHandle)
					CryptoAPI.CryptReleaseContext(_handle, 0);
				_handle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Дескриптор контекста CSP
		/// </summary>
		public IntPtr Handle
		{
			get { return _handle; }
		}

		#region Перечисление контейнеров

		/// <summary>
		/// Максимальная длина имени контейнера в контексте
		/// Если размер не удалось определить, возвращается значение по умолчанию -  512
		/// </summary>
		public uint GetMaxContainerNameLength()
		{
			// CRYPT_FIRST with a null buffer asks only for the buffer size needed by the longest
			// container name.
			uint maxLen = 0;
			//определить размер буфера
			if (!CryptoAPI.CryptGetProvParam(
				_handle,
				CryptoAPI.ProviderParameter.PP_ENUMCONTAINERS,
				(StringBuilder)null,
				ref maxLen,
				CryptoAPI.CryptGetProvParamFlags.CRYPT_FIRST))
			{
				int err = Marshal.GetLastWin32Error();
				// ERROR_NO_MORE_ITEMS
				if (259 == err)
				{
					// No containers to measure, so the 512 default is used instead of failing.
					return _DEFAULT_MAX_CONTAINER_NAME_LENGTH;
				}
				else
				{
					throw new CryptoAPIException("CryptGetProvParam", err);
				}
			}

			return maxLen;
		}

		/// <summary>
		/// Список имен доступных контейнеров.
		/// </summary>
		public IEnumerable<string> EnumerateContainers()
		{
			// The returned sequence is given this context and works through its handle.
			return new ContainersEnumerator(this);
		}
		#endregion

		/// <summary>
		/// Asks the CSP for its container selection UI with a buffer sized by
		/// GetMaxContainerNameLength; returns null when the user cancels, otherwise the chosen
		/// container name.
		/// </summary>
		public string ShowSelectContainerDialog()
		{
			uint maxLen = GetMaxContainerNameLength();
			StringBuilder sb = new StringBuilder((int)maxLen);
			if (!CryptoAPI.CryptGetProvParam(_handle, CryptoAPI.ProviderParameter.PP_SELECT_CONTAINER, sb, ref maxLen, 0))
			{
				int err = Marshal.GetLastWin32Error();
				// SCARD_W_CANCELLED_BY_USER
				if (unchecked((int)0x8010006E) == err)
					return null;
				else
					throw new CryptoAPIException("CryptGetProvParam", err);
			}
			return sb.ToString();
		}

		private IntPtr _handle = IntPtr.Zero;

		/// <summary>
		/// Starts true so contexts from CryptAcquireContext are released; only the certificate
		/// constructor may set it false.
		/// </summary>
		private bool _ownsHandle = true;

		private const int _DEFAULT_MAX_CONTAINER_NAME_LENGTH = 512;


    }
}
