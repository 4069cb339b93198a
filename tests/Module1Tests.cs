using System;
using System.Reflection;
using Xunit;

public unsafe class Module1Tests
{
   static int exitEntryRuns;

   static void CountExitEntry()
   {
      exitEntryRuns++;
   }

   static int UnloadHandlers()
   {
      var handlers = (EventHandler)typeof(h.ModuleUninitializer)
         .GetField("handlers", BindingFlags.NonPublic | BindingFlags.Instance)
         .GetValue(h.ModuleUninitializer._ModuleUninitializer);
      return Array.FindAll(handlers.GetInvocationList(), d => d.Method.Name == nameof(Module1.uw)).Length;
   }

   [Fact]
   public void LoadingRanTheLoadSequenceOnceAndItsTeardownRunsOnceHoweverOftenUnloadComes()
   {
      Assert.Equal(1, Module1.nq);
      Assert.Equal(1, UnloadHandlers());
      Assert.True(Module1.nm && Module1.np && Module1.nt && Module1.ud());

      // An entry in the module's at-exit list, as a registration would leave it.
      void** end = (void**)Module1.DecodePointer(Module1.oc);
      *end = Module1.EncodePointer((void*)(delegate*<void>)&CountExitEntry);
      Module1.oc = Module1.EncodePointer(end + 1);
      try
      {
         Module1.uw(null, EventArgs.Empty);
         Module1.uw(null, EventArgs.Empty);

         Assert.Equal(1, exitEntryRuns);
         Assert.Equal(0, Module1.nq);
         Assert.True(Module1.ob == null && Module1.__onexitbegin_app_domain == null);
         // Each list gave back its count on the lock, so the lock object is gone.
         Assert.False(Module1.vl());
         Assert.False(Module1.nm || Module1.np || Module1.nt || Module1.ud());
         Assert.Equal(__enative_startup_state.__uninitialized, Module1.__native_startup_state);
      }
      finally
      {
         // Loads again, so the process exit still finds a loaded module to tear down.
         Module1.Start();
      }
      Assert.Equal(1, Module1.nq);
   }

   [Fact]
   public void TheLockObjectLivesFromTheFirstVmToTheVnThatPairsWithIt()
   {
      void* held = Module1.oe;
      int count = Module1.od;
      Module1.oe = null;
      try
      {
         Module1.vm();
         object first = Module1.vj();
         Module1.vm();
         Assert.Same(first, Module1.vj());
         Module1.vn();
         Assert.True(Module1.vl());
         Module1.vn();
         Assert.False(Module1.vl());
         Assert.Equal(0, Module1.od);
      }
      finally
      {
         Module1.oe = held;
         Module1.od = count;
      }
   }

   [Fact]
   public void TeIsTrueForNaNAndBothInfinitiesAndFalseForAFiniteValue()
   {
      Assert.True(Module1.te(double.NaN));
      Assert.True(Module1.te(double.PositiveInfinity));
      Assert.True(Module1.te(double.NegativeInfinity));
      Assert.False(Module1.te(3.5));
   }

   [Fact]
   public void TheHandleHelpersKeepCopyAndFreeATarget()
   {
      long slot = 0, copySlot = 0;
      bt* handle = (bt*)&slot, copy = (bt*)&copySlot;
      using (var scanner = new DentalScannerSNXBlue.DentalScannerSNXBlue())
      {
         Module1.rm(handle);
         Assert.Null(Module1.rp(handle));
         Module1.ro(handle, scanner);
         Assert.Same(scanner, Module1.rp(handle));

         // The copy is a handle of its own: freeing the first leaves it holding the target.
         Module1.rm(copy, handle);
         Module1.rn(handle);
         Assert.Equal(0L, slot);
         Assert.Same(scanner, Module1.sk(copy));
         Module1.rn(copy);
      }
   }

   [Fact]
   public void VwResolvesAMethodTokenOfThisModuleToItsEntryPoint()
   {
      int token = typeof(Module1).GetMethod(nameof(Module1.te), BindingFlags.Static | BindingFlags.NonPublic).MetadataToken;
      void* entry = (void*)Module1.vw((delegate*<void*>)(void*)(IntPtr)token);
      Assert.True(((delegate*<double, bool>)entry)(double.NaN));
   }
}
