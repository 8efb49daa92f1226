/*
 * Archives items from an opened Redemption message store into the database and into per-item .msg
 * files, and passes mail attachments to a Lucene index writer. For mail, saveMail walks a folder
 * and hands each item to insertEmailToDatabase. That method builds one SQL batch in xtGYWIqRV7: a
 * folder insert when needed, the Email insert, the archive-count update and the last-archived-time
 * update. It sends the batch in a single ExecuteQuery call. Contacts, distribution lists,
 * appointments, notes and tasks each have an archive loop that first fills the shared arrays
 * ow3Y6oH0QD and hfoYfJ3d49 through getFields. A save method then passes those arrays to
 * CreateRecord. Each save method resolves fldID from the cached folder table MTlYPDxmWo before it
 * builds the record.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Threading;

using log4net;

using Redemption;

using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using System.Diagnostics;

using EPocalipse.IFilter;
using Lucene.Net.Store;


namespace PrinoVex.Archiving.Engine
{
    public partial class PSTArchiveEngine
    {
        #region ICommonFunctions Members

        /// <summary>
        /// Restricts searchFolder to items whose fixcond column lies between sMin and sMax
        /// inclusive and whose MessageClass is in cond, ordered by fixcond. cond is inserted as
        /// given, so it must already be a quoted list. For example, fixcond "Subject", sMin "A",
        /// sMax "M" and cond "'IPM.Note'" give "((Subject &gt;= 'A') and (Subject &lt;= 'M')) and
        /// (MessageClass IN ('IPM.Note')) order by Subject".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void archiveByFilter(string sMin, string sMax, string cond,string fixcond)
        { 
            try
            {

                string strSQl = null;

                strSQl = "((" + fixcond + "  >= '" + sMin + "')" + 
                    "   and  (" + fixcond + " <= '" + sMax + "')) and (MessageClass IN (" + cond+ "))  order by " + fixcond + "";

                // The criteria must be set before Start, because Start runs the search that these
                // criteria define.
                searchFolder.SearchCriteria.AsSQL = (strSQl);
                searchFolder.IsForegroundSearch = (true);
                searchFolder.Start ( );

                m_objLogFile.Info("ISREBUILD:: " + searchFolder.IsRebuild);

                // Blocks the caller until the search folder stops reporting a rebuild, checking
                // every 500 ms, so the folder's contents are complete when this method returns.
                while (searchFolder.IsRebuild)
                {
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller sees the same failure.
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  searchFolderQueryExecution    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }
      #region Get Data  
       
     
        /// <summary>
        /// Archives the mail items of rootFolder in ReceivedTime order. Items already recorded for
        /// mailbox FtcYIOgrY3 are skipped until the third unrecorded item is found. After that,
        /// every later item is inserted without a lookup. The index writer is optimized and closed
        /// on both normal and paused exits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveMail(Filter myFilter, RDOFolder rootFolder)
        {
            IndexWriter writer = null;
            try
            {
                int indexTemp = 0;                
                bool isFinish = false;
                int counter = 0;
                string resultToken = null;
                // The third argument false opens the existing index at k for appending instead of
                // creating a new one.
                writer = new IndexWriter(k, new StandardAnalyzer(), false);

                // A merge factor of 1000 lets many segments build up before Lucene merges them,
                // and the Optimize call after the loop merges them once at the end.
                writer.SetMergeFactor(1000);

                // The configured MSofficeFileExtension value is passed unchanged to every
                // insertEmailToDatabase call as resultToken.
                resultToken = (config.AppSettings.Settings["MSofficeFileExtension"].Value.ToString());

                string[] confName1;
                string[] confValue1;
                XmlNodeList nodeList1;

                string[] confName2;
                string[] confValue2;
                XmlNodeList nodeList2;
                

                string[] filterFields;
                string[] filterValues;

                string[] columnName;

                // The Email field list goes to readingMailXmlAttribute, and the Attachment names
                // go to readAndStoreAttachments, through insertEmailToDatabase.
                getFields("Email", out confName1, out confValue1, out nodeList1);
                getFields("Attachment", out confName2, out confValue2, out nodeList2);

                

                //FOR ATTACHMENT
                foreach (XmlNode nd in nodeList2)
                {
                    // confName2 must hold at least as many entries as nodeList2 has nodes, or this
                    // indexing throws and the whole run is aborted through the catch below.
                    confName2[indexTemp] = nd.InnerText;
                    indexTemp = indexTemp + 1;
                }

                filterFields = new string[] { "hasAttachment" };
                filterValues = new string[] { "true" };

                columnName = new string[] { "Email.EntryID" };
                string JoinedTableName = "Email INNER JOIN Folder ON Email.FolderID = Folder.FolderID";




                Stopwatch sw = new Stopwatch();
                RDOItems items = rootFolder.Items;
                // Sorting by ReceivedTime sets the order of the loop below, so the counter meets
                // already-archived older mail first.
                items.Sort("ReceivedTime");

                foreach (RDOMail item in items)
                {
                    // While isFinish is false, each item is first checked against the database.
                    // For example, with items A (stored), B (new), C (stored), D (new), E (new)
                    // and F, the counter reaches 1 at B, 2 at D and 3 at E, which sets isFinish. F
                    // is then inserted without a lookup.
                    if (isFinish == false)
                    {
                        // Apostrophes in the EntryID are doubled so the value stays a single SQL
                        // string literal. The Folder join limits the match to mailbox FtcYIOgrY3.
                        data_set = dataAccessLayer.ReadRecord(JoinedTableName, columnName, "Email.EntryID = '" + item.EntryID.ToString().Replace("'", "''") + "' and Folder.MailboxID=" + FtcYIOgrY3);
                        data_table = data_set.Tables[0];



                        // A returned row whose EntryID matches without regard to case means the
                        // mail is already archived and is skipped.
                        if (data_table.Rows.Count > 0)//database 
                        {
                            if (data_table.Rows[0][0].ToString().ToUpper() == item.EntryID.ToString().ToUpper())
                            {
                                continue;                                
                            }
                        }
                        else
                        {

                            counter = counter + 1;

                            if (counter > 2)
                            {
                                isFinish = true;
                            }

                            insertEmailToDatabase(item, filterFields, filterValues, writer, resultToken, confName1, confValue1, confName2, nodeList1);
                        }
                    }
                    else
                    {
                        

                        // Once isFinish is set, items are inserted without the lookup above.
                        insertEmailToDatabase(item, filterFields, filterValues, writer, resultToken, confName1, confValue1, confName2, nodeList1);
                    }

                    // The pause flag is checked after each item, so the item in progress is
                    // finished before the loop stops. The writer is still optimized and closed
                    // after the break.
                    if (IsPaused == true)
                    {
                        break;
                    }
                   
                }
                // Optimize merges the segments left by the high merge factor, and Close releases
                // the index lock for later runs.
                writer.Optimize();
                writer.Close();
            }
            catch (Exception ex)
            {
                // The writer is closed on failure too, so its lock on the index does not stop
                // later runs from indexing.
                if (writer != null)
                {
                    writer.Close();
                }
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  ArchiveMail    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Obtains the item's full .msg content as text. It saves the item to a temporary file
        /// named with a random number under TBHYZ5XkLT, reads the whole file back, deletes it, and
        /// returns the trimmed text through cleanTextBody.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string editBodyBeforeUpdate(RDOMail item)
        {
            try
            {
                Random rand = new Random();

                int rndnum = rand.Next();
                // A new Random is created on every call, and the random number only keeps the
                // temporary file name apart from other temporary files.
                string path = TBHYZ5XkLT + rndnum + "_temp_mail.msg";

                item.SaveAs(path, rdoSaveAsType.olMSG);
                StreamReader sr = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read));
                string s;
                // The whole binary .msg file is read through StreamReader's default text decoding,
                // so the returned string is a decoded form of those bytes.
                s = sr.ReadToEnd();
                sr.Close();

                FileInfo fileinfo = new FileInfo(path);

                // The temporary file is removed after reading, so only the returned text remains.
                if (fileinfo.Exists)
                {
                    fileinfo.Delete();
                }
                return cleanTextBody(s.Trim());
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  ArchiveMail    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the text unchanged. editBodyBeforeUpdate passes its trimmed text through here.
        /// </summary>
        private string cleanTextBody(string body)
        {
            return body;
        }

        /// <summary>
        /// Writes the archive counts of the run after each contact, list, appointment, note and task
        /// </summary>
        private void updateItemStatus()
        {
            // updateArchiveCount returns SQL text, which is wrapped in a StringBuilder because
            // ExecuteQuery takes one, as in the batch call of insertEmailToDatabase.
            dataAccessLayer.ExecuteQuery(new StringBuilder(updateArchiveCount()));
        }

        /// <summary>
        /// Reads the registered mailbox of the opened store, which the folder inserts need
        /// </summary>
        private void parseFolderList()
        {
            // OpenPSTAndAddFolder calls this after logonPST and before configureRootFolder.
            // connectDatabase runs before getMailBoxEntry here.
            connectDatabase();
            getMailBoxEntry();
        }

        /// <summary>
        /// Archives one mail item. It resolves or registers its folder, builds and runs one SQL
        /// batch, saves the item as .msg, and stores its attachments. Errors are logged and not
        /// rethrown, so saveMail goes on with the next item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void insertEmailToDatabase(RDOMail item,
                    string[] filterFields, string[] filterValues, IndexWriter writer, string resultToken, string[] confName1, string[] confValue1, string[] confName2, XmlNodeList nodeList1)
        {
            StringBuilder emailColumnNames, emailColumnValues;
            // The batch builder is replaced on each call, so every mail runs only its own
            // statements.
            xtGYWIqRV7 = new System.Text.StringBuilder(100);
            Hashtable attachInHeader = new Hashtable();
             int rankAttach = 0;
            try
            {
                Stopwatch sw = new Stopwatch();
            
                bool yes = false;
                RDOFolder2 pRFolder = (RDOFolder2)item.Parent;
                string temppath = pRFolder.FolderPath.ToString();
                temppath = EscapeFolderPath(temppath);


                // Looks up the item's escaped folder path in the cached table MTlYPDxmWo, with
                // apostrophes doubled for the DataTable filter syntax.
                DataRow[] resultRows = MTlYPDxmWo.Select("FolderPath = '" + temppath.Replace("'", "''") + "'");

                // If several rows match, fldID ends up holding the FolderID of the last one.
                for (int i = 0; i < resultRows.Length; i++)
                {
                    DataRow row = resultRows[i];
                    yes = true;
                    fldID = Convert.ToInt32(row["FolderID"].ToString());
               }
                    // For an unknown folder, its insert is placed ahead of the Email insert in the
                    // same batch. configureRootFolder sets fldID to a new ID, and that ID is
                    // stored in the cache row so later mail from the same folder finds it.
                    if (yes == false)
                    {
                        xtGYWIqRV7.Append(configureRootFolder(temppath));
                        DataRow dr = MTlYPDxmWo.NewRow();
                        dr["FolderID"] = fldID;
                        dr["FolderPath"] = temppath;
                        MTlYPDxmWo.Rows.Add(dr);
                    }


                // Fills the column-name and value builders for the Email insert. attachInHeader
                // and rankAttach are passed by reference so readAndStoreAttachments continues from
                // the state left here.
                At1YwllcFv = readingMailXmlAttribute(item, out emailColumnNames, out emailColumnValues, nodeList1, ref attachInHeader, ref rankAttach);

                string columnNameTemp = emailColumnNames.ToString();
                string columnValueTemp = emailColumnValues.ToString();
         
                // Drops the last character of each builder. For example, "EntryID,Subject," and
                // "'x','y'," become the statement INSERT INTO Email (EntryID,Subject)
                // values('x','y'). An empty builder makes Substring throw, which is caught below.
                columnNameTemp = columnNameTemp.Substring(0, columnNameTemp.Length - 1);
                columnNameTemp += ") values(";
                columnValueTemp = columnValueTemp.Substring(0, columnValueTemp.Length - 1);

                xtGYWIqRV7.Append("INSERT INTO Email (");
                xtGYWIqRV7.Append(columnNameTemp + columnValueTemp + ")");
                
                xtGYWIqRV7.Append(";");
                    m++;
                // At1YwllcFv, returned by readingMailXmlAttribute, becomes part of the saved .msg
                // file name under TBHYZ5XkLT.
                string path = TBHYZ5XkLT + At1YwllcFv + "_mail.msg";
                item.SaveAs(path, rdoSaveAsType.olMSG);

                // Receives the same index writer and the ref state from the header read above.
                readAndStoreAttachments(item, filterFields, filterValues, writer, resultToken, confName2, ref attachInHeader, ref rankAttach);

              
                // The count and last-archived-time updates are added last, so they run in the same
                // call as the inserts.
                xtGYWIqRV7.Append(updateArchiveCount());
                xtGYWIqRV7.Append(lastArchivedTimeBatchQuery());
                sw.Reset();
                sw.Start();
                // The folder insert, Email insert and both updates all run in this one call. Its
                // result decides whether the source item is deleted.
                bool isStored = dataAccessLayer.ExecuteQuery(xtGYWIqRV7);
               
                sw.Stop();

                // The source mail is deleted only once its record is stored, so a failed insert
                // leaves it in the store for the next run.
                if (isStored && exLYisfjv7.ToUpper() == "TRUE")
                {
                    item.Delete(rdoDeleteOptions.dfSoftDelete);
                }
            }
            catch (Exception ex)
            {
                // The error is logged but not rethrown.
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  saveMail    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
            }

        }

        /// <summary>
        /// Logs on to the store at pstFilePath, registers each comma-separated folder path in
        /// multipleFolderPath, and runs the generated inserts. It returns false when no SQL is
        /// produced or an error occurs. The store is logged off in every case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenPSTAndAddFolder(string multipleFolderPath, string pstFilePath)             
        {

            StringBuilder finsubCHil1 = new StringBuilder();
            try
            {
                searchFor = pstFilePath;
                // searchFor is set before logon, and the logon must come before parseFolderList
                // and configureRootFolder, which read from the session.
                logonPST(pstFilePath);

                parseFolderList();

                finsubCHil1 = configureRootFolder(multipleFolderPath);

                // An empty builder means no paths were given, so nothing is executed. A null
                // builder from a failed configureRootFolder throws here and is caught, which also
                // leads to false.
                if (finsubCHil1.ToString() != "")
                {
                    return dataAccessLayer.ExecuteQuery(finsubCHil1);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  saveMail    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                return false;
            }
            finally
            {

                // Runs after each of the return paths above, so the store is never left logged on
                // by this method.
                PstLogoff();
               
            }

        }
        /// <summary>
        /// Returns one Folder insert statement for each comma-separated path in selectedPath, each
        /// followed by a semicolon. For example, two paths joined by a comma give two statements.
        /// An empty selectedPath gives an empty builder, and any error gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder configureRootFolder(string selectedPath)
        {
            StringBuilder finsubCHil1 = new StringBuilder();

            try
            {
                string[] confNameFolder;
                string[] confValueFolder;
                XmlNodeList nodeListF;

                getFields("Folder", out confNameFolder, out confValueFolder, out nodeListF);

                if (selectedPath != "")
                {
                    // Each path is split on commas, so a path that contains a comma is split into
                    // separate paths.
                    string[] mailBoxSplit = selectedPath.Split(',');

                    RDOFolder2 fFolder;
                    RDOFolder2 fp1;

                    for (int num = 0; num < mailBoxSplit.Length; num++)
                    {
                        fFolder = (RDOFolder2)m_objRDOSession.GetFolderFromPath(mailBoxSplit[num]);
                        fp1 = (RDOFolder2)fFolder.Parent;


                      // Each folder gets a new ID in the shared fldID, so after the loop fldID
                      // holds the last folder's ID, which insertEmailToDatabase relies on for its
                      // cache row.
                      fldID = generateNewID();
                      // The values follow this order: ID, escaped name, parent folder ID looked up
                      // by the parent's path, FtcYIOgrY3, default item type, escaped path. This
                      // order must match the Folder field list read by getFields.
                      string[]   columnValueFolder = { fldID.ToString(), EscapeFolderPath(fFolder.Name), GetFolderIdByPath(fp1.FolderPath.ToString()).ToString(), FtcYIOgrY3.ToString(), fFolder.DefaultItemType.ToString(), EscapeFolderPath(fFolder.FolderPath.ToString()) };
                        finsubCHil1.Append(InsertFolderRecord(confNameFolder, nodeListF, columnValueFolder));                        
                        finsubCHil1.Append(";");


                    }
                }
                return finsubCHil1;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  saveMail    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                finsubCHil1 = null;
                return finsubCHil1;
            }
        }

        #endregion

       #region Get DistributionList 
        /// <summary>
        /// Fills the shared ow3Y6oH0QD and hfoYfJ3d49 for DistributionList before the loop, because
        /// saveDistributionList passes those arrays to CreateRecord. An exception from any item
        /// stops the rest of the folder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void archiveDistributionList(Filter myFilter, RDOFolder rootFolder)
        {
            try
            {
                XmlNodeList nodeList1;
                getFields("DistributionList", out ow3Y6oH0QD, out hfoYfJ3d49, out nodeList1);
                RDOItems items = rootFolder.Items;

                // Items are processed in LastModificationTime order.
                items.Sort("LastModificationTime");
                foreach (RDOMail item in items)
                {
                    saveDistributionList(item, nodeList1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  archiveDistributionList    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Records one distribution list. It resolves fldID from the cached folder table, reads the
        /// fields into the shared arrays, and on a successful insert counts the item, saves it as
        /// .msg and writes the counts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveDistributionList(RDOMail item1, XmlNodeList nodeList)
        {
            try
            {

                // An item that is not a distribution list throws InvalidCastException here, which
                // stops archiveDistributionList.
                RDODistListItem item = (RDODistListItem)item1;
                RDOFolder2 pRFold = (RDOFolder2)item1.Parent;

                // If no row matches, fldID keeps the value left by the previous item or folder.
                DataRow[] resultRows = MTlYPDxmWo.Select("FolderPath = '" + EscapeFolderPath(pRFold.FolderPath.ToString()).Replace("'", "''") + "'");

                for (int i = 0; i < resultRows.Length; i++)
                {
                    DataRow row = resultRows[i];
                    fldID = Convert.ToInt32(row["FolderID"].ToString());
                }


                // The returned name is used only for the .msg file name.
                string dlName = readingDistributionListXmlAttribute(item, nodeList).ToString();

                // The file save and the count update happen only when CreateRecord reports
                // success.
                if (dataAccessLayer.CreateRecord("DistributionList", ow3Y6oH0QD, hfoYfJ3d49))
                {
                    UYIYxdT44e++;
                      // Uses the same directory and "_contact.msg" suffix as saveContact, with the
                      // name passed through toFileNamePart.
                      item.SaveAs(P2HYX6UBoT + toFileNamePart(dlName) + "_contact.msg", rdoSaveAsType.olMSG);
                      updateItemStatus();  
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  saveDistributionList    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        #endregion

        #region Get Contacts

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void archiveContacts(Filter myFilter, RDOFolder rootFolder)
        {
            try
            {
                XmlNodeList nodeList1;
                getFields("Contact", out ow3Y6oH0QD, out hfoYfJ3d49, out nodeList1);
                RDOItems items = rootFolder.Items;

                items.Sort("LastModificationTime");
                foreach (RDOMail item in items)
                {
                    saveContact(item, nodeList1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + "PSTArchiveEngine    ->  ArchiveMail    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Records one contact in the same steps as saveDistributionList: folder lookup, field
        /// read, CreateRecord, then a counted .msg save and a status update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveContact(RDOMail item1, XmlNodeList nodeList)
        {
            try
            {

                RDOContactItem item = (RDOContactItem)item1;
                RDOFolder2 pRFold = (RDOFolder2)item1.Parent;


                // When several rows match, fldID takes the last one. When none match, it keeps its
                // earlier value.
                DataRow[] resultRows = MTlYPDxmWo.Select("FolderPath = '" + EscapeFolderPath(pRFold.FolderPath.ToString()).Replace("'", "''") + "'");                
                for (int i = 0; i < resultRows.Length; i++)
                {
                    DataRow row = resultRows[i];
                    fldID = Convert.ToInt32(row["FolderID"].ToString());
                }

                string contactName = readingContactXmlAttribute(item, nodeList).ToString();


                // The arrays filled by getFields in archiveContacts and by
                // readingContactXmlAttribute supply the columns and values.
                if (dataAccessLayer.CreateRecord("Contact", ow3Y6oH0QD, hfoYfJ3d49))
                {
                    UYIYxdT44e++;

                      item.SaveAs(P2HYX6UBoT + toFileNamePart(contactName) + "_contact.msg", rdoSaveAsType.olMSG);
                      updateItemStatus();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  saveContact    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the ContactsID of the first Contact row with the given EntryID, or null when no
        /// row matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getContactID(string entryId)
        {
            string[] columnName;
            DataSet contactDataSet;
            DataTable contactTable;
            try
            {
                columnName = new string[] { "ContactsID" };

                // A null entryId is searched as an empty string. Apostrophes are doubled to keep
                // the literal intact.
                contactDataSet = dataAccessLayer.ReadRecord("Contact", columnName, "EntryID ='" + (entryId ?? string.Empty).Replace("'", "''") + "'");
                contactTable = contactDataSet.Tables[0];

                if (contactTable.Rows.Count > 0)
                {
                    return contactTable.Rows[0]["ContactsID"].ToString();
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  saveContact    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        #endregion

        #region Get Calendar

        /// <summary>
        /// Archives appointment items in LastModificationTime order after filling the shared field
        /// arrays for "Calender".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void archiveCalender(Filter myFilter, RDOFolder rootFolder)
        {
            try
            {
                XmlNodeList nodeList1;
                getFields("Calender", out ow3Y6oH0QD, out hfoYfJ3d49, out nodeList1);
                RDOItems items = rootFolder.Items;
                items.Sort("LastModificationTime");
                foreach (RDOMail item in items)
                {
                    saveCalender(item, nodeList1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  archiveCalender    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Records one appointment in the Calender table, counts it in eKLYmWOTqP, and saves it
        /// under JiJYrNZ5EL with the suffix "_calender.msg".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveCalender(RDOMail item1, XmlNodeList nodeList)
        {
            try
            {

                RDOAppointmentItem item = (RDOAppointmentItem)item1;
                RDOFolder2 pRFold = (RDOFolder2)item1.Parent;

                DataRow[] resultRows = MTlYPDxmWo.Select("FolderPath = '" + EscapeFolderPath(pRFold.FolderPath.ToString()).Replace("'", "''") + "'");                
                for (int i = 0; i < resultRows.Length; i++)
                {
                    DataRow row = resultRows[i];
                    fldID = Convert.ToInt32(row["FolderID"].ToString());
                }

                string calendarName = readingCalenderXmlAttribute(item, nodeList).ToString();

                // The file save and the count update happen only when CreateRecord reports
                // success.
                if (dataAccessLayer.CreateRecord("Calender", ow3Y6oH0QD, hfoYfJ3d49))
                {
                    eKLYmWOTqP++;
                      item.SaveAs(JiJYrNZ5EL + toFileNamePart(calendarName) + "_calender.msg", rdoSaveAsType.olMSG);
                      updateItemStatus();  
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  saveCalender    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

       

        #endregion

        #region Get Notes

        /// <summary>
        /// Archives note items in LastModificationTime order after filling the shared field arrays
        /// for "Notes". The first failing item stops the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void archiveNotes(Filter myFilter, RDOFolder rootFolder)
        {
            try
            {
                XmlNodeList nodeList1;
                getFields("Notes", out ow3Y6oH0QD, out hfoYfJ3d49, out nodeList1);
                RDOItems items = rootFolder.Items;

                items.Sort("LastModificationTime");
                foreach (RDOMail item in items)
                {
                    saveNotes(item, nodeList1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  archiveCalender    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Records one note in the Notes table, counts it in LyiY8k5FeG, and saves it under
        /// UrgYB672ZS with the suffix "_notes.msg".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveNotes(RDOMail item1, XmlNodeList nodeList)
        {
            try
            {

                RDONoteItem item = (RDONoteItem)item1;
                RDOFolder2 pRFold = (RDOFolder2)item1.Parent;


                DataRow[] resultRows = MTlYPDxmWo.Select("FolderPath = '" + EscapeFolderPath(pRFold.FolderPath.ToString()).Replace("'", "''") + "'");                
                for (int i = 0; i < resultRows.Length; i++)
                {
                    DataRow row = resultRows[i];
                    fldID = Convert.ToInt32(row["FolderID"].ToString());
                }



                // Note fields and the file name part are read through readingCalenderXmlAttribute,
                // using the Notes node list.
                string notesName = readingCalenderXmlAttribute(item, nodeList).ToString();

                if (dataAccessLayer.CreateRecord("Notes", ow3Y6oH0QD, hfoYfJ3d49))
                {
                    LyiY8k5FeG++;
                      item.SaveAs(UrgYB672ZS + toFileNamePart(notesName) + "_notes.msg", rdoSaveAsType.olMSG);
                      updateItemStatus();  
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  saveCalender    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

      

        #endregion

        #region Get Tasks

        /// <summary>
        /// Archives task items in LastModificationTime order after filling the shared field arrays
        /// for "Tasks". An exception from any item ends the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void archiveTasks(Filter myFilter, RDOFolder rootFolder)
        {
            try
            {
                XmlNodeList nodeList1;
                getFields("Tasks", out ow3Y6oH0QD, out hfoYfJ3d49, out nodeList1);

                RDOItems items = rootFolder.Items;


                items.Sort("LastModificationTime");
                foreach (RDOMail item in items)
                {
                    saveTask(item, nodeList1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  archiveTask    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Records one task in the Tasks table and counts it in lWwYFreGTN, then saves it as a .msg
        /// file with the suffix "_task.msg".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveTask(RDOMail item1, XmlNodeList nodeList)
        {
            try
            {
                RDOTaskItem item = (RDOTaskItem)item1;
                RDOFolder2 pRFold = (RDOFolder2)item1.Parent;

                DataRow[] resultRows = MTlYPDxmWo.Select("FolderPath = '" + EscapeFolderPath(pRFold.FolderPath.ToString()).Replace("'", "''") + "'");                
                for (int index = 0; index < resultRows.Length; index++)
                {
                    DataRow row = resultRows[index];
                    fldID = Convert.ToInt32(row["FolderID"].ToString());
                }

                // Task fields and the file name part are read through readingCalenderXmlAttribute,
                // using the Tasks node list.
                string taskName = readingCalenderXmlAttribute(item, nodeList).ToString();

                if (dataAccessLayer.CreateRecord("Tasks", ow3Y6oH0QD, hfoYfJ3d49))
                {
                    lWwYFreGTN++;
                      item.SaveAs(this.i + toFileNamePart(taskName) + "_task.msg", rdoSaveAsType.olMSG);
                      updateItemStatus();  
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  saveTask    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with an underscore and
        /// keeps all others. For example, on Windows "Q1/Q2: plan" becomes "Q1_Q2_ plan". A null
        /// name throws at name.Length.
        /// </summary>
        private static string toFileNamePart(string name)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                // Characters are checked one at a time, so the result always has the same length
                // as the input.
                sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            }
            return sb.ToString();
        }

        #endregion

       

        #endregion
    }
}
