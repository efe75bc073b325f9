/*
 * Builds a 3×4 grid of keypad buttons inside a margin and routes each click: a digit or C writes
 * the linked board cell through its FaceValue and sets wasChanged, and every click, the close
 * button included, is then passed on through ButtonClick. Open the popup with Show(GridButton),
 * because clicks use ButtonInGrid and the flag is reset there.
 */
using System;
using System.Drawing;
using Close.Classes;
using Close.controls.FFluid;
using Close.Properties;
using Fluid.Controls;

namespace Close.controls.GamePads
{
    /// <summary>
    /// Digit chooser shown over the board for one cell: 1–9, C (clear) and a close button. A digit
    /// or C changes the cell through FaceValue, so the change enters the undo history.
    /// </summary>
    internal class Popup : FluidPanel
    {
        public delegate void PopupButtonDelegate(Popup sender, FluidButton btn);

        private const int margin = 8;

        public event PopupButtonDelegate ButtonClick;

        public GridButton ButtonInGrid { get; private set; }

        public bool wasChanged;

        public Popup(int x, int y, int w, int h)
            : base(x, y, w, h)
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.DimGray;
            // Each cell keeps a margin on its right and bottom; a 100-pixel-wide popup gives cells
            // of (100 - 8) / 3 = 30 pixels and buttons 22 wide at x 8, 38 and 68.
            int cellWidth = (Width - margin) / 3;
            int cellHeight = (Height - margin) / 4;
            for (int i = 0; i < 9; i++)
            {
                AddButton((i + 1).ToString(), margin + i % 3 * cellWidth, margin + i / 3 * cellHeight, cellWidth - margin, cellHeight - margin);
            }
            int halfWidth = (Width - margin) / 2;
            // The bottom row is split in halves between C and close, not in thirds.
            AddButton("C", margin, margin + 3 * cellHeight, halfWidth - margin, cellHeight - margin);
            AddButton(Resources.PopupClose, margin + halfWidth, margin + 3 * cellHeight, halfWidth - margin, cellHeight - margin);
        }

        private void AddButton(string text, int x, int y, int w, int h)
        {
            FluidButton button = new FluidButton(text, x, y, w, h);
            button.BackColor = ThemeClass.Settings.NumpadBackgroundColor;
            button.ForeColor = ThemeClass.Settings.NumpadForeColor;
            button.Click += new EventHandler(button_Click);
            Controls.Add(button);
        }

        /// <summary>
        /// Opens the popup over the board for the given cell.
        /// </summary>
        public void Show(GridButton button)
        {
            ButtonInGrid = button;
            // Cleared on each opening, so wasChanged reports only edits made since this Show.
            wasChanged = false;
            Show();
        }

        private void button_Click(object sender, EventArgs e)
        {
            FluidButton button = (FluidButton)sender;
            // C is tested before the digit check; the close button's text matches neither, so it
            // changes no cell.
            if (button.Text == "C")
            {
                ButtonInGrid.FaceValue = ' ';
                wasChanged = true;
            }
            else if (button.Text.Length == 1 && char.IsDigit(button.Text[0]))
            {
                ButtonInGrid.FaceValue = button.Text[0];
                wasChanged = true;
            }
            if (ButtonClick != null)
            {
                ButtonClick(this, button);
            }
        }
    }
}
