/*
 * Plays game 7 through the board controls and exits, then checks that a GameDatabase built afresh
 * and a new board read the value, notes, state and times back from the save file.
 */
using System;
using Close.Data;
using Close.Properties;
using Xunit;

namespace Close.Tests
{
    public class DataTests
    {
        [Fact]
        public void PlayedGameSurvivesARestartThroughTheSaveFile()
        {
            Board board = new Board(7);
            board.Key('5');
            board.Tap(0, 1);
            // Notes mode makes both taps on row 0, column 3 add notes 5 and 9 rather than a value.
            board.Notes();
            board.Tap(0, 3);
            board.Key('9');
            board.Tap(0, 3);
            board.Menu(Resources.ExitLabel);

            // A new GameDatabase reads the file as the program does after a restart.
            GameDatabase restarted = (GameDatabase)Activator.CreateInstance(typeof(GameDatabase), true);
            GameData.SavedGameRow saved = restarted.LoadValues(7);
            Assert.Equal('5', saved.getValue(0, 1));
            // Each note digit d is bit 1 << (d - 1), so notes 5 and 9 give 16 + 256.
            Assert.Equal((short)(16 + 256), saved.GetNotes(0, 3));
            Assert.Equal((byte)GameStates.InProgess, saved.state);
            Assert.Equal(GameDatabase.GamesData.LoadValues(7).playedtime, saved.playedtime);
            Assert.True(DateTime.Now - saved.last_played < TimeSpan.FromMinutes(1));

            Board reopened = new Board(7);
            Assert.Equal('5', reopened.Cell(0, 1).FaceValue);
            Assert.Equal("5 9", reopened.Cell(0, 3).AllNotes);
        }
    }
}
