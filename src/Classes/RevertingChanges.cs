using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Close.Data;

namespace Close.Classes
{
	/// <summary>
	/// Undo/redo history shared through the single UndoRedoHistory instance. Entries up to
	/// lastStepIndex are applied, and the ones after it can be redone.
	/// </summary>
	class RevertingChanges
	{
		#region Delegates
		public delegate void UndoChangeRedoDelagate();
		/// <summary>
		/// hodnota, ktera se nastavi, pokud se zneplatni zdrojova hodnota obsatzena ve zmene a kterou jiz nelze obnovit
		/// </summary>
		public  const short NothingInValue = -1981;
		/// <summary>
		/// kopie hodnoty NothingInValue pouzita pro znaceni zadne hodnoty
		/// </summary>
		const short NothingInValuePositive = 1981;
		#endregion Delegates
		#region Fields
		private readonly static RevertingChanges _history = new RevertingChanges();
		/// <summary>
		/// Starts with all bits set, so the first Clear(gameId) with any other id empties the
		/// history.
		/// </summary>
		private static uint _gameId = 0xffffffff;
		/// <summary>
		/// Prvek zmenené hodnoty
		/// Stepvalue - zmenena hodnota, ve ktere je v bitech ulozeno, jestli jde o poznamky (bit0 - cislo 1, bit1 - cislo 2 atd.) muze to byt i 0, a nebo 2yte pokud bit nastaven na -1, pak ruseni poznamky
		/// rowColumn - kde je na desce umistena
		/// </summary>
		public class SudokuBoardAction
		{
			public short stepValue;
			public byte rowColumn;

			public SudokuBoardAction(byte rowColumnPosition, short oldValue)
			{
				rowColumn = rowColumnPosition;
				stepValue = oldValue;
			}
		}
        private List<SudokuBoardAction> _historyList = new List<SudokuBoardAction>();
		private int _lastStepIndex = -1;
		#endregion Fields
		#region Events

		public event UndoChangeRedoDelagate StepChanged;
		private void stepChanged()
		{
			if (StepChanged != null)
			{
				StepChanged();
			}
		}

		#endregion Events
		#region Properties
		public static RevertingChanges UndoRedoHistory
		{
			get
			{
				return _history;
			}
		}

		/// <summary>
		/// Every index change raises StepChanged, including Push, Undo, Redo and Clear.
		/// </summary>
		private int lastStepIndex
		{
			get { return _lastStepIndex; }
			set
			{
				_lastStepIndex = value;
				stepChanged();
			}
		}

		public bool CanUndo
		{
			get
			{
				return lastStepIndex >= 0;
			}
		}

		public bool CanRedo
		{
			get
			{
				return  lastStepIndex + 1 < _historyList.Count;
			}
		}
		public int Count
		{
			get
			{
				return _historyList.Count;
			}
		}
		#endregion Properties
		#region Methods

		public void Push(byte RowColumn, short oldValue, short newValue, bool newValueIsNote)
		{
			// An empty cell is stored as 1981 so that after negation it becomes NothingInValue
			// (-1981) rather than 0. Note values keep 0.
			if (oldValue == 0 && !newValueIsNote)
            {
				oldValue = NothingInValuePositive; //znaci nothing in
			}
			// A push after an undo drops the redo tail; with 5 entries and index 2, entries 3 and
			// 4 are removed.
			if (lastStepIndex != _historyList.Count - 1)
			{
				//jestlize se neco verne vratilo o krok zpet, pak se dupina s historii jak ma (a smazou se vsechny kroky pod udelanym krokem - hnidani pri reseni)
				_historyList.RemoveRange(lastStepIndex + 1, _historyList.Count - lastStepIndex - 1);
			}
			if (newValueIsNote)
			{
                _historyList.Add(new SudokuBoardAction(RowColumn, oldValue));
			}
			else
			{
				// Digits are stored negated and notes as they are, so the sign tells them apart;
				// an old digit 7 is stored as -7.
				_historyList.Add(new SudokuBoardAction(RowColumn, (short)-oldValue));
			}
			lastStepIndex += 1;
		}
		public void Push(byte RowColumn, char oldValue, char newValue)
		{
			Push(RowColumn, convertCharToByte(oldValue), convertCharToByte(newValue), false);
		}
		public static byte convertCharToByte(char value)
		{
			if (value == ' ')
			{
				return 0;
			}
			else
			{
				// Maps '0' to '9' to 0 to 9 by subtracting '0', and a space means an empty
				// cell.
				return (byte)(value - '0');
			}
		}

		private void Pop()
		{
			if (lastStepIndex >= 0)
			{
				lastStepIndex -= 1;
			}
			else
			{
				MyLog.Write(MyLog.LogType.Error, "Undo", "Can not do undo: " + lastStepIndex.ToString() + ToString());
			}
		}
		/// <summary>
		/// smaže kroky jen tehdy, když je jiné id (id puzzla)
		/// </summary>
		/// <param name="gameId"></param>
		public void Clear(uint gameId)
		{
            // Reopening the same puzzle keeps its history. Only a different id clears it.
            if (gameId != _gameId)
            {
                _history.Clear();
                _gameId = gameId;
            }
		}
		/// <summary>
		/// smaže všechny kroky
		/// </summary>
		public void Clear()
		{
			lastStepIndex = -1;
			_historyList.Clear();
		}
		#endregion Methods

		public override string ToString()
		{
			StringBuilder retVal = new StringBuilder();
			foreach (SudokuBoardAction se in _historyList)
			{
				retVal.Append(string.Format("{0}: {1} ,", se.rowColumn + 11, se.stepValue));
			}
			if (retVal.Length > 0)
			{
				retVal.Remove(retVal.Length - 1, 1);
			}
			return retVal.ToString();
		}

		/// <summary>
		/// Call only when CanUndo is true; at index -1 the list access throws. The entry returned
		/// is the one Redo gives back next.
		/// </summary>
		public SudokuBoardAction Undo()
		{
			SudokuBoardAction step = _historyList[lastStepIndex];
			Pop();
			return step;
		}

		//s prazdnymi poli se nemaze - pouze nastavi jine indexy
		public SudokuBoardAction Redo()
		{
			if (lastStepIndex + 1 < _historyList.Count)
			{
				lastStepIndex += 1; //umi pushovat dalsi krok.
			}
			else
			{
				MyLog.Write(MyLog.LogType.Error, "Redo", "Can not do redo: " + lastStepIndex.ToString() + ToString());
			}
			return _historyList[lastStepIndex];
		}

		public void UndoAfter(byte RowColumn, short oldValue, short newValue)
		{
			// Both methods overwrite an entry in place without moving the index or raising
			// StepChanged. This one replaces the entry just undone, one past the index.
			_historyList[lastStepIndex + 1] = new SudokuBoardAction(RowColumn, oldValue);
		}

		public void RedoAfter(byte RowColumn, short oldValue, short newValue)
		{
			_historyList[lastStepIndex] = new SudokuBoardAction(RowColumn, oldValue);
		}

	}
}
