using System.Collections.Generic;
using System.Drawing;
using Close.controls;
using System.Linq;
using Close.Classes;
using Close.Data;
using Close.Properties;
using Xunit;

namespace Close.Tests
{
    public class KillerTests
    {
        // A filling of game 91 that meets the rows, columns, boxes and every cage sum.
        private const string Solution91 = "135674982476829513289513764624195837897236145351748629542961378913487256768352491";

        [Fact]
        public void LayoutOfGame91DecodesToCagesThatTileTheBoard()
        {
            KillerData[] cages = KillerDatabase.LoadKillerData(91);

            Assert.Equal(27, cages.Length);
            Assert.Equal(405, cages.Sum(c => c.Sum));
            List<int> cells = new List<int>();
            foreach (KillerData cage in cages)
            {
                for (int line = 0; line < cage.Lines.Length; line++)
                {
                    for (int k = 0; k < cage.Lines[line].length; k++)
                        cells.Add((cage.y + line) * 9 + cage.x + cage.Lines[line].shift + k);
                }
            }
            Assert.Equal(Enumerable.Range(0, 81), cells.OrderBy(c => c));
            Assert.Equal(new[] { 0, 0, 4, 2 }, new int[] { cages[0].x, cages[0].y, cages[0].Sum, cages[0].Lines[0].length });
        }

        [Fact]
        public void CagesAreDrawnWithTheirSumLabels()
        {
            using (Bitmap board = new Bitmap(240, 270))
            using (Graphics g = Graphics.FromImage(board))
            {
                new KillerArea(KillerDatabase.LoadKillerData(91)).DrawKillerAreas(g);
                // The top-left cage's label: a purple box at (1, 1) with its sum in silver.
                Assert.Equal(Color.Purple.ToArgb(), board.GetPixel(2, 2).ToArgb());
            }
        }

        private static bool Drawn(Bitmap board, int x, int fromY, int toY) =>
            Enumerable.Range(fromY, toY - fromY + 1).Any(y => board.GetPixel(x, y).ToArgb() == Color.Purple.ToArgb());

        [Fact]
        public void CageOutlineOfARowOfThreeFromColumn3StaysInsideColumn5()
        {
            using (Bitmap board = new Bitmap(240, 270))
            using (Graphics g = Graphics.FromImage(board))
            {
                // Columns are 26 px wide with a 2 px gap after columns 2 and 5, so column 5 ends
                // at x 157 and column 6 starts at 160.
                // Row 0, columns 3 to 5: no block gap inside.
                new KillerArea(new[] { new KillerData(new byte[] { 30, 6, 1, 0, 0xC0 }) }).DrawKillerAreas(g);

                Assert.True(Drawn(board, 156, 0, 27));
                Assert.False(Drawn(board, 158, 0, 27));
            }
        }

        [Fact]
        public void CageSumsAreMarkedByCheckAndNeededForTheSolution()
        {
            RecordingGui gui = new RecordingGui(91, GameData.GameTypePossibilities.killer);
            Board board = new Board(gui);
            // The top-left cage (row 0, columns 0 and 1) must add up to 4.
            board.Key('3');
            board.Tap(0, 0);
            board.Menu(Resources.GameMnuCheck);
            Assert.False(gui.IsRed(3, 5));

            // Swapping 1 and 2 everywhere keeps rows, columns and boxes valid but breaks the sums.
            string swapped = new string(Solution91.Select(c => c == '1' ? '2' : c == '2' ? '1' : c).ToArray());
            Assert.Equal(0, Dialogs.CountMessageBoxes(() => board.Fill(swapped)));
            Assert.Equal(swapped, board.Values);
            board.Menu(Resources.GameMnuCheck);
            Assert.True(gui.IsRed(3, 5));

            Assert.Equal(1, Dialogs.CountMessageBoxes(() => board.Fill(Solution91)));
        }
    }
}
