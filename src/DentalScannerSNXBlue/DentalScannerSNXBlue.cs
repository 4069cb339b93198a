/*
 * Drives a desktop dental scanner through a native library, reached by raw pointers and
 * PInvokeMethods calls, and reports capabilities, brightness, progress and scanner state to the
 * shared scanner base class. onNewPatchArrived takes one native patch and the two camera bitmaps.
 * It refreshes the camera preview, drops patches outside the region of interest set from a preview
 * scan, and adds the rest as SingleScan objects in m_currentModelScans. The native progress
 * indicator feeds _snxProgressIndicatorSetPos and _snxProgressIndicatorSetUpper, which fold the
 * fraction of the current step into one overall value. After a scan, DoAsyncScanFinished resets
 * the state and recomputes the axis and swing limits that rebuild the scannable-area hints, which
 * a 100 ms timer recolours and toggles. Calibration files are gathered from several directories
 * into one per-user settings directory, where the newest .icn file is also kept under a fixed
 * name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using DentalBase;
using DentalConfig;
using DentalBaseDotNet;
using DentalScanner;
using snx;
using dorlaNia.Model;

using Boolean = System.Boolean;
using String = System.String;

namespace DentalScannerSNXBlue
{
    public unsafe partial class DentalScannerSNXBlue : DentalScannerBase
    {
        /// <summary>
        /// Type codes compared with DentalScannerSNXBlue_ScannerType. Only these two codes get scan
        /// limits in AdjustScanLimits. In the registry search, a type below the first code accepts
        /// uninstall entries without the longer name prefix.
        /// </summary>
        const int SNXScannerType_Blue = 3;
        const int SNXScannerType_Hybrid = 4;

        #region extra SNX private variables
        /// <summary>
        /// A type code that matches neither constant makes AdjustScanLimits return false and leaves
        /// the limits and hints unchanged.
        /// </summary>
        int DentalScannerSNXBlue_ScannerType;
        /// <summary>
        /// Added to the requested axis angle in AdjustAngles. The Min and Max pair below bounds the
        /// result only when the two values differ.
        /// </summary>
        int DentalScannerSNXBlue_AxisOffset;
        int DentalScannerSNXBlue_SwingOffset;
        int DentalScannerSNXBlue_AxisOffsetMin;
        int DentalScannerSNXBlue_AxisOffsetMax;
        int DentalScannerSNXBlue_SwingOffsetMin;
        int DentalScannerSNXBlue_SwingOffsetMax;
        /// <summary>
        /// Both this flag and the application-wide ScanManagerAllowArticulatorScanning setting must
        /// be true before ScannerAllowArticulatorScanning offers the articulator option.
        /// </summary>
        bool DentalScannerSNXBlue_ArticulatorScanning;
        /// <summary>
        /// Target angles for MoveToArticulatorJigInsertPosition. They are cast to int before the
        /// move, which truncates toward zero, so 12.9 becomes 12.
        /// </summary>
        double DentalScannerSNXBlue_ArticulatorScanning_AxisInsertPos;
        double DentalScannerSNXBlue_ArticulatorScanning_SwingInsertPos;
        double DentalScannerSNXBlue_ArticulatorScanning_AxisMin;
        double DentalScannerSNXBlue_ArticulatorScanning_AxisMax;
        double DentalScannerSNXBlue_ArticulatorScanning_SwingMin;
        double DentalScannerSNXBlue_ArticulatorScanning_SwingMax;
        Matrix4 DentalScannerSNXBlue_ArticulatorScanning_Displacement;
        int DentalScannerSNXBlue_ArticulatorScanning_SettleTime;

        #endregion extra SNX private variables

        #region SNXBlue private variables
        /// <summary>
        /// m_KillDoAsync is set by StopScan. Once it is set, onNewPatchArrived returns false, and
        /// IsKillDoAsyncPending exposes it. StopScan never clears it.
        /// </summary>
        int m_AlignAllPointCloudsForPointCloudsDone;
        /// <summary>
        /// Built by SetRegionOfInterestByPreviewScan and disposed by ClearRegionOfInterest. It is
        /// null when no preview scan with vertices has set a region.
        /// </summary>
        RegionOfInterestObject roi;
        bool m_KillDoAsync;
        /// <summary>
        /// Non-null while an asynchronous scan runs. StopScan polls it until it becomes null, and
        /// StopScan gives up after its wait limit.
        /// </summary>
        DentalScanDescription m_AsyncScanRunning;

        /// <summary>
        /// Subtracted from the configured axis scan limits in AdjustScanLimits. For example, a
        /// configured axis minimum of 200 gives m_limitAxisMin 20. The swing limits are copied
        /// without any offset.
        /// </summary>
        double m_camOffsetAxis = 180.0;
        double m_camOffsetSwing = 45.0;
        /// <summary>
        /// Scan-volume limits written by AdjustScanLimits just before it calls CreateScannableArea.
        /// </summary>
        double m_limitAxisMin;
        double m_limitAxisMax;
        double m_limitSwingMin;
        double m_limitSwingMax;
        /// <summary>
        /// Plane values released by DestroyScannableArea. A value that implements IDisposable is
        /// disposed before its field is set back to null.
        /// </summary>
        ValueType m_planeAxisMin = null;
        ValueType m_planeAxisMax = null;
        ValueType m_planeSwingMin = null;
        ValueType m_planeSwingMax = null;

        /// <summary>
        /// Flipped by Ctrl+Shift+V in UpdateScannableArea and copied to the visibility of the hint
        /// objects. The hints start hidden.
        /// </summary>
        bool m_visualizeScanVolume = false;
        /// <summary>
        /// Flipped by Ctrl+Shift+P in UpdateScannableArea and copied to the visibility of the axis
        /// and swing plane objects.
        /// </summary>
        bool m_visualizeBoundingPlanes = false;
        /// <summary>
        /// Guards both UpdateScannableArea and DestroyScannableArea. DestroyScannableArea clears it
        /// before removing anything.
        /// </summary>
        bool m_scannableAreaCreated = false;
        // Scanner rendering
        ViewerObject m_axisHint = null;               // "type of scanner"
        ViewerObject m_scannableArea = null;          // hint: scan area of scanner
        ViewerObject m_unscannableArea = null;          // hint: scan area of scanner
        ViewerObject m_scanPosHint = null;          // hint: current scan position

        ViewerObject m_axisPlanes = null;          // debug only: axis plane limits
        ViewerObject m_swingPlanes = null;          // debug only: swing plane limits

        #endregion SNXBlue private variables

        #region SNX private variables
        unsafe ax* pImages;
        int pImages_sx;
        int pImages_sy;
        TextureDescriptor* pCameraTexDesc;

        /// <summary>
        /// Set to DateTime.MinValue after brightness, preview or camera changes. The elapsed time
        /// that the input timer computes then exceeds its 300 ms threshold.
        /// </summary>
        DateTime timeOfLastCameraUpdate = DateTime.Now;

        /// <summary>
        /// Fetched from the base class on every access and never cached in this class.
        /// </summary>
        public static DentalScannerSettingsProviderSNXBlue ScannerSettings { get { return DentalScannerBase.GetSettings<DentalScannerSettingsProviderSNXBlue>(); } }

        /// <summary>
        /// _snxStepCount and _snxStepCountDone are combined with the native indicator's _snxPos and
        /// _snxUpper in _snxProgress. StopScan resets _snxStepCount to 0, so later progress values
        /// ignore the step split.
        /// </summary>
        int _snxStepCount;
        int _snxStepCountDone;
        int _snxUpper;
        int _snxPos;
        double m_scanProgress;
        /// <summary>
        /// NaN until the Brightness setter accepts a value. The setter stores the caller's value
        /// here before scaling and rounding it.
        /// </summary>
        double m_lastSetBrightness;
        /// <summary>
        /// Native scanner handle. State treats null as NotInstalled, and IsScannerPresent treats
        /// null as absent. The constructor starts it at null.
        /// </summary>
        unsafe Scanner* m_pScanner;
        /// <summary>
        /// State returns this cached value only when a native scanner exists and its swing reports
        /// initialized. The other two cases overwrite it.
        /// </summary>
        ScannerState m_State;
        unsafe PointSearch* m_pPostRegistrationPointSearch;
        /// <summary>
        /// Native patch list. onNewPatchArrived takes its last index as the index of the patch that
        /// just arrived.
        /// </summary>
        unsafe PatchCollection* m_pPatchCollection;
        unsafe snxProgressIndicatorAdaptor* m_psnxProgressIndicatorAdaptor;
        /// <summary>
        /// Declared readonly, so the list object is never replaced. Only its contents change.
        /// </summary>
        readonly List<SingleScan> m_currentModelScans = new List<SingleScan>();
        DentalScanDescription m_CurrentDentalScanDescription;
        TextObject debugObject;
        /// <summary>
        /// Created on the first StartInputTimer call and reused by later calls.
        /// </summary>
        System.Timers.Timer m_InputTimer;
        /// <summary>
        /// Returned by CalibrationCheck once a scanner is present. It starts as notYetChecked.
        /// </summary>
        CalibrationState m_CalibrationState;
        /// <summary>
        /// Timer-driven redraws in CatchOnInputTimerEvent happen only while this count is zero.
        /// </summary>
        InterlockedInteger m_CameraImageUpdateByTimerLockCount;
        /// <summary>
        /// Set by OnTextureModeSet. Any mode other than None turns it on.
        /// </summary>
        bool m_UseTextureScan;
        /// <summary>
        /// Static, so the first constructor that runs fills it. A texture-scan setting changed
        /// later does not alter the list for new instances.
        /// </summary>
        static ReadOnlyCollection<TextureMode> m_supportedTextureModes;
        /// <summary>
        /// Raised only for the IsScannableFromCurrentView call in UpdateScannableArea and lowered
        /// again right after it.
        /// </summary>
        bool ignoreDebugHintForIsScannableFromCurrentView = false;

        #endregion SNX private variables

        #region overridden methods

        public override int ScannerManagerVersion1Derived
        {
            get { return 3; }
        }

        /// <summary>
        /// If anything throws, the base part is disposed before the exception is rethrown to the
        /// caller.
        /// </summary>
        public DentalScannerSNXBlue()
        {
            try
            {

                // Filled only while the static field is still null. The list holds Hardware when
                // texture scanning is enabled in settings, and it is empty otherwise.
                if (null == m_supportedTextureModes)
                {
                    var v = new List<TextureMode>();
                    if (ScannerSettings.DentalScanner_SNXBlue_SupportTextureScan) v.Add(TextureMode.Hardware);
                    m_supportedTextureModes = v.AsReadOnly();
                }

                m_lastSetBrightness = Double.NaN;
                m_CalibrationState = CalibrationState.notYetChecked;
                m_pScanner = (Scanner*)0;
                m_CurrentArticulationOption = ArticulationOption.None;
                m_ArticulatorJigInstalled = false;

            }
            catch(System.Exception)
            {
                base.Dispose(true);
                throw;
            }

        }

        /// <summary>
        /// Removes the scannable-area hints before tearing down the native scanner interface. Both
        /// branches of Dispose call it.
        /// </summary>
        void DisposeAllOwn()
        {
            DestroyScannableArea();
            DestroyScannerInterfaceIfNecessary();
        }

        /// <summary>
        /// Returns false when there are no scans. For each scan, Backup_Undo runs in a loop bounded
        /// by Backup_GetCount, then Backup_RemoveAll drops the backups. The result is true when any
        /// scan's loop ran at least once.
        /// </summary>
        public override Boolean RestoreScanBackup()
        {
            if (m_currentModelScans.Count == 0)
            {
                return false;
            }

	        bool atLeastOneRestored = false;

            foreach (SingleScan m in m_currentModelScans)
            {

                // undo all non-done changes
		        for (int i=0; i < m.Backup_GetCount(); ++i)
		        {
			        atLeastOneRestored = true;
			        m.Backup_Undo();
		        }

		        // make sure old backups are removed
		        m.Backup_RemoveAll();

            }

            // Runs whether or not anything was undone, so the scan matrices are re-read from the
            // native patch collection on every call with scans.
            SyncCurrentScanMatricesFromPatchCollection();

            return atLeastOneRestored;
        }

        /// <summary>
        /// True as soon as any scan has vertices. Failing that, it is true when any scan holds a
        /// backup entry. An empty list gives false.
        /// </summary>
        public override Boolean HasScanOrScanBackup
        {
            get
            {
                if (m_currentModelScans.Count == 0)
                {
                    return false;
                }

                foreach (SingleScan m in m_currentModelScans)
                {
                    if (m.VertexCount > 0)
                    {
                        return true;
                    }
                }

                foreach (SingleScan m in m_currentModelScans)
                {
                    if (m.Backup_GetCount() > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public override Boolean ForceCameraImageUpdate(Boolean evenWhenScannerIsNotStopped)
        {
            return ForceCameraImageUpdate(evenWhenScannerIsNotStopped, false);
        }

        /// <summary>
        /// Marshals the call onto the viewer's UI thread when called from another thread. It then
        /// forces a camera image update even though the scanner is not stopped.
        /// </summary>
        public void ForceCameraImageUpdateWhileScanning()
        {
            if (ViewerForScannerRendering.InvokeRequired)
            {
                ViewerForScannerRendering.Invoke(new MethodInvoker(ForceCameraImageUpdateWhileScanning));
            }
            else
            {
                ForceCameraImageUpdate(true);
            }
        }

        /// <summary>
        /// Tells the hint and plane objects this driver adds to the viewer apart from scan data.
        /// Null or disposed objects never count.
        /// </summary>
        public override bool IsScanDecoratorObject(ViewerObject vo)
        {
            if (vo != null && !vo.IsDisposedViewerObject)
            {
                if (vo.Equals(m_axisHint) ||
                    vo.Equals(m_scanPosHint) ||
                    vo.Equals(m_axisPlanes) ||
                    vo.Equals(m_swingPlanes) ||
                    vo.Equals(m_scannableArea) ||
                    vo.Equals(m_unscannableArea))
                {
                    return true;
                }
            }

            return false;
        }

        public override Boolean SimulateScanningForDebugging() { return false; }

        /// <summary>
        /// Sets the kill flag, then polls up to 31 times at 500 ms, about 15.5 seconds, for the
        /// running scan to clear m_AsyncScanRunning. If it is still set, the method returns false.
        /// Otherwise it resets the step count, marks the scanner Disconnected and raises the state
        /// event. With no scan running, it returns true at once.
        /// </summary>
        public override Boolean StopScan()
        {
            if (m_AsyncScanRunning != null)
            {
                m_KillDoAsync = true;

	            for (int i=1; i <= 31 && m_AsyncScanRunning != null; ++i)
		        {
                    Thread.Sleep(500);
		        }

		        // if async function is still running:
		        if (m_AsyncScanRunning != null) return false;

		        _snxStepCount = 0;
		        m_State = ScannerState.Disconnected;

                InvokeDentalScannerStateChanged();
            }

            return true;
        }

        public override bool PauseScan() { return false; }

        public unsafe override bool IsScannerPresent
        {
            get
            {
                // The handle is copied to a local, so the null check and the native call use the
                // same pointer.
                Scanner* sc = m_pScanner;
                return (((void*)0 != sc) && snx.PInvokeMethods.scannerSwingIsInitialized(sc) != 0);
            }
        }

        /// <summary>
        /// Writes NotInstalled or Unavailable back into m_State. That value stays until other code
        /// overwrites the field.
        /// </summary>
        public override unsafe ScannerState State
        {
            get
            {
                Scanner* sc = m_pScanner;
                if (null == sc)
                {
                    m_State = ScannerState.NotInstalled;
                    return ScannerState.NotInstalled;
                }

                if (PInvokeMethods.scannerSwingIsInitialized(sc) == 0)
                {
                    m_State = ScannerState.Unavailable;
                    return ScannerState.Unavailable;
                }

                return m_State;
            }
        }

        /// <summary>
        /// Reported as off, and the setter discards the value.
        /// </summary>
        public override Boolean NaturalTeethScanning
        {
            get { return false; }
            set
            {
            }
        }

public override ScannerType ScannerType
{
    get
    {
        return ScannerType.Desktop;
    }
}


public override bool IsAutoConnectSupported
{
    get
    {
        return true;
    }
}

public override bool HasZAxisOrientation
{
    get
    {
        return true;
    }
}

public override bool IsProgressEventSupported
{
    get
    {
        return true;
    }
}

public override bool IsMeshingProgressSupported
{
    get
    {
        return true;
    }
}

public override bool IsImpressionScanSupported
{
    get
    {
        return true;
    }
}

public override double ScanProgress
{
    get
    {
        return m_scanProgress;
    }
}
public override bool IsRegionOfInterestSupported
{
    get
    {
        return true;
    }
}

public override bool ScannerAllowScanAgainAutomatically
{
    get
    {
        return true;
    }
}

/// <summary>
/// Offers Articulator when allowed and TransferPlate when configured, then always appends Standard
/// and Waxup in that order.
/// </summary>
public override ArticulationOptionCollection ArticulationOptionsSupported
{
    get
    {
        var options = new ArticulationOptionCollection(new ArticulationOption[0]);

        if (ScannerAllowArticulatorScanning)
        {
            options.Add(ArticulationOption.Articulator);
        }

        if (ScannerSettings.DentalScanner_SNXBlue_ArticulatorUseTransferPlate)
        {
            options.Add(ArticulationOption.TransferPlate);
        }

        options.Add(ArticulationOption.Standard);
        options.Add(ArticulationOption.Waxup);

        return options;
    }
}

public override bool ScannerAllowArticulatorScanning
{
    get
    {
        return DentalScannerSNXBlue_ArticulatorScanning && ConfigBase.ApplicationSettings.ScanManagerAllowArticulatorScanning;
    }
}

public override bool ScannerHasSpecialArticulatorJigInsertPosition
{
    get
    {
        return true;
    }
}
 
public override Boolean MoveToArticulatorJigInsertPosition()
{
    return MoveTo((int)DentalScannerSNXBlue_ArticulatorScanning_AxisInsertPos, (int)DentalScannerSNXBlue_ArticulatorScanning_SwingInsertPos);
}

public override bool ScannerAllowUsingScanManagerInfo
{
    get
    {
        return true;
    }
}

/// <summary>
/// Clears the previous region first, so a null preview or one without vertices leaves no region.
/// The new box is the preview's oriented bounding box in the XY plane around the Z axis, grown by
/// ExtendAxisLengthOffset. The method returns true in every case.
/// </summary>
public override Boolean SetRegionOfInterestByPreviewScan(ViewerObject before, ViewerObject after)
{
    ClearRegionOfInterest();

    if (after != null)
    {
        if (after.VertexCount > 0)
        {
            roi = new RegionOfInterestObject();

            OBox3 selectedBox = after.GetBoundingBoxO_XY(Vec3.AxisZ);

            roi.box = selectedBox;

            roi.box.ExtendAxisLengthOffset(3, 3, 30);
        }
    }

    return true;
}

public override Boolean SetRegionOfInterestByPreviewScan(ViewerObject after)
{
    return SetRegionOfInterestByPreviewScan(null, after);
}

/// <summary>
/// Disposes the region if one exists and clears the field. It returns true even when there was
/// nothing to clear.
/// </summary>
public override Boolean ClearRegionOfInterest()
{
    if (roi != null) roi.Dispose();

    roi = null;

    return true;
}

 /// <summary>
 /// Reports DeviceNotInitialized until the native swing is initialized, whatever m_CalibrationState
 /// holds.
 /// </summary>
 public override CalibrationState CalibrationCheck()
{
    if (!IsScannerPresent)
    {
        return CalibrationState.DeviceNotInitialized;
    }

    return m_CalibrationState;
}

/// <summary>
/// Records the native indicator's position and recomputes the overall progress straight away.
/// </summary>
public void _snxProgressIndicatorSetPos(Int32 pos)
{
    _snxPos = pos;

    _snxProgress();
}

/// <summary>
/// Records the native indicator's upper bound and recomputes the progress. An upper bound of 0 or
/// less makes the fraction within the step 0.
/// </summary>
public void _snxProgressIndicatorSetUpper(Int32 pos)
{
    _snxUpper = pos;

    _snxProgress();
}

/// <summary>
/// Takes the fraction within the current step as pos divided by upper, limited to 1, or 0 when
/// upper is 0 or less. With steps, the clamped count of finished steps is added and the sum is
/// divided by the step count. Example: upper 200, pos 50, 4 steps with 1 done gives (1 + 0.25) / 4
/// = 0.3125. The value is stored and the progress event raised.
/// </summary>
public void _snxProgress()
{

    double local;
    {
        int upper = _snxUpper;
        if (0 >= upper)
        {
            local = 0.0;
        }
        else
        {
            int pos = _snxPos;
            if (upper <= pos)
            {
                local = 1.0;
            }
            else
            {
                local = ((double)pos) / ((double)upper);
            }
        }
    }
    int steps = _snxStepCount;
    if (0 < steps)
    {
        double ss = steps;
        int stepDone = _snxStepCountDone;
        // Clamps finished steps into 0..steps. A count of -1 becomes 0, and a count of 7 with 4
        // steps becomes 4.
        int sd = (0 > stepDone) ? 0 : ((ss < stepDone) ? (int)ss : stepDone);
        local = ((((double)sd)) + local) / ss;
    }
    m_scanProgress = local;

    InvokeDentalScannerScanProgressChanged(local);
}

/// <summary>
/// Builds a new list on each call, so callers can change it without affecting m_currentModelScans.
/// </summary>
public override List<ViewerObject> CurrentRawModels
{
    get
    {
        List<ViewerObject> result = new List<ViewerObject>();

        foreach (SingleScan m in m_currentModelScans)
        {
            result.Add(m);
        }

        return result;
    }
}

public override Boolean HasBrightness
{
    get
    {
        return true;
    }
}

/// <summary>
/// Ignores NaN and does nothing without an initialized scanner. The value is multiplied by 100,
/// rounded to the nearest integer with exact halves going up, and clamped to 0..100. For example,
/// 0.374 becomes 37, 0.375 becomes 38, and 1.5 becomes 100.
/// </summary>
public override unsafe Double Brightness
{
    set
    {
        if (Double.IsNaN(value))
            return;

        Scanner* sc = m_pScanner;
        if (null == sc)
            return;

        if (snx.PInvokeMethods.scannerSwingIsInitialized(sc) == 0)
            return;

        if (Double.IsNaN(value))
            return;

        m_lastSetBrightness = value;

        double zh = value * 100.0;
        double zhCeil = Math.Ceiling(zh);
        double zhFloor = Math.Floor(zh);
        double real =
            ((zhCeil - zh) > (zh - zhFloor))
                ? zhFloor
                : zhCeil;

        int intVal = (int)real;
        int brightness;
        if (intVal < 0)
            brightness = 0;
        else if (intVal > 100)
            brightness = 100;
        else
            brightness = intVal;

        Trace.WriteLine("DentalScannerSNXBlue::Brightness=" + brightness);

        PInvokeMethods.scannerSetBrightness(m_pScanner, brightness);

        // Marks the camera image stale for the input timer, then asks the viewer to redraw now if
        // there is one.
        timeOfLastCameraUpdate = DateTime.MinValue;

        if (ViewerForScannerRendering != null) ViewerForScannerRendering.EnforceDrawNow();
    }
}

/// <summary>
/// Turns the camera preview off during the native auto-adjust. The finally block restores the
/// earlier preview state, marks the image stale and redraws, even if the native call throws. It
/// returns true whenever no exception escapes.
/// </summary>
public override unsafe Boolean AutoAdjustBrightness()
{
    Boolean currentIsCameraPreviewActive = IsCameraPreviewActive;

    try
    {
        IsCameraPreviewActive = false;
        Scanner* sc = m_pScanner;
        PInvokeMethods.scannerAutoAdjustBrightness(sc);
    }
    finally
    {
        IsCameraPreviewActive = currentIsCameraPreviewActive;

        timeOfLastCameraUpdate = DateTime.MinValue;

        if (ViewerForScannerRendering != null) ViewerForScannerRendering.EnforceDrawNow();
    }

    return true;
}

public override Boolean IsAutomaticBrightnessAdjustmentSupported
{
    get
    {
        return ScannerSettings.DentalScanner_SNX_AutoBrightness;
    }
}

public override Boolean IsTextureScanningSupported
{
    get
    {
        return ScannerSettings.DentalScanner_SNXBlue_SupportTextureScan;
    }
}

public override bool SupportsSingleScanFromCurrentView
{
    get
    {
        return true;
    }
}

public override ReadOnlyCollection<TextureMode> SupportedTextureModes
{
    get
    {
        return m_supportedTextureModes;
    }
}

public override Boolean IsCameraPreviewAvailable
{
    get
    {
        return true;
    }
}

public override Boolean IsContactPointScanningSupported
{
    get
    {
        return true;
    }
}

/// <summary>
/// Union of all scan bounding boxes, starting from an empty box. With no scans, the result is
/// empty.
/// </summary>
public ABox3 CurrentModelScanBox
{
    get
    {
        ABox3 box = ABox3.EmptyBox;
        foreach (SingleScan m in m_currentModelScans)
        {
            ABox3 box2 = m.BoundingBox;
            box.ExtendBy(box2);
        }

        return box;
    }
}

/// <summary>
/// Zooms to the scan box first and falls back to the whole scene when the box is empty.
/// </summary>
public void ZoomToScans()
{
    ABox3 box = CurrentModelScanBox;
    ViewerForScannerRendering.ZoomToBox(box);
    if (box.IsEmpty)
    {
        ViewerForScannerRendering.ZoomToFullScene();
    }
}

public override bool ScannerDeliversTrianglePatchesInsteadOfPointClouds
{
    get
    {
        return true;
    }
}
#endregion

#region overridden viewer methods

public Boolean IsKillDoAsyncPending()
{
    return m_KillDoAsync;
}

/// <summary>
/// The camera preview is refreshed from the two 8-bit bitmaps before the patch check. The preview
/// therefore also updates when the patch is null or dropped.
/// </summary>
public Boolean onNewPatchArrived(Patch* pPatch, Int32 imageWidth, Int32 imageHeight, Int32 bufferSize, Byte* leftCamBitmap8bit, Byte* rightCamBitmap8bit)
{
    if (m_KillDoAsync)
    {
        return false; // => loop will break
    }

    ForceCameraImageUpdateFromScannerData(imageWidth, imageHeight, bufferSize, leftCamBitmap8bit, rightCamBitmap8bit);

    // Patches outside the region of interest are dropped. Accepted ones are added with the index
    // of the new patch, the last one of the patch collection.
    if (pPatch != null && ApplyRegionOfIntereset(pPatch)) 
    {
        AddPatch(pPatch, PInvokeMethods.patchCollectionGetNumPatches(m_pPatchCollection) - 1);
    }

    return true;
}

/// <summary>
/// Marks the image stale every time. It refreshes at once only when the preview is switched on,
/// then redraws in both cases.
/// </summary>
protected override void OnIsCameraPreviewActiveSet(Boolean isCameraPreviewActive)
{
    timeOfLastCameraUpdate = DateTime.MinValue;

    // Force an update, so whenever the camera preview is switched on will be
    // displayed at once.
    if (isCameraPreviewActive)
    {
        ForceCameraImageUpdate(false);
    }

    if (ViewerForScannerRendering != null)
        ViewerForScannerRendering.EnforceDrawNow();
}

/// <summary>
/// Same pattern as the preview toggle, but the immediate refresh depends on whether the preview is
/// already active.
/// </summary>
protected override void OnActiveCameraSet (Int32 cameraId)
{
    timeOfLastCameraUpdate = DateTime.MinValue;

    // Force an update, so whenever the camera preview is switched on will be
    // displayed at once.
    if (IsCameraPreviewActive)
    {
        ForceCameraImageUpdate(false);
    }

    if (ViewerForScannerRendering != null)
        ViewerForScannerRendering.EnforceDrawNow();
}

protected override void OnTextureModeSet(TextureMode textureMode)
{
    m_UseTextureScan = textureMode != TextureMode.None;
}
#endregion

#region private

#region utility methods

/// <summary>
/// Win32 key-state query. The high-order bit, tested as 0x80 in UpdateScannableArea, is set while
/// the key is held down.
/// </summary>
[DllImport("user32.dll")]
static extern short GetKeyState(int nVirtKey);

/// <summary>
/// Adds the configured offsets. When the axis Min and Max differ, an axis below Min is lifted by
/// 360 once and then clamped to [Min, Max]. With offset 0, Min 0 and Max 359, an axis of -30
/// becomes 330, while -400 becomes -40 and clamps to 0. Swing is offset and clamped but never
/// wrapped.
/// </summary>
void AdjustAngles(ref int axis, ref int swing)
{
    axis = axis + DentalScannerSNXBlue_AxisOffset;
    if (DentalScannerSNXBlue_AxisOffsetMin != DentalScannerSNXBlue_AxisOffsetMax)
    {
        if (axis < DentalScannerSNXBlue_AxisOffsetMin)
        {
            axis = axis + 360;
        }
        axis = Math.Max(DentalScannerSNXBlue_AxisOffsetMin, Math.Min(DentalScannerSNXBlue_AxisOffsetMax, axis));
    }

    swing = swing + DentalScannerSNXBlue_SwingOffset;
    if (DentalScannerSNXBlue_SwingOffsetMin != DentalScannerSNXBlue_SwingOffsetMax)
    {
        swing = Math.Max(DentalScannerSNXBlue_SwingOffsetMin, Math.Min(DentalScannerSNXBlue_SwingOffsetMax, swing));
    }
}

void TriangulateModel(ViewerObject model, double edgeLength, double maxCloseHoleLength, AsyncOperationWatchDog watchDog)
{
}

Boolean AlignAllPointClouds()
{
    return AlignAllPointClouds(false);
}

#endregion utility methods

#region message handling methods

/// <summary>
/// Lists the .pnl files in the user settings directory by name, then adds one entry for another
/// file and one for cancel. The chosen index maps back as follows: below the file count picks that
/// file, the count itself opens a file dialog, and count + 1 cancels. With 3 files, key 3 opens the
/// dialog and key 4 cancels.
/// </summary>
string GetPnlFilePath()
{
    Microsoft.Win32.OpenFileDialog openFileDialog;
    String userSettingsDirectory;
    List<String> lstFoundCalibFiles;

    String pnlFile = null;
    List<String> items;
    String localCopiedFilePath = null;

    // Populate list.
    lstFoundCalibFiles = new List<String>();
    // GetUserSettingsDir throws when no directory is configured, so this method can fail before
    // any choice is shown.
    userSettingsDirectory = GetUserSettingsDir();
    if (false == String.IsNullOrEmpty(userSettingsDirectory) && Directory.Exists(userSettingsDirectory))
    {
        lstFoundCalibFiles.AddRange(Directory.GetFiles(userSettingsDirectory, "*.pnl"));
    }

    items = new List<String>();
    foreach (String itemInfo in lstFoundCalibFiles)
    {
        items.Add(Path.GetFileNameWithoutExtension(itemInfo));
    }

    items.Add(ConfigBase.Translation["Other PNL File"]);
    items.Add(ConfigBase.Translation["Cancel"]);

    pnlFile = "";

    // Choose.
    int key = MultiMessageBox.Show("DentalScanner.SNX.Calibration.SelectPanelCalibFile", items);
    if (key == lstFoundCalibFiles.Count) // other = (n + 1)
    {
        openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.DefaultExt = ".pnl";
        openFileDialog.Filter = "Calibration files (.pnl)|*.pnl";

        // The chosen file is copied into the settings directory, replacing any copy with the same
        // name, and its attributes are reset to Normal. The copied path is returned. Any copy
        // failure is rethrown as a DentalScannerException.
        Nullable<bool> dialogResult = openFileDialog.ShowDialog();
        if (dialogResult.HasValue && dialogResult.Value)
        {
            // Copy from file system to user settings (before: use file directly):
            try
            {
                localCopiedFilePath = Path.Combine(userSettingsDirectory, Path.GetFileName(openFileDialog.FileName));
                File.Copy(openFileDialog.FileName, localCopiedFilePath, true);
                File.SetAttributes(localCopiedFilePath, FileAttributes.Normal);

                pnlFile = localCopiedFilePath;
            }
            catch (Exception)
            {
                throw new DentalScannerException("Couldn't copy '" + openFileDialog.FileName + "' file to '" + userSettingsDirectory + "'");
            }
        }
        else
        {
            // Dismissing the dialog and choosing cancel both set Disconnected and return an empty
            // string.
            m_State = ScannerState.Disconnected;

            return "";
        }
    }
    else if (key == lstFoundCalibFiles.Count + 1)
    {
        // Cancel...
        m_State = ScannerState.Disconnected;

        return "";
    }
    else
    {
        pnlFile = lstFoundCalibFiles[key];
    }

    return pnlFile;
}

/// <summary>
/// Searches the uninstall key first. The Wow6432Node key for 32-bit installs is searched only when
/// the first search returns an empty string.
/// </summary>
string GetIdenticaInstallPath()
{
    string identicaInstallPath = GetIdenticaInstallPathFromRegistry("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");

    if (identicaInstallPath == string.Empty)
    {
        identicaInstallPath = GetIdenticaInstallPathFromRegistry("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
    }

    return identicaInstallPath;
}

string GetIdenticaInstallPathFromRegistry(string registryPath)
{
    try
    {
        using Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath);
        if (key == null)
        {
            return string.Empty;
        }

        string[] keyNames = key.GetSubKeyNames();
        for (int i = 0; i < keyNames.Length; i++)
        {
            // True when the name starts with the longer of the two prefixes. Without it, an entry
            // is used only when the scanner type is below the Blue code.
            bool identicaBlue = keyNames[i].StartsWith("Identica") && keyNames[i].StartsWith("IdenticaBlue");

            if (keyNames[i].StartsWith("Identica"))
            {
                if ((identicaBlue || DentalScannerSNXBlue_ScannerType < SNXScannerType_Blue))
                {
                    using (Microsoft.Win32.RegistryKey identicaKey = key.OpenSubKey(keyNames[i]))
                    {
                        if (identicaKey != null)
                        {
                            string uninstallString = (string)identicaKey.GetValue("UninstallString", string.Empty);
                            int pos = uninstallString.IndexOf("/U:");
                            int end = uninstallString.IndexOf("\\Uninstall\\uninstall.xml");
                            if (pos != -1 && end != -1)
                            {
                                pos += 3;
                                string path = uninstallString.Substring(pos, end - pos);
                                try
                                {
                                    // A path that does not exist ends the whole search with an
                                    // empty string, not a move to the next entry.
                                    if (!System.IO.Directory.Exists(path))
                                    {
                                        return string.Empty;
                                    }
                                }
                                catch (Exception)
                                {
                                    // If the existence check throws, the error is traced and the
                                    // extracted path is still returned.
                                    Trace.WriteLine("DentalScannerSNX-Error: Invalid uninstall string of original Identica Software, please check registry key: " + registryPath + " content=" + uninstallString);
                                }

                                return path;
                            }
                        }
                    }
                }
            }
        }
    }
    catch (Exception)
    {
    }

    return string.Empty;
}

/// <summary>
/// Reads the configured directory and throws when it is unset. A value ending in DentalScannerSNX,
/// in any case, gets Blue appended, and a relative value is placed under the application's user
/// settings directory. So "Cfg\DentalScannerSNX" becomes the user settings directory plus
/// "\Cfg\DentalScannerSNXBlue". A missing directory is created, and a creation failure becomes a
/// DentalScannerException.
/// </summary>
String GetUserSettingsDir()
{
    String identicaCfgPath = ScannerSettings.DentalScanner_SNX_LocalConfigurationDirectory;
    if (String.IsNullOrEmpty(identicaCfgPath))
    {
        throw new Exception("DentalScanner_SNX_LocalConfigurationDirectory is not defined");
    }

    if(identicaCfgPath.ToLowerInvariant().EndsWith("DentalScannerSNX".ToLowerInvariant()))
    {
        identicaCfgPath = identicaCfgPath + "Blue";
    }

    if (Path.IsPathRooted(identicaCfgPath) == false)
    {
        identicaCfgPath = ConfigBase.ApplicationSettings.UserSettingsDirectory + @"\" + identicaCfgPath;

    }

    if (Directory.Exists(identicaCfgPath) == false)
    {
        try
        {
            Directory.CreateDirectory(identicaCfgPath);
        }
        catch (Exception)
        {
            throw new DentalScannerException("Error creating directory " + identicaCfgPath);
        }
    }
    return identicaCfgPath;
}

/// <summary>
/// Collects .pnl and .icn files recursively from three places: the registry install path,
/// SNXCalibFiles under ScannerDir, and the configured path with %MyDocuments% expanded. When the
/// flag is set, it also collects .clbpreset, .clb, .axis and .pt files. Each file is copied flat
/// into the settings directory. Finally, the newest .icn there is duplicated as
/// blueCalibration.icn.
/// </summary>
void CopyPnlFilesToAppData(bool alsoCopyclbpreset)
{
    List<String> pnlFilesList;

    String userSettingsDir;

    String filePathInfo = null;
    String filePathCalibFile = null;

    DateTime fileCreationTimeUtc;
    DateTime fileModificationTimeUtc;

    String identicaInstallPath;
    List<String> allFilesInDir;

    String identicaPnlPath;

    String myDocuments;

    pnlFilesList = new List<String>();

    identicaInstallPath = GetIdenticaInstallPath();
    if (!String.IsNullOrEmpty(identicaInstallPath) && Directory.Exists(identicaInstallPath))
    {
        pnlFilesList.AddRange(Directory.GetFiles(identicaInstallPath, "*.pnl", SearchOption.AllDirectories));
        pnlFilesList.AddRange(Directory.GetFiles(identicaInstallPath, "*.icn", SearchOption.AllDirectories));
        if (alsoCopyclbpreset)
        {
            pnlFilesList.AddRange(Directory.GetFiles(identicaInstallPath, "*.clbpreset", SearchOption.AllDirectories));
            pnlFilesList.AddRange(Directory.GetFiles(identicaInstallPath, "*.clb", SearchOption.AllDirectories));
            pnlFilesList.AddRange(Directory.GetFiles(identicaInstallPath, "*.axis", SearchOption.AllDirectories));
            pnlFilesList.AddRange(Directory.GetFiles(identicaInstallPath, "*.pt", SearchOption.AllDirectories));
        }
    }

    String tmpSNXCalibFilesPath;
    tmpSNXCalibFilesPath = Path.Combine(ScannerDir, "SNXCalibFiles");

    if (false == String.IsNullOrEmpty(tmpSNXCalibFilesPath) && Directory.Exists(tmpSNXCalibFilesPath))
    {
        pnlFilesList.AddRange(Directory.GetFiles(tmpSNXCalibFilesPath, "*.pnl", SearchOption.AllDirectories));
        pnlFilesList.AddRange(Directory.GetFiles(tmpSNXCalibFilesPath, "*.icn", SearchOption.AllDirectories));
        if (alsoCopyclbpreset)
        {
            pnlFilesList.AddRange(Directory.GetFiles(tmpSNXCalibFilesPath, "*.clbpreset", SearchOption.AllDirectories));
            pnlFilesList.AddRange(Directory.GetFiles(tmpSNXCalibFilesPath, "*.clb", SearchOption.AllDirectories));
            pnlFilesList.AddRange(Directory.GetFiles(tmpSNXCalibFilesPath, "*.axis", SearchOption.AllDirectories));
            pnlFilesList.AddRange(Directory.GetFiles(tmpSNXCalibFilesPath, "*.pt", SearchOption.AllDirectories));
        }
    }

    // Search for *.clbpreset:
    identicaPnlPath = ScannerSettings.IdenticaPnlPath;
    // Errors under the configured path are reported and skipped. Copy errors further down throw
    // instead.
    if (false == String.IsNullOrEmpty(identicaPnlPath))
    {
        try
        {
            myDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            identicaPnlPath = identicaPnlPath.Replace("%MyDocuments%", myDocuments);
            if (Directory.Exists(identicaPnlPath))
            {
                pnlFilesList.AddRange(Directory.GetFiles(identicaPnlPath, "*.pnl", SearchOption.AllDirectories));
                pnlFilesList.AddRange(Directory.GetFiles(identicaPnlPath, "*.icn", SearchOption.AllDirectories));
                if (alsoCopyclbpreset)
                {
                    pnlFilesList.AddRange(Directory.GetFiles(identicaPnlPath, "*.clbpreset", SearchOption.AllDirectories));
                    pnlFilesList.AddRange(Directory.GetFiles(identicaPnlPath, "*.clb", SearchOption.AllDirectories));
                    pnlFilesList.AddRange(Directory.GetFiles(identicaPnlPath, "*.axis", SearchOption.AllDirectories));
                    pnlFilesList.AddRange(Directory.GetFiles(identicaPnlPath, "*.pt", SearchOption.AllDirectories));
                }
            }
        }
        catch (Exception e)
        {
            DentalConfig.ErrorReporting.HandleException(new DentalScannerException("IdenticaPnlPath problem = " + identicaPnlPath, e));
        }
    }

    userSettingsDir = GetUserSettingsDir();
    foreach (String item in pnlFilesList)
    {
        filePathInfo = item;

        try
        {
            filePathCalibFile = Path.Combine(userSettingsDir, Path.GetFileName(filePathInfo));

            // Copies when the target is missing or the source's UTC write time is later. Equal
            // times skip the copy. Because copies flatten subfolders, a later file with the same
            // name replaces an earlier one only if it is newer.
            if (false == File.Exists(filePathCalibFile) || (File.GetLastWriteTimeUtc(filePathInfo) > File.GetLastWriteTimeUtc(filePathCalibFile)))
            {
                File.Copy(filePathInfo, filePathCalibFile, true);
                File.SetAttributes(filePathCalibFile, FileAttributes.Normal);

                // Convey the last write and creation time (for auto-picking newest)
                fileModificationTimeUtc = File.GetLastWriteTimeUtc(filePathInfo);
                File.SetLastWriteTimeUtc(filePathCalibFile, fileModificationTimeUtc);
                fileCreationTimeUtc = File.GetCreationTimeUtc(filePathInfo);
                File.SetCreationTimeUtc(filePathCalibFile, fileCreationTimeUtc);
            }
        }
        catch (Exception)
        {
            throw new DentalScannerException("Couldn't copy '" + filePathInfo + "' file to '" + userSettingsDir + "'");
        }
    }

    if (Directory.Exists(userSettingsDir) == true)
    {

        // Beware: IdenticaBlue now has older PNL calibration
        // files also named *.icn.
        // Only copy newest .icn file.
        DateTime newestCalibFileTimestamp = DateTime.MinValue;
        String newestCalibFile = null;
        String destCalibFile = "blueCalibration.icn";

        try
        {
            allFilesInDir = new List<String>(Directory.GetFiles(userSettingsDir, "*.icn"));
            // Only a strictly later write time replaces the current pick, so on a tie the first
            // file listed wins.
            for (int iFile = 0; iFile < allFilesInDir.Count; ++iFile)
            {
                filePathInfo = allFilesInDir[iFile];
                if (Path.GetFileName(filePathInfo).Equals(destCalibFile, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Ignore our own target file.
                    continue;
                }

                fileModificationTimeUtc = File.GetLastWriteTimeUtc(filePathInfo);
                if (null == newestCalibFile || newestCalibFileTimestamp < fileModificationTimeUtc)
                {
                    newestCalibFile = filePathInfo;
                    newestCalibFileTimestamp = fileModificationTimeUtc;
                }
            }

            if (false == String.IsNullOrEmpty(newestCalibFile))
            {
                // Copy as local destination file.
                filePathCalibFile = Path.Combine(userSettingsDir, destCalibFile);

                // Skip if the newest (or same age) file was already copied previously.
                if (false == File.Exists(filePathCalibFile) || newestCalibFileTimestamp > File.GetLastWriteTimeUtc(filePathCalibFile))
                {
                    File.Copy(newestCalibFile, filePathCalibFile, true);
                    File.SetAttributes(filePathCalibFile, FileAttributes.Normal);

                    fileModificationTimeUtc = File.GetLastWriteTimeUtc(newestCalibFile);
                    File.SetLastWriteTimeUtc(filePathCalibFile, fileModificationTimeUtc);
                    fileCreationTimeUtc = File.GetCreationTimeUtc(newestCalibFile);
                    File.SetCreationTimeUtc(filePathCalibFile, fileCreationTimeUtc);
                }
            }
        }
        catch (Exception)
        {
            throw new DentalScannerException("Couldn't update " + destCalibFile);
        }
    }
}

/// <summary>
/// Does nothing without a viewer. The timer is created once. Each start rebinds SynchronizingObject
/// to the current viewer, so Elapsed runs on its UI thread, and AutoReset repeats it every 100 ms.
/// </summary>
void StartInputTimer()
{
        if (ViewerForScannerRendering != null)
        {
            if (m_InputTimer == null)
            {
                m_InputTimer = new System.Timers.Timer(100.0);
                m_InputTimer.Elapsed += new System.Timers.ElapsedEventHandler(CatchOnInputTimerEvent);
            }

            m_InputTimer.SynchronizingObject = ViewerForScannerRendering;
            m_InputTimer.AutoReset = true;
            m_InputTimer.Start();
        }
    }

/// <summary>
/// Acts only on a DentalScanDescription and ignores any other object. Errors other than a user
/// break are reported first. The state then drops to Disconnected, with an event only if it
/// changed, and the finished event fires. Limits are recomputed only after success or a user break,
/// and never for the two natural-teeth scan types.
/// </summary>
void DoAsyncScanFinished(object o)
{
    if (o is DentalScanDescription) 
    {
        DentalScanDescription dentalScanDescription = (DentalScanDescription)o;

        if (dentalScanDescription.errorException != null && (dentalScanDescription.errorException is UserBreakException) == false)
        {
            InvokeDentalScannerError(dentalScanDescription.errorException, o);
        }

        if (m_State != ScannerState.Disconnected)
        {
            m_State = ScannerState.Disconnected;
            InvokeDentalScannerStateChanged();
        }

        InvokeDentalScannerScanFinished(dentalScanDescription);

        if (dentalScanDescription.errorException == null || (dentalScanDescription.errorException is UserBreakException))
        {
            ScanType scanType = dentalScanDescription.ScanType;
            if (scanType != ScanType.SEMI_SURFACE_NATURAL_TEETH && scanType != ScanType.COMPLETE_SURFACE_NATURAL_TEETH)
            {
                AdjustScanLimits();
            }
        }
    }
}

/// <summary>
/// A redraw is requested only when more than 300 ms have passed since timeOfLastCameraUpdate, the
/// viewer allows timer updates and no lock is held. Idle mode is switched off before the later draw
/// is requested. The scannable-area hints are updated on every tick either way.
/// </summary>
private void CatchOnInputTimerEvent(object sender, System.Timers.ElapsedEventArgs e)
{
        if ((m_InputTimer != null) && (ViewerForScannerRendering != null))
        {
            TimeSpan timeSinceLastCameraUpdate = DateTime.Now - timeOfLastCameraUpdate;

            if (
                timeSinceLastCameraUpdate.TotalMilliseconds > 300.0
                && ViewerForScannerRendering_AllowsCameraImageUpdateByTimerNow
                && m_CameraImageUpdateByTimerLockCount == 0
                )
            {
                // Signal last check to not update this again right away.
                timeOfLastCameraUpdate = DateTime.MinValue;

                // Update camera texture.
                if (ViewerForScannerRendering.IdleMode == true)
                {
                    ViewerForScannerRendering.IdleMode = false;
                }
                ViewerForScannerRendering.EnforceDrawLater();
    }

            UpdateScannableArea();
        }
    }

/// <summary>
/// A null or empty collection gives an empty list. Otherwise the method wraps every patch, or only
/// the last one when onlyLastScan is set, and skips null results from AddPatch. With 5 patches and
/// onlyLastScan set, only index 4 is added.
/// </summary>
private List<ViewerObject> AddPatchCollection(PatchCollection* pPatchCollection, Boolean onlyLastScan)
{
    List<ViewerObject> list = new List<ViewerObject>();

        if (null != pPatchCollection && 0 != PInvokeMethods.patchCollectionGetNumPatches(pPatchCollection))
    {
            for (Int32 index = onlyLastScan ? PInvokeMethods.patchCollectionGetNumPatches(pPatchCollection) - 1 : 0; index < PInvokeMethods.patchCollectionGetNumPatches(pPatchCollection); index++)
	    {
                Patch* pPatch = PInvokeMethods.patchCollectionGetPatch(pPatchCollection, index);
                ViewerObject vo = AddPatch(pPatch, index);
                if (null != vo)
		        {
			        list.Add(vo);
		        }
	        }
            return list;
        }
        return list;
    }

private void ViewerGetContextMenuStripContent(ToolStripItemCollection objectItem, ObjectPartInfo objPart)
{
}

private void ContextMenu_OnMethod(object sender, EventArgs e)
{
}

/// <summary>
/// Each of the two known types reads its articulator limits when the articulator option is active
/// and the jig is installed, and its normal limits otherwise. Axis limits are shifted by
/// m_camOffsetAxis, while swing limits are used as they are. The hints are then destroyed and
/// rebuilt from the new limits.
/// </summary>
private Boolean AdjustScanLimits()
{
    switch (DentalScannerSNXBlue_ScannerType)
    {
        case SNXScannerType_Blue:
        case SNXScannerType_Hybrid:
            if (CurrentArticulationOption == ArticulationOption.Articulator && m_ArticulatorJigInstalled)
            {
                switch (DentalScannerSNXBlue_ScannerType)
                {
                    case SNXScannerType_Blue:
                        m_limitAxisMin = ScannerSettings.DentalScanner_SNXBlue_ArticulatorScanning_AxisScanMin - m_camOffsetAxis;
                        m_limitAxisMax = ScannerSettings.DentalScanner_SNXBlue_ArticulatorScanning_AxisScanMax - m_camOffsetAxis;
                        m_limitSwingMin = ScannerSettings.DentalScanner_SNXBlue_ArticulatorScanning_SwingScanMin;
                        m_limitSwingMax = ScannerSettings.DentalScanner_SNXBlue_ArticulatorScanning_SwingScanMax;
                        break;

                    case SNXScannerType_Hybrid:
                        m_limitAxisMin = ScannerSettings.DentalScanner_SNXHybrid_ArticulatorScanning_AxisScanMin - m_camOffsetAxis;
                        m_limitAxisMax = ScannerSettings.DentalScanner_SNXHybrid_ArticulatorScanning_AxisScanMax - m_camOffsetAxis;
                        m_limitSwingMin = ScannerSettings.DentalScanner_SNXHybrid_ArticulatorScanning_SwingScanMin;
                        m_limitSwingMax = ScannerSettings.DentalScanner_SNXHybrid_ArticulatorScanning_SwingScanMax;
                        break;
                }
            }
            else
            {
                switch (DentalScannerSNXBlue_ScannerType)
                {
                    case SNXScannerType_Blue:
                        m_limitAxisMin = ScannerSettings.DentalScanner_SNXBlue_AxisScanMin - m_camOffsetAxis;
                        m_limitAxisMax = ScannerSettings.DentalScanner_SNXBlue_AxisScanMax - m_camOffsetAxis;
                        m_limitSwingMin = ScannerSettings.DentalScanner_SNXBlue_SwingScanMin;
                        m_limitSwingMax = ScannerSettings.DentalScanner_SNXBlue_SwingScanMax;
                        break;

                    case SNXScannerType_Hybrid:
                        m_limitAxisMin = ScannerSettings.DentalScanner_SNXHybrid_AxisScanMin - m_camOffsetAxis;
                        m_limitAxisMax = ScannerSettings.DentalScanner_SNXHybrid_AxisScanMax - m_camOffsetAxis;
                        m_limitSwingMin = ScannerSettings.DentalScanner_SNXHybrid_SwingScanMin;
                        m_limitSwingMax = ScannerSettings.DentalScanner_SNXHybrid_SwingScanMax;
                        break;
                }
            }

            DestroyScannableArea();
            CreateScannableArea();

            return true;

        default:
            return false;
    }
}

/// <summary>
/// Runs only after the hints have been created and while a viewer exists. While the scan volume is
/// shown, the current view matrix decides the look. Scannable gives the scannable area 0.25
/// opacity, the other area 0.05 and a light green position hint. Not scannable swaps the opacities
/// and turns the hint dark red.
/// </summary>
private void UpdateScannableArea()
{
    if (m_scannableAreaCreated && ViewerForScannerRendering != null)
    {
        // GetKeyState's 0x80 bit, shifted down by 7, is 1 while a key is held. Ctrl, Shift and V
        // must all be down in the same tick.
        if ((GetKeyState((Int32)Keys.ControlKey) & 0x80) >> 7 != 0 && (GetKeyState((Int32)Keys.ShiftKey) & 0x80) >> 7 != 0 && (GetKeyState((Int32)Keys.V) & 0x80) >> 7 != 0)
        {
            if (m_visualizeScanVolume == false)
            {
                m_visualizeScanVolume = true;
            }
            else
            {
                m_visualizeScanVolume = false;
            }
            if (m_axisHint != null) m_axisHint.Visible = m_visualizeScanVolume;
            if (m_scanPosHint != null) m_scanPosHint.Visible = m_visualizeScanVolume;
            if (m_scannableArea != null) m_scannableArea.Visible = m_visualizeScanVolume;
            if (m_unscannableArea != null) m_unscannableArea.Visible = m_visualizeScanVolume;
        }

        if (m_visualizeScanVolume)
        {
            ignoreDebugHintForIsScannableFromCurrentView = true;

            Matrix4 modelToScannerRotationTransform = ViewerForScannerRendering.ViewMatrix;
            if (IsScannableFromCurrentView(modelToScannerRotationTransform) == true)
            {
                if (m_scannableArea != null) 
                {
                    m_scannableArea.Opacity = 0.25;
                }

                if (m_unscannableArea != null) 
                {
                    m_unscannableArea.Opacity = 0.05f;
                }

                if (m_scanPosHint != null) 
                {
                    Color col = Color.LightGreen;
                    m_scanPosHint.SetColorDiffuseAndSpecular(col);
                }
            }
            else
            {
                if (m_scannableArea != null) 
                {
                    m_scannableArea.Opacity = 0.05f;
                }

                if (m_unscannableArea != null) 
                {
                    m_unscannableArea.Opacity = 0.25;
                }

                if (m_scanPosHint != null) 
                {
                    Color col = Color.DarkRed;
                    m_scanPosHint.SetColorDiffuseAndSpecular(col);
                }
            }
            ignoreDebugHintForIsScannableFromCurrentView = false;
        }

        // Ctrl, Shift and P together flip the visibility of the axis and swing plane objects, in
        // the same way that V flips the scan-volume hints.
        if ((GetKeyState((Int32)Keys.ControlKey) & 0x80) >> 7 != 0 && (GetKeyState((Int32)Keys.ShiftKey) & 0x80) >> 7 != 0 && (GetKeyState((Int32)Keys.P) & 0x80) >> 7 != 0)
        {
            if (m_visualizeBoundingPlanes == false)
            {
                m_visualizeBoundingPlanes = true;
            }
            else
            {
                m_visualizeBoundingPlanes = false;
            }

            if (m_axisPlanes != null) m_axisPlanes.Visible = m_visualizeBoundingPlanes;
            if (m_swingPlanes != null) m_swingPlanes.Visible = m_visualizeBoundingPlanes;
        }
    }
}

/// <summary>
/// The created flag is cleared first, so repeated calls do nothing. Plane values are disposed when
/// they implement IDisposable, and the hint objects are removed from the viewer with the true flag.
/// Every field is nulled, so a later CreateScannableArea finds no leftovers.
/// </summary>
private void DestroyScannableArea()
{
    if (m_scannableAreaCreated)
    {
        m_scannableAreaCreated = false;

        if (m_planeAxisMin != null)
        {
            IDisposable disposable = m_planeAxisMin as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            m_planeAxisMin = null;
        }

        if (m_planeAxisMax != null)
        {
            IDisposable disposable = m_planeAxisMax as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            m_planeAxisMax = null;
        }

        if (m_planeSwingMin != null)
        {
            IDisposable disposable = m_planeSwingMin as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            m_planeSwingMin = null;
        }

        if (m_planeSwingMax != null)
        {
            IDisposable disposable = m_planeSwingMax as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            m_planeSwingMax = null;
        }

        if (m_axisHint != null)
        {
            ViewerForScannerRendering.RemoveObject(m_axisHint, true);
            m_axisHint = null;
        }

        if (m_scanPosHint != null)
        {
            ViewerForScannerRendering.RemoveObject(m_scanPosHint, true);
            m_scanPosHint = null;
        }

        if (m_axisPlanes != null)
        {
            ViewerForScannerRendering.RemoveObject(m_axisPlanes, true);
            m_axisPlanes = null;
        }

        if (m_swingPlanes != null)
        {
            ViewerForScannerRendering.RemoveObject(m_swingPlanes, true);
            m_swingPlanes = null;
        }

        if (m_scannableArea != null)
        {
            ViewerForScannerRendering.RemoveObject(m_scannableArea, true);
            m_scannableArea = null;
        }

        if (m_unscannableArea != null)
        {
            ViewerForScannerRendering.RemoveObject(m_unscannableArea, true);
            m_unscannableArea = null;
        }
    }
}

/// <summary>
/// Both branches free this driver's own resources first, then call the base with the same flag
/// inside finally, so the base runs even if the own cleanup throws. The attribute lets
/// corrupted-state exceptions raised in native code reach these handlers.
/// </summary>
[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)]Boolean disposing)
{
    if (disposing)
    {
        try
        {
            DisposeAllOwn();
        }
        finally
        {
            base.Dispose(true);
        }
    }
    else
    {
        try
        {
            DisposeAllOwn();
        }
        finally
        {
            base.Dispose(false);
        }
    }
}
#endregion message handling methods

#endregion

#region SingleScan class

/// <summary>
/// This is a part of a scan done in one movement with one dataset.
/// </summary>
public partial class SingleScan : ViewerObject
{
    /// <summary>
    /// Index of this scan's patch in the native patch collection, as passed to AddPatch.
    /// </summary>
    public int indexInPatchCollection;
    public bool isInGlobalSearch;

    /// <summary>
    /// Native point-search handle. It is null right after construction.
    /// </summary>
    public unsafe PointSearch* pSearch;

    public unsafe SingleScan(Viewer viewer)
        : base(viewer)
    {
            pSearch = (PointSearch*)0;
    }

    /// <summary>
    /// Same pattern as the driver's Dispose: this object's own cleanup runs first, then the base is
    /// disposed inside finally with the same flag.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)]Boolean disposing)
    {
        if (disposing)
        {
            try
            {
                DisposeAllOwn();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            try
            {
                DisposeAllOwn();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
}
#endregion SingleScan class

#region RegionOfInteresetObject class

/// <summary>
/// Holds the region box and an optional viewer object. Disposing releases only the viewer object
/// and leaves the box as it is.
/// </summary>
public class RegionOfInterestObject : IDisposable
{
    public ViewerObject vobj;
    public OBox3 box;
    public RegionOfInterestObject()
    {
    }
    #region IDisposable Members

    /// <summary>
    /// Nulls vobj after disposing it, so a second Dispose finds nothing left to release.
    /// </summary>
    void DisposeAllOwn()
    {
        if (vobj != null)
            vobj.Dispose();

        vobj = null;
    }

    /// <summary>
    /// The disposing flag does not change the work: both branches run the same cleanup.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]Boolean disposing)
    {
        if (disposing)
        {
            DisposeAllOwn();
        }
        else
        {
            DisposeAllOwn();
        }
    }

    /// <summary>
    /// Runs the cleanup, then tells the runtime not to finalize this instance.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion

}
#endregion RegionOfInteresetObject class
}
}
