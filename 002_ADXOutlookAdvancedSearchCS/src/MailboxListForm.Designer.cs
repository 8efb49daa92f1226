namespace ADX_Outlook_Advanced_Search_CS
{
    public partial class MailboxListForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView MailBoxListDataGrid;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ImageList mailboxImageList;
        private System.Windows.Forms.DataGridViewCheckBoxColumn maillistCheckbox;
        private System.Windows.Forms.DataGridViewImageColumn EditMailbox;
        private System.Windows.Forms.DataGridViewImageColumn ExportMailbox;
        private System.Windows.Forms.DataGridViewImageColumn deleteMailbox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailboxListForm));
            this.MailBoxListDataGrid = new System.Windows.Forms.DataGridView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.mailboxImageList = new System.Windows.Forms.ImageList(this.components);
            this.maillistCheckbox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.EditMailbox = new System.Windows.Forms.DataGridViewImageColumn();
            this.ExportMailbox = new System.Windows.Forms.DataGridViewImageColumn();
            this.deleteMailbox = new System.Windows.Forms.DataGridViewImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this.MailBoxListDataGrid)).BeginInit();
            this.panel3.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MailBoxListDataGrid
            // 
            this.MailBoxListDataGrid.AllowUserToAddRows = false;
            this.MailBoxListDataGrid.AllowUserToDeleteRows = false;
            this.MailBoxListDataGrid.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.MailBoxListDataGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.MailBoxListDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.MailBoxListDataGrid.BackgroundColor = System.Drawing.Color.White;
            this.MailBoxListDataGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.RaisedHorizontal;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightSteelBlue;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.MailBoxListDataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.MailBoxListDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MailBoxListDataGrid.ContextMenuStrip = this.contextMenu;
            this.MailBoxListDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.maillistCheckbox,
            this.EditMailbox,
            this.ExportMailbox,
            this.deleteMailbox});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.MailBoxListDataGrid.DefaultCellStyle = dataGridViewCellStyle3;
            this.MailBoxListDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MailBoxListDataGrid.EnableHeadersVisualStyles = false;
            this.MailBoxListDataGrid.Location = new System.Drawing.Point(0, 0);
            this.MailBoxListDataGrid.Margin = new System.Windows.Forms.Padding(0);
            this.MailBoxListDataGrid.MultiSelect = false;
            this.MailBoxListDataGrid.Name = "MailBoxListDataGrid";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.MailBoxListDataGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.MailBoxListDataGrid.RowHeadersVisible = false;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MailBoxListDataGrid.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.MailBoxListDataGrid.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MailBoxListDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.MailBoxListDataGrid.ShowEditingIcon = false;
            this.MailBoxListDataGrid.Size = new System.Drawing.Size(943, 228);
            this.MailBoxListDataGrid.TabIndex = 0;
            this.MailBoxListDataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.MailBoxListDataGrid_CellClick);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.MailBoxListDataGrid);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 29);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(943, 228);
            this.panel3.TabIndex = 5;
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.viewToolStripMenuItem.Text = "View";
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewToolStripMenuItem,
            this.exportToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(112, 48);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = global::PrinoVex.Archiving.UI.Properties.Resources.cg;
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnAdd);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 257);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(943, 41);
            this.panel2.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnCancel.Location = new System.Drawing.Point(97, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAdd.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnAdd.Location = new System.Drawing.Point(4, 9);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(87, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = global::PrinoVex.Archiving.UI.Properties.Resources.qBNabr9wh;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(943, 29);
            this.panel1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mailbox List";
            // 
            // mailboxImageList
            // 
            this.mailboxImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mailboxImageList.ImageStream")));
            this.mailboxImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mailboxImageList.Images.SetKeyName(0, "Edit Text_32x32.gif");
            this.mailboxImageList.Images.SetKeyName(1, "TypeForwarded.gif");
            this.mailboxImageList.Images.SetKeyName(2, "b_drop.png");
            // 
            // maillistCheckbox
            // 
            this.maillistCheckbox.FillWeight = 176.1006F;
            this.maillistCheckbox.HeaderText = "";
            this.maillistCheckbox.Name = "maillistCheckbox";
            // 
            // EditMailbox
            // 
            this.EditMailbox.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.EditMailbox.HeaderText = "";
            this.EditMailbox.Image = ((System.Drawing.Image)(resources.GetObject("EditMailbox.Image")));
            this.EditMailbox.MinimumWidth = 30;
            this.EditMailbox.Name = "EditMailbox";
            this.EditMailbox.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.EditMailbox.ToolTipText = "Edit MailBox";
            this.EditMailbox.Width = 30;
            // 
            // ExportMailbox
            // 
            this.ExportMailbox.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.ExportMailbox.HeaderText = "";
            this.ExportMailbox.Image = ((System.Drawing.Image)(resources.GetObject("ExportMailbox.Image")));
            this.ExportMailbox.MinimumWidth = 30;
            this.ExportMailbox.Name = "ExportMailbox";
            this.ExportMailbox.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.ExportMailbox.ToolTipText = "Export Mailbox";
            this.ExportMailbox.Width = 30;
            // 
            // deleteMailbox
            // 
            this.deleteMailbox.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.deleteMailbox.FillWeight = 23.89937F;
            this.deleteMailbox.HeaderText = "";
            this.deleteMailbox.Image = ((System.Drawing.Image)(resources.GetObject("deleteMailbox.Image")));
            this.deleteMailbox.MinimumWidth = 30;
            this.deleteMailbox.Name = "deleteMailbox";
            this.deleteMailbox.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.deleteMailbox.ToolTipText = "Delete Mailbox";
            this.deleteMailbox.Width = 30;
            // 
            // MailboxListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(943, 298);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MailboxListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrinoVex Email Backup";
            ((System.ComponentModel.ISupportInitialize)(this.MailBoxListDataGrid)).EndInit();
            this.panel3.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
