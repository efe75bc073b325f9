/*
 * Drives a Board through keypad keys, cell taps, the notes toggle and menu commands, then checks
 * cell digits and notes, the undo/redo history, the completion message and saved state, and the
 * red marks drawn by the check command. RecordingGui sends CreateGraphics onto a bitmap so that a
 * test can read what the board draws. The tests rely on the contents of the numbered games they
 * open, such as the given digits named in their comments.
 */
using System.Drawing;
using Close.Controls;
using Close.Data;
using Close.Properties;
using Xunit;

namespace Close.Tests
{
    /// <summary>A board whose check marks are drawn onto a bitmap that the test can read.</summary>
    public class RecordingGui : MainGui
    {
        /// <summary>
        /// This one bitmap lives as long as the gui, so marks from every CreateGraphics call build
        /// up on it and can still be read after the menu command returns. Every point passed to
        /// IsRed must lie inside its 240 by 320 pixels.
        /// </summary>
        public readonly Bitmap Surface = new Bitmap(240, 320);

        public RecordingGui(ushort gameId, GameData.GameTypePossibilities type)
            : base(gameId, type)
        {
        }

        public override Graphics CreateGraphics() => Graphics.FromImage(Surface);

        /// <summary>True when a pixel at x, on row y or next to it, is red.</summary>
        public bool IsRed(int x, int y)
        {
            // IsRed checks rows y-1, y and y+1, so IsRed(13, 14) reads (13, 13), (13, 14) and (13,
            // 15). y must be at least 1 and below 319, or GetPixel throws. Colours are compared
            // through ToArgb because Color equality also compares whether a colour is a named one,
            // and a pixel read back is not named.
            for (int dy = -1; dy <= 1; dy++)
            {
                if (Surface.GetPixel(x, y + dy).ToArgb() == Color.Red.ToArgb())
                    return true;
            }
            return false;
        }
    }

    public class BoardTests
    {
        // Game 1 of Easy and its solution.
        private const string Solution1 = "352476189168952734749813625425697813683241597971538462897365241214789356536124978";

        [Fact]
        public void KeypadDigitEntersClearsAndLeavesGivenDigits()
        {
            // The assertions expect four things. A keypad digit stays chosen across taps, so both
            // (0, 1) and (0, 3) get 4. Tapping a cell that already shows that digit empties it. A
            // given cell, here (0, 0) holding 3, keeps its digit. The C key makes later taps clear
            // cells.
            Board board = new Board(3);
            board.Key('4');
            board.Tap(0, 1);
            board.Tap(0, 3);
            Assert.Equal('4', board.Cell(0, 1).FaceValue);
            Assert.Equal('4', board.Cell(0, 3).FaceValue);
            board.Tap(0, 1);
            Assert.Equal(' ', board.Cell(0, 1).FaceValue);
            board.Tap(0, 0);
            Assert.Equal('3', board.Cell(0, 0).FaceValue);
            board.Key('C');
            board.Tap(0, 3);
            Assert.Equal(' ', board.Cell(0, 3).FaceValue);
        }

        [Fact]
        public void NotesToggleAndClear()
        {
            // In notes mode a tap toggles the chosen digit among the cell's notes and leaves its
            // digit empty. AllNotes lists the notes separated by spaces.
            Board board = new Board(4);
            board.Notes();
            board.Key('2');
            board.Tap(0, 1);
            board.Key('7');
            board.Tap(0, 1);
            Assert.Equal("2 7", board.Cell(0, 1).AllNotes);
            board.Tap(0, 1);
            Assert.Equal("2", board.Cell(0, 1).AllNotes);
            Assert.Equal(' ', board.Cell(0, 1).FaceValue);
            board.Key('C');
            board.Tap(0, 1);
            Assert.Equal(string.Empty, board.Cell(0, 1).AllNotes);
        }

        [Fact]
        public void UndoAndRedoStepThroughDigitsAndNotes()
        {
            // Key 3 stays chosen after Notes, so the tap on (0, 2) adds the note 3. Undo reverses
            // the note first and then the digit, and redo replays them in their original order.
            Board board = new Board(5);
            board.Key('3');
            board.Tap(0, 0);
            board.Notes();
            board.Tap(0, 2);

            board.Menu(Resources.Undo);
            Assert.Equal(string.Empty, board.Cell(0, 2).AllNotes);
            board.Menu(Resources.Undo);
            Assert.Equal(' ', board.Cell(0, 0).FaceValue);
            board.Menu(Resources.Redo);
            Assert.Equal('3', board.Cell(0, 0).FaceValue);
            board.Menu(Resources.Redo);
            Assert.Equal("3", board.Cell(0, 2).AllNotes);
            Assert.False(Close.Classes.RevertingChanges.UndoRedoHistory.CanRedo);
            // A redo with nothing left to redo leaves the history where it is.
            Close.Classes.RevertingChanges.UndoRedoHistory.Redo();
            // The extra Redo changed nothing, so this undo still removes the note at (0, 2).
            board.Menu(Resources.Undo);
            Assert.Equal(string.Empty, board.Cell(0, 2).AllNotes);
        }

        [Fact]
        public void CorrectBoardIsSolvedOnceAndSavedAsSolved()
        {
            Board board = new Board(1);
            // The last cell is replaced by 0, so the single tap of 8 at (8, 8) is expected to
            // complete Solution1.
            string almost = Solution1.Substring(0, 80) + "0";
            board.Fill(almost);
            // Exactly one message box is expected while the completing tap runs.
            Assert.Equal(1, Dialogs.CountMessageBoxes(() => { board.Key('8'); board.Tap(8, 8); }));
            Assert.Equal(Solution1, board.Values);
            Assert.Equal((byte)GameStates.Completed, GameDatabase.GamesData.LoadValues(1).state);

            // Once the game is solved, clearing the last cell is expected to have no effect, and
            // the 8 stays.
            board.Key('C');
            board.Tap(8, 8);
            Assert.Equal('8', board.Cell(8, 8).FaceValue);
        }

        [Fact]
        public void CheckMarksDigitsThatClashInRowColumnOrBox()
        {
            RecordingGui gui = new RecordingGui(6, GameData.GameTypePossibilities.classic);
            Board board = new Board(gui);
            // Game 6 has a given 6 at row 0, column 1.
            board.Key('6');
            board.Tap(0, 0);
            board.Key('1');
            board.Tap(1, 1);
            // The entered 6 shares row 0 with the given 6. The check is expected to draw red at
            // the first two points tested below and not at the third.
            board.Menu(Resources.GameMnuCheck);

            Assert.True(gui.IsRed(13, 14));
            Assert.True(gui.IsRed(26 + 13, 14));
            Assert.False(gui.IsRed(26 + 13, 29 + 14));
        }
    }
}
