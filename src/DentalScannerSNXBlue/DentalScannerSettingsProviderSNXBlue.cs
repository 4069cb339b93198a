using DentalScanner;
using Dalmevia.DentalConfig;

namespace DentalScannerSNXBlue
{
    /// <summary>
    /// Creates the default configuration values for a SNX scanner object.
    /// </summary>
    public class DentalScannerSettingsProviderSNXBlue : DentalScannerSettingsProviderBase
    {
        public string DentalScanner_SNX_LocalConfigurationDirectory;
        public string DentalScanner_SNX_CalibFileName;
        public bool DentalScanner_SNX_UseSensorPanelForAxisCalibration;
        public bool DentalScanner_SNX_AddScanAlwaysGlobalAlign;
        public bool DentalScanner_SNX_UseAPITriangulation;
        public bool DentalScanner_SNXBlue_UseAPITriangulation;
        public bool DentalScanner_SNX_UsePTriangulation;
        public bool DentalScanner_SNX_UseAPITriangulation_VolumeMerge;
        public int DentalScanner_SNX_UseAPITriangulation_Resolution;
        public int DentalScanner_SNX_UseAPITriangulation_Decimation;
        public double DentalScanner_SNX_UseAPITriangulation_FillHoleRadiusDefault;
        public double DentalScanner_SNX_UseAPITriangulation_FillHoleRadiusScanBody;
        public bool DentalScanner_SNX_AlwaysDoSecondAlignAllBeforeTriangulation;
        public bool DentalScanner_SNX_DoAPIBackupAndFreeMemory;
        public bool DentalScanner_SNX_DoExocadPostAlignment;
        public bool DentalScanner_SNX_DoThreadScan;
        public bool DentalScanner_SNX_AutoBrightness;
        public bool DentalScanner_SNXBlue_IsReleaseVersion;
        public bool DentalScanner_SNXBlue_ArticulatorUseTransferPlate;
        public bool DentalScanner_SNXBlue_SupportTextureScan;
        public bool DentalScanner_SNXBlue_UsePreregisteredFilename;
        public bool DentalScanner_SNXBlue_UseIMV;
        public bool DentalScanner_SNXBlue_UseIMVDoReliabilityFiltering;
        public int DentalScanner_SNXBlue_AxisOffset;
        public int DentalScanner_SNXBlue_SwingOffset;
        public int DentalScanner_SNXBlue_AxisOffsetMinDefault;
        public int DentalScanner_SNXBlue_AxisOffsetMaxDefault;
        public int DentalScanner_SNXBlue_SwingOffsetMinDefault;
        public int DentalScanner_SNXBlue_SwingOffsetMaxDefault;
        public int DentalScanner_SNXBlue_AxisScanMin;
        public int DentalScanner_SNXBlue_AxisScanMax;
        public int DentalScanner_SNXBlue_SwingScanMin;
        public int DentalScanner_SNXBlue_SwingScanMax;
        public bool DentalScanner_SNXBlue_ArticulatorScanning;
        public double DentalScanner_SNXBlue_ArticulatorScanning_AxisInsertPos;
        public double DentalScanner_SNXBlue_ArticulatorScanning_SwingInsertPos;
        public double DentalScanner_SNXBlue_ArticulatorScanning_AxisMoveMin;
        public double DentalScanner_SNXBlue_ArticulatorScanning_AxisMoveMax;
        public double DentalScanner_SNXBlue_ArticulatorScanning_SwingMoveMin;
        public double DentalScanner_SNXBlue_ArticulatorScanning_SwingMoveMax;
        public double DentalScanner_SNXBlue_ArticulatorScanning_AxisScanMin;
        public double DentalScanner_SNXBlue_ArticulatorScanning_AxisScanMax;
        public double DentalScanner_SNXBlue_ArticulatorScanning_SwingScanMin;
        public double DentalScanner_SNXBlue_ArticulatorScanning_SwingScanMax;
        public double DentalScanner_SNXBlue_ArticulatorScanning_DisplacementX;
        public double DentalScanner_SNXBlue_ArticulatorScanning_DisplacementY;
        public double DentalScanner_SNXBlue_ArticulatorScanning_DisplacementZ;
        public int DentalScanner_SNXBlue_ArticulatorScanning_SettleTime;
        public int DentalScanner_SNXHybrid_AxisOffset;
        public int DentalScanner_SNXHybrid_SwingOffset;
        public int DentalScanner_SNXHybrid_AxisOffsetMinDefault;
        public int DentalScanner_SNXHybrid_AxisOffsetMaxDefault;
        public int DentalScanner_SNXHybrid_SwingOffsetMinDefault;
        public int DentalScanner_SNXHybrid_SwingOffsetMaxDefault;
        public int DentalScanner_SNXHybrid_AxisScanMin;
        public int DentalScanner_SNXHybrid_AxisScanMax;
        public int DentalScanner_SNXHybrid_SwingScanMin;
        public int DentalScanner_SNXHybrid_SwingScanMax;
        public bool DentalScanner_SNXHybrid_ArticulatorScanning;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_AxisInsertPos;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_SwingInsertPos;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_AxisMoveMin;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_AxisMoveMax;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_SwingMoveMin;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_SwingMoveMax;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_AxisScanMin;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_AxisScanMax;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_SwingScanMin;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_SwingScanMax;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementX;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementY;
        public double DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementZ;
        public int DentalScanner_SNXHybrid_ArticulatorScanning_SettleTime;
        public string IdenticaPnlPath;

