using Close.controls.MenuPanels;
using Fluid.Controls;

namespace Close.Controls
{
    internal class LevelListBox : ListBoxBase
    {
        private SelectLevelTemplate detail;

        protected override void InitControl()
        {
            base.InitControl();

            detail = new SelectLevelTemplate();
            ItemTemplate = detail;
            // Row height follows the template, so it must be set after ItemTemplate.
            ItemHeight = ItemTemplate.Height;
        }

        public NotifyItemBase Item
        {
            // Yields null when there is no selection or the item is not a NotifyItemBase.
            get => GetItem(SelectedItemIndex) as NotifyItemBase;
        }

        public string SelectedText
        {
            get
            {
                // Items are either LevelDetail, shown by title, or GameDetail, shown by Id; any
                // other type throws on the cast below. With no selection the text is null.
                if (GetItem(SelectedItemIndex) is LevelDetail)
                {
                    return ((LevelDetail)this.GetItem(this.SelectedItemIndex)).Title;
                }
                else
                {
                    return ((GameDetail)this.GetItem(this.SelectedItemIndex))?.Id.ToString();
                }
            }
        }

        private void LevelListBox_ItemClick(object source, ListBoxItemEventArgs e)
        {
        }
    }
}
