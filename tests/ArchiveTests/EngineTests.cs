/*
 * Tests PSTArchiveEngine and DataAccessLayer directly, with no form involved. Most tests open a
 * Workspace, write item files into its store, register the store with Register and call
 * ArchiveStore. Each run uses a Filter whose To date bounds it. Results are checked as rows
 * through Workspace.Query and as files under Store/. Other tests cover searching the index, folder
 * registration, scheduling queries, plain record calls and exports of an archived mail. Paths such
 * as Store/Mail are relative to the working directory.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using PrinoVex.Archiving;
using PrinoVex.Archiving.Engine;
using Xunit;

namespace ArchiveTests
{
    public class EngineTests
    {
        /// <summary>
        /// The same flag file as the tray tests use; a finished or failed ArchiveStore is expected
        /// to leave it absent.
        /// </summary>
        static readonly string Flag = Path.Combine(Workspace.Bin, "ArchivingOn.txt");

        /// <summary>
        /// The To date is the given timestamp, or now minus seven days as GetToDate("7 days")
        /// returns it.
        /// </summary>
        static Filter ArchiveFilter(string to = null)
        {
            Filter filter = new Filter();
            filter.To = to ?? new PSTArchiveEngine().GetToDate("7 days");
            return filter;
        }

        /// <summary>
        /// Sorted, so comparisons do not depend on the order of database rows.
        /// </summary>
        static string[] Subjects()
        {
            return Workspace.Query("Email", null, "Subject").Rows.Cast<DataRow>().Select(r => r[0].ToString()).OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// An item file is header lines, a blank line, then a Body section; received must be a
        /// yyyy-MM-dd HH:mm:ss time.
        /// </summary>
        static void AddMail(string folder, string file, string subject, string received)
        {
            File.WriteAllText(Path.Combine(folder, file), "MessageClass: IPM.Note\nSubject: " + subject + "\nSenderEmailAddress: dan@example.com\nTo: owner@example.com\nReceivedTime: " + received + "\n\n== Body ==\nwalnut harvest\n");
        }

        [Fact]
        public void ArchiveStoreArchivesMailsAttachmentsItemsAndIndex()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                PSTArchiveEngine engine = new PSTArchiveEngine();
                // The default To date covers every item in the store.
                engine.ArchiveStore(ws.StorePath, ArchiveFilter());

                Assert.Equal(new[] { "Field trip report", "Quarterly budget review", "Re: Quarterly budget review" }, Subjects());
                foreach (DataRow row in Workspace.Query("Email", null, "EmailID").Rows)
                    Assert.True(File.Exists("Store/Mail/" + row[0] + "_mail.msg"));
                DataRow attachment = Workspace.Query("Attachments", null, "AttachmentID", "FileName").Rows.Cast<DataRow>().Single();
                Assert.Equal("trip-notes.txt", attachment["FileName"]);
                // The one attachment gets a row, but no file is left in Store/Attachments after
                // the run.
                Assert.Empty(Directory.GetFiles("Store/Attachments"));
                // Each of these six item tables, names as they stand, gets exactly one row from
                // the store.
                foreach (string table in new[] { "Contact", "DistributionList", "Calender", "Notes", "Tasks", "Journal" })
                    Assert.Single(Workspace.Query(table, null, "EntryID").Rows);
                // Store/Contact ends with two files and Store/Journal with one.
                Assert.Equal(2, Directory.GetFiles("Store/Contact").Length);
                Assert.Single(Directory.GetFiles("Store/Journal"));
                // One ArchivedHistory row holds the run's counts per item type.
                DataRow history = Workspace.Query("ArchivedHistory", null, "EmailCount", "AttachmentCount", "JournalCount").Rows.Cast<DataRow>().Single();
                Assert.Equal("3", history["EmailCount"].ToString());
                Assert.Equal("1", history["JournalCount"].ToString());
                Assert.NotEqual("", Workspace.Query("MailBox", null, "LastArchivedOn").Rows[0][0].ToString());
                // A successful run leaves no flag behind.
                Assert.False(File.Exists(Flag));

                // A word found only inside the attachment finds its mail; emailFromAttachment
                // lists the attachment's ID followed by a comma.
                DataTable found = engine.SearchStore(new Filter { ToBeSearched = "zanzibarquokka" }, SortOrder.asc, "", "");
                DataRow hit = found.Rows.Cast<DataRow>().Single();
                Assert.Equal("Field trip report", hit["Subject"]);
                Assert.Equal(attachment["AttachmentID"] + ",", hit["emailFromAttachment"]);
            }
        }

        [Fact]
        public void MultiValuedFieldLeftEmptyIsNotTakenFromThePreviousItem()
        {
            using (Workspace ws = new Workspace())
            {
                // the map also keeps Categories, a field with several values, for these three types
                string map = File.ReadAllText("Schema/MapSchema.xml");
                foreach (string table in new[] { "Contact", "DistributionList", "Calender" })
                {
                    // Declares Categories as an Object[] column in the map for each of these three
                    // tables and adds the matching database column.
                    map = map.Replace("</" + table + ">", "<Column Type=\"Object[]\">Categories</Column></" + table + ">");
                    new PSTArchiveEngine().ExecuteQueryFromDatabase(new StringBuilder("ALTER TABLE " + table + " ADD COLUMN Categories TEXT"));
                }
                File.WriteAllText("Schema/MapSchema.xml", map);
                // Two Categories lines are put at the start of the existing contact, distribution
                // list and appointment files.
                foreach (string file in new[] { @"Contacts/carol-diaz.txt", @"Contacts/project-team.txt", @"Calendar/2025-04-08-planning.txt" })
                    File.WriteAllText(Path.Combine(ws.StorePath, file), "Categories: Clients\nCategories: Fair\n" + File.ReadAllText(Path.Combine(ws.StorePath, file)));
                // a later item of each type without categories
                File.WriteAllText(Path.Combine(ws.StorePath, "Contacts", "dan-lee.txt"), "MessageClass: IPM.Contact\nFullName: Dan Lee\nLastModificationTime: 2025-02-12 09:00:00\n");
                // Each type also gets a later item, by LastModificationTime, with no Categories
                // line.
                File.WriteAllText(Path.Combine(ws.StorePath, "Contacts", "walkers.txt"), "MessageClass: IPM.DistList\nDLName: Walkers\nMember: alice.walker@example.com\nLastModificationTime: 2025-02-13 09:00:00\n");
                File.WriteAllText(Path.Combine(ws.StorePath, "Calendar", "review.txt"), "MessageClass: IPM.Appointment\nSubject: Review\nLastModificationTime: 2025-04-03 09:00:00\n");
                ws.Register();
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());

                // The item with categories stores Clients, and every later item stores an empty
                // string rather than the previous item's value.
                Assert.Equal("Clients", Workspace.Query("Contact", "FullName = 'Carol Diaz'", "Categories").Rows[0][0]);
                Assert.Equal("", Workspace.Query("Contact", "FullName = 'Dan Lee'", "Categories").Rows[0][0]);
                Assert.Equal("", Workspace.Query("DistributionList", "DLName = 'Walkers'", "Categories").Rows[0][0]);
                Assert.Equal("", Workspace.Query("Calender", "Subject = 'Review'", "Categories").Rows[0][0]);
            }
        }

        [Fact]
        public void RecordsCreatedAtTheSameTimeGetDistinctIds()
        {
            using (Workspace ws = new Workspace())
            {
                string[][] ids = new string[2][];
                // Two parallel tasks each create 25 Notes through their own engine;
                // CreateTableRecord writes each new ID back into data[0], which starts empty.
                Action<int> create = t =>
                {
                    PSTArchiveEngine engine = new PSTArchiveEngine();
                    ids[t] = Enumerable.Range(0, 25).Select(n =>
                    {
                        string[] data = { "", "note " + t + "-" + n };
                        Assert.True(engine.CreateTableRecord("Notes", new[] { "NotesID", "Subject" }, data));
                        return data[0];
                    }).ToArray();
                };
                System.Threading.Tasks.Parallel.Invoke(() => create(0), () => create(1));
                // All 50 IDs differ and all 50 rows exist, so concurrent creation neither repeats
                // nor loses an ID.
                Assert.Equal(50, ids[0].Concat(ids[1]).Distinct().Count());
                Assert.Equal(50, Workspace.Query("Notes", null, "NotesID").Rows.Count);
            }
        }

        [Fact]
        public void SecondRunAddsOnlyNewItemsAndBatchesStopAtTheToDate()
        {
            using (Workspace ws = new Workspace())
            {
                // Without the distribution list file, that type is never archived in either run.
                File.Delete(Path.Combine(ws.StorePath, "Contacts", "project-team.txt"));
                ws.Register();
                // Bounded at 2025-04-01, the first run stores only the two budget mails; the field
                // trip mail is later.
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter("2025-04-01 00:00:00"));
                Assert.Equal(new[] { "Quarterly budget review", "Re: Quarterly budget review" }, Subjects());

                // A new mail and note dated after the first run's end.
                AddMail(Path.Combine(ws.StorePath, "Inbox"), "new.txt", "Walnut order", "2025-11-03 08:00:00");
                File.WriteAllText(Path.Combine(ws.StorePath, "Notes", "gate.txt"), "MessageClass: IPM.StickyNote\nSubject: Gate code\nLastModificationTime: 2025-11-04 08:00:00\n");
                // The second run adds the field trip mail and the new one without repeating the
                // first two, and records a second history row.
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());
                Assert.Equal(new[] { "Field trip report", "Quarterly budget review", "Re: Quarterly budget review", "Walnut order" }, Subjects());
                Assert.Equal(2, Workspace.Query("ArchivedHistory", null, "ArchivingID").Rows.Count);
                // no distribution list was ever archived, and the types after it still are
                Assert.Single(Workspace.Query("Notes", "Subject = 'Gate code'", "NotesID").Rows);
                // The note, a type handled after the never-archived distribution lists, is still
                // stored, and the contact stays a single row.
                Assert.Single(Workspace.Query("Contact", null, "ContactsID").Rows);
            }
        }

        [Fact]
        public void ItemTypeWithNothingArchivedYetStartsFromTheBaseDate()
        {
            using (Workspace ws = new Workspace())
            {
                // The contact is held back from the first run, so the Contact type has nothing
                // archived yet.
                string carol = Path.Combine(ws.StorePath, "Contacts", "carol-diaz.txt");
                string contact = File.ReadAllText(carol);
                File.Delete(carol);
                ws.Register();
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter("2025-04-01 00:00:00"));

                // a contact last changed before the newest archived mail comes into the store
                File.WriteAllText(carol, contact);
                // The second run must start Contact from the base date rather than where the first
                // run ended, or this older contact would be skipped.
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());
                Assert.Single(Workspace.Query("Contact", "FullName = 'Carol Diaz'", "ContactsID").Rows);
            }
        }

        [Fact]
        public void RunAfterADamagedItemFindsTheIndexUnlocked()
        {
            using (Workspace ws = new Workspace())
            {
                string damaged = Path.Combine(ws.StorePath, "Inbox", "damaged.txt");
                // An attachment whose body is not valid base64.
                File.WriteAllText(damaged, "MessageClass: IPM.Note\nSubject: Damaged\nReceivedTime: 2025-05-01 10:00:00\n\n== Attachment (base64): scan.pdf ==\n%%%%\n");
                ws.Register();
                // The damaged item leaves the first run with no mails stored.
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());
                Assert.Empty(Subjects());

                File.Delete(damaged);
                // With the damaged file gone, the next run must store all three mails, so the
                // failed run must have released the search index.
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());
                Assert.Equal(new[] { "Field trip report", "Quarterly budget review", "Re: Quarterly budget review" }, Subjects());
            }
        }

        [Fact]
        public void ExcludedFolderIsLeftOutAndDeleteMailEmptiesTheStore()
        {
            using (Workspace ws = new Workspace())
            {
                // deleteMail set, so the source files of archived mails are removed from the
                // store.
                ws.Register(deleteMail: "True");
                Filter filter = ArchiveFilter();
                // Excluding Sent Items keeps its reply out of the archive and its file in the
                // store.
                filter.AddExcludeFolder(@"\\Mailbox\Sent Items");
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, filter);

                Assert.Equal(new[] { "Field trip report", "Quarterly budget review" }, Subjects());
                // Every Inbox file is deleted after archiving; the excluded folder keeps its one
                // file.
                Assert.Empty(Directory.GetFiles(Path.Combine(ws.StorePath, "Inbox"), "*.txt"));
                Assert.Single(Directory.GetFiles(Path.Combine(ws.StorePath, "Sent Items"), "*.txt"));
            }
        }

        [Fact]
        public void DeleteMailKeepsAMailWhoseRecordWasNotStored()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register(deleteMail: "True");
                // the database refuses this one mail's row
                new PSTArchiveEngine().ExecuteQueryFromDatabase(new StringBuilder("CREATE TRIGGER refuse BEFORE INSERT ON Email WHEN NEW.Subject = 'Field trip report' BEGIN SELECT RAISE(ABORT, 'refused'); END"));
                // The trigger aborts the insert for one subject, so that mail gets no record.
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());

                Assert.Equal(new[] { "Quarterly budget review", "Re: Quarterly budget review" }, Subjects());
                // Only the file whose record failed stays in the Inbox.
                Assert.Equal(new[] { "2025-06-02-field-trip.txt" }, Directory.GetFiles(Path.Combine(ws.StorePath, "Inbox"), "*.txt").Select(Path.GetFileName).ToArray());
            }
        }

        [Fact]
        public void PauseStopsTheRunAndFailureRemovesTheFlag()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                // With IsPaused set before the run, nothing is stored, the mailbox is marked Pause
                // and no flag remains.
                PSTArchiveEngine engine = new PSTArchiveEngine { IsPaused = true };
                engine.ArchiveStore(ws.StorePath, ArchiveFilter());
                Assert.Empty(Subjects());
                Assert.Equal("Pause", Workspace.Query("MailBox", null, "Status").Rows[0][0]);
                Assert.False(File.Exists(Flag));

                // With the flag present, a run on a folder never registered must throw and still
                // remove the flag.
                File.WriteAllText(Flag, "");
                Assert.ThrowsAny<Exception>(() => new PSTArchiveEngine().ArchiveStore(Path.Combine(ws.Folder, "Unregistered"), ArchiveFilter()));
                Assert.False(File.Exists(Flag));
            }
        }

        [Fact]
        public void FolderWithQuoteIsRegisteredAndArchived()
        {
            using (Workspace ws = new Workspace())
            {
                // A folder name with an apostrophe must survive registration and archiving.
                string folder = Path.Combine(ws.StorePath, "O'Neil");
                Directory.CreateDirectory(folder);
                AddMail(folder, "a.txt", "From O'Neil", "2025-08-01 10:00:00");
                ws.Register();
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());

                // Joins mails to their folders; the apostrophe in the subject literal is doubled
                // for SQL.
                DataTable row = Workspace.Query("Email INNER JOIN Folder ON Email.FolderID = Folder.FolderID", "Email.Subject = 'From O''Neil'", "Folder.FolderName");
                Assert.Equal("O'Neil", row.Rows.Cast<DataRow>().Single()[0]);
            }
        }

        [Fact]
        public void SearchMatchesWordsDatesAndFoldersInOrder()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                PSTArchiveEngine engine = new PSTArchiveEngine();
                engine.ArchiveStore(ws.StorePath, ArchiveFilter());
                // Returns hit subjects in result order; the last two arguments are the page
                // settings, left empty here.
                Func<Filter, SortOrder, string[]> search = (f, o) =>
                    engine.SearchStore(f, o, "", "").Rows.Cast<DataRow>().Select(r => r["Subject"].ToString()).ToArray();

                // subject, body (stemmed), To and sender
                Assert.Equal(2, search(new Filter { ToBeSearched = "budgets" }, SortOrder.asc).Length);
                // A word found only in a body matches its mail.
                Assert.Equal(new[] { "Field trip report" }, search(new Filter { ToBeSearched = "photos" }, SortOrder.asc));
                // A recipient address matches; only the reply is kept among the hits to compare.
                Assert.Equal(new[] { "Re: Quarterly budget review" }, search(new Filter { ToBeSearched = "alice.walker@example.com" }, SortOrder.asc).Where(s => s.StartsWith("Re")).ToArray());
                // Part of a sender address is enough to match.
                Assert.Equal(new[] { "Field trip report" }, search(new Filter { ToBeSearched = "bob.marsh" }, SortOrder.asc));
                // A search text of % returns null rather than a table.
                Assert.Null(engine.SearchStore(new Filter { ToBeSearched = "%" }, SortOrder.asc, "", ""));
                // a word found only in an attachment, with no page size given
                Assert.Equal(new[] { "Field trip report" }, engine.SearchStore(new Filter { ToBeSearched = "zanzibarquokka" }, SortOrder.asc, null, null).Rows.Cast<DataRow>().Select(r => r["Subject"].ToString()).ToArray());

                // Empty search text matches every archived mail; desc puts the field trip mail
                // first and the original budget mail last.
                Filter all = new Filter { ToBeSearched = "" };
                Assert.Equal(new[] { "Field trip report", "Re: Quarterly budget review", "Quarterly budget review" }, search(all, SortOrder.desc));
                Filter march = new Filter { ToBeSearched = "" };
                // From and To set to March 2025 keep only the two budget mails.
                march.SetFromDate("2025-03-01 00:00:00");
                march.SetToDate("2025-04-01 00:00:00");
                Assert.Equal(new[] { "Quarterly budget review", "Re: Quarterly budget review" }, search(march, SortOrder.asc));

                // With Sent Items both included and excluded, the include wins and only the reply
                // in it matches.
                Filter included = new Filter { ToBeSearched = "budget" };
                included.AddIncludeFolder(@"\\Mailbox\Sent Items");
                included.AddExcludeFolder(@"\\Mailbox\Sent Items");
                Assert.Equal(new[] { "Re: Quarterly budget review" }, search(included, SortOrder.asc));
                // Excluding Sent Items alone leaves only the Inbox budget mail.
                Filter excluded = new Filter { ToBeSearched = "budget" };
                excluded.AddExcludeFolder(@"\\Mailbox\Sent Items");
                Assert.Equal(new[] { "Quarterly budget review" }, search(excluded, SortOrder.asc));
            }
        }

        [Fact]
        public void RepeatedSearchesLeaveNoIndexFilesOpen()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                PSTArchiveEngine engine = new PSTArchiveEngine();
                engine.ArchiveStore(ws.StorePath, ArchiveFilter());
                // One search first, so anything it opens and keeps is already counted.
                engine.SearchStore(new Filter { ToBeSearched = "budget" }, SortOrder.desc, "0", "100");
                // Counts this process's open file descriptors through the Linux /proc/self/fd
                // listing.
                int open = Directory.GetFiles("/proc/self/fd").Length;
                for (int i = 0; i < 20; i++)
                    engine.SearchStore(new Filter { ToBeSearched = "budget" }, SortOrder.desc, "0", "100");
                // Twenty more searches may add at most five descriptors.
                Assert.InRange(Directory.GetFiles("/proc/self/fd").Length, 0, open + 5);
            }
        }

        [Fact]
        public void RegisterAndAddFoldersLinkEachFolderToItsParent()
        {
            using (Workspace ws = new Workspace())
            {
                // Register returns the new mailbox's ID.
                string mailboxId = ws.Register();
                DataTable mailbox = Workspace.Query("MailBox", null, "MailboxID", "LastArchivedOn");
                Assert.Equal(mailboxId, mailbox.Rows[0]["MailboxID"].ToString());
                // Single throws unless the path has exactly one Folder row.
                Func<string, DataRow> folder = path => Workspace.Query("Folder", "FolderPath = '" + path + "'", "FolderID", "ParentFolderID", "MailboxID").Rows.Cast<DataRow>().Single();
                DataRow root = folder(@"\\Mailbox");
                // The root has parent 0; each child points at its parent's FolderID and at its
                // mailbox.
                Assert.Equal("0", root["ParentFolderID"].ToString());
                Assert.Equal(root["FolderID"].ToString(), folder(@"\\Mailbox\Inbox")["ParentFolderID"].ToString());
                Assert.Equal(mailboxId, folder(@"\\Mailbox\Inbox")["MailboxID"].ToString());

                Directory.CreateDirectory(Path.Combine(ws.StorePath, "Inbox", "Projects"));
                // A folder created after registration is added under its existing parent.
                Assert.True(new PSTArchiveEngine().OpenPSTAndAddFolder(@"\\Mailbox\Inbox\Projects", ws.StorePath));
                Assert.Equal(folder(@"\\Mailbox\Inbox")["FolderID"].ToString(), folder(@"\\Mailbox\Inbox\Projects")["ParentFolderID"].ToString());
                // pstTreeViewRootFolder returns the store's root folder name.
                Assert.Equal("Mailbox", new PSTArchiveEngine().pstTreeViewRootFolder(ws.StorePath));
            }
        }

        [Fact]
        public void FoldersSharingANameEachKeepTheirOwnSubfolders()
        {
            using (Workspace ws = new Workspace())
            {
                // Three branches each get Archive\Old, so three folders are named Archive and
                // three Old.
                string[] branches = { "Inbox", "Notes", "Sent Items" };
                foreach (string branch in branches)
                    Directory.CreateDirectory(Path.Combine(ws.StorePath, branch, "Archive", "Old"));
                ws.Register();
                Func<string, DataRow> folder = path => Workspace.Query("Folder", "FolderPath = '" + path + "'", "FolderID", "ParentFolderID").Rows.Cast<DataRow>().Single();
                foreach (string branch in branches)
                {
                    string archive = @"\\Mailbox\" + branch + @"\Archive";
                    // Each Archive must point at its own branch and each Old at its own Archive,
                    // never at a same-named folder elsewhere.
                    Assert.Equal(folder(@"\\Mailbox\" + branch)["FolderID"].ToString(), folder(archive)["ParentFolderID"].ToString());
                    Assert.Equal(folder(archive)["FolderID"].ToString(), folder(archive + @"\Old")["ParentFolderID"].ToString());
                }
            }
        }

        [Fact]
        public void FoldersWithASlashInTheirNameKeepOneRowAndTheirItems()
        {
            using (Workspace ws = new Workspace())
            {
                // on disk the stand-in keeps a slash in a folder name as %2F
                string family = Path.Combine(ws.StorePath, "Contacts", "Family%2FFriends");
                // A %2F in a folder name on disk is recorded as a slash in the folder path; this
                // folder exists at registration.
                Directory.CreateDirectory(family);
                File.WriteAllText(Path.Combine(family, "zoe.txt"), "MessageClass: IPM.Contact\nFullName: Zoe Hart\nLastModificationTime: 2025-02-12 09:00:00\n");
                ws.Register();
                // This folder appears only after registration, before the archive run.
                string reports = Path.Combine(ws.StorePath, "Inbox", "Q1%2FQ2");
                Directory.CreateDirectory(reports);
                AddMail(reports, "a.txt", "Half year", "2025-08-01 10:00:00");
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());

                // Single also proves each slashed path has one Folder row.
                Func<string, string> folderId = path => Workspace.Query("Folder", "FolderPath = '" + path + "'", "FolderID").Rows.Cast<DataRow>().Single()[0].ToString();
                // Each item's FolderID points at its own folder's row.
                Assert.Equal(folderId(@"\\Mailbox\Inbox\Q1/Q2"), Workspace.Query("Email", "Subject = 'Half year'", "FolderID").Rows[0][0].ToString());
                Assert.Equal(folderId(@"\\Mailbox\Contacts\Family/Friends"), Workspace.Query("Contact", "FullName = 'Zoe Hart'", "FolderID").Rows[0][0].ToString());
            }
        }

        [Fact]
        public void ScheduleListsMailboxesByTheirArchivedTime()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Register();
                PSTArchiveEngine engine = new PSTArchiveEngine();
                // Before any archive run the registered mailbox is listed as never archived.
                Assert.Single(engine.GetEmptyMailboxList().Rows);
                // GetToDate subtracts the frequency from now; only the date part is compared.
                Assert.Equal(DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd"), engine.GetToDate("7 days").Substring(0, 10));
                // GetFromDate subtracts the frequency from the given time: 2026-02-01 10:00:00
                // minus 7 days is 2026-01-25 10:00:00.
                Assert.Equal("2026-01-25 10:00:00", engine.GetFromDate("2026-02-01 10:00:00", "7 days"));

                engine.ArchiveStore(ws.StorePath, ArchiveFilter());
                Assert.Empty(engine.GetEmptyMailboxList().Rows);
                // A mailbox is due when SQLite's datetime of its last archive plus its frequency
                // is not after local now.
                string due = "datetime(mailbox.LastArchivedOn , mailbox.Frequency) <= datetime('now','localtime')";
                Assert.Empty(engine.ToBeArchiveMailBoxList(due).Rows);
                // A null condition edits every mailbox row, moving the last archive to a time the
                // test expects to be over a frequency ago.
                engine.EditTableRecord("MailBox", new[] { "LastArchivedOn" }, new[] { "2026-01-01 00:00:00" }, null);
                Assert.Single(engine.ToBeArchiveMailBoxList(due).Rows);

                // ResumeMailbox sets the mailbox's Status to Resume.
                engine.ResumeMailbox(ws.StorePath);
                Assert.Equal("Resume", Workspace.Query("MailBox", null, "Status").Rows[0][0]);
            }
        }

        [Fact]
        public void DatabaseCallsCreateEditDeleteWithNewIds()
        {
            using (Workspace ws = new Workspace())
            {
                PSTArchiveEngine engine = new PSTArchiveEngine();
                string[] first = { "", "one" }, second = { "", "two" };
                Assert.True(engine.CreateTableRecord("Notes", new[] { "NotesID", "Subject" }, first));
                Assert.True(engine.CreateTableRecord("Notes", new[] { "NotesID", "Subject" }, second));
                // IDs are handed out consecutively: the second is the first plus one.
                Assert.Equal(int.Parse(first[0]) + 1, int.Parse(second[0]));
                // The value with an apostrophe is stored as is.
                Assert.True(engine.EditTableRecord("Notes", new[] { "Subject" }, new[] { "O'Neil" }, "NotesID = " + first[0]));
                Assert.True(engine.DeleteTableRecord("Notes", "NotesID = " + second[0]));
                Assert.Equal("O'Neil", engine.ReadFromDatabase("Notes", new[] { "Subject" }, null).Tables[0].Rows.Cast<DataRow>().Single()[0]);
                Assert.True(engine.ExecuteQueryFromDatabase(new StringBuilder("DELETE FROM Notes")));

                // After the index is dropped, these three calls together must bring EmailIndex
                // back into sqlite_master.
                engine.ExecuteQueryFromDatabase(new StringBuilder("DROP INDEX EmailIndex"));
                engine.PragmaOrIndexQuery();
                engine.CallSynchronisation();
                engine.CallIndexQuery();
                Assert.Single(Workspace.Query("sqlite_master", "name = 'EmailIndex'", "name").Rows);
            }
        }

        [Fact]
        public void DataAccessLayerBuildsInsertAndUpdateQueries()
        {
            // No database is opened here; only query text is built.
            DataAccessLayer dal = new DataAccessLayer("", DataAccessLayer.StoreType.SQLite);
            // Table name upper-cased, numbers left bare, strings quoted with an apostrophe
            // doubled.
            Assert.Equal("INSERT INTO NOTES(NotesID ,Subject ) values(5,'O''Neil' )", dal.PrepareInsertQuery("Notes", new[] { "NotesID", "Subject" }, new[] { "5", "O'Neil" }).ToString());
            // A null value becomes an empty string literal, and the condition follows WHERE
            // unchanged.
            Assert.Equal("UPDATE NOTES SET NotesID =  5  ,Subject = ''  WHERE NotesID = 5", dal.PrepareUpdateQuery("Notes", new[] { "NotesID", "Subject" }, new[] { "5", null }, "NotesID = 5").ToString());
        }

        [Fact]
        public void ArchivedMailOpensInTheDefaultStoreAndExports()
        {
            using (Workspace ws = new Workspace())
            {
                string mailboxId = ws.Register();
                new PSTArchiveEngine().ArchiveStore(ws.StorePath, ArchiveFilter());
                string emailId = Workspace.Query("Email", "Subject = 'Field trip report'", "EmailID").Rows[0][0].ToString();
                string msg = Path.GetFullPath("Store/Mail/" + emailId + "_mail.msg");

                PSTArchiveEngine engine = new PSTArchiveEngine();
                // GetDefaultPst names the Store/Outlook folder.
                Assert.Equal(Path.GetFullPath("Store/Outlook"), Path.GetFullPath(engine.GetDefaultPst()));
                // Adding the message writes one item file there and returns the ID that DeleteMail
                // then uses to remove it.
                string entryId = engine.AddMsgToOutlook(msg);
                Assert.Contains("Subject: Field trip report", File.ReadAllText(Directory.GetFiles("Store/Outlook", "*.txt").Single()));
                engine.DeleteMail(entryId);
                Assert.Empty(Directory.GetFiles("Store/Outlook", "*.txt"));

                Directory.CreateDirectory("out");
                // The temporary folder exists during the EML export and is gone after
                // DeleteOutlookTempFolder.
                engine.CreateOutlookTempFolder("ExportTemp");
                engine.ExportAsEml(msg, Path.GetFullPath("out/trip.eml"));
                engine.DeleteOutlookTempFolder("ExportTemp");
                Assert.Contains("Subject: Field trip report", File.ReadAllText("out/trip.eml"));
                Assert.False(Directory.Exists("Store/Outlook/ExportTemp"));

                // CreatePstTemplate takes the mailbox ID and an output folder ending in a slash;
                // ExportAsPst then writes one Mailbox_*.pst directory holding the mailbox's
                // folders, Journal among them, with the mail in its Inbox.
                engine.CreatePstTemplate(mailboxId, Path.GetFullPath("out") + "/");
                engine.ExportAsPst(msg, @"\\Mailbox\Inbox");
                string pst = Directory.GetDirectories("out", "Mailbox_*.pst").Single();
                Assert.True(Directory.Exists(Path.Combine(pst, "Journal")));
                Assert.Contains("Subject: Field trip report", File.ReadAllText(Directory.GetFiles(Path.Combine(pst, "Inbox"), "*.txt").Single()));
            }
        }
    }
}
