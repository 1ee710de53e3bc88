/*
 * Manages indexes on the Serf SQL database and makes, lists, deletes and restores backups of it.
 * Output is built as HTML in responseBodyArrayList, or written straight to the HttpResponse stored
 * in userHash. Index work runs a fixed list of table and index pairs that doGutsOfDropIndexes
 * hands one at a time to dropIndexIfItExists. makeSerfBackup copies tables and folders, then drops
 * and recreates the indexes. Backups live in subfolders named Backup plus a time value under
 * c.sSerfBackupDirectory. appendHtmlBackupDirectoryNamesLinked lists them as links; deleteBackup
 * and restoreFromBackup strip a fixed-length prefix from the command and check the path with
 * isWithinBackupDirectory before touching disk, while backupNew and restoreFromBackup raise the
 * shared flags c.systemBackingUp and c.systemRestoring only around the long-running work.
 */
using System;
using System.Collections;
using System.IO;
using System.Data.SqlClient;
using System.Resources;
using System.Web;

namespace Serf
{
	// SystemRequest extends Utility, which has many methods, some of which are defined here.


	public partial class SystemRequest : Utility
	{
		// This method drops the indexes.
		// Long form messages are put in errorReportArrayList so you don't lose data you need
		// when the database is blown away and tempTable and errorReportArrayList are lost. 
		public void doGutsOfDropIndexes ( ArrayList errorReportArrayList,
			Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// users
			dropIndexIfItExists ( "users", "users_userid", errorReportArrayList, userHash, responseBodyArrayList );
			// Table and index names are passed separately because dropIndexIfItExists joins them
			// as table.index. Most entries below reuse the table name as the index name. Each call
			// stands alone and swallows its own exceptions, so a failure on one table does not
			// stop the drops that follow.
			dropIndexIfItExists ( "users", "users_serfname", errorReportArrayList, userHash, responseBodyArrayList );
			
			// calendars
			dropIndexIfItExists ( "calendars", "calendars_calendarid", errorReportArrayList, userHash, responseBodyArrayList );
			
			// syllabi
			dropIndexIfItExists ( "syllabi", "syllabi_syllabusid", errorReportArrayList, userHash, responseBodyArrayList );
		
			// styleindex
			dropIndexIfItExists ( "styleindex", "styleindex_styleid", errorReportArrayList, userHash, responseBodyArrayList );
				
			// courses
			dropIndexIfItExists ( "courses", "courses_courseid", errorReportArrayList, userHash, responseBodyArrayList );
		
			// eventstrings
			dropIndexIfItExists ( "eventstrings", "eventstrings", errorReportArrayList, userHash, responseBodyArrayList );
		
			// teamteaching
			dropIndexIfItExists ( "teamteaching", "teamteaching", errorReportArrayList, userHash, responseBodyArrayList );
		
			// history
			dropIndexIfItExists ( "history", "history", errorReportArrayList, userHash, responseBodyArrayList );
		
			// usercalendars
			dropIndexIfItExists ( "usercalendars", "usercalendars", errorReportArrayList, userHash, responseBodyArrayList );
		
			// rosters
			dropIndexIfItExists ( "rosters", "rosters", errorReportArrayList, userHash, responseBodyArrayList );
		
			// styles
			dropIndexIfItExists ( "styles", "styles_index", errorReportArrayList, userHash, responseBodyArrayList );
		
			// modulestatus
			dropIndexIfItExists ( "modulestatus", "modulestatus", errorReportArrayList, userHash, responseBodyArrayList );
		
			// modules
			dropIndexIfItExists ( "modules", "modules", errorReportArrayList, userHash, responseBodyArrayList );
			
			// moduleresults
			dropIndexIfItExists ( "moduleresults", "moduleresults", errorReportArrayList, userHash, responseBodyArrayList );
			
			// modulestrings
			dropIndexIfItExists ( "modulestrings", "modulestrings", errorReportArrayList, userHash, responseBodyArrayList );
		
			// moduleindex
			dropIndexIfItExists ( "moduleindex", "moduleindex", errorReportArrayList, userHash, responseBodyArrayList );
		
			// itemindex
			dropIndexIfItExists ( "itemindex", "itemindex", errorReportArrayList, userHash, responseBodyArrayList );
		
			// itemstrings
			dropIndexIfItExists ( "itemstrings", "itemstrings", errorReportArrayList, userHash, responseBodyArrayList );
		
			// items
			dropIndexIfItExists ( "items", "items", errorReportArrayList, userHash, responseBodyArrayList );
		
			// itemresultstrings
			dropIndexIfItExists ( "itemresultstrings", "itemresultstrings", errorReportArrayList, userHash, responseBodyArrayList );
		
			// itemresults
			dropIndexIfItExists ( "itemresults", "itemresults", errorReportArrayList, userHash, responseBodyArrayList );
		
			// pools
			dropIndexIfItExists ( "pools", "pools", errorReportArrayList, userHash, responseBodyArrayList );
		
			// records
			dropIndexIfItExists ( "records", "records", errorReportArrayList, userHash, responseBodyArrayList );
		
			// forumcontents
			dropIndexIfItExists ( "forumcontents", "forumcontents", errorReportArrayList, userHash, responseBodyArrayList );
		
			// forumstrings
			dropIndexIfItExists ( "forumstrings", "forumstrings", errorReportArrayList, userHash, responseBodyArrayList );

			// diagnosticstrings
			dropIndexIfItExists ( "diagnosticstrings", "diagnosticstrings", errorReportArrayList, userHash, responseBodyArrayList );

			// diagnosticresults
			dropIndexIfItExists ( "diagnosticresults", "diagnosticresults", errorReportArrayList, userHash, responseBodyArrayList );

			// datasets
			dropIndexIfItExists ( "datasets", "datasets_datasetid", errorReportArrayList, userHash, responseBodyArrayList );

			// variables
			dropIndexIfItExists ( "variables", "variables", errorReportArrayList, userHash, responseBodyArrayList );

			// backpacks
			dropIndexIfItExists ( "backpacks", "backpacks", errorReportArrayList, userHash, responseBodyArrayList );

			// backpackstrings
			dropIndexIfItExists ( "backpackstrings", "backpackstrings", errorReportArrayList, userHash, responseBodyArrayList );

			// portalindex
			dropIndexIfItExists ( "portalindex", "portalindex", errorReportArrayList, userHash, responseBodyArrayList );
		
			// affinityclusterindex
			dropIndexIfItExists ( "affinityclusterindex", "affinityclusterindex", errorReportArrayList, userHash, responseBodyArrayList );
		
			// affinityproperties
			dropIndexIfItExists ( "affinityproperties", "affinityproperties", errorReportArrayList, userHash, responseBodyArrayList );

			// affinitymembers
			dropIndexIfItExists ( "affinitymembers", "affinitymembers", errorReportArrayList, userHash, responseBodyArrayList );
		
			// affinityclusterproperties
			dropIndexIfItExists ( "affinityclusterproperties", "affinityclusterproperties", errorReportArrayList, userHash, responseBodyArrayList );
		
			// visits
			dropIndexIfItExists ( "visits", "visits", errorReportArrayList, userHash, responseBodyArrayList );
		
			// portals
			dropIndexIfItExists ( "portals", "portals", errorReportArrayList, userHash, responseBodyArrayList );
		
			// ticketofficeindex
			dropIndexIfItExists ( "ticketofficeindex", "ticketofficeindex", errorReportArrayList, userHash, responseBodyArrayList );
		
			// pendingregistrations
			dropIndexIfItExists ( "pendingregistrations", "pendingregistrations", errorReportArrayList, userHash, responseBodyArrayList );

			// pendingregistrationrequestvars
			dropIndexIfItExists ( "pendingregistrationrequestvars", "pendingregistrationrequestvars", errorReportArrayList, userHash, responseBodyArrayList );
		
			// datasources
			dropIndexIfItExists ( "datasources", "datasources", errorReportArrayList, userHash, responseBodyArrayList );

			// affinityrolesindex
			dropIndexIfItExists ( "affinityrolesindex", "affinityrolesindex", errorReportArrayList, userHash, responseBodyArrayList );
		
			// affinityprivileges
			dropIndexIfItExists ( "affinityprivileges", "affinityprivileges", errorReportArrayList, userHash, responseBodyArrayList );
		
			// affinitystatus
			dropIndexIfItExists ( "affinitystatus", "affinitystatus", errorReportArrayList, userHash, responseBodyArrayList );
		
			// threadedforumindex
			dropIndexIfItExists ( "threadedforumindex", "threadedforumindex", errorReportArrayList, userHash, responseBodyArrayList );
		
			// threadedforumproperties
			dropIndexIfItExists ( "threadedforumproperties", "threadedforumproperties", errorReportArrayList, userHash, responseBodyArrayList );
		
			// threadedforummessages
			dropIndexIfItExists ( "threadedforummessages", "threadedforummessages", errorReportArrayList, userHash, responseBodyArrayList );
			
			// threadedforummessages2
			dropIndexIfItExists ( "threadedforummessages2", "threadedforummessages2", errorReportArrayList, userHash, responseBodyArrayList );
		
			// userproperties
			dropIndexIfItExists ( "userproperties", "userproperties", errorReportArrayList, userHash, responseBodyArrayList );
		
			// latesthits
			dropIndexIfItExists ( "latesthits", "latesthits", errorReportArrayList, userHash, responseBodyArrayList );
		
			// forgottenpasswords
			dropIndexIfItExists ( "forgottenpasswords", "forgottenpasswords", errorReportArrayList, userHash, responseBodyArrayList );

			// announcements
			dropIndexIfItExists ( "announcements", "announcements", errorReportArrayList, userHash, responseBodyArrayList );

			// administratorspanels
			dropIndexIfItExists ( "administratorspanels", "administratorspanels", errorReportArrayList, userHash, responseBodyArrayList );

			// instructadminmenubars
			dropIndexIfItExists ( "InstructAdminMenuBars", "InstructAdminMenuBars", errorReportArrayList, userHash, responseBodyArrayList );
		
			// automaticnotifications
			dropIndexIfItExists ( "AutomaticNotifications", "AutomaticNotifications", errorReportArrayList, userHash, responseBodyArrayList );
		
			// profiles
			dropIndexIfItExists ( "Profiles", "Profiles", errorReportArrayList, userHash, responseBodyArrayList );
		
			// answerstrings, from 5_0_2013_81
			dropIndexIfItExists ( "answerstrings", "answerstrings", errorReportArrayList, userHash, responseBodyArrayList );

			// longanswerstrings
			dropIndexIfItExists ( "longanswerstrings", "longanswerstrings", errorReportArrayList, userHash, responseBodyArrayList );

			// commentstrings
			dropIndexIfItExists ( "commentstrings", "commentstrings", errorReportArrayList, userHash, responseBodyArrayList );
		
			// moduleproperties, 5_0_2013_115
			dropIndexIfItExists ( "moduleproperties", "moduleproperties", errorReportArrayList, userHash, responseBodyArrayList );

		}/* end doGutsOfDropIndexes */

		
		
