/*
 * Holds the program's shared settings, state and numeric and string codes as public static fields
 * of the class c, which declares no methods. Paths, switches and size limits begin at the values
 * written here. Most are plain static fields rather than const, so any code may reassign them
 * while the application runs, and the change lasts until the application domain unloads. The codes
 * form families, and many families reuse the same numbers, so a value means something only against
 * the column or table it is compared with. Static initializers run top to bottom, so a field
 * computed from another must stay below it.
 */
using System;
using System.Data.SqlClient;

using System.Collections;

using System.Xml.Xsl;

using System.Web;



using System.Net.Mail;


namespace Serf
{
// Class c  ---------------- c
//
// General definitions.


public class c : Utility
	{
	/// <summary>
	/// None of these directory and URL strings has an initializer, so each is null until something
	/// assigns it. Joining parts with + treats a null part as empty and yields a path without its
	/// root, while Path.Combine throws ArgumentNullException on a null argument. Code that runs
	/// before the assignment therefore fails in different ways depending on how it joins the parts.
	/// </summary>
	public static  string  sSerfDirectory;							// Set by the Initialize function (from .config file).
	public static  string  sSerfWebDirectoryURL;
	public static  string  sSerfSocializationDirectoryConfigSetting;
	public static  string  sSerfSocializationDirectoryURL;

	/// <summary>
	/// These configuration-setting strings are separate variables from the directory and URL fields
	/// around them. This class copies nothing between a setting and the folder or URL it names, so
	/// assigning one leaves the other unchanged.
	/// </summary>
	public static  string  sSerfWebDirectoryConfigSetting;
	public static  string  sSerfUrlConfigSetting;

	public static  string  sSerfWebDirectory;					// Subfolder of sSerfDirectory
	public static  string  sSerfTextDirectory;					// Subfolder of sSerfDirectory.
	public static  string  sSerfBackupDirectory;					// Subfolder of sSerfDirectory.  Backup/Restore
	public static  string  sSerfDebugDirectory;					// Subfolder of sSerfDirectory.  Output files for debugging.
	public static  string  sSerfBackpackDirectory;					// Subfolder of sSerfDirectory.
	public static  string  sSerfSubmitDirectory;					// Subfolder of sSerfDirectory.  Folder to save student
											// submitted files to.
	public static  string  sSerfLibraryDirectory;					// Subfolder of sSerfDirectory.
	public static  string  sSerfEzineDirectory;					// Subfolder of sSerfDirectory.
	public static  string  sSerfSocializationDirectory;				// Subfolder of sSerfDirectory.


		// ------------------ These are all static values
	public static  string  sFilenameOfSerfConfig;
	/// <summary>
	/// Both address strings start null and are independent of each other. Nothing in this class
	/// keeps them in step, so a reader must test the one it actually uses.
	/// </summary>
	public static  string  sMyIPAddress;
	public static  string  sRawIpAddressOfThisServer;
	/// <summary>
	/// DateTime is a value type, so this field is never null. Until assigned it holds
	/// DateTime.MinValue, midnight of 1 January of year 1, so any real file timestamp is later than
	/// it. A test such as fileTime &gt; dtDateTimeOfSerfConfig is therefore true the first time it
	/// runs after the class loads.
	/// </summary>
	public static  DateTime  dtDateTimeOfSerfConfig;



	/// <summary>
	/// The four authentication modes are the distinct values 1 to 4, and iAuthentication further
	/// down starts at the first of them. They are static fields, not const, so they cannot serve as
	/// plain case labels in a switch, and callers compare them with == instead.
	/// </summary>
	public static int AUTHENTICATEbyIPADDRESS		= 1;
	public static int AUTHENTICATEbyUSERIDandIPADDRESS	= 2;
	public static int AUTHENTICATEbyUSERID			= 3;
	public static int AUTHENTICATEbySESSIONIDinURL		= 4;


	// The following macro names refer to indices into string tables.
	public static  int  EVENTSTRINGS   = 1;
	/// <summary>
	/// Each ...STRINGS name selects one string table by a small integer. The value, not where the
	/// line sits, identifies a table. Moving these lines therefore changes nothing, while
	/// renumbering one sends every user of that name to a different table.
	/// </summary>
	public static  int  ANSWERSTRINGS  = 2;
	public static  int  COMMENTSTRINGS = 3;
	public static  int  CALENDARSTRINGS = 4;
	public static  int  USERCALENDARSTRINGS = 5;
	public static  int  STYLESTRINGS    = 6;
	/// <summary>
	/// The values are not in source order: 11 sits between 6 and 7, and 10 comes last, after 14.
	/// Together the fourteen names use each number from 1 to 14 exactly once, so a new table index
	/// must be checked against the whole list, not just the last line.
	/// </summary>
	public static  int  DIAGNOSTICSTRINGS = 11;
	public static  int  FORUMSTRINGS = 7;
	public static  int  ITEMSTRINGS = 8;
	public static  int  MODULESTRINGS = 9;
	public static  int  TRANSSTRINGS = 12;
	public static  int  BACKPACKSTRINGS = 13;
	public static  int  LONGANSWERSTRINGS = 14;
	public static  int  ITEMRESULTSTRINGS = 10;


	/// <summary>
	/// Color selectors run from 0 to 4. NOCOLOR is 0, which is also the default of any int field or
	/// array element left unassigned, so a selector nobody sets reads as NOCOLOR.
	/// </summary>
	public static  int  NOCOLOR = 0;
	public static  int  SCREENTEXTCOLOR = 1;
	public static  int  COL1TEXTCOLOR = 2;
	public static  int  COL2TEXTCOLOR = 3;
	public static  int  CONTROLSTEXTCOLOR = 4;



		// ---------- Error-Handling
	public static  string  MUST_DISPLAY_FEEDBACK_SENTINEL = "~~MustDisplay~~";


	/// <summary>
	/// The connection string starts out pointing at the Serf database on the local server. It is a
	/// mutable static, so it can be replaced at run time, and a reader gets whatever text is stored
	/// at the moment it reads. The per-portal connection strings further down are separate lists
	/// that this field does not consult.
	/// </summary>
	public static  string  sSqlConnectionString = "server=localhost;uid=sa;pwd=;database=Serf";



		// ---------------- CONTROL PARAMETERS ----------------


	public static bool bDeletedExpiredStates = false;

	/// <summary>
	/// Starts false whenever the class loads, so a new application domain always reports syllabi
	/// and calendars as not yet loaded. The loading semaphore and its timestamp further down
	/// likewise start at zero.
	/// </summary>
	public static bool bSyllabiAndCalendarsLoaded = false;


	/// <summary>
	/// bAllowSubmitFileAssignments starts true and bInstructorMayDeleteFromRoster starts false. As
	/// with every static here, a value set at run time lasts only until the application domain
	/// unloads. After that, these initializers run again and restore the written defaults.
	/// </summary>
	public static bool  bAllowSubmitFileAssignments = true;

	public static bool  bInstructorMayDeleteFromRoster = false;

	public static bool  bRamCookies = true;
	public static int   iCookieTime = 90;



	/// <summary>
	/// All seven trace switches in this group start false. Each is a separate field, so setting
	/// bSystemTrace, for example, leaves bTraceSql, bTraceHeaders and the remote and Captivate
	/// traces as they were.
	/// </summary>
	public static bool  bSystemTrace = false;
	public static bool  bTraceHeaders = false;
	public static bool  bTraceSql = false;
	/// <summary>
	/// Starts false on every class load, as does bReadConfigurationParametersIsAlreadyUnderway
	/// further down. A new application domain therefore begins with initialization not yet finished
	/// and no configuration read in progress.
	/// </summary>
	public static bool  bSerfHasInitialized = false;

	public static bool  bTraceRemoteStudentCreation = false;
	public static bool  bTraceRemoteCDsetup = false;
	public static bool  bTraceCaptivate = false;
	public static bool  bTraceRemoteCDinfo = false;


	/// <summary>
	/// The submit limit equals iMaxUploadFileSize below, 1,000,000 each. All these limits are int,
	/// whose maximum is 2,147,483,647. Raising one past about 2.1 billion needs a wider type, and a
	/// product such as a limit times a count can overflow int well before that.
	/// </summary>
	public static int  iMaxSubmitFileSize = 1000000;

	public static bool  bAllowWebsiteUploads = true;
	public static int  iMaxUploadFileSize = 1000000;
	/// <summary>
	/// Ten times iMaxUploadFileSize, 10,000,000 against 1,000,000. If both count in the same unit,
	/// ten uploads at the single-file limit add up to it exactly.
	/// </summary>
	public static int  iMaxUploadBytesPerAuthor = 10000000;
	/// <summary>
	/// 500,000 is half of iMaxSubmitFileSize and one hundred times iMaxAnnouncementBytesPerCourse
	/// (5,000) below.
	/// </summary>
	public static int  iMaxResponseBytesPerStudentPerTextarea = 500000;

	public static int  iMaxAnnouncementBytesPerCourse = 5000;


	public static bool  bDisplayFeaturesNotYetImplemented = false;


	public static bool  bRemoveHeads = false;

	/// <summary>
	/// This initializer reads AUTHENTICATEbyIPADDRESS, which is declared above it, so it gets 1.
	/// Static field initializers run in textual order. If this line were moved above that field, it
	/// would read the field's default, 0, which matches none of the four modes.
	/// </summary>
	public static int  iAuthentication = AUTHENTICATEbyIPADDRESS;

	/// <summary>
	/// 90 minutes. Multiplied by MILLISECONDSPERMINUTE, which is a long, this gives 5,400,000
	/// milliseconds, an hour and a half. Because one operand is long, the product is computed as
	/// long, so even large minute counts cannot overflow int in that multiplication.
	/// </summary>
	public static int  iExpiredTimeThresholdMinutes = 90;

	/// <summary>
	/// One minute, which is 60,000 milliseconds when multiplied by MILLISECONDSPERMINUTE.
	/// </summary>
	public static int  iLockExpirationTimeMinutes = 1;

		// ---------------- CONTROL PARAMETERS which are related to the Mailing of System Information ----------------


	public static string  sSysadminEmailAddress = "";


	/// <summary>
	/// The mail settings start as empty strings rather than null. Calling string members such as
	/// Length or Trim on them therefore does not throw, even before they are filled.
	/// </summary>
	public static string  sSmtpServer = "";

	public static string  sSmtpUserName = "";


	public static string  sSmtpPassword = "";


	public static string  sServerEmailFromAddress = "";



	public static int iQuickGradesPerScreen = 60;

	public static string  sSystemConfigDomainName = "";

	public static string  sDailyBackupSetting = "";
	public static string  sBackpackRoot = "";


	// ---------- TITLEBAR -------------
	public static  string  sTitleBar = null;
	/// <summary>
	/// Unlike the mail settings above, the title bar and metatag texts start null. Joining a null
	/// into HTML with + adds nothing, but calling a method on it, such as Replace or Length, throws
	/// NullReferenceException.
	/// </summary>
	public static  string  sDescriptionMetatag = null;
	public static  string  sKeywordsMetatag = null;



		// ---------------- TRANSLATIONS ----------------
	public static  bool  bActivateTranslations = true;


		// ---------------- TIME CONVERSIONS ----------------
	public static  double  dTicksPerDay = 864000000000.0;
	/// <summary>
	/// Both per-day constants follow from 86,400 seconds in a day. At 10,000,000 ticks of 100
	/// nanoseconds per second, that gives dTicksPerDay, 864,000,000,000. At 1,000 milliseconds per
	/// second it gives 86,400,000, the same value as DAY_IN_MILLISECONDS further down.
	/// </summary>
	public static  long  lMillisecondsPerDay = 86400000L;
	public static  DateTime  dt1970 = new DateTime(1970, 1, 1);
	/// <summary>
	/// Derived from dt1970 on the line above, which must stay above it; if the order were swapped,
	/// this initializer would read an unset DateTime and store 0. Subtracting this value from a
	/// DateTime's Ticks and dividing by dTicksPerDay gives days since 1970. For 2 January 1970 that
	/// is 864,000,000,000 / 864,000,000,000 = 1.0.
	/// </summary>
	public static  double  dTicksBefore1970 = dt1970.Ticks;


	public static  bool  bSerfTicketOfficeVerifyViaEmail = true;
	public static  bool  bReadConfigurationParametersIsAlreadyUnderway = false;
	public static  bool  bCenteringDueToSidebar = true;

	public static  int   NumberOfStyleCells =	 600;


	/// <summary>
	/// Holds a prompt sentence, not a path, until something assigns a real path. Code that used it
	/// as a file path before then would look for a file named with that sentence.
	/// </summary>
	public static  string  sControlsPathToSerfConfig = "You must first set the path to the Serf.config file";


	// ------------------ Miscellaneous .................
	//
	public static  int  iQueueCapacity = 256;
	/// <summary>
	/// The two monitor lists start with room for 32 entries each and double their capacity when
	/// full, as ArrayList does. iQueueCapacity (256) above is a separate number that neither list's
	/// capacity depends on. An ArrayList holds object, so times and messages read back from these
	/// lists need a cast.
	/// </summary>
	public static  ArrayList  monitorDateTimeArrayList = new ArrayList(32);
	public static  ArrayList  monitorMessageArrayList = new ArrayList(32);

	/// <summary>
	/// Four separate Hashtables. Reading an absent key through the indexer returns null rather than
	/// throwing. Add throws ArgumentException on a key already present, while assigning through the
	/// indexer replaces the existing entry, so the call a caller chooses decides what a duplicate
	/// key does.
	/// </summary>
	public static  Hashtable  currentCommandProcessingHashtable = new Hashtable();
	public static  Hashtable  currentCommandProcessingTimestampHashtable = new Hashtable();
	public static  Hashtable  currentCommandUrlSourceHashtable = new Hashtable();
	public static  Hashtable  currentCommandThreadIDHashtable = new Hashtable();


	/// <summary>
	/// Starts as an empty string rather than null, so concatenating it or reading its Length before
	/// assignment does not throw.
	/// </summary>
	public static  string  defaultAspxPageName = "";

	/// <summary>
	/// An int starting at 0. In C#'s default unchecked context, an increment past 2,147,483,647
	/// wraps to -2,147,483,648. Values therefore stay unique only for that many requests within one
	/// application domain.
	/// </summary>
	public static  int  iRequestCounter = 0;		// Unique identifier for each web page call.

	// Counters and Semaphores.
	//
	public static  ArrayList  arraylistOfCalendarDataAdapters = new ArrayList(32);
	/// <summary>
	/// The adapter and dataset lists start with capacity 32 and grow as needed. Each is a separate
	/// ArrayList of object, so a read needs a cast, and a cast to the wrong type throws
	/// InvalidCastException. Nothing in this class ties the nth adapter to the nth dataset.
	/// </summary>
	public static  ArrayList  arraylistOfEventDataAdapters = new ArrayList(32);
	public static  ArrayList  arraylistOfCalendarDataSets = new ArrayList(32);
	public static  ArrayList  arraylistOfEventDataSets = new ArrayList(32);


	/// <summary>
	/// Four separate semaphore index lists, each starting empty with capacity 32. Adding to one
	/// does not add to the others.
	/// </summary>
	public static  ArrayList  calendarSemaphoreIndex = new ArrayList(32);
	public static  ArrayList  syllabusSemaphoreIndex = new ArrayList(32);
	public static  ArrayList  calendarDateTimeSemaphoreIndex = new ArrayList(32);
	public static  ArrayList  syllabusDateTimeSemaphoreIndex = new ArrayList(32);


	/// <summary>
	/// Each request table starts with an initial capacity of 2 and grows as entries are added. That
	/// capacity is a starting size only, not a limit on how many entries a table holds.
	/// </summary>
	public static  Hashtable  hashRequestsRoster = new Hashtable(2);

	public static  Hashtable  hashRequestsMaxUsers = new Hashtable(2);

	public static  Hashtable  hashRequestsDaysActive = new Hashtable(2);

	public static  Hashtable  hashRequestsJumpstartAuthor = new Hashtable(2);

	public static  Hashtable  hashRequestsMaxEvents = new Hashtable(2);

	public static  Hashtable  hashRemoteStudentCreation = new Hashtable(2);


/// <summary>
/// These response texts and keys all start null. String methods called on them before assignment
/// throw NullReferenceException, while a null test or concatenation with + does not.
/// </summary>
static public  string  sRemoteStudentCreationHtmlOkResponse = null;
static public  string  sRemoteStudentCreationHtmlBadResponse = null;
static public  string  sRemoteStudentCreationKeyShifter = null;

static public  string  sSerfPackedAccountKey = null;
static public  string  sSerfPackedApiKey = null;


	/// <summary>
	/// Starts with capacity 16 and grows beyond it. As with the other Hashtables, looking up an
	/// absent key through the indexer returns null.
	/// </summary>
	public static  Hashtable  moduleHashHash = new Hashtable(16);
	public static  string  sRemoteCDsetupKey = null;


	public static  string  sSerfVariableShifter = null;

	/// <summary>
	/// Starts true on every class load. It is a plain field, so any code can set it false at run
	/// time, and that setting lasts until the application domain unloads.
	/// </summary>
	public static  bool  bSerfLicensedToRunHere = true;


	/// <summary>
	/// An int starting at 0, so a fresh class load begins with a count of zero.
	/// </summary>
	public static  int  iSerfTablesNotExisting = 0;


	/// <summary>
	/// The restore and backup flags are independent and both start false. Setting one does not
	/// clear or set the other.
	/// </summary>
	public static  bool  systemRestoring = false;
	public static  bool  systemBackingUp = false;


	/// <summary>
	/// Event-log codes run from 1 to 8 with no gaps. The error and success outcomes of backup (5,
	/// 6) and restore (7, 8) are adjacent pairs.
	/// </summary>
	public static  int  EVENT_LOG_Serf_Loaded = 1;
	public static  int  EVENT_LOG_null_itemID = 2;
	public static  int  EVENT_LOG_shutdown = 3;
	public static  int  EVENT_LOG_startup = 4;
	public static  int  EVENT_LOG_backup_error = 5;
	public static  int  EVENT_LOG_backup_success = 6;
	public static  int  EVENT_LOG_restore_error = 7;
	public static  int  EVENT_LOG_restore_success = 8;


	// ---------------- TRANSLATION KEYS ----------------

	public static  int  iTranslationKeyCount = 0;


	/// <summary>
	/// Sizes the four translation arrays below, so it must stay above them. Static initializers run
	/// in order, so if moved below, it would still be 0 when the arrays are created, giving
	/// zero-length arrays. At 850 it allows indices 0 to 849, above the highest TRANS_ key in this
	/// class, 794.
	/// </summary>
	public static  int  iNumberOfTranslationKeys = 850;


