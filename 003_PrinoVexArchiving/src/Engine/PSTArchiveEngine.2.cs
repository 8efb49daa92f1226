using System;
using System.Collections.Generic;
#region References
using log4net;
using Redemption;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Configuration;
using CS_Stemmer;
using System.Diagnostics;
using System.Collections;
using Lucene.Net.Search;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Index;
using Lucene.Net.Documents;
using Lucene.Net.QueryParsers;
using System.Management;
#endregion
namespace PrinoVex.Archiving.Engine
{
    public partial class PSTArchiveEngine
    {
        #region Archive Engine Functions
        /// <summary>
        /// Gets a list of mailboxes that are to be processed
        /// </summary>
        /// <param name="filter">Filter to be Applied on the Mailbox Table</param>
        /// <returns>Datatable containing the mailbox paths</returns>
        public DataTable ToBeArchiveMailBoxList(string filter)
        {
            string[] columns;
            DataSet dtsMailbox;
            DataTable dtblMailbox;

            try
            {
                columns = new string[] { "MailboxPath", "LastArchivedOn", "IncludeFolders", "ExcludeFolders", "Frequency", "Status" };
                // Opens the data access layer before the read. GetEmptyMailboxList does not do
                // this and relies on an earlier connection.
                connectDatabase();
                dtsMailbox = ReadFromDatabase("Mailbox", columns, filter);
                dtblMailbox = dtsMailbox.Tables[0];
            }
            catch (Exception ex)
            {
                PSTArchiveEngine.m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  ToBeArchiveMailBoxList    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }

            return dtblMailbox;
        }
        public DataTable GetEmptyMailboxList()
        {
            string[] columns;
            string filter;
            DataSet dtsMailbox;
            DataTable dtblMailbox;

            try
            {
                columns = new string[] { "MailboxPath", "LastArchivedOn", "IncludeFolders", "ExcludeFolders", "Frequency", "Status" };
                // Selects mailboxes that have never been archived.
                filter = "LastArchivedOn is null";
                dtsMailbox = ReadFromDatabase("Mailbox", columns, filter);
                dtblMailbox = dtsMailbox.Tables[0];
            }
            catch (Exception ex)
            {
                PSTArchiveEngine.m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  GetEmptyMailboxList    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }

            return dtblMailbox;
        }
        public string GetToDate(string frequency)
        {
            // Builds a SQLite expression that moves the current local time back by the frequency
            // modifier, e.g. "7 days" gives now minus seven days. Quotes in the frequency are
            // doubled so the literal stays closed.
            string toDate = "datetime('now','localtime' ,'-" + escapeSqlValue(frequency) + "' )";
            string[] col = { toDate };
            DataSet ds = ReadFromDatabase(null, col, null);
            DataTable dtb = ds.Tables[0];
            // The result column is named after the expression text, so the same string is used as
            // the key to read the single row back.
            string Todate = dtb.Rows[0][toDate].ToString();
            return Todate;
        }

        public string GetFromDate(string prepareFromDate, string frequency)
        {

            //to select appropriate records in Mailbox table according to frequency
            DateTime dt = DateTime.Parse(prepareFromDate);
            // Rewrites the parsed value in the yyyy-MM-dd HH:mm:ss form that SQLite datetime()
            // accepts. DateTime.Parse reads the input with the current culture, so the stored text
            // must suit that culture.
            prepareFromDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
            // Subtracts the frequency from the given time instead of from now. For example, a
            // frequency of "1 month" moves the value back one month.
            prepareFromDate = "datetime('" + prepareFromDate + "' ,'-" + escapeSqlValue(frequency) + "' )";
            string[] col = { prepareFromDate };
            DataSet ds = ReadFromDatabase(null, col, null);
            DataTable dtb = ds.Tables[0];
            // The column name again equals the expression text, which is why the full expression
            // string is the lookup key.
            string Todate = dtb.Rows[0][prepareFromDate].ToString();
            return Todate;
        }
        #region Archive Functions
        #region addingDataExtraction
        /// <summary>
        /// Log off from the Redemption session
        /// </summary>
        public void PstLogoff()
        {
            m_objRDOSession.Logoff();
        }

        private void setArchiveFlag()
        {
            // The flag file sits next to the executing assembly. Its presence marks an archive run
            // in progress, and creating it is skipped if it already exists.
            FileInfo info = new FileInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ArchivingOn.txt");

            if (!info.Exists)
            {
                FileStream fs = info.Create();
                fs.Close();
            }
        }

