/*
 * Runs a hosted sync client from the UI thread while background tasks talk to the server. The
 * constructor starts a task that initializes Operations, fills in the site label, hooks the close
 * handler and starts a loop that fetches unhandled server notifications, marks them handled and
 * queues them. timer1_Tick, every 200 ms, moves the Operations sync state machine forward, drains
 * the queue only while no sync is being built or processed, and refreshes the message box and sync
 * button. A "-sync" first argument queues a SyncNow notification and closes the program once it is
 * idle after a deadline. Closing the window hides it unless ClosingWindow has been set.
 */
using Ionic.Zip;
using DataSyncHostedClient;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using DataSyncHostedData;
using System.Data;
using Newtonsoft.Json;

namespace HostedInterface
{
    /// <summary>
    /// our GUI display
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sync state machine shared by the timer, the button handlers and the polling task, which
        /// logs through it.
        /// </summary>
        private Operations operations;

        /// <summary>
        /// Read in Form1_Load to choose whether the form starts visible or hidden, so it must be
        /// set before the form loads.
        /// </summary>
        public bool ShowWindow { get; set; }
        /// <summary>
        /// QueryCloseForm lets a close through only while this is true; it is set by
        /// QueryExitProgram and by the sync-and-exit path.
        /// </summary>
        public bool ClosingWindow { get; set; }

        /// <summary>
        /// Last untimestamped message shown; UpdateCurrentMessage compares against it so unchanged
        /// text is not rewritten, which would restamp the time on every 200 ms tick.
        /// </summary>
        private string currentMessage = "";

        /// <summary>
        /// Filled by the polling task and SynthesizeSyncNowNotification from any thread, and
        /// emptied only by timer1_Tick on the UI thread.
        /// </summary>
        private System.Collections.Concurrent.BlockingCollection<Notification> notificationsToProcess =
                                                new System.Collections.Concurrent.BlockingCollection<Notification>();

        /// <summary>
        /// Set only when the first argument is "-sync" and never cleared, so the program ends after
        /// that sync.
        /// </summary>
        private bool syncAndExit = false;
        /// <summary>
        /// Deadline for sync-and-exit. MinValue counts as already passed in the exit check, and
        /// while WaitingForServer it is replaced by a fresh 30-second deadline.
        /// </summary>
        private DateTime endWaitTime = DateTime.MinValue;

