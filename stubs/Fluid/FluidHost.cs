// Stand-in for the Fluid touch-control library, written for this program: the one real Windows
// Forms control, which paints the shown Fluid panels with System.Drawing and routes input to them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Holds a stack of shown panels (later ones on top), paints them into a back buffer and
    /// routes mouse, wheel and key input to them.
    /// </summary>
    public class FluidHost : Control
    {
        private readonly List<FluidPanel> panels = new List<FluidPanel>();
        private Bitmap buffer;
        private bool painting;
        private FluidControl captured;

        public FluidHost()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.Selectable, true);
            TabStop = true;
            BackColor = Color.White;
            Instance = this;
        }

        /// <summary>The host that panels show themselves on: the last one created.</summary>
        internal static FluidHost Instance { get; private set; }

        /// <summary>The text box that gets typed characters, if any.</summary>
        internal FluidTextBox TextFocus { get; set; }

        internal void ShowPanel(FluidPanel panel, PanelKind kind, FluidPanel owner)
        {
            panels.Remove(panel);
            panel.Kind = kind;
            panel.Owner = owner;
            panels.Add(panel);
            InvalidateFluid();
        }

        /// <summary>Takes the panel and the overlays it owns off the stack.</summary>
        internal void ClosePanel(FluidPanel panel)
        {
            if (!panels.Remove(panel))
            {
                return;
            }
            TextFocus = null;
            foreach (FluidPanel other in panels.ToArray())
            {
                if (other.Owner == panel)
                {
                    ClosePanel(other);
                }
            }
            InvalidateFluid();
        }

        /// <summary>The topmost shown panel that is not an overlay (nor the given panel).</summary>
        internal FluidPanel TopPagePanel(FluidPanel except) => panels.FindLast(p => p != except && p.Kind != PanelKind.Overlay);

        /// <summary>The panel that gets a mouse event at p: the top modal one, else the topmost under p.</summary>
        private FluidPanel PanelAt(Point p)
        {
            FluidPanel modal = panels.FindLast(x => x.Kind == PanelKind.Modal && x.Visible);
            if (modal != null)
            {
                return modal.AbsoluteBounds.Contains(p) ? modal : null;
            }
            return panels.FindLast(x => x.Visible && x.AbsoluteBounds.Contains(p));
        }

        /// <summary>The panel that gets keys: the top modal one, else the topmost non-overlay one.</summary>
        private FluidPanel KeyPanel() => panels.FindLast(x => x.Kind == PanelKind.Modal && x.Visible) ?? TopPagePanel(null);

        internal void InvalidateFluid()
        {
            InvalidateFluid(ClientRectangle);
        }

        internal void InvalidateFluid(Rectangle area)
        {
            if (!painting && !IsDisposed && IsHandleCreated)
            {
                Invalidate(area);
            }
        }

        internal void RefreshFluid(Rectangle area)
        {
            if (!painting && !IsDisposed && IsHandleCreated)
            {
                Invalidate(area);
                Update();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Paints every visible panel of the stack, bottom first, into the back buffer, then copies
        /// it to the screen (Windows Forms clips that to the invalidated area).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Size size = ClientSize;
            if (size.Width <= 0 || size.Height <= 0)
            {
                return;
            }
            if (buffer == null || buffer.Size != size)
            {
                buffer?.Dispose();
                buffer = new Bitmap(size.Width, size.Height);
            }
            // Controls change Text and Bounds while painting (list rows are bound then); those
            // changes must not ask for another paint.
            painting = true;
            try
            {
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    g.Clear(BackColor);
                    foreach (FluidPanel panel in panels.ToArray())
                    {
                        if (panel.Visible)
                        {
                            panel.PaintTo(g, new Rectangle(Point.Empty, size));
                        }
                    }
                }
            }
            finally
            {
                painting = false;
            }
            e.Graphics.DrawImageUnscaled(buffer, 0, 0);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            foreach (FluidPanel panel in panels.ToArray())
            {
                if (panel.Kind == PanelKind.Maximized)
                {
                    panel.Bounds = ClientRectangle;
                }
            }
            InvalidateFluid();
        }

        /// <summary>The control hit under the pointer captures the mouse until the button is released.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            TextFocus = null;
            captured = PanelAt(e.Location)?.HitTest(e.Location);
            captured?.HandleMouseDown(e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            captured?.HandleMouseMove(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            FluidControl target = captured;
            captured = null;
            target?.HandleMouseUp(e.Location);
        }

        /// <summary>Scrolls the list under the pointer, else the first list of the key panel.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ListBoxBase list = PanelAt(e.Location)?.FindList(e.Location) ?? KeyPanel()?.FindList(null);
            list?.HandleWheel(e.Delta);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled)
            {
                KeyPanel()?.HandleKeyDown(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (TextFocus != null && TextFocus.Visible && TextFocus.Enabled)
            {
                TextFocus.HandleChar(e.KeyChar);
                e.Handled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Instance == this)
                {
                    Instance = null;
                }
                buffer?.Dispose();
                buffer = null;
            }
            base.Dispose(disposing);
        }
    }
}
