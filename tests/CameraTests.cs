using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using DentalBaseDotNet;
using DentalScanner;
using snx;
using Xunit;

public class CameraTests
{
    /// <summary>The red channel of the viewer's camera image, row by row.</summary>
    static byte[] Shown(Viewer viewer)
    {
        Bitmap image = viewer.CameraImage;
        Assert.NotNull(image);
        var pixels = new byte[image.Width * image.Height];
        lock (image)
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    pixels[y * image.Width + x] = image.GetPixel(x, y).R;
        return pixels;
    }

    /// <summary>What a second scanner at the home position sees of the same object.</summary>
    static unsafe byte[] Camera(int camera, int brightness)
    {
        Scanner* s = PInvokeMethods.scannerCreate();
        try
        {
            PInvokeMethods.scannerSetBrightness(s, brightness);
            var left = new byte[PInvokeMethods.ImageWidth * PInvokeMethods.ImageHeight];
            var right = new byte[left.Length];
            fixed (byte* l = left, r = right) PInvokeMethods.scannerGetCameraImages(s, l, r);
            Assert.Contains(left, b => b > 0);
            return camera == 1 ? right : left;
        }
        finally
        {
            PInvokeMethods.scannerDestroy(s);
        }
    }

    static List<ViewerObject> Hints(TestHost host) =>
        host.Viewer.Objects.Where(host.Scanner.IsScanDecoratorObject).ToList();

