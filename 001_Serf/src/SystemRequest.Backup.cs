/*
 * Copies Serf data between the database and a backup folder, reporting progress both by writing
 * straight to the HTTP response and by appending HTML text to the caller's response body list. The
 * restore path hands a fixed sequence of table names, some gated by configuration, to
 * restoreSerfTable. It then drops and recreates indexes, restores file directories and text files,
 * reseeds identity columns and clears cached calendars, syllabi and styles. The backup path dumps
 * one table per call into a text file of padded "name: value" lines, with a blank line after each
 * row. A small helper appends progress lines to a debug log file.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;
using System.Web;
using System.Web.SessionState;

namespace Serf
{
	public partial class SystemRequest:Utility
	{

		/// <summary>
		/// The performSerfRestore method of the SystemRequest class restores all Serf tables, rebuilds the indexes,
		/// restores the Serf directories and text files, reseeds the identity columns and clears the syllabus caches.
		/// </summary> 
		public void performSerfRestore( string sDirectory, Hashtable userHash, ArrayList responseBodyArrayList ) 
		{
			// Tables are restored one at a time in this listed order, all from the same
			// sDirectory, and the userHash and response list are passed through so every step
			// reports into the same output. Any value a call returns is ignored here, so the
			// sequence goes on to the next table regardless.
			restoreSerfTable( "Users", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "States", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Courses", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Rooms", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Rosters", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "RosterIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "TeamTeaching", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Syllabi", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Events", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Calendars", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "CalendarIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "UserCalendars", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Records", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "StyleIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Styles", sDirectory, userHash, responseBodyArrayList );
			// The three translation tables are restored only when translations are activated in
			// the configuration held by c; with the flag off they are skipped entirely.
			if( c.bActivateTranslations ) 
			{
				restoreSerfTable( "TransIndex", sDirectory, userHash, responseBodyArrayList );
				restoreSerfTable( "Translations", sDirectory, userHash, responseBodyArrayList );
				restoreSerfTable("Transstrings", sDirectory, userHash, responseBodyArrayList );
			}
			restoreSerfTable( "ForumIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ForumMembers", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ForumContents", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Eventstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Answerstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "LongAnswerstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Commentstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Calendarstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "UserCalendarstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Stylestrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Forumstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "CopyPaste", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Datasets", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Variables", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Backpacks", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Backpackstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "History", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ItemIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Items", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "PoolIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Pools", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ModuleIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Modules", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ModuleStatus", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ModuleResults", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ItemResults", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Itemstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Modulestrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ItemResultstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Diagnoses", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Diagnosticstrings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "DiagnosticResults", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "PortalIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityClusterIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityClusterProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityMembers", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Visits", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Portals", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "TicketOfficeIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "PendingRegistrations", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "PendingRegistrationRequestVars", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "DataSources", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityRolesIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityPrivileges", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AffinityStatus", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ThreadedForumIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ThreadedForumProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ThreadedForumMessages", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "LibraryIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "LibraryProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "LibraryPostings", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "EzineIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "EzineProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "EzineIssues", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ModuleProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "UserProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "CommunityIndex", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "CommunityProperties", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "LatestHits", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "ForgottenPasswords", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Announcements", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AdministratorsPanels", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "InstructAdminMenuBars", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "AutomaticNotifications", sDirectory, userHash, responseBodyArrayList );
			restoreSerfTable( "Profiles", sDirectory, userHash, responseBodyArrayList );
			// DemoRequests is restored only when at least one of the two request hashes in c has
			// entries; when both are empty the table is not touched.
			if( c.hashRequestsRoster.Count  > 0 || c.hashRequestsJumpstartAuthor.Count > 0 ) 
			{
				restoreSerfTable( "DemoRequests", sDirectory, userHash, responseBodyArrayList );
			}
			// The same fresh list is passed to both index steps, so anything doGutsOfDropIndexes
			// puts in it is visible to doGutsOfCreateIndexes. The drop must run before the create,
			// and both run only after every table load above.
			ArrayList reindexTableArrayList = new ArrayList();
			doGutsOfDropIndexes( reindexTableArrayList, userHash, responseBodyArrayList );
			doGutsOfCreateIndexes( reindexTableArrayList, userHash, responseBodyArrayList );
			// Each restoreDirectory call pairs a target directory from c with a subfolder name,
			// given with a trailing backslash, that sits alongside the table backups under
			// sDirectory.
			restoreDirectory( sDirectory, c.sSerfLibraryDirectory, "serflibrary\\", userHash, responseBodyArrayList );
			restoreDirectory( sDirectory, c.sSerfEzineDirectory, "serfezine\\", userHash, responseBodyArrayList );
			restoreSerfTextFiles( sDirectory, userHash, responseBodyArrayList );
			string sSerfSubmitDirectory;
			// The submit and web directories are restored only when their features are enabled;
			// sSerfSubmitDirectory is assigned and used only inside its branch.
			if( c.bAllowSubmitFileAssignments ) 
			{
				sSerfSubmitDirectory = c.sSerfSubmitDirectory;
				restoreDirectory( sDirectory, sSerfSubmitDirectory, "serfSubmit\\", userHash, responseBodyArrayList );
			}
			if( c.bAllowWebsiteUploads ) 
			{
				restoreDirectory( sDirectory, c.sSerfWebDirectory, "serfweb\\", userHash, responseBodyArrayList );
			}

			// reseed any IDENTITYs if necessary
			// ================================
			Tables Tables = new Tables();
			// Identity reseeding runs after all table loads. Each error string it returns is
			// appended to the response body as its own HTML line, and an empty list adds nothing.
			ArrayList identityErrorArrayList = Tables.seedGlobalColumnIdentities( userHash );
			if( identityErrorArrayList.Count > 0 ) 
			{
				int i;
				for( i=0; i<identityErrorArrayList.Count; i++ ) 
				{
					AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ( string )identityErrorArrayList[ i ], true, 
						responseBodyArrayList );		
				}
			}
			// signal to rebuild Syllabus caches by removing all from cache
			// ============================================================
			Syllabus Syllabus = new Syllabus();
			// This is the final step, run after every table, directory and text file has been
			// restored.
			Syllabus.removeAllCalendarsAndSyllabiAndStylesFromCache( true, userHash, responseBodyArrayList );
		}


		/// <summary>
		/// The backupSerfTable method attempts to back up the table designated by the
		/// sTableName; if it fails, it returns 1; if success, it returns a 0;
		/// </summary> 
		public int backupSerfTable( string sTableName, string sDirectory, Hashtable userHash, ArrayList responseBodyArrayList ) 
		{
			// The response is taken from userHash under the key HttpResponse, so the caller must
			// have stored it there. Every Write and Flush below sends progress to the browser at
			// once rather than when the page finishes.
			HttpResponse Response = ( HttpResponse )userHash[ "HttpResponse" ];

			// outerJavaDate marks when the last progress dot was sent; the row loop compares it
			// with a fresh JavaDate to decide when to send another.
			JavaDate outerJavaDate = new JavaDate();
			string sMessageText = "";
			string sMessage = "<p>Serf is backing up the " + sTableName + " table; please wait . . . ";
			Response.Write( sMessage );
			Response.Flush();

			int iDataType = -1;
			// The table name is bracket-quoted with any closing bracket doubled, so a name such as
			// A]B becomes [A]]B] and stays one identifier. For example, Users gives Select * from
			// [Users] order by UserID.
			string sSqlStringCommand = "Select * from [" + sTableName.Replace( "]", "]]" ) + "]";
			// Tables named in this chain get an ORDER BY on a key column, so their rows are
			// written in a repeatable order. Any other table, such as States or Records, is read
			// with no ORDER BY, and its rows come back in whatever order the server chooses.
			if( sTableName.CompareTo( "Users" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserID"; 
			}
			else if( sTableName.CompareTo( "Courses" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by CourseID"; 
			}
			else if( sTableName.CompareTo( "Rooms" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by RoomID"; 
			}
			else if( sTableName.CompareTo( "RosterIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by RosterID"; 
			}
			else if( sTableName.CompareTo( "Syllabi" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by SyllabusID"; 
			}
			else if( sTableName.CompareTo( "Events" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by EventID"; 
			}
			else if( sTableName.CompareTo( "Calendars" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by DateID"; 
			}
			else if( sTableName.CompareTo( "CalendarIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by CalendarID"; 
			}
			else if( sTableName.CompareTo( "UserCalendars" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by DateID"; 
			}
			else if( sTableName.CompareTo( "StyleIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by StyleID"; 
			}
			else if( sTableName.CompareTo( "ForumIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ForumID"; 
			}
			else if( sTableName.CompareTo( "ForumMembers" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ForumID"; 
			}
			else if( sTableName.CompareTo( "ForumContents" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ForumID"; 
			}
			else if( sTableName.CompareTo( "ItemIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ItemID"; 
			}
			else if( sTableName.CompareTo( "Items" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ItemID"; 
			}
			else if( sTableName.CompareTo( "PoolIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by PoolID"; 
			}
			else if( sTableName.CompareTo( "Pools" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by PoolID"; 
			}
			else if( sTableName.CompareTo( "ModuleIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ModuleID"; 
			}
			else if( sTableName.CompareTo( "Modules" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ModuleID"; 
			}
			else if( sTableName.CompareTo( "ModuleStatus" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserID"; 
			}
			else if( sTableName.CompareTo( "ModuleResults" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserID"; 
			}
			else if( sTableName.CompareTo( "ItemResults" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserID"; 
			}
			else if( sTableName.CompareTo( "PortalIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by PortalID"; 
			}
			else if( sTableName.CompareTo( "AffinityClusterIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityClusterID"; 
			}
			else if( sTableName.CompareTo( "AffinityClusterProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityClusterPropertyID"; 
			}
			else if( sTableName.CompareTo( "AffinityIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityID"; 
			}
			else if( sTableName.CompareTo( "AffinityProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityPropertyID"; 
			}
			else if( sTableName.CompareTo( "AffinityMembers" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityMemberID"; 
			}
			else if( sTableName.CompareTo( "Visits" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by VisitID"; 
			}
			else if( sTableName.CompareTo( "Portals" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by PortalID"; 
			}
			else if( sTableName.CompareTo( "TicketOfficeIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by TicketOfficeID"; 
			}
			else if( sTableName.CompareTo( "PendingRegistrations" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by PendingRegistrationID"; 
			}
			else if( sTableName.CompareTo( "PendingRegistrationRequestVars" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by PendingRegistrationID"; 
			}
			else if( sTableName.CompareTo( "DataSources" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by DataSourceID"; 
			}	
			else if( sTableName.CompareTo( "AffinityRolesIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityRoleID"; 
			}	
			else if( sTableName.CompareTo( "AffinityPrivileges" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityPrivilegeID"; 
			}	
			else if( sTableName.CompareTo( "AffinityStatus" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AffinityStatusID"; 
			}	
			else if( sTableName.CompareTo( "ThreadedForumIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ThreadedForumID"; 
			}	
			else if( sTableName.CompareTo( "ThreadedForumProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ThreadedForumID"; 
			}	
			else if( sTableName.CompareTo( "ThreadedForumMessages" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ThreadedForumID"; 
			}	
			else if( sTableName.CompareTo( "LibraryIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by LibraryID"; 
			}	
			else if( sTableName.CompareTo( "LibraryProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by LibraryPropertyID"; 
			}	
			else if( sTableName.CompareTo( "LibraryPostings" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by PostID"; 
			}	
			else if( sTableName.CompareTo( "EzineIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by EzineID"; 
			}	
			else if( sTableName.CompareTo( "EzineProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by EzinePropertyID"; 
			}	
			else if( sTableName.CompareTo( "EzineIssues" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by IssueID"; 
			}	
			else if( sTableName.CompareTo( "ModuleProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ModulePropertyID"; 
			}	
			else if( sTableName.CompareTo( "UserProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserPropertyID"; 
			}	
			else if( sTableName.CompareTo( "CommunityIndex" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by CommunityID"; 
			}	
			else if( sTableName.CompareTo( "CommunityProperties" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by CommunityPropertyID"; 
			}	
			else if( sTableName.CompareTo( "LatestHits" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by LatestHitID"; 
			}
			else if( sTableName.CompareTo( "ForgottenPasswords" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by ForgottenPasswordID"; 
			}	
			else if( sTableName.CompareTo( "Announcements" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by AnnouncementID"; 
			}
			else if( sTableName.CompareTo( "AdministratorsPanels" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserID"; 
			}
			else if( sTableName.CompareTo( "InstructAdminMenuBars" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserID"; 
			}
			else if( sTableName.CompareTo( "Profiles" ) == 0 ) 
			{ 
				sSqlStringCommand += " order by UserID"; 
			}

			SqlDataReader myDataReader = SubmitSqlExecuteReader( sSqlStringCommand, true, userHash );
			// A null reader counts as failure. The message goes to the response body, the browser
			// and the event log, and the method returns 1 before any backup file is touched.
			if( myDataReader == null ) 
			{
				sMessageText = "<p>Could not backup the " + sTableName + " table because it returned no data.";
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sMessageText, true, responseBodyArrayList );
				Response.Write( sMessageText );
				Response.Flush();
				// write message to the Event Log
				WriteMessageToEventLog( "Serf", "Application", sMessageText, EventLogEntryType.Error, 
					c.EVENT_LOG_backup_error );
				return 1;
			}

			// must delete .bak file before opening FileStream, since FileStream will always create a
			// new file if non exists; if an old one exists, it will write new data on top of possibly 
			// longer bulk of old one
			// ---------------------------------------------------------------------------------------
			string sTableBackupFile = sDirectory + sTableName + ".bak";
			// The path is plain concatenation, so sDirectory must end with a separator; for
			// example, C:\backup\ and Users give C:\backup\Users.bak. Besides the reason above,
			// FileMode.CreateNew throws when the file already exists, so without this delete every
			// repeat backup would land in the catch below.
			FileInfo myFileInfo = new FileInfo( sTableBackupFile );
			if( myFileInfo.Exists ) 
			{
				myFileInfo.Delete();
			}
			FileStream myFileStream;
			StreamWriter myStreamWriter;
			try 
			{
				// Opening the stream and the writer together means a failure in either is reported
				// as being unable to create the file, and the method returns 1.
				myFileStream = new FileStream( sTableBackupFile, FileMode.CreateNew );
				myStreamWriter = new StreamWriter( myFileStream );
			}
			catch 
			{
				sMessageText = "<p>Could not create the file named " + sTableBackupFile + 
					"to back up the " + sTableName + " table.";
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sMessageText, true, responseBodyArrayList );
				Response.Write( sMessageText );
				Response.Flush();
				// write message to the Event Log
				WriteMessageToEventLog( "Serf", "Application", sMessageText, EventLogEntryType.Error, 
					c.EVENT_LOG_backup_error );
				return 1;
			}

			// begin back up process
			// =====================
			char myChar;
			int i;
			int j;
			// Column metadata is gathered once, before any row is read: the names in order, the
			// longest name length used for padding, and a type code for each column.
			int iFieldCount = myDataReader.FieldCount;
			ArrayList myFieldNameArrayList = new ArrayList( 32 );
			ArrayList fieldDataTypeArrayList = new ArrayList( 32 );
			string sFieldName = "";
			int  iFieldLengthMax = 0;
			// Column positions are counted from 1 in this loop and shifted to 0 for each reader
			// call.
			for( i=1; i <= iFieldCount; i++ ) 
			{
				sFieldName = myDataReader.GetName( i-1 );
				myFieldNameArrayList.Add( sFieldName );
				if( sFieldName.Length > iFieldLengthMax ) 
				{
					iFieldLengthMax = sFieldName.Length;
				}
				System.Type dataType = myDataReader.GetFieldType( i-1 );
				// The type code is 32 for Int32 columns, 16 for Int16 and 12 for every other type,
				// and it picks the reader call used for each value below, with code 12 read
				// through GetString. The match uses the lowercased full type name, so System.Int32
				// is compared as system.int32.
				int iDataTypeLong = 12;
				if( dataType.ToString().ToLower().Equals( "system.int16" ) ) 
				{
					iDataTypeLong = 16;
				}
				else if( dataType.ToString().ToLower().Equals( "system.int32" ) ) 
				{
					iDataTypeLong = 32;
				}
				fieldDataTypeArrayList.Add( iDataTypeLong );
			}
			try 
			{
				// The file opens with one header line naming the table and its column count, for
				// example "Serf backup of the Table named Rooms; number of columns: 4", ended by
				// CR LF. Like every later value, it is written one character at a time.
				sMessage = "Serf backup of the Table named " + sTableName + "; number of columns: " + iFieldCount;
				int len = sMessage.Length;
				j = 0;
				int i16;
				int i32;
				i32 = -1;
				i16 = -1;
				for( j=0; j<len; j++ ) 
				{
					myChar = sMessage[ j ];
					myStreamWriter.Write( myChar );
				}
				myStreamWriter.Write( '\r' );
				myStreamWriter.Write( '\n' );
				string s;
				// Each row is written as one line per column followed by an empty line, so a blank
				// line marks the end of a row.
				while( myDataReader.Read() ) 
				{
					JavaDate innerJavaDate = new JavaDate();
					// When the getTime difference since the last dot exceeds 3000, a dot is sent
					// to the browser and the timer is reset. This gives a visible heartbeat on
					// long tables without writing a dot for every row.
					long br = innerJavaDate.getTime() - outerJavaDate.getTime();
					if( br > 3000 ) {
						s = ". ";
						Response.Write( s );
						Response.Flush();
						outerJavaDate = innerJavaDate;
					}
					for( i=1; i <= iFieldCount; i++ ) 
					{
						s = ( string )myFieldNameArrayList[ i-1 ];
						len = s.Length;
						// Names are right-aligned by padding them with leading spaces up to the
						// longest name. With a longest name of 10 characters, UserID (6) gets 4
						// spaces, then UserID, a colon and a space before its value.
						for( j=len; j<iFieldLengthMax; j++ ) 
						{
							myStreamWriter.Write( ' ' );
						}
						j=0;
						for( j=0; j<len; j++ ) 
						{
							myChar = s[ j ];
							myStreamWriter.Write( myChar );
						}
						myStreamWriter.Write( ':' );
						myStreamWriter.Write( ' ' );
						iDataType = ( int )fieldDataTypeArrayList[ i-1 ];
						// A DBNull value is written as an empty string, so in the file a NULL
						// column looks the same as an empty string.
						if( myDataReader[ i-1 ] == System.DBNull.Value ) 
						{
							s = "";
						}
						else if( iDataType == 12 ) 
						{
							s = myDataReader.GetString( i-1 );
						}
						else if( iDataType == 16 ) 
						{
							i16 = myDataReader.GetInt16( i-1 );
							s = i16.ToString();
						}
						else 
						{
							i32 = myDataReader.GetInt32( i-1 );
							s = i32.ToString();
						}
						// This check turns a null string read into an empty one, so the Length
						// call below always has a string to measure.
						if( s == null ) 
						{
							s = "";
						}
						len = s.Length;
						j=0;
						// Carriage returns and line feeds inside a value are replaced with the
						// six-character markers ~~CR~~ and ~~LF~~, so every value stays on its own
						// line. For example, the text a, CR, LF, b is written as a~~CR~~~~LF~~b.
						// Other characters, including any tilde already in the data, are written
						// unchanged.
						for( j=0; j<len; j++ ) 
						{
							myChar = s[ j ];
							if( myChar =='\r' ) 
							{
								myStreamWriter.Write( '~' );
								myStreamWriter.Write( '~' );
								myStreamWriter.Write( 'C' );
								myStreamWriter.Write( 'R' );
								myStreamWriter.Write( '~' );
								myStreamWriter.Write( '~' );
							}
							else if( myChar =='\n' ) 
							{
								myStreamWriter.Write( '~' );
								myStreamWriter.Write( '~' );
								myStreamWriter.Write( 'L' );
								myStreamWriter.Write( 'F' );
								myStreamWriter.Write( '~' );
								myStreamWriter.Write( '~' );
							}
							else 
							{
								myStreamWriter.Write( myChar );
							}
						}

						// Each column line ends with CR LF, and the extra CR LF after the column
						// loop produces the blank line that separates rows.
						myStreamWriter.Write( '\r' );
						myStreamWriter.Write( '\n' );
					}
					myStreamWriter.Write( '\r' );
					myStreamWriter.Write( '\n' );
				}

				// The reader and writer are closed only after the last row; closing the writer
				// flushes its buffered text into the .bak file.
				myDataReader.Close();
				myStreamWriter.Close();
			}
			catch( System.Exception err ) 
			{
				// Any exception while writing ends the backup with a return of 1. The message
				// carries the exception's full text, and the partly written file is left in place.
				sMessage = " ERROR: An error occured when Serf backed up the " + sTableName + 
					" table into " + sTableBackupFile + ". The error message is: " + err;
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
				Response.Write( sMessage );
				Response.Flush();
				// write message to the Event Log
				WriteMessageToEventLog( "Serf", "Application", sMessage, EventLogEntryType.Error, 
					c.EVENT_LOG_backup_error );
				return 1;
			}
			// Success is reported the same three ways as failure, but it is logged as Information
			// with the success event id, and the method returns 0.
			sMessage = " Serf backed up the " + sTableName + " table into " + sTableBackupFile + ".";
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
			Response.Write( sMessage );
			Response.Flush();
			// write message to the Event Log
			WriteMessageToEventLog( "Serf", "Application", sMessage, EventLogEntryType.Information, 
				c.EVENT_LOG_backup_success );
			return 0;
		}


		/// <summary>
		/// The writeBackupLogMessage method writes a line to a log file named backuplog.txt; it helps track the progress
		/// of the backup and restore operations.
		/// </summary>
		public void writeBackupLogMessage( string sMessage ) 
		{
			// The log lives in the debug directory held by c. AppendText creates the file if it is
			// missing and otherwise adds to its end, and WriteLine ends each message with a
			// newline.
			string sLogFile = c.sSerfDebugDirectory + "backuplog.txt";
			FileInfo myFileInfo = null;
			try 
			{
				myFileInfo = new FileInfo( sLogFile );
				StreamWriter myStreamWriter = myFileInfo.AppendText();
				myStreamWriter.WriteLine( sMessage );
				myStreamWriter.Close();
			}
			catch 
			{
				// A failure to open or write the log is caught here and only noted in the monitor
				// table rather than thrown to the caller.
				AppendToSerfMonitorTable( "Could not create or write to backuplog file" );
			}
		}
	}
}
