/*
 * Builds the HTML dialog for reconfiguring one affinity group and appends all markup to
 * responseBodyArrayList in the order it is produced. The group is named by the AffinityID request
 * value. If that value is missing or not an integer, a feedback message is appended instead and
 * nothing else is drawn. Otherwise the current title, owner and stored affinity properties are
 * read, so every field, dropdown and checkbox opens showing the group's present setting. The form
 * posts to Default.aspx?reconfigureAffinity with one named input per setting, so renaming an input
 * changes the name its value is posted under.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Serf
{
    public partial class Affinity : Utility 
    {
	/// <summary>
	/// Emits the whole page fragment in one pass. Every helper appends to the same list, so the
	/// call order below is the document order of the page. Begin.../Conclude... calls nest like the
	/// tables they produce, so adding a setting row means adding both its opening and closing calls
	/// at the same depth.
	/// </summary>
	public void DisplayReconfigureSpecificAffinityForm(Hashtable userHash, 
				    ArrayList responseBodyArrayList)
	    {
	    // courseNum feeds the roster lookup and the custom item filters. studentID is used only in
	    // those item filters, as one of the allowed item owners.
	    int courseNum, studentID;
	    
	    // These are unboxing casts. A missing "Course" or "ID" key throws NullReferenceException,
	    // and a value that is not an int throws InvalidCastException, before any HTML is written.
	    courseNum = (int)userHash["Course"];
	    studentID = (int)userHash["ID"];
	    Roster roster = new Roster();
	    
	    // The roster ID is kept for the owner dropdown filter further down, which lists the users
	    // on this roster.
	    int rid = roster.getRosterIDforCourse(courseNum, userHash, responseBodyArrayList);

	    // HttpRequest's indexer looks through the query string, form, cookies and server variables
	    // in turn, so AffinityID may arrive by GET or POST. Despite its name, newTitleString holds
	    // that raw ID text, and it is passed unchanged to the property lookups below.
	    HttpRequest request = (HttpRequest)userHash["HttpRequest"];	
	    string newTitleString = request["AffinityID"];
	    
	    // str, boo and, later, entryPoint are reused throughout. str carries each SQL condition or
	    // display text in turn, and boo carries each validation, selection or checkbox state, so
	    // each is set just before its own use.
	    string str, str2;
	    bool boo;
	    string entryPoint = "";

	    // Test for empty fields:

	    boo = false;
	    // A null value means the request carried no AffinityID at all, and an empty string means
	    // it was sent blank; both count as missing.
	    if (newTitleString == null || newTitleString.Length == 0) 
		{
		boo = true;
		}

	    int affinityID = 0;
	    // TryParse runs only when text is present. "42" gives affinityID 42, while "abc" or "4.2"
	    // fail and take the same path as a blank value.
	    if (!boo && !int.TryParse(newTitleString, out affinityID))
		boo = true;

	    if (boo)
	    {
		// The same "left a field blank" message is shown for non-numeric input too, and the method
		// returns before any part of the form is drawn.
		AppendHtmlTotalAffinityFeedbackMessage("Reconfigure a Group",
		    "You left a field blank on the Reconfigure Affinity page.",
		    "The group was not modified.", "", "", userHash, responseBodyArrayList);
		return;
	    }

	    // Passed empty field test.

	    // Query the current values.
	    
	    string oldOwnerID = "";
	    string oldTitle = "";

		
	    // affinityID is the parsed integer, so the query text holds only its decimal form, e.g.
	    // "... where AffinityID = 42".
	    str = "Select OwnerID, Title from AffinityIndex where AffinityID = " +
			    affinityID;
	    // A null reader is tolerated and leaves oldOwnerID and oldTitle empty, as does a query
	    // that finds no matching row.
	    SqlDataReader reader = SubmitSqlExecuteReader(str, true, userHash);
	    if (reader != null)
		{
		// Only the first row is read; any further rows are ignored.
		if (reader.Read())
		    {
		    // OwnerID is turned into text so it can be compared with the UserID values of the
		    // owner dropdown, which preselects the current owner.
		    oldOwnerID = "" + (int)reader["OwnerID"];
		    // A null title becomes "" and any other title is trimmed, so padding stored in the
		    // column does not reach the displayed text or the Title field.
		    oldTitle = (string)reader["Title"];
		    if (oldTitle != null)
			oldTitle = oldTitle.Trim();
		    else
			oldTitle = "";		
		    }
		reader.Close();
		}

	    // The heading title comes from GetAffinityTitle on the raw ID text. This is separate from
	    // oldTitle read above, which fills the message line and the Title field.
	    string oldTitleString = GetAffinityTitle(newTitleString, 
						     userHash, 
						     responseBodyArrayList);
	    // From here on, the page is drawn only for a well-formed ID. Note that this can also
	    // happen when the query above found no group.
	    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
	    //Header of HTML 'table' with title and such.
	    AppendHtmlAffinityHeadingsWithStyle(System.Convert.ToInt32(newTitleString),
		"Group", oldTitleString, "Action", "Reconfigure",
		"AffinityBoundingTable", userHash, responseBodyArrayList);
	    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

	    // Establish the HTML table for the dialog box, with inner table, et cetera.	
	    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, 
		    responseBodyArrayList);
	    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, 
		    responseBodyArrayList);
	    // Every input appended between here and ConcludeHtmlForm near the end is submitted with
	    // this post to the reconfigureAffinity target.
	    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureAffinity", 
		    responseBodyArrayList);
	    // Explain twhat's going on and have them enter the affinity name, et cetera.
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		    "You chose to reconfigure the group named<br>", 
		    false, responseBodyArrayList);
	    
	    // Hex-coded characters in the stored title are turned back into characters for display,
	    // and the period is appended after that conversion.
	    string displayOldTitle = ConvertHtmlHexCodesToChars(oldTitle, false) + ".";
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		displayOldTitle, // To include trailing period.  
		false, responseBodyArrayList);

	    // The next field holds newTitleString exactly as it arrived, not the parsed affinityID, so
	    // the handler receives the same text that was requested.
	    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
	    
	    // Keep track of the AffinityID for the form handler:
	    AppendHtmlField(null, 3, 
			    "AffinityID", newTitleString.ToString(), 
			    0, 0, true, responseBodyArrayList);
			    
	    // Each labelled setting below follows one pattern: a right-aligned label column, then a
	    // left-aligned column holding the input, then the column and the row are concluded.
	    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnRight(userHash, 
		    responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
	    // The Title field starts with the decoded current title, so submitting without edits sends
	    // the existing title back.
	    AppendHtmlField("", 1, // Param 2 is field type.
		"Title", // Param 3 is the name for the field.
		ConvertHtmlHexCodesToChars(oldTitle, false), // Param 4 is initial value.
		70, // Param 5 is width in its element.
		252, // Param 6 is length limit, 252 in prototype by analogy with AffinityIndex.
		true, // Param 7 = Whether to put the field name to left of field within <td>.
		responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    
	    // Owner row: the label goes in the right-aligned column, and the user dropdown goes in the
	    // left-aligned column.
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Owner",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);
	    
	// Make dropdown for which instructor owns the affinity:

	    // Find current affinity cluster:
	    
	    int cid = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

	    // The owner candidates are users on this course's roster plus members of any affinity in
	    // the current cluster. With rid 4 and cid 2, the condition reads "UserID IN (select UserID
	    // from Rosters where RosterID = 4) OR UserID IN (... where AffinityClusterID = 2) )". cid
	    // also scopes the community list and the role list further down.
	    str = "UserID IN (select UserID from Rosters where RosterID = " + rid + ") OR " + 
		    "UserID IN (select UserID from AffinityMembers where AffinityID IN (select AffinityID from AffinityClusterIndex where AffinityClusterID = " + cid + ") )";

	    // UserID is passed both as the option value and as the comparison column, so oldOwnerID
	    // decides which user is preselected. The extra "None Right Now" item carries the value
	    // "0". When the group lookup found nothing, oldOwnerID is "" and matches no UserID.
	    AppendHtmlDropdownMenuFedFromTable("OwnerID",
			1,
			"Users", 
			"None Right Now",
			"0",
			"UserID", 
			str,
			"", // Suffix for tags.
			"LastName", 
			", ",
			"FirstName",
			" -- ",
			"SerfName", 
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"UserID", 
			oldOwnerID, 
			60, // menuWidth
			userHash, responseBodyArrayList);
			
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    // Entry Point row: one dropdown whose options are fixed constants, not rows from a table.
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Entry Point",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	// Insert "Entry Point" property.

	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_EntryPoint,
		newTitleString, userHash, responseBodyArrayList);

	    // The stored entry-point property, read into entryPoint just above, decides which of the
	    // five options below is marked selected. Each option's value is the ToString of its
	    // constant, so a stored value must equal that text exactly to select it.
	    BeginHtmlDropdownMenu("EntryPoint", 
	    			    1, responseBodyArrayList);

	    boo = false;
	    // An empty property counts as the Affinity Groups choice, so a group with no stored entry
	    // point shows that option as selected.
	    if (entryPoint.Equals("") || 
	       (entryPoint.Equals(c.AFFINITY_ENTRYPOINT_AFFINITY_MENU.ToString())))
		boo = true;
	    AppendHtmlDropdownMenu(c.AFFINITY_ENTRYPOINT_AFFINITY_MENU.ToString(),
				    "Affinity Groups", boo, 
				    responseBodyArrayList);

	    boo = false;
	    // The remaining options are selected only on an exact string match. A stored value that
	    // matches none leaves all five unmarked, and the browser then shows the first option.
	    if (entryPoint.Equals(c.AFFINITY_ENTRYPOINT_DISCUSSION_MENU.ToString()))
		boo = true;
	    AppendHtmlDropdownMenu(c.AFFINITY_ENTRYPOINT_DISCUSSION_MENU.ToString(),
				    "Discussion Forums", boo, 
				    responseBodyArrayList);

	    boo = false;
	    if (entryPoint.Equals(c.AFFINITY_ENTRYPOINT_DISCUSSION_TOPICS.ToString()))
		boo = true;
	    AppendHtmlDropdownMenu(c.AFFINITY_ENTRYPOINT_DISCUSSION_TOPICS.ToString(),
				    "Discussion Topics", boo, 
				    responseBodyArrayList);

	    boo = false;
	    if (entryPoint.Equals(c.AFFINITY_ENTRYPOINT_LIBRARY_MENU.ToString()))
		boo = true;
	    AppendHtmlDropdownMenu(c.AFFINITY_ENTRYPOINT_LIBRARY_MENU.ToString(),
				    "Libraries", boo, 
				    responseBodyArrayList);

	    boo = false;
	    if (entryPoint.Equals(c.AFFINITY_ENTRYPOINT_EZINE_MENU.ToString()))
		boo = true;
	    AppendHtmlDropdownMenu(c.AFFINITY_ENTRYPOINT_EZINE_MENU.ToString(),
				    "Ezines", boo, 
				    responseBodyArrayList);

	    // Closes the entry-point dropdown before its column and row are concluded.
	    ConcludeHtmlDropdownMenu(responseBodyArrayList);

	    // End "Entry Point" property.

	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    
	// COMMUNITY++ ###
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    // Community row: its dropdown is fed from CommunityIndex rather than from fixed constants.
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Community",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	// Insert "Community" property.
	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_Community,
		newTitleString, userHash, responseBodyArrayList);
	    
	    // entryPoint was just reused to hold the Community property. The list is limited to
	    // communities of the current cluster, e.g. "AffinityClusterID = 2".
	    str = "AffinityClusterID = " + cid;

	    // The extra "Affinity Group" item has value "0", and CommunityID is compared with the
	    // stored property to pick the preselected community.
	    AppendHtmlDropdownMenuFedFromTable(
			"Community",
			1,
			"CommunityIndex", // sTableName 
			"Affinity Group", // sAdditionalMenuItemLabel
			"0", // sAdditionalMenuItemValue
			"CommunityID", // sValueSelectString
			str, // sAdditionalSqlCondition (list filter)
			"Community ", // sLabelForTags
			"CommunityID", // sValueSelectString
			": ", // sLiteralInterspersed
			"Title", // sLabelSelectString
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"", // sAdditionalMenuItemValue
			"",
			"CommunityID", // sCompareSelectString
			entryPoint, // identifies selected (default) item
			60, // menuWidth
			userHash, responseBodyArrayList);
			
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    // ### CUSTOM MENU BAR
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    // The six custom item rows that follow share one shape and differ only in field name,
	    // property, and item category.
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Custom Menu Bar",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // Insert "Custom Menu Bar"  property.

	    str = "Category = 25" + 
			    " and ((OwnerID = " + 
			    studentID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + 
			    courseNum + 
			    ") or OwnerID in (Select InstructorID from Courses where CourseID = " + 
			    courseNum + 
			    "))";
	 
	    // The filter built just above keeps ItemIndex rows of category 25 whose owner is the
	    // current user (studentID), an instructor listed in TeamTeaching for this course, or the
	    // course's instructor in Courses. With studentID 9 and courseNum 3, it starts "Category =
	    // 25 and ((OwnerID = 9) or ...". Reading the property afterwards does not touch str.
	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_CustomMenuBar,
		newTitleString, userHash, responseBodyArrayList);
	    
	    // "No Replacement", with value "0", heads the list, and the item whose ItemID equals the
	    // stored property is preselected.
	    AppendHtmlDropdownMenuFedFromTable(
			"CustomMenuBar",
			1,
			"ItemIndex", // sTableName 
			"No Replacement", // sAdditionalMenuItemLabel
			"0", // sAdditionalMenuItemValue
			"ItemID", // sValueSelectString
			str, // sAdditionalSqlCondition (list filter)
			"Item ", // sLabelForTags
			"ItemID", // sValueSelectString
			": ", // sLiteralInterspersed
			"Title", // sLabelSelectString
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"", // sAdditionalMenuItemValue
			"",
			"ItemID", // sCompareSelectString
			entryPoint, // identifies selected (default) item
			60, // menuWidth
			userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    
	    // ### CUSTOM BANNER
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Custom Banner",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // Insert "Custom Banner"  property.

	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_CustomBanner,
		newTitleString, userHash, responseBodyArrayList);

	    // The banner list uses the same owner rule as the menu bar list, with category 26.
	    str = "Category = 26" + 
			    " and ((OwnerID = " + 
			    studentID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + 
			    courseNum + 
			    ") or OwnerID in (Select InstructorID from Courses where CourseID = " + 
			    courseNum + 
			    "))";
				
	    // The CustomBanner field posts the chosen ItemID, or "0" for No Replacement.
	    AppendHtmlDropdownMenuFedFromTable(
			"CustomBanner",
			1,
			"ItemIndex", // sTableName 
			"No Replacement", // sAdditionalMenuItemLabel
			"0", // sAdditionalMenuItemValue
			"ItemID", // sValueSelectString
			str, // sAdditionalSqlCondition (list filter)
			"Item ", // sLabelForTags
			"ItemID", // sValueSelectString
			": ", // sLiteralInterspersed
			"Title", // sLabelSelectString
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"", // sAdditionalMenuItemValue
			"",
			"ItemID", // sCompareSelectString
			entryPoint, // identifies selected (default) item
			60, // menuWidth
			userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    // ### CUSTOM LEFT SIDEBAR
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Custom Left Sidebar",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // Insert "Custom left sidebar"  property.

	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_CustomLeftSidebar,
		newTitleString, userHash, responseBodyArrayList);

	    // Here the category comes from c.ITEM_LEFT_SIDEBAR rather than from a literal; the owner
	    // clauses are the same as in the lists above.
	    str = "Category = " + 
			    c.ITEM_LEFT_SIDEBAR.ToString() + 
			    " and ((OwnerID = " + 
			    studentID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + 
			    courseNum + 
			    ") or OwnerID in (Select InstructorID from Courses where CourseID = " + 
			    courseNum + 
			    "))";
				
	    // The CustomLeftSidebar field follows the same preselection rule as the banner and menu
	    // bar lists.
	    AppendHtmlDropdownMenuFedFromTable(
			"CustomLeftSidebar",
			1,
			"ItemIndex", // sTableName 
			"No Replacement", // sAdditionalMenuItemLabel
			"0", // sAdditionalMenuItemValue
			"ItemID", // sValueSelectString
			str, // sAdditionalSqlCondition (list filter)
			"Item ", // sLabelForTags
			"ItemID", // sValueSelectString
			": ", // sLiteralInterspersed
			"Title", // sLabelSelectString
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"", // sAdditionalMenuItemValue
			"",
			"ItemID", // sCompareSelectString
			entryPoint, // identifies selected (default) item
			60, // menuWidth
			userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    // ### CUSTOM RIGHT SIDEBAR
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Custom Right Sidebar",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // Insert "Custom right sidebar"  property.

	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_CustomRightSidebar,
		newTitleString, userHash, responseBodyArrayList);

	    // The right sidebar uses c.ITEM_RIGHT_SIDEBAR as its category, again with the same owner
	    // clauses.
	    str = "Category = " + 
			    c.ITEM_RIGHT_SIDEBAR.ToString() + 
			    " and ((OwnerID = " + 
			    studentID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + 
			    courseNum + 
			    ") or OwnerID in (Select InstructorID from Courses where CourseID = " + 
			    courseNum + 
			    "))";
				
	    AppendHtmlDropdownMenuFedFromTable(
			"CustomRightSidebar",
			1,
			"ItemIndex", // sTableName 
			"No Replacement", // sAdditionalMenuItemLabel
			"0", // sAdditionalMenuItemValue
			"ItemID", // sValueSelectString
			str, // sAdditionalSqlCondition (list filter)
			"Item ", // sLabelForTags
			"ItemID", // sValueSelectString
			": ", // sLiteralInterspersed
			"Title", // sLabelSelectString
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"", // sAdditionalMenuItemValue
			"",
			"ItemID", // sCompareSelectString
			entryPoint, // identifies selected (default) item
			60, // menuWidth
			userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    // ### CUSTOM CONTROL PANEL
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Custom Control Panel",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // Insert "Custom control panel"  property.

	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_CustomControlPanel,
		newTitleString, userHash, responseBodyArrayList);

	    // The control panel list uses category 24 with the same owner clauses.
	    str = "Category = 24" + 
			    " and ((OwnerID = " + 
			    studentID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + 
			    courseNum + 
			    ") or OwnerID in (Select InstructorID from Courses where CourseID = " + 
			    courseNum + 
			    "))";
				
	    AppendHtmlDropdownMenuFedFromTable(
			"CustomControlPanel",
			1,
			"ItemIndex", // sTableName 
			"No Replacement", // sAdditionalMenuItemLabel
			"0", // sAdditionalMenuItemValue
			"ItemID", // sValueSelectString
			str, // sAdditionalSqlCondition (list filter)
			"Item ", // sLabelForTags
			"ItemID", // sValueSelectString
			": ", // sLiteralInterspersed
			"Title", // sLabelSelectString
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"", // sAdditionalMenuItemValue
			"",
			"ItemID", // sCompareSelectString
			entryPoint, // identifies selected (default) item
			60, // menuWidth
			userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    // ### CUSTOM TRAILER
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Custom Trailer",
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // Insert "Custom trailer"  property.

	    entryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_CustomTrailer,
		newTitleString, userHash, responseBodyArrayList);

	    // The trailer list uses category 27 with the same owner clauses.
	    str = "Category = 27" + 
			    " and ((OwnerID = " + 
			    studentID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + 
			    courseNum + 
			    ") or OwnerID in (Select InstructorID from Courses where CourseID = " + 
			    courseNum + 
			    "))";
				
	    // The CustomTrailer dropdown is the last item list; the role checkboxes follow.
	    AppendHtmlDropdownMenuFedFromTable(
			"CustomTrailer",
			1,
			"ItemIndex", // sTableName 
			"No Replacement", // sAdditionalMenuItemLabel
			"0", // sAdditionalMenuItemValue
			"ItemID", // sValueSelectString
			str, // sAdditionalSqlCondition (list filter)
			"Item ", // sLabelForTags
			"ItemID", // sValueSelectString
			": ", // sLiteralInterspersed
			"Title", // sLabelSelectString
			"", // sAdditionalSqlAtEnd
			"", // sAdditionalMenuItem
			"", // sAdditionalMenuItemValue
			"",
			"ItemID", // sCompareSelectString
			entryPoint, // identifies selected (default) item
			60, // menuWidth
			userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	    // COMMUNITY++ ..  AutosubscribeRoles
	    BeginHtmlRowWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    // Autosubscribe row: its left column holds a nested table with one checkbox row per role
	    // of the current cluster.
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Autosubscribe These Roles", 
		false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	// Insert "autosubscribe roles" property.
	    BeginHtmlAffinityDialogTableRowAndFirstColumnRight(userHash, responseBodyArrayList);
	    // A nested table was opened just above with its first row and column already begun.
	    // Setting boo to true marks that cell as open, so the first role does not open another
	    // row.
	    boo = true;
	    

	    // Roles come from AffinityRolesIndex for the current cluster, sorted by Title.
	    str = "select * from AffinityRolesIndex where AffinityClusterID = " + 
		    cid + " order by Title";

	    reader = SubmitSqlExecuteReader(str, true, userHash);

	    // If the reader is null, no role rows are added, but the nested table is still concluded
	    // below.
	    if (reader != null)
		{
		while (reader.Read())
		    {
		    // A null role title becomes "" and any other is trimmed before it is shown beside its
		    // checkbox.
		    str = (string)reader["Title"];
		    if (str != null)
			str = str.Trim();
		    else
			str = "";
		    
		    int theNum = (int)reader["AffinityRoleID"];
		    
		    // From the second role on, boo is false here, so a fresh row and right column are
		    // opened for that role's checkbox.
		    if (!boo)
			{
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
			boo = true;
			}

		    // boo is then overwritten with whether this affinity gives the role to every user on
		    // the roster, and that value sets the checkbox's initial state.
		    boo = AffinityPropertyGivesRoleToEveryUserOnRoster(theNum, 
				System.Convert.ToInt32(newTitleString), userHash, responseBodyArrayList);

		    // This code based on stuff in Utility.cs :  AppendHtmlCheckboxes.
		    str2 = "cbr." + theNum;

		    // Each role posts under its own name. For example, role 12 posts as "cbr.12" with
		    // value "Yes", and only when the box is checked.
		    AppendHtmlCheckbox(str2, "Yes", boo, "", false, responseBodyArrayList);
		    		    
		    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str, false, responseBodyArrayList);
		    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		    // Resetting boo makes the next role open its own row instead of writing into the cell
		    // just concluded.
		    boo = false;
		    }
		reader.Close();
		}
	    // Closes the nested role table; the next two calls close the autosubscribe setting's
	    // column and row.
	    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    
		    
	    // boo now holds the initial state of NonsubscribersCanRead and starts unchecked.
	    boo = false;
	    
	    str = "select setting from AffinityProperties where AffinityID = " + 
		    affinityID + 
		    " and PropertyID = " + 
		    c.AFFINITY_PROPERTY_ALL_ON_ROSTER_CAN_BROWSE_WITHOUT_BELONGING;
	    // A null result, such as when the group has no such property row, leaves the box
	    // unchecked.
	    object theObject = SubmitSqlExecuteScalar(str, userHash);
	    if (theObject != null)
		{
		// Equals on the returned object compares string contents case-sensitively, so "yes", "
		// Yes" or a DBNull setting all leave the box unchecked.
		if (theObject.Equals("Yes"))
		    boo = true;
		}

	    // The community welcome checkbox uses the same rule: it is checked only when its property
	    // setting is exactly "Yes".
	    bool canSeeCommunityWelcome = false;
	    
	    str = "select setting from AffinityProperties where AffinityID = " + 
		    affinityID + 
		    " and PropertyID = " + 
		    c.AFFINITY_PROPERTY_NON_SUBSCRIBERS_CAN_SEE_COMMUNITY_WELCOME;
	    theObject = SubmitSqlExecuteScalar(str, userHash);
	    if (theObject != null)
		{
		if (theObject.Equals("Yes"))
		    canSeeCommunityWelcome = true;
		}
	    
	    // Checkbox rows place blank text in the right column, so each checkbox lines up with the
	    // inputs in the left column above.
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, " ", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);
	    // The state read first, from the browse-without-belonging property, sets this checkbox.
	    AppendHtmlCheckbox("NonsubscribersCanRead", "Yes", boo,
			    "Unsubscribed Users Can Read", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, " ", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);
	    AppendHtmlCheckbox("NonSubscribersCanSeeCommunityMenuWelcome", "Yes", canSeeCommunityWelcome,
			    "Unsubscribed Users Can See Community Welcome", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, " ", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // The next five checkboxes get their state from helper methods given the raw ID text,
	    // rather than from queries written here.
	    boo = AreDiscussionsThreadedInThisAffinity(newTitleString, userHash);

	    AppendHtmlCheckbox("DiscussionsAreThreaded", "Yes", boo,
			    "Discussions are Multithreaded", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, " ", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // AutolaunchSoleGroup is checked when DoWeLaunchSoleGroupInThisAffinity reports true.
	    boo = DoWeLaunchSoleGroupInThisAffinity(newTitleString, userHash);

	    AppendHtmlCheckbox("AutolaunchSoleGroup", "Yes", boo,
			    "Autolaunch Sole Group", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, " ", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // DisableLibraries is checked when DoWeDisableLibrariesInThisAffinity reports true.
	    boo = DoWeDisableLibrariesInThisAffinity(newTitleString, userHash);

	    AppendHtmlCheckbox("DisableLibraries", "Yes", boo,
			    "Disable Libraries", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, " ", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // DisableEzines is checked when DoWeDisableEzinesInThisAffinity reports true.
	    boo = DoWeDisableEzinesInThisAffinity(newTitleString, userHash);

	    AppendHtmlCheckbox("DisableEzines", "Yes", boo,
			    "Disable Ezines", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, " ", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);

	    // DisableEmail is checked when DoWeDisableEmailInThisAffinity reports true.
	    boo = DoWeDisableEmailInThisAffinity(newTitleString, userHash);

	    AppendHtmlCheckbox("DisableEmail", "Yes", boo,
			    "Disable Email", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	    // Begin Discussion Group Icon puzzle.
	    str = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_DiscussionGroupIcon, newTitleString, userHash, responseBodyArrayList);
	    // A property value of "-1" is shown as an empty field rather than as the literal text.
	    if (str.Equals("-1"))
		str = "";
		
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Discussion Group Icon", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);
	    // Icon fields use the Title field's width of 70 and length limit of 252, and show the
	    // stored text with hex codes decoded.
	    AppendHtmlField("", 1, 
		"DiscussionGroupIcon", ConvertHtmlHexCodesToChars(str, false) , 70, 252, true, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    // End Discussion Group Icon puzzle.

	    // Begin Topic Icon puzzle.
	    str = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_TopicIcon, newTitleString, userHash, responseBodyArrayList);
	    // The topic icon uses the same "-1" to empty rule.
	    if (str.Equals("-1"))
		str = "";
		
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Topic Icon", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);
	    AppendHtmlField("", 1, 
		"TopicIcon", ConvertHtmlHexCodesToChars(str, false) , 70, 252, true, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    // End Topic Icon puzzle.

	    // Begin Subtopic Icon puzzle.
	    str = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_SubtopicIcon, newTitleString, userHash, responseBodyArrayList);
	    // The subtopic icon uses the same "-1" to empty rule.
	    if (str.Equals("-1"))
		str = "";
		
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Subtopic Icon", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);
	    AppendHtmlField("", 1, 
		"SubtopicIcon", ConvertHtmlHexCodesToChars(str, false) , 70, 252, true, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    // End Subtopic Icon puzzle.

	    // Begin Reply Icon puzzle.
	    str = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_ReplyIcon, newTitleString, userHash, responseBodyArrayList);
	    // The reply icon uses the same "-1" to empty rule.
	    if (str.Equals("-1"))
		str = "";
		
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Reply Icon", false, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
		userHash, responseBodyArrayList);
	    AppendHtmlField("", 1, 
		"ReplyIcon", ConvertHtmlHexCodesToChars(str, false) , 70, 252, true, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    // End Reply Icon puzzle.

	    // NOW END INNER TABLE:

	    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
	    
	    // Paragraph Spacer
	    AppendHtmlNewParagraph(responseBodyArrayList);
	    
	    // The "true" argument here differs from the other text calls, which pass false.
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
	// ### LABEL FOR BUTTON:	
		"To register the changes, click the Reconfigure button.", 
			    true, responseBodyArrayList);
	    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
	    // The Reconfigure button lies inside the form opened above, so clicking it posts every
	    // input appended since then.
	    AppendHtmlSubmitButton("Reconfigure", 
				    false, responseBodyArrayList);
	    // Concluding the form here leaves the menu and sidebar drawn afterwards outside the form,
	    // so they are not posted with it.
	    ConcludeHtmlForm(true, responseBodyArrayList);
	    // These two calls close two more levels of the bounding layout before the trailing menu
	    // row is started.
	    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
	    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
	    
	    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", 
			    userHash, responseBodyArrayList);
	    // The generic what-to-do menu follows in its own centered row, below the form.
	    DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
	    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
	    
	    // New addition for revised User Types "who can do this" sidebar.
	    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
	    
	    } // End DisplayReconfigureSpecificAffinityForm
	    
    } // End Affinity
}
