/*
 * Checks that the Blue's articulation options follow the transfer-plate setting on the shared
 * provider each time the property is read, without reconnecting. It also checks that the plug-in's
 * static ScannerSettings is that same provider instance. The setting's earlier value is restored
 * in finally.
 */
using DentalScanner;
using DentalScannerSNXBlue;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void TransferPlateSettingChangesTheArticulationOptionsOffered()
    {
        var settings = DentalScannerBase.GetSettings<DentalScannerSettingsProviderSNXBlue>();
        bool before = settings.DentalScanner_SNXBlue_ArticulatorUseTransferPlate;
        try
        {
            using (var scanner = new DentalScannerSNXBlue.DentalScannerSNXBlue())
            {
                settings.DentalScanner_SNXBlue_ArticulatorUseTransferPlate = false;
                Assert.DoesNotContain(ArticulationOption.TransferPlate, scanner.ArticulationOptionsSupported);
                settings.DentalScanner_SNXBlue_ArticulatorUseTransferPlate = true;
                Assert.Contains(ArticulationOption.TransferPlate, scanner.ArticulationOptionsSupported);
                // Same instance, not a copy, so a change made through either one is seen through
                // the other.
                Assert.Same(settings, DentalScannerSNXBlue.DentalScannerSNXBlue.ScannerSettings);
            }
        }
        finally
        {
            settings.DentalScanner_SNXBlue_ArticulatorUseTransferPlate = before;
        }
    }
}
