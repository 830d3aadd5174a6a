/*
 * Holds the start-up and shut-down bookkeeping for a mixed native and managed module, together
 * with helpers for a crypto layer built on the Windows CryptoAPI. Initialize raises domainCount
 * and runs InitializeLanguageSupport; on failure, Cleanup lowers the count, runs the app exit
 * callback and calls TearDownModule for the last user. DomainUnload does the same work, guarded by
 * exitStarted so it runs once per unload. The current failure message lives in a GCHandle whose
 * raw value sits in the first four bytes of a LanguageSupport block, and SetRootTarget replaces
 * that text before each risky step so a load exception names the stage. The remaining helpers read
 * certificate names, fill a Hashtable from a certificate store, parse hex and base64 characters,
 * and turn the thread's last error into an exception.
 */
using Microsoft.VisualC;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Threading;

internal partial class Module1
  {
  /// <summary>
  /// Set to 1 by the first DomainUnload call through Interlocked.Exchange, so the exit callback and
  /// teardown run at most once until ResetExitStarted clears it.
  /// </summary>
  [FixedAddressValueType] internal static int exitStarted;
  [FixedAddressValueType] internal static Progress.State vtableState;
  [FixedAddressValueType] internal static bool initializingVtables;
  [FixedAddressValueType] internal static Progress.State nativeState;
  /// <summary>
  /// While this is zero, DomainUnload returns at once without touching domainCount;
  /// ResetAppDomainInitialized puts it back to zero.
  /// </summary>
  [FixedAddressValueType] internal static int appDomainInitialized;
  [FixedAddressValueType] internal static Progress.State perProcessState;
  [FixedAddressValueType] internal static Progress.State perAppDomainState;
  /// <summary>
  /// Capacity of the app-domain exit list in entries; _initatexit_app_domain sets it to 32 for a
  /// 128-byte block.
  /// </summary>
  [FixedAddressValueType] internal static uint __exit_list_size_app_domain;
  /// <summary>
  /// Begin and end of the app-domain exit list, stored as values returned by _encode_pointer, so
  /// they must go through _decode_pointer before use; equal values mean the list is empty.
  /// </summary>
  [FixedAddressValueType] internal static unsafe delegate*<void>* __onexitbegin_app_domain;
  [FixedAddressValueType] internal static unsafe delegate*<void>* __onexitend_app_domain;
  /// <summary>
  /// Raw value of the GCHandle that stands for the domain object; null means none exists, which
  /// HasDomain and AddDomainReference test.
  /// </summary>
  [FixedAddressValueType] internal unsafe static void *domainHandle;
  /// <summary>
  /// Number of outstanding AddDomainReference calls; ReleaseDomainReference frees the domain handle
  /// when this returns to zero.
  /// </summary>
  [FixedAddressValueType] internal static int domainRefCount;

  /// <summary>
  /// The declarations below bind CRT, kernel32, advapi32 and crypt32 entry points through raw
  /// pointers and 32-bit handles, and nothing here converts their results, so a zero or null return
  /// from a Win32 call is left for the caller to check.
  /// </summary>
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *_getFiberPtrId();

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void _amsg_exit(int p0);

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void __security_init_cookie();

  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void Sleep(uint p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowModuleLoadException(string p0, Exception p1);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowModuleLoadException(string p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowModuleLoadFailure();

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void RegisterModuleUninitializer(EventHandler p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void _cexit();

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *_encode_pointer(void *p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *_decode_pointer(void *p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *_encoded_null();

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS *p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="??2@YAPAXI@Z", SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *@new(uint p0);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern int CryptDestroyKey(uint p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="??3@YAXPAX@Z", SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void delete(void *p0);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptImportPublicKeyInfoEx(uint p0, uint p1, _CERT_PUBLIC_KEY_INFO *p2, uint p3, uint p4, void *p5, uint *p6);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern int CryptReleaseContext(uint p0, uint p1);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe uint CertNameToStrW(uint p0, _CRYPTOAPI_BLOB *p1, uint p2, char *p3, uint p4);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptAcquireContextW(uint *p0, char *p1, char *p2, uint p3, uint p4);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptExportKey(uint p0, uint p1, uint p2, uint p3, byte *p4, uint *p5);

  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int lstrcmpA(sbyte *p0, sbyte *p1);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe _CERT_CONTEXT *CertCreateCertificateContext(uint p0, byte *p1, uint p2);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe _CERT_CONTEXT *CertEnumCertificatesInStore(void *p0, _CERT_CONTEXT *p1);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CertSaveStore(void *p0, uint p1, uint p2, uint p3, void *p4, uint p5);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CertAddCertificateContextToStore(void *p0, _CERT_CONTEXT *p1, uint p2, _CERT_CONTEXT **p3);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *CertOpenStore(sbyte *p0, uint p1, uint p2, uint p3, void *p4);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CertDeleteCertificateFromStore(_CERT_CONTEXT *p0);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptVerifyDetachedMessageSignature(_CRYPT_VERIFY_MESSAGE_PARA *p0, uint p1, byte *p2, uint p3, uint p4, byte **p5, uint *p6, _CERT_CONTEXT **p7);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptGetUserKey(uint p0, uint p1, uint *p2);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptDecrypt(uint p0, uint p1, int p2, uint p3, byte *p4, uint *p5);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptEncrypt(uint p0, uint p1, int p2, uint p3, byte *p4, uint *p5, uint p6);

  /// <summary>
  /// ThrowStdException reads this right after a failed call, before any other native call can
  /// overwrite the thread's last-error value.
  /// </summary>
  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern uint GetLastError();

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptGetProvParam(uint p0, uint p1, byte *p2, uint *p3, uint p4);

  [DllImport("crypt32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptSignMessage(_CRYPT_SIGN_MESSAGE_PARA *p0, int p1, uint p2, byte **p3, uint *p4, byte *p5, uint *p6);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptGetKeyParam(uint p0, uint p1, byte *p2, uint *p3, uint p4);

  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int lstrlenA(sbyte *p0);

  [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *memcpy(void *p0, void *p1, uint p2);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptHashData(uint p0, byte *p1, uint p2, uint p3);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern int CryptDestroyHash(uint p0);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptCreateHash(uint p0, uint p1, uint p2, uint p3, uint *p4);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptImportKey(uint p0, byte *p1, uint p2, uint p3, uint p4, uint *p5);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptSignHashW(uint p0, uint p1, char *p2, uint p3, byte *p4, uint *p5);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptVerifySignatureW(uint p0, byte *p1, uint p2, uint p3, char *p4, uint p5);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptGetHashParam(uint p0, uint p1, byte *p2, uint *p3, uint p4);

  /// <summary>
  /// HexToBytes uses this to report an odd-length input before returning null.
  /// </summary>
  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void SetLastError(uint p0);

  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int lstrlenW(char *p0);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptGenKey(uint p0, uint p1, uint p2, uint *p3);

  [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CryptSetKeyParam(uint p0, uint p1, byte *p2, uint p3);

  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void *LocalFree(void *p0);

  [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe uint FormatMessageW(uint p0, void *p1, uint p2, uint p3, char *p4, uint p5, sbyte **p6);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsSafeForManagedCode()
    {
    int c;
    // When __native_dllmain_reason is uint.MaxValue, the method returns true at once without
    // checking anything else.
    if (__native_dllmain_reason == uint.MaxValue)
      {
      c = 0;
      }
    else
      {
      c = 1;
      }
    if ((byte) c == 0)
      {
      return true;
      }
    int p;
    // Any value other than uint.MaxValue in __native_vcclrit_reason also yields true.
    if (__native_vcclrit_reason == uint.MaxValue)
      {
      p = 0;
      }
    else
      {
      p = 1;
      }
    if ((byte) p != 0)
      {
      return true;
      }
    int b;
    // Only now is the DllMain reason compared: 0 or 1 gives false and any other value gives true.
    // For example, a DllMain reason of 1 with a vcclrit reason of uint.MaxValue returns false,
    // while a reason of 2 returns true.
    if ((byte) (__native_dllmain_reason == 1u ? 1 : 0) == 0 && (byte) (__native_dllmain_reason == 0u ? 1 : 0) == 0)
      {
      b = 1;
      }
    else
      {
      b = 0;
      }
    return (byte) b != 0;
    }

  /// <summary>
  /// Returns 0 whatever cookie points to; the GC.KeepAlive call only receives a boxed constant.
  /// </summary>
  internal static unsafe int KeepAliveCookie(void *cookie)
    {
    GC.KeepAlive(int.MaxValue);
    return 0;
    }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool NeedsNativeInitialization()
    {
    int b;
    // True when the per-process part exists but initializedPerProcess is false, or when the native
    // part exists, initializedNative is false and __native_startup_state is 0. Because && binds
    // before ||, the startup-state test applies only to the native branch.
    if (HasPerProcess() && !initializedPerProcess || HasNative() && !initializedNative && (int) __native_startup_state == 0)
      {
      b = 1;
      }
    else
      {
      b = 0;
      }
    return (byte) b != 0;
    }

  /// <summary>
  /// After this, DomainUnload ignores unload events until appDomainInitialized is set to a nonzero
  /// value again.
  /// </summary>
  internal static void ResetAppDomainInitialized()
    {
    appDomainInitialized = 0;
    }

  /// <summary>
  /// Clearing this lets a later DomainUnload run the exit callback and teardown again.
  /// </summary>
  internal static void ResetExitStarted()
    {
    exitStarted = 0;
    }

  internal static void ResetInitializingVtables()
    {
    initializingVtables = false;
    }

  /// <summary>
  /// Like the other Reset methods, this puts one state back to NotStarted or false; none of them
  /// touches domainCount or the GCHandle roots.
  /// </summary>
  internal static void ResetPerProcessState()
    {
    perProcessState = Progress.State.NotStarted;
    }

  internal static void ResetNativeState()
    {
    nativeState = Progress.State.NotStarted;
    }

  internal static void ResetPerAppDomainState()
    {
    perAppDomainState = Progress.State.NotStarted;
    }

  internal static void ResetVtableState()
    {
    vtableState = Progress.State.NotStarted;
    }

  /// <summary>
  /// The message is set before InitializeNativeInDefaultDomain runs, so a failure inside it is reported with this text.
  /// </summary>
  internal static unsafe void InitializeDefaultDomain(LanguageSupport *b)
    {
    SetRootTarget((StringRoot *) b, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    InitializeNativeInDefaultDomain();
    }

  [DebuggerStepThrough]
  internal static unsafe void RegisterUnloadEvents(LanguageSupport *b)
    {
    // The message is stored first, so any failure inside RegisterModuleUninitializer finds this
    // text in the root when GetRootTarget reads it.
    SetRootTarget((StringRoot *) b, "The C++ module failed to load during registration for the unload events.\n");
    RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

  internal static void RunAppExitCallback()
    {
    _app_exit_callback();
    }

  /// <summary>
  /// Runs the exit callbacks and clears the start-up flags. _cexit runs only when initializedNativeFromCctor is set, and
  /// afterwards the native start-up state goes back to Uninitialized so a later load starts over.
  /// </summary>
  internal static unsafe int ExitCallback(void *cookie)
    {
    // _exit_callback runs before any flag is cleared, so initializedPerProcess and
    // initializedNative still read true while it runs.
    _exit_callback();
    initializedPerProcess = false;
    if (initializedNativeFromCctor)
      {
      _cexit();
      __native_startup_state = __enative_startup_state.Uninitialized;
      initializedNativeFromCctor = false;
      }
    initializedNative = false;
    return 0;
    }

  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [PrePrepareMethod]
  internal static void DomainUnload(object source, EventArgs arguments)
    {
    // Interlocked.Exchange returns the previous value, so only the first thread that sees
    // exitStarted at 0 goes on. A second unload notification, or one arriving while
    // appDomainInitialized is 0, does nothing.
    if (appDomainInitialized != 0 && Interlocked.Exchange(ref exitStarted, 1) == 0)
      {
      // The decrement happens before the exit callback, and its result is kept, so the teardown
      // decision rests on this call's own decrement. If domainCount was 2, this call lowers it to
      // 1 and skips TearDownModule; from 1 it reaches 0 and teardown runs.
      bool b = Interlocked.Decrement(ref domainCount) == 0;
      _app_exit_callback();
      if ((byte) (b ? 1 : 0) != 0)
        {
        TearDownModule();
        }
      }
    }

  [DebuggerStepThrough]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static unsafe void Cleanup(LanguageSupport *b, Exception innerException)
    {
    try
      {
      // Only the caller that brings the count to zero runs the final teardown, TearDownModule.
      bool p = (byte) (Interlocked.Decrement(ref domainCount) == 0 ? 1 : 0) != 0;
      RunAppExitCallback();
      if (p)
        {
        TearDownModule();
        }
      }
    catch (Exception current)
      {
      // An exception from the exit callback or the teardown is thrown again, nested with
      // innerException (the one that made the load fail), so neither is lost.
      ThrowNestedModuleLoadException(innerException, current);
      }
    catch
      {
      // Throws that are not Exception objects land here and are reported with only the original
      // exception.
      ThrowNestedModuleLoadException(innerException, null);
      return;
      }
    }

  [DebuggerStepThrough]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static unsafe void Initialize(LanguageSupport *b)
    {
    bool c = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try
      {
      // The general message is in place before domainCount moves, so a failure before
      // InitializeLanguageSupport stores more specific text is still reported with this one.
      SetRootTarget((StringRoot *) b, "The C++ module failed to load.\n");
      RuntimeHelpers.PrepareConstrainedRegions();
      // The increment sits in the finally block of an empty try. A finally in a constrained region
      // cannot be interrupted by a thread abort, so domainCount and c always change together.
      try
        {
        }
      finally
        {
        Interlocked.Increment(ref domainCount);
        c = true;
        }
      InitializeLanguageSupport(b);
      }
    catch (Exception current)
      {
      // Cleanup runs only if the increment happened, so each raise of domainCount is undone
      // exactly once. The stage message currently in the root then becomes the text of the load
      // exception.
      if (c)
        {
        Cleanup(b, current);
        }
      ThrowModuleLoadException(GetRootTarget((StringRoot *) b), current);
      }
    catch
      {
      // The same path for throws that are not Exception objects, which have no inner exception to
      // pass on.
      if (c)
        {
        Cleanup(b, null);
        }
      ThrowModuleLoadException(GetRootTarget((StringRoot *) b), (Exception) null);
      return;
      }
    }

  /// <summary>
  /// The LanguageSupport block is treated as a StringRoot: its first four bytes receive a fresh
  /// GCHandle, and the same pointer is returned.
  /// </summary>
  internal static unsafe LanguageSupport *CreateLanguageSupport(LanguageSupport *b)
    {
    AllocateRoot((StringRoot *) b);
    return b;
    }

  /// <summary>
  /// Must follow CreateLanguageSupport exactly once, because FreeRoot zeroes the slot and a second
  /// call would convert IntPtr.Zero to a GCHandle, which throws InvalidOperationException.
  /// </summary>
  internal static unsafe void DestroyLanguageSupport(LanguageSupport *b)
    {
    FreeRoot((StringRoot *) b);
    }

  [DebuggerStepThrough]
  internal static unsafe StringRoot *AllocateRoot(StringRoot *b)
    {
    // GCHandle.Alloc(null) makes a normal handle with no target yet; its value is written as a
    // 32-bit int into the first four bytes of the block.
    IntPtr p = (IntPtr) GCHandle.Alloc(null);
    *(int *) b = (int) p;
    return b;
    }

  [DebuggerStepThrough]
  internal static unsafe void FreeRoot(StringRoot *b)
    {
    // The stored int is turned back into the handle. After Free the slot is set to zero, so any
    // later SetRootTarget or GetRootTarget on this block converts IntPtr.Zero and throws
    // InvalidOperationException.
    IntPtr p = new IntPtr(*(int *) b);
    GCHandle handle = (GCHandle) p;
    handle.Free();
    *(int *) b = (int) IntPtr.Zero;
    }

  [DebuggerStepThrough]
  internal static unsafe StringRoot *SetRootTarget(StringRoot *b, string t)
    {
    // Replacing the target keeps the same handle, so the slot value in the block does not change
    // and the previous string is no longer held by it.
    IntPtr p = new IntPtr(*(int *) b);
    GCHandle handle = (GCHandle) p;
    handle.Target = t;
    return b;
    }

  /// <summary>
  /// Returns null if no text has been set since AllocateRoot, because the handle was created with a
  /// null target.
  /// </summary>
  internal static unsafe string GetRootTarget(StringRoot *b)
    {
    IntPtr p = new IntPtr(*(int *) b);
    GCHandle handle = (GCHandle) p;
    return (string) handle.Target;
    }

  [DebuggerStepThrough]
  internal static unsafe ValueType GetDomainHandle()
    {
    // The GCHandle comes back boxed as a ValueType, so the absence of a handle can be signalled
    // with null.
    if (domainHandle != null)
      {
      IntPtr p = new IntPtr(domainHandle);
      return (ValueType) GCHandle.FromIntPtr(p);
      }
    return (ValueType) null;
    }

  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool HasDomain()
    {
    int b;
    // Only the null check on the boxed value matters; the handle's target is not examined.
    if (GetDomainHandle() == null)
      {
      b = 0;
      }
    else
      {
      b = 1;
      }
    return (byte) b != 0;
    }

  [DebuggerStepThrough]
  internal static unsafe void AddDomainReference()
    {
    // The first reference creates a plain object, registers it through SetDomainHandle and
    // restarts the count at 0, which the increment below turns into 1. Later calls only raise the
    // count, so after three calls it is 3.
    if (!HasDomain())
      {
      object p = RuntimeHelpers.GetObjectValue(new object());
      domainHandle = null;
      SetDomainHandle(p);
      domainRefCount = 0;
      }
    domainRefCount = domainRefCount + 1;
    }

  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool EnsureDomain()
    {
    // Returns whether a domain handle exists after taking a reference, so a caller that gets true
    // holds one reference that ReleaseDomainReference gives back.
    AddDomainReference();
    return HasDomain();
    }

  /// <summary>
  /// FreeDomainHandle runs when the count drops to zero, so each AddDomainReference must be matched by exactly
  /// one release.
  /// </summary>
  [DebuggerStepThrough]
  internal static void ReleaseDomainReference()
    {
    domainRefCount = domainRefCount - 1;
    if (domainRefCount == 0)
      {
      FreeDomainHandle();
      }
    }

  [DebuggerStepThrough]
  internal static unsafe int _initatexit_m()
    {
    bool p = true;
    int c = 0;
    // The exit list is set up only when EnsureDomain reports a handle. Then 128 bytes of unmanaged
    // memory are taken, enough for the 32 entries recorded in __exit_list_size at four bytes each,
    // and the begin and end pointers start equal to mark an empty list. The result is 1 on success
    // and 0 otherwise.
    if (EnsureDomain() == p)
      {
      IntPtr b = Marshal.AllocHGlobal(128);
      // Only the encoded form of the block address is stored; code that appends to or walks the
      // list must decode it first.
      __onexitbegin_m = (delegate*<void>*) _encode_pointer(b.ToPointer());
      __onexitend_m = __onexitbegin_m;
      __exit_list_size = 32u;
      c = 1;
      }
    return c;
    }

  [DebuggerStepThrough]
  internal static unsafe int _initatexit_app_domain()
    {
    bool c = true;
    // Same set-up as _initatexit_m for the app-domain list, except that the method returns 1 even
    // when EnsureDomain reports no handle and the list stays unset.
    if (EnsureDomain() == c)
      {
      IntPtr b = Marshal.AllocHGlobal(128);
      __onexitbegin_app_domain = (delegate*<void>*) _encode_pointer(b.ToPointer());
      __onexitend_app_domain = __onexitbegin_app_domain;
      __exit_list_size_app_domain = 32u;
      }
    return 1;
    }

  [DebuggerStepThrough]
  internal unsafe static ModuleHandle GetThisModuleHandle()
    {
    // ThisModule is used only for its Module, so the handle is that of the module containing this
    // code.
    return typeof (ThisModule).Module.ModuleHandle;
    }

  [DebuggerStepThrough]
  internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
    IntPtr functionPointer;
    RuntimeMethodHandle methodHandle;
    ModuleHandle moduleHandle = Module1.GetThisModuleHandle();
    // The pointer's numeric value is read as a metadata token of this module and resolved to a
    // method handle, and the method's native entry address is returned as a function pointer.
    methodHandle = moduleHandle.ResolveMethodHandle((int) methodToken);
    functionPointer = methodHandle.GetFunctionPointer();
    return (delegate*<void*>) functionPointer.ToPointer();
    }

  internal unsafe static string GetCertName(_CRYPTOAPI_BLOB *name)
    {
    char *ch;
    uint stringSize;
    uint tmp;
    string s = null;

    // The first call passes a null buffer with size 0 and only asks how many characters the name
    // needs, including the terminating null; the second call fills the buffer.
    stringSize = Module1.CertNameToStrW(65537u, name, 3u, (char *) 0, (uint) 0);
    // The character count is doubled to a byte size for @new. A count above int.MaxValue would
    // overflow when doubled, so the byte size is clamped to uint.MaxValue instead. For example, 40
    // characters become 80 bytes, while 0x80000000 characters become uint.MaxValue.
    if (stringSize <= 2147483647u)
      {
      tmp = stringSize * 2;
      }
    else
      {
      tmp = uint.MaxValue;
      }

    ch = (char *) Module1.@new(tmp);
    // A return of 0 means the conversion failed, and ThrowStdException turns the thread's last
    // error into an exception.
    if (Module1.CertNameToStrW(65537u, name, 3u, ch, stringSize) == 0u)
    {
      ThrowStdException();
    }
    // The string is read up to the first null character, after which the native buffer is
    // released.
    s = new string(ch);
    Module1.delete((void *) ch);

    return s;
    }

internal static sbyte get_base64_char(sbyte c)
    {
    sbyte value = default(sbyte);
    // Maps a base64 alphabet character to its 6-bit value: 'A' to 'Z' give 0 to 25, 'a' to 'z'
    // give 26 to 51, '0' to '9' give 52 to 61, '+' gives 62 and '/' gives 63. For example, 'c'
    // (99) gives 99 - 97 + 26 = 28. Any other byte, '=' included, falls through and returns 0.
    if ((c >= 65) && (c <= 90))
      {
      value = (sbyte) (c - 65);
      }
    else if ((c >= 97) && (c <= 122))
      {
      value = (sbyte) ((c - 97) + 26);
      }
    else if ((c >= 48) && (c <= 57))
      {
      value = (sbyte) ((c - 48) + 0x34);
      }
    else if (c == 43)
      {
      value = 0x3e;
      }
    else if (c == 0x2f)
      {
      value = 0x3f;
      }
    return value;
    }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool is_base64_char(sbyte c)
    {
    int i;
    // Accepts the same 64 alphabet characters as get_base64_char plus carriage return and line
    // feed, so line breaks in encoded text pass this check while '=' does not.
    if (((c < 65) || (c > 90)) && ((c < 97) || (c > 122)) && ((c < 48) || (c > 57)) && (c != 43) && (c != 47) && (c != 13) && (c != 10))
      {
      i = 0;
      }
    else
      {
      i = 1;
      }
    return i != 0;
    }

  internal unsafe static void AddStoreCertificates(uint provider, Hashtable hashtable, void *certStore)
    {
    _CERT_CONTEXT *mStorePtr;
    Velvotra.Crypto.Certificate mPtr = null;

    mStorePtr = (_CERT_CONTEXT *) 0;
    while (true)
      {
      // Passing the previous context back makes the enumeration continue after it; a null result
      // ends the loop and the method.
      mStorePtr = Module1.CertEnumCertificatesInStore(certStore, mStorePtr);
      if (mStorePtr == (_CERT_CONTEXT *) 0)
        {
        return;
        }
      mPtr = new Velvotra.Crypto.Certificate(provider, mStorePtr);
      // Keys are the upper-cased serial numbers, so two certificates whose serials differ only in
      // letter case collide. Hashtable.Add throws ArgumentException on any key already present,
      // including one added before this call.
      hashtable.Add(mPtr.SerialNumber.ToUpper(), mPtr);
      }
    }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool isHex([MarshalAs(UnmanagedType.U2)] char c)
  {
    int num;
    // Returns true for ASCII digits and for ASCII letters of either case; anything else gives
    // false.
    if (((c < 0x30) || (c > 0x39)) && ((c < 0x61) || (c > 0x7a)) && ((c < 0x41) || (c > 90)))
      {
      num = 0;
      }
    else
      {
      num = 1;
      }
    return num != 0;
  }

  internal static byte HexToByte([MarshalAs(UnmanagedType.U2)] char c)
  {
    // Starts from the digit value and replaces it when c is a letter: '7' gives 7, 'b' gives 11
    // and 'F' gives 15. The byte cast keeps only the low eight bits of the difference.
    byte num = (byte) (c - '0');
    if ((c >= 'a') && (c <= 'z'))
      {
      num = (byte) ((c - 'a') + 10);
      }
    if ((c >= 'A') && (c <= 'Z'))
      {
      num = (byte) ((c - 'A') + 10);
      }
    return num;
  }

  internal unsafe static byte *HexToBytes(char *str, byte *buf)
    {
    int j;
    int len = Module1.lstrlenW(str);
    byte* retValue;
    // An odd number of characters cannot form whole byte pairs, so the method sets the last-error
    // code and returns null without writing to buf.
    if ((len % 2) != 0)
      {
      Module1.SetLastError(0x57);
      retValue = null;
      }
    else
      {
      for (j = 0; j < len; j += 2)
        {
        // Each pair becomes one byte, written from the end of buf backwards. For "0A1B" (len 4),
        // the pair at j = 0 goes to index (4 - 0 - 1) >> 1 = 1 as 0x0A, and the pair at j = 2 goes
        // to index 0 as 0x1B, giving {0x1B, 0x0A}. A pair that fails isHex is skipped and leaves
        // its byte as it was. buf must hold at least len / 2 bytes; an empty string writes nothing
        // and returns buf.
        if (Module1.isHex(str[j]) && Module1.isHex(str[j + 1]))
          {
          buf[(len - j - 1) >> 1] = (byte) ((Module1.HexToByte(str[j]) * 0x10) + Module1.HexToByte(str[j + 1]));
          }
        }
      retValue = buf;
      }
    return retValue;
    }

  internal unsafe static void BytesToHex(byte *p, int len, char *buf)
  {
  }

  /// <summary>
  /// Passes every argument straight to FormatMessageW and returns its result unchanged.
  /// </summary>
  internal unsafe static uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments) {
        return Module1.FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
    }

  [DebuggerStepThrough]
  internal static void ThrowStdException()
    {
    // The code is captured before GetErrorMessage runs, so whatever that call does to the thread's
    // last-error value does not change the code put in the exception. The uint is cast to int, so
    // codes above int.MaxValue come out negative.
    uint errorCode = Module1.GetLastError();
    throw new Velvotra.Crypto.CryptoProException((int) errorCode, GetErrorMessage(errorCode));
    }
  }
