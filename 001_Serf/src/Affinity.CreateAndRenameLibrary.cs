using System;
using System.Collections;

namespace Serf
{
///<summary>
/// Contains methods for making the features of a group available at a Web site.
///</summary>
public partial class Affinity : Serf.Utility
{



///<summary>
/// Produces the form that allows the user to rename an existing library.
///</summary>
public void DisplayRenameAffinityLibraryForm(String sLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
	String							sTitle;
	String							sSQLQuery;
	int								iAffinityID;
	int								iLibraryNumber;

	// Get the title of the forum.
	sTitle = "-1";
	// Only a numeric LibraryID is looked up, and the parsed integer, not the raw text, goes into
	// the query. If parsing fails or no row matches, the title stays "-1" and that is what the
	// page shows.
	if (Int32.TryParse(sLibraryID, out iLibraryNumber))
		{
		sSQLQuery = "select Title from LibraryIndex where LibraryID = " + iLibraryNumber;
		// ExecuteScalar returns the first column of the first row, or null when no row matches. A
		// null result leaves the "-1" placeholder in place.
		string tReturnValue = (string)SubmitSqlExecuteScalar(sSQLQuery, userHash);
		if (tReturnValue != null) sTitle = tReturnValue;
		}

	// Fix the ampersands in the archive title.
	sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

	// Get the information for this group.
	iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
	// The group id comes from the current user context, not from the library row. The heading
	// therefore names the group being viewed.
	String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	// Create a form for getting the new title.
	BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?renameAffinityLibrary", responseBodyArrayList);

	// Display the headline.
	String temp = "<span class=\"AffinityHeading3\">Rename a Library</span>";
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Say what is intended to happen here.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	temp = ("You have asked to rename the library entitled " +
		sTitle + ".<p>Please type the new name into the blank below, and then click the Rename button.");
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);



	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

	// The field name "Title" must match the key RenameAffinityLibrary reads from the request. It
	// is pre-filled with the current title so the user edits it rather than retyping it.
	AppendHtmlField("", 1, "Title", sTitle, 60, 80, true, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

	AppendHtmlSubmitButton("Rename", false, responseBodyArrayList);

	// Put the LibraryID on as a hidden variable so we can pick it up when the submit happens.
	AppendHtmlField(null, 3, "LibraryID", sLibraryID, 0, 0, true, responseBodyArrayList);

	ConcludeHtmlForm(true, responseBodyArrayList);

	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options.
	BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);


	// Like other libraries in the group.
	DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
	AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
	// Two menus are shown: library actions, then group actions. The spacer keeps them apart.
	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

	ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}



///<summary>
/// Renames the title of an existing library.
///</summary>
public void RenameAffinityLibrary(Hashtable userHash, ArrayList	responseBodyArrayList)
	{
	System.Web.HttpRequest			serverRequest;
	int								iAffinityID;
	String							sAffinityTitle;
	String							sTitle;
	String							sLibraryID;
	String							sLibraryTitle;
	int								iLibraryNumber;

	// Get the appropriate elements from the context.
	serverRequest = (System.Web.HttpRequest)userHash["HttpRequest"];

	// Get the information that is coming with this request.
	sLibraryID = serverRequest["LibraryID"];
	// The HttpRequest indexer looks in the query string, form, cookies and server variables in
	// turn. A "Title" in any of these is picked up.
	sTitle = serverRequest["Title"];

	// Get what the current title is.
	sLibraryTitle = GetLibraryTitle(sLibraryID, userHash, responseBodyArrayList);

	// Make sure that someone didn't forget to type in a new name.
	if (sLibraryID == null || sLibraryID.CompareTo("") == 0 ||
		!Int32.TryParse(sLibraryID, out iLibraryNumber) ||
		sTitle == null || sTitle.CompareTo("") == 0)
		{
		AppendHtmlTotalAffinityFeedbackMessage("Rename a Library", "A field was left blank on the confirmation form.",
			"The library cannot be renamed.", "", "", userHash, responseBodyArrayList);
		return;
		}

	// Ownership is checked against the group the user is currently in, not against anything the
	// form supplies.
	iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

	// The row must match all three conditions: the parent type code for groups, this group as
	// parent, and this library. A library in another group, or one whose parent is not a group,
	// gives no row.
	string	sSQLQuery = ("Select * from LibraryIndex where TypeOfParentID = " +
		c.LIBRARYINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iAffinityID + " and LibraryID = " + iLibraryNumber);
	// Only null versus non-null matters here. Null means no row matched, so the rename is refused.
	Object tObject = SubmitSqlExecuteScalar(sSQLQuery, userHash);
	if (tObject == null)
		{
		AppendHtmlTotalAffinityFeedbackMessage("Renaming Denied", "You may not renamne this library because",
			"you are not in the group to which the library belongs.", "", "", userHash, responseBodyArrayList);
		return;
		}

	// Set up the table command to rename this library.
	sSQLQuery = "update LibraryIndex set Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle).Replace("'", "''") + "' where LibraryID = " + iLibraryNumber;

	// Zero rows affected counts as failure. Renaming to the same title still touches one row and
	// so counts as success.
	int iReturnValue = SubmitSQLExecuteNonQuery(sSQLQuery, userHash);
	if (iReturnValue == 0)
		{
		AppendHtmlTotalAffinityFeedbackMessage("Renaming Failed", "The renaming failed due to an SQL error.",
			"Please report this error to your server administrator.", "", "", userHash, responseBodyArrayList);
		return;
		}

	// The group title is fetched only after the update succeeds. Every failure branch above
	// returns with just a feedback message.
	sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	String temp = "<span class=\"AffinityHeading3\">Library Renamed</span>";
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);



