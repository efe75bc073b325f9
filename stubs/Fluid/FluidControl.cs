// Stand-in for the Fluid touch-control library, written for this program: lightweight controls
// drawn with Windows Forms/System.Drawing onto one FluidHost surface.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Base of all lightweight controls. Bounds are relative to the parent; a control without a
    /// parent (a top-level panel) has host coordinates. Painting is not translated: a control
    /// paints at e.ControlBounds, its absolute rectangle on the host.
    /// </summary>
    public class FluidControl : IDisposable
    {
        private Rectangle bounds;
        private bool visible = true;
        private bool enabled = true;
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Black;

        public FluidControl()
        {
            InitControl();
        }

        public FluidControl(int x, int y, int w, int h)
        {
            bounds = new Rectangle(x, y, w, h);
            InitControl();
        }

        protected virtual void InitControl()
        {
        }

        public string Name { get; set; }

        public FluidControl Parent { get; internal set; }

        public bool EnableCache { get; set; }

        public bool EnableDoubleBuffer { get; set; }

        /// <summary>When true, hit-testing skips the control and clicks reach the controls below.</summary>
        public bool NonClicableControl { get; set; }

        public Rectangle Bounds
        {
            get { return bounds; }
            set
            {
                Size oldSize = bounds.Size;
                Invalidate();
                bounds = value;
                if (oldSize != value.Size)
                {
                    OnSizeChanged(oldSize, value.Size);
                }
                Invalidate();
            }
        }

        public int Left
        {
            get { return bounds.X; }
            set { Bounds = new Rectangle(value, bounds.Y, bounds.Width, bounds.Height); }
        }

        public int Top
        {
            get { return bounds.Y; }
            set { Bounds = new Rectangle(bounds.X, value, bounds.Width, bounds.Height); }
        }

        public int Width
        {
            get { return bounds.Width; }
            set { Bounds = new Rectangle(bounds.X, bounds.Y, value, bounds.Height); }
        }

        public int Height
        {
            get { return bounds.Height; }
            set { Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, value); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Invalidate(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Invalidate(); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Invalidate(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Invalidate(); }
        }

        protected virtual void OnSizeChanged(Size oldSize, Size newSize)
        {
        }

        /// <summary>
        /// Repaints the control's area of the host later (only that area reaches the screen, so
        /// drawing done through CreateGraphics elsewhere stays). No-op without a host or while it paints.
        /// </summary>
        public void Invalidate() => FluidHost.Instance?.InvalidateFluid(AbsoluteBounds);

        /// <summary>Repaints the control's area of the host now; no-op without a host or while it paints.</summary>
        public void Refresh() => FluidHost.Instance?.RefreshFluid(AbsoluteBounds);

        public virtual void OnPaint(FluidPaintEventArgs e)
        {
        }

        public int ScaleX(int x) => x;

        public int ScaleY(int y) => y;

        public static RectangleF RectFFromRect(Rectangle r) => new RectangleF(r.X, r.Y, r.Width, r.Height);

        public virtual void Dispose()
        {
        }

        /// <summary>Top-left corner of the control on the host.</summary>
        internal Point AbsoluteLocation
        {
            get
            {
                Point origin = Parent == null ? Point.Empty : Parent.ChildOrigin(this);
                return new Point(origin.X + bounds.X, origin.Y + bounds.Y);
            }
        }

        internal Rectangle AbsoluteBounds => new Rectangle(AbsoluteLocation, bounds.Size);

        /// <summary>Where a child's Bounds are measured from, in host coordinates.</summary>
        internal virtual Point ChildOrigin(FluidControl child) => AbsoluteLocation;

        /// <summary>Paints the control (then its children) at its absolute rectangle, clipped to it and to <paramref name="clip"/>.</summary>
        internal void PaintTo(Graphics g, Rectangle clip)
        {
            Rectangle abs = AbsoluteBounds;
            Rectangle visiblePart = Rectangle.Intersect(abs, clip);
            if (visiblePart.Width <= 0 || visiblePart.Height <= 0)
            {
                return;
            }
            g.ResetTransform();
            g.SetClip(visiblePart);
            OnPaint(new FluidPaintEventArgs(g, abs) { Clip = visiblePart });
            PaintChildren(g, visiblePart);
        }

        internal virtual void PaintChildren(Graphics g, Rectangle clip)
        {
        }

        // Input routed by FluidHost; points are host coordinates.
        internal virtual void HandleMouseDown(Point p)
        {
        }

        internal virtual void HandleMouseMove(Point p)
        {
        }

        internal virtual void HandleMouseUp(Point p)
        {
        }

        internal virtual void HandleKeyDown(KeyEventArgs e)
        {
        }

        internal virtual void HandleWheel(int delta)
        {
        }
    }
}