		// This method drops the indexes.
		public void dropIndexes ( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// Starts empty and only collects messages from drops that reported a zero row count,
			// so an empty list after the drops means nothing was reported.
			ArrayList errorReportArrayList = new ArrayList ( );
			String sMessage = "";

			// Runs every drop before any HTML is appended, so the report below can branch on
			// whether errorReportArrayList stayed empty.
			doGutsOfDropIndexes ( errorReportArrayList, userHash, responseBodyArrayList );
			
			AppendHtmlHeading 
				( "Drop Indexes Results", true, false, 2, userHash, responseBodyArrayList );
			BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
			// Exceptions inside dropIndexIfItExists are caught and add no message, so a drop that
			// threw also ends up in this success branch.
			if ( errorReportArrayList.Count == 0 )
			{

				// This success text is shown only when no drop added a message to
				// errorReportArrayList.
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "All of the indexes dropped with no errors.", true, responseBodyArrayList );
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Dropping the indexes, however, will dramatically slow database performance.", true, responseBodyArrayList );
			}
			else
			{
				// Messages arrive in pairs for each index whose drop returned zero rows: the
				// failure line, then the hint about unindexed tables. Each one is printed on its
				// own line in the order it was added.
				for ( int i = 0; i < errorReportArrayList.Count; i++ )
				{
					// The cast holds because the only values added to this list by the calls above
					// are strings.
					sMessage = (String)errorReportArrayList [ i ];
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
				}
			}
			
