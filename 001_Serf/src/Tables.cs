/*
 * Builds and maintains the SQL Server schema Serf stores its data in. It creates each required
 * table from a fixed create statement and reports which tables are missing. It also seeds a first
 * administrator when the Users table is new, loads a default visual style, records the highest ID
 * already used in each table with a global ID column, and appends columns that older databases
 * lack. All database work goes through inherited SQL helpers, and progress and error text goes to
 * the Serf monitor through AppendToSerfMonitorTable. create makes the tables in a fixed order,
 * loads the default style as soon as the style tables exist, and reads the ID maxima last.
 * Existence is tested by looking the table name up in INFORMATION_SCHEMA.TABLES, so rerunning
 * these methods leaves existing tables in place.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.IO;

namespace Serf {
	/// <summary>
	/// Used exclusively by the NewtablesPage class.  Performs database maintenance.  Verifies that
	/// required tables for Serf data storage have been created.  Triggers creation of missing
	/// tables, if requested.  Creates initial system administrator, if Users table was created.
	/// Updates records to conform to the current structure of Serf's database, if necessary.
	/// 
	/// If you are a class developer, you should have a look at the class-level comment in the 
	/// DefaultPage class.
	/// </summary>
	public class Tables : Utility {


	/******************************************************************
	/* PUBLIC METHODS
	 ******************************************************************/

	/// <summary>Manages the creation of missing tables in Serf's database
	/// </summary>
	public Tables() {

	}	// constructor



	/// <summary>Creates all of the tables utilized in Serf's database
	/// </summary>	
	public void create(System.Collections.Hashtable userHash,
		System.Collections.ArrayList responseBodyArrayList) {

			/* Create tables to handle session management and access control */

			/* States holds state information, so that behavior can be predicted */
			createTable("States", false, userHash, responseBodyArrayList);

			/* Courses holds course information and links courses up to rosters, syllabi, and
				calendars */
			createTable("Courses", false, userHash, responseBodyArrayList);

			/* Rooms holds room information */
			createTable("Rooms", false, userHash, responseBodyArrayList);

			/* Rosters holds student lists and user list owners; permissions management occurs here */
			createTable("Rosters", false, userHash, responseBodyArrayList);
			// create passes false for bRecreating on every createTable call. Each new table
			// therefore gets a "created" message and each existing one an "already exists"
			// message; nothing is dropped. A run over a complete database only produces those
			// messages and lets LoadSerfDefaultStyle add absent style parameters, subject to its
			// gating. RosterIndex is keyed by RosterID while Rosters has no key, so one RosterID
			// may appear in many Rosters rows.
			createTable("RosterIndex", false, userHash, responseBodyArrayList);

			/* TeamTeaching holds alternate CourseIDs for instructors who share a class */
			createTable("TeamTeaching", false, userHash, responseBodyArrayList);

			/* Syllabi holds owners of syllabi (aka coverpages) */
			createTable("Syllabi", false, userHash, responseBodyArrayList);

			/* Events holds learning events, where actual information is displayed to users */
			createTable("Events", false, userHash, responseBodyArrayList);

			/* Calendars holds scheduled dates for the course calendar */
			createTable("Calendars", false, userHash, responseBodyArrayList);

			/* Index holds title and owner information for instructor-generated calendars */
			createTable("CalendarIndex", false, userHash, responseBodyArrayList);

			/* UserCalendars holds user-created calendar entries, for use in any or all courses */
			createTable("UserCalendars", false, userHash, responseBodyArrayList);

			/* Records hold test answers */
			createTable("Records", false, userHash, responseBodyArrayList);

			/* Styles link StyleIDs to parameter names, and contain the settings for visual displays */
			createTable("StyleIndex", false, userHash, responseBodyArrayList);
			// Styles is created after StyleIndex and right before the LoadSerfDefaultStyle call,
			// which selects from StyleIndex and inserts into Styles; that call must stay after
			// both createTable calls. Styles has no key, so one row per StyleID and Parameter is
			// kept only by the existence check in LoadDefaultStyleParm.
			createTable("Styles", false, userHash, responseBodyArrayList);

			/* Load the default style, if it does not exist */
			LoadSerfDefaultStyle(false, userHash, responseBodyArrayList);


			/* Create tables to handle discussions */
			createTable("ForumIndex", false, userHash, responseBodyArrayList);
			// ForumMembers pairs a ForumID with a Member and an AccessCode. Like ForumContents it
			// declares no key, so the database itself does not reject duplicate rows.
			createTable("ForumMembers", false, userHash, responseBodyArrayList);
			// ForumContents rows have no key column of their own; they carry ForumID, TopicID and
			// ResponseID, the same three columns that Forumstrings uses beside its Segment number.
			createTable("ForumContents", false, userHash, responseBodyArrayList);


			/* Create tables to handle text strings of unlimited length */

			/* Eventstrings holds event strings, such as opt or blank texts */
			createTable("Eventstrings", false, userHash, responseBodyArrayList);

			/* Answerstrings holds the answers students submit (e.g., "True", "False", etc.) */
			createTable("Answerstrings", false, userHash, responseBodyArrayList);

			/* LongAnswerstrings holds the comments students submit */
			createTable("LongAnswerstrings", false, userHash, responseBodyArrayList);

			/* Commentstrings holds the comments sent back with feedback */
			createTable("Commentstrings", false, userHash, responseBodyArrayList);

			/* Calendarstrings hold text Length > 255 from calendar entries */
			createTable("Calendarstrings", false, userHash, responseBodyArrayList);
			// UserCalendarstrings identifies its rows by UserID and DateTime rather than by
			// DateID, in the same way Calendarstrings uses CalendarID and DateTime. Each row holds
			// one Text piece of at most 255 characters with its Segment number.
			createTable("UserCalendarstrings", false, userHash, responseBodyArrayList);

			/* Stylestrings holds text Length > 255 from style parameter Values */
			createTable("Stylestrings", false, userHash, responseBodyArrayList);


			/* Forumstrings hold text Length > 255 from discussions */
			createTable("Forumstrings", false, userHash, responseBodyArrayList);


			/* Create tables to handle syllabus copy-paste operations */
			createTable("CopyPaste", false, userHash, responseBodyArrayList);


			/* Create tables to handle item exchanges with statistical applications */

			/* Datasets holds the dataset collections for each user */
         createTable("Datasets", false, userHash, responseBodyArrayList);

			/* Variables holds the variables in each dataset */
         createTable("Variables", false, userHash, responseBodyArrayList);

			/* Exports hold the data Serf gives to statistical applications */
			createTable("Backpacks", false, userHash, responseBodyArrayList);
			// Backpackstrings has the same UserID, DatasetID and VarID columns as Backpacks plus a
			// Segment number, and each row's Text is limited to 255 characters like the Content
			// column of Backpacks.
			createTable("Backpackstrings", false, userHash, responseBodyArrayList);

			/* History holds login information, etc. */
			createTable("History", false, userHash, responseBodyArrayList);

			/* Translations align English to its target language, or English to/from another language. */
			createTable("TransIndex", false, userHash, responseBodyArrayList);
			// TransIndex, Translations and Transstrings are created here during a full setup.
			// SeeIfAllSerfTablesExist can also create them by itself when every earlier table is
			// present, so an older database can gain them without a Create Tables run.
			createTable("Translations", false, userHash, responseBodyArrayList);
			createTable("Transstrings", false, userHash, responseBodyArrayList);


			/* Create tables to handle learning modules with non-syllabus assessment capability */

			/* Items holds questions, directions, texts and general items that may be assessed */
			createTable("ItemIndex", false, userHash, responseBodyArrayList);
			// Items has no key, so one ItemID may own many rows, each with its own Parameter,
			// Position and Shuffle values. ItemIndex just above holds the single keyed title row
			// for each ItemID.
			createTable("Items", false, userHash, responseBodyArrayList);

			/* Pools holds collections of items, with distinct randomization techniques for each collection */
			createTable("PoolIndex", false, userHash, responseBodyArrayList);
			// Pools links a PoolID to ItemIDs with a Position, Weight, TimeLimit and CommentBox
			// flag. PoolIndex above holds the one keyed title row for each PoolID.
			createTable("Pools", false, userHash, responseBodyArrayList);

			/* Modules holds details about learning modules */
			createTable("ModuleIndex", false, userHash, responseBodyArrayList);
			// Modules rows carry ModuleID and Section but no key, so several rows may share a
			// ModuleID. ModuleIndex keeps one keyed row per ModuleID.
			createTable("Modules", false, userHash, responseBodyArrayList);

			/* ModuleStatus holds status information about a student's module-presentation status */
			createTable("ModuleStatus", false, userHash, responseBodyArrayList);

			/* ItemResults holds item results */
			createTable("ModuleResults", false, userHash, responseBodyArrayList);
			// ItemResults and ModuleResults declare no key; rows differ only in their combination
			// of user, item or module, section, retry, round, course, syllabus and event columns
			// and their DateTime.
			createTable("ItemResults", false, userHash, responseBodyArrayList);

			/* Itemstrings holds unlimited-length item parameters */
			createTable("Itemstrings", false, userHash, responseBodyArrayList);

			/* Modulestrings holds unlimited-length module parameters */
			createTable("Modulestrings", false, userHash, responseBodyArrayList);

			/* ItemResultstrings holds unlimited-length item results */
			createTable("ItemResultstrings", false, userHash, responseBodyArrayList);


			/* Create tables to handle learning modules with diagnostic capability */

			/* Diagnoses holds the title, etc set for a diagnostic */
			createTable("Diagnoses", false, userHash, responseBodyArrayList);

			/* Diagnosticstrings holds the Header and Footer  strings for the diagnostic */
			createTable("Diagnosticstrings", false, userHash, responseBodyArrayList);

			/* DiagnosticResults holds Diagnostic results */
			createTable("DiagnosticResults", false, userHash, responseBodyArrayList);

			/* DemoRequests holds requests for demonstrations */
			createTable("DemoRequests", false, userHash, responseBodyArrayList);


			/* Build tables that reflect affinity clusters */
			createTable("PortalIndex", false, userHash, responseBodyArrayList);

			/* create the indexing tables for affinity cluster properties */
			createTable("AffinityClusterIndex", false, userHash, responseBodyArrayList);

			/* create the properties tables for affinity cluster properties */
			createTable("AffinityClusterProperties", false, userHash, responseBodyArrayList);


			/* create the indexing tables for affinity properties */
			createTable("AffinityIndex", false, userHash, responseBodyArrayList);

			/* create the properties tables for affinity properties */
			createTable("AffinityProperties", false, userHash, responseBodyArrayList);

			/* create the tables to determine who belongs in an affinity */
			createTable("AffinityMembers", false, userHash, responseBodyArrayList);


			/* Build the portal authentication tables */
			createTable("Visits", false, userHash, responseBodyArrayList);
			// Visits is created before Portals. Visits stores PortalID as smallint while
			// PortalIndex stores it as int, so only PortalIDs up to 32767 fit in a Visits row.
			createTable("Portals", false, userHash, responseBodyArrayList);


			/* create the indexing tables for ticket office service properties */
			createTable("TicketOfficeIndex", false, userHash, responseBodyArrayList);

			/* create the tables to handle holding new user requests until the pass key comes back in */
			createTable("PendingRegistrations", false, userHash, responseBodyArrayList);
			// PendingRegistrationRequestVars keeps name and value pairs per PendingRegistrationID,
			// with Value up to 8000 characters, the widest fixed varchar length SQL Server
			// accepts.
			createTable("PendingRegistrationRequestVars", false, userHash, responseBodyArrayList);


			/* create the tables for affinity cluster schemes, roles, members, privileges, and settings */
			createTable("DataSources", false, userHash, responseBodyArrayList);
			// The affinity role, privilege and status tables are each keyed by their own ID
			// column. seedGlobalColumnIdentities reads the maximum of each of those keys once
			// creation has finished.
			createTable("AffinityRolesIndex", false, userHash, responseBodyArrayList);
			createTable("AffinityPrivileges", false, userHash, responseBodyArrayList);
			createTable("AffinityStatus", false, userHash, responseBodyArrayList);

			/* create the indexing tables for Threaded Forum properties */
			createTable("ThreadedForumIndex", false, userHash, responseBodyArrayList);

			/* create the properties tables for Threaded Forum properties */
			createTable("ThreadedForumProperties", false, userHash, responseBodyArrayList);

			/* create the message tables for Threaded Forum messages */
			createTable("ThreadedForumMessages", false, userHash, responseBodyArrayList);

			/* create the indexing tables for Library storage properties */
			createTable("LibraryIndex", false, userHash, responseBodyArrayList);

			/* create the properties tables for Library properties */
			createTable("LibraryProperties", false, userHash, responseBodyArrayList);

			/* create the asset tables for Library postings */
			createTable("LibraryPostings", false, userHash, responseBodyArrayList);

			/* create the indexing tables for e-zine properties */
			createTable("EzineIndex", false, userHash, responseBodyArrayList);

			/* create the properties tables for e-zine properties */
			createTable("EzineProperties", false, userHash, responseBodyArrayList);

			/* create the asset tables for e-zine issues */
			createTable("EzineIssues", false, userHash, responseBodyArrayList);

			/* create the tables for Module-Affinity properties */
			createTable("ModuleProperties", false, userHash, responseBodyArrayList);

			/* create the tables for users to change Module-Affinity properties */
			createTable("UserProperties", false, userHash, responseBodyArrayList);

			/* create the indexing tables to manage communities */
			createTable("CommunityIndex", false, userHash, responseBodyArrayList);

			/* create the properties tables to manage communities */
			createTable("CommunityProperties", false, userHash, responseBodyArrayList);

			/* create the tables for simple changable top-10 lists or any item */
			createTable("LatestHits", false, userHash, responseBodyArrayList);

			/* create the temporary tables that provide assistance for resetting forgotten passwords */

			createTable("ForgottenPasswords", false, userHash, responseBodyArrayList);

			/* create the tables that announce messages at login and/or direct traffic at the logon page */
			createTable("Announcements", false, userHash, responseBodyArrayList);

			createTable("AdministratorsPanels", false, userHash, responseBodyArrayList);
			createTable("InstructAdminMenuBars", false, userHash, responseBodyArrayList);

			/* create a table for enabling and disabling automatic notifications */

			createTable("AutomaticNotifications", false, userHash, responseBodyArrayList);
			// Profiles and Announcements declare varchar(max) columns, so the server must accept
			// that type for these two create statements to succeed.
			createTable("Profiles",false,userHash, responseBodyArrayList);

			/* Users references user information and access control lists */
			createTable("Users", false, userHash, responseBodyArrayList);

			/* record the identities of well-known tables */
			Tables thisTable = new Tables();

			/* check to see that all of the specified identities in Serf's crucial tables are indeed
				stored in the database; Serf sometimes pre-allocates rows, and if something goes
				wrong in a post allocation, and the database has not been refreshed, Serf allocates a
				new row and has no way by normal operations to rid itself of the pre-allocation */
			System.Collections.ArrayList ArrayList = thisTable.seedGlobalColumnIdentities(userHash);
			// Users is created last. For an existing Users table, createSerfTable's log-on hint
			// therefore comes after every other table message; for a new one, the SerfAdmin
			// messages do. The ID scan then runs on a separate Tables instance after every create
			// attempt, so a table it reports missing is one that still could not be made.
			if(ArrayList.Count > 0) {
				// The returned strings are appended in list order, two per missing table: first
				// the "does not exist" line, then the instruction to click Create Tables.
				for(int ii = 0; ii < (ArrayList.Count); ii++) {
					AppendToSerfMonitorTable((string) ArrayList[ii]);
				}
			}
	} // create



	/// <summary>Checks for the presence of the tables that Serf requires to operate.
	/// Adds missing tables, if requested.  Does not destroy or damage any existing tables.</summary>	
	public int SeeIfAllSerfTablesExist(System.Collections.Hashtable userHash,
		System.Collections.ArrayList responseBodyArrayList) {

			// iReturnCode sums the 0 or 1 returned by each seeIfTableExists call, so the result is
			// the number of tables found missing and not created. For example, with only Rooms and
			// History absent the method returns 2, and because the count is then nonzero it does
			// not try to create any of the final four tables.
			int iReturnCode = 0;
			// errorArrayList collects two explanatory strings per missing table from
			// seeIfTableExists. It is local to this call and is not returned, so callers see only
			// the count.
			System.Collections.ArrayList errorArrayList = new System.Collections.ArrayList(8);

			/* Create tables to handle session management and access control */

			/* States holds the states the outside world may not change (such as submitting quiz results) */
			iReturnCode += seeIfTableExists("States", false, errorArrayList, userHash, responseBodyArrayList);

			/* Courses holds course information and links courses up to rosters, syllabi, and
				calendars */
			iReturnCode += seeIfTableExists("Courses", false, errorArrayList, userHash, responseBodyArrayList);

			/* Rooms holds room information */
			iReturnCode += seeIfTableExists("Rooms", false, errorArrayList, userHash, responseBodyArrayList);

			/* Rosters holds student lists and user list owners */
			iReturnCode += seeIfTableExists("Rosters", false, errorArrayList, userHash, responseBodyArrayList);
			// Most checks pass false for bCreateIfNotExisting, so a missing table is only counted
			// and described; creating these is left to the create method.
			iReturnCode += seeIfTableExists("RosterIndex", false, errorArrayList, userHash, responseBodyArrayList);

			/* TeamTeaching holds alternate CourseIDs for instructors who share a class */
			iReturnCode += seeIfTableExists("TeamTeaching", false, errorArrayList, userHash, responseBodyArrayList);

			/* Syllabi holds owners of syllabi (aka coverpages) */
			iReturnCode += seeIfTableExists("Syllabi", false, errorArrayList, userHash, responseBodyArrayList);

			/* Events holds learning events, where actual information is displayed to users */
			iReturnCode += seeIfTableExists("Events", false, errorArrayList, userHash, responseBodyArrayList);

			/* Calendars holds scheduled dates for the course calendar */
			iReturnCode += seeIfTableExists("Calendars", false, errorArrayList, userHash, responseBodyArrayList);

			/* Index holds title and owner information for instructor-generated calendars */
			iReturnCode += seeIfTableExists("CalendarIndex", false, errorArrayList, userHash, responseBodyArrayList);

			/* UserCalendars holds user-created calendar entries, for use in any or all courses */
			iReturnCode += seeIfTableExists("UserCalendars", false, errorArrayList, userHash, responseBodyArrayList);

			/* Records hold test answers */
			iReturnCode += seeIfTableExists("Records", false, errorArrayList, userHash, responseBodyArrayList);

			/* Styles link StyleIDs to parameter names, and contain the settings for visual displays */
			iReturnCode += seeIfTableExists("StyleIndex", false, errorArrayList, userHash, responseBodyArrayList);
			// StyleIndex and Styles are checked only for presence. This method does not call
			// LoadSerfDefaultStyle, so a database with both tables but no default style still
			// counts as complete.
			iReturnCode += seeIfTableExists("Styles", false, errorArrayList, userHash, responseBodyArrayList);


			/* Create tables to handle discussions */
			iReturnCode += seeIfTableExists("ForumIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("ForumMembers", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("ForumContents", false, errorArrayList, userHash,
				responseBodyArrayList);


			/* Create tables to handle text strings of unlimited length */

			/* Eventstrings holds event strings, such as opt or blank texts */
			iReturnCode += seeIfTableExists("Eventstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Answerstrings holds the answers students submit (e.g., "True", "False", etc.) */
			iReturnCode += seeIfTableExists("Answerstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* LongAnswerstrings holds the comments students submit */
			iReturnCode += seeIfTableExists("LongAnswerstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Commentstrings holds the comments sent back with feedback */
			iReturnCode += seeIfTableExists("Commentstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Calendarstrings hold text Length > 255 from calendar entries */
			iReturnCode += seeIfTableExists("Calendarstrings", false, errorArrayList, userHash,
				responseBodyArrayList);
			// The overflow text tables are checked exactly like the main tables; a missing one
			// adds 1 to the count like any other.
			iReturnCode += seeIfTableExists("UserCalendarstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Stylestrings holds text Length > 255 from style parameter Values */
			iReturnCode += seeIfTableExists("Stylestrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Forumstrings hold text Length > 255 from discussions */
			iReturnCode += seeIfTableExists("Forumstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Users references user information and access control lists */
			iReturnCode += seeIfTableExists("Users", false, errorArrayList, userHash, responseBodyArrayList);


			/* Create tables to handle syllabus copy-paste operations */
			iReturnCode += seeIfTableExists("CopyPaste", false, errorArrayList, userHash,
				responseBodyArrayList);


			/* Create tables to handle item exchanges with statistical applications */

			/* Datasets holds the dataset collections for each user */
         iReturnCode += seeIfTableExists("Datasets", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Variables holds the variables in each dataset */
         iReturnCode += seeIfTableExists("Variables", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Exports hold the data Serf gives to statistical applications */
			iReturnCode += seeIfTableExists("Backpacks", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("Backpackstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* History holds login information, etc. */
			iReturnCode += seeIfTableExists("History", false, errorArrayList, userHash,
				responseBodyArrayList);


			/* Create tables to handle learning modules with non-syllabus assessment capability */

			/* Items holds questions, directions, texts and general items that may be assessed */
			iReturnCode += seeIfTableExists("ItemIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("Items", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Pools holds collections of items, with distinct randomization techniques for each collection */
			iReturnCode += seeIfTableExists("PoolIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("Pools", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Modules holds details about learning modules */
			iReturnCode += seeIfTableExists("ModuleIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("Modules", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* ModuleStatus holds status information about a student's module-presentation status */
			iReturnCode += seeIfTableExists("ModuleStatus", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* ItemResults holds item results */
			iReturnCode += seeIfTableExists("ModuleResults", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("ItemResults", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Itemstrings holds unlimited-length item parameters */
			iReturnCode += seeIfTableExists("Itemstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Modulestrings holds unlimited-length module parameters */
			iReturnCode += seeIfTableExists("Modulestrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* ItemResultstrings holds unlimited-length item results */
			iReturnCode += seeIfTableExists("ItemResultstrings", false, errorArrayList, userHash,
				responseBodyArrayList);


			/* Create tables to handle learning modules with diagnostic capability */

			/* Diagnoses holds the title, etc set for a diagnostic */
			iReturnCode += seeIfTableExists("Diagnoses", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Diagnosticstrings holds the Header and Footer  strings for the diagnostic */
			iReturnCode += seeIfTableExists("Diagnosticstrings", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* DiagnosticResults holds Diagnostic results */
			iReturnCode += seeIfTableExists("DiagnosticResults", false, errorArrayList, userHash,
				responseBodyArrayList);


			// The portal, affinity, forum, library, e-zine, community and notification tables
			// checked from here on have no descriptive comments, but each missing one adds 1 to
			// the count in the same way.
			iReturnCode += seeIfTableExists("PortalIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("AffinityClusterIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("AffinityClusterProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("AffinityIndex", false, errorArrayList,
				userHash, responseBodyArrayList);

			iReturnCode += seeIfTableExists("AffinityProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("AffinityMembers", false, errorArrayList, userHash,
				responseBodyArrayList);
         iReturnCode += seeIfTableExists("Visits", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("Portals", false, errorArrayList, userHash,
            responseBodyArrayList);
			iReturnCode += seeIfTableExists("TicketOfficeIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("PendingRegistrations", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("PendingRegistrationRequestVars", false, errorArrayList,
				userHash, responseBodyArrayList);
			iReturnCode += seeIfTableExists("DataSources", false, errorArrayList,
				userHash, responseBodyArrayList);
			iReturnCode += seeIfTableExists("AffinityRolesIndex", false, errorArrayList,
				userHash, responseBodyArrayList);
			iReturnCode += seeIfTableExists("AffinityPrivileges", false, errorArrayList,
				userHash, responseBodyArrayList);
			iReturnCode += seeIfTableExists("AffinityStatus", false, errorArrayList,
				userHash, responseBodyArrayList);
			iReturnCode += seeIfTableExists("ThreadedForumIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("ThreadedForumProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("ThreadedForumMessages", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("LibraryIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("LibraryProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("LibraryPostings", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("EzineIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("EzineProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("EzineIssues", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("ModuleProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("UserProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("CommunityIndex", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("CommunityProperties", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("LatestHits", false, errorArrayList, userHash,
				responseBodyArrayList);
         iReturnCode += seeIfTableExists("ForgottenPasswords", false, errorArrayList, userHash,
				responseBodyArrayList);
         iReturnCode += seeIfTableExists("Announcements", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("AdministratorsPanels", false, errorArrayList, userHash,
				responseBodyArrayList);
  			iReturnCode += seeIfTableExists("InstructAdminMenuBars", false, errorArrayList, userHash,
				responseBodyArrayList);
			iReturnCode += seeIfTableExists("AutomaticNotifications", false, errorArrayList, userHash,
				responseBodyArrayList);
			// Profiles is the last table checked without the option to create it. Every table
			// before this point must exist for the count to still be 0 when the branches below
			// run.
			iReturnCode += seeIfTableExists("Profiles", false, errorArrayList, userHash,
				responseBodyArrayList);

			/* Create a table to handle Demo Requests */
			/*  The second argument is a bool that says, for the specified table, to create it
			if it does not exist and return 0, if the creation succeeded.  That way, the absence of the
			table is detected, but the caller is permitted to function normally anyway. */
			if(iReturnCode == 0) {
				// Only when nothing above is missing does this call ask seeIfTableExists to create
				// DemoRequests. Success returns 0, so the count stays 0 and the next branch may
				// create TransIndex too; if creation fails, 1 is added and the following three
				// tables fall back to plain checks.
				iReturnCode += seeIfTableExists("DemoRequests", true, errorArrayList, userHash,
					responseBodyArrayList);
			} else {
				// With the count already above 0, DemoRequests is only checked. A database
				// missing, for example, Users gets no partial upgrade from this method, and a
				// missing DemoRequests then adds one more to the count.
				iReturnCode += seeIfTableExists("DemoRequests", false, errorArrayList, userHash,
					responseBodyArrayList);
			}

			// The same gate repeats for each of the four tables, and each decision reads the count
			// as updated by the one before it. The tables are therefore attempted strictly in the
			// order DemoRequests, TransIndex, Translations, Transstrings, and one failure stops
			// creation of all later ones.
			if(iReturnCode == 0) {
				iReturnCode += seeIfTableExists("TransIndex", true, errorArrayList, userHash,
					responseBodyArrayList);
			} else {
				iReturnCode += seeIfTableExists("TransIndex", false, errorArrayList, userHash,
					responseBodyArrayList);
			}
			if(iReturnCode == 0) {
				iReturnCode += seeIfTableExists("Translations", true, errorArrayList, userHash,
					responseBodyArrayList);
			} else {
				iReturnCode += seeIfTableExists("Translations", false, errorArrayList, userHash,
					responseBodyArrayList);
			}
			// Transstrings is attempted only when TransIndex and Translations already existed or
			// were just created, because any failure before it leaves the count above 0.
			if(iReturnCode == 0) {
				iReturnCode += seeIfTableExists("Transstrings", true, errorArrayList, userHash,
					responseBodyArrayList);
			} else {
				iReturnCode += seeIfTableExists("Transstrings", false, errorArrayList, userHash,
					responseBodyArrayList);
			}


			// The caller gets 0 only when every checked table exists or was just created by the
			// branches above; any other value is the number of tables still missing.
			return iReturnCode;
	} // SeeIfAllSerfTablesExist()



	/// <summary>Creates a single table with the given name, if it can
	/// </summary>	
	public Boolean createTable(string sName, Boolean bRecreating, System.Collections.Hashtable userHash,
		System.Collections.ArrayList responseBodyArrayList) {

			// Value ends up holding the create statement of the branch whose name matches sName; a
			// name with no branch leaves Value at its initial value, and that is what reaches
			// createSerfTable.
			string Value = "";
			// Names are matched with string.CompareTo, a case-sensitive comparison, against the
			// exact table spellings, so "users" does not match "Users". Each statement splices
			// sName in as the table name.
			if(sName.CompareTo("Users") == 0) {
				// Users keeps the salt in the Password column and the derived hash in Hash, as the
				// SerfAdmin insert in createSerfTable shows. That insert supplies its twelve
				// values by position, so this column order must stay, and Hash must remain last to
				// match the column MakeDesignChangesOnOldTables appends to older tables.
				Value = "create table " + sName + " (UserID int not null, SerfName varchar(50) null, Password varchar(16) null, FirstName varchar(20) not null, LastName varchar(30) not null, UserType smallint not null, Email varchar(80) null, CD varchar(80) null, Ticket varchar(80) null, Event int null, CourseID int null, Hash varchar(64) null, primary key(UserID))";
			} else if(sName.CompareTo("States") == 0) {
				// DateTime and the other time columns in these tables are 19-character varchar
				// text, not a SQL date type, so sorting or comparing them in SQL works character
				// by character. States rows are keyed by ID and require a URL, a Token of up to 29
				// characters and a Type.
				Value = "create table " + sName + " (ID int not null, DateTime varchar(19) not null, URL varchar(100) not null, Token varchar(29) not null, Type smallint not null, Aim smallint null, Course int null, Syllabus int null, Event int null, Calendar int null, Style int null, primary key(ID))";
			} else if(sName.CompareTo("History") == 0) {
				// History declares no key and every column is not null, so each row needs a
				// DateTime, user, course and event ID, an ms value, a source URL and a Command of
				// up to 100 characters.
				Value = "create table " + sName + " (DateTime varchar(19) not null, UserID int not null, CourseID int not null, EventID int not null, ms int not null, SourceURL varchar(100) not null, Command varchar(100) not null)";
			} else if(sName.CompareTo("Courses") == 0) {
				// Courses ends with TimeZone, the column MakeDesignChangesOnOldTables appends to
				// older Courses tables, so new and upgraded tables keep the same column order.
				Value = "create table " + sName + " (CourseID int not null, Prefix varchar(12) not null, Suffix varchar(8) not null, Sect varchar(8) not null, Term varchar(12) not null, Title varchar(80) not null, InstructorID int null, RosterID int null, SyllabusID int null, CalendarID int null, StyleID int null, RoomID int null, TimeZone int null, primary key(CourseID))";
			} else if(sName.CompareTo("Rooms") == 0) {
				// Rooms has only a keyed RoomID and an 80-character Title; Courses refers to it
				// through its nullable RoomID column.
				Value = "create table " + sName + " (RoomID int not null, Title varchar(80) not null, primary key(RoomID))";
			} else if(sName.CompareTo("Rosters") == 0) {
				// Rosters is a plain membership list without a key; the RosterIndex row with the
				// same RosterID holds its OwnerID and Title.
				Value = "create table " + sName + " (RosterID int not null, UserID int not null)";
			} else if(sName.CompareTo("RosterIndex") == 0) {
				// RosterIndex, Syllabi, CalendarIndex, StyleIndex and TransIndex share one shape:
				// a keyed ID, a required OwnerID and a required 80-character Title.
				Value = "create table " + sName + " (RosterID int not null, OwnerID int not null, Title varchar(80) not null, primary key(RosterID))";
			} else if(sName.CompareTo("TeamTeaching") == 0) {
				// The two TeamTeaching columns carry no null or not null clause, so the server's
				// default nullability setting decides whether they accept null.
				Value = "create table " + sName + " (CourseID int, InstructorID int)";
			} else if(sName.CompareTo("Syllabi") == 0) {
				Value = "create table " + sName + " (SyllabusID int not null, OwnerID int not null, Title varchar(80) not null, primary key(SyllabusID))";
			} else if(sName.CompareTo("Events") == 0) {
				// Events ends with Indexing, IndexLabel and IndexIcon in that order, the same
				// three columns and order MakeDesignChangesOnOldTables adds to older Events
				// tables.
				Value = "create table " + sName + " (EventID int not null, SyllabusID int not null, Position int not null, Type smallint not null, Heading varchar(255) not null, Tracking smallint null, Weight int null, Deadline int null, Columns smallint null, Formatting smallint null, Gallery smallint null, Text varchar(255) null, Indexing smallint null, IndexLabel varchar(255) null, IndexIcon varchar(255) null, primary key(EventID))";
			} else if(sName.CompareTo("Calendars") == 0) {
				// Calendars is keyed by DateID, and CalendarID links each date row to its
				// CalendarIndex entry; Title, Columns, Formatting and Text may be null.
				Value = "create table " + sName + " (DateID int not null, CalendarID int not null, DateTime varchar(19) not null, Type smallint not null, Title varchar(80) null, Columns smallint null, Formatting smallint null, Text varchar(255) null, primary key(DateID))";
			} else if(sName.CompareTo("CalendarIndex") == 0) {
				Value = "create table " + sName + " (CalendarID int not null, OwnerID int not null, Title varchar(80) not null, primary key(CalendarID))";
			} else if(sName.CompareTo("UserCalendars") == 0) {
				// UserCalendars entries require a Category and a Title, while ToldDate, Forewarn
				// and Message may be null.
				Value = "create table " + sName + " (DateID int not null, UserID int not null, DateTime varchar(19) not null, Category int not null, ToldDate varchar(19) null, Forewarn int null, Title varchar(80) not null, Message varchar(255) null, primary key(DateID))";
			} else if(sName.CompareTo("Records") == 0) {
				// Records has no key, so several rows may share the same CourseID, UserID,
				// SyllabusID and EventID; DateTime and Retry are among the columns that can differ
				// between them. Answer and Feedback hold at most 255 characters each.
				Value = "create table " + sName + " (CourseID int not null, UserID int not null, SyllabusID int not null, EventID int not null, DateTime varchar(19) not null, Grade varchar(20) not null, Tracking smallint null, FormatAns smallint null, FormatFdbk smallint null, Retry smallint null, Answer varchar(255) null, Feedback varchar(255) null)";
			} else if(sName.CompareTo("StyleIndex") == 0) {
				Value = "create table " + sName + " (StyleID int not null, OwnerID int not null, Title varchar(80) not null, primary key(StyleID))";
			} else if(sName.CompareTo("Styles") == 0) {
				// Styles stores one Value of up to 255 characters per StyleID and Parameter.
				// Parameter is varchar(32), which the names LoadSerfDefaultStyle uses fit within;
				// DiscussionGroupIconAltText, for example, is 26 characters.
				Value = "create table " + sName + " (StyleID int not null, Parameter varchar(32) not null, Value varchar(255) null)";
			} else if(sName.CompareTo("TransIndex") == 0) {
				Value = "create table " + sName + " (TransID int not null, OwnerID int not null, Title varchar(80) not null, primary key(TransID))";
			} else if(sName.CompareTo("Translations") == 0) {
				Value = "create table " + sName + " (TransID int not null, Parameter varchar(32) not null, Value varchar(255) null)";
			} else if(sName.CompareTo("Transstrings") == 0) {
				// Transstrings follows the shared overflow layout: the owning key columns, a
				// Segment number and one Text piece of up to 255 characters. Text of 600
				// characters therefore needs at least three rows, holding 255, 255 and 90
				// characters.
				Value = "create table " + sName + " (TransID int not null, Parameter varchar(32) not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("ForumIndex") == 0) {
				Value = "create table " + sName + " (ForumID int not null, CourseID int not null, Title varchar(100) not null, primary key(ForumID))";
			} else if(sName.CompareTo("ForumMembers") == 0) {
				Value = "create table " + sName + " (ForumID int not null, AccessCode int not null, Member int not null)";
			} else if(sName.CompareTo("ForumContents") == 0) {
				// ForumContents requires Text on every row but lets Title be null.
				Value = "create table " + sName + " (ForumID int not null, UserID int not null, DateTime varchar(19) not null, Type int not null, Formatting int not null, TopicID int not null, ResponseID int not null, Title varchar(100) null,Text varchar(255) not null)";
			} else if(sName.CompareTo("Eventstrings") == 0) {
				// Eventstrings carries both SyllabusID and EventID with Segment and, unlike
				// Events, has no key.
				Value = "create table " + sName + " (SyllabusID int not null, EventID int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("Answerstrings") == 0) {
				// Answerstrings and Commentstrings share one layout of SyllabusID, EventID,
				// UserID, Attempt and Segment; LongAnswerstrings adds CourseID to it.
				Value = "create table " + sName + " (SyllabusID int not null, EventID int not null, UserID int not null, Attempt int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("LongAnswerstrings") == 0) {
				Value = "create table " + sName + " (SyllabusID int not null, CourseID int not null, EventID int not null, UserID int not null, Attempt int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("Commentstrings") == 0) {
				Value = "create table " + sName + " (SyllabusID int not null, EventID int not null, UserID int not null, Attempt int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("Calendarstrings") == 0) {
				Value = "create table " + sName + " (CalendarID int not null, DateTime varchar(19) not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("UserCalendarstrings") == 0) {
				Value = "create table " + sName + " (UserID int not null, DateTime varchar(19) not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("Stylestrings") == 0) {
				Value = "create table " + sName + " (StyleID int not null, Parameter varchar(32) not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("Forumstrings") == 0) {
				Value = "create table " + sName + " (ForumID int not null, TopicID int not null, ResponseID int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("ItemIndex") == 0) {
				// ItemIndex and PoolIndex keep TimeCreated as 19-character text and allow titles
				// of 255 characters, wider than the 80 used by the older index tables.
				Value = "create table " + sName + " (ItemID int not null, Category int not null, OwnerID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(ItemID))";
			} else if(sName.CompareTo("Items") == 0) {
				// Feedback and Wrongback have no null clause, so the server default decides their
				// nullability, while the other five Items columns are declared not null.
				Value = "create table " + sName + " (ItemID int not null, Parameter int not null, Text varchar(255) not null, Position int not null, Shuffle int not null, Feedback varchar(255), Wrongback varchar(255))";
			} else if(sName.CompareTo("PoolIndex") == 0) {
				Value = "create table " + sName + " (PoolID int not null, OwnerID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(PoolID))";
			} else if(sName.CompareTo("Pools") == 0) {
				// Pools rows have no key, so the database does not stop the same ItemID from being
				// listed in a pool more than once.
				Value = "create table " + sName + " (PoolID int not null, ItemID int not null, Position int not null, Weight int not null, TimeLimit int not null, CommentBox smallint not null)";
			} else if(sName.CompareTo("ModuleIndex") == 0) {
				Value = "create table " + sName + " (ModuleID int not null, OwnerID int not null, ModuleType int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(ModuleID))";
			} else if(sName.CompareTo("Modules") == 0) {
				// All 27 Modules columns are not null and none has a default, so every insert into
				// Modules must supply each value.
				Value = "create table " + sName + " (ModuleID int not null, Section int not null, Weight int not null, OwnerID int not null, Title varchar(255) not null, Foreward varchar(100) not null, Afterward varchar(100) not null, PoolID int not null, Generation int not null, Length int not null, Competency int not null, Criterion int not null, Origin int not null, Scoring int not null, FeedbackMode int not null, Retries int not null, Format int not null, Triggering int not null, Mode int not null, DelayDays int not null, AheadDays int not null, TimeLimit int not null, FailedLink varchar(100) not null, PassedLink varchar(100) not null, Reviewing smallint not null, Skipping smallint not null, Changing smallint not null)";
			} else if(sName.CompareTo("ModuleStatus") == 0) {
				// ModuleStatus ends with CombinedPoints and CombinedWeights, both not null here.
				// MakeDesignChangesOnOldTables appends the same pair as nullable columns, so null
				// can appear in them only on upgraded databases.
				Value = "create table " + sName + " (UserID int not null, LaunchMode int not null, Mode int not null, CourseID int not null, ReturnToID int not null, EventID int not null, ModuleID int not null, Section int not null, PoolID int not null, Item int not null, Phase int not null, ModuleBegan varchar(19) not null, SectionBegan varchar(19) not null, ItemBegan varchar(19) not null, ModuleTry int not null, Round int not null, CombinedPoints int not null, CombinedWeights int not null)";
			} else if(sName.CompareTo("ItemResults") == 0) {
				// Every ItemResults column is not null, including Response and UserComment, so no
				// row can leave either of them out.
				Value = "create table " + sName + " (UserID int not null, ItemID int not null, ParameterID int not null, ModuleID int not null, Section int not null, PoolID int not null, Position int not null, CourseID int not null, SyllabusID int not null, EventID int not null, Retry int not null, Round int not null, Response varchar(255) not null, Result smallint not null, Purpose smallint not null, DateTime varchar(19) not null, UserComment varchar(255) not null)";
			} else if(sName.CompareTo("ModuleResults") == 0) {
				Value = "create table " + sName + " (UserID int not null, ModuleID int not null, Section int not null, Retry int not null, Score int not null, CourseID int not null, SyllabusID int not null, EventID int not null, Purpose smallint not null, DateTime varchar(19) not null)";
			} else if(sName.CompareTo("Itemstrings") == 0) {
				// Itemstrings and Modulestrings carry a stringType column beside Segment, so rows
				// for the same ItemID and Position, or ModuleID and Section, are further divided
				// by that type value.
				Value = "create table " + sName + " (ItemID int not null, Position int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("Modulestrings") == 0) {
				Value = "create table " + sName + " (ModuleID int not null, Section int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("ItemResultstrings") == 0) {
				// ItemResultstrings repeats twelve identifying ID and counter columns from the
				// ItemResults layout before its stringType, Segment and Text.
				Value = "create table " + sName + " (ItemID int not null, ParameterID int not null, UserID int not null, ModuleID int not null, Section int not null, PoolID int not null, Position int not null, Retry int not null, Round int not null, CourseID int not null, SyllabusID int not null, EventID int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("DemoRequests") == 0) {
				// DemoRequests has no key, and only its first five columns are required; Status
				// and the contact columns after it all accept null.
				Value = "create table " + sName + " (UserID int not null, FirstName varchar(20) not null, LastName varchar(30) not null, DateTime varchar(19) not null, Request varchar(80) not null, Status int null, Ticket varchar(80) null, Email varchar(80) null, Institution varchar(80) null, Position varchar(80) null, License varchar(80) null, Street varchar(80) null, City varchar(60) null, State varchar(60) null, Zip varchar(60) null)";
			} else if(sName.CompareTo("Diagnoses") == 0) {
				Value = "create table " + sName + " (DiagnosisID int not null, OwnerID int not null, TimeCreated varchar(19) not null, TriggerWeight int not null, DisplayTitle smallint not null, DisplayBorder smallint not null, Formatting smallint not null, Title varchar(255) not null, Feedback varchar(255) not null, primary key(DiagnosisID))";
			} else if(sName.CompareTo("Diagnosticstrings") == 0) {
				Value = "create table " + sName + " (DiagnosisID int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("DiagnosticResults") == 0) {
				// DiagnosticResults records both ParameterPosition and PoolPosition, whereas
				// ItemResults has a single Position column.
				Value = "create table " + sName + " (UserID int not null, DiagnosisID int not null, Weight int not null, ItemID int not null, ParameterID int not null, ParameterPosition int not null, ModuleID int not null, Section int not null, PoolID int not null, PoolPosition int not null, CourseID int not null, SyllabusID int not null, EventID int not null, Retry int not null, Round int not null, DateTime varchar(19) not null)";
			} else if(sName.CompareTo("CopyPaste") == 0) {
				// CopyPaste holds one start and stop pair for events and another for items per
				// UserID, with every column required and no key.
				Value = "create table " + sName + " (UserID int not null, EventCopySyllabusID int not null, EventCopyStartPosition int not null, EventCopyStopPosition int not null, ItemCopyItemID int not null, ItemCopyStartPosition int not null, ItemCopyStopPosition int not null)";
			} else if(sName.CompareTo("Datasets") == 0) {
				Value = "create table " + sName + " (DatasetID int not null, OwnerID int not null, Title varchar(255) not null, primary key(DatasetID))";
			} else if(sName.CompareTo("Variables") == 0) {
				// Variables is keyed by VarID and links to its dataset through DatasetID; VarName
				// allows 128 characters.
				Value = "create table " + sName + " (VarID int not null, DatasetID int not null, Access int not null, Type int not null, VarName varchar(128) not null, primary key(VarID))";
			} else if(sName.CompareTo("Backpacks") == 0) {
				// Backpacks repeats VarName at the same 128-character width, stores Content of up
				// to 255 characters, and keeps creation and update times as text.
				Value = "create table " + sName + " (UserID int not null, VarID int not null, DatasetID int not null, VarName varchar(128) not null, Content varchar(255) not null, DateTimeCreated varchar(19) not null, DateTimeUpdated varchar(19) not null)";
			} else if(sName.CompareTo("Backpackstrings") == 0) {
				Value = "create table " + sName + " (UserID int not null, DatasetID int not null, VarID int not null, Segment int not null, Text varchar(255) not null)";
			} else if(sName.CompareTo("PortalIndex") == 0) {
				Value = "create table " + sName + " (PortalID int not null, OwnerID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(PortalID))";
			} else if(sName.CompareTo("Portals") == 0) {
				// Portals keeps an integer Parameter code rather than a name, unlike Styles and
				// Translations, whose Parameter is varchar(32).
				Value = "create table " + sName + " (PortalID int not null, Parameter int not null, Value varchar(255) not null)";
			} else if(sName.CompareTo("Visits") == 0) {
				// Visits carries an 80-character CD column, the width MakeDesignChangesOnOldTables
				// widens the CD column of older Visits tables to.
				Value = "create table " + sName + " (VisitID int not null, TimeStarted varchar(19) not null, PortalID smallint not null, URL varchar(100) not null, CD varchar(80) null, Event int null, CourseID int null, primary key(VisitID))";
			} else if(sName.CompareTo("TicketOfficeIndex") == 0) {
				Value = "create table " + sName + " (TicketOfficeID int not null, OwnerID int not null, ItemID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(TicketOfficeID))";
			} else if(sName.CompareTo("PendingRegistrations") == 0) {
				// PendingRegistrations requires every column, including a Passkey of up to 128
				// characters and the four Restart IDs. RequestedSerfName and Password match the
				// widths of SerfName and Password in Users.
				Value = "create table " + sName + " (PendingRegistrationID int not null, RequestedSerfName varchar(50) not null, Password varchar(16) not null, FirstName varchar(20) not null, LastName varchar(30) not null, UserType smallint not null, Email varchar(80) not null, RosterID int not null, ItemID int not null, TimeCreated varchar(19) not null, Passkey varchar(128) not null, Status int not null, RestartCourse int not null, RestartSyllabus int not null, RestartCalendar int not null, RestartStyle int not null, primary key(PendingRegistrationID))";
			} else if(sName.CompareTo("PendingRegistrationRequestVars") == 0) {
				Value = "create table " + sName + " (PendingRegistrationID int not null, Varname varchar(128) not null, Value varchar(8000) not null)";
			} else if(sName.CompareTo("DataSources") == 0) {
				Value = "create table " + sName + " (DataSourceID int not null, OwnerID int not null, Type int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, DataSource varchar(255) not null, primary key(DataSourceID))";
			} else if(sName.CompareTo("AffinityClusterIndex") == 0) {
				Value = "create table " + sName + " (AffinityClusterID int not null, OwnerID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(AffinityClusterID))";
			} else if(sName.CompareTo("AffinityClusterProperties") == 0) {
				// The property tables from here on share one shape: their own keyed ID, the owning
				// ID, a PropertyID, and a Setting of up to 8000 characters. ModuleProperties
				// instead uses a PropertyCode and splits its setting into two 4000-character
				// columns.
				Value = "create table " + sName + " (AffinityClusterPropertyID int not null, AffinityClusterID int not null, PropertyID int not null, Setting varchar(8000) not null, primary key(AffinityClusterPropertyID))";
			} else if(sName.CompareTo("AffinityIndex") == 0) {
				Value = "create table " + sName + " (AffinityID int not null, OwnerID int not null, AffinityClusterID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(AffinityID))";
			} else if(sName.CompareTo("AffinityProperties") == 0) {
				Value = "create table " + sName + " (AffinityPropertyID int not null, AffinityID int not null, PropertyID int not null, Setting varchar(8000) not null, primary key(AffinityPropertyID))";
			} else if(sName.CompareTo("AffinityMembers") == 0) {
				// AffinityMembers links a UserID to an affinity and a role, and each row has its
				// own keyed AffinityMemberID.
				Value = "create table " + sName + " (AffinityMemberID int not null, AffinityID int not null, AffinityRoleID int not null, UserID int not null, primary key(AffinityMemberID))";
			} else if(sName.CompareTo("AffinityRolesIndex") == 0) {
				Value = "create table " + sName + " (AffinityRoleID int not null, AffinityClusterID int not null, Title varchar(255) not null, primary key(AffinityRoleID))";
			} else if(sName.CompareTo("AffinityPrivileges") == 0) {
				Value = "create table " + sName + " (AffinityPrivilegeID int not null, AffinityRoleID int not null, PrivilegeCode int not null, primary key(AffinityPrivilegeID))";
			} else if(sName.CompareTo("AffinityStatus") == 0) {
				Value = "create table " + sName + " (AffinityStatusID int not null, UserID int not null, StatusCode int not null, Setting varchar(8000) not null, primary key(AffinityStatusID))";
			} else if(sName.CompareTo("ThreadedForumIndex") == 0) {
				Value = "create table " + sName + " (ThreadedForumID int not null, TypeOfParentID int not null, ParentID int not null, Title varchar(255) not null, TimeCreated varchar(19) not null, primary key(ThreadedForumID))";
			} else if(sName.CompareTo("ThreadedForumProperties") == 0) {
				Value = "create table " + sName + " (ThreadedForumPropertyID int not null, ThreadedForumID int not null, PropertyID int not null, Setting varchar(8000) not null, primary key(ThreadedForumPropertyID))";
			} else if(sName.CompareTo("ThreadedForumMessages") == 0) {
				// ThreadedForumMessages stores thread structure on each keyed PostID row as
				// ThreadID, ParentID, PostLevel and SortOrder; Subject is varchar(256) and Message
				// may hold 8000 characters.
				Value = "create table " + sName + " (PostID int not null, ThreadedForumID int not null, ThreadID int not null, ParentID int not null, PostLevel int not null, SortOrder int not null, UserID int not null, Formatting int not null, TimeCreated varchar(19) not null, Subject varchar(256) not null, Message varchar(8000) not null, primary key(PostID))";
			} else if(sName.CompareTo("LibraryIndex") == 0) {
				Value = "create table " + sName + " (LibraryID int not null, TypeOfParentID int not null, ParentID int not null, Title varchar(255) not null, TimeCreated varchar(19) not null, primary key(LibraryID))";
			} else if(sName.CompareTo("LibraryProperties") == 0) {
				Value = "create table " + sName + " (LibraryPropertyID int not null, LibraryID int not null, PropertyID int not null, Setting varchar(8000) not null, primary key(LibraryPropertyID))";
			} else if(sName.CompareTo("LibraryPostings") == 0) {
				// LibraryPostings keeps folder structure per PostID through FolderID, ParentID,
				// SubfolderLevel and SortOrder, plus a FileName and MimeType for the posted file.
				Value = "create table " + sName + " (PostID int not null, LibraryID int not null, FolderID int not null, ParentID int not null, SubfolderLevel int not null, SortOrder int not null, UserID int not null, Formatting int not null, TimeCreated varchar(19) not null, FolderName varchar(256) not null, Title varchar(256) not null, Summary varchar(8000) not null, FileName varchar(256) not null, MimeType varchar(256) not null, primary key(PostID))";
			} else if(sName.CompareTo("EzineIndex") == 0) {
				Value = "create table " + sName + " (EzineID int not null, TypeOfParentID int not null, ParentID int not null, Title varchar(255) not null, TimeCreated varchar(19) not null, primary key(EzineID))";
			} else if(sName.CompareTo("EzineProperties") == 0) {
				Value = "create table " + sName + " (EzinePropertyID int not null, EzineID int not null, PropertyID int not null, Setting varchar(8000) not null, primary key(EzinePropertyID))";
			} else if(sName.CompareTo("EzineIssues") == 0) {
				// EzineIssues requires three file name and MIME type pairs per issue, one each for
				// HTML, plain text and PDF.
				Value = "create table " + sName + " (IssueID int not null, EzineID int not null, FolderID int not null, ParentID int not null, SubfolderLevel int not null, SortOrder int not null, UserID int not null, Formatting int not null, TimeCreated varchar(19) not null, FolderName varchar(256) not null, Title varchar(256) not null, Summary varchar(8000) not null, HtmlFileName varchar(256) not null, HtmlMimeType varchar(256) not null, PlainTextFileName varchar(256) not null, PlainTextMimeType varchar(256) not null, PdfFileName varchar(256) not null, PdfMimeType varchar(256) not null, primary key(IssueID))";
			} else if(sName.CompareTo("ModuleProperties") == 0) {
				Value = "create table " + sName + " (ModulePropertyID int not null, ModuleID int not null, PropertyCode int not null, CourseID int not null, SyllabusID int not null, EventID int not null, UserID int not null, Setting1 varchar(4000) not null, Setting2 varchar(4000) not null, primary key(ModulePropertyID))";
			} else if(sName.CompareTo("UserProperties") == 0) {
				Value = "create table " + sName + " (UserPropertyID int not null, UserID int not null, PropertyID int not null, Setting varchar(8000) not null, primary key(UserPropertyID))";
			} else if(sName.CompareTo("CommunityIndex") == 0) {
				Value = "create table " + sName + " (CommunityID int not null, AffinityClusterID int not null, Title varchar(255) not null, TimeCreated varchar(19) not null, primary key(CommunityID))";
			} else if(sName.CompareTo("CommunityProperties") == 0) {
				Value = "create table " + sName + " (CommunityPropertyID int not null, CommunityID int not null, PropertyID int not null, Setting varchar(8000) not null, primary key(CommunityPropertyID))";
			} else if(sName.CompareTo("LatestHits") == 0) {
				// LatestHits stores four integer settings and the time of the hit per keyed
				// LatestHitID.
				Value = "create table " + sName + " (LatestHitID int not null, UserID int not null, PropertyID int not null, Setting1 int not null, Setting2 int not null, Setting3 int not null, Setting4 int not null, TimeHit varchar(19) not null, primary key(LatestHitID))";
			} else if(sName.CompareTo("ForgottenPasswords") == 0) {
				// ForgottenPasswords ends with SaltyKey and SerfName, the two columns
				// MakeDesignChangesOnOldTables adds, in the same order, to older copies of this
				// table.
				Value = "create table " + sName + " (ForgottenPasswordID int not null, Email varchar(80) not null, SourceURL varchar(100) not null, TimeCreated varchar(19) not null, SaltyKey varchar(16) null, SerfName varchar(50) null, primary key(ForgottenPasswordID))";
			} else if(sName.CompareTo("AdministratorsPanels") == 0) {
				// AdministratorsPanels and InstructAdminMenuBars use identical statements, so only
				// the spliced-in table name tells them apart; neither has a key.
				Value = "create table " + sName + " (UserID int not null, ItemID int not null, StackOrder int not null)";
			} else if(sName.CompareTo("InstructAdminMenuBars") == 0) {
				Value = "create table " + sName + " (UserID int not null, ItemID int not null, StackOrder int not null)";
			} else if(sName.CompareTo("AutomaticNotifications") == 0) {
				// AutomaticNotifications stores one integer SettingValue per UserID, CourseID and
				// SettingID, without a key.
				Value = "create table " + sName + " (UserID int not null, CourseID int not null, SettingID int not null, SettingValue int not null)";
			} else if(sName.CompareTo("Profiles") == 0) {
				Value = "create table " + sName + " (ProfileSettingID int not null, UserID int not null, CourseID int not null, CreatedDate varchar(19) not null, SettingCode int not null, SettingValue varchar(max) not null,primary key(ProfileSettingID))";
			} else if(sName.CompareTo("Announcements") == 0) {
				// Announcements records Category, Visibility, CourseID and SyllabusID for each
				// message and keeps StartDate and StopDate as 19-character text.
				Value = "create table " + sName + " (AnnouncementID int not null, Category int not null, Visibility int not null, CourseID int not null, SyllabusID int not null, StartDate varchar(19) not null, StopDate varchar(19) not null, Message varchar(max) not null, primary key(AnnouncementID))";
			}
			// The result of createSerfTable is returned unchanged. True means the table was newly
			// created and confirmed; false covers an existing table, a failed creation and, for
			// Users, a failed ID allocation.
			Boolean iTemp = createSerfTable(sName, Value, bRecreating, userHash, responseBodyArrayList);
			return iTemp;
	} // createTable



	/// <summary>Creates a missing Serf table with the given name.  Outputs commentary.
	/// </summary>	
	public Boolean createSerfTable(string sName,
		string sSqlCreateCommand, Boolean bRecreating, System.Collections.Hashtable userHash,
		System.Collections.ArrayList responseBodyArrayList) {

		string requestedCommand;

	   // The Command entry is read from userHash; a missing key gives null from the Hashtable
	   // indexer, which the string cast accepts.
	   requestedCommand = (string) userHash["Command"];

			/* See if the table already exists */
			System.Collections.Hashtable commandHash = new System.Collections.Hashtable(128);
			System.Collections.ArrayList localBodyArrayList = new
				System.Collections.ArrayList(128);

		
			// The lookup matches TABLE_NAME only, without a schema name, so a same-named table in
			// any schema the connection can see counts as existing.
			string sSql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" +
				sName + "'";
			// Any non-null scalar means a matching row came back; the value itself is not
			// examined.
			object Value = SubmitSqlExecuteScalar(sSql, userHash);

		if(Value != null) { // the table already exists
			string sMessage = "The table named " + sName + 
				" already exists and was not recreated.";
			// An existing table is reported and left untouched, and the method returns false
			// without running the create statement, so repeated runs do not alter existing tables.
			AppendToSerfMonitorTable(sMessage);
			// For an existing Users table the log-on hint is added as well, unless bRecreating is
			// true.
			if(sName.CompareTo("Users") == 0 && bRecreating == false) {
				AppendToSerfMonitorTable("Now that all of the tables exist, you may " +
					"<a href=\"Default.aspx?Logon\">log on</a> to Serf.");
			}
			return false;
		}

		/* Now create the table */
		SubmitSQLExecuteNonQuery(sSqlCreateCommand, userHash);

		/* Check for success */
		bool nullObj=false;
		// The same lookup runs again after the create statement; success is judged by the table
		// being present afterwards, not by any result from SubmitSQLExecuteNonQuery.
		sSql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + 
				sName + "'";
		Value = SubmitSqlExecuteScalar(sSql, userHash);
		if(Value == null) {
			nullObj=true;
		}

		// nullObj true means the table is still absent; the failure message is appended, false is
		// returned, and no administrator seeding is attempted.
		if (nullObj) { // something was wrong
			string Name="";
			Name += "Could not create the table named " + sName + "; Serf will not operate properly.";
			AppendToSerfMonitorTable(Name);
			return false;
		}

		/* Tell the user that a table exists */
		if(bRecreating == false) { // we don't output messages telling the user about tables that already existed
			// The "created" message is skipped only when bRecreating is true; every call made from
			// this class passes false.
			string Msg = "Serf created the table named " + sName + ".";			
			AppendToSerfMonitorTable(Msg);
		}

		/* Load values for special tables */
		if(sName.CompareTo("Users") == 0 && bRecreating == false) {
			// The SerfAdmin row is written only for a Users table made in this call, with its
			// UserID from GetIdentityForColumnInTable. A 0 is taken as failure: the new table
			// stays empty and the method returns false even though the table now exists.
			int identity = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
			if(identity == 0) {
				return false;
			}
			// A fresh salt is generated with argument 10 and combined with a fixed initial
			// password by CreatePasswordHash, and both strings then go into the row.
			string sSaltValue = CreateSalt(10);
			string sPasswordHash = CreatePasswordHash("Serf", sSaltValue);
			// Values follow the Users column order: UserID, SerfName, the salt in Password, first
			// and last name, UserType 1, empty Email, CD and Ticket, Event 0, CourseID 0, and the
			// hash in Hash.
			sSql = "insert into Users values (" + identity + ", 'SerfAdmin', '" + sSaltValue +  "', 'Serf', 'Administrator', 1, '', '', '', 0, 0, '" + sPasswordHash + "')";
			SubmitSQLExecuteNonQuery(sSql, userHash);
			bool Found;
			   
			Found = false;
			sSql = "select * from Users where SerfName = 'SerfAdmin'";
			// The insert is verified by reading back a row whose SerfName is SerfAdmin; DR.Read
			// returning true is the only success test, and the reader is closed before any message
			// is written.
			SqlDataReader DR = SubmitSqlExecuteReader(sSql, true, userHash);
			if (DR.Read()) {
				Found = true;
			}
			if(DR != null) {
				DR.Close();
			}
			// When no row is found the three failure messages are appended, yet the method still
			// returns true, because the table itself was created.
			if(Found == false) { // something is wrong
				AppendToSerfMonitorTable("Serf will not operate properly.");
				AppendToSerfMonitorTable("This is a big problem.");
				AppendToSerfMonitorTable("Serf was unable to create the SerfAdmin logon.");
			} else {
				// The three messages are appended in this order, and the sentence begun in the
				// second call continues in the first, so reordering the calls changes how the
				// instructions read on the monitor.
				AppendToSerfMonitorTable("secret password, and then delete the SerfAdmin logon for security reasons.");
				AppendToSerfMonitorTable("You should <a href=\"Default.aspx?Logon\">log on</a> to Serf promptly, " +
					"create your own sysadmin logon with your own");
				AppendToSerfMonitorTable("The System Administrator named SerfAdmin has been " +
					"created.  The password is Serf.");
			}
	   }
		// True is reached only after the table is confirmed. For Users it is also reached when the
		// SerfAdmin row could not be read back, though not when ID allocation returned 0.
		return true;
	} // createSerfTable




	/// <summary>Checks for the presence of a single Serf table with the given name and prints error
	/// messages if missing.
	/// </summary>	
	public int seeIfTableExists(string sTableName, Boolean bCreateIfNotExisting,
		System.Collections.ArrayList errorArrayList, System.Collections.Hashtable userHash,
		System.Collections.ArrayList responseBodyArrayList) {

			bool nullObj=false;
		string sSql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" +
			sTableName + "'";
		// The table counts as present when the INFORMATION_SCHEMA lookup returns any non-null
		// value.
		object Value = SubmitSqlExecuteScalar(sSql, userHash);
		if(Value == null) {
			nullObj=true;
		}
		
     
		// For a missing table, creation is attempted only when bCreateIfNotExisting is true,
		// because && short-circuits. A successful create returns 0 and adds nothing to
		// errorArrayList.
		if(nullObj) { // the table doesn't exist
			if(bCreateIfNotExisting == true &&
				createTable(sTableName, false, userHash, responseBodyArrayList) == true) {
				return 0;
			}
			// Both explanatory strings are added whenever the table stays missing, including after
			// a failed creation attempt: the instruction first, then the "does not exist" line.
			string s1 = "To create this missing " +
				"table, click the Create Tables button.  After the missing tables get created, you " +
				"must stop and  restart Serf.";
			errorArrayList.Add(s1);
			s1 = "The Serf table " + sTableName + " does not exist; Serf must refuse logon " +
				"requests until you correct this problem and restart Serf.";
			errorArrayList.Add(s1);			
			// 1 marks one missing table; SeeIfAllSerfTablesExist sums these values, so each table
			// adds at most 1.
			return 1;
		}    

		// 0 covers both a table that already existed and one just created through createTable.
		return 0;
	} // seeIfTableExists




	/// <summary>Loads standard style values into the Serf default style slot and returns true, if the slot exists.</summary>
	/// <param name="bOverwriteExistingValues">True, if values are to be overwritten, if they already exist.</param>
	public bool LoadSerfDefaultStyle(bool bOverwriteExistingValues,
		System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList) {

		// returnCode holds the row count from the StyleIndex insert; a count of 0 means the slot
		// was not created and the method stops with false.
		int returnCode = 0;

		string msg = "";

		/* See if the style named Serf Default Style exists */
		string style_name = "Serf Default Style";
		// nullObj is true when a StyleIndex row titled Serf Default Style is already present, and
		// false when the slot still has to be made.
		bool nullObj=false;	
		string sSql = "select * from StyleIndex where Title = '" + style_name + "'";
		// The lookup matches on Title, not on StyleID or OwnerID, so any style with this exact
		// title is treated as the default slot.
		SqlDataReader DR = SubmitSqlExecuteReader(sSql, true, userHash);
		if(DR.Read()) {
			nullObj=true;
		}
		// The reader is closed before DR is reused for the StyleID lookup below.
		if(DR != null) {
			DR.Close();
		}
		int identity = 0;

		// Only when no row with the title exists is a new StyleID allocated and a StyleIndex row
		// inserted with OwnerID 1.
		if(nullObj==false) {
			msg = "Creating the Serf default style...";
			AppendToSerfMonitorTable(msg);

			identity = GetIdentityForColumnInTable("StyleIndex", "StyleID", userHash,
				responseBodyArrayList);

			/* If something unexpected is wrong, try once more to allocate a value from the table */
			if(identity == 0) {
				// A second allocation is tried when the first returns 0, and its result is used in
				// the insert whatever it is.
				identity = GetIdentityForColumnInTable("StyleIndex", "StyleID", userHash,
					responseBodyArrayList);
			}
			
			/* Now create the body of the index row */
			sSql = "insert into StyleIndex values (" + identity + ", 1, '" + style_name + "')";
			returnCode = SubmitSQLExecuteNonQuery(sSql, userHash);
			/* If no row was inserted, something went wrong and we failed to identify the style */
			if(returnCode == 0) {
				msg = "Style Not Created; an error occurred creating a slot for the Serf default "
						+ "style.";
				AppendToSerfMonitorTable(msg);
				return false;
			}
		}

		/* Find out what the assigned id was */
		int desired_id = -1;
		// The StyleID is read back by title on both paths, so desired_id is the existing slot on a
		// rerun and the newly inserted one on a first run. If several rows share the title, the
		// first row the reader returns is used.
		sSql = "select StyleID from StyleIndex where Title = '" + style_name + "'";
		DR = SubmitSqlExecuteReader(sSql, true, userHash);
		if(DR.Read()) {
			desired_id = DR.GetInt32(0);
		}
		if(DR != null) {
			DR.Close();
		}
		// desired_id stays -1 only when the lookup found no row, and the method then returns
		// before writing any Styles rows.
		if(desired_id == -1) {
			msg = "Default stype not created; an error occurred obtaining the ID from the newly "
					+ "created style.";
			AppendToSerfMonitorTable(msg);
			return false;
		}

		bool bOverwrote;

		/* Now, overwrite any requested values and add any that are not present */

		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"AnnouncementIcon", "announce.gif", userHash, responseBodyArrayList);
		// Each icon is loaded as a gated group: its Height, Width and AltText rows are written
		// only when the icon row itself was written. With bOverwriteExistingValues false and
		// AnnouncementIcon already stored, the call returns false and the three rows are skipped
		// even if some are absent. With true, all four are deleted and inserted again.
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"AnnouncementIconHeight", "12", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"AnnouncementIconWidth", "22", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"AnnouncementIconAltText", "Announcement Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"AffinityIcon", "affinity.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"AffinityIconHeight", "15", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"AffinityIconWidth", "31", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"AffinityIconAltText", "Affinity Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"BackButton", "back.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "BackButtonHeight", "24",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "BackButtonWidth", "64",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "BackButtonAltText",
				"Back Button", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"BannerIcon", "banner.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "BannerIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "BannerIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "BannerIconAltText",
				"Banner Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"CheckedBoxIcon", "boxcheck.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CheckedBoxIconHeight", "17",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CheckedBoxIconWidth", "17",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CheckedBoxIconAltText",
				"Checked Box Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ClassItemIcon", "clip.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ClassItemIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ClassItemIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ClassItemIconAltText",
				"Class Item Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ClassTitleIcon", "class.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ClassTitleIconHeight", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ClassTitleIconWidth", "17",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ClassTitleIconAltText",
				"Class Title Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"CoachIcon", "coach.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CoachIconHeight", "25",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CoachIconWidth", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CoachIconAltText",
				"Coach Icon", userHash, responseBodyArrayList);
		}
		// Colour, border, padding and spacing values are loaded one at a time without gating, so
		// each is added when absent whatever happened to the icon groups around it.
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "Col1BG",
			"ffffcc", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "Col1TextColor",
			"990000", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "Col2BG",
			"ffeedd", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ColBorder",
			"0", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ColCellPadding",
			"2", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ColCellSpacing",
			"5", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"CommentIcon", "announce.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CommentIconHeight", "12",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CommentIconWidth", "22",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CommentIconAltText",
				"Comment Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ControlPanelIcon", "panel.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ControlPanelIconHeight",
				"19", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ControlPanelIconWidth",
				"18", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ControlPanelIconAltText",
				"Control Panel Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"CourseBitmap1", "interlitbanner.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CourseBitmap1Height", "71",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CourseBitmap1Width", "600",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "CourseBitmap1AltText",
				"Course Banner", userHash, responseBodyArrayList);
		}
		// CourseBitmap2 gates CourseBitmap3 to 5 rather than its own sizes, so none of the course
		// bitmaps after the first gets Height, Width or AltText rows here.
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"CourseBitmap2", "none", userHash, responseBodyArrayList);
		if(bOverwrote) {
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"CourseBitmap3", "none", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"CourseBitmap4", "none", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
				"CourseBitmap5", "none", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"DateIcon", "calendar.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DateIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DateIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DateIconAltText",
				"Date Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"DeadlineIcon", "deadline.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DeadlineIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DeadlineIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DeadlineIconAltText",
				"Deadline Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"DiscussionIcon", "discuss.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DiscussionIconHeight", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DiscussionIconWidth", "27",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DiscussionIconAltText",
				"Discussion Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"DiscussionGroupIcon", "DiscussionGroup.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DiscussionGroupIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DiscussionGroupIconWidth", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DiscussionGroupIconAltText",
				"Reply Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ExamIcon", "exam.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ExamIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ExamIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ExamIconAltText",
				"Exam Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ExpositoryIcon", "expository.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ExpositoryIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ExpositoryIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ExpositoryIconAltText",
				"Expository Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"FileIcon", "file.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "FileIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "FileIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "FileIconAltText",
				"File Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"FillInIcon", "fillin.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "FillInIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "FillInIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "FillInIconAltText",
				"Fill-In Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"GalleryIcon", "gallery.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GalleryIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GalleryIconWidth", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GalleryIconAltText",
				"Gallery Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"GenericItemIcon", "clip.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GenericItemIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GenericItemIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GenericItemIconAltText",
				"Generic Item Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"GenericTitleIcon", "tack.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GenericTitleIconHeight",
				"19", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GenericTitleIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GenericTitleIconAltText",
				"Generic Title Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"GradeIcon", "grades.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GradeIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GradeIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GradeIconAltText",
				"Grade Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"GraphicIcon", "graphic.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GraphicIconHeight", "15",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GraphicIconWidth", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "GraphicIconAltText",
				"Graphic Icon", userHash, responseBodyArrayList);
		}
		// The heading background, colour and font are ungated single rows, like the column colours
		// above.
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "HeadingBG",
			"ffffff", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "HeadingColor",
			"990000", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "HeadingFont",
			"arial", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"HolidayIcon", "holiday.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "HolidayIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "HolidayIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "HolidayIconAltText",
				"Holiday Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ImageMapIcon", "imagemap.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ImageMapIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ImageMapIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ImageMapIconAltText",
				"Image Map Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"JobIcon", "job.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "JobIconHeight", "17",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "JobIconWidth", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "JobIconAltText",
				"Job Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"LibraryIcon", "library.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LibraryIconHeight", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LibraryIconWidth", "31",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LibraryIconAltText",
				"Library Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"LogonBitmap1", "serfbanner.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LogonBitmap1Height", "133",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LogonBitmap1Width", "600",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LogonBitmap1AltText",
				"Serf Banner", userHash, responseBodyArrayList);
		}
		// LogonBitmap2 is stored as one ungated row with no size or text rows.
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LogonBitmap2",
			"none", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"LongDivider", "longbar.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LongDividerHeight", "5",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LongDividerWidth", "600",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LongDividerAltText",
				"Long Divider", userHash, responseBodyArrayList);
		}
		// Every Styles Value is text, so switches such as these and numbers such as heights are
		// stored as strings.
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "LayoutViaStyleSheet",
			"No", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DisplayLeftSidebar",
			"No", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "DisplayRightSidebar",
			"No", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MailIcon", "mail.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MailIconHeight", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MailIconWidth", "31",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MailIconAltText",
				"Mail Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ManageIcon", "manage.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ManageIconHeight", "22",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ManageIconWidth", "34",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ManageIconAltText",
				"Manage Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBarIcon", "menubar.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBarIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBarIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBarIconAltText",
				"Menu Bar Icon", userHash, responseBodyArrayList);
		}
		// The menu bitmap groups share a 33-pixel height; MenuBitmap8 differs only in its width of
		// 66 instead of 76.
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap1", "serfsup.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap1Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap1Width", "76",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap1AltText",
				"Serf's Up", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap2", "email.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap2Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap2Width", "76",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap2AltText",
				"E-mail", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap3", "courses.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap3Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap3Width", "76",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap3AltText",
				"Courses", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap4", "questions.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap4Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap4Width", "76",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap4AltText",
				"Questions", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap5", "contacts.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap5Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap5Width", "76",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap5AltText",
				"Contacts", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap6", "gethelp.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap6Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap6Width", "76",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap6AltText",
				"Help", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap7", "ticket.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap7Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap7Width", "76",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap7AltText",
				"Ticket", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MenuBitmap8", "logout.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap8Height", "33",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap8Width", "66",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap8AltText",
				"Logout", userHash, responseBodyArrayList);
		}
		// MenuBitmap9 and 10 and all MenuLink values are ungated, so each is added whenever
		// absent. MenuLink7 and MenuLink8 hold plain words, while the links before them hold
		// URL-style strings.
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap9",
			"none", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuBitmap10",
			"none", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink1",
			"http://www.university.example/serf", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink2",
			"mailto:", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink3",
			"http://www.university.example/ContEd/webhp.html", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink4",
			"http://www.university.example/serf/questions.html", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink5",
			"http://www.university.example/serf/contacts.html", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink6",
			"http://www.university.example/serf/help.html", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink7",
			"Ticket", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MenuLink8",
			"logout", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MovieIcon", "movieicon.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MovieIconHeight", "14",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MovieIconWidth", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MovieIconAltText",
				"Movie Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"MultipleChoiceIcon", "choice.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MultipleChoiceIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MultipleChoiceIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "MultipleChoiceIconAltText",
				"Multiple Choice Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"NewsletterIcon", "newsletter.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "NewsletterIconHeight", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "NewsletterIconWidth", "28",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "NewsletterIconAltText",
				"Newsletter Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"NextButton", "next.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "NextButtonHeight", "24",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "NextButtonWidth", "64",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "NextButtonAltText",
				"Next Button", userHash, responseBodyArrayList);
		}
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "PrimaryFillColor",
			"ffeedd", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ObservationalIcon", "observational.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ObservationalIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ObservationalIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ObservationalIconAltText",
				"Observational Icon", userHash, responseBodyArrayList);
		}
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "OptBorder",
			"0", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ReminderIcon", "reminder.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ReminderIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ReminderIconWidth", "14",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ReminderIconAltText",
				"Reminder Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ReplyIcon", "reply.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ReplyIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ReplyIconWidth", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ReplyIconAltText",
				"Reply Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SchoolIcon", "school.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SchoolIconHeight", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SchoolIconWidth", "17",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SchoolIconAltText",
				"School Icon", userHash, responseBodyArrayList);
		}
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ScreenBG",
			"ffffff", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SecondaryFillColor",
			"ffffcc", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ShortAnswerIcon", "shortanswer.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ShortAnswerIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ShortAnswerIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ShortAnswerIconAltText",
				"Short Answer Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"ShuffleIcon", "shuffle.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ShuffleIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ShuffleIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "ShuffleIconAltText",
				"Shuffle Icon", userHash, responseBodyArrayList);
		}
		// SliderCenter, SliderLeft, SliderMiddle and SliderRight gate only Height and Width rows;
		// unlike SliderIcon and the other icons they get no AltText row.
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SliderCenter", "sliderCenter.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderCenterHeight", "14",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderCenterWidth", "22",
				userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SliderIcon", "slider.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderIconAltText",
				"Slider Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SliderLeft", "sliderleft.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderLeftHeight", "14",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderLeftWidth", "22",
				userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SliderMiddle", "sliderMiddle.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderMiddleHeight", "14",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderMiddleWidth", "22",
				userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SliderRight", "sliderRight.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderRightHeight", "14",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SliderRightWidth", "22",
				userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SoundIcon", "sound.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SoundIconHeight", "20",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SoundIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SoundIconAltText",
				"Sound Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"StrandIcon", "strand.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "StrandIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "StrandIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "StrandIconAltText",
				"Strand Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"SubtopicIcon", "subtopic.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SubtopicIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SubtopicIconWidth", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "SubtopicIconAltText",
				"Subtopic Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TableIcon", "table.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TableIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TableIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TableIconAltText",
				"Table Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TopicIcon", "topic.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TopicIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TopicIconWidth", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TopicIconAltText",
				"Topic Icon", userHash, responseBodyArrayList);
		}
		// TrackDoneIcon and its AltText are two ungated rows with no size rows, unlike the gated
		// TrackingIcon group below.
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrackDoneIcon",
			"boxcheck.gif", userHash, responseBodyArrayList);
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrackDoneIconAltText",
			"Tracking Done Icon", userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TrackingIcon", "tracking.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrackingIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrackingIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrackingIconAltText",
				"Tracking Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TrailerIcon", "trailer.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIconAltText",
				"Trailer Icon", userHash, responseBodyArrayList);
		}
		// The numbered trailer icons add a Link row inside their gated group, written between
		// Height and Width.
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TrailerIcon1", "udletters.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon1Height", "45",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon1Link",
				"http://www.university.example", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon1Width", "131",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon1AltText",
				"University Logo", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TrailerIcon2", "chep.jpg", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon2Height", "44",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon2Link",
				"http://www.university.example/center", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon2Width", "35",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon2AltText",
				"Center Logo", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TrailerIcon3", "pbs.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon3Height", "32",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon3Link",
				"http://www.pbs.org/learn/als", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon3Width", "79",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon3AltText",
				"PBS Logo", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TrailerIcon4", "serficon.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon4Height", "80",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon4Link",
				"http://www.university.example/serf", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon4Width", "72",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerIcon4AltText",
				"Serf Logo", userHash, responseBodyArrayList);
		}
		// The &reg; entity is stored as written. LoadDefaultStyleParm still passes this text
		// through ConvertCriticalCharsToHtmlHexCodes before storing it.
		string TrailerText = "Serf&reg; is a registered trademark of Eldavia Corporation.";
		LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrailerText",
			TrailerText, userHash, responseBodyArrayList);
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"TrueFalseIcon", "truefalse.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrueFalseIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrueFalseIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "TrueFalseIconAltText",
				"True-False Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"UncheckedBoxIcon", "box.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "UncheckedBoxIconHeight",
				"17", userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "UncheckedBoxIconWidth", "17",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "UncheckedBoxIconAltText",
				"Unchecked Box Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"VacationIcon", "holiday.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "VacationIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "VacationIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "VacationIconAltText",
				"Vacation Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"WebfolioIcon", "webfolio.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebfolioIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebfolioIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebfolioIconAltText",
				"Webfolio Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"WebqueryIcon", "webquery.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebqueryIconHeight", "17",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebqueryIconWidth", "16",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebqueryIconAltText",
				"Webquery Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"WebSiteIcon", "webSiteIcon.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebSiteIconHeight", "31",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebSiteIconWidth", "30",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WebSiteIconAltText",
				"Web Site Icon", userHash, responseBodyArrayList);
		}
		bOverwrote = LoadDefaultStyleParm(desired_id, bOverwriteExistingValues,
			"WeightIcon", "weight.gif", userHash, responseBodyArrayList);
		if(bOverwrote) { 
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WeightIconHeight", "19",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WeightIconWidth", "18",
				userHash, responseBodyArrayList);
			LoadDefaultStyleParm(desired_id, bOverwriteExistingValues, "WeightIconAltText",
				"Weight Icon", userHash, responseBodyArrayList);
		}

		// The closing message names the StyleID that was filled, which on a rerun is the existing
		// slot's ID.
		msg = "The Serf default style has been loaded into StyleID " + desired_id;
		AppendToSerfMonitorTable(msg);
		// True is returned once the slot ID is known, whether or not any parameter rows were
		// written; the individual LoadDefaultStyleParm results do not affect it.
		return true;
	} // LoadSerfDefaultStyle



	/// <summary>Stores a single style parameter for the given style; returns false if the parameter
	/// already existed and was left unchanged.
	/// </summary>
	public bool LoadDefaultStyleParm(int iStyleID, bool bOverwriteExistingValues,
		string sParameter, string sValue, System.Collections.Hashtable userHash,
		System.Collections.ArrayList responseBodyArrayList) {

		bool alreadyExists = false;

		/* See if the row already exists */
		string sSql = "select StyleID from Styles where StyleID = " + iStyleID + " and Parameter = '" +
			sParameter + "'";
		// The lookup selects StyleID, so a found row comes back as a boxed int; a row counts as
		// present only when the result is non-null and a value type.
		object obj = SubmitSqlExecuteScalar(sSql, userHash);
		if(obj != null) {
			if(obj.GetType().IsValueType) { // it exists
				alreadyExists = true;
			}
		}

		/* If it exists and we do not want to overwrite it, bail out and do not do anything */
		if((alreadyExists == true) && (bOverwriteExistingValues == false)) {
			// Returning false here is the only way this method reports that a row was left
			// unchanged, and the gated groups in LoadSerfDefaultStyle rely on it to skip dependent
			// rows.
			return false;
		}

		/* If it exists and we want to overwrite it, delete it */
		if((alreadyExists == true) && (bOverwriteExistingValues == true)) {
			// Overwriting is a delete followed by a fresh insert rather than an update; because
			// Styles has no key, the delete also removes any duplicate rows for the same StyleID
			// and Parameter.
			sSql = "delete from Styles where StyleID = " + iStyleID + " and Parameter = '" +
				sParameter + "'";
			SubmitSQLExecuteNonQuery(sSql, userHash);
		}

		/* Now insert the new row */
		sSql = "insert into Styles values (" + iStyleID + ", '" + sParameter + "', '" +
			ConvertCriticalCharsToHtmlHexCodes(sValue) + "')";
		// Only sValue passes through ConvertCriticalCharsToHtmlHexCodes before insertion;
		// sParameter and iStyleID go into the statement as given. Only Styles is written, so the
		// converted value must fit the 255-character Value column.
		SubmitSQLExecuteNonQuery(sSql, userHash);

		/* Indicate that the parameter was set and inserted, or stayed the same and we didn't
			want to change it, which are two different things; if it stayed the same, we skip
			misc stylesheet items */

		return true;
	} // LoadDefaultStyleParm



	/// <summary>Gets the largest value in existing rows in the database for global ID columns</summary>	
	public ArrayList seedGlobalColumnIdentities(Hashtable userHash) {

		// arrayList collects the two messages getMaxValueForColumnFromTable adds for each missing
		// table, and it is returned so create can append them to the monitor.
		ArrayList arrayList = new ArrayList();

		/* well-known tables */
		c.identityUserIDinUsersTable = getMaxValueForColumnFromTable("UserID", "Users",
			userHash, arrayList);
		// Each assignment stores the current maximum of one table's ID column. UserIDs 1, 2 and 5
		// give 5, an empty table gives 0, and a missing table gives -1.
		c.identityCourseIDinCoursesTable = getMaxValueForColumnFromTable("CourseID", "Courses",
			userHash, arrayList);
		c.identityRoomIDinRoomsTable = getMaxValueForColumnFromTable("RoomID", "Rooms",
			userHash, arrayList);
		c.identityRosterIDinRosterIndexTable = getMaxValueForColumnFromTable("RosterID", "RosterIndex",
			userHash, arrayList);
		c.identitySyllabusIDinSyllabiTable = getMaxValueForColumnFromTable("SyllabusID", "Syllabi",
			userHash, arrayList);
		c.identityEventIDinEventsTable = getMaxValueForColumnFromTable("EventID", "Events",
			userHash, arrayList);
		c.identityDateIDinCalendarsTable = getMaxValueForColumnFromTable("DateID", "Calendars",
			userHash, arrayList);
		c.identityCalendarIDinCalendarIndexTable = getMaxValueForColumnFromTable("CalendarID",
			"CalendarIndex", userHash, arrayList);
		c.identityDateIDinUserCalendarsTable = getMaxValueForColumnFromTable("DateID", "UserCalendars",
			userHash, arrayList);
		c.identityStyleIDinStyleIndexTable = getMaxValueForColumnFromTable("StyleID", "StyleIndex",
			userHash, arrayList);
		c.identityTransIDinTransIndexTable = getMaxValueForColumnFromTable("TransID", "TransIndex",
			userHash, arrayList);
		c.identityForumIDinForumIndexTable = getMaxValueForColumnFromTable("ForumID", "ForumIndex",
			userHash, arrayList);
		c.identityDatasetIDinDatasetsTable = getMaxValueForColumnFromTable("DatasetID", "Datasets",
			userHash, arrayList);
		c.identityVarIDinVariablesTable = getMaxValueForColumnFromTable("VarID", "Variables",
			userHash, arrayList);
		c.identityItemIDinItemIndexTable = getMaxValueForColumnFromTable("ItemID", "ItemIndex",
			userHash, arrayList);
		c.identityPoolIDinPoolIndexTable = getMaxValueForColumnFromTable("PoolID", "PoolIndex",
			userHash, arrayList);
		c.identityModuleIDinModuleIndexTable = getMaxValueForColumnFromTable("ModuleID",
			"ModuleIndex", userHash, arrayList);
		c.identityDiagnosisIDinDiagnosesTable = getMaxValueForColumnFromTable("DiagnosisID",
			"Diagnoses", userHash, arrayList);
		c.identityPortalIDinPortalIndexTable = getMaxValueForColumnFromTable("PortalID",
			"PortalIndex", userHash, arrayList);
		c.identityVisitIDinVisitsTable = getMaxValueForColumnFromTable("VisitID",
			"Visits", userHash, arrayList);
		c.identityTicketOfficeIDinTicketOfficeIndexTable = getMaxValueForColumnFromTable("TicketOfficeID",
			"TicketOfficeIndex", userHash, arrayList);
		c.identityPendingRegistrationIDinPendingRegistrationsTable
			= getMaxValueForColumnFromTable("PendingRegistrationID", "PendingRegistrations",
			userHash, arrayList);
		c.identityDataSourceIDinDataSourcesTable = getMaxValueForColumnFromTable("DataSourceID",
			"DataSources", userHash, arrayList);
		c.identityAffinityClusterIDinAffinityClusterIndexTable
			= getMaxValueForColumnFromTable("AffinityClusterID", "AffinityClusterIndex",
			userHash, arrayList);
		c.identityAffinityIDinAffinityIndexTable = getMaxValueForColumnFromTable("AffinityID",
			"AffinityIndex", userHash, arrayList);
		c.identityAffinityRoleIDinAffinityRolesIndexTable
			= getMaxValueForColumnFromTable("AffinityRoleID", "AffinityRolesIndex",
			userHash, arrayList);
		c.identityAffinityClusterPropertyIDinAffinityClusterPropertiesTable
			= getMaxValueForColumnFromTable("AffinityClusterPropertyID", "AffinityClusterProperties",
			userHash, arrayList);
		c.identityAffinityPropertyIDinAffinityPropertiesTable
			= getMaxValueForColumnFromTable("AffinityPropertyID", "AffinityProperties",
			userHash, arrayList);
		c.identityAffinityMemberIDinAffinityMembersTable
			= getMaxValueForColumnFromTable("AffinityMemberID", "AffinityMembers",
			userHash, arrayList);
		c.identityAffinityPrivilegeIDinAffinityPrivilegesTable
			= getMaxValueForColumnFromTable("AffinityPrivilegeID", "AffinityPrivileges",
			userHash, arrayList);
		c.identityAffinityStatusIDinAffinityStatusTable
			= getMaxValueForColumnFromTable("AffinityStatusID", "AffinityStatus",
			userHash, arrayList);
		c.identityThreadedForumIDinThreadedForumIndexTable
			= getMaxValueForColumnFromTable("ThreadedForumID", "ThreadedForumIndex",
			userHash, arrayList);
		c.identityThreadedForumPropertyIDinThreadedForumPropertiesTable
			= getMaxValueForColumnFromTable("ThreadedForumPropertyID", "ThreadedForumProperties",
			userHash, arrayList);
		// ThreadedForumMessages and LibraryPostings both use a column named PostID; each maximum
		// is read from its own table and stored in its own field.
		c.identityPostIDinThreadedForumMessagesTable
			= getMaxValueForColumnFromTable("PostID", "ThreadedForumMessages",
			userHash, arrayList);
		c.identityLibraryIDinLibraryIndexTable = getMaxValueForColumnFromTable("LibraryID", "LibraryIndex",
			userHash, arrayList);
		c.identityLibraryPropertyIDinLibraryPropertiesTable
			= getMaxValueForColumnFromTable("LibraryPropertyID", "LibraryProperties",
			userHash, arrayList);
		c.identityPostIDinLibraryPostingsTable
			= getMaxValueForColumnFromTable("PostID", "LibraryPostings",
			userHash, arrayList);
		c.identityEzineIDinEzineIndexTable = getMaxValueForColumnFromTable("EzineID", "EzineIndex",
			userHash, arrayList);
		c.identityEzinePropertyIDinEzinePropertiesTable = getMaxValueForColumnFromTable("EzinePropertyID",
			"EzineProperties", userHash, arrayList);
		c.identityIssueIDinEzineIssuesTable = getMaxValueForColumnFromTable("IssueID",
			"EzineIssues", userHash, arrayList);
		c.identityModulePropertyIDinModulePropertiesTable
			= getMaxValueForColumnFromTable("ModulePropertyID", "ModuleProperties",
			userHash, arrayList);
		c.identityUserPropertyIDinUserPropertiesTable
			= getMaxValueForColumnFromTable("UserPropertyID", "UserProperties",
			userHash, arrayList);
		c.identityCommunityIDinCommunityIndexTable
			= getMaxValueForColumnFromTable("CommunityID", "CommunityIndex",
			userHash, arrayList);
		c.identityCommunityPropertyIDinCommunityPropertiesTable
			= getMaxValueForColumnFromTable("CommunityPropertyID", "CommunityProperties",
			userHash, arrayList);
		c.identityLatestHitIDinLatestHitsTable
			= getMaxValueForColumnFromTable("LatestHitID", "LatestHits",
			userHash, arrayList);
		c.identityForgottenPasswordIDinForgottenPasswordsTable
			= getMaxValueForColumnFromTable("ForgottenPasswordID", "ForgottenPasswords",
			userHash, arrayList);
		c.identityAnnouncementIDinAnnouncementsTable
			= getMaxValueForColumnFromTable("AnnouncementID", "Announcements",
			userHash, arrayList);
		// Profiles is read last. A table that gains a global ID column needs its own line here as
		// well as a branch in createTable and calls in create and SeeIfAllSerfTablesExist.
		c.identityProfileSettingIDinProfilesTable
			= getMaxValueForColumnFromTable("ProfileSettingID", "Profiles",
			userHash, arrayList);
		return arrayList;
	} // seedGlobalColumnIdentities




	/// <summary>Returns the highest allocated value for a given column in a given table.</summary>	
	public int getMaxValueForColumnFromTable(string sColumnName, string sTableName,
		Hashtable userHash, ArrayList errorReportArrayList) {

		// value starts at -1, the result kept only for a missing table; an existing table ends
		// with its maximum or 0.
		int value = -1;
		string sql = "";
		bool nullObj=false;
		/* First, see if the table exists */
		sql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" +
			sTableName + "'";
		object obj = SubmitSqlExecuteScalar(sql, userHash);
		if(obj == null) {
			nullObj=true;
		}

		 // A missing table is reported with two strings in errorReportArrayList, and -1 is
		 // returned before the Max query, so no query runs against an absent table.
		 if(nullObj) { // the table doesn't exist
				string firstResponse_string = "The " + sTableName + " table does not exist.";
				errorReportArrayList.Add(firstResponse_string);
				errorReportArrayList.Add("Click the Create Tables button to create it.");
				return -1;
		} 

		// determine the largest id number in the table
		sql = "select Max(" + sColumnName + ") from " + sTableName;
		// sColumnName and sTableName are placed into the statement unquoted, so they must be the
		// plain names used in createTable.
		obj = SubmitSqlExecuteScalar(sql, userHash);
		// Max over an empty table returns DBNull (null from SubmitSqlExecuteScalar), which is not a
		// value type, so an empty table yields 0. Any value type other than int would fail the cast.
		if(obj != null && obj.GetType().IsValueType) {
			value = (int) obj;
		} else { // no data is in the table
			value = 0;
		}

		return value;
	} // getMaxValueForColumnFromTable




	/// <summary>Tries to detect and correct situations where new features are not enabled using
	/// old tables.</summary>	
	public void MakeDesignChangesOnOldTables(System.Collections.Hashtable bogusHash, 
		System.Collections.ArrayList bogusArrayList) {

		// iCurrentDimensions is shared by both COL_LENGTH checks; each check overwrites it before
		// reading it.
		int iCurrentDimensions = -1;
		string sSql;

		/* Look for an undersized CD column in the Users table -- it needs 80 wide */
		sSql = "SELECT COL_LENGTH('Users','CD')AS 'VarChar'";
		// COL_LENGTH gives the defined length in bytes, which for varchar equals the character
		// count. It gives NULL when the table or column does not exist, and then nothing is
		// changed. A CD column defined as varchar(40) gives 40, below 80, so it is widened.
		object obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		if(obj != null) {
			if(obj.GetType().IsValueType) {
				// Convert.ToInt32 accepts whatever numeric type the length arrives as, whereas a
				// direct (int) unboxing cast would need the value to be boxed as exactly int.
				iCurrentDimensions = System.Convert.ToInt32(obj);
				if(iCurrentDimensions < 80) {
					sSql = "ALTER TABLE Users ALTER COLUMN CD VARCHAR(80) NULL";
					// The ALTER goes through the scalar helper; its result lands in obj but is
					// replaced by the next query before anything reads it.
					obj = SubmitSqlExecuteScalar(sSql, bogusHash);
				}
			}
		}

		/* Look for a missing Hash column in the Users table: it needs to exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'Users' AND COLUMN_NAME = 'Hash'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		// A missing column makes the lookup return null, so the column is added; the string
		// comparison is a second test on the returned name. Running this method again finds the
		// column and skips the ALTER, so repeated calls change nothing.
		if((obj == null) || (obj.ToString() != "Hash")) {
         // ADD appends Hash as the last column of Users, the same position it has in the Users
         // create statement that the positional SerfAdmin insert relies on.
         sSql = "ALTER TABLE Users ADD Hash varchar(64) NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}

		/* Look for a missing SaltyKey column in the ForgottenPasswords table: it must exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'ForgottenPasswords' AND COLUMN_NAME = 'SaltyKey'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		// SaltyKey is checked and added before SerfName, so an upgraded ForgottenPasswords table
		// ends with the same two columns in the same order as a new one.
		if((obj == null) || (obj.ToString() != "SaltyKey")) {
         sSql = "ALTER TABLE ForgottenPasswords ADD SaltyKey varchar(16) NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}

		/* Look for a missing SerfName column in the ForgottenPasswords table: it must exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'ForgottenPasswords' AND COLUMN_NAME = 'SerfName'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		if((obj == null) || (obj.ToString() != "SerfName")) {
         sSql = "ALTER TABLE ForgottenPasswords ADD SerfName varchar(60) NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}

		/* Look for an undersized CD column in the Visits table -- it needs 80 wide */
		sSql = "SELECT COL_LENGTH('Visits','CD')AS 'VarChar'";
		// Visits gets the same COL_LENGTH widening test as the CD column of Users.
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		if(obj != null) {
			if(obj.GetType().IsValueType) {
				iCurrentDimensions = System.Convert.ToInt32(obj);
				if(iCurrentDimensions < 80) {
					sSql = "ALTER TABLE Visits ALTER COLUMN CD VARCHAR(80) NULL";
					obj = SubmitSqlExecuteScalar(sSql, bogusHash);
				}
			}
		}

		/* Look for a missing TimeZone column in the Courses table: it needs to exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'Courses' AND COLUMN_NAME = 'TimeZone'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		// Each column added here is nullable, so rows that existed before the upgrade hold null in
		// it.
		if((obj == null) || (obj.ToString() != "TimeZone")) {
         sSql = "ALTER TABLE Courses ADD TimeZone Int NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}

		/* Look for a missing Indexing column in the Events table: it needs to exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'Events' AND COLUMN_NAME = 'Indexing'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		// Indexing, IndexLabel and IndexIcon are checked and added one at a time, in the order
		// they end the Events create statement, so a partly upgraded table gets only what it
		// lacks.
		if((obj == null) || (obj.ToString() != "Indexing")) {
         sSql = "ALTER TABLE Events ADD Indexing Smallint NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}

		/* Look for a missing IndexLabel column in the Events table: it needs to exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'Events' AND COLUMN_NAME = 'IndexLabel'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		if((obj == null) || (obj.ToString() != "IndexLabel")) {
         sSql = "ALTER TABLE Events ADD IndexLabel varchar(255) NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}

		/* Look for a missing IndexIcon column in the Events table: it needs to exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'Events' AND COLUMN_NAME = 'IndexIcon'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		if((obj == null) || (obj.ToString() != "IndexIcon")) {
         sSql = "ALTER TABLE Events ADD IndexIcon varchar(255) NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}

		/* Look for a missing CombinedPoints column in the ModuleStatus table: it needs to exist */
		sSql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
				"'ModuleStatus' AND COLUMN_NAME = 'CombinedPoints'";
		obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		// Only CombinedPoints is looked up: when it is absent, both CombinedPoints and
		// CombinedWeights are added, and when it is present neither ALTER runs.
		if((obj == null) || (obj.ToString() != "CombinedPoints")) {
			/* go ahead and add the points column, because there is no column */
         sSql = "ALTER TABLE ModuleStatus ADD CombinedPoints int NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
			// CombinedWeights is added right after CombinedPoints so the pair lands in the same
			// order as at the end of the ModuleStatus create statement.
			sSql = "ALTER TABLE ModuleStatus ADD CombinedWeights int NULL";
			obj = SubmitSqlExecuteScalar(sSql, bogusHash);
		}
	} // MakeDesignChangesOnOldTables




	/// <summary>Populates the user-provided System.Collections.ArrayList with filenames.</summary>	
	public bool getFilenamesFromDirIntoArrayList(string sDirectory, System.Collections.ArrayList ArrayList) {

		/* See if the directory exists */
		if(System.IO.Directory.Exists(sDirectory) == false) {
			// False signals only a missing directory; an existing empty directory returns true and
			// adds nothing.
			return false;
		}

		/* since we are dealing with files, we have to append from root dir on up to get the file's fully
			qualified path */

		string holderFileSpec = null;
		// GetFileSystemEntries lists both files and subdirectories of this one level, without
		// recursion, and the File.Exists test below drops the subdirectories.
		foreach(string sDir_str in System.IO.Directory.GetFileSystemEntries(sDirectory)) {
			holderFileSpec = sDirectory;
			// A "/" is added only when sDirectory does not already end with one, so "data" and
			// "data/" both give "data/name".
			if(holderFileSpec.EndsWith("/") == false) {
				holderFileSpec = holderFileSpec + "/";
			}
			holderFileSpec = holderFileSpec + System.IO.Path.GetFileName(sDir_str);
			// For sDirectory "data" with a file a.txt and a folder sub, "data/a.txt" passes
			// File.Exists and is added, while "data/sub" fails and is skipped.
			if(System.IO.File.Exists(holderFileSpec)) {
				// The entry string from GetFileSystemEntries is added, not the rebuilt
				// holderFileSpec, and entries are appended after whatever the caller's list
				// already holds.
				ArrayList.Add(sDir_str);
			}
		}

		return true;
	} // getFilenamesFromDirIntoArrayList

	} // class
} // namespace
