/*
 * Builds the HTML form for inserting a new syllabus entry of a chosen category next to an existing
 * event, and appends it to responseBodyArrayList. Category and EventID are read from the request;
 * if either is missing, an error heading is emitted and control passes to editSyllabus instead.
 * Otherwise a first pass over the category picks the heading, the post target under Default.aspx
 * and some wording strings. A series of independent category tests then appends the sections that
 * apply, and fields a category doesn't prompt for are still emitted with fixed values. After the
 * Insert button some categories get delete and navigation links, and EventID and Category are
 * echoed into the form last so the posted insert carries them.
 */
using System;

namespace Serf {
	public partial class Syllabus : Utility {
	/// <summary>
	/// userHash must hold the actor's ID, Course and Syllabus as boxed ints and the current
	/// HttpRequest under "HttpRequest". All output goes into responseBodyArrayList in call order,
	/// so the order of the Append/Begin/Conclude calls below is the order of the page. Nothing is
	/// returned, and the method reads no state other than userHash and the request.
	/// </summary>
	public void displayCreateEventForm(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList) {
		// Obtain the data from the user hash and the request
		int actorID = (int)userHash["ID"];
		// These unbox casts throw InvalidCastException if the stored value isn't an int, and
		// NullReferenceException if the key is absent. The method has no fallback for either case.
		int actorCourseID = (int)userHash["Course"];
		int actorSyllabusID = (int)userHash["Syllabus"];
		// The request comes from userHash and not from a parameter, so the caller must store it
		// there before calling.
		System.Web.HttpRequest httpRequest = (System.Web.HttpRequest)userHash["HttpRequest"];

		// The HttpRequest indexer looks the name up across the query string, form, cookies and
		// server variables, and returns null when none has it. That is why both values are
		// null-checked below.
		string category = httpRequest["Category"];
		string eventID = httpRequest["EventID"];

		// The null test must come first: the short-circuit || skips category.ToString() when
		// category is null, and calling it on null would throw. An empty string counts as missing.
		// After the error text, editSyllabus(0, ...) redraws the syllabus editor, and the return
		// keeps the insert form from being built under the error.
		if (category == null || (category.ToString().CompareTo("") == 0)) {		// The wizard will not let this happen
			AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because no category was specified.<p>", true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			editSyllabus(0, userHash, responseBodyArrayList);
			return;
		}
		// eventID is checked the same way because later it is parsed with Convert.ToInt32 for the
		// position links and echoed back as a form field. An empty value would make that parse
		// throw.
		if (eventID == null || (eventID.ToString().CompareTo("") == 0)) {		// The wizard will not let this happen
			AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because no EventID was specified.<p>", true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			editSyllabus(0, userHash, responseBodyArrayList);
			return;
		}

		// Used only as the fill for the sized tables that hold the Format radio buttons.
		string fillColor2 = (string)userHash["FillColor2"];
		string headingString = "";
		// The post target starts from this value, and each category branch below appends a
		// Default.aspx query. For example, category "2" gives this value followed by
		// "/Default.aspx?insertEventTitle". A category matched by no branch leaves action as this
		// bare value and headingString empty, yet the form is still drawn.
		string action = c.sMyIPAddress;
		// Reused as scratch for the sentences built from metatypeString in the item finder
		// section.
		string insertedText = "";
		// Holds the label passed to the database-fed dropdown in the item finder section. Later it
		// is overwritten with the weight and deadline prompts, so the dropdown must be emitted
		// before that point, as it is.
		string queryText = "";
		// Filled only for the categories that pick an existing database object (questions, frames,
		// exams, strands, surveys, self-assessments and the item types). It is spliced into
		// sentences such as "You can either insert an existing question or create a new one."
		string metatypeString = "";
		// Spliced into the weight and deadline prompts. Categories 8, 9, 22 and the embedded
		// assignment set it to "assignment", the question and item types set it to "item", and 19
		// sets it to "exam". Category 5 keeps "event", so its prompt reads "If this event counts
		// toward...".
		string auxString = "event";	// Until we know otherwise
		
		// Decide what screen to display (insert item page would be the most common next action)
		if (category.CompareTo("1") == 0) {		// ("Textual Content");
			// Categories 1, 3, 6 and the include file all post to insertEventItem, so that handler
			// must tell them apart by the Category value echoed at the end of the form.
			headingString = "Insert Textual Content";
			action += "/Default.aspx?insertEventItem";
		}
		else if (category.CompareTo("2") == 0) {		// ("Class Titles");
			// Category 2, like 4 and 7 below, posts to insertEventTitle and later gets the primary
			// indexing value instead of the secondary one.
			headingString = "Insert a Class Title";
			action += "/Default.aspx?insertEventTitle";
		}
		else if (category.CompareTo("3") == 0) {		// ("Generic Items");
			headingString = "Insert a Generic Item";
			action += "/Default.aspx?insertEventItem";
		}
		else if (category.CompareTo("4") == 0) {		// ("Generic Titles");
			headingString = "Insert a Generic Title";
			action += "/Default.aspx?insertEventTitle";
		}
		else if (category.CompareTo("5") == 0) {		// ("Assignments");
			// Category 5 is the only assignment branch that doesn't set auxString, so its weight
			// prompt says "event".
			headingString = "Insert a Web Portfolio Assignment";
			action += "/Default.aspx?insertEventAssignment";
		}
		else if (category.CompareTo("6") == 0) {		// ("Preamble Items");
			headingString = "Insert a Preamble Item";
			action += "/Default.aspx?insertEventItem";
		}
		else if (category.CompareTo("7") == 0) {		// ("Preamble Titles");
			headingString = "Insert a Preamble Title";
			action += "/Default.aspx?insertEventTitle";
		}
		else if (category.CompareTo("8") == 0) {		// ("Observational Assignments");
			headingString = "Insert an Observational Assignment";
			action += "/Default.aspx?insertEventAssignment";
			// auxString switches here, which changes only the wording of the weight and deadline
			// prompts.
			auxString = "assignment";
		}
		else if (category.CompareTo("9") == 0) {		// ("Query Assignments");
			headingString = "Insert a Web Query Assignment";
			action += "/Default.aspx?insertEventAssignment";
			auxString = "assignment";
		}
		else if (category.CompareTo("10") == 0) {		// ("Multimedia Graphics");
			headingString = "Insert a Multimedia Graphic";
			// Categories 10, 11, 12 and the web site constant all post to insertEventMultimedia
			// and later get the same prefix, hypertext, suffix and link fields.
			action += "/Default.aspx?insertEventMultimedia";
		}
		else if (category.CompareTo("11") == 0) {		// ("Multimedia Movies");
			headingString = "Insert a Multimedia Movie";
			action += "/Default.aspx?insertEventMultimedia";
		}
		else if (category.CompareTo("12") == 0) {		// ("Multimedia Sounds");
			headingString = "Insert a Multimedia Sound";
			action += "/Default.aspx?insertEventMultimedia";
		}
		else if (category.CompareTo(c.TYPE_MULTIMEDIA_WEBSITE.ToString()) == 0) {
			headingString = "Insert a Multimedia Web Site";
			action += "/Default.aspx?insertEventMultimedia";
		}
		else if (category.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0) {
			headingString = "Insert an Include File";
			action += "/Default.aspx?insertEventItem";
		}
		else if (category.CompareTo("13") == 0) {		// ("True/False Questions");
			headingString = "Insert a True/False Question";
			// The question categories 13 to 17 post to insertItem rather than an insertEvent
			// target. queryText becomes the label of the existing-item dropdown later on.
			action += "/Default.aspx?insertItem";
			metatypeString = "question";
			queryText = "True/false questions";
			auxString = "item";
		}
		else if (category.CompareTo("14") == 0) {		// ("Multiple Choice Questions");
			headingString = "Insert a Multiple Choice Question";
			action += "/Default.aspx?insertItem";
			metatypeString = "question";
			queryText = "Multiple choice questions";
			auxString = "item";
		}
		else if (category.CompareTo("15") == 0) {		// ("Fill-in Questions");
			headingString = "Insert a Fill-in-the-blank Question";
			action += "/Default.aspx?insertItem";
			metatypeString = "question";
			queryText = "Fill-in-the-blank questions";
			auxString = "item";
		}
		else if (category.CompareTo("16") == 0) {		// ("Short Answer Questions");
			headingString = "Insert a Short Answer Question";
			action += "/Default.aspx?insertItem";
			metatypeString = "question";
			queryText = "Short answer questions";
			auxString = "item";
		}
		else if (category.CompareTo("17") == 0) {		// ("Slider Questions");
			headingString = "Insert a Slider Question";
			action += "/Default.aspx?insertItem";
			metatypeString = "question";
			queryText = "Slider questions (Likert scale)";
			auxString = "item";
		}
		else if (category.CompareTo("18") == 0) {		// ("Expository Frames");
			headingString = "Insert an Expository Frame";
			action += "/Default.aspx?insertItem";
			metatypeString = "frame";
			queryText = "Expository frames";
			auxString = "item";
		}
		else if (category.CompareTo("19") == 0) {		// ("Exams");
			headingString = "Insert an Examination";
			// Exams are the first of four module categories (19, 20, 28, 29). Each has its own
			// post target, and each later selects from modules filtered by ModuleType instead of
			// from items filtered by Category.
			action += "/Default.aspx?insertExam";
			metatypeString = "exam";
			queryText = "Examinations";
			auxString = "exam";
		}
		else if (category.CompareTo("20") == 0) {		// ("Strands");
			headingString = "Insert a Strand of Instruction";
			// Strands use "strand" as metatypeString but "item" as auxString, so the finder text
			// and the weight prompt use different nouns.
			action += "/Default.aspx?insertStrand";
			metatypeString = "strand";
			queryText = "Strands of instruction";
			auxString = "item";
		}
		else if (category.CompareTo("22") == 0) {		// ("Submit Assignments");
			headingString = "Insert a Submit File Assignment";
			// Category 22 posts to the same insertEventAssignment target as 5, 8, 9 and the
			// embedded assignment.
			action += "/Default.aspx?insertEventAssignment";
			auxString = "assignment";
		}
		else if (category.CompareTo(c.ITEM_EMBEDDED_ASSIGNMENT.ToString()) == 0) {
			headingString = "Insert an Embedded Assignment";
			action += "/Default.aspx?insertEventAssignment";
			auxString = "assignment";
		}
		else if (category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0) {
			headingString = "Insert an Ajax Graded Launch";
			// The Ajax graded launch posts to insertItem like the item types, but it is also
			// listed in the heading, weight and index sections that the event categories use.
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Ajax Graded Launch";
			auxString = "item";
		}
		else if (category.CompareTo("23") == 0) {		// ("Image Maps");
			headingString = "Insert an Image Map";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Image maps";
			auxString = "item";
		}
		else if (category.CompareTo("24") == 0) {		// ("Student Control Panels");
			headingString = "Insert a Student Control Panel";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Student control panels";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_ASSISTANT_CONTROL_PANEL.ToString()) == 0) {
			headingString = "Insert a Teaching Assistant Control Panel";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Assistant control panels";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_INSTRUCTOR_CONTROL_PANEL.ToString()) == 0) {
			headingString = "Insert an Instructor Control Panel";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Instructor control panels";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_ADMINISTRATOR_CONTROL_PANEL.ToString()) == 0) {
			headingString = "Insert an Administrator Control Panel";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Administrator control panels";
			auxString = "item";
		}
		else if (category.CompareTo("25") == 0) {		// ("Menu Bars");
			headingString = "Insert a Menu Bar";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Student menu bars";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_ASSISTANT_MENU_BAR.ToString()) == 0) {
			// All four menu-bar branches share this heading. Only queryText, which labels the
			// existing-item dropdown, tells them apart on screen.
			headingString = "Insert a Menu Bar";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Assistant menu bars";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_INSTRUCTOR_MENU_BAR.ToString()) == 0) {
			headingString = "Insert a Menu Bar";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Instructor menu bars";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_ADMINISTRATOR_MENU_BAR.ToString()) == 0) {
			headingString = "Insert a Menu Bar";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Administrator menu bars";
			auxString = "item";
		}
		else if (category.CompareTo("26") == 0) {		// ("Banners");
			headingString = "Insert a Banner";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Banners";
			auxString = "item";
		}
		else if (category.CompareTo("27") == 0) {		// ("Trailers");
			headingString = "Insert a Trailer";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Trailers";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_LEFT_SIDEBAR.ToString()) == 0) {
			headingString = "Insert a Left Sidebar";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Left Sidebars";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_RIGHT_SIDEBAR.ToString()) == 0) {
			headingString = "Insert a Right Sidebar";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Right Sidebars";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_LOGON_FORM.ToString()) == 0) {
			headingString = "Insert a Logon Form";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Logon Forms";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_LOGOUT_FORM.ToString()) == 0) {
			headingString = "Insert a Logout Form";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Logout Forms";
			auxString = "item";
		}
		else if (category.CompareTo("28") == 0) {		// ("Surveys");
			headingString = "Insert a Survey";
			// Surveys post to insertSurvey and self-assessments post to insertDiagnostic. Each
			// also gets a Type field and its own delete link later.
			action += "/Default.aspx?insertSurvey";
			metatypeString = "survey";
			queryText = "Surveys";
			auxString = "item";
		}
		else if (category.CompareTo("29") == 0) {		// ("Self-assessments");
			headingString = "Insert a Self-assessment";
			action += "/Default.aspx?insertDiagnostic";
			metatypeString = "self-assessment";
			queryText = "Self-assessments";
			auxString = "item";
		}
		else if (category.CompareTo("30") == 0) {		// ("Custom Tables");
			headingString = "Insert a Custom Table";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Custom Tables";
			auxString = "item";
		}
		else if (category.CompareTo("31") == 0) {		// ("External Processes");
			headingString = "Insert an Externally Graded Object";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Externally Graded Objects";
			auxString = "item";
		}
		else if (category.CompareTo("32") == 0) {		// ("Ungraded External Processes");
			headingString = "Insert an Ungraded External Process";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Ungraded External Processes";
			auxString = "item";
		}
		else if (category.CompareTo("33") == 0) {		// ("Ticket Office");
			headingString = "Insert a Ticket Office";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Ticket Offices";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_DATABASE_VIEWER.ToString()) == 0) {
			headingString = "Insert a Database Viewer";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Database Viewers";
			auxString = "item";
		}
		else if (category.CompareTo(c.ITEM_SEARCH_FORM.ToString()) == 0) {
			headingString = "Insert a Search Form";
			action += "/Default.aspx?insertItem";
			metatypeString = "item";
			queryText = "Search Forms";
			auxString = "item";
		}
		
		// The form posts to the action chosen above. Everything appended until ConcludeHtmlForm at
		// the end belongs to this one form, including the EventID and Category fields.
		BeginHtmlForm("post", true, action, responseBodyArrayList);
		// The heading is empty if no category branch matched.
		AppendHtmlHeading(headingString, true, false, 2, userHash, responseBodyArrayList);
		// This frame is closed just before the form is closed at the end, so the two must stay
		// nested in this order.
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

		// Heading, Title, Subject
		if	(category.CompareTo("1") == 0 ||		// ("Textual Content");
			category.CompareTo("2") == 0 ||		// ("Class Titles");
			category.CompareTo("3") == 0 ||		// ("Generic Items");
			category.CompareTo("4") == 0 ||		// ("Generic Titles");
			category.CompareTo("5") == 0 ||		// ("Assignments");
			category.CompareTo("6") == 0 ||		// ("Preamble Items");
			category.CompareTo("7") == 0 ||		// ("Preamble Titles");
			category.CompareTo("8") == 0 ||		// ("Observational Assignments");
			category.CompareTo("9") == 0 ||		// ("Query Assignments");
			category.CompareTo("22") == 0 ||		// ("Submit Assignments");
			category.CompareTo(c.ITEM_EMBEDDED_ASSIGNMENT.ToString()) == 0 ||
			category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0 ||
			category.CompareTo("10") == 0 ||		// ("Multimedia Graphics");
			category.CompareTo("11") == 0 ||		// ("Multimedia Movies");
			category.CompareTo("12") == 0 ||		// ("Multimedia Sounds");
			category.CompareTo(c.TYPE_MULTIMEDIA_WEBSITE.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0) {
				// This Heading prompt is shown to the event-like categories and the Ajax graded
				// launch. The item types, exams, strands, surveys and self-assessments take a
				// Title field in the finder section instead.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In the following field, enter the heading or title that will identify this event.", true, responseBodyArrayList);
				AppendHtmlTextArea("Heading", 2, 30, null, true, false, userHash, responseBodyArrayList);
		}

		// Slot for 'Text'
		if (category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0) {
				// The Ajax graded launch doesn't get the Text section below, so an empty Text and
				// a fixed Format are emitted here. The insert handler therefore still receives
				// both names. "3" is the value the HTML option posts in the embedded-assignment
				// section.
				AppendHtmlField(null, 3, "Text", "", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Format", "3", 0, 0, false, responseBodyArrayList);
		}

		// Text and Format
		if	(category.CompareTo("1") == 0 ||		// ("Textual Content");
			category.CompareTo("3") == 0 ||		// ("Generic Items");
			category.CompareTo("5") == 0 ||		// ("Assignments");
			category.CompareTo("6") == 0 ||		// ("Preamble Items");
			category.CompareTo("8") == 0 ||		// ("Observational Assignments");
			category.CompareTo("9") == 0 ||		// ("Query Assignments");
			category.CompareTo("22") == 0 ||		// ("Submit Assignments");
			category.CompareTo("19") == 0 ||		// ("Exams");
			category.CompareTo("20") == 0 ||		// ("Strands");
			category.CompareTo("28") == 0 ||		// ("Surveys");
			category.CompareTo("29") == 0) {		// ("Self-assessments");
				// This Text and Format section is shared by the plain content, assignment and
				// module categories. The embedded assignment and the include file have their own
				// versions further down.
				AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the text that will appear on screen to provide content for this event.", true, responseBodyArrayList);
				AppendHtmlTextArea("Text", 12, 70, null, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want this content to flow onto the screen?", true, responseBodyArrayList);
				BeginHtmlSizedTable(true, 0, 0, 1, 0, "", fillColor2, "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

				// The default format preference is plain text unless userHash carries
				// "TextBoxDefaultFormatting". If that stored value equals none of the three
				// constants, no radio button in the group starts selected.
				string formatPref = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
				if (userHash.ContainsKey("TextBoxDefaultFormatting"))
					formatPref = (string)userHash["TextBoxDefaultFormatting"];
				bool checked_ = false;
				if (formatPref == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString())
					checked_ = true;
				// All three buttons share the name "Format", so only one value is posted. Each
				// button recomputes checked_ against formatPref, so at most one is preselected.
				AppendHtmlRadioButton("Format", c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString(), checked_, "Plain text (preserves carriage returns)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				checked_ = false;
				if (formatPref == c.TEXT_BOX_EDITING_PREFORMATTED.ToString())
					checked_ = true;
				AppendHtmlRadioButton("Format", c.TEXT_BOX_EDITING_PREFORMATTED.ToString(), checked_, "Preformatted (preserves all formatting)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				checked_ = false;
				if (formatPref == c.TEXT_BOX_EDITING_HTML.ToString())
					checked_ = true;
				AppendHtmlRadioButton("Format", c.TEXT_BOX_EDITING_HTML.ToString(), checked_, "HTML (ignores carriage returns)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				// The table opened above with fillColor2 is closed here. The Begin/Conclude pairs
				// for rows and cells must stay balanced, or later output nests wrongly.
				ConcludeHtmlTable(responseBodyArrayList, true);
		}
		
		// Prefix, Hypertext, Suffix, Link
		if	(category.CompareTo("10") == 0 ||		// ("Multimedia Graphics");
			category.CompareTo("11") == 0 ||		// ("Multimedia Movies");
			category.CompareTo("12") == 0 ||		// ("Multimedia Sounds");
			category.CompareTo(c.TYPE_MULTIMEDIA_WEBSITE.ToString()) == 0) {
				// For the multimedia categories the entry is text split around a clickable phrase.
				// Prefix comes before the link words, Hypertext is the clickable words, Suffix
				// comes after them, and Link is the target URL.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of text that will introduce this event, up to but not including", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the words that will serve as the hypertext trigger that will launch it:", true, responseBodyArrayList);
				AppendHtmlTextArea("Prefix", 5, 70, null, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the words the user will click to trigger this multimedia event:", true, responseBodyArrayList);
				AppendHtmlTextArea("Hypertext", 2, 50, null, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the rest of the text that comes after the hyperwords in this event:", true, responseBodyArrayList);
				AppendHtmlTextArea("Suffix", 5, 70, null, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the multimedia event the hypertext will trigger:", true, responseBodyArrayList);
				AppendHtmlTextArea("Link", 2, 50, "http://", true, false, userHash, responseBodyArrayList);
		}

		// Text, Format (embedded assignment)
		if (category.CompareTo(c.ITEM_EMBEDDED_ASSIGNMENT.ToString()) == 0) {
				// For the embedded assignment, the Text area holds markup or code, and the listed
				// Serf keywords in it are replaced at runtime as the on-screen text says.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of text and/or code that will embed this object onscreen.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In your code, you can include the following keywords, which Serf will replace", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "by their actual values at runtime: SerfKey, SerfActorID, SerfActorType, SerfCourseID,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfSyllabusID, SerfRosterID, SerfEventID, SerfInstructorID, SerfUserID, SerfUserType,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfCoursePrefix, SerfCourseSuffix, SerfCourseSection, SerfCourseTerm, SerfCourseTitle.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If your serf.config file contains a SerfVariableShifter the values will be encrypted.", true, responseBodyArrayList);
				AppendHtmlTextArea("Text", 5, 70, null, true, false, userHash, responseBodyArrayList);

				// The preference is looked up again because the earlier formatPref is scoped to
				// the other if-block. Both blocks read the same userHash key.
				string formatPref = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
				if (userHash.ContainsKey("TextBoxDefaultFormatting"))
					formatPref = (string)userHash["TextBoxDefaultFormatting"];
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want this content to flow onto the screen?", true, responseBodyArrayList);
				BeginHtmlSizedTable(true, 0, 0, 1, 0, "", fillColor2, "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				bool checked_ = false;
				if (formatPref == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString())
					checked_ = true;
				// Unlike the section above, the posted values here are the literals "1", "2" and
				// "3", while preselection still compares formatPref against the constants.
				AppendHtmlRadioButton("Format", "1", checked_, "Plain text (preserves carriage returns)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				checked_ = false;
				if (formatPref == c.TEXT_BOX_EDITING_PREFORMATTED.ToString())
					checked_ = true;
				AppendHtmlRadioButton("Format", "2", checked_, "Preformatted (preserves all formatting)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				checked_ = false;
				if (formatPref == c.TEXT_BOX_EDITING_HTML.ToString())
					checked_ = true;
				AppendHtmlRadioButton("Format", "3", checked_, "HTML (ignores carriage returns)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
		}

		// Text, Format (include item)
		if (category.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0) {
				// The include file shares the keyword notes with the embedded assignment, but its
				// Text field holds the URL of the file to include, in a two-row area.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In this include file, you can include the following keywords, which Serf will replace", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "by their actual values at runtime: SerfKey, SerfActorID, SerfActorType, SerfCourseID,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfSyllabusID, SerfRosterID, SerfEventID, SerfInstructorID, SerfUserID, SerfUserType,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "SerfCoursePrefix, SerfCourseSuffix, SerfCourseSection, SerfCourseTerm, SerfCourseTitle.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If your serf.config file contains a SerfVariableShifter the values will be encrypted.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL of the file to be included.", true, responseBodyArrayList);
				AppendHtmlTextArea("Text", 2, 70, null, true, false, userHash, responseBodyArrayList);
				// The include file gets no format choice. Format is fixed to "3", the same value
				// the HTML option posts in the embedded-assignment section.
				AppendHtmlField(null, 3, "Format", "3", 0, 0, false, responseBodyArrayList);
		}
		
		// Finding an item from the database
		if	(category.CompareTo("13") == 0 ||		// ("True/False Questions");
			category.CompareTo("14") == 0 ||		// ("Multiple Choice Questions");
			category.CompareTo("15") == 0 ||		// ("Fill-in Questions");
			category.CompareTo("16") == 0 ||		// ("Short Answer Questions");
			category.CompareTo("17") == 0 ||		// ("Slider Questions");
			category.CompareTo("18") == 0 ||		// ("Expository Frames");
			category.CompareTo("23") == 0 ||		// ("Image Maps");
			category.CompareTo("24") == 0 ||		// ("Student Control Panels");
			category.CompareTo(c.ITEM_ASSISTANT_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INSTRUCTOR_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo(c.ITEM_ADMINISTRATOR_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo("25") == 0 ||		// ("Menu Bars");
			category.CompareTo(c.ITEM_ASSISTANT_MENU_BAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INSTRUCTOR_MENU_BAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_ADMINISTRATOR_MENU_BAR.ToString()) == 0 ||
			category.CompareTo("26") == 0 ||		// ("Banners");
			category.CompareTo("27") == 0 ||		// ("Trailers");
			category.CompareTo(c.ITEM_LEFT_SIDEBAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_RIGHT_SIDEBAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_LOGON_FORM.ToString()) == 0 ||
			category.CompareTo(c.ITEM_LOGOUT_FORM.ToString()) == 0 ||
			category.CompareTo("19") == 0 ||		// ("Exams");
			category.CompareTo("20") == 0 ||		// ("Strands");
			category.CompareTo("28") == 0 ||		// ("Surveys");
			category.CompareTo("29") == 0 ||		// ("Self-assessments");
			category.CompareTo("30") == 0 ||		// ("Custom Tables");
			category.CompareTo("31") == 0 ||		// ("External Processes");
			category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0 ||
			category.CompareTo("32") == 0 ||		// ("Ungraded External Processes");
			category.CompareTo("33") == 0 ||		// ("Ticket Offices");
			category.CompareTo(c.ITEM_SEARCH_FORM.ToString()) == 0 ||
			category.CompareTo(c.ITEM_DATABASE_VIEWER.ToString()) == 0) {
				// In this finder section the user either picks an existing object from a
				// database-fed dropdown or types a title for a new one. metatypeString fills the
				// noun, so category 19 reads "You can either insert an existing exam or create a
				// new one."
				insertedText = "You can either insert an existing " + metatypeString + " or create a new one.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, insertedText, true, responseBodyArrayList);
				insertedText = "To insert an existing " + metatypeString + ", use the menu to select the " + metatypeString + ".";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, insertedText, true, responseBodyArrayList);

				// Each filter limits the choices to objects owned by the actor, by an instructor
				// listed in TeamTeaching for the actor's course, or by an instructor listed in
				// Courses for that course. actorID and actorCourseID are ints, so they concatenate
				// as plain numbers.
				string exp = "";
				if (category.CompareTo("19") == 0) {		// ("Exams");
					// Exams select from modules with ModuleType = 1. The dropdown is named
					// ModuleID, and its labels are formed from "Exam ", the ModuleID, ": " and the
					// Title column.
					exp = "(ModuleType = 1) and ((OwnerID = " + actorID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + actorCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + actorCourseID + "))";
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", queryText, "0", "ModuleID", exp, "Exam ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				}
				else if (category.CompareTo("20") == 0) {		// ("Strands");
					// Strands use the same module query with ModuleType = 2 and the label prefix
					// "Strand ".
					exp = "(ModuleType = 2) and ((OwnerID = " + actorID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + actorCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + actorCourseID + "))";
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", queryText, "0", "ModuleID", exp, "Strand ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				}
				else if (category.CompareTo("28") == 0) {		// ("Surveys");
					// Surveys use ModuleType = 3.
					exp = "(ModuleType = 3) and ((OwnerID = " + actorID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + actorCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + actorCourseID + "))";
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", queryText, "0", "ModuleID", exp, "Survey ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				}
				else if (category.CompareTo("29") == 0) {		// ("Self-assessments");
					// Self-assessments use ModuleType = 4.
					exp = "(ModuleType = 4) and ((OwnerID = " + actorID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + actorCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + actorCourseID + "))";
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", queryText, "0", "ModuleID", exp, "Self-assessment ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				}
				else {
					// Every other category in this set selects from items whose Category equals
					// the posted category text, spliced as it stands. The dropdown is named ItemID
					// instead of ModuleID, so the handler reads a different field for item types
					// than for modules.
					exp = "Category = " + category + " and ((OwnerID = " + actorID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + actorCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + actorCourseID + "))";
					AppendHtmlDropdownMenuFedFromTable("ItemID", 1, "ItemIndex", queryText, "0", "ItemID", exp, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				}
				insertedText = "To create a new " + metatypeString + ", use the field below to enter";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, insertedText, true, responseBodyArrayList);
				insertedText = "the title you want the new " + metatypeString + " to have.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, insertedText, true, responseBodyArrayList);
				// Title is the field used when creating a new object rather than picking one. It
				// is sized 40 and given a limit of 100.
				AppendHtmlField("", 1, "Title", null, 40, 100, true, responseBodyArrayList);
				// The Type value posted for each module category matches the ModuleType used in
				// its dropdown filter: 19 to "1", 20 to "2", 28 to "3" and 29 to "4". Other
				// categories in the finder section post no Type.
				if (category.CompareTo("19") == 0)		// ("Exams");
					AppendHtmlField(null, 3, "Type", "1", 0, 0, false, responseBodyArrayList);
				else if (category.CompareTo("20") == 0)		// ("Strands");
					AppendHtmlField(null, 3, "Type", "2", 0, 0, false, responseBodyArrayList);
				else if (category.CompareTo("28") == 0)		// ("Surveys");
					AppendHtmlField(null, 3, "Type", "3", 0, 0, false, responseBodyArrayList);
				else if (category.CompareTo("29") == 0)		// ("Self-assessments");
					AppendHtmlField(null, 3, "Type", "4", 0, 0, false, responseBodyArrayList);
		}

		// The content, assignment, multimedia, include and module categories get the visible
		// Columns choice, with "Fill the Screen" preselected. The two Columns blocks test
		// different category lists, and categories 2, 4 and 7 fall in neither.
		if	(category.CompareTo("1") == 0 ||		// ("Textual Content");
			category.CompareTo("3") == 0 ||		// ("Generic Items");
			category.CompareTo("5") == 0 ||		// ("Assignments");
			category.CompareTo("6") == 0 ||		// ("Preamble Items");
			category.CompareTo("8") == 0 ||		// ("Observational Assignments");
			category.CompareTo("9") == 0 ||		// ("Query Assignments");
			category.CompareTo("22") == 0 ||		// ("Submit Assignments");
			category.CompareTo(c.ITEM_EMBEDDED_ASSIGNMENT.ToString()) == 0 ||
			category.CompareTo("10") == 0 ||		// ("Multimedia Graphics");
			category.CompareTo("11") == 0 ||		// ("Multimedia Movies");
			category.CompareTo("12") == 0 ||		// ("Multimedia Sounds");
			category.CompareTo(c.TYPE_MULTIMEDIA_WEBSITE.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0 ||
			category.CompareTo("19") == 0 ||		// ("Exams");
			category.CompareTo("20") == 0 ||		// ("Strands");
			category.CompareTo("28") == 0 ||		// ("Surveys");
			category.CompareTo("29") == 0) {		// ("Self-assessments");
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the title to appear in the left column alongside this item,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or would you like this item to fill the screen with no column on the left?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Columns", "1", false, "Display the Title Column", responseBodyArrayList);
				AppendHtmlRadioButton("Columns", "2", true, "Fill the Screen", responseBodyArrayList);
		}
		// The same Columns choice is offered to the question, image map, external process, frame,
		// Ajax, viewer, logon and search categories. This if starts a fresh chain, so its else-if
		// below depends only on this test.
		if	(category.CompareTo("13") == 0 ||		// ("True/False Questions");
			category.CompareTo("14") == 0 ||		// ("Multiple Choice Questions");
			category.CompareTo("15") == 0 ||		// ("Fill-in Questions");
			category.CompareTo("16") == 0 ||		// ("Short Answer Questions");
			category.CompareTo("17") == 0 ||		// ("Slider Questions");
			category.CompareTo("23") == 0 ||		// ("Image Maps");
			category.CompareTo("31") == 0 ||		// ("External Processes");
			category.CompareTo("32") == 0 ||		// ("Ungraded External Processes");
			category.CompareTo("18") == 0 ||		// ("Expository Frames");
			category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0 ||
			category.CompareTo(c.ITEM_DATABASE_VIEWER.ToString()) == 0 ||
			category.CompareTo(c.ITEM_LOGON_FORM.ToString()) == 0 ||
			category.CompareTo(c.ITEM_SEARCH_FORM.ToString()) == 0 ||
			category.CompareTo(c.ITEM_DATABASE_VIEWER.ToString()) == 0) {
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the title to appear in the left column alongside this item,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or would you like this item to fill the screen with no column on the left?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Columns", "1", false, "Display the Title Column", responseBodyArrayList);
				AppendHtmlRadioButton("Columns", "2", true, "Fill the Screen", responseBodyArrayList);
		}
		else if	(category.CompareTo("24") == 0 ||		// ("Student Control Panels");
			category.CompareTo(c.ITEM_ASSISTANT_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INSTRUCTOR_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo(c.ITEM_ADMINISTRATOR_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo("25") == 0 ||		// ("Menu Bars");
			category.CompareTo(c.ITEM_ASSISTANT_MENU_BAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INSTRUCTOR_MENU_BAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_ADMINISTRATOR_MENU_BAR.ToString()) == 0 ||
			category.CompareTo("26") == 0 ||		// ("Banners");
			category.CompareTo("27") == 0 ||		// ("Trailers");
			category.CompareTo(c.ITEM_LEFT_SIDEBAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_RIGHT_SIDEBAR.ToString()) == 0 ||
			category.CompareTo("30") == 0) {		// ("Custom Tables");
				// Panels, menu bars, banners, trailers, sidebars and custom tables get no choice,
				// and Columns is fixed at "1".
				AppendHtmlField(null, 3, "Columns", "1", 0, 0, false, responseBodyArrayList);
		}

		if	(category.CompareTo("1") == 0 ||		// ("Textual Content");
			category.CompareTo("3") == 0 ||		// ("Generic Items");
			category.CompareTo("6") == 0 ||		// ("Preamble Items");
			category.CompareTo("8") == 0 ||		// ("Observational Assignments");
			category.CompareTo("10") == 0 ||		// ("Multimedia Graphics");
			category.CompareTo("11") == 0 ||		// ("Multimedia Movies");
			category.CompareTo("12") == 0 ||		// ("Multimedia Sounds");
			category.CompareTo(c.TYPE_MULTIMEDIA_WEBSITE.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0) {
				// The tracking checkbox posts "Yes" only when checked, so an unchecked box sends
				// no Trackbox value at all.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Check the tracking box if you want student progress logged for this event.", true, responseBodyArrayList);
				AppendHtmlCheckbox("Trackbox", "Yes", false, "Tracking", false, responseBodyArrayList);
		}
		else if	(category.CompareTo("9") == 0)  {		// ("Query Assignments");
				// Query assignments always post Trackbox "No" and show no checkbox.
				AppendHtmlField(null, 3, "Trackbox", "No", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("5") == 0)  {		// ("Web portfolio Assignments");
				// For category 5, Trackbox is reused to ask whether a commentary text box
				// accompanies the portfolio answer, and it starts checked, unlike the tracking box
				// above.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want a text box to appear on screen along with the Web portfolio answer field?", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Check this option if you want to require the student to write something", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as an explanation or a commentary regarding this assignment.", true, responseBodyArrayList);
				AppendHtmlCheckbox("Trackbox", "Yes", true, "Provide a text box", false, responseBodyArrayList);
		}
		else if	(category.CompareTo("22") == 0)  {		// ("Submit File Assignments");
				// Category 22 asks the same question about file submissions, also preselected.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want a text box to appear on screen along with the file submission answer", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "field? Check this option if you want to require the student to write something", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "such as an explanation or a commentary regarding this assignment.", true, responseBodyArrayList);
				AppendHtmlCheckbox("Trackbox", "Yes", true, "Provide a text box", false, responseBodyArrayList);
		}
		
		if	(category.CompareTo("5") == 0 ||		// ("Web portfolio Assignment");
			category.CompareTo("9") == 0 ||		// ("Query Assignments");
			category.CompareTo("22") == 0)  {		// ("Submit File Assignments");
				// The Gallery menu offers values "0" through "8", with "0" (not in the gallery)
				// preselected. Only 5, 9 and 22 see it.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want students to be able to view each other's work on this assignment,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to select the appropriate gallery option.", true, responseBodyArrayList);
				BeginHtmlDropdownMenu("Gallery", 1, responseBodyArrayList);
				AppendHtmlDropdownMenu("0", "Do not put this in the gallery", true, responseBodyArrayList);
				AppendHtmlDropdownMenu("1", "Galleried student names and submissions", false, responseBodyArrayList);
				AppendHtmlDropdownMenu("2", "Galleried named submissions and feedbacks", false, responseBodyArrayList);
				AppendHtmlDropdownMenu("3", "Galleried named submissions and grades", false, responseBodyArrayList);
				AppendHtmlDropdownMenu("4", "Galleried named submissions, grades, and feedbacks", false, responseBodyArrayList);
				AppendHtmlDropdownMenu("5", "Galleried anonymous submissions", false, responseBodyArrayList);
				AppendHtmlDropdownMenu("6", "Galleried anonymous submissions and feedbacks", false, responseBodyArrayList);
				AppendHtmlDropdownMenu("7", "Galleried anonymous submissions and grades", false, responseBodyArrayList);
				AppendHtmlDropdownMenu("8", "Galleried anonymous submissions, grades and feedbacks", false, responseBodyArrayList);
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}
		else if	(category.CompareTo("8") == 0 ||		// ("Observational Assignments");
			category.CompareTo(c.ITEM_EMBEDDED_ASSIGNMENT.ToString()) == 0)  {
				// Observational and embedded assignments always post Gallery "0" and show no menu.
				AppendHtmlField(null, 3, "Gallery", "0", 0, 0, false, responseBodyArrayList);
		}
		
		// j is shared by both dropdown loops below and is reset by each for statement.
		int j = 0;
		string optionValue = "";
		string optionLabel = "";
		if	(category.CompareTo("5") == 0 ||		// ("Web portfolio Assignments");
			category.CompareTo("8") == 0 ||		// ("Observational Assignments");
			category.CompareTo("9") == 0 ||		// ("Query Assignments");
			category.CompareTo("22") == 0 ||		// ("Submit File Assignments");
			category.CompareTo(c.ITEM_EMBEDDED_ASSIGNMENT.ToString()) == 0 ||
			category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0 ||
			category.CompareTo("13") == 0 ||		// ("True/False Questions");
			category.CompareTo("14") == 0 ||		// ("Multiple Choice Questions");
			category.CompareTo("15") == 0 ||		// ("Fill-in Questions");
			category.CompareTo("16") == 0 ||		// ("Short Answer Questions");
			category.CompareTo("17") == 0 ||		// ("Slider Questions");
			category.CompareTo("23") == 0 ||		// ("Image Maps");
			category.CompareTo("19") == 0 ||		// ("Exams");
			category.CompareTo("31") == 0 ||		// ("External Processes");
			category.CompareTo("20") == 0)  {		// ("Strands");
				// auxString picks the noun in both prompts, for example "If this assignment has a
				// deadline..." for category 8.
				queryText = "If this " + auxString + " counts toward the student's grade in the course, specify the relative weight.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, queryText, true, responseBodyArrayList);
				queryText = "If this " + auxString + " has a deadline, specify how many days the student has to complete it.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, queryText, true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Weight:", false, responseBodyArrayList);
				BeginHtmlDropdownMenu("Weight", 1, responseBodyArrayList);
				// The loop runs 0 to 1000 inclusive, so the Weight menu has 1001 options. Option 0
				// is labelled "None" and is the only one preselected, so an untouched menu posts
				// "0".
				for (j = 0; j <= 1000; j++) {
					optionValue = "" + j;
					optionLabel = optionValue;
					if (j == 0)
						optionLabel = "None";
					bool checked_ = false;
					if (j == 0)
						checked_ = true;
					AppendHtmlDropdownMenu(optionValue, optionLabel, checked_, responseBodyArrayList);
				}
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;Days Allowed:", false, responseBodyArrayList);
				BeginHtmlDropdownMenu("Days", 1, responseBodyArrayList);
				// The loop runs 0 to 365 inclusive, so the Days menu has 366 options. Option 0
				// reads "No Limit" and is the default.
				for (j = 0; j <= 365; j++) {
					optionValue = "" + j;
					optionLabel = optionValue;
					if (j == 0)
						optionLabel = "No Limit";
					bool checked_ = false;
					if (j == 0)
						checked_ = true;
					AppendHtmlDropdownMenu(optionValue, optionLabel, checked_, responseBodyArrayList);
				}
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}
		else if	(category.CompareTo("28") == 0 ||		// ("Surveys");
			category.CompareTo("29") == 0)  {		// ("Self-assessments");
				// Surveys and self-assessments carry no grade weight or deadline, so both fields
				// are fixed at "0".
				AppendHtmlField(null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("18") == 0)  {		// ("Expository Frames");
				// Expository frames also post Weight and Days of "0".
				AppendHtmlField(null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("32") == 0)  {		// ("Ungraded External Processes");
				// Ungraded external processes post "0" for both.
				AppendHtmlField(null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("24") == 0)  {		// ("Student Control Panels");
				// For student control panels the Weight field is reused to carry placement: "1"
				// replaces the default panel, "2" goes above it and "3" below it. "1" is
				// preselected and Days is fixed at "0".
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this control panel appear?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "1", true, "In place of the default control panel", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "2", false, "Above it", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "3", false, "Below it", responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo(c.ITEM_ASSISTANT_CONTROL_PANEL.ToString()) == 0 ||
				category.CompareTo(c.ITEM_INSTRUCTOR_CONTROL_PANEL.ToString()) == 0 ||
				category.CompareTo(c.ITEM_ADMINISTRATOR_CONTROL_PANEL.ToString()) == 0)  {
				// Assistant, instructor and administrator panels get no placement choice, and
				// Weight and Days are both fixed at "0".
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("25") == 0)  {		// ("Menu Bars");
				// Student menu bars reuse Weight for the same 1/2/3 placement choice as student
				// control panels.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this menu bar appear?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "1", true, "In place of the default menu bar", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "2", false, "Above it", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "3", false, "Below it", responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo(c.ITEM_ASSISTANT_MENU_BAR.ToString()) == 0||
			category.CompareTo(c.ITEM_INSTRUCTOR_MENU_BAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_ADMINISTRATOR_MENU_BAR.ToString()) == 0)  {
				// The other three menu-bar roles post Weight "0" with no placement choice.
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("26") == 0)  {		// ("Banners");
				// Banners use the same 1/2/3 placement scheme in Weight.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this banner appear?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "1", true, "In place of the default banner", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "2", false, "Above it", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "3", false, "Below it", responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("27") == 0)  {		// ("Trailers");
				// Trailers use the same placement scheme.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this trailer appear?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "1", true, "In place of the default trailer", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "2", false, "Above it", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "3", false, "Below it", responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo(c.ITEM_LEFT_SIDEBAR.ToString()) == 0)  {		// ("Left Sidebars");
				// The left sidebar uses the same placement scheme.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this left sidebar appear?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "1", true, "In place of the default left sidebar", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "2", false, "Above it", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "3", false, "Below it", responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo(c.ITEM_RIGHT_SIDEBAR.ToString()) == 0)  {		// ("Right Sidebars");
				// The right sidebar uses the same placement scheme.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this right sidebar appear?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "1", true, "In place of the default right sidebar", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "2", false, "Above it", responseBodyArrayList);
				AppendHtmlRadioButton("Weight", "3", false, "Below it", responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("30") == 0)  {		// ("Custom Tables");
				// Custom tables post Weight "1" rather than "0", and they show no prompt.
				AppendHtmlField(null, 3, "Weight", "1", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
		}

		// Index menu
		if	(category.CompareTo("1") == 0 ||		// ("Textual Content");
			category.CompareTo("3") == 0 ||		// ("Generic Items");
			category.CompareTo("5") == 0 ||		// ("Assignments");
			category.CompareTo("6") == 0 ||		// ("Preamble Items");
			category.CompareTo("8") == 0 ||		// ("Observational Assignments");
			category.CompareTo("9") == 0 ||		// ("Query Assignments");
			category.CompareTo("22") == 0 ||		// ("Submit Assignments");
			category.CompareTo(c.ITEM_EMBEDDED_ASSIGNMENT.ToString()) == 0 ||
			category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0 ||
			category.CompareTo("10") == 0 ||		// ("Multimedia Graphics");
			category.CompareTo("11") == 0 ||		// ("Multimedia Movies");
			category.CompareTo("12") == 0 ||		// ("Multimedia Sounds");
			category.CompareTo(c.TYPE_MULTIMEDIA_WEBSITE.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0 ||
			category.CompareTo("13") == 0 ||		// ("True/False Questions");
			category.CompareTo("14") == 0 ||		// ("Multiple Choice Questions");
			category.CompareTo("15") == 0 ||		// ("Fill-in Questions");
			category.CompareTo("16") == 0 ||		// ("Short Answer Questions");
			category.CompareTo("17") == 0 ||		// ("Slider Questions");
			category.CompareTo("23") == 0 ||		// ("Image Maps");
			category.CompareTo("19") == 0 ||		// ("Exams");
			category.CompareTo("31") == 0 ||		// ("External Processes");
			category.CompareTo("20") == 0 ||		// ("Strands");
			category.CompareTo("28") == 0 ||		// ("Surveys");
			category.CompareTo("29") == 0 ||		// ("Self-assessments");
			category.CompareTo("18") == 0 ||		// ("Expository Frames");
			category.CompareTo("32") == 0) {		// ("Ungraded External Processes");
				// The content, assignment, question, module, frame and external process categories
				// get the secondary indexing value with an empty label and icon.
				AppendHtmlField(null, 3, "Indexing", c.iIndexingControlSecondary.ToString(), 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "IndexLabel", "", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "IndexIcon", "", 0, 0, false, responseBodyArrayList);
		}
		else if	(category.CompareTo("2") == 0 ||		// ("Class Titles");
			category.CompareTo("4") == 0 ||		// ("Generic Titles");
			category.CompareTo("7") == 0) {		// ("Preamble Titles");
				// Class, generic and preamble titles (2, 4, 7) get the primary indexing value
				// instead.
				AppendHtmlField(null, 3, "Indexing", c.iIndexingControlPrimary.ToString(), 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "IndexLabel", "", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "IndexIcon", "", 0, 0, false, responseBodyArrayList);
		}
		else {
				// All remaining categories post Indexing "0". Unlike the two branches above, this
				// branch emits IndexLabel but no IndexIcon field.
				AppendHtmlField(null, 3, "Indexing", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "IndexLabel", "", 0, 0, false, responseBodyArrayList);
		}
		
		// Offer the insert button
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Insert button to insert this item, or scroll down for other options.", true, responseBodyArrayList);
		// The Insert button comes before the option links below, which the prompt above refers to
		// as "scroll down for other options".
		AppendHtmlSubmitButton("Insert", false, responseBodyArrayList);
		
		// Finish the form for Graded External Process and other non-events
		if	(category.CompareTo("13") == 0 ||		// ("True/False Questions");
			category.CompareTo("14") == 0 ||		// ("Multiple Choice Questions");
			category.CompareTo("15") == 0 ||		// ("Fill-in Questions");
			category.CompareTo("16") == 0 ||		// ("Short Answer Questions");
			category.CompareTo("17") == 0 ||		// ("Slider Questions");
			category.CompareTo("23") == 0 ||		// ("Image Maps");
			category.CompareTo("24") == 0 ||		// ("Student Control Panels");
			category.CompareTo(c.ITEM_ASSISTANT_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INSTRUCTOR_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo(c.ITEM_ADMINISTRATOR_CONTROL_PANEL.ToString()) == 0 ||
			category.CompareTo("25") == 0 ||		// ("Menu Bars");
			category.CompareTo(c.ITEM_ASSISTANT_MENU_BAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_INSTRUCTOR_MENU_BAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_ADMINISTRATOR_MENU_BAR.ToString()) == 0 ||
			category.CompareTo("26") == 0 ||		// ("Banners");
			category.CompareTo("27") == 0 ||		// ("Trailers");
			category.CompareTo(c.ITEM_LEFT_SIDEBAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_RIGHT_SIDEBAR.ToString()) == 0 ||
			category.CompareTo(c.ITEM_AJAX_GRADED_LAUNCH.ToString()) == 0 ||
			category.CompareTo("30") == 0 ||		// ("Custom Tables");
			category.CompareTo("31") == 0 ||		// ("External Processes");
			category.CompareTo("32") == 0 ||		// ("Ungraded External Processes");
			category.CompareTo("18") == 0) {		// ("Expository Frames");
				// Options
				int position = Convert.ToInt32(eventID);
				// Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
				// beyond the int range. The two guarded decrements then lower the position by up
				// to two without going below zero: 5 becomes 3, 1 becomes 0 and 0 stays 0. The
				// same arithmetic repeats in each branch below.
				int posn = WhatSyllabusPositionIsThisEventID(actorSyllabusID, position, userHash, responseBodyArrayList);
				if (posn > 0)		// Account for heading and how this one is actually taken out first
					posn -= 1;
				if (posn > 0)
					posn -= 1;
				// The delete link packs the adjusted position, the event ID and the syllabus ID,
				// separated by dots, after "DeleteItem:". The return link reopens the syllabus
				// editor at the same adjusted position.
				string opts = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteItem:" + posn + "." + eventID + "." + actorSyllabusID + "\">Delete an Item</a>";
				opts = opts + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + posn + "\">Return to the Syllabus</a>";
				// Only this branch also offers the brief and detailed index links.
				opts = opts + "<br><a href=\"" + c.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a>";
				opts = opts + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, opts, true, responseBodyArrayList);
		}
		else if (category.CompareTo("19") == 0) {		// ("Exams");
				// Options
				int position = Convert.ToInt32(eventID);
				// Exams follow the same position arithmetic but link to DeleteExam.
				int posn = WhatSyllabusPositionIsThisEventID(actorSyllabusID, position, userHash, responseBodyArrayList);
				if (posn > 0)		// Account for heading and how this one is actually taken out first
					posn -= 1;
				if (posn > 0)
					posn -= 1;
				// This link has the same position.eventID.syllabusID layout as DeleteItem, under
				// an exam-specific command.
				string opts = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteExam:" + posn + "." + eventID + "." + actorSyllabusID + "\">Delete an Exam</a>";
				opts = opts + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + posn + "\">Return to the Syllabus</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, opts, true, responseBodyArrayList);
		}
		else if (category.CompareTo("20") == 0) {		// ("Strands");
				// Options
				int position = Convert.ToInt32(eventID);
				// Strands repeat the position arithmetic for a DeleteStrand link.
				int posn = WhatSyllabusPositionIsThisEventID(actorSyllabusID, position, userHash, responseBodyArrayList);
				if (posn > 0)		// Account for heading and how this one is actually taken out first
					posn -= 1;
				if (posn > 0)
					posn -= 1;
				string opts = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteStrand:" + posn + "." + eventID + "." + actorSyllabusID + "\">Delete a Strand</a>";
				opts = opts + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + posn + "\">Return to the Syllabus</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, opts, true, responseBodyArrayList);
		}
		else if (category.CompareTo("28") == 0) {		// ("Surveys");
				// Options
				int position = Convert.ToInt32(eventID);
				// Surveys repeat it for a DeleteSurvey link.
				int posn = WhatSyllabusPositionIsThisEventID(actorSyllabusID, position, userHash, responseBodyArrayList);
				if (posn > 0)		// Account for heading and how this one is actually taken out first
					posn -= 1;
				if (posn > 0)
					posn -= 1;
				string opts = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteSurvey:" + posn + "." + eventID + "." + actorSyllabusID + "\">Delete a Survey</a>";
				opts = opts + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + posn + "\">Return to the Syllabus</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, opts, true, responseBodyArrayList);
		}
		else if (category.CompareTo("29") == 0) {		// ("Self-assessments");
				// Options
				int position = Convert.ToInt32(eventID);
				// Self-assessments repeat it for a DeleteDiagnostic link. Categories outside these
				// five branches, such as the event categories, get no option links at all.
				int posn = WhatSyllabusPositionIsThisEventID(actorSyllabusID, position, userHash, responseBodyArrayList);
				if (posn > 0)		// Account for heading and how this one is actually taken out first
					posn -= 1;
				if (posn > 0)
					posn -= 1;
				string opts = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteDiagnostic:" + posn + "." + eventID + "." + actorSyllabusID + "\">Delete an Assessment</a>";
				opts = opts + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + posn + "\">Return to the Syllabus</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, opts, true, responseBodyArrayList);
		}
		
		// These store the eventID and the category for the insert
		AppendHtmlField(null, 3, "EventID", eventID, 0, 0, false, responseBodyArrayList);
		// EventID and Category are written into the form as the raw request strings. The insert
		// handler named in action receives them together with the fields above, which is how it
		// knows the entry type and the event it goes beside.
		AppendHtmlField(null, 3, "Category", category, 0, 0, false, responseBodyArrayList);
		
		// The frame must close before the form, mirroring the order in which they were opened.
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		// This call comes after the form is closed, so its output sits outside the posted form.
		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
	}
	}
}
