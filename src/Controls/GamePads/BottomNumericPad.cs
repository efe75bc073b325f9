using System;
using System.Drawing;
using Close.Classes;
using Close.controls.FFluid;
using Close.Properties;
using Fluid.Controls;

namespace Close.controls.GamePads
{
    /// <summary>
    /// Keypad along the bottom of the board: the digits 1–9 and C as one selectable group in two
    /// rows, the notes switch and the button that changes the input mode.
    /// </summary>
    internal class BottomNumericPad : FluidPanel
    {
        private const string keys = "123456789C";

        private ButtonGroup2 digits;
        private CheckBox notesSwitch;

        public event EventHandler ChangeModeClicked;

        public BottomNumericPad(int x, int y, int w, int h)
            : base(x, y, w, h)
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = ThemeClass.Settings.NumpadBackgroundColor;
            int rowHeight = Height / 2;
            int keyWidth = Width * 6 / 10 / 5;

            digits = new ButtonGroup2();
            digits.Bounds = new Rectangle(0, 0, keyWidth * 5, Height);
            ButtonGroup group = digits;
            for (int i = 0; i < keys.Length; i++)
            {
                FluidButton key = new FluidButton(keys[i].ToString(), i % 5 * keyWidth, i / 5 * rowHeight, keyWidth, rowHeight);
                key.BackColor = ThemeClass.Settings.NumpadBackgroundColor;
                key.ForeColor = ThemeClass.Settings.NumpadForeColor;
                group.Controls.Add(key);
            }
            Controls.Add(digits);

            int sideX = keyWidth * 5 + 2;
            notesSwitch = new CheckBox();
            notesSwitch.Text = Resources.NotesLabel;
            notesSwitch.Bounds = new Rectangle(sideX, 0, Width - sideX, rowHeight);
            Controls.Add(notesSwitch);

            FluidButton mode = new FluidButton(Resources.ModeLabel, sideX, rowHeight, Width - sideX, rowHeight);
            mode.BackColor = ThemeClass.Settings.NumpadBackgroundColor;
            mode.ForeColor = ThemeClass.Settings.NumpadForeColor;
            mode.Click += new EventHandler(mode_Click);
            Controls.Add(mode);
        }

        /// <summary>
        /// The selected key as '1'–'9' or 'C', or ' ' when nothing is selected.
        /// </summary>
        public char SelectedValue
        {
            get { return digits.SelectedButton == null ? ' ' : digits.SelectedButton.Text[0]; }
        }

        public bool AnythingSelected
        {
            get { return digits.SelectedButton != null; }
        }

        public bool IsNoteMode
        {
            get { return notesSwitch.Checked; }
        }

        /// <summary>
        /// Shows the digits for single-number play and hides them when the popup enters digits.
        /// </summary>
        public void SwitchToMode(bool singleNumber)
        {
            digits.Visible = singleNumber;
            Invalidate();
        }

        private void mode_Click(object sender, EventArgs e)
        {
            if (ChangeModeClicked != null)
            {
                ChangeModeClicked(this, e);
            }
        }
    }
}
