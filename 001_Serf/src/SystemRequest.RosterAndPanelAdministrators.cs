/*
 * Enrolls a student in a course roster, and lets a privileged user assign control panels and menu
 * bars to administrators or instructors. Output is written as HTML fragments into the shared
 * response list through helper methods inherited from Utility. Adding to a roster goes in order:
 * resolve the roster, check the name and ticket, check that the caller may change the roster, find
 * or create the student's Users row by ticket, then insert the Rosters row and report. Each
 * assignment feature is a pair: a display method builds dropdowns named by slot and user ID, and a
 * handler reads those same names back, replaces the user's rows and redraws the form. The two
 * delete forms only forward a fixed user type to displayDeleteUserForm.
 */
using System;

using System.Xml.XPath;

using System.Data.Sql; 
using System.Data.SqlClient;

using System.Web;
using System.Web.Mail;


using System.Collections;


// Serf System Requests
    
namespace Serf
{
    public partial class SystemRequest : Utility
        {

/*
____ _____ ____ ____ _  _ _  _ ____    ____ _  _ ___    _  _ ____    ____ ____ _  _ ____ 
|  | |__] |___ |__| |\ | |  | |__/    |__/ |  | |  \   |\/| |___    |    |  | |  | |___ 
|__| |    |    |  | | \| |__| |  \    |  \ |__| |__/   |  | |___    |___ |__| |__| |___ 
                                                                                        
*/

        public void createAddStudentToRoster(Hashtable userHash, ArrayList responseBodyArrayList, string sFirstName = null, string sLastName = null, string sTicket = null, int nGivenRosterID = 0)
        {
            // Adds one student, identified by ticket, to a roster and reports the outcome. The
            // optional arguments let a caller supply values instead of the posted form, and
            // nGivenRosterID of 0 means the roster is derived from the current course. Each
            // validation or permission failure appends a feedback message and returns before any
            // table is changed. nUserID stays -1 unless the ticket matches an existing Users row,
            // and nNewUserID is set only when a new row is created; later steps test these
            // sentinels to know which path ran.
            bool bUserFoundInUsersTable = false;
            int nNewUserID = -1;
            int nUserID = -1;
            int nUserType = -1;
            string sUserID;
            string sUserName;
            string sFirstNameFromRosterTable = "";
            string sLastNameFromRosterTable = "";
            string sSql = "";
            object sqlExecuteScalarObject;
            // Holds the affected-row count of the last insert; a count of 0 is treated as failure.
            int nResult = -1;
            
            string sFirstNameFromRequestForm;
            string sLastNameFromRequestForm;
            string sTicketFromRequestForm;

// get the course ID and figure out the roster ID from it

            int nCourseID = (int)userHash["Course"];
            Roster rosterObj = new Roster();
            // A nonzero nGivenRosterID is used as is. For example, given 0 and Course 12 in
            // userHash, the roster comes from getRosterIDforCourse(12, ...).
            int nRosterID = (nGivenRosterID != 0) ? nGivenRosterID : rosterObj.getRosterIDforCourse(nCourseID, userHash, responseBodyArrayList);
            
// get the name and password hash values

            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            // The ?? operator falls back to the posted field only when the argument is null. A
            // caller passing "" therefore gets the blank-field rejection below rather than the
            // form value.
            sFirstNameFromRequestForm = sFirstName ?? request["FirstName"];
            sLastNameFromRequestForm = sLastName ?? request["LastName"];
            sTicketFromRequestForm = sTicket ?? request["Ticket"];

            // The three blank checks run in the order first name, last name, ticket, so only the
            // first missing field is reported.
            if ((sFirstNameFromRequestForm == null)
                || (sFirstNameFromRequestForm.CompareTo("")==0))
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Modified", "The roster was not changed because the First Name field was blank.", "", "Click your browser's Back button to try again.", "", userHash, responseBodyArrayList);
                return;
            }

            if ((sLastNameFromRequestForm == null)
                || (sLastNameFromRequestForm.CompareTo("")==0))
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Modified", "The roster was not changed because the Last Name field was blank.", "", "Click your browser's Back button to try again.", "", userHash, responseBodyArrayList);
                return;
            }