			// The link's query is Indexes and is prefixed with c.sMyIPAddress, the same way as the
			// form targets in displayIndexes.
			sMessage = "<br>Now you can return to the <a href=\"" + c.sMyIPAddress +
				"/Default.aspx?Indexes\">index controls</a>, or";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "scroll down for other options.", true, responseBodyArrayList );

			// Closes the frame opened above; each Begin call must pair with its Conclude call so
			// the markup nests.
			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );

			// A spacer of height 7 separates the report frame from the option menu, matching the
			// frame's own value of 7.
			AppendHtmlTransparentSpacer ( 7, userHash, responseBodyArrayList );
			// The user's option menu is appended last, as in displayIndexes, so it sits below the
			// report.
			AppendHtmlOptionsForUserTypeAndLevel
				( true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList ); 
		}/* end dropIndexes */

		
		
		// This method attempts to drop an index on a table, doing nothing if it does not
		// already exist.
		public void dropIndexIfItExists ( String sTableName, String sIndexName,
			ArrayList errorReportArrayList, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			int iRowsAffected;
			String sMessage;
			String sSQLStatement;
			
			// Any exception from building or running the statement is caught and ignored below, so
			// that case adds no message and the caller keeps going.
			try
			{
				// For table users and index users_userid this builds DROP INDEX
				// users.users_userid. Both names are inserted verbatim, with no quoting.
				sSQLStatement = "DROP INDEX " + sTableName + "." + sIndexName;
				// Uses the overload with no timeout argument, unlike createIndex, which passes
				// 600.
				iRowsAffected = SubmitSQLExecuteNonQuery ( sSQLStatement, userHash );
				if ( iRowsAffected == 0 ) //The index was not dropped
				{
					sMessage = "The index " + sTableName + "." + sIndexName + " could not be dropped.";
					// Two lines are added per failed drop, so dropIndexes prints them as a pair.
					errorReportArrayList.Add ( sMessage );
					sMessage = "This may be because the tables were not indexed yet.";
					errorReportArrayList.Add ( sMessage );
				}
			}
			
			catch
			{
			}
		}/* end dropIndexIfItExists */

				
		
		// This method creates an index on the database.
		public void createIndex ( String sTableName, bool bClustered, String sIndexName,
			String sColumns,
			ArrayList errorReportArrayList, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			int iRowsAffected;
			String sClustered;
			String sMessage;
			String sSQLStatement;
			
			// Create a clustered or non-clustered index on sTableName.
			sClustered = "CREATE ";
			// For example, createIndex("T", true, "IX", "a, b") builds CREATE CLUSTERED INDEX IX
			// ON T (a, b). With false the word is NONCLUSTERED. sColumns is pasted in as given, so
			// a comma list yields a composite index.
			if ( bClustered == true )
			{
				sClustered += "CLUSTERED";
			}
			else
			{
				sClustered += "NONCLUSTERED";
			}

			// This pushes it to 10 minutes for very large tables.
			sSQLStatement = sClustered + " INDEX " + sIndexName +
				" ON " + sTableName + " (" + sColumns + ")";
			// The result is only compared with zero. This method catches nothing, so an exception
			// thrown out of SubmitSQLExecuteNonQuery passes to the caller, unlike the drop path.
			iRowsAffected = SubmitSQLExecuteNonQuery ( sSQLStatement, 600, userHash );
			if ( iRowsAffected == 0 ) //There was an error
			{
				// One line is added per index that was not created, while a failed drop adds two.
				sMessage = "The index " + sTableName + "." + sIndexName + " was not created.";
				errorReportArrayList.Add ( sMessage );
			}					
		
			return;
		}/* end createIndex */


		
		// This method displays the current choices of indexes on the database,
		// all of which are part of the deployed version.  Set the
		// declarations as desired.
		public void displayIndexes ( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			String sCellPadding = ( String ) userHash [ "ColCellPadding" ];
			int iCellPadding;
			if ( sCellPadding != null && sCellPadding.CompareTo ( "" ) != 0 )
			{
				iCellPadding = Convert.ToInt32 ( sCellPadding );
			}
			else
			{
				iCellPadding = 5;
			}

			// This is the first of two separate forms. Its Update button posts to updateIndexes,
			// and the Drop button in the second form posts to dropIndexes, so each button can only
			// trigger its own command.
			BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?updateIndexes", responseBodyArrayList );
			
			AppendHtmlHeading
				( "Indexes on Database Tables", true, false, 2, userHash, responseBodyArrayList );

			BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
 
			// Instructions are added one line per call, with the final true argument used for
			// every call in this page.
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To create or update the indexes on the Serf database tables,", true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "click the Update button and wait patiently.", true, responseBodyArrayList );
			AppendHtmlSubmitButton ( "Update", false, responseBodyArrayList );
			// This statement matches makeSerfBackup, which calls doGutsOfDropIndexes and then
			// doGutsOfCreateIndexes after copying the tables.
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Updates also happen automatically every time the database", true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "gets backed up or restored via the Serf backup and restore options.", true, responseBodyArrayList );
 
			// The frame is concluded before the form closes, keeping the frame nested inside the
			// update form.
			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );	
		
			ConcludeHtmlForm ( true, responseBodyArrayList );
			
			// A second form, so the Drop submit button sends its post to dropIndexes, which runs
			// doGutsOfDropIndexes and reports the results.
			BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?dropIndexes", responseBodyArrayList );
			
			BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );

			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To drop the indexes on the Serf database tables, click the Drop button.", true, responseBodyArrayList );
			// This warning is repeated on the dropIndexes result page after the drops run.
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Doing this, however, will dramatically slow database response time.", true, responseBodyArrayList );
			// The Drop button belongs only to this second form.
			AppendHtmlSubmitButton ( "Drop", false, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The indexes will regenerate automatically whenever the database", true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "gets backed up or restored via the Serf backup and restore options.", true, responseBodyArrayList );

			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
		
			ConcludeHtmlForm ( true, responseBodyArrayList );
			
			// The user's option menu comes after both forms, so it lies outside either one.
			AppendHtmlOptionsForUserTypeAndLevel
				( true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList ); 
			
		} /* end displayIndexes */


		
		// This method displays the backup directories as linked options
		// for restore, delete, etc.
		public void appendHtmlBackupDirectoryNamesLinked ( int iMode, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// Becomes false as soon as any directory whose path contains backup is seen. That
			// includes one whose suffix then fails to parse and so gets no link, in which case the
			// no-backups line is not shown even though nothing was listed.
			bool bNoBackups = true;
			int iLocation;
			long lTime;
			String sLink;
			JavaDate javaDate;

			// Listing starts from the configured backup root. backupNew builds its new directory
			// names by appending to this same value.
			String sDirName = c.sSerfBackupDirectory;
						
			// Returns full paths of both files and subfolders, and throws if
			// c.sSerfBackupDirectory does not exist.
			System.String [ ] directoryNames = Directory.GetFileSystemEntries ( sDirName );
			foreach ( String sString in directoryNames )
			{
				// Plain files are skipped, so only folders become candidates.
				if ( Directory.Exists ( sString ) )
				{
					// Matching is case-insensitive and covers the whole path, so a parent folder
					// whose name contains backup also matches.
					if ( sString.ToLower ( ).IndexOf ( "backup" ) != -1 ) //This is a backup directory
					{
						bNoBackups = false;
						bool bDone = false;
						iLocation = -1;
						int iStart = 0;
						// The loop finds the last occurrence of backup, not the first. For
						// d:\backups\Backup1234 the scan hits index 3, then 11, then stops. Index
						// 11 leaves 1234 as the suffix, whereas the first hit would leave
						// s\Backup1234, which does not parse.
						while ( ! bDone )
						{
							int iTemp = sString.ToLower ( ).IndexOf ( "backup", iStart );
							if ( iTemp != -1 )
							{
								iLocation = iTemp;
								// Restarting one past the latest hit moves the search forward each
								// time, so the loop ends once IndexOf returns -1.
								iStart = iLocation + 1;
							}
							else
							{
								bDone = true;
							}
						}
						// Six is the length of "backup". A directory whose suffix is not a number
						// is skipped. For example, "Backup1234" gives lTime = 1234, which is the
						// millisecond time used by backupNew.
						if ( iLocation != -1 && Int64.TryParse ( sString.Substring ( iLocation + 6 ), out lTime ) )
						{
							javaDate = new JavaDate ( lTime );
							sLink = "";
							sLink += "<a href=\"" + c.sMyIPAddress;
							// Mode 1 builds delete links and mode 2 builds restore links. The
							// prefixes delete and restoreFrom are exactly the 6 and 11 characters
							// that deleteBackup and restoreFromBackup strip from Command. Any
							// other mode gives a link with neither prefix nor verb.
							if ( iMode == 1 ) { sLink += "/Default.aspx?delete"; }
							else if ( iMode == 2 ) { sLink += "/Default.aspx?restoreFrom"; }
							// The name is rebuilt from the parsed number, so the link carries
							// Backup followed by lTime rather than the directory string itself.
							sLink +=  "Backup" + lTime + "\">";
							if ( iMode == 1 ) { sLink +=  "Delete "; }
							else if ( iMode == 2 ) { sLink +=  "Restore from "; }
							sLink += "Backup" + lTime;
							// The displayed creation time comes from the JavaDate built from
							// lTime, that is from the folder name, not from file system
							// timestamps.
							sLink += " created " + javaDate.toLocaleString ( );
							sLink += "</a>";
							// Each valid backup becomes its own line holding one link.
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sLink, true, responseBodyArrayList );
						}
					}
				}
			}
			
			if ( bNoBackups )
			{
				// Reached only when no folder path contained backup at all.
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "No backup directories exist yet.", true, responseBodyArrayList );
			}
		}/* end appendHtmlBackupDirectoryNamesLinked */

		
		
		// This method makes a new backup.
		// Backups are done based on the c.sSerfBackupDirectory, which
		// should be a new directory somewhere, e.g., d:\backups\.  BE SURE to
		// put a backslash at the end!  Notice that the backup goes into
		// Backup%L% under your path specifier, where %L% is the time in
		// milliseconds.
		public void backupNew ( bool bAutoBackup, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// The time from getTime names the directory. appendHtmlBackupDirectoryNamesLinked
			// later parses it back out of the name to show the creation date.
			JavaDate date = new JavaDate ( );
			long lTime = date.getTime ( );
			// The trailing slash lets makeSerfBackup and backupDirectory append names directly to
			// sDirName.
			String sDirName = c.sSerfBackupDirectory + "Backup" + lTime + "/";

			if ( Directory.CreateDirectory ( sDirName ) == null )
			{
				// The failure message names the directory, then the method returns before any flag
				// is raised or any table is copied.
				AppendHtmlTotalFeedbackMessage
					( "Backup Failed",
					"The backup could not be done because the following directory",
					"could not be created:", sDirName,
					"", userHash, responseBodyArrayList );
				return;
			}

			// c.systemBackingUp is shared state. It is true only for the span of the
			// makeSerfBackup call.
			c.systemBackingUp = true;
			// This list is passed as makeSerfBackup's responseBodyArrayList parameter, so anything
			// that method appends there stays out of the page. Results go to the HttpResponse
			// instead.
			ArrayList errorReportArrayList = new ArrayList ( );
			// Zero means every table and directory copy returned zero. Any positive total is
			// treated below as a failed backup.
			int iReturn = makeSerfBackup ( sDirName, userHash, errorReportArrayList );
			c.systemBackingUp = false;

			// Messages from here on are written to the HttpResponse held in userHash and flushed,
			// not appended to responseBodyArrayList.
			HttpResponse httpResponse =
				( HttpResponse ) userHash [ "HttpResponse" ];
			String sResponse = "";

			if ( iReturn > 0 )
			{
				// The partial directory is removed before the message is written, so the backup
				// listing will not offer it for restore.
				deleteTree ( sDirName, userHash, responseBodyArrayList );
				sResponse = "<p>An error occured backing up the database. <b>The backup is not valid.</b>.";
				// Each fragment is written separately and reaches the client in this order.
				httpResponse.Write ( sResponse );
				sResponse = "<br>Check your database to make sure something hasn't overflowed, such as the error log.";
				httpResponse.Write ( sResponse );
				sResponse = "<br>Because the backup is invalid, Serf has deleted it.";
				httpResponse.Write ( sResponse );
				sResponse = "<p>Then you can <a href=\"Default.aspx?Logon\">log on</a> to Serf and start another backup.";
				httpResponse.Write ( sResponse );
				// Flush sends the failure text to the client before the early return.
				httpResponse.Flush ( );
				return;
			}

			// Reached only when the summed return from makeSerfBackup was zero or less.
			sResponse = "<p>Serf is all done backing up.";
			httpResponse.Write ( sResponse );
			sResponse = "<p>You may now <a href=\"Default.aspx?Logon\">log on</a> to Serf and resume normal operations.";
			httpResponse.Write ( sResponse );
			// Flushes the success text, as the failure branch does.
			httpResponse.Flush ( );

		}/* end backupNew */


	
		// This method deletes a backup directory.
		// Backups are deleted based on the c.sSerfBackupDirectory, which
		// should be a new directory somewhere, e.g., d:\backups\.  BE SURE to
		// put a backslash at the end!
		public void deleteBackup ( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			String sCommand;
			String sDirName;
			sCommand = ( String ) userHash [ "Command" ];
			// 6 is the length of delete, the mode 1 link prefix. deleteBackup1234 yields
			// Backup1234. Substring throws if Command is null or shorter than 6 characters.
			sDirName = sCommand.Substring ( 6 );
			// With a base of d:\backups\ and Backup1234, this gives d:\backups\Backup1234/.
			String sDestSpec = c.sSerfBackupDirectory + sDirName + "/";
			// The check runs on the joined path, so names with .. that resolve outside the base,
			// or that resolve to the base itself, are refused before deleteTree runs.
			if ( ! isWithinBackupDirectory ( sDestSpec ) )
			{
				// The name is HTML-encoded because it comes from Command and is echoed back into
				// the page.
				AppendHtmlTotalFeedbackMessage
					( "Backup Not Deleted",
					"The backup could not be deleted because the following directory",
					"is not inside the backup directory:", HttpUtility.HtmlEncode ( sDirName ),
					"", userHash, responseBodyArrayList );
				// The backup form is redisplayed after a refusal as well as after a deletion;
				// restoreFromBackup does not do this.
				displayBackupForm ( userHash, responseBodyArrayList );
				return;
			}
			// Deletion runs only after the containment check above has passed.
			deleteTree ( sDestSpec, userHash, responseBodyArrayList );
			
			AppendHtmlHeading
				( "Backup Deleted", true, false, 2, userHash, responseBodyArrayList );

			BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
 
			// The confirmation lines follow the deleteTree call.
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Serf has deleted the backup directory named:",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sDestSpec,
				true, responseBodyArrayList );

			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
			
			// Showing the backup form again lets the user pick another action without a separate
			// request.
			displayBackupForm ( userHash, responseBodyArrayList );
		}/* end deleteBackup */

		
		
		// This method restores from a backup directory.
		// Backups are found based on the c.sSerfBackupDirectory, which
		// should be a new directory somewhere, e.g., d:\backups\.  BE SURE to
		// put a backslash at the end!
		public void restoreFromBackup ( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			String sCommand;
			String sDirName;
			
			sCommand = ( String ) userHash [ "Command" ];
			// 11 is the length of restoreFrom, the mode 2 link prefix. restoreFromBackup1234
			// yields Backup1234.
			sDirName = sCommand.Substring ( 11 );
			String sDestSpec = c.sSerfBackupDirectory + sDirName + "/";
			// The same containment rule as deleteBackup applies, checked before any restore work
			// starts.
			if ( ! isWithinBackupDirectory ( sDestSpec ) )
			{
				AppendHtmlTotalFeedbackMessage
					( "Restore Failed",
					"The restore could not be done because the following directory",
					"is not inside the backup directory:", HttpUtility.HtmlEncode ( sDirName ),
					"", userHash, responseBodyArrayList );
				// Returning here comes before c.systemRestoring is set, so a refused restore
				// leaves the flag untouched.
				return;
			}
			// c.systemRestoring is true only while performSerfRestore runs.
			c.systemRestoring = true;

			// performSerfRestore returns no status to this method, so the done message below
			// follows every restore that passed the check.
			performSerfRestore ( sDestSpec, userHash, responseBodyArrayList );
			c.systemRestoring = false;

			// As in backupNew, the closing text goes straight to the HttpResponse and is flushed.
			HttpResponse httpResponse =
				( HttpResponse ) userHash [ "HttpResponse" ];
			String sResponse = "<p>Serf is all done restoring.";
			httpResponse.Write ( sResponse );
			sResponse = "<p>You may now <a href=\"Default.aspx?Logon\">log on</a> to Serf and resume normal operations.";
			httpResponse.Write ( sResponse );
			httpResponse.Flush ( );

		}/* end restoreFromBackup */



		// This method tells whether a directory lies below c.sSerfBackupDirectory.
		private bool isWithinBackupDirectory ( String sDestSpec )
		{
			try
			{
				// A null or empty base falls back to the current directory.
				String sBaseDir = String.IsNullOrEmpty ( c.sSerfBackupDirectory ) ? "." : c.sSerfBackupDirectory;
				// Trimming and then adding one separator gives the base exactly one trailing
				// separator. A sibling such as d:\backupsOld therefore does not pass the prefix
				// test against d:\backups\.
				String sBase = Path.GetFullPath ( sBaseDir ).TrimEnd ( '\\', '/' ) + Path.DirectorySeparatorChar;
				// GetFullPath resolves .. segments, and trimming turns d:\backups\Backup1234/ into
				// d:\backups\Backup1234.
				String sFull = Path.GetFullPath ( sDestSpec ).TrimEnd ( '\\', '/' );
				// Requiring a longer string rejects the base itself. An empty name gives
				// d:\backups, which is shorter than d:\backups\. The comparison ignores case.
				return sFull.Length > sBase.Length &&
					sFull.StartsWith ( sBase, StringComparison.OrdinalIgnoreCase );
			}
			catch ( Exception )
			{
				// Any exception, for example from invalid path characters in GetFullPath, counts
				// as outside.
				return false;
			}
		}/* end isWithinBackupDirectory */


		
		// This method makes a backup of all the Serf tables into the
		// sDirName directory.
		public int makeSerfBackup ( String sDirName,
			Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// Sum of every per-table and per-directory result. backupNew treats any positive total
			// as a failed backup.
			int iReturn = 0;

			// 5_0_2013_81 changed to doing individual tables to avoid table overflow
			// on 5_0_47-controlled installations as well as the overall backup will be
			// somewhat smaller since users and students and affinitymembers won't be completely
			// re-backed up. This may have an additional side effect of avoiding the "Record does not
			// belong to identified cluster" error on restore.
            iReturn += backupSerfTable ( "Users", sDirName, userHash, responseBodyArrayList );
            
            // states
            iReturn += backupSerfTable ( "States", sDirName, userHash, responseBodyArrayList );
            
            // courses
            iReturn += backupSerfTable ( "Courses", sDirName, userHash, responseBodyArrayList );
            
            // rooms
            iReturn += backupSerfTable ( "Rooms", sDirName, userHash, responseBodyArrayList );
            
            // rosters
            iReturn += backupSerfTable ( "Rosters", sDirName, userHash, responseBodyArrayList );
            
            // rosterindex
            iReturn += backupSerfTable ( "RosterIndex", sDirName, userHash, responseBodyArrayList );
            
            // teamteaching
            iReturn += backupSerfTable ( "TeamTeaching", sDirName, userHash, responseBodyArrayList );
            
            // syllabi
            iReturn += backupSerfTable ( "Syllabi", sDirName, userHash, responseBodyArrayList );
            
            // historically, have to backup events before eventstrings
            iReturn += backupSerfTable ( "Events", sDirName, userHash, responseBodyArrayList );
			
            // historically, have to backup calendars before calendarstrings
            iReturn += backupSerfTable ( "Calendars", sDirName, userHash, responseBodyArrayList );
            
            // calendarindex
            iReturn += backupSerfTable ( "CalendarIndex", sDirName, userHash, responseBodyArrayList );
            
            // usercalendars
            iReturn += backupSerfTable ( "UserCalendars", sDirName, userHash, responseBodyArrayList );
            
            // records
            iReturn += backupSerfTable ( "Records", sDirName, userHash, responseBodyArrayList );
            
            // styleindex
            iReturn += backupSerfTable ( "StyleIndex", sDirName, userHash, responseBodyArrayList );
            
            // Historically, have to backup styles before stylestrings
            iReturn += backupSerfTable ( "Styles", sDirName, userHash, responseBodyArrayList );

            // If translations are active, backup their tables
            if ( c.bActivateTranslations )
            {
                // transindex
                iReturn += backupSerfTable ( "TransIndex", sDirName, userHash, responseBodyArrayList );
                
                // translations
                iReturn += backupSerfTable ( "Translations", sDirName, userHash, responseBodyArrayList );
                
                // transtrings
                iReturn += backupSerfTable ( "Transstrings", sDirName, userHash, responseBodyArrayList );
            }/* end backup translations */
                
            // forumindex
            iReturn += backupSerfTable ( "ForumIndex", sDirName, userHash, responseBodyArrayList );

            // forummembers
            iReturn += backupSerfTable ( "ForumMembers", sDirName, userHash, responseBodyArrayList );
            
            // forumcontents
            iReturn += backupSerfTable ( "ForumContents", sDirName, userHash, responseBodyArrayList );
            
            // eventstrings
            iReturn += backupSerfTable ( "Eventstrings", sDirName, userHash, responseBodyArrayList );
            
            // answerstrings
            iReturn += backupSerfTable ( "Answerstrings", sDirName, userHash, responseBodyArrayList );

            // longanswerstrings
            iReturn += backupSerfTable ( "LongAnswerstrings", sDirName, userHash, responseBodyArrayList );

            // commentstrings
            iReturn += backupSerfTable ( "Commentstrings", sDirName, userHash, responseBodyArrayList );
            
            // calendarstrings
            iReturn += backupSerfTable ( "Calendarstrings", sDirName, userHash, responseBodyArrayList );
            
            // usercalendarstrings
            iReturn += backupSerfTable ( "UserCalendarstrings", sDirName, userHash, responseBodyArrayList );
            
            // stylestrings
            iReturn += backupSerfTable ( "Stylestrings", sDirName, userHash, responseBodyArrayList );
            
            // forumstrings
            iReturn += backupSerfTable ( "Forumstrings", sDirName, userHash, responseBodyArrayList );
            
            // copypaste
            iReturn += backupSerfTable ( "CopyPaste", sDirName, userHash, responseBodyArrayList );
            
            // datasets
            iReturn += backupSerfTable ( "Datasets", sDirName, userHash, responseBodyArrayList );
            
            // variables
            iReturn += backupSerfTable ( "Variables", sDirName, userHash, responseBodyArrayList );
            
            // backpacks
            iReturn += backupSerfTable ( "Backpacks", sDirName, userHash, responseBodyArrayList );
            
            // backpackstrings
            iReturn += backupSerfTable ( "Backpackstrings", sDirName, userHash, responseBodyArrayList );
            
            // history
            iReturn += backupSerfTable ( "History", sDirName, userHash, responseBodyArrayList );
            
            // itemindex
            iReturn += backupSerfTable ( "ItemIndex", sDirName, userHash, responseBodyArrayList );
            
            // items
            iReturn += backupSerfTable ( "Items", sDirName, userHash, responseBodyArrayList );
            
            // itempools
            iReturn += backupSerfTable ( "PoolIndex", sDirName, userHash, responseBodyArrayList );
            
            // pools
            iReturn += backupSerfTable ( "Pools", sDirName, userHash, responseBodyArrayList );
            
            // moduleindex
            iReturn += backupSerfTable ( "ModuleIndex", sDirName, userHash, responseBodyArrayList );
            
            // modules
            iReturn += backupSerfTable ( "Modules", sDirName, userHash, responseBodyArrayList );
            
            // modulestatus
            iReturn += backupSerfTable ( "ModuleStatus", sDirName, userHash, responseBodyArrayList );
            
            // moduleresults
            iReturn += backupSerfTable ( "ModuleResults", sDirName, userHash, responseBodyArrayList );
            
            // itemresults
            iReturn += backupSerfTable ( "ItemResults", sDirName, userHash, responseBodyArrayList );
            
            // itemstrings
            iReturn += backupSerfTable ( "Itemstrings", sDirName, userHash, responseBodyArrayList );
            
            // modulestrings
            iReturn += backupSerfTable ( "Modulestrings", sDirName, userHash, responseBodyArrayList );
            
            // itemresultstrings
            iReturn += backupSerfTable ( "ItemResultstrings", sDirName, userHash, responseBodyArrayList );
            
            // diagnoses
            iReturn += backupSerfTable ( "Diagnoses", sDirName, userHash, responseBodyArrayList );
            
            // diagnosticstrings
            iReturn += backupSerfTable ( "Diagnosticstrings", sDirName, userHash, responseBodyArrayList );
           
            // diagnosticresults
            iReturn += backupSerfTable ( "DiagnosticResults", sDirName, userHash, responseBodyArrayList );
            
            // portalindex
            iReturn += backupSerfTable ( "PortalIndex", sDirName, userHash, responseBodyArrayList );
                
            // These should be backed up before affinityindex and affinityproperties
            // affinityclusterindex
            iReturn += backupSerfTable ( "AffinityClusterIndex", sDirName, userHash, responseBodyArrayList );
            
            // affinityclusterproperties
            iReturn += backupSerfTable ( "AffinityClusterProperties", sDirName, userHash, responseBodyArrayList );
            
            // These should be backed up after affinityclusterindex and affinityclusterproperties
            // affinityindex
            iReturn += backupSerfTable ( "AffinityIndex", sDirName, userHash, responseBodyArrayList );
            
            // affinityproperties
            iReturn += backupSerfTable ( "AffinityProperties", sDirName, userHash, responseBodyArrayList );
            
            // affinitymembers
            iReturn += backupSerfTable ( "AffinityMembers", sDirName, userHash, responseBodyArrayList );
            
            // visits
            iReturn += backupSerfTable ( "Visits", sDirName, userHash, responseBodyArrayList );
            
            // portals
            iReturn += backupSerfTable ( "Portals", sDirName, userHash, responseBodyArrayList );
            
            // ticketofficeindex
            iReturn += backupSerfTable ( "TicketOfficeIndex", sDirName, userHash, responseBodyArrayList );
            
            // pendingregistrations
            iReturn += backupSerfTable ( "PendingRegistrations", sDirName, userHash, responseBodyArrayList );
            
            // pendingregistrationrequestvars
            iReturn += backupSerfTable ( "PendingRegistrationRequestVars", sDirName, userHash, responseBodyArrayList );
            
            // datasources
            iReturn += backupSerfTable ( "DataSources", sDirName, userHash, responseBodyArrayList );
            
            // These should be backed up before affinityprivileges, affinitystatus.
            // affinityrolesindex
            iReturn += backupSerfTable ( "AffinityRolesIndex", sDirName, userHash, responseBodyArrayList );
            
            // These should be backed up after affinityrolesindex.
            // affinityprivileges
            iReturn += backupSerfTable ( "AffinityPrivileges", sDirName, userHash, responseBodyArrayList );

            // affinitystatus
            iReturn += backupSerfTable ( "AffinityStatus", sDirName, userHash, responseBodyArrayList );
            
            // threadedforumindex
            iReturn += backupSerfTable ( "ThreadedForumIndex", sDirName, userHash, responseBodyArrayList );
            
            // threadedforumproperties
            iReturn += backupSerfTable ( "ThreadedForumProperties", sDirName, userHash, responseBodyArrayList );
            
            // threadedforummessages
            iReturn += backupSerfTable ( "ThreadedForumMessages", sDirName, userHash, responseBodyArrayList );
            
            // libraryindex
            iReturn += backupSerfTable ( "LibraryIndex", sDirName, userHash, responseBodyArrayList );
            
            // libraryproperties
            iReturn += backupSerfTable ( "LibraryProperties", sDirName, userHash, responseBodyArrayList );
            
            // librarypostings
            iReturn += backupSerfTable ( "LibraryPostings", sDirName, userHash, responseBodyArrayList );
            
            // ezineindex
            iReturn += backupSerfTable ( "EzineIndex", sDirName, userHash, responseBodyArrayList );
            
            // ezineproperties
            iReturn += backupSerfTable ( "EzineProperties", sDirName, userHash, responseBodyArrayList );
            
            // ezineissues
            iReturn += backupSerfTable ( "EzineIssues", sDirName, userHash, responseBodyArrayList );

            // moduleproperties
            iReturn += backupSerfTable ( "ModuleProperties", sDirName, userHash, responseBodyArrayList );

            // userproperties
            iReturn += backupSerfTable ( "UserProperties", sDirName, userHash, responseBodyArrayList );
            
            // communityindex
            iReturn += backupSerfTable ( "CommunityIndex", sDirName, userHash, responseBodyArrayList );
            
            // communityproperties
            iReturn += backupSerfTable ( "CommunityProperties", sDirName, userHash, responseBodyArrayList );
            
            // latesthits
            iReturn += backupSerfTable ( "LatestHits", sDirName, userHash, responseBodyArrayList );
            
            // forgottenpasswords
            iReturn += backupSerfTable ( "ForgottenPasswords", sDirName, userHash, responseBodyArrayList );
            
            // announcements
            iReturn += backupSerfTable ( "Announcements", sDirName, userHash, responseBodyArrayList );
            
            // administratorspanels
            iReturn += backupSerfTable ( "AdministratorsPanels", sDirName, userHash, responseBodyArrayList );
            
            // instructadminmenubars
            iReturn += backupSerfTable ( "InstructAdminMenuBars", sDirName, userHash, responseBodyArrayList );
            
            // automaticnotifications
            iReturn += backupSerfTable ( "AutomaticNotifications", sDirName, userHash, responseBodyArrayList );
            
            // profiles
            iReturn += backupSerfTable ( "Profiles", sDirName, userHash, responseBodyArrayList );

			// DemoRequests is copied only when either request hash has entries; otherwise that
			// table is skipped.
			if ( c.hashRequestsRoster.Count > 0 || c.hashRequestsJumpstartAuthor.Count > 0 )
			{
				// demorequests
				iReturn += backupSerfTable ( "DemoRequests", sDirName, userHash, responseBodyArrayList );
           }

			// Drop/recreate indexes
			ArrayList errorReportArrayList = new ArrayList ( );
			// Indexes are dropped and rebuilt after the table copies, which is why displayIndexes
			// says backups update them.
			doGutsOfDropIndexes ( errorReportArrayList, userHash, responseBodyArrayList );
			// Clearing discards the drop messages. The list is local and never added to iReturn,
			// so index problems do not change the backup's result.
			errorReportArrayList.Clear ( );
			doGutsOfCreateIndexes ( errorReportArrayList, userHash, responseBodyArrayList );

			String sSourceSpec;
			// Submitted files are copied only when file assignments are allowed, into a serfSubmit
			// subfolder of sDirName.
			if ( c.bAllowSubmitFileAssignments )
			{
				sSourceSpec = c.sSerfSubmitDirectory;
				iReturn += backupDirectory ( sSourceSpec, sDirName, "serfSubmit\\", userHash, responseBodyArrayList );
			}
			// Website uploads are copied only when c.bAllowWebsiteUploads is set.
			if ( c.bAllowWebsiteUploads )
			{
				iReturn += backupDirectory ( c.sSerfWebDirectory, sDirName, "serfweb\\", userHash, responseBodyArrayList );
			}
			// The library and ezine directories are copied on every backup, with no setting to
			// skip them.
			iReturn += backupDirectory ( c.sSerfLibraryDirectory, sDirName, "serflibrary\\", userHash, responseBodyArrayList );
			iReturn += backupDirectory ( c.sSerfEzineDirectory, sDirName, "serfezine\\", userHash, responseBodyArrayList );
			// The completion note is logged to the monitor table whatever the total is. The caller
			// decides pass or fail from the returned count.
			String sMessage = "Serf is all done making the backup.";
			AppendToSerfMonitorTable ( sMessage );
			return iReturn;
		}/* end makeSerfBackup */

		
		
	}/* end SystemRequest */
}/* end namespace */
