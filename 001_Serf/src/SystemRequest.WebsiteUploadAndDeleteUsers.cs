/*
 * Builds the HTML for a user's personal Web space and for the menus used to delete users,
 * appending every piece of output to the shared responseBodyArrayList through the Append, Begin
 * and Conclude helpers. WebsiteInspect lists the files in the user's User<ID> folder under
 * c.sSerfWebDirectory, and in its direct subfolders, as links under c.sSerfWebDirectoryURL.
 * displayWebsiteUploadForm emits the "UploadedFile" and "Directory" fields, which websiteUpload
 * reads back to check the request, create folders and save the posted file. These three methods
 * take bThisIsUploadControl: when it is true the output sits inside an enclosing form and its
 * links post back with userHash["UniqueID"]; when it is false it forms a whole page with
 * Default.aspx query links and a closing options menu. displayDeleteUserForm fills a dropdown with
 * the Users rows of one numeric type, and three wrappers fix that type to 3, 4 or 5.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Security.Cryptography;
using Serf;

namespace Serf {
    public partial class SystemRequest:Utility   {
        /******************************************************
         * Inspect the contents of the user's Web space.
         * This method can be used to create the output
         * for one of two actions:
         * 1. WebsiteInspect: list the contents as the
         *    main content of the page.
         *    In this case, bThisIsUploadControl is false.
         * 2. WebsiteInspect#websiteUpload: display an
         *    HTML form that gets inserted into an existing
         *    form.  In this case bThisIsUploadControl is true.
         ******************************************************/
        public void WebsiteInspect(bool bThisIsUploadControl,
			Hashtable userHash,
			ArrayList responseBodyArrayList)
        {
		// userHash must hold a boxed int under "ID", because unboxing a missing (null) entry
		// throws. The ID names the per-user folder and the URL path below.
		int iUserID = (int)userHash["ID"];
            string sColCellPadding = (string)userHash["ColCellPadding"];
            // A non-empty ColCellPadding that is not a whole number makes Convert.ToInt32 throw
            // FormatException, so the entry must be numeric, empty or absent.
            if (sColCellPadding != null &&
		    sColCellPadding.CompareTo("") != 0)
            {
                int iColCellPadding = Convert.ToInt32(sColCellPadding);
            }

            String sHtml = null;
            String sURL  = null;
            // Only the embedded section gets an anchor named WebsiteInspect. The postback argument
            // "WebsiteInspect#WebsiteInspect", built in the other two methods, carries this name
            // after its '#'.
            if (bThisIsUploadControl)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR,
			userHash,
                        "<a name=\"WebsiteInspect\"></a>",
                        false,
                        responseBodyArrayList);
            }
            AppendHtmlHeading("Inspect the Contents of Your Web Space",
                    true, false, 2,
		    userHash,
                    responseBodyArrayList);
            // The frame opened here must be closed by ConcludeHtmlGenericFieldFrame after the
            // listing, so every line in between renders inside one frame.
            BeginHtmlGenericFieldFrame(true, "", 7,
		    userHash,
                    responseBodyArrayList);
            sHtml = "Printed below are your Web space contents, if any.";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
		    sHtml, true,
		    responseBodyArrayList);

            sHtml = "Click any item to retrieve and inspect its contents.";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash, sHtml, true,
		    responseBodyArrayList);

            String sWebsiteDir = c.sSerfWebDirectory;
            // No separator is inserted before "User", so for ID 42 the path is the root text
            // followed directly by User42\.
            sWebsiteDir = sWebsiteDir + "User" + iUserID + "\\";
            // CreateDirectory does nothing if the folder already exists. It makes sure a
            // first-time user's folder exists, so GetFiles and GetDirectories below find a real
            // directory and just return empty arrays.
            System.IO.Directory.CreateDirectory(sWebsiteDir);
            ArrayList arrayList = new ArrayList();
            System.IO.DirectoryInfo
                dirInfo = new System.IO.DirectoryInfo(sWebsiteDir);

            /**************************************************
             * Display any files in users Web root directory.
             **************************************************/
            System.IO.FileInfo[] fileInfoRoot = dirInfo.GetFiles();
            // The "Root Folder" heading is shown only when there is at least one root file. An
            // empty root prints nothing here.
            if (fileInfoRoot.Length > 0) {
                sHtml = "<br><b>Root Folder</b><br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR,
			userHash,
			sHtml, true,
			responseBodyArrayList);
            }
            for (int i = 0; i < fileInfoRoot.Length; i++) {
                // URLs use forward slashes even though the disk path uses a backslash. For ID 42
                // and file index.html the link is the URL root followed by User42/index.html.
                sURL = c.sSerfWebDirectoryURL +
		    "User" +
		    iUserID + "/" +
                    fileInfoRoot[i].Name;
                sHtml = "<a href=\""+sURL+"\" target=\"_blank\">" +
			sURL+"</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR,
			userHash,
                        sHtml, true,
                        responseBodyArrayList);
            }

            /**************************************************
             * Display a list of files in all the directories
             * within the Web root directory.
             **************************************************/
            System.IO.DirectoryInfo[] dirInfoArray =
                    dirInfo.GetDirectories();
            // Only one level of subfolders is walked. Each subfolder gets a heading even if it
            // holds no files, and files in deeper folders are not listed.
            for (int j=0;j<dirInfoArray.Length;j++) {
                sHtml = "<br><b>Subfolder " +
                    dirInfoArray[j].Name+"</b><br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR,
			userHash,
                        sHtml, true,
                        responseBodyArrayList);
                System.IO.FileInfo[] fileInfo = dirInfoArray[j].GetFiles();
                for (int i = 0; i < fileInfo.Length; i++) {
                    // The subfolder name is inserted between the user folder and the file name,
                    // e.g. User42/pics/a.jpg after the URL root.
                    sURL = c.sSerfWebDirectoryURL +
		       "User" +
		       iUserID + "/" +
                       dirInfoArray[j].Name + "/" +
                       fileInfo[i].Name;
                    sHtml = "<a href=\""+sURL+"\" target=\"_blank\">" +
			sURL+"</a>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR,
			 userHash, sHtml, true,
                         responseBodyArrayList);
                }
            }
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // A whole page ends with a spacer and the options menu. In embedded mode the enclosing
            // page supplies its own surroundings.
            if (!bThisIsUploadControl) {
                AppendHtmlTransparentSpacer(12,
			userHash,
			responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
			userHash, c.bCenteringDueToSidebar,
			responseBodyArrayList);
            }
        }
        /*******************************************************
         * This method is used to display an Html form that
         * allows the user to upload files into his or her
         * Web space directory.  It may be used to create the
         * output for one of two actions:
         * 1. As the main content, i.e., the user selects
         *    the "Upload files into your space" button.
         *    In this case, bThisIsUploadControl is false.
         * 2. WebsiteInspect#websiteUpload:
         *    Display an HTML form that gets inserted into
         *    an existing form.  In this case
         *    bThisIsUploadControl is true.
         *******************************************************/
        public void displayWebsiteUploadForm(
		bool bThisIsUploadControl,
		Hashtable userHash,
		ArrayList responseBodyArrayList)
        {
                /*******************************************************
                 * Start the output by providing a web form and
                 * heading.
                *******************************************************/
		int iUserID = (int)userHash["ID"];
            string sColCellPadding = (string)userHash["ColCellPadding"];
            // Same rule as in WebsiteInspect: a non-numeric, non-empty ColCellPadding makes
            // Convert.ToInt32 throw.
            if (sColCellPadding != null &&
		    sColCellPadding.CompareTo("") != 0)
            {
                int iColCellPadding = Convert.ToInt32(sColCellPadding);
            }
            string sScreenTextColor = c.SCREENTEXTCOLOR.ToString();

            string sHtml = null;
            // The form is opened here only for a whole page, posting to
            // /Default.aspx?websiteUpload after c.sMyIPAddress. A file input sends its contents
            // only from a multipart form, so in embedded mode the enclosing form must be one.
            // ConcludeHtmlForm at the end is skipped in the same case.
            if (!bThisIsUploadControl) {
                BeginHtmlMultipartForm("post", true,
                        c.sMyIPAddress +
                        "/Default.aspx?websiteUpload",
			userHash,
                        responseBodyArrayList);
            }

            AppendHtmlHeading("Upload a File into Serf Web Space",
                    true, false, 2,
		    userHash,
                    responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7,
		    userHash,
                    responseBodyArrayList);

            sHtml = "To upload a file from your local computer " +
                    "to your Serf Web space,";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);

            sHtml = "type the file's complete drive/path/filename " +
                    "into the box below,";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);

            sHtml = "or click the Browse button to get your computer " +
                    "to help you find the file.";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);

            // The input name "UploadedFile" must match request.Files["UploadedFile"] in
            // websiteUpload, or the posted file is not found there.
            sHtml = "<input name=\"UploadedFile\" type=\"file\" " +
                    "value=\"\">";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);

            sHtml = "Serf will upload the file into your folder on " +
                    "the Serf server,";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
	    sHtml, true,
	    responseBodyArrayList);

            sHtml = "which has the name serfweb\\user" +
                    iUserID + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            sHtml = "If you want the file uploaded to a subdirectory " +
		    "of your Serf Web space,";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);
            sHtml = "enter the name of the subdirectory into the " +
		    "following field:";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);
            // The field name "Directory" is what websiteUpload reads as request["Directory"] to
            // choose the subfolder.
            AppendHtmlField("", 1, "Directory", null, 48, 256, true,
                responseBodyArrayList);

            sHtml = "If the subdirectory does not exist, Serf will " +
                "create it for you.";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            sHtml = "Click the Upload button when you're ready to " +
		    "upload the file.";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);
            // In embedded mode the button posts back through the control's UniqueID with the
            // argument "websiteUpload#WebsiteUpload". The part after '#' matches the WebsiteUpload
            // anchor that websiteUpload writes in embedded mode. A whole page uses a plain submit
            // button for the form opened above.
            if (bThisIsUploadControl) {
                string sButtonUniqueID = (string)userHash["UniqueID"];
                AppendHtmlSubmitButtonForPostback("Upload", false,
                        sButtonUniqueID, "websiteUpload#WebsiteUpload",
                        responseBodyArrayList);
            } else {
                AppendHtmlSubmitButton("Upload", false,
                    responseBodyArrayList);
            }

            /*******************************************************
             * Create the directory where the user is allowed to
             * put his or her Website stuff, if it hasn't already
             * been created.  Create subdirectories, etc. later
             * during file upload, if needed.
             *******************************************************/
            String sWebsiteDir = c.sSerfWebDirectory;
            // The user folder is made here as well, so it already exists before the first upload
            // or inspection. Subfolders are made later by websiteUpload.
            sWebsiteDir = sWebsiteDir + "User" + iUserID + "\\";
            System.IO.Directory.CreateDirectory(sWebsiteDir);
            string sUniqueID;
            // The inspect link follows the same two modes: a javascript __doPostBack call with the
            // control's UniqueID when embedded, or a Default.aspx?WebsiteInspect URL on a whole
            // page. Both branches leave the <a> tag open, and the shared text after them closes
            // it.
            if (bThisIsUploadControl) {
                sUniqueID = (string)userHash["UniqueID"];
                sHtml = "You may " +
                    "<a href=\"javascript:__doPostBack" +
                    "('" + sUniqueID +
                    "','WebsiteInspect#WebsiteInspect')\" " +
                    "name=\"" + sUniqueID + "\">";
            } else {
                sHtml = "You may " +
                    "<a href=\"" +
                    c.sMyIPAddress +
                    "/Default.aspx?WebsiteInspect\">";
            }
            sHtml += "inspect the contents</a> " +
                    "of your Serf Web space.";
            AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sHtml, true,
                    responseBodyArrayList);

            // Closing order mirrors opening order: the frame was opened inside the form, so it is
            // closed first and the form after it.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            if (!bThisIsUploadControl) {
                ConcludeHtmlForm(true, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
			userHash,
			c.bCenteringDueToSidebar,
			responseBodyArrayList);
            }
        }
        /******************************************************
         * Process a request from the user to upload a file
         * to his or her Web space directory on the Serf server.
	 * This method can display an HTML form that gets
	 * inserted into an existing form, or it can display
	 * an outside-level form.
         ******************************************************/
        public void websiteUpload(bool bThisIsUploadControl,
		Hashtable userHash,
		ArrayList responseBodyArrayList)
        {
            // The course number is used only for the permission check in whole-page mode.
            int iCourse = (int)userHash["Course"];
            int iUserID = (int)userHash["ID"];

            // Writes the WebsiteUpload anchor that the postback argument from
            // displayWebsiteUploadForm refers to.
            if (bThisIsUploadControl) {
                AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    "<a name=\"WebsiteUpload\"></a>",
                    false,
                    responseBodyArrayList);
            }
            // The course permission check runs only in whole-page mode. When the request is
            // embedded, this method does not check it.
            if (!bThisIsUploadControl) {
                Records records = new Records();
                if (!records.isThisUserPermittedAccessToGradesInCourse(iCourse,
                        userHash, responseBodyArrayList)) {
                    AppendHtmlTotalFeedbackMessage("Access to Web Space Denied",
                        "You are not authorized to upload files to " +
                        "the Web space for this course.",
                        "If you think you should be, consult " +
                        "your Serf system staff.",
                        "", "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }
            }

            string sError = "";
            // userHash must hold the current HttpRequest under "HttpRequest". The indexer
            // request["Directory"] searches the query string, form, cookies and server variables,
            // and returns null if none has that key.
            System.Web.HttpRequest request =
                (System.Web.HttpRequest)userHash["HttpRequest"];
            string sDriveAndDirectory = request["Directory"];
            System.Web.HttpPostedFile uploadFile =
                        request.Files["UploadedFile"];
            string sFileName = uploadFile.FileName;
            // A file input left blank posts an empty file name, so this test catches a submit made
            // without choosing a file.
            if (sFileName == null || sFileName.CompareTo("") == 0) {
                AppendHtmlTotalFeedbackMessage("File Not Uploaded",
                    "The file was not uploaded because " +
                    "the filename field was empty.",
                    "",
                    "", "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            /**********************************************
             * Try to restrict the size of the file that
             * can be uploaded.
             **********************************************/
            if (uploadFile.InputStream.Length > c.iMaxUploadFileSize) {
                sError = "The maximum size permitted on this server " +
                    "is " + c.iMaxUploadFileSize + " bytes.";
                AppendHtmlTotalFeedbackMessage("File Is Too Large",
                    "You cannot upload this file because " +
                    "your file is too large.",
                    sError,
                    "You need to reduce the size of the file, " +
                    "or talk with your system administrator",
                    "about what to do, since the file is too big " +
                    "right now.",
                        userHash,
                        responseBodyArrayList);
                return;
            }
            // This switch is tested only after the size check, so an oversize file gets the size
            // message even when uploads are off.
            if (!c.bAllowWebsiteUploads) {
                AppendHtmlTotalFeedbackMessage("File Uploads Not Allowed",
                    "The ability to upload files has been disabled " +
                    "on this server.",
                    "If you think it should be permitted, " +
                    "contact your Serf system administrator.",
                    "", "",
                    userHash,
                    responseBodyArrayList);
                return;
            }
            // Any occurrence of ".." is rejected, not just a whole path segment. For example, both
            // "a/../b" and a file named "notes..txt" stop the upload.
            if ((sDriveAndDirectory != null &&
                    sDriveAndDirectory.IndexOf("..") != -1) ||
                    sFileName.IndexOf("..") != -1) {
                AppendHtmlTotalFeedbackMessage("File Not Uploaded",
                    "The file was not uploaded because the file or " +
                    "directory name contains \"..\".",
                    "",
                    "", "",
                    userHash,
                    responseBodyArrayList);
                return;
            }
            // Keeps the name exactly as the client sent it. The short name is cut from this copy
            // further down.
            string sFullFileName = sFileName;

            /**********************************************
             * Create the folder to put the uploaded file
             * into.
             **********************************************/
            String sNewFileName = c.sSerfWebDirectory;
            // This time a forward slash ends the path, e.g. User42/ for ID 42, and later segments
            // are appended with "/" too.
            sNewFileName = sNewFileName + "User" + iUserID + "/";
            System.IO.Directory.CreateDirectory(sNewFileName);

            // The quota test uses a strict comparison, so a running total equal to
            // c.iMaxUploadBytesPerAuthor still lets the upload go ahead.
            long iBytesUploadedByCurrentUserSoFar =
                    getBytesUploadedByCurrentUserSoFar(userHash,
			    responseBodyArrayList);
            if (iBytesUploadedByCurrentUserSoFar >
		    c.iMaxUploadBytesPerAuthor) {
                sError =
                    "The current limit on this server is "
                    + c.iMaxUploadBytesPerAuthor
                    + " bytes.";
                AppendHtmlTotalFeedbackMessage(
                    "File Upload Limit Exceeded",
                    "You have exceeded the maximum number of bytes allowed "
                    +
                    "for authors",
                    "to upload on this server.  Try deleting some of "
                    +
                    "the files you no longer need.",
                    sError,
                    "If you think the limit should be increased, "
                    +
                    "contact your Serf system administrator.",
                        userHash,
                        responseBodyArrayList);
                return;
            }

            // The requested subfolder path is trimmed and its trailing slashes are removed. It is
            // then split on "/" and each level is created in turn. Example: "pics/2020/" becomes
            // "pics/2020"; "/" is at index 4, so "pics/" is appended and created, leaving "2020";
            // that has no "/", so "2020" is appended and created and the loop ends. Only "/"
            // separates levels here.
            if (sDriveAndDirectory.Trim().Length > 0) {
                String sDriveAndDirectoryLeft = sDriveAndDirectory.Trim();
                while (sDriveAndDirectoryLeft.EndsWith("/")) {
                    sDriveAndDirectoryLeft = "" +
                            sDriveAndDirectoryLeft.Substring(0,
                            sDriveAndDirectoryLeft.Length - 1);
                }
                bool bDoneCreatingDirectoryToPutFileInto = false;
                while (!bDoneCreatingDirectoryToPutFileInto) {
                    int iIndex = sDriveAndDirectoryLeft.IndexOf("/");
                    if (iIndex != -1) {
                        // An index of 0 means an empty segment, from a leading "/" or "//". It is
                        // dropped without adding anything, so "/pics" is handled like "pics".
                        if (iIndex != 0) {
                            sNewFileName +=
                                    sDriveAndDirectoryLeft.Substring(
                                    0, iIndex) + "/";
                            System.IO.Directory.CreateDirectory(sNewFileName);
                        }
                        sDriveAndDirectoryLeft =
                                "" + sDriveAndDirectoryLeft.Substring(
                                        iIndex + 1);
                    } else {
                        // The remainder can be empty, for example when the input was only slashes
                        // ("///" strips to ""). Then nothing is appended and sNewFileName stays
                        // the user folder.
                        if (sDriveAndDirectoryLeft.Length > 0) {
                            if (!sNewFileName.EndsWith("/")) {
                                sNewFileName += "/";
                            }
                            sNewFileName += sDriveAndDirectoryLeft;
                            System.IO.Directory.CreateDirectory(sNewFileName);
                        }
                        bDoneCreatingDirectoryToPutFileInto = true;
                    }
                }
            }

            /******************************************
             * Get just the file name part (keeping the
             * rest as the directory name), just in case
             * the user specified such things as
             *    c:/archives/user1/foo.jpeg
             * as the name of the file to upload.
             ******************************************/
            String sShortFileName = sFullFileName;
            bool bDoneRemovingHighLevelDirectories = false;
            // Cuts everything up to the last backslash, so "C:\docs\report.pdf" becomes
            // "report.pdf". Only backslashes are treated as separators, so forward slashes in the
            // posted name stay.
            while (!bDoneRemovingHighLevelDirectories) {
                int iIndex = sShortFileName.IndexOf("\\");
                if (iIndex != -1) {
                    sShortFileName = "" +
                            sShortFileName.Substring(iIndex + 1);
                } else {
                    bDoneRemovingHighLevelDirectories = true;
                }
            }

            // After a subfolder walk sNewFileName has no trailing "/", while the bare user folder
            // does. This test adds one only when needed, giving e.g. User42/pics/report.pdf.
            String sNewFileNameWithPath = sNewFileName;
            if (!sNewFileNameWithPath.EndsWith("/")) {
                sNewFileNameWithPath += "/";
            }
            sNewFileNameWithPath += sShortFileName;

            if (uploadFile != null) {
                // A file of the same name is deleted first and then SaveAs writes the new one, so
                // re-uploading a name replaces the older file.
                if (System.IO.File.Exists(sNewFileNameWithPath)) {
                    System.IO.File.Delete(sNewFileNameWithPath);
                }
                uploadFile.SaveAs(sNewFileNameWithPath);
                AppendHtmlHeading("File Uploaded Successfully",
                    true, false, 2,
		    userHash,
                    responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7,
		    userHash,
                    responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    "Your file uploaded successfully into your " +
                    "Serf Web space, where its filename is:",
                    true,
                    responseBodyArrayList);
                // Cutting the root's length off the saved path leaves the part below the root,
                // e.g. User42/pics/report.pdf. Adding it to c.sSerfWebDirectoryURL gives the
                // public link. This works because the saved path was built from
                // c.sSerfWebDirectory.
                String sFileNameToDisplayToUser =
                        sNewFileNameWithPath.Substring(
                            c.sSerfWebDirectory.Length);
                sFileNameToDisplayToUser = "" +
                            sFileNameToDisplayToUser;
                String sURL = c.sSerfWebDirectoryURL +
                        sFileNameToDisplayToUser;
                // sError is reused here as a buffer for the link HTML, not for an error message.
                sError = "<a href=\"" + sURL +
                        "\" target=\"_blank\">"
                        + sURL + "</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sError, true,
                    responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);
                // The same two-mode inspect link as in displayWebsiteUploadForm; both branches
                // leave the <a> tag open for the text added next.
                if (bThisIsUploadControl) {
                    string sUniqueID = (string)userHash["UniqueID"];
                    sError = "You may " +
                        "<a href=\"javascript:__doPostBack" +
                        "('" + sUniqueID +
                        "','WebsiteInspect#WebsiteInspect')\" " +
                        "name=\"" + sUniqueID + "\">";
                } else {
                    sError = "You may " +
                        "<a href=\"" +
                        c.sMyIPAddress +
                        "/Default.aspx?WebsiteInspect\">";
                }
                sError += "inspect the contents</a> " +
                        "of your Serf Web space,";
                AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sError, true,
                    responseBodyArrayList);
                sError = "or scroll down for other options.";
                AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    sError, true,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            } else {
                AppendHtmlHeading("File Upload Failed",
                    true, false, 2,
		    userHash,
                    responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7,
		    userHash,
                    responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR,
		    userHash,
                    "No file was attached to the request, " +
                    "so nothing was uploaded.",
                    true,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            // Only a whole page gets the closing break and options menu.
            if (!bThisIsUploadControl) {
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
			userHash,
			c.bCenteringDueToSidebar,
			responseBodyArrayList);
            }
        }
        /******************************************************
         * Display a variable-type menu of users to delete.
         ******************************************************/
        public void displayDeleteUserForm(int iUserType,
		Hashtable userHash,
                ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            if (sColCellPadding != null &&
		    sColCellPadding.CompareTo("") != 0)
            {
                int iColCellPadding = Convert.ToInt32(sColCellPadding);
            }

            String sURL = c.sMyIPAddress;
            // Type codes 1 to 5 map to the delete actions for system staff, administrator,
            // instructor, assistant and student. A code outside that range matches no branch and
            // leaves sURL as it was.
            if (iUserType == 1) {
                sURL += "/Default.aspx?deleteSystemStaff";
            } else if (iUserType == 2) {
                sURL += "/Default.aspx?deleteAdministrator";
            } else if (iUserType == 3) {
                sURL += "/Default.aspx?deleteInstructor";
            } else if (iUserType == 4) {
                sURL += "/Default.aspx?deleteAssistant";
            } else if (iUserType == 5) {
                sURL += "/Default.aspx?deleteStudent";
            }
            BeginHtmlForm("post", true, sURL, responseBodyArrayList);
            // sURL is reused, first as the heading text and then as the opening of the instruction
            // sentence, which the next AppendHtmlText call finishes.
            if (iUserType == 1) {
                sURL = "Delete a System Staff";
            } else if (iUserType == 2) {
                sURL = "Delete an Administrator";
            } else if (iUserType == 3) {
                sURL = "Delete an Instructor";
            } else if (iUserType == 4) {
                sURL = "Delete a Teaching Assistant";
            } else if (iUserType == 5) {
                sURL = "Delete a Student";
            }

            AppendHtmlHeading(sURL, true, false, 2, userHash,
                responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash,
                responseBodyArrayList);

            sURL = "Use the menu to select the ";
            if (iUserType == 1) {
                sURL += "system staff member";
            } else if (iUserType == 2) {
                sURL += "administrator";
            } else if (iUserType == 3) {
                sURL += "instructor";
            } else if (iUserType == 4) {
                sURL += "teaching assistant";
            } else if (iUserType == 5) {
                sURL += "student";
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sURL, true,
                responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "you want to delete, and click the Delete button.", true,
                responseBodyArrayList);

            // The dropdown is named "UserID", so the posted value is the chosen row's UserID taken
            // from the key values below.
            BeginHtmlDropdownMenu("UserID", 1, responseBodyArrayList);

            /******************************************
             * Now get the items for the dropdown menu --
             * users of the given type, sorted by name.
             ******************************************/
            string sSelect =
            "Select UserID, FirstName, LastName, SerfName, Ticket" +
            " from Users where " +
                "UserType = "+ iUserType
                + " order by LastName, FirstName, Ticket, SerfName";
            SqlDataReader sqldr = SubmitSqlExecuteReader(sSelect,
		    true, userHash);
            // If no reader comes back, the menu is still opened and closed, and the form shows an
            // empty dropdown with its Delete button.
            if (sqldr != null) {
                while (sqldr.Read()) {
                    // The option key is the UserID written as decimal text.
                    string sKeyValue = "" + (int)sqldr["UserID"];
                    // Each text column is trimmed, a null becomes "", and the result goes through
                    // ConvertHtmlHexCodesToChars before it is used in the label.
                    string sFirstName = (string)sqldr["FirstName"];
                    if (sFirstName != null) {
                        sFirstName = sFirstName.Trim();
                    } else {
                        sFirstName = "";
                    }
                    sFirstName = ConvertHtmlHexCodesToChars(sFirstName, false);

                    string sLastName = (string)sqldr["LastName"];
                    if (sLastName != null) {
                        sLastName = sLastName.Trim();
                    } else {
                        sLastName = "";
                    }
                    sLastName = ConvertHtmlHexCodesToChars(sLastName, false);

                    string sSerfName = (string)sqldr["SerfName"];
                    if (sSerfName != null) {
                        sSerfName = sSerfName.Trim();
                    } else {
                        sSerfName = "";
                    }
                    sSerfName = ConvertHtmlHexCodesToChars(sSerfName, false);

                    string sTicket = (string)sqldr["Ticket"];
                    if (sTicket != null) {
                        sTicket = sTicket.Trim();
                    } else {
                        sTicket = "";
                    }
                    sTicket = ConvertHtmlHexCodesToChars(sTicket, false);

                    // Label format, traced: last "Doe", first "Jo", SerfName "jd", Ticket "T7"
                    // gives "Doe, Jo; " then "Doe, Jo; \"jd\" " then Doe, Jo; "jd" T7. With only a
                    // first name, "Jo" becomes "Jo; ". The comma appears only when both names are
                    // present.
                    string sKeyDescription = "";
                    if (sLastName.CompareTo("") != 0) {
                        sKeyDescription = sLastName;
                        if (sFirstName.CompareTo("") != 0) {
                            sKeyDescription += ", ";
                        }
                    }
                    sKeyDescription += sFirstName;
                    if (sKeyDescription.Length > 0) {
                        sKeyDescription = sKeyDescription + "; ";
                    }
                    if (sSerfName.Length > 0) {
                        sKeyDescription = sKeyDescription +
                            "\"" + sSerfName + "\" ";
                    }
                    if (sTicket.Length > 0) {
                        sKeyDescription += sTicket;
                    }
                    // A row whose four fields are all empty produces an empty label and is left
                    // out of the menu.
                    if (sKeyDescription.Length > 0) {
                        AppendHtmlDropdownMenu(sKeyValue, sKeyDescription,
                            false, responseBodyArrayList);
                    }
                }
                // The reader is closed only after every row has been read.
                sqldr.Close();
            }
            // Closing order is menu, then button, then frame, then form, the reverse of how they
            // were opened.
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false,
                responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /******************************************
         * Display a list of Instructors which admin's
         * might wish to delete.
         ******************************************/
        public void deleteInstructorForm(Hashtable userHash,
                ArrayList responseBodyArrayList)
        {
            // Fixes the user type code to 3, which displayDeleteUserForm maps to instructors and
            // the deleteInstructor action.
            displayDeleteUserForm(3, userHash,
                responseBodyArrayList);
        }
        /******************************************
         * Display a list of Assistants which admin's
         * might wish to delete.
         ******************************************/
        public void deleteAssistantForm(Hashtable userHash,
                ArrayList responseBodyArrayList)
        {
            // Fixes the user type code to 4, which maps to teaching assistants and the
            // deleteAssistant action.
            displayDeleteUserForm(4, userHash,
                responseBodyArrayList);
        }
        /******************************************
         * Display a list of Students which admin's
         * might wish to delete.
         ******************************************/
        public void deleteStudentForm(Hashtable userHash,
                ArrayList responseBodyArrayList)
        {
            // Fixes the user type code to 5, which maps to students and the deleteStudent action.
            displayDeleteUserForm(5, userHash,
                responseBodyArrayList);
        }
    }
}
