using Close.controls.MenuPanels;

namespace Close.Controls
{
	/// <summary>
	/// 关卡选择菜单项对象
	/// </summary>
	internal class LevelListBoxItem : NotifyItemBase
	{
		LevelDetail category;

		/// <summary>
		/// 菜单项代表的关卡分组对象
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
		/// 菜单显示标题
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
		/// 关卡分组对应的数据库里的ID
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
