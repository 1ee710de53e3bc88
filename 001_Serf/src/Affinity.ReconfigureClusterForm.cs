/*
 * Builds the instructor page for reconfiguring one affinity cluster and appends its HTML to
 * responseBodyArrayList. It reads the cluster ID from the request and looks up the cluster's owner
 * and title. It then emits a form that posts back to Default.aspx?reconfigureAffinityCluster. The
 * form holds the title, an owner dropdown and six item dropdowns, each preselected with the
 * cluster's stored value from GetValueOfAffinityClusterProperty and limited to items owned by this
 * instructor or the course's instructors. userHash supplies the course, the user ID, the HTTP
 * request and display settings throughout, and the page ends with the generic affinity management
 * menu and the user options block.
 */
namespace Serf {
    public partial class Affinity : Utility {

        // This is an Affinity command that is displayed to Instructors.

        public void DisplayReconfigureSpecificAffinityClusterForm(
            System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList) {

            // General for a bunch of Instructor Affinity commands.

            int courseID = (System.Int32)userHash["Course"];
            // userHash must already hold Course and ID as boxed Int32 values and the current
            // HttpRequest; the unboxing casts here and below throw if a key is missing or holds
            // another type.
            Serf.Roster roster = new Serf.Roster();
            roster.getRosterIDforCourse(courseID, userHash, responseBodyArrayList);
            int instructorID = (System.Int32)userHash["ID"];
            System.Web.HttpRequest httpRequest =
                (System.Web.HttpRequest)userHash["HttpRequest"];
            // The cluster ID arrives as request text and is kept as a string, because it is
            // spliced into SQL text, passed to the property lookups and echoed into the form; the
            // parsed integer only serves as a check.
            string affinityClusterString = httpRequest["AffinityClusterID"];

            // Starts empty so that appending the Int32 OwnerID below yields its decimal text, e.g.
            // owner 17 gives "17"; if no row is found it stays empty, and the empty string is what
            // the owner dropdown receives.
            string affinityClusterOwnerStringForMenu = "";
            // These six strings each receive a WHERE-clause filter for one item dropdown below,
            // assigned just before that dropdown is built.
            string affinityClusterCustomMenuBarForMenu;
            string affinityClusterCustomBannerForMenu;
            string affinityClusterCustomLeftSidebarForMenu;
            string affinityClusterCustomRightSidebarForMenu;
            string affinityClusterCustomControlPanelForMenu;
            string affinityClusterCustomTrailerForMenu;

            // Stays empty when the lookup finds no row, so the page then shows an empty title.
            string affinityClusterTitleForSearch = "";

            // For error checking.

            bool iSawAnError = false;
            int affinityClusterID;

            // A missing, empty or non-integer value such as "12a" sets the error flag; TryParse
            // also rejects numbers beyond the Int32 range.
            if (affinityClusterString == null || affinityClusterString.Length == 0 ||
                !System.Int32.TryParse(affinityClusterString, out affinityClusterID))
                iSawAnError = true;

            if (iSawAnError) {
                // The same blank-field message is shown for a non-numeric ID, and returning here
                // leaves no form in the response.
                AppendHtmlTotalAffinityFeedbackMessage("Reconfigure an Affinity Cluster",
                    "You left a field blank on the Reconfigure Affinity Cluster page.",
                    "The affinity cluster was not modified.", "", "", userHash,
                    responseBodyArrayList);
                return;
            }

            // Populate the form with the current data.

            // Get affinity owner.

            string query = "Select OwnerID, Title from AffinityClusterIndex where " +
                "AffinityClusterID = " + affinityClusterString;
            // Only a string that parsed as an integer reaches this query. A null reader is
            // tolerated, which leaves owner and title at their empty defaults, and only the first
            // row is read.
            System.Data.SqlClient.SqlDataReader dataReader = SubmitSqlExecuteReader(query, true, userHash);
            if (dataReader != null) {
                if (dataReader.Read()) {
                    affinityClusterOwnerStringForMenu += (System.Int32)dataReader["OwnerID"];
                    affinityClusterTitleForSearch = (System.String)dataReader["Title"];
                    // A null title becomes empty so ConvertHtmlHexCodesToChars below always
                    // receives a string; trimming drops padding stored around the title.
                    if (affinityClusterTitleForSearch != null) {
                        affinityClusterTitleForSearch = affinityClusterTitleForSearch.Trim();
                    } else {
                        affinityClusterTitleForSearch = "";
                    }
                }
                // The reader is closed as soon as its single row has been consumed.
                dataReader.Close();
            }

            AppendHtmlHeading("Reconfigure an Affinity Cluster", true, false, 2,
                userHash, responseBodyArrayList);

            // ColCellPadding is an optional string setting: null or empty gives padding 0, "4"
            // gives 4, and a non-numeric value makes Convert.ToInt32 throw.
            string cellPaddingForForm = (System.String)
                userHash["ColCellPadding"];
            int cellPaddingForFormInt = 0;
            if (cellPaddingForForm != null && cellPaddingForForm.CompareTo("") != 0)
                cellPaddingForFormInt = System.Convert.ToInt32(cellPaddingForForm);

            BeginHtmlGenericFieldFrame(true,
                 "", 7,
                userHash, responseBodyArrayList);

            // Every field named below (AffinityClusterID, Title, OwnerID and the six Custom*
            // names) is posted to this reconfigureAffinityCluster address under c.sMyIPAddress.
            BeginHtmlForm("post", true,
                c.sMyIPAddress + "/Default.aspx?reconfigureAffinityCluster",
                responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "You chose to reconfigure the affinity cluster named", true,
                responseBodyArrayList);

            // The title goes through ConvertHtmlHexCodesToChars both here and for the Title field,
            // so the sentence and the editable value show the same text.
            string textForAffinityCluster = ConvertHtmlHexCodesToChars(
                affinityClusterTitleForSearch, false) + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, textForAffinityCluster, true,
                responseBodyArrayList);