    static Process Xdotool(string arguments) =>
        Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false });

    /// <summary>
    /// Holds the keys inside the display until the input timer has made the change, then lets
    /// them go. The X server lets go of the keys of an xdotool that exits, so one holds them
    /// while it sleeps and is ended at the change. A held combination flips again on each 100 ms
    /// tick, so the change must then stay over a few more ticks.
    /// </summary>
    static void Press(TestHost host, string keys, Func<bool> changed)
    {
        using (Process holder = Xdotool("keydown " + keys + " sleep 20 keyup " + keys))
        {
            try
            {
                Assert.True(host.Pump(changed, 10000), keys + " changed nothing");
            }
            finally
            {
                if (!holder.HasExited) holder.Kill();
                holder.WaitForExit();
                using (Process up = Xdotool("keyup " + keys)) up.WaitForExit();
            }
        }
        host.Pump(() => false, 400);
        Assert.True(changed(), keys + " flipped again after the keys were released");
    }

    [Fact]
    public void ThePreviewShowsTheActiveCamerasImageAtTheSetBrightness()
    {
        using (var host = new TestHost())
        {
            host.Scanner.Connect();
            Assert.Null(host.Viewer.CameraImage);

            host.Scanner.IsCameraPreviewActive = true;
            Assert.Equal(Camera(0, 50), Shown(host.Viewer));

            host.Scanner.Brightness = 0.8;
            Assert.True(host.Scanner.ForceCameraImageUpdate(false));
            Assert.Equal(Camera(0, 80), Shown(host.Viewer));

            // Unforced, the input timer's next draw takes the image at the new brightness.
            host.Scanner.Brightness = 0.3;
            Assert.True(host.Pump(() => Shown(host.Viewer).SequenceEqual(Camera(0, 30)), 1000));
        }
    }

    [Fact]
    public void SwitchingTheCameraShowsTheOtherCamerasImage()
    {
        using (var host = new TestHost())
        {
            host.Scanner.Connect();
            host.Scanner.IsCameraPreviewActive = true;

            host.Scanner.ActiveCamera = 1;
            Assert.Equal(Camera(1, 50), Shown(host.Viewer));
            Assert.NotEqual(Camera(0, 50), Shown(host.Viewer));

            host.Scanner.ActiveCamera = 0;
            Assert.Equal(Camera(0, 50), Shown(host.Viewer));
        }
    }

    [Fact]
    public void NoImageReachesTheViewerWhileThePreviewIsOffOrWhileScanningUnlessForced()
    {
        string patchTime = Environment.GetEnvironmentVariable("SNX_PATCH_TIME_MS");
        try
        {
            using (var host = new TestHost())
            {
                host.Scanner.Connect();
                Assert.False(host.Scanner.ForceCameraImageUpdate(false));
                Assert.False(host.Scanner.ForceCameraImageUpdate(true));
                host.Scanner.ActiveCamera = 1;
                host.ScanAndWait();
                Assert.Null(host.Viewer.CameraImage);

                // Each patch takes 400 ms: the scan is still at its first when the host asks.
                Environment.SetEnvironmentVariable("SNX_PATCH_TIME_MS", "400");
                host.Scanner.IsCameraPreviewActive = true;
                host.Viewer.CameraImage = null;
                host.Finished = null;
                Assert.True(host.Scanner.Scan(new DentalScanDescription()));
                Assert.False(host.Scanner.ForceCameraImageUpdate(false));
                Assert.Null(host.Viewer.CameraImage);
                host.Scanner.ForceCameraImageUpdateWhileScanning();
                Assert.NotNull(host.Viewer.CameraImage);
                Assert.True(host.Pump(() => host.Finished != null), "the scan did not finish");
                Assert.Null(host.Finished.errorException);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("SNX_PATCH_TIME_MS", patchTime);
        }
    }

    /// <summary>A view matrix whose viewing direction (third row) lies flat at the given axis angle.</summary>
    static Matrix4 FlatView(double axisDegrees)
    {
        double a = axisDegrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
        return new Matrix4(new[] { -s, c, 0, 0, 0, 0, 1, 0, c, s, 0, 0, 0, 0, 0, 1 });
    }

    /// <summary>Connects, shows the hints with Ctrl+Shift+V and gives the scan position mark, the smallest of them.</summary>
    static ViewerObject ScanPositionMark(TestHost host)
    {
        host.Scanner.Connect();
        List<ViewerObject> hints = Hints(host);
        Press(host, "ctrl+shift+v", () => hints.Count(h => h.Visible) == 4);
        return hints.Where(h => h.Visible).OrderBy(h => h.VertexCount).First();
    }

    [Fact]
    public void TheScanPositionHintIsLightGreenForAViewInsideTheLimitsAndDarkRedOutside()
    {
        // A Hybrid's axis range, 0..340 at the scanner, is -180..160 as a view direction.
        using (var host = new TestHost(scannerType: 4))
        {
            ViewerObject mark = ScanPositionMark(host);

            host.Viewer.ViewMatrix = FlatView(170);
            Assert.True(host.Pump(() => mark.Color == Color.DarkRed, 5000), "outside: " + mark.Color);
            host.Viewer.ViewMatrix = FlatView(150);
            Assert.True(host.Pump(() => mark.Color == Color.LightGreen, 5000), "inside: " + mark.Color);
            host.Viewer.ViewMatrix = FlatView(-170);
            host.Pump(() => false, 300);
            Assert.Equal(Color.LightGreen, mark.Color);
        }

        // A Blue's axis range has zero width, at -180: only a view along it is inside.
        using (var host = new TestHost())
        {
            ViewerObject mark = ScanPositionMark(host);

            host.Viewer.ViewMatrix = FlatView(180);
            Assert.True(host.Pump(() => mark.Color == Color.LightGreen, 5000), "along the axis: " + mark.Color);
            host.Viewer.ViewMatrix = FlatView(150);
            Assert.True(host.Pump(() => mark.Color == Color.DarkRed, 5000), "beside the axis: " + mark.Color);
        }
    }

    [Fact]
    public void CtrlShiftVShowsAndHidesTheHintsAndCtrlShiftPTheLimitPlanes()
    {
        using (var host = new TestHost())
        {
            host.Scanner.Connect();
            List<ViewerObject> hints = Hints(host);
            Assert.Equal(6, hints.Count);
            Func<int> shown = () => hints.Count(h => h.Visible);
            Assert.Equal(0, shown());

            Press(host, "ctrl+shift+v", () => shown() == 4);
            Press(host, "ctrl+shift+p", () => shown() == 6);
            Press(host, "ctrl+shift+v", () => shown() == 2);
            Press(host, "ctrl+shift+p", () => shown() == 0);

            // Each of them has something to show.
            Assert.All(hints, h => Assert.True(h.Triangles.Length > 0, "the " + h.Color.Name + " hint is empty"));
        }
    }

    [Fact]
    public void IsScanDecoratorObjectIsTrueForTheHintsAndFalseForScans()
    {
        using (var host = new TestHost())
        {
            host.Scanner.Connect();
            Assert.Equal(6, host.Viewer.Objects.Count);
            Assert.All(host.Viewer.Objects, o => Assert.True(host.Scanner.IsScanDecoratorObject(o)));

            // The scan rebuilds the hints for the limits it leaves.
            host.ScanAndWait();
            List<ViewerObject> scans = host.Scanner.CurrentRawModels;
            Assert.NotEmpty(scans);
            Assert.All(scans, s => Assert.False(host.Scanner.IsScanDecoratorObject(s)));
            List<ViewerObject> others = host.Viewer.Objects.Except(scans).ToList();
            Assert.Equal(6, others.Count);
            Assert.All(others, o => Assert.True(host.Scanner.IsScanDecoratorObject(o)));
        }
    }

    [Fact]
    public void DisposeRemovesTheHintsFromTheViewer()
    {
        using (var host = new TestHost())
        {
            host.Scanner.Connect();
            List<ViewerObject> hints = Hints(host);
            Assert.Equal(6, hints.Count);

            host.Scanner.Dispose();
            Assert.Empty(host.Viewer.Objects.Intersect(hints));
            Assert.All(hints, h => Assert.True(h.IsDisposedViewerObject));
        }
    }
}
