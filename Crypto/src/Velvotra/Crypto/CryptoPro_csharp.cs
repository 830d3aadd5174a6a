/*
 * Exposes a native certificate store to managed code. CertStore opens a store file through Module1
 * and loads its certificates into a Hashtable keyed by upper-cased serial number. Lookups and
 * enumeration are answered from that table, while Add and Remove change the native store first and
 * the table second. CertificateIEnumerable and CertificateEnumerator instead walk a store handle
 * directly, wrapping each native certificate context in a new Certificate. Certificate keeps
 * decoded fields plus the native context pointer, and CertExtension is a read-only triple of name,
 * critical flag and value.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;

#pragma warning disable 0162

namespace Velvotra.Crypto
{
    // - CertificateEnumerator - begin

    internal sealed class CertificateEnumerator : System.Collections.IEnumerator
    {
        /// <summary>
        /// Starts with no current context, so the first MoveNext asks for the store's first
        /// certificate.
        /// </summary>
        unsafe internal CertificateEnumerator(uint hProv, void* hStore)
        {
            hCertStore = hStore;
            hProvider = hProv;
            certContext = null;
        }

   	    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
	    unsafe public bool MoveNext()
	    {
		    // Passes the previous context back to get the one after it. A null result ends the
		    // walk and leaves certContext null, the same state Reset produces.
		    certContext = Module1.CertEnumCertificatesInStore(hCertStore,certContext);
        	
		    if (certContext!=null)
		    {
                // Each successful step builds a new Certificate, so walks made at different times
                // yield distinct instances.
                _current = new Certificate(hProvider,certContext);
			    return true;
		    }
		    else 
			    return false;

	    }
	    /// <summary>
	    /// Clearing the context makes the next MoveNext start from the beginning; Current keeps its
	    /// last value until then.
	    /// </summary>
	    public unsafe void Reset()
	    {
		    certContext=null;
	    }



        public object Current
        {
            get
            {
                // This is null before the first successful MoveNext, and it still holds the last
                // certificate after the walk ends.
                return _current;
            }
        }

        private unsafe void* hCertStore;
        private uint hProvider;
        private unsafe _CERT_CONTEXT* certContext;
        private object _current;
    }

    // - CertificateEnumerator - end
    // - CertStore - begin

    public class CertStore : System.Collections.IEnumerable, System.IDisposable
    {
        /// <summary>
        /// Opens a store file named by a wide-character string. The sbyte* overload below differs
        /// only in taking a narrow string and passing 7 instead of 8.
        /// </summary>
        unsafe internal CertStore(uint hProv, char* fileName)
        {
            releaseContext=false;
            hProvider = hProv;
            certificateList = new System.Collections.Hashtable();
            hCertStore = Module1.CertOpenStore((sbyte*)8,65537,hProvider,24576,fileName);
            
            // A null handle means the open failed, and Module1.ThrowStdException is called before
            // any certificates are loaded.
            if (hCertStore==null)
                Module1.ThrowStdException();

            // The table is filled once here; afterwards it changes only through Add and Remove.
            Module1.AddStoreCertificates(hProv,certificateList,hCertStore);
        }

        unsafe internal CertStore(uint hProv, sbyte* fileName)
        {
            releaseContext=false;
            hProvider = hProv;
            certificateList = new System.Collections.Hashtable();
            hCertStore = Module1.CertOpenStore((sbyte*)7,65537,hProvider,24576,fileName);
            
            if (hCertStore==null)
                Module1.ThrowStdException();

            Module1.AddStoreCertificates(hProv,certificateList,hCertStore);
        }

        /// <summary>
        /// Closes the store and nulls the handle, so a second Dispose does not close it again. The
        /// provider context is released only when releaseContext is set, and both constructors
        /// leave it false.
        /// </summary>
        public virtual void Dispose()
        {
            unsafe
            {
                if (hCertStore != null)
                {
                    CertCloseStore(hCertStore, 0);
                    hCertStore = null;
                }
            }
            if (releaseContext)
            {               
                Module1.CryptReleaseContext(hProvider,0);
                releaseContext=false;
            }
        }

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Contains(string strserial)
        {
            // Serials are compared upper-cased, so "0a1b" and "0A1B" find the same entry; a null
            // serial throws from ToUpper.
            return certificateList.ContainsKey(strserial.ToUpper());
        }

        unsafe public void Add(Certificate certificate)
        {
            // The native store is changed first, and the certificate enters the table only if that
            // call succeeds. A serial already in the table makes Hashtable.Add throw
            // ArgumentException.
            if(Module1.CertAddCertificateContextToStore(hCertStore,certificate._handle
                ,1,null) == 0)
                Module1.ThrowStdException();
            

            certificateList.Add(certificate.SerialNumber.ToUpper(),certificate);
        }

        unsafe public void Remove(Certificate certificate)
        {
            // A failed native delete throws before the table is touched; a serial missing from the
            // table is ignored by Hashtable.Remove.
            if (Module1.CertDeleteCertificateFromStore(certificate._handle)==0)
                Module1.ThrowStdException();

            certificateList.Remove(certificate.SerialNumber.ToUpper());
        }

        public Certificate this[string serial]
        {
            get
            {
                Certificate cer=null;
                cer=null;
                // Upper-cases the key like Contains does, and returns null for an unknown serial
                // instead of throwing.
                serial=serial.ToUpper();

                if(certificateList.ContainsKey(serial))
                    cer = (Certificate)certificateList[serial];

                return cer;
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            // Enumerates the cached table values, in no fixed order, rather than the native store.
            System.Collections.IEnumerator it =
                certificateList.Values.GetEnumerator();

            return it;
        }


        private System.Collections.Hashtable certificateList;
        private bool releaseContext;
        private uint hProvider;
        private unsafe void* hCertStore;

        /// <summary>
        /// CertCloseStore is imported from crypt32.dll directly here.
        /// </summary>
        [DllImport("crypt32.dll")]
        private static extern unsafe int CertCloseStore(void* hCertStore, uint dwFlags);

    }

    // - CertStore - end
    // - CertificateIEnumerable - begin

    public sealed class CertificateIEnumerable : System.Collections.IEnumerable
    {
        /// <summary>
        /// Keeps only the two handles; the store is read when an enumeration runs.
        /// </summary>
        unsafe internal CertificateIEnumerable(uint hProv, void* hStore)
        {
            hProvider = hProv;
            hCertStore = hStore;
        }

	    /// <summary>
	    /// Each call returns a new enumerator with its own position, so several walks can run side
	    /// by side.
	    /// </summary>
	    unsafe public System.Collections.IEnumerator GetEnumerator()
	    {
            return new CertificateEnumerator(hProvider,hCertStore);
	    }

        private uint hProvider;
        private unsafe void* hCertStore;

    }

    // - CertificateIEnumerable - end
    // - Certificate - begin

    public sealed partial class Certificate
    {
        /// <summary>
        /// Reading the native context into the fields is delegated to Init.
        /// </summary>
        unsafe public Certificate(uint hProvider, _CERT_CONTEXT* context)
        {
            Init(hProvider,context);
        }

	    public KeyUsage KeyUsage
	    {
		    get
		    {
                 return keyUsage;
		    }
	    }

        public int Version
        {
            get
            {
                return _Version;
            }
        }

        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
        }

        public string SignatureAlgorithm
        {
            get
            {
                return _SignatureAlgorithm;
            }
        }

        public System.DateTime NotBefore
        {
            get
            {
                return _NotBefore;
            }
        }

        public System.DateTime NotAfter
        {
            get
            {
                return _NotAfter;
            }
        }

        public string Issuer
        {
            get
            {
                return _Issuer;
            }
        }

        public string Subject
        {
            get
            {
                return _Subject;
            }
        }

        public string PublicKeyAlgorithm
        {
            get
            {
                return _PublicKeyAlgorithm;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that changes it changes what later reads
        /// see; Extensions behaves the same way.
        /// </summary>
        public byte[] PublicKey
        {
            get
            {
                return _PublicKey;
            }
        }

        /// <summary>
        /// A certificate prints as its serial number.
        /// </summary>
        public sealed override string ToString()
        {
            return _SerialNumber;

        }

        /// <summary>
        /// Copies cbCertEncoded bytes from the native encoded buffer into a new array, so a 3-byte
        /// encoding gives a 3-element array; a null buffer pointer returns null.
        /// </summary>
        unsafe public byte[] ToArray()
        {
            unsafe
            {
                byte[] ret=null;
                byte[] pbData=null;
                int cbData = (int)_handle->cbCertEncoded;
                byte* pBuf = _handle->pbCertEncoded;

                if(pBuf!=null)
                {
                    pbData = new System.Byte[cbData];

                    for(int i=0;i<cbData;i++)
                    {				
                        pbData[i] = pBuf[i];
                    }           

                    ret = pbData;
                }
                
                return ret;
            }
        }

        public CertExtension[] Extensions
        {
            get
            {
                return extensions;
            }
        }


        private string _SerialNumber;
        private string _SignatureAlgorithm;
        private string _Issuer;
        private string _Subject;
        private string _PublicKeyAlgorithm;
        private byte[] _PublicKey;
        private DateTime _NotBefore;
        private DateTime _NotAfter;
        private int _Version;
        private CertExtension[] extensions;
        private KeyUsage keyUsage;

        /// <summary>
        /// Native context used by ToArray, CertStore.Add and CertStore.Remove.
        /// </summary>
        unsafe internal _CERT_CONTEXT* _handle;
    }

    // - Certificate - end
    // - CertExtension - begin

    public sealed class CertExtension
    {
        public string Name
        {
            get
            {
                return name;
            }
        }

        public bool Critical
        {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return critical;
            }
        }

        public byte[] Value 
        {
            get
            {
                return value; 
            }

        }

        /// <summary>
        /// Critical is marshaled as a one-byte bool, matching its getter.
        /// </summary>
        internal CertExtension(string name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]bool critical, byte[] value)
        { 
            this.name = name;
            this.critical = critical;
            this.value = value;
        }

        private string name;
        private bool critical;
        private byte[] value;
    }

    // - CertExtension - end

}

#pragma warning restore 0162
