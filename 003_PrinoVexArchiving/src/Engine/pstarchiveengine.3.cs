/*
 * Registers a PST store's folder tree in the database and then archives its items by date range.
 * CreateFolderTable logs on to the PST and gives the mailbox a new ID in FtcYIOgrY3. It then walks
 * the folders depth first, builds one insert per folder, runs them as a single batch, and only
 * then creates the MailBox row. StoreEmails reads the configured stores and caches the mailbox's
 * existing folders in MTlYPDxmWo. CategoryMail then adds folders to searchFolder and collects
 * inserts for unseen folders in xtGYWIqRV7, and SearchFolderArchiveFilter archives mail and, in
 * backup mode, other item types. The methods share the fields fldID, FtcYIOgrY3, data_set and
 * data_table, so a call can overwrite values that another reads.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using log4net;
using Redemption;
using System.Data;
using System.IO;
using System.Management;
using System.Xml;

namespace PrinoVex.Archiving.Engine
{
    public partial class PSTArchiveEngine
    {
        /// <summary>
        /// Changes the caller's mailboxData by writing the new mailbox ID into element 0. The
        /// folder batch runs before CreateRecord, so if any folder step throws, no MailBox row is
        /// created.
        /// </summary>
        public void CreateFolderTable(string profilePath, string[] mailboxFields, string[] mailboxData)
        {
            StringBuilder str = new StringBuilder(100);
            // Maps each generated folder ID (as a string) to its folder path; GetParentFolderId
            // searches this map by path to link each child to its parent.
            Hashtable store = new Hashtable();
            try
            {
                string[] folderFields;
                string[] folderData;
                XmlNodeList folderCols = null;
                string storeName;
                // The path is kept in the shared field searchFor as well as being passed to
                // logonPST, which must run before the store fields below are read.
                searchFor = profilePath;
                connectDatabase();
                // folderCols supplies the column names that InsertFolderRecord copies into
                // folderFields, so each data array below must list its values in that column
                // order.
                getFields("Folder", out folderFields, out folderData, out folderCols);
                logonPST(searchFor);
                // The same ID goes into the caller's array and, as an int, into FtcYIOgrY3, which
                // every folder row carries as its fourth value.
                mailboxData[0] = generateNewID().ToString();
                FtcYIOgrY3 = Convert.ToInt32(mailboxData[0]);
                // The root row is named after the session's default store, while the folders below
                // it come from m_RDOPstStore.IPMRootFolder.
                storeName = m_objRDOSession.Stores.DefaultStore.Name;
                fldID = generateNewID();
                // The name is decoded before it goes into the path, so a store named O'Neil is
                // stored as O'Neil with the path \\O'Neil.
                storeName = EscapeFolderPath(storeName);
                // Root row values are ID, name, parent 0, mailbox ID, item type 0 and path; a
                // store named Mailbox gets the path \\Mailbox.
                string[] data = { fldID.ToString(), storeName, "0", FtcYIOgrY3.ToString(), "0", @"\\" + storeName };
                if (!store.Contains(fldID.ToString()))
                {
                    // Registering the root path lets top-level folders find it: a folder whose
                    // parent FolderPath decodes to \\Mailbox gets the root's ID as its parent.
                    store.Add(fldID.ToString(), @"\\" + storeName);
                }
                str.Append(InsertFolderRecord(folderFields, folderCols, data));
                str.Append(";");
                // The cast is needed because CreateFolderEntry takes RDOFolder2 for its FolderPath
                // and DefaultItemType members.
                RDOFolder2 rootFolder = (RDOFolder2)m_RDOPstStore.IPMRootFolder;
                CreateFolderEntry(rootFolder, folderFields, folderCols, str, store);
                // All inserts, joined with semicolons, go to the database in one ExecuteQuery
                // call.
                dataAccessLayer.ExecuteQuery((str));
                dataAccessLayer.CreateRecord("MailBox", mailboxFields, mailboxData);
            }
            catch (Exception e)
            {
                // The error is logged with a timestamp and rethrown, so the caller sees the
                // failure and no MailBox row is written.
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  createFolderTable    ->  " + e.StackTrace + Environment.NewLine + e.Message));
                throw e;
            }
        }

        /// <summary>
        /// Walks the tree depth first, adding one insert per folder to folderData. A parent is
        /// always registered in store before its children are visited, so the path lookup for a
        /// parent can find it.
        /// </summary>
        private void CreateFolderEntry(RDOFolder2 parentFolder, string[] folderFields, XmlNodeList folderCols, StringBuilder folderData, Hashtable store)
        {
            string folderPath;
            try
            {
                // Each folder's row is appended before its children are visited and before the
                // next sibling is. For example, Inbox, then Inbox\Work, then Sent.
                foreach (RDOFolder2 subFolder in parentFolder.Folders)
                {
                    string name = (subFolder).Name.ToString();
                    // The parent is matched by its path, so two folders that share a name, such as
                    // two folders called Archive, each keep their own children.
                    string parent = EscapeFolderPath(((RDOFolder2)subFolder.Parent).FolderPath);
                    // fldID is a shared field, so after the walk it holds the ID of the last
                    // folder visited, not of the root.
                    fldID = generateNewID();
                    // The check stops a duplicate key from making Hashtable.Add throw. If the ID
                    // generator repeats a value, the folder keeps the earlier path in the map.
                    if (!store.Contains(fldID.ToString()))
                    {
                        store.Add(fldID.ToString(), EscapeFolderPath((subFolder).FolderPath));
                    }
                    folderPath = EscapeFolderPath((subFolder).FolderPath);
                    // Values follow the root row's order. The parent ID comes from the path
                    // lookup, and a parent path not found in store yields 0, the root's own parent
                    // value.
                    string[] data = { fldID.ToString(), EscapeFolderPath(name), GetParentFolderId(store, parent).ToString(), FtcYIOgrY3.ToString(), (subFolder).DefaultItemType.ToString(), folderPath };
                    folderData.Append(InsertFolderRecord(folderFields, folderCols, data));
                    folderData.Append(";");
                    // Only folders with subfolders recurse; the same store and StringBuilder are
                    // passed down, so all levels add to one map and one batch.
                    if ((subFolder).Folders.Count > 0)
                    {
                        CreateFolderEntry(subFolder, folderFields, folderCols, folderData, store);
                    }
                }
            }
            catch (Exception e)
            {
                // Rethrowing ends the whole walk, and CreateFolderTable then skips its
                // ExecuteQuery, so none of the gathered inserts are run.
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  createFolderEntry    ->  " + e.StackTrace + Environment.NewLine + e.Message));
                throw e;
            }
        }

        /// <summary>
        /// Decodes the %25 and %2F escapes that
        /// Redemption uses in folder paths. %2F is decoded first, so %252F (a name holding the
        /// text %2F) becomes %2F and is not decoded a second time to /.
        /// </summary>
        private string EscapeFolderPath(string path)
        {
            // Replace on a null path throws; the exception is caught and logged, and the null path
            // is returned unchanged.
            try
            {
                path = path.Replace("%2F", "/");
                path = path.Replace("%25", "%");
                return path;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  createFolderEntry    ->  " + ex.StackTrace + Environment.NewLine + ex.Message));
                return path;
            }
        }

        /// <summary>
        /// Overwrites folderFields in place with the InnerText of each node in folderCols, so the
        /// array must have at least as many slots as there are column nodes. PrepareInsertQuery
        /// builds the insert text, and the caller appends it to the batch.
        /// </summary>
        private StringBuilder InsertFolderRecord(string[] folderFields, XmlNodeList folderCols, string[] data)
        {
            int i3 = 0;
            try
            {
                foreach (XmlNode node in folderCols)
                {
                    // Runs again on every call and writes the same names each time, so the same
                    // array can be reused for every row.
                    folderFields[i3] = node.InnerText;
                    i3++;
                }
                return dataAccessLayer.PrepareInsertQuery("Folder", folderFields, data);
            }
            catch (Exception e)
            {
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  insertFolderRecord    ->  " + e.StackTrace + Environment.NewLine + e.Message));
                throw e;
            }

        }

        /// <summary>
        /// Compares paths without regard to case. Returns 0 when no entry matches, which is the
        /// same parent value the store root uses.
        /// </summary>
        private int GetParentFolderId(Hashtable store, string parentFolderName)
        {
            int parentFolderID = 0;
            try
            {
                parentFolderID = 0;
                // A linear scan over every registered folder. If two entries share a path apart
                // from case, Hashtable order decides which ID is returned.
                foreach (DictionaryEntry dtEntry in store)
                {
                    if (dtEntry.Value.ToString().ToUpper() == parentFolderName.ToUpper())
                    {
                        // Keys are stored as the string form of the generated ID and parsed back
                        // to int here.
                        return Convert.ToInt32(dtEntry.Key.ToString());
                    }
                }
                return parentFolderID;

            }
            catch (Exception e)
            {
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  getParentFolderId    ->  " + e.StackTrace + Environment.NewLine + e.Message));
                throw e;
            }
        }

        /// <summary>
        /// Looks up a folder ID by exact path within the current mailbox FtcYIOgrY3. If several
        /// rows match, the last one wins. Both no match and a failed query return 0, so the two
        /// cannot be told apart.
        /// </summary>
        private int GetFolderIdByPath(string currentFolderPath)
        {
            int parentFolderID = 0;
            try
            {
                string[] fields = { "FolderID" };
                // Single quotes are doubled for SQL, so O'Neil becomes 'O''Neil' in the condition.
                string folderConditions = "FolderPath ='" + currentFolderPath.Replace("'", "''") + "' and MailBoxID =" + FtcYIOgrY3;
                // Overwrites the shared data_set and data_table fields, which GetFolderTable also
                // sets.
                data_set = dataAccessLayer.ReadRecord("Folder", fields, folderConditions);
                data_table = data_set.Tables[0];
                foreach (DataRow dataRow in data_table.Rows)
                {
                    parentFolderID = Convert.ToInt32(dataRow[0].ToString());
                }

                return parentFolderID;

            }
            catch (Exception e)
            {
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  getParentFolderId    ->  " + e.StackTrace + Environment.NewLine + e.Message));
                return 0;
            }
        }

        /// <summary>
        /// Prepares the configured directories and makes sure the mail store is compressed. In
        /// backup mode it also creates the stores for the other item types. It then records any new
        /// folders, runs the date-filtered archive, and, if paused, marks the mailbox as Pause and
        /// removes the ArchivingOn.txt marker.
        /// </summary>
        private void StoreEmails(RDOFolder rootFolder, Filter oFilterArchive)
        {
            // The shared buffer is reset here because CategoryMail appends folder inserts to it
            // during the walk.
            xtGYWIqRV7 = new StringBuilder();
            try
            {
                // A missing key makes Settings[...] return null, so .Value throws, and the error
                // is logged and rethrown.
                string exchangeSchema = config.AppSettings.Settings["ArchivingType"].Value.ToString();
                PIBYJFLuDv = config.AppSettings.Settings["AttachmentPath"].Value.ToString();
                TBHYZ5XkLT = config.AppSettings.Settings["MailStore"].Value.ToString();

                string mailStorePath = TBHYZ5XkLT;
                // CreateDirectory does nothing when the directory already exists, so this is safe
                // to repeat on every run.
                Directory.CreateDirectory(PIBYJFLuDv);
                Directory.CreateDirectory(TBHYZ5XkLT);

                mailStorePath = mailStorePath.Replace("\\", "//");
                mailStorePath = mailStorePath.Substring(0, mailStorePath.Length - 2);
                DirectoryInfo mailStoreDirectory = new DirectoryInfo(mailStorePath);
                // Compress is only invoked when the directory does not already carry the
                // Compressed attribute.
                if (!((mailStoreDirectory.Attributes & FileAttributes.Compressed) == FileAttributes.Compressed))
                {

                    string pathForWmi = "Win32_Directory.Name=" + "\"" + mailStorePath + "\"";

                    using (ManagementObject dir = new ManagementObject(pathForWmi))
                    {

                        ManagementBaseObject outParams = dir.InvokeMethod("Compress", null, null);
                        uint result = (uint)(outParams.Properties["ReturnValue"].Value);

                    }
                }

                // The comparison ignores case, so Backup and backup also select this branch.
                if (exchangeSchema.ToUpper() == "BACKUP")
                {
                    P2HYX6UBoT = config.AppSettings.Settings["ContactStore"].Value.ToString();
                    JiJYrNZ5EL = config.AppSettings.Settings["CalenderStore"].Value.ToString();
                    UrgYB672ZS = config.AppSettings.Settings["NotesStore"].Value.ToString();
                    i = config.AppSettings.Settings["TaskStore"].Value.ToString();
                    j = config.AppSettings.Settings["JournalStore"].Value.ToString();

                    Directory.CreateDirectory(P2HYX6UBoT);
                    Directory.CreateDirectory(JiJYrNZ5EL);
                    Directory.CreateDirectory(UrgYB672ZS);
                    Directory.CreateDirectory(i);
                    Directory.CreateDirectory(j);
                }

                // Caches the mailbox's existing FolderID and FolderPath rows, so
                // GetFolderIDIntoDataTable can tell new folders from known ones.
                MTlYPDxmWo = GetFolderTable();
                CategoryMail(rootFolder, oFilterArchive);
                // The batch only runs if the walk produced at least one insert.
                if (xtGYWIqRV7.ToString() != "" && xtGYWIqRV7.ToString() != null)
                {
                    dataAccessLayer.ExecuteQuery(xtGYWIqRV7);
                }
                xtGYWIqRV7 = new StringBuilder();
                SearchFolderArchiveFilter(oFilterArchive);
                // IsPaused can be set during SearchFolderArchiveFilter, which returns early when
                // it is, and this then records the paused state.
                if (IsPaused)
                {
                    string conditions = "MailboxID    =   " + FtcYIOgrY3.ToString();
                    string[] columns = { "Status" };
                    string[] data = { "Pause" };
                    connectDatabase();
                    dataAccessLayer.UpdateRecord("MailBox", columns, data, conditions);
                    // The marker file sits in the application base directory and is deleted only
                    // on pause.
                    FileInfo fileInfo = new FileInfo(System.AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  storeEmails    ->  " + ex.StackTrace + Environment.NewLine + ex.Message));
                throw ex;
            }
        }

        /// <summary>
        /// Recursively adds folders to searchFolder.SearchContainers and collects inserts for
        /// folders missing from the cache. The two branches differ only in the exclude check. The
        /// Deleted Items folder and its whole subtree are skipped because continue comes before the
        /// recursion.
        /// </summary>
        private void CategoryMail(RDOFolder rootFolder, Filter oFilterArchive)
    {
           string isFolder = "";
        try
        {
                // Fetched again on every recursive call so it can be compared with each child at
                // that level.
                RDOFolder deletedItemsFldr = m_RDOPstStore.GetDefaultFolder(rdoDefaultFolders.olFolderDeletedItems);
                if (oFilterArchive.IsExcludeFolderSet)
                {
                    // Exclusion only keeps a folder out of the search containers. Its folder row
                    // is still recorded, and its subfolders are still visited and checked by their
                    // own paths.
                    if (!IsExcludeFolder((RDOFolder2)rootFolder, oFilterArchive))
                        searchFolder.SearchContainers.Add((RDOFolder2)rootFolder);

                    foreach (RDOFolder recFolder in rootFolder.Folders)
                    {
                        // Entry IDs are compared by the store rather than as plain strings.
                        if (m_RDOPstStore.CompareEntryIDs(deletedItemsFldr.EntryID, recFolder.EntryID))
                            continue;

                        if (!IsExcludeFolder((RDOFolder2)recFolder, oFilterArchive))
                            searchFolder.SearchContainers.Add(recFolder);

                         // GetFolderIDIntoDataTable returns an empty string for a known folder, so
                         // only new folders add text to the batch.
                         isFolder  = GetFolderIDIntoDataTable((RDOFolder2)recFolder);
                         if (isFolder != "" && isFolder != null)
                             xtGYWIqRV7.Append(isFolder);

                        if (recFolder.Folders.Count > 0)
                        {
                            CategoryMail(recFolder, oFilterArchive);
                        }
                    }
                }
                else
                {
                    searchFolder.SearchContainers.Add((RDOFolder2)rootFolder);
                    foreach (RDOFolder recFolder in rootFolder.Folders)
                    {
                        if (m_RDOPstStore.CompareEntryIDs(deletedItemsFldr.EntryID, recFolder.EntryID))
                            continue;

                        searchFolder.SearchContainers.Add(recFolder);
                        isFolder = GetFolderIDIntoDataTable((RDOFolder2)recFolder);
                        if (isFolder != "" && isFolder != null)
                            xtGYWIqRV7.Append(isFolder);

                        if (recFolder.Folders.Count > 0)
                        {
                            CategoryMail(recFolder, oFilterArchive);
                        }
                    }
                }
        }
        catch (Exception ex)
        {
            m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  categoryMail    ->  " + ex.StackTrace + Environment.NewLine + ex.Message));
            throw ex;
        }
    }

        /// <summary>
        /// Matches the raw FolderPath, not decoded by EscapeFolderPath, against each exclude entry
        /// exactly and ignoring case. There is no prefix match, so excluding \\Mailbox\Inbox does
        /// not exclude \\Mailbox\Inbox\Work, and an empty list returns false.
        /// </summary>
        private bool IsExcludeFolder(RDOFolder2 rootFolder, Filter oFilterArchive)
        {
            string isFolder;
            string folderPath;

            try
            {
                folderPath = rootFolder.FolderPath;
                for (int i = 0; i < oFilterArchive.ExcludeFolders.Count; i++)
                {
                    isFolder = oFilterArchive.ExcludeFolders[i].ToString();
                    if (folderPath.ToUpper() == isFolder.ToUpper())
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  isExcludeFolder    ->  " + e.StackTrace + Environment.NewLine + e.Message));
                throw e;
            }
        }

        /// <summary>
        /// Returns the insert text for a folder not yet in the cache, or an empty string for a
        /// known one. Either way, fldID is left holding the folder's ID. Errors are logged and not
        /// rethrown, so a failure returns whatever text was built, possibly empty.
        /// </summary>
        private string GetFolderIDIntoDataTable(RDOFolder2 folder)
        {
            StringBuilder sbFolderInsert = new StringBuilder();
            bool check = false;
            string folder_path;

            DataRow foldersRows;

            try {

                // Folders whose path holds a single quote are escaped before lookup
                folder_path = folder.FolderPath.ToString();
                folder_path = EscapeFolderPath(folder_path);

                // Single quotes are doubled for DataTable expression syntax, so O'Neil is matched
                // as 'O''Neil'.
                DataRow[] foundRows = MTlYPDxmWo.Select("FolderPath = '" + folder_path.Replace("'", "''") + "'");
                // If more than one cached row matches, fldID ends with the last row's ID.
                for (int i5 = 0; i5 < foundRows.Length; i5++)
                {
                    foldersRows = foundRows[i5];
                    check = true;
                    // On a match, the found ID is left in the shared field fldID for later
                    // code to use.
                    fldID = Convert.ToInt32(foldersRows["FolderID"].ToString());
                }

                // For a new folder, PXulcanqH builds the insert and is expected to set fldID
                // before the row is cached. The cached row keeps the decoded path, as the stored
                // rows do, so a later Select for this folder matches it.
                if (!check) {
                    // The new row is added to the cache at once, so a later Select for the same
                    // path during this walk finds it and emits no second insert.
                    sbFolderInsert.Append(configureRootFolder(folder_path));
                    DataRow foldersDetials = MTlYPDxmWo.NewRow();
                    foldersDetials["FolderID"] = fldID;
                    foldersDetials["FolderPath"] = folder_path;
                    MTlYPDxmWo.Rows.Add(foldersDetials);
            } 
        } 
            catch (Exception e) {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getFolderIDIntoDataTable    ->  " + e.StackTrace + Environment.NewLine + e.Message);
            }
            return sbFolderInsert.ToString();
        }

        /// <summary>
        /// Reads the mailbox's FolderID and FolderPath rows. The returned table is the same object
        /// left in the shared data_table field, and failures are logged and rethrown.
        /// </summary>
        private DataTable GetFolderTable()
        {
            try
            {
                String[] fields = { "FolderID", "FolderPath" };
                data_set = dataAccessLayer.ReadRecord("Folder", fields, "MailBoxID = " + FtcYIOgrY3);
                data_table = data_set.Tables[0];
                return data_table;

            }
            catch (Exception e)
            {
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  getFolderIDIntoDataTable    ->  " + e.StackTrace + Environment.NewLine + e.Message));
                throw e;
            }
        }

        /// <summary>
        /// Archives mail first, then, in backup mode, contacts, distribution lists, tasks, notes,
        /// calendar and journal items. Errors are logged and not rethrown, so StoreEmails still
        /// reaches its pause check afterwards.
        /// </summary>
        private void SearchFolderArchiveFilter(Filter objFilter)
        {
           
            string strFilterMessageClass = null;
            string strFilterReceivingTime = null;
            string ServerLastTime = null;
            string ServerLastTimeContact = null;
            string ServerLastTimeDistributionList = null;
            string ServerLastTimeTasks = null;
            string ServerLastTimeNotes = null;
            string ServerLastTimeCalender = null;
            string ServerLastTimeJournal = null;
            string sFromDate = null;
            bool isSharepntoDay = true;
            string lastArchiveDate = null;
            string tempdot = null;
            int toDate_partition_days = 0;

            try
            {
                string exchangeSchema = config.AppSettings.Settings["ArchivingType"].Value.ToString();

                // BatchDuration is a whole number of days and must be positive for the first-run
                // windows below to advance.
                toDate_partition_days = Convert.ToInt32(config.AppSettings.Settings["BatchDuration"].Value.ToString());

                strFilterReceivingTime = "ReceivedTime";
                strFilterMessageClass = config.AppSettings.Settings["MailMessageClass"].Value.ToString();
                // objFilter.To is rewritten in place in a fixed format, so the caller's filter
                // object sees the change.
                objFilter.To = Convert.ToDateTime(objFilter.To).ToString("yyyy-MM-dd HH:mm:ss");
                String sharepntoDate = objFilter.To;

                #region For  mail
                // An empty string means no mail has been archived yet for this mailbox, which
                // selects the windowed first run below.
                ServerLastTime = GetLastReceivedOrModifiedTime(strFilterReceivingTime, "Email");
                if (ServerLastTime != "")
                {
                    // On later runs there is one pass from the last received time to To, and the
                    // start is that time itself, with no added second.
                    sFromDate = DateTime.Parse(ServerLastTime).ToString("yyyy-MM-dd HH:mm:ss");
                    objFilter.From = sFromDate;

                    if (IsPaused)
                    {
                        // Returning here on pause also skips the backup item types.
                        return;
                    }
                    archiveByFilter(sFromDate, sharepntoDate, strFilterMessageClass, strFilterReceivingTime);
                    createArchivedStatus(objFilter);
                    if (IsPaused)
                    {
                        return;
                    }
                    saveMail(objFilter, (RDOFolder)searchFolder);
                
                }
                else
                {
                    // The first run splits the range into windows. With BatchDuration 30 and To at
                    // base day D plus 70, the windows are D to D+30, D+30 to D+60, and then D+60
                    // to To, because D+90 passes To.
                    lastArchiveDate = config.AppSettings.Settings["ArchiveBaseDate"].Value.ToString();

                    objFilter.From = DateTime.Parse(lastArchiveDate).ToString("yyyy-MM-dd HH:mm:ss");
                    createArchivedStatus(objFilter);
                    while (true)
                    {
                        tempdot = Convert.ToDateTime(lastArchiveDate).AddDays(toDate_partition_days).ToString("yyyy-MM-dd HH:mm:ss");
                        // Once a window's end would pass To, it is clamped to To and the flag is
                        // cleared, so this window is the last.
                        if ((Convert.ToDateTime(tempdot) > Convert.ToDateTime(objFilter.To)))
                        {

                            tempdot = sharepntoDate;
                            isSharepntoDay = false;
                        }
                        lastArchiveDate = DateTime.Parse(lastArchiveDate).ToString("yyyy-MM-dd HH:mm:ss");
                        if (IsPaused)
                        {
                            return;
                        }
                        archiveByFilter(lastArchiveDate, tempdot, strFilterMessageClass, strFilterReceivingTime);
                        if (IsPaused)
                        {
                            return;
                        }

                        saveMail(objFilter, (RDOFolder)searchFolder);

                        // The end of each window becomes the start of the next, so the windows
                        // meet with no gap.
                        lastArchiveDate = tempdot;
                        if (IsPaused)
                        {
                            return;
                        }
                        if (!isSharepntoDay)
                        {
                            break;
                        }
                    }
                }
                #endregion For  mail
                if (exchangeSchema.ToUpper() == "BACKUP")
                {
                    // Non-mail items are filtered by last modification time rather than received
                    // time.
                    strFilterReceivingTime = "LastModificationTime";
                    // An item type with nothing archived yet starts from ArchiveBaseDate, as mail
                    // does on its first run, not from another type's last time. A type with a last
                    // time starts a second after it, so the items stored then are not stored again.
                    string baseFromDate = DateTime.Parse(config.AppSettings.Settings["ArchiveBaseDate"].Value.ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    ServerLastTimeContact = GetLastReceivedOrModifiedTime(strFilterReceivingTime, "Contact");
                    sFromDate = baseFromDate;
                    if (ServerLastTimeContact != "")
                    {
                        sFromDate = DateTime.Parse(ServerLastTimeContact).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    strFilterMessageClass = config.AppSettings.Settings["ContactMessageClass"].Value.ToString();
                    // Each item type runs archiveByFilter for its own message class before its own
                    // archive call. Nothing in this backup section checks IsPaused.
                    archiveByFilter(sFromDate, sharepntoDate, strFilterMessageClass, strFilterReceivingTime);
                    archiveContacts(objFilter, (RDOFolder)searchFolder);

                    ServerLastTimeDistributionList = GetLastReceivedOrModifiedTime(strFilterReceivingTime, "DistributionList");
                    sFromDate = baseFromDate;
                    if (ServerLastTimeDistributionList != "")
                    {
                        sFromDate = DateTime.Parse(ServerLastTimeDistributionList).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    strFilterMessageClass = config.AppSettings.Settings["DistributionListMessageClass"].Value.ToString();
                    archiveByFilter(sFromDate, sharepntoDate, strFilterMessageClass, strFilterReceivingTime);
                    archiveDistributionList(objFilter, (RDOFolder)searchFolder);

                    ServerLastTimeTasks = GetLastReceivedOrModifiedTime(strFilterReceivingTime, "Tasks");
                    sFromDate = baseFromDate;
                    if (ServerLastTimeTasks != "")
                    {
                        sFromDate = DateTime.Parse(ServerLastTimeTasks).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    strFilterMessageClass = config.AppSettings.Settings["TaskMessageClass"].Value.ToString();
                    archiveByFilter(sFromDate, sharepntoDate, strFilterMessageClass, strFilterReceivingTime);
                    archiveTasks(objFilter, (RDOFolder)searchFolder);

                    ServerLastTimeNotes = GetLastReceivedOrModifiedTime(strFilterReceivingTime, "Notes");
                    sFromDate = baseFromDate;
                    if (ServerLastTimeNotes != "")
                    {
                        sFromDate = DateTime.Parse(ServerLastTimeNotes).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    strFilterMessageClass = config.AppSettings.Settings["NoteMessageClass"].Value.ToString();
                    archiveByFilter(sFromDate, sharepntoDate, strFilterMessageClass, strFilterReceivingTime);
                    archiveNotes(objFilter, (RDOFolder)searchFolder);

                    ServerLastTimeCalender = GetLastReceivedOrModifiedTime(strFilterReceivingTime, "Calender");
                    sFromDate = baseFromDate;
                    if (ServerLastTimeCalender != "")
                    {
                        sFromDate = DateTime.Parse(ServerLastTimeCalender).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    strFilterMessageClass = config.AppSettings.Settings["CalendarMessageClass"].Value.ToString();
                    archiveByFilter(sFromDate, sharepntoDate, strFilterMessageClass, strFilterReceivingTime);
                    archiveCalender(objFilter, (RDOFolder)searchFolder);

                    ServerLastTimeJournal = GetLastReceivedOrModifiedTime(strFilterReceivingTime, "Journal");
                    sFromDate = baseFromDate;
                    if (ServerLastTimeJournal != "")
                    {
                        sFromDate = DateTime.Parse(ServerLastTimeJournal).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    strFilterMessageClass = config.AppSettings.Settings["JournalMessageClass"].Value.ToString();
                    archiveByFilter(sFromDate, sharepntoDate, strFilterMessageClass, strFilterReceivingTime);
                    // Journal items are the last type handled, and after this the method returns
                    // to StoreEmails.
                    archiveJournal(objFilter, (RDOFolder)searchFolder);
                }
            }
            catch (Exception e)
            {
                // The exception is swallowed after logging, so items archived before the failure
                // stay archived and later types are skipped.
                m_objLogFile.Error((DateTime.Now.ToString() + "PSTArchiveEngine    ->  searchFolderArchiveFilter    ->  " + e.StackTrace + Environment.NewLine + e.Message));
            }
        }
    }

}
