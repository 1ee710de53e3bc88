/*
 * Builds the HTML page where an author picks what kind of element to insert into an item,
 * appending each piece of markup in order to the response list passed in. The one method parses a
 * dot-separated command string into eight identifiers and asks GetItemCategory for the item's type
 * number. It uses that number twice: once to choose the wording for the headings and menu labels,
 * and again to decide which element options the dropdown named Parameter offers. The chosen option
 * and the parsed identifiers are posted together to Default.aspx with the CreateElement query,
 * where the element is created. Output is only ever appended, so the Begin and Conclude helper
 * calls must stay nested in the order shown.
 */
using System;
using System.Collections;
using System.Data.SqlTypes;
using System.Web;

namespace Serf
{
   public partial class Item : Serf.Utility
   {
      /// <summary>
      /// Reads the Command entry from userHash and writes the whole insert-element form into
      /// responseBodyArrayList; it returns nothing and creates no element itself. The same userHash
      /// is passed to every helper that takes it, so they all see one request's state. If Command
      /// is missing, the Hashtable lookup gives null and the first IndexOf call throws
      /// NullReferenceException before anything is appended. The #bookmark fragment in the form
      /// action is not sent to the server; the browser uses it to scroll to that anchor on the page
      /// that comes back.
      /// </summary>
      public void
      displayInsertElementMenuForm
      (
         Hashtable userHash,
         ArrayList responseBodyArrayList
      )
      {
         // get params
         string inputString = (string)userHash["Command"];
         // StartPos and EndPos leapfrog through the string. Each IndexOf starts one character past
         // the dot the other variable last found, and each Substring takes the text strictly
         // between two consecutive dots. This first search scans the whole string, prefix
         // included, so the item ID below ends at the first dot anywhere in the command. The
         // prefix must therefore hold no dot before index 13, and a first dot at exactly index 13
         // gives an empty item ID.
         int StartPos = inputString.IndexOf(".");
         // the first 12 characters are the SERF command.
         // following that is a dot, then the item ID, then a dot, then the element ID where to insert, ...
         string sItemID = "" + inputString.Substring(13, StartPos - 13);
         // Searching from StartPos+1 skips the dot that closed the item ID. If any of the seven
         // dots separating the eight fields is absent, IndexOf returns -1 and the computed
         // Substring length goes negative. Substring then throws ArgumentOutOfRangeException, so a
         // command with fewer fields stops here, before any output exists.
         int EndPos = inputString.IndexOf(".", StartPos+1); // find the next dot
         // Worked example: take a 13-character prefix with no dot, followed by 5.2.7.3.0.0.9.1.
         // The first dot is at index 14, so ItemID is the single character at index 13, "5".
         // EndPos becomes 16, and Position is Substring(15, 1), "2". The later pairs give EventID
         // "7", SyllabusID "3", PoolID "0", PoolPosition "0" and ModuleID "9".
         string sPosition = "" + inputString.Substring(StartPos+1, EndPos - (StartPos+1));
         // StartPos is reused for the third dot here. After this line, the previous dot is EndPos
         // and the next is StartPos, the reverse of the line above.
         StartPos = inputString.IndexOf(".", EndPos+1); // find the next dot
         // EventID lies between EndPos and the new StartPos, so the two variables swap roles for
         // every field. If a field is added or removed, that alternation has to be kept, or every
         // later field reads from the wrong pair of dots.
         string sEventID = "" + inputString.Substring(EndPos+1, StartPos - (EndPos+1));
         // The fourth dot closes SyllabusID; the search again starts just past the dot found on
         // the line above.
         EndPos = inputString.IndexOf(".", StartPos+1); // find the next dot
         // Empty fields are accepted. Two adjacent dots give a zero-length Substring and an empty
         // identifier, which is still written out unchanged as a hidden field further down.
         string sSyllabusID = "" + inputString.Substring(StartPos+1, EndPos - (StartPos+1));
         // Fifth dot, closing PoolID.
         StartPos = inputString.IndexOf(".", EndPos+1); // find the next dot
         // PoolID is kept as text. No field is checked or converted to a number here, so
         // non-numeric content passes through to the hidden fields as it arrived.
         string sPoolID = "" + inputString.Substring(EndPos+1, StartPos - (EndPos+1));
         EndPos = inputString.IndexOf(".", StartPos+1); // find the next dot
         // PoolPosition sits between the fifth and sixth dots; in the example above it is "0".
         string sPoolPosition = "" + inputString.Substring(StartPos+1, EndPos - (StartPos+1));
         // The seventh dot is the last one searched for; it closes ModuleID, and everything after
         // it belongs to ReturnPosition.
         StartPos = inputString.IndexOf(".", EndPos+1); // find the next dot
         // ModuleID is "9" in the example above.
         string sModuleID = "" + inputString.Substring(EndPos+1, StartPos - (EndPos+1));
         // ReturnPosition takes everything after the seventh dot to the end of the string, with no
         // search for a closing dot. In the example it is "1"; a tail such as 1.4 would stay
         // whole, dot included, inside ReturnPosition.
         string sReturnPosition = "" + inputString.Substring(StartPos+1);

         // the item type is a very useful number sometimes
         int iItemType = this.GetItemCategory(sItemID, userHash);

         // initialize the strings that depend on the item type 
         string ItemTypeName = "";
         // OperationName stays empty for the question, examination, strand, image map, survey and
         // self-assessment types. It is read only when building the Border and Text Colors labels,
         // and every branch further down that appends those labels belongs to a type whose naming
         // branch sets it.
         string OperationName = "";
         // EmptyItemTypeName is the singular phrase with its article and goes into the page
         // heading; ItemTypeName is the plural and goes into the prompt sentence.
         string EmptyItemTypeName = "";
         // This chain only chooses wording; which options appear is decided separately further
         // down. A type number that matches no branch, for example ITEM_AJAX_GRADED_LAUNCH, leaves
         // all three strings empty. The heading then becomes "Insert  Element" with two spaces,
         // and the prompt starts with " consist of".
         if (iItemType == c.ITEM_QUESTION_TRUE_FALSE)
         {
                  // ItemTypeName has to read as a plural subject, because the prompt follows it
                  // directly with " consist of an orderly succession of different kinds of
                  // elements."
                  ItemTypeName = "True/false questions";
                  // EmptyItemTypeName carries its own article because the heading puts it straight
                  // after "Insert " with nothing between. For this branch the heading reads
                  // "Insert a True/false Question Element".
                  EmptyItemTypeName = "a True/false Question";
         }
         else if (iItemType == c.ITEM_QUESTION_SINGLE_SELECT)
         {
                  ItemTypeName = "Multiple choice questions";
                  EmptyItemTypeName = "a Multiple Choice Question";
         }
         else if (iItemType == c.ITEM_QUESTION_FILL_IN)
         {
                  ItemTypeName = "Fill-in questions";
                  EmptyItemTypeName = "a Fill-In Question";
         }
         else if (iItemType == c.ITEM_QUESTION_SHORT_ANSWER)
         {
                  ItemTypeName = "Short answer questions";
                  EmptyItemTypeName = "a Short Answer Question";
         }
         else if (iItemType == c.ITEM_QUESTION_SLIDER)
         {
                  ItemTypeName = "Slider questions";
                  EmptyItemTypeName = "a Slider Question";
         }
         else if (iItemType == c.ITEM_QUESTION_EXPOSITORY)
         {
                  // Expository frames get names here. Further down, their only type-specific
                  // option is the Next button.
                  ItemTypeName = "Expository frames";
                  EmptyItemTypeName = "an Expository Frame";
         }
         else if (iItemType == c.ITEM_QUESTION_EXAMINATION)
         {
                  // Examinations have no branch of their own in the option list. Their dropdown
                  // ends up with only the text block, centered image and two icon options from the
                  // general tests.
                  ItemTypeName = "Examinations";
                  EmptyItemTypeName = "an Examination";
         }
         else if (iItemType == c.ITEM_QUESTION_STRAND)
         {
                  // Strands are in the same position as examinations: display names here, and only
                  // the four general options in the menu.
                  ItemTypeName = "Strands of instruction";
                  EmptyItemTypeName = "a Strand of Instruction";
         }
         else if (iItemType == c.ITEM_IMAGE_MAP)
         {
                  // Image maps are excluded from the centered-image option further down and get
                  // their own image option, 30, instead.
                  ItemTypeName = "Image Maps";
                  EmptyItemTypeName = "an Image Map";
         }
         else if (iItemType == c.ITEM_STUDENT_CONTROL_PANEL)
         {
                  ItemTypeName = "Student Control Panels";
                  EmptyItemTypeName = "a Student Control Panel";
                  // OperationName is lower case because it is spliced into the middle of labels,
                  // giving "Border (around the student control panel)".
                  OperationName = "student control panel";
         }
         else if (iItemType == c.ITEM_ASSISTANT_CONTROL_PANEL)
         {
                  ItemTypeName = "Teaching Assistant Control Panels";
                  EmptyItemTypeName = "a Teaching Assistant Control Panel";
                  // For the assistant panel, the Text Colors label becomes "Text Colors (inside
                  // the teaching assistant control panel)".
                  OperationName = "teaching assistant control panel";
         }
         else if (iItemType == c.ITEM_INSTRUCTOR_CONTROL_PANEL)
         {
                  ItemTypeName = "Instructor Control Panels";
                  EmptyItemTypeName = "an Instructor Control Panel";
                  OperationName = "instructor control panel";
         }
         else if (iItemType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL)
         {
                  ItemTypeName = "Administrator Control Panels";
                  EmptyItemTypeName = "an Administrator Control Panel";
                  OperationName = "administrator control panel";
         }
         else if (iItemType == c.ITEM_APP_MENU_BAR)
         {
                  ItemTypeName = "Menu Bars";
                  EmptyItemTypeName = "a Menu Bar";
                  // The four menu-bar types mirror the four control-panel types: each sets all
                  // three strings, and each shares the same option list below.
                  OperationName = "menu bar";
         }
         else if (iItemType == c.ITEM_ASSISTANT_MENU_BAR)
         {
                  ItemTypeName = "Teaching Assistant Menu Bars";
                  EmptyItemTypeName = "a Teaching Assistant Menu Bar";
                  OperationName = "teaching assistant menu bar";
         }
         else if (iItemType == c.ITEM_INSTRUCTOR_MENU_BAR)
         {
                  ItemTypeName = "Instructor Menu Bars";
                  EmptyItemTypeName = "an Instructor Menu Bar";
                  OperationName = "instructor menu bar";
         }
         else if (iItemType == c.ITEM_ADMINISTRATOR_MENU_BAR)
         {
                  ItemTypeName = "Administrator Menu Bars";
                  EmptyItemTypeName = "an Administrator Menu Bar";
                  OperationName = "administrator menu bar";
         }
         else if (iItemType == c.ITEM_APP_BANNER)
         {
                  ItemTypeName = "Banners";
                  EmptyItemTypeName = "a Banner";
                  // Banner and trailer each set a one-word OperationName, which gives the shortest
                  // labels, such as "Border (around the banner)".
                  OperationName = "banner";
         }
         else if (iItemType == c.ITEM_APP_TRAILER)
         {
                  ItemTypeName = "Trailers";
                  EmptyItemTypeName = "a Trailer";
                  OperationName = "trailer";
         }
         else if (iItemType == c.ITEM_LEFT_SIDEBAR)
         {
                  ItemTypeName = "Left Sidebars";
                  EmptyItemTypeName = "a Left Sidebar";
                  OperationName = "left sidebar";
         }
         else if (iItemType == c.ITEM_RIGHT_SIDEBAR)
         {
                  ItemTypeName = "Right Sidebars";
                  EmptyItemTypeName = "a Right Sidebar";
                  OperationName = "right sidebar";
         }
         else if (iItemType == c.ITEM_LOGON_FORM)
         {
                  ItemTypeName = "Logon Forms";
                  EmptyItemTypeName = "a Logon Form";
                  // Logon and logout forms share the common panel-like option list. Each adds its
                  // own form elements at the end.
                  OperationName = "logon form";
         }
         else if (iItemType == c.ITEM_LOGOUT_FORM)
         {
                  ItemTypeName = "Logout Forms";
                  EmptyItemTypeName = "a Logout Form";
                  OperationName = "logout form";
         }
         else if (iItemType == c.ITEM_QUESTION_SURVEY)
         {
                  // Surveys, like examinations, have no dedicated option branch, so their menu
                  // holds only the four general options.
                  ItemTypeName = "Surveys";
                  EmptyItemTypeName = "a Survey";
         }
         else if (iItemType == c.ITEM_QUESTION_SELF_ASSESSMENT)
         {
                  // Self-assessments also fall through to the four general options only.
                  ItemTypeName = "Self-assessments";
                  EmptyItemTypeName = "a Self-assessment";
         }
         else if (iItemType == c.ITEM_CUSTOM_TABLE)
         {
                  ItemTypeName = "Custom Tables";
                  EmptyItemTypeName = "a Custom Table";
                  // Custom tables get the common panel-like option list and nothing else.
                  OperationName = "custom table";
         }
         else if (iItemType == c.ITEM_EXTERNAL_SCORABLE_PROCESS)
         {
                  EmptyItemTypeName = "an externally scored object";
                  ItemTypeName = "Externally Scored Objects";
                  EmptyItemTypeName = "an externally scored object";
                  // Externally scored objects are not in the exclusion tests below, so they get
                  // the four general options as well as their launch and return options and the
                  // replacement options at the end.
                  OperationName = "externally scored object";
         }
         else if (iItemType == c.ITEM_EXTERNAL_UNSCORABLE_PROCESS)
         {
                  EmptyItemTypeName = "an ungraded external process";
                  ItemTypeName = "Ungraded External Processes";
                  EmptyItemTypeName = "an Ungraded External Process";
                  OperationName = "ungraded external process";
         }
         else if (iItemType == 33) // ticket office
         {
                  EmptyItemTypeName = "a ticket office";
                  // This type is tested with the literal 33. The same literal appears in the three
                  // exclusion tests and in the option branch below, so all of them must change
                  // together, or the wording and the menu for this type fall out of step.
                  ItemTypeName = "Ticket Office";
                  EmptyItemTypeName = "a Ticket Office";
                  OperationName = "ticket office";
         }
         else if (iItemType == c.ITEM_DATABASE_VIEWER)
         {
                  EmptyItemTypeName = "a database viewer";
                  ItemTypeName = "Database Viewer";
                  EmptyItemTypeName = "a Database Viewer";
                  // Database viewers have the longest option list further down. Apart from the
                  // sidebars, they are the only type offered Begin if and End if.
                  OperationName = "database viewer";
         }
         else if (iItemType == c.ITEM_SEARCH_FORM)
         {
                  EmptyItemTypeName = "a search form";
                  ItemTypeName = "Search Form";
                  EmptyItemTypeName = "a Search Form";
                  // Search forms add only their search-specific elements to the common panel-like
                  // list.
                  OperationName = "search form";
         }

         // begin the element menu
         this.BeginHtmlForm("post", true, (c.sMyIPAddress + "/Default.aspx?CreateElement#bookmark"), responseBodyArrayList);
         // Worked example: for a database viewer the heading reads "Insert a Database Viewer
         // Element".
         string MenuTitle = "Insert " + EmptyItemTypeName + " Element";
         // The heading is appended right after the form begins, so it renders inside the form,
         // above the item's own title.
         this.AppendHtmlHeading(MenuTitle, true, false, 2, userHash, responseBodyArrayList);

         // get the title of the current object
         string ItemTitle = this.GetItemTitle(sItemID, userHash, responseBodyArrayList);
         // StripHtml runs before ConvertHtmlHexCodesToChars. Anything the conversion produces is
         // therefore never passed through StripHtml and reaches the heading as converted text.
         ItemTitle = this.StripHtml(ItemTitle);
         // The cleaned title is appended as a second, separate heading beneath the menu title.
         this.AppendHtmlHeading(this.ConvertHtmlHexCodesToChars(ItemTitle, false),
             true, true, 0, userHash, responseBodyArrayList);
         // A 7-pixel transparent spacer separates the title from the framed instructions that
         // follow.
         this.AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

         // add a field frame and the instructions
         this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
         // For a slider question the prompt reads "Slider questions consist of an orderly
         // succession of different kinds of elements."
         string Prompt = ItemTypeName + " consist of an orderly succession of different kinds of elements.";
         // Both lines of instruction use the shared screen text colour and are appended inside the
         // field frame opened just above.
         this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Prompt, true, responseBodyArrayList);
         // These instructions are written before the dropdown opens, so they appear above the
         // menu.
         this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the following menu to choose the kind of element you want to create.", true, responseBodyArrayList);

