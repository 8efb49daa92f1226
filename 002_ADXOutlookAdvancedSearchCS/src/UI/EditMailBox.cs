/*
 * Reuses the add form to change an existing mailbox: the fields are filled from a row of the
 * mailbox list, the row's ID is reported so the duplicate-path check skips it, and saving updates
 * that MailBox row in place instead of inserting one.
 */
using System;
using System.Windows.Forms;

namespace PrinoVex.Archiving.UI
{
    /// <summary>
    /// Changes the settings of the mailbox in the given row of the mailbox list.
    /// </summary>
    public class EditMailBox : ConfigurationForm
    {
        private string m_strMailboxId;

        public EditMailBox(DataGridViewRow mailboxRow)
        {
            this.Text = "Edit Mailbox";
            // The row must have every column read here, by these names; a missing one throws.
            m_strMailboxId = mailboxRow.Cells["MailboxID"].Value.ToString();
            txtMailboxName.Text = mailboxRow.Cells["MailboxName"].Value.ToString();
            txtDescription.Text = mailboxRow.Cells["Description"].Value.ToString();
            txtMailboxPath.Text = mailboxRow.Cells["MailboxPath"].Value.ToString();
            string frequency = mailboxRow.Cells["Frequency"].Value.ToString();
            // A stored frequency that is not among the preset choices is added, because a
            // DropDownList combo box can only select an item it holds.
            if (!cmbFrequency.Items.Contains(frequency))
            {
                cmbFrequency.Items.Add(frequency);
            }
            cmbFrequency.SelectedItem = frequency;
            // Matches "True" case-insensitively, which is what the save writes from bool.ToString.
            chkDeleteMail.Checked = mailboxRow.Cells["DeleteMail"].Value.ToString().ToUpper() == "TRUE";
            txtIncludeFolders.Text = mailboxRow.Cells["IncludeFolders"].Value.ToString();
            txtExcludeFolders.Text = mailboxRow.Cells["ExcludeFolders"].Value.ToString();
        }

        protected override string mailboxIdBeingEdited()
        {
            return m_strMailboxId;
        }

        protected override void saveMailbox(string[] settings)
        {
            string[] fields = { "MailboxName", "Description", "MailboxPath", "Frequency", "DeleteMail", "IncludeFolders", "ExcludeFolders" };
            // The fields line up with the settings order built in btnSave_Click. Parsing the ID
            // makes the condition a plain number, and a non-numeric ID throws here.
            m_objArchiveEngine.EditTableRecord("MailBox", fields, settings, "MailboxID = " + long.Parse(m_strMailboxId));
        }
    }
}
