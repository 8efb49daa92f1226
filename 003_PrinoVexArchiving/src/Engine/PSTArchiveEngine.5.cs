/*
 * Archives Outlook items read through Redemption into database records whose columns come from XML
 * field nodes, and saves journal items as .msg files. For a journal folder, archiveJournal gets
 * the node list and the shared name and value arrays ow3Y6oH0QD and hfoYfJ3d49 from getFields,
 * then passes each item to saveJournal. saveJournal sets fldID, fills both arrays through a
 * readingCalenderXmlAttribute overload and hands them to dataAccessLayer.CreateRecord. The
 * contact, distribution list, appointment, note and task readers fill those arrays slot by slot.
 * readingMailXmlAttribute instead builds comma-separated column and value text.
 */
namespace PrinoVex.Archiving.Engine
{
    using System;
    using System.Linq;
    using System.Text;

    using log4net;

    using Redemption;
    using System.Collections;
    using System.Xml;
    using Lucene.Net.Index;
    using Lucene.Net.Store;
    using Lucene.Net.Documents;
    using System.Security.Cryptography;
    using System.Data;


    public partial class PSTArchiveEngine
    {
        #region FunctionforArchivingJournal
        /// <summary>
        /// Function for Archiving Journal
        /// </summary>
        /// <param name="objFilter"></param>
        /// <param name="objRDOFolder"></param>
        private void archiveJournal(Filter objFilter, RDOFolder objRDOFolder)
        {
            // Any exception from getFields, the sort or one item is logged here and rethrown. One
            // failing item therefore ends the loop, and the rest of the folder is not processed.
            try
            {
                XmlNodeList objXmlNodeListJournal;
                // getFields must run before the loop. It supplies the node list and assigns
                // ow3Y6oH0QD and hfoYfJ3d49, the arrays that the reader fills and CreateRecord
                // then reads for every item.
                getFields("Journal", out ow3Y6oH0QD, out hfoYfJ3d49, out objXmlNodeListJournal);
                RDOItems objRDOItems = objRDOFolder.Items;
                // The items are sorted on LastModificationTime. The false argument, as in
                // Outlook's Items.Sort, asks for ascending rather than descending order, so the
                // least recently changed items are handled first.
                objRDOItems.Sort("LastModificationTime", false);
                // Each entry is typed as RDOMail here, and saveJournal casts it on to
                // RDOJournalItem. An item that does not expose that interface throws at the cast
                // and stops the folder.
                foreach (RDOMail objRDOMail in objRDOItems)
                {
                    saveJournal(objRDOMail, objXmlNodeListJournal);
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  archiveJournal    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);
                throw exception;
            }
        }
        /// <summary>
        /// Function for save journal
        /// </summary>
        /// <param name="objRDOMail"></param>
        /// <param name="objXmlNodeListJournal"></param>
        private void saveJournal(RDOMail objRDOMail, XmlNodeList objXmlNodeListJournal)
        {
            try
            {
                RDOJournalItem journalItm = (RDOJournalItem)objRDOMail;
                RDOFolder2 objRDOFolder;
                // The parent folder's FolderPath is the key used to find this item's FolderID in
                // the MTlYPDxmWo table.
                objRDOFolder = (RDOFolder2)objRDOMail.Parent;
                // The path first goes through EscapeFolderPath, then every single quote is
                // doubled, because DataTable.Select filter expressions enclose string literals in
                // single quotes. For example, Team's Journal becomes Team''s Journal inside the
                // filter.
                DataRow[] folderrow = MTlYPDxmWo.Select("FolderPath = '" + (EscapeFolderPath(objRDOFolder.FolderPath.ToString()).Replace("'", "''")) + "'");// Where clause
                // If several rows share the path, the last one sets fldID. If none match,
                // fldID keeps the value from the previous item, and the FOLDERID column then
                // receives that value.
                foreach (DataRow dr in folderrow)
                {
                    fldID = Convert.ToInt32(dr["FolderID"].ToString());
                }
                // This call must follow the fldID lookup, because it copies fldID into the
                // FOLDERID slot. It must also precede CreateRecord, which reads the arrays it
                // fills. The value returned is the new ID from generateNewID, not a hash, and it
                // becomes part of the .msg file name.
                string strHashCode = readingCalenderXmlAttribute(journalItm, objXmlNodeListJournal).ToString();

                // CreateRecord receives the table name and the two arrays just filled. The
                // counter, the .msg file and the follow-up calls happen only when it returns true.
                // On false the item is passed over without an exception.
                if (dataAccessLayer.CreateRecord("Journal", ow3Y6oH0QD, hfoYfJ3d49))
                {
                    n += 1;
                    // The file name is j, then the new ID, then _journal.msg, so an ID of 1042
                    // gives a name ending in 1042_journal.msg. The enum is cast to int because
                    // SaveAs takes the format as an integer code.
                    journalItm.SaveAs(j + strHashCode + "_journal.msg", (int)rdoSaveAsType.olMSG);
                    // These two calls run only after both the record and the .msg file exist for
                    // this item.
                    updateItemStatus();
                    createIndexFolder();
                }
            }
            catch (Exception exception)
            {
                // The failure is logged with its stack trace and rethrown to archiveJournal, which
                // logs the same failure a second time.
                m_objLogFile.Error("PSTArchiveEngine    ->  saveJournal    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);

                throw exception;
            }

        }
        /// <summary>
        /// function to read xml attribute for mail
        /// </summary>
        /// <param name="objRDOMail"></param>
        /// <param name="strColumns"></param>
        /// <param name="strValues"></param>
        /// <param name="objXmlNodeListMail"></param>
        /// <param name="htAttachments"></param>
        /// <param name="intAttachmentCount"></param>
        /// <returns></returns>
        private int readingMailXmlAttribute(RDOMail objRDOMail, out StringBuilder strColumns, out StringBuilder strValues, XmlNodeList objXmlNodeListMail, ref Hashtable htAttachments, ref int intAttachmentCount)
        {
            // Collects the text that is hashed for the MD5HASHCODE column. It is filled only when
            // that column appears in the node list.
            StringBuilder MD5HashCodestrBuilder = new StringBuilder();
            // Here i only tells the first node from the rest; in the array readers below it is
            // also the slot index. intPriAttKey stays 0, and 0 is returned, when the node list is
            // empty.
            int i = 0, intPriAttKey = 0;
            string strVal = null;

            try
            {
                // Each node adds one column name to strColumns and, in the handled cases, one
                // value to strValues at the same position. Both end with a trailing comma. For
                // example, nodes ItemID, FolderID and Subject give the columns
                // ItemID,FolderID,Subject, and the values 1042,7,'Hello', where 1042 is the new ID
                // and 7 is fldID.
                strColumns = new StringBuilder(100);
                strValues = new StringBuilder(100);
                foreach (XmlNode iterx in objXmlNodeListMail)
                {
                    strVal = null;
                    // TO is wrapped in square brackets because it is a reserved word in SQL. The
                    // test ignores case, but the name is written exactly as the XML spells it.
                    if (iterx.InnerText.ToUpper() == "TO")
                    {
                        strColumns.Append("[");
                        strColumns.Append(iterx.InnerText);
                        strColumns.Append("],");
                    }
                    else
                    {
                        strColumns.Append(iterx.InnerText);
                        strColumns.Append(",");
                    }
                    // The first node always takes the new ID from generateNewID, whatever its name
                    // or Type, so the key column has to be listed first in the XML. That value is
                    // written unquoted.
                    if (i == 0)
                    {
                        intPriAttKey = generateNewID();
                        strValues.Append(intPriAttKey.ToString());
                        strValues.Append(",");
                        i++;
                    }
                    else if (iterx.InnerText.ToUpper() == "FOLDERID")
                    {
                        strValues.Append(fldID.ToString());
                        strValues.Append(",");
                        i++;
                    }
                    else if (iterx.InnerText.ToUpper() == "ARCHIVINGID")
                    {
                        strValues.Append(l.ToString());
                        strValues.Append(",");
                    }
                    //conditions if for generate the MD5HashCode value
                    else if (iterx.InnerText.ToUpper() == "MD5HASHCODE")
                    {
                        MD5HashCodestrBuilder.Append(objRDOMail.Subject);
                        MD5HashCodestrBuilder.Append(objRDOMail.To);
                        MD5HashCodestrBuilder.Append(objRDOMail.CC);
                        MD5HashCodestrBuilder.Append(objRDOMail.BCC);
                        MD5HashCodestrBuilder.Append(objRDOMail.Body);

                        // Redemption's Attachments collection is indexed from 1, so the loop runs
                        // from 1 to Count inclusive. This local j hides the field j that
                        // saveJournal uses for the .msg path.
                        for (int j = 1; j <= objRDOMail.Attachments.Count; j++)
                        {
                            MD5HashCodestrBuilder.Append(objRDOMail.Attachments.Item(j).FileName.ToString());
                        }
                        strValues.Append("'");
                        strValues.Append(MD5Hash(MD5HashCodestrBuilder.ToString().Trim()));
                        strValues.Append("',");
                    }
                    else
                    {

                        // Every other column needs a Type attribute on its node. Without one,
                        // Attributes["Type"] is null and reading Value throws, which ends the
                        // whole item through the catch below.
                        string iterxAtr = iterx.Attributes["Type"].Value;
                        switch (iterxAtr)
                        {
                            case "String":
                                strValues.Append("'");
                                // EntryID is read from the item property rather than from Fields.
                                // The comparison ignores case.
                                if (iterx.InnerText.ToUpper() == "ENTRYID")
                                {
                                    strVal = objRDOMail.EntryID.Trim();
                                }
                                else if (objRDOMail.BodyFormat == 2 && iterx.InnerText.ToUpper() == "HTMLBODY")
                                {
                                    strVal = checkInlineImg(objRDOMail, intPriAttKey, ref htAttachments, ref intAttachmentCount);
                                }
                                else
                                {

                                    // Convert.ToString turns a null field into an empty string, so
                                    // Trim does not fail on a missing property and the column gets
                                    // ''.
                                    strVal = Convert.ToString(objRDOMail.Fields[iterx.InnerText]).Trim();
                                }
                                if (strVal != null)
                                {
                                    strVal = escapeSqlValue(strVal);
                                }//to replace '...
                                strValues.Append(strVal);
                                strValues.Append("',");
                                break;
                            // Integers are written without quotes, and Convert.ToInt32 yields 0
                            // for a null field.
                            case "Integer":
                                //Integer values Ex. DocumentSize  size value will input as integer whereas ArchivingID value is already integer
                                strValues.Append(Convert.ToInt32(objRDOMail.Fields[iterx.InnerText]).ToString());
                                strValues.Append(",");
                                break;

                            case "Boolean":
                                strValues.Append("'");
                                // UnRead is matched case-sensitively and read from the UnRead
                                // property. The stored value is the text True or False inside
                                // quotes, and a null field gives False.
                                if (iterx.InnerText == "UnRead")
                                {
                                    strVal = Convert.ToBoolean(objRDOMail.UnRead).ToString();
                                }
                                else
                                {
                                    strVal = Convert.ToBoolean(objRDOMail.Fields[iterx.InnerText]).ToString();
                                }
                                strValues.Append(strVal);
                                strValues.Append("',");
                                break;

                            case "DateTime":
                                strValues.Append("'");
                                // CreationTime, LastModificationTime and ReceivedTime come from
                                // the item properties. All dates use yyyy-MM-dd HH:mm:ss with a
                                // 24-hour clock, so 3:05 pm is written as 15:05:00.
                                if (iterx.InnerText.ToUpper() == "CREATIONTIME")
                                {
                                    strVal = Convert.ToDateTime(objRDOMail.CreationTime).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                else if (iterx.InnerText.ToUpper() == "LASTMODIFICATIONTIME")
                                {
                                    strVal = Convert.ToDateTime(objRDOMail.LastModificationTime).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                else if (iterx.InnerText.ToUpper() == "RECEIVEDTIME")
                                {
                                    // The received time is also kept in rcAYaULRBo, where it
                                    // outlives this call. Each item with a RECEIVEDTIME column
                                    // overwrites it.
                                    rcAYaULRBo = Convert.ToDateTime(objRDOMail.ReceivedTime).ToString("yyyy-MM-dd HH:mm:ss");
                                    strVal = rcAYaULRBo;
                                }
                                else
                                {
                                    // Any other date column is read from Fields, and a null field
                                    // converts to DateTime.MinValue rather than throwing.
                                    strVal = Convert.ToDateTime(objRDOMail.Fields[iterx.InnerText]).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                strValues.Append(strVal);
                                strValues.Append("',");
                                break;
                            case "Object[]":
                                strValues.Append("'");
                                // Only the first array element is kept. A null array leaves strVal
                                // null from the start of the iteration, so the written value is
                                // two quotes with nothing between them.
                                object[] objstrVal = (object[])objRDOMail.Fields[iterx.InnerText];
                                if (objstrVal != null)
                                {
                                    strVal = escapeSqlValue(objstrVal[0].ToString());
                                }

                                strValues.Append(strVal);
                                strValues.Append("',");
                                break;
                        }
                        i++;
                    }
                }

                //================xml reading ends=======================================
            }//end of try
            catch (Exception exception)
            {
                // The log line starts with the current time. The exception is rethrown, so the out
                // builders are never handed back to the caller.
                m_objLogFile.Error(DateTime.Now + "PSTArchiveEngine    ->  readingMailXmlAttribute    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);
                throw exception;
            }
            return intPriAttKey;
        }
        #endregion FunctionforArchivingJournal

        #region FunctionforArchivingContact
        /// <summary>
        /// function to read and Assign Value to Distribution Lists columns
        /// </summary>
        /// <param name="objDistlist"></param>
        /// <param name="objXmlNodeList"></param>
        private object readingDistributionListXmlAttribute(RDODistListItem objDistlist, XmlNodeList objXmlNodeList)
        {
            // Writes column names into ow3Y6oH0QD and values into hfoYfJ3d49 at the same index,
            // one slot per node, so both arrays must have room for every node. Values are stored
            // without quotes, and strings pass through escapeSqlValue.
            try
            {
                //=====================code for xml reading =======================================
                int i = 0, intPriAttKey = 0;
                foreach (XmlNode iterx in objXmlNodeList)
                {
                    // The name is stored before the branches run, so the tests below can compare
                    // against ow3Y6oH0QD[i]. Every branch advances i; otherwise the next node
                    // would overwrite this slot and names and values would drift apart.
                    ow3Y6oH0QD[i] = iterx.InnerText;
                    if (i == 0)
                    {
                        // Slot 0 always holds the new ID, whatever column name the first node has.
                        intPriAttKey = generateNewID();
                        hfoYfJ3d49[i] = intPriAttKey.ToString();
                        i++;
                    }
                    else if (ow3Y6oH0QD[i].ToUpper() == "FOLDERID")
                    {
                        // fldID is not looked up here; it must already hold this item's folder ID.
                        hfoYfJ3d49[i] = fldID.ToString();
                        i++;
                    }
                    else if (ow3Y6oH0QD[i].ToUpper() == "ARCHIVINGID")
                    {
                        hfoYfJ3d49[i] = l.ToString();
                        i++;
                    }
                    else
                    {
                        //Integer values Ex. DocumentSize  size value will input as integer whereas ArchivingID value is already integer
                        string iterxAtr = iterx.Attributes["Type"].Value;
                        switch (iterxAtr)
                        {
                            case "String":
                                if (ow3Y6oH0QD[i].ToUpper() == "ENTRYID")
                                {
                                    // EntryID comes from the item property, and the comparison
                                    // ignores case.
                                    hfoYfJ3d49[i] = objDistlist.EntryID.Trim();
                                }
                                else
                                {

                                    // A missing property becomes an empty string through
                                    // Convert.ToString. After Trim the value is never null, so
                                    // escapeSqlValue runs on every string value.
                                    hfoYfJ3d49[i] = Convert.ToString(objDistlist.Fields[iterx.InnerText]).Trim();
                                }
                                if (hfoYfJ3d49[i] != null)
                                {
                                    hfoYfJ3d49[i] = escapeSqlValue(hfoYfJ3d49[i]);
                                }
                                break;
                            case "Integer":
                                // MemberCount is read from the distribution list property, and
                                // other integers from Fields. Convert.ToInt32 turns a null field
                                // into 0.
                                if (ow3Y6oH0QD[i].ToUpper() == "MEMBERCOUNT")
                                {
                                    hfoYfJ3d49[i] = objDistlist.MemberCount.ToString();
                                }
                                else
                                {
                                    hfoYfJ3d49[i] = Convert.ToInt32(objDistlist.Fields[iterx.InnerText]).ToString();
                                }
                                break;

                            case "Boolean":
                                // Booleans are stored as the text True or False, and a null field
                                // gives False.
                                hfoYfJ3d49[i] = Convert.ToBoolean(objDistlist.Fields[iterx.InnerText]).ToString();
                                break;
                            case "DateTime":
                                // Dates use yyyy-MM-dd HH:mm:ss, and a null field becomes
                                // DateTime.MinValue.
                                hfoYfJ3d49[i] = Convert.ToDateTime(objDistlist.Fields[iterx.InnerText]).ToString("yyyy-MM-dd HH:mm:ss");
                                break;
                            // Only the first element of a multi-valued property is kept. When the
                            // array is null, the slot at index i is emptied.
                            case "Object[]":
                                object[] objstrVal = (object[])objDistlist.Fields[iterx.InnerText];
                                hfoYfJ3d49[i] = null;
                                if (objstrVal != null)
                                {
                                    hfoYfJ3d49[i] = escapeSqlValue(objstrVal[0].ToString());
                                }
                                break;

                        }

                        i++;
                    }
                }
                // The ID is boxed to object, so callers must convert it back to get the int.
                return (object)intPriAttKey;
                //================xml reading ends=======================================
            }
            catch (Exception exception)
            {
                // The log line starts with a timestamp before the rethrow; the calendar, note and
                // task readers log without one.
                m_objLogFile.Error(DateTime.Now + "PSTArchiveEngine    ->  readingDistributionListXmlAttribute    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);

                throw exception;
            }
        }
        /// <summary>
        /// CONTACT
        /// </summary>
        /// <param name="objContact"></param>
        /// <param name="objXmlNodeListContact"></param>
        private int readingContactXmlAttribute(RDOContactItem objContact, XmlNodeList objXmlNodeListContact)
        {

            //===================code for xml reading ========================================
            try
            {
                {
                    int i = 0, intPriAttKey = 0;
                    // Fills the arrays slot by slot, like the distribution list reader but without
                    // a MemberCount case, and returns the new ID as int.
                    foreach (XmlNode iterx in objXmlNodeListContact)
                    {
                        ow3Y6oH0QD[i] = iterx.InnerText;
                        if (i == 0)
                        {
                            // The first node's slot always receives the generated ID.
                            intPriAttKey = generateNewID();
                            hfoYfJ3d49[i] = intPriAttKey.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "FOLDERID")
                        {
                            // Uses the fldID already set by the caller for this contact's folder.
                            hfoYfJ3d49[i] = fldID.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "ARCHIVINGID")
                        {
                            hfoYfJ3d49[i] = l.ToString();
                            i++;
                        }
                        else
                        {
                            string iterxAtr = iterx.Attributes["Type"].Value;
                            switch (iterxAtr)
                            {
                                    
                                case "String":
                                    if (ow3Y6oH0QD[i].ToUpper() == "ENTRYID")
                                    {
                                        // EntryID is read from the contact property instead of
                                        // Fields.
                                        hfoYfJ3d49[i] = objContact.EntryID.Trim();
                                    }
                                    else
                                    {

                                        // Convert.ToString maps a null field to an empty string,
                                        // so Trim does not throw.
                                        hfoYfJ3d49[i] = Convert.ToString(objContact.Fields[iterx.InnerText]).Trim();

                                    }
                                    if (hfoYfJ3d49[i] != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(hfoYfJ3d49[i]);
                                    }
                                    break;
                                case "Integer":
                                    //Integer values Ex. DocumentSize  size value will input as integer whereas ArchivingID value is already integer
                                    hfoYfJ3d49[i] = Convert.ToInt32(objContact.Fields[iterx.InnerText]).ToString();
                                    break;

                                case "Boolean":
                                    hfoYfJ3d49[i] = Convert.ToBoolean(objContact.Fields[iterx.InnerText]).ToString();
                                    break;
                                case "DateTime":
                                    // A null date field becomes DateTime.MinValue, formatted as
                                    // text.
                                    hfoYfJ3d49[i] = Convert.ToDateTime(objContact.Fields[iterx.InnerText]).ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                // Only the first element is kept. When the array is null, the slot
                                // is emptied.
                                case "Object[]":
                                    object[] objstrVal = (object[])objContact.Fields[iterx.InnerText];
                                    hfoYfJ3d49[i] = null;
                                    if (objstrVal != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(objstrVal[0].ToString());
                                    }
                                    break;
                            }

                            // Advancing i here keeps the next name and value in the following
                            // slot.
                            i++;
                        }
                    }
                    // The returned ID is the same value that was written to slot 0.
                    return intPriAttKey;
                    ////================xml reading ends=======================================
                }
            }//end of try
            catch (Exception exception)
            {
                m_objLogFile.Error(DateTime.Now + "PSTArchiveEngine    ->  readingContactXmlAttribute    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);

                throw exception;
            }
        }
        #endregion FunctionforArchivingContact

        #region FunctionforArchivingCalendar
        /// <summary>
        /// function to read component
        /// </summary>
        /// <param name="objAppointmentItem"></param>
        /// <param name="objXmlNodeListCalendar"></param>
        private int readingCalenderXmlAttribute(RDOAppointmentItem objAppointmentItem, XmlNodeList objXmlNodeListCalendar)
        {
            try
            {
                //===================code for xml reading ========================================
                {
                    int i = 0, intPriAttKey = 0;
                    // Fills the shared arrays for an appointment. saveJournal also passes a
                    // journal item to a readingCalenderXmlAttribute overload, and which overload
                    // runs there depends on which of these parameter types RDOJournalItem converts
                    // to.
                    foreach (XmlNode iterx in objXmlNodeListCalendar)
                    {
                        ow3Y6oH0QD[i] = iterx.InnerText;
                        if (i == 0)
                        {
                            // Slot 0 gets the new ID, which saveJournal also uses in the .msg file
                            // name.
                            intPriAttKey = generateNewID();
                            hfoYfJ3d49[i] = intPriAttKey.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "FOLDERID")
                        {
                            // FOLDERID copies fldID, which saveJournal sets from the folder lookup
                            // just before this call.
                            hfoYfJ3d49[i] = fldID.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "ARCHIVINGID")
                        {
                            hfoYfJ3d49[i] = l.ToString();
                            i++;
                        }
                        else
                        {
                            string iterxAtr = iterx.Attributes["Type"].Value;
                            switch (iterxAtr)
                            {
                                case "String":
                                    if (ow3Y6oH0QD[i].ToUpper() == "ENTRYID")
                                    {
                                        // EntryID is taken from the item property, with
                                        // surrounding spaces trimmed.
                                        hfoYfJ3d49[i] = objAppointmentItem.EntryID.Trim();
                                    }
                                    else
                                    {

                                        hfoYfJ3d49[i] = Convert.ToString(objAppointmentItem.Fields[iterx.InnerText]).Trim();

                                    }
                                    if (hfoYfJ3d49[i] != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(hfoYfJ3d49[i]);
                                    }
                                    break;
                                case "Integer":
                                    //Integer values Ex. DocumentSize  size value will input as integer whereas ArchivingID value is already integer
                                    hfoYfJ3d49[i] = Convert.ToInt32(objAppointmentItem.Fields[iterx.InnerText]).ToString();
                                    break;

                                case "Boolean":
                                    hfoYfJ3d49[i] = Convert.ToBoolean(objAppointmentItem.Fields[iterx.InnerText]).ToString();
                                    break;
                                case "DateTime":
                                    // Dates are text in yyyy-MM-dd HH:mm:ss form, and a null field
                                    // becomes DateTime.MinValue.
                                    hfoYfJ3d49[i] = Convert.ToDateTime(objAppointmentItem.Fields[iterx.InnerText]).ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                // Only the first element is kept. When the array is null, the slot
                                // is emptied.
                                case "Object[]":
                                    object[] objstrVal = (object[])objAppointmentItem.Fields[iterx.InnerText];
                                    hfoYfJ3d49[i] = null;
                                    if (objstrVal != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(objstrVal[0].ToString());
                                    }
                                    break;
                            }

                            i++;
                        }
                    }
                    return intPriAttKey;
                    //================xml reading ends=======================================
                }
            }
            catch (Exception exception)
            {
                // The log line carries no timestamp, unlike the mail, contact and distribution
                // list readers.
                m_objLogFile.Error("PSTArchiveEngine    ->  readingCalenderXmlAttribute    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);

                throw exception;
            }

        }                       



        #endregion FunctionforArchivingCalendar

        #region FunctionforArchivingNote
        /// <summary>
        /// function to read component
        /// </summary>
        /// <param name="objNoteItem"></param>
        /// <param name="objXmlNodeListCalendar"></param>
        private int readingCalenderXmlAttribute(RDONoteItem objNoteItem, XmlNodeList objXmlNodeListCalendar)
        {
            try
            {
                //===================code for xml reading ========================================
                {
                    int i = 0, intPriAttKey = 0;
                    // Same slot-by-slot filling as the appointment reader, applied to a note item.
                    foreach (XmlNode iterx in objXmlNodeListCalendar)
                    {
                        ow3Y6oH0QD[i] = iterx.InnerText;
                        if (i == 0)
                        {
                            // The generated ID goes into slot 0 and is also the return value.
                            intPriAttKey = generateNewID();
                            hfoYfJ3d49[i] = intPriAttKey.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "FOLDERID")
                        {
                            // fldID must be set for the note's folder before this call.
                            hfoYfJ3d49[i] = fldID.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "ARCHIVINGID")
                        {
                            hfoYfJ3d49[i] = l.ToString();
                            i++;
                        }
                        else
                        {
                            string iterxAtr = iterx.Attributes["Type"].Value;
                            switch (iterxAtr)
                            {
                                case "String":
                                    if (ow3Y6oH0QD[i].ToUpper() == "ENTRYID")
                                    {
                                        hfoYfJ3d49[i] = objNoteItem.EntryID.Trim();
                                    }
                                    else
                                    {

                                        // A null field turns into an empty string before escaping.
                                        hfoYfJ3d49[i] = Convert.ToString(objNoteItem.Fields[iterx.InnerText]).Trim();

                                    }
                                    if (hfoYfJ3d49[i] != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(hfoYfJ3d49[i]);
                                    }
                                    break;
                                case "Integer":
                                    //Integer values Ex. DocumentSize  size value will input as integer whereas ArchivingID value is already integer
                                    hfoYfJ3d49[i] = Convert.ToInt32(objNoteItem.Fields[iterx.InnerText]).ToString();
                                    break;

                                case "Boolean":
                                    hfoYfJ3d49[i] = Convert.ToBoolean(objNoteItem.Fields[iterx.InnerText]).ToString();
                                    break;
                                case "DateTime":
                                    // A null date field gives DateTime.MinValue, formatted with a
                                    // 24-hour clock.
                                    hfoYfJ3d49[i] = Convert.ToDateTime(objNoteItem.Fields[iterx.InnerText]).ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                // Only the first element is kept. When the array is null, the slot
                                // is emptied.
                                case "Object[]":
                                    object[] objstrVal = (object[])objNoteItem.Fields[iterx.InnerText];
                                    hfoYfJ3d49[i] = null;
                                    if (objstrVal != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(objstrVal[0].ToString());
                                    }
                                    break;
                            }


                            i++;
                        }
                    }
                    // Returns the ID placed in slot 0, or 0 for an empty node list.
                    return intPriAttKey;

                    //================xml reading ends=======================================
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error("PSTArchiveEngine    ->  readingCalenderXmlAttribute    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);

                throw exception;
            }

        }

        #endregion FunctionforArchivingNote

        #region FunctionforArchivingTask
        /// <summary>
        /// function to read
        /// </summary>
        /// <param name="objTaskItem"></param>
        /// <param name="objXmlNodeListCalendar"></param>
        private int readingCalenderXmlAttribute(RDOTaskItem objTaskItem, XmlNodeList objXmlNodeListCalendar)
        {
            try
            {
                //===================code for xml reading ========================================
                {
                    int i = 0, intPriAttKey = 0;
                    // Same slot-by-slot filling as the appointment reader, applied to a task item.
                    foreach (XmlNode iterx in objXmlNodeListCalendar)
                    {
                        ow3Y6oH0QD[i] = iterx.InnerText;
                        if (i == 0)
                        {
                            // The generated ID goes into slot 0 and is also the return value.
                            intPriAttKey = generateNewID();
                            hfoYfJ3d49[i] = intPriAttKey.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "FOLDERID")
                        {
                            // fldID must hold the task's folder ID before this call.
                            hfoYfJ3d49[i] = fldID.ToString();
                            i++;
                        }
                        else if (ow3Y6oH0QD[i].ToUpper() == "ARCHIVINGID")
                        {
                            hfoYfJ3d49[i] = l.ToString();
                            i++;
                        }
                        else
                        {
                            string iterxAtr = iterx.Attributes["Type"].Value;
                            switch (iterxAtr)
                            {
                                case "String":
                                    if (ow3Y6oH0QD[i].ToUpper() == "ENTRYID")
                                    {
                                        // EntryID is read from the task property, with surrounding
                                        // spaces trimmed.
                                        hfoYfJ3d49[i] = objTaskItem.EntryID.Trim();
                                    }
                                    else
                                    {

                                        hfoYfJ3d49[i] = Convert.ToString(objTaskItem.Fields[iterx.InnerText]).Trim();

                                    }
                                    if (hfoYfJ3d49[i] != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(hfoYfJ3d49[i]);
                                    }
                                    break;
                                case "Integer":
                                    //Integer values Ex. DocumentSize  size value will input as integer whereas ArchivingID value is already integer
                                    hfoYfJ3d49[i] = Convert.ToInt32(objTaskItem.Fields[iterx.InnerText]).ToString();
                                    break;

                                case "Boolean":
                                    hfoYfJ3d49[i] = Convert.ToBoolean(objTaskItem.Fields[iterx.InnerText]).ToString();
                                    break;
                                case "DateTime":
                                    hfoYfJ3d49[i] = Convert.ToDateTime(objTaskItem.Fields[iterx.InnerText]).ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                // Only the first element is kept. When the array is null, the slot
                                // is emptied.
                                case "Object[]":
                                    object[] objstrVal = (object[])objTaskItem.Fields[iterx.InnerText];
                                    hfoYfJ3d49[i] = null;
                                    if (objstrVal != null)
                                    {
                                        hfoYfJ3d49[i] = escapeSqlValue(objstrVal[0].ToString());
                                    }
                                    break;
                            }


                            i++;
                        }
                    }
                    // Returns the ID placed in slot 0, or 0 for an empty node list.
                    return intPriAttKey;

                    //================xml reading ends=======================================
                }
            }
            catch (Exception exception)
            {
                // Logged without a timestamp, then rethrown to the caller.
                m_objLogFile.Error("PSTArchiveEngine    ->  readingCalenderXmlAttribute    ->  " + exception.StackTrace + Environment.NewLine + exception.Message);

                throw exception;
            }

        }


        #endregion FunctionforArchivingTask
    }
}
