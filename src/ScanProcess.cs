/*
 * Runs the external engine either to scan or to update its database. Each start builds an argument
 * string from settings read through RegistryTools and empties the matching log in the app data
 * folder. It then launches the executable hidden, with standard output read line by line
 * asynchronously. Scan and update share one Process object, and the stop methods release it before
 * killing processes by name.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace AntivirusProject
{
    public class ScanProcess
    {
        /// <summary>
        /// The hidden window and redirected output set in the constructor apply to both scan and
        /// update runs; because the field is public, outside code can attach to its events.
        /// </summary>
        public Process EngineProcess = new Process();
        private RegistryTools regtools = new RegistryTools();

        /// <summary>
        /// Folder named engine beside the application executable, where both clamscan.exe and
        /// freshclam.exe are looked up.
        /// </summary>
        private string engine= Application.StartupPath + "\\engine";

        public ScanProcess()
        {
            EngineProcess.StartInfo.UseShellExecute = false;
            EngineProcess.StartInfo.CreateNoWindow = true;
            EngineProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            EngineProcess.StartInfo.RedirectStandardOutput = true;
            EngineProcess.EnableRaisingEvents = true;
        }

        public void StartScan()
        {
            string RunString = "";

            #region RUN PARAMS
            //Configs
            if (Convert.ToInt16(regtools.Read("ScanRecursivity")) == 1)
            {
                // With ScanRecursivity 1 and PathScan C:\Data this appends -r "C:\Data"; any other
                // value scans the path without -r.
                RunString += " -r " + Quote(regtools.Read("PathScan").ToString());
            }
            else
                RunString += " " + Quote(regtools.Read("PathScan").ToString());

            // A value of 1 adds --remove, 2 adds --move with the quoted MoveFilesTo folder, and 0
            // or any other number adds no option.
            switch (Convert.ToInt16(regtools.Read("DoWithFiles")))
            {
                case 1:
                    {
                        RunString += " --remove";
                        break;
                    }
                case 2:
                    {
                        RunString += " --move=" + Quote(Convert.ToString(regtools.Read("MoveFilesTo")));
                        break;
                    }
                case 0:
                    break;
            }


            if (Convert.ToInt16(regtools.Read("TempFiles")) == 1)
                RunString += " --leave-temp=yes";
            RunString += " --log \"" + regtools.GetMyAppData() + "\\scan.log\"";
            RunString += " --database=\"" + regtools.GetMyAppData() + "\\database\"";
            #endregion

            CleanScanReport(); // очищение журнала сканирования

            EngineProcess.StartInfo.FileName = engine + "\\clamscan.exe";
            EngineProcess.StartInfo.Arguments = RunString;
            EngineProcess.Start();
            try
            {
                // This throws InvalidOperationException when, for example, an asynchronous read is
                // already running on this Process; the error only goes to the console, and the
                // engine keeps running.
                EngineProcess.BeginOutputReadLine();
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
        }

        public void CleanScanReport()
        {
            try
            {
                // Opening a StreamWriter on the path creates or overwrites the file, so writing
                // nothing leaves an empty log; failures such as a missing folder are printed and
                // the start goes on.
                System.IO.TextWriter tw = new System.IO.StreamWriter(regtools.GetMyAppData() + "\\scan.log");
                tw.Write("");
                tw.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public void StopScan()
        {
            // Close frees this object's handle but does not end the engine, so the engine is then
            // killed by name.
            EngineProcess.Close();
            KillRunProcess("clamscan");
        }

        #region UPDATE DATABASE
        public void StartUpdate()
        {
            string RunString = "";

            RunString += " --log \"" + regtools.GetMyAppData() + "\\update.log\"";
            // The same database folder that StartScan passes with --database, so updates land
            // where scans read.
            RunString += " --datadir=\"" + regtools.GetMyAppData() + "\\database\"";

            CleanUpdateReport();
            
            EngineProcess.StartInfo.FileName = engine + "\\freshclam.exe";
            EngineProcess.StartInfo.Arguments = RunString;
            EngineProcess.Start();
            try
            {
                EngineProcess.BeginOutputReadLine();
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
        }

        public void StopUpdate()
        {
            EngineProcess.Close();
            KillRunProcess("freshclam");
        }

        public void CleanUpdateReport()
        {
            try
            {
                System.IO.TextWriter tw = new System.IO.StreamWriter(regtools.GetMyAppData() + "\\update.log");
                tw.Write("");
                tw.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        // one argument even with spaces; trailing backslashes doubled so they don't escape the quote
        static string Quote(string path)
        {
            // For example, C:\Scan\ becomes "C:\Scan\\".
            return "\"" + Regex.Replace(path, @"(\\+)$", "$1$1") + "\"";
        }

        void KillRunProcess(string processName)
        {
            // The name is compared exactly and without .exe, so every running process with that
            // name is killed, whoever started it.
            foreach (Process proc in Process.GetProcesses())
            {
                if (proc.ProcessName == processName)
                {
                    proc.Kill();
                }
            }
        }
    }
}
