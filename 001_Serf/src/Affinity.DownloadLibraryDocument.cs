namespace Serf
{
    using System;
    using System.Collections;
    using System.Data.SqlClient;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    public partial class Affinity : Utility
    {
        //**********************************************************
        // Purpose: For viewing or downloading a post
        public void DownloadSpecificDocumentFromLibrary(string sPostID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpResponse response = (HttpResponse)userHash["HttpResponse"];
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            // Accept only numeric post ids
            int iPostID;
            if (!Int32.TryParse(sPostID, out iPostID))
                iPostID = -1;
            sPostID = Convert.ToString(iPostID);

            // Get the library id and mime type 
            int iLibraryID = -1;
            String mimeType = "";
            String sFilename = "";
            String sSQLQueryForLibraryInfo = "select LibraryID, MimeType, Filename from LibraryPostings where PostID = " + sPostID;
            SqlDataReader thisDataReader = SubmitSqlExecuteReader(sSQLQueryForLibraryInfo, true, userHash);
            if (thisDataReader != null)
            {
                if (thisDataReader.Read())
                {
                    iLibraryID = (int)thisDataReader["LibraryID"];
                    mimeType = (String)thisDataReader["MimeType"];
                    sFilename = (String)thisDataReader["Filename"];
                }
                thisDataReader.Close();
            }

            // Though not necessary here, let's check to make sure that this user
            // has permission to download this document
            int iCurrentLibraryID = GetIDofLibraryThisDocumentIsIn(sPostID, userHash, responseBodyArrayList);
            int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            ArrayList libraryIndexValues = getLibraryIndexValues(Convert.ToString(iCurrentLibraryID), userHash, responseBodyArrayList);
            int iParentTypeID = (int)libraryIndexValues[0];
            int iActualAffinityID = (int)libraryIndexValues[1];
            String sLibraryTitle = (String)libraryIndexValues[2];
            
            if ((iParentTypeID != c.LIBRARYINDEX_PARENT_CODE_AFFINITYID)
                || (iActualAffinityID != iCurrentAffinityID))
            {
                AppendHtmlTotalAffinityFeedbackMessage(
                    "Access Denied", 
                    "You may not download this document because it does ", 
                    "not belong to a library in a group to which you have access. ", 
                    "If you think you should have access, please contact ", 
                    "your group administrator.", 
                    userHash, 
                    responseBodyArrayList);
                return;
            }
            
            // Calculate the extension and serve the file
            String sPostExtension = "";
            int ipos1 = sFilename.LastIndexOf(".");
            if (ipos1 != -1)
                sPostExtension = sFilename.Substring(ipos1);
            int ipos2 = sFilename.LastIndexOf("/");
            int ipos3 = sFilename.LastIndexOf("\\");
            int ipos4 = ipos2;
            if (ipos3 > ipos4)
                ipos4 = ipos3;
            if (ipos4 < 0)
                ipos4 = 0;
            if (ipos1 != -1)
                sFilename.Substring(ipos4 + 1, ipos1 - ipos4 - 1);
            else
                sFilename.Substring(ipos4 + 1);
            string realFilename = c.sSerfLibraryDirectory + "Library" + iLibraryID + "/Post" + sPostID;
            if (File.Exists(realFilename))
            {
                // For info on methods below, see 
                // http://support.microsoft.com/kb/812406
                response.ClearContent();
                response.ClearHeaders();
                response.ContentType = mimeType;
                response.AddHeader("content-disposition", "attachment; filename=Post" + sPostID + sPostExtension);
                response.WriteFile(realFilename);
                long FileSize = 0;
                FileSize = new System.IO.FileInfo(realFilename).Length;
                response.AddHeader("content-length", FileSize.ToString());

                userHash.Remove("ServedLocalFile");
                userHash.Add("ServedLocalFile", true);
                responseBodyArrayList.Clear();
                return;
            }
            else
            {
                AppendHtmlTotalAffinityFeedbackMessage(
                    "File Not Found", 
                    "You may not download this document because it could not be found.", 
                    "", 
                    "", 
                    "", 
                    userHash, 
                    responseBodyArrayList);
                ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
            }
        }



        //**********************************************************
        public int GetFolderIDofNextFolderInLibrary(int iCurrentFolderID, int iCurrentLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iToReturn = -1;

            // Get root folders above this root folder
            String sSQLQuery = "select Min(FolderID) from LibraryPostings where LibraryID = " + iCurrentLibraryID + " and PostID > " + iCurrentFolderID + " and SubfolderLevel = 1";
            Object oResult = SubmitSqlExecuteScalar(sSQLQuery, userHash);
            if ((oResult != null) && (oResult != DBNull.Value))
                iToReturn = (int) oResult;

            return iToReturn;
        }
        //**********************************************************
        public int GetFolderIDofPreviousFolderInLibrary(int iCurrentFolderID, int iCurrentLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iToReturn = -1;

            // Get root folders below this root folder
            String sSQLQuery = "select Max(FolderID) from LibraryPostings where LibraryID = " + iCurrentLibraryID + " and PostID < " + iCurrentFolderID + " and SubfolderLevel = 1";
            Object oResult = SubmitSqlExecuteScalar(sSQLQuery, userHash);
            if ((oResult != null) && (oResult != DBNull.Value))
                iToReturn = (int) oResult;

            return iToReturn;
        }
        //**********************************************************
        public int GetRootFolderNumberOfLibraryPosting(int iPostID, int iLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Start with 1
            int iToReturn = 1;

            // Get root folders below this root folder
            String sSQLQuery = "select FolderID from LibraryPostings where LibraryID = " + iLibraryID + " and SubfolderLevel = 1 and FolderID < " + iPostID + " order by FolderID";
            SqlDataReader thisDataReader = SubmitSqlExecuteReader(sSQLQuery, true, userHash);
            if (thisDataReader != null)
            {
                while (thisDataReader.Read())
                {
                    iToReturn ++;
                }

                thisDataReader.Close();
            }

            return iToReturn;
        }


        //**********************************************************
        // Purpose: For displaying a total, three-word feedback
        // message to the user about an affinity in that the affinity is
        // removed from the sidebar and put into the middle of the page
        // and one of the default menu options is also put in the middle
        // of the page
        public void AppendHtmlTotalAffinityFeedbackMessage(string sHeading, string s1, string s2, string s3, string s4, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Determine whether or not we're generating the whole HTML page
            // or just a control to go into it
            bool bControl = false;
            if (userHash.ContainsKey("SerfControl"))
                bControl = true;

            // Get info about current affinity
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            // Get info about current affinity
            String sAffinityTitle = GetAffinityTitle(Convert.ToString(iAffinityID), userHash, responseBodyArrayList);

            // Begin bounding table
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Display a title of the affinity
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Begin table to hold the title
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Begin table to hold the title
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string sHeading3 = "<span class=\"AffinityHeading3\">" + sHeading + "</span>";
            // Display feedback about the character
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading3, false, responseBodyArrayList);

            // Close table
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            
            // Begin table to display message, forcing interpretation of
            // the contents as HTML when needed
            BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s1, false, responseBodyArrayList);
            if (s2.CompareTo("") != 0)
            {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s2, false, responseBodyArrayList);
            }
            if (s3.CompareTo("") != 0)
            {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s3, false, responseBodyArrayList);
            }
            if (s4.CompareTo("") != 0)
            {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s4, false, responseBodyArrayList);
            }

            // Close the first table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Close table holding title
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            if (!bControl)
            {
                // Start a new centered column, that will keep
                // any changing page elements from messing up the page
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

                // Display a generic menu
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

                // Add bottom matter for this paragraph
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                // Not sure here. For general public or censored users,
                // should we offer an option to see their profile and FAQ
                // (and possibly a  login form)? Or should we just 
                // give them the default menu?
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                // Conclude table
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            }

        }



        //**********************************************************
        // Purpose: After a user has performed some tasks, this
        // command is called to develop a scrolling menu of all
        // of the ezines that the affinity offers
        public void DisplayMenuOfAffinityEzines(bool bSkipDefaultWelcome, bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Find the id of the current affinity
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            if (DoWeDisableEzinesInThisAffinity(Convert.ToString(iAffinityID), userHash))
            {
                AppendHtmlTotalAffinityFeedbackMessage(
                    "Access Denied", 
                    "You may not enter ezines in this affinity ", 
                    "because it does not have access to ezines.", 
                    "", 
                    "", 
                    userHash, 
                    responseBodyArrayList);
                return;
            }

            // Get info about current affinity
            String sAffinityTitle = GetAffinityTitle(Convert.ToString(iAffinityID), userHash, responseBodyArrayList);

            // Initialize values
            int iEzineID = -1;
            int iUserID = (int)userHash["ID"];
            String sEzine = "";
            String sMessage = "";

            // Initialize arrays we'll fill
            ArrayList ezineTitles = new ArrayList();
            ArrayList ezineIDs = new ArrayList();

            // Retrieve info about ezines
            String thisCommand = "Select EzineID, Title from EzineIndex where TypeOfParentID = " + c.EZINEINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iAffinityID;
            SqlDataReader thisDataReader = SubmitSqlExecuteReader(thisCommand, true, userHash);
            if (thisDataReader != null)
            {
                while (thisDataReader.Read())
                {
                    iEzineID = (int)thisDataReader["EzineID"];
                    ezineIDs.Add(iEzineID);
                    sEzine = (String)thisDataReader["Title"];
                    if (sEzine != null)
                        sEzine = sEzine.Trim();
                    else
                        sEzine = "";
                    ezineTitles.Add(sEzine);
                }
                thisDataReader.Close();
            }

            // See the number of matches we got
            if (ezineTitles.Count == 0)
            {
                if (!bSkipDefaultWelcome)
                {
                    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                    // Display a title of the character
                    AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

                    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);


                    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);
                }

                // Display feedback about the affinities available to this user
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You asked to see the names of the ezines available to you now, ", false, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "but there are no ezines in this group yet. ", false, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please scroll down for other options.", false, responseBodyArrayList);
            }
            else
            {
                if (ezineTitles.Count == 1)
                {
                    // We set EnterEzine status and display that ezine's table of contents
                    int iHaveOnlyEzineID = (int)ezineIDs[0];
                    RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_EZINE_USER_IS_IN, iUserID, Convert.ToString(iHaveOnlyEzineID), userHash, responseBodyArrayList);
                    ViewEzineTableOfContents(bSkipDefaultWelcome, bThisIsEzineControl, userHash, responseBodyArrayList);
                    return;
                }

                if (!bSkipDefaultWelcome)
                {
                    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                    // Display a title of the character
                    AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

                    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                    // Begin table to hold the title
                    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                    sMessage = "<span class=\"AffinityHeading3\">Enter an Ezine</span>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

                    // Display feedback about the affinities available to this user
                    sMessage = "Ezine services enable members to read electronic magazines (ezines) and elect to receive them via e-mail. The ezines are kept in folders and subfolders "
                        + " that organize the contents according to volumes and issues. Each issue is indexed by the group's full-text search engine."
                        + "<p>The following list shows the names of the ezines available to you now. Click the name of an ezine to enter it, or scroll down for other options.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
                }

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                // Begin table
                BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                for (int i = 0; i < ezineTitles.Count; i++)
                {
                    int iEzineIDThisLine = (int)ezineIDs[i];
                    // Display affinity names
                    BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                    sMessage = "" + (i+1) + ".&nbsp;";
                    if (i > 0)
                        BeginHtmlColumnWithStyle("AffinityListerTableRightDotted", userHash, responseBodyArrayList);
                    else
                        BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    if (i > 0)
                        BeginHtmlColumnWithStyle("AffinityListerTableLeftDotted", userHash, responseBodyArrayList);
                    else
                        BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                    sMessage = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress 
                        + "/Default.aspx?EnterAffinityEzine." + iEzineIDThisLine + "\">" + ConvertHtmlHexCodesToChars((String)ezineTitles[i], false) + "</a>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                }

                // Conclude table
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            }

            // Close the first table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Add bottom matter for this paragraph
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // Display a generic menu for various affinity-managing tasks
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            // Display the default: current affinity generic menu
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            // Add bottom matter for this paragraph
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Not sure here. For general public or censored users,
            // should we offer an option to see their profile and FAQ
            // (and possibly a  login form)? Or should we just 
            // give them the default menu?
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        //**********************************************************
        public void EnterAffinityEzine(String sAffinityEzineID, bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iUserID = (int)userHash["ID"];
            int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sCurrentAffinityTitle = GetAffinityTitle(Convert.ToString(iCurrentAffinityID), userHash, responseBodyArrayList);

            // Verify that ezine is in that affinity
            ArrayList affinityIndexValues = getEzineIndexValues(sAffinityEzineID, userHash, responseBodyArrayList);
            int iParentTypeID = (int)affinityIndexValues[0];
            int iActualAffinityID = (int)affinityIndexValues[1];
            String sEzineTitle = (String)affinityIndexValues[2];
            bool bOkayToEnter = true;
            if (!bThisIsEzineControl
                && ((iParentTypeID != c.EZINEINDEX_PARENT_CODE_AFFINITYID)
                || (iActualAffinityID != iCurrentAffinityID)))
                bOkayToEnter = false;

            if (!bOkayToEnter)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You may not enter this ezine because", "it does not belong to the group you are in.", "", "", userHash, responseBodyArrayList);
                return;
            }

            RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_EZINE_USER_IS_IN, iUserID, sAffinityEzineID, userHash, responseBodyArrayList);

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Display a title of the character
            AppendHtmlHeadingWithStyle(sEzineTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Display feedback about the character
            String sString = "Welcome to the ezine entitled <span class=\"AffinityColor\">" + sEzineTitle
                + "</span> in the group named <span class=\"AffinityColor\">" + sCurrentAffinityTitle + "</span>.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, false, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>What would you like to do?  Click one of the options listed below.", false, responseBodyArrayList);

            // When conclude column, we need to conclude the table
            // and prevent a deflection of the same
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // Display a generic menu about this paragraph
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);

            // When we call the main ezine control (/Services/Ezine), this doesn't display the affinity menu
            if (!bThisIsEzineControl)
            {
                // When conclude column, we need to conclude the table
                // and prevent a deflection of the same
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

                // Display the default: current affinity generic menu
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

                // Add bottom matter for this paragraph
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                // Not sure here. For general public or censored users,
                // should we offer an option to see their profile and FAQ
                // (and possibly a  login form)? Or should we just 
                // give them the default menu?
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                // Add bottom matter for this paragraph
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            }
        }





        //**********************************************************
        // Purpose: After a user has performed some tasks, this
        // command is called to develop a scrolling menu of all
        // of the ezines that the affinity offers
        public void DisplayDeleteAffinityEzineMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Find the id of the current affinity
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            // Get info about current affinity
            String sAffinityTitle = GetAffinityTitle(Convert.ToString(iAffinityID), userHash, responseBodyArrayList);

            // Initialize values
            int iEzineID = -1;
            String sEzine = "";
            String sMessage = "";

            // Initialize arrays we'll fill
            ArrayList ezineTitles = new ArrayList();
            ArrayList ezineIDs = new ArrayList();

            // Retrieve info about ezines
            String thisCommand = "Select EzineID, Title from EzineIndex where TypeOfParentID = " + c.EZINEINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iAffinityID;
            SqlDataReader thisDataReader = SubmitSqlExecuteReader(thisCommand, true, userHash);
            if (thisDataReader != null)
            {
                while (thisDataReader.Read())
                {
                    iEzineID = (int)thisDataReader["EzineID"];
                    ezineIDs.Add(iEzineID);
                    sEzine = (String)thisDataReader["Title"];
                    if (sEzine != null)
                        sEzine = sEzine.Trim();
                    else
                        sEzine = "";
                    ezineTitles.Add(sEzine);
                }
                thisDataReader.Close();
            }

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Display a title of the character
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Begin table to hold the title
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            sMessage = "<span class=\"AffinityHeading3\">Delete an Ezine in This Group</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // Display feedback about the affinities available to this user
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the ezines in this group. ", false, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the name of an ezine to delete it, or scroll down for other options.", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // Begin table
            BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);

            for (int i = 0; i < ezineTitles.Count; i++)
            {
                int iEzineIDThisLine = (int)ezineIDs[i];
                // Display affinity names
                BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                sMessage = "" + (i+1) + ".&nbsp;";
                BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                sMessage = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress 
                    + "/Default.aspx?DeleteAffinityEzine." + iEzineIDThisLine + "\">" + ConvertHtmlHexCodesToChars((String)ezineTitles[i], false) + "</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            }

            // Conclude table
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);


            // Conclude columns
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // Close the first table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Add bottom matter for this paragraph
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // Conclude column
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // Display a generic menu for various affinity-managing tasks
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            // Display the default: current affinity generic menu
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            // Add bottom matter for this paragraph
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Not sure here. For general public or censored users,
            // should we offer an option to see their profile and FAQ
            // (and possibly a  login form)? Or should we just 
            // give them the default menu?
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }


        //**********************************************************
        public void DisplayDeleteAffinityEzineAreYouSureForm(String sEzineID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Get title of node they're deleting
            String sEzine = GetEzineTitle(sEzineID, userHash, responseBodyArrayList);

            // Get title of affinity
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sCurrentAffinityTitle = GetAffinityTitle(Convert.ToString(iAffinityID), userHash, responseBodyArrayList);

            // Generate table in center column
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Generate title for this page
            AppendHtmlHeadingWithStyle(sCurrentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Begin table to hold the title
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Begin form
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteAffinityEzine", responseBodyArrayList);

            string sMessage = "<span class=\"AffinityHeading3\">Delete the Entire Ezine</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // Display feedback about the character
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have chosen to delete the entire ezine entitled:", false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableTitleCenter", userHash, responseBodyArrayList);

            // Display title of node they're deleting
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sEzine, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // Display feedback about the character
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button if you are sure you really want to delete this ezine.", false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // Display submit button
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

            // Append EzineID
            AppendHtmlField((string)null, 3, "EzineID", sEzineID, 0, 0, true, responseBodyArrayList);

            // Conclude form
            ConcludeHtmlForm(true, responseBodyArrayList);

            // Close the first table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // Display a generic menu for managing affinities
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

            // Display the default: current affinity generic menu
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            // Close the first table
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Not sure here. For general public or censored users,
            // should we offer an option to see their profile and FAQ
            // (and possibly a  login form)? Or should we just 
            // give them the default menu?
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
