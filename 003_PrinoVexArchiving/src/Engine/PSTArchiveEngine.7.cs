using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Collections;
using log4net;
using Microsoft.Win32;
using System.Management;
using System.Security.Cryptography;

namespace PrinoVex.Archiving.Engine
{
    /// <summary>
    /// Class containing the methods for archiving the PST
    /// </summary>
    public partial class PSTArchiveEngine
    {
        #region Public functions

        /// <summary>
        /// Method for calling the Index Query Functionality
        /// </summary>
        public void CallIndexQuery()
        {
            try
            {
                // The data access layer is initialised on every call, so dataAccessLayer is set before
                // it is used.
                connectDatabase();
                dataAccessLayer.IndexQuery();
                //Call to index query
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this method; callers only
                // see this frame.
                throw ex;
            }
        }

        /// <summary>
        /// Method for calling the Synchronisation Functionality
        /// </summary>
        public void CallSynchronisation()
        {
            try
            {
                connectDatabase();
                // A failure is passed on to the caller, as CallIndexQuery does.
                dataAccessLayer.Synchronous();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Method to resume the archiving process of the mailbox
        /// </summary>
        public void ResumeMailbox(string mailboxPath)
        {
            string sWhereClause;
            //Construct the where clause
            sWhereClause = "MailboxPath    =   '" + (mailboxPath ?? "").Replace("'", "''") + "'";
            string[] columns = { "Status" };
            string[] values = { "Resume" };

            try
            {
                connectDatabase();
                // Errors are logged, not rethrown, so the caller gets no signal if the status was
                // not set to Resume.
                dataAccessLayer.UpdateRecord("MailBox", columns, values, sWhereClause);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "\t" + "PSTArchiveEngine    ->  ResumeMailbox    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Returns the datetime in ANSI format
        /// <param name="iYear">Year</param>
        /// <param name="iMonth">Month</param>
        /// <param name="iDay">Day</param>
        /// <param name="iHour">Hours</param>
        /// <param name="iMin">Minutes</param>
        /// <param name="iSec">Seconds</param>
        /// <param name="blnDateOnly">true if only date is required else false</param>
        /// <returns>String with the value in ANSI format</returns>
        /// </summary>
        private string ANSIDateFormat(int iYear, int iMonth, int iDay, int iHour, int iMin, int iSec, Boolean blnDateOnly)
        {
            int iTempMonth = 0, iTempDay = 0, iTempHour = 0, iTempMin = 0, iTempSec = 0;
            string sTempYear = "", sTempMonth = "", sTempDay = "", sTempHour = "", sTempMin = "", sTempSec = "", sAnsiFormat = "";
            try
            {
                //Local variables declaration
                iTempMonth = iMonth;
                iTempDay = iDay;
                iTempHour = iHour;
                iTempMin = iMin;
                iTempSec = iSec;

                //Puts a '0' front of the value if the counter is less than 10(not two digit) for MONTH
                sTempYear = iYear.ToString();

                // Each part is padded to two digits, so a date of 2024, 3, 7 with time 9:5:2 gives
                // "2024-03-07 09:05:02", or "2024-03-07" when blnDateOnly is true. Parts of 100 or
                // more are not truncated, and negative parts are not padded correctly.
                if (iTempMonth < 10)
                    sTempMonth = "0" + iTempMonth.ToString();
                else
                    sTempMonth = iTempMonth.ToString();

                //Puts a '0' front of the value if the counter is less than 10(not two digit) for DAY
                if (iTempDay < 10)
                    sTempDay = "0" + iTempDay.ToString();
                else
                    sTempDay = iTempDay.ToString();

                //Puts a '0' front of the value if the counter is less than 10(not two digit) for HOUR
                if (iTempHour < 10)
                    sTempHour = "0" + iTempHour.ToString();
                else
                    sTempHour = iTempHour.ToString();
                //Puts a '0' front of the value if the counter is less than 10(not two digit) for MINUTES
                if (iTempMin < 10)
                    sTempMin = "0" + iTempMin.ToString();
                else
                    sTempMin = iTempMin.ToString();

                //Puts a '0' front of the value if the counter is less than 10(not two digit) for SECONDS

                if (iTempSec < 10)
                    sTempSec = "0" + iTempSec.ToString();
                else
                    sTempSec = iTempSec.ToString();

                //Create ansi format
                StringBuilder sb = new StringBuilder(100);
                if (blnDateOnly)
                    sb.AppendFormat("{0}-{1}-{2}", sTempYear, sTempMonth, sTempDay);
                else
                    sb.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", sTempYear, sTempMonth, sTempDay, sTempHour, sTempMin, sTempSec);
                sAnsiFormat = sb.ToString();
            }
            catch (Exception e)
            {
                m_objLogFile.Error("ExportToExchangeMailbox class -> ANSIDateFormat() : " + e.Message);
                m_objLogFile.Error("Stack Strace :: " + e.StackTrace);
            }
            // If an exception is logged, an empty string is returned instead of a date.
            return sAnsiFormat;
        }

        /// <summary>
        /// method for updating the archive engine with the count in hand
        /// </summary>
        /// <returns>Query for updating the engine counts</returns>
        private string updateArchiveCount()
        {
            StringBuilder sbQuery = new StringBuilder();
            string sUpdateEngine;
            string[] sColumnName;
            string[] sColumnValue;
            string sWhereClause;
            try
            {
                DateTime curTime = System.DateTime.Now;
                // 24-hour pattern so that 2:05 PM is written as "14:05:00" and sorts correctly as
                // text in the database.
                string LastAccessedTime = curTime.ToString("yyyy-MM-dd HH:mm:ss");

                sColumnName = new string[] {"LastAccessedTime"
                ,"EmailCount"
                ,"AttachmentCount"
                ,"ContactCount"
                ,"CalenderCount"
                ,"JournalCount"
                ,"NotesCount"
                ,"TaskCount"
                ,"ArchiveTill"};
                // Values must stay in the same order as sColumnName, since each value is paired
                // with the column at the same index; every count is sent as text.
                sColumnValue = new string[] { LastAccessedTime
                    ,m.ToString()
                ,JQTY4Xa83b.ToString()
                ,UYIYxdT44e.ToString()
                ,eKLYmWOTqP.ToString()
                ,n.ToString()
                    ,LyiY8k5FeG.ToString()
                    ,lWwYFreGTN.ToString() 
                    ,rcAYaULRBo};
                // The archiving ID is appended unquoted, so it must be a value that reads as a
                // number in SQL.
                sWhereClause = "ArchivingID = " + l;
                sbQuery.Append(dataAccessLayer.PrepareUpdateQuery("ArchivedHistory", sColumnName, sColumnValue, sWhereClause));
                // The trailing semicolon lets this statement be concatenated with other queries
                // into a single batch.
                sbQuery.Append(";");
                // updating engine with the counts
                sUpdateEngine = sbQuery.ToString();

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(DateTime.Now.ToString() + "\t" + "PSTArchiveEngine    ->  updateArchiveCount    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
            return sUpdateEngine;
        }
        /// <summary>
        /// Builds the where clause, column and value for updating the last archived date of the mailbox
        /// <param name="sWhereClause">Where clause selecting the mailbox</param>
        /// <param name="ColumnName">Columns to be updated</param>
        /// <param name="ColumnValue">Values of the columns</param>
        /// </summary>
        private void updateMailBoxSetting(out string sWhereClause, out string[] ColumnName, out string[] ColumnValue)
        {
            // Single quotes are doubled so a path containing an apostrophe stays inside the SQL
            // string literal; a null path becomes an empty string, so the clause then matches only
            // rows whose MailBoxPath is empty.
            sWhereClause = "MailBoxPath = '" + (searchFor ?? "").Replace("'", "''") + "'";
            ColumnName = new string[] { "LastArchivedOn" };
            // Timestamp uses the same "yyyy-MM-dd HH:mm:ss" pattern as updateArchiveCount, so
            // stored dates have one format.
            ColumnValue = new string[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Trim() };
        }

        #region PST Folder Filter

        #endregion
        // Returns the MD5 hash of the input as a hexadecimal string
        private string MD5Hash(string input)
        {
            // Create a new instance of the MD5 object.
            System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "X2" gives two uppercase hex digits per byte, so the 16-byte MD5 becomes a
                // 32-character string.
                sBuilder.Append(data[i].ToString("X2"));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        #endregion

        #region "Constructor"
        static PSTArchiveEngine()
        {
            // The static constructor runs once, before the first use of the type, so the shared
            // logger is ready for both instance and static code.
            m_objLogFile = LogManager.GetLogger("");
        }
        #endregion
    }
}
