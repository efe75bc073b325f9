using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Fluid.Controls;
using Close.Classes;

namespace Close.controls.FFluid
{
    /// <summary>
    /// Board cell that shows a fixed digit, a player digit or pencil-mark notes; value and note
    /// edits go through the undo/redo history unless a WithoutHistory method is used.
    /// </summary>
    public class GridButton : FlatButton
    {
        /// <summary>
        /// Keeps a track of the boxes which are initialised and cannot be changed
        /// </summary>
        private bool _imprinted;

        /// <summary>
        /// For Notes mode, when this is true, we just toggle the On/Off status of the notes
        /// </summary>
        private bool _notesMode;

        /// <summary>
        /// For Killer Sudoku games, game rules are a bit different
        /// </summary>
        private bool _killer;

        /// <summary>
        /// For normal play, conflicting numbers are rendered in Red.
        /// </summary>
        private bool _conflictNumber;

        /// <summary>
        /// Keeps track of notes in each button
        /// </summary>
        private readonly bool[] _notes = new bool[9];

        /// <summary>
        /// The value of the button
        /// </summary>
        private char _value = ' ';


        /// <summary>
        /// Construct a new button instance with some sensible defaults.
        /// </summary>
        /// <param name="text">The initial value</param>
        public GridButton(string text)
            : base(text)
        {
            LightColor = Color.Black;
        }

        /// <summary>
        /// Construct a new button instance with some sensible defaults.
        /// </summary>
        public GridButton()
            : base(string.Empty)
        {
            LightColor = Color.Black;
        }

        /// <summary>
        /// Gets All the notes as string
        /// </summary>
        public string AllNotes
        {
            get
            {
                var builder = new StringBuilder();
                
                for (int i=0;i<_notes.Length;i++)
                {
                    if (_notes[i])
                    {
                        builder.Append(i + 1);
                        builder.Append(" ");
                    }
                }

                // Drops the trailing space, so notes 2 and 7 give "2 7"; with no notes the result
                // is empty.
                if (builder.Length > 0)
                    builder.Remove(builder.Length - 1, 1);

                return builder.ToString();
            }
        }

        /// <summary>
        /// Gets All notes in an INT
        /// </summary>
        /// <returns>A number with one bit set per active note</returns>
        public short AllNotesInInt
        {
            
            get
            {
                short intNotes = 0;
                for (int i = 0; i < _notes.Length; i++)
                {
                    if (_notes[i])
                    {
                        // Note n sets bit n-1, so notes 1, 3 and 9 give 1 + 4 + 256 = 261; nine
                        // notes fit in a short.
                        intNotes += (short)(Math.Pow(2, i));
                    }
                }
                return intNotes;
            }
            set
            {
                // Replaces every note; bits above the ninth are ignored, and 0 clears all notes.
                for (int i = 0; i < _notes.Length; i++)
                {
                        _notes[i] = ((value & (short)Math.Pow(2,i)) !=0);
                }
            }
        }

        /// <summary>
        /// Updates the notes and prevents Undo action as intended.
        /// </summary>
        /// <param name="num"></param>
        public void SetNoteWithoutHistory(short num)
        {
            AllNotesInInt = num;
            Refresh();
        }

        /// <summary>
        /// Manages the notes. If a note is set it will reset it.
        /// If 0 is passed it will reset all the notes.
        /// </summary>
        /// <param name="num"></param>
        public void SetNote(int num)
        {    
            // The step is pushed before the notes change so it holds the old note set; num 0
            // clears all notes, 1 to 9 toggles that note, and other values throw on the array
            // index.
            RevertingChanges.UndoRedoHistory.Push(PositionRowColumn, AllNotesInInt, (short)num, true);
            if (num == 0)
            {
                for (int j = 0; j < _notes.Length; j++)
                    _notes[j] = false;
                return;
            }
            _notes[num - 1] = !_notes[num - 1];
        }

        /// <summary>
        /// Set _imprinted to true, 
        /// It just sets the value of the button
        /// Similar to loading a PDS file. 
        /// </summary>
        public char ImprintedValue
        {
            set
            {
                // Marks the cell fixed; from then on FaceValue and SetFaceValueWithoutHistory
                // leave the value unchanged and only log a warning.
                _imprinted = true;
                _value = value;
            }
        }

