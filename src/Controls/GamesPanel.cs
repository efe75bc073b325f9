/*
 * Shows the games of the level and game type passed to the constructor in a list above a
 * full-width back button, and raises list clicks and the back click again with this panel as
 * sender. The list stays empty until BindData fills it from GameDatabase.
 */
using System;
using System.Drawing;
using Close.Classes;
using Close.controls.MenuPanels;
using Close.Data;
using Close.Properties;
using Fluid.Controls;

namespace Close.Controls
{
    /// <summary>
    /// The games of one level with a back button. ItemClick is raised with the panel as sender.
    /// </summary>
    internal class GamesPanel : FluidPanel
    {
        private const int backButtonHeight = 30;

        private readonly int _level;
        private readonly GameData.GameTypePossibilities _gameType;
        private LevelListBox list;

        public event EventHandler<ListBoxItemEventArgs> ItemClick;
        public event EventHandler<EventArgs> ButtonBackClicked;

        public GamesPanel(int level, GameData.GameTypePossibilities gameType)
        {
            _level = level;
            _gameType = gameType;
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.White;
            int width = ThemeClass.Settings.DisplayWidth;
            int height = ThemeClass.Settings.DisplayHeight;

            list = new LevelListBox();
            // The list fills the display except for the 30-pixel strip of the back button; at the
            // default height of 320 it is 290 pixels tall.
            list.Bounds = new Rectangle(0, 0, width, height - backButtonHeight);
            list.ItemClick += new EventHandler<ListBoxItemEventArgs>(list_ItemClick);
            Controls.Add(list);

            FluidButton back = new FluidButton(Resources.Back, 0, height - backButtonHeight, width, backButtonHeight);
            back.BackColor = ThemeClass.Settings.NumpadBackgroundColor;
            back.ForeColor = ThemeClass.Settings.NumpadForeColor;
            back.Click += new EventHandler(back_Click);
            Controls.Add(back);
        }

        public string SelectedText
        {
            get { return list.SelectedText; }
        }

        public void BindData()
        {
            NotifyList games = new NotifyList();
            // Each call builds a new NotifyList and assigns it as the data source, so calling
            // BindData again rebinds the list instead of adding to the old items.
            foreach (GameDetail game in GameDatabase.GamesData.GetGamesInLevel(_level, _gameType))
            {
                games.Add(game);
            }
            list.DataSource = games;
        }

        private void list_ItemClick(object sender, ListBoxItemEventArgs e)
        {
            // Raising the event with this panel as sender lets handlers read SelectedText through
            // the sender.
            if (ItemClick != null)
            {
                ItemClick(this, e);
            }
        }

        private void back_Click(object sender, EventArgs e)
        {
            if (ButtonBackClicked != null)
            {
                ButtonBackClicked(this, e);
            }
        }
    }
}
