/*
 * Measures elapsed seconds since the start time plus an offset, and a Windows Forms timer raises
 * OneSecondTick each second with the current reading. Stop freezes the reading but leaves the
 * timer enabled, so ticks keep reporting the frozen value; Reset starts a fresh run from zero.
 */
using System;
using System.Windows.Forms;

namespace Close.Classes
{
    class StopWatch
    {
        #region Delegates

	    public delegate void TimeDelegate(double time);

	    #endregion Delegates

	    #region Fields

        Timer _timer;
	    double _offset;
	    DateTime _startTime;
	    DateTime _stopTime;
	    bool _timerRunning = false;

	    #endregion Fields

	    #region Constructor

	    public StopWatch(double offset)
	    {
            Constructor(offset, true);
	    }
        public StopWatch(double offset,bool running)
        {
            Constructor(offset, running);
        }

        /// <summary>
        /// Stop time keeps its default until Stop runs; a watch built not running keeps its timer
        /// disabled and reports only the offset until Reset.
        /// </summary>
        private void Constructor(double offset, bool running)
        {
            //initialize stopwatch
            _offset = offset;
            _startTime = DateTime.Now;

            _timer = new Timer();
            _timer.Interval = 1000;
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Enabled = running;
            _timerRunning = running;
        }

	    #endregion Constructor

	    #region Events

	    public event TimeDelegate OneSecondTick;

        void _timer_Tick(object sender, EventArgs e)
        {
            if (OneSecondTick != null)
            {
                OneSecondTick(this.ElapsedTime);
            }
        }
	    #endregion Events

	    #region Properties

	    public double ElapsedTime
	    {
            get
            {
                // Example: offset 30 and a start 12 seconds ago give 42 while running; after Stop
                // at that moment the reading stays 42.
                DateTime stopTime = _timerRunning ? DateTime.Now : _stopTime;
                TimeSpan timespan = stopTime - _startTime;

                // Only the timer's enabled flag decides this branch, so a watch never enabled
                // returns the offset unchanged.
                if (_timer.Enabled == false)
                {
                    return _offset;
                }
                else
                {
                    //pojistka peci
                    if (timespan.TotalSeconds > double.MaxValue - _offset)
                    {
                        // Clamps the sum so adding the offset cannot go past double.MaxValue.
                        return double.MaxValue;
                    }
                    else
                    {
                        return timespan.TotalSeconds + _offset;
                    }                
                }
            }
	    }

	    #endregion Properties

	    #region Methods

	    public void Reset()
	    {
            _startTime = DateTime.Now;
            _offset = 0.0;
            _timerRunning = true;
            _timer.Enabled = true;   
        }

	    public void Stop ()
	    {
            _timerRunning = false;
            _stopTime = DateTime.Now;
        }

	    #endregion Methods
    }
}
