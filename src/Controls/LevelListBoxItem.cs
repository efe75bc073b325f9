using Close.controls.MenuPanels;

namespace Close.Controls
{
	/// <summary>
	/// Item of the level selection menu
	/// </summary>
	internal class LevelListBoxItem : NotifyItemBase
	{
		LevelDetail category;

		/// <summary>
		/// The level that the item stands for
		/// </summary>
		public LevelDetail Category
		{
			get
			{
				return category;
			}
			set
			{
				category = value;
			}
		}

		/// <summary>
		/// Title shown in the menu
		/// </summary>
		public string Title
		{
			get
			{
				// Reads through Category on every call, so it throws NullReferenceException while
				// Category is null.
				return Category.Title;
			}
		}

		/// <summary>
		/// The level's id in the database
		/// </summary>
		public int Lid
		{
			get
			{
				// Like Title, this needs Category set first.
				return Category.Id;
			}
		}
	}
}
