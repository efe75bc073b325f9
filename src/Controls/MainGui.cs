/*
 * Runs one sudoku board: a 9×9 grid of GridButton cells with gaps between the 3×3 boxes, a bottom
 * numeric pad, a menu toggle button, a value-picking popup and an in-game menu built on first use.
 * The constructor fills cells from imprinted classic values or a saved game and, for killer games,
 * loads the cages and tints them. A cell click goes through the polickoClicked field to
 * WriteToPolicko, which writes a value or note from the pad or opens the popup, and then the whole
 * board is saved. Most lookups find a cell by its control name, "policko" followed by its row and
 * column digits, so every name-parsing step relies on that nine-character form. _isSolved is
 * shared by the solve check, saving and clicks: once it is set, clicks stop editing and saves
 * record the game as completed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Close.Classes;
using Close.Data;
using Close.controls;
using Close.controls.FFluid;
using Close.controls.GamePads;
using Fluid.Controls;

namespace Close.Controls
{
    public class MainGui : FluidPanel
    {
        private const bool _secondSelectIsDelete = true;

        /// <summary>
        /// Source of the selected digit or 'C' and of the note/value mode; WriteToPolicko and the
        /// press highlighting both read it.
        /// </summary>
        private BottomNumericPad keyPad;
        /// <summary>
        /// Game clock, started in the constructor from zero or from the saved played time and
        /// stopped when the board is solved; SaveGame writes its elapsed time.
        /// </summary>
        private StopWatch _oneSecondTimer;
        private ushort _currentGameId;
        /// <summary>
        /// Current input mode. InitControl takes it from the settings' DisplayMode, and the pad's
        /// mode button toggles it for this board only, without writing it back to settings.
        /// </summary>
        private ThemeClass.DisplayModes _gameMode;
        private Popup popup;
        /// <summary>
        /// Killer cages, null for other game types; that null check is what skips cage sums and
        /// cage tinting.
        /// </summary>
        private KillerData[] _areasData;
        /// <summary>
        /// In-game menu, created on the first menu press and reused after that.
        /// </summary>
        private MenuInGame mig;
        /// <summary>
        /// Last cell that ChangeBackground marked. It is only ever set to a non-imprinted cell, so
        /// it is reset to the plain BoardBackground.
        /// </summary>
        private GridButton previousButton;
        /// <summary>
        /// Public delegate field rather than an event. InitControl adds WriteToPolicko, and
        /// btn_PolickoButtonClicked invokes it only while the board is unsolved.
        /// </summary>
        public EventHandler polickoClicked;
        /// <summary>
        /// Cached solved flag: issolved returns it at once when set, SaveGame stores Completed from
        /// it, and only RestartTheGame clears it.
        /// </summary>
        private bool _isSolved;
        /// <summary>
        /// Theme settings captured when the field initializes, before the constructor body reads
        /// sizes and colours from it.
        /// </summary>
        private ThemeClass themeClass = ThemeClass.Settings;
        /// <summary>
        /// Indexed [column, row], the reverse of the [row, column] values arrays used by the
        /// checks; RefreshAreasColors depends on this order.
        /// </summary>
        private GridButton[,] _gridButtons = new GridButton[9, 9];
        /// <summary>
        /// Pen for the conflict marks ManualCheck draws.
        /// </summary>
        private Pen redPen1 = new Pen(Color.Red, 1f);

        public event EventHandler ExitClick;

        /// <summary>
        /// Builds all 81 cells row by row, then the optional killer cages, then the clock, and
        /// finally clears the undo/redo history kept for this game id.
        /// </summary>
        public MainGui(ushort gameId, GameData.GameTypePossibilities gameType)
        {
            int gridHeight = themeClass.GridHeight;
            int gridWidth = themeClass.GridWidth;
            _currentGameId = gameId;
            int rowGap = themeClass.RowBetweenGap;
            int colGap = themeClass.ColBetweenGap;
            // Both offsets accumulate the extra gaps between 3×3 boxes.
            int topOffset = 0;
            int leftOffset = 0;
            GameData.SavedGameRow savedGame = GameDatabase.GamesData.LoadValues(gameId);

            for (int row = 0; row < 9; row++)
            {
                // leftOffset restarts on every row, while topOffset keeps growing across rows.
                leftOffset = 0;
                for (int col = 0; col < 9; col++)
                {
                    GridButton button = new GridButton();
                    bool isImprinted = false;

                    if (gameType == GameData.GameTypePossibilities.classic)
                    {
                        byte imprintedValue = GameDatabase.GamesData.GetImprintedValue(gameId, row, col);
                        // The byte is compared with the character code of '0', so a stored '0'
                        // means the cell is not imprinted.
                        if (imprintedValue != '0')
                        {
                            button.ImprintedValue = (char)imprintedValue;
                            button.BackColor = themeClass.BoardBackgroundImprinted;
                            isImprinted = true;
                        }
                    }

                    // Imprinted cells skip the saved values, so a saved game never replaces a
                    // given digit.
                    if (!isImprinted)
                    {
                        if (savedGame != null)
                        {
                            button.SetFaceValueWithoutHistory(savedGame.getValue(row, col));
                            // Saved games store an empty cell as '0', as SaveGame writes it, and
                            // the board shows it as a space.
                            if (button.FaceValue == '0')
                            {
                                button.SetFaceValueWithoutHistory(' ');
                            }
                            short notes = savedGame.GetNotes(row, col);
                            // Zero means no notes, so the button's own default is left alone.
                            if (notes != 0)
                            {
                                button.AllNotesInInt = notes;
                            }
                        }
                        else
                        {
                            button.SetFaceValueWithoutHistory(' ');
                        }
                        button.BackColor = themeClass.BoardBackground;
                    }

                    button.EnableCache = false;
                    button.Name = "policko" + row.ToString() + col.ToString();
                    // Each cell is a ninth of the grid by integer division; with gridWidth 270 and
                    // colGap 4, column 3 starts at 90 + 4 = 94 and column 6 at 180 + 8 = 188.
                    button.Width = gridWidth / 9;
                    button.Height = gridHeight / 9;
                    button.Top = gridHeight / 9 * row + topOffset;
                    button.Left = gridWidth / 9 * col + leftOffset;
                    button.KillerSudokuGameType = gameType == GameData.GameTypePossibilities.killer;
                    // Bounds is rebuilt from the position and size just assigned.
                    button.Bounds = new Rectangle(button.Left, button.Top, button.Width, button.Height);

                    // The gap is added after column 2 and again after column 5, so it shifts
                    // columns 3–8 once and columns 6–8 twice.
                    if (col == 2 || col == 5)
                    {
                        leftOffset += colGap;
                    }
                    // Row gaps are added on the last cell of rows 2 and 5, so they apply from the
                    // next row on.
                    if ((col == 8 && row == 2) || (col == 8 && row == 5))
                    {
                        topOffset += rowGap;
                    }

                    // Mouse down highlights the cell's row, column and box, mouse up restores
                    // them, and click performs the edit.
                    button.MouseDown += new EventHandler(btn_PolickoButtonEntered);
                    button.MouseUp += new EventHandler(btn_PolickoButtonLeaved);
                    button.Click += new EventHandler(btn_PolickoButtonClicked);
                    _gridButtons[col, row] = button;
                    Controls.Add(button);
                }
            }

            // The cage overlay is added after the 81 cells, and the cages are tinted right away.
            if (gameType == GameData.GameTypePossibilities.killer)
            {
                _areasData = KillerDatabase.LoadKillerData(gameId);
                KillerArea killerArea = new KillerArea(_areasData);
                Controls.Add(killerArea);
                RefreshAreasColors();
            }

            // A new game starts its clock from zero.
            if (savedGame == null)
            {
                _oneSecondTimer = new StopWatch(0d, true);
            }
            else
            {
                // A saved Completed state is treated as solved. In that case the second argument
                // is false and the solved flag is set, so no further edits are accepted.
                _oneSecondTimer = new StopWatch(savedGame.playedtime, savedGame.state != (byte)GameStates.Completed);
                _isSolved = savedGame.state == (byte)GameStates.Completed;
            }

            RevertingChanges.UndoRedoHistory.Clear((uint)gameId);
        }

        /// <summary>
        /// Creates the bottom controls: the pad spanning the width left of the menu button, the
        /// menu toggle button at the bottom right, and the popup, which starts hidden.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();
            // Clicks reach WriteToPolicko only through this field.
            polickoClicked += new EventHandler(WriteToPolicko);

            keyPad = new BottomNumericPad(0, themeClass.DisplayHeight - themeClass.ButtonsPanelHeight, themeClass.DisplayWidth - 1 - ThemeClass.Settings.PopMenuSmallWidth, themeClass.ButtonsPanelHeight);
            keyPad.EnableDoubleBuffer = false;
            // Bounds is assigned after construction, starting at x 1 and as wide as the display
            // minus the menu button's width.
            keyPad.Bounds = new Rectangle(1, themeClass.DisplayHeight - themeClass.ButtonsPanelHeight, themeClass.DisplayWidth - ThemeClass.Settings.PopMenuSmallWidth, themeClass.ButtonsPanelHeight);
            keyPad.ChangeModeClicked += new EventHandler(numsPad_ChangeModeClicked);
            Controls.Add(keyPad);

            _gameMode = ThemeClass.Settings.DisplayMode;
            // True selects the pad's single-number behaviour for SingleNumber and Mixed; Popup
            // mode passes false.
            keyPad.SwitchToMode(_gameMode == ThemeClass.DisplayModes.SingleNumber || _gameMode == ThemeClass.DisplayModes.Mixed);

            FlatButton menuButton = new FlatButton("<");
            menuButton.Bounds = new Rectangle(themeClass.DisplayWidth - ThemeClass.Settings.PopMenuSmallWidth, themeClass.DisplayHeight - themeClass.ButtonsPanelHeight, ThemeClass.Settings.PopMenuSmallWidth, themeClass.PopMenuHeight);
            menuButton.BackColor = ThemeClass.Settings.NumpadBackgroundColor;
            menuButton.ForeColor = ThemeClass.Settings.NumpadForeColor;
            menuButton.Click += new EventHandler(btnShowMenu_Click);
            Controls.Add(menuButton);

            // The popup covers the middle 80% of the display; on 240×320 it sits at (24, 32) with
            // size 192×256.
            popup = new Popup((int)(0.1 * themeClass.DisplayWidth), (int)(0.1 * themeClass.DisplayHeight), (int)(0.8 * themeClass.DisplayWidth), (int)(0.8 * themeClass.DisplayHeight));
            popup.ButtonClick += new Popup.PopupButtonDelegate(popup_ButtonClick);
            Controls.Add(popup);
            popup.Visible = false;
        }

        /// <summary>
        /// Runs after a popup button press. Only a changed value marks the cell, checks for a
        /// solution and saves, and the popup is hidden in every case.
        /// </summary>
        private void popup_ButtonClick(Popup sender, FluidButton btn)
        {
            if (sender.wasChanged)
            {
                ChangeBackground(sender.ButtonInGrid);
                // The solve check runs before SaveGame, so a winning entry is saved with the
                // Completed state.
                if (issolved())
                {
                    ShowSolvedDialog();
                    _oneSecondTimer.Stop();
                }
                SaveGame();
            }
            sender.Hide();
        }

        private void ShowSolvedDialog()
        {
            // MessageBox.Show is modal, so the caller continues only after the dialog is closed.
            System.Windows.Forms.MessageBox.Show(Properties.Resources.Congratulation);
        }

        /// <summary>
        /// Toggles between Popup and SingleNumber. From Mixed the next press goes to Popup, and
        /// this button never returns to Mixed.
        /// </summary>
        private void numsPad_ChangeModeClicked(object sender, EventArgs e)
        {
            if (_gameMode == ThemeClass.DisplayModes.Popup)
            {
                _gameMode = ThemeClass.DisplayModes.SingleNumber;
            }
            else
            {
                _gameMode = ThemeClass.DisplayModes.Popup;
            }
            keyPad.SwitchToMode(_gameMode == ThemeClass.DisplayModes.SingleNumber || _gameMode == ThemeClass.DisplayModes.Mixed);
        }

        private void btnShowMenu_Click(object sender, EventArgs e)
        {
            FlatButton menuButton = (FlatButton)sender;
            // The menu and its handlers, including the shared history's StepChanged subscription,
            // are set up once; mig_ExitClick removes that subscription.
            if (mig == null)
            {
                mig = new MenuInGame(0, themeClass.DisplayHeight - themeClass.ButtonsPanelHeight, themeClass.DisplayWidth - 1 - ThemeClass.Settings.PopMenuSmallWidth, themeClass.ButtonsPanelHeight, _oneSecondTimer);
                mig.EnableDoubleBuffer = false;
                mig.BackColor = Color.Gray;
                mig.ExitClick += new EventHandler(mig_ExitClick);
                mig.RestartClick += new EventHandler(mig_RestartClick);
                mig.ConfigurationClick += new EventHandler(mig_ConfigurationClick);
                mig.UndoEvent += new MenuInGame.UndoRedoDelegate(mig_Undo);
                mig.RedoEvent += new MenuInGame.UndoRedoDelegate(mig_Redo);
                mig.CheckGame += new EventHandler(mig_CheckGame);
                RevertingChanges.UndoRedoHistory.StepChanged += new RevertingChanges.UndoChangeRedoDelagate(UndoRedoHistory_StepChanged);
                mig.Visible = false;
            }

            // Visibility flips on each press; the button shows '>' while the menu is open and '<'
            // while it is closed.
            mig.Visible = !mig.Visible;
            if (mig.Visible)
            {
                mig.Show();
                mig.Invalidate();
                menuButton.Text = ">";
                return;
            }
            mig.Hide();
            menuButton.Text = "<";
        }

        private void mig_CheckGame(object sender, EventArgs e)
        {
            ManualCheck();
        }

        private void UndoRedoHistory_StepChanged()
        {
            mig.refreshUndoRedoImages();
        }

        private void mig_RestartClick(object sender, EventArgs e)
        {
            RestartTheGame();
            // The clock is reset only after the board has been cleared.
            _oneSecondTimer.Reset();
        }

        private void mig_ConfigurationClick(object sender, EventArgs e)
        {
            SettingsDialog.Show();
        }

        private void mig_Undo(RevertingChanges.SudokuBoardAction e)
        {
            mig_UndoRedo(e, true);
        }

        private void mig_Redo(RevertingChanges.SudokuBoardAction e)
        {
            mig_UndoRedo(e, false);
        }

        /// <summary>
        /// Finds the cell whose name contains "policko" plus rowColumn as two digits. A rowColumn
        /// of 5 gives "policko05" (row 0, column 5), and 47 gives "policko47". The cell's current
        /// value and notes go along with the step, and the loop stops at the first match.
        /// </summary>
        private void mig_UndoRedo(RevertingChanges.SudokuBoardAction e, bool undo)
        {
            foreach (FluidControl control in this.GetControls())
            {
                if (!string.IsNullOrEmpty(control.Name) && control.Name.IndexOf("policko" + e.rowColumn.ToString().PadLeft(2, '0')) > -1)
                {
                    GridButton button = (GridButton)control;
                    button.SetValueFromUndoRedo(e.rowColumn, e.stepValue, button.FaceValue, button.AllNotesInInt, undo);
                    button.Invalidate();
                    break;
                }
            }
        }

        private void mig_ExitClick(object sender, EventArgs e)
        {
            // The game is saved before the exit handlers run. The shared history outlives this
            // board, so its menu stops listening to it here.
            SaveGame();
            RevertingChanges.UndoRedoHistory.StepChanged -= UndoRedoHistory_StepChanged;
            if (ExitClick != null)
            {
                ExitClick(this, e);
            }
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
        }

        /// <summary>
        /// Applies the pad's selection to the clicked cell, or hands the cell to the popup.
        /// </summary>
        private void WriteToPolicko(object sender, EventArgs e)
        {
            GridButton button = (GridButton)sender;
            // Pad input is used in SingleNumber mode always, and in Mixed mode only while a pad
            // key is selected; otherwise the popup opens for the cell.
            if (_gameMode == ThemeClass.DisplayModes.SingleNumber || (_gameMode == ThemeClass.DisplayModes.Mixed && keyPad.AnythingSelected))
            {
                if (keyPad.IsNoteMode)
                {
                    // In note mode, 'C' clears all notes with SetNote(0), and a digit key such as
                    // '4' calls SetNote(4), from '4' - '0'.
                    if (keyPad.SelectedValue == 'C')
                    {
                        button.SetNote(0);
                        ChangeBackground(button);
                        return;
                    }
                    if (keyPad.SelectedValue != ' ')
                    {
                        button.SetNote(keyPad.SelectedValue - '0');
                        ChangeBackground(button);
                        return;
                    }
                }
                else
                {
                    // Choosing 'C', or the digit the cell already shows, empties the cell, so a
                    // second press of the same key removes it.
                    if (keyPad.SelectedValue == 'C' || keyPad.SelectedValue == button.FaceValue)
                    {
                        button.FaceValue = ' ';
                        ChangeBackground(button);
                    }
                    else if (keyPad.SelectedValue != ' ')
                    {
                        button.FaceValue = keyPad.SelectedValue;
                        ChangeBackground(button);
                    }
                    // The solve check runs only in value mode, after a value change.
                    if (issolved())
                    {
                        ShowSolvedDialog();
                        _oneSecondTimer.Stop();
                    }
                }
            }
            else
            {
                popup.Show(button);
                popup.Visible = true;
            }
        }

        /// <summary>
        /// Marks the last edited cell with BoardBackgroundLast and returns the previously marked
        /// one to the plain background; imprinted cells are never marked.
        /// </summary>
        private void ChangeBackground(GridButton btn)
        {
            if (!btn.Imprinted)
            {
                if (previousButton != null)
                {
                    previousButton.BackColor = themeClass.BoardBackground;
                }
                btn.BackColor = ThemeClass.Settings.BoardBackgroundLast;
                previousButton = btn;
            }
        }

        /// <summary>
        /// On mouse down, gives the pressed cell's row and column the selected background, and
        /// flags every cell in that row, column or 3×3 box whose value equals the pad's selection.
        /// Pressing "policko47" gives rowText "4", colText "7", the pattern "policko[0-9]{1}7",
        /// boxRow 1 and boxColumn 2, so the box covers rows 3–5 and columns 6–8.
        /// </summary>
        private void btn_PolickoButtonEntered(object sender, EventArgs e)
        {
            FluidButton pressed = (FluidButton)sender;
            string rowText = pressed.Name.Substring(pressed.Name.Length - 2, 1);
            string colText = pressed.Name.Substring(pressed.Name.Length - 1, 1);
            Regex columnRegex = new Regex("policko[0-9]{1}" + colText);
            int boxColumn = int.Parse(colText) / 3;
            int boxRow = int.Parse(rowText) / 3;

            foreach (FluidControl control in this.GetControls())
            {
                if (string.IsNullOrEmpty(control.Name))
                {
                    continue;
                }

                // Row cells are matched by the name prefix "policko" plus the row digit; both row
                // and column cells get the selected background, while box cells only get the
                // conflict flag.
                if (control.Name.IndexOf("policko" + rowText) >= 0)
                {
                    GridButton rowButton = (GridButton)control;
                    if (rowButton.FaceValue == keyPad.SelectedValue)
                    {
                        rowButton.ConflictNumber = true;
                        rowButton.Invalidate();
                    }
                    rowButton.BackColor = themeClass.BoardBackgroundSelected;
                }

                if (columnRegex.IsMatch(control.Name))
                {
                    GridButton columnButton = (GridButton)control;
                    if (columnButton.FaceValue == keyPad.SelectedValue)
                    {
                        columnButton.ConflictNumber = true;
                        columnButton.Invalidate();
                    }
                    columnButton.BackColor = themeClass.BoardBackgroundSelected;
                }

                // Any named control containing "policko" is parsed and cast to GridButton, so only
                // grid cells may carry that text in their name.
                if (control.Name.IndexOf("policko") >= 0)
                {
                    int row = int.Parse(control.Name.Substring(control.Name.Length - 2, 1));
                    int col = int.Parse(control.Name.Substring(control.Name.Length - 1, 1));
                    if (boxColumn * 3 <= col && col < boxColumn * 3 + 3 && boxRow * 3 <= row && row < boxRow * 3 + 3)
                    {
                        GridButton boxButton = (GridButton)control;
                        if (boxButton.FaceValue == keyPad.SelectedValue)
                        {
                            boxButton.ConflictNumber = true;
                            boxButton.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On mouse up, reverses the highlighting: row and column cells get their imprinted or
        /// plain background back, and all flags in the row, column and box are cleared.
        /// </summary>
        private void btn_PolickoButtonLeaved(object sender, EventArgs e)
        {
            FluidButton pressed = (FluidButton)sender;
            string rowText = pressed.Name.Substring(pressed.Name.Length - 2, 1);
            string colText = pressed.Name.Substring(pressed.Name.Length - 1, 1);
            Regex columnRegex = new Regex("policko[0-9]{1}" + colText);
            int boxColumn = int.Parse(colText) / 3;
            int boxRow = int.Parse(rowText) / 3;

            foreach (FluidControl control in this.GetControls())
            {
                if (string.IsNullOrEmpty(control.Name))
                {
                    continue;
                }

                if (control.Name.IndexOf("policko" + rowText) >= 0)
                {
                    GridButton rowButton = (GridButton)control;
                    rowButton.BackColor = rowButton.Imprinted ? themeClass.BoardBackgroundImprinted : themeClass.BoardBackground;
                    rowButton.ConflictNumber = false;
                }

                if (columnRegex.IsMatch(control.Name))
                {
                    GridButton columnButton = (GridButton)control;
                    columnButton.BackColor = columnButton.Imprinted ? themeClass.BoardBackgroundImprinted : themeClass.BoardBackground;
                    columnButton.ConflictNumber = false;
                }

                if (control.Name.IndexOf("policko") >= 0)
                {
                    int row = int.Parse(control.Name.Substring(control.Name.Length - 2, 1));
                    int col = int.Parse(control.Name.Substring(control.Name.Length - 1, 1));
                    if (boxColumn * 3 <= col && col < boxColumn * 3 + 3 && boxRow * 3 <= row && row < boxRow * 3 + 3)
                    {
                        GridButton boxButton = (GridButton)control;
                        boxButton.ConflictNumber = false;
                        boxButton.Invalidate();
                    }
                }
            }
            // Restoring plain colours wipes cage tints in the touched row and column, so the tints
            // are painted again; with HightLightAreas off, those cells stay plain.
            RefreshAreasColors();
        }

        /// <summary>
        /// A solved board ignores clicks. Otherwise the handler runs and the board is saved, even
        /// when the click only opened the popup.
        /// </summary>
        private void btn_PolickoButtonClicked(object sender, EventArgs e)
        {
            if (!issolved())
            {
                if (polickoClicked != null)
                {
                    polickoClicked(sender, e);
                }
                SaveGame();
            }
        }

        /// <summary>
        /// Returns true only for a full board with digits 1–9, no repeats in any row, column or
        /// box, and, for killer games, every cage sum exact. A true result is cached in _isSolved.
        /// </summary>
        private bool issolved()
        {
            if (_isSolved)
            {
                return true;
            }

            char[,] values = new char[9, 9];
            foreach (FluidControl control in this.GetControls())
            {
                if (!string.IsNullOrEmpty(control.Name) && control.Name.IndexOf("policko") >= 0)
                {
                    GridButton button = (GridButton)control;
                    // A blank or non-digit cell ends the check at once, before any repeat is
                    // looked for.
                    if (button.FaceValue > '9' || button.FaceValue < '1')
                    {
                        return false;
                    }
                    // Name position 7 is the row digit and position 8 the column digit, so values
                    // is [row, column].
                    values[int.Parse(control.Name.Substring(7, 1)), int.Parse(control.Name.Substring(8, 1))] = button.FaceValue;
                }
            }

            List<char>[,] boxes = new List<char>[3, 3];
            for (int boxRow = 0; boxRow < 3; boxRow++)
            {
                for (int boxCol = 0; boxCol < 3; boxCol++)
                {
                    boxes[boxRow, boxCol] = new List<char>(10);
                }
            }

            // In pass i, values[i, j] walks row i and values[j, i] walks column i, and each row
            // cell also goes into box list boxes[i / 3, j / 3]; for example, i 4 and j 7 go into
            // box [1, 2].
            for (int i = 0; i < 9; i++)
            {
                List<char> rowValues = new List<char>(10);
                List<char> columnValues = new List<char>(10);
                for (int j = 0; j < 9; j++)
                {
                    if (rowValues.Contains(values[i, j]))
                    {
                        return false;
                    }
                    rowValues.Add(values[i, j]);
                    if (columnValues.Contains(values[j, i]))
                    {
                        return false;
                    }
                    columnValues.Add(values[j, i]);
                    if (boxes[i / 3, j / 3].Contains(values[i, j]))
                    {
                        return false;
                    }
                    boxes[i / 3, j / 3].Add(values[i, j]);
                }
            }

            if (_areasData != null && !AreKillerSumsValid(_areasData, values))
            {
                return false;
            }

            // Caching means later calls skip the scan until RestartTheGame clears the flag.
            _isSolved = true;
            return true;
        }

        /// <summary>
        /// Marks mistakes on a partly filled board: blanks are skipped, repeated digits in a row,
        /// column or box get a red diagonal across the cell, and killer cages whose entered digits
        /// already exceed the target get a small red square near the cage's top corner.
        /// </summary>
        public void ManualCheck()
        {
            char[,] values = new char[9, 9];
            // Conflict keys are "rc" strings, such as "34" for row 3, column 4; a key may appear
            // more than once.
            List<string> conflicts = new List<string>();
            foreach (FluidControl control in this.GetControls())
            {
                if (!string.IsNullOrEmpty(control.Name) && control.Name.IndexOf("policko") >= 0)
                {
                    GridButton button = (GridButton)control;
                    values[int.Parse(control.Name.Substring(7, 1)), int.Parse(control.Name.Substring(8, 1))] = button.FaceValue;
                }
            }

            Dictionary<string, char>[,] boxes = new Dictionary<string, char>[3, 3];
            for (int boxRow = 0; boxRow < 3; boxRow++)
            {
                for (int boxCol = 0; boxCol < 3; boxCol++)
                {
                    boxes[boxRow, boxCol] = new Dictionary<string, char>(10);
                }
            }

            for (int i = 0; i < 9; i++)
            {
                List<char> rowValues = new List<char>(10);
                List<char> columnValues = new List<char>(10);
                Dictionary<string, char> rowCells = new Dictionary<string, char>();
                Dictionary<string, char> columnCells = new Dictionary<string, char>();
                for (int j = 0; j < 9; j++)
                {
                    if (values[i, j] > '0' && values[i, j] <= '9')
                    {
                        // On a repeat, the new cell and every earlier cell with that digit are
                        // recorded: a '5' at row 0 columns 1 and 6 adds "06" and then "01". The
                        // repeat is kept out of rowCells, so a third '5' at column 8 adds "08" and
                        // "01" only.
                        if (rowValues.Contains(values[i, j]))
                        {
                            conflicts.Add(i.ToString() + j.ToString());
                            foreach (KeyValuePair<string, char> cell in rowCells)
                            {
                                if (cell.Value == values[i, j])
                                {
                                    conflicts.Add(cell.Key);
                                }
                            }
                        }
                        else
                        {
                            rowCells.Add(i.ToString() + j.ToString(), values[i, j]);
                        }
                        rowValues.Add(values[i, j]);
                    }

                    if (values[j, i] > '0' && values[j, i] <= '9')
                    {
                        if (columnValues.Contains(values[j, i]))
                        {
                            conflicts.Add(j.ToString() + i.ToString());
                            foreach (KeyValuePair<string, char> cell in columnCells)
                            {
                                if (cell.Value == values[j, i])
                                {
                                    conflicts.Add(cell.Key);
                                }
                            }
                        }
                        else
                        {
                            columnCells.Add(j.ToString() + i.ToString(), values[j, i]);
                        }
                        columnValues.Add(values[j, i]);
                    }

                    if (values[i, j] > '0' && values[i, j] <= '9')
                    {
                        // The box test looks at values, because each cell key is added once and
                        // the same digit can sit under several keys.
                        if (boxes[i / 3, j / 3].ContainsValue(values[i, j]))
                        {
                            conflicts.Add(i.ToString() + j.ToString());
                            foreach (KeyValuePair<string, char> cell in boxes[i / 3, j / 3])
                            {
                                if (cell.Value == values[i, j])
                                {
                                    conflicts.Add(cell.Key);
                                }
                            }
                        }
                        // Box keys are always added, because each cell is visited once, so Add
                        // never meets an existing key.
                        boxes[i / 3, j / 3].Add(i.ToString() + j.ToString(), values[i, j]);
                    }
                }
            }

            // Marks are drawn straight onto the panel through a Graphics object that is disposed
            // at the end of the block.
            using (Graphics graphics = CreateGraphics())
            {
                foreach (FluidControl control in this.GetControls())
                {
                    // Characters 7 and 8 of the name form the same "rc" key that conflicts uses.
                    if (!string.IsNullOrEmpty(control.Name) && control.Name.IndexOf("policko") >= 0 && conflicts.Contains(control.Name.Substring(7, 2)))
                    {
                        GridButton button = (GridButton)control;
                        graphics.DrawLine(redPen1, button.Left, button.Top, button.Left + button.Width, button.Top + button.Height);
                    }
                }

                if (_areasData != null)
                {
                    foreach (KillerData area in _areasData)
                    {
                        int lineIndex = 0;
                        byte sum = 0;
                        foreach (KillerData.Line line in area.Lines)
                        {
                            for (int k = 0; k < line.length; k++)
                            {
                                // Each cage line is one row, counted down from area.y, and covers
                                // line.length cells starting at column area.x + line.shift. A
                                // blank ' ' gives 32 - 48, which as a byte is 240, so the 1–9 test
                                // skips it.
                                byte digit = (byte)(values[area.y + lineIndex, area.x + line.shift + k] - '0');
                                if (digit > 0 && digit < 10)
                                {
                                    sum += digit;
                                }
                            }
                            lineIndex++;
                        }
                        // Only an overshoot is marked, so a cage still below its target stays
                        // unmarked.
                        if (sum > area.Sum)
                        {
                            Point corner = KillerArea.EstimateTopCorner(area);
                            graphics.DrawRectangle(redPen1, corner.X + 3, corner.Y + 3, 5, 5);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks cages the same way as ManualCheck but requires each sum to equal area.Sum exactly;
        /// an empty cage array passes.
        /// </summary>
        private bool AreKillerSumsValid(KillerData[] areasData, char[,] allButtonsValues)
        {
            foreach (KillerData area in areasData)
            {
                int lineIndex = 0;
                byte sum = 0;
                foreach (KillerData.Line line in area.Lines)
                {
                    for (int k = 0; k < line.length; k++)
                    {
                        byte digit = (byte)(allButtonsValues[area.y + lineIndex, area.x + line.shift + k] - '0');
                        if (digit > 0 && digit < 10)
                        {
                            sum += digit;
                        }
                    }
                    lineIndex++;
                }
                if (sum != area.Sum)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Flattens the board row-major, so "policko34" goes to index 3 * 9 + 4 = 31. Blanks become
        /// '0', which the constructor turns back into spaces on load.
        /// </summary>
        private void SaveGame()
        {
            char[] faceValues = new char[81];
            short[] notes = new short[81];
            foreach (FluidControl control in this.GetControls())
            {
                if (!string.IsNullOrEmpty(control.Name) && control.Name.IndexOf("policko") >= 0)
                {
                    GridButton button = (GridButton)control;
                    int index = int.Parse(control.Name.Substring(7, 1)) * 9 + int.Parse(control.Name.Substring(8, 1));
                    faceValues[index] = button.FaceValue;
                    notes[index] = button.AllNotesInInt;
                }
            }

            // The saved state follows _isSolved, so the solve check must run before this for a
            // winning entry to be saved as Completed.
            if (_isSolved)
            {
                GameDatabase.GamesData.SaveGame(_currentGameId, new string(faceValues).Replace(" ", "0"), notes, _oneSecondTimer.ElapsedTime, GameStates.Completed);
                return;
            }
            GameDatabase.GamesData.SaveGame(_currentGameId, new string(faceValues).Replace(" ", "0"), notes, _oneSecondTimer.ElapsedTime, GameStates.InProgess);
        }

        /// <summary>
        /// Empties every grid cell's value and notes and clears the solved flag, so issolved scans
        /// again and clicks are accepted once more.
        /// </summary>
        private void RestartTheGame()
        {
            foreach (FluidControl control in this.GetControls())
            {
                if (!string.IsNullOrEmpty(control.Name) && control.Name.IndexOf("policko") >= 0)
                {
                    GridButton button = (GridButton)control;
                    button.FaceValue = ' ';
                    button.SetNote(0);
                }
            }
            _isSolved = false;
            // Clear is called here without an id, unlike the constructor's per-game Clear, and it
            // runs after the cell resets, so the history is emptied last.
            RevertingChanges.UndoRedoHistory.Clear();
        }

        /// <summary>
        /// When area highlighting is on, tints each killer cage's cells with the colour the palette
        /// hands out.
        /// </summary>
        private void RefreshAreasColors()
        {
            if (!ThemeClass.Settings.HightLightAreas)
            {
                return;
            }

            // A fresh list is built on every refresh. Colours therefore depend only on the order
            // of _areasData.
            AreaColorList colorList = new AreaColorList();
            if (_areasData != null)
            {
                foreach (KillerData area in _areasData)
                {
                    Color? color = colorList.GetColorForArea(area);
                    int row = area.y;
                    // A null colour leaves the cage's cells with their current background.
                    if (color.HasValue)
                    {
                        foreach (KillerData.Line line in area.Lines)
                        {
                            for (int k = 0; k < line.length; k++)
                            {
                                // area.x + line.shift + k is the column, which matches the first
                                // index of _gridButtons.
                                _gridButtons[area.x + line.shift + k, row].BackColor = color.Value;
                            }
                            row++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One palette entry plus the boundary of the area it last took: another area can take it
        /// only if it starts right of Column or below Row, or at or beyond both.
        /// </summary>
        private class AreaColor
        {
            public Color? Color;
            public int Column;
            public int Row;

            public AreaColor(Color? color, int column, int row)
            {
                Color = color;
                Column = column;
                Row = row;
            }
        }

        private class AreaColorList : List<AreaColor>
        {
            /// <summary>
            /// The first entry has no colour and a boundary of -1, -1, so it accepts any area
            /// starting at column or row 0 or more; six colours follow, each starting at 0, 0.
            /// </summary>
            public AreaColorList()
            {
                Add(new AreaColor(null, -1, -1));
                Add(new AreaColor(Color.LightCyan, 0, 0));
                Add(new AreaColor(Color.LightGoldenrodYellow, 0, 0));
                Add(new AreaColor(Color.LightSalmon, 0, 0));
                Add(new AreaColor(Color.Plum, 0, 0));
                Add(new AreaColor(Color.LightPink, 0, 0));
                Add(new AreaColor(Color.LightGreen, 0, 0));
            }

            /// <summary>
            /// Returns the colour of the first entry the area starts past, after widening that
            /// entry's boundary to one beyond the area. Trace: a first cage at x 0, y 0, with two
            /// lines, widest length 2 and no negative shift, starts at column 0 &gt; -1, so the
            /// colourless entry takes it and moves to Row 3, Column 3. A next cage at x 2, y 0
            /// fails that entry (2 ≤ 3 and 0 ≤ 3) and gets LightCyan.
            /// </summary>
            public Color? GetColorForArea(KillerData areaData)
            {
                int startColumn = areaData.x;
                // A negative minimum shift moves the start left of x, so x 4 with shift -2 gives
                // start column 2.
                if (areaData.GetMinShift < 0)
                {
                    startColumn += areaData.GetMinShift;
                }
                int startRow = areaData.y;

                foreach (AreaColor areaColor in this)
                {
                    if (startColumn > areaColor.Column || startRow > areaColor.Row || (startColumn >= areaColor.Column && startRow >= areaColor.Row))
                    {
                        int previousRow = areaColor.Row;
                        areaColor.Row = Math.Max(areaColor.Row, areaData.y + areaData.Lines.Length + 1);
                        // When the area reaches lower rows, Column is replaced instead of
                        // maximised, so the boundary follows the newest, lower area.
                        if (areaColor.Row > previousRow)
                        {
                            areaColor.Column = areaData.x + areaData.GetMaxAreaLength + areaData.GetMinShift + 1;
                        }
                        else
                        {
                            areaColor.Column = Math.Max(areaColor.Column, areaData.x + areaData.GetMaxAreaLength + areaData.GetMinShift + 1);
                        }
                        return areaColor.Color;
                    }
                }

                // If no entry accepts the area, it gets no colour and only the colourless entry's
                // boundary grows.
                this[0].Column = Math.Max(this[0].Column, areaData.x + areaData.GetMaxAreaLength + areaData.GetMinShift + 1);
                this[0].Row = Math.Max(this[0].Row, areaData.y + areaData.Lines.Length + 1);
                return null;
            }
        }
    }
}
