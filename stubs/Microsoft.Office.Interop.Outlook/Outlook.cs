// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook), as far as the add-in and
// its framework call it: the application, its explorer, the namespace and the folders. The program
// that plays Outlook builds the folder tree and the explorer; selecting a folder raises the
// explorer's folder-switch events.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderOutbox = 4 }

    public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler(object NewFolder, ref bool Cancel);
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();

    public interface _Application
    {
        string Version { get; }
        Explorer ActiveExplorer();
        NameSpace GetNamespace(string Type);
    }

    public class Application : _Application
    {
        private readonly string version;
        private readonly NameSpace session;
        private readonly Explorer explorer;

        public Application(string version, NameSpace session, Explorer explorer)
        {
            this.version = version;
            this.session = session;
            this.explorer = explorer;
        }

        public string Version { get { return version; } }
        public Explorer ActiveExplorer() { return explorer; }

        public NameSpace GetNamespace(string Type)
        {
            if (Type != "MAPI") throw new ArgumentException("Unknown namespace: " + Type);
            return session;
        }
    }

    public class Folders : List<MAPIFolder>
    {
        private readonly MAPIFolder parent;
        public Folders(MAPIFolder parent) { this.parent = parent; }

        public MAPIFolder Add(string Name)
        {
            MAPIFolder folder = new MAPIFolder(Name, parent);
            Add(folder);
            return folder;
        }
    }

    public class MAPIFolder
    {
        public MAPIFolder(string name, MAPIFolder parent)
        {
            Name = name;
            Parent = parent;
            Folders = new Folders(this);
        }

        public string Name { get; private set; }
        public object Parent { get; private set; }
        public Folders Folders { get; private set; }
        public string WebViewURL { get; set; }
        public bool WebViewOn { get; set; }

        // A store's top folder is "\\Name", each folder below adds "\Name".
        public string FolderPath
        {
            get { return Parent == null ? "\\\\" + Name : ((MAPIFolder)Parent).FolderPath + "\\" + Name; }
        }
    }

    public class NameSpace
    {
        public NameSpace() { Folders = new Folders(null); }

        public Folders Folders { get; private set; }

        // The default folder is the one of that name directly under the first store.
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            string name = FolderType == OlDefaultFolders.olFolderOutbox ? "Outbox" : null;
            return Folders[0].Folders.Find(f => f.Name == name);
        }
    }

    public class Explorer
    {
        private MAPIFolder current;

        // windowHandle is the explorer's window, where add-ins place their bars and panes.
        public Explorer(MAPIFolder currentFolder, IntPtr windowHandle)
        {
            current = currentFolder;
            WindowHandle = windowHandle;
        }

        public IntPtr WindowHandle { get; private set; }
        public event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;

        public MAPIFolder CurrentFolder
        {
            get { return current; }
            set { SelectFolder(value); }
        }

        public void SelectFolder(MAPIFolder Folder)
        {
            bool cancel = false;
            if (BeforeFolderSwitch != null) BeforeFolderSwitch(Folder, ref cancel);
            if (cancel) return;
            current = Folder;
            if (FolderSwitch != null) FolderSwitch();
        }
    }
}
