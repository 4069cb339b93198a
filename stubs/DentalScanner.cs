// Stand-in for the host program's scanner framework (DentalScanner) and its configuration
// (DentalConfig): the base class the host loads scanner plug-ins through, the values it passes
// them, and its settings. Plain: the host's own dialogs, translations and error reports are
// reduced to what lets the plug-in run.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DentalBaseDotNet;

namespace Dalmevia.DentalConfig
{
    /// <summary>A scanner plug-in's settings; the host keeps one instance per type.</summary>
    public abstract class DentalScannerSettingsProviderBase { }
}

namespace DentalConfig
{
    public class ApplicationSettings
    {
        public string UserSettingsDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DentalHost");
        public bool ScanManagerAllowArticulatorScanning = true;
    }

    /// <summary>The host's translation table; with no translations loaded a key stands for itself.</summary>
    public class Translation
    {
        public string this[string key] => key;
    }

    public static class ConfigBase
    {
        public static ApplicationSettings ApplicationSettings = new ApplicationSettings();
        public static Translation Translation = new Translation();
    }

    public static class ErrorReporting
    {
        public static void HandleException(Exception e)
        {
            Trace.WriteLine("ErrorReporting: " + e);
        }
    }
}

namespace DentalScanner
{
    public enum ScannerState { NotInstalled, Unavailable, Disconnected, Connected, Scanning }

    public enum CalibrationState { notYetChecked, DeviceNotInitialized }

    public enum ScannerType { Desktop }

    public enum ScanType { MODEL, SEMI_SURFACE_NATURAL_TEETH, COMPLETE_SURFACE_NATURAL_TEETH }

    public enum TextureMode { None, Hardware }

    public enum ArticulationOption { None, Articulator, TransferPlate, Standard, Waxup }

    public class ArticulationOptionCollection : Collection<ArticulationOption>
    {
        public ArticulationOptionCollection(IEnumerable<ArticulationOption> options)
            : base(new List<ArticulationOption>(options)) { }
    }

    public class DentalScanDescription
    {
        public ScanType ScanType;
        public Exception errorException;
    }

    public class DentalScannerException : Exception
    {
        public DentalScannerException(string message) : base(message) { }
        public DentalScannerException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class UserBreakException : Exception
    {
        public UserBreakException() : base("Stopped by the user.") { }
    }

    /// <summary>The host's message box with one button per choice; returns the chosen index.</summary>
    public static class MultiMessageBox
    {
        public static int Show(string message, List<string> items)
        {
            int chosen = items.Count - 1;
            using (var form = new Form { Text = message, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
            {
                var panel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i;
                    var button = new Button { Text = items[i], AutoSize = true };
                    button.Click += (s, e) => { chosen = index; form.Close(); };
                    panel.Controls.Add(button);
                }
                form.Controls.Add(panel);
                form.ShowDialog();
            }
            return chosen;
        }
    }

    /// <summary>
    /// The base of every scanner plug-in. The host creates the plug-in, hands it the viewer,
    /// listens to its events and calls its members.
    /// </summary>
    public abstract class DentalScannerBase : IDisposable
    {
        static readonly Dictionary<Type, object> settings = new Dictionary<Type, object>();

        bool isCameraPreviewActive;
        int activeCamera;
        TextureMode textureMode;

        protected ArticulationOption m_CurrentArticulationOption;
        protected bool m_ArticulatorJigInstalled;

        public event EventHandler DentalScannerStateChanged;
        public event Action<double> DentalScannerScanProgressChanged;
        public event Action<Exception, object> DentalScannerError;
        public event Action<DentalScanDescription> DentalScannerScanFinished;

        protected DentalScannerBase()
        {
            ScannerDir = Path.GetDirectoryName(GetType().Assembly.Location);
        }

        /// <summary>The host's settings of the given type, made once and shared.</summary>
        public static T GetSettings<T>() where T : Dalmevia.DentalConfig.DentalScannerSettingsProviderBase, new()
        {
            lock (settings)
            {
                if (!settings.TryGetValue(typeof(T), out object s))
                {
                    s = new T();
                    settings[typeof(T)] = s;
                }
                return (T)s;
            }
        }

        /// <summary>The folder the plug-in was loaded from.</summary>
        public string ScannerDir { get; set; }

        Viewer viewer;

        /// <summary>
        /// The viewer the plug-in draws in. As the host does, a draw that wakes it from idle mode
        /// takes a fresh camera image from the plug-in.
        /// </summary>
        public Viewer ViewerForScannerRendering
        {
            get { return viewer; }
            set
            {
                viewer = value;
                if (value != null) value.WokenFromIdle = () => ForceCameraImageUpdate(false);
            }
        }

