/*
 * Starts the application: when the settings force a language, it applies that UI culture, reads
 * one resource string to test it and on failure falls back to English, then runs the main form.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Close.Classes;
using Close.Properties;

namespace Close
{
    static class Program
    {
        /// <summary>
        /// hlavni vstupni bod aplikace
        /// </summary>
        [MTAThread]
        static void Main()
        {
            if (!string.IsNullOrEmpty(ThemeClass.Settings.EnforcedLanguage))
            {
                MyLog.Write(MyLog.LogType.Message, "Culture settings", "Started manual.");
                CultureInfo enforcedCulture = new CultureInfo(ThemeClass.Settings.EnforcedLanguage);
                MobileGlobalization.CurrentUICulture = enforcedCulture;
                try
                {
                    MyLog.Write(MyLog.LogType.Message, "Culture settings", "Try to set: " + ThemeClass.Settings.EnforcedLanguage);
                    // Reading a resource makes the lookup happen under the new culture, so a
                    // failure surfaces here inside the try.
                    _ = Resources.PopupClose;
                }
                catch (Exception ex)
                {
                    // The fallback culture is neutral English.
                    CultureInfo englishCulture = new CultureInfo("EN");
                    MobileGlobalization.CurrentUICulture = englishCulture;
                    MyLog.Write(MyLog.LogType.Error, "Culture settings", "Culture settings failed - reset to english");
                    MyLog.Write(MyLog.LogType.Message, "Culture settings", ex.ToString());
                }
            }
            Application.Run(new MainForm());
        }
    }
}
