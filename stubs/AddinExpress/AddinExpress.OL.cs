// Stand-in for Add-in Express (AddinExpress.OL): the Outlook forms manager, its collection item and
// the form base. The manager follows the explorer's folder switches: before a switch it raises
// ADXBeforeFolderSwitchEx; after it, each item shows its form in the web view of the new folder when
// the item's FolderName is empty or is that folder's path, and hides it elsewhere.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.MSO;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.OL
{
    public enum ADXOlExplorerLayout { WebViewPane }

    public enum EmbeddedFormStates { Visible }

    public class BeforeFolderSwitchExEventArgs : EventArgs
    {
        public BeforeFolderSwitchExEventArgs(Outlook.MAPIFolder srcFolder) { SrcFolder = srcFolder; }

        public Outlook.MAPIFolder SrcFolder { get; private set; }
    }

    public class ADXOlForm : Form
    {
        public ADXAddinModule AddinModule { get; internal set; }
    }

    public class ADXOlFormsManager : Component
    {
        public delegate void BeforeFolderSwitchEx_EventHandler(object sender, BeforeFolderSwitchExEventArgs e);
        public delegate void OnComponentInitialize_EventHandler();

        private ADXAddinModule owner;
        private Outlook.Explorer explorer;

        public ADXOlFormsManager(IContainer container)
        {
            container.Add(this);
            Items = new List<ADXOlFormsCollectionItem>();
        }

        public List<ADXOlFormsCollectionItem> Items { get; private set; }
        public event BeforeFolderSwitchEx_EventHandler ADXBeforeFolderSwitchEx;
        public event OnComponentInitialize_EventHandler OnInitialize;

        public void SetOwner(ADXAddinModule owner) { this.owner = owner; }

        internal void Initialize(Outlook.Explorer explorer)
        {
            this.explorer = explorer;
            if (OnInitialize != null) OnInitialize();
            explorer.BeforeFolderSwitch += delegate(object newFolder, ref bool cancel)
            {
                if (ADXBeforeFolderSwitchEx != null)
                    ADXBeforeFolderSwitchEx(this, new BeforeFolderSwitchExEventArgs(explorer.CurrentFolder));
            };
            explorer.FolderSwitch += ShowForms;
            ShowForms();
        }

        private void ShowForms()
        {
            foreach (ADXOlFormsCollectionItem item in Items)
                item.ShowIn(owner, explorer);
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        private const string WebViewPage = "ADXOlFormGeneral.html";
        private readonly List<ADXOlForm> forms = new List<ADXOlForm>();
        private ADXOlForm current;

        public ADXOlFormsCollectionItem(IContainer container)
        {
            container.Add(this);
            FolderName = string.Empty;
        }

        public bool AlwaysShowHeader { get; set; }
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        public string FormClassName { get; set; }
        public string FolderName { get; set; }
        public int FormInstanceCount { get { return forms.Count; } }

        public ADXOlForm FormInstances(int index) { return forms[index]; }

        public ADXOlForm GetCurrentForm(EmbeddedFormStates state)
        {
            return current != null && current.Visible ? current : null;
        }

        // Shows the form over the view of the explorer window (its docked-fill control) and points
        // the folder's web view at it, or hides the form when the folder is not the item's.
        internal void ShowIn(ADXAddinModule owner, Outlook.Explorer explorer)
        {
            Outlook.MAPIFolder folder = explorer.CurrentFolder;
            string path = folder.FolderPath.TrimStart('\\');
            if (FolderName != string.Empty && !string.Equals(FolderName, path, StringComparison.OrdinalIgnoreCase))
            {
                if (current != null) current.Hide();
                return;
            }
            if (current == null)
            {
                current = (ADXOlForm)Activator.CreateInstance(owner.GetType().Assembly.GetType(FormClassName, true));
                current.AddinModule = owner;
                current.TopLevel = false;
                current.FormBorderStyle = FormBorderStyle.None;
                current.Dock = DockStyle.Fill;
                foreach (Control view in Control.FromHandle(explorer.WindowHandle).Controls)
                    if (view.Dock == DockStyle.Fill) view.Controls.Add(current);
                forms.Add(current);
            }
            folder.WebViewURL = new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WebViewPage)).AbsoluteUri;
            folder.WebViewOn = true;
            current.Show();
            current.BringToFront();
        }
    }
}
