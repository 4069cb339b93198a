using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DentalBaseDotNet;
using DentalScanner;
using Xunit;

/// <summary>
/// The scan as the host runs it. A Blue visits axis 0 and the swings -70, 8 and 65 (the scan
/// range with its swing offset): -70 sees faces turned to -y, 8 and 65 faces turned to +y, and all
/// three see faces turned up.
/// </summary>
public class ScanTests
{
    // The inner faces of a channel: a wall at y = +20 facing -y (seen at swing -70 only) and a
    // wall at y = -20 facing +y (seen at swings 8 and 65 only).
    const string Channel =
        "v -10 -20 0\nv 10 -20 0\nv 10 -20 10\nv -10 -20 10\n" +
        "v -10 20 0\nv 10 20 0\nv 10 20 10\nv -10 20 10\n" +
        "f 4 3 2 1\nf 5 6 7 8\n";

    static void AssertBox(ABox3 box, Vec3 min, Vec3 max)
    {
        Assert.Equal(new[] { min.X, min.Y, min.Z, max.X, max.Y, max.Z },
            new[] { box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z },
            new ToleranceComparer(1e-3));
    }

    sealed class ToleranceComparer : IEqualityComparer<double>
    {
        readonly double tolerance;
        public ToleranceComparer(double tolerance) { this.tolerance = tolerance; }
        public bool Equals(double a, double b) => Math.Abs(a - b) <= tolerance;
        public int GetHashCode(double d) => 0;
    }

    /// <summary>Runs the action with patches that take the given time, then restores the time.</summary>
    static void WithPatchTime(int ms, Action action)
    {
        string before = Environment.GetEnvironmentVariable("SNX_PATCH_TIME_MS");
        Environment.SetEnvironmentVariable("SNX_PATCH_TIME_MS", ms.ToString());
        try { action(); }
        finally { Environment.SetEnvironmentVariable("SNX_PATCH_TIME_MS", before); }
    }

    #region scan

    [Fact]
    public void ScanFromConnectReportsProgressAndFinishesWithScansOfTheObject()
    {
        using (var host = new TestHost())
        {
            Assert.True(host.Scanner.Connect());
            DentalScanDescription description = host.ScanAndWait();

            Assert.Same(description, host.Finished);
            Assert.Null(description.errorException);
            Assert.Empty(host.Errors);
            Assert.Equal(new List<ScannerState> { ScannerState.Connected, ScannerState.Scanning, ScannerState.Disconnected }, host.States);

            List<double> progress;
            lock (host.Progress) progress = new List<double>(host.Progress);
            Assert.NotEmpty(progress);
            for (int i = 1; i < progress.Count; i++)
                Assert.True(progress[i] >= progress[i - 1], "progress fell at " + i + ": " + string.Join(" ", progress));
            Assert.Equal(1.0, progress.Last(), 6);
            Assert.Equal(1.0, host.Scanner.ScanProgress, 6);

            List<ViewerObject> scans = host.Scanner.CurrentRawModels;
            Assert.Equal(3, scans.Count);
            Assert.All(scans, s => Assert.Contains(s, host.Viewer.Objects));
            // The top and both y faces were seen, so the scans span the whole box.
            AssertBox(host.Scanner.CurrentModelScanBox, new Vec3(-10, -10, 0), new Vec3(10, 10, 10));
        }
    }

    [Fact]
    public void TextureModeBringsTheObjectsColoursIntoTheScans()
    {
        const string redPlate = "v -10 -10 0 1 0 0\nv 10 -10 0 1 0 0\nv 10 10 0 1 0 0\nv -10 10 0 1 0 0\nf 1 2 3 4\n";
        using (var host = new TestHost(obj: redPlate))
        {
            host.Scanner.Connect();
            host.ScanAndWait();
            Assert.All(host.Scanner.CurrentRawModels, s => Assert.Null(s.VertexColors));

            host.Scanner.TextureMode = TextureMode.Hardware;
            host.ScanAndWait();
            Assert.NotEmpty(host.Scanner.CurrentRawModels);
            Assert.All(host.Scanner.CurrentRawModels, s => Assert.All(s.VertexColors, c => Assert.Equal(255, c.R + c.G + c.B)));
        }
    }

    [Fact]
    public void ScanIsRefusedWithoutAScanner()
    {
        using (var host = new TestHost())
        {
            Assert.False(host.Scanner.Scan(new DentalScanDescription()));
            Assert.Empty(host.States);
            Assert.False(host.Pump(() => host.Finished != null, 100));
        }
    }

    [Fact]
    public void ScanIsRefusedWhileAScanRuns()
    {
        using (var host = new TestHost())
        {
            Assert.True(host.Scanner.Connect());
            var first = new DentalScanDescription();
            WithPatchTime(200, () =>
            {
                Assert.True(host.Scanner.Scan(first));
                Assert.False(host.Scanner.Scan(new DentalScanDescription()));
                Assert.True(host.Pump(() => host.Finished != null));
            });

            Assert.Same(first, host.Finished);
            Assert.Null(first.errorException);
            Assert.Equal(3, host.Scanner.CurrentRawModels.Count);
        }
    }

