/*
 * Applies a submitted replace-or-censure form to one library holding. It checks the fields,
 * confirms that the form's library matches the current library and that the posting exists there,
 * and runs the HTML check on the title and text. It then encodes the summary and limits its
 * length, and may save a new uploaded file on disk. Last, it updates the LibraryPostings row and
 * shows the folder again. Every failure appends a feedback message and returns at once. The file
 * is saved before the database update, so a failed save leaves the row unchanged.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using Serf;

namespace Serf
{
  public partial class Affinity : Utility
  {

    /// <summary>
    /// 	<para>Commit library changes after replacement form
    ///		has been submitted.</para>
    ///
	///		<para>It will work to update essentially any field of a library
	///		holding, but not the subfolder level</para>
    ///
    /// <para>This code runs when someone has responded to a DisplayReplaceLibraryPostingForm</para>
    /// </summary>
	public void CensureLibraryPosting
		( bool bThisIsLibraryControl,
		  Hashtable userHash,
		  ArrayList responseBodyArrayList
		)
    {
		// sError holds the latest HTML check message. iErr stays -1 until one of the two update
		// statements runs, and only a later result of 0 counts as failure.
		String sError;
		String sQuery;
		int iErr = -1;

		// The current library comes from GetIDofCurrentLibrary, not from the form; the submitted
		// LibraryID is only compared against it.
		int iLibraryID = GetIDofCurrentLibrary(userHash,responseBodyArrayList);

		// -------------------------------- Get what the user submitted to us
		HttpRequest theRequest = (HttpRequest)userHash["HttpRequest"];

		// These names match the fields written by DisplayReplaceLibraryPostingForm: the Title and
		// Text areas, the Format radio buttons, the UploadedFile input and the hidden LibraryID,
		// PostID, FolderID and FolderName.
		String sVarTitle = theRequest["Title"];
		String sVarFolderName = theRequest["FolderName"];
		String sVarText = theRequest["Text"];
		String sVarPostID = theRequest["PostID"];
		String sVarFormatting = theRequest["Format"];
		String sVarLibraryID = theRequest["LibraryID"];
		String sVarFolderID = theRequest["FolderID"];

		// -------------------------------- Basic sanity check for fields
		int iPostID;
		int iFormatting;
		// Title, Text, Format, LibraryID and PostID must be present and non-empty, and PostID and
		// Format must parse as integers; FolderName may be empty but not absent, and FolderID is
		// not checked here.
		if (sVarTitle == null
			|| sVarTitle.CompareTo("") == 0
			|| sVarText == null
			|| sVarText.CompareTo("") == 0
			|| sVarFormatting == null
			|| sVarFormatting.CompareTo("") == 0
			|| sVarLibraryID == null
			|| sVarLibraryID.CompareTo("") == 0
			|| sVarPostID == null
			|| sVarPostID.CompareTo("") == 0
			|| sVarFolderName == null
			|| ! Int32.TryParse(sVarPostID, out iPostID)
			|| ! Int32.TryParse(sVarFormatting, out iFormatting)
			)
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Replace or Censure a Library Document",
				  "A field was left blank on the upload form.",
				  "The document cannot be uploaded.",
				  "",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------- Ensure it comes from this library
		int iFieldLibraryID = System.Convert.ToInt32(sVarLibraryID);
		int iID = (int)userHash["ID"];
		int iLevel = (int)userHash["Level"];
		int iCourse = (int)userHash["Course"];
		// The hidden LibraryID must equal the current library, so a form drawn for one library is
		// refused while the user is in another.
		if ( iFieldLibraryID != iLibraryID )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Access to Library Denied",
				  "You are not authorized to enter this library.",
				  "If you think you should be, consult with your",
				  "instructor or Serf system administrator.",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------- Ensure the posting is in this library
		sQuery = "select count(*) from LibraryPostings where PostID = " + iPostID
			+ " and LibraryID = " + iLibraryID
			;
		// The query counts rows with this PostID and the current LibraryID; iPostID is the parsed
		// integer, so only a number is placed in the query.
		Object oCount = SubmitSqlExecuteScalar(sQuery,userHash);
		// A null result, a DBNull or a count of 0 each mean the posting is not in this library,
		// and nothing is changed.
		if ( oCount == null
			 || oCount == System.DBNull.Value
			 || System.Convert.ToInt32(oCount) == 0
			 )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Posting Not Replaced",
				  "The form is trying to replace a holding that is not",
				  "in the library you are in. You need to enter the library",
				  "before you can replace holdings in it.",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------------- sanity - any html error in title?
		sError = VerifyHtmlInString ( sVarTitle, userHash, responseBodyArrayList );
		if ( sError != null )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Posting Not Replaced",
				  "The posting was not replaced because the title contains a syntax error.",
				  "The error message reads as follows:",
				  sError,
				  "Please press your browser's Back button and correct this error.",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------------- sanity - any html error in text?
		sError = VerifyHtmlInString ( sVarText, userHash, responseBodyArrayList );
		if ( sError != null )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Posting Not Replaced",
				  "The posting was not replaced because the text contains a syntax error.",
				  "The error message reads as follows:",
				  sError,
				  "Please press your browser's Back button and correct this error.",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------------- Encode  html hex codes in strs
		// since they are going into the database
		sVarText = ConvertCriticalCharsToHtmlHexCodes ( sVarText );

		// Length is measured after encoding, so characters expanded into hex codes count toward
		// it; an encoded summary of 8,000 characters or more is refused.
		if ( sVarText.Length > 7999 )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Summary Is Too Long",
				  "The summary you wrote exceeds the limit of 8,000 characters.",
				  "Please write a shorter summary.",
				  "Click your browser's Back button to shorten the message.",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------------- Handle this as a special
		// case if the uploaded filename has 0 length, i.e.,
		// the user did not really select an upload from his
		// harddisk, whch is not an error.

		bool bUploadedFileNameHasZeroLength;
		// An empty client file name means no new file was chosen; the stored file and its Filename
		// and MimeType columns are then kept.
		bUploadedFileNameHasZeroLength = false;

		HttpPostedFile theUploadedFile = theRequest.Files["UploadedFile"];
		String sUploadedFileNameOnClient = theUploadedFile.FileName;

		if ( sUploadedFileNameOnClient == null
			 || sUploadedFileNameOnClient.CompareTo("") == 0
			 )
		{
			bUploadedFileNameHasZeroLength = true;
		}

		// One timestamp is taken here and written as TimeCreated in either update branch, so
		// replacing a holding resets that column.
		JavaDate oNow;
		oNow = new JavaDate();

		// There is really something to upload...
		if (! bUploadedFileNameHasZeroLength )
		{
			// -------------------------------- The filesize limit
			int iMaximumFileSize = 10000000;
			// Size comes from the posted stream before anything is written to disk, so an
			// oversized file leaves both the stored file and the row untouched.
			if ( theUploadedFile.InputStream.Length > iMaximumFileSize )
			{
				sError = "The maximum size permitted on this server is " +  iMaximumFileSize + " bytes.";
				AppendHtmlTotalAffinityFeedbackMessage
					( "File Is Too Large",
					  "You cannot upload this file because your file is too large.",
					  sError,
					  "You need to reduce the size of the file, or talk with your system administrator",
					  "about what to do, since the file is too big right now." ,
					  userHash,
					  responseBodyArrayList
					  );
				return;
			}

			// Keep only the text after the last '/', '\' or ':' since a client may send a full
			// path; C:\docs\a.pdf has its last backslash at index 7 and becomes a.pdf.
			int nNone = -1;
			int nLastSlash = sUploadedFileNameOnClient.LastIndexOf("/");
			int nLastBackSlash = sUploadedFileNameOnClient.LastIndexOf ("\\");
			int nLastColon = sUploadedFileNameOnClient.LastIndexOf(":");
			int nThisLast = nNone;
			if (nLastSlash != nNone) nThisLast = nLastSlash;
			if (nLastBackSlash != nNone && nLastBackSlash > nThisLast) nThisLast = nLastBackSlash;
			if (nLastColon != nNone && nLastColon > nThisLast) nThisLast = nLastColon;
			if ( nThisLast != nNone )
			{
				sUploadedFileNameOnClient = sUploadedFileNameOnClient.Substring(nThisLast+1);
			}

			// 20070201 ... store it OUTSIDE of the web space
			string sFolderPath = c.sSerfLibraryDirectory + "Library" + iLibraryID;
			// The stored file is named from the library and post IDs, not the client name, and
			// DeleteLibraryPosting builds the same path to remove it; the client name only goes
			// into the Filename column.
			string sFullPath = sFolderPath + "/" + "Post" + sVarPostID;

			// A null ContentType becomes an empty string, and single quotes are doubled because
			// the value sits inside a quoted SQL literal.
			String sMimeType = theUploadedFile.ContentType ?? "";

			try
			{
				// The folder is created on the first upload to this library, and any earlier file
				// for this post is deleted before SaveAs writes the new one.
				if (! System.IO.Directory.Exists(sFolderPath) )
				{
						System.IO.Directory.CreateDirectory ( sFolderPath );
				}
				if ( System.IO.File.Exists (sFullPath) )
				{
					System.IO.File.Delete ( sFullPath );
				}
				// 20070212 i18n this is a local file system accesss call.
				theUploadedFile.SaveAs ( sFullPath );
			}
			catch (Exception eErr )
			{
				// A failure while creating, deleting or saving reports the exception text and
				// returns before the update, so the row keeps its old values.
				AppendHtmlTotalAffinityFeedbackMessage
					( "Document Not Updated",
					  "The holding was not uploaded because an error happened trying to save it:",
					  eErr.ToString(),
					  "<p>If this keeps happening, please report it"
					  + " to your server administrator.",
					  "",
					  userHash,
					  responseBodyArrayList
					  );
				return;
			}

			// Summary was encoded above; the title, folder name and client file name are encoded
			// here. The WHERE clause repeats the LibraryID condition, so only a row in the current
			// library can change.
			sQuery = "update LibraryPostings set Formatting = " + sVarFormatting
				+ ", TimeCreated = '" + oNow.getTime() + ""
				+ "', FolderName = '" + ConvertCriticalCharsToHtmlHexCodes(sVarFolderName) + "'"
				+ ", Title = '" + ConvertCriticalCharsToHtmlHexCodes(sVarTitle) + "'"
				+ ", Summary = '" + sVarText + "'"
				+ ", Filename = '" + ConvertCriticalCharsToHtmlHexCodes(sUploadedFileNameOnClient) + "'"
				+ ", MimeType = '" + sMimeType.Replace("'", "''") + "'"
				+ " where PostID = " + sVarPostID
				+ " and LibraryID = " + iLibraryID
				;
			iErr = SubmitSQLExecuteNonQuery ( sQuery,userHash);
		}
		else
		{
			// -------------------------------- No uploaded file name given in updte form
			// The routine that generated this form wants us to retain the uploaded file name

			sQuery = "update LibraryPostings set Formatting = " + sVarFormatting
				+ ", TimeCreated = '" + oNow.getTime() + "'"
				+ ", Title = '" + ConvertCriticalCharsToHtmlHexCodes(sVarTitle) + "'"
				+ ", Summary = '" + sVarText + "'"
				+ " where PostID = " + sVarPostID
				+ " and LibraryID = " + iLibraryID
				;
			// With no new file, only Formatting, TimeCreated, Title and Summary change;
			// FolderName, Filename and MimeType keep their stored values.
			iErr = SubmitSQLExecuteNonQuery(sQuery,userHash);
		}

		// A result of 0 means the update changed no row; any new file has already been saved to
		// disk by this point.
		if ( iErr == 0 )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Document Not Updated",
				  "The updated holding could not be registered into the database.",
				  "Please report this problem to your Serf system administrator.",
				  "",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// FolderID and PostID come from the submitted form, so the view reopens the folder that
		// held the edited posting.
		ViewLibraryFolder ( iFieldLibraryID,
							  System.Convert.ToInt32(sVarFolderID),
							  System.Convert.ToInt32(sVarPostID),
							  bThisIsLibraryControl,
							  userHash,
							  responseBodyArrayList
							  );
    }
  }
}
