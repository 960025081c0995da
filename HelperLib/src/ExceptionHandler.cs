using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Collects errors and warnings, writes each to the day's log file and shows them on request.
    /// </summary>
    public static class ExceptionHandler
    {
        private static readonly List<string> _messages = new List<string>();
        private static string _extraInformation;

        public static void ThrowException(Exception ex)
        {
            LogErrInfo(ex.ToString());
            lock (_messages)
            {
                _messages.Add(ex.Message);
            }
        }

        /// <summary>
        /// Records a message; a warning is kept for the next message box like an error.
        /// </summary>
        public static void ThrowException(string message, bool isWarning = false)
        {
            LogErrInfo((isWarning ? "Warning: " : "Error: ") + message);
            lock (_messages)
            {
                _messages.Add(message);
            }
        }

        public static void SetExtraInfomation(string information)
        {
            _extraInformation = information;
        }

        public static void ClearAllExceptions()
        {
            lock (_messages)
            {
                _messages.Clear();
            }
            _extraInformation = null;
        }

        /// <summary>
        /// Appends a line to AppData\log\Y-M-D.log, the file the error report reads.
        /// </summary>
        public static void LogErrInfo(string information)
        {
            try
            {
                string folder = DPApplication.ForceCreateDirectory(Path.Combine(DPApplication.AppDataDirectory, "log"));
                string file = Path.Combine(folder, string.Format("{0}-{1}-{2}.log", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day));
                File.AppendAllText(file, string.Format("{0:HH:mm:ss} {1}{2}", DateTime.Now, information, Environment.NewLine));
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Shows the collected messages, if any, then clears them.
        /// </summary>
        public static void ShowErrorMessageBox()
        {
            ShowErrorMessageBox(null);
        }

        /// <summary>
        /// Shows the message followed by the collected messages and the extra information, then
        /// clears them; nothing is shown when there is no text at all.
        /// </summary>
        public static void ShowErrorMessageBox(string message)
        {
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(message))
            {
                lines.Add(message);
            }
            lock (_messages)
            {
                lines.AddRange(_messages);
                _messages.Clear();
            }
            if (!string.IsNullOrEmpty(_extraInformation))
            {
                lines.Add(_extraInformation);
                _extraInformation = null;
            }
            if (lines.Count > 0)
            {
                MessageBox.Show(string.Join(Environment.NewLine, lines), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shows the collected messages after an operation, or that it finished when there are none.
        /// </summary>
        public static void ShowFinishOperationMessageBox(string operation)
        {
            bool hasMessages;
            lock (_messages)
            {
                hasMessages = _messages.Count > 0;
            }
            if (hasMessages)
            {
                ShowErrorMessageBox(string.Format("{0} finished with errors:", operation));
            }
            else
            {
                MessageBox.Show(string.Format("{0} finished.", operation), operation, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }
}
