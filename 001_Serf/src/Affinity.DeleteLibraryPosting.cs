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
    /// Deletes one holding from the library and shows the table of contents again.
	///
	/// <para>This code runs when someone has responded to a DisplayDeleteLibraryPostingAreYouSureForm (external or embedded controls).</para>
	/// </summary>
	public void DeleteLibraryPosting
		( bool bThisIsLibraryControl,
		  Hashtable userHash,
		  ArrayList responseBodyArrayList
		)
    {
		int iLibraryID = GetIDofCurrentLibrary(userHash,responseBodyArrayList);

		// -------------------------------- Get what the user submitted to us
		HttpRequest theRequest = (HttpRequest)userHash["HttpRequest"];
		String sVarLibraryID = theRequest["LibraryID"];
		String sVarPostID = theRequest["PostID"];

		// -------------------------------- Basic sanity check for fields
		int iPostID;
		if ( sVarPostID == null
			 || sVarPostID.CompareTo("") == 0
			 || sVarLibraryID == null
			 || sVarLibraryID.CompareTo("") == 0
			 || ! Int32.TryParse(sVarPostID, out iPostID)
			 )
		{
		
			AppendHtmlTotalAffinityFeedbackMessage
				( "Delete a Library Holding",
				  "A field was left blank on the confirmation form.",
				  "The holding cannot be deleted.",
				  "",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------- Ensure the posting is in this library 
		if ( System.Convert.ToInt32(sVarLibraryID) != iLibraryID )
		{

			AppendHtmlTotalAffinityFeedbackMessage
				( "Delete a Library Holding",
				  "The form is trying to delete from a library",
				  "that you are not in. You need to enter the library",
				  "before you can delete holdings in it.",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------------- Get the current record
		int iLibraryID2 = -1;
		int iFolderID = -1;
		int iParentID = -1;
		int iSubfolderLevel = -1;
		int iSortOrder = -1;
		int iUserID = -1;

		String sFolderName = "";
		String sQuery;
		sQuery = "select * from LibraryPostings where PostID = " + sVarPostID;
		SqlDataReader myReader
			= SubmitSqlExecuteReader(sQuery,true,userHash);
		if ( myReader != null )
		{
			if ( myReader.Read() )
			{
				iLibraryID2 = (int)myReader["LibraryID"];
				iFolderID = (int)myReader["FolderID"];
				iParentID = (int)myReader["ParentID"];
				iSubfolderLevel = (int)myReader["SubfolderLevel"];
				iSortOrder = (int)myReader["SortOrder"];
				iUserID = (int)myReader["UserID"];
				sFolderName = (String)myReader["FolderName"];
			}
			myReader.Close();
		}

		
		// -------------------------- Ensure the stored posting is in this library
		if ( iLibraryID2 != -1 && iLibraryID2 != iLibraryID )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Delete a Library Holding",
				  "The form is trying to delete from a library",
				  "that you are not in. You need to enter the library",
				  "before you can delete holdings in it.",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------------- ensure permitted to do this
		bool bRefused;
		bRefused = true;

		// -------------------------- Examine role privileges (allow or deny)
		int myID = (int)userHash["ID"];
		int iType = (int)userHash["Type"];
		if ( ! RefuseAccessBasedOnRole
				( c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_LIBRARY,
				  iType,
				  false, // do not bail
				  userHash,
				  responseBodyArrayList))
		{
			bRefused = false; // this role may delete any document
		}

		if ( bRefused && myID == iUserID )
		{
			if ( ! RefuseAccessBasedOnRole
				 ( c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_LIBRARY,
				   iType,
				   false, // do not bail
				   userHash,
				   responseBodyArrayList))
			{
				bRefused = false; // the owner may delete his own document
			}
		}

		if ( bRefused )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Holding Not Deleted",
				  "The holding was not be deleted from the database" +
				  " because you do not have permission to delete it.",
				  "",
				  "",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// -------------------------------- delete this libraryposting
		sQuery = "delete from LibraryPostings where"
			+ " PostID = " + sVarPostID
			;
		int iCount = SubmitSQLExecuteNonQuery(sQuery,userHash);
		if ( iCount == 0 )
		{
			AppendHtmlTotalAffinityFeedbackMessage
				( "Holding Not Deleted",
				  "The holding could not be deleted from the database.",
				  "Please report this problem to your Serf system administrator.",
				  "",
				  "",
				  userHash,
				  responseBodyArrayList
				  );
			return;
		}

		// ---------- in all rows with that folderid, sortorder--
		sQuery = "update LibraryPostings set SortOrder"
			+ " = SortOrder - 1"
			+ " where FolderID = " + iFolderID
			+ " and SortOrder >= " + iSortOrder
			;
		iCount = SubmitSQLExecuteNonQuery(sQuery,userHash);


		// ---------- move children of this bookmark now to parent bookmark ID
		// ---------- and decrament their subfolder levels
		sQuery = "update LibraryPostings set ParentID = " + iParentID
			+ ", SubfolderLevel = SubfolderLevel - 1"
			+ " where FolderID = " + iFolderID
			+ " and ParentID = " + sVarPostID
			;
		iCount = SubmitSQLExecuteNonQuery(sQuery,userHash);

		// -------------------------------- Was the one removed the folder title holding?
		if ( iSortOrder == 1 ) // yes it was ... do some fixing up
		{
			// -------------------------------- Get the sort order 2 holding's ID
			sQuery = "Select PostID from LibraryPostings where"
				+ " LibraryID = " + iLibraryID2
				+ " and SortOrder = 1 and ParentID = " + sVarPostID
				+ " and FolderID = " + sVarPostID
				;
			Object oID;
			oID = SubmitSqlExecuteScalar(sQuery,userHash);
			if ( oID != null && oID != System.DBNull.Value )
			{
				int iID = (int)oID;
				// -------------------------------- make its folder ID point to itself
				sQuery = "Update LibraryPostings"
					+ " set FolderID = " + iID
					+ " where FolderID = " + sVarPostID
					+ " and LibraryID = " + iLibraryID2
					;
				iCount = SubmitSQLExecuteNonQuery(sQuery,userHash);

				// -------------------------------- make its parent ID point to itself
				sQuery = "Update LibraryPostings"
					+ " set ParentID = " + iID
					+ " where ParentID = " + sVarPostID
					+ " and LibraryID = " + iLibraryID2
					;
				iCount = SubmitSQLExecuteNonQuery(sQuery,userHash);

				// -------------------------------- make it be called what the deleted libraryholding was called
				sQuery = "Update LibraryPostings"
					+ " set FolderName = '" + ConvertCriticalCharsToHtmlHexCodes(sFolderName) + "'"
					+ " where FolderID = " + iID
					+ " and SortOrder = 1"
					;
				iCount = SubmitSQLExecuteNonQuery(sQuery,userHash);

				// -------------------------------- move its children down one subfolder level
				sQuery = "Update LibraryPostings"
					+ " set SubfolderLevel = SubfolderLevel + 1"
					+ " where LibraryID = " + iLibraryID2
					+ " and FolderID = " + iID
					+ " and ParentID = " + iID
					+ " and SortOrder > 1"
					;
				iCount = SubmitSQLExecuteNonQuery(sQuery,userHash);
			}
		}

		// ---------------- 20070323 action queue style
		// delete the file from the library on the host machine.
		// 20070201 LIBRARY FILES ARE NOW STORED OUTSIDE OF THE WEBSPACE
		string sLibraryPostingFilePath = c.sSerfLibraryDirectory + "Library"+iLibraryID2+"/Post" + sVarPostID;
		if ( File.Exists(sLibraryPostingFilePath) )
		{
			System.IO.File.Delete(sLibraryPostingFilePath);
		}

		// ---------- Clean up and show the new list
		ViewLibraryTableOfContents(false,bThisIsLibraryControl,userHash,responseBodyArrayList);
    }
  }
}
