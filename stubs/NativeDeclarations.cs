// Stand-in for the native declarations of the module's C++ half and the libraries it links
// (DentalBase, snx, std, the C++ runtime support in CrtImplementationDetails). Nothing here is
// the project's own code: the structs are opaque where nothing reads a member, and they exist so
// that the plug-in's import signatures compile.
using System;
using System.Runtime.InteropServices;

#pragma warning disable CS0169

/// <summary>An 8-byte slot holding a GCHandle to the plug-in (a gcroot).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct ScannerHandle { }

/// <summary>An 8-byte slot holding a GCHandle to a string (a gcroot).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct MessageHandle { }

public struct _s__ThrowInfo { }

public struct _EXCEPTION_POINTERS { }

public enum __enative_startup_state
{
    __uninitialized,
    __initialized
}

namespace CrtImplementationDetails
{
    /// <summary>The C++ runtime's load support: a MessageHandle at offset 0 holds the failure message.</summary>
    public struct LanguageSupport
    {
        public MessageHandle m_message;
    }

    public static class Progress
    {
        public enum State
        {
            __C_executing = 1
        }
    }

    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message + nestedException, innerException) { }
    }

    /// <summary>Calls the registered handlers when the app domain unloads or the process exits.</summary>
    public sealed class ModuleUninitializer
    {
        public static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        EventHandler handlers;

        ModuleUninitializer()
        {
            AppDomain.CurrentDomain.DomainUnload += Run;
            AppDomain.CurrentDomain.ProcessExit += Run;
        }

        public void AddHandler(EventHandler handler)
        {
            lock (this) handlers += handler;
        }

        void Run(object sender, EventArgs e)
        {
            EventHandler h;
            lock (this) h = handlers;
            h?.Invoke(sender, e);
        }
    }
}

namespace std
{
    public struct locale
    {
        public struct id { }
    }

    public struct exception { }

    public struct bm { }
}

namespace DentalBase
{
    public struct AsyncOperationPuppy { }
    public struct AsyncOperationWatchDog { }
    public struct ColorRGBA { }
    public enum FeatureLabel { }
    public struct IMesh
    {
        public struct RenderLock { }
    }
    public struct IVertexList { }
    public struct MetaData { }
    public struct ReferenceAble { }
    public struct ReferenceBase { }
    public struct Renderer
    {
        public struct AcquirationLock { }
        public enum MatrixMode { }
    }
    public enum RetVal { }
    public struct SE_Exception { }
    public struct String { }
    public struct StringDotNet { }
    public struct TextureDescriptor { }
    public struct ac { }
    public struct af { }
    public struct ag { }
    public struct ah { }
    public struct an { }
    public struct aq { }
    public struct ax { }
    public struct bq { }
    public struct br { }
    public struct bv { }
    public struct dk { }
    public struct i { }
    public struct j { }
    public struct k { }
}

namespace snx
{
    public enum ErrorCode { }
    public struct AlignOption { }
    public struct MergeOption { }
    public struct ScanParam { }
    public struct Mesh { }
    public struct PatchCollectionContext { }
    public struct PointSearch { }

    public struct Point3f
    {
        public float x, y, z;
    }

    public struct Triangle
    {
        public int v0, v1, v2;
    }

    /// <summary>
    /// The device's progress callback object. A caller derives from it by placing it first in its
    /// own struct and filling the three entries: delegate*&lt;void*, int, void&gt; setUpper and
    /// setPos, delegate*&lt;void*, int&gt; isCancelled, each given the indicator first. They are
    /// held as void*, because Mono 6.8 cannot load a field of a function pointer type.
    /// </summary>
    public unsafe struct ProgressIndicator
    {
        public void* setUpper;
        public void* setPos;
        public void* isCancelled;
    }
}