	/// <summary>
	/// The four arrays share one length but are separate objects, so changing index n in one does
	/// not set or clear index n in another. Elements start as null in the string arrays and 0 in
	/// the int arrays.
	/// </summary>
	public static  string[]  sTransKeys =  new string[iNumberOfTranslationKeys];
	public static  string[]  sTransTitles =  new string[iNumberOfTranslationKeys];
	public static  int[]  iLoadedRowOfTransConstant =  new int[iNumberOfTranslationKeys];
	public static  int[]  iTransConstant =  new int[iNumberOfTranslationKeys];



	// ---------------- PORTALS ----------------

	public static  ArrayList  portalIDArrayList = new ArrayList();
	/// <summary>
	/// Nine separate portal lists, each starting empty. Any link between an entry in one list and
	/// the entry at the same index in another holds only while the code that fills them adds and
	/// removes in step.
	/// </summary>
	public static  ArrayList  portalOwnerIDArrayList = new ArrayList();
	public static  ArrayList  portalTitleArrayList = new ArrayList();	
	public static  ArrayList  portalDomainNameArrayList = new ArrayList();
	public static  ArrayList  portalCourseIDArrayList = new ArrayList();
	public static  ArrayList  portalRoleIDArrayList = new ArrayList();	
	public static  ArrayList  portalTicketOfficeIDArrayList = new ArrayList();
	public static  ArrayList  portalDatabaseConnectionStringArrayList = new ArrayList();
	public static  ArrayList  portalTitleBarStringArrayList = new ArrayList();


	/// <summary>
	/// Both start at 0. The timestamp is a long, so it can hold tick or millisecond counts far
	/// beyond int's 2,147,483,647.
	/// </summary>
	public static  int  iSemaphoreLoadingCalendarsAndSyllabi = 0;
	public static  long  lDateTimeOfSemaphoreLoadingCalendarsAndSyllabi = 0;


	/// <summary>
	/// Starts false on every class load, so a new application domain never begins in the shut-down
	/// state.
	/// </summary>
	public static  bool  bSystemShutdown = false;



		// ---------------- IDENTITY FIELD VALUES ----------------

	public static  int  identityUserIDinUsersTable = 0;
	/// <summary>
	/// Every identity field in this group starts at 0, the same as an unassigned int. Until
	/// something records a value, "not yet read" and an identity of 0 cannot be told apart.
	/// </summary>
	public static  int  identityCourseIDinCoursesTable = 0;
	public static  int  identityRoomIDinRoomsTable = 0;
	public static  int  identityRosterIDinRosterIndexTable = 0;


	public static  int  identitySyllabusIDinSyllabiTable = 0;
	public static  int  identityEventIDinEventsTable = 0;
	public static  int  identityDateIDinCalendarsTable = 0;
	public static  int  identityCalendarIDinCalendarIndexTable = 0;
	public static  int  identityDateIDinUserCalendarsTable = 0;
	public static  int  identityStyleIDinStyleIndexTable = 0;
	public static  int  identityTransIDinTransIndexTable = 0;
	public static  int  identityForumIDinForumIndexTable = 0;
	public static  int  identityItemIDinItemIndexTable = 0;
	public static  int  identityPoolIDinPoolIndexTable = 0;
	public static  int  identityModuleIDinModuleIndexTable = 0;
	public static  int  identityDiagnosisIDinDiagnosesTable = 0;
	public static  int  identityDatasetIDinDatasetsTable = 0;
	public static  int  identityVarIDinVariablesTable = 0;
	public static  int  identityPortalIDinPortalIndexTable = 0;
	public static  int  identityVisitIDinVisitsTable = 0;
	public static  int  identityTicketOfficeIDinTicketOfficeIndexTable = 0;
	public static  int  identityPendingRegistrationIDinPendingRegistrationsTable = 0;
	public static  int  identityDataSourceIDinDataSourcesTable = 0;
	public static  int  identityRoleIDinRolesIndexTable = 0;


	public static  int  identityAffinityClusterIDinAffinityClusterIndexTable = 0;
	public static  int  identityAffinityClusterPropertyIDinAffinityClusterPropertiesTable = 0;



	public static  int  identityAffinityIDinAffinityIndexTable = 0;
	public static  int  identityAffinityPropertyIDinAffinityPropertiesTable = 0;
	public static  int  identityAffinityMemberIDinAffinityMembersTable = 0;
	public static  int  identityAffinityRoleIDinAffinityRolesIndexTable = 0;
	public static  int  identityAffinityPrivilegeIDinAffinityPrivilegesTable = 0;
	public static  int  identityAffinityStatusIDinAffinityStatusTable = 0;

	public static  int  identityThreadedForumIDinThreadedForumIndexTable = 0;
	public static  int  identityThreadedForumPropertyIDinThreadedForumPropertiesTable = 0;
	public static  int  identityPostIDinThreadedForumMessagesTable = 0;


	public static  int  identityLibraryIDinLibraryIndexTable = 0;
	public static  int  identityLibraryPropertyIDinLibraryPropertiesTable = 0;

	public static  int  identityPostIDinLibraryPostingsTable = 0;


	public static  int  identityEzineIDinEzineIndexTable = 0;
	public static  int  identityEzinePropertyIDinEzinePropertiesTable = 0;

	public static  int  identityIssueIDinEzineIssuesTable = 0;


	public static  int  identityModulePropertyIDinModulePropertiesTable = 0;

	public static  int  identityUserPropertyIDinUserPropertiesTable = 0;


	public static  int  identityCommunityIDinCommunityIndexTable = 0;
	public static  int  identityCommunityPropertyIDinCommunityPropertiesTable = 0;

	public static  int  identityLatestHitIDinLatestHitsTable = 0;

	public static  int  identityForgottenPasswordIDinForgottenPasswordsTable = 0;

	public static  int  identityAnnouncementIDinAnnouncementsTable = 0;

	public static  int  identityProfileSettingIDinProfilesTable = 0;



		// ---------------- SOCIALIZATION ----------------

	public static  int  SOCIALIZATION_EMAIL_ADDRESS = 1;
	/// <summary>
	/// Socialization kinds run from 1 to 5 with no gaps, with the email address at 1 and the
	/// about-me text at 5.
	/// </summary>
	public static  int  SOCIALIZATION_PHOTO = 2;
	public static  int  SOCIALIZATION_FACEBOOK = 3;
	public static  int  SOCIALIZATION_TWITTER = 4;
	public static  int  SOCIALIZATION_ABOUT_ME = 5;



	/// <summary>
	/// Both start at 0 and are independent ints.
	/// </summary>
	public static  int  iUniqueUrlCreatorDeleteElement = 0;
	public static  int  iUniqueUrlCreatorPasteElement = 0;




	/// <summary>
	/// Indexing-control values run from 1 to 4. None is 0, so an unassigned int never matches any
	/// of them.
	/// </summary>
	public static  int  iIndexingControlPrimary = 1;
	public static  int  iIndexingControlSecondary = 2;
	public static  int  iIndexingControlHidden = 3;
	public static  int  iIndexingControlTabbed = 4;




	// ---------------- ITEM TYPES ----------------
	//
	public static  int  TYPE_MULTIMEDIA_WEBSITE = 21;

	/// <summary>
	/// ITEM_ codes (item categories 13 to 50, which are also syllabus event types) and ELEMENT_
	/// codes (item parameters 1 to 121) are kept in separate columns. A new code must not reuse any
	/// existing value of its own kind.
	/// </summary>
	public static  int  ITEM_DATABASE_VIEWER = 34;
	/// <summary>
	/// ITEM_LEFT_SIDEBAR through ITEM_AJAX_GRADED_LAUNCH continue from ITEM_DATABASE_VIEWER with no
	/// gaps, 35 to 50. The lower categories, 13 to 33, are declared near the end of the class, so a
	/// search for a free code must look there too.
	/// </summary>
	public static  int  ITEM_LEFT_SIDEBAR = 35;
	public static  int  ITEM_RIGHT_SIDEBAR = 36;
	public static  int  ITEM_LOGON_FORM = 37;
	public static  int  ITEM_LOGOUT_FORM = 38;
	public static  int  ITEM_SEARCH_FORM = 39;
	public static  int  ITEM_SWITCH_CHANNELS = 40;
	public static  int  ITEM_EMAIL_GRID = 41;
	public static  int  ITEM_INCLUDE_FILE = 42;
	public static  int  ITEM_EMBEDDED_ASSIGNMENT = 43;
	public static  int  ITEM_ASSISTANT_CONTROL_PANEL = 44;
	public static  int  ITEM_INSTRUCTOR_CONTROL_PANEL = 45;
	public static  int  ITEM_ADMINISTRATOR_CONTROL_PANEL = 46;
	public static  int  ITEM_ASSISTANT_MENU_BAR = 47;
	public static  int  ITEM_INSTRUCTOR_MENU_BAR = 48;
	public static  int  ITEM_ADMINISTRATOR_MENU_BAR = 49;
	public static  int  ITEM_AJAX_GRADED_LAUNCH = 50;

	/// <summary>
	/// Element codes 57 to 121 run with no gaps to the end of this group. ELEMENT_INPUT_FIELD (57)
	/// picks up where ELEMENT_INSERT_EMAIL_ADDRESS (56), declared near the end of the class, leaves
	/// off.
	/// </summary>
	public static  int  ELEMENT_INPUT_FIELD = 57;
	public static  int  ELEMENT_SQL_COMMAND = 58;
	public static  int  ELEMENT_REGISTER_BUTTON = 59;
	public static  int  ELEMENT_PASSWORD_FIELD = 60;
	public static  int  ELEMENT_LOGON_NAME_FIELD = 61;
	public static  int  ELEMENT_FIRST_NAME_FIELD = 62;
	public static  int  ELEMENT_LAST_NAME_FIELD = 63;
	public static  int  ELEMENT_EMAIL_FIELD = 64;
	public static  int  ELEMENT_DB_ACTION_BUTTON = 65;
	public static  int  ELEMENT_DB_DISPLAY_FIELD = 66;
	public static  int  ELEMENT_DB_EDIT_FIELD = 67;
	public static  int  ELEMENT_DB_QUEUE_SQL = 68;
	public static  int  ELEMENT_DB_RETRIEVE_RECORD = 69;
	public static  int  ELEMENT_DB_DISPLAY_MENU = 70;
	public static  int  ELEMENT_DB_ENTRY_FIELD = 71;
	public static  int  ELEMENT_DB_BEGIN_SEQUENCER = 72;
	public static  int  ELEMENT_DB_END_SEQUENCER = 73;
	public static  int  ELEMENT_DB_NEXT_SEQUENCER_BUTTON = 74;
	public static  int  ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON = 75;
	public static  int  ELEMENT_DB_UPDATE_SEQUENCER_BUTTON = 76;
	/// <summary>
	/// These two have the CUSTOM_ prefix but lie inside the element range, at 77 and 78, between
	/// ELEMENT_DB_UPDATE_SEQUENCER_BUTTON (76) and ELEMENT_LOGON_FORM_USER_NAME_FIELD (79).
	/// </summary>
	public static  int  CUSTOM_LEFT_SIDEBAR_AS_ELEMENT = 77;
	public static  int  CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT = 78;
	public static  int  ELEMENT_LOGON_FORM_USER_NAME_FIELD = 79;
	public static  int  ELEMENT_LOGON_FORM_PASSWORD_FIELD = 80;
	public static  int  ELEMENT_LOGON_FORM_BUTTON = 81;
	public static  int  ELEMENT_LOGOUT_FORM_BUTTON = 82;
	public static  int  ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT = 83;
	public static  int  ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT = 84;
	public static  int  ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT = 85;
	public static  int  ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT = 86;
	public static  int  ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT = 87;
	public static  int  ELEMENT_DB_DATE_DISPLAY_FIELD = 88;
	public static  int  ELEMENT_DB_DATE_ENTRY_FIELD = 89;
	public static  int  ELEMENT_DB_DATE_EDIT_FIELD = 90;
	public static  int  ELEMENT_DB_DISPLAY_FIELD_AS_URL = 91;
	public static  int  ELEMENT_SEARCH_PHRASE = 92;
	public static  int  ELEMENT_SEARCH_AND = 93;
	public static  int  ELEMENT_SEARCH_NOT = 94;
	public static  int  ELEMENT_SEARCH_IN = 95;
	public static  int  ELEMENT_SEARCH_IN_CHECKBOX = 96;
	public static  int  ELEMENT_SEARCH_BUTTON = 97;
	public static  int  ELEMENT_RETRIEVE_SEARCH_RESULTS = 98;
	public static  int  ELEMENT_TRANSPARENT_SPACER = 99;
	public static  int  ELEMENT_DB_BRANCH_ON_CONDITION = 100;
	public static  int  ELEMENT_BEGIN_SWITCH_COURSES_LOOP = 101;
	public static  int  ELEMENT_END_SWITCH_COURSES_LOOP = 102;
	public static  int  ELEMENT_THIS_LOOP_COURSE_TITLE = 103;
	public static  int  ELEMENT_THIS_LOOP_COURSE_PREFIX = 104;
	public static  int  ELEMENT_THIS_LOOP_COURSE_SUFFIX = 105;
	public static  int  ELEMENT_THIS_LOOP_COURSE_TERM = 106;
	public static  int  ELEMENT_THIS_LOOP_COURSE_SECTION = 107;
	public static  int  ELEMENT_EMAIL_GRID_BORDER = 108;
	public static  int  ELEMENT_EMAIL_GRID_COLORS = 109;
	public static  int  ELEMENT_XML_XSL_TRANSFORM = 110;
	public static  int  ELEMENT_DB_BEGIN_DO_ON_CONDITION = 111;
	public static  int  ELEMENT_DB_END_DO_ON_CONDITION = 112;
	public static  int  ELEMENT_VARIABLE_ASSIGN_VALUE = 113;
	public static  int  ELEMENT_BEGIN_IF_BLOCK = 114;
	public static  int  ELEMENT_END_IF_BLOCK = 115;

	/// <summary>
	/// The three ticket-office codes around email verification, 116 to 118, follow the end-if block
	/// code, 115, in order.
	/// </summary>
	public static  int  ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT = 116;
	public static  int  ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION = 117;
	public static  int  ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT = 118;

	public static  int  ELEMENT_REMOVE_DUPLICATE_HITS = 119;

	public static  int  ELEMENT_HIDDEN_STUDENT_COMMENT = 120;
	/// <summary>
	/// 121 is the last element code. ITEM_HTML takes 122 near the end of the class, so a new
	/// element code of 122 would share its number with ITEM_HTML.
	/// </summary>
	public static  int  ELEMENT_AJAX_GRADED_LAUNCH_BUTTON = 121;



	/// <summary>
	/// Registration outcomes use 1, 2, 3 and 5. No name in this group has the value 4, so a stored
	/// 4 matches none of them.
	/// </summary>
	public static  int  PENDING_REGISTRATION_IS_STILL_PENDING = 1;
	public static  int  PENDING_REGISTRATION_IS_EXPIRED = 2;
	public static  int  PENDING_REGISTRATION_COMPLETED_OK = 3;
	public static  int  PENDING_REGISTRATION_FAILED_USERNAME_TAKEN = 5;	// Username that must remain unique.




	/// <summary>
	/// Scheduling outcomes run from 1 to 4, so an unassigned int, 0, matches none of the four.
	/// </summary>
	public static  int  SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_NULL   = 1;
	public static  int  SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_PAST   = 2;
	public static  int  SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_NOW    = 3;
	public static  int  SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_FUTURE = 4;



		// ---------------- ANNOUNCEMENTS ----------------


	public static  int  ANNOUNCEMENT_PANEL_GENERAL = 1;
	public static  int  ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO = 2;
	public static  int  ANNOUNCEMENT_PANEL_COURSE_INFO = 3;
	public static  int  ANNOUNCEMENT_PANEL_SUPPORT = 4;
	public static  int  ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN = 5;



	/// <summary>
	/// Both panel modes are negative, -2 and -3, and no other name in this class holds either
	/// value. -1 belongs to MODULE_COMBINED_POINTS_not_exist, which is in a different family.
	/// </summary>
	public static  int  CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_EXPAND_ALL = -2;
	public static  int  CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_COLLAPSE_ALL = -3;



		// ---------------- AUTOMATIC NOTIFICATIONS ----------------

	public static  int  AUTOMATIC_NOTIFICATIONS_RECEIVE_ANNOUNCEMENTS = 1;
	/// <summary>
	/// Receive settings take 1 to 4 and send settings 5 and 6. The two kinds that have both,
	/// announcements and grades, differ by 4: 1 and 5, 2 and 6.
	/// </summary>
	public static  int  AUTOMATIC_NOTIFICATIONS_RECEIVE_GRADES = 2;
	public static  int  AUTOMATIC_NOTIFICATIONS_RECEIVE_COMMENTS = 3;
	public static  int  AUTOMATIC_NOTIFICATIONS_RECEIVE_SUBMISSIONS = 4;
	public static  int  AUTOMATIC_NOTIFICATIONS_SEND_ANNOUNCEMENTS = 5;
	public static  int  AUTOMATIC_NOTIFICATIONS_SEND_GRADES = 6;



		// ---------------- ITEM & MODULE DISPLAY ROUTINES & STATES ----------------

	public static  int  DISPLAYforITEM_EDIT = 0;
	/// <summary>
	/// Display modes run from 0 to 12 with no gaps. DISPLAYforITEM_EDIT is 0, the default of an
	/// unassigned int, so a mode field that was never set compares equal to it.
	/// </summary>
	public static  int  DISPLAYforSYLLABUS_EDIT = 1;
	public static  int  DISPLAYforSYLLABUS = 2;
	public static  int  DISPLAYforPOOL_EDIT = 3;
	public static  int  DISPLAYforEXAM = 4;
	public static  int  DISPLAYforGRADE = 5;
	public static  int  DISPLAYforFEEDBACKS = 6;
	public static  int  DISPLAYforCHANGE = 7;
	public static  int  DISPLAYasITEMinITEM = 8;
	public static  int  DISPLAYforSTRAND = 9;
	public static  int  DISPLAYforSURVEY = 10;
	public static  int  DISPLAYforDIAGNOSTIC = 11;
	public static  int  DISPLAYforSURVEY_REVIEW = 12;

	/// <summary>
	/// The launch contexts are 0 and 1, and the print options run from 0 to 2. An unassigned int
	/// therefore equals both MODULE_LAUNCHED_FROM_SYLLABUS and MODULE_NO_PRINTING.
	/// </summary>
	public static  int  MODULE_LAUNCHED_FROM_SYLLABUS = 0;
	public static  int  MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS = 1;

	public static  int  MODULE_NO_PRINTING = 0;
	public static  int  MODULE_GIVE_PRINT_OPTION = 1;
	public static  int  MODULE_DISPLAY_FOR_PRINTING = 2;

