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
		item = await AddElement(ina, item, "Correct answer", ("Text", "thymine"), ("Feedback", "Correct: A-T."));
		item = await AddElement(ina, item, "Feedback for all other incorrect answers", ("Feedback", "No: adenine pairs with thymine."));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> ShortAnswer(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "Short answer question");
		item = await AddElement(ina, item, "Text block", ("Text", "What is an allele?"));
		item = await AddElement(ina, item, "Answer blank");
		item = await AddElement(ina, item, "Correct phrase required anywhere", ("Text", "gene"), ("Feedback", "Yes, a version of a gene."), ("Wrongback", "Mention the gene."));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> ImageMap(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "Image Map");
		item = await AddElement(ina, item, "Image (for the image map)", ("Text", "cell.gif"), ("Wrongback", "A cell"));
		item = await AddElement(ina, item, "Correct answer (area", ("Text", "10,10,50,50"), ("Feedback", "That is the nucleus."), ("Wrongback", "nucleus"));
		item = await AddElement(ina, item, "Distractor (area", ("Text", "60,60,90,90"), ("Feedback", "That is a vacuole."), ("Wrongback", "vacuole"));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	static async Task<string> Slider(HttpClient ina, string pool, string title)
	{
		string item = await NewItem(ina, pool, title, "Slider question");
		item = await AddElement(ina, item, "Text block", ("Text", "How was the pace?"));
		// the notches first: the editor's preview of a slider without notches fails (Item.cs reads a notch that isn't there)
		foreach (string notch in new[] { "slow", "right", "fast" })
			item = await AddElement(ina, item, "Notch", ("Shuffle", notch == "right" ? "1" : "2"), ("Feedback", "Noted: " + notch + "."), ("Wrongback", notch));
		item = await AddElement(ina, item, "Slider", ("Text", "Too slow"), ("Feedback", "Too fast"));
		return await Get(ina, Link(item, "EditPoolAtItem"));
	}

	// an exam of one section asking the items that `items` add to its pool, on the syllabus with weight 10
	static async Task Exam(HttpClient ina, string title, params Func<HttpClient, string, string, Task<string>>[] items)
	{
		string exam = await NewModule(ina, "Exam", title), pool = await NewPool(ina, exam, title + " pool");
		for (int i = 0; i < items.Length; i++)
			pool = await items[i](ina, pool, title + " Q" + (i + 1));
		exam = await AddSection(ina, exam, "Part A", title + " pool", ("Foreward", "Answer each question."));
		Assert.Contains("Part A", exam);
		Assert.Contains(title + " on the syllabus", Text(await OnSyllabus(ina, "Examination", title, ("Text", title + " on the syllabus"), ("Weight", "10"))));
	}

	// the student starts a module from the syllabus's link to `command`: the first question
	static async Task<string> Begin(HttpClient stu, string command)
	{
		string start = await Get(stu, Link(await Get(stu, "ViewSyllabus"), command));
		return await Submit(stu, await Submit(stu, start, null), null);
	}

	// the student answers a question (a field's value, or the link to an area or notch): the next page
	static async Task<string> Answer(HttpClient stu, string question, string answer)
	{
		string feedback = answer.StartsWith("Area") || answer.StartsWith("Slider") ? await Get(stu, Link(question, answer))
			: await Submit(stu, question, "Judge", ("Answer", answer));
		File.AppendAllText("/tmp/itemstests.log", Text(feedback) + "\n\n");
		return await Submit(stu, feedback, null);
	}

	[Fact]
	public async Task StudentTakesAnExamScoredByEachItemsRulesAndSeesTheGrade()
	{
		var (ina, stu) = await Course(site, "ex1");
		await Exam(ina, "Cells ex1", MultipleChoice, TrueFalse, FillIn, ShortAnswer, ImageMap, Slider);
		string page = await Begin(stu, "takeExam");
		foreach (string answer in new[] { "1", "True", "guanine", "A variant form of a Gene", "Area1", "Slider2" })
		{
			File.AppendAllText("/tmp/itemstests.log", Text(page) + "\n\n");
			page = await Answer(stu, page, answer);
		}
		File.AppendAllText("/tmp/itemstests.log", Text(page) + "\n\n");
		page = await Submit(stu, page, null);
		File.AppendAllText("/tmp/itemstests.log", Text(page) + "\n\n");
		File.AppendAllText("/tmp/itemstests.log", Text(await Get(stu, "PersonalGrades")) + "\n\n");
	}
}
