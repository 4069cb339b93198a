using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
   // Set once the per-process step has run (the module's at-exit list exists); uu clears it.
   [FixedAddressValueType]
   internal static bool nm;

   // Set once the native step has run; uu clears it.
   [FixedAddressValueType]
   internal static bool np;

   // Set when this module started the native C runtime, so uu shuts it down through _cexit.
   [FixedAddressValueType]
   internal static bool nt;

   // Set by ue when the default domain was entered; ud reports it, and uv then runs uu.
   [FixedAddressValueType]
   internal static bool no;

   // How many loads are running; the teardown that brings it to zero runs uv.
   [FixedAddressValueType]
   internal static int nq;

   // The module's at-exit list, stored encoded: begin, end and capacity (see _initatexit_m). The
   // two pointers are void* because Mono cannot load a field of a function pointer type.
   [FixedAddressValueType]
   internal unsafe static void* ob;

   [FixedAddressValueType]
   internal unsafe static void* oc;

   [FixedAddressValueType]
   internal static ulong oa;

   [FixedAddressValueType]
   internal static uint __native_dllmain_reason = uint.MaxValue;

   [FixedAddressValueType]
   internal static __enative_startup_state __native_startup_state;

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* sd(std.bm* p0, [MarshalAs(UnmanagedType.U1)] bool p1, ulong p2);

   /// <summary>
   /// The module's start, run by the runtime when the assembly is loaded: the load sequence (va)
   /// with its failure message kept in a LanguageSupport on the stack, whose handle is always freed.
   /// </summary>
   [ModuleInitializer]
   [SecuritySafeCritical]
   [DebuggerStepThrough]
   internal unsafe static void Start()
   {
      h.LanguageSupport languageSupport;
      uy(&languageSupport);
      try
      {
         va(&languageSupport);
      }
      finally
      {
         uz(&languageSupport);
      }
   }

   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool ua()
   {
      // The module has per-process work: its at-exit list, made by the process step in us.
      return true;
   }

   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool ub()
   {
      // The module has a native half, whose C runtime the native step in us starts.
      return true;
   }

   [SecurityCritical]
   internal static void ue()
   {
      // There is only the current app domain here, so entering the default domain takes no
      // callback; it only records that the default domain's teardown (uu) is due.
      no = true;
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void us(h.LanguageSupport* languageSupport)
   {
      dg* message = (dg*)(void*)languageSupport;
      // Each step stores its failure message before it starts, so va reports the step that threw.
      vd(message, "The C++ module failed to load during vtable initialization.\n");
      // Managed code has no vtables to fix up; the step is only marked.
      ui();
      if (uc())
      {
         un(languageSupport);
      }
      vd(message, "The C++ module failed to load during native initialization.\n");
      uj();
      // The C runtime is started once; nt records that this module started it.
      if (__native_startup_state == __enative_startup_state.__uninitialized)
      {
         __native_startup_state = __enative_startup_state.__initialized;
         nt = true;
      }
      np = true;
      vd(message, "The C++ module failed to load during process initialization.\n");
      uk();
      // The module's at-exit list is made once; _exit_callback frees it.
      if (!nm)
      {
         _initatexit_m();
         nm = true;
      }
      vd(message, "The C++ module failed to load during appdomain initialization.\n");
      ul();
      // The app domain's at-exit list; _app_exit_callback frees it.
      _initatexit_app_domain();
      // The module is loaded: from now on one unload event (uw) tears it down.
      nk = 1;
      ur(languageSupport);
   }

   [SecurityCritical]
   internal unsafe static void uv()
   {
      // The default domain's teardown runs only if ue entered it. Then the module counts as not
      // loaded, so a later load sets up and tears down again.
      if (ud())
      {
         uu(null);
         no = false;
      }
      uf();
      ug();
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void vi(object value)
   {
      // oe keeps the lock object through a GCHandle in its IntPtr form, as vg reads it back.
      oe = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
   }

   [SecuritySafeCritical]
   [DebuggerStepThrough]
   internal static object vj()
   {
      // Null while oe holds no handle.
      ValueType handle = vg();
      return handle == null ? null : ((GCHandle)handle).Target;
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void vk()
   {
      // Frees the handle and clears oe, so vl reports no lock object until vm makes a new one.
      if (oe != null)
      {
         GCHandle.FromIntPtr(new IntPtr(oe)).Free();
         oe = null;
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
         // Gives back the lock count that _initatexit_app_domain took through vt.
         vu();
      }
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void _exit_callback()
   {
      if (ob != null)
      {
         _run_exit_list(ob, oc);
         ob = null;
         oc = null;
         oa = 0uL;
         // Gives back the lock count that _initatexit_m took through vt.
         vu();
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

namespace h
{
   internal class ThisModule { }
}
