/*
 * These tests run eventlog.exe as a child process in create (-c) and remove (-r) modes, then check
 * its printed output, its exit code and the per-log folder it leaves in a temporary directory.
 * xUnit builds a new instance for each test, so each test gets its own log folder, which Dispose
 * deletes. Run stores the exit code in a field, so each exitCode check refers to the most recent
 * Run.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace WindowsEventTools.Tests {
    // Runs the built eventlog.exe under mono, as a user does, with Mono's local-file event log in a fresh folder.
    public class ProgramTests : IDisposable {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance's folder name is
        /// unique.
        /// </summary>
        readonly string logs = Path.Combine(Path.GetTempPath(), "eventlog-tests-" + Guid.NewGuid().ToString("N"));
        int exitCode;

        public void Dispose() {
            // Tests that never create a log leave no folder, so the folder is only deleted if it
            // exists, and it is deleted recursively along with any log subfolders.
            if (Directory.Exists(logs)) {
                Directory.Delete(logs, true);
            }
        }

        string Run(params string[] args) {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eventlog.exe");
            // The exe path is quoted, but the arguments are joined with plain spaces, so no single
            // argument may contain a space.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // This points Mono's local event log at the test folder, so each log appears there as
            // a subfolder.
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + logs;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start)) {
                // Standard output is read to the end before waiting, so a full pipe buffer cannot
                // block the child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        [Fact]
        public void CreateMakesTheLogOnceAndLeavesAnExistingOne() {
            string output = Run("-c", "TestLog", "NoSuchApp", "msg.dll");
            // The expected path uses backslashes: common application data, then the app name, then
            // bin, then the file name.
            string resource = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\NoSuchApp\\bin\\msg.dll";
            Assert.Equal(0, exitCode);
            Assert.Contains("message resource file " + resource, output);
            Assert.True(Directory.Exists(Path.Combine(logs, "TestLog")));

            Assert.Contains("Event log already exist", Run("-c", "TestLog", "NoSuchApp", "msg.dll"));
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void CreateRegistersAnExistingResourceFile() {
            string app = "eventlog-tests-" + Guid.NewGuid().ToString("N");
            string bin = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), app, "bin");
            Directory.CreateDirectory(bin);
            // An empty msg.dll under a uniquely named app folder gives this run a resource file
            // that exists.
            File.WriteAllText(Path.Combine(bin, "msg.dll"), "");
            try {
                string output = Run("-c", "ResLog", app, "msg.dll");
                Assert.Contains("Event source message resource file set to", output);
                Assert.Contains("Registering new source ResLog for event log ResLog.", output);
            } finally {
                // This deletes the app folder, the parent of bin, even when an assertion fails.
                Directory.Delete(Path.GetDirectoryName(bin), true);
            }
        }

        [Fact]
        public void RemoveDeletesTheLogAndSkipsAMissingOne() {
            Run("-c", "TestLog", "NoSuchApp", "msg.dll");
            Run("-r", "TestLog", "NoSuchApp", "msg.dll");
            Assert.Equal(0, exitCode);
            Assert.False(Directory.Exists(Path.Combine(logs, "TestLog")));

            // Removing a log whose folder is already gone must still exit with 0.
            Run("-r", "TestLog", "NoSuchApp", "msg.dll");
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void WrongCountOrUnknownModePrintsUsage() {
            // Three arguments instead of four, or the unknown mode -x, both print usage and create
            // no log folder.
            Assert.Contains("Usage eventlog.exe", Run("-c", "TestLog", "NoSuchApp"));
            Assert.Contains("Usage eventlog.exe", Run("-x", "TestLog", "NoSuchApp", "msg.dll"));
            Assert.False(Directory.Exists(Path.Combine(logs, "TestLog")));
        }
    }
}
