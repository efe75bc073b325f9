using System;
using System.Drawing;
using Close.Classes;
using Close.controls.MenuPanels;
using Close.Data;
using Fluid.Controls;

namespace Close.Controls
{
    /// <summary>
    /// The first screen: the list of levels. ItemClick is raised with the panel as sender.
    /// </summary>
    internal class LevelsPanel : FluidPanel
    {
        private LevelListBox list;

        public event EventHandler<ListBoxItemEventArgs> ItemClick;

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.White;
            list = new LevelListBox();
            list.Bounds = new Rectangle(0, 0, ThemeClass.Settings.DisplayWidth, ThemeClass.Settings.DisplayHeight);
            list.ItemClick += new EventHandler<ListBoxItemEventArgs>(list_ItemClick);
            Controls.Add(list);
            Reload();
        }

        public LevelDetail SelectedItem
        {
            get { return (LevelDetail)list.GetItem(list.SelectedItemIndex); }
        }

        /// <summary>
        /// Binds the list to the levels again and selects the first one.
        /// </summary>
        public void Reload()
        {
            NotifyList levels = new NotifyList();
            foreach (LevelDetail level in GameDatabase.GamesData.GetLevels())
            {
                levels.Add(level);
            }
            list.DataSource = levels;
            list.SelectedItemIndex = 0;
        }

        private void list_ItemClick(object sender, ListBoxItemEventArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(this, e);
            }
        }
    }
}
