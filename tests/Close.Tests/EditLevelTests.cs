/*
 * Imports classic and killer level files into the shared GameDatabase.GamesData and checks the ids
 * they get, that malformed files store nothing, and that renaming in the EditLevel panel and
 * deleting a level reach the store. Each test first calls Store.ClearImports, which leaves the
 * four built-in levels, and imported games are numbered from 92 in import order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Close.Classes;
using Close.Controls;
using Close.controls.MenuPanels;
using Close.Data;
using Close.Properties;
using Fluid.Controls;
using Xunit;

namespace Close.Tests
{
    public class EditLevelTests
    {
        /// <summary>
        /// Game data for the imported killer level, passed through unchanged; the test expects it
        /// to yield 27 cages, as game 91 does.
        /// </summary>
        private const string Layout91 = "AAQBAIAUFgIAAP7ADBEBAIAeFQMAAACAAAAoFwMAgAEAAQA8EQEAgFAGAgAA/4A9EgIAAACAAggCAAAAACoQAgAA/8BSFgIAAP7ADRcCAID/gBgNAgAA/4AiEgIAwAAAQAwCAMABAAUIAgAAAAAtFAIAAP/ANw4BAIBVGAIAAP+AEAUCAAAAABoFAgAAAABCEwMAAACAAQAHFgIAAACAHAsBAIAlGAIAwAEAVwcCAAAAADoGAQCA";
        /// <summary>
        /// 81 digits read row by row; the '5' at index 1 is what game 92 shows at row 0, column 1.
        /// </summary>
        private const string Puzzle = "052006000160900004049803620400000800083201590001000002097305240200009056000100970";

        /// <summary>
        /// Writes a temp file with a name element followed by two games, the second being Puzzle
        /// with every 5 turned to 0; root lets a test give the wrong root element.
        /// </summary>
        private static string ClassicFile(string root = "opensudoku") => Store.WriteFile("classic.opensudoku",
            "<" + root + "><name>My classics</name><game data=\"" + Puzzle + "\"/><game data=\"" + Puzzle.Replace('5', '0') + "\"/></" + root + ">");

        private static List<LevelDetail> Levels()
        {
            GameDatabase.GamesData.RefreshData();
            return GameDatabase.GamesData.GetLevels();
        }

        [Fact]
        public void ImportAddsAClassicAndAKillerLevelAfterTheBuiltInOnes()
        {
            Store.ClearImports();
            new PuzzleImporter().Import(ClassicFile());
            new PuzzleImporter().Import(Store.WriteFile("killer." + PuzzleImporter.KillerSudokuImportFileExtension,
                "<klosesudoku><name>My killer</name><game data=\"" + Layout91 + "\"/></klosesudoku>"));

            List<LevelDetail> levels = Levels();
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, levels.Select(l => l.Id));
            Assert.Equal(GameData.GameTypePossibilities.classic, levels[4].GameType);
            Assert.Equal(GameData.GameTypePossibilities.killer, levels[5].GameType);
            // The two classic games of the first import take 92 and 93, and the killer game then
            // takes 94.
            Assert.Equal(new ushort[] { 92, 93 }, GameDatabase.GamesData.GetGamesInLevel(5, GameData.GameTypePossibilities.classic).Select(g => g.Id));
            Assert.Equal(94, GameDatabase.GamesData.GetGamesInLevel(6, GameData.GameTypePossibilities.killer).Single().Id);
            Assert.Equal('5', (char)GameDatabase.GamesData.GetImprintedValue(92, 0, 1));
            Assert.Equal(27, KillerDatabase.LoadKillerData(94).Length);
        }

        [Fact]
        public void ImporterErrorsStoreNothing()
        {
            Store.ClearImports();
            // A wrong root element and a name element placed after the game each raise their own
            // resource message.
            Exception root = Assert.ThrowsAny<Exception>(() => new PuzzleImporter().Import(ClassicFile("puzzles")));
            Assert.Equal(Resources.ImportRootMissing, root.Message);
            Exception level = Assert.ThrowsAny<Exception>(() => new PuzzleImporter().Import(Store.WriteFile("nameless.opensudoku",
                "<opensudoku><game data=\"" + Puzzle + "\"/><name>Late</name></opensudoku>")));
            Assert.Equal(Resources.ImportLevelMissing, level.Message);
            Assert.Equal(4, Levels().Count);
        }

        [Fact]
        public void RenameInTheEditorShowsTheNewNameAfterTheReload()
        {
            Store.ClearImports();
            new PuzzleImporter().Import(ClassicFile());
            Levels();
            EditLevel editor = new EditLevel();
            editor.LevelId = 5;
            editor.LevelName = "My classics";
            bool? reload = null;
            // reload stays null unless the event fires, and Assert.True fails on null as well as
            // on false.
            editor.EditLevelClosed += changed => reload = changed;

            editor.GetControls().OfType<FluidTextBox>().Single().Text = "Renamed";
            editor.GetControls().OfType<FluidButton>().Single(b => b.Text == Resources.RenameLabel).PerformClick();

            Assert.True(reload);
            Assert.Equal("Renamed", Levels().Single(l => l.Id == 5).Title);
        }

        [Fact]
        public void DeleteRemovesTheLevelAndItsSavesAndKeepsTheBuiltInLevels()
        {
            Store.ClearImports();
            new PuzzleImporter().Import(ClassicFile());
            Levels();
            GameDatabase.GamesData.GetGamesInLevel(5, GameData.GameTypePossibilities.classic);
            // A save for imported game 92, so that deleting level 5 can be shown to remove it.
            GameDatabase.GamesData.SaveGame(92, Puzzle, new short[81], 12);

            new PuzzleImporter().DeleteLevelFolder(5);

            Assert.Equal(new[] { 1, 2, 3, 4 }, Levels().Select(l => l.Id));
            Assert.Contains(GameDatabase.GamesData.GetGamesInLevel(3, GameData.GameTypePossibilities.classic), g => g.Id == 90);
            Assert.Contains(GameDatabase.GamesData.GetGamesInLevel(4, GameData.GameTypePossibilities.killer), g => g.Id == 91);
            // A GameDatabase built through its non-public constructor reads the files again, so
            // the null from LoadValues(92) shows the save is gone from disk and not only from
            // memory.
            GameDatabase restarted = (GameDatabase)Activator.CreateInstance(typeof(GameDatabase), true);
            restarted.GetLevels();
            restarted.GetGamesInLevel(1, GameData.GameTypePossibilities.classic);
            Assert.Null(restarted.LoadValues(92));
        }
    }
}
