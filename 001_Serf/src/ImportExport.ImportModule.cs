/*
 * Builds the upload forms for importing an exam, strand, survey, diagnostic assessment, pool or
 * test item, and turns an uploaded module export into new database rows. Each display method
 * appends a multipart form to responseBodyArrayList with the same layout: an OwnerID menu, a Title
 * field and a file input named ImportFrom. importModule reads those three values back from the
 * HttpRequest held in userHash and splits the uploaded lines into sections at each header line. It
 * then inserts one ModuleIndex row and imports the module, pool, item and diagnosis sections in
 * that order. Each later section finds its new parent ID by looking up its exported parent ID in
 * the old-to-new ID lists filled by an earlier step.
 */
namespace Serf
{
  using System;
  using System.Data.SqlClient;
  using System.Collections;
  using System.Web;
  public partial class ImportExport : Utility
  {    public void displayImportExaminationForm (Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // Renders the exam import form. userHash must hold a string under FillColor1, used to shade
      // the title and file boxes; an entry of any other type makes the cast throw.
      string sFillColor1;
      sFillColor1 = (string) userHash["FillColor1"];
      // The form posts to c.sMyIPAddress plus /Default.aspx?importModule. It must be multipart
      // because it carries a file input; without that encoding the upload would not reach
      // Request.Files, where importModule looks for it.
      BeginHtmlMultipartForm ("post", true, c.sMyIPAddress + "/Default.aspx?importModule", userHash, responseBodyArrayList);
      AppendHtmlHeading ("Import an Examination", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the user name that will own", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the examination you are about to import.", true, responseBodyArrayList);
        // The menu is fed from the Users table with the condition UserType < 4, and its field name
        // OwnerID is the key importModule reads. A blank value, or one that is not an integer, is
        // rejected there.
        AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "examination to have after you import it", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
          // The field name Title must match the key importModule reads. An empty title stops the
          // import with the blank-field message before anything is uploaded or written.
          AppendHtmlField ("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);        
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Serf will import the examination from a file residing on your computer.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
// The file input is emitted as raw markup through AppendHtmlText. Its name ImportFrom is the key
// importModule uses in Request.Files, so the two must change together.
string sMyText1 = 
@"<input name=""ImportFrom"" type=""file"" value="""">";

          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMyText1, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing an examination creates", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a new exam; it does not replace any existing examination.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new exam.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
        displayAsciiFtpReminder (userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
      ConcludeHtmlForm (true, responseBodyArrayList);
      // After the form is closed, the option links for the user's type and level are appended,
      // with c.bCenteringDueToSidebar passed through for layout.
      AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      return;
    }
    
    
    public void displayImportStrandForm (Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // Strand variant of the exam form. It posts to the same importModule query and sends no
      // module type, so the type read from the uploaded file's header decides what kind of module
      // is created.
      string sFillColor1;
      sFillColor1 = (string) userHash["FillColor1"];
      BeginHtmlMultipartForm ("post", true, c.sMyIPAddress + "/Default.aspx?importModule", userHash, responseBodyArrayList);
      AppendHtmlHeading ("Import a Strand", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the user name that will own", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the strand you are about to import.", true, responseBodyArrayList);
        AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "strand to have after you import it", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
          AppendHtmlField ("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);      
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Serf will import the strand from a file residing on your computer.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
string sMyText2 = 
@"<input name=""ImportFrom"" type=""file"" value="""">";

          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMyText2, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a tutorial strand creates", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a new strand; it does not replace any existing strand.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new strand.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
        displayAsciiFtpReminder (userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
      ConcludeHtmlForm (true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      return;
    }
    public void displayImportSurveyForm (Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // Survey variant. Like the other module forms, it sends only OwnerID, Title and the file,
      // and the survey tag is chosen from the file's header rather than from this form.
      string sFillColor1;
      sFillColor1 = (string) userHash["FillColor1"];
      BeginHtmlMultipartForm ("post", true, c.sMyIPAddress + "/Default.aspx?importModule", userHash, responseBodyArrayList);
      AppendHtmlHeading ("Import a Survey", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the user name that will own", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the survey you are about to import.", true, responseBodyArrayList);
        AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "survey to have after you import it", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
          AppendHtmlField ("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);        
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Serf will import the survey from a file residing on your computer.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
string sMyText3 = 
@"<input name=""ImportFrom"" type=""file"" value="""">";

          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMyText3, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a survey creates", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a new survey; it does not replace any existing survey.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new survey.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
        displayAsciiFtpReminder (userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
      ConcludeHtmlForm (true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      return;
    }

    public void displayImportDiagnosticForm (Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // Diagnostic variant. The imported module is tagged Diagnostic only when the number read
      // from the file's module header equals c.MODULE_TYPE_DIAGNOSTIC.
      string sFillColor1;
      sFillColor1 = (string) userHash["FillColor1"];
      BeginHtmlMultipartForm ("post", true, c.sMyIPAddress + "/Default.aspx?importModule", userHash, responseBodyArrayList);
      AppendHtmlHeading ("Import a Diagnostic Assessment", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the user name that will own", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the assessment you are about to import.", true, responseBodyArrayList);
        AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "assessment to have after you import it", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
          AppendHtmlField ("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);        
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Serf will import the assessment from a file residing on your computer.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
string sMyText4 = 
@"<input name=""ImportFrom"" type=""file"" value="""">";

          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMyText4, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a diagnostic assessment creates", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a new assessment; it does not replace any existing assessment.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new assessment.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
        displayAsciiFtpReminder (userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
      ConcludeHtmlForm (true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      return;
    }
    
    public void displayImportItemPoolForm (Hashtable userHash, ArrayList responseBodyArrayList)
    {
      string sFillColor1;
      sFillColor1 = (string) userHash["FillColor1"];
      // Unlike the four module forms, this one posts with the importPool query rather than
      // importModule. Otherwise its fields, including OwnerID, Title and ImportFrom, are the same.
      BeginHtmlMultipartForm ("post", true, c.sMyIPAddress + "/Default.aspx?importPool", userHash, responseBodyArrayList);
      AppendHtmlHeading ("Import a Pool", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the user name that will own", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the pool you are about to import.", true, responseBodyArrayList);
        AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "pool to have after you import it", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
          AppendHtmlField ("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);      
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Serf will import the pool from a file residing on your computer.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
string sMyText5 = 
@"<input name=""ImportFrom"" type=""file"" value="""">";

          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMyText5, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a pool creates", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a new pool; it does not replace any existing pool.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new pool.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
        displayAsciiFtpReminder (userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      return;
    }
  
    public void displayImportTestItemForm (Hashtable userHash, ArrayList responseBodyArrayList)
    {
      string sFillColor1;
      sFillColor1 = (string) userHash["FillColor1"];
      // This form posts with the importItem query. The field names match the other forms, so a
      // handler reading OwnerID, Title and ImportFrom receives the same inputs.
      BeginHtmlMultipartForm ("post", true, c.sMyIPAddress + "/Default.aspx?importItem", userHash, responseBodyArrayList);
      AppendHtmlHeading ("Import a Test Item", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the user name that will own", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the test item you are about to import.", true, responseBodyArrayList);
        AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "test item to have after you import it", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
          AppendHtmlField ("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);      
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Serf will import the test item from a file residing on your computer.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
        BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
string sMyText6 = 
@"<input name=""ImportFrom"" type=""file"" value="""">";

          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMyText6, true, responseBodyArrayList);
        ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a test item creates", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a new item; it does not replace any existing test item.", true, responseBodyArrayList);
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new item.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
        displayAsciiFtpReminder (userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
      ConcludeHtmlForm (true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      return;
    }

    /// <summary>
    /// Handles a posted module export in five steps: it validates the form fields, reads the upload
    /// into a list of lines, and groups those lines into module, pool, item and diagnosis sections.
    /// It then creates the new ModuleIndex row and imports each section. Feedback goes partly
    /// through responseBodyArrayList and partly straight to the HttpResponse, and several checks
    /// simply return early.
    /// </summary>
    public void importModule(Hashtable userHash, ArrayList responseBodyArrayList) {
      HttpResponse localHttpResponse;
      
      string comment;
      string lineBeingExamined;
      string ownerColumn;
      
      HttpRequest localHttpRequest;
      
      // userHash carries the HttpRequest and HttpResponse for this call. The request supplies both
      // form fields and the uploaded file.
      localHttpRequest = (HttpRequest)userHash["HttpRequest"];
      string ownerID;
      string title;
      HttpPostedFile personalFileNameHttpPostedFile;
      
      ownerID = localHttpRequest["OwnerID"];
      title = localHttpRequest["Title"];
      personalFileNameHttpPostedFile = localHttpRequest.Files ["ImportFrom"];
 
      // All three inputs are required. CompareTo("") catches empty text fields, and a null posted
      // file also aborts the import before any upload is read.
      if (ownerID == null || ownerID.CompareTo("") == 0 || title == null || title.CompareTo("") == 0 || personalFileNameHttpPostedFile == null)
      {
        AppendHtmlTotalFeedbackMessage("Import a Module", "A field was left blank on the Module Import form.", "The module cannot be imported.", "", "",
          userHash, responseBodyArrayList);
        return;
      }

      // The owner value is spliced directly into SQL text below, so it must parse as an int before
      // anything is written.
      int ownerIntID;
      if (!int.TryParse(ownerID, out ownerIntID))
      {
        AppendHtmlTotalFeedbackMessage("Import a Module", "The owner chosen on the Module Import form is not valid.", "The module cannot be imported.", "", "",
          userHash, responseBodyArrayList);
        return;
      }
      // Rewriting ownerID from the parsed int keeps only digits and an optional minus sign. A
      // posted " 7 " becomes "7", because TryParse accepts surrounding white space.
      ownerID = ownerIntID.ToString();

      localHttpResponse = (HttpResponse) userHash["HttpResponse"];      
      comment = "";

      lineBeingExamined = null;
      
      ArrayList inputModuleArrayList = new ArrayList();
      // The upload is read into inputModuleArrayList with one string per entry, and each entry is
      // parsed as a line below. A false result stops the import before any database write.
      bool retTrue = getPostedFileIntoArrayList(personalFileNameHttpPostedFile, inputModuleArrayList);
      if(!retTrue) {
        AppendHtmlTotalFeedbackMessage("Import a Module", "An error occurred uploading the file", "so the module was not imported.", "", "If this error keeps happening, notify your Serf administrator.",
          userHash, responseBodyArrayList);
        return;
      }
      
      // moduleArrayList gathers every module section into one list. Each pool, item and diagnosis
      // section instead gets its own list inside the matching 2D list, so those sections can be
      // imported one at a time.
      ArrayList moduleArrayList = new ArrayList();
      ArrayList pools2DArrayList = new ArrayList();
      ArrayList items2DArrayList = new ArrayList();
      ArrayList diagnoses2DArrayList = new ArrayList();
      
      ArrayList currentArrayList = null;
      ArrayList current2DArrayList = null;
      

      int noise1;
      // These are local codes for the kind of the current section. importType starts as MODULE,
      // and -1 marks a header that names no recognised kind.
      int MODULE = 1;
      int MODULE_POOL = 2;
      int MODULE_ITEM = 3;
      int MODULE_DIAGNOSIS = 4;
      int importType = MODULE;
      
      int wordIndex = 0;
      int indexOfWord = 0;
      
      int iIndex = 0;
      // findStartOfExportedObject gives the index of the first line to parse, or -1. On -1 the
      // message is written straight to the HttpResponse and flushed, rather than added to
      // responseBodyArrayList.
      int sCaret = findStartOfExportedObject(inputModuleArrayList);
      if(sCaret == -1) {
        comment = "<p>First line of header invalid: " + lineBeingExamined;
        localHttpResponse.Write (comment);
        localHttpResponse.Flush ();
        return;
      }
  
      iIndex = sCaret;
      
      // Every line from the start index onward goes into whichever section list is current. A
      // header line opens a new section and is itself stored as that section's first entry, so
      // entry 0 of every section is its header.
      for(; iIndex < inputModuleArrayList.Count; iIndex++) {
        lineBeingExamined = (string) inputModuleArrayList[iIndex];
        
        // Headers are found case-insensitively by "serf exported", but the kind keywords below
        // match case-sensitively, and each later match overrides an earlier one. A header
        // containing both "Module" and "Pool" is classed as MODULE_POOL; one containing both
        // "Item" and "Diagnosis" is classed as MODULE_DIAGNOSIS.
        if(lineBeingExamined.ToLower().IndexOf("serf exported") != -1) {
          importType = -1;
          wordIndex = lineBeingExamined.IndexOf("Module");
          if(wordIndex != -1) {
            importType = MODULE;
          }
          wordIndex = lineBeingExamined.IndexOf("Pool");
          if(wordIndex != -1) {
            importType = MODULE_POOL;
          }
          wordIndex = lineBeingExamined.IndexOf("Item");
          if(wordIndex != -1) {
            importType = MODULE_ITEM;
          }
          wordIndex = lineBeingExamined.IndexOf("Diagnosis");
          if(wordIndex != -1) {
            importType = MODULE_DIAGNOSIS;
          }

          // A header that names none of the four kinds aborts the whole import before any database
          // write.
          if(importType == -1) {
            AppendHtmlTotalFeedbackMessage("Module Not Imported", "The receive mode could not be determined for the import type", lineBeingExamined, "", "",
              userHash, responseBodyArrayList);
            return;
          }
    
          // All module sections share moduleArrayList, so two module headers leave both sections
          // in one list with the first header at entry 0. Every other kind gets a fresh list
          // appended to its own 2D list.
          if(importType == MODULE) {
            currentArrayList = moduleArrayList;
          } else {
            currentArrayList = new ArrayList();
            current2DArrayList = currentArrayList;;
            
            if(importType == MODULE_POOL) {
              pools2DArrayList.Add (current2DArrayList);
            } else if(importType == MODULE_ITEM) {
              items2DArrayList.Add (current2DArrayList);
            } else if(importType == MODULE_DIAGNOSIS) {
              diagnoses2DArrayList.Add (current2DArrayList);
            }
          }
        }
        
        currentArrayList.Add (lineBeingExamined);
      }

      // These are parallel lists mapping each exported (old) ID to its newly assigned ID; entry n
      // of an Old list pairs with entry n of the matching New list. The pool, item and diagnosis
      // loops search the module, pool and item pairs after the calls that receive them.
      ArrayList exportedItemOldIDArrayList = new ArrayList();
      ArrayList exportedItemNewIDArrayList = new ArrayList();

      ArrayList exportedPoolOldIDArrayList = new ArrayList();
      ArrayList exportedPoolNewIDArrayList = new ArrayList();

      ArrayList exportedModuleOldIDArrayList = new ArrayList();
      ArrayList exportedModuleNewIDArrayList = new ArrayList();
      
      lineBeingExamined = (string) moduleArrayList[0];

      // The text between "ID=" and the next space is the exported module ID, and the text six
      // characters past that space is read as the module type. For a header ending "ID=12 Type=3",
      // the ID text is "12", and skipping " Type=" leaves "3". A non-numeric remainder makes
      // Convert.ToInt32 throw.
      wordIndex = lineBeingExamined.IndexOf ("ID=");
      indexOfWord = lineBeingExamined.IndexOf (" ", wordIndex);
      string exportedModuleIDNumeral = lineBeingExamined.Substring (wordIndex+3, indexOfWord - (wordIndex+3));
      
      ownerColumn = lineBeingExamined.Substring (indexOfWord + 6);
      int newModuleID = Convert.ToInt32 (ownerColumn);
 
      // GetIdentityForColumnInTable supplies the ModuleID for the new row. The same value becomes
      // the parent ID for the module section's lines and is reported in the success message.
      int nextModuleID = GetIdentityForColumnInTable("ModuleIndex", "ModuleID", userHash, responseBodyArrayList);
      
      // The JavaDate reading is stored as a quoted string. Each later pool, item and diagnosis
      // step takes its own fresh reading.
      JavaDate localJavaDate = new JavaDate();
      long lSeconds = localJavaDate.getTime();
      
      string sQuery;
      // The insert is positional, so the values must follow ModuleIndex's column order: new ID,
      // owner, module type from the header, timestamp, title.
      sQuery = "insert into ModuleIndex values (";
      sQuery = sQuery + nextModuleID;
      sQuery = sQuery + ", " + ownerID;
      sQuery = sQuery + ", " + newModuleID;
      sQuery = sQuery + ", '" + lSeconds.ToString() + "'";
      // The title's CRLF code is first turned into real line breaks, then critical characters
      // become HTML hex codes. Finally any remaining single quote is doubled so it cannot close
      // the SQL string literal early.
      sQuery = sQuery + ", '" + ConvertCriticalCharsToHtmlHexCodes (ReplaceCRLFCodeWithCRLF(title, userHash, responseBodyArrayList)).Replace("'", "''") + "'";
      sQuery = sQuery + ")";
      
      int localFlag;
      // A zero result from SubmitSQLExecuteNonQuery ends the import here, before any section is
      // imported.
      localFlag = SubmitSQLExecuteNonQuery(sQuery, userHash);
      
      if(localFlag == 0) {
        return;
      }
      
      string objectTag;

      // The module type from the header picks the tag passed to the section importer. Any value
      // other than strand, survey or diagnostic is imported under the Exam tag.
      objectTag = "Exam";
      if(newModuleID == c.MODULE_TYPE_STRAND) {
        objectTag = "Strand";
      } else if(newModuleID == c.MODULE_TYPE_SURVEY) {
        objectTag = "Survey";
      } else if(newModuleID == c.MODULE_TYPE_DIAGNOSTIC) {
        objectTag = "Diagnostic";
      }

      // Imports the module section's lines under nextModuleID into Modules, passing the module
      // Old/New lists that the pool loop searches next. ret starts from this call's result.
      bool ret = importFromArrayListIntoTable(nextModuleID, false, true, false, moduleArrayList, "Modules", objectTag,
                          exportedModuleOldIDArrayList, exportedModuleNewIDArrayList,
                          null, null, null, null,
                          title, null, null, userHash, responseBodyArrayList);
       
      iIndex = 0;
      // In each pool section, the header's text after "ID=" to the end of the line is the old ID
      // of the parent module.
      for(; iIndex < pools2DArrayList.Count ; iIndex++) {
        currentArrayList = (ArrayList) pools2DArrayList [iIndex];
        lineBeingExamined = (string) currentArrayList[0];
       
        wordIndex = lineBeingExamined.IndexOf ("ID=");
        string poolParentModuleID = lineBeingExamined.Substring (wordIndex + 3);
        
        // Entry 2 is read as the title line, so each pool section needs at least three lines. The
        // text after "Title: " becomes the pool title.
        lineBeingExamined = (string) currentArrayList[2];
        
        wordIndex = lineBeingExamined.IndexOf ("Title: ");
        string poolTitle = lineBeingExamined.Substring (wordIndex + 7);
        
        bool poolIsParentOfCurrentModule = false;
        noise1 = 0;
        string newPoolIDNumeral = "";
        string oldModuleID = "";
        // This is a linear search of the module old IDs; the paired new value becomes the PoolID
        // the update targets. If no old ID matches, the method returns with the ModuleIndex row
        // already inserted, and every remaining pool, item and diagnosis is skipped.
        while(!poolIsParentOfCurrentModule) {
          oldModuleID = (string) exportedModuleOldIDArrayList[noise1];
          if(oldModuleID.CompareTo(poolParentModuleID) == 0) {
            poolIsParentOfCurrentModule = true;
            newPoolIDNumeral = (string) exportedModuleNewIDArrayList [noise1];
          } else {
            noise1 = noise1+1;
            
            if(noise1 >= exportedModuleOldIDArrayList.Count) {
              return;
            }
          }
        }

        
        localJavaDate = new JavaDate();
        lSeconds = localJavaDate.getTime();
        
        // The pool row is updated in place rather than inserted. Owner, a fresh timestamp and the
        // escaped title are set on the PoolID mapped above.
        sQuery = "update PoolIndex set OwnerID = " + ownerID + ", TimeCreated = '" + lSeconds.ToString() + "', Title = '" + ConvertCriticalCharsToHtmlHexCodes (ReplaceCRLFCodeWithCRLF(poolTitle, userHash, responseBodyArrayList)).Replace("'", "''") + "' where PoolID = " + newPoolIDNumeral;
        
        localFlag = SubmitSQLExecuteNonQuery(sQuery, userHash);
        if(localFlag == 0) {
          return;
        }
        
        // The mapped ID must be numeric text for Convert.ToInt32. It becomes the parent ID for the
        // pool section's own lines.
        int iParentIntID = Convert.ToInt32 (newPoolIDNumeral);
       
        // The &= keeps ret false once any section fails, while the remaining sections are still
        // imported. The pool Old/New lists passed here are the ones the item loop searches.
        ret &= importFromArrayListIntoTable(iParentIntID, false, true, false, currentArrayList, "Pools", "Pool",
                                exportedPoolOldIDArrayList, exportedPoolNewIDArrayList,
                                null, null, null, null,
                                poolTitle, null, null, userHash, responseBodyArrayList);
      }

      iIndex = 0;
      for(; iIndex < items2DArrayList.Count ; iIndex++) {
        currentArrayList = (ArrayList) items2DArrayList [iIndex];
        
        lineBeingExamined = (string) currentArrayList[0];
      
        // The item header yields two values: the category is the text between "Type=" and the next
        // space, and the old parent pool ID is the text after the first "ID=". For "Type=2 ID=40"
        // these are "2" and "40".
        wordIndex = lineBeingExamined.IndexOf ("Type=");
        indexOfWord = lineBeingExamined.IndexOf (" ", wordIndex);
        string essence = lineBeingExamined.Substring (wordIndex + 5, indexOfWord - (wordIndex+5));
        
        wordIndex = lineBeingExamined.IndexOf ("ID=");
        string itemParentPoolID = lineBeingExamined.Substring (wordIndex + 3);
        
        lineBeingExamined = (string) currentArrayList[2];
        
        wordIndex = lineBeingExamined.IndexOf ("Title: ");
        string itemTitle = lineBeingExamined.Substring (wordIndex + 7);
        
        bool itemIsInWhateverPool = false;
        noise1 = 0;
        string newItemIDNumeral = "";
        string oldPoolID = "";
        // Unlike the pool search, a missing parent pool does not stop the import. newItemIDNumeral
        // becomes null, which ends the loop, a note is appended to comment, and this item is
        // skipped. The count check comes first, so an empty pool list is handled too.
        while(!itemIsInWhateverPool && newItemIDNumeral != null) {
          if(noise1 >= exportedPoolOldIDArrayList.Count) {
            newItemIDNumeral = null;
            comment = comment + "<p>The test item entitled " + itemTitle + " was not imported because it's not included in any of the item pools.";
          } else {
            oldPoolID = (string) exportedPoolOldIDArrayList[noise1];
            if(oldPoolID.CompareTo(itemParentPoolID) == 0) {
              itemIsInWhateverPool = true;
              newItemIDNumeral = (string) exportedPoolNewIDArrayList [noise1];
            } else {
              noise1 = noise1+1;
            }
          }
        }

        if(newItemIDNumeral != null) {
          int itemCategory;
          // A category that is not an integer ends the whole import at this point, leaving all
          // earlier rows in place.
          if(!int.TryParse(essence, out itemCategory)) {
            return;
          }

          localJavaDate = new JavaDate();
          lSeconds = localJavaDate.getTime();
          
          // Owner, category, a fresh timestamp and the escaped title are set on the ItemIndex row
          // whose ItemID is the new value mapped from the parent pool's old ID.
          sQuery = "update ItemIndex set OwnerID = " + ownerID + ", Category = " + itemCategory + ", TimeCreated = '" + lSeconds.ToString() + "', Title = '" + ConvertCriticalCharsToHtmlHexCodes (ReplaceCRLFCodeWithCRLF(itemTitle, userHash, responseBodyArrayList)).Replace("'", "''") + "' where ItemID = " + newItemIDNumeral;
          
          localFlag = SubmitSQLExecuteNonQuery(sQuery, userHash);
          if(localFlag == 0) {
            return;
          }
          
          int iParentIntID = Convert.ToInt32 (newItemIDNumeral);
         
          // Besides the item Old/New lists, which the diagnosis loop searches next, this call also
          // receives the pool Old/New lists.
          ret &= importFromArrayListIntoTable(iParentIntID, false, true, false, currentArrayList, "Items", "TestItem",
                                  exportedItemOldIDArrayList, exportedItemNewIDArrayList,
                                  null, null, exportedPoolOldIDArrayList, exportedPoolNewIDArrayList, 
                                  itemTitle, null, null, userHash, responseBodyArrayList);
        }
      }

      iIndex = 0;
      // Each diagnosis header's text after "ID=" is the old ID of the item that refers to it. That
      // ID is looked up in the item Old list to find the diagnosis's new parent ID.
      for(; iIndex < diagnoses2DArrayList.Count ; iIndex++) {
        currentArrayList = (ArrayList) diagnoses2DArrayList [iIndex];
        
        lineBeingExamined = (string) currentArrayList[0];
        
        wordIndex = lineBeingExamined.IndexOf ("ID=");
        string referringItemID = lineBeingExamined.Substring (wordIndex + 3);
        
        bool diagnosisWasReferredTo = false;
        bool excuse = false;
        noise1 = 0;
        string newDiagnosisIDNumeral = "";
        string oldItemID = "";
        // excuse ends the search once the item list is empty or every entry has been checked, so
        // the index never runs past the end of the list.
        while(!diagnosisWasReferredTo && !excuse) {
          if(exportedItemOldIDArrayList.Count == 0) {
            excuse = true;
          } else {
            oldItemID = (string) exportedItemOldIDArrayList[noise1];
            
            if(oldItemID.CompareTo(referringItemID) == 0) {
              diagnosisWasReferredTo = true;
              newDiagnosisIDNumeral = (string)exportedItemNewIDArrayList [noise1];
            } else {
              noise1 = noise1+1;
              
              if(noise1 >= exportedItemOldIDArrayList.Count) {
                excuse = true;
              }
            }
          }
        }
        
        // An unmatched diagnosis only adds a feedback message; the loop moves on to the next
        // diagnosis and ret is unchanged, so the success text can still follow.
        if(excuse) {
          string diagnosisMessage = " The ID of the diagnosis is " + referringItemID + ".";
          AppendHtmlTotalFeedbackMessage("Pool Not Imported", "A diagnosis that was included along with this syllabus was not referred to on the syllabus or one of its modules or items and therefore was not imported.", "The imported pool was not created.", diagnosisMessage, "",
            userHash, responseBodyArrayList);
        }

        if(!excuse) {
          int iParentIntID = Convert.ToInt32 (newDiagnosisIDNumeral);
          
          localJavaDate = new JavaDate();
          lSeconds = localJavaDate.getTime();
          
          // A diagnosis gets an empty title and no Old/New lists. Instead, the owner and a fresh
          // timestamp are handed to the importer as its last two strings.
          ret &= importFromArrayListIntoTable(iParentIntID, false, true, false, currentArrayList, "Diagnoses", "Diagnosis",
                                  null, null, null, null,
                                  null, null,
                                  "", ownerID, lSeconds.ToString(), userHash, responseBodyArrayList);
        }
      }
      
      
      // ret is false if the module import or any later section import returned false. These lines
      // are written straight to the HttpResponse and flushed.
      if(!ret) {
        localHttpResponse.Write("<p>Module Not Imported");
        localHttpResponse.Write("<br>An error occurred reading values into the Modules table.");
        localHttpResponse.Write("<br>The imported module was not created.");
        localHttpResponse.Write("<br>The input file probably has been corrupted.");
        localHttpResponse.Flush();
        return;
      }
      
      // On success, the user's title is shown HTML-encoded after its CRLF code is replaced,
      // followed by the ModuleID assigned at the start.
      comment = "The Module named \"" + HttpUtility.HtmlEncode(ReplaceCRLFCodeWithCRLF(title, userHash, responseBodyArrayList)) + "\"";
      string memo2 = "has been imported into ModuleID " + nextModuleID + ".";
      localHttpResponse.Write("<p>" + comment);
      localHttpResponse.Write("<br>" + memo2);
      localHttpResponse.Flush();
    }
  }
}
