/*
 * Shows one mailbox's archived mails in a read-only grid. On load it joins the Email and Folder
 * rows for the mailbox ID, newest first, and binds them. Open, or a double-click on a row, builds
 * the stored .msg path from the MailStore setting and the hidden EmailID and passes it to the
 * engine's AddMsgToOutlook. Errors are logged and shown, and closing the form brings back the
 * mailbox list.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using ADX_Outlook_Advanced_Search_CS;
using PrinoVex.Archiving.Engine;
using PrinoVex.Gadgets;

namespace PrinoVex.Archiving.UI
{
    /// <summary>
    /// Lists the archived mails of one mailbox; opening one puts its stored .msg into the default store.
    /// </summary>
    public class ViewMailbox : Form
    {
        private PSTArchiveEngine m_objArchiveEngine = new PSTArchiveEngine();
        private DataGridView dgvMails;
        private Button btnOpen, btnClose;
        private Label lblMailbox;

        public ViewMailbox(string mailboxPath, string mailboxId)
        {
            InitializeComponent();
            lblMailbox.Text = mailboxPath;
            // Bound once the form loads, as the mailbox list is, so the column settings stay.
            this.Load += delegate { fillMails(mailboxId); };
        }

        private void fillMails(string mailboxId)
        {
            string[] columns = { "Email.EmailID", "Email.SenderEmailAddress", "Email.[To]", "Email.Subject", "Email.ReceivedTime", "Email.Size", "Folder.FolderPath" };
            // Parsing keeps the ID numeric; the ORDER BY clause is carried in the condition text
            // after the filter.
            string condition = "Folder.MailboxID = " + long.Parse(mailboxId) + " order by Email.ReceivedTime desc";
            // The grid's columns take the result's unprefixed names, which the next lines use.
            dgvMails.DataSource = m_objArchiveEngine.ReadFromDatabase("Email INNER JOIN Folder ON Email.FolderID = Folder.FolderID", columns, condition).Tables[0];
            // Hidden but kept, because Open reads the mail ID from it.
            dgvMails.Columns["EmailID"].Visible = false;
            dgvMails.Columns["SenderEmailAddress"].HeaderText = "From";
            dgvMails.Columns["ReceivedTime"].HeaderText = "Received";
            dgvMails.Columns["FolderPath"].HeaderText = "Folder";
        }

        private void InitializeComponent()
        {
            this.lblMailbox = new Label();
            this.lblMailbox.Dock = DockStyle.Top;
            this.lblMailbox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblMailbox.Height = 24;
            this.dgvMails = new DataGridView();
            this.dgvMails.AllowUserToAddRows = false;
            this.dgvMails.AllowUserToDeleteRows = false;
            this.dgvMails.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvMails.BackgroundColor = System.Drawing.Color.White;
            this.dgvMails.Dock = DockStyle.Fill;
            this.dgvMails.MultiSelect = false;
            this.dgvMails.ReadOnly = true;
            this.dgvMails.RowHeadersVisible = false;
            this.dgvMails.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvMails.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvMails_CellDoubleClick);
            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 41;
            this.btnOpen = ConfigurationForm.addButton(buttons, "Open", 4, 9, btnOpen_Click);
            this.btnClose = ConfigurationForm.addButton(buttons, "Close", 97, 9, btnClose_Click);
            this.Controls.Add(this.dgvMails);
            this.Controls.Add(buttons);
            this.Controls.Add(this.lblMailbox);
            this.ClientSize = new System.Drawing.Size(943, 298);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "View Mailbox";
            this.FormClosed += new FormClosedEventHandler(this.ViewMailbox_FormClosed);
        }

        private void dgvMails_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The header row has index -1 and is ignored.
            if (e.RowIndex >= 0)
            {
                btnOpen_Click(null, null);
            }
        }

        // The engine saved each mail as MailStore + EmailID + "_mail.msg".
        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                // MultiSelect is off with full-row selection, so at most one row is selected; with
                // none selected nothing opens.
                if (dgvMails.SelectedRows.Count == 0)
                {
                    Util.ShowAlert("QUARENOR", "Email Archive Magic", "Please Select Mail.", Choice.OK, IconType.None);
                    return;
                }
                string mailStore = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["MailStore"].Value;
                // EmailID 42 gives MailStore + "42_mail.msg"; only the mail store is used,
                // whatever the item's folder.
                m_objArchiveEngine.AddMsgToOutlook(mailStore + dgvMails.SelectedRows[0].Cells["EmailID"].Value + "_mail.msg");
            }
            catch (Exception ex)
            {
                MailboxListForm.m_objLogFile.Error(DateTime.Now + "ViewMailbox    ->  btnOpen_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                Util.ShowAlert("QUARENOR", "Email Archive Magic", "Mail not Opened: " + ex.Message, Choice.OK, IconType.None);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ViewMailbox_FormClosed(object sender, FormClosedEventArgs e)
        {
            ConfigurationForm.ShowMailboxList();
        }
    }
}
