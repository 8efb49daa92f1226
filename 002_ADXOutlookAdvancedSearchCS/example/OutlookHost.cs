// Plays Outlook's part for the add-in: one explorer window with a folder list, the add-in's command
// bar and, beside the folders, the view where the add-in's pane shows. It loads the real AddinModule.
using System;
using System.Windows.Forms;
using ADX_Outlook_Advanced_Search_CS;
using AddinExpress.MSO;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public class ExplorerWindow : Form
    {
        public readonly Outlook.Explorer Explorer;
        public readonly AddinModule Module;
        private readonly TreeView folderList = new TreeView();

        public ExplorerWindow()
        {
            Text = "Outlook";
            Width = 1100;
            Height = 600;
            // The folder nodes' tags hold the MAPIFolder objects themselves, so the handlers below
            // compare folders by reference and not by name.
            Outlook.NameSpace session = new Outlook.NameSpace();
            Outlook.MAPIFolder store = session.Folders.Add("Personal Folders");
            TreeNode root = folderList.Nodes.Add(store.Name);
            root.Tag = store;
            foreach (string name in new string[] { "Inbox", "Drafts", "Sent Items", "Outbox", "Deleted Items" })
                root.Nodes.Add(name).Tag = store.Folders.Add(name);
            root.Expand();
            // The first child, Inbox, is selected here before AfterSelect is wired, so this
            // selection does not call SelectFolder.
            folderList.SelectedNode = root.Nodes[0];
            folderList.Dock = DockStyle.Left;
            folderList.Width = 180;
            // Docking runs from the last-added control back, so the menu added last takes the top
            // edge, the tree then docks left and this panel fills what remains.
            Controls.Add(new Panel { Dock = DockStyle.Fill });
            Controls.Add(folderList);

            Explorer = new Outlook.Explorer(store.Folders[0], Handle);
            folderList.AfterSelect += (s, e) =>
            {
                // The reference check keeps a selection made by the FolderSwitch handler below
                // from calling SelectFolder again for the folder already shown.
                if (e.Node.Tag != Explorer.CurrentFolder) Explorer.SelectFolder((Outlook.MAPIFolder)e.Node.Tag);
            };
            // A switch made by the add-in moves the selection in the folder list too.
            Explorer.FolderSwitch += () => folderList.SelectedNode = FindNode(root, Explorer.CurrentFolder);
            Module = new AddinModule();
            Module.OnConnection(new Outlook.Application("12.0.6425.1000", session, Explorer));

            ToolStripMenuItem schemes = new ToolStripMenuItem("Colour scheme");
            foreach (OfficeColorScheme scheme in Enum.GetValues(typeof(OfficeColorScheme)))
            {
                // Each menu item's handler keeps its own copy of the scheme, so each item applies
                // the scheme it is labelled with.
                OfficeColorScheme chosen = scheme;
                schemes.DropDownItems.Add(scheme.ToString(), null, (s, e) => Module.ChangeOfficeColorScheme(chosen));
            }
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(schemes);
            Controls.Add(menu);
        }

        /// <summary>
        /// Looks only at the given node and its direct children, the two levels the tree has; with
        /// no match it returns null, which clears the tree's selection.
        /// </summary>
        private static TreeNode FindNode(TreeNode node, Outlook.MAPIFolder folder)
        {
            if (node.Tag == folder) return node;
            foreach (TreeNode child in node.Nodes)
                if (child.Tag == folder) return child;
            return null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The module is disconnected before the base close handling runs.
            Module.OnDisconnection();
            base.OnFormClosed(e);
        }

        [STAThread]
        public static void Main()
        {
            Application.Run(new ExplorerWindow());
        }
    }
}
