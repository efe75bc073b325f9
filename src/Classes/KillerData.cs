namespace Close.Classes
{
    /// <summary>
    /// One cage (area) of a killer sudoku, decoded from one record of the killer layout.
    /// Record layout: byte 0 is the first cell as column * 10 + row, byte 1 the sum, byte 2 the
    /// number n of rows, then two bytes per row: the row's start column relative to x (signed)
    /// and a mask whose set bits count the row's cells after the first.
    /// </summary>
    public class KillerData
    {
        /// <summary>
        /// One row of a cage. Its cells are the columns x + shift to x + shift + length - 1 of
        /// the row y + index of the line.
        /// </summary>
        public class Line
        {
            public byte length;
            public sbyte shift;

            public Line(sbyte shift, byte length)
            {
                this.shift = shift;
                this.length = length;
            }
        }

        private byte _x;
        private byte _y;
        private byte _sum;
        private Line[] _lines;

        /// <summary>
        /// Column of the cage's first cell (the first cell of its top row).
        /// </summary>
        public byte x
        {
            get { return _x; }
        }

        /// <summary>
        /// Row of the cage's first cell, which is also the cage's top row.
        /// </summary>
        public byte y
        {
            get { return _y; }
        }

        /// <summary>
        /// The sum the digits of the cage must add up to.
        /// </summary>
        public byte Sum
        {
            get { return _sum; }
        }

        /// <summary>
        /// The rows of the cage, top to bottom, one per grid row starting at y.
        /// </summary>
        public Line[] Lines
        {
            get { return _lines; }
        }

        /// <summary>
        /// The smallest shift of all rows. It is never above 0, because the first row starts at x.
        /// </summary>
        public sbyte GetMinShift
        {
            get
            {
                sbyte min = 0;
                foreach (Line line in _lines)
                {
                    if (line.shift < min)
                        min = line.shift;
                }
                return min;
            }
        }

        /// <summary>
        /// The number of cells of the longest row.
        /// </summary>
        public int GetMaxAreaLength
        {
            get
            {
                int max = 0;
                foreach (Line line in _lines)
                {
                    if (line.length > max)
                        max = line.length;
                }
                return max;
            }
        }

        public KillerData(byte[] buffer)
        {
            // 23 is column 2, row 3.
            _x = (byte)(buffer[0] / 10);
            _y = (byte)(buffer[0] % 10);
            _sum = buffer[1];

            int count = buffer[2];
            _lines = new Line[count];
            for (int i = 0; i < count; i++)
            {
                sbyte shift = unchecked((sbyte)buffer[3 + i * 2]);
                byte mask = buffer[4 + i * 2];

                // The row has its first cell plus one cell for every set bit of the mask, so
                // 0x00 is one cell, 0x80 two and 0xC0 three.
                byte length = 1;
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((mask & (1 << bit)) != 0)
                        length++;
                }

                _lines[i] = new Line(shift, length);
            }
        }
    }
}
