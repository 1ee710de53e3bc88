/*
 * Renders the page where a user picks one group from the current cluster and posts it back for
 * reconfiguration. DisplayReconfigureAffinityForm first reads the current group and cluster IDs.
 * It then nests a bounding table, a dialog table and an inner table around a POST form that holds
 * instructions, a dropdown of that cluster's groups and a Reconfigure button. The rendering
 * helpers all receive the same responseBodyArrayList, so the order of calls sets the order of the
 * markup, and each Begin must be matched by its Conclude for the tables to nest.
 */
using static Serf.c;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Serf
{
    public partial class Affinity : Utility
    {
        public void DisplayReconfigureAffinityForm(
                        System.Collections.Hashtable userHash,
                        System.Collections.ArrayList responseBodyArrayList)
        {
            // Both IDs are read before any markup is written because the heading, the dropdown's
            // filter and its preselected entry all depend on them.
            int dIDofCurrentAffinity = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            int dIDofCurrentAffinityCluster = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            string sAffinityClusterTitle = GetAffinityClusterTitle(dIDofCurrentAffinityCluster.ToString(), userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityClusterTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The form posts to the server address in c.sMyIPAddress, with the
            // reconfigureSpecificAffinity query string.
            BeginHtmlForm("post", true, c.sMyIPAddress +
                              "/Default.aspx?reconfigureSpecificAffinity", responseBodyArrayList);
            string sHTML = "<span class=\"AffinityHeading3\">Reconfigure an Existing Group</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
            // Closes the heading's column and row inside the inner table, so the instructions can
            // start a fresh row.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the group you want ",
                           false, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.",
                           false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);
            // The int is concatenated straight into the filter, so the text holds only digits and
            // an optional minus sign. For example, cluster 7 gives "AffinityClusterID = 7", which
            // limits the menu to groups in that cluster.
            string sSqlWhereClause = "AffinityClusterID = " + dIDofCurrentAffinityCluster;

            // Draws from the AFFINITY table under the clause above and shows the Title column. The
            // current group's ID is passed beside the AffinityID column name, so the list can
            // start on the group the user is already in.
            AppendHtmlDropdownMenuFedFromTable("AffinityID",
                        (int)TABLE_NAMES.AFFINITY,
                        "AffinityIndex",
                        "",
                        "",
                        "AffinityID",
                        sSqlWhereClause,
                        "",
                        "Title",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "AffinityID",
                        dIDofCurrentAffinity.ToString(),
                        60,
                        userHash,
                        responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            // The form is closed before the inner and dialog tables, so the dropdown and button
            // stay inside it. Swapping this order would cross the form and table tags.
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // Closes a further column and row after the dialog tables, then opens a new row for
            // the generic management menu.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // A last row of the bounding table carries the current-group menu in double-column
            // layout, and the next call closes the bounding table.
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(
                    AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // User options are appended after the bounding table closes, centred according to
            // c.bCenteringDueToSidebar.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                                             c.bCenteringDueToSidebar,
                                             responseBodyArrayList);
        }

    }
}
