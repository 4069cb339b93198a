/*
 * Drives the SNX Blue plug-in through TestHost's temporary folders and recorded events, and checks
 * what Connect leaves behind: state events, where calibration files are copied, the brightness
 * passed to the device, articulator insert positions and the articulation options offered. Device
 * position and brightness are read straight from the device pointer through PInvokeMethods, so the
 * assertions see what the plug-in sent. Several tests change the shared static settings provider
 * and put the earlier values back in finally, because later tests read the same provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DentalConfig;
using DentalScanner;
using snx;
using Xunit;

public class ConnectTests
{
    [Fact]
    public void ConnectCopiesTheCalibrationFileAndReachesTheScanner()
    {
        // The default host writes a calibration file and puts the box on the turntable, so Connect
        // has everything it needs.
        using (var host = new TestHost())
        {
            // Before Connect the plug-in reports NotInstalled and has raised no state event.
            Assert.Equal(ScannerState.NotInstalled, host.Scanner.State);
            Assert.True(host.Scanner.Connect());
            Assert.Equal(ScannerState.Connected, host.Scanner.State);
            Assert.True(host.Scanner.IsScannerPresent);
            // Right after connecting, no calibration check has run yet.
            Assert.Equal(CalibrationState.notYetChecked, host.Scanner.CalibrationCheck());
            // Exactly one state event so far: Connect raised Connected once.
            Assert.Equal(new List<ScannerState> { ScannerState.Connected }, host.States);

            // A second connect keeps the scanner and only sets the state again.
            Assert.True(host.Scanner.Connect());
            Assert.Equal(2, host.States.Count);

            // Dispose returns the plug-in to NotInstalled, and the object can still be read
            // afterwards; the host's own Dispose at the end of the using block disposes it a
            // second time.
            host.Scanner.Dispose();
            Assert.Equal(ScannerState.NotInstalled, host.Scanner.State);
            Assert.False(host.Scanner.IsScannerPresent);
        }
    }

    [Fact]
    public void TheNewestCalibrationFileBecomesBlueCalibrationAndAnOlderOneDoesNotReplaceIt()
    {
        // With calibration null no scanner.icn is written, so only the files created below are
        // candidates.
        using (var host = new TestHost(calibration: null))
        {
            // The pnl folder from the settings is searched besides SNXCalibFiles; here it holds
            // the newer file.
            string pnlDir = TestHost.Settings.IdenticaPnlPath;
            Directory.CreateDirectory(pnlDir);
            string older = Path.Combine(host.PluginDir, "SNXCalibFiles", "older.icn");
            string newer = Path.Combine(pnlDir, "newer.icn");
            File.WriteAllText(older, "older");
            // Last-write times, not names or folders, decide which file counts as newest.
            File.SetLastWriteTimeUtc(older, new DateTime(2020, 1, 1));
            File.WriteAllText(newer, "newer");
            File.SetLastWriteTimeUtc(newer, new DateTime(2024, 1, 1));

            Assert.True(host.Scanner.Connect());
            // The newest file is copied into the plug-in's folder in the user settings directory
            // under the name blueCalibration.icn, and the older file is copied there under its own
            // name.
            string blue = Path.Combine(host.SettingsDir, "DentalScannerSNXBlue", "blueCalibration.icn");
            Assert.Equal("newer", File.ReadAllText(blue));
            Assert.True(File.Exists(Path.Combine(host.SettingsDir, "DentalScannerSNXBlue", "older.icn")));

            // A second instance connects with an even older file present, and blueCalibration.icn
            // must still hold the newer content.
            string oldest = Path.Combine(host.PluginDir, "SNXCalibFiles", "oldest.icn");
            File.WriteAllText(oldest, "oldest");
            File.SetLastWriteTimeUtc(oldest, new DateTime(2019, 1, 1));
            // This is a separate instance using the same viewer and plug-in folder, and it is
            // disposed before the check.
            using (var second = new DentalScannerSNXBlue.DentalScannerSNXBlue { ViewerForScannerRendering = host.Viewer, ScannerDir = host.PluginDir })
            {
                Assert.True(second.Connect());
            }
            Assert.Equal("newer", File.ReadAllText(blue));
        }
    }

    [Fact]
    public void AnUnreadableCalibrationFileLeavesTheScannerUnavailable()
    {
        // An empty calibration file is enough to make the file unreadable.
        using (var host = new TestHost(calibration: ""))
        {
            // Connect fails, the state becomes Unavailable, the calibration check reports an
            // uninitialized device and a scan is refused.
            Assert.False(host.Scanner.Connect());
            Assert.Equal(ScannerState.Unavailable, host.Scanner.State);
            Assert.Equal(CalibrationState.DeviceNotInitialized, host.Scanner.CalibrationCheck());
            Assert.False(host.Scanner.Scan(new DentalScanDescription()));
        }
    }

    [Fact]
    public unsafe void BrightnessIsRoundedAndClampedBeforeTheScannerGetsIt()
    {
        using (var host = new TestHost())
        {
            // Before Connect there is no device to receive the value; after connecting, the device
            // still reports its starting 50.
            host.Scanner.Brightness = 0.3;      // no scanner yet: ignored
            host.Scanner.Connect();
            Assert.Equal(50, PInvokeMethods.scannerGetBrightness(host.Device));

            // The fraction is scaled to 0..100, so 0.425 gives 43 and 0.424 gives 42.
            host.Scanner.Brightness = 0.425;
            Assert.Equal(43, PInvokeMethods.scannerGetBrightness(host.Device));
            host.Scanner.Brightness = 0.424;
            Assert.Equal(42, PInvokeMethods.scannerGetBrightness(host.Device));
            // NaN is skipped and 42 stays; 1.7 and -0.2 are clamped to 100 and 0.
            host.Scanner.Brightness = double.NaN;
            Assert.Equal(42, PInvokeMethods.scannerGetBrightness(host.Device));
            host.Scanner.Brightness = 1.7;
            Assert.Equal(100, PInvokeMethods.scannerGetBrightness(host.Device));
            host.Scanner.Brightness = -0.2;
            Assert.Equal(0, PInvokeMethods.scannerGetBrightness(host.Device));
        }
    }

    [Fact]
    public unsafe void AutoAdjustBrightnessSetsTheBrightnessFromWhatTheCamerasSee()
    {
        // Connects a fresh host with the given object, turns on the camera preview, auto-adjusts
        // and returns the brightness the device received; the preview must still be on afterwards.
        int Adjusted(string obj)
        {
            using (var host = new TestHost(obj: obj))
            {
                host.Scanner.Connect();
                host.Scanner.IsCameraPreviewActive = true;
                Assert.True(host.Scanner.AutoAdjustBrightness());
                Assert.True(host.Scanner.IsCameraPreviewActive);
                return PInvokeMethods.scannerGetBrightness(host.Device);
            }
        }

        // The box's top faces the cameras straight at swing 0; a tilted plate reflects less.
        int box = Adjusted(TestHost.Box);
        // A square plate that rises 14 mm across its 20 mm in y, so its surface is tilted away
        // from the cameras.
        int tilted = Adjusted("v -10 -10 0\nv 10 -10 0\nv 10 10 14\nv -10 10 14\nf 1 2 3 4\n");
        // Keeping the box result off both limits leaves room for the tilted plate to come out
        // strictly higher.
        Assert.InRange(box, 1, 99);
        Assert.True(tilted > box, tilted + " > " + box);
    }

    [Fact]
    public void EachScannerTypeMovesToItsOwnArticulatorInsertPosition()
    {
        // Both Hybrid insert settings live on the shared static provider, so they are saved here
        // and restored in finally.
        var settings = TestHost.Settings;
        double axis = settings.DentalScanner_SNXHybrid_ArticulatorScanning_AxisInsertPos;
        double swing = settings.DentalScanner_SNXHybrid_ArticulatorScanning_SwingInsertPos;
        try
        {
            // Scanner type 3 is a Blue, which moves to axis -180, swing 0.
            using (var blue = new TestHost(scannerType: 3))
            {
                blue.Scanner.Connect();
                Assert.True(blue.Scanner.MoveToArticulatorJigInsertPosition());
                Assert.Equal(new[] { -180, 0 }, blue.DevicePosition);
            }

            // Type 4 is a Hybrid; with the default settings it moves to axis 180, swing 0.
            using (var hybrid = new TestHost(scannerType: 4))
            {
                hybrid.Scanner.Connect();
                Assert.True(hybrid.Scanner.MoveToArticulatorJigInsertPosition());
                Assert.Equal(new[] { 180, 0 }, hybrid.DevicePosition);

                // Settings are read at connect. Below its range the axis wraps by a turn; the
                // swing is clamped to its range.
                settings.DentalScanner_SNXHybrid_ArticulatorScanning_AxisInsertPos = -30;
                settings.DentalScanner_SNXHybrid_ArticulatorScanning_SwingInsertPos = 80;
                hybrid.Scanner.Dispose();
                hybrid.Scanner.Connect();
                Assert.True(hybrid.Scanner.MoveToArticulatorJigInsertPosition());
                // The axis -30 wraps to -30 + 360 = 330, and the swing 80 is clamped to 65.
                Assert.Equal(new[] { 330, 65 }, hybrid.DevicePosition);
            }
        }
        finally
        {
            settings.DentalScanner_SNXHybrid_ArticulatorScanning_AxisInsertPos = axis;
            settings.DentalScanner_SNXHybrid_ArticulatorScanning_SwingInsertPos = swing;
        }
    }

    [Fact]
    public void ArticulatorScanningFollowsTheScannersSettingAndTheApplication()
    {
        // Both the scanner's articulator flag and the application-wide switch are set back to true
        // in finally.
        var settings = TestHost.Settings;
        try
        {
            using (var host = new TestHost(scannerType: 4))
            {
                // Before Connect, Articulator is not offered even on a Hybrid.
                Assert.DoesNotContain(ArticulationOption.Articulator, host.Scanner.ArticulationOptionsSupported);
                host.Scanner.Connect();
                Assert.True(host.Scanner.ScannerAllowArticulatorScanning);
                Assert.Contains(ArticulationOption.Articulator, host.Scanner.ArticulationOptionsSupported);

                // The application-wide switch hides the option even while the scanner allows it.
                ConfigBase.ApplicationSettings.ScanManagerAllowArticulatorScanning = false;
                Assert.DoesNotContain(ArticulationOption.Articulator, host.Scanner.ArticulationOptionsSupported);
                ConfigBase.ApplicationSettings.ScanManagerAllowArticulatorScanning = true;

                // Turning the scanner's own setting off only takes effect at the next Connect.
                settings.DentalScanner_SNXHybrid_ArticulatorScanning = false;
                host.Scanner.Dispose();
                host.Scanner.Connect();
                Assert.False(host.Scanner.ScannerAllowArticulatorScanning);
            }
        }
        finally
        {
            ConfigBase.ApplicationSettings.ScanManagerAllowArticulatorScanning = true;
            settings.DentalScanner_SNXHybrid_ArticulatorScanning = true;
        }
    }

    [Fact]
    public void AScanWithTheArticulatorJigInstalledUsesTheArticulatorRange()
    {
        using (var host = new TestHost())
        {
            host.Scanner.Connect();
            host.ScanAndWait();
            // The last position is the top of the standard range: axis 0, swing 65 + 20 clamped to 65.
            Assert.Equal(new[] { 0, 65 }, host.DevicePosition);

            // Both the option and the jig flag are set, and with them the scan ends at the top of
            // the articulator range.
            host.Scanner.CurrentArticulationOption = ArticulationOption.Articulator;
            host.Scanner.ArticulatorJigInstalled = true;
            host.ScanAndWait();
            // The top of the articulator range: axis -90, swing 0 + 20.
            Assert.Equal(new[] { -90, 20 }, host.DevicePosition);
        }
    }
}
