/*
 * Renders the library-related menus and dialogs of an affinity group page as HTML fragments
 * appended to responseBodyArrayList. The two what-to-do menu methods build parallel lists of
 * query-string keys and link labels, filtered by RefuseAccessBasedOnRole checks on the user's Type
 * from userHash, then write each pair as a link. The dialog and list methods open nested bounding,
 * dialog and inner tables through the Begin and Conclude helpers, and the order of those calls
 * decides how the tables nest. The delete and rename library lists read IDs and titles from
 * LibraryIndex for the current affinity before writing any HTML, then emit one numbered link per
 * library. All output goes through the userHash and responseBodyArrayList that the caller
 * supplies.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;

namespace Serf
{
  public partial class Affinity : Utility
  {


    /// <summary>
    /// Lists, as one centered single-column table, every library action the user's role permits.
    /// Each granted privilege puts a Default.aspx query key and its link text at the same position
    /// in the two lists. When every check refuses, nothing is written, not even the centering tags.
    /// </summary>
    public void DisplayCurrentLibraryServicesGenericWhatToDoMenu(Hashtable userHash,
      ArrayList responseBodyArrayList)
    {

      // iType is the role handed to each privilege check; the unboxing casts throw if ID or Type
      // is missing from userHash or is not a boxed int.
      int iID = (int)userHash["ID"];
      int iType = (int)userHash["Type"];
      string result = "";
      // The two lists are parallel: index i of the content list is the query key and index i of
      // the display list is its label, so a new action must add to both inside the same branch.
      ArrayList serviceContentArrayList = new ArrayList();
      ArrayList serviceDisplayTextArrayList = new ArrayList();
      // RefuseAccessBasedOnRole returns true when the role lacks the privilege, so an action is
      // listed only on a false result; the order of these checks is the order of the menu rows.
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_LIST_CONTENTS_OF_LIBRARY, iType,
        false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("ViewLibraryContents");
        serviceDisplayTextArrayList.Add("View Library Contents");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_SEARCH_AFFINITY_LIBRARIES, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("SearchLibrary");
        serviceDisplayTextArrayList.Add("Search the Library");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPLOAD_DOCUMENT_TO_LIBRARY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("UploadDocumentToLibrary");
        serviceDisplayTextArrayList.Add("Upload a Document");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_LIBRARY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("DownloadDocumentFromLibrary");
        serviceDisplayTextArrayList.Add("Download a Document");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_LIBRARY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("DeleteMyDocumentFromLibrary");
        serviceDisplayTextArrayList.Add("Delete a Document");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_LIBRARY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("UpdateMyDocumentInLibrary");
        serviceDisplayTextArrayList.Add("Update a Document");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_FOLDERS_IN_LIBRARIES, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("CreateFolderInLibrary");
        serviceDisplayTextArrayList.Add("Create a Folder");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_FOLDERS_IN_LIBRARIES, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("DeleteFolderInLibrary");
        serviceDisplayTextArrayList.Add("Delete a Folder");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_SUBFOLDERS_IN_LIBRARIES, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("CreateSubfolderInLibrary");
        serviceDisplayTextArrayList.Add("Create a Subfolder");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_SUBFOLDERS_IN_LIBRARIES, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("DeleteSubfolderInLibrary");
        serviceDisplayTextArrayList.Add("Delete a Subfolder");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_LIBRARY_IN_AFFINITY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("CreateAffinityLibrary");
        serviceDisplayTextArrayList.Add("Create a Library");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_LIBRARY_IN_AFFINITY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("DeleteLibraryInAffinity");
        serviceDisplayTextArrayList.Add("Delete a Library");
      }
      // The "any document" privileges are checked separately from the "my document" ones, so a
      // role holding both sees, for example, Update a Document and Update Any Document as two
      // rows.
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_LIBRARY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("UpdateDocumentInLibrary");
        serviceDisplayTextArrayList.Add("Update Any Document");
      }
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_LIBRARY, iType,
          false, userHash, responseBodyArrayList))
      {
        serviceContentArrayList.Add("DeleteDocumentFromLibrary");
        serviceDisplayTextArrayList.Add("Delete Any Document");
      }

      // Guarding on Count keeps an empty table and stray centering tags out of the page when no
      // action is permitted.
      if (serviceContentArrayList.Count > 0)
      {

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false,
          responseBodyArrayList);

        // bOdd starts false and flips on every row, so three actions give the column styles
        // Center, CenterStriped, Center in that order.
        bool bOdd = false;

        BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
        for (int i = 0; i < serviceContentArrayList.Count; i++)
        {

          BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
          if (bOdd)
          {
            BeginHtmlColumnWithStyle("AffinityListerTableCenterStriped", userHash, responseBodyArrayList);
            bOdd = false;
          }
          else
          {
            BeginHtmlColumnWithStyle("AffinityListerTableCenter", userHash, responseBodyArrayList);
            bOdd = true;
          }

          string serviceContent = (string)serviceContentArrayList[i];
          string serviceDisplayText = (string)serviceDisplayTextArrayList[i];
          // Each link is c.sMyIPAddress + "/Default.aspx?" + key; a granted upload privilege
          // yields a row whose href ends in "/Default.aspx?UploadDocumentToLibrary".
          result = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress +
            "/Default.aspx?" + serviceContent + "\">" + serviceDisplayText + "</a>";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, true, responseBodyArrayList);

          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        }  // end of for i loop

        // The table is concluded before the closing center tag so that it sits inside the center
        // element opened above.
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false,
          responseBodyArrayList);

      }

      return;

    }



    /// <summary>
    /// Writes a one-row, one-cell bar of actions for a single document: Download always, Delete
    /// when the user may delete it, and Previous or Next Folder when the neighbouring folder
    /// lookups find one.
    /// </summary>
    public void DisplayCurrentLibraryDocumentGenericWhatToDoMenu(int iDocumentID,
      int iPreviousLevelDocumentID, int iFolderID, int iWriterID, int iLibraryID,
      Hashtable userHash, ArrayList responseBodyArrayList)
    {

      string result = "";
      int iID = (int)userHash["ID"];
      int iType = (int)userHash["Type"];

      // A "SerfControl" key in userHash, whatever its value, marks a controlled serf; that grants
      // the owner's Delete without a role check and switches most links to postbacks below.
      bool bControlledSerf = false;
      if (userHash.ContainsKey("SerfControl"))
      {
        bControlledSerf = true;
      }

      ArrayList serviceContentArrayList = new ArrayList();
      ArrayList serviceDisplayTextArrayList = new ArrayList();

      // Keys carry the document ID after a dot, so document 17 gives "DownloadDocument.17".
      // Because Download is added unconditionally, the list is never empty.
      serviceContentArrayList.Add("DownloadDocument." + iDocumentID);
      serviceDisplayTextArrayList.Add("Download");

      bool bDeleteDocumentAllowed = false;
      // Ownership is decided only by comparing the user's ID with the iWriterID that the caller
      // passes in.
      if (iID == iWriterID)
      {
        // Well, it's the writer's document.  The writer can delete that document
        //   unless a higher-level privilege explicitly refuses.
        if ((bControlledSerf) ||
          (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_LIBRARY,
          iType, false, userHash, responseBodyArrayList)))
        {
          serviceContentArrayList.Add("DeleteDocument." + iDocumentID);
          serviceDisplayTextArrayList.Add("Delete");
          // The flag records that Delete is already listed, so the delete-any check below cannot
          // add a second Delete link.
          bDeleteDocumentAllowed = true;
        }
      }

      // Also consider if someone with "delete any document" has reached this menu.
      if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_LIBRARY,
        iType, false, userHash, responseBodyArrayList) &&
        (bDeleteDocumentAllowed == false))
      {
        serviceContentArrayList.Add("DeleteDocument." + iDocumentID);
        serviceDisplayTextArrayList.Add("Delete");
      }


      // A result of -1 from the folder lookups means there is no neighbouring folder in this
      // library, and the link is left out.
      int iPreviousFolderID =
        GetFolderIDofPreviousFolderInLibrary(iFolderID, iLibraryID,
        userHash, responseBodyArrayList);
      if (iPreviousFolderID != -1)
      {
        // No dot follows "ViewLibraryFolder", and the folder ID appears twice: library 3 with
        // previous folder 8 gives "ViewLibraryFolder3.8.8".
        serviceContentArrayList.Add("ViewLibraryFolder" + iLibraryID + "." +
          iPreviousFolderID + "." + iPreviousFolderID);
        serviceDisplayTextArrayList.Add("Previous Folder");
      }
      int iNextFolderID =
        GetFolderIDofNextFolderInLibrary(iFolderID, iLibraryID,
        userHash, responseBodyArrayList);
      if (iNextFolderID != -1)
      {
        serviceContentArrayList.Add("ViewLibraryFolder" + iLibraryID + "." +
          iNextFolderID + "." + iNextFolderID);
        serviceDisplayTextArrayList.Add("Next Folder");
      }

      // This check cannot fail while Download is added unconditionally above.
      if (serviceContentArrayList.Count > 0)
      {

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false,
          responseBodyArrayList);

        // Table, row and cell are opened once for the whole bar and closed after the loop in
        // reverse order, so every action shares one cell.
        BeginHtmlTableWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("DiscussionMessageUserOptionsCenter", userHash, responseBodyArrayList);

        for (int i = 0; i < serviceContentArrayList.Count; i++)
        {

          // Every item after the first is prefixed with " | ", so three items render as "Download
          // | Delete | Next Folder".
          if (i > 0)
          {
            result = " | ";
          }
          else
          {
            result = "";
          }

          // For a controlled serf, items whose key does not start with "LibraryDownload" become
          // ASP.NET postback links: __doPostBack gets userHash["UniqueID"] as the event target and
          // the key as the event argument. All other items are plain links to Default.aspx with
          // the key as the query string.
          if ((bControlledSerf) &&
            ( !(serviceContentArrayList[i].ToString().StartsWith("LibraryDownload")) ))
          {
            string getPostBackEventReference = (string)userHash["UniqueID"];
            result += "<a class=\"DiscussionMessageUserOptions\" href=\"javascript:__doPostBack('" + getPostBackEventReference +
              "','" + (string)serviceContentArrayList[i] + "')\" name=\"" + getPostBackEventReference + "\">" +
              (string)serviceDisplayTextArrayList[i] + "</a>";
          }
          else
          {
            result += "<a class=\"DiscussionMessageUserOptions\" href=\"" + c.sMyIPAddress + "/Default.aspx?" +
              (string)serviceContentArrayList[i] + "\">" + (string)serviceDisplayTextArrayList[i] + "</a>";
          }

          // Each item is appended on its own, separator included, so the cell holds the items in
          // list order.
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, false,
            responseBodyArrayList);

        }   // end of for i loop

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false,
          responseBodyArrayList);

      }

      return;

    }





    /// <summary>
    /// Builds the delete-document dialog: the affinity title as a level-1 heading, a dialog box
    /// headed Delete a Document with a fixed notice, the current affinity menu in double-column
    /// form, and then the options for the user's type and level. No document is looked up or
    /// changed here.
    /// </summary>
    public void DisplayDeleteDocumentFromLibraryForm(
        Hashtable userHash, ArrayList responseBodyArrayList)
    {

      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      // The current affinity's ID comes from userHash, and its title is fetched by the ID's string
      // form for the heading.
      int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
      string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
      string sHeading = "<span class=\"AffinityHeading3\">Delete a Document</span>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, false, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "This is a coming attraction that has not been", false, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "options, such as entering a discussion.", false, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
      // The affinity's own menu is placed in the inner dialog cell, and afterwards the inner,
      // dialog and enclosing cells are concluded in that order.
      DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash,
        responseBodyArrayList);
      ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      // A bounding-table row and cell are opened and closed straight away with the bounding table,
      // so nothing is written into them.
      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

      // The user's options are appended only after the tables are concluded, so they appear below
      // the dialog; c.bCenteringDueToSidebar is passed through unchanged.
      AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
        responseBodyArrayList);

      return;

    }


    /// <summary>
    /// Uses the same layout and notice as the delete-document dialog; only the heading, Update a
    /// Document, differs, and nothing is read or written for a document.
    /// </summary>
    public void DisplayUpdateDocumentInLibraryForm(
        Hashtable userHash, ArrayList responseBodyArrayList)
    {

      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
      string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
      string sHeading = "<span class=\"AffinityHeading3\">Update a Document</span>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, false, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "This is a coming attraction that has not been", false, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "options, such as entering a discussion.", false, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
      DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash,
        responseBodyArrayList);
      ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

      AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
        responseBodyArrayList);

      return;

    }


    /// <summary>
    /// Lists every library whose parent is the current affinity as numbered links whose keys are
    /// DeleteAffinityLibrary followed by the library ID. This method only renders the choices;
    /// nothing is deleted here.
    /// </summary>
    public void DisplayDeleteLibraryInAffinityMenu(
        Hashtable userHash, ArrayList responseBodyArrayList)
    {

      int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
      string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);


      // iLibraryID and sLibraryTitle are reused as scratch values for every row, so -1 and "" are
      // only starting values.
      int iLibraryID = -1;
      string sLibraryTitle = "";
      string result = "";

      ArrayList libraryTitleArrayList = new ArrayList();
      ArrayList libraryIDArrayList = new ArrayList();

      // Rows are selected by both the affinity parent type code and the parent ID, so libraries
      // under other kinds of parent with the same numeric ID are excluded. With no ORDER BY, rows
      // come in whatever order the database returns.
      string sqlString = "Select LibraryID, Title from LibraryIndex where TypeOfParentID = " +
        c.LIBRARYINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " +
        iAffinityID;
      // A null reader counts as no libraries: both lists stay empty and the page still renders
      // with an empty lister table.
      SqlDataReader myReader = SubmitSqlExecuteReader(sqlString, true, userHash);
      if (myReader != null)
      {
        // Each iteration adds the ID and the title together, which keeps the two lists parallel; a
        // null title is stored as "" and any other title is trimmed.
        while (myReader.Read())
        {
          iLibraryID = (int)myReader["LibraryID"];
          libraryIDArrayList.Add(iLibraryID);
          sLibraryTitle = (string)myReader["Title"];
          if (sLibraryTitle != null)
          {
            sLibraryTitle = sLibraryTitle.Trim();
          }
          else
          {
            sLibraryTitle = "";
          }
          libraryTitleArrayList.Add(sLibraryTitle);
        }  // end of while() loop
        // All rows are read and the reader is closed before any HTML is built, so the rendering
        // helpers run with no reader open on this query.
        myReader.Close();
      }   // end of if (myReader != null)


      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
      result = "<span class=\"AffinityHeading3\">Delete a Library in This Group</span>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, false, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "The following list shows the names of the libraries in this group. ", false, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "Click the name of a library to delete it, or scroll down for other options.",
        false, responseBodyArrayList);

      // A transparent spacer of size 5 separates the instructions from the list below.
      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
      BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
      // The loop runs over the title list and takes the ID at the same index, which relies on both
      // lists having the same length.
      for (int i = 0; i < libraryTitleArrayList.Count; i++)
      {

        iLibraryID = (int)libraryIDArrayList[i];

        BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

        // Numbering is 1-based, so index 0 shows as "1.&nbsp;". The non-breaking space keeps the
        // number attached to its title.
        result = "" + (i + 1) + ".&nbsp;";
        BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

        BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
        // The stored title first has its HTML hex codes turned back into characters and is then
        // HTML-encoded, so markup characters in a title appear as text. Library 42 links to
        // "/Default.aspx?DeleteAffinityLibrary.42" after the c.sMyIPAddress prefix.
        result = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress +
          "/Default.aspx?DeleteAffinityLibrary." + iLibraryID + "\">" +
          HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string)libraryTitleArrayList[i], false)) +
          "</a>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      }  // end of for i loop

      ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      // The inner and dialog tables are concluded inside a new centered bounding-table cell, which
      // is then closed before the trailing menus start.
      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
      ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      // The manage-affinity menu and the current affinity menu are written one after the other
      // into the same centered cell, and then the bounding table is concluded.
      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
      DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
      DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
        userHash, responseBodyArrayList);
      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

      AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
        responseBodyArrayList);

      return;

    }



    /// <summary>
    /// Runs the same query and builds the same numbered list as the delete-library menu, but each
    /// link's key is RenameAffinityLibrary followed by the library ID, with matching heading and
    /// instructions.
    /// </summary>
    public void DisplayRenameAffinityLibraryMenu(
        Hashtable userHash, ArrayList responseBodyArrayList)
    {

      int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
      string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);


      int iLibraryID = -1;
      string sLibraryTitle = "";
      string result = "";

      ArrayList libraryTitleArrayList = new ArrayList();
      ArrayList libraryIDArrayList = new ArrayList();

      // The parent filter matches the delete-library menu, so both menus list the same set of
      // libraries for an affinity.
      string sqlString = "Select LibraryID, Title from LibraryIndex where TypeOfParentID = " +
        c.LIBRARYINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " +
        iAffinityID;
      // As in the delete menu, a null reader leaves both lists empty and the lister table is
      // written with no rows.
      SqlDataReader myReader = SubmitSqlExecuteReader(sqlString, true, userHash);
      if (myReader != null)
      {
        while (myReader.Read())
        {
          iLibraryID = (int)myReader["LibraryID"];
          libraryIDArrayList.Add(iLibraryID);
          // A null title becomes "" and any other title is trimmed before it is stored beside its
          // ID.
          sLibraryTitle = (string)myReader["Title"];
          if (sLibraryTitle != null)
          {
            sLibraryTitle = sLibraryTitle.Trim();
          }
          else
          {
            sLibraryTitle = "";
          }
          libraryTitleArrayList.Add(sLibraryTitle);
        }  // end of while() loop
        myReader.Close();
      }   // end of if (myReader != null)


      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

      BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
      result = "<span class=\"AffinityHeading3\">Rename a Library in This Group</span>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, false, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "The following list shows the names of the libraries in this group. ", false, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "Click the name of a library to rename it, or scroll down for other options.",
        false, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
      BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
      for (int i = 0; i < libraryTitleArrayList.Count; i++)
      {

        // The ID is read at the same index as the title, so the two lists must stay the same
        // length.
        iLibraryID = (int)libraryIDArrayList[i];

        BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

        // Display numbers start at 1, matching the delete list. For example, the third library
        // shows as "3.&nbsp;".
        result = "" + (i + 1) + ".&nbsp;";
        BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

        BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
        // Library 42 gives a link ending in "RenameAffinityLibrary.42"; its title is converted and
        // HTML-encoded in the same way as in the delete list.
        result = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress +
          "/Default.aspx?RenameAffinityLibrary." + iLibraryID + "\">" +
          HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string)libraryTitleArrayList[i], false)) +
          "</a>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, result, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      }  // end of for i loop

      ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
      ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
      // The trailing menus follow the same order as the delete-library menu: manage-affinity
      // first, then the current affinity menu in double-column form.
      DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
      DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
        userHash, responseBodyArrayList);
      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

      // The user's options are appended last, after the bounding table has been concluded.
      AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
        responseBodyArrayList);

      return;

    }



  }
}
