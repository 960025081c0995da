/*
 * Drives the installer helper without an install tool by invoking the Installer base class steps
 * and their event methods through reflection, sharing one state dictionary per run. One test
 * builds a help archive per language in a temporary target folder. It checks that commit unpacks
 * each archive under onlinehelp and that uninstall removes that folder but keeps the archives. The
 * other checks that the before-install step ends the DpDeskTop process but leaves DpDeskTop2
 * running.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests.Installer
{
    public class InstallerHelperTests
    {
        /// <summary>
        /// Each language gets its own folder and archive, and onlinehelp is expected to mirror
        /// these names.
        /// </summary>
        static readonly string[] Languages = { "de", "es", "fr", "en-US", "cs-CZ", "hu-HU", "it-IT", "ja-JP", "ko-KR",
            "pl-PL", "pt-PT", "ru-RU", "sv-SE", "tr-TR", "zh-CHS", "zh-CHT", "da-DK" };

        // Mono's installutil raises the events itself through the protected On* methods, around
        // Install and Commit.
        static void Run(System.Configuration.Install.Installer installer, params string[] steps)
        {
            // One dictionary is passed to every step, so state saved by one step is visible to the
            // next.
            IDictionary state = new Hashtable();
            foreach (string step in steps)
            {
                // The lookup uses the base type so protected On* methods are found. Invoke on a
                // virtual method still runs the helper's override.
                typeof(System.Configuration.Install.Installer).GetMethod(step, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(installer, new object[] { state });
            }
        }

        static void Install(System.Configuration.Install.Installer installer)
        {
            // A full install followed by commit, with each step wrapped by its events.
            Run(installer, "OnBeforeInstall", "Install", "OnAfterInstall", "OnCommitting", "Commit", "OnCommitted");
        }

        static void Exec(string file, string args)
        {
            // The program starts directly, without the shell, and the call blocks until it ends.
            // The exit code is not checked.
            using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
            }
        }

        static string NewFolder()
        {
            // The trailing slash lets later paths be built by plain concatenation.
            string dir = Path.Combine(Path.GetTempPath(), "ins" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void CommitUnpacksEachHelpFileAndUninstallRemovesThem()
        {
            string dir = NewFolder();
            try
            {
                foreach (string lang in Languages)
                {
                    Directory.CreateDirectory(dir + lang);
                    // index.htm is rewritten with the language code before each archive is built,
                    // so the unpacked copy shows which archive it came from.
                    File.WriteAllText(dir + "index.htm", lang);
                    Exec("7z", "a -t7z -bso0 -bsp0 " + dir + lang + "/datapageplus.chm " + dir + "index.htm");
                }
                var installer = new global::InstallerHelper.InstallerHelper();
                // TARGETDIR points the helper at the temp folder; the other parameters are given
                // empty.
                installer.Context = new InstallContext(null, new[] { "TARGETDIR=" + dir, "TARGETVDIR=", "TARGETSITE=" });

                Install(installer);
                foreach (string lang in Languages)
                {
                    Assert.Equal(lang, File.ReadAllText(dir + "onlinehelp/" + lang + "/index.htm"));
                }

                // Afterwards onlinehelp must be gone while the source archives remain.
                Run(installer, "OnBeforeUninstall", "Install", "OnAfterUninstall");
                Assert.False(Directory.Exists(dir + "onlinehelp"));
                Assert.True(File.Exists(dir + "de/datapageplus.chm"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void BeforeInstallEndsTheDesktopProgramOnly()
        {
            string dir = NewFolder();
            Process desktop = null, other = null;
            try
            {
                // Copies of the sleep program give two processes with controlled names, each
                // running 60 seconds.
                Exec("cp", "/bin/sleep " + dir + "DpDeskTop");
                Exec("cp", "/bin/sleep " + dir + "DpDeskTop2");
                desktop = Process.Start(dir + "DpDeskTop", "60");
                other = Process.Start(dir + "DpDeskTop2", "60");

                Run(new global::InstallerHelper.InstallerHelper(), "OnBeforeInstall", "Install", "OnAfterInstall");

                // The matching process has five seconds to end; the similarly named one must still
                // be running.
                Assert.True(desktop.WaitForExit(5000));
                Assert.False(other.HasExited);
            }
            finally
            {
                // Kills any process still alive so none outlives the test, then removes the
                // folder.
                foreach (Process p in new[] { desktop, other })
                {
                    if (p != null && !p.HasExited)
                    {
                        p.Kill();
                    }
                }
                Directory.Delete(dir, true);
            }
        }
    }
}