	/// <summary>
	/// Module property kinds run from 1 to 5. MODULE_PROPERTY_TIME_LIMIT is 4, the same number as
	/// MODULE_TYPE_DIAGNOSTIC below, so a value from one of these families must not be compared
	/// with the other.
	/// </summary>
	public static  int  MODULE_PROPERTY_SCHEDULE_FOR_ALL_STUDENTS = 1;
	public static  int  MODULE_PROPERTY_SCHEDULE_FOR_ONE_STUDENT = 2;
	public static  int  MODULE_PROPERTY_FEEDBACK = 3;
	public static  int  MODULE_PROPERTY_TIME_LIMIT = 4;
	public static  int  MODULE_PROPERTY_SKIPPING = 5;

	/// <summary>
	/// TIME_DID_NOT_RUN_OUT is 0, so a time-out result that was never assigned reads as not having
	/// run out. The two run-out cases are 1 and 2.
	/// </summary>
	public static  int  TIME_DID_NOT_RUN_OUT = 0;
	public static  int  TIME_RAN_OUT_WHILE_QUESTIONING = 1;
	public static  int  TIME_RAN_OUT_WHILE_CHANGING = 2;

	/// <summary>
	/// ASK_NORMAL_QUESTION and ASKED_ALL_QUESTIONS_ALREADY are both 1, and the next two names are
	/// both 2. A value from one family therefore also matches the other, so each variable should
	/// hold only one family.
	/// </summary>
	public static  int  ASK_NORMAL_QUESTION = 1;
	public static  int  ASK_TOO_LATE_QUESTION = 2;

	public static  int  ASKED_ALL_QUESTIONS_ALREADY = 1;
	public static  int  ASKED_AND_RECORDED_ANOTHER_LATE_QUESTION = 2;

	/// <summary>
	/// Module types are 1 to 4, not the item categories 19, 20, 28 and 29 that the same kinds carry
	/// as ITEM_EXAMINATION, ITEM_STRAND, ITEM_MODULE_SURVEY and ITEM_MODULE_DIAGNOSTIC. Converting
	/// between the two families takes an explicit mapping, for example exam 1 to 19 and survey 3 to
	/// 28.
	/// </summary>
	public static  int  MODULE_TYPE_EXAM = 1;
	public static  int  MODULE_TYPE_STRAND = 2;
	public static  int  MODULE_TYPE_SURVEY = 3;
	public static  int  MODULE_TYPE_DIAGNOSTIC = 4;

	/// <summary>
	/// Phases run from 1 to 14 with no gaps. The three _CHANGED_ANSWER phases, 10 to 12, are not a
	/// fixed distance from their plain counterparts: no-answer goes from 7 to 10 (+3), while
	/// positive goes from 4 to 11 and negative from 5 to 12 (+7 each).
	/// </summary>
	public static  int  MODULE_PHASE_BEGIN_MODULE = 1;
	public static  int  MODULE_PHASE_BEGIN_SECTION = 2;
	public static  int  MODULE_PHASE_DISPLAY_ITEM = 3;
	public static  int  MODULE_PHASE_POSITIVE_FEEDBACK = 4;
	public static  int  MODULE_PHASE_NEGATIVE_FEEDBACK = 5;
	public static  int  MODULE_PHASE_END_SECTION = 6;
	public static  int  MODULE_PHASE_NO_ANSWER_FEEDBACK = 7;
	public static  int  MODULE_PHASE_JUDGED_HIDE_FEEDBACK = 8;
	public static  int  MODULE_PHASE_REVIEW_SECTION = 9;
	public static  int  MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER = 10;
	public static  int  MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER = 11;
	public static  int  MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER = 12;
	public static  int  MODULE_PHASE_END_MODULE = 13;
	public static  int  MODULE_PHASE_USER_COMMENT = 14;

	/// <summary>
	/// NEW_RECORD is 0, so an unassigned int compares equal to it, and UPDATE_RECORD is 1.
	/// </summary>
	public static  int  NEW_RECORD = 0;
	public static  int  UPDATE_RECORD = 1;

	/// <summary>
	/// CORRECT is 1 and WRONG is 0, so summing these values over a set of answers counts the
	/// correct ones. For example, three CORRECT and two WRONG sum to 3.
	/// </summary>
	public static  int  CORRECT = 1;
	public static  int  WRONG = 0;

	/// <summary>
	/// These two are bools, and LS_DELETE is false. A test written as if (flag) is therefore true
	/// for LS_NO_DELETE, not for LS_DELETE.
	/// </summary>
	public static  bool  LS_DELETE = false;
	public static  bool  LS_NO_DELETE = true;

	/// <summary>
	/// The two index orders are 0 and 1, so an unassigned int equals INDEX_BY_AUTHOR.
	/// </summary>
	public static  int  INDEX_BY_AUTHOR = 0;
	public static  int  INDEX_BY_DATE = 1;

	/// <summary>
	/// Item positions run from 1 to 4, so 0 matches none of them.
	/// </summary>
	public static  int  POSITION_ITEM_NORMALLY = 1;
	public static  int  POSITION_ITEM_ABOVE = 2;
	public static  int  POSITION_ITEM_BELOW = 3;
	public static  int  POSITION_ITEM_SUPPRESS = 4;

	/// <summary>
	/// The text-box editing modes 1 to 3 use the same numbers, in the same order, as the
	/// thread-message, library-summary, library-posting and ezine-summary formatting codes further
	/// down: plain text 1, preformatted 2, HTML 3.
	/// </summary>
	public static  int  TEXT_BOX_EDITING_PLAIN_TEXT = 1;
	public static  int  TEXT_BOX_EDITING_PREFORMATTED = 2;
	public static  int  TEXT_BOX_EDITING_HTML = 3;

	/// <summary>
	/// Gallery modes 1 to 4 are named and 5 to 8 are anonymous, with the same extras in the same
	/// order. Subtracting 4 from a value above 4 gives its named counterpart:
	/// GALLERIED_ANONYMOUS_SUBMITS_GRADES (7) minus 4 is GALLERIED_NAMED_SUBMITS_GRADES (3). 0
	/// means no gallery.
	/// </summary>
	public static  int  GALLERIED_NONE = 0;
	public static  int  GALLERIED_NAMED_SUBMITS = 1;
	public static  int  GALLERIED_NAMED_SUBMITS_FEEDBACKS = 2;
	public static  int  GALLERIED_NAMED_SUBMITS_GRADES = 3;
	public static  int  GALLERIED_NAMED_SUBMITS_GRADES_FEEDBACKS = 4;
	public static  int  GALLERIED_ANONYMOUS_SUBMITS = 5;
	public static  int  GALLERIED_ANONYMOUS_SUBMITS_FEEDBACKS = 6;
	public static  int  GALLERIED_ANONYMOUS_SUBMITS_GRADES = 7;
	public static  int  GALLERIED_ANONYMOUS_SUBMITS_GRADES_FEEDBACKS = 8;



		// ---------------- PRIVILEGES ----------------

	public static  ArrayList  privilegesTypeCodesArrayList = new ArrayList(96);
	/// <summary>
	/// The two privilege lists start with capacity 96, above the 67 privilege codes below. Loading
	/// one entry per code fills them without growing, and further entries only make them grow.
	/// </summary>
	public static  ArrayList  privilegesNamesArrayList = new ArrayList(96);
	public static  bool  bPrivilegesTypeCodesAndNamesArraysLoaded = false;
	public static  bool  bAlreadyLoadingPrivilegesTypeCodesArrayList = false;

	/// <summary>
	/// Privilege codes run from 1 to 67 with no gaps, so a loop from 1 to 67 inclusive visits each
	/// one. The next unused number is 68.
	/// </summary>
	public static  int  PRIVILEGE_LIST_AFFINITIES_IN_THIS_CLUSTER = 1;
	public static  int  PRIVILEGE_CREATE_AFFINITIES_IN_THIS_CLUSTER = 2;
	public static  int  PRIVILEGE_DELETE_AFFINITIES_IN_THIS_CLUSTER = 3;
	public static  int  PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER = 4;
	public static  int  PRIVILEGE_DISPLAY_ROLES_MENU_IN_THIS_CLUSTER = 5;
	public static  int  PRIVILEGE_LIST_ROLES_IN_THIS_CLUSTER = 6;
	public static  int  PRIVILEGE_CREATE_ROLES_IN_THIS_CLUSTER = 7;
	public static  int  PRIVILEGE_DELETE_ROLES_IN_THIS_CLUSTER = 8;
	public static  int  PRIVILEGE_RECONFIGURE_ROLES_IN_THIS_CLUSTER = 9;
	public static  int  PRIVILEGE_GIVE_ROLES_PRIVILEGES_IN_THIS_CLUSTER = 10;
	public static  int  PRIVILEGE_SUBSCRIBE_USERS_TO_AFFINITY_AND_ASSIGN_ROLES = 11;
	public static  int  PRIVILEGE_UNSUBSCRIBE_USERS_FROM_AFFINITY = 12;
	public static  int  PRIVILEGE_CREATE_DISCUSSION_IN_AFFINITY = 13;
	public static  int  PRIVILEGE_DELETE_DISCUSSION_FROM_AFFINITY = 14;
	public static  int  PRIVILEGE_DELETE_THREAD_FROM_AFFINITY_DISCUSSION = 15;
	public static  int  PRIVILEGE_REPLACE_MESSAGE_IN_AFFINITY_DISCUSSION = 16;
	public static  int  PRIVILEGE_BEGIN_TOPIC_IN_AFFINITY_DISCUSSION = 17;
	public static  int  PRIVILEGE_RESPOND_TO_TOPIC_IN_AFFINITY_DISCUSSION = 18;
	public static  int  PRIVILEGE_LIST_TOPICS_IN_AFFINITY_DISCUSSION = 19;
	public static  int  PRIVILEGE_READ_TOPIC_IN_AFFINITY_DISCUSSION = 20;
	public static  int  PRIVILEGE_SORT_MESSAGES_BY_DATE_IN_AFFINITY_DISCUSSION = 21;
	public static  int  PRIVILEGE_SORT_MESSAGES_BY_AUTHOR_IN_AFFINITY_DISCUSSION = 22;
	public static  int  PRIVILEGE_CREATE_LIBRARY_IN_AFFINITY = 23;
	public static  int  PRIVILEGE_DELETE_LIBRARY_IN_AFFINITY = 24;
	public static  int  PRIVILEGE_CREATE_FOLDERS_IN_LIBRARIES = 25;
	public static  int  PRIVILEGE_DELETE_FOLDERS_IN_LIBRARIES = 26;
	public static  int  PRIVILEGE_CREATE_SUBFOLDERS_IN_LIBRARIES = 27;
	public static  int  PRIVILEGE_DELETE_SUBFOLDERS_IN_LIBRARIES = 28;
	public static  int  PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_LIBRARY = 29;
	public static  int  PRIVILEGE_UPLOAD_DOCUMENT_TO_LIBRARY = 30;
	public static  int  PRIVILEGE_DELETE_MY_DOCUMENT_FROM_LIBRARY = 31;
	public static  int  PRIVILEGE_LIST_CONTENTS_OF_LIBRARY = 32;
	public static  int  PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_LIBRARY = 33;
	public static  int  PRIVILEGE_UPLOAD_DOCUMENT_TO_EZINE = 34;
	public static  int  PRIVILEGE_AUDITION_SENDING_EZINE = 35;
	public static  int  PRIVILEGE_EMAIL_EZINE_TO_AFFINITY = 36;
	public static  int  PRIVILEGE_ARCHIVE_EZINE_IN_AFFINITY = 37;
	public static  int  PRIVILEGE_DELETE_EZINE_FROM_AFFINITY = 38;
	public static  int  PRIVILEGE_TOGGLE_MY_EZINE_RECEIVE_VIA_EMAIL_FLAG = 39;
	public static  int  PRIVILEGE_TOGGLE_MY_DISCUSSION_PARTICIPATE_VIA_EMAIL_FLAG = 40;
	public static  int  PRIVILEGE_VIEW_AFFINITY_EMAIL_GRID = 41;
	public static  int  PRIVILEGE_HIDE_ME_FROM_AFFINITY_EMAIL_GRID = 42;
	public static  int  PRIVILEGE_SEND_EMAIL_TO_MANY_ON_AFFINITY_EMAIL_GRID = 43;
	public static  int  PRIVILEGE_SEND_EMAIL_TO_ALL_ON_AFFINITY_EMAIL_GRID = 44;
	public static  int  PRIVILEGE_SEARCH_AFFINITY_LIBRARIES = 45;
	public static  int  PRIVILEGE_SEARCH_AFFINITY_DISCUSSIONS = 46;
	public static  int  PRIVILEGE_EDIT_AFFINITY_PAGE_HEADERS = 47;
	public static  int  PRIVILEGE_EDIT_AFFINITY_PAGE_TRAILERS = 48;
	public static  int  PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_EZINE = 49;
	public static  int  PRIVILEGE_UPDATE_MY_DOCUMENT_IN_LIBRARY = 50;
	public static  int  PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_LIBRARY = 51;
	public static  int  PRIVILEGE_SORT_CONTENTS_BY_DATE_IN_AFFINITY_LIBRARY = 52;
	public static  int  PRIVILEGE_SORT_CONTENTS_BY_AUTHOR_IN_AFFINITY_LIBRARY = 53;
	public static  int  PRIVILEGE_LIST_CONTENTS_OF_EZINE = 54;
	public static  int  PRIVILEGE_CREATE_EZINE_IN_AFFINITY = 55;
	public static  int  PRIVILEGE_DELETE_EZINE_IN_AFFINITY = 56;
	public static  int  PRIVILEGE_SEARCH_AFFINITY_EZINES = 57;
	public static  int  PRIVILEGE_DELETE_MY_DOCUMENT_FROM_EZINE = 58;
	public static  int  PRIVILEGE_UPDATE_MY_DOCUMENT_IN_EZINE = 59;
	public static  int  PRIVILEGE_CREATE_FOLDERS_IN_EZINES = 60;
	public static  int  PRIVILEGE_DELETE_FOLDERS_IN_EZINES = 61;
	public static  int  PRIVILEGE_CREATE_SUBFOLDERS_IN_EZINES = 62;
	public static  int  PRIVILEGE_DELETE_SUBFOLDERS_IN_EZINES = 63;
	public static  int  PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_EZINE = 64;
	public static  int  PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_EZINE = 65;
	public static  int  PRIVILEGE_SORT_CONTENTS_BY_DATE_IN_AFFINITY_EZINE = 66;
	public static  int  PRIVILEGE_SORT_CONTENTS_BY_AUTHOR_IN_AFFINITY_EZINE = 67;



		// ---------------- AFFINITIES ----------------

	public static  ArrayList  affinityPropertyIDArrayList = new ArrayList();
	/// <summary>
	/// The affinity property ID and name lists start empty and are separate objects. Nothing in
	/// this class pairs the entry at an index in one with the entry at the same index in the other.
	/// </summary>
	public static  ArrayList  affinityPropertyNamesArrayList = new ArrayList();

	/// <summary>
	/// Affinity properties run from 1 to 22 with no gaps.
	/// </summary>
	public static  int  AFFINITY_PROPERTY_ROLEID = 1;
	public static  int  AFFINITY_PROPERTY_CustomMenuBar = 2;
	public static  int  AFFINITY_PROPERTY_CustomBanner = 3;
	public static  int  AFFINITY_PROPERTY_CustomLeftSidebar = 4;
	public static  int  AFFINITY_PROPERTY_CustomRightSidebar = 5;
	public static  int  AFFINITY_PROPERTY_CustomControlPanel = 6;
	public static  int  AFFINITY_PROPERTY_CustomTrailer = 7;
	public static  int  AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE = 8;
	public static  int  AFFINITY_PROPERTY_WELCOME_TEXT = 9;
	public static  int  AFFINITY_PROPERTY_ALL_ON_ROSTER_CAN_BROWSE_WITHOUT_BELONGING = 10;
	public static  int  AFFINITY_PROPERTY_Community = 11;
	public static  int  AFFINITY_PROPERTY_EntryPoint = 12;
	public static  int  AFFINITY_PROPERTY_DISCUSSIONS_ARE_THREADED = 13;
	public static  int  AFFINITY_PROPERTY_AUTOLAUNCH_SOLE_GROUP = 14;
	public static  int  AFFINITY_PROPERTY_TopicIcon = 15;
	public static  int  AFFINITY_PROPERTY_SubtopicIcon = 16;
	public static  int  AFFINITY_PROPERTY_ReplyIcon = 17;
	public static  int  AFFINITY_PROPERTY_DiscussionGroupIcon = 18;
	public static  int  AFFINITY_PROPERTY_NON_SUBSCRIBERS_CAN_SEE_COMMUNITY_WELCOME = 19;
	public static  int  AFFINITY_PROPERTY_DISABLE_LIBRARIES = 20;
	public static  int  AFFINITY_PROPERTY_DISABLE_EZINES = 21;
	public static  int  AFFINITY_PROPERTY_DISABLE_EMAIL = 22;

	public static  int  AFFINITY_ENTRYPOINT_AFFINITY_MENU = 1;
	public static  int  AFFINITY_ENTRYPOINT_DISCUSSION_MENU = 2;
	public static  int  AFFINITY_ENTRYPOINT_LIBRARY_MENU = 3;
	public static  int  AFFINITY_ENTRYPOINT_EZINE_MENU = 4;
	public static  int  AFFINITY_ENTRYPOINT_DISCUSSION_TOPICS = 5;

	/// <summary>
	/// The threaded-forum and community welcome-text properties are both 1, as is
	/// AFFINITY_PROPERTY_ROLEID. They are told apart only by the property table each is used with.
	/// </summary>
	public static  int  THREADED_FORUM_PROPERTY_WELCOME_TEXT = 1;

	public static  int  COMMUNITY_PROPERTY_WELCOME_TEXT = 1;

	public static  ArrayList  affinityClusterPropertyIDArrayList = new ArrayList();
	public static  ArrayList  affinityClusterPropertyNamesArrayList = new ArrayList();

	/// <summary>
	/// Cluster properties 2 to 7 carry the same numbers as the affinity properties with matching
	/// names. Default_CustomMenuBar is 2 like AFFINITY_PROPERTY_CustomMenuBar, and so on through
	/// Default_CustomTrailer at 7 like AFFINITY_PROPERTY_CustomTrailer. Here, 1 is
	/// AFFINITY_CLUSTER_PROPERTY_NOTUSED, where the affinity family has ROLEID.
	/// </summary>
	public static  int  AFFINITY_CLUSTER_PROPERTY_NOTUSED = 1;
	public static  int  AFFINITY_CLUSTER_PROPERTY_Default_CustomMenuBar = 2;
	public static  int  AFFINITY_CLUSTER_PROPERTY_Default_CustomBanner = 3;
	public static  int  AFFINITY_CLUSTER_PROPERTY_Default_CustomLeftSidebar = 4;
	public static  int  AFFINITY_CLUSTER_PROPERTY_Default_CustomRightSidebar = 5;
	public static  int  AFFINITY_CLUSTER_PROPERTY_Default_CustomControlPanel = 6;
	public static  int  AFFINITY_CLUSTER_PROPERTY_Default_CustomTrailer = 7;
	public static  int  AFFINITY_CLUSTER_PROPERTY_ENTER_COMMUNITIES_WELCOME = 8;

