/*
 * Renders an Affinity ezine inside an ASP.NET page for a visitor whose stored state is found
 * through Utility.GetUserStateValuesFromStatesTable. Render writes the stylesheet link, loads and
 * refreshes the visitor's state and TOKEN cookie, and checks the read privilege. It then
 * dispatches a command string to one Affinity ezine method, and each method appends HTML to a
 * shared ArrayList that is written to the response at the end. The command is set by
 * RaisePostBackEvent, which ASP.NET calls before Render, or found among posted form keys beginning
 * with the control's UniqueID. EzineIDConverter lists "id. title" entries from EzineIndex for the
 * designer, and Render extracts the numeric id from the chosen entry.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace Serf
{
    [DefaultProperty("PathToSerfConfigFile"),
    Description("Serf Ezine control."),
    ToolboxData("<{0}:Ezine runat=server></{0}:Ezine>"),
    Designer(typeof(SerfEzineDesigner))]
    public class Ezine : System.Web.UI.Control, IPostBackEventHandler
    {
        /// <summary>
        /// Stays empty unless a postback event or a posted key prefixed with UniqueID names a
        /// command. An empty command routes Render to EnterAffinityEzine.
        /// </summary>
        string sCommandFromForm = "";
        /// <summary>
        /// The default "-1" has no period, so the derived id stays "-1". Because this default is
        /// not the placeholder text, Render goes on to the state lookup even before an ezine is
        /// chosen.
        /// </summary>
        private string ezineID = "-1";
        /// <summary>
        /// Public field behind PathToSerfConfigFile. Assigning it directly skips the copy into
        /// c.sControlsPathToSerfConfig that the property accessors make.
        /// </summary>
        public string sPathToSerfConfig = "";

        [   Category("Misc"),
            Bindable(true),
            Browsable(true),
            Description("Path to the Serf.config file, which connects this control to a Serf database"),
        ]
        public string PathToSerfConfigFile
        {
            // Each access copies the path into c.sControlsPathToSerfConfig, which
            // EzineIDConverter.GetStandardValues uses to reach the database.
            get
            {
                c.sControlsPathToSerfConfig = sPathToSerfConfig;
                return sPathToSerfConfig;
            }
            set
            {
                sPathToSerfConfig = value;
                c.sControlsPathToSerfConfig = sPathToSerfConfig;
            }
        }




        /// <summary>
        /// EzineIDConverter restricts the property grid to its "id. title" entries.
        /// </summary>
        [   Category("Misc"),
            Bindable(true),
            Browsable(true),
            Description("ID of the ezine to be displayed"),
            TypeConverter(typeof(EzineIDConverter)),
        ]
        public string EzineID
        {
            get
            {
                return ezineID;
            }
            set
            {
                ezineID = value;
            }
        }


// we define our own Click event so we can tell when some visitor has
// clicked somewhere on us
                                             
        private EventHandler ClickEventDelegate;
        /// <summary>
        /// The accessors take an instance lock through MethodImplOptions.Synchronized, so handlers
        /// added or removed on different threads do not overwrite each other.
        /// </summary>
        public event EventHandler Click
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ClickEventDelegate = (EventHandler)Delegate.Combine(ClickEventDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ClickEventDelegate = (EventHandler)Delegate.Remove(ClickEventDelegate, value);
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
Utility u = new Utility();
string s = "";

u.setDefaultSerfWebDirectory(Context);
s = "<LINK REL=stylesheet HREF=\"" + c.sSerfWebDirectoryURL + "Serf.css\" TYPE=\"text/css\">\r";
Context.Response.Write(s);


// Has the page register its postback script for this control. Client clicks then post back with an
// __EVENTARGUMENT value that reaches RaisePostBackEvent.
s = Page.GetPostBackClientHyperlink(this,"whatever");

// Helpers receive h and read the output list from it under "RBAL". The same list is written to the
// response in order at the end of Render.
Hashtable h = new Hashtable();
ArrayList python_intermediate_output = new ArrayList(512);
h.Remove("RBAL");
h.Add("RBAL",python_intermediate_output);

// Takes the text before the first period as the ezine id, unless a space comes earlier. For "7.
// Spring" the period is at 1 and the space at 2, giving "7". The placeholder text has a space at 3
// before its period, so it stays "-1".
string sOptionalEzineID = "-1";
int tmpIndex = ezineID.IndexOf(".");
int tmpIndex2 = ezineID.IndexOf(" ");
if( tmpIndex != -1 )
    {
    if( (tmpIndex2 == -1) || (tmpIndex2 > tmpIndex) )
        {
        sOptionalEzineID = ezineID.Substring(0,tmpIndex);
        }
    }

// the property editor hands us this string when it cannot read the Serf.config file
if( ezineID.Equals("You must first set the path to the Serf.config file") )
    {
    // Stops before any state lookup or cookie refresh until a real ezine is chosen in the
    // designer.
    Context.Response.Write("<br>Before you can use this control, you must do two things.");
    Context.Response.Write("<br>First, you must use the control's property editor to set the control's path to the Serf.config file.");
    Context.Response.Write("<br>Then you use the ezine control's property editor to choose an ezine.");
    return;
    }




        // Defaults that remain in effect when no state row is found.
        int iUserID = 0;
        int iUserType = 0;  // four types: guest, student, author, administrator
        int iChosenLevel = 0;   // because no one has the right to occupy more than one role, chosen level equals actual level
        int iCourse = 0;
        int iSyllabus = 0;
        int iEvent = 0;
        int iCalendar = 0;
        int iStyle = 0;
        // we look to see if this request arrives without continuing along an already established state
        Hashtable htStates = u.GetUserStateValuesFromStatesTable(h, Context.Request);
        // A null or empty state table leaves the response holding only the stylesheet link.
        if( (htStates != null) && (htStates.Count > 0) )
            {
            // Each cast must match the boxed type exactly: shorts for the type and level, a long
            // for lTime, ints for the rest. Otherwise unboxing throws InvalidCastException.
            iUserID = ((int)htStates["iUserID"]);
            iUserType = ((short)htStates["iUserType"]);
            iChosenLevel = ((short)htStates["iChosenLevel"]);
            long lLastStateTime = ((long)htStates["lTime"]);
            iCourse = ((int)htStates["iCourse"]);
            iSyllabus = ((int)htStates["iSyllabus"]);
            iEvent = ((int)htStates["iEvent"]);
            iStyle = ((int)htStates["iStyle"]);
            iCalendar = ((int)htStates["iCalendar"]);
            
            // With user id 0 nothing is dispatched, logged or flushed.
            if( iUserID != 0 )
                {
                // for any new request, we track these attributes, so we know how to interpret the result of the session
                h.Add("ID",iUserID);
                h.Add("Course",iCourse);
                h.Add("Type",iUserType);
                h.Add("Level",iChosenLevel);
                h.Add("SerfControl",true);        // used by logging
                h.Add("HttpRequest",Context.Request);
                h.Add("HttpContext",Context);
                JavaDate dateSessionBeginTime = new JavaDate();
                h.Add("SessionBeginTime",dateSessionBeginTime);
                // UniqueID doubles as the prefix of posted form keys that carry this control's
                // commands, such as "Ezine1:ListEzineContents".
                string sUniqueID = this.UniqueID;
                h.Add("UniqueID",sUniqueID);
                // Set from a "#name" suffix on ViewEzineFolder or to "Bookmark" after
                // deleteEzineIssue. When non-empty, a jump script is queued before logging.
                string sBookmark = "";

                // designers of new components that are loaded at run-time must, for each page, call
                // u.appendHtmlWriteJavascriptJumpToBookmarkScript(sBookmark);
                // for whatever sBookmark they want the user's machine to scroll to.

                // key components of the .NET HTTP header are place into the hashtable h
                string sIPAddress = Context.Request.UserHostAddress;

                // we update the state info
                States oStates = new States();
                // The returned value is written into the TOKEN cookie below, so the cookie always
                // matches this newest state record.
                long lTime
                     = oStates.recordStateInfo(iUserID,
                                               sIPAddress,
                                               iUserType,
                                               iChosenLevel,
                                               iCourse,
                                               iSyllabus,
                                               iEvent,
                                               iCalendar,
                                               iStyle,
                                               h);
                // and refresh the state cookie
                HttpCookie oStateCookie  = new HttpCookie("TOKEN",lTime.ToString());
                // TimeSpan(0,0,m,0) means m minutes, so the persistent cookie lasts c.iCookieTime
                // minutes. With bRamCookies set, the cookie has no Expires and ends with the
                // browser session.
                if( !(c.bRamCookies) )
                    {
                    oStateCookie.Expires=DateTime.Now.Add(new TimeSpan(0,0,c.iCookieTime,0));
                    }
                Context.Response.AppendCookie(oStateCookie);
                // ensure that it gets displayed fresh
                Context.Response.ExpiresAbsolute = System.DateTime.Now;

                // confirm visitor has the access privileges necessary for this operation
                bool bRefuseAccess 
                     = u.RefuseAccessBasedOnRole(c.PRIVILEGE_READ_TOPIC_IN_AFFINITY_DISCUSSION,
                                   iUserType,
                                   true,
                                   h,
                                   python_intermediate_output);
                // Refusal skips only the dispatch. The bookmark, history and flush steps still run
                // and write whatever the access check appended.
                if( !bRefuseAccess)
                    {
                    Affinity oApp = new Affinity();

                    // any command from the form that names one of the UniqueID commands overrides
                    // the possibly-present command in the URL
                    if(sCommandFromForm.Length==0)
                        {
                        // Runs only if RaisePostBackEvent set nothing. Posted keys are scanned
                        // without a break, so the last key beginning with "UniqueID:" decides the
                        // command; null keys are skipped.
                        string tmpCommandID = this.UniqueID + ":";
                        for(int i=0; i < (Context.Request.Form.Count); i++)
                            {
                            string tmpKeyString;
                            tmpKeyString = (String)(Context.Request.Form).GetKey(i);
                            if(tmpKeyString != null)
                                {
                                if(tmpKeyString.StartsWith(tmpCommandID))
                                    {
                                    sCommandFromForm = tmpKeyString.Substring(tmpCommandID.Length);
                                    }
                                }
                            }
                        }



                    // Order matters, because StartsWith accepts any longer string with the same
                    // prefix. A new command that shares a prefix with an earlier branch would be
                    // caught by that branch. "UploadToEzine" is matched exactly before
                    // "UploadToEzine." is tried by prefix.
                    if( (sCommandFromForm.StartsWith("ListEzineContents")) )
                        {
                        oApp.ViewEzineTableOfContents(false,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("UploadToEzine") )
                        {
                        // The multipart-form script is appended to the list ahead of the upload
                        // menu, so it is written before the menu's HTML. The other upload and edit
                        // forms below do the same.
                        u.appendHtmlWriteJavascriptMultipartFormScript(h,python_intermediate_output);
                        oApp.DisplayUploadToEzineMenu(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("UploadToEzine.") )
                        {
                        // The offset 14 is the length of "UploadToEzine."; the remainder is the
                        // folder id, passed on as a string.
                        string sEzineFolderID = sCommandFromForm.Substring(14);
                        u.appendHtmlWriteJavascriptMultipartFormScript(h,python_intermediate_output);
                        oApp.DisplayUploadToEzineFolderForm(sEzineFolderID,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("uploadToEzineFolder") )
                        {
                        // The lower-case command acts on the submitted upload form that the
                        // capitalised commands display.
                        oApp.UploadToEzineFolder(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("UploadToNewEzineSubfolder.") )
                        {
                        // The offset 26 is the length of "UploadToNewEzineSubfolder."; what
                        // follows is the parent folder id.
                        string sParentFolderID = sCommandFromForm.Substring(26);
                        u.appendHtmlWriteJavascriptMultipartFormScript(h,python_intermediate_output);
                        oApp.DisplayUploadToNewEzineSubfolderForm(sParentFolderID,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("SortEzineByDate") )
                        {
                        // The sort commands use the derived ezine id as an int, -1 when none was
                        // found.
                        oApp.SortEzineByDate(Convert.ToInt32(sOptionalEzineID),true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("SortEzineByAuthor") )
                        {
                        oApp.SortEzineByAuthor(Convert.ToInt32(sOptionalEzineID),true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("SearchEzine") )
                        {
                        // StartsWith is case-sensitive, so "searchEzine" does not fall into this
                        // branch and reaches the exact match below.
                        oApp.DisplaySearchAffinityEzineForm(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("searchEzine") )
                        {
                        oApp.SearchAffinityEzine(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("UploadToNewEzineFolder") )
                        {
                        u.appendHtmlWriteJavascriptMultipartFormScript(h,python_intermediate_output);
                        oApp.DisplayUploadToNewEzineFolderForm(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("uploadToNewEzineFolder") )
                        {
                        oApp.UploadToNewEzineFolder(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("ViewEzineFolder") )
                        {
                        // Parses "ViewEzineFolder<group>.<folder>.<page>[#<bookmark>]": the group
                        // sits directly after the 15-character prefix, up to the first period. For
                        // "ViewEzineFolder2.7.40#Bookmark" this gives group "2", folder "7", page
                        // "40" and bookmark "Bookmark". With one period only the group is set;
                        // with none all three stay "-1".
                        string sGroupIDNumber = "-1";
                        string sFolderIDNumber = "-1";
                        string sPageIDNumber = "-1";
                        int indexPeriode;
                        indexPeriode = sCommandFromForm.IndexOf(".");
                        if( indexPeriode != -1 )
                            {
                            sGroupIDNumber=sCommandFromForm.Substring(15,(indexPeriode-15));
                            int indexPeriode2;
                            indexPeriode2 = sCommandFromForm.IndexOf(".",indexPeriode+1);
                            if( indexPeriode2 != -1 )
                                {
                                sFolderIDNumber=sCommandFromForm.Substring(indexPeriode+1,(indexPeriode2-(indexPeriode+1)));
                                sPageIDNumber = sCommandFromForm.Substring(indexPeriode2+1);
                                int indexPound = sPageIDNumber.IndexOf("#");
                                if( indexPound != -1 )
                                    {
                                    sBookmark = sPageIDNumber.Substring(indexPound+1);
                                    sPageIDNumber = sPageIDNumber.Substring(0,indexPound);
                                    }
                                }
                            }
                        // A non-numeric or empty part makes Convert.ToInt32 throw FormatException
                        // out of Render.
                        oApp.ViewEzineFolder(Convert.ToInt32(sGroupIDNumber),
                                              Convert.ToInt32(sFolderIDNumber),
                                              Convert.ToInt32(sPageIDNumber),
                                              true,
                                              h,
                                              python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("DeleteEzineIssue.") )
                        {
                        // The offset 17 is the length of "DeleteEzineIssue.". This branch shows
                        // the confirmation form, and deleteEzineIssue#Bookmark performs the
                        // deletion.
                        string sTopicIDNumber = sCommandFromForm.Substring(17);
                        oApp.DisplayDeleteEzineIssueAreYouSureForm(sTopicIDNumber,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("deleteEzineIssue#Bookmark") )
                        {
                        oApp.DeleteEzineIssue(true,h,python_intermediate_output);
                        // Queues a jump to the "Bookmark" anchor once the issue is deleted.
                        sBookmark = "Bookmark";
                        }
                    else if( sCommandFromForm.StartsWith("EditEzineIssue.") )
                        {
                        // The offset 15 is the length of "EditEzineIssue.". The multipart script
                        // precedes the edit form as it does for uploads.
                        string sTopicID = sCommandFromForm.Substring(15);
                        u.appendHtmlWriteJavascriptMultipartFormScript(h,python_intermediate_output);
                        oApp.DisplayEditEzineIssueForm(sTopicID,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("editEzineIssue") )
                        {
                        oApp.EditEzineIssue(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("SendToSomeEzineIssue.") )
                        {
                        // "Some" and "All" share DisplaySendEzineViaEmailForm and differ only in
                        // the second argument (false vs true). The offsets 21 and 20 are their
                        // prefix lengths.
                        string sTopicID = sCommandFromForm.Substring(21);
                        oApp.DisplaySendEzineViaEmailForm(sTopicID,false,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("SendToAllEzineIssue.") )
                        {
                        string sTopicID = sCommandFromForm.Substring(20);
                        oApp.DisplaySendEzineViaEmailForm(sTopicID,true,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("sendEzineToAffinityGroup") )
                        {
                        // Matched by prefix, so anything appended after "sendEzineToAffinityGroup"
                        // still reaches this send.
                        oApp.SendEzineToAffinityGroup(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("DeleteEzineFolder.") )
                        {
                        // The offset 18 is the length of "DeleteEzineFolder."; the folder id is
                        // passed on as a string.
                        string sFolderIDNumber = sCommandFromForm.Substring(18);
                        oApp.DisplayDeleteEzineFolderAreYouSureForm(sFolderIDNumber,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("deleteEzineFolder#Bookmark") )
                        {
                        // Sets no bookmark, unlike deleteEzineIssue, so no jump script is queued
                        // after a folder deletion.
                        oApp.DeleteEzineFolder(true,h,python_intermediate_output);
                        }
                    else
                        {
                        // An empty or unmatched command, such as on a first visit, enters the
                        // ezine named by the derived id, which is passed as a string.
                        oApp.EnterAffinityEzine(sOptionalEzineID,true,h,python_intermediate_output);
                        }
                    }
                    // end of if( visitor has proper access privileges )

                    if( sBookmark.Length > 0 )
                        {
                        // Placed after the dispatch so that bookmarks set by ViewEzineFolder or
                        // deleteEzineIssue take effect.
                        u.appendHtmlWriteJavascriptJumpToBookmarkScript(sBookmark,h,python_intermediate_output);
                        }

                    History oHistory = new History();
                    // History sees the complete h, and anything it appends still goes out in the
                    // flush below.
                    oHistory.logThisRequestIntoHistory(h,python_intermediate_output);

                // Fragments are written in the order they were appended, directly to
                // Context.Response. The list and h are then emptied.
                for( int i = 0;i<python_intermediate_output.Count;i++)
                    {
                    s = (String)python_intermediate_output[i];
                    Context.Response.Write(s);
                    }
                python_intermediate_output.Clear();
                h.Clear();

            }
            // end of do standard visitor tracking stuff if he has a cookie
        }
            // end of if he has a cookie
        }

        protected virtual void OnClick(EventArgs e)
        {
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // Called by ASP.NET before Render on a postback to this control. The command is read
            // from the __EVENTARGUMENT form field and overrides the form-key scan.
            sCommandFromForm = Page.Request.Form["__EVENTARGUMENT"];
            OnClick(EventArgs.Empty);
        }







        /// <summary>
        /// Supported and exclusive standard values make the designer show a closed dropdown of
        /// ezines.
        /// </summary>
        public class EzineIDConverter: StringConverter 
        {
            public override bool GetStandardValuesSupported
                   (ITypeDescriptorContext context) 
            {
                return true;
            }
            public override bool GetStandardValuesExclusive
                   (ITypeDescriptorContext context) 
            {
                return true;
            }
            /// <summary>
            /// Rebuilt on each GetStandardValues call.
            /// </summary>
            TypeConverter.StandardValuesCollection realEzineIDs = null;

            public override TypeConverter.StandardValuesCollection GetStandardValues
                   (ITypeDescriptorContext context) 
            {

        ArrayList al = new ArrayList();

        Hashtable htRBAL = new Hashtable();
        Utility u = new Utility();




// make sure we can connect
string psp = c.sControlsPathToSerfConfig;
// Uses the path last stored by PathToSerfConfigFile to set c.sSqlConnectionString before querying.
c.sSqlConnectionString = u.GetForDesignerSqlConnectionStringFromSerfConfig(psp);


        // Any exception adds the placeholder entry after whatever rows were already listed. If
        // that entry is chosen, Render prints setup instructions.
        try
            {
                //  do this action
                String str_cmd = "select * from EzineIndex order by EzineID";
                SqlDataReader drArticles = u.SubmitSqlExecuteReader(str_cmd,true,htRBAL);

                // A null reader gives a single entry without a period, so Render's derived id
                // remains "-1".
                if( drArticles == null )
                    {
                    al.Add("no ezines exist yet");
                    }
                else
                    {

                while(drArticles.Read())
                    {
                    // Entries look like "7. Spring"; Render recovers "7" as the text before the
                    // first period.
                    int iArticleID = (int)drArticles["EzineID"];
                    String str_title = (String)drArticles["Title"];
                    // A null title yields an entry such as "7. ".
                    if(str_title != null)
                        {
                        str_title = str_title.Trim();
                        }
                    else
                        {
                        str_title = "";
                        }
                    String str_out = iArticleID + ". " + u.ConvertHtmlHexCodesToChars(str_title,false);
                    al.Add(str_out);
                    }

                    drArticles.Close();
                    }
                
            }
            catch
                {
                // preview editor found a serf database, but the Serf.config file didn't exist, presumably because
                // an unprimed machine hasn't yet called the GenerateSerfDotConfigForm onValidate precondition
                // to the editForm method
                al.Add("You must first set the path to the Serf.config file");
                }

        realEzineIDs = new TypeConverter.StandardValuesCollection(al);
        return realEzineIDs;
           }
        
        }

    }

}
