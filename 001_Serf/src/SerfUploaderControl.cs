/*
 * Lets a signed-in user upload files to public Web space through an ASP.NET control, and supplies
 * a fixed design-time view. Render follows the same path as the library control: restore user
 * state, record a new state and TOKEN cookie, check the role, then pick a command from the
 * postback argument or a posted form key. Each command calls SystemRequest methods with one output
 * list, also kept in htStates as "RBAL", whose entries are written in order at the end.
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

namespace Serf {
//
// Serf Uploader designer.
//
public class SerfUploaderDesigner: System.Web.UI.Design.ControlDesigner {
    /// <summary>
    /// Calls the utility's skeletal-config step, then returns a fixed HTML description box for the
    /// design surface.
    /// </summary>
    public override String GetDesignTimeHtml() {
        Utility utility = new Utility();
        utility.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
        
        String s = "";
        s += "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" ";
        s += "bgcolor=\"#F0F8FF\">";
        s += "<tr>";
        s += "<td>";
        s += "<img src=\"Library.bmp\">&nbsp;";
        s += "<b>Serf Uploader</b> lets an authenticated user upload a file into public Web space and manage their folder of uploaded public Web files.";
        s += "</td>";
        s += "</tr>";
        
        s += "</table>";
        return s;
    }
}
//
// Display an uploader control.
//
[
ToolboxData("<{0}:Uploader runat=server></{0}:Uploader>"),
Description("Serf Uploader control."),
Designer(typeof(SerfUploaderDesigner))
]
public class Uploader: Control, IPostBackEventHandler {
    /// <summary>
    /// Command for this request, set by RaisePostBackEvent or found by Render among the posted form
    /// keys.
    /// </summary>
    private String sCommandFromForm = "";
    //
    // Render the control onto a Web page.
    //
    protected override void Render(HtmlTextWriter output) {
        // The stylesheet link is written every time; everything after it needs stored user state.
        Utility utility = new Utility();
        String html = "";
        utility.setDefaultSerfWebDirectory(Context);
        html = "<LINK REL=stylesheet HREF=\"" + c.sSerfWebDirectoryURL + "Serf.css\" TYPE=\"text/css\">\r";
        Context.Response.Write(html);
        // Automatically generate the JavaScript postback code that calls serfEventSource.RaisePostBackEvent
        // with the text of the arguement passed to it by this function.
        html = Page.GetPostBackClientHyperlink(this, "whatever");
        
        // Create cross-thread request state mechanism.
        Hashtable htStates = new Hashtable();
        // Shared output list for this request, also reachable by helpers as htStates["RBAL"].
        ArrayList alPreludeBufferAndList = new ArrayList(512);
        htStates.Remove("RBAL");
        htStates.Add("RBAL", alPreludeBufferAndList);
        
        int iUserID = 0;
        int iType = 0;
        int iChosenLevel = 0;
        long lTime = 0;
        int iCourse = 0;
        int iSyllabus = 0;
        int iEvent = 0;
        int iStyle = 0;
        int iCalendar = 0;
        // A null or empty table ends rendering silently. iUserType and iChosenLevel must unbox as
        // short and lTime as long, or the cast throws.
        Hashtable htUserState = utility.GetUserStateValuesFromStatesTable(htStates, Context.Request);
        if (htUserState != null) {
            if (htUserState.Count > 0) {
                iUserID = (int)htUserState["iUserID"];
                iType = (short)htUserState["iUserType"];
                iChosenLevel = (short)htUserState["iChosenLevel"];
                lTime = (long)htUserState["lTime"];
                iCourse = (int)htUserState["iCourse"];
                iSyllabus = (int)htUserState["iSyllabus"];
                iEvent = (int)htUserState["iEvent"];
                iStyle = (int)htUserState["iStyle"];
                iCalendar = (int)htUserState["iCalendar"];
                // Only a nonzero user ID gets past this check; a zero ID writes the refusal
                // message to the output writer instead.
                if (iUserID!=0) {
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
                    // The returned state ID becomes the TOKEN cookie value.
                    long lStateID = states.recordStateInfo(iUserID, sMyIpAddress, iType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, htStates);
                    
                    HttpCookie cookieSfUser = new HttpCookie("TOKEN", lStateID.ToString());
                    // Unless c.bRamCookies is set, the cookie persists for c.iCookieTime minutes,
                    // so 30 gives an expiry half an hour from now; otherwise it is a
                    // browser-session cookie.
                    if (!c.bRamCookies) {
                        DateTime dtExpiration = System.DateTime.Now;
                        TimeSpan tsInSixMonths = new TimeSpan(0, 0, c.iCookieTime, 0);
                        cookieSfUser.Expires = dtExpiration.Add(tsInSixMonths);
                    }
                    Context.Response.AppendCookie(cookieSfUser);
                    // Immediate expiry stops browsers from reusing a cached copy of this page.
                    Context.Response.ExpiresAbsolute = System.DateTime.Now;
                    
                    // True means refused; the bookmark, history and write steps still run with
                    // whatever the check added to the list.
                    bool bAbortBecauseNotAuthorized = utility.RefuseAccessBasedOnRole(c.PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_LIBRARY, iType, true, htStates, alPreludeBufferAndList);
                    if (!bAbortBecauseNotAuthorized) {
                        // Without a postback command, takes the text after UniqueID + ":" in a
                        // posted form key; if several keys match, the last one wins.
                        if (sCommandFromForm.Length == 0) {
                            String sSearchFor = UniqueID + ":";
                            for (int i = 0; i < Context.Request.Form.Count; i++) {
                                String sThis = Context.Request.Form.GetKey(i);
                                if (sThis != null) {
                                    if (sThis.StartsWith(sSearchFor)) {
                                        sCommandFromForm = sThis.Substring(sSearchFor.Length);
                                    }
                                }
                            }
                        }
                        // CompareTo returning 0 requires the whole string to equal
                        // "WebsiteInspect#WebsiteInspect", while the next branch only needs the
                        // prefix. Both branches show the upload form again after their action and
                        // set a bookmark naming that section.
                        if (sCommandFromForm.CompareTo("WebsiteInspect#WebsiteInspect") == 0) {
                            SystemRequest systemRequest = new SystemRequest();
                            systemRequest.WebsiteInspect(true, htStates, alPreludeBufferAndList);
                            utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                            systemRequest.displayWebsiteUploadForm(true, htStates, alPreludeBufferAndList);
                            sWhatPageIUsedToGetHere = "WebsiteInspect";
                        } else if (sCommandFromForm.StartsWith("websiteUpload#WebsiteUpload")) {
                            SystemRequest systemRequest = new SystemRequest();
                            // Runs the upload, then adds the multipart script before the form is
                            // displayed again.
                            systemRequest.websiteUpload(true, htStates, alPreludeBufferAndList);
                            utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                            systemRequest.displayWebsiteUploadForm(true, htStates, alPreludeBufferAndList);
                            sWhatPageIUsedToGetHere = "WebsiteUpload";
                        } else {
                            // Any other command, including an empty one, just shows the form with
                            // its multipart script first and sets no bookmark.
                            SystemRequest systemRequest = new SystemRequest();
                            utility.appendHtmlWriteJavascriptMultipartFormScript(htStates, alPreludeBufferAndList);
                            systemRequest.displayWebsiteUploadForm(true, htStates, alPreludeBufferAndList);
                        }
                    }
                    // Only the two named commands above set this value.
                    if (sWhatPageIUsedToGetHere.Length > 0) {
                        utility.appendHtmlWriteJavascriptJumpToBookmarkScript(sWhatPageIUsedToGetHere, htStates, alPreludeBufferAndList);
                    }
                    History history = new History();
                    // History is logged before the write, so its additions are included.
                    history.logThisRequestIntoHistory(htStates, alPreludeBufferAndList);
                    // Entries are written in list order, and each must be a string.
                    for(int iPage=0; iPage<alPreludeBufferAndList.Count; iPage++) {
                        html = (String)alPreludeBufferAndList[iPage];
                        Context.Response.Write(html);
                    }
                    // Both are cleared after writing, so nothing carries past this request.
                    alPreludeBufferAndList.Clear();
                    htStates.Clear();
                } else {
                    output.Write("Unauthenticated users cannot upload files.");
                }
            }
        }
    }
    //
    // Register event handler delegate for Click event.
    //
    private EventHandler d;
    public event EventHandler Click
    {
        // Synchronized locks the instance around each add and remove on d.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add {
            d += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove {
            d -= value;
        }
    }
    //
    // Hook for the Click event; does nothing by default.
    //
    protected virtual void OnClick(EventArgs e) {
    }
    //
    // RaisePostBackEvent() - called when the ASP.NET Web page receives an HTTP POST.
    //    Stores the posted event argument as the command to run and calls OnClick.
    //
    public void RaisePostBackEvent(String eventArgument) {
        // This runs before Render, so the command stored here makes Render skip the form-key scan;
        // it is read from the posted __EVENTARGUMENT field.
        sCommandFromForm = Page.Request.Form["__EVENTARGUMENT"];
        OnClick(EventArgs.Empty);
    }
}
}
