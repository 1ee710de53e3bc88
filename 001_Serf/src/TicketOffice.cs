/*
 * Serves the ticket office pages and the self-registration flows built on them. The admin methods
 * list, create, delete and reconfigure rows of TicketOfficeIndex, each tied to an ItemIndex item.
 * They append HTML to the shared responseBodyArrayList through inherited Utility helpers and read
 * the request and display settings from userHash. Their forms post back to Default.aspx with query
 * names such as createTicketOffice, whose fields the handler methods below read.
 * RegisterWithEmailVerification saves a PendingRegistrations row and the posted fields, then mails
 * a pass-key link that FinishTicketOfficeRegistering uses to create the user.
 * RegisterDirectlyWithNoEmailVerification creates the user at once, and both paths run the item's
 * stored SQL commands.
 */
using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net;


namespace Serf
{
public partial class TicketOffice : Utility
{
public TicketOffice()
{
}
/// <summary>
/// Builds the ticket office landing page: a heading, then a framed introduction around the shared
/// four-link menu, and finally the user-type options.
/// </summary>
public void DisplayTicketingMenu (Hashtable userHash,
    ArrayList responseBodyArrayList)
    {
    string sColCellPadding = (string)userHash [ "ColCellPadding" ];
    int nColCellPadding = 0;
    if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
        {
        nColCellPadding = Convert.ToInt32(sColCellPadding);
        }
    string sFillColor1 = (string)userHash [ "FillColor1" ];

    AppendHtmlHeading ( "Ticket Office Options", true, false, 2,
       userHash, responseBodyArrayList );
    // Each BeginHtmlGenericFieldFrame is closed by a later ConcludeHtmlGenericFieldFrame.
    // Everything appended between the two calls, here the three text lines, the spacers and the
    // menu, lands inside one frame, so any new content for the box must go before the conclude
    // call.
    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Serf Ticket offices enable you to create an auto registration",
        true , responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "mechanism for new users to subscribe to a Web site.", true,
        responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "What would you like to do?  Click one of the options listed below.", true,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    // The menu is shared by every page in this file, so a change to its links changes all of them
    // at once.
    displayTicketOfficeGenericWhatToDoMenu ( userHash,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    // Each ticket office page ends with this call. The feedback-message branches of the handlers
    // return without making it.
    AppendHtmlOptionsForUserTypeAndLevel ( true, true,
        userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
    }
/// <summary>
/// Appends a one-cell table with four links, each built as c.sMyIPAddress + "/Default.aspx?" + a
/// query name: ListTicketOffices, CreateTicketOffice, DeleteTicketOffice and
/// ReconfigureTicketOffice. These names start with a capital letter, while the form actions further
/// down start with a lowercase one.
/// </summary>
public void displayTicketOfficeGenericWhatToDoMenu ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    // The table, row and cell begun here are concluded in reverse order at the end: cell, then
    // row, then table. All four links must be appended between those calls so that they stack
    // inside the single cell.
    BeginHtmlSizedTable ( true, 1, 0, 12, 0, "", "ffffff", "",
        responseBodyArrayList );
    BeginHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
    // Every link and form action in this file starts with c.sMyIPAddress, so changing that setting
    // moves all of them together.
    string sLink = "<a href=\"" + c.sMyIPAddress +
        "/Default.aspx?ListTicketOffices\">List the Ticket Offices</a>";
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash, sLink, true,
        responseBodyArrayList );
    sLink = "<a href=\"" + c.sMyIPAddress +
        "/Default.aspx?CreateTicketOffice\">Create a Ticket Office</a>";
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash, sLink, true,
        responseBodyArrayList );
    sLink = "<a href=\"" + c.sMyIPAddress +
        "/Default.aspx?DeleteTicketOffice\">Delete a Ticket Office</a>";
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash, sLink, true,
        responseBodyArrayList );
    sLink = "<a href=\"" + c.sMyIPAddress +
        "/Default.aspx?ReconfigureTicketOffice\">Reconfigure a Ticket Office</a>";
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash, sLink, true,
        responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    ConcludeHtmlTableRow ( responseBodyArrayList );
    ConcludeHtmlTable ( responseBodyArrayList, true );
    }

/// <summary>
/// Shows every TicketOfficeIndex row in TicketOfficeID order as a table, then the options frame
/// with the shared menu. AppendHtmlDataReader receives the open reader together with the heading,
/// and it renders the rows.
/// </summary>
public void ListTicketOffices ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    AppendHtmlHeading ( "Ticket Offices", true, false, 2,
       userHash, responseBodyArrayList );
    string sqlQuery = "Select * from TicketOfficeIndex order by TicketOfficeID";
    SqlDataReader dr = SubmitSqlExecuteReader ( sqlQuery, true,
        userHash );
    // The fallback message, followed by the query text itself, appears only when
    // SubmitSqlExecuteReader returns null. A non-null reader with no rows still takes the table
    // branch.
    if ( dr == null ) {
        BeginHtmlGenericFieldFrame ( true, "", 7,
            userHash, responseBodyArrayList );
        string sTest =
            "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash, sTest, true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash, sqlQuery, true,
            responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame ( true,
            responseBodyArrayList );
        }
    else {
        AppendHtmlDataReader ( dr,
            "Ticket Offices",
            true, 16, 4, false, userHash,
            responseBodyArrayList      );
        // The reader is closed only after AppendHtmlDataReader has consumed the rows, and before
        // the rest of the page is built.
        dr.Close();
        }
    AppendHtmlBreak ( responseBodyArrayList );
    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Ticket Office Options", true,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    displayTicketOfficeGenericWhatToDoMenu ( userHash,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    AppendHtmlBreak ( responseBodyArrayList );
    AppendHtmlOptionsForUserTypeAndLevel ( true, true,
        userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
    }

/// <summary>
/// Builds the creation form, which posts Title and OwnerID to the createTicketOffice action. A
/// separate options frame follows it, outside the form.
/// </summary>
public void DisplayCreateTicketOfficeForm ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    // ColCellPadding comes from userHash as text. A null or "" value leaves the padding at 0;
    // anything else goes through Convert.ToInt32, so "6" gives 6 while "6px" throws a
    // FormatException. The same parse appears in the other form builders.
    string sColCellPadding = (string)userHash [ "ColCellPadding" ];
    int nColCellPadding = 0;
    if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
        {
        nColCellPadding = Convert.ToInt32(sColCellPadding);
        }
    string sFillColor1 = (string)userHash [ "FillColor1" ];

    // The form is opened before the heading and closed after the submit button, so the Title
    // input, the owner dropdown and the Create button are posted together. The options frame is
    // appended after ConcludeHtmlForm and is not part of the post.
    BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?createTicketOffice",
        responseBodyArrayList );
    AppendHtmlHeading ( "Create a New Ticket Office", true, false, 2,
        userHash, responseBodyArrayList );
    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Fill in the blanks to give this ticket office a title and an owner.", true,
        responseBodyArrayList );
    BeginHtmlSizedTable ( true, 1, 0, nColCellPadding, 0,
        "", sFillColor1, "",
        responseBodyArrayList );
    BeginHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 3, "", null );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Title", false,
        responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 2, "", null );
    // The input is named "Title", the name CreateTicketOffice reads from the request. The 70 and
    // 252 are passed to AppendHtmlField unchanged.
    AppendHtmlField (  "", 1, "T",
        1, "Title", null, 70,
        252,
        true,
        responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    ConcludeHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 3, "", null );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Ticket Office Owner", false,
        responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
    // Supplies the OwnerID field from the Users table. The arguments pass UserID, the condition
    // "UserType < 4", and the columns LastName, FirstName and SerfName with the separators ", "
    // and " -- ". A "None Right Now" choice with the value "0" is also passed; "0" passes the
    // int.TryParse check in CreateTicketOffice.
    AppendHtmlDropdownMenuFedFromTable ( "OwnerID",
        1, "Users",
        "None Right Now", "0",
        "UserID", "UserType < 4", "", "LastName",
        ", ", "FirstName", " -- ", "SerfName",
        "", "", "", "",
        60, userHash, responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    ConcludeHtmlTableRow ( responseBodyArrayList );
    ConcludeHtmlTable ( responseBodyArrayList, true );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "To create the ticket office, click the Create button.", true,
        responseBodyArrayList );
    AppendHtmlSubmitButton ( "Create", false,
        responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    ConcludeHtmlForm ( true,
        responseBodyArrayList );
    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Ticket Office Options", true,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    displayTicketOfficeGenericWhatToDoMenu ( userHash,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    AppendHtmlBreak ( responseBodyArrayList );
    AppendHtmlOptionsForUserTypeAndLevel ( true, true,
        userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
    }
/// <summary>
/// Puts the delete form under the heading "Delete a Ticket Office" and adds the options frame.
/// DeleteTicketOffice reuses the same form builder after a successful delete.
/// </summary>
public void DisplayDeleteTicketOfficeForm ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    displayDeleteTicketOfficeFormGuts ( "Delete a Ticket Office",
        userHash, responseBodyArrayList );

    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Ticket Office Options", true,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    displayTicketOfficeGenericWhatToDoMenu ( userHash,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    AppendHtmlBreak ( responseBodyArrayList );
    AppendHtmlOptionsForUserTypeAndLevel ( true, true,
        userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
    }
/// <summary>
/// Builds the delete form under the heading sTitle, posting TicketOfficeID to the
/// deleteTicketOffice action. The form serves both the first display and the page shown after a
/// delete, so the dropdown is rebuilt from TicketOfficeIndex each time the method runs.
/// </summary>
public void displayDeleteTicketOfficeFormGuts ( string sTitle, Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    string sColCellPadding = (string)userHash [ "ColCellPadding" ];
    int nColCellPadding = 0;
    if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
        {
        nColCellPadding = Convert.ToInt32(sColCellPadding);
        }

    string sqlQuery;
    BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?deleteTicketOffice",
        responseBodyArrayList );
    AppendHtmlHeading ( sTitle, true, false, 2,
        userHash, responseBodyArrayList );
    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    // Here sqlQuery only holds the first line of instruction text. This method runs no query
    // itself.
    sqlQuery =
        "Pull down the menu to select the Ticket Office you want to";
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        sqlQuery, true,
        responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "delete, and click the Delete button.", true,
        responseBodyArrayList );
    // The dropdown takes its values from TicketOfficeID and its labels from Title in
    // TicketOfficeIndex. The posted TicketOfficeID is the value DeleteTicketOffice reads.
    AppendHtmlDropdownMenuFedFromTable ( "TicketOfficeID",
        1, "TicketOfficeIndex",
        "", "",
        "TicketOfficeID", "", "", "Title",
        "", "", "", "",
        "", "", "", "",
        60, userHash, responseBodyArrayList );
    AppendHtmlBreak ( responseBodyArrayList );
    AppendHtmlSubmitButton ( "Delete", false,
        responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    ConcludeHtmlForm ( true,
        responseBodyArrayList );
    }
