// Stand-in for the Redemption MAPI library over a plain on-disk store: a store is a folder, its
// subfolders are the mail folders, and each item is one human-readable text file (*.txt) holding
// "Name: value" fields, then "== Body ==", "== HTMLBody ==" and "== Attachment: name ==" sections.
// A folder's optional ".folder" file holds its DefaultItemType. Only the members the engine calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Redemption
{
    public enum rdoSaveAsType { olMSG = 3, olVCard = 6, olICal = 8, olRFC822 = 1024 }
    public enum rdoDeleteOptions { dfSoftDelete = 0 }
    public enum rdoMsgFileFormat { rdoFormatUnicode = 1 }
    public enum rdoDefaultFolders
    {
        olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6,
        olFolderCalendar = 9, olFolderContacts = 10, olFolderJournal = 11, olFolderNotes = 12, olFolderTasks = 13
    }

    public interface IRDOSession
    {
        RDOStores Stores { get; }
        void Logon(object ProfileName = null, object Password = null, object ShowDialog = null, object NewSession = null, object ParentWindowHandle = null, object NoMailbox = null);
    }
    public interface iRDOStores { RDOStore DefaultStore { get; } }
    public interface IRDOPstStore { string PstPath { get; } RDOFolder IPMRootFolder { get; } }
    public interface IRDOFolder
    {
        string Name { get; }
        RDOItems Items { get; }
        RDOFolders Folders { get; }
        int DefaultItemType { get; }
        void Delete();
    }
    public interface IRDOFolder2 : IRDOFolder { string FolderPath { get; } }
    public interface IRDOFolders : IEnumerable { RDOFolder Add(string Name, object Type = null); }
    public interface IRDOItems { RDOMail Add(object Type = null); RDOMail Find(string Filter); }
    public interface IRDOMail
    {
        string EntryID { get; }
        void Import(string Path, object Type);
        void SaveAs(string Path, object Type = null);
        void Save();
        void Delete(object DeleteFlags = null);
    }

    internal static class Util
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        internal static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        // folder names on disk and in folder paths carry "%" as "%25" and "/" as "%2F"
        internal static string Enc(string name) => name.Replace("%", "%25").Replace("/", "%2F");
        internal static string Dec(string name) => name.Replace("%2F", "/").Replace("%2f", "/").Replace("%25", "%");
        internal static string Hex(string s) => string.Concat(Encoding.UTF8.GetBytes(s).Select(b => b.ToString("X2")));
        internal static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        // kind of default folder, its name, the item type of its items (0 mail, 1 appointment, 2 contact, 3 task, 4 journal, 5 note)
        internal static readonly object[][] Defaults = {
            new object[] { rdoDefaultFolders.olFolderInbox, "Inbox", 0 }, new object[] { rdoDefaultFolders.olFolderSentMail, "Sent Items", 0 },
            new object[] { rdoDefaultFolders.olFolderDeletedItems, "Deleted Items", 0 }, new object[] { rdoDefaultFolders.olFolderOutbox, "Outbox", 0 },
            new object[] { rdoDefaultFolders.olFolderCalendar, "Calendar", 1 }, new object[] { rdoDefaultFolders.olFolderContacts, "Contacts", 2 },
            new object[] { rdoDefaultFolders.olFolderJournal, "Journal", 4 }, new object[] { rdoDefaultFolders.olFolderNotes, "Notes", 5 },
            new object[] { rdoDefaultFolders.olFolderTasks, "Tasks", 3 } };
        internal static readonly string[] ItemClasses = { "IPM.Note", "IPM.Appointment", "IPM.Contact", "IPM.Task", "IPM.Activity", "IPM.StickyNote", "IPM.Post", "IPM.DistList" };
        internal static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is DateTime && b is DateTime) return ((DateTime)a).CompareTo((DateTime)b);
            return string.Compare(Convert.ToString(a, Inv), Convert.ToString(b, Inv), StringComparison.OrdinalIgnoreCase);
        }
    }

    public class RDOSession : IRDOSession
    {
        private readonly RDOStores stores = new RDOStores();
        public RDOStores Stores => stores;

        /// <summary>Opens the default profile's store: the folder named by the appSettings key DefaultStorePath.</summary>
        public void Logon(object ProfileName = null, object Password = null, object ShowDialog = null, object NewSession = null, object ParentWindowHandle = null, object NoMailbox = null)
        {
            string path = ConfigurationManager.AppSettings["DefaultStorePath"];
            if (string.IsNullOrEmpty(path)) throw new InvalidOperationException("The appSettings key DefaultStorePath names no store folder");
            stores.Default = Open(path, null);
        }

        public RDOPstStore LogonPstStore(string Path, object Format = null, object DisplayName = null, object Password = null, object Encryption = null)
        {
            return Open(Path, DisplayName as string);
        }

        private RDOPstStore Open(string path, string name)
        {
            RDOPstStore store = new RDOPstStore(path, name);
            stores.List.Add(store);
            if (stores.Default == null) stores.Default = store;
            return store;
        }

        /// <summary>Takes "\\Store\Folder\Sub"; names may be given encoded (%25, %2F) or plain.</summary>
        public RDOFolder GetFolderFromPath(string Path)
        {
            string[] parts = Path.TrimStart('\\').Split('\\');
            RDOStore store = stores.List.FirstOrDefault(s => Util.Same(s.Name, parts[0]) || Util.Same(Util.Enc(s.Name), parts[0]));
            if (store == null) throw new ArgumentException("No open store holds the folder " + Path);
            RDOFolder folder = store.IPMRootFolder;
            foreach (string part in parts.Skip(1).Where(p => p != ""))
            {
                folder = folder.Folders.Cast<RDOFolder>().FirstOrDefault(f => Util.Same(f.Name, part) || Util.Same(Util.Enc(f.Name), part));
                if (folder == null) throw new ArgumentException("Folder not found: " + Path);
            }
            return folder;
        }

        public void Logoff() { stores.List.Clear(); stores.Default = null; }
    }

    public class RDOStores : iRDOStores
    {
        internal readonly List<RDOStore> List = new List<RDOStore>();
        internal RDOStore Default;
        public RDOStore DefaultStore => Default;
    }

    public class RDOStore
    {
        internal readonly string Root;
        internal readonly List<RDOFolder> SearchFolders = new List<RDOFolder>();
        private readonly string name;

        internal RDOStore(string path, string displayName)
        {
            Root = System.IO.Path.GetFullPath(path.Replace('\\', System.IO.Path.DirectorySeparatorChar)).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            name = string.IsNullOrEmpty(displayName) ? System.IO.Path.GetFileNameWithoutExtension(Root) : displayName;
            bool created = !Directory.Exists(Root);
            Directory.CreateDirectory(Root);
            if (created) ValidateIPMTree();
        }

        public string Name => name;
        public RDOFolder IPMRootFolder => new RDOFolder2(this, null, Root, name);
        public RDOFolder SearchRootFolder => new RDOFolder2(this, IPMRootFolder, null, "Search Root");

        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType)
        {
            // A default folder is found by its English name directly under the store folder, and
            // made with its .folder file when missing. Redemption finds it through the entry IDs
            // the store keeps for its default folders. So after a rename this stub makes a new,
            // empty folder under the old name, where Redemption still returns the renamed one.
            object[] d = Util.Defaults.First(x => (rdoDefaultFolders)x[0] == FolderType);
            return Ensure((string)d[1], (int)d[2]);
        }

        /// <summary>
        /// Two IDs match here only when their hex text is equal ignoring case; Redemption asks
        /// MAPI, which can also match different entry-ID forms of the same object.
        /// </summary>
        public bool CompareEntryIDs(string EntryID1, string EntryID2) => Util.Same(EntryID1, EntryID2);

        /// <summary>Creates any missing default folder.</summary>
        public void ValidateIPMTree()
        {
            foreach (object[] d in Util.Defaults) Ensure((string)d[1], (int)d[2]);
        }

        internal RDOFolder Ensure(string folderName, int itemType)
        {
            string dir = System.IO.Path.Combine(Root, Util.Enc(folderName));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(System.IO.Path.Combine(dir, ".folder"), "DefaultItemType: " + itemType + "\n");
            }
            return new RDOFolder2(this, IPMRootFolder, dir, null);
        }

        internal string Rel(string path) => path.Substring(Root.Length).Replace('\\', '/').Trim('/');
    }

    public class RDOPstStore : RDOStore, IRDOPstStore
    {
        internal RDOPstStore(string path, string displayName) : base(path, displayName) { }
        public string PstPath => Root;
    }

    public class RDOFolder : IRDOFolder
    {
        internal readonly RDOStore Store;
        internal readonly RDOFolder Up;
        internal readonly string Dir;   // null for the search root and search folders, which live in memory
        private readonly string name;

        internal RDOFolder(RDOStore store, RDOFolder up, string dir, string name) { Store = store; Up = up; Dir = dir; this.name = name; }

        public string Name => name ?? Util.Dec(Path.GetFileName(Dir));
        public object Parent => Up;
        /// <summary>
        /// A folder's entry ID is the hex of its path relative to the store, and RDOMail builds an
        /// item's ID the same way from its file path. Renaming a folder therefore changes its ID
        /// and the ID of every item beneath it, while a MAPI entry ID read through Redemption
        /// survives a rename.
        /// </summary>
        public string EntryID => Dir == null ? Util.Hex("search:" + PathText) : Util.Hex(Store.Rel(Dir) + "/");
        internal string PathText => Up == null ? @"\\" + Util.Enc(Store.Name) : Up.PathText + @"\" + Util.Enc(Name);

        public int DefaultItemType
        {
            get
            {
                string info = Dir == null ? null : Path.Combine(Dir, ".folder");
                return info != null && File.Exists(info) ? int.Parse(File.ReadAllText(info).Split(':').Last().Trim()) : 0;
            }
        }

        public virtual RDOItems Items
        {
            get
            {
                List<RDOMail> list = Dir == null ? new List<RDOMail>() : Directory.GetFiles(Dir, "*.txt").OrderBy(f => f, StringComparer.Ordinal).Select(f => RDOMail.Load(this, f)).ToList();
                return new RDOItems(this, list);
            }
        }

        public RDOFolders Folders
        {
            get
            {
                List<RDOFolder> list = Dir == null ? new List<RDOFolder>(Store.SearchFolders)
                    : Directory.GetDirectories(Dir).Where(d => !Path.GetFileName(d).StartsWith(".")).OrderBy(d => d, StringComparer.OrdinalIgnoreCase)
                        .Select(d => (RDOFolder)new RDOFolder2(Store, this, d, null)).ToList();
                return new RDOFolders(this, list);
            }
        }

        public void Delete()
        {
            if (Dir == null) Store.SearchFolders.RemoveAll(f => f.EntryID == EntryID);
            else Directory.Delete(Dir, true);
        }
    }

    public class RDOFolder2 : RDOFolder, IRDOFolder2
    {
        internal RDOFolder2(RDOStore store, RDOFolder up, string dir, string name) : base(store, up, dir, name) { }
        public string FolderPath => PathText;
    }

    public class RDOSearchCriteria { public string AsSQL { get; set; } }

    /// <summary>Holds the criteria set through SearchCriteria.AsSQL and evaluates them over the items of its containers.</summary>
    public class RDOSearchFolder : RDOFolder2
    {
        private SearchQuery query;
        internal RDOSearchFolder(RDOStore store, RDOFolder up, string name) : base(store, up, null, name) { }

        public RDOSearchCriteria SearchCriteria { get; } = new RDOSearchCriteria();
        public List<RDOFolder> SearchContainers { get; } = new List<RDOFolder>();
        public bool IsForegroundSearch { get; set; }
        /// <summary>
        /// Always false, because the results are worked out again each time Items is read; in
        /// Redemption, IsRebuild reports that the store is still filling the search folder.
        /// </summary>
        public bool IsRebuild => false;

        /// <summary>
        /// Start only parses AsSQL into a SearchQuery. Criteria outside that class's grammar, or
        /// empty criteria, throw FormatException at once, whereas Redemption hands the criteria to
        /// the store, which runs its own search.
        /// </summary>
        public void Start() { query = new SearchQuery(SearchCriteria.AsSQL ?? ""); }

        public override RDOItems Items
        {
            get
            {
                List<RDOMail> found = new List<RDOMail>();
                if (query != null)
                {
                    HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (RDOFolder f in SearchContainers.Where(c => seen.Add(c.EntryID)))
                        found.AddRange(f.Items.List.Where(query.Where));
                }
                RDOItems items = new RDOItems(this, found);
                if (query != null && query.OrderBy != null) items.Sort(query.OrderBy, query.Descending);
                return items;
            }
        }
    }

    public class RDOFolders : IRDOFolders
    {
        private readonly RDOFolder owner;
        private readonly List<RDOFolder> list;
        internal RDOFolders(RDOFolder owner, List<RDOFolder> list) { this.owner = owner; this.list = list; }

        public int Count => list.Count;
        /// <summary>1-based, as in MAPI collections.</summary>
        public RDOFolder this[int index] => list[index - 1];
        public IEnumerator GetEnumerator() => list.GetEnumerator();

        /// <summary>Type: null for a mail folder, or the rdoDefaultFolders kind whose items it holds.</summary>
        public RDOFolder Add(string Name, object Type = null)
        {
            if (owner.Dir == null) throw new InvalidOperationException("Only search folders can be added here");
            if (list.Any(f => Util.Same(f.Name, Name))) throw new IOException("A folder named " + Name + " already exists in " + owner.Name);
            string dir = Path.Combine(owner.Dir, Util.Enc(Name));
            Directory.CreateDirectory(dir);
            object[] d = Type == null ? null : Util.Defaults.FirstOrDefault(x => (int)(rdoDefaultFolders)x[0] == Convert.ToInt32(Type));
            File.WriteAllText(Path.Combine(dir, ".folder"), "DefaultItemType: " + (d == null ? 0 : (int)d[2]) + "\n");
            return new RDOFolder2(owner.Store, owner, dir, null);
        }

        public RDOSearchFolder AddSearchFolder(string Name, object Type = null)
        {
            // The search folder is kept only in this RDOStore object's list, under the search
            // root. It is lost on Logoff or when the store is opened again, whereas Redemption
            // creates the search folder in the store itself.
            RDOSearchFolder folder = new RDOSearchFolder(owner.Store, owner.Store.SearchRootFolder, Name);
            owner.Store.SearchFolders.Add(folder);
            return folder;
        }
    }

    public class RDOItems : IRDOItems, IEnumerable
    {
        private readonly RDOFolder folder;
        internal List<RDOMail> List;
        internal RDOItems(RDOFolder folder, List<RDOMail> list) { this.folder = folder; List = list; }

        public IEnumerator GetEnumerator() => List.ToList().GetEnumerator();

        /// <summary>Type: an item type number (0 mail ... 7 distribution list) or a message class. The item is written by Save.</summary>
        public RDOMail Add(object Type = null)
        {
            string cls = Type is string ? (string)Type : Util.ItemClasses[Type == null ? 0 : Convert.ToInt32(Type)];
            RDOMail item = RDOMail.New(cls);
            item.Folder = folder;
            item.Set("MessageClass", cls);
            return item;
        }

        /// <summary>Finds an item by its entry ID; null when none matches.</summary>
        public RDOMail Find(string Filter) => List.FirstOrDefault(m => Util.Same(m.EntryID, Filter));

        public void Sort(string Property, bool Descending = false)
        {
            List = (Descending ? List.OrderByDescending(m => m.Value(Property), Comparer<object>.Create(Util.Compare))
                               : List.OrderBy(m => m.Value(Property), Comparer<object>.Create(Util.Compare))).ToList();
        }
    }

    /// <summary>
    /// The indexer finds only a name written as a field in the item file, or one of the special
    /// names Value handles; Redemption's Fields also takes integer MAPI property tags and DASL
    /// property names, for which this stub has no lookup.
    /// </summary>
    public class RDOFields
    {
        private readonly RDOMail item;
        internal RDOFields(RDOMail item) { this.item = item; }
        /// <summary>A field's value: DateTime for dates, object[] for a field written on several lines, else text; null when absent.</summary>
        public object this[string name] => item.Value(name);
    }

    public class RDOAttachment
    {
        internal byte[] Data;
        public string FileName { get; internal set; }
        public int Size => Data.Length;
        public void SaveAsFile(string Path) { File.WriteAllBytes(Path, Data); }
    }

    public class RDOAttachments
    {
        internal readonly List<RDOAttachment> List = new List<RDOAttachment>();
        public int Count => List.Count;
        /// <summary>1-based, as in MAPI collections.</summary>
        public RDOAttachment Item(int index) => List[index - 1];
    }

    public class RDOMail : IRDOMail
    {
        internal RDOFolder Folder;
        internal string FilePath;   // null until saved
        private List<KeyValuePair<string, string>> props = new List<KeyValuePair<string, string>>();
        private string body = "", html = "";
        private RDOAttachments attachments = new RDOAttachments();

        internal static RDOMail New(string cls)
        {
            Func<string, bool> isA = c => Util.Same(cls, c) || cls.StartsWith(c + ".", StringComparison.OrdinalIgnoreCase);
            if (isA("IPM.Contact")) return new RDOContactItem();
            if (isA("IPM.DistList")) return new RDODistListItem();
            if (isA("IPM.Appointment")) return new RDOAppointmentItem();
            if (isA("IPM.StickyNote")) return new RDONoteItem();
            if (isA("IPM.Task")) return new RDOTaskItem();
            if (isA("IPM.Activity")) return new RDOJournalItem();
            return new RDOMail();
        }

        internal static RDOMail Load(RDOFolder folder, string file)
        {
            RDOMail tmp = new RDOMail();
            tmp.Read(file);
            RDOMail item = New(tmp.MessageClass);
            item.Take(tmp);
            item.Folder = folder;
            item.FilePath = file;
            return item;
        }

        private string Get(string name) => props.Where(p => Util.Same(p.Key, name)).Select(p => p.Value).FirstOrDefault();
        internal void Set(string name, string value)
        {
            int i = props.FindIndex(p => Util.Same(p.Key, name));
            if (i < 0) props.Add(new KeyValuePair<string, string>(name, value));
            else props[i] = new KeyValuePair<string, string>(name, value);
        }
        private DateTime Date(string name) { object v = Value(name); return v is DateTime ? (DateTime)v : DateTime.MinValue; }

        internal object Value(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "BODY": return body;
                case "HTMLBODY": return html;
                case "ENTRYID": return EntryID;
                case "SIZE": return Size;
                case "BODYFORMAT": return BodyFormat;
                case "MESSAGECLASS": return MessageClass;
            }
            List<string> values = props.Where(p => Util.Same(p.Key, name)).Select(p => p.Value).ToList();
            if (values.Count == 0) return null;
            if (values.Count > 1) return values.Cast<object>().ToArray();
            DateTime d;
            if (DateTime.TryParseExact(values[0], Util.DateFormat, Util.Inv, DateTimeStyles.None, out d)) return d;
            return values[0];
        }

        public string EntryID => FilePath == null ? "" : Util.Hex(Folder.Store.Rel(FilePath));
        public object Parent => Folder;
        internal string MessageClass => Get("MessageClass") ?? "IPM.Note";
        public string Subject => Get("Subject") ?? "";
        public string To => Get("To") ?? "";
        public string CC => Get("CC") ?? "";
        public string BCC => Get("BCC") ?? "";
        public string Body => body;
        public string HTMLBody => html;
        /// <summary>2 (HTML) when the item has an HTML body, else 1 (plain text).</summary>
        public int BodyFormat => html != "" ? 2 : 1;
        public bool UnRead => Util.Same(Get("UnRead"), "True");
        public DateTime ReceivedTime => Date("ReceivedTime");
        public DateTime CreationTime => Date("CreationTime");
        public DateTime LastModificationTime => Date("LastModificationTime");
        /// <summary>
        /// Size counts the UTF-8 bytes of the item's text form, not MAPI's message size, so the
        /// same message reports a different size under Redemption.
        /// </summary>
        public int Size => Encoding.UTF8.GetByteCount(Text());
        public RDOAttachments Attachments => attachments;
        public RDOFields Fields => new RDOFields(this);

        public void Save()
        {
            if (Folder == null || Folder.Dir == null) throw new InvalidOperationException("Items can only be saved in a store folder");
            if (FilePath == null) FilePath = Path.Combine(Folder.Dir, DateTime.Now.ToString("yyyyMMddHHmmss") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt");
            string now = DateTime.Now.ToString(Util.DateFormat, Util.Inv);
            if (Get("CreationTime") == null) Set("CreationTime", now);
            Set("LastModificationTime", now);
            File.WriteAllText(FilePath, Text());
        }

        public void Delete(object DeleteFlags = null)
        {
            // DeleteFlags is ignored and the file is removed at once, whereas Redemption applies
            // the rdoDeleteOptions it is given, such as a soft delete.
            if (FilePath != null && File.Exists(FilePath)) File.Delete(FilePath);
            FilePath = null;
        }

        /// <summary>Type olMSG (3) writes the store's own text form; olRFC822 (1024) writes an RFC 822 .eml.</summary>
        public void SaveAs(string Path, object Type = null)
        {
            // Any type other than olMSG and olRFC822, olVCard and olICal included, throws
            // NotSupportedException here, though Redemption writes them; an olMSG file holds this
            // stub's text layout, so other programs cannot open it as a .msg.
            int type = Type == null ? (int)rdoSaveAsType.olMSG : Convert.ToInt32(Type);
            if (type == (int)rdoSaveAsType.olMSG) File.WriteAllText(Path, Text());
            else if (type == (int)rdoSaveAsType.olRFC822) File.WriteAllText(Path, Eml());
            else throw new NotSupportedException("SaveAs type " + type + " is not supported");
        }

        /// <summary>Reads a file written by SaveAs(path, olMSG) into this item.</summary>
        public void Import(string Path, object Type)
        {
            // Redemption's Import also loads real .msg and .eml files; here an .eml type throws
            // NotSupportedException, and a real .msg passed with olMSG is read as if it were this
            // stub's text layout.
            if (Convert.ToInt32(Type) != (int)rdoSaveAsType.olMSG) throw new NotSupportedException("Import type " + Type + " is not supported");
            RDOMail tmp = new RDOMail();
            tmp.Read(Path);
            Take(tmp);
        }

        private void Take(RDOMail m) { props = m.props; body = m.body; html = m.html; attachments = m.attachments; }

        internal string Text()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in props)
                sb.Append(p.Key).Append(": ").Append(p.Value.Replace("\r", "").Replace("\n", " ")).Append('\n');
            sb.Append('\n');
            if (body != "") Section(sb, "Body", body);
            if (html != "") Section(sb, "HTMLBody", html);
            foreach (RDOAttachment a in attachments.List)
            {
                string text = AsText(a.Data);
                if (text != null) Section(sb, "Attachment: " + a.FileName, text);
                else Section(sb, "Attachment (base64): " + a.FileName, Convert.ToBase64String(a.Data, Base64FormattingOptions.InsertLineBreaks));
            }
            return sb.ToString();
        }

        private static void Section(StringBuilder sb, string title, string text)
        {
            sb.Append("== ").Append(title).Append(" ==\n").Append(text.Replace("\r\n", "\n")).Append('\n');
        }

        private static string AsText(byte[] data)
        {
            try
            {
                string s = new UTF8Encoding(false, true).GetString(data);
                return s.All(c => c >= ' ' || c == '\n' || c == '\t') ? s : null;
            }
            catch (ArgumentException) { return null; }
        }

        private void Read(string file)
        {
            List<string> lines = File.ReadAllText(file).Replace("\r", "").Split('\n').ToList();
            if (lines.Count > 0 && lines[lines.Count - 1] == "") lines.RemoveAt(lines.Count - 1);
            int i = 0;
            for (; i < lines.Count && lines[i].Trim() != ""; i++)
            {
                int c = lines[i].IndexOf(':');
                if (c > 0) props.Add(new KeyValuePair<string, string>(lines[i].Substring(0, c).Trim(), lines[i].Substring(c + 1).Trim()));
            }
            string title = null;
            List<string> buf = new List<string>();
            for (; i <= lines.Count; i++)
            {
                Match m = i < lines.Count ? Regex.Match(lines[i], "^== (.+) ==$") : null;
                if (m != null && !m.Success) { if (title != null) buf.Add(lines[i]); continue; }
                if (title != null) Put(title, string.Join("\n", buf));
                if (m != null) { title = m.Groups[1].Value; buf.Clear(); }
            }
        }

        private void Put(string title, string content)
        {
            if (title == "Body") body = content;
            else if (title == "HTMLBody") html = content;
            else if (title.StartsWith("Attachment (base64): "))
                attachments.List.Add(new RDOAttachment { FileName = title.Substring(21), Data = Convert.FromBase64String(content) });
            else if (title.StartsWith("Attachment: "))
                attachments.List.Add(new RDOAttachment { FileName = title.Substring(12), Data = Encoding.UTF8.GetBytes(content) });
        }

        private string Eml()
        {
            const string nl = "\r\n";
            StringBuilder sb = new StringBuilder();
            Action<string, string> header = (n, v) => { if (!string.IsNullOrEmpty(v)) sb.Append(n).Append(": ").Append(v).Append(nl); };
            Func<string, string> word = s => s.Any(c => c > 127) ? "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(s)) + "?=" : s;
            string from = Get("SenderEmailAddress"), fromName = Get("SenderName");
            header("From", from == null ? null : fromName == null ? from : "\"" + word(fromName) + "\" <" + from + ">");
            header("To", word(To));
            header("Cc", word(CC));
            header("Subject", word(Subject));
            DateTime date = Value("SentOn") is DateTime ? (DateTime)Value("SentOn") : ReceivedTime;
            if (date != DateTime.MinValue)
            {
                TimeSpan off = TimeZoneInfo.Local.GetUtcOffset(date);
                header("Date", date.ToString("ddd, dd MMM yyyy HH:mm:ss ", Util.Inv) + (off < TimeSpan.Zero ? "-" : "+") + off.ToString("hhmm"));
            }
            header("MIME-Version", "1.0");
            Func<string, string> crlf = s => s.Replace("\r\n", "\n").Replace("\n", nl);
            Func<string, string, string, string> part = (type, enc, content) => "Content-Type: " + type + nl + "Content-Transfer-Encoding: " + enc + nl + nl + content + nl;
            Func<string, IEnumerable<string>, string> multi = (sub, parts) =>
            {
                string b = "=_" + Guid.NewGuid().ToString("N");
                return "Content-Type: multipart/" + sub + "; boundary=\"" + b + "\"" + nl + nl + string.Concat(parts.Select(p => "--" + b + nl + p)) + "--" + b + "--" + nl;
            };
            string text = part("text/plain; charset=utf-8", "8bit", crlf(body));
            string main = html == "" ? text : multi("alternative", new[] { text, part("text/html; charset=utf-8", "8bit", crlf(html)) });
            if (attachments.Count > 0)
                main = multi("mixed", new[] { main }.Concat(attachments.List.Select(a => part("application/octet-stream; name=\"" + a.FileName + "\"" + nl
                    + "Content-Disposition: attachment; filename=\"" + a.FileName + "\"", "base64", Convert.ToBase64String(a.Data, Base64FormattingOptions.InsertLineBreaks)))));
            return sb.Append(main).ToString();
        }
    }

    public class RDOContactItem : RDOMail { }
    public class RDODistListItem : RDOMail
    {
        /// <summary>The number of "Member:" lines.</summary>
        public int MemberCount { get { object v = Value("Member"); return v == null ? 0 : v is object[] ? ((object[])v).Length : 1; } }
    }
    public class RDOAppointmentItem : RDOMail { }
    public class RDONoteItem : RDOMail { }
    public class RDOTaskItem : RDOMail { }
    public class RDOJournalItem : RDOMail
    {
        public string Companies => Convert.ToString(Value("Companies"));
    }

    /// <summary>
    /// The search criteria grammar the engine sets: conditions "Field op 'value'" (op one of = &lt;&gt; &lt; &gt; &lt;= &gt;=)
    /// and "Field IN ('a', 'b')", joined with and / or and parentheses, then an optional "order by Field [asc|desc]".
    /// Dates compare as DateTime, anything else as text without regard to case.
    /// </summary>
    internal sealed class SearchQuery
    {
        private readonly List<string> tokens;
        private int pos;
        internal readonly Func<RDOMail, bool> Where;
        internal string OrderBy;
        internal bool Descending;

        internal SearchQuery(string sql)
        {
            tokens = Regex.Matches(sql, @"'(?:[^']|'')*'|>=|<=|<>|[=<>(),]|[^\s=<>(),']+").Cast<Match>().Select(m => m.Value).ToList();
            Where = Or();
            if (Is("order")) { Expect("by"); OrderBy = Field(); Descending = Is("desc"); if (!Descending) Is("asc"); }
            if (pos < tokens.Count) throw new FormatException("Unexpected '" + tokens[pos] + "' in search criteria: " + sql);
        }

        private string Next()
        {
            if (pos >= tokens.Count) throw new FormatException("The search criteria end too early");
            return tokens[pos++];
        }
        private bool Is(string word)
        {
            if (pos < tokens.Count && Util.Same(tokens[pos], word)) { pos++; return true; }
            return false;
        }
        private void Expect(string word) { if (!Is(word)) throw new FormatException("Expected '" + word + "' in search criteria"); }
        /// <summary>
        /// A bracketed or double-quoted name loses those marks and is then looked up as an
        /// item-file field name, so a DASL property name, which Redemption's criteria resolve to a
        /// MAPI property, finds no value here.
        /// </summary>
        private string Field() => Next().Trim('[', ']', '"');
        private static string Literal(string token)
        {
            return token.Length > 1 && token.StartsWith("'") ? token.Substring(1, token.Length - 2).Replace("''", "'") : token;
        }

        private Func<RDOMail, bool> Or()
        {
            Func<RDOMail, bool> left = And();
            while (Is("or")) { Func<RDOMail, bool> a = left, b = And(); left = m => a(m) || b(m); }
            return left;
        }

        private Func<RDOMail, bool> And()
        {
            Func<RDOMail, bool> left = Condition();
            while (Is("and")) { Func<RDOMail, bool> a = left, b = Condition(); left = m => a(m) && b(m); }
            return left;
        }

        private Func<RDOMail, bool> Condition()
        {
            if (Is("(")) { Func<RDOMail, bool> inner = Or(); Expect(")"); return inner; }
            string field = Field();
            if (Is("in"))
            {
                Expect("(");
                List<string> set = new List<string>();
                do set.Add(Literal(Next())); while (Is(","));
                Expect(")");
                return m => set.Contains(Convert.ToString(m.Value(field), Util.Inv), StringComparer.OrdinalIgnoreCase);
            }
            string op = Next();
            string text = Literal(Next());
            DateTime date;
            object value = DateTime.TryParse(text, Util.Inv, DateTimeStyles.None, out date) ? (object)date : text;
            Func<int, bool> test;
            switch (op)
            {
                case "=": test = c => c == 0; break;
                case "<>": test = c => c != 0; break;
                case "<": test = c => c < 0; break;
                case ">": test = c => c > 0; break;
                case "<=": test = c => c <= 0; break;
                case ">=": test = c => c >= 0; break;
                // LIKE, which Redemption's SQL criteria accept, arrives here as the operator and
                // throws FormatException.
                default: throw new FormatException("Unknown operator '" + op + "' in search criteria");
            }
            return m =>
            {
                object v = m.Value(field);
                if (v == null) return false;
                return test(Util.Compare(v, v is DateTime ? value : text));
            };
        }
    }
}