	// Say what is intended to happen here.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// The old title is shown as GetLibraryTitle returned it. The new title is HTML-encoded from
	// the raw request value, not taken from the hex-coded form stored in the table.
	temp = ("The library entitled \"" + sLibraryTitle + "\" was renamed \"" + System.Web.HttpUtility.HtmlEncode(sTitle) + "\" as you requested.");
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options.
	BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options.
	BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

	ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}



///<summary>
/// Produces the form that allows the person to create a library for a forum.
///</summary>
public void DisplayCreateAffinityLibraryForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
	int				iAffinityID;
	String			sAffinityTitle;


	// Get the identity of whatever group we are currently entitled to view.
	iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

	// Get the title.
	sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	// Create a form for getting the new title.
	BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createAffinityLibrary", responseBodyArrayList);

	// Display the headline.
	String temp = "<span class=\"AffinityHeading3\">Create a New Library in This Group</span>";
	// This headline call passes true for its last flag, while the other dialogs pass false.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);



	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

	// Form.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a title for the library you want to create. ", false, responseBodyArrayList);
	// This text asks for a unique title. CreateAffinityLibrary inserts without checking for
	// duplicates.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Each one of your libraries must have a unique title.", false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

	// Null means the field starts empty. The name "Title" must match what CreateAffinityLibrary
	// reads.
	AppendHtmlField("", 1, "Title", null, 40, 80, true, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the library.", false, responseBodyArrayList);
	AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
	AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

	// End the form.
	ConcludeHtmlForm(true, responseBodyArrayList);


	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options for what to do.
	BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

	ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);


	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}



