/*
 * Once the window has loaded, it polls static progress values from TextReportExporter every second
 * and shows the current part, the command count and index, elapsed and estimated remaining time,
 * and a progress bar. Timer ticks arrive off the UI thread, so the handler re-invokes itself on
 * the window's dispatcher before touching controls.
 */
namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    using static TextReportExporter;

    /// <summary>
    /// StatusWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StatusWindow
    {
        // StatusWindow 状态窗口
        public StatusWindow()
        {
            InitializeComponent();
        }

        // 声明 定时执行事件 TimerElapsedEvent
        public delegate void TimerElapsedEvent(object sender, System.Timers.ElapsedEventArgs e);

        private System.Timers.Timer _autoCheckTimer;

        // Window Loaded 启动。
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The null check keeps a repeated Loaded event from starting a second timer.
            if (_autoCheckTimer == null)
            {
                _autoCheckTimer = new System.Timers.Timer();
                _autoCheckTimer.Interval = 1000;// 多少毫秒查询一次
                _autoCheckTimer.Elapsed += _autoCheckTimer_Elapsed;
                _autoCheckTimer.Start();
            }
        }

        private void _autoCheckTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                txtPartName.Text = PartCurrentName;
                txtTotalCommandCount.Text = VariableTotalCount.ToString();
                txtCurrentCommandIndex.Text = VariableCurrentIndex.ToString();
                txtCurrentCommandName.Text = VariableCurrentName;

                // 计算剩余时间
                var ss = System.DateTime.Now - TimeStart;
                // Building from the truncated integer seconds drops the fractional part from the
                // display.
                System.TimeSpan escaped = new System.TimeSpan(0, 0, (int)ss.TotalSeconds);
                txtTimeEscaped.Text = escaped.ToString();

                // This is a linear estimate from elapsed time times remaining commands over
                // finished ones: 30 s elapsed at index 10 of 40 gives 30*30/10 = 90 s. Index 0
                // shows zero rather than dividing by zero.
                System.TimeSpan remaining = VariableCurrentIndex > 0
                    ? new System.TimeSpan(0, 0, (int)(escaped.TotalSeconds * (VariableTotalCount - VariableCurrentIndex) / VariableCurrentIndex))
                    : System.TimeSpan.Zero;
                txtTimeRemaining.Text = remaining.ToString();

                // With a total of 0, the bar animates instead of showing an empty 0-to-0 range.
                prgStats.IsIndeterminate = VariableTotalCount == 0;
                prgStats.Maximum = VariableTotalCount;
                prgStats.Value = VariableCurrentIndex;
            }
            else
            {
                // The re-invoked call passes CheckAccess, so it recurses only once, and Invoke
                // blocks the timer thread until the update finishes.
                this.Dispatcher.Invoke(new TimerElapsedEvent(_autoCheckTimer_Elapsed), sender, e);
            }
        }
    }
}
