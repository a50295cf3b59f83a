/*
 * Runs the copy utility through EVSAPI.ExecuteEvsExe on scratch files and checks its progress
 * output and the copied data. The argument is one string holding a quoted source and a quoted
 * destination. The DedupAccount config key switches which utility is run. A version download is
 * expected to push the progress form's bar to 100 and hide its connecting label. A missing source
 * is expected to give empty output and no destination file.
 */
using System.IO;
using Xunit;

namespace Sync.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Writes the text to a randomly named file under the data folder and returns that file's
        /// path.
        /// </summary>
        private static string SourceFile(string text)
        {
            string source = Path.Combine(Host.DataFolder, Path.GetRandomFileName());
            File.WriteAllText(source, text);
            return source;
        }

        [Fact]
        public void ExecuteEvsExeReturnsTheUtilityOutput()
        {
            PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            string source = SourceFile("file contents to copy");
            string destination = source + ".copy";

            string output = EVSAPI.ExecuteEvsExe("\"" + source + "\" \"" + destination + "\"");

            // Output is the utility's XML progress item, which reports the percentage and the name
            // of the executable that ran.
            Assert.Contains("<item per=\"100%\"", output);
            Assert.Contains("utility=\"evsutil.exe\"", output);
            Assert.Equal("file contents to copy", File.ReadAllText(destination));
        }

        [Fact]
        public void ExecuteEvsExeRunsTheDedupUtilityForDedupAccounts()
        {
            string config = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            // With DedupAccount set to True, sdutil.exe runs instead of evsutil.exe.
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.DedupAccount, "True");
            string source = SourceFile("dedup");

            Assert.Contains("utility=\"sdutil.exe\"", EVSAPI.ExecuteEvsExe("\"" + source + "\" \"" + source + ".copy\""));
        }

        [Fact]
        public void VersionDownloadMovesTheProgressForm()
        {
            string user = Host.NewUser();
            PathEngine.GetSyncConfigFullFilePath(user);
            // A 5000-character source is used for the version copy, and its full content is
            // checked in the destination afterwards.
            string source = SourceFile(new string('v', 5000));
            string destination = source + ".version";
            using (FormProgressforVersion form = new FormProgressforVersion())
            {
                form.Show();
                new EVSAPI(form).ExecuteEvsExeForVersion(user, "pwd", "\"" + source + "\" \"" + destination + "\"");

                // After the call the bar is at 100, the connecting label is hidden and the form is
                // still shown.
                Assert.Equal(100, form.ProgressBarVersion.Value);
                Assert.False(form.LabelConnecting.Visible);
                Assert.True(form.Visible);
            }
            Assert.Equal(new string('v', 5000), File.ReadAllText(destination));
        }

        [Fact]
        public void MissingSourceLeavesNoDestination()
        {
            PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            string destination = Path.Combine(Host.DataFolder, Path.GetRandomFileName());

            // With no source file, the output is an empty string and no destination file is
            // created.
            Assert.Equal("", EVSAPI.ExecuteEvsExe("\"" + destination + ".missing\" \"" + destination + "\""));
            Assert.False(File.Exists(destination));
        }
    }
}
