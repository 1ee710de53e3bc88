/*
 * Renders one item, looked up by ID, as HTML fragments appended to a response list, shaped by a
 * display purpose. The item's element rows are loaded into parallel lists, and a form and an outer
 * wrapper (stylesheet divs or tables) are opened. Each element is then handled in order by its
 * type: text, images, answer controls, layout tables, database fields and menus, record
 * sequencers, conditional blocks, launch forms and XSLT output. Afterwards open tables and
 * wrappers are closed, and default answer buttons, hidden post-back fields and notices are added.
 * State is shared through userHash, which is both read and updated.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Xsl;

namespace Serf
{
	public partial class Item : Utility
	{

		/// <summary>
		/// Returns nothing; all output is appended to responseBodyArrayList, and userHash may be
		/// changed along the way. The method calls itself for nested items (element 42) with the
		/// purpose DISPLAYasITEMinITEM, sharing the same list and hash. When a branch condition
		/// fires in a syllabus view, everything this call appended is removed and replaced by
		/// another syllabus view.
		/// </summary>
		public void HtmlDisplayItem(string sItemID, int iPurpose, 
			int iDisplayPrintControl, int iColumnControl, 
			string sVar1, string sVar2, string sVar3, string sVar4, 
			string sVar5, string sVar6, string sVar7,
			string sResponseToDisplay, 
			Hashtable userHash, ArrayList responseBodyArrayList)
		{

			/*
			 * 
			 * Accept one item ID (sItemID), determine what type of item it is,
			 * and format it to display or grade it as requested.
			 * For specific code variables, refer to Constants.htm
			 * 
			 * Parameters:
			 * 
			 * sItemID				Primary key of the object to be displayed
			 * 
			 * iPurpose				One of the following constants:
			 *                       	DISPLAYforSYLLABUS_EDIT
			 *                      	DISPLAYforPOOL_EDIT
			 *                      	DISPLAYforITEM_EDIT
			 *                      	DISPLAYforSYLLABUS
			 *                      	DISPLAYforEXAM
			 *                      	DISPLAYforGRADE
			 *                      	DISPLAYforCHANGE
			 *                      	DISPLAYforSURVEY
			 *                      	DISPLAYforSURVEY_REVIEW
			 *                      	DISPLAYforFEEDBACKS
			 *                      	DISPLAYasITEMinITEM
			 * 
			 * iDisplayPrintControl	One of the following constants:
			 *                       	MODULE_DISPLAY_DEFAULT     just display the item
			 * 	                    	MODULE_DISPLAY_FOR_PRINTING   display the item like a worksheet
			 * 
			 * iColumnControl		Number of columns that syllabus should be
			 *                      	viewed in.
			 * 
			 * sVar1,sVar2,sVar3,	variables to be passed into the item to 
			 * sVar4,sVar5,sVar6	  become part of its local datastore; no meaning
			 * 						  when iPurpose is DISPLAYforROSTER,
			 *                      DISPLAYforSYLLABUS_EDIT, DISPLAYforPOOL_EDIT,
			 *                      DISPLAYforITEM_EDIT, or DISPLAYforSYLLABUS;
			 *                      during iPurpose of DISPLAYforCHANGE,
			 * 						sVar1 is courseID, sVar2 is syllabusID,
			 *                      sVar3 is syllabusPosition; during iPurpose
			 *                      of DISPLAYforEXAM, DISPLAYforSURVEY,
			 *                      and DISPLAYforDIAGNOSTIC, sVar1 is
			 *                      moduleEventID of the strand state record,
			 *                      and sVar2 is current strand's position
			 *                      within the module; during iPurpose of
			 *                      DISPLAYforGRADE, and DISPLAYforFEEDBACKS,
			 *                      the four are moduleEventID and testeeID,
			 *                      and ItemPosition and -1 if called from
			 *                      courseGradesSummaryPage() in Student.cs,
			 *                      or a custom syllabusElementPosition if it
			 *                      was freshly generated at a point when a
			 *                      syllabusPosition existed; during iPurpose of
			 *                      DISPLAYforSURVEY_REVIEW, sVar1-5 to be used
			 *                      the  same as for DISPLAYforSURVEY and sVar 7
			 *                      will be the response variable explained above 
			 *                      as sResponseToDisplay for compulsory MC types
			 * 
			 * sResponseToDisplay	When iPurpose is
			 *                      DISPLAYforSURVEY_REVIEW and the item is a
			 *                      multiple choice (14), T/F (13), Fill-In (15),
			 *                      Short-Answer (16), or Expo (18) type,
			 *                      previous input to be displayed for
			 *                      review
			 * 
			 * userHash				the userHash
			 * 
			 * responseBodyArrayList the array in which to store the recipe to be 
			 *                      rendered as HTML
			 * 
			 */

			int itemCategory = GetItemCategory(sItemID, userHash);
			// These three keys, plus ID and Level below, are unboxed to int without a check. Each
			// must therefore be present in userHash as a boxed int; a missing key yields null, and
			// unboxing null throws.
			int courseID = (int)userHash["Course"];
			int syllabusID = (int)userHash["Syllabus"];
			int eventID = (int)userHash["Event"];
			int moduleEventID = 0;
			// ModuleEventID is optional and stays 0 when absent; it feeds only the skip-setting
			// lookup near the end.
			if (userHash.Contains("ModuleEventID"))
			{
				moduleEventID = (int)userHash["ModuleEventID"];
			}
			// Used only to look up the course roster ID that is passed into embedded-assignment
			// replacement.
			Roster aRoster = new Roster();
			HttpContext aContext = HttpContext.Current;
			// hasStyleSheet chooses between two output styles for the whole method: class-named
			// divs when true, nested HTML tables when false. Most later blocks have a branch for
			// each style.
			bool hasStyleSheet = setLayoutViaStyleSheet(userHash, responseBodyArrayList);
			int userID = (int)userHash["ID"];
			int level = (int)userHash["Level"];
			// The current command is compared with the link command of layout image links to
			// decide whether their active image is shown.
			string currentCommand = (string)userHash["Command"];
			// Set when a database display element inside a sequencer asks for a record beyond the
			// end of its table. While it is set, the element types guarded by !bPastLastRecord
			// produce no output. Display elements reset it before each lookup, and the end of a
			// sequencer clears it.
			bool bPastLastRecord = false;
			// Stack of do-on-condition results, 1 for a true condition and 2 for a false one.
			// stopOutput is raised while an enclosing entry is 2.
			ArrayList doWhenTrueElementType = new ArrayList();
			bool stopOutput = false;
			// Despite the name, this is a Hashtable mapping state-variable names to values set by
			// assign elements and read by begin-if elements.
			Hashtable stateVariableValuesArrayList = new Hashtable();
			// Stack of begin-if results, 1 for true and 2 for false, driving stopComparisons the
			// same way the do-on-condition stack drives stopOutput.
			ArrayList ifConditionElementType = new ArrayList();
			bool stopComparisons = false;
			SqlDataReader SR;

			// Slider image paths may be null; the slider code tests for null before checking the
			// "http" prefix.
			string sliderLeftImage = (string)userHash["SliderLeft"];
			string sliderMiddleImage = (string)userHash["SliderMiddle"];
			string sliderCenterImage = (string)userHash["SliderCenter"];
			string sliderRightImage = (string)userHash["SliderRight"];
			// Default background used whenever a layout table or cell is given "-1" or an empty
			// background.
			string originalCol2bg = (string)userHash["Col2BG"];
			string labelString = "";

			// Holds the label for the item's type, used in the header and, with a stylesheet, as
			// the basis of the type wrapper's class name.
			string itemDescription = "";

			// Category codes map to a translated type label. The control-panel and menu-bar
			// variants use fixed English text. A category not listed leaves itemDescription empty,
			// which gives an empty header label and an empty wrapper class.
			if (itemCategory == 13) itemDescription = GetTranslatedOrDefaultText(c.TRANS_ItemTrueFalseType, userHash, responseBodyArrayList);
			else if (itemCategory == 14) itemDescription = GetTranslatedOrDefaultText(c.TRANS_ItemMultChoiceType, userHash, responseBodyArrayList);
			else if (itemCategory == 15) itemDescription = GetTranslatedOrDefaultText(c.TRANS_ItemFillinType, userHash, responseBodyArrayList);
			else if (itemCategory == 16) itemDescription = GetTranslatedOrDefaultText(c.TRANS_ItemShortAnsType, userHash, responseBodyArrayList);
			else if (itemCategory == 17) itemDescription = GetTranslatedOrDefaultText(c.TRANS_ItemSliderType, userHash, responseBodyArrayList);
			else if (itemCategory == 18) itemDescription = GetTranslatedOrDefaultText(c.TRANS_ItemExpoType, userHash, responseBodyArrayList);
			else if (itemCategory == 23) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemImageMapType, userHash, responseBodyArrayList);
			else if (itemCategory == 24) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemControlPanelType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL) itemDescription="Assistant Control Panel";
			else if (itemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL) itemDescription="Instructor Control Panel";
			else if (itemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL) itemDescription="Administrator Control Panel";
			else if (itemCategory == 25) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemMenuBarType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_ASSISTANT_MENU_BAR) itemDescription="Assistant Menu Bar";
			else if (itemCategory == c.ITEM_INSTRUCTOR_MENU_BAR) itemDescription="Instructor Menu Bar";
			else if (itemCategory == c.ITEM_ADMINISTRATOR_MENU_BAR) itemDescription="Administrator Menu Bar";
			else if (itemCategory == 26) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemBannerType, userHash, responseBodyArrayList);
			else if (itemCategory == 27) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemTrailerType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_LEFT_SIDEBAR) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemLeftSidebarType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_RIGHT_SIDEBAR) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemRightSidebarType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_LOGON_FORM) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemLogonFormType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_LOGOUT_FORM) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemLogoutFormType, userHash, responseBodyArrayList);
			else if (itemCategory == 30) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemTableType, userHash, responseBodyArrayList);
			else if (itemCategory == 31) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemScoredExternalType, userHash, responseBodyArrayList);
			else if (itemCategory == 32) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemUnscoredExternalType, userHash, responseBodyArrayList);
			else if (itemCategory == 33) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemTicketOfficeType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_DATABASE_VIEWER) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemDatabaseViewerType, userHash, responseBodyArrayList);
			else if (itemCategory == c.ITEM_SEARCH_FORM) itemDescription=GetTranslatedOrDefaultText(c.TRANS_ItemSearchFormType, userHash, responseBodyArrayList);

			// these need to be arrays that contain all the infoelements for the item
			ArrayList elementTypeArray = new ArrayList();
			// These lists are parallel: index J in each describes the same element row, and
			// collectItemEntriesIntoArrayLists fills them together below. The loop indexes five of
			// them by J, so their lengths must stay equal.
			ArrayList stringArray = new ArrayList();
			ArrayList infoArray = new ArrayList();
			ArrayList varArray = new ArrayList();
			ArrayList feedbackArray = new ArrayList();
			ArrayList wrongbackArray = new ArrayList();
			// Working copies of the current element's fields, overwritten at the start of each
			// loop pass. In the element code, stringValue is usually the main text or name and
			// varNumber a size or mode flag. feedbackValue and wrongbackValue carry further
			// settings, often as "~~"-separated fields read with
			// GetValueFromDoubleTildeComboValue.
			int elementType = -1;
			string stringValue = "";
			int varNumber = -1;
			string feedbackValue = null;
			string wrongbackValue = null;
			string iPurposeAsString = null;
			string command = "";
			// Created on the first retrieve-record element. Each query fills a table named by that
			// element's feedback value, and later database elements read rows from those tables by
			// name. Its rows are cleared when the item is done.
			DataSet aSerfDataSet = null;
			// Filled only by the retrieve-search-results element, from userHash or the session.
			DataSet aSerfSearchResultsDS = null;
			// Set by the first matching branch-on-condition element; once it is non-empty, later
			// branch elements are skipped. The target is acted on only after the whole item has
			// rendered, and only in syllabus view.
			string branchOnString = "";
			string branchOnVarstring = "";
			// Marks where this item's output begins, so a branch can remove exactly what this call
			// appended.
			int priorArraySize = responseBodyArrayList.Count;

			Exam EXAM = new Exam();

			// An empty or null ID is only logged; processing continues with it.
			if (sItemID == null || sItemID.Trim().Length == 0)
			{
				string errMsg = "ItemID is null in HtmlDisplayItem().";
				WriteMessageToEventLog("Serf", "Application", errMsg, EventLogEntryType.Error, c.EVENT_LOG_null_itemID);
			}

			// The slider and image-map queries use this parsed ID only when parsing succeeds;
			// otherwise those queries are skipped and no notches or areas come from the database.
			int numericItemID;
			bool bItemIDIsNumeric = Int32.TryParse(sItemID, out numericItemID);

			// extract the actual item information into the array lists where it
			// can be worked with more easily
			collectItemEntriesIntoArrayLists(sItemID, elementTypeArray, stringArray, infoArray,
				varArray, feedbackArray, wrongbackArray, userHash, responseBodyArrayList);

			// since the item title is now stored in a field and not in an InfoElement,
			// look for it and extract it now
			string itemTitle = GetItemTitle(sItemID, userHash, responseBodyArrayList);

			// A stylesheet layout clears suppression. As a result, the width logic below ends at
			// "100%" with a stylesheet.
			bool suppressCenteringTables = c.bCenteringDueToSidebar;
			if (hasStyleSheet == true) suppressCenteringTables = false;

			// Wrappers opened here are closed in reverse order at the end, in the block that also
			// closes the form.
			if (hasStyleSheet)
			{
				if (iPurpose == c.DISPLAYforEXAM)
				{
					layoutItemOpenExamWrapper(userHash, responseBodyArrayList);
				}
				layoutItemOpenItemWrapper(userHash, responseBodyArrayList);
			}

			// Tracks whether a form was opened for this item so that exactly one close is issued
			// later.
			bool bFormOpenedForItem = false;

			// Answerable items get a form posting to Judge, or in survey review to
			// ChangeSurveyAnswer with an anchor naming the item. Grade and feedback views get no
			// form. Layout-type categories, categories 30 to 33, the search form, the database
			// viewer and the graded launch are excluded here: some open their own forms just
			// below, and categories 31 and 32 open one later for their default button.
			if (iPurpose != c.DISPLAYforGRADE && iPurpose != c.DISPLAYforFEEDBACKS &&
				itemCategory != 24 &&
				itemCategory != c.ITEM_ASSISTANT_CONTROL_PANEL &&
				itemCategory != c.ITEM_INSTRUCTOR_CONTROL_PANEL &&
				itemCategory != c.ITEM_ADMINISTRATOR_CONTROL_PANEL &&
				itemCategory != 25 &&
				itemCategory != c.ITEM_ASSISTANT_MENU_BAR &&
				itemCategory != c.ITEM_INSTRUCTOR_MENU_BAR &&
				itemCategory != c.ITEM_ADMINISTRATOR_MENU_BAR &&
				itemCategory != 26 && itemCategory != 27 && itemCategory != c.ITEM_LEFT_SIDEBAR &&
				itemCategory != c.ITEM_RIGHT_SIDEBAR &&
				itemCategory != c.ITEM_LOGON_FORM && itemCategory != c.ITEM_LOGOUT_FORM &&
				itemCategory != 30 && itemCategory != 31 && itemCategory != 32 && itemCategory != 33 &&
				itemCategory != c.ITEM_SEARCH_FORM && itemCategory != c.ITEM_AJAX_GRADED_LAUNCH &&
				itemCategory != c.ITEM_DATABASE_VIEWER)
			{
				if (iPurpose == c.DISPLAYforSURVEY_REVIEW)
				{
					BeginHtmlForm("post", suppressCenteringTables,
						(c.sMyIPAddress + "/Default.aspx?ChangeSurveyAnswer#" + sItemID), responseBodyArrayList);
				}
				else
				{
					BeginHtmlForm("post", suppressCenteringTables,
						(c.sMyIPAddress + "/Default.aspx?Judge"), responseBodyArrayList);
				}
				bFormOpenedForItem = true;
			}

			// Category 33 posts to Register instead.
			if (itemCategory == 33) {
				BeginHtmlForm("post",suppressCenteringTables,(c.sMyIPAddress+"/Default.aspx?Register"),responseBodyArrayList);
				bFormOpenedForItem=true;
			}

			// These four values are filled only for the database viewer and the search form.
			// Elsewhere they stay empty strings, and the placeholders they replace become empty.
			string firstNameFromOutput="";
			string lastNameFromOutput="";
			string emailFromOutput="";
			string getUsernameFromOutput="";
			// iWhichRecord is the data-set row index read by database elements; outside a
			// sequencer it stays 0.
			int iWhichRecord = 0;
			int iNumberOfRecordsToView = 0;
			// Sequencer bookkeeping. The start index lets the end element loop back. The sequencer
			// number counts sequencers within the item, and the pass counter counts passes through
			// the current one. bWithinSequencerBranch adds record suffixes to control names and
			// enables past-last-record detection.
			int iSequencerStartIndex = -1;
			int iSequencerNumber = 0;
			int iWhichSequencer = 0;
			bool bWithinSequencerBranch = false;

			// Besides opening its own form, the database viewer reads the user's row.
			// SerfUserName, SerfFirstName, SerfLastName and SerfEmail can then be substituted into
			// queries, filters and conditions later. If no row is read, the values stay empty.
			if (itemCategory == c.ITEM_DATABASE_VIEWER)
			{
				BeginHtmlForm("post", suppressCenteringTables,
					(c.sMyIPAddress + "/Default.aspx?UpdateDatabaseViewer"), responseBodyArrayList);
				bFormOpenedForItem = true;
				command = "Select * from users where UserID = " + userID;
				SR = SubmitSqlExecuteReader(command, true, userHash);
				if (SR != null)
				{
					if (SR.Read() == true)
					{
						getUsernameFromOutput = (string)SR["SerfName"];
						firstNameFromOutput = (string)SR["FirstName"];
						lastNameFromOutput = (string)SR["LastName"];
						emailFromOutput = (string)SR["Email"];
					}
					SR.Close();
				}
			}

			// Same user lookup as for the database viewer, with a form posting to
			// ProcessSearchForm.
			if (itemCategory == c.ITEM_SEARCH_FORM)
			{
				BeginHtmlForm("post", suppressCenteringTables,
					(c.sMyIPAddress + "/Default.aspx?ProcessSearchForm"), responseBodyArrayList);
				bFormOpenedForItem = true;
				command = "Select * from users where UserID = " + userID;
				SR = SubmitSqlExecuteReader(command, true, userHash);
				if (SR != null)
				{
					if (SR.Read() == true)
					{
						getUsernameFromOutput = (string)SR["SerfName"];
						firstNameFromOutput = (string)SR["FirstName"];
						lastNameFromOutput = (string)SR["LastName"];
						emailFromOutput = (string)SR["Email"];
					}
					SR.Close();
				}
			}

			// The logon form posts to HomePage and the logout form to LogOut; their button
			// elements add a hidden Switch field.
			if (itemCategory == c.ITEM_LOGON_FORM)
			{
				BeginHtmlForm("post", suppressCenteringTables,
					(c.sMyIPAddress + "/Default.aspx?HomePage"), responseBodyArrayList);
				bFormOpenedForItem = true;
			}

			if (itemCategory == c.ITEM_LOGOUT_FORM)
			{
				BeginHtmlForm("post", suppressCenteringTables,
					(c.sMyIPAddress + "/Default.aspx?LogOut"), responseBodyArrayList);
				bFormOpenedForItem = true;
			}

			// Adds vertical space before categories 31 and 32 in exam, strand, survey and
			// diagnostic views; the same spacer is added after the item closes.
			if (itemCategory == 31 || itemCategory == 32)
			{
				if (iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND || iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC)
				{
					AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
				}
			}

			// Outer table defaults. The border is dropped for edit, syllabus, grading, change,
			// survey review and feedback views. All three values go to zero when the padding
			// override further down applies.
			int iTableBorder = 1;
			int iCellPadding = 5;
			int iCellSpacing = 2;

			if ((iPurpose == c.DISPLAYforSYLLABUS_EDIT || iPurpose == c.DISPLAYforPOOL_EDIT ||
				iPurpose == c.DISPLAYforSYLLABUS || iPurpose == c.DISPLAYforGRADE ||
				iPurpose == c.DISPLAYforCHANGE || iPurpose == c.DISPLAYforSURVEY_REVIEW ||
				iPurpose == c.DISPLAYforFEEDBACKS))
			{
				iTableBorder = 0;
			}

			// Item edit puts a "preview" anchor and heading above the rendered item.
			if (iPurpose == c.DISPLAYforITEM_EDIT)
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<a name=\"preview\"></a>", false, responseBodyArrayList);
				AppendHtmlHeading("Preview", true, false, 2, userHash, responseBodyArrayList);
			}

			// The width starts at 600 and then depends on the purpose: 580 for syllabus edit, 590
			// for syllabus and 564 for grading. Only the numeric form feeds tableStyleLevelClass;
			// sTableWidth stays "600" unless the syllabus block below changes it.
			int iTableWidth = 600;
			string sTableWidth = "600";

			if (iPurpose == c.DISPLAYforSYLLABUS_EDIT)
			{
				iTableWidth = 580;
			}

			if (iPurpose == c.DISPLAYforSYLLABUS)
			{
				iTableWidth = 590;
			}

			if (iPurpose == c.DISPLAYforGRADE)
			{
				iTableWidth = 564;
			}

			// In syllabus views, a one-column layout narrows ordinary items to 470; for example,
			// iColumnControl 1 with category 14 gives 470. In a three-column layout, a left or
			// right sidebar gets 0, as does any other case when centering is not suppressed.
			if (iPurpose == c.DISPLAYforSYLLABUS_EDIT || iPurpose == c.DISPLAYforSYLLABUS)
			{
				if (
					iColumnControl < 2 &&
					itemCategory != 24 &&
					itemCategory != c.ITEM_ASSISTANT_CONTROL_PANEL &&
					itemCategory != c.ITEM_INSTRUCTOR_CONTROL_PANEL &&
					itemCategory != c.ITEM_ADMINISTRATOR_CONTROL_PANEL &&
					itemCategory != 25 &&
					itemCategory != c.ITEM_ASSISTANT_MENU_BAR &&
					itemCategory != c.ITEM_INSTRUCTOR_MENU_BAR &&
					itemCategory != c.ITEM_ADMINISTRATOR_MENU_BAR &&
					itemCategory != 26 && itemCategory != 27 &&
					itemCategory != 30
					)
				{
						iTableWidth = 470;
						sTableWidth = "470";
				}
				else if (iColumnControl == 3 && itemCategory == c.ITEM_LEFT_SIDEBAR)
				{
					iTableWidth = 0;
					sTableWidth = "0";
				}
				else if (iColumnControl == 3 && itemCategory == c.ITEM_RIGHT_SIDEBAR)
				{
					iTableWidth = 0;
					sTableWidth = "0";
				}
				else if (!suppressCenteringTables)
				{
					iTableWidth = 0;
					sTableWidth = "0";
				}
			}

			// Set once a group of answer controls is drawn. Later answer elements and the default
			// controls at the end are then skipped.
			bool bAnswerControlsDisplayed = false;
			// Allows only the first short-answer element to draw a text box.
			bool bMultTextboxesShouldNotBeAppended = false;
			// When still false at the end, an empty hidden Answer field is posted so the form
			// always carries that name.
			bool bAnswerButtonDefined = false;
			string sImageDirectoryURL = c.sSerfWebDirectoryURL;
			// These two flags track the image table and the choice table in the non-stylesheet
			// layout, so other content can close them first.
			bool bTableCellOpenedForImages = false;
			string sIconPreImage = "";
			string sIconPostImage = "";
			string sIconPreAltText = "";
			string sIconPostAltText = "";
			bool bTableOpenedForNarrativeElements = false;
			// Layout-table nesting is tracked per level in these arrays, sized to 100 levels;
			// level 0 means no layout table is open.
			int iMaxWidthHeightArraySize = 100;
			bool[] bArrayTableOpened = new bool[iMaxWidthHeightArraySize];
			bool[] bArrayCenterTable = new bool[iMaxWidthHeightArraySize];
			bool[] bArrayTableJustOpened = new bool[iMaxWidthHeightArraySize];
			bool[] bArrayCellOpened = new bool[iMaxWidthHeightArraySize];
			bool[] bArrayBreakPending = new bool[iMaxWidthHeightArraySize];
			int iCurrentTableLevel = 0;
			// Layout-table settings used for the next table or cell. Element 37 changes border,
			// padding and spacing, 38 the background, 39 the width, centering and cell width, and
			// 36 the cell size and background.
			bool bCenterNextTable = true;
			int iTableBorderV = 1;
			int iTableCellPaddingV = 0;
			int iTableCellSpacingV = 3;
			int iTableCellWidthV = 0;
			string sTableBackgroundV = originalCol2bg;
			string sCellBackgroundV = originalCol2bg;
			int iCurrentTableCellWidthV = 2;
			int iCurrentTableCellHeightV = 2;
			string resultString = "";
			string aValue = "";

			// When centering is not suppressed, the computed width is discarded. The outer and
			// layout tables use "100%", and layout tables are not centered by default.
			string tableStyleLevelClass = "" + iTableWidth;
			if (!suppressCenteringTables)
			{
				tableStyleLevelClass = "100%";
				bCenterNextTable = false;
				sTableWidth = "100%";
			}

			// Decides whether the type-and-title header is drawn. Nested items do not show it, and
			// layout-type categories hide it on the syllabus. Control panels hide it in item edit,
			// and image maps hide it in live views when they have no judgable areas. The userHash
			// flags below add more cases.
			bool suppressTitleInDiv = false;
			if (iPurpose == c.DISPLAYasITEMinITEM)
			{
				suppressTitleInDiv = true;
			}
			else
			{
				if (itemCategory == 24 || itemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL ||
					itemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL || itemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL ||
					itemCategory == 25 || itemCategory == c.ITEM_ASSISTANT_MENU_BAR ||
					itemCategory == c.ITEM_INSTRUCTOR_MENU_BAR || itemCategory == c.ITEM_ADMINISTRATOR_MENU_BAR ||
					itemCategory == 26 || itemCategory == 27 ||
					itemCategory == c.ITEM_LEFT_SIDEBAR || itemCategory == c.ITEM_RIGHT_SIDEBAR ||
					itemCategory == c.ITEM_LOGON_FORM || itemCategory == c.ITEM_LOGOUT_FORM ||
					itemCategory == c.ITEM_DATABASE_VIEWER ||
					itemCategory == c.ITEM_SEARCH_FORM ||
					itemCategory == 33 ||
					itemCategory == 30)
				{
					if (iPurpose == c.DISPLAYforSYLLABUS)
					{
						suppressTitleInDiv = true;
					}
				}
				if (itemCategory == 24 || itemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL ||
					itemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL || itemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL)
				{
					if (iPurpose == c.DISPLAYforITEM_EDIT)
					{
						suppressTitleInDiv = true;
					}
				}
				if (itemCategory == 23)
				{
					if (iPurpose == c.DISPLAYforSYLLABUS || iPurpose == c.DISPLAYforEXAM ||
						iPurpose == c.DISPLAYforSTRAND || iPurpose == c.DISPLAYforSURVEY ||
						iPurpose == c.DISPLAYforDIAGNOSTIC)
					{
						int iNumJudgablesForImageMap;
						iNumJudgablesForImageMap = GetNumberOfJudgablesForImageMap(sItemID,
							userHash, responseBodyArrayList);
						if (iNumJudgablesForImageMap == 0)
						{
							suppressTitleInDiv = true;
						}
					}
				}
			}

			// The three "NoBorders" settings are compared case-insensitively with "yes"; a missing
			// key counts as no.
			string sNoBordersInStrands = (string)userHash["NoBordersHeadersInStrands"];
			if (iPurpose == c.DISPLAYforSTRAND && sNoBordersInStrands != null && sNoBordersInStrands.ToLower().Equals("yes"))
			{
				suppressTitleInDiv = true;
			}
			string sNoBordersInSurveys = (string)userHash["NoBordersHeadersInSurveys"];
			if (iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforSURVEY_REVIEW)
			{
				if (sNoBordersInSurveys != null && sNoBordersInSurveys.ToLower().Equals("yes"))
				{
					suppressTitleInDiv = true;
				}
			}
			string sNoBordersOnSyllabus = (string)userHash["NoBordHeadersInItemsOnSyl"];
			if (iPurpose == c.DISPLAYforSYLLABUS && sNoBordersOnSyllabus != null && sNoBordersOnSyllabus.ToLower().Equals("yes"))
			{
				suppressTitleInDiv = true;
			}

			// Nested items, and image maps in live views, lose all border, padding and spacing as
			// well as the width class. Otherwise the same "yes" flags as above do the same for
			// strand, survey and syllabus views, but keep the width class.
			bool sylOverridePaddingAndSpacing = false;
			if (iPurpose == c.DISPLAYasITEMinITEM ||
				(itemCategory == 23 && (iPurpose == c.DISPLAYforSYLLABUS ||
				iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND ||
				iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC)))
			{
				sylOverridePaddingAndSpacing = true;
				tableStyleLevelClass = "";
			}
			else if (iPurpose == c.DISPLAYforSTRAND)
			{
				if (sNoBordersInStrands != null && sNoBordersInStrands.ToLower().Equals("yes"))
				{
					sylOverridePaddingAndSpacing = true;
				}
			}
			else if (iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforSURVEY_REVIEW)
			{
				if (sNoBordersInSurveys != null && sNoBordersInSurveys.ToLower().Equals("yes"))
				{
					sylOverridePaddingAndSpacing = true;
				}
			}
			else if (iPurpose == c.DISPLAYforSYLLABUS)
			{
				if (sNoBordersOnSyllabus != null && sNoBordersOnSyllabus.ToLower().Equals("yes"))
				{
					sylOverridePaddingAndSpacing = true;
				}
			}

			if (sylOverridePaddingAndSpacing == true)
			{
				iTableBorder = 0;
				iCellPadding = 0;
				iCellSpacing = 0;
			}

			// ItemBG from userHash gives the outer table's background.
			string sItemBGForItem = (string)userHash["ItemBG"];

			// The single-cell outer table is used only without a stylesheet and only for
			// non-layout categories. The flag ensures the matching close happens at the end.
			bool sylTableOpenedForItemCategories = false;
			if (!hasStyleSheet && itemCategory != 24 &&
				itemCategory != c.ITEM_ASSISTANT_CONTROL_PANEL &&
				itemCategory != c.ITEM_INSTRUCTOR_CONTROL_PANEL &&
				itemCategory != c.ITEM_ADMINISTRATOR_CONTROL_PANEL &&
				itemCategory != 25 &&
				itemCategory != c.ITEM_ASSISTANT_MENU_BAR &&
				itemCategory != c.ITEM_INSTRUCTOR_MENU_BAR &&
				itemCategory != c.ITEM_ADMINISTRATOR_MENU_BAR &&
				itemCategory != 26 && itemCategory != 27 && itemCategory != c.ITEM_LEFT_SIDEBAR &&
				itemCategory != c.ITEM_RIGHT_SIDEBAR &&
				itemCategory != c.ITEM_DATABASE_VIEWER && itemCategory != c.ITEM_SEARCH_FORM &&
				itemCategory != c.ITEM_LOGON_FORM && itemCategory != c.ITEM_LOGOUT_FORM &&
				itemCategory != 30)
			{
				BeginHtmlSizedTable(suppressCenteringTables, iTableBorder, iCellPadding,
					iCellSpacing, 0, tableStyleLevelClass, sItemBGForItem, "",
					responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				sylTableOpenedForItemCategories = true;
			}

			string overallTitle;

			// NoTitlesInExamQuestions hides headers in exam, feedback, syllabus, change and grade
			// views.
			if (iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforFEEDBACKS ||
				iPurpose == c.DISPLAYforSYLLABUS || iPurpose == c.DISPLAYforCHANGE ||
				iPurpose == c.DISPLAYforGRADE)
			{
				string StrValue = (string)userHash["NoTitlesInExamQuestions"];
				if (StrValue != null && StrValue.ToLower().Equals("yes"))
				{
					suppressTitleInDiv = true;
				}
			}

			// With a stylesheet, the header is two divs followed by a wrapper whose class is the
			// description with spaces turned into underscores and slashes into hyphens,
			// lower-cased. A description "True/False" would give "true-false", and "Short Answer"
			// would give "short_answer". Without a stylesheet, a gray two-cell table holds the
			// same text.
			if (suppressTitleInDiv == false) {
				if (hasStyleSheet)
				{
					BeginHtmlDivAsClass("item_header", responseBodyArrayList);
					BeginHtmlDivAsClass("item_type", responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, itemDescription, false, responseBodyArrayList);
					ConcludeHtmlDiv("item_type", responseBodyArrayList);
					BeginHtmlDivAsClass("item_title", responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, itemTitle, false, responseBodyArrayList);
					ConcludeHtmlDiv("item_title", responseBodyArrayList);
					ConcludeHtmlDiv("item_header", responseBodyArrayList);
					layoutItemOpenTypeOfItemWrapper(itemDescription.Replace(" ", "_").Replace("/", "-").ToLower(), userHash, responseBodyArrayList);
				}
				else
				{
					// This reset affects only later uses of tableStyleLevelClass, such as the icon
					// table; the outer table has already been opened.
					tableStyleLevelClass = "" + iTableWidth;
					BeginHtmlSizedTable(true, 0, 0, 0, 0, "\"100%\"", "dddddd", "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, itemDescription, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

					BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, itemTitle, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
				}
			}

			// Reused for each radio button's preselection flag.
			bool radioButtonSetting = false;
			// Counts password fields so that each gets its own name: SerfPassword0, SerfPassword1
			// and so on.
			int iPasswordFieldCount = 0;
			// Parallel name and value lists collected by the external-item elements. The next
			// launch button emits them as hidden fields and then empties them.
			ArrayList launchFieldNames = new ArrayList();
			ArrayList launchFieldValues = new ArrayList();
			// A loop counter shared by several blocks below.
			int retryIndex;
			// J is also reset by the end-sequencer element to repeat the elements inside a
			// sequencer.
			for (int J = 0; J < elementTypeArray.Count; J++)
			{
				elementType = (int)elementTypeArray[J];
				stringValue = (string)stringArray[J];
				varNumber = (int)varArray[J];
				feedbackValue = (string)feedbackArray[J];
				wrongbackValue = (string)wrongbackArray[J];

				// The six block-structure element types run even inside a suppressed region, so
				// nesting stays counted. Every other element runs only when neither a false
				// do-block nor a false if-block is in force. Example: a false if pushes 2 and
				// suppresses; a nested true if pushes 1; its end pops the 1 and leaves the 2, so
				// suppression stays. The outer end empties the stack and output resumes.
				if (elementType == c.ELEMENT_DB_BEGIN_DO_ON_CONDITION || elementType == c.ELEMENT_DB_END_DO_ON_CONDITION ||
					elementType == c.ELEMENT_BEGIN_IF_BLOCK || elementType == c.ELEMENT_END_IF_BLOCK ||
					elementType == c.ELEMENT_DB_BEGIN_SEQUENCER || elementType == c.ELEMENT_DB_END_SEQUENCER ||
					(!stopOutput && !stopComparisons))
				{
				// Before text, any open multiple-choice or image container is closed (or, without
				// a stylesheet, the choice or image table) so the text is not placed inside it.
				// Category 15 skips the text_block and text divs so its text stays inline with its
				// answer fields.
				if (elementType == 1 && !bPastLastRecord){       // if it is narrative text then display it
					if (hasStyleSheet)
					{
						layoutItemCloseMultipleChoice(userHash, responseBodyArrayList);
						layoutItemCloseImage(userHash, responseBodyArrayList);
						if (itemCategory != 15) BeginHtmlDivAsClass("text_block", responseBodyArrayList);
					}
					else
					{
						if (bTableOpenedForNarrativeElements == true)
						{
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableOpenedForNarrativeElements = false;
						}
						if (bTableCellOpenedForImages == true)
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableCellOpenedForImages = false;
						}
						AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
					}

					// Pre- and post-icons recorded by elements 3 and 4 are set around the text in
					// a small table when no stylesheet is used.
					if (!hasStyleSheet)
					{
						if (sIconPreImage.CompareTo("") != 0 || sIconPostImage.CompareTo("") != 0)
						{
							BeginHtmlSizedTable(true, 0, 0, 7, 0, tableStyleLevelClass, "", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}
					}
					// Icon paths that do not start with "http" are taken relative to the image
					// directory. An empty alt text still writes alt="".
					if (sIconPreImage.CompareTo("") != 0)
					{
						if (hasStyleSheet) BeginHtmlDivAsClass("icon_pre",responseBodyArrayList);
						resultString = "<img src=\"";
						if (sIconPreImage.StartsWith("http") == false)
						{
							resultString = resultString + sImageDirectoryURL;
						}
						resultString = resultString + sIconPreImage + "\" ";
						if (sIconPreAltText.Length > 0)
						{
							resultString = resultString + "alt=\"" + sIconPreAltText + "\" ";
						}
						else
						{
							resultString = resultString + "alt=\"\" ";
						}
						resultString = resultString + "border=0>";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						if (hasStyleSheet) ConcludeHtmlDiv("icon_pre",responseBodyArrayList);
						else
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}
					}

					// A "~~file~~" prefix marks text stored elsewhere, and the remainder after
					// those 8 characters is passed to GetSegmentsFromLongStringIntoString. Only
					// text without the prefix goes through special-code replacement.
					if (stringValue.StartsWith("~~file~~"))
					{
						stringValue = GetSegmentsFromLongStringIntoString(
							stringValue.Substring(8), true, userHash, responseBodyArrayList);
					}
					else
					{
						stringValue = ReplaceSerfSpecialCodesInText(stringValue, userHash, responseBodyArrayList);
					}

					// Embedded assignment strings are filled with user, level, course, syllabus,
					// roster, event and instructor values. This does not happen in syllabus and
					// pool edit views, where they are left unreplaced.
					if (iPurpose != c.DISPLAYforSYLLABUS_EDIT && iPurpose != c.DISPLAYforPOOL_EDIT)
					{
						stringValue = ReplaceEmbeddedAssignmentStringsInString(stringValue,
							userID.ToString(), level.ToString(), courseID.ToString(), syllabusID.ToString(),
							aRoster.getRosterIDforCourse(courseID, userHash, responseBodyArrayList),
							eventID.ToString(), GetInstructorIDofCourse(courseID, userHash, responseBodyArrayList),
							userID, level, userHash, responseBodyArrayList);
					}

					// With a stylesheet the text gets a "text" div. Without one, varNumber 1
					// passes true as AppendHtmlText's flag and other values pass false.
					if (hasStyleSheet)
					{
						if (itemCategory != 15) BeginHtmlDivAsClass("text",responseBodyArrayList);
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
							ConvertHtmlHexCodesToChars(stringValue, false), false, responseBodyArrayList);
						if (itemCategory != 15) ConcludeHtmlDiv("text", responseBodyArrayList);
					}
					else if (varNumber == 1)
					{
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
							ConvertHtmlHexCodesToChars(stringValue, false), true, responseBodyArrayList);
					}
					else
					{
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
							ConvertHtmlHexCodesToChars(stringValue, false), false, responseBodyArrayList);
					}

					// The post-icon follows the text in its own div or table cell, using the same
					// path and alt rules as the pre-icon.
					if (sIconPostImage.CompareTo("") != 0)
					{
						if (hasStyleSheet) BeginHtmlDivAsClass("icon_post",responseBodyArrayList);
						else
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}
						resultString = "<img src=\"";
						if (sIconPostImage.StartsWith("http") == false)
						{
							resultString = resultString + sImageDirectoryURL;
						}
						resultString = resultString + sIconPostImage + "\" ";
						if (sIconPostAltText.Length > 0)
						{
							resultString = resultString + "alt=\"" + sIconPostAltText + "\" ";
						}
						else
						{
							resultString = resultString + "alt=\"\" ";
						}
						resultString = resultString + "border=0>";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
					}

					// The icon div or table is closed only when at least one icon was used.
					if (sIconPreImage.CompareTo("") != 0 || sIconPostImage.CompareTo("") != 0)
					{
						if (hasStyleSheet) ConcludeHtmlDiv("icon_post",responseBodyArrayList);
						else
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
						}
					}

					// Icons apply to one narrative element only and are cleared after use.
					sIconPreImage = "";
					sIconPostImage = "";
					if (hasStyleSheet && itemCategory != 15) ConcludeHtmlDiv("text_block", responseBodyArrayList);
				} else if (elementType == 2 && !bPastLastRecord){ // insert an image
					// Consecutive images share one image container or table cell, which stays open
					// until a different element closes it.
					if (hasStyleSheet)
					{
						layoutItemCloseMultipleChoice(userHash, responseBodyArrayList);
						layoutItemOpenImageIfNotAlreadyOpened(userHash, responseBodyArrayList);
					}
					else
					{
						if (bTableOpenedForNarrativeElements == true)
						{
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableOpenedForNarrativeElements = false;
						}
						if (bTableCellOpenedForImages == false)
						{
							BeginHtmlSizedTable(true, 0, 0, 7, 0, "", "", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							bTableCellOpenedForImages = true;
						}
					}
					// Only sources beginning "http:" are used as given; others get the image
					// directory prepended.
					resultString = "<img src=\"";
					if (stringValue.StartsWith("http:") == false)
					{
						resultString = resultString + sImageDirectoryURL;
					}
					resultString = resultString + stringValue + "\" border=0>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
				} else if (elementType == 3 && !bPastLastRecord){  // record a preimage icon for an image insertion
					// Elements 3 and 4 only record an icon and its hex-decoded alt text for the
					// next narrative element.
					sIconPreImage = stringValue;
					sIconPreAltText = ConvertHtmlHexCodesToChars(wrongbackValue, false);
				} else if (elementType == 4 && !bPastLastRecord){  // record a postimage icon for an image insertion
					sIconPostImage = stringValue;
					sIconPostAltText = ConvertHtmlHexCodesToChars(wrongbackValue, false);
				} else if (elementType == 5){ // insert an element for a true/false question
					// Any open container or table is closed, as for narrative text, before a
					// true/false block.
					if (hasStyleSheet)
					{
						layoutItemCloseMultipleChoice(userHash, responseBodyArrayList);
						layoutItemCloseImage(userHash, responseBodyArrayList);
					}
					else
					{
						if (bTableOpenedForNarrativeElements == true)
						{
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableOpenedForNarrativeElements = false;
						}
						if (bTableCellOpenedForImages == true)
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableCellOpenedForImages = false;
						}
					}
					// True/false radios are drawn only for category 13, at most once, and not at
					// all if other answer controls came first. In survey review, an earlier
					// response of "True" or "False" preselects the matching button.
					if (itemCategory == 13 && bAnswerControlsDisplayed == false)
					{
						if (hasStyleSheet)
						{
							BeginHtmlDivAsClass("true-false",responseBodyArrayList);
						}
						else
						{
							BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}
						radioButtonSetting = false;
						if (iPurpose == c.DISPLAYforSURVEY_REVIEW && sResponseToDisplay.Equals("True"))
						{
							radioButtonSetting = true;
						}
						overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemTrue, userHash, responseBodyArrayList);
						if (hasStyleSheet) BeginHtmlDivAsClass("true_button", responseBodyArrayList);
						AppendHtmlRadioButton("Answer", "True", radioButtonSetting, overallTitle, responseBodyArrayList);
						if (hasStyleSheet) ConcludeHtmlDiv("true_button", responseBodyArrayList);
						radioButtonSetting = false;
						if (iPurpose == c.DISPLAYforSURVEY_REVIEW && sResponseToDisplay.Equals("False"))
						{
							radioButtonSetting = true;
						}
						overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemFalse, userHash, responseBodyArrayList);
						if (hasStyleSheet) BeginHtmlDivAsClass("false_button", responseBodyArrayList);
						AppendHtmlRadioButton("Answer", "False", radioButtonSetting, overallTitle, responseBodyArrayList);
						if (hasStyleSheet) ConcludeHtmlDiv("false_button", responseBodyArrayList);
						bAnswerButtonDefined = true;
						if (!hasStyleSheet)
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}

						// Grading and feedback views show a gray, boxed "Answer" label instead of
						// a working button.
						if (iPurpose == c.DISPLAYforGRADE || iPurpose == c.DISPLAYforFEEDBACKS) {
							if (hasStyleSheet) BeginHtmlDivAsClass("inactive_submit_button", responseBodyArrayList);
							BeginHtmlSizedTable(true, 1, 0, 0, 0, "", "dddddd", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							labelString = " " + GetTranslatedOrDefaultText(c.TRANS_ItemAnswer, userHash, responseBodyArrayList) + " ";
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, labelString, true, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
							if (hasStyleSheet) ConcludeHtmlDiv("inactive_submit_button", responseBodyArrayList);
						}
						else
						{
							// Printing leaves out the submit button entirely.
							if (iDisplayPrintControl != c.MODULE_DISPLAY_FOR_PRINTING) {
								labelString = GetTranslatedOrDefaultText(c.TRANS_ItemAnswer, userHash, responseBodyArrayList);
								if (hasStyleSheet) BeginHtmlDivAsClass("submit_button", responseBodyArrayList);
								AppendHtmlSubmitButton(labelString, false, responseBodyArrayList);
								if (hasStyleSheet) ConcludeHtmlDiv("submit_button", responseBodyArrayList);
								bAnswerButtonDefined = true;
							}
						}
						// Marks the controls as shown, so later answer elements and the
						// end-of-item defaults are skipped.
						bAnswerControlsDisplayed = true;
						if (hasStyleSheet) ConcludeHtmlDiv("true-false", responseBodyArrayList);
						else
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
						}
					}
				} else if (elementType == 8 || elementType == 9){ // insert an element for a radio button
					// Radio choices (types 8 and 9) share a table opened on the first choice. It
					// stays open until narrative text, an answer button or the end of the item
					// closes it.
					if (hasStyleSheet)
					{
						layoutItemCloseImage(userHash, responseBodyArrayList);
						layoutItemOpenMultipleChoiceIfNotAlreadyOpened(userHash, responseBodyArrayList);
					}
					else
					{
						if (bTableCellOpenedForImages == true)
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableCellOpenedForImages = false;
						}
						if (bTableOpenedForNarrativeElements == false)
						{
							BeginHtmlSizedTable(true, 0, 0, 2, 0, "", "", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							bTableOpenedForNarrativeElements = true;
						}
					}

					if (hasStyleSheet)
					{
						BeginHtmlDivAsClass("choice", responseBodyArrayList);
						BeginHtmlDivAsClass("choice_button", responseBodyArrayList);
					}
					else
					{
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 1, 1, "", null);
					}
					// Each choice posts its element index J as its value, so survey review
					// preselects by comparing that index with sResponseToDisplay. Example: a
					// choice stored at J = 4 posts "4".
					string postValue = "" + J;

					string stringOfElementWithResponse = stringValue;
					// Here special codes are replaced first, and a file reference is expanded
					// afterwards.
					stringOfElementWithResponse = ReplaceSerfSpecialCodesInText(
						stringOfElementWithResponse, userHash, responseBodyArrayList);

					if (stringOfElementWithResponse.Trim().CompareTo("") != 0)
					{
						if (stringOfElementWithResponse.StartsWith("~~file~~"))
						{
							stringOfElementWithResponse = GetSegmentsFromLongStringIntoString(
								stringOfElementWithResponse.Substring(8), true, userHash, responseBodyArrayList);
						}
					}
					radioButtonSetting = false;
					if (iPurpose == c.DISPLAYforSURVEY_REVIEW && sResponseToDisplay.Equals(postValue))
					{
						radioButtonSetting = true;
					}
					AppendHtmlRadioButton("Answer", postValue, radioButtonSetting, "", responseBodyArrayList);
					if (hasStyleSheet)
					{
						ConcludeHtmlDiv("choice_button",responseBodyArrayList);
						BeginHtmlDivAsClass("choice_text", responseBodyArrayList);
					}
					else
					{
						ConcludeHtmlTableCell(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					}

					// Embedded assignments in choice text follow the same rule as in narrative
					// text.
					if (iPurpose != c.DISPLAYforSYLLABUS_EDIT && iPurpose != c.DISPLAYforPOOL_EDIT)
					{
						stringOfElementWithResponse = ReplaceEmbeddedAssignmentStringsInString(stringOfElementWithResponse,
							userID.ToString(), level.ToString(), courseID.ToString(), syllabusID.ToString(),
							aRoster.getRosterIDforCourse(courseID, userHash, responseBodyArrayList),
							eventID.ToString(), GetInstructorIDofCourse(courseID, userHash, responseBodyArrayList),
							userID, level, userHash, responseBodyArrayList);
					}
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						stringOfElementWithResponse, false, responseBodyArrayList);
					if (hasStyleSheet)
					{
						ConcludeHtmlDiv("choice_text",responseBodyArrayList);
						ConcludeHtmlDiv("choice",responseBodyArrayList);
					}
					else
					{
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
					}
					// Choices do not set bAnswerControlsDisplayed, so the default Answer button
					// can still be added at the end.
					bAnswerButtonDefined = true;
				} else if (elementType == 10 || elementType == 15 || elementType == 17 || elementType == 24){
					// Types 10, 15, 17 and 24 each ask for one answer button, drawn only while no
					// answer controls have been drawn yet. Type 24 is labelled Next and the others
					// Answer.
					if (hasStyleSheet)
					{
						layoutItemCloseMultipleChoice(userHash, responseBodyArrayList);
						layoutItemCloseImage(userHash, responseBodyArrayList);
					}
					else
					{
						if (bTableOpenedForNarrativeElements == true)
						{
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableOpenedForNarrativeElements = false;
						}
						if (bTableCellOpenedForImages == true)
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
							bTableCellOpenedForImages = false;
						}
					}
					// Printing marks the controls as shown, so no button is drawn.
					if (iDisplayPrintControl == c.MODULE_DISPLAY_FOR_PRINTING)
					{
						bAnswerControlsDisplayed = true;
					}
					if (bAnswerControlsDisplayed == false)
					{
						if (!hasStyleSheet)
						{
							BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}

						// Grading and feedback views show a gray boxed label in place of the
						// button.
						if (iPurpose == c.DISPLAYforGRADE || iPurpose == c.DISPLAYforFEEDBACKS) {
							if (hasStyleSheet) BeginHtmlDivAsClass("inactive_submit_button", responseBodyArrayList);
							BeginHtmlSizedTable(true, 1, 0, 0, 0, "", "dddddd", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							if (elementType == 24) {
								labelString=" " + GetTranslatedOrDefaultText(c.TRANS_ItemNext, userHash, responseBodyArrayList)+" ";
								AppendHtmlText("", c.SCREENTEXTCOLOR,userHash,labelString,true,responseBodyArrayList);
							} else {
								labelString=" " + GetTranslatedOrDefaultText(c.TRANS_ItemAnswer, userHash, responseBodyArrayList)+" ";
								AppendHtmlText("", c.SCREENTEXTCOLOR,userHash,labelString,true,responseBodyArrayList);
							}
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
							if (hasStyleSheet) ConcludeHtmlDiv("inactive_submit_button", responseBodyArrayList);
						} else {
							if (hasStyleSheet) BeginHtmlDivAsClass("submit_button", responseBodyArrayList);
							if (elementType == 24) {
								labelString=" " + GetTranslatedOrDefaultText(c.TRANS_ItemNext, userHash, responseBodyArrayList)+" ";
								AppendHtmlSubmitButton(labelString, false,responseBodyArrayList);
							} else {
								labelString=" " + GetTranslatedOrDefaultText(c.TRANS_ItemAnswer, userHash, responseBodyArrayList)+" ";
								AppendHtmlSubmitButton(labelString, false, responseBodyArrayList);
							}
							bAnswerButtonDefined = true;
							if (hasStyleSheet) ConcludeHtmlDiv("submit_button", responseBodyArrayList);
						}
						bAnswerControlsDisplayed = true;
						// With a stylesheet there is no table to close, so the loop moves straight
						// on to the next element.
						if (hasStyleSheet) continue;
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						ConcludeHtmlTable(responseBodyArrayList, true);
					}
				} else if (elementType == 11){ // insert an element for a fill-in question
					// The field is 15 characters wide unless varNumber gives a size, and input is
					// capped at 250 characters.
					int iFieldSize = 15; // in case there was no size
					if (varNumber != -1) iFieldSize = varNumber;
					string displayThis = null;
					// Only survey review shows an earlier response; in other views the field
					// starts empty.
					if (iPurpose == c.DISPLAYforSURVEY_REVIEW) displayThis = sResponseToDisplay;
					// Printing shows the earlier response underlined instead of a field.
					if (iDisplayPrintControl == c.MODULE_DISPLAY_FOR_PRINTING) {
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
							ConvertHtmlHexCodesToChars(" <u>"+displayThis+"</u> ",false), false, responseBodyArrayList);
					} else {
						AppendHtmlField("", 1, "Answer", displayThis, iFieldSize, 250, false, responseBodyArrayList);
					}
					bAnswerButtonDefined = true;
					// Text after the blank is shown after the field, expanded from a file
					// reference when it carries "~~file~~".
					if (stringValue.Trim().CompareTo("") != 0){
						stringValue = ReplaceSerfSpecialCodesInText(stringValue, userHash, responseBodyArrayList);
						if (stringValue.StartsWith("~~file~~"))
						{
							stringValue = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(
								stringValue.Substring(8), true, userHash, responseBodyArrayList),false);
						}
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, stringValue, false, responseBodyArrayList);
					}
				} else if (elementType == 16){ // insert a text box for a short answer question
					// Only the first short-answer element draws a text box; later ones are
					// ignored.
					if (bMultTextboxesShouldNotBeAppended == false){
						if (hasStyleSheet) BeginHtmlDivAsClass("short_answer_blank", responseBodyArrayList);
						int iRowSize = 50; // in case there was no size
						if (varNumber != -1) iRowSize = varNumber;
						int columnSize = 5;
						// iRowSize defaults to 50 unless varNumber is set, and columnSize defaults
						// to 5 unless feedback is set. A non-empty feedback value must parse as an
						// integer, or Convert.ToInt32 throws.
						if (feedbackValue != null && feedbackValue.Trim().CompareTo("") != 0)
						{
							columnSize = System.Convert.ToInt32(feedbackValue);
						}
						string displayThis = null;
						if (iPurpose == c.DISPLAYforSURVEY_REVIEW) displayThis = sResponseToDisplay;
						// When printing, the earlier response is formatted for HTML and shown in
						// red instead of an editable area.
						if (iDisplayPrintControl == c.MODULE_DISPLAY_FOR_PRINTING) {
							if (hasStyleSheet) BeginHtmlDivAsClass("inactive_blank", responseBodyArrayList);
							else AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
							displayThis=FormatAsciiForHtmlAppearance(displayThis,true,true);
							displayThis="<font color=\"#FF0000\" face=\"Arial\">"+displayThis+"</font>";
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
								ConvertHtmlHexCodesToChars(displayThis, false), false, responseBodyArrayList);
							if (hasStyleSheet) ConcludeHtmlDiv("inactive_blank", responseBodyArrayList);
						} else {
							if (hasStyleSheet) BeginHtmlDivAsClass("active_blank", responseBodyArrayList);
							else
							{
								BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
								BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							}
							AppendHtmlTextArea("Answer", columnSize, iRowSize,
								displayThis, true, false, userHash, responseBodyArrayList);
							if (hasStyleSheet) ConcludeHtmlDiv("active_blank", responseBodyArrayList);
							else
							{
								ConcludeHtmlTableCell(responseBodyArrayList);
								ConcludeHtmlTableRow(responseBodyArrayList);
								ConcludeHtmlTable(responseBodyArrayList, true);
							}
						}
						if (hasStyleSheet) ConcludeHtmlDiv("short_answer_blank", responseBodyArrayList);
						bMultTextboxesShouldNotBeAppended = true;
					}
				} else
					if (elementType == 22){ // insert a slider control
					// The slider div wraps the notches in stylesheet mode.
					if (hasStyleSheet) BeginHtmlDivAsClass("slider",responseBodyArrayList);
					// Notches are drawn only if no answer controls were drawn before this element.
					if (bAnswerControlsDisplayed == false){
						string titleForGivenImage="";
						ArrayList arrayListMouseOvers = new ArrayList();
						int arrayListMouseOversArraySize=0;
						// Alt texts for the notches come from this item's rows whose Parameter is
						// 23, hex-decoded and trimmed, in the order the query returns them.
						command="Select * from Items where ItemID = "+numericItemID + " and Parameter = 23";
						SR = null;
						if (bItemIDIsNumeric) SR=SubmitSqlExecuteReader(command,true,userHash);
						if (SR!=null) {
							while (SR.Read()){
								arrayListMouseOversArraySize++;
								titleForGivenImage=ConvertHtmlHexCodesToChars((string)SR["Wrongback"],false);
								arrayListMouseOvers.Add(titleForGivenImage.Trim());
							}
							SR.Close();
						}
						int numOnLeftSide=0;
						int numOnRightSide=0;
						// Notches split around a center: with n labels and n greater than 3,
						// (n-3)/2 middle notches go to the left and the rest to the right.
						// Example: n = 6 gives 1 left and 2 right, drawn as left end, 1 middle,
						// center, 2 middle, right end. With n = 3 only the ends and center show; n
						// = 2 shows the left end and center; n = 1 shows only the center.
						if (arrayListMouseOversArraySize > 3){
							numOnLeftSide=(arrayListMouseOversArraySize-3)/2;
							numOnRightSide=arrayListMouseOversArraySize-3-numOnLeftSide;
						}

						// The slider is laid out as one table row with a cell per notch after a
						// spacer row.
						BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

						// The element's text is shown as a caption before the notches.
						if (stringValue!=null){
							resultString=ConvertHtmlHexCodesToChars(stringValue,false)+"&nbsp;";
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						}

						// Each notch links to Default.aspx with a command word, the notch's
						// 1-based position and a dot-separated tail of item ID, purpose and the
						// six variables. Example: item "42", purpose P, all variables empty, third
						// notch gives "Slider3.42.P......".
						iPurposeAsString = "" + iPurpose;
						overallTitle="."+sItemID+"."+iPurposeAsString+"."+sVar1+"."+sVar2+"."
							+sVar3+"."+sVar4+"."+sVar5+"."+sVar6;
						if (iPurpose == c.DISPLAYforSURVEY_REVIEW) overallTitle = overallTitle + "." + sVar7;
						// Grading and feedback views draw the notches without links.
						bool postCustomSubmission=true;
						if (iPurpose == c.DISPLAYforGRADE || iPurpose == c.DISPLAYforFEEDBACKS)
							postCustomSubmission=false;
						// stringValue is reused here as the command word once its caption has been
						// written. Survey review uses ChangeSurveySlider, and its tail also
						// carries sVar7.
						stringValue="Slider";
						if (iPurpose==c.DISPLAYforSURVEY_REVIEW) stringValue="ChangeSurveySlider";

						int numToDisplay=0;
						// A left-end notch is drawn only when there are at least two labels.
						if (arrayListMouseOversArraySize > 1){
							titleForGivenImage=(string)arrayListMouseOvers[numToDisplay];
							numToDisplay++;
							if (postCustomSubmission){
								resultString="<a href=\""+c.sMyIPAddress+
									"/Default.aspx?"+stringValue+numToDisplay+overallTitle+
									"\">";
							}else resultString="";
							resultString=resultString+"<img src=\"";
							if (sliderLeftImage!=null && sliderLeftImage.StartsWith("http")==false){
								resultString=resultString+sImageDirectoryURL;
							}
							resultString=resultString+sliderLeftImage+"\" ";
							if (titleForGivenImage.Length > 0){
								resultString=resultString+"alt=\""+titleForGivenImage+"\" ";
							}else{
								resultString=resultString+"alt=\"\" ";
							}
							resultString=resultString+"border=0>";
							if (postCustomSubmission){
								resultString=resultString+"</a>";
							}
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						}

						// Left middle notches take the labels after the left end.
						for (retryIndex=0;retryIndex<numOnLeftSide;retryIndex++){
							titleForGivenImage=(string)arrayListMouseOvers[numToDisplay];
							numToDisplay++;
							if (postCustomSubmission){
								resultString="<a href=\""+c.sMyIPAddress+
									"/Default.aspx?"+stringValue+numToDisplay+overallTitle+
									"\">";
							}else resultString="";
							resultString=resultString+"<img src=\"";
							if (sliderMiddleImage!=null && sliderMiddleImage.StartsWith("http")==false){
								resultString=resultString+sImageDirectoryURL;
							}
							resultString=resultString+sliderMiddleImage+"\" ";
							if (titleForGivenImage.Length > 0){
								resultString=resultString+"alt=\""+titleForGivenImage+"\" ";
							}else{
								resultString=resultString+"alt=\"\" ";
							}
							resultString=resultString+"border=0>";
							if (postCustomSubmission){
								resultString=resultString+"</a>";
							}
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						}

						// The center notch takes the label at index 1 after a left end, or index 0
						// when only one label exists.
						if (arrayListMouseOversArraySize > 0){ // a slider whose notches are not yet inserted has no center notch
						titleForGivenImage=(string)arrayListMouseOvers[numToDisplay];
						numToDisplay++;
						if (postCustomSubmission){
							resultString="<a href=\""+c.sMyIPAddress+
								"/Default.aspx?"+stringValue+numToDisplay+overallTitle+
								"\">";
						}else resultString="";
						resultString=resultString+"<img src=\"";
						if (sliderCenterImage!=null && sliderCenterImage.StartsWith("http")==false){
							resultString=resultString+sImageDirectoryURL;
						}
						resultString=resultString+sliderCenterImage+"\" ";
						if (titleForGivenImage.Length > 0){
							resultString=resultString+"alt=\""+titleForGivenImage+"\" ";
						}else{
							resultString=resultString+"alt=\"\" ";
						}
						resultString=resultString+"border=0>";
						if (postCustomSubmission){
							resultString=resultString+"</a>";
						}
						ConcludeHtmlTableCell(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						}

						// Right middle notches continue in label order after the center.
						for (retryIndex=0;retryIndex<numOnRightSide;retryIndex++){
							titleForGivenImage=(string)arrayListMouseOvers[numToDisplay];
							numToDisplay++;
							if (postCustomSubmission){
								resultString="<a href=\""+c.sMyIPAddress+
									"/Default.aspx?"+stringValue+numToDisplay+overallTitle+
									"\">";
							}else resultString="";
							resultString=resultString+"<img src=\"";
							if (sliderMiddleImage!=null && sliderMiddleImage.StartsWith("http")==false){
								resultString=resultString+sImageDirectoryURL;
							}
							resultString=resultString+sliderMiddleImage+"\" ";
							if (titleForGivenImage.Length > 0){
								resultString=resultString+"alt=\""+titleForGivenImage+"\" ";
							}else{
								resultString=resultString+"alt=\"\" ";
							}
							resultString=resultString+"border=0>";
							if (postCustomSubmission){
								resultString=resultString+"</a>";
							}
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						}

						// A right-end notch needs at least three labels.
						if (arrayListMouseOversArraySize > 2){
							titleForGivenImage=(string)arrayListMouseOvers[numToDisplay];
							numToDisplay++;
							if (postCustomSubmission){
								resultString="<a href=\""+c.sMyIPAddress+
									"/Default.aspx?"+stringValue+numToDisplay+overallTitle+
									"\">";
							}else resultString="";
							resultString=resultString+"<img src=\"";
							if (sliderRightImage!=null && sliderRightImage.StartsWith("http")==false){
								resultString=resultString+sImageDirectoryURL;
							}
							resultString=resultString+sliderRightImage+"\" ";
							if (titleForGivenImage.Length > 0){
								resultString=resultString+"alt=\""+titleForGivenImage+"\" ";
							}else{
								resultString=resultString+"alt=\"\" ";
							}
							resultString=resultString+"border=0>";
							if (postCustomSubmission){
								resultString=resultString+"</a>";
							}
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						}
						// Text after the notches comes from the feedback value.
						if (feedbackValue!=null){
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							resultString="&nbsp;"+ConvertHtmlHexCodesToChars(feedbackValue,false);
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
						}
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						ConcludeHtmlTable(responseBodyArrayList, true);
						arrayListMouseOvers.Clear();

					}

					// After a slider element the controls count as displayed, even when there were
					// no notches.
					bAnswerControlsDisplayed = true;
					if (hasStyleSheet) ConcludeHtmlDiv("slider",responseBodyArrayList);

				} else
					{
						// Builds a client-side map named "Map" plus the item ID, followed by an
						// image that uses it.
						if (elementType == 30) // insert an image map
						{
							if (hasStyleSheet) BeginHtmlDivAsClass("image_for_image_map",responseBodyArrayList);
							// Area links carry the same dot-separated tail as slider notches,
							// without sVar7.
							iPurposeAsString = "" + iPurpose;
							overallTitle = "." + sItemID + "." + iPurposeAsString + "." + sVar1 + "." + sVar2 + "."
								+ sVar3 + "." + sVar4 + "." + sVar5 + "." + sVar6;
							// Grading and feedback views get no links on answer areas.
							bool postAreaLinks = true;
							if (iPurpose == c.DISPLAYforGRADE || iPurpose == c.DISPLAYforFEEDBACKS)
							{
								postAreaLinks = false;
							}
							resultString = "<map name=\"Map" + sItemID + "\">";
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
							// Area rows are read in Position order. Rows with Parameter 31 or 32
							// are answer areas linking to "Area" plus their position minus one;
							// for example, Position 3 posts Area2. Rows with Parameter 33 are
							// navigation areas.
							command = "Select Parameter, Text, Position, Feedback, Wrongback from Items where ItemID = " + numericItemID
								+ " and (Parameter = 31 or Parameter = 32 or Parameter = 33) order by Position";
							SR = null;
							if (bItemIDIsNumeric) SR = SubmitSqlExecuteReader(command, true, userHash);
							if (SR != null)
							{
								while (SR.Read())
								{
									string areaAltText = "";
									int areaParameter = (int)SR["Parameter"];
									string areaCoords = (string)SR["Text"];
									if (areaCoords != null)
									{
										areaCoords = areaCoords.Trim();
									}
									string areaHref = "";
									if (areaParameter == 31 || areaParameter == 32)
									{
										int areaPosition = (int)SR["Position"];
										if (postAreaLinks)
										{
											areaHref = c.sMyIPAddress + "/Default.aspx?Area" + (areaPosition - 1) + overallTitle;
										}
										// Answer areas count as answer controls even when their
										// links are suppressed.
										bAnswerControlsDisplayed = true;
										areaAltText = (string)SR["Wrongback"];
									}
									else
									{
										// Navigation areas keep a command in Wrongback field 1 and
										// alt text in field 2. A Feedback link takes precedence
										// over the command unless it is empty or "-1".
										string areaCommand = GetValueFromDoubleTildeComboValue((string)SR["Wrongback"], 1);
										areaAltText = GetValueFromDoubleTildeComboValue((string)SR["Wrongback"], 2);
										areaAltText = ConvertHtmlHexCodesToChars(areaAltText, false);
										string areaLink = (string)SR["Feedback"];
										if (areaLink != null && areaLink.Length > 0 && !areaLink.Equals("-1"))
										{
											areaLink = areaLink.Trim();
											areaHref = areaLink;
										}
										else if (areaCommand.Length > 0)
										{
											areaHref = c.sMyIPAddress + "/Default.aspx?" + areaCommand;
										}
									}
									if (areaHref.Length > 0)
									{
										// The shape is inferred from the coordinate list. Three
										// commas means four numbers, a rectangle; two commas means
										// three numbers, a circle; anything else is a polygon.
										// Areas with no link are left out.
										string areaShape = "Poly";
										int commaCount = 0;
										for (int charIndex = 0; charIndex < areaCoords.Length; charIndex++)
										{
											if (areaCoords[charIndex] == ',')
											{
												commaCount++;
											}
										}
										if (commaCount == 3)
										{
											areaShape = "Rect";
										}
										else if (commaCount == 2)
										{
											areaShape = "Circle";
										}
										resultString = "<area shape=\"" + areaShape + "\" coords=\"" + areaCoords + "\" ";
										if (areaAltText.Length > 0)
										{
											resultString = resultString + "alt=\"" + areaAltText + "\" ";
										}
										resultString = resultString + "href=\"" + areaHref + "\">";
										AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
									}
								}
								SR.Close();
							}
							resultString = "</map>";
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
							resultString = "";
							// varNumber 1 centers the mapped image. A Wrongback of "-1" or empty
							// gives an empty alt text.
							if (varNumber == 1)
							{
								resultString = resultString + "<center>";
							}
							resultString = resultString + "<img src=\"";
							if (stringValue.StartsWith("http") == false)
							{
								resultString = resultString + sImageDirectoryURL;
							}
							resultString = resultString + stringValue + "\" border=0 usemap=\"#Map" + sItemID + "\"";
							if (wrongbackValue.Length > 0 && !wrongbackValue.Equals("-1"))
							{
								resultString = resultString + " alt=\"" + ConvertHtmlHexCodesToChars(wrongbackValue, false) + "\"";
							}
							else
							{
								resultString = resultString + " alt=\"\"";
							}
							resultString = resultString + ">";
							if (varNumber == 1)
							{
								resultString = resultString + "</center>";
							}
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
							if (hasStyleSheet) ConcludeHtmlDiv("image_for_image_map",responseBodyArrayList);
						}
						else if (elementType == 34 && !bPastLastRecord) // insert a linked image into a layout table
						{
							// When no layout table is open (level 0), one is opened implicitly
							// with the current border, padding, spacing, width and background
							// before the element is placed, and its centering is stored for the
							// close.
							if (!bArrayTableOpened[iCurrentTableLevel])
							{
								BeginHtmlSizedTable(bCenterNextTable, iTableBorderV, iTableCellPaddingV, iTableCellSpacingV,
									iTableCellWidthV, sTableWidth, sTableBackgroundV, "", responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
								iCurrentTableLevel++;
								bArrayTableOpened[iCurrentTableLevel] = true;
								bArrayCenterTable[iCurrentTableLevel] = bCenterNextTable;
							}
							// A pending break, set by varNumber 1 on the previous link, puts this
							// element on a new line in the same cell.
							if (!bArrayCellOpened[iCurrentTableLevel])
							{
								BeginHtmlTableCell(responseBodyArrayList, iCurrentTableCellHeightV, iCurrentTableCellWidthV, "", sCellBackgroundV);
								bArrayCellOpened[iCurrentTableLevel] = true;
							}
							else if (bArrayBreakPending[iCurrentTableLevel])
							{
								AppendHtmlBreak(responseBodyArrayList);
								bArrayBreakPending[iCurrentTableLevel] = false;
							}
							// Wrongback holds "~~"-separated fields: link command, alt text,
							// active image and a new-window flag. A missing active image falls
							// back to the normal one.
							string linkCommand = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
							string imageAltText = GetValueFromDoubleTildeComboValue(wrongbackValue, 2);
							string activeImage = GetValueFromDoubleTildeComboValue(wrongbackValue, 3);
							if (activeImage.Length == 0)
							{
								activeImage = stringValue;
							}
							imageAltText = ConvertHtmlHexCodesToChars(imageAltText, false);
							// The active image is shown when the current command equals the link
							// command or when DoesCommandBringUpObject reports a match.
							string imageToShow = stringValue;
							if (currentCommand.Equals(linkCommand))
							{
								imageToShow = activeImage;
							}
							if (DoesCommandBringUpObject(currentCommand, linkCommand, userHash, responseBodyArrayList))
							{
								imageToShow = activeImage;
							}
							string openInNewWindow = GetValueFromDoubleTildeComboValue(wrongbackValue, 4);
							string imageTag = "<img src=\"";
							if (imageToShow.StartsWith("http") == false)
							{
								imageTag = imageTag + sImageDirectoryURL;
							}
							imageTag = imageTag + imageToShow + "\" ";
							if (imageAltText.Length > 0)
							{
								imageTag = imageTag + "alt=\"" + imageAltText + "\" ";
							}
							else
							{
								imageTag = imageTag + "alt=\"\" ";
							}
							imageTag = imageTag + "border=0>";
							// A feedback URL takes precedence over the command unless it is empty
							// or "-1". It gets the Default.aspx? prefix unless it begins with
							// javascript:, mailto:, http:, https: or file:, and special codes are
							// replaced in it. A new-window flag of "1" adds target="_blank".
							if (feedbackValue.Length > 0 && !feedbackValue.Equals("-1"))
							{
								resultString = "<a href=\"";
								if (!feedbackValue.ToLower().StartsWith("javascript:") && !feedbackValue.ToLower().StartsWith("mailto:") &&
									!feedbackValue.ToLower().StartsWith("http:") && !feedbackValue.ToLower().StartsWith("https:") &&
									!feedbackValue.ToLower().StartsWith("file:"))
								{
									resultString = resultString + c.sMyIPAddress + "/Default.aspx?";
								}
								resultString = resultString + ReplaceSerfSpecialCodesInText(feedbackValue, userHash, responseBodyArrayList) + "\"";
								if (openInNewWindow.Equals("1"))
								{
									resultString = resultString + " target = \"_blank\"";
								}
								resultString = resultString + ">" + imageTag + "</a>";
							}
							else if (linkCommand.Length > 0 && !linkCommand.Equals("-1"))
							{
								// Without a feedback URL, a command other than "-1" becomes a
								// Default.aspx link; with neither, the plain image is written.
								resultString = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + linkCommand + "\"";
								if (openInNewWindow.Equals("1"))
								{
									resultString = resultString + " target = \"_blank\"";
								}
								resultString = resultString + ">" + imageTag + "</a>";
							}
							else
							{
								resultString = imageTag;
							}
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
							// varNumber 1 queues a line break before the next linked element in
							// this cell.
							bArrayBreakPending[iCurrentTableLevel] = false;
							if (varNumber == 1)
							{
								bArrayBreakPending[iCurrentTableLevel] = true;
							}
						}
						else if (elementType == 35 && !bPastLastRecord) // insert linked text into a layout table
						{
							// Implicit table opening works as for linked images.
							if (!bArrayTableOpened[iCurrentTableLevel])
							{
								BeginHtmlSizedTable(bCenterNextTable, iTableBorderV, iTableCellPaddingV, iTableCellSpacingV,
									iTableCellWidthV, sTableWidth, sTableBackgroundV, "", responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
								iCurrentTableLevel++;
								bArrayTableOpened[iCurrentTableLevel] = true;
								bArrayCenterTable[iCurrentTableLevel] = bCenterNextTable;
							}
							if (!bArrayCellOpened[iCurrentTableLevel])
							{
								BeginHtmlTableCell(responseBodyArrayList, iCurrentTableCellHeightV, iCurrentTableCellWidthV, "", sCellBackgroundV);
								bArrayCellOpened[iCurrentTableLevel] = true;
							}
							else if (bArrayBreakPending[iCurrentTableLevel])
							{
								AppendHtmlBreak(responseBodyArrayList);
								bArrayBreakPending[iCurrentTableLevel] = false;
							}
							// A "~~file~~" prefix is expanded before the text is linked.
							if (stringValue.StartsWith("~~file~~"))
							{
								stringValue = GetSegmentsFromLongStringIntoString(
									stringValue.Substring(8), true, userHash, responseBodyArrayList);
							}
							if (iPurpose != c.DISPLAYforSYLLABUS_EDIT && iPurpose != c.DISPLAYforPOOL_EDIT)
							{
								stringValue = ReplaceEmbeddedAssignmentStringsInString(stringValue,
									userID.ToString(), level.ToString(), courseID.ToString(), syllabusID.ToString(),
									aRoster.getRosterIDforCourse(courseID, userHash, responseBodyArrayList),
									eventID.ToString(), GetInstructorIDofCourse(courseID, userHash, responseBodyArrayList),
									userID, level, userHash, responseBodyArrayList);
							}
							resultString = "";
							// Linked text reads six Wrongback fields: command, leading-space flag,
							// trailing-space flag, style class, new-window flag and a label
							// target.
							string linkCommand = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
							string leadingSpace = GetValueFromDoubleTildeComboValue(wrongbackValue, 2);
							string trailingSpace = GetValueFromDoubleTildeComboValue(wrongbackValue, 3);
							string styleClass = GetValueFromDoubleTildeComboValue(wrongbackValue, 4);
							string openInNewWindow = GetValueFromDoubleTildeComboValue(wrongbackValue, 5);
							string labelForControl = GetValueFromDoubleTildeComboValue(wrongbackValue, 6);
							if (leadingSpace.Equals("1"))
							{
								stringValue = " " + stringValue;
							}
							if (trailingSpace.Equals("1"))
							{
								stringValue = stringValue + " ";
							}
							if (feedbackValue.Length > 1 && !feedbackValue.Equals("-1"))
							{
								resultString = resultString + "<a ";
								if (styleClass != null && styleClass.Length > 0)
								{
									resultString = resultString + "class=\"" + styleClass + "\" ";
								}
								if (openInNewWindow.Equals("1"))
								{
									resultString = resultString + "target = \"_blank\" ";
								}
								resultString = resultString + "href=\"";
								if (!feedbackValue.ToLower().StartsWith("javascript:") && !feedbackValue.ToLower().StartsWith("mailto:") &&
									!feedbackValue.ToLower().StartsWith("http://") && !feedbackValue.ToLower().StartsWith("https://"))
								{
									resultString = resultString + c.sMyIPAddress + "/Default.aspx?";
								}
								resultString = resultString + feedbackValue + "\">" + ConvertHtmlHexCodesToChars(stringValue, false) + "</a>";
							}
							else if (linkCommand.Length > 1 && !linkCommand.Equals("-1"))
							{
								resultString = resultString + "<a ";
								if (styleClass != null && styleClass.Length > 0)
								{
									resultString = resultString + "class=\"" + styleClass + "\" ";
								}
								if (openInNewWindow.Equals("1"))
								{
									resultString = resultString + "target = \"_blank\" ";
								}
								resultString = resultString + "href=\"";
								// "#top" is written without the site prefix, so it stays an
								// in-page anchor.
								if (linkCommand.ToLower().Equals("#top"))
								{
									resultString = resultString + linkCommand;
								}
								else
								{
									resultString = resultString + c.sMyIPAddress + "/Default.aspx?" + linkCommand;
								}
								resultString = resultString + "\">" + ConvertHtmlHexCodesToChars(stringValue, false) + "</a>";
							}
							else
							{
								// With no link, the text is wrapped in a span only when a style
								// class is given.
								if (styleClass != null && styleClass.Length > 0)
								{
									resultString = resultString + "<span class=\"" + styleClass + "\">";
								}
								resultString = resultString + ConvertHtmlHexCodesToChars(stringValue, false);
								if (styleClass != null && styleClass.Length > 0)
								{
									resultString = resultString + "</span>";
								}
							}
							// A label target wraps the whole result in a label for that control
							// ID.
							if (labelForControl.Length > 0)
							{
								resultString = "<label for=\"" + labelForControl + "\">" + resultString + "</label>";
							}
							AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
							// varNumber 1 queues a line break before the next linked element.
							// Otherwise the final character of the fragment just appended is
							// removed.
							bArrayBreakPending[iCurrentTableLevel] = false;
							if (varNumber == 1)
							{
								bArrayBreakPending[iCurrentTableLevel] = true;
							}
							else
							{
								responseBodyArrayList = RemoveLastCharFromLastStringInArray(responseBodyArrayList);
							}
						}
						else if (elementType == 36 && !bPastLastRecord) // begin a new cell in a layout table
						{
							// A cell element opens a table implicitly if needed and closes the
							// open cell first.
							bool bRowAlreadyStarted = false;
							if (!bArrayTableOpened[iCurrentTableLevel])
							{
								BeginHtmlSizedTable(bCenterNextTable, iTableBorderV, iTableCellPaddingV, iTableCellSpacingV,
									iTableCellWidthV, sTableWidth, sTableBackgroundV, "", responseBodyArrayList);
								bRowAlreadyStarted = true;
								BeginHtmlTableRow(responseBodyArrayList);
								iCurrentTableLevel++;
								bArrayTableOpened[iCurrentTableLevel] = true;
								bArrayCenterTable[iCurrentTableLevel] = bCenterNextTable;
							}
							if (bArrayCellOpened[iCurrentTableLevel])
							{
								ConcludeHtmlTableCell(responseBodyArrayList);
							}
							if (bArrayTableJustOpened[iCurrentTableLevel])
							{
								bRowAlreadyStarted = true;
								bArrayTableJustOpened[iCurrentTableLevel] = false;
							}
							// stringValue "2" starts a new row, unless the row was just begun by
							// an implicit or explicit table open.
							if (stringValue.Equals("2") && !bRowAlreadyStarted)
							{
								ConcludeHtmlTableRow(responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
							}
							// Cell width comes from varNumber and height from feedback, where -1
							// means 2. Feedback must parse as an integer.
							iCurrentTableCellWidthV = varNumber;
							int requestedCellHeight = System.Convert.ToInt32(feedbackValue);
							if (requestedCellHeight == -1)
							{
								iCurrentTableCellHeightV = 2;
							}
							else
							{
								iCurrentTableCellHeightV = requestedCellHeight;
							}
							// Wrongback fields give the background (empty or "-1" falls back to
							// the default), the alignment and a style class.
							sCellBackgroundV = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
							if (sCellBackgroundV.Length == 0 || sCellBackgroundV.Equals("-1"))
							{
								sCellBackgroundV = originalCol2bg;
							}
							string cellAlignment = GetValueFromDoubleTildeComboValue(wrongbackValue, 2);
							string cellStyleClass = GetValueFromDoubleTildeComboValue(wrongbackValue, 3);
							if (cellStyleClass != null && cellStyleClass.Length > 0)
							{
								BeginHtmlTableCellWithStyleClass(cellStyleClass, responseBodyArrayList,
									iCurrentTableCellWidthV, iCurrentTableCellHeightV, cellAlignment, sCellBackgroundV);
							}
							else
							{
								BeginHtmlTableCell(responseBodyArrayList, iCurrentTableCellWidthV,
									iCurrentTableCellHeightV, cellAlignment, sCellBackgroundV);
							}
							// A new cell clears any pending break, so its first element starts at
							// the top.
							bArrayCellOpened[iCurrentTableLevel] = true;
							bArrayBreakPending[iCurrentTableLevel] = false;
						}
						else if (elementType == 37 && !bPastLastRecord) // set border, padding and spacing for layout tables
						{
							// These settings apply to tables opened afterwards, not to one already
							// open. stringValue and feedback must parse as integers.
							iTableBorderV = System.Convert.ToInt32(stringValue);
							iTableCellPaddingV = varNumber;
							iTableCellSpacingV = System.Convert.ToInt32(feedbackValue);
						}
						else if (elementType == 38 && !bPastLastRecord) // set background for layout tables
						{
							// The background applies to tables opened afterwards.
							sTableBackgroundV = stringValue;
						}
						else if (elementType == 39 && !bPastLastRecord) // open a layout table
						{
							// A width of "0" means no width attribute, and varNumber 1 centers the
							// table.
							sTableWidth = stringValue;
							if (sTableWidth.Equals("0"))
							{
								sTableWidth = "";
							}
							if (varNumber == 1)
							{
								bCenterNextTable = true;
							}
							else
							{
								bCenterNextTable = false;
							}
							// Feedback gives the cell width argument. Wrongback gives the
							// background ("-1" means the default) and a table style class.
							iTableCellWidthV = System.Convert.ToInt32(feedbackValue);
							sTableBackgroundV = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
							string tableStyleClass = GetValueFromDoubleTildeComboValue(wrongbackValue, 2);
							if (sTableBackgroundV.Equals("-1"))
							{
								sTableBackgroundV = originalCol2bg;
							}
							BeginHtmlSizedTable(bCenterNextTable, iTableBorderV, iTableCellPaddingV, iTableCellSpacingV,
								iTableCellWidthV, sTableWidth, sTableBackgroundV, tableStyleClass, responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							iCurrentTableLevel++;
							bArrayTableOpened[iCurrentTableLevel] = true;
							bArrayCenterTable[iCurrentTableLevel] = bCenterNextTable;
							// Marking the level as just opened stops the first cell element from
							// starting a second row.
							bArrayTableJustOpened[iCurrentTableLevel] = true;
						}
						else if (elementType == 40) // custom control panel
						{
							// Types 40 and 44 to 46 and the two sidebar types configure page parts
							// through lists in userHash. Existing custom entries are removed,
							// varNumber 1 suppresses the default, 2 and 3 call the below and above
							// positioning methods, and stringValue is added. These run regardless
							// of bPastLastRecord.
							RemoveAllPanelsFromControlPanelArrayList(userHash);
							if (varNumber == 1)
							{
								SuppressDefaultControlPanel(userHash);
							}
							else if (varNumber == 2)
							{
								PositionDefaultControlPanelBelow(userHash);
							}
							else if (varNumber == 3)
							{
								PositionDefaultControlPanelAbove(userHash);
							}
							AddPanelToControlPanelArrayList(stringValue, userHash);
						}
						else if (elementType == 41 && !bPastLastRecord) // close a layout table
						{
							// A close with no open table is ignored. The stored centering flag is
							// passed so the close matches how the table was opened.
							if (iCurrentTableLevel > 0)
							{
								if (bArrayCellOpened[iCurrentTableLevel])
								{
									ConcludeHtmlTableCell(responseBodyArrayList);
									bArrayCellOpened[iCurrentTableLevel] = false;
								}
								ConcludeHtmlTableRow(responseBodyArrayList);
								bool tableIsCenteredStatus = bArrayCenterTable[iCurrentTableLevel];
								ConcludeHtmlTable(responseBodyArrayList, tableIsCenteredStatus);
								iCurrentTableLevel--;
							}
						}
						else if (elementType == 42 && !bPastLastRecord) // display another item inside this one
						{
							// The nested item shares userHash and the response list but has its
							// own flags, stacks and data set. Its purpose hides its title header
							// and removes its outer padding.
							HtmlDisplayItem(stringValue, c.DISPLAYasITEMinITEM, iDisplayPrintControl, iColumnControl,
								sVar1, sVar2, sVar3, sVar4, sVar5, sVar6, sVar7, "", userHash, responseBodyArrayList);
						}
						else if (elementType == 44) // custom menu bar
						{
							RemoveAllMenuBarsFromMenuBarArrayList(userHash);
							if (varNumber == 1)
							{
								SuppressDefaultMenuBar(userHash);
							}
							else if (varNumber == 2)
							{
								PositionDefaultMenuBarBelow(userHash);
							}
							else if (varNumber == 3)
							{
								PositionDefaultMenuBarAbove(userHash);
							}
							AddMenuBarToMenuBarArrayList(stringValue, userHash);
						}
						else if (elementType == 45) // custom banner
						{
							RemoveAllBannersFromBannerArrayList(userHash);
							if (varNumber == 1)
							{
								SuppressDefaultBanner(userHash);
							}
							else if (varNumber == 2)
							{
								PositionDefaultBannerBelow(userHash);
							}
							else if (varNumber == 3)
							{
								PositionDefaultBannerAbove(userHash);
							}
							AddBannerToBannerArrayList(stringValue, userHash);
						}
						else if (elementType == 46) // custom trailer
						{
							RemoveAllTrailersFromTrailerArrayList(userHash);
							if (varNumber == 1)
							{
								SuppressDefaultTrailer(userHash);
							}
							else if (varNumber == 2)
							{
								PositionDefaultTrailerBelow(userHash);
							}
							else if (varNumber == 3)
							{
								PositionDefaultTrailerAbove(userHash);
							}
							AddTrailerToTrailerArrayList(stringValue, userHash);
						}
						else if (elementType == c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT)
						{
							RemoveAllLeftSidebarsFromLeftSidebarArrayList(userHash);
							if (varNumber == 1)
							{
								SuppressDefaultLeftSidebar(userHash);
							}
							else if (varNumber == 2)
							{
								PositionDefaultLeftSidebarBelow(userHash);
							}
							else if (varNumber == 3)
							{
								PositionDefaultLeftSidebarAbove(userHash);
							}
							AddLeftSidebarToLeftSidebarArrayList(stringValue, userHash);
						}
						else if (elementType == c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT)
						{
							RemoveAllRightSidebarsFromRightSidebarArrayList(userHash);
							if (varNumber == 1)
							{
								SuppressDefaultRightSidebar(userHash);
							}
							else if (varNumber == 2)
							{
								PositionDefaultRightSidebarBelow(userHash);
							}
							else if (varNumber == 3)
							{
								PositionDefaultRightSidebarAbove(userHash);
							}
							AddRightSidebarToRightSidebarArrayList(stringValue, userHash);
						}
						else if (elementType == 47) // named value to be posted to an external item
						{
							// Each named value is stored with special codes replaced, waiting for
							// the next launch button.
							launchFieldNames.Add(stringValue);
							launchFieldValues.Add(ReplaceSerfSpecialCodesInText(feedbackValue, userHash, responseBodyArrayList));
						}
						else if (elementType == 48) // launch button for an external item
						{
							// In grading and feedback views the launch button is only a gray
							// label.
							if (iPurpose == c.DISPLAYforGRADE || iPurpose == c.DISPLAYforFEEDBACKS)
							{
								if (hasStyleSheet) BeginHtmlDivAsClass("inactive_launch_button", responseBodyArrayList);
								BeginHtmlSizedTable(true, 1, 0, 0, 0, "", "dddddd", "", responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
								BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, stringValue, true, responseBodyArrayList);
								ConcludeHtmlTableCell(responseBodyArrayList);
								ConcludeHtmlTableRow(responseBodyArrayList);
								ConcludeHtmlTable(responseBodyArrayList, true);
								if (hasStyleSheet) ConcludeHtmlDiv("inactive_launch_button", responseBodyArrayList);
							}
							else
							{
								if (hasStyleSheet) BeginHtmlDivAsClass("launch_button", responseBodyArrayList);
								// Otherwise a separate form posts to the URL in feedback, with a
								// hidden field for each collected name and value.
								BeginHtmlForm("post", suppressCenteringTables, feedbackValue, responseBodyArrayList);
								for (int fieldIndex = 0; fieldIndex < launchFieldNames.Count; fieldIndex++)
								{
									AppendHtmlField(null, 3, (string)launchFieldNames[fieldIndex],
										(string)launchFieldValues[fieldIndex], 0, 0, false, responseBodyArrayList);
								}
								AppendHtmlSubmitButton(stringValue, false, responseBodyArrayList);
								ConcludeHtmlForm(true, responseBodyArrayList);
								if (hasStyleSheet) ConcludeHtmlDiv("launch_button", responseBodyArrayList);
							}
							bAnswerControlsDisplayed = true;
							// Emptying the lists means the next launch button posts only the
							// values collected after this one.
							launchFieldNames.Clear();
							launchFieldValues.Clear();
						}
						else if (elementType == 49) // return address for an external item
						{
							// The return address encodes item, purpose and the six variables,
							// dot-separated, with empty variables written as -1. Example: item
							// "42", purpose P, sVar1 "7" and the rest empty gives
							// ReturnFromExternalItem42.P.7.-1.-1.-1.-1.-1.
							launchFieldNames.Add(stringValue);
							string returnURL = c.sMyIPAddress + "/Default.aspx?ReturnFromExternalItem" + sItemID + "." + iPurpose + ".";
							if (sVar1.Length > 0) returnURL = returnURL + sVar1;
							else returnURL = returnURL + "-1";
							returnURL = returnURL + ".";
							if (sVar2.Length > 0) returnURL = returnURL + sVar2;
							else returnURL = returnURL + "-1";
							returnURL = returnURL + ".";
							if (sVar3.Length > 0) returnURL = returnURL + sVar3;
							else returnURL = returnURL + "-1";
							returnURL = returnURL + ".";
							if (sVar4.Length > 0) returnURL = returnURL + sVar4;
							else returnURL = returnURL + "-1";
							returnURL = returnURL + ".";
							if (sVar5.Length > 0) returnURL = returnURL + sVar5;
							else returnURL = returnURL + "-1";
							returnURL = returnURL + ".";
							if (sVar6.Length > 0) returnURL = returnURL + sVar6;
							else returnURL = returnURL + "-1";
							launchFieldValues.Add(returnURL);
						}
						else if (elementType == 50)
						{
							// Types 50 and 51 post the feedback value under the fixed names
							// GradeReturn and FeedbackReturn.
							launchFieldNames.Add("GradeReturn");
							launchFieldValues.Add(feedbackValue);
						}
						else if (elementType == 51)
						{
							launchFieldNames.Add("FeedbackReturn");
							launchFieldValues.Add(feedbackValue);
						}
						else if (elementType == 52)
						{
							launchFieldNames.Add(stringValue);
							// The user name, first and last names and email are encoded with
							// ConvertCriticalCharsToHtmlHexCodes before posting.
							getUsernameFromOutput = GetSerfNameFromUserID(userID, userHash, responseBodyArrayList);
							launchFieldValues.Add(ConvertCriticalCharsToHtmlHexCodes(getUsernameFromOutput));
						}
						else if (elementType == 53)
						{
							launchFieldNames.Add(feedbackValue);
							// Type 53 posts a backpack value. The key is stringValue and the field
							// name is the feedback value; file references are expanded and hex
							// codes decoded, the opposite direction to the name fields.
							string backpackValue = GetValueFromBackpack(userID, stringValue, userHash, responseBodyArrayList);
							if (backpackValue.StartsWith("~~file~~"))
							{
								backpackValue = GetSegmentsFromLongStringIntoString(backpackValue.Substring(8), false, userHash, responseBodyArrayList);
							}
							launchFieldValues.Add(ConvertHtmlHexCodesToChars(backpackValue, false));
						}
						else if (elementType == 54)
						{
							launchFieldNames.Add(stringValue);
							string firstName = GetFirstNameFromUserID(userID, userHash, responseBodyArrayList);
							launchFieldValues.Add(ConvertCriticalCharsToHtmlHexCodes(firstName));
						}
						else if (elementType == 55)
						{
							launchFieldNames.Add(stringValue);
							string lastName = GetLastNameFromUserID(userID, userHash, responseBodyArrayList);
							launchFieldValues.Add(ConvertCriticalCharsToHtmlHexCodes(lastName));
						}
						else if (elementType == 56)
						{
							launchFieldNames.Add(stringValue);
							string email = GetEmailFromUserID(userID, userHash, responseBodyArrayList);
							launchFieldValues.Add(ConvertCriticalCharsToHtmlHexCodes(email));
						}
						else if (elementType == c.ELEMENT_INPUT_FIELD)
						{
							// Generic input field: Wrongback is the first argument, stringValue
							// the name and varNumber the size. Feedback is an integer maximum.
							AppendHtmlField(wrongbackValue, 1, stringValue, "", varNumber, System.Convert.ToInt32(feedbackValue), true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_SQL_COMMAND)
						{
							// nothing to display
						}
						else if (elementType == c.ELEMENT_REGISTER_BUTTON)
						{
							// The register button posts varNumber as a hidden SerfRoster field.
							AppendHtmlField(null, 3, "SerfRoster", varNumber.ToString(), 0, 0, false, responseBodyArrayList);
							AppendHtmlSubmitButton(stringValue, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_PASSWORD_FIELD)
						{
							// Profile fields take their size from stringValue and the second
							// numeric argument from varNumber, the reverse of the generic field.
							// stringValue must parse as an integer.
							AppendHtmlField(feedbackValue, 2, "SerfPassword" + iPasswordFieldCount++, "", System.Convert.ToInt32(stringValue), varNumber, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_LOGON_NAME_FIELD)
						{
							AppendHtmlField(feedbackValue, 1, "SerfName", "", System.Convert.ToInt32(stringValue), varNumber, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_FIRST_NAME_FIELD)
						{
							AppendHtmlField(feedbackValue, 1, "SerfFirstName", "", System.Convert.ToInt32(stringValue), varNumber, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_LAST_NAME_FIELD)
						{
							AppendHtmlField(feedbackValue, 1, "SerfLastName", "", System.Convert.ToInt32(stringValue), varNumber, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_EMAIL_FIELD)
						{
							AppendHtmlField(feedbackValue, 1, "SerfEmail", "", System.Convert.ToInt32(stringValue), varNumber, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_DB_ACTION_BUTTON && !bPastLastRecord ||
							elementType == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
						{
							// By operator precedence, the update-sequencer button is drawn even
							// past the last record, while the plain action button is not. Inside a
							// sequencer the name gets the sequencer number, pass and record
							// appended, dot-separated, so the post identifies the record.
							string aVarName = "DBbutton" + J;
							if (bWithinSequencerBranch == true)
							{
								aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
							}
							// A non-empty Wrongback adds branch variables to the button name
							// through AppendBranchVariables.
							if (wrongbackValue.Length > 0)
							{
								aVarName = AppendBranchVariables(aVarName, wrongbackValue, iWhichRecord, aSerfDataSet, userHash, responseBodyArrayList);
							}
							AppendHtmlNamedButton("submit", aVarName, stringValue, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_DB_DISPLAY_FIELD)
						{
							// Reads column stringValue of row iWhichRecord from the table named in
							// Wrongback field 1. Nothing is shown when there is no data set or no
							// such table.
							if (aSerfDataSet != null)
							{
								bPastLastRecord = false;
								resultString = "";
								string tableName = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
								DataTable aTable = aSerfDataSet.Tables[tableName];
								if (aTable != null)
								{
									if (aTable.Rows.Count > iWhichRecord)
									{
										DataRow aRow = aTable.Rows[iWhichRecord];
										if (aRow != null)
										{
											try {
												resultString = aRow[stringValue].ToString().TrimEnd();
												resultString = ConvertHtmlHexCodesToChars(resultString,false);
											}
											catch (Exception ex)
											{
												resultString = "An error occured retrieving the record for parameter " + J + "; the error message is:<p>";
												AppendToSerfMonitorTable(resultString);
												AppendToSerfMonitorTable(ex.Message);
												// A missing column throws and is caught. The message
												// goes to the monitor table and, for users at level
												// 3 or below outside edit views, also into the page.
												if (level <= 3 && iPurpose != c.DISPLAYforSYLLABUS_EDIT && iPurpose != c.DISPLAYforITEM_EDIT)
												{
													AppendHtmlAuthorAdvisory(resultString + ex.Message, userHash, responseBodyArrayList);
												}
											}
										}
									}
									else
									{
										// Asking past the last row inside a sequencer sets
										// bPastLastRecord, which hides later guarded elements in
										// this pass.
										if (bWithinSequencerBranch == true)
										{
											bPastLastRecord = true;
										}
									}
								}
								if (bPastLastRecord == false)
								{
									// Wrongback fields 2 and 3, when "1", add a space before or
									// after the value. The last character of the appended fragment
									// is then removed.
									string extraOne = GetValueFromDoubleTildeComboValue(wrongbackValue, 2);
									string extraTwo = GetValueFromDoubleTildeComboValue(wrongbackValue, 3);
									if (extraOne.Equals("1"))
									{
										resultString = " " + resultString;
									}
									if (extraTwo.Equals("1"))
									{
										resultString = resultString + " ";
									}
									AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
									RemoveLastCharFromLastStringInArray(responseBodyArrayList);
								}
							}
						}
						else if (elementType == c.ELEMENT_DB_DISPLAY_FIELD_AS_URL)
						{
							// Here Wrongback is the table name itself, not a "~~" field list.
							if (aSerfDataSet != null)
							{
								bPastLastRecord = false;
								resultString = "";
								DataTable aTable = aSerfDataSet.Tables[wrongbackValue];
								if (aTable != null)
								{
									if (aTable.Rows.Count > iWhichRecord)
									{
										DataRow aRow = aTable.Rows[iWhichRecord];
										if (aRow != null)
										{
											resultString = aRow[stringValue].ToString().TrimEnd();
											resultString = ConvertHtmlHexCodesToChars(resultString,false);
										}
									}
									else
									{
										if (bWithinSequencerBranch == true)
										{
											bPastLastRecord = true;
										}
									}
								}
								string aString = "<a href=\"";
								if (feedbackValue.Length > 0)
								{
									if (!resultString.ToLower().StartsWith(feedbackValue.ToLower()))
									{
										aString = aString + feedbackValue;
									}
									else if (!resultString.ToLower().StartsWith("http://") && !resultString.ToLower().StartsWith("mailto:"))
									{
										aString = aString + "http://";
									}
								}
								aString = aString + resultString + "\">" + resultString + "</a>";
								if (bPastLastRecord == false)
								{
									AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, aString, false, responseBodyArrayList);
									RemoveLastCharFromLastStringInArray(responseBodyArrayList);
								}
							}
						}
						else if (elementType == c.ELEMENT_DB_EDIT_FIELD)
						{
							// The edit field is named "DB" plus J, with the sequencer suffix
							// inside a sequencer. It starts empty when no row is found.
							bPastLastRecord = false;
							resultString = "";
							DataTable aTable = null;
							if (aSerfDataSet != null)
							{
								aTable = aSerfDataSet.Tables[wrongbackValue];
								if (aTable != null)
								{
									if (aTable.Rows.Count > iWhichRecord)
									{
										DataRow aRow = aTable.Rows[iWhichRecord];
										if (aRow != null)
										{
											resultString = aRow[stringValue].ToString().TrimEnd();
											resultString = ConvertHtmlHexCodesToChars(resultString,false);
										}
									}
									else
									{
										if (bWithinSequencerBranch == true)
										{
											bPastLastRecord = true;
										}
									}
								}
							}
							string aVarName = "DB"+J;
							if (bWithinSequencerBranch == true)
							{
								aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
							}
							if (bPastLastRecord == false)
							{
								// Feedback "1" gives a one-line field whose maximum is the
								// column's MaxLength for string columns, falling back to varNumber
								// when MaxLength is negative. Any other feedback must be an
								// integer and gives a text area.
								if (feedbackValue.Equals("1"))
								{
									int tryColSize = varNumber;
									if (aTable != null && aTable.Columns[stringValue] != null &&
										(aTable.Columns[stringValue].DataType == Type.GetType("System.String")))
									{
										tryColSize = aTable.Columns[stringValue].MaxLength;
										if (tryColSize < 0)
										{
											tryColSize = varNumber;
										}
									}
									AppendHtmlField("", 1, aVarName, resultString, varNumber, tryColSize, true, responseBodyArrayList);
								}
								else
								{
									AppendHtmlTextArea(aVarName, System.Convert.ToInt32(feedbackValue),
										varNumber, resultString, true, false, userHash, responseBodyArrayList);
								}
							}
						}
						else if (elementType == c.ELEMENT_DB_QUEUE_SQL)
						{
							// nothing to display
						}
						else if (elementType == c.ELEMENT_DB_RETRIEVE_RECORD)
						{
							// Before querying, branch variables from userHash are substituted.
							// They are read as alternating key and value fields, and the loop
							// stops at the first empty value.
							string querySyntaxToShow = ConvertHtmlHexCodesToChars(stringValue,false);
							bool branchVariablesExistAndMustBeReplaced = false;
							string branchVariablesThatNeedReplacing = (string)userHash["BranchVariables"];
							if (branchVariablesThatNeedReplacing == null)
								branchVariablesThatNeedReplacing = "";
							if (branchVariablesThatNeedReplacing.Length == 0)
							{
								branchVariablesExistAndMustBeReplaced = true;
							}
							int bubbleIndex = 1;
							while (branchVariablesExistAndMustBeReplaced == false)
							{
								string keyToReplace = GetValueFromDoubleTildeComboValue(
									branchVariablesThatNeedReplacing, bubbleIndex++);
								string valueToInsert = GetValueFromDoubleTildeComboValue(
									branchVariablesThatNeedReplacing, bubbleIndex++);
								if (valueToInsert.Length == 0)
								{
									branchVariablesExistAndMustBeReplaced = true;
								}
								else
								{
									// Each value has single quotes doubled, then replaces both
									// forms of its key. Example: key "Id" with value "7" replaces
									// "~Id~" and "~this.Id~"; key "this.Id" replaces "~this.Id~"
									// and "~Id~".
									valueToInsert = valueToInsert.Replace("'", "''");
									string keyToReplaceWithTildes = "~" + keyToReplace + "~";
									querySyntaxToShow =
										ReplaceSubstringInString(querySyntaxToShow,
											keyToReplaceWithTildes, valueToInsert,
										    userHash, responseBodyArrayList);
									if (keyToReplace.StartsWith("this.") == false)
									{
										keyToReplaceWithTildes = "~this." + keyToReplace + "~";
										querySyntaxToShow =
											ReplaceSubstringInString(querySyntaxToShow,
											keyToReplaceWithTildes, valueToInsert,
											userHash, responseBodyArrayList);
									}
									else
									{
										keyToReplaceWithTildes = "~" + keyToReplace.Substring(5) + "~";
										querySyntaxToShow =
											ReplaceSubstringInString(querySyntaxToShow,
											keyToReplaceWithTildes, valueToInsert,
											userHash, responseBodyArrayList);
									}
								}
							}
							// Next the user placeholders are replaced, with quotes doubled.
							// Outside the database viewer and search form these values are empty
							// strings.
							querySyntaxToShow = ReplaceSubstringInString(querySyntaxToShow,
								"SerfUserID", userID.ToString(),
								userHash, responseBodyArrayList);
							querySyntaxToShow = ReplaceSubstringInString(querySyntaxToShow,
								"SerfFirstName", firstNameFromOutput.Replace("'", "''"),
								userHash, responseBodyArrayList);
							querySyntaxToShow = ReplaceSubstringInString(querySyntaxToShow,
								"SerfLastName", lastNameFromOutput.Replace("'", "''"),
								userHash, responseBodyArrayList);
							querySyntaxToShow = ReplaceSubstringInString(querySyntaxToShow,
								"SerfEmail", emailFromOutput.Replace("'", "''"),
								userHash, responseBodyArrayList);
							querySyntaxToShow = ReplaceSubstringInString(querySyntaxToShow,
								"SerfUserName", getUsernameFromOutput.Replace("'", "''"),
								userHash, responseBodyArrayList);
							// varNumber picks the connection string.
							string connectionString = GetDataSourceConnectionString(varNumber,
								userHash, responseBodyArrayList);
							SqlDataAdapter aSerfDataSDA = new SqlDataAdapter(querySyntaxToShow,connectionString);

							// The data set is created on first use and shared by every later query
							// in this item.
							if (aSerfDataSet == null)
							{
								aSerfDataSet = new DataSet();
							}
							try
							{
								// Results go into a table named by the decoded feedback value, so
								// later elements can refer to it. Failures are reported to the
								// monitor table and, for authors, in the page.
								aSerfDataSDA.Fill(aSerfDataSet, ConvertHtmlHexCodesToChars(feedbackValue,false));
							}
							catch (Exception ex)
							{
								resultString = "An error occured retrieving the record for parameter " + J
									+ "; the SQL command is:<p>" + querySyntaxToShow + "<p>" +
									"The error message is:<p>";
								AppendToSerfMonitorTable(resultString);
								AppendToSerfMonitorTable(ex.Message);
								if (level <= 3 && iPurpose != c.DISPLAYforSYLLABUS_EDIT && iPurpose != c.DISPLAYforITEM_EDIT)
								{
									AppendHtmlAuthorAdvisory(resultString + ex.Message, userHash, responseBodyArrayList);
								}
							}
						}
						else if (elementType == c.ELEMENT_DB_DISPLAY_MENU)
						{
							if (aSerfDataSet != null)
							{
								// The menu is named "DB" plus J, with the sequencer suffix inside
								// a sequencer. Nothing is drawn without a data set.
								string aVarName = "DB"+J;
								if (bWithinSequencerBranch == true)
								{
									aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
								}
								string stringHold = "";
								// The current choice is read from the first row of the table named
								// in feedback, using the column given in Wrongback field 1.
								string choiceColumnName = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
								string valueFilter = GetValueFromDoubleTildeComboValue(wrongbackValue, 2);
								string useTheMenuWithChecksAndMultiples = GetValueFromDoubleTildeComboValue(wrongbackValue, 3);
								DataTable choiceValuesTable = aSerfDataSet.Tables[feedbackValue];
								// For users at level 3 or below with branch variables set, a
								// missing choice table produces an advisory in the page.
								if (choiceValuesTable == null && userHash["BranchVariables"] != null && level <= 3)
								{
									resultString = "The data table named " + feedbackValue + " is null; did the author forget to retrieve it?";
									AppendHtmlAuthorAdvisory(resultString, userHash, responseBodyArrayList);
								}
								DataRow[] chosenValueRows = null;
								if (choiceValuesTable != null && choiceValuesTable.Rows.Count > 0 &&
									choiceValuesTable.Columns.Contains(choiceColumnName))
								{
									stringHold = choiceValuesTable.Rows[0][choiceColumnName].ToString();
									// A filter in field 2, after variable substitution, instead
									// picks the first row matching it via DataTable.Select. An
									// empty result throws on the [0] index and is reported,
									// leaving the first row's value as the choice.
									if (valueFilter.Length > 0)
									{
										try {
											valueFilter = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose,
												valueFilter, aSerfDataSet, iWhichRecord, null, -1,
												userHash, responseBodyArrayList);
											valueFilter = ReplaceSubstringInString(valueFilter,
												"SerfUserID", userID.ToString(),
												userHash, responseBodyArrayList);
											valueFilter = ReplaceSubstringInString(valueFilter,
												"SerfFirstName", firstNameFromOutput,
												userHash, responseBodyArrayList);
											valueFilter = ReplaceSubstringInString(valueFilter,
												"SerfLastName", lastNameFromOutput,
												userHash, responseBodyArrayList);
											valueFilter = ReplaceSubstringInString(valueFilter,
												"SerfEmail", emailFromOutput,
												userHash, responseBodyArrayList);
											valueFilter = ReplaceSubstringInString(valueFilter,
												"SerfUserName", getUsernameFromOutput,
												userHash, responseBodyArrayList);
											chosenValueRows = choiceValuesTable.Select(valueFilter);
											stringHold = chosenValueRows[0][choiceColumnName].ToString();
										}
										catch (Exception ex)
										{
											resultString = "An error occured retrieving the filtered record for parameter " + J
												+ "; the filter is:<p>" + valueFilter + "<p>" +
												"The error message is:<p>";
											AppendToSerfMonitorTable(resultString);
											AppendToSerfMonitorTable(ex.Message);
											if (level <= 3 && iPurpose != c.DISPLAYforSYLLABUS_EDIT && iPurpose != c.DISPLAYforITEM_EDIT)
											{
												AppendHtmlAuthorAdvisory(resultString + ex.Message, userHash, responseBodyArrayList);
											}
										}
									}
								}
								// Options come from the table named by stringValue. Column 0 is
								// the posted value and column 1 the label, unless Wrongback field
								// 4 gives a label template filled per row.
								choiceValuesTable = aSerfDataSet.Tables[stringValue];
								if (choiceValuesTable != null)
								{
									int sizeOfMenuToMake = varNumber;
									bool makeIntoMenu = false;
									// varNumber 0 turns the list into one checkbox per row;
									// otherwise a drop-down of that size starts with a blank "-1"
									// option.
									if (sizeOfMenuToMake == 0)
									{
										sizeOfMenuToMake = choiceValuesTable.Rows.Count;
										makeIntoMenu = true;
									}
									if (!useTheMenuWithChecksAndMultiples.Equals("1"))
									{
										if (makeIntoMenu == false)
										{
											BeginHtmlDropdownMenu(aVarName, sizeOfMenuToMake, responseBodyArrayList);
											AppendHtmlDropdownMenu("-1", " ", false, responseBodyArrayList);
										}
										if (choiceValuesTable.Rows.Count > 0)
										{
											// The row index is passed to the label template so it
											// can refer to the current option row.
											int howManyGetsMade = -1;
											foreach (DataRow thisRow in choiceValuesTable.Rows)
											{
												howManyGetsMade++;
												string postValue = thisRow[0].ToString().TrimEnd();
												postValue = ConvertHtmlHexCodesToChars(postValue,false);
												string menuLabel = GetValueFromDoubleTildeComboValue(wrongbackValue, 4);
												if (menuLabel.Length == 0)
												{
													menuLabel = thisRow[1].ToString().TrimEnd();
												}
												else
												{
													menuLabel = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose,
														menuLabel, aSerfDataSet, iWhichRecord, stringValue, howManyGetsMade,
														userHash, responseBodyArrayList);
													menuLabel=ConvertHtmlHexCodesToChars(menuLabel.TrimEnd(),false);
												}
												bool thisRowHasValueAlready=false;
												// Single mode preselects the option equal to the
												// current choice.
												if (postValue.Equals(stringHold)){
													thisRowHasValueAlready=true;
												}
												if (makeIntoMenu==false){
													AppendHtmlDropdownMenu(postValue, 
														menuLabel, thisRowHasValueAlready, responseBodyArrayList);
												}else{
													AppendHtmlCheckbox(aVarName, postValue, 
														thisRowHasValueAlready, menuLabel, true, 
														responseBodyArrayList);
												}
											}
										}
										if (makeIntoMenu==false){
											ConcludeHtmlDropdownMenu(responseBodyArrayList);
										}
									}else{
										// Field 3 set to "1" gives multiple-select mode, where
										// every option matching any filtered row is preselected.
										if (makeIntoMenu==false){
											BeginHtmlMultipleDropdownMenu(aVarName, sizeOfMenuToMake, responseBodyArrayList);
											AppendHtmlDropdownMenu("-1", " ", false, responseBodyArrayList);
										}
										if (choiceValuesTable.Rows.Count > 0){
											int howManyGetsMade=-1;
											foreach (DataRow thisRow in choiceValuesTable.Rows)
											{
												howManyGetsMade++;
												string postValue = thisRow[0].ToString().TrimEnd();
												postValue=ConvertHtmlHexCodesToChars(postValue,false);
												string menuLabel=GetValueFromDoubleTildeComboValue(wrongbackValue,4);
												
												if (menuLabel.Length==0){
													menuLabel=thisRow[1].ToString().TrimEnd();
												}else{
													menuLabel = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose,
														menuLabel, aSerfDataSet, iWhichRecord, stringValue, howManyGetsMade,
														userHash, responseBodyArrayList);
													menuLabel=ConvertHtmlHexCodesToChars(menuLabel.TrimEnd(),false);
												}
												bool thisRowHasValueAlready=false;
												if (chosenValueRows!=null){
													for (retryIndex=0; retryIndex < chosenValueRows.Length; retryIndex++){
														if (postValue.Equals(chosenValueRows[retryIndex][choiceColumnName].ToString())){
															thisRowHasValueAlready=true;
														}
													}
												}
												if (makeIntoMenu==false){
													AppendHtmlDropdownMenu(postValue, 
													menuLabel, thisRowHasValueAlready, responseBodyArrayList);
												}else{
													AppendHtmlCheckbox(aVarName, postValue, 
														thisRowHasValueAlready, menuLabel, true, 
														responseBodyArrayList);
												}
											}
										}
										ConcludeHtmlDropdownMenu(responseBodyArrayList);
									}
								}
							}
						}
						else if (elementType == c.ELEMENT_DB_ENTRY_FIELD)
						{
							// The entry field's initial value comes from a "table.column"
							// reference in Wrongback field 2, read from the first row of that
							// table. Without a dot the field starts empty.
							string aTableName = GetValueFromDoubleTildeComboValue(wrongbackValue,1);
							string aColumnName = GetValueFromDoubleTildeComboValue(wrongbackValue,2);
							string aString = "";
							if (aSerfDataSet != null) {
								int dotIndex = aColumnName.IndexOf(".");
								if (dotIndex != -1)
								{
									string sourceTableName = aColumnName.Substring(0,dotIndex);
									string columnName = aColumnName.Substring(dotIndex+1);
									if (aSerfDataSet.Tables.Contains(sourceTableName))
									{
										DataTable someTable = aSerfDataSet.Tables[sourceTableName];
										if (someTable.Rows.Count > 0)
										{
											DataRow someRow = someTable.Rows[0];
											if (someTable.Columns.Contains(columnName) && someRow[columnName] != null)
											{
												aString = someRow[columnName].ToString();
												aString = ConvertHtmlHexCodesToChars(aString,false);
											}
										}
									}
								}
							}
							// Field 1 names the table whose column decides the one-line field's
							// maximum, as for edit fields.
							if (aSerfDataSet != null)
							{
								DataTable aTable = aSerfDataSet.Tables[aTableName];
								string aVarName = "DB" + J;
								if (bWithinSequencerBranch == true)
								{
									aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
								}
								if (feedbackValue.Equals("1"))
								{
									int tryColSize = varNumber;
									if (aTable != null && aTable.Columns[stringValue] != null && 
										(aTable.Columns[stringValue].DataType == Type.GetType("System.String")))
									{
										tryColSize = aTable.Columns[stringValue].MaxLength;
										if (tryColSize < 0)
										{
											tryColSize = varNumber;
										}
									}
									AppendHtmlField("", 1, aVarName, aString, varNumber, tryColSize, true, responseBodyArrayList);
								}
								else
								{
									AppendHtmlTextArea(aVarName, System.Convert.ToInt32(feedbackValue),
										varNumber, aString, true, false, userHash, responseBodyArrayList);
								}
							}
						}
						else if (elementType == c.ELEMENT_DB_BEGIN_SEQUENCER)
						{
							// The number of passes is varNumber, or the row count of the table
							// named in feedback when that table exists.
							iNumberOfRecordsToView = varNumber;
							if (feedbackValue.Length > 0 && aSerfDataSet != null)
							{
								DataTable aTable = aSerfDataSet.Tables[feedbackValue];
								if (aTable != null)
								{
									iNumberOfRecordsToView = aTable.Rows.Count;
								}
							}
							// Each sequencer in the item gets the next sequencer number; the pass
							// counter restarts at 1 and the record at 0.
							iSequencerStartIndex = J;
							iSequencerNumber++;
							iWhichSequencer = 1;
							iWhichRecord = 0;

							// With zero passes no record is restored and the branch flag stays
							// off, so the end element finishes the sequencer at once.
							if (iNumberOfRecordsToView > 0)
							{
								// A record position left by a next, previous or update button is
								// looked up in that order, under DB_NEXT_RECORD followed by the
								// item ID and the button's element type. It is removed after use,
								// so it applies to one rendering.
								aValue = "DB_NEXT_RECORD." + sItemID + "." + c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON;
								if (userHash.ContainsKey(aValue))
								{
									iWhichRecord = (int)userHash[aValue];
									userHash.Remove(aValue);
								}
								else
								{
									aValue = "DB_NEXT_RECORD." + sItemID + "." + c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON;
									if (userHash.ContainsKey(aValue))
									{
										iWhichRecord = (int)userHash[aValue];
										userHash.Remove(aValue);
									}
									else
									{
										aValue = "DB_NEXT_RECORD." + sItemID + "." + c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON;
										if (userHash.ContainsKey(aValue))
										{
											iWhichRecord = (int)userHash[aValue];
											userHash.Remove(aValue);
										}
									}
								}
								// Negative positions become 0.
								if (iWhichRecord < 0) iWhichRecord = 0;
								bWithinSequencerBranch = true;
								// A hidden field carries the starting record back with the next
								// post, keyed by sequencer number, pass, item and element type.
								aValue = "DB_SEQUENCER_ORIGIN." + iSequencerNumber + "." + iWhichSequencer + "." + sItemID + "." + elementType;

								AppendHtmlField(null, 3, aValue, iWhichRecord.ToString(), 0, 0, false, responseBodyArrayList);
							}

						}
						else if (elementType == c.ELEMENT_DB_END_SEQUENCER)
						{
							// While passes remain, J is set back to the begin element, and the
							// loop increment resumes at the element after it, so the begin element
							// is not re-run. Example: 3 passes from record 0 show records 0, 1 and
							// 2; pass 4 exceeds 3 and the sequencer ends. Starting from a restored
							// record 5, the same 3 passes show 5, 6 and 7, and rows past the end
							// set bPastLastRecord.
							iWhichSequencer++;
							iWhichRecord++;

							if (iWhichSequencer <= iNumberOfRecordsToView)
							{
								J = iSequencerStartIndex;
							}
							else
							{
								// Leaving the sequencer resets the record to 0 and clears the
								// past-last flag for the elements after it.
								bWithinSequencerBranch = false;
								bPastLastRecord = false;
								iWhichRecord = 0;
							}
						}
						else if (elementType == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
						{
							string aVarName = "DBbutton" + J;
							if (bWithinSequencerBranch == true)
							{
								aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
							}
							// Next is disabled when feedback names a table and there is no data
							// set, no such table, or no row at the current record index. With no
							// table name it stays enabled.
							bool buttonMustBeDeactivated = false;
							if (feedbackValue.Length > 0)
							{
								buttonMustBeDeactivated = true;
								if (aSerfDataSet != null)
								{
									DataTable aTable = aSerfDataSet.Tables[feedbackValue];
									if (aTable != null && aTable.Rows.Count > iWhichRecord)
									{
										DataRow aRow = aTable.Rows[iWhichRecord];
										if (aRow != null)
										{
											buttonMustBeDeactivated = false;
										}
									}
								}
							}
							AppendHtmlNamedButton("submit", aVarName, stringValue, buttonMustBeDeactivated, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
						{
							string aVarName = "DBbutton" + J;
							if (bWithinSequencerBranch == true)
							{
								aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
							}
							// Previous is enabled only when the current record is above 0 and
							// exists in the table named by feedback.
							bool buttonMustBeDeactivated = true;
							if (feedbackValue.Length > 0 && aSerfDataSet != null)
							{
								DataTable aTable = aSerfDataSet.Tables[feedbackValue];
								if (aTable != null && aTable.Rows.Count > iWhichRecord && iWhichRecord > 0)
								{
									buttonMustBeDeactivated = false;
								}
							}
							AppendHtmlNamedButton("submit", aVarName, stringValue, buttonMustBeDeactivated, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_AJAX_GRADED_LAUNCH_BUTTON)
						{
							if (hasStyleSheet) BeginHtmlDivAsClass("ajax_launch_button",responseBodyArrayList);
							// Opens a separate GET form in a new window to the feedback URL.
							BeginHtmlFormNewWindow("get", suppressCenteringTables, feedbackValue, responseBodyArrayList);

							// The user and item IDs are encrypted with
							// EncryptSerfVariableWithSerfVariableShifter. The post-back URL
							// carries sVar2, user, course and syllabus, dot-separated.
							string encryptedUserID = EncryptSerfVariableWithSerfVariableShifter(userID.ToString());
							string encryptedActionItemID = EncryptSerfVariableWithSerfVariableShifter(sItemID);
							EncryptSerfVariableWithSerfVariableShifter(sItemID);
							aValue = c.sMyIPAddress + "/Default.aspx?AjaxGradedLaunchResponse" + sVar2 + "." + userID + "." + courseID + "." + syllabusID;
							AppendHtmlField(null, 3, "UserID", encryptedUserID, 0, 0, false, responseBodyArrayList);
							AppendHtmlField(null, 3, "ItemID", encryptedActionItemID, 0, 0, false, responseBodyArrayList);
							AppendHtmlField(null, 3, "PostbackURL", aValue, 0, 0, false, responseBodyArrayList);
							AppendHtmlSubmitButton(stringValue, true, responseBodyArrayList);
							ConcludeHtmlForm(true, responseBodyArrayList);
							if (hasStyleSheet) ConcludeHtmlDiv("ajax_launch_button",responseBodyArrayList);

						}
						else if (elementType == c.ELEMENT_LOGOUT_FORM_BUTTON)
						{
							// Logon and logout buttons post varNumber as a hidden Switch field;
							// logon also posts the feedback value as Redirect.
							AppendHtmlField(null, 3, "Switch", varNumber.ToString(), 0, 0, false, responseBodyArrayList);
							AppendHtmlSubmitButton(stringValue, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_LOGON_FORM_BUTTON)
						{
							AppendHtmlField(null, 3, "Switch", varNumber.ToString(), 0, 0, false, responseBodyArrayList);
							AppendHtmlField(null, 3, "Redirect", feedbackValue, 0, 0, false, responseBodyArrayList);
							AppendHtmlSubmitButton(stringValue, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_LOGON_FORM_USER_NAME_FIELD)
						{
							// An empty size becomes "0". The name field is capped at 50 characters
							// and the password field at 16. Convert.ToInt16 throws on text that is
							// not a 16-bit integer.
							if (stringValue.Length == 0) stringValue = "0";
							AppendHtmlField("", 1, "Name", "", Convert.ToInt16(stringValue), 50, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_LOGON_FORM_PASSWORD_FIELD)
						{
							if (stringValue.Length == 0) stringValue = "0";
							AppendHtmlField("", 2, "Password", "", Convert.ToInt16(stringValue), 16, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT)
						{
							// Ticket-office redirect elements pass their stringValue as named
							// hidden fields.
							AppendHtmlField(null, 3, "MissingRedirect", stringValue, 0, 0, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT)
						{
							AppendHtmlField(null, 3, "EmailTakenRedirect", stringValue, 0, 0, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT)
						{
							AppendHtmlField(null, 3, "UsernameTakenRedirect", stringValue, 0, 0, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT)
						{
							AppendHtmlField(null, 3, "PasswordRedirect", stringValue, 0, 0, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT)
						{
							AppendHtmlField(null, 3, "EmailSyntaxRedirect", stringValue, 0, 0, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT)
						{
							AppendHtmlField(null, 3, "BeforeEmailRedirect", stringValue, 0, 0, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION)
						{
							// nothing to display
						}
						else if (elementType == c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT)
						{
							AppendHtmlField(null, 3, "AfterEmailRedirect", stringValue, 0, 0, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_DB_DATE_DISPLAY_FIELD)
						{
							// Date display reads like the display field but keeps only the text
							// before the first space, dropping any time part. It then trims the
							// last character of the fragment.
							if (aSerfDataSet != null)
							{
								resultString = "";
								DataTable aTable = aSerfDataSet.Tables[wrongbackValue];
								if (aTable != null && aTable.Rows.Count > iWhichRecord)
								{
									DataRow aRow = aTable.Rows[iWhichRecord];
									if (aRow != null)
									{
										resultString = aRow[stringValue].ToString().TrimEnd();
										resultString = ConvertHtmlHexCodesToChars(resultString, false);
									}
								}
								int spaceIndex = resultString.IndexOf(" ");
								if (spaceIndex != -1) resultString = resultString.Substring(0, spaceIndex);
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
								RemoveLastCharFromLastStringInArray(responseBodyArrayList);
							}
						}
						else if (elementType == c.ELEMENT_DB_DATE_EDIT_FIELD)
						{
							// Date edit names its control like the other edit fields and hands the
							// stored value to DisplayMonthDateYearFormControlForSmallDateTime.
							if (aSerfDataSet != null)
							{
								resultString = "";
								DataTable aTable = aSerfDataSet.Tables[wrongbackValue];
								if (aTable != null && aTable.Rows.Count > iWhichRecord)
								{
									DataRow aRow = aTable.Rows[iWhichRecord];
									if (aRow != null)
									{
										resultString = aRow[stringValue].ToString().TrimEnd();
										resultString = ConvertHtmlHexCodesToChars(resultString, false);
									}
								}
								string aVarName = "DB" + J;
								if (bWithinSequencerBranch == true)
								{
									aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
								}
								DisplayMonthDateYearFormControlForSmallDateTime(resultString, aVarName, userHash, responseBodyArrayList);
							}
						}
						else if (elementType == c.ELEMENT_DB_DATE_ENTRY_FIELD)
						{
							// Date entry takes its initial value from a "table.column" reference
							// in feedback, read from the first row, without hex decoding.
							string aString = "";
							if (aSerfDataSet != null)
							{
								int dotIndex = feedbackValue.IndexOf(".");
								if (dotIndex != -1)
								{
									string sourceTableName = feedbackValue.Substring(0, dotIndex);
									string columnName = feedbackValue.Substring(dotIndex + 1);
									if (aSerfDataSet.Tables.Contains(sourceTableName))
									{
										DataTable someTable = aSerfDataSet.Tables[sourceTableName];
										if (someTable.Rows.Count > 0)
										{
											DataRow someRow = someTable.Rows[0];
											if (someTable.Columns.Contains(columnName) && someRow[columnName] != null)
											{
												aString = someRow[columnName].ToString();
											}
										}
									}
								}
							}
							if (aSerfDataSet != null)
							{
								string aVarName = "DB" + J;
								if (bWithinSequencerBranch == true)
								{
									aVarName = aVarName + "." + iSequencerNumber + "." + iWhichSequencer + "." + iWhichRecord;
								}
								DisplayMonthDateYearFormControlForSmallDateTime(aString, aVarName, userHash, responseBodyArrayList);
							}
						}
						else if (elementType == c.ELEMENT_SEARCH_PHRASE)
						{
							// Search inputs are named "Search" plus J. A phrase with stringValue
							// "1" is a one-line field; any other value must be an integer and
							// sizes a text area.
							string postValue = "Search" + J;
							if (stringValue.Equals("1"))
							{
								int tryColSize = varNumber;
								AppendHtmlField("", 1, postValue, "", varNumber, tryColSize, true, responseBodyArrayList);
							}
							else
							{
								AppendHtmlTextArea(postValue, Convert.ToInt32(stringValue), varNumber, "",
									true, false, userHash, responseBodyArrayList);
							}
						}
						else if (elementType == c.ELEMENT_SEARCH_AND)
						{
							// AND and NOT fields take their size from stringValue and the second
							// numeric argument from varNumber.
							string postValue = "Search" + J;
							AppendHtmlField("", 1, postValue, "", Convert.ToInt16(stringValue), varNumber, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_SEARCH_NOT)
						{
							string postValue = "Search" + J;
							AppendHtmlField("", 1, postValue, "", Convert.ToInt16(stringValue), varNumber, true, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_SEARCH_IN_CHECKBOX)
						{
							// The checkbox has the value "1" and is labelled with the feedback
							// value.
							string postValue = "Search" + J;
							AppendHtmlCheckbox(postValue, "1", false, feedbackValue, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_SEARCH_BUTTON)
						{
							// The search button is a named submit, so the handler can tell which
							// button was pressed.
							string postValue = "Search" + J;
							AppendHtmlNamedButton("submit", postValue, stringValue, false, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_RETRIEVE_SEARCH_RESULTS)
						{
							// Session results take precedence over userHash.
							aSerfSearchResultsDS = (DataSet)userHash["SerfSearchResults"];
							if (aContext.Session["SerfSearchResults"] != null)
							{
								aSerfSearchResultsDS = (DataSet)aContext.Session["SerfSearchResults"];
							}
							if (aSerfSearchResultsDS != null)
							{
								// A copy replaces any data set retrieved earlier, so removing
								// duplicates or the final Clear leaves the stored results
								// untouched.
								aSerfDataSet = aSerfSearchResultsDS.Copy();
							}
						}
						else if (elementType == c.ELEMENT_REMOVE_DUPLICATE_HITS)
						{
							if (aSerfDataSet != null)
							{
								try
								{
									// For each row in turn, later rows with the same text in
									// column stringValue are deleted.
									DataTable aCurTable = aSerfDataSet.Tables[wrongbackValue];
									if (aCurTable != null && aCurTable.Rows.Count > 0)
									{
										bool keepGoing = false;
										int aHitValue = 0;
										while (keepGoing == false)
										{
											DataRow tryRowWithHitValue = aCurTable.Rows[aHitValue];
											if (tryRowWithHitValue == null) keepGoing = true;
											else if (aHitValue + 1 > aCurTable.Rows.Count) keepGoing = true;
											else
											{
												string aHitValueToCompare = tryRowWithHitValue[stringValue].ToString();
												ArrayList aHitValueDuplicationArray = new ArrayList();
												for (int anIndex = aHitValue + 1; anIndex < aCurTable.Rows.Count; anIndex++)
												{
													DataRow tryFollowingRow = aCurTable.Rows[anIndex];
													if (aHitValueToCompare.Equals(tryFollowingRow[stringValue].ToString()))
													{
														aHitValueDuplicationArray.Add(anIndex);
													}
												}
												if (aHitValueDuplicationArray.Count > 0)
												{
													// Deleting from the highest index down keeps the
													// lower indexes valid even when a delete removes a
													// row at once. AcceptChanges then commits the
													// deletions before the next row is compared.
													for (int dIndex = aHitValueDuplicationArray.Count; dIndex > 0; dIndex--)
													{
														int delIndex = (int)aHitValueDuplicationArray[dIndex - 1];
														DataRow tryRowToDelete = aCurTable.Rows[delIndex];
														tryRowToDelete.Delete();
													}
													aCurTable.AcceptChanges();
												}
												// Example: values A, B, A, C, B become A, B, C after
												// the passes at rows 0 and 1. The loop stops once
												// the index reaches the row count.
												aHitValue++;
												if (aHitValue >= aCurTable.Rows.Count)
												{
													keepGoing = true;
												}
											}
										}
									}
								}
								catch (Exception ex)
								{
									resultString = "An error occured deleting duplicate hits; the error message is:<p>";
									AppendToSerfMonitorTable(resultString);
									AppendToSerfMonitorTable(ex.Message);
									if (level <= 3 && iPurpose != c.DISPLAYforSYLLABUS_EDIT && iPurpose != c.DISPLAYforITEM_EDIT)
									{
										AppendHtmlAuthorAdvisory(resultString + ex.Message, userHash, responseBodyArrayList);
									}
								}
							}
						}
						else if (elementType == c.ELEMENT_TRANSPARENT_SPACER && !bPastLastRecord)
						{
							// Spacer width comes from stringValue and height from varNumber.
							AppendHtmlTransparentSpacerWidthHeight(stringValue, varNumber.ToString(),
								userHash, responseBodyArrayList);
						}
						else if (elementType == c.ELEMENT_DB_BRANCH_ON_CONDITION && branchOnString.Length == 0 && !bPastLastRecord)
						{
							// Branch condition: the tilde-wrapped stringValue is filled from
							// data-set and user variables, then compared case-insensitively with
							// Wrongback field 1.
							string valueInItem = stringValue;
							if (valueInItem.StartsWith("~") == false)
							{
								valueInItem = "~" + valueInItem;
							}
							if (valueInItem.EndsWith("~") == false)
							{
								valueInItem = valueInItem + "~";
							}
							valueInItem = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose,
								valueInItem, aSerfDataSet, iWhichRecord, null, -1,
								userHash, responseBodyArrayList);
							valueInItem = ReplaceSubstringInString(valueInItem,
								"SerfUserID", userID.ToString(),
								userHash, responseBodyArrayList);
							valueInItem = ReplaceSubstringInString(valueInItem,
								"SerfFirstName", firstNameFromOutput,
								userHash, responseBodyArrayList);
							valueInItem = ReplaceSubstringInString(valueInItem,
								"SerfLastName", lastNameFromOutput,
								userHash, responseBodyArrayList);
							valueInItem = ReplaceSubstringInString(valueInItem,
								"SerfEmail", emailFromOutput,
								userHash, responseBodyArrayList);
							valueInItem = ReplaceSubstringInString(valueInItem,
								"SerfUserName", getUsernameFromOutput,
								userHash, responseBodyArrayList);
							string valueIsState = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
							bool doTransfer = false;
							// varNumber 1 branches on equality and 2 on inequality; any other
							// value does not branch.
							if (varNumber == 1)
							{
								if (valueInItem.ToLower().Equals(valueIsState.ToLower()))
								{
									doTransfer = true;
								}
							}
							else if (varNumber == 2)
							{
								if (!valueInItem.ToLower().Equals(valueIsState.ToLower()))
								{
									doTransfer = true;
								}
							}
							// A match with a non-empty feedback value records the target and, from
							// Wrongback field 2, the branch variables.
							if (doTransfer && (feedbackValue.Length > 0))
							{
								branchOnString = feedbackValue;
								branchOnVarstring = GetValueFromDoubleTildeComboValue(wrongbackValue, 2);
							}
						}
						else if (elementType == c.ELEMENT_DB_BEGIN_DO_ON_CONDITION)
						{
							// The do-block compares the tilde-wrapped text as it stands, with no
							// substitution.
							string valueInItem = stringValue;
							if (valueInItem.StartsWith("~") == false)
							{
								valueInItem = "~" + valueInItem;
							}
							if (valueInItem.EndsWith("~") == false)
							{
								valueInItem = valueInItem + "~";
							}
							string valueIsState = GetValueFromDoubleTildeComboValue(wrongbackValue, 1);
							bool doTransfer = false;
							if (varNumber == 1)
							{
								if (valueInItem.ToLower().Equals(valueIsState.ToLower()))
								{
									doTransfer = true;
								}
							}
							else if (varNumber == 2)
							{
								if (!valueInItem.ToLower().Equals(valueIsState.ToLower()))
								{
									doTransfer = true;
								}
							}
							// A false condition, or a mode other than 1 or 2, pushes 2 and stops
							// output until the matching end.
							if (doTransfer)
							{
								doWhenTrueElementType.Add(1);
							}
							else
							{
									doWhenTrueElementType.Add(2);
									stopOutput=true;
							}
						}
						else if (elementType == c.ELEMENT_DB_END_DO_ON_CONDITION)
						{
							// Pops the innermost result. The flag clears only when the stack
							// empties; otherwise it is set again if any enclosing entry is 2.
							if (doWhenTrueElementType.Count>0){
								doWhenTrueElementType.RemoveAt(doWhenTrueElementType.Count-1);
							}
							if (doWhenTrueElementType.Count==0){
								stopOutput=false;
							}else{
								for (retryIndex=0; retryIndex < doWhenTrueElementType.Count; retryIndex++){
									if ((int)doWhenTrueElementType[retryIndex]==2){
										stopOutput=true;
									}
								}
							}
						}
						else if (elementType==c.ELEMENT_BEGIN_IF_BLOCK) {
							// The value tested is a state variable if one has that name, or the
							// user's course count for "$NumberOfCourses". Otherwise it is the
							// tilde-wrapped text with data-set and user variables filled in.
							string possibleCCValue=stringValue;
							bool ccValueIsStateVariable=false;
							if (stateVariableValuesArrayList.ContainsKey(possibleCCValue))
							{
								possibleCCValue=(string)stateVariableValuesArrayList[possibleCCValue];
								ccValueIsStateVariable=true;
							}
							else if (possibleCCValue.Equals("$NumberOfCourses")) {
								possibleCCValue=GetNumberOfCoursesCurrentUserIsIn(userID, userHash, responseBodyArrayList).ToString();
								ccValueIsStateVariable=true;
							}
							if (!ccValueIsStateVariable) {
								if (possibleCCValue.StartsWith("~") == false)
								{
									possibleCCValue = "~" + possibleCCValue;
								}
								if (possibleCCValue.EndsWith("~") == false)
								{
									possibleCCValue = possibleCCValue + "~";
								}
								possibleCCValue = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose,
									possibleCCValue, aSerfDataSet, iWhichRecord, null, -1,
									userHash, responseBodyArrayList);
								possibleCCValue = ReplaceSubstringInString(possibleCCValue,
									"SerfUserID", userID.ToString(),
									userHash, responseBodyArrayList);
								possibleCCValue = ReplaceSubstringInString(possibleCCValue,
									"SerfFirstName", firstNameFromOutput,
									userHash, responseBodyArrayList);
								possibleCCValue = ReplaceSubstringInString(possibleCCValue,
									"SerfLastName", lastNameFromOutput,
									userHash, responseBodyArrayList);
								possibleCCValue = ReplaceSubstringInString(possibleCCValue,
									"SerfEmail", emailFromOutput,
									userHash, responseBodyArrayList);
								possibleCCValue = ReplaceSubstringInString(possibleCCValue,
									"SerfUserName", getUsernameFromOutput,
									userHash, responseBodyArrayList);
							}
							
							// Comparison is case-insensitive against Wrongback field 1, with
							// varNumber 1 meaning equal and 2 meaning not equal.
							string valueIsState=GetValueFromDoubleTildeComboValue(wrongbackValue,1);
							bool ifConditionTrue=false;
							if (varNumber==1) {
								if (possibleCCValue.ToLower().Equals(valueIsState.ToLower())) {
									ifConditionTrue=true;
								}
							} else if (varNumber==2) {
								if (!possibleCCValue.ToLower().Equals(valueIsState.ToLower())) {
									ifConditionTrue=true;
								}
							}
							// In item and syllabus edit views every if counts as true, so authors
							// see all branches.
							if ((iPurpose==c.DISPLAYforITEM_EDIT || iPurpose==c.DISPLAYforSYLLABUS_EDIT) ||
								ifConditionTrue) {
								ifConditionElementType.Add(1);
							} else {
								ifConditionElementType.Add(2);
								stopComparisons=true;
							}
							
						} else if (elementType==c.ELEMENT_END_IF_BLOCK) {
							// Same pop rule as the do-block end.
							if (ifConditionElementType.Count>0){
								ifConditionElementType.RemoveAt(ifConditionElementType.Count-1);
							}
							if (ifConditionElementType.Count==0){
								stopComparisons=false;
							}else{
								for (retryIndex=0; retryIndex < ifConditionElementType.Count; retryIndex++){
									if ((int)ifConditionElementType[retryIndex]==2){
										stopComparisons=true;
									}
								}
							}
						} else if (elementType==c.ELEMENT_VARIABLE_ASSIGN_VALUE) {
							// Assigning replaces any earlier value for the name; the value is the
							// raw feedback text.
							string sSVTempVar=stringValue;
							string sSVTempVal=feedbackValue;
							if (stateVariableValuesArrayList.ContainsKey(sSVTempVar)) {
								stateVariableValuesArrayList.Remove(sSVTempVar);
							}
							stateVariableValuesArrayList.Add(sSVTempVar,sSVTempVal);
						} else if (elementType == c.ELEMENT_XML_XSL_TRANSFORM){
							// The XML source is a DataSet stored in userHash under stringValue
							// when the name has no slash or backslash.
							DataSet transformThisDataSet=null;
							XmlDataDocument transformThisXmlDataDocument=null;
							if (stringValue.IndexOf("\\")==-1 && stringValue.IndexOf("/")==-1) {
								try {
									transformThisDataSet=(DataSet)userHash[stringValue];
									if (transformThisDataSet!=null) {
										transformThisXmlDataDocument=new XmlDataDocument(transformThisDataSet);
									}
								} catch {
									transformThisDataSet=null;
								}
							}
							// Otherwise, or if no DataSet is found, stringValue is loaded as an
							// XML location with external resolution disabled. A source that fails
							// to load skips the transform.
							if (transformThisXmlDataDocument==null) {
								transformThisXmlDataDocument = new XmlDataDocument();
								transformThisXmlDataDocument.XmlResolver = null;
								try {
									transformThisXmlDataDocument.Load(stringValue);
								} catch {
									transformThisXmlDataDocument=null;
								}
							}
							if (transformThisXmlDataDocument!=null) {
								// The stylesheet is loaded from the feedback value.
								XslTransform xslt=new XslTransform();
								xslt.Load(feedbackValue);
								bool failed=false;
								FileStream tempFileWriter=null;
								string sPathToTempText="";
								int tempFileIndex=0;
								// Output goes to the first tempN.txt in the text directory that
								// does not yet exist and can be created, counting N from 1.
								while (failed==false)
								{
									failed=true;
									tempFileIndex++;
									sPathToTempText=c.sSerfTextDirectory+"temp"+tempFileIndex+".txt";
									if (System.IO.File.Exists(sPathToTempText)==true) {
										failed=false;
									} else {
										try {
											tempFileWriter = new FileStream(sPathToTempText, FileMode.Create);
										} catch {
											failed=false;
										}
									}
								}
								tempFileWriter.Close();
								// The transform writes UTF-8 XML into that file. The file is then
								// copied into the response list and deleted.
								XmlTextWriter writer=new XmlTextWriter(sPathToTempText, Encoding.UTF8);
								
								xslt.Transform(transformThisXmlDataDocument,null,writer);
								writer.Close();
								GetFileIntoArrayList(sPathToTempText,responseBodyArrayList);
								System.IO.File.Delete(sPathToTempText);
							}
						}
					}
				}
			} // at this point we're done handling features and processing the entire item


			// Any layout tables still open are closed from the innermost out, each with its own
			// centering flag.
			if (iCurrentTableLevel > 0)
			{
				for (int backupIndex = iCurrentTableLevel; backupIndex > 0; backupIndex--)
				{
					if (bArrayCellOpened[backupIndex] == true)
					{
						ConcludeHtmlTableCell(responseBodyArrayList);
						bArrayCellOpened[backupIndex] = false;
					}
					ConcludeHtmlTableRow(responseBodyArrayList);
					bool tableIsCenteredStatus = bArrayCenterTable[backupIndex];
					ConcludeHtmlTable(responseBodyArrayList, tableIsCenteredStatus);
				}
				iCurrentTableLevel = 0;
			}

			// Containers or tables still open from choices or images are closed, as before
			// narrative text.
			if (hasStyleSheet)
			{
				layoutItemCloseMultipleChoice(userHash, responseBodyArrayList);
				layoutItemCloseImage(userHash, responseBodyArrayList);
			}
			else
			{
				if (bTableOpenedForNarrativeElements == true)
				{
					ConcludeHtmlTable(responseBodyArrayList, true);
					bTableOpenedForNarrativeElements = false;
				}
				if (bTableCellOpenedForImages == true)
				{
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
					bTableCellOpenedForImages = false;
				}
			}

			// If no element drew answer controls, live views get defaults.
			if (bAnswerControlsDisplayed == false)
			{
				if (iPurpose == c.DISPLAYforSYLLABUS || iPurpose == c.DISPLAYforCHANGE || iPurpose == c.DISPLAYforSTRAND || iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC || iPurpose == c.DISPLAYforEXAM)
				{
					// Category 13 gets True and False radios and an Answer button.
					if (itemCategory == 13)
					{
						if (hasStyleSheet)
						{
							BeginHtmlDivAsClass("true-false", responseBodyArrayList);
						}
						else
						{
							BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}
						overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemTrue, userHash, responseBodyArrayList);
						if (hasStyleSheet) BeginHtmlDivAsClass("true_button", responseBodyArrayList);
						AppendHtmlRadioButton("Answer", "True", false, overallTitle, responseBodyArrayList);
						overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemFalse, userHash, responseBodyArrayList);
						if (hasStyleSheet)
						{
							ConcludeHtmlDiv("true_button", responseBodyArrayList);
							BeginHtmlDivAsClass("false_button", responseBodyArrayList);
						}
						AppendHtmlRadioButton("Answer", "False", false, overallTitle,
							responseBodyArrayList);
						bAnswerButtonDefined = true;
						if (hasStyleSheet)
						{
							ConcludeHtmlDiv("false_button", responseBodyArrayList);
							BeginHtmlDivAsClass("submit_button", responseBodyArrayList);
						}
						else
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}
						overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemAnswer, userHash, responseBodyArrayList);
						AppendHtmlSubmitButton(overallTitle, false, responseBodyArrayList);
						bAnswerButtonDefined = true;
						if (hasStyleSheet)
						{
							ConcludeHtmlDiv("submit_button", responseBodyArrayList);
							ConcludeHtmlDiv("true-false", responseBodyArrayList);
						}
						else
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
						}
						bAnswerButtonDefined = true;
					}
					else if (itemCategory == 14 || itemCategory == 15 ||
						itemCategory == 16 || itemCategory == 17 || itemCategory == 23
						|| itemCategory == 31 || itemCategory == 32 || itemCategory == 18)
					{
						// Categories 14 to 18, 23, 31 and 32 get a button suited to them, inside a
						// submit div or a spacer table.
						if (hasStyleSheet)
						{
							BeginHtmlDivAsClass("submit_button", responseBodyArrayList);
						}
						else
						{
							BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
							AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						}
						// Category 18 in a strand shows back and next image links to StrandBack
						// and StrandNext. These carry the item, purpose, sVar1, sVar2 and
						// ModuleSection, which must be a boxed int in userHash.
						if (itemCategory == 18)
						{
							if (iPurpose == c.DISPLAYforSTRAND)
							{
								int moduleSection = (int)userHash["ModuleSection"];
								overallTitle = sItemID + "." + iPurpose + "." + sVar1 + "." + sVar2 + "." + moduleSection;
								BeginHtmlSizedTable(true, 0, 0, 7, 0, "200", "", "", responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
								BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
								stringValue = (string)userHash["BackButton"];
								resultString = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?StrandBack" + overallTitle + "\">";
								resultString = resultString + "<img src=\"";
								if (stringValue != null && stringValue.StartsWith("http") == false)
								{
									resultString = resultString + sImageDirectoryURL;
								}
								resultString = resultString + stringValue + "\" border=0";
								resultString = AppendAltTextTag(resultString, "BackButtonAltText", userHash);
								resultString = resultString +
									">";
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
								ConcludeHtmlTableCell(responseBodyArrayList);
								BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
								stringValue = (string)userHash["NextButton"];
								resultString = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?StrandNext" + overallTitle + "\">";
								resultString = resultString + "<img src=\"";
								if (stringValue != null && stringValue.StartsWith("http") == false)
								{
									resultString = resultString + sImageDirectoryURL;
								}
								resultString = resultString + stringValue + "\" border=0";
								resultString = AppendAltTextTag(resultString, "NextButtonAltText", userHash);
								resultString = resultString + ">";
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultString, false, responseBodyArrayList);
								ConcludeHtmlTableCell(responseBodyArrayList);
								ConcludeHtmlTableRow(responseBodyArrayList);
								ConcludeHtmlTable(responseBodyArrayList, true);
							}
							else
							{
								// Elsewhere category 18 posts an empty Answer with a Next button,
								// as does category 23 below.
								AppendHtmlField(null, 3, "Answer", "", 0, 0, false, responseBodyArrayList);
								overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemNext, userHash, responseBodyArrayList);
								AppendHtmlSubmitButton(overallTitle, false, responseBodyArrayList);
							}
						}
						else if (itemCategory == 23)
						{

							AppendHtmlField(null, 3, "Answer", "", 0, 0, false, responseBodyArrayList);
							overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemNext, userHash, responseBodyArrayList);
							AppendHtmlSubmitButton(overallTitle, false, responseBodyArrayList);
						}
						else if (itemCategory == 31 || itemCategory == 32)
						{
							// Categories 31 and 32 had no form opened earlier, so one posting to
							// Judge is opened here, except in syllabus view.
							if (iPurpose != c.DISPLAYforSYLLABUS)
							{
								BeginHtmlForm("post", suppressCenteringTables,
									(c.sMyIPAddress + "/Default.aspx?Judge"), responseBodyArrayList);
								bFormOpenedForItem = true;
								AppendHtmlField(null, 3, "Answer", "", 0, 0, false, responseBodyArrayList);
								overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemNext, userHash, responseBodyArrayList);
								AppendHtmlSubmitButton(overallTitle, false, responseBodyArrayList);
							}
						}
						else
						{
							// The remaining categories get a plain Answer button.
							overallTitle = GetTranslatedOrDefaultText(c.TRANS_ItemAnswer, userHash, responseBodyArrayList);
							AppendHtmlSubmitButton(overallTitle, false, responseBodyArrayList);
						}
						bAnswerButtonDefined = true;
						bAnswerControlsDisplayed = true;
						if (hasStyleSheet)
						{
							ConcludeHtmlDiv("submit_button", responseBodyArrayList);
						}
						else
						{
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList, true);
						}
						bAnswerButtonDefined = true;
					}
				}
			}

			// In exam, strand, survey and diagnostic views, sVar1 and sVar2 must be numeric
			// strings, since Convert.ToInt32 throws otherwise. They are passed to
			// getTimeLimitForItemInPool in reverse order.
			if (iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND ||
				iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC)
			{
				int iVar1Value = System.Convert.ToInt32(sVar1);
				int iVar2Value = System.Convert.ToInt32(sVar2);
				int useTimeLimit = EXAM.getTimeLimitForItemInPool(
					iVar2Value, iVar1Value, userHash, responseBodyArrayList);

				if (useTimeLimit > 0)
				{
					// Seconds are split into minutes and seconds; for example, 135 gives 2 minutes
					// and 15 seconds. The counts only choose which translated pieces appear
					// (plural or singular minutes, coupling, plural or singular seconds); the code
					// inserts no number itself.
					int minuteCount = 0;
					int secondCount = useTimeLimit;
					while (secondCount > 59)
					{
						minuteCount++;
						secondCount = secondCount - 60;
					}
					labelString = GetTranslatedOrDefaultText(c.TRANS_ItemTimeLimitBegin, userHash, responseBodyArrayList);
					if (minuteCount > 1)
					{
						labelString = labelString + GetTranslatedOrDefaultText(c.TRANS_ItemTimeLimitMinutesEnd, userHash, responseBodyArrayList);
					}
					else if (minuteCount > 0)
					{
						labelString = labelString + GetTranslatedOrDefaultText(c.TRANS_ItemTimeLimitMinuteEnd, userHash, responseBodyArrayList);
					}
					if (secondCount > 0)
					{
						if (minuteCount > 0)
						{
							labelString = labelString + GetTranslatedOrDefaultText(c.TRANS_ItemTimeLimitCoupling, userHash, responseBodyArrayList);
						}
						if (secondCount > 1)
						{
							labelString = labelString + GetTranslatedOrDefaultText(c.TRANS_ItemTimeLimitSecondsEnd, userHash, responseBodyArrayList);
						}
						else if (secondCount > 0)
						{
							labelString = labelString + GetTranslatedOrDefaultText(c.TRANS_ItemTimeLimitSecondEnd, userHash, responseBodyArrayList);
						}
					}
					labelString = labelString + GetTranslatedOrDefaultText(c.TRANS_ItemTimeLimitEnd, userHash, responseBodyArrayList);
					// The notice sits in a framed box between spacers.
					AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, labelString, true, responseBodyArrayList);
					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
					AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				}
			}

			// Hidden fields tell the receiving page which item and context were answered. Grading,
			// feedback, layout-type categories and categories 30 and 31 get none; categories 32
			// and 33 still do.
			if (iPurpose != c.DISPLAYforGRADE && iPurpose != c.DISPLAYforFEEDBACKS && itemCategory != 24 &&
				itemCategory != c.ITEM_ASSISTANT_CONTROL_PANEL &&
				itemCategory != c.ITEM_INSTRUCTOR_CONTROL_PANEL &&
				itemCategory != c.ITEM_ADMINISTRATOR_CONTROL_PANEL &&
				itemCategory != 25 &&
				itemCategory != c.ITEM_ASSISTANT_MENU_BAR &&
				itemCategory != c.ITEM_INSTRUCTOR_MENU_BAR &&
				itemCategory != c.ITEM_ADMINISTRATOR_MENU_BAR &&
				itemCategory != 26 && itemCategory != 27 && itemCategory != c.ITEM_LEFT_SIDEBAR &&
				itemCategory != c.ITEM_RIGHT_SIDEBAR &&
				itemCategory != c.ITEM_LOGON_FORM && itemCategory != c.ITEM_LOGOUT_FORM &&
				itemCategory != 30 && itemCategory != 31)
			{
				// An empty Answer is posted when no control defined one, so the name is always
				// present.
				if (bAnswerButtonDefined == false)
				{
					AppendHtmlField(null, 3, "Answer", "", 0, 0, false, responseBodyArrayList);
				}
				iPurposeAsString = "" + iPurpose;
				AppendHtmlField(null, 3, "ItemID", sItemID, 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Purpose", iPurposeAsString, 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Var1", sVar1, 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Var2", sVar2, 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Var3", sVar3, 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Var4", sVar4, 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Var5", sVar5, 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Var6", sVar6, 0, 0, false, responseBodyArrayList);
				if (iPurpose == c.DISPLAYforSURVEY_REVIEW)
				{
					AppendHtmlField(null, 3, "Var7", sVar7, 0, 0, false, responseBodyArrayList);
				}
				// Branch variables in force are passed back as BranchVars so the next request can
				// restore them.
				string branchVariablesToPost = (string)userHash["BranchVariables"];
				if (branchVariablesToPost != null)
				{
					AppendHtmlField(null, 3, "BranchVars", branchVariablesToPost, 0, 0, false, responseBodyArrayList);
				}
			}

			// Syllabus, pool edit and survey review close the form here. In other views without a
			// stylesheet, the form stays open after this method.
			if (iPurpose == c.DISPLAYforSYLLABUS || iPurpose == c.DISPLAYforPOOL_EDIT || iPurpose == c.DISPLAYforSURVEY_REVIEW)
			{
				if (bFormOpenedForItem)
				{
					ConcludeHtmlForm(suppressCenteringTables, responseBodyArrayList);
					bFormOpenedForItem = false;
				}
			}

			// SectionSkipping comes from userHash with a default of -1. For exam and change views,
			// the module properties for this event can override it.
			int skipSetting = -1;
			if (userHash.ContainsKey("SectionSkipping"))
			{
				skipSetting = (int) userHash["SectionSkipping"];
			}
			if (iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforCHANGE)
			{
				int newSkipSetting = getSkippingSettingBasedOnModulePropertiesForAnsweringThisEvent(
					moduleEventID, userID, courseID, syllabusID,
					userHash, responseBodyArrayList);
				if (newSkipSetting != -1)
				{
					skipSetting = newSkipSetting;
				}
			}

			if (iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforCHANGE)
			{
				// With skipping enabled (setting 1), the current item's skip status picks the
				// notice. Status 1 shows the already-skipped text with a SkipItem link, 2 says it
				// must be answered now, 3 shows nothing, and any other value offers the skip link.
				if (skipSetting != -1 && skipSetting == 1)
				{
					int skippingExamItemAs = EXAM.getCurrentItemSkipSetting(userHash, responseBodyArrayList);
					AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
					if (skippingExamItemAs == 1)
					{
						labelString = GetTranslatedOrDefaultText(c.TRANS_ItemSkippedStillCanBegin, userHash, responseBodyArrayList);
						labelString = labelString +
							"<a href=\"" + c.sMyIPAddress + "/Default.aspx?SkipItem\">" +
							GetTranslatedOrDefaultText(c.TRANS_ItemSkippedStillCanHyper, userHash, responseBodyArrayList) +
							"</a>" + GetTranslatedOrDefaultText(c.TRANS_ItemSkippedStillCanEnd, userHash, responseBodyArrayList);
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, labelString, true, responseBodyArrayList);
					}
					else if (skippingExamItemAs == 2)
					{
						labelString = GetTranslatedOrDefaultText(c.TRANS_ItemSkippedMustAnswerNow, userHash, responseBodyArrayList);
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, labelString, true, responseBodyArrayList);
					}
					else if (skippingExamItemAs != 3)
					{
						labelString = GetTranslatedOrDefaultText(c.TRANS_ItemCanSkipBegin, userHash, responseBodyArrayList);
						labelString = labelString +
							"<a href=\"" + c.sMyIPAddress + "/Default.aspx?SkipItem\">" +
							GetTranslatedOrDefaultText(c.TRANS_ItemCanSkipHyper, userHash, responseBodyArrayList) +
							"</a>" + GetTranslatedOrDefaultText(c.TRANS_ItemCanSkipEnd, userHash, responseBodyArrayList);
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, labelString, true, responseBodyArrayList);
					}
				}
			}

			// Wrappers close in reverse order of opening: type-of-item wrapper, form, item
			// wrapper, exam wrapper.
			if (hasStyleSheet)
			{
				layoutItemCloseTypeOfItemWrapper(userHash, responseBodyArrayList);
				if (bFormOpenedForItem)
				{
					ConcludeHtmlForm(false, responseBodyArrayList);
					bFormOpenedForItem = false;
				}
				layoutItemCloseItemWrapper(userHash, responseBodyArrayList);
				layoutItemCloseExamWrapper(userHash, responseBodyArrayList);
			}
			else if (sylTableOpenedForItemCategories == true)
			{
				// Without a stylesheet only the outer table closes, and only if it was opened.
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, suppressCenteringTables);
			}

			// Matches the spacer added before categories 31 and 32.
			if (itemCategory == 31 || itemCategory == 32)
			{
				if (iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND || iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC)
				{
					AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
				}
			}

			// Clears rows from every table of this item's data set once rendering is done.
			if (aSerfDataSet != null)
			{
				aSerfDataSet.Clear();
			}

			// Only in syllabus view: the branch variables in userHash are replaced by the branch's
			// own, or removed if it has none.
			if (branchOnString.Length>0 && iPurpose == c.DISPLAYforSYLLABUS) {
				Syllabus branchedSyllabus=new Syllabus();
				string branchActionItemID=sVar1;
				if (userHash.ContainsKey("BranchVariables")) {
					userHash.Remove("BranchVariables");
				}
				if (branchOnVarstring.Length > 0) {
					userHash.Add("BranchVariables",branchOnVarstring);
				}
				// An "EventID" prefix is stripped from the target, and the event is mapped to a
				// syllabus position; for example, "EventID12" becomes 12. Convert.ToInt16 limits
				// the target and position to 16-bit values.
				string tempBranchString=branchOnString;
				if (tempBranchString.StartsWith("EventID")) {
					tempBranchString=tempBranchString.Substring(7);
				}
				branchActionItemID=WhatSyllabusPositionIsThisEventID(syllabusID,
					System.Convert.ToInt16(tempBranchString),
					userHash, responseBodyArrayList).ToString();
				// Everything this call appended is removed, and the syllabus view at that position
				// is rendered in its place.
				responseBodyArrayList.RemoveRange(priorArraySize,
					responseBodyArrayList.Count - priorArraySize);
				branchedSyllabus.viewSyllabus(5,
					System.Convert.ToInt16(branchActionItemID), null,
					false, false, false, false, userHash, responseBodyArrayList);
			}

			if (iPurpose == c.DISPLAYforEXAM)
			{
				// SectionCompetency must be a boxed int in userHash for exam views. The value 2
				// adds a framed link to ExamBreakout.
				int sectionsCompetency = (int)userHash["SectionCompetency"];
				if (sectionsCompetency == 2)
				{
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
					labelString = GetTranslatedOrDefaultText(c.TRANS_ItemCompExamBreakBegin, userHash, responseBodyArrayList);
					labelString = labelString +
						"<a href=\"" + c.sMyIPAddress + "/Default.aspx?ExamBreakout\">" +
						GetTranslatedOrDefaultText(c.TRANS_ItemCompExamBreakHyper, userHash, responseBodyArrayList) +
						"</a>" + GetTranslatedOrDefaultText(c.TRANS_ItemCompExamBreakEnd, userHash, responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, labelString, false, responseBodyArrayList);
					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
					AppendHtmlBreak(responseBodyArrayList);
				}
			}

		}

	}

}
