/*
 * Holds layout sizes, colours and play options, loaded on the first read of Settings and kept for
 * the rest of the process. Load returns a new instance with the initializer defaults when no file
 * exists; otherwise XmlSerializer fills the public read-write properties from the file. Colour and
 * brush properties are marked XmlIgnore, so they never come from the file, and the static fonts
 * and brushes are shared by every caller.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace Close.Classes
{
    /// <summary>
    /// Display sizes, board and keypad colours and play options. The single instance Settings is
    /// read from Settings\settings.xml beside the executable when that file exists; otherwise the
    /// defaults below fit a 240×320 portrait screen.
    /// </summary>
    public class ThemeClass
    {
        public enum DisplayModes { SingleNumber, Popup, Mixed }

        public enum NotesAlignmentEnum { killer, monospace, regular }

        private static ThemeClass _settings;

        public static readonly Font bigFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
        public static readonly Font smallFont = new Font(FontFamily.GenericSansSerif, 5f, FontStyle.Regular);
        public static readonly Color textBrush = Color.Navy;
        public static readonly Color downTextbrush = Color.White;
        public static readonly Brush textBrushSmall = new SolidBrush(Color.DimGray);
        public static readonly Brush downTextbrushSmall = new SolidBrush(Color.White);

        public static ThemeClass Settings
        {
            get
            {
                // Only the first read loads the file; later reads return the same instance, and
                // the file is not read again.
                if (_settings == null)
                {
                    _settings = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("Settings", "settings.xml")));
                }
                return _settings;
            }
        }

        private static ThemeClass Load(string file)
        {
            if (!File.Exists(file))
            {
                return new ThemeClass();
            }
            using (FileStream stream = File.OpenRead(file))
            {
                // XmlSerializer runs the parameterless constructor first, so properties missing
                // from the file keep their initializer values; a malformed file makes Deserialize
                // throw, and the exception leaves the Settings getter.
                return (ThemeClass)new XmlSerializer(typeof(ThemeClass)).Deserialize(stream);
            }
        }

        public int DisplayWidth { get; set; } = 240;
        public int DisplayHeight { get; set; } = 320;
        public bool AutoSizeWidth { get; set; }
        public bool AutoSizeHeight { get; set; }

        // Nine cells of 26×29 pixels and two gaps of 2 pixels give a board of 238×265.
        public int GridWidth { get; set; } = 234;
        public int GridHeight { get; set; } = 261;
        public int RowBetweenGap { get; set; } = 2;
        public int ColBetweenGap { get; set; } = 2;

        public int ButtonsPanelHeight { get; set; } = 50;
        public int PopMenuSmallWidth { get; set; } = 30;
        public int PopMenuHeight { get; set; } = 50;

        public DisplayModes DisplayMode { get; set; } = DisplayModes.SingleNumber;
        public NotesAlignmentEnum NotesAlignment { get; set; } = NotesAlignmentEnum.monospace;
        public bool HightLightAreas { get; set; } = true;
        public bool PowerSaving { get; set; }
        public string EnforcedLanguage { get; set; } = string.Empty;

        /// <summary>
        /// XmlSerializer cannot write Color or Brush values usefully, so this property and those
        /// below are left out of settings.xml.
        /// </summary>
        [XmlIgnore] public Color BoardBackground { get; set; } = Color.White;
        [XmlIgnore] public Color BoardBackgroundImprinted { get; set; } = Color.Gainsboro;
        [XmlIgnore] public Color BoardBackgroundLast { get; set; } = Color.LightSkyBlue;
        [XmlIgnore] public Color BoardBackgroundSelected { get; set; } = Color.LightYellow;
        [XmlIgnore] public Color BoardForeColorConflict { get; set; } = Color.Red;
        [XmlIgnore] public Brush BoardForeColorImprinted { get; set; } = new SolidBrush(Color.Black);
        [XmlIgnore] public Color NumpadBackgroundColor { get; set; } = Color.FromArgb(48, 48, 48);
        [XmlIgnore] public Color NumpadForeColor { get; set; } = Color.White;
    }
}
