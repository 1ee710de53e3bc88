/*
 * Creates, lists, confirms, deletes and offers renaming of the communities that belong to the
 * current affinity cluster. Each method reads the request and the current cluster through
 * userHash, queries or changes the CommunityIndex table (the delete also clears
 * CommunityProperties), and then appends HTML fragments in order to responseBodyArrayList. The
 * Begin and Conclude layout helpers must stay paired and in sequence, because each one only
 * appends an opening or closing fragment. The listing pages link to Default.aspx with the
 * community ID after a dot. The confirmation and rename forms post CommunityID back as a form
 * field. Titles are stored with critical characters converted to HTML hex codes, and they are
 * converted back and then HTML-encoded before the listings show them.
 */
using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;


namespace Serf
{
public partial class Affinity : Serf.Utility
{


    /// <summary>
    /// Builds a community in the current affinity cluster from the posted Title field, then renders
    /// a success page. The steps run in a fixed order: the title is validated, checked for a
    /// duplicate inside this cluster, given an ID, and inserted. Only after all of that does any
    /// page HTML get appended, so every early return leaves the page frame unopened.
    /// </summary>
    public void CreateAffinityCommunity(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        // Affinity title.
        int iAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
        // The cluster title is fetched up front but is used only as the level-1 heading of the
        // success page.
        string sAffinityClusterTitle = GetAffinityClusterTitle(iAffinityClusterID.ToString(), userHash, responseBodyArrayList);

        // The request object is expected in userHash under the key "HttpRequest". The cast assumes
        // the caller stored it there.
        HttpRequest oHttpRequest = (HttpRequest) userHash["HttpRequest"];

        ///////////////////////
        // Community title.
        string sCommunityTitle = oHttpRequest["Title"];

        // A null value means the field was absent, and an empty string means it was submitted
        // blank. A title made only of spaces is not empty, so it passes this check.
        if (sCommunityTitle == null || sCommunityTitle.CompareTo("") == 0)
        {
            AppendHtmlTotalAffinityFeedbackMessage("Create a Community", "A field was left blank on the community creation form.", "The community cannot be created.", "", "", userHash, responseBodyArrayList);
            return;
        }

        // Avoid duplicate titles within this affinity cluster.
        string sInsertCommand = "select * from CommunityIndex where AffinityClusterID = " + iAffinityClusterID + " and title = '" + ConvertCriticalCharsToHtmlHexCodes(sCommunityTitle) + "'";
        // The comparison uses the hex-coded form of the title, which matches how the insert below
        // stores it. A non-null scalar is taken to mean that a row with this title already exists
        // in this cluster. A community with the same title in another cluster does not block
        // creation.
        object oScalar = SubmitSqlExecuteScalar(sInsertCommand, userHash);
        // The duplicate message decodes and HTML-encodes the title, so markup characters typed by
        // the user appear as text.
        if (oScalar != null)
        {
            // If this name is same as already existing one.
            AppendHtmlTotalAffinityFeedbackMessage("Create a Community", "A community named " + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sCommunityTitle, false)), " already exists. You cannot create a duplicate title.", "", "", userHash, responseBodyArrayList);
            return;
        }
        ///////////////////////

        int iLastInsertId = GetIdentityForColumnInTable("CommunityIndex", "CommunityID", userHash, responseBodyArrayList);
        // A zero from the identity lookup is treated as failure, and the lookup is tried exactly
        // once more before giving up.
        if (iLastInsertId == 0)
        {
            // Try again if anything was messed up with the query.
            iLastInsertId = GetIdentityForColumnInTable("CommunityIndex", "CommunityID", userHash, responseBodyArrayList);
        }

        // If the ID is still zero after the retry, the method returns without appending any
        // message or page HTML.
        if (iLastInsertId == 0)
        {
            return;
        }

        // The value from getTime is written into the fourth column of the new row as a quoted
        // string.
        JavaDate oJavaDate = new JavaDate();

        // The values are positional, so they must follow the CommunityIndex column order:
        // community ID, cluster ID, hex-coded title, then time. Adding or reordering a column in
        // the table would require this statement to change too.
        sInsertCommand = "insert into CommunityIndex values (" + iLastInsertId + ", " + iAffinityClusterID + ", '" + ConvertCriticalCharsToHtmlHexCodes(sCommunityTitle) + "', '" + oJavaDate.getTime() + "')";
        // The number of rows affected is the only signal that the insert worked. A zero result
        // produces a failure message instead of the success page.
        int iRowsAffected = SubmitSQLExecuteNonQuery(sInsertCommand, userHash);
        if (iRowsAffected == 0)
        {
            AppendHtmlTotalAffinityFeedbackMessage("Community Not Created", "An error has occurred.", "The community was not created.", "", "", userHash, responseBodyArrayList);
            return;
        }

