/*
 * Holds one saved game's id, elapsed play time in seconds, last played date and state byte, and
 * turns them into display text for a list item. The state byte maps to one of three resource
 * strings, the seconds become a clock-style string, and a minimum date yields empty text.
 */
using Close.Controls;
using Close.Data;
using Close.Properties;
using System;

namespace Close.controls.MenuPanels
{
    internal class GameDetail : NotifyItemBase
    {
        public ushort Id { get; set; }
        public double TimeElapsed { get; set; }
        public DateTime LastPlayedDate { get; set; }
        public byte State { get; set; }

        /// <summary>
        /// playedTime is in seconds, because TimeElapsedString reads it through
        /// TimeSpan.FromSeconds.
        /// </summary>
        public GameDetail(ushort id, double playedTime, DateTime date, byte state)
        {
            this.Id = id;
            this.TimeElapsed = playedTime;
            this.LastPlayedDate = date;
            this.State = state;
        }

        public string StateString
        {
            get
            {
                // State is stored as a byte, so each GameStates value is cast to byte for the
                // comparison.
                switch (State)
                {
                    case (byte)GameStates.InProgess: return Resources.StateResi;
                    case (byte)GameStates.Completed: return Resources.StateVyreseno;
                    case (byte)GameStates.NotPlayed: return Resources.StateNereseno;
                    // Any byte outside the three GameStates values throws when the state is
                    // displayed.
                    default: throw new ApplicationException("Incorrect game state");
                }
            }
        }

        public string TimeElapsedString
        {
            get
            {
                TimeSpan tmsp = TimeSpan.FromSeconds(TimeElapsed);
                // Under one hour the hours are left out and minutes are unpadded, e.g. 125 seconds
                // shows "2:05".
                if (tmsp.TotalHours < 1)
                {
                    return string.Format("{1}:{2}", tmsp.Hours, tmsp.Minutes, tmsp.Seconds.ToString("00"));
                }
                // Whole days count as hours, e.g. 90000 seconds shows "25:00:00".
                return string.Format("{0}:{1}:{2}", (int)tmsp.TotalHours, tmsp.Minutes.ToString("00"), tmsp.Seconds.ToString("00"));
            }
        }

        public string LastPlayedDateString
        {
            get
            {
                // DateTime.MinValue counts as having no date; other dates use the current
                // culture's default format.
                if (this.LastPlayedDate.Equals(DateTime.MinValue))
                {
                    return string.Empty;
                }
                return this.LastPlayedDate.ToString();
            }
        }
    }
}
