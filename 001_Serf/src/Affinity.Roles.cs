using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Collections;
using System.Web;

namespace Serf
{
	/// <summary>
	/// all subroutines in the file are
	/// instance methods so no need for the word static
	/// all are called with syntax affinity.SubroutineName(parameters);
	/// </summary>
	public partial class Affinity : Utility
	{

		//DISPLAY FORM TO DELETE AN EXISTING AFFINITY ROLE
		public void displayDeleteAffinityRoleFormGuts(
			string sTitle,
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			// This method is also used as the top of DeleteAffinityRole's result pages, so sTitle
			// changes while the form stays the same.
			string sColCellPadding = ((string)userHash["ColCellPadding"]);
			if (sColCellPadding != null &&
				sColCellPadding.CompareTo("") != 0)
			{
				Convert.ToInt32(sColCellPadding);
			}
			string sMessageText = null;

			// The form posts to the deleteAffinityRole page. DeleteAffinityRole also calls this
			// method to redraw the form on its result pages.
			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteAffinityRole", responseBodyArrayList);
			AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);

			//*** Open GenericFieldFrame object for displaying form fields
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sMessageText = "Pull down the menu to select the Role you want to";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageText, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);
			int iAffinityClusterIDCurrent = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
			// Only roles of the current cluster are listed. Rows reset to cluster 0 by
			// DeleteAffinityRole drop out of the list unless the current cluster ID is itself 0.
			string sWhereClause = "AffinityClusterID = " + iAffinityClusterIDCurrent;
			//*** generate the dropdown menu of current roles
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			// The field name "AffinityRoleID" is the key DeleteAffinityRole reads from the
			// request.
			AppendHtmlDropdownMenuFedFromTable("AffinityRoleID", 1, "AffinityRolesIndex", "", "", "AffinityRoleID", sWhereClause, "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			//*** Append the Submit Button
			AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

			//*** Close generic field frame object
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
		}

		//************************************
		//***DELETE AN AFFINITY ROLES entry
		//************************************
		public void DeleteAffinityRole(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			//*** get parameters from InputForm
			string sAffinityRoleID = request["AffinityRoleID"];
			int iParsedAffinityRoleID;
			// Only text that Int32.TryParse accepts is kept. Anything else is blanked so it is
			// reported as a blank field below, and the ID is never put into SQL as free text.
			if (sAffinityRoleID != null && !Int32.TryParse(sAffinityRoleID, out iParsedAffinityRoleID))
			{
				sAffinityRoleID = "";
			}

			//*** BLANK FIELDS NOT ALLOWED ****
			bool bFieldMissing = false;
			if (sAffinityRoleID == null ||
				sAffinityRoleID.Length == 0)
			{
				bFieldMissing = true;
			}
			if (bFieldMissing)
			{
				AppendHtmlTotalAffinityFeedbackMessage(
					"Delete a Group Role",
					"You left a field blank on the Role Deletion page.",
					"The role was not deleted.",
					"",
					"",
					userHash,
					responseBodyArrayList);
				return;
			}

			//*** IF ANY AFFINITY MEMBERS HAVE THIS ROLE
			//*** THEN THE ROLE CANNOT BE DELETED
			string sSql = "select * from AffinityMembers where AffinityRoleID = " + sAffinityRoleID;
			// Any non-null result counts as "members hold this role" and blocks the delete.
			// Because it is checked first, nothing has been deleted yet when this branch returns.
			object myScalar = SubmitSqlExecuteScalar(sSql, userHash);
			// The scalar is the first column of the first matching member row. Its value is not
			// used, only whether it is null.
			if (myScalar != null)
			{
				// The delete form is redrawn with a refusal title, so the user can pick another
				// role straight away.
				displayDeleteAffinityRoleFormGuts("Affinity Role Cannot Be Deleted", userHash, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				//*** present table to do what to affinity roles again
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The role cannot be deleted because members currently have", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "this role. You must unassign them before you can delete this role.", true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			//*** IF NO AFFINITY MEMBERS HAVE THIS ROLE
			//*** THEN THE ROLE CAN BE DELETED
			//*** WE BEGIN BY DELETING THE ROLE'S PRIVILEGES ENTRY
			sSql = "delete from AffinityPrivileges where AffinityRoleID = " + sAffinityRoleID;
			int iNumRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);
			//*** NOW WE DELETE THE ROLE'S ENTRY IF THE ROLE
			//*** WAS DEFINED BY THE USER.  ROLES THAT WERE
			//*** SET UP AS DEFAULTS BY THE SOFTWARE ARE JUST
			//*** UPDATED...THIS MAKES THE ROLE AVAILABLE TO BE USED
			//*** AS A FRESH NEW ROLE AGAIN
			int iAffinityRoleID = Convert.ToInt32(sAffinityRoleID.ToString());
			// IDs below c.identityAffinityRoleIDinAffinityRolesIndexTable lose their row outright.
			// IDs at or above it keep the row, reset to cluster 0 with an empty title, so the same
			// AffinityRoleID can be handed out again later.
			if (iAffinityRoleID < c.identityAffinityRoleIDinAffinityRolesIndexTable)
			{
				sSql = "delete from AffinityRolesIndex where AffinityRoleID = " + sAffinityRoleID;
			}
			else
			{
				sSql = "update AffinityRolesIndex set AffinityClusterID = 0, Title = '' where AffinityRoleID = " + sAffinityRoleID;
			}
			iNumRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);
			// Zero rows affected means no row had this ID. That gives the error message, even
			// though the privilege delete above has already run.
			if (iNumRowsAffected != 0)
			{
				// The form is rebuilt after the delete, so its dropdown is queried again and no
				// longer lists the removed role.
				displayDeleteAffinityRoleFormGuts("Affinity Role Deleted", userHash, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				//*** present table to do what to affinity roles again
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);
				//*** close tags related to center table
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				//*** command failed to delete the entry
				AppendHtmlTotalAffinityFeedbackMessage("Affinity Role Not Deleted", "An error has occured", "The role was not deleted", "", "", userHash, responseBodyArrayList);
			}
		}


