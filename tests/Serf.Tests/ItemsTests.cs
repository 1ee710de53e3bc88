using System.Net;
using System.Text.RegularExpressions;
using static Serf.Tests.ItemPages;

namespace Serf.Tests;

// The pages an instructor and a student of a course reach, for ItemsTests and ExamsTests.
static class ItemPages
{
	public static Task<string> Get(HttpClient browser, string command) => browser.GetStringAsync("Default.aspx?" + command);

	// the value of the radio button `name` whose label begins with `label`
	public static string Radio(string page, string name, string label)
	{
		var radio = Regex.Match(page, "name=\"" + name + "\" value=\"([^\"]*)\"[^>]*>\\s*" + Regex.Escape(label));
		Assert.True(radio.Success, "no radio button " + label + " in\n" + Text(page));
		return radio.Groups[1].Value;
	}

	// SerfAdmin creates the instructor "<tag>i", the student "<tag>s" and a course with its own syllabus and roster,
	// rosters the student; returns both users' browsers, logged on
	public static async Task<(HttpClient instructor, HttpClient student)> Course(SerfSite site, string tag)
	{
		var admin = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Ina"), ("LastName", "I" + tag), ("SerfName", tag + "i"), ("Password", "pw"), ("Token", ""));
		await SerfSite.Post(admin, "createStudent", ("FirstName", "Stu"), ("LastName", "S" + tag), ("SerfName", tag + "s"), ("Password", "pw"), ("Token", ""));
		foreach (string part in new[] { "Syllabus", "Roster" })
		{
			string form = await Get(admin, "Create" + part);
			Assert.Contains("New " + part + " Created", await Submit(admin, form, null, ("OwnerID", Option(form, "OwnerID", "I" + tag + ", Ina")), ("Title", part + " " + tag)));
		}
		string course = await Get(admin, "CreateCourse");
		Assert.Contains("New Course Created", await Submit(admin, course, null, ("Prefix", "ITM"), ("Suffix", tag), ("Section", "1"), ("Term", "F26"),
			("Title", "Cells " + tag), ("Instructor", Option(course, "Instructor", "I" + tag + ", Ina")), ("Roster", Option(course, "Roster", "Roster " + tag)),
			("Syllabus", Option(course, "Syllabus", "Syllabus " + tag)), ("Calendar", "0"), ("Style", Option(course, "Style", "Serf Default Style"))));
		string roster = await Get(admin, "AddStudentToRoster");
		Assert.Contains("Student Added to Roster", await Submit(admin, roster, null, ("UserID", Option(roster, "UserID", "S" + tag + ", Stu"))));
		var instructor = site.NewBrowser();
		await SerfSite.LogOn(instructor, tag + "i", "pw");
		var student = site.NewBrowser();
		await SerfSite.LogOn(student, tag + "s", "pw");
		return (instructor, student);
	}

	// a new module ("Exam", "Survey", "Strand", "Diagnostic") from the Modules menu: its editor
	public static async Task<string> NewModule(HttpClient ina, string kind, string title) =>
		await Submit(ina, await Get(ina, Link(await Get(ina, "AuthorModuleMenu"), "Create" + kind)), null, ("Title", title));

	// a new pool from a module's editor: the pool's editor
	public static async Task<string> NewPool(HttpClient ina, string module, string title) =>
		await Submit(ina, await Get(ina, Link(module, "CreatePool")), null, ("Title", title));

	// a new item of a kind (its label on the Create an Item form) at the end of a pool: the item's editor
	public static async Task<string> NewItem(HttpClient ina, string pool, string title, string kind)
	{
		string form = await Get(ina, Link(await Get(ina, Link(pool, "InsertPoolItem", last: true)), "CreateItem"));
		return await Submit(ina, form, null, ("Title", title), ("Category", Radio(form, "Category", kind)));
	}

	// a new element of a kind (its label on the Insert menu) at the end of an item: the item's editor
	public static async Task<string> AddElement(HttpClient ina, string item, string kind, params (string, string)[] fields)
	{
		string menu = await Get(ina, Link(item, "InsertElement", last: true));
		return await Submit(ina, await Submit(ina, menu, null, ("Parameter", Option(menu, "Parameter", kind))), null, fields);
	}

