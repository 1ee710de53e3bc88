/*
 * Renders and processes the group role-assignment screen and the group entry menu, and answers two
 * role lookups; every page is built by appending HTML fragments to responseBodyArrayList, and
 * every query goes through inherited SQL helpers. displayAssignAffinityRolesForm emits a form with
 * one checkbox per roster user and role, named cbr.<userID>.<roleID>, plus a hidden AffinityID.
 * Its post is handled by AssignAffinityRolesToUsers, which re-reads the same roster and role list
 * and inserts or deletes AffinityMembers rows so they match the checked boxes.
 * DisplayEnterAffinityMenu relies on getAllowableAffinityIDsAndTitlesIntoArrayLists to decide
 * which groups of the current cluster the user may enter, then lists them as links or enters the
 * only one directly. The course, user, level and request all come from userHash, and the order of
 * the Begin/Conclude calls sets how the nested tables, rows and columns are laid out.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Configuration;


namespace Serf
{   public partial class Affinity : Utility
	{//-----------------------------
        /// <summary>
        /// Builds the role-assignment grid for the current group: a header row of role titles, then
        /// one row per roster user with a checkbox per role, with the header and an Assign button
        /// repeated every 20 users. The rows come from the user's course roster and the columns
        /// from the current group's cluster, so the grid covers the same user and role pairs that
        /// AssignAffinityRolesToUsers reconciles on post.
        /// </summary>
        public void displayAssignAffinityRolesForm (int iPageNumber, 
            Hashtable userHash, ArrayList responseBodyArrayList)
		{int iCourseID = (int)userHash["Course"];
		 Roster oClassRoster = new Roster ();
		 int iRosterID = oClassRoster.getRosterIDforCourse (iCourseID, userHash, responseBodyArrayList);

		 // The group ID goes into the hidden field at the end and into every UserHasRoleInAffinity
		 // check, while the cluster ID selects which roles become columns.
		 int iAffinityID = GetIDofCurrentAffinity (userHash, responseBodyArrayList);
         int iAffinityClusterID = GetIDofCurrentAffinityCluster (userHash, responseBodyArrayList);
         string sAffinityTitle = GetAffinityTitle (iAffinityID.ToString (), userHash, responseBodyArrayList);
		 		
		 string sSQL = "", sLine = "";
		 
		 // The form posts to the AssignAffinityRolesToUsers action, so every checkbox and the
		 // hidden AffinityID below must be appended before ConcludeHtmlForm for the post to carry
		 // them.
		 BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?AssignAffinityRolesToUsers", 
			 responseBodyArrayList);
		 
		 BeginHtmlAffinityBoundingTableRowAndFirstColumn (userHash, responseBodyArrayList);
		 BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
		 
		 AppendHtmlHeadingWithStyle (sAffinityTitle, 1, "AffinityBoundingTable", userHash,
				responseBodyArrayList);

		 sLine = "<span class=\"" + "AffinityHeading3" + "\">" + "Assign Roles to Users in This Group" + 
			"</span>";

		 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);

		 BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);

		 //--------------------
		 //  Header row
		 //--------------------

		 BeginHtmlTableWithStyle ("AffinityDialogInnerTableCollapsed", userHash, responseBodyArrayList);
		 BeginHtmlRowWithStyle ("AffinityDialogInnerTableCollapsed", userHash, responseBodyArrayList);
		 BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnTitle", userHash, responseBodyArrayList);
		 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "User Name", false, responseBodyArrayList);
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 		
		 bool bOneRoleShownThisPage = false;
		 // Role IDs and titles are kept in parallel lists with matching indexes; the user loop
		 // reads them back to emit checkbox cells and repeated headers in the same order as this
		 // header.
		 ArrayList oRoleIDArrayList = new ArrayList ();
		 ArrayList oRoleTitleArrayList = new ArrayList ();
		 // Ordering by Title fixes the column order; the header, repeated headers and checkbox
		 // cells all walk the same lists, so each checkbox sits under its own title.
		 sSQL = "select * from AffinityRolesIndex where AffinityClusterID = " +
			iAffinityClusterID + " order by Title";
		 SqlDataReader oRoleInfoDataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		 string sRoleTitle;
		 int iRoleID ;

		 // With a null reader no role cells are written, and the header holds only the User Name
		 // column.
		 if (oRoleInfoDataReader != null)
		 {while (oRoleInfoDataReader.Read ())
		  {sRoleTitle = (string) oRoleInfoDataReader ["Title"];
		   if (sRoleTitle != null) sRoleTitle = sRoleTitle.Trim ();
		   else sRoleTitle = "";
		   iRoleID = (int) oRoleInfoDataReader ["AffinityRoleID"];
		   oRoleIDArrayList.Add (iRoleID);
		   oRoleTitleArrayList.Add (sRoleTitle);
		   BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnTitle", 
			 userHash, responseBodyArrayList);
		   // Count is tested after the add, so only the first title has no separator; titles A, B,
		   // C render as "A", " | B", " | C".
		   if (oRoleTitleArrayList.Count > 1) sLine = "&nbsp;|&nbsp;";
		   else sLine = "";
		   sLine = sLine + ConvertHtmlHexCodesToChars (sRoleTitle, false); 
		   AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		   ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList); 
		  }//end while...
		  oRoleInfoDataReader.Close ();
		 }//end if...
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList); 

		 //------------------
		 // Now go through user list to generate rows for them
		 //------------------

		 sSQL = "select r.userid, u.FirstName, u.LastName, u.SerfName from rosters as r INNER JOIN users as u ON" +
                    " r.userid = u.userid where rosterid = " + iRosterID + " order by u.LastName, u.FirstName, u.SerfName";
		 oRoleInfoDataReader = SubmitSqlExecuteReader (sSQL, true, userHash);

		 bool bUnArgLen; 
		 int iUserCntr;
		 string sLastName, sFirstName, sSerfName;
		 int iUserID;
		 string sCBName;
		 bool bHasRole;
		 int rvcntr, iRoleCntr;
		 string sRoleName;
		 int iRoleNum;
	
		 if (oRoleInfoDataReader != null)
		 {bUnArgLen = false;
		  iUserCntr = 0;
		  while (oRoleInfoDataReader.Read ())
		  {bOneRoleShownThisPage = false;
		   iUserCntr ++;
		   // The counter reaches 20 on the 20th user, is reset to 0, and reaches 20 again on the
		   // 40th, so a repeated header with its own Assign button appears above users 20, 40, 60
		   // and so on.
		   if (iUserCntr >= 20)
		   {BeginHtmlRowWithStyle ("AffinityDialogInnerTableCollapsed", userHash, responseBodyArrayList);
			// Restarting the stripe makes the row just below each repeated header striped, like
			// the first row of the table.
			bUnArgLen = false;
			BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnTitle", 
			 userHash, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "User Name", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
			for (rvcntr = 0; rvcntr < oRoleIDArrayList.Count; rvcntr ++)
			{sRoleName = (string) oRoleTitleArrayList [rvcntr];
			 BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnTitle", 
			  userHash, responseBodyArrayList);
			 // The first role cell of a repeated header also carries spacers and the Assign submit
			 // button, so each block of 20 users has a button close by.
			 if (rvcntr > 0) sLine = "&nbsp;|&nbsp;";
			 else {AppendHtmlTransparentSpacer (20, userHash, responseBodyArrayList);
				   AppendHtmlSubmitButton ("Assign", false, responseBodyArrayList);
				   AppendHtmlTransparentSpacer (10, userHash, responseBodyArrayList);
				   sLine = "";
			      }
			 sLine = sLine + ConvertHtmlHexCodesToChars (sRoleName, false); 
			 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		     ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList); 
			 // Set only inside the role loop, so when the cluster has no roles the repeated header
			 // never counts as shown.
			 bOneRoleShownThisPage = true;
			}//end for...
		    ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
			iUserCntr = 0;
		   }//end if...
		   		  		  
		   iUserID = (int) oRoleInfoDataReader ["UserID"];
		   sFirstName = (string) oRoleInfoDataReader ["FirstName"];
		   if (sFirstName != null) sFirstName = sFirstName.Trim ();
		   else sFirstName = "";
		   sLastName = (string) oRoleInfoDataReader ["LastName"];
		   if (sLastName != null) sLastName = sLastName.Trim ();
		   else sLastName = "";
		   sSerfName = (string) oRoleInfoDataReader ["SerfName"];
		   if (sSerfName != null) sSerfName = sSerfName.Trim ();
		   else sSerfName = "";
		   		    
		   BeginHtmlRowWithStyle ("AffinityDialogInnerTableCollapsed", userHash, responseBodyArrayList);

		   // Displayed as "Last, First--SerfName", each part trimmed and passed through
		   // ConvertHtmlHexCodesToChars.
		   sLine = ConvertHtmlHexCodesToChars (sLastName, false) + ", " + 
			       ConvertHtmlHexCodesToChars (sFirstName, false) + "--" +
				   ConvertHtmlHexCodesToChars (sSerfName, false);
		   if (bUnArgLen) BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnData", 
			 userHash, responseBodyArrayList);
		   else BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnDataStriped", 
			 userHash, responseBodyArrayList);
		   AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		   ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);

		   //Now spit out a cell for each role		  
		   for (rvcntr = 0; rvcntr < oRoleIDArrayList.Count; rvcntr ++)
		   {iRoleNum = (int) oRoleIDArrayList [rvcntr];
		    // The checked state comes from one UserHasRoleInAffinity query per cell for this
		    // group, so 30 users and 4 roles run 120 lookups.
		    bHasRole = UserHasRoleInAffinity (iUserID, iRoleNum, iAffinityID, 
				userHash, responseBodyArrayList);
		    // The name encodes user and role, so user 42 and role 7 give "cbr.42.7";
		    // AssignAffinityRolesToUsers builds the same string to find the posted box, and both
		    // formats must stay identical.
		    sCBName = "cbr." + iUserID + "." + iRoleNum;
		    if (bUnArgLen) BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnDataCenter", 
				userHash, responseBodyArrayList);
		    else BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnDataCenterStriped", 
				userHash, responseBodyArrayList);
			// Browsers send a checkbox only when it is checked, which is why the post handler
			// tests whether the name is present rather than reading its "Yes" value.
			AppendHtmlCheckbox (sCBName, "Yes", bHasRole, "", false, responseBodyArrayList);
		    ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		   }//end for..
		   
		   if (bUnArgLen) bUnArgLen = false;
		   else bUnArgLen = true;
		   ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		  }//end while...
		  oRoleInfoDataReader.Close ();
		 }//end if

		 // When the last user row had no repeated header above it, which includes an empty roster,
		 // a final row of empty role cells is added to hold an Assign button.
		 if (! bOneRoleShownThisPage)
		 {BeginHtmlRowWithStyle ("AffinityDialogInnerTableCollapsed", userHash, responseBodyArrayList);
		  for (iRoleCntr = 0; iRoleCntr < oRoleIDArrayList.Count; iRoleCntr ++)
		  {BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCollapsedColumnDataCenter", 
			 userHash, responseBodyArrayList);
		   // The button goes into the second role cell (index 1), so this row gets a button only
		   // when the cluster has two or more roles.
		   if (iRoleCntr == 1)
		   {AppendHtmlTransparentSpacer (20, userHash, responseBodyArrayList);
		    AppendHtmlSubmitButton ("Assign", false, responseBodyArrayList);
		   }//end if...
		   ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		  }//end for...
		 }//end if...

		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 
		 // The hidden AffinityID carries the group the form was built for, and
		 // AssignAffinityRolesToUsers refuses the post when it differs from the user's current
		 // group.
		 AppendHtmlField (null, 3, "AffinityID", 
			 iAffinityID.ToString(), 0, 0, true, responseBodyArrayList);

		 ConcludeHtmlForm (true, responseBodyArrayList);

		 // After the form comes the management menu, then a new bounding row with the generic
		 // group menu, before the nested tables opened at the top are closed innermost first.
		 DisplayManageAffinityGenericWhatToDoMenu (true, userHash, responseBodyArrayList);
		 
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 
		 BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
		 BeginHtmlColumnWithStyle ("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

		 DisplayCurrentAffinityGenericWhatToDoMenu 
			(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

		 ConcludeHtmlTableWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlAffinityDialogInnerTableRowAndColumn (userHash, responseBodyArrayList);
		 ConcludeHtmlAffinityDialogTableRowAndColumn (userHash, responseBodyArrayList);
		 ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);
		 
		 AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar,
			 responseBodyArrayList);
		}
//-----------------------------
        public void AssignAffinityRolesToUsers (Hashtable userHash, ArrayList responseBodyArrayList)
		{int iCourseID = (int)userHash["Course"];
		 // Handles the post from displayAssignAffinityRolesForm. After the hidden group ID check,
		 // it walks every roster user and every role of the current cluster, inserts an
		 // AffinityMembers row for each posted checkbox whose role the user lacks, and deletes the
		 // row for each checkbox that was not posted, then shows totals for both.
		 Roster oClassRoster = new Roster ();
		 int iRosterID = oClassRoster.getRosterIDforCourse (iCourseID, userHash, responseBodyArrayList);

		 int iAffinityID = GetIDofCurrentAffinity (userHash, responseBodyArrayList);
         int iAffinityClusterID = GetIDofCurrentAffinityCluster (userHash, responseBodyArrayList);
         string sAffinityTitle = GetAffinityTitle (iAffinityID.ToString (), userHash, responseBodyArrayList);
		 		
		 // The request is taken from userHash; the posted AffinityID must equal the current
		 // group's ID as text, otherwise no rows change and an Access Denied message is shown
		 // instead.
		 HttpRequest Request = (HttpRequest) userHash ["HttpRequest"];
		 string sHiddenAffinityIDFromForm = Request ["AffinityID"];
		 if (! sHiddenAffinityIDFromForm.Equals (iAffinityID.ToString ()))
		 {AppendHtmlTotalAffinityFeedbackMessage ("Access Denied", "You may not alter this group because", 
			"you are not in it at the present time.", "", "", userHash, responseBodyArrayList);
		  return;
		 }//end if..

		 // The role list is re-read with the same query the form used, so the checkbox names
		 // rebuilt below match the rendered ones as long as the cluster's roles are unchanged
		 // between the two requests.
		 ArrayList oRoleIDArrayList = new ArrayList ();
		 ArrayList oRoleTitleArrayList = new ArrayList ();
		 string sSQL = "select * from AffinityRolesIndex where AffinityClusterID = " +
			iAffinityClusterID + " order by Title";
		 SqlDataReader oRoleInfoDataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		 string sRoleTitle;
		 int iRoleID;

		 if (oRoleInfoDataReader != null)
		 {while (oRoleInfoDataReader.Read ())
		  {sRoleTitle = (string) oRoleInfoDataReader ["Title"];
		   if (sRoleTitle != null) sRoleTitle = sRoleTitle.Trim ();
		   else sRoleTitle = "";
		   iRoleID = (int) oRoleInfoDataReader ["AffinityRoleID"];
		   oRoleIDArrayList.Add (iRoleID);
		   oRoleTitleArrayList.Add (sRoleTitle);
		  }//end while...
		  oRoleInfoDataReader.Close ();
		 }//end if...

		 // Both totals add up the values returned by SubmitSQLExecuteNonQuery for each insert and
		 // each delete, and these sums are what the results page shows.
		 int iAddCntr = 0, iDelCntr = 0;
		 NameValueCollection coll = Request.Form;

	     // The keys are the names of all posted fields; a role checkbox is among them only when it
	     // was checked.
	     NameObjectCollectionBase.KeysCollection keyColl = coll.Keys;
	     int iKeyReturnVal = -1;

		 // Only users on the roster at post time are reconciled; a roster user with no posted
		 // boxes, for example one added after the form was shown, has every role of this cluster
		 // deleted in this group.
		 sSQL = "select r.userid, u.FirstName, u.LastName, u.SerfName from rosters as r INNER JOIN users as u ON" +
                    " r.userid = u.userid where rosterid = " + iRosterID + " order by u.LastName, u.FirstName, u.SerfName";
		 oRoleInfoDataReader = SubmitSqlExecuteReader (sSQL, true, userHash);

		 int iUserID;
		 int rvcntr;
		 int iRoleNum;
		 string sCBName;
		 bool bMatch;
		 bool bHasRole;
		 int iNextAffinityMemberID;
	
		 if (oRoleInfoDataReader != null)
		 {while (oRoleInfoDataReader.Read ())
		  {iUserID = (int) oRoleInfoDataReader ["UserID"];	  
		   		    
		   for (rvcntr = 0; rvcntr < oRoleIDArrayList.Count; rvcntr ++)
		   {iRoleNum = (int) oRoleIDArrayList [rvcntr];
		    bHasRole = UserHasRoleInAffinity (iUserID, iRoleNum, iAffinityID, 
				userHash, responseBodyArrayList);
		    sCBName = "cbr." + iUserID + "." + iRoleNum;
		    bMatch = false;
			// A linear scan over all posted keys for an exact name match; with U users, R roles
			// and K keys this makes U*R*K comparisons.
			for (int kcntr = 0; kcntr < keyColl.Count; kcntr ++)
			{if (keyColl [kcntr].Equals (sCBName))
			 {bMatch = true;
			 }//end if...
			}//end for...

			// For a checked box a row is inserted only when the user does not already hold the
			// role, so posting an unchanged form adds nothing.
			if (bMatch)
			{bHasRole = UserHasRoleInAffinity (iUserID, iRoleNum, iAffinityID, 
				userHash, responseBodyArrayList);
			 if (! bHasRole)
		     {iNextAffinityMemberID = 
		        GetIdentityForColumnInTable ("AffinityMembers", "AffinityMemberID", userHash, responseBodyArrayList);
				  if (iNextAffinityMemberID == 0)
					iNextAffinityMemberID = 
		              GetIdentityForColumnInTable ("AffinityMembers", "AffinityMemberID", userHash, responseBodyArrayList);
				
			  // Values are given by position as member ID, group ID, role ID, user ID, so the
			  // insert depends on the column order of AffinityMembers.
			  sSQL = "insert into AffinityMembers values (" + iNextAffinityMemberID + 
                    ", " + iAffinityID + ", " + iRoleNum + ", " + iUserID + ")";
			  iKeyReturnVal = SubmitSQLExecuteNonQuery (sSQL, userHash);
			  iAddCntr += iKeyReturnVal;
			 }//end if..
			}//end if...
			else
			{sSQL = "delete from AffinityMembers where AffinityID = " + iAffinityID + 
                    " and UserID = " + iUserID + " and AffinityRoleID = " + iRoleNum;
			 iKeyReturnVal = SubmitSQLExecuteNonQuery (sSQL, userHash);
			 iDelCntr += iKeyReturnVal;
			}//end else...
		   }//end for..
		  }//end while...
		  oRoleInfoDataReader.Close ();
		 }//end if...

		 // The results page shows a heading, a label and value row for the added total and another
		 // for the rescinded total, then the management and generic menus.
		 BeginHtmlAffinityBoundingTableRowAndFirstColumn (userHash, responseBodyArrayList);
		 AppendHtmlHeadingWithStyle (sAffinityTitle, 1, "AffinityBoundingTable", userHash,
				responseBodyArrayList);
		 
		 BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);

		 BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);

		 string sLine = "<span class=\"" + "AffinityHeading3" + "\">" + 
			"Results of Assigning Roles to Users in This Group" + 
			"</span>";
		 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		 
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 
		 BeginHtmlRowWithStyle ("AffinityDialog", userHash, responseBodyArrayList);
		 BeginHtmlColumnWithStyle ("AffinityDialogCenter", userHash, responseBodyArrayList);
		 BeginHtmlAffinityDialogInnerTableRowAndFirstColumnRight (userHash, responseBodyArrayList);

 		 sLine = "Number of New Roles Assigned:";
		 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);

		 BeginHtmlColumnWithStyle ("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
		 sLine = "" + iAddCntr;
		 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

		 BeginHtmlRowWithStyle ("AffinityDialog", userHash, responseBodyArrayList);
		 BeginHtmlColumnWithStyle ("AffinityDialogRight", userHash, responseBodyArrayList);

 		 sLine = "Number of Prior Roles Rescinded:";
		 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);

		 BeginHtmlColumnWithStyle ("AffinityDialogLeft", userHash, responseBodyArrayList);
		 sLine = "" + iDelCntr;
		 AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);

		 ConcludeHtmlAffinityDialogInnerTableRowAndColumn (userHash, responseBodyArrayList);
		 ConcludeHtmlAffinityDialogInnerTableRowAndColumn (userHash, responseBodyArrayList);
		 ConcludeHtmlAffinityDialogTableRowAndColumn (userHash, responseBodyArrayList);
		 
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 		 
		 BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
		 BeginHtmlColumnWithStyle ("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
		 
		 DisplayManageAffinityGenericWhatToDoMenu (true, userHash, responseBodyArrayList);
		 
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 
		 BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		 BeginHtmlColumnWithStyle ("AffinityDialogInnerLeft", userHash, responseBodyArrayList);

		 DisplayCurrentAffinityGenericWhatToDoMenu 
			(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

		 ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);
		 
		 AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar,
			 responseBodyArrayList);
		}
//-----------------------------
         public bool DoesAffinityRoleHavePrivilege (string sAffinityRoleID, int iPrivilegeTypeCode, 
            Hashtable userHash, ArrayList responseBodyArrayList)
		 {bool bReturnFlag = false;
		  // Returns true when AffinityPrivileges has a row for this role and privilege code; a
		  // role ID that does not parse as an integer returns false without running a query.
		  int iAffinityRoleID;
		  if (! int.TryParse (sAffinityRoleID, out iAffinityRoleID)) return bReturnFlag;
		  string sSQL = "select * from AffinityPrivileges where AffinityRoleID = " + 
                iAffinityRoleID + " and privilegecode = " + iPrivilegeTypeCode;
		  // Any non-null result from SubmitSqlExecuteScalar is taken to mean a matching row
		  // exists; its contents are not read.
		  object oTest = SubmitSqlExecuteScalar (sSQL, userHash);

		  if (oTest != null) 
			bReturnFlag = true;
		  
		  return bReturnFlag;
		 }//end method...
//-----------------------------
        public bool DoesUserHaveAffinityRole (string sUserID, int iAffinityRoleID, 
            Hashtable userHash, ArrayList responseBodyArrayList)
		 {bool bReturnFlag = false;
		  // Returns true when the user holds the role in any group, since the query filters by
		  // user and role but not by AffinityID; a user ID that does not parse as an integer
		  // returns false without a query.
		  int iUserID;
		  if (! int.TryParse (sUserID, out iUserID)) return bReturnFlag;
		  string sSQL = "select * from AffinityMembers where UserID = " + 
                iUserID + " and AffinityRoleID = " + iAffinityRoleID;
		  object oTest = SubmitSqlExecuteScalar (sSQL, userHash);
		  if (oTest != null) 
			bReturnFlag = true;
		  
		  return bReturnFlag;
		 }//end method...
//-----------------------------
        public void DisplayEnterAffinityMenu (bool bJumpInIfOnlyOneExists, 
            bool bDisplayAffinityManagementMenu, bool bDisplayAffinityGenericMenu,  
            Hashtable userHash, ArrayList responseBodyArrayList)
		{string sLine = "";

		 // Shows the groups of the current cluster this user may enter as links, or a welcome
		 // message when there are none; with bJumpInIfOnlyOneExists and exactly one allowed group
		 // it calls EnterAffinity instead. A course ID of 0 shows the not-connected error and
		 // stops.
		 int iCourseID = (int) userHash ["Course"];
		 if (iCourseID == 0) 
		 {DisplayCourseNotConnectedError (userHash, responseBodyArrayList);
		  return;
		 }//end if...

		 int iUserID = (int) userHash ["ID"];
		 int iUserLevel = (int) userHash ["Level"];
		 // All four lists start empty because getAllowableAffinityIDsAndTitlesIntoArrayLists
		 // appends to them; the first pair gets every titled group, the second pair only those
		 // this user may enter.
		 ArrayList oAffinityIDArrayList = new ArrayList ();
		 ArrayList oAffinityTitleArrayList = new ArrayList ();
		 ArrayList oUserAllowedAffinityIDArrayList = new ArrayList ();
		 ArrayList oUserAllowedAffinityTitleArrayList = new ArrayList ();

		 getAllowableAffinityIDsAndTitlesIntoArrayLists (iCourseID, iUserID, iUserLevel,
			 oAffinityIDArrayList, oAffinityTitleArrayList, oUserAllowedAffinityIDArrayList,
			 oUserAllowedAffinityTitleArrayList, userHash, responseBodyArrayList); 
		  
		 if (oUserAllowedAffinityTitleArrayList.Count == 0)
		 {BeginHtmlAffinityBoundingTableRowAndFirstColumn (userHash, responseBodyArrayList);
		
		  AppendHtmlHeadingWithStyle ("Welcome to the Groups", 1, "AffinityBoundingTable", userHash,
				responseBodyArrayList);
			
		  AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Groups enable you to participate in focused", 
			 false, responseBodyArrayList);
		  AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "discussions and share documents to which you have been provided access.", 
			 false, responseBodyArrayList);
		  AppendHtmlBreak (responseBodyArrayList);

		  // Levels below 5 see "no groups yet" and levels 5 and up see "none you can enter"; since
		  // every titled group is allowed for levels below 4, an empty list for them means the
		  // cluster has no titled groups.
		  if (iUserLevel < 5)
		  AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>This channel, however, has no groups yet. ", false, 
			 responseBodyArrayList);

 		  else
		  {AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>This channel, however, does not have any groups that you can", false, 
			   responseBodyArrayList);
  		   AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "enter right now.  In the future, if your moderator sets up", false, 
			  responseBodyArrayList);
           AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a group for you, its name will appear here. ",
			  false, responseBodyArrayList);
		  }//end else...
		  			
		  AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please scroll down for other options available to you now.",
			  false, responseBodyArrayList);		  
		  AppendHtmlBreak (responseBodyArrayList);
		 }//end if...
		 else
		 {if (oUserAllowedAffinityTitleArrayList.Count == 1)
		  {if (bJumpInIfOnlyOneExists)
		   {int iTargetIndex = (int) oUserAllowedAffinityIDArrayList [0];
		    EnterAffinity (iTargetIndex.ToString(), userHash, responseBodyArrayList);
		    return;
		   }//end if...
		  }//end if...

		  BeginHtmlAffinityBoundingTableRowAndFirstColumn (userHash, responseBodyArrayList);		  
		  BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);  
		  BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);			  
		
		  AppendHtmlHeadingWithStyle ("Welcome to the Groups", 1, "AffinityBoundingTable", userHash,
				responseBodyArrayList);
			
		  AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Welcome to the groups, which enable you to participate in focused", 
			 false, responseBodyArrayList);
		  AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "discussions and share documents to which you have been provided access.", 
			 false, responseBodyArrayList);
		  
		  AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>The following list shows the names of the groups available to you now.", 
			 false, responseBodyArrayList);
          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the name of a group to enter it.", 
			 false, responseBodyArrayList);

		  // The welcome column and row are closed so the list can open in a new row of its own.
		  ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		  ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

		  BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		  BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
  		  BeginHtmlTableWithStyle ("AffinityOrderedListFrame", userHash, responseBodyArrayList);
  		  BeginHtmlRowWithStyle ("AffinityOrderedListFrame", userHash, responseBodyArrayList);
		  BeginHtmlColumnWithStyle ("AffinityOrderedListFrame", userHash, responseBodyArrayList);
		  BeginHtmlOrderedListWithStyle ("AffinityOrderedList", userHash, responseBodyArrayList);
 
		  int iAffinityID;	
		  for (int iCntr1 = 0; iCntr1 < oUserAllowedAffinityTitleArrayList.Count; iCntr1 ++)
		  {iAffinityID = (int) oUserAllowedAffinityIDArrayList [iCntr1];
		   // Each entry links to Default.aspx?EnterAffinity.<id> after c.sMyIPAddress, so group 12
		   // gets "/Default.aspx?EnterAffinity.12"; the title text passes through
		   // ConvertHtmlHexCodesToChars.
		   sLine = @"<li><a class=""AffinityOrderedList"" href=""" + 
                    c.sMyIPAddress + 
                    "/Default.aspx?EnterAffinity." + iAffinityID + @""">" +
					ConvertHtmlHexCodesToChars ((string) oUserAllowedAffinityTitleArrayList [iCntr1], false) + 
					"</a></li>";
		   AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
		  }//end for...

		  EndHtmlOrderedListWithStyle ("AffinityOrdered", userHash, responseBodyArrayList);

		  ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		  ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		  ConcludeHtmlTableWithStyle (userHash, responseBodyArrayList);
		 }//end else...

		 // Each optional menu closes the current column and row and opens a new bounding row for
		 // itself, so the menus stack below the list.
		 if (bDisplayAffinityManagementMenu)
		 {ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		  ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
  		  BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
		  BeginHtmlColumnWithStyle ("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
		  DisplayManageAffinityGenericWhatToDoMenu (false, userHash, responseBodyArrayList);
		 }//end if...

		 if (bDisplayAffinityGenericMenu)
		 {ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		  ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
  		  BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
		  BeginHtmlColumnWithStyle ("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
		  DisplayCurrentAffinityGenericWhatToDoMenu 
			(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
		 }//end if...
		 
		 // These calls close three levels of columns, rows and tables and then the bounding table,
		 // unwinding what the branches above opened.
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlTableWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlTableWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlTableWithStyle (userHash, responseBodyArrayList);
		 ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);
		 AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar,
			 responseBodyArrayList);
		}//end method DisplayEnterAffinityMenu...	
//-------------------------------
         public void getAllowableAffinityIDsAndTitlesIntoArrayLists (int intCourseID, int intUserID, 
            int intUserLevel, ArrayList affinityIDArrayList, ArrayList affinityTitleArrayList, 
            ArrayList userAllowedAffinityIDArrayList, ArrayList userAllowedAffinityTitleArrayList, 
            Hashtable userHash, ArrayList responseBodyArrayList)
		 {int iAffinityClusterID = GetIDofCurrentAffinityCluster (userHash, responseBodyArrayList);
		  int iAffinityID = -1;
		  string sAffinityTitle = "";
		  string sTimeCreated = "";

		  // Groups come in title order; a group whose trimmed title is empty is skipped, and its
		  // ID is added only together with its title, so both lists keep matching indexes.
		  string sSQL = "select * from affinityindex where AffinityClusterID = " + iAffinityClusterID + 
			  " order by title";
		  SqlDataReader oAffinityDataReaderObject = 
				SubmitSqlExecuteReader (sSQL, true, userHash);
		  if (oAffinityDataReaderObject != null)
		  {while (oAffinityDataReaderObject.Read ())
		   {iAffinityID = (int) oAffinityDataReaderObject ["AffinityID"];
            sTimeCreated = (string) oAffinityDataReaderObject ["TimeCreated"];
            if (sTimeCreated != null) sTimeCreated = sTimeCreated.Trim ();
		    else sTimeCreated = "";
		    sAffinityTitle = (string) oAffinityDataReaderObject ["Title"];
		    if (sAffinityTitle != null) sAffinityTitle = sAffinityTitle.Trim ();
		    else sAffinityTitle = "";
		    if (sAffinityTitle.Length > 0) 
		    {affinityTitleArrayList.Add (sAffinityTitle);
		     affinityIDArrayList.Add (iAffinityID);
		    }//end if...
           }//end while...
		   oAffinityDataReaderObject.Close ();
		  }//end if...

		  bool bStillPossible = false;
		  object oTest;

		  for (int iCntr = 0; iCntr < affinityIDArrayList.Count; iCntr ++)
		  {iAffinityID = (int) affinityIDArrayList [iCntr];
		   if (intUserLevel < 4)
		    {userAllowedAffinityIDArrayList.Add ((int) affinityIDArrayList [iCntr]);
		     userAllowedAffinityTitleArrayList.Add ((string) affinityTitleArrayList [iCntr]);
		    }//end if...
		   else
		   {//See if on an enrolled roster:
		    // bStillPossible stays true while no reason to allow the group has been found; the
		    // first check that finds a row sets it false and the later checks are skipped, so each
		    // group costs at most three queries.
		    bStillPossible = true;
		    // Any AffinityMembers row for this group and user, whatever its role, is enough to
		    // allow entry.
		    sSQL = "select * from AffinityMembers where AffinityID = " + iAffinityID + " and UserID = " + 
				intUserID;
            oTest = SubmitSqlExecuteScalar (sSQL, userHash);
		    if (oTest != null) bStillPossible = false;		    
		   
 		    if (bStillPossible)
		    {sSQL = "select * from AffinityProperties where AffinityID = " + iAffinityID + 
                " and (PropertyID = " + c.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE + 
				    " or (PropertyID = " + c.AFFINITY_PROPERTY_ALL_ON_ROSTER_CAN_BROWSE_WITHOUT_BELONGING + 
				    " and Setting = 'Yes'))";
		     oTest = SubmitSqlExecuteScalar (sSQL, userHash);
		     if (oTest != null) bStillPossible = false;
		    }//end if...
		
		    if (bStillPossible)
		    {sSQL = "select * from AffinityIndex where AffinityID = " + iAffinityID + " and OwnerID = " + intUserID;
		     oTest = SubmitSqlExecuteScalar (sSQL, userHash);
		     if (oTest != null) bStillPossible = false;
		    }//end if...

		    // False here means one of the checks found a row, so the group is allowed; a level-5
		    // user who owns group 9 but has no membership row fails the first two checks and is
		    // allowed by the third.
		    if (! bStillPossible)
		    {userAllowedAffinityIDArrayList.Add ((int) affinityIDArrayList [iCntr]);
		     userAllowedAffinityTitleArrayList.Add ((string) affinityTitleArrayList [iCntr]);
		    }//end if...
		   }//end else...
		  }//end for...
		 }//end method
//------------------------
	}//end class ...
}//end ns...
