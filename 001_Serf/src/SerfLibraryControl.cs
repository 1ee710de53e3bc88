/*
 * Shows a document library on an ASP.NET page, plus its design-time view and library ID picker.
 * LibraryIDConverter reads the LibraryIndex table through the path that PathToSerfConfigFile
 * copies into c.sControlsPathToSerfConfig, and offers entries like "3. Notes"; Render parses the
 * leading number back out. At run time Render restores user state, records a new state and cookie,
 * and checks the role. It then routes a command, taken from the postback argument or from a posted
 * form key, to an Affinity method. All output gathers in one list, also stored in htStates as
 * "RBAL", and is written in order at the end.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.Util;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Collections;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace Serf
{
//
// Serf Library designer.
//
public class SerfLibraryDesigner : System.Web.UI.Design.ControlDesigner
{
   /// <summary>
   /// Calls the utility's skeletal-config step, then returns a fixed HTML box describing the
   /// control for the design surface; the LibraryID value plays no part here.
   /// </summary>
   public override String GetDesignTimeHtml()
   {
      Utility utility = new Utility();
      utility.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();

      String s = "";
      s += "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" ";
      s += "bgcolor=\"#F0F8FF\">";
      s += "<tr>";
      s += "<td>";
      s += "<img src=\"Library.bmp\">&nbsp;";
      s += "<b>Serf Library</b> displays the document sharing library identified by the property LibraryID.";
      s += "</td>";
      s += "</tr>";

      s += "</table>";
      return s;
    }
}
//
// Display an authenticated library.
//
[
   ToolboxData("<{0}:Library runat=server></{0}:Library>"),
   DefaultProperty("PathToSerfConfigFile"),
   Description("Serf Library control."),
   Designer(typeof(SerfLibraryDesigner))
]
public class Library : Control, IPostBackEventHandler
{
   /// <summary>
   /// Command chosen for this request: set by RaisePostBackEvent during a postback, or found by
   /// Render among the posted form keys while still empty.
   /// </summary>
   private String sCommandFromForm = "";

   //
   // PathToSerfConfig property.
   //
   private String sPathToSerfConfig = "";
   [
      Bindable(true), Category("Misc"), Browsable(true),
      Description("Path to the Serf.config file, which connects this control to a Serf database")
   ]
   public String PathToSerfConfigFile
   {
      // Both accessors copy the value into c.sControlsPathToSerfConfig, because the nested
      // LibraryIDConverter has no reference to this control and reads the path from there.
      get { c.sControlsPathToSerfConfig = sPathToSerfConfig; return sPathToSerfConfig; }
      set { sPathToSerfConfig = value; c.sControlsPathToSerfConfig = sPathToSerfConfig; }
   }
   //
   // LibraryID property.
   //
   private String libraryID = "You must first set the path to the Serf.config file";
   [
      Bindable(true), Category("Misc"), Browsable(true),
      Description("ID of the library to be displayed"),
      TypeConverter(typeof(LibraryIDConverter))
   ]
   public String LibraryID
   {
      // The value is a whole picker entry such as "12. Chemistry", not a bare number, and Render
      // extracts "12" from it. The initial text equals the converter's failure entry, and Render
      // checks for that exact string to show setup instructions.
      get { return libraryID; }
      set { libraryID = value; }
   }
   public class LibraryIDConverter : StringConverter
   {
      private TypeConverter.StandardValuesCollection realLibraryIDs;
      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
         return true;
      }
      /// <summary>
      /// Exclusive standard values make the property grid show a drop-down limited to the entries
      /// from GetStandardValues, so LibraryID is set to one of those strings.
      /// </summary>
      public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
      {
         return true;
      }
      /// <summary>
      /// Builds the drop-down list on each call, after reloading c.sSqlConnectionString from the
      /// config path stored by PathToSerfConfigFile.
      /// </summary>
      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
         ArrayList alLibraryIDs = new ArrayList();
         Hashtable htStates = new Hashtable();
         Utility utility = new Utility();
         String pathToSerfConfig = c.sControlsPathToSerfConfig;
         c.sSqlConnectionString = utility.GetForDesignerSqlConnectionStringFromSerfConfig(pathToSerfConfig);

         try
         {
            SqlDataReader myReader;
            String sqlQueryString = "select * from LibraryIndex order by LibraryID";
            myReader = utility.SubmitSqlExecuteReader(sqlQueryString, true, htStates);
            // A null reader yields a single entry; its text has no period, so Render would treat
            // it as library -1.
            if (myReader == null)
            {
               alLibraryIDs.Add("no libraries exist yet");
            }
            else
            {
               while(myReader.Read())
               {
                  int iLibraryID = (int)myReader["LibraryID"];
                  String sTitle = (String)myReader["Title"];
                  // A missing title becomes empty so the entry still carries its "ID. " prefix.
                  if (sTitle != null)
                  {
                     sTitle = sTitle.Trim();
                  }
                  else
                  {
                     sTitle = "";
                  }
                  // Example: LibraryID 3 with Title " Notes " gives "3. Notes"; the period right
                  // after the digits is what Render's parser looks for.
                  String sLibraryID = iLibraryID.ToString() + ". " + utility.ConvertHtmlHexCodesToChars(sTitle, false);
                  alLibraryIDs.Add(sLibraryID);
               }
               myReader.Close();
            }
         }
         catch
         {
            // Any failure, such as no usable config path, gives the same text as the initial
            // libraryID value, so choosing it makes Render show setup instructions.
            alLibraryIDs.Add("You must first set the path to the Serf.config file");
         }

         realLibraryIDs = new TypeConverter.StandardValuesCollection(alLibraryIDs);
         return realLibraryIDs;
      }
   }
   //
   // Render the control onto a Web page.
   //
   protected override void Render(HtmlTextWriter output)
   {
      // Runs on every request; beyond the stylesheet link and the setup message, nothing is
      // written unless stored user state names a nonzero user ID.
      Utility utility = new Utility();
      String html = "";
      // Called before c.sSerfWebDirectoryURL is read to build the stylesheet link below.
      utility.setDefaultSerfWebDirectory(Context);
      html = "<LINK REL=stylesheet HREF=\"" + c.sSerfWebDirectoryURL + "Serf.css\" TYPE=\"text/css\">\r";
      Context.Response.Write(html);
      // Automatically generate the JavaScript postback code that calls serfEventSource.RaisePostBackEvent
      // with the text of the arguement passed to it by this function.
      html = Page.GetPostBackClientHyperlink(this, "whatever");

      // Create cross-thread request state mechanism.
      Hashtable htStates = new Hashtable();
      // One list holds every output piece for this request; each helper below gets it both
      // directly and through htStates["RBAL"].
      ArrayList alPreludeBufferAndList = new ArrayList(512);
      htStates.Remove("RBAL");
      htStates.Add("RBAL", alPreludeBufferAndList);

      // Parses the numeric ID from an entry like "12. Chemistry": the period is at index 2 and the
      // space at 3, giving "12". A space before the first period, as in the setup placeholder, or
      // no period at all, leaves "-1".
      String sLibraryID = "-1";
      int iPeriod = libraryID.IndexOf(".");
      int iSpace = libraryID.IndexOf(" ");
      if (iPeriod != -1)
      {
         if ((iSpace == -1) || (iSpace > iPeriod))
         {
            sLibraryID = libraryID.Substring(0, iPeriod);
         }
      }
      // The exact placeholder means no library was chosen; only instructions are written, and no
      // state or cookie is touched.
      if (libraryID.Equals("You must first set the path to the Serf.config file"))
      {
         Context.Response.Write("<br>Before you can use this control, you must do two things.");
         Context.Response.Write("<br>First, you must use the control's property editor to set the control's path to the Serf.config file.");
         Context.Response.Write("<br>Then you use the library control's property editor to choose a library.");
         return;
      }

      int iUserID = 0;
      int iType = 0;
      int iChosenLevel = 0;
      long lTime = 0;
      int iCourse = 0;
      int iSyllabus = 0;
      int iEvent = 0;
      int iStyle = 0;
      int iCalendar = 0;
      // Reads stored state for this request; iUserType and iChosenLevel must be boxed shorts and
      // lTime a boxed long, since unboxing to a different type throws. A null or empty table ends
      // rendering here.
      Hashtable htUserState = utility.GetUserStateValuesFromStatesTable(htStates, Context.Request);
      if (htUserState != null)
      {
         if (htUserState.Count > 0)
         {
            iUserID = (int)htUserState["iUserID"];
            iType = (short)htUserState["iUserType"];
            iChosenLevel = (short)htUserState["iChosenLevel"];
            lTime = (long)htUserState["lTime"];
            iCourse = (int)htUserState["iCourse"];
            iSyllabus = (int)htUserState["iSyllabus"];
            iEvent = (int)htUserState["iEvent"];
            iStyle = (int)htUserState["iStyle"];
            iCalendar = (int)htUserState["iCalendar"];
            // A zero user ID stops rendering here, so nothing more is written.
            if (iUserID != 0)
            {
               // These keys form the shared state passed with htStates to every helper below;
               // Hashtable.Add throws on a duplicate key, so each is added once to the fresh
               // table.
               htStates.Add("ID", iUserID);
               htStates.Add("Course", iCourse);
               htStates.Add("Type", iType);
               htStates.Add("Level", iChosenLevel);
               htStates.Add("SerfControl", true);
               htStates.Add("HttpRequest", Context.Request);
               htStates.Add("HttpContext", Context);
               JavaDate javaSessionBeginDate = new JavaDate();
               htStates.Add("SessionBeginTime", javaSessionBeginDate);
               String sUniqueIDOfThisControl = UniqueID;
               htStates.Add("UniqueID", sUniqueIDOfThisControl);
               String sWhatPageIUsedToGetHere = "";
               String sMyIpAddress = Context.Request.UserHostAddress;
               States states = new States();
               // Records the state for this request; its returned ID becomes the TOKEN cookie
               // value.
               long lStateID = states.recordStateInfo(iUserID, sMyIpAddress, iType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, htStates);

               HttpCookie cookieSfUser = new HttpCookie("TOKEN", lStateID.ToString());
               // With c.bRamCookies false, the cookie persists for c.iCookieTime minutes, because
               // the TimeSpan arguments are days, hours, minutes and seconds; for example, 60
               // gives one hour. Otherwise it has no expiry and lasts only for the browser
               // session.
               if (!c.bRamCookies)
               {
                  DateTime dtExpiration = System.DateTime.Now;
                  TimeSpan tsInSixMonths = new TimeSpan(0, 0, c.iCookieTime, 0);
                  cookieSfUser.Expires = dtExpiration.Add(tsInSixMonths);
               }
               Context.Response.AppendCookie(cookieSfUser);
               // Expiring the response at once keeps browsers from reusing a cached copy of this
               // per-user page.
               Context.Response.ExpiresAbsolute = System.DateTime.Now;

               // True means refused. In that case no command runs, but the bookmark, history and
               // write steps below still run, so anything the check added to the list is written.
               bool bAbortBecauseNotAuthorized = utility.RefuseAccessBasedOnRole(c.PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_LIBRARY, iType, true, htStates, alPreludeBufferAndList);
               if (!bAbortBecauseNotAuthorized)
               {
                  Affinity affinity = new Affinity();
                  // When no postback set the command, looks for a posted form key of the form
                  // UniqueID + ":" + command; if several keys match, the last one wins.
                  if (sCommandFromForm.Length == 0)
                  {
                     String sSearchFor = UniqueID + ":";
                     for (int i = 0; i < Context.Request.Form.Count; i++)
                     {
                        String sThis = Context.Request.Form.GetKey(i);
                        if (sThis != null)
                        {
                           if (sThis.StartsWith(sSearchFor))
                           {
                              sCommandFromForm = sThis.Substring(sSearchFor.Length);
                           }
                        }
                     }
                  }
                  // Expected form is "ViewLibraryFolder<library>.<folder>.<posting>[#page]", and
                  // 17 is the length of "ViewLibraryFolder". Example:
                  // "ViewLibraryFolder4.17.0#Bookmark" gives library 4, folder 17, posting 0 and
                  // page "Bookmark". Missing periods leave the later values at -1.
                  if (sCommandFromForm.StartsWith("ViewLibraryFolder"))
                  {
                     String sLibraryFolderID = "-1";
                     String sNextPostingID = "-1";
                     String sFolderLibraryID = "-1";
                     int iFirstPeriod = sCommandFromForm.IndexOf(".");
                     if (iFirstPeriod != -1)
                     {
                        sFolderLibraryID = sCommandFromForm.Substring(  17, iFirstPeriod - 17);
                        int iPeriod2 = sCommandFromForm.IndexOf(".", iFirstPeriod + 1);
                        if (iPeriod2 != -1)
                        {
                           sLibraryFolderID = sCommandFromForm.Substring(iFirstPeriod + 1, iPeriod2 - (iFirstPeriod + 1));
                           sNextPostingID = sCommandFromForm.Substring(    iPeriod2 + 1);
                           int iPound = sNextPostingID.IndexOf("#");
                           if (iPound != -1)
                           {
                              sWhatPageIUsedToGetHere = sNextPostingID.Substring(iPound + 1);
                              sNextPostingID = sNextPostingID.Substring(0, iPound);
                           }
                        }
                     }
                     affinity.ViewLibraryFolder (Convert.ToInt32(sFolderLibraryID), Convert.ToInt32(sLibraryFolderID), Convert.ToInt32(sNextPostingID), true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("ListLibraryContents"))
                  {
                     affinity.ViewLibraryTableOfContents(false, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("SortLibraryByDate"))
                  {
                     // Sorting uses the ID parsed from the LibraryID property, not anything in the
                     // command.
                     affinity.SortLibraryByDate(Convert.ToInt32(sLibraryID), true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("SortLibraryByAuthor"))
                  {
                     affinity.SortLibraryByAuthor(Convert.ToInt32(sLibraryID), true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("SearchLibrary"))
                  {
                     affinity.DisplaySearchAffinityLibraryForm(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("searchLibrary"))
                  {
                     // Case matters: "SearchLibrary" above and "searchLibrary" here go to
                     // different methods, and the same holds for the upload, edit and delete pairs
                     // below.
                     affinity.SearchAffinityLibrary(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.StartsWith("UploadToLibraryFolder."))
                  {
                     // Each prefixed command keeps only the text after its prefix; the Substring
                     // start is the prefix length, here 22 for "UploadToLibraryFolder.".
                     String sCommandSuffix = sCommandFromForm.Substring(22);
                     affinity.DisplayUploadToLibraryFolderForm(sCommandSuffix, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("UploadToNewLibraryFolder"))
                  {
                     // The multipart form script is added to the list ahead of the form HTML that
                     // follows it.
                     utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                     affinity.DisplayUploadToNewLibraryFolderForm(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("uploadToNewLibraryFolder"))
                  {
                     affinity.UploadToNewLibraryFolder(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.StartsWith("EditLibraryPosting."))
                  {
                     String sCommandSuffix = sCommandFromForm.Substring(19);
                     utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                     affinity.DisplayEditLibraryPostingForm(sCommandSuffix, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("uploadToLibraryFolder#Bookmark") || sCommandFromForm.Equals("uploadToLibraryFolder"))
                  {
                     // A "#Bookmark" suffix only sets the page to jump to after the action; both
                     // spellings run the same upload.
                     if(sCommandFromForm.Equals("uploadToLibraryFolder#Bookmark"))
                     {
                        sWhatPageIUsedToGetHere = "Bookmark";
                     }
                     affinity.UploadToLibraryFolder(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("editLibraryPosting#Bookmark") || sCommandFromForm.Equals("editLibraryPosting"))
                  {
                     if(sCommandFromForm.Equals("editLibraryPosting#Bookmark"))
                     {
                        sWhatPageIUsedToGetHere = "Bookmark";
                     }
                     affinity.EditLibraryPosting(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.StartsWith("DeleteLibraryPosting."))
                  {
                     // 21 is the length of "DeleteLibraryPosting.".
                     String sScheduleID = sCommandFromForm.Substring(21);
                     affinity.DisplayDeleteLibraryPostingAreYouSureForm(sScheduleID, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("deleteLibraryPosting") || sCommandFromForm.Equals("deleteLibraryPosting#Bookmark"))
                  {
                     if(sCommandFromForm.Equals("deleteLibraryPosting#Bookmark"))
                     {
                        sWhatPageIUsedToGetHere = "Bookmark";
                     }
                     affinity.DeleteLibraryPosting(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.StartsWith("DeleteLibraryFolder."))
                  {
                     // 20 is the length of "DeleteLibraryFolder.".
                     String sLibraryFolderID = sCommandFromForm.Substring(20);
                     affinity.DisplayDeleteLibraryFolderAreYouSureForm(sLibraryFolderID, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("deleteLibraryFolder") || sCommandFromForm.Equals("deleteLibraryFolder#Bookmark"))
                  {
                     if(sCommandFromForm.Equals("deleteLibraryFolder#Bookmark"))
                     {
                        sWhatPageIUsedToGetHere = "Bookmark";
                     }
                     affinity.DeleteLibraryFolder(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("UploadToLibrary"))
                  {
                     utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                     affinity.DisplayUploadToLibraryMenu(true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.StartsWith("UploadToLibrary."))
                  {
                     // 16 is the length of "UploadToLibrary."; the bare "UploadToLibrary" was
                     // matched exactly above and shows the menu instead.
                     String sMenuLibraryID = sCommandFromForm.Substring(16);
                     utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                     affinity.DisplayUploadToLibraryFolderForm(sMenuLibraryID, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.StartsWith("UploadToNewLibrarySubfolder."))
                  {
                     // 28 is the length of "UploadToNewLibrarySubfolder.".
                     String sLibraryFolderID = sCommandFromForm.Substring(28);
                     utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                     affinity.DisplayUploadToNewLibrarySubfolderForm(sLibraryFolderID, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.StartsWith("ReplaceLibraryPosting."))
                  {
                     // 22 is the length of "ReplaceLibraryPosting.".
                     String sPostingID = sCommandFromForm.Substring(22);
                     affinity.DisplayReplaceLibraryPostingForm(sPostingID, true, htStates, alPreludeBufferAndList);
                  }
                  else if (sCommandFromForm.Equals("censureLibraryPosting#Bookmark"))
                  {
                     affinity.CensureLibraryPosting(true, htStates, alPreludeBufferAndList);
                     sWhatPageIUsedToGetHere = "Bookmark";
                  }
                  else
                  {
                     // Any other command, including an empty one, opens the library from
                     // sLibraryID, so a request with no command lands here.
                     affinity.EnterAffinityLibrary(sLibraryID, true, htStates, alPreludeBufferAndList);
                  }
               }
               // The jump script is appended after the command's output in the list.
               if (sWhatPageIUsedToGetHere.Length > 0)
               {
                  utility.appendHtmlWriteJavascriptJumpToBookmarkScript(sWhatPageIUsedToGetHere, htStates, alPreludeBufferAndList);
               }
               // History is logged before the write, so anything it adds to the list is written as
               // well.
               History history = new History();
               history.logThisRequestIntoHistory(htStates, alPreludeBufferAndList);
               // Entries are written in list order, and each must be a string for the cast to
               // succeed.
               for(int iPage=0; iPage<alPreludeBufferAndList.Count; iPage++)
               {
                  html = (String)alPreludeBufferAndList[iPage];
                  Context.Response.Write(html);
               }
               // Clearing both after the write leaves nothing from this request in the list or the
               // state table.
               alPreludeBufferAndList.Clear();
               htStates.Clear();
            }
         }
      }
   }
   //
   // Register event handler delegate for Click event.
   //
   private EventHandler d;
   /// <summary>
   /// Synchronized locks this instance around each add and remove of a handler on the private
   /// delegate d.
   /// </summary>
   public event EventHandler Click
   {
       [MethodImpl(MethodImplOptions.Synchronized)]
       add { d += value; }
       [MethodImpl(MethodImplOptions.Synchronized)]
       remove { d -= value; }
   }
   //
   // Hook for the Click event; does nothing by default.
   //
   protected virtual void OnClick(EventArgs e)
   {
   }
   //
   // RaisePostBackEvent() - called when the ASP.NET Web page receives an HTTP POST.
   //    Stores the posted event argument as the command to run and calls OnClick.
   //
   public void RaisePostBackEvent(String eventArgument)
   {
      // Postback events run before Render in the page lifecycle, so Render sees the stored command
      // and skips the form-key scan. The value is read from the posted __EVENTARGUMENT field
      // rather than from the eventArgument parameter.
      sCommandFromForm = Page.Request.Form["__EVENTARGUMENT"];
      OnClick(EventArgs.Empty);
   }
}
}