	// a section drawing on a pool, added to a module from its editor: the module's editor
	public static async Task<string> AddSection(HttpClient ina, string module, string title, string pool, params (string, string)[] fields)
	{
		string form = await Get(ina, Link(module, "InsertSection"));
		return await Submit(ina, form, null, [("Title", title), ("Weight", "1"), ("PoolID", Option(form, "PoolID", ": " + pool)), .. fields]);
	}

	// a syllabus event of a category (its label on the Insert menu) for a module: the syllabus editor
	public static async Task<string> OnSyllabus(HttpClient ina, string category, string module, params (string, string)[] fields)
	{
		string menu = await Get(ina, Link(await Get(ina, "EditSyllabus"), "InsertEvent", last: true));
		string form = await Submit(ina, menu, null, ("Category", Option(menu, "Category", category)));
		return await Submit(ina, form, null, [("ModuleID", Option(form, "ModuleID", ": " + module)), .. fields]);
	}
}

// Items built and edited by an instructor through the item editor, on the syllabus and in pools; data sources and
// a database viewer; the titles and placements the editors refuse.
[Collection("Serf")]
public class ItemsTests(SerfSite site)
{
	// the command of an editor's link `command` (e.g. EditElement, DeletePoolItem) for the element or item at position n
	static string At(string editor, string command, int n)
	{
		var link = Regex.Match(editor, "Default\\.aspx\\?(" + command + "\\d+\\." + n + "\\.[^\"#]*)");
		Assert.True(link.Success, "no link " + command + " at " + n + " in\n" + Text(editor));
		return WebUtility.HtmlDecode(link.Groups[1].Value);
	}

	// the elements of an item as its Move form lists them ("1: Text block (...)", ...)
	static async Task<string> Elements(HttpClient ina, string editor) =>
		string.Join(" | ", Regex.Matches(await Get(ina, Link(editor, "MoveElement")), "<option value=\"\\d+\">(\\d+: [^<]*)").Select(m => m.Groups[1].Value));

	[Fact]
	public async Task InstructorPutsAQuestionOnTheSyllabusEditsItsElementsAndTheStudentAnswersIt()
	{
		var (ina, stu) = await Course(site, "it1");
		string menu = await Get(ina, Link(await Get(ina, "EditSyllabus"), "InsertEvent", last: true));
		string form = await Submit(ina, menu, null, ("Category", Option(menu, "Category", "Multiple choice question")));
		string item = await Submit(ina, form, null, ("Title", "Osmosis it1"), ("Weight", "5"));
		Assert.Contains("Editing a Multiple Choice Question", Text(item));
		item = await AddElement(ina, item, "Text block", ("Text", "Water crosses a membrane by"));
		item = await AddElement(ina, item, "Correct answer", ("Text", "osmosis"), ("Feedback", "Yes."));
		item = await AddElement(ina, item, "Distractor", ("Text", "magic"), ("Feedback", "No: not magic."));
		// edit the correct answer's feedback; copy the distractor, paste it at the end and make it "diffusion"
		item = await Submit(ina, await Get(ina, At(item, "EditElement", 2)), null, ("Feedback", "Yes: osmosis."));
		item = await Submit(ina, await Get(ina, At(item, "CopyElement", 3)), null);
		item = await Get(ina, Link(item, "PasteElement", last: true));
		item = await Submit(ina, await Get(ina, At(item, "EditElement", 4)), null, ("Text", "diffusion"), ("Feedback", "No: that is diffusion."));
		// move it in front of the correct answer, delete "magic"
		string move = await Get(ina, At(item, "MoveElement", 4));
		item = await Submit(ina, move, null, ("Slot", Option(move, "Slot", "2: Correct Answer")));
		item = await Get(ina, At(item, "DeleteElement", 4));
		// an edit whose feedback fails the HTML check leaves the element as it was
		Assert.Contains("Element Not Inserted", await Submit(ina, await Get(ina, At(item, "EditElement", 3)), null, ("Feedback", "Yes</b>")));
		Assert.Equal("1: Text block (Water crosses a membrane by) | 2: Distractor (diffusion) | 3: Correct Answer (osmosis)", await Elements(ina, item));

		string syllabus = await Get(stu, "ViewSyllabus");
		Assert.Matches("Water crosses a membrane by.*diffusion.*osmosis", Text(syllabus));
		Assert.DoesNotContain("magic", Text(syllabus));
		string judged = await Submit(stu, syllabus, "Judge", ("Answer", "2"), ("Var1", "<b>1</b>"));
		Assert.Contains("Yes: osmosis.", Text(judged));
		Assert.Contains("?Event&lt;b&gt;1&lt;/b&gt;\"", judged);
		Assert.Contains("Osmosis it1 100%", Text(await Get(stu, "PersonalGrades")));
	}

