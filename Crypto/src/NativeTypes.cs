using System.Runtime.InteropServices;

// Native types of the C++ module (CRT start-up and CryptoAPI), in the global namespace where Module1 uses them.

internal static class Progress
  {
  internal enum State
    {
    NotStarted
    }
  }

/// <summary>
/// gcroot&lt;String^&gt;: a GCHandle kept as an int in the first four bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct StringRoot
  {
  private int _handle;
  }

/// <summary>
/// Holds the StringRoot with the module's load-failure message at its start.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct LanguageSupport
  {
  private StringRoot _root;
  }

[StructLayout(LayoutKind.Sequential)]
internal struct _EXCEPTION_POINTERS
  {
  }

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _CRYPTOAPI_BLOB
  {
  public uint cbData;
  public byte *pbData;
  }

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _CRYPT_BIT_BLOB
  {
  public uint cbData;
  public byte *pbData;
  public uint cUnusedBits;
  }

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _CRYPT_ALGORITHM_IDENTIFIER
  {
  public sbyte *pszObjId;
  public _CRYPTOAPI_BLOB Parameters;
  }

[StructLayout(LayoutKind.Sequential)]
public struct _CERT_PUBLIC_KEY_INFO
  {
  public _CRYPT_ALGORITHM_IDENTIFIER Algorithm;
  public _CRYPT_BIT_BLOB PublicKey;
  }

[StructLayout(LayoutKind.Sequential)]
public struct _FILETIME
  {
  public uint dwLowDateTime;
  public uint dwHighDateTime;
  }

/// <summary>
/// The fields up to SubjectPublicKeyInfo, in native order; the structure is only read through a pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct _CERT_INFO
  {
  public uint dwVersion;
  public _CRYPTOAPI_BLOB SerialNumber;
  public _CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
  public _CRYPTOAPI_BLOB Issuer;
  public _FILETIME NotBefore;
  public _FILETIME NotAfter;
  public _CRYPTOAPI_BLOB Subject;
  public _CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
  }

[StructLayout(LayoutKind.Sequential)]
public struct _CRYPT_VERIFY_MESSAGE_PARA
  {
  }

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _CRYPT_SIGN_MESSAGE_PARA
  {
  public uint cbSize;
  public uint dwMsgEncodingType;
  public _CERT_CONTEXT *pSigningCert;
  public _CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
  public void *pvHashAuxInfo;
  public uint cMsgCert;
  public _CERT_CONTEXT **rgpMsgCert;
  public uint cMsgCrl;
  public void **rgpMsgCrl;
  public uint cAuthAttr;
  public void *rgAuthAttr;
  public uint cUnauthAttr;
  public void *rgUnauthAttr;
  public uint dwFlags;
  public uint dwInnerContentType;
  }

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _CERT_CONTEXT
  {
  public uint dwCertEncodingType;
  public byte *pbCertEncoded;
  public uint cbCertEncoded;
  public _CERT_INFO *pCertInfo;
  public void *hCertStore;
  }
