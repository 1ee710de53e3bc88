using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.Security;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Collections.Generic;

/// <summary><para>
/// Syllabus class for the three Syllabus related feature pages of Serf
/// 1.5, namely, syllabus editing, viewing and printing.
/// </para><para>
/// Syllabus editing involves a form with GUI elements for a logged in
/// teacher to enter event information such as heading, text, weights, and
/// so forth.  In addition, major editing operations such as copying,
/// shifting and deleting events are handled by post commands on this
/// form.
/// </para><para>
/// A student or other member of the public can view a published syllabus
/// and see a full ordered display of the events.  The events are
/// formatted by their type as determined by the instructor when adding or
/// editing the event.  In general, an event is a section of text with a
/// heading, that is treated typographically according to the wishes of
/// the instructor.  Events can have elements such as listing weights,
/// have deadlines in their headings, and so forth.
/// </para><para>
/// Typically, the information flow is for an instructor to enter the
/// syllabus events using the syllabus editor form.  Then the syllabus is
/// made public for viewing or printing.  The Serf administrator is
/// responsible for enabling a course for printing as not all courses have
/// a university catalogue entry, but the option of printing out your
/// syllabus is now a standard feature of Serf.
/// </para>
/// </summary>


namespace Serf
{
  public partial class Syllabus : Utility
  {

    //================================================================
    // Routines for manipulating the syllabus being edited

/// <summary>
/// deleteEvent - delete the event under consideration
///
/// </summary>
/// <param name="userHash"></param>
/// <param name="responseBodyArrayList"></param>