	public static  int  AFFINITY_STATUS_CURRENT_AFFINITY_USER_IS_IN = 1;
	public static  int  AFFINITY_STATUS_CURRENT_FORUM_USER_IS_IN = 2;
	public static  int  AFFINITY_STATUS_CURRENT_LIBRARY_USER_IS_IN = 3;
	public static  int  AFFINITY_STATUS_CURRENT_EZINE_USER_IS_IN = 4;
	public static  int  AFFINITY_STATUS_CURRENT_COMMUNITY_USER_IS_IN = 5;

	public static  int  AFFINITY_MENU_DISPLAY_AS_LIST = 1;
	public static  int  AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN = 2;



		// ---------------- THREADED FORUMS, LIBRARIES & EZINES ----------------

	public static  int  THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID = 1;
	/// <summary>
	/// Forums, libraries and ezines use the same parent codes: 1 for an affinity, 2 for a course, 3
	/// for a user. One comparison over these values serves all three families, as long as it
	/// compares values, since these static names cannot be case labels.
	/// </summary>
	public static  int  THREADEDFORUMINDEX_PARENT_CODE_COURSEID = 2;
	public static  int  THREADEDFORUMINDEX_PARENT_CODE_USERID = 3;

	public static  int  THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT = 1;
	public static  int  THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED = 2;
	public static  int  THREADEDFORUMMESSAGE_FORMATTING_HTML = 3;

	public static  int  THREADED_FORUM_PROPERTY_AFFINITY_PARENT = 1;

	public static  int  LIBRARYINDEX_PARENT_CODE_AFFINITYID = 1;
	public static  int  LIBRARYINDEX_PARENT_CODE_COURSEID = 2;
	public static  int  LIBRARYINDEX_PARENT_CODE_USERID = 3;

	public static  int  LIBRARY_SUMMARY_FORMATTING_PLAIN_TEXT = 1;
	public static  int  LIBRARY_SUMMARY_FORMATTING_PREFORMATTED = 2;
	public static  int  LIBRARY_SUMMARY_FORMATTING_HTML = 3;

	public static  int  LIBRARYPOSTING_FORMATTING_PLAIN_TEXT = 1;
	public static  int  LIBRARYPOSTING_FORMATTING_PREFORMATTED = 2;
	public static  int  LIBRARYPOSTING_FORMATTING_HTML = 3;

	/// <summary>
	/// LIBRARY_PROPERTY_DADADA and EZINE_PROPERTY_DADADA both hold 1. They belong to different
	/// families and are equal only as numbers.
	/// </summary>
	public static  int  LIBRARY_PROPERTY_DADADA = 1;

	public static  int  EZINEINDEX_PARENT_CODE_AFFINITYID = 1;
	public static  int  EZINEINDEX_PARENT_CODE_COURSEID = 2;
	public static  int  EZINEINDEX_PARENT_CODE_USERID = 3;

	public static  int  EZINE_SUMMARY_FORMATTING_PLAIN_TEXT = 1;
	public static  int  EZINE_SUMMARY_FORMATTING_PREFORMATTED = 2;
	public static  int  EZINE_SUMMARY_FORMATTING_HTML = 3;

	public static  int  EZINE_PROPERTY_DADADA = 1;



		// ---------------- USER PREFERENCES ----------------

	public static  int  PREFERRED_EZINE_FORMAT_HTML = 1;
	/// <summary>
	/// Preferred ezine formats run from 1 to 4. PREFERRED_EZINE_FORMAT_DO_NOT_EMAIL is a fourth
	/// value of the same setting, so one stored number cannot both name a format and turn email
	/// off.
	/// </summary>
	public static  int  PREFERRED_EZINE_FORMAT_PLAINTEXT = 2;
	public static  int  PREFERRED_EZINE_FORMAT_PDF = 3;
	public static  int  PREFERRED_EZINE_FORMAT_DO_NOT_EMAIL = 4;

	/// <summary>
	/// Both preference pairs use 1 and 2 and never 0, so an unassigned int matches neither choice
	/// in either pair.
	/// </summary>
	public static  int  PREFER_TO_HIDE_FROM_AFFINITY_EMAIL = 1;
	public static  int  PREFER_TO_BE_VISIBLE_TO_AFFINITY_EMAIL = 2;

	public static  int  PREFER_TO_RECEIVE_DISCUSSION_EMAILS = 1;
	public static  int  PREFER_TO_NOT_RECEIVE_DISCUSSION_EMAILS = 2;

	/// <summary>
	/// User properties run from 1 to 5. The ezine format is 1, and hiding from email and discussing
	/// via email each have an all-affinities setting and a one-affinity setting: 2 and 3, then 4
	/// and 5.
	/// </summary>
	public static  int  USERPROPERTY_PreferredEzineFormat = 1;
	public static  int  USERPROPERTY_ShowOrHideFromEmailInAllAffinities = 2;
	public static  int  USERPROPERTY_HideFromEmailInOneAffinity = 3;
	public static  int  USERPROPERTY_DiscussViaEmailInAllAffinities = 4;
	public static  int  USERPROPERTY_DiscussViaEmailInOneAffinity = 5;

	public static  int  LATESTHIT_FORUM_TOPIC = 1;



		// ---------------- TIME ZONES ----------------

	public static  int  TIMEZONE_EasternTime_USandCanada = 1;
	/// <summary>
	/// Time-zone codes run from 1 to 11 with no gaps.
	/// </summary>
	public static  int  TIMEZONE_Indiana_East = 2;
	public static  int  TIMEZONE_CentralTime_USandCanada = 3;
	public static  int  TIMEZONE_MountainTime_USandCanada = 4;
	public static  int  TIMEZONE_Arizona = 5;
	public static  int  TIMEZONE_PacificTime_USandCanadaTijuana = 6;
	public static  int  TIMEZONE_Alaska = 7;
	public static  int  TIMEZONE_Hawaii = 8;
	public static  int  TIMEZONE_GMTGreenwichMeanTime_DublinEdinburghLisbonLondon = 9;
	public static  int  TIMEZONE_Korea = 10;
	public static  int  TIMEZONE_Tokyo = 11;
	/// <summary>
	/// Equals the highest zone code, 11. A loop from 1 to TIMEZONE_iNumberOfZones inclusive visits
	/// every zone, while a zero-based loop using &lt; would test code 0, which no zone has, and
	/// skip Tokyo. A zone added at 12 needs this raised to 12 as well.
	/// </summary>
	public static  int  TIMEZONE_iNumberOfZones = 11;



		// -------------------------------- TRANSLATIONS ----------------


	public static  int  TRANS_NEW_SECTION = 0;
	/// <summary>
	/// Translation keys begin with TRANS_NEW_SECTION at 0. The values rise from there but skip some
	/// numbers, so one key's value plus one is not always the next declared key.
	/// </summary>
	public static  int  TRANS_AnnWorkingOnCourse = 1;


	// ---------------- Logon.shp
	//
	public static  int  TRANS_LogonPrelude = 2;
	public static  int  TRANS_LogonName = 3;
	public static  int  TRANS_LogonPassword = 4;
	public static  int  TRANS_LogonButtonWord = 5;
	public static  int  TRANS_LogonPostscript = 6;


	// ---------------- Syllabus.shp
	//
	public static  int  TRANS_LabelCourseSyllabus = 7;
	public static  int  TRANS_LabelCurrentClass = 8;
	public static  int  TRANS_LabelBriefIndex = 9;
	public static  int  TRANS_LabelDetailedIndex = 10;
	public static  int  TRANS_LabelCoursePreamble = 11;
	public static  int  TRANS_LabelSearchResults = 12;


	// ---------------- TicketValidation.shp
	//
	public static  int  TRANS_LogonNotRecognized = 13;
	public static  int  TRANS_LogonLeftFieldBlank = 14;
	public static  int  TRANS_TicketValidationHeading = 15;
	public static  int  TRANS_TicketValidationInstructions1 = 16;
	public static  int  TRANS_TicketValidationFirstNamePrompt = 17;
	public static  int  TRANS_TicketValidationLastNamePrompt = 18;
	public static  int  TRANS_TicketValidationInstructions2 = 19;
	public static  int  TRANS_TicketValidationTicketPrompt = 20;
	public static  int  TRANS_TicketValidationSubmitButtonLabel = 21;
	public static  int  TRANS_TicketNotValidatedHeading = 22;
	public static  int  TRANS_TicketNotValidatedInvalidForm = 23;
	public static  int  TRANS_TicketNotValidatedIncompleteForm = 24;
	public static  int  TRANS_TicketNotValidatedInvalidTicket = 25;
	public static  int  TRANS_TicketName1DoesNotMatchHeading = 26;
	public static  int  TRANS_TicketDoesNotMatchText = 27;
	public static  int  TRANS_TicketName2DoesNotMatchHeading = 28;
	public static  int  TRANS_TicketAlreadyUsedHeading = 29;
	public static  int  TRANS_TicketAlreadyUsedText = 30;


	// ---------------- TicketSelectNameAndPassword.shp
	//
	public static  int  TRANS_TicketSelectNameAndPasswordHeading = 31;
	public static  int  TRANS_TicketSelectNameAndPasswordStandard = 32;
	public static  int  TRANS_TicketSelectNameAndPasswordDemoPre = 33;
	public static  int  TRANS_TicketSelectNameAndPasswordDemoPost = 34;
	public static  int  TRANS_TicketSelectNameAndPasswordAuthorPre = 35;
	public static  int  TRANS_TicketSelectNameAndPasswordAuthorPost = 36;
	public static  int  TRANS_TicketTypeChosenPassword = 37;
	public static  int  TRANS_TicketPasswordPrompt = 38;
	public static  int  TRANS_TicketRememberPassword = 39;
	public static  int  TRANS_TicketPasswordButtonName = 40;


	// ---------------- TicketPasswordNotAccepted.shp
	//
	public static  int  TRANS_TicketPasswordNotAcceptedHeading = 41;
	public static  int  TRANS_TicketPasswordNotAcceptedInvalid = 42;
	public static  int  TRANS_TicketPasswordNotAcceptedIncomplete = 43;
	public static  int  TRANS_TicketPleaseScrollTryAgain = 44;
	public static  int  TRANS_TicketPleaseClickBackTryAgain = 45;
	public static  int  TRANS_TicketPasswordNotAcceptedNotMatching = 46;


	// ---------------- TicketSerfNameNotUnique.shp
	//
	public static  int  TRANS_TicketSerfNameNotUniqueHeading = 47;
	public static  int  TRANS_TicketSerfNameNotUniqueText = 48;


	// ---------------- TicketNameProblem.shp
	//
	public static  int  TRANS_TicketNameProblemHeading = 49;
	public static  int  TRANS_TicketNameProblemText = 50;


	// ---------------- TicketNameProblemReregistering.shp
	//
	public static  int  TRANS_TicketNameProblemRegisteringHeading = 51;
	public static  int  TRANS_TicketNameProblemRegisteringText = 52;


	public static  int  TRANS_TicketNamePasswordAccepted = 53;


	// ---------------- Logon.shp
	//
	public static  int  TRANS_LogonSerfSystemOptions = 54;
	public static  int  TRANS_LogonSerfAdministratorOptions = 55;
	public static  int  TRANS_LogonSerfInstructorOptions = 56;
	public static  int  TRANS_LogonSerfAssistantOptions = 57;


	// ---------------- SecurityCheck.shp
	//
	public static  int  TRANS_SecurityCheckHeading = 58;
	public static  int  TRANS_SecurityCheckText = 59;


	// ---------------- CdSetup.shp
	//
	public static  int  TRANS_CDSetupHeading = 60;
	public static  int  TRANS_CDSetupWindows = 61;
	public static  int  TRANS_CDSetupWindowsPrompt = 62;
	public static  int  TRANS_CDSetupMac = 63;
	public static  int  TRANS_CDSetupMacPrompt = 64;
	public static  int  TRANS_CDSetupButtonMessage = 65;
	public static  int  TRANS_CDSetupButtonLabel = 66;
	public static  int  TRANS_CDSetupNotChangedHeading = 67;
	public static  int  TRANS_CDSetupNotChangedInvalid = 68;
	public static  int  TRANS_CDSetupNotChangedBlank = 69;
	public static  int  TRANS_CDSetupNotChangedBoth = 70;
	public static  int  TRANS_CDSetupNotChangedDriveRoom = 71;
	public static  int  TRANS_CDSetupChangedHeading = 72;
	public static  int  TRANS_CDSetupChangedMessage = 73;


	// ---------------- TicketRequestNotFound.shp
	//
	public static  int  TRANS_RequestNotFoundHeading = 74;
	public static  int  TRANS_RequestNotFoundTextPre = 75;
	public static  int  TRANS_RequestNotFoundTextPost = 76;
	public static  int  TRANS_RequestNotFoundEmailPre = 77;
	public static  int  TRANS_RequestNotFoundSysadmin = 78;
	public static  int  TRANS_RequestNotFoundEmailPost = 79;


	// ---------------- TicketRequestForm.shp
	//
	public static  int  TRANS_TicketRequestFormHeading = 80;
	public static  int  TRANS_TicketRequestFormText1 = 81;
	public static  int  TRANS_TicketRequestFormProblem1 = 82;
	/// <summary>
	/// The numbering skips 83, so TRANS_TicketRequestFormProblem2 is 84, two above Problem1.
	/// </summary>
	public static  int  TRANS_TicketRequestFormProblem2 = 84;


	// ---------------- TicketSubmitName.shp
	//
	public static  int  TRANS_TicketRequestGetNameText = 85;
	public static  int  TRANS_TicketRequestFirstNamePrompt = 86;
	public static  int  TRANS_TicketRequestLastNamePrompt = 87;


	// ---------------- TicketSubmitEmail.shp
	//
	public static  int  TRANS_TicketRequestGetEmailText = 88;
	public static  int  TRANS_TicketRequestEmailPrompt = 89;


	// ---------------- TicketRequestFormSubmit.shp
	//
	public static  int  TRANS_TicketRequestPlaceText = 90;
	public static  int  TRANS_TicketRequestPlacePrompt = 91;
	public static  int  TRANS_TicketRequestPositionText = 92;
	public static  int  TRANS_TicketRequestPositionPrompt = 93;
	public static  int  TRANS_TicketRequestAddressText = 94;
	public static  int  TRANS_TicketRequestStreetPrompt = 95;
	public static  int  TRANS_TicketRequestCityPrompt = 96;
	public static  int  TRANS_TicketRequestStatePrompt = 97;
	public static  int  TRANS_TicketRequestZipPrompt = 98;
	public static  int  TRANS_TicketRequestSubmitText = 99;
	public static  int  TRANS_TicketRequestSubmitButtonLabel = 100;
	public static  int  TRANS_TicketRequestMissingHeading = 101;
	public static  int  TRANS_TicketRequestMissingText = 102;
	public static  int  TRANS_TicketRequestInvalidEmailHeading = 103;
	public static  int  TRANS_TicketRequestInvalidEmailText = 104;
	public static  int  TRANS_TicketRequestDuplicateEmailHeading = 105;
	public static  int  TRANS_TicketRequestDuplicateEmailText = 106;
	public static  int  TRANS_TicketRequestSysadminEmail1 = 107;
	public static  int  TRANS_TicketRequestSysadminEmail2 = 108;
	public static  int  TRANS_TicketRequestSysadminEmail3 = 109;
	public static  int  TRANS_TicketRequestMaxDemosHeading = 110;
	public static  int  TRANS_TicketRequestMaxDemosText = 111;
	public static  int  TRANS_TicketRequestCouldNotCreateHeading = 112;
	public static  int  TRANS_TicketRequestCouldNotCreateText = 113;


	// ---------------- Search.shp
	//
	public static  int  TRANS_SearchHeading = 114;
	public static  int  TRANS_SearchText = 115;
	public static  int  TRANS_SearchWord = 116;
	public static  int  TRANS_SearchEverything = 117;
	public static  int  TRANS_SearchClassTitles = 118;
	public static  int  TRANS_SearchClassEvents = 119;
	public static  int  TRANS_SearchLogisticTitles = 120;
	public static  int  TRANS_SearchLogisticEvents = 121;
	public static  int  TRANS_SearchPreamble = 122;
	public static  int  TRANS_SearchMultimediaGraphics = 123;
	public static  int  TRANS_SearchMultimediaMovies = 124;
	public static  int  TRANS_SearchMultimediaSounds = 125;
	public static  int  TRANS_SearchObservationalAssignments = 126;
	public static  int  TRANS_SearchSubmitFileAssignments = 127;
	public static  int  TRANS_SearchWebPortfolioAssignments = 128;
	public static  int  TRANS_SearchWebQueryAssignments = 129;
	public static  int  TRANS_SearchWebSites = 130;
	public static  int  TRANS_SearchForKeywordOrPhrase = 131;
	public static  int  TRANS_SearchOtherKeywords = 132;
	public static  int  TRANS_SearchAnd = 133;
	public static  int  TRANS_SearchNotText = 134;
	public static  int  TRANS_SearchNot = 135;
	public static  int  TRANS_SearchClickText = 136;
	public static  int  TRANS_SearchButtonLabel = 137;


	// ---------------- Syllabus.shp
	//
	public static  int  TRANS_SyllabusNoEvents = 138;
	public static  int  TRANS_SyllabusThisIsExamPre = 139;
	public static  int  TRANS_SyllabusThisIsExamPost = 140;
	public static  int  TRANS_SyllabusThisIsStrandPre = 141;
	public static  int  TRANS_SyllabusThisIsStrandPost = 142;
	public static  int  TRANS_SyllabusThisIsSurveyPre = 143;
	public static  int  TRANS_SyllabusThisIsSurveyPost = 144;
	public static  int  TRANS_SyllabusThisIsAssessPre = 145;
	public static  int  TRANS_SyllabusThisIsAssessPost = 146;
	public static  int  TRANS_SyllabusTrackingLabel = 147;
	public static  int  TRANS_SyllabusTrackingNoticeDone = 148;
	public static  int  TRANS_SyllabusTrackingNoticeNotDone = 149;
	public static  int  TRANS_SyllabusSearchFoundNothing = 150;


