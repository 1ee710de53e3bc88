/*
 * Creates survey and diagnostic modules, shows diagnosis feedback after a self-assessment attempt,
 * and stores blank results for survey questions left unanswered. createSurvey and createDiagnostic
 * differ only in the item category they pass: each creates a module through Item, then calls
 * editModule with the new ID. appendHtmlDiagnosesFromSelfAssessment loads the course instructors'
 * diagnoses into parallel lists and sums the stored weights for each one. It then appends HTML to
 * responseBodyArrayList for every diagnosis whose total reaches its trigger weight.
 * enterBlankAnswersForUnansweredSurveyQuestions finds the section's pool and records a result for
 * each pool position that has none.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;

namespace Serf
{
	public partial class Exam : Utility
	{
		/// <summary>
		/// Builds a category "3" module titled from the request's Title field, using the syllabus
		/// ID stored in userHash.
		/// </summary>
		public void createSurvey(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int syllabusID = (int)userHash["Syllabus"];
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string title = httpRequest["Title"];
			string itemCategory = "3";
			string backMatter = "0";
			string feedbackMatter = "0";
			
			Item itemClass = new Item();			
			int moduleID = itemClass.createModuleAndRegisterItInModuleIndex(
				title, itemCategory, backMatter, feedbackMatter, 
				userHash, responseBodyArrayList);
			
			// A result of -1 means the module was not created, so editModule is skipped.
			if (moduleID == -1)
				return ;
				
			// editModule takes its IDs as one string; here it holds just the new ID, so module 57
			// becomes "57".
			String strIDList = "" + moduleID;
			string associatedCourseID = "-1";
			
			itemClass.editModule(associatedCourseID, strIDList, syllabusID.ToString(), 
				userHash, responseBodyArrayList);
		}	
		
		/// <summary>
		/// Same steps as createSurvey, except the module is created with item category "4".
		/// </summary>
		public void createDiagnostic(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int syllabusID = (int)userHash["Syllabus"];
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string title = httpRequest["Title"];
			string itemCategory = "4";
			string backMatter = "0";
			string feedbackMatter = "0";
			
			Item itemClass = new Item();			
			int moduleID = itemClass.createModuleAndRegisterItInModuleIndex(
				title, itemCategory, backMatter, feedbackMatter, 
				userHash, responseBodyArrayList);
			
			if (moduleID == -1)
				return ;
				
			String strIDList = "" + moduleID;
			string associatedCourseID = "-1";
			
			itemClass.editModule(associatedCourseID, strIDList, syllabusID.ToString(), 
				userHash, responseBodyArrayList);
		}
		
		/// <summary>
		/// Reads every diagnosis available to the course, totals this attempt's weights for each,
		/// and renders those that were triggered, or a translated message if none were.
		/// </summary>
		public void appendHtmlDiagnosesFromSelfAssessment(int intUserID, int intModuleID, int intModuleTry, 
			int intModuleEventID, int intSyllabusID, int intCourseID, 
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// These lists are parallel: index i in each list refers to the same diagnosis row.
			ArrayList DiagnosisIDArrayList = new ArrayList();
			ArrayList minScoreArrayList = new ArrayList();
			ArrayList showNameArrayList = new ArrayList();
			ArrayList showFeedbackBorderArrayList = new ArrayList();
			ArrayList formatTypeArrayList = new ArrayList();
			ArrayList titleArrayList = new ArrayList();
			ArrayList contentArrayList = new ArrayList();
			ArrayList totalScoreArrayList = new ArrayList();
			
			int DiagnosisID = 0, minScore = 0;
			int showName = 0, showFeedbackBorder = 0;
			int formatType = 0;
			string title = null, content = null;

			// Diagnoses qualify if their owner is a team-teaching instructor of the course or the
			// course's own instructor.
			string sqlString = "Select * from Diagnoses where OwnerID in (Select InstructorID from TeamTeaching where CourseID = " 
				+ intCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + intCourseID + ")";
			string strQuestion = "";

			SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sqlString, true, userHash);
			if (sqlDataReader != null)
			{
				while (sqlDataReader.Read())
				{
					DiagnosisID = (int)sqlDataReader["DiagnosisID"];
					DiagnosisIDArrayList.Add(DiagnosisID);
					
					minScore = (int)sqlDataReader["TriggerWeight"];
					minScoreArrayList.Add(minScore);
					
					// These Int16 columns are widened to int before being stored, so the later
					// (int) unboxing of these list entries succeeds.
					showName = (Int16)sqlDataReader["DisplayTitle"];
					showNameArrayList.Add(showName);

					showFeedbackBorder = (Int16)sqlDataReader["DisplayBorder"];
					showFeedbackBorderArrayList.Add(showFeedbackBorder);
					
					formatType = (Int16)sqlDataReader["Formatting"];
					formatTypeArrayList.Add(formatType);
					
					title = (string)sqlDataReader["Title"];
					if (title != null)
						title = title.Trim();
					else
						title = "";
					titleArrayList.Add(title);
									
					content = (string)sqlDataReader["Feedback"];
					if (content != null)
						content = content.Trim();
					else
						content = "";
					contentArrayList.Add(content);
					
					// Each diagnosis starts with a total of 0, so one with no stored results keeps
					// 0.
					totalScoreArrayList.Add(0);
				}
									
				sqlDataReader.Close();
			}
			
			/******
				Adds up the weights recorded for each diagnosis in this module attempt
			*******/
			
			int DiagnosisIDWhileIterating = 0;
			int scoreWhileIterating = 0;
			int indexIntoArrayLists = -1;
			int totalScoreWhileIterating = -1;
							
			// Results are matched on user, module, retry, event, syllabus and course, so every
			// result row this user stored for that attempt key is summed.
			sqlString = "Select DiagnosisID, Weight from DiagnosticResults where UserID = " + intUserID + 
				" and ModuleID = " + intModuleID + 
				" and Retry = " + intModuleTry + " and EventID = " + intModuleEventID + " and SyllabusID = " + 
				intSyllabusID + " and CourseID = " + intCourseID;
			strQuestion = "";

			sqlDataReader = SubmitSqlExecuteReader(sqlString, true, userHash);
			if (sqlDataReader != null)
			{
				while (sqlDataReader.Read())
				{
					DiagnosisIDWhileIterating = (int)sqlDataReader["DiagnosisID"];
					scoreWhileIterating = (int)sqlDataReader["Weight"];
					
					bool bolRunLoop = false;
					int counterJ = 0;

					// A linear search for the list index with the same DiagnosisID. A result whose
					// ID is not in the list stops the search at Count and adds nothing. Example:
					// IDs [7, 9] and result rows (9,3), (9,2), (7,1) give totals [1, 5].
					while (!bolRunLoop)
					{
						if (counterJ == DiagnosisIDArrayList.Count)
							bolRunLoop = true;
						else
						{
							DiagnosisID = (int)DiagnosisIDArrayList[counterJ];
							if (DiagnosisID == DiagnosisIDWhileIterating)
							{
								totalScoreWhileIterating = (int)totalScoreArrayList[counterJ];
								int sumOfBothScores = totalScoreWhileIterating + scoreWhileIterating;
								totalScoreArrayList[counterJ] = sumOfBothScores;
								bolRunLoop = true;
							}
							else
								counterJ = counterJ + 1;
						}
					}
				}

				sqlDataReader.Close();
			}

			/*******
				This next chunk of code simply outputs feedback
			********/
			string strPadding = (string)userHash["ColCellPadding"];
			// Padding stays 0 when the setting is missing or empty.
			int cellPadding = 0;
			if ((strPadding != null) && (strPadding.CompareTo("") != 0))
				cellPadding = Convert.ToInt32(strPadding);

			int diagnosisChosen = -1;
			string headingColor = (string)userHash["HeadingColor"];
			bool noDiagnosis = true;
			
			for (int counterX = 0; counterX < DiagnosisIDArrayList.Count; counterX++)
			{
				minScore = (int)minScoreArrayList[counterX];
				totalScoreWhileIterating = (int)totalScoreArrayList[counterX];
				// The comparison is inclusive, so a TriggerWeight of 5 fires at a total of exactly
				// 5. A diagnosis with a TriggerWeight of 0 or less fires even with no results.
				if (totalScoreWhileIterating >= minScore)
				{
					noDiagnosis = false;
					
					showName = (int)showNameArrayList[counterX];
					showFeedbackBorder = (int)showFeedbackBorderArrayList[counterX];
					formatType = (int)formatTypeArrayList[counterX];
					title = (string)titleArrayList[counterX];
					content = (string)contentArrayList[counterX];

					if (showName == 1)
					{
						// The '#' is added to the local variable, so later diagnoses see the
						// prefixed value and it is added only once.
						if (!headingColor.StartsWith("#"))
          					headingColor = '#' + headingColor;
						AppendHtmlSizedColoredText(4, headingColor, userHash, 
							ReplaceSerfSpecialCodesInText(title, userHash, responseBodyArrayList), true, responseBodyArrayList);
					}
						
					if (showFeedbackBorder == 1)
					{
						// When the border flag is 1, the feedback is wrapped in a one-cell table
						// 600 wide. The matching close calls run after the text is appended.
						BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "600", "#ffffff", "", responseBodyArrayList);
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					}
					
					// Content starting with the 8-character marker "~~file~~" is loaded through
					// GetSegmentsFromLongStringIntoString using the text after the marker. Other
					// non-empty content has the special codes replaced.
					if (content.StartsWith("~~file~~"))
						strQuestion = GetSegmentsFromLongStringIntoString(
							content.Substring(8),
							true, userHash, responseBodyArrayList);
					else if (content.CompareTo("") != 0)
					{
						strQuestion = content;
						strQuestion = ReplaceSerfSpecialCodesInText(strQuestion, userHash, responseBodyArrayList);
					}
				
					// Formatting 1 runs the text through FormatAsciiForHtmlAppearance. Formatting
					// 2 wraps lines at 68 characters and puts the result in pre tags. Any other
					// value leaves the text as it is.
					if (formatType == 1)
						strQuestion = FormatAsciiForHtmlAppearance(strQuestion, true, true);
					else if (formatType == 2)
					{
						strQuestion = ReformatStringSoLongestLineIsLimitedInLength(68, 
							strQuestion, false, userHash, responseBodyArrayList);
						strQuestion = "<pre>" + strQuestion + "</pre>";
					}
							
					AppendHtmlText("", c.COL2TEXTCOLOR, userHash, strQuestion, false, 
						responseBodyArrayList);
				
					if (showFeedbackBorder == 1)
					{
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						ConcludeHtmlTable(responseBodyArrayList, true);
					}
					
					AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
				}
			}
		
			// Set only when no diagnosis reached its trigger weight, including when the course has
			// no diagnoses at all.
			if (noDiagnosis)
			{
				strQuestion = GetTranslatedOrDefaultText(c.TRANS_ModuleNoDiagnoses, userHash, responseBodyArrayList);

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strQuestion, 
				true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
			}
		}
		
		/// <summary>
		/// For one attempt, records a result for each pool position in the section that has no
		/// entry in ItemResults yet.
		/// </summary>
		public void enterBlankAnswersForUnansweredSurveyQuestions(int intUserID, int intModuleID, int intModuleSection, 
			int intModuleTry, int intModuleRound, int intSyllabusID, int intCourseID, int intModuleEventID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string strSQLquery;
			ArrayList childIDArrayList;
			ArrayList widthArrayList;
			ArrayList positionArrayList;
			ArrayList timeLimitArrayList;
			int index;
			SqlDataReader sqlDataReader;
			
			string strPoolID = "-1";
			
			// Modules sections are looked up one higher than intModuleSection, while ItemResults
			// below uses intModuleSection itself. A section of 0 therefore reads the Modules row
			// with Section 1.
			strSQLquery = "select PoolID from Modules where ModuleID = " + intModuleID + 
					" and Section = " + (intModuleSection + 1);
			object objectID = SubmitSqlExecuteScalar(strSQLquery, userHash);
			// If no pool is found, strPoolID stays "-1". The Pools query then uses -1, and the
			// records written later carry pool -1.
			if (objectID != null)
			{
				int intPoolID = (int)objectID;
				strPoolID = "" + intPoolID;
			}
			
			childIDArrayList = new ArrayList();
			widthArrayList = new ArrayList();
			positionArrayList = new ArrayList();
			timeLimitArrayList = new ArrayList();
			ArrayList commentBoxArrayList = new ArrayList();
				
			strSQLquery = "Select * from Pools where PoolID = " + strPoolID + " order by Position";

			index = 0;
			sqlDataReader = SubmitSqlExecuteReader(strSQLquery, true, userHash);
			if (sqlDataReader != null)
			{
				while (sqlDataReader.Read())
				{
					// index is only a temporary for unboxing each column before it goes into its
					// list.
					index = (int)sqlDataReader["ItemID"];
					childIDArrayList.Add(index);
					index = (int)sqlDataReader["Position"];
					positionArrayList.Add(index);
					index = (int)sqlDataReader["Weight"];
					widthArrayList.Add(index);
					index = (int)sqlDataReader["TimeLimit"];
					timeLimitArrayList.Add(index);
					index = (Int16)sqlDataReader["CommentBox"];
					commentBoxArrayList.Add(index);
				}

				sqlDataReader.Close();
			}

			JavaDate javaDate = new JavaDate();
			// All blank records written by this call share this single timestamp.
			long clockTimeInMilliseconds = javaDate.getTime();

			Item itemClass = new Item();

			for (int counter = 0; counter < childIDArrayList.Count; counter++)
			{
				int ItemID = (int)childIDArrayList[counter];
				int position = (int)positionArrayList[counter];
				
				bool staffidfound = false;

				// The check is keyed on pool position rather than ItemID, and it does not filter
				// on Retry. A stored result from any retry of the same event therefore counts as
				// answered.
				strSQLquery = "Select Result from ItemResults where UserID = " + intUserID + 
					" and ModuleID = " + intModuleID + " and EventID = " + intModuleEventID + 
					" and PoolID = " + strPoolID + " and Position = " + position + 
					" and Section = " + intModuleSection + 
					" and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID;						
					
				objectID = SubmitSqlExecuteScalar(strSQLquery, userHash);
				
				// Any non-null Result counts as answered, whatever its value.
				if (objectID != null)
				{
					staffidfound = true;
				}

				if (!staffidfound)
				{
					int itemCategory = GetItemCategory(ItemID.ToString(), userHash);
					int intItemType = 0;
					// Maps item categories 13–17 and 23 to item types. Any other category keeps
					// type 0.
					if (itemCategory == 13)
						intItemType = 5;
					else if (itemCategory == 14)
						intItemType = 8;
					else if (itemCategory == 15)
						intItemType = 12;
					else if (itemCategory == 16)
						intItemType = 18;
					else if (itemCategory == 17)
						intItemType = 23;
					else if (itemCategory == 23)
						intItemType = 31;
					
					// Writes a new record for the unanswered position, with the pool ID converted
					// back to an int and empty strings for the text values.
					itemClass.recordItemResults(c.NEW_RECORD, c.DISPLAYforSYLLABUS, intUserID, 
						ItemID.ToString(), intItemType, intModuleID, intModuleSection,
						Convert.ToInt32(strPoolID), position, intCourseID, intSyllabusID, intModuleEventID.ToString(), 
						intModuleTry, intModuleRound, "", 100, "", clockTimeInMilliseconds, 
						userHash, responseBodyArrayList);
				}
			}
		}
	}
}
