using Close.Controls;
using Close.Data;

namespace Close.controls.MenuPanels
{
    /// <summary>
    /// One level of the level list, made from a Level row.
    /// </summary>
    internal class LevelDetail : NotifyItemBase
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public GameData.GameTypePossibilities GameType { get; set; }

        public LevelDetail(int id, string title, GameData.GameTypePossibilities gameType)
        {
            this.Id = id;
            this.Title = title;
            this.GameType = gameType;
        }
    }
}
