/*
 * Renders a threaded discussion forum inside an ASP.NET page for a visitor whose stored state is
 * found through Utility.GetUserStateValuesFromStatesTable. Render writes the stylesheet link,
 * loads the visitor's state, refreshes the TOKEN cookie and checks the read privilege. It then
 * hands a command string to exactly one Affinity forum method and writes out everything those
 * methods appended to a shared ArrayList. The command comes from RaisePostBackEvent, which ASP.NET
 * calls before Render on a postback, or else from a posted form key that begins with the control's
 * UniqueID. At design time DiscussionIDConverter fills the DiscussionID dropdown with "id. title"
 * entries from ThreadedForumIndex, and Render later reads the numeric id back out of the chosen
 * entry.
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
    Description("Serf Forum control."),
    ToolboxData("<{0}:DiscussionForum runat=server></{0}:DiscussionForum>"),
    Designer(typeof(SerfDiscussionForumDesigner))]
    public class DiscussionForum : System.Web.UI.Control, IPostBackEventHandler
    {
        /// <summary>
        /// Command for this request. It stays empty when there is no postback event and no matching
        /// form key, and an empty command sends Render to EnterAffinityForum.
        /// </summary>
        string sCommandFromForm = "";
        private string sPathToSerfConfig = "";
        /// <summary>
        /// Starts as the same placeholder text that the converter returns when it cannot read
        /// Serf.config. A control whose discussion was never chosen therefore makes Render print
        /// setup instructions and stop.
        /// </summary>
        private string discussionID = "You must first set the path to the Serf.config file";

        [   Category("Misc"),
            Bindable(true),
            Browsable(true),
            Description("Path to the Serf.config file, which connects this control to a Serf database"),
        ]
        public string PathToSerfConfigFile
        {
            // Both accessors copy the path into c.sControlsPathToSerfConfig, which
            // DiscussionIDConverter.GetStandardValues reads to find the database. The dropdown
            // depends on this property having been read or set first.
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
        /// The TypeConverter attribute limits the property grid to the entries built by
        /// DiscussionIDConverter, each shaped "id. title".
        /// </summary>
        [   Category("Misc"),
            Bindable(true),
            Browsable(true),
            Description("ID of the threaded discussion to be displayed"),
            TypeConverter(typeof(DiscussionIDConverter)),
        ]
        public string DiscussionID
        {
            get
            {
                return discussionID;
            }
            set
            {
                discussionID = value;
            }
        }

// we define our own Click event so we can tell when some visitor has
// clicked somewhere on us
                                             
        private EventHandler ClickEventDelegate;
        /// <summary>
        /// The custom accessors combine and remove handlers under an instance lock
        /// (MethodImplOptions.Synchronized), so subscribers on different threads cannot overwrite
        /// each other's delegates.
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

// Runs before c.sSerfWebDirectoryURL is read to build the stylesheet link. The link is written
// before any early return, so every render emits it.
u.setDefaultSerfWebDirectory(Context);
s = "<LINK REL=stylesheet HREF=\"" + c.sSerfWebDirectoryURL + "Serf.css\" TYPE=\"text/css\">\r";
Context.Response.Write(s);


// Requests this control's postback hyperlink from the page, which also has the page register its
// postback script. That script is what routes a click back to RaisePostBackEvent with an
// __EVENTARGUMENT value.
s = Page.GetPostBackClientHyperlink(this,"whatever");

// h carries per-request context to every helper. Under "RBAL" it holds the same ArrayList that the
// helpers append HTML to, and that list is flushed in order at the end. Hashtable.Add throws on a
// duplicate key, which the Remove rules out.
Hashtable h = new Hashtable();
ArrayList python_intermediate_output = new ArrayList(512);
h.Remove("RBAL");
h.Add("RBAL",python_intermediate_output);

// Derives the numeric forum id from DiscussionID: the text before the first period, used only when
// no space comes before that period. For "12. Math" the period is at 2 and the space at 3, giving
// "12". "no forums exist yet" has no period, so it stays "-1".
string sOptionalForumID = "-1";
int tmpIndex = discussionID.IndexOf(".");
int tmpIndex2 = discussionID.IndexOf(" ");
if( tmpIndex != -1 )
    {
    if( (tmpIndex2 == -1) || (tmpIndex2 > tmpIndex) )
        {
        sOptionalForumID = discussionID.Substring(0,tmpIndex);
        }
    }

// the property editor hands us this string when it cannot read the Serf.config file
if( discussionID.Equals("You must first set the path to the Serf.config file") )
    {
    // Returns before any state lookup, so no cookie, history entry or forum output is produced
    // until a real discussion is chosen.
    Context.Response.Write("<br>Before you can use this control, you must do two things.");
    Context.Response.Write("<br>First, you must use the control's property editor to set the control's path to the Serf.config file.");
    Context.Response.Write("<br>Then you use the discussion forum control's property editor to choose a discussion.");
    return;
    }





        // Defaults for the visitor's state. They are replaced only when the States lookup returns
        // a non-empty table.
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
        // When the lookup returns null or an empty table, Render ends here with only the
        // stylesheet link written: no cookie refresh and no forum output.
        if( (htStates != null) && (htStates.Count > 0) )
            {
            // Unboxing needs the exact stored type. iUserType and iChosenLevel must be boxed
            // shorts, lTime a long and the rest ints, or the cast throws InvalidCastException.
            iUserID = ((int)htStates["iUserID"]);
            iUserType = ((short)htStates["iUserType"]);
            iChosenLevel = ((short)htStates["iChosenLevel"]);
            long lLastStateTime = ((long)htStates["lTime"]);
            iCourse = ((int)htStates["iCourse"]);
            iSyllabus = ((int)htStates["iSyllabus"]);
            iEvent = ((int)htStates["iEvent"]);
            iStyle = ((int)htStates["iStyle"]);
            iCalendar = ((int)htStates["iCalendar"]);
            

            // A zero user id skips all tracking, dispatch and output, just like a missing state
            // row.
            if( iUserID != 0 )
                {
                // for any new request, we track these attributes, so we know how to interpret the result of the session
                h.Add("ID",iUserID);
                // The Affinity, Utility and History calls below read these keys from h. Each key
                // is added once per render, because Hashtable.Add throws on a repeat.
                h.Add("Course",iCourse);
                h.Add("Type",iUserType);
                h.Add("Level",iChosenLevel);
                h.Add("SerfControl",true);        // used by logging
                h.Add("HttpRequest",Context.Request);
                h.Add("HttpContext",Context);
                JavaDate dateSessionBeginTime = new JavaDate();
                h.Add("SessionBeginTime",dateSessionBeginTime);
                // UniqueID is also the prefix of posted form keys that carry commands for this
                // control, e.g. "DiscussionForum1:ListDiscussionTopics".
                string sUniqueID = this.UniqueID;
                h.Add("UniqueID",sUniqueID);
                // Filled from a "#name" suffix on a ViewThread command, or set to "Bookmark" after
                // a delete or censure. When it is non-empty, a jump-to-bookmark script is queued
                // before the flush.
                string sBookmark = "";

                // designers of new components that are loaded at run-time must, for each page, call
                // u.appendHtmlWriteJavascriptJumpToBookmarkScript(sBookmark);
                // for whatever sBookmark they want the user's machine to scroll to.

                // key components of the .NET HTTP header are place into the hashtable h
                string sIPAddress = Context.Request.UserHostAddress;

                // we update the state info
                States oStates = new States();
                // The value returned by recordStateInfo becomes the TOKEN cookie's value, so the
                // cookie always carries the time of this latest state record.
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
                // Without RAM cookies the cookie persists for c.iCookieTime minutes:
                // TimeSpan(0,0,m,0) is days, hours, minutes, seconds, so 30 gives 30 minutes. With
                // bRamCookies set, no Expires is given and the cookie lasts only for the browser
                // session.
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
                // A refused visitor gets no forum output. The bookmark step, history logging and
                // the flush below still run, so whatever RefuseAccessBasedOnRole appended to the
                // list is shown.
                if( !bRefuseAccess)
                    {
                    Affinity oApp = new Affinity();

                    // any command from the form that names one of the UniqueID commands overrides
                    // the possibly-present command in the URL
                    if(sCommandFromForm.Length==0)
                        {
                        // Runs only when RaisePostBackEvent supplied nothing. Every posted key is
                        // checked, null keys and other controls' keys are skipped, and with no
                        // break the last key starting with "UniqueID:" wins. Its remainder becomes
                        // the command.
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




                    // users may access topics by many navigational paths, including:
                    // 1) the URL they directly type in to their browser navigation box -> Default.aspx
                    // 2) the URL they get from browsing the categorical index
                    if( sCommandFromForm.StartsWith("ViewThread.") )
                        {
                        // Parses "ViewThread.<group>.<topic>[#<bookmark>]". For
                        // "ViewThread.3.17#Bookmark" the periods sit at 10 and 12, giving group
                        // "3", topic "17" and bookmark "Bookmark". With fewer than two periods
                        // both ids stay "-1" and are passed as -1.
                        string sGroupIDNumber = "-1";
                        string sTopicIDNumber = "-1";
                        int indexPeriode;
                        indexPeriode = sCommandFromForm.IndexOf(".");
                        if( indexPeriode != -1 )
                            {
                            int indexPeriode2;
                            indexPeriode2 = sCommandFromForm.IndexOf(".",indexPeriode+1);
                            if( indexPeriode2 != -1 )
                                {
                                sGroupIDNumber=sCommandFromForm.Substring(indexPeriode+1,(indexPeriode2-(indexPeriode+1)));
                                sTopicIDNumber = sCommandFromForm.Substring(indexPeriode2+1);
                                int indexPound = sTopicIDNumber.IndexOf("#");
                                if( indexPound != -1 )
                                    {
                                    sBookmark = sTopicIDNumber.Substring(indexPound+1);
                                    sTopicIDNumber = sTopicIDNumber.Substring(0,indexPound);
                                    }
                                }
                            }

                        // A non-numeric group or topic makes Convert.ToInt32 throw FormatException
                        // out of Render.
                        oApp.ViewThread(Convert.ToInt32(sGroupIDNumber),
                                              Convert.ToInt32(sTopicIDNumber),
                                              true,
                                              h,
                                              python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("ListDiscussionTopics") )
                        {
                        // The two list commands differ only in the third flag passed to
                        // ViewThreadedForumTableOfContents (true for topics, false for the index).
                        // Both use the forum id derived from DiscussionID, -1 when none was found.
                        oApp.ViewThreadedForumTableOfContents(false,false,true,true,Convert.ToInt32(sOptionalForumID),true,
                             h,
                             python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("ListDiscussionIndex") )
                        {
                        oApp.ViewThreadedForumTableOfContents(false,false,false,true,Convert.ToInt32(sOptionalForumID),true,
                             h,
                             python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("SortDiscussionByDate") )
                        {
                        oApp.SortDiscussionByDate(Convert.ToInt32(sOptionalForumID),true,
                             h,
                             python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("SortDiscussionByAuthor") )
                        {
                        oApp.SortDiscussionByAuthor(Convert.ToInt32(sOptionalForumID),true,
                             h,
                             python_intermediate_output);
                        }



                    else if( sCommandFromForm.Equals("SearchDiscussion") )
                        {
                        // Case matters here. Capitalised commands such as SearchDiscussion display
                        // a form, while lower-case ones such as searchDiscussion act on that
                        // form's submission.
                        oApp.DisplaySearchDiscussionForm(Convert.ToInt32(sOptionalForumID),true,
                             h,
                             python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("searchDiscussion") )
                        {
                        oApp.SearchDiscussionForum(true, h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("RespondToForum.") )
                        {
                        // Each Substring offset equals the length of its prefix ("RespondToForum."
                        // is 15 characters, "CreateForumSubtopic." is 20). Renaming a prefix means
                        // changing its offset too.
                        string sTopicID = sCommandFromForm.Substring(15);

                        oApp.DisplayRespondToForumForm(Convert.ToInt32(sTopicID),true,false,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("CreateForumSubtopic.") )
                        {
                        string sTopicID = sCommandFromForm.Substring(20);

                        // Makes the same call as RespondToForum except that the third argument is
                        // true.
                        oApp.DisplayRespondToForumForm(Convert.ToInt32(sTopicID),true,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("StartDiscussionThread") )
                        {
                        oApp.DisplayStartDiscussionThreadForm(true,h,python_intermediate_output);
                        }

                    // rapid reaction response by educator to student
                    else if( sCommandFromForm.StartsWith("EditThreadedForumMessage.") )
                        {
                        string sTopicID = sCommandFromForm.Substring(25);
                        // The topic id is passed on as a string, not converted to an int as in the
                        // view commands.
                        oApp.DisplayEditThreadedForumMessageForm(sTopicID,true,h,python_intermediate_output);
                        }

                    else if( sCommandFromForm.Equals("respondToForum#Bookmark") )
                        {
                        // The "#Bookmark" commands handle submitted reply, subtopic, edit, delete
                        // and censure forms. The suffix is part of the exact string being matched.
                        oApp.RespondToForum(true,false,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("createForumSubtopic#Bookmark") )
                        {
                        oApp.RespondToForum(true,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("createAffinityForumThread") )
                        {
                        oApp.CreateAffinityDiscussionThread(true,
                            h, python_intermediate_output);
                        }

                    else if( sCommandFromForm.Equals("editThreadedForumMessage#Bookmark") )
                        {
                        oApp.EditThreadedForumMessage(true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.StartsWith("DeleteThreadedForumMessage.") )
                        {
                        string sTopicIDNumber = sCommandFromForm.Substring(27);
                        oApp.DisplayDeleteThreadedForumTopicAreYouSureForm(sTopicIDNumber,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("deleteThreadedForumMessage#Bookmark") )
                        {
                        oApp.DeleteThreadedForumMessage(true,h,python_intermediate_output);
                        // Queues the jump to the "Bookmark" anchor after the deletion, as the
                        // censure branch also does.
                        sBookmark = "Bookmark";
                        }
                    else if( sCommandFromForm.StartsWith("ReplaceThreadedForumMessage.") )
                        {
                        string sTopicID = sCommandFromForm.Substring(28);
                        oApp.DisplayReplaceThreadedForumMessageForm(sTopicID,true,h,python_intermediate_output);
                        }
                    else if( sCommandFromForm.Equals("censureThreadedForumMessage#Bookmark") )
                        {
                        oApp.CensureThreadedForumMessage(true,h,python_intermediate_output);
                        sBookmark = "Bookmark";
                        }

                    // the discussion forum is obviously accessible via Affinity masks
                    else
                        {
                        // Any unrecognised or empty command, including a first visit with no
                        // postback, enters the forum named by the derived id, which is passed here
                        // as a string.
                        oApp.EnterAffinityForum(sOptionalForumID,true,h,python_intermediate_output);
                        }
                    }
                    // end of if( visitor has proper access privileges )

                if( sBookmark.Length > 0 )
                    {
                    // Runs after the command branch so that a bookmark set inside it is honoured.
                    u.appendHtmlWriteJavascriptJumpToBookmarkScript(sBookmark,h,python_intermediate_output);
                    }

                History oHistory = new History();
                // Logging runs before the flush and sees the filled h and list, so anything it
                // appends is written out too.
                oHistory.logThisRequestIntoHistory(h,python_intermediate_output);

                // Writes every queued fragment in order straight to Context.Response, then empties
                // the list and h.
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

        /// <summary>
        /// ASP.NET calls this on a postback aimed at this control, before Render. The command is
        /// read from the __EVENTARGUMENT form field, so it takes precedence over the form-key scan
        /// in Render.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            sCommandFromForm = Page.Request.Form["__EVENTARGUMENT"];
            OnClick(EventArgs.Empty);
        }




        /// <summary>
        /// Design-time converter whose values form an exclusive list, so the property grid shows a
        /// dropdown and accepts only its entries.
        /// </summary>
        public class DiscussionIDConverter: StringConverter 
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
            /// Replaced on every GetStandardValues call; no earlier list is reused.
            /// </summary>
            TypeConverter.StandardValuesCollection realDiscussionIDs = null;

            public override TypeConverter.StandardValuesCollection GetStandardValues
                   (ITypeDescriptorContext context) 
            {

        ArrayList al = new ArrayList();

        Hashtable htRBAL = new Hashtable();
        Utility u = new Utility();




// make sure we can connect
string psp = c.sControlsPathToSerfConfig;
// Reads the path stored through PathToSerfConfigFile and sets c.sSqlConnectionString from it
// before the query runs.
c.sSqlConnectionString = u.GetForDesignerSqlConnectionStringFromSerfConfig(psp);



        // Any exception appends the placeholder text after whatever entries were already added. If
        // the designer picks that entry, Render prints setup instructions.
        try
            {
                //  do this action
                String str_cmd = "select * from ThreadedForumIndex order by ThreadedForumID";
                SqlDataReader drDisc
                     = u.SubmitSqlExecuteReader(str_cmd,true,htRBAL);
                // A null reader yields one entry with no period, which Render turns into forum id
                // -1.
                if( drDisc == null )
                    {
                    al.Add("no forums exist yet");
                    }
                else
                    {
                    while(drDisc.Read())
                        {
                        // Each entry is "id. title", e.g. "12. Math". Render reads the id back as
                        // the text before the first period.
                        int iDiscussionID = (int)drDisc["ThreadedForumID"];
                        String str_title = (String)drDisc["Title"];
                        // A null title becomes empty, giving an entry such as "12. ".
                        if(str_title != null)
                            {
                            str_title = str_title.Trim();
                            }
                        else
                            {
                            str_title = "";
                            }
                        String str_out = iDiscussionID + ". " + u.ConvertHtmlHexCodesToChars(str_title,false);
                        al.Add(str_out);
                        }

                    drDisc.Close();
                    }

                
            }
            catch
                {
                // preview editor found a serf database, but the Serf.config file didn't exist, presumably because
                // an unprimed machine hasn't yet called the GenerateSerfDotConfigForm onValidate precondition
                // to the editForm method
                al.Add("You must first set the path to the Serf.config file");
                }

        realDiscussionIDs = new TypeConverter.StandardValuesCollection(al);
        return realDiscussionIDs;
           }
        
        }

    }

}
