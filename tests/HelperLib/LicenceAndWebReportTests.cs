/*
 * Checks two helper-library behaviours. A licence service with no key present refuses to add, keep
 * alive or release a seat. The web report URL falls back to a default that is also saved under the
 * current user, and later reads back a written value.
 */
using System;
using Microsoft.Win32;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Xunit;

namespace Tests.HelperLib
{
    public class LicenceAndWebReportTests
    {
        [Fact]
        public void SeatsAreRefusedWithoutLicenceKey()
        {
            // Assumes no licence key is present, so AddReference fails with the not-found resource
            // text. Keep-alive and release get fresh GUIDs that were never handed out.
            HaspService service = new HaspService();
            ResultData result = service.AddReference();
            Assert.False(result.Successed);
            Assert.Equal(DPApplication.GetAppResource("strNotFoundHasp"), result.ExtraData);
            Assert.False(service.KeepReferenceLive(Guid.NewGuid()).Successed);
            Assert.False(service.ReleaseReference(Guid.NewGuid()).Successed);
        }

        [Fact]
        public void WebReportUrlIsWrittenAndReadBackWithDefaultWhenMissing()
        {
            const string keyName = "Software\\RalraNor\\DataPage+\\WebReportServer";
            // Scopes are disposed in reverse order. The inner two restore only the URL value; the
            // outer two then remove the parent keys if the test created them.
            using (new RegistryScope(Registry.CurrentUser, "Software\\RalraNor"))
            using (new RegistryScope(Registry.Users, ".DEFAULT\\Software\\RalraNor"))
            using (new RegistryScope(Registry.CurrentUser, keyName, "WebReportServiceURL"))
            using (new RegistryScope(Registry.Users, ".DEFAULT\\" + keyName, "WebReportServiceURL"))
            {
                // Both the current user's value and the .DEFAULT copy are cleared so the fallback
                // path is taken.
                Registry.CurrentUser.CreateSubKey(keyName).DeleteValue("WebReportServiceURL", false);
                Registry.Users.CreateSubKey(".DEFAULT\\" + keyName).DeleteValue("WebReportServiceURL", false);
                Assert.Equal("http://localhost:1978/", WebReportManager.GetWebReportServiceURL());
                Assert.Equal("http://localhost:1978/", Registry.CurrentUser.OpenSubKey(keyName).GetValue("WebReportServiceURL"));

                WebReportManager.WriteUrlToRegistry("http://127.0.0.1:2001/");
                Assert.Equal("http://127.0.0.1:2001/", WebReportManager.GetWebReportServiceURL());
            }
        }
    }
}