    [Fact]
    public void DeviceFailureDuringTheScanReachesTheErrorEvent()
    {
        // The face names a vertex the file does not have: the scanner cannot read its object.
        using (var host = new TestHost(obj: "f 1 2 3\n"))
        {
            Assert.True(host.Scanner.Connect());
            DentalScanDescription description = host.ScanAndWait();

            Assert.IsType<DentalScannerException>(description.errorException);
            Assert.Equal(new[] { description.errorException }, host.Errors);
            Assert.Equal(ScannerState.Disconnected, host.Scanner.State);
            Assert.Empty(host.Scanner.CurrentRawModels);
        }
    }

    #endregion scan

    #region stop

    [Fact]
    public void StopScanEndsTheRunningScanAsAUserBreak()
    {
        using (var host = new TestHost())
        {
            Assert.True(host.Scanner.Connect());
            var description = new DentalScanDescription();
            WithPatchTime(2000, () =>
            {
                Assert.True(host.Scanner.Scan(description));
                // Wait until the device reports progress of the first patch, then stop.
                Assert.True(SpinWait.SpinUntil(() => { lock (host.Progress) return host.Progress.Count > 0; }, 10000));
                Assert.True(host.Scanner.StopScan());
                Assert.Equal(ScannerState.Disconnected, host.Scanner.State);
                Assert.True(host.Pump(() => host.Finished != null, 5000));
            });

            Assert.Same(description, host.Finished);
            Assert.IsType<UserBreakException>(description.errorException);
            Assert.Empty(host.Errors);
            Assert.Empty(host.Scanner.CurrentRawModels);
            // Stopped once: the finished scan does not report Disconnected again.
            Assert.Equal(new List<ScannerState> { ScannerState.Connected, ScannerState.Scanning, ScannerState.Disconnected }, host.States);
        }
    }

    #endregion stop

    #region region of interest

    [Fact]
    public void RegionOfInterestDropsPatchesOutsideItUntilCleared()
    {
        using (var host = new TestHost(obj: Channel))
        {
            Assert.True(host.Scanner.Connect());

            // The host's preview scan, of which the user kept the wall at y = -20.
            var preview = new ViewerObject(host.Viewer)
            {
                Vertices = new[] { new Vec3(-10, -20, 0), new Vec3(10, -20, 0), new Vec3(10, -20, 10), new Vec3(-10, -20, 10) },
                Triangles = new[] { 3, 2, 1, 3, 1, 0 }
            };
            Assert.True(host.Scanner.SetRegionOfInterestByPreviewScan(preview));
            host.ScanAndWait();

            Assert.Null(host.Finished.errorException);
            // The patch at swing -70 saw only the far wall and was dropped.
            Assert.Equal(2, host.Scanner.CurrentRawModels.Count);
            AssertBox(host.Scanner.CurrentModelScanBox, new Vec3(-10, -20, 0), new Vec3(10, -20, 10));

            Assert.True(host.Scanner.ClearRegionOfInterest());
            host.ScanAndWait();

            Assert.Null(host.Finished.errorException);
            Assert.Equal(3, host.Scanner.CurrentRawModels.Count);
            AssertBox(host.Scanner.CurrentModelScanBox, new Vec3(-10, -20, 0), new Vec3(10, 20, 10));
        }
    }

    #endregion region of interest

    #region backups

    [Fact]
    public void RestoreScanBackupUndoesTheHostsEditsAndResyncsTransforms()
    {
        using (var host = new TestHost())
        {
            Assert.True(host.Scanner.Connect());
            host.ScanAndWait();
            List<ViewerObject> scans = host.Scanner.CurrentRawModels;
            Vec3[][] vertices = scans.Select(s => s.Vertices).ToArray();
            double[][] transforms = scans.Select(s => (double[])s.Transform.M.Clone()).ToArray();

            // The host moves every scan aside, then cuts all of it away with a backup.
            foreach (ViewerObject s in scans)
            {
                s.Transform = Matrix4.Translation(5, 0, 0) * s.Transform;
                s.Backup_Push();
                s.Vertices = new Vec3[0];
                s.Triangles = new int[0];
            }

            Assert.True(host.Scanner.HasScanOrScanBackup);
            Assert.True(host.Scanner.RestoreScanBackup());

            for (int i = 0; i < scans.Count; i++)
            {
                Assert.Equal(vertices[i], scans[i].Vertices);
                Assert.Equal(transforms[i], scans[i].Transform.M);
                Assert.Equal(0, scans[i].Backup_GetCount());
            }
            AssertBox(host.Scanner.CurrentModelScanBox, new Vec3(-10, -10, 0), new Vec3(10, 10, 10));
        }
    }

    #endregion backups
}
