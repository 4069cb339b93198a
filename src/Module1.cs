/*
 * Declares the managed entry points into a native scanner library and two KERNEL32 functions,
 * wraps some of them in small forwarding helpers, and holds the load, unload and locking state of
 * this module. GCHandle slots, stored as 64-bit values inside unmanaged memory, let native
 * structures refer to managed objects: ScannerHandle slots hold a DentalScannerSNXBlue object, and
 * MessageHandle slots at the start of a LanguageSupport block hold the text reported when loading
 * fails. LoadModule counts a load in __load_count, runs RunLoadSteps, and on failure undoes the
 * count through CleanupFailedLoad before throwing ModuleLoadException. OnModuleUnload makes the
 * matching decrement once and tears down when the count reaches zero. A reference-counted lock
 * object guards setup of the at-exit lists, whose begin pointers are stored encoded. Every static
 * field carries FixedAddressValueType, so its address does not move while the module is loaded.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
   /// <summary>
   /// Set to __C_executing by MarkVtablesExecuting. The other Progress.State fields below follow
   /// the same pattern, each through its own Mark method.
   /// </summary>
   [FixedAddressValueType]
   internal static CrtImplementationDetails.Progress.State __vtables_state;

   [FixedAddressValueType]
   internal static bool mz;

   [FixedAddressValueType]
   internal static CrtImplementationDetails.Progress.State __per_appdomain_state;

   [FixedAddressValueType]
   internal static CrtImplementationDetails.Progress.State __native_state;

   /// <summary>
   /// Nonzero once an unload has been claimed. OnModuleUnload sets it to 1 with
   /// Interlocked.Exchange and continues only if the old value was 0. ClearModuleUnloading writes 0
   /// back, which lets a later unload event run the teardown again.
   /// </summary>
   [FixedAddressValueType]
   internal static int __module_unloading;

   /// <summary>
   /// OnModuleUnload does nothing while this is 0. ClearModuleLoaded writes 0 here, so after that
   /// call unload events are ignored until the field becomes nonzero again.
   /// </summary>
   [FixedAddressValueType]
   internal static int __module_loaded;

   [FixedAddressValueType]
   internal static CrtImplementationDetails.Progress.State __per_process_state;

   /// <summary>
   /// Capacity of the app-domain exit list counted in entries, not bytes. _initatexit_app_domain
   /// sets it to 32 for a 256-byte block, which is 32 slots of 8 bytes each.
   /// </summary>
   [FixedAddressValueType]
   internal static ulong __exit_list_size_app_domain;

   /// <summary>
   /// Start of the app-domain exit list, stored as the value returned by EncodePointer. It must
   /// pass through DecodePointer before it can be used as an address.
   /// </summary>
   [FixedAddressValueType]
   internal unsafe static void* __onexitbegin_app_domain;

   /// <summary>
   /// End marker of the same list. _initatexit_app_domain sets it equal to the encoded begin value,
   /// which means the list starts with no entries.
   /// </summary>
   [FixedAddressValueType]
   internal unsafe static void* __onexitend_app_domain;

   /// <summary>
   /// Number of AddLockUser calls not yet matched by RemoveLockUser. When RemoveLockUser brings it
   /// to 0, FreeLockObject is called.
   /// </summary>
   [FixedAddressValueType]
   internal static int __lock_count;

   /// <summary>
   /// Raw pointer form of a GCHandle for the lock object. GetLockHandle turns it back into a
   /// GCHandle with GCHandle.FromIntPtr and treats null as meaning no handle exists.
   /// </summary>
   [FixedAddressValueType]
   internal unsafe static void* __lock_handle;

   /// <summary>
   /// Windows pointer decoding, the inverse of EncodePointer below. A value stored in encoded form,
   /// such as __onexitbegin_app_domain, becomes a usable address again only after passing through
   /// this call in the same process.
   /// </summary>
   [DllImport("KERNEL32.dll")]
   [SuppressUnmanagedCodeSecurity]
   [SecurityCritical]
   [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
   public unsafe static extern void* DecodePointer(void* Ptr);

   /// <summary>
   /// Used by _initatexit_m and _initatexit_app_domain to store the list start in encoded form. The
   /// ReliabilityContract declares that this call and DecodePointer do not corrupt state and always
   /// succeed, so they may be called inside constrained execution regions.
   /// </summary>
   [DllImport("KERNEL32.dll")]
   [SuppressUnmanagedCodeSecurity]
   [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
   [SecurityCritical]
   public unsafe static extern void* EncodePointer(void* Ptr);

   /// <summary>
   /// Most declarations from here on bind by name to the native library with the Cdecl convention.
   /// SetLastError = true makes the marshaler save the native last-error value after each call,
   /// where Marshal.GetLastWin32Error can read it. SuppressUnmanagedCodeSecurity skips the per-call
   /// security stack walk.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern std.locale.id* vx(std.locale.id* p0, ulong p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int* vy(snx.Triangle* p0, int p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.MergeOption* vz(snx.MergeOption* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.AlignOption* wa(snx.AlignOption* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.ScanParam* wb(snx.ScanParam* p0);

   /// <summary>
   /// Has no DllImport attribute and no parameters, unlike the declarations around it.
   /// _getFiberPtrId and __security_init_cookie further down are declared the same way.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern sbyte* wc();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* @new(ulong p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern int __CxxQueryExceptionSize();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int __CxxDetectRethrow(void* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern void fpreset();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern short GetKeyState(int p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* my_malloc(ulong p0);

   /// <summary>
   /// Called by the managed atan2 wrapper further down, which forwards its two float arguments in
   /// the same order.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern float atan2f(float p0, float p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern float sqrtf(float p0);

   /// <summary>
   /// IsNaNOrInfinity treats any nonzero result as NaN, so the exact nonzero value does not matter
   /// to it.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern int _isnan(double p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

   /// <summary>
   /// This one-argument extern is the overload qs reaches with delete((void*)scanner). The
   /// two-argument managed delete further down is a separate overload.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void delete(void* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void we(void* p0);

   /// <summary>
   /// Parameter p2 is marshaled as a single byte (UnmanagedType.U1) to match a one-byte native
   /// bool, not the four-byte default. Every bool parameter in this file is declared the same way.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wf(DentalBase.IMesh* p0, float p1, [MarshalAs(UnmanagedType.U1)]
   bool p2, DentalBase.FeatureLabel p3, float p4, int p5, int p6, float p7);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int wg(DentalBase.IMesh* p0, DentalBase.IMesh* p1, float p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.AsyncOperationWatchDog* wh(DentalBase.AsyncOperationWatchDog* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wi(DentalBase.AsyncOperationWatchDog* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wj(DentalBase.AsyncOperationWatchDog* p0, int p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wk(DentalBase.AsyncOperationWatchDog* p0, int p1);

   /// <summary>
   /// The bool return is also marshaled as one byte, so only the low byte of the native result
   /// decides between true and false.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool wl(DentalBase.AsyncOperationWatchDog* p0);

   /// <summary>
   /// Shared target of pt, pv, pz, qc and qr. Each of these passes its argument cast to a
   /// ReferenceBase pointer.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wm(DentalBase.ReferenceBase* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wn(DentalBase.ReferenceBase* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wo(DentalBase.ReferenceBase* p0, DentalBase.ReferenceAble* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.OBox3* wp(DentalBase.OBox3* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool wq(DentalBase.OBox3* p0, DentalBase.i* p1);

   /// <summary>
   /// p1 is a pointer to pointers of type i, so the callee receives the address of a pointer
   /// variable or array, not an i object itself. The three bools that follow are each marshaled as
   /// one byte.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.RetVal wr(DentalBase.OBox3* p0, DentalBase.i** p1, int p2, [MarshalAs(UnmanagedType.U1)]
   bool p3, [MarshalAs(UnmanagedType.U1)]
   bool p4, [MarshalAs(UnmanagedType.U1)]
   bool p5, DentalBase.i* p6, DentalBase.i* p7, DentalBase.i* p8);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.OBox3* ws(DentalBase.OBox3* p0, DentalBase.OBox3* p1, DentalBase.k* p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int wt(DentalBase.OBox3* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wu(DentalBase.IMesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.IMesh* wv();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.ac* ww(DentalBase.IMesh* p0, DentalBase.ac* p1, DentalBase.String* p2, DentalBase.ac* p3, [MarshalAs(UnmanagedType.U1)]
   bool p4);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wx(DentalBase.IMesh.RenderLock* p0, [MarshalAs(UnmanagedType.U1)]
   bool p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void wy(DentalBase.IMesh.RenderLock* p0, DentalBase.IMesh* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern ulong wz();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool xa(float* p0, float* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xb(DentalBase.SE_Exception* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.String* xc();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.MetaData* xd(DentalBase.MetaData* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xe(DentalBase.MetaData* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.ColorRGBA* xf(DentalBase.ColorRGBA* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.ColorRGBA* xg(DentalBase.ColorRGBA* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.ColorRGBA* xh(DentalBase.ColorRGBA* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xi(DentalBase.String* p0);

   /// <summary>
   /// The two pd overloads differ only in argument count. C# picks the overload from the number of
   /// String pointers passed, so adding or dropping an argument at a call site switches to the
   /// other native entry without a compiler error.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.String* pd(DentalBase.String* p0, DentalBase.String* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.String* pd(DentalBase.String* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.String* xj();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool xk(DentalBase.String* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern char* xl(DentalBase.String* p0);

   /// <summary>
   /// The four xm overloads share the String* first parameter and differ in the second: another
   /// String*, an int, an sbyte* (8-bit characters) or a char* (16-bit UTF-16 units in C#). The
   /// static type of the argument chooses the entry, so casting a pointer changes which overload
   /// runs.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xm(DentalBase.String* p0, DentalBase.String* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xm(DentalBase.String* p0, int p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xm(DentalBase.String* p0, sbyte* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xm(DentalBase.String* p0, char* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.String* xn(DentalBase.String* p0, DentalBase.String* p1, DentalBase.String* p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.String* xo(DentalBase.String* p0, DentalBase.String* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int xp(DentalBase.String* p0, DentalBase.String* p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.bq* xq(DentalBase.bq* p0, float p1, float p2, float p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.IMesh* xr();

   /// <summary>
   /// Three bools, each marshaled as one byte, are interleaved with pairs of ints. Neighboring
   /// parameters share a type, so swapping two ints or two bools at a call site still compiles.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.RetVal xs(DentalBase.IMesh* p0, DentalBase.IMesh* p1, [MarshalAs(UnmanagedType.U1)]
   bool p2, int p3, int p4, [MarshalAs(UnmanagedType.U1)]
   bool p5, int p6, int p7, [MarshalAs(UnmanagedType.U1)]
   bool p8);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int xt(DentalBase.IMesh* p0, DentalBase.IMesh* p1, [MarshalAs(UnmanagedType.U1)]
   bool p2, int p3, int p4, DentalBase.br* p5);

   /// <summary>
   /// Bools and several consecutive ints are mixed here as in xs, so an argument placed in the
   /// wrong position still compiles.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int xu(DentalBase.IMesh* p0, [MarshalAs(UnmanagedType.U1)]
   bool p1, int p2, DentalBase.bv* p3, [MarshalAs(UnmanagedType.U1)]
   bool p4, int p5, int p6, int p7, int p8, float p9);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void xv(DentalBase.IMesh* p0, int p1, int p2);

   /// <summary>
   /// The xw overloads differ only by one trailing int, so a three-argument call and a
   /// four-argument call reach different native entries.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.RetVal xw(DentalBase.IMesh* p0, float p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.RetVal xw(DentalBase.IMesh* p0, float p1, int p2, int p3);

   /// <summary>
   /// Seven int parameters and two floats sit at fixed positions. The compiler cannot detect
   /// neighboring ints passed in swapped order.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.RetVal xx(DentalBase.IMesh* p0, float p1, float p2, int p3, int p4, int p5, DentalBase.dk* p6, int p7, int p8, int p9);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.RetVal xy(DentalBase.IMesh* p0, DentalBase.IMesh* p1, [MarshalAs(UnmanagedType.U1)]
   bool p2, [MarshalAs(UnmanagedType.U1)]
   bool p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.an* xz(DentalBase.Renderer* p0, DentalBase.an* p1, int p2, int p3, [MarshalAs(UnmanagedType.U1)]
   bool p4);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void ya(DentalBase.Renderer* p0, DentalBase.Renderer.MatrixMode p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void yb(DentalBase.Renderer* p0, DentalBase.k* p1, DentalBase.Renderer.MatrixMode p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void yc(DentalBase.Renderer* p0, DentalBase.Renderer.MatrixMode p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.RetVal yd(DentalBase.Renderer* p0, float p1, float p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.Renderer.AcquirationLock* ye(DentalBase.Renderer.AcquirationLock* p0, DentalBase.Renderer* p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void yf(DentalBase.Renderer.AcquirationLock* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool yg(DentalBase.Renderer.AcquirationLock* p0);

   /// <summary>
   /// pj calls this with puppy first and watchDog second, discards the returned pointer, and
   /// returns its own puppy argument.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.AsyncOperationPuppy* yh(DentalBase.AsyncOperationPuppy* p0, DentalBase.AsyncOperationWatchDog* p1, [MarshalAs(UnmanagedType.U1)]
   bool p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.IMesh* yi(DentalBase.IMesh* p0, DentalBase.j* p1, float p2, [MarshalAs(UnmanagedType.U1)]
   bool p3, float p4, DentalBase.AsyncOperationPuppy* p5, float p6);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.IMesh* yj(DentalBase.IMesh* p0, [MarshalAs(UnmanagedType.U1)]
   bool p1, float p2, float p3, float p4, float p5, int p6, float p7, int p8, DentalBase.AsyncOperationPuppy* p9);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void yk(DentalBase.IVertexList* p0, int p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern DentalBase.TextureDescriptor* yl(DentalBase.TextureDescriptor* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern void Sleep(uint p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern sbyte* ym(snx.ErrorCode p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.PatchCollectionContext* yn(snx.PatchCollectionContext* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void yo(snx.PatchCollectionContext* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool yp(snx.PatchCollectionContext* p0, snx.PatchCollection* p1, [MarshalAs(UnmanagedType.U1)]
   bool p2, snx.ProgressIndicator* p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool yq(snx.PatchCollectionContext* p0, snx.PatchCollection* p1, [MarshalAs(UnmanagedType.U1)]
   bool p2, snx.ProgressIndicator* p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void yr(snx.Patch* p0, double* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void ys(snx.Patch* p0, int* p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool yt(snx.Patch* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.Mesh* yu(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void yv(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int yw(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.Point3f* yx(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool yy(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.Point3f* yz(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int za(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.Triangle* zb(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.Point3f* zc(snx.Mesh* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.Scanner* zd(snx.Scanner* p0);

   /// <summary>
   /// qs calls ze on the scanner before any delete, so ze runs whether or not the flags include the
   /// delete.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void ze(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void zf(snx.Scanner* p0, char* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void zg(snx.Scanner* p0, [MarshalAs(UnmanagedType.U1)]
   bool p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern char* zh(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.ErrorCode zi(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zj(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zk(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zl(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zm(snx.Scanner* p0, int* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zn(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zo(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zp(snx.Scanner* p0, int* p1, int* p2, int* p3, int* p4);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int zq(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void zr(snx.Scanner* p0, int p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void zs(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zt(snx.Scanner* p0, byte* p1, byte* p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void zu(snx.Scanner* p0, int* p1, int* p2, int* p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zv(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zw(snx.Scanner* p0, char* p1, char* p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void zx(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zy(snx.Scanner* p0, int p1, int p2, snx.PatchCollection* p3, [MarshalAs(UnmanagedType.U1)]
   bool p4, snx.ProgressIndicator* p5);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool zz(snx.Scanner* p0, double* p1, int* p2, int* p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aaa(snx.Scanner* p0, int p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aab(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aac(snx.Scanner* p0, int p1, int* p2, int* p3, snx.PatchCollection* p4, [MarshalAs(UnmanagedType.U1)]
   bool p5, snx.ProgressIndicator* p6);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aad(snx.Scanner* p0, int p1, int* p2, int* p3, snx.PatchCollection* p4, snx.ProgressIndicator* p5);

   /// <summary>
   /// ScanParam is passed by value, so the native side receives a copy of the struct. Changes it
   /// makes do not reach the caller's instance.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aae(snx.Scanner* p0, snx.ScanParam p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int aaf(snx.Scanner* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.PatchCollection* aag(snx.PatchCollection* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aah(snx.PatchCollection* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aai(snx.PatchCollection* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int aaj(snx.PatchCollection* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.Patch* aak(snx.PatchCollection* p0, int p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aal(snx.PatchCollection* p0, snx.PatchCollection* p1, [MarshalAs(UnmanagedType.U1)]
   bool p2, snx.ProgressIndicator* p3);

   /// <summary>
   /// The two aam overloads differ. This one takes a pointer to PatchCollection pointers with an
   /// int beside it and an AlignOption copied by value. The next one takes a single collection and
   /// a progress pointer.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aam(snx.PatchCollection** p0, int p1, snx.AlignOption p2, snx.ProgressIndicator* p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aam(snx.PatchCollection* p0, snx.ProgressIndicator* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aan(snx.PatchCollection* p0, snx.ProgressIndicator* p1);

   /// <summary>
   /// MergeOption is copied by value here, just as ScanParam is for aae.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [return: MarshalAs(UnmanagedType.U1)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern bool aao(snx.PatchCollection* p0, snx.MergeOption p1, snx.Mesh* p2, snx.ProgressIndicator* p3);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern snx.ProgressIndicator* aap(snx.ProgressIndicator* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aaq(snx.ProgressIndicator* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* my_realloc(void* p0, ulong p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* aar(ulong p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* memmove(void* p0, void* p1, ulong p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void my_free(void* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aas(sbyte* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aat(sbyte* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern std.exception* aau(std.exception* p0, std.exception* p1);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern std.exception* aau(std.exception* p0, sbyte** p1, int p2);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void aav(std.exception* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern void aaw();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern sbyte* aax(int p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern sbyte* aay(int p0);

   [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern void* _getFiberPtrId();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern void _amsg_exit(int p0);

   [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern void __security_init_cookie();

   /// <summary>
   /// Called by DefaultDomainExit, and only while __native_runtime_started is true.
   /// </summary>
   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern void _cexit();

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

   [MethodImpl(MethodImplOptions.Unmanaged)]
   [DllImport("DentalScannerSNXBlueNative.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
   [SuppressUnmanagedCodeSecurity]
   internal static extern void terminate();

   /// <summary>
   /// Keeps the C-style argument order, Y first and then X. For example, atan2(1, 1) gives about
   /// 0.7854 (pi/4) and atan2(1, -1) gives about 2.3562, because the sign of X selects the
   /// quadrant.
   /// </summary>
   internal static float atan2(float _Y, float _X)
   {
      return atan2f(_Y, _X);
   }

   internal unsafe static void delete(void* pointer, void* place)
   {
   }

   /// <summary>
   /// The cast changes only the static pointer type. xi receives the same address that was passed
   /// in as a StringDotNet pointer.
   /// </summary>
   internal unsafe static void pi(DentalBase.StringDotNet* value)
   {
      xi((DentalBase.String*)(void*)value);
   }

   /// <summary>
   /// Calls yh with the first two arguments reordered, puppy first and watchDog second. It returns
   /// the same puppy pointer it was given, not the value yh returns.
   /// </summary>
   internal unsafe static DentalBase.AsyncOperationPuppy* pj(DentalBase.AsyncOperationWatchDog* watchDog, DentalBase.AsyncOperationPuppy* puppy, [MarshalAs(UnmanagedType.U1)] bool forSubSteps)
   {
      yh(puppy, watchDog, forSubSteps);
      return puppy;
   }

   /// <summary>
   /// pt, pv, pz, qc and qr share one body: each casts its pointer to ReferenceBase and calls wm.
   /// They differ only in the pointer type they accept.
   /// </summary>
   internal unsafe static void pt(DentalBase.ac* reference)
   {
      wm((DentalBase.ReferenceBase*)(void*)reference);
   }

   internal unsafe static void pv(DentalBase.af* reference)
   {
      wm((DentalBase.ReferenceBase*)(void*)reference);
   }

   internal unsafe static void pz(DentalBase.ag* reference)
   {
      wm((DentalBase.ReferenceBase*)(void*)reference);
   }

   internal unsafe static void qc(DentalBase.ah* reference)
   {
      wm((DentalBase.ReferenceBase*)(void*)reference);
   }

   /// <summary>
   /// Formats a degree value together with its radian conversion, angle / 180 * pi. Example: 90
   /// gives "[ 90.0°/1.57080rad ]" and 45 gives "[ 45.0°/0.78540rad ]". string.Format is called
   /// without a format provider, so the current culture supplies the decimal separator, which can
   /// be a comma.
   /// </summary>
   internal static string Angle2Str(double angle)
   {
      return string.Format("[ {0:F1}°/{1:F5}rad ]", angle, angle / 180.0 * System.Math.PI);
   }

   internal unsafe static void qr(DentalBase.an* reference)
   {
      wm((DentalBase.ReferenceBase*)(void*)reference);
   }

   /// <summary>
   /// Only bit 0 of flags is tested. Flags 1 or 3 run ze and then delete, while flags 0 or 2 run
   /// only ze. The scanner address is returned in every case, so when bit 0 was set the caller gets
   /// back a pointer that has already been passed to delete.
   /// </summary>
   internal unsafe static void* qs(snx.Scanner* scanner, uint flags)
   {
      ze(scanner);
      if ((flags & 1u) != 0)
      {
         delete((void*)scanner);
      }
      return (void*)scanner;
   }

   internal unsafe static void qz(DentalBase.k* value)
   {
   }

   internal unsafe static void rd(std.bm* value)
   {
      sd(value, true, 0uL);
   }

   /// <summary>
   /// Every slot set up here needs a matching ScannerHandleFree, because handles from
   /// GCHandle.Alloc are not released by the garbage collector. Until a target is set,
   /// ScannerHandleGet and ScannerHandleDereference return null.
   /// </summary>
   [SecuritySafeCritical]
   [DebuggerStepThrough]
   internal unsafe static ScannerHandle* ScannerHandleInit(ScannerHandle* handle)
   {
      // The new handle starts with a null target; ScannerHandleSet sets the scanner object later.
      // The slot is
      // written as a 64-bit value, so the layout assumes 8-byte pointers.
      IntPtr value = (IntPtr)GCHandle.Alloc(null);
      *(long*)(void*)handle = (long)(IntPtr)value.ToPointer();
      return handle;
   }

   /// <summary>
   /// Copy form: allocates a second, independent GCHandle to the same target as the handle stored
   /// in r. Each of the two slots must later be released separately through ScannerHandleFree, or
   /// one handle
   /// leaks.
   /// </summary>
   [SpecialName]
   internal unsafe static ScannerHandle* ScannerHandleInit(ScannerHandle* handle, ScannerHandle* r)
   {
      // r must hold a live handle. If ScannerHandleFree has zeroed its slot, converting
      // IntPtr.Zero to a GCHandle throws InvalidOperationException before any new handle is
      // allocated.
      IntPtr obj = new IntPtr(*(long*)(void*)r);
      GCHandle gCHandle = (GCHandle)obj;
      IntPtr obj2 = (IntPtr)GCHandle.Alloc(gCHandle.Target);
      *(long*)(void*)handle = (long)(IntPtr)obj2.ToPointer();
      return handle;
   }

   /// <summary>
   /// Frees the handle and then zeroes the slot. Because of the zero, a second call on the same
   /// slot throws InvalidOperationException in the conversion instead of passing a stale value to
   /// Free.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static void ScannerHandleFree(ScannerHandle* handle)
   {
      IntPtr intPtr = new IntPtr(*(long*)(void*)handle);
      GCHandle gCHandle = (GCHandle)intPtr;
      gCHandle.Free();
      *(long*)(void*)handle = 0L;
   }

   /// <summary>
   /// Replaces the target of the existing handle in place, so repeated calls allocate nothing new.
   /// GCHandle.Alloc creates a Normal handle, so the object set here stays reachable until the
   /// target is replaced or the handle is freed.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static ScannerHandle* ScannerHandleSet(ScannerHandle* handle, DentalScannerSNXBlue.DentalScannerSNXBlue t)
   {
      IntPtr obj = new IntPtr(*(long*)(void*)handle);
      GCHandle gCHandle = (GCHandle)obj;
      gCHandle.Target = t;
      return handle;
   }

   /// <summary>
   /// Returns null while no target has been set. A slot already cleared by ScannerHandleFree makes
   /// the conversion throw InvalidOperationException.
   /// </summary>
   [SecuritySafeCritical]
   internal unsafe static DentalScannerSNXBlue.DentalScannerSNXBlue ScannerHandleGet(ScannerHandle* handle)
   {
      IntPtr obj = new IntPtr(*(long*)(void*)handle);
      GCHandle gCHandle = (GCHandle)obj;
      return (DentalScannerSNXBlue.DentalScannerSNXBlue)gCHandle.Target;
   }

   internal unsafe static void rv(DentalBase.aq* value)
   {
   }

   /// <summary>
   /// Same body as ScannerHandleGet; both read the target from the same slot layout.
   /// </summary>
   [SecuritySafeCritical]
   internal unsafe static DentalScannerSNXBlue.DentalScannerSNXBlue ScannerHandleDereference(ScannerHandle* handle)
   {
      IntPtr obj = new IntPtr(*(long*)(void*)handle);
      GCHandle gCHandle = (GCHandle)obj;
      return (DentalScannerSNXBlue.DentalScannerSNXBlue)gCHandle.Target;
   }

   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool IsInfinity(double f)
   {
      // Only infinities fall outside the range [MinValue, MaxValue]. NaN compares false on both
      // sides, so it is not caught here; IsNaNOrInfinity adds the NaN check.
      return f > double.MaxValue || f < double.MinValue;
   }

   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool IsNaNOrInfinity(double f)
   {
      // True for NaN or either infinity. Example: IsNaNOrInfinity(1.0/0.0) is true and
      // IsNaNOrInfinity(3.5) is false.
      return _isnan(f) != 0 || IsInfinity(f);
   }

   /// <summary>
   /// Prints each coordinate with five decimals in the current culture. Example: (1, 2.5, -3) gives
   /// "[ 1.00000 2.50000 -3.00000 ]".
   /// </summary>
   internal static string Point2Str(double x, double y, double z)
   {
      return string.Format("[ {0:F5} {1:F5} {2:F5} ]", x, y, z);
   }

   /// <summary>
   /// Reads __native_dllmain_reason and returns false only for the values 0 and 1. Examples: 0 or 1
   /// give false, while 2, 3 or uint.MaxValue give true.
   /// </summary>
   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool ts()
   {
      byte result;
      byte result2;
      if (__native_dllmain_reason != uint.MaxValue)
      {
         result2 = 1;
      }
      else
      {
         result2 = 0;
      }
      // A zero here means the reason equals uint.MaxValue. That case returns true before the
      // checks for 0 and 1.
      if (result2 == 0)
      {
         return true;
      }
      if (__native_dllmain_reason != 1 && __native_dllmain_reason != 0)
      {
         result = 1;
      }
      else
      {
         result = 0;
      }
      return (byte)result != 0;
   }

   /// <summary>
   /// Always throws. The exception carries the exception that failed the load and the one raised
   /// during cleanup, which CleanupFailedLoad passes in that order. nestedException is null when
   /// cleanup threw an object that is not a System.Exception.
   /// </summary>
   internal static void ThrowNestedLoadException(System.Exception innerException, System.Exception nestedException)
   {
      throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
   }

   /// <summary>
   /// Both ThrowLoadException overloads always throw, so no code after a call to them runs. Each
   /// catch block in LoadModule ends with one of these calls.
   /// </summary>
   internal static void ThrowLoadException(string errorMessage)
   {
      throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
   }

   internal static void ThrowLoadException(string errorMessage, System.Exception innerException)
   {
      throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
   }

   /// <summary>
   /// Registers the handler with the shared ModuleUninitializer instance. RegisterUnloadHandler
   /// passes OnModuleUnload here.
   /// </summary>
   internal static void AddUnloadHandler(EventHandler handler)
   {
      CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
   }

   [SecuritySafeCritical]
   internal unsafe static int tz(void* cookie)
   {
      GC.KeepAlive(int.MaxValue);
      return 0;
   }

   [return: MarshalAs(UnmanagedType.U1)]
   [SecuritySafeCritical]
   internal static bool IsInitializationPending()
   {
      // True if either condition holds: HasPerProcess() is set while
      // __per_process_initialized is still false, or HasNative() is set while
      // __native_initialized is false and native startup is still uninitialized.
      return (HasPerProcess() && !__per_process_initialized) || (HasNative() && !__native_initialized && __native_startup_state == __enative_startup_state.__uninitialized);
   }

   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool IsDefaultDomainEntered()
   {
      return __default_domain_entered;
   }

   /// <summary>
   /// After this call OnModuleUnload ignores events, because its first test requires
   /// __module_loaded to be nonzero.
   /// </summary>
   internal static void ClearModuleLoaded()
   {
      __module_loaded = 0;
   }

   /// <summary>
   /// Resets the one-shot guard in OnModuleUnload. With __module_unloading back at 0, the next
   /// unload event can win the Interlocked.Exchange again.
   /// </summary>
   internal static void ClearModuleUnloading()
   {
      __module_unloading = 0;
   }

   internal static void uh()
   {
      mz = false;
   }

   /// <summary>
   /// Each Mark method writes __C_executing into its own Progress.State field and changes nothing
   /// else. The four fields are vtables, native, per-process and per-appdomain.
   /// </summary>
   internal static void MarkVtablesExecuting()
   {
      __vtables_state = CrtImplementationDetails.Progress.State.__C_executing;
   }

   internal static void MarkNativeExecuting()
   {
      __native_state = CrtImplementationDetails.Progress.State.__C_executing;
   }

   internal static void MarkPerProcessExecuting()
   {
      __per_process_state = CrtImplementationDetails.Progress.State.__C_executing;
   }

   internal static void MarkPerAppDomainExecuting()
   {
      __per_appdomain_state = CrtImplementationDetails.Progress.State.__C_executing;
   }

   [SecurityCritical]
   internal unsafe static void InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* languageSupport)
   {
      // Sets the message reported if default-domain initialization throws, before
      // EnterDefaultDomain runs.
      MessageHandleSet((MessageHandle*)(void*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
      EnterDefaultDomain();
   }

   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static void RegisterUnloadHandler(CrtImplementationDetails.LanguageSupport* languageSupport)
   {
      // The failure message is set before registering OnModuleUnload, so a failure during
      // registration reports
      // this text.
      MessageHandleSet((MessageHandle*)(void*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
      AddUnloadHandler(OnModuleUnload);
   }

   /// <summary>
   /// Runs the app-domain exit callbacks. OnModuleUnload and CleanupFailedLoad both call it before
   /// they decide whether UninitializeModule runs, so these callbacks run on every unload, even
   /// when other loads keep the count above zero.
   /// </summary>
   [SecurityCritical]
   internal static void AppDomainExit()
   {
      _app_exit_callback();
   }

   /// <summary>
   /// The cookie argument is never read, and the method returns 0 on every path.
   /// </summary>
   [SecurityCritical]
   internal unsafe static int DefaultDomainExit(void* cookie)
   {
      _exit_callback();
      // Order matters: exit callbacks run first, then the CRT is shut down through _cexit only
      // when __native_runtime_started says it was started. The startup state is reset so a later
      // load can initialize
      // again.
      __per_process_initialized = false;
      if (__native_runtime_started)
      {
         _cexit();
         __native_startup_state = __enative_startup_state.__uninitialized;
         __native_runtime_started = false;
      }
      __native_initialized = false;
      return 0;
   }

   /// <summary>
   /// The ReliabilityContract and PrePrepareMethod attributes let the runtime prepare this handler
   /// ahead of time, so it can run where constrained execution is required during unload.
   /// </summary>
   [SecurityCritical]
   [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
   [PrePrepareMethod]
   internal static void OnModuleUnload(object source, EventArgs arguments)
   {
      bool b;
      // __module_loaded must be nonzero, and the exchange on __module_unloading lets only the first
      // caller run the teardown. Without it, repeated unload events would decrement __load_count
      // more than once.
      if (__module_loaded != 0 && Interlocked.Exchange(ref __module_unloading, 1) == 0)
      {
         // Only the caller that brings __load_count to zero runs UninitializeModule, after the
         // app-domain exit callbacks in AppDomainExit.
         b = Interlocked.Decrement(ref __load_count) == 0;
         AppDomainExit();
         if (b)
         {
            UninitializeModule();
         }
      }
   }

   /// <summary>
   /// Undoes the __load_count increment that LoadModule made before the load failed. If the cleanup
   /// itself throws, ThrowNestedLoadException raises an exception holding both failures.
   /// LoadModule's ThrowLoadException is therefore reached only when cleanup succeeds.
   /// </summary>
   [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void CleanupFailedLoad(CrtImplementationDetails.LanguageSupport* languageSupport, System.Exception innerException)
   {
      try
      {
         // Uses the same rule as OnModuleUnload: only the caller that brings the count to zero
         // uninitializes. Example: with two loads already counted, a failing third load moves the
         // count from 3 back to 2 and skips UninitializeModule.
         bool b = Interlocked.Decrement(ref __load_count) == 0;
         AppDomainExit();
         if (b)
         {
            UninitializeModule();
         }
      }
      catch (System.Exception ex)
      {
         ThrowNestedLoadException(innerException, ex);
      }
      catch
      {
         // This path catches thrown objects that are not a System.Exception. Such an object cannot
         // be passed on as an exception, so null is used for the nested exception.
         ThrowNestedLoadException(innerException, null);
      }
   }

   /// <summary>
   /// Must run before any MessageHandleSet or MessageHandleGet on the same block, because those
   /// read the handle stored in the first 8 bytes of the LanguageSupport memory. Every cast of
   /// languageSupport to MessageHandle* in this file refers to that one slot.
   /// </summary>
   [SecurityCritical]
   internal unsafe static CrtImplementationDetails.LanguageSupport* LanguageSupportInit(CrtImplementationDetails.LanguageSupport* languageSupport)
   {
      MessageHandleInit((MessageHandle*)(void*)languageSupport);
      return languageSupport;
   }

   /// <summary>
   /// Releases the handle created by LanguageSupportInit. The slot is zeroed, so later Get or Set
   /// calls on it throw in the conversion.
   /// </summary>
   [SecurityCritical]
   internal unsafe static void LanguageSupportFree(CrtImplementationDetails.LanguageSupport* languageSupport)
   {
      MessageHandleFree((MessageHandle*)(void*)languageSupport);
   }

   /// <summary>
   /// Counts one load, runs RunLoadSteps, and on any failure undoes the count and throws
   /// ModuleLoadException with the last message stored in the LanguageSupport slot. Helpers such as
   /// InitializeDefaultDomain and RegisterUnloadHandler overwrite that message before doing their
   /// work, so a failure after such a call reports their own text instead of the generic one.
   /// </summary>
   [SecurityCritical]
   [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
   [DebuggerStepThrough]
   internal unsafe static void LoadModule(CrtImplementationDetails.LanguageSupport* languageSupport)
   {
      bool flag = false;
      // The empty try and non-empty finally make the __load_count increment and the flag set happen
      // together. This keeps the catch blocks from undoing a count that was never taken.
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
         // Store the fallback message first; if RunLoadSteps throws, the catch reads this text back
         // through MessageHandleGet to build the ModuleLoadException.
         MessageHandleSet((MessageHandle*)(void*)languageSupport, "The C++ module failed to load.\n");
         // The inner PrepareConstrainedRegions marks the empty try and its finally as a
         // constrained region. The finally is then prepared before the try is entered, so the
         // increment cannot be lost to a failure in preparing that code.
         RuntimeHelpers.PrepareConstrainedRegions();
         try
         {
         }
         finally
         {
            Interlocked.Increment(ref __load_count);
            flag = true;
         }
         // Any exception from this call reaches the catch blocks with flag already true, so the
         // count is undone for every failure inside RunLoadSteps.
         RunLoadSteps(languageSupport);
      }
      catch (System.Exception ex)
      {
         // Undo the count only if it was taken; an exception before the increment must not
         // decrement __load_count.
         if (flag)
         {
            CleanupFailedLoad(languageSupport, ex);
         }
         // MessageHandleGet returns whichever text was stored last. For example, a failure after
         // RegisterUnloadHandler has set its message reports the unload-registration text, not the
         // generic load text.
         ThrowLoadException(MessageHandleGet((MessageHandle*)(void*)languageSupport), ex);
      }
      catch
      {
         // This path handles thrown objects that are not a System.Exception. The load still fails
         // with the stored message, but there is no inner exception to attach.
         if (flag)
         {
            CleanupFailedLoad(languageSupport, null);
         }
         ThrowLoadException(MessageHandleGet((MessageHandle*)(void*)languageSupport), (System.Exception)null);
      }
   }

   /// <summary>
   /// Uses the same slot layout as ScannerHandleInit: a new GCHandle with a null target, written as
   /// a 64-bit value at the start of the block. MessageHandleGet returns null until
   /// MessageHandleSet stores a string.
   /// </summary>
   [DebuggerStepThrough]
   [SecuritySafeCritical]
   internal unsafe static MessageHandle* MessageHandleInit(MessageHandle* handle)
   {
      IntPtr value = (IntPtr)GCHandle.Alloc(null);
      *(long*)(void*)handle = (long)(IntPtr)value.ToPointer();
      return handle;
   }

   /// <summary>
   /// Zeroing the slot after Free means a second free throws InvalidOperationException from the
   /// IntPtr-to-GCHandle conversion.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static void MessageHandleFree(MessageHandle* handle)
   {
      IntPtr intPtr = new IntPtr(*(long*)(void*)handle);
      GCHandle gCHandle = (GCHandle)intPtr;
      gCHandle.Free();
      *(long*)(void*)handle = 0L;
   }

   /// <summary>
   /// Replaces the stored string without allocating a handle, so the several messages set during
   /// loading all reuse the single handle from MessageHandleInit.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static MessageHandle* MessageHandleSet(MessageHandle* handle, string t)
   {
      IntPtr obj = new IntPtr(*(long*)(void*)handle);
      GCHandle gCHandle = (GCHandle)obj;
      gCHandle.Target = t;
      return handle;
   }

   /// <summary>
   /// Returns null when no message has been set. The target is cast to string, so the slot must
   /// only ever be given strings through MessageHandleSet.
   /// </summary>
   [SecuritySafeCritical]
   internal unsafe static string MessageHandleGet(MessageHandle* handle)
   {
      IntPtr obj = new IntPtr(*(long*)(void*)handle);
      GCHandle gCHandle = (GCHandle)obj;
      return (string)gCHandle.Target;
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static ValueType GetLockHandle()
   {
      // __lock_handle holds a GCHandle as a raw pointer; when null, no handle exists and null is
      // returned
      // instead of a boxed handle.
      if (__lock_handle != null)
      {
         // The GCHandle is returned boxed as a ValueType, which lets the no-handle case share the
         // same return type by returning null.
         IntPtr value = new IntPtr(__lock_handle);
         return (ValueType)GCHandle.FromIntPtr(value);
      }
      return null;
   }

   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static void InitLockObject(object value)
   {
      // Clears the old pointer before SetLockObject stores the new object, so __lock_handle never
      // refers to a handle
      // that is being replaced.
      __lock_handle = null;
      SetLockObject(value);
   }

   /// <summary>
   /// AddLockUser, TryEnterLock, TryExitLock and TryAddLockUser all use this test to decide whether
   /// a lock object exists.
   /// </summary>
   [return: MarshalAs(UnmanagedType.U1)]
   [DebuggerStepThrough]
   [SecuritySafeCritical]
   internal static bool IsLockObjectSet()
   {
      return GetLockObject() != null;
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal static void AddLockUser()
   {
      // The first user creates the lock object and resets the count; every call, including the
      // first, then increments __lock_count. Each AddLockUser must be paired with one
      // RemoveLockUser.
      if (!IsLockObjectSet())
      {
         InitLockObject(new object());
         __lock_count = 0;
      }
      __lock_count++;
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal static void RemoveLockUser()
   {
      // Releases the lock object through FreeLockObject when the last user leaves; an unpaired
      // RemoveLockUser drives __lock_count
      // negative.
      __lock_count--;
      if (__lock_count == 0)
      {
         FreeLockObject();
      }
   }

   /// <summary>
   /// Monitor.Enter throws ArgumentNullException if GetLockObject returns null. TryEnterLock checks
   /// IsLockObjectSet first to avoid that.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal static void EnterLock()
   {
      Monitor.Enter(GetLockObject());
   }

   /// <summary>
   /// Monitor.Exit throws SynchronizationLockException when the calling thread does not hold the
   /// lock, so each ExitLock must follow an EnterLock on the same thread.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   internal static void ExitLock()
   {
      Monitor.Exit(GetLockObject());
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool TryEnterLock()
   {
      // Enter happens only when the lock object exists; the bool tells the caller whether
      // TryExitLock must
      // later exit.
      bool result = false;
      if (IsLockObjectSet())
      {
         EnterLock();
         result = true;
      }
      return result;
   }

   /// <summary>
   /// Works like TryEnterLock in reverse: it exits only when a lock object exists and reports
   /// whether it did. Calling it without an earlier successful TryEnterLock on the same thread
   /// makes Monitor.Exit throw.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool TryExitLock()
   {
      bool result = false;
      if (IsLockObjectSet())
      {
         ExitLock();
         result = true;
      }
      return result;
   }

   /// <summary>
   /// AddLockUser increments __lock_count whatever the result, so a caller that gets false has
   /// still been counted and must still be matched by RemoveLockUser.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool TryAddLockUser()
   {
      AddLockUser();
      return IsLockObjectSet();
   }

   /// <summary>
   /// Forwards to RemoveLockUser. When this drops __lock_count to 0, FreeLockObject is called.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal static void ReleaseLockUser()
   {
      RemoveLockUser();
   }

   /// <summary>
   /// Sets up the module exit list and registers a lock user. 256 bytes at 8 bytes per function
   /// pointer gives the 32 entries recorded in __exit_list_size_m. Begin and end hold the same
   /// encoded pointer, which represents an empty list.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static int _initatexit_m()
   {
      // Stays 0 if TryAddLockUser reports no lock object, and in that case no list is allocated.
      int result = 0;
      if (TryAddLockUser())
      {
         // Marshal.AllocHGlobal throws OutOfMemoryException on failure instead of returning null,
         // so once this line completes the pointer refers to a real block.
         IntPtr intPtr = Marshal.AllocHGlobal(256);
         __onexitbegin_m = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
         __onexitend_m = __onexitbegin_m;
         // The size counts entries, not bytes: 256 / 8 = 32.
         __exit_list_size_m = 32uL;
         result = 1;
      }
      return result;
   }

   /// <summary>
   /// Applies the same allocation and encoding as _initatexit_m to the __onexitbegin_app_domain,
   /// __onexitend_app_domain and __exit_list_size_app_domain fields declared at the top of this
   /// class.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static int _initatexit_app_domain()
   {
      if (TryAddLockUser())
      {
         IntPtr intPtr = Marshal.AllocHGlobal(256);
         __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
         __onexitend_app_domain = __onexitbegin_app_domain;
         __exit_list_size_app_domain = 32uL;
      }
      // Returns 1 even when the lock setup in TryAddLockUser fails, unlike _initatexit_m, which
      // returns 0 in
      // that case.
      return 1;
   }

   /// <summary>
   /// typeof on ThisModule yields the module that contains this code, so the handle resolves tokens
   /// against this module's metadata.
   /// </summary>
   [DebuggerStepThrough]
   internal static ModuleHandle GetThisModuleHandle()
   {
      return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
   }

   /// <summary>
   /// Treats the pointer value as a metadata method token rather than an address. The cast to int
   /// keeps its low 32 bits, ResolveMethodHandle looks that token up in this module, and
   /// GetFunctionPointer returns the method's callable entry. A token not defined in this module
   /// makes ResolveMethodHandle throw.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static delegate*<void*> ResolveMethodToken(delegate*<void*> methodToken)
   {
      IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(IntPtr)(void*)methodToken).GetFunctionPointer();
      return (delegate*<void*>)(void*)functionPointer;
   }
}
