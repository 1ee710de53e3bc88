/*
 * Handles the multipart post from the upload dialog built further down. It checks the posted
 * fields against the ezine the session is in, saves up to three versions of an issue (HTML, PDF
 * and plain text) under a per-ezine directory, inserts one EzineIssues row that places the issue
 * inside the chosen folder, and then redraws that folder. Each check writes a feedback message
 * into responseBodyArrayList and returns, so a later step runs only when every earlier one passed.
 * DisplayUploadToNewEzineSubfolderForm writes the fields that UploadToEzineFolder reads: Title,
 * Text, Format, FolderName, EzineID, IssueID and the three file inputs. Renaming a field on one
 * side needs the same change on the other.
 */
using System;
using System.IO;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;

namespace Serf
{
    public partial class Affinity
    {
        /// <summary>
        /// The steps run in a fixed order: field presence, the ezine match, a new IssueID, the HTML
        /// syntax of title and summary, summary length, file presence and size, saving the files,
        /// parsing Format, and finally placing the row. The files are written to disk before any
        /// database row exists. The new IssueID is used both in the saved file names and as the key
        /// of the inserted row.
        /// </summary>
        public void UploadToEzineFolder
         (bool bThisIsEzineControl,
          Hashtable userHash,
          ArrayList responseBodyArrayList)
        {
   	      // Holds the affected-row count of whichever insert runs. A count of zero is treated as a
   	      // failed registration.
   	      int nSqlQueryResult = -1;
   	      // Reused for each SELECT issued below. Only the last assignment before each submit call
   	      // matters.
   	      string sSqlUsedToObtainData = "";

          // Because this control is coded to be one of the few exceptions that can be accessed by
          // an unregistered user, checking of query parameters is all the more important.
          int nCurrentlyLoggedInEzine = GetIDofCurrentEzine(userHash, responseBodyArrayList);

          // The request object is taken from userHash rather than passed in as a parameter. Every
          // posted field and file read below comes from it.
          HttpRequest incomingRequest = (HttpRequest)userHash["HttpRequest"];
          
          // Prepare to extract the info sent to us by the client via HTTP Post.

		  String sOriginalTitle              = incomingRequest["Title"];
          // This value is only tested for null below, so an empty subfolder name is accepted and
          // is stored as an empty string after conversion.
          String sDestinationFolderName      = incomingRequest["FolderName"];
		  String sOriginalSummary            = incomingRequest["Text"];
          // Despite its name, this carries the IssueID of the row that acts as the destination
          // folder. The form sends it in its hidden IssueID field.
          String sDestinationFolder          = incomingRequest["IssueID"];
          String sOriginalFormatting         = incomingRequest["Format"];
          // Comes from the form's hidden EzineID field. It must equal the ezine the session is
          // currently in, or the upload stops further down.
          String sManuallySpecifiedEzineID   = incomingRequest["EzineID"];

          // Every field except FolderName must be present and non-empty, while FolderName only has
          // to be present. A post without any Format choice also lands here, because an unselected
          // radio group sends no value at all.
          if (
              (sOriginalTitle == null) || (sOriginalTitle.CompareTo("") == 0) ||
              (sOriginalSummary == null) || (sOriginalSummary.CompareTo("") == 0) ||
              (sOriginalFormatting == null) || (sOriginalFormatting.CompareTo("") == 0) ||
              (sManuallySpecifiedEzineID == null) || (sManuallySpecifiedEzineID.CompareTo("") == 0) ||
              (sDestinationFolder == null) || (sDestinationFolder.CompareTo("") == 0) ||
              (sDestinationFolderName == null))
          {
            // The fourth and fifth strings are extra message lines. Unused lines are passed as
            // empty strings, here and in every later feedback call.
            AppendHtmlTotalAffinityFeedbackMessage
              ("Upload an Ezine Issue",
               "A field was left blank on the upload form.",
               "The document cannot be uploaded.",
               "",
               "",
               userHash,
               responseBodyArrayList);
            return;
          }

          // Convert.ToInt32 throws FormatException on non-numeric text. The empty and null cases
          // were already rejected above, so they never reach this parse.
          int nManuallySpecifiedEzineID = Convert.ToInt32(sManuallySpecifiedEzineID);

          // Each cast needs userHash to hold a boxed int under its key. Unboxing a missing entry,
          // which comes back as null, throws. The ID is written into the new row as its uploader.
          int nCurrentlyDeclaredUserID = (int)userHash["ID"];
          int nCurrentlyDeclaredUserLevel = (int)userHash["Level"];
          int nCurrentlyDeclaredUserCourse = (int)userHash["Course"];

          // If ezineID doesn't agree with the currently active ezine, redirect.
          if (nManuallySpecifiedEzineID != nCurrentlyLoggedInEzine)
          {
            // Posting an EzineID other than the active one, for example 7 while the session is in
            // ezine 3, stops here. No IssueID has been allocated and no file has been saved at
            // this point.
            AppendHtmlTotalAffinityFeedbackMessage
              ("Access to Ezine Denied",
               "You are not authorized to enter this ezine.",
               "If you think you should be, consult with your", 
               "instructor or Serf system administrator.",
               "",
               userHash,
               responseBodyArrayList);
            return;
          }

          // Get a new unique ID number for the row that will be added to the EzineIssues
          // table later.
          int nNewIssueNumber
            = GetIdentityForColumnInTable("EzineIssues",
                                          "IssueID",
                                           userHash,
                                           responseBodyArrayList);
          // A zero from the identity lookup triggers exactly one more request. Whatever the second
          // call returns, including another zero, is used as the IssueID for the file names and
          // for the row.
          if (nNewIssueNumber == 0)
          {
            nNewIssueNumber
              = GetIdentityForColumnInTable("EzineIssues",
                                            "IssueID",
                                            userHash,
                                            responseBodyArrayList);
          }
          
          // VerifyHtmlInString returns null when the text passes and an error message otherwise,
          // as the test below shows. That message is echoed to the user. The title is checked as
          // typed, and it is converted only where it is written into the insert.
          String sTitle    = VerifyHtmlInString(sOriginalTitle, userHash, responseBodyArrayList);
          if (sTitle != null)
          {
            AppendHtmlTotalAffinityFeedbackMessage
              ("Document Not Uploaded",
               "The document was not uploaded because the title contains a syntax error.",
               "The error message reads as follows:",
                sTitle,
                "Please press your browser's Back button and correct this error.",
               userHash,
               responseBodyArrayList);
            return;
          }

          // Runs only after the title passed, so at most one syntax error is reported per post.
          // The summary is also checked as typed, before conversion.
          String sSummary  = VerifyHtmlInString(sOriginalSummary, userHash, responseBodyArrayList);
          if (sSummary != null)
          {
            AppendHtmlTotalAffinityFeedbackMessage
              ("Document Not Uploaded",
               "The document was not uploaded because the summary contains a syntax error.",
               "The error message reads as follows:",
                sSummary,
                "Please press your browser's Back button and correct this error.",
               userHash,
               responseBodyArrayList);
            return;
          }

          // Convert the critical characters of the summary before storing it in the table.
          String sSummaryToStoreInDbTable
            = ConvertCriticalCharsToHtmlHexCodes(sOriginalSummary);

          // The limit applies to the converted text, which can be longer than what was typed
          // because critical characters become hex codes. A 7,999-character result is accepted and
          // an 8,000-character one is rejected. So a typed summary of 7,990 characters can still
          // fail once a few characters are expanded.
          if (sSummaryToStoreInDbTable.Length > 7999)
          {
            AppendHtmlTotalAffinityFeedbackMessage
              ("Summary Is Too Long",
               "The summary you wrote exceeds the limit of 8,000 characters.",
               "",
               "Click your browser's Back button to shorten the message.",
               "",
               userHash,
               responseBodyArrayList);
            return;
          }

          // The three file entries are read whether or not the user chose a file, and FileName is
          // used straight away. The posted form must therefore contain all three inputs named
          // UploadedFileHtml, UploadedFilePdf and UploadedFilePlainText, because the indexer gives
          // null for a missing name.
          HttpPostedFile incomingFileHtml = incomingRequest.Files["UploadedFileHtml"];
          String sPathHtml = incomingFileHtml.FileName;
          
          HttpPostedFile incomingFilePdf = incomingRequest.Files["UploadedFilePdf"];
          String sPathPdf = incomingFilePdf.FileName;

          HttpPostedFile incomingFilePlainText = incomingRequest.Files["UploadedFilePlainText"];
          String sPathPlainText = incomingFilePlainText.FileName;

          // The upload continues when at least one of the three filenames is non-empty. Any single
          // version, say only a PDF, is enough.
          if (
              ((sPathHtml == null) || (sPathHtml.CompareTo("") == 0)) &&
              ((sPathPdf == null) || (sPathPdf.CompareTo("") == 0)) &&
              ((sPathPlainText == null) || (sPathPlainText.CompareTo("") == 0))
             )
          {
              AppendHtmlTotalAffinityFeedbackMessage
                ("Document Not Uploaded",
                 "The file was not uploaded because all three versions of the " + 
                 "filename field were empty. ",
                 "You must upload at least one version of the file.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
              return;
          }

          // Ten million bytes, checked per file rather than as a total. Three files of 9,000,000
          // bytes each therefore pass. Controls left empty have zero-length streams and never trip
          // the check.
          int nMaxFileSizeAllowedInBytes = 10000000;
          String sMaxFileSizeAllowedInBytes;

          if (
                 (incomingFileHtml.InputStream.Length > nMaxFileSizeAllowedInBytes) ||
                 (incomingFilePdf.InputStream.Length > nMaxFileSizeAllowedInBytes) ||
                 (incomingFilePlainText.InputStream.Length > nMaxFileSizeAllowedInBytes)
             )
          {
              // The limit is reported in raw bytes, so the user reads "The maximum size permitted
              // on this server is 10000000 bytes."
              sMaxFileSizeAllowedInBytes = "The maximum size permitted on this server is " +
                                           nMaxFileSizeAllowedInBytes + " bytes.";
			  AppendHtmlTotalAffinityFeedbackMessage
			    ("File Is Too Large",
			     "You cannot upload this file because your file is too large.",
			     sMaxFileSizeAllowedInBytes,
             "You need to reduce the size of the file, or talk with your system administrator",
             "about what to do, since the file is too big right now.",
				 userHash,
				 responseBodyArrayList);
              return;
          }

          // Get a time value to append to incoming page in later SQL query.
		  JavaDate objJavaDate = new JavaDate();

          // The JavaDate above is created once, before any file is saved, so the same getTime()
          // value goes into whichever insert runs. These three strings stay empty when no HTML
          // version is uploaded, and those empty values are then written into the HTML slots of
          // the insert.
          String sDestinationFolderWithPath = "";
          String sDestinationFolderWithPathAndFilenameHtml = "";
          String sIncomingContentTypeHtml = "";

          // Make sure there is something actually in the incoming filename parameters,
          // because the file controls will always be present in the HTML form, but the
          // user may not actually have uploaded anything.
          if (sPathHtml == null || sPathHtml.Length == 0)
          {
              // Turning null into "" lets the Length test below, and the later
              // ConvertCriticalCharsToHtmlHexCodes call in the insert, work on an empty string
              // instead of null.
              sPathHtml = "";
          }

          // If there's something there, upload this file.  If not, skip this section
          // and by-pass the uploading of this particular version of the document.
		  if (sPathHtml.Length > 0)
		  {

			// Strip drive/path from incoming filename.
            StripPathFromFilename(sPathHtml);
            // The directory is c.sSerfEzineDirectory followed by Ezine<id>/Html. For ezine 4 and
            // new issue 120 the file is saved as Ezine4/Html/Issue120 under that prefix, with no
            // extension. The uploaded file name is kept only as text in the database row.
            sDestinationFolderWithPath = c.sSerfEzineDirectory + "Ezine" + nManuallySpecifiedEzineID + "/Html";
            sDestinationFolderWithPathAndFilenameHtml = sDestinationFolderWithPath +
                                                    "/Issue" + nNewIssueNumber;
            // A null content type becomes "". Single quotes are doubled because the value is
            // placed inside a quoted SQL string literal, so text/x'y becomes text/x''y.
            sIncomingContentTypeHtml = (incomingFileHtml.ContentType ?? "").Replace("'", "''");
            try
            {
              // CreateDirectory leaves an existing folder as it is. The first HTML upload to an
              // ezine creates the Html subfolder, and later uploads reuse it.
              System.IO.Directory.CreateDirectory(sDestinationFolderWithPath);
              incomingFileHtml.SaveAs(sDestinationFolderWithPathAndFilenameHtml);
            }
            catch (Exception e)
            {
              // Any exception from creating the folder or saving the file stops the whole upload,
              // and the full exception text is shown to the user. No database row has been written
              // at this point.
              AppendHtmlTotalAffinityFeedbackMessage
                ("HTML Document Not Uploaded",
                 "The file was not uploaded because an error happened trying to " +
                  "save it:",
                  e.ToString(),
                  "<p>If this keeps happening, please report it to your server " +
                  "administrator.",
                  "",
                 userHash,
                 responseBodyArrayList);
              return;
            }

          }

          // These hold the PDF version's folder, file path and quoted content type. They stay
          // empty when no PDF is uploaded, and the empty values go into the PDF slots of the
          // insert.
          String sDestinationFolderWithPathPdf = "";
          String sDestinationFolderWithPathAndFilenamePdf = "";
          String sIncomingContentTypePdf = "";

          // Make sure there is something actually in the incoming filename parameters,
          // because the file controls will always be present in the HTML form, but the
          // user may not actually have uploaded anything.
          if (sPathPdf == null || sPathPdf.Length == 0)
          {
              // Same null-to-empty step as for the HTML name, so the Length test and the later
              // conversion of the PDF name both see a string.
              sPathPdf = "";
          }

          // If there's something there, upload this file.  If not, skip this section
          // and by-pass the uploading of this particular version of the document.
		  if (sPathPdf.Length > 0)
		  {

			// Strip drive/path from incoming filename.
            StripPathFromFilename(sPathPdf);
            // Same layout as the HTML branch but with a Pdf subfolder. The versions of one issue
            // therefore share the Issue<n> file name in sibling folders, for example
            // Ezine4/Pdf/Issue120 next to Ezine4/Html/Issue120.
            sDestinationFolderWithPathPdf = c.sSerfEzineDirectory + "Ezine" + nManuallySpecifiedEzineID + "/Pdf";
            sDestinationFolderWithPathAndFilenamePdf = sDestinationFolderWithPathPdf +
                                                    "/Issue" + nNewIssueNumber;
            // Quotes are doubled for the same reason as for the HTML content type.
            sIncomingContentTypePdf = (incomingFilePdf.ContentType ?? "").Replace("'", "''");
            try
            {
              System.IO.Directory.CreateDirectory(sDestinationFolderWithPathPdf);
              incomingFilePdf.SaveAs(sDestinationFolderWithPathAndFilenamePdf);
            }
            catch (Exception e)
            {
              // A failure here returns after any HTML version of this issue has already been
              // written. No row refers to that file yet.
              AppendHtmlTotalAffinityFeedbackMessage
                ("PDF Document Not Uploaded",
                 "The file was not uploaded because an error happened trying to " +
                  "save it:",
                  e.ToString(),
                  "<p>If this keeps happening, please report it to your server " +
                  "administrator.",
                  "",
                 userHash,
                 responseBodyArrayList);
              return;
            }

          }

          // These are the plain-text counterparts of the HTML and PDF values above, and they stay
          // empty when no plain-text file is sent.
          String sDestinationFolderWithPathPlainText = "";
          String sDestinationFolderWithPathAndFilenamePlainText = "";
          String sIncomingContentTypePlainText = "";

          // Make sure there is something actually in the incoming filename parameters,
          // because the file controls will always be present in the HTML form, but the
          // user may not actually have uploaded anything.
          if (sPathPlainText == null || sPathPlainText.Length == 0)
          {
              sPathPlainText = "";
          }

          // If there's something there, upload this file.  If not, skip this section
          // and by-pass the uploading of this particular version of the document.
		  if (sPathPlainText.Length > 0)
		  {

			// Strip drive/path from incoming filename.
            StripPathFromFilename(sPathPlainText);
            // The plain-text version goes under a PlainText subfolder with the same Issue<n> name.
            sDestinationFolderWithPathPlainText = c.sSerfEzineDirectory + "Ezine" + nManuallySpecifiedEzineID + "/PlainText";
            sDestinationFolderWithPathAndFilenamePlainText =
                sDestinationFolderWithPathPlainText + "/Issue" + nNewIssueNumber;
            // Quotes are doubled here as well, since this content type is also placed between
            // single quotes in the insert.
            sIncomingContentTypePlainText = (incomingFilePlainText.ContentType ?? "").Replace("'", "''");
            try
            {
              System.IO.Directory.CreateDirectory(sDestinationFolderWithPathPlainText);
              incomingFilePlainText.SaveAs(sDestinationFolderWithPathAndFilenamePlainText);
            }
            catch (Exception e)
            {
              // This has the same handling as the other two save blocks, and it returns before the
              // numeric values are parsed.
              AppendHtmlTotalAffinityFeedbackMessage
                ("PlainText Document Not Uploaded",
                 "The file was not uploaded because an error happened trying to " +
                  "save it:",
                  e.ToString(),
                  "<p>If this keeps happening, please report it to your server " +
                  "administrator.",
                  "",
                 userHash,
                 responseBodyArrayList);
              return;
            }

          }

          // Numeric form values go into the SQL only as numbers.
          int nDestinationFolder = Convert.ToInt32(sDestinationFolder);
          int nFormatting;
          // Format was only checked for being non-empty above. A non-numeric value is rejected
          // here, after the files have been saved. The destination IssueID just above is parsed
          // with Convert.ToInt32, without this kind of test.
          if (!Int32.TryParse(sOriginalFormatting, out nFormatting))
          {
            AppendHtmlTotalAffinityFeedbackMessage
              ("Document Not Registered",
               "The document could not be registered into the database.",
               "Please report this problem to your Serf system administrator.",
               "",
               "",
               userHash,
               responseBodyArrayList);
            return;
          }

          // After saving the uploaded file, record data in the database in the
          // EzineIssues table.

          // Check to see if the folder is the virtual-only main page folder.
		  int nCurrentFirstFolderID = -1;
          // Looks up the row with SortOrder 1 inside the folder whose FolderID equals the
          // destination IssueID. When that first row is the destination itself, the destination
          // counts as the ezine's virtual main page folder. The posted ezine ID text is placed
          // into the query as it was sent.
          sSqlUsedToObtainData = "select IssueID from EzineIssues " +
                                   "where EzineID = " +
                                    sManuallySpecifiedEzineID +
                                    " and FolderID = " +
                                    nDestinationFolder +
                                    " and SortOrder = 1";
          // A null result means no such row exists, and the value stays -1. The comparison below
          // then takes the regular-folder path for any destination ID other than -1.
          Object returnValueObject = SubmitSqlExecuteScalar(sSqlUsedToObtainData, userHash);
          if (returnValueObject != null)
          {
            // The cast requires IssueID to come back as an int.
            nCurrentFirstFolderID = (int)returnValueObject;
          }

          // Check to see what the details of the target folder are.
          int nSubfolderLevelOfDestinationFolder = -1;
          int nFolderIDOfDestinationFolder = -1;
          int nSortOrderOfDestinationFolder = -1;
		  // Reads the destination row's own depth, the folder that holds it, and its position
		  // within that folder. The new issue is placed relative to these three values.
		  sSqlUsedToObtainData = "select SubfolderLevel, FolderID, SortOrder from " +
                                  "EzineIssues where " +
				                  "IssueID = " + nDestinationFolder;
          // If the reader comes back null, all three values stay -1, and the inserts below are
          // built from those -1 values.
          SqlDataReader incomingDataTable = SubmitSqlExecuteReader(sSqlUsedToObtainData,
                                                                   true,
                                                                   userHash);
		  if (incomingDataTable != null)
		  {
			// Extract needed data from table.
			incomingDataTable.Read();
			nSubfolderLevelOfDestinationFolder = (int)incomingDataTable["SubfolderLevel"];
			nFolderIDOfDestinationFolder       = (int)incomingDataTable["FolderID"];
			nSortOrderOfDestinationFolder      = (int)incomingDataTable["SortOrder"];
			incomingDataTable.Close();
		  }

          // If virtual-only main page, skip most of the SQL stuff; just stick the new file
          // into this folder as the last file in it.
          if (nCurrentFirstFolderID == System.Convert.ToInt32(sDestinationFolder))
          {
          // Get the new sort order number for the target folder.
          int nNewSortOrderOfDestinationFolder = -1;
				  // In the main page case the new row is appended after the last row of the
				  // destination's folder. With a current maximum of 6 the new row gets 7, and if
				  // the scalar comes back null the value stays -1, so the row gets 0.
				  sSqlUsedToObtainData = "select max(sortorder) from " +
                                  "EzineIssues where " +
				                  "FolderID = " + nFolderIDOfDestinationFolder;
          // The insert that follows is positional, so its values must stay in the table's column
          // order. Expect in turn: new IssueID, ezine ID, the destination's FolderID twice, a
          // fixed depth of 2, sort order, uploader ID, format and time. Then come folder name,
          // title and summary, and finally name and content type for HTML, plain text and PDF. The
          // regular path puts the destination IssueID in the fourth slot instead.
          returnValueObject = SubmitSqlExecuteScalar(sSqlUsedToObtainData, userHash);
          if (returnValueObject != null)
          {
            nNewSortOrderOfDestinationFolder = (int)returnValueObject;
          }

          // Put this file at the end of the main page folder, at subfolder level 2.
          nSqlQueryResult = SubmitSQLExecuteNonQuery
            ("insert into EzineIssues values (" +
             nNewIssueNumber + ", " + 
             sManuallySpecifiedEzineID + ", " + 
             nFolderIDOfDestinationFolder + ", " + 
             nFolderIDOfDestinationFolder + ", " + 
             "2, " + 
             (nNewSortOrderOfDestinationFolder + 1) + ", " + 
             nCurrentlyDeclaredUserID + ", " + 
             nFormatting + ", '" + 
             objJavaDate.getTime() + "', '" +
             ConvertCriticalCharsToHtmlHexCodes(sDestinationFolderName) + "', '" +
             ConvertCriticalCharsToHtmlHexCodes(sOriginalTitle) + "', '" + 
             sSummaryToStoreInDbTable + "', '" + 
             ConvertCriticalCharsToHtmlHexCodes(sPathHtml) + "', '" + 
             sIncomingContentTypeHtml + "', '" + 
             ConvertCriticalCharsToHtmlHexCodes(sPathPlainText) + "', '" +
             sIncomingContentTypePlainText + "', '" +
             ConvertCriticalCharsToHtmlHexCodes(sPathPdf) + "', '" + 
             sIncomingContentTypePdf + "')", 
             userHash);
             // Zero affected rows is the failure signal tested here. The user sees the
             // registration error, and the folder view is not drawn.
             if (nSqlQueryResult == 0)
             {
               AppendHtmlTotalAffinityFeedbackMessage
                  ("Document Not Registered",
                   "The document could not be registered into the database.",
                   "Please report this problem to your Serf system administrator.",
                   "",
                   "",
                   userHash,
                   responseBodyArrayList);
              return;
             }
          } // End if VirtualMainPageFolder
          else
          {
            // It's a regular ezine folder.

            // See if there are sub-folders ahead in the table that we need to work around.
            bool bDescendantSubfoldersAtHigherRowIDs = false;
            // In a regular folder, this finds any later row in the same folder at the
            // destination's depth or shallower, which is the next entry that is not the
            // destination's descendant. Rows between the destination and that entry belong to the
            // destination, and the new issue has to go after them.
            sSqlUsedToObtainData = "Select * from EzineIssues " +
                                      "where SubfolderLevel <= " +
                                      nSubfolderLevelOfDestinationFolder +
                                      " and SortOrder > " +
                                      nSortOrderOfDestinationFolder +
                                      " and FolderID = " +
                                      nFolderIDOfDestinationFolder;
            // Only whether a row exists matters here. A non-null scalar is taken as at least one
            // match, and null as none.
            returnValueObject = SubmitSqlExecuteScalar(sSqlUsedToObtainData, userHash);
            if (returnValueObject != null)
            {
              bDescendantSubfoldersAtHigherRowIDs = true;
            }

            if (bDescendantSubfoldersAtHigherRowIDs)
            {
              // Renumber sortorders.
              int nLowestSortOrderOfSubfolderAhead = -1;
              // For example, take a destination at SortOrder 5 and depth 1, with deeper rows at 6
              // to 8 and a depth-1 row at 9. The minimum found here is 9.
              sSqlUsedToObtainData = "select Min(SortOrder) from EzineIssues " +
                                      "where SubfolderLevel <= " +
                                      nSubfolderLevelOfDestinationFolder +
                                      " and SortOrder > " +
                                      nSortOrderOfDestinationFolder +
                                      " and FolderID = " +
                                      nFolderIDOfDestinationFolder;
              // Continuing the example, every row of the folder with SortOrder 9 or more moves up
              // by one, which frees slot 9. The new row is then inserted at 9 with depth 2, right
              // after the destination's existing children and before the entry that followed them.
              returnValueObject = SubmitSqlExecuteScalar(sSqlUsedToObtainData, userHash);
              if (returnValueObject != null)
              {
                // If the scalar is null, the value stays -1. The shift then touches every row of
                // the folder, and the new row gets sort order -1.
                nLowestSortOrderOfSubfolderAhead = (int)returnValueObject;
              }

              // Move all succeeding items DOWN one slot.
			  nSqlQueryResult = SubmitSQLExecuteNonQuery
				  ("update EzineIssues set " +
				   "SortOrder = SortOrder + 1 where FolderID = " +
				   nFolderIDOfDestinationFolder + " and SortOrder >= " +
                   nLowestSortOrderOfSubfolderAhead,
                   userHash);

			  // Insert new row one slot earlier to get a file to show up right above
			  // the same subfolder that just got moved lower.
			  nSqlQueryResult = SubmitSQLExecuteNonQuery
				  ("insert into EzineIssues values (" +
                   nNewIssueNumber + ", " + 
                   sManuallySpecifiedEzineID + ", " + 
                   nFolderIDOfDestinationFolder + ", " + 
                   nDestinationFolder + ", " + 
                   (nSubfolderLevelOfDestinationFolder + 1) + ", " + 
                   nLowestSortOrderOfSubfolderAhead + ", " + 
                   nCurrentlyDeclaredUserID + ", " + 
                   nFormatting + ", '" + 
                   objJavaDate.getTime() + "', '" +
                   ConvertCriticalCharsToHtmlHexCodes(sDestinationFolderName) + "', '" +
                   ConvertCriticalCharsToHtmlHexCodes(sOriginalTitle) + "', '" + 
                   sSummaryToStoreInDbTable + "', '" + 
                   ConvertCriticalCharsToHtmlHexCodes(sPathHtml) + "', '" + 
                   sIncomingContentTypeHtml + "', '" + 
                   ConvertCriticalCharsToHtmlHexCodes(sPathPlainText) + "', '" +
                   sIncomingContentTypePlainText + "', '" +
                   ConvertCriticalCharsToHtmlHexCodes(sPathPdf) + "', '" + 
                   sIncomingContentTypePdf + "')", 
                   userHash);
              // Only the insert's count is tested. The shift has already run by the time a zero
              // here stops the upload.
              if (nSqlQueryResult == 0)
              {
                AppendHtmlTotalAffinityFeedbackMessage
                ("Document Not Registered",
                 "The document could not be registered into the database.",
                 "Please report this problem to your Serf system administrator.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
                return;
              }
            }
            else
            {
              // Get highest sort order number in current folder.
              int nHighestSortOrderInThisFolder = -1;
				  // With no later sibling, every row after the destination belongs to it, so the
				  // new row goes after the folder's current last row. It becomes a child of the
				  // destination at one level deeper. With a maximum of 12 the new row gets 13, and
				  // a null result gives 0.
				  sSqlUsedToObtainData = "select max(sortorder) from " +
                                  "EzineIssues where " +
				                  "FolderID = " + nFolderIDOfDestinationFolder;
              returnValueObject = SubmitSqlExecuteScalar(sSqlUsedToObtainData, userHash);
              if (returnValueObject != null)
              {
                // The cast requires the maximum to come back as an int.
                nHighestSortOrderInThisFolder = (int)returnValueObject;
              }

              // There's nothing ahead in this folder, so stick the new file
              // right at the end of the folder.
			  nSqlQueryResult = SubmitSQLExecuteNonQuery
				  ("insert into EzineIssues values (" +
                   nNewIssueNumber + ", " + 
                   sManuallySpecifiedEzineID + ", " + 
                   nFolderIDOfDestinationFolder + ", " + 
                   nDestinationFolder + ", " + 
                   (nSubfolderLevelOfDestinationFolder + 1) + ", " + 
                   (nHighestSortOrderInThisFolder+1)+ ", " + 
                   nCurrentlyDeclaredUserID + ", " + 
                   nFormatting + ", '" + 
                   objJavaDate.getTime() + "', '" +
                   ConvertCriticalCharsToHtmlHexCodes(sDestinationFolderName) + "', '" +
                   ConvertCriticalCharsToHtmlHexCodes(sOriginalTitle) + "', '" + 
                   sSummaryToStoreInDbTable + "', '" + 
                   ConvertCriticalCharsToHtmlHexCodes(sPathHtml) + "', '" + 
                   sIncomingContentTypeHtml + "', '" + 
                   ConvertCriticalCharsToHtmlHexCodes(sPathPlainText) + "', '" +
                   sIncomingContentTypePlainText + "', '" +
                   ConvertCriticalCharsToHtmlHexCodes(sPathPdf) + "', '" + 
                   sIncomingContentTypePdf + "')", 
                   userHash);
              // Same registration check as in the other two placements.
              if (nSqlQueryResult == 0)
              {
                AppendHtmlTotalAffinityFeedbackMessage
                ("Document Not Registered",
                 "The document could not be registered into the database.",
                 "Please report this problem to your Serf system administrator.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
                return;
              }
            } // End of section for there were no decendant folders in the sibling range below us
          } // End of section dealing with regular ezine folders (not virtual-only main page)

          // On success, the destination's folder is redrawn with the new IssueID passed in. The
          // ezine ID is parsed again from the posted text, which matched the session's ezine
          // above.
          ViewEzineFolder(Convert.ToInt32(sManuallySpecifiedEzineID),
                          nFolderIDOfDestinationFolder,
                          nNewIssueNumber,
                          bThisIsEzineControl,
                          userHash,
                          responseBodyArrayList);
          return; 
        } // End of UploadToEzineFolder

        /// <summary>
        /// Builds the upload dialog for the ezine the session is in. sIssueID is only echoed back
        /// in the hidden IssueID field, which UploadToEzineFolder treats as the destination folder.
        /// When bThisIsEzineControl is true, no form tags are written and the submit button posts
        /// back through the control. Otherwise the dialog is wrapped in its own multipart form.
        /// </summary>
        public void DisplayUploadToNewEzineSubfolderForm(String sIssueID,
                                      bool bThisIsEzineControl,
                                      Hashtable userHash,
                                      ArrayList responseBodyArrayList)
        {
          // Reused for each block of text written into the dialog rows.
          String sTableRowContents;

          // -1 is the value the test below treats as "no current ezine".
          int nIDofCurrentEzine = GetIDofCurrentEzine(userHash, responseBodyArrayList);
          // The title is looked up before the -1 test, so the lookup also runs with "-1". The
          // result is used only in the headings of the normal branch.
          String sTitleOfCurrentEzine = GetEzineTitle(nIDofCurrentEzine.ToString(),
                                                      userHash,
                                                      responseBodyArrayList);
          // This branch opens the bounding row and a small lister table holding one message, then
          // closes the lister table. The bounding row and column are closed by the shared calls
          // after the if/else, followed by the menus.
          if (nIDofCurrentEzine == -1)
          {

            // This error condition should never occur unless the
            // ezine has been deleted after the person initially entered it.
            // So, we cannot waste lots of time making a fully correct display here.

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash,
                                                         responseBodyArrayList);
            AppendHtmlHeadingWithStyle("Create a New Ezine Issue",
                                    1,
                                    "AffinityBoundingTable",
                                    userHash,
                                    responseBodyArrayList);
            BeginHtmlTableWithStyle("AffinityListerTable",
                                 userHash,
                                 responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityListerTable",
 	                               userHash,
 	                               responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityListerTableLeft",
 	                                  userHash,
 	                                  responseBodyArrayList);
            // No form and no upload fields are written in this branch, so nothing can be posted
            // from it.
            sTableRowContents =
            "You cannot create a new issue because the ezine no longer exists.";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash,
                                     	 responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash,
                                	 responseBodyArrayList);
            // Only the lister table is closed here. The first bounding column and row stay open
            // for the shared closing calls below.
            ConcludeHtmlTableWithStyle(userHash,
                                      responseBodyArrayList);
        	
        	
          }
          else
          {
            // A multipart form is opened only outside control mode. The matching ConcludeHtmlForm
            // near the end uses the same test, so the form tags stay paired.
            if (!bThisIsEzineControl)
            {
              // The query word uploadToEzineFolder is the same action name the postback button
              // passes in control mode. The multipart encoding is what lets the file inputs send
              // their contents.
              BeginHtmlMultipartForm("post",
                               true,
                               c.sMyIPAddress + "/Default.aspx?uploadToEzineFolder",
                               userHash,
                               responseBodyArrayList);
            }

            // Opens the first bounding column and row, which stay open through the whole dialog
            // and are closed after the if/else.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash,
                                                         responseBodyArrayList);

            // The affinity ID and title are used only for the heading line.
            int nIDofCurrentAffinity = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            String sTitleOfCurrentAffinity = GetAffinityTitle(nIDofCurrentAffinity.ToString(),
                                                      userHash,
                                                      responseBodyArrayList);

            // The heading pairs the group title with the ezine title that was looked up before the
            // -1 test.
            AppendHtmlAffinityHeadingsWithStyle(nIDofCurrentAffinity,
                                                 "Group",
                                                 sTitleOfCurrentAffinity,
                                                 "Ezine",
                                                 sTitleOfCurrentEzine,
                                                 "AffinityBoundingTable",
                                                 userHash,
                                                 responseBodyArrayList);

            // A small spacer separates the headings from the dialog table.
            AppendHtmlTransparentSpacer(5,
                                        userHash,
                                        responseBodyArrayList);

            // Opens the dialog table and then, below, the inner table. Both are closed near the
            // end of this branch in reverse order: first the inner table, then the dialog table.
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Draw the "Upload a New Ezine Issue" as the row in this dialog box.

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // The heading is raw HTML with a style class and is passed straight through
            // AppendHtmlText.
            sTableRowContents =
              "<span class=\"AffinityHeading3\">" +
              "Upload a New Ezine Issue" +
              "</span>";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Type in the subfolder name.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // The prompt speaks of naming a new subfolder, although the handler also accepts an
            // empty name.
            sTableRowContents =
            "Because you are uploading the first document into a new subfolder, you get to name the subfolder into which the document will be stored.  Please keep the subfolder name brief.";

            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);
 
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Title introduction for the text box.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // Writes the FolderName input, which the handler requires to be present even when it
            // is left empty.
            AppendHtmlField("Subfolder Name: ", 
                            1, 
                            "FolderName", 
                            null,
                            40,
                            80,
                            true,
                            responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // Explains the title, which the handler requires to be non-empty and checks for HTML
            // syntax errors.
            sTableRowContents =
            "In the field below, enter the title of the issue you want to " +
            "upload. This is the title that will appear in the table of contents when " +
            "users list the contents of the ezine. Try to keep the title brief.";

            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);
 
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Title introduction for the text box.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
                                       userHash,
                                       responseBodyArrayList);
            // Its name must stay Title to match incomingRequest["Title"] in the handler.
            AppendHtmlTextArea("Title",
                               2,
                               60,
                               null,
                               true,
                               false,
                               userHash,
                               responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Summary introduction.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable",
                                    userHash,
                                    responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
                                       userHash,
                                       responseBodyArrayList);
            // A nested sub-table inside the current column. It is closed before that column and
            // row are closed.
            BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", 
                                        userHash, 
                                        responseBodyArrayList);
            // The summary may contain HTML tags, which the handler checks with VerifyHtmlInString
            // before storing the converted text.
            sTableRowContents =
            "Every issue in the ezine has a summary that describes briefly the purpose of the " +
            "document. Enter the text of the summary in the box below. The text may contain " + 
            "HTML tags.";

            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", 
                                        userHash, 
                                        responseBodyArrayList);

            // Named Text to match the handler's read. The converted length must stay below 8,000
            // characters.
            AppendHtmlTextArea("Text",
                               8,
                               70,
                               null,
                               true,
                               false,
                               userHash,
                               responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            // Closes the sub-table first, then the outer column and row, in reverse order of
            // opening.
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // A fresh inner-table row introduces the format choice, which the handler parses into
            // the row's format value.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable",
                                    userHash,
                                    responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
                                       userHash,
                                       responseBodyArrayList);

            // Introduction to formatting prompts.
            sTableRowContents =
              "In what format do you want your summary to flow onto the screen?";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // The three formatting choice radio buttons.
              BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
              BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
                                       userHash,
                                       responseBodyArrayList);
              // The three radio buttons sit in their own sub-table, one row each. It is closed
              // after the third button.
              BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts",
                                      userHash,
                                      responseBodyArrayList);
              BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",
                                    userHash,
                                    responseBodyArrayList);
              BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",
                                        userHash,
                                        responseBodyArrayList);

              // Preselection defaults to plain text unless userHash carries
              // TextBoxDefaultFormatting. The comparison uses the TEXT_BOX_EDITING values, while
              // the submitted values are the THREADEDFORUMMESSAGE_FORMATTING values.
              String sEditorMode =
                       c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
              if (userHash.ContainsKey("TextBoxDefaultFormatting"))
              {
            	  sEditorMode
                = (String)userHash["TextBoxDefaultFormatting"];
              }

              // At most one of the three buttons starts checked. If the stored mode matches none
              // of them, none is preselected, and submitting without a choice fails the handler's
              // blank-field check.
              bool bUseAsDefault = false;
              if (sEditorMode == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString())
              {
            	  bUseAsDefault = true;
              }

              // All three buttons share the name Format. The chosen button's value text is what
              // the handler parses with Int32.TryParse.
              AppendHtmlRadioButton("Format",
                                    c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(),
                                    bUseAsDefault,
                                    "Plain text (preserves carriage returns)",
                                    responseBodyArrayList);

              ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
              ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

              BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",
                                    userHash,
                                    responseBodyArrayList);
              BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",
                                        userHash,
                                        responseBodyArrayList);

              // Reset before each test so that only the button matching the stored mode is
              // checked.
              bUseAsDefault = false;
              if (sEditorMode
                  == c.TEXT_BOX_EDITING_PREFORMATTED.ToString())
              {
            	  bUseAsDefault = true;
              }

              AppendHtmlRadioButton("Format",
                                    c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(),
                                    bUseAsDefault,
                                    "Preformatted (preserves all formatting)",
                                    responseBodyArrayList);

              ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
              ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

              BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",
                                    userHash,
                                    responseBodyArrayList);
              BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",
                                        userHash,
                                        responseBodyArrayList);

              // The same reset applies to the third, HTML, choice.
              bUseAsDefault = false;
              if (sEditorMode == c.TEXT_BOX_EDITING_HTML.ToString())
              {
            	  bUseAsDefault = true;
              }

              AppendHtmlRadioButton("Format",
                                    c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(),
                                    bUseAsDefault,
                                    "HTML (ignores carriage returns)",
                                    responseBodyArrayList);

              ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
              ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
              // Closes the radio sub-table, then its enclosing column and row.
              ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
              ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
              ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Intro to file entry boxes.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable",
                                     userHash,
                                     responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
                                       userHash,
                                       responseBodyArrayList);

            // Title introduction for the text box.
            sTableRowContents =
            "To upload an issue from your local computer into the ezine, type the " +
            "file's complete drive/path/filename into the box below, or click the " +
            "Browse button to get your computer to help you find the file.";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // The three upload form entry boxes.
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
                                     userHash,
                                     responseBodyArrayList);
            // The file inputs use a sub-table with a label column on the right and an input column
            // on the left in each row.
            BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", 
                                        userHash, 
                                        responseBodyArrayList);
            sTableRowContents =
              "HTML Version:";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false,
                        responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
                                        userHash, 
                                        responseBodyArrayList);

            // The file inputs are written as raw HTML. Their names are the keys the handler reads
            // from incomingRequest.Files.
            sTableRowContents =
              "<input name=\"UploadedFileHtml\" type=\"file\" value=\"\">";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", 
                                        userHash, 
                                        responseBodyArrayList);
            sTableRowContents =
              "PDF Version:";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false,
                        responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
                                        userHash, 
                                        responseBodyArrayList);

            // Named UploadedFilePdf to match the handler's PDF read.
            sTableRowContents =
              "<input name=\"UploadedFilePdf\" type=\"file\" value=\"\">";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", 
                                        userHash, 
                                        responseBodyArrayList);
            sTableRowContents =
              "Plain Text:";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false,
                        responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", 
                                        userHash, 
                                        responseBodyArrayList);

            // Named UploadedFilePlainText to match the handler's plain-text read.
            sTableRowContents =
              "<input name=\"UploadedFilePlainText\" type=\"file\" value=\"\">";
            AppendHtmlText("",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sTableRowContents,
                        false, //bDisplayAsParagraph,
                        responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            // Closes the file sub-table, then its outer column and row.
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable",
                                    userHash,
                                    responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
                                       userHash,
                                       responseBodyArrayList);

            // The text points below the button to the menu rows that are drawn after the dialog.
            sTableRowContents =
            "Click the Upload button to upload this document, or scroll down for other options.";
            AppendHtmlText("",
            			c.SCREENTEXTCOLOR,
            			userHash,
            			sTableRowContents,
                        false, //bDisplayAsParagraph,
            			responseBodyArrayList);	

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // HTML form submit button
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
                                       userHash,
                                       responseBodyArrayList);
          // In control mode the button posts back with the control's UniqueID from userHash and
          // the action name uploadToEzineFolder. Otherwise a plain submit button sends the
          // multipart form opened above.
          if (bThisIsEzineControl)
          {
            String sUniqueID = (String)userHash["UniqueID"];
            AppendHtmlSubmitButtonForPostback("Upload",
                                              false,
                                              sUniqueID,
                                              "uploadToEzineFolder",
                                              responseBodyArrayList);
          }
          else
          {
            AppendHtmlSubmitButton("Upload",
                                   false,
                                   responseBodyArrayList);
          }

            // Invisible fields to send the Ezine's ID and the Issue's ID to the code on the
            // page indicated in the HTML form Post directive.
            AppendHtmlField(null,
                            3,
                            "EzineID",
                            nIDofCurrentEzine.ToString(),
                            0,
                            0,
                            true,
                            responseBodyArrayList);
            // The hidden EzineID just above is compared in the handler with the session's current
            // ezine, and IssueID carries sIssueID as the destination folder row. Both are written
            // before the form is closed, so they are posted with it.
            AppendHtmlField(null,
                            3,
                            "IssueID",
                            sIssueID,
                            0,
                            0,
                            true,
                            responseBodyArrayList);

            // Insert HTML form closing element.
            if (!bThisIsEzineControl)
            {
              // Closes the form only outside control mode, where it was opened.
              ConcludeHtmlForm(true, responseBodyArrayList);
            }

            // Closes the inner dialog table and then the dialog table, in reverse of how they were
            // opened.
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

          }

            // Shared by both branches. These calls close the first bounding column and row that
            // either branch opened.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Draw in the optional menu offerings.
            BeginHtmlRowWithStyle("AffinityBoundingTable",
                                   userHash,
                                   responseBodyArrayList);
            // Opens a second bounding row for the menus. It is closed by
            // ConcludeHtmlAffinityBoundingTableRowAndColumn in whichever branch below runs.
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter",
                                      userHash,
                                      responseBodyArrayList);
            // The ezine menu is always drawn, while the affinity menu and the user options appear
            // only outside control mode.
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);
            if (!bThisIsEzineControl)
            {
              AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
              DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                                                        userHash,
                                                        responseBodyArrayList);

              ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash,
                                                             responseBodyArrayList);
              // The user options are appended after the bounding table has been closed, so they
              // sit outside it.
              AppendHtmlOptionsForUserTypeAndLevel(true,
                                                   true,
                                                   userHash,
                                                   c.bCenteringDueToSidebar,
                                                   responseBodyArrayList);
            }
            else
            {
              // In control mode the bounding row is closed with no further menus added.
              ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash,
                                                             responseBodyArrayList);
            }

        } // End of DisplayUploadToNewEzineSubfolderForm
    }
}
