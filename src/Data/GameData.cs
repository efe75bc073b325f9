using System;
using System.Collections.Generic;
using System.Data;

namespace Close.Data
{
    /// <summary>
    /// Typed data set of the game: the levels, their puzzles and the saved state of played
    /// games. The same class is the import store (Settings\puzzles.bin), written with WriteXml
    /// and read back with ReadXml; the data set and table names below are the XML element names,
    /// so they must not change.
    /// </summary>
    public class GameData : DataSet
    {
        public enum GameTypePossibilities : byte { classic = 0, killer = 1 }

        /// <summary>
        /// The built-in levels are 1–4 and the built-in puzzles 1–91 (see GameDatabase), so new
        /// ids are always numbered after these, even in the import store that holds none of them.
        /// </summary>
        private const byte BuiltInMaxLevel = 4;
        private const ushort BuiltInMaxGameId = 91;

        private LevelDataTable tableLevel;
        private ImprintedDataTable tableImprinted;
        private SavedGameDataTable tableSavedGame;

        public GameData()
        {
            DataSetName = "GameData";

            tableLevel = new LevelDataTable();
            tableImprinted = new ImprintedDataTable();
            tableSavedGame = new SavedGameDataTable();
            Tables.Add(tableLevel);
            Tables.Add(tableImprinted);
            Tables.Add(tableSavedGame);

            // Both relations create a foreign key with cascading delete: deleting a level deletes
            // its puzzles, and deleting a puzzle deletes its saved game.
            Relations.Add(new DataRelation("Level_Imprinted", tableLevel.lidColumn, tableImprinted.lidColumn, true));
            Relations.Add(new DataRelation("Imprinted_SavedGame", tableImprinted.gidColumn, tableSavedGame.gidColumn, true));
        }

        public LevelDataTable Level
        {
            get { return tableLevel; }
        }

        public ImprintedDataTable Imprinted
        {
            get { return tableImprinted; }
        }

        public SavedGameDataTable SavedGame
        {
            get { return tableSavedGame; }
        }

        /// <summary>
        /// The highest puzzle id in use, never less than the last built-in id 91.
        /// </summary>
        public ushort GetMaxGameId()
        {
            ushort max = BuiltInMaxGameId;
            foreach (ImprintedRow row in tableImprinted)
            {
                // A deleted row stays in Rows until AcceptChanges, but its values can't be read.
                if (row.RowState == DataRowState.Deleted)
                    continue;
                if (row.gid > max)
                    max = row.gid;
            }
            return max;
        }

        /// <summary>
        /// The highest level id in use, never less than the last built-in level 4.
        /// </summary>
        public byte GetMaxGameLevel()
        {
            byte max = BuiltInMaxLevel;
            foreach (LevelRow row in tableLevel)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                if (row.lid > max)
                    max = row.lid;
            }
            return max;
        }

        #region Level

        public class LevelDataTable : TypedTableBase<LevelRow>
        {
            private DataColumn columnlid;
            private DataColumn columntitle;
            private DataColumn columngameType;

            public LevelDataTable()
            {
                TableName = "Level";
                columnlid = new DataColumn("lid", typeof(byte));
                columntitle = new DataColumn("title", typeof(string));
                columngameType = new DataColumn("gameType", typeof(byte));
                Columns.Add(columnlid);
                Columns.Add(columntitle);
                Columns.Add(columngameType);
                columnlid.AllowDBNull = false;
                PrimaryKey = new DataColumn[] { columnlid };
            }

            public DataColumn lidColumn
            {
                get { return columnlid; }
            }

            public DataColumn titleColumn
            {
                get { return columntitle; }
            }

            public DataColumn gameTypeColumn
            {
                get { return columngameType; }
            }

            /// <summary>
            /// Number of rows, deleted rows included until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return Rows.Count; }
            }

            public LevelRow NewLevelRow()
            {
                return (LevelRow)NewRow();
            }

            public LevelRow AddLevelRow(byte lid, string title, byte gameType)
            {
                LevelRow row = NewLevelRow();
                row.ItemArray = new object[] { lid, title, gameType };
                Rows.Add(row);
                return row;
            }

            public LevelRow FindBylid(byte lid)
            {
                return (LevelRow)Rows.Find(new object[] { lid });
            }

            protected override DataTable CreateInstance()
            {
                return new LevelDataTable();
            }

