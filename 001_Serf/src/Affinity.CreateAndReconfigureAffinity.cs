/*
 * Creates, reconfigures and offers to edit affinities (groups) inside the current affinity
 * cluster, reading posted form fields from the HttpRequest stored in userHash under "HttpRequest".
 * Each public method checks its input, writes to the database through the SQL helper methods, and
 * then appends HTML to responseBodyArrayList with paired Begin/Conclude table helpers that nest
 * bounding, dialog and inner tables. Creation copies the cluster's default properties onto the new
 * affinity. Reconfiguration writes each posted property and then syncs the role checkboxes against
 * the cluster's AffinityRolesIndex rows. When input is blank or a write reports no rows, the
 * method appends one feedback message in place of the full page.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Serf 
{
    public partial class Affinity : Utility
    { 
        /// <summary>
        /// Builds a new affinity from the posted Title and OwnerID. It rejects a blank title,
        /// rejects a title already used in the current cluster, allocates an AffinityID, inserts
        /// the row, copies six cluster default properties onto it, and then renders a confirmation
        /// page with links and menus. Any step that stops early returns after appending only a
        /// feedback message.
        /// </summary>
        public void CreateAffinity(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The cast assumes the caller stored the current HttpRequest under this key before
            // dispatching here.
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];

            string sTitle = Request["Title"];
            string sOwnerID = Request["OwnerID"];

            // A missing or empty Title ends the request before any database access. CompareTo("")
            // is an exact comparison, so a title made only of spaces passes this check.
            if (
                sTitle == null ||
                sTitle.CompareTo("") == 0
            )
            {
                AppendHtmlTotalAffinityFeedbackMessage("Group Not Created", "The group was not created because of a blank", "not completed on the Group Creation page.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // This one cluster ID scopes the duplicate check, the inserted row and the lookup of
            // default properties below.
            int iAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            // The title goes through the same ConvertCriticalCharsToHtmlHexCodes conversion used
            // in the insert, so the comparison is made against the form in which titles are
            // stored.
            string sQuery = "select AffinityID from AffinityIndex where " +
            "AffinityClusterID = " + iAffinityClusterID + " and Title = '" +
            ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";

            // Any non-null scalar means a row with this title already exists in this cluster.
            // Titles in other clusters do not block creation.
            if (SubmitSqlExecuteScalar(sQuery, userHash) != null)
            {
                // The title is HTML-encoded before it is echoed back into the page.
                AppendHtmlTotalAffinityFeedbackMessage(
                    "Group Not Created", 
                    "The group \"" + HttpUtility.HtmlEncode(sTitle) + "\"", 
                    "was not created because it already exists in the current affinity cluster.",
                    "",
                    "The title of each affinity must be unique within its cluster.",
                    userHash, 
                    responseBodyArrayList
                );
                return; 
            }

            // A result of 0 is retried exactly once. If the second call also returns 0, that value
            // is used as the new AffinityID.
            int iAffinityID = GetIdentityForColumnInTable("AffinityIndex", "AffinityID", userHash, responseBodyArrayList);
            if(iAffinityID == 0)
            {
                iAffinityID = GetIdentityForColumnInTable("AffinityIndex", "AffinityID", userHash, responseBodyArrayList);
            }

            // Supplies the creation timestamp that fills the fourth position of the insert below.
            JavaDate javaDate = new JavaDate();

            int iOwnerID;
            int iResult = 0;
            // If OwnerID is missing or not an integer, no insert runs, iResult stays 0, and the
            // method falls through to the error message at the end.
            if (int.TryParse(sOwnerID, out iOwnerID))
            {
                // The insert lists no column names, so the values must follow the table's column
                // order: AffinityID, OwnerID, AffinityClusterID, timestamp, Title.
                sQuery = "insert into AffinityIndex values (" +
                    iAffinityID + ", " + iOwnerID + ", " +
                    iAffinityClusterID + ", '" +
                    javaDate.getTime() + "', '" +
                    ConvertCriticalCharsToHtmlHexCodes(sTitle) + "')";

                // The returned count decides the branch below. Zero leads to the "An error has
                // occurred" message.
                iResult = SubmitSQLExecuteNonQuery(sQuery, userHash);
            }

            if (iResult != 0)
            {
                // Get the default properties.

                string sDefaultValueOfProperty = GetValueOfAffinityClusterProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomMenuBar, iAffinityClusterID.ToString(), userHash, responseBodyArrayList);
                // Each pair reads a cluster-level default and stores it as a property of the new
                // affinity. The same constant identifies the property on both sides, so the new
                // affinity starts with the cluster's menu bar, banner, sidebars, control panel and
                // trailer.
                SetValueOfAffinityProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomMenuBar, iAffinityID.ToString(), sDefaultValueOfProperty, userHash, responseBodyArrayList);

                sDefaultValueOfProperty = GetValueOfAffinityClusterProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomBanner, iAffinityClusterID.ToString(), userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomBanner, iAffinityID.ToString(), sDefaultValueOfProperty, userHash, responseBodyArrayList);

                sDefaultValueOfProperty = GetValueOfAffinityClusterProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomLeftSidebar, iAffinityClusterID.ToString(), userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomLeftSidebar, iAffinityID.ToString(), sDefaultValueOfProperty, userHash, responseBodyArrayList);

                sDefaultValueOfProperty = GetValueOfAffinityClusterProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomRightSidebar, iAffinityClusterID.ToString(), userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomRightSidebar, iAffinityID.ToString(), sDefaultValueOfProperty, userHash, responseBodyArrayList);

                sDefaultValueOfProperty = GetValueOfAffinityClusterProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomControlPanel, iAffinityClusterID.ToString(), userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomControlPanel, iAffinityID.ToString(), sDefaultValueOfProperty, userHash, responseBodyArrayList);

                sDefaultValueOfProperty = GetValueOfAffinityClusterProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomTrailer, iAffinityClusterID.ToString(), userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_CLUSTER_PROPERTY_Default_CustomTrailer, iAffinityID.ToString(), sDefaultValueOfProperty, userHash, responseBodyArrayList);




                // The page heading shows the cluster's title, not the new affinity's title.
                string sAffinityClusterTitle = GetAffinityClusterTitle(
                    iAffinityClusterID.ToString(), userHash, responseBodyArrayList
                );

                // Opens the outer bounding table. The dialog table and inner table opened next
                // must be closed in reverse order further down.
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                AppendHtmlHeadingWithStyle(
                 sAffinityClusterTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList
                );

                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                // The heading span is raw HTML passed straight to AppendHtmlText.
                string sMessage = "<span class=\"AffinityHeading3\">Affinity Created</span>";
                AppendHtmlText(
                        "", c.SCREENTEXTCOLOR, userHash, sMessage,
                        false, responseBodyArrayList
                );

                // Closes the first inner column and row so that the message and the links each go
                // in a row of their own.
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                AppendHtmlText(
                    "", c.SCREENTEXTCOLOR, userHash, "The group was created as you requested.",
                    false, responseBodyArrayList
                );

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

                // Builds the two follow-up links from c.sMyIPAddress. For example, iAffinityID 42
                // produces an enter link ending in "/Default.aspx?EnterAffinity.42".
                sMessage = "You can <a class=\"AffinityDialogInnerTable\" href=\"" +
                    c.sMyIPAddress + 
                    "/Default.aspx?EnterAffinity." +
                    iAffinityID + 
                    "\">enter this affinity</a>, <a class=\"AffinityDialogInnerTable\" href=\"" +
                    c.sMyIPAddress + 
                    "/Default.aspx?CreateAffinity\">create another affinity</a>, or scroll down for other options.";

                AppendHtmlText(
                    "", c.SCREENTEXTCOLOR, userHash, 
                        sMessage,
                    false, responseBodyArrayList
                );
            
                // Unwinds the inner table, then the dialog table, then the bounding column and
                // row, before the menus are added in new bounding rows.
                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                // The management menu sits in its own row beneath the dialog.
                DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

                // Shows the current affinity's menu in two columns, and then closes the bounding
                // table.
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                // Adds the user-type and level options after the bounding table has been closed.
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                // Reached when OwnerID did not parse or the insert reported zero rows. No default
                // properties are copied in that case.
                string sExplanation = "";
                    sExplanation = "The group \"" + HttpUtility.HtmlEncode(sTitle) +
                        "\" was not created.";

                AppendHtmlTotalAffinityFeedbackMessage("Group Not Created", "An error has occurred.", sExplanation, "",
                    "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Applies a posted reconfiguration form to an existing affinity. It updates OwnerID and
        /// Title in AffinityIndex, writes every posted property, normalizes the seven yes/no
        /// checkboxes, and adds or removes "everyone on roster has this role" properties to match
        /// the role checkboxes. It then reports how many role rows were added and removed.
        /// </summary>
        public void ReconfigureAffinity(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];

            string sAffinityID = Request["AffinityID"];
            string sTitle = Request["Title"];
            string sOwnerID = Request["OwnerID"];
            string sConferenceID = Request["CourseID"];
            string sCommunity = Request["Community"];
            string sCustomMenuBar = Request["CustomMenuBar"];
            string sCustomBanner = Request["CustomBanner"];
            string sCustomLeftSidebar = Request["CustomLeftSidebar"];
            string sCustomRightSidebar = Request["CustomRightSidebar"];
            string sCustomControlPanel = Request["CustomControlPanel"];
            string sCustomTrailer = Request["CustomTrailer"];
            string sNonsubscribersCanRead = Request["NonsubscribersCanRead"];
            string sNonsubscribersCanSeeCommunityMenuWelcome = Request["NonsubscribersCanSeeCommunityMenuWelcome"];
            string sDiscussionsAreThreaded = Request["DiscussionsAreThreaded"];
            string sAutolaunchSoleGroup = Request["AutolaunchSoleGroup"];
            string sDisableLibraries = Request["DisableLibraries"];
            string sDisableEzines = Request["DisableEzines"];
            string sDisableEmail = Request["DisableEmail"];
            string sEntryPoint = Request["EntryPoint"];
            string sDiscussionGroupIcon = Request["DiscussionGroupIcon"];
            string sTopicIcon = Request["TopicIcon"];
            string sSubtopicIcon = Request["SubtopicIcon"];
            string sReplyIcon = Request["ReplyIcon"];

            // The same blank-title guard as in creation. Nothing is written when the title is
            // missing or empty.
            if (
                sTitle == null ||
                sTitle.CompareTo("") == 0
            )
            {
                AppendHtmlTotalAffinityFeedbackMessage("Group Not Modified", "The group was not created because of a blank", "not completed on the Reconfigure Group page.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sQuery = "";
            int iOwnerID;
            int iAffinityIDValue;
            int iResult = 0;

            // Both OwnerID and AffinityID must parse as integers. Otherwise iResult stays 0 and
            // neither the update nor any property write happens.
            if (int.TryParse(sOwnerID, out iOwnerID) && int.TryParse(sAffinityID, out iAffinityIDValue))
            {
                // The title is stored in converted form here, matching how CreateAffinity stores
                // titles.
                sQuery = "update AffinityIndex set OwnerID = " + iOwnerID + ", Title = '" +
                    ConvertCriticalCharsToHtmlHexCodes(sTitle) + "' where AffinityID = " + iAffinityIDValue;

                iResult = SubmitSQLExecuteNonQuery(sQuery, userHash);
            }

            // Property writes run only after the update reports a nonzero count, so an AffinityID
            // with no matching row changes nothing else. The calls below pass the raw sAffinityID
            // string, which parsed as an integer above.
            if (iResult != 0)
            {
                // Update the properties of this affinity.

                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_Community, sAffinityID, sCommunity, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_EntryPoint, sAffinityID, sEntryPoint, userHash, responseBodyArrayList);

                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_CustomMenuBar, sAffinityID, sCustomMenuBar, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_CustomBanner, sAffinityID, sCustomBanner, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_CustomLeftSidebar, sAffinityID, sCustomLeftSidebar, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_CustomRightSidebar, sAffinityID, sCustomRightSidebar, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_CustomControlPanel, sAffinityID, sCustomControlPanel, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_CustomTrailer, sAffinityID, sCustomTrailer, userHash, responseBodyArrayList);
                // A browser leaves an unchecked checkbox out of the post, so its value is null.
                // The comparison is exact and case-sensitive, so "Yes" is stored as "Yes" while
                // null, "yes" or "on" are all stored as "No". The same rule is repeated for each
                // of the seven flags below.
                if(sNonsubscribersCanRead == null || !sNonsubscribersCanRead.Equals("Yes"))//Include no because the Web designer can delete a value from a checkbox
                {
                    sNonsubscribersCanRead = "No";
                }
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_ALL_ON_ROSTER_CAN_BROWSE_WITHOUT_BELONGING, sAffinityID, sNonsubscribersCanRead, userHash, responseBodyArrayList);
                if(sNonsubscribersCanSeeCommunityMenuWelcome == null || !sNonsubscribersCanSeeCommunityMenuWelcome.Equals("Yes"))//Include no because the Web designer can delete a value from a checkbox
                {
                    sNonsubscribersCanSeeCommunityMenuWelcome = "No";
                }
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_NON_SUBSCRIBERS_CAN_SEE_COMMUNITY_WELCOME, sAffinityID, sNonsubscribersCanSeeCommunityMenuWelcome, userHash, responseBodyArrayList);
                if(sDiscussionsAreThreaded == null || !sDiscussionsAreThreaded.Equals("Yes"))//Include no because the Web designer can delete a value from a checkbox
                {
                    sDiscussionsAreThreaded = "No";
                }
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_DISCUSSIONS_ARE_THREADED, sAffinityID, sDiscussionsAreThreaded, userHash, responseBodyArrayList);
                if(sAutolaunchSoleGroup == null || !sAutolaunchSoleGroup.Equals("Yes"))//Include no because the Web designer can delete a value from a checkbox
                {
                    sAutolaunchSoleGroup = "No";
                }
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_AUTOLAUNCH_SOLE_GROUP, sAffinityID, sAutolaunchSoleGroup, userHash, responseBodyArrayList);
                if(sDisableLibraries == null || !sDisableLibraries.Equals("Yes"))//Include no because the Web designer can delete a value from a checkbox
                {
                    sDisableLibraries = "No";
                }
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_DISABLE_LIBRARIES, sAffinityID, sDisableLibraries, userHash, responseBodyArrayList);
                if(sDisableEzines == null || !sDisableEzines.Equals("Yes"))//Include no because the Web designer can delete a value from a checkbox
                {
                    sDisableEzines = "No";
                }
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_DISABLE_EZINES, sAffinityID, sDisableEzines, userHash, responseBodyArrayList);
                if(sDisableEmail == null || !sDisableEmail.Equals("Yes"))//Include no because the Web designer can delete a value from a checkbox
                {
                    sDisableEmail = "No";
                }
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_DISABLE_EMAIL, sAffinityID, sDisableEmail, userHash, responseBodyArrayList);
                // The four icon settings are passed through unchanged, like the text properties
                // above.
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_DiscussionGroupIcon, sAffinityID, sDiscussionGroupIcon, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_TopicIcon, sAffinityID, sTopicIcon, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_SubtopicIcon, sAffinityID, sSubtopicIcon, userHash, responseBodyArrayList);
                SetValueOfAffinityProperty(
                    c.AFFINITY_PROPERTY_ReplyIcon, sAffinityID, sReplyIcon, userHash, responseBodyArrayList);

//Handle all reconfiguring of roles, starting here.
//Go get the roles checkbox results

                int iRoleCheckboxesToggleOnCount = 0;
                // Both counters add up the row counts reported by the inserts and deletes below.
                // They are shown on the result page as new roles assigned and prior roles
                // rescinded.
                int iRoleCheckboxesToggleOffCount = 0;

                // Role checkboxes are posted with names of the form "cbr.<AffinityRoleID>". Only
                // checked boxes appear among these keys.
                NameObjectCollectionBase.KeysCollection optionsCollectionRoles = Request.Form.Keys;

//Get all the roles
                int iAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

                // Every role defined for the current cluster is visited, whether or not its
                // checkbox was posted. The ordering affects only the processing order.
                sQuery = "select * from AffinityRolesIndex where AffinityClusterID = " + iAffinityClusterID + 
                            " order by Title";
                SqlDataReader objectReader;
                // If the reader is null, no roles are changed, both counters stay 0, and the page
                // still reports success.
                objectReader = SubmitSqlExecuteReader(sQuery, true, userHash); 
                if(objectReader != null)
                {
                    while(objectReader.Read())
                    {
                        string sTitleOfRole = (string)objectReader["Title"];
                        if(sTitleOfRole != null)
                            sTitleOfRole = sTitleOfRole.Trim();
                        else
                            sTitleOfRole = "";

                        int iIDOfRole = (int)objectReader["AffinityRoleID"];

                        // Tells whether this affinity already holds the roster-wide property for
                        // this role. Knowing this prevents a second identical row when the box
                        // stays checked.
                        bool bIsPropertyPerson = AffinityPropertyGivesRoleToEveryUserOnRoster(iIDOfRole, System.Convert.ToInt32(sAffinityID), userHash, responseBodyArrayList);

//Find this checkbox
                        String sCB = "cbr." + iIDOfRole;
                        // Scans every posted key for an exact match. For example, role 7 is looked
                        // for as "cbr.7", so "cbr.70" does not match it.
                        Boolean found = false;
                        for (int i = 0; i < optionsCollectionRoles.Count; i++)
                        {
                            if (optionsCollectionRoles[i].Equals(sCB))
                            {
                                found = true;
                            }
                        }
                        if(found)//Turned on
                        {
                            // A role that is checked and already assigned adds nothing, so
                            // resubmitting an unchanged form reports 0 new roles.
                            if(!bIsPropertyPerson)
                            {
                                // iResult is reused first as the new AffinityPropertyID, with one
                                // retry on 0 as for AffinityID, and then overwritten by the
                                // insert's row count.
                                iResult = GetIdentityForColumnInTable("AffinityProperties", "AffinityPropertyID", userHash, responseBodyArrayList);
                                if(iResult == 0)
                                {
                                    iResult = GetIdentityForColumnInTable("AffinityProperties", "AffinityPropertyID", userHash, responseBodyArrayList);
                                }

                                // The role ID is stored in the Setting column as a quoted string.
                                // The delete below matches the same quoted form.
                                sQuery = "insert into AffinityProperties values (" +
                                    iResult + ", " + sAffinityID + ", " +
                                    c.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE + ", '" +
                                    iIDOfRole + "')";

                                iResult = SubmitSQLExecuteNonQuery(sQuery, userHash);
                                iRoleCheckboxesToggleOnCount += iResult;
                            }
                        }
                        else//Turned off
                        { 
                            // Runs for every unchecked role even when no such property exists. In
                            // that case zero rows are affected, so the off counter counts only the
                            // rows actually removed.
                            sQuery = "delete from AffinityProperties where AffinityID = " + sAffinityID + 
                                     " and PropertyID = " + c.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE +
                                     " and Setting = '" + iIDOfRole + "'";

                            iResult = SubmitSQLExecuteNonQuery(sQuery, userHash);     
                            iRoleCheckboxesToggleOffCount += iResult;
                        }
                    }//Of while(objectReader.Read())
                    // The reader is closed only after every role row has been read.
                    objectReader.Close();
                }//Of if(objectReader != null)








                // Unlike the creation page, this heading shows the affinity's own title,
                // HTML-encoded, rather than the cluster title.
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                AppendHtmlHeadingWithStyle(
                 HttpUtility.HtmlEncode(sTitle), 1, "AffinityBoundingTable", userHash, responseBodyArrayList
                );
 
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                string sMessage = "<span class=\"AffinityHeading3\">Affinity Reconfigured</span>";
                AppendHtmlText(
                        "", c.SCREENTEXTCOLOR, userHash, sMessage,
                        false, responseBodyArrayList
                );

                // Closes the inner column and row opened by the Centered helper before the message
                // row is added.
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

  
                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

                AppendHtmlText(
                    "", c.SCREENTEXTCOLOR, userHash, "The group was reconfigured as you requested.<br>&nbsp;",
                    true, responseBodyArrayList
                );

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                // A nested two-column table holds the role counts, with the labels in a
                // right-aligned column and the numbers in a left-aligned column.
                BeginHtmlTableWithStyle("AffinityDialog", userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);

                BeginHtmlColumnWithStyle("AffinityDialogRight", userHash, responseBodyArrayList);
                    sMessage = "Number of New Roles Assigned:";
                    AppendHtmlText(
                        "", c.SCREENTEXTCOLOR, userHash, sMessage,
                        false, responseBodyArrayList
                    );
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
                    // Converts the counter to text by concatenation. For example, checking two new
                    // roles and unchecking one assigned role shows 2 here and 1 in the second row.
                    sMessage = "" + iRoleCheckboxesToggleOnCount;
                    AppendHtmlText(
                        "", c.SCREENTEXTCOLOR, userHash, sMessage,
                        false, responseBodyArrayList
                    );
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);

                BeginHtmlColumnWithStyle("AffinityDialogRight", userHash, responseBodyArrayList);
                    sMessage = "Number of Prior Roles Rescinded:";
                    AppendHtmlText(
                        "", c.SCREENTEXTCOLOR, userHash, sMessage,
                        false, responseBodyArrayList
                    );
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
                    // This value counts only the rows that the deletes actually removed.
                    sMessage = "" + iRoleCheckboxesToggleOffCount;
                    AppendHtmlText(
                        "", c.SCREENTEXTCOLOR, userHash, sMessage,
                        false, responseBodyArrayList
                    );
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                // Closes the count table, and then unwinds the enclosing inner tables, the dialog
                // table and the bounding column and row.
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
    
                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

                // As on the creation page, the management menu and the current-affinity menu
                // follow in separate bounding rows.
                DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                // Reached when OwnerID or AffinityID did not parse or the update reported zero
                // rows. No properties or roles were changed.
                string sExplanation = "";
                    sExplanation = "The group \"" + HttpUtility.HtmlEncode(sTitle) +
                        "\" was not reconfigured.";

                AppendHtmlTotalAffinityFeedbackMessage("Group Not Reconfigured", "An error has occurred.", sExplanation, "",
                    "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Renders a form that lists the affinities of the current cluster in a dropdown and posts
        /// the choice to the EditThisAffinityWelcome page. It only reads from the database and
        /// writes nothing.
        /// </summary>
        public void DisplayEditAffinityWelcomeMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        { 
            int iAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            string sAffinityClusterTitle = GetAffinityClusterTitle(
                iAffinityClusterID.ToString(), userHash, responseBodyArrayList
            );

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            AppendHtmlHeadingWithStyle(
                sAffinityClusterTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList
            );
 
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // The form opens inside the inner table and stays open until after the submit button,
            // so both the dropdown and the button are inside it.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?EditThisAffinityWelcome", responseBodyArrayList);

            string sMessage = "<span class=\"AffinityHeading3\">Create or Edit a Group Welcome</span>";
            AppendHtmlText(
                    "", c.SCREENTEXTCOLOR, userHash, sMessage,
                    false, responseBodyArrayList
            );
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
       
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // The two AppendHtmlText calls place both halves of the instruction in the same
            // column.
            AppendHtmlText(
                "", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the group in which you want ",
                false, responseBodyArrayList
            );

            AppendHtmlText(
                "", c.SCREENTEXTCOLOR, userHash, "to edit the welcome, then click the Edit Welcome button.",
                false, responseBodyArrayList
            );

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);

            // Restricts the dropdown to affinities in the current cluster. For example, cluster 3
            // gives the condition "AffinityClusterID = 3".
            string sCondition = "AffinityClusterID = " + iAffinityClusterID;

            // The select is named AffinityID; each option takes its value from AffinityID and
            // shows that row's Title. The selected value is what the form submits.
            AppendHtmlDropdownMenuFedFromTable("AffinityID", 1, "AffinityIndex", "", "", "AffinityID", sCondition,
                "", "Title", "", "", "", "", "", "", "", "", 60,
                userHash, responseBodyArrayList
            );

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
  
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);

            // Pressing the button posts the selected AffinityID to the EditThisAffinityWelcome
            // address given above.
            AppendHtmlSubmitButton("Edit Welcome", false, responseBodyArrayList);

            // Closes the form before the dialog tables are unwound, so the menus below lie outside
            // it.
            ConcludeHtmlForm(true, responseBodyArrayList);       


            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // The same management and current-affinity menus as the other pages follow, each in
            // its own row.
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Appends the user-type and level options last, after the bounding table is closed.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
