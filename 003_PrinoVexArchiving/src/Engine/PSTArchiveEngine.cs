/*
 * Archives a PST store into a database and a Lucene index through Redemption, and searches the
 * archive by joining SQL filters with Lucene hits. It also offers thin database wrappers and
 * helpers that import, export and stage messages in the default Outlook store. The Redemption
 * session, the store and the working folder (m_objRDOSession, m_RDOPstStore, m_RDOFolder) are
 * shared fields that later calls reuse. DeleteMail, ExportAsEml and ExportAsPst therefore depend
 * on an earlier call having opened a store or set the folder. Every database entry point calls
 * connectDatabase before using dataAccessLayer. Failures are logged to the static logger, then
 * rethrown, except where SearchStore returns null or DeleteOutlookTempFolder only logs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml;

using Microsoft.Win32;
using log4net.Config;
using log4net;
using Lucene.Net.Store;
using Lucene.Net.Search;
using Lucene.Net.QueryParsers;
using Lucene.Net.Analysis.Standard;
using System.Runtime.InteropServices;
using System.Management;
using Lucene.Net.Documents;

namespace PrinoVex.Archiving.Engine
{
    public partial class PSTArchiveEngine
    {
        /// <summary>
        /// Static, so every instance logs through the same logger; each catch block in this class
        /// writes the time, stack trace and message to it.
        /// </summary>
        public static log4net.ILog m_objLogFile;
        /// <summary>
        /// Replaced by GetDefaultPst, which logs off any previous session first, so only one
        /// session is held per engine at a time.
        /// </summary>
        private Redemption.RDOSession m_objRDOSession;
        /// <summary>
        /// After GetDefaultPst this is the profile's default store; ExportAsPst reads its root from
        /// whichever store was opened last.
        /// </summary>
        private Redemption.RDOPstStore m_RDOPstStore;
        /// <summary>
        /// Working folder shared across calls: AddMsgToOutlook, CreateOutlookTempFolder and
        /// ExportAsPst set it, while DeleteMail and ExportAsEml read it and so need one of those
        /// called first.
        /// </summary>
        private Redemption.RDOFolder m_RDOFolder;
        private Redemption.RDOFolder m_RDODefaultFolder;
        private Redemption.RDOSearchFolder searchFolder;
        /// <summary>
        /// Stays null until connectDatabase runs, which is why every public database method calls
        /// connectDatabase before touching it.
        /// </summary>
        private DataAccessLayer dataAccessLayer = null;
        
        private string[] exlcudeAttachmnts;
        private string[] includeAttachmnts;
        private string mailboxID;
        private string columns;
        private string exportPath;
        private string docType;
        private string m_strIndexDestinationFolder;
        private string m_strIndexSourceFolder;
        private System.Data.DataSet data_set;
        /// <summary>
        /// SearchStore builds its result in this field and returns it, so each search replaces the
        /// table a caller got from the previous one.
        /// </summary>
        private System.Data.DataTable data_table;
        private int totalProcessed;
        private System.Xml.XmlDocument doc;
        private string batchCommand;
        private string tempPath;
        private string i;
        private int batch;
        private int fldID;
        private string attachmentString;
        private int noOfDupMsgs;
        private int folderSize;
        private int pstSize;
        private int remainingPstSize;
        private int remainingFldSize;
        private int fldSize;
        private int limitSize;
        private int totalMessageSize;
        private string mailBoxId;
        private string sourceCpId;
        /// <summary>
        /// Filled by SearchStore from cleanAndStemString, with single quotes doubled and '%'
        /// removed; it stays null until the first search that has text.
        /// </summary>
        public string[] tokensToBeSearched;

        //privacy search declarations
        private DataTable pstFoldersTable = null;
        /// <summary>
        /// Set to the store path by ArchiveStore; the constructor resets it to null.
        /// </summary>
        private string searchFor = "";
        private Configuration config;
        private DataTable primaryEmailIdTable;
        private StringBuilder queryColumns;
        private string prvZipPath;
        public bool IsPaused = false;

        // archive run state: mailbox and mail IDs, folder cache, SQL batch, column names and values,
        // store folders, archiving ID and item counters
        private int FtcYIOgrY3, At1YwllcFv, l, m, n, JQTY4Xa83b, UYIYxdT44e, eKLYmWOTqP, LyiY8k5FeG, lWwYFreGTN, giqYSsvwn3;
        private DataTable MTlYPDxmWo;
        private StringBuilder xtGYWIqRV7;
        private string[] ow3Y6oH0QD, hfoYfJ3d49;
        private string TBHYZ5XkLT, PIBYJFLuDv, P2HYX6UBoT, JiJYrNZ5EL, UrgYB672ZS, j, k, exLYisfjv7, PQMYj4QBVf, rcAYaULRBo, ce0YcVvU1V;
        private Redemption.RDOFolder sEWY0FnIhG;

        /// <summary>
        /// XmlConfigurator.Configure reads the log4net section of the application's config file;
        /// the rest of the body zeroes the size and duplicate counters and clears the search and
        /// export state.
        /// </summary>
        public PSTArchiveEngine()
        {
            log4net.Config.XmlConfigurator.Configure();
            dataAccessLayer = null;

            noOfDupMsgs = 0;
            folderSize = 0;
            pstSize = 0;
            remainingPstSize = 0;
            remainingFldSize = 0;
            fldSize = 0;
            limitSize = 0;
            totalMessageSize = 0;
            sourceCpId = null;
            tokensToBeSearched = null;
            searchFor = null;
            pstFoldersTable = null;
            config = null;
            queryColumns = null;
            prvZipPath = null;
        }

        /// <summary>
        /// The order is fixed: open the PST, connect the database, prepare log values and the index
        /// folder, mark archiving as running, store the mails, then remove the search folder, log
        /// off and clear the mark. StoreEmails starts from whatever m_RDOFolder holds after that
        /// setup.
        /// </summary>
        public void ArchiveStore(string StorePath, PrinoVex.Archiving.Filter ArchiveFilter)
        {
            try
            {
                // Opens the executable's own configuration, not a per-user one, and keeps it in
                // config for the later steps.
                this.config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                this.searchFor = StorePath;
                logonPST(StorePath);
                connectDatabase();
                initializeLogValues();
                createIndexFolder();

                // Filter repeated folders here
                setArchiveFlag();
                StoreEmails(m_RDOFolder, ArchiveFilter);
                // The search folder is deleted before PstLogoff so the store is still open when it
                // is removed.
                deleteSearchFolder();
                PstLogoff();

                // Reached only on success; on failure the catch below clears the running state
                // itself.
                resetArchiveFlag();
            }
            catch (Exception ex)
            {
                // On failure, ArchivingOn.txt beside the executing assembly is deleted directly,
                // and the session is logged off only if one was created, before the error is
                // logged and rethrown.
                FileInfo fInfo = new FileInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ArchivingOn.txt");
                if (fInfo.Exists)
                    fInfo.Delete();
                if (m_objRDOSession != null)
                    PstLogoff();
                m_objLogFile.Error(DateTime.Now.ToString() + " PSTArchiveEngine    ->  ArchiveStore    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Builds a SQL WHERE clause from dates, folder and attachment fragments and the stemmed
        /// search words, then reads the matching emails. If there is text to find, it also runs a
        /// Lucene query and merges in emails whose body or attachments matched, recording the
        /// matched attachment IDs in the emailFromAttachment column. Paging turns into a "limit
        /// offset,length" suffix.
        /// </summary>
        public DataTable SearchStore(PrinoVex.Archiving.Filter SearchFilter, PrinoVex.Archiving.SortOrder Order, string pageNo, string pageSize)
        {
            string emailsId = null;
            string attachmentString = null;
            string msg_retrieve = null;
            string emailFolder, attachmentFilter;
            DataTable resultTable;
            DataSet resultset;
            string somestring = null;
            string limit;
            int i;
            string[] _fieldNames;
            string _tableNames;
            DataColumn[] PrimaryKeyColumns;
            DataColumn dcEmail;
            int pageStart, pageLength;
            IndexSearcher searcher = null;

            try
            {
                connectDatabase();
                // An empty search string skips tokenizing, so tokensToBeSearched keeps its old
                // value; the Trim check further down stops those stale tokens from being used.
                if (SearchFilter.ToBeSearched != "")
                {
                    // WOrds search case: 0
                    if ((SearchFilter.ToBeSearched.Length == 1) && ((SearchFilter.ToBeSearched == "%") || (SearchFilter.ToBeSearched == "<") || (SearchFilter.ToBeSearched == "&") || (SearchFilter.ToBeSearched == ">")))
                    {
                        // A lone %, <, & or > returns null right away; the finally block still
                        // clears the folder flags.
                        return null;
                    }
                    else
                    {
                        // Words search case: (from lucene.net search result) 1 or more than one word
                        tokensToBeSearched = cleanAndStemString(SearchFilter);
                        // Remove the '%' sign adn ''' from the TO BE SEARCHED STRING
                        for (i = 0; i < tokensToBeSearched.Length; i++)
                        {
                            // Doubling single quotes keeps each token inside its SQL string
                            // literal; '%' is removed because the filter builder adds its own
                            // wildcards.
                            tokensToBeSearched[i] = tokensToBeSearched[i].Replace("'", "''");
                            tokensToBeSearched[i] = tokensToBeSearched[i].Replace("%", "");
                        }
                    }
                }
                // Produces the folder and attachment conditions as SQL fragments; either may be
                // empty.
                includeAndExcludeFolderForSearchStore(SearchFilter, out emailFolder, out attachmentFilter);
                // Search based on the text and dates
                if (SearchFilter.IsFromDateSet || SearchFilter.IsToDateSet)
                {
                    // A null date becomes an empty string, so a half-set range compares against
                    // ''.
                    string fromDate = (SearchFilter.From ?? "").Replace("'", "''");
                    string toDate = (SearchFilter.To ?? "").Replace("'", "''");
                    // The fragments are appended after "and", so together they must form a
                    // complete condition; with both empty, only the date range is used.
                    if ((emailFolder != "") || (attachmentFilter != ""))
                    {
                        somestring = "( Email.ReceivedTime >= '" + fromDate + "' and  Email.ReceivedTime <= '" + toDate + "')  and "
                             + emailFolder + attachmentFilter;
                    }
                    else
                    {
                        somestring = "( Email.ReceivedTime >= '" + fromDate + "' and  Email.ReceivedTime <= '" + toDate + "') ";
                    }
                }
                else
                {
                    // Without dates the condition is just the fragments, which may be "", leaving
                    // only the order clause added below.
                    somestring = emailFolder + attachmentFilter;
                }
                // Emails table fields
                _fieldNames = new String[] { "Email.EmailID,Folder.FolderPath,Folder.FolderType,Folder.MailboxID,Email.Importance,Email.SenderEmailAddress,Email.[To],Email.Subject,Email.ReceivedTime,Email.Size,Email.Body,Email.HTMLBody,Email.UnRead,Email.hasAttachment,Email.MD5HashCode" };
                _tableNames = "Email INNER JOIN Folder ON Email.FolderID = Folder.FolderID";
                // Get the emails ids from the database query
                //when there is a text to be searched
                if ((SearchFilter.ToBeSearched.Trim() != "") && (tokensToBeSearched.Length > 0))
                {
                    // The leading "and" is added only when there is an earlier condition to join
                    // to.
                    if ((somestring != "") && (somestring != null))
                    {
                        msg_retrieve = somestring + " and ( (" + createSearchFilter(tokensToBeSearched, "Email.Subject", SearchFilter) + ")  or (" + createSearchFilter(tokensToBeSearched, "Email.Body", SearchFilter) + ") or ("
                                            + createSearchFilter(tokensToBeSearched, "Email.[To]", SearchFilter) + ") or ("
                                + createSearchFilter(tokensToBeSearched, "Email.SenderEmailAddress", SearchFilter) + ") )  order by Email.ReceivedTime " + Order;
                    }
                    else
                    {
                        msg_retrieve = " ( (" + createSearchFilter(tokensToBeSearched, "Email.Subject", SearchFilter) + ")  or (" + createSearchFilter(tokensToBeSearched, "Email.Body", SearchFilter) + ") or ("
                                            + createSearchFilter(tokensToBeSearched, "Email.[To]", SearchFilter) + ") or ("
                                + createSearchFilter(tokensToBeSearched, "Email.SenderEmailAddress", SearchFilter) + ") )  order by Email.ReceivedTime " + Order;
                    }
                }//when there is no text search but query search
                else
                {
                    msg_retrieve = somestring + " order by Email.ReceivedTime " + Order;
                }


                // pageNo is used as a row offset, not a page index: pageNo "20" with pageSize "10"
                // gives " limit 20,10", which skips 20 rows and returns 10. If either value fails
                // to parse, no limit is added.
                if (int.TryParse(pageNo, out pageStart) && int.TryParse(pageSize, out pageLength))
                {
                    limit = " limit " + pageStart + "," + pageLength;
                }
                else
                {
                    limit = "";
                }
                resultset = dataAccessLayer.ReadRecord(_tableNames, _fieldNames, msg_retrieve + limit);
                data_table = resultset.Tables[0];
                // EmailID becomes the primary key so that Rows.Contains(emailsId) further down can
                // look rows up by ID.
                PrimaryKeyColumns = new DataColumn[1];
                PrimaryKeyColumns[0] = data_table.Columns["EmailID"];
                data_table.PrimaryKey = PrimaryKeyColumns;

                dcEmail = null;
                // The default "0" marks a row found by SQL with no matching attachment; rows that
                // match attachments get a comma-separated list of attachment IDs instead.
                dcEmail = new System.Data.DataColumn("emailFromAttachment", System.Type.GetType("System.String"));
                dcEmail.DefaultValue = "0";
                data_table.Columns.Add(dcEmail);

                // Lucene failures are caught here and only logged, so the SQL-only result is still
                // returned.
                try
                {
                    //For Search Filter
                    if (SearchFilter.ToBeSearched != "")
                    {
                        string emailsAttachments = null;
                        Document tempDC = null;//Pass the SearchFilter as string
                        searcher = new IndexSearcher(IndexingFileLocation());
                        StandardAnalyzer analyzer = new StandardAnalyzer();
                        QueryParser parser = new QueryParser("contents", analyzer);
                        // For a search string "budget", fullQuery is "(budget OR
                        // (FileName:budget))": the "contents" field or an attachment file name may
                        // match.
                        string FileNameSearchQuery = " OR (FileName:" + SearchFilter.ToBeSearched + ")";
                        string fullQuery = "(" + SearchFilter.ToBeSearched + FileNameSearchQuery + ")";
                        // With no page size, the search asks for as many hits as the index holds;
                        // Math.Max keeps that count at least 1 even for an empty index. This
                        // happens after limit is built, so it does not change the SQL paging.
                        if (pageSize == "" || pageSize == null)
                        {
                            pageSize = Math.Max(1, searcher.MaxDoc()).ToString();
                        }
                        TopDocs results = searcher.Search(parser.Parse(fullQuery), null, System.Convert.ToInt32(pageSize));

                        // Maps AttachmentID to EmailID; if the same attachment appears in several
                        // hits, only the first hit is kept.
                        Hashtable listEmailAttach = new Hashtable();

                        for (int j = 0; j < results.scoreDocs.Length; j++)
                        {
                            tempDC = searcher.Doc(results.scoreDocs[j].doc);
                            // Every hit adds its EmailID, including repeats and hits on the email
                            // body itself, for example "12,12,40,".
                            emailsAttachments = emailsAttachments + tempDC.Get("EmailID") + ",";
                            if (tempDC.Get("AttachmentID") != "" && tempDC.Get("AttachmentID") != null)
                            {
                                if (!listEmailAttach.ContainsKey(tempDC.Get("AttachmentID")))
                                    listEmailAttach.Add(tempDC.Get("AttachmentID"), tempDC.Get("EmailID"));
                            }
                        }
                        if (results.scoreDocs.Length > 0)
                        {
                            // Drops the trailing comma, giving "12,12,40"; repeated IDs in the IN
                            // list do no harm.
                            emailsAttachments = emailsAttachments.Substring(0, emailsAttachments.Length - 1);
                            if ((somestring != "") && (somestring != null))
                            {
                                // The same date and folder conditions and the same limit apply to
                                // the Lucene-derived IDs as to the text query.
                                attachmentString = somestring + " and Email.EmailID IN (" + emailsAttachments + ") order by Email.ReceivedTime " + Order;
                            }
                            else
                            {
                                attachmentString = " Email.EmailID IN (" + emailsAttachments + ") order by Email.ReceivedTime " + Order;
                            }
                            resultset = dataAccessLayer.ReadRecord(_tableNames, _fieldNames, attachmentString + limit);
                            resultTable = resultset.Tables[0];
                            // This column has no default, so it starts as DBNull; appending a key
                            // to DBNull gives just "5," because DBNull converts to an empty
                            // string.
                            dcEmail = new System.Data.DataColumn("emailFromAttachment", System.Type.GetType("System.String"));
                            resultTable.Columns.Add(dcEmail);
                            foreach (DataRow dr in resultTable.Rows)
                            {
                                emailsId = dr["EmailID"].ToString();

                                // Emails that the SQL text search missed are copied in by
                                // ItemArray; both tables share the same columns in the same order,
                                // with emailFromAttachment last.
                                if (!data_table.Rows.Contains(emailsId))
                                {
                                    if (listEmailAttach.ContainsValue(emailsId))
                                    {
                                        // Every key is scanned because one email can own several
                                        // matching attachments, so an email with attachments 5 and
                                        // 7 ends up with "5,7,".
                                        foreach (string key in listEmailAttach.Keys)
                                        {
                                            if (listEmailAttach[key].Equals(emailsId))
                                            {
                                                dr["emailFromAttachment"] = dr["emailFromAttachment"] + key + ",";
                                            }
                                        }
                                    }
                                    DataRow emailRow = data_table.NewRow();
                                    emailRow.ItemArray = dr.ItemArray;
                                    data_table.Rows.Add(emailRow);
                                }
                                else
                                {
                                    // For an email already in the result, the row is updated in
                                    // place instead of being added again.
                                    DataRow[] emRows = data_table.Select("EmailID = '" + emailsId + "'");
                                    foreach (DataRow row in emRows)
                                    {

                                        if (listEmailAttach.ContainsValue(emailsId))
                                        {
                                            foreach (string key in listEmailAttach.Keys)
                                            {
                                                if (listEmailAttach[key].Equals(emailsId))
                                                {
                                                    // The "0" default is cleared before the first ID is
                                                    // appended, so "0" becomes "5," and not "05,".
                                                    if (row["emailFromAttachment"].ToString() == "0")
                                                    {
                                                        row["emailFromAttachment"] = "";
                                                    }
                                                    row["emailFromAttachment"] = row["emailFromAttachment"] + key + ",";
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(DateTime.Now.ToString() + " PSTArchiveEngine    ->  SearchStore    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);

                }
                finally
                {
                    // The searcher is closed whether or not the Lucene search failed.
                    if (searcher != null)
                        searcher.Close();
                }
                return data_table;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + " PSTArchiveEngine    ->  SearchStore    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                // Unlike the database wrappers, a failure here is logged and returns null instead
                // of throwing, so callers must check for null.
                return null;
            }
            finally
            {
                // Clearing these flags after every call, including early returns, means include
                // and exclude folder settings apply to one search only.
                SearchFilter.IsIncludeFolderSet = false;
                SearchFilter.IsExcludeFolderSet = false;
            }
        }// public DataTable SearchStore(PrinoVex.Archiving.Filter SearchFilter)



        /// <summary>
        /// Like the wrappers below, this connects first and then delegates to the data layer,
        /// logging and rethrowing any failure.
        /// </summary>
        public DataSet ReadFromDatabase(string tableName, string[] fields, string filter)
        {
            try
            {
                connectDatabase();
                return dataAccessLayer.ReadRecord(tableName, fields, filter);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  readFromDatabase    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Runs the batch text as the caller built it; the bool result comes straight from the data
        /// layer.
        /// </summary>
        public bool ExecuteQueryFromDatabase(StringBuilder batchQuery)
        {
            try
            {
                connectDatabase();
                return dataAccessLayer.ExecuteQuery(batchQuery);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  readFromDatabase    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// The id argument selects the record whose fields are set to the matching entries in data.
        /// </summary>
        public bool EditTableRecord(string tableName, string[] fields, string[] data, string id)
        {
            try
            {
                connectDatabase();
                return dataAccessLayer.UpdateRecord(tableName, fields, data, id);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  readFromDatabase    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// data[0] is overwritten with a freshly generated ID, so the first field must be the ID
        /// column and the caller's array is changed.
        /// </summary>
        public bool CreateTableRecord(string tableName, string[] fields, string[] data)
        {
            bool rValue = false;
            try
            {
                connectDatabase();
                data[0] = generateNewID().ToString();
                rValue = dataAccessLayer.CreateRecord(tableName, fields, data);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  CreateTableRecord    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
            return rValue;
        }

        public bool DeleteTableRecord(string tableName, string id)
        {
            try
            {
                connectDatabase();
                return dataAccessLayer.DeleteRecord(tableName, id);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  DeleteTableRecord    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        public void PragmaOrIndexQuery()
        {
            try
            {
                connectDatabase();
                // Delegates database setup entirely to InitialiseDataBase.
                dataAccessLayer.InitialiseDataBase();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  PragmaOrIndexQuery    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Logs off any existing session, logs on again with no arguments, and casts the default
        /// store to a PST store, so a non-PST default store throws here. It then returns that
        /// store's file path. The session and store it leaves in the fields are what
        /// AddMsgToOutlook, CreateOutlookTempFolder and DeleteOutlookTempFolder work on.
        /// </summary>
        public string GetDefaultPst()
        {
            try
            {
                if (m_objRDOSession != null)
                    m_objRDOSession.Logoff();
                m_objRDOSession = new Redemption.RDOSession();
                ((Redemption.IRDOSession)m_objRDOSession).Logon(null,null,null,null,null,null);
                m_RDOPstStore = (Redemption.RDOPstStore)((Redemption.iRDOStores)((Redemption.IRDOSession)m_objRDOSession).Stores).DefaultStore;
                return ((Redemption.IRDOPstStore)m_RDOPstStore).PstPath.ToString();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" PSTArchiveEngine    ->  GetDefaultPst    ->  " + ex.StackTrace + Environment.NewLine + ex.Message + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        //For single open
        public string AddMsgToOutlook(string msgFilePath)
        {
            try
            {
                GetDefaultPst();
                // m_RDOFolder is left at the root folder so a later DeleteMail searches the same
                // folder the message was added to.
                m_RDOFolder = ((Redemption.IRDOPstStore)m_RDOPstStore).IPMRootFolder;
                Redemption.RDOMail obj = ((Redemption.IRDOItems)((Redemption.IRDOFolder)m_RDOFolder).Items).Add(((Redemption.IRDOFolder)m_RDOFolder).DefaultItemType);
                ((Redemption.IRDOMail)obj).Import(msgFilePath, 3);
                ((Redemption.IRDOMail)obj).Save();
                // This EntryID is the value DeleteMail expects.
                return ((Redemption.IRDOMail)obj).EntryID;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  AddMsgToOutlook    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Finds the item in the current m_RDOFolder by EntryID, so it only works after a call that
        /// set that folder, such as AddMsgToOutlook.
        /// </summary>
        public void DeleteMail(string entryID)
        {
            ((Redemption.IRDOMail)((Redemption.IRDOItems)((Redemption.IRDOFolder)m_RDOFolder).Items).Find(entryID)).Delete(0);
        }

        public void CreateOutlookTempFolder(string folderName)
        {
            try
            {
                GetDefaultPst();
                m_RDOFolder = ((Redemption.IRDOPstStore)this.m_RDOPstStore).IPMRootFolder;
                // The first assignment makes m_RDOFolder the root, so if Add fails the catch below
                // searches the root's subfolders.
                m_RDOFolder = ((Redemption.IRDOFolders)((Redemption.IRDOFolder)((Redemption.IRDOPstStore)this.m_RDOPstStore).IPMRootFolder).Folders).Add(folderName, null);
            }
            catch (Exception ex)
            {
                bool found = false;
                // Add throws when it cannot create the folder; a subfolder with the same name,
                // compared without regard to case, is then reused as m_RDOFolder, and the error is
                // rethrown only if none exists.
                foreach (Redemption.RDOFolder2 folder in ((Redemption.IRDOFolders)((Redemption.IRDOFolder)m_RDOFolder).Folders))
                {
                    if (((Redemption.IRDOFolder2)folder).Name.ToUpper() == folderName.ToUpper())
                    {
                        m_RDOFolder = (Redemption.RDOFolder)folder;
                        found = true;
                    }
                }
                if (!found)
                    throw ex;
            }
        }

        public void DeleteOutlookTempFolder(string folderName)
        {
            try
            {
                GetDefaultPst();
                m_RDOFolder = ((Redemption.IRDOPstStore)this.m_RDOPstStore).IPMRootFolder;
                // Matching is a case-sensitive substring test, so "Temp" also deletes "Temp1" and
                // "MyTemp"; a folder that fails to delete is skipped and the loop goes on.
                foreach (Redemption.RDOFolder folder in ((Redemption.IRDOFolders)((Redemption.IRDOFolder)m_RDOFolder).Folders))
                {
                    try
                    {
                        if (((Redemption.IRDOFolder)folder).Name.Contains(folderName))
                            ((Redemption.IRDOFolder)folder).Delete();
                    }
                    catch (Exception)
                    { }
                }
                PstLogoff();
            }
            catch (Exception ex)
            {
                // Errors are only logged, not rethrown, so a failed cleanup does not reach the
                // caller.
                m_objLogFile.Error("PSTArchiveEngine    ->  DeleteOutlookTempFolder    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
            }
        }

        public void ExportAsEml(string msgFilePath, string emlStorePath)
        {
            try
            {
                // Uses the current m_RDOFolder as scratch space: the message is imported, saved to
                // emlStorePath, and the temporary item is deleted, so a folder must be set first.
                Redemption.RDOMail obj = ((Redemption.IRDOItems)((Redemption.IRDOFolder)m_RDOFolder).Items).Add(((Redemption.IRDOFolder)m_RDOFolder).DefaultItemType);
                ((Redemption.IRDOMail)obj).Import(msgFilePath, 3);
                ((Redemption.IRDOMail)obj).SaveAs(emlStorePath, 1024);
                ((Redemption.IRDOMail)obj).Delete(0);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  SearchStore    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        public void ExportAsPst(string msgFilePath, string folderPath)
        {
            try
            {
                // Starts from the root of m_RDOPstStore, which after CreatePstTemplate is the
                // newly built PST.
                m_RDOFolder = ((Redemption.IRDOPstStore)m_RDOPstStore).IPMRootFolder;
                folderPath = exportAsPstDefination(m_RDOFolder, msgFilePath, folderPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  ExportAsPst    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Reads the mailbox's folders and uses the last path with exactly three
        /// backslash-separated parts to name the new PST file, for example "z" from "x\y\z". It
        /// then creates that file and builds the folder tree in it, leaving the store open for
        /// ExportAsPst.
        /// </summary>
        public void CreatePstTemplate(string mailboxId, string pstPath)
        {
            string strFolderName = null;
            string[] fields;
            string filter;
            DataSet resultset;
            string[] folderNameArray;
            char[] invalidchars;
            int cnt;

            try
            {
                fields = new string[] { "FolderName", "ParentFolderID", "FolderPath", "FolderID", "FolderType" };

                // long.Parse throws FormatException on a non-numeric mailbox ID before any query
                // runs, so only a number goes into the filter.
                filter = "MailboxID =" + long.Parse(mailboxId) + " order by ParentFolderID asc";

                resultset = ReadFromDatabase("Folder", fields, filter);
                pstFoldersTable = resultset.Tables[0];
                foreach (DataRow drow in pstFoldersTable.Rows)
                {
                    if (drow["FolderPath"].ToString() != "")
                    {
                        folderNameArray = drow["FolderPath"].ToString().Split('\\');
                        if (folderNameArray.Length == 3)
                        {
                            strFolderName = folderNameArray[2];
                        }
                    }
                }
                // If no row had a three-part path, strFolderName is still null and the Contains
                // call throws; the catch logs and rethrows it.
                invalidchars = Path.GetInvalidFileNameChars();
                for (cnt = 0; cnt < invalidchars.Length; cnt++)
                {
                    if (strFolderName.Contains(invalidchars[cnt].ToString()))
                    {
                        strFolderName = strFolderName.Replace(invalidchars[cnt].ToString(), "_");
                    }
                }
                // pstPath is joined without a separator, so it must end with one: "out\" and
                // "Inbox" give "out\Inbox_" plus the timestamp and ".pst".
                pstPath = pstPath + strFolderName + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".pst";
                AddPSTFile(pstPath, strFolderName);
                DefaultStoreLogoff();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  SearchStore    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Opens (creates) the new PST and builds the mailbox's folder tree in it
        /// </summary>
        private void AddPSTFile(string pstPath, string storeName)
        {
            logonPST(pstPath);
            // Runs after logonPST so the folders are added to the store that was just opened.
            addOtherFolders();
        }

        /// <summary>
        /// Removes the search folder that the logon made in the new PST; the store stays open for ExportAsPst
        /// </summary>
        private void DefaultStoreLogoff()
        {
            deleteSearchFolder();
        }
    }// public class PSTArchiveEngine
}// namespace Engine