            // Sends the original ID string back with the form, so the posted request names the
            // same cluster that was shown.
            AppendHtmlField((System.String)null, 3,
                "AffinityClusterID", affinityClusterString.ToString(), 0, 0,
                true,
                responseBodyArrayList);

            // FillColor1 from userHash colours the table that lays out the form; each row below
            // pairs a label cell with an input cell.
            string colorForMenus = (System.String)userHash["FillColor1"];
            BeginHtmlSizedTable(true,
                1, 0, cellPaddingForFormInt, 0, "", colorForMenus, "",
                responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                    2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Title", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                    2, 2,
                    "", (System.String)null);
            AppendHtmlField("", 1, "Title",
                ConvertHtmlHexCodesToChars(affinityClusterTitleForSearch, false), 70, 252, true,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                    2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Owner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                    2, 1,
                    "", (System.String)null);
            // The owner dropdown is passed the Users table, a UserType < 4 filter, LastName,
            // FirstName and SerfName columns with their separators, and a "None Right Now" entry
            // with value 0; the owner text read above is passed as the selected value.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,
                "Users", "None Right Now", "0",
                "UserID", "UserType < 4", "",
                "LastName", ", ", "FirstName", " -- ",
                "SerfName", "", "",
                "UserID", affinityClusterOwnerStringForMenu, 60,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                    2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Default Custom Menu Bar", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                    2, 1,
                    "", (System.String)null);

            // Limits this dropdown to ItemIndex rows of category 25 owned by the current
            // instructor, by any instructor in TeamTeaching for this course, or by the course's
            // instructor in Courses. For instructor 12 in course 5 it yields "Category = 25 and
            // ((OwnerID = 12) or OwnerID in (Select InstructorID from TeamTeaching where CourseID
            // = 5) or OwnerID in (Select InstructorID from Courses where CourseID = 5))".
            affinityClusterCustomMenuBarForMenu = "Category = 25" +
                " and ((OwnerID = " + instructorID + ") or OwnerID in " +
                "(Select InstructorID from TeamTeaching where CourseID = " + courseID + ") or " +
                "OwnerID in " +
                "(Select InstructorID from Courses where CourseID = " + courseID + "))";

