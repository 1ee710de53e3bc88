/*
 * Backs up and restores directory trees by copying their files, deletes a tree, totals the bytes
 * under a user's upload directory, and answers several URL requests: an unknown-command page,
 * reads and writes of a user's CD setting, and posted scores. The backup, restore and byte-count
 * code share one pattern: gather every subdirectory breadth-first into an ArrayList, walk that
 * list to copy or measure files, then handle the top-level files in a separate loop because the
 * list holds only directories. Backup and restore write progress text straight to the HttpResponse
 * kept in userHash, flushing a dot at most every 3000 ms, and record failures and completion in
 * the event log. The request handlers read parameters from the HttpRequest in userHash and add
 * their output to responseBodyArrayList.
 */
using Constants = Serf.c;
using System;
using System.IO;
using System.Web;
using System.Diagnostics;
using System.Collections;
using System.Collections.Specialized;

namespace Serf
{
public partial class SystemRequest : Utility
{

	/// <summary>
	/// Copies the tree under sSerfBackupFromDirectory into sBackupDirName + sDirStem, keeping each
	/// path relative to the source. The relative part is taken by cutting the source's length off
	/// each entry, so "D:\web\a\b.txt" under source "D:\web\" becomes sBackupDirName + sDirStem +
	/// "a\b.txt". Returns 0 after a full copy and 1 at the first directory or file that fails,
	/// which leaves a partial backup behind.
	/// </summary>
	public int backupDirectory (string sSerfBackupFromDirectory, string sBackupDirName, string sDirStem, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		// userHash must hold the response under "HttpResponse"; the Write calls below depend on
		// it.
		HttpResponse response = (HttpResponse) userHash ["HttpResponse"]; // for show of page-requested animation

		// Time of the last progress dot; each copied file is timed against it.
		JavaDate jnow = new JavaDate (); // for busy wait animation
		string sDot = "";

		// The wait message is written before the source is checked, so it still appears when the
		// method returns early below.
		string sMessage = "<p>Serf is backing up the " + sSerfBackupFromDirectory + " directory; please wait . . . ";
		response.Write (sMessage);
		response.Flush ();

		ArrayList directoryFileArrayList = new ArrayList (); 
		int iStartDirectoryArrayList = 0;
		int iEndDirectoryArrayList = 0;
		string sFullFilename = "";

		// A missing source returns 0, the same code as a finished backup, and writes no event log
		// entry.
		if (Directory.Exists (sSerfBackupFromDirectory) == false)
		{
			return (0);
		}

		// Only top-level subdirectories are listed here; top-level files are copied by the last
		// loop.
		foreach (string filename in Directory.GetFileSystemEntries (sSerfBackupFromDirectory))
		{
			sFullFilename = filename;
			if (Directory.Exists (sFullFilename) == true)
			{
				directoryFileArrayList.Add (sFullFilename);				
			}
		}

		iEndDirectoryArrayList = directoryFileArrayList.Count;

		bool bDone = false;
		// Each pass scans the slice [start, end) added by the previous pass and appends its
		// subdirectories, then the window moves to the new slice; it stops when a pass adds none.
		// Example: root holds A and B, so the list is [A,B] with window 0..2; A holds C, so the
		// list becomes [A,B,C] with window 2..3; C holds nothing, so the window is 3..3 and the
		// loop ends.
		while (bDone == false)
		{
			for (int iAtDirectoryArrayList = iStartDirectoryArrayList; iAtDirectoryArrayList < iEndDirectoryArrayList; iAtDirectoryArrayList++)
			{
				if (iAtDirectoryArrayList < directoryFileArrayList.Count) // required since ArrayList is changing
				{
				string sAtDirectory = (string) directoryFileArrayList [iAtDirectoryArrayList];
				foreach (string sAtDirectoryFileName in Directory.GetFileSystemEntries (sAtDirectory))
				{
					sFullFilename = sAtDirectoryFileName;
					if (sAtDirectory.EndsWith ("/") == false)
					{
						sFullFilename = sFullFilename + "/";
					}
					if (Directory.Exists (sFullFilename) == true)
					{
						directoryFileArrayList.Add (sFullFilename);						
					}
				}
				}
			}
			iStartDirectoryArrayList = iEndDirectoryArrayList;
			iEndDirectoryArrayList = directoryFileArrayList.Count;

			if ((iEndDirectoryArrayList-iStartDirectoryArrayList) < 1)
			{
				bDone = true;
			}
		}
		// The backup root is created first so the top-level files have a place even when there are
		// no subdirectories.
		string sCreateDir = sBackupDirName + sDirStem;

		if (Directory.CreateDirectory (sCreateDir) == null)
		{
			WriteMessageToEventLog ("Serf", "Application", "Could not create backup stem directory " + sCreateDir,
				System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_backup_error);
			return (1);
		}

		// The list is in breadth-first order, so each parent directory is created before its
		// children.
		for (int i = 0; i < directoryFileArrayList.Count; i++)
		{
			string sAt = (string) directoryFileArrayList [i];
			string sDest = sBackupDirName + sDirStem;
			sDest = sDest + sAt.Substring (sSerfBackupFromDirectory.Length);
			if (Directory.CreateDirectory (sDest) == null)
			{
				WriteMessageToEventLog ("Serf", "Application", "Could not create backup directory to copy to " + sDest,
					System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_backup_error);
				return (1);				
			}
			
			// Subdirectory entries are skipped here because each one has its own entry in the
			// list.
			foreach (string sAtFileName in Directory.GetFileSystemEntries (sAt))
			{
				if (File.Exists (sAtFileName) == true)
				{					
					JavaDate jnow1 = new JavaDate (); // for busy wait animation
					// Milliseconds since the last dot; example: a dot at t=0, a file at 2500
					// writes nothing, one at 3100 writes ". " and moves the mark to 3100, so the
					// next dot waits until after 6100.
					long ldiff1 = jnow1.getTime () - jnow.getTime ();

					if (ldiff1 > 3000)
					{
						sDot = ". ";
						response.Write (sDot);
						response.Flush ();
						jnow = jnow1;
					}

					string sRewrittenFilename = sBackupDirName + sDirStem + sAtFileName.Substring (sSerfBackupFromDirectory.Length);
					// A false result stops the whole backup with 1; files copied before it stay in
					// place.
					if (CopyFileFromTo (sAtFileName, sRewrittenFilename) == false)
					{
						WriteMessageToEventLog ("Serf", "Application", "Could not copy backup filename " + sAtFileName + " to " + sRewrittenFilename,
							System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_backup_error);
						return (1);						
					}
				}
			}
		}
		// Copies the files at the top level of the source, which the directory list never
		// includes.
		foreach (string sAtFileName in Directory.GetFileSystemEntries (sSerfBackupFromDirectory))
		{
			if (File.Exists (sAtFileName) == true)
			{				
				JavaDate jnow1 = new JavaDate (); // for busy wait animation
				long ldiff1 = jnow1.getTime () - jnow.getTime ();

				if (ldiff1 > 3000)
				{
					sDot = ". ";
					response.Write (sDot);
					response.Flush ();
					jnow = jnow1;
				}

				string sRewrittenFilename = sBackupDirName + sDirStem + sAtFileName.Substring (sSerfBackupFromDirectory.Length);
				if (CopyFileFromTo (sAtFileName, sRewrittenFilename) == false)
				{
					WriteMessageToEventLog ("Serf", "Application", "Could not copy backup root filename " + sAtFileName + " to " + sRewrittenFilename,
						System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_backup_error);
					return (1);					
				}
			}
		}

		// Completion is both shown on the page and logged as an information entry.
		sMessage = " Serf is done backing up the " + sSerfBackupFromDirectory + " directory.";
		response.Write (sMessage);
		response.Flush ();
		WriteMessageToEventLog ("Serf", "Application", sMessage,
			System.Diagnostics.EventLogEntryType.Information, Constants.EVENT_LOG_backup_success);
		return (0);
	} // end of method backupDirectory

