/*
 * Runs mail archiving from a system-tray form: a background thread wakes at a configured interval
 * and, unless paused, asks the archive engine which mailboxes need archiving and archives them one
 * at a time. The form itself stays hidden and is shown only through the tray menu's Show item,
 * where it reports whether the worker thread is running, paused or stopped and lists mailbox rows
 * from the engine's database. Pause and Resume set the engine's IsPaused flag, which the worker
 * loops check after each mailbox. A marker file named ArchivingOn.txt in the application folder
 * changes both what the worker archives and whether Show opens the window.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using PrinoVex.Gadgets;


using log4net;
namespace ArchivingSystemTray
{
    public class ArchivingFrm : Form
    {
        #region Class Level Members 

        /// <summary>
        /// Per-mailbox settings written by getMailboxData from the current row and read right after
        /// by the archiving loops, so they always describe the row last read.
        /// </summary>
        DataTable mailboxTable;
        string mailboxPath, frequency, includeFolders, excludeFolders, status; private static ILog log = LogManager.GetLogger("");
        PrinoVex.Archiving.Engine.PSTArchiveEngine archiveEngine = null;
        Thread archivingThread = null;
        System.Configuration.Configuration config = null; string addinName;
        /// <summary>
        /// isPaused only drives the status label in the window; the worker obeys the engine's own
        /// IsPaused flag.
        /// </summary>
        Hashtable mailboxHashtable; bool isPaused = false; 
        /// <summary>
        /// One-shot flag: set by Resume and cleared by the next pass, which then archives only rows
        /// whose Status is 'Pause'.
        /// </summary>
        bool isResumed = false;
        /// <summary>
        /// Stays empty until the first mailbox starts archiving, and Pause does nothing while it is
        /// empty.
        /// </summary>
        string currentMailbox = "";
        #endregion

        #region Controls

        private System.ComponentModel.IContainer components = null;
        private Panel panel2;
        private Button btnok;
        private ContextMenuStrip notifyMenu;
        private ToolStripMenuItem showToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private NotifyIcon notifyIcon;
        private ToolStripMenuItem pauseToolStripMenuItem;
        private ToolStripMenuItem resumeToolStripMenuItem;
        private Panel panel1;
        private Label StatusLabel;
        private Label ArchivingStatus;
        private Panel panel3;
        private DataGridView MailBoxListDataGrid;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        #endregion

        #region ArchivingFrm Constructor

        /// <summary>
        /// Reads the add-in name from the exe's config before InitializeComponent, because the form
        /// and tray text are set from it right after. If the setting is missing, the exception is
        /// logged and StartArchiving is never reached, so no worker thread exists.
        /// </summary>
        public ArchivingFrm()
        {
        
            try
            {
                config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                addinName = config.AppSettings.Settings["OutlookAddinName"].Value;
                InitializeComponent();
                this.Text = addinName;
                notifyIcon.Text = addinName;


                log4net.Config.XmlConfigurator.Configure();
                StartArchiving();
            }
            catch (Exception e)
            {
                log.Error("ArchivingFrm    ->  archivingFrm    ->  " + e.Message);
            }
        } 
        #endregion
       
        #region    Archiving Events 
        
        /// <summary>
        /// When the trial check reports expiry, no thread is started and only the tray tooltip
        /// changes.
        /// </summary>
        private void StartArchiving()
        {
            bool isExpired = isTrialPeriodOver();
            if (!isExpired)
            {
                archivingThread = new Thread(archivingLoop);
                archivingThread.Start();
            }
            else
            {
                notifyIcon.Text = addinName + " Trail Period has Expired.";
            }
        }
        

        /// <summary>
        /// Worker thread body: one integrity query, a 15-second delay, then an endless poll.
        /// RetryInterval is in seconds, so 60 gives a 60000 ms sleep between passes. The try wraps
        /// the whole loop, so any exception escaping a pass ends the thread, and the window then
        /// reports Stopped.
        /// </summary>
        private void archivingLoop()
        {
            try
            {
                archiveEngine = new PrinoVex.Archiving.Engine.PSTArchiveEngine();
                int retryInterval = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["RetryInterval"]) * 1000;
                PragmaOrIndexQuery();// To Check the Journaling table and NKTable present are not corrupted
                System.Threading.Thread.Sleep(15000);
                while (true)
                {
                    // While paused, passes are skipped but the loop keeps sleeping and polling, so
                    // Resume takes effect on the next wake-up.
                    if (!archiveEngine.IsPaused)
                    {
                        pauseToolStripMenuItem.Enabled = false;
                        resumeToolStripMenuItem.Enabled = false;
                        getToBeArchiveMailBoxList();
                    }
                    System.Threading.Thread.Sleep(retryInterval);
                }
               
            }
            catch (Exception e) 
            { 
                log.Error("ArchivingFrm    ->  archivingLoop    ->  " + e.Message);    
            }
        } 
        #endregion
        
        #region    Private Methods 

        private void PragmaOrIndexQuery()
        {
            archiveEngine.PragmaOrIndexQuery();
        }
        
        /// <summary>
        /// Wired to Resize: minimizing hides the form, so it leaves the screen and stays reachable
        /// only from the tray.
        /// </summary>
        private void archivingFrm_SizeChanged(object sender, EventArgs e)
        {
            if (FormWindowState.Minimized == this.WindowState)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Closing is always cancelled and turned into a minimize, which the Resize handler turns
        /// into a hide.
        /// </summary>
        private void archivingFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
            e.Cancel = true;
        }

        private void btnok_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Hides the form as soon as it first appears, so the program starts in the tray only.
        /// </summary>
        private void archivingFrm_Shown(object sender, EventArgs e)
        {
            this.Hide();
            this.Visible=false;
        }

        /// <summary>
        /// Kills the first running process whose name starts with "ArchiveAgent" before closing the
        /// form.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            findAndKillProcess("ArchiveAgent");
            this.Close();
            Close();
        }

        /// <summary>
        /// While the marker file exists, an alert is shown instead of the window.
        /// </summary>
        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileInfo fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
            if (!fi.Exists)
            {
                // Shown first, so that the Normal state set next brings back a window hidden while minimized.
                this.Show();
                showArchivingWindow();
            }
            else
            {
                Util.ShowAlert("QUARENOR", addinName, addinName + " is Running", Choice.OK, IconType.None);
            }
        }

        /// <summary>
        /// Status comes from the worker thread and isPaused: a live thread shows Paused or Running,
        /// otherwise Stopped. The grid shows the Mailbox table columns named in the comma-separated
        /// DisplayFields setting.
        /// </summary>
        private void showArchivingWindow()
        {
            this.Visible = true;
            WindowState = FormWindowState.Normal;
            try
            {
                if (archivingThread != null && archivingThread.IsAlive)
                {
                    if (isPaused)
                    {
                        ArchivingStatus.Text = "Paused";
                        ArchivingStatus.ForeColor = Color.OrangeRed;
                    }
                    else
                    {
                        ArchivingStatus.Text = "Running";
                        ArchivingStatus.ForeColor = Color.Green;
                    }
                }
                else
                {
                    ArchivingStatus.Text = "Stopped";
                    ArchivingStatus.ForeColor = Color.Red;
                }
                string[] displayFields = ConfigurationManager.AppSettings["DisplayFields"].Split(',');
                // Uses a fresh engine when the worker has not created one yet, for example after
                // an expired trial.
                DataSet mailBoxList = (archiveEngine ?? new PrinoVex.Archiving.Engine.PSTArchiveEngine()).ReadFromDatabase("Mailbox", displayFields, null);
                DataTable mailBoxDataTable = mailBoxList.Tables[0];

                // binds the datagridview
               MailBoxListDataGrid.DataSource = mailBoxDataTable;
               // Needs LastArchivedOn among the display fields; without it this lookup fails and
               // the error is logged.
               MailBoxListDataGrid.Columns["LastArchivedOn"].DefaultCellStyle.Format = "dd MMM, yyyy HH:mm:ss";
                 // Marks the first N columns read-only, where N is the number of display fields.
                 for (int i = 0; i < displayFields.Length; i++)
                {
                    MailBoxListDataGrid.Columns[i].ReadOnly = true;
                }
            }
            catch (Exception e)
            {
                log.Error("ArchivingFrm    ->  archivingFrm_Loa    ->  " + e.Message); 
            }
        }

        /// <summary>
        /// Picks one selection per pass, in this order: the marker file means every mailbox (null
        /// condition); a fresh Resume means rows with Status 'Pause'; otherwise mailboxes from
        /// GetEmptyMailboxList; and if there are none, mailboxes that are due.
        /// </summary>
        private void getToBeArchiveMailBoxList()
        {
            mailboxHashtable = new Hashtable();
            FileInfo fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
            try
            {
                if (fi.Exists)
                {
                    toBeArchivedMailbox(null);
                    return;
                }

                if (!archiveEngine.IsPaused && isResumed)
                {
                    isResumed = false;
                    toBeArchivedMailbox("Status='Pause'");
                    return;
                }
                mailboxTable = archiveEngine.GetEmptyMailboxList();
                if (mailboxTable.Rows.Count > 0)
                {
                    foreach (DataRow row in mailboxTable.Rows)
                    {
                        PrinoVex.Archiving.Filter data = new PrinoVex.Archiving.Filter();
                        getMailboxData(row);
                        // Mailboxes in this list are archived from DateTime.MinValue, so every
                        // item up to the computed To date is included.
                        data.From = System.DateTime.MinValue.ToString();
                        data.To = archiveEngine.GetToDate(frequency);
                        getExcludeFolders(excludeFolders, data);
                        getIncludeFolders(includeFolders, data);
                        notifyIcon.Text = addinName + " Running";
                        currentMailbox = mailboxPath;
                        pauseToolStripMenuItem.Enabled=true;
                        showToolStripMenuItem.Enabled = false;
                        // The integrity query runs again before each mailbox, not only once at
                        // thread start.
                        PragmaOrIndexQuery();
                        archiveEngine.ArchiveStore(mailboxPath, data);
                        showToolStripMenuItem.Enabled = true;
                        notifyIcon.Text = addinName;
                        // Pause takes effect only between mailboxes; the current ArchiveStore call
                        // runs to its end first.
                        if (archiveEngine.IsPaused) //If Archiving is paused then return from this loop
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // A mailbox is due when LastArchivedOn shifted by its Frequency modifier is at
                    // or before the current local time. If Frequency holds '+7 days', a mailbox
                    // last archived ten days ago is due and one archived three days ago is not.
                    string condition = "datetime(mailbox.LastArchivedOn , mailbox.Frequency) < datetime('now','localtime') or datetime(mailbox.LastArchivedOn , mailbox.Frequency) = datetime('now','localtime')";
                    toBeArchivedMailbox(condition);
                }
            }
            catch (Exception e)
            {
                // Deleting the marker file means the next pass falls back to the normal selection
                // rules.
                fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
                if (fi.Exists)
                {
                    fi.Delete();
                }
                notifyIcon.Text = addinName;
                log.Error("ArchivingFrm    ->  getToBeArchiveMailBoxList    ->  " + e.Message);    
            }
        }

        /// <summary>
        /// Archives each row returned by the engine for the given filter, where null means no
        /// condition. Unlike the first-archive path, only To is set on the filter here; From is
        /// never assigned.
        /// </summary>
        private void toBeArchivedMailbox(object conditionObject)
        {
            string condition = (string)conditionObject;
            PrinoVex.Archiving.Filter data;
            try
            {
                mailboxTable = archiveEngine.ToBeArchiveMailBoxList(condition);

                if (mailboxTable.Rows.Count > 0)
                {
                    foreach (DataRow row in mailboxTable.Rows)
                    {
                        data = new PrinoVex.Archiving.Filter();
                        Application.DoEvents();
                        getMailboxData(row);
                        // ToUpper makes the check case-insensitive, so "pause" or "Pause" both
                        // lead to ResumeMailbox being called before archiving.
                        if ((status.ToUpper() == "PAUSE"))
                        {
                            //call resume and start archiving
                            archiveEngine.ResumeMailbox(mailboxPath);
                        }
                        data.To = archiveEngine.GetToDate(frequency);
                        getExcludeFolders(excludeFolders, data);
                        getIncludeFolders(includeFolders, data);
                        notifyIcon.Text = addinName + " Running";
                        currentMailbox = mailboxPath;
                        pauseToolStripMenuItem.Enabled=true;
                        showToolStripMenuItem.Enabled = false;
                        PragmaOrIndexQuery();
                        archiveEngine.ArchiveStore(mailboxPath, data);
                        showToolStripMenuItem.Enabled = true;
                        notifyIcon.Text = addinName ;
                        if (archiveEngine.IsPaused) //If Archiving is paused then return from this loop
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FileInfo fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
                if (fi.Exists)
                {
                    fi.Delete();
                }
                notifyIcon.Text = addinName;
                log.Error("ArchivingFrm    ->  toBeArchivedMailbox    ->  " + e.Message);    
            }
        }

        /// <summary>
        /// If a column is missing, the error is logged and the remaining fields keep the previous
        /// row's values.
        /// </summary>
        private void getMailboxData(DataRow row)
        {
            try
            {
                DataRow mailboxRow = (DataRow)row;
                mailboxPath = mailboxRow["MailboxPath"].ToString();
                frequency = mailboxRow["Frequency"].ToString();
                includeFolders = mailboxRow["IncludeFolders"].ToString();
                excludeFolders = mailboxRow["ExcludeFolders"].ToString();
                status = mailboxRow["Status"].ToString();
            }
            catch (Exception e)
            {
                log.Error("ArchivingFrm    ->  getMailboxData    ->  " + e.Message);   
            }
        }

        /// <summary>
        /// Splits on commas without trimming: "Inbox,Sent" adds two folders, and "a,,b" adds three,
        /// one of them empty. Null or empty input adds nothing.
        /// </summary>
        private void getIncludeFolders(string s, PrinoVex.Archiving.Filter data)
        {
            try
            {
                if (s == null || (s == ""))
                {
                    return;
                }
                string[] folders = s.Split(',');
                for (int index = 0; index < folders.Length; index++)
                {
                    data.AddIncludeFolder(folders[index]);
                }
            }
            catch (Exception e)
            {
                log.Error("ArchivingFrm    ->  getIncludeFolders    ->  " + e.Message);
            }  
        }

        private void getExcludeFolders(string s, PrinoVex.Archiving.Filter data)
        {
            try
            {
                if (s == null || (s == ""))
                {
                    return;
                }
                string[] folders = s.Split(',');
                for (int index = 0; index < folders.Length; index++)
                {
                    data.AddExcludeFolder(folders[index]);
                }
            }
            catch (Exception e)
            {
                log.Error("ArchivingFrm    ->  getExcludeFolders    ->  " + e.Message);
            }  
        }

        /// <summary>
        /// Stops the worker by setting the engine's IsPaused, which also clears isResumed. Only
        /// Resume is then enabled in the menu.
        /// </summary>
        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
            
                if (currentMailbox != "" && currentMailbox != null)
                {
                    isPaused = true;
                    isResumed = false;
                    notifyIcon.Text = addinName;
                    pauseToolStripMenuItem.Enabled = false;
                    resumeToolStripMenuItem.Enabled = true;
                    showToolStripMenuItem.Enabled = true;
                    archiveEngine.IsPaused = true;
                }

            }
            catch (Exception ex) {
                log.Error("ArchivingFrm    ->  pauseToolStripMenuItem_Click    ->  " + ex.Message); 
            }
        }

        /// <summary>
        /// Runs only when the engine is paused. It clears IsPaused and sets isResumed so the next
        /// pass resumes paused mailboxes, then calls the engine's CallSynchronisation.
        /// </summary>
        private void resumeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (archiveEngine.IsPaused)
                {
                    archiveEngine.IsPaused = false;
                    notifyIcon.Text = addinName + " Running";
                    isPaused = false;
                    isResumed = true;
                    pauseToolStripMenuItem.Enabled = true;
                    resumeToolStripMenuItem.Enabled = false;
                    archiveEngine.CallSynchronisation();
                }

            }
            catch (Exception ex)
            {
                log.Error("ArchivingFrm    ->  resumeToolStripMenuItem_Click    ->  "+ ex.Message); 
            }
        }
        

        /// <summary>
        /// Stops at the first name match, so at most one process is killed per call. Errors are
        /// logged and rethrown to the caller.
        /// </summary>
        private bool findAndKillProcess(string processName)
        {
            try
            {
                Process[] processList = Process.GetProcesses();
                for (int i = 0; i < processList.Length; i++)
                {
                    Process singleProcess = processList[i];
                    if (singleProcess.ProcessName.StartsWith(processName))
                    {
                        singleProcess.Kill();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                log.Error("ArchivingFrm    ->  findAndKillProcess    ->  " + e.Message);
                throw e;
            }
        } 

        /// <summary>
        /// Expired means 30 or more whole days since the installation date and Util.IsFullVersion
        /// returning false. 29 days 23 hours gives Days = 29, which is not expired. A missing or
        /// unparsable date is logged and treated as not expired.
        /// </summary>
        private bool isTrialPeriodOver()
        {
            try
            {
                DateTime installationDate = Convert.ToDateTime(config.AppSettings.Settings["InstallationDate"].Value);
                DateTime now = DateTime.Now;
                TimeSpan elapsed = now.Subtract(installationDate);

                if (elapsed.Days >= 30)
                {
                    if (Util.IsFullVersion())
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                log.Error("ArchivingFrm    ->  isTrialPeriodOver    ->  " + e.Message);
                return false;
            }
        }
        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tray icon and its menu of Show, Pause, Resume and Quit, with Pause and Resume
        /// disabled until archiving starts. It also builds the read-only mailbox grid and wires the
        /// Shown, FormClosing and Resize handlers that keep the form in the tray.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchivingFrm));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            this.notifyIcon = new NotifyIcon(this.components);
            this.notifyMenu = new ContextMenuStrip(this.components);
            this.showToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.pauseToolStripMenuItem = new ToolStripMenuItem();
            this.resumeToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.panel2 = new Panel();
            this.btnok = new Button();
            this.panel1 = new Panel();
            this.StatusLabel = new Label();
            this.ArchivingStatus = new Label();
            this.panel3 = new Panel();
            this.MailBoxListDataGrid = new DataGridView();
            this.notifyMenu.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MailBoxListDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            this.notifyIcon.BalloonTipTitle = "PrinoVex Outlook Archiving";
            this.notifyIcon.ContextMenuStrip = this.notifyMenu;
            this.notifyIcon.Icon = ((Icon)(resources.GetObject("ArchivingNotifyIcon.Icon")));
            this.notifyIcon.Text = "PrinoVex Backup";
            this.notifyIcon.Visible = true;
            // 
            // notifyMenu
            // 
            this.notifyMenu.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.notifyMenu.Items.AddRange(new ToolStripItem[] {
                this.showToolStripMenuItem,
                this.toolStripSeparator2,
                this.pauseToolStripMenuItem,
                this.resumeToolStripMenuItem,
                this.toolStripSeparator1,
                this.exitToolStripMenuItem});
            this.notifyMenu.Name = "notifyMenu";
            this.notifyMenu.Size = new Size(153, 126);
            // 
            // showToolStripMenuItem
            // 
            this.showToolStripMenuItem.Name = "showToolStripMenuItem";
            this.showToolStripMenuItem.Size = new Size(152, 22);
            this.showToolStripMenuItem.Text = "Show";
            this.showToolStripMenuItem.Click += new EventHandler(this.showToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(149, 6);
            // 
            // pauseToolStripMenuItem
            // 
            this.pauseToolStripMenuItem.Enabled = false;
            this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
            this.pauseToolStripMenuItem.Size = new Size(152, 22);
            this.pauseToolStripMenuItem.Text = "Pause";
            this.pauseToolStripMenuItem.Click += new EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // resumeToolStripMenuItem
            // 
            this.resumeToolStripMenuItem.Enabled = false;
            this.resumeToolStripMenuItem.Name = "resumeToolStripMenuItem";
            this.resumeToolStripMenuItem.Size = new Size(152, 22);
            this.resumeToolStripMenuItem.Text = "Resume";
            this.resumeToolStripMenuItem.Click += new EventHandler(this.resumeToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(149, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(152, 22);
            this.exitToolStripMenuItem.Text = "Quit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = PrinoVex.Archiving.Properties.Resources.Back3Image();
            this.panel2.Controls.Add(this.btnok);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 247);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(366, 36);
            this.panel2.TabIndex = 1;
            // 
            // btnok
            // 
            this.btnok.Font = new Font("Verdana", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnok.ForeColor = Color.MidnightBlue;
            this.btnok.Location = new Point(142, 6);
            this.btnok.Name = "btnok";
            this.btnok.Size = new Size(66, 23);
            this.btnok.TabIndex = 3;
            this.btnok.Text = "OK";
            this.btnok.UseVisualStyleBackColor = true;
            this.btnok.Click += new EventHandler(this.btnok_Click);
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = PrinoVex.Archiving.Properties.Resources.OutlookBackgroundImage();
            this.panel1.BackgroundImageLayout = ImageLayout.Stretch;
            this.panel1.Controls.Add(this.StatusLabel);
            this.panel1.Controls.Add(this.ArchivingStatus);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(366, 38);
            this.panel1.TabIndex = 4;
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.BackColor = Color.Transparent;
            this.StatusLabel.Font = new Font("Verdana", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.StatusLabel.Location = new Point(12, 13);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new Size(52, 13);
            this.StatusLabel.TabIndex = 10;
            this.StatusLabel.Text = "Status:";
            // 
            // ArchivingStatus
            // 
            this.ArchivingStatus.AutoSize = true;
            this.ArchivingStatus.BackColor = Color.Transparent;
            this.ArchivingStatus.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ArchivingStatus.Location = new Point(70, 13);
            this.ArchivingStatus.Name = "ArchivingStatus";
            this.ArchivingStatus.Size = new Size(45, 13);
            this.ArchivingStatus.TabIndex = 11;
            this.ArchivingStatus.Text = "<))))>";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.MailBoxListDataGrid);
            this.panel3.Controls.Add(this.panel1);
            this.panel3.Controls.Add(this.panel2);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(366, 283);
            this.panel3.TabIndex = 2;
            // 
            // MailBoxListDataGrid
            // 
            this.MailBoxListDataGrid.AllowUserToAddRows = false;
            this.MailBoxListDataGrid.AllowUserToDeleteRows = false;
            this.MailBoxListDataGrid.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            this.MailBoxListDataGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.MailBoxListDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.MailBoxListDataGrid.BackgroundColor = Color.White;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle2.BackColor = Color.LightSteelBlue;
            dataGridViewCellStyle2.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.MailBoxListDataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.MailBoxListDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            this.MailBoxListDataGrid.DefaultCellStyle = dataGridViewCellStyle3;
            this.MailBoxListDataGrid.Dock = DockStyle.Fill;
            this.MailBoxListDataGrid.EnableHeadersVisualStyles = false;
            this.MailBoxListDataGrid.Location = new Point(0, 38);
            this.MailBoxListDataGrid.Margin = new Padding(0);
            this.MailBoxListDataGrid.MultiSelect = false;
            this.MailBoxListDataGrid.Name = "MailBoxListDataGrid";
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            this.MailBoxListDataGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.MailBoxListDataGrid.RowHeadersVisible = false;
            dataGridViewCellStyle5.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MailBoxListDataGrid.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.MailBoxListDataGrid.RowTemplate.DefaultCellStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MailBoxListDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.MailBoxListDataGrid.ShowEditingIcon = false;
            this.MailBoxListDataGrid.Size = new Size(366, 209);
            this.MailBoxListDataGrid.TabIndex = 12;
            // 
            // ArchivingFrm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(366, 283);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArchivingFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PrinoVex Archiving";
            this.Shown += new EventHandler(this.archivingFrm_Shown);
            this.FormClosing += new FormClosingEventHandler(this.archivingFrm_FormClosing);
            this.Resize += new EventHandler(this.archivingFrm_SizeChanged);
            this.notifyMenu.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MailBoxListDataGrid)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
