/*
 * Lays out one row of a level list, 240 by 46 pixels, and fills it from either a LevelDetail or a
 * GameDetail. InitControl builds four labels once. OnBindValue then rewrites their text and the
 * width of the first label for each bound value. InvalidateItem asks the parent LevelListBox to
 * redraw this row by its ItemIndex.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Fluid.Controls;
using Close.Data;
using Close.controls.MenuPanels;

namespace Close.Controls
{
	internal class SelectLevelTemplate : FluidTemplate
	{
		private FluidLabel lblId;
		private FluidLabel lblPlayedTime;
		private FluidLabel lblState;
		private FluidLabel lblDate;

		/// <summary>
		/// Set up Controls and default properties
		/// </summary>
		protected override void InitControl()
		{
			base.InitControl();

            Bounds = new Rectangle(0, 0, 240, 46);

            // oznaceni hry
			lblId = new FluidLabel("", 3, 3, 50, 20);
			lblId.LineAlignment = StringAlignment.Near;
			lblId.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			lblId.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
			Controls.Add(lblId);

            // detail stavu hry
			lblState = new FluidLabel("", 56, 3, 100, 20);
            lblState.LineAlignment = StringAlignment.Near;
			lblState.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			lblState.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);
			Controls.Add(lblState);

			lblPlayedTime = new FluidLabel("", 56, 26, 100, 20);
			lblPlayedTime.LineAlignment = StringAlignment.Center;
			lblPlayedTime.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
			Controls.Add(lblPlayedTime);

			// Placed at x 106 with width 120, so it ends at x 226, inside the 240-wide row.
			lblDate = new FluidLabel("", 106, 26, 120, 20);
			lblDate.LineAlignment = StringAlignment.Near;
            lblDate.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			lblDate.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);
			Controls.Add(lblDate);
		}

		/// <summary>
		/// return the parent list box
		/// </summary>
		private LevelListBox ListBox
		{
			// Yields null when the parent is not a LevelListBox, and InvalidateItem then fails
			// with a NullReferenceException.
			get { return Parent as LevelListBox; }
		}

		#region IFluidTemplate Members
		public void InvalidateItem()
		{
			ListBox.InvalidateItem(ItemIndex);
		}

		/// <summary>
		/// Set up the columns attributes based on the current Item value, a
		/// LevelDetail or GameDetail instance.
		/// </summary>
		protected override void OnBindValue(object value)
		{
            // Both branches set the lblId bounds, so a width left by an earlier binding of the
            // other type does not carry over when the template is bound again.
            if (value is LevelDetail)
            {
                lblId.Text = ((LevelDetail)value).Title;
                lblId.Bounds = new Rectangle(3, 3, 200, 20);
                // The chained assignment blanks the three game-only labels in one statement, so no
                // earlier game data stays on a level row.
                lblPlayedTime.Text = lblState.Text = lblDate.Text = String.Empty;
            }
            else if (value is GameDetail)
            {
                GameDetail gd = value as GameDetail;
                lblId.Text = gd.Id.ToString();
                lblId.Bounds = new Rectangle(3, 3, 50, 20);
                lblPlayedTime.Text = gd.TimeElapsedString;
                lblState.Text = gd.StateString;
                lblDate.Text = gd.LastPlayedDateString;
            }
            else //neznamy objekt danych
			{
                // Any other value ends here, null included, because "is" tests false for null.
                throw new NotImplementedException("combo binding");
			}
		}

		#endregion
	}
}