	/// <summary>
	/// Copies the tree under sRestoreFromDirectory + sDirStem into sRestoreToDirectory, stripping
	/// the combined source prefix from each path. Unlike the backup, a missing source returns 1,
	/// and it does so before any text is written to the page. Destination directories are created
	/// only where they do not already exist; the first failure returns 1 and leaves the restore
	/// partly done.
	/// </summary>
	public int restoreDirectory (string sRestoreFromDirectory, string sRestoreToDirectory, string sDirStem, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		HttpResponse response = (HttpResponse) userHash ["HttpResponse"];

		JavaDate jnow = new JavaDate (); // for busy wait animation
		string sDot = "";

		ArrayList directoryFileArrayList = new ArrayList ();
		int iStartDirectoryArrayList = 0;
		int iEndDirectoryArrayList = 0;
		string sFullFilename = "";
		string sFullDirname = "";

		// Every relative path below is cut from this combined string, so its length is the offset
		// used.
		string sRestoreFromDir = sRestoreFromDirectory + sDirStem;
		string sMessage = "";

		if (Directory.Exists (sRestoreFromDir) == false)
		{
			return (1);
		}

		sMessage = "<p>Serf is restoring the " + sRestoreFromDir + " directory; please wait . . . ";
		response.Write (sMessage);
		response.Flush ();

		// Only directories are gathered; files at this level are handled by the final loop.
		foreach (string filename in Directory.GetFileSystemEntries (sRestoreFromDir))
		{
			sFullFilename = filename;
			sFullDirname = sFullFilename;
			if (Directory.Exists (sFullDirname) == true)
			{
				directoryFileArrayList.Add (sFullDirname);				
			}
		}

		iEndDirectoryArrayList = directoryFileArrayList.Count;

		bool bDone = false;
		// Same breadth-first gathering as the backup: each pass scans the slice added by the last
		// pass, and the loop ends when a pass adds nothing.
		while (bDone == false)
		{
			for (int iAtDirectoryArrayList = iStartDirectoryArrayList; iAtDirectoryArrayList < iEndDirectoryArrayList; iAtDirectoryArrayList++)
			{
				if (iAtDirectoryArrayList < directoryFileArrayList.Count) // for safety
				{
					string sAtDirectory = (string) directoryFileArrayList [iAtDirectoryArrayList];
					foreach (string sAtDirectoryFileName in Directory.GetFileSystemEntries (sAtDirectory))
					{
						sFullDirname = sAtDirectoryFileName;
						// A trailing backslash is added before the test, so entries below the
						// first level end with a separator and their relative paths do too.
						if (sFullDirname.EndsWith ("\\") == false)
						{
							sFullDirname = sFullDirname + "\\";
						}
						if (Directory.Exists (sFullDirname) == true)
						{
							directoryFileArrayList.Add (sFullDirname);							
						}
					}
				}
			}
			iStartDirectoryArrayList = iEndDirectoryArrayList;
			iEndDirectoryArrayList = directoryFileArrayList.Count;

			if ((iEndDirectoryArrayList-iStartDirectoryArrayList) < 1)
			{
				bDone = true;
			}
		}

		if (Directory.CreateDirectory (sRestoreToDirectory) == null)
		{
			WriteMessageToEventLog ("Serf", "Application", "Could not create restore to directory " + sRestoreToDirectory,
				System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_restore_error);
			return (1);
		}

		for (int i = 0; i < directoryFileArrayList.Count; i++)
		{
			string sAt = (string) directoryFileArrayList [i];

			// start to rewrite the from directory to the restore to directory
			string sDest = sRestoreToDirectory;
			// Example: sRestoreFromDirectory "E:\bk\" with sDirStem "s1" gives "E:\bk\s1", 8
			// characters long; the entry "E:\bk\s1\a" leaves "\a", so the destination is
			// sRestoreToDirectory + "\a".
			sDest += sAt.Substring (sRestoreFromDir.Length);

			// Existing destination directories are kept; only missing ones are created.
			if (Directory.Exists (sDest) == false)
			{
				if (Directory.CreateDirectory (sDest) == null)
				{
					WriteMessageToEventLog ("Serf", "Application", "Could not create the restore directory to copy to " + sDest,
						System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_restore_error);
					return (1);
				}
			}

			foreach (string sAtFileName in Directory.GetFileSystemEntries (sAt))
			{
				if (File.Exists (sAtFileName) == true)
				{
					// Same 3000 ms dot throttle as the backup, sharing jnow across every loop.
					JavaDate jnow1 = new JavaDate (); // for busy wait animation
					long ldiff1 = jnow1.getTime () - jnow.getTime ();

					if (ldiff1 > 3000)
					{
						sDot = ". ";
						response.Write (sDot);
						response.Flush ();
						jnow = jnow1;
					}

					string sRewrittenFilename = sRestoreToDirectory + sAtFileName.Substring (sRestoreFromDir.Length);
					if (CopyFileFromTo (sAtFileName, sRewrittenFilename) == false)
					{
						WriteMessageToEventLog ("Serf", "Application", "Could not copy restore filename " + sAtFileName + " to " + sRewrittenFilename,
							System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_restore_error);
						return (1);
					}
				}
			}
		}

		// loop it up so that we handle the root level files
		foreach (string sAtFileName in Directory.GetFileSystemEntries (sRestoreFromDirectory + sDirStem))
		{
			if (File.Exists (sAtFileName) == true)
			{					
				JavaDate jnow1 = new JavaDate (); // for busy wait animation
				long ldiff1 = jnow1.getTime () - jnow.getTime ();

				if (ldiff1 > 3000)
				{
					sDot = ". ";
					response.Write (sDot);
					response.Flush ();
					jnow = jnow1;
				}

				// The offset is the combined length of the two parts, the same as
				// sRestoreFromDir.Length.
				string sRewrittenFilename = sRestoreToDirectory + sAtFileName.Substring (sRestoreFromDirectory.Length + sDirStem.Length);
				if (CopyFileFromTo (sAtFileName, sRewrittenFilename) == false)
				{
					WriteMessageToEventLog ("Serf", "Application", "Could not copy restore root filename " + sAtFileName + " to " + sRewrittenFilename,
						System.Diagnostics.EventLogEntryType.Error, Constants.EVENT_LOG_restore_error);
					return (1);
				}
			}
		}

		sMessage = "<p>Serf is done restoring the " + sRestoreFromDir + " directory.";
		response.Write (sMessage);
		response.Flush ();
		// The log entry names both the destination and the source it was filled from.
		sMessage = "The " + sRestoreToDirectory + " directory restored from " + sRestoreFromDirectory + sDirStem + ".";
		WriteMessageToEventLog ("Serf", "Application", sMessage,
			System.Diagnostics.EventLogEntryType.Information, Constants.EVENT_LOG_restore_success);
		return (0);
	} // end of method restoreDirectory