            if ((sTicketFromRequestForm == null)
                || (sTicketFromRequestForm.CompareTo("")==0))
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Modified", "The roster was not changed because the Ticket field was blank.", "", "Click your browser's Back button to try again.", "", userHash, responseBodyArrayList);
                return;
            }
                        
            // Holds userHash["Type"], the caller's user type, which is compared against 3 below;
            // the next line holds the caller's user ID.
            int nUserIDWhoIsRunningForm = (int)userHash["Type"];
            int nUserIDOfOwnerOfForm = (int)userHash["ID"];

            // The flag starts true, and each check that grants access sets it false. The request
            // is refused only if it is still true after every check below has run.
            bool bUserIsAuthorized = true;

            // A type below 3 grants access at once. Anyone else passes this step only if
            // RosterIndex has a row for this roster owned by the caller; a non-null scalar means
            // such a row exists.
            if (nUserIDWhoIsRunningForm < 3) // if elevated access or better
            {
                bUserIsAuthorized = false; // authorized because elevated access or higher
            }
            else
            {
                sSql = "select * from RosterIndex where RosterID = " + nRosterID + " and OwnerID = " + nUserIDOfOwnerOfForm;            
                sqlExecuteScalarObject = SubmitSqlExecuteScalar(sSql, userHash);
                if (sqlExecuteScalarObject != null)
                    bUserIsAuthorized = false;
            }                

            // Team teachers of the course get a second route. They may edit a roster whose owner
            // is also a team teacher of the course, or whose owner is the course's primary
            // instructor.
            if (IsUserTeamTeacherInCourse(nCourseID,nUserIDOfOwnerOfForm,userHash,responseBodyArrayList))
            {
                int nUserIDOfRosterOwner = 0;
                sSql = "select OwnerID from RosterIndex where RosterID = " + nRosterID;
                sqlExecuteScalarObject = SubmitSqlExecuteScalar(sSql, userHash);
                // If RosterIndex has no row for the roster, the owner ID stays 0 and is tested as
                // 0 in both checks that follow.
                if (sqlExecuteScalarObject != null)
                    nUserIDOfRosterOwner = (int)sqlExecuteScalarObject;

                if (IsUserTeamTeacherInCourse(nCourseID, nUserIDOfRosterOwner, userHash, responseBodyArrayList))
                    bUserIsAuthorized = false; // authorized because a team teacher

                int nInstructorID = GetInstructorIDofCourse(nCourseID, userHash, responseBodyArrayList);
                if (nUserIDOfRosterOwner == nInstructorID)
                    bUserIsAuthorized = false; // authorized because the primary instructor that created the roster
            }

            // Reaching here with the flag still true means none of the grants above applied.
            if (bUserIsAuthorized)
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Modified", "You cannot add students to this roster", "because you do not own it.",
                        "Contact your Serf administrator if", "you think you should own this roster.", userHash, responseBodyArrayList);              
                return;
            }
            
// lookup the user ticket passed in the request to see if it exists in the Users table

            sSql = "select UserID, FirstName, LastName, UserType from Users where ";
            // The ticket goes through ConvertCriticalCharsToHtmlHexCodes before matching. The
            // insert below stores a new ticket with the same conversion, so a ticket created here
            // is found by later lookups.
            sSql += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sTicketFromRequestForm) + "'";
            SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sSql, true, userHash);
            if (sqlDataReader != null)
            {
                // Only the first matching row is read. The stored names are trimmed and kept for
                // the name-mismatch notice at the end.
                if (sqlDataReader.Read())
                {
                    nUserID = (int)sqlDataReader["UserID"];
                    sFirstNameFromRosterTable = (string)sqlDataReader["FirstName"];
                    if (sFirstNameFromRosterTable != null)
                        sFirstNameFromRosterTable = sFirstNameFromRosterTable.Trim();
                    else 
                        sFirstNameFromRosterTable = "";
                    sLastNameFromRosterTable = (string)sqlDataReader["LastName"];
                    if (sLastNameFromRosterTable != null)
                        sLastNameFromRosterTable = sLastNameFromRosterTable.Trim();
                    else 
                        sLastNameFromRosterTable = "";
                    // The UserType column is read as a short and widened to int.
                    nUserType = (short)sqlDataReader["UserType"];
                    bUserFoundInUsersTable = true;
                }
                sqlDataReader.Close();
            }

            // A matching ticket owned by any account whose type is not 5 is rejected, so only
            // student accounts can be enrolled through this path.
            if ((bUserFoundInUsersTable == true) && (nUserType != 5)) // if user found but not a student (user type reserved for students)
            {
                string sReason1;
                string sReason2;
                
                sReason1 = "The user named " + sFirstNameFromRosterTable + " " + sLastNameFromRosterTable + ",";
                sReason2 = "who owns the ticket " + ConvertCriticalCharsToHtmlHexCodes(sTicketFromRequestForm) + ",";

		        AppendHtmlTotalFeedbackMessage("Roster Not Modified", sReason1, sReason2,
		                "is not classified as a student, but instead occupies a higher position in the Serf hierarchy.",
		                "You can only add students to your course roster. Click your browser's Back button to try again.",
                        userHash, responseBodyArrayList);
                
                return;
            }

