/*
 * Checks the level and game list panels, the shared row template of LevelListBox, the main
 * window's quit question and the forced UI culture. Items reads a panel's list by index until
 * GetItem returns null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Close.Classes;
using Close.Controls;
using Close.Data;
using Close.controls.MenuPanels;
using Close.Properties;
using Fluid.Controls;
using Xunit;

namespace Close.Tests
{
    public class NavigationTests
    {
        private static List<object> Items(FluidPanel panel)
        {
            LevelListBox list = panel.GetControls().OfType<LevelListBox>().Single();
            List<object> items = new List<object>();
            for (int i = 0; list.GetItem(i) != null; i++)
                items.Add(list.GetItem(i));
            return items;
        }

        [Fact]
        public void LevelListShowsTheBuiltInLevelsWithTheFirstSelected()
        {
            Store.ClearImports();
            LevelsPanel levels = new LevelsPanel();

            // With no imports only the four built-in levels are listed.
            Assert.Equal(new[] { Resources.DifEasy, Resources.DifMedium, Resources.DifHard, "Killer: Tomikuv example" },
                Items(levels).Cast<LevelDetail>().Select(l => l.Title));
            Assert.Equal(1, levels.SelectedItem.Id);
        }

        [Fact]
        public void GameListOfHardHoldsGames62To90()
        {
            GamesPanel games = new GamesPanel(3, Close.Data.GameData.GameTypePossibilities.classic);
            games.BindData();

            // Range(62, 29) yields ids 62 through 90, so index 28 below is the last game, 90.
            Assert.Equal(Enumerable.Range(62, 29).Select(i => (ushort)i), Items(games).Cast<GameDetail>().Select(g => g.Id));
            games.GetControls().OfType<LevelListBox>().Single().SelectedItemIndex = 28;
            Assert.Equal("90", games.SelectedText);
            // Index -1 means no selection, for which SelectedText is null.
            games.GetControls().OfType<LevelListBox>().Single().SelectedItemIndex = -1;
            Assert.Null(games.SelectedText);
        }

        [Fact]
        public void RowTemplateBoundToAGameAndThenALevelShowsOnlyTheLevel()
        {
            LevelListBox list = new LevelListBox();
            // The id, state, played time and date labels, in that order.
            FluidLabel[] labels = list.ItemTemplate.GetControls().OfType<FluidLabel>().ToArray();
            GameDetail game = new GameDetail(5, 75, DateTime.Now, (byte)GameStates.InProgess);
            LevelDetail level = new LevelDetail(1, Resources.DifEasy, GameData.GameTypePossibilities.classic);
            using (Bitmap bitmap = new Bitmap(240, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Painting binds the one template to each row in turn, so the labels end up
                // showing the level, painted last, with nothing left over from the game row before
                // it.
                list.DataSource = new NotifyList { game, level };
                list.OnPaint(new FluidPaintEventArgs(g, new Rectangle(0, 0, 240, 100)));
                Assert.Equal(new[] { Resources.DifEasy, "", "", "" }, labels.Select(l => l.Text));
            }
        }

        [Fact]
        public void ClosingTheWindowAsksAndOnlyYesQuits()
        {
            MainForm form = new MainForm();
            form.Show();
            // Closing a shown form is cancelled while the quit question is open, so the form is
            // not disposed.
            form.Close();
            Assert.False(form.IsDisposed);

            FluidHost host = form.Controls.OfType<FluidHost>().Single();
            // The host keeps its shown panels in a private field, read here by reflection.
            List<FluidPanel> shown = (List<FluidPanel>)typeof(FluidHost).GetField("panels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host);
            MessageDialog question = shown.OfType<MessageDialog>().Single();
            Assert.Equal(Resources.QuitQuestion, question.Message);
            // Answering No must leave the form open.
            question.GetControls().OfType<FluidButton>().Single(b => b.Text == Resources.RestartGameNo).PerformClick();
            Assert.False(form.IsDisposed);

            form.Close();
            // Single shows the first question has left the list, so this is the one the second
            // Close opened.
            question = shown.OfType<MessageDialog>().Single();
            question.GetControls().OfType<FluidButton>().Single(b => b.Text == Resources.RestartGameYes).PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void EnforcedLanguageSetsTheUICulture()
        {
            // The culture is thread state, so it is restored in finally for the tests that run
            // after this one.
            CultureInfo before = CultureInfo.CurrentUICulture;
            try
            {
                MobileGlobalization.CurrentUICulture = new CultureInfo("cs");
                Assert.Equal("cs", CultureInfo.CurrentUICulture.Name);
            }
            finally
            {
                MobileGlobalization.CurrentUICulture = before;
            }
        }
    }
}
