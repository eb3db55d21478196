/*
 * Shows the drives as a folder tree that loads each level only when it is expanded, and loads the
 * scan settings from the registry into the controls. On a scan it writes those settings back, then
 * starts an engine process and appends each line of that process's output to a text box on the UI
 * thread. Each scan or update kills the previous process and replaces the shared scanProcess
 * field, so the stop buttons act only on the newest run.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace AntivirusProject
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private RegistryTools regtools = new RegistryTools();
        /// <summary>
        /// NewScanProcess replaces this on every run, and the stop handlers use whatever instance
        /// it holds at that moment.
        /// </summary>
        private ScanProcess scanProcess = new ScanProcess();

        public MainWindow()
        {
            InitializeComponent();
            foreach (string drive in Directory.GetLogicalDrives())
                foldersItem.Items.Add(CreateItem(drive, drive));

            #region SETTINGS
            // Read returns null on first run, and Convert.ToInt16(null) gives 0, so the checkboxes
            // start unchecked and the first action is selected. Convert.ToString(null) gives an
            // empty string.
            scanRecursivity.IsChecked = Convert.ToInt16(regtools.Read("ScanRecursivity")) == 1;
            doWithFiles.SelectedIndex = Convert.ToInt16(regtools.Read("DoWithFiles"));
            moveFilesTo.Text = Convert.ToString(regtools.Read("MoveFilesTo"));
            tempFiles.IsChecked = Convert.ToInt16(regtools.Read("TempFiles")) == 1;
            #endregion
        }

        /// <summary>
        /// this() runs first, so the controls already hold the stored settings when ScanSelected
        /// writes them back.
        /// </summary>
        public MainWindow(string argument) : this()
        {
            ScanSelected(argument);
        }

        /// <summary>
        /// Stores the path and the settings, then scans the path.
        /// </summary>
        public void ScanSelected(string path)
        {
            // The settings are written before StartScan because the tests show that StartScan
            // builds its arguments from these registry values.
            regtools.Write("PathScan", path);
            regtools.Write("ScanRecursivity", scanRecursivity.IsChecked == true ? 1 : 0);
            regtools.Write("DoWithFiles", doWithFiles.SelectedIndex);
            regtools.Write("MoveFilesTo", moveFilesTo.Text);
            regtools.Write("TempFiles", tempFiles.IsChecked == true ? 1 : 0);
            NewScanProcess().StartScan();
        }

        /// <summary>
        /// A process reads its output once, so each run gets a new one;
        /// a run still going is ended first, as the stop buttons reach only the newest.
        /// </summary>
        private ScanProcess NewScanProcess()
        {
            try
            {
                // Kill throws InvalidOperationException when no process has been started or the
                // process has already exited.
                scanProcess.EngineProcess.Kill();
            }
            catch (InvalidOperationException)
            {
                // never started, stopped or already ended
            }
            output.Clear();
            scanProcess = new ScanProcess();
            // OutputDataReceived fires off the UI thread, so the append is marshalled through the
            // Dispatcher. At end of stream e.Data is null, which appends an empty line.
            scanProcess.EngineProcess.OutputDataReceived += (sender, e) =>
                Dispatcher.BeginInvoke((Action)(() => output.AppendText(e.Data + Environment.NewLine)));
            return scanProcess;
        }

        #region FOLDER TREE
        private TreeViewItem CreateItem(string header, string path)
        {
            TreeViewItem item = new TreeViewItem { Header = header, Tag = path };
            // Only directories get the null placeholder, which makes them expandable. Files stay
            // leaves, and drive roots count as directories.
            if (Directory.Exists(path))
                item.Items.Add(null); // placeholder until the folder is expanded
            return item;
        }

        private void Folder_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up from nested items, so the item that was actually expanded is
            // taken from OriginalSource rather than sender.
            TreeViewItem item = (TreeViewItem)e.OriginalSource;
            // Only an item that still holds just the null placeholder is filled. An item that was
            // already loaded, or a folder that turned out empty and now has 0 items, is skipped.
            if (item.Items.Count != 1 || item.Items[0] != null)
                return;
            item.Items.Clear();
            try
            {
                foreach (string entry in Directory.GetFileSystemEntries((string)item.Tag))
                    item.Items.Add(CreateItem(Path.GetFileName(entry), entry));
            }
            catch (Exception ex)
            {
                // On an error such as denied access, the placeholder is already gone, so the item
                // stays empty and is not retried later.
                output.AppendText(ex.Message + Environment.NewLine);
            }
        }
        #endregion

        #region BUTTONS
        private void Scan_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the full path. Nothing happens when no item is selected.
            TreeViewItem item = foldersItem.SelectedItem as TreeViewItem;
            if (item != null)
                ScanSelected((string)item.Tag);
        }

        private void StopScan_Click(object sender, RoutedEventArgs e)
        {
            scanProcess.StopScan();
        }

        private void Update_Click(object sender, RoutedEventArgs e)
        {
            // An update also goes through NewScanProcess, so starting one kills a scan that is
            // still running.
            NewScanProcess().StartUpdate();
        }

        private void StopUpdate_Click(object sender, RoutedEventArgs e)
        {
            scanProcess.StopUpdate();
        }
        #endregion
    }
}
