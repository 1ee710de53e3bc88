/*
 * Builds the pages for reordering pool items and exam sections, carries out an exam-section move,
 * and maps item parameter codes to display labels. The two display methods each split a
 * dot-separated command string from userHash into IDs. They load the current entries into parallel
 * ArrayLists and fall back to the matching editor when the requested position is past the end.
 * Otherwise they emit a form whose Slot and Block menus and hidden fields are posted back.
 * moveSection reads such a post, re-reads the module's sections, checks the range, inserts copies
 * of the block at the target slot and only then deletes the originals, so that order decides where
 * the originals sit when they are deleted. All output goes into responseBodyArrayList.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Web;
using System.Security.Cryptography;

namespace Serf
{
	public partial class Item : Utility
	{
		/// <summary>
		/// Display the form for moving the position of a pool item in a syllabus.
		/// </summary>
		public void displayMovePoolItemForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Command holds a fixed-length prefix followed by dot-separated fields: pool, pool
			// position, module ID, syllabus position, event ID and syllabus ID, with the last
			// field running to the end of the string.
			String sCommand = (string)userHash["Command"];

			// parse url descriptor.

			int iPosition;
			int iThisDescriptor=0;
			int iNextDescriptor;

			// The first search starts at index 0, so the first dot anywhere in the command must be
			// the one that ends the pool field; the pool value runs from index 12 up to that dot.
			// If the text after index 12 reads 7.3.12.2.5.9, sPool is 7, sPoolPosition 3,
			// sModuleID 12, sSyllabusPosition 2, sEventID 5 and sSyllabusID 9.
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor);
			String sPool = ""+sCommand.Substring(12,(iNextDescriptor-12));

			// Each step moves past the previous dot and reads up to the next one; if a dot is
			// absent, IndexOf returns -1 and the Substring length goes negative, which throws.
			iThisDescriptor = iNextDescriptor;
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor+1);
			String sPoolPosition = ""+sCommand.Substring((iThisDescriptor+1),(iNextDescriptor-(iThisDescriptor+1)));

			iThisDescriptor = iNextDescriptor;
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor+1);
			String sModuleID = ""+sCommand.Substring((iThisDescriptor+1),(iNextDescriptor-(iThisDescriptor+1)));

			iThisDescriptor = iNextDescriptor;
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor+1);
			String sSyllabusPosition = ""+sCommand.Substring((iThisDescriptor+1),(iNextDescriptor-(iThisDescriptor+1)));

			iThisDescriptor = iNextDescriptor;
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor+1);
			String sEventID = ""+sCommand.Substring((iThisDescriptor+1),(iNextDescriptor-(iThisDescriptor+1)));

			iThisDescriptor = iNextDescriptor;
			// The syllabus ID has no trailing dot, so it takes the rest of the string.
			String sSyllabusID = ""+sCommand.Substring((iThisDescriptor+1));

			String sScreen = "";


			// collectPoolEntriesIntoArrayLists fills these four lists in parallel, one entry per
			// pool item in pool order; this method reads only the ID list.
			ArrayList sqlColor_IDarrayList = new ArrayList();
			ArrayList sqlColor_itemIDsArrayList = new ArrayList();
			ArrayList sqlColor_typesArrayList = new ArrayList();
			ArrayList sqlColor_templatesArrayList = new ArrayList();
			collectPoolEntriesIntoArrayLists(sPool,sqlColor_IDarrayList,sqlColor_itemIDsArrayList,sqlColor_typesArrayList,sqlColor_templatesArrayList,userHash,responseBodyArrayList);
			// Pool positions are 1-based, so position n is read from list index n-1.
			iPosition = Convert.ToInt32(sPoolPosition);

			// A position beyond the item count shows the pool editor instead of the form. A
			// position equal to Count is still accepted, because it names the last item.
			if ((iPosition>sqlColor_IDarrayList.Count))
			{
				editPool(sPool,sPoolPosition,sModuleID,sSyllabusPosition,sEventID,sSyllabusID,userHash,responseBodyArrayList);
				return;
			}



			// The form posts to the movePoolItem command, carrying the Slot and Block selections
			// and the hidden fields appended below.
			BeginHtmlForm ("post",true,c.sMyIPAddress+"/Default.aspx?movePoolItem",responseBodyArrayList);
			AppendHtmlHeading("Move Pool Item",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame (true,"",7,userHash,responseBodyArrayList);

			sScreen = "You have asked to move pool item "+sPoolPosition+",";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sScreen,true,responseBodyArrayList);
			// The ID at index iPosition-1 identifies the item being moved; its title is fetched by
			// that ID and its HTML hex codes are turned back into characters before display.
			int iItemID=(int)sqlColor_IDarrayList[iPosition-1];
			String sItemID=""+iItemID;
			String sNewTitle = GetItemTitle(sItemID,userHash,responseBodyArrayList);
			sScreen = "which is entitled ";
			sScreen = sScreen + "<i>"+ConvertHtmlHexCodesToChars(sNewTitle,false);
			// The terminator is added before the closing italic tag is appended, so any added
			// period falls inside the italic text.
			sScreen = AddTerminatorToEndOfSentenceIfAppropriate(sScreen,".",userHash,responseBodyArrayList);
			sScreen = sScreen + "</i>";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sScreen,true,responseBodyArrayList);


			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu and choose the element that you want to move this one in front of.",true,responseBodyArrayList);
			// The Slot menu lists every pool item; both value and label use the 1-based position,
			// so the third item gives value 3 and a label beginning "3: ".
			BeginHtmlDropdownMenu("Slot",1,responseBodyArrayList);

			String sSlot=null;
			String sOption=null;

			for (int i=0;i<sqlColor_IDarrayList.Count;i++)
			{
				sSlot = ""+(i+1);
				sOption = ""+(i+1);
				iItemID=(int)sqlColor_IDarrayList[i];
				sItemID=""+iItemID;
				// Each option makes one GetItemTitle lookup, so building this menu costs one title
				// fetch per pool item.
				sOption=sOption+ ": "+ GetItemTitle(sItemID,userHash,responseBodyArrayList);
				AppendHtmlDropdownMenu(sSlot,sOption,false,responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);


			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"If you want to move a block of consecutive items along with this one,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"use the following menu to tell Serf how many items to move.",true,responseBodyArrayList);
			// The Block menu starts at the item being moved and runs to the end of the pool. Each
			// option's value is the 1-based position of the block's last item, not a count, while
			// the label shows the count. With iStart 3 and five items, values 3, 4 and 5 carry the
			// labels "Move 1 including item 3", "Move 2 including item 4" and "Move 3 including
			// item 5".
			int iStart=Convert.ToInt32(sPoolPosition);
			BeginHtmlDropdownMenu("Block",1,responseBodyArrayList);
			sSlot=null;
			sOption=null;
			for (int i=(iStart-1);i<sqlColor_IDarrayList.Count;i++)
			{
				sSlot = ""+(i+1);
				sOption = "Move "+(i+1-iStart+1)+" including item "+(i+1);
				iItemID=(int)sqlColor_IDarrayList[i];
				sItemID=""+iItemID;
				sOption=sOption+ ": "+ GetItemTitle(sItemID,userHash,responseBodyArrayList);
				AppendHtmlDropdownMenu(sSlot,sOption,false,responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Press the Move button when you're ready to make the move.",true,responseBodyArrayList);

			AppendHtmlSubmitButton("Move",false,responseBodyArrayList);

			// include hidden fields.

			AppendHtmlField(null,3,"ItemID",sItemID,0,0,false,responseBodyArrayList);
			// Position and PoolPosition both carry the same parsed pool position, and the
			// remaining hidden fields echo the other parsed command values.
			AppendHtmlField(null,3,"Position",sPoolPosition,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"EventID",sEventID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"SyllabusID",sSyllabusID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"PoolID",sPool,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"PoolPosition",sPoolPosition,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"ModuleID",sModuleID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"SyllabusPosition",sSyllabusPosition,0,0,false,responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);

			// The user-type options are appended after the form is closed, so they sit outside the
			// posted form.
			AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}


		/// <summary>
		/// Display the form for moving the position of a exam section.
		/// </summary>
		public void displayMoveSectionForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The section command uses the same layout with an 11-character prefix and four
			// fields: module ID, position, event ID and syllabus ID, with the last running to the
			// end of the string.
			String sCommand = (string)userHash["Command"];

			// parse url descriptor.

			int iPosition;
			int iThisDescriptor=0;
			int iNextDescriptor;

			// As in the pool form, the first dot in the whole command must be the one that ends
			// the module ID field.
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor);
			String sModuleID = ""+sCommand.Substring(11,(iNextDescriptor-11));

			iThisDescriptor = iNextDescriptor;
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor+1);
			String sPosition = ""+sCommand.Substring((iThisDescriptor+1),(iNextDescriptor-(iThisDescriptor+1)));

			iThisDescriptor = iNextDescriptor;
			iNextDescriptor = sCommand.IndexOf(".",iThisDescriptor+1);
			String sEventID = ""+sCommand.Substring((iThisDescriptor+1),(iNextDescriptor-(iThisDescriptor+1)));

			iThisDescriptor = iNextDescriptor;
			// The syllabus ID is the remainder after the third dot.
			String sSyllabusID = ""+sCommand.Substring((iThisDescriptor+1));

			String sScreen = "";


			// collectExamEntriesIntoArrayLists fills these 26 lists in parallel, one entry per
			// module element in module order; this form reads only the element IDs, but the
			// collector takes every list.
			ArrayList arsqlColorModuleElementIDs = new ArrayList();
			ArrayList arsqlColorModuleSectionActivationTriggerTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionSequences = new ArrayList();
			ArrayList arsqlColorModuleSectionTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionTexts = new ArrayList();
			ArrayList arsqlColorModuleSectionAudios = new ArrayList();
			ArrayList arsqlColorModuleSectionActivationTriggerAmounts = new ArrayList();
			ArrayList arsqlColorModuleSectionActivationTriggerAmountUnits = new ArrayList();
			ArrayList arsqlColorModuleSectionReleaseTriggerAmounts = new ArrayList();
			ArrayList arsqlColorModuleSectionReleaseTriggerTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionReleaseTriggerAmountUnits = new ArrayList();
			ArrayList arsqlColorModuleSectionDurationTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionDurations = new ArrayList();
			ArrayList arsqlColorModuleSectionDurationUnits = new ArrayList();
			ArrayList arsqlColorModuleSectionDelays = new ArrayList();
			ArrayList arsqlColorModuleSectionAudioStarts = new ArrayList();
			ArrayList arsqlColorModuleSectionMode = new ArrayList();
			ArrayList arsqlColorModuleSectionTitle = new ArrayList();
			ArrayList arsqlColorModuleSectionLogging = new ArrayList();
			ArrayList arsqlColorModuleSectionTransition = new ArrayList();
			ArrayList arsqlColorModuleSectionDurationSeconds = new ArrayList();
			ArrayList arsqlColorModuleSectionContents = new ArrayList();
			ArrayList arsqlColorModuleSectionFrameCounts = new ArrayList();
			ArrayList arsqlColorModuleSectionVideos = new ArrayList();
			ArrayList arsqlColorModuleSectionScreenNumbers = new ArrayList();
			ArrayList arsqlColorModuleSectionRamps = new ArrayList();

			collectExamEntriesIntoArrayLists(sModuleID,arsqlColorModuleElementIDs,
				arsqlColorModuleSectionActivationTriggerTypes,
				arsqlColorModuleSectionSequences,
				arsqlColorModuleSectionTypes,
				arsqlColorModuleSectionTexts,
				arsqlColorModuleSectionAudios,
				arsqlColorModuleSectionActivationTriggerAmounts,
				arsqlColorModuleSectionActivationTriggerAmountUnits,
				arsqlColorModuleSectionReleaseTriggerAmounts,
				arsqlColorModuleSectionReleaseTriggerTypes,
				arsqlColorModuleSectionReleaseTriggerAmountUnits,
				arsqlColorModuleSectionDurationTypes,
				arsqlColorModuleSectionDurations,
				arsqlColorModuleSectionDurationUnits,
				arsqlColorModuleSectionDelays,
				arsqlColorModuleSectionAudioStarts,
				arsqlColorModuleSectionMode,
				arsqlColorModuleSectionTitle,
				arsqlColorModuleSectionLogging,
				arsqlColorModuleSectionTransition,
				arsqlColorModuleSectionDurationSeconds,
				arsqlColorModuleSectionContents,
				arsqlColorModuleSectionFrameCounts,
				arsqlColorModuleSectionVideos,
				arsqlColorModuleSectionScreenNumbers,
				arsqlColorModuleSectionRamps,
				userHash,responseBodyArrayList);
			// Position is 1-based, like the pool position, and indexes the element list at
			// iPosition-1.
			iPosition = Convert.ToInt32(sPosition);

			// A position past the last element returns the user to the module editor instead of
			// showing the form.
			if ((iPosition>arsqlColorModuleElementIDs.Count))
			{
				editModule(sEventID,sModuleID,sSyllabusID,userHash,responseBodyArrayList);
				return;
			}



			BeginHtmlForm ("post",true,c.sMyIPAddress+"/Default.aspx?MoveSection",responseBodyArrayList);
			AppendHtmlHeading("Move Exam Section",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame (true,"",7,userHash,responseBodyArrayList);

			sScreen = "You have asked to move exam section "+sPosition+",";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sScreen,true,responseBodyArrayList);
			// Section titles are looked up by module ID together with the element ID taken from
			// the list.
			int iSectionID=(int)arsqlColorModuleElementIDs[iPosition-1];
			String sNewTitle = GetModuleSectionTitle(sModuleID,iSectionID,userHash,responseBodyArrayList);
			sScreen = "which is entitled ";
			sScreen = sScreen + "<i>"+ConvertHtmlHexCodesToChars(sNewTitle,false);
			sScreen = AddTerminatorToEndOfSentenceIfAppropriate(sScreen,".",userHash,responseBodyArrayList);
			sScreen = sScreen + "</i>";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sScreen,true,responseBodyArrayList);


			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu and choose the section that you want to move this one in front of.",true,responseBodyArrayList);
			BeginHtmlDropdownMenu("Slot",1,responseBodyArrayList);

			String sSlot=null;
			String sOption=null;

			// This loop starts at index 1, so list entry 0 is never offered, and each option's
			// value is one more than its label. With four entries, the values 2, 3 and 4 are
			// labeled 1, 2 and 3. moveSection compares the submitted value directly with Position,
			// so the value, not the label, is the 1-based list position.
			for (int i=1;i<arsqlColorModuleElementIDs.Count;i++)
			{
				sSlot = ""+(i+1);
				sOption = ""+(i);
				iSectionID=(int)arsqlColorModuleElementIDs[i];
				sNewTitle = GetModuleSectionTitle(sModuleID,iSectionID,userHash,responseBodyArrayList);
				sOption=sOption+ ": "+ sNewTitle;
				AppendHtmlDropdownMenu(sSlot,sOption,false,responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);


			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"If you want to move a block of consecutive sections along with this one,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"use the following menu to tell Serf how many sections to move.",true,responseBodyArrayList);
			int iStart=Convert.ToInt32(sPosition);
			BeginHtmlDropdownMenu("Block",1,responseBodyArrayList);
			sSlot=null;
			sOption=null;
			// Block values are again the 1-based list position of the block's last entry, while
			// the section number in each label is that value minus one, matching the Slot labels.
			// With position 3 and four entries, values 3 and 4 read "Move 1 including section 2"
			// and "Move 2 including section 3".
			for (int i=(iStart-1);i<arsqlColorModuleElementIDs.Count;i++)
			{
				sSlot = ""+(i+1);
				sOption = "Move "+(i+1-iStart+1)+" including section "+(i);
				iSectionID=(int)arsqlColorModuleElementIDs[i];
				sNewTitle = GetModuleSectionTitle(sModuleID,iSectionID,userHash,responseBodyArrayList);
				sOption=sOption+ ": "+ sNewTitle;
				AppendHtmlDropdownMenu(sSlot,sOption,false,responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Press the Move button when you're ready to make the move.",true,responseBodyArrayList);

			AppendHtmlSubmitButton("Move",false,responseBodyArrayList);

			// include hidden fields.

			AppendHtmlField(null,3,"ModuleID",sModuleID,0,0,false,responseBodyArrayList);
			// moveSection reads exactly these four hidden fields plus the Slot and Block
			// selections.
			AppendHtmlField(null,3,"Position",sPosition,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"EventID",sEventID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"SyllabusID",sSyllabusID,0,0,false,responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}


		/// <summary>
		/// Move an exam section to another position in the exam module.
		/// </summary>
		public void moveSection(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Form values come from the HttpRequest stored in userHash; its string indexer
			// searches the query string, form, cookies and server variables in turn.
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			String sSlot = request["Slot"];
			String sBlock = request["Block"];
			String sModuleID = request["ModuleID"];
			String sPosition = request["Position"];
			String sEventID = request["EventID"];
			String sSyllabusID = request["SyllabusID"];

			// Only ModuleID, Position, Slot and Block are required; EventID and SyllabusID are
			// passed through to the editor and to the insert and delete calls without being
			// checked.
			if ((sModuleID==null) || (sModuleID.ToString().CompareTo("")==0)
				|| (sPosition==null) || (sPosition.ToString().CompareTo("")==0)
				|| (sSlot==null) || (sSlot.ToString().CompareTo("")==0)
				|| (sBlock==null) || (sBlock.ToString().CompareTo("")==0))
			{
				AppendHtmlTotalFeedbackMessage("Element Not Moved","The element was not moved because needed info was missing.","","","",userHash,responseBodyArrayList);
				return;
			}

			Syllabus syllabus = new Syllabus();
			// The edit-rights check runs before any conversion or database read, and a refusal
			// ends the method at once.
			if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash,responseBodyArrayList)==false)
			{
				return;
			}

			// Picking the moved section itself as the target leaves the order unchanged, so only
			// the editor is redisplayed. The comparison is on the posted strings.
			if (sSlot.CompareTo(sPosition)==0)
			{
				// move has no effect, so don't do much.

				editModule(sEventID,sModuleID,sSyllabusID,userHash,responseBodyArrayList);
				return;
			}


			int iModuleID = Convert.ToInt32(sModuleID);

			String sText = "";

			// The posted Block value is the 1-based position of the block's last section, so the
			// block spans iOriginalPosition through iBlockSize inclusive.
			int iOriginalPosition = Convert.ToInt32(sPosition);
			int iBlockSize = Convert.ToInt32(sBlock);
			int iNewLocation = Convert.ToInt32(sSlot);


			// read info from db tables about original exam


			ArrayList arsqlColorModuleElementIDs = new ArrayList();
			ArrayList arsqlColorModuleSectionActivationTriggerTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionSequences = new ArrayList();
			ArrayList arsqlColorModuleSectionTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionTexts = new ArrayList();
			ArrayList arsqlColorModuleSectionAudios = new ArrayList();
			ArrayList arsqlColorModuleSectionActivationTriggerAmounts = new ArrayList();
			ArrayList arsqlColorModuleSectionActivationTriggerAmountUnits = new ArrayList();
			ArrayList arsqlColorModuleSectionReleaseTriggerAmounts = new ArrayList();
			ArrayList arsqlColorModuleSectionReleaseTriggerTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionReleaseTriggerAmountUnits = new ArrayList();
			ArrayList arsqlColorModuleSectionDurationTypes = new ArrayList();
			ArrayList arsqlColorModuleSectionDurations = new ArrayList();
			ArrayList arsqlColorModuleSectionDurationUnits = new ArrayList();
			ArrayList arsqlColorModuleSectionDelays = new ArrayList();
			ArrayList arsqlColorModuleSectionAudioStarts = new ArrayList();
			ArrayList arsqlColorModuleSectionMode = new ArrayList();
			ArrayList arsqlColorModuleSectionTitle = new ArrayList();
			ArrayList arsqlColorModuleSectionLogging = new ArrayList();
			ArrayList arsqlColorModuleSectionTransition = new ArrayList();
			ArrayList arsqlColorModuleSectionDurationSeconds = new ArrayList();
			ArrayList arsqlColorModuleSectionContents = new ArrayList();
			ArrayList arsqlColorModuleSectionFrameCounts = new ArrayList();
			ArrayList arsqlColorModuleSectionVideos = new ArrayList();
			ArrayList arsqlColorModuleSectionScreenNumbers = new ArrayList();
			ArrayList arsqlColorModuleSectionRamps = new ArrayList();



			// The module is re-read at post time, so the range check below uses the current
			// section count rather than the one shown on the form.
			collectExamEntriesIntoArrayLists(sModuleID,arsqlColorModuleElementIDs,
				arsqlColorModuleSectionActivationTriggerTypes,
				arsqlColorModuleSectionSequences,
				arsqlColorModuleSectionTypes,
				arsqlColorModuleSectionTexts,
				arsqlColorModuleSectionAudios,
				arsqlColorModuleSectionActivationTriggerAmounts,
				arsqlColorModuleSectionActivationTriggerAmountUnits,
				arsqlColorModuleSectionReleaseTriggerAmounts,
				arsqlColorModuleSectionReleaseTriggerTypes,
				arsqlColorModuleSectionReleaseTriggerAmountUnits,
				arsqlColorModuleSectionDurationTypes,
				arsqlColorModuleSectionDurations,
				arsqlColorModuleSectionDurationUnits,
				arsqlColorModuleSectionDelays,
				arsqlColorModuleSectionAudioStarts,
				arsqlColorModuleSectionMode,
				arsqlColorModuleSectionTitle,
				arsqlColorModuleSectionLogging,
				arsqlColorModuleSectionTransition,
				arsqlColorModuleSectionDurationSeconds,
				arsqlColorModuleSectionContents,
				arsqlColorModuleSectionFrameCounts,
				arsqlColorModuleSectionVideos,
				arsqlColorModuleSectionScreenNumbers,
				arsqlColorModuleSectionRamps,
				userHash,responseBodyArrayList);

			int iSectionCount = arsqlColorModuleElementIDs.Count;
			// A move is accepted only if 1 <= original <= block end <= count and the target lies
			// between 1 and count+1, where count+1 means after the last section. The target also
			// must not fall strictly after the start of the block and within it. With original 3
			// and block end 5, targets 4 and 5 are rejected, while targets 1, 2 and 6 up to
			// count+1 pass.
			if ((iOriginalPosition<1) || (iBlockSize<iOriginalPosition) || (iBlockSize>iSectionCount)
				|| (iNewLocation<1) || (iNewLocation>(iSectionCount+1))
				|| ((iNewLocation>iOriginalPosition) && (iNewLocation<=iBlockSize)))
			{
				AppendHtmlTotalFeedbackMessage("Element Not Moved","The element was not moved because the requested position was out of range.","","","",userHash,responseBodyArrayList);
				return;
			}



			// copy long values into memory, if needed.

			for (int i=0;i<arsqlColorModuleSectionTexts.Count;i++)
			{
				sText = (String)arsqlColorModuleSectionTexts[i];
				if ((sText!=null) && (sText.StartsWith("~~file~~")))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8),false,userHash,responseBodyArrayList);
					arsqlColorModuleSectionTexts[i]=sText;
				}

				sText = (String)arsqlColorModuleSectionAudios[i];
				if ((sText!=null) && (sText.StartsWith("~~file~~")))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8),false,userHash,responseBodyArrayList);
					arsqlColorModuleSectionAudios[i]=sText;
				}

				sText = (String)arsqlColorModuleSectionContents[i];
				if ((sText!=null) && (sText.StartsWith("~~file~~")))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8),false,userHash,responseBodyArrayList);
					arsqlColorModuleSectionContents[i]=sText;
				}

				sText = (String)arsqlColorModuleSectionFrameCounts[i];
				if ((sText!=null) && (sText.StartsWith("~~file~~")))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8),false,userHash,responseBodyArrayList);
					arsqlColorModuleSectionFrameCounts[i]=sText;
				}
			}



			// copy the elements of the block to the new location.
			// (then delete the block from its old location.)

			int iActivationTriggerType=-1;
			String sSectionType=null;
			String sSectionText=null;
			String sAudio=null;
			int iActivationAmount=-1;
			int iActivationAmountUnits=-1;
			int iReleaseAmount=-1;
			int iReleaseType=-1;
			int iReleaseAmountUnits=-1;
			int iDurationType=-1;
			int iDuration=-1;
			int iDurationUnits=-1;
			int iDurationSeconds=-1;
			String sContent=null;
			String sFrameCount=null;
			int iScreenNumber=-1;
			int iRampUpDownTime=-1;

			int iDurationHours=-1;
			int iDurationMinutes=-1;
			int iDurationSecondsOfMinute=-1;

			int iChangingElementPosition=0;

			// iBlock is the block length minus one: original 2 and block end 4 give iBlock 2,
			// which means three sections.
			int iBlock=iBlockSize-iOriginalPosition;

			int iReallyChangeSlot;

			// The block is copied from its last section back to its first, and every copy goes to
			// the same target slot. If each insert pushes the current occupant of that slot down,
			// the block keeps its order. With A, B, C at 2 to 4 and target 6, C goes in at 6, then
			// B at 6 pushes C to 7, then A at 6 leaves A, B, C at 6, 7 and 8.
			for (int i=iBlock;i>=0;i--)
			{
				// The 1-based original position plus the offset i is converted to a 0-based list
				// index.
				iChangingElementPosition = (iOriginalPosition-1+i);
				iActivationTriggerType=(int)arsqlColorModuleSectionActivationTriggerTypes[iChangingElementPosition];
				sSectionType=(String)arsqlColorModuleSectionTypes[iChangingElementPosition];
				sSectionText=(String)arsqlColorModuleSectionTexts[iChangingElementPosition];
				sAudio=(String)arsqlColorModuleSectionAudios[iChangingElementPosition];
				iActivationAmount=(int)arsqlColorModuleSectionActivationTriggerAmounts[iChangingElementPosition];
				iActivationAmountUnits=(int)arsqlColorModuleSectionActivationTriggerAmountUnits[iChangingElementPosition];
				iReleaseAmount=(int)arsqlColorModuleSectionReleaseTriggerAmounts[iChangingElementPosition];
				iReleaseType=(int)arsqlColorModuleSectionReleaseTriggerTypes[iChangingElementPosition];
				iReleaseAmountUnits=(int)arsqlColorModuleSectionReleaseTriggerAmountUnits[iChangingElementPosition];
				iDurationType=(int)arsqlColorModuleSectionDurationTypes[iChangingElementPosition];
				iDuration=(int)arsqlColorModuleSectionDurations[iChangingElementPosition];
				iDurationUnits=(int)arsqlColorModuleSectionDurationUnits[iChangingElementPosition];
				iDurationSeconds=(int)arsqlColorModuleSectionDurationSeconds[iChangingElementPosition];
				sContent=(String)arsqlColorModuleSectionContents[iChangingElementPosition];
				sFrameCount=(String)arsqlColorModuleSectionFrameCounts[iChangingElementPosition];
				iScreenNumber=(int)arsqlColorModuleSectionScreenNumbers[iChangingElementPosition];
				iRampUpDownTime=(int)arsqlColorModuleSectionRamps[iChangingElementPosition];



				// calculate the duration in hours, minutes, seconds.

				int iSecs = iDurationSeconds;
				for (iDurationHours=0;iSecs>=3600;iSecs-=3600)
				{
					iDurationHours++;
				}
				for (iDurationMinutes=0;iSecs>=60;iSecs-=60)
				{
					iDurationMinutes++;
				}
				iDurationSecondsOfMinute = iSecs;
				String sDurationHours = ""+iDurationHours;
				String sDurationMinutes = ""+iDurationMinutes;
				String sDurationSecondsOfMinute = ""+iDurationSecondsOfMinute;


				// The same target position string is used for every copy in the block.
				sPosition=""+iNewLocation;
				// The duration goes to the insert twice, once as the stored amount and units and
				// once as the hours, minutes and seconds split just computed.
				insertSectionIntoModule(sSectionType,iActivationTriggerType+"",iActivationAmount+"",iActivationAmountUnits+"",iReleaseType+"",iReleaseAmount+"",iReleaseAmountUnits+"",iDurationType+"",iDuration+"",iDurationUnits+"",
					sDurationHours,sDurationMinutes,sDurationSecondsOfMinute,iScreenNumber+"",iRampUpDownTime+"",
					sSectionText,sAudio,sContent,sFrameCount,
					sModuleID,sPosition,sEventID,sSyllabusID,userHash,responseBodyArrayList);
			}




			// now delete the block


			for (int i=0;i<=iBlock;i++)
			{
				// When the target lies after the block, the inserts land beyond it and the
				// originals still start at iOriginalPosition. When the target lies before the
				// block, the originals have been pushed down by iBlock+1. With original 5, block
				// end 6 and target 2, the copies occupy 2 and 3 and the originals move to 7 and 8,
				// giving 1+5+1 = 7 as the position deleted twice.
				if (iOriginalPosition<iNewLocation)
				{
					iReallyChangeSlot=iOriginalPosition;
				}
				else
				{
					iReallyChangeSlot=(1+iOriginalPosition+iBlock);
				}

				sPosition=""+(iReallyChangeSlot);
				deleteSectionFromModule(sModuleID,sPosition,sEventID,sSyllabusID,userHash,responseBodyArrayList);
			}



			// display the revised exam

			editModule(sEventID,sModuleID,sSyllabusID,userHash,responseBodyArrayList);
		}

		/// <summary>
		/// Returns the display label for an element or parameter code by walking an else-if chain,
		/// and returns an empty string when no branch matches. Several codes share a label: 8 and
		/// 12 both give "Correct Answer", 10, 15 and 17 give "Answer Button", and 2 and 30 give
		/// "Image". The date display, edit and entry codes return the same labels as their non-date
		/// counterparts.
		/// </summary>
		public string getNameOfTestItemParameter(int iParameter, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			String sName="";

			if (iParameter==1)
			{
				sName="Text block";
			}
			else if (iParameter==2)
			{
				sName="Image";
			}
			else if (iParameter==3)
			{
				sName="Left Icon";
			}
			else if (iParameter==4)
			{
				sName="Right Icon";
			}
			else if (iParameter==5)
			{
				sName="Answer Prompt";
			}
			else if (iParameter==6)
			{
				sName="True Feedback";
			}
			else if (iParameter==7)
			{
				sName="False Feedback";
			}
			else if (iParameter==8)
			{
				sName="Correct Answer";
			}
			else if (iParameter==9)
			{
				sName="Distractor";
			}
			else if (iParameter==10)
			{
				sName="Answer Button";
			}
			else if (iParameter==11)
			{
				sName="Question Blank";
			}
			else if (iParameter==12)
			{
				sName="Correct Answer";
			}
			else if (iParameter==13)
			{
				sName="Incorrect Answer";
			}
			else if (iParameter==14)
			{
				sName="All Other Incorrects";
			}
			else if (iParameter==15)
			{
				sName="Answer Button";
			}
			else if (iParameter==16)
			{
				sName="Answer Blank";
			}
			else if (iParameter==17)
			{
				sName="Answer Button";
			}
			else if (iParameter==18)
			{
				sName="Correct phrase anywhere";
			}
			else if (iParameter==19)
			{
				sName="Correct phrase exactly here";
			}
			else if (iParameter==20)
			{
				sName="Wrong phrase anywhere";
			}
			else if (iParameter==21)
			{
				sName="Wrong phrase exactly here";
			}
			else if (iParameter==22)
			{
				sName="Slider";
			}
			else if (iParameter==23)
			{
				sName="Notch";
			}
			else if (iParameter==30)
			{
				sName="Image";
			}
			else if (iParameter==31)
			{
				sName="Correct answer";
			}
			else if (iParameter==32)
			{
				sName="Incorrect answer";

			}
			else if (iParameter==33)
			{
				sName="Hyperlink";
			}
			else if (iParameter==34)
			{
				sName="Image & link";
			}
			else if (iParameter==35)
			{
				sName="Text & link";
			}
			else if (iParameter==36)
			{
				sName="New column";
			}
			else if (iParameter==37)
			{
				sName="Border";
			}
			else if (iParameter==38)
			{
				sName="Colors";
			}
			else if (iParameter==39)
			{
				sName="Table";
			}
			else if (iParameter==40)
			{
				// Codes 1 to 23 and 30 to 40 are matched as literals; 24 to 29 have no branch of
				// their own and come back empty unless one of the constants compared further down
				// equals them.
				sName="Student Control Panel";
			}
			else if (iParameter==c.ITEM_ASSISTANT_CONTROL_PANEL)
			{
				sName="Teaching Assistant Control Panel";
			}
			else if (iParameter==c.ITEM_INSTRUCTOR_CONTROL_PANEL)
			{
				sName="Instructor Control Panel";
			}
			else if (iParameter==c.ITEM_ADMINISTRATOR_CONTROL_PANEL)
			{
				sName="Administrator Control Panel";
			}
			else if (iParameter==41)
			{
				sName="Close Table";
			}
			else if (iParameter==42)
			{
				sName="Image Map";
			}
			else if (iParameter==43)
			{
				sName="Diagnosis";
			}
			else if (iParameter==44)
			{
				sName="Student Menu Bar";
			}
			else if (iParameter==c.ITEM_ASSISTANT_MENU_BAR)
			{
				sName="Teaching Assistant Menu Bar";
			}
			else if (iParameter==c.ITEM_INSTRUCTOR_MENU_BAR)
			{
				sName="Instructor Menu Bar";
			}
			else if (iParameter==c.ITEM_ADMINISTRATOR_MENU_BAR)
			{
				sName="Administrator Menu Bar";
			}
			else if (iParameter==45)
			{
				sName="Banner";
			}
			else if (iParameter==46)
			{
				sName="Trailer";
			}
			else if (iParameter==c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT)
			{
				sName="Left Sidebar";
			}
			else if (iParameter==c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT)
			{
				sName="Right Sidebar";
			}
			else if (iParameter==47)
			{
				sName="Launch Variable";
			}
			else if (iParameter==48)
			{
				sName="Launch Button";
			}
			else if (iParameter==49)
			{
				sName="Return Address";
			}
			else if (iParameter==50)
			{
				sName="Grade Return";
			}
			else if (iParameter==51)
			{
				sName="Feedback Return";
			}
			else if (iParameter==52)
			{
				sName="Serfname Launch Var";
			}
			else if (iParameter==53)
			{
				sName="Backpack Launch Var";
			}
			else if (iParameter==54)
			{
				sName="First Name Launch Var";
			}
			else if (iParameter==55)
			{
				sName="Last Name Launch Var";
			}
			else if (iParameter==56)
			{
				sName="E-mail Address Launch Var";
			}
			else if (iParameter==c.ELEMENT_INPUT_FIELD)
			{
				// The remaining branches compare only against constants, so their numeric values
				// and order are set outside this method.
				sName="Input Field";
			}
			else if (iParameter==c.ELEMENT_SQL_COMMAND)
			{
				sName="SQL Command";
			}
			else if (iParameter==c.ELEMENT_REGISTER_BUTTON)
			{
				sName="Register Button";
			}
			else if (iParameter==c.ELEMENT_PASSWORD_FIELD)
			{
				sName="Proposed Password Field";
			}
			else if (iParameter==c.ELEMENT_LOGON_NAME_FIELD)
			{
				sName="Proposed Logon Name Field";
			}
			else if (iParameter==c.ELEMENT_FIRST_NAME_FIELD)
			{
				sName="First Name Field";
			}
			else if (iParameter==c.ELEMENT_LAST_NAME_FIELD)
			{
				sName="Last Name Field";
			}
			else if (iParameter==c.ELEMENT_EMAIL_FIELD)
			{
				sName="E-mail Address Field";
			}
			else if (iParameter==c.ELEMENT_DB_ACTION_BUTTON)
			{
				sName="Database Action Button";
			}
			else if (iParameter==c.ELEMENT_DB_DISPLAY_FIELD)
			{
				sName="Database Display Field";
			}
			else if (iParameter==c.ELEMENT_DB_DISPLAY_FIELD_AS_URL)
			{
				sName="Database Display Field Hyperlinked as URL";
			}
			else if (iParameter==c.ELEMENT_DB_EDIT_FIELD)
			{
				sName="Database Edit Field";
			}
			else if (iParameter==c.ELEMENT_DB_QUEUE_SQL)
			{
				sName="Queued SQL Command";
			}
			else if (iParameter==c.ELEMENT_DB_RETRIEVE_RECORD)
			{
				sName="SQL Retrieve Data";
			}
			else if (iParameter==c.ELEMENT_DB_DISPLAY_MENU)
			{
				sName="Database Menu";
			}
			else if (iParameter==c.ELEMENT_DB_ENTRY_FIELD)
			{
				sName="Database Entry Field";
			}
			else if (iParameter==c.ELEMENT_DB_BEGIN_SEQUENCER)
			{
				sName="Database Begin Sequencer";
			}
			else if (iParameter==c.ELEMENT_DB_END_SEQUENCER)
			{
				sName="Database End Sequencer";
			}
			else if (iParameter==c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
			{
				sName="Database Sequencer Next Button";
			}
			else if (iParameter==c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
			{
				sName="Database Sequencer Previous Button";
			}
			else if (iParameter==c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
			{
				sName="Database Sequence Update Button";
			}
			else if (iParameter==c.ELEMENT_LOGON_FORM_USER_NAME_FIELD)
			{
				sName="Logon Form User Name Field";
			}
			else if (iParameter==c.ELEMENT_LOGON_FORM_PASSWORD_FIELD)
			{
				sName="Logon Form Password Field";
			}
			else if (iParameter==c.ELEMENT_LOGON_FORM_BUTTON)
			{
				sName="Logon Button";
			}
			else if (iParameter==c.ELEMENT_AJAX_GRADED_LAUNCH_BUTTON)
			{
				sName="Ajax Graded Launch Button";
			}
			else if (iParameter==c.ELEMENT_LOGOUT_FORM_BUTTON)
			{
				sName="Logout Button";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT)
			{
				sName="Field Missing Redirect";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT)
			{
				sName="E-mail Taken Redirect";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT)
			{
				sName="Username Taken Redirect";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT)
			{
				sName="Password Fields Do Not Match Redirect";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT)
			{
				sName="E-mail Syntax Error Redirect";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT)
			{
				sName="Registration E-mail Verification Explanation Redirect";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION)
			{
				sName="Registration E-mail Verification Message Substitutes";
			}
			else if (iParameter==c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT)
			{
				sName="Registration After E-mail Logon Prompt";
			}
			else if (iParameter==c.ELEMENT_DB_DATE_DISPLAY_FIELD)
			{
				sName="Database Display Field";
			}
			else if (iParameter==c.ELEMENT_DB_DATE_EDIT_FIELD)
			{
				sName="Database Edit Field";
			}
			else if (iParameter==c.ELEMENT_DB_DATE_ENTRY_FIELD)
			{
				sName="Database Entry Field";
			}
			else if (iParameter==c.ELEMENT_SEARCH_PHRASE)
			{
				sName="Search Phrase";
			}
			else if (iParameter==c.ELEMENT_SEARCH_AND)
			{
				sName="Search Form AND Clause";
			}
			else if (iParameter==c.ELEMENT_SEARCH_NOT)
			{
				sName="Search Form NOT Clause";
			}
			else if (iParameter==c.ELEMENT_SEARCH_IN)
			{
				sName="Search Data Source";
			}
			else if (iParameter==c.ELEMENT_SEARCH_IN_CHECKBOX)
			{
				sName="Search Form Data Source Checkbox";
			}
			else if (iParameter==c.ELEMENT_SEARCH_BUTTON)
			{
				sName="Search Button";
			}
			else if (iParameter==c.ELEMENT_RETRIEVE_SEARCH_RESULTS)
			{
				sName="Retrieve Search Results";
			}
			else if (iParameter==c.ELEMENT_REMOVE_DUPLICATE_HITS)
			{
				sName="Remove Duplicate Hits";
			}
			else if (iParameter==c.ELEMENT_TRANSPARENT_SPACER)
			{
				sName="Display Transparent Spacer";
			}
			else if (iParameter==c.ELEMENT_DB_BRANCH_ON_CONDITION)
			{
				sName="Branch on Condition of Database Contents";
			}
			else if (iParameter==c.ELEMENT_DB_BEGIN_DO_ON_CONDITION)
			{
				sName="Begin Do Loop Based on Condition of Database Contents";
			}
			else if (iParameter==c.ELEMENT_DB_END_DO_ON_CONDITION)
			{
				sName="End Do Loop Based on Condition of Database Contents";
			}
			else if (iParameter==c.ELEMENT_BEGIN_IF_BLOCK)
			{
				sName="Begin If Block Based on Value of Variable";
			}
			else if (iParameter==c.ELEMENT_END_IF_BLOCK)
			{
				sName="End If Block Based on Value of Variable";
			}
			else if (iParameter==c.ELEMENT_VARIABLE_ASSIGN_VALUE)
			{
				sName="Assign Value to Variable";
			}
			else if (iParameter==c.ELEMENT_XML_XSL_TRANSFORM)
			{
				sName="XML/XSL Transform";
			}

			// An unmatched code yields the empty string set at the start, not null, so callers can
			// display the result directly.
			return sName;
		}
    }
}
