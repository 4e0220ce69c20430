/*
 * Checks whether newer software or user-manual versions are available and keeps the related
 * settings in a local INI file. A constructor loads that file and, when its check flag is true,
 * downloads a changelog INI from a given URL in the background. When the download finishes, the
 * changelog versions are compared with the stored current and skipped versions, and the result is
 * reported through the delegate as an event-name string. Later calls can record skipped versions,
 * open links from the changelog, or download the user manual, and most of these need the changelog
 * to have arrived first.
 */
using System;
using System.Net;
using IniParser;
using IniParser.Model;
using System.IO;
using System.Diagnostics;

namespace SwUpdates
{
    /// <summary>
    /// Status codes returned by every public getter and setter in place of throwing exceptions.
    /// </summary>
    public enum CheckUpdatesRESULT
    {
        NO_ERROR,
        ERROR
    }
    public class CheckUpdates
    {

        /// <summary>
        /// The sender argument carries an event name string, one of "NewUserManual", "NewSoftware",
        /// "DownloadUserManualComplete" or "DownloadUserManualError".
        /// </summary>
        public delegate void CheckUpdateDelegate(object sender);


        /// <summary>
        /// Default settings file under the user's roaming application data folder; the two-argument
        /// constructor replaces it so that later writes go to the caller's file.
        /// </summary>
        private string nameFileINI = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\PELTARIA\\VisualPDM-IR\\ccu.ini";
        private FileIniDataParser parser = new FileIniDataParser();
        /// <summary>
        /// Local settings, with sections "flags", "versions" and "skipped"; it stays null when the
        /// first constructor fails to read the file, and that is why the methods check for null
        /// before use.
        /// </summary>
        private IniData data;
        /// <summary>
        /// Parsed remote changelog; it stays null until the background download completes and
        /// parses, so the methods that read it fail with ERROR before then.
        /// </summary>
        private IniData dataChangelog;

        /// <summary>
        /// Notification callback; it is invoked with ?. so an unset delegate simply gets no events.
        /// </summary>
        public CheckUpdateDelegate delegator;

