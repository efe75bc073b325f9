/*
 * Panel for managing levels: Import passes a chosen puzzle file to PuzzleImporter.Import, while
 * Rename and Delete act on the level set through LevelId. Each action uses a new PuzzleImporter
 * and then CloseEditor, which closes the panel and raises EditLevelClosed with true; Back raises
 * it with false. LevelName and LevelId write to controls made in InitControl, so they must be set
 * after it has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Close.Classes;
using Close.Properties;
using Fluid.Classes;
using Fluid.Controls;

namespace Close.Controls
{
    /// <summary>
    /// Edits the level chosen on the level list: imports a puzzle file as a new level, and renames
    /// or deletes an imported level. EditLevelClosed tells whether the levels must be reloaded.
    /// </summary>
    internal class EditLevel : FluidPanel
    {
        public delegate void EditLevelClosedDelegate(Boolean ReLoadLevels);

        private const int buttonHeight = 30;
        private const int margin = 10;

        private FluidLabel lblTitle;
        private FluidTextBox txtName;
        private FluidButton btnRename;
        private FluidButton btnDelete;
        private string _levelName;
        private int _levelId;

        public event EditLevelClosedDelegate EditLevelClosed;

        public bool NewGame { get; set; }

        public string LevelName
        {
            get { return _levelName; }
            set
            {
                _levelName = value;
                lblTitle.Text = value;
                txtName.Text = value;
            }
        }

        /// <summary>
        /// Rename and Delete are offered only for the imported levels, those in the import store.
        /// </summary>
        public int LevelId
        {
            get { return _levelId; }
            set
            {
                _levelId = value;
                // The import store is loaded afresh on each set; an id not found there, such as a
                // built-in level, hides the name box and the Rename and Delete buttons, leaving
                // Import and Back.
                bool imported = new PuzzleImporter().GetAllValuesFromImported().Level.FindBylid((byte)value) != null;
                txtName.Visible = imported;
                btnRename.Visible = imported;
                btnDelete.Visible = imported;
            }
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.SlateGray;
            // Controls span the display width less a 10-pixel margin on each side, so a 240-pixel
            // display gives 220-pixel-wide controls.
            int width = ThemeClass.Settings.DisplayWidth - 2 * margin;

            lblTitle = new FluidLabel(string.Empty, margin, margin, width, 20);
            lblTitle.Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
            Controls.Add(lblTitle);

            txtName = new FluidTextBox(margin, 40, width, 24);
            Controls.Add(txtName);
            btnRename = AddButton(Resources.RenameLabel, 70, btnRename_Click);
            btnDelete = AddButton(Resources.DeleteLabel, 110, btnDelete_Click);
            AddButton(Resources.ImportLabel, 160, btnImport_Click);
            // Back sits at the bottom: with the default height of 320 its top is 320 - 30 - 10 =
            // 280.
            AddButton(Resources.Back, ThemeClass.Settings.DisplayHeight - buttonHeight - margin, btnBack_Click);
        }

        private FluidButton AddButton(string text, int y, EventHandler click)
        {
            FluidButton button = new FluidButton(text, margin, y, ThemeClass.Settings.DisplayWidth - 2 * margin, buttonHeight);
            button.BackColor = ThemeClass.Settings.NumpadBackgroundColor;
            button.ForeColor = ThemeClass.Settings.NumpadForeColor;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The panel is closed before EditLevelClosed is raised; subscribers use the flag to decide
        /// whether levels must be reloaded.
        /// </summary>
        private void CloseEditor(bool changed)
        {
            Close();
            if (EditLevelClosed != null)
            {
                EditLevelClosed(changed);
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The first filter entry offers opensudoku, xml and the killer import extension
                // together, with All files as a fallback.
                dialog.Filter = "Puzzle files|*.opensudoku;*.xml;*." + PuzzleImporter.KillerSudokuImportFileExtension + "|All files|*.*";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // A failed import is logged as a warning with the file name, its message is shown,
                // and the editor stays open; only a successful import reaches CloseEditor(true).
                try
                {
                    new PuzzleImporter().Import(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MyLog.Write(MyLog.LogType.Warning, "Import", dialog.FileName, ex);
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            CloseEditor(true);
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            // The name is taken from the text box as typed, and the editor closes with true even
            // when the name is unchanged.
            new PuzzleImporter().RenameLevel((byte)LevelId, txtName.Text);
            CloseEditor(true);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            MessageDialog question = new MessageDialog();
            question.Message = Resources.DeleteLevelQuestion;
            question.OkText = Resources.RestartGameYes;
            question.CancelText = Resources.RestartGameNo;
            question.Result += new EventHandler<DialogEventArgs>(question_Result);
            // The answer is handled in question_Result, which the Result event calls.
            question.ShowModal(ShowTransition.FromBottom);
        }

        private void question_Result(object sender, DialogEventArgs e)
        {
            // Any answer other than OK leaves the editor open and the level untouched.
            if (e.Result != DialogResult.OK)
            {
                return;
            }
            // After the level is deleted, the editor closes with true so the caller knows the
            // levels changed.
            new PuzzleImporter().DeleteLevelFolder((byte)LevelId);
            CloseEditor(true);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            CloseEditor(false);
        }
    }
}
