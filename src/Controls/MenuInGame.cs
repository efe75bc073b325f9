/*
 * Builds a two-page in-game menu bar. The first page holds exit, configuration and restart
 * buttons. The second page holds undo, redo and check buttons in the same positions. A "..."
 * button swaps between the pages. Button clicks are re-raised as this panel's own events, and
 * restart is raised only after a confirmation dialog. Undo and redo take the action returned by
 * UndoRedoHistory and pass it to subscribers. An elapsed-time label is refreshed by the
 * StopWatch's one-second tick and again on Show. Every button's image and caption are drawn by one
 * shared paint handler.
 */
#region Using directives


using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using Fluid.Classes;
using Close.Classes;
using Close.Properties;
using System.Drawing.Imaging;
using static Close.Classes.RevertingChanges;

#endregion

namespace Close.Controls
{
    internal class MenuInGame : FluidPanel
    {
        #region Declarations
        /// <summary>
        /// These lists record which buttons belong to each page. The page toggle flips Visible on
        /// every member, and the pages overlap on screen, so only one page may be visible at a
        /// time.
        /// </summary>
        private readonly List<FluidControl> FirstPage = new List<FluidControl>();
        private readonly List<FluidControl> SecondPage = new List<FluidControl>();
        private FluidLabel lblTime = null;

        /// <summary>
        /// Kept so Show can read the elapsed time immediately instead of waiting for the next tick.
        /// </summary>
        private StopWatch timerReference;
        private FluidButton btnRedo;
        private FluidButton btnUndo;
        private FluidButton btnCheck;
        #endregion
        #region

        public MenuInGame(int x, int y, int w, int h, StopWatch timer)
            : base(x, y, w, h)
        {
            // From now on, the time label is rewritten once per second by the stopwatch.
            timer.OneSecondTick += timer_Tick;
            timerReference = timer;
            refreshUndoRedoImages();
        }

        protected override void InitControl()
        {
            base.InitControl();
            EnableDoubleBuffer = false;
            //assign the first page objects
            int squareW = Height - 8;

            #region Exit Button

            // Buttons are squares that fit the bar height with a 4 px top margin. For example,
            // Height 48 gives squareW 40 and button slots at x = 10, 52 and 94.
            FluidButton btnExit = new FluidButton(string.Empty, 10, 4, squareW, squareW);
            btnExit.Image = Resources.exit;
            btnExit.Click += btnExit_Click;
            btnExit.Text = Resources.ExitLabel;
            btnExit.PaintButtonText += btn_PaintButtonText;
            btnExit.ForeColor = Color.Wheat;
            btnExit.BackColor = Color.Black;
            #endregion

            #region Configuration Button

            FluidButton btnConfig = new FluidButton(string.Empty,
                                                    10 + squareW + 2, 4, squareW,
                                                    squareW);
            btnConfig.Image = Resources.configuration;
            btnConfig.Click += btnConfiguration_Click;
            btnConfig.Text = Resources.ConfigurationLabel;
            btnConfig.PaintButtonText += btn_PaintButtonText;
            btnConfig.BackColor = Color.Black;
            #endregion

            #region reset button
            FluidButton btnReset = new FluidButton(string.Empty,
                10 + (2 * squareW) + 4, 4, squareW,
                squareW);

            btnReset.Image = Resources.restart;
            btnReset.Text = Resources.RestartLabel;
            btnReset.Click += btnRestart_Click;
            btnReset.PaintButtonText += btn_PaintButtonText;
            btnReset.BackColor = Color.Black;

            #endregion
            Controls.Add(btnConfig);
            FirstPage.Add(btnConfig);
            Controls.Add(btnExit);
            FirstPage.Add(btnExit);
            Controls.Add(btnReset);
            FirstPage.Add(btnReset);

            #region undo button
            btnUndo = new FluidButton(string.Empty,
                10, 4, squareW,
                squareW);

            btnUndo.Image = Resources.undoImage;
            btnUndo.Text = Resources.Undo;
            btnUndo.Click += btnUndo_Click;
            btnUndo.PaintButtonText += btn_PaintButtonText;
            btnUndo.BackColor = Color.Black;
            btnUndo.ForeColor = Color.Wheat;
            btnUndo.EnableCache = false;
            // Second-page buttons start hidden, so the first page is what the menu shows at first.
            btnUndo.Visible = false;
            #endregion

            #region redo button
            btnRedo = new FluidButton(string.Empty,
                10 + squareW + 2, 4, squareW,
                squareW);

            btnRedo.Image = Resources.redoImage;
            btnRedo.Text = Resources.Redo;
            btnRedo.Click += btnRedo_Click;
            btnRedo.PaintButtonText += btn_PaintButtonText;
            btnRedo.BackColor = Color.Black;
            btnRedo.ForeColor = Color.Wheat;
            btnRedo.EnableCache = false;
            btnRedo.Visible = false;
            #endregion

            #region Check button
            btnCheck = new FluidButton(string.Empty,
                10 + 2 * squareW + 4, 4, squareW,
                squareW);

            btnCheck.Image = Resources.check;
            btnCheck.Text = Resources.GameMnuCheck;
            btnCheck.Click += btnCheck_Click;
            btnCheck.PaintButtonText += btn_PaintButtonText;
            btnCheck.BackColor = Color.Black;
            btnCheck.ForeColor = Color.Wheat;
            btnCheck.EnableCache = false;
            btnCheck.Visible = false;

            #endregion

            // The second page reuses the first page's three slots, which is why both pages can
            // never be visible together.
            Controls.Add(btnUndo);
            SecondPage.Add(btnUndo);
            Controls.Add(btnRedo);
            SecondPage.Add(btnRedo);
            Controls.Add(btnCheck);
            SecondPage.Add(btnCheck);
            #region time labels
            // The labels start just past the three button slots. With squareW 40, startX is 136.
            // The time value is 20 px narrower to leave room for the page button.
            var startX = 16 + (squareW * 3);
            FluidLabel lblTimeTxt = new FluidLabel(Resources.TimeElapsed, startX, 2, Width - startX, 20);
            lblTimeTxt.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);

