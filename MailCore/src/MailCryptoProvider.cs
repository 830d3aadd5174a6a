/*
 * Signs and verifies mail messages with the certificate of a crypto container. SignMessage hashes
 * the UTF-8 body and then each attachment's bytes, stores each signature under the certificate
 * serial number, and adds the certificate as an attachment with an X-SignDate header. CheckSigns
 * later goes through every signature key: it rebuilds the certificate from its attachment, then
 * verifies the body and the attachments against it. The serial number is the key shared by message
 * signatures, certificates and attachment signatures, which is why DeleteSign removes it from all
 * three. CryptoProException and CryptoException are turned into error strings and a false result.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using Velvotra.MailCore;
using Velvotra.Crypto;
using Velvotra.Common;


namespace Velvotra.MailCore
{
	public class MailCryptoProvider
	{
		public MailCryptoProvider()
		{
		}

		/// <summary>
		/// Gets a container name from CryptoProProvider.SelectContainer and returns true only if
		/// the message already has a signature under that container certificate's serial number.
		/// The chosen name comes back through container even when the result is false. A null name
		/// leaves the result false with no error.
		/// </summary>
		public static bool SelectContainer(MailMessage message,ref string container,ref string errMessage)
		{
			errMessage = null;
			#region Работа с CryptoPro
			CryptoPro cp = null;
			bool rez = false;
			try
			{
				container = CryptoProProvider.SelectContainer();
				if (container != null)
				{
					cp = new CryptoPro(container, false);
					rez = message.Signatures.ContainsKey(cp.LocalCertificate.SerialNumber);
				}
			}
			catch (CryptoProException ex)
			{
				errMessage = string.Format("({0}) {1}", ex.Code, ex.Message);
				return false;
			}
			catch (CryptoException ex)
			{
				errMessage = ex.Message;
				return false;
			}
			finally
			{
				if (cp != null)
					cp.Dispose();
			}
			return rez;
			#endregion
		}

		public static bool SignMessage(MailMessage message, DateTime serverDate, string container, bool silent, ref string errorMsg)
		{
			errorMsg = null;
			#region Работа с CryptoPro
			CryptoPro cp = null;
			Certificate cert = null;
			try
			{
				// cert stays null if opening the container or reading its certificate throws, and
				// the catch blocks rely on that to skip DeleteSign.
				cp = new CryptoPro(container, silent);
				cert = cp.LocalCertificate;

				// Удаляем предыдущие подписи
				if (message.Certificates.ContainsKey(cert.SerialNumber))
					MailCryptoProvider.DeleteSign(message, cert.SerialNumber);

				// Подпись письма
				byte[] buff = Encoding.UTF8.GetBytes(message.Body);
        // The body is hashed as UTF-8 bytes. CheckSigns hashes it the same way, so changing the
        // encoding here would make mail signed earlier fail verification.
        Hash hash = cp.CreateHash();
				hash.HashData(buff, 0, buff.Length);
				byte[] signature = hash.GetSignature();

				message.SetSignature(cert.SerialNumber, signature);

				// Подписывекм вложения
				foreach (Attachment a in message.Attachments)
				{
					// A new hash for each attachment, so each signature covers only that
					// attachment's content.
					hash = cp.CreateHash();
					buff = a.Content;
					hash.HashData(buff, 0, buff.Length);
					signature = hash.GetSignature();
					a.Signatures.Add(cert.SerialNumber, signature);
				}

				// The returned certificate attachment is the one that carries the signing date.
				Attachment atch = message.SetCertificate(cert.SerialNumber, cert.ToArray());

				// Converting to UTC before the "R" (RFC1123) format keeps the trailing GMT label
				// correct. CheckMessageSign parses this text back.
				Header hdr = new Header(serverDate.ToUniversalTime().ToString("R"));
				// сохраняем X-SignDate
				if (atch.Headers.Contains("X-SignDate"))
					atch.Headers["X-SignDate"] = hdr;
				else
					atch.Headers.Add("X-SignDate", hdr);

			}
			catch (CryptoProException ex)
			{
				errorMsg = string.Format("Code: {0} Error: {1}", ex.Code, ex.Message);
				// On failure, anything already written under this serial is rolled back, so a
				// message is never left partly signed.
				if (cert != null)					
					MailCryptoProvider.DeleteSign(message, cert.SerialNumber);
				return false;
			}
			catch (CryptoException ex)
			{
				errorMsg = ex.Message;
				if (cert != null)
					MailCryptoProvider.DeleteSign(message, cert.SerialNumber);
				return false;
			}
			finally
			{
				if (cp != null)
					cp.Dispose();
			}
			return true;
			#endregion
		}

		/// <summary>
		/// проверяет все подписи в сообщении
		/// </summary>
		/// <param name="message">сообщение для проверки</param>
    public static MailSignValidateDecision[] CheckSigns(MailMessage message)
		{
      // One result per signature key. A message without signatures yields an empty array.
      MailSignValidateDecision[] rezults = new MailSignValidateDecision[message.Signatures.Keys.Count];
			
      CryptoPro cp = new CryptoPro(null, true);
			// The body hash is computed once and reused for every signature key.
			Hash messageHash = cp.CreateHash();
			byte[] buff = System.Text.Encoding.UTF8.GetBytes(message.Body);
			messageHash.HashData(buff, 0, buff.Length);

			bool isOK = true;
			string decision = null;
			DateTime signDate = DateTime.MinValue;
			Certificate certificate = null;
      
      int i = 0;
			foreach (string key in message.Signatures.Keys)
			{
        // Every key gets its own result, so one failed signature does not hide the others.
        isOK = CheckMessageSign(message, messageHash, cp, key, out signDate, out certificate, out decision);
        rezults[i] = new MailSignValidateDecision(isOK, certificate, signDate, decision);
        i++;
			}
			cp.Dispose();
      return rezults;
		}

		/// <summary>
		/// Проверяет подпись письма и вложений
		/// </summary>
    /// <param name="message">проверяемое сообщение</param>
    /// <param name="key">проверяемый сертификат</param>
    /// <param name="signDate">дата из первого сертификата вложенных</param>
    /// <param name="errMessage">ошибка, если сообщение проверить не удалось</param>
		/// <returns>true, если подпись есть и она верна</returns>
    private static bool CheckMessageSign(MailMessage message, Hash messageHash, CryptoPro cp, string key, out DateTime signDate, out Certificate cert, out string errMessage)
		{
      errMessage = null;
      cert = null;
      signDate = DateTime.MinValue;

      // The certificate is looked up first because both the body check and the attachment checks
      // need it.
      Attachment atch = message.GetCertificate(key);
      if (atch == null)
      {
        errMessage = String.Format("Не найден сертификат '{0}'.", key);
        return false;
      }
      // если в поле Х-SignDate есть значение, запоминяем его
      // нпример "Wed, 03 Aug 2005 20:43:03 GMT"
      if (atch.Headers.Contains("X-SignDate"))
      {
        // If the header is absent, signDate stays MinValue. It is set before the certificate is
        // parsed, so later failures still report the date.
        signDate = Utils.ParseDateTime(((Header)atch.Headers["X-SignDate"]).Value);
      }
      try
      {
        cert = CryptoProProvider.CreateCertificate(atch.Content);
      }
      catch (CryptoException)
      {
        errMessage = "Сертификат подписи поврежден.";
        return false;
      }

      // A null certificate is treated the same as a thrown CryptoException.
      if (cert == null)
      {
        errMessage = "Сертификат подписи поврежден.";
        return false;
      }

			byte[] sign = message.GetSignature(key);
			if (sign == null)
			{
				errMessage = "Не найдена подпись письма.";
				return false;
			}

			// The body is verified before any attachment, and attachments are checked only if the
			// body passes.
			bool isOK = messageHash.VerifySignature(cert, sign);

			if (!isOK)
			{
				errMessage = "Подпись сообщения повреждена";
				return false;
			}

			// Проверяем вложения

			isOK = true;
			// Stops at the first attachment that fails, leaving that attachment's text in
			// errMessage. With no attachments, the result depends on the body alone.
			foreach (Attachment a in message.Attachments)
			{
				isOK = MailCryptoProvider.CheckAttachsSign(cp, a, cert, out errMessage);
				if (!isOK)
					return false;
			}
      errMessage = "Подпись верна";
			return true;
		}

		private static bool CheckAttachsSign(CryptoPro cp, Attachment attach, Certificate cert, out string message)
		{
			Hash h = cp.CreateHash();
			h.HashData(attach.Content, 0, attach.Content.Length);
			// The Hashtable indexer returns null for a missing key, so an attachment that has no
			// signature under this serial fails here.
			byte[] sign = (byte[])attach.Signatures[cert.SerialNumber];
			if (sign == null)
			{
				message = String.Format("Не найдена подпись вложения '{0}'.",attach.Name );
				return false;
			}

			bool isOK = h.VerifySignature(cert, sign);
			if (!isOK)
			{
        message = String.Format("Подпись вложения '{0}' не верна.",attach.Name );
				return false;
			}
			message = string.Empty;
			return true;
		}

		#region Работа с подписями

		/// <summary>
		/// Удаляет подписи, сделанные одним сертификатом, из переданного сообщения
		/// </summary>
		/// <param name="message">сообщение, из котрого удаляются подписи</param>
		/// <param name="key">сертификат, подписи которого требуется удалить</param>
		public static void DeleteSign(MailMessage message, string key)
		{
			// удаляем подпись письма
			if (message.Signatures.ContainsKey(key))
				message.Signatures.Remove(key);

			// и сам сертификат
			if (message.Certificates.ContainsKey(key))
				message.Certificates.Remove(key);

			// и подписи вложений
			foreach (Attachment a in message.Attachments)
			{
				// Absent keys are skipped, so calling this for a serial that has nothing stored
				// changes nothing.
				if (a.Signatures.ContainsKey(key))
					a.Signatures.Remove(key);
			}
		}

		/// <summary>
		/// Удаляет все подписи из сообщения
		/// </summary>
		/// <param name="message">сообщение для обработки</param>
		public static void ClearSigns(MailMessage message)
		{
			// Unlike DeleteSign, this clears the entries of every signer at once. Attachment
			// contents are kept and only their signatures are cleared.
			message.Signatures.Clear();
			message.Certificates.Clear();
			foreach (Attachment a in message.Attachments)
			{
				a.Signatures.Clear();
			}
		}

		#endregion

	
	}
}
