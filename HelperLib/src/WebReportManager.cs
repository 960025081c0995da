/*
 * Hosts a web service over basic HTTP at a URL kept in the registry, and offers a system tray icon
 * whose menu reopens the main window, stops the service or exits. Current hands out one shared
 * instance. Initialize reads the URL through GetWebReportServiceURL, which falls back to and
 * stores a default, and then Start opens the host. The _serviceHost field is the shared state:
 * Start needs it null, Stop needs it set and clears it, and the tray handlers read it. The tray
 * icon appears only after AddNotifyIcon is called.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using System.ServiceModel.Description;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public class WebReportManager
    {
        #region Singleton

        /// <summary>
        /// Created by the Current getter on first access and shared by every caller after that.
        /// </summary>
        private static WebReportManager _current;
        public static WebReportManager Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new WebReportManager();
                }

                return _current;
            }
        }

        #endregion

        #region Registration

        private string _webReportServiceURL;

        /// <summary>
        /// Reads the current user's key, creating it if absent. When the value is missing and the
        /// process is admin, it falls back to the .DEFAULT profile. If the value is still null or
        /// empty, the default URL is written through WriteUrlToRegistry and returned, so the next
        /// call finds a stored value.
        /// </summary>
        public static string GetWebReportServiceURL()
        {
            Microsoft.Win32.RegistryKey webReportKey =
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\RalraNor\\DataPage+\\WebReportServer");

            object value = webReportKey.GetValue("WebReportServiceURL");
            if (value == null && DPApplication.IsAdmin())
            {
                //try to obtain web report server url from the default user profile
                value = Microsoft.Win32.Registry.Users.CreateSubKey(".DEFAULT\\Software\\RalraNor\\DataPage+\\WebReportServer").GetValue("WebReportServiceURL");
            }
            if (value == null || String.IsNullOrEmpty(value.ToString()))
            {
                WriteUrlToRegistry("http://localhost:1978/");
                return "http://localhost:1978/";
            }

            return value.ToString();
        }
        /// <summary>
        /// Always writes under the current user, and also under the .DEFAULT profile when admin, so
        /// the admin fallback in GetWebReportServiceURL later reads the same value.
        /// </summary>
        public static void WriteUrlToRegistry(string url)
        {
            Microsoft.Win32.RegistryKey webReportKey =
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\RalraNor\\DataPage+\\WebReportServer");
            webReportKey.SetValue("WebReportServiceURL", url);
            if (DPApplication.IsAdmin())
            {
                webReportKey = Microsoft.Win32.Registry.Users.CreateSubKey(".DEFAULT\\Software\\RalraNor\\DataPage+\\WebReportServer");
                webReportKey.SetValue("WebReportServiceURL", url);
            }
        }
        /// <summary>
        /// The URL must be set before Start, because Start builds the host's base address from
        /// WebReportServiceURL.
        /// </summary>
        public void Initialize()
        {
            WebReportServiceURL = GetWebReportServiceURL();
            Start();
        }
        /// <summary>
        /// Persists the current property value to the same keys and under the same admin rule as
        /// WriteUrlToRegistry.
        /// </summary>
        public void Save()
        {
            Microsoft.Win32.RegistryKey webReportKey =                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\RalraNor\\DataPage+\\WebReportServer");
            webReportKey.SetValue("WebReportServiceURL", WebReportServiceURL);
            if (DPApplication.IsAdmin())
            {
                webReportKey =  Microsoft.Win32.Registry.Users.CreateSubKey(".DEFAULT\\Software\\RalraNor\\DataPage+\\WebReportServer");
                webReportKey.SetValue("WebReportServiceURL", WebReportServiceURL);
            }
        }

        public void Dispose()
        {
        }
        public string WebReportServiceURL
        {
            get
            {
                return _webReportServiceURL;
            }
            set
            {
                _webReportServiceURL = value;
            }
        }

        #endregion

        # region Service functions

        private void _serviceHost_Faulted(object sender, EventArgs e)
        {
        }

        private void _serviceHost_Closed(object sender, EventArgs e)
        {

        }

        private void _serviceHost_Closing(object sender, EventArgs e)
        {

        }

        private void _serviceHost_Opened(object sender, EventArgs e)
        {

        }

        private void _serviceHost_Opening(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Null whenever no service is running. Start and Stop use it as the only running flag.
        /// </summary>
        ServiceHost _serviceHost = null;
        public bool Start()
        {
            try
            {
               
                // This throw lands in the catch below, which leaves an already opened host
                // untouched because its state is Opened.
                if (_serviceHost!=null)
                {
                    throw new Exception("The service is started already.");
                }
               
                Type t = typeof(HaspService);
                // The endpoint addresses added below are relative to this base address, so the
                // service listens at the base URL plus "HaspService" and metadata at the base URL
                // plus "MEX". The type t serves as both the service type and the contract type.
                _serviceHost = new ServiceHost(t, new Uri(WebReportServiceURL));

                _serviceHost.Opening +=new EventHandler(_serviceHost_Opening);
                _serviceHost.Opened +=new EventHandler(_serviceHost_Opened);
                _serviceHost.Closing+=new EventHandler(_serviceHost_Closing);
                _serviceHost.Closed+=new EventHandler(_serviceHost_Closed);
                _serviceHost.Faulted+=new EventHandler(_serviceHost_Faulted);
                // HttpGetEnabled publishes metadata by HTTP GET at the base address, which works
                // only because the base address is HTTP.
                ServiceMetadataBehavior beha = new ServiceMetadataBehavior();
                beha.HttpGetEnabled = true;
                _serviceHost.Description.Behaviors.Add(beha);

                BasicHttpBinding httpBinding = new BasicHttpBinding();
                // Buffered mode holds each whole message in memory. The int.MaxValue limits lift
                // the default size and array caps so large payloads are accepted.
                httpBinding.TransferMode = TransferMode.Buffered;
                httpBinding.MaxReceivedMessageSize = int.MaxValue;
                httpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
		
                _serviceHost.AddServiceEndpoint(t, httpBinding, "HaspService");
                // The metadata endpoint uses a fresh binding with default limits.
                _serviceHost.AddServiceEndpoint(typeof(IMetadataExchange), new BasicHttpBinding(), @"MEX");

                // Open the ServiceHost to start listening for messages.
               _serviceHost.Open();
               
                return true;
            }
            catch (Exception ex)
            {
                // Only a host that failed to open is aborted and cleared, so a later Start can try
                // again with a null field.
                if (_serviceHost != null && _serviceHost.State != CommunicationState.Opened)
                {
                    _serviceHost.Abort();
                    _serviceHost = null;
                }

                ExceptionHandler.ThrowException(ex);

                return false;

            }
           

        }

        public bool Stop()
        {
            try
            {

                if (_serviceHost == null)
                {
                    throw new Exception("The service is not started yet.");
                }

                // If Close throws, the field is not cleared and the catch reports the error.
                _serviceHost.Close();
                _serviceHost = null;
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);

                return false;
                
            }
        }

        
        /// <summary>
        /// Stop's result is ignored, so Start runs even when nothing was running. In that case Stop
        /// has already reported "not started" through ExceptionHandler.
        /// </summary>
        public void Restart()
        {
            Stop();
            Start();
        }

        # endregion

        #region System Tray

        /// <summary>
        /// Created with the instance but stays hidden until AddNotifyIcon sets it up and makes it
        /// visible.
        /// </summary>
        readonly NotifyIcon _notifyIcon = new NotifyIcon();

        public void AddNotifyIcon()
        {
            _notifyIcon.Text = "WebReport Server";
            // The icon is loaded from a packed resource stream supplied by DPApplication.
            _notifyIcon.Icon = new System.Drawing.Icon(DPApplication.GetResourceStream("/WebReportServiceSetting;component/PCDMIS_WebReporter.ico"));
            _notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            _notifyIcon.MouseDoubleClick += OnNotifyIconDoubleClick;
            _notifyIcon.ContextMenu = CreateContextMenu();
            _notifyIcon.Visible = true;
        }

        private ContextMenu CreateContextMenu()
        {
            ContextMenu cm = new ContextMenu();

            MenuItem mi1 = new MenuItem();
            mi1.Text = "Open...";
            mi1.DefaultItem = true;
            mi1.Click += OnOpenClick;
            cm.MenuItems.Add(mi1);

            MenuItem mi2 = new MenuItem();
            mi2.Text = "Stop service";
            mi2.Click += OnStopServiceClick;
            cm.MenuItems.Add(mi2);

            MenuItem mi4 = new MenuItem();
            mi4.Text = "Exit";
            mi4.Click += OnExitClick;
            cm.MenuItems.Add(mi4);

            return cm;
        }

        /// <summary>
        /// Acts only on a left double-click. It shows and activates the main window if one exists,
        /// then calls ShowErrorMessageBox in either case.
        /// </summary>
        private void OnNotifyIconDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (System.Windows.Application.Current.MainWindow != null)
                {
                    System.Windows.Application.Current.MainWindow.Show();
                    System.Windows.Application.Current.MainWindow.Activate();
                }

                ExceptionHandler.ShowErrorMessageBox();
            }
        }

        // Show a balloon tip with the service state
        private void ShowBalloonTip()
        {
            // The title and text change only when a main window or host exists; otherwise the
            // previous balloon values stay. The tip asks for a 5000 ms display.
            _notifyIcon.BalloonTipIcon = ToolTipIcon.Info;

            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                _notifyIcon.BalloonTipTitle = System.Windows.Application.Current.MainWindow.Title;
            }

            if (_serviceHost != null)
            {
                _notifyIcon.BalloonTipText = _serviceHost.State.ToString();
            }

            _notifyIcon.ShowBalloonTip(5000);

        }
       
        // handlers for tray app
        private void OnOpenClick(object sender, EventArgs e)
        {
            // Needs a running WPF Application, because Current is dereferenced without a null
            // check here, unlike in ShowBalloonTip.
            if (System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.Show();
                System.Windows.Application.Current.MainWindow.Activate();
            }

            ExceptionHandler.ShowErrorMessageBox();
        }

        private void OnStopServiceClick(object sender, EventArgs e)
        {
            // Stops the service and then shows any error ExceptionHandler collected, such as the
            // "not started" error when the service was already stopped.
            Stop();
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void OnExitClick(object sender, EventArgs e)
        {
            // The guard skips Stop, and so its "not started" error, when the service is already
            // stopped. The WPF application shuts down either way.
            if (_serviceHost != null)
            {
                Stop();
            }
            System.Windows.Application.Current.Shutdown();
        }
       
        #endregion

    }
}