            // Reads the cluster's stored default for this slot, which is passed as the selected
            // ItemID. The same variable is reused for every later slot, so each lookup must stay
            // directly before its own dropdown or a different slot's default would be preselected.
            string defaultCustomMenuBar = GetValueOfAffinityClusterProperty(
                c.AFFINITY_CLUSTER_PROPERTY_Default_CustomMenuBar, affinityClusterString,
                userHash, responseBodyArrayList);

            // Each item dropdown offers "No Replacement" with value 0 and labels rows from ItemID
            // and Title as "Item <ItemID>: <Title>".
            AppendHtmlDropdownMenuFedFromTable("CustomMenuBar", 1,
                "ItemIndex", "No Replacement", "0",
                "ItemID", affinityClusterCustomMenuBarForMenu,
                "Item ", "ItemID", ": ", "Title", "", "", "", "",
                "ItemID", defaultCustomMenuBar,
                60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Default Custom Banner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 1,
                    "", (System.String)null);

            // The holder now takes the banner default, replacing the menu bar value already used
            // above.
            defaultCustomMenuBar = GetValueOfAffinityClusterProperty(
                c.AFFINITY_CLUSTER_PROPERTY_Default_CustomBanner, affinityClusterString,
                userHash, responseBodyArrayList);

            // Same ownership clause as the menu bar filter, with category 26.
            affinityClusterCustomBannerForMenu = "Category = 26" +
                " and ((OwnerID = " + instructorID + ") or OwnerID in " +
                "(Select InstructorID from TeamTeaching where CourseID = " + courseID + ") or " +
                "OwnerID in " +
                "(Select InstructorID from Courses where CourseID = " + courseID + "))";

            AppendHtmlDropdownMenuFedFromTable("CustomBanner", 1,
                "ItemIndex", "No Replacement", "0",
                "ItemID", affinityClusterCustomBannerForMenu,
                "Item ", "ItemID", ": ", "Title", "", "", "", "",
                "ItemID", defaultCustomMenuBar,
                60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Default Custom Left Sidebar", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 1,
                    "", (System.String)null);

            // Left sidebar default, fetched after its label cell is open and before its dropdown.
            defaultCustomMenuBar = GetValueOfAffinityClusterProperty(
                c.AFFINITY_CLUSTER_PROPERTY_Default_CustomLeftSidebar, affinityClusterString,
                userHash, responseBodyArrayList);

            // The category comes from c.ITEM_LEFT_SIDEBAR rather than a literal; the ownership
            // clause matches the other filters.
            affinityClusterCustomLeftSidebarForMenu = "Category = " + c.ITEM_LEFT_SIDEBAR +
                " and ((OwnerID = " + instructorID + ") or OwnerID in " +
                "(Select InstructorID from TeamTeaching where CourseID = " + courseID + ") or " +
                "OwnerID in " +
                "(Select InstructorID from Courses where CourseID = " + courseID + "))";

            AppendHtmlDropdownMenuFedFromTable("CustomLeftSidebar", 1,
                "ItemIndex", "No Replacement", "0",
                "ItemID", affinityClusterCustomLeftSidebarForMenu,
                "Item ", "ItemID", ": ", "Title", "", "", "", "",
                "ItemID", defaultCustomMenuBar,
                60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Custom Right Sidebar", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 1,
                    "", (System.String)null);

            // Replaces the holder with the right sidebar default just before that dropdown reads
            // it.
            defaultCustomMenuBar = GetValueOfAffinityClusterProperty(
                c.AFFINITY_CLUSTER_PROPERTY_Default_CustomRightSidebar, affinityClusterString,
                userHash, responseBodyArrayList);