/// <summary>
/// Handles the delete post. It finds the office's item through GetItemIDofTicketOffice, removes
/// that item from ItemIndex and Items, and then either deletes or blanks the TicketOfficeIndex row.
/// On success it shows the delete form again under "Ticket Office Deleted", followed by the options
/// frame; otherwise it shows a feedback message.
/// </summary>
public void DeleteTicketOffice ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    HttpRequest httpRequest = (HttpRequest)userHash [ "HttpRequest" ];
    string sTicketOfficeID = httpRequest [ "TicketOfficeID" ];
    bool bMissingSomething = false;
    // A missing or empty TicketOfficeID stops the method before any SQL runs.
    if ( (sTicketOfficeID == null) ||
         (sTicketOfficeID.Length == 0) )
        {
        bMissingSomething = true;
        }
    if (bMissingSomething == true)
        {
        AppendHtmlTotalFeedbackMessage( "Delete a TicketOffice",
            "You left a field blank on the Ticket Office Deletion page.",
            "The ticket office was not deleted.", "", "",
                userHash, responseBodyArrayList);
        return;
        }
    int ret;
    // Convert.ToInt32 throws a FormatException on non-numeric text such as "x", so only a numeric
    // ID gets past this line. The parsed number is turned back into text for the item lookup.
    int nTicketOfficeID = Convert.ToInt32 ( sTicketOfficeID.ToString() );
    int iItemID = GetItemIDofTicketOffice ( nTicketOfficeID.ToString(), userHash, responseBodyArrayList );
    // The two item deletions use the looked-up item ID. Their return values are overwritten before
    // anything reads them, so only the TicketOfficeIndex statement decides the outcome.
    string sqlQuery =
        "delete from ItemIndex where ItemID = " + iItemID;
    ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
    sqlQuery =
        "delete from Items where ItemID = " + iItemID;
    ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
    // IDs below c.identityTicketOfficeIDinTicketOfficeIndexTable lose their row. IDs at or above
    // it keep the row, with OwnerID and ItemID set to 0 and Title and TimeCreated emptied. For
    // example, if that setting were 50, office 12 would be deleted and office 57 cleared.
    if ( nTicketOfficeID < c.identityTicketOfficeIDinTicketOfficeIndexTable ) {
        // truly delete the record for the default ticket offices
        sqlQuery =
            "delete from TicketOfficeIndex where TicketOfficeID = " + nTicketOfficeID;
        }
    else {
        // only clear the fields in the record of an ordinary ticket office
        sqlQuery =
            "update TicketOfficeIndex set OwnerID = 0, ItemID = 0, TimeCreated = '', Title = '' " +
            "where TicketOfficeID = " + nTicketOfficeID;
        }
    ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
    // A nonzero result from SubmitSQLExecuteNonQuery counts as success and rebuilds the delete
    // form under "Ticket Office Deleted". A zero result gives the error message instead.
    if (ret != 0)
        {
        displayDeleteTicketOfficeFormGuts ( "Ticket Office Deleted", userHash, responseBodyArrayList );
        AppendHtmlBreak ( responseBodyArrayList );
        BeginHtmlGenericFieldFrame ( true, "", 7,
            userHash, responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Ticket Office Options", true,
            responseBodyArrayList );
        AppendHtmlTransparentSpacer ( 5,
            userHash, responseBodyArrayList );
        displayTicketOfficeGenericWhatToDoMenu ( userHash,
            responseBodyArrayList );
        AppendHtmlTransparentSpacer ( 5,
            userHash, responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame ( true,
            responseBodyArrayList );
        AppendHtmlBreak ( responseBodyArrayList );
        AppendHtmlOptionsForUserTypeAndLevel ( true, true,
            userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
        return;
        }
    else
        {
        AppendHtmlTotalFeedbackMessage( "Ticket Office Not Deleted",
            "An error has occured",
            "The ticket office was not deleted",
            "", "",
                userHash, responseBodyArrayList);
        return;
        }
    }
/// <summary>
/// Builds the first reconfigure step: a dropdown of ticket offices inside a sized table, posting
/// TicketOfficeID to reconfigureSpecificTicketOffice. The options frame follows.
/// </summary>
public void DisplayReconfigureTicketOfficeForm ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    AppendHtmlHeading ( "Reconfigure an Existing Ticket Office", true, false, 2,
        userHash, responseBodyArrayList );
    string sColCellPadding = (string)userHash [ "ColCellPadding" ];
    int nColCellPadding = 0;
    if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
        {
        nColCellPadding = Convert.ToInt32(sColCellPadding);
        }
    string sFillColor1 = (string)userHash [ "FillColor1" ];

    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?reconfigureSpecificTicketOffice",
        responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Pull down the menu to select the ticket office you want" +
        "", true,
        responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "to reconfigure, then click the Reconfigure button.", true,
        responseBodyArrayList );
    // The table uses the parsed padding and FillColor1 from userHash, the same display settings as
    // the creation form's table.
    BeginHtmlSizedTable ( true, 1, 0, nColCellPadding, 0,
        "", sFillColor1, "",
        responseBodyArrayList );
    BeginHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 2, "", null );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Ticket Office", false,
        responseBodyArrayList );
    // This is the same TicketOfficeIndex dropdown as in the delete form. The chosen TicketOfficeID
    // is the value DisplayReconfigureSpecificTicketOfficeForm reads back.
    AppendHtmlDropdownMenuFedFromTable ( "TicketOfficeID",
        1, "TicketOfficeIndex",
        "", "",
        "TicketOfficeID", "", "", "Title",
        "", "", "", "",
        "", "", "", "",
        60, userHash, responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    ConcludeHtmlTableRow ( responseBodyArrayList );
    ConcludeHtmlTable ( responseBodyArrayList, true );
    AppendHtmlNewParagraph ( responseBodyArrayList );
    AppendHtmlSubmitButton ( "Reconfigure", false,
        responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    ConcludeHtmlForm ( true,
        responseBodyArrayList );

    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Ticket Office Options", true,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    displayTicketOfficeGenericWhatToDoMenu ( userHash,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    AppendHtmlBreak ( responseBodyArrayList );
    AppendHtmlOptionsForUserTypeAndLevel ( true, true,
        userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
    }
/// <summary>
/// Second reconfigure step. It loads the chosen office's OwnerID and Title and builds a form
/// pre-filled with them that also carries the office ID. The form posts to reconfigureTicketOffice,
/// whose fields ReconfigureTicketOffice applies.
/// </summary>
public void DisplayReconfigureSpecificTicketOfficeForm ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    HttpRequest httpRequest = (HttpRequest)userHash [ "HttpRequest" ];
    string sTicketOfficeID = httpRequest [ "TicketOfficeID" ];
    bool bMissingSomething = false;
    // Only a missing or empty ID is rejected here. A non-numeric value is handled by the TryParse
    // below.
    if ( (sTicketOfficeID == null) ||
         (sTicketOfficeID.Length == 0) )
        {
        bMissingSomething = true;
        }
    if (bMissingSomething == true)
        {
        AppendHtmlTotalFeedbackMessage( "Reconfigure a Ticket Office",
            "You left a field blank on the Reconfigure Ticket Office page.",
            "The ticket office was not modified.", "", "",
                userHash, responseBodyArrayList);
        return;
        }
    string sProxyID = "";
    string sTitle = "";
    int nTicketOfficeID = 0;
    // int.TryParse leaves nTicketOfficeID at 0 when the text is not a number, so "abc" becomes a
    // query for office 0. If no row matches, sProxyID and sTitle stay "" and the form shows an
    // empty title.
    int.TryParse ( sTicketOfficeID, out nTicketOfficeID );
    string sqlQuery =
        "Select OwnerID, Title from TicketOfficeIndex where TicketOfficeID = " + nTicketOfficeID;
    SqlDataReader dr = SubmitSqlExecuteReader ( sqlQuery, true,
        userHash );
    // A null reader, or a reader with no row, leaves the defaults in place. The reader is closed
    // whenever one was returned, whether or not a row was read.
    if ( dr != null ) {
        if (dr.Read()) {
            // OwnerID is unboxed as int and appended to "" to make the text the owner dropdown
            // receives later; for example, owner 17 becomes "17".
            sProxyID = "" + (int)dr["OwnerID"];
            sTitle = (string)dr [ "Title" ];
            if (sTitle != null) {
                sTitle = sTitle.Trim();
                }
            else {
                sTitle = "";
                }
            }
        dr.Close();
        }
    AppendHtmlHeading ( "Reconfigure a Ticket Office", true, false, 2,
       userHash, responseBodyArrayList );
    string sColCellPadding = (string)userHash [ "ColCellPadding" ];
    int nColCellPadding = 0;
    if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
        {
        nColCellPadding = Convert.ToInt32(sColCellPadding);
        }
    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?reconfigureTicketOffice",
        responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "You chose to reconfigure the ticket office named", true,
        responseBodyArrayList );
    // CreateTicketOffice and ReconfigureTicketOffice store titles after
    // ConvertCriticalCharsToHtmlHexCodes. The title is therefore converted back with
    // ConvertHtmlHexCodesToChars before it is shown here and before it pre-fills the Title input.
    string sOutput = ConvertHtmlHexCodesToChars(sTitle, false) + ".";
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        sOutput, true,
        responseBodyArrayList );
    // This field, passed 3 where the Title input passes 1, carries the posted TicketOfficeID text
    // into the next post. The form has no dropdown for the office, so ReconfigureTicketOffice gets
    // the office ID from this field.
    AppendHtmlField ( null, 3, "TicketOfficeID",
        sTicketOfficeID.ToString(),
        0, 0,
        true,
        responseBodyArrayList );
    string sFillColor1 = (string)userHash [ "FillColor1" ];

    BeginHtmlSizedTable  ( true, 1, 0, nColCellPadding, 0,
        "", sFillColor1, "",
        responseBodyArrayList );
    BeginHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 3, "", null );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Title", false,
        responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 2, "", null );
    AppendHtmlField (  "", 1, "Title",
        ConvertHtmlHexCodesToChars(sTitle, false), 70,
        252,
        true,
        responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    ConcludeHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableRow ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 3, "", null );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Owner", false,
        responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
    // This is the same Users dropdown as in the creation form. The trailing arguments here pass
    // "UserID" and sProxyID, the office's current owner as loaded above, where the creation form
    // passes empty strings.
    AppendHtmlDropdownMenuFedFromTable ( "OwnerID",
        1, "Users",
        "None Right Now", "0",
        "UserID", "UserType < 4", "", "LastName",
        ", ", "FirstName", " -- ", "SerfName",
        "", "", "UserID", sProxyID,
        60, userHash, responseBodyArrayList );
    ConcludeHtmlTableCell ( responseBodyArrayList );
    ConcludeHtmlTableRow ( responseBodyArrayList );
    ConcludeHtmlTable ( responseBodyArrayList, true );
    AppendHtmlNewParagraph ( responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "To register the changes, press the Reconfigure button.", true,
        responseBodyArrayList );
    AppendHtmlSubmitButton ( "Reconfigure", false,
        responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    ConcludeHtmlForm ( true,
        responseBodyArrayList );
    BeginHtmlGenericFieldFrame ( true, "", 7,
        userHash, responseBodyArrayList );
    AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
        "Ticket Office Options", true,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    displayTicketOfficeGenericWhatToDoMenu ( userHash,
        responseBodyArrayList );
    AppendHtmlTransparentSpacer ( 5,
        userHash, responseBodyArrayList );
    ConcludeHtmlGenericFieldFrame ( true,
        responseBodyArrayList );
    AppendHtmlBreak ( responseBodyArrayList );
    AppendHtmlOptionsForUserTypeAndLevel ( true, true,
        userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
    }
/// <summary>
/// Handles the creation post. It validates Title and OwnerID and rejects a title that is already
/// present. It then creates the office's item, gives the item its owner, reserves a TicketOfficeID,
/// and inserts the TicketOfficeIndex row that links office, owner and item.
/// </summary>
public void CreateTicketOffice ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    HttpRequest httpRequest = (HttpRequest)userHash [ "HttpRequest" ];
    string sTicketOfficeName = httpRequest [ "Title" ];
    string sOwnerID = httpRequest [ "OwnerID" ];
    int nOwnerID = 0;
    // Rejects a missing or empty Title or OwnerID, and an OwnerID that int.TryParse cannot read.
    // For example, "12" sets nOwnerID to 12, while "12a" or " " produces the feedback message.
    if ( (sTicketOfficeName == null) || (sTicketOfficeName.CompareTo("") == 0) ||
        (sOwnerID == null) || (sOwnerID.CompareTo("") == 0) ||
        (int.TryParse ( sOwnerID, out nOwnerID ) == false) )
        {
        AppendHtmlTotalFeedbackMessage( "Ticket Office Not Created",
            "The ticket office was not created because of a blank",
            "not completed on the Ticket Office Creation page.", "", "",
                userHash, responseBodyArrayList);
        return;
        }

    // check whether a ticket office with this title exists
    string sqlQuery =
        "select TicketOfficeID from TicketOfficeIndex where Title = '" +
        ConvertCriticalCharsToHtmlHexCodes ( sTicketOfficeName ) + "'";
    // The title is encoded with ConvertCriticalCharsToHtmlHexCodes before the comparison because
    // titles are stored in that form. Any non-null scalar, meaning a matching TicketOfficeID,
    // marks the title as taken.
    bool bTicketOfficeExists = false;
    Object myobject = SubmitSqlExecuteScalar ( sqlQuery,
        userHash );
    if ( myobject != null ) {
        bTicketOfficeExists = true;
        }

    if (bTicketOfficeExists == true)
        {
        AppendHtmlTotalFeedbackMessage( "Ticket Office Not Created",
            "The ticket office \"" + sTicketOfficeName + "\"",
            "was not created because it already exists.", "",
            "The title must be unique.", userHash, responseBodyArrayList);
        return;
        }
    else
        {
        // The item is created before the office row, under the office's title and the item type
        // "33". If a later step fails, the item stays in ItemIndex.
        string sItemType = "33";
        Item itemObject = new Item();
        int iInitialItemEntryID =
            itemObject.createItemInItemIndex ( sTicketOfficeName,
            sItemType, userHash, responseBodyArrayList );
        int ret;
        // The new item gets the chosen owner. The return value of this update is overwritten by
        // the insert below and is never checked.
        sqlQuery = "update itemindex set ownerid = " + nOwnerID +
            " where itemid = " + iInitialItemEntryID;
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );

        // get the ID for the new record
        int nIdentity = 0;
        // GetIdentityForColumnInTable supplies the TicketOfficeID to insert. A result of 0 is
        // treated as a failed attempt and the call is repeated once; a second 0 goes into the
        // insert unchanged.
        nIdentity =
            GetIdentityForColumnInTable ( "TicketOfficeIndex",
            "TicketOfficeID", userHash, responseBodyArrayList);
        if ( nIdentity == 0 ) {
            nIdentity =
                GetIdentityForColumnInTable ( "TicketOfficeIndex",
                "TicketOfficeID", userHash, responseBodyArrayList);
            }

        // JavaDate.getTime supplies the creation time as a number, which is written into a quoted
        // text column. PendingRegistrations stores its TimeCreated the same way.
        JavaDate dateObject = new JavaDate();
        // The insert lists values by position, so their order (ID, owner, item, time, encoded
        // title) must match the column order of TicketOfficeIndex.
        sqlQuery = "insert into TicketOfficeIndex values (" +
            nIdentity + ", " +
            nOwnerID + ", " +
            iInitialItemEntryID + ", '" +
            dateObject.getTime() + "', '" +
            ConvertCriticalCharsToHtmlHexCodes(sTicketOfficeName) + "')";
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );

        // Only the insert's result decides success. The item creation and the owner update stay in
        // place whatever it returns.
        if (ret != 0)
            {
            AppendHtmlHeading ( "Ticket Office Created", true, false, 2,
                userHash, responseBodyArrayList );
            BeginHtmlGenericFieldFrame ( true, "", 7,
                userHash, responseBodyArrayList );
            AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
                "The ticket office was created as you requested.", true,
                responseBodyArrayList );
            AppendHtmlTransparentSpacer ( 5,
                userHash, responseBodyArrayList );
            displayTicketOfficeGenericWhatToDoMenu ( userHash,
                responseBodyArrayList );
            AppendHtmlTransparentSpacer ( 5,
                userHash, responseBodyArrayList );
            ConcludeHtmlGenericFieldFrame ( true,
                responseBodyArrayList );
            AppendHtmlBreak ( responseBodyArrayList );
            AppendHtmlOptionsForUserTypeAndLevel ( true, true,
                userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
            return;
            }
        else
            {
            string sOutput = "";
            sOutput = "The ticket office \"" + sTicketOfficeName +
                "\" was not created.";
            AppendHtmlTotalFeedbackMessage( "Ticket Office Not Created",
                "An error has occurred.", sOutput, "", "",
                    userHash, responseBodyArrayList);
            return;
            }
        }
    }