	// the items of a pool as its Move form lists them ("1: title", ...)
	static async Task<string> PoolItems(HttpClient ina, string pool) =>
		string.Join(" | ", Regex.Matches(await Get(ina, Link(pool, "MovePoolItem")), "<option value=\"\\d+\">(\\d+: [^<]*)").Select(m => m.Groups[1].Value));

	[Fact]
	public async Task PoolItemsAreCreatedInsertedMovedAndDeleted()
	{
		var (ina, _) = await Course(site, "it2");
		string exam = await NewModule(ina, "Exam", "Genes it2");
		string first = await NewPool(ina, exam, "First it2");
		first = await Get(ina, Link(await NewItem(ina, first, "Gene A it2", "True/false question"), "EditPoolAtItem"));
		first = await Get(ina, Link(await NewItem(ina, first, "Gene B it2", "True/false question"), "EditPoolAtItem"));
		Assert.Equal("1: Gene A it2 | 2: Gene B it2", await PoolItems(ina, first));
		string move = await Get(ina, At(first, "MovePoolItem", 2));
		first = await Submit(ina, move, "movePoolItem", ("Slot", Option(move, "Slot", "1: Gene A it2")));
		Assert.Equal("1: Gene B it2 | 2: Gene A it2", await PoolItems(ina, first));

		// the same items, already made, go into a second pool; one is taken out again
		string second = await NewPool(ina, exam, "Second it2");
		foreach (string title in new[] { "Gene A it2", "Gene B it2" })
		{
			string insert = await Get(ina, Link(second, "InsertPoolItem", last: true));
			second = await Submit(ina, insert, "insertPoolItem", ("ItemID", Option(insert, "ItemID", ": " + title)));
		}
		Assert.Equal("1: Gene A it2 | 2: Gene B it2", await PoolItems(ina, second));
		second = await Get(ina, Link(second, "EditPoolAtItem0.")); // the editor shows the pool from the item inserted: back to the beginning
		second = await Get(ina, Link(await Get(ina, At(second, "DeletePoolItem", 1)), "EditPoolAtItem0."));
		Assert.Contains("Gene B it2", Text(second));
		Assert.DoesNotContain("Gene A it2", Text(second));
		Assert.Equal("1: Gene B it2 | 2: Gene A it2", await PoolItems(ina, first));
		// the second pool gets a new title, which the section form's pool menu shows
		Assert.Contains("Editing Pool Renamed it2", Text(await Submit(ina, second, "changePoolTitle", ("Title", "Renamed it2"))));
		Assert.Contains(": Renamed it2", Text(await Get(ina, Link(exam, "InsertSection"))));
	}

	[Fact]
	public async Task DataSourcesAreRegisteredAndReconfiguredAndADatabaseViewerReadsOne()
	{
		var (ina, stu) = await Course(site, "it3");
		var admin = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		string connection = File.ReadLines(Path.Combine(site.RunFolder, "site", "Serf.config"))
			.First(line => line.StartsWith("sSqlConnectionString")).Split('=', 2)[1].Trim();
		string form = await Get(admin, Link(await Get(admin, "DataSources"), "CreateDataSource"));
		(string, string)[] source = [("Title", "Roster it3"), ("DataSource", connection), ("OwnerID", Option(form, "OwnerID", "Iit3, Ina"))];
		Assert.Contains("Data Source Created", Text(await Submit(admin, form, null, source)));
		Assert.Contains("already exists", Text(await Submit(admin, form, null, source)));
		Assert.Contains("was not created because of a blank", Text(await Submit(admin, form, null, ("Title", ""), ("DataSource", connection))));
		string pick = await Get(admin, "ReconfigureDataSource");
		string edit = await Submit(admin, pick, null, ("DataSourceID", Option(pick, "DataSourceID", "Roster it3")));
		await Submit(admin, edit, null, ("Title", "Users it3"));
		string list = Text(await Get(admin, "ListDataSources"));
		Assert.Contains("Users it3", list);
		Assert.DoesNotContain("Roster it3", list);

		// the instructor's database viewer on the syllabus shows a field of a row it retrieves through the data source
		Assert.DoesNotContain("Sit3", Text(await Get(stu, "ViewSyllabus")));
		string menu = await Get(ina, Link(await Get(ina, "EditSyllabus"), "InsertEvent", last: true));
		string viewer = await Submit(ina, await Submit(ina, menu, null, ("Category", Option(menu, "Category", "Database viewer"))), null, ("Title", "Classmate it3"));
		string insert = await Get(ina, Link(viewer, "InsertElement", last: true));
		string retrieve = await Submit(ina, insert, null, ("Parameter", Option(insert, "Parameter", "Retrieve data")));
		viewer = await Submit(ina, retrieve, null, ("Shuffle", Option(retrieve, "Shuffle", "Users it3")),
			("Text", "select LastName from Users where SerfName = 'it3s'"), ("Feedback", "Users"));
		viewer = await AddElement(ina, viewer, "Display a field", ("Wrongback", "Users"), ("Text", "LastName"));
		Assert.Contains("Sit3", Text(await Get(stu, "ViewSyllabus")));
		viewer = await AddElement(ina, viewer, "End if (closes a Begin if)");
		Assert.EndsWith("3: End If Block Based on Value of Variable (0)", await Elements(ina, viewer));
	}