    public void deleteEvent(Hashtable userHash,
                            ArrayList responseBodyArrayList)
    {
      string s;
      int ixBetterPositionThanThis;
      int ixEventID;

      string sCommand;
      sCommand = (string)userHash["Command"];
      // The first 11 characters of the command are a fixed prefix; the rest is the EventID, as
      // text.
      string sEventID = sCommand.Substring(11);
      // An EventID of "-1" names no event, so the editor is simply redisplayed from the top and
      // nothing is deleted.
      if (sEventID.CompareTo("-1") == 0)
      {
        editSyllabus(0, userHash, responseBodyArrayList);
        return;
      }

      int ixSyllabus = (int)userHash["Syllabus"];

      // Find out which syllabus position over this event's EventID
      // so that it can be returned to once we're in the edit syllabus
      // page once more.

      ixEventID = System.Convert.ToInt32(sEventID);
      // The position is looked up before anything is deleted, because once the row is gone its
      // position can no longer be found.
      int ixSyllabusPosition =
        WhatSyllabusPositionIsThisEventID(ixSyllabus, ixEventID, userHash, responseBodyArrayList);

      // So go one syllabus position before it is, but doing an
      // exception if reached the page top already.

      ixBetterPositionThanThis =
        whatEventIDIsThisPositionOnSyllabus(ixSyllabus,
                                            ixSyllabusPosition - 1,
                                            userHash, responseBodyArrayList);
      // A result of -1 means no event sits one position earlier (the deleted event was first), so
      // the editor returns to the top.
      if (ixBetterPositionThanThis == -1)
      {
        ixBetterPositionThanThis = 0;
      }

      // Check on permission subsystem permissions.

      if (!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
      {
        // The permission check comes before any SQL, so a refused user leaves the syllabus
        // unchanged.
        return;
      }

      // Now, potentially delete an event.  If it is one that has never
      // been put into the database, no database surgery is required.
      // But if this is a real physical event, cascaded deletions behind
      // us indicate that an ordinary SQL delete command will be enough
      // to have the near effect of physically deleting one event with
      // the next position down effectively moving up into this one's
      // position.
      //
      // However, another danger ahead is to have EventID values reused
      // by cascaded deletions, so instead of deleting non-temporary
      // events physically we set the SyllabusID to 0 to create a
      // tombstone memorial of the physical event.

      string sDML;
      ixEventID = System.Convert.ToInt32(sEventID);

      // EventIDs below this threshold are removed physically. Those at or above it are kept as
      // tombstones with SyllabusID 0 and blanked fields, so their EventID values are never handed
      // out again.
      if (ixEventID < c.identityEventIDinEventsTable)
      {
        // Both statements also match on SyllabusID, so an EventID that belongs to another syllabus
        // changes nothing.
        sDML = "delete from Events where EventID = " + ixEventID +
               " and SyllabusID = " + ixSyllabus;
      }
      else
      {
        sDML = "update Events set SyllabusID = 0, " +
               "Position = 0, " +
               "Type = 0, " +
               "Heading = '', " +
               "Tracking = 0, " +
               "Weight = 0, " +
               "Deadline = 0, " +
               "Columns = 0, " +
               "Formatting = 0, " +
               "Gallery = 0, " +
               "Text = '', " +
               "Indexing = 0, " +
               "IndexLabel = '' " +
               "where EventID = " + ixEventID +
               " and SyllabusID = " + ixSyllabus;
      }

      int ixFeedback = SubmitSQLExecuteNonQuery(sDML, userHash);
      // A result of zero means no row matched. The method stops here, before the text file and the
      // cache are touched.
      if (ixFeedback == 0)
      {
        AppendHtmlTotalFeedbackMessage("Event Not Deleted",
            "The sql command to delete the event failed.",
            "Please report this problem to your Serf system staff.",
            "", "", userHash, responseBodyArrayList);
        return;
      }

      // Long event text sits in a per-event file, for example Syllabus12Event345.txt for syllabus
      // 12 and event 345. It is removed only after the database change succeeded.
      s = c.sSerfTextDirectory + "Syllabus" + ixSyllabus + "Event" + sEventID + ".txt";
      if (System.IO.File.Exists(s))
      {
        System.IO.File.Delete(s);
      }


      // The cache is reloaded before the editor is redrawn, so the deleted event no longer
      // appears.
      loadSyllabusIntoCache(true, ixSyllabus, userHash, responseBodyArrayList);

      // Very nice: this makes things go back to the same page position
      // as the user might want.

      editSyllabus(ixBetterPositionThanThis, userHash, responseBodyArrayList);
    }
    // end of deleteEvent


/// <summary>
/// moveEvent - 
/// </summary>
/// <param name="userHash"></param>
/// <param name="responseBodyArrayList"></param>

    public void moveEvent(Hashtable userHash,
                          ArrayList responseBodyArrayList)
    {
      int ixPosition = 0;
      string sType = "";
      string sHeading = "";
      string sTracking = "";
      string sWeight = "";
      string sDeadline = "";
      string sColumns = "";
      string sFormatting = "";
      string sGallery = "";
      string sText = "";
      string sIndexing = "";
      string sIndexLabel = "";
      string sIndexIcon = "";


      int ixSyllabus = (int)userHash["Syllabus"];

      // New to Serf 1.3: notion of EventID and specifying
      // events unambiguously in situations
      // where the user might not understand the order of
      // events in a syllabus as seen by the different:
      // the order that an event came by IDENTITY.

      HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

      string sSlot = httpRequest["Slot"];

      string sEventID = httpRequest["EventID"];

      string sBlock = httpRequest["Block"];

      bool bMissingInformation = false;
      // All three request fields are required. If any one is missing or empty, the request is
      // refused before the permission check and before any change.
      if (sSlot == null || sSlot.Length == 0)
      {
        bMissingInformation = true;
      }
      if (sEventID == null || sEventID.Length == 0)
      {
        bMissingInformation = true;
      }
      if (sBlock == null || sBlock.Length == 0)
      {
        bMissingInformation = true;
      }

      if (bMissingInformation)
      {
        AppendHtmlTotalFeedbackMessage("Move an Event",
          "A problem occurred on the Move an Event page.  " +
          "The syllabus was not modified.",
          "You should tell your Serf system staff about this problem.",
          "", "", userHash, responseBodyArrayList);
        return;
      }

      if (!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
      {
        return;
      }

      // Dropping a block on its own starting event is a no-op: the editor is redrawn at position 0
      // and nothing moves.
      if (sSlot.CompareTo(sEventID) == 0)
      {
        editSyllabus(ixPosition, userHash, responseBodyArrayList);
        return;
      }

      // First, ascertain what events are in the bock to move.
      // An intuitive list of 'ah-ha' events need to be found
      // in the proper order on the screen so that they can be
      // hijacked in the Events table and put into the proper
      // new position.
      //
      // The block runs from the EventID event to the Block event,
      // and the position to put the block is in Slot.

      ArrayList alEventID = new ArrayList();

      // The syllabus EventIDs are read in display order, so list index i is the i-th event on
      // screen.
      string sdb = "Select"
                    + " EventID"
                    + " from Events"
                    + " where SyllabusID = " + ixSyllabus
                    + " order by Position";

      SqlDataReader drdb = SubmitSqlExecuteReader(sdb, true, userHash);
      if (drdb != null)
      {
        while (drdb.Read())
        {
          ixPosition = (int)drdb["EventID"];

          alEventID.Add(ixPosition);

        }
        drdb.Close();
      }

      // So, we'll go into the listing of eventID's and find the
      // EventID event as the first one of the block and the BLOCK
      // event as the last one.

      int ixBlockEventID = System.Convert.ToInt32(sEventID.ToString());

      int ixEventID = System.Convert.ToInt32(sBlock.ToString());

      // If the start ID is not in the list its index stays past the end; a missing stop ID leaves
      // index 0. If the start index ends up after the stop index, the loop below runs zero times
      // and nothing is moved.
      int ixStartPosition = alEventID.Count;
      int ixStopPosition = 0;
      int ixCurrentEventID = -1;
      bool bblnLastTrick = false;

      // How long is this section of stuff to move?

      for (int i = 0; i < alEventID.Count; i++)
      {
        // A linear scan that keeps the index of the last match for each end of the block.
        ixCurrentEventID = (int)alEventID[i];
        if (ixCurrentEventID == ixBlockEventID)
        {
          ixStartPosition = i;
        }
        if (ixCurrentEventID == ixEventID)
        {
          ixStopPosition = i;
        }
      }

      // And now we're going putEvent with an updated SyllabusID, so we're
      // going to have to go into ixEvents with ixEventID in the driver's
      // seat.

      for (int i = ixStartPosition; i <= ixStopPosition; i++)
      {
        // ixEventID is reused here as the loop's current event, one per list index from start to
        // stop inclusive.
        ixEventID = (int)alEventID[i];
        if (i == ixStopPosition)
        {
          // Only the final event in the block is inserted with this flag set to true.
          bblnLastTrick = true;
        }
        // The existing EventID is passed in, so the blank field values below stand in for content
        // that is not re-entered here.
        int ixLocalEventID = ixEventID;

        // Tack this puppy on.


        insertEventIntoSyllabus(
                      sSlot.ToString(),
                      ixLocalEventID,
                      sType,
                      sTracking,
                      sWeight,
                      sDeadline,
                      sText,
                      sIndexing,
                      sIndexLabel,
                      sIndexIcon,
                      sHeading,
                      sColumns,
                      sFormatting,
                      sGallery,
                      ixSyllabus,
                      bblnLastTrick,
                      userHash, responseBodyArrayList);
      }
    }
    // end of moveEvent

    /// <summary>
    /// copyEvent - copy all of the events from the slot position up and
    /// including the last position copied
    /// </summary>
    /// <param name="userHash"></param>
    /// <param name="responseBodyArrayList"></param>

    public void copyEvent(Hashtable userHash,
                          ArrayList responseBodyArrayList)
    {
      // New to Serf 1.3: notion of EventID and specifying
      // events unambiguously in situations
      // where the user might not understand the order of
      // events in a syllabus as seen by the different:
      // the order that an event came by IDENTITY.

      int ixSyllabus = (int)userHash["Syllabus"];

      HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

      string sBlock = httpRequest["Block"];

      string sEventID = httpRequest["EventID"];

      bool bMissingInformation = false;
      // Both ends of the block are required. If either is missing, the method returns before the
      // permission check and the paste buffer is left as it was.
      if (sBlock == null || sBlock.Length == 0)
      {
        bMissingInformation = true;
      }
      if (sEventID == null || sEventID.Length == 0)
      {
        bMissingInformation = true;
      }

      if (bMissingInformation)
      {
        AppendHtmlTotalFeedbackMessage("Copy an Event",
          "A problem occurred on the Copy an Event page.  " +
          "The syllabus was not modified.",
          "You should tell your Serf system staff about this problem.",
            "", "", userHash, responseBodyArrayList);
        return;
      }

      // Check on permission subsystem permissions.

      if (!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
      {
        return;
      }


      // Okay, find out the EventPosition block positions corresponding
      // to these specific EventID events.  Something big in Serf 1.3.
      // Take out hard-disk programming assumptions that the order by
      // position would always induce the same ordering as by EventID.

      int ixEventID = System.Convert.ToInt32(sEventID);

      // Display positions are stored rather than EventIDs. Position order and EventID order may
      // differ, so only positions describe the block as the user sees it.
      int ixStartPosition = WhatSyllabusPositionIsThisEventID(ixSyllabus,
                                                              ixEventID, userHash, responseBodyArrayList);

      // For example, a start of 3 and a stop of 5 give a three-event buffer.
      int ixStopPosition = System.Convert.ToInt32(
        WhatSyllabusPositionIsThisEventID(ixSyllabus,
                                          System.Convert.ToInt32(sBlock),
                                          userHash, responseBodyArrayList));

      // Okay, here is a tricky one.  Let's see, we pile these things into
      // the users record on the database and what do we pile into the
      // ExpandedKey?  The syllabus number, of course.  We'll go through
      // each record in the syllabus spread by EventID, but we'll make
      // sure we're in the block.

      userHash.Remove("EventCopySyllabusID");
      // Each key is removed before it is added because Hashtable.Add throws on a duplicate key.
      // This way a second copy overwrites the first.
      userHash.Add("EventCopySyllabusID", ixSyllabus);

      userHash.Remove("EventCopyStartPosition");
      userHash.Add("EventCopyStartPosition", ixStartPosition);

      userHash.Remove("EventCopyStopPosition");
      userHash.Add("EventCopyStopPosition", ixStopPosition);


      // The buffer is saved per user in the database. That is why it can later be pasted into a
      // different syllabus.
      RecordCopyAndPasteSettingsFromUserHash(userHash, responseBodyArrayList);

      AppendHtmlHeading("Copy Succeeded", true, false, 2,
                        userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

      string sLine = "The events you copied are in your Serf paste buffer.";

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);


      sLine = "To paste them into a syllabus, click the Paste option";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
      sLine = "at the spot in the syllabus below where you want them pasted.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
      sLine = "If you have more than one Serf syllabus that you're working on,";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
      sLine = "you can also switch to another course and paste them there.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

      // The editor returns to the first copied event.
      editSyllabus(ixEventID, userHash, responseBodyArrayList);
    }
    // end of copyEvent

    /// <summary>
    /// pasteEvent - take the event sitting in the paste buffer and
    /// stick it into the current syllabus being edited just after the
    /// event that's been edited in the event editor.
    /// </summary>
    /// <param name="userHash"></param>
    /// <param name="responseBodyArrayList"></param>

    public void pasteEvent(Hashtable userHash,
                           ArrayList responseBodyArrayList)
    {
      int ixID = (int)userHash["ID"];

      string sCommand;
      sCommand = (string)userHash["Command"];

      int ixSyllabus;
      ixSyllabus = (int)userHash["Syllabus"];

      // Shouldn't get here if it's zero, but let's check again for
      // pointless screen paints.
      if (ixSyllabus == 0)
      {
        // Syllabus 0 means no syllabus is connected. The method stops before reading the buffer or
        // writing anything.
        DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
        return;
      }

      // The first 10 characters of the command are a fixed prefix; the rest is the paste position,
      // as text.
      string sPastePosition = sCommand.Substring(10);


      // Okay, now the boiler plate to see whether or not the user has the
      // right to edit this syllabus.  They might be grabbing
      // information from another syllabus that they don't have
      // edit rights on, which we'll allow only if they also have rights
      // to edit this syllabus, too.

      // Check on permission subsystem permissions.

      if (!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
      {
        return;
      }

      string s1 = "";
      string s2 = "";
      string s3 = "";

      string sdb = "Select * from CopyPaste " +
                   "where UserID = " + ixID;

      SqlDataReader dr;
      dr = SubmitSqlExecuteReader(sdb, true, userHash);
      if (dr == null)
      {
        return;
      }

      // If the user has several CopyPaste rows, the last row read wins. If there are none, the
      // three strings stay empty.
      while (dr.Read())
      {
        s1 = "" + (int)dr["EventCopySyllabusID"];

        s2 = "" + (int)dr["EventCopyStartPosition"];

        s3 = "" + (int)dr["EventCopyStopPosition"];
      }

      dr.Close();

      // Protect against the user clicking Paste when they shouldn't.

      if (s1.Length == 0 || s2.Length == 0 || s3.Length == 0)
      {
        AppendHtmlTotalFeedbackMessage("Copy Problem",
          "The copy/paste buffer does not contain the info needed to complete your paste.",
          "Try clicking your browser's Back button, and click the Copy option again.",
          "If this problem happens again, please tell your system administrator.",
          "This is not your fault.", userHash, responseBodyArrayList);
        return;
      }

      int ixStartPasteFromThisPosition = System.Convert.ToInt32(s2);
      int ixEndPasteFromThisPosition = System.Convert.ToInt32(s3);
      // The range is inclusive. For example, positions 4 through 6 give 3 events; a stop before
      // the start gives zero or fewer, and nothing is pasted.
      int ixTotalEventsToPaste = ixEndPasteFromThisPosition - ixStartPasteFromThisPosition + 1;

      int ixLoop = 0;
      string sType = "";
      string sHeading = "";
      string sTracking = "";
      string sWeight = "";
      string sDeadline = "";
      string sColumns = "";
      string sFormatting = "";
      string sGallery = "";
      string sText = "";
      string sIndexing = "";
      string sIndexLabel = "";
      string sIndexIcon = "";

      ArrayList alType = new ArrayList();
      ArrayList alHeading = new ArrayList();
      ArrayList alTracking = new ArrayList();
      ArrayList alWeight = new ArrayList();
      ArrayList alDeadline = new ArrayList();
      ArrayList alColumns = new ArrayList();
      ArrayList alFormatting = new ArrayList();
      ArrayList alGallery = new ArrayList();
      ArrayList alText = new ArrayList();
      ArrayList alIndexing = new ArrayList();
      ArrayList alIndexLabel = new ArrayList();
      ArrayList alIndexIcon = new ArrayList();


      // The source syllabus is read in display order, so the running counter below matches the
      // stored positions.
      sdb = "Select Type, Heading, Tracking, Weight, Deadline, " +
            "Columns, Formatting, Gallery, Text, Indexing, IndexLabel, IndexIcon " +
            "from Events where " +
            " SyllabusID = " + s1 +
            " order by Position";

      dr = SubmitSqlExecuteReader(sdb, true, userHash);
      if (dr != null)
      {
        while (dr.Read())
        {
          // ixLoop counts rows from 1. Rows are taken from the start position until the stored
          // count is reached, and later rows are skipped.
          ixLoop++;
          if (ixLoop >= ixStartPasteFromThisPosition &&
              alType.Count < ixTotalEventsToPaste)
          {

            // Every field is turned into a string because insertEventIntoSyllabus takes string
            // arguments.
            sType = "" + (short)dr["Type"];

            alType.Add(sType);

            sHeading = (string)dr["Heading"];
            if (sHeading != null)
            {
              sHeading = sHeading.Trim();
            }
            else
            {
              sHeading = "";
            }
            alHeading.Add(sHeading);

            sTracking = "" + (short)dr["Tracking"];
            alTracking.Add(sTracking);

            sWeight = "" + (int)dr["Weight"];
            alWeight.Add(sWeight);

            sDeadline = "" + (int)dr["Deadline"];
            alDeadline.Add(sDeadline);

            sColumns = "" + (short)dr["Columns"];
            alColumns.Add(sColumns);

            sFormatting = "" + (short)dr["Formatting"];
            alFormatting.Add(sFormatting);

            sGallery = "" + (short)dr["Gallery"];
            alGallery.Add(sGallery);

            sText = (string)dr["Text"];
            if (sText != null)
            {
              sText = sText.Trim();
            }
            else
            {
              sText = "";
            }
            alText.Add(sText);

            int ixIndexing = 0;
            // Indexing, IndexLabel and IndexIcon may be NULL in the database. NULL becomes 0 or an
            // empty string.
            if (dr["Indexing"] != System.DBNull.Value)
            {
              ixIndexing = (short)dr["Indexing"];
            }
            sIndexing = "" + ixIndexing;
            alIndexing.Add(sIndexing);
            sIndexLabel = "";
            if (dr["IndexLabel"] != System.DBNull.Value)
            {
              sIndexLabel = (string)dr["IndexLabel"];
            }
            if (sIndexLabel != null)
            {
              sIndexLabel = sIndexLabel.Trim();
            }
            else
            {
              sIndexLabel = "";
            }
            alIndexLabel.Add(sIndexLabel);

            sIndexIcon = "";
            if (dr["IndexIcon"] != System.DBNull.Value)
            {
              sIndexIcon = (string)dr["IndexIcon"];
            }
            if (sIndexIcon != null)
            {
              sIndexIcon = sIndexIcon.Trim();
            }
            else
            {
              sIndexIcon = "";
            }
            alIndexIcon.Add(sIndexIcon);
          }
        }
        // All rows are buffered and the reader is closed before any insert. Pasting into the
        // source syllabus therefore cannot change the rows being read.
        dr.Close();
      }

      // Canned routine to stick this puppy in, just after the other one.

      bool bblnLastTrick = false;

      for (int i = 0; i < alType.Count; i++)
      {
        sType = (string)alType[i];
        sHeading = (string)alHeading[i];
        sTracking = (string)alTracking[i];
        sWeight = (string)alWeight[i];
        sDeadline = (string)alDeadline[i];
        sColumns = (string)alColumns[i];
        sFormatting = (string)alFormatting[i];
        sGallery = (string)alGallery[i];
        sText = (string)alText[i];
        sIndexing = (string)alIndexing[i];
        sIndexLabel = (string)alIndexLabel[i];
        sIndexIcon = (string)alIndexIcon[i];

        // See to it if this is a long event.  If it is, restore it from
        // the long event directory, too.

        if (sText.StartsWith("~~file~~"))
        {
          sText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
        }

        // An EventID of -1 makes each pasted event a new one. The last-event flag stays false for
        // every paste.
        insertEventIntoSyllabus(
                                sPastePosition.ToString(),
                                -1,  // put
                                sType,
                                sTracking,
                                sWeight,
                                sDeadline,
                                sText,
                                sIndexing,
                                sIndexLabel,
                                sIndexIcon,
                                sHeading,
                                sColumns,
                                sFormatting,
                                sGallery,
                                ixSyllabus,
                                bblnLastTrick,
                                userHash, responseBodyArrayList);
      }

      // The editor is redrawn at the paste position so the user sees the pasted events.
      int ixBetterPageLocation = System.Convert.ToInt32(sPastePosition);

      editSyllabus(ixBetterPageLocation, userHash, responseBodyArrayList);
    }
    // end of pasteEvent

  }
}