// now look through the roster to see if this user is already one of the students

            if (bUserFoundInUsersTable == true)
            {
                // For an existing student, any Rosters row with this roster and user ID means the
                // student is already enrolled. The request then stops without inserting a
                // duplicate.
                bool bAlreadyPartOfRoster = false;                

                sSql = "select UserID from Rosters where RosterID = " + nRosterID + " and UserID = " + nUserID;            
                sqlExecuteScalarObject = SubmitSqlExecuteScalar(sSql, userHash);
                if (sqlExecuteScalarObject != null)
                    bAlreadyPartOfRoster = true;                    

                if (bAlreadyPartOfRoster)
                {
                    sUserID = "" + nUserID;
                    sUserName = GetUserNameToDisplay(sUserID, userHash, responseBodyArrayList);

                    string sReason1;
                    string sReason2;
                    
                    sReason1 = "The student named " + sUserName + ",";
                    sReason2 = "who owns the ticket " + ConvertCriticalCharsToHtmlHexCodes(sTicketFromRequestForm) + ",";

		            AppendHtmlTotalFeedbackMessage("Roster Not Modified", sReason1, sReason2,
		                "already belongs to the current course roster,",
		                "so no change was made to the roster.",
                        userHash, responseBodyArrayList);
                            
                    return;
                }
            }

            // An unknown ticket creates a new type 5 account from the entered names and ticket.
            // The roster insert below then uses that new ID.
            if (bUserFoundInUsersTable == false) // if ticket number isn't in the Users table yet, then make a new Users record
            {
                int nNewIdentity;
     
// add the user into the Users table
	    
			    nNewIdentity = GetIdentityForColumnInTable("Users","UserID",userHash, responseBodyArrayList);
			    // A zero identity ends the request without appending any feedback message.
			    if (nNewIdentity==0) // UserID should never be zero, since we don't have an administrator yet, so 0 indicates an error
			        return;

			    // The values are positional, so their order must match the Users table's column
			    // order. The new ID is first, the two names are fourth and fifth, user type 5 is
			    // sixth and the ticket is ninth; empty strings and zeros fill the other places.
			    sSql = "insert into Users values (";
			    sSql += "" + nNewIdentity + ", ";
			    sSql += "'', ";
			    sSql += "'', ";				
			    sSql += "'" + ConvertCriticalCharsToHtmlHexCodes(sFirstNameFromRequestForm.ToString()) + "', ";
			    sSql += "'" + ConvertCriticalCharsToHtmlHexCodes(sLastNameFromRequestForm.ToString()) + "', ";
			    sSql += "" + 5 + ", ";
			    sSql += "'', ";
			    sSql += "'', ";
			    sSql += "'" + ConvertCriticalCharsToHtmlHexCodes(sTicketFromRequestForm.ToString()) + "', ";
			    sSql += "0, 0, ";
			    sSql += "'')";
			    
			    nResult = SubmitSQLExecuteNonQuery(sSql,userHash);
			    if (nResult==0)
			    {
 		            AppendHtmlTotalFeedbackMessage("Roster Not Modified", "An error has occured;", "the new student could not be created.",
			                "Please inform your Serf system staff of this problem.", "Click your browser's Back button to try again.",
			                userHash, responseBodyArrayList);

			        return;
			    }		    

			    // The new UserID is read back by ticket. If no row is returned, nNewUserID keeps
			    // -1.
			    sSql = "select UserID from Users where ";
			    sSql += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sTicketFromRequestForm) + "'";
			    
// get the user ID of the new user
			    
			    sqlExecuteScalarObject = SubmitSqlExecuteScalar(sSql, userHash);
	            if (sqlExecuteScalarObject != null)
		            nNewUserID = (int)sqlExecuteScalarObject;
            }

            // The roster row takes the existing user's ID when one was found, and the new one
            // otherwise; nUserID of -1 decides which.
            sSql = "insert into Rosters values (" + nRosterID + ", ";
            if (nUserID != -1)
                sSql += "" + nUserID;
            else
                sSql += "" + nNewUserID;
            sSql += ")";
     
            nResult = SubmitSQLExecuteNonQuery(sSql,userHash);
            // A zero row count reports a generic error and skips the confirmation and options menu
            // below.
            if (nResult==0)
            {
  		        AppendHtmlTotalFeedbackMessage("Roster Not Modified", "An error has occurred.", "The roster was not modified.",
  		                "", "",
                        userHash, responseBodyArrayList);
		       return;
            }

		    // notify client

            string sStudentId = "";
            // The same -1 test picks which ID is named in the confirmation.
            if (nUserID!=-1)
                sStudentId += nUserID;
            else
                sStudentId += nNewUserID;

            sUserName = GetUserNameToDisplay(sStudentId, userHash, responseBodyArrayList);
            string sRosterTitle = "" + nRosterID;
            // GetRosterTitle takes the roster ID as a string and returns the title, which is
            // converted back from hex codes for display below.
            sRosterTitle = GetRosterTitle(sRosterTitle, userHash, responseBodyArrayList);

            AppendHtmlHeading("Student Added to Roster", true, false, 2, userHash, responseBodyArrayList);
            
            string sOutputLine = "";
		    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		    
		    // For an existing student the name line ends in a comma and is followed by the ticket
		    // line. For a new student the sentence runs straight into "has been added".
		    sOutputLine = "The student named " + ConvertHtmlHexCodesToChars(sUserName,false);
		    if (nUserID!=-1)
		        sOutputLine += ",";
		    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sOutputLine,true, responseBodyArrayList);
		    
		    if (nUserID!=-1)
		    {
                sOutputLine = "who owns the ticket " + ConvertCriticalCharsToHtmlHexCodes(sTicketFromRequestForm) + ",";
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sOutputLine,true, responseBodyArrayList);
		    }
		    
			sOutputLine = " has been added to roster " + nRosterID + ": " + ConvertHtmlHexCodesToChars(sRosterTitle,false) + ".";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sOutputLine,true, responseBodyArrayList);
			
			// New students get a note that a ticket was created. Existing students instead get a
			// warning when stored and entered names differ, ignoring case. For example, stored
			// "Ann Lee" against entered "ann LEE" gives no warning, but "Anne Lee" does.
			if (nUserID == -1)
			{
	            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"<br>This student did not yet have a logon ticket, so Serf created one.",true, responseBodyArrayList);
			}
			else if ((sFirstNameFromRosterTable.ToLower().CompareTo(sFirstNameFromRequestForm.ToLower())!=0)
							|| (sLastNameFromRosterTable.ToLower().CompareTo(sLastNameFromRequestForm.ToLower())!=0))
			{
				sOutputLine = "<br>Please note that this student's name does not match exactly";

	            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sOutputLine,true, responseBodyArrayList);			
	            // The entered names are HTML-encoded for display here. The stored name shown above
	            // came through GetUserNameToDisplay and ConvertHtmlHexCodesToChars instead.
	            sOutputLine = "the name you entered, which was " + HttpUtility.HtmlEncode(sFirstNameFromRequestForm) + " " + HttpUtility.HtmlEncode(sLastNameFromRequestForm) + ".";
	            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sOutputLine,true, responseBodyArrayList);

            	AppendHtmlText("",c.SCREENTEXTCOLOR, userHash,"If you think you have enrolled the wrong student, use the",true, responseBodyArrayList);
            	// Links are built on c.sMyIPAddress, so they point at whatever base address that
            	// constant holds.
            	sOutputLine = "<a href=\"" + c.sMyIPAddress + "/DropStudentFromRoster\">Drop from Roster</a>";
            	sOutputLine += " option to remove this student from the roster.";
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sOutputLine,true, responseBodyArrayList);
			}
			
			// Every successful enrollment, new or existing student, ends with this pointer back to
			// the drop/add option.
			sOutputLine = "<br>Now you can use the <a href=\"" + c.sMyIPAddress + "/Default.aspx?DropAddToRoster\">Drop/Add to Roster</a> option to enroll";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sOutputLine, true, responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"another student, or scroll down for other options.", true, responseBodyArrayList);
		    
		    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		    
            AppendHtmlBreak(responseBodyArrayList);

 		    // Only the success path reaches the options menu; the early returns above skip it.
 		    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

        }