            lblTime = new FluidLabel(":", startX, 27, Width - startX - 20, 20);
            lblTime.Format.Alignment = StringAlignment.Center;

            Controls.Add(lblTimeTxt);
            Controls.Add(lblTime);
            #endregion
            #region Next Button
            // The page-switch button is a 20 px square at the right edge, centred vertically.
            FluidButton btnNextPage = new FluidButton(string.Empty,
                      Width - 20, (Height - 20) / 2, 20, 20);

            btnNextPage.Text = "...";
            btnNextPage.Click += btnNextPage_Click;
            btnNextPage.PaintButtonText += btn_PaintButtonText;
            btnNextPage.BackColor = Color.Black;
            Controls.Add(btnNextPage);
            #endregion

        }
        #endregion

        #region Exit Button

        public event EventHandler ExitClick;
        private void btnExit_Click(object sender, EventArgs e)
        {
            // The original button is passed on as sender, so subscribers receive the clicked
            // FluidButton.
            if (ExitClick != null)
                ExitClick(sender, e);
        }
        #endregion

        #region Configuration Button

        public event EventHandler ConfigurationClick;
        private void btnConfiguration_Click(object sender, EventArgs e)
        {
            if (ConfigurationClick != null)
                ConfigurationClick(sender, e);
        }
        #endregion

        #region Restart Button

        public event EventHandler RestartClick;
        private void btnRestart_Click(object sender, EventArgs e)
        {
            // Restart is not raised immediately; a modal dialog asks for confirmation first, and
            // the event comes from the dialog's result handler.
            MessageDialog msgReallyRestart = new MessageDialog();
            msgReallyRestart.Message = Resources.RestartGame;
            msgReallyRestart.OkText = Resources.RestartGameYes;
            msgReallyRestart.CancelText = Resources.RestartGameNo;
            msgReallyRestart.Result += msgReallyRestart_Result;
            msgReallyRestart.ShowModal(ShowTransition.FromBottom);
        }

        private void msgReallyRestart_Result(object sender, DialogEventArgs e)
        {
            // Any result other than OK cancels the restart. On OK, subscribers receive the
            // dialog's sender and DialogEventArgs rather than the button's.
            if (e.Result != DialogResult.OK) return;
            if (RestartClick != null) RestartClick(sender, e);
        }
        #endregion

        #region controls nextpage button

        /// <summary>
        /// controls next page button
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">control event</param>
        private void btnNextPage_Click(object sender, EventArgs e)
        {
            // The visibility of the first page's first button decides the current page. Every
            // first-page control then takes the opposite state and every second-page control takes
            // that value, so each click swaps the pages.
            bool showFirst = FirstPage[0].Visible;
            foreach (FluidControl ctr in FirstPage)
            {
                ctr.Visible = !showFirst;
            }
            foreach (FluidControl ctr in SecondPage)
            {
                ctr.Visible = showFirst;
            }
        }
        #endregion

        #region undo button
        /// <summary>
        /// Undoes the last action and fires the undo event
        /// </summary>
        private void btnUndo_Click(Object sender, EventArgs e)
        {
            // The action returned by UndoRedoHistory.Undo goes to UndoEvent subscribers. The
            // button images are not refreshed here; refreshUndoRedoImages is public and also runs
            // on Show.
            UndoFired(UndoRedoHistory.Undo());
        }
        #endregion

        #region redo button
        /// <summary>
        /// Redoes the last undone action and fires the redo event
        /// </summary>
        private void btnRedo_Click(Object sender, EventArgs e)
        {
            // Same as undo, but the action from UndoRedoHistory.Redo goes to RedoEvent.
            RedoFired(UndoRedoHistory.Redo());
        }
        #endregion
        #region check game button
        private void btnCheck_Click(Object sender, EventArgs e)
        {
            CheckFired();
        }
        #endregion

