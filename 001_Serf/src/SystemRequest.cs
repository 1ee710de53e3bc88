/*
 * Builds the HTML for the administrative user pages of the Serf web app: listings of the Users,
 * States and Records tables, a create-user form, a find-user form with its search handler, and an
 * add-student-to-roster form. Each method appends markup fragments to the caller's
 * responseBodyArrayList through helpers inherited from Utility. Per-user display settings such as
 * ColCellPadding and FillColor1, and the current HttpRequest, are read from userHash. The listing
 * methods share one shape: run a fixed SELECT, render either an error frame or the rows, then
 * append the options menu. Every form opened with BeginHtmlForm must be closed with
 * ConcludeHtmlForm in the same response, and the find form splits that pair across two methods.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;

namespace Serf
{
	public partial class SystemRequest : Utility
	{
		public SystemRequest ()
		{
		}

		/// <summary>
		/// Lists users whose UserType is 1, headed as system staff; displayCreateNewUserForm maps
		/// the same number to createSystemStaff. A null reader is reported in an error frame that
		/// prints the SQL text itself, so the reader is checked before any use.
		/// </summary>
		public void listSystemStaff (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSqlSelect = "Select * from Users where UserType = 1 order by UserID";
			// The result is either null or an open reader that this method is responsible for
			// closing.
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				// The error frame opened below is closed by ConcludeHtmlGenericFieldFrame at the
				// end of this branch; the two calls must stay paired or the surrounding HTML is
				// left unbalanced.
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				string sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Serf System Staff Listing", true, false, 2, userHash, responseBodyArrayList);
				// Renders every row the reader returns as a table with this caption; every listing
				// in this class passes the same 16, 4 and false, so keep them in step if one
				// changes.
				AppendHtmlDataReader (idr, "Serf System Staff Listing", true, 16, 4, false, userHash, responseBodyArrayList);
				// Closed only in this branch, because the null branch never received a reader.
				idr.Close();
			}

			// Both branches fall through to the break and the options menu, so navigation is
			// appended even after the error frame.
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Same flow as listSystemStaff, filtered on UserType 2 and headed as administrators.
		/// </summary>
		public void listAdministrators (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSqlSelect = "Select * from Users where UserType = 2 order by UserID";
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				string sText = "";
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Serf Administrator Listing", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "Serf Administrator Listing", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Same flow as listSystemStaff, filtered on UserType 3 and headed as instructors.
		/// </summary>
		public void listInstructors (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSqlSelect = "Select * from Users where UserType = 3 order by UserID";
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				string sText = "";
				sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Serf Instructor Listing", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "Serf Instructor Listing", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Same flow as listSystemStaff, filtered on UserType 4 and headed as assistants.
		/// </summary>
		public void listAssistants (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSqlSelect = "Select * from Users where UserType = 4 order by UserID";
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				string sText = "";
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Serf Assistant Listing", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "Serf Assistant Listing", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Same flow as listSystemStaff, filtered on UserType 5 and headed as students.
		/// </summary>
		public void listStudents (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSqlSelect = "Select * from Users where UserType = 5 order by UserID";
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				string sText = "";
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Serf Student Listing", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "Serf Student Listing", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		public void listAllUsers (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// No UserType filter, so every row of Users appears, sorted by UserID across all
			// types.
			string sSqlSelect = "Select * from Users order by UserID";
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				string sText = "";
				sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("All Serf Users", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "All Serf Users", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		public void listStates (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Without an order by clause, SQL Server returns the States rows in no guaranteed
			// order.
			string sSqlSelect = "Select * from States";
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				string sText = "";
				sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Serf User States", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "Serf User States", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		public void listRecords (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Like listStates, this query has no order by clause, so row order is not guaranteed.
			string sSqlSelect = "Select * from Records";
			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			if (idr == null)
			{
				AppendHtmlHeading ("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
				string sText = "";
				sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Serf User Records", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "Serf User Records", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			// Ends with a new paragraph rather than the break the other listings use before the
			// options menu.
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
			
		/// <summary>
		/// Each of these five wrappers only fixes the user type: 2 here, then 1, 3, 4 and 5 below,
		/// matching the UserType values queried by the listings.
		/// </summary>
		public void displayCreateNewAdministratorForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayCreateNewUserForm (2, userHash, responseBodyArrayList);
		}
		
		public void displayCreateNewSystemStaffForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayCreateNewUserForm (1, userHash, responseBodyArrayList);
		}
		
		public void displayCreateNewInstructorForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayCreateNewUserForm (3, userHash, responseBodyArrayList);
		}
		
		public void displayCreateNewAssistantForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayCreateNewUserForm (4, userHash, responseBodyArrayList);
		}

		public void displayCreateNewStudentForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayCreateNewUserForm (5, userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Builds one form for all five user types. iUserType selects the post target, the heading
		/// and the last words of the instruction text through three parallel if chains, so adding a
		/// type means extending all three. A value outside 1 to 5 matches none of them: the form
		/// posts to c.sMyIPAddress alone, the heading shows that address, and the sentence ends
		/// after "the new ".
		/// </summary>
		public void displayCreateNewUserForm (int iUserType, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// ColCellPadding is optional: null or empty leaves the padding at 0, and a non-numeric
			// string makes Convert.ToInt32 throw a FormatException. Example: "4" gives iCellPad 4.
			string sColCellPadding = (string) userHash["ColCellPadding"];
			int iCellPad = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo ("") != 0))
			{
				iCellPad = Convert.ToInt32 (sColCellPadding);
			}
			// May be null; it is passed unchanged to each table as its fill color.
			string sFillColor1 = (string) userHash["FillColor1"];

			// Example: with type 3 the form posts to c.sMyIPAddress +
			// "/Default.aspx?createInstructor".
			string sServerPath = c.sMyIPAddress;
			if (iUserType == 1)
			{
				sServerPath = sServerPath + "/Default.aspx?createSystemStaff";
			}
			else if (iUserType == 2)
			{
				sServerPath = sServerPath + "/Default.aspx?createAdministrator";
			}
			else if (iUserType == 3)
			{
				sServerPath = sServerPath + "/Default.aspx?createInstructor";
			}
			else if (iUserType == 4)
			{
				sServerPath = sServerPath + "/Default.aspx?createAssistant";
			}
			else if (iUserType == 5)
			{
				sServerPath = sServerPath + "/Default.aspx?createStudent";
			}

			// The form opened here stays open across all three tables and is closed by
			// ConcludeHtmlForm near the end, so every field below is submitted together.
			BeginHtmlForm ("post", true, sServerPath, responseBodyArrayList);

			// Starts as the post path, so a type that matches none of the branches still yields a
			// non-empty heading.
			string sHeading = sServerPath;
			if (iUserType == 1)
			{
				sHeading =  "Create a Serf System Staff";
			}
			else if (iUserType == 2)
			{
				sHeading =  "Create a Serf Administrator";
			}
			else if (iUserType == 3)
			{
				sHeading =  "Create an Instructor";
			}
			else if (iUserType == 4)
			{
				sHeading =  "Create a Teaching Assistant";
			}
			else if (iUserType == 5)
			{
				sHeading =  "Create a Student";
			}
			AppendHtmlHeading (sHeading, true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);

			string sText = "Enter the real first name and last name of the new ";
			if (iUserType == 1)
			{
				sText = sText + "system staff member.";
			}
			else if (iUserType == 2)
			{
				sText = sText + "Serf administrator.";
			}
			else if (iUserType == 3)
			{
				sText = sText + "instructor.";
			}
			else if (iUserType == 4)
			{
				sText = sText + "teaching assistant.";
			}
			else if (iUserType == 5)
			{
				sText = sText + "student.";
			}
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			
			// Each of the three tables wraps a single row and cell holding its fields; cell, row
			// and table are concluded in the reverse order of opening.
			BeginHtmlSizedTable (true, 1, 0, iCellPad, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			// Fields start empty because a null value is passed. FirstName, LastName, SerfName,
			// Password and Token are the keys under which the browser posts the entries.
			AppendHtmlField ("First Name", 1, "FirstName", null, 15, 20, true, responseBodyArrayList);
			AppendHtmlField ("Last Name", 1, "LastName", null, 20, 30, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "If you want to preset this person's user name and password,", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "do so in the user name and password fields.", true, responseBodyArrayList);

			BeginHtmlSizedTable (true, 1, 0, iCellPad, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			AppendHtmlField ("User Name", 1, "SerfName", null, 20, 50, true, responseBodyArrayList);
			AppendHtmlField ("Password", 2, "Password", null, 12, 16, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You may also set a unique ticket.  If you leave the user name and", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "password fields blank, the person using this ticket can choose", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "his or her own user name and password on the first logon.", true, responseBodyArrayList);

			BeginHtmlSizedTable (true, 1, 0, iCellPad, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			// The field labelled Ticket posts under the key Token, the same key findUser reads
			// back.
			AppendHtmlField ("Ticket", 1, "Token", null, 19, 80, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the new user.", true, responseBodyArrayList);

			// The submit button sits inside the field frame. The frame is closed before the form
			// so that its markup nests inside the form.
			AppendHtmlSubmitButton ("Create", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);

			ConcludeHtmlForm (true, responseBodyArrayList);

			// The options menu is appended after the form is closed, so its links are not part of
			// the posted form.
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Opens the find form here and leaves closing it to displayGutsOfFindUserForm, which ends
		/// with ConcludeHtmlForm; the options menu therefore lands after the closed form.
		/// </summary>
		public void displayFindUserForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?findUser", responseBodyArrayList);

			AppendHtmlHeading ("Find a User", true, false, 2, userHash, responseBodyArrayList);

			// Empty strings leave every field blank on the first visit; findUser passes the
			// submitted values instead.
			displayGutsOfFindUserForm ("", "", "", "", userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Renders the four search fields in a two-by-two table, each prefilled with the given
		/// value, adds the Find button, and closes both the frame and the form. Callers must call
		/// BeginHtmlForm first, because this method ends with ConcludeHtmlForm but never opens a
		/// form.
		/// </summary>
		public void displayGutsOfFindUserForm (string sFirstName, string sLastName, string sSerfName, string sTicket, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sColCellPadding = (string) userHash["ColCellPadding"];
			int iCellPad = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo ("") != 0))
			{
				iCellPad = Convert.ToInt32 (sColCellPadding);
			}
			string sFillColor1 = (string) userHash["FillColor1"];

			string sText = null;
			
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
			
			sText = "Enter as much information as you know about";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = "the user you want to find.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			BeginHtmlSizedTable (true, 1, 0, iCellPad, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			// Each cell holds one field, so the first row pairs first and last name and the second
			// row pairs user name and ticket.
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlField ("First Name", 1, "FirstName", sFirstName, 15, 20, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlField ("Last Name", 1, "LastName", sLastName, 20, 30, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlField ("User Name", 1, "SerfName", sSerfName, 20, 50, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			// The ticket value posts under Token, matching the key findUser reads.
			AppendHtmlField ("Ticket", 1, "Token", sTicket, 19, 80, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);

			sText = "Click the Find button to find the user.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			AppendHtmlSubmitButton ("Find", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);

			ConcludeHtmlForm (true, responseBodyArrayList);
		}

		/// <summary>
		/// Reads the four posted search values, builds a WHERE clause from the non-empty ones
		/// joined by and, runs it, and shows either the matching rows or a User Not Found frame
		/// with the query text. The find form is then drawn again with the submitted values so the
		/// user can refine the search.
		/// </summary>
		public void findUser (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// userHash must hold the current HttpRequest under the key HttpRequest. Its indexer
			// looks through the query string, form, cookies and server variables, so a value can
			// come from any of them.
			HttpRequest myHttpRequest = (HttpRequest) userHash["HttpRequest"];
			string sMyFirstName = myHttpRequest["FirstName"];
			string sMyLastName = myHttpRequest["LastName"];
			string sMySerfName = myHttpRequest["SerfName"];
			string sMyToken = myHttpRequest["Token"];
			// The nested checks reach the feedback message only when all four values are null or
			// empty. Without this return, such a request would produce the unfinished text "select
			// * from Users where ".
			if ((sMyFirstName == null) || (sMyFirstName.CompareTo ("") == 0))
			{
				if ((sMyLastName == null) || (sMyLastName.CompareTo ("") == 0))
				{
					if ((sMyToken == null) || (sMyToken.CompareTo ("") == 0))
					{
						if ((sMySerfName == null) || (sMySerfName.CompareTo ("") == 0))
						{
							AppendHtmlTotalFeedbackMessage ("User Not Found", "The user was not found because the Find fields were all blank.", "You must fill in at least one of the Find fields.", "Click your browser's Back button to try again.", "", userHash, responseBodyArrayList);
							return;
						}
					}
				}
			}

			// Null values become empty strings so that the conditions below and the redrawn form
			// never receive null.
			if (sMyFirstName == null)
			{
				sMyFirstName = "";
			}
			if (sMyLastName == null)
			{
				sMyLastName = "";
			}
			if (sMySerfName == null)
			{
				sMySerfName = "";
			}
			if (sMyToken == null)
			{
				sMyToken = "";
			}

			// Records whether a condition is already in the WHERE clause, so " and " is inserted
			// only between conditions and never before the first. Example: with only first name
			// and ticket filled, the text becomes select * from Users where FirstName = '...' and
			// Ticket = '...'.
			bool bIsAValueAlreadyAppended = false;
			string sSqlSelect = "select * from Users where ";
			if ((sMyFirstName != null) && (sMyFirstName.CompareTo ("") != 0))
			{
				// Each value goes through ConvertCriticalCharsToHtmlHexCodes, then has every
				// single quote doubled before it is wrapped in quotes. The column is therefore
				// compared with the converted form of what the user typed.
				sSqlSelect = sSqlSelect + "FirstName = '" + ConvertCriticalCharsToHtmlHexCodes (sMyFirstName).Replace ("'", "''") + "'";
				bIsAValueAlreadyAppended = true;
			}
			if ((sMyLastName != null) && (sMyLastName.CompareTo ("") != 0))
			{
				if (bIsAValueAlreadyAppended)
				{
					sSqlSelect = sSqlSelect + " and ";
				}
				sSqlSelect = sSqlSelect + "LastName = '" + ConvertCriticalCharsToHtmlHexCodes (sMyLastName).Replace ("'", "''") + "'";
				bIsAValueAlreadyAppended = true;
			}
			if ((sMySerfName != null) && (sMySerfName.CompareTo ("") != 0))
			{
				if (bIsAValueAlreadyAppended)
				{
					sSqlSelect = sSqlSelect + " and ";
				}
				sSqlSelect = sSqlSelect + "SerfName = '" + ConvertCriticalCharsToHtmlHexCodes (sMySerfName).Replace ("'", "''") + "'";
				bIsAValueAlreadyAppended = true;
			}
			if ((sMyToken != null) && (sMyToken.CompareTo ("") != 0))
			{
				if (bIsAValueAlreadyAppended)
				{
					sSqlSelect = sSqlSelect + " and ";
				}
				// The posted Token value is compared with the Ticket column.
				sSqlSelect = sSqlSelect + "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes (sMyToken).Replace ("'", "''") + "'";
				bIsAValueAlreadyAppended = true;
			}

			SqlDataReader idr = SubmitSqlExecuteReader (sSqlSelect, true, userHash);
			// A null reader produces the User Not Found heading followed by the query that was
			// run.
			if (idr == null)
			{
				AppendHtmlHeading ("User Not Found", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				string sText = "The following search did not find any users in your Serf database.<p>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSqlSelect, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("Find User Results", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlDataReader (idr, "Find User Results", true, 16, 4, false, userHash, responseBodyArrayList);
				idr.Close();
			}

			// Opens a new form for the redrawn search; displayGutsOfFindUserForm closes it.
			BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?findUser", responseBodyArrayList);

			// Passing the values back after null normalisation keeps the user's entries in the
			// fields.
			displayGutsOfFindUserForm (sMyFirstName, sMyLastName, sMySerfName, sMyToken, userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Wraps the form builder and appends the options menu in every case, including when the
		/// builder returns early without emitting a form.
		/// </summary>
		public void displayCreateAddStudentToRosterForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayGutsOfCreateAddStudentToRosterForm (userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		public void displayGutsOfCreateAddStudentToRosterForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// userHash must hold boxed ints under Course, Type and ID. A missing key yields null,
			// and the unboxing cast then throws.
			int iThisCourseID = (int) userHash["Course"];
			Roster thisRoster = new Roster ();
			// Called with the course ID before the permission check, so the check works against
			// this course's roster.
			thisRoster.getRosterIDforCourse (iThisCourseID, userHash, responseBodyArrayList);

			int iMyUserType = (int) userHash["Type"];
			int iMyUserID = (int) userHash["ID"];

			bool bIsRosterCreator = !thisRoster.mayThisUserAddToThisRoster (userHash, responseBodyArrayList);
			// When this return is taken, the method appends nothing at all, not even a heading.
			if (!bIsRosterCreator)
			{
				return;
			}
			
			string sColCellPadding = (string) userHash["ColCellPadding"];
			int iCellPad = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo ("") != 0))
			{
				iCellPad = Convert.ToInt32 (sColCellPadding);
			}
			string sFillColor1 = (string) userHash["FillColor1"];
			
			string sText = "";
			
			// This form posts to createAddStudentToRoster and is closed by ConcludeHtmlForm at the
			// end of this method.
			BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?createAddStudentToRoster", responseBodyArrayList);

			AppendHtmlHeading ("Add a Student to the Roster", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
			
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the real first name and last name of the student", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "you want to add to the current course roster.", true, responseBodyArrayList);
			
			BeginHtmlSizedTable (true, 1, 0, iCellPad, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			AppendHtmlField ("First Name", 1, "FirstName", null, 15, 20, true, responseBodyArrayList);
			AppendHtmlField ("Last Name", 1, "LastName", null, 20, 30, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the student's ticket.  If no student already has this ticket,", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Serf will use this ticket to create a new student for you.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Otherwise, Serf will add to the roster the student who has this ticket.", true, responseBodyArrayList);
			
			BeginHtmlSizedTable (true, 1, 0, iCellPad, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			// Unlike the create and find forms, this ticket field posts under the key Ticket
			// rather than Token, so the roster handler must read Ticket.
			AppendHtmlField ("Ticket", 1, "Ticket", null, 19, 80, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Add button to add the student to your course roster.", true, responseBodyArrayList);
			
			AppendHtmlSubmitButton ("Add", false, responseBodyArrayList);

			// Two links are written as raw anchor markup inside the frame, pointing at the roster
			// view and the usage report on the same server address.
			sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewRoster\">View the Roster</a> | " +
					"<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewUsageReportsOnThisChannel\">Get a Usage Report</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			// The frame closes before the form, matching the nesting used by the other forms in
			// this class.
			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);

			ConcludeHtmlForm (true, responseBodyArrayList);
		}		
	}
}