/*
___  ____ _    ____ ___ ____    ____ ____ ____    ____ ____    ___ _   _ _  _ 
|  \ |___ |    |___  |  |___    |___ |  | |__/    |__/ |  |     |   \_/  |__| 
|__/ |___ |___ |___  |  |___    |    |__| |  \    |    |__|     |    |   |  | 
                                                                              
 ____ ____ _  _ _  _ _ _  _    ____ _  _ ____ ____ 
|___ |__/ |  | |\ | | |\ |    |___ |  | |___ |__/ 
|___ |  \ |__| | \| | | \|    |    |__| |___ |  \ 
                                                   
*/

        public void deleteAdministratorForm (Hashtable userHash, ArrayList responseBodyArrayList)
        {
		    // Both delete forms delegate to displayDeleteUserForm and differ only in the user type
		    // passed: 2 here, 1 for system staff.
		    displayDeleteUserForm (2, userHash, responseBodyArrayList);
		    return;
		}

        /// <summary>
        /// Passes user type 1 to displayDeleteUserForm and adds nothing else.
        /// </summary>
        public void deleteSystemStaffForm (Hashtable userHash, ArrayList responseBodyArrayList)
            {
		    displayDeleteUserForm (1, userHash, responseBodyArrayList);
		    return;
		}




        /// <summary>
        /// Builds the panel assignment form for all users of type 2, sorted by last name and then
        /// first name. Each user gets two dropdowns preselected from current settings, and the form
        /// posts to panelAdministrators. Both lists are read in full and their readers closed
        /// before any HTML is written.
        /// </summary>
        public void displayPanelAdministratorsForm(Hashtable userHash, ArrayList responseBodyArrayList) 
        {
            ArrayList administratorArrayList = new ArrayList();
            int administratorID = -1;
            // FillColor2 from userHash becomes the table's fill color.
            string sFillColor = (string)userHash["FillColor2"];

            string sqlText = "Select UserID from Users where UserType = 2 order by LastName, FirstName";
            SqlDataReader sqlReader = SubmitSqlExecuteReader (sqlText, true, userHash);
            if (sqlReader!=null)
            {
                while (sqlReader.Read()) 
                {
                    administratorID = (int)sqlReader["UserID"];
                    administratorArrayList.Add(administratorID);
                }
                sqlReader.Close();
            }

            // Item IDs and titles are kept in two parallel lists read by the same index, so every
            // add must happen in pairs to keep positions aligned.
            ArrayList itemIdArrayList = new ArrayList();
            ArrayList itemTitleArrayList = new ArrayList();
            int itemId = -1;
            string itemTitle = "";

            // ItemIndex rows in the control-panel category become the listed choices of the second
            // dropdown, ordered by ItemID.
            sqlText = "Select * from ItemIndex where Category = " + c.ITEM_ADMINISTRATOR_CONTROL_PANEL + " order by ItemID, Title";
            sqlReader = SubmitSqlExecuteReader (sqlText, true, userHash);
            if (sqlReader!=null)
            {
                while (sqlReader.Read()) 
                {
                    itemId = (int)sqlReader["ItemID"];
                    itemIdArrayList.Add(itemId);
                    itemTitle = ((string)sqlReader["Title"]);
                    itemTitleArrayList.Add(itemTitle.Trim());
                }
                sqlReader.Close();
            }

            BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?panelAdministrators",responseBodyArrayList);
            
            AppendHtmlHeading("Assign Control Panels to Administrators",true,false,2, userHash, responseBodyArrayList);

		    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true,"",7, userHash, responseBodyArrayList);
            
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use this form to assign control panels to administrators.",true, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Then click the Assign button to make these assignments take effect.",true, responseBodyArrayList);
		    
		    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		    
            AppendHtmlBreak(responseBodyArrayList);

		    BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor, "", responseBodyArrayList);

		    appendPanelAdministratorTableHeadings (userHash, responseBodyArrayList);

            // lineCounter repeats the heading row in long tables. After 11 data rows the counter
            // resets, and the headings repeat only if more than 3 rows remain. With 13
            // administrators the check fires at n = 11 with 2 rows left, so no repeat. With 20 it
            // fires with 9 left and the heading appears again.
            int lineCounter = 0;
            bool firstChoiceAlreadyMade;
            
            for (int n = 0; n < administratorArrayList.Count; n++) 
            {
                if (lineCounter > 10)
                {
                    lineCounter = 0;
                    if ((administratorArrayList.Count - n) > 3)
                        appendPanelAdministratorTableHeadings (userHash, responseBodyArrayList);
                }

                firstChoiceAlreadyMade = false;

	            BeginHtmlTableRow(responseBodyArrayList);
	            administratorID = ((int)administratorArrayList[n]);
				CreateHtmlTableCell(administratorID.ToString(), false, responseBodyArrayList);
				CreateHtmlTableCell(GetUserNameToDisplay(administratorID.ToString(), userHash, responseBodyArrayList), false, responseBodyArrayList);

		        int panelCode;

                // Slot 1 is the first panel; the returned code preselects the matching option in
                // the dropdown below.
                panelCode = GetAdministratorPanelSetting(administratorID, 1, userHash);

                BeginHtmlTableCell(responseBodyArrayList,2,1,"","");

                string constraintClause = "Category = " + c.ITEM_ADMINISTRATOR_CONTROL_PANEL;

                // This dropdown's field name, "Panel1>" plus the user ID, is what
                // panelAdministrators reads back. Its options come from ItemIndex filtered to the
                // same category, with "Default Panel" and value 0 passed as an extra choice and
                // the current code as the selection.
                AppendHtmlDropdownMenuFedFromTable ("Panel1>" + administratorID,1,
                    "ItemIndex", 
                    "Default Panel", "0",
                    "ItemID", constraintClause,
                    "Item ", "ItemID", ": ", "Title", "", "", "",
                    "", "ItemID", panelCode.ToString(),
                    60, userHash, responseBodyArrayList);

                ConcludeHtmlTableCell(responseBodyArrayList);

                panelCode = GetAdministratorPanelSetting (administratorID, 2, userHash);
             
                BeginHtmlTableCell(responseBodyArrayList,2,1,"","");
                    
                // The second dropdown uses the same naming pattern with "Panel2>". It is built by
                // hand: -1 for no panel and 0 for the default come ahead of the listed items.
                BeginHtmlDropdownMenu ("Panel2>" + administratorID, 1, responseBodyArrayList);
                
                firstChoiceAlreadyMade = false;
                
                // A code of -1 or 0 marks the matching fixed option. Otherwise the loop below
                // marks the item whose ID equals the code; if none matches, no option is marked.
                if (panelCode==-1)
                    firstChoiceAlreadyMade = true;
                AppendHtmlDropdownMenu ("-1", "No Panel", firstChoiceAlreadyMade, responseBodyArrayList);

                firstChoiceAlreadyMade = false;
                
                if (panelCode==0)
                    firstChoiceAlreadyMade = true;
                AppendHtmlDropdownMenu ("0", "Default Panel", firstChoiceAlreadyMade, responseBodyArrayList);

                for (int k = 0; k < itemIdArrayList.Count; k++ ) 
                {
                    itemId = (int)itemIdArrayList[k];
                    itemTitle = (string)itemTitleArrayList[k];

                    if (itemId==panelCode)
                        AppendHtmlDropdownMenu (itemId.ToString(), "Item " + itemId + ": " + itemTitle, true, responseBodyArrayList);
                    else
                        AppendHtmlDropdownMenu (itemId.ToString(), "Item " + itemId + ": " + itemTitle, false, responseBodyArrayList);
                }
                
                ConcludeHtmlDropdownMenu (responseBodyArrayList);
                
                ConcludeHtmlTableCell(responseBodyArrayList);
                
 	            ConcludeHtmlTableRow(responseBodyArrayList);
 	            
 	            lineCounter++;
            }

            // The table is closed before the spacer and the Assign button, so the button sits
            // below the table but still inside the form.
            ConcludeHtmlTable(responseBodyArrayList, true);
            
		    AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Assign", false, responseBodyArrayList);
            
            administratorArrayList.Clear();
            itemIdArrayList.Clear();
            itemTitleArrayList.Clear();
            
            ConcludeHtmlForm(true,responseBodyArrayList);

		    // The options menu comes after the form is concluded, so it sits outside the posted
		    // form.
		    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            
        }

        /// <summary>
        /// Writes one header row of four reversed labels. It is called at the start of the table
        /// and again for long tables, so its four columns must match the four cells of each data
        /// row.
        /// </summary>
        public void appendPanelAdministratorTableHeadings (Hashtable userHash, ArrayList responseBodyArrayList) 
        {
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            AppendHtmlReversedLabel("User ID",true,-1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            AppendHtmlReversedLabel("Administrator",true,-1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            AppendHtmlReversedLabel("First Panel", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            AppendHtmlReversedLabel("Second Panel", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
        }

        /// <summary>
        /// Handles the posted panel form. It re-reads every type 2 user; for each one it deletes
        /// all AdministratorsPanels rows, then inserts one row per slot whose field parses as an
        /// integer, with 1 or 2 as the third value for the slot. A missing field parses as false,
        /// so a user missing from the post ends with no rows. Choosing "No Panel" stores -1.
        /// </summary>
        public void panelAdministrators (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            
            int administratorID = -1;
            ArrayList administratorArrayList = new ArrayList();

            string sqlText = "Select UserID from Users where UserType = 2";
            SqlDataReader sqlReader = SubmitSqlExecuteReader (sqlText, true, userHash);
            if (sqlReader!=null)
            {
                while (sqlReader.Read()) 
                {
                    administratorID = (int)sqlReader["UserID"];
                    administratorArrayList.Add(administratorID);
                }
                sqlReader.Close();
            }

            string query;
            string panelSetting1;
            string panelSetting2;
            
            for (int n = 0; n < administratorArrayList.Count; n++) 
            {
                administratorID = (int)administratorArrayList[n];
                
                query = "Panel1>" + administratorID;
                panelSetting1 =  request[query];
                query = "Panel2>" + administratorID;
                panelSetting2 =  request[query];

                // Deleting before inserting leaves each user with at most one row per slot from
                // this request, since each field yields at most one insert.
                sqlText = "delete from AdministratorsPanels where UserID = " + administratorID;
                SubmitSQLExecuteNonQuery(sqlText,userHash);
            
                int nPanelSetting1;
                // The posted value is only checked as an integer; it is not compared against the
                // ItemIndex list before being stored.
                if (int.TryParse(panelSetting1, out nPanelSetting1))
                {
                    sqlText = "insert into AdministratorsPanels values (" + administratorID + ", " + nPanelSetting1 + ", 1)";
                    SubmitSQLExecuteNonQuery(sqlText,userHash);
                }
                
                int nPanelSetting2;
                if (int.TryParse(panelSetting2, out nPanelSetting2))
                {
                    sqlText = "insert into AdministratorsPanels values (" + administratorID + ", " + nPanelSetting2 + ", 2)";
                    SubmitSQLExecuteNonQuery(sqlText,userHash);
                }
            }
            administratorArrayList.Clear();

            // After the confirmation, the form is redrawn so it shows the settings just stored.
            AppendHtmlHeading("Control Panel Assignments Made",true,false,2, userHash, responseBodyArrayList);
            
		    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true,"",7, userHash, responseBodyArrayList);
            
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The control panel assignments were made as you requested.",true, responseBodyArrayList);
		    
		    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		    
		    // displayPanelAdministratorsForm appends its own options menu before the call below
		    // runs.
		    displayPanelAdministratorsForm(userHash, responseBodyArrayList);

		    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }




        /// <summary>
        /// Builds the menu bar form with the same layout as the panel form; iTypeOfUserForForm
        /// chooses the user type, item category, post target and labels. Only 2 and 3 set a query,
        /// a form opening and a heading. Any other value leaves the query text empty and skips the
        /// form opening.
        /// </summary>
        public void displayMenuBarAdministratorsOrInstructorsForm(int iTypeOfUserForForm, Hashtable userHash, ArrayList responseBodyArrayList) 
        {
            ArrayList userArrayList = new ArrayList();
            int userID = -1;
            string sFillColor = (string)userHash["FillColor2"];

            string sqlText = "";
            
            if (iTypeOfUserForForm == 2)
                sqlText = "Select UserID from Users where UserType = 2" + " " + 
                    " order by LastName, FirstName";
            else if (iTypeOfUserForForm == 3)
                sqlText = "Select UserID from Users where UserType = 3" + " " + 
                    " order by LastName, FirstName";

            SqlDataReader sqlReader = SubmitSqlExecuteReader (sqlText, true, userHash);
            if (sqlReader!=null)
            {
                while (sqlReader.Read()) 
                {
                    userID = (int)sqlReader["UserID"];
                    userArrayList.Add(userID);
                }
                sqlReader.Close();
            }

            ArrayList itemIdArrayList = new ArrayList();
            ArrayList itemTitleArrayList = new ArrayList();
            int itemId = -1;
            string itemTitle = "";
            
            // The item category depends on the type, so administrators and instructors choose from
            // separate menu bar lists.
            if (iTypeOfUserForForm == 2)
                sqlText = "Select * from ItemIndex where Category = " + c.ITEM_ADMINISTRATOR_MENU_BAR + " order by ItemID, Title";
            else if (iTypeOfUserForForm == 3)
                sqlText = "Select * from ItemIndex where Category = " + c.ITEM_INSTRUCTOR_MENU_BAR + " order by ItemID, Title";
            
            sqlReader = SubmitSqlExecuteReader (sqlText, true, userHash);
            if (sqlReader!=null)
            {
                while (sqlReader.Read()) 
                {
                    itemId = (int)sqlReader["ItemID"];
                    itemIdArrayList.Add(itemId);
                    itemTitle = ((string)sqlReader["Title"]);
                    itemTitleArrayList.Add(itemTitle.Trim());
                }
                sqlReader.Close();
            }

            // The post targets differ by type, and the handler must run with the same type so it
            // reads the same users the form listed.
            if (iTypeOfUserForForm == 2)
            {
	            BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?menubarAdministrators",responseBodyArrayList);
	            AppendHtmlHeading("Assign Menu Bars to Administrators",true,false,2, userHash, responseBodyArrayList);
			    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
	            BeginHtmlGenericFieldFrame(true,"",7, userHash, responseBodyArrayList);
	            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use this form to assign menu bars to administrators.",true, responseBodyArrayList);
	            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Then click the Assign button to make these assignments take effect.",true, responseBodyArrayList);
		    }
            else if (iTypeOfUserForForm == 3)
            {
	            BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?menubarInstructors",responseBodyArrayList);
	            AppendHtmlHeading("Assign Menu Bars to Instructors",true,false,2, userHash, responseBodyArrayList);
			    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
	            BeginHtmlGenericFieldFrame(true,"",7, userHash, responseBodyArrayList);
	            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use this form to assign menu bars to instructors.",true, responseBodyArrayList);
	            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Then click the Assign button to make these assignments take effect.",true, responseBodyArrayList);
		    }
		    
		    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		    
            AppendHtmlBreak(responseBodyArrayList);

		    BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor, "", responseBodyArrayList);
		    
		    appendMenuBarInstructAdminTableHeadings (iTypeOfUserForForm, userHash, responseBodyArrayList);

            // Headings repeat with the same rule as the panel form: after 11 rows, and only if
            // more than 3 remain.
            int lineCounter = 0;
            bool firstChoiceAlreadyMade;
            
            for (int n = 0; n < userArrayList.Count; n++) 
            {
                if (lineCounter > 10)
                {
                    lineCounter = 0;
                    if ((userArrayList.Count - n) > 3)
                        appendMenuBarInstructAdminTableHeadings (iTypeOfUserForForm, userHash, responseBodyArrayList);
                }

                firstChoiceAlreadyMade = false;

	            BeginHtmlTableRow(responseBodyArrayList);
	            userID = ((int)userArrayList[n]);
				CreateHtmlTableCell(userID.ToString(), false, responseBodyArrayList);
				CreateHtmlTableCell(GetUserNameToDisplay(userID.ToString(), userHash, responseBodyArrayList), false, responseBodyArrayList);

		        int menubarCode;

                // Slot 1 is the first menu bar; slot 2 is fetched below for the second dropdown.
                menubarCode = GetMenuBarSetting(userID, 1, userHash);

                BeginHtmlTableCell(responseBodyArrayList,2,1,"","");

                string constraintClause = "";
                // The constraint clause must use the same category as the item list read above, so
                // both dropdowns offer the same menu bars.
                if (iTypeOfUserForForm == 2)                
                    constraintClause = "Category = " + c.ITEM_ADMINISTRATOR_MENU_BAR;
                else if (iTypeOfUserForForm == 3)                
                    constraintClause = "Category = " + c.ITEM_INSTRUCTOR_MENU_BAR;

                // "MenuBar1>" plus the user ID must match the name read back by
                // menubarAdministratorsOrInstructors.
                AppendHtmlDropdownMenuFedFromTable ("MenuBar1>" + userID,1,
                    "ItemIndex", 
                    "Default Menu Bar", "0",
                    "ItemID", constraintClause,
                    "Item ", "ItemID", ": ", "Title", "", "", "",
                    "", "ItemID", menubarCode.ToString(),
                    60, userHash, responseBodyArrayList);

                ConcludeHtmlTableCell(responseBodyArrayList);

                menubarCode = GetMenuBarSetting (userID, 2, userHash);
             
                BeginHtmlTableCell(responseBodyArrayList,2,1,"","");
                    
                // The second dropdown is hand-built under "MenuBar2>", with -1 for no menu bar and
                // 0 for the default ahead of the listed items.
                BeginHtmlDropdownMenu ("MenuBar2>" + userID, 1, responseBodyArrayList);
                
                firstChoiceAlreadyMade = false;
                
                // A code of -1 or 0 marks the matching fixed option. Any other code marks the
                // listed item with that ID, or nothing if none matches.
                if (menubarCode==-1)
                    firstChoiceAlreadyMade = true;
                AppendHtmlDropdownMenu ("-1", "No Menu Bar", firstChoiceAlreadyMade, responseBodyArrayList);

                firstChoiceAlreadyMade = false;
                
                if (menubarCode==0)
                    firstChoiceAlreadyMade = true;
                AppendHtmlDropdownMenu ("0", "Default Menu Bar", firstChoiceAlreadyMade, responseBodyArrayList);

                for (int k = 0; k < itemIdArrayList.Count; k++ ) 
                {
                    itemId = (int)itemIdArrayList[k];
                    itemTitle = (string)itemTitleArrayList[k];

                    if (itemId==menubarCode)
                        AppendHtmlDropdownMenu (itemId.ToString(), "Item " + itemId + ": " + itemTitle, true, responseBodyArrayList);
                    else
                        AppendHtmlDropdownMenu (itemId.ToString(), "Item " + itemId + ": " + itemTitle, false, responseBodyArrayList);
                }
                
                ConcludeHtmlDropdownMenu (responseBodyArrayList);
                
                ConcludeHtmlTableCell(responseBodyArrayList);
                
 	            ConcludeHtmlTableRow(responseBodyArrayList);
 	            
 	            lineCounter++;
            }

            ConcludeHtmlTable(responseBodyArrayList, true);
            
		    AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Assign", false, responseBodyArrayList);
            
            userArrayList.Clear();
            itemIdArrayList.Clear();
            itemTitleArrayList.Clear();
            
            ConcludeHtmlForm(true,responseBodyArrayList);

		    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Writes the menu bar header row. The second column is labeled by type: 2 gives
        /// Administrator, 3 gives Instructor, and any other value leaves that cell empty.
        /// </summary>
        public void appendMenuBarInstructAdminTableHeadings (int iTypeOfUserForForm, Hashtable userHash, ArrayList responseBodyArrayList) 
        {
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            AppendHtmlReversedLabel("User ID",true,-1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            if (iTypeOfUserForForm == 2)
                AppendHtmlReversedLabel("Administrator",true,-1, userHash, responseBodyArrayList);
            else if (iTypeOfUserForForm == 3)
                AppendHtmlReversedLabel("Instructor",true,-1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            AppendHtmlReversedLabel("First Menu Bar", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,null,null);
            AppendHtmlReversedLabel("Second Menu Bar", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
        }

        /// <summary>
        /// Handles the posted menu bar form. Both types share InstructAdminMenuBars, keyed by
        /// UserID, with 1 or 2 as the slot in the third value. Only users of the given type are
        /// read and updated, so the type must match the form that posted.
        /// </summary>
        public void menubarAdministratorsOrInstructors (int iTypeOfUserForForm, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            
            int userID = -1;
            ArrayList userArrayList = new ArrayList();

            string sqlText = ""; 
            if (iTypeOfUserForForm == 2)
                sqlText = "Select UserID from Users where UserType = 2";
            else if (iTypeOfUserForForm == 3)
                sqlText = "Select UserID from Users where UserType = 3";
            SqlDataReader sqlReader = SubmitSqlExecuteReader (sqlText, true, userHash);
            if (sqlReader!=null)
            {
                while (sqlReader.Read()) 
                {
                    userID = (int)sqlReader["UserID"];
                    userArrayList.Add(userID);
                }
                sqlReader.Close();
            }

            string query;
            string menubarSetting1;
            string menubarSetting2;

            for (int n = 0; n < userArrayList.Count; n++) 
            {
                userID = (int)userArrayList[n];
                
                query = "MenuBar1>" + userID;
                menubarSetting1 =  request[query];
                query = "MenuBar2>" + userID;
                menubarSetting2 =  request[query];

                // Each listed user's rows are deleted even when neither field was posted, so a
                // missing field leaves that user with no menu bar rows.
                sqlText = "delete from InstructAdminMenuBars where UserID = " + userID;
                SubmitSQLExecuteNonQuery(sqlText,userHash);
            
                int nMenubarSetting1;
                // Values that do not parse as integers are skipped silently; -1 for "No Menu Bar"
                // parses and is stored.
                if (int.TryParse(menubarSetting1, out nMenubarSetting1))
                {
                    sqlText = "insert into InstructAdminMenuBars values (" + userID + ", " + nMenubarSetting1 + ", 1)";
                    SubmitSQLExecuteNonQuery(sqlText,userHash);
                }
                
                int nMenubarSetting2;
                if (int.TryParse(menubarSetting2, out nMenubarSetting2))
                {
                    sqlText = "insert into InstructAdminMenuBars values (" + userID + ", " + nMenubarSetting2 + ", 2)";
                    SubmitSQLExecuteNonQuery(sqlText,userHash);
                }
            }
            userArrayList.Clear();

            AppendHtmlHeading("Menu Bar Assignments Made",true,false,2, userHash, responseBodyArrayList);
            
		    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true,"",7, userHash, responseBodyArrayList);
            
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The menu bar assignments were made as you requested.",true, responseBodyArrayList);
		    
		    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		    
		    // The form is redrawn with the same type, so it reflects what was just stored; like
		    // the panel handler, an options menu follows it.
		    displayMenuBarAdministratorsOrInstructorsForm (iTypeOfUserForForm, userHash, responseBodyArrayList);

		    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }



    }
}
