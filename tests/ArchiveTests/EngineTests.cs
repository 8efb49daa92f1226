using System;
using System.Data;
using System.IO;
using System.Linq;
using PrinoVex.Archiving;
using PrinoVex.Archiving.Engine;
using Xunit;

namespace ArchiveTests
{
    public class EngineTests
    {
        static Filter ArchiveFilter(PSTArchiveEngine engine, string frequency = "7 days")
        {
            Filter filter = new Filter();
            filter.To = engine.GetToDate(frequency);
            return filter;
        }

        [Fact]
        public void ArchiveStoreArchivesMailsAttachmentsAndIndex()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                PSTArchiveEngine engine = new PSTArchiveEngine();
                engine.ArchiveStore(ws.StorePath, ArchiveFilter(engine));

                DataTable mails = Workspace.Query("Email INNER JOIN Folder ON Email.FolderID = Folder.FolderID", null, "Email.EmailID", "Email.Subject", "Folder.FolderName");
                string[] subjects = mails.Rows.Cast<DataRow>().Select(r => r["Subject"].ToString()).OrderBy(s => s).ToArray();
                Assert.Equal(new[] { "Field trip report", "Quarterly budget review", "Re: Quarterly budget review" }, subjects);
                Assert.Single(Workspace.Query("Attachments", null, "AttachmentID", "FileName").Rows);
                foreach (DataRow row in mails.Rows)
                    Assert.True(File.Exists("Store/Mail/" + row["EmailID"] + "_mail.msg"));
                Assert.False(File.Exists(Path.Combine(Workspace.Bin, "ArchivingOn.txt")));

                Filter search = new Filter { ToBeSearched = "zanzibarquokka" };
                DataTable found = engine.SearchStore(search, SortOrder.asc, "", "");
                DataRow hit = Assert.Single(found.Rows.Cast<DataRow>());
                Assert.Equal("Field trip report", hit["Subject"]);
            }
        }
    }
}
