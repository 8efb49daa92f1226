/*
 * These tests drive the add-in inside an in-process Outlook host window, checking its toolbar
 * button, search pane, folder switching, colour schemes and registry registration. Each test opens
 * an ExplorerWindow through Start and disposes it when done. The helpers find controls by walking
 * the whole control tree, click through a modal alert with a timer that closes it, and read only
 * the text a step appends to the shared log file. Tests that need archived mail first build a
 * Workspace, register it and archive its store before opening the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ADX_Outlook_Advanced_Search_CS;
using AddinExpress.OL;
using Microsoft.Win32;
using OutlookHost;
using PrinoVex.Archiving;
using PrinoVex.Archiving.Engine;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ArchiveTests
{
    /// <summary>The add-in as the Outlook host loads it: toolbar button, search pane and folder switches.</summary>
    public class AddinTests
    {
        /// <summary>
        /// Marker file in the workspace bin folder; the archiving test creates it before clicking
        /// and deletes it in a finally block, so later tests never find it.
        /// </summary>
        static readonly string Flag = Path.Combine(Workspace.Bin, "ArchivingOn.txt");

        /// <summary>
        /// DoEvents after Show lets the host handle pending load messages, so the button and pane
        /// exist before a test looks for them; the caller owns the window and disposes it.
        /// </summary>
        static ExplorerWindow Start()
        {
            ExplorerWindow window = new ExplorerWindow();
            window.Show();
            Application.DoEvents();
            return window;
        }

        /// <summary>
        /// Walks depth first and lists each control before its descendants; a parent holding A,
        /// which holds B, yields A then B.
        /// </summary>
        static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        static ToolStripButton Button(ExplorerWindow w)
        {
            // MenuStrip derives from ToolStrip, so the colour-scheme menu must be excluded or
            // Single would throw on two strips; Single also throws unless the strip has exactly
            // one button.
            return All(w).OfType<ToolStrip>().Single(s => !(s is MenuStrip)).Items.OfType<ToolStripButton>().Single();
        }

        static ArchivingAdxForm Pane(ExplorerWindow w)
        {
            // Takes the first forms-manager item's visible form; this is null when no pane is
            // shown, which the FolderName test relies on.
            return (ArchivingAdxForm)w.Module.adxOlFormsManager1.Items[0].GetCurrentForm(EmbeddedFormStates.Visible);
        }

        static Outlook.MAPIFolder Folder(ExplorerWindow w, string name)
        {
            // Finds a sibling of the current folder by name through its parent store; null when
            // that parent is not a MAPIFolder.
            return w.Explorer.CurrentFolder.Parent is Outlook.MAPIFolder store ? store.Folders.Find(f => f.Name == name) : null;
        }

        // Clicks and answers the alert the click raises; returns the alert's title, or null when none showed.
        static string ClickAnsweringAlert(ToolStripButton button)
        {
            string title = null;
            // PerformClick blocks while the alert runs its modal loop, and that loop pumps
            // messages, so this UI-thread timer can still tick, record the first modal form's
            // title and close it.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form alert = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (alert != null) { title = alert.Text; alert.Close(); }
            };
            timer.Start();
            button.PerformClick();
            Application.DoEvents();
            timer.Dispose();
            return title;
        }

        // What the action adds to the log file.
        static string Logged(Action action)
        {
            string file = Path.Combine(Workspace.Bin, "ArchiveLog.txt");
            // Remembers the current length, or 0 with no file, so only the text the action appends
            // is returned.
            long start = File.Exists(file) ? new FileInfo(file).Length : 0;
            action();
            // ReadWrite sharing lets the read succeed while the logger still holds the file open;
            // OpenOrCreate turns a missing log into an empty result instead of an exception.
            using (FileStream stream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = start;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        [Fact]
        public void LoadPutsTheNamedButtonAndThePaneInTheExplorer()
        {
            using (ExplorerWindow w = Start())
            {
                Assert.Equal(w.Module.AddinName, Button(w).Text);
                // The host reports version 2007; the field is private, so reflection is used to
                // read it.
                Assert.Equal(2007, typeof(AddinModule).GetField("m_iOutlookVersion", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(w.Module));
                Assert.NotNull(Pane(w));
                // On load the current folder's web view points at the pane's HTML page.
                Assert.EndsWith("/ADXOlFormGeneral.html", w.Explorer.CurrentFolder.WebViewURL);
            }
        }

        [Fact]
        public void ToolbarButtonWhileArchivingRunsOnlyAlerts()
        {
            using (ExplorerWindow w = Start())
            {
                File.WriteAllText(Flag, "");
                try
                {
                    // The click runs inside the logged action, so its log lines are captured along
                    // with the alert check.
                    string log = Logged(() => Assert.Equal("Email Archive Magic", ClickAnsweringAlert(Button(w))));
                    // The handler's name is absent, so the click stopped at the alert and never
                    // reached the handler's logged path.
                    Assert.DoesNotContain("adxCommandBarButton1_Click", log);
                }
                finally { File.Delete(Flag); }
            }
        }

        // Under Mono Marshal.ReleaseComObject refuses the managed Outlook objects: the click finds the
        // folder's name, then stops at the first release, before the pane is pinned and the index query
        // runs; the click logs the error and the host goes on.
        [Fact]
        public void ToolbarButtonStopsAtTheFirstComReleaseUnderMono()
        {
            using (ExplorerWindow w = Start())
            {
                Outlook.MAPIFolder inbox = w.Explorer.CurrentFolder;
                string log = Logged(() => Assert.Null(ClickAnsweringAlert(Button(w))));
                Assert.Contains("GetFullNameOfCurrentFolder", log);
                Assert.Contains("adxCommandBarButton1_Click", log);
                // FolderName stays empty because the click stopped before the pane was pinned to
                // the folder.
                Assert.Equal("", w.Module.adxOlFormsManager1.Items[0].FolderName);
                Assert.Same(inbox, w.Explorer.CurrentFolder);
                Assert.NotNull(Pane(w));
            }
        }

        [Fact]
        public void SearchShowsOneRowPerMailWithIconsAndCount()
        {
            using (Workspace ws = new Workspace())
            {
                // A second copy of a mail in another folder has the same hash.
                File.Copy(Path.Combine(ws.StorePath, "Inbox", "2025-03-14-budget-review.txt"), Path.Combine(ws.StorePath, "Sent Items", "copy.txt"));
                // Registers the workspace and archives its store, so the index holds the mails the
                // pane searches.
                ws.Register();
                PSTArchiveEngine engine = new PSTArchiveEngine();
                engine.ArchiveStore(ws.StorePath, new Filter { To = engine.GetToDate("7 days") });
                using (ExplorerWindow w = Start())
                {
                    ArchivingAdxForm pane = Pane(w);
                    Button search = All(pane).OfType<Button>().Single(b => b.Text == "Search");
                    All(pane).OfType<TextBox>().Single().Text = "budget";
                    search.PerformClick();

                    DataGridView grid = pane.dgvSearchResults;
                    // The table holds three matches, but the two copies with the same hash share
                    // one grid row: 3 table rows give 2 displayed rows.
                    Assert.Equal(3, pane.searchResultDataTable.Rows.Count);
                    Assert.Equal("Displaying: 2", pane.lblDisplayCount.Text);
                    Assert.Equal(2, grid.Rows.Count);
                    Assert.Equal("Re: Quarterly budget review", grid["Subject", 0].Value);
                    Assert.Equal("owner@example.com", grid["From", 0].Value);
                    Assert.Equal("alice.walker@example.com", grid["To", 0].Value);
                    Assert.StartsWith("2025-03-14 11:02", grid["Received", 0].Value.ToString());
                    Assert.Contains("<br>", grid["HTMLBody", 0].Value.ToString());
                    Assert.StartsWith("<html>", grid["HTMLBody", 1].Value.ToString());
                    // Row 0 is the copy placed in Sent Items, shown with the mailbox-rooted folder
                    // path.
                    Assert.Equal(@"\\Mailbox\Sent Items", grid["FolderPath", 0].Value);
                    foreach (string icon in new[] { "Importance", "Type", "HasAttachment" })
                        Assert.IsType<Bitmap>(grid[icon, 0].Value);
                    // The corner pixel's alpha tells the two attachment images apart: 0 here for a
                    // mail without an attachment, 255 below for the trip mail with one.
                    Assert.Equal(0, ((Bitmap)grid["HasAttachment", 0].Value).GetPixel(0, 0).A);

                    All(pane).OfType<TextBox>().Single().Text = "trip";
                    // Checking the box applies the date range; the first picker found in the tree
                    // is the start and the second is the end.
                    All(pane).OfType<CheckBox>().Single().Checked = true;
                    DateTimePicker[] range = All(pane).OfType<DateTimePicker>().ToArray();
                    range[0].Value = new DateTime(2025, 6, 1);
                    range[1].Value = new DateTime(2025, 6, 2);
                    search.PerformClick();
                    Assert.Equal("Displaying: 1", pane.lblDisplayCount.Text);
                    Assert.Equal(255, ((Bitmap)grid["HasAttachment", 0].Value).GetPixel(0, 0).A);

                    // With the end moved back to the start day, the trip mail no longer matches.
                    range[1].Value = new DateTime(2025, 6, 1);
                    search.PerformClick();
                    Assert.Equal("Displaying: 0", pane.lblDisplayCount.Text);
                    Assert.Equal(0, grid.Rows.Count);
                    // Filling the grid from the empty result shows no rows and does not throw.
                    pane.lblDisplayCount.Text = "";
                    // Clearing the label first proves that filling the grid from the stored result
                    // rewrites the count itself.
                    w.Module.populateSearchResult();
                    Assert.Equal("Displaying: 0", pane.lblDisplayCount.Text);
                    Assert.Equal(0, grid.Rows.Count);
                }
            }
        }

        [Fact]
        public void LeavingAFolderClearsItsWebViewAndThePaneFollows()
        {
            using (ExplorerWindow w = Start())
            {
                Outlook.MAPIFolder inbox = w.Explorer.CurrentFolder, drafts = Folder(w, "Drafts");
                // Leaving the Inbox clears its URL and turns its web view off, while Drafts gets
                // the web view and the pane.
                w.Explorer.SelectFolder(drafts);
                Assert.Equal("", inbox.WebViewURL);
                Assert.False(inbox.WebViewOn);
                Assert.True(drafts.WebViewOn);
                Assert.NotNull(Pane(w));
            }
        }

        [Fact]
        public void LeavingAFolderOutsideFolderNameKeepsItsWebView()
        {
            using (ExplorerWindow w = Start())
            {
                Outlook.MAPIFolder inbox = w.Explorer.CurrentFolder;
                // This pins the pane to Drafts only: leaving the Inbox for Sent Items keeps the
                // Inbox web view and shows no pane, and entering Drafts brings the pane back.
                w.Module.adxOlFormsManager1.Items[0].FolderName = @"Personal Folders\Drafts";
                w.Explorer.SelectFolder(Folder(w, "Sent Items"));
                Assert.True(inbox.WebViewOn);
                Assert.Null(Pane(w));
                w.Explorer.SelectFolder(Folder(w, "Drafts"));
                Assert.NotNull(Pane(w));
            }
        }

        // Under Mono the hide stops where GetCurrentFolder releases the explorer.
        [Fact]
        public void HideWebViewPaneStopsAtTheComReleaseUnderMono()
        {
            using (ExplorerWindow w = Start())
            {
                // The ArgumentException escapes the call, and the web view and pane are left as
                // they were.
                Assert.Throws<ArgumentException>(() => w.Module.DoHideWebViewPane());
                Assert.True(w.Explorer.CurrentFolder.WebViewOn);
                Assert.NotNull(Pane(w));
            }
        }

        [Fact]
        public void ColourSchemeChangeRepaintsEveryPane()
        {
            using (ExplorerWindow w = Start())
            {
                // The first item of the single MenuStrip holds the scheme entries.
                ToolStripMenuItem schemes = (ToolStripMenuItem)All(w).OfType<MenuStrip>().Single().Items[0];
                schemes.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Black").PerformClick();
                // Black paints the pane panel 83,83,83 and Silver 208,212,221; ToArgb is compared
                // because Color equality also compares how the colour was named.
                Assert.Equal(Color.FromArgb(83, 83, 83).ToArgb(), All(Pane(w)).OfType<Panel>().Single().BackColor.ToArgb());
                schemes.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Silver").PerformClick();
                Assert.Equal(Color.FromArgb(208, 212, 221).ToArgb(), All(Pane(w)).OfType<Panel>().Single().BackColor.ToArgb());
            }
        }

        [Fact]
        public void RegisterAndUnregisterRecordAndRemoveTheAddin()
        {
            const string key = @"Software\Microsoft\Office\Outlook\Addins\ADX_Outlook_Advanced_Search_CS.AddinModule";
            // Registration writes a key under HKLM whose FriendlyName is the add-in name and whose
            // LoadBehavior is 3; unregistering deletes that key.
            AddinModule.AddinRegister(typeof(AddinModule));
            using (RegistryKey added = Registry.LocalMachine.OpenSubKey(key))
            {
                Assert.Equal(new AddinModule().AddinName, added.GetValue("FriendlyName"));
                Assert.Equal(3, added.GetValue("LoadBehavior"));
            }
            AddinModule.AddinUnregister(typeof(AddinModule));
            Assert.Null(Registry.LocalMachine.OpenSubKey(key));
        }
    }
}
