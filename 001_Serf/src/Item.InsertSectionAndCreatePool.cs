/*
 * Renders two instructor forms and handles one form post for adding a section to a module and
 * creating a question pool. displayInsertSectionForm splits a dotted command into module,
 * position, event and syllabus ids, checks edit rights, and builds a form whose prompts and fields
 * depend on the module type; the form posts to insertSection with the ids in hidden fields. Its
 * "create a new pool" link carries the same four ids in a CreatePool command.
 * displayCreatePoolForm parses that command the same way and posts a Title plus the ids to
 * createPool. createPool inserts a PoolIndex row and then passes the new pool id and the ids to
 * editPool.
 */
using sc = Serf.c;
using System;
using System.Web;
using System.Collections;
using System . Data . SqlClient ;

namespace Serf
{
    public partial class Item : Utility	
    {
	//----------------------------------------------------------------------------
	
	public void displayInsertSectionForm( 
			Hashtable userHash, 
			ArrayList responseBodyArrayList )
	{
	    // The command is a fixed prefix followed by ModuleID.Position.EventID.SyllabusID, and the
	    // next lines walk the three dots in turn; the first 13 characters are skipped as prefix.
	    String sCommand = (String)userHash["Command"];
	
	    int iDotPosition = sCommand.IndexOf(".");
	    String sModuleID = c.sEmptyString + sCommand.Substring(13,
					iDotPosition-13);
	
	    int iPreviousDotPosition = iDotPosition;
	
	    // Searching from one past the previous dot keeps the same dot from being found again; in
	    // the example the next dot is at 17, giving Position "3".
	    iDotPosition = sCommand.IndexOf(".",iPreviousDotPosition+1);
	    String sPosition = c.sEmptyString + sCommand.Substring(iPreviousDotPosition+1,
					iDotPosition-(iPreviousDotPosition+1));
	
	    iPreviousDotPosition = iDotPosition;
	
	    iDotPosition = sCommand.IndexOf(".",iPreviousDotPosition+1);
	    // In the example this takes the text between indexes 17 and 20, giving EventID "17".
	    String sEventID = c.sEmptyString + sCommand.Substring(iPreviousDotPosition+1,
					iDotPosition-(iPreviousDotPosition+1));	
					
	    // Everything after the third dot becomes the SyllabusID, including any further dots; in
	    // the example that is "5".
	    String sSyllabusID = c.sEmptyString + sCommand.Substring(iDotPosition+1);
	    
	    /* Next, get the user level settings. */
	    
	    // --------------------------------------------------------------------
	    String sMessage = null;
	    // --------------------------------------------------------------------
	    Syllabus s = new Syllabus ();
	    // The rights check runs before any form markup is appended; on failure the method returns
	    // and adds nothing more itself.
	    if ( ! s.doesUserHaveRightToEditCurrentSyllabus ( 
		userHash,responseBodyArrayList ) )
	        return;
		
	    // These unboxing casts throw if the entries are missing or are not boxed ints.
	    int iUserID = (int) userHash["ID"];
	    int iCourse = (int) userHash["Course"];
	    
            /* Get the other settings. */
	    
	    String sSetting = (String) userHash["ColBorder"];
	    // A non-empty setting that is not an integer makes Convert.ToInt32 throw FormatException
	    // here, before any of the form is appended.
	    if ( sSetting != null && sSetting.CompareTo(c.sEmptyString) != 0 )
            	Convert.ToInt32(sSetting);
				    
	    sSetting = (String) userHash["ColCellSpacing"];
 	    if ( sSetting != null && sSetting.CompareTo(c.sEmptyString) != 0 )
            	   Convert.ToInt32(sSetting);
				    
	    sSetting = (String) userHash["ColCellPadding"];
 	    if ( sSetting != null && sSetting.CompareTo(c.sEmptyString) != 0 )
            	   Convert.ToInt32(sSetting);
				    
	    sSetting = (String) userHash["Col1BG"];
	    String sCol1BG = sSetting;

	    sSetting = (String) userHash["Col2BG"];
	    // sCol2BG becomes the background of the single table cell opened below.
	    String sCol2BG = sSetting;
				    
	    sSetting = (String) userHash["Col1TextColor"];

	    sSetting = (String) userHash["Col2TextColor"];
				    
	    sSetting = (String) userHash["WeightIcon"];
	    
	    sSetting = (String) userHash["DeadlineIcon"];
	    
	    sSetting = (String) userHash["ExamIcon"];
	    
	    sSetting = (String) userHash["DiagnosticIcon"];
	    
	    sSetting = (String) userHash["ExpositoryIcon"];
	    
	    // The width is turned into a string for BeginHtmlSizedTable further down.
	    int iFormWidth = 600;
		
	    String sFormWidth = null;
	    
	    // iSetting is reused by every menu loop and by the Changing radio buttons.
	    int iSetting = -1;
	    
  	    // ----------------------------------------------------------------

		// check wether its a strand, exam etc. in the module
		String sModuleTitle = GetModuleTitle(sModuleID, userHash,
					responseBodyArrayList);
		// modType decides the wording and which controls are shown or replaced by fixed fields for
		// the rest of the method.
		int modType = GetModuleType(sModuleID, userHash, responseBodyArrayList);
		
	    String sModuleType ;
		String sModuleTypeValue ;
		// sModuleType goes into the heading and sModuleTypeValue into lower-case sentences; any
		// type other than strand, survey or diagnostic gets the exam wording.
		if (modType  == c.MODULE_TYPE_STRAND)
		{
	    	sModuleType = "Strand";
			sModuleTypeValue = "strand" ;
		}
		else if (modType == c.MODULE_TYPE_SURVEY)
		{
			sModuleType = "Survey";
			sModuleTypeValue = "survey" ;
		}
		else if (modType == c.MODULE_TYPE_DIAGNOSTIC)
		{
			sModuleType = "Self-assessment";
			sModuleTypeValue = "self-assessment" ;
		}
		else
		{
			sModuleType = "Exam";
			sModuleTypeValue = "exam" ;
		}
		// ---------------------------------------------------------------------
	    
	    BeginHtmlForm("post",true,c.sMyIPAddress + "/Default.aspx?insertSection",
				responseBodyArrayList);
	    
	    AppendHtmlHeading("Insert Section into " + sModuleType,
				true,false,2,userHash,responseBodyArrayList);
	    
	    // The title is stripped of HTML, and its hex codes are then turned back into characters
	    // for the second heading.
	    sModuleTitle = StripHtml(sModuleTitle);
	    AppendHtmlHeading((ConvertHtmlHexCodesToChars(
				sModuleTitle,false)),true,true,0,
				userHash,
				responseBodyArrayList);
				
	    
	    AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
  	    
	    sFormWidth = sc.sEmptyString + iFormWidth;
  	    // The table has one row and one cell, and the whole visible form sits in that cell until
  	    // it is closed near the end.
  	    BeginHtmlSizedTable(true,1,0,7,0,sFormWidth,
				sc.sEmptyString,sc.sEmptyString,responseBodyArrayList );
				
	    BeginHtmlTableRow (responseBodyArrayList);
	    
	    BeginHtmlTableCell ( responseBodyArrayList , 
				2 , 2 , sc.sEmptyString, sCol2BG);

	    sMessage = "Type into the field below the title you want this "
				+ "section to have:";
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,sMessage,true,responseBodyArrayList);
	    AppendHtmlField("",1,"Title",null,40,80,
				true,responseBodyArrayList);
	    
