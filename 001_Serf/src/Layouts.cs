/*
 * Builds the home page's HTML by appending string fragments, in document order, to the caller's
 * responseBodyArrayList rather than returning markup. displayMenuOfLayouts writes a dropdown whose
 * option values are layout numbers, and DisplayHtmlLayout takes such a number as a string and
 * emits the matching arrangement. Each layout branch opens the layout and content wrappers, fills
 * its columns by handing the same list to Syllabus and Announcements, and closes its own inner
 * divs, and a shared tail then closes content and layout. Because everything goes into one list,
 * the order of Add calls and delegated calls is the order of the final markup.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf {   //begin namespace

public class Layouts : Utility
{  //begin class Layouts

    public Layouts(){}



    /// <summary>
    /// Writes the layout picker in three steps (begin, one option per layout, conclude) through
    /// inherited helpers that append to responseBodyArrayList. Option values are the strings that
    /// DisplayHtmlLayout compares against.
    /// </summary>
    public void displayMenuOfLayouts( string sMenuName, string sLayoutNumber, Hashtable userHash, ArrayList responseBodyArrayList )
    {   //begin displayMenuOfLayouts()
        BeginHtmlDropdownMenu ( sMenuName, 1, responseBodyArrayList );
        bool isSelected = false;

        // Null, empty or "0" means the classic layout, so classic is the option preselected when
        // no layout is stored.
        if (sLayoutNumber == null || sLayoutNumber.Equals("") || sLayoutNumber.Equals("0"))
            isSelected = true;

        AppendHtmlDropdownMenu( "0", "Serf Classic Layout", isSelected, responseBodyArrayList );

        // Labels are listed in layout order, and an entry's position decides its option value, so
        // inserting one in the middle renumbers every later layout.
        ArrayList arrayList = new ArrayList();
        arrayList.Add( "Index || Announcements" );
        arrayList.Add( "Announcements/Index || Info Panels" );
        

        if (arrayList.Count > 0)
        {
            for(int i=0; i<arrayList.Count; i++)
            {
                isSelected = false;
                // Values start at 1 because 0 is taken by the classic option. With sLayoutNumber
                // "2", the classic option stays unselected, and the loop at i = 1 produces value
                // "2" and marks "Announcements/Index || Info Panels" selected. The menu offers 0
                // to 2, while DisplayHtmlLayout also handles "3".
                int iHomePageLayoutNumber = i + 1;

                if( sLayoutNumber != null && sLayoutNumber.Equals(iHomePageLayoutNumber.ToString()) )
                    isSelected = true;

                string record = (string) arrayList[i];
                AppendHtmlDropdownMenu( iHomePageLayoutNumber.ToString(), record, isSelected, responseBodyArrayList );
            }
        }
        ConcludeHtmlDropdownMenu( responseBodyArrayList );
    }  //end displayMenuOfLayouts()



    /// <summary>
    /// Appends the markup for one home page layout. sHomePageLayout must not be null, since its
    /// Equals is called directly. "1", "2" and "3" each select a branch, and any other value,
    /// including "0", appends only the closing tags at the end.
    /// </summary>
    public void DisplayHtmlLayout( string sHomePageLayout, int iContentsAndAssignmentsPanelMode, int iAnnouncementPanelToOpen, Hashtable userHash, ArrayList responseBodyArrayList )
    {   //begin DisplayHtmlLayout()
        // userHash must hold boxed ints under Syllabus, Course, ID and Level, because a missing
        // key yields null and the unboxing throws. These values feed only the include-file calls.
        int iSyllabusID = (int) userHash["Syllabus"];
        int iCourseID = (int) userHash["Course"];
        int iModuleID = (int) userHash["ID"];
        int iSyllabusLevel = (int) userHash["Level"];
        // Passed unchanged as the folder argument of OutputIncludeFile.
        int iFolderID = -1;
        string sOutput = "";

        if( sHomePageLayout.Equals("1") )
        {   //begin Index page with Announcements
            sOutput = "<div id=\"layout\">\r";
            responseBodyArrayList.Add( sOutput );


            //load the top include file
            string sIncludeFile = "";
            // The top include is optional, and without the key the empty default skips it.
            if( userHash.ContainsKey("HomePageTopInclude") )
              sIncludeFile = (string) userHash["HomePageTopInclude"];

            // A length greater than 1 also skips a one-character name, so the include wrapper div
            // is emitted only when a file is output.
            if( sIncludeFile.Length > 1 )
            {   sOutput = "<div id=\"include\">\r";
                responseBodyArrayList.Add( sOutput );
                OutputIncludeFile( sIncludeFile, iModuleID, iSyllabusLevel, iCourseID, iSyllabusID, iFolderID, iModuleID, iSyllabusLevel, userHash, responseBodyArrayList );
                sOutput = "</div>\r";
                responseBodyArrayList.Add( sOutput );
            }
            

            sOutput = "   <div id=\"content\">\r";
            responseBodyArrayList.Add( sOutput );
            sOutput = "      <div id=\"col1of2\">\r";
            sOutput += "         <div class=\"portletWrapper\">\r";
            sOutput += "            <div class=\"indexTop494\"></div>\r";
            sOutput += "            <div class=\"portlet\">\r";

            responseBodyArrayList.Add( sOutput );
            sOutput = "             <div class=\"assignmentsHeading\"><div class=\"PortletTabImage\"><img src=\"" + c.sSerfWebDirectoryURL + "icon_content_assignment.gif\" border=0 alt=\"Contents and Assignments\"></div><div class=\"PortletTabLabel\">CONTENTS & ASSIGNMENTS</div>";
            // The heading link offers the opposite action: in expand-all mode it points to
            // collapse-all, and in collapse-all or any other mode it points to expand-all. The
            // mode constant is appended straight after "?Home" in the query string.
            if( iContentsAndAssignmentsPanelMode == c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_EXPAND_ALL )
            {   sOutput += "<div class=\"PortletTabControl\"><a href=\"" + c.sMyIPAddress + "/Default.aspx?Home" + c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_COLLAPSE_ALL + "\">Collapse All";
                sOutput += "<img src=\"" + c.sSerfWebDirectoryURL + "icon_collapse_all.gif\" border=0 alt=\"Collapse All\">";
                sOutput += "</a></div>";
            }
            else if( iContentsAndAssignmentsPanelMode == c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_COLLAPSE_ALL )
            {   sOutput += "<div class=\"PortletTabControl\"><a href=\"" + c.sMyIPAddress + "/Default.aspx?Home" + c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_EXPAND_ALL + "\">Expand All";
                sOutput += "<img src=\"" + c.sSerfWebDirectoryURL + "icon_expand_all.gif\" border=0 alt=\"Expand All\">";
                sOutput += "</a></div>";
            }
            else
            {   sOutput += "<div class=\"PortletTabControl\"><a href=\"" + c.sMyIPAddress + "/Default.aspx?Home" + c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_EXPAND_ALL + "\">Expand All";
                sOutput += "<img src=\"" + c.sSerfWebDirectoryURL + "icon_expand_all.gif\" border=0 alt=\"Expand All\">";
                sOutput += "</a></div>";
            }

            // Closes the heading, after which PortletDetailedIndex writes the index into the
            // still-open portlet div, which the next block closes.
            sOutput += "</div>\r";
            responseBodyArrayList.Add( sOutput );
            Syllabus s = new Syllabus();
            s.PortletDetailedIndex( iContentsAndAssignmentsPanelMode, userHash, responseBodyArrayList);

            sOutput = "           </div> <!-- end portlet div -->\r";
            sOutput += "            <div class=\"indexBottom494\"></div>\r";
            sOutput += "         </div> <!-- end portletWrapper div -->\r";
            sOutput += "      </div> <!-- end col1of2 div -->\r";
            responseBodyArrayList.Add( sOutput );

            sOutput = "      <div id=\"col2of2\">\r";
            sOutput += "         <div class=\"portletWrapper\">\r";
            sOutput += "            <div class=\"announcementsTop494\"></div>\r";
            sOutput += "            <div class=\"portlet\">\r";
            responseBodyArrayList.Add( sOutput );
            
            Announcements a = new Announcements();
            // Layouts 1 to 3 pass the same three panel constants and differ only in the two flags
            // and the width: false, false, 496 here; true, false, 386 in layout 2; and false,
            // true, 496 in layout 3.
            a.PortletAnnouncements(c.ANNOUNCEMENT_PANEL_GENERAL, c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN, c.ANNOUNCEMENT_PANEL_SUPPORT, false, false, 496, userHash, responseBodyArrayList);
            
            sOutput = "             </div> <!-- end portlet div -->\r";
            sOutput += "            <div class=\"announcementsBottom494\"></div>\r";
            sOutput += "         </div> <!-- end portletWrapper div -->\r";
            sOutput += "     </div> <!-- end col2of2 div -->\r";
            responseBodyArrayList.Add( sOutput );
        }   //end Index page with Announcements
       
        
        else if( sHomePageLayout.Equals("2") )
        {   //begin Announcements page with Info Panels
            // Layouts 2 and 3 append the Spry collapsible-panel script and stylesheet into the
            // body stream ahead of their layout div.
            sOutput = "\r<script src=\"" + c.sSerfWebDirectoryURL + "SpryAssets/SpryCollapsiblePanel.js\" type=\"text/javascript\"></script>\r";
            responseBodyArrayList.Add( sOutput );
            sOutput = "<link href=\"" + c.sSerfWebDirectoryURL + "SpryAssets/SpryCollapsiblePanel.css\" rel=\"stylesheet\" type=\"text/css\" />\r";
            responseBodyArrayList.Add( sOutput );

            sOutput = "<div id=\"layout\">\r";
            responseBodyArrayList.Add( sOutput );
            
            //load the top include file
            string sIncludeFile = "";
            if( userHash.ContainsKey("HomePageTopInclude") )
              sIncludeFile = (string) userHash["HomePageTopInclude"];

            if( sIncludeFile.Length > 1 )
            {   sOutput = "<div id=\"include\">\r";
                responseBodyArrayList.Add( sOutput );
                OutputIncludeFile( sIncludeFile, iModuleID, iSyllabusLevel, iCourseID, iSyllabusID, iFolderID, iModuleID, iSyllabusLevel, userHash, responseBodyArrayList );
                sOutput = "</div>\r";
                responseBodyArrayList.Add( sOutput );
            }
            
            // This layout widens content to 990px and stacks two 600px portlets in the first
            // column, with announcements on top and the contents index below, separated by a
            // padding div.
            sOutput = "   <div id=\"content\" style=\"width:990px\">\r";
            responseBodyArrayList.Add( sOutput );
            sOutput = "      <div id=\"col1of2\">\r";
            sOutput += "         <div class=\"portletWrapper\">\r";
            sOutput += "            <div class=\"indexTop608\"></div>\r";
            sOutput += "            <div class=\"portlet\" style=\"width:600px\">\r";

            responseBodyArrayList.Add( sOutput );
            
            // The same Announcements instance is reused for the second-column call further down.
            Announcements a = new Announcements();
            a.PortletAnnouncementPanelOnly(620, userHash, responseBodyArrayList);
            
            sOutput = "             </div> <!-- end portlet div -->\r";
            sOutput += "            <div class=\"indexBottom608\"></div>\r";
            sOutput += "            <div class=\"Pad9T\"></div>\r";
            sOutput += "            <div class=\"indexTop608\"></div>\r";
            sOutput += "            <div class=\"portlet\" style=\"width:600px\">\r";
            responseBodyArrayList.Add( sOutput );

            // Unlike layout 1, this heading closes without an expand or collapse link, though
            // iContentsAndAssignmentsPanelMode is still passed to PortletDetailedIndex.
            sOutput = "             <div class=\"assignmentsHeading\"><div class=\"PortletTabImage\"><img src=\"" + c.sSerfWebDirectoryURL + "icon_content_assignment.gif\" border=0 alt=\"Contents and Assignments\"></div><div class=\"PortletTabLabel\">CONTENTS & ASSIGNMENTS</div></div>\r";
            responseBodyArrayList.Add( sOutput );

            Syllabus s = new Syllabus();
            s.PortletDetailedIndex( iContentsAndAssignmentsPanelMode, userHash, responseBodyArrayList);

            sOutput = "           </div> <!-- end portlet div -->\r";
            sOutput += "            <div class=\"indexBottom608\"></div>\r";
            sOutput += "         </div> <!-- end portletWrapper div -->\r";
            sOutput += "      </div> <!-- end col1of2 div -->\r";
            responseBodyArrayList.Add( sOutput );

            sOutput = "      <div id=\"col2of2\">\r";
            sOutput += "         <div class=\"portletWrapper\">\r";
            sOutput += "            <div class=\"announcementsTop374\"></div>\r";
            sOutput += "            <div class=\"portlet\" style=\"width:366px\">\r";
            responseBodyArrayList.Add( sOutput );
            
            a.PortletAnnouncements(c.ANNOUNCEMENT_PANEL_GENERAL, c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN, c.ANNOUNCEMENT_PANEL_SUPPORT, true, false, 386, userHash, responseBodyArrayList);
            
            sOutput = "             </div> <!-- end portlet div -->\r";
            sOutput += "            <div class=\"announcementsBottom374\"></div>\r";
            sOutput += "         </div> <!-- end portletWrapper div -->\r";
            sOutput += "     </div> <!-- end col2of2 div -->\r";
            responseBodyArrayList.Add( sOutput );
        }   //end Announcements page with Info Panels
       
        
        else if( sHomePageLayout.Equals("3") )
        {   //begin Announcements page with Info Panels
            sOutput = "\r<script src=\"" + c.sSerfWebDirectoryURL + "SpryAssets/SpryCollapsiblePanel.js\" type=\"text/javascript\"></script>\r";
            responseBodyArrayList.Add( sOutput );
            sOutput = "<link href=\"" + c.sSerfWebDirectoryURL + "SpryAssets/SpryCollapsiblePanel.css\" rel=\"stylesheet\" type=\"text/css\" />\r";
            responseBodyArrayList.Add( sOutput );

            // Layout 3 has no top include and no contents index. Content is narrowed to 496px, the
            // first column is an empty pair of divs, and only the announcements portlet fills the
            // second column.
            sOutput = "<div id=\"layout\">\r";
            responseBodyArrayList.Add( sOutput );
            sOutput = "   <div id=\"content\" style=\"width:496px;\">\r";
            responseBodyArrayList.Add( sOutput );

            sOutput = "      <div id=\"col1of2\">\r";
            sOutput += "      </div> <!-- end col1of2 div -->\r";
            responseBodyArrayList.Add( sOutput );

            sOutput = "      <div id=\"col2of2\">\r";
            sOutput += "         <div class=\"portletWrapper\">\r";
            sOutput += "            <div class=\"announcementsTop494\"></div>\r";
            sOutput += "            <div class=\"portlet\">\r";
            responseBodyArrayList.Add( sOutput );
            
            Announcements a = new Announcements();
            a.PortletAnnouncements(c.ANNOUNCEMENT_PANEL_GENERAL, c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN, c.ANNOUNCEMENT_PANEL_SUPPORT, false, true, 496, userHash, responseBodyArrayList);
            
            sOutput = "             </div> <!-- end portlet div -->\r";
            sOutput += "            <div class=\"announcementsBottom494\"></div>\r";
            sOutput += "         </div> <!-- end portletWrapper div -->\r";
            sOutput += "     </div> <!-- end col2of2 div -->\r";
            responseBodyArrayList.Add( sOutput );
        }   //end Announcements page with Info Panels


        // The branches open the content and layout divs but leave them open. This shared tail
        // closes them for every value of sHomePageLayout, with a clearFloat div between the two
        // closing tags.
        sOutput = "  </div> <!-- end content div -->\r";
        responseBodyArrayList.Add( sOutput );
        sOutput = "<div class=\"clearFloat\"></div>\r";
        responseBodyArrayList.Add( sOutput );
        sOutput = "</div> <!-- end layout div -->\r";
        responseBodyArrayList.Add( sOutput );
    }  //end DisplayHtmlLayout(string sHomePageLayout,userHash,responseBodyArrayList)

}  //end class Layouts
}  //end namespace