	/// <summary>
	/// Removes the whole directory tree when it exists and does nothing when it is missing;
	/// exceptions thrown by the delete are not caught here.
	/// </summary>
	public void deleteTree (string sDeleteFromDirectory, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		if (System.IO.Directory.Exists (sDeleteFromDirectory))
		{
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo (sDeleteFromDirectory);
			// The true argument removes every file and subdirectory along with the directory
			// itself.
			di.Delete(true);		
		}
	}

	/// <summary>
	/// Returns the total length in bytes of every file under the current user's directory "User" +
	/// ID + "\" in the web directory, subdirectories included. The directory is created first, so a
	/// user with no uploads gets an empty directory and a total of 0. It uses the same
	/// breadth-first directory gathering as the backup, then sums the files in each listed
	/// directory and finally the files at the top level.
	/// </summary>
	public long getBytesUploadedByCurrentUserSoFar (Hashtable userHash, ArrayList responseBodyArrayList)		
	{
		// userHash["ID"] must hold a boxed int or the cast throws; an ID of 42 gives the directory
		// "...User42\".
		int iCurrentUserID = (int) userHash ["ID"];
		long lReturnReturn = 0;
		string sSerfWebDirectory = Constants.sSerfWebDirectory;
		sSerfWebDirectory += "User" + iCurrentUserID + "\\";
		ArrayList directoryFileArrayList = new ArrayList (); 
		int iStartDirectoryArrayList = 0;
		int iEndDirectoryArrayList = 0;
		string sFilename = "";
		string sFullFilename = "";

		if (Directory.CreateDirectory (sSerfWebDirectory) == null)
		{
			return (1); // back out; == 1 signals error
		}

		foreach (string filename in Directory.GetFileSystemEntries (sSerfWebDirectory))
		{
			// The path is rebuilt from the directory and the bare file name so that exactly one
			// backslash joins them.
			sFilename = Path.GetFileName (filename);
			sFullFilename = sSerfWebDirectory;
			if (sFullFilename.EndsWith ("\\") == false)
			{
				sFullFilename += "\\";
			}

			sFullFilename = sFullFilename + sFilename;
			if (Directory.Exists (sFullFilename) == true)
			{
				directoryFileArrayList.Add (sFullFilename);				
			}
		}

		iEndDirectoryArrayList = directoryFileArrayList.Count;

		// Each pass scans only the directories added by the previous pass and stops when a pass
		// finds no new ones.
		bool bDone = false;
		while (bDone == false)
		{
			for (int iAtDirectoryArrayList = iStartDirectoryArrayList; iAtDirectoryArrayList < iEndDirectoryArrayList; iAtDirectoryArrayList++)
			{
				if (iAtDirectoryArrayList < directoryFileArrayList.Count)
				{
				string sAtDirectory = (string) directoryFileArrayList [iAtDirectoryArrayList];
				foreach (string sAtDirectoryFileName in Directory.GetFileSystemEntries (sAtDirectory))
				{
					sFilename = Path.GetFileName (sAtDirectoryFileName);
					sFullFilename = sAtDirectory;
					if (sFullFilename.EndsWith ("\\") == false)
					{
						sFullFilename += "\\";
					}
					sFullFilename = sFullFilename + sFilename;
					if (Directory.Exists (sFullFilename) == true)
					{
						directoryFileArrayList.Add (sFullFilename);						
					}
				}
				}
			}
			iStartDirectoryArrayList = iEndDirectoryArrayList;
			iEndDirectoryArrayList = directoryFileArrayList.Count;

			if ((iEndDirectoryArrayList-iStartDirectoryArrayList) < 1)
			{
				bDone = true;
			}
		}

		// loop it down because it is probably more likely
		// that the more recent directories have more user/system
		// uploaded files

		for (int i = directoryFileArrayList.Count; i > 0; i--)
		{
			// i runs from Count down to 1, so i-1 covers every index; the order does not change
			// the sum.
			string sAt = (string) directoryFileArrayList [i-1];
			foreach (string sAtFileName in Directory.GetFileSystemEntries (sAt))
			{
				sFilename = Path.GetFileName (sAtFileName);
				sFullFilename = sAt;
				if (sFullFilename.EndsWith ("\\") == false)
				{
					sFullFilename += "\\";
				}
				sFullFilename = sFullFilename + sFilename;
				// only files carry a length, so sum the file lengths
				if (File.Exists (sFullFilename))
				{
					// Length is summed into a long so totals above the int range still fit.
					System.IO.FileInfo fi = new System.IO.FileInfo (sFullFilename);
					lReturnReturn += fi.Length;
				}
			}
		}	

		// use the foreach loop statement to handle files
		foreach (string filename in Directory.GetFileSystemEntries (sSerfWebDirectory))
		{
			// Top-level files are added here because the directory list never contains the root
			// itself.
			sFilename = Path.GetFileName (filename);
			sFullFilename = sSerfWebDirectory;
			if (sFullFilename.EndsWith ("\\") == false)
			{
				sFullFilename += "\\";
			}
			sFullFilename = sFullFilename + sFilename;
			if (File.Exists (sFullFilename) == true)
			{					
				System.IO.FileInfo fi = new System.IO.FileInfo (sFullFilename);
				lReturnReturn += fi.Length;								
			}
		}

		return (lReturnReturn);
	} // end of the getBytesUploadedByCurrentUserSoFar method