	[Fact]
	public async Task BlankTitlesAndAnExamPlacedTwiceAreRefused()
	{
		var (ina, stu) = await Course(site, "it4");
		string create = await Get(ina, Link(await Get(ina, "AuthorModuleMenu"), "CreateExam"));
		Assert.Contains("Module Not Created", Text(await Submit(ina, create, null, ("Title", ""))));
		string exam = await NewModule(ina, "Exam", "Twice it4"), pool = await NewPool(ina, exam, "Pool it4");
		string item = await Get(ina, Link(await Get(ina, Link(pool, "InsertPoolItem", last: true)), "CreateItem"));
		Assert.Contains("Item Not Inserted", Text(await Submit(ina, item, null, ("Title", ""), ("Category", Radio(item, "Category", "True/false question")))));
		Assert.Contains("Section Not Inserted", Text(await AddSection(ina, exam, "", "Pool it4")));
		Assert.Contains("Part A it4", Text(await AddSection(ina, exam, "Part A it4", "Pool it4")));

		Assert.Contains("First it4", Text(await OnSyllabus(ina, "Examination", "Twice it4", ("Text", "First it4"))));
		string twice = Text(await OnSyllabus(ina, "Examination", "Twice it4", ("Text", "Second it4")));
		Assert.Contains("you may not insert the same exam again", twice);
		Assert.DoesNotContain("Second it4", twice);
		string menu = await Get(ina, Link(await Get(ina, "EditSyllabus"), "InsertEvent", last: true));
		string question = await Submit(ina, menu, null, ("Category", Option(menu, "Category", "True/false question")));
		Assert.Contains("Item Not Created", Text(await Submit(ina, question, null, ("Title", "")))); // no title, and no item chosen
		Assert.DoesNotContain("Second it4", Text(await Get(stu, "ViewSyllabus")));
	}

	[Fact]
	public async Task ItemsOfEveryOtherKindAreCreatedInAPoolWithATextBlock()
	{
		var (ina, _) = await Course(site, "it5");
		string pool = await NewPool(ina, await NewModule(ina, "Strand", "Kinds it5"), "Kinds it5 pool");
		string[] kinds = ["Expository frame", "Externally scored object", "Ungraded external process", "Control panel", "Menu bar", "Banner",
			"Trailer", "Left Sidebar", "Right Sidebar", "Table", "Logon", "Logout"];
		foreach (string kind in kinds)
		{
			string item = await NewItem(ina, pool, kind + " it5", kind);
			Assert.Matches("Editing an? [A-Za-z/ -]+ " + kind + " it5", Text(item));
			item = await AddElement(ina, item, "Text block", ("Text", "Text of " + kind + " it5"));
			Assert.Contains("Text of " + kind + " it5", Text(item));
			pool = await Get(ina, Link(item, "EditPoolAtItem"));
		}
		// the externally scored object launches its process with a button that carries a variable
		string lab = await NewItem(ina, pool, "Lab it5", "Externally scored object");
		lab = await AddElement(ina, lab, "External launch variable", ("Text", "lab"), ("Feedback", "cells-it5"));
		lab = await AddElement(ina, lab, "External launch button", ("Text", "Start the lab it5"), ("Feedback", "http://127.0.0.1/lab"));
		Assert.Contains("Start the lab it5", lab);
		Assert.Contains("cells-it5", lab);
		Assert.Equal(string.Join(" | ", kinds.Append("Lab").Select((kind, i) => (i + 1) + ": " + kind + " it5")), await PoolItems(ina, await Get(ina, Link(lab, "EditPoolAtItem"))));
	}

