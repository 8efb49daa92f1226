/*
 * Hosts an Outlook add-in that adds a toolbar button and shows an embedded form in the explorer's
 * web view pane, then fills that form's results grid. Clicking the button looks for a marker file
 * beside the assembly. If the file is absent, the form is tied to the current folder, Outlook
 * redraws it by switching to the Outbox and back, and the archive engine's index query runs.
 * populateSearchResult copies the visible form's result table into the grid, dropping rows with a
 * repeated MD5HashCode and adding icons from the shared image list. Folder-switch events clear the
 * pane when leaving a folder that shows it, and m_bManualChange mutes them during the forced
 * redraw.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Configuration;
using System.Data;
using AddinExpress.OL;
using PrinoVex.Archiving.Engine;
using PrinoVex.Archiving;
using System.Text;
using System.Globalization;
using System.IO;
using Outlook = Microsoft.Office.Interop.Outlook;
namespace ADX_Outlook_Advanced_Search_CS {
	[System.Runtime.InteropServices.ProgId("ADX_Outlook_Advanced_Search_CS.AddinModule")]
	[System.Runtime.InteropServices.Guid("DAFCAF60-818A-429F-A1D1-8A8CE1CB7149")]
	public partial class AddinModule : AddinExpress.MSO.ADXAddinModule
	{
		#region Add-in Express automatic code

		// Required by Add-in Express - do not modify
		// the methods within this region

		private const string s_FormRegion = "ADXOlFormGeneral.html";
		/// <summary>
		/// Shared logger, created by the static constructor so the static register functions can
		/// use it too. Each catch block writes the time, the method path, the stack trace and the
		/// message to it.
		/// </summary>
		public static log4net.ILog m_objLogFile;
		
		/// <summary>
		/// Turns on visual styles before InitializeComponent creates any control, so they take
		/// effect. log4net is configured last. InitializeComponent calls GetAddinNameFromConfig,
		/// which overwrites the nulls just given to m_objConfig and m_strAddinName.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AddinModule()
		{
			m_objConfig = null;
			m_strAddinName = null;
			m_iOutlookVersion = 0;
			m_bManualChange = false;
            System.Windows.Forms.Application.EnableVisualStyles();
			InitializeComponent();
            log4net.Config.XmlConfigurator.Configure();
		}

		/// <summary>
		/// Wires the form item to show ArchivingAdxForm in the web view pane layout. The button
		/// caption and AddinName each reread the configuration. The image keys set here fix their
		/// indexes: the button uses 10 and the grid helpers use 0, 3, 4, 7, 8 and 11, so reordering
		/// the images changes which icons appear.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
			this.components = new System.ComponentModel.Container();
			this.adxOutlookAppEvents1 = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
			this.adxOlFormsManager1 = new AddinExpress.OL.ADXOlFormsManager(this.components);
			this.archivingForms = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
			this.adxOlExplorerCommandBar1 = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
			this.adxCommandBarButton1 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			// 
			// adxOlFormsManager1
			// 
			this.adxOlFormsManager1.Items.Add(this.archivingForms);
			this.adxOlFormsManager1.ADXBeforeFolderSwitchEx += new AddinExpress.OL.ADXOlFormsManager.BeforeFolderSwitchEx_EventHandler(this.adxOlFormsManager1_ADXBeforeFolderSwitchEx);
			this.adxOlFormsManager1.OnInitialize += new AddinExpress.OL.ADXOlFormsManager.OnComponentInitialize_EventHandler(this.adxOlFormsManager1_OnInitialize);
			this.adxOlFormsManager1.SetOwner(this);
			// 
			// archivingForms
			// 
			this.archivingForms.AlwaysShowHeader = true;
			this.archivingForms.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.WebViewPane;
			this.archivingForms.FormClassName = "ADX_Outlook_Advanced_Search_CS.ArchivingAdxForm";
			// 
			// adxOlExplorerCommandBar1
			// 
			this.adxOlExplorerCommandBar1.CommandBarName = "adxOlExplorerCommandBar1";
			this.adxOlExplorerCommandBar1.CommandBarTag = "4f48e5da-115a-464c-921d-494bf0fa4e3f";
			this.adxOlExplorerCommandBar1.Controls.Add(this.adxCommandBarButton1);
			this.adxOlExplorerCommandBar1.Temporary = true;
			this.adxOlExplorerCommandBar1.UpdateCounter = 3;
			// 
			// adxCommandBarButton1
			// 
			this.adxCommandBarButton1.Caption = GetAddinNameFromConfig();
			this.adxCommandBarButton1.ControlTag = "1c84d727-9769-457a-b484-679593395276";
			this.adxCommandBarButton1.Image = 10;
			this.adxCommandBarButton1.ImageList = this.imageList;
			this.adxCommandBarButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxCommandBarButton1.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
			this.adxCommandBarButton1.Temporary = true;
			this.adxCommandBarButton1.UpdateCounter = 13;
			this.adxCommandBarButton1.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxCommandBarButton1_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "Attachment.gif");
			this.imageList.Images.SetKeyName(1, "Attension.gif");
			this.imageList.Images.SetKeyName(2, "FlagComplete.gif");
			this.imageList.Images.SetKeyName(3, "ImportanceHigh.gif");
			this.imageList.Images.SetKeyName(4, "ImportanceLow.gif");
			this.imageList.Images.SetKeyName(5, "LetterType.gif");
			this.imageList.Images.SetKeyName(6, "TypeForwarded.gif");
			this.imageList.Images.SetKeyName(7, "TypeNormal.gif");
			this.imageList.Images.SetKeyName(8, "TypeRead.gif");
			this.imageList.Images.SetKeyName(9, "TypeReplied.gif");
			this.imageList.Images.SetKeyName(10, "Add-Files-To-Archive.ico");
			this.imageList.Images.SetKeyName(11, "empty.gif");
			this.OfficeColorSchemeChanged += new AddinExpress.MSO.OfficeColorSchemeChanged_EventHandler(this.AddinModule_OfficeColorSchemeChanged);
			this.AddinName = GetAddinNameFromConfig();
			this.RegisterForAllUsers = true;
			this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
		}
		#endregion
		#region ADX Add-In GetContainer

		/// <summary>
		/// Creates the container on first request if none exists yet, so callers never receive
		/// null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override System.ComponentModel.IContainer GetContainer() {
			if (this.components == null) {
				this.components = new System.ComponentModel.Container();
			}
			return this.components;
		}
		#endregion

		#region Add-in Express automatic code
		#region ADX Add-In OfficeColorSchemeChanged Handler

		/// <summary>
		/// Passes the new Office colour scheme to each open form instance so it can repaint. Each
		/// instance is cast to ArchivingAdxForm before DoPaint is called.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddinModule_OfficeColorSchemeChanged(object sender, AddinExpress.MSO.OfficeColorScheme e) {
			for (int m = 0; m < archivingForms.FormInstanceCount; m++) {
				ArchivingAdxForm frm = archivingForms.FormInstances(m) as ArchivingAdxForm;
				frm.DoPaint(e);
			}
		}
		#endregion
		#region ADX Add-In Register Function

		/// <summary>
		/// Runs during COM registration and hands the work to Add-in Express. A failure is logged
		/// and rethrown, so registration itself fails rather than passing silently.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.InteropServices.ComRegisterFunction]
		public static void AddinRegister(Type t) {
			try {
				AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
			}
			catch (Exception exp) {

				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  AddinRegister    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}
		#endregion
		#region ADX Add-In Unregister Function

		/// <summary>
		/// Mirrors AddinRegister for COM unregistration. Errors are logged and then rethrown.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.InteropServices.ComUnregisterFunction]
		public static void AddinUnregister(Type t) {
			try {
				AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
			}
			catch (Exception exp) {

				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  AddinUnregister    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}
		#endregion

		#region ADX Add-In UninstallControls

		/// <summary>
		/// Removes the add-in's command bar controls through the base class. Errors are logged and
		/// rethrown.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void UninstallControls() {
			try {
				base.UninstallControls();
			}
			catch (Exception exp) {
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  UninstallControls    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}
		#endregion


		#endregion

		/// <summary>
		/// Does nothing when no visible ArchivingAdxForm exists. The form's cursor is saved first
		/// and restored in the finally block, so the wait cursor never outlives the call, even on
		/// error.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void populateSearchResult()
		{
            ArchivingAdxForm ff = adxOlFormsManager1.Items[0].GetCurrentForm(AddinExpress.OL.EmbeddedFormStates.Visible) as ArchivingAdxForm;
			
			if (ff != null)
			{
				Cursor cursor = null;
				cursor = ff.Cursor;

				// Copies only the column names and types of the result table, not its rows. This
				// gives an empty table that can carry a primary key for duplicate checks.
				DataTable chkDataTable = new DataTable();
				try
				{
					ff.Cursor = Cursors.WaitCursor;

					for(int iCol=0;iCol< ff.searchResultDataTable.Columns.Count;iCol++)
					{
						DataColumn dataColumn = new DataColumn();
						dataColumn.ColumnName = ff.searchResultDataTable.Columns[iCol].ColumnName;
						dataColumn.DataType = ff.searchResultDataTable.Columns[iCol].DataType;
						chkDataTable.Columns.Add(dataColumn);
					}
					// Keying on MD5HashCode turns Rows.Contains into a keyed lookup, and only the
					// first row for each hash is kept. For example, source rows hashed A, B, A
					// become two rows, A then B, in their original order.
					DataColumn[] PKColumn = new DataColumn[1];
					PKColumn[0] = chkDataTable.Columns["MD5HashCode"];
					chkDataTable.PrimaryKey = PKColumn;					
					foreach (DataRow dr in ff.searchResultDataTable.Rows)
					{						
						string hashName = dr["MD5HashCode"].ToString();

						bool isExists = chkDataTable.Rows.Contains(hashName);
						if (!isExists)
						{
							DataRow newRow = chkDataTable.NewRow();
							newRow.ItemArray = dr.ItemArray;
							chkDataTable.Rows.Add(newRow);
						}
					}

					// The label counts rows after duplicates are removed, matching the number of
					// grid rows added below.
					ff.lblDisplayCount.Text = "Displaying: " + chkDataTable.Rows.Count;
					// Adds all blank rows at once, and irow then fills them from index 0. The grid
					// is expected to be empty beforehand, or existing rows are overwritten. An empty
					// result adds no rows, since the grid refuses a count of zero.
					if (chkDataTable.Rows.Count > 0)
						ff.dgvSearchResults.Rows.Add(chkDataTable.Rows.Count);

					// irow is both the position in chkDataTable and the grid row index, so each
					// table row fills the blank grid row at the same position. iHasAttachment
					// stays 0 throughout.
					int irow = 0;
					int iHasAttachment = 0;
					foreach (DataRow drr in chkDataTable.Rows)
					{
						#region ok

						#region Importance Column						
						// Each helper places a freshly made icon bitmap in one image column of row
						// irow.
						getImportance(ff, irow, drr);
						#endregion
						#region Unread Column						
						getUnRead(ff, irow, iHasAttachment, drr);
						#endregion
						#region HasAttachment Column						
						getHasAttachment(ff, irow, drr);
						#endregion

						// Grid columns and table columns do not always share names: From comes
						// from SenderEmailAddress and Received from ReceivedTime. All values are
						// stored as text.
						ff.dgvSearchResults["From", irow].Value = drr["SenderEmailAddress"].ToString();
						ff.dgvSearchResults["To", irow].Value = drr["To"].ToString();
						ff.dgvSearchResults["Subject", irow].Value = drr["Subject"].ToString();
						ff.dgvSearchResults["Received", irow].Value = drr["ReceivedTime"].ToString();
						ff.dgvSearchResults["Size", irow].Value = drr["Size"].ToString();
						ff.dgvSearchResults["FolderPath", irow].Value = drr["FolderPath"].ToString();
						ff.dgvSearchResults["FolderType", irow].Value = drr["FolderType"].ToString();
						// When there is no HTML body, the plain Body column is used instead. It
						// must hold a byte array, which is decoded as UTF-8, and each
						// Environment.NewLine becomes <br> so the text shows as HTML. For example,
						// "Hi\r\nBye" becomes "Hi<br>Bye".
						if (drr["HTMLBody"].ToString() == "" || drr["HTMLBody"].ToString() == null)
						{
							if (drr["Body"].ToString() != "")
							{
								byte[] bodyBytes;
								bodyBytes = (byte[])drr["Body"];
								string sHTML = System.Text.Encoding.GetEncoding("utf-8").GetString(bodyBytes);
								ff.dgvSearchResults["HTMLBody", irow].Value = sHTML.Replace(Environment.NewLine, "<br>");
							}
							else
							{
								ff.dgvSearchResults["HTMLBody", irow].Value = "";
							}
						}
						else
						{
							// The HTML text is encoded to UTF-8 and decoded back, so the cell
							// receives the same text the column held.
							byte[] bodyBytes = System.Text.Encoding.GetEncoding("utf-8").GetBytes(drr["HTMLBody"].ToString());
							ff.dgvSearchResults["HTMLBody", irow].Value = System.Text.Encoding.GetEncoding("utf-8").GetString(bodyBytes);
						}
						ff.dgvSearchResults["MailboxID", irow].Value = drr["MailboxID"].ToString();
						ff.dgvSearchResults["EmailID", irow].Value = drr["EmailID"].ToString();
						ff.dgvSearchResults["emailFromAttachment", irow].Value = drr["emailFromAttachment"].ToString();
						// Each row's HTMLBody cell gets its own style with wrapping turned on, so
						// long bodies wrap inside the cell.
						DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
						defaultCellStyle.WrapMode = DataGridViewTriState.True;
						ff.dgvSearchResults.Rows[irow].Cells["HTMLBody"].Style = defaultCellStyle;
                        irow = irow + 1;
						#endregion
					}
				}
				catch (Exception exp)
				{
					// Logs and rethrows. The finally block still restores the saved cursor.
					m_objLogFile.Error(DateTime.Now + "AddinModule    ->  populateSearchResult    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
					throw exp;
				}
				finally
				{
					ff.Cursor = cursor;
				}
            }
        }
        /// <summary>
        /// The text of hasAttachment is upper-cased before comparing, so "True" and "true" both
        /// match. Any other value, including an empty one, gets the placeholder image at index 11.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void getHasAttachment(ArchivingAdxForm frm, int irow, DataRow drr)
		{
			try
			{
				#region HasAttachment Column
				if (drr["hasAttachment"].ToString().ToUpper() == "TRUE")
				{
					// A new Bitmap is made for each cell, so no cell shares the ImageList's image
					// object. The list hands out a copy of its image, released once copied.
					System.Drawing.Image imgClip = imageList.Images[0];
					System.Drawing.Bitmap dgvClip = new System.Drawing.Bitmap(imgClip);
					imgClip.Dispose();
					frm.dgvSearchResults["HasAttachment", irow].Value = dgvClip;
				}
				else
				{
					System.Drawing.Image imgClip = imageList.Images[11];
					System.Drawing.Bitmap dgvClip = new System.Drawing.Bitmap(imgClip);
					imgClip.Dispose();
					// Makes the placeholder's default transparent colour clear, so the cell looks
					// empty.
					dgvClip.MakeTransparent();
					frm.dgvSearchResults["HasAttachment", irow].Value = dgvClip;
                }
				#endregion
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  getHasAttachment    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}
		/// <summary>
		/// Sets the Type column from UnRead. Case-insensitive "TRUE" gets image 7 and any other
		/// value gets image 8. Each bitmap is built from the list's copy, which is disposed right
		/// away.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void getUnRead(ArchivingAdxForm frm, int irow, int iHasAttachment, DataRow drr)
		{
			try
			{
				#region UnRead Column
				if (drr["UnRead"].ToString().ToUpper() == "TRUE")
				{
					System.Drawing.Image imgNormal = imageList.Images[7];
					System.Drawing.Bitmap dgv = new System.Drawing.Bitmap(imgNormal);
					imgNormal.Dispose();
					frm.dgvSearchResults["Type", irow].Value = dgv;
				}
				else
				{
					System.Drawing.Image imgRead = imageList.Images[8];
					System.Drawing.Bitmap dgv1 = new System.Drawing.Bitmap(imgRead);
					imgRead.Dispose();
					frm.dgvSearchResults["Type", irow].Value = dgv1;
				}
				#endregion
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  getUnRead    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}
		/// <summary>
		/// Only the exact text "2" gets the high-importance icon at index 3. Every other value,
		/// such as "1" or an empty string, gets the low icon at index 4.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void getImportance(ArchivingAdxForm frm, int irow, DataRow drr)
		{
			try
			{
				#region Importance Column
				if (drr["Importance"].ToString() == "2")
				{
					System.Drawing.Image imgPriorityOne = imageList.Images[3];
					System.Drawing.Bitmap dgvPriority1 = new System.Drawing.Bitmap(imgPriorityOne);
					imgPriorityOne.Dispose();
					frm.dgvSearchResults["Importance", irow].Value = dgvPriority1;
				}
				else
				{
					System.Drawing.Image imgPriorityZero = imageList.Images[4];
					System.Drawing.Bitmap dgvPriority0 = new System.Drawing.Bitmap(imgPriorityZero);
					imgPriorityZero.Dispose();
					frm.dgvSearchResults["Importance", irow].Value = dgvPriority0;
				}
				#endregion
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  getImportance    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}
		/// <summary>
		/// ArchivingOn.txt in the base directory acts as a marker. If it exists, only an alert is
		/// shown and no search starts. If not, the pane is shown before the index query runs.
		/// Errors are logged but not rethrown, so none escape the button event, and the cursor is
		/// reset on both paths.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void adxCommandBarButton1_Click(object sender)
		{
			try
			{
				string msg = GetAddinNameFromConfig();
					PrinoVex.Archiving.Engine.PSTArchiveEngine arEngine = new PrinoVex.Archiving.Engine.PSTArchiveEngine();
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					FileInfo fn = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ArchivingOn.txt");

					if (fn.Exists == false)
					{
						DoShowWebViewPane();
						arEngine.CallIndexQuery();
					}
					else 
					{
					PrinoVex.Gadgets.Util.ShowAlert("QUARENOR", "Email Archive Magic", "Email Archive Magic is Running", PrinoVex.Gadgets.Choice.OK, PrinoVex.Gadgets.IconType.Information);
				}
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  adxCommandBarButton1_Click    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

        /// <summary>
        /// Reads OutlookAddinName from the appSettings of the executable configuration and caches
        /// both the configuration and the name in fields. A missing key makes .Value throw, which
        /// is caught, so any failure returns the fixed fallback name instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetAddinNameFromConfig()
		{
			try
			{
				m_objConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
				m_strAddinName = m_objConfig.AppSettings.Settings["OutlookAddinName"].Value;
				return m_strAddinName;
			}
			catch (Exception)
			{
				return "PrinoVex Software";
			}
		}

        // Outlook application object
        public Outlook._Application OutlookApp
		{
			// Returns null when the host application is not an Outlook _Application. Callers such
			// as adxOlFormsManager1_OnInitialize check for this.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				Outlook._Application OutlookApp = HostApplication as Outlook._Application;
				return OutlookApp;
			}

        }
        

        /// <summary>
        /// Detects the version only once, while m_iOutlookVersion is still 0. A version string
        /// starting with "11.0" gives 2003. Any prefix not listed leaves 0, which SetExplorerFolder
        /// and GetFullFolderName then treat like newer versions or like the parent walk
        /// respectively.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void adxOlFormsManager1_OnInitialize()
		{
			if (OutlookApp != null && m_iOutlookVersion == 0)
			{
				string version = OutlookApp.Version;
				if (version.StartsWith("9.0"))
				{
					m_iOutlookVersion = 2000;
				}
				if (version.StartsWith("10.0"))
				{
					m_iOutlookVersion = 2002;
				}
				if (version.StartsWith("11.0"))
				{
					m_iOutlookVersion = 2003;
				}
				if (version.StartsWith("12.0"))
				{
					m_iOutlookVersion = 2007;
				}
			}

		}

        /// <summary>
        /// Ignored while m_bManualChange is set, so the Outbox round trip in RefreshCurrentFolder
        /// does not clear the pane. The pane is torn down only when leaving a folder whose web view
        /// URL names the form page and whose full path starts with archivingForms.FolderName,
        /// compared case-insensitively. An empty FolderName matches any path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void adxOlFormsManager1_ADXBeforeFolderSwitchEx(object sender, AddinExpress.OL.BeforeFolderSwitchExEventArgs e)
		{
			try
			{
				if (!m_bManualChange)
				{
					if (e.SrcFolder != null)
					{
						string name = GetFullFolderName(e.SrcFolder);
						if (IsADXWebViewUrl(e.SrcFolder) && CultureInfo.InvariantCulture.CompareInfo.IndexOf(name, archivingForms.FolderName, CompareOptions.IgnoreCase) == 0)
						{
							archivingForms.FolderName = string.Empty;
							DisableWebViewPane(e.SrcFolder);
						}
						else
						{
							Debug.Print("NODataSwitch");
						}
                    }
					else
					{
						Debug.WriteLine("BefereFolderSwitchEx SrcFolder= null");
					}
				}
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  adxOlFormsManager1_ADXBeforeFolderSwitchEx    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}

		}

        /// <summary>
        /// The form item's FolderName must be set before the refresh, because the refresh is what
        /// makes Outlook redraw the current folder with the form attached.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DoShowWebViewPane()
		{
			try
			{
				string sFolderFullName = GetFullNameOfCurrentFolder();
				archivingForms.FolderName = sFolderFullName;
				RefreshCurrentFolder();				
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  DoShowWebViewPane    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}

		}

        /// <summary>
        /// Acts only when some form instance is visible. It clears the form's folder, turns off web
        /// view on the current folder and redraws. The folder reference is released in finally,
        /// even if the redraw fails.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DoHideWebViewPane()
		{
			try
			{
				if (ExistsVisibleForm(archivingForms))
				{
					Outlook.MAPIFolder folder = GetCurrentFolder();
					if (folder != null)
					{
						try
						{
							archivingForms.FolderName = string.Empty;
							DisableWebViewPane(folder);
							RefreshCurrentFolder();
						}
						finally
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)folder);
						}
					}
				}
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  DoHideWebViewPane    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}

		}

        /// <summary>
        /// Returns null when there is no active explorer. The explorer is released here, but the
        /// returned folder belongs to the caller, who must release it as DoHideWebViewPane does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Outlook.MAPIFolder GetCurrentFolder()
		{
			try
			{
				Outlook.Explorer explorer;
				explorer = OutlookApp.ActiveExplorer();
				if (explorer != null)
				{
					try
					{
						return explorer.CurrentFolder;
					}
					finally
					{
						System.Runtime.InteropServices.Marshal.ReleaseComObject((object)explorer);
					}
				}

				return null;
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  GetCurrentFolder    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}

		}

        /// <summary>
        /// Forces Outlook to reload the current folder view. It selects the Outbox, lets DoEvents
        /// process that switch, then selects the original folder again. m_bManualChange stays true
        /// for the whole round trip and is cleared in finally even on failure. All four COM
        /// references are released in the inner finally.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshCurrentFolder()
		{
			try
			{
				m_bManualChange = true;
				try
				{
					Outlook.Explorer explorer = OutlookApp.ActiveExplorer();
					Outlook.MAPIFolder current = explorer.CurrentFolder;
					Outlook.NameSpace ns = OutlookApp.GetNamespace("MAPI");
					Outlook.MAPIFolder outbox = ns.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderOutbox);
					try
					{
						SetExplorerFolder(explorer, outbox);
						System.Windows.Forms.Application.DoEvents();
						SetExplorerFolder(explorer, current);
				}
				finally
				{
						if (ns != null)
				{
							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)ns);
						}

						if (current != null)
				{
							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)current);
						}

						if (outbox != null)
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)outbox);
						}
						if (explorer != null)
				{
							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)explorer);
						}
					}
				}
				finally
				{
				m_bManualChange = false;
			}
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  RefreshCurrentFolder    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}

        /// <summary>
        /// For detected versions 2000 and 2002, the folder is assigned to CurrentFolder. Every
        /// other value, including an undetected 0, calls SelectFolder late-bound through
        /// reflection, so the method is not bound at compile time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetExplorerFolder(Outlook.Explorer explorer, Outlook.MAPIFolder folder)
		{
			try
			{
				if (m_iOutlookVersion == 2000 || m_iOutlookVersion == 2002)
				{
					explorer.CurrentFolder = folder;
				}
				else
				{
					System.Type t = explorer.GetType();
					t.InvokeMember("SelectFolder", System.Reflection.BindingFlags.InvokeMethod, null, explorer, new object[] { folder });
				}
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  SetExplorerFolder    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}

        /// <summary>
        /// Clears the folder's web view URL and turns web view off. A null folder is ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DisableWebViewPane(Outlook.MAPIFolder folder)
		{
			if (folder != null)
			{
				folder.WebViewURL = string.Empty;
				folder.WebViewOn = false;
			}
		}

        /// <summary>
        /// Calls IsPaneVisible late-bound on the given object, passing the pane kind as its integer
        /// value, and converts the result to bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsPaneVisible(object inspector, WebViewPaneKind pane)
		{
			System.Type t = inspector.GetType();
			bool bResult = Convert.ToBoolean(t.InvokeMember("IsPaneVisible", System.Reflection.BindingFlags.InvokeMethod, null, inspector, new object[] { (int)pane }));
			return bResult;
		}

        /// <summary>
        /// Returns the folder's full path without leading backslashes, or an empty string for null.
        /// Detected versions 2003 and 2007 read FolderPath late-bound. Other versions walk up the
        /// Parent chain, building the path from names. Errors in either branch show a message box,
        /// and the method returns whatever name was built so far.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetFullFolderName(object folder)
		{
			try
			{
				if (folder == null)
				{
					return string.Empty;
				}

				string name = string.Empty;
				if (m_iOutlookVersion == 2007 || m_iOutlookVersion == 2003)
				{
					try
					{
						name = Convert.ToString(folder.GetType().InvokeMember("FolderPath",
						System.Reflection.BindingFlags.GetProperty, null, folder, null));
					}
					catch (Exception exp)
					{
						System.Windows.Forms.MessageBox.Show("GetFullFolderName.FolderPath Error: " +
											exp.Message, "Switching WebViewPane",
											System.Windows.Forms.MessageBoxButtons.OK,
											System.Windows.Forms.MessageBoxIcon.Error);
					}
				}
				else
				{
					try
					{
						object tmp = null;
						object obj = null;
						System.IntPtr ptr = new System.IntPtr();
						// Each object in the chain is kept only while the query with IID_IDispatch
						// succeeds on it. That query result decides whether the loop goes on.
						Guid IID_IDispatch = new Guid("00063006-0000-0000-C000-000000000046");
						IntPtr pUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(folder);
						if (pUnk == IntPtr.Zero)
						{
							return string.Empty;
						}
						try
						{
							obj = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(pUnk);
							tmp = obj;
							System.Runtime.InteropServices.Marshal.QueryInterface(pUnk, ref IID_IDispatch, out ptr);
							System.Runtime.InteropServices.Marshal.Release(pUnk);
							// Each pass prepends "\" and the current object's Name, then moves to
							// its Parent. The walk stops when Parent throws or is null, or when
							// the parent fails the query. For example, Inbox under an ancestor
							// named Mailbox, whose own parent fails the query, gives
							// "\Mailbox\Inbox".
							while (ptr != IntPtr.Zero)
							{
								System.Runtime.InteropServices.Marshal.Release(ptr);
								ptr = IntPtr.Zero;
								string temp = Convert.ToString(obj.GetType().InvokeMember("Name",
								System.Reflection.BindingFlags.GetProperty, null, obj, null));
								name = "\\" + temp + name;
								try
								{
									tmp = obj.GetType().InvokeMember("Parent",
								System.Reflection.BindingFlags.GetProperty, null, obj, null);
								}
								catch
								{
									tmp = null;
								}
								finally
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
									obj = null;
								}
								if (tmp != null)
								{
									pUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(tmp);
									System.Runtime.InteropServices.Marshal.QueryInterface(pUnk, ref IID_IDispatch, out ptr);
									System.Runtime.InteropServices.Marshal.Release(pUnk);
									obj = tmp;
								}
							};
						}
						finally
						{
							if (obj != null)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
							}
						}
					}
					catch (Exception exp)
					{
						System.Windows.Forms.MessageBox.Show("GetFullFolderName error: " + exp.Message,
													"Switching WebViewPane",
													System.Windows.Forms.MessageBoxButtons.OK,
													System.Windows.Forms.MessageBoxIcon.Error);
					}
				}
				// Strips every leading backslash, so "\\Mailbox\Inbox" becomes "Mailbox\Inbox".
				// This gives both branches the same form that
				// adxOlFormsManager1_ADXBeforeFolderSwitchEx compares against
				// archivingForms.FolderName.
				while (name != string.Empty && name[0] == '\\')
				{
					name = name.Remove(0, 1);
				}
				return name;
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  GetFullFolderName    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}
		}

        /// <summary>
        /// Returns an empty string when there is no active explorer or no current folder. Both COM
        /// references are released before the method returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetFullNameOfCurrentFolder()
		{
			Outlook.Explorer explorer;
			try
			{
				explorer = OutlookApp.ActiveExplorer();
				if (explorer != null)
				{
					try
					{
						Outlook.MAPIFolder folder;
						folder = explorer.CurrentFolder;
						if (folder != null)
						{
							try
							{
								return GetFullFolderName(folder);
							}
							finally
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject((object)folder);
							}
						}
					}
					finally
					{
						System.Runtime.InteropServices.Marshal.ReleaseComObject((object)explorer);
					}
				}
				return string.Empty;
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  GetFullNameOfCurrentFolder    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}

		}

        /// <summary>
        /// A folder with no web view URL gives false. Otherwise the result is true only when
        /// s_FormRegion appears after the start of the URL, compared case-insensitively; a URL that
        /// begins with it, or lacks it, gives false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsADXWebViewUrl(Outlook.MAPIFolder folder)
		{
			try
			{
				if (folder == null || folder.WebViewURL == null || folder.WebViewURL.Length <= 0)
				{
					return false;
				}
				return CultureInfo.InvariantCulture.CompareInfo.IndexOf(folder.WebViewURL, s_FormRegion, CompareOptions.IgnoreCase) > 0;
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  IsADXWebViewUrl    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}

		}

        /// <summary>
        /// Returns true as soon as any instance is visible, and false for a collection with no
        /// instances.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ExistsVisibleForm(AddinExpress.OL.ADXOlFormsCollectionItem c)
		{
			try
			{
				for (int i = 0; i < c.FormInstanceCount; i++)
				{
					if (c.FormInstances(i).Visible)
						return true;
				}
				return false;
			}
			catch (Exception exp)
			{
				m_objLogFile.Error(DateTime.Now + "AddinModule    ->  ExistsVisibleForm    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
				throw exp;
			}

		}

		/// <summary>
		/// Cache of the last configuration opened by GetAddinNameFromConfig. m_strAddinName holds
		/// the name read with it.
		/// </summary>
		private System.Configuration.Configuration m_objConfig;
		private string m_strAddinName;
		/// <summary>
		/// Stays 0 until adxOlFormsManager1_OnInitialize recognises the Outlook version. After that
		/// it is 2000, 2002, 2003 or 2007.
		/// </summary>
		private int m_iOutlookVersion;
		/// <summary>
		/// Set only during RefreshCurrentFolder, so that folder-switch events fired by its own
		/// switching are ignored.
		/// </summary>
		private bool m_bManualChange;
		private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookAppEvents1;
		/// <summary>
		/// Items[0] is archivingForms, which populateSearchResult relies on to find the visible
		/// form.
		/// </summary>
		public AddinExpress.OL.ADXOlFormsManager adxOlFormsManager1;
		internal AddinExpress.OL.ADXOlFormsCollectionItem archivingForms;
		private AddinExpress.MSO.ADXOlExplorerCommandBar adxOlExplorerCommandBar1;
		private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton1;
		/// <summary>
		/// Shared icon source. The grid helpers copy images out of it by index rather than by key.
		/// </summary>
		internal System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Runs before any static member is used, so AddinRegister and AddinUnregister can log even
		/// though no instance exists.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static AddinModule() {
			m_objLogFile = log4net.LogManager.GetLogger("");
		}
	}

}
