/*
 * Runs a firmware update for a board that shows up either as a small removable drive or as a
 * serial port that answers Modbus. On load, a detection worker polls for the drive and reads
 * BOOT_LOG.TXT for a DONE flag and a version. When CheckVCP finds an installed MSI product, it
 * instead probes each serial port's holding register 24. The detection worker's completion handler
 * then reports the board as current, asks for the version by hand, or starts the flashing worker.
 * That worker copies one to three embedded images through CopyBinary, chosen by the version; for
 * each one it waits for the drive to vanish and return with a new boot log. The two workers share
 * state through FlashMode, ManualFW, SelectedPort and the view model, and show prompts through
 * RestartApp on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Windows.Controls;
using System.ComponentModel;
using EltaNia.Properties;

namespace EltaNia
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        /// <summary>
        /// Milliseconds CopyBinary sleeps after copying mcu.bin, before it starts watching for the
        /// drive to disappear.
        /// </summary>
        private int TIMEON = 5000;
        /// <summary>
        /// Timeout in milliseconds (140 s) for WaitDrive when it is called with a timeout.
        /// </summary>
        private int TIMEWAIT = 140000;
        /// <summary>
        /// Timeout in milliseconds (80 s) for WaitDriveOff and for the flashing worker's wait for
        /// the serial port to drop out.
        /// </summary>
        private int TIMEWAITOFF = 80000;
        /// <summary>
        /// Language item that matches the saved culture; OnDropDownClosed restores it when the user
        /// cancels a language change.
        /// </summary>
        private ComboBoxItem currItem;

        private readonly ViewModels.MainViewModel  mvm;

        /// <summary>
        /// Row index into resLang.message, set by InitializeCultures: 0 for a culture containing
        /// "de", 1 otherwise.
        /// </summary>
        private int ilang = 0;
        private Views.RestartApp restartapp;
        private Window owner;
        /// <summary>
        /// Enables LogMessageToFile; it is set once from the command line in the constructor.
        /// </summary>
        private bool needLog = false;
        BackgroundWorker mainworker;
        BackgroundWorker mainworkerserial;
        /// <summary>
        /// Set when the board was found but its version is unknown, so the serial completion
        /// handler asks the user for it.
        /// </summary>
        private bool ManualFW = false;
        /// <summary>
        /// Name of the serial port whose board answered the version read; the flashing worker waits
        /// for this name to leave the port list.
        /// </summary>
        string SelectedPort = "";
        /// <summary>
        /// True when the board was found as a drive (or the version was entered by hand), so the
        /// flashing worker skips waiting on the serial port.
        /// </summary>
        private bool FlashMode = false;


        public MainView()
        {
            // Logging is on only when the first argument contains LOG in any case, such as "log";
            // a relaunch through RestartAsAdmin passes "restart" first and so runs without
            // logging.
            int argCount = Environment.GetCommandLineArgs().Count();
            if (argCount > 1 && Environment.GetCommandLineArgs()[1].ToUpper().Contains("LOG")) needLog = true;
            // This must run before the title and MainViewModel are built, because it sets ilang
            // and the thread UI culture they depend on.
            InitializeCultures();
            InitializeComponent();

            owner = this;
            // The title is message 1 in the chosen language, followed by a fixed version suffix.
            Title = resLang.message[ilang, 1]+"     v.1.3.I";
            mvm = new ViewModels.MainViewModel(ilang);
            mvm.UpdateView += OnUpdateView;
            DataContext = mvm;

            // Selects the language item whose Tag equals the saved culture. If none matches,
            // currItem stays null.
            foreach (ComboBoxItem cbi in SplashLanguageComboBox.Items)
            {
                if ((string)cbi.Tag == Settings.Default.UICulture)
                {
                    SplashLanguageComboBox.SelectedItem = cbi; currItem = cbi;
                    break;
                }
            }

            // IsAdmin also logs the identity flags when logging is on.
            LogMessageToFile("IsAdmin =" + IsAdmin().ToString());

            RestartPanel.Visibility = Visibility.Hidden;
        }
        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            ProgressBar.Visibility = Visibility.Visible;

            // RestartApp is created here, not in the constructor, and both workers use it, so no
            // worker can start before Loaded.
            restartapp = new Views.RestartApp(this);
            mvm.Info = resLang.message[ilang, 24];
            mvm.ProgressColor = System.Windows.Media.Brushes.Orange;
            mvm.InfoColor = System.Windows.Media.Brushes.Black;

            // Stays true until the flashing worker completes and MainworkerRunWorkerCompleted
            // clears it.
            mvm.IsConnected = true;


            // mainworker does the flashing and mainworkerserial does the detection; detection
            // starts first, and its completion handler may start mainworker.
            mainworker = new BackgroundWorker();
            mainworkerserial = new BackgroundWorker();
            mainworker.RunWorkerCompleted += MainworkerRunWorkerCompleted;
            mainworkerserial.RunWorkerCompleted += MainworkerserialRunWorkerCompleted;
            mainworker.DoWork += MainworkerDoWork;
            mainworkerserial.DoWork += MainworkerserialDoWork;

            // MessageBox.Show blocks, so detection starts only after the user dismisses this
            // version notice.
            MessageBox.Show(string.Format(resLang.message[ilang, 16],mvm.CURRENT_VERSION_WITH_PATCH_STR), resLang.message[ilang, 3], MessageBoxButton.OK,
         MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
           mainworkerserial.RunWorkerAsync();
        }

        private bool GetResult()
        {
            string filename = "BOOT_LOG.TXT";
            bool res = false;
            try
            {
                // mvm.Path is a drive root taken from DriveInfo.Name, such as "E:\", so plain
                // concatenation gives "E:\BOOT_LOG.TXT". A missing file throws and gives false.
                string [] lines=System.IO.File.ReadAllLines(mvm.Path + filename);
                if (lines != null)
                {
                    // Only the first line of the boot log counts, matched case-insensitively. An
                    // empty file throws on lines[0] and yields false.
                    if (lines[0].ToUpper().Contains("DONE")) res = true;
                }
            }
            catch (Exception)
            {
                res = false;
            }


            return res;
        }

        /// <summary>
        /// Returns the version as an integer with separators removed: -1 if the log cannot be read
        /// or has no prefixed line, 0 if a prefixed line fails to parse.
        /// </summary>
        private int GetVersion()
        {
            string filename = "BOOT_LOG.TXT";
            string Prefix = "UVC MPCB FW v";
            int version=-1;
             try
            {
                string[] lines = System.IO.File.ReadAllLines(mvm.Path + filename);
                if (lines != null)
                {
                    foreach (string s in lines)
                    {
                        if (s.Contains(Prefix))
                        {
                            // The first 13 characters (the prefix length) are cut off and dots and
                            // commas dropped; for example, "UVC MPCB FW v2.05" becomes "205" and
                            // gives 205.
                            if (int.TryParse(s.Remove(0, Prefix.Length).Replace(".", "").Replace(",", ""), out version)) break;
                            else
                            {
                                // An unparsable line yields 0, but scanning goes on, so a later
                                // parsable line can still replace it.
                                version = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                version = -1;
            }

             return version;
        }

        /// <summary>
        /// Returns the version as a float: -1 if the log is unreadable or has no prefixed line, 0
        /// if every prefixed line fails to parse.
        /// </summary>
        private float fGetVersion()
        {
            string filename = "BOOT_LOG.TXT";
            string Prefix = "UVC MPCB FW v";
            float fversion = -1;
            System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.Any;
            // en-US fixes the dot as the decimal separator whatever the UI culture is; commas are
            // turned into dots first.
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            try
            {
                string[] lines = System.IO.File.ReadAllLines(mvm.Path + filename);
                if (lines != null)
                {
                    foreach (string s in lines)
                    {
                        if (s.Contains(Prefix))
                        {
                            // For example, "UVC MPCB FW v2,05" becomes "2.05" and parses to 2.05.
                            if (!float.TryParse(s.Remove(0, Prefix.Length).Replace(",", "."), styles, culture,  out fversion))
                            {
                                fversion = 0;
                            }
                            else
                            {
                                // A value written without a separator is scaled down: "v205"
                                // parses to 205, which becomes 2.05. Values up to 100 are kept as
                                // parsed.
                                if (fversion > 100) fversion = fversion / 100;
                                // Stops at the first prefixed line that parses.
                                break;
                            }
                            
                        }
                    }
                }
            }
            catch (Exception)
            {
                fversion = -1;
            }

            return fversion;
        }

        /// <summary>
        /// Deletes the files in the top level of mvm.Path and leaves subfolders alone. It returns
        /// false if any delete or the listing throws; files after the failing one are left.
        /// </summary>
        private bool DeleteAllFiles()
        {
            bool res = true;
            DirectoryInfo d = new DirectoryInfo(mvm.Path);

            try
            {
                FileInfo[] fis = d.GetFiles();
                foreach (FileInfo fi in fis)
                {
                    fi.Delete();
                }

            }
            catch (Exception)
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Polls GetDrive once a second until a drive appears. With bNeedTimeOut it gives up after
        /// TIMEWAIT, shows message 17 and returns null; without it, it waits for ever.
        /// </summary>
        private DriveInfo WaitDrive(bool bNeedTimeOut)
        {
            Stopwatch timerwait = new Stopwatch();
            DriveInfo di = null;
            timerwait.Start();
            try
            {
                for (; ; )
                {
                    di = GetDrive();
                    if (di != null)
                    {
                        // Gives the newly mounted drive 3 s to settle before its files are read.
                        Thread.Sleep(3000);
                        break;
                    }
                    Thread.Sleep(1000);
                    if (timerwait.ElapsedMilliseconds >= TIMEWAIT && bNeedTimeOut)
                    {
                        MessageBox.Show(resLang.message[ilang, 17], resLang.message[ilang, 3], MessageBoxButton.OK,
            MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Exceptions end the wait silently and return whatever GetDrive last gave.
            return di;
        }

        /// <summary>
        /// Polls until GetDrive no longer finds the drive and returns null in that case. After a
        /// TIMEWAITOFF timeout it shows message 17 and returns the drive that is still present, so
        /// non-null means the drive never left.
        /// </summary>
        private DriveInfo WaitDriveOff(bool bNeedTimeOut)
        {
            Stopwatch timerwait = new Stopwatch();
            DriveInfo di = null;
            timerwait.Start();
            try
            {
                for (; ; )
                {
                    di = GetDrive();
                    if (di == null)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                    if (timerwait.ElapsedMilliseconds >= TIMEWAITOFF && bNeedTimeOut)
                    {
                        MessageBox.Show(resLang.message[ilang, 17], resLang.message[ilang, 3], MessageBoxButton.OK,
            MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return di;
        }

        /// <summary>
        /// Flashing worker, started from MainworkerserialRunWorkerCompleted. It reports through mvm
        /// and message boxes rather than e.Result.
        /// </summary>
        void MainworkerDoWork(object sender, DoWorkEventArgs e)
        {
            // CurrentUICulture belongs to the thread, so this worker thread sets it again.
            this.InitializeCultures();
            mvm.Result = false;
            try
            {
                DriveInfo di;

                // Serial mode: the user is asked to restart the board, and the loop waits for its
                // port to drop out of the port list.
                if (!FlashMode)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        restartapp.Show(resLang.message[ilang, 3], resLang.message[ilang, 20]);
                    }));

                    bool isOK = false;

                    Stopwatch timerwait = new Stopwatch();
                    timerwait.Start();
                    // Loops while any port name contains SelectedPort. Because the match uses
                    // Contains, "COM1" also matches "COM10".
                    do
                    {

                        isOK = false;
                        string[] ports = System.IO.Ports.SerialPort.GetPortNames();

                        if (ports != null)
                        {
                            foreach (string s in ports)
                            {
                                if (s.Contains(SelectedPort)) isOK = true;
                            }
                        }
                        System.Threading.Thread.Sleep(1000);
                        // After 80 s with the port still listed, the worker shows message 17 and
                        // quits, leaving mvm.Result false and showing no failure message.
                        if (timerwait.ElapsedMilliseconds >= TIMEWAITOFF)
                        {
                            MessageBox.Show(resLang.message[ilang, 17], resLang.message[ilang, 3], MessageBoxButton.OK,
                                MessageBoxImage.Information, MessageBoxResult.Cancel,
                                MessageBoxOptions.ServiceNotification);
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                restartapp.close();
                            }));
                            return;
                        }

                    } while (isOK);

                    timerwait.Stop();
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        restartapp.Message(resLang.message[ilang, 3], resLang.message[ilang, 18]);
                    }));
                }

                di = null;
                // No timeout here: the worker waits as long as it takes for the board to mount as
                // a drive.
                di = WaitDrive(false);

                if (di != null)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        restartapp.close();
                    }));
                    mvm.Path = di.Name;
                    // Only the DONE flag is read from the new log; mvm.fVersion still holds the
                    // version found during detection or entered by hand.
                    mvm.Result = GetResult();

                    // A version at or above the current one but below 9 needs no update; 9 or more
                    // goes on to flashing.
                    if (mvm.fVersion >= mvm.CURRENT_VERSION_WITH_PATCH && mvm.fVersion < 9)
                    {
                        MessageBox.Show(resLang.message[ilang, 5], resLang.message[ilang, 3], MessageBoxButton.OK,
                             MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                        mvm.Info = resLang.message[ilang, 5];
                        return;
                    }
                    else
                    {
                        // Plans the steps by version. Below 2 there are three steps: migration,
                        // patch, production. At or above MIN_VERSION_WITH_PATCH only production
                        // runs. Between those two, patch and production run.
                        if (mvm.fVersion < 2)
                        {
                            mvm.AllSteps = 3;
                            mvm.CurrentSteps = 1;
                            mvm.Result = CopyBinary(0);
                        }
                        else if (mvm.fVersion >= mvm.MIN_VERSION_WITH_PATCH)
                        { mvm.AllSteps = 1; mvm.Result = true; }
                        else
                        { mvm.AllSteps = 2; mvm.Result = true; }


                        if (mvm.Result)
                        {
                            if (mvm.AllSteps > 1)
                            {
                                // CurrentSteps numbers the patch step within the plan: first of
                                // two, or second of three.
                                if (mvm.AllSteps == 2) mvm.CurrentSteps = 1; else mvm.CurrentSteps = 2;
                                mvm.Result = CopyBinary(1);
                            }

                            if (mvm.Result)
                            {
                                // The production step is always last: step 1 of 1, 2 of 2, or 3 of
                                // 3.
                                if (mvm.AllSteps == 2) mvm.CurrentSteps = 2;
                                else if (mvm.AllSteps == 1) mvm.CurrentSteps = 1;
                                else mvm.CurrentSteps = 3;
                                // For step 2, CopyBinary succeeds only when the version read back
                                // equals CURRENT_VERSION_WITH_PATCH.
                                mvm.Result = CopyBinary(2);

                                if (mvm.Result)
                                {
                                    string message = string.Format(resLang.message[ilang, 8], mvm.CURRENT_VERSION_WITH_PATCH_STR);
                                    mvm.InfoColor = System.Windows.Media.Brushes.Green;
                                    mvm.Info = message;


                                    MessageBox.Show(message, resLang.message[ilang, 3], MessageBoxButton.OK,
                                     MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                                    mvm.IsEnd = true;
                                    // Zero steps marks the run as finished in the view model.
                                    mvm.CurrentSteps = 0;
                                }
                            }
                        }
                    }
                }
                if (restartapp.isShow)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        restartapp.close();
                    }));
                }

                // Any failed step (migration, patch or production) lands here with message 9 shown
                // in red.
                if (!mvm.Result)
                {
                    mvm.InfoColor = System.Windows.Media.Brushes.Red;
                    string message = string.Format(resLang.message[ilang, 9], mvm.CURRENT_VERSION_WITH_PATCH_STR);
                    mvm.Info = message;
                    mvm.InfoColor = System.Windows.Media.Brushes.Red;

                    MessageBox.Show(message, resLang.message[ilang, 3], MessageBoxButton.OK,
          MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                }


            }
            catch (Exception)
            {
                // An exception sets the failure text but shows no message box.
                mvm.Info = string.Format(resLang.message[ilang, 9], mvm.CURRENT_VERSION_WITH_PATCH_STR);
                mvm.InfoColor = System.Windows.Media.Brushes.Red;
            }

            // Closes any prompt still open. This is queued on the dispatcher because the worker is
            // off the UI thread.
            if (restartapp.isShow)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    restartapp.close();
                }));
            }
        }

        /// <summary>
        /// Runs on the UI thread after the flashing worker ends, whether it succeeded or not.
        /// </summary>
        private void MainworkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mvm.IsConnected = false;

        }

        /// <summary>
        /// Handles a language change: it confirms with the user, saves the culture and restarts the
        /// application so the new culture applies from startup.
        /// </summary>
        private void OnDropDownClosed(object sender, EventArgs e)
        {

            if (!SplashLanguageComboBox.IsDropDownOpen)
            {
                ComboBoxItem sel = (ComboBoxItem)SplashLanguageComboBox.SelectedItem;
                if (sel != currItem)
                {
                    string SelectedCulture = (string)sel.Tag;
                    // Sets the new culture at once so the confirmation uses it where resources
                    // follow the thread culture; the message row still comes from the startup
                    // ilang.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(SelectedCulture);
                    if (MessageBox.Show(resLang.message[ilang, 0], resLang.message[ilang, 3], MessageBoxButton.OKCancel,
          MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification) == MessageBoxResult.Cancel)
                    {
                        // On Cancel the previous item and its culture are restored and nothing is
                        // saved.
                        SplashLanguageComboBox.SelectedItem = currItem;
                        SelectedCulture = (string)currItem.Tag;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(SelectedCulture);
                        return;
                    }

                    // Save the selected culture
                    Settings.Default.UICulture = SelectedCulture;
                    Settings.Default.Save();

                    // WinForms Restart launches a new instance; the WPF application must then be
                    // shut down separately.
                    System.Windows.Forms.Application.Restart();
                    Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// Raised by the view model through UpdateView; forces the window to redraw.
        /// </summary>
        private void OnUpdateView()
        {
            InvalidateVisual();
        }




        /// <summary>
        /// Returns the first drive that is ready, removable and under 1,000,000 bytes in total
        /// size, or null. Reading TotalSize on a drive that is not ready throws; that drive is
        /// skipped.
        /// </summary>
        private System.IO.DriveInfo  GetDrive()
        {
            System.IO.DriveInfo  di = null;
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
            {
                try
                {
                    if (drive.TotalSize < 1000000)
                    {
                        if (drive.IsReady && drive.DriveType == System.IO.DriveType.Removable)
                        {
                            di = drive;
                            // The volume serial is read here but the returned value is discarded.
                            GetVolumeSerial(drive.Name);
                            break;
                        }
                    }
                }
                catch (System.Exception)
                {

                }
            }
            return di;
        }

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto,
           SetLastError = true)]
        private static extern bool GetVolumeInformation(string vol,
            StringBuilder name, int nameSize, out uint serialNum,
            out uint maxNameLen, out uint flags, StringBuilder fileSysName,
            int fileSysNameSize);

        /// <summary>
        /// Asks only for the volume serial number, passing null buffers of size zero for the volume
        /// name and file system name.
        /// </summary>
        public static uint GetVolumeSerial(string strDriveLetter)
        {
            uint serialNum, maxNameLen, flags;

            GetVolumeInformation(strDriveLetter, null, 0, out serialNum, out maxNameLen, out flags, null, 0);

            return (serialNum);
        }

        /// <summary>
        /// Writes one embedded image to the board's drive and confirms it through the boot log
        /// after the board remounts. It retries after asking the user until it succeeds or the user
        /// cancels.
        /// </summary>
        private bool CopyBinary(int step)//step 0 - migration, step 1 - patch, step 2 - production
        {
            string resourceName = "";
            // Any step other than 1 or 2, including 0, falls to the migration image.
            switch (step)
            {
                case 1:
                    {
                        resourceName = "EltaNia.Resources.bin.patch.mcu.bin";
                        mvm.Info = resLang.message[ilang, 12];
                        break;
                    }
                case 2:
                    {
                        resourceName = "EltaNia.Resources.bin.actual.mcu.bin";
                        mvm.Info = string.Format(resLang.message[ilang, 10], mvm.CURRENT_VERSION_WITH_PATCH_STR);
                        break;
                    }
                default:
                    {
                        resourceName = "EltaNia.Resources.bin.migration.mcu.bin";
                        mvm.Info = resLang.message[ilang, 11];
                        break;
                    }
            }


            bool res = false;
            try
            {
                // Each pass waits for the drive; a null after the timeout message simply starts
                // the wait again.
                for (; ; )
                {
                    DriveInfo di = WaitDrive(true);

                    if (di != null)
                    {
                        mvm.Path = di.Name;
                        mvm.ProgressColor = System.Windows.Media.Brushes.Red;
                        // Clears the drive before the copy; its result is not checked.
                        DeleteAllFiles();
                        var assembly = Assembly.GetExecutingAssembly();
                        mvm.Result = false;
                        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                        {
                            // The whole resource is read in a single Read call into a buffer sized
                            // to the stream.
                            byte[] image = new byte[stream.Length];

                            stream.Read(image, 0, image.Length);

                            // The image is first written to the temp folder as mcu.bin, then
                            // copied onto the drive, overwriting any file there.
                            var path = Path.GetTempPath();
                            File.WriteAllBytes(path + "mcu.bin", image);
                            File.Copy(path + "mcu.bin", mvm.Path + "mcu.bin", true);
                            // Holds for TIMEON after the copy before asking the user to restart
                            // the board.
                            Thread.Sleep(TIMEON);
                            mvm.ProgressColor = System.Windows.Media.Brushes.Blue;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                restartapp.Show(resLang.message[ilang, 3], resLang.message[ilang, 20]);
                            }));

                            di = null;
                            // The board must unmount before it can be checked. If it is still
                            // present after 80 s, no log is read and the user is asked to retry.
                            di = WaitDriveOff(true);
                            if (di == null)
                            {
                                di = null;
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    restartapp.Message(resLang.message[ilang, 3], resLang.message[ilang, 18]);
                                }));
                                // After the drive disappears, the method waits up to TIMEWAIT for
                                // it to come back.
                                di = WaitDrive(true);

                                if (di != null)
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        restartapp.close();
                                    }));
                                if (di != null)
                                {
                                    mvm.Result = GetResult();
                                    // res takes the DONE check and, for step 2, the comparison
                                    // with CURRENT_VERSION_WITH_PATCH, which the caller keeps in
                                    // mvm.Result.
                                    res = mvm.Result;
                                    if (mvm.Result)
                                    {
                                        mvm.fVersion = fGetVersion();
                                        // The comparison is exact float equality, so for example
                                        // 2.05 read from the log must equal the current version
                                        // exactly.
                                        if (step == 2) res = mvm.Result = (mvm.fVersion == mvm.CURRENT_VERSION_WITH_PATCH);
                                        break;
                                    }
                                 
                                }
                            }
                            if (restartapp.isShow)
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    restartapp.close();
                                }));
                            }
                        }
                        // Reached when the drive did not leave, did not return, or had no DONE in
                        // its log. OK retries the whole copy and Cancel returns false.
                        mvm.Result = false;
                        if (!mvm.Result)
                        {
                            if (MessageBox.Show(resLang.message[ilang, 15], resLang.message[ilang, 3], MessageBoxButton.OKCancel,
          MessageBoxImage.Error, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification) == MessageBoxResult.Cancel)
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            if (restartapp.isShow)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    restartapp.close();
                }));
            }

            return res;

            
        }

        /// <summary>
        /// Applies the saved UI culture to the calling thread and sets ilang from it. With no saved
        /// culture it uses the installed UI culture and leaves ilang as it was.
        /// </summary>
        private void InitializeCultures()
        {
            if (!String.IsNullOrEmpty(Settings.Default.UICulture))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.UICulture);
                // Any culture containing "de", such as "de-DE", selects row 0; every other culture
                // selects row 1.
                if (Settings.Default.UICulture.Contains("de")) ilang = 0;
                else ilang = 1;
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
            }
        }

        /// <summary>
        /// Runs on the UI thread after detection and decides what happens next: an error, an
        /// already-current notice, or flashing.
        /// </summary>
        private void MainworkerserialRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((bool)e.Result)
            {
                if (ManualFW)
                {
                    // A hand-entered version means the board is flashed as a drive, so the
                    // flashing worker skips the serial port wait.
                    FlashMode = true;
                    Views.MaskedTextBox mtb = new Views.MaskedTextBox(ilang);
                    bool? accepted = mtb.ShowDialog();
                    if (accepted == true)
                    {
                        mvm.fVersion = mtb.fVersion;
                    }
                    else
                    {
                        // Closing the entry dialog without accepting gives -1, which is reported
                        // as a failure below.
                        mvm.fVersion = -1;
                    }
                }
                if (mvm.fVersion == -1)
                {
                    mvm.InfoColor = System.Windows.Media.Brushes.Red;
                    string message = string.Format(resLang.message[ilang, 9], mvm.CURRENT_VERSION_WITH_PATCH_STR);
                    mvm.InfoColor = System.Windows.Media.Brushes.Red;
                    mvm.Info = message;
                    MessageBox.Show(message, resLang.message[ilang, 3], MessageBoxButton.OK,
MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                    return;
                }
                // Same up-to-date range as in the flashing worker: at or above current and below
                // 9.
                if (mvm.fVersion >= mvm.CURRENT_VERSION_WITH_PATCH && mvm.fVersion < 9)
                {
                    MessageBox.Show(resLang.message[ilang, 5], resLang.message[ilang, 3], MessageBoxButton.OK,
                         MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                    mvm.Info = resLang.message[ilang, 5];
                    mvm.InfoColor = System.Windows.Media.Brushes.Green;
                    mvm.IsEnd = true;
                }
                else
                {
                    // Flashing runs on a second worker so the UI stays responsive during the long
                    // waits.
                    mainworker.RunWorkerAsync();
                }

            }
            else
            {
                mvm.InfoColor = System.Windows.Media.Brushes.Red;
                string message = string.Format(resLang.message[ilang, 9], mvm.CURRENT_VERSION_WITH_PATCH_STR);
                mvm.Info = message;
                mvm.InfoColor = System.Windows.Media.Brushes.Red;
                MessageBox.Show(message, resLang.message[ilang, 3], MessageBoxButton.OK,
MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
            }
        }

        /// <summary>
        /// Detection worker: it loops once a second until it finds the board as a drive, or as a
        /// serial port that gives a version. e.Result is true when the board was found, and false
        /// after an exception.
        /// </summary>
        void MainworkerserialDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Whether a serial probe is possible at all is decided once, before the loop.
                bool isNewmPCB = CheckVCP();
                LogMessageToFile("Check VCP = " + isNewmPCB.ToString());
                DriveInfo di = null;
                while(true)
                {
                    Thread.Sleep(1000);
                    di = null;
                    LogMessageToFile("Get drive");
                    di = GetDrive();
                    if (di != null)
                    {
                        // The drive's boot log is checked on every pass, even in serial mode, so a
                        // board already in drive mode is found first.
                        mvm.Path = di.Name;
                        mvm.Result = GetResult();

                        mvm.fVersion = fGetVersion();
                        LogMessageToFile("Drive name " + di.Name);
                        // A drive with DONE or any parsed version ends detection in drive mode
                        // (FlashMode true), so the flashing worker skips waiting for the serial
                        // port. DONE without a version asks the user for it.
                        if (mvm.Result || mvm.fVersion!=-1)
                        {
                            e.Result = true;
                            // DONE without a readable version means the user must enter the
                            // version.
                            if (mvm.fVersion == -1) ManualFW = true;

                            this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    restartapp.close();
                                }));
                            FlashMode = true;
                            return;
                        }
                    }

                    // Without the CheckVCP product, only the drive path is used, and message 6
                    // keeps prompting until a drive appears.
                    if (!isNewmPCB)
                    {
                        if (di == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                restartapp.Show(resLang.message[ilang, 3], resLang.message[ilang, 6]);
                            }));
                        }
                        else
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                restartapp.close();
                            }));

                            if (mvm.Result && mvm.fVersion != -1)
                            {
                                continue;
                            }
                            // A drive with neither DONE nor a version still ends detection, and
                            // the version must be entered by hand.
                            ManualFW = true;
                            e.Result = true;
                            return;
                        }
                    }
                    else
                    {
                        //Проверим порты компьютера
                        Thread.Sleep(1000);
                        LogMessageToFile("GetPortNames");
                        string[] ports = System.IO.Ports.SerialPort.GetPortNames();

                        if (ports != null)
                        {
                            foreach (string s in ports)
                            {
                                LogMessageToFile(s);
                                EltaNia.Modbus.Board board = null;
                                try
                                {
                                    // Each port is tried at 115200 baud, passing the log flag to
                                    // the board.
                                    board = new EltaNia.Modbus.Board(s, 115200, needLog);
                                    if (board != null)
                                    {
                                        // Reads one holding register at address 24, which arrives
                                        // as two bytes: whole part first, then fraction.
                                        byte[] versionBytes = board.ReadHoldRegister(24, 1);
                                        if (versionBytes != null)
                                        {
                                            if (versionBytes.Length == 2)
                                            {
                                                // 0xFF as the first byte is rejected as no version,
                                                // and the next port is tried.
                                                if (versionBytes[0] != 0xFF)
                                                {
                                                    // The fraction is hundredths below 100 and
                                                    // thousandths from 100: bytes 2 and 5 give 2.05,
                                                    // while 2 and 150 give 2.15.
                                                    if (versionBytes[1] < 100)
                                                    {
                                                        mvm.fVersion = versionBytes[0] + ((float)versionBytes[1]) / 100;
                                                    }
                                                    else
                                                    {
                                                        mvm.fVersion = versionBytes[0] + ((float)versionBytes[1]) / 1000;
                                                    }
                                                    e.Result = true;

                                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        restartapp.close();
                                                    }));
                                                    // Serial mode: the flashing worker will wait for
                                                    // SelectedPort to disappear when the board restarts.
                                                    FlashMode = false;
                                                    LogMessageToFile("ReadHoldRegister version " + mvm.fVersion.ToString());
                                                       
                                                    SelectedPort = s;
                                                    return;
                                                }
                                                else
                                                {
                                                    LogMessageToFile("ReadHoldRegister 0xFF");
                                                }
                                            }
                                            else {
                                                LogMessageToFile("ReadHoldRegister length!=2");
                                            }
                                        }
                                        else
                                        {
                                            LogMessageToFile("ReadHoldRegister false");
                                        }
                                    }
                                    else {
                                        LogMessageToFile("Board is null");
                                    }
                                }
                                catch (Exception eError)
                                {
                                    // A failing port sets false, but the scan goes on, and a later
                                    // success sets true.
                                    e.Result = false;
                                    LogMessageToFile("Exeption " + eError.Message);
                                }

                                Thread.Sleep(1000);
                            }
                        }


                        // No port answered, so the user gets message 22 and the loop tries again.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            restartapp.Show(resLang.message[ilang, 3], resLang.message[ilang, 22]);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception outside the per-port handler ends detection with false.
                e.Result = false;
                LogMessageToFile(ex.Message);
            }


            LogMessageToFile("Search is finish");

        }

        #region Windows version
        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiQueryProductState", CallingConvention = CallingConvention.StdCall)]
        public static extern int MsiQueryProductState(string szProduct);
        /// <summary>
        /// Returns true when either of two MSI product codes is installed.
        /// </summary>
        private bool CheckVCP()
        {
            bool res = false;
            int state = MsiQueryProductState("{9853299F-7AD8-4560-9896-60650BD8ACBF}");
            // MsiQueryProductState returns 5 (INSTALLSTATE_DEFAULT) or 3 (INSTALLSTATE_LOCAL) for
            // an installed product; any other state counts as not installed.
            res = (state == 3 || state == 5);
            if (!res)
            {
                state =  MsiQueryProductState("{AF0ACDD1-3842-47C7-B153-B8DB92CDA42D}");
                res = (state == 3 || state == 5);

            }

            return res;
        }
        #endregion

        /// <summary>
        /// Logs the current identity's flags and returns whether the user is in the built-in
        /// Administrators role.
        /// </summary>
        public bool IsAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();

            WindowsPrincipal principal = new WindowsPrincipal(identity);

            LogMessageToFile("IsAnonymous =" + identity.IsAnonymous.ToString());
            LogMessageToFile("IsAuthenticated =" + identity.IsAuthenticated.ToString());
            LogMessageToFile("IsGuest =" + identity.IsGuest.ToString());
            LogMessageToFile("IsSystem =" + identity.IsSystem.ToString());


            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private void RestartButton_Click(object sender, RoutedEventArgs e)
        {
            RestartAsAdmin();
        }
        /// <summary>
        /// Relaunches the executable elevated and closes this window once the process has started.
        /// </summary>
        private void RestartAsAdmin()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();

            startInfo.UseShellExecute = true;
            startInfo.WorkingDirectory = Environment.CurrentDirectory;
            startInfo.FileName = System.Windows.Forms.Application.ExecutablePath;
            // Passes the word restart and the window's position and size as arguments.
            startInfo.Arguments = "restart " + this.Left + " " + this.Top + " " + this.Width + " " + this.Height;
            // The "runas" verb with UseShellExecute asks Windows for elevation. If the user
            // declines, Process.Start throws, the exception is swallowed and this window stays
            // open.
            startInfo.Verb = "runas";

            try
            {
                Process.Start(startInfo);
                this.Close();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Appends one timestamped line per call when logging is on. The file is opened and closed
        /// on every call.
        /// </summary>
        public void LogMessageToFile(string msg)
        {
            if (needLog)
            {
                // The relative name puts the log in the current working directory. A failure to
                // open it is outside the try and propagates to the caller.
                StreamWriter sw = File.AppendText("Log_File.txt");

                try
                {
                    // Each line is the local time in general format, a colon, the message and a
                    // closing period.
                    string logLine = System.String.Format(
                        "{0:G}: {1}.", System.DateTime.Now, msg);
                    sw.WriteLine(logLine);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    sw.Close();
                }
            }
        }
    }

}
