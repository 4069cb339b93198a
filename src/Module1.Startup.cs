using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
   internal static bool nm;
   internal static bool np;
   internal static bool nt;
   internal static bool no;
   internal static int nq;
   internal unsafe static void* ob;
   internal unsafe static void* oc;
   internal static ulong oa;
   internal static uint __native_dllmain_reason = uint.MaxValue;
   internal static __enative_startup_state __native_startup_state;

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* sd(std.bm* p0, [MarshalAs(UnmanagedType.U1)] bool p1, ulong p2);

   internal static bool ua() { return false; }
   internal static bool ub() { return false; }
   internal static void ue() { }
   internal unsafe static void us(h.LanguageSupport* languageSupport) { }
   internal static void uv() { }
   internal static void vi(object value) { }
   internal static object vj() { return null; }
   internal static void vk() { }
   internal static void _app_exit_callback() { }
   internal static void _exit_callback() { }
}

namespace h
{
   internal class ThisModule { }
}
