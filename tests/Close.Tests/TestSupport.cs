using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Close.Controls;
using Close.controls.FFluid;
using Close.controls.GamePads;
using Close.Data;
using Fluid.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Close.Tests
{
    /// <summary>
    /// Plays a board as a user would: keypad keys, the notes switch and cells are clicked through
    /// the controls MainGui builds.
    /// </summary>
    internal class Board
    {
        public readonly MainGui Gui;

        public Board(ushort gameId, GameData.GameTypePossibilities type = GameData.GameTypePossibilities.classic)
            : this(new MainGui(gameId, type))
        {
        }

        public Board(MainGui gui)
        {
            Gui = gui;
        }

        public BottomNumericPad Pad => Gui.GetControls().OfType<BottomNumericPad>().Single();

        public GridButton Cell(int row, int col) =>
            Gui.GetControls().OfType<GridButton>().Single(b => b.Name == "policko" + row + col);

        /// <summary>Clicks the keypad key '1'–'9' or 'C'; clicking the selected key deselects it.</summary>
        public void Key(char key)
        {
            ButtonGroup2 digits = Pad.GetControls().OfType<ButtonGroup2>().Single();
            digits.Controls.OfType<FluidButton>().Single(b => b.Text == key.ToString()).PerformClick();
        }

        public void Notes() => Pad.GetControls().OfType<Close.controls.FFluid.CheckBox>().Single().PerformClick();

        public void Tap(int row, int col) => Cell(row, col).PerformClick();

        /// <summary>Enters the digits of an 81-character solution where a cell holds another one.</summary>
        public void Fill(string solution)
        {
            for (char digit = '1'; digit <= '9'; digit++)
            {
                Key(digit);
                for (int i = 0; i < 81; i++)
                {
                    if (solution[i] == digit && Cell(i / 9, i % 9).FaceValue != digit)
                        Tap(i / 9, i % 9);
                }
                Key(digit);
            }
        }

        public string Values =>
            new string(Enumerable.Range(0, 81).Select(i => Cell(i / 9, i % 9).FaceValue).ToArray());

        /// <summary>Opens the in-game menu and clicks the button with that label.</summary>
        public void Menu(string label)
        {
            FlatButton menuButton = Gui.GetControls().OfType<FlatButton>().Single(b => b.Text == "<" || b.Text == ">");
            if (menuButton.Text == "<")
                menuButton.PerformClick();
            MenuInGame menu = (MenuInGame)typeof(MainGui).GetField("mig", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Gui);
            menu.GetControls().OfType<FluidButton>().Single(b => b.Text == label).PerformClick();
        }
    }

    internal static class Dialogs
    {
        /// <summary>
        /// Runs the action and closes each modal message box it opens; returns how many opened.
        /// </summary>
        public static int CountMessageBoxes(Action action)
        {
            int count = 0;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    count++;
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return count;
        }
    }

    internal static class Store
    {
        public static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings");

        /// <summary>
        /// Forgets the imported levels, on disk and in memory. The Settings folder is made first,
        /// as the program's start makes it (MyLog) before any screen touches the store.
        /// </summary>
        public static void ClearImports()
        {
            Directory.CreateDirectory(Folder);
            File.Delete(Path.Combine(Folder, "puzzles.bin"));
            GameDatabase.GamesData.RefreshData();
        }

        public static string WriteFile(string name, string content)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + name);
            File.WriteAllText(path, content);
            return path;
        }
    }
}
