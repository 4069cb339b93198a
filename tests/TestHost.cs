using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using DentalBaseDotNet;
using DentalConfig;
using DentalScanner;
using DentalScannerSNXBlue;
using Xunit;

// The tests share the host's static settings and the scanner stand-in's environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the host's part for one test: a temporary user settings folder and plug-in folder, a
/// viewer with a window handle on the test's thread, the plug-in with the viewer handed in, and
/// its events recorded.
/// </summary>
sealed class TestHost : IDisposable
{
    // A 20 x 20 x 10 mm box centred on the turntable axis.
    public const string Box =
        "v -10 -10 0\nv 10 -10 0\nv -10 10 0\nv 10 10 0\nv -10 -10 10\nv 10 -10 10\nv -10 10 10\nv 10 10 10\n" +
        "f 1 3 4 2\nf 5 6 8 7\nf 1 2 6 5\nf 3 7 8 4\nf 1 5 7 3\nf 2 4 8 6\n";

    public readonly string Dir = Path.Combine(Path.GetTempPath(), "snxtest-" + Guid.NewGuid().ToString("N"));
    public readonly string SettingsDir;
    public readonly string PluginDir;
    public readonly Viewer Viewer;
    public readonly DentalScannerSNXBlue.DentalScannerSNXBlue Scanner;
    public readonly List<ScannerState> States = new List<ScannerState>();
    public readonly List<double> Progress = new List<double>();
    public readonly List<Exception> Errors = new List<Exception>();
    public DentalScanDescription Finished;

    public static DentalScannerSettingsProviderSNXBlue Settings =>
        DentalScannerBase.GetSettings<DentalScannerSettingsProviderSNXBlue>();

    /// <param name="scannerType">3 for a Blue, 4 for a Hybrid.</param>
    /// <param name="calibration">The content of the calibration file in SNXCalibFiles, or null for none.</param>
    /// <param name="obj">The object on the turntable, as OBJ text, or null for none.</param>
    public TestHost(int scannerType = 3, string calibration = "calibration", string obj = Box)
    {
        SettingsDir = Path.Combine(Dir, "settings");
        PluginDir = Path.Combine(Dir, "plugin");
        Directory.CreateDirectory(SettingsDir);
        Directory.CreateDirectory(Path.Combine(PluginDir, "SNXCalibFiles"));
        ConfigBase.ApplicationSettings.UserSettingsDirectory = SettingsDir;
        Settings.IdenticaPnlPath = Path.Combine(Dir, "pnl");
        if (calibration != null)
        {
            File.WriteAllText(Path.Combine(PluginDir, "SNXCalibFiles", "scanner.icn"), calibration);
        }

        Environment.SetEnvironmentVariable("SNX_SCANNER_TYPE", scannerType.ToString());
        Environment.SetEnvironmentVariable("SNX_PATCH_TIME_MS", "20");
        string objPath = null;
        if (obj != null)
        {
            objPath = Path.Combine(Dir, "object.obj");
            File.WriteAllText(objPath, obj);
        }
        Environment.SetEnvironmentVariable("SNX_SCAN_OBJECT", objPath);

        Viewer = new Viewer { Width = 320, Height = 240 };
        Viewer.CreateControl();
        Assert.NotEqual(IntPtr.Zero, Viewer.Handle);

        Scanner = new DentalScannerSNXBlue.DentalScannerSNXBlue { ViewerForScannerRendering = Viewer, ScannerDir = PluginDir };
        Scanner.DentalScannerStateChanged += (s, e) => States.Add(Scanner.State);
        Scanner.DentalScannerScanProgressChanged += p => { lock (Progress) Progress.Add(p); };
        Scanner.DentalScannerError += (e, o) => Errors.Add(e);
        Scanner.DentalScannerScanFinished += d => Finished = d;
    }

    /// <summary>The plug-in's scanner, to read the device's status as a service tool would.</summary>
    public unsafe snx.Scanner* Device => (snx.Scanner*)ReadScannerField(Scanner);

    // Reads m_pScanner with IL, since Mono's Pointer.Unbox does not return a field's pointer.
    static readonly Func<object, IntPtr> ReadScannerField = MakeFieldReader("m_pScanner");

    static Func<object, IntPtr> MakeFieldReader(string name)
    {
        var type = typeof(DentalScannerSNXBlue.DentalScannerSNXBlue);
        var method = new DynamicMethod("Read" + name, typeof(IntPtr), new[] { typeof(object) }, type, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Castclass, type);
        il.Emit(OpCodes.Ldfld, type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance));
        il.Emit(OpCodes.Ret);
        return (Func<object, IntPtr>)method.CreateDelegate(typeof(Func<object, IntPtr>));
    }

    public unsafe int[] DevicePosition
    {
        get
        {
            int axis, swing;
            snx.PInvokeMethods.scannerGetPosition(Device, &axis, &swing);
            return new[] { axis, swing };
        }
    }

    /// <summary>Runs the viewer's messages until the condition holds; false on timeout.</summary>
    public bool Pump(Func<bool> condition, int timeoutMs = 30000)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.ElapsedMilliseconds > timeoutMs) return false;
            Application.DoEvents();
            Thread.Sleep(5);
        }
        return true;
    }

    /// <summary>Starts a scan and runs the viewer's messages until it has finished.</summary>
    public DentalScanDescription ScanAndWait(ScanType scanType = ScanType.MODEL)
    {
        Finished = null;
        var description = new DentalScanDescription { ScanType = scanType };
        Assert.True(Scanner.Scan(description));
        Assert.True(Pump(() => Finished != null), "the scan did not finish");
        return description;
    }

    public void Dispose()
    {
        Scanner.Dispose();
        Viewer.Dispose();
        Environment.SetEnvironmentVariable("SNX_SCAN_OBJECT", null);
        Environment.SetEnvironmentVariable("SNX_SCANNER_TYPE", null);
        Environment.SetEnvironmentVariable("SNX_PATCH_TIME_MS", null);
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