/// <summary>
/// Applies the reconfigure post. It updates OwnerID and the encoded Title of the office named by
/// the TicketOfficeID field that DisplayReconfigureSpecificTicketOfficeForm carries over.
/// </summary>
public void ReconfigureTicketOffice ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    HttpRequest httpRequest = (HttpRequest)userHash [ "HttpRequest" ];
    string sTicketOfficeID = httpRequest [ "TicketOfficeID" ];
    string sTitle = httpRequest [ "Title" ];
    string sOwnerID = httpRequest [ "OwnerID" ];
    // Only Title and OwnerID are checked for blanks here. TicketOfficeID is only checked by the
    // TryParse below.
    if ( (sTitle == null) || (sTitle.CompareTo("") == 0) ||
        (sOwnerID == null) || (sOwnerID.CompareTo("") == 0) )
        {
        AppendHtmlTotalFeedbackMessage( "Ticket Office Not Modified",
            "The ticket office was not changed because of a blank",
            "not completed on the Reconfigure Ticket Office page.", "", "",
                userHash, responseBodyArrayList);
        return;
        }
    int ret = 0;
    int nOwnerID;
    int nTicketOfficeID;
    // Both values must parse. If either fails, for example OwnerID "abc", no update runs, ret
    // stays 0, and the error message is shown.
    if ( int.TryParse ( sOwnerID, out nOwnerID ) &&
         int.TryParse ( sTicketOfficeID, out nTicketOfficeID ) )
        {
        string sqlQuery =
            "update TicketOfficeIndex set OwnerID = " + nOwnerID + ", " +
            "Title = '" + ConvertCriticalCharsToHtmlHexCodes ( sTitle ) +
            "' where TicketOfficeID = " + nTicketOfficeID;
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        }


    // A nonzero result from the update counts as success and shows the confirmation with the
    // shared menu.
    if (ret != 0)
        {
        AppendHtmlHeading ( "Ticket Office Reconfigured", true, false, 2,
            userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame ( true, "", 7,
            userHash, responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "The ticket office was reconfigured as you requested.", true,
            responseBodyArrayList );
        AppendHtmlTransparentSpacer ( 5,
            userHash, responseBodyArrayList );
        displayTicketOfficeGenericWhatToDoMenu ( userHash,
            responseBodyArrayList );
        AppendHtmlTransparentSpacer ( 5,
            userHash, responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame ( true,
            responseBodyArrayList );
        AppendHtmlBreak ( responseBodyArrayList );
        AppendHtmlOptionsForUserTypeAndLevel ( true, true,
            userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
        return;
        }
    else
        {
        string sOutput = "";
        sOutput = "The ticket office \"" + sTitle +
            "\" was not reconfigured.";
        AppendHtmlTotalFeedbackMessage( "Ticket Office Not Reconfigured",
            "An error has occurred.", sOutput, "", "",
                userHash, responseBodyArrayList);
        return;
        }
    }
/// <summary>
/// Starts a registration that needs e-mail confirmation. It validates the posted fields, checks
/// that the roster's course has an instructor, and handles an e-mail address already on file. It
/// then records a PendingRegistrations row plus every posted field and mails a link carrying a
/// random pass key. Each failure either appends a feedback page or, when the form supplied a
/// redirect field for that case, sends the browser there instead.
/// </summary>
public void RegisterWithEmailVerification ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    // The current course, syllabus, calendar and style are unboxed from userHash. Each key must
    // hold an int, or the cast throws. All four are written at the end of the PendingRegistrations
    // row.
    int nCourseID = (int)userHash [ "Course" ];
    int nSyllabusID = (int)userHash [ "Syllabus" ];
    int nCalendarID = (int)userHash [ "Calendar" ];
    int nStyleID = (int)userHash [ "Style" ];
    Object myobject;
    string sqlQuery = "";

    HttpRequest httpRequest = (HttpRequest)userHash [ "HttpRequest" ];
    string sSerfName = httpRequest [ "SerfName" ];
    string sSerfFirstName = httpRequest [ "SerfFirstName" ];
    string sSerfLastName = httpRequest [ "SerfLastName" ];
    string sSerfEmail = httpRequest [ "SerfEmail" ];
    string sSerfPassword0 = httpRequest [ "SerfPassword0" ];
    string sSerfPassword1 = httpRequest [ "SerfPassword1" ];
    string sSerfRoster = httpRequest [ "SerfRoster" ];
    string sItemID = httpRequest [ "ItemID" ];
    // the post method URL may specify redirect targets for various errors
    string sRedirectIfMissingSomethingInForm = httpRequest [ "MissingRedirect" ];
    // Each optional redirect field defaults to "" so the checks below can test its Length. An
    // empty target means a feedback page is shown instead of a redirect.
    if (sRedirectIfMissingSomethingInForm == null) {
        sRedirectIfMissingSomethingInForm = "";
        }
    string sRedirectIfAlreadyHaveEmail = httpRequest [ "EmailTakenRedirect" ];
    if (sRedirectIfAlreadyHaveEmail == null) {
        sRedirectIfAlreadyHaveEmail = "";
        }
    string sRedirectIfUsernameAlreadyExists = httpRequest [ "UsernameTakenRedirect" ];
    if (sRedirectIfUsernameAlreadyExists == null) {
        sRedirectIfUsernameAlreadyExists = "";
        }
    string sRedirectIfPasswordsAreNotEqual = httpRequest [ "PasswordRedirect" ];
    if (sRedirectIfPasswordsAreNotEqual == null) {
        sRedirectIfPasswordsAreNotEqual = "";
        }
    string sRedirectIfEmailSyntaxIsBad = httpRequest [ "EmailSyntaxRedirect" ];
    if (sRedirectIfEmailSyntaxIsBad == null) {
        sRedirectIfEmailSyntaxIsBad = "";
        }
    // the post method URL may specify a redirect target for after the e-mail is sent
    string sRedirectAfterEmail = httpRequest [ "BeforeEmailRedirect" ];
    // BeforeEmailRedirect names the page the browser is sent to after the mail step. It is used
    // only at the very end of the method.
    if (sRedirectAfterEmail == null) {
        sRedirectAfterEmail = "";
        }

    // First name, last name, username, e-mail and the first password are required. SerfPassword1,
    // SerfRoster and ItemID are not checked here.
    if ( (sSerfName == null) || (sSerfName.Length == 0) ||
         (sSerfFirstName == null) || (sSerfFirstName.Length == 0) ||
         (sSerfLastName == null) || (sSerfLastName.Length == 0) ||
         (sSerfEmail == null) || (sSerfEmail.Length == 0) ||
         (sSerfPassword0 == null) || (sSerfPassword0.Length == 0) )
        {
        if ( sRedirectIfMissingSomethingInForm.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "Incomplete Registration",
            "The registration did not occur because you left a field blank",
            "on the registration form. Please click your browser's Back button",
            "and make sure all the fields are filled in.", "",
                userHash, responseBodyArrayList);
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfMissingSomethingInForm,
				userHash, responseBodyArrayList );
            return;
            }
        }
    // Convert.ToInt16 turns a null roster into 0, but it throws on text such as "r5" and on values
    // beyond 32767.
    getOwnerIDofRoster ( Convert.ToInt16(sSerfRoster), userHash ,responseBodyArrayList);

    // check whether the roster belongs to a course whose instructor
    //   is allowed to add users to it
    sqlQuery =
        "select * from users where userid in " +
        "(select InstructorID from courses where RosterID = " +
        sSerfRoster +
        ") or " +
        "userid in " +
        "(select InstructorID from TeamTeaching where CourseID in " +
        "(select CourseID from courses where RosterID = " +
        sSerfRoster + "))";
    // The registration continues if the users table holds the InstructorID of a course using this
    // roster, or a TeamTeaching InstructorID for such a course. If no such row exists, the
    // not-authorized page ends it. sSerfRoster is placed unquoted into the SQL text, so it has to
    // be numeric.
    myobject = SubmitSqlExecuteScalar ( sqlQuery,
        userHash );
    if ( myobject == null ) {
        AppendHtmlTotalFeedbackMessage( "User Not Created",
            "The user was not created because the author ",
            "is not authorized to add users to this roster.",
            "Please report this problem to the site's system administrator.", "",
                userHash, responseBodyArrayList);
        ConcludeHtmlFileAndCreateHeaders ( true, userHash,
            responseBodyArrayList );
        return;
        }

    int nNewSerfUserID = -1;
    string sSalt;
    string sPasswordHash;
    // When the e-mail is already on file, the code checks whether the same person is registering
    // again. The Password column value for this username and e-mail serves as the salt, and the
    // posted password is hashed with it. A user matching username, hash and e-mail keeps that
    // UserID in nNewSerfUserID, which later skips the username and password-match checks. No match
    // means another account owns the address.
    if ( doesEmailAlreadyExist ( sSerfEmail, userHash, responseBodyArrayList ) )
        {
        sSalt = "";
        sqlQuery =
            "select Password from Users where SerfName = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName ) +
            "' and email = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ) +
            "'";
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject != null ) {
            sSalt = (string)myobject;
            }
        sPasswordHash =
            Utility.CreatePasswordHash ( sSerfPassword0, sSalt );
        sqlQuery =
            "select UserID from Users where SerfName = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName ) +
            "' and hash = '" + sPasswordHash +
            "' and email = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ) +
            "'";
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject != null ) {
            nNewSerfUserID = (int)myobject;
            }
        else {
            if ( sRedirectIfAlreadyHaveEmail.Length == 0 ) {
                AppendHtmlTotalFeedbackMessage( "User Not Created",
                    "The user was not created because the e-mail address",
                    sSerfEmail,
                    "has already been registered by another user who has a different",
                    "logon name and password than the one you provided.",
                        userHash, responseBodyArrayList);
                ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                    responseBodyArrayList );
                return;
                }
            else {
                RedirectUserToAnotherScreen ( sRedirectIfAlreadyHaveEmail,
					userHash, responseBodyArrayList );
                return;
                }
            }
        }

    // The only syntax rule is an @ with at least one character on each side. "a@b" has the @ at
    // index 1 with length 3 and passes, while "@m.com" (index 0) and "m@" (index 1, length 2)
    // fail. This check runs after the existing-address lookup.
    int nAtPosition = sSerfEmail.IndexOf ( "@" );
    // test cases:  "@m.com", "m@" have bad syntax
    if ( (nAtPosition == -1) ||
         (nAtPosition == 0) ||
         (nAtPosition == sSerfEmail.Length - 1) ) {
        if ( sRedirectIfEmailSyntaxIsBad.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because the e-mail address",
                sSerfEmail, "has bad syntax. An e-mail address must contain an",
                "at sign (@) with characters before and after it.",
                    userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfEmailSyntaxIsBad,
				userHash, responseBodyArrayList );
            return;
            }
        }



    // A username clash counts only for a new user. When the e-mail match above set nNewSerfUserID,
    // the existing account's own name is expected to be found.
    if ( (nNewSerfUserID == -1) &&
         ( doesUserAlreadyExist ( sSerfName, userHash, responseBodyArrayList ) == true) )
        {
        if ( sRedirectIfUsernameAlreadyExists.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because the name",
                HttpUtility.HtmlEncode ( sSerfName ), "has already been taken by another user.",
                "Every user name must be unique.<br><br>" +
                "Click your browser's Back button to try again.",
                    userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfUsernameAlreadyExists,
				userHash, responseBodyArrayList );
            return;
            }
        }

    // compare the two new user password fields if there are two
    if ( (nNewSerfUserID == -1) &&
         (sSerfPassword1 != null) && (sSerfPassword1.Length > 0) &&
         ( sSerfPassword1.Equals(sSerfPassword0) == false) ) {
        // The confirmation password is compared only when it was posted and non-empty, and only
        // for a new user. A form with a single password field skips this check.
        if ( sRedirectIfPasswordsAreNotEqual.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because the two",
                "password fields did not match.", "",
                "Please click your browser's Back button to try again.",
                    userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfPasswordsAreNotEqual,
				userHash, responseBodyArrayList );
            return;
            }
        }
    // record the pending registration
    int nPendingRegistrationID = GetIdentityForColumnInTable ( "PendingRegistrations",
		"PendingRegistrationID", userHash, responseBodyArrayList );
    // GetIdentityForColumnInTable gives the next PendingRegistrationID. It is retried once if it
    // returns 0, and a second 0 is used as it is.
    if ( nPendingRegistrationID == 0 ) {
        nPendingRegistrationID = GetIdentityForColumnInTable ( "PendingRegistrations",
		    "PendingRegistrationID", userHash, responseBodyArrayList );
        }
    JavaDate dateObject = new JavaDate();
    // The pass key is the text of a random token from States.generateRandomToken. It is stored in
    // the row and placed in the e-mailed link, and FinishTicketOfficeRegistering finds the row by
    // it.
    string sPassKey = "" + new States().generateRandomToken();
    int ret = 0;
    int nItemID;
    // The row is written only when ItemID parses as an int; otherwise ret stays 0 and the
    // database-failure message is shown. Values go in by position: ID, encoded username and
    // password, names, 5 in the place FinishTicketOfficeRegistering reads as UserType, e-mail,
    // roster text, item, creation time, pass key, pending status, then course, syllabus, calendar
    // and style. The password stays encoded until FinishTicketOfficeRegistering hashes it.
    if ( int.TryParse ( sItemID, out nItemID ) ) {
        sqlQuery =
            "insert into PendingRegistrations values (" +
            nPendingRegistrationID +
            ", '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName ) +
            "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfPassword0 ) +
            "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfFirstName ) +
            "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfLastName ) +
            "', 5, '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ) +
            "', " +
            sSerfRoster + ", " +
            nItemID + ", '" +
            dateObject.getTime() + "', '" +
            sPassKey + "', " +
            c.PENDING_REGISTRATION_IS_STILL_PENDING + ", " +
            nCourseID + ", " +
            nSyllabusID + ", " +
            nCalendarID + ", " +
            nStyleID + ")";
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        }
    if ( ret == 0 ) {
        AppendHtmlTotalFeedbackMessage( "Registration Failed",
            "The registration failed because of a database command failure.",
            "Please tell your system administrator about this problem.","","",
            userHash, responseBodyArrayList);
        ConcludeHtmlFileAndCreateHeaders ( true, userHash,
            responseBodyArrayList );
        return;
        }
    // store the posted form variables with the pending registration
    for ( int i = 0; i < httpRequest.Form.Count; i++ ) {
        // Every posted field, including the passwords and redirect fields, is stored under this
        // PendingRegistrationID. FinishTicketOfficeRegistering can then fill ~Field~ tokens and
        // read UsernameTakenRedirect without the original request. A failed insert stops the
        // method after the pending row has already been written.
        string aKey = httpRequest.Form.GetKey(i);
        string aValue = httpRequest.Form [ aKey ];
        sqlQuery =
            "insert into PendingRegistrationRequestVars values(" +
            nPendingRegistrationID + ", '" +
            ConvertCriticalCharsToHtmlHexCodes ( aKey ) + "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( aValue ) + "')";
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        if ( ret == 0 ) {
            AppendHtmlTotalFeedbackMessage( "Registration Failed",
                "The registration failed because of a database command form failure.",
                "Please tell your system administrator about this problem.","","",
                userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        }
    // These are the default opening text, closing text and subject. Ticket office item entries of
    // the during-verification kind can replace each of them below.
    string sStartEmailMessage =
        "This e-mail message comes to you from the Serf ticket office, " +
        "at which you filled out the registration form to get your own username and password " +
        "that you can use to log on to the site. To complete the registration process, " +
        "please click the following link: ";
    string sEndEmailMessage =
        " Upon clicking this link, you will be taken to the logon screen, " +
        "from which you can log on to Serf using the username and password you " +
        "selected during the registration process. Enjoy!";
    string emailSubject = "Serf Registration Confirmation";
    // The link is Default.aspx?CRP. followed by the pass key, so key 12345 gives
    // Default.aspx?CRP.12345. The key is the value FinishTicketOfficeRegistering later searches
    // for in the PassKey column.
    string emailRedirectURLInAnHtmlHref = "<a href=\"" +
        c.sMyIPAddress + "/Default.aspx?CRP." + sPassKey +
        "\">Complete the registration process</a>";

    // The default sender or Reply-To address comes from the instructor of the course in userHash,
    // not from the roster's course.
    int nInstructorID = GetInstructorIDofCourse ( nCourseID, userHash,
			responseBodyArrayList );
    string sEmailInstructor = GetEmailFromUserID ( nInstructorID,
        userHash, responseBodyArrayList );
    ArrayList alType = new ArrayList();
    ArrayList alContent = new ArrayList();
    ArrayList alDateStamp = new ArrayList();
    ArrayList alSourceID = new ArrayList();
    ArrayList alLinkedObjAssocNdx = new ArrayList();
    ArrayList alExtraContent = new ArrayList();
    Item itemObject = new Item();
    // collectItemEntriesIntoArrayLists fills six parallel lists with one element per entry of the
    // ticket office item, so index i refers to the same entry in every list.
    itemObject.collectItemEntriesIntoArrayLists ( sItemID, alType, alContent,
        alDateStamp, alSourceID, alLinkedObjAssocNdx, alExtraContent,
        userHash, responseBodyArrayList );
    for ( int i = 0 ; i < alType.Count; i++ )
        {
        int type = (int)alType[i];
        string sContent = (string)alContent [ i ];
        int iSourceID = (int)alSourceID [ i ];
        string sLinkedObjAssocNdx = (string)alLinkedObjAssocNdx [ i ];
        string sExtraContent = (string)alExtraContent [ i ];
        // For each entry of the during-verification kind, a non-blank content replaces the opening
        // text and a non-blank linked-object field replaces the closing text. A non-blank extra
        // field supplies the subject (part 1) and the instructor address (part 2) of its
        // double-tilde value. A blank field leaves its text unchanged, and later entries override
        // earlier ones.
        if ( type == c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION ) {
            if (sContent.Trim().Length > 0)
                {
                sStartEmailMessage = ConvertHtmlHexCodesToChars(sContent, false);
                }
            if (sLinkedObjAssocNdx.Trim().Length > 0)
                {
                sEndEmailMessage = ConvertHtmlHexCodesToChars(sLinkedObjAssocNdx, false);
                }
            if (sExtraContent.Trim().Length > 0)
                {
                emailSubject = GetValueFromDoubleTildeComboValue ( sExtraContent, 1 );
                sEmailInstructor = GetValueFromDoubleTildeComboValue ( sExtraContent, 2 );
                emailSubject = ConvertHtmlHexCodesToChars(emailSubject, false);
                sEmailInstructor = ConvertHtmlHexCodesToChars(sEmailInstructor, false);
                }
            }
        }


    try {
        // Credentials are set only when both c.sSmtpUserName and c.sSmtpPassword are non-empty.
        // Otherwise the client keeps its default credential setting.
        SmtpClient sc = new SmtpClient(c.sSmtpServer);

        if ( (c.sSmtpUserName.Length > 0) && (c.sSmtpPassword.Length > 0) ) {
            NetworkCredential basicCredential =
		        new NetworkCredential(c.sSmtpUserName, c.sSmtpPassword);
            sc.UseDefaultCredentials = false;
	        sc.Credentials = basicCredential;
            }

        MailAddress fromMailAddress = null;
        // When c.sServerEmailFromAddress is set, the mail comes from the server address and
        // replies go to the instructor through Reply-To. When it is empty, the instructor's
        // address is the sender. An empty or malformed address makes the MailAddress constructor
        // throw, which the catch below turns into the e-mail problem page.
        if (c.sServerEmailFromAddress.Length > 0) {
            fromMailAddress = new MailAddress ( c.sServerEmailFromAddress );
            }
        else {
            fromMailAddress = new MailAddress ( sEmailInstructor );
            }
        // The recipient is the posted SerfEmail, which has only passed the @ test above.
        // MailAddress can still reject it, and that case also ends in the catch.
        MailAddress toMailAddress = new MailAddress ( sSerfEmail );
        MailMessage mm = new MailMessage ( fromMailAddress, toMailAddress );

        if (c.sServerEmailFromAddress.Length > 0) {
            mm.Headers ["Reply-To"] = sEmailInstructor;
            }
        mm.Subject = emailSubject;
        // The body is HTML: the opening text, the link paragraph, then the closing text, separated
        // by <p>.
        mm.Body =
            sStartEmailMessage + "<p>" + emailRedirectURLInAnHtmlHref + "<p>" + sEndEmailMessage;
        mm.IsBodyHtml = true;
        sc.Send ( mm );
        }
    catch (Exception e) {
        // The catch appends the error page, including e.ToString(), but does not return. The
        // confirmation page or the redirect below is therefore still appended after it.
        AppendHtmlTotalFeedbackMessage( "E-mail Problem",
                "There was a problem sending e-mail to the address you provided.",
                "The error message is:",
                e.ToString(), "<p>If you keep having this problem, please contact your " +
                "server administrator.",
                userHash, responseBodyArrayList);
        ConcludeHtmlFileAndCreateHeaders ( true, userHash,
            responseBodyArrayList );
        }
    // Without a BeforeEmailRedirect value the check-your-email page is shown; with one, the
    // browser is redirected there.
    if (sRedirectAfterEmail.Length == 0)
        {
        AppendHtmlTotalFeedbackMessage( "Check Your E-mail To Complete Your Registration",
            "For security reasons, you have just been sent an e-mail message containing a link to",
            "click to complete your registration. This e-mail verification prevents other people",
            "from registering falsely under your name. When the message arrives in your e-mail,",
            "please click the link, and then you will be taken to the logon screen, where you<br>" +
            "can log on with your chosen username and password. Please remember them in the meantime.",
                userHash, responseBodyArrayList);
        ConcludeHtmlFileAndCreateHeaders ( true, userHash,
            responseBodyArrayList );
        return;
        }
    else
        {
        RedirectUserToAnotherScreen ( sRedirectAfterEmail,
			userHash, responseBodyArrayList );
        return;
        }
    }
/// <summary>
/// Completes an e-mailed registration from its pass key. It loads the pending row and turns away
/// unknown, expired, completed and username-taken registrations, then reloads the stored form
/// fields. It reuses or creates the user, adds roster and course membership, runs the ticket
/// office's SQL commands, and marks the row completed. It then logs on or redirects, returning
/// false on every failure and true on success or a redirect.
/// </summary>
public bool FinishTicketOfficeRegistering ( string sPassKey, Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    // -1 marks both "no user yet" and "no pending row"; later steps test against it.
    int theIDofTheNewRegisteree = (-1);
    string sqlQuery = "";
    int ret = (-1);

    int nPendingRegistrationID = (-1);
    string sSerfName = "";
    int nRosterID = (-1);
    string sRosterID = "";
    object myobject = null;
    int nItemID = (-1);
    string sItemID = "";
    string sSerfPassword = "";
    string sSerfFirstName = "";
    string sSerfLastName = "";
    int nSerfUserType = 5;
    string sSerfEmail = "";
    string sTimeCreated = "";
    int nStatus = (-1);
    int nRestartCourse = 0;
    int nRestartSyllabus = 0;
    int nRestartCalendar = 0;
    int nRestartStyle = 0;
    int nCourseID = (-1);

    // Single quotes in the key are doubled inside the SQL literal, so a'b is searched as 'a''b'. A
    // null key is searched as an empty string.
    string sSafePassKey = (sPassKey == null) ? "" : sPassKey.Replace ( "'", "''" );
    sqlQuery = "select * from PendingRegistrations where PassKey = '" + sSafePassKey + "'";
    SqlDataReader dr = SubmitSqlExecuteReader ( sqlQuery, true,
        userHash );
    if ( dr != null ) {
        if (dr.Read()) {
            nPendingRegistrationID = (int)dr [ "PendingRegistrationID" ];
            // Each text column is trimmed, and a null becomes "", so later comparisons and lookups
            // see no surrounding spaces.
            sSerfName = (string)dr [ "RequestedSerfName" ];
            if (sSerfName != null) {
                sSerfName = sSerfName.Trim();
                }
            else {
                sSerfName = "";
                }
            sSerfPassword = (string)dr [ "Password" ];
            if (sSerfPassword != null) {
                sSerfPassword = sSerfPassword.Trim();
                }
            else {
                sSerfPassword = "";
                }
            sSerfFirstName = (string)dr [ "FirstName" ];
            if (sSerfFirstName != null) {
                sSerfFirstName = sSerfFirstName.Trim();
                }
            else {
                sSerfFirstName = "";
                }
            sSerfLastName = (string)dr [ "LastName" ];
            if (sSerfLastName != null) {
                sSerfLastName = sSerfLastName.Trim();
                }
            else {
                sSerfLastName = "";
                }
            // UserType is read as a short and widened to int, so the column type must match that
            // cast.
            nSerfUserType = (short)dr [ "UserType" ];
            sSerfEmail = (string)dr [ "Email" ];
            if (sSerfEmail != null) {
                sSerfEmail = sSerfEmail.Trim();
                }
            else {
                sSerfEmail = "";
                }
            nRosterID = (int)dr [ "RosterID" ];
            sRosterID = "" + nRosterID;
            nItemID = (int)dr [ "ItemID" ];
            sItemID = "" + nItemID;
            sTimeCreated = (string)dr [ "TimeCreated" ];
            if (sTimeCreated != null) {
                sTimeCreated = sTimeCreated.Trim();
                }
            else {
                sTimeCreated = "";
                }
            nStatus = (int)dr [ "Status" ];
            nRestartCourse = (int)dr [ "RestartCourse" ];
            nRestartSyllabus = (int)dr [ "RestartSyllabus" ];
            nRestartCalendar = (int)dr [ "RestartCalendar" ];
            nRestartStyle = (int)dr [ "RestartStyle" ];
            }
        dr.Close();
        }

    // If nPendingRegistrationID is still -1, no row has this key. The method shows the failure
    // page and returns false.
    if ( nPendingRegistrationID == (-1) ) {
        AppendHtmlHeading ( "User Not Created", true, false, 2,
            userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame ( true, "", 7,
            userHash, responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "The registration process failed because of a security issue.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "<p>If this keeps happening and you are trying to register in good faith,", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Please tell your system administrator about this problem.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "<p>If you have already registered at the site, you cannot double register.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Simply go to the site and log on if you have already registered.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "If you have forgotten your password, send e-mail to the site system administrator.", true,
            responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame ( true,
            responseBodyArrayList );
        return false;
        }
    JavaDate dateObject = new JavaDate();
    // TimeCreated holds the getTime value written by RegisterWithEmailVerification, parsed with
    // Convert.ToInt64. An age greater than 3,600,000 in getTime units expires the row, so an age
    // of 3,600,001 expires it while exactly 3,600,000 does not.
    JavaDate timeCreated = new JavaDate ( Convert.ToInt64(sTimeCreated) );
    long lAgeOfTimeCreated = dateObject.getTime() - timeCreated.getTime();
    if ( lAgeOfTimeCreated > 3600000 ) {
        sqlQuery = "update PendingRegistrations set Status = " +
            c.PENDING_REGISTRATION_IS_EXPIRED +
            " where PendingRegistrationID = " + nPendingRegistrationID;
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        // The expired status is written to the row whatever its current status. The local nStatus
        // changes only from still-pending, so a completed row still reaches the already-created
        // page on this request.
        if ( nStatus == c.PENDING_REGISTRATION_IS_STILL_PENDING ) {
            nStatus = c.PENDING_REGISTRATION_IS_EXPIRED;
            }
        }
    // The status checks run in the order completed, username taken, expired. Each one shows its
    // own page and returns false.
    if ( nStatus == c.PENDING_REGISTRATION_COMPLETED_OK ) {
        // the user was already processed by a previous click on the registration link
        AppendHtmlHeading ( "User Already Created", true, false, 2,
            userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame ( true, "", 7,
            userHash, responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "You have already registered at the site, and you cannot double register.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Since you have already registered, you can simply go to the site and log on.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "If you have forgotten your password, send e-mail to the site system administrator.", true,
            responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame ( true,
            responseBodyArrayList );
        return false;
        }
    if ( nStatus == c.PENDING_REGISTRATION_FAILED_USERNAME_TAKEN ) {
        AppendHtmlHeading ( "Username Already Taken", true, false, 2,
            userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame ( true, "", 7,
            userHash, responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Your attempt to register failed because someone else got the", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "username you wanted before you completed the registration process.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Please register again but choose a different username this time around.", true,
            responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame ( true,
            responseBodyArrayList );
        return false;
        }
    if ( nStatus == c.PENDING_REGISTRATION_IS_EXPIRED ) {
        AppendHtmlHeading ( "Registration Expired", true, false, 2,
            userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame ( true, "", 7,
            userHash, responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Your attempt to register failed because too much time expired.", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "Please register again, and this time, click the link in the", true,
            responseBodyArrayList );
        AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
            "confirming e-mail message more promptly.", true,
            responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame ( true,
            responseBodyArrayList );
        return false;
        }

    // retrieve the form variables that were posted with the registration

    Hashtable vars = new Hashtable();
    sqlQuery = "select * from PendingRegistrationRequestVars where " +
        "PendingRegistrationID = " + nPendingRegistrationID;
    dr = SubmitSqlExecuteReader ( sqlQuery, true,
        userHash );
    if ( dr != null ) {
        // Stored field names and values are trimmed and converted back from hex codes into vars.
        // Hashtable.Add throws if two stored rows end up with the same name.
        while (dr.Read()) {
            string aKey = (string)dr [ "VarName" ];
            if (aKey != null) {
                aKey = aKey.Trim();
                }
            else {
                aKey = "";
                }
            string aValue = (string)dr [ "Value" ];
            if (aValue != null) {
                aValue = aValue.Trim();
                }
            else {
                aValue = "";
                }
            vars.Add ( ConvertHtmlHexCodesToChars ( aKey, false ), ConvertHtmlHexCodesToChars ( aValue, false ) );
            }
        dr.Close();
        }

    // now check the existence of the record being "confirmed"
    if ( doesEmailAlreadyExist ( sSerfEmail, userHash, responseBodyArrayList ) == true )
        {
        // This repeats the returning-user test from registration. The Password column value for
        // this username and e-mail serves as the salt, and the stored password is decoded and
        // hashed with it. A matching UserID means the account already exists, and it is reused.
        string sSalt = "";
        myobject = SubmitSqlExecuteScalarWithParameters (
            "select Password from Users where SerfName = @p0 and email = @p1",
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName ),
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ) );
        if ( myobject != null ) {
            sSalt = (string)myobject;
            }
        sqlQuery =
            "select UserID from Users where SerfName = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName ) +
            "' and hash = '" +
            Utility.CreatePasswordHash ( ConvertHtmlHexCodesToChars ( sSerfPassword, false ), sSalt ) +
            "' and email = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ) +
            "'";
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject != null ) {
            theIDofTheNewRegisteree = (int)myobject;
            }
        }
    // No account was matched and the username now exists, so someone took it after the
    // registration was recorded. The row is marked username-taken and its stored fields are
    // deleted, so a later click on the same link reaches the username-taken page above.
    if ( (theIDofTheNewRegisteree == -1) &&
        ( doesUserAlreadyExist ( sSerfName, userHash, responseBodyArrayList ) == true) )
        {
        // the username was taken after the registration attempt,
        // but before the registration link was clicked
        sqlQuery = "update PendingRegistrations set status = " +
            c.PENDING_REGISTRATION_FAILED_USERNAME_TAKEN +
            " where PendingRegistrationID = " + nPendingRegistrationID;
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        sqlQuery = "delete from PendingRegistrationRequestVars where PendingRegistrationID = " +
            nPendingRegistrationID;
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        // The redirect comes from the stored UsernameTakenRedirect field because the original
        // request is gone. A redirect returns true even though no user was created.
        string sRedirectIfUsernameAlreadyExists = "";
        if (vars.ContainsKey("UsernameTakenRedirect")) {
            sRedirectIfUsernameAlreadyExists = (string) vars ["UsernameTakenRedirect"];
            }
        if ( sRedirectIfUsernameAlreadyExists.Length == 0 ) {
            AppendHtmlHeading ( "User Not Created", true, false, 2,
                userHash, responseBodyArrayList );
            BeginHtmlGenericFieldFrame ( true, "", 7,
                userHash, responseBodyArrayList );
            AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
                "The user was not created because the name", true,
                responseBodyArrayList );
            AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
                sSerfName, true,
                responseBodyArrayList );
            AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
                "has already been taken by another user.", true,
                responseBodyArrayList );
            AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
                "<p>This is not your fault because another user just got the name before you did.", true,
                responseBodyArrayList );
            AppendHtmlText (  "", c.SCREENTEXTCOLOR, userHash,
                "Please go to the site and register again, entering a different username.", true,
                responseBodyArrayList );
            ConcludeHtmlGenericFieldFrame ( true,
                responseBodyArrayList );
            return false;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfUsernameAlreadyExists,
				userHash, responseBodyArrayList );
            return true;
            }
        }

    // A new account is created only when none was matched. If GetIdentityForColumnInTable returns
    // 0, the method returns false without appending a page.
    if ( theIDofTheNewRegisteree == -1 ) {
        theIDofTheNewRegisteree = GetIdentityForColumnInTable ( "Users",
		    "UserID", userHash, responseBodyArrayList );
        if ( theIDofTheNewRegisteree == 0 ) {
            return false;
            }
        // CreateSalt(10) makes a fresh salt. The decoded password is hashed with it, because
        // PendingRegistrations holds the encoded form of the password.
        string salt = Utility.CreateSalt ( 10 );
        string hash = Utility.CreatePasswordHash ( ConvertHtmlHexCodesToChars ( sSerfPassword, false ), salt );
        // Values are positional: ID, encoded name, salt, encoded first and last names, user type,
        // encoded e-mail, two empty texts, two zeros, and the hash. The salt sits in the column
        // that the salt lookups read as Password.
        sqlQuery =
            "insert into Users values (" +
            theIDofTheNewRegisteree + ", '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName.ToString() ) + "', '" +
            salt + "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfFirstName.ToString() ) + "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfLastName.ToString() ) + "', " +
            nSerfUserType + ", '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail.ToString() ) + "', " +
            "'', '', 0, 0, '" +
            hash + "')";
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        if ( ret == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because of a database command failure.",
                "Please tell your system administrator about this problem.","","",
                userHash, responseBodyArrayList);
            return false;
            }
        }
    // Roster membership is added only for a roster other than "" or "0", and only if the pair is
    // not already in Rosters. A returning user already on the roster is therefore not added twice.
    if ( (sRosterID.Length > 0) && (sRosterID.Equals("0") == false) ) {
        sqlQuery = "select * from Rosters where RosterID = " + sRosterID +
            " and UserID = " + theIDofTheNewRegisteree;
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject == null ) {
            sqlQuery = "insert into Rosters values (" + sRosterID + ", " +
                theIDofTheNewRegisteree + ")";
            ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
            if ( ret == 0 ) {
                AppendHtmlTotalFeedbackMessage( "User Not Rostered",
                    "A problem occurred rostering your new registration.",
                    "Please tell your system administrator about this problem.",
                    "","", userHash, responseBodyArrayList);
                return false;
                }
            }
        }

    // run the ticket office's SQL commands for the new user, and find
    //   the redirect target for after the e-mail verification
    string sRedirectAfterEmail = "";
    ArrayList alType = new ArrayList();
    ArrayList alContent = new ArrayList();
    ArrayList alDateStamp = new ArrayList();
    ArrayList alSourceID = new ArrayList();
    ArrayList alLinkedObjAssocNdx = new ArrayList();
    ArrayList alExtraContent = new ArrayList();
    Item itemObject = new Item();
    itemObject.collectItemEntriesIntoArrayLists ( sItemID, alType, alContent,
        alDateStamp, alSourceID, alLinkedObjAssocNdx, alExtraContent,
        userHash, responseBodyArrayList );
    // Walks the item's entries once. An after-email redirect entry sets the redirect target, with
    // the last one found winning. Each SQL command entry is decoded, filled in and run against its
    // own data source.
    for ( int i = 0 ; i < alType.Count; i++ )
        {
        int type = (int)alType [ i ];
        string sContent = (string)alContent [ i ];
        int iSourceID = (int)alSourceID [ i ];
        string sLinkedObjAssocNdx = (string)alLinkedObjAssocNdx [ i ];
        string sExtraContent = (string)alExtraContent [ i ];
        if ( type == c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT ) {
            sRedirectAfterEmail = sContent;
            }
        else if ( type == c.ELEMENT_SQL_COMMAND ) {
            // Placeholders are replaced in this order: SerfUserID with the new ID; then
            // SerfFirstName, SerfLastName, SerfEmail, SerfUserName and SerfPassword with
            // ConvertCriticalCharsToHtmlHexCodes applied; finally a ~Name~ token for every
            // input-field entry. For example, with UserID 42, "insert into T values (SerfUserID)"
            // becomes "insert into T values (42)".
            string sSqlCommand = ConvertHtmlHexCodesToChars ( sContent, false );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfUserID",
                theIDofTheNewRegisteree.ToString(), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfFirstName",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfFirstName ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfLastName",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfLastName ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfEmail",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfUserName",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfName ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfPassword",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfPassword ), userHash, responseBodyArrayList );
            for ( int j = 0 ; j < alType.Count; j++ )
                {
                int fieldType = (int)alType [ j ];
                string sFieldName = (string)alContent [ j ];
                if ( fieldType == c.ELEMENT_INPUT_FIELD ) {
                    string sFieldToken = "~" + sFieldName + "~";
                    // Field values come from vars, the stored copy of the original post. A name
                    // with no stored value gives null, which is passed to ReplaceSubstringInString
                    // as it is.
                    string sFieldValue = (string)vars [ sFieldName ];
                    if ( sFieldValue != null ) {
                        sFieldValue = ConvertCriticalCharsToHtmlHexCodes ( sFieldValue );
                        }
                    sSqlCommand = ReplaceSubstringInString ( sSqlCommand, sFieldToken,
                        sFieldValue, userHash, responseBodyArrayList );
                    }
                }
            // iSourceID from the entry selects the data source the command runs on. Its result is
            // not checked, so a failing command does not stop the registration.
            ret = SubmitSQLExecuteNonQuerySpecifyDatasource ( sSqlCommand, iSourceID,
                userHash, responseBodyArrayList );
            }
        }

    // Only an empty roster is skipped here, so roster "0" still runs the course lookup. A CourseID
    // found for the roster becomes the user's CourseID, and the user's row in states is deleted.
    if ( sRosterID.Length > 0 ) {
        sqlQuery =
            "select CourseID from Courses where RosterID = " + sRosterID;
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject != null ) {
            nCourseID = (int)myobject;
            sqlQuery =
            "update users set CourseID = " +
            nCourseID +
            " where UserID = " + theIDofTheNewRegisteree;
            ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );

            // clear the States table row of the new user
            sqlQuery =
            "delete from states where " +
            "ID = " + theIDofTheNewRegisteree;
            ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
            }
        }

    // The row is marked completed and its stored fields are deleted, so the status checks above
    // turn away a repeat click instead of creating anything.
    sqlQuery = "update PendingRegistrations set status = " +
        c.PENDING_REGISTRATION_COMPLETED_OK +
        " where PendingRegistrationID = " + nPendingRegistrationID;
    ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
    sqlQuery = "delete from PendingRegistrationRequestVars where PendingRegistrationID = " +
        nPendingRegistrationID;
    ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
    // Without a redirect entry, LogonRequest.Exec runs with the current context's request and
    // response.
    if ( sRedirectAfterEmail.Length == 0 ) {
        HttpContext currentContext;
        LogonRequest perhapsLogon = new LogonRequest();
        currentContext = (HttpContext)userHash [ "HttpContext" ];
        perhapsLogon.Exec ( userHash, currentContext.Request, currentContext.Response,
            false, false, false, "", "", responseBodyArrayList );
        }
    else {
        // record the new user's state and put it in the user hashtable
        //   before sending the browser off to the redirect target
        string sTicketOfficeRedirectionTarget =
            sRedirectAfterEmail.Substring(7);
        // The redirect text is cut after its first seven characters, and the rest must parse as an
        // int item ID. A target whose eighth character onward is "250" gives event 250. A shorter
        // target makes Substring throw, and a target of exactly seven characters leaves "", on
        // which Convert.ToInt32 throws.
        int nRedirectionItemID =
            Convert.ToInt32 ( sTicketOfficeRedirectionTarget );
        States statesObj = new States();
        HttpContext currentContext = (HttpContext)userHash [ "HttpContext" ];
        // recordStateInfo stores a state for the new user with the restart course, syllabus,
        // calendar and style, and with the redirect item as its event. The user type is used for
        // both status and level, and the returned token is kept in userHash.
        long theTokenCreatedForComeUnto =
            statesObj.recordStateInfo (
            theIDofTheNewRegisteree,        // int nIDofUserWhoTriggeredThisEvent,
            currentContext.Request.UserHostAddress,        // String pNewIPaddress,
            nSerfUserType,        // int nNewUserStatus,
            nSerfUserType,        // int nNewStatusLevel,
            nRestartCourse,        // int nNewCourse,
            nRestartSyllabus,        // int nNewSyllabus,
            nRedirectionItemID,        // int nNewEvent,
            nRestartCalendar,        // int nNewCalendar,
            nRestartStyle,        // int nNewStyle,
            userHash        // Hashtable userHash
            );
        // Each key is removed before Add because Hashtable.Add throws when the key already exists.
        // Code reading userHash after this point sees the new user's token, ID, type, level,
        // course, syllabus, event, calendar and style.
        userHash.Remove("Token");
        userHash.Add("Token", theTokenCreatedForComeUnto);
        userHash.Remove("ID");
        userHash.Add("ID", theIDofTheNewRegisteree);
        userHash.Remove("Type");
        userHash.Add("Type", nSerfUserType);
        userHash.Remove("Level");
        userHash.Add("Level", nSerfUserType);
        userHash.Remove("Course");
        userHash.Add("Course", nRestartCourse);
        userHash.Remove("Syllabus");
        userHash.Add("Syllabus", nRestartSyllabus);
        userHash.Remove("Event");
        userHash.Add("Event", nRedirectionItemID);
        userHash.Remove("Calendar");
        userHash.Add("Calendar", nRestartCalendar);
        userHash.Remove("Style");
        userHash.Add("Style", nRestartStyle);
        RedirectUserToAnotherScreen ( sRedirectAfterEmail,
			userHash, responseBodyArrayList );
        }
    return true;
    }
