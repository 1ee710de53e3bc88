/*
 * Renders the edit form for one stored element of an item, with each control filled from the
 * element's saved values. The method splits the period-separated command in userHash into the
 * element's identifiers and looks up the item's category and module type. It then reads one Items
 * row, chosen by ItemID and Position, to get Parameter, Text, Shuffle, Feedback and Wrongback.
 * Parameter picks one branch of a long if/else chain, which appends prompts and controls to
 * responseBodyArrayList, mostly named Text, Shuffle, Feedback and Wrongback, with Wrongback2 and
 * up for parts packed inside Wrongback. Afterwards it adds an Edit or Continue button and fields
 * echoing the identifiers, then closes the frame and the form in reverse order of opening.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;

namespace Serf 
{
public partial class Item: Serf.Utility
{

// ***********************************************
public void displayEditElementForm (Hashtable userHash, ArrayList responseBodyArrayList)
	{
	// The four reads unbox or cast entries of userHash. Each of "ID", "Type" and "Course" must
	// hold a boxed int: a missing key yields null, which throws NullReferenceException when
	// unboxed to int, and a value of any other type throws InvalidCastException. received is the
	// raw command that is cut into identifiers below. itemID and courseID later feed the owner
	// filters of the menus filled from tables, and moduleType is read only by the register-button
	// branch.
	String received = (String)userHash["Command"];
	int itemID = (int)userHash["ID"];
	int moduleType = (int)userHash["Type"];
	int courseID = (int)userHash["Course"];
	// Despite the commaIndex names, the command is split on periods into eight pieces. For
	// example, if the text from index 11 onward is "42.3.7.9.5.2.8.1", the pieces are itemIDString
	// "42", positionString "3", eventIDString "7", syllabusIDString "9", poolIDString "5",
	// poolPositionString "2", moduleIDString "8" and returnPositionString "1". The first search
	// starts at index 0, so the first 11 characters must contain no period. If fewer than seven
	// periods follow them, IndexOf returns -1 and the next Substring throws
	// ArgumentOutOfRangeException.
	int commaIndex = received.IndexOf(".");
	// The first 11 characters are skipped, so the item ID runs from index 11 up to the first
	// period. Its length is commaIndex minus 11, which is 2 when the first period sits at index
	// 13. The leading "" concatenation adds nothing to the value.
	String itemIDString = "" + received.Substring(11, commaIndex-11);
	// Each later search starts one character past the previous period, and each piece is the span
	// strictly between two consecutive periods. Two adjacent periods therefore produce an empty
	// piece; for the item ID and position, TryParse later turns such a piece into 0.
	int commaIndex2 = received.IndexOf(".", commaIndex+1);
	String positionString = "" + received.Substring(commaIndex+1, commaIndex2-(commaIndex+1));
	int commaIndex3 = received.IndexOf(".", commaIndex2+1);
	String eventIDString = "" + received.Substring(commaIndex2+1, commaIndex3-(commaIndex2+1));
	int commaIndex4 = received.IndexOf(".", commaIndex3+1);
	String syllabusIDString = "" + received.Substring(commaIndex3+1, commaIndex4-(commaIndex3+1));
	int commaIndex5 = received.IndexOf(".", commaIndex4+1);
	String poolIDString = "" + received.Substring(commaIndex4+1, commaIndex5-(commaIndex4+1));
	int commaIndex6 = received.IndexOf(".", commaIndex5+1);
	String poolPositionString = "" + received.Substring(commaIndex5+1, commaIndex6-(commaIndex5+1));
	int commaIndex7 = received.IndexOf(".", commaIndex6+1);
	String moduleIDString = "" + received.Substring(commaIndex6+1, commaIndex7-(commaIndex6+1));
	// Everything after the seventh period becomes the return position, so any further periods stay
	// inside it. For example, "1.4" after the seventh period yields returnPositionString "1.4".
	String returnPositionString = "" + received.Substring(commaIndex7+1);
	// Six of the pieces are reassembled in a different order for the create-new links in the
	// layout branches: pool position, pool ID, module ID, return position, event ID, syllabus ID.
	// With the example above the result is "2.5.8.1.7.9". HtmlAttributeEncode escapes characters
	// such as quotes and ampersands, which matters because the result is placed inside a
	// double-quoted href attribute.
	String createItemArgs = HttpUtility.HtmlAttributeEncode (poolPositionString + "." + poolIDString 
		+ "." + moduleIDString + "." + returnPositionString + "." + 
		eventIDString + "." + syllabusIDString);
	// moduleType1 comes from the module named in the command, not from userHash["Type"]. Only the
	// true/false branch and the slider-notch branch read it; each adds a two-line note when it
	// equals c.MODULE_TYPE_DIAGNOSTIC.
	int moduleType1 = GetModuleType (moduleIDString, userHash, responseBodyArrayList);

	// The category decides only the wording of the page heading and, for the layout categories,
	// the noun in customObjectName1. Which controls appear is decided later by the element's own
	// Parameter, not by this category.
	int itemCategory = GetItemCategory (itemIDString, userHash);

	// Both strings stay empty unless a test below matches. customObjectName1 is read only by the
	// table branch, Parameter 39, where it completes an explanatory sentence.
	String customObjectName1 = "";
	String strPhraseItemOrFoundItem= "";

	// This chain maps category numbers to an article and noun for the heading, and the first
	// matching test wins. A category that matches none of the tests leaves the phrase empty, so
	// the heading built later reads "Edit  Element" with two spaces between the words.
	if (itemCategory == 13)
		{
		strPhraseItemOrFoundItem= "a True/false Question";
		}
	else if (itemCategory == 14)
		{
		strPhraseItemOrFoundItem= "a Multiple Choice Question";
		}
	else if (itemCategory == 15)
		{
		strPhraseItemOrFoundItem= "a Fill-In Question";
		}
	else if (itemCategory == 16)
		{
		strPhraseItemOrFoundItem= "a Short Answer Question";
		}
	else if (itemCategory == 17)
		{
		strPhraseItemOrFoundItem= "a Slider Question";
		}
	else if (itemCategory == 18)
		{
		strPhraseItemOrFoundItem= "an Expository Frame";
		}
	else if (itemCategory == 19)
		{
		strPhraseItemOrFoundItem= "an Examination";
		}
	else if (itemCategory == 20)
		{
		strPhraseItemOrFoundItem= "a Strand of Instruction";
		}
	else if (itemCategory == 23)
		{
		strPhraseItemOrFoundItem= "an Image Map";
		}
	else if (itemCategory == 24)
		{
		strPhraseItemOrFoundItem= "a Control Panel";
		// The layout categories also set customObjectName1, the lowercase noun the table branch
		// uses in its explanation.
		customObjectName1 = "control panel";
		}
	else if (itemCategory == 25)
		{
		strPhraseItemOrFoundItem= "a Menu Bar";
		customObjectName1 = "menu bar";
		}
	else if (itemCategory == 26)
		{
		strPhraseItemOrFoundItem= "a Banner";
		customObjectName1 = "banner";
		}
	else if (itemCategory == 27)
		{
		strPhraseItemOrFoundItem= "a Trailer";
		customObjectName1 = "trailer";
		}
	else if (itemCategory == c.ITEM_LEFT_SIDEBAR)
		{
		strPhraseItemOrFoundItem= "a Left Sidebar";
		customObjectName1 = "left sidebar";
		}
	else if (itemCategory == c.ITEM_RIGHT_SIDEBAR)
		{
		strPhraseItemOrFoundItem= "a Right Sidebar";
		customObjectName1 = "right sidebar";
		}
	else if (itemCategory == c.ITEM_LOGON_FORM)
		{
		strPhraseItemOrFoundItem= "a Logon Form";
		customObjectName1 = "logon form";
		}
	else if (itemCategory == c.ITEM_LOGOUT_FORM)
		{
		strPhraseItemOrFoundItem= "a Logon Form";
		customObjectName1 = "logon form";
		}
	else if (itemCategory == 28)
		{
		strPhraseItemOrFoundItem= "a Survey";
		}
	else if (itemCategory == 29)
		{
		strPhraseItemOrFoundItem= "a Self-assessment";
		}
	else if (itemCategory == 30)
		{
		strPhraseItemOrFoundItem= "a Custom Table";
		}
	else if (itemCategory == 31)
		{
		strPhraseItemOrFoundItem= "an Externally Scored Object";
		}
	else if (itemCategory == 32)
		{
		strPhraseItemOrFoundItem= "an Ungraded External Process";
		}
	else if (itemCategory == 33)
		{
		strPhraseItemOrFoundItem= "a Ticket Ofice";
		}
	else if (itemCategory == c.ITEM_DATABASE_VIEWER)
		{
		strPhraseItemOrFoundItem= "a Database Viewer";
		}
	else if (itemCategory == c.ITEM_SEARCH_FORM)
		{
		strPhraseItemOrFoundItem= "a Search Form";
		}

	// The row read below overwrites all five of these values. When the read fails the method
	// returns first, so these initial values never reach the form.
	int parameterInt = 0;
	String textString = "";
	int shuffleInt = -1;
	String feedbackString = "";
	String wrongbackString = "";	

	// When the text is not a valid Int32, TryParse leaves 0 in the out variable. A malformed item
	// ID or position therefore becomes 0, and the query looks for ItemID 0 or Position 0 instead
	// of failing.
	int itemIDNumber = 0;
	int positionNumber = 0;
	Int32.TryParse (itemIDString, out itemIDNumber);
	Int32.TryParse (positionString, out positionNumber);
	// The query selects every column of Items for one element, identified by the item together
	// with the element's position within it. Only the first row returned is read, so if several
	// rows share the pair, only one of them reaches the form.
	String sql = ("Select * from Items where ItemID = " + itemIDNumber 
		+ " and Position = " + positionNumber);
	// SubmitSqlExecuteReader is passed the statement, a true flag and userHash. The reader it
	// returns is read once and then closed on both paths below.
	SqlDataReader resultSet = SubmitSqlExecuteReader (sql, true, userHash);

	// When no row matches, a feedback message is appended and the method returns before
	// BeginHtmlForm. The response then contains no form, heading or buttons for this element.
	if (!resultSet.Read())
		{
		AppendHtmlTotalFeedbackMessage ("Element Not Found", 
			"The element was not found in the database.", "Please report this problem to your Serf administrator", "", "",
			userHash, responseBodyArrayList);
		if (resultSet != null)
			{resultSet.Close();}
		return;
		}
	// Parameter and Shuffle are unboxed directly to int, so both columns must hold non-null
	// integers; a DBNull in either would throw InvalidCastException. Parameter selects the branch
	// below and is also echoed back near the end of the form.
	parameterInt = (int)resultSet["Parameter"];
		// The three text columns are read with "as String", which turns DBNull into null. Null
		// then becomes "" and any other value is trimmed, so the branches can call StartsWith,
		// Equals and CompareTo on these strings without null checks.
		textString = resultSet["Text"] as String;
		if (textString != null)
			{textString = textString.Trim();}
		else {textString = "";}
		shuffleInt = (int)resultSet["Shuffle"];
		feedbackString = resultSet["Feedback"] as String;
		if (feedbackString != null)
			{feedbackString = feedbackString.Trim();}
		else {feedbackString = "";}
		wrongbackString = resultSet["Wrongback"] as String;
		if (wrongbackString != null)
			{wrongbackString = wrongbackString.Trim();}
		else {wrongbackString = "";}

	// Every value the form needs is now held in locals, so the reader is closed before any HTML is
	// produced.
	resultSet.Close();

	// Opens a post form whose action is the editElement address built on c.sMyIPAddress, with the
	// #bookmark fragment. ConcludeHtmlForm at the end of the method closes it, and every control
	// appended in between belongs to this form.
	BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?editElement#bookmark", responseBodyArrayList); 
	// The category phrase is wrapped into the heading text; for example, "a Banner" becomes "Edit
	// a Banner Element".
	strPhraseItemOrFoundItem= "Edit " + strPhraseItemOrFoundItem + " Element";
	AppendHtmlHeading (strPhraseItemOrFoundItem, true, false, 2, userHash, responseBodyArrayList);
	// First display the item title.
	String itemTitle = GetItemTitle (itemIDString, userHash, responseBodyArrayList);
	// The item title is fetched separately and stripped of HTML tags. Its hex codes are then
	// turned back into characters, and it is shown as a second heading below the first.
	itemTitle = StripHtml (itemTitle);
	AppendHtmlHeading (ConvertHtmlHexCodesToChars(itemTitle, false), true, true, 0, userHash, responseBodyArrayList);
	// A spacer of size 7 is added, then a generic field frame is opened to hold the controls. The
	// frame is closed by ConcludeHtmlGenericFieldFrame just before ConcludeHtmlForm, so the frame
	// sits inside the form.
	AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
	// Now get the rest of the element parameters.
	String sShuffleIntAsString = "";
	// A stored Shuffle of -1 means unset and becomes an empty string. Branches that compare
	// sShuffleIntAsString with "1", "2" or "3" then check no option, and any field carrying it
	// sends an empty value. Any other number is written in decimal; for example, 12 becomes "12".
	if (shuffleInt != -1)
		{sShuffleIntAsString= shuffleInt + "";}
	// Scratch variables shared by all the branches. j drives the numeric dropdown loops, one holds
	// each option label, and bCheckedFlag is reset before each option or radio button so that only
	// the entry matching the stored value is marked.
	int j;
	String one;
	bool bCheckedFlag = false;
	// bDisplayDoneMessage is set by branches whose element has nothing to edit, and it switches
	// the final button from Edit to Continue. bFirstTimeThrough_Dropdown starts true and is
	// cleared by the layout branches; while it is still true, the closing instruction reads "Then
	// click" rather than "Click".
	bool bDisplayDoneMessage = false;
	bool bFirstTimeThrough_Dropdown = true;

	// Parameter 1 is a block of on-screen text. Text appears in a text area five rows by 70
	// columns, and Shuffle serves as the centering choice: "1" centers the text, and any other
	// value, including an unset Shuffle, checks Left justify. Feedback and Wrongback get no prompt
	// in this branch and are carried as kind-3 fields holding their stored values.
	if (parameterInt == 1)
		{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of text that will appear on screen to provide", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "content for this item.  The text may contain HTML tags.", true, responseBodyArrayList);
		// A Text that starts with the eight-character marker "~~file~~" holds a reference rather
		// than the content itself. The part after the marker goes to
		// GetSegmentsFromLongStringIntoString, and the assembled result is hex-decoded so the
		// author edits the full content. The same pattern recurs in many branches below,
		// separately for Text, Feedback and Wrongback.
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString (
			textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		// The value shown in the text area is passed through ConvertHtmlHexCodesToChars once more.
		// Content that came through the marker path is therefore decoded twice, while plain stored
		// text is decoded once.
		AppendHtmlTextArea ("Text", 5, 70, ConvertHtmlHexCodesToChars (textString, false), true, false, 
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the text centered on the screen?", true, responseBodyArrayList);
		bCheckedFlag = false;
		// CompareTo returns 0 only for an exact match, so exactly one of the two Shuffle radio
		// buttons is checked: Center when the string is "1", and Left justify in every other case.
		if (sShuffleIntAsString.CompareTo ("1") == 0)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Center the text", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.CompareTo ("1") != 0)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "0", bCheckedFlag, "Left justify the text", responseBodyArrayList);
		// Fields of kind 3, with a null label and zero sizes, are used throughout for columns that
		// get no prompt in a branch. Each keeps its column name and stored value, so the posted
		// form still carries that column.
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 2)
		{
		// Parameter 2 stores the address of a graphic in Text, shown in a one-row text area. The
		// other three columns get no prompt and are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the graphic that you want", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to appear on screen with this item.", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 70, ConvertHtmlHexCodesToChars (textString, false), true, false, 
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 3)
		{
		// Parameter 3 stores in Text the address of an icon placed left of the next text block;
		// Parameter 4 is the same for the right side. Wrongback holds the alternate text and gets
		// a visible kind-1 field sized 60 and 120, while Shuffle and Feedback are carried as
		// kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the icon that you want", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to appear to the left of this item's next text block.", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 
		60, 120, true, responseBodyArrayList);
		}

	else if (parameterInt == 4)
		{
		// This branch has the same layout as Parameter 3; only the prompt wording differs, naming
		// the right side.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the icon that you want", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to appear to the right of this item's next text block.", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 
		60, 120, true, responseBodyArrayList);
		}

	else if (parameterInt == 5)
		{
		// Parameter 5 is a true/false answer: Text holds "True" or "False", and the matching radio
		// button is checked. CompareTo matches case exactly, so a stored Text that equals neither,
		// such as "" or "true", checks neither button.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Specify the correct answer by clicking True or False.", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (textString.CompareTo ("True") == 0)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Text", "True", bCheckedFlag, "True", responseBodyArrayList);
		bCheckedFlag = false;
		if (textString.CompareTo ("False") == 0)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Text", "False", bCheckedFlag, "False", responseBodyArrayList);
		// When moduleType1 is the diagnostic type, a two-line note is added below the radio
		// buttons. The radio buttons themselves stay in the form either way.
		if (moduleType1 == c.MODULE_TYPE_DIAGNOSTIC)
			{
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "(<i>Note:</i> Since you're editing this item for use in an assessment,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "it doesn't matter whether you choose True or False here.)", true, responseBodyArrayList);
			}
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 6) 	
		{
		// Parameter 6 holds the feedback block shown after a True answer, and Parameter 7 the
		// block shown after a False answer, both stored in Text. Each resolves the file marker,
		// uses a five-row area, and carries Shuffle, Feedback and Wrongback as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when the user answers True.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 5, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 7)
	  	{											
		// This branch matches Parameter 6 except that its prompt refers to a False answer.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when the user answers False.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 5, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 8)
		{
		// Parameter 8 is the correct choice of a multiple-choice item, and Parameter 9 below is a
		// distractor. Both put the choice text in a three-row Text area and its feedback in a
		// six-row Feedback area, carry Shuffle and Wrongback as kind-3 fields, and check each area
		// for the file marker on its own.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the correct answer that will appear on screen in the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "list of choices to this multiple choice item.  This may contain HTML tags.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		// Feedback is checked for the file marker independently of Text, so either column can hold
		// a reference regardless of the other.
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 9)
		{
		// The distractor branch is laid out exactly like the correct-answer branch above; only the
		// prompt differs.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the distractor (<i>i.e.,</i> incorrect answer) that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in the list of choices to this multiple choice item.  This may contain HTML tags.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 10)
		{
		// Parameter 10 has no settings, and neither do 15, 17, 24 and the end elements further
		// down. bDisplayDoneMessage makes the form end with a Continue button instead of Edit. All
		// four columns are still written as kind-3 fields, with Text sent as a single space.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer button has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can move it or delete it, but it has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == 11)
		{
		// Parameter 11 is text that follows a fill-in blank without starting a new paragraph. Text
		// uses a five-row area, and Shuffle is reused as the length of the blank, chosen from a
		// dropdown.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want any text to follow the answer blank without beginning a new", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "paragraph, enter it here.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString (
			textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 5, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to tell how long you want the blank to be.", true, responseBodyArrayList);
		// Every dropdown in this method follows the same order of calls. BeginHtmlDropdownMenu
		// opens it under a field name, AppendHtmlDropdownMenu adds one option per value, and
		// ConcludeHtmlDropdownMenu closes it before any other control is appended.
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		// Options run from 1 to 60, each with the number as its value; j = 1 gives "1 character"
		// and j = 2 gives "2 characters". The option equal to shuffleInt is marked, so an unset
		// -1, or a stored value above 60, leaves none marked.
		for (j=1; j<=60; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == shuffleInt)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 12)
	  	{										
		// Parameter 12 defines an answer judged correct when the student enters it, and Parameter
		// 13 one judged wrong. Text holds the answer, and Shuffle holds the case rule as radio
		// value "1" (ignore case) or "2" (must match). Feedback holds the message for that answer
		// in a six-row area, and Wrongback is carried as a kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter an answer that will be judged correct if the student enters it.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is the answer case-sensitive, meaning that the student's capitalization must match this answer's exactly?", true, responseBodyArrayList);
		bCheckedFlag = false;
		// These radio buttons compare shuffleInt itself. A stored 1 or 2 checks the matching
		// button; any other value, including -1, checks neither.
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Ignore case", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Capitalization must match", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 13)
	  	{											
		// The wrong-answer branch uses the same controls and case rule as the correct-answer
		// branch above; only the first prompt differs.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter an answer that will be judged wrong if the student enters it.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is the answer case-sensitive, meaning that the student's capitalization must match this answer's exactly?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Ignore case", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Capitalization must match", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 14)
	  	{
		// Parameter 14 holds only the feedback for an unexpected answer, in a six-row Feedback
		// area. Text is sent as a single space and Shuffle as its stored string, both through
		// kind-3 fields, and Wrongback is carried the same way.
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback users will see if they", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type an unexpected answer in response to this question.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 15)
	  	{
		// Parameter 15 has no settings and is handled exactly like Parameter 10.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer button has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can move it or delete it, but it has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == 16) 
		{
		// Parameter 16 sizes an answer box. Shuffle is the width, offered from 20 to 72
		// characters, and Feedback the height, offered from 1 to 40 lines; Text is sent as a
		// single space through a kind-3 field.
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to tell how wide you want the answer box to be.", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 20;
		// The widths start at 20, so a stored Shuffle below 20 or above 72 marks no option. Every
		// label in this range takes the plural form, such as "20 characters".
		for (j=20; j<=72; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == shuffleInt)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to tell how long you want the answer box to be.", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Feedback", 1, responseBodyArrayList);
		// Feedback must hold integer text here, since Convert.ToInt32 throws FormatException on ""
		// or on non-digits. The parsed value marks the matching line count; for example, "6"
		// preselects "6 lines".
		int intFeedbackValue = System.Convert.ToInt32(feedbackString);
		j = 1;
		for (j=1; j<=40; j++)
			{
			one = "" + j + " line";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == intFeedbackValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 17)
		{
		// Parameter 17 has no settings and is handled like Parameter 10.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer button has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can move it or delete it, but it has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == 18)
		{
		// Parameters 18 to 21 are phrase rules for scoring a typed answer. 18 requires the phrase
		// anywhere in the answer, 19 requires it at an exact place, 20 forbids it anywhere, and 21
		// forbids it at an exact place. Each shows Text, the case rule in Shuffle, and two six-row
		// areas for Feedback and Wrongback.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that must appear anywhere in the answer.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Ignore case", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Capitalization must match", responseBodyArrayList);
		// In 18 and 19, Feedback is shown when the user enters the phrase and Wrongback when they
		// fail to. In 20 and 21 the prompts swap: Feedback is shown when the phrase is absent and
		// Wrongback when it is present.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user fails to enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		// Wrongback also honours the file marker here, so all three text columns of these phrase
		// rules can be resolved independently of one another.
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 6, 70, ConvertHtmlHexCodesToChars (wrongbackString, false), true, false,
		userHash, responseBodyArrayList);
		}

	else if (parameterInt == 19)
		{
		// This is the exact-position version of Parameter 18; its controls and their meanings are
		// the same.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that must appear exactly here in the answer.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Ignore case", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Capitalization must match", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user fails to enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 6, 70, ConvertHtmlHexCodesToChars (wrongbackString, false), true, false,
		userHash, responseBodyArrayList);
		}

	else if (parameterInt == 20)
		{
		// This is the forbidden-anywhere rule; note the swapped meaning of Feedback and Wrongback
		// described above.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that's forbidden to appear anywhere in the answer.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Ignore case", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Capitalization must match", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user does not enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 6, 70, ConvertHtmlHexCodesToChars (wrongbackString, false), true, false,
		userHash, responseBodyArrayList);
		}

	else if (parameterInt == 21) 
		{
		// This is the forbidden-at-position rule, laid out like Parameter 20.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a word or phrase that's forbidden to appear exactly here in the answer.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is this answer case-sensitive, meaning that the student's capitalization must match this exactly?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Ignore case", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Capitalization must match", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user does not enter this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user enters this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 6, 70, ConvertHtmlHexCodesToChars (wrongbackString, false), true, false,
		userHash, responseBodyArrayList);
		}

	else if (parameterInt == 22)
		{
		// Parameter 22 labels the two ends of a slider: Text is the left label and Feedback the
		// right label, each in a two-row, 50-column area. Shuffle and Wrongback are carried as
		// kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear at the left end of the slider:", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 2, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
			AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
			false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear at the right end of the slider:", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 2, 50, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == 23)
		{
		// Parameter 23 is one notch of a slider. Text is sent as a space, and Shuffle holds "1"
		// for correct or "2" for incorrect. Feedback holds the message shown when the notch is
		// clicked, and Wrongback the alternate text, in a visible field.
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the user clicks this notch, is it considered to be correct or incorrect?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Correct", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Incorrect", responseBodyArrayList);
		if (moduleType1 == c.MODULE_TYPE_DIAGNOSTIC)
			{
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "(<i>Note:</i> Since you're editing this item for use in an assessment,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "it doesn't matter whether you choose Correct or Incorrect here.)", true, responseBodyArrayList);
			}
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if the user clicks this notch.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 
		60, 120, true, responseBodyArrayList);
		}

	else if (parameterInt == 24)
		{
		// Parameter 24 has no settings and is handled like Parameter 10.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The next button has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can move it or delete it, but it has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == 30)
		{
		// Parameter 30 is the picture of an image map. Text holds the image address, Shuffle "1"
		// centers the image and "2" does not, and Wrongback is the alternate text. Feedback is
		// carried as a kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the image that you want", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to appear on screen as the picture for this image map.", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the image to be centered?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Centered", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Not centered", responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 
		60, 120, true, responseBodyArrayList);
		}

	else if (parameterInt == 31) 
		{
		// Parameters 31 and 32 are clickable regions of an image map: 31 is a correct answer and
		// 32 a distractor. Text holds the coordinates in one of the three forms spelled out in the
		// prompts, Feedback the message shown on a click, and Wrongback the alternate text;
		// Shuffle is carried as a kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the comma-delimited coordinates of the correct answer in the order of", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "leftX,topY,rightX,bottomY for a rectangle, such as:  10,0,30,20", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "centerX,centerY,radius for a circle, such as:  10,10,5", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or X1,Y1,X2,Y2,X3,Y3... for a polygon, such as:  5,5,10,10,15,5,10,0,5,5", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 
		60, 120, true, responseBodyArrayList);
		}

	else if (parameterInt == 32)
		{
		// The distractor region is laid out exactly like the correct-answer region above.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the comma-delimited coordinates of the distractor in the order of", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "leftX,topY,rightX,bottomY for a rectangle, such as:  10,0,30,20", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "centerX,centerY,radius for a circle, such as:  10,10,5", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or X1,Y1,X2,Y2,X3,Y3... for a polygon, such as:  5,5,10,10,15,5,10,0,5,5", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of feedback text that will appear on screen", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when the user chooses this answer.  The text may contain HTML tags.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 6, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 
		60, 120, true, responseBodyArrayList);
		}

	else if (parameterInt == 33)
		{
		// Parameter 33 is a hyperlink region of an image map. Text holds its coordinates and
		// Feedback the web address it opens. Wrongback is split into parts: part 1 is an event
		// chosen from the object menu, and part 2 is the alternate text.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the comma-delimited coordinates of the hyperlink in the order of", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "leftX,topY,rightX,bottomY for a rectangle, such as:  10,0,30,20", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "centerX,centerY,radius for a circle, such as:  10,10,5", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or X1,Y1,X2,Y2,X3,Y3... for a polygon, such as:  5,5,10,10,15,5,10,0,5,5", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the link that you want", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "this hyperlink to trigger when the user chooses it.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 1, 70, ConvertHtmlHexCodesToChars (feedbackString, false), 
		true, false, userHash, responseBodyArrayList);		
		// GetValueFromDoubleTildeComboValue returns the numbered part of the packed Wrongback
		// value. Each part is sent back under its own field name, Wrongback for part 1 and
		// Wrongback2 for part 2, so the two edits arrive as separate fields when the form is
		// posted.
		String localWrongback = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this hyperlink to trigger a Serf event or object,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "select the object from the following menu:", true, responseBodyArrayList);
		// The event-link menu is given the stored part 1 as its current choice, along with
		// eventIDString taken from the command.
		AppendHtmlDropDownSerfEventLinkMenu ("Wrongback", "Serf Object Menu", localWrongback, eventIDString, 
		userHash, responseBodyArrayList);
		String localWrongback2 = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback2", localWrongback2, 
		60, 120, true, responseBodyArrayList);
		}

	else if (parameterInt == 34)
		{
		// Parameter 34 is an inline image. Text is its address, Shuffle "1" ends the line and "2"
		// does not, and Feedback is an optional web address. Wrongback packs four parts: 1 an
		// object-menu event, 2 the alternate text, 3 an alternate graphic, and 4 whether the link
		// opens a new window.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the image that you want to appear on screen.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 3, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should this image end the line it's on?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "No", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this image to trigger an object on the Web,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter the URL (Web address) of the object you want", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "this image to trigger when the user chooses it.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString (
			feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 1, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);		
		// The file marker is resolved before Wrongback is split, so all four parts come from the
		// full content rather than from the reference.
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		String localWrongback = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this image to trigger a Serf event or object,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "select the object from the following menu:", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Wrongback", "Serf Object Menu", localWrongback, eventIDString, 
		userHash, responseBodyArrayList);
		String localWrongback3 = GetValueFromDoubleTildeComboValue (wrongbackString, 3);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may set an alternate graphic to display if this object is selected:", true, responseBodyArrayList);
		 AppendHtmlTextArea ("Wrongback3", 3, 70, 
		 	ConvertHtmlHexCodesToChars (localWrongback3, false), true, false, 
			userHash, responseBodyArrayList);		
		String localWrongback2 = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the alternate text you want displayed to assist seeing-impaired users?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback2", localWrongback2, 
		60, 120, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should this link launch in a separate window?", true, responseBodyArrayList);
		String doNewWindow = GetValueFromDoubleTildeComboValue (wrongbackString, 4);
		bCheckedFlag = false;
		// Equals is exact: only "1" checks Yes, and any other part 4, including an empty one,
		// checks No. Exactly one of the two radio buttons is therefore always checked.
		if (doNewWindow.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback4", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (!doNewWindow.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback4", "2", bCheckedFlag, "No", responseBodyArrayList);
		}

	else if (parameterInt == 35)
		{
		// Parameter 35 is an inline run of text. Text uses a six-row area, Shuffle "1" or "2"
		// decides whether it ends the line, and Feedback is an optional web address. Wrongback
		// packs six parts: 1 an object-menu event, 2 leading space, 3 trailing space, 4 hyperlink
		// style class, 5 new window, and 6 the ID of the form element this text labels.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the text that you want to appear on screen.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 6, 70, ConvertHtmlHexCodesToChars (textString, false), 
		true, false, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should this text end the line it's on?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 1)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (shuffleInt == 2)
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "No", responseBodyArrayList);

		// The packed parts are shown in a different order from their part numbers. Each is still
		// posted back under Wrongback plus its part number, so part 3 always returns as Wrongback3
		// wherever it appears on screen.
		String doLeadingSpace = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want blank space to appear before this text?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (doLeadingSpace.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback2", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (!doLeadingSpace.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback2", "2", bCheckedFlag, "No", responseBodyArrayList);
		String doTrailingSpace = GetValueFromDoubleTildeComboValue (wrongbackString, 3);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want a blank space at the end?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (doTrailingSpace.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback3", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (!doTrailingSpace.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback3", "2", bCheckedFlag, "No", responseBodyArrayList);
		
		String localWrongback6 = GetValueFromDoubleTildeComboValue (wrongbackString, 6);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this text to be contained inside an HTML label tag,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter the ID of the form element for which this text is a label.", true, responseBodyArrayList);
		AppendHtmlField ("ID", 1, "Wrongback6", localWrongback6, 
		30, 50, false, responseBodyArrayList);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this text to trigger an object on the Web,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter the URL (Web address) of the object you want", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "this text to trigger when the user chooses it.", true, responseBodyArrayList);
		if (feedbackString.StartsWith ("~~file~~"))
			{feedbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString (
			feedbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Feedback", 2, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);		
		String localWrongback = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this text to trigger a Serf event or object,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "select the object from the following menu:", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Wrongback", "Serf Object Menu", localWrongback, eventIDString, 
		userHash, responseBodyArrayList);
		String localWrongback4 = GetValueFromDoubleTildeComboValue (wrongbackString, 4);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the hyperlink's style class if you want this hyperlink to inherit styles from a style sheet.", true, responseBodyArrayList);
		AppendHtmlField ("Hyperlink Style Class", 1, "Wrongback4", localWrongback4, 
		30, 50, false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should this link launch in a separate window?", true, responseBodyArrayList);
		String doNewWindow = GetValueFromDoubleTildeComboValue (wrongbackString, 5);
		bCheckedFlag = false;
		if (doNewWindow.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback5", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (!doNewWindow.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback5", "2", bCheckedFlag, "No", responseBodyArrayList);
		}

	else if (parameterInt == 36)
		{
		// Parameter 36 is a layout column. Text "1" keeps it alongside the previous column and "2"
		// starts a new row. Shuffle "1" to "3" sets top, middle or bottom alignment, and Feedback
		// "1" to "3" sets left, center or right. Wrongback packs 1 the background colour, 2 the
		// width and 3 the style class.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should this column appear alongside the previous column,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or should it begin a new row?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (textString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Text", "1", bCheckedFlag, "Alongside", responseBodyArrayList);
		bCheckedFlag = false;
		if (textString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Text", "2", bCheckedFlag, "Begin a New Row", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How should the content of this column align vertically?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Top", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Middle", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "3", bCheckedFlag, "Bottom", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How should the content of this column align horizontally?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (feedbackString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Feedback", "1", bCheckedFlag, "Left justify", responseBodyArrayList);
		bCheckedFlag = false;
		if (feedbackString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Feedback", "2", bCheckedFlag, "Center", responseBodyArrayList);
		bCheckedFlag = false;
		if (feedbackString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Feedback", "3", bCheckedFlag, "Right justify", responseBodyArrayList);

		String localWrongback = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What color should the background be?", true, responseBodyArrayList);
		AppendHtmlDropDownColorChoiceMenu ("Wrongback", "Default Background Color", localWrongback, responseBodyArrayList);

		String localWrongback2 = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"What is the column width? Enter a number (of pixels), a percent, or leave this blank to float the column.", true, responseBodyArrayList);
		AppendHtmlField ("Column Width", 1, "Wrongback2", localWrongback2, 
		10, 50, false, responseBodyArrayList);
	
		String localWrongback3 = GetValueFromDoubleTildeComboValue (wrongbackString, 3);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the style class if you want this column to inherit styles from a style sheet.", true, responseBodyArrayList);
		AppendHtmlField ("Style Class", 1, "Wrongback3", localWrongback3, 
		30, 50, false, responseBodyArrayList);

		// Clearing the flag makes the closing instruction begin with "Click" instead of "Then
		// click".
		bFirstTimeThrough_Dropdown = false;
		}

	else if (parameterInt == 37)
		{
		// Parameter 37 sets a table's borders. Text is the border thickness, Shuffle the space
		// between cells, and Feedback the space inside cells, each offered from 0 to 40 pixels.
		// Text and Feedback must hold integer text, since Convert.ToInt32 throws FormatException
		// on anything else.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How thick should the border be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		int intTextValue = System.Convert.ToInt32(textString);
		j = 0;
		for (j=0; j<=40; j++)
			{
			// Labels are singular for 0 and 1 and plural from 2 upward: "0 pixel", "1 pixel", "2
			// pixels".
			one = "" + j + " pixel";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			// A parsed value of -1 never checks an option. A value from 0 to 40 checks its match;
			// for example, "3" marks "3 pixels".
			if (intTextValue != -1 && j == intTextValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How much space (in pixels) should appear between the cells?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 0;
		for (j=0; j<=40; j++)
			{
			one = "" + j + " pixel";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == shuffleInt)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		int intFeedbackValue = System.Convert.ToInt32(feedbackString);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How much blank border space (in pixels) should appear inside the cells?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Feedback", 1, responseBodyArrayList);
		j = 0;
		for (j=0; j<=40; j++)
			{
			one = "" + j + " pixel";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (intFeedbackValue != -1 && j == intFeedbackValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}

	else if (parameterInt == 38)
		{
		// Parameter 38 sets the colours for later elements: Text holds the background colour and
		// Wrongback the text colour, each chosen from a colour menu. Feedback is sent as "" and
		// Shuffle as "-1", so the posted form carries those fixed values rather than the stored
		// ones.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can insert a text color element any time you want to", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "change the colors of subsequent elements that have colors.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What color should the background be?", true, responseBodyArrayList);
		AppendHtmlDropDownColorChoiceMenu ("Text", "Default Background Color", 
			textString, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What color should the text be?", true, responseBodyArrayList);
		AppendHtmlDropDownColorChoiceMenu ("Wrongback", "Default Foreground Color", 
			wrongbackString, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", "", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", "-1", 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == 39)
		{
		// Parameter 39 begins a table. Text is the width, Shuffle "1" or "2" sets centered or not,
		// and Feedback is the number of equal columns. Wrongback packs 1 the background colour and
		// 2 the style class.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The table element lets you begin a table, which is a design", true, responseBodyArrayList);
		// customObjectName1 was set from the item category at the top; for a menu-bar item, for
		// example, it is "menu bar". It stays empty for categories that set no noun.
		one = "element that that controls the layout of the control panel " + customObjectName1 + ".";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, one, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How wide should the table be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		bCheckedFlag = false;
		if (textString.Equals ("0"))
			{bCheckedFlag = true;}
		// Width values are strings in three families: "0" for autosize, "50" to "1028" for pixels,
		// and "10%" to "100%" for percent. Text is compared as a string, so a stored "300" checks
		// "300 pixels" and "75%" checks "75 percent", while "300px" checks nothing.
		AppendHtmlDropdownMenu ("0", "Autosize", bCheckedFlag, responseBodyArrayList);
		for (j=50; j<=1028; j++)
			{
			one = "" + j + " pixels";
			bCheckedFlag = false;
			if (textString.Equals (j.ToString()))
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		for (j=10; j<=100; j++)
			{
			one = "" + j + " percent";
			bCheckedFlag = false;
			if (textString.Equals (j.ToString() + "%"))
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString() + "%", one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should the table be centered?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Centered", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Not centered", responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want the table to have equally spaced columns,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "how many columns should there be?", true, responseBodyArrayList);
		int intEqualColumns = 0;
		// TryParse leaves 0 for an empty or non-numeric Feedback. 0 matches none of the loop
		// values, which start at 1.
		Int32.TryParse (feedbackString, out intEqualColumns);
		BeginHtmlDropdownMenu ("Feedback", 1, responseBodyArrayList);
		AppendHtmlDropdownMenu ("0", "Don't use equal columns", bCheckedFlag, responseBodyArrayList);
		for (j=1; j<=40; j++)
			{
			one = "" + j + " equal column";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == intEqualColumns)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		String localWrongback = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What color should the table background be?", true, responseBodyArrayList);
		AppendHtmlDropDownColorChoiceMenu ("Wrongback", "Default Background Color", localWrongback, responseBodyArrayList);
		String localWrongback2 = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the style class, if any?", true, responseBodyArrayList);
		// Part 2, the style class, is hex-decoded before it is displayed, whereas part 1 goes to
		// the colour menu exactly as stored.
		AppendHtmlField ("Class", 1, "Wrongback2", ConvertHtmlHexCodesToChars (localWrongback2, false), 
		30, 40, true, responseBodyArrayList);
		}

	else if (parameterInt == 40)
		{
		// Parameter 40 attaches a custom control panel. Text holds the chosen panel's ItemID from
		// a menu filled from ItemIndex. Shuffle "1" to "3" sets where the panel appears, Feedback
		// "5" down to "2" sets the kind of user, and Wrongback is carried as a kind-3 field. The
		// link beside the menu opens item creation with createItemArgs appended.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can insert a customized control panel that can replace", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the default control panel that appears at the bottom of the screen.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>You can either <a href=\"" + 
		c.sMyIPAddress
		+ "/Default.aspx?CreateItem" + createItemArgs 
		+ "\">create a new control panel</a>, or you can", 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"use the following menu to select an existing control panel.", true, responseBodyArrayList);
		String columnNames1 = "ItemID";
		String prevValue1 = textString;
		// The filter limits the menu to items of category 24 owned by the userHash["ID"] value, by
		// any instructor listed in TeamTeaching for this course, or by an instructor listed in
		// Courses for this course. itemID and courseID are ints, so they appear as plain numbers.
		// With ID 5 and course 9, the text begins "Category = 24 and ((OwnerID = 5) or OwnerID in
		// (Select InstructorID from TeamTeaching where CourseID = 9)".
		String filter1 = "Category = 24"
				+ " and ((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		// textString is passed in as the previous value alongside the ItemID column name, and the
		// filter above restricts the rows read from ItemIndex.
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "ItemIndex",
			"Menu of Control Panels", "0", "ItemID", filter1, "Item ", "ItemID", ": ", "Title",
			"", "", "", "", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this control panel appear?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "In place of the default control panel", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Above it", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "3", bCheckedFlag, "Below it", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>What kind of control panel is this?", true, responseBodyArrayList);
		// An empty Feedback defaults to "5", so a control panel with no stored kind has Student
		// checked. The four radio buttons run from "5" for Student down to "2" for Administrator.
		if (feedbackString == "")
			{feedbackString = "5";}
		bCheckedFlag = false;
		if (feedbackString.Equals("5"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Feedback", "5", bCheckedFlag, "Student", responseBodyArrayList);
		bCheckedFlag = false;
		if (feedbackString.Equals("4"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Feedback", "4", bCheckedFlag, "Assistant", responseBodyArrayList);
		bCheckedFlag = false;
		if (feedbackString.Equals("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Feedback", "3", bCheckedFlag, "Instructor", responseBodyArrayList);
		bCheckedFlag = false;
		if (feedbackString.Equals("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Feedback", "2", bCheckedFlag, "Administrator", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}

	else if (parameterInt == 42)
		{
		// Parameter 42 places an existing image map. It follows the pattern of Parameter 40 with
		// category 23: Text is the chosen ItemID and Shuffle "1" or "2" sets centering, while
		// Feedback and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can either <a href=\"" + c.sMyIPAddress
		+ "/Default.aspx?CreateItem" + createItemArgs 
		+ "\">create a new image map</a>, or you can", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing image map.", true, responseBodyArrayList);
		String columnNames1 = "ItemID";
		String prevValue1 = textString;
		String filter1 = "Category = 23"
				+ " and ((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "ItemIndex",
			"Menu of Image Maps", "0", "ItemID", filter1, "Item ", "ItemID", ": ", "Title",
			"", "", "", "", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Do you want the image map to be centered?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "Centered", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Not centered", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}

	else if (parameterInt == 43)
	  	{
		// Parameter 43 weights a diagnosis in a self-assessment. Text names an answer element of
		// this item, chosen from a menu built for itemIDString. Shuffle is the weight, and
		// Feedback is the diagnosis chosen from the Diagnoses table.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This diagnostic element lets you add or subtract weight from a diagnosis", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "depending on the answer given by the person taking a self-assessment.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>The following menu lists the answer elements for the current item.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the answer element you want to weight for a diagnosis.", true, responseBodyArrayList);
		AppendHtmlDropDownAnswerElementMenuForItem ("Text", itemIDString, textString, userHash, 
			responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Scroll the weight menu up or down to set how much this element will add or subtract.", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = -100;
		// The loop builds 201 options from -100 to 100. The labels read "Subtract 5" for -5, "No
		// weight" for 0 and "Add 7" for 7, while each value stays the signed number. Because -1 is
		// also a valid weight, an unset Shuffle preselects "Subtract 1".
		for (j=-100; j<=100; j++)
			{
			if (j == 0)
				{one = "No weight";}
			else if (j < 0)
				{one = "Subtract " + (j*-1);}
			else 
				{one = "Add " + j;}
			bCheckedFlag = false;
			if (j == shuffleInt)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the diagnosis that this weight will influence.", true, responseBodyArrayList);
		// Unlike the layout menus, this owner filter has no Category term.
		String filter1 = "((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		// Feedback is passed as the previous value, so the stored DiagnosisID is what this menu
		// compares against.
		AppendHtmlDropdownMenuFedFromTable ("Feedback", 1, "Diagnoses",
			"Select a Diagnosis", "0", "DiagnosisID", filter1, "Diagnosis ", "DiagnosisID", ": ", "Title",
			"", "", "", "", "DiagnosisID", feedbackString, 60, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 
		0, true, responseBodyArrayList);
		}

	else if (parameterInt == 44)
		{
		// Parameters 44, 45 and 46, and the two sidebar branches after them, attach a custom menu
		// bar, banner, trailer or sidebar. They follow the pattern of Parameter 40, using
		// categories 25, 26 and 27 and then the c sidebar constants. Text is the chosen ItemID and
		// Shuffle "1" to "3" the placement, while Feedback and Wrongback are carried as kind-3
		// fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can insert a customized menu bar that can replace", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the default menu bar that appears at the top of the screen.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>You can either <a href=\"" + c.sMyIPAddress
		+ "/Default.aspx?CreateItem" + createItemArgs 
		+ "\">create a new menu bar</a>, or you can", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing menu bar.", true, responseBodyArrayList);
		String columnNames1 = "ItemID";
		String prevValue1 = textString;
		String filter1 = "Category = 25"
				+ " and ((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "ItemIndex",
			"Menu of Menu Bars", "0", "ItemID", filter1, "Item ", "ItemID", ": ", "Title",
			"", "", "", "", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this menu bar appear?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "In place of the default menu bar", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Above it", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "3", bCheckedFlag, "Below it", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}
	else if (parameterInt == 45)
		{
		// The banner branch differs from the menu-bar branch only in its wording and in filtering
		// by category 26.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can insert a customized banner that can replace", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the default banner that appears near the top of the screen.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>You can either <a href=\"" + c.sMyIPAddress
		+ "/Default.aspx?CreateItem" + createItemArgs 
		+ "\">create a new banner</a>, or you can", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to select an existing banner.", true, responseBodyArrayList);
		String columnNames1 = "ItemID";
		String prevValue1 = textString;
		String filter1 = "Category = 26"
				+ " and ((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "ItemIndex",
			"Menu of Banners", "0", "ItemID", filter1, "Item ", "ItemID", ": ", "Title",
			"", "", "", "", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this banner appear?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "In place of the default banner", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Above it", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "3", bCheckedFlag, "Below it", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}
		
	else if (parameterInt == 46)
		{
		// The trailer branch filters by category 27 and otherwise matches the menu-bar branch.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can insert a customized trailer that can replace", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the default trailer that appears at the bottom of the screen.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>You can either <a href=\"" + c.sMyIPAddress
		+ "/Default.aspx?CreateItem" + createItemArgs 
		+ "\">create a new trailer</a>, or you can", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"use the following menu to select an existing trailer.", true, responseBodyArrayList);
		String columnNames1 = "ItemID";
		String prevValue1 = textString;
		String filter1 = "Category = 27"
				+ " and ((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "ItemIndex",
			"Menu of Trailers", "0", "ItemID", filter1, "Item ", "ItemID", ": ", "Title",
			"", "", "", "", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this trailer appear?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "In place of the default control panel", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Above it", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "3", bCheckedFlag, "Below it", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}

	else if (parameterInt == c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT)
		{
		// This branch and the next one test named constants from c. The first matching test in the
		// chain wins, so each is reached only when its constant differs from every Parameter value
		// tested above it.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can insert a customized left sidebar that can replace", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the default left sidebar that appears at the left of the screen.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>You can either <a href=\"" + c.sMyIPAddress
		+ "/Default.aspx?CreateItem" + createItemArgs 
		+ "\">create a new left sidebar</a>, or you can", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"use the following menu to select an existing left sidebar.", true, responseBodyArrayList);
		String columnNames1 = "ItemID";
		String prevValue1 = textString;
		// The category in the filter is taken from c.ITEM_LEFT_SIDEBAR, so the filter tracks
		// whatever value that constant holds.
		String filter1 = "Category = " + c.ITEM_LEFT_SIDEBAR
				+ " and ((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "ItemIndex",
			"Menu of Left Sidebars", "0", "ItemID", filter1, "Item ", "ItemID", ": ", "Title",
			"", "", "", "", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this left sidebar appear?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "In place of the default left sidebar", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Above it", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "3", bCheckedFlag, "Below it", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}

	else if (parameterInt == c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT)
		{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can insert a customized right sidebar that can replace", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the default right sidebar that appears at the right of the screen.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>You can either <a href=\"" + c.sMyIPAddress
		+ "/Default.aspx?CreateItem" + createItemArgs 
		+ "\">create a new right sidebar</a>, or you can", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"use the following menu to select an existing right sidebar.", true, responseBodyArrayList);
		String columnNames1 = "ItemID";
		String prevValue1 = textString;
		String filter1 = "Category = " + c.ITEM_RIGHT_SIDEBAR
				+ " and ((OwnerID = " + itemID 
				+ ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + "))";
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "ItemIndex",
			"Menu of Right Sidebars", "0", "ItemID", filter1, "Item ", "ItemID", ": ", "Title",
			"", "", "", "", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this right sidebar appear?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "1", bCheckedFlag, "In place of the default right sidebar", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "2", bCheckedFlag, "Above it", responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("3"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Shuffle", "3", bCheckedFlag, "Below it", responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		bFirstTimeThrough_Dropdown = false;
		}

	else if (parameterInt == 47)
	  	{
		// Parameters 47 to 56 pass named values to an outside process. In 47, Text is the variable
		// name and Feedback its value. The value area receives feedbackString without hex
		// decoding, whereas the name is decoded.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the value of the variable:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Feedback", 3, 50, feedbackString, 
		true, false,
		userHash, responseBodyArrayList);		
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 48)
	  	{
		// Parameter 48 is a launch button: Text is its label and Feedback the action, both
		// hex-decoded for display. Shuffle and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the launch button:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What action do you want taken when the user clicks this button?", true, responseBodyArrayList);
		AppendHtmlTextArea ("Feedback", 2, 70, ConvertHtmlHexCodesToChars (feedbackString, false), 
				true, false, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 49)
	  	{
		// Parameters 49 to 52 and 54 to 56 each name a variable in Text. In 50 and 51, Feedback
		// names a second variable that receives a reply; in the others, Feedback is carried as a
		// kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the return address:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 50)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the grade varname:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will receive the grade:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Feedback", 1, 50, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 51)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the feedback varname:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will receive the feedback:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Feedback", 1, 50, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 52)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will send the user's Serfname as the value of this variable.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 53)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the backpack variable to send:", true, responseBodyArrayList);
		// Parameter 53 picks a backpack variable from the Variables table, filtered by the
		// session's "Dataset" entry. A missing entry falls back to "0", giving the filter
		// "DatasetID = 0". The entry must be a string, since the cast throws for any other type.
		String myDataset = (String)userHash ["Dataset"];
		if (myDataset == null)
			{myDataset = "0";}
		String columnNames1 = "VarID";
		String prevValue1 = textString;
		String filter1 = "DatasetID = " + myDataset;
		AppendHtmlDropdownMenuFedFromTable ("Text", 1, "Variables",
			" ", "0", "VarID", filter1, "", "VarName", "", "", "", "", "", 
			"", columnNames1, prevValue1, 60, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable in which Serf will send the backpack value:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Feedback", 1, 50, ConvertHtmlHexCodesToChars (feedbackString, false), 
		true, false, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 54)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will send the user's first name as the value of this variable.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 55)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will send the user's last name as the value of this variable.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == 56)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the name of the variable:", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 1, 50, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will send the user's e-mail address as the value of this variable.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_INPUT_FIELD)
		{
		// The input-field branch stores the field's name in Text. Shuffle is its displayed length
		// from 1 to 40, Feedback its maximum from 1 to 80, and Wrongback a prompt in a visible
		// field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Each input field must have a unique name.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of this input field?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", ConvertHtmlHexCodesToChars (textString, false), 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How long should the field be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=40; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			// Matching here is by string: j.ToString() must equal the stored text exactly, so a
			// Feedback of "07" would check nothing.
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Feedback", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (feedbackString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList);
		AppendHtmlField ("Prompt", 1, "Wrongback", wrongbackString, 30, 40, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_SQL_COMMAND)
	  	{
		// The SQL-command branch stores the data source in Shuffle, chosen from a menu filled from
		// DataSources with sShuffleIntAsString as the previous value. The command goes in a
		// twelve-row Text area, and Feedback and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source to which", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "you want to issue an SQL command?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "DataSources",
			"Default Serf Database", "0", "DataSourceID", "", 
			"", "Title", "", "", "", "", "", "", "DataSourceID", 
			sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Type the SQL command in the box below. In this command, you may use", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "special symbols to include the values of Serf variables collected", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "during the registration process. Serf will replace these symbols by the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "values of the corresponding variables. The special symbols are:", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfUserID, SerfFirstName, SerfLastName,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfEmail, SerfUserName", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "ticket office, insert the name of the field surrounded by ~", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as ~MyDataField~, and replace <i>MyDataField</i> by the actual", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "name you gave the data field in this ticket office editor.", true, responseBodyArrayList);
		// Text is hex-decoded once, assigned back, and then shown as is. This branch has no
		// file-marker check.
		textString = ConvertHtmlHexCodesToChars (textString, false);
		AppendHtmlTextArea ("Text", 12, 70, textString, true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_REGISTER_BUTTON)
	  	{
		// The register button stores its label in Text and a roster in Shuffle. The roster is
		// chosen from RosterIndex under the same owner rule used elsewhere, but without a Category
		// term or outer parentheses.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the register button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Onto what roster should the newly registered user be placed?", true, responseBodyArrayList);
		String filter1 = "OwnerID = " + itemID 
				+ " or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "
				+ courseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = "
				+ courseID + ")";
		// When the userHash "Type" value is below 3, the filter is cleared and the roster menu
		// receives an empty filter string.
		if (moduleType < 3)
			{filter1 = "";}
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "RosterIndex", 
			"No roster right now.", "0", "RosterID", filter1, "", "Title", "", "", "", 
			"", "", "", "RosterID", sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_PASSWORD_FIELD)
	  	{
		// The password, logon-name, first-name, last-name and e-mail branches share one layout.
		// Text is the displayed length from 1 to 40, Shuffle the maximum from 1 to 80, and
		// Feedback the prompt, while Wrongback is carried as a kind-3 field. This is the reverse
		// of the input-field branch, where Shuffle holds the length and Feedback the maximum.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The password field prompts the user for their secret password.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want there to be two password fields that must match", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in order for the password to be accepted, enter two of these fields.<br>", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How long should the password field be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=40; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (textString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList);
		AppendHtmlField ("Prompt", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_LOGON_NAME_FIELD)
	  	{
		// The logon-name field uses the same Text, Shuffle and Feedback roles as the password
		// field above.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How long should the proposed logon name field be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=40; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (textString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList);
		AppendHtmlField ("Prompt", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_FIRST_NAME_FIELD)
	  	{
		// The first-name field repeats the password-field layout, with its own prompt.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How long should the first name field be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=40; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (textString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList);
		AppendHtmlField ("Prompt", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_LAST_NAME_FIELD)
	  	{
		// The last-name field repeats the same layout: the length in Text, the maximum in Shuffle
		// and the prompt in Feedback.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How long should the last name field be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=40; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (textString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList);
		AppendHtmlField ("Prompt", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_EMAIL_FIELD)
	  	{
		// The e-mail field also follows the password-field layout.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How long should the e-mail address field be?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=40; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (textString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Up to how many characters can the user enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want a prompt to appear immediately before this field,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the prompt you want this field to have.", true, responseBodyArrayList);
		AppendHtmlField ("Prompt", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_DB_ACTION_BUTTON)
	  	{
		// The database action button stores its label in Text and the target screen in Feedback,
		// chosen from the object menu. The fields to send along go in a twelve-row Wrongback area
		// that honours the file marker, and Shuffle is carried as a kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the database action button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent after clicking this button?", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Feedback", "Serf Object Menu", feedbackString, eventIDString, 
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the current record in a sequence of records,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the keyword <i>this</i> in the form of this.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 12, 70, 
			ConvertHtmlHexCodesToChars (wrongbackString, false), true, false,
			userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
			sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_DB_DISPLAY_FIELD)
		{
		// The display field packs three parts in Wrongback: 1 the data table, 2 leading space and
		// 3 trailing space. Parts 2 and 3 count as Yes only when they are "1". Text holds the
		// field name, and Shuffle and Feedback are carried as kind-3 fields.
		String dataTableValue = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this field exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (dataTableValue, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the field you want to display from that table?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", 
			ConvertHtmlHexCodesToChars (textString, false), 30, 40, 
			true, responseBodyArrayList);
		String extraWrongbackString = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want blank space to appear before this text?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (extraWrongbackString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback2", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (!extraWrongbackString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback2", "2", bCheckedFlag, "No", responseBodyArrayList);
		String extraWrongbackString2 = GetValueFromDoubleTildeComboValue (wrongbackString, 3);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want a blank space at the end?", true, responseBodyArrayList);
		bCheckedFlag = false;
		if (extraWrongbackString2.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback3", "1", bCheckedFlag, "Yes", responseBodyArrayList);
		bCheckedFlag = false;
		if (!extraWrongbackString2.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlRadioButton ("Wrongback3", "2", bCheckedFlag, "No", responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
			sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_DISPLAY_FIELD_AS_URL)
		{
		// The URL display field keeps the whole Wrongback as the data table, without splitting it,
		// and uses Feedback as the prefix added when the value lacks it.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this field exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (wrongbackString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the field you want to display from that table?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", 
			ConvertHtmlHexCodesToChars (textString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
			sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the prefix (such as http://) you want prepended", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if it is not present already? (Leave this blank", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if you do not want a prefix automatically prepended.)", true, responseBodyArrayList);
		AppendHtmlField ("Prefix", 1, "Feedback", 
			ConvertHtmlHexCodesToChars (feedbackString, false), 30, 40, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_EDIT_FIELD)
		{
		// The edit field stores its column name in Text and its table in Wrongback. Feedback is
		// the box height from 1 to 80 rows and Shuffle the width from 1 to 160 characters, both
		// matched by string.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field you want to edit?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", 
			ConvertHtmlHexCodesToChars (textString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (wrongbackString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's edit box?", true, responseBodyArrayList);
		// Two dropdowns follow with no prompt between them: the first is Feedback, counted in
		// rows, and the second is Shuffle, counted in characters.
		BeginHtmlDropdownMenu ("Feedback", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " row";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (feedbackString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=160; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_QUEUE_SQL)
	  	{
		// The queued-SQL element resembles the SQL-command branch, with these differences: Text
		// honours the file marker, and Feedback lists fields that must be non-empty for the
		// command to run. Wrongback is carried as a kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source to which", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "you want to issue an SQL command?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "DataSources",
			"Default Serf Database", "0", "DataSourceID", "", 
			"", "Title", "", "", "", "", "", "", "DataSourceID", 
			sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Type the SQL command in the box below. In this command, you may use", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "special symbols to include the values of Serf variables associated", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "with the current user's ID. Serf will replace these symbols by the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "values of the corresponding variables. The special symbols are:", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfUserID, SerfFirstName, SerfLastName,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfEmail, SerfUserName", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "surrounded by ~, such as ~MyDataTable.MyDataField~,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in the form of ~MySourceTable.MySelectorTable.MySelectorField~.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To modify the current record in a sequence of records,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "insert this command prior to the end sequence element, and end the command with a where clause", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "using the keyword <i>this</i> in the form of ~this.MySelectorTable.MySelectorField~.", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString (
			textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 12, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this command issued only if certain fields contain values,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "list the fields in the box below, separating the fields by one or more spaces.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To require that two fields not be empty, for example, type them in the form of:", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "~MyDataTable.MyDataField~ ~MyDataTable.MyOtherDataField", true, responseBodyArrayList);
		AppendHtmlTextArea ("Feedback", 2, 70, ConvertHtmlHexCodesToChars (feedbackString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_RETRIEVE_RECORD)
	  	{
		// The retrieve-record element stores the data source in Shuffle and the query in a
		// four-row Text area that honours the file marker. Feedback names the temporary table, and
		// Wrongback is carried as a kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source from which", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "you want to retrieve the data?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "DataSources",
			"Default Serf Database", "0", "DataSourceID", "", 
			"", "Title", "", "", "", "", "", "", "DataSourceID", 
			sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Type the SQL command in the box below. In this command, you may use", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "special symbols to include the values of Serf variables associated", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "with the current user's ID. Serf will replace these symbols by the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "values of the corresponding variables. The special symbols are:", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfUserID, SerfFirstName, SerfLastName,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfEmail, SerfUserName", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the field surrounded by ~", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as ~MyDataField~, and replace <i>MyDataField</i> by the actual", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "name you gave the data field in this database viewer editor.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a field passed as part of a branch,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "follow the table name by a period and the column name,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in the form of ~TableName.ColumnName~", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the branch variable appears in the midst of a sequence,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the keyword this followed by a period, the table name, and the column name,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in the form of ~this.TableName.ColumnName~", true, responseBodyArrayList);
		if (textString.StartsWith ("~~file~~"))
			{textString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString (
			textString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Text", 4, 70, ConvertHtmlHexCodesToChars (textString, false), true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the temporary datatable in which you want this record stored?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You will use this temporary table name to retrieve the record.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "It is easiest to use the name of the table from which you are selecting the data,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "but you can call it anything you want.", true, responseBodyArrayList);
		AppendHtmlField ("Table Name", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}
	else if (parameterInt == c.ELEMENT_DB_DISPLAY_MENU)
		{
		// The database menu keeps its source table in Text, the number of visible choices in
		// Shuffle from 0 to 40, and the selector table in Feedback. Wrongback packs four parts: 1
		// the selector column, 2 the preselection filter, 3 the multiple-selection flag and 4 the
		// display string.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table that contains the contents of the menu items?", true, responseBodyArrayList);
		AppendHtmlField ("Menu Table", 1, "Text", 
			ConvertHtmlHexCodesToChars (textString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How many choices should appear on the menu at once?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 0;
		for (j = 0; j<=40; j++)
			{
			one = "" + j + " choice";
			// Zero is a special choice labelled "All choices in checkboxes"; 1 reads "1 choice",
			// and values from 2 up take the plural.
			if (j == 0)
				{one = "All choices in checkboxes";}
			else if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);		
		String multipleBoolean = GetValueFromDoubleTildeComboValue (wrongbackString, 3);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is the user permitted to make multiple selections?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Wrongback3", 1, responseBodyArrayList);
		// Exactly one option is marked: "Multiple Selection" only when part 3 is "1", and "Single
		// Selection" otherwise, including when the part is empty. The two options post the values
		// "0" and "1".
		if (!multipleBoolean.Equals ("1"))
			{bCheckedFlag = true;}
		else
			{bCheckedFlag = false;}
		AppendHtmlDropdownMenu ("0", "Single Selection", bCheckedFlag, responseBodyArrayList);
		if (multipleBoolean.Equals ("1"))
			{bCheckedFlag = true;}
		else
			{bCheckedFlag = false;}
		AppendHtmlDropdownMenu ("1", "Multiple Selection", bCheckedFlag, responseBodyArrayList);
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table that contains the selector value?", true, responseBodyArrayList);
		AppendHtmlField ("Selector Table", 1, "Feedback", 
			ConvertHtmlHexCodesToChars (feedbackString, false), 30, 40, 
			true, responseBodyArrayList);
		String selectorTable = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the selector data column?", true, responseBodyArrayList);
		AppendHtmlField ("Selector Field", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (selectorTable, false), 30, 40, 
			true, responseBodyArrayList);
		String filterString = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the filter that determines which selector gets preselected? To call", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "upon the current record in a sequence, user the keyword <i>this</i> in the form of", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "~this.MySourceTable.MySourceField~", true, responseBodyArrayList);
		AppendHtmlField ("Filter", 1, "Wrongback2", 
			ConvertHtmlHexCodesToChars (filterString, false), 60, 120, 
			true, responseBodyArrayList);
		String displayString = GetValueFromDoubleTildeComboValue (wrongbackString, 4);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the display string that should appear for each item on the menu?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Refer to table.field values inside tildes in the form of ~MySourceTable.MySourceField~", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and include any punctuation or other words outside the tildes.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Leave this blank if you simply want the value in the first data column to display.", true, responseBodyArrayList);
		AppendHtmlField ("Display", 1, "Wrongback4", 
			ConvertHtmlHexCodesToChars (displayString, false), 60, 120, 
			true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_DB_ENTRY_FIELD)
		{
		// The entry field keeps its column name in Text. Wrongback packs 1 the table and 2 the
		// seed reference, while Feedback is the height from 1 to 80 rows and Shuffle the width
		// from 1 to 160 characters.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field you want the user to enter?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", 
			ConvertHtmlHexCodesToChars (textString, false), 30, 40, 
			true, responseBodyArrayList);
		String dataTableValue = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		String seed = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (dataTableValue, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Feedback", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " row";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (feedbackString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=160; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to seed the input field with some value from a data table,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the seed field in the blank below. Use dot notation to refer to", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "values retrieved from SQL commands issued earlier in this item.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Follow the data table by the column name, as in MyDataTable.MyColumnName", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback2", ConvertHtmlHexCodesToChars (seed, false), 
			60, 120, true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_DB_BEGIN_SEQUENCER)
		{
		// The begin-sequencer element stores the number of records per page in Shuffle, from 1 to
		// 80. Required fields go in Wrongback, which honours the file marker, and a table name
		// goes in Feedback; Text is always sent as "-1".
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How many records should be displayed at once?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " record";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (sShuffleIntAsString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to display a record only if certain fields contain values,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "list the fields in the box below, separating the fields by one or more spaces.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To require that two fields not be empty, for example, type them in the form of:", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "~MyDataTable.MyDataField~ ~MyDataTable.MyOtherDataField~", true, responseBodyArrayList);
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 2, 70, wrongbackString, true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to display all of the records from a certain table, enter the name", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "of the table that contains the number of records you want displayed at once.", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", "-1", 0, 0, 
			true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_DB_END_SEQUENCER)
		{
		// The end-sequencer element has no settings and is handled like Parameter 10, ending the
		// form with Continue.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The end sequencer element has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can move it or delete it, but it has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
	  	{
		// The next and previous sequencer buttons store their label in Text. Feedback names the
		// table whose end (for next) or start (for previous) of data disables the button, and
		// Shuffle and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the data sequencer's next button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want the next button to be disabled when there is no more data,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter the name of the table from which that data is being read.", true, responseBodyArrayList);
		AppendHtmlField ("Table", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
	  	{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the data sequencer's previous button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want the previous button to be disabled when there is no previous data,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter the name of the table from which that data is being read.", true, responseBodyArrayList);
		AppendHtmlField ("Table", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
	  	{
		// The update button stores its label in Text and the target screen in Feedback. The fields
		// to send along go in a twelve-row Wrongback area, and Shuffle is carried as a kind-3
		// field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the data sequencer's update button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent after clicking this button?", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Feedback", "Serf Object Menu", feedbackString, eventIDString, 
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the current record in a sequence of records,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the keyword <i>this</i> in the form of this.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString 
			(wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 12, 70, 
			ConvertHtmlHexCodesToChars (wrongbackString, false), true, false,
			userHash, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_AJAX_GRADED_LAUNCH_BUTTON)
	  	{
		// The graded launch button stores its label in Text and the link it triggers in a two-row
		// Feedback area. Shuffle and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the launch button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What link should trigger when the user clicks this button?", true, responseBodyArrayList);
		AppendHtmlTextArea ("Feedback", 2, 70, ConvertHtmlHexCodesToChars (feedbackString, false), 
				true, false, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_LOGOUT_FORM_BUTTON)
	  	{
		// The logout button stores its label in Text and, in Shuffle, the course chosen from the
		// Courses table. Feedback and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the logout button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Into what course should the user be switched when logging off?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Note: If the user does not have access to this course, the user's default course will appear.", true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "Courses",
			"No course right now.", "0", "CourseID", "", 
			"", "Title", "", "", "", "", "", "", "CourseID", 
			sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_LOGON_FORM_BUTTON)
	  	{
		// The logon button stores its label in Text and the course in Shuffle, like the logout
		// button. Feedback holds the screen shown when logon fails, chosen from the object menu.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the logon button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Into what course should the user be switched when logging on?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Note: If the user does not have access to this course, the user's default course will appear.", true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "Courses",
			"No course right now.", "0", "CourseID", "", 
			"", "Title", "", "", "", "", "", "", "CourseID", 
			sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the logon fails, to what screen should the user be sent?", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Feedback", "Serf Object Menu", feedbackString, eventIDString, 
		userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_LOGON_FORM_PASSWORD_FIELD)
		{
		// The logon-form password field stores its size in Text, offered from 1 to 16 characters
		// and matched by string. The other three columns are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the password field?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=16; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (textString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_LOGON_FORM_USER_NAME_FIELD)
		{
		// The logon-form user-name field uses the same layout as the password field, with sizes
		// from 1 to 50.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the user name field?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=50; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			if (j.ToString().Equals (textString))
				{bCheckedFlag = true;}
			else
				{bCheckedFlag = false;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT)
		{
		// The redirect branches for a missing field, a taken e-mail or user name, mismatched
		// passwords and a malformed e-mail post only Text, the screen chosen from the object menu.
		// Their other columns are not written into the form.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If a required field is missing, the user will receive an error message.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if a required field is missing.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Text", "Serf Object Menu", 
			textString, eventIDString, userHash, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT)
		{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the e-mail address is already in use, the user will receive an error message.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the e-mail address is already taken.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Text", "Serf Object Menu", 
			textString, eventIDString, userHash, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT)
		{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the user name is already in use, the user will receive an error message.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the user name is already taken.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Text", "Serf Object Menu", 
			textString, eventIDString, userHash, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT)
		{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the password fields do not patch, the user will receive an error message.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the password fields do not match.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Text", "Serf Object Menu", 
			textString, eventIDString, userHash, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT)
		{
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the e-mail address is malformed, the user will receive an error message.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The user will either see the default error message, or you can specify the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "screen to which the user will be taken if the e-mail address is malformed.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Text", "Serf Object Menu", 
			textString, eventIDString, userHash, responseBodyArrayList);
		}
		

	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT)
		{
		// The before-e-mail redirect also stores its screen in Text and carries Shuffle, Wrongback
		// and Feedback as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "When the user clicks to register, an e-mail message will be sent providing", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the user with a link to click in order to complete the registration process.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The user will either see the default notice explaining this, or you can specify ", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the screen to which the user will be taken when the user clicks to register.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Text", "Serf Object Menu", 
			textString, eventIDString, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION)
		{
		// The verification-mail element stores replacements for the introduction and conclusion in
		// Text and Feedback. Each is hex-decoded once, with no file-marker check. Wrongback packs
		// 1 the subject and 2 the sender address, read into locals named doLeadingSpace and
		// doTrailingSpace.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "When Serf sends the user an e-mail message during the final stage of registration,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the message consists of three parts. First comes an introduction that concludes", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "by prompting the user to click the verification link, second comes the link", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "itself, and then comes a concluding message.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>To replace the introduction, type your substitution in the", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "box below. Be sure to prompt the user to click the verification link.", true, responseBodyArrayList);
		textString = ConvertHtmlHexCodesToChars (textString, false);
		AppendHtmlTextArea ("Text", 12, 70, textString, true, false,
		userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>To replace the conclusion, type your substitution in the box below.", 
		true, responseBodyArrayList);
		feedbackString = ConvertHtmlHexCodesToChars (feedbackString, false);
		AppendHtmlTextArea ("Feedback", 12, 70, feedbackString, true, false,
		userHash, responseBodyArrayList);
		String doLeadingSpace = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>You can also specify a customized subject for the mail message.", true, responseBodyArrayList);
		AppendHtmlField ("Subject", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (doLeadingSpace, false), 30, 40, 
			true, responseBodyArrayList);
		String doTrailingSpace = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
			"<p>Finally, you can specify the e-mail address from which the message will be sent.", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback2", doTrailingSpace, 60, 120, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT)
		{
		// The after-e-mail redirect matches the before-e-mail branch: the screen goes in Text, and
		// the other three columns are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "After the user receives the e-mail message and clicks the link to complete", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the registration process, the user will be served a screen prompting to log on.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The user will either see the default logon prompt, or you can specify ", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the screen to which the user will be taken when the user clicks to register.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Text", "Serf Object Menu", 
			textString, eventIDString, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_DATE_DISPLAY_FIELD)
		{
		// The date display field stores the table in Wrongback and the field name in Text, both
		// hex-decoded for display. Shuffle and Feedback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this field exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", ConvertHtmlHexCodesToChars (wrongbackString, false), 
			30, 40, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the field you want to display from that table?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", ConvertHtmlHexCodesToChars (textString, false), 
			30, 40, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
			sShuffleIntAsString, 0, 0, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_DATE_EDIT_FIELD)
		{
		// The date edit field uses the same roles as the date display field, with the column name
		// in Text and the table in Wrongback.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the column name of the date field you want to edit?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", ConvertHtmlHexCodesToChars (textString, false), 
			30, 40, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", ConvertHtmlHexCodesToChars (wrongbackString, false), 
			30, 40, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_DATE_ENTRY_FIELD)
		{
		// The date entry field adds a seed reference in Feedback, in a visible field sized 60 and
		// 120, and carries Shuffle as a kind-3 field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the column name of the date field you want the user to enter?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", 
			ConvertHtmlHexCodesToChars (textString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (wrongbackString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to seed the input field with some value from a data table,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the seed field in the blank below. Use dot notation to refer to", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "values retrieved from SQL commands issued earlier in this item.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Follow the data table by the column name, as in MyDataTable.MyColumnName", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Feedback", 
			ConvertHtmlHexCodesToChars (feedbackString, false), 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
			true, responseBodyArrayList);
		}
	else if (parameterInt == c.ELEMENT_SEARCH_PHRASE)
		{
		// The search-phrase element reads both sizes as numbers: Text is the rows from 1 to 80 and
		// Shuffle the characters from 1 to 160. Both must hold integer text within Int16 range for
		// Convert.ToInt16 to succeed. Feedback and Wrongback are sent with a null value.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This element displays a field in which the user will type the search phrase.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList);
		int textStringValue = System.Convert.ToInt16 (textString);
		int sShuffleIntAsStringValue = System.Convert.ToInt16 (sShuffleIntAsString);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " row";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == textStringValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=160; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == sShuffleIntAsStringValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", null, 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", null, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_SEARCH_AND)
		{
		// The AND and NOT elements use the search-phrase pattern, but Text is a width in
		// characters, and the second menu is labelled as a maximum, such as "3 max characters".
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This element displays a field in which the user will type the AND word or phrase.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList);
		int textStringValue = System.Convert.ToInt16 (textString);
		int sShuffleIntAsStringValue = System.Convert.ToInt16 (sShuffleIntAsString);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == textStringValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the maximum number of characters the user may enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=160; j++)
			{
			one = "" + j + " max character";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == sShuffleIntAsStringValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", null, 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", null, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_SEARCH_NOT)
		{
		// The NOT element is laid out exactly like the AND element above.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This element displays a field in which the user will type the NOT word or phrase.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What size do you want to make the field's entry box?", true, responseBodyArrayList);
		int textStringValue = System.Convert.ToInt16 (textString);
		int sShuffleIntAsStringValue = System.Convert.ToInt16 (sShuffleIntAsString);
		BeginHtmlDropdownMenu ("Text", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=80; j++)
			{
			one = "" + j + " character";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == textStringValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the maximum number of characters the user may enter?", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		j = 1;
		for (j=1; j<=160; j++)
			{
			one = "" + j + " max character";
			if (j > 1)
				{one = one + "s";}
			bCheckedFlag = false;
			if (j == sShuffleIntAsStringValue)
				{bCheckedFlag = true;}
			AppendHtmlDropdownMenu (j.ToString(), one, bCheckedFlag, responseBodyArrayList);
			}
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", null, 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", null, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_SEARCH_IN)
		{
		// The search-in element stores the column in Text and the data source in Shuffle.
		// Wrongback packs 1 the table, 2 a foreign-key column and 3 the primary table, each
		// returned under its own field name. Feedback is sent with a null value.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field to be searched?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", ConvertHtmlHexCodesToChars (textString, false), 
			30, 40, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList);
		String s1 = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (s1, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to search a relation, what is the column name of the foreign key?", true, responseBodyArrayList);
		String s2 = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlField ("Foreign Key", 1, "Wrongback2", 
			ConvertHtmlHexCodesToChars (s2, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what data table is this the primary key?", true, responseBodyArrayList);
		String s3 = GetValueFromDoubleTildeComboValue (wrongbackString, 3);
		AppendHtmlField ("Primary Table", 1, "Wrongback3", 
			ConvertHtmlHexCodesToChars (s3, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source that contains these tables?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "DataSources",
			"Default Serf Database", "0", "DataSourceID", "", 
			"", "Title", "", "", "", "", "", "", "DataSourceID", 
			sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", null, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_SEARCH_IN_CHECKBOX)
		{
		// The checkbox search element stores the checkbox label in Feedback, the column in Text,
		// the whole Wrongback as the table, and the data source in Shuffle.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the label you want to appear onscreen alongside the checkbox?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Feedback", 
			ConvertHtmlHexCodesToChars (feedbackString, false), 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field to be searched?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", ConvertHtmlHexCodesToChars (textString, false), 
			30, 40, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (wrongbackString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data source in which", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "this table exists?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the data source from the list below.", true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable ("Shuffle", 1, "DataSources",
			"Default Serf Database", "0", "DataSourceID", "", 
			"", "Title", "", "", "", "", "", "", "DataSourceID", 
			sShuffleIntAsString, 60, userHash, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_SEARCH_BUTTON)
		{
		// The search button stores its label in Text, the results screen in Feedback and the
		// fields to send in Wrongback. Shuffle is always sent as "-1".
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the label that will appear inside the search button:", true, responseBodyArrayList);
		AppendHtmlField ("Label", 1, "Text", textString, 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent after clicking this button?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This screen should contain a database viewer, to which the search results", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "will be available in a datatable called SerfSearchResults.", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Feedback", "Serf Object Menu", 
			feedbackString, eventIDString, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of an input field you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the table and field separated by a period,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu that you created in this", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "database viewer, insert the name of the source table, selector table, and selector field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the current record in a sequence of records,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the keyword <i>this</i> in the form of this.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		if (wrongbackString.StartsWith ("~~file~~"))
			{wrongbackString = ConvertHtmlHexCodesToChars (GetSegmentsFromLongStringIntoString (
			wrongbackString.Substring (8), false, userHash, responseBodyArrayList), false);}
		AppendHtmlTextArea ("Wrongback", 12, 70, ConvertHtmlHexCodesToChars (wrongbackString, false), 
			true, false, userHash, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", "-1", 0, 0, 
		true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_RETRIEVE_SEARCH_RESULTS)
		{
		// The retrieve-search-results element has no settings to edit and ends with Continue. It
		// sends Text back hex-decoded, and sends Wrongback "", Shuffle "-1" and Feedback "" as
		// fixed values.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Search results are passed from the search processor in a table", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "from which you can retrieve the search results.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The default name of this table is SerfSearchResults.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", 
			ConvertHtmlHexCodesToChars (textString, false), 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", "", 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", "-1", 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", "", 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_REMOVE_DUPLICATE_HITS)
	  	{
		// The remove-duplicates element stores the column in Text and the table in Wrongback, and
		// sends Shuffle "-1" and Feedback "" as fixed values.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the column name of the field that must not be duplicated?", true, responseBodyArrayList);
		AppendHtmlField ("Name", 1, "Text", ConvertHtmlHexCodesToChars (textString, false), 
			30, 40, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the data table in which this column exists?", true, responseBodyArrayList);
		AppendHtmlField ("Data Table", 1, "Wrongback", 
			ConvertHtmlHexCodesToChars (wrongbackString, false), 30, 40, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", "-1", 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", "", 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_TRANSPARENT_SPACER)
	  	{
		// The transparent spacer uses visible fields sized 5 and 10: Text holds the width and
		// Shuffle the height.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How wide do you want the transparent spacer to be?", true, responseBodyArrayList);
		AppendHtmlField ("Width", 1, "Text", textString, 
			5, 10, true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "How high do you want the transparent spacer to be?", true, responseBodyArrayList);
		AppendHtmlField ("Height", 1, "Shuffle", sShuffleIntAsString, 
			5, 10, true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", wrongbackString, 0, 0, 
			true, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_DB_BRANCH_ON_CONDITION)
	  	{
		// The branch-on-condition element stores the table.field to test in Text and the operator
		// in Shuffle, "1" for Equals and "2" for Not Equal. Feedback holds the target screen.
		// Wrongback packs 1 the comparison value and 2 the fields to send.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The fields below let you set the parameters for a conditional branch.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To refer to the value of fields in tables of the current dataset,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu, insert the name of the source table, selector table,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and selector field in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>What is the database table.field whose contents will be tested?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Text", textString, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to set the comparison operator.", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlDropdownMenu ("1", "Equals", bCheckedFlag, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlDropdownMenu ("2", "Not Equal", bCheckedFlag, responseBodyArrayList);
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		String seed = GetValueFromDoubleTildeComboValue (wrongbackString, 1);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the value to be tested against?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To test for null values, use the keyword null.", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", seed, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To what screen should the user be sent if this condition is met?", true, responseBodyArrayList);
		AppendHtmlDropDownSerfEventLinkMenu ("Feedback", "Serf Object Menu", 
			feedbackString, eventIDString, userHash, responseBodyArrayList);
		String myThirdField = GetValueFromDoubleTildeComboValue (wrongbackString, 2);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want the value of one or more fields to be sent along with the branch to", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "another screen, specify the data fields you want sent.", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback2", myThirdField, 60, 120, 
			true, responseBodyArrayList);
		}
	
	else if (parameterInt == c.ELEMENT_DB_BEGIN_DO_ON_CONDITION)
	  	{
		// The begin-do element stores the tested table.field in Text, the operator in Shuffle and
		// the whole Wrongback as the comparison value, unsplit. Feedback is carried as a kind-3
		// field.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This element begins a loop inside of which Serf will do things only if a certain condition is met.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To end the loop, you insert the end loop element at the point where you want conditional processing to stop.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The fields below let you set the parameters for this conditional do loop.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To refer to the value of fields in tables of the current dataset,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu, insert the name of the source table, selector table,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and selector field in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>What is the database table.field whose contents will be tested?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Text", textString, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to set the comparison operator.", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlDropdownMenu ("1", "Equals", bCheckedFlag, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlDropdownMenu ("2", "Not Equal", bCheckedFlag, responseBodyArrayList);
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the value to be tested against?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To test for null values, use the keyword null.", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
			true, responseBodyArrayList);
		}
	
	else if (parameterInt == c.ELEMENT_DB_END_DO_ON_CONDITION)
		{
		// The end-loop element has no settings and is handled like Parameter 10.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The end loop element has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can move it or delete it, but it has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_VARIABLE_ASSIGN_VALUE)
	  	{
		// The variable-assignment element stores the variable name in Text and the value in
		// Feedback, both in visible fields. Shuffle and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of the variable to which you want to assign a value?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Text", textString, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the value you want assigned to this variable?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Feedback", feedbackString, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a field in a currently loaded dataset,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "surrounded by ~, such as ~MyDataTable.MyDataField~,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
			false, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_BEGIN_IF_BLOCK)
	  	{
		// The begin-if element uses the same Text, Shuffle, Wrongback and Feedback roles as the
		// begin-do element. Its tested name may also be a system variable starting with $.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"This element begins an if block within which Serf will do things only if a certain condition is met.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"To end the block, you insert the end if element at the point where you want conditional processing to stop.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The fields below let you set the parameters for this conditional if block.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To refer to the value of fields in tables of the current dataset,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "insert the name of the table and field separated by a period,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as MyDataTable.MyDataField,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and replace <i>MyDataTable</i> by the actual name of the table, and", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "replace <i>MyDataField</i> by the actual name the data field", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "has in that table.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To include the value of a menu, insert the name of the source table, selector table,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and selector field in the form of MySourceTable.MySelectorTable.MySelectorField.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"To test against the value of a system variable, begin the variable with the symbol $,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
		"as in $NumberOfCourses, which tells how many channels the user is on.", 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>What is the name of the variable or the database table.field whose contents will be tested?", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Text", textString, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to set the comparison operator.", true, responseBodyArrayList);
		BeginHtmlDropdownMenu ("Shuffle", 1, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("1"))
			{bCheckedFlag = true;}
		AppendHtmlDropdownMenu ("1", "Equals", bCheckedFlag, responseBodyArrayList);
		bCheckedFlag = false;
		if (sShuffleIntAsString.Equals ("2"))
			{bCheckedFlag = true;}
		AppendHtmlDropdownMenu ("2", "Not Equal", bCheckedFlag, responseBodyArrayList);
		ConcludeHtmlDropdownMenu (responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the value to be tested against?", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To test for null values, use the keyword null.", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Wrongback", wrongbackString, 60, 120, 
			true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
			true, responseBodyArrayList);
		}
		
	else if (parameterInt == c.ELEMENT_END_IF_BLOCK)
		{
		// The end-if element has no settings and is handled like Parameter 10.
		bDisplayDoneMessage = true;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The end if element has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can move it or delete it, but it has no parameters to edit.", true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Text", " ", 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", 
		sShuffleIntAsString, 0, 0, false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Feedback", feedbackString, 0, 0, 
		false, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		false, responseBodyArrayList);
		}

	else if (parameterInt == c.ELEMENT_XML_XSL_TRANSFORM)
	  	{
		// The XML transform element stores the XML source in Text and the XSL source in Feedback.
		// Shuffle and Wrongback are carried as kind-3 fields.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the source of the XML to be transformed. If you do not prefix the source with a path,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will first look for a dataset by that name before looking for the XML source as a file.", true, responseBodyArrayList);
		AppendHtmlField ("XML Source", 1, "Text", textString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the source of the XSL Transformation:", true, responseBodyArrayList);
		AppendHtmlField ("XSL Transform", 1, "Feedback", feedbackString, 30, 40, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Shuffle", sShuffleIntAsString, 0, 0, 
		true, responseBodyArrayList);
		AppendHtmlField (null, 3, "Wrongback", wrongbackString, 0, 0, 
		true, responseBodyArrayList);
		}
	
	// Branches that left bDisplayDoneMessage false get two lines of instruction and an Edit
	// button. The others get only a Continue button. A Parameter that matched no branch also takes
	// the Edit path, with "Then click".
	if (bDisplayDoneMessage == 
		false)
		{
		one = "Click";
		if (bFirstTimeThrough_Dropdown)
			{one = "Then click";}
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, one
			+ " the Edit button to modify the element,", true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Edit", false, responseBodyArrayList);
		}
	else
		{AppendHtmlSubmitButton ("Continue", false, responseBodyArrayList);}
		
	// The identifiers parsed from the command are echoed back attribute-encoded, together with
	// Parameter, so the posted form carries the element's item, position and context. Parameter is
	// an int and needs no encoding.
	AppendHtmlField (null, 3, "ItemID", HttpUtility.HtmlAttributeEncode (itemIDString), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "Parameter", parameterInt.ToString(), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "Position", HttpUtility.HtmlAttributeEncode (positionString), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "EventID", HttpUtility.HtmlAttributeEncode (eventIDString), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "SyllabusID", HttpUtility.HtmlAttributeEncode (syllabusIDString), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "PoolID", HttpUtility.HtmlAttributeEncode (poolIDString), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "PoolPosition", HttpUtility.HtmlAttributeEncode (poolPositionString), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "ModuleID", HttpUtility.HtmlAttributeEncode (moduleIDString), 0, 0, 
		false, responseBodyArrayList);
	AppendHtmlField (null, 3, "ReturnPosition", HttpUtility.HtmlAttributeEncode (returnPositionString), 0, 0, 
		false, responseBodyArrayList);
	// The frame is closed before the form, in reverse order of opening, so the frame's markup
	// stays nested inside the form.
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	ConcludeHtmlForm (true, responseBodyArrayList);
	// The user-type options are appended after the form closes, so they are not part of the edit
	// post.
	AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash,
	c.bCenteringDueToSidebar, responseBodyArrayList);
	} // ends displayEditElementForm method

}
}