		//************************************
		//***MODIFY AN EXISTING AFFINITY ROLE
		//************************************
		public void DisplayReconfigureAffinityRoleForm(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			//*** present title of page
			AppendHtmlHeading("Reconfigure an Existing Group Role", true, false, 2, userHash, responseBodyArrayList);

			//*** initialize outer table to use for layout
			string sColCellPadding = ((string)userHash["ColCellPadding"]);
			// The padding stays 0 when the setting is missing or empty. A non-numeric value makes
			// Convert.ToInt32 throw.
			int iPadding = 0;
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
			{
				iPadding = Convert.ToInt32(sColCellPadding);
			}
			string sFillColor1 = (string)userHash["FillColor1"];
			//*** present instructions and menu
			//*** Open GenericFieldFrame object for displaying form fields
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			//*** Open Form Object
			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureSpecificAffinityRole", responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the role you want", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);

			//*** initialize layout table
			BeginHtmlSizedTable(true, 1, 0, iPadding, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			//*** add field for role
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Role", false, responseBodyArrayList);
			int iAffinityClusterIDCurrent = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
			string sWhereClause = "AffinityClusterID = " + iAffinityClusterIDCurrent;
			AppendHtmlDropdownMenuFedFromTable("AffinityRoleID", 1, "AffinityRolesIndex", "", "", "AffinityRoleID", sWhereClause, "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			//*** finish table structure
			ConcludeHtmlTable(responseBodyArrayList, true);
			AppendHtmlNewParagraph(responseBodyArrayList);

			//*** Append the Submit Button
			AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

			//*** Close generic field frame object
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			//*** ADD PRESENT AFFINITY ROLES OPTIONS FORM AT BOTTOM
			//*** present table to do what to affinity roles again
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);
			//*** close tags related to center table
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// This shows the edit form for one role chosen from DisplayReconfigureAffinityRoleForm. It
		/// posts the ID and the new title to the reconfigureAffinityRole page.
		/// </summary>
		public void DisplayReconfigureSpecificAffinityRoleForm(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			//*** get parameters from InputForm
			string sAffinityRoleID = request["AffinityRoleID"];
			int iParsedAffinityRoleID;
			if (sAffinityRoleID != null && !Int32.TryParse(sAffinityRoleID, out iParsedAffinityRoleID))
			{
				sAffinityRoleID = "";
			}

			//*** BLANK FIELDS NOT ALLOWED ****
			bool bFieldMissing = false;
			if (sAffinityRoleID == null ||
				sAffinityRoleID.Length == 0)
			{
				bFieldMissing = true;
			}
			if (bFieldMissing)
			{
				AppendHtmlTotalAffinityFeedbackMessage(
					"Reconfigure a Role",
					"You left a field blank on the Reconfigure Role page.",
					"The role was not modified.",
					"",
					"",
					userHash,
					responseBodyArrayList);
				return;
			}

			//*** find the current title of this entry in the table
			string sCurrentTitle = "";
			string sSql = "Select Title from AffinityRolesIndex where AffinityRoleID = " + sAffinityRoleID;
			SqlDataReader myReader = SubmitSqlExecuteReader(sSql, true, userHash);
			// If the query fails or finds no row, the title stays empty and the form is still
			// drawn.
			if (myReader != null)
			{
				if (myReader.Read())
				{
					// The stored title is trimmed before it is shown and before it pre-fills the
					// Title field.
					sCurrentTitle = (string)myReader["Title"];
					if (sCurrentTitle != null)
					{
						sCurrentTitle = sCurrentTitle.Trim();
					}
					else
					{
						sCurrentTitle = "";
					}
				}
				// The reader is closed before any further database work for the page.
				myReader.Close();
			}

			//*** present title of page
			AppendHtmlHeading("Reconfigure a Group Role", true, false, 2, userHash, responseBodyArrayList);
			//***Begin table for FORM VALUES
			string sColCellPadding = ((string)userHash["ColCellPadding"]);
			int iPadding = 0;
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
			{
				iPadding = Convert.ToInt32(sColCellPadding);
			}

			//*** Open GenericFieldFrame object for displaying form fields
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			//*** Open Form Object
			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureAffinityRole", responseBodyArrayList);
			//*** present instructions and menu
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the role named", true, responseBodyArrayList);
			//*** take out the extra characters in the Title string as we
			//*** stuff them in the db.  We do this so that titles don't
			//*** conflict with the ParseXMLDataField method as it was
			//*** causing parsing problems wherever an apostrophe's hex code
			//*** occurred.
			string sTitle = ConvertHtmlHexCodesToChars(sCurrentTitle, false) + ".";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitle, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Make your changes in the fields below.", true, responseBodyArrayList);

			//*** add AffinityRoleID to posted variables
			AppendHtmlField(null, 3, "AffinityRoleID", sAffinityRoleID.ToString(), 0, 0, true, responseBodyArrayList);

			//*** initialize layout table
			string sFillColor1 = (string)userHash["FillColor1"];
			BeginHtmlSizedTable(true, 1, 0, iPadding, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			//*** add field for title
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// The field is pre-filled with the decoded title, so an unchanged submit stores the
			// same encoded text again.
			AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(sCurrentTitle, false), 70, 252, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			//*** finish table structure
			ConcludeHtmlTable(responseBodyArrayList, true);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, click the Reconfigure button.", true, responseBodyArrayList);

			//*** Append the Submit Button
			AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

			//*** Close generic field frame object
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			//*** ADD PRESENT AFFINITY ROLES OPTIONS FORM AT BOTTOM
			//*** present table to do what to affinity roles again
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);
			//*** close tags related to center table
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		//************************************
		//***ACCEPT FORM RESULTS FOR AN AFFINITY ROLE
		//************************************
		public void CreateAffinityRole(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			//*** get parameters from InputForm
			string sTitle = request["Title"];

			//*** NO EMPTY FIELDS ALLOWED
			if (sTitle == null ||
				sTitle.CompareTo("") == 0)
			{
				AppendHtmlTotalAffinityFeedbackMessage(
					"Role Not Created",
					"The role was not created because of a blank",
					"not completed on the Role Creation page.",
					"",
					"",
					userHash,
					responseBodyArrayList);
				return;
			}

			//*** SEE IF ROLE ALREADY EXISTS
			int iAffinityClusterIDCurrent = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
			//*** TO AVOID SQL INJECTION AND XML wellformed ERRORS...I MODIFIED THE VARIABLE THAT I PUT INTO SQL
			//*** SO THAT EVERYTHING IN SQL, RETRIEVED FROM SQL AND DISPLAYED ON SCREEN IS HTMLHEXCODE
			string sSql = "select AffinityRoleID from AffinityRolesIndex where AffinityClusterID = " + iAffinityClusterIDCurrent + " and Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			bool bExists = false;
			object myScalar = SubmitSqlExecuteScalar(sSql, userHash);
			if (myScalar != null)
			{
				bExists = true;
			}

			if (bExists)
			{
				AppendHtmlTotalAffinityFeedbackMessage(
					"Role Not Created",
					"The role \"" + sTitle + "\"",
					"was not created because it already exists.",
					"",
					"The title must be unique.",
					userHash,
					responseBodyArrayList);
				return;
			}

			//*** ON SOME SYSTEMS...INITIALLY THE GETIDENTITY COMMAND WILL RETURN NULL IF
			//*** NO OTHER IDENTITY SEED INSERTS HAVE TAKEN PLACE
			//*** WE FIX THIS BY UNNECESSARILY EXECUTING A SECOND TIME
			int iIdentity = GetIdentityForColumnInTable("AffinityRolesIndex", "AffinityRoleID",userHash, responseBodyArrayList);
			// If the second call also returns 0, that 0 is used as the new ID.
			if (iIdentity == 0)
			{
				iIdentity = GetIdentityForColumnInTable("AffinityRolesIndex", "AffinityRoleID",userHash, responseBodyArrayList);
			}
			// There is no column list, so the values must follow the table's column order: ID,
			// cluster, title. The title is encoded the same way as in the lookup above so that
			// later duplicate checks can match it.
			sSql = "insert into AffinityRolesIndex values (" + iIdentity + ", " + iAffinityClusterIDCurrent + ", '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "')";
			int iNumRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);
			if (iNumRowsAffected != 0)
			{
				AppendHtmlHeading("Affinity Role Created", true, false, 2, userHash, responseBodyArrayList);

				//*** present table to do what to affinity roles again
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The Role was created as you requested.", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);
				//*** close tags related to center table
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}
			//*** if program reaches this point, command failed to create the entry
			String sMessage1 = "";
			// The raw, unencoded title is shown here, as the user typed it.
			sMessage1 = "The role \"" + sTitle + "\" was not created.";
			AppendHtmlTotalAffinityFeedbackMessage("Role Not Created", "An error has occurred.", sMessage1, "", "", userHash, responseBodyArrayList);
			return;
		}
		/// <summary>
		/// This handles the post from DisplayReconfigureSpecificAffinityRoleForm. Only Title is
		/// required. The ID is kept only if Int32.TryParse accepts it.
		/// </summary>
		public void ReconfigureAffinityRole(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			//*** get parameters from InputForm
			string sAffinityRoleID = request["AffinityRoleID"];
			int iParsedAffinityRoleID;
			if (sAffinityRoleID != null && !Int32.TryParse(sAffinityRoleID, out iParsedAffinityRoleID))
			{
				sAffinityRoleID = "";
			}
			string sTitle = request["Title"];

			//*** NO EMPTY FIELDS ALLOWED
			if (sTitle == null ||
				sTitle.CompareTo("") == 0)
			{
				AppendHtmlTotalAffinityFeedbackMessage(
					"Role Not Modified",
					"The role was not created because of a blank",
					"not completed on the Reconfigure Role page.",
					"",
					"",
					userHash,
					responseBodyArrayList);
				return;
			}

			//*** UPDATE THE AFFINITYROLESINDEX TABLE
			int iAffinityClusterIDCurrent = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
			// The role is also moved into the current cluster. Unlike CreateAffinityRole, no check
			// is made here for another role in the cluster with the same title.
			string sSql = "update AffinityRolesIndex set AffinityClusterID = " + iAffinityClusterIDCurrent + ", Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "' where AffinityRoleID = " + sAffinityRoleID;
			int iNumRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);
			// Zero rows affected, for example when no row has this AffinityRoleID, falls through
			// to the error message below.
			if (iNumRowsAffected != 0)
			{
				AppendHtmlHeading("Affinity Role Reconfigured", true, false, 2, userHash, responseBodyArrayList);

				//*** present table to do what to affinity roles again
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The role was reconfigured as you requested.", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}
			//*** if program reaches this point, command failed to modify the entry
			String sMessage1 = "";
			sMessage1 = "The role \"" + sTitle + "\" was not reconfigured.";
			AppendHtmlTotalAffinityFeedbackMessage("Role Not Reconfigured", "An error has occurred.", sMessage1, "", "", userHash, responseBodyArrayList);
			return;
		}

		//************************************
		//***GIVE PRIVELEGES TO A PARTICULAR AFFINITY ROLE
		//************************************
		public void displayGiveAffinityRolePrivilegesForm(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			//*** present title of page
			AppendHtmlHeading("Assign Privileges", true, false, 2, userHash, responseBodyArrayList);

			//*** initialize outer table to use for layout
			string sColCellPadding = ((string)userHash["ColCellPadding"]);
			int iPadding = 0;
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
			{
				iPadding = Convert.ToInt32(sColCellPadding);
			}
			string sFillColor1 = (string)userHash["FillColor1"];
			//*** present instructions and menu
			//*** Open GenericFieldFrame object for displaying form fields
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			//*** Open Form Object
			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?GiveSpecificAffinityRolePrivileges", responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the role you want", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to assign privileges, then click the Privileges button.", true, responseBodyArrayList);

			//*** initialize layout table
			BeginHtmlSizedTable(true, 1, 0, iPadding, 0, "", sFillColor1, "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			//*** add field for role
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Role", false, responseBodyArrayList);
			int iAffinityClusterIDCurrent = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
			string sWhereClause = "AffinityClusterID = " + iAffinityClusterIDCurrent;
			AppendHtmlDropdownMenuFedFromTable("AffinityRoleID", 1, "AffinityRolesIndex", "", "", "AffinityRoleID", sWhereClause, "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			//*** finish table structure
			ConcludeHtmlTable(responseBodyArrayList, true);
			AppendHtmlNewParagraph(responseBodyArrayList);

			//*** Append the Submit Button
			AppendHtmlSubmitButton("Privileges", false, responseBodyArrayList);

			//*** Close generic field frame object
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			//*** ADD PRESENT AFFINITY ROLES OPTIONS FORM AT BOTTOM
			//*** present table to do what to affinity roles again
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);
			//*** close tags related to center table
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// This lists every known privilege as a checkbox, pre-checked where the role already has
		/// it, for GiveSpecificAffinityRolePrivileges to read back.
		/// </summary>
		public void displayGiveSpecificAffinityRolePrivilegesForm(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			//*** get parameters from InputForm
			string sAffinityRoleID = request["AffinityRoleID"];
			int iParsedAffinityRoleID;
			if (sAffinityRoleID != null && !Int32.TryParse(sAffinityRoleID, out iParsedAffinityRoleID))
			{
				sAffinityRoleID = "";
			}

			//*** BLANK FIELDS NOT ALLOWED ****
			bool bFieldMissing = false;
			if (sAffinityRoleID == null ||
				sAffinityRoleID.Length == 0)
			{
				bFieldMissing = true;
			}
			if (bFieldMissing)
			{
				AppendHtmlTotalAffinityFeedbackMessage(
					"Give Role Privileges",
					"You left a field blank on the Give Role Privileges page.",
					"The role was not modified.",
					"",
					"",
					userHash,
					responseBodyArrayList);
				return;
			}

			//*** find the current title of this entry in the table
			string sCurrentTitle = "";
			string sSql = "Select Title from AffinityRolesIndex where AffinityRoleID = " + sAffinityRoleID;
			SqlDataReader myReader = SubmitSqlExecuteReader(sSql, true, userHash);
			if (myReader != null)
			{
				if (myReader.Read())
				{
					sCurrentTitle = (string)myReader["Title"];
					if (sCurrentTitle != null)
					{
						sCurrentTitle = sCurrentTitle.Trim();
					}
					else
					{
						sCurrentTitle = "";
					}
				}
				myReader.Close();
			}

			//*** present title of page
			AppendHtmlHeading("Give a Role Privileges", true, false, 2, userHash, responseBodyArrayList);
			//***Begin table for FORM VALUES
			string sColCellPadding = ((string)userHash["ColCellPadding"]);
			int iPadding = 0;
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
			{
				iPadding = Convert.ToInt32(sColCellPadding);
			}

			//*** Open GenericFieldFrame object for displaying form fields
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			//*** Open Form Object
			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?giveSpecificAffinityRolePrivileges", responseBodyArrayList);
			//*** present instructions and menu
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to assign privileges to the role named", true, responseBodyArrayList);
			//*** take out the extra characters in the Title string as we
			//*** stuff them in the db.  We do this so that titles don't
			//*** conflict with the ParseXMLDataField method as it was
			//*** causing parsing problems wherever an apostrophe's hex code
			//*** occurred.
			string sTitle = ConvertHtmlHexCodesToChars(sCurrentTitle, false) + ".";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitle, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Make your changes in the fields below.", true, responseBodyArrayList);

			//*** add members to posted variables
			AppendHtmlField(null, 3, "AffinityRoleID", sAffinityRoleID.ToString(), 0, 0, true, responseBodyArrayList);
			//*** initialize layout table
			string sFillColor1 = (string)userHash["FillColor1"];
			BeginHtmlSizedTable(true, 1, 0, iPadding, 0, "", sFillColor1, "", responseBodyArrayList);
			//*** present a set of checkboxes for the privileges
			//*** based on the pre-defined list of code ints and names
			for (int i = 0; i < c.privilegesTypeCodesArrayList.Count; i++)
			{
				int iPrivilege = (int)c.privilegesTypeCodesArrayList[i];
				string sPrivilegeDescription = (string)c.privilegesNamesArrayList[i];
				BeginHtmlTableRow(responseBodyArrayList);

				//*** add a privilege column
				BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				//*** if the affinityrole already has the privilege
				//*** then greet it as already checked and ready
				//*** to be unchecked
				bool bHasPrivilege = DoesAffinityRoleHavePrivilege(sAffinityRoleID, iPrivilege, userHash, responseBodyArrayList);
				// The checkbox is named by the privilege code and posts "Yes".
				// GiveSpecificAffinityRolePrivileges looks up request[code] and compares it with
				// "Yes", so the name and value must match there.
				AppendHtmlCheckbox(iPrivilege.ToString(), "Yes", bHasPrivilege, "", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				//*** add a description column
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPrivilegeDescription, false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
			}
			//*** finish table structure
			ConcludeHtmlTable(responseBodyArrayList, true);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, click the Reconfigure button.", true, responseBodyArrayList);

			//*** Append the Submit Button
			AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

			//*** Close generic field frame object
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			//*** ADD PRESENT AFFINITY ROLES OPTIONS FORM AT BOTTOM
			//*** present table to do what to affinity roles again
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);
			//*** close tags related to center table
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		//************************************
		//***ACCEPT FORM RESULTS FOR AFFINITY ROLE
		//***PRIVILEGES
		//************************************
		public void GiveSpecificAffinityRolePrivileges(
			Hashtable userHash,
			ArrayList responseBodyArrayList
			)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			//*** get parameters from InputForm
			string sAffinityRoleID = request["AffinityRoleID"];
			int iParsedAffinityRoleID;
			if (sAffinityRoleID != null && !Int32.TryParse(sAffinityRoleID, out iParsedAffinityRoleID))
			{
				sAffinityRoleID = "";
			}

			//*** FIRST PURGE ALL PRIVILEGES ENTRIES
			//*** WITH THIS AFFINITYROLEID
			string sSql = "delete from AffinityPrivileges where AffinityRoleid = " + sAffinityRoleID;
			int iNumRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);

			//*** NOW ADD EVERYTHING BACK IN....STARTING WITH
			//*** BLANK ROLE PRIVILEGES ENTRIES FOR EACH AFFINITY ROLE
			//*** cycle through the privileges in the array list
			//*** of privilege names
			//*** only cycle through the list that bears the same
			//*** length as the number of checkboxes passed in from the
			//*** last page.
			int iNumPrivilegesSelected = 0;
			// This loops over the same code list that built the checkboxes, so every box on the
			// form is checked for here.
			for (int i = 0; i < c.privilegesTypeCodesArrayList.Count; i++)
			{
				//*** only one value should be returned for each
				//*** variable, privilege code
				int iPrivilege = (int)c.privilegesTypeCodesArrayList[i];
				// A null value means the box was unchecked. Any value other than "Yes" is treated
				// the same way.
				string sOneOrNull = request[iPrivilege.ToString()];
				if (sOneOrNull != null && sOneOrNull.Equals("Yes"))
				{
					//*** find next privilege entry to set value
					int iIdentity = GetIdentityForColumnInTable("AffinityPrivileges", "AffinityPrivilegeID", userHash, responseBodyArrayList);
					// The same retry as in CreateAffinityRole. A second 0 is used as the ID.
					if (iIdentity == 0)
					{
						iIdentity = GetIdentityForColumnInTable("AffinityPrivileges", "AffinityPrivilegeID", userHash, responseBodyArrayList);
					}
					// There is no column list, so the values must stay in table column order: the
					// new ID, the role ID, then the privilege code.
					sSql = "insert into AffinityPrivileges values (" + iIdentity + ", " + sAffinityRoleID + ", " + iPrivilege + ")";
					iNumRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);
					// This counts checked boxes, whether or not the insert reported an affected
					// row.
					iNumPrivilegesSelected++;
				}
			}

			AppendHtmlHeading("Privileges Reconfigured", true, false, 2, userHash, responseBodyArrayList);

			//*** present table to do what to affinity roles again
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The privileges were reconfigured as you requested.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Number of privileges assigned: " + iNumPrivilegesSelected, true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
	}
}