/// <summary>
/// Registers a user without e-mail confirmation. The same checks as in
/// RegisterWithEmailVerification run on the posted fields. The account, roster membership, ticket
/// office SQL commands and course assignment then happen at once. The method ends by starting a
/// fresh page and running the logon with the new user's ID in userHash.
/// </summary>
public void RegisterDirectlyWithNoEmailVerification ( Hashtable userHash,
    ArrayList responseBodyArrayList )
    {
    Object myobject;
    string sqlQuery = "";

    HttpRequest httpRequest = (HttpRequest)userHash [ "HttpRequest" ];
    HttpResponse httpResponse = (HttpResponse)userHash [ "HttpResponse" ];
    string sSerfName = httpRequest [ "SerfName" ];
    string sSerfFirstName = httpRequest [ "SerfFirstName" ];
    string sSerfLastName = httpRequest [ "SerfLastName" ];
    string sSerfEmail = httpRequest [ "SerfEmail" ];
    string sSerfPassword0 = httpRequest [ "SerfPassword0" ];
    string sSerfPassword1 = httpRequest [ "SerfPassword1" ];
    string sSerfRoster = httpRequest [ "SerfRoster" ];
    string sItemID = httpRequest [ "ItemID" ];
    // the post method URL may specify redirect targets for various errors
    string sRedirectIfMissingSomethingInForm = httpRequest [ "MissingRedirect" ];
    if (sRedirectIfMissingSomethingInForm == null) {
        sRedirectIfMissingSomethingInForm = "";
        }
    string sRedirectIfAlreadyHaveEmail = httpRequest [ "EmailTakenRedirect" ];
    if (sRedirectIfAlreadyHaveEmail == null) {
        sRedirectIfAlreadyHaveEmail = "";
        }
    string sRedirectIfUsernameAlreadyExists = httpRequest [ "UsernameTakenRedirect" ];
    if (sRedirectIfUsernameAlreadyExists == null) {
        sRedirectIfUsernameAlreadyExists = "";
        }
    string sRedirectIfPasswordsAreNotEqual = httpRequest [ "PasswordRedirect" ];
    if (sRedirectIfPasswordsAreNotEqual == null) {
        sRedirectIfPasswordsAreNotEqual = "";
        }
    // This path reads the e-mail syntax redirect from the field EmailRedirect, whereas
    // RegisterWithEmailVerification reads EmailSyntaxRedirect.
    string sRedirectIfEmailSyntaxIsBad = httpRequest [ "EmailRedirect" ];
    if (sRedirectIfEmailSyntaxIsBad == null) {
        sRedirectIfEmailSyntaxIsBad = "";
        }
    if ( (sSerfName == null) || (sSerfName.Length == 0) ||
         (sSerfFirstName == null) || (sSerfFirstName.Length == 0) ||
         (sSerfLastName == null) || (sSerfLastName.Length == 0) ||
         (sSerfEmail == null) || (sSerfEmail.Length == 0) ||
         (sSerfPassword0 == null) || (sSerfPassword0.Length == 0) )
        {
        if ( sRedirectIfMissingSomethingInForm.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "Incomplete Registration",
            "The registration did not occur because you left a field blank",
            "on the registration form. Please click your browser's Back button",
            "and make sure all the fields are filled in.", "",
                userHash, responseBodyArrayList);
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfMissingSomethingInForm,
				userHash, responseBodyArrayList );
            return;
            }
        }
    // As in the e-mail path, Convert.ToInt16 maps a null roster to 0 and throws on non-numeric or
    // out-of-range text.
    getOwnerIDofRoster(Convert.ToInt16(sSerfRoster), userHash, responseBodyArrayList);

    // check whether the roster belongs to a course whose instructor
    //   is allowed to add users to it
    sqlQuery =
        "select * from users where userid in " +
        "(select InstructorID from courses where RosterID = " +
        sSerfRoster +
        ") or " +
        "userid in " +
        "(select InstructorID from TeamTeaching where CourseID in " +
        "(select CourseID from courses where RosterID = " +
        sSerfRoster + "))";
    myobject = SubmitSqlExecuteScalar ( sqlQuery,
        userHash );
    if ( myobject == null ) {
        AppendHtmlTotalFeedbackMessage( "User Not Created",
            "The user was not created because the author ",
            "is not authorized to add users to this roster.",
            "Please report this problem to the site's system administrator.", "",
                userHash, responseBodyArrayList);
        ConcludeHtmlFileAndCreateHeaders ( true, userHash,
            responseBodyArrayList );
        return;
        }

    int nNewSerfUserID = -1;
    // The returning-user test hashes the posted password with the salt from the Password column.
    // The raw posted password is hashed here because it never passed through a pending row.
    if ( doesEmailAlreadyExist ( sSerfEmail, userHash, responseBodyArrayList ) )
        {
        String sSalt = "";
        sqlQuery =
            "select Password from Users where SerfName = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName ) +
            "' and email = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ) +
            "'";
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject != null ) {
            sSalt = (string)myobject;
            }
        String sPasswordHash =
            Utility.CreatePasswordHash ( sSerfPassword0, sSalt );
        sqlQuery =
            "select UserID from Users where SerfName = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName ) +
            "' and hash = '" + sPasswordHash +
            "' and email = '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ) +
            "'";
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject != null ) {
            nNewSerfUserID = (int)myobject;
            }
        else {
            if ( sRedirectIfAlreadyHaveEmail.Length == 0 ) {
                AppendHtmlTotalFeedbackMessage( "User Not Created",
                    "The user was not created because the e-mail address",
                    sSerfEmail,
                    "has already been registered by another user who has a different",
                    "logon name and password than the one you provided.",
                        userHash, responseBodyArrayList);
                ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                    responseBodyArrayList );
                return;
                }
            else {
                RedirectUserToAnotherScreen ( sRedirectIfAlreadyHaveEmail,
					userHash, responseBodyArrayList );
                return;
                }
            }
        }

    int nAtPosition = sSerfEmail.IndexOf ( "@" );
    // test cases:  "@m.com", "m@" have bad syntax
    if ( (nAtPosition == -1) ||
         (nAtPosition == 0) ||
         (nAtPosition == sSerfEmail.Length - 1) ) {
        if ( sRedirectIfEmailSyntaxIsBad.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because the e-mail address",
                sSerfEmail, "has bad syntax. An e-mail address must contain an",
                "at sign (@) with characters before and after it.",
                    userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfEmailSyntaxIsBad,
				userHash, responseBodyArrayList );
            return;
            }
        }



    if ( (nNewSerfUserID == -1) &&
         ( doesUserAlreadyExist ( sSerfName, userHash, responseBodyArrayList ) == true) )
        {
        if ( sRedirectIfUsernameAlreadyExists.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because the name",
                sSerfName, "has already been taken by another user.",
                "Every user name must be unique.<br><br>" +
                "Click your browser's Back button to try again.",
                    userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfUsernameAlreadyExists,
				userHash, responseBodyArrayList );
            return;
            }
        }

    // compare the two new user password fields
    if ( (nNewSerfUserID == -1) &&
         (sSerfPassword1 != null) && (sSerfPassword1.Length > 0) &&
         ( sSerfPassword1.Equals(sSerfPassword0) == false) ) {
        if ( sRedirectIfPasswordsAreNotEqual.Length == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because the two",
                "password fields did not match.", "",
                "Please click your browser's Back button to try again.",
                    userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        else {
            RedirectUserToAnotherScreen ( sRedirectIfPasswordsAreNotEqual,
				userHash, responseBodyArrayList );
            return;
            }
        }
    // create the new user unless the user already exists
    int nIDofTheNewRegisteree = nNewSerfUserID;

    // Only a new user is inserted. A matched returning user keeps nNewSerfUserID, which becomes
    // the ID used for the roster, the SQL commands and the logon.
    if ( nNewSerfUserID == -1 ) {
        nIDofTheNewRegisteree = GetIdentityForColumnInTable ( "Users",
		    "UserID", userHash, responseBodyArrayList );
        // A UserID of 0 ends the method without appending any page.
        if ( nIDofTheNewRegisteree == 0 ) {
            return;
            }
        // The new row stores the salt, 5 in the user-type position, and the hash of the raw posted
        // password, in the same column order as the insert in FinishTicketOfficeRegistering.
        string salt = Utility.CreateSalt ( 10 );
        string hash = Utility.CreatePasswordHash ( sSerfPassword0, salt );
        sqlQuery =
            "insert into Users values (" +
            nIDofTheNewRegisteree + ", '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfName.ToString() ) + "', '" +
            salt + "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfFirstName.ToString() ) + "', '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfLastName.ToString() ) + "', " +
            "5, '" +
            ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail.ToString() ) + "', " +
            "'', '', 0, 0, '" +
            hash + "')";
        int ret;
        ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
        if ( ret == 0 ) {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                "The user was not created because of a database command failure.",
                "Please tell your system administrator about this problem.","","",
                userHash, responseBodyArrayList);
            ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                responseBodyArrayList );
            return;
            }
        }
    // Unlike the later course step, this step skips a null roster and roster "0". Membership is
    // inserted only when the pair is missing.
    if ( (sSerfRoster != null) && (sSerfRoster.Length > 0) &&
        (sSerfRoster.Equals("0") == false) ) {
        sqlQuery = "select * from Rosters where RosterID = " + sSerfRoster +
            " and UserID = " + nIDofTheNewRegisteree;
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject == null ) {
            sqlQuery = "insert into Rosters values (" + sSerfRoster + ", " +
                nIDofTheNewRegisteree + ")";
            int ret;
            ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
            if ( ret == 0 ) {
                AppendHtmlTotalFeedbackMessage( "User Not Rostered",
                    "A problem occurred rostering your new registration.",
                    "Please tell your system administrator about this problem.",
                    "","", userHash, responseBodyArrayList);
                ConcludeHtmlFileAndCreateHeaders ( true, userHash,
                    responseBodyArrayList );
                return;
                }
            }
        }

    // run the ticket office's SQL commands for the new user
    ArrayList alType = new ArrayList();
    ArrayList alContent = new ArrayList();
    ArrayList alDateStamp = new ArrayList();
    ArrayList alSourceID = new ArrayList();
    ArrayList alLinkedObjAssocNdx = new ArrayList();
    ArrayList alExtraContent = new ArrayList();
    Item itemObject = new Item();
    // This is the same entry walk as in FinishTicketOfficeRegistering, except that no redirect
    // entry is read and the ~Name~ values come straight from the live request.
    itemObject.collectItemEntriesIntoArrayLists ( sItemID, alType, alContent,
        alDateStamp, alSourceID, alLinkedObjAssocNdx, alExtraContent,
        userHash, responseBodyArrayList );
    for ( int i = 0 ; i < alType.Count; i++ )
        {
        int type = (int)alType [ i ];
        string sContent = (string)alContent [ i ];
        int iSourceID = (int)alSourceID [ i ];
        string sLinkedObjAssocNdx = (string)alLinkedObjAssocNdx [ i ];
        string sExtraContent = (string)alExtraContent [ i ];
        if ( type == c.ELEMENT_SQL_COMMAND ) {
            string sSqlCommand = ConvertHtmlHexCodesToChars ( sContent, false );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfUserID",
                nIDofTheNewRegisteree.ToString(), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfFirstName",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfFirstName ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfLastName",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfLastName ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfEmail",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfEmail ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfUserName",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfName ), userHash, responseBodyArrayList );
            sSqlCommand = ReplaceSubstringInString ( sSqlCommand, "SerfPassword",
                ConvertCriticalCharsToHtmlHexCodes ( sSerfPassword0 ), userHash, responseBodyArrayList );
            for ( int j = 0 ; j < alType.Count; j++ )
                {
                int fieldType = (int)alType [ j ];
                string sFieldName = (string)alContent [ j ];
                if ( fieldType == c.ELEMENT_INPUT_FIELD ) {
                    string sFieldToken = "~" + sFieldName + "~";
                    // The HttpRequest indexer searches the query string, form, cookies and server
                    // variables in turn, so a token can be filled from any of them, not only from
                    // the posted form.
                    string sFieldValue = httpRequest [ sFieldName ];
                    if ( sFieldValue != null ) {
                        sFieldValue = ConvertCriticalCharsToHtmlHexCodes ( sFieldValue );
                        }
                    sSqlCommand = ReplaceSubstringInString ( sSqlCommand, sFieldToken,
                        sFieldValue, userHash, responseBodyArrayList );
                    }
                }
            // The command's result is not captured, so a failing command does not stop the
            // registration.
            SubmitSQLExecuteNonQuerySpecifyDatasource ( sSqlCommand, iSourceID,
                userHash, responseBodyArrayList );
            }
        }

    // The course assignment mirrors FinishTicketOfficeRegistering: the roster's course becomes the
    // user's CourseID, and the user's states row is deleted.
    if ( (sSerfRoster != null) && (sSerfRoster.Length > 0) ) {
        int nTargetCourseID;

        sqlQuery =
            "select CourseID from Courses where RosterID = " + sSerfRoster;
        myobject = SubmitSqlExecuteScalar ( sqlQuery,
            userHash );
        if ( myobject != null ) {
            nTargetCourseID = (int)myobject;
            int ret;
            sqlQuery =
            "update users set CourseID = " +
            nTargetCourseID +
            " where UserID = " + nIDofTheNewRegisteree;
            ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );

            // clear the States table row of the new user
            sqlQuery =
            "delete from states where " +
            "ID = " + nIDofTheNewRegisteree;
            ret = SubmitSQLExecuteNonQuery ( sqlQuery, userHash );
            }
        }


    LogonRequest requestLogon = new LogonRequest();
    // UserIDfromRegistering is removed before Add because Hashtable.Add throws on an existing key.
    // The new ID then sits in the userHash handed to LogonRequest.Exec.
    userHash.Remove ( "UserIDfromRegistering" );
    userHash.Add ( "UserIDfromRegistering", nIDofTheNewRegisteree );
    // Clearing responseBodyArrayList discards everything appended so far, and BeginHtmlFile starts
    // a new page, so the logon output forms the whole response body.
    responseBodyArrayList.Clear();
    BeginHtmlFile ( responseBodyArrayList, true, userHash );
    requestLogon.Exec ( userHash, httpRequest, httpResponse, false, false, false, "", "",
        responseBodyArrayList );
    }

}
}
