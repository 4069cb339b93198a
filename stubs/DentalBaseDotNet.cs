// Stand-in for the host program's viewer library (DentalBaseDotNet): the viewer is a plain
// WinForms control that paints the camera image it is given (a draw that wakes it from idle mode
// first takes a fresh one from the scanner) and keeps a list of objects; it does no 3D rendering.
// The math types hold just what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DentalBase;

namespace DentalBaseDotNet
{
    public struct Vec3
    {
        public double X, Y, Z;

        public Vec3(double x, double y, double z) { X = x; Y = y; Z = z; }

        public static readonly Vec3 AxisZ = new Vec3(0, 0, 1);

        public static Vec3 operator +(Vec3 a, Vec3 b) => new Vec3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vec3 operator -(Vec3 a, Vec3 b) => new Vec3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vec3 operator *(Vec3 a, double s) => new Vec3(a.X * s, a.Y * s, a.Z * s);
        public double Dot(Vec3 b) => X * b.X + Y * b.Y + Z * b.Z;
        public Vec3 Cross(Vec3 b) => new Vec3(Y * b.Z - Z * b.Y, Z * b.X - X * b.Z, X * b.Y - Y * b.X);
        public Vec3 Normalized() { double l = Math.Sqrt(Dot(this)); return l > 0 ? this * (1.0 / l) : this; }
        public override string ToString() => $"({X:F3}, {Y:F3}, {Z:F3})";
    }

    /// <summary>A 4x4 matrix, row-major, applied to column vectors.</summary>
    public sealed class Matrix4
    {
        public readonly double[] M = new double[16];

        public Matrix4() { M[0] = M[5] = M[10] = M[15] = 1; }

        public Matrix4(double[] values) { Array.Copy(values, M, 16); }

        public static Matrix4 Identity => new Matrix4();

