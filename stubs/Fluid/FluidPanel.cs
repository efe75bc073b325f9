// Stand-in for the Fluid touch-control library, written for this program: containers and panels
// drawn with Windows Forms/System.Drawing onto one FluidHost surface.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>The children of a container, in paint order (later ones on top).</summary>
    public class FluidControlCollection : IEnumerable<FluidControl>
    {
        private readonly List<FluidControl> items = new List<FluidControl>();
        private readonly FluidControl owner;

        internal FluidControlCollection(FluidControl owner)
        {
            this.owner = owner;
        }

        public int Count => items.Count;

        public FluidControl this[int index] => items[index];

        public void Add(FluidControl control)
        {
            (control.Parent as FluidControlContainer)?.Controls.Remove(control);
            items.Add(control);
            control.Parent = owner;
            owner.Invalidate();
        }

        public void Remove(FluidControl control)
        {
            if (items.Remove(control))
            {
                control.Parent = null;
                owner.Invalidate();
            }
        }

        public IEnumerator<FluidControl> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        internal int IndexOf(FluidControl control) => items.IndexOf(control);

        internal void BringToFront(FluidControl control)
        {
            if (items.Remove(control))
            {
                items.Add(control);
            }
        }

        internal FluidControl[] ToArray() => items.ToArray();
    }

    /// <summary>Base of controls that hold children: paints BackColor, then the visible children in order.</summary>
    public class FluidControlContainer : FluidControl
    {
        private FluidControlCollection controls;

        public FluidControlContainer()
        {
        }

        public FluidControlContainer(int x, int y, int w, int h)
            : base(x, y, w, h)
        {
        }

        public FluidControlCollection Controls
        {
            // Created on first use, because InitControl runs from the base constructor.
            get { return controls ?? (controls = new FluidControlCollection(this)); }
        }

        /// <summary>A snapshot of the children in paint order.</summary>
        public IList<FluidControl> GetControls() => Controls.ToArray();

        public override void OnPaint(FluidPaintEventArgs e)
        {
            if (BackColor.A > 0)
            {
                using (SolidBrush brush = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.ControlBounds);
                }
            }
        }

        public override void Dispose()
        {
            foreach (FluidControl child in Controls.ToArray())
            {
                child.Dispose();
            }
            base.Dispose();
        }

        internal override void PaintChildren(Graphics g, Rectangle clip)
        {
            foreach (FluidControl child in Controls.ToArray())
            {
                if (child.Visible)
                {
                    child.PaintTo(g, clip);
                }
            }
        }

        /// <summary>The topmost clickable control under the point (searching child containers), or this container.</summary>
        internal FluidControl HitTest(Point p)
        {
            FluidControl[] children = Controls.ToArray();
            for (int i = children.Length - 1; i >= 0; i--)
            {
                FluidControl child = children[i];
                if (child.Visible && child.Enabled && !child.NonClicableControl && child.AbsoluteBounds.Contains(p))
                {
                    FluidControlContainer container = child as FluidControlContainer;
                    return container != null ? container.HitTest(p) : child;
                }
            }
            return this;
        }

        /// <summary>Hands a key to the children, topmost first, until one handles it.</summary>
        internal override void HandleKeyDown(KeyEventArgs e)
        {
            FluidControl[] children = Controls.ToArray();
            for (int i = children.Length - 1; i >= 0 && !e.Handled; i--)
            {
                if (children[i].Visible && children[i].Enabled)
                {
                    children[i].HandleKeyDown(e);
                }
            }
        }

        /// <summary>The topmost visible list under the point, or anywhere when p is null.</summary>
        internal ListBoxBase FindList(Point? p)
        {
            FluidControl[] children = Controls.ToArray();
            for (int i = children.Length - 1; i >= 0; i--)
            {
                FluidControl child = children[i];
                if (!child.Visible || !child.Enabled || (p.HasValue && !child.AbsoluteBounds.Contains(p.Value)))
                {
                    continue;
                }
                ListBoxBase found = child as ListBoxBase ?? (child as FluidControlContainer)?.FindList(p);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>How a panel sits on the host's stack.</summary>
    internal enum PanelKind
    {
        Maximized,
        Modal,
        Overlay
    }

    /// <summary>
    /// A screen or part of one. Top-level panels go on the FluidHost's stack (ShowMaximized,
    /// ShowModal, or Show as an overlay); a panel inside another container is shown and hidden
    /// through Visible.
    /// </summary>
    public class FluidPanel : FluidControlContainer
    {
        private static Bitmap scratch;

        public FluidPanel()
        {
        }

        public FluidPanel(int x, int y, int w, int h)
            : base(x, y, w, h)
        {
        }

        internal PanelKind Kind { get; set; }

        /// <summary>For an overlay: the panel that was on top when it was shown.</summary>
        internal FluidPanel Owner { get; set; }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.White;
        }

        public void ShowMaximized() => ShowMaximized(ShowTransition.None);

        /// <summary>Shows the panel on top of the host's stack at the host's full size.</summary>
        public void ShowMaximized(ShowTransition transition)
        {
            FluidHost host = FluidHost.Instance;
            if (host != null)
            {
                Bounds = host.ClientRectangle;
                host.ShowPanel(this, PanelKind.Maximized, null);
            }
        }

        /// <summary>Shows the panel on top at its own Bounds; it takes all input until Close.</summary>
        public virtual void ShowModal(ShowTransition transition) => FluidHost.Instance?.ShowPanel(this, PanelKind.Modal, null);

        public void Close() => Close(ShowTransition.None);

        /// <summary>Takes the panel, and the overlays it owns, off the host.</summary>
        public void Close(ShowTransition transition) => FluidHost.Instance?.ClosePanel(this);

        /// <summary>
        /// Inside a container: makes the panel visible and brings it to the front. Without a
        /// parent: shows it at its Bounds as a non-modal overlay owned by the panel on top.
        /// </summary>
        public virtual void Show()
        {
            Visible = true;
            FluidHost host = FluidHost.Instance;
            if (Parent is FluidControlContainer)
            {
                ((FluidControlContainer)Parent).Controls.BringToFront(this);
            }
            else if (Parent == null && host != null)
            {
                host.ShowPanel(this, PanelKind.Overlay, host.TopPagePanel(this));
            }
        }

        /// <summary>Inside a container: sets Visible to false. Without a parent: removes the overlay.</summary>
        public virtual void Hide()
        {
            if (Parent != null)
            {
                Visible = false;
            }
            else
            {
                FluidHost.Instance?.ClosePanel(this);
            }
        }

        /// <summary>
        /// Draws straight onto the host's window, translated to this panel's origin; the drawing
        /// lasts until the next repaint. Without a shown host it draws onto a scratch bitmap.
        /// </summary>
        public virtual Graphics CreateGraphics()
        {
            FluidHost host = FluidHost.Instance;
            Graphics g;
            if (host != null && host.IsHandleCreated && !host.IsDisposed)
            {
                g = host.CreateGraphics();
            }
            else
            {
                scratch = scratch ?? new Bitmap(1, 1);
                g = Graphics.FromImage(scratch);
            }
            Point origin = AbsoluteLocation;
            g.TranslateTransform(origin.X, origin.Y);
            return g;
        }

        public override void Dispose()
        {
            Close();
            base.Dispose();
        }
    }

    /// <summary>One row's layout for a ListBoxBase; the list binds each item and paints the children at the row.</summary>
    public class FluidTemplate : FluidControlContainer
    {
        public int ItemIndex { get; set; }

        protected internal virtual void OnBindValue(object value)
        {
        }
    }
}