        private string getExePath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private void resetArchiveFlag()
        {
            FileInfo info = new FileInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ArchivingOn.txt");

            if (info.Exists == true)
            {
                // Deleting the flag file ends the in-progress marker. Nothing happens if the file
                // is already gone.
                info.Delete();
            }
        }

        private void deleteSearchFolder()
        {
            try
            {
                searchFolder.Delete();
            }
            catch (Exception ExceptionObject)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + " PSTArchiveEngine    ->  deleteSearchFolder    ->  " + ExceptionObject.StackTrace + Environment.NewLine + ExceptionObject.Message);
                throw ExceptionObject;
            }
        }

        private void initializeLogValues()
        {
            // The counters are reset before the mailbox entry is read, so the values in use always
            // belong to the current mailbox.
            l = generateNewID();

            m = 0;
            JQTY4Xa83b = 0;
            UYIYxdT44e = 0;
            eKLYmWOTqP = 0;
            LyiY8k5FeG = 0;
            lWwYFreGTN = 0;
            n = 0;

            MTlYPDxmWo = new DataTable();
            getMailBoxEntry();
        }

        #endregion

        #region createPSTStructure

        /// <summary>
        /// Log on to the PST with the pst path
        /// </summary>
        /// <param name="pstPath">Path of the PST</param>
        /// <returns>Name of the default store</returns>
        public string pstTreeViewRootFolder(string pstPath)
        {
            logonPST(pstPath);

            string defaultStoreName = m_objRDOSession.Stores.DefaultStore.Name;

            return defaultStoreName;
        }
        /// <summary>
        /// Adding each subfolder one by one in the PST object model
        /// </summary>
        /// <param name="startFolder">Folder to be added</param>
        public void addFolderToPSTTreeView(RDOFolder startFolder)
        {
            foreach (RDOFolder folder in startFolder.Folders)
            {
                string name = folder.Name;
                // The cast to RDOFolder2 is needed for FolderPath, and it throws if the folder
                // does not support that interface.
                RDOFolder2 f2 = (RDOFolder2)folder;
                string folderPath = f2.FolderPath;
                if (folder.Folders.Count > 0)
                {
                    addFolderToPSTTreeView(folder);
                }
            }
        }

        /// <summary>
        /// Importing a message file into the PST folder matching the folder path
        /// </summary>
        /// <param name="currFolder">folder to import into</param>
        /// <param name="noteString">message file to import</param>
        /// <param name="folderToArchive">Folder to be imported into in unique string form</param>
        /// <returns>returns the folder path when the current folder matches, otherwise the searched common path</returns>
        private string exportAsPstDefination(RDOFolder currFolder, string noteString, string folderToArchive)
        {
            string commonPath;
            try
            {
                RDOFolder2 currFolder2 = (RDOFolder2)currFolder;
                commonPath = currFolder2.FolderPath;
                // Folder paths carry "%" as "%25" and "/" as "%2F". They are decoded here so they
                // compare equal to the plain path passed in.
                commonPath = commonPath.Replace("%25", "%");
                commonPath = commonPath.Replace("%2F", "/");
                // Case-insensitive comparison, so a difference in letter case alone does not stop
                // the import.
                if ((commonPath.ToUpper()) == (folderToArchive.ToUpper()))
                {
                    RDOMail item = currFolder.Items.Add(currFolder.DefaultItemType);

                    string extn = Path.GetExtension(noteString).ToUpper();
                    // Only .MSG, .VCF and .ICS files are imported. For any other extension the new
                    // item is saved without importing anything.
                    switch (extn)
                    {
                        case ".MSG":
                            item.Import(noteString, rdoSaveAsType.olMSG);
                            break;
                        case ".VCF":
                            item.Import(noteString, rdoSaveAsType.olVCard);
                            break;
                        case ".ICS":
                            item.Import(noteString, rdoSaveAsType.olICal);
                            break;
                    }
                    item.Save();
                    return currFolder2.FolderPath.ToString(); ;
                }
                else
                {
                    string parentFolder = null;
                    // From here on the target is compared without its store segment. For
                    // "\\\\Store\\Inbox", the segments are "", "", "Store", "Inbox", and blanking
                    // index 2 yields "\\\\\\Inbox", so paths from stores with different names can
                    // match.
                    folderToArchive = getCommonPath(folderToArchive);

                    foreach (RDOFolder2 folder in currFolder.Folders)
                    {
                        parentFolder = folder.FolderPath.Replace("%25", "%");
                        parentFolder = parentFolder.Replace("%2F", "/");
                        parentFolder = getCommonPath(parentFolder);


                        // Each child path is decoded and stripped of its store segment the same
                        // way as the target, so both sides have the same shape.
                        if ((parentFolder.ToUpper()) == (folderToArchive.ToUpper()))
                        {
                            currFolder = (RDOFolder)folder;

                            RDOMail item = currFolder.Items.Add(currFolder.DefaultItemType);
                            string extn = Path.GetExtension(noteString).ToUpper();
                            switch (extn)
                            {
                                case ".MSG":
                                    item.Import(noteString, rdoSaveAsType.olMSG);
                                    break;
                                case ".VCF":
                                    item.Import(noteString, rdoSaveAsType.olVCard);
                                    break;
                                case ".ICS":
                                    item.Import(noteString, rdoSaveAsType.olICal);
                                    break;
                            }
                            item.Save();
                            // Only the first matching child receives the item. The loop stops once
                            // it has saved.
                            break;

                        }
                        else
                        {
                            if (folder.Folders.Count > 0)
                            {
                                // Searches deeper levels with the already-stripped target. What
                                // the recursive call returns is not used here.
                                exportAsPstDefination((RDOFolder)folder, noteString, folderToArchive);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  exportAsPstDefination    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

            // Reached when the current folder itself did not match. The value returned is then the
            // stripped common path, not the original argument.
            return folderToArchive;
        }
        /// <summary>
        /// Add unusual folders like Suggested Contacts, Junk Email which otherwise arent present in the PST as default folders to the PST
        /// </summary>
        private void addOtherFolders()
        {
            try
            {
                string columns = null;
                string type = null;
                string folderToArchive = null;
                RDOFolder rootF = m_RDOPstStore.IPMRootFolder;
                RDOFolder2 rootF2 = (RDOFolder2)rootF;
                // Each row needs FolderPath, FolderName and FolderType columns. The row for the
                // IPM root is skipped because that folder already exists in the store.
                foreach (DataRow row in pstFoldersTable.Rows)
                {
                    folderToArchive = row["FolderPath"].ToString();
                    if ((rootF2.FolderPath.ToString().ToUpper()) == (folderToArchive.ToUpper()))
                    {
                        //:root folder never needed to be created
                    }
                    else
                    {
                        columns = row["FolderName"].ToString();
                        type = row["FolderType"].ToString();

                        // Maps the stored FolderType codes to the values passed to createFolders.
                        // Codes not listed here pass through unchanged, and a non-numeric code
                        // makes Convert.ToInt32 throw.
                        switch (type)
                        {
                            case "1":
                                type = "9";
                                break;
                            case "2":
                                type = "10";
                                break;
                            case "4":
                                type = "11";
                                break;
                            case "5":
                                type = "12";
                                break;
                            case "3":
                                type = "13";
                                break;
                            case "0":
                                type = "6";
                                break;

                        }
                        createFolders(rootF, folderToArchive, Convert.ToInt32(type));
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  addOtherFolders    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Create the folder(if not already exist) in the PST as the folder string provided
        /// </summary>
        /// <param name="currFolder"> Folder to create in</param>
        /// <param name="folderString">Folder name to create with path</param>
        /// <param name="folderType">Type of folder to create</param>
        private void createFolders(RDOFolder currFolder, string folderString, int folderType)
        {
            RDOFolder subFolder = null;
            string[] folders = null;
            string path = "\\\\";
            try
            {
                subFolder = currFolder;
                folders = folderString.Split('\\');
                // Starts at index 3 because splitting "\\\\Store\\Inbox\\Sub" gives "", "",
                // "Store", "Inbox", "Sub". Index 3 is the first folder under the store.
                for (int i = 3; i < folders.Length; i++)
                {
                    // Cleared before each search, so a null after getFolderInstance means no
                    // folder has that name and path.
                    sEWY0FnIhG = null;
                    string folder = folders[i].ToString();
                    // Builds "\\\\\\Inbox" and then "\\\\\\Inbox\\Sub", the same shape as a
                    // FolderPath with the store name removed in getFolderInstance. The stored name is
                    // plain, so it is encoded as FolderPath carries it ("%" as "%25", "/" as "%2F").
                    path = path + "\\" + folder.Replace("%", "%25").Replace("/", "%2F");
                    // Searches the whole tree from the starting folder. A folder counts as found
                    // only when both its name and its stripped path match.
                    getFolderInstance(currFolder, folder, path);
                    if (sEWY0FnIhG == null)
                    {
                        // The stored name is already decoded, so the new folder gets it as it is.
                        sEWY0FnIhG = subFolder.Folders.Add(folder, folderType);
                    }
                    // The found or newly created folder becomes the parent for the next path
                    // segment.
                    subFolder = sEWY0FnIhG;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. Path segments after the failing one are not
                // created, and the caller carries on.
                m_objLogFile.Error("PSTArchiveEngine class -> createFolders() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// To get a folder instance
        /// </summary>
        /// <param name="p_objFolder">Folder through which recursion will happen to get the folder</param>
        /// <param name="f_strFolderToSearch">Name of the folder to find</param>
        /// <param name="f_strFolderPath">Path of the folder to find</param>
        public void getFolderInstance(RDOFolder p_objFolder, string f_strFolderToSearch, string f_strFolderPath)
        {
            try
            {
                int recordCount = p_objFolder.Folders.Count;
                // Redemption folder collections are indexed from 1, so the loop runs from 1 to
                // Count inclusive.
                for (int iCnt = 1; iCnt <= recordCount; iCnt++)
                {
                    RDOFolder2 m_objFolder2;
                    m_objFolder2 = ((RDOFolder2)((RDOFolder)p_objFolder).Folders[iCnt]);
                    string strGetFolderPath = m_objFolder2.FolderPath;
                    // Blanks the store segment of the path, so the result can be compared with the
                    // path built in createFolders.
                    strGetFolderPath = getCommonPath(strGetFolderPath);
                    if (Convert.ToString(m_objFolder2.Name).Equals(f_strFolderToSearch, StringComparison.OrdinalIgnoreCase) && Convert.ToString(strGetFolderPath).Equals(f_strFolderPath, StringComparison.OrdinalIgnoreCase))
                    {
                        sEWY0FnIhG = (RDOFolder)m_objFolder2;
                        break;
                    }
                    else
                    {
                        if (m_objFolder2.Folders.Count > 0)
                        {
                            // The recursive call reports a match only through sEWY0FnIhG. Other
                            // siblings are still visited after it.
                            getFolderInstance((RDOFolder)m_objFolder2, f_strFolderToSearch, f_strFolderPath);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" NsfToPstConversion -> getFolderInstance() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Extract the commonPath of the immediate parent a folder
        /// </summary>
        /// <param name="uniqueString">Path of the folder for which the parent path is to be extarcted</param>
        /// <returns></returns>
        private string getParentFolderPath(string uniqueString)
        {
            string[] parentNodes;

            int i;
            string commonPath;
            try
            {
                parentNodes = uniqueString.Split(new char[] { '\\' });
                // Drops the last segment, so "\\\\S\\A\\B" becomes "\\\\S\\A". An empty string
                // splits into one segment and gives an empty result.
                string[] partParentNodes = new string[parentNodes.Length - 1];
                for (i = 0; i < partParentNodes.Length; i++)
                {
                    partParentNodes[i] = parentNodes[i];
                }
                commonPath = string.Join("\\", partParentNodes);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getParentFolderPath    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
            return commonPath;
        }

        /// <summary>
        /// Extract the commonPath after the IPM Subtree
        /// </summary>
        /// <param name="uniqueString">Path of the folder for which the parent path is to be extarcted</param>
        /// <returns></returns>
        private string getCommonPath(string uniqueString)
        {
            string[] parentNodes;
            string commonPath;
            try
            {
                parentNodes = uniqueString.Split(new char[] { '\\' });
                parentNodes = uniqueString.Split(new char[] { '\\' });
                // Needs at least three segments. A shorter path throws IndexOutOfRangeException,
                // which is logged and rethrown. The split is repeated, but both calls give the
                // same result.
                parentNodes[2] = "";
                commonPath = string.Join("\\", parentNodes);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getCommonPath    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
            return commonPath;
        }
        /// <summary>
        /// Recursion through a folder to get the folder instance as the path of the needed folder is provided
        /// </summary>
        /// <param name="currFolder">Current Folder through which the recursion is happening</param>
        /// <param name="folderToArchive">Folderpath to search</param>
        private void getParentNodeInstance(RDOFolder currFolder, string folderToArchive)
        {
            try
            {
                string parentFolder = null;
                foreach (RDOFolder2 folder in currFolder.Folders)
                {
                    // The path is upper-cased before the store segment is blanked, and the
                    // comparison below is case-insensitive.
                    parentFolder = getCommonPath(folder.FolderPath.ToUpper());


                    if ((parentFolder.ToUpper()) == (folderToArchive.ToUpper()))
                    {
                        // Result is returned through m_RDOFolder. The break only ends the loop at
                        // this level.
                        m_RDOFolder = (RDOFolder)folder;
                        break;
                    }
                    else
                    {
                        if (folder.Folders.Count > 0)
                        {
                            getParentNodeInstance((RDOFolder)folder, folderToArchive);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getParentNodeInstance    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Initiate the database instance
        /// </summary>
        private void connectDatabase()
        {
            try
            {
                // Reads DatabaseType and ConnectionString from the executable's appSettings. A
                // missing key makes .Value throw, and the error is logged and rethrown.
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                string strDatabaseType = config.AppSettings.Settings["DatabaseType"].Value;
                string strConnectionString = config.AppSettings.Settings["ConnectionString"].Value;
                // Only "SQLLITE" is recognised, in any case. Any other value leaves dataAccessLayer
                // unchanged.
                switch (strDatabaseType.ToUpper())
                {
                    case "SQLLITE":
                        dataAccessLayer = new DataAccessLayer(strConnectionString, DataAccessLayer.StoreType.SQLite);
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  connectToDatabase    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Clean and stem the string including the keywords of the user
        /// </summary>
        /// <param name="filter">User provided keywords</param>
        /// <returns>Cleaned array of keywords as to be searched</returns>
        private string[] cleanAndStemString(Filter filter)
        {
            string[] strSearch = null;
            try
            {
                Cleaner cln = new Cleaner();
                Stemmer st = new Stemmer();
                // The text is cleaned first and then split on single spaces. Runs of spaces
                // produce empty entries, which the loop skips, so every word is stemmed once.
                filter.ToBeSearched = cln.ParseString(filter.ToBeSearched);
                strSearch = filter.ToBeSearched.Split(' ');
                List<string> words = new List<string>();
                for (int idx = 0; idx < strSearch.Length; idx++)
                {
                    if (strSearch[idx] != "" && strSearch[idx] != null)
                    {
                        words.Add(st.stem(strSearch[idx]));
                    }
                }
                return words.ToArray();
            }
            catch (Exception ex)
            {
                // After a failure the method returns the raw split words, or null if the failure
                // came before the split.
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  cleanAndStemString    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
            }
            return strSearch;
        }

        /// <summary>
        /// Create some include and exclude filters for search according to the path
        /// </summary>
        /// <param name="filter">User Provided Filter</param>
        /// <param name="includeFolderList">Formatted include folderpaths</param>
        /// <param name="excludeFolderList">Formatted exclude folderpaths</param>
        private void includeAndExcludeFolderForSearchStore(Filter filter, out string includeFolderList, out string excludeFolderList)
        {
            includeFolderList = null;
            excludeFolderList = null;
            try
            {
                string folder;
                if (filter.IncludeFolders.Count > 0)
                {
                    includeFolderList = " Folder.FolderPath  IN (";
                    foreach (string includeFolder in filter.IncludeFolders)
                    {
                        folder = includeFolder;
                        includeFolderList = includeFolderList + " '" + escapeSqlValue(folder) + "' , ";
                    }
                    // Each entry ends in " , ", so cutting the last two characters removes the
                    // final ", ". For A and B the result is " Folder.FolderPath  IN ( 'A' ,  'B' )
                    // ".
                    includeFolderList = includeFolderList.Substring(0, includeFolderList.Length - 2) + ") ";

                }
                else
                {
                    includeFolderList = "";
                }
                // Exclusions apply only when there are no inclusions. When both lists are set, the
                // exclude list comes out empty.
                if (filter.ExcludeFolders.Count > 0 && filter.IncludeFolders.Count < 1)
                {
                    excludeFolderList = " Folder.FolderPath  NOT IN (";
                    foreach (string excludeFolder in filter.ExcludeFolders)
                    {
                        folder = excludeFolder;
                        excludeFolderList = excludeFolderList + " '" + escapeSqlValue(folder) + "', ";
                    }
                    // Entries end in "', ", so cutting two characters leaves the last closing
                    // quote before ")".
                    excludeFolderList = excludeFolderList.Substring(0, excludeFolderList.Length - 2) + ") ";
                }
                else
                {
                    excludeFolderList = "";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  includeAndExcludeFolderForSearchStore    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Applying the filter on to the master PST to discard messages that need not be searches
        /// </summary>
        /// <param name="strSearch">User provided formated keywords</param>
        /// <param name="searchColumn">Full text property to be searched in</param>
        /// <param name="filter">Filter to be applied</param>
        /// <returns>Formated keyword as per user filter needs</returns>
        private string createSearchFilter(string[] strSearch, string searchColumn, Filter filter)
        {
            string searchFilter = "";
            try
            {
                for (int i = 0; i < strSearch.Length; i++)
                {
                    if (strSearch[i] != null)
                    {
                        string temp = searchFilter;
                        searchFilter = temp + searchColumn + " LIKE '%" + escapeSqlValue(strSearch[i]) + "%' or ";
                    }
                    else
                    {
                        // A null keyword adds LIKE '%%', which matches any non-null value in the
                        // column.
                        searchFilter = searchFilter + searchColumn + " LIKE '%%' or ";
                    }
                }

                // Removes the trailing "or " (three characters), so the last term ends with a
                // space. With no keywords the filter stays "".
                if (searchFilter.Length > 3)
                {
                    searchFilter = searchFilter.Substring(0, searchFilter.Length - 3);
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  createSearchFilter    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

            return searchFilter;
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a quoted query literal
        /// </summary>
        /// <param name="value">Value to be placed in the query</param>
        /// <returns>Escaped value</returns>
        private string escapeSqlValue(string value)
        {
            // A null value stays null. In concatenation it becomes an empty string, which makes an
            // empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        private void logonPST(string pstPath)
        {
            try
            {
                prepareMasterPST(pstPath, null);
            }
            catch (Exception ex)
            {
                //throw the exception to higher level
                throw ex;
            }
        }

        private void prepareMasterPST(string dbPath, string PstPassword)
        {
            try
            {
                m_objRDOSession = new RDOSession();

                // Opens the store in Unicode format. logonPST passes a null password.
                m_RDOPstStore = m_objRDOSession.LogonPstStore(dbPath, Convert.ToInt32(rdoMsgFileFormat.rdoFormatUnicode), PstPassword);
                m_RDOFolder = m_RDOPstStore.IPMRootFolder;
                RDOFolder sFolder = m_RDOPstStore.SearchRootFolder;

                // Search folders with this name left from earlier runs are removed before a new
                // one is made. A failed delete is ignored so the rest still run.
                foreach (RDOFolder folder in m_RDOPstStore.SearchRootFolder.Folders)
                {
                    try
                    {
                        if (folder.Name.Contains("PrinoVex Email Backup"))
                        {
                            folder.Delete();
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                // The IPM tree is validated before the new search folder is added under the search
                // root.
                m_RDOPstStore.ValidateIPMTree();
                // Kept in searchFolder so that deleteSearchFolder can remove it later.
                searchFolder = sFolder.Folders.AddSearchFolder("PrinoVex Email Backup", null);
            }
            catch (Exception ex)
            {
                //throw the exception to higher level
                throw ex;
            }
        }

        private void getMailBoxEntry()
        {
            string[] columns;
            string filter;
            DataSet ds;
            DataTable dtb;

            try
            {
                PQMYj4QBVf = getExePath();
                columns = new string[] { "MailboxID", "DeleteMail" };
                // Looks up the mailbox by searchFor. Only the first row is read, and no match
                // makes Rows[0] throw, which is logged and rethrown.
                filter = "MailboxPath = '" + escapeSqlValue(searchFor) + "'";
                ds = dataAccessLayer.ReadRecord("MailBox", columns, filter);
                dtb = ds.Tables[0];
                // MailboxID must be an integer. Any other value makes Convert throw.
                FtcYIOgrY3 = System.Convert.ToInt32(dtb.Rows[0]["MailboxID"].ToString());
                exLYisfjv7 = dtb.Rows[0]["DeleteMail"].ToString();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getMailBoxEntry    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }
        #endregion // EOR add extraction
        #endregion
        #endregion
    }
}
