/*
 * Builds the HTML for the affinity-cluster pages: a menu page, a list of clusters, forms to
 * create, delete and reconfigure a cluster, and the handler that carries out a delete. Each method
 * appends markup to responseBodyArrayList in document order, using Begin/Conclude helper pairs, so
 * the order of calls decides how the rendered tables nest. userHash holds the per-request state
 * these methods read, such as ColCellPadding, FillColor1, ID, Course and the HttpRequest. The
 * forms post to Default.aspx with a query-string action, and DeleteAffinityCluster reads the
 * AffinityClusterID value that the delete form posts. Most pages end with the same "Affinity
 * Cluster Options" box followed by the options for the user's type and level.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Collections;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Holds no state of its own. Every method gets its inputs from userHash and writes its
        /// output only into the response list passed in.
        /// </summary>
        public Affinity() { }

        /// <summary>
        /// Renders the main cluster menu in four stacked containers: a level-1 title, a text
        /// explaining clusters, the cluster what-to-do menu, and then the current-affinity menu in
        /// double-column form. The bounding, dialog and inner containers are opened first and
        /// closed from the innermost outward, so moving a Begin call means moving its matching
        /// Conclude as well.
        /// </summary>
        public void DisplayAffinityClusterMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // This heading sits inside the three containers opened just above, and the generic
            // column and row concludes that follow close its cell before the text row starts.
            AppendHtmlHeadingWithStyle("Affinity Cluster Options", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
 
            // Open new inner row/column container in between the title bar and the rest of the container.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // The text is plain prose. The markup needed to separate it from the prompt is added
            // on the next line.
            string sMessage =
                "Serf affinity clusters enable users to engage in affinity-based discussions, " +
                "document sharing, and e-mail notifications and ezines. An author who owns " +
                "an affinity cluster can create affinities within that cluster, enroll users into " +
                "the cluster, and set permissions for users to perform various functions in the " +
                "affinity.";

            // The paragraph tags and the trailing non-breaking space are part of the string, so
            // the prompt comes out as its own paragraph with a blank line under it.
            sMessage += "<p>What would you like to do?  Click one of the options listed below.<p>&nbsp;";

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);


            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
 
            // Open new inner row/column container in between the title bar and the rest of the container.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // This is the same cluster menu that every form page below repeats inside its options
            // box.
            DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

            // Closes the inner dialog container and then the dialog container, in the reverse of
            // the order they were opened at the top of the method.
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
 
            // Open new inner row/column container in between the title bar and the rest of the container.
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

            // The double-column flag only selects how the current-affinity menu is laid out.
            // Nothing else on this page depends on it.
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
 
            // Open new inner row/column container in between the title bar and the rest of the container.
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

            // This last row gets no content before the bounding helper closes things off, so it
            // adds nothing visible between the menus and the user options.
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
             
            // Closes the page the same way the other display methods here do, centered according
            // to the sidebar flag.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
             

        }

        /// <summary>
        /// Reads every row of AffinityClusterIndex ordered by title and copies each row into a
        /// four-column DataTable as strings. It skips rows whose title is blank, renders the table,
        /// and then appends the options box. Rows blanked by DeleteAffinityCluster therefore never
        /// show up in this list.
        /// </summary>
        public void ListAffinityClusters(Hashtable userHash, ArrayList responseBodyArrayList)
        //
        // Create a dataTable showing the affinity clusters profiled in the AffinityClusterIndex table.
        //
        {
            AppendHtmlHeading("Affinity Clusters", true, false, 2, userHash, responseBodyArrayList);

            // The table exists only to feed AppendHtmlDataTable. It is cleared once the table has
            // been rendered.
            DataTable dataTable = new DataTable("AffinityClusters");

            DataColumn dataColumn = new DataColumn();
            // All four columns are strings with an empty default, so numeric IDs are stored as
            // their decimal text.
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "AffinityClusterID";
            dataColumn.DefaultValue = "";
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Title";
            dataColumn.DefaultValue = "";
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "OwnerID";
            dataColumn.DefaultValue = "";
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            // The column name has a space, unlike the database field TimeCreated, because this
            // name is the heading the rendered table shows.
            dataColumn.ColumnName = "Time Created";
            dataColumn.DefaultValue = "";
            dataTable.Columns.Add(dataColumn);


            ArrayList singleRowList = new ArrayList();
            DataRow dataRow = null;
            // These locals are overwritten on each pass through the read loop. They start as
            // placeholders and are never read before a row sets them.
            int iAffinityClusterID = -1;
            int iOwnerID = -1;
            string sTimeCreated = null;
            string sTitle = null;

            // Rows come back sorted by title, and the rendered table keeps that order because rows
            // are appended as they are read.
            string sqlSelect = "select * from affinityclusterindex order by title";

            // The reader can come back null. In that case the loop is skipped and an empty table
            // with headings is still rendered.
            SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sqlSelect, true, userHash);

            if (sqlDataReader != null)
            {
                while (sqlDataReader.Read())
                {
                    // Direct casts: both ID columns must hold int values for the row, or the cast
                    // throws.
                    iAffinityClusterID = (int)sqlDataReader["AffinityClusterID"];
                    iOwnerID = (int)sqlDataReader["OwnerID"];
                    // A null title or time becomes an empty string, and any other value is
                    // trimmed. For example, "Chess   " is stored as "Chess".
                    sTimeCreated = (string)sqlDataReader["TimeCreated"];
                    if (sTimeCreated != null)
                    {
                        sTimeCreated = sTimeCreated.Trim();
                    }
                    else
                    {
                        sTimeCreated = "";
                    }
                    sTitle = (string)sqlDataReader["Title"];
                    if (sTitle != null)
                    {
                        sTitle = sTitle.Trim();
                    }
                    else
                    {
                        sTitle = "";
                    }
                    dataRow = dataTable.NewRow();
                    // Concatenating with "" turns the int into its decimal text, so 7 becomes "7".
                    dataRow["AffinityClusterID"] = "" + iAffinityClusterID;
                    dataRow["OwnerID"] = "" + iOwnerID;
                    dataRow["Time Created"] = sTimeCreated;
                    dataRow["Title"] = sTitle;

                    // A title that is empty after trimming keeps the row out of the list.
                    // DeleteAffinityCluster sets Title to '' when it keeps a slot, so those slots
                    // are hidden here.
                    if (sTitle.Length > 0)
                    {
                        // dataRow is only a template. LoadDataRow copies its values, and because
                        // the table has no primary key, each call appends a new row and accepts it
                        // at once.
                        dataTable.LoadDataRow(dataRow.ItemArray, true);
                    }

                }

                // The reader is closed only after the loop has read every row. It is inside the
                // null check because there is nothing to close when no reader came back.
                sqlDataReader.Close();
            }

            AppendHtmlDataTable(dataTable, "Affinity Clusters", true, c.iQueueCapacity + 2, c.iQueueCapacity + 2, true, "", userHash, responseBodyArrayList);
            // Clearing after rendering drops the rows. The HTML already appended to the response
            // is unaffected.
            dataTable.Clear();

            AppendHtmlBreak(responseBodyArrayList);

            // This is the standard options box: containers opened, a centered caption, the cluster
            // menu padded by 5-unit spacers, and the containers closed in reverse order.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster Options", true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
 
            AppendHtmlBreak(responseBodyArrayList);

            // The page ends with the user-type options, as the menu page does.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

        }

        /// <summary>
        /// Renders the create form, which posts to the createAffinityCluster action. It has a Title
        /// text field, an OwnerID dropdown of users, and five dropdowns of ItemIndex entries for
        /// the cluster's custom menu bar, banner, left and right sidebars, control panel and
        /// trailer. The options box comes after the form is closed.
        /// </summary>
        public void DisplayCreateAffinityClusterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        //
        // This method displays the form for creating 
        // a new affinity cluster. 
        //
        {
            // ColCellPadding is optional. When it is missing or empty the padding stays 0, and a
            // value that is not numeric makes Convert.ToInt32 throw a FormatException.
            string columnarCellPaddingValue = (string)userHash["ColCellPadding"];
            int iCellPadding = 0;
            if (columnarCellPaddingValue != null && !columnarCellPaddingValue.Equals(""))
                iCellPadding = Convert.ToInt32(columnarCellPaddingValue);

            string fillColor1 = (string)userHash["FillColor1"];

            // This one variable is reused for each item dropdown. Each assignment below replaces
            // it completely before it is passed on.
            string sWhereClause = "";
            // Unboxing casts: ID and Course must both be present in userHash as ints. A missing
            // key unboxes null and throws before any markup is written.
            int iID = (int)userHash["ID"];
            int iCourse = (int)userHash["Course"];


            // The action URL is c.sMyIPAddress followed by the page path and the
            // createAffinityCluster query string, which selects the handler for the post.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createAffinityCluster", responseBodyArrayList);

            AppendHtmlHeading("Create a New Affinity Cluster",
                              /*centered=*/true,
                              /*counted=*/false,
                              2,
                              userHash,
                              responseBodyArrayList);

            // The field frame opens inside the form and is closed before the form is concluded, so
            // all fields and the button sit inside the frame.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blanks to give this affinity cluster a title.", true, responseBodyArrayList);
            // Both field tables use the same padding read from userHash above and the fill color
            // from FillColor1.
            BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", fillColor1, "", responseBodyArrayList);

            // The title
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // The field name "Title" is the posted key that carries the cluster's title.
            AppendHtmlField("", 1, "Title", null, 70, 252, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you know the following information, you can pull down the", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "menus and provide it now, or you can make these assignments later on.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", fillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Owner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The values come from UserID in the Users table, limited to rows with UserType < 4. A
            // first entry "None Right Now" with value "0" lets the owner be chosen later. The
            // option text is put together from LastName, FirstName and SerfName with the
            // separators given between them.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,
                                                "Users",
                                                "None Right Now",
                                                "0",
                                                "UserID", "UserType < 4", "",
                                                "LastName", ", ",
                                                "FirstName", " -- ",
                                                "SerfName", "", "",
                                                "", "",
                                                60,
                                                userHash,
                                                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Default Custom Menu Bar", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The list is limited to items of this category owned by the current user or by an
            // instructor of the current course, through TeamTeaching or Courses. With iID 12 and
            // iCourse 3 the clause reads "Category = 25 and ((OwnerID = 12) or OwnerID in (Select
            // InstructorID from TeamTeaching where CourseID = 3) or OwnerID in (Select
            // InstructorID from Courses where CourseID = 3))".
            sWhereClause = "Category = 25"
                                      + " and ((OwnerID = " + iID
                                               + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
                                                                   + iCourse + ")"
                                               + " or OwnerID in (Select InstructorID from Courses where CourseID = "
                                                                  + iCourse + "))";
            // The dropdown is filled from ItemIndex, and each option's value is its ItemID. "No
            // Replacement" with value "0" is the choice to leave this element unset.
            AppendHtmlDropdownMenuFedFromTable("CustomMenuBar", 1,
                                                "ItemIndex",
                                                "No Replacement",
                                                "0",
                                                "ItemID", sWhereClause, "Item ",
                                                "ItemID", ": ",
                                                "Title", "",
                                                "", "",
                                                "", "ItemID",
                                                "", 60,
                                                userHash,
                                                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Default Custom Banner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // Same ownership filter as above, with only the category number changed. The five item
            // dropdowns differ only in category, label and field name, so a change to the filter
            // has to be made in all five copies.
            sWhereClause = "Category = 26"
                                      + " and ((OwnerID = " + iID
                                               + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
                                                                   + iCourse + ")"
                                               + " or OwnerID in (Select InstructorID from Courses where CourseID = "
                                                                  + iCourse + "))";
            AppendHtmlDropdownMenuFedFromTable("CustomBanner", 1,
                                                "ItemIndex",
                                                "No Replacement",
                                                "0",
                                                "ItemID", sWhereClause, "Item ",
                                                "ItemID", ": ",
                                                "Title", "",
                                                "", "",
                                                "", "ItemID",
                                                "", 60,
                                                userHash,
                                                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Default Custom Left Sidebar", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // This category and the right-sidebar one below come from named values instead of
            // literals. The rest of the clause is identical.
            sWhereClause = "Category = " + c.ITEM_LEFT_SIDEBAR
                                      + " and ((OwnerID = " + iID
                                               + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
                                                                   + iCourse + ")"
                                               + " or OwnerID in (Select InstructorID from Courses where CourseID = "
                                                                  + iCourse + "))";
            AppendHtmlDropdownMenuFedFromTable("CustomLeftSidebar", 1,
                                                "ItemIndex",
                                                "No Replacement",
                                                "0",
                                                "ItemID", sWhereClause, "Item ",
                                                "ItemID", ": ",
                                                "Title", "",
                                                "", "",
                                                "", "ItemID",
                                                "", 60,
                                                userHash,
                                                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Custom Right Sidebar", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            sWhereClause = "Category = " + c.ITEM_RIGHT_SIDEBAR
                                      + " and ((OwnerID = " + iID
                                               + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
                                                                   + iCourse + ")"
                                               + " or OwnerID in (Select InstructorID from Courses where CourseID = "
                                                                  + iCourse + "))";
            // The posted field is named CustomRightSidebar, which matches the naming of the other
            // item dropdowns.
            AppendHtmlDropdownMenuFedFromTable("CustomRightSidebar", 1,
                                                "ItemIndex",
                                                "No Replacement",
                                                "0",
                                                "ItemID", sWhereClause, "Item ",
                                                "ItemID", ": ",
                                                "Title", "",
                                                "", "",
                                                "", "ItemID",
                                                "", 60,
                                                userHash,
                                                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Default Custom Control Panel", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            sWhereClause = "Category = 24"
                                      + " and ((OwnerID = " + iID
                                               + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
                                                                   + iCourse + ")"
                                               + " or OwnerID in (Select InstructorID from Courses where CourseID = "
                                                                  + iCourse + "))";
            // Same pattern as the other item dropdowns, here for the control-panel category.
            AppendHtmlDropdownMenuFedFromTable("CustomControlPanel", 1,
                                                "ItemIndex",
                                                "No Replacement",
                                                "0",
                                                "ItemID", sWhereClause, "Item ",
                                                "ItemID", ": ",
                                                "Title", "",
                                                "", "",
                                                "", "ItemID",
                                                "", 60,
                                                userHash,
                                                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Default Custom Trailer", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            sWhereClause = "Category = 27"
                                      + " and ((OwnerID = " + iID
                                               + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
                                                                   + iCourse + ")"
                                               + " or OwnerID in (Select InstructorID from Courses where CourseID = "
                                                                  + iCourse + "))";
            // This is the last item dropdown before the table is closed. Its field name
            // CustomTrailer is the posted key.
            AppendHtmlDropdownMenuFedFromTable("CustomTrailer", 1,
                                                "ItemIndex",
                                                "No Replacement",
                                                "0",
                                                "ItemID", sWhereClause, "Item ",
                                                "ItemID", ": ",
                                                "Title", "",
                                                "", "",
                                                "", "ItemID",
                                                "", 60,
                                                userHash,
                                                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);


            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create the affinity cluster, click the Create button.", true, responseBodyArrayList);

            // The Create button is the only submit control, so pressing it sends Title, OwnerID
            // and the five item IDs together.
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            // The frame is closed before the form. Conclude calls follow the reverse of the Begin
            // order at the top of the method.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            // The options box lies outside the form, so its links are not part of the post.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster Options", true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


        }




        /// <summary>
        /// Renders the delete form through the guts method with a fixed heading, then appends the
        /// options box and the user options that the guts method leaves out.
        /// </summary>
        public void DisplayDeleteAffinityClusterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        //
        // This method displays a menu allowing a user to delete an affinity cluster. 
        //
        {
            displayDeleteAffinityClusterFormGuts("Delete an Affinity Cluster", userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster Options", true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
 
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


        }

        /// <summary>
        /// Writes only the delete form itself: a heading from sTitle, a prompt, a single
        /// AffinityClusterID dropdown and a Delete button, all posting to the deleteAffinityCluster
        /// action. It appends no options box, which leaves the page footer to the caller.
        /// </summary>
        public void displayDeleteAffinityClusterFormGuts(string sTitle, Hashtable userHash, ArrayList responseBodyArrayList)
        //
        // This method displays a menu allowing a user to delete an affinity cluster. 
        //
        {
            // Padding is parsed the same way as in the create form but is never used again in this
            // method.
            string columnarCellPaddingValue = (string)userHash["ColCellPadding"];
            int iCellPadding = 0;
            if (columnarCellPaddingValue != null && !columnarCellPaddingValue.Equals(""))
                iCellPadding = Convert.ToInt32(columnarCellPaddingValue);

            String sMessage = null;


            // The deleteAffinityCluster action is where DeleteAffinityCluster runs when Delete is
            // pressed.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteAffinityCluster", responseBodyArrayList);

            AppendHtmlHeading(sTitle,
                              /*centered=*/true,
                              /*counted=*/false,
                              2,
                              userHash,
                              responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // The prompt is split across two centered text calls, so each half is written as its
            // own line.
            sMessage = "Pull down the menu to select the Affinity Cluster you want to";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);


            // The field name AffinityClusterID must match the key DeleteAffinityCluster reads from
            // the request. The values are the cluster IDs and the option text is the Title. No
            // table filter and no placeholder choice are passed.
            AppendHtmlDropdownMenuFedFromTable("AffinityClusterID", 1,
                                                "AffinityClusterIndex",
                                                "",
                                                "",
                                                "AffinityClusterID", "", "",
                                                "Title", "",
                                                "", "",
                                                "", "", "",
                                                "", "",
                                                60,
                                                userHash,
                                                responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            // Nothing follows the form here. The caller adds whatever comes after it.
            ConcludeHtmlForm(true, responseBodyArrayList);


        }




        /// <summary>
        /// Handles a post from the delete form. It checks that an ID was sent, then either removes
        /// the row or blanks it, depending on the ID, and writes a result page. On a missing ID it
        /// returns after one feedback message without running any SQL.
        /// </summary>
        public void DeleteAffinityCluster(Hashtable userHash, ArrayList responseBodyArrayList)
        //
        // This method deletes the affinity cluster selected on the page generated by method
        // DisplayDeleteAffinityClusterForm().  The method is executed when the user presses the Delete button.
        //
        {
            // userHash must carry the current HttpRequest under "HttpRequest". Its indexer looks
            // the name up in the query string, the form, the cookies and the server variables.
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            string sAffinityClusterID = request["AffinityClusterID"];


            String sErr1 = null;
            String sErr2 = null;

            // Make sure no necessary information was left blank.
            bool bHasNullValue = false;
            // A null or empty value is the only input check. Anything else goes on to the numeric
            // conversion.
            if (sAffinityClusterID == null || sAffinityClusterID.Length == 0)
            {
                bHasNullValue = true;
            }

            if (bHasNullValue)
            {
                sErr1 = "You left a field blank on the Affinity Cluster Deletion page.";
                sErr2 = "The role was not deleted.";
                // Writes the feedback box and returns at once, so this page gets no options box.
                AppendHtmlTotalAffinityFeedbackMessage("Delete an Affinity Cluster",
                                                   sErr1, sErr2, "", "",
                                                   userHash, responseBodyArrayList);
                return;
            }

            string sqlDelete = ""; // General purpose variable.
            // A value that is not numeric makes Convert.ToInt32 throw a FormatException. Calling
            // ToString on a string returns the same text.
            int iAffinityClusterIDFromForm = System.Convert.ToInt32(sAffinityClusterID.ToString());

            // IDs below the c.identityAffinityClusterIDinAffinityClusterIndexTable value have
            // their row deleted. IDs equal to or above it keep the row with OwnerID 0 and an empty
            // TimeCreated and Title. For example, with a threshold of 10, ID 9 is deleted and ID
            // 10 is blanked.
            if (iAffinityClusterIDFromForm < c.identityAffinityClusterIDinAffinityClusterIndexTable)
            {
                sqlDelete = "delete from AffinityClusterIndex where AffinityClusterID = " + iAffinityClusterIDFromForm;
            }
            else
            {
                // The blank Title is what makes ListAffinityClusters leave the kept slot out of
                // its listing.
                sqlDelete = "update AffinityClusterIndex set OwnerID = 0, TimeCreated = '', Title = '' where AffinityClusterID = " + iAffinityClusterIDFromForm;
            }

            // A nonzero result is taken as success. Zero skips this branch and falls through to
            // the "not deleted" message at the end.
            int iErr = SubmitSQLExecuteNonQuery(sqlDelete, userHash);
            if (iErr != 0)
            {
                // The success page shows a heading, the options box and the user options, then
                // returns so the failure message below is not written as well.
                AppendHtmlHeading("The Affinity Cluster Was Deleted",
                                  /*centered=*/true,
                                  /*counted=*/false,
                                  2,
                                  userHash,
                                  responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);

                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster Options", true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
 
                AppendHtmlBreak(responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


                return;
            }

            // Reached only when the statement's result was zero. It writes a feedback box with no
            // options box.
            AppendHtmlTotalAffinityFeedbackMessage("Affinity Cluster Not Deleted", "An error has occured", "The affinity cluster was not deleted", "", "",
                                              userHash, responseBodyArrayList);


        }




        /// <summary>
        /// Renders the reconfigure form, which posts the chosen AffinityClusterID to the
        /// reconfigureSpecificAffinityCluster action. The options box and user options are appended
        /// after it.
        /// </summary>
        public void DisplayReconfigureAffinityClusterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        //
        // This method displays the menus for reconfiguring affinity clusters.
        //
        {
            // Here the heading is written before the padding and fill color are read. The create
            // form reads them before its heading.
            AppendHtmlHeading("Reconfigure an Existing Affinity Cluster",
                              /*centered=*/true,
                              /*counted=*/false,
                              2,
                              userHash,
                              responseBodyArrayList);
            
            string columnarCellPaddingValue = (string)userHash["ColCellPadding"];
            int iCellPadding = 0;
            if (columnarCellPaddingValue != null && !columnarCellPaddingValue.Equals(""))
                iCellPadding = Convert.ToInt32(columnarCellPaddingValue);

            string fillColor1 = (string)userHash["FillColor1"];

            // This form is opened inside the field frame, the reverse of the create form's order,
            // and the Conclude calls below close the frame first and then the form.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureSpecificAffinityCluster", responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the affinity cluster you want", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);



            BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", fillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            // A single cell holds both the label and the dropdown, unlike the two-cell rows in the
            // create form.
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster", false, responseBodyArrayList);

            // This dropdown is built the same way as the one in the delete form, so the posted
            // field has the same name, AffinityClusterID.
            AppendHtmlDropdownMenuFedFromTable("AffinityClusterID", 1,
                                                "AffinityClusterIndex",
                                                "",
                                                "",
                                                "AffinityClusterID", "", "",
                                                "Title", "",
                                                "", "",
                                                "", "", "",
                                                "", "",
                                                60,
                                                userHash,
                                                responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);


            ConcludeHtmlTable(responseBodyArrayList, true);

            // The paragraph break puts the Reconfigure button below the table.
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);


            AppendHtmlBreak(responseBodyArrayList);

            // This is the same options box as on the other pages, placed after the form is closed.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster Options", true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            // The page ends with the user-type options, centered according to the sidebar flag.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


        }




    }


}
