/*
 * Exports archived items. The constructor takes the mailbox IDs (only the Hashtable's keys are
 * used), the item rows and a starting folder. btnExport_Click checks the folder, then uses
 * storedFile to locate each item's saved .msg and writes it in the chosen format; items whose
 * stored file is missing are skipped and not counted. PST export makes one file per mailbox
 * through the engine's CreatePstTemplate, ExportAsPst and PstLogoff, in that order. EML export
 * runs its loop between creating and deleting a temporary Outlook folder. Closing the form brings
 * back the mailbox list.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ADX_Outlook_Advanced_Search_CS;
using PrinoVex.Archiving.Engine;
using PrinoVex.Gadgets;

namespace PrinoVex.Archiving.UI
{
    /// <summary>
    /// Writes archived items to a chosen folder as .msg copies, as .eml files or into a new .pst.
    /// The item rows hold, by position: item ID, folder path, mailbox ID, folder type.
    /// </summary>
    public class ExportForm : Form
    {
        /// <summary>
        /// Name of the Outlook folder created for an EML export and deleted after it.
        /// </summary>
        private const string TempFolderName = "Email Archive Export";
        private PSTArchiveEngine m_objArchiveEngine = new PSTArchiveEngine();
        /// <summary>
        /// The application configuration is read once; the store folders come from its appSettings.
        /// </summary>
        private System.Configuration.Configuration m_objConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        private Hashtable m_mailboxIds;
        private DataTable m_items;
        private TextBox txtExportPath;
        private RadioButton rbMsg, rbEml, rbPst;
        private Button btnBrowse, btnExport, btnClose;
        private Label lblItems;

        public ExportForm(Hashtable mailboxIds, DataTable items, string exportPath)
        {
            m_mailboxIds = mailboxIds;
            m_items = items;
            InitializeComponent();
            txtExportPath.Text = exportPath;
            // Counts the rows handed in, not the items that will actually be exported.
            lblItems.Text = "Items: " + items.Rows.Count;
        }

        private void InitializeComponent()
        {
            Label label = new Label();
            label.Text = "Export to";
            label.Location = new System.Drawing.Point(12, 15);
            label.Width = 80;
            this.txtExportPath = new TextBox();
            this.txtExportPath.Location = new System.Drawing.Point(95, 12);
            this.txtExportPath.Width = 260;
            this.btnBrowse = ConfigurationForm.addButton(this, "Browse...", 365, 10, btnBrowse_Click);
            this.rbMsg = addRadio("MSG files", 95);
            this.rbEml = addRadio("EML files", 195);
            this.rbPst = addRadio("PST file", 295);
            this.rbMsg.Checked = true;
            this.lblItems = new Label();
            this.lblItems.Location = new System.Drawing.Point(12, 75);
            this.btnExport = ConfigurationForm.addButton(this, "Export", 95, 100, btnExport_Click);
            this.btnClose = ConfigurationForm.addButton(this, "Close", 190, 100, btnClose_Click);
            this.Controls.Add(label);
            this.Controls.Add(this.txtExportPath);
            this.Controls.Add(this.lblItems);
            this.ClientSize = new System.Drawing.Size(465, 135);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Export Mailbox";
            this.FormClosed += new FormClosedEventHandler(this.ExportForm_FormClosed);
        }

        private RadioButton addRadio(string text, int x)
        {
            RadioButton radio = new RadioButton();
            radio.Text = text;
            radio.Location = new System.Drawing.Point(x, 45);
            radio.Width = 95;
            this.Controls.Add(radio);
            return radio;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                txtExportPath.Text = dialog.SelectedPath;
            }
        }

        // The engine saves each item as its kind's store folder + ID + a suffix; the folder type
        // (Outlook's default item type of the folder) tells the kind.
        private string storedFile(DataRow item)
        {
            string[] kind;
            // Example: folder type "2" and ID 57 give the ContactStore setting + "57_contact.msg";
            // any type other than 1 to 5 falls to the mail store.
            switch (item[3].ToString())
            {
                case "1": kind = new string[] { "CalenderStore", "_calender.msg" }; break;
                case "2": kind = new string[] { "ContactStore", "_contact.msg" }; break;
                case "3": kind = new string[] { "TaskStore", "_task.msg" }; break;
                case "4": kind = new string[] { "JournalStore", "_journal.msg" }; break;
                case "5": kind = new string[] { "NotesStore", "_notes.msg" }; break;
                default: kind = new string[] { "MailStore", "_mail.msg" }; break;
            }
            // The setting is joined directly to the ID, so each store path must end with a
            // directory separator.
            return m_objConfig.AppSettings.Settings[kind[0]].Value + item[0] + kind[1];
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            string folder = txtExportPath.Text.Trim();
            int exported = 0;
            try
            {
                // An empty or non-existing folder stops before anything is written.
                if (folder == "" || !Directory.Exists(folder))
                {
                    Util.ShowAlert("QUARENOR", "Email Archive Magic", "Please Select Export Folder.", Choice.OK, IconType.None);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                if (rbPst.Checked)
                {
                    // One new .pst per mailbox, holding the mailbox's folder tree.
                    foreach (string mailboxId in m_mailboxIds.Keys)
                    {
                        // Every item row is scanned once per mailbox, and only the rows whose
                        // mailbox ID matches go into that mailbox's .pst; the session is logged
                        // off before the next mailbox's template is made.
                        m_objArchiveEngine.CreatePstTemplate(mailboxId, folder + Path.DirectorySeparatorChar);
                        foreach (DataRow item in m_items.Rows)
                        {
                            string file = storedFile(item);
                            if (item[2].ToString() == mailboxId && File.Exists(file))
                            {
                                // item[1], the folder path, says where in the new .pst the item
                                // goes.
                                m_objArchiveEngine.ExportAsPst(file, item[1].ToString());
                                exported++;
                            }
                        }
                        m_objArchiveEngine.PstLogoff();
                    }
                }
                else
                {
                    // An .eml is written by importing the .msg into a temporary Outlook folder.
                    if (rbEml.Checked)
                    {
                        m_objArchiveEngine.CreateOutlookTempFolder(TempFolderName);
                    }
                    foreach (DataRow item in m_items.Rows)
                    {
                        string file = storedFile(item);
                        if (File.Exists(file))
                        {
                            // Output files keep the stored name without .msg; for example,
                            // 57_contact becomes 57_contact.eml or 57_contact.msg, and an existing
                            // copy is overwritten.
                            string target = Path.Combine(folder, Path.GetFileNameWithoutExtension(file));
                            if (rbEml.Checked)
                            {
                                m_objArchiveEngine.ExportAsEml(file, target + ".eml");
                            }
                            else
                            {
                                File.Copy(file, target + ".msg", true);
                            }
                            exported++;
                        }
                    }
                    if (rbEml.Checked)
                    {
                        m_objArchiveEngine.DeleteOutlookTempFolder(TempFolderName);
                    }
                }
                Cursor.Current = Cursors.Default;
                // The count covers only the items whose stored file existed.
                Util.ShowAlert("QUARENOR", "Email Archive Magic", exported + " Items Exported.", Choice.OK, IconType.None);
            }
            catch (Exception ex)
            {
                // The cursor is reset here too, because the reset after the alert is skipped when
                // an error is thrown.
                Cursor.Current = Cursors.Default;
                MailboxListForm.m_objLogFile.Error(DateTime.Now + "ExportForm    ->  btnExport_Click    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                Util.ShowAlert("QUARENOR", "Email Archive Magic", "Export Failed: " + ex.Message, Choice.OK, IconType.None);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ExportForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ConfigurationForm.ShowMailboxList();
        }
    }
}
