/*
 * Runs the update checker against a local changelog server and a temporary ini file. The changelog
 * lists newer user manual and software versions, while the ini holds the check flag, the installed
 * versions and the skipped versions. Building a CheckUpdates starts a check, and its results
 * arrive as strings through the delegator, which the tests collect and then wait for. The tests
 * also cover skipping a version, persisting settings, downloading the manual and parsing versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SwUpdates;
using Xunit;
using Version = SwUpdates.Version;

namespace PDMIR.Tests
{
    /// <summary>
    /// Each test gets a fresh server and ini file, and Dispose removes both.
    /// </summary>
    public class SwUpdatesTests : IDisposable
    {
        private readonly ChangelogServer server = new ChangelogServer();
        private readonly string iniFile = Path.GetTempFileName();
        private readonly List<string> notifications = new List<string>();

        public SwUpdatesTests()
        {
            // Both changelog links point back at the same local server, so downloads never leave
            // the machine.
            server.Files["changelog.txt"] =
                "[UserManual]\nVersion = 3.2.0\nLinkChangelog = " + server.Url + "um.txt\nLinkDownload = " + server.Url + "manual.pdf\n" +
                "[Software]\nVersion = 3.1.0\nLinkChangelog = " + server.Url + "sw.txt\nLinkDownload = " + server.Url + "sw.html\n";
            server.Files["manual.pdf"] = "%PDF manual";
            // Installed versions are 1.0.0 and skipped versions are 0.0.0, so both 3.2.0 and 3.1.0
            // in the changelog count as new.
            File.WriteAllText(iniFile, "[flags]\ncheck_updates = TRUE\n[versions]\nUserManual = 1.0.0\nSoftware = 1.0.0\n[skipped]\nUserManual = 0.0.0\nSoftware = 0.0.0\n");
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(iniFile);
        }

        private CheckUpdates startChecker()
        {
            // No start call follows; the tests expect notifications from construction alone.
            CheckUpdates checker = new CheckUpdates(iniFile, server.Url + "changelog.txt");
            checker.delegator = sender =>
            {
                // The lock keeps waitNotifications from copying or clearing the list while a
                // notification is being added.
                lock (notifications)
                {
                    notifications.Add((string)sender);
                }
            };
            return checker;
        }

        private List<string> waitNotifications(int count)
        {
            for (int i = 0; i < 100 && notifications.Count < count; i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(500);
            lock (notifications)
            {
                List<string> result = new List<string>(notifications);
                notifications.Clear();
                return result;
            }
        }

        [Fact]
        public void checkNotifiesBothUpdatesThenNotTheSkippedOne()
        {
            CheckUpdates checker = startChecker();
            Assert.Equal(new[] { "NewUserManual", "NewSoftware" }, waitNotifications(2));

            // Passing null is expected to mark the changelog's current software version, 3.1.0, as
            // skipped.
            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, checker.setSoftwareSkipped(null));
            Version skipped = new Version();
            checker.getSoftwareSkipped(ref skipped);
            Assert.Equal("3.1.0", skipped.ToString());

            startChecker();
            // The skipped 3.1.0 now raises no software notification, while the manual is still
            // offered.
            Assert.Equal(new[] { "NewUserManual" }, waitNotifications(2));
        }

        [Fact]
        public void malformedChangelogSoftwareVersionIsNotCompared()
        {
            // "3.x.0" cannot be parsed, so the software entry is never compared and only the
            // manual is reported.
            server.Files["changelog.txt"] = server.Files["changelog.txt"].Replace("Version = 3.1.0", "Version = 3.x.0");
            startChecker();
            Assert.Equal(new[] { "NewUserManual" }, waitNotifications(1));
        }

        [Fact]
        public void flagAndVersionsPersistAndFlagOffFetchesNothing()
        {
            CheckUpdates checker = startChecker();
            waitNotifications(2);
            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, checker.setCheckUpdatesFlag(false));
            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, checker.setSoftwareVersion(new Version(3, 1, 0)));
            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, checker.setUserManualVersion(new Version(2, 0, 5)));
            // A default-constructed Version is refused, unlike the two versions set above.
            Assert.Equal(CheckUpdatesRESULT.ERROR, checker.setUserManualVersion(new Version()));

            // A new checker reads the values back from the ini file, which shows they were written
            // there and not only kept in memory.
            CheckUpdates reread = startChecker();
            bool flag = true;
            Version software = new Version();
            Version manual = new Version();
            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, reread.getCheckUpdatesFlag(ref flag));
            Assert.False(flag);
            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, reread.getSoftwareVersion(ref software));
            Assert.Equal("3.1.0", software.ToString());
            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, reread.getUserManualVersion(ref manual));
            Assert.Equal("2.0.5", manual.ToString());

            Assert.Empty(waitNotifications(1));
            // With the flag off no changelog was fetched, so there is no link to open and no
            // manual to download.
            Assert.Equal(CheckUpdatesRESULT.ERROR, reread.openChangelogSoftware());
            Assert.Equal(CheckUpdatesRESULT.ERROR, reread.downloadUserManual(iniFile + ".pdf"));

            File.WriteAllText(iniFile, "[versions]\nUserManual = 1.0.0\nSoftware = 1.0.0\n");
            // The ini has no [flags] section, so reading the flag fails.
            Assert.Equal(CheckUpdatesRESULT.ERROR, startChecker().getCheckUpdatesFlag(ref flag));
        }

        [Fact]
        public void downloadUserManualSavesFileAndRecordsVersion()
        {
            string manualFile = iniFile + ".pdf";
            CheckUpdates checker = startChecker();
            waitNotifications(2);

            Assert.Equal(CheckUpdatesRESULT.NO_ERROR, checker.downloadUserManual(manualFile));
            Assert.Equal(new[] { "DownloadUserManualComplete" }, waitNotifications(1));
            Assert.Equal("%PDF manual", File.ReadAllText(manualFile));
            Version manual = new Version();
            // none.txt is not on the server, so this checker finds nothing new; it is used only to
            // read the manual version that the download wrote into the ini.
            new CheckUpdates(iniFile, server.Url + "none.txt").getUserManualVersion(ref manual);
            Assert.Equal("3.2.0", manual.ToString());
            File.Delete(manualFile);

            // Once the server no longer has the file, the download reports an error and leaves no
            // file behind.
            server.Files.Remove("manual.pdf");
            checker.downloadUserManual(manualFile);
            Assert.Equal(new[] { "DownloadUserManualError" }, waitNotifications(1));
            Assert.False(File.Exists(manualFile));
        }

        [Fact]
        public void versionFromStringAndIsGreater()
        {
            // Surrounding quotes are stripped and parts can have more than one digit, as the 10
            // shows. A part that is not a number, or a string with only two parts, gives an
            // invalid version, which prints as "null".
            Version version = new Version();
            Assert.True(version.FromString("\"2.10.3\""));
            Assert.Equal("2.10.3", version.ToString());
            Assert.False(new Version().FromString("2.x.1"));
            Assert.False(new Version("1.2").isValid());
            Assert.Equal("null", new Version("1.2").ToString());

            // isGreater compares major first, then minor, then patch, so 1.3.0 beats 1.2.9; equal
            // versions are not greater.
            Assert.True(new Version(2, 0, 0).isGreater(new Version(1, 9, 9)));
            Assert.False(new Version(1, 9, 9).isGreater(new Version(2, 0, 0)));
            Assert.True(new Version(1, 3, 0).isGreater(new Version(1, 2, 9)));
            Assert.False(new Version(1, 2, 9).isGreater(new Version(1, 3, 0)));
            Assert.True(new Version(1, 2, 4).isGreater(new Version(1, 2, 3)));
            Assert.False(new Version(1, 2, 3).isGreater(new Version(1, 2, 3)));
        }
    }
}
