/*
 * Routes the items area's commands to one of four handler classes through a single if/else chain.
 * The chain mixes exact comparisons with StartsWith prefix tests, and it is reached after the
 * system, course and syllabus areas have passed on a command. It assumes the command is its own
 * and clears bHandled when nothing matches. It also clears bHandled when an EditModule> or
 * EditItem> command has too few dot-separated fields, so the records, affinity and import/export
 * areas try the command next. Those two branches parse values out of the command text itself, and
 * two others read fields from the HttpRequest held in the hash under "HttpRequest".
 */
using System;
using System.Collections;
using System.Web;

namespace Serf
{
	//<summary>
	//The items area's commands: test items and their elements, pools, modules (exams, strands, surveys,
	//self-assessments) and their sections, diagnoses, taking and reviewing modules, item analysis and
	//data sources (classes Item, Exam, ItemAnalysis and DataSources).
	//</summary>
	public partial class Utility
	{
		/// <summary>
		/// Because prefix tests are mixed with exact ones, order matters where one name begins
		/// another. EditPoolAtItem and EditPoolItem are tested before EditPool, which would
		/// otherwise catch both. The exact "MoveSection" is tested before
		/// StartsWith("MoveSection"), which takes MoveSection&lt;ModuleID&gt;... links.
		/// ConcludeReviewSection2 is caught by the ConcludeReviewSection prefix. The wide "Area"
		/// and "Slider" prefixes catch any command beginning with those words that no earlier test
		/// took.
		/// </summary>
		partial void DispatchItemCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			// The three handlers are built on every call whatever the command; ItemAnalysis is
			// built only in its own branch.
			Item item = new Item();
			Exam exam = new Exam();
			DataSources dataSources = new DataSources();
			// Cast from the hash entry without a check; it is read only by the insertPoolItem and
			// UpdateDatabaseViewer branches, where a field the request lacks comes back from the
			// indexer as null.
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// Set before matching; it turns false in the final else, or in the EditModule> and
			// EditItem> branches when their fields are too few. In the module launch and review
			// branches, reviewModule receives the whole command text but beginModule does not.
			// reviewSurvey alone passes MODULE_GIVE_PRINT_OPTION where the other reviews pass 0.
			bHandled = true;
			// taking and reviewing modules: <keyword><launch mode>.<ModuleID>.<EventID>.<SyllabusID>
			if (sCommand.StartsWith("takeExam")) exam.beginModule(c.MODULE_TYPE_EXAM, "-1", userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("beginStrand")) exam.beginModule(c.MODULE_TYPE_STRAND, "-1", userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("takeSurvey")) exam.beginModule(c.MODULE_TYPE_SURVEY, "-1", userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("beginDiagnostic")) exam.beginModule(c.MODULE_TYPE_DIAGNOSTIC, "-1", userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("reviewExam")) exam.reviewModule(c.MODULE_TYPE_EXAM, 0, sCommand, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("reviewStrand")) exam.reviewModule(c.MODULE_TYPE_STRAND, 0, sCommand, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("reviewSurvey")) exam.reviewModule(c.MODULE_TYPE_SURVEY, c.MODULE_GIVE_PRINT_OPTION, sCommand, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("reviewDiagnostic")) exam.reviewModule(c.MODULE_TYPE_DIAGNOSTIC, 0, sCommand, userHash, responseBodyArrayList);
			else if (sCommand == "AskNextItem") exam.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
			else if (sCommand == "BeginNextSection") exam.beginNextSection(userHash, responseBodyArrayList);
			else if (sCommand == "ChangeAnswers") exam.changeAnswers(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ConcludeReviewSection")) exam.concludeReviewSection(userHash, responseBodyArrayList); // and ConcludeReviewSection2, the same page's second button
			else if (sCommand == "CommentOnExamQuestion") exam.commentOnExamQuestion(userHash, responseBodyArrayList);
			else if (sCommand == "ModuleComment") exam.moduleComment(userHash, responseBodyArrayList);
			else if (sCommand == "ReturnFromCommentsToEndModule") exam.returnFromCommentsToEndModule(userHash, responseBodyArrayList);
			else if (sCommand == "ReturnFromModuleToSyllabus") exam.returnFromModuleToSyllabus(null, userHash, responseBodyArrayList);
			else if (sCommand == "ExamBreakout") exam.examBreakout(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ResumeModule")) exam.resumeModule(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("CancelModule")) exam.cancelModuleRerouteCommand(userHash, responseBodyArrayList); // CancelModule/<command>
			else if (sCommand == "Judge") item.judge(userHash, responseBodyArrayList);
			else if (sCommand == "ChangeSurveyAnswer") item.changeSurveyAnswer(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ChangeSurveySlider")) item.changeSurveySlider(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("Slider")) item.slider(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("Area")) item.area(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("StrandNext")) item.strandNext(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("StrandBack")) item.strandBack(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ReturnFromExternalItem")) item.returnFromExternalItem(userHash, responseBodyArrayList);
			// creating modules, and putting items and modules on the syllabus
			else if (sCommand == "CreateExam") exam.displayCreateExamForm(userHash, responseBodyArrayList);
			else if (sCommand == "createExam") exam.createExam(userHash, responseBodyArrayList);
			else if (sCommand == "CreateStrand") exam.displayCreateStrandForm(userHash, responseBodyArrayList);
			else if (sCommand == "createStrand") exam.createStrand(userHash, responseBodyArrayList);
			else if (sCommand == "CreateSurvey") exam.displayCreateSurveyForm(userHash, responseBodyArrayList);
			else if (sCommand == "createSurvey") exam.createSurvey(userHash, responseBodyArrayList);
			else if (sCommand == "CreateDiagnostic") exam.displayCreateDiagnosticForm(userHash, responseBodyArrayList);
			else if (sCommand == "createDiagnostic") exam.createDiagnostic(userHash, responseBodyArrayList);
			else if (sCommand == "insertItem") item.insertItem(userHash, responseBodyArrayList);
			else if (sCommand == "insertExam") item.insertExam(userHash, responseBodyArrayList);
			else if (sCommand == "insertStrand") item.insertStrand(userHash, responseBodyArrayList);
			else if (sCommand == "insertSurvey") item.insertSurvey(userHash, responseBodyArrayList);
			else if (sCommand == "insertDiagnostic") item.insertDiagnostic(userHash, responseBodyArrayList);
			// editing modules and their sections: EditModule><EventID>.<ModuleID>.<SyllabusID>
			else if (sCommand.StartsWith("EditModule>"))
			{
				// 11 is the length of "EditModule>", so the rest is split on dots and read as
				// EventID, ModuleID and SyllabusID. For example, "EditModule>5.12.3" gives
				// ["5","12","3"] and calls editModule("5","12","3", ...). Fields past the third
				// are ignored, and "EditModule>.." still yields three empty strings, which pass
				// the check below.
				string[] f = sCommand.Substring(11).Split('.');
				// With fewer than three fields, as in "EditModule>5.12", nothing is written and
				// bHandled goes false. The dispatcher then offers the command to the records,
				// affinity and import/export areas and, if none claims it, returns false.
				if (f.Length < 3) bHandled = false;
				else item.editModule(f[0], f[1], f[2], userHash, responseBodyArrayList);
			}
			else if (sCommand == "editModule") item.editModuleNotFromSyllabus(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("changeModuleSection")) item.changeModuleSection(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("InsertSection")) item.displayInsertSectionForm(userHash, responseBodyArrayList);
			else if (sCommand == "insertSection") item.insertSection(userHash, responseBodyArrayList);
			else if (sCommand == "MoveSection") item.moveSection(userHash, responseBodyArrayList); // the form of MoveSection<ModuleID>...
			else if (sCommand.StartsWith("MoveSection")) item.displayMoveSectionForm(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteSection")) item.deleteSection(userHash, responseBodyArrayList);
			// the module editor's Delete links: Delete<kind>>&DeleteModuleID=<ModuleID>&ReturnToModuleID=<ModuleID>&EventID=<EventID>&SyllabusID=<SyllabusID>
			else if (sCommand.StartsWith("DeleteExam>")) item.deleteModule(c.MODULE_TYPE_EXAM, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteStrand>")) item.deleteModule(c.MODULE_TYPE_STRAND, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteSurvey>")) item.deleteModule(c.MODULE_TYPE_SURVEY, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteDiagnostic>")) item.deleteModule(c.MODULE_TYPE_DIAGNOSTIC, userHash, responseBodyArrayList);
			// pools
			else if (sCommand.StartsWith("CreatePool")) item.displayCreatePoolForm(userHash, responseBodyArrayList);
			else if (sCommand == "createPool") item.createPool(userHash, responseBodyArrayList);
			else if (sCommand == "changePoolTitle") item.changePoolTitle(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("EditPoolAtItem")) item.editPoolStartingAtAnItem(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("EditPoolItem")) item.editPoolItem(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("EditPool")) item.displayEditPoolForm(userHash, responseBodyArrayList); // EditPool<ModuleID>...: choose the pool
			else if (sCommand == "editPool") item.editPoolViaForm(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("InsertPoolItem")) item.displayInsertPoolItemForm(userHash, responseBodyArrayList);
			else if (sCommand == "insertPoolItem") // the form of InsertPoolItem: an existing item into the pool after PoolPos
			{
				// insertItemIntoPool returns a bool, and only when it is true does editPool run
				// with the same PoolID, PoolPos, ModuleID, Position, EventID and SyllabusID,
				// reopening the pool editor at the insert position. When it is false nothing more
				// is written here, so the response is whatever insertItemIntoPool left in the
				// list. Each field goes through as the string the indexer gives, null when absent.
				if (item.insertItemIntoPool(request["ItemID"], request["Weight"], request["Minutes"], request["Seconds"], request["CommentBox"], request["PoolPos"],
					request["PoolID"], request["ModuleID"], request["Position"], request["EventID"], request["SyllabusID"], userHash, responseBodyArrayList))
					item.editPool(request["PoolID"], request["PoolPos"], request["ModuleID"], request["Position"], request["EventID"], request["SyllabusID"], userHash, responseBodyArrayList);
			}
			else if (sCommand.StartsWith("MovePoolItem")) item.displayMovePoolItemForm(userHash, responseBodyArrayList);
			else if (sCommand == "movePoolItem") item.movePoolItem(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeletePoolItem")) item.deletePoolItem(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("CreateItem")) item.displayCreateItemForm(userHash, responseBodyArrayList);
			else if (sCommand == "createItemForPool") item.createItemForPool(userHash, responseBodyArrayList);
			// editing items and their elements: EditItem><EventID>.<ItemID>.<SyllabusID>
			else if (sCommand.StartsWith("EditItem>"))
			{
				// 9 is the length of "EditItem>", so "EditItem>5.77.3" splits into ["5","77","3"].
				// That calls editItem with "5" first, "77" second and "3" fourth, with blank
				// strings filling the other five string parameters. As with EditModule>, fields
				// past the third are ignored.
				string[] f = sCommand.Substring(9).Split('.');
				// Too few fields clears bHandled and hands the command on to the later areas,
				// exactly as for a short EditModule> command.
				if (f.Length < 3) bHandled = false;
				else item.editItem(f[0], f[1], "", f[2], "", "", "", "", userHash, responseBodyArrayList);
			}
			else if (sCommand == "ChangeItemEventParms") item.changeItemEventParms(userHash, responseBodyArrayList); // the item editor's Change form
			else if (sCommand.StartsWith("InsertElement")) item.displayInsertElementMenuForm(userHash, responseBodyArrayList);
			else if (sCommand == "CreateElement") item.displaySpecificInsertElementForm(userHash, responseBodyArrayList);
			else if (sCommand == "insertElement") item.insertSpecificElement(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("EditElement")) item.displayEditElementForm(userHash, responseBodyArrayList);
			else if (sCommand == "editElement") item.editElement(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("MoveElement")) item.displayMoveElementForm(userHash, responseBodyArrayList);
			else if (sCommand == "moveElement") item.moveElement(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteElement")) item.deleteElement(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("CopyElement")) item.displayCopyElementForm(userHash, responseBodyArrayList);
			else if (sCommand == "copyElement") item.copyElement(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("PasteElement")) item.pasteElement(userHash, responseBodyArrayList);
			// diagnoses of self-assessments: EditDiagnosis><ModuleID>.<Position>.<EventID>.<SyllabusID>
			else if (sCommand.StartsWith("EditDiagnosis>")) item.displayEditDiagnosisForm(userHash, responseBodyArrayList);
			else if (sCommand == "EditThisDiagnosis") item.displayEditThisDiagnosisForm(userHash, responseBodyArrayList);
			else if (sCommand == "EditDiagnosis") item.editDiagnosis(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteDiagnosis>")) item.displayDeleteDiagnosisForm(userHash, responseBodyArrayList);
			else if (sCommand == "DeleteDiagnosis") item.deleteDiagnosis(userHash, responseBodyArrayList);
			// item analysis: ItemAnalysis1.<EventID>.<Type>.<LinkID>.<CourseID>.<SyllabusID> (gradebook), ItemAnalysis2... (history)
			else if (sCommand.StartsWith("ItemAnalysis")) new ItemAnalysis().processItemAnalysis(userHash, responseBodyArrayList);
			// data sources and the database viewer
			else if (sCommand == "DataSources") dataSources.DisplayDataSourcesMenu(userHash, responseBodyArrayList);
			else if (sCommand == "ListDataSources") dataSources.ListDataSources(userHash, responseBodyArrayList);
			else if (sCommand == "CreateDataSource") dataSources.DisplayCreateDataSourceForm(userHash, responseBodyArrayList);
			else if (sCommand == "createDataSource") dataSources.CreateDataSource(userHash, responseBodyArrayList);
			else if (sCommand == "DeleteDataSource") dataSources.DisplayDeleteDataSourceForm(userHash, responseBodyArrayList);
			else if (sCommand == "deleteDataSource") dataSources.DeleteDataSource(userHash, responseBodyArrayList);
			else if (sCommand == "ReconfigureDataSource") dataSources.DisplayReconfigureDataSourceForm(userHash, responseBodyArrayList);
			else if (sCommand == "reconfigureSpecificDataSource") dataSources.DisplayReconfigureSpecificDataSourceForm(userHash, responseBodyArrayList);
			else if (sCommand == "reconfigureDataSource") dataSources.ReconfigureDataSource(userHash, responseBodyArrayList);
			else if (sCommand == "ProcessSearchForm") dataSources.ProcessSearchForm(userHash, responseBodyArrayList);
			else if (sCommand == "UpdateDatabaseViewer")
			{
				// int.TryParse fails on a null, empty, non-numeric or out-of-range value and then
				// sets iPurpose to 0, which the next line replaces.
				int iPurpose;
				// Any value that does not parse falls back to c.DISPLAYforSYLLABUS: "abc" or a
				// missing field gives that default, while "2" is used as 2.
				if (!int.TryParse(request["Purpose"], out iPurpose)) iPurpose = c.DISPLAYforSYLLABUS;
				// The parsed or default purpose goes to UpdateDatabaseViewer with the hash and
				// list; no range check is made on it here.
				dataSources.UpdateDatabaseViewer(iPurpose, userHash, responseBodyArrayList);
			}
			else bHandled = false;
		}
	}
}
