using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
   // Set once the per-process step has run (the module's at-exit list exists); DefaultDomainExit
   // clears it.
   [FixedAddressValueType]
   internal static bool __per_process_initialized;

   // Set once the native step has run; DefaultDomainExit clears it.
   [FixedAddressValueType]
   internal static bool __native_initialized;

   // Set when this module started the native C runtime, so DefaultDomainExit shuts it down through
   // _cexit.
   [FixedAddressValueType]
   internal static bool __native_runtime_started;

   // Set by EnterDefaultDomain when the default domain was entered; IsDefaultDomainEntered reports
   // it, and UninitializeModule then runs DefaultDomainExit.
   [FixedAddressValueType]
   internal static bool __default_domain_entered;

   // How many loads are running; the teardown that brings it to zero runs UninitializeModule.
   [FixedAddressValueType]
   internal static int __load_count;

   // The module's at-exit list, stored encoded: begin, end and capacity (see _initatexit_m). The
   // two pointers are void* because Mono cannot load a field of a function pointer type.
   [FixedAddressValueType]
   internal unsafe static void* __onexitbegin_m;

   [FixedAddressValueType]
   internal unsafe static void* __onexitend_m;

   [FixedAddressValueType]
   internal static ulong __exit_list_size_m;

   [FixedAddressValueType]
   internal static uint __native_dllmain_reason = uint.MaxValue;

   [FixedAddressValueType]
   internal static __enative_startup_state __native_startup_state;

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* sd(std.bm* p0, [MarshalAs(UnmanagedType.U1)] bool p1, ulong p2);

   /// <summary>
   /// The module's start, run by the runtime when the assembly is loaded: the load sequence
   /// (LoadModule) with its failure message kept in a LanguageSupport on the stack, whose handle
   /// is always freed.
   /// </summary>
   [ModuleInitializer]
   [SecuritySafeCritical]
   [DebuggerStepThrough]
   internal unsafe static void Start()
   {
      CrtImplementationDetails.LanguageSupport languageSupport;
      LanguageSupportInit(&languageSupport);
      try
      {
         LoadModule(&languageSupport);
      }
      finally
      {
         LanguageSupportFree(&languageSupport);
      }
   }

   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool HasPerProcess()
   {
      // The module has per-process work: its at-exit list, made by the process step in
      // RunLoadSteps.
      return true;
   }

   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool HasNative()
   {
      // The module has a native half, whose C runtime the native step in RunLoadSteps starts.
      return true;
   }

   [SecurityCritical]
   internal static void EnterDefaultDomain()
   {
      // There is only the current app domain here, so entering the default domain takes no
      // callback; it only records that the default domain's teardown (DefaultDomainExit) is due.
      __default_domain_entered = true;
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void RunLoadSteps(CrtImplementationDetails.LanguageSupport* languageSupport)
   {
      MessageHandle* message = (MessageHandle*)(void*)languageSupport;
      // Each step stores its failure message before it starts, so LoadModule reports the step
      // that threw.
      MessageHandleSet(message, "The C++ module failed to load during vtable initialization.\n");
      // Managed code has no vtables to fix up; the step is only marked.
      MarkVtablesExecuting();
      if (IsInitializationPending())
      {
         InitializeDefaultDomain(languageSupport);
      }
      MessageHandleSet(message, "The C++ module failed to load during native initialization.\n");
      MarkNativeExecuting();
      // The C runtime is started once; __native_runtime_started records that this module
      // started it.
      if (__native_startup_state == __enative_startup_state.__uninitialized)
      {
         __native_startup_state = __enative_startup_state.__initialized;
         __native_runtime_started = true;
      }
      __native_initialized = true;
      MessageHandleSet(message, "The C++ module failed to load during process initialization.\n");
      MarkPerProcessExecuting();
      // The module's at-exit list is made once; _exit_callback frees it.
      if (!__per_process_initialized)
      {
         _initatexit_m();
         __per_process_initialized = true;
      }
      MessageHandleSet(message, "The C++ module failed to load during appdomain initialization.\n");
      MarkPerAppDomainExecuting();
      // The app domain's at-exit list; _app_exit_callback frees it.
      _initatexit_app_domain();
      // The module is loaded: from now on one unload event (OnModuleUnload) tears it down.
      __module_loaded = 1;
      RegisterUnloadHandler(languageSupport);
   }

   [SecurityCritical]
   internal unsafe static void UninitializeModule()
   {
      // The default domain's teardown runs only if EnterDefaultDomain entered it. Then the module
      // counts as not loaded, so a later load sets up and tears down again.
      if (IsDefaultDomainEntered())
      {
         DefaultDomainExit(null);
         __default_domain_entered = false;
      }
      ClearModuleLoaded();
      ClearModuleUnloading();
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void SetLockObject(object value)
   {
      // __lock_handle keeps the lock object through a GCHandle in its IntPtr form, as
      // GetLockHandle reads it back.
      __lock_handle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
   }

   [SecuritySafeCritical]
   [DebuggerStepThrough]
   internal static object GetLockObject()
   {
      // Null while __lock_handle holds no handle.
      ValueType handle = GetLockHandle();
      return handle == null ? null : ((GCHandle)handle).Target;
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void FreeLockObject()
   {
      // Frees the handle and clears __lock_handle, so IsLockObjectSet reports no lock object until
      // AddLockUser makes a new one.
      if (__lock_handle != null)
      {
         GCHandle.FromIntPtr(new IntPtr(__lock_handle)).Free();
         __lock_handle = null;
      }
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void _app_exit_callback()
   {
      if (__onexitbegin_app_domain != null)
      {
         _run_exit_list(__onexitbegin_app_domain, __onexitend_app_domain);
         __onexitbegin_app_domain = null;
         __onexitend_app_domain = null;
         __exit_list_size_app_domain = 0uL;
         // Gives back the lock count that _initatexit_app_domain took through TryAddLockUser.
         ReleaseLockUser();
      }
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void _exit_callback()
   {
      if (__onexitbegin_m != null)
      {
         _run_exit_list(__onexitbegin_m, __onexitend_m);
         __onexitbegin_m = null;
         __onexitend_m = null;
         __exit_list_size_m = 0uL;
         // Gives back the lock count that _initatexit_m took through TryAddLockUser.
         ReleaseLockUser();
      }
   }

   /// <summary>
   /// Runs an at-exit list from its last entry to its first, each entry decoded with
   /// DecodePointer, then frees the list. Both bounds are passed encoded, as the lists keep them.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void _run_exit_list(void* begin, void* end)
   {
      void** first = (void**)DecodePointer(begin);
      for (void** entry = (void**)DecodePointer(end); entry > first; )
      {
         entry--;
         ((delegate*<void>)DecodePointer(*entry))();
      }
      Marshal.FreeHGlobal(new IntPtr(first));
   }
}

namespace System.Runtime.CompilerServices
{
   // net48 lacks the attribute; the C# compiler only needs one with this name.
   [AttributeUsage(AttributeTargets.Method, Inherited = false)]
   internal sealed class ModuleInitializerAttribute : Attribute
   {
   }
}

namespace CrtImplementationDetails
{
   internal class ThisModule { }
}