	// ---------------- AcceptExamPreface.shp
	//
	public static  int  TRANS_SyllabusHasNoPreamble = 151;
	public static  int  TRANS_SyllabusHasGalleryBegin = 152;
	public static  int  TRANS_SyllabusHasGalleryHyper = 153;
	public static  int  TRANS_SyllabusHasGalleryEnd = 154;
	public static  int  TRANS_SyllabusNoDueDate = 155;


	// ---------------- AcceptDueDate.shp
	//
	public static  int  TRANS_SyllabusDeadlineBegin = 156;
	public static  int  TRANS_SyllabusDeadlineDayWord = 157;
	public static  int  TRANS_SyllabusDeadlineDayPlural = 158;
	public static  int  TRANS_SyllabusDeadlineEnd = 159;
	public static  int  TRANS_SyllabusDueDateThereforeBegin = 160;
	public static  int  TRANS_SyllabusDueDateThereforeEnd = 161;


	// ---------------- AcceptCount.shp
	//
	public static  int  TRANS_SyllabusCountsBegin = 162;
	public static  int  TRANS_SyllabusPointWord = 163;
	public static  int  TRANS_SyllabusPointPlural = 164;
	public static  int  TRANS_SyllabusCountsEnd = 165;
	public static  int  TRANS_SyllabusLateBegin = 166;
	public static  int  TRANS_SyllabusLateDayWord = 167;
	public static  int  TRANS_SyllabusLateDayPlural = 168;
	public static  int  TRANS_SyllabusLateEnd = 169;


	// ---------------- AcceptHasWaitedOrIsComing.shp
	//
	public static  int  TRANS_SyllabusLeftComment = 170;
	public static  int  TRANS_SyllabusGradeIsBegin = 171;
	public static  int  TRANS_SyllabusGradeIsEnd = 172;


	// ---------------- AcceptItemDone.shp
	//
	public static  int  TRANS_SyllabusPracticeQuestion = 173;
	public static  int  TRANS_SyllabusHoliday = 174;
	public static  int  TRANS_SyllabusReminder = 175;
	public static  int  TRANS_SyllabusVacation = 176;
	public static  int  TRANS_SyllabusAnnouncement = 177;
	public static  int  TRANS_SyllabusClassDefaultLabel = 178;
	public static  int  TRANS_SyllabusItemTrueFalse = 179;
	public static  int  TRANS_SyllabusItemMultiple = 180;
	public static  int  TRANS_SyllabusItemFillIn = 181;
	public static  int  TRANS_SyllabusItemShort = 182;
	public static  int  TRANS_SyllabusItemSlider = 183;
	public static  int  TRANS_SyllabusItemExpo = 184;
	public static  int  TRANS_SyllabusItemMap = 185;


	// ---------------- AcceptFolioSubmit.shp
	//
	public static  int  TRANS_SyllabusFolioSubmitBegin = 186;
	public static  int  TRANS_SyllabusFolioSubmitSubmit = 187;
	public static  int  TRANS_SyllabusFolioSubmitEnd = 188;
	public static  int  TRANS_SyllabusFolioSubmitted = 189;
	public static  int  TRANS_SyllabusStillCanChangeBegin = 190;
	public static  int  TRANS_SyllabusStillCanChangeHyper = 191;
	public static  int  TRANS_SyllabusStillCanChangeEnd = 192;


	// ---------------- AcceptFeedback.shp
	//
	public static  int  TRANS_SyllabusYourGradeBegin = 193;
	public static  int  TRANS_SyllabusYourGradeEnd = 194;
	public static  int  TRANS_SyllabusGradeRetryBegin = 195;
	public static  int  TRANS_SyllabusGradeRetryHyper = 196;
	public static  int  TRANS_SyllabusGradeRetryEnd = 197;
	public static  int  TRANS_SyllabusInstructorComment = 198;


	// ---------------- AcceptObserveExplain.shp
	//
	public static  int  TRANS_SyllabusObserveExplain = 199;


	// ---------------- AcceptQuerySubmit.shp
	//
	public static  int  TRANS_SyllabusQuerySubmitBegin = 200;
	public static  int  TRANS_SyllabusQuerySubmitSubmit = 201;
	public static  int  TRANS_SyllabusQuerySubmitEnd = 202;


	// ---------------- SubmitQuerySubmittedAlready.shp
	//
	public static  int  TRANS_SyllabusQuerySubmitted = 203;


	// ---------------- AcceptFileSubmit.shp
	//
	public static  int  TRANS_SyllabusFileSubmitBegin = 204;
	public static  int  TRANS_SyllabusFileSubmitSubmit = 205;
	public static  int  TRANS_SyllabusFileSubmitEnd = 206;


	// ---------------- SubmitFileSubmittedAlready.shp
	//
	public static  int  TRANS_SyllabusFileSubmitted = 207;


	// ---------------- ItemPracticeExam.shp
	//
	public static  int  TRANS_SyllabusPracticeExam = 208;
	public static  int  TRANS_SyllabusInterruptExam = 209;


	// ---------------- ItemNotStartedExam.shp
	//
	public static  int  TRANS_SyllabusNotStartedExam = 210;


	// ---------------- ItemExamDeadlinePassed.shp
	//
	public static  int  TRANS_SyllabusExamDeadlinePassed = 211;


	// ---------------- ItemExamCannotStartYet.shp
	//
	public static  int  TRANS_SyllabusExamCannotStartYetBegin = 212;


	// ---------------- ItemExamCannotTakeNow.shp
	//
	public static  int  TRANS_SyllabusExamCannotTakeNowBegin = 213;


	// ---------------- ItemCanTakeExam.shp
	//
	public static  int  TRANS_SyllabusExamCanTakeBegin = 214;
	public static  int  TRANS_SyllabusExamCanTakeHyper = 215;
	public static  int  TRANS_SyllabusExamCanTakeEnd = 216;


	// ---------------- ItemPracticeTutorial.shp
	//
	public static  int  TRANS_SyllabusPracticeTutorial = 217;
	public static  int  TRANS_SyllabusInterruptTutorial = 218;


	// ---------------- ItemNotStartedTutorial.shp
	//
	public static  int  TRANS_SyllabusNotStartedTutorial = 219;


	// ---------------- ItemTutorialDeadlinePassed.shp
	//
	public static  int  TRANS_SyllabusTutorialDeadlinePassed = 220;


	// ---------------- ItemTutorialCannotStartYet.shp
	//
	public static  int  TRANS_SyllabusTutorialCannotStartYet = 221;


	// ---------------- ItemTutorialCannotTakeNow.shp
	//
	public static  int  TRANS_SyllabusTutorialCannotTakeNow = 222;


	// ---------------- ItemCanTakeTutorial.shp
	//
	public static  int  TRANS_SyllabusTutorialCanTakeBegin = 223;
	public static  int  TRANS_SyllabusTutorialCanTakeHyper = 224;
	public static  int  TRANS_SyllabusTutorialCanTakeEnd = 225;


	// ---------------- ItemInterruptSurvey.shp
	//
	public static  int  TRANS_SyllabusInterruptSurvey = 226;


	// ---------------- ItemCompletedSurvey.shp
	//
	public static  int  TRANS_SyllabusCompletedSurveyBegin = 227;
	public static  int  TRANS_SyllabusCompletedSurveyHyper1 = 228;
	public static  int  TRANS_SyllabusCompletedSurveyMiddle = 229;
	public static  int  TRANS_SyllabusCompletedSurveyHyper2 = 230;
	public static  int  TRANS_SyllabusCompletedSurveyEnd = 231;


	// ---------------- ItemNotStartedSurvey.shp
	//
	public static  int  TRANS_SyllabusSurveyNotStarted = 232;


	// ---------------- ItemSurveyDeadlinePassed.shp
	//
	public static  int  TRANS_SyllabusSurveyDeadlinePassed = 233;


	// ---------------- ItemCanTakeSurvey.shp
	//
	public static  int  TRANS_SyllabusSurveyCanTakeBegin = 234;
	public static  int  TRANS_SyllabusSurveyCanTakeHyper = 235;
	public static  int  TRANS_SyllabusSurveyCanTakeEnd = 236;


	// ---------------- ItemInterruptAssess.shp
	//
	public static  int  TRANS_SyllabusInterruptAssess = 237;


	// ---------------- ItemNotStartedAssess.shp
	//
	public static  int  TRANS_SyllabusAssessNotStarted = 238;


	// ---------------- ItemAssessDeadlinePassed.shp
	//
	public static  int  TRANS_SyllabusAssessDeadlinePassed = 239;


	// ---------------- ItemCanTakeAssess.shp
	//
	public static  int  TRANS_SyllabusAssessCanTakeBegin = 240;
	public static  int  TRANS_SyllabusAssessCanTakeHyper = 241;
	public static  int  TRANS_SyllabusAssessCanTakeEnd = 242;


	// ---------------- ItemHaveNotAnswered.shp
	//
	public static  int  TRANS_SyllabusHaveNotAnsweredBegin = 243;
	public static  int  TRANS_SyllabusHaveNotAnsweredEnd = 244;
	public static  int  TRANS_SyllabusHaveNotAnsweredPrompt = 245;
	public static  int  TRANS_SyllabusPassedExam = 246;
	public static  int  TRANS_SyllabusNotPassedExam = 247;
	public static  int  TRANS_SyllabusExamRetriesBegin = 248;
	public static  int  TRANS_SyllabusExamRetriesTimeWord = 249;
	public static  int  TRANS_SyllabusExamRetriesTimePlural = 250;
	public static  int  TRANS_SyllabusExamRetriesAllowedBegin = 251;
	public static  int  TRANS_SyllabusExamRetriesAllowedEnd = 252;
	public static  int  TRANS_SyllabusExamCanRetakeBegin = 253;
	public static  int  TRANS_SyllabusExamCanRetakeHyper = 254;
	public static  int  TRANS_SyllabusExamCanRetakeEnd = 255;
	public static  int  TRANS_SyllabusExamCannotRetake = 256;
	public static  int  TRANS_SyllabusExamReviewBegin = 257;
	public static  int  TRANS_SyllabusExamReviewHyper = 258;
	public static  int  TRANS_SyllabusExamReviewEnd = 259;
	public static  int  TRANS_SyllabusPassedTutorial = 260;
	public static  int  TRANS_SyllabusNotPassedTutorial = 261;
	public static  int  TRANS_SyllabusTutorialRetryBegin = 262;
	public static  int  TRANS_SyllabusTutorialRetryTimeWord = 263;
	public static  int  TRANS_SyllabusTutorialRetryTimePlural = 264;
	public static  int  TRANS_SyllabusTutorialRetryAllowedBegin = 265;
	public static  int  TRANS_SyllabusTutorialRetryAllowedEnd = 266;
	public static  int  TRANS_SyllabusTutorialCannotTryAgain = 267;
	public static  int  TRANS_SyllabusTutorialReviewBegin = 268;
	public static  int  TRANS_SyllabusTutorialReviewHyper = 269;
	public static  int  TRANS_SyllabusTutorialReviewEnd = 270;
	public static  int  TRANS_SyllabusPassedSurvey = 271;
	public static  int  TRANS_SyllabusNotPassedSurvey = 272;
	public static  int  TRANS_SyllabusSurveyRetriesBegin = 273;
	public static  int  TRANS_SyllabusSurveyRetriesTimeWord = 274;
	public static  int  TRANS_SyllabusSurveyRetriesTimePlural = 275;
	public static  int  TRANS_SyllabusSurveyRetriesAllowedBegin = 276;
	public static  int  TRANS_SyllabusSurveyRetriesAllowedEnd = 277;
	public static  int  TRANS_SyllabusSurveyCannotStartYet = 278;
	public static  int  TRANS_SyllabusSurveyCannotTakeNow = 279;
	public static  int  TRANS_SyllabusSurveyCanRetakeBegin = 280;
	public static  int  TRANS_SyllabusSurveyCanRetakeHyper = 281;
	public static  int  TRANS_SyllabusSurveyCanRetakeEnd = 282;
	public static  int  TRANS_SyllabusSurveyCannotRetake = 283;
	public static  int  TRANS_SyllabusSurveyReviewBegin = 284;
	public static  int  TRANS_SyllabusSurveyReviewHyper = 285;
	public static  int  TRANS_SyllabusSurveyReviewEnd = 286;
	public static  int  TRANS_SyllabusPassedAssess = 287;
	public static  int  TRANS_SyllabusNotPassedAssess = 288;
	public static  int  TRANS_SyllabusAssessRetriesBegin = 289;
	public static  int  TRANS_SyllabusAssessRetriesTimeWord = 290;
	public static  int  TRANS_SyllabusAssessRetriesTimePlural = 291;
	public static  int  TRANS_SyllabusAssessRetriesAllowedBegin = 292;
	public static  int  TRANS_SyllabusAssessRetriesAllowedEnd = 293;
	public static  int  TRANS_SyllabusAssessCannotStartYet = 294;
	public static  int  TRANS_SyllabusAssessCannotTakeNow = 295;
	public static  int  TRANS_SyllabusAssessCannotTryAgain = 296;
	public static  int  TRANS_SyllabusAssessReviewBegin = 297;
	public static  int  TRANS_SyllabusAssessReviewHyper = 298;
	public static  int  TRANS_SyllabusAssessReviewEnd = 299;
	public static  int  TRANS_SyllabusItemAnswerBegin = 300;
	public static  int  TRANS_SyllabusItemAnswerMiddle = 301;
	public static  int  TRANS_SyllabusChoiceAnswer = 302;
	public static  int  TRANS_SyllabusTypeExam = 303;
	public static  int  TRANS_SyllabusTypeStrand = 304;
	public static  int  TRANS_SyllabusTypeSurvey = 305;
	public static  int  TRANS_SyllabusTypeAssessment = 306;
	public static  int  TRANS_SyllabusExamCannotStartYetEnd = 307;
	public static  int  TRANS_SyllabusExamCannotTakeNowMiddle = 308;
	public static  int  TRANS_SyllabusExamCannotTakeNowEnd = 309;
	public static  int  TRANS_SyllabusExamRetriesTimeEnd = 310;
	public static  int  TRANS_SyllabusTutorialRetryTimeEnd = 311;
	public static  int  TRANS_SyllabusAssessRetriesTimeEnd = 312;
	public static  int  TRANS_SyllabusSurveyRetriesTimeEnd = 313;
	public static  int  TRANS_SyllabusPassedExamEnd = 314;
	public static  int  TRANS_SyllabusNotPassedExamEnd = 315;
	public static  int  TRANS_SyllabusPassedTutorialEnd = 316;
	public static  int  TRANS_SyllabusNotPassedTutorialEnd = 317;
	public static  int  TRANS_SyllabusPassedSurveyEnd = 318;
	public static  int  TRANS_SyllabusNotPassedSurveyEnd = 319;
	public static  int  TRANS_SyllabusPassedAssessEnd = 320;
	public static  int  TRANS_SyllabusNotPassedAssessEnd = 321;
	public static  int  TRANS_SyllabusTutorialCannotStartYetEnd = 322;
	public static  int  TRANS_SyllabusTutorialCannotTakeNowMiddle = 323;
	public static  int  TRANS_SyllabusTutorialCannotTakeNowEnd = 324;
	public static  int  TRANS_SyllabusSurveyCannotStartYetEnd = 325;
	public static  int  TRANS_SyllabusSurveyCannotTakeNowMiddle = 326;
	public static  int  TRANS_SyllabusSurveyCannotTakeNowEnd = 327;
	public static  int  TRANS_SyllabusAssessCannotStartYetEnd = 328;
	public static  int  TRANS_SyllabusAssessCannotTakeNowMiddle = 329;
	public static  int  TRANS_SyllabusAssessCannotTakeNowEnd = 330;


	// ---------------- SubmitWebFolio.shp
	//
	public static  int  TRANS_SubmitWebFolioTitle = 331;
	public static  int  TRANS_SubmitWebFolioPrompt = 332;
	public static  int  TRANS_SubmitURLLabel = 333;
	public static  int  TRANS_SubmitTextBoxPrompt = 334;
	public static  int  TRANS_SubmitFormatPrompt = 335;
	public static  int  TRANS_FormatPreserveCarriageReturns = 336;
	public static  int  TRANS_FormatPreformatted = 337;
	public static  int  TRANS_FormatHtml = 338;
	public static  int  TRANS_AssignSubmitButtonPrompt = 339;
	public static  int  TRANS_AssignSubmitButtonLabel = 340;


	// ---------------- SubmitWebQuery.shp
	//
	public static  int  TRANS_SubmitWebQueryTitle = 341;
	public static  int  TRANS_SubmitWebQueryPrompt = 342;


	// ---------------- SubmitWebFile.shp
	//
	public static  int  TRANS_SubmitFileTitle = 343;
	public static  int  TRANS_SubmitFilePrompt = 344;
	public static  int  TRANS_SubmitFileSubmitButtonPrompt = 345;


	// ---------------- SubmitNoAssignmentsYet.shp
	//
	public static  int  TRANS_SubmitNoAssignmentsExistTitle = 346;
	public static  int  TRANS_SubmitNoAssignmentsExistMessage = 347;


	// ---------------- SubmitAssignments.shp
	//
	public static  int  TRANS_SubmitAssignmentsTitle = 348;
	public static  int  TRANS_SubmitAssignmentsMenuText = 349;
	public static  int  TRANS_SubmitAssignmentsAssignmentLabel = 350;
	public static  int  TRANS_SubmitAssignmentsPrompt = 351;
	public static  int  TRANS_SubmitAssignmentsSubmitLabel = 352;


	// ---------------- SubmitWebFile.shp
	//
	public static  int  TRANS_SubmitFileEmptyErrorTitle = 353;
	public static  int  TRANS_SubmitFileEmptyErrorMessage = 354;
	public static  int  TRANS_SubmitAnswerEmptyFieldTitle = 355;
	public static  int  TRANS_SubmitAnswerEmptyFieldMessage = 356;
	public static  int  TRANS_SubmitFileMaxSizeTitle = 357;
	public static  int  TRANS_SubmitFileMaxSizeBegin = 358;
	public static  int  TRANS_SubmitFileMaxSizeEnd = 359;
	public static  int  TRANS_SubmitFileTooLarge = 360;
	public static  int  TRANS_SubmitFileReduceSize = 361;
	public static  int  TRANS_SubmitFileUnsupportedTitle = 362;
	public static  int  TRANS_SubmitFileUnsupportedMessage = 363;


	// ---------------- SubmitWhoopsGradedError.shp
	//
	public static  int  TRANS_AssignAlreadyGradedTitle = 364;
	public static  int  TRANS_AssignAlreadyGradedMessage = 365;


	// ---------------- NormalSubmitted.shp
	//
	public static  int  TRANS_AssignSubmittedTitle = 366;
	public static  int  TRANS_AssignSubmittedMessage = 367;
	public static  int  TRANS_SubmitAssignUntitledParen = 368;
	public static  int  TRANS_AssignWebfolioReads = 369;
	public static  int  TRANS_AssignWebQueryReads = 370;
	public static  int  TRANS_AssignSubmitFileReads = 371;


