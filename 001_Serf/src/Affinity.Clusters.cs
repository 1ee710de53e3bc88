/*
 * Creates, reconfigures and lists affinity clusters, and builds the command menu shown after each
 * change. Input comes from the HttpRequest and the user values (ID, Type, Course, Command) stored
 * in userHash. Output is built by appending HTML fragments to responseBodyArrayList through
 * inherited helpers. Creation runs in a fixed order: a duplicate-title check, the cluster row,
 * four roles with their privilege rows, then six layout properties, each keyed by the new cluster
 * ID. New row IDs come from GetIdentityForColumnInTable, and most callers ask again once when it
 * returns zero. Access to a cluster in the dropdown depends on its owner's type, ownership, shared
 * team teaching and the current user's type.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Collections;
using System.Drawing.Imaging;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Handles a create request from the Title, OwnerID and six Custom* fields. It stops with a
        /// feedback message if the title is blank or already used. Otherwise it inserts the cluster
        /// row, and only if that insert reports affected rows does it add the Administrator,
        /// Moderator, Author and Reader roles, their privilege rows and the layout properties. It
        /// then renders either the success page with the options menu or an error message.
        /// </summary>
        public void CreateAffinityCluster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The request is stored in userHash under "HttpRequest"; the indexer looks the name up
            // in the query string, form, cookies and server variables in turn, and yields null
            // when the field is absent.
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sName = Request["Title"];
            string sOwnerID = Request["OwnerID"];

            string sCustomMenuBar = Request["CustomMenuBar"];
            string sCustomBanner = Request["CustomBanner"];
            string sCustomLeftSidebar = Request["CustomLeftSidebar"];
            string sCustomRightSidebar = Request["CustomRightSidebar"];
            string sCustomControlPanel = Request["CustomControlPanel"];
            string sCustomTrailer = Request["CustomTrailer"];

            // Only null or empty titles are caught here; a title of spaces passes and becomes a
            // cluster name.
            if (sName == null || sName.CompareTo("") == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Affinity Cluster Not Created", "The affinity cluster was not created because of a blank", "not completed on the Affinity Cluster Creation page.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The title is run through the same ConvertCriticalCharsToHtmlHexCodes conversion used
            // for the insert below, so the lookup compares against the stored form of the title
            // rather than the raw input.
            string sSQL = "select AffinityClusterID from AffinityClusterIndex where Title = '" + this.ConvertCriticalCharsToHtmlHexCodes(sName) + "'";
            bool bAlreadyExists = false;
            // Any non-null scalar result counts as an existing cluster with this title.
            object objID = this.SubmitSqlExecuteScalar(sSQL, userHash);
            if (objID != null)
            {
                bAlreadyExists = true;
            }

            if (bAlreadyExists)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Affinity Cluster Not Created", "The affinity cluster \"" + HttpUtility.HtmlEncode(sName) + "\"", "was not created because it already exists.", "", "The title must be unique.", userHash, responseBodyArrayList);
                return;
            }

            // A zero result is requested a second time; whatever the second call returns is used
            // as the new cluster ID without further checking.
            int iMaxID = GetIdentityForColumnInTable("AffinityClusterIndex", "AffinityClusterID", userHash, responseBodyArrayList);
            if (iMaxID == 0)
            {
                iMaxID = GetIdentityForColumnInTable("AffinityClusterIndex", "AffinityClusterID", userHash, responseBodyArrayList);
            }

            JavaDate javaDate = new JavaDate();

            int iOwnerID = 0;
            int iRowsAffected = 0;
            // The cluster row is written only when OwnerID parses as an int. For example, OwnerID
            // "abc" leaves iRowsAffected at 0, so no roles or properties are created and the error
            // branch below reports that the cluster was not created.
            if (int.TryParse(sOwnerID, out iOwnerID))
            {
                // The insert names no columns, so the values must follow the table's column order:
                // cluster ID, owner ID, the time from JavaDate.getTime() as a quoted string, and
                // the converted title.
                sSQL = "insert into AffinityClusterIndex values (" + iMaxID + ", " + iOwnerID + ", '" + javaDate.getTime() + "', '" + this.ConvertCriticalCharsToHtmlHexCodes(sName) + "')";
                iRowsAffected = this.SubmitSQLExecuteNonQuery(sSQL, userHash);
            }

            // Roles, privileges and properties depend on the cluster row, so they are created only
            // after that insert reports success.
            if (iRowsAffected != 0)
            {
                //Create Administrator Role

                int iMaxRoleID = GetIdentityForColumnInTable("AffinityRolesIndex", "AffinityRoleID", userHash, responseBodyArrayList);
                if (iMaxRoleID == 0)
                {
                    iMaxRoleID = GetIdentityForColumnInTable("AffinityRolesIndex", "AffinityRoleID", userHash, responseBodyArrayList);
                }

                // Each role row links a new role ID to the new cluster ID (iMaxID). The role's
                // privilege rows below must be written after it, because they use iMaxRoleID.
                sSQL = "insert into AffinityRolesIndex values (" + iMaxRoleID + ", " + iMaxID + ", 'Administrator')";
                this.SubmitSQLExecuteNonQuery(sSQL, userHash);

                // Each call inserts one AffinityPrivileges row pairing a privilege code with this
                // role. The boolean each call returns is ignored, so a failed privilege insert
                // does not stop creation or change the success page.
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_LIST_AFFINITIES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_AFFINITIES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_AFFINITIES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DISPLAY_ROLES_MENU_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_LIST_ROLES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_ROLES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_ROLES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_RECONFIGURE_ROLES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_GIVE_ROLES_PRIVILEGES_IN_THIS_CLUSTER, iMaxRoleID, userHash, responseBodyArrayList);

                // Besides the cluster-level role and affinity privileges above, the Administrator
                // also gets library, page header/trailer and ezine creation and deletion rights.
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_LIBRARY_IN_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_LIBRARY_IN_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_EDIT_AFFINITY_PAGE_HEADERS, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_EDIT_AFFINITY_PAGE_TRAILERS, iMaxRoleID, userHash, responseBodyArrayList);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_EZINE_IN_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_EZINE_IN_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);

                //Create Moderator Role

                iMaxRoleID = GetIdentityForColumnInTable("AffinityRolesIndex", "AffinityRoleID", userHash, responseBodyArrayList);

                // The Moderator role receives a freshly fetched role ID (unlike the Administrator,
                // no retry on zero is made) and is attached to the same cluster.
                sSQL = "insert into AffinityRolesIndex values (" + iMaxRoleID + ", " + iMaxID + ", 'Moderator')";
                this.SubmitSQLExecuteNonQuery(sSQL, userHash);

                // Moderator privileges cover subscriptions, discussion management, library folders
                // and any document, and ezine sending, archiving, folders and documents.
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SUBSCRIBE_USERS_TO_AFFINITY_AND_ASSIGN_ROLES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_UNSUBSCRIBE_USERS_FROM_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_DISCUSSION_IN_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_DISCUSSION_FROM_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_THREAD_FROM_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_REPLACE_MESSAGE_IN_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_FOLDERS_IN_LIBRARIES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_FOLDERS_IN_LIBRARIES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_SUBFOLDERS_IN_LIBRARIES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_SUBFOLDERS_IN_LIBRARIES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_UPLOAD_DOCUMENT_TO_EZINE, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_AUDITION_SENDING_EZINE, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_EMAIL_EZINE_TO_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_ARCHIVE_EZINE_IN_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_EZINE_FROM_AFFINITY, iMaxRoleID, userHash, responseBodyArrayList);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_FOLDERS_IN_EZINES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_FOLDERS_IN_EZINES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_CREATE_SUBFOLDERS_IN_EZINES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_SUBFOLDERS_IN_EZINES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_EZINE, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_EZINE, iMaxRoleID, userHash, responseBodyArrayList);

                //Create Author Role

                iMaxRoleID = GetIdentityForColumnInTable("AffinityRolesIndex", "AffinityRoleID", userHash, responseBodyArrayList);

                // The Author role is created the same way and is limited to posting topics and
                // replies, handling its own documents, and bulk email on the affinity email grid.
                sSQL = "insert into AffinityRolesIndex values (" + iMaxRoleID + ", " + iMaxID + ", 'Author')";
                this.SubmitSQLExecuteNonQuery(sSQL, userHash);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_BEGIN_TOPIC_IN_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_RESPOND_TO_TOPIC_IN_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_UPLOAD_DOCUMENT_TO_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SEND_EMAIL_TO_MANY_ON_AFFINITY_EMAIL_GRID, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SEND_EMAIL_TO_ALL_ON_AFFINITY_EMAIL_GRID, iMaxRoleID, userHash, responseBodyArrayList);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_EZINE, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_EZINE, iMaxRoleID, userHash, responseBodyArrayList);

                //Create Reader Role

                iMaxRoleID = GetIdentityForColumnInTable("AffinityRolesIndex", "AffinityRoleID", userHash, responseBodyArrayList);

                // The Reader role is the last created and holds only listing, reading, sorting,
                // searching, downloading and personal email-flag privileges.
                sSQL = "insert into AffinityRolesIndex values (" + iMaxRoleID + ", " + iMaxID + ", 'Reader')";
                this.SubmitSQLExecuteNonQuery(sSQL, userHash);

                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_LIST_TOPICS_IN_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_READ_TOPIC_IN_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SORT_MESSAGES_BY_DATE_IN_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SORT_MESSAGES_BY_AUTHOR_IN_AFFINITY_DISCUSSION, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_LIST_CONTENTS_OF_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_TOGGLE_MY_EZINE_RECEIVE_VIA_EMAIL_FLAG, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_TOGGLE_MY_DISCUSSION_PARTICIPATE_VIA_EMAIL_FLAG, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_VIEW_AFFINITY_EMAIL_GRID, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_HIDE_ME_FROM_AFFINITY_EMAIL_GRID, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SEARCH_AFFINITY_LIBRARIES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SORT_CONTENTS_BY_DATE_IN_AFFINITY_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SORT_CONTENTS_BY_AUTHOR_IN_AFFINITY_LIBRARY, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SEARCH_AFFINITY_DISCUSSIONS, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_EZINE, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_LIST_CONTENTS_OF_EZINE, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SEARCH_AFFINITY_EZINES, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SORT_CONTENTS_BY_DATE_IN_AFFINITY_EZINE, iMaxRoleID, userHash, responseBodyArrayList);
                this.GiveAffinityPrivilegeToAffinityRole(c.PRIVILEGE_SORT_CONTENTS_BY_AUTHOR_IN_AFFINITY_EZINE, iMaxRoleID, userHash, responseBodyArrayList);

                // The six layout properties are stored against the new cluster ID as a string.
                // Values come straight from the request and may be null when a field was not
                // posted; they are passed through unchanged.
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomMenuBar, iMaxID.ToString(), sCustomMenuBar, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomBanner, iMaxID.ToString(), sCustomBanner, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomLeftSidebar, iMaxID.ToString(), sCustomLeftSidebar, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomRightSidebar, iMaxID.ToString(), sCustomRightSidebar, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomControlPanel, iMaxID.ToString(), sCustomControlPanel, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomTrailer, iMaxID.ToString(), sCustomTrailer, userHash, responseBodyArrayList);
	        }

            // The same row-count test decides the page. A successful cluster insert shows the
            // success page even if a role or privilege insert failed.
            if (iRowsAffected != 0)
            {
                AppendHtmlHeading("Affinity Cluster Created", true, false, 2, userHash, responseBodyArrayList);

                // The HTML helpers open and close nested frames and tables in matched pairs; the
                // Begin/Conclude calls below must stay balanced in reverse order or the page
                // markup will not nest correctly.
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The affinity cluster was created as you requested.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);

                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster Options", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                // The command menu is rendered inside the inner dialog table so it sits under the
                // "Affinity Cluster Options" caption.
                this.DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                // The name is HTML-encoded before it is placed in the message, so characters typed
                // into the title are shown as text rather than markup.
                string sMessage = "";
                sMessage = "The affinity cluster \"" + HttpUtility.HtmlEncode(sName) + "\" was not created.";
                this.AppendHtmlTotalAffinityFeedbackMessage("Affinity Cluster Not Created", "An error has occurred.", sMessage, "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Inserts one row linking a privilege code to a role, with a new row ID from
        /// GetIdentityForColumnInTable that is fetched again once if it is zero. Returns true when
        /// the insert reports one or more affected rows and false otherwise.
        /// </summary>
        public bool GiveAffinityPrivilegeToAffinityRole(int iAffinityPrivilegeCode, int iAffinityRoleID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iMaxID = GetIdentityForColumnInTable("AffinityPrivileges", "AffinityPrivilegeID", userHash, responseBodyArrayList);
            if (iMaxID == 0)
            {
                iMaxID = GetIdentityForColumnInTable("AffinityPrivileges", "AffinityPrivilegeID", userHash, responseBodyArrayList);
            }

            // The insert names no columns, so the values must follow the table's column order:
            // privilege row ID, role ID, privilege code.
            string sSQL = "insert into AffinityPrivileges values (" + iMaxID + ", " + iAffinityRoleID + ", " + iAffinityPrivilegeCode + ")";
            int iRowsAffected = this.SubmitSQLExecuteNonQuery(sSQL, userHash);

            if (iRowsAffected != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Handles a reconfigure request: updates the owner and title of the cluster named by
        /// AffinityClusterID, then rewrites its six layout properties. It renders the same options
        /// page as creation, or an error message when nothing was updated.
        /// </summary>
        public void ReconfigureAffinityCluster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sAffinityClusterID = Request["AffinityClusterID"];
            string sName = Request["Title"];
            string sOwnerID = Request["OwnerID"];
            string sCourseID = Request["CourseID"];

            string sCustomMenuBar = Request["CustomMenuBar"];
            string sCustomBanner = Request["CustomBanner"];
            string sCustomLeftSidebar = Request["CustomLeftSidebar"];
            string sCustomRightSidebar = Request["CustomRightSidebar"];
            string sCustomControlPanel = Request["CustomControlPanel"];
            string sCustomTrailer = Request["CustomTrailer"];

            // As in creation, only a null or empty title is rejected; the message text here is
            // shown as written.
            if (sName == null || sName.CompareTo("") == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Affinity Cluster Not Modified", "The affinity cluster was not created because of a blank", "not completed on the Reconfigure Affinity Cluster page.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int iOwnerID = 0;
            int iAffinityClusterID = 0;
            int iRowsAffected = 0;
            // Both OwnerID and AffinityClusterID must parse as ints. Because && short-circuits, an
            // unparsable OwnerID stops the check before the cluster ID is parsed, and either
            // failure leaves iRowsAffected at 0.
            if (int.TryParse(sOwnerID, out iOwnerID) && int.TryParse(sAffinityClusterID, out iAffinityClusterID))
            {
                // Unlike creation, no duplicate-title check is made here, so a reconfigured
                // cluster can take the title of another cluster.
                string sSQL = "update AffinityClusterIndex set OwnerID = " + iOwnerID + ", Title = '" + this.ConvertCriticalCharsToHtmlHexCodes(sName) + "' where AffinityClusterID = " + iAffinityClusterID;
                iRowsAffected = this.SubmitSQLExecuteNonQuery(sSQL, userHash);
            }

            // Zero affected rows also results when no cluster has the given ID, which leads to the
            // same error message as a parse failure.
            if (iRowsAffected != 0)
            {
                // The properties are keyed by the request string sAffinityClusterID as received,
                // not by the parsed integer used in the update above.
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomMenuBar, sAffinityClusterID, sCustomMenuBar, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomBanner, sAffinityClusterID, sCustomBanner, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomLeftSidebar, sAffinityClusterID, sCustomLeftSidebar, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomRightSidebar, sAffinityClusterID, sCustomRightSidebar, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomControlPanel, sAffinityClusterID, sCustomControlPanel, userHash, responseBodyArrayList);
                this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_Default_CustomTrailer, sAffinityClusterID, sCustomTrailer, userHash, responseBodyArrayList);

                AppendHtmlHeading("Affinity Cluster Reconfigured", true, false, 2, userHash, responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The affinity cluster was reconfigured as you requested.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);

                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Cluster Options", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                this.DisplayAffinityClusterGenericWhatToDoMenu(userHash, responseBodyArrayList);

                // This page adds a second spacer after the menu, which the creation page does not.
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                string sMessage = "";
                sMessage = "The affinity cluster \"" + HttpUtility.HtmlEncode(sName) + "\" was not reconfigured.";
                this.AppendHtmlTotalAffinityFeedbackMessage("Affinity Cluster Not Reconfigured", "An error has occurred.", sMessage, "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Writes a dropdown named sMenuName that starts with a "No affinity cluster" entry (value
        /// "0"), followed by the clusters in title order. The entry whose ID matches
        /// sAffinityClusterID is marked selected. Clusters whose owner ID is not positive are left
        /// out, and the current user sees only the clusters they may access, plus the selected one.
        /// </summary>
        public void displayMenuOfAffinityClusters(string sMenuName, string sAffinityClusterID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList AffinityNamesArrayList = new ArrayList();
            ArrayList AffinityClustersArrayList = new ArrayList();
			ArrayList AffinityClusterOwnersArrayList = new ArrayList();
			ArrayList DisplayArrayList = new ArrayList();
			
            string sSQL = "";
            string sTitle = "";

            int iAffinityClusterID = 0;
			int iOwnerID = 0;
			string sBuffer = "";

            // Ordering by Title in SQL makes the menu alphabetical by the stored, converted title
            // rather than by the decoded text shown to the user.
            sSQL = "Select * from AffinityClusterIndex order by Title";
            SqlDataReader myReader = this.SubmitSqlExecuteReader(sSQL, true, userHash);
            if (myReader != null)
            {
                while (myReader.Read())
                {
                    // The casts expect AffinityClusterID and OwnerID to be integer columns holding
                    // values.
                    iAffinityClusterID = (int)myReader["AffinityClusterID"];
					iOwnerID = (int)myReader["OwnerID"];
                    sBuffer = (string)myReader["Title"];
                    if (sBuffer != null)
                    {
                        sBuffer = sBuffer.Trim();
                    }
                    else
                    {
                        sBuffer = "";
                    }
					
					// Only clusters with a positive owner ID are kept; the three lists filled here
					// stay parallel, so index i refers to the same cluster in each.
					if (iOwnerID > 0)
					{
			            AffinityClustersArrayList.Add(iAffinityClusterID);
						AffinityClusterOwnersArrayList.Add(iOwnerID);
						// Titles are decoded with ConvertHtmlHexCodesToChars for display, the
						// reverse direction of the conversion applied when titles are saved.
						AffinityNamesArrayList.Add(this.ConvertHtmlHexCodesToChars(sBuffer, false));
					}
                }

                myReader.Close();
            }
			
			int i = 0;
			
			// DisplayArrayList is a fourth parallel list: 1 when the current user may access the
			// cluster at the same index, 0 otherwise. It runs one access check, and so several
			// database lookups, per listed cluster.
			if (AffinityClustersArrayList.Count > 0)
			{
				for (i=0; i<AffinityClustersArrayList.Count; i++)
				{
					iAffinityClusterID = (int)AffinityClustersArrayList[i];
					if (currenUserIsPermittedAccessToAffinityCluster(iAffinityClusterID, userHash, responseBodyArrayList) == true)
					{
						DisplayArrayList.Add(1);
					}
					else
					{
						DisplayArrayList.Add(0);
					}
				}
			}
			
            this.BeginHtmlDropdownMenu(sMenuName, 1, responseBodyArrayList);

            bool bIsSelected = false;
            // A null, empty or "0" cluster ID selects the placeholder entry, so a form with no
            // cluster chosen shows "No affinity cluster".
            if (sAffinityClusterID == null || sAffinityClusterID.Equals("") || sAffinityClusterID.Equals("0"))
            {
                bIsSelected = true;
            }

            this.AppendHtmlDropdownMenu("0", "No affinity cluster", bIsSelected, responseBodyArrayList);

            if (AffinityNamesArrayList.Count > 0)
            {
                for (i = 0; i < AffinityNamesArrayList.Count; i++)
                {
                    sTitle = (string)AffinityNamesArrayList[i];

                    bIsSelected = false;
					
					int intDisplay = 1;
                    // The selected cluster is always listed even when access would be refused, so
                    // the current choice is not dropped from the form. For example, with clusters
                    // 3 and 5, sAffinityClusterID "5" and flags [0, 0], only cluster 5 is listed,
                    // marked selected.
                    if (sAffinityClusterID != null && sAffinityClusterID.Equals(((int)AffinityClustersArrayList[i]).ToString()))
                    {
                        bIsSelected = true;
                    }
					else
					{
						intDisplay = (int)DisplayArrayList[i];
					}

                    iAffinityClusterID = (int)AffinityClustersArrayList[i];
					if (intDisplay == 1)
					{
	                    this.AppendHtmlDropdownMenu(iAffinityClusterID.ToString(), sTitle, bIsSelected, responseBodyArrayList);
					}
                }
            }

            this.ConcludeHtmlDropdownMenu(responseBodyArrayList);
        }
		
		/// <summary>
		/// Decides whether the current user may see a cluster, checking in order: the owner's user
		/// type is 1 or 2, the user is the owner, both users are team teachers in the current
		/// user's course, or the current user's type is 2 or less. Returns false only when every
		/// test fails.
		/// </summary>
		public bool currenUserIsPermittedAccessToAffinityCluster(int intAffinityClusterID, Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			// A cluster with no row yields owner ID 0, which then goes through the same type
			// checks as any other owner ID.
			int intOwnerIDofAffinityCluster = getOwnerIDofAffinityCluster(intAffinityClusterID, userHash, responseBodyArrayList);
			int iTypeOfOwner = this.GetUserTypeOfUserID(intOwnerIDofAffinityCluster, userHash, responseBodyArrayList);
            if (iTypeOfOwner == 1 || iTypeOfOwner == 2)
            {
                return true;
            }
			
            // userHash must hold boxed ints under "ID", "Type" and "Course"; the unboxing casts
            // throw if any is missing or of another type.
            int iIDOfCurrentUser = (int)userHash["ID"];
		    if (iIDOfCurrentUser == intOwnerIDofAffinityCluster)
		    {
		        return true;
		    }
			
			int iTypeOfCurrentUser = (int)userHash["Type"];
			
			int iCourseIDOfCurrentUser = (int)userHash["Course"];
			// Both the current user and the cluster owner are checked against the current user's
			// course, not the owner's, so sharing that one course is enough.
			if (IsUserTeamTeacherInCourse(iCourseIDOfCurrentUser, iIDOfCurrentUser, userHash, responseBodyArrayList))
			{
				if (IsUserTeamTeacherInCourse(iCourseIDOfCurrentUser, intOwnerIDofAffinityCluster, userHash, responseBodyArrayList))
				{
					return true;
				}
			}
			
			// Any current user of type 2 or lower passes, whoever owns the cluster; this test runs
			// after the team-teacher check, so it applies even when that check fails.
			if (iTypeOfCurrentUser <= 2)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Looks up a cluster's owner ID and returns 0 when the query gives no value, so callers
		/// treat a missing cluster the same as an owner ID of 0.
		/// </summary>
		public int getOwnerIDofAffinityCluster(int intAffinityClusterID, Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
        {
			int iValue = 0;
            string sSQL = "Select OwnerID from AffinityClusterIndex where AffinityClusterID = " + intAffinityClusterID;

            object objValue = this.SubmitSqlExecuteScalar(sSQL, userHash);
            if (objValue != null)
            {
                iValue = (int)objValue;
            }

            return iValue;			
		}
		

        /// <summary>
        /// Builds a list of commands and their link texts for the current user, then lays them out
        /// two per row in a centered table. Users of type 1 get the four cluster commands, and
        /// anyone not refused the create-roles privilege gets "Affinity Roles"; with no commands
        /// nothing is written.
        /// </summary>
        public void DisplayAffinityClusterGenericWhatToDoMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // sCommand and iID are read from userHash here but the menu depends only on the user
            // type and the role check.
            string sCommand = (string)userHash["Command"];
            int iID = (int)userHash["ID"];
            int iTypeOfUser = (int)userHash["Type"];

            string sHTML = "";

            ArrayList CommandsArrayList = new ArrayList();
            ArrayList MenuTextArrayList = new ArrayList();

            if (iTypeOfUser == 1)
            {
                CommandsArrayList.Add("ListAffinityClusters");
                MenuTextArrayList.Add("List the Affinity Clusters");

                CommandsArrayList.Add("CreateAffinityCluster");
                MenuTextArrayList.Add("Create an Affinity Cluster");

                CommandsArrayList.Add("DeleteAffinityCluster");
                MenuTextArrayList.Add("Delete an Affinity Cluster");

                CommandsArrayList.Add("ReconfigureAffinityCluster");
                MenuTextArrayList.Add("Reconfigure an Affinity Cluster");
            }

            // RefuseAccessBasedOnRole is called with false as its third argument, and a false
            // result (access not refused) adds the roles link.
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_ROLES_IN_THIS_CLUSTER, iTypeOfUser, false, userHash, responseBodyArrayList))
            {
                CommandsArrayList.Add("AffinityRoles");
                MenuTextArrayList.Add("Affinity Roles");
            }

            // The two lists are parallel: index i of CommandsArrayList is the query string for the
            // link whose text is at index i of MenuTextArrayList.
            if (CommandsArrayList.Count > 0)
            {
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
                this.BeginHtmlTableWithStyle("AffinityPrivilegeLinksTable", userHash, responseBodyArrayList);
                this.BeginHtmlRowWithStyle("AffinityPrivilegeLinksTable", userHash, responseBodyArrayList);

                // Columns fill left then right, and a new row opens after each second column. With
                // five commands the rows are [0,1], [2,3], [4]; with four, a new row is opened
                // after the last pair and then closed empty by the closing call below.
                int iMaxColumns = 2;
                int iColumns = 0;
                for (int i = 0; i < CommandsArrayList.Count; i++)
                {
                    if (iColumns == 0)
                    {
                        this.BeginHtmlColumnWithStyle("AffinityPrivilegeLinksTableLeft", userHash, responseBodyArrayList);
                    }
                    else
                    {
                        this.BeginHtmlColumnWithStyle("AffinityPrivilegeLinksTableRight", userHash, responseBodyArrayList);
                    }

                    // Each link points to Default.aspx on c.sMyIPAddress with the command name as
                    // the whole query string, for example "/Default.aspx?CreateAffinityCluster".
                    sHTML = "<a class=\"AffinityPrivilegeLinksTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?" + (string)CommandsArrayList[i] + "\">" + (string)MenuTextArrayList[i] + "</a>";
                    this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);

                    iColumns++;
                    this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                    if (iColumns == iMaxColumns)
                    {
                        iColumns = 0;
                        this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                        this.BeginHtmlRowWithStyle("AffinityPrivilegeLinksTable", userHash, responseBodyArrayList);
                    }
                }

                // This closes whichever row is still open, whether it is partly filled or the
                // empty row begun after a full pair, before the table is closed.
                this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                this.ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
            }
        }
    }
}