	// diverts to various functions when a request is in the URL
	public void handleRequestInUrl (Hashtable userHash, ArrayList responseBodyArrayList)
	{
		// all parameters appear in the hashtable, with Command containing the last token

		string sCommand = (string) userHash ["Command"];
		string sText = "";
		// Prefixing "" turns a null Command into an empty string so ToLower below does not throw.
		string sKey = "" + sCommand;
		// The lowercased command is looked up in two tables; a hit in either selects a logon form,
		// and a miss in both builds the not-found page.
		string sRosterRequest = (string) Constants.hashRequestsRoster [sKey.ToLower ()];
		string sJumpstartAuthorRequest = (string) Constants.hashRequestsJumpstartAuthor [sKey.ToLower ()];

		if ((sRosterRequest == null) && (sJumpstartAuthorRequest == null))
		{
			// Builds a complete page: file start, menu bar, banner, heading, framed text, then
			// file end.
			BeginHtmlFile (responseBodyArrayList, true, userHash);
			AppendHtmlMenuBar (userHash, 0, responseBodyArrayList);
			AppendHtmlBanner (userHash, 0, responseBodyArrayList);
			sText = GetTranslatedOrDefaultText (Constants.TRANS_RequestNotFoundHeading, userHash, responseBodyArrayList);
			AppendHtmlHeading (sText, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
			sText = GetTranslatedOrDefaultText (Constants.TRANS_RequestNotFoundTextPre, userHash, responseBodyArrayList);
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			// The command comes from the URL, so it is HTML-encoded before being echoed back in
			// italics.
			sText = "<i>" + HttpUtility.HtmlEncode (sKey) + "</i>";
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = GetTranslatedOrDefaultText (Constants.TRANS_RequestNotFoundTextPost, userHash, responseBodyArrayList);
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			// The mailto link is added only when a sysadmin address is configured, that is when it
			// is not empty.
			if (Constants.sSysadminEmailAddress.Length > 0)
			{
				AppendHtmlBreak (responseBodyArrayList);
				sText = GetTranslatedOrDefaultText (Constants.TRANS_RequestNotFoundEmailPre, userHash, responseBodyArrayList);	
				sText = sText +	"<a href=\"mailto:" + ConvertHtmlHexCodesToChars (Constants.sSysadminEmailAddress, false) + "\">" +
					GetTranslatedOrDefaultText (Constants.TRANS_RequestNotFoundSysadmin, userHash, responseBodyArrayList) + "</a>" +
					GetTranslatedOrDefaultText (Constants.TRANS_RequestNotFoundEmailPost, userHash, responseBodyArrayList);
				AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			}			
			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlFile (true, true, 14, userHash, responseBodyArrayList);
			return;
		}

		// When the command is in both tables, the roster form wins because it is checked first.
		if (sRosterRequest != null)
		{
			// display the appropriate logon page
			displayRequestLogonIntoDemoCourseForm (sKey, sRosterRequest, userHash, responseBodyArrayList);
			return;
		}

		if (sJumpstartAuthorRequest != null)
		{
			// display the appropriate logon page
			displayRequestJumpstartAuthorLogonForm (sKey, sJumpstartAuthorRequest, userHash, responseBodyArrayList);
			return;
		}
	} // end of method handleRequestInUrl

	// RemoteCDsetup allows a simplified request such as
	// RemoteCDsetup?CDdrive=0&CDname=rockets&SessionID=abc&CDsetupKey=xyz
	public void RemoteCDsetup (Hashtable userHash, string sUrlSourceOfRequest, ArrayList responseBodyArrayList)
	{
		string sText = "";
		JavaDate jnow;
		string sDebugDate;

		// Tracing happens only when both the system trace switch and this request's switch are on.
		if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDsetup == true))
		{
			jnow = new JavaDate ();
			sDebugDate = jnow.toLocaleString ();
			sText = "Pocessing RemoteCDsetup request from " + sUrlSourceOfRequest + " at " + sDebugDate;
			WriteTraceMessage (sText, userHash);
		}

		HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];

		string sRequestedSessionID = httpRequest ["SessionID"];
		string sCDdriveFormVar = httpRequest ["CDdrive"];
		string sCDnameFormVar = httpRequest ["CDname"];
		string sMacOSXFormVar = httpRequest ["MacOSX"];
		string sCDsetupKeyFormVar = httpRequest ["CDsetupKey"];

		if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDsetup == true))
		{
			sText = "RequestedSessionID=" + sRequestedSessionID + " CDdrive=" + sCDdriveFormVar;
			// The key is never written to the trace; only whether it was supplied appears.
			sText = sText + " CDname=" + sCDnameFormVar + " MacOSX=" + sMacOSXFormVar + " Key=" + ((sCDsetupKeyFormVar == null) ? "" : "(hidden)");
			WriteTraceMessage (sText, userHash);
		}

		// All five parameters must be present and non-empty, including MacOSX even when a drive
		// number is given; otherwise only a failure line is returned.
		if ((sRequestedSessionID == null) || (sRequestedSessionID.ToString ().CompareTo ("") == 0) ||
			(sCDdriveFormVar == null) || (sCDdriveFormVar.ToString ().CompareTo ("") == 0) ||
			(sCDnameFormVar == null) || (sCDnameFormVar.ToString ().CompareTo ("") == 0) ||
			(sMacOSXFormVar == null) || (sMacOSXFormVar.ToString ().CompareTo ("") == 0) ||
			(sCDsetupKeyFormVar == null) || (sCDsetupKeyFormVar.ToString ().CompareTo ("") == 0))
		{
			if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDsetup == true))
			{
				sText = "Failed to process RemoteCDsetup request because one or more of the required variables was missing.";
				WriteTraceMessage (sText, userHash);
				sText = "Serf requires SessionID, CDdrive, CDname, and Key";
				WriteTraceMessage (sText, userHash);
			}
			sText = "Failed to process RemoteCDsetup request because one or more of the required variables was missing or invalid.";
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		}
		else if (sCDsetupKeyFormVar.ToString().CompareTo(Constants.sRemoteCDsetupKey) != 0)
		{
			if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDsetup == true))
			{
				sText = "Failed to process RemoteCDsetup request because the key was not validated.";
				WriteTraceMessage (sText, userHash);
			}
			sText = "Failed to process RemoteCDsetup request because the key was not validated.";
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		}
		else
		{
			string sCDnameToLoadIntoForm = null;
			// A drive value other than "-1" is stored as-is; otherwise the name is stored,
			// prefixed with "~" when MacOSX is "Yes". Example: CDdrive=3 stores "3"; CDdrive=-1,
			// CDname=rockets, MacOSX=Yes stores "~rockets".
			if ((sCDdriveFormVar != null) && (sCDdriveFormVar.CompareTo ("") != 0) && (sCDdriveFormVar.CompareTo("-1") != 0))
			{
				sCDnameToLoadIntoForm = sCDdriveFormVar;
			}
			else
			{
				sCDnameToLoadIntoForm = sCDnameFormVar;
				if ((sMacOSXFormVar != "-1") && (sMacOSXFormVar.Equals ("Yes")))			
				{
					sCDnameToLoadIntoForm = "~" + sCDnameFormVar;
				}
			}

			// The session ID given in the query selects the user to update, not the session of the
			// caller.
			int iUserIDbySessionID = getUserIDfromSessionID (sRequestedSessionID, userHash, responseBodyArrayList);
			// in this context, the iUserIDbySessionID value -1 may indicate that no select was performed
			if (iUserIDbySessionID == -1)
			{
				sText = "Could not change CD setting because the UserID could not be determined from the SessionID. It is possible that the user logged out.";
				AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			}
			else
			{
				// Single quotes in the stored name are doubled so it stays one SQL string literal.
				string sSQL = "update Users set CD = '" + sCDnameToLoadIntoForm.Replace ("'", "''") + "' where UserID = " + iUserIDbySessionID;
				int iValue = SubmitSQLExecuteNonQuery (sSQL, userHash);

				// A result of 0 is reported as a failed update.
				if (iValue == 0)
				{
					sText = "Could not change CD setting because the SQL query failed.";
					AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
				}
				else
				{
					sText = "OK! The CD setting was changed as requested.";
					AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
				}
			}
		}

		if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDsetup == true))
		{
			sText = "Exited the RemoteCDsetup process.";
			WriteTraceMessage (sText, userHash);
		}
	} // end of the RemoteCDsetup method

	// RemoteCDinfo allows a simplified request such as
	// RemoteCDinfo?SessionID=abc&CDsetupKey=xyz
	public void RemoteCDinfo (Hashtable userHash, string sUrlSourceOfRequest, ArrayList responseBodyArrayList)
	{
		string sText = "";
		JavaDate jnow;
		string sDebugDate;

		// The opening and parameter traces are gated on bTraceRemoteCDsetup, while the failure and
		// exit traces below use bTraceRemoteCDinfo.
		if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDsetup == true))
		{
			jnow = new JavaDate ();
			sDebugDate = jnow.toLocaleString ();
			sText = "Pocessing RemoteCDinfo request from " + sUrlSourceOfRequest + " at " + sDebugDate;
			WriteTraceMessage (sText, userHash);
		}

		HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];

		string sRequestedSessionID = httpRequest ["SessionID"];
		string sCDsetupKeyFormVar = httpRequest ["CDsetupKey"];

		if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDsetup == true))
		{
			sText = "RequestedSessionID=" + sRequestedSessionID + " Key=" + ((sCDsetupKeyFormVar == null) ? "" : "(hidden)");
			WriteTraceMessage (sText, userHash);
		}

		// Both SessionID and CDsetupKey must be present and non-empty before the key is compared.
		if ((sRequestedSessionID == null) || (sRequestedSessionID.ToString ().CompareTo ("") == 0) ||
			(sCDsetupKeyFormVar == null) || (sCDsetupKeyFormVar.ToString().CompareTo ("") == 0))
		{
			if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDinfo == true))
			{
				sText = "Failed to process RemoteCDinfo request because one or more of the required variables was missing.";
				WriteTraceMessage (sText, userHash);
				sText = "Serf requires SessionID and Key";
				WriteTraceMessage (sText, userHash);
			}
			sText = "Failed to process RemoteCDinfo request because one or more of the required variables was missing or invalid.";
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		}
		else if (sCDsetupKeyFormVar.ToString().CompareTo(Constants.sRemoteCDsetupKey) != 0)
		{
			if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDinfo == true))
			{
				sText = "Failed to process RemoteCDinfo request because the key was not validated.";
				WriteTraceMessage (sText, userHash);
			}
			sText = "Failed to process RemoteCDinfo request because the key was not validated.";
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		}
		else
		{
			int iUserIDbySessionID = getUserIDfromSessionID (sRequestedSessionID, userHash, responseBodyArrayList);
			// in this context, the iUserIDbySessionID value -1 may indicate that no select was performed
			if (iUserIDbySessionID == -1)
			{
				sText = "Could not get CD info because the UserID could not be determined from the SessionID. It is possible that the user logged out.";
				AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			}
			else
			{
				string sCDvariable = "";

				string sSQL = "select CD from Users where UserID = " + iUserIDbySessionID;
				// A null scalar is treated as a failed query and no CD elements are returned.
				object objSQLvalue = SubmitSqlExecuteScalar (sSQL, userHash);
				if (objSQLvalue == null)
				{
					sText = "Could not get the CD setting because the SQL query failed.";
					AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
				}
				else
				{
					// Decodes what RemoteCDsetup stores: a single character is a drive number, a
					// longer value is a name, and a "Volumes/" or "~" prefix is stripped and marks
					// Mac OS X. Example: "~rockets" gives CDdrive -1, CDname rockets, MacOSX Yes;
					// "3" gives CDdrive 3, CDname -1, MacOSX -1; an empty value gives -1 for all
					// three.
					sCDvariable = (string) objSQLvalue;
					// a name starting with "Volumes/" or "~" is a Mac OS X name
					sCDvariable = sCDvariable.Trim ();
					string sCDdrive = "-1"; // default
					if (sCDvariable.Length == 1)
					{
						sCDdrive = sCDvariable; // because from 0 to 9
					}

					// assume that no Mac OS X has been set
					string sCDnameInDatabase = "-1"; // default value
					bool bMacOSX = false;
					if (sCDvariable.Length > 1)
					{
						sCDnameInDatabase = sCDvariable;
						if (sCDnameInDatabase.StartsWith ("Volumes/") == true)
						{
							// 8 is the length of "Volumes/", so only the name after it remains.
							sCDnameInDatabase = sCDvariable.Substring (8);
							bMacOSX = true;
						}
						else if (sCDnameInDatabase.StartsWith ("~") == true)
						{
							sCDnameInDatabase = sCDvariable.Substring (1);
							bMacOSX = true;
						}
					}
					// The reply is three tagged elements, each preceded by a carriage return, so a
					// client can read drive, name and Mac flag.
					sText = "\r<CDdrive>" + sCDdrive + "</CDdrive>\r<CDname>" + sCDnameInDatabase + "</CDname>\r<MacOSX>";
					if (bMacOSX == true)
					{
						sText += "Yes";
					}
					else
					{
						sText += "-1";
					}
					sText += "</MacOSX>";
					AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
				}
			}
		}

		if ((Constants.bSystemTrace == true) && (Constants.bTraceRemoteCDinfo == true))
		{
			sText = "Exited the RemoteCDinfo process.";
			WriteTraceMessage (sText, userHash);
		}
	} // end of method RemoteCDinfo

	// records the score posted by a graded Captivate SCO as an Ajax
	// response rather than through a separate window
	public void AjaxGradedLaunchResponse (Hashtable userHash, string sUrlSourceOfRequest, ArrayList responseBodyArrayList)
	{
		HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];
		string sText = "";
		// The user of the current session; both identity checks below compare against it.
		int iUserIDbySessionID = (int) userHash ["ID"];
		string sReturnedPart1 = "";

		string sCommandMinusKeyword = (string) userHash ["Command"];
		int iPeriodFirst = sCommandMinusKeyword.IndexOf (".");
		string sCategory = "" + sCommandMinusKeyword.Substring (24, iPeriodFirst - 24);
		int iPeriodSecond = sCommandMinusKeyword.IndexOf (".", iPeriodFirst + 1);
		string sCourseID = "" + sCommandMinusKeyword.Substring (
			iPeriodFirst + 1, iPeriodSecond - (iPeriodFirst + 1));
		int iPeriodThird = sCommandMinusKeyword.IndexOf (".", iPeriodSecond + 1);
		string sCourseSegmentClassNumber = "" + sCommandMinusKeyword.Substring (
			iPeriodSecond + 1, iPeriodThird - (iPeriodSecond + 1));
		string sUserID = "" + sCommandMinusKeyword.Substring (iPeriodThird + 1);

		if ((Constants.bSystemTrace == true) && (Constants.bTraceCaptivate == true))
		{
			JavaDate jnow = new JavaDate ();
			string sDebugDate = jnow.toLocaleString ();
			sText = "Pocessing Captivate request from " + sUrlSourceOfRequest + " at " + sDebugDate;
			WriteTraceMessage (sText, userHash);
		} // end of if trace switch is on

		// Only a form field named "score", in any letter case, is acted on; the result message
		// from the last such field is the one shown.
		NameObjectCollectionBase.KeysCollection formVarKeys = httpRequest.Form.Keys;
		for (int at = 0; at < formVarKeys.Count; at++)
		{
			string sAtFormVarName = formVarKeys [at]; // form variable name
			string sAtFormVarValue = httpRequest [sAtFormVarName]; // form variable value

			if (sAtFormVarName.ToLower () == "score")
			{
				// The score value has the form session.password.grade; the first two parts are
				// decrypted, and the grade is everything after the second period, for example
				// "85".
				iPeriodFirst = sAtFormVarValue.IndexOf (".");
				string sFormVarSessionID = sAtFormVarValue.Substring (0, iPeriodFirst);
				iPeriodSecond = sAtFormVarValue.IndexOf (".", iPeriodFirst + 1);
				string sFormVarPassword = sAtFormVarValue.Substring (iPeriodFirst + 1, iPeriodSecond - (iPeriodFirst + 1));
				string sFormVarGrade = "" + sAtFormVarValue.Substring (iPeriodSecond + 1);

				sFormVarSessionID = DecryptSerfVariableWithSerfVariableShifter (sFormVarSessionID); // decrypt variable
				sFormVarPassword = DecryptSerfVariableWithSerfVariableShifter (sFormVarPassword); // decrypt variable

				// perform test on form security values use text operations since these are indeed
				// largely text values, and test grade for numeric-ness
				if ((iUserIDbySessionID.ToString ().CompareTo (sFormVarSessionID) != 0) ||
					(iUserIDbySessionID.ToString ().CompareTo (sUserID) != 0))
				{
					// then the user of the session does not match the user from the form session variable
					// or the user named in the request
					sReturnedPart1 = "There is an Ajax identity problem. Please report this to your server administrator.";
				} // end of userID
				else if ((IsStringAllNumeric (sFormVarGrade, userHash, responseBodyArrayList) == true) &&
					(IsStringAllNumeric (sCategory, userHash, responseBodyArrayList) == true))
				{
					// now we MUST also check the Records table in order to make sure the (iUserID, CourseID, CategoryID, ClassNumber)
					// tuple does not already have a grade -- if the tuple row already has a grade, then stop,
					// otherwise, issue the appropriate INSERT sql command
					Records myRecords = new Records ();
					// sUserID already equals the session user's digits, but the course and class
					// parts are not checked, so non-numeric values make Convert.ToInt32 throw a
					// FormatException.
					string sGrade = myRecords.getGradeForEvent (
						sCategory, System.Convert.ToInt32 (sCourseID), System.Convert.ToInt32 (sCourseSegmentClassNumber),
						System.Convert.ToInt32 (sUserID), userHash, responseBodyArrayList);
					// if one takes a course segment multiple times, then only the first
					// score will be recorded all others will not be recorded
					if ((sGrade != null) && (sGrade != ""))
					{
						sReturnedPart1 = "Your new score was not recorded because a grade already exists. Your instructor has the ability to clear that grade.";
					} // end of already have a grade for tuple
					else
					{
						JavaDate jnow = new JavaDate ();
						// The current time in milliseconds is stored as text in the new record.
						long lDateTime = jnow.getTime ();

						string sSQLtext = "insert into Records values (" + sCourseSegmentClassNumber + ", " + sCourseID + ", " + sUserID +
							", " + sCategory.ToString () + ", '" + lDateTime.ToString () + "', '" + sFormVarGrade + "', null, 1, 3, 0, '', '')";
						int iValue = SubmitSQLExecuteNonQuery (sSQLtext, userHash);
						// A successful insert leaves sReturnedPart1 empty, so nothing is appended
						// to the reply.
						if (iValue == 0)
						{
							sReturnedPart1 = "The sql command to record the results in the Records table failed. Please inform your Serf system staff of this problem.";
						}
					}
				} // end of checking the grade part of the variable
				else
				{
					sReturnedPart1 = "Score was not recorded because return string was not numeric.";
				}
			} // end of score
		} // end of for each form variable

		// Text is appended only when a score field produced a message; with no score field the
		// reply is empty.
		if (sReturnedPart1.Length > 0)
		{
			AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sReturnedPart1, false, responseBodyArrayList);
		}

		if ((Constants.bSystemTrace == true) && (Constants.bTraceCaptivate == true))
		{
			sText = "Exited the Captivate process.";
			WriteTraceMessage (sText, userHash);
		}
	} // end of method AjaxGradedLaunchResponse
} // end of SystemRequest class
}
