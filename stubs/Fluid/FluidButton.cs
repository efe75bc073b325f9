// Stand-in for the Fluid touch-control library, written for this program: buttons and button
// groups drawn with Windows Forms/System.Drawing onto one FluidHost surface.
using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>A push button: IsDown while pressed, Click when released over it.</summary>
    public class FluidButton : FluidControl
    {
        private static readonly Font DefaultFont = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular);
        private string text = string.Empty;
        private Image image;

        /// <summary>Used by PaintText; subclasses may change it.</summary>
        protected StringFormat stringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        public FluidButton()
        {
        }

        public FluidButton(string text)
        {
            Text = text;
        }

        public FluidButton(string text, int x, int y, int w, int h)
            : base(x, y, w, h)
        {
            Text = text;
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.FromArgb(64, 64, 64);
            ForeColor = Color.White;
            LightColor = Color.White;
        }

        public event EventHandler MouseDown;

        public event EventHandler MouseUp;

        public event EventHandler Click;

        /// <summary>When handled, replaces the default drawing of Image and Text.</summary>
        public event EventHandler<FluidPaintEventArgs> PaintButtonText;

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; Invalidate(); }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        /// <summary>Stored only.</summary>
        public Color LightColor { get; set; }

        public bool IsDown { get; private set; }

        /// <summary>True when the button is the selected one of its ButtonGroup.</summary>
        private bool IsSelected => Parent is ButtonGroup && ((ButtonGroup)Parent).SelectedButton == this;

        /// <summary>Raises Click; inside a ButtonGroup it first selects the button, or deselects it when selected.</summary>
        public virtual void PerformClick()
        {
            ButtonGroup group = Parent as ButtonGroup;
            if (group != null)
            {
                group.SelectedButton = group.SelectedButton == this ? null : this;
            }
            Click?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Background, then text; a selected button gets a frame and a disabled one a grey wash.</summary>
        public override void OnPaint(FluidPaintEventArgs e)
        {
            PaintButtonBackground(e);
            PaintText(e);
            Rectangle r = e.ControlBounds;
            if (IsSelected)
            {
                using (Pen pen = new Pen(ForeColor, 2f))
                {
                    e.Graphics.DrawRectangle(pen, r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
                }
            }
            if (!Enabled)
            {
                using (SolidBrush wash = new SolidBrush(Color.FromArgb(150, 128, 128, 128)))
                {
                    e.Graphics.FillRectangle(wash, r);
                }
            }
        }

        protected virtual void PaintButtonBackground(FluidPaintEventArgs e)
        {
            FillBackground(e);
            Rectangle r = e.ControlBounds;
            using (Pen highlight = new Pen(Color.FromArgb(90, 255, 255, 255)))
            {
                e.Graphics.DrawLine(highlight, r.X + 1, r.Y + 1, r.Right - 2, r.Y + 1);
            }
            DrawBorder(e);
        }

        protected virtual void PaintText(FluidPaintEventArgs e)
        {
            if (PaintButtonText != null)
            {
                PaintButtonText(this, e);
                return;
            }
            Rectangle r = e.ControlBounds;
            if (image != null)
            {
                float scale = Math.Min(1f, Math.Min((float)r.Width / image.Width, (float)r.Height / image.Height));
                int w = (int)(image.Width * scale);
                int h = (int)(image.Height * scale);
                e.Graphics.DrawImage(image, r.X + (r.Width - w) / 2, r.Y + (r.Height - h) / 2, w, h);
            }
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(text, DefaultFont, brush, RectFFromRect(r), stringFormat);
            }
        }

        /// <summary>Fills BackColor, in a lighter (or, on light colours, darker) shade while pressed or selected.</summary>
        internal void FillBackground(FluidPaintEventArgs e)
        {
            Color c = BackColor;
            if (c.A == 0)
            {
                return;
            }
            if (IsDown || IsSelected)
            {
                c = c.GetBrightness() > 0.5f
                    ? Color.FromArgb(c.A, c.R * 3 / 4, c.G * 3 / 4, c.B * 3 / 4)
                    : Color.FromArgb(c.A, Math.Min(255, c.R + 70), Math.Min(255, c.G + 70), Math.Min(255, c.B + 70));
            }
            using (SolidBrush brush = new SolidBrush(c))
            {
                e.Graphics.FillRectangle(brush, e.ControlBounds);
            }
        }

        internal void DrawBorder(FluidPaintEventArgs e)
        {
            Rectangle r = e.ControlBounds;
            using (Pen pen = new Pen(Color.FromArgb(128, 128, 128)))
            {
                e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }

        internal override void HandleMouseDown(Point p)
        {
            IsDown = true;
            MouseDown?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        internal override void HandleMouseUp(Point p)
        {
            IsDown = false;
            MouseUp?.Invoke(this, EventArgs.Empty);
            // Painted now, so what a Click handler draws through CreateGraphics stays visible.
            Refresh();
            if (AbsoluteBounds.Contains(p))
            {
                PerformClick();
            }
        }
    }

    /// <summary>A button with a plain filled background and a thin border.</summary>
    public class FlatButton : FluidButton
    {
        public FlatButton()
        {
        }

        public FlatButton(string text)
            : base(text)
        {
        }

        protected override void PaintButtonBackground(FluidPaintEventArgs e)
        {
            FillBackground(e);
            DrawBorder(e);
        }
    }

    /// <summary>A container of buttons of which one can be selected; a click on the selected one deselects it.</summary>
    public class ButtonGroup : FluidControlContainer
    {
        private FluidButton selected;

        /// <summary>The selected child button, null for none.</summary>
        public FluidButton SelectedButton
        {
            get { return selected != null && selected.Parent == this ? selected : null; }
            set { selected = value != null && value.Parent == this ? value : null; Invalidate(); }
        }

        /// <summary>Index of the selected button in Controls, -1 for none.</summary>
        public int SelectedIndex
        {
            get { return SelectedButton == null ? -1 : Controls.IndexOf(SelectedButton); }
            set { SelectedButton = value >= 0 && value < Controls.Count ? Controls[value] as FluidButton : null; }
        }
    }
}