        /// <summary>
        /// Returns whether the button is imprinted or not
        /// </summary>
        public bool Imprinted { get { return _imprinted; } }

        /// <summary>
        /// Sets FaceValue of the button without History. 
        /// Use property FaceValue to set the value in normal circumstances.
        /// </summary>
        /// <param name="value"></param>
        public void SetFaceValueWithoutHistory(char value)
        {
            // Fixed cells keep their value; the attempt is only logged.
            if (!_imprinted) 
                _value = value; 
            else
                MyLog.Write(MyLog.LogType.Warning, "Attempt to rewrite imprinted value in init" 
                    + _value + value, string.Empty);
        }

        /// <summary>
        /// If imprinted is false allows the value to be changed. 
        /// Marginally better than SetValue Method
        /// </summary>
        public char FaceValue { get { return _value; } set
        {
            if (!_imprinted)
            {
                // The old and new values are pushed before the change so the step can be undone.
                RevertingChanges.UndoRedoHistory.Push(PositionRowColumn, _value, value);
                _value = value;
            }
            else
                MyLog.Write(MyLog.LogType.Warning, "Attempt to rewrite imprinted value." +
                                                   _value + value, string.Empty);
        } }

        /// <summary>
        /// Allows this KillerSudoku rules to be called for this button.
        /// used in PaintText Method.
        /// </summary>
        public bool KillerSudokuGameType { set { _killer = value; } }

        /// <summary>
        /// Perform undo and redo operation based on data read or written in a file.
        /// </summary>
        /// <param name="rowColumn"></param>
        /// <param name="stepValue"></param>
        /// <param name="value"></param>
        /// <param name="note"></param>
        /// <param name="undo"></param>
        public void SetValueFromUndoRedo(byte rowColumn, short stepValue, char value,short note,bool undo)
        {
            // converts the char to a byte and negates it
            short notes = (short)-RevertingChanges.convertCharToByte(value);

            // undo redo operations based on what is stored in UndoRedoHistory
            // All values get logged in UndoRedoHistory based on user actions.
            // Undo a value
            if (stepValue == RevertingChanges.NothingInValue)
            {
                SetFaceValueWithoutHistory(' ');
            }
            // undo/redo last note
            else if (stepValue == 0)
            {
                // stepValue is zero here, so this clears every note without pushing history.
                SetNoteWithoutHistory(stepValue);
                notes = note;
            }
            else if (stepValue < 0)
            {
                // A negative step carries a digit as its negated byte value; e.g. -5 becomes 5,
                // plus '0' gives the character '5'.
                SetFaceValueWithoutHistory((char)(BitConverter.GetBytes(-stepValue)[0] + '0'));

                // Records NothingInValue as the step when the cell was blank, so the opposite action clears
                // the value again.
                if (value == ' ')
                    notes = RevertingChanges.NothingInValue;
            }
            else
            {
                SetNoteWithoutHistory(stepValue);
                notes = note;
            }

            // The values passed back form the opposite step, so an undo becomes the next redo and
            // the reverse.
            if (undo)
                RevertingChanges.UndoRedoHistory.UndoAfter(rowColumn, notes, stepValue);
            else
                RevertingChanges.UndoRedoHistory.RedoAfter(rowColumn, notes, stepValue);
        }

        /// <summary>
        /// Holds the action on the button so that future functionality can be aded.
        /// notesMode determines whether or not the user is in notesMode or normal mode.
        /// </summary>
        public bool NotesMode
        {
            get 
            { 
                return _notesMode;
            } 
            set 
            { 
                _notesMode = value;
            }
        }
	
        /// <summary>
        /// Sets inconflict mode for each button.
        /// </summary>
        public bool ConflictNumber { set { _conflictNumber = value; } }

        /// <summary>
        /// Logic for identifying the current button.
        /// </summary>
        private byte PositionRowColumn
        {
            // Reads the two characters at index 7 and 8 of Name as decimal digits, so "button34"
            // gives 34; Name must be at least nine characters with digits there.
            get { return (byte)((Name[7] - '0') * 10 + Name[8] - '0'); }
        }

