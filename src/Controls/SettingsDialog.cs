/*
 * Builds a modal panel, as wide as the display, that lists the application name, assembly version,
 * credit and web labels, the display size and a close button. Show creates a fresh panel each time
 * and slides it in from the bottom; the button slides it out the same way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Close.Properties;

namespace Close.controls{
	/// <summary>
	/// Dialog na zobrazení nastavení
	/// </summary>
	class SettingsDialog : Fluid.Controls.FluidPanel{

		Color tabBackGroundActive = Color.SlateGray;
		int buttonWidth = 50;
		int panelWidth = Classes.ThemeClass.Settings.DisplayWidth;
		int leftMargin = 20;
		protected override void InitControl() {
			base.InitControl();
			this.BackColor = tabBackGroundActive;
			// The fixed height of 100 holds the rows placed at y 0, 20, 32, 44 and 56 and the
			// button at 75, which ends at 95.
			this.Bounds = new Rectangle(0, 0, panelWidth, 100);

			// Labels fill the width between the two margins; a 240 pixel display gives 240 - 40 =
			// 200.
			int labelWidth = panelWidth - (2 * leftMargin);
			Fluid.Controls.FluidLabel lblAppName = new Fluid.Controls.FluidLabel("Close Sudoku", leftMargin, 20, labelWidth, 20);
			lblAppName.Font = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Regular);
			this.Controls.Add(lblAppName);

			// The version comes from the assembly running this code.
			string ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			Fluid.Controls.FluidLabel lblAppVer = new Fluid.Controls.FluidLabel("Version: " + ver, leftMargin, 32, labelWidth, 20);
			lblAppVer.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);
			this.Controls.Add(lblAppVer);

			Fluid.Controls.FluidLabel lblAppYear = new Fluid.Controls.FluidLabel("©2011, telmevan", leftMargin, 44, labelWidth, 20);
			lblAppYear.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);
			this.Controls.Add(lblAppYear);

			Fluid.Controls.FluidLabel lblWeb = new Fluid.Controls.FluidLabel("http://closesudoku.example/", leftMargin, 56, labelWidth, 20);
			lblWeb.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);
			this.Controls.Add(lblWeb);

			Fluid.Controls.FluidButton ok = new Fluid.Controls.FluidButton(Resources.PopupClose);
			// Centers the button: a 240 pixel panel puts it at x = (240 - 50) / 2 = 95.
			ok.Bounds = new Rectangle((Bounds.Width - buttonWidth) / 2, 75, buttonWidth, 20);
			ok.Click += new EventHandler(okBtn_Click);
			ok.BackColor = Classes.ThemeClass.Settings.NumpadBackgroundColor;
			ok.ForeColor = Classes.ThemeClass.Settings.NumpadForeColor;
			this.Controls.Add(ok);

			// Added last but placed at y 0, so it shows above the name label.
			Fluid.Controls.FluidLabel lblSize = new Fluid.Controls.FluidLabel(string.Format("Display size {0} x {1} px.", Classes.ThemeClass.Settings.DisplayWidth, Classes.ThemeClass.Settings.DisplayHeight), leftMargin, 0, labelWidth, 20);
			lblSize.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);
			this.Controls.Add(lblSize);

		}

		/// <summary>
		/// zobrazení nastavení
		/// </summary>
		public static void Show() {
			SettingsDialog dialog = new SettingsDialog();
			dialog.ShowModal(Fluid.Controls.ShowTransition.FromBottom);
		}

		private void okBtn_Click(object sender, EventArgs e) {
			this.Close(Fluid.Controls.ShowTransition.FromBottom);
		}
		
	}
}
