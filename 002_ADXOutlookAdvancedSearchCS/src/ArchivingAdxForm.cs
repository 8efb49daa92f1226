/*
 * Collects the search words and an optional received-date range into a Filter, asks
 * PSTArchiveEngine.SearchStore for the first page of matches, newest first, and hands the
 * resulting DataTable to AddinModule.populateSearchResult. That method fills the grid by the
 * column names set up in InitializeComponent, so those names must match what it writes. The
 * Mailboxes button opens the mailbox list, and DoPaint recolours the search bar when the Office
 * scheme changes. A failed search is logged through the module's log file and the cursor is put
 * back either way.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.MSO;
using PrinoVex.Archiving;
using PrinoVex.Archiving.Engine;

namespace ADX_Outlook_Advanced_Search_CS
{
    /// <summary>
    /// The search pane shown in the folder's web view. It searches the archive through the engine
    /// and leaves filling the grid to AddinModule.populateSearchResult.
    /// </summary>
    public class ArchivingAdxForm : AddinExpress.OL.ADXOlForm
    {
        // Rows one search asks of the database and of the index.
        private const string PageSize = "100";
        /// <summary>
        /// Public so AddinModule can read the rows; it is null until the first search and replaced
        /// by each later one.
        /// </summary>
        public DataTable searchResultDataTable;
        public Label lblDisplayCount;
        public DataGridView dgvSearchResults;
        private Panel panelSearch;
        private TextBox txtSearch;
        private CheckBox chkDateRange;
        private DateTimePicker dtpFrom, dtpTo;
        private Button btnSearch, btnMailboxes;

        public ArchivingAdxForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panelSearch = new Panel();
            this.panelSearch.Dock = DockStyle.Top;
            this.panelSearch.Height = 36;
            this.txtSearch = new TextBox();
            this.txtSearch.SetBounds(8, 8, 200, 20);
            this.chkDateRange = new CheckBox();
            this.chkDateRange.Text = "Received from";
            this.chkDateRange.SetBounds(216, 8, 105, 20);
            this.dtpFrom = new DateTimePicker();
            this.dtpTo = new DateTimePicker();
            this.dtpFrom.Format = this.dtpTo.Format = DateTimePickerFormat.Short;
            this.dtpFrom.SetBounds(322, 8, 100, 20);
            this.dtpTo.SetBounds(428, 8, 100, 20);
            this.btnSearch = new Button();
            this.btnSearch.Text = "Search";
            this.btnSearch.SetBounds(536, 6, 75, 23);
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            this.btnMailboxes = new Button();
            this.btnMailboxes.Text = "Mailboxes";
            this.btnMailboxes.SetBounds(617, 6, 80, 23);
            this.btnMailboxes.Click += new EventHandler(this.btnMailboxes_Click);
            this.lblDisplayCount = new Label();
            this.lblDisplayCount.Text = "Displaying: 0";
            this.lblDisplayCount.SetBounds(705, 10, 120, 20);
            this.panelSearch.Controls.AddRange(new Control[] { this.txtSearch, this.chkDateRange, this.dtpFrom, this.dtpTo, this.btnSearch, this.btnMailboxes, this.lblDisplayCount });
            this.AcceptButton = this.btnSearch;
            // The columns populateSearchResult fills, by name; the last four are kept for the row
            // but not shown.
            this.dgvSearchResults = new DataGridView();
            this.dgvSearchResults.Dock = DockStyle.Fill;
            this.dgvSearchResults.AllowUserToAddRows = false;
            this.dgvSearchResults.ReadOnly = true;
            this.dgvSearchResults.RowHeadersVisible = false;
            this.dgvSearchResults.BackgroundColor = Color.White;
            foreach (string name in new string[] { "Importance", "Type", "HasAttachment" })
            {
                DataGridViewImageColumn icon = new DataGridViewImageColumn();
                icon.Name = name;
                icon.HeaderText = "";
                icon.Width = 24;
                this.dgvSearchResults.Columns.Add(icon);
            }
            string[,] textColumns = { { "From", "From" }, { "To", "To" }, { "Subject", "Subject" }, { "Received", "Received" },
                { "Size", "Size" }, { "FolderPath", "Folder" }, { "HTMLBody", "Body" }, { "FolderType", "" }, { "MailboxID", "" },
                { "EmailID", "" }, { "emailFromAttachment", "" } };
            for (int i = 0; i < textColumns.GetLength(0); i++)
            {
                this.dgvSearchResults.Columns.Add(textColumns[i, 0], textColumns[i, 1]);
                this.dgvSearchResults.Columns[textColumns[i, 0]].Visible = textColumns[i, 1] != "";
            }
            this.dgvSearchResults.Columns["HTMLBody"].Width = 300;
            this.Controls.Add(this.dgvSearchResults);
            this.Controls.Add(this.panelSearch);
            this.Text = "Archive Search";
            this.ClientSize = new Size(900, 400);
        }

        // Searches the archived mail for the words, within the received dates when the range is
        // checked, newest first.
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Filter filter = new Filter();
                filter.ToBeSearched = txtSearch.Text.Trim();
                if (chkDateRange.Checked)
                {
                    // Both ends cover whole days: the same day in both pickers gives 00:00:00
                    // through 23:59:59 of that day.
                    filter.SetFromDate(dtpFrom.Value.ToString("yyyy-MM-dd") + " 00:00:00");
                    filter.SetToDate(dtpTo.Value.ToString("yyyy-MM-dd") + " 23:59:59");
                }
                // The grid is cleared before the search, so a search that throws leaves it empty.
                dgvSearchResults.Rows.Clear();
                // Offset "0" and PageSize ask for the first 100 matches only.
                searchResultDataTable = new PSTArchiveEngine().SearchStore(filter, PrinoVex.Archiving.SortOrder.desc, "0", PageSize);
                // An empty result only resets the count.
                if (searchResultDataTable != null && searchResultDataTable.Rows.Count > 0)
                    ((AddinModule)AddinModule).populateSearchResult();
                else
                    lblDisplayCount.Text = "Displaying: 0";
            }
            catch (Exception exp)
            {
                // The error is only logged; the user sees no message.
                ADX_Outlook_Advanced_Search_CS.AddinModule.m_objLogFile.Error(DateTime.Now + "ArchivingAdxForm    ->  btnSearch_Click    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            // Reached after both success and a caught error, since the catch does not rethrow.
            Cursor.Current = Cursors.Default;
        }

        private void btnMailboxes_Click(object sender, EventArgs e)
        {
            new MailboxListForm().Show();
        }

        // Colours the search bar after the Office colour scheme.
        public void DoPaint(OfficeColorScheme scheme)
        {
            // Black gives dark grey, Silver a grey-blue, and every other scheme light blue; the
            // text turns white only on Black.
            Color back = scheme == OfficeColorScheme.Black ? Color.FromArgb(83, 83, 83)
                : scheme == OfficeColorScheme.Silver ? Color.FromArgb(208, 212, 221) : Color.FromArgb(191, 219, 255);
            panelSearch.BackColor = back;
            panelSearch.ForeColor = scheme == OfficeColorScheme.Black ? Color.White : Color.Black;
            // Passing true repaints the child controls as well, so they pick up the new colours.
            panelSearch.Invalidate(true);
        }
    }
}
