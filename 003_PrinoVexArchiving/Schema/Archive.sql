-- SQLite schema of the archive database: sqlite3 archive.db < Archive.sql
CREATE TABLE MailBox (MailboxID INTEGER PRIMARY KEY, MailboxName TEXT, Description TEXT, MailboxPath TEXT,
  CreatedOn TEXT, LastArchivedOn DATETIME, Frequency TEXT, DeleteMail TEXT, ExcludeFolders TEXT,
  IncludeFolders TEXT, Status TEXT);
CREATE TABLE Folder (FolderID INTEGER PRIMARY KEY, FolderName TEXT, ParentFolderID INTEGER, MailboxID INTEGER,
  FolderType INTEGER, FolderPath TEXT);
CREATE TABLE Email (EmailID INTEGER PRIMARY KEY, FolderID INTEGER, ArchivingID INTEGER, EntryID TEXT,
  Subject TEXT, SenderName TEXT, SenderEmailAddress TEXT, [To] TEXT, CC TEXT, BCC TEXT, ReceivedTime TEXT,
  CreationTime TEXT, LastModificationTime TEXT, Size INTEGER, Importance INTEGER, UnRead TEXT,
  hasAttachment TEXT, Body BLOB, HTMLBody TEXT, MD5HashCode TEXT);
CREATE TABLE Attachments (AttachmentID INTEGER PRIMARY KEY, EmailID INTEGER, ParentType TEXT, FileName TEXT,
  StoredName TEXT, StorePath TEXT, Size INTEGER, CreatedOn TEXT, Status TEXT, AttachmentIndex INTEGER,
  ModifiedOn TEXT);
CREATE TABLE Contact (ContactsID INTEGER PRIMARY KEY, FolderID INTEGER, ArchivingID INTEGER, EntryID TEXT,
  FullName TEXT, CompanyName TEXT, Email1Address TEXT, BusinessTelephoneNumber TEXT, LastModificationTime TEXT);
CREATE TABLE DistributionList (DistributionListID INTEGER PRIMARY KEY, FolderID INTEGER, ArchivingID INTEGER,
  EntryID TEXT, DLName TEXT, MemberCount INTEGER, LastModificationTime TEXT);
CREATE TABLE Calender (CalenderID INTEGER PRIMARY KEY, FolderID INTEGER, ArchivingID INTEGER, EntryID TEXT,
  Subject TEXT, Location TEXT, Start TEXT, End TEXT, Body TEXT, LastModificationTime TEXT);
CREATE TABLE Notes (NotesID INTEGER PRIMARY KEY, FolderID INTEGER, ArchivingID INTEGER, EntryID TEXT,
  Subject TEXT, Body TEXT, LastModificationTime TEXT);
CREATE TABLE Tasks (TaskID INTEGER PRIMARY KEY, FolderID INTEGER, ArchivingID INTEGER, EntryID TEXT,
  Subject TEXT, DueDate TEXT, Status INTEGER, Body TEXT, LastModificationTime TEXT);
CREATE TABLE Journal (JournalID INTEGER PRIMARY KEY, FolderID INTEGER, ArchivingID INTEGER, EntryID TEXT,
  Subject TEXT, Type TEXT, Companies TEXT, Start TEXT, Body TEXT, LastModificationTime TEXT);
CREATE TABLE ArchivedHistory (ArchivingID INTEGER PRIMARY KEY, MailboxID INTEGER, ArchivedOn TEXT,
  FromDate TEXT, ToDate TEXT, EmailCount INTEGER, AttachmentCount INTEGER, ContactCount INTEGER,
  CalenderCount INTEGER, JournalCount INTEGER, NotesCount INTEGER, TaskCount INTEGER, LastAccessedTime TEXT,
  ArchiveTill TEXT);
CREATE TABLE GenerateID (ID INTEGER);
INSERT INTO GenerateID (ID) VALUES (1);
CREATE INDEX EmailIndex ON Email (EmailID, ReceivedTime);
