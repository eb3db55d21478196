using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.Remoting;
using System.Security.Permissions;

namespace AntivirusProject
{    
    // Interface for remote call from other instance
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// External instance activation signal.
        /// </summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application, ISingleInstanceApp
    {
        /// <summary>
        /// Unique for single only app instance.
        /// </summary>
        private const string Unique = "My_Immunos";

        private MainWindow mainWindow;


        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Create and show the application's main window
                bool isRunInBackGround=false;
                string argument = "";
                // Arguments are joined with no separator, so "C:\My" and "Dir" become "C:\MyDir".
                // Any non-empty result opens the window with that text and then minimizes it.
                for (ushort i = 0; i != e.Args.Length; ++i)
                    argument += e.Args[i];
                if (argument.Length > 0)
                {
                    // started with arguments: minimize window after showing it.
                    mainWindow = new MainWindow(argument);
                    isRunInBackGround = true;
                }
                else
                    mainWindow = new MainWindow();
                mainWindow.Show();
                #region MIN IF SYSTEM START
                // This runs after Show, so the window is already created and shown when it is
                // minimized.
                if (isRunInBackGround)
                    mainWindow.WindowState = WindowState.Minimized;
                #endregion
            }
            catch (Exception Ex)
            {
               MessageBox.Show(Ex.Message);
            }
        }

        #region ISingleInstanceApp Members
        bool ISingleInstanceApp.SignalExternalCommandLineArgs(IList<string> args)
        {
            // Only the second entry is used. The first entry and any entries past the second are
            // ignored.
            if (args.Count > 1)
            {
                String argument = args[1];
                if (argument.Length > 0)
                    mainWindow.ScanSelected(argument);
            }
            // This always reports success, whether or not a scan was requested.
            return true;
        }
        #endregion

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // A later launch with the same key never creates an App. Only the first instance runs
            // and cleans up.
            if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
            {
                App app = new App();
                app.InitializeComponent();
                app.Run();
                // Allow single instance code to perform cleanup operations
                SingleInstance<App>.Cleanup();
            }
        }
    }
}
