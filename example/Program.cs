// Does the host program's part for the scanner plug-in: a window with the viewer, the plug-in
// made with its settings, connected with the calibration file in SNXCalibFiles beside it, and a
// scan of object.obj (also beside it), printing what the plug-in reports.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DentalBaseDotNet;
using DentalScanner;
using DentalScannerSNXBlue;

/// <summary>
/// Main gives the example scan object a default location, fills a form with a Viewer, and runs the
/// whole sequence in Run from the form's Shown handler on the UI thread. The handler then closes
/// the form, so Application.Run returns and Main returns Run's code. Run never blocks the thread
/// outright: each wait is a loop of Application.DoEvents and 10 ms sleeps, bounded by a Stopwatch,
/// so window messages, draws and work posted to the viewer go on while it waits. The event handlers
/// share the locals finished and lastTenth with Run, and MeanRed measures the camera image before
/// and after a brightness change.
/// </summary>
static class Program
{
    [STAThread]
    static int Main()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // An SNX_SCAN_OBJECT already set in the environment is kept; only an unset or empty one is
        // pointed at object.obj beside the executable.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SNX_SCAN_OBJECT")))
        {
            Environment.SetEnvironmentVariable("SNX_SCAN_OBJECT", Path.Combine(dir, "object.obj"));
        }

        var form = new Form { Text = "Scanner plug-in example", Width = 480, Height = 400 };
        var viewer = new Viewer { Dock = DockStyle.Fill };
        form.Controls.Add(viewer);

        // Stays 1 if the form closes without Run having returned a value.
        int exitCode = 1;
        // Shown fires once the window is first on screen, so the viewer has a window handle for
        // the plug-in's BeginInvoke calls and the message loop is running.
        form.Shown += (s, e) =>
        {
            exitCode = Run(viewer);
            form.Close();
        };
        Application.Run(form);
        return exitCode;
    }

    /// <summary>
    /// Returns 0 when the scan-finished event came within the 60 s wait, and 1 otherwise. Errors
    /// the plug-in reports stop nothing here: they are printed and the sequence goes on.
    /// </summary>
    static int Run(Viewer viewer)
    {
        // The plug-in traces what it sends the scanner.
        Trace.Listeners.Add(new TextWriterTraceListener(Console.Out));

        var settings = DentalScannerBase.GetSettings<DentalScannerSettingsProviderSNXBlue>();
        Console.WriteLine("Settings: texture scan " + settings.DentalScanner_SNXBlue_SupportTextureScan
            + ", articulator " + settings.DentalScanner_SNXBlue_ArticulatorScanning);

        using (var scanner = new DentalScannerSNXBlue.DentalScannerSNXBlue { ViewerForScannerRendering = viewer })
        {
            bool finished = false;
            int lastTenth = -1;
            scanner.DentalScannerStateChanged += (s, e) => Console.WriteLine("Event: state changed to " + scanner.State);
            scanner.DentalScannerError += (e, o) => Console.WriteLine("Event: error " + e.Message);
            scanner.DentalScannerScanProgressChanged += p =>
            {
                // Math.Floor(p * 10) buckets the fraction into tenths: 0.37 gives 3 and 1.0 gives
                // 10, so for p from 0 to 1 a scan prints at most 11 progress lines however often
                // the plug-in reports.
                int tenth = (int)Math.Floor(p * 10);
                if (tenth != lastTenth)
                {
                    lastTenth = tenth;
                    Console.WriteLine("Event: progress " + p.ToString("P0"));
                }
            };
            scanner.DentalScannerScanFinished += d =>
            {
                finished = true;
                Console.WriteLine("Event: scan finished" + (d.errorException == null ? "" : " with " + d.errorException.Message));
            };

            Console.WriteLine("Connect: " + scanner.Connect());
            Console.WriteLine("State: " + scanner.State + ", scanner present: " + scanner.IsScannerPresent
                + ", calibration: " + scanner.CalibrationCheck());

            scanner.Brightness = 0.6;
            Console.WriteLine("Articulation options: " + string.Join(", ", scanner.ArticulationOptionsSupported)
                + "; move to the articulator jig insert position: " + scanner.MoveToArticulatorJigInsertPosition());

            scanner.IsCameraPreviewActive = true;
            // In the plug-in's preview only ActiveCamera 1 selects the right image, so 0 shows the
            // left one.
            scanner.ActiveCamera = 0;
            Console.WriteLine("Camera preview on, camera image shown: " + (viewer.CameraImage != null));

            // Nothing forced: the viewer's draws take the camera image at the new brightness.
            double meanBefore = MeanRed(viewer.CameraImage);
            scanner.Brightness = 0.3;
            var clock = Stopwatch.StartNew();
            // A plain Sleep(1000) would hold the UI thread so no draw could show the image at 0.3;
            // DoEvents lets them run between 10 ms naps.
            while (clock.Elapsed < TimeSpan.FromSeconds(1))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Console.WriteLine("Brightness 0.3, mean of the camera image shown: " + meanBefore.ToString("F1")
                + " before, " + MeanRed(viewer.CameraImage).ToString("F1") + " after");

            Console.WriteLine("Scan started: " + scanner.Scan(new DentalScanDescription { ScanType = ScanType.MODEL }));
            clock.Restart();
            // The end of the scan is posted to the viewer with BeginInvoke, so only the DoEvents
            // in this loop lets the finish handler run and set finished. If Scan returned false,
            // no scan thread posts a finish and the loop waits the full 60 s.
            while (!finished && clock.Elapsed < TimeSpan.FromSeconds(60))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            ABox3 box = scanner.CurrentModelScanBox;
            Console.WriteLine("Scans: " + scanner.CurrentRawModels.Count + ", box " + box.Min + " - " + box.Max);
            scanner.ZoomToScans();

            // The host's edit tools keep a backup before they change a scan; the plug-in restores it.
            if (scanner.CurrentRawModels.Count > 0)
            {
                // Only the first scan is edited; the count check above keeps index 0 valid when
                // the scan produced none.
                ViewerObject scan = scanner.CurrentRawModels[0];
                scan.Backup_Push();
                // Emptying the vertices after Backup_Push gives RestoreScanBackup something to
                // undo; the printed vertex count shows whether the old vertices came back.
                scan.Vertices = new Vec3[0];
                Console.WriteLine("Edited a scan: has scan or backup " + scanner.HasScanOrScanBackup
                    + ", restored " + scanner.RestoreScanBackup() + ", vertices " + scan.VertexCount);
            }
            Console.WriteLine("State: " + scanner.State);

            // Leave the window up a moment, so the camera image can be seen.
            clock.Restart();
            while (clock.Elapsed < TimeSpan.FromSeconds(1))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Returning from inside the using still disposes the scanner, but "Disposed" is
            // printed only on the success path.
            if (!finished) return 1;
        }

        Console.WriteLine("Disposed");
        return 0;
    }

    /// <summary>The mean red value of a camera image.</summary>
    static double MeanRed(Bitmap image)
    {
        // The plug-in writes the same byte to red, green and blue, so red is the grey level.
        // Example: a 2 × 1 image with reds 100 and 200 gives 150; an empty image gives 0 / 0,
        // which is NaN rather than an exception.
        double sum = 0;
        lock (image)
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    sum += image.GetPixel(x, y).R;
        return sum / (image.Width * image.Height);
    }
}