	// ---------------- SubmitInvalidWhoops.shp
	//
	public static  int  TRANS_AssignSyntaxTitle = 372;
	public static  int  TRANS_AssignSyntaxMessageBegin = 373;
	public static  int  TRANS_AssignSyntaxMessageEnd = 374;
	public static  int  TRANS_AssignCommentSyntaxTitle = 375;
	public static  int  TRANS_AssignCommentSyntaxMessageBegin = 376;
	public static  int  TRANS_AssignCommentSyntaxMessageEnd = 377;


	public static  int  TRANS_AssignNotFoundWarnTitle = 378;
	public static  int  TRANS_AssignNotFoundWarnMessage = 379;


	// ---------------- InspectAssignment.shp
	//
	public static  int  TRANS_InspectAssTitle = 380;
	public static  int  TRANS_InspectAssPrintedBelow = 381;
	public static  int  TRANS_InspectAssSubmissionLabel = 382;
	public static  int  TRANS_InspectAssNotYetBegin = 383;
	public static  int  TRANS_InspectAssNotYetMiddle = 384;
	public static  int  TRANS_InspectAssNotYetEnd = 385;
	public static  int  TRANS_InspectAssRecordsLabel = 386;
	public static  int  TRANS_InspectAssInstructorComment = 387;
	public static  int  TRANS_InspectAssAnswerLabel = 388;
	public static  int  TRANS_InspectAssChoiceNumber = 389;
	public static  int  TRANS_InspectAssAssignmentLabel = 390;
	public static  int  TRANS_InspectAssWebfolioLabel = 391;
	public static  int  TRANS_InspectAssObserveLabel = 392;
	public static  int  TRANS_InspectAssQueryLabel = 393;
	public static  int  TRANS_InspectAssFileLabel = 394;
	public static  int  TRANS_InspectAssTrueFalseLabel = 395;
	public static  int  TRANS_InspectAssChoiceLabel = 396;
	public static  int  TRANS_InspectAssFillinLabel = 397;
	public static  int  TRANS_InspectAssShortAnsLabel = 398;
	public static  int  TRANS_InspectAssSliderLabel = 399;
	public static  int  TRANS_InspectAssExamLabel = 400;
	public static  int  TRANS_InspectAssStrandLabel = 401;
	public static  int  TRANS_InspectAssImageMapLabel = 402;
	public static  int  TRANS_InspectAssSurveyLabel = 403;
	public static  int  TRANS_InspectAssAssessLabel = 404;
	public static  int  TRANS_InspectAssDateLabel = 405;
	public static  int  TRANS_InspectAssGradeLabel = 406;
	public static  int  TRANS_InspectAssStillChangeBegin = 407;
	public static  int  TRANS_InspectAssStillChangeHyper = 408;
	public static  int  TRANS_InspectAssStillChangeEnd = 409;
	public static  int  TRANS_InspectAssNotAnsweredItem = 410;
	public static  int  TRANS_InspectAssNotTakenExam = 411;

	public static  int  TRANS_InspectExamDeadlinePassed = 412;
	public static  int  TRANS_InspectNotScheduledBegin = 413;
	public static  int  TRANS_InspectNotScheduledEnd = 414;
	public static  int  TRANS_InspectScoreOnExamWasBegin = 415;
	public static  int  TRANS_InspectScoreOnExamWasEnd = 416;
	public static  int  TRANS_InspectNoScoreOnExam = 417;
	public static  int  TRANS_InspectScoreOnStrandWasBegin = 418;
	public static  int  TRANS_InspectScoreOnStrandWasEnd = 419;
	public static  int  TRANS_InspectScoreOnSurveyWasBegin = 420;
	public static  int  TRANS_InspectScoreOnSurveyWasEnd = 421;
	public static  int  TRANS_InspectScoreOnAssessWasBegin = 422;
	public static  int  TRANS_InspectScoreOnAssessWasEnd = 423;
	public static  int  TRANS_InspectChangedYourScoreBegin = 424;
	public static  int  TRANS_InspectChangedYourScoreEnd = 425;
	public static  int  TRANS_InspectTrackingLabel = 426;
	public static  int  TRANS_InspectTrackingNotice = 427;
	public static  int  TRANS_InspectWeightLabel = 428;
	public static  int  TRANS_InspectPracticeExamDoesNotCount = 429;
	public static  int  TRANS_InspectPracticeStrandDoesNotCount = 430;
	public static  int  TRANS_InspectPracticeModuleDoesNotCount = 431;
	public static  int  TRANS_InspectDeadlineLabel = 432;


	// ---------------- InspectGalleries.shp
	//
	public static  int  TRANS_InspectGalleryLabel = 433;
	public static  int  TRANS_GalleryTitle = 434;
	public static  int  TRANS_GalleryNothingYet = 435;
	public static  int  TRANS_SystemReturnToSyllabusBegin = 436;
	public static  int  TRANS_SystemReturnToSyllabusHyper = 437;
	public static  int  TRANS_SystemReturnToSyllabusEnd = 438;
	public static  int  TRANS_GalleryAnonymous = 439;
	public static  int  TRANS_GalleryNoGradeYet = 440;
	public static  int  TRANS_GalleryStudentCommentary = 441;
	public static  int  TRANS_GalleryGradeLabel = 442;
	public static  int  TRANS_GalleryInstructorFeed = 443;


	// ---------------- Panels
	//
	public static  int  TRANS_PanelSyllabus = 444;
	public static  int  TRANS_PanelCurrentClass = 445;
	public static  int  TRANS_PanelBriefIndex = 446;
	public static  int  TRANS_PanelDetailedIndex = 447;
	public static  int  TRANS_PanelPreamble = 448;
	public static  int  TRANS_PanelSearch = 449;
	public static  int  TRANS_PanelViewComplete = 450;
	public static  int  TRANS_PanelAssignments = 451;
	public static  int  TRANS_PanelInspect = 452;
	public static  int  TRANS_PanelSubmit = 453;
	public static  int  TRANS_PanelGrades = 454;
	public static  int  TRANS_PanelCalendar = 455;
	public static  int  TRANS_PanelDaily = 456;
	public static  int  TRANS_PanelWeekly = 457;
	public static  int  TRANS_PanelMonthly = 458;
	public static  int  TRANS_PanelAddEvent = 459;
	public static  int  TRANS_PanelDeleteEvent = 460;
	public static  int  TRANS_PanelChangeEvent = 461;
	public static  int  TRANS_PanelEmail = 462;
	public static  int  TRANS_PanelInstructor = 463;
	public static  int  TRANS_PanelAssistant = 464;
	public static  int  TRANS_PanelClassmate = 465;
	public static  int  TRANS_PanelRegister = 466;
	public static  int  TRANS_PanelSystem = 467;
	public static  int  TRANS_PanelLogon = 468;
	public static  int  TRANS_PanelLogout = 469;
	public static  int  TRANS_PanelPassword = 470;
	public static  int  TRANS_PanelCdSetup = 471;
	public static  int  TRANS_PanelSwitchCourses = 472;
	public static  int  TRANS_PanelForums = 473;


	// ---------------- Item types
	//
	public static  int  TRANS_ItemTrueFalseType = 474;
	public static  int  TRANS_ItemMultChoiceType = 475;
	public static  int  TRANS_ItemFillinType = 476;
	public static  int  TRANS_ItemShortAnsType = 477;
	public static  int  TRANS_ItemSliderType = 478;
	public static  int  TRANS_ItemExpoType = 479;
	public static  int  TRANS_ItemImageMapType = 480;
	public static  int  TRANS_ItemControlPanelType = 481;
	public static  int  TRANS_ItemMenuBarType = 482;
	public static  int  TRANS_ItemBannerType = 483;
	public static  int  TRANS_ItemTrailerType = 484;
	public static  int  TRANS_ItemTableType = 485;


	// ---------------- ModTrueFalse.shp
	//
	public static  int  TRANS_ItemTrue = 486;
	public static  int  TRANS_ItemFalse = 487;
	public static  int  TRANS_ItemAnswer = 488;
	public static  int  TRANS_ItemNext = 489;
	public static  int  TRANS_ItemTimeLimitBegin = 490;
	public static  int  TRANS_ItemTimeLimitMinuteEnd = 491;
	public static  int  TRANS_ItemTimeLimitMinutesEnd = 492;
	public static  int  TRANS_ItemTimeLimitSecondEnd = 493;
	public static  int  TRANS_ItemTimeLimitSecondsEnd = 494;
	public static  int  TRANS_ItemSkippedStillCanBegin = 495;
	public static  int  TRANS_ItemSkippedStillCanHyper = 496;
	public static  int  TRANS_ItemSkippedStillCanEnd = 497;
	public static  int  TRANS_ItemSkippedMustAnswerNow = 498;
	public static  int  TRANS_ItemCanSkipBegin = 499;
	public static  int  TRANS_ItemCanSkipHyper = 500;
	public static  int  TRANS_ItemCanSkipEnd = 501;

	/// <summary>
	/// 502 is skipped, so TRANS_ItemCompExamBreakBegin follows TRANS_ItemCanSkipEnd (501) at 503.
	/// </summary>
	public static  int  TRANS_ItemCompExamBreakBegin = 503;
	public static  int  TRANS_ItemCompExamBreakHyper = 504;
	public static  int  TRANS_ItemCompExamBreakEnd = 505;
	public static  int  TRANS_ItemFeedback = 506;
	public static  int  TRANS_ItemContinue = 507;
	public static  int  TRANS_ItemCannotJudge = 508;


	public static  int  TRANS_ItemNoChooseMultHeading = 509;
	public static  int  TRANS_ItemNoChooseMultMessage = 510;
	public static  int  TRANS_ItemNoChooseFillHeading = 511;
	public static  int  TRANS_ItemNoChooseFillMessage = 512;
	public static  int  TRANS_ItemImageMapNullHeading = 513;
	public static  int  TRANS_ItemImageMapNullMessage = 514;


	public static  int  TRANS_ItemFeedbackCorrect = 515;
	public static  int  TRANS_ItemFeedbackAlreadyAnswered = 516;
	public static  int  TRANS_ItemFeedbackWrong = 517;
	public static  int  TRANS_ItemScoreSoFarBegin = 518;
	public static  int  TRANS_ItemScoreSoFarEnd = 519;
	public static  int  TRANS_ItemAnsweredAlreadyStrand = 520;
	public static  int  TRANS_ItemAnsweredAlreadySurvey = 521;
	public static  int  TRANS_ItemAnsweredAlreadyDiagnostic = 522;
	public static  int  TRANS_ItemAnsweredAlreadyExam = 523;

	public static  int  TRANS_ItemNotRecordedHeading = 524;
	public static  int  TRANS_ItemNotRecordedPrelude = 525;
	public static  int  TRANS_ItemNotRecordedPostlude = 526;

	public static  int  TRANS_ModuleLastExamDayHeading = 527;
	public static  int  TRANS_ModuleLastExamDayBegin = 528;
	public static  int  TRANS_ModuleLastExamDayEnd = 529;
	public static  int  TRANS_ModuleNotYetHeading = 530;
	public static  int  TRANS_ModuleNotYetBegin = 531;
	public static  int  TRANS_ModuleNotYetEnd = 532;
	public static  int  TRANS_ModuleOnlyAvailHeading = 533;
	public static  int  TRANS_ModuleOnlyAvailBegin = 534;
	public static  int  TRANS_ModuleOnlyAvailMiddle = 535;
	public static  int  TRANS_ItemTimeLimitCoupling = 536;


	// -------------------- Modules ------------------

	public static  int  TRANS_ModuleMaxTimesHead = 537;
	public static  int  TRANS_ModuleMaxTimesMessage = 538;
	public static  int  TRANS_ModuleNoSectionsHeading = 539;
	public static  int  TRANS_ModuleNoSectionsMessage = 540;

	public static  int  TRANS_ModuleBeginExamHeading = 541;
	public static  int  TRANS_ModuleBeginExamBegin = 542;
	public static  int  TRANS_ModuleBeginExamCharToAppend = 543;
	public static  int  TRANS_ModuleBeginExamOneItemAtOnce = 544;

	public static  int  TRANS_ModuleExamMustScoreBegin = 545;
	public static  int  TRANS_ModuleExamMustScoreEnd = 546;
	public static  int  TRANS_ModulePracticeExamDontCount = 547;

	public static  int  TRANS_ModuleExamCanReview = 548;
	public static  int  TRANS_ModuleExamCannotReview = 549;
	public static  int  TRANS_ModulePracticeBeginExam = 550;

	public static  int  TRANS_ModuleBeginStrandButton = 551;

	public static  int  TRANS_ModuleBeginSurveyButton = 552;

	public static  int  TRANS_ModuleBeginAssessButton = 553;

	public static  int  TRANS_ModuleBeginningExam = 554;
	public static  int  TRANS_ModuleBeginningExamSection = 555;
	public static  int  TRANS_ModuleExamSectionTitledBegin = 556;

	public static  int  TRANS_ModuleCompAnnOneSection = 557;
	public static  int  TRANS_ModuleCompAnnMultSections = 558;
	public static  int  TRANS_ModuleCompAnnCriteriaOneBegin = 559;
	public static  int  TRANS_ModuleCompAnnCriteriaOneMiddle = 560;
	public static  int  TRANS_ModuleCompAnnCriteriaOneEnd = 561;
	public static  int  TRANS_ModuleCompAnnCriteriaMultBegin = 562;
	public static  int  TRANS_ModuleCompAnnCriteriaMultMiddle = 563;
	public static  int  TRANS_ModuleCompAnnCriteriaMultEnd = 564;
	public static  int  TRANS_ModuleCompPresentOne = 565;
	/// <summary>
	/// From here the composition keys skip numbers: 566 and 567 before this line, then 569, 572,
	/// 573 and 575. The Begin and End keys of a pair are therefore not always adjacent; for
	/// example, this key is 568 and its End is 570.
	/// </summary>
	public static  int  TRANS_ModuleCompPresentMultBegin = 568;
	public static  int  TRANS_ModuleCompPresentMultEnd = 570;
	public static  int  TRANS_ModuleCompPresentOnePlural = 571;
	public static  int  TRANS_ModuleCompPresentMultPluralBegin = 574;
	public static  int  TRANS_ModuleCompPresentMultPluralEnd = 576;
	public static  int  TRANS_ModuleRandom = 577;
	public static  int  TRANS_ModuleRandomSeeScoreItems = 578;
	public static  int  TRANS_ModuleRandomSeeScoreEndExam = 579;
	public static  int  TRANS_ModuleRandomSeeScoreEndOfMany = 580;
	public static  int  TRANS_ModuleFeedbackPerItem = 581;
	public static  int  TRANS_ModuleFeedbackPerSection = 582;
	public static  int  TRANS_ModuleFeedbackPerExam = 583;
	public static  int  TRANS_ModuleFeedbackNoneDuringSection = 584;
	public static  int  TRANS_ModuleFeedbackNoneDuringExam = 585;
	public static  int  TRANS_ModuleSectionHasTimeLimit = 586;
	public static  int  TRANS_ModuleExamHasTimeLimit = 587;
	public static  int  TRANS_ModuleMustCompleteWithinBegin = 588;
	public static  int  TRANS_ModuleMustCompleteWithinHour = 589;
	public static  int  TRANS_ModuleMustCompleteWithinHours = 590;
	public static  int  TRANS_ModuleMustCompleteWithinConnect1 = 591;
	public static  int  TRANS_ModuleMustCompleteWithinMinute = 592;
	public static  int  TRANS_ModuleMustCompleteWithinMinutes = 593;
	public static  int  TRANS_ModuleMustCompleteWithinConnect2 = 594;
	public static  int  TRANS_ModuleMustCompleteWithinSecond = 595;
	public static  int  TRANS_ModuleMustCompleteWithinSeconds = 596;
	public static  int  TRANS_ModuleMustCompleteEndPunct = 597;
	public static  int  TRANS_ModuleOkSkipThisSection = 598;
	public static  int  TRANS_ModuleOkSkipThisExam = 599;
	public static  int  TRANS_ModuleNoSkipThisSection = 600;
	public static  int  TRANS_ModuleNoSkipThisExam = 601;
	public static  int  TRANS_ModuleOkChangeSection = 602;
	public static  int  TRANS_ModuleNoChangeSection = 603;
	public static  int  TRANS_ModuleOkChangeExam = 604;
	public static  int  TRANS_ModuleNoChangeExam = 605;

	public static  int  TRANS_ModuleClickBeginSection = 606;
	public static  int  TRANS_ModuleClickBeginExam = 607;
	public static  int  TRANS_ModuleClickBeginButton = 608;

	public static  int  TRANS_ModuleEndOfExam = 609;
	public static  int  TRANS_ModuleEndOfStrand = 610;
	public static  int  TRANS_ModuleEndOfSurvey = 611;
	public static  int  TRANS_ModuleEndOfAssess = 612;
	public static  int  TRANS_ModuleScoreOnExamIsBegin = 613;
	public static  int  TRANS_ModuleScoreOnExamIsEnd = 614;
	public static  int  TRANS_ModuleScoreOnSurveyIsBegin = 615;
	public static  int  TRANS_ModuleScoreOnSurveyIsEnd = 616;
	public static  int  TRANS_ModuleScoreOnStrandIsBegin = 617;
	public static  int  TRANS_ModuleScoreOnStrandIsEnd = 618;
	public static  int  TRANS_ModulePassExamCongratsBegin = 619;
	public static  int  TRANS_ModulePassExamCongratsEnd = 620;
	public static  int  TRANS_ModulePassSurveyCongratsBegin = 621;
	public static  int  TRANS_ModulePassSurveyCongratsEnd = 622;
	public static  int  TRANS_ModulePassStrandCongratsBegin = 623;
	public static  int  TRANS_ModulePassStrandCongratsEnd = 624;
	public static  int  TRANS_ModuleFailExamConsoleBegin = 625;
	public static  int  TRANS_ModuleFailExamConsoleEnd = 626;
	public static  int  TRANS_ModuleFailSurveyConsoleBegin = 627;
	public static  int  TRANS_ModuleFailSurveyConsoleEnd = 628;
	public static  int  TRANS_ModuleFailStrandConsoleBegin = 629;
	public static  int  TRANS_ModuleFailStrandConsoleEnd = 630;
	public static  int  TRANS_ModuleClickContinue = 631;

