// Stand-in for the Fluid touch-control library, written for this program: a label and a text
// field drawn with Windows Forms/System.Drawing onto one FluidHost surface.
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>Text in a rectangle; no background unless BackColor is set.</summary>
    public class FluidLabel : FluidControl
    {
        private string text = string.Empty;

        public FluidLabel()
        {
        }

        public FluidLabel(string text, int x, int y, int w, int h)
            : base(x, y, w, h)
        {
            Text = text;
        }

        protected override void InitControl()
        {
            base.InitControl();
            Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular);
            Format = new StringFormat();
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; Invalidate(); }
        }

        public Font Font { get; set; }

        public StringFormat Format { get; set; }

        public StringAlignment LineAlignment
        {
            get { return Format.LineAlignment; }
            set { Format.LineAlignment = value; }
        }

        /// <summary>Stored only.</summary>
        public AnchorStyles Anchor { get; set; }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            if (BackColor.A > 0)
            {
                using (SolidBrush back = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(back, e.ControlBounds);
                }
            }
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(text, Font, brush, RectFFromRect(e.ControlBounds), Format);
            }
        }
    }

    /// <summary>A one-line text field: a tap gives it the keyboard; typed characters are appended, Backspace deletes.</summary>
    public class FluidTextBox : FluidControl
    {
        private static readonly Font TextFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
        private string text = string.Empty;

        public FluidTextBox()
        {
        }

        public FluidTextBox(int x, int y, int w, int h)
            : base(x, y, w, h)
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.White;
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; Invalidate(); }
        }

        private bool HasKeyboard => FluidHost.Instance != null && FluidHost.Instance.TextFocus == this;

        public override void OnPaint(FluidPaintEventArgs e)
        {
            Rectangle r = e.ControlBounds;
            using (SolidBrush back = new SolidBrush(BackColor))
            using (SolidBrush fore = new SolidBrush(ForeColor))
            using (Pen border = new Pen(HasKeyboard ? Color.RoyalBlue : Color.Gray))
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center })
            {
                e.Graphics.FillRectangle(back, r);
                e.Graphics.DrawRectangle(border, r.X, r.Y, r.Width - 1, r.Height - 1);
                string shown = HasKeyboard ? text + "|" : text;
                e.Graphics.DrawString(shown, TextFont, fore, new RectangleF(r.X + 3, r.Y, r.Width - 6, r.Height), format);
            }
        }

        internal override void HandleMouseDown(Point p)
        {
            if (FluidHost.Instance != null)
            {
                FluidHost.Instance.TextFocus = this;
            }
            Invalidate();
        }

        internal void HandleChar(char c)
        {
            if (c == '\b' && text.Length > 0)
            {
                Text = text.Substring(0, text.Length - 1);
            }
            else if (!char.IsControl(c))
            {
                Text = text + c;
            }
        }
    }
}