            /// <summary>
            /// Each button's image and Enabled state follow CanUndo and CanRedo, so an empty
            /// history shows the disabled images and ignores clicks. This needs btnUndo and btnRedo
            /// to exist already.
            /// </summary>
            public void refreshUndoRedoImages()
            {
                btnUndo.Image = UndoRedoHistory.CanUndo ? Resources.undoImage : Resources.undo_disabled;
                btnUndo.Enabled = UndoRedoHistory.CanUndo;
                btnRedo.Image = UndoRedoHistory.CanRedo ? Resources.redoImage : Resources.redo_disabled;
                btnRedo.Enabled = UndoRedoHistory.CanRedo;
            }

            #region undo
            /// <summary>
            /// Both undo and redo events use this signature, carrying the board action that was
            /// undone or redone.
            /// </summary>
            public delegate void UndoRedoDelegate(SudokuBoardAction e);
            public event UndoRedoDelegate UndoEvent;
            private void UndoFired(SudokuBoardAction e)
            {
                if (UndoEvent != null)
                    UndoEvent(e);
            }
            #endregion undo

            #region redo
            public event UndoRedoDelegate RedoEvent;
            private void RedoFired(SudokuBoardAction e)
            {
                if (RedoEvent != null)
                    RedoEvent(e);
            }
            #endregion redo

            #region check button
            public event EventHandler CheckGame;
            private void CheckFired()
            {
                // CheckGame is raised with a null sender and null args, so handlers must not rely
                // on either.
                if (CheckGame != null)
                    CheckGame(null, null);
            }
            #endregion

            /// <summary>
            /// Before the panel appears, the undo/redo buttons are brought up to date and the clock
            /// label is filled from the stopwatch, so the menu opens with current values.
            /// </summary>
            public override void Show()
            {
                refreshUndoRedoImages();
                timer_Tick(timerReference.ElapsedTime);
                base.Show();
            }
            /// <summary>
            /// Seconds become h:mm:ss once an hour has passed and m:ss otherwise, with minutes
            /// unpadded. For example, 75 gives "1:15" and 3725 gives "1:02:05".
            /// </summary>
            private void timer_Tick(double e)
            {
                TimeSpan elapsed = TimeSpan.FromSeconds(e);

                if (elapsed.TotalHours >= 1)
                    lblTime.Text = string.Format("{0}:{1}:{2}", (int)elapsed.TotalHours, elapsed.Minutes.ToString("00"), elapsed.Seconds.ToString("00"));
                else
                    lblTime.Text = string.Format("{1}:{2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds.ToString("00"));

            }
            /// <summary>
            /// Shared painter for all menu buttons. If a button has an image, the image is scaled,
            /// capped at the control bounds and drawn into a rectangle inset by 2 px. The caption
            /// is then drawn into that same rectangle. A button without an image has its caption
            /// laid out over the full bounds.
            /// </summary>
            private void btn_PaintButtonText(Object sender, FluidPaintEventArgs e)
            {
                FluidButton btn = (FluidButton)sender;

                using Font f = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);
                using StringFormat format = new StringFormat(StringFormatFlags.NoWrap);

                String text = btn.Text;
                Graphics g = e.Graphics;
                Rectangle newTextSize = e.ControlBounds;
                if (btn.Image != null)
                {
                    int requestedWidth = ScaleX(btn.Image.Width);
                    int requestedheight = ScaleY(btn.Image.Height);

                    // The scaled image size is capped at the bounds and then shrunk by 5. For
                    // example, a 40 px button with a larger scaled image draws the image into 35
                    // px at offset 2, or 3 when pressed.
                    int width = Math.Min(requestedWidth, newTextSize.Width);
                    int height = Math.Min(requestedheight, newTextSize.Height);
                    newTextSize.Width = width - 5;
                    newTextSize.Height = height - 5;
                    newTextSize.X += 2;
                    newTextSize.Y += 2;
                    if (btn.IsDown)
                    {
                        newTextSize.X += 1;
                        newTextSize.Y += 1;
                    }

                    using ImageAttributes imageAttributes = new ImageAttributes();
                    // Fuchsia pixels in the image are keyed out, so they draw as transparent.
                    imageAttributes.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                    g.DrawImage(btn.Image, newTextSize, 0, 0, btn.Image.Width, btn.Image.Height, GraphicsUnit.Pixel, imageAttributes);
                }

                if (text.Length > 0)
                {
                    using Brush brush = new SolidBrush(ThemeClass.Settings.NumpadForeColor);

                    RectangleF r = RectFFromRect(newTextSize);

                    // With no wrapping, the caption sits bottom-centred in the image rectangle,
                    // over the image's lower edge.
                    format.LineAlignment = StringAlignment.Far;
                    format.Alignment = StringAlignment.Center;
                    g.DrawString(btn.Text, f, brush, r, format);

                }
            }
    }
}