        /// <summary>
        /// Every field is public and mutable, and the constructor sets all of them. A new setting
        /// added without a line here starts at its CLR default: false, 0, 0.0 or null.
        /// </summary>
        public DentalScannerSettingsProviderSNXBlue()
            : base()
        {
            // This is a bare folder name, not a full path, so the caller decides where it is
            // rooted.
            DentalScanner_SNX_LocalConfigurationDirectory = "DentalScannerSNX";
            // This is a file name only. It is resolved relative to wherever the caller looks for
            // calibration presets.
            DentalScanner_SNX_CalibFileName = "rxds_12L.clbpreset";
            DentalScanner_SNX_UseSensorPanelForAxisCalibration = false;
            DentalScanner_SNX_AddScanAlwaysGlobalAlign = false;

            // The generic SNX flag and the SNXBlue flag are separate fields, so turning one on
            // does not change the other.
            DentalScanner_SNX_UseAPITriangulation = false;
            DentalScanner_SNXBlue_UseAPITriangulation = true;
            DentalScanner_SNX_UsePTriangulation = true;
            DentalScanner_SNX_UseAPITriangulation_VolumeMerge = true;        // use first scan to crop all other scans
            // The Resolution and Decimation fields are ints, not enums. Values outside the ones
            // listed in the comments are not rejected here.
            DentalScanner_SNX_UseAPITriangulation_Resolution = 1;        // 0 = Fast, 1 = Quality
            DentalScanner_SNX_UseAPITriangulation_Decimation = 0;        // 0 = off, 1 = on
            DentalScanner_SNX_UseAPITriangulation_FillHoleRadiusDefault = 2.5;    // 2.5 mm is the default setting. Set to "0" to turn off.
            // A radius of 0.0 turns hole filling off for scan bodies. The default radius above
            // stays at 2.5.
            DentalScanner_SNX_UseAPITriangulation_FillHoleRadiusScanBody = 0.0;    // 2.5 mm is the default setting. Set to "0" to turn off.

            DentalScanner_SNX_AlwaysDoSecondAlignAllBeforeTriangulation = true;

            DentalScanner_SNX_DoAPIBackupAndFreeMemory = false;

            DentalScanner_SNX_DoExocadPostAlignment = false;

            DentalScanner_SNX_DoThreadScan = true;

            DentalScanner_SNX_AutoBrightness = false;

            DentalScanner_SNXBlue_IsReleaseVersion = true;

            DentalScanner_SNXBlue_ArticulatorUseTransferPlate = false;
            
            DentalScanner_SNXBlue_SupportTextureScan = true;
            
            DentalScanner_SNXBlue_UsePreregisteredFilename = false;

            DentalScanner_SNXBlue_UseIMV = false;

            DentalScanner_SNXBlue_UseIMVDoReliabilityFiltering = false;

            // The Blue and Hybrid blocks below share the same layout. Keep the two blocks in step
            // when you add a field to either one.
            DentalScanner_SNXBlue_AxisOffset = 0;
            // A swing offset of 20 falls inside the -90 to 65 swing range set below.
            DentalScanner_SNXBlue_SwingOffset = 20;

            DentalScanner_SNXBlue_AxisOffsetMinDefault = 0;            // Identica axis angle min
            // The axis min and max are both 0, so the Blue axis range has zero width. The axis is
            // held at one angle, and only the swing range spans degrees.
            DentalScanner_SNXBlue_AxisOffsetMaxDefault = 0;            // Identica axis angle max
            DentalScanner_SNXBlue_SwingOffsetMinDefault = -90;         // Identica axis angle min
            // The swing range spans 155 degrees, from -90 to 65. The scan range below uses the
            // same limits, so changing only one pair lets scanning ask for angles outside the
            // offset limits.
            DentalScanner_SNXBlue_SwingOffsetMaxDefault = 65;          // Identica axis angle max
            // Each scan range should lie inside its matching offset range.
            DentalScanner_SNXBlue_AxisScanMin = 0;                    // this is the scan range
            DentalScanner_SNXBlue_AxisScanMax = 0;
            DentalScanner_SNXBlue_SwingScanMin = -90;
            DentalScanner_SNXBlue_SwingScanMax = 65;

            DentalScanner_SNXBlue_ArticulatorScanning = true;
            // The insert position of -180 lies inside the move range of -195 to -90. An insert
            // position outside that range would sit beyond the move limits.
            DentalScanner_SNXBlue_ArticulatorScanning_AxisInsertPos = -180.0;                         // this is the axis position during insertion and removal of dental articulator
            DentalScanner_SNXBlue_ArticulatorScanning_SwingInsertPos = -20.0;                         // this is the swing position during insertion and removal of dental articulator
            // The move range and the scan range are equal for both axis and swing. Narrowing only
            // the scan range is allowed, but widening it past the move range is not.
            DentalScanner_SNXBlue_ArticulatorScanning_AxisMoveMin = -195.0;	    // axis min position to move the articulator above the sensors
            DentalScanner_SNXBlue_ArticulatorScanning_AxisMoveMax = -90.0;           // axis max position to move the articulator above the sensors
            // These swing values are written as integers but stored in double fields, so -12
            // becomes -12.0.
            DentalScanner_SNXBlue_ArticulatorScanning_SwingMoveMin = -12;            // swing min position to move the articulator above the sensors
            DentalScanner_SNXBlue_ArticulatorScanning_SwingMoveMax = 0;                 // swing max position to move the articulator above the sensors
            DentalScanner_SNXBlue_ArticulatorScanning_AxisScanMin = -195.0;        // axis min position for articulator scanning
            DentalScanner_SNXBlue_ArticulatorScanning_AxisScanMax = -90.0;      // axis max position for articulator scanning
            DentalScanner_SNXBlue_ArticulatorScanning_SwingScanMin = -12;              // swing min position for articulator scanning
            DentalScanner_SNXBlue_ArticulatorScanning_SwingScanMax = 0;           // swing max position for articulator scanning
            // The displacement is the same for the Blue and Hybrid variants: X 30.5, Y -12.5 and Z
            // 206.4.
            DentalScanner_SNXBlue_ArticulatorScanning_DisplacementX = 30.5;          // displacement of articulator wrt. rotary table in X-direction
            DentalScanner_SNXBlue_ArticulatorScanning_DisplacementY = -12.5;             // displacement of articulator wrt. rotary table in Y-direction
            DentalScanner_SNXBlue_ArticulatorScanning_DisplacementZ = 206.4;              // displacement of articulator wrt. rotary table in Z-direction
            // The settle time is an int with no unit in its name. Keep the Blue and Hybrid values
            // in the same unit.
            DentalScanner_SNXBlue_ArticulatorScanning_SettleTime = 250;                  // settle time of the axisSwing after ending of rotation, at end of articulator scan

            DentalScanner_SNXHybrid_AxisOffset = 0;
            DentalScanner_SNXHybrid_SwingOffset = 20;

            DentalScanner_SNXHybrid_AxisOffsetMinDefault  = 0;            // Hybrid axis angle min
            // The Hybrid axis spans 340 degrees, from 0 to 340, while the Blue axis is fixed at 0.
            // This is the main difference in range between the two variants.
            DentalScanner_SNXHybrid_AxisOffsetMaxDefault = 340;            // Hybrid axis angle max
            DentalScanner_SNXHybrid_SwingOffsetMinDefault = -90;         // Hybrid axis angle min
            DentalScanner_SNXHybrid_SwingOffsetMaxDefault = 65;          // Hybrid axis angle max
            DentalScanner_SNXHybrid_AxisScanMin = 0;                    // this is the scan range
            // The Hybrid axis scan range matches its offset range of 0 to 340.
            DentalScanner_SNXHybrid_AxisScanMax = 340;
            DentalScanner_SNXHybrid_SwingScanMin = -90;
            DentalScanner_SNXHybrid_SwingScanMax = 65;

            DentalScanner_SNXHybrid_ArticulatorScanning = true;
            // The Hybrid axis positions are the Blue ones shifted by +360. For example, -180 + 360
            // = 180, -195 + 360 = 165 and -90 + 360 = 270. This puts them inside the 0 to 340
            // Hybrid axis range, where the negative Blue values would fall outside it.
            DentalScanner_SNXHybrid_ArticulatorScanning_AxisInsertPos = 180.0;                         // this is the axis position during insertion and removal of dental articulator
            DentalScanner_SNXHybrid_ArticulatorScanning_SwingInsertPos = -20.0;                        // this is the swing position during insertion and removal of dental articulator
            // The move range of 165 to 270 contains the insert position of 180 and stays below the
            // axis maximum of 340.
            DentalScanner_SNXHybrid_ArticulatorScanning_AxisMoveMin = 165.0;	    // axis min position to move the articulator above the sensors
            DentalScanner_SNXHybrid_ArticulatorScanning_AxisMoveMax = 270.0;         // axis max position to move the articulator above the sensors
            DentalScanner_SNXHybrid_ArticulatorScanning_SwingMoveMin = -12;           // swing min position to move the articulator above the sensors
            DentalScanner_SNXHybrid_ArticulatorScanning_SwingMoveMax = 0;                 // swing max position to move the articulator above the sensors
            DentalScanner_SNXHybrid_ArticulatorScanning_AxisScanMin = 165.0;      // axis min position for articulator scanning
            DentalScanner_SNXHybrid_ArticulatorScanning_AxisScanMax = 270.0;      // axis max position for articulator scanning
            DentalScanner_SNXHybrid_ArticulatorScanning_SwingScanMin = -12;       // swing min position for articulator scanning
            DentalScanner_SNXHybrid_ArticulatorScanning_SwingScanMax = 0;              // swing max position for articulator scanning
            DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementX = 30.5;          // displacement of articulator wrt. rotary table in X-direction
            DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementY = -12.5;            // displacement of articulator wrt. rotary table in Y-direction
            DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementZ = 206.4;             // displacement of articulator wrt. rotary table in Z-direction
            DentalScanner_SNXHybrid_ArticulatorScanning_SettleTime = 250;                 // settle time of the axisSwing after ending of rotation, at end of articulator scan

            // This is a verbatim string, so the backslashes stay literal. The %MyDocuments% token
            // is stored as it is and is not expanded in this class.
            IdenticaPnlPath = @"%MyDocuments%\Medit\Identica v2.0\IdenticaScan\Pnl";
        }
    }
}
