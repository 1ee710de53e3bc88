/*
 * Routes the import/export area's commands and, failing those, the backpack commands. This is the
 * last area the dispatcher tries, so a command neither chain matches makes DispatchCommandToAreas
 * return false. Both methods walk an if/else chain of exact, case-sensitive comparisons, where a
 * capitalized name usually shows a form and the lower-case one acts on it. Each method starts by
 * assuming the command is its own. The import/export chain ends by handing the command, with the
 * same bHandled, to the backpack chain, whose final else is the one place bHandled is cleared.
 */
using System;
using System.Collections;
using System.Web;

namespace Serf
{
	//<summary>
	//The import/export area's commands: syllabi, calendars, styles, translations, modules, pools,
	//items, rosters, grades and archives (class ImportExport), and backpacks (class Backpack).
	//</summary>
	public partial class Utility
	{
		/// <summary>
		/// A few branches do more than pass the hash and list along. exportSyllabus reads
		/// SyllabusID from the request itself. exportPool and exportTestItem share one method, told
		/// by a flag which of the two was asked for. ImportStyle and ImportTranslation share one
		/// form, told apart by a string. dropAddWizard reuses importRoster with an extra true, and
		/// ExportGrades passes 0 ahead of the hash.
		/// </summary>
		partial void DispatchImportExportCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			// Built on every call, even when the command turns out to belong to the backpack
			// chain.
			ImportExport importExport = new ImportExport();
			// Taken from the hash under "HttpRequest" and read only by exportSyllabus. Its indexer
			// is called on it directly, so that branch needs the entry to hold the request. The
			// indexer searches query string, form, cookies and server variables and gives null
			// when none holds the name.
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// True from the start so that no matched branch needs its own assignment; an unmatched
			// command carries this true into DispatchBackpackCommands, which decides the final
			// value.
			bHandled = true;
			// Tests run top to bottom and the first equal name wins; since every test in this
			// chain is an exact comparison, their order does not change which branch a command
			// reaches.
			if (sCommand == "ExportSyllabus") importExport.displayExportSyllabusForm(userHash, responseBodyArrayList);
			else if (sCommand == "exportSyllabus") importExport.exportSpecificSyllabus(request["SyllabusID"], userHash, responseBodyArrayList);
			else if (sCommand == "ImportSyllabus") importExport.displayImportSyllabusForm(userHash, responseBodyArrayList);
			else if (sCommand == "importSyllabus") importExport.importSyllabus(userHash, responseBodyArrayList);
			else if (sCommand == "ExportCalendar") importExport.displayExportCalendarForm(userHash, responseBodyArrayList);
			else if (sCommand == "exportCalendar") importExport.exportCalendar(userHash, responseBodyArrayList);
			else if (sCommand == "ImportCalendar") importExport.displayImportCalendarForm(userHash, responseBodyArrayList);
			else if (sCommand == "importCalendar") importExport.importCalendar(userHash, responseBodyArrayList);
			else if (sCommand == "ExportStyle") importExport.displayExportStyleForm(userHash, responseBodyArrayList);
			else if (sCommand == "exportStyle") importExport.exportStyle(userHash, responseBodyArrayList);
			else if (sCommand == "ImportStyle") importExport.displayImportStyleOrTranslationForm("Style", userHash, responseBodyArrayList);
			else if (sCommand == "importStyle") importExport.importStyle(userHash, responseBodyArrayList);
			else if (sCommand == "ExportTranslation") importExport.displayExportTranslationForm(userHash, responseBodyArrayList);
			else if (sCommand == "exportTranslation") importExport.exportTranslation(userHash, responseBodyArrayList);
			else if (sCommand == "ImportTranslation") importExport.displayImportStyleOrTranslationForm("Translation", userHash, responseBodyArrayList);
			else if (sCommand == "importTranslation") importExport.importTranslation(userHash, responseBodyArrayList);
			else if (sCommand == "InstructorExport") importExport.displayInstructorExportForm(userHash, responseBodyArrayList);
			else if (sCommand == "exportObject") importExport.exportObject(userHash, responseBodyArrayList);
			else if (sCommand == "InstructorArchive") importExport.displayInstructorArchiveForm(userHash, responseBodyArrayList);
			else if (sCommand == "archiveObject") importExport.archiveObject(userHash, responseBodyArrayList);
			else if (sCommand == "ExportModuleMenu") importExport.displayExportModuleMenuForm(userHash, responseBodyArrayList);
			else if (sCommand == "exportModule") importExport.exportModule(userHash, responseBodyArrayList);
			else if (sCommand == "exportPool" || sCommand == "exportTestItem") importExport.exportPoolOrTestItem(sCommand == "exportPool", userHash, responseBodyArrayList);
			else if (sCommand == "ImportModuleMenu") importExport.displayImportModuleMenuForm(userHash, responseBodyArrayList);
			else if (sCommand == "importObject") importExport.importObject(userHash, responseBodyArrayList);
			else if (sCommand == "importModule") importExport.importModule(userHash, responseBodyArrayList);
			else if (sCommand == "importPool") importExport.importPool(userHash, responseBodyArrayList);
			else if (sCommand == "importItem") importExport.importItem(userHash, responseBodyArrayList);
			else if (sCommand == "ImportRoster") importExport.displayImportRosterForm(userHash, responseBodyArrayList);
			else if (sCommand == "importRoster") importExport.importRoster(userHash, responseBodyArrayList);
			else if (sCommand == "DropAddWizard") importExport.displayDropAddWizardForm(userHash, responseBodyArrayList);
			else if (sCommand == "dropAddWizard") importExport.importRoster(userHash, responseBodyArrayList, true);
			else if (sCommand == "ExportGrades") importExport.displayExportGradesForm(0, userHash, responseBodyArrayList);
			else if (sCommand == "exportGrades") importExport.exportGrades(userHash, responseBodyArrayList);
			else if (sCommand == "exportGradesToExcel") importExport.exportGradesToExcel(userHash, responseBodyArrayList);
			else DispatchBackpackCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
		}

