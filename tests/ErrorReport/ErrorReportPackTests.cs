/*
 * Reproduces the error report pack and send steps against a temporary folder and a unique registry
 * subkey. CreatePack lays out a fake app data folder and copies its log, screenshot, settings
 * files and a registry dump into a staging folder, then zips that folder and removes it. The first
 * test opens the zip. The second mails it through DPEmail to a one-shot SMTP server run on a
 * background task, then checks what that server received. Dispose removes the folder and the
 * subkey after each test.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Xunit;

namespace Tests.ErrorReport
{
    /// <summary>
    /// The error report window's pack and send steps, run through the helpers it chains, in its order.
    /// </summary>
    public class ErrorReportPackTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder and subkey
        /// names.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "hl-er-" + Guid.NewGuid().ToString("N"));
        private readonly Tests.HelperLib.RegistryScope _vendorKey = new Tests.HelperLib.RegistryScope(Registry.CurrentUser, "Software\\RentedorAssoc");
        /// <summary>
        /// A unique name keeps the marker written by CreatePack apart from other runs' keys and
        /// lets Dispose delete it whole.
        /// </summary>
        private readonly string _regSubKey = "Tests.ErrorReport." + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            // With false, a subkey that was never written is not an error.
            Registry.CurrentUser.DeleteSubKeyTree(DPReg.RootKey + "\\" + _regSubKey, false);
            _vendorKey.Dispose();
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        /// <summary>
        /// Builds an app data folder and packs it as CreateErrorReportPack does; returns the zip path.
        /// </summary>
        private string CreatePack()
        {
            string appData = Directory.CreateDirectory(Path.Combine(_dir, "AppData")).FullName;
            string logFolder = DPApplication.ForceCreateDirectory(Path.Combine(appData, "log"));
            string log = Path.Combine(logFolder, string.Format("{0}-{1}-{2}.log", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day));
            File.WriteAllText(log, "log");
            File.WriteAllText(Path.Combine(appData, "ErrorScreen.bmp"), "bmp");
            File.WriteAllText(Path.Combine(appData, "a.xml"), "<a/>");
            File.WriteAllText(Path.Combine(appData, "b.xml"), "<b/>");
            // The marker gives the registry dump a known line to look for.
            DPReg.SetRegValue(_regSubKey, "Marker", "hl-marker");

            string zip = Path.Combine(_dir, "Out", "ErrorReport.Zip");
            // Staging sits beside the zip in Out\Tmp and is removed once zipped, as the first test
            // checks.
            string tmp = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(zip), "Tmp")).FullName;
            File.Copy(log, Path.Combine(tmp, Path.GetFileName(log)), true);
            File.Copy(Path.Combine(appData, "ErrorScreen.bmp"), Path.Combine(tmp, "ErrorScreen.bmp"), true);
            // The dump is taken after the marker is set, so it holds it.
            RegEx.SaveRegInfo2File(Path.Combine(tmp, "registry.dat"));
            // Only .xml files at the top of the app data folder are copied, here a.xml and b.xml.
            Directory.GetFiles(appData, "*.xml", SearchOption.TopDirectoryOnly).ToList().ForEach(f => File.Copy(f, Path.Combine(tmp, Path.GetFileName(f))));
            DPZip.Obj.Zip(zip, tmp, true);
            FolderDelete.DeleteFolder(tmp);
            return zip;
        }

        [Fact]
        public void PackHoldsLogScreenRegistryAndSettingsAndRemovesStaging()
        {
            string zip = CreatePack();

            using (ZipArchive archive = new ZipArchive(File.OpenRead(zip)))
            {
                string log = string.Format("{0}-{1}-{2}.log", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                // Both sides are sorted, so the order of entries in the zip does not matter.
                Assert.Equal(new[] { log, "ErrorScreen.bmp", "a.xml", "b.xml", "registry.dat" }.OrderBy(p => p), archive.Entries.Select(p => p.FullName).OrderBy(p => p));
                using (StreamReader reader = new StreamReader(archive.GetEntry("registry.dat").Open()))
                {
                    // The dump writes values as "name"="data" lines.
                    Assert.Contains("\"Marker\"=\"hl-marker\"", reader.ReadToEnd());
                }
            }
            Assert.False(Directory.Exists(Path.Combine(_dir, "Out", "Tmp")));
        }

        [Fact]
        public void SendEmailDeliversReportToSmtpServer()
        {
            string zip = CreatePack();
            // Port 0 lets the system choose a free port, which is read back below for the client.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The server runs on its own task while SendEmail talks to it on this thread.
            Task<string> server = Task.Run(() => ServeOneMail(listener));

            EmailEngine engine = new EmailEngine { SmtpServer = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, From = "crash@example.com" };
            EmailRecipient recipient = new EmailRecipient { EmailTo = "support@example.com", Subject = "Error report", IsRequireReportAttached = true };
            recipient.Attachments.Add(zip);
            DPEmail.SendEmail(engine, recipient);

            // If the server has not finished within 10 seconds, mail stays null and the asserts
            // fail instead of waiting.
            string mail = server.Wait(10000) ? server.Result : null;
            listener.Stop();
            Assert.Contains("RCPT TO:<support@example.com>", mail);
            Assert.Contains("Subject: Error report", mail);
            // The zip's file name appears in the attachment's headers.
            Assert.Contains("ErrorReport.Zip", mail);
        }

        /// <summary>
        /// A minimal SMTP server: accepts one mail and returns the whole conversation from the client.
        /// </summary>
        private static string ServeOneMail(TcpListener listener)
        {
            StringBuilder received = new StringBuilder();
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                // SMTP clients wait for this greeting before sending anything.
                writer.WriteLine("220 localhost");
                bool inData = false;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Every line is recorded, commands and message body alike, including the final
                    // dot.
                    received.AppendLine(line);
                    if (inData)
                    {
                        // A line holding only a dot ends the message body; the body lines
                        // themselves get no reply.
                        if (line == ".")
                        {
                            inData = false;
                            writer.WriteLine("250 OK");
                        }
                    }
                    else if (line.StartsWith("DATA"))
                    {
                        inData = true;
                        writer.WriteLine("354 Go ahead");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 Bye");
                        // QUIT ends the loop, so the connection closes and the conversation is
                        // returned.
                        break;
                    }
                    else
                    {
                        // Any other command, such as EHLO, MAIL FROM or RCPT TO, gets a plain 250.
                        writer.WriteLine("250 OK");
                    }
                }
            }
            return received.ToString();
        }
    }
}
