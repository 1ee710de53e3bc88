/*
 * Renders the administration pages for portals and carries out the create, delete and reconfigure
 * requests they post back. Each portal has one row in PortalIndex (ID, owner, creation time,
 * title) and rows in Portals that hold one value per numbered parameter: 1 domain name, 2 course
 * ID, 3 role ID, 5 connection string, 6 title bar text, 7 description metatag and 8 keywords
 * metatag. Page methods append HTML fragments to responseBodyArrayList through inherited
 * Begin/Append/Conclude helpers, and read the request and style settings from userHash under
 * "HttpRequest", "ColCellPadding" and "FillColor1". The forms post to Default.aspx with an action
 * name in the query string. The create, delete and reconfigure handlers check the posted fields,
 * write the tables, call SetUpPortals, and then render a result page ending in the shared link
 * menu.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

namespace Serf
{
    public partial class Portal : Utility
    {
        public Portal() { }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: "O'Neil"
        /// becomes "O''Neil". Null is returned unchanged, and because C# string concatenation
        /// treats null as empty, a null field ends up written as ''.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            if (text == null) return null;
            return text.Replace("'", "''");
        }
        /// <summary>
        /// Builds the portal landing page: a heading, a framed explanatory paragraph, the shared
        /// link menu between two 5-unit spacers, and then the user-type options outside the frame.
        /// </summary>
        public void DisplayPortalMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // note: get some colors from userHash

            string sColCellPadding = (string)userHash["ColCellPadding"];
            // A missing or empty ColCellPadding setting leaves the padding at 0, and "8" gives 8.
            // Non-numeric text makes Convert.ToInt32 throw FormatException. The same parse is
            // repeated in the other form builders.
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0) iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            AppendHtmlHeading("Portal Options", true, false, 2, userHash,
                responseBodyArrayList);
            // The frame opened here has to be concluded before the options are appended, so the
            // options fall outside it.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // The paragraph goes out one line per AppendHtmlText call, so the lines can be
            // reworded or reordered independently.
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Serf portals enable you to direct incoming users to different courses",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "or channels of information depending on the domain name through which",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "the user enters the site. Portal users can have anonymous access to",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "public information and be required to register or authenticate in order",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "to access password-protected parts of the site.",
                true, responseBodyArrayList);

            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "What would you like to do?  Click one of the options listed below.", true,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            // Most pages in this class close with this frame, spacer, menu, spacer sequence, so
            // the four portal actions stay reachable from each of them.
            displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            // The options are appended after the frame is closed, with the same arguments every
            // page here uses.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Emits a one-row, one-cell table holding four links: list, create, delete and
        /// reconfigure. Each href is c.sMyIPAddress followed by "/Default.aspx?" and an action
        /// name, so the links differ only in that name. The cell, the row and the table are closed
        /// in the reverse order they were opened.
        /// </summary>
        public void displayPortalGenericWhatToDoMenu(Hashtable userHash,
        ArrayList responseBodyArrayList)
        {
            BeginHtmlSizedTable(true, 1,0,12,0, "", "ffffff", "",responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);

            // tempString is reused for each link and overwritten before every append, so the links
            // come out in the order they are built here.
            String tempString = "<a href=\""+c.sMyIPAddress+"/Default.aspx?ListPortals\">List the Portals</a>";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                tempString, true, responseBodyArrayList);

            tempString = "<a href=\""+c.sMyIPAddress+"/Default.aspx?CreatePortal\">Create a Portal</a>";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                tempString, true, responseBodyArrayList);

            tempString = "<a href=\""+c.sMyIPAddress+"/Default.aspx?DeletePortal\">Delete a Portal</a>";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                tempString, true, responseBodyArrayList);

            tempString = "<a href=\""+c.sMyIPAddress+"/Default.aspx?ReconfigurePortal\">Reconfigure a Portal</a>";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                tempString, true, responseBodyArrayList);

            // Closing cell, then row, then table mirrors the Begin calls above; changing the order
            // would leave the markup mis-nested.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
        }
        /// <summary>
        /// Lists portals in two passes. The first pass reads PortalIndex into a DataTable of
        /// strings. The second pass fills each row's domain name and course ID through the
        /// per-portal lookups. The table is then rendered, and the page ends with the shared menu.
        /// </summary>
        public void ListPortals(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlHeading("Portals", true, false, 2, userHash, responseBodyArrayList);

            // All six columns are strings that default to "", so a column the code never sets
            // shows as empty rather than null.
            DataTable dtPortals = new DataTable("Portals");
            DataColumn column;

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "PortalID";
            column.DefaultValue = "";
            dtPortals.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Title";
            column.DefaultValue = "";
            dtPortals.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "OwnerID";
            column.DefaultValue = "";
            dtPortals.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Time Created";
            column.DefaultValue = "";
            dtPortals.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Domain Name";
            column.DefaultValue = "";
            dtPortals.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "CourseID";
            column.DefaultValue = "";
            dtPortals.Columns.Add(column);

            // anotherArrayList and the other locals are declared here and reused across loop
            // iterations rather than re-declared per row.
            ArrayList anotherArrayList = new ArrayList();//descriptions
            DataRow row;
            int iPortalID = -1; int iOwnerID = -1;
            String sTimeCreated = null; String sTitle = null;

            // Rows come back sorted by title. They are loaded in read order, so the rendered table
            // keeps that sort.
            String requestString = "select * from portalindex order by title";
            SqlDataReader rdr = (SqlDataReader)SubmitSqlExecuteReader(requestString, true, userHash);
            bool yetAnother = rdr.Read();

            // An empty result skips the loop, and the table is rendered with headers only.
            if (yetAnother)
            {
                // Resetting the locals before the loop keeps values from an earlier use out of the
                // first row.
                iPortalID = -1; iOwnerID = -1; sTimeCreated = null;
                do
                {
                    // The casts expect PortalID and OwnerID as int and TimeCreated and Title as
                    // strings. The numbers are turned into text with "" + value, so PortalID 3 is
                    // stored as "3".
                    iPortalID = (int)rdr["PortalID"];
                    iOwnerID = (int)rdr["OwnerID"];
                    sTimeCreated = (String)rdr["TimeCreated"];
                    // Null text becomes "" and other text is trimmed, so a title of only spaces
                    // ends up empty.
                    if (sTimeCreated != null) sTimeCreated = sTimeCreated.Trim();
                    else sTimeCreated = "";
                    sTitle = (String)rdr["Title"];
                    if (sTitle != null) sTitle = sTitle.Trim();
                    else sTitle = "";
                    // NewRow only builds a template and does not attach it to the table.
                    // LoadDataRow adds its values as a new row, with Domain Name and CourseID
                    // still at their "" defaults.
                    row = dtPortals.NewRow();
                    row["PortalID"] = "" + iPortalID;
                    row["OwnerID"] = "" + iOwnerID;
                    row["Time Created"] = sTimeCreated;
                    row["Title"] = sTitle;
                    // Rows whose trimmed title is empty are never loaded. DeletePortal blanks the
                    // title of the portals it keeps in PortalIndex, so those portals drop out of
                    // this list.
                    if (sTitle.Length > 0) dtPortals.LoadDataRow(row.ItemArray,true);

                    yetAnother = rdr.Read();
                } while (yetAnother);
            }
            // The reader is closed before the second pass, so the lookups below run after reading
            // has finished.
            if (rdr != null) rdr.Close();

            // Second pass: the PortalID text is parsed back to an int, "3" becomes 3, and the two
            // lookups fill that row's Domain Name and CourseID in place.
            for (int i = 0; i < dtPortals.Rows.Count; i++)
            {
                row = dtPortals.Rows[i];
                iPortalID = Convert.ToInt32(row["PortalID"]);

                String sPortalDomainName = GetPortalDomainName
                    (iPortalID, userHash, responseBodyArrayList);
                row["Domain Name"] = sPortalDomainName;

                String sPortalCourseID = GetPortalCourseID
                    (iPortalID, userHash, responseBodyArrayList);
                row["CourseID"] = sPortalCourseID;

            }

            // After rendering, Clear empties the rows. The table is local, so nothing else sees it
            // afterward.
            AppendHtmlDataTable(dtPortals,
                "Portals", true,
                c.iQueueCapacity + 2, c.iQueueCapacity + 2, true, "",
                userHash, responseBodyArrayList);
            dtPortals.Clear();

            // The trailing frame repeats the options block so the user can move on without going
            // back.
            AppendHtmlBreak(responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal Options", true,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Builds the create form, which posts to "?createPortal". Its field names (Title,
        /// DomainName, OwnerID, CourseID, TitleBarText, DescriptionMetatagText,
        /// KeywordsMetatagText) are the keys CreatePortal reads from the request, so renaming a
        /// field here means renaming it there as well.
        /// </summary>
        public void DisplayCreatePortalForm(Hashtable userHash,
        ArrayList responseBodyArrayList)
        {
            // note: get some colors from userHash

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0) iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            // The form is opened before the heading and the frame. The frame is concluded before
            // the form, so the frame sits entirely inside the form.
            BeginHtmlForm("post", true, c.sMyIPAddress +
                "/Default.aspx?createPortal", responseBodyArrayList);
            AppendHtmlHeading("Create a New Portal", true, false, 2, userHash,
                responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Fill in the blanks to give this portal a title and domain name, which is",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "the http address to which students will browse to visit this portal.",
                true, responseBodyArrayList);

            // The first table holds the two fields CreatePortal requires. Both rows use the
            // padding parsed above and the FillColor1 background from userHash.
            BeginHtmlSizedTable(true, 1,0,iColCellPadding,0,"", sFillColor1, "",
                responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Title", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,2,"",null);
            AppendHtmlField("", 1, "Title", null, 70, 252, true,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Domain Name", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,2,"",null);
            AppendHtmlField("", 1, "DomainName", "http://", 70, 252, true,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "If you know the following information, you can pull down the",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "menus and provide it now, or you can make these assignments later on.",
                true, responseBodyArrayList);

            // A second table of the same style holds the optional settings, which
            // ReconfigurePortal can change later.
            BeginHtmlSizedTable(true, 1,0,iColCellPadding,0,"", sFillColor1, "",
                responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal Owner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            // The owner menu is fed from the Users table with the filter text "UserType < 4". Its
            // "None Right Now" entry carries "0", which CreatePortal's TryParse turns into OwnerID
            // 0.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,
                "Users", "None Right Now", "0",
                "UserID", "UserType < 4", "",
                "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "",
                "", 60,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Course", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            // The course menu's "None Right Now" entry also carries "0". CreatePortal stores the
            // posted course string as parameter 2 without parsing it.
            AppendHtmlDropdownMenuFedFromTable("CourseID", 1,
                "Courses", "None Right Now", "0",
                "CourseID", "", "",
                "Title", "", "", "", "", "", "", "", "",
                60,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Title Bar Text", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            AppendHtmlField("", 1, "TitleBarText", "", 70, 252, true,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Description for metatag", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            // The metatag text areas are 3 rows by 54 columns and start empty because the initial
            // value is null.
            AppendHtmlTextArea("DescriptionMetatagText", 3, 54, null, true, false,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Keywords for metatag", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            AppendHtmlTextArea("KeywordsMetatagText", 3, 54, null, true, false,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // RoleID and TicketOfficeID are posted with the value "0" alongside the visible
            // fields.
            AppendHtmlField(null, 3,
                "RoleID", "0", 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3,
                "TicketOfficeID", "0", 0, 0, false, responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "To create the portal, click the Create button.", true,
                responseBodyArrayList);
            // The submit button comes before the frame and form are concluded, so it posts the
            // fields above.
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            // The options frame is built after the form is concluded, so its links are not part of
            // the posted form.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal Options", true,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Renders the delete form through displayDeletePortalFormGuts, passing its heading, and
        /// then appends the shared options frame. DeletePortal reuses the same guts after a
        /// successful delete, so both pages show the same form.
        /// </summary>
        public void DisplayDeletePortalForm(Hashtable userHash,
        ArrayList responseBodyArrayList)
        {
            displayDeletePortalFormGuts("Delete a Portal", userHash,
                responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal Options", true,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Shared body of the delete form. Only the heading text differs between callers. The form
        /// posts the single dropdown value, PortalID, to "?deletePortal".
        /// </summary>
        public void displayDeletePortalFormGuts(String sTitle,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // note: get some colors from userHash

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0) iColCellPadding = Convert.ToInt32(sColCellPadding);

            // The form is opened before the frame and concluded after it, so the dropdown and
            // button are both inside the posted form.
            BeginHtmlForm("post", true, c.sMyIPAddress +
                "/Default.aspx?deletePortal", responseBodyArrayList);
            AppendHtmlHeading(sTitle, true, false, 2, userHash,
                responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            String tempString = "Pull down the menu to select the Portal you want to";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                tempString, true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "delete, and click the Delete button.",
                true, responseBodyArrayList);

            // The dropdown is fed from PortalIndex with PortalID as the posted value and Title as
            // the text. No "none" entry is supplied, unlike the owner and course menus.
            AppendHtmlDropdownMenuFedFromTable("PortalID", 1,
                "PortalIndex", "", "",
                "PortalID", "", "",
                "Title", "", "", "", "", "", "", "", "",
                60,
                userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }
        /// <summary>
        /// Handles the delete post. It removes the portal's parameter rows from Portals, then
        /// either deletes or blanks its PortalIndex row, rebuilds the portal setup and shows the
        /// delete form again under a "Portal Deleted" heading.
        /// </summary>
        public void DeletePortal(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            String portalID = request["PortalID"];

            bool nullityDected = false;
            // Only a missing or empty PortalID is caught here. Non-numeric text passes this check
            // and makes Convert.ToInt32 throw FormatException below.
            if( portalID == null || portalID.Length == 0 ) nullityDected = true;

            if( nullityDected ) {
                AppendHtmlTotalFeedbackMessage("Delete a Portal",
                    "You left a field blank on the Portal Deletion page.",
                    "The role was not deleted.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            // deletion, in two parts, 1) anything with the portalid as owner, and 2) the portal itself

            int portalIDint = Convert.ToInt32(portalID.ToString());
            // The Portals rows are removed first, whichever branch follows. The count returned
            // here is overwritten by the next statement and never checked.
            String requestString = "delete from Portals where PortalID = " + portalIDint;
            int done = SubmitSQLExecuteNonQuery(requestString, userHash);

            // IDs below c.identityPortalIDinPortalIndexTable lose their PortalIndex row. An ID
            // equal to or above it keeps the row with OwnerID 0 and an empty title and creation
            // time, which ListPortals then skips because the title is empty.
            if( portalIDint < c.identityPortalIDinPortalIndexTable )
                requestString = "delete from PortalIndex where PortalID = " + portalIDint;
            else{
                requestString = "update PortalIndex set OwnerID = 0, " +
                    "TimeCreated = '', Title = '' where PortalID = " + portalIDint;
            }
            done = SubmitSQLExecuteNonQuery(requestString, userHash);

            // Success is judged only by the PortalIndex statement. A nonzero count counts as done
            // even if the Portals delete touched no rows.
            if (done != 0)
            {
                // SetUpPortals runs after both writes so it sees the portal already gone or
                // blanked, and the re-rendered dropdown is read from PortalIndex afterward.
                SetUpPortals(userHash, responseBodyArrayList);
                displayDeletePortalFormGuts("Portal Deleted",
                    userHash, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                    "Portal Options", true,
                    responseBodyArrayList);

                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                    c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else{
                // A zero count leaves only the feedback message, without the form or the options
                // menu.
                AppendHtmlTotalFeedbackMessage("Portal Not Deleted",
                    "An error has occured",
                    "The portal was not deleted",
                    "", "", userHash, responseBodyArrayList);
            }
        }
        /// <summary>
        /// First of the two reconfigure steps. It lets the user pick a portal from PortalIndex and
        /// posts its PortalID to "?reconfigureSpecificPortal", where
        /// DisplayReconfigureSpecificPortalForm builds the editing form.
        /// </summary>
        public void DisplayReconfigurePortalForm(Hashtable userHash,
        ArrayList responseBodyArrayList)
        {
            // note: get some colors from userHash

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0) iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            AppendHtmlHeading("Reconfigure an Existing Portal", true, false, 2, userHash,
                responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, c.sMyIPAddress +
                "/Default.aspx?reconfigureSpecificPortal", responseBodyArrayList);

            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Pull down the menu to select the portal you want",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "to reconfigure, then click the Reconfigure button.",
                true, responseBodyArrayList);

            // A one-cell table holds both the "Portal" label and the dropdown, with the padding
            // and fill color read from userHash.
            BeginHtmlSizedTable(true, 1,0,iColCellPadding,0, "", sFillColor1,"",
                responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,2,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal", false, responseBodyArrayList);

            // The dropdown posts PortalID, the key the next step reads from the request.
            AppendHtmlDropdownMenuFedFromTable("PortalID", 1,
                "PortalIndex", "", "",
                "PortalID", "", "",
                "Title", "", "", "", "", "", "", "", "",
                60,
                userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            // The shared options frame follows the portal picker, as on the other form pages.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal Options", true,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Second reconfigure step. It loads the chosen portal's PortalIndex row and all its
        /// parameter values, then renders the create form's fields prefilled with them. It posts to
        /// "?reconfigurePortal" together with the PortalID. Every lookup runs before any HTML is
        /// appended, so the page is built from one consistent set of values.
        /// </summary>
        public void DisplayReconfigureSpecificPortalForm(Hashtable userHash,
        ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            String portalID = request["PortalID"];

            bool nullityDected = false;
            // A missing or empty PortalID stops here with a message. Non-numeric text reaches
            // Convert.ToInt32 and throws FormatException.
            if( portalID == null || portalID.Length == 0 ) nullityDected = true;

            if( nullityDected ) {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Portal",
                    "You left a field blank on the Reconfigure Portal page.",
                    "The portal was not modified.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            int portalIDint = Convert.ToInt32(portalID);
            String portalOwnerIDstring = "";
            String portalTitle = "";
            String requestString = "Select OwnerID, Title from PortalIndex where PortalID = " + portalIDint;
            SqlDataReader rdr = (SqlDataReader)SubmitSqlExecuteReader(requestString,
                true, userHash);
            // A null reader skips the read. When no row matches, the owner and title stay "", so
            // the page still renders with empty values.
            if (rdr != null)
            {
                bool varsNotNull = rdr.Read();
                if (varsNotNull)
                {
                    // OwnerID is turned into text, 7 becomes "7", so it can be matched against the
                    // owner dropdown's UserID values below.
                    portalOwnerIDstring = "" + (int)rdr["OwnerID"];
                    portalTitle = (String)rdr["Title"];
                    if (portalTitle != null) portalTitle = portalTitle.Trim();
                    else portalTitle = "";
                }
                rdr.Close();
            }

            // The seven lookups each take the parsed ID. The role and ticket office values are
            // fetched but not placed in this form.
            String domainName = GetPortalDomainName
                (portalIDint, userHash, responseBodyArrayList);
            String courseID = GetPortalCourseID
                (portalIDint, userHash, responseBodyArrayList);
            String roleID = GetPortalRoleID
                (portalIDint, userHash, responseBodyArrayList);
            String ticketOfficeID = GetPortalTicketOfficeID
                (portalIDint, userHash, responseBodyArrayList);
            String titleBarText = GetPortalTitleBarText
                (portalIDint, userHash, responseBodyArrayList);
            String descriptionMetatagText = GetPortalDescriptionMetatagText
                (portalIDint, userHash, responseBodyArrayList);
            String keywordsMetatagText = GetPortalKeywordsMetatagText
                (portalIDint, userHash, responseBodyArrayList);

            AppendHtmlHeading("Reconfigure a Portal", true, false, 2, userHash,
                responseBodyArrayList);

            // note: get some colors from userHash

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0) iColCellPadding = Convert.ToInt32(sColCellPadding);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, c.sMyIPAddress +
                "/Default.aspx?reconfigurePortal", responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "You chose to reconfigure the portal named",
                true, responseBodyArrayList);
            // The stored title is first decoded with ConvertHtmlHexCodesToChars and then
            // HtmlEncoded, so markup characters in a title show as text instead of being
            // interpreted by the browser.
            String tmpString = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(portalTitle,false)) + ".";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                tmpString, true, responseBodyArrayList);

            // PortalID is carried forward as the posted string so ReconfigurePortal knows which
            // portal to update.
            AppendHtmlField(null, 3,
                "PortalID", portalID.ToString(), 0, 0, true,
                responseBodyArrayList);

            String sFillColor1 = (string)userHash["FillColor1"];

            // The editing tables reuse the padding and FillColor1 values, so this form matches the
            // create form's look.
            BeginHtmlSizedTable(true, 1,0,iColCellPadding,0,"", sFillColor1, "",
                responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Title", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,2,"",null);
            // Fields are prefilled with decoded values. ReconfigurePortal applies
            // ConvertCriticalCharsToHtmlHexCodes to the title, title bar and metatag text again
            // before storing them.
            AppendHtmlField("", 1, "Title",
                ConvertHtmlHexCodesToChars(portalTitle,false), 70, 252, true,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Domain Name", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,2,"",null);
            // The domain name is decoded for display, but ReconfigurePortal stores it through
            // EscapeSqlText, not through the hex conversion used for the title.
            AppendHtmlField("", 1, "DomainName",
                ConvertHtmlHexCodesToChars(domainName,false), 70, 252, true,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            // This line carries a literal "<p>" so the explanatory text starts a new paragraph
            // after the table.
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "<p>If you know the following information, you can pull down the",
                true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "menus and provide it now, or you can make these assignments later on.",
                true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1,0,iColCellPadding,0,"", sFillColor1, "",
                responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal Owner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);

            // Unlike the create form, the last two text arguments carry "UserID" and the current
            // owner ID read above. An empty owner string is passed when no PortalIndex row was
            // found.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,
                "Users", "None Right Now", "0",
                "UserID", "UserType < 4", "",
                "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "UserID", portalOwnerIDstring,
                60,
                userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Course", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);

            // The course menu gets "CourseID" and the stored parameter 2 value in the same
            // positions, the counterpart of the owner menu above.
            AppendHtmlDropdownMenuFedFromTable("CourseID", 1,
                "Courses", "None Right Now", "0",
                "CourseID", "", "",
                "Title", "", "", "", "", "", "", "CourseID", courseID,
                60,
                userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Title Bar Text", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            AppendHtmlField("", 1, "TitleBarText",
                ConvertHtmlHexCodesToChars(titleBarText,false), 70, 252, true,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Description for Metatag", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            // The metatag text areas get the decoded stored text as their initial content, in
            // place of the null the create form passes.
            AppendHtmlTextArea("DescriptionMetatagText", 3, 54,
                ConvertHtmlHexCodesToChars(descriptionMetatagText,false), true, false,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,3,"",null);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Keywords for Metatag", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2,1,"",null);
            AppendHtmlTextArea("KeywordsMetatagText", 3, 54,
                ConvertHtmlHexCodesToChars(keywordsMetatagText,false), true, false,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "To register the changes, press the Reconfigure button.", true,
                responseBodyArrayList);
            // The button posts every field of this form, including the PortalID carried above, to
            // ReconfigurePortal.
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                "Portal Options", true,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Handles the create post. It requires a title and a domain name, rejects a title already
        /// present in PortalIndex, takes a new PortalID, inserts the PortalIndex row and then the
        /// parameter rows 1, 2, 6, 7 and 8, and rebuilds the portal setup.
        /// </summary>
        public void CreatePortal(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            String title = request["Title"];
            String domainName = request["DomainName"];
            String titleBarText = request["TitleBarText"];
            String descriptionMetatagText = request["DescriptionMetatagText"];
            String keywordsMetatagText = request["KeywordsMetatagText"];
            String ownerIDstring = request["OwnerID"];
            String courseIDstring = request["CourseID"];

            // Only Title and DomainName are required. Owner, course and text fields may be
            // missing; a missing text field is written as an empty value.
            if( title == null || title.CompareTo("") == 0 ||
                domainName == null || domainName.CompareTo("") == 0 ) {
                AppendHtmlTotalFeedbackMessage("Portal Not Created",
                    "The portal was not created because of a blank",
                    "not completed on the Portal Creation page.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            // The title is converted with the same ConvertCriticalCharsToHtmlHexCodes call used
            // when it is stored, so the duplicate check compares like with like.
            String requestString = "select PortalID from PortalIndex where Title = '" +
                ConvertCriticalCharsToHtmlHexCodes(title) + "'";
            bool yetAnother = false;
            Object o = SubmitSqlExecuteScalar(requestString, userHash);
            // Any non-null scalar means a row with that title exists, and creation stops with the
            // "must be unique" message.
            if (o != null)
            {
                yetAnother = true;
            }
            if (yetAnother)
            {
                AppendHtmlTotalFeedbackMessage("Portal Not Created",
                    "The portal \"" + HttpUtility.HtmlEncode(title) + "\"",
                    "was not created because it already exists.",
                    "", "The title must be unique.", userHash, responseBodyArrayList);
                return;
            }

            // A result of 0 triggers exactly one more request, and the second result is used
            // whatever it is.
            int portalID = GetIdentityForColumnInTable
                ("PortalIndex", "PortalID", userHash, responseBodyArrayList);
            if( portalID == 0 ) portalID = GetIdentityForColumnInTable
                ("PortalIndex", "PortalID", userHash, responseBodyArrayList);

            JavaDate now = new JavaDate();

            int done;
            String tempString;

            int ownerID;
            // TryParse sets ownerID to 0 when ownerIDstring is null or not a number, so "abc" or a
            // missing field gives owner 0, the same as picking "None Right Now".
            Int32.TryParse(ownerIDstring, out ownerID);

            // The insert gives no column list, so it depends on PortalIndex's column order:
            // PortalID, OwnerID, creation time, then title.
            requestString = "insert into PortalIndex values (" + portalID + ", " +
                ownerID + ", '" + now.getTime() + "', '" +
                ConvertCriticalCharsToHtmlHexCodes(title) + "')";
            // Only this count decides which page is shown. The parameter inserts below overwrite
            // done without checking it.
            done = SubmitSQLExecuteNonQuery(requestString, userHash);

            // now add the rest of the parameters (domain name, etc.) to the Portals table
            if (done != 0)
            {
                // domain name
                requestString = "insert into Portals values (" + portalID +
                    ", 1, '" + EscapeSqlText(domainName) + "')";
                // Parameter 1 holds the domain name with quotes doubled by EscapeSqlText, not
                // hex-converted. ReconfigurePortal writes it the same way.
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                // course id
                requestString = "insert into Portals values (" + portalID +
                    ", 2, '" + EscapeSqlText(courseIDstring) + "')";
                // Parameter 2 stores the posted course string as is. A missing CourseID becomes
                // null, which EscapeSqlText returns unchanged and the concatenation writes as ''.
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                // title bar text
                requestString = "insert into Portals values (" + portalID + ", 6, '" +
                    ConvertCriticalCharsToHtmlHexCodes(titleBarText) + "')";
                // Parameters 6 to 8 store hex-converted text. These are the three rows
                // ReconfigurePortal inserts when its update finds none.
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                // description metatag
                requestString = "insert into Portals values (" + portalID + ", 7, '" +
                    ConvertCriticalCharsToHtmlHexCodes(descriptionMetatagText) + "')";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                // keywords metatag text
                requestString = "insert into Portals values (" + portalID + ", 8, '" +
                    ConvertCriticalCharsToHtmlHexCodes(keywordsMetatagText) + "')";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);

                // SetUpPortals runs after every insert, so it sees the complete new portal.
                SetUpPortals(userHash, responseBodyArrayList);

                AppendHtmlHeading("Portal Created", true, false, 2, userHash,
                    responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                    "The portal was created as you requested.", true,
                    responseBodyArrayList);

                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                    c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else{
                // The title is HtmlEncoded before it goes into the error text, as in the duplicate
                // message above.
                tempString = "";
                tempString = "The portal \"" + HttpUtility.HtmlEncode(title) + "\" was not created.";
                AppendHtmlTotalFeedbackMessage("Portal Not Created",
                    "An error has occurred.", tempString,
                    "", "", userHash, responseBodyArrayList);
            }
        }
        /// <summary>
        /// Handles the reconfigure post. It updates the PortalIndex owner and title first, and only
        /// if that statement reports a nonzero count does it write the Portals parameters. It then
        /// rebuilds the portal setup and shows a confirmation.
        /// </summary>
        public void ReconfigurePortal(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            String portalID = request["PortalID"];
            String title = request["Title"];
            String domainName = request["DomainName"];
            String connectionString = request["ConnectionString"];
            String titleBarText = request["TitleBarText"];
            String descriptionMetatagText = request["DescriptionMetatagText"];
            String keywordsMetatagText = request["KeywordsMetatagText"];
            String ownerIDstring = request["OwnerID"];
            String courseIDstring = request["CourseID"];
            String roleIDstring = request["RoleID"];

            // The same required fields as CreatePortal. The second line of the message is shared
            // wording.
            if( title == null || title.CompareTo("") == 0 ||
                domainName == null || domainName.CompareTo("") == 0 ) {
                AppendHtmlTotalFeedbackMessage("Portal Not Modified",
                    "The portal was not created because of a blank",
                    "not completed on the Reconfigure Portal page.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            int done;
            String tempString;

            int portalIDint;
            // TryParse gives 0 for a missing or non-numeric PortalID, so the update then targets
            // PortalID 0.
            Int32.TryParse(portalID, out portalIDint);
            int ownerID;
            Int32.TryParse(ownerIDstring, out ownerID);

            // modify the name of the portal
            String requestString = "update PortalIndex set OwnerID = " + ownerID +
                ", Title = '" + ConvertCriticalCharsToHtmlHexCodes(title) +
                "' where PortalID = " + portalIDint;
            // This update's count gates everything after it. A PortalID with no PortalIndex row
            // writes nothing to Portals and gets the error page.
            done = SubmitSQLExecuteNonQuery(requestString, userHash);

            if( done != 0 )
            {
                // Parameters 1 and 2 are only updated and never inserted here. CreatePortal
                // inserts both together with the PortalIndex row.
                requestString = "update Portals set value = '" + EscapeSqlText(domainName) +
                    "' where PortalID = " + portalIDint + " and Parameter = 1";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                requestString = "update Portals set value = '" + EscapeSqlText(courseIDstring) +
                    "' where PortalID = " + portalIDint + " and Parameter = 2";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                // RoleID and ConnectionString are written only when present in the request. The
                // editing form built above posts neither, so a submit from it leaves parameters 3
                // and 5 unchanged.
                if (roleIDstring != null)
                {
                requestString = "update Portals set value = '" + EscapeSqlText(roleIDstring) +
                    "' where PortalID = " + portalIDint + " and Parameter = 3";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                }
                if (connectionString != null)
                {
                requestString = "update Portals set value = '" + EscapeSqlText(connectionString) +
                    "' where PortalID = " + portalIDint + " and Parameter = 5";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                }
                // Parameters 6, 7 and 8 are written update-then-insert. For a portal with no
                // parameter 6 row, the update reports 0 and the insert adds (PortalID, 6, text). A
                // portal that has the row is updated in place with no second statement.
                requestString = "update Portals set value = '" +
                    ConvertCriticalCharsToHtmlHexCodes(titleBarText) +
                    "' where PortalID = " + portalIDint + " and Parameter = 6";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                if (done == 0)
                {
                    requestString = "insert into Portals values (" + portalIDint +
                        ", 6, '" +
                        ConvertCriticalCharsToHtmlHexCodes(titleBarText) + "')";
                    done = SubmitSQLExecuteNonQuery(requestString, userHash);
                }
                requestString = "update Portals set value = '" +
                    ConvertCriticalCharsToHtmlHexCodes(descriptionMetatagText) +
                    "' where PortalID = " + portalIDint + " and Parameter = 7";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                if (done == 0)
                {
                    requestString = "insert into Portals values (" + portalIDint +
                        ", 7, '" +
                        ConvertCriticalCharsToHtmlHexCodes(descriptionMetatagText) + "')";
                    done = SubmitSQLExecuteNonQuery(requestString, userHash);
                }
                requestString = "update Portals set value = '" +
                    ConvertCriticalCharsToHtmlHexCodes(keywordsMetatagText) +
                    "' where PortalID = " + portalIDint + " and Parameter = 8";
                done = SubmitSQLExecuteNonQuery(requestString, userHash);
                if (done == 0)
                {
                    requestString = "insert into Portals values (" + portalIDint +
                        ", 8, '" +
                        ConvertCriticalCharsToHtmlHexCodes(keywordsMetatagText) + "')";
                    done = SubmitSQLExecuteNonQuery(requestString, userHash);
                }

                // SetUpPortals runs after all parameter writes, so it sees the reconfigured
                // values.
                SetUpPortals(userHash, responseBodyArrayList);

                AppendHtmlHeading("Portal Reconfigured", true, false, 2, userHash,
                    responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                    "The portal was reconfigured as you requested.", true,
                    responseBodyArrayList);

                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu(userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                    c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else{
                // Reached only when the PortalIndex update reported 0. The posted title is
                // HtmlEncoded into the message.
                tempString = "";
                tempString = "The portal \"" + HttpUtility.HtmlEncode(title) + "\" was not reconfigured.";
                AppendHtmlTotalFeedbackMessage("Portal Not Reconfigured",
                    "An error has occurred.",tempString,
                    "", "", userHash, responseBodyArrayList);
            }
        } // end of ReconfigurePortal()
    } // end of class Portal
} // end of namespace Serf
