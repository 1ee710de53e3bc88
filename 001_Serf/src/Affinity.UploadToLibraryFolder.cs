/*
 * Handles uploading library documents and showing a library folder as a threaded list. Both upload
 * methods follow the same steps. They read form fields from the HttpRequest stored in userHash and
 * check the fields and the HTML in the title and summary. They reserve a PostID, save the posted
 * file under a per-library directory, insert a LibraryPostings row, and then render the folder
 * through ViewLibraryFolder. UploadToNewLibraryFolder starts a new folder rooted at the new post,
 * while UploadToLibraryFolder places a reply under an existing post by choosing, and if needed
 * freeing, a SortOrder slot. ViewLibraryFolder reads a folder's rows in SortOrder and turns
 * changes in SubfolderLevel into nested HTML tables and outline numbers such as #7.1.2, appending
 * all output to responseBodyArrayList.
 */
using System;
using System.Web;
using System.Web.Mail;
using System.Web.Security;
using System.Data.SqlClient;
using System.Collections;
using System.IO;

namespace Serf
{
	public partial class Affinity : Utility
	{
		/// <summary>
		/// Creates a new top-level folder holding one uploaded document. The file is written to
		/// disk before the row is inserted, and each failure appends one feedback message and
		/// returns without rendering anything else.
		/// </summary>
		public void UploadToNewLibraryFolder(bool bThisIsLibraryControl,Hashtable userHash, ArrayList responseBodyArrayList)
		{
			String expl;
			// The library the session is currently in. The posted LibraryID must match it, and it
			// also names the storage directory.
			int iLibID = GetIDofCurrentLibrary(userHash,responseBodyArrayList);
			HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
			String title = Request["Title"];
			String folderName = Request["FolderName"];
			String text = Request["Text"];
			String format = Request["Format"];
			String libID = Request["LibraryID"];
			// All five fields must be present and non-empty. A folder name is required here
			// because this post starts the folder it names.
			if ((title == null) || (title.CompareTo("") == 0)
				|| (text == null) || (text.CompareTo("") == 0)
				|| (format == null) || (format.CompareTo("") == 0)
				|| (libID == null) || (libID.CompareTo("") == 0)
				|| (folderName == null) || (folderName.CompareTo("") == 0))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Upload a Root Library Document","A field was left blank on the upload form.","The document cannot be uploaded.", "","",userHash,responseBodyArrayList);
				return;
			}
			int formatInt;
			// Format is parsed with TryParse, so a non-numeric value produces a feedback message.
			// The view later treats 1 and 2 as special layouts and any other number as raw HTML.
			if (!Int32.TryParse(format, out formatInt))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Upload a Root Library Document","A field on the upload form is not valid.","The document cannot be uploaded.", "","",userHash,responseBodyArrayList);
				return;
			}
			int libIDint = Convert.ToInt32(libID);
			// These userHash entries are read by unboxing casts, so each must already be stored as
			// an int.
			int userID =  (int)userHash["ID"];
			int userLevel = (int)userHash["Level"];
			int userCourse =  (int)userHash["Course"];
			// Posting is refused unless the form's library is the session's library. For example,
			// a form carrying LibraryID 9 while the session is in library 4 stops here.
			if (libIDint != iLibID)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Access to Library Denied","You are not authorized to enter this library.","If you think you should be, consult with your","instructor or Serf system administrator.","",userHash,responseBodyArrayList);
				return;
			}
			// The PostID is reserved before the content checks because it names both the saved
			// file and the row. A zero result is treated as failure and the lookup is repeated
			// once; a second zero is used as it stands.
			int postIDint = GetIdentityForColumnInTable("LibraryPostings","PostID",userHash,responseBodyArrayList);
			if (postIDint == 0)
			{
				// Try it again
				postIDint = GetIdentityForColumnInTable("LibraryPostings","PostID",userHash,responseBodyArrayList);
			}
			
			
			// VerifyHtmlInString yields null when the markup passes and an error text otherwise.
			// That text is shown to the user inside the feedback message.
			String strTempHTML = VerifyHtmlInString(title,userHash,responseBodyArrayList);
			if (strTempHTML != null)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The document was not uploaded because the title contains a syntax error.","The error message reads as follows:",strTempHTML,"Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			
			strTempHTML = VerifyHtmlInString(text,userHash,responseBodyArrayList);
			if (strTempHTML != null)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The document was not uploaded because the summary contains a syntax error.","The error message reads as follows:",strTempHTML,"Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			
			
			// The summary is encoded here and goes into the insert as is, whereas the title,
			// folder name and file name are encoded inline in the insert itself.
			text = ConvertCriticalCharsToHtmlHexCodes(text);
			
			// The limit applies to the encoded text, which is the form that is stored.
			if (text.Length > 7999)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Summary Is Too Long","The summary you wrote exceeds the limit of 8,000 characters.","","Click your browser's Back button to shorten the message.","",userHash,responseBodyArrayList);
				return;
			}

			
			// The file input must be named UploadedFile. An empty FileName is rejected before any
			// size test or disk write.
			HttpPostedFile UploadedFile = Request.Files["UploadedFile"];
			String strPosterFilePath = UploadedFile.FileName;
			if ((strPosterFilePath == null) || (strPosterFilePath.CompareTo("") == 0))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The file was not uploaded because the filename field was empty.","","","",userHash,responseBodyArrayList);
				return;
			}
			// The stream length is in bytes, so a file of exactly 10,000,000 bytes passes and one
			// byte more is refused.
			int iMaxFileSize = 10000000;
			if (UploadedFile.InputStream.Length > iMaxFileSize)
			{
				expl = "The maximum size permitted on this server is " + iMaxFileSize + " bytes.";
				AppendHtmlTotalAffinityFeedbackMessage("File Is Too Large","You cannot upload this file because your file is too large.",expl,"You need to reduce the size of the file, or talk with your system administrator","about what to do, since the file is too big right now.",userHash,responseBodyArrayList);
				return;
			}

			// Created once, so its getTime() value is the timestamp written into the row.
			// ViewLibraryFolder later parses it back as a long.
			JavaDate today = new JavaDate();
			// Only the text after the last '/', '\' or ':' is kept, whichever comes last. For
			// C:\docs\a.pdf the last backslash is at index 7, so the stored name is a.pdf; a name
			// with none of these characters is kept whole.
			int slashIndex2 = strPosterFilePath.LastIndexOf("/");
			int slashIndex = strPosterFilePath.LastIndexOf("\\");
			int colonIndex = strPosterFilePath.LastIndexOf(":");
			int filenameIndex = -1;
			if (slashIndex2 != -1)
			{
				filenameIndex = slashIndex2;
			}
			if ((slashIndex != -1) && (slashIndex > filenameIndex))
			{
				filenameIndex = slashIndex;
			}
			if ((colonIndex != -1) && (colonIndex > filenameIndex))
			{
				filenameIndex = colonIndex;
			}
			if (filenameIndex != -1)
			{
				strPosterFilePath = strPosterFilePath.Substring(filenameIndex + 1);
			}
			
			String strLibraryDirectoryPath;
			String strLibraryFilePath;
			
			// The file is saved as Post plus the PostID inside a directory named Library plus the
			// library ID, so library 4 and post 57 give Library4/Post57. The sSerfLibraryDirectory
			// prefix is joined with no separator of its own, and the original file name survives
			// only in the database row.
			strLibraryDirectoryPath = c.sSerfLibraryDirectory + "Library" + iLibID;
			strLibraryFilePath = strLibraryDirectoryPath + "/" + "Post" + postIDint;

			// ContentType is placed inside a quoted SQL literal, so each single quote is doubled.
			// A null type stays null and concatenates as an empty string.
			String strMIMEtype = UploadedFile.ContentType;
			if (strMIMEtype != null)
			{
				strMIMEtype = strMIMEtype.Replace("'", "''");
			}
			// Catch permission exception and handle it.
			try {
				// CreateDirectory does nothing if the directory exists, so it runs on every
				// upload. Any exception is shown in full through ToString() and ends the request
				// before a row is written.
				Directory.CreateDirectory(strLibraryDirectoryPath);
				UploadedFile.SaveAs(strLibraryFilePath);
			}
			catch (Exception e3) {
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The file was not uploaded because an error happened trying to save it:",e3.ToString(),"<p>If this keeps happening, please report it to your server administrator.","",userHash,responseBodyArrayList);
				return;
			}
						
			int result = 0;
			// The values are positional, so their order must match the table's columns. The new
			// PostID fills the two slots that the reply path uses for folder and parent, and level
			// and sort order are both 1. This makes the post the root of a folder whose FolderID
			// is its own PostID.
			String sql = "insert into LibraryPostings values (" + postIDint + ", " + libIDint
				+ ", " + postIDint + ", " + postIDint + ", 1, 1, " + userID + ", "	+ formatInt + ", '"
				+ today.getTime() + "', '" + ConvertCriticalCharsToHtmlHexCodes(folderName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(title) + "', '"+ text + "', '" + ConvertCriticalCharsToHtmlHexCodes(strPosterFilePath) + "', '" + strMIMEtype + "')";
			result = SubmitSQLExecuteNonQuery(sql,userHash);
			
			// A zero row count is reported as failure. On success the folder is rendered with the
			// new PostID as the folder and -1 as the bookmark, so no post gets the anchor.
			if (result == 0)
			{
				AppendHtmlTotalAffinityFeedbackMessage("File Not Registered","The uploaded file could not be inserted into the database.","Please report this problem to your Serf system administrator.","","",userHash,responseBodyArrayList);
				return;
			}
			
			// Send the user into the board.
			ViewLibraryFolder(libIDint, postIDint, -1, bThisIsLibraryControl, userHash,responseBodyArrayList);
		}
		
		/// <summary>
		/// Adds a document as a reply under the posting named by the PostID form field. It repeats
		/// the checks and file save of UploadToNewLibraryFolder, then chooses a SortOrder so the
		/// reply lands after the target's existing replies, shifting later rows when needed.
		/// Finally it renders the folder with the new post bookmarked.
		/// </summary>
		public void UploadToLibraryFolder(bool bThisIsLibraryControl,Hashtable userHash, ArrayList responseBodyArrayList)
		{
			String expl;
			
			String sql = "";
			int iLibID = GetIDofCurrentLibrary(userHash,responseBodyArrayList);
			HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
			String title = Request["Title"];
			String folderName = Request["FolderName"];
			String text = Request["Text"];
			// Holds the PostID of the posting being replied to. It is compared below with the
			// PostID of a folder root.
			String FolderID = Request["PostID"];
			String format = Request["Format"];
			String libID = Request["LibraryID"];
			// Unlike the new-folder path, FolderName only has to be non-null here, so an empty
			// folder name is accepted.
			if ((title == null) || (title.CompareTo("") == 0)
				|| (text == null) || (text.CompareTo("") == 0)
				|| (format == null) || (format.CompareTo("") == 0)
				|| (libID == null) || (libID.CompareTo("") == 0)
				|| (FolderID == null) || (FolderID.CompareTo("") == 0)
				|| (folderName == null))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Upload a Library Document","A field was left blank on the upload form.","The document cannot be uploaded.", "","",userHash,responseBodyArrayList);
				return;
			}
			int formatInt;
			int folderIDint;
			// Both Format and the target PostID must parse as integers before anything is saved.
			if (!Int32.TryParse(format, out formatInt) || !Int32.TryParse(FolderID, out folderIDint))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Upload a Library Document","A field on the upload form is not valid.","The document cannot be uploaded.", "","",userHash,responseBodyArrayList);
				return;
			}
			int libIDint = Convert.ToInt32(libID);
			int userID =  (int)userHash["ID"];
			int userLevel = (int)userHash["Level"];
			int userCourse =  (int)userHash["Course"];
			if (libIDint != iLibID)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Access to Library Denied","You are not authorized to enter this library.","If you think you should be, consult with your","instructor or Serf system administrator.","",userHash,responseBodyArrayList);
				return;
			}
			// Uses the same single retry as the new-folder path. The reserved PostID names the
			// file and becomes the new row's key.
			int postIDint2 = GetIdentityForColumnInTable("LibraryPostings","PostID",userHash,responseBodyArrayList);
			if (postIDint2 == 0)
			{
				// Try it again
				postIDint2 = GetIdentityForColumnInTable("LibraryPostings","PostID",userHash,responseBodyArrayList);
			}
			
			
			String strTempHTML = VerifyHtmlInString(title,userHash,responseBodyArrayList);
			if (strTempHTML != null)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The document was not uploaded because the title contains a syntax error.","The error message reads as follows:",strTempHTML,"Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			
			strTempHTML = VerifyHtmlInString(text,userHash,responseBodyArrayList);
			if (strTempHTML != null)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The document was not uploaded because the summary contains a syntax error.","The error message reads as follows:",strTempHTML,"Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			
			
			// Encoded before the length test, as in UploadToNewLibraryFolder.
			text = ConvertCriticalCharsToHtmlHexCodes(text);
			
			if (text.Length > 7999)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Summary Is Too Long","The summary you wrote exceeds the limit of 8,000 characters.","","Click your browser's Back button to shorten the message.","",userHash,responseBodyArrayList);
				return;
			}

			
			HttpPostedFile UploadedFile = Request.Files["UploadedFile"];
			String strPosterFilePath = UploadedFile.FileName;
			if ((strPosterFilePath == null) || (strPosterFilePath.CompareTo("") == 0))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The file was not uploaded because the filename field was empty.","","","",userHash,responseBodyArrayList);
				return;
			}
			int iMaxFileSize = 10000000;
			if (UploadedFile.InputStream.Length > iMaxFileSize)
			{
				expl = "The maximum size permitted on this server is " + iMaxFileSize + " bytes.";
				AppendHtmlTotalAffinityFeedbackMessage("File Is Too Large","You cannot upload this file because your file is too large.",expl,"You need to reduce the size of the file, or talk with your system administrator","about what to do, since the file is too big right now.",userHash,responseBodyArrayList);
				return;
			}

			JavaDate today = new JavaDate();
			int slashIndex2 = strPosterFilePath.LastIndexOf("/");
			int slashIndex = strPosterFilePath.LastIndexOf("\\");
			int colonIndex = strPosterFilePath.LastIndexOf(":");
			int filenameIndex = -1;
			if (slashIndex2 != -1)
			{
				filenameIndex = slashIndex2;
			}
			if ((slashIndex != -1) && (slashIndex > filenameIndex))
			{
				filenameIndex = slashIndex;
			}
			if ((colonIndex != -1) && (colonIndex > filenameIndex))
			{
				filenameIndex = colonIndex;
			}
			if (filenameIndex != -1)
			{
				strPosterFilePath = strPosterFilePath.Substring(filenameIndex + 1);
			}
			
			String strLibraryDirectoryPath;
			String strLibraryFilePath;
			
			// Uses the same layout as new folders, so a reply's file sits in the same library
			// directory as every other post of that library.
			strLibraryDirectoryPath = c.sSerfLibraryDirectory + "Library" + iLibID;
			strLibraryFilePath = strLibraryDirectoryPath + "/" + "Post" + postIDint2;

			String strMIMEtype = UploadedFile.ContentType;
			if (strMIMEtype != null)
			{
				strMIMEtype = strMIMEtype.Replace("'", "''");
			}
			// Catch permission exception and handle it.
			try {
				Directory.CreateDirectory(strLibraryDirectoryPath);
				UploadedFile.SaveAs(strLibraryFilePath);
			}
			catch (Exception e3) {
				AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded","The file was not uploaded because an error happened trying to save it:",e3.ToString(),"<p>If this keeps happening, please report it to your server administrator.","",userHash,responseBodyArrayList);
				return;
			}
						
			// -1 remains only if no branch below assigns a row count.
			int result = -1;

			int parentIDint;
			// Folder roots are written with FolderID equal to their own PostID and SortOrder 1. So
			// when this lookup returns the target's own PostID, the target is a folder root. If no
			// row is found, parentIDint is set to -1.
			sql = "select PostID from LibraryPostings where LibraryID = " + libID + " and FolderID = " + FolderID + " and SortOrder = 1";			
			Object temp = SubmitSqlExecuteScalar(sql,userHash);
			if (temp != null)
			{
				parentIDint = (int)temp;
			}
			else
			{
				parentIDint = -1;
			}
			
			int thisLevel;
			int thisFolder;
			int thisSortOrder;
			thisLevel = -1;
			thisFolder = -1;
			thisSortOrder = -1;
			// Reads the target's nesting level, folder and position. If the target row is missing,
			// all three stay -1.
			sql = "select SubfolderLevel, FolderID, SortOrder from LibraryPostings where PostID = " + FolderID;
			SqlDataReader libraryContents =
				SubmitSqlExecuteReader(sql,true,userHash);
            if (libraryContents != null)
            {
                if (libraryContents.Read())
                {
					thisLevel = (int) libraryContents["SubfolderLevel"];
					thisFolder = (int) libraryContents["FolderID"];
					thisSortOrder = (int) libraryContents["SortOrder"];
                }
				libraryContents.Close();
			}
			
			// Replying to the folder root places the reply at level 2, with the folder ID as its
			// parent, after every row in the folder.
			if (parentIDint == Convert.ToInt32(FolderID) )
			{
				int maxSortOrder;
				maxSortOrder = -1;
				// The maximum is taken over the whole folder, including deeper replies. With rows
				// at SortOrder 1 to 5, the new reply takes 6.
				sql = "select max(sortorder) from LibraryPostings where FolderID = " + thisFolder;			
				temp = SubmitSqlExecuteScalar(sql,userHash);
				if (temp != null)
				{
					maxSortOrder = (int)temp;
				}
				sql = "insert into LibraryPostings values (" + postIDint2 + ", " + libID
					+ ", " + thisFolder + ", " + thisFolder + ", 2, " + (maxSortOrder+1) + ", " + userID + ", "
					+ formatInt + ", '" + today.getTime() + "', '" + ConvertCriticalCharsToHtmlHexCodes(folderName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(title) + "', '"+ text + "', '" + ConvertCriticalCharsToHtmlHexCodes(strPosterFilePath) + "', '" + strMIMEtype + "')";
				result = SubmitSQLExecuteNonQuery(sql,userHash);
				
				if (result == 0)
				{
					AppendHtmlTotalAffinityFeedbackMessage("Document Not Registered","The document could not be registered into the database.","Please report this problem to your Serf system administrator.","","",userHash,responseBodyArrayList);
					return;
				}
					
			}
			else
			{
				// Find out if there are any messages at a higher or equal level of
				// nesting that sort after this one with the same or lesser nesting level.
				bool bIsChild = false;
				// The target's subtree ends at the first later row in the folder whose level is no
				// deeper than the target's. Only whether the scalar result is null is tested, so
				// any such row counts.
				sql = "Select * from LibraryPostings where SubfolderLevel <= " + thisLevel + " and SortOrder > " + thisSortOrder + " and FolderID = " + thisFolder;			
				temp = SubmitSqlExecuteScalar(sql,userHash);
				if (temp != null)
				{
					bIsChild = true;
				}
				if (bIsChild)
				{
				// Send the post to the near side of the thread.

					int specialPosition;
					specialPosition = -1;
					
					// Worked case: root at 1, A at level 2 sort 2, A's reply at level 3 sort 3, B
					// at level 2 sort 4. Replying to A gives thisLevel 2 and thisSortOrder 2; the
					// first later row at level 2 or less is B, so specialPosition is 4.
					sql = "select Min(SortOrder) from LibraryPostings where SubfolderLevel <= " + thisLevel + " and SortOrder > " + thisSortOrder + " and FolderID = " + thisFolder;			
					temp = SubmitSqlExecuteScalar(sql,userHash);
					if (temp != null)
					{
						specialPosition = (int)temp;
					}
					
					
					// update all posts to the right of the terminal point
					// so that they are one additional spot more to the right, in
					// preparation for inserting the new post.

					sql = "update LibraryPostings set SortOrder = SortOrder + 1 where FolderID = " + thisFolder +
										" and SortOrder >= " + specialPosition;
		
					// Continuing the example, B moves from 4 to 5, freeing position 4. The shift
					// must come before the insert, or two rows would share SortOrder 4.
					result = SubmitSQLExecuteNonQuery(sql,userHash);
					
					// The reply takes the freed position one level deeper than the target, with
					// the target as parent. This gives the order A, A's reply, new post, B.
					sql = "insert into LibraryPostings values (" + postIDint2 + ", " + libIDint
						+ ", " + thisFolder + ", " + FolderID + ", " + (thisLevel+1) + ", " + specialPosition + ", " + userID + ", "
						+ formatInt + ", '" + today.getTime() + "', '" + ConvertCriticalCharsToHtmlHexCodes(folderName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(title) + "', '"+ text + "', '" + ConvertCriticalCharsToHtmlHexCodes(strPosterFilePath) + "', '" + strMIMEtype + "')";
					result = SubmitSQLExecuteNonQuery(sql,userHash);
				
					if (result == 0)
					{
						AppendHtmlTotalAffinityFeedbackMessage("Document Not Registered","The document could not be registered into the database.","Please report this problem to your Serf system administrator.","","",userHash,responseBodyArrayList);
						return;
					}
				}
				else
				{
					// Send the post to the end of the messages, at the given level.
					int maxSortOrder;
					maxSortOrder = -1;
					// With no later row at or above the target's level, the target's subtree runs
					// to the end of the folder, so appending keeps the reply inside it. DBNull is
					// tested because a SQL max over no rows returns NULL.
					sql = "select max(sortorder) from LibraryPostings where FolderID = " + thisFolder;			
					temp = SubmitSqlExecuteScalar(sql,userHash);
					if ((temp != null) && (temp != DBNull.Value))
					{
						maxSortOrder = (int)temp;
					}
					
					// With a maximum of 7 the reply gets SortOrder 8 at the target's level plus
					// one. On success, control falls through to render the folder with this post
					// bookmarked.
					sql = "insert into LibraryPostings values (" + postIDint2 + ", " + libIDint
						+ ", " + thisFolder + ", " + FolderID + ", " + (thisLevel+1) + ", " + (maxSortOrder+1) + ", " + userID + ", "
						+ formatInt + ", '" + today.getTime() + "', '" + ConvertCriticalCharsToHtmlHexCodes(folderName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(title) + "', '"+ text + "', '" + ConvertCriticalCharsToHtmlHexCodes(strPosterFilePath) + "', '" + strMIMEtype + "')";
					result = SubmitSQLExecuteNonQuery(sql,userHash);
				
					if (result == 0)
					{
						AppendHtmlTotalAffinityFeedbackMessage("Document Not Registered","The document could not be registered into the database.","Please report this problem to your Serf system administrator.","","",userHash,responseBodyArrayList);
						return;
					}
				}
			}
			
			// Send the user into the board.
			ViewLibraryFolder(Convert.ToInt32(libID), thisFolder, postIDint2, bThisIsLibraryControl, userHash,responseBodyArrayList);
		}


		/// <summary>
		/// Renders every posting of one folder inside the group page, after checking that the
		/// library belongs to the group it is reached through. Rows are read in SortOrder, and
		/// level changes drive both the nesting of HTML tables and the outline numbers. The post
		/// whose ID equals iPostIDtoBookmark gets an anchor, and bThisIsLibraryControl decides
		/// whether the group menu and user options follow.
		/// </summary>
		public void ViewLibraryFolder(int iLibraryID, int iFolderID, int iPostIDtoBookmark, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iAffinityID = GetIDofAffinityThisLibraryIsIn(iLibraryID,userHash,responseBodyArrayList);
			ArrayList temp = getLibraryIndexValues(iLibraryID.ToString(),userHash,responseBodyArrayList);
			int iParentCode = (int)temp[0];
			int iParentID = (int)temp[1];
			String CurrentLibraryName = (String)temp[2];
			// temp holds the parent code, parent ID and library name at indexes 0 to 2. The folder
			// is shown only when the code is LIBRARYINDEX_PARENT_CODE_AFFINITYID and the parent ID
			// is the group found for this library.
			if ((iParentCode != c.LIBRARYINDEX_PARENT_CODE_AFFINITYID) || (iParentID != iAffinityID))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Access Denied"
					, "You may not enter this library because it does "
					, "not belong to a group to which you have access. "
					, "If you think you should have access, please contact "
					, "your group administrator."
					, userHash,responseBodyArrayList);
				return;
			}

			// Becomes the first component of every outline number in the listing.
			int iTopFolderID = GetRootFolderNumberOfLibraryPosting(iFolderID,iLibraryID,userHash,responseBodyArrayList);
			String htmlOut;

			// Opens the outer row and column that the Conclude calls near the end of this method
			// close.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash,responseBodyArrayList);
			
			int currentAffinityID = GetIDofCurrentAffinity(userHash,responseBodyArrayList);
			String affinityName = GetAffinityTitle(currentAffinityID.ToString(),userHash,responseBodyArrayList);
			AppendHtmlAffinityHeadingsWithStyle(currentAffinityID,"Group",affinityName,"Library",CurrentLibraryName,"AffinityBoundingTable",userHash,responseBodyArrayList);
			
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

			int iUnclosedTags = 0;
			String sql;
			// Rows arrive in SortOrder, which the upload methods maintain so that each reply
			// follows its parent and the parent's earlier replies.
			sql = "select * from LibraryPostings where LibraryID = " + iLibraryID + " and FolderID = " + iFolderID + " order by SortOrder";	
			SqlDataReader libraryContents =
				SubmitSqlExecuteReader(sql,true,userHash);
            if (libraryContents != null)
            {
                // Starting at 1 means a level-1 first row counts as level 1 after level 1, which
                // opens the first block.
                int previousLevel;
				previousLevel = 1;
				int counter;
				counter = 0;
				ArrayList listIndent;
				listIndent = new ArrayList();
				// listIndent keeps one outline counter per level, with index 0 being the top
				// folder number. listParents keeps the latest PostID seen at each level.
				listIndent.Add(iTopFolderID);
				ArrayList listParents;
				listParents = new ArrayList();
                
                while (libraryContents.Read())
                {
					int PostIDResult = (int) libraryContents["PostID"];
					int ParentIDResult = (int) libraryContents["ParentID"];
					int thisLevel = (int) libraryContents["SubfolderLevel"];
					int thisSortParameter = (int) libraryContents["SortOrder"];
					int displayName = (int) libraryContents["UserID"];
					int format = (int) libraryContents["Formatting"];
					String time = (String) libraryContents["TimeCreated"];
					String folderName = (String) libraryContents["FolderName"];
					String title = (String) libraryContents["Title"];
					String summary = (String) libraryContents["Summary"];

					if (thisLevel == 1)
					{
						listParents.Add(PostIDResult);
					}
					if (thisLevel > 1)
					{
						// Going one level deeper starts that level's counter at 1. It reuses the
						// slot if an earlier branch reached this depth, or appends a new one
						// otherwise.
						if (thisLevel > previousLevel)
						{
							if (listIndent.Count >= thisLevel)
							{
								int iTemp;
								iTemp = (int)listIndent[thisLevel-1];
								iTemp = 1;
								listIndent[thisLevel-1] = iTemp;
								listParents[thisLevel-1] = PostIDResult;
							}
							else
							{
								listIndent.Add(1);
								listParents.Add(PostIDResult);
							}
						}
						else if (thisLevel <= previousLevel)
						{
							// A row at the same or a shallower level advances its level's counter.
							// After #7.1 and its reply #7.1.1, the next level-2 row raises
							// listIndent[1] to 2 and prints #7.2.
							int iTemp;
							iTemp = (int)listIndent[thisLevel-1];
							iTemp++;
							listIndent[thisLevel-1] = iTemp;
							listParents[thisLevel-1] = PostIDResult;
						}
					}
					

					// A deeper row, or a level-1 row after level 1, opens a block. The block shows
					// the folder name as a heading, then a table whose narrow first cell draws a
					// left bar, leaving a cell open for the posts that follow.
					if ((thisLevel > previousLevel) || (thisLevel == 1 && previousLevel ==1))
					{
						// Level-2 replies share the root's block, so the first extra indentation
						// appears at level 3.
						if (thisLevel == 2 && previousLevel == 1)
						{
							// skip this step, we are not indenting this messages yet.
						}
						else
						{
							if (counter > 0)
							{
								AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);
							}
							// The stored name is decoded from hex codes and then HTML-encoded. A
							// name that is blank after trimming shows as Untitled.
							htmlOut = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(folderName,false));
							if (folderName.Trim().Length == 0)
							{
								htmlOut = "Untitled";
							}
							htmlOut = "<span class=\"AffinityReverseColor\">" + htmlOut + "</span>";
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,htmlOut,false,responseBodyArrayList);
							htmlOut = "<table bgcolor=\"#F6F4F4\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" border=\"0\"><tr><td class=\"ThreadedMessageSpanningTableSpan\" rowspan=2 width=2></td></tr><tr><td>";
							responseBodyArrayList.Add(htmlOut);
							
							AppendHtmlTransparentSpacerWidthHeightNoCenterTag("12","1",userHash,responseBodyArrayList);
							htmlOut = "</td><td>\r";
							responseBodyArrayList.Add(htmlOut);
							// Counts the blocks left open, so each can be closed when the depth
							// drops or the listing ends.
							iUnclosedTags++;
							if (counter == 0)
							{
								AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);
							}
						}
					}
					else if (thisLevel < previousLevel)
					{
						// Closes one table per level stepped back, so moving from level 4 to level
						// 2 closes two.
						for (int localsort = thisLevel; localsort < previousLevel; localsort++)
						{
							htmlOut = "</td></tr></table>\r";
							responseBodyArrayList.Add(htmlOut);
							iUnclosedTags--;
						}
					}
					
					if (counter > 0)
					{
						AppendHtmlTransparentSpacer(7,userHash,responseBodyArrayList);
					}
					
					BeginHtmlTableWithStyle("ThreadedMessageBoundingTable",userHash,responseBodyArrayList);
						BeginHtmlRowWithStyle("ThreadedMessageBoundingTable",userHash,responseBodyArrayList);
							BeginHtmlColumnWithStyle("ThreadedMessageBoundingTable",userHash,responseBodyArrayList);
								BeginHtmlTableWithStyle("ThreadedMessageTitleTable",userHash,responseBodyArrayList);
									BeginHtmlRowWithStyle("ThreadedMessageTitleTable",userHash,responseBodyArrayList);
										BeginHtmlColumnWithStyle("ThreadedMessageTitleTableCol1",userHash,responseBodyArrayList);
											
											// The reply upload passes the new post's ID here,
											// while the new-folder path passes -1.
											if (PostIDResult == iPostIDtoBookmark)
											{
												AppendHtmlText("",c.NOCOLOR,userHash,"<a name=\"bookmark\"></a>",false,responseBodyArrayList);
											}
											if (title.Trim().Length == 0)
											{
												title = "Untitled";
											}

											// Both the title and the outline number link to
											// Default.aspx?LibraryDownload with the PostID
											// appended directly.
											htmlOut = "<a class=\"LibraryHoldingTitle\" href=\"" + c.sMyIPAddress + "/Default.aspx?LibraryDownload" + PostIDResult + "\">" + ConvertHtmlHexCodesToChars(title,false) + "</a>";
											
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,htmlOut,false,responseBodyArrayList);
										ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
										BeginHtmlColumnWithStyle("ThreadedMessageTitleTableCol2",userHash,responseBodyArrayList);
											String subscriptCode;
											subscriptCode = "#";
											// Builds # followed by listIndent[0] through
											// listIndent[thisLevel-1], joined with dots, and a
											// missing entry prints 0. A level-1 row gets .0
											// appended, so the root of folder 7 shows #7.0.
											for (int i = 0; i < thisLevel; i++)
											{
												int iTemp = 0;
												if (i < listIndent.Count)
												{
													iTemp = (int)listIndent[i];
												}
												if (i > 0)
												{
													subscriptCode += ".";
												}
												subscriptCode += iTemp;
											}
											htmlOut = subscriptCode;
											if (thisLevel == 1)
											{
												htmlOut += ".0";
											}
											htmlOut = "<a class=\"LibraryHoldingTitle\" href=\"" + c.sMyIPAddress + "/Default.aspx?LibraryDownload" + PostIDResult + "\">" + htmlOut + "</a>";
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,htmlOut,false,responseBodyArrayList);

										ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
									ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
								ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
								BeginHtmlTableWithStyle("ThreadedMessageHeaderTable",userHash,responseBodyArrayList);
									BeginHtmlRowWithStyle("ThreadedMessageHeaderTable",userHash,responseBodyArrayList);
										BeginHtmlColumnWithStyle("ThreadedMessageHeaderTableCol1",userHash,responseBodyArrayList);
											// The row's UserID is turned into the poster name
											// shown in the header.
											htmlOut = GetUserNameToDisplay(displayName.ToString(),userHash,responseBodyArrayList);
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,htmlOut,false,responseBodyArrayList);
										ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
									BeginHtmlColumnWithStyle("ThreadedMessageHeaderTableCol2",userHash,responseBodyArrayList);
											long javatime;
											// TimeCreated holds the getTime() value written at
											// upload. It is parsed as a long and turned back into
											// a date for display.
											javatime = Convert.ToInt64(time);
											JavaDate dateObject;
											dateObject = new JavaDate(javatime);
											htmlOut = dateObject.toLocaleString();
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,htmlOut,false,responseBodyArrayList);
									ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
								ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
							ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
							
							// The summary is decoded from hex codes and then laid out by Format.
							// Format 1 goes through FormatAsciiForHtmlAppearance, 2 is limited to
							// 80-character lines inside pre, and any other value is written
							// unchanged.
							htmlOut = ConvertHtmlHexCodesToChars(summary,false);
							if (format == 1)
							{
								htmlOut = FormatAsciiForHtmlAppearance(htmlOut,true,true);
							}
							else if (format == 2)
							{
								htmlOut = ReformatStringSoLongestLineIsLimitedInLength(80,htmlOut,false,userHash,responseBodyArrayList);
								htmlOut = "<pre>" + htmlOut + "</pre>";
							}
								BeginHtmlRowWithStyle("ThreadedMessageBoundingTable",userHash,responseBodyArrayList);
									BeginHtmlColumnWithStyle("ThreadedMessageBoundingTablePadded",userHash,responseBodyArrayList);
									AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,htmlOut,false,responseBodyArrayList);
								ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
							ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
					BeginHtmlRowWithStyle("ThreadedMessageBoundingTable",userHash,responseBodyArrayList);
						BeginHtmlColumnWithStyle("ThreadedMessageBoundingTableCenter",userHash,responseBodyArrayList);
							int iParentPostID;
							iParentPostID = 0;
							// The parent handed to the menu is the latest post recorded one level
							// up, listParents[thisLevel-2]. Level-1 rows, and rows with no such
							// entry, pass 0.
							if (thisLevel > 1)
							{
								if (listParents.Count > (thisLevel - 2))
								{
									iParentPostID = (int)listParents[thisLevel - 2];
								}
							}
							
							
							DisplayCurrentLibraryPostingGenericWhatToDoMenu(PostIDResult,iParentPostID,iFolderID,displayName,iLibraryID,userHash,responseBodyArrayList);
						ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
				ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
				
					// Kept for the next row's comparison, which decides whether blocks open or
					// close.
					previousLevel = thisLevel;
					counter++;
					
                }
                libraryContents.Close();

				// Closes whatever blocks are still open, so the nested tables balance whatever
				// depth the last row reached.
				for (int j = 0; j < iUnclosedTags; j++)
				{
					responseBodyArrayList.Add("</td></tr></table>\r");
				}
                
            }			
			
			// These close the row and column opened at the start of the method, and run even when
			// no reader was returned.
			ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);


			BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",userHash,responseBodyArrayList);
				htmlOut = "&nbsp;<br>";
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,htmlOut,false,responseBodyArrayList);
				DisplayCurrentLibraryGenericWhatToDoMenu(userHash,responseBodyArrayList);

			// Outside the library control view, the group menu and the user's options are added.
			// In both cases the bounding row and column are concluded.
			if (bThisIsLibraryControl == false)
			{
				AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,userHash,responseBodyArrayList);
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash,responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash,responseBodyArrayList);
			}
		}
	}
}