         // begin the element name menu
         this.BeginHtmlDropdownMenu("Parameter", 1, responseBodyArrayList);

         // add elements based on the item type and possibly the element type
         // do not give these options if the current item is one of these
         if (iItemType != c.ITEM_STUDENT_CONTROL_PANEL &&
             iItemType != c.ITEM_ASSISTANT_CONTROL_PANEL &&
             iItemType != c.ITEM_INSTRUCTOR_CONTROL_PANEL && 
             iItemType != c.ITEM_ADMINISTRATOR_CONTROL_PANEL && 
             iItemType != c.ITEM_APP_MENU_BAR && 
             iItemType != c.ITEM_ASSISTANT_MENU_BAR && 
             iItemType != c.ITEM_INSTRUCTOR_MENU_BAR &&
             iItemType != c.ITEM_ADMINISTRATOR_MENU_BAR &&
             iItemType != c.ITEM_APP_BANNER && 
             iItemType != c.ITEM_APP_TRAILER && 
             iItemType != c.ITEM_CUSTOM_TABLE && 
             iItemType != 33 && 
             iItemType != c.ITEM_LEFT_SIDEBAR && 
             iItemType != c.ITEM_RIGHT_SIDEBAR && 
             iItemType != c.ITEM_LOGON_FORM && 
             iItemType != c.ITEM_LOGOUT_FORM && 
             iItemType != c.ITEM_DATABASE_VIEWER && 
             iItemType != c.ITEM_SEARCH_FORM)
         {
             // Text block option "1" is offered here to every type outside the eighteen excluded
             // in the test above. Each of those eighteen panel-like types still gets "1" from its
             // own branch below, where it is listed after the spacer instead.
             this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
         }
         // This test is the previous one plus ITEM_IMAGE_MAP, nineteen types in all. An image map
         // therefore gets its own image option 30 below but not the centered image "2".
         if (iItemType != c.ITEM_IMAGE_MAP && 
             iItemType != c.ITEM_STUDENT_CONTROL_PANEL && 
             iItemType != c.ITEM_ASSISTANT_CONTROL_PANEL && 
             iItemType != c.ITEM_INSTRUCTOR_CONTROL_PANEL &&
             iItemType != c.ITEM_ADMINISTRATOR_CONTROL_PANEL &&
             iItemType != c.ITEM_APP_MENU_BAR && 
             iItemType != c.ITEM_ASSISTANT_MENU_BAR && 
             iItemType != c.ITEM_INSTRUCTOR_MENU_BAR && 
             iItemType != c.ITEM_ADMINISTRATOR_MENU_BAR && 
             iItemType != c.ITEM_APP_BANNER && 
             iItemType != c.ITEM_APP_TRAILER && 
             iItemType != c.ITEM_LEFT_SIDEBAR && 
             iItemType != c.ITEM_RIGHT_SIDEBAR && 
             iItemType != c.ITEM_LOGON_FORM && 
             iItemType != c.ITEM_LOGOUT_FORM && 
             iItemType != 33 && 
             iItemType != c.ITEM_DATABASE_VIEWER && 
             iItemType != c.ITEM_SEARCH_FORM && 
             iItemType != c.ITEM_CUSTOM_TABLE)
         {
             // The first argument is the value posted under the name Parameter when this option is
             // selected; the second is only the visible label.
             this.AppendHtmlDropdownMenu("2", "Image (centered on screen)", false, responseBodyArrayList);
         }
         // The icon test excludes the same eighteen types as the text-block test, so image maps do
         // get both icon options.
         if (iItemType != c.ITEM_STUDENT_CONTROL_PANEL && 
             iItemType != c.ITEM_ASSISTANT_CONTROL_PANEL && 
             iItemType != c.ITEM_INSTRUCTOR_CONTROL_PANEL && 
             iItemType != c.ITEM_ADMINISTRATOR_CONTROL_PANEL && 
             iItemType != c.ITEM_APP_MENU_BAR && 
             iItemType != c.ITEM_ASSISTANT_MENU_BAR && 
             iItemType != c.ITEM_INSTRUCTOR_MENU_BAR && 
             iItemType != c.ITEM_ADMINISTRATOR_MENU_BAR && 
             iItemType != c.ITEM_APP_BANNER && 
             iItemType != c.ITEM_APP_TRAILER && 
             iItemType != c.ITEM_LEFT_SIDEBAR && 
             iItemType != c.ITEM_RIGHT_SIDEBAR && 
             iItemType != c.ITEM_LOGON_FORM && 
             iItemType != c.ITEM_LOGOUT_FORM && 
             iItemType != 33 && 
             iItemType != c.ITEM_CUSTOM_TABLE && 
             iItemType != c.ITEM_DATABASE_VIEWER && 
             iItemType != c.ITEM_SEARCH_FORM)
         {
             // Icons attach to the next text block, and they are offered to exactly the types that
             // receive option 1 from the general test above.
             this.AppendHtmlDropdownMenu("3", "Left-justified icon (left of the next text block)", false, responseBodyArrayList);
             // Left and right icons differ only in value and label; both are added or withheld
             // together.
             this.AppendHtmlDropdownMenu("4", "Right-justified icon (right of the next text block)", false, responseBodyArrayList);
         }
         // The type-specific branches form one else-if chain, so at most one of them runs.
         // Examinations, strands, surveys, self-assessments and any type number not named in the
         // chain add nothing here.
         if (iItemType == c.ITEM_QUESTION_TRUE_FALSE)
         {
            this.AppendHtmlDropdownMenu("5", "Answer prompt (true or false)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("6", "True feedback (displays when user answers True)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("7", "False feedback (displays when user answers False)", false, responseBodyArrayList);
            // Diagnostic uses the same value, 43, in every question branch and in the image map
            // branch, so the posted code for it does not depend on the item type.
            this.AppendHtmlDropdownMenu("43", "Diagnostic (for an assessment)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_QUESTION_SINGLE_SELECT)
         {
            // Multiple choice offers correct answers, distractors and an answer button. Values 8
            // to 10 are used by no other branch.
            this.AppendHtmlDropdownMenu("8", "Correct answer (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("9", "Distractor (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("10", "Answer button", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("43", "Diagnostic (for an assessment)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_QUESTION_FILL_IN)
         {
            // Fill-in questions use values 11 to 15. These cover the blank, the correct and
            // incorrect answers, catch-all feedback and the answer button.
            this.AppendHtmlDropdownMenu("11", "Question blank (and any text immediately following)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("12", "Correct answer (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("13", "Incorrect answer (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("14", "Feedback for all other incorrect answers", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("15", "Answer button", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("43", "Diagnostic (for an assessment)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_QUESTION_SHORT_ANSWER)
         {
            // Short-answer questions use values 16 to 21. These include four phrase rules that
            // differ in where the phrase must or must not appear.
            this.AppendHtmlDropdownMenu("16", "Answer blank", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("17", "Answer button", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("18", "Correct phrase required anywhere (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("19", "Correct phrase required exactly here (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("20", "Wrong phrase forbidden anywhere (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("21", "Wrong phrase forbidden exactly here (and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("43", "Diagnostic (for an assessment)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_QUESTION_SLIDER)
         {
            // A slider question is offered only the slider, notches and the diagnostic option
            // beyond the general options.
            this.AppendHtmlDropdownMenu("22", "Slider (prompts the user for an answer)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("23", "Notch (puts a notch on the slider)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("43", "Diagnostic (for an assessment)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_QUESTION_EXPOSITORY)
         {
            // Expository frames get just the Next button here, plus the general options above and
            // the replacement options at the end.
            this.AppendHtmlDropdownMenu("24", "Next button", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_IMAGE_MAP)
         {
            // The image map branch offers its own image (30), judged and distractor areas,
            // unjudged hyperlinks and the diagnostic option.
            this.AppendHtmlDropdownMenu("30", "Image (for the image map)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("31", "Correct answer (area and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("32", "Distractor (area and its feedback)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("33", "Hyperlink (unjudged area of image map)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("43", "Diagnostic (for an assessment)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_STUDENT_CONTROL_PANEL ||
                    iItemType == c.ITEM_ASSISTANT_CONTROL_PANEL ||
                    iItemType == c.ITEM_INSTRUCTOR_CONTROL_PANEL ||
                    iItemType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL)
         {
             // The four control-panel types share this list. Only the Border and Text Colors
             // labels differ between them, through the OperationName set in the naming chain.
             this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
             this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
             // Some option values come from constants on c and others are literals. Prefixing ""
             // turns the constant into the string form the dropdown value needs.
             this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
             this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
             this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
             this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
             // For an administrator control panel this label reads "Border (around the
             // administrator control panel)".
             string bracketText = "Border (around the " + OperationName + ")";
             this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
             // bracketText is reused for the second label; each branch declares its own copy,
             // scoped to that block.
             bracketText = "Text Colors (inside the " + OperationName + ")";
             this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
             // Table and Close Table are offered together, so an author can open and close a table
             // within the same item.
             this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
             this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
             this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_APP_MENU_BAR || 
                    iItemType == c.ITEM_ASSISTANT_MENU_BAR || 
                    iItemType == c.ITEM_INSTRUCTOR_MENU_BAR || 
                    iItemType == c.ITEM_ADMINISTRATOR_MENU_BAR)
         {
            // This list matches the control-panel list option for option, and so do the banner,
            // trailer, custom table and several later lists. The branches are separate, so a
            // change to a shared option has to be repeated in each of them.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_APP_BANNER)
         {
            // The banner's list is the common panel-like list, with "banner" supplied through
            // OperationName.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_APP_TRAILER)
         {
            // The trailer's list is identical to the banner's apart from the OperationName in its
            // two labels.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_LEFT_SIDEBAR)
         {
            // The left sidebar gets the common list plus the two conditional-block options at its
            // end.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
            // Begin if and End if are offered as a pair, here, in the right sidebar and in the
            // database viewer.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_BEGIN_IF_BLOCK, "Begin if (based on a variable)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_END_IF_BLOCK, "End if (closes a Begin if)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_RIGHT_SIDEBAR)
         {
            // The right sidebar mirrors the left sidebar exactly, including the conditional pair.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_BEGIN_IF_BLOCK, "Begin if (based on a variable)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_END_IF_BLOCK, "End if (closes a Begin if)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_LOGON_FORM)
         {
            // The logon form gets the common list first, then three form-specific elements.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
            // The user name field, password field and logon button appear only in the logon form
            // branch.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_LOGON_FORM_USER_NAME_FIELD, "User name field (and its length)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_LOGON_FORM_PASSWORD_FIELD, "Password field (and its length)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_LOGON_FORM_BUTTON, "Logon button (and its label)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_LOGOUT_FORM)
         {
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
            // The logout form adds just a logout button to the common list.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_LOGOUT_FORM_BUTTON, "Logout button (and its label)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_CUSTOM_TABLE)
         {
            // Custom tables stop at the common list, with no additions of their own.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_EXTERNAL_SCORABLE_PROCESS)
         {
            // Scored and unscored external processes share every launch and return option except
            // 50, the grade return, which only this scored branch offers. The launch button label
            // here also mentions a link.
            this.AppendHtmlDropdownMenu("47", "External launch variable (and its value)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("53", "External launch backpack variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("52", "External launch user name variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("54", "External launch user's first name variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("55", "External launch user's last name variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("56", "External launch user's e-mail variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("50", "External grade return (and its varname)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("51", "External feedback return (and its varname)", false, responseBodyArrayList);
            // The return address (49) comes after the grade and feedback returns and just before
            // the launch button.
            this.AppendHtmlDropdownMenu("49", "External return address (and its varname)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("48", "External launch button (with its label and link)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_AJAX_GRADED_LAUNCH)
         {
            // This type gets the text block, image and icon options from the general tests plus
            // this button. It gets no display names from the naming chain and none of the
            // replacement options at the end.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_AJAX_GRADED_LAUNCH_BUTTON, "Ajax launch button (with its label and link)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_EXTERNAL_UNSCORABLE_PROCESS)
         {
            // The unscored branch lists the same launch variables in the same order as the scored
            // branch.
            this.AppendHtmlDropdownMenu("47", "External launch variable (and its value)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("53", "External launch backpack variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("52", "External launch user name variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("54", "External launch user's first name variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("55", "External launch user's last name variable", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("56", "External launch user's e-mail variable", false, responseBodyArrayList);
            // 51 and 49 follow directly after the launch variables here, because this branch has
            // no grade return.
            this.AppendHtmlDropdownMenu("51", "External feedback return (and its varname)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("49", "External return address (and its varname)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("48", "External launch button (and its label)", false, responseBodyArrayList);
         }
         else if (iItemType == 33) // ticket office
         {
            // The ticket office starts from the common panel-like list and then adds its
            // registration elements.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
            // These five fields collect the visitor's entries, followed by a proposed logon name
            // and password.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_INPUT_FIELD, "Input Field (receives user input)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_FIRST_NAME_FIELD, "First Name Field (for the user's first name)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_LAST_NAME_FIELD, "Last Name Field (for the user's last name)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_EMAIL_FIELD, "E-mail Field (for the user's e-mail address)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_LOGON_NAME_FIELD, "Logon Name Field (for a proposed user name)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_PASSWORD_FIELD, "Password Field (for a proposed password)", false, responseBodyArrayList);
            // These validator entries come after the input fields, and the e-mail verification
            // stages follow them.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT, "Missing Field Validator (for custom error message)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT, "E-mail Taken Validator (for custom error message)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT, "Username Taken Validator (for custom error message)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT, "Password Validator (for custom error message)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT, "E-mail Syntax Validator (for custom error message)", false, responseBodyArrayList);
            // The three e-mail verification options cover before, during and after verification.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT, "Before E-mail Verification (for custom explanation)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION, "During E-mail Verification (to customize the e-mail)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT, "After E-mail Verification (for custom logon prompt)", false, responseBodyArrayList);
            // The registration button is followed by the SQL Command option, which is the last
            // entry for this type.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_REGISTER_BUTTON, "Registration button (and its label)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_SQL_COMMAND, "SQL Command (stores collected info)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_DATABASE_VIEWER)
         {
            // The database viewer repeats the common panel-like list before its data elements.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
            // The record retrieval and search-result options come first among the data elements.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_RETRIEVE_RECORD, "Retrieve data (from a database)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_RETRIEVE_SEARCH_RESULTS, "Retrieve search results (from a search)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_REMOVE_DUPLICATE_HITS, "Remove duplicate hits (from a search)", false, responseBodyArrayList);
            // Branch on condition is followed by the Begin and End do on condition pair.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_BRANCH_ON_CONDITION, "Branch on condition (of database content)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_BEGIN_DO_ON_CONDITION, "Begin do on condition (of database content)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_END_DO_ON_CONDITION, "End do on condition (of database content)", false, responseBodyArrayList);
            // Variable assignment sits next to the Begin if and End if pair.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_VARIABLE_ASSIGN_VALUE, "Assign a value (to a variable)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_BEGIN_IF_BLOCK, "Begin if (based on a variable)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_END_IF_BLOCK, "End if (closes a Begin if)", false, responseBodyArrayList);
            // The display, edit and entry options come in a plain-field form and a date form.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_DISPLAY_FIELD, "Display a field (from a record)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_DISPLAY_FIELD_AS_URL, "Display a field as a URL (hyperlinked)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_EDIT_FIELD, "Edit a field (in a record)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_ENTRY_FIELD, "Enter a field (for a new record)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_DATE_DISPLAY_FIELD, "Display a date (from a record)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_DATE_EDIT_FIELD, "Edit a date (in a record)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_DATE_ENTRY_FIELD, "Enter a date (for a new record)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_DISPLAY_MENU, "Display a dropdown menu (from a database)", false, responseBodyArrayList);
            // Begin and End sequence bracket the record sequence. The Next, Previous and Update
            // buttons that work within it follow.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_BEGIN_SEQUENCER, "Begin a sequence (of database records)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_END_SEQUENCER, "End a sequence (of database records)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON, "Next button (in a data sequence)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON, "Previous button (in a data sequence)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON, "Update button (in a data sequence)", false, responseBodyArrayList);
            // The queued SQL command comes just before the action button, and the XML/XSL pair
            // ends the list.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_QUEUE_SQL, "Queue SQL command (button triggers)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_DB_ACTION_BUTTON, "Action button (and its label)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_XML_XSL_TRANSFORM, "XML/XSL Pair (for a transformation)", false, responseBodyArrayList);
         }
         else if (iItemType == c.ITEM_SEARCH_FORM)
         {
            // The search form repeats the common panel-like list before its search elements.
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("34", "Image (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_TRANSPARENT_SPACER, "Transparent Spacer (display transparent pixels)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("35", "Text (and its link, if any)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Text block (starts a new paragraph)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("36", "Column (begins a new column)", false, responseBodyArrayList);
            string bracketText = "Border (around the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("37", bracketText, false, responseBodyArrayList);
            bracketText = "Text Colors (inside the " + OperationName + ")";
            this.AppendHtmlDropdownMenu("38", bracketText, false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("39", "Table (begin a new table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("41", "Close Table (close the current table)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("42", "Image Map (display an image map)", false, responseBodyArrayList);
            // The phrase, AND and NOT clauses define what to look for. Search In and its checkbox
            // choose where, and the button comes last.
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_SEARCH_PHRASE, "Search Phrase (exact words to find)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_SEARCH_AND, "AND Clause (more words to find)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_SEARCH_NOT, "NOT Clause (words to exclude)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_SEARCH_IN, "Search In (data table and column)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_SEARCH_IN_CHECKBOX, "Search In Checkbox (user selects)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.ELEMENT_SEARCH_BUTTON, "Search Button (begins the search)", false, responseBodyArrayList);
         }
         // The replacement options are appended after the type-specific list, and only for the
         // nine types named here. Examinations, strands, surveys, self-assessments and AJAX
         // launches do not get them.
         if (iItemType == c.ITEM_QUESTION_TRUE_FALSE ||
             iItemType == c.ITEM_QUESTION_SINGLE_SELECT ||
             iItemType == c.ITEM_QUESTION_FILL_IN ||
             iItemType == c.ITEM_QUESTION_SHORT_ANSWER ||
             iItemType == c.ITEM_QUESTION_SLIDER ||
             iItemType == c.ITEM_QUESTION_EXPOSITORY ||
             iItemType == c.ITEM_IMAGE_MAP ||
             iItemType == c.ITEM_EXTERNAL_SCORABLE_PROCESS ||
             iItemType == c.ITEM_EXTERNAL_UNSCORABLE_PROCESS)
         {
            // Options 40 and 44 to 46 are literal values, while the two sidebar replacements take
            // theirs from constants on c.
            this.AppendHtmlDropdownMenu("40", "Control Panel (replaces the default panel)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("44", "Menu Bar (replaces the default menu bar)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("45", "Banner (replaces the default banner)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("46", "Trailer (replaces the default trailer)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT, "Left Sidebar (replaces the default left sidebar)", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("" + c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT, "Right Sidebar (replaces the default right sidebar)", false, responseBodyArrayList);
         }

         // end the element name menu
         this.ConcludeHtmlDropdownMenu(responseBodyArrayList);

         // add instructions about inserting an element
         this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Then click the Create button to create the event,", true, responseBodyArrayList);
         // This text follows the closed dropdown and comes just before the Create button.
         this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);

         // add the create button
         this.AppendHtmlSubmitButton("Create", true, responseBodyArrayList);

         // add hidden fields with parameter data
         this.AppendHtmlField(null, 3, "ItemID", sItemID, 0, 0, true, responseBodyArrayList);
         // Each parsed identifier is echoed back as a hidden field under its own name, so the
         // CreateElement post carries the same context that arrived in Command. The identifiers
         // come from the parsing at the top and are not checked or re-encoded here.
         this.AppendHtmlField(null, 3, "Position", sPosition, 0, 0, true, responseBodyArrayList);
         this.AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);
         this.AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);
         this.AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, true, responseBodyArrayList);
         this.AppendHtmlField(null, 3, "PoolPosition", sPoolPosition, 0, 0, true, responseBodyArrayList);
         this.AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);
         // ReturnPosition is posted whole, including any dots it contains.
         this.AppendHtmlField(null, 3, "ReturnPosition", sReturnPosition, 0, 0, true, responseBodyArrayList);

         // The field frame closes after the hidden fields, so they sit inside both the frame and
         // the form. Hidden inputs placed after ConcludeHtmlForm would fall outside the form and
         // not be posted.
         this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

         // The form closes before the options links are appended, so those links are not part of
         // the posted form.
         this.ConcludeHtmlForm(true, responseBodyArrayList);

         // add the standard Annotation, Edit, and Delete links
         this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
             c.bCenteringDueToSidebar, responseBodyArrayList);
      }      
   }
}
