/*
 * Tests the app installer of the `TorvotorApi` component against a reachable app list, a truncated
 * one and a missing one. `NewInstaller` points the static `BaseUrl` at a given location only while
 * a new component is built. Each test then runs half a second of frames so the installer can
 * finish loading and fire its callbacks.
 */
using System;
using System.IO;
using Host;
using Torvotor.Api;
using Torvotor.Api.Installer;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
    public class TorvotorApiTests
    {
        // A fresh client (not the kept singleton) reading the back-end at baseUrl.
        static AppInstaller NewInstaller(string baseUrl)
        {
            // The static URL is restored in `finally`, even if building the component throws, so
            // later tests see the normal back-end address.
            string saved = TorvotorApi.BaseUrl;
            TorvotorApi.BaseUrl = baseUrl;
            try { return new GameObject("TorvotorApi").AddComponent<TorvotorApi>().Installer; }
            finally { TorvotorApi.BaseUrl = saved; }
        }

        [Fact]
        public void AppInstallerReadsTheMakersAppListFromTheBackEnd()
        {
            Game game = GameStartTests.NewGame();
            AppInstaller installer = NewInstaller(TorvotorApi.BaseUrl);
            bool ready = false;
            installer.OnInstallerReady = () => ready = true;
            game.Frames(0.5f);

            Assert.True(ready && installer.IsReady);
            // The list must hold four apps, keyed by package name.
            Assert.Equal(4, installer.Apps.Count);
            InstallerAppInfo drums = installer.Apps["pl.torvotor.drumsmaster"];
            Assert.Equal("Drums Master", drums.AppName);
            Assert.Equal("market://details?id=pl.torvotor.drumsmaster", drums.Store.StoreUrl);
            Assert.Equal("/icons/drumsmaster.png", drums.AppIconURL);
        }

        [Fact]
        public void ABrokenAppListReportsXmlParseAndAMissingOneNotReady()
        {
            Game game = GameStartTests.NewGame();
            string dir = Path.Combine(Path.GetTempPath(), "piano-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The XML is cut off before its closing tags, so parsing fails.
            File.WriteAllText(Path.Combine(dir, "apps.xml"), "<apps><app package=\"pl.torvotor.x\"><name>X</name>");
            // A file URI ending in "/" serves as the base URL; the broken one points at the folder
            // holding apps.xml, and the missing one at a subfolder that was never created.
            AppInstaller broken = NewInstaller(new Uri(dir + "/").AbsoluteUri);
            AppInstaller missing = NewInstaller(new Uri(Path.Combine(dir, "none") + "/").AbsoluteUri);
            Errors? brokenError = null, missingError = null;
            broken.OnError = e => brokenError = e;
            missing.OnError = e => missingError = e;
            game.Frames(0.5f);

            Assert.Equal(Errors.XML_PARSE, brokenError);
            Assert.Equal(Errors.NOT_READY, missingError);
            Assert.False(broken.IsReady || missing.IsReady);
            // A failed parse leaves the app list empty.
            Assert.Empty(broken.Apps);
        }
    }
}
