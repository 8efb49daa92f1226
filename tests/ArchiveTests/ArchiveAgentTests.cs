/*
 * Drives the tray program's form, ArchivingFrm, from xUnit tests by reaching its private fields,
 * menu items and loop method through reflection. Each test opens a Workspace and builds an Agent,
 * which waits until the form's archiving thread has blocked. Most tests then stop that thread, so
 * the test's own Cycle calls are the only archiving runs. Database state is set through the engine
 * and read with Workspace.Query. The ArchivingOn.txt flag file is written to force runs or to
 * block the window. The last test starts the built program as its own process and ends it from its
 * tray menu.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ArchivingSystemTray;
using PrinoVex.Archiving.Engine;
using Xunit;

namespace ArchiveTests
{
    /// <summary>
    /// The tray program's jobs, through ArchivingFrm as Startup.Main runs it. Its archiving thread is
    /// held in its first wait; a test runs the loop's cycles itself.
    /// </summary>
    public class ArchiveAgentTests
    {
        /// <summary>
        /// Flag file that forces every mailbox to be archived and makes Show report a running
        /// archive instead of opening the window.
        /// </summary>
        static readonly string Flag = Path.Combine(Workspace.Bin, "ArchivingOn.txt");

        sealed class Agent : IDisposable
        {
            public readonly ArchivingFrm Form = new ArchivingFrm();

            /// <summary>
            /// Polls every 20 ms until the form has an engine and its archiving thread sits in a
            /// blocking wait, so a test can stop the thread or run cycles without racing its first
            /// pass; there is no time limit.
            /// </summary>
            public Agent()
            {
                while (Get("archiveEngine") == null || Loop.ThreadState != System.Threading.ThreadState.WaitSleepJoin)
                    Thread.Sleep(20);
            }

            public Thread Loop { get { return (Thread)Get("archivingThread"); } }
            public object Get(string field) { return ArchiveAgentTests.Get(Form, field); }
            public string Status { get { return ((Label)Get("ArchivingStatus")).Text; } }
            /// <summary>
            /// Finds the menu item by the form's field naming, so "show" reaches
            /// showToolStripMenuItem; PerformClick runs its handler on the calling thread.
            /// </summary>
            public void Click(string item) { ((ToolStripMenuItem)Get(item + "ToolStripMenuItem")).PerformClick(); }

            /// <summary>
            /// Join after Abort makes sure the thread has ended before the caller goes on, so no
            /// background run overlaps the test's own cycles.
            /// </summary>
            public void StopLoop() { Loop.Abort(); Loop.Join(); }

            /// <summary>One turn of the archiving loop.</summary>
            public void Cycle()
            {
                // Runs the form's private loop body on the caller's thread; an exception inside it
                // arrives wrapped in a TargetInvocationException.
                typeof(ArchivingFrm).GetMethod("getToBeArchiveMailBoxList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, null);
            }

            public void Dispose()
            {
                // A test may already have stopped the loop; the thread is ended before the form is
                // disposed.
                if (Loop.IsAlive) StopLoop();
                Form.Dispose();
            }
        }

        static object Get(ArchivingFrm form, string field)
        {
            // Private instance fields only; a name the form lacks yields a null FieldInfo and the
            // call throws.
            return typeof(ArchivingFrm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static DataRow Mailbox(string path)
        {
            // The path goes into the filter as a quoted literal; with no matching mailbox Rows[0]
            // throws.
            return Workspace.Query("MailBox", "MailboxPath = '" + path + "'", "LastArchivedOn", "Status").Rows[0];
        }

        static double MinutesAgo(DataRow mailbox)
        {
            // Casts LastArchivedOn to DateTime, so a mailbox never archived (DBNull) throws here.
            // A value six days back gives about 6 × 1440 = 8640.
            return DateTime.Now.Subtract((DateTime)mailbox["LastArchivedOn"]).TotalMinutes;
        }

        static void LastArchived(string value)
        {
            // No WHERE clause, so every mailbox gets the value; it is spliced in as SQL, an
            // expression or a quoted literal.
            new PSTArchiveEngine().ExecuteQueryFromDatabase(new StringBuilder("update MailBox set LastArchivedOn = " + value));
        }

        static void Pump(Func<bool> until)
        {
            // Pumps UI messages for at most 250 turns of 20 ms, about five seconds, stopping early
            // once the condition holds; the caller asserts afterwards.
            for (int i = 0; i < 250 && !until(); i++) { Application.DoEvents(); Thread.Sleep(20); }
        }

        [Fact]
        public void StartShowsTheAddinNameAndRunsTheArchivingThread()
        {
            using (new Workspace())
            using (Agent agent = new Agent())
            {
                Assert.Equal("Email Archive", agent.Form.Text);
                Assert.Equal("Email Archive", ((NotifyIcon)agent.Get("notifyIcon")).Text);
                Assert.True(agent.Loop.IsAlive);
                Assert.False(agent.Form.Visible);
            }
        }

        /// <summary>
        /// 29 days after installation the trial still runs; at 30 it has expired.
        /// </summary>
        [Theory]
        [InlineData(29, false)]
        [InlineData(30, true)]
        public void PastTheThirtyDayTrialNothingIsArchived(int installedDaysAgo, bool expired)
        {
            // The form reads its settings through a configuration file of this test's own.
            string config = Path.GetTempFileName();
            // Copies the running configuration with only InstallationDate rewritten to today minus
            // the given days, in yyyy-MM-dd form.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile),
                "key=\"InstallationDate\" value=\"[^\"]*\"", "key=\"InstallationDate\" value=\"" + DateTime.Today.AddDays(-installedDaysAgo).ToString("yyyy-MM-dd") + "\""));
            // A separate AppDomain is needed because each domain reads one configuration file; its
            // base is the binary folder so it loads the same assemblies.
            AppDomain domain = AppDomain.CreateDomain("trial", null, new AppDomainSetup { ApplicationBase = Workspace.Bin, ConfigurationFile = config });
            try
            {
                using (new Workspace())
                    domain.DoCallBack(StartInThisDomain);
                // Results cross back as domain data, since the callback runs in the other domain.
                // An expired trial puts the expiry message on the tray icon and creates no thread.
                Assert.Equal(expired ? "Email Archive Trail Period has Expired." : "Email Archive", domain.GetData("tray"));
                Assert.Equal(!expired, domain.GetData("thread"));
            }
            finally { AppDomain.Unload(domain); File.Delete(config); }
        }

        /// <summary>
        /// Static for DoCallBack; it builds the form without Agent's wait because an expired form
        /// has no thread to wait for.
        /// </summary>
        static void StartInThisDomain()
        {
            ArchivingFrm form = new ArchivingFrm();
            Thread loop = (Thread)Get(form, "archivingThread");
            AppDomain.CurrentDomain.SetData("tray", ((NotifyIcon)Get(form, "notifyIcon")).Text);
            AppDomain.CurrentDomain.SetData("thread", loop != null);
            // Aborted before disposal so nothing keeps running when the domain is unloaded.
            if (loop != null) loop.Abort();
            form.Dispose();
        }

        [Fact]
        public void CycleArchivesANewMailboxUpToTheToDateThenOnlyWhenDue()
        {
            using (Workspace ws = new Workspace())
            using (Agent agent = new Agent())
            {
                ws.Register("7 days");
                // Stopping the background loop leaves each later Cycle as exactly one archive run.
                agent.StopLoop();
                agent.Cycle();
                Assert.Equal(3, Workspace.Query("Email", null, "EmailID").Rows.Count);
                DataRow history = Workspace.Query("ArchivedHistory", null, "FromDate", "ToDate").Rows[0];
                // A mailbox never archived starts from 2000-01-01; ToDate is now minus seven days,
                // to within one minute.
                Assert.Equal("2000-01-01 00:00:00", history["FromDate"]);
                Assert.InRange(DateTime.Now.AddDays(-7).Subtract(DateTime.Parse((string)history["ToDate"])).TotalMinutes, 0, 1);

                // Six days is under the seven-day frequency, so the cycle leaves LastArchivedOn at
                // about 8640 minutes back.
                LastArchived("datetime('now','localtime','-6 days')");
                agent.Cycle();
                Assert.InRange(MinutesAgo(Mailbox(ws.StorePath)), 6 * 1440 - 1, 6 * 1440 + 1);

                // Eight days is past the frequency, so the cycle archives and resets
                // LastArchivedOn to now.
                LastArchived("datetime('now','localtime','-8 days')");
                agent.Cycle();
                Assert.InRange(MinutesAgo(Mailbox(ws.StorePath)), 0, 1);
            }
        }

        /// <summary>
        /// Archived one day ago, the mailbox is not due, yet the flag makes the cycle archive it;
        /// the flag is written after the loop stops so only this cycle sees it.
        /// </summary>
        [Fact]
        public void WhileArchivingOnExistsEveryMailboxIsArchived()
        {
            using (Workspace ws = new Workspace())
            using (Agent agent = new Agent())
            {
                ws.Register("7 days");
                LastArchived("datetime('now','localtime','-1 days')");
                agent.StopLoop();
                File.WriteAllText(Flag, "");
                agent.Cycle();
                Assert.InRange(MinutesAgo(Mailbox(ws.StorePath)), 0, 1);
                Assert.Equal(3, Workspace.Query("Email", null, "EmailID").Rows.Count);
            }
        }

        /// <summary>
        /// Two mailboxes share the root name Mailbox; the cycle must apply each one's own excluded
        /// folders.
        /// </summary>
        [Fact]
        public void EachDueMailboxIsArchivedWithItsOwnExcludedFolders()
        {
            using (Workspace ws = new Workspace())
            using (Agent agent = new Agent())
            {
                ws.Register("7 days", excludeFolders: @"\\Mailbox\Sent Items");
                // A second store of the same name in another folder, with nothing excluded.
                string second = Path.Combine(ws.Folder, "Second", "Mailbox");
                Directory.CreateDirectory(Path.Combine(second, "Sent Items"));
                File.WriteAllText(Path.Combine(second, "Sent Items", "a.txt"), "MessageClass: IPM.Note\nSubject: Sent from the second store\nReceivedTime: 2025-05-01 10:00:00\n\n== Body ==\nmeadow\n");
                new PSTArchiveEngine().CreateFolderTable(second, new[] { "MailboxID", "MailboxName", "MailboxPath", "Frequency" }, new[] { "", "Second", second, "7 days" });
                // Puts both mailboxes eight days back, so both are due in one cycle.
                LastArchived("datetime('now','localtime','-8 days')");
                agent.StopLoop();
                agent.Cycle();
                string[] subjects = Workspace.Query("Email", null, "Subject").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
                // The first mailbox's reply lies in its excluded Sent Items; the second store
                // excludes nothing.
                Assert.DoesNotContain("Re: Quarterly budget review", subjects);
                Assert.Contains("Sent from the second store", subjects);
            }
        }

        [Fact]
        public void ShowOpensTheStatusAndMailboxGridOrSaysArchivingIsRunning()
        {
            using (Workspace ws = new Workspace())
            using (Agent agent = new Agent())
            {
                ws.Register("7 days");
                // A fixed literal, so the grid's format can be checked exactly: 01 Dec, 2026
                // 10:00:00.
                LastArchived("'2026-12-01 10:00:00'");
                agent.Click("show");
                DataGridView grid = (DataGridView)agent.Get("MailBoxListDataGrid");
                Assert.True(agent.Form.Visible);
                Assert.Equal("Running", agent.Status);
                // The grid's columns are those named in the DisplayFields setting, in that order.
                Assert.Equal(System.Configuration.ConfigurationManager.AppSettings["DisplayFields"].Split(','), grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                Assert.Equal("01 Dec, 2026 10:00:00", grid.Rows[0].Cells["LastArchivedOn"].FormattedValue);

                agent.StopLoop();
                agent.Click("show");
                Assert.Equal("Stopped", agent.Status);

                agent.Form.Hide();
                // With the flag present, Show raises a modal message box instead of the window,
                // which would block the test.
                File.WriteAllText(Flag, "");
                string alert = null;
                // A WinForms timer still ticks inside the message box's modal loop; it takes the
                // title of any other open form, stops so this happens once, and closes the box.
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200, Enabled = true };
                closer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != agent.Form);
                    if (box != null) { alert = box.Text; closer.Stop(); box.Close(); }
                };
                agent.Click("show");
                closer.Dispose();
                File.Delete(Flag);
                Assert.Equal("Email Archive", alert);
                Assert.False(agent.Form.Visible);
            }
        }

        /// <summary>
        /// Pausing mid-run stops it and marks the mailbox Pause; the next cycle after Resume
        /// finishes only that mailbox.
        /// </summary>
        [Fact]
        public void PauseStopsTheRunAndResumeArchivesThePausedMailboxFirst()
        {
            using (Workspace ws = new Workspace())
            using (Agent agent = new Agent())
            {
                // Sixty extra notes, thirty days apart from 2019-01-01, make the run long enough
                // to pause; with the store's three mails the full count is 63.
                for (int i = 0; i < 60; i++)
                    File.WriteAllText(Path.Combine(ws.StorePath, "Inbox", i + ".txt"), "MessageClass: IPM.Note\nSubject: Note " + i + "\nReceivedTime: " + new DateTime(2019, 1, 1).AddDays(i * 30).ToString("yyyy-MM-dd HH:mm:ss") + "\n\n== Body ==\nmeadow\n");
                ws.Register("7 days");
                string second = Path.Combine(ws.Folder, "Second");
                Directory.CreateDirectory(Path.Combine(second, "Inbox"));
                new PSTArchiveEngine().CreateFolderTable(second, new[] { "MailboxID", "MailboxName", "MailboxPath", "Frequency" }, new[] { "", "Second", second, "7 days" });

                // The cycle runs on its own thread so this thread can pump messages and click
                // Pause meanwhile.
                Thread run = new Thread(agent.Cycle);
                run.Start();
                Pump(() => ((ToolStripMenuItem)agent.Get("pauseToolStripMenuItem")).Enabled);
                agent.Click("pause");
                run.Join();
                Assert.Equal("Pause", Mailbox(ws.StorePath)["Status"]);
                // A paused run may store none or some mails, but never all 63; the second mailbox
                // was not reached.
                Assert.InRange(Workspace.Query("Email", null, "EmailID").Rows.Count, 0, 62);
                Assert.Equal(DBNull.Value, Mailbox(second)["LastArchivedOn"]);
                agent.Click("show");
                Assert.Equal("Paused", agent.Status);

                // The loop is stopped first so the resumed work happens only in the test's own
                // cycles.
                agent.StopLoop();
                agent.Click("resume");
                agent.Cycle();
                Assert.Equal("Resume", Mailbox(ws.StorePath)["Status"]);
                // The resumed cycle stores every remaining mail, yet the second mailbox waits for
                // a further cycle.
                Assert.Equal(63, Workspace.Query("Email", null, "EmailID").Rows.Count);
                Assert.Equal(DBNull.Value, Mailbox(second)["LastArchivedOn"]);

                agent.Cycle();
                Assert.InRange(MinutesAgo(Mailbox(second)), 0, 1);
            }
        }

        /// <summary>
        /// Reads the output to the end before WaitForExit, so a full pipe cannot block the child;
        /// returns it trimmed.
        /// </summary>
        static string Run(string program, string arguments)
        {
            Process p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        [Fact]
        public void OkAndTheCloseBoxHideToTheTrayAndQuitEndsTheProgram()
        {
            // A window manager is started so showing, hiding and minimizing behave as on a
            // desktop.
            Process wm = Process.Start("openbox"), tray = null, program = null;
            try
            {
                using (Workspace ws = new Workspace())
                {
                    using (Agent agent = new Agent())
                    {
                        agent.Click("show");
                        Pump(() => agent.Form.Visible);
                        Assert.True(agent.Form.Visible);
                        ((Button)agent.Get("btnok")).PerformClick();
                        Pump(() => !agent.Form.Visible);
                        Assert.False(agent.Form.Visible);

                        // Shown again: Mono's Visible flag lags here, the window state shows it back.
                        agent.Click("show");
                        Pump(() => agent.Form.WindowState == FormWindowState.Normal);
                        Assert.Equal(FormWindowState.Normal, agent.Form.WindowState);
                        // Closing minimizes the form rather than disposing it.
                        agent.Form.Close();
                        Pump(() => agent.Form.WindowState == FormWindowState.Minimized);
                        Assert.Equal(FormWindowState.Minimized, agent.Form.WindowState);
                        Assert.False(agent.Form.IsDisposed);
                    }

                    // Quit, from the tray menu of the program itself (its last item), once this
                    // process holds no tray icon.
                    tray = Process.Start("trayer", "--edge top --align right --widthtype request --height 24");
                    // Run as a separate process in the workspace folder, its icon is the only one
                    // on the tray panel once the agent above is disposed.
                    program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Workspace.Bin, "ArchiveAgent.exe") + "\"") { WorkingDirectory = ws.Folder, UseShellExecute = false });
                    Thread.Sleep(5000);
                    // Finds the panel window by exact name and right-clicks in it to open the
                    // program's tray menu.
                    Run("xdotool", "mousemove --window " + Run("xdotool", "search --name ^panel$") + " 12 12 click 3");
                    Thread.Sleep(1000);
                    // Moves by a fixed offset from that click and left-clicks Quit; the program
                    // must exit within ten seconds.
                    Run("xdotool", "mousemove_relative -- -75 93 click 1");
                    Assert.True(program.WaitForExit(10000));
                }
            }
            finally
            {
                // Kills whatever is still running, even after a failed assertion.
                foreach (Process p in new[] { program, tray, wm })
                    if (p != null && !p.HasExited) p.Kill();
            }
        }
    }
}
