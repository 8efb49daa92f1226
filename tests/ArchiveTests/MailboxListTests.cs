/*
 * Drives the mailbox list form and the forms it opens, as a user would, by reading their private
 * control fields and invoking their protected or private click handlers through reflection. Each
 * test builds a Workspace, which is a temporary folder holding a fresh archive database and a copy
 * of the sample store. It may register or archive that store, then checks grid cells, database
 * rows or written files. Modal alerts are answered by a timer in Alert, and Dispose closes every
 * form and removes the archiving flag file so each test starts clean.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ADX_Outlook_Advanced_Search_CS;
using PrinoVex.Archiving;
using PrinoVex.Archiving.Engine;
using PrinoVex.Archiving.UI;
using Xunit;

namespace ArchiveTests
{
    public class MailboxListTests : IDisposable
    {
        /// <summary>
        /// Only instance members, of any visibility. Field adds DeclaredOnly and searches each
        /// class in the hierarchy itself, because GetField on a derived type does not return
        /// private fields declared by a base type.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Walks from the runtime type up to object and returns the first field with this name,
        /// cast to T. If a designer field is renamed, this throws MissingFieldException rather than
        /// letting a test run against null.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        // Opens the list as the search pane's Mailboxes button does.
        static MailboxListForm OpenList()
        {
            MailboxListForm list = new MailboxListForm();
            list.Show();
            return list;
        }

        static T Shown<T>() where T : Form
        {
            // Single fails unless exactly one visible form of type T is open, so every call also
            // asserts that. Hidden forms of the same type, such as a list hidden behind an editor,
            // are ignored.
            return Application.OpenForms.OfType<T>().Single(f => f.Visible);
        }

        static DataGridView Grid(MailboxListForm list) { return Field<DataGridView>(list, "MailBoxListDataGrid"); }

        // A click on a cell of the first row: the row is selected, then the grid raises CellClick.
        static void ClickCell(MailboxListForm list, int column)
        {
            DataGridView grid = Grid(list);
            // The indexer needs at least row 0, so an empty grid throws here before any handler
            // runs.
            grid.CurrentCell = grid[column, 0];
            // OnCellClick is protected, so it is reached by reflection; it runs every CellClick
            // subscriber as a real click would. Exceptions from a handler arrive wrapped in
            // TargetInvocationException.
            typeof(DataGridView).GetMethod("OnCellClick", Any).Invoke(grid, new object[] { new DataGridViewCellEventArgs(column, 0) });
        }

        // A click on a column's header: the Windows grid raises CellClick with row -1 (Mono's grid
        // raises none), so the list's handler is given that event.
        static void ClickHeader(MailboxListForm list, int column)
        {
            // The handler is given the grid as sender, as the grid's own event would give it.
            typeof(MailboxListForm).GetMethod("MailBoxListDataGrid_CellClick", Any).Invoke(list, new object[] { Grid(list), new DataGridViewCellEventArgs(column, -1) });
        }

        /// <summary>
        /// Items[item] looks the menu entry up by its Name, not by its displayed text.
        /// </summary>
        static void Menu(MailboxListForm list, string item) { Grid(list).ContextMenuStrip.Items[item].PerformClick(); }

        static void Press(Form form, string button) { Field<Button>(form, button).PerformClick(); }

        // Runs the action and answers the alert it shows; returns the alert's text, or null when none showed.
        static string Alert(Action action, DialogResult answer = DialogResult.OK)
        {
            string text = null;
            // A Windows Forms timer ticks on the UI thread, so it still runs while the alert's
            // modal loop pumps messages inside action().
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Boxes are found by type name alone. ToArray copies the list first, because
                // setting DialogResult closes the box and changes OpenForms during the loop. If
                // several alerts show, text keeps the last one.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    text = Field<string>(box, "msgbox_text");
                    box.DialogResult = answer;
                }
            };
            timer.Start();
            // The timer is disposed even when action throws, so it cannot answer an alert raised
            // by a later call.
            try { action(); } finally { timer.Dispose(); }
            return text;
        }

        // Runs after each test, passed or failed, so no form is left to the next.
        public void Dispose()
        {
            // ToArray is needed again, because disposing a form removes it from OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) form.Dispose();
            // Removes the flag written by EveryJobRefusesWhileArchivingRuns; without this, every
            // later test would be refused.
            File.Delete(Path.Combine(Workspace.Bin, "ArchivingOn.txt"));
        }

        /// <summary>
        /// Registers the sample store, then archives it up to the date the engine derives from "7
        /// days", which is the same value as Register's default frequency. The returned id is
        /// ignored by callers.
        /// </summary>
        static string Archived(Workspace ws)
        {
            string id = ws.Register();
            Filter filter = new Filter();
            filter.To = new PSTArchiveEngine().GetToDate("7 days");
            new PSTArchiveEngine().ArchiveStore(ws.StorePath, filter);
            return id;
        }

        [Fact]
        public void ListShowsNamePathFrequencyArchivedTimeAndIcons()
        {
            using (Workspace ws = new Workspace())
            {
                Archived(ws);
                DataGridView grid = Grid(OpenList());
                // Columns 0 to 3 are skipped; ClickCell uses 1 to 3 as the edit, export and delete
                // action columns. The remaining visible headers must appear in exactly this order.
                string[] shown = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && c.Index > 3).Select(c => c.HeaderText).ToArray();
                Assert.Equal(new[] { "MailBox Name", "Path", "Archived Time", "Archiving Frequency" }, shown);
                Assert.Equal("Sample", grid["MailboxName", 0].Value);
                // Column 7 holds the mailbox path.
                Assert.Equal(ws.StorePath, grid[7, 0].Value);
                Assert.NotEqual("", grid["LastArchivedOn", 0].FormattedValue);
                // The three action columns must show images, not text.
                foreach (string icon in new[] { "EditMailbox", "ExportMailbox", "deleteMailbox" })
                    Assert.IsAssignableFrom<System.Drawing.Image>(grid[icon, 0].Value);
            }
        }

        [Fact]
        public void AddRegistersAMailboxThatTheAgentArchivesFirst()
        {
            using (Workspace ws = new Workspace())
            {
                MailboxListForm list = OpenList();
                Press(list, "btnAdd");
                // Add hides the list while the configuration form is open.
                Assert.False(list.Visible);
                ConfigurationForm add = Shown<ConfigurationForm>();
                Field<TextBox>(add, "txtMailboxName").Text = "Sample";
                Field<TextBox>(add, "txtMailboxPath").Text = ws.StorePath;
                Field<ComboBox>(add, "cmbFrequency").SelectedItem = "15 days";
                Field<TextBox>(add, "txtExcludeFolders").Text = @"\\Mailbox\Outbox,\\Mailbox\Deleted Items";
                Press(add, "btnSave");

                // Single asserts that Save stored exactly one mailbox row.
                DataRow box = new PSTArchiveEngine().GetEmptyMailboxList().Rows.Cast<DataRow>().Single();
                Assert.Equal(ws.StorePath, box["MailboxPath"]);
                Assert.Equal("15 days", box["Frequency"]);
                Assert.Equal(@"\\Mailbox\Outbox,\\Mailbox\Deleted Items", box["ExcludeFolders"]);
                // Saving also fills the Folder table; 10 rows are expected for the copied sample
                // store.
                Assert.Equal(10, Workspace.Query("Folder", null, "FolderID").Rows.Count);
                // Save disposes the old list and shows a new one, so the grid is read from
                // whichever list is visible now.
                Assert.True(list.IsDisposed);
                Assert.Equal("Sample", Grid(Shown<MailboxListForm>())["MailboxName", 0].Value);
            }
        }

        [Fact]
        public void EditChangesTheMailboxSettings()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                MailboxListForm list = OpenList();
                // Column 1 opens EditMailBox, loaded from the clicked row.
                ClickCell(list, 1);
                EditMailBox edit = Shown<EditMailBox>();
                Assert.Equal("Sample", Field<TextBox>(edit, "txtMailboxName").Text);
                Assert.Equal("7 days", Field<ComboBox>(edit, "cmbFrequency").SelectedItem);
                Field<TextBox>(edit, "txtMailboxName").Text = "Renamed";
                Field<ComboBox>(edit, "cmbFrequency").SelectedItem = "30 days";
                Field<CheckBox>(edit, "chkDeleteMail").Checked = true;
                Press(edit, "btnSave");

                DataRow box = Workspace.Query("MailBox", null, "MailboxName", "Frequency", "DeleteMail", "MailboxPath").Rows[0];
                // The values follow the order of the columns passed to Query; DeleteMail is stored
                // as the string "True".
                Assert.Equal(new object[] { "Renamed", "30 days", "True", ws.StorePath }, box.ItemArray);
                Assert.Equal("Renamed", Grid(Shown<MailboxListForm>())["MailboxName", 0].Value);
            }
        }

        [Fact]
        public void DeleteAfterYesRemovesTheMailboxWithFoldersMailsAndHistory()
        {
            using (Workspace ws = new Workspace())
            {
                Archived(ws);
                MailboxListForm list = OpenList();
                // Column 3 is delete. Answering No must leave the mailbox row in place.
                Assert.Equal("Are You Sure You Want To Delete?", Alert(() => ClickCell(list, 3), DialogResult.No));
                Assert.Single(Workspace.Query("MailBox", null, "MailboxID").Rows);

                Alert(() => ClickCell(list, 3), DialogResult.Yes);
                // Yes must empty all four tables, not only MailBox; count(*) is compared as text.
                foreach (string table in new[] { "MailBox", "Folder", "Email", "ArchivedHistory" })
                    Assert.Equal("0", Workspace.Query(table, null, "count(*)").Rows[0][0].ToString());
                Assert.Equal(0, Grid(list).RowCount);
            }
        }

        [Fact]
        public void DeleteWithNoCheckedMailboxAsksForOne()
        {
            using (Workspace ws = new Workspace())
            {
                MethodInfo delete = typeof(MailboxListForm).GetMethod("btnDelete_Click", Any);
                // With no mailbox configured the list is empty: Delete asks for one and does not throw.
                using (MailboxListForm empty = OpenList())
                    Assert.Equal("Please Select Mailbox.", Alert(() => delete.Invoke(empty, new object[] { null, null })));
                // Once a mailbox is registered, the list is not empty, but no row is checked, so
                // Delete still asks and removes nothing.
                ws.Register();
                MailboxListForm list = OpenList();
                Assert.Equal("Please Select Mailbox.", Alert(() => delete.Invoke(list, new object[] { null, null })));
                Assert.Single(Workspace.Query("MailBox", null, "MailboxID").Rows);
            }
        }

        [Fact]
        public void ViewListsTheArchivedMailsAndOpensOneInTheDefaultStore()
        {
            using (Workspace ws = new Workspace())
            {
                Archived(ws);
                MailboxListForm list = OpenList();
                // A click on a data column's header, e.g. to sort, opens no mailbox.
                ClickHeader(list, 5);
                Assert.True(list.Visible);
                Assert.Empty(Application.OpenForms.OfType<ViewMailbox>());
                // Column 5 opens the viewer and hides the list.
                ClickCell(list, 5);
                Assert.False(list.Visible);
                ViewMailbox view = Shown<ViewMailbox>();
                DataGridView mails = Field<DataGridView>(view, "dgvMails");
                Assert.Equal(3, mails.RowCount);
                Assert.Equal("Field trip report", mails["Subject", 0].Value);
                Press(view, "btnOpen");
                // btnOpen writes into Store/Outlook, relative to the workspace folder set as
                // current; Single asserts that exactly one file was written.
                Assert.Contains("Subject: Field trip report", File.ReadAllText(Directory.GetFiles("Store/Outlook").Single()));
                Press(view, "btnClose");

                // Closing the viewer shows the list again. The menu entry reopens the viewer for
                // the same current row.
                Menu(Shown<MailboxListForm>(), "viewToolStripMenuItem");
                Assert.Equal(3, Field<DataGridView>(Shown<ViewMailbox>(), "dgvMails").RowCount);
            }
        }

        [Fact]
        public void ExportWritesTheArchivedItemsInEachFormat()
        {
            using (Workspace ws = new Workspace())
            {
                Archived(ws);
                ClickCell(OpenList(), 2);
                ExportForm export = Shown<ExportForm>();
                foreach (string format in new[] { "rbMsg", "rbEml", "rbPst" })
                {
                    // Each format gets its own folder, so the counts below cannot mix files.
                    string folder = Directory.CreateDirectory(Path.Combine(ws.Folder, format)).FullName;
                    Field<TextBox>(export, "txtExportPath").Text = folder;
                    Field<RadioButton>(export, format).Checked = true;
                    // The export's completion alert is the only check of success here; every
                    // format must report 9 items.
                    Assert.Equal("9 Items Exported.", Alert(() => Press(export, "btnExport")));
                }
                Assert.Contains(Path.Combine(ws.Folder, "rbMsg", "13_mail.msg"), Directory.GetFiles(Path.Combine(ws.Folder, "rbMsg")));
                Assert.Equal(9, Directory.GetFiles(Path.Combine(ws.Folder, "rbMsg")).Length);
                Assert.Equal(9, Directory.GetFiles(Path.Combine(ws.Folder, "rbEml"), "*.eml").Length);
                Assert.StartsWith("From:", File.ReadAllText(Path.Combine(ws.Folder, "rbEml", "13_mail.eml")));
                // The PST format writes a directory named Mailbox_*.pst, with one subdirectory per
                // folder and one text file per mail: 2 in Inbox and 9 in total.
                string pst = Directory.GetDirectories(Path.Combine(ws.Folder, "rbPst"), "Mailbox_*.pst").Single();
                Assert.Equal(2, Directory.GetFiles(Path.Combine(pst, "Inbox"), "*.txt").Length);
                Assert.Equal(9, Directory.GetFiles(pst, "*.txt", SearchOption.AllDirectories).Length);
                Press(export, "btnClose");
                // Closing the export form brings back the visible list.
                Assert.True(Shown<MailboxListForm>().Visible);
            }
        }

        [Fact]
        public void CloseClosesTheList()
        {
            using (Workspace ws = new Workspace())
            {
                MailboxListForm list = OpenList();
                Press(list, "btnCancel");
                // Cancel disposes the list, not just hides it.
                Assert.True(list.IsDisposed);
            }
        }

        [Fact]
        public void EveryJobRefusesWhileArchivingRuns()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                MailboxListForm list = OpenList();
                // The flag is written after the list opens, so each job must check it when
                // clicked, not when the form loads.
                File.WriteAllText(Path.Combine(Workspace.Bin, "ArchivingOn.txt"), "");
                Assert.Equal("Email Archive Magic is Running", Alert(() => Press(list, "btnAdd")));
                foreach (int column in new[] { 1, 2, 3, 5 })
                    Assert.StartsWith("Email Archive Magic is Running", Alert(() => ClickCell(list, column)));
                foreach (string item in new[] { "viewToolStripMenuItem", "exportToolStripMenuItem" })
                    Assert.StartsWith("Email Archive Magic is Running", Alert(() => Menu(list, item)));
                // No job may open a form or leave one open.
                Assert.Same(list, Application.OpenForms.Cast<Form>().Single());
                Assert.Single(Workspace.Query("MailBox", null, "MailboxID").Rows);
            }
        }

        [Fact]
        public void FormsAskForWhatIsMissing()
        {
            using (Workspace ws = new Workspace())
            {
                using (MailboxListForm empty = OpenList())
                    Assert.Equal("Mailbox not Configured.", Alert(() => Menu(empty, "exportToolStripMenuItem")));
                ws.Register();
                MailboxListForm list = OpenList();
                // With a mailbox but none checked, Export asks for a selection instead.
                Assert.Equal("Please Select Mailbox.", Alert(() => Menu(list, "exportToolStripMenuItem")));
                Press(list, "btnAdd");
                ConfigurationForm add = Shown<ConfigurationForm>();
                // Save with empty fields reports the missing name first.
                Assert.Equal("Please Enter Mailbox Name.", Alert(() => Press(add, "btnSave")));
                Field<TextBox>(add, "txtMailboxName").Text = "Again";
                // A path to a folder that does not exist is treated as no path.
                Field<TextBox>(add, "txtMailboxPath").Text = Path.Combine(ws.Folder, "missing");
                Assert.Equal("Please Select Mailbox Path.", Alert(() => Press(add, "btnSave")));
                Field<TextBox>(add, "txtMailboxPath").Text = ws.StorePath;
                // The path already registered is refused, so no second mailbox row is added.
                Assert.Equal("Mailbox Already Configured.", Alert(() => Press(add, "btnSave")));
                Assert.Single(Workspace.Query("MailBox", null, "MailboxID").Rows);
                // Cancel returns to a list, which is found with Shown.
                Press(add, "btnCancel");
                ClickCell(Shown<MailboxListForm>(), 2);
                // Export with the path box left empty asks for a folder.
                Assert.Equal("Please Select Export Folder.", Alert(() => Press(Shown<ExportForm>(), "btnExport")));
            }
        }
    }
}
