/*
 * Runs a single-window downloader that fetches a remote file list, downloads the files of the
 * chosen title into a per-title folder, and then offers to run setup.exe from that folder. The
 * constructor gates startup on a .NET release check, a single-instance check and a remote status
 * text, then loads the button images. Start fetches the JSON list, scans the target folder to
 * split entries into complete and still needed, and hands the needed ones to a BackgroundWorker
 * whose DoWork streams each file with an HTTP range request while ProgressChanged, throttled by a
 * one-second DispatcherTimer, paints progress on the UI thread. Pause only sets a flag that the
 * worker polls, and shared fields such as targetlist, totalSize, finishedSize, isPause, isLast and
 * isTimer carry state between the UI thread and the worker. The folder chosen for each title is
 * kept in the registry under the current user.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DownApp
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Opened writable under the current user's SOFTWARE key; CreateSubKey opens the subkey or
        /// creates it on first run. Each value name is a gameType string and its data is the folder
        /// chosen for that title.
        /// </summary>
        RegistryKey reg = Registry.CurrentUser.OpenSubKey("SOFTWARE", true).CreateSubKey("CysaNoKey");
        /// <summary>
        /// Folder the current title downloads into and where setup.exe is started; it is set on
        /// title selection, by the folder dialog, and again from the registry in button_start.
        /// </summary>
        string strDirectory = "";
        /// <summary>
        /// Internal title key matched against each list entry's GameType; "none" means no title is
        /// chosen and makes Start and the folder button show a prompt and return.
        /// </summary>
        string gameType = "none";
        /// <summary>
        /// Response stream and output file of the file being downloaded; the worker closes and
        /// nulls both on every exit path of a file.
        /// </summary>
        BufferedStream bs = null;
        FileStream fs = null;
        /// <summary>
        /// One worker reused across runs; button_start checks IsBusy so a second run cannot start
        /// while one is active.
        /// </summary>
        BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Ticks once a second on the UI thread to advance the elapsed-seconds counter and allow
        /// one progress repaint.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        //データバッファ
        byte[] buffer = new byte[512];

        /// <summary>
        /// Response of the current range request, kept as a field so the pause and error paths
        /// inside the read loop can close it.
        /// </summary>
        System.Net.WebResponse response;
        /// <summary>
        /// Bytes returned by the latest read; a read returning zero ends the copy loop for that
        /// file.
        /// </summary>
        int Count = 0;
        //json格納
        List<JsonGameList> filelist = new List<JsonGameList>();
        //ダウンロードターゲット格納
        List<JsonGameList> targetlist = new List<JsonGameList>();

        /// <summary>
        /// Length of the last partial file found by the folder scan.
        /// </summary>
        long filePointer = 0;
        /// <summary>
        /// Set by the scan when any needed file already exists in part; the worker then opens every
        /// target with FileMode.Append instead of CreateNew.
        /// </summary>
        Boolean isAppend = false;
        /// <summary>
        /// Written on the UI thread by button_pause and read by the worker before each file and
        /// after each buffer.
        /// </summary>
        Boolean isPause = false;
        /// <summary>
        /// Bytes of all files of the title and bytes already on disk or received; their ratio is
        /// the percentage, e.g. 52,428,800 of 209,715,200 gives 25.
        /// </summary>
        long totalSize = 0;
        long finishedSize = 0;
        string nowFileName = "";
        /// <summary>
        /// Bytes received this run and elapsed seconds; bitrateSecond starts at 1 so the speed
        /// division has a nonzero divisor before the first tick.
        /// </summary>
        long bitrateSize = 0;
        long bitrateSecond = 1;
        /// <summary>
        /// Set by each tick and cleared by the next repaint, so the text updates about once a
        /// second however often the worker reports.
        /// </summary>
        Boolean isTimer = false;
        /// <summary>
        /// Set by the worker after the last file so the final report repaints and leads to the
        /// finish state and install prompt.
        /// </summary>
        Boolean isLast = false;

        /// <summary>
        /// Four images per button: Active when enabled and idle, NonActive when disabled, OnMouse
        /// while hovered and OnClick while pressed; the mouse handlers swap Source among them.
        /// </summary>
        BitmapSource bitmapSourceStartActive;
        BitmapSource bitmapSourceStartNonActive;
        BitmapSource bitmapSourceStartOnMouse;
        BitmapSource bitmapSourceStartOnClick;
        BitmapSource bitmapSourcePauseActive;
        BitmapSource bitmapSourcePauseNonActive;
        BitmapSource bitmapSourcePauseOnMouse;
        BitmapSource bitmapSourcePauseOnClick;
        BitmapSource bitmapSourceDirActive;
        BitmapSource bitmapSourceDirNonActive;
        BitmapSource bitmapSourceDirOnMouse;
        BitmapSource bitmapSourceDirOnClick;
        BitmapSource bitmapSourceInstActive;
        BitmapSource bitmapSourceInstNonActive;
        BitmapSource bitmapSourceInstOnMouse;
        BitmapSource bitmapSourceInstOnClick;
        BitmapSource bitmapSourceCloseActive;
        BitmapSource bitmapSourceCloseNonActive;
        BitmapSource bitmapSourceCloseOnMouse;
        BitmapSource bitmapSourceCloseOnClick;



        /// <summary>
        /// Working directory captured at startup; the default folder shown for a title on selection
        /// is Download\&lt;gameType&gt; under it.
        /// </summary>
        string currentDir;

        /// <summary>
        /// Startup runs its checks in order and any of them can shut the app down before the window
        /// is built; only after all pass are the controls set up and the images loaded.
        /// </summary>
        public MainWindow()
        {
            // Reads the .NET Framework 4 Full setup key from the 32-bit registry view; a Release
            // value below the threshold offers the framework download page in the browser and
            // shuts down whichever button is pressed.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                int releaseKey = Convert.ToInt32(ndpKey.GetValue("Release"));
                if (releaseKey < 378389)
                {
                    if (System.Windows.MessageBox.Show(".Netバージョンが違いますダウンロードしますか？", "Information", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process.Start("https://www.microsoft.com/ja-jp/download/details.aspx?id=30653");
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        Application.Current.Shutdown();
                    }
                    return;
                }
            }

            // Loads assemblies the runtime cannot find from this executable's manifest resources:
            // the first resource whose name contains the simple name plus ".dll" is read into
            // memory and loaded, e.g. a request for Newtonsoft.Json with any version looks for a
            // name containing Newtonsoft.Json.dll. Registering it here, before InitializeComponent
            // and any JSON parsing, routes later first uses of an embedded library through it.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, bargs) =>
            {
                string dllName = new AssemblyName(bargs.Name).Name + ".dll";
                Assembly assembly = Assembly.GetExecutingAssembly();
                string resourceName = null;
                foreach (string name in assembly.GetManifestResourceNames())
                {
                    if (name.IndexOf(dllName) != -1)
                    {
                        resourceName = name;
                        break;
                    }
                }
                // No matching resource returns null, which lets the normal load failure for that
                // assembly proceed.
                if (resourceName == null)
                    return null;

                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    byte[] assemblyData = new byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    return Assembly.Load(assemblyData);
                }
            };

            // Counts running processes with this name; a count above one, which includes this
            // process if it carries that name, makes this instance shut down.
            System.Diagnostics.Process[] ps_array = System.Diagnostics.Process.GetProcessesByName("SolriVel");
            if (ps_array.Length > 1)
            {
                Application.Current.Shutdown();
                return;
            }

            this.ShowInTaskbar = true;

            InitializeComponent();

            //ダウンロード完了時実行されるメソッドを登録
            WebClient downloader = new WebClient();
            downloader.DownloadFileCompleted += new AsyncCompletedEventHandler(FileDownLoadCompleted);

            //リモートファイルをローカルに保存
            string data = "";
            try
            {
                // Synchronously downloads a status text into the working directory, reads it, and
                // deletes the file right after.
                downloader.DownloadFile("http://static.gamedownloads.example/download/Information.txt", "Information.txt");
                data = System.IO.File.ReadAllText("Information.txt");
            }
            catch
            {
                // Any download or read failure shows an environment-check message; OK is its only
                // button, so this path always shuts the app down.
                if (System.Windows.MessageBox.Show("お使いのPC機器の環境をご確認の上、再度プログラムの起動をお試しください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                {

                    Application.Current.Shutdown();
                    return;
                }
            }

            File.Delete("Information.txt");

            // Any content other than exactly "OK", a trailing newline included, is shown to the
            // user as a notice and the app shuts down.
            if (data != "OK")
            {
                if (System.Windows.MessageBox.Show(data, "Information", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                {

                    Application.Current.Shutdown();
                    return;
                }
            }

            // Only Start and the folder button begin enabled; Pause and install wait for a running
            // or finished download.
            activePause.IsEnabled = false;
            activeStart.IsEnabled = true;
            activeTray.IsEnabled = false;
            activeDir.IsEnabled = true;

            // Shows the empty folder until a title is chosen.
            dirPath.Content = strDirectory;
            // The bar's 0 to 100 range matches the percentages the worker reports.
            totalProgress.Minimum = 0;
            totalProgress.Maximum = 100;

            // Captured before any dialog runs, so the default folders hang off the directory the
            // app started in.
            currentDir = System.IO.Directory.GetCurrentDirectory();

            // One-second interval, so bitrateSecond counts roughly whole seconds since the timer
            // started.
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += timer_Tick;

            // Each image resource is turned into a WPF BitmapSource through a GDI HBITMAP.
            // Resources are numbered per button: 01 folder, 02 install, 03 start, 04 pause, 05
            // close, each with active, non_active, on_mouse and on_click variants.
            System.Drawing.Bitmap dummylabel = new System.Drawing.Bitmap(Properties.Resources.Dummyskin);
            BitmapSource bitmapSourcelabel = Imaging.CreateBitmapSourceFromHBitmap(
                dummylabel.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            ImageBrush dummylabelBrush = new ImageBrush(bitmapSourcelabel);
            toplabel.Background = dummylabelBrush;

            System.Drawing.Bitmap ActiveStart = new System.Drawing.Bitmap(Properties.Resources._03_active);
            bitmapSourceStartActive = Imaging.CreateBitmapSourceFromHBitmap(
                ActiveStart.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap NonActiveStart = new System.Drawing.Bitmap(Properties.Resources._03_non_active);
            bitmapSourceStartNonActive = Imaging.CreateBitmapSourceFromHBitmap(
             NonActiveStart.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnMouseStart = new System.Drawing.Bitmap(Properties.Resources._03_on_mouse);
            bitmapSourceStartOnMouse = Imaging.CreateBitmapSourceFromHBitmap(
            OnMouseStart.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnClickStart = new System.Drawing.Bitmap(Properties.Resources._03_on_click);
            bitmapSourceStartOnClick = Imaging.CreateBitmapSourceFromHBitmap(
            OnClickStart.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            // Start begins with its enabled image to match IsEnabled set above.
            activeStart.Source = bitmapSourceStartActive;

            System.Drawing.Bitmap NonActivePause = new System.Drawing.Bitmap(Properties.Resources._04_non_active);
            bitmapSourcePauseNonActive = Imaging.CreateBitmapSourceFromHBitmap(
             NonActivePause.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap ActivePause = new System.Drawing.Bitmap(Properties.Resources._04_active);
            bitmapSourcePauseActive = Imaging.CreateBitmapSourceFromHBitmap(
             ActivePause.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnMousePause = new System.Drawing.Bitmap(Properties.Resources._04_on_mouse);
            bitmapSourcePauseOnMouse = Imaging.CreateBitmapSourceFromHBitmap(
            OnMousePause.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnClickPause = new System.Drawing.Bitmap(Properties.Resources._04_on_click);
            bitmapSourcePauseOnClick = Imaging.CreateBitmapSourceFromHBitmap(
            OnClickPause.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            // Pause begins with its disabled image to match IsEnabled false.
            activePause.Source = bitmapSourcePauseNonActive;

            System.Drawing.Bitmap ActiveDir = new System.Drawing.Bitmap(Properties.Resources._01_active);
            bitmapSourceDirActive = Imaging.CreateBitmapSourceFromHBitmap(
             ActiveDir.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap NonActiveDir = new System.Drawing.Bitmap(Properties.Resources._01_non_active);
            bitmapSourceDirNonActive = Imaging.CreateBitmapSourceFromHBitmap(
             NonActiveDir.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnMouseDir = new System.Drawing.Bitmap(Properties.Resources._01_on_mouse);
            bitmapSourceDirOnMouse = Imaging.CreateBitmapSourceFromHBitmap(
            OnMouseDir.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnClickDir = new System.Drawing.Bitmap(Properties.Resources._01_on_click);
            bitmapSourceDirOnClick = Imaging.CreateBitmapSourceFromHBitmap(
            OnClickDir.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            activeDir.Source = bitmapSourceDirActive;

            System.Drawing.Bitmap NonActiveInst = new System.Drawing.Bitmap(Properties.Resources._02_non_active);
            bitmapSourceInstNonActive = Imaging.CreateBitmapSourceFromHBitmap(
             NonActiveInst.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap ActiveInst = new System.Drawing.Bitmap(Properties.Resources._02_active);
            bitmapSourceInstActive = Imaging.CreateBitmapSourceFromHBitmap(
             ActiveInst.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnMouseInst = new System.Drawing.Bitmap(Properties.Resources._02_on_mouse);
            bitmapSourceInstOnMouse = Imaging.CreateBitmapSourceFromHBitmap(
            OnMouseInst.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnClickInst = new System.Drawing.Bitmap(Properties.Resources._02_on_click);
            bitmapSourceInstOnClick = Imaging.CreateBitmapSourceFromHBitmap(
            OnClickInst.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            // Install begins disabled until a download or scan shows the title complete.
            activeTray.Source = bitmapSourceInstNonActive;

            System.Drawing.Bitmap ActiveClose = new System.Drawing.Bitmap(Properties.Resources._05_active);
            bitmapSourceCloseActive = Imaging.CreateBitmapSourceFromHBitmap(
             ActiveClose.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap NonActiveClose = new System.Drawing.Bitmap(Properties.Resources._05_non_active);
            bitmapSourceCloseNonActive = Imaging.CreateBitmapSourceFromHBitmap(
             NonActiveClose.GetHbitmap(),
             IntPtr.Zero,
             Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnMouseClose = new System.Drawing.Bitmap(Properties.Resources._05_on_mouse);
            bitmapSourceCloseOnMouse = Imaging.CreateBitmapSourceFromHBitmap(
            OnMouseClose.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            System.Drawing.Bitmap OnClickClose = new System.Drawing.Bitmap(Properties.Resources._05_on_click);
            bitmapSourceCloseOnClick = Imaging.CreateBitmapSourceFromHBitmap(
            OnClickClose.GetHbitmap(),
            IntPtr.Zero,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            activeCancel.Source = bitmapSourceCloseActive;
        }

        /// <summary>
        /// Reports whether the current Windows identity is in the built-in Administrators role; a
        /// null identity counts as not administrator. Under UAC an unelevated process of an admin
        /// user gets false, since the check uses the current token.
        /// </summary>
        public static bool IsAdministrator()
        {
            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            if (wi != null)
            {
                WindowsPrincipal wp = new WindowsPrincipal(wi);
                return wp.IsInRole(WindowsBuiltInRole.Administrator);
            }
            else
                return false;
        }

        void FileDownLoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the UI thread for each worker report. Text changes only when a tick has set
        /// isTimer or the run is finishing, so most of the per-buffer reports pass through without
        /// repainting.
        /// </summary>
        void download_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (isTimer || isLast)
            {
                totalProgress.Value = e.ProgressPercentage;
                progressText.Text = e.ProgressPercentage.ToString() + "%";
                DownSize.Content = "ダウンロードサイズ : " + (finishedSize / 1024 / 1024) + " MByte ";
                // Average speed over the run, e.g. 5,120,000 bytes after bitrateSecond reaches 10
                // gives 512,000 / 1024 = 500 KByte/S.
                FileSpeed.Content = "ダウンロード速度 : " + (bitrateSize / bitrateSecond / 1024) + " KByte/S ";
                // Seconds left are remaining bytes over average bytes per second, floored to at
                // least 1 byte/s; e.g. 10,485,760 bytes left at 102,400 B/s gives ceil(102.4) =
                // 103 seconds.
                double remain = System.Math.Ceiling((totalSize - finishedSize) / Convert.ToDouble(System.Math.Max(1, bitrateSize / bitrateSecond)));
                //60秒以上3600秒未満
                if (remain >= 60 && remain < 3600)
                {
                    // 103 seconds shows as 1分43秒.
                    FileRemain.Content = "ダウンロード残り時間: " + System.Math.Floor(remain / 60) + "分" + Convert.ToInt16(remain % 60) + "秒";
                }//3600秒以上
                else if (remain >= 3600)
                {
                    // Hours, minutes and seconds; e.g. 3725 seconds shows as 1時間2分5秒.
                    FileRemain.Content = "ダウンロード残り時間: " + System.Math.Floor(remain / 3600) + "時間" + System.Math.Floor((remain % 3600) / 60) + "分" + Convert.ToInt16((remain % 3600) % 60) + "秒";
                }//60秒未満
                else if (remain < 60)
                {
                    FileRemain.Content = "ダウンロード残り時間: " + Convert.ToInt16(remain % 60) + "秒";
                }
                FileName.Content = "ファイル名 : " + nowFileName;
                isTimer = false;
            }

            // Final pass: forces 100% and the totals, returns the buttons to the finished state,
            // and offers to run setup.exe from the download folder.
            if (isLast)
            {
                isLast = false;
                totalProgress.Value = 100;
                progressText.Text = "100%";
                DownSize.Content = "ダウンロードサイズ : " + (totalSize / 1024 / 1024) + " MByte ";
                FileSpeed.Content = (bitrateSize / bitrateSecond / 1024) + " KByte/S ";
                FileName.Content = "ファイル名 : " + nowFileName;
                FileRemain.Content = "0秒";
                // Holds the UI thread for one second before the prompt.
                System.Threading.Thread.Sleep(1000);

                GameList.IsEnabled = true;

                activePause.Source = bitmapSourcePauseNonActive;
                activeStart.Source = bitmapSourceStartActive;
                activeTray.Source = bitmapSourceInstActive;
                activePause.IsEnabled = false;
                activeStart.IsEnabled = true;
                activeTray.IsEnabled = true;

                // OK starts setup.exe with the download folder as working directory; with
                // UseShellExecute at its .NET Framework default of true, a relative FileName is
                // looked up there. A start failure shows a message rather than throwing.
                if (System.Windows.MessageBox.Show("インストールを開始します。よろしいですか？", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();

                    p.StartInfo.FileName = "setup.exe";
                    p.StartInfo.WorkingDirectory = strDirectory;
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    try
                    {
                        p.Start();
                    }
                    catch
                    {
                        System.Windows.MessageBox.Show("インストールを開始できませんでした。", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread and downloads targetlist in order. For each file it opens the
        /// local file, requests the bytes from the file's current length onward, copies the
        /// response in 512-byte reads while adding to the counters and reporting a percentage, and
        /// polls isPause after each read. Any return before the list ends leaves isLast false, so
        /// no completion prompt appears.
        /// </summary>
        void download_DoWork(object sender, DoWorkEventArgs e)
        {
            foreach (JsonGameList gamelist in targetlist)
            {
                // Pause check before each new file, so a pause between files stops before opening
                // the next one.
                if (isPause == true)
                {
                    worker.Dispose();
                    return;
                }

                nowFileName = gamelist.FileName;
                // Append continues a partial file; CreateNew requires that no file of that name
                // exists yet.
                if (isAppend)
                {
                    fs = new FileStream(strDirectory + "\\" + gamelist.FileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                }
                else
                    fs = new FileStream(strDirectory + "\\" + gamelist.FileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
                // AddRange(fs.Length) asks for the bytes from that offset to the end, e.g. a
                // 30,000,000-byte partial file sends bytes=30000000-, so the response continues
                // where the file stops; a new file asks from 0.
                System.Net.HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(gamelist.Path);
                webRequest.AddRange(fs.Length);
                // A file already at or past its listed Size needs no transfer; this branch closes
                // it and ends the whole worker run, not just this file.
                if (fs.Length >= gamelist.Size)
                {
                    fs.Close();
                    fs = null;
                    // Removes a file named after the target plus .CRK; File.Delete does nothing
                    // when it is absent.
                    File.Delete(strDirectory + "\\" + gamelist.FileName + ".CRK");
                    webRequest.Abort();
                    worker.Dispose();
                    return;
                }
                try
                {
                    // A failed request shows a network-error box and ends the run; the partial
                    // file stays, so a later Start resumes it.
                    response = webRequest.GetResponse();
                }
                catch
                {
                    System.Windows.MessageBox.Show("ネットワークエラーが発生しました。一時停止を押した後、再度ダウンロードボタンを押してください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    fs.Close();
                    fs = null;
                    worker.Dispose();
                    return;
                }
                bs = new BufferedStream(response.GetResponseStream());
                short prog;
                do
                {
                    try
                    {
                        Count = bs.Read(buffer, 0, buffer.Length);
                        fs.Write(buffer, 0, Count);
                        finishedSize += Count;
                        bitrateSize += Count;
                        // finishedSize includes bytes already on disk before this run, so the
                        // percentage covers the whole title, e.g. 157,286,400 * 100 / 209,715,200
                        // = 75.
                        prog = Convert.ToInt16((finishedSize * 100) / totalSize);
                        (sender as BackgroundWorker).ReportProgress(prog);
                    }
                    catch
                    {
                        // A read or write failure shows the network-error box; OK is its only
                        // button, so the streams are always closed and the worker returns.
                        if (System.Windows.MessageBox.Show("ネットワークエラーが発生しました。一時停止を押した後、再度ダウンロードボタンを押してください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                        {
                            fs.Close();
                            fs = null;
                            bs.Close();
                            bs = null;
                            webRequest.Abort();
                            response.Close();
                            worker.Dispose();
                            return;
                        }

                    }
                    // Pause is seen after each 512-byte buffer; the bytes written so far stay on
                    // disk for resuming.
                    if (isPause == true)
                    {
                        fs.Close();
                        fs = null;
                        bs.Close();
                        bs = null;
                        File.Delete(strDirectory + "\\" + gamelist.FileName + ".CRK");
                        webRequest.Abort();
                        response.Close();
                        worker.Dispose();
                        return;
                    }
                } while (Count > 0);

                // One more report after the loop, since the last read returned zero and added
                // nothing.
                prog = Convert.ToInt16((finishedSize * 100) / totalSize);
                (sender as BackgroundWorker).ReportProgress(prog);

                // Closes both streams and the response before moving to the next entry, so each
                // file is released as soon as it is done.
                fs.Close();
                fs = null;
                bs.Close();
                bs = null;
                File.Delete(strDirectory + "\\" + gamelist.FileName + ".CRK");
                webRequest.Abort();
                response.Close();
            }
            // isLast is set before the 100 report so ProgressChanged takes its finishing branch.
            isLast = true;
            (sender as BackgroundWorker).ReportProgress(100);
        }

        /// <summary>
        /// Needs a chosen title; lets the user pick a folder and stores it in the registry under
        /// the title key so later selections and starts reuse it. Start is disabled while the
        /// dialog is open and re-enabled whichever way it closes.
        /// </summary>
        void dirButtonClick()
        {
            if (gameType == "none")
            {
                if (System.Windows.MessageBox.Show("ゲームタイトルを選択してください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    return;
                }
            }
            activeStart.Source = bitmapSourceStartNonActive;
            activeStart.IsEnabled = false;
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                strDirectory = folderBrowserDialog.SelectedPath;
                dirPath.Content = strDirectory;
                // SetValue replaces any folder stored earlier for this title.
                reg.SetValue(gameType, strDirectory);

                activeStart.Source = bitmapSourceStartActive;
                activeStart.IsEnabled = true;
            }
            else
            {
                activeStart.Source = bitmapSourceStartActive;
                activeStart.IsEnabled = true;
            }
        }

        /// <summary>
        /// Counts one more elapsed second and lets the next worker report repaint.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            bitrateSecond++;
            isTimer = true;
        }

        /// <summary>
        /// Refuses to run without a title or while the worker is busy. It downloads GameList.json,
        /// maps each array element to JsonGameList, resolves the title's folder from the registry,
        /// resets the counters, starts the timer, and scans the folder to build targetlist before
        /// starting the worker.
        /// </summary>
        void button_start()
        {
            if (gameType == "none")
            {
                if (System.Windows.MessageBox.Show("ゲームタイトルを選択してください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    activeStart.Source = bitmapSourceStartActive;
                    return;
                }
            }

            if (worker.IsBusy)
                return;

            //ダウンロード完了時実行されるメソッドを登録
            WebClient downloader = new WebClient();
            downloader.DownloadFileCompleted += new AsyncCompletedEventHandler(FileDownLoadCompleted);

            //リモートファイルをローカルに保存
            string data = "";
            try
            {
                // Downloads the list into the working directory and reads it; the file is deleted
                // after parsing.
                downloader.DownloadFile("http://static.gamedownloads.example/download/GameList.json", "GameList.json");
                data = System.IO.File.ReadAllText("GameList.json");
            }
            catch
            {
                // On failure the only button is OK, so Start returns with the buttons unchanged.
                if (System.Windows.MessageBox.Show("お使いのPC機器の環境をご確認の上、再度プログラムの起動をお試しください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    return;
                }
            }

            activePause.IsEnabled = true;
            activeStart.IsEnabled = false;
            activeStart.Source = bitmapSourceStartNonActive;
            activePause.Source = bitmapSourcePauseActive;

            // The list is a JSON array of objects with FileName, Path, GameType and ID fields.
            JArray list = JArray.Parse(data);

            // FileName is cut to its last path segment so it matches names in the flat download
            // folder, e.g. "a/b/c.bin" becomes "c.bin"; Size is read from the ID field and
            // compared against on-disk lengths.
            filelist = list
                    .Select(x => new JsonGameList()
                    {
                        FileName = System.IO.Path.GetFileName((string)x["FileName"]),
                        Path = (string)x["Path"],
                        GameType = (string)x["GameType"],
                        Size = (long)x["ID"]
                    }).ToList();

            File.Delete("GameList.json");

            isPause = false;

            // Reads the title's saved folder; without one, the default is Download\<gameType>
            // relative to the process's current directory.
            strDirectory = Convert.ToString(reg.GetValue(gameType, "Download\\" + gameType));

            // Creates the folder if missing so the scan and the worker's FileStream have somewhere
            // to look and write.
            DirectoryInfo directoryInfo = new DirectoryInfo(strDirectory);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }

            // Resets all counters before the scan, since the scan adds on-disk bytes and list
            // sizes to them.
            totalProgress.Value = 0;
            targetlist.Clear();
            totalSize = 0;
            finishedSize = 0;
            bitrateSize = 0;
            bitrateSecond = 1;
            // The timer starts here so elapsed seconds count from this run.
            timer.Start();
            GameList.IsEnabled = false;


            // For each entry of the selected title (GameType compared case-insensitively) adds its
            // size to totalSize and looks for a file of the same name: one at least as long as
            // Size counts as complete and is skipped; a shorter one adds its bytes to finishedSize
            // and turns on append mode. Entries of this title not on disk, or only partly there,
            // go to targetlist.
            foreach (JsonGameList file in filelist)
            {
                Boolean chk = false;

                Boolean gameChk = false;

                if (string.Compare(file.GameType, gameType, true) == 0)
                {
                    gameChk = true;
                }

                // Both operands of & are always evaluated; the folder exists at this point since
                // it was created above.
                if (System.IO.Directory.Exists(strDirectory) & gameChk)
                {
                    totalSize += file.Size;

                    DirectoryInfo directory = new DirectoryInfo(strDirectory);
                    foreach (FileInfo fileinfo in directory.GetFiles())
                    {

                        if (file.FileName == fileinfo.Name)
                        {
                            if (fileinfo.Length >= file.Size)
                            {
                                finishedSize += fileinfo.Length;
                                chk = true;
                            }
                            else
                            {
                                isAppend = true;
                                filePointer = fileinfo.Length;
                                finishedSize += filePointer;

                            }
                        }
                    }
                }
                else
                {
                    // Reached for entries of other titles; this exact, case-sensitive compare
                    // decides whether the entry is skipped.
                    if (file.GameType != gameType)
                        chk = true;
                }

                if (chk != true)
                {
                    targetlist.Add(file);
                }
            }

            // Whole megabytes by integer division, e.g. 209,715,200 / 1024 / 1024 = 200.
            FileSize.Content = "トータルファイルサイズ : " + (totalSize / 1024 / 1024) + " MByte";
            // Nothing left to fetch, so the finished state and install prompt are shown at once
            // without starting the worker.
            if (targetlist.Count == 0)
            {
                GameList.IsEnabled = true;

                DownSize.Content = "ダウンロードサイズ : " + (totalSize / 1024 / 1024) + " MByte ";
                totalProgress.Value = 100;
                progressText.Text = "100%";
                activePause.Source = bitmapSourcePauseNonActive;
                activeStart.Source = bitmapSourceStartActive;
                activeTray.Source = bitmapSourceInstActive;
                activePause.IsEnabled = false;
                activeStart.IsEnabled = true;
                activeTray.IsEnabled = true;

                if (System.Windows.MessageBox.Show("インストールを開始します。よろしいですか？", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();

                    p.StartInfo.FileName = "setup.exe";
                    p.StartInfo.WorkingDirectory = strDirectory;
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    try
                    {
                        p.Start();
                    }
                    catch
                    {
                        System.Windows.MessageBox.Show("インストールを開始できませんでした。", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            else
            {
                // Removing each handler before adding it keeps exactly one subscription across
                // repeated starts; removing one that was never added has no effect.
                worker.WorkerReportsProgress = true;
                worker.DoWork -= new DoWorkEventHandler(download_DoWork);
                worker.DoWork += new DoWorkEventHandler(download_DoWork);
                worker.ProgressChanged -= new ProgressChangedEventHandler(download_ProgressChanged);
                worker.ProgressChanged += new ProgressChangedEventHandler(download_ProgressChanged);
                worker.RunWorkerAsync();
                // The folder button stays disabled while the worker runs, so strDirectory cannot
                // change under it.
                activeDir.IsEnabled = false;
                activeDir.Source = bitmapSourceDirNonActive;
            }
        }

        /// <summary>
        /// Sets isPause for the worker to see at its next check and returns the buttons to the idle
        /// state. Partial files stay on disk; the next Start scan finds them and resumes by range
        /// request.
        /// </summary>
        void button_pause()
        {
            worker.Dispose();
            GameList.IsEnabled = true;
            isPause = true;
            activePause.IsEnabled = false;
            activeStart.IsEnabled = true;
            activeDir.IsEnabled = true;
            activeDir.Source = bitmapSourceDirActive;
            activeStart.Source = bitmapSourceStartActive;
            activePause.Source = bitmapSourcePauseNonActive;
        }

        /// <summary>
        /// Lets the user move the window by dragging the label; DragMove needs the left button
        /// down, which this event guarantees.
        /// </summary>
        private void label_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            this.DragMove();

        }

        private void btnClosePopup_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Maps one of five fixed display texts to its internal gameType key and loads that title's
        /// folder from the registry, defaulting to Download\&lt;gameType&gt; under currentDir. Any
        /// other text resets gameType to "none" and leaves the buttons unchanged.
        /// </summary>
        private void GameList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // SelectedItem is cast to ComboBoxItem, so the list's items are expected to be
            // ComboBoxItems with text content.
            if (((ComboBoxItem)GameList.SelectedItem).Content.ToString() == "リネージュ")
            {
                gameType = "Lineage";
                strDirectory = Convert.ToString(reg.GetValue(gameType, currentDir + "\\Download\\" + gameType));
                dirPath.Content = strDirectory;

            }
            else if (((ComboBoxItem)GameList.SelectedItem).Content.ToString() == "リネージュ2")
            {
                gameType = "Lineage II";
                strDirectory = Convert.ToString(reg.GetValue(gameType, currentDir + "\\Download\\" + gameType));
                dirPath.Content = strDirectory;

            }
            else if (((ComboBoxItem)GameList.SelectedItem).Content.ToString() == "タワー オブ アイオン")
            {
                gameType = "Aion";
                strDirectory = Convert.ToString(reg.GetValue(gameType, currentDir + "\\Download\\" + gameType));
                dirPath.Content = strDirectory;

            }
            else if (((ComboBoxItem)GameList.SelectedItem).Content.ToString() == "ブレイドアンドソウル")
            {
                gameType = "BNS";
                strDirectory = Convert.ToString(reg.GetValue(gameType, currentDir + "\\Download\\" + gameType));
                dirPath.Content = strDirectory;

            }
            else if (((ComboBoxItem)GameList.SelectedItem).Content.ToString() == "リネージュオリジン")
            {
                gameType = "L1Origin";
                strDirectory = Convert.ToString(reg.GetValue(gameType, currentDir + "\\Download\\" + gameType));
                dirPath.Content = strDirectory;

            }
            else
            {
                gameType = "none";
                return;
            }

            // Each change of title disables install until a download or scan shows the new title
            // complete.
            activeTray.IsEnabled = false;
            activeTray.Source = bitmapSourceInstNonActive;
            activeDir.Source = bitmapSourceDirActive;
            activeDir.IsEnabled = true;
        }

        /// <summary>
        /// Re-fetches the list and repeats the Start scan without downloading, to confirm every
        /// file of the title is on disk at full size. If any is missing or short it refuses to
        /// install and re-enables Start; otherwise it offers to run setup.exe.
        /// </summary>
        void tray_on()
        {
            //ダウンロード完了時実行されるメソッドを登録
            WebClient downloader = new WebClient();
            downloader.DownloadFileCompleted += new AsyncCompletedEventHandler(FileDownLoadCompleted);

            //リモートファイルをローカルに保存
            string data = "";
            try
            {
                downloader.DownloadFile("http://static.gamedownloads.example/download/GameList.json", "GameList.json");
                data = System.IO.File.ReadAllText("GameList.json");
            }
            catch
            {
                // Unlike button_start, a list fetch failure here shuts the whole app down.
                if (System.Windows.MessageBox.Show("お使いのPC機器の環境をご確認の上、再度プログラムの起動をお試しください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    Application.Current.Shutdown();
                    return;
                }
            }

            JArray list = JArray.Parse(data);

            filelist = list
                    .Select(x => new JsonGameList()
                    {
                        FileName = System.IO.Path.GetFileName((string)x["FileName"]),
                        Path = (string)x["Path"],
                        GameType = (string)x["GameType"],
                        Size = (long)x["ID"]
                    }).ToList();

            File.Delete("GameList.json");

            // Only targetlist is cleared; totalSize and finishedSize are added to on top of their
            // current values.
            targetlist.Clear();

            foreach (JsonGameList file in filelist)
            {
                Boolean chk = false;

                Boolean gameChk = false;

                if (string.Compare(file.GameType, gameType, true) == 0)
                {
                    gameChk = true;
                }

                if (System.IO.Directory.Exists(strDirectory) & gameChk)
                {
                    totalSize += file.Size;

                    DirectoryInfo directory = new DirectoryInfo(strDirectory);
                    foreach (FileInfo fileinfo in directory.GetFiles())
                    {

                        if (file.FileName == fileinfo.Name)
                        {
                            if (fileinfo.Length >= file.Size)
                            {
                                finishedSize += fileinfo.Length;
                                chk = true;
                            }
                            else
                            {
                                isAppend = true;
                                filePointer = fileinfo.Length;
                                finishedSize += filePointer;

                            }
                        }
                    }
                }
                else
                {
                    if (file.GameType != gameType)
                        chk = true;
                }
                if (chk != true)
                {
                    targetlist.Add(file);
                }
            }

            // Any entry left means some file is missing or shorter than its listed size.
            if (targetlist.Count > 0)
            {
                System.Windows.MessageBox.Show("ダウンロードしたゲームプログラムが見つからないため、インストールを開始することができません。再度ダウンロードからお試しください。", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                activeStart.IsEnabled = true;
                activeStart.Source = bitmapSourceStartActive;
            }
            else
            {
                activePause.Source = bitmapSourcePauseNonActive;
                activeStart.Source = bitmapSourceStartActive;
                activeTray.Source = bitmapSourceInstActive;
                activePause.IsEnabled = false;
                activeStart.IsEnabled = true;
                activeTray.IsEnabled = true;

                if (System.Windows.MessageBox.Show("インストールを開始します。よろしいですか？", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();

                    p.StartInfo.FileName = "setup.exe";
                    p.StartInfo.WorkingDirectory = strDirectory;
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    try
                    {
                        p.Start();
                    }
                    catch
                    {
                        System.Windows.MessageBox.Show("インストールを開始できませんでした。", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
        }

        /// <summary>
        /// The image shows pressed on MouseDown; the start action runs on MouseUp.
        /// </summary>
        private void activeStart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            activeStart.Source = bitmapSourceStartOnClick;
        }

        private void activeStart_MouseUp(object sender, MouseButtonEventArgs e)
        {
            activeStart.Source = bitmapSourceStartActive;
            button_start();
        }

        private void activePause_MouseDown(object sender, MouseButtonEventArgs e)
        {
            activePause.Source = bitmapSourcePauseOnClick;
        }

        /// <summary>
        /// Images are set after button_pause so they override the ones it assigned.
        /// </summary>
        private void activePause_MouseUp(object sender, MouseButtonEventArgs e)
        {
            button_pause();
            activePause.Source = bitmapSourcePauseNonActive;
            activeStart.Source = bitmapSourceStartActive;
        }

        private void activeDir_MouseDown(object sender, MouseButtonEventArgs e)
        {
            activeDir.Source = bitmapSourceDirOnClick;
        }

        /// <summary>
        /// Restores the idle image before the folder dialog opens.
        /// </summary>
        private void activeDir_MouseUp(object sender, MouseButtonEventArgs e)
        {
            activeDir.Source = bitmapSourceDirActive;
            dirButtonClick();
        }

        private void activeTray_MouseDown(object sender, MouseButtonEventArgs e)
        {
            activeTray.Source = bitmapSourceInstOnClick;
        }

        /// <summary>
        /// Restores the idle image, then runs the completeness check and install prompt.
        /// </summary>
        private void activeTray_MouseUp(object sender, MouseButtonEventArgs e)
        {
            activeTray.Source = bitmapSourceInstActive;
            tray_on();
        }

        private void activeCancel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            activeCancel.Source = bitmapSourceCloseOnClick;
        }

        /// <summary>
        /// Closing asks for confirmation; only Yes shuts the app down.
        /// </summary>
        private void activeCancel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            activeCancel.Source = bitmapSourceCloseActive;
            if (System.Windows.MessageBox.Show("ゲームプログラムのダウンロードセンターを終了しますか？", "Information", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                Application.Current.Shutdown();
            }
        }

        private void DirOnMouse(object sender, System.Windows.Input.MouseEventArgs e)
        {
            activeDir.Source = bitmapSourceDirOnMouse;
        }

        /// <summary>
        /// Only an enabled button gets its idle image back; a disabled one keeps the image assigned
        /// where it was disabled.
        /// </summary>
        private void DirOutMouse(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (activeDir.IsEnabled)
                activeDir.Source = bitmapSourceDirActive;
        }

        private void startMouseOn(object sender, System.Windows.Input.MouseEventArgs e)
        {
            activeStart.Source = bitmapSourceStartOnMouse;
        }

        private void startMouseOut(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (activeStart.IsEnabled)
                activeStart.Source = bitmapSourceStartActive;
        }

        private void PauseMouseOn(object sender, System.Windows.Input.MouseEventArgs e)
        {
            activePause.Source = bitmapSourcePauseOnMouse;
        }

        private void PauseMouseOUt(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (activePause.IsEnabled)
                activePause.Source = bitmapSourcePauseActive;
        }

        private void InstMouseOn(object sender, System.Windows.Input.MouseEventArgs e)
        {
            activeTray.Source = bitmapSourceInstOnMouse;
        }

        private void InstMouseOUt(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (activeTray.IsEnabled)
                activeTray.Source = bitmapSourceInstActive;
        }

        private void CloseMouseOn(object sender, System.Windows.Input.MouseEventArgs e)
        {
            activeCancel.Source = bitmapSourceCloseOnMouse;
        }

        private void CloseMouseOut(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (activeCancel.IsEnabled)
                activeCancel.Source = bitmapSourceCloseActive;
        }

    }
}
