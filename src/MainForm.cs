using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Close.Classes;
using Close.Controls;
using Fluid.Controls;
using Close.Data;
using Close.controls;

namespace Close
{
	public partial class MainForm : Form
	{
		public enum Screens { SelectLevel, Other }

		private const Int32 SM_CXSCREEN = 0;
		private const Int32 SM_CYSCREEN = 1;

		private LevelsPanel _levelMenu;

		private Int32 _currentGameLevel;
		private GameData.GameTypePossibilities _currentGameType;

		private Boolean _closingConfirmed;

		public MainForm()
		{
			this.InitializeComponent();

#if !DESIGN

			if (ThemeClass.Settings.AutoSizeHeight == true || ThemeClass.Settings.AutoSizeWidth == true)
			{
				try
				{
					Int32 menuHeight = 0;

					if (this.Menu != null)
						menuHeight = SystemInformation.MenuHeight;

					ThemeClass.Settings.DisplayHeight = Screen.PrimaryScreen.WorkingArea.Height - menuHeight;
					ThemeClass.Settings.DisplayWidth = Screen.PrimaryScreen.WorkingArea.Width;
					ThemeClass.Settings.DisplayHeight = (Int32)(ThemeClass.Settings.DisplayHeight / this.DetectResolutionFactorY());
					ThemeClass.Settings.DisplayWidth = (Int32)(ThemeClass.Settings.DisplayWidth / this.DetectResolutionFactorX());
				}
				catch (Exception ex)
				{
					MyLog.Write(MyLog.LogType.Warning, "Display resolution", String.Empty, ex);
				}
			}

			MyLog.Write(MyLog.LogType.Message, "Application started", String.Format("{0}:{1}x{2}", ThemeClass.Settings.AutoSizeHeight, ThemeClass.Settings.DisplayWidth, ThemeClass.Settings.DisplayHeight));

			Host.Bounds = new System.Drawing.Rectangle(0, 0, ThemeClass.Settings.DisplayWidth, ThemeClass.Settings.DisplayHeight);

			if (ThemeClass.Settings.PowerSaving == false)
			{
				PowerSaving.DisableDeviceSleep();
			}

			OpenLevelPanel();
#endif
		}


		private void levelMenu_ItemClick(Object sender, ListBoxItemEventArgs e)
		{
			Int32 levelId = ((LevelsPanel)sender).SelectedItem.Id;
			GameData.GameTypePossibilities gameType = ((LevelsPanel)sender).SelectedItem.GameType;

			((LevelsPanel)sender).Close();
			((LevelsPanel)sender).Dispose();

			this.OpenGamePanel(levelId, gameType);
		}

		private Single DetectResolutionFactorY()
		{
			const Single defaultDPI = 96.0f;
			return (this.CurrentAutoScaleDimensions.Height / defaultDPI);
		}

		private Single DetectResolutionFactorX()
		{
			const Single defaultDPI = 96.0f;
			return (this.CurrentAutoScaleDimensions.Width / defaultDPI);
		}

		private void OpenLevelPanel()
		{
			_levelMenu = new LevelsPanel();

			this.SetMenu(Screens.SelectLevel);

			_levelMenu.ShowMaximized();
			_levelMenu.ItemClick += new EventHandler<ListBoxItemEventArgs>(levelMenu_ItemClick);
		}

		private void OpenGamePanel(Int32 level, GameData.GameTypePossibilities gameType)
		{
			_currentGameLevel = level;
			_currentGameType = gameType;

			GamesPanel games = new GamesPanel(level, gameType);

			this.SetMenu(Screens.Other);

			games.BindData();
			games.ShowMaximized();
			games.ButtonBackClicked += new EventHandler<EventArgs>(gameMenu_ButtonBackClicked);
			games.ItemClick += new EventHandler<ListBoxItemEventArgs>(gameMenu_ItemClick);
		}

		private void gameMenu_ItemClick(Object sender, ListBoxItemEventArgs e)
		{
			String gt = ((GamesPanel)sender).SelectedText;
			UInt16 gid = UInt16.Parse(gt.Split(' ')[0]);

			((GamesPanel)sender).Close();
			((GamesPanel)sender).Dispose();

			this.StartGame(gid);
		}

		private void gameMenu_ButtonBackClicked(Object sender, EventArgs e)
		{
			((GamesPanel)sender).Close();
			((GamesPanel)sender).Dispose();

			this.OpenLevelPanel();
		}

		private void StartGame(UInt16 gid)
		{
			MainGui mg = new MainGui(gid, _currentGameType);
			mg.BackColor = System.Drawing.Color.Black;
			mg.ExitClick += new EventHandler(mg_ExitClick);

			mg.ShowMaximized(ShowTransition.None);
		}

		private void mg_ExitClick(Object sender, EventArgs e)
		{
			MainGui mg = (MainGui)sender;
			mg.Close();
			mg.Dispose();

			this.OpenGamePanel(_currentGameLevel, _currentGameType);
		}

		private void MainForm_KeyDown(Object sender, KeyEventArgs e)
		{
		}

		private void MainForm_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_closingConfirmed == true)
			{
				e.Cancel = false;
				return;
			}

			MessageDialog msgReallyQuit = new MessageDialog();
			msgReallyQuit.Message = Properties.Resources.QuitQuestion;
			msgReallyQuit.OkText = Properties.Resources.RestartGameYes;
			msgReallyQuit.CancelText = Properties.Resources.RestartGameNo;
			msgReallyQuit.Result += new EventHandler<Fluid.Classes.DialogEventArgs>(msgReallyQuit_Result);
			msgReallyQuit.ShowModal(ShowTransition.FromBottom);

			e.Cancel = true;
		}

		private void msgReallyQuit_Result(Object sender, Fluid.Classes.DialogEventArgs e)
		{
			if (e.Result != System.Windows.Forms.DialogResult.OK)
				return;

			_closingConfirmed = true;
			this.Close();
		}

		private void MainForm_Resize(Object sender, EventArgs e)
		{

		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			this.SetMenu(Screens.Other);

			EditLevel el = new EditLevel();
			el.NewGame = false;
			el.LevelId = _levelMenu.SelectedItem.Id;
			el.LevelName = _levelMenu.SelectedItem.Title;
			el.EditLevelClosed += new EditLevel.EditLevelClosedDelegate(this.RefreshLevelList);
			el.ShowMaximized();
		}

		private void RefreshLevelList(Boolean ReLoadLevels)
		{
			this.SetMenu(Screens.SelectLevel);

			if (ReLoadLevels == true)
			{
				GameDatabase.GamesData.RefreshData();
				_levelMenu.Reload();
			}
		}

		public void SetMenu(MainForm.Screens forScreen)
		{
			switch (forScreen)
			{
				case Screens.SelectLevel:
					this.menuItem2.Enabled = true;
					this.menuItem2.Text = Properties.Resources.LevelEditMenu;
					break;

				case Screens.Other:
					this.menuItem2.Enabled = false;
					this.menuItem2.Text = String.Empty;
					break;
			}
		}

		[DllImport("coredll.dll")]
		public static extern Int32 GetSystemMetrics(Int32 nIndex);
	}
}
