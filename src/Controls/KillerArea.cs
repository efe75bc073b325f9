using System.Drawing.Drawing2D;
namespace Close.controls;

using Close.Classes;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A Killer Area draws the cages of a Killer sudoku table over the grid. Each cage shows the sum its cells must add up to.
/// The outline of every cage is drawn as a dashed line that follows the rows of the cage.
/// </summary>
class KillerArea : Fluid.Controls.FluidControl {
    private const int dottedLineWidth = 1;
    private sbyte _minShift;
    private KillerData[] _areasData;
    private Color dottedLineColor = Color.Purple;
    private ThemeClass themeClass = ThemeClass.Settings;
    /// <summary>
    /// Construct a KillerArea given some Killer Data; every entry of the data is drawn as one killer area of the sudoku.
    /// </summary>
    /// <param name="areasData"> The data of the killer areas the control is to be constructed from </param>
    public KillerArea(KillerData[] areasData) {
        _areasData = areasData;
        // Leaves room for the two block gaps in each direction beyond the grid size.
        Bounds = new Rectangle(0, 0,
            themeClass.GridWidth + 2 * themeClass.ColBetweenGap,
            themeClass.GridHeight + 2 * themeClass.RowBetweenGap);
        NonClicableControl = true;
    }
    /// <summary>
    /// Returns the gaps of the grid that lie before the given row, so that the area is properly drawn over the grid.
    /// </summary>
    private static int AddGapsBetweenRow(int original) {
        ThemeClass themeClass = ThemeClass.Settings;
        int gaps = 0;
        if (original >= 3) {
            gaps += themeClass.RowBetweenGap;
            if (original >= 6) {
                gaps += themeClass.RowBetweenGap;
            }
        }
        return gaps;
    }
    /// <summary>
    /// Estimates the gaps within the area orientation
    /// </summary>
    private int AddGaps(byte y, byte length, int gap) {
        int orient = 0;
        if (y == 1 || y == 4) {
            if (length > 6) {
                orient = 2;
            } else if (length > 3) {
                orient = 1;
            }
        } else if (y == 2 || y == 5) {
            if (length > 5) {
                orient = 2;
            } else if (length >= 2) {
                orient = 1;
            }
        } else if (y == 3 && length > 3) {
            orient = 1;
        }
        return orient * gap;
    }
    /// <summary>
    /// Returns how many of the two block gaps a run of length cells crosses, counted from the given
    /// column, times gap. From column 0 a run of 7 crosses 2 gaps, a run of 4 crosses 1, and a run
    /// of 3 crosses none.
    /// </summary>
    private int AddGapsIn(byte column, int length, int gap) {
        int orient = 0;
        if (column == 1 || column == 4) {
            if (length >= 6) {
                orient = 2;
            } else if (length >= 3) {
                orient = 1;
            }
        } else if (column == 2 || column == 5) {
            if (length >= 5) {
                orient = 2;
            } else if (length > 1) {
                orient = 1;
            }
        } else if (column == 3 && length > 3) {
            orient = 1;
        }
        if (column == 0) {
            if (length > 6) {
                orient = 2;
            } else if (length > 3) {
                orient = 1;
            }
        }
        return orient * gap;
    }
    private static int AddGapsBetweenCol(int original) {
        ThemeClass themeClass = ThemeClass.Settings;
        int gaps = 0;
        if (original >= 3) {
            gaps += themeClass.ColBetweenGap;
            if (original >= 6) {
                gaps += themeClass.ColBetweenGap;
            }
        }
        return gaps;
    }

