using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Serf {
  public partial class SystemRequest : Utility {

    /// <summary>
    /// Saves the user's CD-ROM setting from the CDdrive, CDname and MacOSX request fields, writes
    /// it to Users.CD, and appends the result page to responseBodyArrayList. Exactly one of CDdrive
    /// or CDname must be filled; otherwise nothing is stored.
    /// </summary>
    public void changeCDinfo(bool bThisIsLocalDriveControl, Hashtable userHash, ArrayList responseBodyArrayList) {

      string thisBuf = "";
      // The request and the user ID come from userHash, so the caller must have put "HttpRequest"
      // and "ID" there; the cast to int fails if "ID" holds any other type.
      HttpRequest thisRequest = (HttpRequest) userHash["HttpRequest"];
      string thisCDdriveStr = thisRequest["CDdrive"];
      string thisCDnameStr = thisRequest["CDname"];
      string thisMacOSXstr = thisRequest["MacOSX"];

      // start by checking whether the incoming directory and name are null or blank
      if (null == thisCDdriveStr
        || thisCDdriveStr.ToString().CompareTo("") == 0) {
        // Only the drive-blank case is tested here, so a blank drive with a filled name falls
        // through to the next checks instead of returning.
        if (null == thisCDnameStr
          || thisCDnameStr.ToString().CompareTo("") == 0) {

          // if both of these are blank or null, then fill in the message that this means the
          // CDinfo is not going to be changed
          thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedHeading, userHash, responseBodyArrayList);
          AppendHtmlHeading(thisBuf,
              true,  // centered,
              false, // not a reset page,
              2, // heading size
              userHash, responseBodyArrayList);
          BeginHtmlGenericFieldFrame(true, "", // field title
              15, // to shorten the frame due to not repeating the headline
              userHash, responseBodyArrayList);

          thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedBlank, userHash, responseBodyArrayList);

          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, false, // not an error message
              responseBodyArrayList);
          ConcludeHtmlGenericFieldFrame(true,  // centered,
              responseBodyArrayList);

          // The local-drive control shows only the result frame; the user-type option menu is
          // added only when this is not that control. The same rule holds in every exit below.
          if (bThisIsLocalDriveControl == false) {
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
                true, // forceUpdateUserToSessionStateHash
                userHash, c.bCenteringDueToSidebar,
                responseBodyArrayList);
          } // of if not dealing w/ local bThisIsLocalDriveControl option
          // Returning here leaves the database and the session CD entry untouched.
          return; // nothing more to do here
        } // of if
      } // of if

      // or, if they're both filled in
      if (null != thisCDdriveStr
        && thisCDdriveStr.ToString().CompareTo("") != 0
        && null != thisCDnameStr
        && thisCDnameStr.ToString().CompareTo("") != 0) {
        // then fill in the message that this means the CDinfo is not going to be changed
        thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(thisBuf,
            true,  // centered,
            false, // not a reset page,
            2, // heading size
            userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", // field title
            15, // to shorten the frame due to not repeating the headline
            userHash, responseBodyArrayList);

        thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedBoth, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, false, // not an error message
            responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true,  // centered,
            responseBodyArrayList);

        if (bThisIsLocalDriveControl == false) {
          AppendHtmlBreak(responseBodyArrayList);
          AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
              true, // forceUpdateUserToSessionStateHash
              userHash, c.bCenteringDueToSidebar,
              responseBodyArrayList);
        } // of if not dealing w/ local bThisIsLocalDriveControl option
        // Same as the blank case: neither the database nor the session is changed.
        return; // nothing more to do here
      } // if

      // initialize the incoming CDinfo for Mac/Windows handling
      string thisCDinfo = null;
      if (null != thisCDdriveStr
        && thisCDdriveStr.CompareTo("") != 0) // value for mac,win
        thisCDinfo = thisCDdriveStr;
      else {
        // Reached only when exactly one field is filled: either the drive (used as is) or the
        // name. A name gets a "~" prefix only when MacOSX is exactly "Yes", so "MyCD" becomes
        // "~MyCD"; any other value, including "yes", leaves it bare.
        thisCDinfo = thisCDnameStr;
        if (null != thisMacOSXstr
          && thisMacOSXstr.Equals("Yes"))
          thisCDinfo = "~" + thisCDnameStr;
      } // else

      // otherwise, process the change request
      int thisUserID = (int) userHash["ID"];	//bugz10134
      // The stored value is built by string concatenation; single quotes are doubled so a name
      // like O'Brien stays one SQL literal. UserID is an int from the session hash, so it is
      // inserted without quoting.
      string thisUpdateQuery = "update Users set "
        + "CD = '" + thisCDinfo.Replace("'", "''") + "' where UserID = " + thisUserID;
      int thisNumRowsAffected
          = SubmitSQLExecuteNonQuery(thisUpdateQuery, userHash);
      // Zero rows affected means no Users row matched this UserID; the page reports "not changed"
      // and returns before the session copy of CD is refreshed, so the hash keeps its old value.
      if (thisNumRowsAffected == 0) {
        thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(thisBuf,
            true,  // centered,
            false, // not a reset page,
            2, // heading size
            userHash, responseBodyArrayList);
        // This writes a second, untranslated heading right after the translated one, so the page
        // shows two headings in this case.
        AppendHtmlHeading("CD-ROM Setup Not Changed",
            true,  // centered,
            false, // not a reset page,
            2, // heading size
            userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", // field title
            15, // to shorten the frame due to not repeating the headline
            userHash, responseBodyArrayList);

        thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedDriveRoom, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, false, // not an error message
            responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true,  // centered,
            responseBodyArrayList);

        if (bThisIsLocalDriveControl == false) {
          AppendHtmlBreak(responseBodyArrayList);
          AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
              true, // forceUpdateUserToSessionStateHash
              userHash, c.bCenteringDueToSidebar,
              responseBodyArrayList);
        } // of if not dealing w/ local bThisIsLocalDriveControl option
        return; // nothing more to do here
      } // of if

      // well, if they got to this point, might as well refresh their structures
      // then fill in the CD for their userHash
      string thisCDbufStr;
      // The CD value is read back through GetCdInfo rather than reusing thisCDinfo, so the session
      // hash and the confirmation text show what the lookup returns, which may differ from the raw
      // submitted value (for example the "~" form).
      thisCDbufStr = GetCdInfo(userHash); // to fix bug 10312
      // Hashtable.Add throws on a duplicate key, so the old entry must be removed first; Remove on
      // a missing key does nothing.
      userHash.Remove("CD");
      userHash.Add("CD", thisCDbufStr);

      thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupChangedHeading, userHash, responseBodyArrayList);
      AppendHtmlHeading(thisBuf,
          true,  // centered,
          false, // not a reset page,
          2, // heading size
          userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", // field title
          15, // to shorten the frame due to not repeating the headline
          userHash, responseBodyArrayList);

      thisBuf = GetTranslatedOrDefaultText(c.TRANS_CDSetupChangedMessage, userHash, responseBodyArrayList);

      // drop a leading "Volumes/" from the displayed CD path
      string translatedTextEndStr;
      // This must follow the GetCdInfo call above so the displayed path is the refreshed value.
      translatedTextEndStr = thisCDbufStr;                                                          // don't set until here
      // Only a leading "Volumes/" is cut from the displayed text, so "Volumes/MyCD" shows as
      // "MyCD"; the stored value and the session copy keep the full string.
      if (translatedTextEndStr.StartsWith("Volumes/"))
        translatedTextEndStr = translatedTextEndStr.Substring("Volumes/".Length);
      thisBuf = thisBuf + translatedTextEndStr;

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, false, // not an error message
          responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true,  // centered,
          responseBodyArrayList);

      if (bThisIsLocalDriveControl == false) {
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
            true, // forceUpdateUserToSessionStateHash
            userHash, c.bCenteringDueToSidebar,
            responseBodyArrayList);
      } // of if not dealing w/ local bThisIsLocalDriveControl option

    } // changeCDinfo

    // section 5 function 4

    // displays Backup box

    // assumes it's displaying in the right-hand column, since no sidebar containment attempts are made

    public void displayBackupForm(Hashtable userHash, ArrayList responseBodyArrayList) {

      // get the global formatting attributes
      string thisColor;
      thisColor = (string) userHash["FillColor1"];

      string thisCellPadding;
      // Zero is the default when no padding is configured.
      int thisCellPaddingInt = 0; // init to recognize no pad
      thisCellPadding = (string) userHash["ColCellPadding"];
      if (thisCellPadding != null
          && thisCellPadding.CompareTo("") != 0) {
        // Convert.ToInt32 throws a FormatException if ColCellPadding is set but not numeric; null
        // or empty leaves the padding at 0.
        thisCellPaddingInt = Convert.ToInt32(thisCellPadding);
      } // of if

      // assemble the page's heading paragraph to an arbitrary length
      AppendHtmlHeading("Backup Serf Database",
          true,  // centered,
          false, // not a reset page,
          2, // heading size
          userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", // field title
          // this is the length before the frame will wrap closed and start anew
          7, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create a new backup, click the option to backup the database.", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will create a new backup directory in your Serf directory", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and backup the current contents of the Serf data tables into it.", // text
          true, // addBreaks,
          responseBodyArrayList);

        BeginHtmlSizedTable(true, // centered,
            1, // border,
            0, // cellspacing,
            thisCellPaddingInt,
            0, // cellwidth,
            "",
            thisColor,  // fillColor,
            "", // szTableAttributes,
            responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);

        BeginHtmlTableCell(responseBodyArrayList,
            2, // colspan,
            2, // rowspan,
            "", // szCellPctWidth
            null); // szTableAttributes

            // add "Backup" option
            string thisLink;
            // The link is built on c.sMyIPAddress, so it points at that configured base address,
            // not the host of the current request.
            thisLink = "<a href=\""
                + c.sMyIPAddress + "/Default.aspx?backupNew" + "\">"
                + "Backup the Serf Database" + "</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisLink, // text
                true, // addBreaks,
                responseBodyArrayList);

        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
        ConcludeHtmlTable(responseBodyArrayList,
            true); // addBreak
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The box below lists the backups that have been made", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "of your Serf database to date.  The names of these backups", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "are subdirectories of the Serf directory on your server.", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>If you want to delete any of these existing backups,", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "click the option to delete the backup you no longer need.", // text
          true, // addBreaks,
          responseBodyArrayList);

        BeginHtmlSizedTable(true, // centered,
            1, // border,
            0, // cellspacing,
            thisCellPaddingInt,
            0, // cellwidth,
            "",
            thisColor,  // fillColor,
            "", // szTableAttributes,
            responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);

        BeginHtmlTableCell(responseBodyArrayList,
            2, // colspan,
            2, // rowspan,
            "", // szCellPctWidth
            null); // szTableAttributes

    // Mode 1 makes the listed backup folders links for deletion; the restore form passes 2 for
    // restore links.
    appendHtmlBackupDirectoryNamesLinked(1, userHash, responseBodyArrayList);

        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
        ConcludeHtmlTable(responseBodyArrayList,
            true); // addBreak
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please understand that the Serf backup procedure makes the backup", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "on the same disk drive on which Serf resides. To protect against", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "loss of data in case that drive should fail or crash, you should", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "copy the most recent backup directory to another storage medium,", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as a Jaz disk, for safe keeping at another location.", // text
          true, // addBreaks,
          responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true,  // centered,
          responseBodyArrayList);

      AppendHtmlBreak(responseBodyArrayList);

      AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
          true, // forceUpdateUserToSessionStateHash
          userHash, c.bCenteringDueToSidebar,
          responseBodyArrayList);
    } // displayBackupForm()

    // displays Restore box

    // assumes it's displaying in the right-hand column, since no sidebar containment attempts are made

    public void displayRestoreForm(Hashtable userHash, ArrayList responseBodyArrayList) {

      // get the global formatting attributes
      string thisColor;
      thisColor = (string) userHash["FillColor1"];

      string thisCellPadding;
      int thisCellPaddingInt = 0; // init to recognize no pad
      thisCellPadding = (string) userHash["ColCellPadding"];
      if (thisCellPadding != null
          && thisCellPadding.CompareTo("") != 0) {
        thisCellPaddingInt = Convert.ToInt32(thisCellPadding);
      } // of if

      // assemble the page's heading paragraph to an arbitrary length
      AppendHtmlHeading("Restore Serf Database",
          true,  // centered,
          false, // not a reset page,
          2, // heading size
          userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", // field title
          // this is the length before the frame will wrap closed and start anew
          7, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The box below lists the backups that have been made", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "of your Serf database to date.  The names of these backups", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "are subdirectories of the Serf directory on your server.", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>You can click any one of these backup directories to", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "restore its contents to your Serf data tables.", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The reconstruction of the database will take several minutes;", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "it is important for you to wait patiently until Serf replies.", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<BR>Please understand, however, that restoring the database", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "will <b>erase</b> any records created since the backup from which you", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "restore the database was made.  If any students submitted assignments,", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "for example, or if any instructors worked on their syllabi, restoring", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the database from a backup will erase the newly recorded information.", // text
          true, // addBreaks,
          responseBodyArrayList);

        BeginHtmlSizedTable(true, // centered,
            1, // border,
            0, // cellspacing,
            thisCellPaddingInt,
            0, // cellwidth,
            "",
            thisColor,  // fillColor,
            "", // szTableAttributes,
            responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);

        BeginHtmlTableCell(responseBodyArrayList,
            2, // colspan,
            2, // rowspan,
            "", // szCellPctWidth
            null); // szTableAttributes

    // Mode 2 makes each listed folder a restore link; the backup form passes 1 for deletion.
    appendHtmlBackupDirectoryNamesLinked(2, userHash, responseBodyArrayList);

        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
        ConcludeHtmlTable(responseBodyArrayList,
            true); // addBreak
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The Serf restore procedure is meant to be used only when you", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "initialize your system, or as a safe haven in the unlikely event", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "that something happens to corrupt or invalidate the database.", // text
          true, // addBreaks,
          responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true,  // centered,
          responseBodyArrayList);

      AppendHtmlBreak(responseBodyArrayList);

      AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
          true, // forceUpdateUserToSessionStateHash
          userHash, c.bCenteringDueToSidebar,
          responseBodyArrayList);
    } // displayRestoreForm()

    // displays Manage locks box
    public void displayLocks(Hashtable userHash, ArrayList responseBodyArrayList) {

      // Locks live in the ASP.NET application cache, not the database. They are shared by every
      // session and disappear when the cache entry is evicted or the application restarts.
      HttpContext thisContext = (HttpContext) userHash["HttpContext"];

      // get the global formatting attributes
      string thisCellPadding;
      int thisCellPaddingInt = 0; // init to recognize no pad
      thisCellPadding = (string) userHash["ColCellPadding"];
      if (thisCellPadding != null
          && thisCellPadding.CompareTo("") != 0) {
        thisCellPaddingInt = Convert.ToInt32(thisCellPadding);
      } // of if

      // assemble the page's heading paragraph to an arbitrary length
      string thisBuf = "";
      AppendHtmlHeading("Locks On Database Elements",
          true,  // centered,
          false, // not a reset page,
          2, // heading size
          userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", // field title
          // this is the length before the frame will wrap closed and start anew
          7, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Listed below is the status of the locks on your database.", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf applies these locks when authors edit course calendars", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and syllabi, or when system administrators change parameters", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "that require Serf to reload the courses and syllabi.", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The purpose of the locks is to make sure that only one", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "author or system administrator can change a calendar or", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "syllabus at a time. Serf locks the resource while it's", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "being changed and removes the lock after it's changed.", // text
          true, // addBreaks,
          responseBodyArrayList);

      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<b>Status Report</b>", // text
          true, // addBreaks,
          responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // status report
      int thisUserID = -1;
      // 1. report global lock (if set)
      string thisStr;
      thisStr = "GlobalSyllabusCalendarLock";
      // The cache entry holds the locking user's ID as a boxed int; the cast throws if some other
      // type is stored under this key.
      if (thisContext.Cache[thisStr] != null) {
    	thisUserID = (int) thisContext.Cache[thisStr];

		  thisBuf = "The global lock on all calendars and syllabi was applied ";
	      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
	        true, // addBreaks,
	        responseBodyArrayList);
  	  thisBuf = "for the user named " + GetUserNameToDisplay(thisUserID.ToString(), userHash, responseBodyArrayList)
          + ".";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
        true, // addBreaks,
        responseBodyArrayList);
      } else { // we implicitly know the global lock is NOT set
        thisBuf = "The global lock is not set on calendars and syllabi.";
	    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
	      true, // addBreaks,
	      responseBodyArrayList);
      } // of if global lock is set, else

      AppendHtmlBreak(responseBodyArrayList);

      // 2. report syllabus locks (if set)
      bool bSawNoSyllabusLocks = true;
      // One enumerator serves both scans below; Reset rewinds it so calendar locks can be read
      // from the start after the syllabus pass.
      IDictionaryEnumerator yang = thisContext.Cache.GetEnumerator();
      while (yang.MoveNext()) {
        string thisHashKey = yang.Key.ToString();

        // The key suffix after the prefix is shown as the syllabus identifier, so "SyllabusLock42"
        // reports syllabus "42". Any cache key starting with this prefix is treated as a lock
        // holding an int user ID.
        if (thisHashKey.StartsWith("SyllabusLock")) {
        	// The value is read again through the cache indexer rather than from the enumerator;
        	// if the entry expires between the two, the indexer returns null and the int cast
        	// throws.
        	thisUserID = (int) thisContext.Cache[thisHashKey];

			thisBuf = "Syllabus " + thisHashKey.Substring("SyllabusLock".Length)
			  + " was locked for the" ;
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
			  true, // addBreaks,
			  responseBodyArrayList);
			thisStr = "" + thisUserID;
			thisBuf = "user named " + GetUserNameToDisplay(thisUserID.ToString(), userHash, responseBodyArrayList)
            + ".";
			  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
				true, // addBreaks,
				responseBodyArrayList);
        // Cleared once any match is seen, so the "no locks" line appears only when the whole cache
        // has no key with this prefix.
        bSawNoSyllabusLocks = false;
			AppendHtmlBreak(responseBodyArrayList);
        } // of if thisHashKey is has this prefix
      } // while on Cache enumeration

      if (bSawNoSyllabusLocks) {
        thisBuf = "There are no locks on any of the course syllabi.";
			  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
				true, // addBreaks,
				responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
      } // if bSawNoSyllabusLocks

      // 3. report calendar locks (if set)
      bool bSawNoCalendarLocks = true;
      // Needed because the syllabus loop left the enumerator at the end; without it this loop
      // would find nothing.
      yang.Reset();
      while (yang.MoveNext()) {
        string thisHashKey = yang.Key.ToString();

        // Same rule as the syllabus scan: the text after "CalendarLock" is shown as the calendar
        // identifier.
        if (thisHashKey.StartsWith("CalendarLock")) {
        	thisUserID = (int) thisContext.Cache[thisHashKey];

			thisBuf = "Calendar " + thisHashKey.Substring("CalendarLock".Length)
			  + " was locked for the" ;
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
			  true, // addBreaks,
			  responseBodyArrayList);
			thisStr = "" + thisUserID;					//bugz10134
			thisBuf = "user named " + GetUserNameToDisplay(thisUserID.ToString(), userHash, responseBodyArrayList)
          + ".";
			  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
				true, // addBreaks,
				responseBodyArrayList);
        bSawNoCalendarLocks = false;
			AppendHtmlBreak(responseBodyArrayList);
        } // of if thisHashKey is has this prefix
      } // while on Cache enumeration

      if (bSawNoCalendarLocks) {
        thisBuf = "There are no locks on any of the course calendars.";
			  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
				true, // addBreaks,
				responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
      } // if bSawNoCalendarLocks

      // offer options
      thisBuf = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?RemoveGlobalLock\">Remove Global Lock</a>"
          + " | "
          + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?UnlockSyllabi\">Unlock Syllabi</a>"
          + " | "
          + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?UnlockCalendars\">Unlock Calendars</a>"
          ;
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
        true, // addBreaks,
        responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true,  // centered,
          responseBodyArrayList);

      AppendHtmlBreak(responseBodyArrayList);

      AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
          true, // forceUpdateUserToSessionStateHash
          userHash, c.bCenteringDueToSidebar,
          responseBodyArrayList);
    } // displayLocks()

    // displays results of Create Indexes or update indexes

    // assumes it's displaying in the right-hand column, since no sidebar containment attempts are made
    public void createOrUpdateIndexes(Hashtable userHash, ArrayList responseBodyArrayList) {

      // first drop the existing indexes, then create them anew

      ArrayList thisErrorReportArrayList = new ArrayList();
      // Drop runs before create so each index is built fresh; creating an index whose name still
      // exists would fail.
      this.doGutsOfDropIndexes(thisErrorReportArrayList, userHash, responseBodyArrayList);

      // Errors from the drop step are discarded, so an index that was missing and could not be
      // dropped on a first run is not reported; only creation errors reach the page.
      thisErrorReportArrayList.Clear();
      this.doGutsOfCreateIndexes(thisErrorReportArrayList, userHash, responseBodyArrayList);

      // get the global formatting attributes
      string thisCellPadding;
      int thisCellPaddingInt = 0; // init to recognize no pad
      thisCellPadding = (string) userHash["ColCellPadding"];
      if (thisCellPadding != null
          && thisCellPadding.CompareTo("") != 0) {
        thisCellPaddingInt = Convert.ToInt32(thisCellPadding);
      } // of if

      // assemble the page's heading paragraph to an arbitrary length
      string thisBuf = "";
      AppendHtmlHeading("Create or Update Indexes Results",
          true,  // centered,
          false, // not a reset page,
          2, // heading size
          userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", // field title
          // this is the length before the frame will wrap closed and start anew
          7, userHash, responseBodyArrayList);
      // An empty list means every createIndex call reported no error; each entry is shown as one
      // line of text.
      if (thisErrorReportArrayList.Count == 0) {
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The indexes were created or updated with no errors.", // text
          true, // addBreaks,
          responseBodyArrayList);
      } else { // have to report error(s)
        for (int i = 0; i < thisErrorReportArrayList.Count; i++) {
          thisBuf = (string) thisErrorReportArrayList[i];
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
            true, // addBreaks,
        responseBodyArrayList);
        } // of for ea error in list
      } // of if error count is logged as zero, else

      // add footing that encourages returning to control panel
      thisBuf = "<br>" + "Now you can return to the <a href=\"" + c.sMyIPAddress
          + "/Default.aspx?Indexes" + "\">index controls</a>, or";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
        true, // addBreaks,
        responseBodyArrayList);
      thisBuf = "scroll down for other options.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thisBuf, // text
        true, // addBreaks,
        responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true,  // centered,
          responseBodyArrayList);

      // trailing transparent spacer
      AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

      AppendHtmlOptionsForUserTypeAndLevel(true, // hasHiddenFields
          true, // forceUpdateUserToSessionStateHash
          userHash, c.bCenteringDueToSidebar,
          responseBodyArrayList);
    } // createOrUpdateIndexes()

    // section 5 function 5
    // also called by createOrUpdateIndexes()
    public void doGutsOfCreateIndexes(ArrayList errorReportArrayList,
        Hashtable userHash, ArrayList responseBodyArrayList) {

      // Each call names a table, a flag, an index name and its comma-separated column list.
      // Entries flagged true share their name with their table. Failures are appended to
      // errorReportArrayList and the remaining indexes are still attempted, so one bad table does
      // not stop the rest.
      this.createIndex("users", false, "users_userid",
          "userid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("users", false, "users_serfname",
          "serfname",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("calendars", false, "calendars_calendarid",
          "calendarid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("syllabi", false, "syllabi_syllabusid",
          "syllabusid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("styleindex", false, "styleindex_styleid",
          "styleid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("courses", false, "courses_courseid",
          "courseid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("eventstrings", true, "eventstrings",
          "syllabusid, eventid, segment",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("teamteaching", true, "teamteaching",
          "courseid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("history", true, "history",
          "DateTime",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("usercalendars", false, "usercalendars",
          "UserID, datetime",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("rosters", false, "rosters",
          "rosterid, userid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("styles", false, "styles_index",
          "styleid, parameter, value",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("modulestatus", true, "modulestatus",
          "userid, courseid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("modules", true, "modules",
          "moduleid, section",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("moduleresults", true, "moduleresults",
          "userid, moduleid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("modulestrings", true, "modulestrings",
          "moduleid, section",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("moduleindex", false, "moduleindex",
          "moduleid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("itemindex", false, "itemindex",
          "itemid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("itemstrings", true, "itemstrings",
          "itemid, position, stringtype, segment",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("items", true, "items",
          "itemid, position",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("itemresultstrings", true, "itemresultstrings",
          "itemid, parameterID, userid, moduleid, section, poolid, position, retry, round, courseid, "
          + "syllabusid, eventid, stringtype",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("itemresults", true, "itemresults",
          "userid, moduleid, eventid, itemid, section, poolid, position, syllabusid, courseid, "
          + "usercomment, round, retry",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("pools", true, "pools",
          "poolid, position",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("records", true, "records",
          "userid, courseid, syllabusid, eventid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("forumcontents", true, "forumcontents",
          "forumid, topicid, type, userid, datetime",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("forumstrings", true, "forumstrings",
          "forumid, topicid, responseid, segment",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("diagnosticstrings", true, "diagnosticstrings",
          "diagnosisid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("diagnosticresults", true, "diagnosticresults",
          "moduleid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("datasets", false, "datasets_datasetid",
          "datasetid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("variables", false, "variables",
          "varid, datasetid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("backpacks", true, "backpacks",
          "userid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("backpackstrings", true, "backpackstrings",
          "userid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("portalindex", false, "portalindex",
          "portalid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("affinityclusterindex", false, "affinityclusterindex",
          "affinityclusterid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("affinityproperties", false, "affinityproperties",
          "affinityid, propertyid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("affinitymembers", false, "affinitymembers",
          "affinityid, affinityroleid, userid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("affinityclusterproperties", false, "affinityclusterproperties",
          "affinityclusterid, propertyid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("visits", false, "visits",
          "visitid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("portals", true, "portals",
          "portalid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("ticketofficeindex", false, "ticketofficeindex",
          "ticketofficeid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("pendingregistrations", false, "pendingregistrations",
          "passkey",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("pendingregistrationrequestvars", false, "pendingregistrationrequestvars",
          "pendingregistrationid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("datasources", false, "datasources",
          "datasourceid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("affinityrolesindex", false, "affinityrolesindex",
          "affinityroleid, affinityclusterid, title",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("affinityprivileges", false, "affinityprivileges",
          "affinityroleid, privilegecode",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("affinitystatus", false, "affinitystatus",
          "userid, statuscode",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("threadedforumindex", false, "threadedforumindex",
          "threadedforumid, typeofparentid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("threadedforumproperties", false, "threadedforumproperties",
          "threadedforumid, propertyid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("threadedforummessages", false, "threadedforummessages",
          "threadedforumid, threadid, sortorder",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("userproperties", false, "userproperties",
          "userid, propertyid",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("latesthits", false, "latesthits",
          "userid, propertyid, setting1, setting2, setting3, setting4",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("forgottenpasswords", false, "forgottenpasswords",
          "email, sourceurl, timecreated",
          errorReportArrayList, userHash, responseBodyArrayList);

      // Column lists are passed through as given, so sort directions such as DESC belong in the
      // same string.
      this.createIndex("announcements", false, "announcements",
          "category, visibility, courseid, syllabusid, startdate DESC, stopdate DESC",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("administratorspanels", false, "administratorspanels",
          "userid, itemid, stackorder",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("InstructAdminMenuBars", false, "InstructAdminMenuBars",
          "userid, itemid, stackorder",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("AutomaticNotifications", false, "AutomaticNotifications",
          "userid, courseid, settingid, settingvalue",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("Profiles", false, "Profiles",
          "userid, courseid, settingcode",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("answerstrings", false, "answerstrings",
          "syllabusid, eventid, userID, attempt, segment",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("longanswerstrings", false, "longanswerstrings",
          "syllabusid, courseid, eventid, userID, attempt, segment",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("commentstrings", false, "commentstrings",
          "syllabusid, eventid, userID, attempt, segment",
          errorReportArrayList, userHash, responseBodyArrayList);

      this.createIndex("moduleproperties", false, "moduleproperties",
          "propertycode, courseid, syllabusid, eventid, userID",
          errorReportArrayList, userHash, responseBodyArrayList);

    } // doGutsOfCreateIndexes()
  } // class SystemRequest
} // namespace
