/*
 * Keeps a matrix position as a mutable row and column pair compared by value, and compares two
 * digit strings position by position. Both MyMath methods first pad the shorter string on the
 * right with '0' characters, so the result is as long as the longer input, and then build the
 * answer one character at a time.
 */
namespace Close.Classes
{
    /// <summary>
    /// trida pouzivajici se pro uchovani pozic v matici - pouzivane pro vyhledavani dalsich policek azo melo v hernim poli teze cislo
    /// </summary>
    public class IndexInMatrix
    {
        #region fields
        private int _row, _column;
		#endregion fields
		#region constructor
        /// <summary>
        /// No range check is made; any int, negative included, is stored.
        /// </summary>
        public IndexInMatrix(int row, int column)
        {
            _row = row;
            _column = column;
        }
        #endregion constructor
        #region properties
        public int Row
        {
            get { return _row; }
            set
            {
                _row = value;
            }
        }
        public int Column
        {
            get { return _column; }
            set
            {
                _column = value;
            }
        }
        #endregion properties
	#region methods

        /// <summary>
        /// Two positions are equal when both row and column match; a null argument gives false, and
        /// any non-null argument must be an IndexInMatrix or the cast throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else
            {
                return (_row == ((IndexInMatrix)obj)._row) && (_column == ((IndexInMatrix)obj)._column);
            }
        }

				/// <summary>
				/// Because this hides rather than overrides object.ToString, the "(row , column)"
				/// text, such as "(2 , 5)", comes only through a reference typed as IndexInMatrix.
				/// </summary>
				public new string ToString() 
				{
					return  "("+_row.ToString()+" , "+_column.ToString()+")";
				}

				#endregion methods
    }

	public class MyMath
	{
		#region differences

		/// <summary>
		/// function, which count differences between old and new values .
		/// </summary>
		public static string Differences(string oldValue, string newValue)
		{
			// A null argument makes ToCharArray throw. Example: old "102" and new "1203" pad old
			// to "1020", and the loop below gives "0101", because only positions 1 and 3 held '0'
			// before and a higher character now.
			char[] valuesOld = oldValue.ToCharArray();
			char[] valuesNew = newValue.ToCharArray();
			if (valuesOld.Length < valuesNew.Length)
			{
				char[] valuesOldTemp = new char[valuesNew.Length];

				for (int i = 0; i < valuesOld.Length; i++)
				{
					valuesOldTemp[i] = valuesOld[i];
				}

				for (int j = valuesOld.Length; j < valuesNew.Length; j++)
				{
					valuesOldTemp[j] = '0';
				}
				valuesOld = valuesOldTemp;
			}
			if (valuesOld.Length > valuesNew.Length)
			{
				char[] valuesNewTemp = new char[valuesOld.Length];

				for (int i = 0; i < valuesNew.Length; i++)
				{
					valuesNewTemp[i] = valuesNew[i];
				}

				for (int j = valuesNew.Length; j < valuesOld.Length; j++)
				{
					valuesNewTemp[j] = '0';
				}
				valuesNew = valuesNewTemp;
			}
			char[] retVal = new char[valuesOld.Length];
			for (int i = 0; i < valuesOld.Length; i++)
			{
				// The test compares character codes, so any character ranked above '0', not only
				// the digits 1 to 9, marks a change, while a space does not.
				if ((valuesOld[i] == '0') && (valuesNew[i] > '0')) retVal[i] = '1'; else retVal[i] = '0';
			}
			return new string(retVal);
		}

		#endregion

		#region substract

		/// <summary>
		/// substract in same manner as differences (for help) , but substract, no diferences
		/// </summary>
		public static string Substract(string oldValue, string newValue)
		{
			char[] valuesOld = oldValue.ToCharArray();
			char[] valuesNew = newValue.ToCharArray();
			if (valuesOld.Length < valuesNew.Length)
			{
				char[] valuesOldTemp = new char[valuesNew.Length];
				for (int i = 0; i < valuesOld.Length; i++)
				{
					valuesOldTemp[i] = valuesOld[i];
				}

				for (int j = valuesOld.Length; j < valuesNew.Length; j++)
				{
					valuesOldTemp[j] = '0';
				}
				valuesOld = valuesOldTemp;
			}
			if (valuesOld.Length > valuesNew.Length)
			{
				char[] valuesNewTemp = new char[valuesOld.Length];

				for (int i = 0; i < valuesNew.Length; i++)
				{
					valuesNewTemp[i] = valuesNew[i];
				}

				for (int j = valuesNew.Length; j < valuesOld.Length; j++)
				{
					valuesNewTemp[j] = '0';
				}
				valuesNew = valuesNewTemp;
			}
			char[] retVal = new char[valuesOld.Length];
			for (int i = 0; i < valuesOld.Length; i++)
			{
				// Example: old "1020" and new "34" pad new to "3400"; positions where old holds
				// '0' give '0' and the rest copy new, so the result is "3000".
				if (valuesOld[i] == '0') 
                    retVal[i] = '0'; 
                else 
                    retVal[i] = valuesNew[i];
			}
			return new string(retVal);
		}
		#endregion substract

	}
}
