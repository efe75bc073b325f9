/*
 * Paints a button as a check box: an outlined square at the left edge, filled when checked, with
 * the text drawn to its right. The background is never painted. A click flips Checked before the
 * base click handling runs. The two fonts are static, so every instance shares them.
 */
using System;
using System.Drawing;
using Fluid.Controls;
using Close.Classes;
using Fluid.Classes;

namespace Close.controls.FFluid
{
    public class CheckBox : FluidButton
    {

        #region Constructors

        public CheckBox() { } 

        #endregion

        #region Fields

        /// <summary>
        /// Static, so one font object serves all CheckBox instances instead of each control
        /// creating its own.
        /// </summary>
        private static Font bigFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
        private static Font smallFont = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Regular);
        #endregion
        #region

        private bool _isChecked;
        public bool Checked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // Invalidate makes the control repaint, so the fill inside the box always matches
                // the new value.
                Invalidate();
            }

        }

        protected override void PaintText(FluidPaintEventArgs e)
        {
            string text = Text;
            // With empty text, nothing is painted at all, not even the box outline or the pressed
            // frame.
            if (text.Length > 0)
            {
                using Brush brush = new SolidBrush(ThemeClass.Settings.NumpadForeColor);
                string bigText = text;
                string smallText = string.Empty;

                Graphics g = e.Graphics;
                Rectangle elementSize = e.ControlBounds;

                // The box is square, with its side set by the control height. For example, a
                // height of 30 gives a 25 px square drawn at (X+2, Y+2).
                int checkBoxSize = elementSize.Height - 5;
                using Pen p = new Pen(ThemeClass.Settings.NumpadForeColor);
                g.DrawRectangle(p, new Rectangle(elementSize.X + 2, elementSize.Y + 2, checkBoxSize, checkBoxSize));
                // The fill is moved 2 px further inside the outline and is 3 px smaller. For a 25
                // px box, that is a 22 px square at (X+4, Y+4), which leaves a gap against the
                // outline.
                if (_isChecked)
                    g.FillRectangle(brush, new Rectangle(elementSize.X + 2 + 2, elementSize.Y + 2 + 2, checkBoxSize - 2 - 1, checkBoxSize - 2 - 1));

                // While the button is held down, a one-pixel frame is drawn around the whole
                // control bounds.
                if (IsDown)
                {
                    using Pen pen = new Pen(ThemeClass.Settings.NumpadForeColor);
                    g.DrawRectangle(pen, elementSize.X, elementSize.Y, elementSize.Width - 1, elementSize.Height - 1);
                }

                // The text rectangle starts just past the box plus a 2 px gap and is narrowed by
                // the same amount, so the text never overlaps the box.
                elementSize.X += checkBoxSize + 2;
                elementSize.Width -= checkBoxSize + 2;
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Center;

                SizeF smallSize = g.MeasureString(bigText, bigFont);

                RectangleF r = RectFFromRect(elementSize);

                g.DrawString(bigText, bigFont, brush, r, stringFormat);
                // A second, smaller string goes to the right of the first one, after its measured
                // width plus a 4 px gap scaled by the device factor.
                if (!string.IsNullOrEmpty(smallText))
                {
                    float newPos = smallSize.Width + (4 * e.ScaleFactor.Width);
                    r.X += newPos;
                    g.DrawString(smallText, smallFont, brush, r, stringFormat);
                }
            }
        }

        /// <summary>
        /// This empty override suppresses the inherited background, leaving only the box, frame and
        /// text.
        /// </summary>
        protected override void PaintButtonBackground(FluidPaintEventArgs e)
        { }


        #endregion
        /// <summary>
        /// Checked flips before base.PerformClick runs, so Click handlers already see the new
        /// state.
        /// </summary>
        public override void PerformClick()
        {
            // check or uncheck
            Checked = !_isChecked;
            base.PerformClick();
        }



    }
}
