using System;
using System.Web;
using System.Web.Security;
using System.Collections;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Serf { 
    public partial class Item: Utility { 

        // This procedure displays a form that lets the user insert a specific element at hand.
        // It assumes that insert functionality was engaged to select and order the insertion of
        // a certain element at the desired position within an item.

        public void displaySpecificInsertElementForm( Hashtable userHash, ArrayList responseBodyArrayList ) {
            // The three session values are unboxed straight to int, so userHash must hold boxed
            // integers under ID, Type and Course. A missing key unboxes null and throws before any
            // HTML is written. userID and userSelectedCourseID are later spliced into the owner
            // filters of the table-fed menus, and userType only decides which filter the
            // register-button roster menu uses.
            int userID = (int)userHash["ID"];
            int userType = (int)userHash["Type"];
			int userSelectedCourseID = (int)userHash["Course"];

            ArrayList fetchedRowNamesArrayList = new ArrayList();
            ArrayList fetchedRowValuesArrayList = new ArrayList();

            // The request object travels inside userHash rather than as a parameter, so the caller
            // must store it under "HttpRequest" first. A value of another type makes this cast
            // throw, and a null request would fail at the first indexer call below.
            System.Web.HttpRequest request = (System.Web.HttpRequest)userHash["HttpRequest"];
            // Each value is read through the request's indexer, which searches the query string,
            // form, cookies and server variables in turn and yields null when the name is absent
            // everywhere. The same names are written back as fields at the end of the form, so the
            // posted insert request carries the same keys this method reads.
            string parameterString = request["Parameter"];
            string itemID = request["ItemID"];
            string positionString = request["Position"];
            // Only Parameter, ItemID and Position are checked below. EventID, SyllabusID, PoolID,
            // PoolPosition, ModuleID and ReturnPosition may be null and are passed on unchanged:
            // to the immediate-insert call and editItem, to EncodeCreateItemQuery for the create
            // links, to the event-link menus (eventID only), and to the echo fields at the end.
            string eventID = request["EventID"];
            string syllabusID = request["SyllabusID"];
            string poolID = request["PoolID"];
            string poolPosition = request["PoolPosition"];
            string moduleID = request["ModuleID"];
            string returnPosition = request["ReturnPosition"];


            // Null is tested before ToString in each pair, so the short-circuiting || never calls
            // a method on a null string. ToString on a string returns the string itself, so each
            // comparison with "" just tests for emptiness. For example, a request with Parameter=1
            // and ItemID=5 but an empty Position is rejected here.
            if ( ( parameterString == null ) || ( parameterString.ToString().CompareTo ( "") == 0 )
             || ( itemID == null ) || ( itemID.ToString().CompareTo( "") == 0 )
             || ( positionString == null ) || ( positionString.ToString().CompareTo( "") == 0 ) ) {
                // Only a feedback message is appended: no form, heading or echo fields are written
                // and nothing is inserted, so the caller's page holds just this message.
                AppendHtmlTotalFeedbackMessage( "Element Not Inserted", "The element was not inserted because required entries were invalid.", "", "", "", userHash, responseBodyArrayList );
                return;
            }

            // colIndex and rowIndex are the preselected width and height for the database
            // edit-field, entry-field and search-phrase menus. Each of those branches sets them to
            // 20 and 1 just before building its menus, so these zero starting values are never
            // used as a selection.
            int colIndex = 0;
            int rowIndex = 0;

            // The module type and item category are looked up for every code, including the codes
            // that insert immediately below and never use them. moduleType only matters in the
            // True/False answer and slider-notch branches, which add a note when it equals
            // MODULE_TYPE_DIAGNOSTIC.
            int moduleType = GetModuleType( moduleID, userHash, responseBodyArrayList );
            // category feeds only sItemCategory, and sItemCategory is read only by the table
            // branch (Parameter 39) in one explanatory sentence.
            int category = GetItemCategory ( itemID, userHash );

            // sItemCategory stays empty when the category matches no test below, and the table
            // explanation then reads "...controls the layout of the ." The tests run top to bottom
            // and the first match wins.
            string sItemCategory = "";

            // The literal categories 24, 25, 26 and 27 get the same labels as the Category values
            // used to filter the control-panel, menu-bar, banner and trailer menus further down.
            // The remaining categories are compared against constants in c.
            if ( category == 24 )
                sItemCategory = "control panel";
            else if ( category == c.ITEM_ASSISTANT_CONTROL_PANEL )
                sItemCategory = "assistant control panel";
            else if ( category == c.ITEM_INSTRUCTOR_CONTROL_PANEL )
                sItemCategory = "instructor control panel";
            else if ( category == c.ITEM_ADMINISTRATOR_CONTROL_PANEL )
                sItemCategory = "administrator control panel";
            else if ( category == 25 )
                sItemCategory = "menu bar";
            else if ( category == c.ITEM_ASSISTANT_MENU_BAR )
                sItemCategory = "assistant menu bar";
            else if ( category == c.ITEM_INSTRUCTOR_MENU_BAR )
                sItemCategory = "instructor menu bar";
            else if ( category == c.ITEM_ADMINISTRATOR_MENU_BAR )
                sItemCategory = "administrator menu bar";
            else if ( category == 26 )
                sItemCategory = "banner";
            else if ( category == 27 )
                sItemCategory = "trailer";
            else if ( category == c.ITEM_LEFT_SIDEBAR )
                sItemCategory = "left sidebar";
            else if ( category == c.ITEM_RIGHT_SIDEBAR )
                sItemCategory = "right sidebar";
            else if ( category == c.ITEM_LOGON_FORM )
                sItemCategory = "logon form";
            else if ( category == c.ITEM_LOGOUT_FORM )
                sItemCategory = "logout form";
            else if ( category == 30 )
                sItemCategory = "custom table";

            // index and indexString are shared by every dropdown loop below. Each loop resets
            // index in its for header and rewrites indexString on every pass, so no value carries
            // over from one menu to the next.
            string indexString = "";
            int index = 0;

            // heading is chosen by exact ordinal-style string equality with the Parameter text, so
            // "01" or " 1" matches nothing. A code with no test here keeps an empty heading. A
            // code that also matches no form branch below produces a page with only the item
            // title, the Insert prompt and the echo fields.
            string heading = "";

            // Codes 1 to 4 are general content (text, image, icons). Codes 5 to 9 set up
            // true/false and multiple-choice answers, whose fields are built in the matching
            // branches after the heading is written.
            if ( parameterString.CompareTo( "1" ) == 0 ) {
                heading = "Insert a Text Block";
            }
            else if ( parameterString.CompareTo( "2" ) == 0 ) {
                heading = "Insert an Image";
            }
            else if ( parameterString.CompareTo( "3" ) == 0 ) {
                heading = "Insert a Left-justified Icon";
            }
            else if ( parameterString.CompareTo( "4" ) == 0 ) {
                heading = "Insert a Right-justified Icon";
            }
            else if ( parameterString.CompareTo( "5" ) == 0 ) {
                heading = "Specify the Correct Answer";
            }
            else if ( parameterString.CompareTo( "6" ) == 0 ) {
                heading = "Specify Feedback for Answer of True";
            }
            else if ( parameterString.CompareTo( "7" ) == 0 ) {
                heading = "Specify Feedback for Answer of False";
            }
            else if ( parameterString.CompareTo( "8" ) == 0 ) {
                heading = "Specify the Correct Answer and Its Feedback";
            }
            else if ( parameterString.CompareTo( "9" ) == 0 ) {
                heading = "Specify a Distractor and Its Feedback";
            }
            else if ( ( parameterString.CompareTo( "10" ) == 0 )
               || ( parameterString.CompareTo( "15" ) == 0 )
               || ( parameterString.CompareTo( "41" ) == 0 )
               || ( parameterString.CompareTo( "17" ) == 0 )
                || (parameterString.CompareTo((Utility.c.ELEMENT_DB_END_SEQUENCER).ToString()) == 0)
				|| ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_END_DO_ON_CONDITION).ToString() ) == 0 )
                || ( parameterString.CompareTo( ( Utility.c.ELEMENT_END_IF_BLOCK ).ToString() ) == 0 )

               || ( parameterString.CompareTo( "24" ) == 0 ) ) {
                // The codes tested in this condition take no authored values: the four literal
                // codes 10, 15, 17 and 24, plus the end-sequencer, end-do-on-condition and
                // end-if-block constants. The element is inserted here with "0" for each of the
                // four leading values and false for the flag. Returning afterwards keeps these
                // codes out of the form chain below, so no form, heading or Insert button is ever
                // written for them.
                doHeartOfInsertSpecificElement ( "0", "0", "0", "0", parameterString, false, itemID, positionString, eventID, syllabusID, poolID, poolPosition, moduleID, returnPosition, userHash, responseBodyArrayList );
                // The insert runs first, and editItem then redraws the item editor with the same
                // event, pool, module, syllabus and return context. The author therefore lands
                // back in the editor instead of on an insert form.
                editItem( eventID, itemID, positionString, syllabusID, poolID, poolPosition, moduleID, returnPosition, userHash, responseBodyArrayList );
                return;
            }
            else if ( parameterString.CompareTo( "11" ) == 0 ) {
                // Codes 11 to 14 build a fill-in question: the blank, then accepted answers,
                // rejected answers and catch-all feedback. Only one blank is allowed per item, and
                // the form branch for code 11 enforces that before writing any field.
                heading = "Insert a Question Blank";
            }
            else if ( parameterString.CompareTo( "12" ) == 0 ) {
                heading = "Specify a Correct Answer and Its Feedback";
            }
            else if ( parameterString.CompareTo( "13" ) == 0 ) {
                heading = "Specify an Incorrect Answer and Its Feedback";
            }
            else if ( parameterString.CompareTo( "14" ) == 0 ) {
                heading = "Specify Feedback for Unexpected Incorrect Answers";
            }
            else if ( parameterString.CompareTo( "16" ) == 0 ) {
                // Code 16 is the short-answer box. Unlike the code 11 blank, it has no check for
                // an existing box, and it posts width and height instead of text.
                heading = "Insert a Short Answer Question Blank ";
            }
            else if ( parameterString.CompareTo( "18" ) == 0 ) {
                // Codes 18 to 21 are phrase rules for short answers. 18 and 19 require a phrase
                // and 20 and 21 forbid one. Anywhere versus exactly here differs only in the code
                // and the prompt wording, not in the fields posted.
                heading = "Specify a Correct Phrase Required Anywhere";
            }
            else if ( parameterString.CompareTo( "19" ) == 0 ) {
                heading = "Specify a Correct Phrase Required Exactly Here";
            }
            else if ( parameterString.CompareTo( "20" ) == 0 ) {
                heading = "Specify a Wrong Phrase Forbidden Anywhere";
            }
            else if ( parameterString.CompareTo( "21" ) == 0 ) {
                heading = "Specify a Wrong Phrase Forbidden Exactly Here";
            }
            else if ( parameterString.CompareTo( "22" ) == 0 ) {
                // Codes 22 and 23 build a slider question: one slider element carries the two end
                // labels, and each notch element carries its own judgment and feedback.
                heading = "Insert the Slider for a Slider Question";
            }
            else if ( parameterString.CompareTo( "23" ) == 0 ) {
                heading = "Insert a Notch for a Slider Question";
            }
            else if ( parameterString.CompareTo( "30" ) == 0 ) {
                // Codes 30 to 33 describe an image map: its picture, correct and distractor hot
                // areas, and unjudged link areas. Code 42 instead embeds an existing image-map
                // item.
                heading = "Insert an Image for an Image Map";
            }
            else if ( parameterString.CompareTo( "31" ) == 0 ) {
                heading = "Insert a Correct Answer Area of an Image Map";
            }
            else if ( parameterString.CompareTo( "32" ) == 0 ) {
                heading = "Insert a Distractor Area of an Image Map";
            }
            else if ( parameterString.CompareTo( "33" ) == 0 ) {
                heading = "Insert an Unjudged Image Map Hyperlink";
            }
            else if ( parameterString.CompareTo( "34" ) == 0 ) {
                // Codes 34 to 39 are layout elements: image and text links, columns, borders,
                // colors and tables. Several of them set bCloseItem to false, which only changes
                // the wording of the closing Insert prompt.
                heading = "Insert an Image and Its Link (If Any)";
            }
            else if ( parameterString.CompareTo( "35" ) == 0 ) {
                heading = "Insert Some Text and Its Link (If Any)";
            }
            else if ( parameterString.CompareTo( "36" ) == 0 ) {
                heading = "Begin a New Column";
            }
            else if ( parameterString.CompareTo( "37" ) == 0 ) {
                heading = "Draw a Border";
            }
            else if ( parameterString.CompareTo( "38" ) == 0 ) {
                heading = "Set the Text Colors";
            }
            else if ( parameterString.CompareTo( "39" ) == 0 ) {
                heading = "Begin a Table and Size and Color It";
            }
            else if ( parameterString.CompareTo( "40" ) == 0 ) {
                // Code 40 and codes 44 to 46 embed existing items of a fixed category (control
                // panel, menu bar, banner, trailer). The two sidebar codes that follow do the same
                // through constants.
                heading = "Insert a Customized Control Panel";
            }
            else if ( parameterString.CompareTo( "42" ) == 0 ) {
                heading = "Insert an Image Map";
            }
            else if ( parameterString.CompareTo( "43" ) == 0 ) {
                heading = "Insert a Diagnostic";
            }
            else if ( parameterString.CompareTo( "44" ) == 0 ) {
                heading = "Insert a Customized Menu Bar";
            }
            else if ( parameterString.CompareTo( "45" ) == 0 ) {
                heading = "Insert a Customized Banner";
            }
            else if ( parameterString.CompareTo( "46" ) == 0 ) {
                heading = "Insert a Customized Trailer";
            }
            else if ( parameterString.CompareTo(Utility.c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT.ToString()) == 0 ) {
                heading = "Insert a Customized Left Sidebar";
            }
            else if ( parameterString.CompareTo(Utility.c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT.ToString()) == 0 ) {
                heading = "Insert a Customized Right Sidebar";
            }
            else if ( parameterString.CompareTo( "47" ) == 0 ) {
                // Codes 47 to 56 set up launching an external resource: variables to send, the
                // launch button, the return address, grade and feedback return names, and user
                // details sent as variables.
                heading = "Insert an External Launch Variable";
            }
            else if ( parameterString.CompareTo( "48" ) == 0 ) {
                heading = "Insert an External Launch Button";
            }
            else if ( parameterString.CompareTo( "49" ) == 0 ) {
                heading = "Insert an External Return Address";
            }
            else if ( parameterString.CompareTo( "50" ) == 0 ) {
                heading = "Insert an External Grade Return";
            }
            else if ( parameterString.CompareTo( "51" ) == 0 ) {
                heading = "Insert an External Feedback Return";
            }
            else if ( parameterString.CompareTo( "52" ) == 0 ) {
                heading = "Insert the User's Serfname as a Launch Variable";
            }
            else if ( parameterString.CompareTo( "53" ) == 0 ) {
                heading = "Insert a Backpack Launch Variable";
            }
            else if ( parameterString.CompareTo( "54" ) == 0 ) {
                heading = "Insert the User's first name as a Launch Variable";
            }
            else if ( parameterString.CompareTo( "55" ) == 0 ) {
                heading = "Insert the User's last name as a Launch Variable";
            }
            else if ( parameterString.CompareTo( "56" ) == 0 ) {
                heading = "Insert the User's e-mail address as a Launch Variable";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_INPUT_FIELD).ToString() ) == 0 ) {
                // The remaining headings are keyed by constants in c. They cover registration
                // (ticket office) fields, logon and logout forms, database viewer elements, search
                // elements, conditional blocks and the XML/XSL transform.
                heading = "Insert an Input Field";
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SQL_COMMAND).ToString() ) == 0 ) {
                heading = "Insert an SQL Command";
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_REGISTER_BUTTON).ToString() ) == 0 ) {
                heading = "Insert a Register Button";
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_PASSWORD_FIELD).ToString() ) == 0 ) {
                heading = "Insert a Proposed Password Field";
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_LOGON_NAME_FIELD).ToString() ) == 0 ) {
                heading = "Insert a Proposed Logon Name Field";
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_FIRST_NAME_FIELD).ToString() ) == 0 ) {
                heading = "Insert a First Name Field";
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_LAST_NAME_FIELD).ToString() ) == 0 ) {
                heading = "Insert a Last Name Field";
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_EMAIL_FIELD).ToString() ) == 0 ) {
                heading = "Insert an E-mail Address Field";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_ACTION_BUTTON).ToString() ) == 0 ) {
                heading = "Insert a Database Action Button";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_DISPLAY_FIELD).ToString() ) == 0 ) {
                heading = "Insert a Display Database Field";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_DISPLAY_FIELD_AS_URL).ToString() ) == 0 ) {
                heading = "Insert a Display Database Field as Hyperlinked URL";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_EDIT_FIELD).ToString() ) == 0 ) {
                heading = "Insert Database Edit Field";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_QUEUE_SQL).ToString() ) == 0 ) {
                heading = "Insert an SQL Command to Queue";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_RETRIEVE_RECORD).ToString() ) == 0 ) {
                heading = "Insert an SQL Command to Retrieve Data from a Data Table";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_DISPLAY_MENU).ToString() ) == 0 ) {
                heading = "Insert a Menu from a Database";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_ENTRY_FIELD).ToString() ) == 0 ) {
                heading = "Insert Database Entry Field";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_BEGIN_SEQUENCER).ToString() ) == 0 ) {
                heading = "Insert Database Begin Sequencer";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON).ToString() ) == 0 ) {
                heading = "Insert Database Sequencer Next Button";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON).ToString() ) == 0 ) {
                heading = "Insert Database Sequencer Previous Button";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON).ToString() ) == 0 ) {
                heading = "Insert Database Sequencer Update Button";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_LOGON_FORM_USER_NAME_FIELD).ToString() ) == 0 ) {
                heading = "Insert a Logon Form User Name Field";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_LOGON_FORM_PASSWORD_FIELD).ToString() ) == 0 ) {
                heading = "Insert a Logon Form Password Field";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_LOGON_FORM_BUTTON).ToString() ) == 0 ) {
                heading = "Insert a Logon Button";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_AJAX_GRADED_LAUNCH_BUTTON).ToString() ) == 0 ) {
				heading = "Insert an Ajax Graded Launc Button";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_LOGOUT_FORM_BUTTON).ToString() ) == 0 ) {
                heading = "Insert a Logout Button";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT).ToString() ) == 0 ) {
                heading = "Insert a field missing redirect";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT).ToString() ) == 0 ) {
                heading = "Insert an e-mail taken redirect";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT).ToString() ) == 0 ) {
                heading = "Insert a username taken redirect";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT).ToString() ) == 0 ) {
                heading = "Insert a redirect if the password fields do not match";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT).ToString() ) == 0 ) {
                heading = "Insert a redirect if the e-mail address has bad syntax";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT).ToString() ) == 0 ) {
                heading = "Insert a redirect explaining the e-mail verification process";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION).ToString() ) == 0 ) {
                heading = "Insert substitute text into the e-mail verification message";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT).ToString() ) == 0 ) {
                heading = "Insert a redirect prompting the user to log on after e-mail confirmation";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_DATE_DISPLAY_FIELD).ToString() ) == 0 ) {
                heading = "Insert a Date Display Database Field";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_DATE_EDIT_FIELD).ToString() ) == 0 ) {
                heading = "Insert Database Edit Date Field";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_DATE_ENTRY_FIELD).ToString() ) == 0 ) {
                heading = "Insert Database Enter Date Field";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_SEARCH_PHRASE).ToString() ) == 0 ) {
                heading = "Insert a Search Phrase";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_SEARCH_AND).ToString() ) == 0 ) {
                heading = "Insert a Search AND Clause";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_SEARCH_NOT).ToString() ) == 0 ) {
                heading = "Insert a Search NOT Clause";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_SEARCH_IN).ToString() ) == 0 ) {
                heading = "Insert Search In Datatable and Column";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_SEARCH_IN_CHECKBOX).ToString() ) == 0 ) {
                heading = "Insert a Checkbox for a Search In Datatable and Column";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_SEARCH_BUTTON).ToString() ) == 0 ) {
                heading = "Insert a Search Button";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_RETRIEVE_SEARCH_RESULTS).ToString() ) == 0 ) {
                heading = "Retrieve Search Results";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_REMOVE_DUPLICATE_HITS).ToString() ) == 0 ) {
                heading = "Remove Duplicate Hits";
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_TRANSPARENT_SPACER).ToString() ) == 0 ) {
                heading = "Display a Transparent Spacer";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_BRANCH_ON_CONDITION).ToString() ) == 0 ) {
                heading = "Branch on Condition of Database Contents";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_DB_BEGIN_DO_ON_CONDITION).ToString() ) == 0 ) {
                heading = "Begin Do Loop Based on Condition of Database Contents";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_BEGIN_IF_BLOCK).ToString() ) == 0 ) {
                heading = "Begin If Block Based on Value of a Variable";
            }

            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_XML_XSL_TRANSFORM).ToString() ) == 0 ) {
                heading = "XML/XSL Transform";
            }

            // The form posts to Default.aspx with the insertElement query and a #bookmark
            // fragment, under the base address held in c.sMyIPAddress. BeginHtmlForm opens what
            // ConcludeHtmlForm closes at the very end. Any early return after this point must
            // throw away the partial page, as the fill-in blank check does.
            BeginHtmlForm( "post", true, c.sMyIPAddress + "/Default.aspx?insertElement#bookmark", responseBodyArrayList );
            // The heading may be empty here for codes that have no heading test above; the call is
            // made regardless.
            AppendHtmlHeading ( heading, true, false, (int)2, userHash, responseBodyArrayList );
            // The title is fetched for the same itemID that the insert targets, so the author sees
            // which item the element will join.
            string itemTitle = GetItemTitle( itemID, userHash, responseBodyArrayList );
            // Tags are stripped from the stored title before its hex codes are turned back into
            // characters. Characters produced by that conversion therefore never pass through
            // StripHtml.
            itemTitle = StripHtml( itemTitle );
            AppendHtmlHeading ( ConvertHtmlHexCodesToChars( itemTitle, false ), true, true, (int)0, userHash, responseBodyArrayList );
            // A transparent spacer separates the two headings from the field frame. The frame
            // opened next is closed by ConcludeHtmlGenericFieldFrame before the form itself is
            // closed, which keeps the two properly nested.
            AppendHtmlTransparentSpacer( 7, userHash, responseBodyArrayList );
            BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );

            // These supply the fixed values for the names an element type does not ask the author
            // about: "0" for Shuffle and empty for Feedback and Wrongback. Most element types
            // therefore still post all four shared names even when no control is shown for them.
            string shuffleString = "0", feedbackString = "", wrongbackString = "";
            // isSelected is cleared at the top of every loop pass and set only for the default
            // entry, so each menu preselects at most one value.
            bool isSelected = false;
            // bCloseItem only affects the wording of the final prompt. When true the prompt begins
            // "Then click the Insert button", and when false it begins "Click the Insert button".
            // The column, border, table, embedded-item and search-results branches set it false.
            bool bCloseItem = true;

            // Code 1, a text block: Text holds HTML-capable content. Shuffle is a radio pair where
            // "1" centers the text and "0" (preselected) left-justifies it. Feedback and Wrongback
            // are fixed empty.
            if ( parameterString.CompareTo( "1" ) == 0 ) {
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of text that will appear on screen to provide", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "content for this item.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 5, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want the text centered on the screen?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", false, "Center the text", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "0", true, "Left justify the text", responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "2" ) == 0 ) {
                // Code 2, an image: only its URL is authored, in Text. Shuffle is fixed at "0" and
                // Feedback and Wrongback are fixed empty.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the graphic that you want", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "to appear on screen with this item.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "3" ) == 0 ) {
                // Code 3, a left icon: the URL goes into Text. Wrongback becomes a visible type-1
                // field for alternate text instead of a fixed value, while Shuffle and Feedback
                // stay fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the icon that you want", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "to appear to the left of this item's next text block.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( null, 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "4" ) == 0 ) {
                // Code 4 posts exactly the same names and defaults as code 3. Only the placement
                // wording changes, so left versus right is known only from the echoed Parameter
                // code.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the icon that you want", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "to appear to the right of this item's next text block.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( null, 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "5" ) == 0 ) {
                // Code 5, the true/false answer: Text comes from a radio pair posting "True" or
                // "False". Neither button is preselected, so submitting without a choice sends no
                // Text value at all.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Specify the correct answer by clicking True or False.", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Text", "True", false, "True", responseBodyArrayList );
                AppendHtmlRadioButton( "Text", "False", false, "False", responseBodyArrayList );

                // In a diagnostic module the same two buttons still appear and still post a value.
                // Only an explanatory note is added, and the posted fields do not change.
                if ( moduleType == Utility.c.MODULE_TYPE_DIAGNOSTIC ) {
                    AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "(<i>Note:</i> Since you're editing this item for use in an assessment,", true, responseBodyArrayList );
                    AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "it doesn't matter whether you choose True or False here.)", true, responseBodyArrayList );
                }

                // Shuffle, Feedback and Wrongback are fixed for the true/false answer because
                // feedback for each answer is entered with codes 6 and 7 as separate elements.
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "6" ) == 0 ) {
                // Code 6: Text holds the feedback shown when the user answers True. The other
                // three names are fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "when the user answers True.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 5, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "7" ) == 0 ) {
                // Code 7 has the same layout as code 6. Only the prompt names the False answer,
                // and the code alone tells the two apart.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "when the user answers False.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 5, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "8" ) == 0 ) {
                // Code 8, the correct multiple-choice answer: Text is the choice shown in the list
                // and Feedback becomes a text area for the response to picking it. Shuffle stays
                // "0" and Wrongback empty.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the correct answer that will appear on screen in the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "list of choices to this multiple choice item.  This may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "9" ) == 0 ) {
                // Code 9 posts the same names as code 8. Whether a choice is the correct answer or
                // a distractor is carried only by the Parameter code echoed at the end of the
                // form.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the distractor (<i>i.e.,</i> incorrect answer) that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in the list of choices to this multiple choice item.  This may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "11" ) == 0 ) {
                // The existing-blank check runs before any code 11 field is written, so a refused
                // request leaves no partial controls behind.
                bool hasBlank = doesItemHaveFillInBlank ( itemID, userHash, responseBodyArrayList );
                if ( hasBlank ) {
                    // Clear discards everything appended since the start of this method, including
                    // the opened form, heading and title. BeginHtmlFile, the menu bar and the
                    // banner then rebuild a full page around the message. The return skips the
                    // Insert button and closing calls, which is consistent only because the
                    // unfinished form was removed from the buffer.
                    responseBodyArrayList.Clear();
                    BeginHtmlFile( responseBodyArrayList, true, userHash );
                    AppendHtmlMenuBar( userHash, 1, responseBodyArrayList );
		            AppendHtmlBanner( userHash, 1, responseBodyArrayList );
                    AppendHtmlTotalFeedbackMessage ( "Question Blank Already Exists", "This item already has a question blank.", "You can only have one blank in a fill-in question.", "Use your browser's Back button to go back to the question", "editor screen, where you can delete the existing blank.", userHash, responseBodyArrayList );
                    return;
                }
                // When no blank exists, Text holds any text that follows the blank on the same
                // line, and Shuffle carries the blank's length.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want any text to follow the answer blank without beginning a new", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "paragraph, enter it here.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 5, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to tell how long you want the blank to be.", true, responseBodyArrayList );
                // The blank-length menu offers values 1 to 60 with 12 preselected, so an untouched
                // menu posts Shuffle=12.
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 60; index++ ) {
                    // Only the value 1 keeps a singular label: index 1 gives "1 character" and
                    // index 2 gives "2 characters".
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 12 )
                        isSelected = true;
                    // Each option posts the bare number as its value, while the label adds the
                    // unit. The handler therefore receives "12", not "12 characters".
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                // Feedback and Wrongback are fixed for the blank; answer feedback is authored with
                // codes 12 to 14.
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "12" ) == 0 ) {
                // Code 12, an accepted fill-in answer: Text is the answer. Shuffle is "1" for
                // ignore case (preselected) or "2" for exact capitalization. Feedback is the
                // response shown when this answer is typed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter an answer that will be judged correct if the student enters it.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is the answer case-sensitive, meaning that the student's capitalization must match this answer's exactly?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Ignore case", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Capitalization must match", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "13" ) == 0 ) {
                // Code 13 posts the same names and defaults as code 12. Whether the answer counts
                // as right or wrong is carried only by the Parameter code.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter an answer that will be judged wrong if the student enters it.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is the answer case-sensitive, meaning that the student's capitalization must match this answer's exactly?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Ignore case", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Capitalization must match", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "14" ) == 0 ) {
                // Code 14 asks only for catch-all feedback. Text is fixed to a single space and
                // Shuffle to "0", and both pass false as the final argument, where most fixed
                // fields here pass true.
                AppendHtmlField( null, 3, "Text", " ", 0, 0, false, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback users will see if they", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type an unexpected answer in response to this question.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "16" ) == 0 ) {
                // Code 16: Text is fixed to a single space, Shuffle carries the box width and
                // Feedback the box height, both chosen from menus.
                AppendHtmlField( null, 3, "Text", " ", 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to tell how wide you want the answer box to be.", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                // The width menu starts at 20, so 53 values from 20 to 72 are offered and 50 is
                // preselected. Because index never falls below 20, every label here is plural.
                for ( index = 20; index <= 72; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 50 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to tell how long you want the answer box to be.", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Feedback", 1, responseBodyArrayList );
                // The height menu offers 1 to 40 lines with 4 preselected; "1 line" is the only
                // singular label.
                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " line";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 4 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                // Wrongback stays fixed and empty, since a short-answer box has no separate
                // wrong-answer text.
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "18" ) == 0 ) {
                // Code 18, a phrase required anywhere: Text is the phrase and Shuffle the case
                // rule ("1" ignore, preselected; "2" match). Feedback is shown when the phrase is
                // present and Wrongback when it is missing, and both are visible text areas.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that must appear anywhere in the answer.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Ignore case", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Capitalization must match", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user fails to enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback", 3, 70, null, true, false, userHash, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "19" ) == 0 ) {
                // Code 19 posts the same names and meanings as code 18. Only the prompt changes
                // from anywhere to exactly here.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that must appear exactly here in the answer.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Ignore case", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Capitalization must match", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user fails to enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback", 3, 70, null, true, false, userHash, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "20" ) == 0 ) {
                // Code 20, a forbidden phrase: the meaning of the two feedback areas is reversed
                // compared with 18 and 19. Feedback is shown when the phrase is absent and
                // Wrongback when the user enters it.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that's forbidden to appear anywhere in the answer.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Ignore case", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Capitalization must match", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user does not enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback", 3, 70, null, true, false, userHash, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "21" ) == 0 ) {
                // Code 21 repeats code 20's layout and meanings. The only difference is the
                // exactly-here wording.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that's forbidden to appear exactly here in the answer.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Ignore case", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Capitalization must match", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user does not enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback", 3, 70, null, true, false, userHash, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "22" ) == 0 ) {
                // Code 22, the slider: Text is the left-end label and Feedback the right-end
                // label. Shuffle is fixed at "0" (with false as its final argument) and Wrongback
                // is fixed empty.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear at the left end of the slider:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 2, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear at the right end of the slider:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 2, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "23" ) == 0 ) {
                // Code 23, a slider notch: Text is fixed to a single space and Shuffle is "1" for
                // correct or "2" for incorrect. Neither is preselected, so an unanswered choice
                // posts no Shuffle value.
                AppendHtmlField( null, 3, "Text", " ", 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the user clicks this notch, is it considered to be correct or incorrect?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", false, "Correct", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Incorrect", responseBodyArrayList );

                // The diagnostic note is only text; the notch still posts whichever judgment was
                // clicked.
                if ( moduleType == Utility.c.MODULE_TYPE_DIAGNOSTIC ) {
                    AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "(<i>Note:</i> Since you're editing this item for use in an assessment,", true, responseBodyArrayList );
                    AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "it doesn't matter whether you choose Correct or Incorrect here.)", true, responseBodyArrayList );
                }

                // Feedback is the notch's response text and Wrongback its alternate text, so every
                // notch carries its own accessibility label.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if the user clicks this notch.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( null, 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "30" ) == 0 ) {
                // Code 30, the image-map picture: Text is the image URL and Shuffle is "1"
                // centered (preselected) or "2" not centered. Feedback is fixed empty and
                // Wrongback holds alternate text.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the image that you want", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "to appear on screen as the picture for this image map.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want the image to be centered?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Centered", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Not centered", responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( null, 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "31" ) == 0 ) {
                // Code 31, a correct hot area: the author types comma-separated numbers into Text.
                // The instructions ask for four values for a rectangle (10,0,30,20), three for a
                // circle (10,10,5) or X,Y pairs for a polygon, and the text is posted exactly as
                // typed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the comma-delimited coordinates of the correct answer in the order of", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "leftX,topY,rightX,bottomY for a rectangle, such as:  10,0,30,20", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "centerX,centerY,radius for a circle, such as:  10,10,5", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "or X1,Y1,X2,Y2,X3,Y3... for a polygon, such as:  5,5,10,10,15,5,10,0,5,5", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                // Shuffle is fixed at "0" for hot areas. Feedback holds the response for clicking
                // the area and Wrongback its alternate text.
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( null, 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "32" ) == 0 ) {
                // Code 32 posts the same names as code 31. Whether the area is correct or a
                // distractor is known only from the Parameter code.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the comma-delimited coordinates of the distractor in the order of", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "leftX,topY,rightX,bottomY for a rectangle, such as:  10,0,30,20", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "centerX,centerY,radius for a circle, such as:  10,10,5", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "or X1,Y1,X2,Y2,X3,Y3... for a polygon, such as:  5,5,10,10,15,5,10,0,5,5", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 6, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( null, 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "33" ) == 0 ) {
                // Code 33, an unjudged link area: Text holds the coordinates and Feedback a plain
                // URL, and Wrongback is an event-link menu. The author may fill both the URL box
                // and the menu, and both are posted.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the comma-delimited coordinates of the hyperlink in the order of", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "leftX,topY,rightX,bottomY for a rectangle, such as:  10,0,30,20", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "centerX,centerY,radius for a circle, such as:  10,10,5", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "or X1,Y1,X2,Y2,X3,Y3... for a polygon, such as:  5,5,10,10,15,5,10,0,5,5", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the link that you want", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "this hyperlink to trigger when the user chooses it.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 1, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want this hyperlink to trigger a Serf event or object,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "select the object from the following menu:", true, responseBodyArrayList );
                // The event-link menu is built for the current eventID and takes the name
                // Wrongback. That is why the alternate text below moves to Wrongback2.
                AppendHtmlDropDownSerfEventLinkMenu( "Wrongback", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Wrongback2", null, (int)60, (int)120, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "34" ) == 0 ) {
                // Code 34, an image link: Text is the image URL and Shuffle is "1" to end the line
                // (preselected) or "2". Feedback is a web URL, Wrongback an event-link menu,
                // Wrongback3 an alternate graphic, Wrongback2 the alternate text, and Wrongback4
                // the new-window choice ("2", no, preselected).
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the image that you want to appear on screen.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Should this image end the line it's on?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "No", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want this image to trigger an object on the Web,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "enter the URL (Web address) of the object you want", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "this image to trigger when the user chooses it.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 1, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want this image to trigger a Serf event or object,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "select the object from the following menu:", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu( "Wrongback", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You may set an alternate graphic to display if this object is selected:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback3", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Wrongback2", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Should this link launch in a separate window?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback4", "1", false, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback4", "2", true, "No", responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "35" ) == 0 ) {
                // Code 35, a text link: Text is the text and Shuffle the end-of-line choice, where
                // "2" (no) is preselected, the reverse of code 34's default. Wrongback2 and
                // Wrongback3 are the space-before and space-after choices, both "1" by default,
                // and Wrongback6 is an optional label-target ID.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the text that you want to appear on screen.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 3, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Should this text end the line it's on?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", false, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", true, "No", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want blank space to appear before this text?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback2", "1", true, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback2", "2", false, "No", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want a blank space at the end?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback3", "1", true, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback3", "2", false, "No", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want this text to be contained inside an HTML label tag,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "enter the ID of the form element for which this text is a label.", true, responseBodyArrayList );
                AppendHtmlField( "ID", 1, "Wrongback6", "", (int)30, (int)50, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want this text to trigger an object on the Web,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "enter the URL (Web address) of the object you want", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "this text to trigger when the user chooses it.", true, responseBodyArrayList );
                // Feedback is the web URL and Wrongback the event-link menu, as in code 34. In
                // this branch, though, Wrongback4 holds a style class and Wrongback5 the
                // new-window choice, so the submit handler must read these extra names according
                // to the code.
                AppendHtmlTextArea( "Feedback", 2, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want this text to trigger a Serf event or object,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "select the object from the following menu:", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu( "Wrongback", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the hyperlink's style class if you want this hyperlink to inherit styles from a style sheet.", true, responseBodyArrayList );
                AppendHtmlField( "Hyperlink Style Class", 1, "Wrongback4", "", (int)30, (int)50, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Should this link launch in a separate window?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback5", "1", false, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback5", "2", true, "No", responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "36" ) == 0 ) {
                // Code 36, a new column: Text is "1" alongside (preselected) or "2" new row.
                // Shuffle is the vertical alignment (1 top, 2 middle preselected, 3 bottom) and
                // Feedback the horizontal alignment (1 left, 2 center preselected, 3 right).
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Should this column appear alongside the previous column,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "or should it begin a new row?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Text", "1", true, "Alongside", responseBodyArrayList );
                AppendHtmlRadioButton( "Text", "2", false, "Begin a New Row", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How should the content of this column align vertically?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", false, "Top", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", true, "Middle", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "3", false, "Bottom", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How should the content of this column align horizontally?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Feedback", "1", false, "Left justify", responseBodyArrayList );
                AppendHtmlRadioButton( "Feedback", "2", true, "Center", responseBodyArrayList );
                AppendHtmlRadioButton( "Feedback", "3", false, "Right justify", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What color should the background be?", true, responseBodyArrayList );
                // The background menu starts at FFFFFF. Wrongback2 takes a width as a pixel count,
                // a percent, or blank to float, and Wrongback3 takes a style class.
                AppendHtmlDropDownColorChoiceMenu( "Wrongback", "Default Background Color", "FFFFFF", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column width? Enter a number (of pixels), a percent, or leave this blank to float the column.", true, responseBodyArrayList );
                AppendHtmlField ( "Column Width", 1, "Wrongback2", "", (int)10, (int)50, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the style class if you want this column to inherit styles from a style sheet.", true, responseBodyArrayList );
                AppendHtmlField ( "Style Class", 1, "Wrongback3", "", (int)30, (int)50, false, responseBodyArrayList );
                // Clearing bCloseItem only switches the closing prompt to "Click the Insert
                // button"; the form itself is unchanged.
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "37" ) == 0 ) {
                // Code 37, a border setting: three menus each offer 0 to 40 pixels with 1
                // preselected. Text carries the thickness, Shuffle the spacing between cells and
                // Feedback the padding inside cells.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a border element any time you want to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "change the border parameters of subsequent elements that have borders.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How thick should the border be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                // The thickness menu has 41 entries. Its labels read "1 pixel" and "2 pixels", and
                // a value of 0 keeps the singular word because only values above 1 are pluralized.
                for ( index = 0; index <= 40; index++ ) {
                    indexString = "" + index + " pixel";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 1 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How much space (in pixels) should appear between the cells?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                // Cell spacing uses the same 0 to 40 range and default of 1 as the thickness menu,
                // but posts under Shuffle.
                for ( index = 0; index <= 40; index++ ) {
                    indexString = "" + index + " pixel";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 1 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How much blank border space (in pixels) should appear inside the cells?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Feedback", 1, responseBodyArrayList );
                // Cell padding repeats the same range and default, posting under Feedback.
                // Wrongback stays fixed below.
                for ( index = 0; index <= 40; index++ ) {
                    indexString = "" + index + " pixel";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 1 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "38" ) == 0 ) {
                // Code 38, text colors: Text is the background color menu and Wrongback the
                // foreground color menu, and both start with an empty value rather than FFFFFF.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a text color element any time you want to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "change the colors of subsequent elements that have colors.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What color should the background be?", true, responseBodyArrayList );
                AppendHtmlDropDownColorChoiceMenu( "Text", "Default Background Color", "", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What color should the text be?", true, responseBodyArrayList );
                AppendHtmlDropDownColorChoiceMenu( "Wrongback", "Default Foreground Color", "", responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", "", (int)0, (int)0, true, responseBodyArrayList );
                // Shuffle is fixed at "-1" here instead of the usual "0"; several database and
                // search elements below post the same "-1".
                AppendHtmlField( null, 3, "Shuffle", "-1", (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "39" ) == 0 ) {
                // Code 39, a table: Text is the width, Shuffle is "1" centered (preselected) or
                // "2", Feedback is the equal-column count, Wrongback the background color (FFFFFF)
                // and Wrongback2 a style class.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The table element lets you begin a table, which is a design", true, responseBodyArrayList );
                // This sentence is the only use of sItemCategory. If the item's category matched
                // no test above, the sentence ends with an empty label.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "element that that controls the layout of the " + sItemCategory + ".", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How wide should the table be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                // "0" (Autosize) is the only preselected width, so an untouched menu posts Text=0.
                AppendHtmlDropdownMenu( "0", "Autosize", true, responseBodyArrayList );
                // 979 pixel entries follow, covering 50 through 1028, and their values are bare
                // numbers such as "640".
                for ( index = 50; index <= 1028; index++ ) {
                    indexString = "" + index + " pixels";
                    isSelected = false;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                // Then 91 percent entries follow, covering 10 through 100. Their values carry a
                // percent sign, so choosing 75 percent posts "75%". The handler must accept "0", a
                // bare number, or a number ending in %.
                for ( index = 10; index <= 100; index++ ) {
                    indexString = "" + index + " percent";
                    isSelected = false;
                    AppendHtmlDropdownMenu( index.ToString() + "%", indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Should the table be centered?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Centered", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Not centered", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want the table to have equally spaced columns,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "how many columns should there be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Feedback", 1, responseBodyArrayList );
                // "0" means columns are not forced equal and is preselected. Entries 1 to 40
                // follow, labeled "1 equal column", "2 equal columns" and so on.
                AppendHtmlDropdownMenu( "0", "Don't force equal columns", true, responseBodyArrayList );
                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " equal column";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What color should the table background be?", true, responseBodyArrayList );
                AppendHtmlDropDownColorChoiceMenu( "Wrongback", "Default Background Color", "FFFFFF", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the style class, if any?", true, responseBodyArrayList );
                AppendHtmlField( "Class", 1, "Wrongback2", "", (int)30, (int)40, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "40" ) == 0 ) {
                // Code 40, a customized control panel: the author either follows a link to create
                // a new item or picks an existing one. Shuffle places it instead of the default
                // panel ("1", preselected), above it ("2") or below it ("3").
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a customized control panel that can replace", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the default control panel that appears at the bottom of the screen.", true, responseBodyArrayList );
                // The create link joins the base address, "/Default.aspx?CreateItem" and six
                // encoded context values in a fixed order. With poolPosition 2, poolID 9, moduleID
                // 4, returnPosition 1, eventID 30 and syllabusID 6 the tail reads
                // "CreateItem2.9.4.1.30.6", and whatever reads that query needs the same order.
                string sHref = "<br>You can either <a href=\"" + Utility.c.sMyIPAddress + "/Default.aspx?CreateItem" + EncodeCreateItemQuery( poolPosition, poolID, moduleID, returnPosition, eventID, syllabusID ) + "\">create a new control panel</a>, or you can";
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sHref, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing control panel.", true, responseBodyArrayList );
                // The filter selects Category 24 items owned by the current user, by an instructor
                // listed in TeamTeaching for the selected course, or by an instructor listed in
                // Courses for that course. Both ids are ints, so they appear in the SQL text as
                // plain numbers.
                string sQuery = "Category = 24 and ((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";

                // The menu posts its choice as Text, built from the ItemIndex table using ItemID
                // and the filter above. "Menu of Control Panels" is passed together with the value
                // "0", and 60 is passed as a width-style limit.
                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "ItemIndex", "Menu of Control Panels", "0", "ItemID", sQuery, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this control panel appear?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Instead of the default control panel", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Above it", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "3", false, "Below it", responseBodyArrayList );
                AppendHtmlBreak ( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "42" ) == 0 ) {
                // Code 42, an embedded image map: the same create-or-choose pattern is used, but
                // the filter is Category 23 and Shuffle only offers centered ("1", preselected) or
                // not ("2").
                string sHref = "You can either <a href=\"" + Utility.c.sMyIPAddress + "/Default.aspx?CreateItem" + EncodeCreateItemQuery( poolPosition, poolID, moduleID, returnPosition, eventID, syllabusID ) + "\">create a new image map</a>, or you can";
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sHref, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing image map.", true, responseBodyArrayList );
                string sQuery = "Category = 23 and ((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";

                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "ItemIndex", "Menu of Image Maps", "0", "ItemID", sQuery, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Do you want the image map centered?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Centered", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Not centered", responseBodyArrayList );
                AppendHtmlBreak ( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "43" ) == 0 ) {
                // Code 43, a diagnostic weight: Text is one of this item's answer elements, chosen
                // from a menu started at "-1". Shuffle is the weight and Feedback the diagnosis it
                // affects.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "This diagnostic element lets you add or subtract weight from a diagnosis", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "depending on the answer given by the person taking a self-assessment.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>The following menu lists the answer elements for the current item.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the answer element you want to weight for a diagnosis.", true, responseBodyArrayList );
                AppendHtmlDropDownAnswerElementMenuForItem ( "Text", itemID, "-1", userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Scroll the weight menu up or down to set how much this element will add or subtract.", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                // The weight menu has 201 entries from -100 to 100. A negative value is relabeled
                // by multiplying it by -1, so -5 shows "Subtract 5" and 7 shows "Add 7".
                for ( index = -100; index <= 100; index++ ) {
                    if ( index < 0 )
                        indexString = "Subtract " + index * -1;
                    else
                        indexString = "Add " + index;
                    isSelected = false;
                    // Zero is relabeled "Weight" and preselected, so an untouched menu posts
                    // Shuffle=0, which adds nothing.
                    if ( index == 0 ) {
                        indexString = "Weight";
                        isSelected = true;
                    }
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Select the diagnosis that this weight will influence.", true, responseBodyArrayList );
                // Diagnoses are filtered only by owner, with no category term, because this menu
                // reads the Diagnoses table rather than ItemIndex.
                string sQuery = "((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";
                AppendHtmlDropdownMenuFedFromTable ( "Feedback", 1, "Diagnoses", "Select a Diagnosis", "0", "DiagnosisID", sQuery, "Diagnosis ", "DiagnosisID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "44" ) == 0 ) {
                // Code 44, a customized menu bar: same pattern as the control panel, with Category
                // 25 items and placement instead of (preselected), above or below the default bar.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a customized menu bar that can replace", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the default menu bar that appears at the top of the screen.", true, responseBodyArrayList );
                string sHref = "<br>You can either <a href=\"" + Utility.c.sMyIPAddress + "/Default.aspx?CreateItem" + EncodeCreateItemQuery( poolPosition, poolID, moduleID, returnPosition, eventID, syllabusID ) + "\">create a new menu bar</a>, or you can";
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sHref, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing menu bar.", true, responseBodyArrayList );
                string sQuery = "Category = 25 and ((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";

                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "ItemIndex", "Menu of Menu Bars", "0", "ItemID", sQuery, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this menu bar appear?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Instead of the default menu bar", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Above it", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "3", false, "Below it", responseBodyArrayList );
                AppendHtmlBreak ( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "45" ) == 0 ) {
                // Code 45, a customized banner: same pattern, filtered to Category 26 items.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a customized banner that can replace", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the default banner that appears near the top of the screen.", true, responseBodyArrayList );
                string sHref = "<br>You can either <a href=\"" + Utility.c.sMyIPAddress + "/Default.aspx?CreateItem" + EncodeCreateItemQuery( poolPosition, poolID, moduleID, returnPosition, eventID, syllabusID ) + "\">create a new banner</a>, or you can";
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sHref, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing banner.", true, responseBodyArrayList );
                string sQuery = "Category = 26 and ((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";

                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "ItemIndex", "Menu of Banners", "0", "ItemID", sQuery, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this banner appear?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Instead of the default banner", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Above it", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "3", false, "Below it", responseBodyArrayList );
                AppendHtmlBreak ( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "46" ) == 0 ) {
                // Code 46, a customized trailer: same pattern, filtered to Category 27 items.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a customized trailer that can replace", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the default trailer that appears at the bottom of the screen.", true, responseBodyArrayList );
                string sHref = "<br>You can either <a href=\"" + Utility.c.sMyIPAddress + "/Default.aspx?CreateItem" + EncodeCreateItemQuery( poolPosition, poolID, moduleID, returnPosition, eventID, syllabusID ) + "\">create a new trailer</a>, or you can";
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sHref, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing trailer.", true, responseBodyArrayList );
                string sQuery = "Category = 27 and ((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";

                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "ItemIndex", "Menu of Trailers", "0", "ItemID", sQuery, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this trailer appear?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Instead of the default trailer", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Above it", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "3", false, "Below it", responseBodyArrayList );
                AppendHtmlBreak ( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( Utility.c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT.ToString() ) == 0 ) {
                // Left sidebar: same create-or-choose pattern, with the category taken from
                // c.ITEM_LEFT_SIDEBAR rather than a literal.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a customized left sidebar that can replace", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the default left sidebar that appears at the left of the screen.", true, responseBodyArrayList );
                string sHref = "<br>You can either <a href=\"" + Utility.c.sMyIPAddress + "/Default.aspx?CreateItem" + EncodeCreateItemQuery( poolPosition, poolID, moduleID, returnPosition, eventID, syllabusID ) + "\">create a new left sidebar</a>, or you can";
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sHref, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing left sidebar.", true, responseBodyArrayList );

                // The constant's value is concatenated into the filter as text, so the menu lists
                // the same category that sItemCategory labels "left sidebar".
                string sQuery = "Category = " + Utility.c.ITEM_LEFT_SIDEBAR + " and ((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";

                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "ItemIndex", "Menu of Left Sidebars", "0", "ItemID", sQuery, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this left sidebar appear?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Instead of the default left sidebar", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Above it", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "3", false, "Below it", responseBodyArrayList );
                AppendHtmlBreak ( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( Utility.c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT.ToString() ) == 0 ) {
                // Right sidebar: identical to the left sidebar apart from wording and the use of
                // c.ITEM_RIGHT_SIDEBAR in the filter.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You can insert a customized right sidebar that can replace", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the default right sidebar that appears at the right of the screen.", true, responseBodyArrayList );
                string sHref = "<br>You can either <a href=\"" + Utility.c.sMyIPAddress + "/Default.aspx?CreateItem" + EncodeCreateItemQuery( poolPosition, poolID, moduleID, returnPosition, eventID, syllabusID ) + "\">create a new right sidebar</a>, or you can";
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sHref, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing right sidebar.", true, responseBodyArrayList );

                string sQuery = "Category = " + Utility.c.ITEM_RIGHT_SIDEBAR + " and ((OwnerID = " + userID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + "))";

                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "ItemIndex", "Menu of Right Sidebars", "0", "ItemID", sQuery, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this right sidebar appear?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "1", true, "Instead of the default right sidebar", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "2", false, "Above it", responseBodyArrayList );
                AppendHtmlRadioButton( "Shuffle", "3", false, "Below it", responseBodyArrayList );
                AppendHtmlBreak ( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                bCloseItem = false;
            }

            else if ( parameterString.CompareTo( "47" ) == 0 ) {
                // Code 47, a launch variable: Text is the name and Feedback the value. Shuffle is
                // fixed at "0" with false as its final argument, and Wrongback is fixed empty.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the value of the variable:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 3, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( "48" ) == 0 ) {
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the launch button:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What action do you want taken when the user clicks this button?", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 2, 70, "http://", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "49" ) == 0 ) {
                // Code 49: only the variable name is authored, and the box starts at
                // "ReturnAddress". The address itself is supplied when the element runs, per the
                // on-screen prompt.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the return address:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, "ReturnAddress", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "50" ) == 0 ) {
                // Code 50 names two variables, starting at "GradeReturnVariable" for the outgoing
                // name (Text) and "Grade" for the incoming grade (Feedback).
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the grade varname:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, "GradeReturnVariable", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will receive the grade:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 1, 50, "Grade", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "51" ) == 0 ) {
                // Code 51 follows code 50's layout, starting at "FeedbackReturnVariable" and
                // "Feedback".
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the feedback varname:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, "FeedbackReturnVariable", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will receive the feedback:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 1, 50, "Feedback", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "52" ) == 0 ) {
                // Code 52: only the variable name is asked for, and Feedback and Wrongback stay
                // fixed because the value comes from the user's Serfname, as the prompt states.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user's Serfname will be sent as the value of this variable.", true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "53" ) == 0 ) {
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the backpack variable to send:", true, responseBodyArrayList );
                // The dataset id is read as a string and replaced by "0" when absent, so the
                // filter becomes "DatasetID = 0" instead of ending in an empty comparison. A
                // non-string value under "Dataset" makes this cast throw.
                string databaseIDString = (string)userHash["Dataset"];
				if ( databaseIDString == null )
					databaseIDString = "0";
                // Text is chosen from the Variables table, posting VarID and labeled by VarName.
                // Feedback holds the outgoing variable name and starts empty.
                AppendHtmlDropdownMenuFedFromTable ( "Text", 1, "Variables", " ", "0", "VarID", "DatasetID = " + databaseIDString, "", "VarName", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the backpack value:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 1, 50, "", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "54" ) == 0 ) {
                // Code 54 has the same shape as code 52; the value sent is the user's first name.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user's first name will be sent as the value of this variable.", true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "55" ) == 0 ) {
                // Code 55 has the same shape as code 52; the value sent is the user's last name.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user's last name will be sent as the value of this variable.", true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( "56" ) == 0 ) {
                // Code 56 has the same shape as code 52; the value sent is the user's e-mail
                // address.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 1, 50, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user's e-mail address will be sent as the value of this variable.", true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_INPUT_FIELD).ToString() ) == 0 ) {
                // Input field: Text is the field's name, which the prompt says must be unique.
                // Shuffle is the display length (1 to 40, default 20), Feedback the maximum entry
                // (1 to 80, default 20) and Wrongback an optional prompt.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Each input field must have a unique name.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of this input field?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How long should the field be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Feedback", 1, responseBodyArrayList );
                // The maximum-entry menu goes to 80 while the display length stops at 40, so the
                // defaults of 20 and 20 can be changed independently.
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList );
                AppendHtmlField( "Prompt", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SQL_COMMAND).ToString() ) == 0 ) {
                // SQL command: Shuffle is the data source, chosen from DataSources, with "0"
                // passed alongside "Default Serf Database". Text is the SQL, with SerfUserID-style
                // symbols and ~FieldName~ references substituted later, per the instructions
                // shown.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source to which", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "you want to issue an SQL command?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList );
                AppendHtmlDropdownMenuFedFromTable ( "Shuffle", 1, "DataSources", "Default Serf Database", "0", "DataSourceID", "", "", "Title", "", "", "", "", "", "", "", "", (int)60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Type the SQL command in the box below. In this command, you may use", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "special symbols to include the values of Serf variables collected", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "during the registration process. Serf will replace these symbols by the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "values of the corresponding variables. The special symbols are:", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "SerfUserID, SerfFirstName, SerfLastName,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "SerfEmail, SerfUserName", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "ticket office, insert the name of the field surrounded by ~", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as ~MyDataField~, and replace <i>MyDataField</i> by the actual", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "name you gave the data field in this ticket office editor.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 12, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_REGISTER_BUTTON).ToString() ) == 0 ) {
                // Register button: Text is the label and Shuffle the roster new users join, with
                // "0" passed alongside "No roster right now." Feedback and Wrongback are fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the register button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Onto what roster should the newly registered user be placed?", true, responseBodyArrayList );
                string sQuery = "OwnerID = " + userID + " or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + userSelectedCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + userSelectedCourseID + ")";
                // When userType is below 3 the filter is emptied and the menu is built without the
                // owner restriction. At 3 or above it lists only rosters owned by the user, a
                // team-teaching instructor or the course's instructor.
                if ( userType < 3 )
                    sQuery = "";
                AppendHtmlDropdownMenuFedFromTable ( "Shuffle", 1, "RosterIndex", "No roster right now.", "0", "RosterID", sQuery, "", "Title", "", "", "", "", "", "", "", "", (int)60, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_PASSWORD_FIELD).ToString() ) == 0 ) {
                // Password field: unlike the input field, the display length (1 to 40, default 20)
                // posts as Text and the maximum entry (1 to 80, default 20) as Shuffle, with the
                // prompt in Feedback.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The password field prompts the user for their secret password.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want there to be two password fields that must match", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in order for the password to be accepted, enter two of these fields.<br>", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How long should the password field be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList );
                AppendHtmlField( "Prompt", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_LOGON_NAME_FIELD).ToString() ) == 0 ) {
                // The logon-name field uses the password field's layout: length in Text, maximum
                // in Shuffle, prompt in Feedback, and Wrongback fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How long should the logon name field be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList );
                AppendHtmlField( "Prompt", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_FIRST_NAME_FIELD).ToString() ) == 0 ) {
                // The first-name field repeats that layout and those defaults.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How long should the first name field be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList );
                AppendHtmlField( "Prompt", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_LAST_NAME_FIELD).ToString() ) == 0 ) {
                // The last-name field repeats that layout and those defaults.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How long should the last name field be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );

                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList );
                AppendHtmlField( "Prompt", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_EMAIL_FIELD).ToString() ) == 0 ) {
                // The e-mail field repeats that layout and those defaults.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How long should the e-mail field be?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 40; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 20 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList );
                AppendHtmlField( "Prompt", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_ACTION_BUTTON).ToString() ) == 0 ) {
                // Database action button: Text is the label, Feedback the destination chosen from
                // the event-link menu, Wrongback a large text area listing fields to send, and
                // Shuffle fixed at "0".
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the database action button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent after clicking this button?", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Feedback", "Serf Object Menu", null, eventID, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the current record in a sequence of records,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the keyword <i>this</i> in the form of this.MySelectorTable.MySelectorField.", true, responseBodyArrayList );

                if ( wrongbackString.StartsWith( "~~file~~" ) ) {
                    wrongbackString = GetSegmentsFromLongStringIntoString( wrongbackString.Substring( 8 ), false, userHash, responseBodyArrayList );
                    wrongbackString = ConvertHtmlHexCodesToChars( wrongbackString, false );
                }

                AppendHtmlTextArea( "Wrongback", 12, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_DISPLAY_FIELD).ToString() ) == 0 ) {
                // Display database field: Wrongback is the table and Text the column. Wrongback2
                // and Wrongback3 add space before and after ("1", yes, preselected for both), and
                // Shuffle and Feedback stay fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this field exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the field you want to display from that table?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want blank space to appear before this text?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback2", "1", true, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback2", "2", false, "No", responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want a blank space at the end?", true, responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback3", "1", true, "Yes", responseBodyArrayList );
                AppendHtmlRadioButton( "Wrongback3", "2", false, "No", responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_DISPLAY_FIELD_AS_URL).ToString() ) == 0 ) {
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this field exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the field you want to display from that table?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the prefix (such as http://) you want prepended", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if it is not present already? (Leave this blank", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "if you do not want a prefix automatically prepended.)", true, responseBodyArrayList );
                AppendHtmlField( "Prefix", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_EDIT_FIELD).ToString() ) == 0 ) {
                // Database edit field: Text is the column and Wrongback the table. Feedback is the
                // box height and Shuffle the box width.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field you want the user to edit?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's edit box?", true, responseBodyArrayList );

                // The defaults are set here, just before the menus, so the height menu preselects
                // 1 row and the width menu 20 characters.
                rowIndex = 1;
                colIndex = 20;

                BeginHtmlDropdownMenu( "Feedback", 1, responseBodyArrayList );
                // The height menu offers 1 to 80 rows and the width menu below offers 1 to 160
                // characters; only the entry equal to rowIndex or colIndex is preselected.
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " row";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == rowIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 160; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == colIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_QUEUE_SQL).ToString() ) == 0 ) {
                // Queued SQL: Shuffle is the data source and Text the SQL with ~Table.Field~
                // references. Feedback optionally lists fields that must hold values before the
                // command is issued, and Wrongback is fixed with a null value.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source to which", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "you want to issue an SQL command?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList );
                AppendHtmlDropdownMenuFedFromTable ( "Shuffle", 1, "DataSources", "Default Serf Database", "0", "DataSourceID", "", "", "Title", "", "", "", "", "", "", "", "", (int)60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Type the SQL command in the box below. In this command, you may use", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "special symbols to include the values of Serf variables associated", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "with the current user's ID. Serf will replace these symbols by the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "values of the corresponding variables. The special symbols are:", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "SerfUserID, SerfFirstName, SerfLastName,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "SerfEmail, SerfUserName", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "surrounded by ~, such as ~MyDataTable.MyDataField~,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in the form of ~MySourceTable.MySelectorTable.MySelectorField~.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To modify the current record in a sequence of records,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "insert this command prior to the end sequence element, and end the command with a where clause", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "using the keyword <i>this</i> in the form of ~this.MySelectorTable.MySelectorField~.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 12, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want this command issued only if certain fields contain values,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "list the fields in the box below, separating the fields by one or more spaces.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To require that two fields not be empty, for example, type them in the form of:", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "~MyDataTable.MyDataField~ ~MyDataTable.MyOtherDataField~", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 2, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", null, (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_RETRIEVE_RECORD).ToString() ) == 0 ) {
                // Retrieve record: Shuffle is the data source and Text the SELECT. Feedback names
                // the temporary table that later elements use to reach the record, and Wrongback
                // stays fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source from which", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "you want to retrieve the data?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList );
                AppendHtmlDropdownMenuFedFromTable ( "Shuffle", 1, "DataSources", "Default Serf Database", "0", "DataSourceID", "", "", "Title", "", "", "", "", "", "", "", "", (int)60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Type the SQL command in the box below. In this command, you may use", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "special symbols to include the values of Serf variables associated", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "with the current user's ID. Serf will replace these symbols by the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "values of the corresponding variables. The special symbols are:", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "SerfUserID, SerfFirstName, SerfLastName,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "SerfEmail, SerfUserName", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the field surrounded by ~", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as ~MyDataField~, and replace <i>MyDataField</i> by the actual", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "name you gave the data field in this database viewer editor.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a field passed as part of a branch,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "follow the table name by a period and the column name,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in the form of ~TableName.ColumnName~", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the branch variable appears in the midst of a sequence,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the keyword this followed by a period, the table name, and the column name,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in the form of ~this.TableName.ColumnName~", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 4, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the temporary datatable in which you want this record stored?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You will use this temporary table name to retrieve the record.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "It is easiest to use the name of the table from which you are selecting the data,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "but you can call it anything you want.", true, responseBodyArrayList );
                AppendHtmlField( "Table Name", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_DISPLAY_MENU).ToString() ) == 0 ) {
                // Database menu: Text is the source table and Shuffle how many choices show at
                // once. Wrongback3 is single ("0", preselected) or multiple ("1") selection,
                // Feedback and Wrongback are the selector table and column, Wrongback2 is the
                // preselection filter and Wrongback4 the display pattern.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table that contains the contents of the menu items?", true, responseBodyArrayList );
                AppendHtmlField( "Menu Table", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How many choices should appear on the menu at once?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                // The count menu runs from 0 to 40 with 1 preselected. 0 is relabeled "All choices
                // in checkboxes", 1 stays "1 choice" and larger values read "2 choices" and so on.
                for ( index = 0; index <= 40; index++ ) {
                    indexString = "" + index + " choice";
                    if ( index == 0 )
                        indexString = "All choices in checkboxes";
                    else if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 1 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is the user permitted to make multiple selections?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Wrongback3", 1, responseBodyArrayList );
                AppendHtmlDropdownMenu( "0", "Single Selection", true, responseBodyArrayList );
                AppendHtmlDropdownMenu( "1", "Multiple Selection", false, responseBodyArrayList );
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table that contains the selector value?", true, responseBodyArrayList );
                AppendHtmlField( "Selector Table", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the selector data column?", true, responseBodyArrayList );
                AppendHtmlField( "Selector Field", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the filter that determines which selector gets preselected? To call", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "upon the current record in a sequence, user the keyword <i>this</i> in the form of", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "~this.MySourceTable.MySourceField~", true, responseBodyArrayList );
                AppendHtmlField( "Filter", 1, "Wrongback2", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the display string that should appear for each item on the menu?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Refer to table.field values inside tildes in the form of ~MySourceTable.MySourceField~", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and include any punctuation or other words outside the tildes.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Leave this blank if you simply want the value in the first data column to display.", true, responseBodyArrayList );
                AppendHtmlField( "Display", 1, "Wrongback4", null, (int)60, (int)120, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_ENTRY_FIELD).ToString() ) == 0 ) {
                // Database entry field: column, table, height and width work as in the edit field,
                // with the same 1-row by 20-character defaults. Wrongback2 adds a seed value
                // written as Table.Column.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field you want the user to enter?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList );

                rowIndex = 1;
                colIndex = 20;

                BeginHtmlDropdownMenu( "Feedback", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " row";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == rowIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 160; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == colIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want to seed the input field with some value from a data table,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the seed field in the blank below. Use dot notation to refer to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "values retrieved from SQL commands issued earlier in this item.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Follow the data table by the column name, as in MyDataTable.MyColumnName", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback2", 2, 70, null, true, false, userHash, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_BEGIN_SEQUENCER).ToString() ) == 0 ) {
                // Begin sequencer: Shuffle is how many records show at once (1 to 80, default 10).
                // Wrongback lists fields that must be non-empty for a record to show, Feedback
                // names a table whose records are all shown, and Text is fixed at "-1".
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How many records should be displayed at once?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );

                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " record";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == 10 )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want to display a record only if certain fields contain values,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "list the fields in the box below, separating the fields by one or more spaces.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To require that two fields not be empty, for example, type them in the form of:", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "~MyDataTable.MyDataField~ ~MyDataTable.MyOtherDataField", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback", 2, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want to display all of the records from a certain table, enter the name", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "of the table that contains the number of records you want displayed at once.", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Text", "-1", (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON).ToString() ) == 0 ) {
                // Next button: Text is the label. Feedback optionally names the table whose
                // exhausted data disables the button, and Shuffle and Wrongback stay fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the data sequencer's next button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want the next button to be disabled when there is no more data,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "enter the name of the table from which that data is being read.", true, responseBodyArrayList );
                AppendHtmlField( "Table", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON).ToString() ) == 0 ) {
                // Previous button: same names as the next button; only the wording differs.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the data sequencer's previous button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want the previous button to be disabled when there is no previous data,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "enter the name of the table from which that data is being read.", true, responseBodyArrayList );
                AppendHtmlField( "Table", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON).ToString() ) == 0 ) {
                // Update button: same layout as the database action button, with the label in
                // Text, destination in Feedback, fields to send in Wrongback and Shuffle fixed at
                // "0".
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the data sequencer's update button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent after clicking this button?", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Feedback", "Serf Object Menu", null, eventID, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the current record in a sequence of records,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the keyword <i>this</i> in the form of this.MySelectorTable.MySelectorField.", true, responseBodyArrayList );

                if ( wrongbackString.StartsWith( "~~file~~" ) ) {
                    wrongbackString = GetSegmentsFromLongStringIntoString ( wrongbackString.Substring( 8 ), false, userHash, responseBodyArrayList );
                    wrongbackString = ConvertHtmlHexCodesToChars( wrongbackString, false );
                }

                AppendHtmlTextArea( "Wrongback", 12, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_AJAX_GRADED_LAUNCH_BUTTON).ToString() ) == 0 ) {
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the ajax graded launch button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What link should trigger when the user clicks this button?", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 2, 70, "http://", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_LOGOUT_FORM_BUTTON).ToString() ) == 0 ) {
                // Logout button: Text is the label and Shuffle the course to switch into, chosen
                // from Courses with no filter, and "0" is passed alongside "No course right now."
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the logout button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Into what course should the user be switched when logging off?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Note: If the user does not have access to this course, the user's default course will appear.", true, responseBodyArrayList );
                AppendHtmlDropdownMenuFedFromTable ( "Shuffle", 1, "Courses", "No course right now.", "0", "CourseID", "", "", "Title", "", "", "", "", "", "", "", "", (int)60, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_LOGON_FORM_BUTTON).ToString() ) == 0 ) {
                // Logon button: Text is the label, Shuffle the course and Feedback the event-link
                // menu for where a failed logon goes. Wrongback alone stays fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the logon button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Into what course should the user be switched when logging on?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Note: If the user does not have access to this course, the user's default course will appear.", true, responseBodyArrayList );
                AppendHtmlDropdownMenuFedFromTable ( "Shuffle", 1, "Courses", "No course right now.", "0", "CourseID", "", "", "Title", "", "", "", "", "", "", "", "", (int)60, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the logon fails, to what screen should the user be sent?", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Feedback", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( (Utility.c.ELEMENT_LOGON_FORM_PASSWORD_FIELD).ToString() ) == 0 ) {
                // Logon password field: the size menu covers 1 to 16 characters. Its default is
                // found by comparing the number's text with "16", so the last entry is
                // preselected.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the password field?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 16; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index.ToString().Equals("16") )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_LOGON_FORM_USER_NAME_FIELD).ToString() ) == 0 ) {
                // Logon user-name field: sizes run from 1 to 50, and "24" is preselected by the
                // same text comparison.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the user name field?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 50; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index.ToString().Equals("24") )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT).ToString() ) == 0 ) {
                // Field-missing redirect: Text is an event-link menu with an empty starting value
                // and the other three names are fixed. The six redirect elements that follow use
                // this same layout, apart from the during-verification element.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If a required field is missing, the user will receive an error message.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if a required field is missing.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Text", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT).ToString() ) == 0 ) {
                // E-mail-taken redirect: same layout, with only the explanation changed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the e-mail address is already in use, the user will receive an error message.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the e-mail address is already taken.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Text", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT).ToString() ) == 0 ) {
                // Username-taken redirect: same layout.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the user name is already in use, the user will receive an error message.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the user name is already taken.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Text", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT).ToString() ) == 0 ) {
                // Password-mismatch redirect: same layout.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the password fields do not patch, the user will receive an error message.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the password fields do not match.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Text", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );

            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT).ToString() ) == 0 ) {
                // Bad e-mail syntax redirect: same layout.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the e-mail address is malformed, the user will receive an error message.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the e-mail address is malformed.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Text", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT).ToString() ) == 0 ) {
                // Before-verification redirect: same layout, naming the screen shown after the
                // user clicks to register.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "When the user clicks to register, an e-mail message will be sent providing", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the user with a link to click in order to complete the registration process.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user will either see the default notice explaining this, or you can specify ", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the screen to which the user will be taken when the user clicks to register.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Text", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION).ToString() ) == 0 ) {
                // During-verification text: Text replaces the e-mail's introduction and Feedback
                // its conclusion, both as large text areas starting empty. Wrongback is the
                // subject line, Wrongback2 the sender address, and Shuffle stays fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "When Serf sends the user an e-mail message during the final stage of registration,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the message consists of three parts. First comes an introduction that concludes", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "by prompting the user to click the verification link, second comes the link", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "itself, and then comes a concluding message.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>To replace the introduction, type your substitution in the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "box below. Be sure to prompt the user to click the verification link.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Text", 12, 70, "", true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>To replace the conclusion, type your substitution in the box below.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 12, 70, "", true, false, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>You can also specify a customized subject for the mail message.", true, responseBodyArrayList );
                AppendHtmlField( "Subject", 1, "Wrongback", "", (int)30, (int)40, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>Finally, you can specify the e-mail address from which the message will be sent.", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Wrongback2", "", (int)60, (int)120, true, responseBodyArrayList );

                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT).ToString() ) == 0 ) {
                // After-verification redirect: same layout as the other redirects, naming the
                // screen shown once the e-mailed link is clicked.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "After the user receives the e-mail message and clicks the link to complete", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the registration process, the user will be served a screen prompting to log on.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The user will either see the default logon prompt, or you can specify ", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "the screen to which the user will be taken when the user clicks to register.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Text", "Serf Object Menu", "", eventID, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_DATE_DISPLAY_FIELD).ToString() ) == 0 ) {
                // Date display field: Wrongback is the table and Text the date column; Shuffle and
                // Feedback are fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this date field exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the date field you want to display from that table?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
            }
            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_DATE_EDIT_FIELD).ToString() ) == 0 ) {
                // Date edit field: same names as the date display field, with no size menus.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column name of the date field you want the user to edit?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_DATE_ENTRY_FIELD).ToString() ) == 0 ) {
                // Date entry field: column in Text and table in Wrongback, plus a Feedback text
                // area for a Table.Column seed value.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column name of the date field you want the user to enter?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want to seed the date input field with some value from a data table,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "type the seed field in the blank below. Use dot notation to refer to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "values retrieved from SQL commands issued earlier in this item.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Follow the data table by the column name, as in MyDataTable.MyColumnName", true, responseBodyArrayList );
                AppendHtmlTextArea( "Feedback", 2, 70, null, true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SEARCH_PHRASE).ToString() ) == 0 ) {
                // Search phrase: Text is the box height (1 to 80 rows, default 1) and Shuffle its
                // width (1 to 160 characters, default 20). Feedback and Wrongback are fixed with
                // null values.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "This element displays a field in which the user will type the search phrase.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList );

                rowIndex = 1;
                colIndex = 20;

                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " row";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == rowIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 160; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == colIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", null, (int)0, (int)0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", null, (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SEARCH_AND).ToString() ) == 0 ) {
                // Search AND: here Text is the box width (1 to 80, default 40) and Shuffle the
                // maximum entry (1 to 160, default 60), not rows and width as in the phrase
                // element.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "This element displays a field in which the user will type the AND word or phrase.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList );
                int currentColIndex = 40;
                int maxColIndex = 60;
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == currentColIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the maximum number of characters the user may enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 160; index++ ) {
                    // These labels add "max", so 60 shows "60 max characters" while still posting
                    // just "60".
                    indexString = "" + index + " max character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == maxColIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", null, (int)0, (int)0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", null, (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SEARCH_NOT).ToString() ) == 0 ) {
                // Search NOT: same layout and defaults as the AND element.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "This element displays a field in which the user will type the NOT word or phrase.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList );
                int currentColIndex = 40;
                int maxColIndex = 60;
                BeginHtmlDropdownMenu( "Text", 1, responseBodyArrayList );
                for ( index = 1; index <= 80; index++ ) {
                    indexString = "" + index + " character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == currentColIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );

                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the maximum number of characters the user may enter?", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                for ( index = 1; index <= 160; index++ ) {
                    indexString = "" + index + " max character";
                    if ( index > 1 )
                        indexString += "s";

                    isSelected = false;
                    if ( index == maxColIndex )
                        isSelected = true;
                    AppendHtmlDropdownMenu( index.ToString(), indexString, isSelected, responseBodyArrayList );
                }
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", null, (int)0, (int)0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", null, (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SEARCH_IN).ToString() ) == 0 ) {
                // Search-in: Text is the column and Wrongback the table. Wrongback2 and Wrongback3
                // are an optional foreign key and the table where it is the primary key, Shuffle
                // is the data source and Feedback is fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field to be searched?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want to search a relation, what is the column name of the foreign key?", true, responseBodyArrayList );
                AppendHtmlField( "Foreign Key", 1, "Wrongback2", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "In what data table is this the primary key?", true, responseBodyArrayList );
                AppendHtmlField( "Primary Table", 1, "Wrongback3", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source that contains these tables?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList );
                AppendHtmlDropdownMenuFedFromTable ( "Shuffle", 1, "DataSources", "Default Serf Database", "0", "DataSourceID", "", "", "Title", "", "", "", "", "", "", "", "", (int)60, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", null, (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SEARCH_IN_CHECKBOX).ToString() ) == 0 ) {
                // Search-in checkbox: Feedback is the checkbox label, Text the column and
                // Wrongback the table, with Shuffle fixed at "-1".
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the label you want to appear onscreen alongside the checkbox?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Feedback", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field to be searched?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", "-1", (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_SEARCH_BUTTON).ToString() ) == 0 ) {
                // Search button: Text is the label and Feedback the destination screen, which the
                // prompt says reads results from SerfSearchResults. Wrongback lists fields to
                // send, and Shuffle is fixed at "-1".
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the search button:", true, responseBodyArrayList );
                AppendHtmlField( "Label", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent after clicking this button?", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "This screen should contain a database viewer, to which the search results", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "will be available in a datatable called SerfSearchResults.", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Feedback", "Serf Object Menu", null, eventID, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the current record in a sequence of records,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "use the keyword <i>this</i> in the form of this.MySelectorTable.MySelectorField.", true, responseBodyArrayList );
                AppendHtmlTextArea( "Wrongback", 12, 70, "", true, false, userHash, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", "-1", (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_RETRIEVE_SEARCH_RESULTS).ToString() ) == 0 ) {
                // Retrieve search results: no values are authored. The flag is cleared before the
                // notes are written, and Text is fixed to the table name SerfSearchResults while
                // the other three names carry fixed blanks or "-1".
                bCloseItem = false;
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Search results are passed from the search processor in a table", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "from which you can retrieve the search results.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The default name of this table is SerfSearchResults.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>The position of this element is important because it initializes the results dataset", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "that contains the results of SQL commands on this page. Normally you make this be the", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "element in the item because it erases the results of any other SQL commands in the item.", true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Text", "SerfSearchResults", (int)0, (int)0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", "", (int)0, (int)0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", "-1", (int)0, (int)0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", "", (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_REMOVE_DUPLICATE_HITS).ToString() ) == 0 ) {
                // Remove duplicate hits: Text is the column that must be unique and Wrongback its
                // table; Shuffle is "-1" and Feedback empty.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field that must not be duplicated?", true, responseBodyArrayList );
                AppendHtmlField( "Name", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList );
                AppendHtmlField( "Data Table", 1, "Wrongback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", "-1", (int)0, (int)0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", "", (int)0, (int)0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_TRANSPARENT_SPACER).ToString() ) == 0 ) {
                // Transparent spacer: Text is the width and Shuffle the height, and both start at
                // "1" so an untouched form inserts a one-by-one spacer.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How wide do you want the transparent spacer to be?", true, responseBodyArrayList );
                AppendHtmlField( "Width", 1, "Text", "1", (int)5, (int)10, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "How high do you want the transparent spacer to be?", true, responseBodyArrayList );
                AppendHtmlField( "Height", 1, "Shuffle", "1", (int)5, (int)10, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_BRANCH_ON_CONDITION).ToString() ) == 0 ) {
                // Branch on condition: Text is the Table.Field tested and Shuffle the operator
                // ("1" equals, preselected; "2" not equal). Wrongback is the comparison value,
                // Feedback the destination screen and Wrongback2 any fields to send.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The fields below let you set the parameters for a conditional branch.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To refer to the value of fields in tables of the current dataset,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu, insert the name of the source table, selector table,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and selector field in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>What is the database table.field whose contents will be tested?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Text", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to set the comparison operator.", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                AppendHtmlDropdownMenu( "1", "Equals", true, responseBodyArrayList );
                AppendHtmlDropdownMenu( "2", "Not Equal", false, responseBodyArrayList );
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the value to be tested against?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent if this condition is met?", true, responseBodyArrayList );
                AppendHtmlDropDownSerfEventLinkMenu ( "Feedback", "Serf Object Menu", null, eventID, userHash, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Wrongback2", null, (int)60, (int)120, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_DB_BEGIN_DO_ON_CONDITION).ToString() ) == 0 ) {
                // Begin do-on-condition: same test fields as the branch element (Text, Shuffle,
                // Wrongback) without a destination, so Feedback stays fixed. The matching end
                // element is one of the codes inserted immediately near the top.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "This element begins a loop inside of which Serf will do things only if a certain condition is met.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To end the loop, you insert the end loop element at the point where you want conditional processing to stop.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The fields below let you set the parameters for this conditional do loop.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To refer to the value of fields in tables of the current dataset,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu, insert the name of the source table, selector table,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and selector field in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>What is the database table.field whose contents will be tested?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Text", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to set the comparison operator.", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                AppendHtmlDropdownMenu( "1", "Equals", true, responseBodyArrayList );
                AppendHtmlDropdownMenu( "2", "Not Equal", false, responseBodyArrayList );
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the value to be tested against?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_BEGIN_IF_BLOCK).ToString() ) == 0 ) {
                // Begin if block: same fields as the do-on-condition element. Text may also name a
                // system variable starting with $, per the instructions.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "This element begins an if block within which Serf will do things only if a certain condition is met.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To end the block, you insert the end if element at the point where you want conditional processing to stop.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "The fields below let you set the parameters for this conditional if block.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To refer to the value of fields in tables of the current dataset,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu, insert the name of the source table, selector table,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and selector field in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To test against the value of a system variable, begin the variable with the symbol $,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "as in $NumberOfCourses, which tells how many channels the user is on.", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<p>What is the name of the variable or the database table.field whose contents will be tested?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Text", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Use the menu to set the comparison operator.", true, responseBodyArrayList );
                BeginHtmlDropdownMenu( "Shuffle", 1, responseBodyArrayList );
                AppendHtmlDropdownMenu( "1", "Equals", true, responseBodyArrayList );
                AppendHtmlDropdownMenu( "2", "Not Equal", false, responseBodyArrayList );
                ConcludeHtmlDropdownMenu( responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the value to be tested against?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Wrongback", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Feedback", feedbackString, 0, 0, true, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_VARIABLE_ASSIGN_VALUE).ToString() ) == 0 ) {
                // Variable assignment: Text is the variable name and Feedback the value, which may
                // include ~Table.Field~ references. Shuffle and Wrongback are fixed with false as
                // their final argument.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the name of the variable to which you want to assign a value?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Text", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "What is the value you want assigned to this variable?", true, responseBodyArrayList );
                AppendHtmlField( "", 1, "Feedback", null, (int)60, (int)120, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To include the value of a field in a currently loaded dataset,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "surrounded by ~, such as ~MyDataTable.MyDataField~,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, false, responseBodyArrayList );
				AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, false, responseBodyArrayList );
            }

            else if ( parameterString.CompareTo( ( Utility.c.ELEMENT_XML_XSL_TRANSFORM ).ToString() ) == 0 ) {
                // XML/XSL transform: Text is the XML source and Feedback the XSLT source. Shuffle
                // and Wrongback stay fixed.
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the source of the XML to be transformed. If you do not prefix the source with a path,", true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Serf will first look for a dataset by that name before looking for the XML source as a file.", true, responseBodyArrayList );
                AppendHtmlField( "XML", 1, "Text", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Enter the source of the XSL Transformation:", true, responseBodyArrayList );
                AppendHtmlField( "XSLT", 1, "Feedback", null, (int)30, (int)40, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Shuffle", shuffleString, 0, 0, true, responseBodyArrayList );
                AppendHtmlField( null, 3, "Wrongback", wrongbackString, 0, 0, true, responseBodyArrayList );
            }

            // Every branch falls through to this shared ending, so the Insert prompt, button and
            // echo fields appear once, after the type-specific controls.
            string htmlString;
            if ( bCloseItem )
                htmlString = "Then click";
            else
                htmlString = "Click";
            // The prompt is built by prefixing "Then click" or "Click" to " the Insert button to
            // insert the element," depending on bCloseItem.
            htmlString += " the Insert button to insert the element,";
            AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, htmlString, true, responseBodyArrayList );
            AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList );
            // The Insert button sits inside the frame and form opened at the start, so it submits
            // the controls above together with the echo fields below.
            AppendHtmlSubmitButton ( "Insert", true, responseBodyArrayList );
            // The echo fields return the request context to the insert handler. Parameter, ItemID
            // and Position are non-empty by the check at the top, while the remaining six may
            // carry null values.
            AppendHtmlField( null, 3, "Parameter", parameterString, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "ItemID", itemID, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "Position", positionString, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "EventID", eventID, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "SyllabusID", syllabusID, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "PoolID", poolID, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "PoolPosition", poolPosition, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "ModuleID", moduleID, (int)0, (int)0, true, responseBodyArrayList );
            AppendHtmlField( null, 3, "ReturnPosition", returnPosition, (int)0, (int)0, true, responseBodyArrayList );
            // The frame closes before the form, the reverse of the order in which they were
            // opened.
            ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
            ConcludeHtmlForm( true, responseBodyArrayList );
            // The options block is written after the form is closed, so its controls are not part
            // of the posted insert request.
            AppendHtmlOptionsForUserTypeAndLevel ( true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
        }

        // Builds the dot-separated CreateItem query suffix with each part URL-encoded.
        private static string EncodeCreateItemQuery( params string[] parts ) {
            // The result array matches the input's length. HttpUtility.UrlEncode turns a space
            // into "+" and "&" into "%26", and returns null for a null part.
            string[] encoded = new string[ parts.Length ];
            for ( int i = 0; i < parts.Length; i++ )
                encoded[ i ] = HttpUtility.UrlEncode( parts[ i ] );
            // String.Join treats null elements as empty, so ("2", null, "4") gives "2..4" and an
            // empty argument list gives "". Six parts give five separating dots when no part
            // contains a dot of its own.
            return String.Join( ".", encoded );
        }
    }
}
