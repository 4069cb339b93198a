using System.Collections.Generic;
using System.IO;
using DentalScanner;
using Xunit;

public class ConnectTests
{
    [Fact]
    public void ConnectCopiesTheCalibrationFileAndReachesTheScanner()
    {
        using (var host = new TestHost())
        {
            Assert.Equal(ScannerState.NotInstalled, host.Scanner.State);
            Assert.True(host.Scanner.Connect());
            Assert.Equal(ScannerState.Connected, host.Scanner.State);
            Assert.True(host.Scanner.IsScannerPresent);
            Assert.Equal(new List<ScannerState> { ScannerState.Connected }, host.States);
            Assert.True(File.Exists(Path.Combine(host.SettingsDir, "DentalScannerSNXBlue", "blueCalibration.icn")));
        }
    }
}
