/*
 * Handles uploading a new ezine issue: one method renders the upload form and the other processes
 * its post. DisplayUploadToEzineFolderForm writes nested table markup into responseBodyArrayList:
 * Title and Text areas, Format radio buttons, three file inputs and hidden EzineID, IssueID and
 * FolderName fields, either inside its own multipart form or behind a postback button.
 * UploadToNewEzineFolder reads those same field names from the HttpRequest stored in userHash and
 * validates them. It then saves each supplied file under a per-ezine folder named by a freshly
 * obtained issue ID, inserts one EzineIssues row with that ID, and shows the ezine folder. Each
 * failed check appends a feedback message to the response and returns early.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using System.Web;

namespace Serf {
public partial class Affinity : Utility {



  /// <summary>
  /// Processes the posted upload form. The checks run in a fixed order, and the first failing one
  /// appends a feedback message and returns, so no file is saved and no row is inserted unless
  /// every field, ID, HTML and size check passes. Files are written to disk before the database
  /// insert.
  /// </summary>
  public void UploadToNewEzineFolder(bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList) {

	// Only filled in for the file-size message further down.
	string sErrorMessage = "";

	// The ezine the session is currently in; the posted EzineID must equal this value for the
	// upload to proceed.
	int intEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);

	// The request is taken from userHash under the key HttpRequest. The field names read below
	// match the names DisplayUploadToEzineFolderForm emits, so renaming a field in one method
	// requires the same change in the other.
	HttpRequest request = (HttpRequest)userHash["HttpRequest"];
	String sTitle = request["Title"];
	String sFolderName = request["FolderName"];
	String sText = request["Text"];
	String sFormat = request["Format"];
	String sEzineID = request["EzineID"];

	// All five text fields are required. A null (field absent from the post) and an empty string
	// are treated alike.
	if (
		(sTitle == null || sTitle.CompareTo("") == 0)
		||
		(sText == null || sText.CompareTo("") == 0)
		||
		(sFormat == null || sFormat.CompareTo("") == 0)
		||
		(sEzineID == null || sEzineID.CompareTo("") == 0)
		||
		(sFolderName == null || sFolderName.CompareTo("") == 0)
	) {
		AppendHtmlTotalAffinityFeedbackMessage(
			"Upload a Root Ezine Issue",
			"A field was left blank on the upload form.",
			"The document cannot be uploaded.",
			"", "", userHash, responseBodyArrayList);
		return;
	}

	int intFormat;
	// Format comes from the radio buttons. TryParse turns a non-numeric value into a feedback
	// message instead of an exception, and the parsed number is stored unchanged in the insert.
	if (!Int32.TryParse(sFormat, out intFormat)) {
		AppendHtmlTotalAffinityFeedbackMessage(
			"Upload a Root Ezine Issue",
			"The format chosen on the upload form is not valid.",
			"The document cannot be uploaded.",
			"", "", userHash, responseBodyArrayList);
		return;
	}

	// EzineID is parsed with Convert.ToInt32 rather than TryParse, so a non-numeric value throws
	// here instead of producing a feedback message.
	int intSubmittedEzineID = Convert.ToInt32(sEzineID);

	// These unboxing casts require each key to hold a boxed int. ID is written into the inserted
	// row as the uploading user.
	int intUserID = (int)userHash["ID"];
	int intUserLevel = (int)userHash["Level"];
	int intCourseID = (int)userHash["Course"];

	// Rejects a post whose hidden EzineID differs from the session's current ezine, for example a
	// form rendered for ezine 5 that is posted after the session has moved to ezine 8.
	if (intSubmittedEzineID != intEzineID) {
		AppendHtmlTotalAffinityFeedbackMessage(
			"Access to Ezine Denied",
			"You are not authorized to enter this ezine.",
			"If you think you should be, consult with your",
			"instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
		return;
	}

	// The issue ID is fetched before any file is saved because it names the saved files and is
	// reused as several column values in the insert. This ties the files on disk to the row.
	int intNextIssueID = GetIdentityForColumnInTable(
		"EzineIssues", "IssueID", userHash, responseBodyArrayList);

	// For some unknown reason the identity does not increment on the first try in some cases
	if (intNextIssueID == 0) {
		intNextIssueID = GetIdentityForColumnInTable(
			"EzineIssues", "IssueID", userHash, responseBodyArrayList);
	}

	// A non-null return is treated as the error text and shown to the user; null means the title
	// passed the check.
	String sOriginalTitleInHtml = VerifyHtmlInString(sTitle, userHash, responseBodyArrayList);
	if (sOriginalTitleInHtml != null) {
		AppendHtmlTotalAffinityFeedbackMessage(
			"Document Not Uploaded",
			"The document was not uploaded because the title contains a syntax error.",
			"The error message reads as follows:", sOriginalTitleInHtml,
			"Please press your browser's Back button and correct this error.", 
			userHash, responseBodyArrayList);
		return;
	}

	// Same check for the summary, done on the raw text before it is converted below.
	String sOriginalTextInHtml = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
	if (sOriginalTextInHtml != null) {
		AppendHtmlTotalAffinityFeedbackMessage(
			"Document Not Uploaded",
			"The document was not uploaded because the summary contains a syntax error.",
			"The error message reads as follows:", sOriginalTextInHtml,
			"Please press your browser's Back button and correct this error.", 
			userHash, responseBodyArrayList);
		return;
	}
	// The converted text is what gets inserted, so the length limit is measured after conversion,
	// and any expansion from converting characters counts against it. With the greater-than-7999
	// test, 7,999 characters pass and 8,000 are rejected.
	sText = ConvertCriticalCharsToHtmlHexCodes(sText);
	if (sText.Length > 7999) {
		AppendHtmlTotalAffinityFeedbackMessage(
			"Summary Is Too Long",
			"The summary you wrote exceeds the limit of 8,000 characters.",
			"", "Click your browser's Back button to shorten the message.",
			"", userHash, responseBodyArrayList);
		return;
	}

	// A null lookup (no such file field in the post) leaves the original name as an empty string.
	// The checks below read an empty name as no file of that kind.
	HttpPostedFile postedFileHtml = request.Files["UploadedFileHtml"];
	String sOriginalFileNameHtml = "";
	if (postedFileHtml != null) {
		sOriginalFileNameHtml = postedFileHtml.FileName;
	}
	HttpPostedFile postedFilePdf = request.Files["UploadedFilePdf"];
	String sOriginalFileNamePdf = "";
	if (postedFilePdf != null) {
		sOriginalFileNamePdf = postedFilePdf.FileName;
	}
	HttpPostedFile postedFilePlainText= request.Files["UploadedFilePlainText"];
	String sOriginalFileNamePlainText = "";
	if (postedFilePlainText != null) {
		sOriginalFileNamePlainText = postedFilePlainText.FileName;
	}

	//
	// Check if the source field in the HTML form is empty.
	//
	if (sOriginalFileNameHtml == null || sOriginalFileNameHtml.CompareTo("") == 0) {
		if (sOriginalFileNamePdf == null || sOriginalFileNamePdf.CompareTo("") == 0) {
			if (sOriginalFileNamePlainText == null || sOriginalFileNamePlainText.CompareTo("") == 0) {
				AppendHtmlTotalAffinityFeedbackMessage(
					"Document Not Uploaded",
					"The file was not uploaded because all three versions of the filename field were empty. ",
					"You must upload at least one version of the file.", "", "",
					userHash, responseBodyArrayList);
				return;
			}
		}
	}

	//
	// Check for a maximum file size.
	//
	int intMaxUploadSize = 10000000;
	// The limit applies to each file separately, not to their sum. Three 9,000,000-byte files
	// pass, while a single 10,000,001-byte file fails.
	if (
		(postedFileHtml != null && postedFileHtml.InputStream.Length > intMaxUploadSize)
		||
		(postedFilePdf != null && postedFilePdf.InputStream.Length > intMaxUploadSize)
		||
		(postedFilePlainText != null && postedFilePlainText.InputStream.Length > intMaxUploadSize)
	) {
		sErrorMessage = "The maximum size permitted on this server is " + intMaxUploadSize + " bytes.";
		AppendHtmlTotalAffinityFeedbackMessage(
			"File Is Too Large",
			"You cannot upload this file because your file is too large.",
			sErrorMessage,
			"You need to reduce the size of the file, or talk with your system administrator",
			"about what to do, since the file is too big right now.", 
			userHash, responseBodyArrayList);
		return;
	}

	// One timestamp object supplies the DateUploaded value of the insert.
	JavaDate todaysDate = new JavaDate();

	//
	// Store this file in the Html folder on the hard drive.
	//
	if (sOriginalFileNameHtml == null || sOriginalFileNameHtml.Length == 0) {
		sOriginalFileNameHtml = "";
	}

	// These stay empty when no HTML file was posted, and the empty content type is then what gets
	// inserted for this version.
	String sDirectoryPathHtml = "";
	String sFilePathHtml = "";
	String sContentTypeHtml = "";
	if (sOriginalFileNameHtml.Length > 0) {
		StripPathFromFilename(sOriginalFileNameHtml);
		// Files go to the ezine directory plus Ezine<id>/Html/Issue<issue id>, with no extension;
		// for ezine 7 and issue 42 the path ends in Ezine7/Html/Issue42. The PDF and plain-text
		// blocks use the Pdf and PlainText subfolders with the same file name.
		sDirectoryPathHtml = c.sSerfEzineDirectory + "Ezine" + intEzineID + "/Html";
		sFilePathHtml = sDirectoryPathHtml + "/Issue" + intNextIssueID;
		sContentTypeHtml = postedFileHtml.ContentType;
		try {
			// CreateDirectory does nothing when the folder already exists, so the first upload to
			// an ezine creates it and later uploads reuse it. Any exception from either call is
			// shown to the user in full and stops the upload before the later versions are saved
			// or the row is inserted.
			Directory.CreateDirectory(sDirectoryPathHtml);
			postedFileHtml.SaveAs(sFilePathHtml);
		} catch (Exception e) {
			AppendHtmlTotalAffinityFeedbackMessage(
				"HTML Document Not Uploaded",
				"The file was not uploaded because an error happened trying to save it:",
				e.ToString(),
				"<p>If this keeps happening, please report it to your server administrator.", 
				"", userHash, responseBodyArrayList);
			return;
		}
	}

	//
	// Store this file in the PDF folder on the hard drive.
	//
	if (sOriginalFileNamePdf == null || sOriginalFileNamePdf.Length == 0) {
		sOriginalFileNamePdf = "";
	}

	String sDirectoryPathPdf = "";
	String sFilePathPdf = "";
	String sContentTypePdf = "";
	if (sOriginalFileNamePdf.Length > 0) {
		StripPathFromFilename(sOriginalFileNamePdf);
		sDirectoryPathPdf = c.sSerfEzineDirectory + "Ezine" + intEzineID + "/Pdf";
		sFilePathPdf = sDirectoryPathPdf + "/Issue" + intNextIssueID;
		sContentTypePdf = postedFilePdf.ContentType;
		try {
			// A failure here returns after any HTML file has already been written to disk, and no
			// row is inserted.
			Directory.CreateDirectory(sDirectoryPathPdf);
			postedFilePdf.SaveAs(sFilePathPdf);
		} catch (Exception e) {
			AppendHtmlTotalAffinityFeedbackMessage(
				"PDF Document Not Uploaded",
				"The file was not uploaded because an error happened trying to save it:",
				e.ToString(),
				"<p>If this keeps happening, please report it to your server administrator.", 
				"", userHash, responseBodyArrayList);
			return;
		}
	}

	//
	// Store this file in the PlainText folder on the hard drive.
	//
	if (sOriginalFileNamePlainText == null || sOriginalFileNamePlainText.Length == 0) {
		sOriginalFileNamePlainText = "";
	}

	String sDirectoryPathPlainText = "";
	String sFilePathPlainText = "";
	String sContentTypePlainText = "";
	if (sOriginalFileNamePlainText.Length > 0) {
		StripPathFromFilename(sOriginalFileNamePlainText);
		sDirectoryPathPlainText = c.sSerfEzineDirectory + "Ezine" + intEzineID + "/PlainText";
		sFilePathPlainText = sDirectoryPathPlainText + "/Issue" + intNextIssueID;
		sContentTypePlainText = postedFilePlainText.ContentType;
		try {
			// Last of the three saves; the insert below runs only after every supplied version has
			// been written.
			Directory.CreateDirectory(sDirectoryPathPlainText);
			postedFilePlainText.SaveAs(sFilePathPlainText);
		} catch (Exception e) {
			AppendHtmlTotalAffinityFeedbackMessage(
				"PlainText Document Not Uploaded",
				"The file was not uploaded because an error happened trying to save it:",
				e.ToString(),
				"<p>If this keeps happening, please report it to your server administrator.", 
				"", userHash, responseBodyArrayList);
			return;
		}
	}


	int intNumberOfRowsAffected = 0;


	//
	// Execute an SQL "insert" statement to add this file to a new ezine issue.
	//
	String sSQLStatement = "";
	// The insert names no columns, so the values must follow the EzineIssues column order exactly;
	// the trailing comments name the columns for the later values. The new issue ID fills the
	// first, third and fourth positions, and is followed by the literals 1 and 1, the user ID and
	// the parsed format.
	sSQLStatement =
	"insert into EzineIssues values ("
	+ "" + intNextIssueID
	+ ", " + intEzineID
	+ ", " + intNextIssueID
	+ ", " + intNextIssueID
	+ ", 1, 1, " + intUserID
	+ ", " + intFormat
	+ ", '" + todaysDate.getTime()											// DateUploaded
	+ "', '" + ConvertCriticalCharsToHtmlHexCodes(sFolderName) + "'";	// FolderName
	// Title, folder name and original file names are converted as they are embedded. sText was
	// already converted earlier and is embedded directly, and content types only have their single
	// quotes doubled. A version that was not uploaded contributes two empty strings.
	sSQLStatement = sSQLStatement
	+ ", '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'"				// Title
	+ ", '" + sText + "'"													// Text
	+ ", '" + ConvertCriticalCharsToHtmlHexCodes(sOriginalFileNameHtml) + "'"		// OriginalFileNameHtml
	+ ", '" + sContentTypeHtml.Replace("'", "''") + "'"								// ContentTypeHtml
	+ ", '" + ConvertCriticalCharsToHtmlHexCodes(sOriginalFileNamePlainText) + "'"		// OriginalFileNamePlainText
	+ ", '" + sContentTypePlainText.Replace("'", "''") + "'"							// ContentTypePlainText
	+ ", '" + ConvertCriticalCharsToHtmlHexCodes(sOriginalFileNamePdf) + "'"		// OriginalFileNamePdf
	+ ", '" + sContentTypePdf.Replace("'", "''") + "')";								// ContentTypePdf

	// Zero affected rows is the only failure signal checked. Files saved above stay in place when
	// this branch returns.
	intNumberOfRowsAffected = SubmitSQLExecuteNonQuery(sSQLStatement, userHash);

	//
	// Show the user an error message if the insert act did not work.
	//
	if (intNumberOfRowsAffected == 0) {
		AppendHtmlTotalAffinityFeedbackMessage(
			"File Not Registered",
			"The uploaded file could not be inserted into the database.",
			"Please report this problem to your Serf system administrator.", 
			"", "", userHash, responseBodyArrayList);
		return;
	}

	//
	// Show the updated ezine folder to the user.
	//
	ViewEzineFolder(
		intSubmittedEzineID, intNextIssueID, -1,
		bThisIsEzineControl, userHash, responseBodyArrayList);

  }



  /// <summary>
  /// Renders the upload form into responseBodyArrayList. When bThisIsEzineControl is false, the
  /// method wraps the dialog in its own multipart form and appends the affinity menu and user
  /// options. When it is true, no form tags are written and the submit button is a postback button.
  /// </summary>
  public void DisplayUploadToEzineFolderForm(
	String sIssueID, bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList) {

	//
	// Retrieve common information from the database.
	//
	int intEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
	// The title is looked up before the -1 test, so it is also requested when the ezine no longer
	// exists.
	String sEzineTitle = GetEzineTitle(intEzineID.ToString(), userHash, responseBodyArrayList);

	String sInformationalMessage = "";

	// A result of -1 from GetIDofCurrentEzine is treated as the ezine no longer existing: only a
	// message table is written and no form is emitted. Both branches leave the bounding row and
	// column open for the shared closing code after the else.
	if (intEzineID == -1) {
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		AppendHtmlHeadingWithStyle(
			"Create a New Ezine Issue", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
		sInformationalMessage = "You cannot create a new issue because the ezine no longer exists.";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
	} else {

		//
		// Begin an HTML form.
		//
		if (bThisIsEzineControl == false) {
			// Multipart encoding is what lets the browser send the contents of the three file
			// inputs. The form posts to Default.aspx with the uploadToEzineFolder query.
			BeginHtmlMultipartForm(
				"post", true, c.sMyIPAddress + "/Default.aspx?uploadToEzineFolder", 
				userHash, responseBodyArrayList);
		}

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

		// The affinity ID and title feed the heading pair that shows the group and ezine titles
		// above the dialog.
		int intAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		String sAffinityTitle = GetAffinityTitle(intAffinityID.ToString(), userHash, responseBodyArrayList);

		AppendHtmlAffinityHeadingsWithStyle(
			intAffinityID, "Group", sAffinityTitle, "Ezine", sEzineTitle,
			"AffinityBoundingTable", userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		sInformationalMessage = "<span class=\"AffinityHeading3\">Upload a New Ezine Issue</span>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		sInformationalMessage = "" +
			"In the field below, enter the title of the issue you want to upload. "
			+ "This is the title that will appear in the table of contents when users list the contents "
			+ "of the ezine. Try to keep the title brief.";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		//
		// Add a text area for the title of the issue.
		//
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
		// The name Title is the request key UploadToNewEzineFolder reads for the issue title.
		AppendHtmlTextArea("Title", 2, 60, null, true, false, userHash, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		//
		// Display the text box and formatting radio buttons in a subtable.
		//
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

		//
		// Display the text box and formatting radio buttons in a subtable.
		// Display the text box first.
		//
		BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
		sInformationalMessage = "" +
			"Every issue in the ezine has a summary that describes briefly the purpose "
			+ "of the document. Enter the text of the summary in the box below. "
			+ "The text may contain HTML tags.";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList); 
		// Named Text to match the summary field the upload reads. The upload rejects this text if
		// it fails the HTML check or converts to more than 7,999 characters.
		AppendHtmlTextArea("Text", 8, 70, null, true, false, userHash, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		// Closes the summary subtable before the outer column and row; each Begin call above needs
		// its matching Conclude, in reverse order.
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		//
		// Display the radio buttons and prompts.
		//
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		AppendHtmlText(
			"", c.SCREENTEXTCOLOR, userHash,
			"In what format do you want your summary to flow onto the screen?",
			false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
		BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

		// The default is plain text unless userHash holds a TextBoxDefaultFormatting string. Each
		// of the three comparisons below sets bChecked for one button, and a stored value that
		// matches none of the constants preselects no button.
		String mode = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
		if (userHash.ContainsKey("TextBoxDefaultFormatting")) {
			mode = (String)userHash["TextBoxDefaultFormatting"];
		}

		bool bChecked = false;
		if (mode == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString()) {
			bChecked = true;
		}

		// All three buttons share the name Format, so the browser posts only the selected button's
		// value, which the upload parses as an integer.
		AppendHtmlRadioButton(
			"Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bChecked,
			"Plain text (preserves carriage returns)", responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

		bChecked = false;
		if (mode == c.TEXT_BOX_EDITING_PREFORMATTED.ToString()) {
			bChecked = true;
		}

		AppendHtmlRadioButton(
			"Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bChecked,
			"Preformatted (preserves all formatting)", responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

		bChecked = false;
		if (mode == c.TEXT_BOX_EDITING_HTML.ToString()) {
			bChecked = true;
		}


		AppendHtmlRadioButton(
			"Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bChecked,
			"HTML (ignores carriage returns)", responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


		//
		// Explain the concept of uploading a file from the client's computer for the user.
		//
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		sInformationalMessage =
			"To upload an issue from your local computer into the ezine, "
			+ "type the file's complete drive/path/filename into the box below, or click the Browse button "
			+ "to get your computer to help you find the file.";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		//
		// Display the file input controls.
		//
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
		BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
		AppendHtmlText(
			"", c.SCREENTEXTCOLOR, userHash, "HTML Version:",
			false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		// The input names must match the request.Files keys UploadedFileHtml, UploadedFilePdf and
		// UploadedFilePlainText that the upload reads.
		sInformationalMessage =
			"<input name=\"UploadedFileHtml\" type=\"file\" value=\"\">";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
		AppendHtmlText(
			"", c.SCREENTEXTCOLOR, userHash, "PDF Version:",
			false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		sInformationalMessage =
			"<input name=\"UploadedFilePdf\" type=\"file\" value=\"\">";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
		AppendHtmlText(
			"", c.SCREENTEXTCOLOR, userHash, "Plain Text:",
			false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		sInformationalMessage =
			"<input name=\"UploadedFilePlainText\" type=\"file\" value=\"\">";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInformationalMessage, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		AppendHtmlText(
			"", c.SCREENTEXTCOLOR, userHash,
			"Click the Upload button to upload this document, or scroll down for other options.",
			false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);


		//
		// Display an HTML submit button.
		//
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
		// As ezine control, the button posts back through the UniqueID taken from userHash, with
		// the uploadToEzineFolder command. Otherwise a plain submit inside the form opened above
		// is used.
		if (bThisIsEzineControl == true) {
			String sUniqueID = (string)userHash["UniqueID"];
			AppendHtmlSubmitButtonForPostback(
				"Upload", false, sUniqueID, "uploadToEzineFolder", responseBodyArrayList);
		} else {
			AppendHtmlSubmitButton("Upload", false, responseBodyArrayList);
		}

		//
		// Add some hidden text boxes.
		//
		AppendHtmlField(
			null, 3, "EzineID", intEzineID.ToString(), 0, 0, true, responseBodyArrayList);
		// IssueID echoes the sIssueID argument back in the post, next to the EzineID that the
		// upload compares with the current ezine.
		AppendHtmlField(
			null, 3, "IssueID", sIssueID, 0, 0, true, responseBodyArrayList);
		// The upload requires FolderName to be non-empty and stores it in the inserted row.
		AppendHtmlField(
			null, 3, "FolderName", "", 40, 80, true, responseBodyArrayList);


		//
		// End an HTML form.
		//
		if (bThisIsEzineControl == false) {
			// The form is closed only in the branch that opened it, which keeps the form tags
			// balanced.
			ConcludeHtmlForm(true, responseBodyArrayList);
		}
		ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
	}
	// Closes the bounding column and row left open by either branch above. A new bounding row then
	// holds the ezine menu.
	ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
	ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

	BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
	BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
	DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);

	// Only the standalone page adds the affinity menu and the user options; both branches end by
	// concluding the bounding table.
	if (bThisIsEzineControl == false) {
		AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
		DisplayCurrentAffinityGenericWhatToDoMenu(
			c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
		ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
	} else {
		ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
	}
  }


}																											// ends the class
}																											// ends the namespace