            // The category comes from c.ITEM_RIGHT_SIDEBAR, with the shared ownership clause.
            affinityClusterCustomRightSidebarForMenu = "Category = " + c.ITEM_RIGHT_SIDEBAR +
                " and ((OwnerID = " + instructorID + ") or OwnerID in " +
                "(Select InstructorID from TeamTeaching where CourseID = " + courseID + ") or " +
                "OwnerID in " +
                "(Select InstructorID from Courses where CourseID = " + courseID + "))";

            AppendHtmlDropdownMenuFedFromTable("CustomRightSidebar", 1,
                "ItemIndex", "No Replacement", "0",
                "ItemID", affinityClusterCustomRightSidebarForMenu,
                "Item ", "ItemID", ": ", "Title", "", "", "", "",
                "ItemID", defaultCustomMenuBar,
                60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Default Custom Control Panel", false,
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 1,
                    "", (System.String)null);

            // Control panel default, read into the reused holder.
            defaultCustomMenuBar = GetValueOfAffinityClusterProperty(
                c.AFFINITY_CLUSTER_PROPERTY_Default_CustomControlPanel, affinityClusterString,
                userHash, responseBodyArrayList);

            // Category 24 filter, built the same way as the others from instructorID and courseID.
            affinityClusterCustomControlPanelForMenu = "Category = 24" +
                " and ((OwnerID = " + instructorID + ") or OwnerID in " +
                "(Select InstructorID from TeamTeaching where CourseID = " + courseID + ") or " +
                "OwnerID in " +
                "(Select InstructorID from Courses where CourseID = " + courseID + "))";

            AppendHtmlDropdownMenuFedFromTable("CustomControlPanel", 1,
                "ItemIndex", "No Replacement", "0",
                "ItemID", affinityClusterCustomControlPanelForMenu,
                "Item ", "ItemID", ": ", "Title", "", "", "", "",
                "ItemID", defaultCustomMenuBar,
                60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 3,
                    "", (System.String)null);
            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Default Custom Trailer", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,
                2, 1,
                    "", (System.String)null);

            // Trailer default, read last; after this dropdown the holder is not used again.
            defaultCustomMenuBar = GetValueOfAffinityClusterProperty(
                c.AFFINITY_CLUSTER_PROPERTY_Default_CustomTrailer, affinityClusterString,
                userHash, responseBodyArrayList);

            // Category 27 filter with the shared ownership clause.
            affinityClusterCustomTrailerForMenu = "Category = 27" +
                " and ((OwnerID = " + instructorID + ") or OwnerID in " +
                "(Select InstructorID from TeamTeaching where CourseID = " + courseID + ") or " +
                "OwnerID in " +
                "(Select InstructorID from Courses where CourseID = " + courseID + "))";

            AppendHtmlDropdownMenuFedFromTable("CustomTrailer", 1,
                "ItemIndex", "No Replacement", "0",
                "ItemID", affinityClusterCustomTrailerForMenu,
                "Item ", "ItemID", ": ", "Title", "", "", "", "",
                "ItemID", defaultCustomMenuBar,
                60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Closes the eight-row table: title, owner and the six item slots.
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR,
               userHash, "To register the changes, click the Reconfigure button.", true,
               responseBodyArrayList);

            // The single submit button posts every field above in one request.
            AppendHtmlSubmitButton("Reconfigure", false,
                responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            // A second frame, opened after the form is concluded, holds the management options
            // outside the posted form.
            BeginHtmlGenericFieldFrame(true,
                 "", 7,
                userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, "Group Management Options", true,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            // Appends the shared affinity management menu, with 5-unit transparent spacers above
            // and below it.
            DisplayManageAffinityGenericWhatToDoMenu(false, userHash,
                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            // Ends the page with the options block for the user's type and level, centred
            // according to c.bCenteringDueToSidebar.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