        protected bool ViewerForScannerRendering_AllowsCameraImageUpdateByTimerNow =>
            ViewerForScannerRendering != null && !ViewerForScannerRendering.IsDisposed;

        public bool IsCameraPreviewActive
        {
            get { return isCameraPreviewActive; }
            set { isCameraPreviewActive = value; OnIsCameraPreviewActiveSet(value); }
        }

        public int ActiveCamera
        {
            get { return activeCamera; }
            set { activeCamera = value; OnActiveCameraSet(value); }
        }

        public TextureMode TextureMode
        {
            get { return textureMode; }
            set { textureMode = value; OnTextureModeSet(value); }
        }

        public ArticulationOption CurrentArticulationOption
        {
            get { return m_CurrentArticulationOption; }
            set { m_CurrentArticulationOption = value; }
        }

        public bool ArticulatorJigInstalled
        {
            get { return m_ArticulatorJigInstalled; }
            set { m_ArticulatorJigInstalled = value; }
        }

        protected virtual void OnIsCameraPreviewActiveSet(Boolean isCameraPreviewActive) { }
        protected virtual void OnActiveCameraSet(Int32 cameraId) { }
        protected virtual void OnTextureModeSet(TextureMode textureMode) { }

        protected void InvokeDentalScannerStateChanged() => DentalScannerStateChanged?.Invoke(this, EventArgs.Empty);
        protected void InvokeDentalScannerScanProgressChanged(double progress) => DentalScannerScanProgressChanged?.Invoke(progress);
        protected void InvokeDentalScannerError(Exception e, object context) => DentalScannerError?.Invoke(e, context);
        protected void InvokeDentalScannerScanFinished(DentalScanDescription d) => DentalScannerScanFinished?.Invoke(d);

        public abstract Boolean Connect();
        public abstract Boolean Scan(DentalScanDescription dentalScanDescription);

        public abstract int ScannerManagerVersion1Derived { get; }
        public abstract Boolean RestoreScanBackup();
        public abstract Boolean HasScanOrScanBackup { get; }
        public abstract Boolean ForceCameraImageUpdate(Boolean evenWhenScannerIsNotStopped);
        public abstract bool IsScanDecoratorObject(ViewerObject vo);
        public abstract Boolean SimulateScanningForDebugging();
        public abstract Boolean StopScan();
        public abstract bool PauseScan();
        public abstract bool IsScannerPresent { get; }
        public abstract ScannerState State { get; }
        public abstract Boolean NaturalTeethScanning { get; set; }
        public abstract ScannerType ScannerType { get; }
        public abstract bool IsAutoConnectSupported { get; }
        public abstract bool HasZAxisOrientation { get; }
        public abstract bool IsProgressEventSupported { get; }
        public abstract bool IsMeshingProgressSupported { get; }
        public abstract bool IsImpressionScanSupported { get; }
        public abstract double ScanProgress { get; }
        public abstract bool IsRegionOfInterestSupported { get; }
        public abstract bool ScannerAllowScanAgainAutomatically { get; }
        public abstract ArticulationOptionCollection ArticulationOptionsSupported { get; }
        public abstract bool ScannerAllowArticulatorScanning { get; }
        public abstract bool ScannerHasSpecialArticulatorJigInsertPosition { get; }
        public abstract Boolean MoveToArticulatorJigInsertPosition();
        public abstract bool ScannerAllowUsingScanManagerInfo { get; }
        public abstract Boolean SetRegionOfInterestByPreviewScan(ViewerObject before, ViewerObject after);
        public abstract Boolean SetRegionOfInterestByPreviewScan(ViewerObject after);
        public abstract Boolean ClearRegionOfInterest();
        public abstract CalibrationState CalibrationCheck();
        public abstract List<ViewerObject> CurrentRawModels { get; }
        public abstract Boolean HasBrightness { get; }
        public abstract Double Brightness { set; }
        public abstract Boolean AutoAdjustBrightness();
        public abstract Boolean IsAutomaticBrightnessAdjustmentSupported { get; }
        public abstract Boolean IsTextureScanningSupported { get; }
        public abstract bool SupportsSingleScanFromCurrentView { get; }
        public abstract ReadOnlyCollection<TextureMode> SupportedTextureModes { get; }
        public abstract Boolean IsCameraPreviewAvailable { get; }
        public abstract Boolean IsContactPointScanningSupported { get; }
        public abstract bool ScannerDeliversTrianglePatchesInsteadOfPointClouds { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing) { }
    }
}
