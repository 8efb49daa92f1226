/*
 * Lists the configured mailboxes from the MailBox table in a grid and sends the user's clicks to
 * edit, export, delete or view one of them. The grid keeps four designer columns at indexes 0 to
 * 3: the checkbox and the edit, export and delete icons. fillDataGrid adds the bound table columns
 * behind them, so the handlers read the mailbox id and path by fixed positions. A cell click first
 * checks only the clicked row's box, and the edit, export and delete handlers test that box before
 * acting. Add, edit, export, delete and view each first look for an ArchivingOn.txt file next to
 * the executable; while it exists they only show a running alert. All database work goes through
 * one PSTArchiveEngine, and export gathers the rows of seven item tables into one table for the
 * export form.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using PrinoVex.Gadgets;
using PrinoVex.Archiving.Engine;
using PrinoVex.Archiving;
using PrinoVex.Archiving.UI;
using System.Collections;
using System.Configuration;
using System.IO;
using log4net.Config;
using log4net;

namespace ADX_Outlook_Advanced_Search_CS
{
    public partial class MailboxListForm : Form
    {
        /// <summary>
        /// Created in the constructor and shared by fillDataGrid, getData and btnDelete_Click for
        /// every grid read, export read and delete batch.
        /// </summary>
        private PSTArchiveEngine m_objArchiveEngine = null;
        /// <summary>
        /// Static, so the static merge can log through it as well as the instance methods. Each
        /// catch block writes the time, the method path, the stack trace and the message, then
        /// throws the exception on to the caller.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("");
        /* Configuration of the running executable */
        private System.Configuration.Configuration m_objConfig;
        /* OutlookAddinName read from the configuration */
        private string m_strOutlookAddinName;

        /// <summary>
        /// Constructor function
        /// </summary>
        public MailboxListForm()
        {
            /* Configures log4net from the application configuration */
            XmlConfigurator.Configure();
            /* Opens the configuration of the running executable */
            m_objConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            /* Reads the OutlookAddinName setting */
            m_strOutlookAddinName = m_objConfig.AppSettings.Settings["OutlookAddinName"].Value;
            /* Initializes all the controls of the form */
            InitializeComponent();

            /* The form title is the add-in name */
            this.Text = m_strOutlookAddinName;

            /* This will load data to the datagrid for displaying all the mailboxes created until now */
            m_objArchiveEngine = new PSTArchiveEngine();
            // Runs after InitializeComponent, because the designer columns (checkbox, edit,
            // export, delete) must already sit at indexes 0 to 3 before the bound columns are
            // added behind them. The grid binds its data source again when its window is made,
            // which drops the column settings, so it is filled once the form loads.
            this.Load += delegate { fillDataGrid(); };
        }

        // Function to add new Mailbox for Archiving
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // While this flag file exists in the application's base directory, the method
                // opens nothing and only shows an alert.
                FileInfo archivingFlag = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");


                if (archivingFlag.Exists == false)
                {
                    // The list is hidden, not closed, and pending window messages are processed
                    // before ConfigurationForm is built, so the list leaves the screen first. The
                    // new form is shown modeless.
                    this.Hide();
                    Application.DoEvents();
                    ConfigurationForm configurationForm = new ConfigurationForm();
                    configurationForm.Show();
                }
                else
                {
                   Util.ShowAlert("QUARENOR", "Email Archive Magic", "Email Archive Magic is Running", Choice.OK, IconType.None);
                    return;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxListForm    ->  btnAdd_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }


        //Function to fill DataGrid using the PSTArchiveEngine object 
        private void fillDataGrid()
        {
            try
            {
                // In this order MailboxID is the first bound column and MailboxPath the fourth.
                // Behind the four designer columns that gives positions 4 and 7, the positions the
                // handlers below read.
                string[] columns = new string[] { "MailboxID" ,"MailboxName", "Description", "MailboxPath", "CreatedOn", "LastArchivedOn",
                "Frequency","DeleteMail","ExcludeFolders","IncludeFolders"

                };
                // No condition is passed. The grid generates one column for each column of the
                // returned table and places them behind the designer columns.
                DataSet mailboxData = m_objArchiveEngine.ReadFromDatabase("MailBox", columns, null);
                MailBoxListDataGrid.DataSource = mailboxData.Tables[0];
                // Shows a two-digit day, the abbreviated month name, a four-digit year and a
                // 24-hour time with seconds.
                MailBoxListDataGrid.Columns["LastArchivedOn"].DefaultCellStyle.Format = "dd MMM, yyyy HH:mm:ss";
                MailBoxListDataGrid.Columns["CreatedOn"].DefaultCellStyle.Format = "dd MMM, yyyy HH:mm:ss";
                // Indexes 0 to 3 are the designer's checkbox and three icon columns. They are
                // narrowed to 20 and 30 pixels, and the bound columns are sized by name.
                MailBoxListDataGrid.Columns[0].Width = 20;
                MailBoxListDataGrid.Columns[1].Width = 30;
                MailBoxListDataGrid.Columns[2].Width = 30;
                MailBoxListDataGrid.Columns[3].Width = 30;
                // Only MailboxName, MailboxPath, LastArchivedOn and Frequency stay visible. The
                // hidden columns still hold their values, such as MailboxID for delete and export.
                MailBoxListDataGrid.Columns["MailboxID"].Visible = false;
                MailBoxListDataGrid.Columns["ExcludeFolders"].Visible = false;
                MailBoxListDataGrid.Columns["IncludeFolders"].Visible = false;
                MailBoxListDataGrid.Columns["DeleteMail"].Visible = false;
                MailBoxListDataGrid.Columns["Description"].Visible = false;
                MailBoxListDataGrid.Columns["CreatedOn"].Visible = false;
                MailBoxListDataGrid.Columns["MailboxName"].HeaderText = "MailBox Name";
                MailBoxListDataGrid.Columns["MailboxPath"].HeaderText = "Path";
                MailBoxListDataGrid.Columns["CreatedOn"].HeaderText = "Creation Date";
                MailBoxListDataGrid.Columns["Frequency"].HeaderText = "Archiving Frequency";
                MailBoxListDataGrid.Columns["Frequency"].Width = 150;
               
                MailBoxListDataGrid.Columns["LastArchivedOn"].HeaderText = "Archived Time";
                // Runs from 1 to columns.Length, that is indexes 1 to 10: the three icon columns
                // and the bound columns MailboxID through Frequency. Column 0, the checkbox, stays
                // editable.
                for (int columnIndex = 1; columnIndex <= columns.Length; columnIndex++)
                {
                    MailBoxListDataGrid.Columns[columnIndex].ReadOnly = true;
                }
                // For each loaded row, the three icon cells get a tooltip and their column's own
                // image as the cell value.
                for (int rowIndex = 0; rowIndex < MailBoxListDataGrid.Rows.Count; rowIndex++)
                {
                    MailBoxListDataGrid["EditMailbox", rowIndex].ToolTipText = "Edit Mailbox";
                    MailBoxListDataGrid["ExportMailbox", rowIndex].ToolTipText = "Export Mailbox";
                    MailBoxListDataGrid["deleteMailbox", rowIndex].ToolTipText = "Delete Mailbox";
                    // Mono draws an empty image cell as an error mark instead of the column's image.
                    MailBoxListDataGrid["EditMailbox", rowIndex].Value = EditMailbox.Image;
                    MailBoxListDataGrid["ExportMailbox", rowIndex].Value = ExportMailbox.Image;
                    MailBoxListDataGrid["deleteMailbox", rowIndex].Value = deleteMailbox.Image;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxListForm    ->  fillDataGrid    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        // Returns the mailbox id as a number for use in a query, or NULL when it is not a number.
        private static string ToSqlNumber(string value)
        {
            // NumberStyles.Integer allows surrounding white space and a leading sign under the
            // invariant culture. So " 42" gives "42" and "-7" gives "-7". Text, an empty string,
            // null, or a number outside the range of long gives NULL, and a SQL comparison such as
            // MailboxID = NULL matches no row.
            long number;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        // Function to delete data from DataBase.
        private void btnDelete_Click(object sender, EventArgs e)
        {
            string query = null;
            // Reached from MailBoxListDataGrid_CellClick when a cell of the delete icon column is
            // clicked.
            FileInfo archivingFlag = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
            try
            {
                if (archivingFlag.Exists == false)
                {
                    // Cell 0 is the row checkbox, which MailBoxListDataGrid_CellClick keeps
                    // checked only on the clicked row. An empty list has no cell to read.
                    if (MailBoxListDataGrid.RowCount > 0 && Convert.ToBoolean(MailBoxListDataGrid.SelectedCells[0].Value) == true)
                    {
                        // Nothing is deleted unless the user answers Yes.
                        if (Util.ShowAlert("QUARENOR", "Email Archive Magic", "Are You Sure You Want To Delete?", Choice.YESNO, IconType.Question) == DialogResult.Yes)
                        {
                            // Position 4 is read as the MailboxID. An empty cell holds DBNull,
                            // whose text is empty, so ToSqlNumber turns it into NULL.
                            string mailboxId = ToSqlNumber(MailBoxListDataGrid.SelectedCells[4].Value.ToString());
                            // The Email statement comes first because its subquery finds the
                            // mailbox's emails through the Folder rows. The third statement
                            // removes those rows; after it, the subquery would find no folder and
                            // the emails would stay.
                            query = "DELETE from Email where folderID in (select Folder.folderID FROM Folder where Folder.MailboxID = "
                                + mailboxId + ");DELETE from Mailbox where MailboxID = " + mailboxId + ";DELETE FROM Folder where Folder.MailboxID = " + mailboxId
                                + ";DELETE FROM ArchivedHistory where ArchivedHistory.MailboxID =  " + mailboxId + ";";
                            // Once the folders are gone, the mailbox's notes, contacts, calendar,
                            // journal, tasks and distribution lists are the rows whose folder no
                            // longer exists, and its attachments those whose email no longer exists.
                            query += "DELETE FROM Attachments where EmailID not in (select EmailID FROM Email);";
                            // These orphan clean-ups are not limited to this mailbox. They also
                            // remove the rows of any other mailbox whose folder no longer exists.
                            foreach (string itemTable in new string[] { "Notes", "Contact", "Calender", "Journal", "Tasks", "DistributionList" })
                                query += "DELETE FROM " + itemTable + " where FolderID not in (select FolderID FROM Folder);";
                            // All statements go to the engine as one semicolon-separated batch.
                            // The grid is then reloaded so the deleted mailbox leaves the list.
                            m_objArchiveEngine.ExecuteQueryFromDatabase(new System.Text.StringBuilder(query));
                            fillDataGrid();
                        }
                    }
                    else
                    {
                        // Reached when the grid is empty or the first selected cell is not
                        // checked.
                        Util.ShowAlert("QUARENOR", "Email Archive Magic", "Please Select Mailbox.", Choice.OK, IconType.None);
                        return;
                    }

                }
                else
                {
                   Util.ShowAlert("QUARENOR", "Email Archive Magic", "Email Archive Magic is Running", Choice.OK, IconType.None);
                    return;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxListForm    ->  btnDelete_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns one row per EntryID of the given item table for the mailbox, joined to its
        /// Folder row, with the latest LastModificationTime of that entry. For Email and EmailID
        /// the columns are Email.EmailID, Folder.FolderPath, Folder.MailboxID, Folder.FolderType
        /// and max(Email.LastModificationTime), grouped by Email.EntryID.
        /// </summary>
        private DataTable getData(string mailboxId, string tableName, string idColumn)
        {
            DataTable result = null;
            try
            {
                string[] columns = new string[] { tableName + "." + idColumn, "Folder.FolderPath", "Folder.MailboxID", "Folder.FolderType", "max(" + tableName + ".LastModificationTime)" };
                // The group by clause travels in the condition string right after the mailbox
                // filter. A non-numeric id becomes NULL here and yields no rows.
                string condition = "Folder.MailboxID = " + ToSqlNumber(mailboxId) + " group by " + tableName + ".EntryID";
                string source = tableName + " INNER JOIN Folder ON " + tableName + ".FolderID = Folder.FolderID";
                DataSet data = m_objArchiveEngine.ReadFromDatabase(source, columns, condition);
                result = data.Tables[0];
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxList    ->  getData    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
            return result;
        }


        /// <summary>
        /// Appends the rows of source to target and returns target. On the first call target is
        /// null, so the source table itself becomes the result and later calls add to it. Rows are
        /// copied by position through ItemArray, so each source must have the same five-column
        /// layout that getData builds.
        /// </summary>
        private static DataTable merge(DataTable target, DataTable source)
        {
            DataTable merged = null;

            try
            {
                if (target != null)
                {
                    // BeginLoadData turns off notifications, index upkeep and constraint checks
                    // until EndLoadData. LoadDataRow with true updates a row with a matching
                    // primary key if the table has one, otherwise it appends, and it marks the row
                    // unchanged.
                    target.BeginLoadData();
                    foreach (DataRow row in source.Rows)
                    {
                        target.LoadDataRow(row.ItemArray, true);
                    }
                    target.EndLoadData();
                }
                else
                {
                    target = source;
                }
                merged = target;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxList    ->  merge    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
            return merged;
        }

        // Function to edit MailBox from DataBase.
        private void editBtn_Click(object sender, EventArgs e)
        {
            // Reached from MailBoxListDataGrid_CellClick when a cell of the edit icon column is
            // clicked.
            FileInfo archivingFlag = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
            try
            {
                if (archivingFlag.Exists == false)
                {
                    // On an empty grid nothing happens and no alert is shown.
                    if (MailBoxListDataGrid.RowCount > 0)
                    {
                        if (Convert.ToBoolean(MailBoxListDataGrid.SelectedCells[0].Value) == true)
                        {
                            // The whole selected row goes to EditMailBox, and this list is closed
                            // rather than hidden.
                            DataGridViewRow selectedRow = MailBoxListDataGrid.SelectedRows[0];
                            PrinoVex.Archiving.UI.EditMailBox editForm = new EditMailBox(selectedRow);
                            editForm.Show();
                            Close();
                        }
                        else
                        {
                            Util.ShowAlert("QUARENOR", "Email Archive Magic", "Please Select MailBox.", Choice.OK, IconType.None);
                            return;
                        }
                    }
                }
                else
                {
                  Util.ShowAlert("QUARENOR", "Email Archive Magic", "Email Archive Magic is Running", Choice.OK, IconType.None);
                    return;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxList    ->  editBtn_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        // Event for cell click on datagrid view.
        private void MailBoxListDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Leaves only the clicked row's checkbox set, so the handlers below find the
                // clicked row checked when they test cell 0. For a click in row 2 of 5, rows 0, 1,
                // 3 and 4 are cleared and row 2 is checked.
                int clickedRow = e.RowIndex;
                for (int rowIndex = 0; rowIndex < MailBoxListDataGrid.Rows.Count; rowIndex++)
                {
                    if (rowIndex == clickedRow)
                    {
                        MailBoxListDataGrid.Rows[rowIndex].Cells[0].Value = true;
                    }
                    else
                    {
                        MailBoxListDataGrid.Rows[rowIndex].Cells[0].Value = false;
                    }
                }
                // A header click, e.g. to sort, only clears the checks: it opens no mailbox and
                // runs no job.
                if (clickedRow < 0)
                {
                    return;
                }
                // e.ColumnIndex is the column's index in Columns, and dragging headers does not
                // change it. Any bound column (4 and up) opens the mailbox view, and 1 to 3 run
                // edit, export and delete. A click on 0, the checkbox itself, does nothing more.
                if (e.ColumnIndex > 3)
                {
                    FileInfo archivingFlag = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");

                    if (archivingFlag.Exists == false)
                    {
                        if (MailBoxListDataGrid.RowCount > 0)
                        {
                            // Positions 7 and 4 are read as MailboxPath and MailboxID. A mailbox
                            // with an empty path opens nothing and shows no alert.
                            string mailboxPath = MailBoxListDataGrid.SelectedCells[7].Value.ToString();
                            string mailboxId = MailBoxListDataGrid.SelectedCells[4].Value.ToString();
                            if (mailboxPath != "")
                            {
                                // The view form is shown modeless and this list is only hidden,
                                // not closed.
                                ViewMailbox viewForm = new ViewMailbox(mailboxPath, mailboxId);
                                viewForm.Show();
                                this.Hide();
                            }
                        }
                        else
                        {
                            Util.ShowAlert("QUARENOR", "Email Archive Magic", "Mailbox not Configured", Choice.OK, IconType.None);
                            return;
                        }
                    }
                    else
                    {
                        Util.ShowAlert("QUARENOR", "Email Archive Magic", "Email Archive Magic is Running.", Choice.OK, IconType.None);
                            return;
             
                    }
                }
                else if (e.ColumnIndex == 1)
                {
                    editBtn_Click(null, null);
                }
                else if (e.ColumnIndex == 2)
                {
                    exportToolStripMenuItem_Click(null, null);
                }
                else if (e.ColumnIndex == 3)
                {
                    btnDelete_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxList    ->  MailBoxListDataGrid_CellClick    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        // Event for mouse click on Cell of Datagrid.
        private void MailBoxListDataGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxListForm    ->  MailBoxListDataGrid_CellMouseClick    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        // Function to export the selected mailbox.
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the seven database reads. It is set back in the catch block
            // and after the normal path ends.
            Cursor.Current = Cursors.WaitCursor;
            FileInfo archivingFlag = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
            try
            {
                if (archivingFlag.Exists == false)
                {
                    DataTable exportData = null;
                    DataTable itemData = null;
                    // The first half of this test lets an empty grid through, so SelectedCells is
                    // not read on it. Such a grid then reaches the Mailbox not Configured alert
                    // below.
                    if (MailBoxListDataGrid.RowCount == 0 || Convert.ToBoolean(MailBoxListDataGrid.SelectedCells[0].Value) == true)
                    {
                        if (MailBoxListDataGrid.RowCount > 0)
                        {
                            string mailboxId = MailBoxListDataGrid.SelectedCells[4].Value.ToString();
                            // Seven item tables are read in a fixed order, Email first. The Email
                            // table returned by the first merge takes in the rows of the other
                            // six, so the export table keeps its column names.
                            itemData = getData(mailboxId, "Email", "EmailID");
                            exportData = merge(exportData, itemData);
                            itemData = getData(mailboxId, "Notes", "NotesID");
                            exportData = merge(exportData, itemData);
                            itemData = getData(mailboxId, "Contact", "ContactsID");
                            exportData = merge(exportData, itemData);
                            itemData = getData(mailboxId, "Calender", "CalenderID");
                            exportData = merge(exportData, itemData);
                            itemData = getData(mailboxId, "Journal", "JournalID");
                            exportData = merge(exportData, itemData);
                            itemData = getData(mailboxId, "Tasks", "TaskID");
                            exportData = merge(exportData, itemData);
                            itemData = getData(mailboxId, "DistributionList", "DistributionListID");
                            exportData = merge(exportData, itemData);
                            // The export form gets the mailbox id as the only key of a Hashtable
                            // whose value is null, together with the merged rows and an empty
                            // string.
                            Hashtable mailboxes = new Hashtable();
                            mailboxes.Add(mailboxId, null);
                            PrinoVex.Archiving.UI.ExportForm exportForm = new PrinoVex.Archiving.UI.ExportForm(mailboxes, exportData, "");
                            exportForm.Show();
                            this.Hide();
                        }
                        else
                        {
                            Util.ShowAlert("QUARENOR", "Email Archive Magic", "Mailbox not Configured.", Choice.OK, IconType.None);
                            return;

                        }

                    }
                    else
                    {
                        Util.ShowAlert("QUARENOR", "Email Archive Magic", "Please Select Mailbox.", Choice.OK, IconType.None);
                            return;
                    }
                }
                else
                {
                    Util.ShowAlert("QUARENOR", "Email Archive Magic", "Email Archive Magic is Running.", Choice.OK, IconType.None);
                            return;
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                m_objLogFile.Error(DateTime.Now + "MailboxListForm    ->  exportToolStripMenuItem_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
            Cursor.Current = Cursors.Default;
        }

        // Function to open ViewMailbox form  on View Click
        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same checks and opens the same form as the bound-column branch of
                // MailBoxListDataGrid_CellClick, but is reached from the View item of the grid's
                // context menu. It does not test the row checkbox.
                FileInfo archivingFlag = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");

                if (archivingFlag.Exists == false)
                {
                    if (MailBoxListDataGrid.RowCount > 0)
                    {
                        string mailboxPath = MailBoxListDataGrid.SelectedCells[7].Value.ToString();
                        string mailboxId = MailBoxListDataGrid.SelectedCells[4].Value.ToString();
                        if (mailboxPath != "")
                        {
                            PrinoVex.Archiving.UI.ViewMailbox viewForm = new ViewMailbox(mailboxPath, mailboxId);
                            viewForm.Show();
                            this.Hide();
                        }
                    }
                    else
                    {
                        Util.ShowAlert("QUARENOR", "Email Archive Magic", "Mailbox not Configured", Choice.OK, IconType.None);
                            return;
                        
                    }
                }
                else
                {
                    Util.ShowAlert("QUARENOR", "Email Archive Magic", "Email Archive Magic is Running.", Choice.OK, IconType.None);
                            return;
                    
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxListForm    ->  viewToolStripMenuItem_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        //Event on the Close button of form
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Reached from the Close button in the bottom panel. It closes only this list, and
                // forms already opened from it with Show stay open.
                this.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now + "MailboxListForm    ->  btnCancel_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }
    }
}