        /// <summary>
        /// Customired painting of the button as per requirement.
        /// </summary>
        /// <param name="e"></param>
        protected override void PaintText(FluidPaintEventArgs e)
        {
            //Determine what text we are putting into the button
            string txt = FaceValue.ToString();
            //switch to using the graphic surface of the paint event
            Graphics g = e.Graphics;
            Rectangle rect = e.ControlBounds;

            // Offsets the text by one scaled pixel while pressed, so the cell looks pushed in.
            if (IsDown) //if the button is down move it down and to the right by one
                rect.Offset(base.ScaleX(1), base.ScaleY(1));


            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            //Determine the size of the text
            g.MeasureString(txt, ThemeClass.bigFont);

            //put the text in the center of the button then draw is out.
            RectangleF rectangleF = FluidControl.RectFFromRect(rect);

            if (_imprinted)
            {
                // Fixed digits use the imprinted colour unless the cell is marked as conflicting.
                var color = _conflictNumber ? new SolidBrush(ThemeClass.Settings.BoardForeColorConflict) : ThemeClass.Settings.BoardForeColorImprinted;
                g.DrawString(txt, ThemeClass.bigFont, color, rectangleF, stringFormat);
                // Only the conflict brush is made here; the imprinted one is the theme's own.
                if (_conflictNumber) color.Dispose();
            }
            else if (!string.IsNullOrEmpty(txt) && txt != " ")
            {
                using var color = base.IsDown ? new SolidBrush(ThemeClass.downTextbrush) : 
                                           _conflictNumber ? new SolidBrush(ThemeClass.Settings.BoardForeColorConflict) : new SolidBrush(ThemeClass.textBrush);

                g.DrawString(txt, ThemeClass.bigFont, color, rectangleF, stringFormat);
            }
            else
            {
                string chNotes = AllNotes;

                if (!string.IsNullOrEmpty(chNotes))
                {
                    Brush color = IsDown ? ThemeClass.downTextbrushSmall : ThemeClass.textBrushSmall;

                    string spaced = string.Empty;
                    // Killer layout puts the notes on two lines, 1 to 5 and 6 to 9, under an empty
                    // first line, with a space for each missing digit.
                    if (ThemeClass.Settings.NotesAlignment == ThemeClass.NotesAlignmentEnum.killer || _killer)
                    {
                        spaced = "\n";
                        // IndexOf works because AllNotes holds only the single digits 1 to 9.
                        for (int i = 1; i < 10; i++)
                        {
                            if (chNotes.IndexOf(i.ToString()) > -1)
                            {
                                spaced = spaced + i;
                            }
                            else
                            {
                                spaced = spaced + " ";
                            }
                            if (i == 5)
                            {
                                spaced += "\n";
                            }
                        }
                    }
                    else if (ThemeClass.Settings.NotesAlignment == ThemeClass.NotesAlignmentEnum.monospace)
                    {
                        // Monospace layout gives a 3 by 3 grid, one row each for 1-3, 4-6 and 7-9,
                        // with each digit or gap in a fixed place.
                        for (int i = 1; i < 10; i++)
                        {
                            if (chNotes.IndexOf(i.ToString()) > -1)
                            {
                                spaced += i;
                            }
                            else
                            {
                                spaced = spaced + " ";
                            }
                            if (i == 3 || i == 6)
                            {
                                spaced += "\r\n";
                            }
                            else
                            {
                                spaced = spaced + " ";
                            }
                        }
                    }
                    else if (ThemeClass.Settings.NotesAlignment == ThemeClass.NotesAlignmentEnum.regular)
                    {
                        // Regular layout draws the notes as AllNotes gives them, such as "2 7".
                        spaced = chNotes;
                    }

                    using var stringFormat2 = new StringFormat();
                    // Moves the notes one pixel right so they clear the left edge of the cell.
                    rectangleF.X = rectangleF.X + 1;

                    g.DrawString(spaced, ThemeClass.smallFont, color, rectangleF, stringFormat2);
                }
            }
        }
    }
}