    public override void OnPaint(Fluid.Controls.FluidPaintEventArgs e) { 
        DrawKillerAreas(e.Graphics);
    }
    /// <summary>
    /// The big method that draws the killer areas,
    /// the algorithm fits each area to the grid, walks its lines considering 'length' and 'shift'
    /// and draws the outline of the area and its sum over the grid.
    /// </summary>
    public void DrawKillerAreas(Graphics g) {
        int x, y, xLength, yLength;
        Pen pen;
        int shiftBefore;
        sbyte beforeShiftValue;
        int previousEnd;

        foreach (var areaData in _areasData) {
            _minShift = areaData.GetMinShift;
            //the next calculations calculate drawing starting and ending points on the grid
            x = areaData.x * (themeClass.GridWidth / 9) + AddGapsBetweenCol(areaData.x);

            // Rows are placed by multiplying before dividing, while columns use the whole-cell
            // width divided first. With GridHeight 365, row 4 starts at 162 rather than 4 * 40 =
            // 160.
            y = areaData.y * themeClass.GridHeight / 9 + AddGapsBetweenRow(areaData.y);

            // Cell height less two pixels, so the vertical sides stop before the next row's top
            // line.
            yLength = themeClass.GridHeight / 9 - 1 - 1;
            xLength = themeClass.GridWidth / 9;

            pen = new Pen(dottedLineColor, dottedLineWidth) {
                DashStyle = DashStyle.Dash
            };

            // The first row's width is its cell count times the whole cell width, plus any block
            // gaps it crosses, minus the pen width and one more pixel so the right edge stays
            // inside the row. With a 40 pixel cell, a gap of 4, a start column of 2 and a length
            // of 2, this is 80 + 4 - 1 - 1 = 82.
            shiftBefore = ((areaData.Lines[0].length) * xLength) + AddGapsIn(areaData.x, areaData.Lines[0].length, themeClass.ColBetweenGap) - dottedLineWidth - 1;
            beforeShiftValue = 0;
            previousEnd = x + shiftBefore;

            //top line

            g.DrawLine(pen, x, y, x + shiftBefore, y);
            g.DrawLine(pen, x, y, x, y + yLength);
            g.DrawLine(pen, x + shiftBefore, y, x + shiftBefore, y + yLength);
            // Only the middle rows are walked here. The first row is drawn above and the last row
            // after the loop, so a cage of one or two rows skips this loop.
            for (int i = 1; i <= areaData.Lines.Length - 2; i++) {

                var line = areaData.Lines[i];

                int x2 = (areaData.x + line.shift) * (themeClass.GridWidth / 9) + AddGapsBetweenCol(areaData.x + line.shift);

                int y2 = (areaData.y + i) * themeClass.GridHeight / 9 + AddGapsBetweenRow(areaData.y + i);

                // When a row starts in a different column than the row above, a horizontal step
                // joins the two left edges. Moving right draws the step just above this row's top,
                // and moving left draws it on the top.
                if (line.shift != beforeShiftValue) {

                    shiftBefore = ((beforeShiftValue - line.shift) * xLength) + AddGapsBetweenCol(areaData.x + beforeShiftValue) - AddGapsBetweenCol(areaData.x + line.shift) - dottedLineWidth;

                    if (line.shift > beforeShiftValue) {
                        g.DrawLine(pen, x2, y2 - dottedLineWidth - 1, x2 + shiftBefore, y2 - dottedLineWidth - 1);
                    } else {
                        g.DrawLine(pen, x2, y2, x2 + shiftBefore, y2);
                    }

                }

                shiftBefore = line.length * xLength + AddGapsIn((byte)(areaData.x + line.shift), line.length, themeClass.ColBetweenGap) - dottedLineWidth - 1;

                // Joins the previous row's right edge to this one when they end at different x. A
                // narrower row is stepped above its top, a wider one on it.
                if (previousEnd != x2 + shiftBefore) {
                    if (previousEnd > x2 + shiftBefore) {
                        g.DrawLine(pen, previousEnd, y2 - dottedLineWidth - 1, x2 + shiftBefore, y2 - dottedLineWidth - 1);
                    } else {
                        g.DrawLine(pen, previousEnd, y2, x2 + shiftBefore, y2);
                    }
                }

                g.DrawLine(pen, x2, y2, x2, y2 + yLength);
                g.DrawLine(pen, x2 + shiftBefore, y2, x2 + shiftBefore, y2 + yLength);


                // Keeps this row's right end and shift so the next row can join to them.
                previousEnd = x2 + shiftBefore;
                beforeShiftValue = line.shift;
            }
            //draw the last line

            if (areaData.Lines.Length > 1) {

                var line = areaData.Lines[areaData.Lines.Length - 1];

                int x3 = (areaData.x + line.shift) * (themeClass.GridWidth / 9) + AddGapsBetweenCol(areaData.x + line.shift);

                int y3 = (areaData.y + areaData.Lines.Length - 1) * themeClass.GridHeight / 9 + AddGapsBetweenRow(areaData.y + areaData.Lines.Length - 1);

                if (line.shift != beforeShiftValue) {

                    shiftBefore = ((beforeShiftValue - line.shift) * xLength) + AddGapsBetweenCol(areaData.x + beforeShiftValue) - AddGapsBetweenCol(areaData.x + line.shift) - dottedLineWidth;

                    if (line.shift > beforeShiftValue) {
                        g.DrawLine(pen, x3, y3 - dottedLineWidth - 1, x3 + shiftBefore, y3 - dottedLineWidth - 1);
                    } else {
                        g.DrawLine(pen, x3, y3, x3 + shiftBefore, y3);
                    }

                }

                // The bottom edge sits one pen width plus one pixel above the next row's top, so
                // it stays inside the cage's last row.
                int y4 = (areaData.y + areaData.Lines.Length) * themeClass.GridHeight / 9 + AddGapsBetweenRow(areaData.y + areaData.Lines.Length) - dottedLineWidth - 1;

                shiftBefore = line.length * xLength + AddGapsIn((byte)(areaData.x + line.shift), line.length, themeClass.ColBetweenGap) - dottedLineWidth - 1;

                if (previousEnd != x3 + shiftBefore) {
                    // One pixel of slack is allowed here before the step is drawn above the row.
                    if (previousEnd > x3 + shiftBefore + 1) {

                        g.DrawLine(pen, previousEnd, y3 - dottedLineWidth - 1, x3 + shiftBefore, y3 - dottedLineWidth - 1);
                    } else {
                        g.DrawLine(pen, previousEnd, y3, x3 + shiftBefore, y3);
                    }

                }

                g.DrawLine(pen, x3, y4, x3 + shiftBefore, y4);
                g.DrawLine(pen, x3, y3, x3, y3 + yLength - 1);
                g.DrawLine(pen, x3 + shiftBefore, y3, x3 + shiftBefore, y3 + yLength - 1);
            } else {
                // A cage with a single row only needs its bottom edge here. The top and sides were
                // drawn before the loop.
                int y4 = (areaData.y + areaData.Lines.Length) * themeClass.GridHeight / 9 + AddGapsBetweenRow(areaData.y + areaData.Lines.Length) - dottedLineWidth - 1;
                g.DrawLine(pen, x, y4, x + shiftBefore, y4);
            }
            pen.Dispose();

            //draw num
            int numX = x + 1;
            int numY = y + 1;
            int numWidth = 23;
            int numHeight = 9;
            // The label's screen area is captured through the device context before it is painted
            // and passed back with the same rectangle afterwards. Keep these two calls around the
            // drawing.
            var hdc = g.GetHdc();
            // The sampled and restored rectangles use y, not numY, so they stay one pixel above
            // the filled box.
            Transparency.GetPixelColorArea(hdc, numX, y, numWidth - 1, numHeight);
            // While the hdc is out, g refuses to draw, so the label is drawn through the hdc.
            Graphics label = Graphics.FromHdc(hdc);
            using SolidBrush brush = new(dottedLineColor);
            using Region region = new(new Rectangle(numX, numY, numWidth, numHeight));

            label.FillRegion(brush, region);
            using SolidBrush writingBrush = new(Color.Silver);
            using Font f = new(FontFamily.GenericSansSerif, 7, FontStyle.Bold);
            using StringFormat format = new() {
                Alignment = StringAlignment.Center
            };
            label.DrawString(areaData.Sum.ToString(), f, writingBrush, new RectangleF(numX + 1, y, numWidth - 1, numHeight), format);
            label.Dispose();
            Transparency.SetRefreshColors(g, hdc, numX, y, numWidth - 1, numHeight);

        }
    }
    /// <summary>
    /// Provides a good estimation of the killer area start location
    /// </summary>
    /// <param name="areaData">the <see cref="KillerData"/> object from which the top location will be calculated from</param>
    public static Point EstimateTopCorner(KillerData areaData) {
        ThemeClass themeClass = ThemeClass.Settings;
        // Uses the same formulas as DrawKillerAreas, so the result matches the drawn top-left
        // corner.
        int x = areaData.x * (themeClass.GridWidth / 9) + AddGapsBetweenCol(areaData.x);
        int y = areaData.y * themeClass.GridHeight / 9 + AddGapsBetweenRow(areaData.y);
        return new Point(x, y);
    }
}
