/*
 * Each item helper hands the pool editor page it ends on to the next. Module therefore builds a
 * pool whose question order is the order of its item arguments, then a one-section module on that
 * pool, then a syllabus entry. A student then starts from the syllabus link through Begin, answers
 * through Answer and Answers, and ends with Finish. These helpers step through intermediate pages
 * by submitting them until a marker text appears. The tests check the feedback, the scores, the
 * gradebook and the module editor's refusals; a score is the share of items answered right, e.g.
 * five of six gives 83.
 */
using static Serf.Tests.ItemPages;

namespace Serf.Tests;

// Exams, surveys, strands and self-assessments built by an instructor through the item, pool and module editors,
// put on the syllabus and taken by a student; the answers scored by each item's rules and recorded.
[Collection("Serf")]
public class ExamsTests(SerfSite site)
{
	// items of each kind the exams ask, each added at the end of a pool: the pool's editor
	static async Task<string> MultipleChoice(HttpClient ina, string pool, string title)
	{
		// The correct answer is added before the distractor, so in the tests answer 1 is the
		// mitochondrion and answer 2 the ribosome.
		string item = await NewItem(ina, pool, title, "Multiple choice question");
		item = await AddElement(ina, item, "Text block", ("Text", "Which organelle makes most of the ATP?"));
		item = await AddElement(ina, item, "Correct answer", ("Text", "The mitochondrion"), ("Feedback", "Right: the mitochondrion."));
		item = await AddElement(ina, item, "Distractor", ("Text", "The ribosome"), ("Feedback", "No: ribosomes make proteins."));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> TrueFalse(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "True/false question");
		item = await AddElement(ina, item, "Text block", ("Text", "The nucleus holds the DNA."));
		// The answer prompt's text True makes True the right answer, and True and False each get
		// their own feedback.
		item = await AddElement(ina, item, "Answer prompt", ("Text", "True"));
		item = await AddElement(ina, item, "True feedback", ("Text", "True: it does."));
		item = await AddElement(ina, item, "False feedback", ("Text", "It does hold it."));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> FillIn(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "Fill-in-the-blank question");
		item = await AddElement(ina, item, "Text block", ("Text", "In DNA, adenine pairs with"));
		item = await AddElement(ina, item, "Question blank", ("Text", "."));
		// thymine is the one listed answer; any other goes to the catch-all feedback, as guanine
		// does in the first exam.
		item = await AddElement(ina, item, "Correct answer", ("Text", "thymine"), ("Feedback", "Correct: A-T."));
		item = await AddElement(ina, item, "Feedback for all other incorrect answers", ("Feedback", "No: adenine pairs with thymine."));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> ShortAnswer(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "Short answer question");
		item = await AddElement(ina, item, "Text block", ("Text", "What is an allele?"));
		item = await AddElement(ina, item, "Answer blank");
		// The word gene must appear anywhere in the answer: Feedback is shown when it does and
		// Wrongback when it doesn't, and the tests show that case is ignored.
		item = await AddElement(ina, item, "Correct phrase required anywhere", ("Text", "gene"), ("Feedback", "Yes, a version of a gene."), ("Wrongback", "Mention the gene."));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> ImageMap(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "Image Map");
		item = await AddElement(ina, item, "Image (for the image map)", ("Text", "cell.gif"), ("Wrongback", "A cell"));
		// The two areas are answered as Area1 for the correct one and Area2 for the distractor.
		item = await AddElement(ina, item, "Correct answer (area", ("Text", "10,10,50,50"), ("Feedback", "That is the nucleus."), ("Wrongback", "nucleus"));
		item = await AddElement(ina, item, "Distractor (area", ("Text", "60,60,90,90"), ("Feedback", "That is a vacuole."), ("Wrongback", "vacuole"));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> Slider(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "Slider question");
		item = await AddElement(ina, item, "Text block", ("Text", "How was the pace?"));
		item = await AddElement(ina, item, "Slider", ("Text", "Too slow"), ("Feedback", "Too fast"));
		// The three notches are answered as Slider1 to Slider3 in order; only the middle one,
		// right, gets Shuffle 1, and in the exams Slider2 is the notch that scores.
		foreach (string notch in new[] { "slow", "right", "fast" })
			item = await AddElement(ina, item, "Notch", ("Shuffle", notch == "right" ? "1" : "2"), ("Feedback", "Noted: " + notch + "."), ("Wrongback", notch));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	// a module of a kind ("Exam", "Survey", "Strand", "Diagnostic") of one section asking the items that `items` add to
	// its pool, on the syllabus under a category (its label on the syllabus's Insert menu) with weight 10
	static async Task Module(HttpClient ina, string kind, string category, string title, params Func<HttpClient, string, string, Task<string>>[] items)
	{
		// pool starts as the new pool's editor and is replaced by the editor page each item helper
		// returns.
		string module = await NewModule(ina, kind, title), pool = await NewPool(ina, module, title + " pool");
		// Questions are titled after the module with their position, e.g. Cells ex1 Q1 to Cells
		// ex1 Q6.
		for (int i = 0; i < items.Length; i++)
			pool = await items[i](ina, pool, title + " Q" + (i + 1));
		// The section draws its questions from the pool named by its title.
		Assert.Contains("Part A", await AddSection(ina, module, "Part A", title + " pool", ("Foreward", "Answer each question."), ("Afterward", "Thanks.")));
		Assert.Contains(title + " on the syllabus", Text(await OnSyllabus(ina, category, title, ("Text", title + " on the syllabus"), ("Weight", "10"))));
	}

	// the student starts a module from the syllabus's link to `command`: the first question
	static async Task<string> Begin(HttpClient stu, string command)
	{
		// Follows the syllabus's link to the command, then submits up to three intermediate pages
		// until one holds a question's Judge form; after three tries it returns whatever page it
		// reached.
		string page = await Get(stu, Link(await Get(stu, "ViewSyllabus"), command));
		for (int i = 0; i < 3 && !page.Contains("Default.aspx?Judge\""); i++)
			page = await Submit(stu, page, null);
		return page;
	}

	// the student answers a question (a field's value, or the link to an area or notch): the feedback and the next page
	static async Task<(string said, string next)> Answer(HttpClient stu, string question, string answer)
	{
		// Area and Slider answers are links on the question page and are followed; any other
		// answer is posted to Judge as the Answer field.
		string said = answer.StartsWith("Area") || answer.StartsWith("Slider") ? await Get(stu, Link(question, answer))
			: await Submit(stu, question, "Judge", ("Answer", answer));
		// An Item Feedback reply is submitted once more to reach the next page; otherwise the
		// reply is itself the next page, as in surveys, where its text holds the next question
		// instead of feedback.
		return (Text(said), said.Contains("Item Feedback") ? await Submit(stu, said, null) : said);
	}

	// the student answers each question in turn, each answer's feedback holding its text: the page after the last
	static async Task<string> Answers(HttpClient stu, string page, params (string answer, string feedback)[] answers)
	{
		foreach (var (answer, feedback) in answers)
		{
			(string said, page) = await Answer(stu, page, answer);
			// The feedback is matched as a substring of the reply's text.
			Assert.Contains(feedback, said);
		}
		return page;
	}

	// the student goes on past the section's end: the module's closing page
	static async Task<string> Finish(HttpClient stu, string page)
	{
		// Up to two submits pass the section's end pages on to the one reading Module End Of.
		for (int i = 0; i < 2 && !page.Contains("Module End Of"); i++)
			page = await Submit(stu, page, null);
		return page;
	}

	[Fact]
	public async Task StudentTakesAnExamScoredByEachItemsRulesAndSeesTheGrade()
	{
		var (ina, stu) = await Course(site, "ex1");
		await Module(ina, "Exam", "Examination", "Cells ex1", MultipleChoice, TrueFalse, FillIn, ShortAnswer, ImageMap, Slider);
		// Only guanine is wrong here, and Slider2 is the notch that scores: 5 of 6 is 83.3%.
		string end = await Answers(stu, await Begin(stu, "takeExam"), ("1", "Right: the mitochondrion."), ("True", "True: it does."),
			("guanine", "No: adenine pairs with thymine."), ("A variant form of a Gene", "Yes, a version of a gene."), ("Area1", "That is the nucleus."),
			("Slider2", "Noted: right."));
		end = await Finish(stu, end);
		Assert.Contains("Score On Exam Is Begin83Module", Text(end)); // five of six right
		await Submit(stu, end, null);
		// Once the closing page is submitted, the student's grades page lists the module at the
		// same 83%.
		Assert.Contains("Cells ex1 83%", Text(await Get(stu, "PersonalGrades")));
	}

	[Fact]
	public async Task WrongAnswersScoreNothingShortAnswersIgnoreCaseAndRetriesAreCounted()
	{
		var (ina, stu) = await Course(site, "ex2");
		await Module(ina, "Exam", "Examination", "Cells ex2", MultipleChoice, TrueFalse, FillIn, ShortAnswer, ImageMap, Slider);
		// Only Thymine and the upper-case short answer are right here: 2 of 6 is 33.3%.
		string end = await Answers(stu, await Begin(stu, "takeExam"), ("2", "No: ribosomes make proteins."), ("False", "It does hold it."),
			("Thymine", "Correct: A-T."), ("ONE FORM OF A GENE", "Yes, a version of a gene."), ("Area2", "That is a vacuole."), ("Slider1", "Noted: slow."));
		end = await Finish(stu, end);
		Assert.Contains("Score On Exam Is Begin33Module", Text(end)); // only the fill-in and the short answer, whatever their capitals
		await Submit(stu, end, null);
		Assert.Contains("Cells ex2 33%", Text(await Get(stu, "PersonalGrades")));

		// no retries by default: a second try is refused until the instructor allows two
		string again = await Get(stu, Link(await Get(stu, "ViewSyllabus"), "takeExam"));
		// Assert.True carries the page's text as its message, so a failure shows where the student
		// landed.
		Assert.True(again.Contains("Module Max Times"), Text(again));
		string menu = await Get(ina, "AuthorModuleMenu");
		// The exam is opened in the editor by picking its ExamID from the module menu's list by
		// title.
		string exam = await Submit(ina, menu, "editModule", ("ExamID", Option(menu, "ExamID", ": Cells ex2")));
		await Submit(ina, exam, "changeModuleSection", ("Mode", "1"), ("Reviewing", "Yes"), ("Retries", "2")); // Mode and Reviewing have no default
		// a section longer than its pool asks the whole pool once
		await Submit(ina, exam, "changeModuleSection2", ("Length", "9"));
		// The retake gives the first exam's answers and scores 83, so a second try is allowed once
		// retries are raised.
		end = await Answers(stu, await Begin(stu, "takeExam"), ("1", "Right: the mitochondrion."), ("True", "True: it does."),
			("guanine", "No: adenine pairs with thymine."), ("A variant form of a Gene", "Yes, a version of a gene."), ("Area1", "That is the nucleus."),
			("Slider2", "Noted: right."));
		Assert.Contains("Score On Exam Is Begin83Module", Text(await Finish(stu, end)));
	}

	[Fact]
	public async Task InstructorSeesTheItemAnalysisOfAnExamFromTheGradebook()
	{
		var (ina, stu) = await Course(site, "ex3");
		await Module(ina, "Exam", "Examination", "Cells ex3", MultipleChoice, TrueFalse);
		// The student answers choice 1 and False; the instructor then opens this exam's grades
		// from the class gradebook.
		await Submit(stu, await Finish(stu, await Answers(stu, await Begin(stu, "takeExam"), ("1", "Right"), ("False", "It does hold it."))), null);
		string book = await Get(ina, "ClassGrades");
		string grades = await Submit(ina, book, "GradeAssignmentForAll", ("Assignment", Option(book, "Assignment", "Cells ex3")));
		string analysis = Text(await Get(ina, Link(grades, "ItemAnalysis2")));
		// With a single answer, the chosen option has frequency 1 at 100.0% and the other 0 at 0%;
		// the true/false table shows the unchosen True as 0.0%.
		Assert.Contains("Choice Frequency Percent 1 1 100.0% 2 0 0%", analysis);
		Assert.Contains("Answer Frequency Percent True 0 0.0% False 1 100.0%", analysis);
	}

	[Fact]
	public async Task StudentAnswersASurvey()
	{
		var (ina, stu) = await Course(site, "ex4");
		await Module(ina, "Survey", "Survey", "Views ex4", Slider, TrueFalse);
		// A survey shows no feedback pages, so each answer's reply is the next question, Q2, and
		// then the section's end.
		string end = await Answers(stu, await Begin(stu, "takeSurvey"), ("Slider3", "Views ex4 Q2"), ("True", "End of Section 1 Part A"));
		Assert.Contains("Thanks.", Text(end));
		// Going on from the end page leads back to the syllabus.
		Assert.Contains("Views ex4 on the syllabus", Text(await Submit(stu, end, null)));
		// the student's review of the survey shows the answer given
		Assert.Contains("<input type=\"radio\" name=\"Answer\" value=\"True\" checked>", await Get(stu, Link(await Get(stu, "InspectAssignments"), "reviewSurvey")));
	}

	[Fact]
	public async Task StudentWorksThroughAStrandAndASelfAssessment()
	{
		var (ina, stu) = await Course(site, "ex5");
		// Both modules go on one syllabus, and each is started by its own command.
		await Module(ina, "Strand", "Strand", "Tour ex5", Slider, TrueFalse);
		await Module(ina, "Diagnostic", "Diagnostic", "Habits ex5", Slider, TrueFalse);
		string end = await Answers(stu, await Begin(stu, "beginStrand"), ("Slider1", "Noted: slow."), ("True", "True: it does."));
		end = await Finish(stu, end);
		Assert.Contains("Module End Of Strand Tour ex5", Text(end));
		await Submit(stu, end, null);
		// The self-assessment, like the survey, moves straight on without feedback pages.
		end = await Answers(stu, await Begin(stu, "beginDiagnostic"), ("Slider3", "Habits ex5 Q2"), ("False", "End of Section 1 Part A"));
		Assert.Contains("Module End Of Assess Habits ex5", Text(await Finish(stu, end)));
	}

	[Fact]
	public async Task AModuleIsDeletedFromItsEditorUnlessItStandsOnASyllabus()
	{
		var (ina, _) = await Course(site, "ex6");
		// Two modules are made, and only Kept ex6 is put on the syllabus.
		string kept = await NewModule(ina, "Exam", "Kept ex6"), spare = await NewModule(ina, "Exam", "Spare ex6");
		await OnSyllabus(ina, "Examination", "Kept ex6", ("Text", "Kept ex6 on the syllabus"));
		// Deleting the spare succeeds, while the kept module is refused because the syllabus uses
		// it; the menu afterwards shows the kept module but not the spare.
		Assert.Contains("Exam Deleted", Text(await Get(ina, Link(spare, "DeleteExam>"))));
		Assert.Contains("Exam Is In Use", Text(await Get(ina, Link(kept, "DeleteExam>"))));
		string menu = Text(await Get(ina, "AuthorModuleMenu"));
		Assert.DoesNotContain("Spare ex6", menu);
		Assert.Contains("Kept ex6", menu);
	}

	[Fact]
	public async Task ARefusedChangeLeavesTheModulesParametersAndSection()
	{
		var (ina, _) = await Course(site, "ex7");
		string exam = await NewModule(ina, "Exam", "Timed ex7");
		await NewPool(ina, exam, "Pool ex7");
		exam = await AddSection(ina, exam, "Part A", "Pool ex7", ("Foreward", "Answer each question."));
		// Two changes are refused: a foreward with unclosed HTML, and a stop hour of 9 before a
		// start hour of 17.
		Assert.Contains("foreward contains a syntax error", Text(await Submit(ina, exam, "changeModuleSection2", ("Foreward", "<table><tr><td>unclosed"))));
		Assert.Contains("stop time was less than the start time", Text(await Submit(ina, exam, "changeModuleSection1", ("Mode", "1"), ("Reviewing", "Yes"),
			("StartHour", "17"), ("StopHour", "9"))));
		string menu = await Get(ina, "AuthorModuleMenu");
		string again = await Submit(ina, menu, "editModule", ("ExamID", Option(menu, "ExamID", ": Timed ex7")));
		// Reopening the exam and comparing both forms' fields with those from before shows that
		// neither refusal saved anything.
		Assert.Equal(Fields(exam, "changeModuleSection1"), Fields(again, "changeModuleSection1"));
		Assert.Equal(Fields(exam, "changeModuleSection2"), Fields(again, "changeModuleSection2"));
		// a start hour without a stop hour is no stop before the start
		Assert.DoesNotContain("Exam Not Changed", Text(await Submit(ina, again, "changeModuleSection1", ("Mode", "1"), ("Reviewing", "Yes"),
			("StartHour", "9"), ("StopHour", "-1"))));
		again = await Submit(ina, menu, "editModule", ("ExamID", Option(menu, "ExamID", ": Timed ex7")));
		// The accepted change is saved, and the reopened form holds StartHour 9.
		Assert.Contains(("StartHour", "9"), Fields(again, "changeModuleSection1"));
	}
}
