using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Net.DalbeTor.SOLLETIX.Datapage.DPUserControls.Handlers
{
    /// <summary>
    /// Watches the application's input; once Start is called, DealWithIdle runs when no input has
    /// come for MaxIdleInterval seconds while IsEnabled is true.
    /// </summary>
    public abstract class IdleHandler
    {
        private DispatcherTimer _timer;
        private DateTime _lastInputTime = DateTime.Now;

        public abstract void DealWithIdle();

        public abstract bool IsEnabled { get; }

        /// <summary>
        /// Seconds without input before DealWithIdle runs.
        /// </summary>
        public abstract double MaxIdleInterval { get; }

        /// <summary>
        /// Restarts the idle time; the first call also starts watching.
        /// </summary>
        public void Start()
        {
            _lastInputTime = DateTime.Now;
            if (_timer != null)
            {
                return;
            }

            InputManager.Current.PreProcessInput += (s, e) => _lastInputTime = DateTime.Now;
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (IsEnabled && (DateTime.Now - _lastInputTime).TotalSeconds >= MaxIdleInterval)
            {
                _lastInputTime = DateTime.Now;
                DealWithIdle();
            }
        }
    }
}