        /// <summary>
        /// Any failure while reading the file is swallowed, which leaves data null. If the flag
        /// cannot be read, retVal stays false and no download starts.
        /// </summary>
        public CheckUpdates(string changelog)
        {
            try
            {
                this.data = this.parser.ReadFile(this.nameFileINI);
                bool retVal = false;
                getCheckUpdatesFlag(ref retVal);
                if(retVal == true)
                {
                    getChangelog(changelog);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// There is no try block here, so a failed file read, or a malformed changelog URL rejected
        /// by the Uri constructor, reaches the caller.
        /// </summary>
        public CheckUpdates(string filenameINI, string changelog)
        {
            nameFileINI = filenameINI;
            this.data = this.parser.ReadFile(filenameINI);
            bool retVal = false;
            getCheckUpdatesFlag(ref retVal);
            if (retVal == true)
            {
                getChangelog(changelog);
            }
        }

        /// <summary>
        /// The ref value is assigned only on success. Surrounding quotes are stripped first, so a
        /// stored "\"TRUE\"" becomes "TRUE", which bool.Parse accepts without regard to case.
        /// </summary>
        public CheckUpdatesRESULT getCheckUpdatesFlag(ref bool value)
        {
            if(this.data == null)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            try
            {
                string val = this.data["flags"]["check_updates"].Replace("\"", "");
                value = bool.Parse(val);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        public CheckUpdatesRESULT setCheckUpdatesFlag(bool value)
        {
            if (this.data == null)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            // The in-memory value changes before the write, so it stays changed even when the
            // write fails and ERROR is returned.
            this.data["flags"]["check_updates"] = (value ? "TRUE" : "FALSE");

            try
            {
                this.parser.WriteFile(nameFileINI, this.data);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        /// <summary>
        /// Fills the caller's existing Version in place, so the caller must pass a constructed
        /// instance. An entry that does not parse into three numbers leaves it invalid and returns
        /// ERROR.
        /// </summary>
        public CheckUpdatesRESULT getUserManualVersion(ref Version version)
        {
            if (this.data == null)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            string verstionString = this.data["versions"]["UserManual"];

            version.FromString(verstionString);


            if (version.isValid())
            {
                return CheckUpdatesRESULT.NO_ERROR;
            }

            return CheckUpdatesRESULT.ERROR;
        }

        /// <summary>
        /// Invalid versions are refused before anything is written, so the file never gets the
        /// "null" text that ToString produces for them.
        /// </summary>
        public CheckUpdatesRESULT setUserManualVersion(Version version)
        {
            if (this.data == null)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            if(version.isValid() == false)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            this.data["versions"]["UserManual"] = version.ToString();

            try
            {
                this.parser.WriteFile(nameFileINI, this.data);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }
        /// <summary>
        /// Same in-place parsing as the user-manual getter, but it reads the "Software" key.
        /// </summary>
        public CheckUpdatesRESULT getSoftwareVersion(ref Version version)
        {
            if (this.data == null)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            string verstionString = this.data["versions"]["Software"];

            version.FromString(verstionString);


            if (version.isValid())
            {
                return CheckUpdatesRESULT.NO_ERROR;
            }

            return CheckUpdatesRESULT.ERROR;
        }

        public CheckUpdatesRESULT setSoftwareVersion(Version version)
        {
            if (this.data == null)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            if (version.isValid() == false)
            {
                return CheckUpdatesRESULT.ERROR;
            }

            this.data["versions"]["Software"] = version.ToString();

            try
            {
                this.parser.WriteFile(nameFileINI, this.data);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }


        /// <summary>
        /// Replaces the caller's reference with a new instance. Validity is not checked here, so an
        /// unparsable entry still returns NO_ERROR with a version whose ToString is "null". A null
        /// data or an unreadable entry ends in the catch and returns ERROR.
        /// </summary>
        public CheckUpdatesRESULT getUserManualSkipped(ref Version version)
        {
            try
            {
                string versionString = this.data["skipped"]["UserManual"].Replace("\"", "");
                version = new Version(versionString);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        /// <summary>
        /// With no argument, the version to skip is taken from the downloaded changelog, so that
        /// form only succeeds after the changelog has arrived.
        /// </summary>
        public CheckUpdatesRESULT setUserManualSkipped(Version version = null)
        {
            try
            {
                if (version == null)
                {
                    version = new Version(dataChangelog["UserManual"]["Version"].Replace("\"", ""));
                }
                this.data["skipped"]["UserManual"] = version.ToString();
                this.parser.WriteFile(nameFileINI, this.data);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        /// <summary>
        /// Mirrors getUserManualSkipped for the "Software" key, with the same lack of a validity
        /// check.
        /// </summary>
        public CheckUpdatesRESULT getSoftwareSkipped(ref Version version)
        {
            try
            {
                string versionString = this.data["skipped"]["Software"].Replace("\"", "");
                version = new Version(versionString);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        /// <summary>
        /// Mirrors setUserManualSkipped: a null argument falls back to the changelog's Software
        /// version.
        /// </summary>
        public CheckUpdatesRESULT setSoftwareSkipped(Version version = null)
        {
            try
            {
                if (version == null)
                {
                    version = new Version(dataChangelog["Software"]["Version"].Replace("\"", ""));
                }
                this.data["skipped"]["Software"] = version.ToString();
                this.parser.WriteFile(nameFileINI, this.data);
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }


        /// <summary>
        /// Returns at once; the changelog is handled later in DownloadChangelogCompleted.
        /// </summary>
        private void getChangelog(string url)
        {
            var webClient = new WebClient();
            webClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(DownloadChangelogCompleted);
            webClient.DownloadDataAsync(new Uri(url));
        }

        private void DownloadChangelogCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            Version changelogVersion = new Version();
            Version currentVersion = new Version();
            Version skippedUpdateVersion = new Version();
            ((WebClient)sender).Dispose();
            try
            {
                // Result throws when the download failed or was cancelled; the empty catch then
                // ends the check with no event raised.
                var bytes = e.Result;
                var stream = new MemoryStream(bytes);
                StreamReader reader = new StreamReader(stream);
                FileIniDataParser dataParser = new FileIniDataParser();
                this.dataChangelog = dataParser.ReadData(reader);

                // The conditions short-circuit, so the current version is read only once the
                // changelog version is valid, and the comparison runs only when both are valid.
                if (getChangelogUserManualVersion(ref changelogVersion) == CheckUpdatesRESULT.NO_ERROR &&
                    getUserManualVersion(ref currentVersion) == CheckUpdatesRESULT.NO_ERROR &&
                    changelogVersion.isGreater(currentVersion)
                    )
                {
                    // A skipped entry that cannot be read counts as "nothing skipped", so the
                    // event is raised.
                    if (getUserManualSkipped(ref skippedUpdateVersion) == CheckUpdatesRESULT.NO_ERROR)
                    {
                        // Quotes are stripped on both sides before the text comparison. For
                        // example, a skipped "2.1.0" equal to a changelog "2.1.0" suppresses the
                        // event, while a skipped "2.0.5" does not.
                        if (!string.Equals(skippedUpdateVersion.ToString().Replace("\"",""), changelogVersion.ToString().Replace("\"", "")))
                        {
                            delegator?.Invoke("NewUserManual");
                        }
                    }
                    else
                    {
                        delegator?.Invoke("NewUserManual");
                    }
                }

                // The same Version instances are reused from the user-manual check; FromString
                // overwrites all three parts, and the skipped getter assigns a new object.
                if (getChangelogSoftwareVersion(ref changelogVersion) == CheckUpdatesRESULT.NO_ERROR &&
                    getSoftwareVersion(ref currentVersion) == CheckUpdatesRESULT.NO_ERROR &&
                    changelogVersion.isGreater(currentVersion)
                    )
                {
                    if (getSoftwareSkipped(ref skippedUpdateVersion) == CheckUpdatesRESULT.NO_ERROR)
                    {
                        if (!string.Equals(skippedUpdateVersion.ToString().Replace("\"", ""), changelogVersion.ToString().Replace("\"", "")))
                        {
                            delegator?.Invoke("NewSoftware");
                        }
                    }
                    else
                    {
                        delegator?.Invoke("NewSoftware");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The catch also covers a null dataChangelog, so calling this before the download arrives
        /// returns ERROR.
        /// </summary>
        private CheckUpdatesRESULT getChangelogUserManualVersion(ref Version version)
        {
            try
            {
                string verstionString = this.dataChangelog["UserManual"]["Version"];

                version.FromString(verstionString);


                if (version.isValid())
                {
                    return CheckUpdatesRESULT.NO_ERROR;
                }

                return CheckUpdatesRESULT.ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }
        private CheckUpdatesRESULT getChangelogSoftwareVersion(ref Version version)
        {
            try
            {
                string verstionString = this.dataChangelog["Software"]["Version"];

                version.FromString(verstionString);


                if (version.isValid())
                {
                    return CheckUpdatesRESULT.NO_ERROR;
                }

                return CheckUpdatesRESULT.ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        /// <summary>
        /// Each of these methods passes a quote-stripped link from the changelog to Process.Start,
        /// and returns ERROR if the changelog is missing or the start fails.
        /// </summary>
        public CheckUpdatesRESULT openChangelogSoftware()
        {
            try
            {
                Process.Start(this.dataChangelog["Software"]["LinkChangelog"].Replace("\"", ""));
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        public CheckUpdatesRESULT openChangelogUserManual()
        {
            try
            {
                Process.Start(this.dataChangelog["UserManual"]["LinkChangelog"].Replace("\"", ""));
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        public CheckUpdatesRESULT openSoftwareUpdateWebpage()
        {
            try
            {
                Process.Start(this.dataChangelog["Software"]["LinkDownload"].Replace("\"", ""));
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        /// <summary>
        /// NO_ERROR means only that the download started; completion or failure is reported later
        /// through the delegate.
        /// </summary>
        public CheckUpdatesRESULT downloadUserManual(string pathToSave)
        {
            try
            {
                string url = this.dataChangelog["UserManual"]["LinkDownload"].Replace("\"", "");
                var webClient = new WebClient();
                webClient.DownloadDataCompleted += (sender, args) =>
                {
                    ((WebClient)sender).Dispose();
                    DownloadUserManualCompleted(pathToSave, sender, args);
                };
                webClient.DownloadDataAsync(new Uri(url));
                return CheckUpdatesRESULT.NO_ERROR;
            }
            catch
            {
                return CheckUpdatesRESULT.ERROR;
            }
        }

        /// <summary>
        /// After saving the file, the changelog version is stored as the current user-manual
        /// version, so later checks no longer report it as new. A failed download or write raises
        /// the error event.
        /// </summary>
        private void DownloadUserManualCompleted(string pathToSave, object sender, DownloadDataCompletedEventArgs e)
        {
            Version version = new Version();
            try
            {
                var bytes = e.Result;
                File.WriteAllBytes(pathToSave, bytes);
                getChangelogUserManualVersion(ref version);
                setUserManualVersion(version);
                delegator?.Invoke("DownloadUserManualComplete");
            }
            catch
            {
                delegator?.Invoke("DownloadUserManualError");
            }
        }
    }
}
