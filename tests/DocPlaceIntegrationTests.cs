/*
 * Runs the host example as a separate mono process for each case, then checks what it prints and
 * the files it leaves behind. The constructor fills a fresh install folder and gives a fresh home
 * a Desktop. Host points HOME and TMPDIR at this case's folders, so the user copy, the shortcut
 * and the debug log all land where the assertions look. Dispose removes the three folders. The
 * cases cover opening, LBS argument splitting, delete requests, export, reconnecting, connection
 * settings, the debug marker, exe mode, edition-dependent shortcuts and refreshing the user copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Program sets itself up once per process, so each case runs the host example in its own
    /// process, against its own copy of the stand-in install and its own profile and temp folder.
    /// </summary>
    public class DocPlaceIntegrationTests : IDisposable
    {
        /// <summary>
        /// These files are copied into every install folder, and the open case expects each one
        /// again in the user copy; later cases overwrite the Config and Version files with plain
        /// text to steer the outcome.
        /// </summary>
        private static readonly string[] InstallFiles = { "DocPlaceHost.exe", "DocPlace.Library.Integration.dll", "DocPlace.Library.Integration.Ui.dll", "DocPlace.exe", "DocPlace.Library.Config.dll", "DocPlace.Library.Version.dll" };

        /// <summary>
        /// xUnit builds a new instance for each test, so every case gets three new empty folders.
        /// </summary>
        private readonly string install = NewFolder();
        private readonly string home = NewFolder();
        private readonly string temp = NewFolder();

        /// <summary>
        /// Copies from the test's own output folder, so each listed file must be built beside the
        /// test assembly or File.Copy throws.
        /// </summary>
        public DocPlaceIntegrationTests()
        {
            foreach (string file in InstallFiles)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(install, file));
            }
            // Leaves Desktop as the only entry in home, which is exactly what the delete-request
            // case checks for.
            Directory.CreateDirectory(Desktop);
        }

        /// <summary>
        /// Deletes recursively, taking the user copy, shortcut and logs with the folders.
        /// </summary>
        public void Dispose()
        {
            foreach (string folder in new[] { install, home, temp })
            {
                Directory.Delete(folder, true);
            }
        }

        private string Desktop => Path.Combine(home, "Desktop");

        private string Shortcut => Path.Combine(Desktop, "Dorravan DocPlace.lnk");

        /// <summary>
        /// The folder as Program names it; MONO_IOMAP maps its backslashes.
        /// </summary>
        private string UserCopy(string file) => Path.Combine(home, ".config", "Dorravan\\DocPlace\\Application", file);

        /// <summary>
        /// The "N" GUID format is 32 hex digits with no hyphens, so every call gets a distinct
        /// folder name.
        /// </summary>
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "docplace-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs the host with the calls as its arguments and returns everything it wrote to
        /// standard output, or throws TimeoutException after 60 seconds.
        /// </summary>
        private string Host(params string[] calls)
        {
            StringBuilder arguments = new StringBuilder("\"" + Path.Combine(install, "DocPlaceHost.exe") + "\"");
            foreach (string call in calls)
            {
                // Wraps each call in quotes and escapes inner quotes as \" so it arrives as one
                // argument; for example /LBS 1 "C:\My Docs\a.pdf" x reaches the host whole.
                arguments.Append(" \"" + call.Replace("\"", "\\\"") + "\"");
            }
            // UseShellExecute must be false for both output redirection and the environment
            // overrides to take effect.
            ProcessStartInfo start = new ProcessStartInfo("mono", arguments.ToString()) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["TMPDIR"] = temp;
            using (Process host = Process.Start(start))
            {
                // Reading starts before WaitForExit so the child cannot stall on a full output
                // pipe while this side waits.
                var output = host.StandardOutput.ReadToEndAsync();
                if (!host.WaitForExit(60000))
                {
                    host.Kill();
                    throw new TimeoutException("The host did not end: " + string.Join(" ", calls));
                }
                return output.Result;
            }
        }

        /// <summary>
        /// The defaults reach InitConnection as mode 0 and autoTerminate false, and the quoted path
        /// survives the split as one token with its quotes removed.
        /// </summary>
        [Fact]
        public void OpenCopiesTheInstallAndConnectsWithTheSplitArguments()
        {
            string output = Host("open", "/LBS 1 \"C:\\My Docs\\a.pdf\" x", "alice");

            Assert.Contains("DocPlace InitConnection: user=alice, virtualUI=False, mode=0, autoTerminate=False", output);
            Assert.Contains("DocPlace HandleAppArgsLBS: [/LBS|1|C:\\My Docs\\a.pdf|x]", output);
            // Under mono on Unix, Console.WriteLine ends lines with "\n".
            Assert.EndsWith("open: True\n", output);
            foreach (string file in InstallFiles)
            {
                Assert.True(File.Exists(UserCopy(file)), file);
            }
        }

        [Fact]
        public void ADeleteRequestReturnsTrueWithNothingSetUp()
        {
            // A quoted space joins, a double space gives an empty token: both make seven.
            Assert.Equal("open: True\n", Host("open", "/lbs 2 \"a b\" c d e f", "alice"));
            // Splits into /LBS, 2, an empty token, b, c, d, e: seven tokens.
            Assert.Equal("open: True\n", Host("open", "/LBS 2  b c d e", "alice"));
            // Nothing was set up: no user copy and no shortcut, only the Desktop the constructor
            // made.
            Assert.Equal(new[] { Desktop }, Directory.GetFileSystemEntries(home));

            // An eighth token, an odd quote or another type is not a delete request.
            Assert.Contains("HandleAppArgsLBS: [/LBS|2|a|b|c|d|e|f]", Host("open", "/LBS 2 a b c d e f", "alice"));
            // With an unmatched quote the whole string reaches HandleAppArgsLBS as one unsplit
            // token.
            Assert.Contains("HandleAppArgsLBS: [/LBS 2 a b c d e]", Host("open", "/LBS 2 a b c d \"e", "alice"));
            // Type 3 is split the same way as type 1 and connects normally.
            Assert.Contains("HandleAppArgsLBS: [/LBS|3|a|b|c|d|e]", Host("open", "/LBS 3 a b c d e", "alice"));
        }

        /// <summary>
        /// The export call connects with an empty user, mode 1 and autoTerminate true, and the
        /// query "invoice::42" is written out as invoice.txt containing 42.
        /// </summary>
        [Fact]
        public void ExportWritesWhatTheQueryAsksIntoTheFolder()
        {
            string folder = Path.Combine(temp, "export");
            Directory.CreateDirectory(folder);

            string output = Host("export", "invoice::42", folder);

            Assert.Contains("DocPlace InitConnection: user=, virtualUI=False, mode=1, autoTerminate=True", output);
            Assert.EndsWith("export: True\n", output);
            Assert.Equal("42", File.ReadAllText(Path.Combine(folder, "invoice.txt")));
        }

        [Fact]
        public void OpenAfterCloseConnectsAgainThroughANewDomain()
        {
            string output = Host("open", "/LBS 1 x", "alice", "close", "open", "/LBS 1 y", "bob");

            // Closing terminates the connection before close reports True.
            Assert.Contains("open: True\nDocPlace TerminateConnection\nclose: True\n", output);
            // The second open initializes again, this time for bob with his own arguments.
            Assert.Contains("DocPlace InitConnection: user=bob, virtualUI=False, mode=0, autoTerminate=False\nDocPlace HandleAppArgsLBS: [/LBS|1|y]\nopen: True\n", output);
        }

        [Fact]
        public void SettingsApplyToTheNextConnection()
        {
            // The host applies mode and autoterminate before open, so they reach InitConnection as
            // 2 and True.
            string output = Host("mode", "2", "autoterminate", "true", "open", "/LBS 1 x", "alice");

            Assert.Contains("DocPlace InitConnection: user=alice, virtualUI=False, mode=2, autoTerminate=True", output);
        }

        [Fact]
        public void TheDebugMarkerLogsEveryStepUnderTheTempFolder()
        {
            // An empty marker file beside the library turns on the step log.
            File.WriteAllText(Path.Combine(install, "DocPlace.Library.Integration.Debug"), "");

            Host("open", "/LBS 1 x", "alice");

            // Indexing [0] throws if no .log file exists, so a missing log fails the test.
            string log = File.ReadAllText(Directory.GetFiles(Path.Combine(temp, "DocPlace.Library.Integration"), "*.log")[0]);
            Assert.Contains("Start Update", log);
            Assert.Contains("AppData yok, kopyala", log);
            Assert.Contains("CommandArgs: /LBS 1 x", log);
            Assert.Contains("Execute Result: True", log);
        }

        [Fact]
        public void ExeModeStartsTheUserCopyOfDocPlaceWithTheRawArguments()
        {
            // An empty App.dll in the install folder switches open to exe mode.
            File.WriteAllText(Path.Combine(install, "DocPlace.Library.Integration.App.dll"), "");

            string output = Host("open", "/LBS 1 \"a b\"", "alice");

            Assert.StartsWith("open: True\n", output);
            // Open still reports True, but no connection is initialized.
            Assert.DoesNotContain("InitConnection", output);
        }

        [Fact]
        public void OnlyProAndUnknownEditionsGetADesktopShortcutThatNamesTheUserCopy()
        {
            Host("open", "/LBS 1 x", "alice");
            // Byte for byte: the target as a local path, the working folder in UTF-16 with its length.
            Encoding bytes = Encoding.GetEncoding("iso-8859-1");
            string shortcut = bytes.GetString(File.ReadAllBytes(Shortcut));
            string workingFolder = UserCopy("");
            // The header's first int, 0x4C, is written little-endian as "L\0\0\0"; the class GUID
            // 00021401-… begins in ToByteArray's byte order as 01 14 02 00.
            Assert.StartsWith("L\0\0\0\u0001\u0014\u0002\0", shortcut);
            // The target path sits between the VolumeID's empty label byte and its own terminating
            // zero.
            Assert.Contains("\0" + UserCopy("DocPlace.exe") + "\0", shortcut);
            Assert.Contains(bytes.GetString(BitConverter.GetBytes((short)workingFolder.Length)) + bytes.GetString(Encoding.Unicode.GetBytes(workingFolder)), shortcut);

            // Each round deletes the shortcut and the user copy so open copies afresh and decides
            // again, with the edition name written as the Version file's text.
            foreach (string edition in new[] { "LBSStarter", "NETSISBasic", "12", "NETSISPro", "unknown" })
            {
                File.Delete(Shortcut);
                Directory.Delete(UserCopy(""), true);
                File.WriteAllText(Path.Combine(install, "DocPlace.Library.Version.dll"), edition);
                Host("open", "/LBS 1 x", "alice");
                // Only NETSISPro and an unrecognised text are expected to produce a shortcut.
                Assert.Equal(edition == "NETSISPro" || edition == "unknown", File.Exists(Shortcut));
            }
        }

        [Fact]
        public void ANewerDocPlaceRefreshesTheUserCopyAndTheSameVersionOnlyItsConfig()
        {
            Host("open", "/LBS 1 x", "alice");
            // Overwriting the user copy's DocPlace.exe with a different assembly makes it differ
            // from the install's.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Newtonsoft.Json.dll"), UserCopy("DocPlace.exe"), true);
            File.WriteAllText(UserCopy("DocPlace.Library.Version.dll"), "LBSBasic");

            Host("open", "/LBS 1 x", "alice");
            Assert.Equal(File.ReadAllBytes(Path.Combine(install, "DocPlace.exe")), File.ReadAllBytes(UserCopy("DocPlace.exe")));
            // The full refresh is expected to bring back the install's Version text.
            Assert.Equal("LBSPro", File.ReadAllText(UserCopy("DocPlace.Library.Version.dll")));

            File.WriteAllText(UserCopy("DocPlace.Library.Version.dll"), "LBSBasic");
            // The next case keeps the same executable but changes only the install's Config.
            File.WriteAllText(Path.Combine(install, "DocPlace.Library.Config.dll"), "Server=other");

            Host("open", "/LBS 1 x", "alice");
            Assert.Equal("Server=other", File.ReadAllText(UserCopy("DocPlace.Library.Config.dll")));
            // With an unchanged executable, only Config is refreshed, so the user's Version text
            // stays as it is.
            Assert.Equal("LBSBasic", File.ReadAllText(UserCopy("DocPlace.Library.Version.dll")));
        }
    }
}
