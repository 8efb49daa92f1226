/*
 * Adds a mailbox: the form collects name, description, a .pst file or folder path, frequency, a
 * delete flag and include and exclude folder lists, checks them in btnSave_Click and passes them
 * to saveMailbox. Adding and editing share that path, with two virtual hooks: mailboxIdBeingEdited
 * lets the duplicate-path check skip the row being edited, and saveMailbox decides between
 * inserting and updating. Closing the form by any route calls ShowMailboxList. addButton is also
 * used by the other mailbox forms to lay out their buttons.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ADX_Outlook_Advanced_Search_CS;
using PrinoVex.Archiving.Engine;
using PrinoVex.Gadgets;

namespace PrinoVex.Archiving.UI
{
    /// <summary>
    /// Registers a new mailbox; EditMailBox reuses its fields to change one.
    /// </summary>
    public class ConfigurationForm : Form
    {
        /// <summary>
        /// Protected so EditMailBox saves through the same engine.
        /// </summary>
        protected PSTArchiveEngine m_objArchiveEngine = new PSTArchiveEngine();
        protected TextBox txtMailboxName, txtDescription, txtMailboxPath, txtIncludeFolders, txtExcludeFolders;
        protected ComboBox cmbFrequency;
        protected CheckBox chkDeleteMail;
        protected Button btnSave, btnCancel, btnBrowse;

        public ConfigurationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Labels sit every 30 pixels from y = 15 and addTextBox puts each field 3 pixels higher on
        /// the same row; row 2 lands at y = 72, beside Browse at 70, and the frequency box at 102
        /// takes row 3.
        /// </summary>
        private void InitializeComponent()
        {
            string[] captions = { "Mailbox Name", "Description", "Mailbox Path", "Archiving Frequency", "Include Folders", "Exclude Folders" };
            for (int row = 0; row < captions.Length; row++)
            {
                Label label = new Label();
                label.Text = captions[row];
                label.Location = new System.Drawing.Point(12, 15 + row * 30);
                label.Size = new System.Drawing.Size(130, 20);
                this.Controls.Add(label);
            }
            this.txtMailboxName = addTextBox(0);
            this.txtDescription = addTextBox(1);
            this.txtMailboxPath = addTextBox(2);
            this.txtMailboxPath.Width = 215;
            this.btnBrowse = addButton(this, "Browse...", 365, 70, btnBrowse_Click);
            this.cmbFrequency = new ComboBox();
            this.cmbFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            // The agent adds the frequency to LastArchivedOn as an SQLite datetime modifier.
            this.cmbFrequency.Items.AddRange(new object[] { "1 days", "7 days", "15 days", "30 days" });
            this.cmbFrequency.SelectedIndex = 1;
            this.cmbFrequency.Location = new System.Drawing.Point(145, 102);
            this.cmbFrequency.Width = 120;
            this.Controls.Add(this.cmbFrequency);
            // Folder lists are full folder paths separated by commas, as the agent splits them.
            this.txtIncludeFolders = addTextBox(4);
            this.txtExcludeFolders = addTextBox(5);
            this.chkDeleteMail = new CheckBox();
            this.chkDeleteMail.Text = "Delete mails after archiving";
            this.chkDeleteMail.Location = new System.Drawing.Point(145, 195);
            this.chkDeleteMail.Width = 300;
            this.Controls.Add(this.chkDeleteMail);
            this.btnSave = addButton(this, "Save", 145, 225, btnSave_Click);
            this.btnCancel = addButton(this, "Cancel", 240, 225, btnCancel_Click);
            this.AcceptButton = this.btnSave;
            this.ClientSize = new System.Drawing.Size(465, 262);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add Mailbox";
            this.FormClosed += new FormClosedEventHandler(this.ConfigurationForm_FormClosed);
        }

        /// <summary>
        /// The field's top is 12 + 30 × row, so row 4 sits at y = 132.
        /// </summary>
        private TextBox addTextBox(int row)
        {
            TextBox box = new TextBox();
            box.Location = new System.Drawing.Point(145, 12 + row * 30);
            box.Width = 305;
            this.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Internal and static so the export and view forms build their 87 × 23 buttons the same
        /// way; the handler is attached before the button is added to its parent.
        /// </summary>
        internal static Button addButton(Control parent, string text, int x, int y, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Location = new System.Drawing.Point(x, y);
            button.Size = new System.Drawing.Size(87, 23);
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Outlook Data File (*.pst)|*.pst|All Files (*.*)|*.*";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                txtMailboxPath.Text = dialog.FileName;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string path = txtMailboxPath.Text.Trim();
                if (txtMailboxName.Text.Trim() == "")
                {
                    Util.ShowAlert("QUARENOR", "Email Archive Magic", "Please Enter Mailbox Name.", Choice.OK, IconType.None);
                    return;
                }
                // Either an existing file or an existing folder is accepted.
                if (!File.Exists(path) && !Directory.Exists(path))
                {
                    Util.ShowAlert("QUARENOR", "Email Archive Magic", "Please Select Mailbox Path.", Choice.OK, IconType.None);
                    return;
                }
                // The agent finds a mailbox by its path, so one path is registered once.
                foreach (DataRow row in m_objArchiveEngine.ReadFromDatabase("MailBox", new string[] { "MailboxID", "MailboxPath" }, null).Tables[0].Rows)
                {
                    // Paths match case-insensitively. Excluding the edited row's own ID lets an
                    // edit keep its path; when adding, the hook returns null, which no ID string
                    // equals, so any matching row blocks the save.
                    if (row["MailboxPath"].ToString().ToUpper() == path.ToUpper() && row["MailboxID"].ToString() != mailboxIdBeingEdited())
                    {
                        Util.ShowAlert("QUARENOR", "Email Archive Magic", "Mailbox Already Configured.", Choice.OK, IconType.None);
                        return;
                    }
                }
                // Order: name, description, path, frequency, "True"/"False", include, exclude;
                // both saveMailbox versions rely on it.
                saveMailbox(new string[] { txtMailboxName.Text.Trim(), txtDescription.Text.Trim(), path, cmbFrequency.Text,
                    chkDeleteMail.Checked.ToString(), txtIncludeFolders.Text.Trim(), txtExcludeFolders.Text.Trim() });
                // Only a save that succeeds closes the form, which then brings back the mailbox
                // list.
                this.Close();
            }
            catch (Exception ex)
            {
                // On failure the form stays open, so the user can correct the entry and save
                // again.
                MailboxListForm.m_objLogFile.Error(DateTime.Now + "ConfigurationForm    ->  btnSave_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                Util.ShowAlert("QUARENOR", "Email Archive Magic", "Mailbox not Saved: " + ex.Message, Choice.OK, IconType.None);
            }
        }

        /// <summary>
        /// Null means a new mailbox is being added.
        /// </summary>
        protected virtual string mailboxIdBeingEdited()
        {
            return null;
        }

        // The engine reads the store's folders into Folder rows and then writes the MailBox row.
        // LastArchivedOn stays NULL, so the agent archives the new mailbox first.
        protected virtual void saveMailbox(string[] settings)
        {
            // MailboxID goes in as "0", the seven settings fill positions 1 to 7 in order, and
            // CreatedOn fills position 8.
            string[] fields = { "MailboxID", "MailboxName", "Description", "MailboxPath", "Frequency", "DeleteMail", "IncludeFolders", "ExcludeFolders", "CreatedOn" };
            string[] data = new string[fields.Length];
            data[0] = "0";
            settings.CopyTo(data, 1);
            data[8] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // settings[2] is the mailbox path, the store whose folders are read.
            m_objArchiveEngine.CreateFolderTable(settings[2], fields, data);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ConfigurationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ShowMailboxList();
        }

        /// <summary>
        /// The mailbox list hid or closed itself when it opened one of these forms; a new list,
        /// read again from the database, takes its place.
        /// </summary>
        internal static void ShowMailboxList()
        {
            // A copy of OpenForms is walked, because closing a form removes it from that
            // collection during the loop.
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                if (form is MailboxListForm && !form.Visible)
                {
                    form.Close();
                }
            }
            new MailboxListForm().Show();
        }
    }
}
