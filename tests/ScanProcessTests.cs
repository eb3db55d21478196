/*
 * Checks the command lines that ScanProcess prepares for the scan and update engines. These are
 * built from the registry settings and the per-user app-data folder. Each test expects starting to
 * throw Win32Exception and then inspects StartInfo, so only the prepared file name and arguments
 * are verified. The tests write to the same registry key and folder that the application uses.
 */
using System.ComponentModel;
using System.IO;
using Xunit;

namespace AntivirusProject.Tests
{
    public class ScanProcessTests
    {
        private RegistryTools regtools = new RegistryTools();

        /// <summary>
        /// In the first row, recursivity 1 adds -r, action 2 moves files to the stored folder, and
        /// tempFiles 1 leaves temp files. In the second row, action 1 removes files and the path
        /// C:\ comes out with its trailing backslash doubled, so the closing quote is not escaped.
        /// </summary>
        [Theory]
        [InlineData(1, 2, 1, "C:\\Program Files", " -r \"C:\\Program Files\" --move=\"C:\\My Quarantine\" --leave-temp=yes")]
        [InlineData(0, 1, 0, "C:\\", " \"C:\\\\\" --remove")]
        public void StartScanRunsClamscanWithTheStoredSettings(int recursivity, int doWithFiles, int tempFiles, string path, string options)
        {
            regtools.Write("PathScan", path);
            regtools.Write("ScanRecursivity", recursivity);
            regtools.Write("DoWithFiles", doWithFiles);
            regtools.Write("MoveFilesTo", "C:\\My Quarantine");
            regtools.Write("TempFiles", tempFiles);
            string appData = regtools.GetMyAppData();
            // The old report is written first so the test can show that StartScan empties
            // scan.log.
            File.WriteAllText(appData + "\\scan.log", "old report");
            ScanProcess scan = new ScanProcess();

            Assert.Throws<Win32Exception>(() => scan.StartScan());

            Assert.EndsWith("engine\\clamscan.exe", scan.EngineProcess.StartInfo.FileName);
            Assert.Equal(options + " --log \"" + appData + "\\scan.log\" --database=\"" + appData + "\\database\"",
                scan.EngineProcess.StartInfo.Arguments);
            Assert.Equal("", File.ReadAllText(appData + "\\scan.log"));
        }

        [Fact]
        public void StartUpdateRunsFreshclamOnTheDatabase()
        {
            string appData = regtools.GetMyAppData();
            ScanProcess update = new ScanProcess();

            Assert.Throws<Win32Exception>(() => update.StartUpdate());

            Assert.EndsWith("engine\\freshclam.exe", update.EngineProcess.StartInfo.FileName);
            Assert.Equal(" --log \"" + appData + "\\update.log\" --datadir=\"" + appData + "\\database\"",
                update.EngineProcess.StartInfo.Arguments);
        }
    }
}
