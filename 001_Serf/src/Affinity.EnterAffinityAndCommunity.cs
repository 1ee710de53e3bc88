/*
 * Builds the HTML pages a user sees on entering an affinity (group), on choosing a community, on
 * entering one community, and on creating a community. Every method appends markup fragments in
 * order to the shared responseBodyArrayList, so each Begin… helper must later be matched by its
 * Conclude… partner or the table nesting breaks. The caller supplies userHash with the user's ID,
 * Level and Course. The constants object c supplies property IDs, style values and the site base
 * address. The pages chain into one another: the community menu can jump straight into
 * EnterCommunity, and EnterCommunity can jump straight into EnterAffinity.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Renders the landing page for one affinity. It first calls RegisterAffinityStatus with
        /// the current-affinity status constant, then opens the bounding table and writes the
        /// welcome text. It then chooses what follows from the affinity's entry-point property.
        /// userHash must hold an int under "ID", or the unboxing cast throws.
        /// </summary>
        public void EnterAffinity(string sAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intUserID = (int)userHash["ID"];
            // The title is fetched before any markup is written because the default welcome branch
            // puts it in both the heading and the greeting.
            string sAffinityTitle = GetAffinityTitle(sAffinityID, userHash, responseBodyArrayList);
            RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_AFFINITY_USER_IS_IN, intUserID, sAffinityID, userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            String sWelcomeText = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_WELCOME_TEXT, sAffinityID, userHash, responseBodyArrayList);
            String sHtml;
            // A stored welcome text of "-1" selects the built-in greeting: a heading plus a
            // centered welcome line naming the affinity. Any other value is written as-is after
            // hex-code conversion, with no heading.
            if (sWelcomeText.Equals("-1")) {
                AppendHtmlHeadingWithStyle(HttpUtility.HtmlEncode(sAffinityTitle), 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                // The title is HTML-encoded before it goes inside the span, so markup characters
                // in a stored title show as text.
                sHtml = "<span class=\"AffinityHeading3\">Welcome to the Group Named<br>\"" + HttpUtility.HtmlEncode(sAffinityTitle) + "\"</span>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
                // Closes the centered greeting cell and row so the explanatory text can sit in a
                // new left-aligned row of the same inner table.
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
                sWelcomeText = "Affinities enable users to engage in discussion forums, document sharing, e-mail, and electronic newsletter services. What would you like to do?  Click one of the options listed below.";                
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sWelcomeText, false), false, responseBodyArrayList);
            } else {
                // The custom-text branch opens the dialog table with a left-aligned inner cell.
                // That leaves it with the same open nesting the default branch reaches after its
                // extra row, so the code after the if/else works for either branch.
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sWelcomeText, false), false, responseBodyArrayList);
            }
            // The entry point is compared as a string against each constant's ToString(); for
            // example, a stored "3" matches a constant whose value is 3.
            String sEntryPoint = GetValueOfAffinityProperty(c.AFFINITY_PROPERTY_EntryPoint, sAffinityID, userHash, responseBodyArrayList);
            // An empty value, "-1", or the affinity-menu constant all give the full menu page. A
            // value matching none of the five branches writes nothing more after the welcome text.
            if (sEntryPoint.Equals("") || sEntryPoint.Equals("-1") || sEntryPoint.Equals(c.AFFINITY_ENTRYPOINT_AFFINITY_MENU.ToString())) {
                // Closes the welcome cell and row before adding the management menu in a new
                // centered row of the bounding table.
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
                DisplayManageAffinityGenericWhatToDoMenu(false, userHash, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerLeft", userHash, responseBodyArrayList);
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
                // These three calls unwind the inner dialog table, the dialog table and the
                // bounding table, in the reverse of the order they were opened.
                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                // The user-type and level options are appended last, below the closed tables.
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            } else if (sEntryPoint.Equals(c.AFFINITY_ENTRYPOINT_DISCUSSION_MENU.ToString())) {
                // The discussion, library and ezine entry points hand the rest of the page to
                // their menu methods. The bounding and dialog tables opened above are not closed
                // here.
                DisplayMenuOfAffinityDiscussions(true, false, userHash, responseBodyArrayList);
            } else if (sEntryPoint.Equals(c.AFFINITY_ENTRYPOINT_DISCUSSION_TOPICS.ToString())) {
                // The second true asks the discussion menu for its topic view; the menu-only entry
                // point above passes false.
                DisplayMenuOfAffinityDiscussions(true, true, userHash, responseBodyArrayList);
            } else if (sEntryPoint.Equals(c.AFFINITY_ENTRYPOINT_LIBRARY_MENU.ToString())) {
                DisplayMenuOfAffinityLibraries(true, false, userHash, responseBodyArrayList);
            } else if (sEntryPoint.Equals(c.AFFINITY_ENTRYPOINT_EZINE_MENU.ToString())) {
                DisplayMenuOfAffinityEzines(true, false, userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Lists the communities the user may enter in the current affinity cluster, or explains
        /// that there are none. With bJumpInIfOnlyOneExists set and exactly one allowed community,
        /// it skips the list and renders that community instead. The two other flags add the
        /// management menu and the generic what-to-do menu below the list.
        /// </summary>
        public void DisplayEnterCommunityMenu(bool bJumpInIfOnlyOneExists, bool bDisplayAffinityManagementMenu, bool bDisplayAffinityGenericMenu, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sHtml = "";
            int intCourseID = (int)userHash["Course"];
            // A Course value of 0 is the one case that stops before any table is opened; it shows
            // the not-connected error and returns.
            if (intCourseID == 0) {
                DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
                return;
            }
            int intUserID = (int)userHash["ID"];
            int intUserLevel = (int)userHash["Level"];
            ArrayList communityIDArrayList = new ArrayList();
            ArrayList communityTitleArrayList = new ArrayList();
            ArrayList userAllowedCommunityIDArrayList = new ArrayList();
            ArrayList userAllowedCommunityTitleArrayList = new ArrayList();
            // Four lists are filled by the call below. The first two hold every titled community
            // in the cluster; the "userAllowed" pair holds the subset this user may see, kept
            // parallel by index. Only the allowed pair is used here.
            getAllowableCommunityIDsAndTitlesIntoArrayLists(intCourseID, intUserID, intUserLevel,
                communityIDArrayList, communityTitleArrayList, userAllowedCommunityIDArrayList, userAllowedCommunityTitleArrayList,
                userHash, responseBodyArrayList);
            // With no allowed communities, a fixed explanation is written instead of a list. Its
            // wording depends on the level threshold 5 below.
            if (userAllowedCommunityTitleArrayList.Count == 0) {
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                AppendHtmlHeadingWithStyle("Welcome to the Communities", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Communities enable groups of users who share a common purpose to participate in focused", false, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "discussions, share documents, and send messages to one another.", false, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                // Levels below 5 get the shorter "no communities yet" message. Level 5 and above
                // are told a moderator may later set one up.
                if (intUserLevel < 5) {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>This channel, however, has no communities yet. ", false, responseBodyArrayList);
                } else {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>This channel, however, does not have any communities that you can", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter right now.  In the future, if your moderator sets up", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "a community for you, its name will appear here. ", false, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please scroll down for other options available to you now.", false, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            } else {            
                // The jump happens only when exactly one community is allowed and the caller asked
                // for it. EnterCommunity receives (true, true, false), so the management menu is
                // shown there and the generic menu is not, whatever this call's own flags were.
                if ((userAllowedCommunityTitleArrayList.Count == 1) && (bJumpInIfOnlyOneExists)) {
                    int intCommunityID = (int)userAllowedCommunityIDArrayList[0];
                    EnterCommunity(true, true, false, intCommunityID.ToString(), userHash, responseBodyArrayList);
                    // Returning here matters: EnterCommunity writes a complete page of its own,
                    // and falling through would append this menu's markup after it.
                    return;
                }
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                // The welcome text comes from the cluster's enter-communities property rather than
                // from any single community, because this page spans the whole cluster.
                int intAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
                String sWelcomeText = GetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_ENTER_COMMUNITIES_WELCOME, intAffinityClusterID.ToString(), userHash, responseBodyArrayList);
                // As with the affinity page, "-1" selects the built-in heading and instructions;
                // any other stored text replaces them entirely.
                if (sWelcomeText.Equals("-1")) {
                    AppendHtmlHeadingWithStyle("Welcome to the Communities", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Communities enable groups of users who share a common purpose to participate in focused", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "discussions, share documents, and send messages to one another.", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>The following list shows the names of the communities available to you now.", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the name of a community to enter it.", false, responseBodyArrayList);
                } else {                    
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sWelcomeText, false), false, responseBodyArrayList);
                }                
                // Ends the welcome cell and row and opens a new centered row holding a sub-table
                // for the link list.
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);                           
                BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
                BeginHtmlUnorderedListWithStyle("AffinityUnorderedList", userHash, responseBodyArrayList);
                // Both allowed lists are read with the same index i, so an ID and title added
                // together stay paired. For example, entry 0 with ID 12 and title "Chess" becomes
                // a link to "<base>/Default.aspx?EnterCommunity.12" labelled Chess.
                for (int i = 0; i < userAllowedCommunityTitleArrayList.Count; i++) {
                    int intCommunityID = (int)userAllowedCommunityIDArrayList[i];
                    // The title is first converted from stored hex codes to characters and then
                    // HTML-encoded; doing it in the other order would leave the decoded characters
                    // unencoded in the link text.
                    sHtml = "<li><a class=\"AffinityOrderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?EnterCommunity." + intCommunityID +
                        "\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string)userAllowedCommunityTitleArrayList[i], false)) + "</a></li>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
                }
                EndHtmlUnorderedListWithStyle("AffinityUnordered", userHash, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                // The link sub-table is closed here, inside the else, leaving the bounding row and
                // column it sits in open for the optional menus below.
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            }
            // Each optional menu first closes the current column and row, then opens a fresh
            // centered row of the bounding table. That way the menus stack vertically whichever of
            // the two flags are set.
            if (bDisplayAffinityManagementMenu) {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);                           
                DisplayManageAffinityGenericWhatToDoMenu(false, userHash, responseBodyArrayList);
            }
            if (bDisplayAffinityGenericMenu) {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);                           
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            }
            // This closing sequence runs for both the empty and the listed case, and after either
            // or both menus, before the user options are appended.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Fills the caller's lists with communities from the current affinity cluster, reading
        /// communityindex ordered by title. The first two lists receive every community that has a
        /// non-blank title. The "userAllowed" pair receives the ones this user may see. Nothing is
        /// cleared first, so the caller should pass empty lists. intCourseID is not read here.
        /// </summary>
        public void getAllowableCommunityIDsAndTitlesIntoArrayLists(int intCourseID, int intUserID, int intUserLevel,
            ArrayList communityIDArrayList, ArrayList communityTitleArrayList, ArrayList userAllowedCommunityIDArrayList, ArrayList userAllowedCommunityTitleArrayList,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {            
            int intAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            int intCommunityID = -1;
            String sCommunityTitle = "", sTimeCreated = "";
            String sSql = "select * from communityindex where AffinityClusterID = " + intAffinityClusterID + " order by title";
            SqlDataReader sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
            // A null reader skips the read loop; all four lists then stay empty, and the caller
            // shows its "no communities" text.
            if (sqlReader != null) {
                while (sqlReader.Read()) {
                    intCommunityID = (int)sqlReader["CommunityID"];
                    sTimeCreated = (String)sqlReader["TimeCreated"];
                    // TimeCreated and Title are trimmed, with null treated as empty, before use.
                    if (sTimeCreated != null) {
                        sTimeCreated = sTimeCreated.Trim();
                    } else {
                        sTimeCreated = "";
                    }
                    sCommunityTitle = (string)sqlReader["Title"];
                    if (sCommunityTitle != null) {
                        sCommunityTitle = sCommunityTitle.Trim();
                    } else {
                        sCommunityTitle = "";
                    }
                    // Communities whose trimmed title is empty are dropped from both lists
                    // together, which keeps the ID and title lists aligned by index.
                    if (sCommunityTitle.Length > 0) {
                        communityTitleArrayList.Add(sCommunityTitle);
                        communityIDArrayList.Add(intCommunityID);
                    }
                }
                // The reader is closed before the per-community scalar queries below are issued.
                sqlReader.Close();
            }
            bool bUserHasAccess = false;
            for (int i = 0; i < communityIDArrayList.Count; i++) {
                intCommunityID = (int)communityIDArrayList[i];
                // Users with a level below 4 are given every titled community without any
                // membership query.
                if (intUserLevel < 4) {
                    userAllowedCommunityIDArrayList.Add((int)communityIDArrayList[i]);
                    userAllowedCommunityTitleArrayList.Add((string)communityTitleArrayList[i]);
                } else {
                    // For level 4 and above the flag starts true and is cleared by the first of
                    // three checks that finds a row. Because each later check runs only while the
                    // flag is still true, at most three queries are made per community and often
                    // fewer.
                    bUserHasAccess = true;
                    // Check one: is the user listed in AffinityMembers for any affinity whose
                    // Community property equals this community ID? Any non-null scalar counts as a
                    // match.
                    sSql = "select * from AffinityMembers where AffinityID IN (select AffinityID from AffinityProperties where PropertyID = " + c.AFFINITY_PROPERTY_Community +
                        " and setting = '" + intCommunityID + "') and UserID = " + intUserID;
                    Object oResult = SubmitSqlExecuteScalar(sSql, userHash);
                    if (oResult != null) {
                        bUserHasAccess = false;
                    }
                    if (bUserHasAccess) {
                        // Check two, run only if check one found nothing: does any affinity in
                        // this community have one of the three roster or browse properties set to
                        // 'Yes'?
                        sSql = "select AffinityID from AffinityProperties where PropertyID = " + c.AFFINITY_PROPERTY_Community +
                            " and Setting = '" + intCommunityID + "' and AffinityID in " +
                            "(select AffinityID from AffinityProperties where  (PropertyID = " + c.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE +
                            " or PropertyID = " + c.AFFINITY_PROPERTY_ALL_ON_ROSTER_CAN_BROWSE_WITHOUT_BELONGING +
                            " or PropertyID = " + c.AFFINITY_PROPERTY_NON_SUBSCRIBERS_CAN_SEE_COMMUNITY_WELCOME +
                            ") and Setting = 'Yes')";
                        oResult = SubmitSqlExecuteScalar(sSql, userHash);
                        if (oResult != null) {
                            bUserHasAccess = false;
                        }
                    }
                    if (bUserHasAccess) {
                        // Check three: does the user own, through OwnerID in AffinityIndex, any
                        // affinity assigned to this community?
                        sSql = "select * from AffinityIndex where AffinityID IN (select AffinityID from AffinityProperties where PropertyID = " + c.AFFINITY_PROPERTY_Community +
                            " and setting = '" + intCommunityID + "') and OwnerID = " + intUserID;
                        oResult = SubmitSqlExecuteScalar(sSql, userHash);
                        if (oResult != null) { 
                            bUserHasAccess = false; 
                        }
                    }
                    // A community is added when any of the three checks matched and cleared the
                    // flag. For example, a community whose only tie to the user is an owned
                    // affinity fails checks one and two, matches check three, and is listed.
                    if (!bUserHasAccess) {
                        userAllowedCommunityIDArrayList.Add((int)communityIDArrayList[i]);
                        userAllowedCommunityTitleArrayList.Add((string)communityTitleArrayList[i]);
                    }
                }
            }
        }


        /// <summary>
        /// Renders one community. It records it via RegisterAffinityStatus with the
        /// current-community status constant, then finds which of the user's allowed affinities
        /// belong to it and lists them as links. If exactly one affinity qualifies and
        /// DoWeLaunchSoleGroupInThisAffinity agrees, the page is replaced by that affinity's page.
        /// bJumpInIfOnlyOneExists is not read here.
        /// </summary>
        public void EnterCommunity(bool bJumpInIfOnlyOneExists, bool bDisplayAffinityManagementMenu, bool bDisplayAffinityGenericMenu, string sCommunityID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intUserID = (int)userHash["ID"];
            int intUserLevel = (int)userHash["Level"];
            int intCourseID = (int)userHash["Course"];
            string sCommunityTitle = GetCommunityTitle(sCommunityID, userHash, responseBodyArrayList);
            RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_COMMUNITY_USER_IS_IN, intUserID, sCommunityID, userHash, responseBodyArrayList);
            ArrayList groupIDArrayList = new ArrayList();
            ArrayList groupTitleArrayList = new ArrayList();
            ArrayList affinityIDArrayList = new ArrayList();
            ArrayList affinityTitleArrayList = new ArrayList();
            // The affinity lists filled here are read below as parallel arrays, ID and title at
            // the same index. The group lists are not used further in this method.
            getAllowableAffinityIDsAndTitlesIntoArrayLists(intCourseID, intUserID, intUserLevel,
                groupIDArrayList, groupTitleArrayList, affinityIDArrayList, affinityTitleArrayList,
                userHash, responseBodyArrayList);
            ArrayList allowedCommunityAffinityIDAL = new ArrayList();
            ArrayList allowedCommunityTitleAL = new ArrayList();
            // The community ID goes inside a quoted SQL literal, so single quotes are doubled and
            // null becomes an empty string. For example, "12" stays "12", while "a'b" becomes
            // "a''b".
            string sEscapedCommunityID = (sCommunityID ?? "").Replace("'", "''");
            // One scalar query runs per allowed affinity. An affinity is kept when its Community
            // property setting equals this community ID, and it keeps its place in the original
            // order.
            for (int i = 0; i < affinityTitleArrayList.Count; i++) {
                int intAffinityID = (int)affinityIDArrayList[i];
                String sAffinityTitle = (String)affinityTitleArrayList[i];
                bool bAffinityIsInCommunity = false;
                String sSql = "select * from AffinityProperties where AffinityID = " + intAffinityID + " and PropertyID = " + c.AFFINITY_PROPERTY_Community +
                    " and setting = '" + sEscapedCommunityID + "'";
                Object sCommunityTitleInAffinity = SubmitSqlExecuteScalar(sSql, userHash);
                if (sCommunityTitleInAffinity != null) {
                    bAffinityIsInCommunity = true;
                }
                if (bAffinityIsInCommunity) {
                    allowedCommunityAffinityIDAL.Add(intAffinityID);
                    allowedCommunityTitleAL.Add(sAffinityTitle);
                }
            }
            // The shortcut is considered only when exactly one affinity belongs to the community.
            // Zero or several always render this page.
            if (allowedCommunityAffinityIDAL.Count == 1) {
                int intSoloAffinityID = (int)allowedCommunityAffinityIDAL[0];
                bool bLaunchSoleGroupWithoutAsking = DoWeLaunchSoleGroupInThisAffinity(intSoloAffinityID.ToString(), userHash);
                if (bLaunchSoleGroupWithoutAsking) {
                    int intSoleAffinityID = (int)allowedCommunityAffinityIDAL[0];
                    // EnterAffinity writes the full affinity page, so the method returns at once
                    // to avoid appending a second page.
                    EnterAffinity(intSoleAffinityID.ToString(), userHash, responseBodyArrayList);
                    return;
                }
            }
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            String sHtml = "";
            String sWelcomeText = GetValueOfCommunityProperty(c.COMMUNITY_PROPERTY_WELCOME_TEXT, sCommunityID, userHash, responseBodyArrayList);
            // "-1" again selects the built-in heading, greeting and generic description; otherwise
            // the community's stored welcome text is shown alone.
            if (sWelcomeText.Equals("-1")) {
                AppendHtmlHeadingWithStyle(HttpUtility.HtmlEncode(sCommunityTitle), 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                sHtml = "<span class=\"AffinityHeading3\">Welcome to the Community Named<br>\"" + HttpUtility.HtmlEncode(sCommunityTitle) + "\"</span>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
                sWelcomeText = "Communities enable users to engage in focused groups of discussion forums, document sharing, e-mail, and electronic newsletter services. ";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sWelcomeText, false), false, responseBodyArrayList);
            } else {
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sWelcomeText, false), false, responseBodyArrayList);
            }
            // The lead-in sentence is written only when at least one affinity qualifies. With
            // none, the list below is still opened and closed but stays empty.
            if (allowedCommunityAffinityIDAL.Count > 0) {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
                sHtml = "You have access to the following group";
                // The wording adapts to the count. For 3 groups it reads "You have access to the
                // following groups; click the group you want to enter:"; for 1 it reads
                // "…following group. Click the group to enter it:".
                if (allowedCommunityAffinityIDAL.Count > 1) {
                    sHtml = sHtml + "s; click the group you want to enter:";
                } else {
                    sHtml = sHtml + ". Click the group to enter it:";
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            }
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);                        
            // The link list sits in a framed table inside a new left-aligned inner row. It is
            // closed at the conclude calls after the loop.
            BeginHtmlTableWithStyle("AffinityUnorderedListFrameTransparent", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityUnorderedListFrame", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityUnorderedListFrame", userHash, responseBodyArrayList);              
            BeginHtmlUnorderedListWithStyle("AffinityUnorderedList", userHash, responseBodyArrayList);
            for (int i = 0; i < allowedCommunityAffinityIDAL.Count; i++) {
                int intAffinityID = (int)allowedCommunityAffinityIDAL[i];
                // Links use the EnterAffinity query form with the affinity ID. Titles are
                // hex-decoded and then HTML-encoded, as in the community list.
                sHtml = "<li><a class=\"AffinityUnorderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?EnterAffinity." + intAffinityID + "\">" +
                    HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string)allowedCommunityTitleAL[i], false)) + "</a></li>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            }            
            EndHtmlUnorderedListWithStyle("AffinityUnordered", userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            // The management menu, like the generic menu below, is placed in a new centered row of
            // the inner dialog table after the current cell is closed.
            if (bDisplayAffinityManagementMenu) {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);                           
                DisplayManageAffinityGenericWhatToDoMenu(false, userHash, responseBodyArrayList);
            }
            if (bDisplayAffinityGenericMenu) {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);                           
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            }
            // Three column/row/table closings follow, and then the bounding close, to unwind the
            // framed list table, the inner dialog table and the dialog table in that order.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Shows the form for adding a community to the current affinity cluster. It has a single
        /// required Title field and posts to the createAffinityCommunity handler. The management
        /// and generic menus follow below the form.
        /// </summary>
        public void DisplayCreateAffinityCommunityForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            // The cluster title is HTML-encoded into the page heading, so the page names the
            // cluster the new community will join.
            String sAffinityClusterTitle = GetAffinityClusterTitle(intAffinityClusterID.ToString(), userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(HttpUtility.HtmlEncode(sAffinityClusterTitle), 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The form opens inside the centered inner cell, and the heading, text, field and
            // button up to ConcludeHtmlForm all lie within it.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createAffinityCommunity", responseBodyArrayList);
            String sHtml = "<span class=\"AffinityHeading3\">Create a New Community in This Affinity Cluster</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            sHtml = "By default, the affinities you create belong to a master list of affinity groups. ";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            sHtml = "If you want some of your affinities to belong to different groupings, you can create a community and ";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            // The reconfigure link is split out as its own fragment so the surrounding sentence
            // reads on across separate text calls.
            sHtml = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ReconfigureAffinity\">reconfigure</a> ";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            sHtml = "one or more of your affinities to belong to that community. ";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            sHtml = "Thus, a community provides you with a way to group the affinities according to categories that share their own menu. ";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>Enter a title for the community you want to create. ", false, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Each one of your communities must have a unique title.", false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The field is named "Title", and the handler at the posted address reads the new
            // community's name from it.
            AppendHtmlField("", 1, "Title", null, 40, 80, true, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the community.", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
            // The form is closed before the inner and dialog tables are unwound, so the form
            // element nests inside those tables.
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);                       
            // This page passes true to the management menu, whereas the affinity and community
            // pages pass false.
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);     
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            // Only the bounding close follows the generic menu, because the inner and dialog
            // tables were already closed after the form.
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
