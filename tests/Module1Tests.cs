/*
 * Checks the module's load and unload bookkeeping by reading and writing its static fields
 * directly: the load count, the registered unload handler, the at-exit list and the shared lock
 * object. It also checks the helpers for NaN tests, scanner handles and method tokens. Tests that
 * change shared state save it first and put it back in finally.
 */
using System;
using System.Reflection;
using Xunit;

public unsafe class Module1Tests
{
   /// <summary>
   /// Counts calls to CountExitEntry, the function placed in the at-exit list.
   /// </summary>
   static int exitEntryRuns;

   static void CountExitEntry()
   {
      exitEntryRuns++;
   }

   static int UnloadHandlers()
   {
      // Reads the private handlers delegate on the uninitializer's singleton and counts how many
      // of its invocation entries are OnModuleUnload, which shows whether loading registered the
      // handler once.
      var handlers = (EventHandler)typeof(CrtImplementationDetails.ModuleUninitializer)
         .GetField("handlers", BindingFlags.NonPublic | BindingFlags.Instance)
         .GetValue(CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer);
      return Array.FindAll(handlers.GetInvocationList(), d => d.Method.Name == nameof(Module1.OnModuleUnload)).Length;
   }

   [Fact]
   public void LoadingRanTheLoadSequenceOnceAndItsTeardownRunsOnceHoweverOftenUnloadComes()
   {
      Assert.Equal(1, Module1.__load_count);
      Assert.Equal(1, UnloadHandlers());
      Assert.True(Module1.__per_process_initialized && Module1.__native_initialized && Module1.__native_runtime_started && Module1.IsDefaultDomainEntered());

      // An entry in the module's at-exit list, as a registration would leave it.
      void** end = (void**)Module1.DecodePointer(Module1.__onexitend_m);
      *end = Module1.EncodePointer((void*)(delegate*<void>)&CountExitEntry);
      // Advancing the encoded end pointer by one slot makes the entry just written part of the
      // list.
      Module1.__onexitend_m = Module1.EncodePointer(end + 1);
      try
      {
         // The second call finds the module already unloaded, so it must neither run the entry
         // again nor lower the count.
         Module1.OnModuleUnload(null, EventArgs.Empty);
         Module1.OnModuleUnload(null, EventArgs.Empty);

         Assert.Equal(1, exitEntryRuns);
         Assert.Equal(0, Module1.__load_count);
         Assert.True(Module1.__onexitbegin_m == null && Module1.__onexitbegin_app_domain == null);
         // Each list gave back its count on the lock, so the lock object is gone.
         Assert.False(Module1.IsLockObjectSet());
         Assert.False(Module1.__per_process_initialized || Module1.__native_initialized || Module1.__native_runtime_started || Module1.IsDefaultDomainEntered());
         Assert.Equal(__enative_startup_state.__uninitialized, Module1.__native_startup_state);
      }
      finally
      {
         // Loads again, so the process exit still finds a loaded module to tear down.
         Module1.Start();
      }
      // After Start the load count is back at 1.
      Assert.Equal(1, Module1.__load_count);
   }

   [Fact]
   public void TheLockObjectLivesFromTheFirstUserToTheRemovalThatPairsWithIt()
   {
      // Saves the handle and count, then clears the handle so the first AddLockUser creates a
      // fresh lock object.
      void* held = Module1.__lock_handle;
      int count = Module1.__lock_count;
      Module1.__lock_handle = null;
      try
      {
         // Two users share one object; after one removal the object remains, and the second
         // removal brings the count to 0 and drops it.
         Module1.AddLockUser();
         object first = Module1.GetLockObject();
         Module1.AddLockUser();
         Assert.Same(first, Module1.GetLockObject());
         Module1.RemoveLockUser();
         Assert.True(Module1.IsLockObjectSet());
         Module1.RemoveLockUser();
         Assert.False(Module1.IsLockObjectSet());
         Assert.Equal(0, Module1.__lock_count);
      }
      finally
      {
         Module1.__lock_handle = held;
         Module1.__lock_count = count;
      }
   }

   [Fact]
   public void IsNaNOrInfinityIsTrueForNaNAndBothInfinitiesAndFalseForAFiniteValue()
   {
      Assert.True(Module1.IsNaNOrInfinity(double.NaN));
      Assert.True(Module1.IsNaNOrInfinity(double.PositiveInfinity));
      Assert.True(Module1.IsNaNOrInfinity(double.NegativeInfinity));
      Assert.False(Module1.IsNaNOrInfinity(3.5));
   }

   [Fact]
   public void TheHandleHelpersKeepCopyAndFreeATarget()
   {
      // Two longs serve as storage for the handles, so freeing a handle can be seen as its slot
      // going to zero.
      long slot = 0, copySlot = 0;
      ScannerHandle* handle = (ScannerHandle*)&slot, copy = (ScannerHandle*)&copySlot;
      using (var scanner = new DentalScannerSNXBlue.DentalScannerSNXBlue())
      {
         Module1.ScannerHandleInit(handle);
         Assert.Null(Module1.ScannerHandleGet(handle));
         Module1.ScannerHandleSet(handle, scanner);
         Assert.Same(scanner, Module1.ScannerHandleGet(handle));

         // The copy is a handle of its own: freeing the first leaves it holding the target.
         Module1.ScannerHandleInit(copy, handle);
         Module1.ScannerHandleFree(handle);
         Assert.Equal(0L, slot);
         Assert.Same(scanner, Module1.ScannerHandleDereference(copy));
         Module1.ScannerHandleFree(copy);
      }
   }

   [Fact]
   public void ResolveMethodTokenResolvesAMethodTokenOfThisModuleToItsEntryPoint()
   {
      int token = typeof(Module1).GetMethod(nameof(Module1.IsNaNOrInfinity), BindingFlags.Static | BindingFlags.NonPublic).MetadataToken;
      // The metadata token is passed through a parameter typed as a function pointer, and the
      // returned entry point is called as a function from double to bool.
      void* entry = (void*)Module1.ResolveMethodToken((delegate*<void*>)(void*)(IntPtr)token);
      Assert.True(((delegate*<double, bool>)entry)(double.NaN));
   }
}
