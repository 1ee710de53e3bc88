/*
 * Builds the HTML for two upload dialogs that add a document, called a holding, to the current
 * library. One targets the current folder and the other also asks the user to name a new
 * subfolder. Both methods write nothing directly: each appends markup fragments to
 * responseBodyArrayList through the class's Begin/Conclude/Append helpers, and reads per-user
 * state from userHash. bThisIsLibraryControl chooses between a standalone page, which wraps
 * everything in its own multipart form with extra menus, and an embedded mode that omits the form
 * and posts back through a button keyed by the user's UniqueID. Every Begin call appends an
 * opening tag that a later Conclude call must close, so the calls must stay balanced and in order.
 */
using System.Runtime.InteropServices;
using System.Collections;
using System.Data.SqlClient;
using System.Web;


namespace Serf {
  public partial class Affinity : Utility {
    /// <summary>
    /// Renders the upload form for a holding in the current library, or an error notice when
    /// GetIDofCurrentLibrary returns -1. sPostID is not read here; it is only echoed back to the
    /// server in a field named PostID. In both branches, the bounding row and column opened near
    /// the top are closed after the if/else, and then a second bounding row with the library menu
    /// is appended.
    /// </summary>
    public void DisplayUploadToLibraryFolderForm(string sPostID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList) {
      // The library ID comes from the user's session state. The title is looked up by the ID's
      // string form before the -1 check, so an ID of 42 is passed as "42" and a missing library is
      // passed as "-1".
      int LibraryID = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
      string sLibraryTitle = GetLibraryTitle("" + LibraryID, userHash, responseBodyArrayList);
      string s = "";
      // Missing-library path: only a heading and a one-cell table with the message are emitted.
      // The table is closed here, but the outer bounding column and row opened on the next line
      // stay open until the shared closing calls after the else block.
      if (LibraryID == -1) {
        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        AppendHtmlHeadingWithStyle("Create a New Library Holding", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
        s = "You cannot create a new holding because the library no longer exists.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
      } else {
        // A file input sends the file's contents only when its form uses multipart encoding, so
        // the standalone page opens a multipart form posting to Default.aspx?uploadToLibraryFolder
        // under c.sMyIPAddress. In control mode no form tag is emitted here, so the fields below
        // are written without an enclosing form of their own.
        if (!bThisIsLibraryControl) {
          BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?uploadToLibraryFolder", userHash, responseBodyArrayList);
        }
        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        // The affinity (group) ID and title feed the two-level heading "Group … / Library …" above
        // the dialog. This lookup happens only on the success path.
        int AffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
        string sAffinityTitle = GetAffinityTitle("" + AffinityID, userHash, responseBodyArrayList);
        AppendHtmlAffinityHeadingsWithStyle(AffinityID, "Group", sAffinityTitle, "Library", sLibraryTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        // Opens the dialog table and its inner table with a centred first cell for the heading.
        // That cell and row are closed just below, and every later section is appended as a new
        // row of the same inner table.
        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        s = "<span class=\"AffinityHeading3\">Upload a New Library Holding</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        s = "In the field below, enter the title of the holding you want to upload. This is the title that will appear in the table of contents when users list the contents of the library. Try to keep the title brief.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // Text area named Title for the holding's table-of-contents title. No initial value is
        // given, so the box starts empty on every render.
        AppendHtmlTextArea("Title", 2, 60, null, true, false, userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // The summary prompt and its text area sit in a sub-table nested inside one cell of the
        // inner table. The three Conclude calls after the text area close the sub-table first,
        // then the enclosing cell and row, in that order.
        BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        s = "Every holding in the library has a summary that describes briefly the purpose of the document. Enter the text of the summary in the box below. The text may contain HTML tags.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        // Text area named Text holds the summary. The prompt above tells the user it may contain
        // HTML tags.
        AppendHtmlTextArea("Text", 8, 70, null, true, false, userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        s = "In what format do you want your summary to flow onto the screen?";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList); 
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // A second nested sub-table holds the three Format radio buttons, one per row. It is
        // closed by the Table/Column/Row conclusions that follow the HTML button.
        BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        // The pre-selected format starts as the plain-text editing constant and is replaced by the
        // user's TextBoxDefaultFormatting entry when present. The value is compared as a string,
        // so the stored entry must equal the constant's ToString() form exactly. For example, a
        // stored value that matches none of the three constants leaves every button unchecked.
        string sDefaultTextBoxEditing = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
        if (userHash.ContainsKey("TextBoxDefaultFormatting")) {
          // A direct cast is used, so the entry must be stored as a string or null. Any other type
          // throws InvalidCastException here, and a null entry simply matches no button.
          sDefaultTextBoxEditing = (string)userHash["TextBoxDefaultFormatting"];
        }
        bool bNewRadioButtonChecked = false;
        // The checked state is decided with the TEXT_BOX_EDITING_* constants, while the value each
        // button submits comes from the THREADEDFORUMMESSAGE_FORMATTING_* constants. Changing
        // either set means checking both places.
        if (sDefaultTextBoxEditing == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString()) {
          bNewRadioButtonChecked = true;
        }
        // All three buttons share the name Format, so the browser submits exactly one chosen value
        // under that name.
        AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bNewRadioButtonChecked, "Plain text (preserves carriage returns)", responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        // The flag is reset before each comparison so that a match for an earlier button does not
        // also check a later one.
        bNewRadioButtonChecked = false;
        if (sDefaultTextBoxEditing == c.TEXT_BOX_EDITING_PREFORMATTED.ToString()) {
          bNewRadioButtonChecked = true;
        }
        AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bNewRadioButtonChecked, "Preformatted (preserves all formatting)", responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        bNewRadioButtonChecked = false;
        if (sDefaultTextBoxEditing == c.TEXT_BOX_EDITING_HTML.ToString()) {
          bNewRadioButtonChecked = true;
        }
        AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bNewRadioButtonChecked, "HTML (ignores carriage returns)", responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        s = "To upload a file from your local computer into the library, type the file's complete drive/path/filename into the box below, or click the Browse button to get your computer to help you find the file.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // The file picker is emitted as raw markup named UploadedFile. Its contents reach the
        // server only through a multipart post, which is the form opened above in standalone mode.
        s = "<input name=\"UploadedFile\" type=\"file\" value=\"\">";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Upload button to upload this document, or scroll down for other options.", false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // In control mode the button posts back with the user's UniqueID and the same
        // uploadToLibraryFolder action used in the standalone form's URL. A missing UniqueID key
        // casts to null rather than throwing.
        if (bThisIsLibraryControl) {
          string sUniqueID = (string)userHash["UniqueID"];
          AppendHtmlSubmitButtonForPostback("Upload", false, sUniqueID, "uploadToLibraryFolder", responseBodyArrayList);
        } else {
          AppendHtmlSubmitButton("Upload", false, responseBodyArrayList);
        }
        // These fields carry the library ID, the caller's sPostID and an empty FolderName back
        // with the post. Because the folder-specific variant of this form posts to the same target
        // with FolderName filled in, this form sends it empty.
        AppendHtmlField(null, 3, "LibraryID", "" + LibraryID, 0, 0, true, responseBodyArrayList);
        AppendHtmlField(null, 3, "PostID", sPostID, 0, 0, true, responseBodyArrayList);
        AppendHtmlField(null, 3, "FolderName", "", 40, 80, true, responseBodyArrayList);
        // Closes the inner dialog table and then the dialog table. Both were opened after the
        // bounding column, so they must close before the shared closing calls below.
        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
      }
      // Closes the first bounding column and row, which were opened in either the error branch or
      // the form branch.
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
      // The second bounding row holds the library's action menu, and it is shown even when the
      // library is missing.
      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
      DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
      // Standalone page: adds the affinity menu in double-column layout, closes the bounding
      // table, and then closes the form. The form was opened before the bounding table, so it must
      // close after it. The user-type options are appended outside the form.
      if (!bThisIsLibraryControl) {
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
        // This conclusion pairs with the multipart form begun in the same standalone condition. It
        // would be unbalanced if either condition changed alone.
        ConcludeHtmlForm(true, responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      } else {
        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
      }
    }
    /// <summary>
    /// Same dialog and mode handling as DisplayUploadToLibraryFolderForm, plus a FolderName field
    /// for the new subfolder ahead of the title. It does not emit the empty FolderName field at the
    /// end, so only one FolderName value is posted. Both forms post to the same
    /// uploadToLibraryFolder target with the same field names.
    /// </summary>
    public void DisplayUploadToNewLibrarySubfolderForm(string sPostID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList) {
      int LibraryID = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
      string sLibraryTitle = GetLibraryTitle("" + LibraryID, userHash, responseBodyArrayList);
      string s = "";
      // Missing-library path as in the other form. The message table is closed here, and the
      // bounding column and row are closed after the else block.
      if (LibraryID == -1) {
        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        AppendHtmlHeadingWithStyle("Create a New Library Holding", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
        s = "You cannot create a new holding because the library no longer exists.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
      } else {
        // Multipart form for the standalone page only, posting to the same address as the folder
        // upload form.
        if (!bThisIsLibraryControl) {
          BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?uploadToLibraryFolder", userHash, responseBodyArrayList);
        }
        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        int AffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
        string sAffinityTitle = GetAffinityTitle("" + AffinityID, userHash, responseBodyArrayList);
        AppendHtmlAffinityHeadingsWithStyle(AffinityID, "Group", sAffinityTitle, "Library", sLibraryTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        s = "<span class=\"AffinityHeading3\">Upload a New Library Holding</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        // This prompt row and the FolderName field below are the only additions to the dialog
        // layout compared with the folder upload form.
        s = "Because you are uploading the first document into a new subfolder, you get to name the subfolder into which the document will be stored.  Please keep the subfolder name brief.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // The labelled FolderName field is where the user names the new subfolder. It is posted
        // under the same name the other form sends empty.
        AppendHtmlField("Subfolder Name: ", 1, "FolderName", null, 40, 80, true, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        s = "In the field below, enter the title of the holding you want to upload. This is the title that will appear in the table of contents when users list the contents of the library. Try to keep the title brief.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // Title text area, identical to the other form's, so both submit the holding title under
        // the name Title.
        AppendHtmlTextArea("Title", 2, 60, null, true, false, userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // Nested sub-table for the summary prompt and the Text area. The three conclusions after
        // the text area close it before the outer cell and row.
        BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        s = "Every holding in the library has a summary that describes briefly the purpose of the document. Enter the text of the summary in the box below. The text may contain HTML tags.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        AppendHtmlTextArea("Text", 8, 70, null, true, false, userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        s = "In what format do you want your summary to flow onto the screen?";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList); 
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        // Default format comes from TextBoxDefaultFormatting when present, otherwise plain text. A
        // value matching none of the three constants leaves all buttons unchecked.
        string sDefaultTextBoxEditing = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
        if (userHash.ContainsKey("TextBoxDefaultFormatting")) {
          // The entry must be a string or null: another type makes this cast throw, and null
          // checks no button.
          sDefaultTextBoxEditing = (string)userHash["TextBoxDefaultFormatting"];
        }
        bool bNewRadioButtonChecked = false;
        if (sDefaultTextBoxEditing == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString()) {
          bNewRadioButtonChecked = true;
        }
        // Plain-text button: its checked state is tested against TEXT_BOX_EDITING_PLAIN_TEXT, but
        // it submits THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT under the shared name Format.
        AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bNewRadioButtonChecked, "Plain text (preserves carriage returns)", responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        // Reset before each test so that only the matching button is checked.
        bNewRadioButtonChecked = false;
        if (sDefaultTextBoxEditing == c.TEXT_BOX_EDITING_PREFORMATTED.ToString()) {
          bNewRadioButtonChecked = true;
        }
        AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bNewRadioButtonChecked, "Preformatted (preserves all formatting)", responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
        bNewRadioButtonChecked = false;
        if (sDefaultTextBoxEditing == c.TEXT_BOX_EDITING_HTML.ToString()) {
          bNewRadioButtonChecked = true;
        }
        AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bNewRadioButtonChecked, "HTML (ignores carriage returns)", responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        s = "To upload a file from your local computer into the library, type the file's complete drive/path/filename into the box below, or click the Browse button to get your computer to help you find the file.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // Raw file input named UploadedFile. It uploads only inside a multipart post.
        s = "<input name=\"UploadedFile\" type=\"file\" value=\"\">";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Upload button to upload this document, or scroll down for other options.", false, responseBodyArrayList);
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
        // Embedded mode posts back with the UniqueID from userHash, which is null if the key is
        // absent, and the uploadToLibraryFolder action.
        if (bThisIsLibraryControl) {
          string sUniqueID = (string)userHash["UniqueID"];
          AppendHtmlSubmitButtonForPostback("Upload", false, sUniqueID, "uploadToLibraryFolder", responseBodyArrayList);
        } else {
          AppendHtmlSubmitButton("Upload", false, responseBodyArrayList);
        }
        // Only LibraryID and PostID are added here, because FolderName was already emitted as the
        // user-editable field earlier in this form.
        AppendHtmlField(null, 3, "LibraryID", "" + LibraryID, 0, 0, true, responseBodyArrayList);
        AppendHtmlField(null, 3, "PostID", sPostID, 0, 0, true, responseBodyArrayList);
        // Closes the inner dialog and dialog tables in reverse order of opening, before the
        // bounding column is closed.
        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
      }
      // Shared close of the first bounding column and row for both the error branch and the form
      // branch.
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
      // The library menu appears in a second bounding row in every case, including when the
      // library is missing.
      DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
      // Standalone page only: affinity menu, close of the bounding table, close of the form opened
      // earlier, then the user options outside the form.
      if (!bThisIsLibraryControl) {
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
        ConcludeHtmlForm(true, responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      } else {
        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
      }
    }
  }

}