        /// <summary>
        /// Reads an INI value into the caller's buffer; UploadZippedLogFiles uses it to find the
        /// application directory.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                                        string key, string def, StringBuilder retVal,
                                        int size, string filePath);

        /// <summary>
        /// Windows system-command message; together with a WParam of MenuExit it marks the Exit
        /// item added to the window menu.
        /// </summary>
        const uint WM_SYSCOMMAND = 0x112;
        /// <summary>
        /// Command id given to AppendMenu in UpdateSystemMenu and matched again in WndProc.
        /// </summary>
        const uint MenuExit = 32;
        /// <summary>
        /// With bRevert false this returns the window menu handle so items can be appended to it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        /// <summary>
        /// A flags value of 0 appends a plain text item.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool AppendMenu(IntPtr hMenu, uint uFlags,
                                uint uIDNewItem, string lpNewItem);


        public Form1()
        {
            InitializeComponent();

            // Using Handle here creates the window handle before the form is shown, so the menu
            // item exists from the start.
            UpdateSystemMenu();
            notifyIcon.ContextMenuStrip = trayIconMenuStrip;
            // Mono's NotifyIcon(IContainer) leaves the container empty, so the tray icon would
            // outlive the form and be removed by its finalizer after the display has closed.
            components.Add(notifyIcon);

            operations = new Operations();

            // Run asynchronous tasks:
            //   Run Operations.Initialize
            //   poll for notifications every .1 sec and queue them for timer1_Tick
            Task.Run(async () =>
            {
                // Any exception during startup lands in the catch, which disables the sync button
                // and shows the error instead.
                try
                {
                    operations.Initialize();
                    // Runs on the pool thread; UpdateSyncButton marshals its own control update.
                    UpdateSyncButton();
                    // Everything below touches controls, so it is pushed to the UI thread.
                    RunAction(() =>
                    {
                        var siteCode = ClientOps.GetSiteCode();
                        labelSite.Text = Global.GenerateSiteLabelText(siteCode);

                        // do this after we have the siteCode
                        SetMessageText(operations.StatusMessage);

                        // The close-to-hide handler is hooked only on this successful startup
                        // path.
                        FormClosing += QueryCloseForm;

                        // Get the command line arguments
                        string[] arguments = Environment.GetCommandLineArgs();

                        // The polling loop runs on the thread pool for the life of the process.
                        Task.Run(() => pullOutStoredNotifications(siteCode));

                        // arguments[0] is the program path, so arguments[1] is the first real
                        // argument.
                        if (arguments.Length >= 2 && arguments[1] == "-sync")
                        {
                            syncAndExit = true;
                            endWaitTime = DateTime.Now.AddSeconds(30.0);
                            // When syncAndExit is set, it cannot be changed and the program exits when done.
                            // To prevent modal windows from getting in the way of the program syncing and exiting,
                            //   we disable buttons to activate them.
                            btnConfigure.Enabled = false;
                            btnViewLog.Enabled = false;
                            // Queued here and handled on a later tick once the client is idle.
                            SynthesizeSyncNowNotification();
                        }
                        btnStartDSHsync.Enabled = operations.CanStartDSHSync;
                    });
                }
                catch (Exception exCaught)
                {
                    RunAction(() =>
                    {
                        // Keeps the sync button disabled after a failed startup.
                        operations.CanStartDSHSync = false;
                        StringBuilder msg = new StringBuilder();
                        msg.AppendLine("Unrecoverable error during DataSync Client startup. Full error message:");
                        msg.AppendLine(exCaught.Message);
                        SetMessageText(msg.ToString());
                        btnStartDSHsync.Enabled = operations.CanStartDSHSync;
                    });
                }
            });
        }

        /// <summary>
        /// Polls every 100 ms for notifications the server still lists as unhandled. They are
        /// marked handled on the server before being queued, so the next poll does not return them
        /// again. An exception from either call is logged and nothing from that round is queued;
        /// the loop then continues.
        /// </summary>
        private async Task pullOutStoredNotifications(string siteCode)
        {
            while (true)
            {
                try
                {
                    ApiClient apiClient = Global.GetApiClient();
                    List<Notification> notifications = await apiClient.ClientsGetNotifications(Global.ServerAccessToken, siteCode, "unhandled", default(CancellationToken));
                    if (notifications.Count > 0)
                    {
                        await apiClient.NotificationsMarkIdsAsHandled(notifications.Select(x => x.Id).ToList(), default(CancellationToken));
                        foreach (Notification notification in notifications)
                        {
                            operations.WriteLogForLevel(3, "Received " + notification.Type + " notification");
                            notificationsToProcess.Add(notification);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ClientOps.WriteLog(ex.Message);
                }
                // The delay also follows errors, so a failing server is retried about every 100 ms
                // plus the request time.
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Handles the StartSync and BringToFront message ids defined by Program and the Exit item
        /// of the window menu; only unmatched messages reach the base handler.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            if (message.Msg == Program.StartSync)
            {
                SynthesizeSyncNowNotification();
            }
            else if (message.Msg == Program.BringToFront)
            {
                RunAction(() =>
                {
                    BringToFront();
                });

            }
            else if (message.Msg == WM_SYSCOMMAND && (int)message.WParam == MenuExit)
            {
                // Exit from the window menu asks for confirmation like the tray Exit item.
                QueryExitProgram();
            }
            else
            {
                base.WndProc(ref message);
            }
        }

        /// <summary>
        /// Invoke blocks the calling thread until the action has finished on the UI thread.
        /// </summary>
        private void RunAction(Action action)
        {
            // If you are a delegate
            if (this.InvokeRequired)
            {
                // Run action on UI thread
                this.Invoke(action);
            }
            else
            {
                // Invoke the action
                action();
            }
        }

        /// <summary>
        /// Reads Appdir from the "Interact" section of the INI file, copies the *.log files from
        /// its Logs folder into a new GUID-named temp folder, zips it to a GUID-named file, reads
        /// the zip into memory, deletes both temp items and uploads the bytes for this site.
        /// Exceptions, for example a missing Logs folder, propagate to the caller.
        /// </summary>
        public static async Task UploadZippedLogFiles()
        {
            StringBuilder sb = new StringBuilder(1000);
            // The buffer holds 1000 characters, and an empty default makes Logs a path relative to
            // the current directory.
            GetPrivateProfileString("Interact", "Appdir", "", sb, 1000, Global.GetIniFilePath());
            string appDir = sb.ToString();

            string logFilePath = Path.Combine(appDir, "Logs");
            Guid guid = Guid.NewGuid();
            // A new GUID per call keeps separate uploads from sharing a folder or zip name.
            string unzippedFilesDir = Path.Combine(Path.GetTempPath(), "LogFilesToZip", guid.ToString());

            if (Directory.Exists(unzippedFilesDir))
            {
                new DirectoryInfo(unzippedFilesDir).Delete(true);
            }

            Directory.CreateDirectory(unzippedFilesDir);

            // copy just log files into temp directory
            foreach (string path in Directory.GetFiles(logFilePath, "*.log"))
            {
                string fileName = Path.GetFileName(path);
                System.IO.File.Copy(path, Path.Combine(unzippedFilesDir, fileName));
            }

            // zip up temp directory
            string zippedFilePath = Path.Combine(Path.GetTempPath(), "logs" + guid.ToString() + ".zip");
            using (ZipFile zip = new ZipFile())
            {
                zip.AddDirectory(unzippedFilesDir);
                zip.Save(zippedFilePath);
            }
            // The zip is held in memory so the temp files can be deleted before the upload is
            // awaited.
            byte[] logBytes = File.ReadAllBytes(zippedFilePath);
            Directory.Delete(unzippedFilesDir, true);
            File.Delete(zippedFilePath);
            using (var ms = new MemoryStream(logBytes))
            {
                await Global.GetApiClient().ClientsAddLog(Global.ServerAccessToken, ClientOps.GetSiteCode(), ms);
            }
        }

        /// <summary>
        /// None or Done shows "Start DSH sync" and any other status "Stop sync"; the text is
        /// compared first so an unchanged label costs no Invoke.
        /// </summary>
        private void UpdateSyncButton()
        {
            string buttonText;
            HostedSyncStatus syncStatus = operations.SyncStatus;
            if (syncStatus == HostedSyncStatus.None || syncStatus == HostedSyncStatus.Done)
            {
                buttonText = "Start DSH sync";
            }
            else
            {
                buttonText = "Stop sync";
            }
            if (btnStartDSHsync.Text != buttonText)
            {
                if (btnStartDSHsync.InvokeRequired)
                {
                    btnStartDSHsync.Invoke(new Action(() =>
                    {
                        btnStartDSHsync.Text = buttonText;
                    }));
                }
                else
                {
                    btnStartDSHsync.Text = buttonText;
                }
            }
        }

        /// <summary>
        /// When idle this starts a sync; otherwise it offers to abort the running one.
        /// </summary>
        private void btnStartDSHsync_Click(object sender, EventArgs e)
        {
            HostedSyncStatus syncStatus = operations.SyncStatus;
            if ((syncStatus == HostedSyncStatus.None || syncStatus == HostedSyncStatus.Done))
            {
                operations.StartDSHsync();
                UpdateSyncButton();
                return;
            }

            DialogResult res = MessageBox.Show(this, "A sync operation is currently in progress.  Do you want to abort it?",
                                                    "Sync currently running", MessageBoxButtons.YesNo);
            if (res == DialogResult.Yes)
            {
                // The status is read again because timer ticks keep running while the message box
                // is open, so the sync may have finished in the meantime.
                syncStatus = operations.SyncStatus;
                if (syncStatus != HostedSyncStatus.None && syncStatus != HostedSyncStatus.Done)
                {
                    operations.AbortSync();
                    UpdateStatusMessage();
                }
            }
        }

        /// <summary>
        /// Does nothing until Operations is initialized. Being async void, each await returns
        /// control to the message loop, so later ticks can run before an awaited step completes.
        /// </summary>
        async private void timer1_Tick(object sender, EventArgs e)
        {
            if (!operations.Initialized)
            {
                return;
            }

            switch (operations.SyncStatus)
            {
                case HostedSyncStatus.BuildingOutput:   // Sync Out is running:
                    {
                        // While the client reports its sync running, progress is shown; once it
                        // stops, the sync-out result is processed.
                        if (ClientOps.IsSyncRunning())
                        {
                            if (operations.AbortFlag)
                            {
                                UpdateCurrentMessage(operations.StatusMessage);
                            }
                            else
                            {
                                ShowClientOpsStatusMessage();
                            }
                        }
                        else
                        {
                            await operations.ProcessSyncOutResult();
                        }
                    }
                    break;
                case HostedSyncStatus.WaitingForServer:
                    {
                        // Arms the exit deadline when the wait starts, including after it was
                        // cleared for an additional sync.
                        if (syncAndExit && endWaitTime == DateTime.MinValue)
                        {
                            endWaitTime = DateTime.Now.AddSeconds(30.0);
                        }
                    }
                    break;
                case HostedSyncStatus.ServerDataDownloaded:
                    {
                        operations.ProcessServerResponse();
                    }
                    break;
                case HostedSyncStatus.RunningSyncIn:
                    {
                        operations.CheckSyncInResult();
                    }
                    break;
            }

            // Clearing the deadline makes sync-and-exit wait for the additional sync to reach
            // WaitingForServer again.
            if (operations.SyncStatus == HostedSyncStatus.Done && ClientOps.IsAdditionalSyncNeeded())
            {
                endWaitTime = DateTime.MinValue;
                operations.StartDSHsync();
            }

            // WantStartSync is set through SetWantStartSync when a SyncNow notification is
            // processed.
            if (operations.WantStartSync)
            {
                if (operations.SyncStatus == HostedSyncStatus.None || operations.SyncStatus == HostedSyncStatus.Done ||
                    operations.SyncStatus == HostedSyncStatus.WaitingForServer)
                {
                    operations.StartDSHsync();
                }
            }

            // Notifications wait in the queue while a sync is being built or its server data is
            // processed.
            if ((operations.SyncStatus == HostedSyncStatus.None || operations.SyncStatus == HostedSyncStatus.Done ||
                operations.SyncStatus == HostedSyncStatus.WaitingForServer))
            {
                bool sendLogs = false;

                Notification notification;
                // Each take waits up to 10 ms, so the loop ends once the queue is empty.
                // SyncAvailable is taken and dropped while AbortFlag is set; otherwise it fetches
                // the server response and ends the loop, leaving the rest for later ticks.
                while (notificationsToProcess.TryTake(out notification, 10))
                {
                    operations.WriteLogForLevel(3, "Processing " + notification.Type + " notification");
                    if (notification.Type == "SyncAvailable")
                    {
                        if (operations.AbortFlag == false)
                        {
                            await operations.GetServerResponse();
                            break;
                        }
                    }
                    else if (notification.Type == "SyncNow")
                    {
                        operations.SetWantStartSync();
                    }
                    else if (notification.Type == "SendLogs")
                    {
                        // Several SendLogs notifications in one drain lead to a single upload.
                        sendLogs = true;
                    }
                }

                if (sendLogs)
                {
                    await UploadZippedLogFiles();
                }
            }

            if (syncAndExit)
            {
                // Idle, done or still waiting, the program exits once the deadline has passed, so the
                // synthesized SyncNow gets its sync first. For example, with endWaitTime at
                // 10:00:30, a client still waiting at 10:00:31 exits.
                if ((operations.SyncStatus == HostedSyncStatus.None ||
                    operations.SyncStatus == HostedSyncStatus.Done ||
                    operations.SyncStatus == HostedSyncStatus.WaitingForServer) && DateTime.Now > endWaitTime)
                {
                    // Set before Close so QueryCloseForm does not cancel the close and hide the
                    // form.
                    ClosingWindow = true;
                    Close();
                    Program.ExitApplication();
                }
            }

            UpdateStatusMessage();
            UpdateSyncButton();
        }

        /// <summary>
        /// Safe to call from any thread because the collection handles concurrent adds; used by
        /// WndProc and by the "-sync" startup path.
        /// </summary>
        public void SynthesizeSyncNowNotification()
        {
            Notification notification = new Notification { Type = "SyncNow" };
            notificationsToProcess.Add(notification);
        }

        private void UpdateStatusMessage()
        {
            // While the client sync runs without an abort, its own status is shown; otherwise the
            // Operations message is.
            if (ClientOps.IsSyncRunning() && !operations.AbortFlag)
            {
                ShowClientOpsStatusMessage();
            }
            else
            {
                UpdateCurrentMessage(operations.StatusMessage);
            }
        }

        private void ShowClientOpsStatusMessage()
        {
            // A non-empty error message takes precedence over the status message.
            string msg = ClientOps.GetErrorMessage();
            if (string.IsNullOrEmpty(msg))
            {
                msg = ClientOps.GetStatusMessage();
            }
            UpdateCurrentMessage(msg);
        }

        /// <summary>
        /// Except when no sync has run, the text gets the current time on its first line, so "Done"
        /// is shown as "[time]" then "Done" on the next line.
        /// </summary>
        private void UpdateCurrentMessage(string msg)
        {
            if (currentMessage != msg)
            {
                currentMessage = msg;
                if (operations.SyncStatus == HostedSyncStatus.None)
                {
                    SetMessageText(msg);
                }
                else
                {
                    SetMessageText($"[{DateTime.Now}]\r\n{msg}");
                }
            }
        }

        private void SetMessageText(string msg)
        {
            if (txtMessage.InvokeRequired)
            {
                txtMessage.Invoke(new Action(() =>
                {
                    txtMessage.Text = msg;
                }));
            }
            else
            {
                txtMessage.Text = msg;
            }
        }

        /// <summary>
        /// Loads three settings from the database, shows them in a modal dialog and, on OK, saves
        /// them and passes them to Operations. Any exception, including from the dialog steps, is
        /// shown in a message box; the status message is refreshed either way.
        /// </summary>
        async private void btnConfigure_Click(object sender, EventArgs e)
        {
            ConfigurationForm configForm = new ConfigurationForm();
            configForm.Form1 = this;

            try
            {
                using (System.Data.IDbConnection connection = DatabaseStuff.GetDbConnection())
                {
                    connection.Open();
                    configForm.LogDetail = DatabaseStuff.GetSyncConfigValue(connection, "LogDetail");
                    configForm.SyncInterval = DatabaseStuff.GetSyncConfigValue(connection, "SyncInterval");
                    configForm.SyncAfterTrans = DatabaseStuff.GetSyncConfigValue(connection, "SyncAfterTrans") != 0;
                    var result = configForm.ShowDialog(this);
                    if (result == DialogResult.OK)
                    {
                        DatabaseStuff.SaveSyncConfigValue(connection, "LogDetail", configForm.LogDetail);
                        DatabaseStuff.SaveSyncConfigValue(connection, "SyncInterval", configForm.SyncInterval);
                        DatabaseStuff.SaveSyncConfigValue(connection, "SyncAfterTrans", configForm.SyncAfterTrans ? 1 : 0);
                        operations.LogDetail = configForm.LogDetail;
                        operations.SyncInterval = configForm.SyncInterval;
                        btnStartDSHsync.Enabled = operations.CanStartDSHSync;
                    }

                    // Runs after both OK and Cancel.
                    await Global.OverwriteHostedSyncConfigItemsWeCareAboutWithLocalAsync();
                    connection.Close();
                }
            }
            catch (Exception exCaught)
            {
                MessageBox.Show(this, exCaught.Message, "Cannot set configuration");
            }
            UpdateStatusMessage();
        }

        private void btnViewLog_Click(object sender, EventArgs e)
        {
            // Opens the log file with the program associated with its file type.
            Process.Start(ClientOps.GetLogFilePath());
        }

        private void btnHideWindow_Click(object sender, EventArgs e)
        {
            // The tray icon or a BringToFront message shows it again.
            Visible = false;
        }

        private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                BringToFront();
            }
        }

        /// <summary>
        /// Hides Control.BringToFront, so only calls made through a Form1 reference get this
        /// version: it shows the form, restores it from minimized and activates it.
        /// </summary>
        public new void BringToFront()
        {
            Visible = true;
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Activate();
        }

        /// <summary>
        /// Turns an ordinary close into hiding while ClosingWindow is false.
        /// </summary>
        private void QueryCloseForm(object sender, FormClosingEventArgs e)
        {
            if (!ClosingWindow)
            {
                e.Cancel = true;
                Visible = false;
            }
        }

        private void QueryExitProgram()
        {
            // Only a Yes answer sets ClosingWindow and closes the form.
            DialogResult res = MessageBox.Show(this, "If you exit DataSync, no scheduled synchronizations will occur.  Are you sure you want to exit?",
                                                    "Really quit?", MessageBoxButtons.YesNo);
            if (res == DialogResult.Yes)
            {
                ClosingWindow = true;
                Close();
            }
        }
        /// <summary>
        /// Appends Exit to the window menu under the MenuExit id that WndProc watches for.
        /// </summary>
        private void UpdateSystemMenu()
        {
            IntPtr hSysMenu = GetSystemMenu(this.Handle, false);
            AppendMenu(hSysMenu, 0, MenuExit, "Exit");
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            QueryExitProgram();
        }

        /// <summary>
        /// The form starts minimized, and ShowWindow decides whether it is restored and shown or
        /// kept hidden.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (ShowWindow)
            {
                WindowState = FormWindowState.Normal;
                Visible = true;
                return;
            }
            WindowState = FormWindowState.Minimized;
            Visible = false;
        }
    }
}
