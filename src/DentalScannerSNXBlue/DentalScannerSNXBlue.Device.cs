/*
 * Drives the native scanner through PInvokeMethods: Connect creates it on a calibration file,
 * loads the settings for its type, and creates the patch collection and progress adaptor that
 * DestroyScannerInterfaceIfNecessary frees in reverse order. Scan clears the previous results and
 * hands the work to DoAsyncScan on a background thread. That thread moves through a grid of axis
 * and swing positions, scans one patch at each into the shared collection and passes it with the
 * camera images to onNewPatchArrived; it then aligns the patches and posts the end to the viewer's
 * thread. m_AsyncScanRunning marks a scan in progress: Scan refuses a second one, and the camera
 * preview pauses unless told otherwise. The preview turns the active camera's 8-bit image into a
 * grey bitmap, and the scannable-area code builds sphere hints from the scan limits and tests view
 * directions against the same limit planes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

using DentalBaseDotNet;
using DentalScanner;
using snx;

using Boolean = System.Boolean;
using String = System.String;

namespace DentalScannerSNXBlue
{
    public unsafe partial class DentalScannerSNXBlue
    {
        // Fractions of the scan range that a scan visits, for the axis and for the swing.
        static readonly double[] ScanAxisSteps = { 0.0, 1.0 / 3.0, 2.0 / 3.0, 1.0 };
        /// <summary>
        /// With ScanAxisSteps this makes at most 4 × 3 = 12 scan positions; ScanPositions drops
        /// repeats after rounding, so a range of zero width yields a single position.
        /// </summary>
        static readonly double[] ScanSwingSteps = { 0.0, 0.5, 1.0 };

        // Radius of the scannable-area hints around the turntable centre.
        const double HintRadius = 60.0;

        #region connect

        /// <summary>
        /// Only a call with no native scanner creates one; later calls just set the state to
        /// Connected and raise the state event again. The result is IsScannerPresent, not whether
        /// this call opened anything, and when the user gives no calibration file the state is left
        /// as it was.
        /// </summary>
        public override unsafe Boolean Connect()
        {
            if (null == m_pScanner)
            {
                CopyPnlFilesToAppData(true);

                // The newest calibration file was copied as blueCalibration.icn. Without one, the
                // user picks a panel calibration file; an empty answer ends the connect.
                String calibFile = Path.Combine(GetUserSettingsDir(), "blueCalibration.icn");
                if (false == File.Exists(calibFile))
                {
                    calibFile = GetPnlFilePath();
                    if (String.IsNullOrEmpty(calibFile))
                    {
                        return false;
                    }
                }

                // From here on m_pScanner is non-null, which makes later Connect calls skip this
                // block until DestroyScannerInterfaceIfNecessary nulls it.
                m_pScanner = PInvokeMethods.scannerCreate();
                PInvokeMethods.scannerOpen(m_pScanner, calibFile);

                // The type must be read before ReadScannerTypeSettings, which switches on it.
                DentalScannerSNXBlue_ScannerType = PInvokeMethods.scannerGetType(m_pScanner);
                Trace.WriteLine("DentalScannerSNXBlue::Connect type=" + DentalScannerSNXBlue_ScannerType + " calibration=" + calibFile);
                ReadScannerTypeSettings();

                // The patch collection and progress adaptor live as long as the native scanner;
                // DoAsyncScan and AlignAllPointClouds pass both to native calls.
                m_pPatchCollection = PInvokeMethods.patchCollectionCreate();
                m_psnxProgressIndicatorAdaptor = snxProgressIndicatorAdaptor.Create(this);

                StartInputTimer();
                AdjustScanLimits();
            }

            m_State = ScannerState.Connected;
            InvokeDentalScannerStateChanged();

            return IsScannerPresent;
        }

        /// <summary>
        /// Copies the settings for the connected type into the DentalScannerSNXBlue_ fields. Blue
        /// and Hybrid read the same set of keys under their own prefix, the offset limits come from
        /// the Default keys, and the articulator displacement X, Y, Z becomes a translation matrix.
        /// Any other type value leaves every field as it was, since the switch has no default.
        /// </summary>
        void ReadScannerTypeSettings()
        {
            DentalScannerSettingsProviderSNXBlue s = ScannerSettings;
            switch (DentalScannerSNXBlue_ScannerType)
            {
                case SNXScannerType_Blue:
                    DentalScannerSNXBlue_AxisOffset = s.DentalScanner_SNXBlue_AxisOffset;
                    DentalScannerSNXBlue_SwingOffset = s.DentalScanner_SNXBlue_SwingOffset;
                    DentalScannerSNXBlue_AxisOffsetMin = s.DentalScanner_SNXBlue_AxisOffsetMinDefault;
                    DentalScannerSNXBlue_AxisOffsetMax = s.DentalScanner_SNXBlue_AxisOffsetMaxDefault;
                    DentalScannerSNXBlue_SwingOffsetMin = s.DentalScanner_SNXBlue_SwingOffsetMinDefault;
                    DentalScannerSNXBlue_SwingOffsetMax = s.DentalScanner_SNXBlue_SwingOffsetMaxDefault;
                    DentalScannerSNXBlue_ArticulatorScanning = s.DentalScanner_SNXBlue_ArticulatorScanning;
                    DentalScannerSNXBlue_ArticulatorScanning_AxisInsertPos = s.DentalScanner_SNXBlue_ArticulatorScanning_AxisInsertPos;
                    DentalScannerSNXBlue_ArticulatorScanning_SwingInsertPos = s.DentalScanner_SNXBlue_ArticulatorScanning_SwingInsertPos;
                    DentalScannerSNXBlue_ArticulatorScanning_AxisMin = s.DentalScanner_SNXBlue_ArticulatorScanning_AxisMoveMin;
                    DentalScannerSNXBlue_ArticulatorScanning_AxisMax = s.DentalScanner_SNXBlue_ArticulatorScanning_AxisMoveMax;
                    DentalScannerSNXBlue_ArticulatorScanning_SwingMin = s.DentalScanner_SNXBlue_ArticulatorScanning_SwingMoveMin;
                    DentalScannerSNXBlue_ArticulatorScanning_SwingMax = s.DentalScanner_SNXBlue_ArticulatorScanning_SwingMoveMax;
                    DentalScannerSNXBlue_ArticulatorScanning_Displacement = Matrix4.Translation(
                        s.DentalScanner_SNXBlue_ArticulatorScanning_DisplacementX,
                        s.DentalScanner_SNXBlue_ArticulatorScanning_DisplacementY,
                        s.DentalScanner_SNXBlue_ArticulatorScanning_DisplacementZ);
                    DentalScannerSNXBlue_ArticulatorScanning_SettleTime = s.DentalScanner_SNXBlue_ArticulatorScanning_SettleTime;
                    break;

                case SNXScannerType_Hybrid:
                    DentalScannerSNXBlue_AxisOffset = s.DentalScanner_SNXHybrid_AxisOffset;
                    DentalScannerSNXBlue_SwingOffset = s.DentalScanner_SNXHybrid_SwingOffset;
                    DentalScannerSNXBlue_AxisOffsetMin = s.DentalScanner_SNXHybrid_AxisOffsetMinDefault;
                    DentalScannerSNXBlue_AxisOffsetMax = s.DentalScanner_SNXHybrid_AxisOffsetMaxDefault;
                    DentalScannerSNXBlue_SwingOffsetMin = s.DentalScanner_SNXHybrid_SwingOffsetMinDefault;
                    DentalScannerSNXBlue_SwingOffsetMax = s.DentalScanner_SNXHybrid_SwingOffsetMaxDefault;
                    DentalScannerSNXBlue_ArticulatorScanning = s.DentalScanner_SNXHybrid_ArticulatorScanning;
                    DentalScannerSNXBlue_ArticulatorScanning_AxisInsertPos = s.DentalScanner_SNXHybrid_ArticulatorScanning_AxisInsertPos;
                    DentalScannerSNXBlue_ArticulatorScanning_SwingInsertPos = s.DentalScanner_SNXHybrid_ArticulatorScanning_SwingInsertPos;
                    DentalScannerSNXBlue_ArticulatorScanning_AxisMin = s.DentalScanner_SNXHybrid_ArticulatorScanning_AxisMoveMin;
                    DentalScannerSNXBlue_ArticulatorScanning_AxisMax = s.DentalScanner_SNXHybrid_ArticulatorScanning_AxisMoveMax;
                    DentalScannerSNXBlue_ArticulatorScanning_SwingMin = s.DentalScanner_SNXHybrid_ArticulatorScanning_SwingMoveMin;
                    DentalScannerSNXBlue_ArticulatorScanning_SwingMax = s.DentalScanner_SNXHybrid_ArticulatorScanning_SwingMoveMax;
                    DentalScannerSNXBlue_ArticulatorScanning_Displacement = Matrix4.Translation(
                        s.DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementX,
                        s.DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementY,
                        s.DentalScanner_SNXHybrid_ArticulatorScanning_DisplacementZ);
                    DentalScannerSNXBlue_ArticulatorScanning_SettleTime = s.DentalScanner_SNXHybrid_ArticulatorScanning_SettleTime;
                    break;
            }
        }

        /// <summary>
        /// Frees what Connect created in reverse order, the timer first and the native scanner
        /// last. Each field is nulled after release, so a repeated call does nothing and the next
        /// Connect builds everything anew.
        /// </summary>
        void DestroyScannerInterfaceIfNecessary()
        {
            if (m_InputTimer != null)
            {
                m_InputTimer.Stop();
                m_InputTimer.Dispose();
                m_InputTimer = null;
            }

            if (null != m_psnxProgressIndicatorAdaptor)
            {
                snxProgressIndicatorAdaptor.Destroy(m_psnxProgressIndicatorAdaptor);
                m_psnxProgressIndicatorAdaptor = null;
            }

            if (null != m_pPatchCollection)
            {
                PInvokeMethods.patchCollectionDestroy(m_pPatchCollection);
                m_pPatchCollection = null;
            }

            if (null != m_pScanner)
            {
                PInvokeMethods.scannerDestroy(m_pScanner);
                m_pScanner = null;
            }
        }

        /// <summary>
        /// Returns false without a native scanner. Otherwise the whole-degree angles go through
        /// AdjustAngles, which takes them by ref and may change them, and a nonzero scannerMoveTo
        /// result counts as success.
        /// </summary>
        Boolean MoveTo(int axis, int swing)
        {
            Scanner* sc = m_pScanner;
            if (null == sc)
                return false;

            AdjustAngles(ref axis, ref swing);

            Trace.WriteLine("DentalScannerSNXBlue::MoveTo axis=" + Module1.Angle2Str(axis) + " swing=" + Module1.Angle2Str(swing));

            return PInvokeMethods.scannerMoveTo(sc, axis, swing) != 0;
        }

        #endregion connect

        #region scan

        /// <summary>
        /// Refuses with false when no scanner is present or a scan is running. m_AsyncScanRunning
        /// is set here on the caller's thread before the worker starts, so an immediate second call
        /// already sees it; DoAsyncScan clears it when it ends.
        /// </summary>
        public override Boolean Scan(DentalScanDescription dentalScanDescription)
        {
            if (!IsScannerPresent || m_AsyncScanRunning != null)
            {
                return false;
            }

            // Otherwise a stop request left over from the previous scan would end this one at its
            // first position.
            m_KillDoAsync = false;
            m_CurrentDentalScanDescription = dentalScanDescription;
            m_AsyncScanRunning = dentalScanDescription;

            // A scan replaces the scans of the previous one.
            foreach (SingleScan m in m_currentModelScans)
            {
                ViewerForScannerRendering.RemoveObject(m, true);
            }
            m_currentModelScans.Clear();
            // The native patches are cleared along with the scans, so the collection holds only
            // this scan's patches.
            PInvokeMethods.patchCollectionClear(m_pPatchCollection);
            // Without this reset, a new scan with as many patches as the last aligned one, say 12
            // and 12, would let an unforced alignment treat them as already aligned.
            m_AlignAllPointCloudsForPointCloudsDone = 0;

            // The limits in force (articulator or standard) give the scan range.
            AdjustScanLimits();

            m_State = ScannerState.Scanning;
            InvokeDentalScannerStateChanged();

            Thread thread = new Thread(DoAsyncScan);
            // A background thread doesn't keep the process alive if the application exits
            // mid-scan.
            thread.IsBackground = true;
            thread.Start(dentalScanDescription);

            return true;
        }

        /// <summary>
        /// Runs on the worker thread. Any failure, a user break included, ends up in the
        /// description's errorException instead of leaving the thread. The finally block clears the
        /// running mark and posts DoAsyncScanFinished to the viewer whether the scan succeeded or
        /// not.
        /// </summary>
        void DoAsyncScan(object o)
        {
            DentalScanDescription dentalScanDescription = (DentalScanDescription)o;

            try
            {
                // Only the axis range is shifted by m_camOffsetAxis. Example: axis limits 0 to 90
                // with an offset of 10 give 10, 40, 70 and 100; swing limits 10 to 40 give 10, 25
                // and 40, so 12 positions.
                List<int> axes = ScanPositions(m_limitAxisMin + m_camOffsetAxis, m_limitAxisMax + m_camOffsetAxis, ScanAxisSteps);
                List<int> swings = ScanPositions(m_limitSwingMin, m_limitSwingMax, ScanSwingSteps);

                // Each position is one step of the progress, and the alignment that follows more
                // than one patch is one more.
                int positions = axes.Count * swings.Count;
                // Example: 12 positions make 13 steps, the last one for alignment; a single
                // position makes 1, as one patch is never aligned.
                _snxStepCount = positions + (positions > 1 ? 1 : 0);
                _snxStepCountDone = 0;
                // The progress counters start at zero for each scan, and _snxPos is zeroed again
                // after every position.
                _snxUpper = 0;
                _snxPos = 0;

                // Starts true so the first position runs; once onNewPatchArrived returns false,
                // the next position or the check after the loop ends the scan as a user break.
                Boolean patchAccepted = true;
                foreach (int axis in axes)
                {
                    foreach (int swing in swings)
                    {
                        // Checked before each move, so a stop takes effect before the scanner
                        // moves again rather than after the whole grid.
                        if (m_KillDoAsync || false == patchAccepted)
                        {
                            throw new UserBreakException();
                        }

                        if (!MoveTo(axis, swing))
                        {
                            throw new DentalScannerException("Moving the scanner failed: " + PInvokeMethods.scannerGetLastError(m_pScanner));
                        }

                        // A zero result is a failure; if a stop was requested meanwhile, it counts
                        // as a user break rather than a scanner error.
                        if (0 == PInvokeMethods.scannerScanPatch(m_pScanner, m_pPatchCollection, m_UseTextureScan ? 1 : 0, (ProgressIndicator*)m_psnxProgressIndicatorAdaptor))
                        {
                            if (m_KillDoAsync)
                            {
                                throw new UserBreakException();
                            }
                            throw new DentalScannerException("Scanning failed: " + PInvokeMethods.scannerGetLastError(m_pScanner));
                        }

                        int width, height, bufferSize;
                        // The size is queried at every position, and both buffers get the one
                        // reported byte count.
                        PInvokeMethods.scannerGetCameraImageSize(m_pScanner, &width, &height, &bufferSize);
                        byte[] left = new byte[bufferSize];
                        byte[] right = new byte[bufferSize];
                        // fixed pins both arrays so the native call can write into them and
                        // onNewPatchArrived can read them through pointers; the pointers are valid
                        // only inside this block.
                        fixed (byte* pLeft = left, pRight = right)
                        {
                            PInvokeMethods.scannerGetCameraImages(m_pScanner, pLeft, pRight);
                            // The patch just scanned is taken as the last one in the collection,
                            // at index count − 1.
                            Patch* pPatch = PInvokeMethods.patchCollectionGetPatch(m_pPatchCollection, PInvokeMethods.patchCollectionGetNumPatches(m_pPatchCollection) - 1);
                            patchAccepted = onNewPatchArrived(pPatch, width, height, bufferSize, pLeft, pRight);
                        }

                        _snxStepCountDone++;
                        _snxPos = 0;
                    }
                }

                // The loop's check doesn't catch a patch rejected at the final position, so the
                // flags are tested once more before aligning.
                if (m_KillDoAsync || false == patchAccepted)
                {
                    throw new UserBreakException();
                }

                // Alignment runs only for more than one patch, matching the extra progress step
                // counted above.
                if (PInvokeMethods.patchCollectionGetNumPatches(m_pPatchCollection) > 1 && !AlignAllPointClouds())
                {
                    // The cast gives both branches of the conditional the common type Exception.
                    throw m_KillDoAsync ? (Exception)new UserBreakException() : new DentalScannerException("Aligning the scans failed");
                }

                // The bounding box goes into the trace only when there are scans.
                ABox3 box = CurrentModelScanBox;
                Trace.WriteLine("DentalScannerSNXBlue::Scan done, " + m_currentModelScans.Count + " scans"
                    + (m_currentModelScans.Count == 0 ? "" : " in " + Module1.Point2Str(box.Min.X, box.Min.Y, box.Min.Z) + " - " + Module1.Point2Str(box.Max.X, box.Max.Y, box.Max.Z)));
            }
            catch (Exception e)
            {
                // The exception is stored on the description rather than rethrown, so nothing
                // escapes the worker thread.
                dentalScanDescription.errorException = e;
            }
            finally
            {
                // Cleared before the finish is posted, so by the time DoAsyncScanFinished runs,
                // Scan and the preview no longer see a running scan.
                m_AsyncScanRunning = null;

                // Not Invoke: the viewer's thread may be waiting in StopScan for this scan to end.
                ViewerForScannerRendering.BeginInvoke(new Action<object>(DoAsyncScanFinished), dentalScanDescription);
            }
        }

        /// <summary>The whole-degree positions at the given fractions of a range, each once.</summary>
        static List<int> ScanPositions(double min, double max, double[] fractions)
        {
            List<int> positions = new List<int>();
            foreach (double f in fractions)
            {
                // Example: range 10 to 11 with the axis fractions gives 10, 10.33, 10.67 and 11,
                // rounded to 10, 10, 11, 11, so [10, 11]. Math.Round rounds halves to even: 0.5
                // becomes 0 and 1.5 becomes 2.
                int pos = (int)Math.Round(min + (max - min) * f);
                // Repeats are dropped but first-seen order is kept, so positions follow the order
                // of the fractions.
                if (!positions.Contains(pos))
                {
                    positions.Add(pos);
                }
            }
            return positions;
        }

        /// <summary>
        /// Copies the patch's 16 matrix values through a stack buffer into a managed array for
        /// Matrix4, in the order the native call writes them.
        /// </summary>
        static Matrix4 GetPatchMatrix(Patch* pPatch)
        {
            double* m = stackalloc double[16];
            PInvokeMethods.patchGetMatrix(pPatch, m);

            double[] values = new double[16];
            for (int i = 0; i < 16; i++)
            {
                values[i] = m[i];
            }
            return new Matrix4(values);
        }

        /// <summary>
        /// Without a region every patch passes. Otherwise the search stops at the first vertex,
        /// transformed by the patch matrix, that lies in the region's box; a patch with no
        /// vertices, or none inside, fails.
        /// </summary>
        Boolean ApplyRegionOfIntereset(Patch* pPatch)
        {
            RegionOfInterestObject region = roi;
            if (null == region)
            {
                return true;
            }

            // The patch is kept when one of its points, placed on the model, lies in the region.
            Matrix4 toModel = GetPatchMatrix(pPatch);
            Point3f* pVertices = PInvokeMethods.patchGetVertices(pPatch);
            int numVertices = PInvokeMethods.patchGetNumVertices(pPatch);
            for (int i = 0; i < numVertices; i++)
            {
                if (region.box.Contains(toModel.Transform(new Vec3(pVertices[i].x, pVertices[i].y, pVertices[i].z))))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies a native patch into a new SingleScan, adds it to m_currentModelScans and returns
        /// it; an empty patch gives null and adds nothing. The index is stored so alignment can
        /// later find the scan's patch again.
        /// </summary>
        SingleScan AddPatch(Patch* pPatch, Int32 index)
        {
            int numVertices = PInvokeMethods.patchGetNumVertices(pPatch);
            if (0 == numVertices)
            {
                return null;
            }

            Point3f* pVertices = PInvokeMethods.patchGetVertices(pPatch);
            Vec3[] vertices = new Vec3[numVertices];
            for (int i = 0; i < numVertices; i++)
            {
                vertices[i] = new Vec3(pVertices[i].x, pVertices[i].y, pVertices[i].z);
            }

            Triangle* pTriangles = PInvokeMethods.patchGetTriangles(pPatch);
            int numTriangles = PInvokeMethods.patchGetNumTriangles(pPatch);
            // Three indices per triangle, flattened: 2 triangles give 6 ints, v0, v1, v2 of the
            // first and then of the second.
            int[] triangles = new int[3 * numTriangles];
            for (int i = 0; i < numTriangles; i++)
            {
                triangles[3 * i] = pTriangles[i].v0;
                triangles[3 * i + 1] = pTriangles[i].v1;
                triangles[3 * i + 2] = pTriangles[i].v2;
            }

            SingleScan scan = new SingleScan(ViewerForScannerRendering);
            scan.Vertices = vertices;
            scan.Triangles = triangles;

            // Colours come with texture scans only.
            byte* pColors = PInvokeMethods.patchGetColors(pPatch);
            if (null != pColors)
            {
                Color[] colors = new Color[numVertices];
                for (int i = 0; i < numVertices; i++)
                {
                    // Three bytes per vertex, read as red, green, blue; FromArgb with three values
                    // makes each colour opaque.
                    colors[i] = Color.FromArgb(pColors[3 * i], pColors[3 * i + 1], pColors[3 * i + 2]);
                }
                scan.VertexColors = colors;
            }

            // The patch matrix places the scan; SyncCurrentScanMatricesFromPatchCollection
            // replaces it after alignment.
            scan.Transform = GetPatchMatrix(pPatch);
            scan.indexInPatchCollection = index;

            m_currentModelScans.Add(scan);

            return scan;
        }

        /// <summary>
        /// Re-reads every scan's matrix from the patch at its stored index, so the scans move to
        /// where alignment put the patches; with no collection it does nothing.
        /// </summary>
        void SyncCurrentScanMatricesFromPatchCollection()
        {
            if (null == m_pPatchCollection)
            {
                return;
            }

            foreach (SingleScan m in m_currentModelScans)
            {
                m.Transform = GetPatchMatrix(PInvokeMethods.patchCollectionGetPatch(m_pPatchCollection, m.indexInPatchCollection));
            }
        }

        /// <summary>
        /// Aligns the patches of the collection and takes their matrices into the scans. Without
        /// force, a collection already aligned with as many patches is left as it is.
        /// </summary>
        Boolean AlignAllPointClouds(Boolean force)
        {
            int numPatches = PInvokeMethods.patchCollectionGetNumPatches(m_pPatchCollection);
            if (false == force && m_AlignAllPointCloudsForPointCloudsDone == numPatches)
            {
                return true;
            }

            // A zero result means failure; the aligned count then stays as it was, so the next
            // unforced call tries again.
            if (0 == PInvokeMethods.patchCollectionAlign(m_pPatchCollection, (ProgressIndicator*)m_psnxProgressIndicatorAdaptor))
            {
                return false;
            }

            // Example: after 12 patches are aligned, an unforced call with 12 returns true at
            // once; a 13th patch makes it align again.
            m_AlignAllPointCloudsForPointCloudsDone = numPatches;
            SyncCurrentScanMatricesFromPatchCollection();

            return true;
        }

        public partial class SingleScan
        {
            /// <summary>
            /// Frees the native point search once; the pointer is then nulled, so a second call
            /// does nothing.
            /// </summary>
            void DisposeAllOwn()
            {
                if (null != pSearch)
                {
                    PInvokeMethods.pointSearchDestroy(pSearch);
                    pSearch = (PointSearch*)0;
                }
            }
        }

        #endregion scan

        #region camera preview

        /// <summary>
        /// Shows the scanner's current camera image while the preview is on. The host calls it on
        /// each draw that the input timer wakes, so the preview follows brightness and position.
        /// During a scan only when evenWhenScannerIsNotStopped is set. No caller sets the second
        /// argument.
        /// </summary>
        public Boolean ForceCameraImageUpdate(Boolean evenWhenScannerIsNotStopped, Boolean unused)
        {
            // No image while the preview is off or no scanner is present.
            if (!IsCameraPreviewActive || !IsScannerPresent)
            {
                return false;
            }

            if (m_AsyncScanRunning != null && false == evenWhenScannerIsNotStopped)
            {
                return false;
            }

            int width, height, bufferSize;
            PInvokeMethods.scannerGetCameraImageSize(m_pScanner, &width, &height, &bufferSize);
            byte[] left = new byte[bufferSize];
            byte[] right = new byte[bufferSize];
            fixed (byte* pLeft = left, pRight = right)
            {
                PInvokeMethods.scannerGetCameraImages(m_pScanner, pLeft, pRight);
                return ForceCameraImageUpdateFromScannerData(width, height, bufferSize, pLeft, pRight);
            }
        }

        /// <summary>Makes the active camera's 8-bit image the viewer's camera image.</summary>
        Boolean ForceCameraImageUpdateFromScannerData(Int32 imageWidth, Int32 imageHeight, Int32 bufferSize, Byte* leftCamBitmap8bit, Byte* rightCamBitmap8bit)
        {
            if (!IsCameraPreviewActive || ViewerForScannerRendering == null)
            {
                return false;
            }

            // The input timer asks for no new image while this one is being replaced.
            m_CameraImageUpdateByTimerLockCount.Increment();
            // The decrement in finally runs even if building the bitmap throws, so the count
            // always returns to its earlier value.
            try
            {
                // ActiveCamera 1 selects the right image; any other value, 0 included, selects the
                // left.
                Byte* image = (1 == ActiveCamera) ? rightCamBitmap8bit : leftCamBitmap8bit;

                // A new bitmap is made on every call and handed to the viewer whole.
                Bitmap bitmap = new Bitmap(imageWidth, imageHeight, PixelFormat.Format24bppRgb);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, imageWidth, imageHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                for (int y = 0; y < imageHeight; y++)
                {
                    // Bitmap rows are Stride bytes apart, padded to a multiple of four, while the
                    // source rows are packed at imageWidth bytes: a width of 5 gives 15 bytes of
                    // pixels in a stride of 16.
                    byte* row = (byte*)data.Scan0 + y * data.Stride;
                    for (int x = 0; x < imageWidth; x++)
                    {
                        // The same byte goes into blue, green and red, so the image is grey and
                        // the channel order doesn't matter.
                        byte v = image[y * imageWidth + x];
                        row[3 * x] = v;
                        row[3 * x + 1] = v;
                        row[3 * x + 2] = v;
                    }
                }
                bitmap.UnlockBits(data);

                ViewerForScannerRendering.CameraImage = bitmap;
                timeOfLastCameraUpdate = DateTime.Now;
            }
            finally
            {
                m_CameraImageUpdateByTimerLockCount.Decrement();
            }

            return true;
        }

        #endregion camera preview

        #region scannable area

        /// <summary>
        /// Makes the hints from the scan limits. A view direction is given as an axis angle (its
        /// direction around the turntable axis) and a swing angle (its height above the table);
        /// the camera looks from m_camOffsetSwing above the table, so the swing planes lie that
        /// much above the swing limits. The planes are kept as their angles.
        /// </summary>
        void CreateScannableArea()
        {
            // Example: swing limits 10 to 40 with m_camOffsetSwing 5 give swing planes 15 to 45;
            // the axis planes are the axis limits.
            m_planeAxisMin = m_limitAxisMin;
            m_planeAxisMax = m_limitAxisMax;
            m_planeSwingMin = m_limitSwingMin + m_camOffsetSwing;
            m_planeSwingMax = m_limitSwingMax + m_camOffsetSwing;

            double axisMin = m_limitAxisMin, axisMax = m_limitAxisMax;
            double swingMin = (double)m_planeSwingMin, swingMax = (double)m_planeSwingMax;

            // The axis hint caps the turntable axis; the planes are debug hints.
            m_axisHint = CreateHint((a, s) => s >= 80.0, Color.White, m_visualizeScanVolume);
            m_scannableArea = CreateHint((a, s) => IsWithinLimitPlanes(a, s), Color.LightGreen, m_visualizeScanVolume);
            m_unscannableArea = CreateHint((a, s) => !IsWithinLimitPlanes(a, s), Color.DarkRed, m_visualizeScanVolume);
            // AngleDifference makes this hold across the ±180 seam: with an axis limit of 178, the
            // corner at −180 is 2 degrees away, so its cell is drawn.
            m_axisPlanes = CreateHint((a, s) => Math.Abs(AngleDifference(a, axisMin)) < 5.0 || Math.Abs(AngleDifference(a, axisMax)) < 5.0, Color.Yellow, m_visualizeBoundingPlanes);
            // Swing angles don't wrap, so a plain difference serves.
            m_swingPlanes = CreateHint((a, s) => Math.Abs(s - swingMin) < 5.0 || Math.Abs(s - swingMax) < 5.0, Color.Orange, m_visualizeBoundingPlanes);

            // A small triangle at the origin; IsScannableFromCurrentView moves it to the direction
            // being tested.
            m_scanPosHint = new ViewerObject(ViewerForScannerRendering);
            m_scanPosHint.Vertices = new Vec3[] { new Vec3(-2, -2, 0), new Vec3(2, -2, 0), new Vec3(0, 2, 0) };
            m_scanPosHint.Triangles = new int[] { 0, 1, 2 };
            m_scanPosHint.Visible = m_visualizeScanVolume;

            m_scannableAreaCreated = true;
        }

        /// <summary>
        /// A hint on a sphere around the turntable centre, made of 10-degree cells that pass the
        /// test; shown as the key toggles say.
        /// </summary>
        ViewerObject CreateHint(Func<double, double, Boolean> cellIncluded, Color color, Boolean visible)
        {
            List<Vec3> vertices = new List<Vec3>();
            List<int> triangles = new List<int>();
            // 36 × 18 = 648 cells at most; each included cell adds its own 4 vertices and 2
            // triangles, with no vertices shared between cells.
            for (int a = -180; a < 180; a += 10)
            {
                // s stops at 80, so the last row spans 80 to 90 and the grid covers pole to pole.
                for (int s = -90; s < 90; s += 10)
                {
                    // A cell whose centre or a corner passes belongs to the hint, so that limits on
                    // cell edges and ranges of no width show too.
                    if (!cellIncluded(a + 5, s + 5) && !cellIncluded(a, s) && !cellIncluded(a + 10, s)
                        && !cellIncluded(a, s + 10) && !cellIncluded(a + 10, s + 10))
                    {
                        continue;
                    }

                    int first = vertices.Count;
                    // The corners run around the cell, (a, s), (a+10, s), (a+10, s+10), (a, s+10),
                    // and the triangles 0-1-2 and 0-2-3 split it along a diagonal.
                    vertices.Add(SphereDirection(a, s) * HintRadius);
                    vertices.Add(SphereDirection(a + 10, s) * HintRadius);
                    vertices.Add(SphereDirection(a + 10, s + 10) * HintRadius);
                    vertices.Add(SphereDirection(a, s + 10) * HintRadius);
                    triangles.AddRange(new int[] { first, first + 1, first + 2, first, first + 2, first + 3 });
                }
            }

            ViewerObject hint = new ViewerObject(ViewerForScannerRendering);
            hint.Vertices = vertices.ToArray();
            hint.Triangles = triangles.ToArray();
            hint.SetColorDiffuseAndSpecular(color);
            hint.Opacity = 0.25;
            hint.Visible = visible;
            return hint;
        }

        /// <summary>
        /// A unit vector: the axis angle turns from +X toward +Y in the table plane and the swing
        /// lifts it toward +Z. Example: (90, 0) gives (0, 1, 0) and (0, 90) gives (0, 0, 1), up to
        /// rounding.
        /// </summary>
        static Vec3 SphereDirection(double axisAngle, double swingAngle)
        {
            double a = axisAngle * Math.PI / 180.0, s = swingAngle * Math.PI / 180.0;
            return new Vec3(Math.Cos(s) * Math.Cos(a), Math.Cos(s) * Math.Sin(a), Math.Sin(s));
        }

        /// <summary>The angle from b to a, in (-180, 180].</summary>
        static double AngleDifference(double a, double b)
        {
            // % on doubles keeps the dividend's sign, so 360 is added and % taken again to land in
            // [0, 360). Example: a = 10, b = 350 gives −340, then 20; a = 350, b = 10 gives 340,
            // then −20.
            double d = ((a - b) % 360.0 + 360.0) % 360.0;
            return d > 180.0 ? d - 360.0 : d;
        }

        /// <summary>
        /// Tests an angle pair against the plane fields that CreateScannableArea sets; all bounds
        /// are inclusive.
        /// </summary>
        Boolean IsWithinLimitPlanes(double axisAngle, double swingAngle)
        {
            double axisMin = (double)m_planeAxisMin;

            // The axis angle is taken in the turn that starts at the lower axis plane.
            double axis = axisMin + ((axisAngle - axisMin) % 360.0 + 360.0) % 360.0;

            // Example: axis planes −30 to 30 and angle 350 give (380 % 360 + 360) % 360 = 20, so
            // the axis is −10 and passes; angle 200 stays 200 and fails. The lower bound holds by
            // construction.
            return axis <= (double)m_planeAxisMax
                && swingAngle >= (double)m_planeSwingMin
                && swingAngle <= (double)m_planeSwingMax;
        }

        /// <summary>
        /// Whether the scanner can see the model from the viewing direction of the matrix (its
        /// third row). Unless ignoreDebugHintForIsScannableFromCurrentView is set, the scan
        /// position hint is moved to that direction.
        /// </summary>
        Boolean IsScannableFromCurrentView(Matrix4 modelToScannerRotationTransform)
        {
            // Entries 8, 9 and 10 are taken as the view direction; it needn't be unit length, as
            // both angles come from ratios.
            double dx = modelToScannerRotationTransform.M[8];
            double dy = modelToScannerRotationTransform.M[9];
            double dz = modelToScannerRotationTransform.M[10];

            double axisAngle = Module1.atan2((float)dy, (float)dx) * 180.0 / Math.PI;
            double swingAngle = Module1.atan2((float)dz, (float)Math.Sqrt(dx * dx + dy * dy)) * 180.0 / Math.PI;
            if (Module1.IsNaNOrInfinity(axisAngle) || Module1.IsNaNOrInfinity(swingAngle))
            {
                return false;
            }

            // The hint goes on the same sphere radius as the hint cells, in the tested direction.
            if (false == ignoreDebugHintForIsScannableFromCurrentView && m_scanPosHint != null)
            {
                Vec3 p = SphereDirection(axisAngle, swingAngle) * HintRadius;
                m_scanPosHint.Transform = Matrix4.Translation(p.X, p.Y, p.Z);
            }

            // In whole degrees, the unit the scanner moves in: a range of zero width holds the
            // view along it.
            return IsWithinLimitPlanes(Math.Round(axisAngle), Math.Round(swingAngle));
        }

        #endregion scannable area
    }
}