        public static Matrix4 Translation(double x, double y, double z)
        {
            var m = new Matrix4();
            m.M[3] = x; m.M[7] = y; m.M[11] = z;
            return m;
        }

        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            var r = new Matrix4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += a.M[i * 4 + k] * b.M[k * 4 + j];
                    r.M[i * 4 + j] = s;
                }
            return r;
        }

        public Vec3 Transform(Vec3 p) => new Vec3(
            M[0] * p.X + M[1] * p.Y + M[2] * p.Z + M[3],
            M[4] * p.X + M[5] * p.Y + M[6] * p.Z + M[7],
            M[8] * p.X + M[9] * p.Y + M[10] * p.Z + M[11]);
    }

    /// <summary>An axis-aligned box; the empty box has Min above Max.</summary>
    public struct ABox3
    {
        public Vec3 Min, Max;

        public static ABox3 EmptyBox => new ABox3
        {
            Min = new Vec3(double.MaxValue, double.MaxValue, double.MaxValue),
            Max = new Vec3(double.MinValue, double.MinValue, double.MinValue)
        };

        public bool IsEmpty => Min.X > Max.X;

        public void ExtendBy(Vec3 p)
        {
            Min = new Vec3(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
            Max = new Vec3(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
        }

        public void ExtendBy(ABox3 b)
        {
            if (b.IsEmpty) return;
            ExtendBy(b.Min);
            ExtendBy(b.Max);
        }
    }

    /// <summary>Keeps an int that is changed with interlocked operations.</summary>
    public struct InterlockedInteger
    {
        int value;

        public int Increment() => Interlocked.Increment(ref value);
        public int Decrement() => Interlocked.Decrement(ref value);
        public static implicit operator int(InterlockedInteger i) => Volatile.Read(ref i.value);
    }

    /// <summary>
    /// An object shown in the viewer: triangles in its own coordinates, placed by Transform. The
    /// host's edit tools call Backup_Push before they change it; Backup_Undo steps back through
    /// those backups (they stay for a redo until Backup_RemoveAll).
    /// </summary>
    public class ViewerObject : IDisposable
    {
        sealed class State
        {
            public Vec3[] Vertices;
            public int[] Triangles;
            public Color[] VertexColors;
            public Matrix4 Transform;
        }

        readonly List<State> backups = new List<State>();
        int backupCursor;

        public Viewer Viewer { get; }
        public Vec3[] Vertices = new Vec3[0];
        public int[] Triangles = new int[0];
        public Color[] VertexColors;
        public Matrix4 Transform = Matrix4.Identity;
        public bool Visible = true;
        public double Opacity = 1.0;
        public Color Color = Color.White;
        public bool IsDisposedViewerObject { get; private set; }

        public ViewerObject(Viewer viewer)
        {
            Viewer = viewer;
            viewer?.AddObject(this);
        }

        public int VertexCount => Vertices.Length;

        public void SetColorDiffuseAndSpecular(Color color) { Color = color; }

        public IEnumerable<Vec3> WorldVertices
        {
            get { foreach (Vec3 v in Vertices) yield return Transform.Transform(v); }
        }

        public ABox3 BoundingBox
        {
            get
            {
                ABox3 box = ABox3.EmptyBox;
                foreach (Vec3 v in WorldVertices) box.ExtendBy(v);
                return box;
            }
        }

        /// <summary>
        /// The oriented box of the object in world coordinates with one axis along the given
        /// axis and the other two along the main directions of its spread across that axis.
        /// </summary>
        public OBox3 GetBoundingBoxO_XY(Vec3 axis)
        {
            Vec3 w = axis.Normalized();
            Vec3 u0 = (Math.Abs(w.X) < 0.9 ? new Vec3(1, 0, 0) : new Vec3(0, 1, 0)).Cross(w).Normalized();
            Vec3 v0 = w.Cross(u0);
            var pts = new List<Vec3>(WorldVertices);
            double mu = 0, mv = 0;
            foreach (Vec3 p in pts) { mu += p.Dot(u0); mv += p.Dot(v0); }
            mu /= Math.Max(1, pts.Count); mv /= Math.Max(1, pts.Count);
            double suu = 0, svv = 0, suv = 0;
            foreach (Vec3 p in pts)
            {
                double a = p.Dot(u0) - mu, b = p.Dot(v0) - mv;
                suu += a * a; svv += b * b; suv += a * b;
            }
            double angle = 0.5 * Math.Atan2(2 * suv, suu - svv);
            Vec3 u = u0 * Math.Cos(angle) + v0 * Math.Sin(angle);
            Vec3 v = w.Cross(u);
            var min = new Vec3(double.MaxValue, double.MaxValue, double.MaxValue);
            var max = new Vec3(double.MinValue, double.MinValue, double.MinValue);
            foreach (Vec3 p in pts)
            {
                var q = new Vec3(p.Dot(u), p.Dot(v), p.Dot(w));
                min = new Vec3(Math.Min(min.X, q.X), Math.Min(min.Y, q.Y), Math.Min(min.Z, q.Z));
                max = new Vec3(Math.Max(max.X, q.X), Math.Max(max.Y, q.Y), Math.Max(max.Z, q.Z));
            }
            Vec3 c = (min + max) * 0.5;
            return new OBox3
            {
                Center = u * c.X + v * c.Y + w * c.Z,
                AxisX = u, AxisY = v, AxisZ = w,
                HalfLength = (max - min) * 0.5
            };
        }

        public void Backup_Push()
        {
            backups.RemoveRange(backupCursor, backups.Count - backupCursor);
            backups.Add(new State
            {
                Vertices = (Vec3[])Vertices.Clone(),
                Triangles = (int[])Triangles.Clone(),
                VertexColors = (Color[])VertexColors?.Clone(),
                Transform = new Matrix4(Transform.M)
            });
            backupCursor = backups.Count;
        }

        public int Backup_GetCount() => backups.Count;

        public void Backup_Undo()
        {
            if (backupCursor == 0) return;
            State s = backups[--backupCursor];
            Vertices = s.Vertices;
            Triangles = s.Triangles;
            VertexColors = s.VertexColors;
            Transform = s.Transform;
        }

        public void Backup_RemoveAll()
        {
            backups.Clear();
            backupCursor = 0;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposedViewerObject) return;
            IsDisposedViewerObject = true;
            Viewer?.RemoveObject(this, false);
        }
    }

    public class TextObject : ViewerObject
    {
        public TextObject(Viewer viewer) : base(viewer) { }
    }

    /// <summary>The host's 3D viewer, reduced to a control that paints the camera image.</summary>
    public class Viewer : Control
    {
        readonly List<ViewerObject> objects = new List<ViewerObject>();
        Bitmap cameraImage;

        public Matrix4 ViewMatrix { get; set; } = Matrix4.Identity;
        public bool IdleMode { get; set; }

        public Viewer()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
        }

        public List<ViewerObject> Objects
        {
            get { lock (objects) return new List<ViewerObject>(objects); }
        }

        internal void AddObject(ViewerObject vo)
        {
            lock (objects) objects.Add(vo);
        }

        public void RemoveObject(ViewerObject vo, bool dispose)
        {
            lock (objects) objects.Remove(vo);
            if (dispose) vo.Dispose();
        }

        /// <summary>The camera image shown behind the scene; the viewer keeps its own copy.</summary>
        public Bitmap CameraImage
        {
            get { lock (objects) return cameraImage; }
            set
            {
                lock (objects) cameraImage = value;
                EnforceDrawLater();
            }
        }

        public void EnforceDrawNow()
        {
            if (InvokeRequired) BeginInvoke(new MethodInvoker(Refresh));
            else Refresh();
        }

        public void EnforceDrawLater()
        {
            if (InvokeRequired) BeginInvoke(new MethodInvoker(Invalidate));
            else Invalidate();
        }

        // Nothing is drawn in 3D, so zooming only redraws.
        public void ZoomToBox(ABox3 box) => EnforceDrawLater();

        public void ZoomToFullScene() => EnforceDrawLater();

        /// <summary>Called by a draw that wakes the viewer from idle mode.</summary>
        internal Action WokenFromIdle;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!IdleMode)
            {
                IdleMode = true;
                WokenFromIdle?.Invoke();
            }

            Bitmap image = CameraImage;
            if (image != null)
            {
                lock (image) e.Graphics.DrawImage(image, ClientRectangle);
            }
        }
    }
}

namespace DentalBase
{
    using DentalBaseDotNet;

    /// <summary>An oriented box: a centre, three unit axes and the half length along each.</summary>
    public struct OBox3
    {
        public Vec3 Center;
        public Vec3 AxisX, AxisY, AxisZ;
        public Vec3 HalfLength;

        /// <summary>Makes the box longer by the given offset on both ends of each axis.</summary>
        public void ExtendAxisLengthOffset(double x, double y, double z)
        {
            HalfLength = HalfLength + new Vec3(x, y, z);
        }

        public bool Contains(Vec3 p)
        {
            Vec3 d = p - Center;
            return Math.Abs(d.Dot(AxisX)) <= HalfLength.X
                && Math.Abs(d.Dot(AxisY)) <= HalfLength.Y
                && Math.Abs(d.Dot(AxisZ)) <= HalfLength.Z;
        }
    }
}

namespace dorlaNia.Model
{
    /// <summary>The part of an object that a context menu was opened on.</summary>
    public class ObjectPartInfo { }
}
