using System;
using System.Runtime.InteropServices;

/// <summary>
/// Start-up state of the native part of the module.
/// </summary>
internal enum __enative_startup_state
  {
  Uninitialized
  }

/// <summary>
/// A type of this module, to reach the module itself.
/// </summary>
internal class ThisModule
  {
  }

/// <summary>
/// The start-up and exit state of the C++ module that Module1 reads. This assembly has no native
/// or per-process initializers, so nothing needs native initialization and nothing is registered
/// in the exit lists.
/// </summary>
internal partial class Module1
  {
  internal static uint __native_dllmain_reason = uint.MaxValue;
  internal static uint __native_vcclrit_reason = uint.MaxValue;
  internal static __enative_startup_state __native_startup_state;

  // Per-process part initialized, native part initialized, native part initialized from the static constructor.
  internal static bool initializedPerProcess;
  internal static bool initializedNative;
  internal static bool initializedNativeFromCctor;
  // Number of domains that use the module.
  internal static int domainCount;

  // The module's exit list: size, begin and end (encoded pointers).
  internal static uint __exit_list_size;
  internal static unsafe delegate*<void>* __onexitbegin_m;
  internal static unsafe delegate*<void>* __onexitend_m;

  // The module has per-process initializers.
  internal static bool HasPerProcess()
    {
    return false;
    }

  // The module has native initializers.
  internal static bool HasNative()
    {
    return false;
    }

  // Initialization in the default domain: the module has no native part to initialize there.
  internal static void InitializeNativeInDefaultDomain()
    {
    }

  internal static unsafe void InitializeLanguageSupport(LanguageSupport *b)
    {
    if (AppDomain.CurrentDomain.IsDefaultAppDomain())
      {
      InitializeDefaultDomain(b);
      }
    RegisterUnloadEvents(b);
    appDomainInitialized = 1;
    }

  // Final teardown, once the last domain has gone.
  internal static unsafe void TearDownModule()
    {
    ExitCallback(null);
    }

  internal static unsafe void SetDomainHandle(object value)
    {
    domainHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

  internal static unsafe void FreeDomainHandle()
    {
    if (domainHandle != null)
      {
      GCHandle.FromIntPtr(new IntPtr(domainHandle)).Free();
      domainHandle = null;
      }
    }

  internal static unsafe void _app_exit_callback()
    {
    if (__exit_list_size_app_domain != 0)
      {
      Marshal.FreeHGlobal(new IntPtr(_decode_pointer(__onexitbegin_app_domain)));
      __exit_list_size_app_domain = 0;
      }
    }

  internal static unsafe void _exit_callback()
    {
    if (__exit_list_size != 0)
      {
      Marshal.FreeHGlobal(new IntPtr(_decode_pointer(__onexitbegin_m)));
      __exit_list_size = 0;
      }
    }

  /// <summary>
  /// The system text for an error code (FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS).
  /// </summary>
  internal static unsafe string GetErrorMessage(uint errorCode)
    {
    char *buffer = stackalloc char[512];
    uint length = FormatMessage(0x1200u, null, errorCode, 0, buffer, 512, null);
    return new string(buffer, 0, (int) length).TrimEnd();
    }
  }
