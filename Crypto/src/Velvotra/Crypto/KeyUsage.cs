/*
 * Defines certificate key usage bits as a flags enum, so several usages can be combined in one
 * value.
 */
using System;
using System.Security.Cryptography;

#pragma warning disable 0162

namespace	Velvotra.Crypto
{
    // - enum KeyUsage - begin

    [Flags]
	public enum KeyUsage
    {
		/// <summary>
		/// Values combine with |, for example DigitalSignature | KeyEncipherment is 0x0005.
		/// </summary>
		None              = 0x0000,
		DigitalSignature  = 0x0001,
		NonRepudiation    = 0x0002,
		KeyEncipherment   = 0x0004,
		DataEncipherment  = 0x0008,
		KeyAgreement      = 0x0010,
		KeyCertSign       = 0x0020,
		OfflineCrlSign    = 0x0040,
		CrlSign           = 0x0080,
		EncipherOnly      = 0x0100,
		DecipherOnly      = 0x0200
    }
    // - enum KeyUsage - end
}

#pragma warning restore 0162