        ///////////////////////////////////

        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

        // The page opens with the cluster title as the level-1 heading inside the bounding table.
        AppendHtmlHeadingWithStyle(sAffinityClusterTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

        ///////////////////////////////////////////
        // MAIN PART OF PAGE REPORTING SUCCESS.

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        // This opens the dialog table and its inner table. They are closed in reverse order by the
        // two ConcludeHtmlAffinityDialog calls further down.
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

        string sCreatedQuestionHeading = @"<span class=""AffinityHeading3"">New Community Created</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCreatedQuestionHeading, false, responseBodyArrayList);

        // The sequence of closing the column, closing the row, opening a row and opening a column
        // moves output to the next row of the inner dialog table. The same pattern recurs
        // throughout this file.
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following community has been created:" , false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableTitleCenter", userHash, responseBodyArrayList);
        // The stored hex codes are converted back to characters and then HTML-encoded. This way
        // the new title displays exactly as typed, without being interpreted as markup.
        string sTitleOfNewCommunity = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sCommunityTitle, false));
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitleOfNewCommunity, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

        // The link is built from c.sMyIPAddress plus the ReconfigureAffinity query. This lets the
        // user attach a group to the new community next.
        string sHotlinkCall = @"You can <a class=""AffinityDialogInnerTable"" href=""" + c.sMyIPAddress + @"/Default.aspx?ReconfigureAffinity"">reconfigure a group</a> ";
        sHotlinkCall = sHotlinkCall + "to belong to this community, or scroll down for other options.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHotlinkCall, false, responseBodyArrayList);

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        // Both dialog tables are closed here, before the bounding-table rows that hold the menus
        // are opened.
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

        ///////////////////////////////////////////

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        // A fresh bounding-table row is opened for the manage menu.
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        // Another bounding-table row holds the current-affinity menu, which is drawn in two
        // columns.
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        // This closes the field frame, form and spacer-table wrappers before the user's option
        // links are appended as the last output.
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        ConcludeHtmlForm(true, responseBodyArrayList);
        ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

        // The option links depend on the user's type and level, and on c.bCenteringDueToSidebar
        // for their alignment.
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }



    ///////////////////////////////////////////////////////////////////////////



    public void DisplayDeleteAffinityCommunityMenu(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        // Lists every community of the current cluster as a numbered link of the form
        // DeleteAffinityCommunity.<ID>, which leads to the confirmation form. All rows are read
        // into two parallel lists and the reader is closed before any HTML is written, so index i
        // in both lists always refers to the same community.
        int iAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
        string sAffinityClusterTitle = GetAffinityClusterTitle(iAffinityClusterID.ToString(), userHash, responseBodyArrayList);

        // These start values are overwritten for each row read, and are never used when the query
        // returns no rows.
        int iCommunityID = -1;
        string sCommunityTitle = "";

        string sNameListing = "";

        ArrayList listCommunityTitles = new ArrayList();
        ArrayList listCommunityIDs = new ArrayList();

        ///////////////////////
        // Show communities in this affinity cluster.
        string sSqlCommand6 = "Select CommunityID, Title from CommunityIndex where  AffinityClusterID = " + iAffinityClusterID;

        // If the reader comes back null, both lists stay empty and the page shows its heading and
        // instructions above an empty lister table.
        SqlDataReader oSqlDataReader6 = SubmitSqlExecuteReader(sSqlCommand6, true, userHash);
        if (oSqlDataReader6 != null)
        {
          while (oSqlDataReader6.Read())
          {
            // The cast assumes the CommunityID column holds an int. Its ID is added in the same
            // iteration as its title, which keeps the two lists aligned.
            iCommunityID = (int) oSqlDataReader6["CommunityID"];
            listCommunityIDs.Add(iCommunityID);

            sCommunityTitle = (string) oSqlDataReader6["Title"];
            if (sCommunityTitle != null)
            {
                // Surrounding whitespace is removed so the listed name shows without padding.
                sCommunityTitle = sCommunityTitle.Trim();
            }
            else
            {
                sCommunityTitle = "";
            }

            listCommunityTitles.Add(sCommunityTitle);
          }
          // The reader is closed once every row has been consumed, before the page layout begins.
          oSqlDataReader6.Close();
        }

        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        AppendHtmlHeadingWithStyle(sAffinityClusterTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        string sListingQuestionHeading = @"<span class=""AffinityHeading3"">Delete a Community in This Affinity Cluster</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sListingQuestionHeading, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the communities in this affinity cluster. ", false, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the name of a community to delete it, or scroll down for other options.", false, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);


        string sTemp1 = "";
        // The loop count comes from the title list. Both lists receive exactly one entry per row,
        // so the ID list always has the same length.
        int iTitleCount = listCommunityTitles.Count;
        for (int i = 0; i < iTitleCount; i++)
        {
          int iConservativeCommunityID = (int) listCommunityIDs[i];

          BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
          // The number is one-based. For example, i = 0 gives "1.&nbsp;", and the non-breaking
          // space keeps the number and the dot together in the right-aligned column.
          sNameListing = "" + (i + 1) + ".&nbsp;";
  
          BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNameListing, false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
  
          BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
  
          // The ID comes from the database rather than from the request. For example, community 42
          // links to Default.aspx?DeleteAffinityCommunity.42. The visible name is decoded from hex
          // codes and then HTML-encoded.
          sTemp1 = @"<a class=""AffinityListerTable"" href=""" + c.sMyIPAddress + "/Default.aspx?DeleteAffinityCommunity." + iConservativeCommunityID + @""">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string) listCommunityTitles[i], false)) + @"</a>";
          sNameListing = sTemp1;
  
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNameListing, false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        }

        // This closes the lister table and the inner-dialog column and row that contain it.
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);

        BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);




        ////////////////////////////////////////

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        // These close the inner dialog table and the dialog table opened at the start of the page.
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
        // In this method both menus are written into the same column, one after the other.
        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
        // The bounding table is closed before the user's option links are appended at the end.
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }



    /// <summary>
    /// Shows the confirmation step for a community chosen from the delete listing. Nothing is
    /// deleted here: the form posts to deleteAffinityCommunity with the ID as the CommunityID
    /// field, and DeleteAffinityCommunity checks the cluster again before removing anything.
    /// </summary>
    public void DisplayDeleteAffinityCommunityAreYouSureForm(string sCommunityID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        // The title is looked up from the ID taken from the listing link, to name the community in
        // the prompt.
        string sCommunityTitle = GetCommunityTitle(sCommunityID, userHash, responseBodyArrayList);

        int iAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
        // The heading shows the user's current cluster, whichever cluster the ID belongs to.
        string sCurrentAffinityTitle = GetAffinityClusterTitle(iAffinityClusterID.ToString(), userHash, responseBodyArrayList);

        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        AppendHtmlHeadingWithStyle(sCurrentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

        // The form opens inside the first inner-dialog column and stays open across several rows.
        // It closes only after the submit button and the CommunityID field, so both are inside it
        // and are posted together.
        BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteAffinityCommunity", responseBodyArrayList);
        string sDeleteFormPrompt = @"<span class=""AffinityHeading3"">Delete a Community</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDeleteFormPrompt, false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have chosen to delete the community entitled:", false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableTitleCenter", userHash, responseBodyArrayList);
        // The community title is centred in its own row, using the title style.
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCommunityTitle, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, @"Click the Delete button if you are sure you really want to delete this community.", false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // The Delete button and the field carrying the ID share the centred last row of the inner
        // table.
        AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
        // The ID string received by this method is written back unchanged as the CommunityID field
        // value, for the delete handler to read.
        AppendHtmlField(null, 3, "CommunityID", sCommunityID, 0, 0, true, responseBodyArrayList);
        // The form is closed here, after everything that must be posted is inside it.
        ConcludeHtmlForm(true, responseBodyArrayList);

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        // In this method the current-affinity menu sits in a left-aligned bounding column.
        BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
        // The option links for the user's type and level close the page.
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }



    /// <summary>
    /// Removes one community named by the posted CommunityID, but only when that community belongs
    /// to the user's current cluster. The order of steps matters: the title is read first, then the
    /// ID is validated and parsed, then cluster membership is checked, and only then are both
    /// tables cleared and the success page rendered.
    /// </summary>
    public void DeleteAffinityCommunity(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        HttpRequest oHttpRequest = (HttpRequest) userHash["HttpRequest"];

        string sCommunityID = oHttpRequest["CommunityID"];
        // The title is fetched before anything is deleted, because the row is gone afterwards and
        // the success message still needs the title.
        string sCommunityTitle = GetCommunityTitle(sCommunityID, userHash, responseBodyArrayList);

        // An absent or blank CommunityID stops the method with a feedback message.
        if (sCommunityID == null || sCommunityID.CompareTo("") == 0)
        {
            AppendHtmlTotalAffinityFeedbackMessage("Delete a Community", "A field was left blank on the confirmation form.", "The community cannot be deleted.", "", "", userHash, responseBodyArrayList);
            return;
        }



        ///////////////////////

        int iConservativeAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

        int iCommunityID;
        // A non-numeric ID receives the same denial message as a community from another cluster.
        // Parsing also means that only the integer value, not the raw text, is concatenated into
        // the SQL below.
        if (!int.TryParse(sCommunityID, out iCommunityID))
        {
            AppendHtmlTotalAffinityFeedbackMessage("Deletion Denied", "You may not delete this community because", "you are not in the affinity cluster to which the community belongs.", "", "", userHash, responseBodyArrayList);
            return;
        }

        // Avoid deleting communities which are in other affinities.
        string sSqlCommand = "Select * from CommunityIndex where  AffinityClusterID = " + iConservativeAffinityClusterID + " and CommunityID = " + iCommunityID;
        // The query matches only when both the cluster and the ID agree. For example, community 42
        // stored under cluster 7, requested by a user whose current cluster is 5, returns null and
        // is denied.
        object oSqlReturnValue = SubmitSqlExecuteScalar(sSqlCommand, userHash);
        if (oSqlReturnValue == null)
        {
            AppendHtmlTotalAffinityFeedbackMessage("Deletion Denied", "You may not delete this community because", "you are not in the affinity cluster to which the community belongs.", "", "", userHash, responseBodyArrayList);
            return;
        }
        ///////////////////////

        sSqlCommand = "delete from CommunityIndex where CommunityID = " + iCommunityID;
        SubmitSQLExecuteNonQuery(sSqlCommand, userHash);

        sSqlCommand = "delete from CommunityProperties where CommunityID = " + iCommunityID;
        SubmitSQLExecuteNonQuery(sSqlCommand, userHash);

        // The cluster title for the heading is looked up after the deletion, by cluster ID.
        string sAffinityClusterTitle = GetAffinityClusterTitle(iConservativeAffinityClusterID.ToString(), userHash, responseBodyArrayList);

        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        AppendHtmlHeadingWithStyle(sAffinityClusterTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

        ///////////////////////////////////////////
        // MAIN PART OF PAGE REPORTING SUCCESS.

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        string sCreatedQuestionHeading = @"<span class=""AffinityHeading3"">Community Deleted</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCreatedQuestionHeading, false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        // The message quotes the title that was read before the deletion.
        string sFeedbackMessage = "The community entitled \"" + sCommunityTitle + "\" was deleted as you requested.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedbackMessage, false, responseBodyArrayList);

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        // Both dialog tables close before the bounding-table rows that carry the menus.
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        // A centred bounding row holds the manage menu.
        BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        // A left-aligned bounding row holds the current-affinity menu.
        BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
        // The page ends with the user's option links.
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }



    /// <summary>
    /// Lists the current cluster's communities exactly as the delete listing does, but each link
    /// has the form RenameAffinityCommunity.&lt;ID&gt; and leads to the rename form. The lister
    /// table uses the AffinityListerTable style instead of AffinityListerTableFull.
    /// </summary>
    public void DisplayRenameAffinityCommunityMenu(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        int iAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
        string sAffinityClusterTitle = GetAffinityClusterTitle(iAffinityClusterID.ToString(), userHash, responseBodyArrayList);

        int iCommunityID = -1;
        string sCommunityTitle = "";

        string sNameListing = "";

        ArrayList listCommunityTitles = new ArrayList();
        ArrayList listCommunityIDs = new ArrayList();

        ///////////////////////
        // Show communities in this affinity cluster.
        string sSqlCommand3 = "Select CommunityID, Title from CommunityIndex where  AffinityClusterID = " + iAffinityClusterID;

        // If the reader is null, both lists stay empty and no rows are listed.
        SqlDataReader oSqlDataReader3 = SubmitSqlExecuteReader(sSqlCommand3, true, userHash);
        if (oSqlDataReader3 != null)
        {
          while (oSqlDataReader3.Read())
          {
            // The ID and the title for each row are added in the same iteration, so the two lists
            // stay index-aligned.
            iCommunityID = (int) oSqlDataReader3["CommunityID"];
            listCommunityIDs.Add(iCommunityID);
            sCommunityTitle = (string) oSqlDataReader3["Title"];
            if (sCommunityTitle != null)
            {
                // Whitespace is trimmed from each title before it is shown.
                sCommunityTitle = sCommunityTitle.Trim();
            }
            else
            {
                sCommunityTitle = "";
            }
            listCommunityTitles.Add(sCommunityTitle);
          }
          // The reader is closed once all rows have been read, before any HTML is written.
          oSqlDataReader3.Close();
        }

        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        AppendHtmlHeadingWithStyle(sAffinityClusterTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        string sListingQuestionHeading = @"<span class=""AffinityHeading3"">Rename a Community in This Affinity Cluster</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sListingQuestionHeading, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the communities in this affinity cluster. ", false, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the name of a community to rename it, or scroll down for other options.", false, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);


        string sTemp1 = "";
        // One table row is written per community, numbered from 1.
        int iTitleCount = listCommunityTitles.Count;
        for (int i = 0; i < iTitleCount; i++)
        {
          int iConservativeCommunityID = (int) listCommunityIDs[i];

          BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
          sNameListing = "" + (i + 1) + ".&nbsp;";
  
          BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNameListing, false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
  
          BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
  
          // The target uses the database ID. For example, community 42 links to
          // Default.aspx?RenameAffinityCommunity.42. The visible name is decoded from hex codes
          // and then HTML-encoded.
          sTemp1 = @"<a class=""AffinityListerTable"" href=""" + c.sMyIPAddress + "/Default.aspx?RenameAffinityCommunity." + iConservativeCommunityID + @""">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string) listCommunityTitles[i], false)) + @"</a>";
          sNameListing = sTemp1;
  
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNameListing, false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        }
        // This closes the lister table and the column and row that wrap it.
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);


        ////////////////////////////////////////

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        // These close the inner dialog table and the dialog table.
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
        // Both menus are written into the same centred column.
        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
        // The option links for the user's type and level are appended last.
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }



    /// <summary>
    /// Shows a form that pre-fills the current title of the chosen community and posts the new
    /// title back with the community ID. It only renders; it changes nothing in the database.
    /// </summary>
    public void DisplayRenameAffinityCommunityForm(string sCommunityID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        // This value stays in place when the ID does not parse or no row matches. For example, an
        // ID of "abc" leaves "-1" as the pre-filled title.
        string sCommunityTitle = "-1";

        int iCommunityID;
        // Only a parsed integer is placed into the lookup query.
        if (int.TryParse(sCommunityID, out iCommunityID))
        {
          string sSqlCommand40 = "select Title from CommunityIndex where CommunityID = " + iCommunityID;
          object oSqlReturnValue40 = SubmitSqlExecuteScalar(sSqlCommand40, userHash);
          if (oSqlReturnValue40 != null)
          {
            sCommunityTitle = (string) oSqlReturnValue40;
          }
        }

        // Hex codes are converted back to characters, so the text box and the prompt show the
        // title as the user typed it.
        sCommunityTitle = ConvertHtmlHexCodesToChars(sCommunityTitle, false);

        int iAffinityClusterID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
        string sCurrentAffinityTitle = GetAffinityTitle(iAffinityClusterID.ToString(), userHash, responseBodyArrayList);

        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        AppendHtmlHeadingWithStyle(sCurrentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

        // The form opens inside the first inner-dialog column and closes only after the Title
        // field, the Rename button and the CommunityID field, so all of them are posted together.
        BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?renameAffinityCommunity", responseBodyArrayList);
        string sRenameFormPrompt = @"<span class=""AffinityHeading3"">Rename a Community</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sRenameFormPrompt, false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

        // The title is HTML-encoded here because it is embedded in the prompt text.
        sRenameFormPrompt = "You have asked to rename the community entitled " + HttpUtility.HtmlEncode(sCommunityTitle) + ".<p>";
        sRenameFormPrompt = sRenameFormPrompt + "Please type the new name into the blank below, and then click the Rename button.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sRenameFormPrompt, false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // The text field is named Title, the same request key that CreateAffinityCommunity reads.
        // It is pre-filled with the decoded current title.
        AppendHtmlField("", 1, "Title", sCommunityTitle, 60, 80, true, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        AppendHtmlSubmitButton("Rename", false, responseBodyArrayList);
        // The ID string exactly as received is carried back as CommunityID for the rename handler.
        AppendHtmlField(null, 3, "CommunityID", sCommunityID, 0, 0, true, responseBodyArrayList);
        ConcludeHtmlForm(true, responseBodyArrayList);

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        // The current-affinity menu goes into a left-aligned bounding column.
        BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

        ////////////////////////////////////////

        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ////////////////////////////////////////

        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
        // The page ends with the option links for the user's type and level.
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }



}   // public partial class Affinity








}   // namespace Serf
