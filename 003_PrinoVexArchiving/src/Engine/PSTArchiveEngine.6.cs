/*
 * Maps Outlook items, attachments and inline images into SQL rows and a Lucene full-text index for
 * one archiving pass. XML node lists from the mapping file (loaded by getFields) drive which
 * columns are read, and their names and values go into the shared arrays ow3Y6oH0QD and
 * hfoYfJ3d49. Insert and update statements are not run at once; they are appended to the shared
 * batch builder xtGYWIqRV7, separated by semicolons. Row IDs come from a single counter row, taken
 * under a process-wide lock. Attachment files are saved to disk, their text is extracted through
 * IFilter and written to the index, and most are deleted again afterwards.
 */
using System;

using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Redemption;
using Lucene.Net.Index;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using log4net;
using log4net.Config;

namespace PrinoVex.Archiving.Engine
{
    public partial class PSTArchiveEngine
    {
        #region Archiving_Internal 3-june-2010
        #region Internal Methods
        /// <summary>
        /// Read the XML with with Appointment attributes that need to be read
        /// </summary>
        /// <param name="objOutLookAppointment">OutLook Appointments</param>
        /// <param name="objXMLElements">XML Files contatining XML Attributes tied to Outlook's Appointments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int readingCalenderXmlAttribute(RDOJournalItem objOutLookAppointment, XmlNodeList objXMLElements)
        {

            // intAttendees is the slot index shared by both arrays, so names and values stay
            // aligned; count holds the ID generated for slot 0 and is the return value (0 if the
            // node list is empty).
            int intAttendees = 0, count = 0;
            // Any failure is logged and rethrown, so the caller sees the error and both arrays may
            // be only partly filled.
            try
            {
                // Nodes are taken in document order, and the arrays must have at least one slot
                // per node; getFields sizes them from the same list.
                foreach (XmlNode XmlNodeCalender in objXMLElements)
                {
                    //*********Saving the values in the string array. & converting it to datatable values.
                    ow3Y6oH0QD[intAttendees] = XmlNodeCalender.InnerText;
                    // The first mapped column always receives a freshly generated ID, whatever its
                    // name in the XML.
                    if (intAttendees == 0)
                    {
                        // Each call takes a new value from the shared counter. For example, a
                        // stored counter of 41 gives this row 41 and leaves 42 for the next call.
                        count = generateNewID();
                        hfoYfJ3d49[intAttendees] = count.ToString();
                        intAttendees++;
                    }
                    else if (ow3Y6oH0QD[intAttendees].ToUpper() == "FOLDERID")
                    {
                        // FolderID and ArchivingID are case-insensitive matches and take values
                        // from engine fields instead of from the Outlook item.
                        hfoYfJ3d49[intAttendees] = fldID.ToString();
                        intAttendees++;
                    }
                    else if (ow3Y6oH0QD[intAttendees].ToUpper() == "ARCHIVINGID")
                    {
                        hfoYfJ3d49[intAttendees] = l.ToString();
                        intAttendees++;
                    }
                    else
                    {

                        // The node's Type attribute picks the conversion. A type not listed below
                        // leaves the value slot untouched, but the index still moves on.
                        switch (XmlNodeCalender.Attributes["Type"].Value)
                        {
                            case "String":
                                // EntryID and Companies are read as item properties; every other
                                // string column is looked up in the item's Fields collection by
                                // the node's text.
                                if (ow3Y6oH0QD[intAttendees].ToUpper() == "ENTRYID")
                                {
                                    hfoYfJ3d49[intAttendees] = objOutLookAppointment.EntryID.Trim();
                                }
                                else
                                {
                                    if (ow3Y6oH0QD[intAttendees].ToUpper() == "COMPANIES")
                                    {
                                        hfoYfJ3d49[intAttendees] = objOutLookAppointment.Companies.Trim();
                                    }
                                    else
                                    {
                                        hfoYfJ3d49[intAttendees] = Convert.ToString(objOutLookAppointment.Fields[XmlNodeCalender.InnerText]).Trim();
                                    }
                                }
                                // Only non-null text is escaped for embedding in SQL.
                                if (hfoYfJ3d49[intAttendees] != null)
                                {
                                    hfoYfJ3d49[intAttendees] = escapeSqlValue(hfoYfJ3d49[intAttendees]);
                                }
                                break;
                            case "Integer":
                                // Integer and Boolean values are stored as their .NET text form,
                                // for example "12" or "True".
                                hfoYfJ3d49[intAttendees] = Convert.ToInt32(objOutLookAppointment.Fields[XmlNodeCalender.InnerText]).ToString();
                                break;
                            case "Boolean":
                                hfoYfJ3d49[intAttendees] = Convert.ToBoolean(objOutLookAppointment.Fields[XmlNodeCalender.InnerText]).ToString();
                                break;
                            case "DateTime":
                                // Dates are formatted so the database can parse them. For example,
                                // 5 March 2010 14:07 becomes "2010-03-05 14:07:00".
                                hfoYfJ3d49[intAttendees] = Convert.ToDateTime(objOutLookAppointment.Fields[XmlNodeCalender.InnerText]).ToString("yyyy-MM-dd HH:mm:ss");
                                break;
                            case "Object[]":
                                // Only the first element of an array field is kept. A null array
                                // empties the slot.
                                object[] objAtt = (object[])objOutLookAppointment.Fields[XmlNodeCalender.InnerText];
                                hfoYfJ3d49[intAttendees] = null;
                                if (objAtt != null)
                                {
                                    // An empty array (length 0) throws here and goes to the catch
                                    // below.
                                    hfoYfJ3d49[intAttendees] = objAtt[0].ToString();
                                }
                                break;
                        }
                        intAttendees++;
                    }
                }
                // The caller receives the generated row ID and can use it as the key of the record
                // built from these arrays.
                return count;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  readingCalenderXmlAttribute    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }

        }
        /// <summary>
        /// Get appropriate fields from XML
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getFields(string strTable, out string[] columns, out string[] values, out XmlNodeList XmlNodes)
        {
            try
            {
                // The parsed document is kept in the shared doc field, so each call replaces the
                // previous one.
                doc = new XmlDocument();
                // The path of the mapping XML comes from the MapSchemaPath application setting; a
                // missing key throws and is rethrown below.
                doc.Load(config.AppSettings.Settings["MapSchemaPath"].Value.ToString());
                // Only the first element named after the table is used; its child nodes are the
                // column definitions, and each one's inner text is a column name.
                XmlNodes = doc.GetElementsByTagName(strTable);
                XmlNodes = XmlNodes[0].ChildNodes;
                if (XmlNodes != null)
                {
                    // Both arrays get one empty slot per mapped column, ready for the caller to
                    // fill in matching order.
                    columns = new String[XmlNodes.Count];
                    values = new String[XmlNodes.Count];
                }
                else
                {
                    columns = new string[] { };
                    values = new string[] { };
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getFields    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        // One lock for every engine in the process, so no two calls read the same last ID.
        private static readonly object generateIdLock = new object();

        /// <summary>
        /// Hands out the next row ID: it returns the stored counter value and then stores that
        /// value plus one. The lock keeps the read and the write together, so two engines in the
        /// process cannot both receive the same number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int generateNewID()
        {
            lock (generateIdLock)
            {
                // The ID is read before the counter is advanced, so the value returned is the one
                // stored before this call.
                int id = getLastRowID();
                // Rereads the counter and writes back one more, under the same lock.
                updateLastRowID();
                return id;
            }
        }

        /// <summary>
        /// Getting the Last Row ID
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int getLastRowID()
        {
            try
            {
                int ID = 0;
                string[] columns = { "ID" };
                // Reads the ID column of the GenerateID table into the shared data_set and
                // data_table fields, overwriting whatever they held.
                data_set = dataAccessLayer.ReadRecord("GenerateID", columns, null);
                data_table = data_set.Tables[0];
                // If several rows come back, the last one wins; if none do, the result stays 0.
                foreach (DataRow drDT in data_table.Rows)
                {
                    ID = Convert.ToInt32(drDT[0].ToString());
                }
                return ID;

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getLastRowID    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updateLastRowID()
        {
            int count = 0;
            try
            {
                string[] columns = { "ID" };
                // The new value is based on a fresh read, not on a value passed in. A stored 41 is
                // written back as 42.
                count = getLastRowID() + 1;
                string[] values = { count.ToString() };
                // The condition argument is null, so no row filter is supplied to the update.
                dataAccessLayer.UpdateRecord("GenerateID", columns, values, null);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  updateLastRowID    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Read and Store Different Attachments of Email in to Database.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAndStoreAttachments(RDOMail objOutlookMail, string[] columns, string[] values, IndexWriter objIndexWriter,
                                string extfilter, string[] ExcColumns, ref Hashtable GetNames, ref int CounterCont)
        {
            // attachmentID holds the ID of the latest attachment processed, and the mail-level
            // indexing after the loop reuses it.
            int attachmentID = 0;
            string size = null,
                   FileName = null,
                   file = null;
            StringBuilder attachmentname = new StringBuilder(50);
            StringBuilder atchmentPath = new StringBuilder(50);
            bool index = false;
            bool OnlyMessage = false;
            String strWHereCndEmail = null;
            try
            {
                // One .msg attachment anywhere on the mail turns on OnlyMessage. That sends every
                // attachment of this mail down the save-and-index path instead of the record-only
                // path.
                for (int i = 1; i <= objOutlookMail.Attachments.Count; i++)
                {
                    FileName = objOutlookMail.Attachments.Item(i).FileName.ToString();
                    if (Path.GetExtension(FileName).ToUpper() == ".MSG")
                    {
                        OnlyMessage = true;
                    }
                }

                if (objOutlookMail.Attachments.Count > 0)
                {
                    // CounterCont is the number of inline images that checkInlineImg rewrote. When
                    // it is below the attachment count, an update of this mail's Email row
                    // (EmailID equal to At1YwllcFv) is queued into the batch with the given
                    // columns and values.
                    if (CounterCont < objOutlookMail.Attachments.Count)
                    {
                        strWHereCndEmail = "EmailID    =   " + At1YwllcFv;
                        xtGYWIqRV7.Append(dataAccessLayer.PrepareUpdateQuery("Email", columns, values, strWHereCndEmail));
                        xtGYWIqRV7.Append(";");
                    }
                }
                for (int i = 1; i <= objOutlookMail.Attachments.Count; i++)
                {
                    FileName = objOutlookMail.Attachments.Item(i).FileName.ToString();
                    // Attachments already saved as inline images by checkInlineImg are skipped
                    // here, so they get no Attachments row and no ID.
                    if (GetNames.Count > 0 && GetNames.Contains(FileName))
                    {
                        continue;
                    }
                    attachmentID = generateNewID();
                    FileName = objOutlookMail.Attachments.Item(i).FileName.ToString();
                    size = objOutlookMail.Attachments.Item(i).Size.ToString();
                    // The stored name is the new ID plus the original extension. For example, ID
                    // 57 with "report.pdf" gives "57.pdf", saved under the folder prefix
                    // PIBYJFLuDv.
                    attachmentname.Append(attachmentID.ToString() + Path.GetExtension(FileName));
                    file = PIBYJFLuDv + attachmentname;

                    // The extension is matched as a substring of the filter text, ignoring case. A
                    // matching attachment only gets a queued Attachments insert; its file is not
                    // saved here, and index is set so the mail itself is indexed after the loop.
                    if ((extfilter.ToUpper().Contains(Path.GetExtension(FileName).ToUpper())) && !OnlyMessage)
                    {
                        index = true;
                        createRecAndIndexAttachment(objIndexWriter, attachmentID, size, FileName, file, attachmentname, i, ExcColumns);
                    }
                    else
                    {
                        // A failure on one attachment is logged and the loop moves on to the next
                        // one.
                        try
                        {
                            // The insert is queued before the file is saved, so a failing
                            // SaveAsFile still leaves the row in the batch.
                            createRecAndIndexAttachment(objIndexWriter, attachmentID, size, FileName, file, attachmentname, i, ExcColumns);
                            objOutlookMail.Attachments.Item(i).SaveAsFile(file);
                            IndexAttachment(FileName, file, attachmentID, objIndexWriter);
                            // The temporary copy only exists for text extraction, so it is removed
                            // once indexing has finished.
                            if (File.Exists(file))
                                File.Delete(file);
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  readAndStoreAttachments    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                        }
                    }

                    // The builder is replaced so the next attachment's name does not carry this
                    // one's text.
                    attachmentname = new StringBuilder("");
                }

                // FileName and attachmentID still hold the last attachment's values when
                // IndexAttachment runs, so the index entry is keyed and named by that attachment,
                // while its text is read from the mail file.
                if (index == true)
                {
                    size = objOutlookMail.Size.ToString();
                    attachmentname = new StringBuilder("");
                    attachmentname.Append(At1YwllcFv.ToString() + "_mail.msg");
                    // The mail file is expected at TBHYZ5XkLT plus "<EmailID>_mail.msg". If
                    // FileName ends in .msg, IndexAttachment returns without indexing.
                    file = TBHYZ5XkLT + attachmentname;
                    IndexAttachment(FileName, file, attachmentID, objIndexWriter);
                }
            }
            catch (Exception ex)
            {
                // Outer errors are logged and not rethrown, so archiving of the mail continues
                // even if its attachments fail.
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  readAndStoreAttachments    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
            }
        }
        /// <summary>
        /// Checking Some Inline Images Get Changed or Not 
        /// </summary>
        /// <param name="objOutlookMail"></param>
        /// <param name="attachmentID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String checkInlineImg(RDOMail objOutlookMail, int attachmentID, ref Hashtable GetNames, ref int CounterCont)
        {
            Regex RegexImg = null;
            String FileName = null;
            String file = null;
            String original = "";
            String HTMLCont = null;
            int indxSrc = 0;
            int indxAtt = 0;
            int indxImg = 0;
            String ImgRef = "";
            String TempHTMLSrc = "";
            String NewHTMLSrc = "";
            String ImgSrc = "";
            // The caller's table is replaced with a new one. After the call it holds exactly the
            // attachment names consumed as inline images, which readAndStoreAttachments then
            // skips.
            GetNames = new Hashtable();

            try
            {
                HTMLCont = objOutlookMail.HTMLBody;
                // Matches each whole <img ...> tag, in any letter case.
                RegexImg = new Regex("(<img[^>]+>)", RegexOptions.IgnoreCase);
                foreach (Match Img in RegexImg.Matches(objOutlookMail.HTMLBody))
                {
                    for (int j = 1; j <= objOutlookMail.Attachments.Count; j++)
                    {
                        FileName = objOutlookMail.Attachments.Item(j).FileName.ToString();
                        // A tag matches when it contains the file name or any "cid:" reference. A
                        // cid tag therefore claims the first attachment not taken yet, in
                        // attachment order.
                        if (Img.Value.Contains(FileName) || Img.Value.ToUpper().Contains("CID:"))
                        {
                            if (!GetNames.Contains(FileName))
                            {
                                GetNames.Add(FileName, "");
                                // Inline files are saved as "<attachmentID>_<name>", for example
                                // "57_image001.png", under the PIBYJFLuDv folder.
                                original = attachmentID + "_" + Path.GetFileName(FileName);
                                file = PIBYJFLuDv + original;
                                objOutlookMail.Attachments.Item(j).SaveAsFile(file);
                                // The "src" search is case-sensitive. When it is not found, the
                                // file is still saved and its name recorded, but the HTML stays
                                // unchanged and later attachments are tried for the same tag.
                                indxSrc = Img.Value.IndexOf("src");
                                if (indxSrc > 0)
                                {
                                    TempHTMLSrc = Img.Value.Substring(indxSrc);
                                    // Only the text from "src" up to the next space is replaced.
                                    // For example, src="cid:image001.png"> becomes src= followed
                                    // by the saved path and ">", with the closing bracket restored
                                    // because the token carried it.
                                    String[] splt = TempHTMLSrc.Split(' ');
                                    NewHTMLSrc = "src=" + file;
                                    if (splt[0].EndsWith(">"))
                                    {
                                        NewHTMLSrc += ">";
                                    }
                                    // Replace changes every occurrence of that token in the whole
                                    // body, not just the one inside this tag.
                                    HTMLCont = HTMLCont.Replace(splt[0], NewHTMLSrc);
                                    // Each rewritten tag adds one to CounterCont and stops the
                                    // attachment search for that tag.
                                    CounterCont += 1;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the HTML is returned as far as it was rewritten.
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  checkInlineImg    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
            }
            String strReturnValue = HTMLCont;
            return strReturnValue;

        }


        /// <summary>
        /// Prepares the insert query of an attachment and adds it to the batch...
        /// </summary>
        /// <param name="indexWriter"></param>
        /// <param name="attachmentID"></param>
        /// <param name="attachemtSize"></param>
        /// <param name="attachmentName"></param>
        /// <param name="filePath"></param>
        /// <param name="atchmentPath"></param>
        /// <param name="i"></param>
        /// <param name="columns"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createRecAndIndexAttachment(IndexWriter indexWriter, int attachmentID, String attachemtSize, String attachmentName,
                                          String filePath, StringBuilder atchmentPath, int i, string[] columns)
        {
            //Creating the array..
            try
            {
                // Values are positional and must follow the order of the columns array passed in.
                // The stored path field gets the generated attachment name, and the last value is
                // the current time in the machine's default format.
                string[] values = {
                              attachmentID.ToString(), 
                              At1YwllcFv.ToString(),
                              "Email",                  
                              escapeSqlValue(attachmentName), 
                              escapeSqlValue(atchmentPath.ToString()), 
                              escapeSqlValue(PIBYJFLuDv),
                              attachemtSize,
                              System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                              "Active",
                              i.ToString(),
                              System.DateTime.Now.ToString()               
                              };
                Stopwatch objWatchIns = new Stopwatch();
                objWatchIns.Start();
                // The insert is only queued into the shared batch; indexing happens separately in
                // IndexAttachment.
                xtGYWIqRV7.Append(dataAccessLayer.PrepareInsertQuery("Attachments", columns, values));
                xtGYWIqRV7.Append(";");
                objWatchIns.Stop();
                // JQTY4Xa83b counts queued attachment rows and is later written into
                // ArchivedHistory.
                JQTY4Xa83b++;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  createRecAndIndexAttachmnet    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Index Folder Location
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string IndexingFileLocation()
        {
            try
            {
                // A missing IndexPath setting throws, which is logged and rethrown.
                return config.AppSettings.Settings["IndexPath"].Value.ToString();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  IndexingFileLocation    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Create Index Folder
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createIndexFolder()
        {
            try
            {
                // The index path is kept in k for other methods of the engine.
                k = IndexingFileLocation();
                if (!Directory.Exists(k))
                {
                    Directory.CreateDirectory(k);
                }

                // When no index exists yet, an empty one is created (the true argument) and closed
                // at once, so later writers can open it.
                if (!IndexReader.IndexExists(k))
                {
                    IndexWriter indexWriter = new IndexWriter(k, new StandardAnalyzer(), true);
                    indexWriter.Optimize();
                    indexWriter.Close();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  createIndexFolder    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Indexes Files
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="attachFile"></param>
        /// <param name="attachmentID"></param>
        /// <param name="objIndexWriter"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IndexAttachment(string FileName, string attachFile, int attachmentID, IndexWriter objIndexWriter)
        {
            try
            {
                Stopwatch objWatch = new Stopwatch();
                // Items ending in .msg are never text-indexed; the check ignores case.
                if (Path.GetExtension(FileName).ToUpper() == ".MSG")
                {
                    return;
                }
                objWatch.Reset();
                objWatch.Start();
                // Errors from indexing are logged here and not rethrown, so one unreadable file
                // does not stop the mail.
                insertIndexAttachment(FileName, attachFile, attachmentID, objIndexWriter);
                objWatch.Stop();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  IndexAttachment()    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
            }
        }


        /// <summary>
        /// Inserts Attachments Into Index
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="file"></param>
        /// <param name="attachmentID"></param>
        /// <param name="objIndexWriter"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void insertIndexAttachment(string FileName, string file, int attachmentID, IndexWriter objIndexWriter)
        {
            try
            {
                // Must run first, because it fills ce0YcVvU1V, which the contents field below
                // reads.
                readAttchmentContent(file);
                Document document = new Document();
                // All four fields are stored, tokenized and kept with term vectors, so search
                // results can return the attachment and mail IDs.
                document.Add(new Field("FileName", Path.GetFileName(FileName), Field.Store.YES, Field.Index.TOKENIZED, Field.TermVector.YES));
                document.Add(new Field("EmailID", At1YwllcFv.ToString(), Field.Store.YES, Field.Index.TOKENIZED, Field.TermVector.YES));
                document.Add(new Field("AttachmentID", attachmentID.ToString(), Field.Store.YES, Field.Index.TOKENIZED, Field.TermVector.YES));
                // If text extraction failed, contents is empty and the document is still added, so
                // the file can be found by name and IDs.
                document.Add(new Field("contents", ce0YcVvU1V, Field.Store.YES, Field.Index.TOKENIZED, Field.TermVector.YES));
                objIndexWriter.AddDocument(document);
                Console.Write("Fields Added Successfully");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  insertIndexAttachment()    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
            }

        }


        /// <summary>
        /// Reads Attachments Content
        /// </summary>
        /// <param name="file"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAttchmentContent(string file)
        {
            try
            {
                try
                {
                    // The IFilter reader picks the text extractor registered for the file's type.
                    using (EPocalipse.IFilter.FilterReader textReader = new EPocalipse.IFilter.FilterReader(file))
                    {
                        ce0YcVvU1V = textReader.ReadToEnd();
                        textReader.Close();
                    }
                }
                catch (Exception)
                {
                    // Any extraction error yields empty text rather than an exception.
                    ce0YcVvU1V = "";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  readAttachmentContent()    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
            }
        }
        /// <summary>
        /// get last archived date of the mailbox, shifted by its archiving frequency...
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getLastArchivedOn()
        {
            string Date = null;
            string FrequencyValue = null;
            try
            {
                string[] columns = { "LastArchivedOn", "frequency" };
                // Single quotes in searchFor are doubled for SQL, and a null path is treated as
                // empty. Ordering by MailboxID descending with "limit 0,1" picks the newest
                // mailbox row for that path.
                string strWhereCnd = " MailboxPath='" + (searchFor ?? "").Replace("'", "''") + "'" + "  order by MailboxID desc limit 0,1";
                data_set = dataAccessLayer.ReadRecord("MailBox", columns, strWhereCnd);
                data_table = data_set.Tables[0];
                // When no row matches, Rows[0] throws, and the error is logged and rethrown.
                Date = data_table.Rows[0]["LastArchivedOn"].ToString();
                FrequencyValue = data_table.Rows[0]["frequency"].ToString();
                // Keeps only the leading number of the frequency text. For example, "7 Days" gives
                // 7. Text without a space makes Substring throw.
                FrequencyValue = FrequencyValue.Substring(0, FrequencyValue.IndexOf(" "));
                giqYSsvwn3 = Convert.ToInt32(FrequencyValue);
                // An empty date is returned unchanged; otherwise it is shifted by GetFromDate
                // using the frequency.
                if (Date != "")
                {
                    Date = GetFromDate(Date, giqYSsvwn3.ToString());
                }
                return Date;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getLastArchivedOn    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// get last received or modified time of the items in the given table
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="table"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetLastReceivedOrModifiedTime(string attribute, string table)
        {
            string Date = null;
            string strHistoryTable = null;
            try
            {
                // For attribute "ReceivedTime" and table "Email" this builds
                // max(Email.ReceivedTime), joined to Folder and limited to the mailbox in
                // FtcYIOgrY3.
                strHistoryTable = table + "." + attribute;
                string[] columns = { "max(" + strHistoryTable + ")" };
                string strTable = table + " inner join Folder on Folder.FolderId = " + table + ".FolderId";
                string strWhereCnd = "Folder.MailboxId = " + this.FtcYIOgrY3;
                data_set = dataAccessLayer.ReadRecord(strTable, columns, strWhereCnd);
                data_table = data_set.Tables[0];
                // When no items match, max yields DBNull, whose string form is empty.
                Date = data_table.Rows[0][0].ToString();
                return Date;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  getLastReceivedOrModifiedTime    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// For Insert ArchivedHistory...
        /// </summary>
        /// <param name="filters"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createArchivedStatus(PrinoVex.Archiving.Filter filters)
        {
            int count = 0;
            int intLastArchivedId;
            string dateTime;
            XmlNodeList XmlNodes;
            try
            {
                // The mailbox's last archived time is updated before the history row is written,
                // so a failed insert below still leaves the mailbox updated.
                updateLastArchivedTime();
                intLastArchivedId = l;
                dateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Replaces both shared arrays with new ones sized from the ArchivedHistory
                // mapping, discarding what earlier calls left in them.
                getFields("ArchivedHistory", out ow3Y6oH0QD, out hfoYfJ3d49, out XmlNodes);
                // Column names are taken in XML order; the values below are positional, so the
                // mapping must list these twelve columns in the same order.
                foreach (XmlNode tndr in XmlNodes)
                {
                    ow3Y6oH0QD[count] = tndr.InnerText;
                    count = count + 1;
                }

                // The counters collected during the pass, such as JQTY4Xa83b for attachment rows,
                // are written as text.
                string[] values = { intLastArchivedId.ToString(), FtcYIOgrY3.ToString(), dateTime, filters.From, filters.To, m.ToString(), JQTY4Xa83b.ToString(), UYIYxdT44e.ToString(), eKLYmWOTqP.ToString(),
                                        n.ToString(), LyiY8k5FeG.ToString(), lWwYFreGTN.ToString()};
                bool res = dataAccessLayer.CreateRecord("ArchivedHistory", ow3Y6oH0QD, values);

                if (!res)
                {
                    // A false result becomes an exception, so it is logged and rethrown like any
                    // other failure.
                    throw new Exception();
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  createArchivedStatus    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Update lastArchivedTime of the Mailbox
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updateLastArchivedTime()
        {
            try
            {
                string strWhereCnd;
                string[] BatchColumn, BatchValue;
                // updateMailBoxSetting supplies the condition, columns and values; this method
                // runs the update at once.
                updateMailBoxSetting(out strWhereCnd, out BatchColumn, out BatchValue);
                dataAccessLayer.UpdateRecord("MailBox", BatchColumn, BatchValue, strWhereCnd);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  updateLastArchivedTime    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Prepare the query that updates lastArchivedTime of the Mailbox
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string lastArchivedTimeBatchQuery()
        {
            StringBuilder LastArchiveQuery = new StringBuilder();
            try
            {
                string strWhereCnd;
                string[] BatchColumn, BatchValue;
                // Same inputs as updateLastArchivedTime, but the statement is returned with a
                // trailing semicolon so it can join a batch instead of running now.
                updateMailBoxSetting(out strWhereCnd, out BatchColumn, out BatchValue);
                LastArchiveQuery.Append(dataAccessLayer.PrepareUpdateQuery("MailBox", BatchColumn, BatchValue, strWhereCnd));
                LastArchiveQuery.Append(";");
                return LastArchiveQuery.ToString();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "PSTArchiveEngine    ->  lastArchivedTimeBatchQuery    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }
        #endregion  Internal Methods Internal
        #endregion Archiving_Internal 3-june-2010
    }
}