	    // Now we begin to customize the inserting by what kind of module it is
		// send out a different weight header message depending
		if (modType == c.MODULE_TYPE_EXAM || modType == c.MODULE_TYPE_STRAND)
		{
			sMessage = "If you want to specify how much this section will count "
					+ "in relation to other";
			AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
			
			sMessage = "sections in the "+ sModuleTypeValue + ", enter the relative weight:";
			AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
			
			AppendHtmlField("Weight",1,"Weight","",4,16,
					true,responseBodyArrayList);
					
		}
		else if (modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC)
		{
			// Surveys and self-assessments get a Weight field fixed at "0" in place of the prompt,
			// so their insertSection post still carries a Weight value; other types get neither.
			AppendHtmlField(null,3,"Weight","0",0,0,false,
					responseBodyArrayList);
		}
	    

	    // ********** Exam pool submission form **********  
		if (modType == c.MODULE_TYPE_EXAM) {
	    	sMessage = "Use the Pool menu to specify the question pool "
		                + "for this section of the exam,";
		}
		else if (modType == c.MODULE_TYPE_STRAND) {
	    	sMessage = "Use the Pool menu to specify the item pool "
		                + "for this section of the strand,";
		}
        else if (modType == c.MODULE_TYPE_SURVEY) {
	    	sMessage = "Use the Pool menu to specify the item pool "
		                + "for this section of the survey,";
		}
		else if (modType == c.MODULE_TYPE_DIAGNOSTIC) {
	    	sMessage = "Use the Pool menu to specify the item pool "
		                + "for this section of the self-assessment,";
		}
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,sMessage,true,
				responseBodyArrayList);

	    
	    // The link puts the four ids after "CreatePool" in the order
	    // ModuleID.Position.EventID.SyllabusID, the layout that displayCreatePoolForm parses, with
	    // each id HTML-encoded.
	    sMessage = "or you may " + "<a href=\"" + c.sMyIPAddress
				+ "/Default.aspx?CreatePool" + HttpUtility.HtmlEncode(sModuleID) + "." 
				+ HttpUtility.HtmlEncode(sPosition) + "."
				+ HttpUtility.HtmlEncode(sEventID) + "."
				+ HttpUtility.HtmlEncode(sSyllabusID) + "\">create a new pool</a> for this "
				+ "section.";
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,sMessage,true,
				responseBodyArrayList);

	    // The filter offers pools owned by the user, by any team-teaching instructor of the
	    // course, or by the course's instructor.
	    String sSearchTest = "(OwnerID = " + iUserID + ") or OwnerID in " 
				+ "(Select InstructorID from TeamTeaching where CourseID = "
				+ iCourse + ") or OwnerID in (Select InstructorID "
				+ "from Courses where CourseID = " + iCourse + ")";
				
	    // This builds the PoolID menu from PoolIndex rows that match sSearchTest.
	    AppendHtmlDropdownMenuFedFromTable("PoolID",1,"PoolIndex","Pool","0",
				"PoolID",sSearchTest,"Pool ","PoolID",": ",
				"Title","","","","","","",
				60,userHash,responseBodyArrayList);
	    
		// ********** Generation Mode Form ********** 
		if (modType == c.MODULE_TYPE_STRAND) {
	    	// Non-exam types get Generation fixed at "1", the same value that the exam's
	    	// Sequential button posts.
	    	AppendHtmlField(null,3,"Generation","1",0,0,false,
				  		responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_SURVEY) {
	    	AppendHtmlField(null,3,"Generation","1",0,0,false,
				  		responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_DIAGNOSTIC) {
	    	AppendHtmlField(null,3,"Generation","1",0,0,false,
				  		responseBodyArrayList);
		}
		else
		{
	    
			    sMessage = "Do you want the questions to be selected from "
					  + "the pool in order sequentially,";
			    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					  userHash,sMessage,true,
					  responseBodyArrayList);
			    
			    sMessage = "or do you want the questions to appear in random order?";
			    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					  userHash,sMessage,true,
					  responseBodyArrayList);
			    // Sequential is checked by default, so an untouched exam form posts Generation
			    // "1".
			    AppendHtmlRadioButton("Generation","1",
					  true,"Sequential",responseBodyArrayList);
			    AppendHtmlRadioButton("Generation","2",
					  false,"Random",responseBodyArrayList);
		}									
	    
	    	    
	    // ********** Competency Mode Form ********** 
		if (modType == c.MODULE_TYPE_STRAND) { 
	    	// Non-exam types get Competency fixed at "1", the same value as the Fixed-length
	    	// choice.
	    	AppendHtmlField(null,3,"Competency","1",0,0,
				  false,responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_SURVEY) { 
	    	AppendHtmlField(null,3,"Competency","1",0,0,
				  false,responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_DIAGNOSTIC) { 
	    	AppendHtmlField(null,3,"Competency","1",0,0,
				  false,responseBodyArrayList);
		}
		else
		{	    
		    sMessage = "Do you want this section to be a fixed length, or "
					+ "would you like to keep asking";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
					
		    sMessage = "questions until the student meets the competency "
					+ "criterion for this section of the " + sModuleTypeValue + "?";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,userHash,
				    sMessage,true,responseBodyArrayList);
		    // Fixed-length is preselected for exams.
		    AppendHtmlRadioButton("Competency","1",true,"Fixed-length",
					  responseBodyArrayList);
		    AppendHtmlRadioButton("Competency","2",false,
					  "Competency-based",responseBodyArrayList);
		}
	    

        // ********** Do you want questions asked or not ********** 
		if (modType == c.MODULE_TYPE_EXAM) {
	    	sMessage = "How many items do you want asked in this section of the exam?";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				   	userHash,sMessage,true,
				   	responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_STRAND) {
	    	sMessage = "How many items do you want presented in this section of the strand?";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				   	userHash,sMessage,true,
				   	responseBodyArrayList);
		}	
		else if (modType == c.MODULE_TYPE_SURVEY) {
	    	sMessage = "How many items do you want presented in this section of the survey?";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				   	userHash,sMessage,true,
				   	responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_DIAGNOSTIC) {
	    	sMessage = "How many items do you want presented in this section of the self-assessment?";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				   	userHash,sMessage,true,
				   	responseBodyArrayList);
		}		
	    
	    // The Length menu appears only for the four named module types.
	    if (modType == c.MODULE_TYPE_EXAM || modType == c.MODULE_TYPE_STRAND
			|| modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC)
	    {
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,"Length",false,
				responseBodyArrayList);
								
	    BeginHtmlDropdownMenu("Length",1,
				responseBodyArrayList);
	    
	    // The loop builds 501 options, 0 to 500; 0 means all items, so i = 0 shows "Present all
	    // items" and i = 1 shows "Present 1 item".
	    for ( int i = 0 ; i <= 500 ; i++ ) {
		
		iSetting = i;
		
		if ( iSetting == 0 ) {
			if (modType == c.MODULE_TYPE_EXAM)
		    	sMessage = "Ask all items";
			else
		    	sMessage = "Present all items";
		}
		else if (modType == c.MODULE_TYPE_EXAM)
		    sMessage = "Ask " + iSetting.ToString() + " item";
		else
		    sMessage = "Present " + iSetting.ToString() + " item";
		
		// The plural "s" is added only above 1, so 0 ("all items") and 1 keep their wording and 2
		// becomes "Ask 2 items".
		if ( iSetting > 1 )
		    sMessage = sMessage + "s";
		
		AppendHtmlDropdownMenu(iSetting.ToString(),sMessage,
				false,
				responseBodyArrayList);
	    
	    }
	    
	    ConcludeHtmlDropdownMenu(responseBodyArrayList);
	    }
	    

	    // ********** How many do you prefer to be presented ********** 
		if (modType == c.MODULE_TYPE_EXAM || modType == c.MODULE_TYPE_STRAND) {
	    	// This message is printed by the block below. Surveys and self-assessments instead get
	    	// Criterion fixed at "0", the value the menu labels "None".
	    	sMessage = "If the student must achieve a certain score "
					+ "to pass this section, specify the percentage:";
		}
		else if (modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) {
			AppendHtmlField(null,3,"Criterion","0",0,0,false,
				  responseBodyArrayList);
		}
	    if ( modType == c.MODULE_TYPE_EXAM || modType == c.MODULE_TYPE_STRAND )
	    {			
			AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
			
			AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,"Criterion percentage",false,
					responseBodyArrayList);
										
			BeginHtmlDropdownMenu("Criterion",1,
					responseBodyArrayList);
			
			// The menu has 101 entries, 0 to 100 percent, and 0 is labelled "None" while posting
			// "0".
			for ( int i = 0 ; i <= 100 ; i++ ) 
			{
				iSetting = i;
				
				sMessage = iSetting.ToString();
				
				if ( iSetting == 0 )
					sMessage = "None";
				
				AppendHtmlDropdownMenu(iSetting.ToString(),sMessage,
						false,
						responseBodyArrayList);
			}
			
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}


	    // ********** Origin Mode of presenting the questions ********** 
	    
		if (modType == c.MODULE_TYPE_STRAND || modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) 
		{
			// Non-exam types get a single prompt line, which is printed after this if-else.
			sMessage = "Which item in the pool should begin this section?";
		}
		else
		{
			// Exams get a two-line prompt: the first line is printed here and the second is left
			// in sMessage for the shared call below.
			sMessage = "If the questions are being presented sequentially, "
						+ "which question";
			AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
			    
			sMessage = "in the specified item pool should be asked first?";
		}
	    
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				    userHash,sMessage,true,
				    responseBodyArrayList);

	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,"Origin",false,
				responseBodyArrayList);
								
	    BeginHtmlDropdownMenu("Origin",1,
				responseBodyArrayList);
	    
	    // Origin starts at 1, not 0, giving 500 choices that number pool items from 1.
	    for ( int i = 1 ; i <= 500 ; i++ ) {
		
		iSetting = i;
				
		AppendHtmlDropdownMenu(iSetting.ToString(),
				iSetting.ToString(),false,
				responseBodyArrayList);
	    
	    }
	    
	    ConcludeHtmlDropdownMenu(responseBodyArrayList);
	    

	    // ********** Mode of scoring ********** 
	    
		if (modType == c.MODULE_TYPE_STRAND || modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) 
		{
			// Non-exam types get Scoring fixed at "3", the value the exam menu labels "At the end
			// of the" module.
			AppendHtmlField(null,3,"Scoring","3",0,0,false,responseBodyArrayList);
		}
		else
		{
		    sMessage = "When will students be permitted to see their scores?";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
		    
		    BeginHtmlDropdownMenu("Scoring",1,
					responseBodyArrayList);
		
		    AppendHtmlDropdownMenu("1","After each item",
					false,responseBodyArrayList);
		
			// "At the end of the section" is the preselected scoring choice for exams.
			AppendHtmlDropdownMenu("2","At the end of the section",
					true,responseBodyArrayList);
		
			AppendHtmlDropdownMenu("3","At the end of the " + sModuleTypeValue,
					false,responseBodyArrayList);
		
			AppendHtmlDropdownMenu("4","Never show scores or weights",
					false,responseBodyArrayList);
		
		    ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}

		
	    // ********** Mode of feedback ********** 

		if (modType == c.MODULE_TYPE_STRAND || modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) {
			
			// Non-exam types get FeedbackMode fixed at "1", the value the exam menu labels "After
			// each item".
			AppendHtmlField(null,3,"FeedbackMode","1",0,0,false,responseBodyArrayList);
		}
		else 
		{
			sMessage = "When do you want feedback given in this section of the " + sModuleTypeValue + "?";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
		    
		    BeginHtmlDropdownMenu("FeedbackMode",1,
					responseBodyArrayList);
		
		    // "After each item" is the preselected feedback choice.
		    AppendHtmlDropdownMenu("1","After each item",
					true,responseBodyArrayList);
		
		    AppendHtmlDropdownMenu("2","At the end of the section",
					false,responseBodyArrayList);
		
		    AppendHtmlDropdownMenu("3","At the end of the " + sModuleTypeValue,
					false,responseBodyArrayList);
		
		    AppendHtmlDropdownMenu("4","Never",
					false,responseBodyArrayList);
		
		    ConcludeHtmlDropdownMenu(responseBodyArrayList);
						
		}

	    
	    // ********** Time limit	********** 
	    
		if (modType == c.MODULE_TYPE_EXAM || modType == c.MODULE_TYPE_STRAND) {
		
		    sMessage = "If you want this section of the " + sModuleTypeValue 
					+ " to have a time limit,";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,sMessage,true,
					responseBodyArrayList);
		
		    sMessage = "use the following menus to say how long:";
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,userHash,
				    sMessage,true,responseBodyArrayList);
		    
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,"Hours",false,
					responseBodyArrayList);
										
		    BeginHtmlDropdownMenu("Hours",1,
					responseBodyArrayList);
		
		    // Hours run from 0 to 100, and minutes and seconds from 0 to 59, so the longest limit
		    // that can be chosen is 100:59:59.
		    for ( int i = 0 ; i <= 100 ; i++ ) {
			
			iSetting = i;
					
			AppendHtmlDropdownMenu(iSetting.ToString(),
					iSetting.ToString(),false,
					responseBodyArrayList);
		    }
		    
		    ConcludeHtmlDropdownMenu(responseBodyArrayList);
		    
		    
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,"Minutes",false,
					responseBodyArrayList);
										
		    BeginHtmlDropdownMenu("Minutes",1,
					responseBodyArrayList);
		
		    // The minutes menu offers 60 entries, 0 through 59.
		    for ( int i = 0 ; i <= 59 ; i++ ) {
			
			iSetting = i;
					
			AppendHtmlDropdownMenu(iSetting.ToString(),
					iSetting.ToString(),false,
					responseBodyArrayList);
		    }
		    
		    ConcludeHtmlDropdownMenu(responseBodyArrayList);
		    
		    
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,"Seconds",false,
					responseBodyArrayList);
										
		    BeginHtmlDropdownMenu("Seconds",1,
					responseBodyArrayList);
		    
		    // The seconds menu offers 60 entries, 0 through 59.
		    for ( int i = 0 ; i <= 59 ; i++ ) {
			
			iSetting = i;
					
			AppendHtmlDropdownMenu(iSetting.ToString(),
					iSetting.ToString(),false,
					responseBodyArrayList);
		    }
		    
		    ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) {
			// Surveys and self-assessments post all three time fields as "0", matching the first
			// option of each exam menu.
			AppendHtmlField(null,3,"Hours","0",0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"Minutes","0",0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"Seconds","0",0,0,false,responseBodyArrayList);
		}

	    // --------skipping------ 
		AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,
					"Are students allowed to skip questions in this section of the "
					+ sModuleTypeValue + "?",true,
					responseBodyArrayList);
		// The skipping question is shown to every module type, with No preselected.
		AppendHtmlRadioButton("Skipping","1",false,"Yes",responseBodyArrayList);
		AppendHtmlRadioButton("Skipping","0",true,"No",responseBodyArrayList);

	    // --------Changing------  
		if (modType == c.MODULE_TYPE_STRAND || modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) 
		{ 
	    	// Non-exam types get Changing fixed at "0", the same value as the No button.
	    	AppendHtmlField(null,3,"Changing","0",0,0,false,
				  responseBodyArrayList);
		}
		else 
		{
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,
					"If students are not being told their scores until the end "
					+ "of the section or exam,",
					true,responseBodyArrayList);
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,
					"may students change their answers to the test questions "
					+ "prior to being graded?",
					true,responseBodyArrayList);
	
		// iSetting is reused here to produce the values "1" for Yes and "0" for No.
		iSetting = 1;
		AppendHtmlRadioButton("Changing",iSetting.ToString(),false,
				      "Yes",responseBodyArrayList);
					  
		iSetting = 0;
		AppendHtmlRadioButton("Changing",iSetting.ToString(),true,
				      "No",responseBodyArrayList);
		}

	    // --------Run-on text------  
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,
				"You may supply an optional block of text that will "
				+ "appear at the <b>beginning</b>",
				true,responseBodyArrayList);
	    
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,
				"of this section of the " + sModuleTypeValue + ".  "
				+ "The text may contain HTML codes.",
				true,responseBodyArrayList);
	    
	    // This text area posts its content under the name Foreward and starts empty.
	    AppendHtmlTextArea("Foreward",4,70,null,
				true,false,userHash,responseBodyArrayList);
	    
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,
				"You may supply an optional block of text that will "
				+ "appear at the <b>end</b>",
				true,responseBodyArrayList);
	    
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				userHash,
				"of this section of the " + sModuleTypeValue + ".  "
				+ "The text may contain HTML codes.",
				true,responseBodyArrayList);
	    
	    // This text area posts its content under the name Afterward and also starts empty.
	    AppendHtmlTextArea("Afterward",4,70,null,
				true,false,userHash,responseBodyArrayList);

		if (modType == c.MODULE_TYPE_EXAM || modType == c.MODULE_TYPE_STRAND) {
		    // --------Failed Link------  
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,
					"If the student <b>fails</b> this section of the " + sModuleTypeValue + ", you may",
					true,responseBodyArrayList);
		    
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,
					"supply a link to a Web resource that will appear at the "
					+ "end of the section:",
					true,responseBodyArrayList);
		
		    AppendHtmlTextArea("FailedLink",2,70,"http://",
					true,false,userHash,
					responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) {
			AppendHtmlField(null,3,"FailedLink","http://",0,0,false,responseBodyArrayList);
		}

		if (modType == c.MODULE_TYPE_EXAM || modType == c.MODULE_TYPE_STRAND) {
		    // --------Passed Link------  
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,
					"If the student <b>passes</b> this section of the " + sModuleTypeValue + ", you may",
					true,responseBodyArrayList);
		    
		    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
					userHash,
					"supply a link to a Web resource that will appear at the "
					+ "end of the section:",
					true,responseBodyArrayList);
		
		    AppendHtmlTextArea("PassedLink",2,70,"http://",
					true,false,userHash,
					responseBodyArrayList);
		}
		else if (modType == c.MODULE_TYPE_SURVEY || modType == c.MODULE_TYPE_DIAGNOSTIC) {
			AppendHtmlField(null,3,"PassedLink","http://",0,0,false,responseBodyArrayList);
		}
	    // -------------------  
	    
	    sMessage = "Click the Insert button when you are ready";
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				    userHash,sMessage,true,responseBodyArrayList);
					
	    sMessage = "to insert this new section into the " + sModuleTypeValue + ".";
	    
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,
				   userHash,sMessage,true,responseBodyArrayList);

   	    // The submit button posts the whole form to the insertSection URL set by BeginHtmlForm.
   	    AppendHtmlSubmitButton("Insert",false,responseBodyArrayList);
	    
	    // The editor link orders the ids as EventID.ModuleID.SyllabusID, which differs from the
	    // CreatePool link order.
	    sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditModule>"
					+ HttpUtility.HtmlEncode(sEventID) + "." 
					+ HttpUtility.HtmlEncode(sModuleID) + "."
					+ HttpUtility.HtmlEncode(sSyllabusID) 
					+ "\">Return to the " + sModuleTypeValue + " editor</a>";
					
 	    AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,userHash,sMessage,
			  true,responseBodyArrayList);
	    
	    ConcludeHtmlTableCell(responseBodyArrayList);
	
	    ConcludeHtmlTableRow(responseBodyArrayList);
	    
	    // Closing the table before the hidden fields still leaves them inside the form, which
	    // ConcludeHtmlForm closes afterwards.
	    ConcludeHtmlTable(responseBodyArrayList,true);

	    // The four hidden ids carry the parsed command through the insertSection post, and each is
	    // HTML-encoded.
	    AppendHtmlField(null,3,"ModuleID",HttpUtility.HtmlEncode(sModuleID),0,0,true,
			    responseBodyArrayList);
	    
	    AppendHtmlField(null,3,"Position",HttpUtility.HtmlEncode(sPosition),0,0,true,
			  responseBodyArrayList);
	    
	    AppendHtmlField(null,3,"EventID",HttpUtility.HtmlEncode(sEventID),0,0,true,
			    responseBodyArrayList);
	    
	    AppendHtmlField(null,3,"SyllabusID",HttpUtility.HtmlEncode(sSyllabusID),0,0,true,
			    responseBodyArrayList);
	    
	    ConcludeHtmlForm(true,responseBodyArrayList);

	    // The navigation options are appended after the form, outside it.
	    AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,
			      c.bCenteringDueToSidebar,responseBodyArrayList);	
  	    }
	//----------------------------------------------------------------------------
	
	public void displayCreatePoolForm ( 
					Hashtable userHash, 
					ArrayList responseBodyArrayList )
	{
	    /* First, get the position of the event in the syllabus. */
	    
	    String sCommand = (String)userHash["Command"];
	    
	    // The offset is 10 here because the link built in displayInsertSectionForm puts the
	    // 10-character "CreatePool" before the ids; the dot walk is the same and throws the same
	    // way on missing dots.
	    int iDotPosition = sCommand.IndexOf(".");
	    String sModuleID = c.sEmptyString + sCommand.Substring(10,
					    iDotPosition-10);
	    
	    int iPreviousDotPosition = iDotPosition;
	    
	    iDotPosition = sCommand.IndexOf(".",iPreviousDotPosition+1);
	    String sPosition = c.sEmptyString + sCommand.Substring(iPreviousDotPosition+1,
					iDotPosition-(iPreviousDotPosition+1));
	
	    iPreviousDotPosition = iDotPosition;
	
	    iDotPosition = sCommand.IndexOf(".",iPreviousDotPosition+1);
	    String sEventID = c.sEmptyString + sCommand.Substring(iPreviousDotPosition+1,
					iDotPosition-(iPreviousDotPosition+1));	
					
	    String sSyllabusID = c.sEmptyString + sCommand.Substring(iDotPosition+1);
	    
	    /* Next, get the user level settings. */
	    
	    Syllabus syllabus = new Syllabus ();
	    // This uses the same edit-rights gate as the insert form, and nothing more is rendered if
	    // it fails.
	    if ( ! syllabus.doesUserHaveRightToEditCurrentSyllabus ( 
		userHash,responseBodyArrayList ) )
	        return;

	    // As in the insert form, a non-empty non-integer setting throws FormatException here.
	    String sSetting = (String) userHash["ColBorder"];
	    if ( sSetting != null && sSetting.CompareTo(c.sEmptyString) != 0 )
		Convert.ToInt32(sSetting);
				    
	    sSetting = (String) userHash["ColCellSpacing"];
	    if ( sSetting != null && sSetting.CompareTo(c.sEmptyString) != 0 )
		Convert.ToInt32(sSetting);
				    
	    sSetting = (String) userHash["ColCellPadding"];
	    if ( sSetting != null && sSetting.CompareTo(c.sEmptyString) != 0 )
		Convert.ToInt32(sSetting);
				    
	    sSetting = (String) userHash["Col1BG"];
	    sSetting = (String) userHash["Col2BG"];
	    sSetting = (String) userHash["Col1TextColor"];
	    sSetting = (String) userHash["Col2TextColor"];
	    sSetting = (String) userHash["WeightIcon"];
	    sSetting = (String) userHash["DeadlineIcon"];
	    sSetting = (String) userHash["ExamIcon"];
	    sSetting = (String) userHash["DiagnosticIcon"];
	    sSetting = (String) userHash["ExpositoryIcon"];

	    /* Display the heading information for the search form. */
  	  
	    BeginHtmlForm("post",true,
			  c.sMyIPAddress + "/Default.aspx?createPool",responseBodyArrayList);
	    
	    AppendHtmlHeading("Create a Question Pool",true,false,2,userHash,
			  responseBodyArrayList);
  	    
  	    // The field frame wraps the prompts, title field, button and links until it is closed
  	    // below.
  	    BeginHtmlGenericFieldFrame(true,c.sEmptyString,7,userHash,
			       responseBodyArrayList);
  	   
	    
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,userHash,
			   "Type the title you want the new question pool to have,",
			   true,responseBodyArrayList);
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,userHash,
			   "then click the Create button to create the pool.",
			   true,responseBodyArrayList);
	    
	    AppendHtmlField("",1,"Title",null,40,80,
			    true,responseBodyArrayList);

		AppendHtmlTransparentSpacer(7,userHash,responseBodyArrayList);

  	    AppendHtmlSubmitButton("Create",false,responseBodyArrayList);
	    
		AppendHtmlTransparentSpacer(7,userHash,responseBodyArrayList);

	    // The link label comes from GetUpperCaseTypeOfModule, and the id order matches the insert
	    // form's editor link.
	    String sMessage = "<a href=\"" + c.sMyIPAddress 
				+ "/Default.aspx?EditModule>"
				+ HttpUtility.HtmlEncode(sEventID) + "." 
				+ HttpUtility.HtmlEncode(sModuleID) + "."
				+ HttpUtility.HtmlEncode(sSyllabusID) 
				+ "\">Return to the "
				+ GetUpperCaseTypeOfModule(
				    sModuleID,userHash,responseBodyArrayList)
				+ "</a>";
	    
	    if ( sSyllabusID != null ) {
				
		// A non-numeric SyllabusID or EventID makes Convert.ToInt32 throw FormatException.
		int iSyllabusID = System.Convert.ToInt32(sSyllabusID);
		int iEventID = System.Convert.ToInt32(sEventID);
		int iThisSyllabusPosition = WhatSyllabusPositionIsThisEventID(
				   iSyllabusID,iEventID,userHash,
				   responseBodyArrayList);
		
		// Two guarded decrements lower the position by up to 2 but never below 0: 5 becomes 3, 1
		// becomes 0, and 0 stays 0.
		if ( iThisSyllabusPosition > 0 )
		    iThisSyllabusPosition--;
		
		if ( iThisSyllabusPosition > 0 )
		    iThisSyllabusPosition--;
				
		// The syllabus link is added after a " | " separator and opens the syllabus editor at the
		// adjusted position.
		sMessage = sMessage + " | <a href=\""
				    + c.sMyIPAddress + "/Default.aspx?EditSyllabus:"
				    + iThisSyllabusPosition
				    + "\">Return to the Syllabus</a>";
		
	    }
	    AppendHtmlText(sc.sEmptyString,c.SCREENTEXTCOLOR,userHash,sMessage,
			  true,responseBodyArrayList);
	    
	    ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  );

	    // These hidden fields are what createPool reads back as ModuleID, Position, EventID and
	    // SyllabusID.
	    AppendHtmlField(null,3,"ModuleID",HttpUtility.HtmlEncode(sModuleID),0,0,true,
			    responseBodyArrayList);
	    
	    AppendHtmlField(null,3,"Position",HttpUtility.HtmlEncode(sPosition),0,0,true,
			    responseBodyArrayList);
	    
	    AppendHtmlField(null,3,"EventID",HttpUtility.HtmlEncode(sEventID),0,0,true,
			    responseBodyArrayList);
	    
	    AppendHtmlField(null,3,"SyllabusID",HttpUtility.HtmlEncode(sSyllabusID),0,0,true,
			    responseBodyArrayList);
	    
	    ConcludeHtmlForm(true,responseBodyArrayList);
  	    
	    AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,
			      c.bCenteringDueToSidebar,responseBodyArrayList);	
	}
	//----------------------------------------------------------------------------
	
	public void createPool(Hashtable userHash,ArrayList responseBodyArrayList)
	{
	    // The cast throws if ID is missing from userHash or is not a boxed int.
	    int iUserID = (int)userHash["ID"];
	   
	    // The HttpRequest indexer searches the query string, form, cookies and server variables,
	    // and returns null when none has the key.
	    HttpRequest request = (HttpRequest) userHash["HttpRequest"];
	    
	    String sTitle = request["Title"];
	    String sModuleID = request["ModuleID"];
	    String sPosition = request["Position"];
	    String sEventID = request["EventID"];
	    String sSyllabusID = request["SyllabusID"];
	    
	    // Only Title is validated; a missing or empty title shows feedback and returns before any
	    // id is reserved or row inserted.
	    if ( sTitle == null || sTitle.CompareTo(sc.sEmptyString) == 0 ) {
		AppendHtmlTotalFeedbackMessage("Create a Pool",
			"A field was left blank on the pool creation form.",
			"The pool cannot be created.",
			"","",
			userHash,responseBodyArrayList);
		return;
	    }
	    
	    long lCreatedDate = 0;
	    
	    JavaDate javaDate = new JavaDate();
	    // The timestamp is stored in the row as a string.
	    lCreatedDate = javaDate.getTime();
	    
	    // GetIdentityForColumnInTable supplies the new pool id. A result of 0 ends the method
	    // without any message appended here.
	    int iPoolIndex = GetIdentityForColumnInTable("PoolIndex","PoolID",
				    userHash,responseBodyArrayList);
	    if ( iPoolIndex == 0 )
	    	return;
	    
	    // The conversion runs before the length check, so the cap applies to the converted text.
	    String sHtmlTitle = ConvertCriticalCharsToHtmlHexCodes(
				sTitle);
	    
	    // For example, a converted title of 300 characters keeps its first 252; titles of 252
	    // characters or fewer are unchanged.
	    if ( sHtmlTitle.Length > 251 )
			sHtmlTitle = sHtmlTitle.Substring(0,252);
	    
	    // The values go in by column position: pool id, owner user id, created timestamp, and
	    // title, with the last two in single quotes.
	    String sSQL = "insert into PoolIndex values (" + iPoolIndex + ", " + iUserID + ", '"
		    + lCreatedDate.ToString() + "', '" 
		    + ConvertCriticalCharsToHtmlHexCodes(sHtmlTitle.ToString()) + "')";
	    // A result of 0 is treated as failure and shows the error feedback; otherwise control
	    // continues to the pool editor.
	    int iResult = SubmitSQLExecuteNonQuery(sSQL,
				    userHash);
	    if ( iResult == 0 )
	    {
			AppendHtmlTotalFeedbackMessage("Pool Not Created",
				    "An error has occurred.",
				    "The pool was not created.",
				    "","",
				    userHash,responseBodyArrayList);
			return;
	    }
	    		
	    /* Send the user to the module editor so that he can insert the items. */
	    
	    String sIndexID = c.sEmptyString + iPoolIndex;
	    
	    // The new pool id, "0" and the four context ids are passed unchanged to editPool, which
	    // renders the next page.
	    editPool ( sIndexID, "0" , sModuleID, sPosition,
			 sEventID, sSyllabusID , userHash, 
			responseBodyArrayList );
	}
    }
}