            // Every row made by the table, also by ReadXml, ImportRow and Merge, is a LevelRow.
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LevelRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LevelRow);
            }
        }

        public class LevelRow : DataRow
        {
            private LevelDataTable tableLevel;

            internal LevelRow(DataRowBuilder builder) : base(builder)
            {
                tableLevel = (LevelDataTable)Table;
            }

            public byte lid
            {
                get { return (byte)this[tableLevel.lidColumn]; }
                set { this[tableLevel.lidColumn] = value; }
            }

            public string title
            {
                get { return (string)this[tableLevel.titleColumn]; }
                set { this[tableLevel.titleColumn] = value; }
            }

            /// <summary>
            /// 0 classic, 1 killer (GameTypePossibilities).
            /// </summary>
            public byte gameType
            {
                get { return (byte)this[tableLevel.gameTypeColumn]; }
                set { this[tableLevel.gameTypeColumn] = value; }
            }

            public GameTypePossibilities GetGameType
            {
                get { return (GameTypePossibilities)gameType; }
            }
        }

        #endregion Level

        #region Imprinted

        public class ImprintedDataTable : TypedTableBase<ImprintedRow>
        {
            private DataColumn columnvalues;
            private DataColumn columngid;
            private DataColumn columnlid;

            public ImprintedDataTable()
            {
                TableName = "Imprinted";
                columnvalues = new DataColumn("values", typeof(string));
                columngid = new DataColumn("gid", typeof(ushort));
                columnlid = new DataColumn("lid", typeof(byte));
                Columns.Add(columnvalues);
                Columns.Add(columngid);
                Columns.Add(columnlid);
                columngid.AllowDBNull = false;
                PrimaryKey = new DataColumn[] { columngid };
            }

            public DataColumn valuesColumn
            {
                get { return columnvalues; }
            }

            public DataColumn gidColumn
            {
                get { return columngid; }
            }

            public DataColumn lidColumn
            {
                get { return columnlid; }
            }

            /// <summary>
            /// Number of rows, deleted rows included until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return Rows.Count; }
            }

            public ImprintedRow NewImprintedRow()
            {
                return (ImprintedRow)NewRow();
            }

            /// <summary>
            /// Adds a puzzle to the given level; with no level row the lid stays empty.
            /// </summary>
            public ImprintedRow AddImprintedRow(string values, ushort gid, LevelRow levelRow)
            {
                ImprintedRow row = NewImprintedRow();
                object lid = DBNull.Value;
                if (levelRow != null)
                    lid = levelRow.lid;
                row.ItemArray = new object[] { values, gid, lid };
                Rows.Add(row);
                return row;
            }

            public ImprintedRow FindBygid(ushort gid)
            {
                return (ImprintedRow)Rows.Find(new object[] { gid });
            }

            /// <summary>
            /// The character code of a cell of a classic puzzle, so a blank is '0'. The values are
            /// stored row by row: index row * 9 + col.
            /// </summary>
            public byte getvalue(ushort gid, int row, int col)
            {
                return (byte)FindBygid(gid).values[row * 9 + col];
            }

            /// <summary>
            /// The layout bytes of a killer puzzle, which keeps them as base64 text in values.
            /// </summary>
            public byte[] GetRawData(ushort gid)
            {
                return Convert.FromBase64String(FindBygid(gid).values);
            }

            /// <summary>
            /// Deletes every puzzle of a level and returns their ids.
            /// </summary>
            public List<ushort> DeleteRows(byte lid)
            {
                List<ushort> deleted = new List<ushort>();
                // Select returns a copy, so deleting does not disturb the loop; it skips rows
                // that are already deleted.
                foreach (DataRow dr in Select("lid = " + lid))
                {
                    ImprintedRow row = (ImprintedRow)dr;
                    deleted.Add(row.gid);
                    row.Delete();
                }
                return deleted;
            }

            protected override DataTable CreateInstance()
            {
                return new ImprintedDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ImprintedRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ImprintedRow);
            }
        }

        public class ImprintedRow : DataRow
        {
            private ImprintedDataTable tableImprinted;

            internal ImprintedRow(DataRowBuilder builder) : base(builder)
            {
                tableImprinted = (ImprintedDataTable)Table;
            }

            /// <summary>
            /// 81 characters for a classic puzzle, base64 text of the layout for a killer one.
            /// </summary>
            public string values
            {
                get { return (string)this[tableImprinted.valuesColumn]; }
                set { this[tableImprinted.valuesColumn] = value; }
            }

            public ushort gid
            {
                get { return (ushort)this[tableImprinted.gidColumn]; }
                set { this[tableImprinted.gidColumn] = value; }
            }

            public byte lid
            {
                get { return (byte)this[tableImprinted.lidColumn]; }
                set { this[tableImprinted.lidColumn] = value; }
            }
        }

        #endregion Imprinted

        #region SavedGame

        public class SavedGameDataTable : TypedTableBase<SavedGameRow>
        {
            private DataColumn columngid;
            private DataColumn columnvalues;
            private DataColumn columnplayedtime;
            private DataColumn columnnotes;
            private DataColumn columnlast_played;
            private DataColumn columnstate;

            public SavedGameDataTable()
            {
                TableName = "SavedGame";
                columngid = new DataColumn("gid", typeof(ushort));
                columnvalues = new DataColumn("values", typeof(string));
                columnplayedtime = new DataColumn("playedtime", typeof(double));
                columnnotes = new DataColumn("notes", typeof(byte[]));
                columnlast_played = new DataColumn("last_played", typeof(DateTime));
                columnstate = new DataColumn("state", typeof(byte));
                Columns.Add(columngid);
                Columns.Add(columnvalues);
                Columns.Add(columnplayedtime);
                Columns.Add(columnnotes);
                Columns.Add(columnlast_played);
                Columns.Add(columnstate);
                columngid.AllowDBNull = false;
                PrimaryKey = new DataColumn[] { columngid };
            }

            public DataColumn gidColumn
            {
                get { return columngid; }
            }

            public DataColumn valuesColumn
            {
                get { return columnvalues; }
            }

            public DataColumn playedtimeColumn
            {
                get { return columnplayedtime; }
            }

            public DataColumn notesColumn
            {
                get { return columnnotes; }
            }

            public DataColumn last_playedColumn
            {
                get { return columnlast_played; }
            }

            public DataColumn stateColumn
            {
                get { return columnstate; }
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public SavedGameRow NewSavedGameRow()
            {
                return (SavedGameRow)NewRow();
            }

            /// <summary>
            /// Adds the saved state of a puzzle; the id is the puzzle's, so imprintedRow must not
            /// be null.
            /// </summary>
            public SavedGameRow AddSavedGameRow(ImprintedRow imprintedRow, string values, double playedtime, byte[] notes, DateTime last_played, byte state)
            {
                SavedGameRow row = NewSavedGameRow();
                object gid = DBNull.Value;
                if (imprintedRow != null)
                    gid = imprintedRow.gid;
                row.ItemArray = new object[] { gid, values, playedtime, notes, last_played, state };
                Rows.Add(row);
                return row;
            }

            public SavedGameRow FindBygid(ushort gid)
            {
                return (SavedGameRow)Rows.Find(new object[] { gid });
            }

            protected override DataTable CreateInstance()
            {
                return new SavedGameDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SavedGameRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SavedGameRow);
            }
        }

        public class SavedGameRow : DataRow
        {
            private SavedGameDataTable tableSavedGame;

            internal SavedGameRow(DataRowBuilder builder) : base(builder)
            {
                tableSavedGame = (SavedGameDataTable)Table;
            }

            public ushort gid
            {
                get { return (ushort)this[tableSavedGame.gidColumn]; }
                set { this[tableSavedGame.gidColumn] = value; }
            }

            /// <summary>
            /// 81 characters row by row, '0' for a blank cell.
            /// </summary>
            public string values
            {
                get { return (string)this[tableSavedGame.valuesColumn]; }
                set { this[tableSavedGame.valuesColumn] = value; }
            }

            /// <summary>
            /// Time played, in seconds.
            /// </summary>
            public double playedtime
            {
                get { return (double)this[tableSavedGame.playedtimeColumn]; }
                set { this[tableSavedGame.playedtimeColumn] = value; }
            }

            /// <summary>
            /// 162 bytes: the notes of the 81 cells, one little-endian Int16 each.
            /// </summary>
            public byte[] notes
            {
                get { return (byte[])this[tableSavedGame.notesColumn]; }
                set { this[tableSavedGame.notesColumn] = value; }
            }

            public DateTime last_played
            {
                get { return (DateTime)this[tableSavedGame.last_playedColumn]; }
                set { this[tableSavedGame.last_playedColumn] = value; }
            }

            /// <summary>
            /// The game state as a byte (GameStates).
            /// </summary>
            public byte state
            {
                get { return (byte)this[tableSavedGame.stateColumn]; }
                set { this[tableSavedGame.stateColumn] = value; }
            }

            public char getValue(int row, int col)
            {
                return values[row * 9 + col];
            }

            /// <summary>
            /// The notes of one cell, as GameDatabase.SaveGame wrote them with BitConverter.
            /// </summary>
            public short GetNotes(int row, int col)
            {
                return BitConverter.ToInt16(notes, (row * 9 + col) * 2);
            }

            /// <summary>
            /// Stores the notes of the 81 cells. A new array is assigned, so the row sees the
            /// change; editing the old array in place would not be noticed.
            /// </summary>
            public void SetNotes(short[] cellNotes)
            {
                byte[] bytes = new byte[162];
                for (int i = 0; i < 81; i++)
                {
                    BitConverter.GetBytes(cellNotes[i]).CopyTo(bytes, i * 2);
                }
                notes = bytes;
            }
        }

        #endregion SavedGame
    }
}
