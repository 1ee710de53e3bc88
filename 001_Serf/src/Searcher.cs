/*
 * Renders a document-library browser for a signed-in user. At design time, a converter offers the
 * library choices. At run time, Render parses the chosen library, refreshes the user's state and
 * TOKEN cookie, checks the download privilege and dispatches a command to Affinity methods that
 * append HTML to a shared ArrayList. The command comes first from a postback argument set in
 * RaisePostBackEvent, which ASP.NET calls before Render, or else from a posted form key prefixed
 * with the control's UniqueID. The static c.sControlsPathToSerfConfig carries the config path from
 * PathToSerfConfigFile to LibraryIDConverter, which reads it instead of the control.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Data.SqlClient;
using System.Collections;
using System.IO;

namespace Serf
{
    [
        DefaultProperty("PathToSerfConfigFile"),
        ToolboxData("<{0}:Searcher runat=server></{0}:Searcher>"),
	    Description("Serf Searcher control."),
	    Designer(typeof(Serf.SerfSearcherDesigner))
    ]
	public class Searcher : System.Web.UI.Control, IPostBackEventHandler
	{
		[
            System.ComponentModel.Category("Misc"), 
            System.ComponentModel.Description("Path to the Serf.config file, which connects this control to a Serf database"), 
            System.ComponentModel.Browsable(true),
            Bindable(true)			
		]
		public string PathToSerfConfigFile
		{
			get
			{
				// The getter also writes the path to the shared field, so reading the property is
				// enough to make the path available to LibraryIDConverter.
				c.sControlsPathToSerfConfig = sPathToSerfConfig;
				return sPathToSerfConfig;
			}
			set 
			{
				sPathToSerfConfig = value;
				c.sControlsPathToSerfConfig = sPathToSerfConfig;
			}
		}

		[
            System.ComponentModel.Browsable(true),
            TypeConverter(typeof(LibraryIDConverter)),			
            Category("Misc"), 
            Bindable(true), 
            Description("ID of the library to be displayed")
		]
		public string LibraryID
		{
			get  
			{
				return libraryID;
			}
			set 
			{
				libraryID = value;
			}
		}
		/// <summary>
		/// Gives the property grid a fixed drop-down of entries shaped "id. title", plus "Search
		/// All Libraries". Because the values are exclusive, no free text can be typed.
		/// </summary>
		public class LibraryIDConverter : System.ComponentModel.StringConverter
		{
			TypeConverter.StandardValuesCollection realLibraryIDs;
			public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
			{
				return true;
			}
			public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
			{
				return true;
			}
			public override TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
			{
				ArrayList libraryIdentifierArrayList = new ArrayList();

				Hashtable parameters = new Hashtable();
				Utility u = new Utility();
				string pathToSerfConfig = c.sControlsPathToSerfConfig;
				// The connection string is set on the shared field from the stored path before the
				// query runs.
				c.sSqlConnectionString = u.GetForDesignerSqlConnectionStringFromSerfConfig(pathToSerfConfig);
				try
				{
					string text = "select * from LibraryIndex order by LibraryID";
					SqlDataReader dt = u.SubmitSqlExecuteReader(text, true, parameters);
					if (dt != null)
					{
						// Each row becomes "LibraryID. Title", with the title trimmed and its hex
						// codes decoded. For example, row 5 titled " Maps " gives "5. Maps".
						while (dt.Read())
						{
							int libraryID = (int)dt["LibraryID"];
							string title = (string)dt["Title"];
							if (title != null) {
								title = title.Trim();
							}
							else {
								title = "";
							}
							string entry = libraryID.ToString() + ". " + u.ConvertHtmlHexCodesToChars(title,false);
							libraryIdentifierArrayList.Add(entry);
						}
						// This entry has no period, so Render maps it to library -1.
						libraryIdentifierArrayList.Add("Search All Libraries");
						dt.Close();
					}
					else {
						libraryIdentifierArrayList.Add("no libraries exist yet");
					}
				}
				catch 
				{
					// This text equals the default value of libraryID, and Render checks for it to
					// print setup instructions.
					libraryIdentifierArrayList.Add("You must first set the path to the Serf.config file");
				}
		
				this.realLibraryIDs = new TypeConverter.StandardValuesCollection(libraryIdentifierArrayList);
				return realLibraryIDs;
			}
		}
		protected override void Render(HtmlTextWriter output)
		{
			Utility u = new Utility();
			string text = "";
			string command = "";
			u.setDefaultSerfWebDirectory(Context);
			text = "<LINK REL=stylesheet HREF=\"" + c.sSerfWebDirectoryURL + "Serf.css\" TYPE=\"text/css\">\r";
			Context.Response.Write(text);
			text = Page.GetPostBackClientHyperlink(this,"whatever");

			Hashtable parameters = new Hashtable();
			ArrayList responseBackAL = new ArrayList(512);
			parameters.Remove("RBAL");
			parameters.Add("RBAL",responseBackAL);

			string chosenLibraryID = "-1";
			// The ID is the text before the first period, but only if no space comes before that
			// period. "12. History" gives "12". The setup message has spaces before "Serf.config",
			// so it leaves -1, as does "Search All Libraries", which has no period.
			int periodIdx = libraryID.IndexOf(".");

			int firstSpcIdx = libraryID.IndexOf(" ");
			if (periodIdx != -1)
			{
				if (firstSpcIdx == -1 || firstSpcIdx > periodIdx)
				{
					chosenLibraryID = libraryID.Substring(0,periodIdx);
				}
				else
				{
					chosenLibraryID = "-1";
				}
			}
			if (libraryID.Equals("You must first set the path to the Serf.config file"))
			{
				Context.Response.Write("<br>Before you can use this control, you must do two things.");
				Context.Response.Write("<br>First, you must use the control's property editor to set the control's path to the Serf.config file.");
				Context.Response.Write("<br>Then you use the search control's property editor to choose a library.");
				return;
			}

			int userID = 0;
			int userType = 0;
			int level = 0;
			long time = 0;
			int course = 0;
			int syllabus = 0;
			int calendar = 0;
			int style = 0;

			Hashtable st = u.GetUserStateValuesFromStatesTable(parameters,Context.Request);
			if (st != null && st.Count > 0)
			{
				// Unboxing needs the stored types exactly. The Int16 values widen to int, and a
				// missing key throws.
				userID = (int)st["iUserID"];
				userType = (Int16)st["iUserType"];
				level = (Int16)st["iChosenLevel"];
				time = (long)st["lTime"];
				course = (int)st["iCourse"];
				syllabus = (int)st["iSyllabus"];
				int eventSt = (int)st["iEvent"];
				style = (int)st["iStyle"];
				calendar = (int)st["iCalendar"];
				// For user 0, or when there is no state at all, nothing past the stylesheet link
				// is written.
				if (userID != 0)
				{
					parameters.Add("ID",userID);
					parameters.Add("Course", course);
					parameters.Add("Type",userType);
					parameters.Add("Level",level);
					parameters.Add("SerfControl",true);
					parameters.Add("HttpRequest",Context.Request);
					parameters.Add("HttpContext",Context);
					
					JavaDate now = new JavaDate();
					
					parameters.Add("SessionBeginTime",now);
					
					string uniqueID = this.UniqueID;
					parameters.Add("UniqueID",uniqueID);
					
					string users_ip = Context.Request.UserHostAddress;
					
					States states = new States();
					// The returned state number goes back in the TOKEN cookie. TimeSpan(0,0,m,0)
					// makes iCookieTime a count of minutes, and with c.bRamCookies set no expiry
					// is given, so the browser keeps the cookie in memory only.
					long state = states.recordStateInfo(userID,users_ip,userType,level,course,syllabus,eventSt,calendar,style,parameters);
					
					HttpCookie tokenCookie = new HttpCookie("TOKEN",state.ToString());
					if (!c.bRamCookies) 
					{
						DateTime dt = DateTime.Now;
						TimeSpan ts = new TimeSpan(0,0,c.iCookieTime,0);
						tokenCookie.Expires = dt.Add(ts);
					}
					Context.Response.AppendCookie(tokenCookie);
					// An absolute expiry of now keeps the browser from serving this page from its
					// cache.
					Context.Response.ExpiresAbsolute = DateTime.Now;
					
					// When access is refused, no command runs, but history logging and the writing
					// of whatever responseBackAL holds still happen below.
					bool refuse = u.RefuseAccessBasedOnRole(c.PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_LIBRARY,userType,true,parameters,responseBackAL);
					
					if (!refuse)
					{
						Affinity aff = new Affinity();		
						// A postback argument from RaisePostBackEvent takes priority. Otherwise, a
						// posted key such as "Searcher1:SearchLibrary" yields "SearchLibrary", and
						// if several keys match, the last one wins.
						if (sCommandFromForm.Length == 0)
						{
							string startsWithMe = this.UniqueID + ":";
							for (int i=0;i<Context.Request.Form.Count;++i)
							{
								string oneKey = Context.Request.Form.GetKey(i);
								if (oneKey != null && oneKey.StartsWith(startsWithMe))
								{
									sCommandFromForm = oneKey.Substring(startsWithMe.Length);
								}
							}							
						}
					
						// The form is ViewLibraryFolder<folder>.<library>.<posting>[#anchor], with
						// a 17-character prefix. For example, "ViewLibraryFolder5.2.40#Bookmark"
						// gives folder 5, library 2, posting 40 and command "Bookmark". Without a
						// first period, all three stay -1; without a second period, library and
						// posting stay -1.
						if (sCommandFromForm.StartsWith("ViewLibraryFolder"))
						{
							string chosenfolderID = "-1";
							string chosenlibraryID = "-1";
							string chosenLibraryPostingID = "-1";
							int firstPeriodIdx = sCommandFromForm.IndexOf(".");
							if (firstPeriodIdx != -1)
							{
								chosenfolderID = sCommandFromForm.Substring(17,firstPeriodIdx - 17);
								int secondPeriodIdx = sCommandFromForm.IndexOf(".",firstPeriodIdx+1);
						
								if (secondPeriodIdx != -1)
								{
									chosenlibraryID = sCommandFromForm.Substring(firstPeriodIdx+1,secondPeriodIdx-(firstPeriodIdx+1));
									chosenLibraryPostingID = sCommandFromForm.Substring(secondPeriodIdx+1);
						
									int anchorIdx = chosenLibraryPostingID.IndexOf("#");
									if (anchorIdx != -1)
									{
										command = chosenLibraryPostingID.Substring(anchorIdx+1);
										chosenLibraryPostingID = chosenLibraryPostingID.Substring(0,anchorIdx);
									}
								}
							}
							// Convert.ToInt32 throws on non-numeric text, so each part must be
							// digits or keep its -1 default.
							aff.ViewLibraryFolder(Convert.ToInt32(chosenfolderID),Convert.ToInt32(chosenlibraryID),Convert.ToInt32(chosenLibraryPostingID),true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("ListLibraryContents"))
						{
							aff.ViewLibraryTableOfContents(false,true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("SortLibraryByDate"))
						{
							// Sorting uses the library ID parsed from the LibraryID property, not
							// one taken from the command.
							aff.SortLibraryByDate(Convert.ToInt32(chosenLibraryID),true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("SortLibraryByAuthor"))
						{
							aff.SortLibraryByAuthor(Convert.ToInt32(chosenLibraryID),true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("SearchLibrary"))
						{
							// Case matters: "SearchLibrary" shows the search form and
							// "searchLibrary" runs the search. The same capital-versus-lowercase
							// split separates the form from the action for the upload, edit and
							// delete commands.
							aff.DisplaySearchAffinityLibraryForm(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("searchLibrary"))
						{
							aff.SearchAffinityLibrary(true,parameters,responseBackAL);
						}
						
						else if (sCommandFromForm.StartsWith("UploadToLibraryFolder."))
						{
							// Each Substring offset equals its prefix length, here 22 for
							// "UploadToLibraryFolder.", so the remainder is the ID. For example,
							// "UploadToLibraryFolder.8" passes "8".
							string chosenfolderID = sCommandFromForm.Substring(22);
							aff.DisplayUploadToLibraryFolderForm(chosenfolderID,true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("UploadToNewLibraryFolder"))
						{
							// The multipart form script is placed in the list ahead of the form.
							u.appendHtmlWriteJavascriptMultipartFormScript(parameters,responseBackAL);
							aff.DisplayUploadToNewLibraryFolderForm(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("uploadToNewLibraryFolder"))
						{
							aff.UploadToNewLibraryFolder(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.StartsWith("EditLibraryPosting."))
						{
							string chosenlibraryPostingID = sCommandFromForm.Substring(19);
							u.appendHtmlWriteJavascriptMultipartFormScript(parameters,responseBackAL);
							aff.DisplayEditLibraryPostingForm(chosenlibraryPostingID,true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("uploadToLibraryFolder#Bookmark") || sCommandFromForm.Equals("uploadToLibraryFolder"))
						{
							// The #Bookmark variant does the same work but sets command, so a
							// jump-to-bookmark script is appended after dispatch.
							if (sCommandFromForm.Equals("uploadToLibraryFolder#Bookmark"))
							{
								command = "Bookmark";
							}
							aff.UploadToLibraryFolder(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("editLibraryPosting#Bookmark") || sCommandFromForm.Equals("editLibraryPosting"))
						{
							if (sCommandFromForm.Equals("editLibraryPosting#Bookmark"))
							{
								command = "Bookmark";
							}
							aff.EditLibraryPosting(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.StartsWith("DeleteLibraryPosting."))
						{
							string chosenlibraryPostingID = sCommandFromForm.Substring(21);
							aff.DisplayDeleteLibraryPostingAreYouSureForm(chosenlibraryPostingID,true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("deleteLibraryPosting") || sCommandFromForm.Equals("deleteLibraryPosting#Bookmark"))
						{
							if (sCommandFromForm.Equals("deleteLibraryPosting#Bookmark"))
							{
								command = "Bookmark";
							}
							aff.DeleteLibraryPosting(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.StartsWith("DeleteLibraryFolder."))
						{
							string chosenfolderID = sCommandFromForm.Substring(20);
							aff.DisplayDeleteLibraryFolderAreYouSureForm(chosenfolderID,true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("deleteLibraryFolder") || sCommandFromForm.Equals("deleteLibraryFolder#Bookmark"))
						{
							if (sCommandFromForm.Equals("deleteLibraryFolder#Bookmark"))
							{
								command = "Bookmark";
							}
							aff.DeleteLibraryFolder(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.Equals("UploadToLibrary"))
						{
							// The exact "UploadToLibrary" shows a menu, while
							// "UploadToLibrary.<id>" is a separate case below. Neither matches
							// "UploadToLibraryFolder.", which is handled earlier.
							aff.DisplayUploadToLibraryMenu(true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.StartsWith("UploadToLibrary."))
						{
							string chosenfolderID = sCommandFromForm.Substring(16);
							u.appendHtmlWriteJavascriptMultipartFormScript(parameters,responseBackAL);
							aff.DisplayUploadToLibraryFolderForm(chosenfolderID,true,parameters,responseBackAL);
						}
						else if (sCommandFromForm.StartsWith("UploadToNewLibrarySubfolder."))
						{
							string chosenLibraryPostingID = sCommandFromForm.Substring(28);
							u.appendHtmlWriteJavascriptMultipartFormScript(parameters,responseBackAL);
							aff.DisplayUploadToNewLibrarySubfolderForm(chosenLibraryPostingID,true,parameters,responseBackAL);
						}						
						else
						{
							//default to displaying the search form
							aff.DisplaySearchAffinityLibraryForm(true,parameters,responseBackAL);
						}
					}					
					// command is non-empty only after a #Bookmark variant or a ViewLibraryFolder
					// anchor.
					if (command.Length > 0)
					{
						u.appendHtmlWriteJavascriptJumpToBookmarkScript(command,parameters,responseBackAL);
					}
					History h = new History();
					h.logThisRequestIntoHistory(parameters,responseBackAL);
					
					for (int i=0;i<responseBackAL.Count;++i)
					{
						text = (string)responseBackAL[i];
						Context.Response.Write(text);
					}
					responseBackAL.Clear();
					parameters.Clear();
				}
			}
		}
		private string sCommandFromForm = "";
		private string sPathToSerfConfig = "";
		/// <summary>
		/// This default equals the converter's error entry, so a control whose library was never
		/// chosen prints setup instructions.
		/// </summary>
		private string libraryID = "You must first set the path to the Serf.config file";
		public event EventHandler Click;
		protected virtual void OnClick(EventArgs e)
		{
		}
		public void RaisePostBackEvent(String eventArgument)
		{
			// Reads __EVENTARGUMENT from the form rather than the eventArgument parameter. Render
			// then uses this value instead of scanning form keys.
			sCommandFromForm =  Page.Request.Form["__EVENTARGUMENT"];
			OnClick(EventArgs.Empty);
		}
	}
	
	public class SerfSearcherDesigner : System.Web.UI.Design.ControlDesigner
	{
		/// <summary>
		/// Creates a skeletal config if none exists, then returns a fixed table for the design
		/// surface.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string designerContent = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">"
				+ "<tr>"
				+ "<td>"
				+ "<img src=\"Searcher.bmp\">&nbsp;"
				+ "<b>Serf Document Searcher</b> performs a full-text search of documents in the specified library or in all libraries, depending on the value of the LibraryID in the control properties."
				+ "</td>"
				+ "</tr>"
				+ "</table>";

			return designerContent;
		}
	}

}
