using System;
using System.IO;
using System.Data.SqlClient;
using System.Collections;
using System.Web;

namespace Serf
{
    public partial class Backpack : Utility
    {
        public Backpack()
        {
        }

        /// <summary>
        /// Full sysadmin backpack menu: the menu body, an 11-unit spacer, then the standard option
        /// links for the user's type and level. Action methods that end on this menu call
        /// displayGutsOfSysBackpackMenu directly and add their own trailer, if any.
        /// </summary>
        public void displaySysBackpackMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Writes the sysadmin menu body: an explanatory paragraph inside a field frame, then a
        /// one-row table whose two cells hold the Datasets and Variables command links. Each
        /// Begin... call appends an opening fragment that its matching Conclude... call closes, so
        /// the calls must stay paired and nested in the order frame, table, row, cell.
        /// </summary>
        public void displayGutsOfSysBackpackMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            // A missing or empty ColCellPadding leaves the padding at 0; any other value must be
            // numeric text, since Convert.ToInt32 throws a FormatException on something like
            // "4px". The same parse recurs in most methods below.
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            // FillColor1 is handed to the table unchanged as its fill colour; a missing value
            // arrives there as null.
            string sFillColor1 = (string)userHash["FillColor1"];

            AppendHtmlHeading("Backpack Administrator", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            string sText = "Backpacks are virtual spaces that contain student variables.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "The variables can contain numbers, alphanumeric strings, or files.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            // Link into the Backpacks anchor of the style editor page, spliced into the last
            // sentence of this paragraph so the reader can jump straight to the setting that
            // connects a dataset to a course.
            string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
            sText = "<br>Student variables are defined in datasets created by the sysadmin.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "The sysadmin can create one or more datasets for use by the instructor,";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "who uses the " + sExtra + " settings in the style editor to connect a dataset to a course.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(13, userHash, responseBodyArrayList);

            // The table takes the padding parsed above and the user's FillColor1, and it is closed
            // by ConcludeHtmlTable after its single row.
            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            // First cell: the Datasets label and four links, where the query text after "?" in
            // each link is the command that Default.aspx receives.
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            sText = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>Datasets</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
            // The seven non-breaking spaces on each side of the bold word widen the reversed
            // label; the Variables label in the next cell is padded the same way, so both headings
            // match.
            AppendHtmlReversedLabel(sText, true, -1, userHash, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ListDatasets\">List</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateDataset\">Create</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteDataset\">Delete</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ReconfigureDataset\">Reconfigure</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);

            // Second cell: the same four operations for variables, which are also the only
            // commands the instructor menu body offers.
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            sText = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>Variables</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
            AppendHtmlReversedLabel(sText, true, -1, userHash, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ListVariables\">List</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateVariable\">Create</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteVariable\">Delete</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ReconfigureVariable\">Reconfigure</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);

            // The table and then the frame are closed in the reverse of their opening order, which
            // keeps the emitted HTML nested.
            ConcludeHtmlTable(responseBodyArrayList, true);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            return;
        }

        /// <summary>
        /// Instructor counterpart of displaySysBackpackMenu, with the same spacer and option links
        /// after the instructor body.
        /// </summary>
        public void displayInstrBackpackMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            displayGutsOfInstrBackpackMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Writes the instructor menu body. Unlike the sysadmin body it depends on
        /// userHash["Dataset"]: with no dataset chosen it explains how to pick one and shows no
        /// commands, and with one chosen it names that dataset and shows the Variables cell only.
        /// </summary>
        public void displayGutsOfInstrBackpackMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            AppendHtmlHeading("Backpack Variables", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            string sText = "Backpacks are virtual spaces that contain student variables.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "The variables enable you to exchange data when launching external processes.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "The variables can contain numbers, alphanumeric strings, or files.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";

            // The dataset ID is held in userHash as text; the sentences written for the user say
            // it is chosen in the backpack section of the style editor.
            string sDataset = (string)userHash["Dataset"];
            // Null, "" and "0" all mean no dataset has been chosen; every variable method below
            // repeats this exact test before touching the Variables table.
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                sText = "<br>Student variables are defined in datasets created by the sysadmin.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                sText = "The sysadmin can create one or more datasets for use by the instructor,";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                sText = "who uses the " + sExtra + " settings in the style editor to select a dataset.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

                sText = "<br>At the moment, no dataset has been selected in the backpack section";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                sText = "of the style editor. Therefore, no dataset options are available to you now.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
            }
            else
            {
                sText = "<br>Printed below are the options you can use to create and modify";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                // GetDatasetTitle looks the title up from the dataset ID in userHash; the quotes
                // around it are added here.
                sText = "\"" + GetDatasetTitle(sDataset, userHash, responseBodyArrayList) + "\"";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                sText = "which is the dataset defined in the " + sExtra + " section of your style editor.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

                // A 13-unit spacer precedes the command table in this branch, while the no-dataset
                // branch ends with a 9-unit spacer instead.
                AppendHtmlTransparentSpacer(13, userHash, responseBodyArrayList);

                BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

                sText = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>Variables</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
                AppendHtmlReversedLabel(sText, true, -1, userHash, responseBodyArrayList);
                sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ListVariables\">List</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateVariable\">Create</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteVariable\">Delete</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ReconfigureVariable\">Reconfigure</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);

                ConcludeHtmlTable(responseBodyArrayList, true);
            }

            // This spacer and the frame close run after both branches, so the frame opened before
            // the branch is always concluded.
            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            return;
        }

        // Returns the value as an integer string that is safe to place in SQL...

        private static string toSqlInteger(string sValue)
        {
            // int.TryParse writes 0 to iValue whenever parsing fails, so null, "", "12a" and
            // out-of-range text such as "3000000000" all come back as "0", while "42", "-5" and "
            // 7 " (surrounding whitespace is accepted) come back as "42", "-5" and "7". The
            // returned text therefore only ever holds an optional minus sign and digits.
            int iValue = 0;
            int.TryParse(sValue, out iValue);
            return iValue.ToString();
        }

        // Returns true if the path resolves to the folder itself or to something below it...

        private static bool isPathInsideFolder(string sFolder, string sPath)
        {
            // GetFullPath turns a relative path into an absolute one and collapses "." and ".."
            // segments. Trimming any trailing slash and then appending exactly one separator gives
            // both strings the same ending, so "C:\bp\User1" and "C:\bp\User1\" both become
            // "C:\bp\User1\". On Windows GetFullPath also turns "/" into "\", which lets callers
            // build paths with either separator.
            string sFullFolder = Path.GetFullPath(sFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string sFullPath = Path.GetFullPath(sPath).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            // Because both strings end in a separator, the folder itself matches and a sibling
            // sharing its prefix does not: "C:\bp\User12\a" becomes "C:\bp\User12\a\", which does
            // not start with "C:\bp\User1\". A path like "C:\bp\User1\docs\..\..\User2" resolves
            // to "C:\bp\User2\" and fails as well. Letter case is ignored in the comparison.
            return sFullPath.StartsWith(sFullFolder, StringComparison.OrdinalIgnoreCase);
        }

        // -------------------- datasets -------------------- 

        public void listDatasets(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The menu bar and banner open a complete page, which ConcludeHtmlFile closes at the
            // end of this method.
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            // Every row and column of Datasets is listed unfiltered, so the listing's columns are
            // whatever the table holds.
            string sql = "Select * from Datasets";

            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            // A null reader is reported as a failed query with the SQL text shown, and nothing
            // else from this method follows.
            if (dataReader == null)
            {
                AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results."
                    + "  Please inform your system administrator.", "&nbsp;", sql, "", userHash, responseBodyArrayList);
                return;
            }

            AppendHtmlHeading("Serf Datasets", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlDataReader(dataReader, "Serf Datasets", true, 16, 4, false, userHash, responseBodyArrayList);
            // The reader is closed as soon as its rows have been rendered into the page.
            dataReader.Close();

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            // Below the listing come the sysadmin menu body, the option links and finally the page
            // close.
            displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

            ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// First half of dataset creation: writes a form that posts OwnerID and Title to the
        /// createDataset command, which validates and inserts them.
        /// </summary>
        public void displayCreateDatasetForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The form opens before the heading and frame and closes after the frame, so both
            // fields and the submit button fall inside it.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createDataset", responseBodyArrayList);

            AppendHtmlHeading("Create a New Dataset", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "the new dataset, then enter a title for the dataset.", true, responseBodyArrayList);

            // The menu is named OwnerID, the field createDataset reads. Its options come from the
            // Users table with the condition text "UserType < 4" and carry UserID values, labelled
            // from the LastName, FirstName and SerfName columns with the given separators.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users",
                        " ", "0",
                        "UserID", "UserType < 4", "",
                        "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "",
                        60, userHash, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlField("Title", 1, "T", 1, "Title", null, 40, 80, true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Inserts a dataset from the create form. The steps run in a fixed order: both fields
        /// present, no existing row with the same encoded title, a new DatasetID obtained, then the
        /// insert. Each failing step writes its own message, if any, and returns before the next
        /// one runs.
        /// </summary>
        public void createDataset(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The current HttpRequest travels in userHash. Indexing it by name searches the query
            // string, form, cookie and server-variable collections, and yields null when the name
            // is absent.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sOwnerID = httpRequest["OwnerID"];
            string sTitle = httpRequest["Title"];

            bool bFieldWasEmpty = false;
            // Null covers a field absent from the post and zero length covers one left empty; a
            // title made only of spaces passes this test.
            if (sOwnerID == null || sOwnerID.Length == 0
                || sTitle == null || sTitle.Length == 0)
            {
                bFieldWasEmpty = true;
            }
            if (bFieldWasEmpty)
            {
                AppendHtmlTotalFeedbackMessage("Create a Dataset",
                    "A field was left blank on the dataset creation form.",
                    "The dataset cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sql = "select * from Datasets where ";
            // Titles are stored after ConvertCriticalCharsToHtmlHexCodes, as the insert below
            // does, so the lookup encodes the posted title the same way. Comparing the raw title
            // would miss stored titles whose characters were converted.
            sql += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";

            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);

            bool datasetAlreadyExists = false;

            // A null reader counts as no duplicate, and the method goes on to the insert.
            if (dataReader != null)
            {
                if (dataReader.Read())
                    datasetAlreadyExists = true;

                dataReader.Close();
            }

            string sText;

            if (datasetAlreadyExists)
            {
                AppendHtmlHeading("Dataset Not Created", true, false, 2, userHash, responseBodyArrayList);

                sText = "";
                sText = "The dataset was not created because it already exists.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                // The duplicate branch writes no frame and returns right after the option links,
                // without showing the sysadmin menu body.
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The dataset title must be unique.<p>", true, responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

                return;
            }

            // GetIdentityForColumnInTable supplies the new DatasetID, and 0 signals that none
            // could be obtained; this method then returns without writing a message of its own.
            int iDatasetID = GetIdentityForColumnInTable("Datasets", "DatasetID", userHash, responseBodyArrayList);
            if (iDatasetID == 0) return;

            // The values are positional (DatasetID, OwnerID, Title), so they must follow the
            // column order of the Datasets table. OwnerID passes through toSqlInteger, so
            // unparsable text is stored as owner 0, which displayMenuOfDatasets leaves out of its
            // menu.
            sql = "insert into Datasets values ("
                + iDatasetID + ", " + toSqlInteger(sOwnerID) + ", '"
                + ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()) + "')";

            // Any nonzero result is treated as success and zero as failure.
            int result = SubmitSQLExecuteNonQuery(sql, userHash);

            if (result != 0)
            {
                AppendHtmlHeading("New Dataset Created", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The dataset has been created.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                AppendHtmlHeading("Dataset Not Created", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The dataset has not been created.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            AppendHtmlBreak(responseBodyArrayList);
            // The sysadmin menu body follows either outcome, with no option links added here.
            displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Form for deleteDataset: a single DatasetID menu listing every dataset by title.
        /// </summary>
        public void displayDeleteDatasetForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);

            AppendHtmlHeading("Delete a Dataset", true, false, 2, userHash, responseBodyArrayList);
            // Posts to the deleteDataset command; the heading is written before the form opens.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteDataset", responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Pull down the menu to select the name of the dataset", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "you want to delete, and click the Delete button.", true, responseBodyArrayList);

            AppendHtmlDropdownMenuFedFromTable("DatasetID", 1, "Datasets",
                 " ", "0",
                "DatasetID", "", "", "Title", "", "", "", "", "", "", "", "",
                60, userHash, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Deletes a dataset and then the backpack entries and variables that belong to it. The two
        /// child deletes only run when the Datasets delete reports a nonzero result.
        /// </summary>
        public void deleteDataset(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            // Non-numeric input becomes "0" here, so the WHERE clause only matches a dataset whose
            // ID is 0.
            string sDatasetID = toSqlInteger(httpRequest["DatasetID"]);

            string sql = null;

            sql = "delete from Datasets where DatasetID = " + sDatasetID;
            int result = SubmitSQLExecuteNonQuery(sql, userHash);

            if (result != 0)
            {
                // Backpacks rows are found through Variables, so they must be deleted before the
                // Variables rows. Reversing the two statements would leave the subquery with no
                // VarIDs and the backpack rows in place.
                sql = "delete from Backpacks where VarID IN (select VarID from Variables where DatasetID = "
                    + sDatasetID + ")";
                // The results of the two child deletes are not examined; the success text below is
                // shown whatever they return.
                SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from Variables where DatasetID = " + sDatasetID;
                SubmitSQLExecuteNonQuery(sql, userHash);

                AppendHtmlHeading("Dataset Deleted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The dataset has been deleted,", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "along with all backpack variables", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "associated with the dataset.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                AppendHtmlHeading("Dataset Not Deleted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The dataset was not deleted.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            AppendHtmlBreak(responseBodyArrayList);
            displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);
        }

        /// <summary>
        /// First step of reconfiguring a dataset: a menu of datasets that posts the chosen
        /// DatasetID to reconfigureSpecificDataset, which writes the editable fields.
        /// </summary>
        public void displayReconfigureDatasetForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlHeading("Reconfigure an Existing Dataset", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true,
                c.sMyIPAddress + "/Default.aspx?reconfigureSpecificDataset", responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Pull down the menu to select the dataset you want", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Dataset", false, responseBodyArrayList);
            AppendHtmlDropdownMenuFedFromTable("DatasetID", 1, "Datasets", "", "",
                "DatasetID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Second step of reconfiguring: loads the chosen dataset's owner and title, then writes a
        /// form that posts DatasetID, OwnerID and Title to reconfigureDataset.
        /// </summary>
        public void displayReconfigureSpecificDatasetForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

            string sDatasetID = toSqlInteger(httpRequest["DatasetID"]);
            string sOwnerID = "";
            string sTitle = "";

            // The ID spliced in here is the toSqlInteger form of the posted value.
            string sql = "Select OwnerID, Title from Datasets where DatasetID = " + sDatasetID;
            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            if (dataReader.Read())
            {
                // OwnerID is read as an int and turned into text so it can be passed to the owner
                // menu below as the value of the current owner.
                sOwnerID = "" + (int)dataReader["OwnerID"];
                sTitle = (string)dataReader["Title"];
                // The title is trimmed, which drops any padding carried by the stored value.
                if (sTitle != null) sTitle = sTitle.Trim();
                else sTitle = "";
            }
            else
            {
                // An unknown DatasetID ends the method with nothing written, not even a heading.
                if (dataReader != null) dataReader.Close();
                return;
            }
            dataReader.Close();

            AppendHtmlHeading("Reconfigure a Dataset", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureDataset", responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "You chose to reconfigure the dataset named", true, responseBodyArrayList);
            // Stored titles hold HTML hex codes, so the title is converted back for display, and a
            // period is appended to end the sentence.
            string sMessage = ConvertHtmlHexCodesToChars(sTitle, false) + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

            // Carries sDatasetID in a field named DatasetID, so the post to reconfigureDataset
            // identifies the same row.
            AppendHtmlField(null, 3, "DatasetID", sDatasetID, 0, 0, true, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Use this menu if you want to change the dataset's owner.", true, responseBodyArrayList);

            // This is the same Users menu as the create form, named OwnerID; the trailing "UserID"
            // and sOwnerID arguments pass the column and value of the current owner.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users",
                        "", "", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName",
                        "--", "SerfName", "", "", "UserID", sOwnerID, 60, userHash, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "You may change the dataset's title by editing the field below.", true, responseBodyArrayList);

            // The field shows the converted title. reconfigureDataset encodes the edited text
            // again before storing it, in the same way createDataset does.
            AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(sTitle, false), 40, 80, true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "To register the changes, click the Reconfigure button.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Applies the reconfigure form with one UPDATE that sets title and owner by DatasetID. A
        /// nonzero result shows the new owner and title, read back afresh, and zero is reported as
        /// a missing dataset.
        /// </summary>
        public void reconfigureDataset(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

            string sDatasetID = toSqlInteger(httpRequest["DatasetID"]);
            // Both IDs pass through toSqlInteger, while the title is encoded further down in the
            // same way createDataset encodes it.
            string sOwnerID = toSqlInteger(httpRequest["OwnerID"]);
            string sTitle = httpRequest["Title"];

            string sql = null;
            sql = "update Datasets set Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString())
                + "', OwnerID = " + sOwnerID + " where DatasetID = " + sDatasetID;

            int result = SubmitSQLExecuteNonQuery(sql, userHash);
            if (result != 0)
            {
                // The owner name and title are looked up after the update, so they show what is
                // now stored.
                string sOwnerName = GetUserNameToDisplay(sOwnerID.ToString(), userHash, responseBodyArrayList);
                string sDatasetTitle = GetDatasetTitle(sDatasetID.ToString(), userHash, responseBodyArrayList);

                string sText1 = "Dataset " + sDatasetID + " has been updated.<p>";
                string sText2 = "The user named " + sOwnerName;
                string sText3 = "now owns the dataset named " + sDatasetTitle + ".";

                AppendHtmlHeading("Dataset Modified", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText1, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText2, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText3, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                string sText4 = "Dataset " + sDatasetID + "does not exist, so it was not updated.<p>";

                AppendHtmlHeading("Dataset Not Modified", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText4, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            AppendHtmlBreak(responseBodyArrayList);
            // Unlike createDataset and deleteDataset, this path adds a spacer and the option links
            // after the menu body.
            displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        // -------------------- variables -------------------- 

        public void listVariables(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Lists the variables of the dataset selected in userHash, followed by the menu body
            // that matches the user's Level: sysadmin below 3, instructor at 3 or above.
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            string sDataset = (string)userHash["Dataset"];
            // With no dataset chosen, only the menu bar, the banner and a feedback message are
            // written before the method returns.
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sName = "";
            AppendHtmlHeading("Dataset Variables", true, false, 2, userHash, responseBodyArrayList);

            // The dataset ID comes from userHash, not from the request, and is spliced in as it
            // stands; rows come back in VarID order.
            string sql = "Select * from Variables where datasetid = " + sDataset + " order by VarID";

            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            // A null reader is reported as a dataset without variables, named by its title.
            if (dataReader == null)
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sName = "There are no variables in the dataset named:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sName, true, responseBodyArrayList);
                sName = "\"" + GetDatasetTitle(sDataset.ToString(), userHash, responseBodyArrayList) + "\"";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sName, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                // The listing shows every column of the matching Variables rows, and the reader is
                // closed once they have been rendered.
                AppendHtmlDataReader(dataReader, "Dataset Variables", true, 16, 4, false, userHash, responseBodyArrayList);
                dataReader.Close();
            }

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            // Level must be a boxed int in userHash, because the cast throws if the key is missing
            // or holds another type. Any Level below 3 gets the sysadmin body with its dataset
            // commands.
            int iLevel = (int)userHash["Level"];
            if ( iLevel < 3)
                displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);
            else
                displayGutsOfInstrBackpackMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

            ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Form for createVariable: a Name text field plus Access and Type menus, posted to the
        /// createVariable command for the dataset selected in userHash.
        /// </summary>
        public void displayCreateVariableForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            string sDataset = (string)userHash["Dataset"];
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The dataset title is only shown on the form; createVariable takes the dataset from
            // userHash again when it runs.
            string sDatasetName = "\"" + GetDatasetTitle(sDataset.ToString(), userHash, responseBodyArrayList) + "\"";

            string sText = "";

            BeginHtmlForm("post", true,
                c.sMyIPAddress + "/Default.aspx?createVariable", responseBodyArrayList);

            AppendHtmlHeading("Create a New Variable", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            sText = "Use this form to create a new variable in the dataset named:";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDatasetName, true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);

            // A two-column table with label cells on the left and inputs on the right.
            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Var Name:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            AppendHtmlField("", 1, "Name", null, 40, 80, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Access:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // Access codes: 1 lets the student view the contents, 2 only the name, and 3 hides the
            // variable. createVariable stores the chosen number in the Access column, and no
            // option is marked selected here.
            BeginHtmlDropdownMenu("Access", 1, responseBodyArrayList);
            AppendHtmlDropdownMenu("1", "Student may view contents", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("2", "Student may view name", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("3", "Hidden from student", false, responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Type:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // Type codes: 1 numeric, 2 alphanumeric string, 3 file, stored in the Type column.
            BeginHtmlDropdownMenu("Type", 1, responseBodyArrayList);
            AppendHtmlDropdownMenu("1", "Numeric", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("2", "Alphanumeric string", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("3", "File", false, responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Inserts a variable into the selected dataset. The steps run in order: all three fields
        /// present, a dataset selected, no same-named variable in that dataset, a new VarID
        /// obtained, then the insert. Each failure writes its message, if any, and returns.
        /// </summary>
        public void createVariable(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sName = httpRequest["Name"];
            string sAccess = httpRequest["Access"];
            string sType = httpRequest["Type"];

            bool bFieldWasEmpty = false;
            // The three fields are checked for presence and length only; the codes' range is not
            // checked here.
            if (sName == null || sName.Length == 0
                || sAccess == null || sAccess.Length == 0
                || sType == null || sType.Length == 0)
            {
                bFieldWasEmpty = true;
            }
            if (bFieldWasEmpty)
            {
                AppendHtmlTotalFeedbackMessage("Create a Variable",
                    "A field was left blank on the variable creation form.",
                    "The variable cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sDataset = (string)userHash["Dataset"];
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // See if this is a new variable...

            string sql = "select * from Variables where datasetid = " + sDataset
                + " and Varname = '" + ConvertCriticalCharsToHtmlHexCodes(sName) + "'";

            // Names need only be unique within a dataset, so the same name may exist in another
            // one. The name is compared in encoded form, which is how the insert below stores it.
            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);

            bool variableAlreadyExists = false;

            // A null reader counts as no clash, and the insert goes ahead.
            if (dataReader != null)
            {
                if (dataReader.Read())
                    variableAlreadyExists = true;

                dataReader.Close();
            }

            string sText;

            if (variableAlreadyExists)
            {
                AppendHtmlHeading("Variable Not Created", true, false, 2, userHash, responseBodyArrayList);

                sText = "";
                sText = "The variable was not created because it already exists.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The variable name must be unique.<p>", true, responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

                return;
            }

            // A 0 from GetIdentityForColumnInTable ends the method without a message of its own.
            int iVarID = GetIdentityForColumnInTable("Variables", "VarID", userHash, responseBodyArrayList);
            if (iVarID == 0) return;

            // Positional insert: VarID, DatasetID, Access, Type, VarName, following the Variables
            // column order. Access and Type pass through toSqlInteger, so a non-numeric code is
            // stored as 0, and the dataset ID comes from userHash as it stands.
            sql = "insert into Variables values (" + iVarID + ", " + sDataset + ", " + toSqlInteger(sAccess)
                + ", " + toSqlInteger(sType) + ", '" + ConvertCriticalCharsToHtmlHexCodes(sName.ToString()) + "')";

            int result = SubmitSQLExecuteNonQuery(sql, userHash);

            if (result != 0)
            {
                AppendHtmlHeading("New Variable Created", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The variable has been created.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                AppendHtmlHeading("Variable Not Created", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The variable has not been created.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            AppendHtmlBreak(responseBodyArrayList);

            // Same Level split as listVariables: below 3 the sysadmin body, otherwise the
            // instructor body.
            int iLevel = (int)userHash["Level"];
            if (iLevel < 3)
                displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);
            else
                displayGutsOfInstrBackpackMenu(userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Form for deleteVariable, listing only the variables of the dataset selected in userHash.
        /// </summary>
        public void displayDeleteVariableForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                Convert.ToInt32(sColCellPadding);

            string sDataset = (string)userHash["Dataset"];
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            AppendHtmlHeading("Delete a Variable", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true,
                c.sMyIPAddress + "/Default.aspx?deleteVariable", responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Pull down the menu to select the name of the variable", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "you want to delete, and click the Delete button.", true, responseBodyArrayList);

            // The condition text "DatasetID = " plus the userHash dataset limits the options to
            // the current dataset; the values are VarIDs and the labels VarNames.
            AppendHtmlDropdownMenuFedFromTable("VarID", 1, "Variables",
                " ", "0",
                "VarID", "DatasetID = " + sDataset, "", "VarName", "", "", "", "", "", "", "", "",
                60, userHash, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Deletes a variable from the selected dataset and, when that matched a row, its rows in
        /// Backpacks.
        /// </summary>
        public void deleteVariable(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sVarID = toSqlInteger(httpRequest["VarID"]);

            string sDataset = (string)userHash["Dataset"];
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sql = null;
            // Because both VarID and DatasetID must match, a VarID that belongs to another dataset
            // deletes nothing and lands in the error branch.
            sql = "delete from Variables where VarID = " + sVarID + " and DatasetID = " + sDataset;
            int result = SubmitSQLExecuteNonQuery(sql, userHash);

            if (result != 0)
            {
                // Backpack rows are removed only after the variable row is gone, matched by VarID
                // alone, and the result of this delete is not examined.
                sql = "delete from Backpacks where VarID = " + sVarID;
                SubmitSQLExecuteNonQuery(sql, userHash);

                AppendHtmlHeading("Variable Deleted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The variable has been deleted", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "from the dataset and from", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "all of the user backpacks.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                AppendHtmlHeading("Dataset Not Deleted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The variable was not deleted.", true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            AppendHtmlBreak(responseBodyArrayList);

            int iLevel = (int)userHash["Level"];
            if (iLevel < 3)
                displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);
            else
                displayGutsOfInstrBackpackMenu(userHash, responseBodyArrayList);
        }

        /// <summary>
        /// First step of reconfiguring a variable: a menu of the selected dataset's variables that
        /// posts VarID to reconfigureSpecificVariable.
        /// </summary>
        public void displayReconfigureVariableForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sDataset = (string)userHash["Dataset"];
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            AppendHtmlHeading("Reconfigure an Existing Variable", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureSpecificVariable", responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Pull down the menu to select the variable you want", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Variable", false, responseBodyArrayList);
            // The menu is filtered to the current dataset, like the delete menu.
            AppendHtmlDropdownMenuFedFromTable("VarID", 1, "Variables", "", "",
                "VarID", "DatasetID = " + sDataset, "", "VarName", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Second step: loads the chosen variable's name, Access and Type and writes a form
        /// prefilled with them, posting VarID, VarName, Access and Type to reconfigureVariable.
        /// </summary>
        public void displayReconfigureSpecificVariableForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sDataset = (string)userHash["Dataset"];
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

            string sVarID = toSqlInteger(httpRequest["VarID"]);
            string sName = "";
            string sAccess = "";
            string sType = "";

            // This lookup uses VarID alone; the dataset filter is applied later by the UPDATE in
            // reconfigureVariable.
            string sql = "Select VarName, Access, Type from Variables where VarID = " + sVarID;
            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            // When no row is found, the three values stay empty and the form is still written,
            // with a blank name and no option marked.
            if (dataReader != null)
            {
                if (dataReader.Read())
                {
                    sName = (string)dataReader["VarName"];
                    if (sName != null) sName = sName.Trim();
                    else sName = "";
                    // Access and Type are turned into text such as "2" so they can be compared
                    // with the option values below.
                    sAccess = "" + (int)dataReader["Access"];
                    sType = "" + (int)dataReader["Type"];
                }
                dataReader.Close();
            }

            AppendHtmlHeading("Reconfigure a Variable", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureVariable", responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "You chose to reconfigure the variable named:", true, responseBodyArrayList);
            string sMessage = "\"" + ConvertHtmlHexCodesToChars(sName, false) + "\"";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Use the fields below to reconfigure the settings for this variable.", true, responseBodyArrayList);

            // Carries VarID through the post so reconfigureVariable updates the same row.
            AppendHtmlField(null, 3, "VarID", sVarID, 0, 0, true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Var Name:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The field is named VarName, which is the name reconfigureVariable reads, and it
            // shows the converted name.
            AppendHtmlField("", 1, "VarName", ConvertHtmlHexCodesToChars(sName, false), 40, 80, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Access:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            BeginHtmlDropdownMenu("Access", 1, responseBodyArrayList);
            // selectThisOne is reset before each option, so at most one option is marked. A stored
            // Access of 2 marks only "Student may view name", and a value outside 1 to 3 marks
            // none.
            bool selectThisOne = false;
            if (sAccess.Equals("1")) selectThisOne = true;
            AppendHtmlDropdownMenu("1", "Student may view contents", selectThisOne, responseBodyArrayList);
            selectThisOne = false;
            if (sAccess.Equals("2")) selectThisOne = true;
            AppendHtmlDropdownMenu("2", "Student may view name", selectThisOne, responseBodyArrayList);
            selectThisOne = false;
            if (sAccess.Equals("3")) selectThisOne = true;
            AppendHtmlDropdownMenu("3", "Hidden from student", selectThisOne, responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Type:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            BeginHtmlDropdownMenu("Type", 1, responseBodyArrayList);
            // Same pattern for Type: a stored 3 marks only "File".
            selectThisOne = false;
            if (sType.Equals("1")) selectThisOne = true;
            AppendHtmlDropdownMenu("1", "Numeric", selectThisOne, responseBodyArrayList);
            selectThisOne = false;
            if (sType.Equals("2")) selectThisOne = true;
            AppendHtmlDropdownMenu("2", "Alphanumeric string", selectThisOne, responseBodyArrayList);
            selectThisOne = false;
            if (sType.Equals("3")) selectThisOne = true;
            AppendHtmlDropdownMenu("3", "File", selectThisOne, responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "To register the changes, click the Reconfigure button.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Applies the reconfigure-variable form. The new name must not be used by another variable
        /// in the same dataset. If it is free, Variables is updated, and when the name actually
        /// changed the copy of the name in Backpacks is updated too.
        /// </summary>
        public void reconfigureVariable(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sDataset = (string)userHash["Dataset"];
            if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
            {
                string sExtra = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditStyle#Backpacks\">backpack</a>";
                AppendHtmlTotalFeedbackMessage("No Dataset", "No dataset is specified in the",
                    sExtra + " section of the style editor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

            string sVarID = toSqlInteger(httpRequest["VarID"]);
            string sName = httpRequest["VarName"];
            // Access and Type become digit strings, while VarName stays raw and is encoded or
            // quote-doubled where it enters SQL.
            string sAccess = toSqlInteger(httpRequest["Access"]);
            string sType = toSqlInteger(httpRequest["Type"]);

            // allGreen turns false only on a name clash; that skips the whole update block but not
            // the menu body that follows.
            bool allGreen = true;

            string sql = null;

            // See if a variable in this dataset already uses this name...

            sql = "select * from Variables where VarName = '" + ConvertCriticalCharsToHtmlHexCodes(sName.ToString())
                + "' and DatasetID = " + sDataset + " and VarID <> " + sVarID;
            // "VarID <>" excludes the variable itself, so keeping its current name is not a clash;
            // only another variable of this dataset with the same encoded name counts.
            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);

            if (dataReader != null)
            {
                // One matching row is enough to refuse the name, and the reader is closed in
                // either case.
                if (dataReader.Read())
                {
                    string sText;
                    sText = "The variable could not be named \"";
                    sText += sName + "\" because another variable has this name.";

                    AppendHtmlHeading("Variable Not Modified", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
                    sText = "Variable names must be unique within each dataset.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    allGreen = false;
                }
                dataReader.Close();
            }

            if (allGreen)
            {
                // This is read before the update, so it holds the name of the still unchanged row.
                // When the encoded new name equals it, Backpacks is left alone; any difference
                // sets changeBackpacksToo.
                string sOldName = GetVarNameFromVariables(sVarID.ToString(), userHash, responseBodyArrayList);
                bool changeBackpacksToo = false;

                // Make sure the old name was not HTML-encoded in the database...

                if (!sOldName.Equals(ConvertCriticalCharsToHtmlHexCodes(sName.ToString())))
                    changeBackpacksToo = true;

                // The UPDATE also requires the selected DatasetID, so a VarID from another dataset
                // matches no row and falls into the "does not exist" branch.
                sql = "update Variables set VarName = '" + ConvertCriticalCharsToHtmlHexCodes(sName.ToString()) + "', Access = " + sAccess
                    + ", Type = " + sType + " where VarID = " + sVarID + " and DatasetID = " + sDataset;
                int result = SubmitSQLExecuteNonQuery(sql, userHash);

                if (result != 0)
                {
                    // Backpacks rows carry their own VarName, so a rename has to be copied to
                    // every row with this VarID. Doubling each quote turns a name like O'Neil into
                    // the valid SQL literal 'O''Neil'. The result of that update is stored but not
                    // examined.
                    if (changeBackpacksToo)
                    {
                        // At this time, the name in the Backpacks table are not encoded...

                        sql = "update Backpacks set VarName = '" + sName.Replace("'", "''") + "' where VarID = " + sVarID;
                        result = SubmitSQLExecuteNonQuery(sql, userHash);
                    }

                    // The confirmation shows the name exactly as it was posted.
                    string sText1 = "The variable named \"";
                    sText1 = sText1 + sName + "\" has been updated.";

                    AppendHtmlHeading("Variable Modified", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText1, true, responseBodyArrayList);

                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                }
                else
                {
                    string sText2 = "Variable " + sVarID + "does not exist, so it was not updated.<p>";

                    AppendHtmlHeading("Variable Not Modified", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText2, true, responseBodyArrayList);

                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                }
            }

            AppendHtmlBreak(responseBodyArrayList);

            int iLevel = (int)userHash["Level"];
            if (iLevel < 3)
                displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);
            else
                displayGutsOfInstrBackpackMenu(userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Writes a dropdown named sMenuName listing the datasets this user may use and marking
        /// sDatasetID. Datasets are read in title order together with their owners, permission is
        /// worked out per dataset, and then the menu is written with a "No dataset" option of value
        /// 0 first.
        /// </summary>
        public void displayMenuOfDatasets( string sMenuName, string sDatasetID,
            Hashtable userHash, ArrayList responseBodyArrayList )
        {
            // These are parallel lists: entry n of alDatasetTitle, alDatasetID, alOwnerID and
            // alPermitted all describe the same dataset, so they must be filled together and never
            // reordered separately.
            ArrayList alDatasetTitle = new ArrayList();
            ArrayList alDatasetID = new ArrayList();
            ArrayList alOwnerID = new ArrayList();
            ArrayList alPermitted = new ArrayList();

            string sql = "";
            string sTitle = "";
            int iDatasetID = 0;
            int iOwnerID = 0;
            string sNameString = "";

            sql = "Select * from Datasets order by Title";

            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            if (dataReader != null)
            {
                while (dataReader.Read())
                {
                    iDatasetID = (int)dataReader["DatasetID"];
                    iOwnerID = (int)dataReader["OwnerID"];
                    sNameString = (string)dataReader["Title"];

                    if (sNameString != null) sNameString = sNameString.Trim();
                    else sNameString = "";

                    // Datasets with an OwnerID of 0 or less are dropped here and never appear in
                    // the menu, even when they are the selected one.
                    if (iOwnerID > 0)
                    {
                        alDatasetID.Add(iDatasetID);
                        alOwnerID.Add(iOwnerID);

                        // In the Datasets table, titles are HTML-encoded...

                        alDatasetTitle.Add(ConvertHtmlHexCodesToChars(sNameString, false));
                    }
                }
                dataReader.Close();
            }

            int n = 0;

            // Check access permissions for each dataset...

            if (alDatasetID.Count > 0)
            {
                n = 0;
                // Permission checks run only after the reader has been closed, so the queries they
                // make do not overlap it. Each dataset costs several lookups: the owner, the
                // owner's type and team membership.
                while (n < alDatasetID.Count)
                {
                    iDatasetID = (int)alDatasetID[n];

                    if (currenUserIsPermittedAccessToDataset
                        (iDatasetID, userHash, responseBodyArrayList))
                    {
                        alPermitted.Add(1);
                    }
                    else
                    {
                        alPermitted.Add(0);
                    }
                    n++;
                }
            }

            BeginHtmlDropdownMenu(sMenuName, 1, responseBodyArrayList);

            bool selectThisOne = false;

            // Null, "" or "0" means nothing is selected, so "No dataset" is marked.
            if (sDatasetID == null
                || sDatasetID.Equals("")
                || sDatasetID.Equals("0"))
            {
                selectThisOne = true;
            }
            // The value "0" matches the text the variable methods treat as no dataset selected.
            AppendHtmlDropdownMenu("0", "No dataset", selectThisOne, responseBodyArrayList);

            if (alDatasetTitle.Count > 0)
            {
                n = 0;
                while (n < alDatasetTitle.Count)
                {
                    sTitle = (string)alDatasetTitle[n];
                    int iCurDatasetID = (int)alDatasetID[n];

                    selectThisOne = false;
                    bool thisDatasetIsPermitted = true;

                    // The selected dataset skips the permission test, so it always stays listed
                    // and marked. With sDatasetID "5", dataset 5 appears selected even if
                    // alPermitted holds 0 for it, while an unselected dataset with 0 is left out.
                    if (sDatasetID != null && sDatasetID.Equals(iCurDatasetID.ToString()))
                    {
                        selectThisOne = true;
                    }
                    else
                    {
                        int thisOne = (int)alPermitted[n];
                        if (thisOne == 0)
                        {
                            thisDatasetIsPermitted = false;
                        }
                    }

                    iDatasetID = (int)alDatasetID[n];

                    if (thisDatasetIsPermitted)
                    {
                        // A dataset that is not permitted gets no option at all.
                        AppendHtmlDropdownMenu(iDatasetID.ToString(), sTitle, selectThisOne, responseBodyArrayList);
                    }

                    n++;
                }
            }

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
        }

        // Returns TRUE if current user is permitted to view or edit
        // things in this dataset...

        public Boolean currenUserIsPermittedAccessToDataset(int intDatasetID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The checks run in order and the first that passes returns true: the owner is type 1
            // or 2, the current user is the owner, both are team teachers in the current course,
            // or the current user's type is 2 or lower. An unknown dataset yields owner 0 here,
            // which goes through the same checks.
            int iOwnerID = getOwnerIDofDataset(intDatasetID, userHash, responseBodyArrayList);

            // Always permit access to datasets owned by a sysadmin or sysTeach user...

            int iOwnerUserType = GetUserTypeOfUserID(iOwnerID, userHash, responseBodyArrayList);
            if (iOwnerUserType == 1 || iOwnerUserType == 2) return true;

            // Permit access to a user's own datasets, and to any dataset whose
            // owner is on the instructional team with the current user...

            int curUserID = (int)userHash["ID"];
            if (curUserID == iOwnerID) return true;

            // ID, Type and Course must be boxed ints in userHash; a missing key or another type
            // makes these casts throw.
            int userType = (int)userHash["Type"];
            int curCourseID = (int)userHash["Course"];

            // Both the current user and the owner must be team teachers in the user's current
            // course; membership in different courses does not count.
            if (IsUserTeamTeacherInCourse(curCourseID, curUserID, userHash, responseBodyArrayList)
                && IsUserTeamTeacherInCourse(curCourseID, iOwnerID, userHash, responseBodyArrayList))
            {
                return true;
            }

            // If the user is sysadmin or sysTeach, permit access...

            if (userType <= 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the OwnerID of a dataset, or 0 when the scalar query yields null, such as when
        /// no row has that DatasetID.
        /// </summary>
        public int getOwnerIDofDataset(int intDatasetID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int result = 0;
            string sql = "Select OwnerID from Datasets where DatasetID = " + intDatasetID;

            object singleResult = SubmitSqlExecuteScalar(sql, userHash);
            // A non-null result is unboxed straight to int.
            if (singleResult != null)
                result = (int)singleResult;

            return result;
        }

        // -------------------- backpacks -------------------- 

        public void CaptureFrameToBackpack(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Echoes a capture request back to the user. The URL is required and the six frame
            // values are optional; this method stores nothing in the backpack or the database.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sURL = httpRequest["URL"];
            string sFrame1 = httpRequest["Frame1"];
            string sFrame2 = httpRequest["Frame2"];
            string sFrame3 = httpRequest["Frame3"];
            string sFrame4 = httpRequest["Frame4"];
            string sFrame5 = httpRequest["Frame5"];
            string sFrame6 = httpRequest["Frame6"];

            bool bFieldWasEmpty = false;
            // Only the URL is checked; the frame values may be absent.
            if (sURL == null || sURL.Length == 0)
            {
                bFieldWasEmpty = true;
            }
            if (bFieldWasEmpty)
            {
                AppendHtmlTotalFeedbackMessage("Capture Frame to Backpack",
                    "A field was left blank on the capture frame to backpack form.",
                    "The frame cannot be captured.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sFrameInfo;
            string sUserInfo;

            // Every echoed value is HTML-encoded, so markup in the posted text shows as plain
            // text; a missing frame value adds nothing to the concatenation.
            sFrameInfo = "frame1 = " + HttpUtility.HtmlEncode(sFrame1) + " frame2 = " + HttpUtility.HtmlEncode(sFrame2) +
                         " frame3 = " + HttpUtility.HtmlEncode(sFrame3);
            sUserInfo = "frame4 = " + HttpUtility.HtmlEncode(sFrame4) + " frame5 = " + HttpUtility.HtmlEncode(sFrame5) +
                         " frame6 = " + HttpUtility.HtmlEncode(sFrame6);

            AppendHtmlTotalFeedbackMessage("Capture Frame to Backpack", "The URL to be captured is:",
                     HttpUtility.HtmlEncode(sURL), sFrameInfo, sUserInfo, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Upload form: a file input named UploadedFile and a Directory field, posted as multipart
        /// data to UploadToBackpack, plus links to the other backpack pages.
        /// </summary>
        public void displayUploadToBackpackForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int curUserID = (int)userHash["ID"];

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);

            string sText = null;

            // Multipart encoding is what makes the browser send the file's bytes, which
            // UploadToBackpack reads from Request.Files.
            BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?UploadToBackpack", userHash, responseBodyArrayList);

            AppendHtmlHeading("Upload a File Into Your Backpack", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            sText = "To upload a file from your local computer to your backpack,";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "type the file's complete drive/path/filename into the box below,";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "or click the Browse button to get your computer to help you find the file.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            // The file input is written as raw HTML through AppendHtmlText, and its name must
            // match the Files key that UploadToBackpack reads.
            sText = "<input name=\"UploadedFile\" type=\"file\" value=\"\">";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            sText = "If you want the file uploaded to a folder inside your backpack,";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "enter the name of the folder into the following field:";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            // UploadToBackpack splits this field on "/", so a nested folder is typed as "a/b".
            AppendHtmlField("", 1, "Directory", null, 48, 256, true, responseBodyArrayList);
            sText = "If the folder does not exist, Serf will create it for you.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            sText = "Click the Upload button when you are ready to upload the file.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            AppendHtmlSubmitButton("Upload", false, responseBodyArrayList);

            // Create the backpack directory if it doesn't exist yet...

            string sDirectoryPath = c.sSerfBackpackDirectory;
            // The folder name is "User" followed by the numeric ID, so user 7 gets "User7\" under
            // the backpack directory.
            sDirectoryPath += "User" + curUserID + "\\";
            // The user's folder is created as soon as the form is shown, and
            // Directory.CreateDirectory does nothing if it already exists.
            Directory.CreateDirectory(sDirectoryPath);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewBackpack\">View Backpack</a>";
            sText += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        public void displayDownloadToBackpackForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int curUserID = (int)userHash["ID"];

            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iColCellPadding = Convert.ToInt32(sColCellPadding);

            string sText = null;

            BeginHtmlMultipartForm("post", true, 
                c.sMyIPAddress + "/Default.aspx?DownloadToBackpack", userHash, responseBodyArrayList);

            AppendHtmlHeading("Download a File Into Your Backpack", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            sText = "To download a file from the Internet into your backpack,";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "type the file's complete Web address into the box below.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "Most Web addresses begin with http:// so that much has been filled in for you.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            AppendHtmlField("", 1, "WebAddress", "http://", 60, 255, true, responseBodyArrayList);
            sText = "What name or title do you want this file to have in your backpack?";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "Type the name or title into this box:";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            AppendHtmlField("", 1, "Filename", "", 44, 255, true, responseBodyArrayList);

            sText = "If you want the file downloaded to a folder inside your backpack,";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            sText = "enter the name of the folder into the following field:";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            // DownloadToBackpack splits this field on "\", unlike the upload form's "/".
            AppendHtmlField("", 1, "Directory", null, 44, 256, true, responseBodyArrayList);
            sText = "If the folder does not exist, Serf will create it for you.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            sText = "Click the Download button when you are ready to download the file.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            
            AppendHtmlSubmitButton("Download", false, responseBodyArrayList);

            // Create the backpack directory if it doesn't exist yet...

            string sDirectoryPath = c.sSerfBackpackDirectory;
            sDirectoryPath += "User" + curUserID + "\\";
            Directory.CreateDirectory(sDirectoryPath);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewBackpack\">View Backpack</a>";
            sText += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Saves an uploaded file into the user's backpack. The checks run in this order, each
        /// returning with its own message: grades permission for the current course, a non-empty
        /// filename, the size limit, uploads enabled, and the per-user byte total. Then come a
        /// containment check for each folder while the Directory path is created, and a final
        /// containment check on the full file path before the save.
        /// </summary>
        public void UploadToBackpack(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int curCourseID = (int)userHash["Course"];
            int curUserID = (int)userHash["ID"];

            Records recordsObj = new Records();

            // If the user in question is not allowed access to grading fields in 
            // this course, deny the request...

            if (!recordsObj.isThisUserPermittedAccessToGradesInCourse
                (curCourseID, userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage("Access to Web Space Denied",
                    "You are not authorized to upload files to the Backpack space for this course.",
                    "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);

                return;
            }

            string sMessage = "";

            // Grab the name of the file to be uploaded...

            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sDirectory = httpRequest["Directory"];
            // The key matches the name of the file input on the upload form.
            HttpPostedFile hpf = httpRequest.Files["UploadedFile"];
            // FileName is the name the browser sent, and some browsers send a full client path
            // such as "C:\Users\me\notes.txt"; the loop further down reduces that to "notes.txt".
            string sFilename = hpf.FileName;

            // Check for error conditions...

            bool bFieldWasEmpty = false;

            // An empty name means the file input was left blank.
            if (sFilename == null || sFilename.Length == 0)
            {
                bFieldWasEmpty = true;
            }

            if (bFieldWasEmpty)
            {
                AppendHtmlTotalFeedbackMessage("File Not Uploaded", "The file was not uploaded"
                    + " because the filename field was empty.", "", "", "", userHash, responseBodyArrayList);

                return;
            }

            // Error check file size here, since we don't know the size 
            // of the uploadeded file until we see it arrive...

            if (hpf.InputStream.Length > c.iMaxUploadFileSize)
            {
                // The comparison is strictly greater, so a file exactly c.iMaxUploadFileSize bytes
                // long is accepted.
                sMessage = "The maximum size permitted on this server is ";
                sMessage += c.iMaxUploadFileSize + " bytes.";

                AppendHtmlTotalFeedbackMessage("File Is Too Large", "You cannot upload this file"
                    + " because your file is too large.",
                    sMessage, "You need to reduce the size of the file, or talk with your system administrator",
                    "about what to do, since the file is too big right now.", userHash, responseBodyArrayList);
                return;
            }

            // Error check whether uploads are enabled...

            if (!c.bAllowWebsiteUploads)
            {
                AppendHtmlTotalFeedbackMessage("Unsupported Feature",
                    "The Upload File option has been disabled on this server.", 
                    "If you think it should be supported, contact your Serf system administrator.",
                    "", "", userHash, responseBodyArrayList);

                return;
            }

            string filenameAsPosted = sFilename;

            // This path uses "/" where the other methods use "\"; isPathInsideFolder normalizes
            // both through GetFullPath.
            string sDirectoryPath = c.sSerfBackpackDirectory;
            sDirectoryPath += "User" + curUserID + "/";

            // This is the length of the user-folder prefix, used after the save to show the file's
            // path relative to the backpack.
            int backpackFolderLength = sDirectoryPath.Length;

            Directory.CreateDirectory(sDirectoryPath);

            SystemRequest systemRequestObj = new SystemRequest();
            // The total excludes the file being uploaded, so the request is refused only once the
            // stored total already exceeds c.iMaxUploadBytesPerAuthor.
            long totalBytesCurrentlyUploadedByThisUser =
                systemRequestObj.getBytesUploadedByCurrentUserSoFar(userHash, responseBodyArrayList);

            if (totalBytesCurrentlyUploadedByThisUser > c.iMaxUploadBytesPerAuthor)
            {
                sMessage = "The current limit on this server is ";
                sMessage += c.iMaxUploadBytesPerAuthor + " bytes.";

                AppendHtmlTotalFeedbackMessage("File Upload Limit Exceeded", "You have exceeded the maximum"
                    + " number of bytes allowed for users",
                    "to upload on this server.  Try deleting some of the files you no longer need.",
                    sMessage, "If you think the limit should be increased, contact your Serf system administrator.", userHash, responseBodyArrayList);
                return;
            }

            // A Directory of only whitespace is ignored, and the file goes into the user folder
            // itself.
            if (sDirectory != null && sDirectory.Trim().Length > 0)
            {
                string sDir = sDirectory.Trim();

                // Trailing slashes are removed so the last segment is never empty.
                while (sDir.EndsWith("/"))
                {
                    sDir = "" + sDir.Substring(0, sDir.Length - 1);
                }

                bool allThere = false;

                // Each pass cuts off the text up to the first "/", appends it, checks it and
                // creates the folder. With Directory "a/b" and the folder ".../User7/", the first
                // pass gives ".../User7/a"; on the second pass no "/" is left, so a separator and
                // "b" are appended, giving ".../User7/a/b".
                while (!allThere)
                {
                    int indx = sDir.IndexOf("/");

                    if (indx != -1)
                    {
                        // An index of 0 means a leading or doubled slash, and that empty segment
                        // is skipped without touching the path.
                        if (indx != 0)
                        {
                            sDirectoryPath += sDir.Substring(0, indx);
                            // The check comes before CreateDirectory, so a ".." segment cannot
                            // create a folder outside the backpack. "../User8" makes the path
                            // ".../User7/..", which resolves to the backpack root and is refused.
                            if (!isPathInsideFolder(c.sSerfBackpackDirectory + "User" + curUserID, sDirectoryPath))
                            {
                                AppendHtmlTotalFeedbackMessage("File Not Uploaded", "The file was not uploaded"
                                    + " because the folder is not inside your backpack.", "", "", "", userHash, responseBodyArrayList);
                                return;
                            }
                            Directory.CreateDirectory(sDirectoryPath);
                        }
                        sDir = "" + sDir.Substring(indx + 1);
                    }
                    else
                    {
                        // The last segment is appended after a separator, added only if the path
                        // does not already end in one.
                        if (sDir.Length > 0)
                        {
                            if (!sDirectoryPath.EndsWith("/")) sDirectoryPath += "/";
                            sDirectoryPath += sDir;
                            if (!isPathInsideFolder(c.sSerfBackpackDirectory + "User" + curUserID, sDirectoryPath))
                            {
                                AppendHtmlTotalFeedbackMessage("File Not Uploaded", "The file was not uploaded"
                                    + " because the folder is not inside your backpack.", "", "", "", userHash, responseBodyArrayList);
                                return;
                            }
                            Directory.CreateDirectory(sDirectoryPath);
                        }
                        allThere = true;
                    }
                }
            }

            // Proceed with the upload...

            string sFilename2 = sFilename;

            // Strips everything up to the last backslash from the client name, so
            // "C:\Users\me\notes.txt" becomes "notes.txt". Forward slashes are not stripped and
            // are left to the containment check below.
            bool remove = false;
            while (!remove)
            {
                int pos = sFilename2.IndexOf("\\");
                if (pos != -1)
                {
                    sFilename2 = "" + sFilename2.Substring(pos + 1);
                }
                else
                {
                    remove = true;
                }
            }

            // The final path is the folder, one separator and the stripped name.
            string finalDirectoryPath = sDirectoryPath;
            if (!finalDirectoryPath.EndsWith("/")) finalDirectoryPath += "/";
            finalDirectoryPath += sFilename2;

            // This is the last check on the complete target: a name such as "../../x.txt" resolves
            // outside the user folder and is refused before anything is written.
            if (!isPathInsideFolder(c.sSerfBackpackDirectory + "User" + curUserID, finalDirectoryPath))
            {
                AppendHtmlTotalFeedbackMessage("File Not Uploaded", "The file was not uploaded"
                    + " because its name does not lead into your backpack.", "", "", "", userHash, responseBodyArrayList);
                return;
            }

            if (hpf != null)
            {
                // An existing file of the same name is replaced.
                if (File.Exists(finalDirectoryPath)) File.Delete(finalDirectoryPath);
                hpf.SaveAs(finalDirectoryPath);

                AppendHtmlHeading("File Uploaded Successfully", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "Your file uploaded successfully into your backpack, where its filename is:",
                               true, responseBodyArrayList);

                // The short name is the part after the user folder, for example "a/b/notes.txt".
                string sShortName = "" + finalDirectoryPath.Substring(backpackFolderLength);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sShortName, true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

                sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewBackpack\">View Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                AppendHtmlHeading("File Upload Failed", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "No file was attached to the request, so nothing was uploaded.",
                    true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Stores a web resource, or a file already in the backpack, under a new name in the
        /// backpack. The source is first read into alOutputText. Then the size limit, uploads
        /// enabled, the per-user total, folder containment while Directory is created, and
        /// containment of the output path are checked in that order, and only then is the text
        /// written out.
        /// </summary>
        public void DownloadToBackpack(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int curCourseID = (int)userHash["Course"];
            int curUserID = (int)userHash["ID"];

            Records recordsObj = new Records();

            // If the user in question is not allowed access to grading fields in 
            // this course, deny the request...

            if (!recordsObj.isThisUserPermittedAccessToGradesInCourse
                (curCourseID, userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage("Access to Web Space Denied",
                    "You are not authorized to download files to the Backpack space for this course.",
                    "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);

                return;
            }

            // Get the URL string to be downloaded...

            string sMessage = "";
 
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sWebAddress = httpRequest["WebAddress"];
            string sFilename = httpRequest["Filename"];
            string sDirectory = httpRequest["Directory"];

            // Check for error conditions...

            bool bFieldWasEmpty = false;

            // Directory is optional; WebAddress and Filename are both required.
            if (sWebAddress == null || sWebAddress.Length == 0
                || sFilename == null || sFilename.Length == 0)
            {
                bFieldWasEmpty = true;
            }

            if (bFieldWasEmpty)
            {
                AppendHtmlTotalFeedbackMessage("File Not Uploaded", "The file was not uploaded"
                    + " because a required field was empty.", "", "", "", userHash, responseBodyArrayList);

                return;
            }

            ArrayList alOutputText = new ArrayList();
            ArrayList alMessagesToDisplay = new ArrayList();

            bool success = true;

            // See if this is a local file in the user's backpack; if it is, just read it in...

            ImportExport importExportObj = new ImportExport();
            bool getResult = false;

            // This folder is the containment root for the request, used both for a local source
            // and for every output path.
            string sBackpackFolder = c.sSerfBackpackDirectory + "User" + curUserID + "\\";

            // When WebAddress names a file that exists on the server, that file is read from disk,
            // but only if it lies inside this user's backpack; any other address goes to
            // ImportExport.
            if (File.Exists(sWebAddress))
            {
                if (isPathInsideFolder(sBackpackFolder, sWebAddress))
                {
                    GetFileIntoArrayList(sWebAddress, alOutputText);
                }
                else
                {
                    alMessagesToDisplay.Add("The download source file is not in your backpack.");
                    success = false;
                }
            }
            else
            {
                // A false result from the fetch is reported as a source that is empty or does not
                // exist.
                getResult = importExportObj.getFileFromSocketIntoArrayList
                    (false, sWebAddress, alOutputText, userHash, responseBodyArrayList);

                if (!getResult)
                {
                    alMessagesToDisplay.Add("The download source file did not return any data.");
                    alMessagesToDisplay.Add("It is either empty, or it does not exist.");
                    success = false;
                }
            }

            // The messages gathered above are shown together in one frame, and the method ends
            // with the option links.
            if (!success)
            {
                AppendHtmlHeading("Download Not Successful", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                for (int n = 0; n < alMessagesToDisplay.Count; n++)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        (string)alMessagesToDisplay[n], true, responseBodyArrayList);
                }

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // Error check file size here...

            int totalFilesize = 0;

            // The size is the total character count of the collected strings, compared with the
            // same limit the upload applies to bytes.
            for (int n = 0; n < alOutputText.Count; n++)
            {
                sMessage = (string)alOutputText[n];
                totalFilesize += sMessage.Length;
            }

            if (totalFilesize > c.iMaxUploadFileSize)
            {
                sMessage = "The maximum file size permitted on this server is ";
                sMessage += c.iMaxUploadFileSize + " bytes.";

                AppendHtmlTotalFeedbackMessage("File Is Too Large", "You cannot download this file"
                    + " because it is too large.",
                    sMessage, "You need to download a smaller version of the file, or talk with your system administrator",
                    "about what to do, since the file is too big right now.", userHash, responseBodyArrayList);

                return;
            }

            // Error check whether uploads are enabled...

            if (!c.bAllowWebsiteUploads)
            {
                AppendHtmlTotalFeedbackMessage("Unsupported Feature",
                    "The Download File option has been disabled on this server.",
                    "If you think it should be supported, contact your Serf system administrator.",
                    "", "", userHash, responseBodyArrayList);

                return;
            }

            // Create the backpack directory if it doesn't exist yet...

            string sDirectoryPath = c.sSerfBackpackDirectory;
            sDirectoryPath += "User" + curUserID + "\\";

            // This prefix length is used for sShortName after the write.
            int backpackFolderLength = sDirectoryPath.Length;

            Directory.CreateDirectory(sDirectoryPath);

            // Error check whether the per-student upload limit has been exceeded...

            SystemRequest systemRequestObj = new SystemRequest();
            long totalBytesCurrentlyUploadedByThisUser =
                systemRequestObj.getBytesUploadedByCurrentUserSoFar(userHash, responseBodyArrayList);

            // Same rule as the upload: the stored total before this file is compared with the
            // limit.
            if (totalBytesCurrentlyUploadedByThisUser > c.iMaxUploadBytesPerAuthor)
            {
                sMessage = "The current limit on this server is ";
                sMessage += c.iMaxUploadBytesPerAuthor + " bytes.";

                AppendHtmlTotalFeedbackMessage("File Upload Limit Exceeded", "You have exceeded the maximum"
                    + " number of bytes allowed for users",
                    "to upload on this server.  Try deleting some of the files you no longer need.",
                    sMessage, "If you think the limit should be increased, contact your Serf system administrator.", userHash, responseBodyArrayList);
                return;
            }

            // If a directory has been specified in the upload request, add
            // the sub-directories into our ticket...

            if (sDirectory != null && sDirectory.Trim().Length > 0)
            {
                string sDir = sDirectory.Trim();

                // This is the same segment loop as the upload, but split on "\" after trailing
                // backslashes are removed, so "a\b" gives "...\User7\a" and then "...\User7\a\b".
                while (sDir.EndsWith("\\"))
                {
                    sDir = "" + sDir.Substring(0, sDir.Length - 1);
                }

                bool allThere = false;

                while (!allThere)
                {
                    int indx = sDir.IndexOf("\\");

                    if (indx != -1)
                    {
                        if (indx != 0)
                        {
                            sDirectoryPath += sDir.Substring(0, indx);
                            // As in the upload, each step is checked before CreateDirectory, so
                            // "..\User8" is refused.
                            if (!isPathInsideFolder(sBackpackFolder, sDirectoryPath))
                            {
                                AppendHtmlTotalFeedbackMessage("Download Failed", "The file was not downloaded"
                                    + " because the folder is not inside your backpack.", "", "", "", userHash, responseBodyArrayList);
                                return;
                            }
                            Directory.CreateDirectory(sDirectoryPath);
                        }
                        sDir = "" + sDir.Substring(indx + 1);
                    }
                    else
                    {
                        if (sDir.Length > 0)
                        {
                            if (!sDirectoryPath.EndsWith("\\")) sDirectoryPath += "\\";
                            sDirectoryPath += sDir;
                            if (!isPathInsideFolder(sBackpackFolder, sDirectoryPath))
                            {
                                AppendHtmlTotalFeedbackMessage("Download Failed", "The file was not downloaded"
                                    + " because the folder is not inside your backpack.", "", "", "", userHash, responseBodyArrayList);
                                return;
                            }
                            Directory.CreateDirectory(sDirectoryPath);
                        }
                        allThere = true;
                    }
                }
            }

            // Write out the output text file...

            string outputFilename = sDirectoryPath;

            // A separator is added only if the folder path does not already end in one.
            if (!outputFilename.EndsWith("\\")) outputFilename += "\\";
            // Filename is appended as typed, without stripping, so it may itself contain folders;
            // the check below makes sure the result still lies in the backpack.
            outputFilename += sFilename;

            if (!isPathInsideFolder(sBackpackFolder, outputFilename))
            {
                AppendHtmlTotalFeedbackMessage("Download Failed", "The file was not downloaded"
                    + " because its name does not lead into your backpack.", "", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Delete the output file if it already exists...

            File.Delete(outputFilename);

            // File.Delete does nothing when the file is absent. Removing an existing file first
            // matters because OpenOrCreate opens it without truncating, so a shorter new text
            // would otherwise leave old bytes at the end.
            FileStream fsObj = new FileStream(outputFilename, FileMode.OpenOrCreate);
            if (fsObj == null)
            {
                AppendHtmlTotalFeedbackMessage("Download Failed",
                    "The download failed because the following file could not be created:",
                    outputFilename, "The filename you specified contains invalid characters.",
                    "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }

            try
            {
                // StreamWriter writes UTF-8 by default and adds no separators, so the file is the
                // exact concatenation of the collected strings; closing the writer also closes
                // fsObj.
                StreamWriter sw = new StreamWriter(fsObj);
                for (int n = 0; n < alOutputText.Count; n++)
                {
                    sMessage = (string)alOutputText[n];
                    sw.Write(sMessage);
                }
                sw.Close();
            }
            catch
            {
                // Any exception raised while writing ends here with this message.
                AppendHtmlTotalFeedbackMessage("Download Failed",
                    "An error occurred during the writing of the file:",
                    outputFilename, "This indicates a system problem on the server.",
                    "Please tell your server administrator this happened.", userHash, responseBodyArrayList);
                return;
            }

            // Report the results of the download...

            AppendHtmlHeading("File Downloaded Successfully", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "The file downloaded successfully into your backpack, where its filename is:",
                true, responseBodyArrayList);

            string sShortName = "" + outputFilename.Substring(backpackFolderLength);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFilename, true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewBackpack\">View Backpack</a>";
            sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
            sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        // Displays an item in the backpack, which may just   
        // be a directory listing of what's in the folder...

        public void ViewBackpackItem(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Serves one backpack item named by the command, or lists it when it is a folder. The
            // command has the form prefix.userID.itemName, so "ViewBackpackItem.7.a\notes.txt"
            // gives user "7" and item "a\notes.txt".
            string sCommand = (string)userHash["Command"];

            string sUserID = "";
            string sItemName = "";
            string folderPath = "";
            string sResultString = "";
            string sFileExtn = "";
            string sMessage = "";

            // Grab the filename out of the backpack command...

            int firstPeriod = sCommand.IndexOf(".");
            if (firstPeriod == -1)
            {
                AppendHtmlTotalFeedbackMessage("Cannot View Item",
                    "The command is invalid.",
                    "The delimiters cannot be parsed.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The second period is searched for after the first, so the user ID is the text
            // between them.
            int secondPeriod = sCommand.IndexOf(".", firstPeriod + 1);
            if (secondPeriod == -1)
            {
                AppendHtmlTotalFeedbackMessage("Cannot View Item",
                    "The command is invalid.",
                    "The delimiters cannot be parsed.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Everything after the second period, periods included, becomes the item name.
            sUserID = sCommand.Substring(firstPeriod + 1, secondPeriod - firstPeriod - 1);
            sItemName = sCommand.Substring(secondPeriod + 1);

            // A command like "ViewBackpackItem..x" yields an empty user ID and is refused here.
            if (sUserID.Length == 0 || sItemName.Length == 0)
            {
                AppendHtmlTotalFeedbackMessage("Cannot View Item",
                    "The command did not contain a user ID and an item name.",
                    "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int curUserID = (int)userHash["ID"];
            // The ID in the command must equal the current user's ID, compared as text, so "07"
            // does not match user 7.
            if (!curUserID.ToString().Equals(sUserID))
            {
                AppendHtmlTotalFeedbackMessage("Cannot View Item",
                    "You are denied access to view this item because you do not own it.",
                    "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sPath = c.sSerfBackpackDirectory;
            sPath += "User" + curUserID + "\\" + sItemName;

            // The path goes through ConvertHtmlHexCodesToChars before the containment check, so
            // the check sees the same string that is then opened or listed.
            sPath = ConvertHtmlHexCodesToChars(sPath, true);
            // An item such as "..\User8\a" resolves into another user's folder and is refused
            // here.
            if (!isPathInsideFolder(c.sSerfBackpackDirectory + "User" + curUserID, sPath))
            {
                AppendHtmlTotalFeedbackMessage("Cannot View Item",
                    "The item is not inside your backpack.",
                    "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }
            if (!Directory.Exists(sPath))
            {
                // The extension is taken from the last period if that lies beyond the second one,
                // so "ViewBackpackItem.7.notes.txt" gives ".txt" including its period; with no
                // such period the fallback is "html" without one.
                int lastPeriod = sCommand.LastIndexOf(".");
                if (lastPeriod > secondPeriod)
                {
                    sFileExtn = sCommand.Substring(lastPeriod);
                }
                if (sFileExtn.Length == 0)
                {
                    sFileExtn = "html";
                }

                WebServerRequest wsrObj = new WebServerRequest();

                // serveLocalFile receives the full path, the extension and the base name taken
                // from sPath after ReplaceBackslashWithForwardSlash.
                wsrObj.serveLocalFile(sPath,
                    sFileExtn, Path.GetFileNameWithoutExtension(ReplaceBackslashWithForwardSlash(sPath)), userHash, responseBodyArrayList);

                // The body list is emptied once the file has been served, so nothing appended to
                // it remains, and the method returns without building a page.
                responseBodyArrayList.Clear();
                return;
            }

            // Let user know what they selected...

            sMessage = "Your Backpack Folder [" + ConvertHtmlHexCodesToChars(sItemName, true) + "]";

            // The folder name in the heading is converted back from HTML hex codes.
            AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

            // Get a directory listing of the contents of the folder
            // and list them as individual items...

            string[] rgDirectoryListing = Directory.GetFileSystemEntries(sPath);

            // An empty folder gets upload and download hints instead of a listing.
            if (rgDirectoryListing.Length == 0)
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sMessage = "This folder does not contain any files right now.<br>&nbsp;<br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                sMessage = "Choose the upload option if you want to put a file on your computer into your backpack.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                sMessage = "Choose download if you want your backpack to contain something from the Internet.<br>&nbsp;<br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewBackpack\">View Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            }
            else
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sMessage = "Your backpack folder contains the files listed below.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                sMessage = "Choose any item to inspect its contents.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            }

            for (int n = 0; n < rgDirectoryListing.Length; n++)
            {
                // Only the last name segment of each entry is kept, and the full path is rebuilt
                // from sPath so it can be tested as file or folder.
                sResultString = Path.GetFileName(rgDirectoryListing[n]);
                folderPath = sPath;

                if (!folderPath.EndsWith("/") && !folderPath.EndsWith("\\"))
                {
                    folderPath += "\\";
                }
                folderPath += sResultString;

                // Files are tested first, then folders.
                if (File.Exists(folderPath))
                {
                    // Links append "\" and the entry name to the current item, so opening folder
                    // "b" inside item "a" leads to item "a\b", and nested folders chain to any
                    // depth.
                    sMessage = c.sMyIPAddress + "/Default.aspx?ViewBackpackItem." + curUserID + "." +
                               sItemName + "\\" + sResultString;

                    AppendHtmlHypertextAnchor(ReplaceBackslashWithForwardSlash(sResultString), sMessage, true,
                                              userHash, responseBodyArrayList);
                }
                else if (Directory.Exists(folderPath))
                {
                    // Folders link the same way as files but are shown in square brackets; an
                    // entry that is now neither a file nor a folder gets no link.
                    sMessage = c.sMyIPAddress + "/Default.aspx?ViewBackpackItem." + curUserID + "." +
                               sItemName + "\\" + sResultString;

                    sResultString = "[" + sResultString + "]";
                    AppendHtmlHypertextAnchor(ReplaceBackslashWithForwardSlash(sResultString), sMessage, true,
                                              userHash, responseBodyArrayList);
                }
            }

            // The closing hints and links appear only under a non-empty listing.
            if (rgDirectoryListing.Length > 0)
            {
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sMessage = "Choose the upload option if you want to put another local file into your backpack.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                sMessage = "Choose download if you want your backpack to contain something else from the Internet.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

                sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewBackpack\">View Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);

            // The page is finished with ConcludeHtmlFileAndCreateHeaders after the option links.
            ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
        }

        // Displays the top level of the user's backpack folder...

        public void ViewBackpack(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Lists the top level of the user's backpack. Each link's command is
            // "ViewBackpackItem." plus the user ID, a period and the entry name, which is the form
            // ViewBackpackItem parses; a name with periods such as "notes.v2.txt" stays whole
            // there, since only the first two periods act as delimiters.
            int curUserID = (int)userHash["ID"];

            // Create the backpack directory if it doesn't exist yet...

            string sPath = c.sSerfBackpackDirectory;
            sPath += "User" + curUserID + "\\";
            // The folder is created on the first visit, so GetFileSystemEntries below always has a
            // folder to read.
            Directory.CreateDirectory(sPath);

            // Display heading...

            string sResultString = null;

            AppendHtmlHeading("Your Backpack", true, false, 2, userHash, responseBodyArrayList);

            // Get a directory listing of what's in the folder
            // and list them as individual items...

            string sMessage = "";
            string folderPath = "";

            // Files and folders are listed alike, top level only; nested entries appear when a
            // folder link is opened.
            string[] rgDirectoryListing = Directory.GetFileSystemEntries(sPath);

            // An empty backpack gets hints and links to the upload and download pages instead of a
            // listing.
            if (rgDirectoryListing.Length == 0)
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sMessage = "Your backpack does not contain any files right now.<br>&nbsp;<br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                sMessage = "Choose the upload option if you want to put a file on your computer into your backpack.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                sMessage = "Choose download if you want your backpack to contain something from the Internet.<br>&nbsp;<br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            }
            else
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sMessage = "Your backpack contains the files listed below.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                sMessage = "Choose any item to inspect its contents.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            }

            // Display a link to each item in the folder...

            for (int n = 0; n < rgDirectoryListing.Length; n++)
            {
                sResultString = Path.GetFileName(rgDirectoryListing[n]);
                folderPath = sPath;

                if (!folderPath.EndsWith("/") && !folderPath.EndsWith("\\"))
                {
                    folderPath += "\\";
                }
                folderPath += sResultString;

                // Top-level links carry the entry name alone, with no folder prefix.
                if (File.Exists(folderPath))
                {
                    sMessage =
                        c.sMyIPAddress + "/Default.aspx?ViewBackpackItem." + curUserID + "." + sResultString;

                    AppendHtmlHypertextAnchor(ReplaceBackslashWithForwardSlash(sResultString), sMessage, true,
                                              userHash, responseBodyArrayList);
                }
                else if (Directory.Exists(folderPath))
                {
                    sMessage =
                        c.sMyIPAddress + "/Default.aspx?ViewBackpackItem." + curUserID + "." + sResultString;

                    sResultString = "[" + sResultString + "]";
                    AppendHtmlHypertextAnchor(ReplaceBackslashWithForwardSlash(sResultString), sMessage, true,
                                              userHash, responseBodyArrayList);
                }
            }

            if (rgDirectoryListing.Length > 0)
            {
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sMessage = "Choose the upload option if you want to put another local file into your backpack.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                sMessage = "Choose download if you want your backpack to contain something else from the Internet.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

                sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
                sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