	public static  int  TRANS_ModulePromptExamCommentBegin = 632;
	public static  int  TRANS_ModulePromptExamCommentHyper = 633;
	public static  int  TRANS_ModulePromptExamCommentEnd = 634;
	public static  int  TRANS_ModulePromptStrandCommentBegin = 635;
	public static  int  TRANS_ModulePromptStrandCommentHyper = 636;
	public static  int  TRANS_ModulePromptStrandCommentEnd = 637;
	public static  int  TRANS_ModulePromptSurveyCommentBegin = 638;
	public static  int  TRANS_ModulePromptSurveyCommentHyper = 639;
	public static  int  TRANS_ModulePromptSurveyCommentEnd = 640;
	public static  int  TRANS_ModulePromptAssessCommentBegin = 641;
	public static  int  TRANS_ModulePromptAssessCommentHyper = 642;
	public static  int  TRANS_ModulePromptAssessCommentEnd = 643;

	public static  int  TRANS_ModuleScrlDownReviewExam = 644;
	public static  int  TRANS_ModuleScrlDownReviewStrand = 645;
	public static  int  TRANS_ModuleScrlDownReviewSurvey = 646;
	public static  int  TRANS_ModuleScrlDownReviewAssess = 647;
	public static  int  TRANS_ModuleChangeAnsContinueButton = 648;
	public static  int  TRANS_ModuleReviewAnsSection = 649;
	public static  int  TRANS_ModuleReviewAnsSectionMessage = 650;
	public static  int  TRANS_ModuleReviewScoreButton = 651;
	public static  int  TRANS_ModuleReviewWhenReadyToScore = 652;

	public static  int  TRANS_ModuleCompletedTitle = 653;
	public static  int  TRANS_ModuleResultsNotRecordTitle = 654;
	public static  int  TRANS_ModuleResultsNotRecordMessage = 655;
	public static  int  TRANS_ModuleResultsNotRecordNoWeights = 656;

	public static  int  TRANS_ModuleExamRanOutOfTime = 657;
	public static  int  TRANS_ModuleExamRanOutOfTimeAllDone = 658;
	public static  int  TRANS_ModuleExamCompScoreBegin = 659;
	/// <summary>
	/// 660 is skipped, so TRANS_ModuleExamCompScoreEnd is 661, two above its Begin key (659).
	/// </summary>
	public static  int  TRANS_ModuleExamCompScoreEnd = 661;
	public static  int  TRANS_ModuleExamCompScorePluralBegin = 662;
	public static  int  TRANS_ModuleExamCompScorePluralMiddle = 663;
	public static  int  TRANS_ModuleExamCompScorePluralEnd = 664;
	public static  int  TRANS_ModuleExamSectionScoreBegin = 665;
	public static  int  TRANS_ModuleExamSectionScoreEnd = 666;
	public static  int  TRANS_ModuleExamSectionEndBegin = 667;
	public static  int  TRANS_ModuleExamSectionEndEnd = 668;
	public static  int  TRANS_ModuleExamNoPassLinkBegin = 669;
	public static  int  TRANS_ModuleExamNoPassLinkHyper = 670;
	public static  int  TRANS_ModuleExamNoPassLinkEnd = 671;
	public static  int  TRANS_ModuleExamPassLinkBegin = 672;
	public static  int  TRANS_ModuleExamPassLinkHyper = 673;
	public static  int  TRANS_ModuleExamPassLinkEnd = 674;

	public static  int  TRANS_ModuleScrlDownReviewExamSection = 675;
	public static  int  TRANS_ModuleClickNextExamSection = 676;
	public static  int  TRANS_ModuleNextSectionContinueButton = 677;
	public static  int  TRANS_ModuleClickFinishExamSection = 678;
	public static  int  TRANS_ModuleNextSectionFinishButton = 679;

	public static  int  TRANS_ModuleNeedToResumeExam = 680;
	public static  int  TRANS_ModuleNeedToResumeSurvey = 681;
	public static  int  TRANS_ModuleNeedToResumeAssess = 682;
	public static  int  TRANS_ModuleNeedToResumeStrand = 683;
	public static  int  TRANS_ModuleNeedToResumeExamMsg = 684;
	public static  int  TRANS_ModuleNeedToResumeSurveyMsg = 685;
	public static  int  TRANS_ModuleNeedToResumeAssessMsg = 686;
	public static  int  TRANS_ModuleNeedToResumeStrandMsg = 687;

	public static  int  TRANS_ModuleResumingExam = 688;
	public static  int  TRANS_ModuleResumingSurvey = 689;
	public static  int  TRANS_ModuleResumingAssess = 690;
	public static  int  TRANS_ModuleResumingStrand = 691;
	public static  int  TRANS_ModuleResumingExamMsg = 692;
	public static  int  TRANS_ModuleResumingSurveyMsg = 693;
	public static  int  TRANS_ModuleResumingAssessMsg = 694;
	public static  int  TRANS_ModuleResumingStrandMsg = 695;
	public static  int  TRANS_ModuleResumingExamPrompt = 696;
	public static  int  TRANS_ModuleResumingSurveyPrompt = 697;
	public static  int  TRANS_ModuleResumingAssessPrompt = 698;
	public static  int  TRANS_ModuleResumingStrandPrompt = 699;
	public static  int  TRANS_ModuleResumingButton = 700;

	public static  int  TRANS_ModuleCanCancelForAnotherBegin = 701;
	public static  int  TRANS_ModuleCanCancelForAnotherHyper = 702;
	public static  int  TRANS_ModuleCanCancelForAnotherEnd = 703;
	public static  int  TRANS_ModuleCanCancelForOtherBegin = 704;
	public static  int  TRANS_ModuleCanCancelForOtherHyper = 705;
	public static  int  TRANS_ModuleCanCancelForOtherEnd = 706;
	public static  int  TRANS_ModuleNoNeedToBreakExam = 707;
	public static  int  TRANS_ModuleNoNeedToBreakExamMsg = 708;

	public static  int  TRANS_ModuleBreakOutDoneHeading = 709;
	public static  int  TRANS_ModuleBreakOutDoneMsgBegin = 710;
	public static  int  TRANS_ModuleBreakOutDoneMsgHyper = 711;
	public static  int  TRANS_ModuleBreakOutDoneMsgEnd = 712;
	public static  int  TRANS_ModuleOverYouReturnBegin = 713;
	public static  int  TRANS_ModuleOverYouReturnMiddle = 714;
	public static  int  TRANS_ModuleOverYouReturnEnd = 715;

	public static  int  TRANS_ModuleStatusResetTitle = 716;
	public static  int  TRANS_ModuleStatusResetMessage = 717;

	/// <summary>
	/// 718 and 719 are skipped, so this key is 720, three above TRANS_ModuleStatusResetMessage
	/// (717).
	/// </summary>
	public static  int  TRANS_ModuleStatusHasBeenResetMsg = 720;
	public static  int  TRANS_ModuleSection4ChangeBegin = 721;
	public static  int  TRANS_ModuleSection4ChangeMiddle = 722;
	public static  int  TRANS_ModuleSection4ChangeYouAnswered = 723;
	public static  int  TRANS_ModuleSection4ChangeChoiceNumber = 724;

	public static  int  TRANS_ModuleSectionItemsAnswer = 725;
	public static  int  TRANS_ItemTimeLimitEnd = 726;
	public static  int  TRANS_ModuleSectionDisplayFeedback = 727;
	public static  int  TRANS_ModuleSectionDisplayUserComment = 728;
	public static  int  TRANS_ModuleSectionMakeComment = 729;
	public static  int  TRANS_ModuleSectionMakeCommentPrompt = 730;
	public static  int  TRANS_ModuleSectionMakeCommentButton = 731;

	public static  int  TRANS_ModuleReviewExam = 732;
	public static  int  TRANS_ModuleReviewStrand = 733;
	public static  int  TRANS_ModuleReviewSurvey = 734;
	public static  int  TRANS_ModuleReviewAssess = 735;
	public static  int  TRANS_ModuleReviewExamMsg = 736;
	public static  int  TRANS_ModuleReviewStrandMsg = 737;
	public static  int  TRANS_ModuleReviewSurveyMsg = 738;
	public static  int  TRANS_ModuleReviewAssessMsg = 739;
	public static  int  TRANS_ModuleReviewReturnSyllabusBegin = 740;
	public static  int  TRANS_ModuleReviewReturnSyllabusHyper = 741;
	public static  int  TRANS_ModuleReviewReturnSyllabusEnd = 742;
	public static  int  TRANS_ModuleReviewReturnToSyllabus = 743;

	public static  int  TRANS_ModuleMakeComment = 744;
	public static  int  TRANS_ModuleMakeCommentMsg = 745;
	public static  int  TRANS_ModuleMakeCommentDoneMsg = 746;
	public static  int  TRANS_ModuleMakeCommentDoneButton = 747;

	public static  int  TRANS_ModuleNoDiagnoses = 748;
	public static  int  TRANS_ModuleOnlyAvailEnd = 749;


	public static  int  TRANS_ModulePracticeBeginExamButton = 750;


	public static  int  TRANS_SyllabusItemExtGraded = 751;
	public static  int  TRANS_SyllabusItemExtUngraded = 752;

	public static  int  TRANS_InspectAssExternalLabel = 753;

	public static  int  TRANS_ItemScoredExternalType = 754;

	public static  int  TRANS_ItemUnscoredExternalType = 755;

	public static  int  TRANS_SyllabusScoredExternalUnanswered = 756;

	public static  int  TRANS_SyllabusItemExtGradedNoMess = 757;
	public static  int  TRANS_SyllabusItemExtGradedYesMess = 758;
	public static  int  TRANS_InspectAssExtMsgLabel = 759;


	// ---------------- TicketRequestFormSubmit.shp
	//
	public static  int  TRANS_TicketRequestLicenseMess = 760;
	public static  int  TRANS_TicketRequestLicensePrompt = 761;


	public static  int  TRANS_ModuleDisplayForPrinting = 762;


	// ---------------- Ticket Office Module.
	//
	public static  int  TRANS_ItemTicketOfficeType = 763;
	public static  int  TRANS_SyllabusItemTicketOffice = 764;


	// ---------------- Database Viewer Module.
	//
	public static  int  TRANS_ItemDatabaseViewerType = 765;
	public static  int  TRANS_SyllabusItemDatabaseViewer = 766;


	// ---------------- Left Sidebar Module.
	//
	public static  int  TRANS_ItemLeftSidebarType = 767;


	// ---------------- Right Sidebar Module.
	//
	public static  int  TRANS_ItemRightSidebarType = 768;


	// ---------------- Logon Form Module.
	//
	public static  int  TRANS_ItemLogonFormType = 769;
	public static  int  TRANS_SyllabusItemLogonForm = 770;


	// ---------------- Logout Form Module.
	//
	public static  int  TRANS_ItemLogoutFormType = 771;
	public static  int  TRANS_SyllabusItemLogoutForm = 772;


	// ---------------- Search Form Module.
	//
	public static  int  TRANS_ItemSearchFormType = 773;
	public static  int  TRANS_SyllabusItemSearchForm = 774;


	// ---------------- CdSetup.shp
	//
	public static  int  TRANS_CDSetupMacHaveOSXPrompt = 775;
	public static  int  TRANS_CDSetupMacOSXExplain = 776;


	public static  int  TRANS_PanelMyEmail = 777;


	public static  int  TRANS_YouMustCompleteItBy = 778;


	public static  int  TRANS_AssignSubmittedMessageFirstPart = 779;
	public static  int  TRANS_AssignSubmittedMessageName = 780;
	public static  int  TRANS_AssignSubmittedMessageAssignment = 781;
	public static  int  TRANS_AssignSubmittedMessageDate = 782;
	public static  int  TRANS_AssignSubmittedMessageLastPart = 783;


	// ---------------- AcceptEmBedSubmit.shp
	//
	public static  int  TRANS_SyllabusEmbeddedSubmitBegin = 784;
	public static  int  TRANS_SyllabusEmbeddedSubmitSubmit = 785;
	public static  int  TRANS_SyllabusEmbeddedSubmitEnd = 786;
	public static  int  TRANS_SyllabusEmbeddedSubmitted = 787;


	// ---------------- SubmitEmbeded.shp
	//
	public static  int  TRANS_SubmitEmbeddedTitle = 788;
	public static  int  TRANS_SubmitEmbeddedPrompt = 789;


	// ---------------- InspectAssignment.shp
	//
	public static  int  TRANS_InspectAssEmbeddedLabel = 790;


	public static  int  TRANS_SyllabusEmbeddedStudentCommented = 791;
	public static  int  TRANS_SyllabusEmbeddedYouAskedToSubmit = 792;

	public static  int  TRANS_LabelBriefIndexAssignments = 793;


	/// <summary>
	/// 794 is the highest translation key in this class. Any key up to 849 still fits within arrays
	/// of the length set by iNumberOfTranslationKeys, 850.
	/// </summary>
	public static  int  TRANS_SyllabusEmbeddedAutogradeMessage = 794;

	// ---------------- STRINGS AND KEYS ----------------
	public static  string  sEmptyString = "";
	//<summary>The 8-character marker in front of a text kept in a file or in a long-strings table.</summary>
	public static  string  FILEPROBEHEADER = "~~file~~";
	/// <summary>
	/// FILEPROBEHEADER and FILEPREFIX hold the same text, so text written with one is recognized by
	/// a test that uses the other. Changing one without the other would end that match.
	/// </summary>
	public static  string  FILEPREFIX = "~~file~~";
	//<summary>Ends the original file name at the front of a submitted file's answer string.</summary>
	public static  string  FILENAMEDELIMITER = "~~~";
	/// <summary>
	/// LF is a char, not a string. It can be passed to Split(char) and IndexOf(char), and joining
	/// it to a string with + still yields a string.
	/// </summary>
	public static  char  LF = '\n';
	//<summary>Keys of the userHash.</summary>
	public static  string  HTTPREQUEST = "HttpRequest";
	/// <summary>
	/// SYLLABUS and COOKIE_SYLLABUS hold the same text, and Hashtable compares string keys by
	/// value, so both names reach the same entry of one table.
	/// </summary>
	public static  string  SYLLABUS = "Syllabus";
	/// <summary>
	/// The COOKIE_ names are key strings. A default Hashtable compares keys case-sensitively, so a
	/// lookup under "moduleid" would not find an entry stored under COOKIE_MODULEID.
	/// </summary>
	public static  string  COOKIE_ID = "ID";
	public static  string  COOKIE_COURSE = "Course";
	public static  string  COOKIE_SYLLABUS = "Syllabus";
	public static  string  COOKIE_MODULEID = "ModuleID";
	public static  string  COOKIE_MODULESECTION = "ModuleSection";
	public static  string  COOKIE_MODULEPOOLID = "ModulePoolID";
	public static  string  COOKIE_MODULEITEM = "ModuleItem";
	public static  string  COOKIE_MODULETRY = "ModuleTry";
	public static  string  COOKIE_MODULEROUND = "ModuleRound";
	public static  string  COOKIE_MODULEEVENTID = "ModuleEventID";
	public static  string  COOKIE_MODULEPHASE = "ModulePhase";
	public static  string  COOKIE_NoTitlesInExamQuestions = "NoTitlesInExamQuestions";
	//<summary>Fields posted by the item forms to Default.aspx?Judge.</summary>
	public static  string  QUERY_ANSWER = "Answer";
	/// <summary>
	/// QUERY_ITEMID holds the same text, "ItemID", as FIELDNAME_ITEMID below. The seven Var names
	/// differ only in their final digit, 1 to 7.
	/// </summary>
	public static  string  QUERY_ITEMID = "ItemID";
	public static  string  QUERY_PURPOSE = "Purpose";
	public static  string  QUERY_VAR1 = "Var1";
	public static  string  QUERY_VAR2 = "Var2";
	public static  string  QUERY_VAR3 = "Var3";
	public static  string  QUERY_VAR4 = "Var4";
	public static  string  QUERY_VAR5 = "Var5";
	public static  string  QUERY_VAR6 = "Var6";
	public static  string  QUERY_VAR7 = "Var7";
	//<summary>Table and column names (Tables.cs).</summary>
	public static  string  TABLENAME_ITEMS = "Items";
	public static  string  TABLENAME_POOLS = "Pools";
	public static  string  TABLENAME_MODULES = "Modules";
	/// <summary>
	/// These strings must match the stored column names exactly. A misspelt name still compiles and
	/// fails only when the column is looked up.
	/// </summary>
	public static  string  FIELDNAME_ITEMID = "ItemID";
	public static  string  FIELDNAME_POSITION = "Position";
	public static  string  FIELDNAME_MODULEID = "ModuleID";
	public static  string  FIELDNAME_SECTION = "Section";
	public static  string  FIELDNAME_WEIGHT = "Weight";
	public static  string  FIELDNAME_OWNERID = "OwnerID";
	public static  string  FIELDNAME_TITLE = "Title";
	public static  string  FIELDNAME_FOREWARD = "Foreward";
	public static  string  FIELDNAME_AFTERWARD = "Afterward";
	public static  string  FIELDNAME_POOLID = "PoolID";
	public static  string  FIELDNAME_GENERATION = "Generation";
	public static  string  FIELDNAME_LENGTH = "Length";
	public static  string  FIELDNAME_COMPETENCY = "Competency";
	public static  string  FIELDNAME_CRITERION = "Criterion";
	public static  string  FIELDNAME_ORIGIN = "Origin";
	public static  string  FIELDNAME_SCORING = "Scoring";
	public static  string  FIELDNAME_FEEDBACKMODE = "FeedbackMode";
	public static  string  FIELDNAME_RETRIES = "Retries";
	public static  string  FIELDNAME_FORMAT = "Format";
	public static  string  FIELDNAME_TRIGGERING = "Triggering";
	public static  string  FIELDNAME_MODE = "Mode";
	public static  string  FIELDNAME_DELAYDAYS = "DelayDays";
	public static  string  FIELDNAME_AHEADDAYS = "AheadDays";
	public static  string  FIELDNAME_TIMELIMIT = "TimeLimit";
	public static  string  FIELDNAME_FAILEDLINK = "FailedLink";
	public static  string  FIELDNAME_PASSEDLINK = "PassedLink";
	public static  string  FIELDNAME_REVIEWING = "Reviewing";
	public static  string  FIELDNAME_SKIPPING = "Skipping";
	public static  string  FIELDNAME_CHANGING = "Changing";
	public static  string  FIELDNAME_COMMENTBOX = "CommentBox";
	//<summary>The table codes of AppendHtmlDropdownMenuFedFromTable.</summary>
	public enum TABLE_NAMES { AFFINITY = 1 }