///<summary>
/// Creates a new library in a forum.
///</summary>
public void CreateAffinityLibrary(Hashtable userHash, ArrayList responseBodyArrayList)
	{
	System.Web.HttpRequest		serverRequest;
	int							iAffinityID;
	String						sAffinityTitle;
	String						sTitle;
	int							iLibraryID;
	String						sSQLQuery;
	int							iReturnValue;
	JavaDate					javaDateObj;

	// Get the appropriate elements from the context.
	serverRequest = (System.Web.HttpRequest)userHash["HttpRequest"];

	// The group id and title are read before validation, so they are ready for the success page.
	iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
	sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Retrieve what was submitted on the form by the user.
	sTitle = serverRequest["Title"];

	// Should always have these things filled in.
	if (sTitle == null || sTitle.CompareTo("") == 0)
		{
		AppendHtmlTotalAffinityFeedbackMessage("Create a Library", "A field was left blank on the library creation form.",
			"The forum cannot be created.", "", "", userHash, responseBodyArrayList);
		return;
		}

	// Get the new library number.
	iLibraryID = GetIdentityForColumnInTable("LibraryIndex", "LibraryID", userHash, responseBodyArrayList);

	// If we got back 0, we gave it a shot and now see if we got through
	// in time, and can get the ID (in retry).
	if (iLibraryID == 0)
		iLibraryID = GetIdentityForColumnInTable("LibraryIndex", "LibraryID", userHash, responseBodyArrayList);

	// If the value is still 0, we have a problem, and we should bail.
	if (iLibraryID == 0)
		return;

	// Create the timestamp.
	javaDateObj = new JavaDate();

	// Set up the table command to insert the information.
	sSQLQuery = ("insert into LibraryIndex values (" + iLibraryID + ", " +
		c.LIBRARYINDEX_PARENT_CODE_AFFINITYID + ", " + iAffinityID + ", '" +
		ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()).Replace("'", "''") + "', '" +
		javaDateObj.getTime() + "')");

	// Execute the command.
	iReturnValue = SubmitSQLExecuteNonQuery(sSQLQuery, userHash);
	// Zero rows inserted counts as failure, and the user gets a message without the group page.
	if (iReturnValue == 0)
		{
		AppendHtmlTotalAffinityFeedbackMessage("Library Not Created", "An error has occurred.",
			"The library was not created.", "", "", userHash, responseBodyArrayList);
		return;
		}

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	String temp = "<span class=\"AffinityHeading3\">New Library Created</span>";
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);




	// Say what is intended to happen here.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following library has been created:", false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableTitleCenter", userHash, responseBodyArrayList);

	// The raw submitted title is HTML-encoded for display, not the hex-coded form written to the
	// table.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, System.Web.HttpUtility.HtmlEncode(sTitle), false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// The enter link carries the new id after a dot. For example, id 42 gives
	// Default.aspx?EnterAffinityLibrary.42. The second link reopens this same creation form.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can <a class=\"AffinityDialogInnerTable\" href=\"" +
		c.sMyIPAddress + "/Default.aspx?EnterAffinityLibrary." + iLibraryID + "\">enter this library</a>, " +
		"<a class=\"AffinityDialogInnerTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?CreateAffinityLibrary\">" +
		"create another library</a>, " + "or scroll down for other options.", false, responseBodyArrayList);

	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

	DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);




	// Like in general for any library in a group.
	BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
	AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

	// These closing calls run in order: the generic field frame, then the form, then the spacer
	// table that holds the right bar. The other pages here end with
	// ConcludeHtmlAffinityBoundingTableRowAndColumn instead.
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

	// End the form.
	ConcludeHtmlForm(true, responseBodyArrayList);


	// End the cell in the table that will allow us to set up the right bar on the screen.
	ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);


	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}



///<summary>
/// Produces the form that allows the user to delete a subfolder in a library.
///</summary>
public void DisplayDeleteSubfolderInLibraryForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// This page only shows a notice. It reads no request fields and changes no data; the group is
	// used only for the heading.
	int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
	String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	// Display the headline.
	String temp = "<span class=\"AffinityHeading3\">Delete a Library Subfolder</span>";
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);



	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// The three text pieces are appended in order to make one sentence. The spaces at their ends
	// keep the words apart.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options for what to do.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);


	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}



///<summary>
/// Produces the form that allows the user to create a subfolder in a library.
///</summary>
public void DisplayCreateSubfolderInLibraryForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// This page only shows a notice. It reads no request fields and changes no data; the group is
	// used only for the heading.
	int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
	String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	// Display the headline.
	String temp = "<span class=\"AffinityHeading3\">Create a Library Subfolder</span>";
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);



	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// The three text pieces are appended in order to make one sentence, with the same wording as
	// the other notice pages.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options for what to do.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);


	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}



///<summary>
/// Produces the form that allows the user to delete a folder in a library.
///</summary>
public void DisplayDeleteFolderInLibraryForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// This page only shows a notice. It reads no request fields and changes no data; the group is
	// used only for the heading.
	int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
	String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	// Display the headline.
	String temp = "<span class=\"AffinityHeading3\">Delete a Library Folder</span>";
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);



	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// The three text pieces are appended in order to make one sentence, with the same wording as
	// the other notice pages.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options for what to do.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);



	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}



///<summary>
/// Produces the form that allows the person to create a folder in a library.
///</summary>
public void DisplayCreateFolderInLibraryForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// This page only shows a notice. It reads no request fields and changes no data; the group is
	// used only for the heading.
	int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
	String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

	// Begin making the table of stuff to display (on the left pane) in the ArchiveForum.
	BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

	// Put up the name of the group.
	AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);


	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
	BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

	// Display the headline.
	String temp = "<span class=\"AffinityHeading3\">Create a Library Folder</span>";
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);



	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// The three text pieces are appended in order to make one sentence, with the same wording as
	// the other notice pages.
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);

	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


	// Show the options for what to do.
	BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

	// Like in general for any library in a group.
	DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

	ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
	ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

	ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);


	/**********************/
	/*  Archive Footers   */
	/**********************/
	AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
		responseBodyArrayList);
	}


} // End of class Affinity.
} // End of namespace.