	[Fact]
	public async Task AnItemsTitleAndWeightAreChangedInItsPoolAndOnTheSyllabus()
	{
		var (ina, stu) = await Course(site, "it6");
		string pool = await NewPool(ina, await NewModule(ina, "Exam", "Peas it6"), "Traits it6");
		string item = await Submit(ina, await NewItem(ina, pool, "Round it6", "True/false question"), "ChangeItemEventParms", ("Title", "Wrinkled it6"), ("Weight", "3"));
		Assert.Contains("Editing a True/false Question Wrinkled it6", Text(item));
		Assert.Contains(("Weight", "3"), Fields(item, "ChangeItemEventParms"));
		pool = await Get(ina, Link(await Get(ina, Link(item, "EditPoolAtItem")), "EditPoolAtItem0."));
		Assert.Contains("Weight=3", Text(pool));
		Assert.Equal("1: Wrinkled it6", await PoolItems(ina, pool));
		// an item on the syllabus: its event takes the title and weight
		string menu = await Get(ina, Link(await Get(ina, "EditSyllabus"), "InsertEvent", last: true));
		string form = await Submit(ina, menu, null, ("Category", Option(menu, "Category", "True/false question")));
		item = await Submit(ina, await Submit(ina, form, null, ("Title", "Pod it6"), ("Weight", "5")), "ChangeItemEventParms", ("Title", "Pod colour it6"), ("Weight", "7"));
		Assert.Contains(("Weight", "7"), Fields(item, "ChangeItemEventParms"));
		Assert.Contains("Weight=7", Text(await Get(ina, "EditSyllabus")));
		string syllabus = Text(await Get(stu, "ViewSyllabus"));
		Assert.Contains("Pod colour it6", syllabus);
		Assert.DoesNotContain("Pod it6", syllabus);
	}

	[Fact]
	public async Task EachItemOfThePoolEditorIsPreviewedInAFormOfItsOwn()
	{
		var (ina, _) = await Course(site, "it7");
		string item = await NewItem(ina, await NewPool(ina, await NewModule(ina, "Exam", "Peas it7"), "Traits it7"), "Wrinkled it7", "True/false question");
		item = await AddElement(ina, item, "Answer prompt", ("Text", "True"));
		item = await AddElement(ina, item, "True feedback", ("Text", "Yes: recessive it7."));
		string pool = await Get(ina, Link(await NewItem(ina, await Get(ina, Link(item, "EditPoolAtItem")), "Round it7", "True/false question"), "EditPoolAtItem"));
		pool = await Get(ina, Link(pool, "EditPoolAtItem0.")); // both items
		Assert.Contains("Yes: recessive it7.", Text(await Submit(ina, pool, "Judge", ("Answer", "True"))));
	}

	[Fact]
	public async Task ThePoolEditorIsReachedAfterAPreviewAndFromTheExamEditor()
	{
		var (ina, _) = await Course(site, "it8");
		string exam = await NewModule(ina, "Exam", "Peas it8");
		string item = await NewItem(ina, await NewPool(ina, exam, "Traits it8"), "Round it8", "True/false question");
		string pool = await Get(ina, Link(await Get(ina, Link(item, "EditPoolAtItem")), "EditPoolAtItem0."));
		Assert.Contains("Editing Pool Traits it8", Text(await Get(ina, Link(await Submit(ina, pool, "Judge"), "EditPoolAtItem"))));
		string choose = await Get(ina, Link(exam, "EditPool", "Edit a Pool"));
		Assert.Contains("Editing Pool Traits it8", Text(await Submit(ina, choose, "editPool", ("PoolID", Option(choose, "PoolID", ": Traits it8")))));
	}

	[Fact]
	public async Task TheInsertItemMenuStartsAtMenuOfItems()
	{
		var (ina, _) = await Course(site, "it9");
		string pool = await NewPool(ina, await NewModule(ina, "Exam", "Peas it9"), "Traits it9");
		pool = await Get(ina, Link(await NewItem(ina, pool, "Round it9", "True/false question"), "EditPoolAtItem"));
		Assert.Contains(("ItemID", "0"), Fields(await Get(ina, Link(pool, "InsertPoolItem", last: true)), "insertPoolItem"));
	}
}