	// ---------------- TIMES, SIZES AND FORM CODES ----------------
	public static  long  lMilisecondsPerSecond = 1000L;
	/// <summary>
	/// MILLISECONDSPERMINUTE is const while its neighbours are static. A const is compiled into
	/// each caller and can appear in constant expressions and case labels. The static values are
	/// read at run time and can be reassigned.
	/// </summary>
	public const  long  MILLISECONDSPERMINUTE = 60000L;
	/// <summary>
	/// An hour is 60 × 60,000 = 3,600,000 milliseconds, and a day is 24 × 3,600,000 = 86,400,000,
	/// the same value as lMillisecondsPerDay near the top.
	/// </summary>
	public static  long  HOUR_IN_MILLISECONDS = 3600000L;
	public static  long  DAY_IN_MILLISECONDS = 86400000L;
	public const  int  SMALLESTSPACERSIZE = 1;
	public const  int  BIGGERSPACER = 10;
	//<summary>AppendHtmlField type 3 is the hidden field that carries stored data.</summary>
	public static  int  FIELDTYPE_HIDDEN = 3;
	/// <summary>
	/// STOREDDATAfield repeats FIELDTYPE_HIDDEN's value, 3, as a const. The two stay equal only as
	/// written, since FIELDTYPE_HIDDEN is static and could be reassigned.
	/// </summary>
	public const  int  STOREDDATAfield = 3;
	public const  int  TABLEnoFrame = 0;
	/// <summary>
	/// TABLEcentered and TABLEcellLeftJustified are both 1, so a value of 1 means either one,
	/// depending on where it is passed.
	/// </summary>
	public const  int  TABLEcentered = 1;
	public const  int  TABLEcellLeftJustified = 1;
	public static  int  STUDENTTYPE = 5;
	//<summary>Modules: Competency 2 is competency-based, judged on the sum of the last Length answers.</summary>
	public static  int  COMPETENCY_CRITERION_SUMMED = 2;
	/// <summary>
	/// -1 is the only negative value in this group. An unassigned int is 0, so a field must be set
	/// explicitly to hold it.
	/// </summary>
	public static  int  MODULE_COMBINED_POINTS_not_exist = -1;
	public static  int  MODULE_USER_MAKING_COMMENTS = 1;
	public static  int  MODULE_USER_VIEWING_COMMENTS = 2;
	//<summary>Pools.CommentBox 1 lets the student comment on that exam item.</summary>
	public static  int  CAN_COLLECT_COMMENT_ON_EXAM_ITEM = 1;

	// ---------------- SYLLABUS EVENT TYPES AND ITEM CATEGORIES ----------------
	// Events.Type 1 to 12, 21 and 22 are syllabus texts and assignments; 13 to 50 are the item
	// categories of ItemIndex.Category, which an event of that item's kind carries as its type.
	public const  int  SYLLABUS_EVENT_TYPE_BEGIN_TIMELINE = 2;	// Class title
	public const  int  CALENDAR_EVENT_TIME_DATE = 1;		// Calendars.Type 1: a class date
	/// <summary>
	/// These const codes are compile-time constants, so they can label switch cases, while the
	/// static ITEM_ names below with the same numbers cannot. QTYPE_WEBPORT, QTYPE_ESSAY,
	/// QTYPE_WEBGRAB and QTYPE_FILE equal ITEM_WEBFOLIO_READS (5), ITEM_MODULE_OBSERVE_ONLY (8),
	/// ITEM_WEBQUERY_READS (9) and ITEM_SUBMIT_FILE_READS (22).
	/// </summary>
	public const  int  QTYPE_WEBPORT = 5;
	public const  int  QTYPE_ESSAY = 8;
	public const  int  QTYPE_WEBGRAB = 9;
	public const  int  QTYPE_FILE = 22;
	/// <summary>
	/// QTYPE_TRUEFALSE through QTYPE_SLIDER are 13 to 17, the same numbers as the static
	/// ITEM_TRUE_FALSE through ITEM_SLIDER below.
	/// </summary>
	public const  int  QTYPE_TRUEFALSE = 13;
	public const  int  QTYPE_SINGLECHOICE = 14;
	public const  int  QTYPE_FILLINBLANK = 15;
	public const  int  QTYPE_SHORTANSWER = 16;
	public const  int  QTYPE_SLIDER = 17;
	/// <summary>
	/// GROUPING_EXAM and GROUPING_STRAND are 19 and 20, the numbers of ITEM_EXAMINATION and
	/// ITEM_STRAND.
	/// </summary>
	public const  int  GROUPING_EXAM = 19;
	public const  int  GROUPING_STRAND = 20;
	public const  int  QTYPE_IMAGEMAP = 23;
	/// <summary>
	/// ITEM_SURVEY, ITEM_SELFASSESSMENT and ITEM_MODULARACTIVITY are const copies of 28, 29 and 31.
	/// The static block below names these numbers ITEM_MODULE_SURVEY, ITEM_DIAGNOSTIC_TEST and
	/// ITEM_EXTERNALLY_SCORED_OBJECT, among other names.
	/// </summary>
	public const  int  ITEM_SURVEY = 28;
	public const  int  ITEM_SELFASSESSMENT = 29;
	public const  int  ITEM_MODULARACTIVITY = 31;
	/// <summary>
	/// From here the codes are static, and several numbers carry two or three names. Every alias
	/// compares equal to the same stored category, so renumbering a value means changing all its
	/// aliases together, along with any const copy above.
	/// </summary>
	public static  int  ITEM_WEBFOLIO_READS = 5;
	public static  int  ITEM_MODULE_OBSERVE_ONLY = 8;
	public static  int  ITEM_WEBQUERY_READS = 9;
	public static  int  ITEM_SUBMIT_FILE_READS = 22;
	public static  int  ITEM_TRUE_FALSE = 13;
	public static  int  ITEM_MULTIPLE_CHOICE = 14;
	public static  int  ITEM_FILL_IN = 15;
	public static  int  ITEM_SHORT_ANSWER = 16;
	public static  int  ITEM_SLIDER = 17;
	/// <summary>
	/// ITEM_SLIDER_SCALE is a second name for 17. The same holds for 19, 20, 23, 25, 26, 27 and 29
	/// below, each declared twice in a row.
	/// </summary>
	public static  int  ITEM_SLIDER_SCALE = 17;
	public static  int  ITEM_EXPOSITORY_FRAME = 18;
	public static  int  ITEM_EXAMINATION = 19;
	public static  int  ITEM_MODULE_PARENT = 19;
	public static  int  ITEM_STRAND = 20;
	public static  int  ITEM_MODULE_STRAND = 20;
	public static  int  ITEM_IMAGE_MAP = 23;
	public static  int  ITEM_IMAGEMAP = 23;
	public static  int  ITEM_STUDENT_CONTROL_PANEL = 24;
	public static  int  ITEM_STUDENT_MENU_BAR = 25;
	public static  int  ITEM_APP_MENU_BAR = 25;
	public static  int  ITEM_BANNER = 26;
	public static  int  ITEM_APP_BANNER = 26;
	public static  int  ITEM_TRAILER = 27;
	public static  int  ITEM_APP_TRAILER = 27;
	public static  int  ITEM_MODULE_SURVEY = 28;
	public static  int  ITEM_DIAGNOSTIC_TEST = 29;
	public static  int  ITEM_MODULE_DIAGNOSTIC = 29;
	public static  int  ITEM_CUSTOM_TABLE = 30;
	/// <summary>
	/// 31 has three names here and 32 has two; ITEM_MODULARACTIVITY above is a const fourth name
	/// for 31.
	/// </summary>
	public static  int  ITEM_EXTERNALLY_SCORED_OBJECT = 31;
	public static  int  ITEM_EXTERNAL_SCORABLE_PROCESS = 31;
	public static  int  ITEM_EXTERNAL_ITEM = 31;
	public static  int  ITEM_UNGRADED_EXTERNAL_PROCESS = 32;
	public static  int  ITEM_EXTERNAL_UNSCORABLE_PROCESS = 32;
	public static  int  ITEM_TICKET_OFFICE = 33;
	//<summary>The same categories as the item editor names them (Item.InsertElementMenu.cs).</summary>
	public static  int  ITEM_QUESTION_TRUE_FALSE = 13;
	public static  int  ITEM_QUESTION_SINGLE_SELECT = 14;
	public static  int  ITEM_QUESTION_FILL_IN = 15;
	public static  int  ITEM_QUESTION_SHORT_ANSWER = 16;
	public static  int  ITEM_QUESTION_SLIDER = 17;
	public static  int  ITEM_QUESTION_EXPOSITORY = 18;
	public static  int  ITEM_QUESTION_EXAMINATION = 19;
	public static  int  ITEM_QUESTION_STRAND = 20;
	public static  int  ITEM_QUESTION_SURVEY = 28;
	public static  int  ITEM_QUESTION_SELF_ASSESSMENT = 29;
	//<summary>And as the judge (Item.JudgeAnswer.cs) and the exam (Exam.SectionItems.cs) name them.</summary>
	public static  int  ITEM_POSSESSIVE_TF = 13;
	/// <summary>
	/// ITEM_COMPOSITE_FILL_IN is 16, the number of ITEM_SHORT_ANSWER, not 15, the number of
	/// ITEM_FILL_IN. ITEM_CATEGORY_anyvariablesize is also 16, and ITEM_CATEGORY_textitem is 18,
	/// the number of ITEM_EXPOSITORY_FRAME.
	/// </summary>
	public static  int  ITEM_CATEGORY_multchoice = 14;
	public static  int  ITEM_COMPOSITE_FILL_IN = 16;
	public static  int  ITEM_CATEGORY_anyvariablesize = 16;
	public static  int  ITEM_CATEGORY_textitem = 18;
	//<summary>Ranges and kinds of events as the syllabus index lists them (Syllabus.Display.cs):
	//questions 13 to 18, modules 19, 20, 28 and 29, other items 23 to 27 and 30 to 33.</summary>
	public static  int  ITEM_TEST_QUESTION_EXACT_MATCH = 13;
	public static  int  ITEM_TEST_ANSWER_TRIGGER_AND_SEARCH = 18;
	/// <summary>
	/// These names reuse numbers that other names already carry. ITEM_SYLLABUS is 19 like
	/// ITEM_EXAMINATION, ITEM_BULLETIN_BOARD is 20 like ITEM_STRAND, ITEM_TEST_BILL is 23 like
	/// ITEM_IMAGE_MAP, ITEM_ANNOUNCEMENTS is 28 like ITEM_MODULE_SURVEY, and ITEM_TEST_QUESTION is
	/// 29 like ITEM_DIAGNOSTIC_TEST. A comparison against any of them is true for every item of
	/// that category.
	/// </summary>
	public static  int  ITEM_SYLLABUS = 19;
	public static  int  ITEM_BULLETIN_BOARD = 20;
	public static  int  ITEM_TEST_BILL = 23;
	public static  int  ITEM_TEST_NON_RESPONSE_CATCH_ALL = 27;
	public static  int  ITEM_ANNOUNCEMENTS = 28;
	public static  int  ITEM_TEST_QUESTION = 29;
	public static  int  ITEM_PARAMETERIZED_HYPERLINK = 30;
	public static  int  ITEM_DISPLAY_ENROLLMENT_INFO = 33;
	//<summary>Kinds of item that the judge returns nothing for; no editor makes them, so they
	//take codes of their own after the last element code.</summary>
	public static  int  ITEM_HTML = 122;
	/// <summary>
	/// ITEM_HTML through ITEM_COMPUTER_GRADER take 122 to 130 with no gaps, starting one above the
	/// last element code, 121. ITEM_SCORE follows at 131.
	/// </summary>
	public static  int  ITEM_SERF_SCRIPT = 123;
	public static  int  ITEM_EXEC_SCRIPT = 124;
	public static  int  ITEM_FLASH = 125;
	public static  int  ITEM_REDIRECT = 126;
	public static  int  ITEM_COURSE_PICKER = 127;
	public static  int  ITEM_COURSE_THERMOMETER = 128;
	public static  int  ITEM_CONTENT_WRAPPER = 129;
	public static  int  ITEM_COMPUTER_GRADER = 130;
	//<summary>The parameter recorded for a score the computer grader returns.</summary>
	public static  int  ITEM_SCORE = 131;

	// ---------------- ELEMENTS (Items.Parameter, as the element editor in Item.EditElementForm.cs numbers them) ----------------
	public static  int  ELEMENT_TEXT_BLOCK = 1;
	/// <summary>
	/// Element parameters 1 to 24 run with no gaps. The other element groups continue at 30 here
	/// and at 57 in the element block near the top of the class.
	/// </summary>
	public static  int  ELEMENT_IMAGE = 2;
	public static  int  ELEMENT_LEFT_ICON = 3;
	public static  int  ELEMENT_RIGHT_ICON = 4;
	public static  int  ELEMENT_ANSWER = 5;
	public static  int  ELEMENT_FEEDBACK_FOR_TRUE = 6;
	public static  int  ELEMENT_FEEDBACK_FOR_FALSE = 7;
	public static  int  ELEMENT_DISTRACTOR_CHOICE = 8;			// the correct choice
	public static  int  ELEMENT_EXHAUSTIVE_CHOICE = 9;			// a distractor
	public static  int  ELEMENT_MULTIPLE_CHOICE_BUTTON = 10;
	public static  int  ELEMENT_FILL_IN_BLANK = 11;
	public static  int  ELEMENT_MATCHING_JUDGE = 12;
	public static  int  ELEMENT_NON_MATCHING_JUDGE = 13;
	public static  int  ELEMENT_OTHER_ANSWERS_JUDGE = 14;
	public static  int  ELEMENT_FILL_IN_BUTTON = 15;
	public static  int  ELEMENT_SHORT_ANSWER_BLANK = 16;
	public static  int  ELEMENT_SHORT_ANSWER_BUTTON = 17;
	public static  int  ELEMENT_SHORT_ANSWER_JUDGE = 18;
	public static  int  ELEMENT_MATCHING_JUDGE_HERE = 19;
	public static  int  ELEMENT_NON_MATCHING_SHORT_ANSWER_JUDGE = 20;
	public static  int  ELEMENT_NON_MATCHING_SHORT_ANSWER_JUDGE_HERE = 21;
	public static  int  ELEMENT_SLIDER = 22;
	public static  int  ELEMENT_SLIDER_NOTCH = 23;
	public static  int  ELEMENT_NEXT_BUTTON = 24;
	/// <summary>
	/// No name in this class is an element numbered 25 to 29; the image-map elements begin at 30.
	/// </summary>
	public static  int  ELEMENT_IMAGE_MAP_IMAGE = 30;
	public static  int  ELEMENT_IMAGE_MAP_CORRECT_OBJECT = 31;
	public static  int  ELEMENT_IMAGE_MAP_DISTRACTOR_OBJECT = 32;
	public static  int  ELEMENT_SIMPLE_URL = 33;
	public static  int  ELEMENT_SIMPLE_IMAGE_ANCHOR = 34;
	public static  int  ELEMENT_SIMPLE_TEXT_ANCHOR = 35;
	/// <summary>
	/// The custom-table codes are 36 to 39 and 41, with ELEMENT_PLACE_CONTROL_PANEL at 40 between
	/// them. A range test from CUSTOM_TABLE_COLUMN to CUSTOM_TABLE_END therefore also catches 40.
	/// </summary>
	public static  int  CUSTOM_TABLE_COLUMN = 36;
	public static  int  CUSTOM_TABLE_FORMAT = 37;
	public static  int  CUSTOM_TABLE_COLORS = 38;
	public static  int  CUSTOM_TABLE_LAYOUT = 39;
	public static  int  ELEMENT_PLACE_CONTROL_PANEL = 40;
	public static  int  CUSTOM_TABLE_END = 41;
	public static  int  ELEMENT_PLACE_IMAGE_MAP = 42;
	public static  int  ELEMENT_DIAGNOSTIC_JUDGE = 43;
	public static  int  ELEMENT_PLACE_MENU_BAR = 44;
	public static  int  ELEMENT_PLACE_BANNER = 45;
	public static  int  ELEMENT_PLACE_TRAILER = 46;
	/// <summary>
	/// In each begin/end element pair, the end is the begin plus 1: persistent variables 47 and 48
	/// here, and in the upper block the sequencer 72 and 73, the course loop 101 and 102,
	/// do-on-condition 111 and 112, and the if block 114 and 115.
	/// </summary>
	public static  int  ELEMENT_BEGIN_PERSISTENT_VARIABLES = 47;
	public static  int  ELEMENT_END_PERSISTENT_VARIABLES = 48;
	public static  int  ELEMENT_REGISTER_RETURN_ADDRESS = 49;
	public static  int  ELEMENT_REGISTER_GRADE_RETURN_VARIABLE = 50;
	public static  int  ELEMENT_REGISTER_FEEDBACK_RETURN_VARIABLE = 51;
	public static  int  ELEMENT_INSERT_USERNAME = 52;
	public static  int  ELEMENT_COPY_FROM_BACKPACK = 53;
	public static  int  ELEMENT_INSERT_FIRST_NAME = 54;
	public static  int  ELEMENT_INSERT_LAST_NAME = 55;
	public static  int  ELEMENT_INSERT_EMAIL_ADDRESS = 56;
	//<summary>The same parameters as the judge (Item.JudgeAnswer.cs) names them.</summary>
	public static  int  ITEM_MC_CORRECT = 8;
	/// <summary>
	/// These names start with ITEM_ but hold element parameter numbers. MC correct and wrong are 8
	/// and 9, like ELEMENT_DISTRACTOR_CHOICE and ELEMENT_EXHAUSTIVE_CHOICE. FI 12 to 14 match the
	/// three judge elements, CFI 18 to 21 match the short-answer judges, and ITEM_INTERP_PI, 43,
	/// equals ELEMENT_DIAGNOSTIC_JUDGE. ITEM_FI_WRONG (13) has the same number as the category
	/// ITEM_TRUE_FALSE.
	/// </summary>
	public static  int  ITEM_MC_WRONG = 9;
	public static  int  ITEM_FI_CORRECT = 12;
	public static  int  ITEM_FI_WRONG = 13;
	public static  int  ITEM_FI_WRONGBACK = 14;
	public static  int  ITEM_CFI_CORRECT = 18;
	public static  int  ITEM_CFI_WRONG_PREFIXER = 19;
	public static  int  ITEM_CFI_WRONG = 20;
	public static  int  ITEM_CFI_WRONG_AFFIXER = 21;
	public static  int  ITEM_INTERP_PI = 43;
	//<summary>Positions (from 1) in a link element's "~~|~~" combo value (Item.cs).</summary>
	public static  int  LINK_LAUNCHTARGET = 1;
	/// <summary>
	/// Positions count from 1, so a zero-based array of the parts needs the position minus one.
	/// Splitting "u~~|~~a~~|~~i~~|~~w" on "~~|~~" gives four parts, and LINK_IMAGE (3) names index
	/// 2, "i".
	/// </summary>
	public static  int  LINK_ALT = 2;
	public static  int  LINK_IMAGE = 3;
	public static  int  LINK_NEW_WINDOW = 4;
}
}
