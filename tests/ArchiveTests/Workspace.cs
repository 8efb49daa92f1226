using System;
using System.Data;
using System.IO;
using System.Text;
using PrinoVex.Archiving.Engine;

// The engine and the programs resolve their folder settings against the current folder, which
// each test sets to a workspace of its own, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ArchiveTests
{
    /// <summary>
    /// A fresh working folder: the archive database made from the shipped schema, the map schema,
    /// and a copy of the sample store.
    /// </summary>
    public sealed class Workspace : IDisposable
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Folder;
        public readonly string StorePath;
        readonly string previous = Environment.CurrentDirectory;

        public Workspace()
        {
            Folder = Path.Combine(Path.GetTempPath(), "archive-" + Guid.NewGuid().ToString("N"));
            CopyTree(Path.Combine(Bin, "Schema"), Path.Combine(Folder, "Schema"));
            StorePath = Path.Combine(Folder, "Mailbox");
            CopyTree(Path.Combine(Bin, "SampleStore", "Mailbox"), StorePath);
            Environment.CurrentDirectory = Folder;
            File.Delete(Path.Combine(Bin, "ArchivingOn.txt"));
            new PSTArchiveEngine().ExecuteQueryFromDatabase(new StringBuilder(File.ReadAllText("Schema/Archive.sql")));
        }

        static void CopyTree(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>Registers the sample store as a mailbox, as the configuration form does.</summary>
        public string Register(string frequency = "7 days", string deleteMail = "False", string excludeFolders = "", string includeFolders = "")
        {
            string[] fields = { "MailboxID", "MailboxName", "Description", "MailboxPath", "CreatedOn", "Frequency", "DeleteMail", "ExcludeFolders", "IncludeFolders", "Status" };
            string[] data = { "", "Sample", "sample store", StorePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), frequency, deleteMail, excludeFolders, includeFolders, "" };
            new PSTArchiveEngine().CreateFolderTable(StorePath, fields, data);
            return data[0];
        }

        public static DataTable Query(string table, string filter, params string[] columns)
        {
            return new PSTArchiveEngine().ReadFromDatabase(table, columns, filter).Tables[0];
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