		//<summary>backpacks: datasets, variables, uploads and downloads, and the staff's backpack menus</summary>
		void DispatchBackpackCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			// Constructed when no import/export name matched, since this method is called from the
			// final else of that chain.
			Backpack backpack = new Backpack();
			// Already true on entry from the import/export chain; setting it here leaves the final
			// else as the single place it turns false, which, this being the last area, makes the
			// dispatcher report the command as unknown.
			bHandled = true;
			// For uploads and downloads the case convention runs the other way: lower-case
			// "uploadToBackpack" and "downloadToBackpack" go to the display form methods, while
			// the capitalized names call the methods of the same name. ViewBackpackItem is the one
			// prefix test, so that name with anything appended reaches ViewBackpackItem. The exact
			// "ViewBackpack" after it is never caught by that prefix.
			if (sCommand == "SysBackpacks") backpack.displaySysBackpackMenu(userHash, responseBodyArrayList);
			else if (sCommand == "InstrBackpacks") backpack.displayInstrBackpackMenu(userHash, responseBodyArrayList);
			else if (sCommand == "ListDatasets") backpack.listDatasets(userHash, responseBodyArrayList);
			else if (sCommand == "CreateDataset") backpack.displayCreateDatasetForm(userHash, responseBodyArrayList);
			else if (sCommand == "createDataset") backpack.createDataset(userHash, responseBodyArrayList);
			else if (sCommand == "DeleteDataset") backpack.displayDeleteDatasetForm(userHash, responseBodyArrayList);
			else if (sCommand == "deleteDataset") backpack.deleteDataset(userHash, responseBodyArrayList);
			else if (sCommand == "ReconfigureDataset") backpack.displayReconfigureDatasetForm(userHash, responseBodyArrayList);
			else if (sCommand == "reconfigureSpecificDataset") backpack.displayReconfigureSpecificDatasetForm(userHash, responseBodyArrayList);
			else if (sCommand == "reconfigureDataset") backpack.reconfigureDataset(userHash, responseBodyArrayList);
			else if (sCommand == "ListVariables") backpack.listVariables(userHash, responseBodyArrayList);
			else if (sCommand == "CreateVariable") backpack.displayCreateVariableForm(userHash, responseBodyArrayList);
			else if (sCommand == "createVariable") backpack.createVariable(userHash, responseBodyArrayList);
			else if (sCommand == "DeleteVariable") backpack.displayDeleteVariableForm(userHash, responseBodyArrayList);
			else if (sCommand == "deleteVariable") backpack.deleteVariable(userHash, responseBodyArrayList);
			else if (sCommand == "ReconfigureVariable") backpack.displayReconfigureVariableForm(userHash, responseBodyArrayList);
			else if (sCommand == "reconfigureSpecificVariable") backpack.displayReconfigureSpecificVariableForm(userHash, responseBodyArrayList);
			else if (sCommand == "reconfigureVariable") backpack.reconfigureVariable(userHash, responseBodyArrayList);
			else if (sCommand == "uploadToBackpack") backpack.displayUploadToBackpackForm(userHash, responseBodyArrayList);
			else if (sCommand == "UploadToBackpack") backpack.UploadToBackpack(userHash, responseBodyArrayList);
			else if (sCommand == "downloadToBackpack") backpack.displayDownloadToBackpackForm(userHash, responseBodyArrayList);
			else if (sCommand == "DownloadToBackpack") backpack.DownloadToBackpack(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ViewBackpackItem")) backpack.ViewBackpackItem(userHash, responseBodyArrayList);
			else if (sCommand == "ViewBackpack") backpack.ViewBackpack(userHash, responseBodyArrayList);
			else bHandled = false;
		}
	}
}
