/*
 * Reads an item's rows from the Items table into parallel lists, writes paired opening and closing
 * HTML div wrappers, and handles form posts that place items, exams, strands, surveys,
 * self-assessments and sections onto the current syllabus. The wrapper methods share state through
 * flags in the per-user Hashtable, so a close call writes a closing tag only when the matching
 * open call has run. The insert handlers read their fields from the HttpRequest stored under
 * "HttpRequest" and the current syllabus ID stored under "Syllabus". They reject missing required
 * fields, check edit rights through Syllabus, then either attach an existing record or create a
 * new one. A newly created record has its event inserted, the syllabus cache reloaded, and its
 * editor opened, in that order.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Collections;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Serf
   {
   public partial class Item : Serf.Utility
      {
      /// <summary>
      /// Appends one element per Items row to each of the six value lists and returns the row
      /// count. Rows come in Position order, and every list grows by the same count, so index i in
      /// each list describes the same row only if the lists start with equal lengths. The lists are
      /// appended to and never cleared. The result is 0, with no list touched, when sItemID is not
      /// an integer or no row matches. userHash is passed through to the query call, and
      /// responseBodyArrayList is not used here.
      /// </summary>
      public int collectItemEntriesIntoArrayLists (string sItemID, 
                                                   ArrayList parameterArrayList, 
                                                   ArrayList textArrayList, 
                                                   ArrayList positionArrayList, 
                                                   ArrayList shuffleArrayList,
                                                   ArrayList feedbackArrayList, 
                                                   ArrayList wrongbackArrayList,
                                                   Hashtable userHash, 
                                                   ArrayList responseBodyArrayList)
         { int n = 0;
           int parameter = 0;
           string sText = "";
           int position = 0;
           int shuffle = 0;
           string sFeedback = "";
           string sWrongback = "";
           int nItemID;
           // Only a value that parses as an int reaches the SQL text. For example, "12" builds
           // "... where ItemID = 12 order by Position", while "12a" or "" returns 0 at once.
           if (!int.TryParse (sItemID, out nItemID)) return 0;
           string sCmd = "Select * from Items where ItemID = " + nItemID + " order by Position";
           SqlDataReader reader = SubmitSqlExecuteReader (sCmd, true, userHash);
           // The first Read happens here, so the loop below starts on a row that is already
           // loaded. If there are no rows, the reader is closed and 0 is returned before any list
           // changes.
           if (!reader.Read())
              { if (reader != null) reader.Close();
                return 0;
              }
           // This works as a do-while loop: the body handles the current row and then decides from
           // the next Read whether to go round again.
           bool bStillHaveRows = true;
           while (bStillHaveRows)
              { n += 1;
                // Unboxing with (int) throws InvalidCastException on a database NULL, so
                // Parameter, Position and Shuffle must be non-null integer columns.
                parameter = (int)reader["Parameter"];
                parameterArrayList.Add (parameter);
                // The "as string" cast turns a DBNull into null, and the else branch then makes it
                // "". Text, Feedback and Wrongback therefore always enter their lists as trimmed
                // non-null strings.
                sText = reader["Text"] as string;
                if (sText != null) sText = sText.Trim();
                   else sText = "";
                textArrayList.Add (sText);
                position = (int)reader["Position"];
                positionArrayList.Add (position);
                shuffle = (int)reader["Shuffle"];
                shuffleArrayList.Add (shuffle);
               sFeedback = reader["Feedback"] as string;
                if (sFeedback != null) sFeedback = sFeedback.Trim();
                   else sFeedback = "";
                feedbackArrayList.Add (sFeedback);
                sWrongback = reader["Wrongback"] as string;
                if (sWrongback != null) sWrongback = sWrongback.Trim();
                   else sWrongback = "";
                wrongbackArrayList.Add (sWrongback);

                // Advancing here means the final false from Read ends the loop without processing
                // a row that does not exist.
                bStillHaveRows = reader.Read();
              }
           reader.Close();
           // n counts each loop pass, so it equals the number of rows read and the number of
           // elements added to each list.
           return n;
         }

      /// <summary>
      /// The flag is created as false on first use. The opening div is written only while the flag
      /// is false, so repeated calls write one opening tag until layoutItemCloseExamWrapper resets
      /// the flag.
      /// </summary>
      public void layoutItemOpenExamWrapper (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutDivExamWrapperIsOpened"))
              { userHash.Add ("bLayoutDivExamWrapperIsOpened", false);
              }
           if (!(bool)userHash["bLayoutDivExamWrapperIsOpened"])
              { BeginHtmlDivAsClass ("exam", responseBodyArrayList);
                userHash["bLayoutDivExamWrapperIsOpened"] = true;
              }
         }
      /// <summary>
      /// This is the mirror of the exam opener. The closing tag is written only when the flag says
      /// the div is open, so calling it with nothing open writes nothing and just leaves the flag
      /// at false.
      /// </summary>
      public void layoutItemCloseExamWrapper (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutDivExamWrapperIsOpened"))
              { userHash.Add ("bLayoutDivExamWrapperIsOpened", false);
              }
           if ((bool)userHash["bLayoutDivExamWrapperIsOpened"])
              { ConcludeHtmlDiv ("exam", responseBodyArrayList);
                userHash["bLayoutDivExamWrapperIsOpened"] = false;
              }
         }
      /// <summary>
      /// Any open syllabus event appendix wrapper is closed first, so the item div does not start
      /// inside it. Unlike the other openers in this file, this method writes an opening item div
      /// on every call, whatever the flag already says. Afterwards the flag is true.
      /// </summary>
      public void layoutItemOpenItemWrapper (Hashtable userHash, ArrayList responseBodyArrayList)
         { Syllabus syllabus = new Syllabus ();
           if (userHash.Contains ("bLayoutDivSyllabusEventAppendixIsOpened") && (bool)userHash["bLayoutDivSyllabusEventAppendixIsOpened"])
              { syllabus.layoutSyllabusCloseEventAppendixWrapper (userHash, responseBodyArrayList);
              }
           if (!userHash.Contains ("bLayoutDivItemWrapperIsOpened"))
              { userHash.Add ("bLayoutDivItemWrapperIsOpened", true);
              }
           BeginHtmlDivAsClass ("item", responseBodyArrayList);
           userHash["bLayoutDivItemWrapperIsOpened"] = true;
         }
      /// <summary>
      /// The closing item tag is written only when the flag is true, and the flag is then cleared.
      /// After that, a second close writes nothing until the next layoutItemOpenItemWrapper.
      /// </summary>
      public void layoutItemCloseItemWrapper (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutDivItemWrapperIsOpened"))
              { userHash.Add ("bLayoutDivItemWrapperIsOpened", false);
              }
           if ((bool)userHash["bLayoutDivItemWrapperIsOpened"])
              { ConcludeHtmlDiv ("item", responseBodyArrayList);
                userHash["bLayoutDivItemWrapperIsOpened"] = false;
              }
         }
      /// <summary>
      /// Opens a wrapper whose CSS class is chosen by the caller, and records that class under
      /// "TypeOfItemWrapperDiv" so the close method can name the same div. While a wrapper is
      /// already open, the call is ignored entirely. A different sDivName then neither opens a
      /// second div nor replaces the recorded name.
      /// </summary>
      public void layoutItemOpenTypeOfItemWrapper (string sDivName, Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutTypeOfItemWrapperIsOpened"))
              { userHash.Add ("bLayoutTypeOfItemWrapperIsOpened", false);
              }
           if (!(bool)userHash["bLayoutTypeOfItemWrapperIsOpened"])
              { BeginHtmlDivAsClass (sDivName, responseBodyArrayList);
                userHash["bLayoutTypeOfItemWrapperIsOpened"] = true;
                // The name is stored every time the flag turns true. That keeps
                // "TypeOfItemWrapperDiv" present whenever layoutItemCloseTypeOfItemWrapper finds
                // the flag set.
                if (!userHash.Contains("TypeOfItemWrapperDiv"))
                   { userHash.Add ("TypeOfItemWrapperDiv", sDivName);
                   }
                else
                   { userHash["TypeOfItemWrapperDiv"] = sDivName;
                   }
              }
         }
      /// <summary>
      /// Closes whatever type-of-item div was last opened, using the stored class name rather than
      /// taking a parameter. It does nothing when no such wrapper is open.
      /// </summary>
      public void layoutItemCloseTypeOfItemWrapper (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutTypeOfItemWrapperIsOpened"))
              { userHash.Add ("bLayoutTypeOfItemWrapperIsOpened", false);
              }
           if ((bool)userHash["bLayoutTypeOfItemWrapperIsOpened"])
              { string sDivName = (string)userHash["TypeOfItemWrapperDiv"];
                ConcludeHtmlDiv (sDivName, responseBodyArrayList);
                userHash["bLayoutTypeOfItemWrapperIsOpened"] = false;
              }
         }
      /// <summary>
      /// Same open-once pattern for the "multiple_choices" div. Calls made while it is already open
      /// write nothing, which lets every choice call this before writing its own markup.
      /// </summary>
      public void layoutItemOpenMultipleChoiceIfNotAlreadyOpened (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutDivMultipleChoiceWrapperIsOpened"))
              { userHash.Add ("bLayoutDivMultipleChoiceWrapperIsOpened", false);
              }
           if (!(bool)userHash["bLayoutDivMultipleChoiceWrapperIsOpened"])
              { BeginHtmlDivAsClass ("multiple_choices", responseBodyArrayList);
                userHash["bLayoutDivMultipleChoiceWrapperIsOpened"] = true;
              }
         }
      /// <summary>
      /// Writes the closing "multiple_choices" tag only when the matching opener has run since the
      /// last close. A missing flag is first created as false.
      /// </summary>
      public void layoutItemCloseMultipleChoice (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutDivMultipleChoiceWrapperIsOpened"))
              { userHash.Add ("bLayoutDivMultipleChoiceWrapperIsOpened", false);
              }
           if ((bool)userHash["bLayoutDivMultipleChoiceWrapperIsOpened"])
              { ConcludeHtmlDiv ("multiple_choices", responseBodyArrayList);
                userHash["bLayoutDivMultipleChoiceWrapperIsOpened"] = false;
              }
         }
      /// <summary>
      /// Same open-once pattern for the "image" div, tracked by its own flag, so it is independent
      /// of the other wrappers' state.
      /// </summary>
      public void layoutItemOpenImageIfNotAlreadyOpened (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutDivImageWrapperIsOpened"))
              { userHash.Add ("bLayoutDivImageWrapperIsOpened", false);
              }
           if (!(bool)userHash["bLayoutDivImageWrapperIsOpened"])
              { BeginHtmlDivAsClass ("image", responseBodyArrayList);
                userHash["bLayoutDivImageWrapperIsOpened"] = true;
              }
         }
      /// <summary>
      /// Writes the closing "image" tag only when the image flag is true, then clears it so the
      /// next opener starts a new div.
      /// </summary>
      public void layoutItemCloseImage (Hashtable userHash, ArrayList responseBodyArrayList)
         { if (!userHash.Contains ("bLayoutDivImageWrapperIsOpened"))
              { userHash.Add ("bLayoutDivImageWrapperIsOpened", false);
              }
           if ((bool)userHash["bLayoutDivImageWrapperIsOpened"])
              { ConcludeHtmlDiv ("image", responseBodyArrayList);
                userHash["bLayoutDivImageWrapperIsOpened"] = false;
              }
         }
      /// <summary>
      /// Places an item event on the current syllabus. If the request names an existing item
      /// (ItemID neither empty nor "0"), only the event is inserted. Otherwise a new item is
      /// created, its event is inserted, the cache is reloaded, and the item editor opens on the
      /// new event. Each validation failure writes a feedback message and returns without changing
      /// anything.
      /// </summary>
      public void insertItem (Hashtable userHash, ArrayList responseBodyArrayList)
         { int nSyllabusID = (int)userHash["Syllabus"];
           if (nSyllabusID == 0)
              { DisplaySyllabusNotConnectedError (userHash, responseBodyArrayList);
                return;
              }
           HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
           string sItemID = httpRequest["ItemID"];
           string sTitle = httpRequest["Title"];
           string sColumns = httpRequest["Columns"];
           string sWeight = httpRequest["Weight"];
           string sDays = httpRequest["Days"];
           string sEventID = httpRequest["EventID"];
           string sCategory = httpRequest["Category"];
           string sIndexing = httpRequest["Indexing"];
           string sIndexLabel = httpRequest["IndexLabel"];
           string sIndexIcon = httpRequest["IndexIcon"];
           // The event ID is always required. ToString on a string returns the same string, so
           // this test is true for a missing or empty field.
           if (sEventID == null || sEventID.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no event ID was provided.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           // A title may be left out only when an ItemID is supplied. Missing both stops the
           // request, while a title with no ItemID leads to creating a new item.
           if (sTitle == null || sTitle.ToString().CompareTo("") == 0)
              { if (sItemID == null || sItemID.ToString().CompareTo("") == 0)
                   { AppendHtmlTotalFeedbackMessage
                        ("Item Not Created",
                         "The item was not created because no title or ItemID was provided.", "", "", "", userHash, responseBodyArrayList);
                     return;
                   }
              }
           if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no category was specified.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           string syllabusEventID = "";
        	 string titleWithHtmlSymbols = ConvertCriticalCharsToHtmlHexCodes (sTitle);
           // Titles longer than 251 characters are cut to 252. For example, a 300-character
           // converted title keeps characters 0 to 251. A 252-character title passes through
           // Substring whole, and one of 251 or fewer is never touched.
           if (titleWithHtmlSymbols.Length > 251) titleWithHtmlSymbols = titleWithHtmlSymbols.Substring (0, 252);
           Syllabus currentSyllabus = new Syllabus();
           // The rights check comes after validation and before any database write, so a refused
           // user gets no item or event created.
           if (!currentSyllabus.doesUserHaveRightToEditCurrentSyllabus (userHash, responseBodyArrayList))
              { return;
              }
           string sClickMessage = "0";
           // "0" counts the same as an absent ItemID. Only a real ID takes this branch, which
           // inserts the event with the true flag and opens no editor.
           if (sItemID != null && sItemID.ToString().CompareTo("") != 0 && sItemID.ToString().CompareTo("0") != 0)
              { currentSyllabus.insertEventIntoSyllabus
                   (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sItemID, sIndexing,
                    sIndexLabel, sIndexIcon, 
                    titleWithHtmlSymbols, sColumns, "3", sClickMessage, nSyllabusID, true, userHash, responseBodyArrayList);
              }
           else
              {
                // The new item is created from the raw posted title, not the HTML-converted one. A
                // return value of -1 signals failure and ends the request before any event is
                // inserted.
                int nItemID = createItemInItemIndex (sTitle, sCategory, userHash, responseBodyArrayList);
                if (nItemID == -1) return;
                sItemID = "" + nItemID;
                // The new item's ID goes in the same argument slot that the existing-item branch
                // uses. The false flag and the captured return value set this branch apart, since
                // the return value becomes the event ID the editor opens.
                int nNewEventID = currentSyllabus.insertEventIntoSyllabus
                     (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sItemID, sIndexing,
                      sIndexLabel, sIndexIcon, 
                      titleWithHtmlSymbols, sColumns, "3", sClickMessage, nSyllabusID, false, userHash, responseBodyArrayList);
                // The cache is reloaded after the insert and before editItem, so the reload
                // reflects the event just added.
                currentSyllabus.loadSyllabusIntoCache (true, nSyllabusID, userHash, responseBodyArrayList);
                string sSyllabusID = "" + nSyllabusID;
                sEventID = "" + nNewEventID;
                editItem (sEventID, sItemID, "", sSyllabusID, "", "", "", "", userHash, responseBodyArrayList);
              }
         }
      /// <summary>
      /// Places an exam on the current syllabus. When ModuleID names an existing module, it is
      /// inserted unless it is already on some syllabus. Otherwise a new module is created and
      /// registered, its event is inserted, and the module editor opens. Validation and the rights
      /// check follow the same order as insertItem.
      /// </summary>
      public void insertExam (Hashtable userHash, ArrayList responseBodyArrayList)
         { int nSyllabusID = (int)userHash["Syllabus"];
           if (nSyllabusID == 0)
              { DisplaySyllabusNotConnectedError (userHash, responseBodyArrayList);
                return;
              }
           string syllabusEventID = "";
           string sAuthorAdvisory = "";
           HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
           string sText = httpRequest["Text"];
           string sFormat = httpRequest["Format"];
           string sModuleID = httpRequest["ModuleID"];
           string sTitle = httpRequest["Title"];
           string sType = httpRequest["Type"];
           string sColumns = httpRequest["Columns"];
           string sWeight = httpRequest["Weight"];
           string sDays = httpRequest["Days"];
           string sEventID = httpRequest["EventID"];
           string sCategory = httpRequest["Category"];
           string sIndexing = httpRequest["Indexing"];
           string sIndexLabel = httpRequest["IndexLabel"];
           string sIndexIcon = httpRequest["IndexIcon"];
           if (sEventID == null || sEventID.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no event ID was provided.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           // As in insertItem, a missing title is allowed only when a module ID is given for
           // reuse.
           if (sTitle == null || sTitle.ToString().CompareTo("") == 0)
              { if (sModuleID == null || sModuleID.ToString().CompareTo("") == 0)
                   { AppendHtmlTotalFeedbackMessage
                        ("Exam Not Created",
                         "The exam was not created because no title or ItemID was provided.", "", "", "", userHash, responseBodyArrayList);
                     return;
                   }
              }
           if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no category was specified.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           string syllabusModuleID = "";
           Syllabus syllabus = new Syllabus();
           if (!syllabus.doesUserHaveRightToEditCurrentSyllabus (userHash, responseBodyArrayList))
              { return;
              }
           string titleWithHtmlSymbols = ConvertCriticalCharsToHtmlHexCodes (sTitle);
           if (titleWithHtmlSymbols.Length > 251) titleWithHtmlSymbols = titleWithHtmlSymbols.Substring (0, 252);
           // An existing module may appear on only one syllabus. If the check finds it in use, an
           // advisory is shown and the syllabus editor is redisplayed at the posted event, without
           // inserting anything.
           if (sModuleID != null && sModuleID.ToString().CompareTo("") != 0 && sModuleID.ToString().CompareTo("0") != 0)
              { bool bModuleAlreadyExistsOnSomeSyllabus = DoesModuleAlreadyExistOnSomeSyllabus
                   (sModuleID, nSyllabusID.ToString(), userHash, responseBodyArrayList);
                if (bModuleAlreadyExistsOnSomeSyllabus)
                   { AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);
                     sAuthorAdvisory = "The exam you just attempted to insert already is in use on some " +
                        "syllabus, and you may not insert the same exam again. You must either delete the current " +
                        "instance of this exam from the syllabus, or you can insert a new exam and use it to present " +
                        "the same items. The reason for this restriction is to enable you to  alter the parameters " +
                        "of the new exam apart from those of the exam that's in use.";
                     AppendHtmlAuthorAdvisory (sAuthorAdvisory, userHash, responseBodyArrayList);
                     // Convert.ToInt32 throws FormatException on a non-numeric string, so this
                     // path needs EventID to be an integer string, not just non-empty.
                     int nEventID = Convert.ToInt32 (sEventID);
                     syllabus.editSyllabus (nEventID, userHash, responseBodyArrayList);
                     return;
                   }
                syllabusModuleID = "0";
                // The arguments keep the positions used in insertItem, but carry different values.
                // sText sits where insertItem passes the item ID, sModuleID where it passes the
                // title, sFormat in place of "3", and syllabusModuleID ("0") where it passes the
                // click message.
                syllabus.insertEventIntoSyllabus
                   (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing, 
                    sIndexLabel, sIndexIcon, 
                    sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, true, userHash, responseBodyArrayList);
                // The posted event ID is reused for redisplay here, because this call's return
                // value is not kept.
                int nNewEventID = Convert.ToInt32 (sEventID);
                syllabus.editSyllabus (nNewEventID, userHash, responseBodyArrayList);
              }
           else
              {
                // A new module is created from the posted title, type, weight and days. The value
                // -1 marks failure and stops the request before the syllabus is touched.
                int nModuleID = createModuleAndRegisterItInModuleIndex
                     (sTitle, sType, sWeight, sDays, userHash, responseBodyArrayList);
                if (nModuleID == -1) return;
                syllabusModuleID = "0";
                sModuleID = "" + nModuleID;
                int nNewEventID = syllabus.insertEventIntoSyllabus
                     (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing,
                      sIndexLabel, sIndexIcon, 
                      sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, false, userHash, responseBodyArrayList);
                // The cache is reloaded before editModule opens the new module by the event ID
                // that insertEventIntoSyllabus returned.
                syllabus.loadSyllabusIntoCache (true, nSyllabusID, userHash, responseBodyArrayList);
                editModule ("" + nNewEventID, sModuleID, "" + nSyllabusID, userHash, responseBodyArrayList);
              }
         }
      /// <summary>
      /// Follows the same steps as insertExam for a strand, differing only in the message and
      /// advisory wording. It has the same rules: EventID is required, title or ModuleID is
      /// required, category is required, and a reused module must not already be on any syllabus.
      /// </summary>
      public void insertStrand (Hashtable userHash, ArrayList responseBodyArrayList)
         { int nSyllabusID = (int)userHash["Syllabus"];
           if (nSyllabusID == 0)
              { DisplaySyllabusNotConnectedError (userHash, responseBodyArrayList);
                return;
              }
           string syllabusEventID = "";
           string sAuthorAdvisory = "";
           HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
           string sText = httpRequest["Text"];
           string sFormat = httpRequest["Format"];
           string sModuleID = httpRequest["ModuleID"];
           string sTitle = httpRequest["Title"];
           string sType = httpRequest["Type"];
           string sColumns = httpRequest["Columns"];
           string sWeight = httpRequest["Weight"];
           string sDays = httpRequest["Days"];
           string sEventID = httpRequest["EventID"];
           string sCategory = httpRequest["Category"];
           string sIndexing = httpRequest["Indexing"];
           string sIndexLabel = httpRequest["IndexLabel"];
           string sIndexIcon = httpRequest["IndexIcon"];
           if (sEventID == null || sEventID.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no event ID was provided.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           if (sTitle == null || sTitle.ToString().CompareTo("") == 0)
              { if (sModuleID == null || sModuleID.ToString().CompareTo("") == 0)
                   { AppendHtmlTotalFeedbackMessage
                        ("Strand Not Created",
                         "The strand was not created because no title or ItemID was provided.", "", "", "", userHash, responseBodyArrayList);
                     return;
                   }
              }
           if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no category was specified.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           string syllabusModuleID = "";
           Syllabus syllabus = new Syllabus();
           if (!syllabus.doesUserHaveRightToEditCurrentSyllabus (userHash, responseBodyArrayList))
              { return;
              }
           string titleWithHtmlSymbols = ConvertCriticalCharsToHtmlHexCodes (sTitle);
           if (titleWithHtmlSymbols.Length > 251) titleWithHtmlSymbols = titleWithHtmlSymbols.Substring (0, 252);
           // A ModuleID of "0" or "" leads to creating a new strand module instead of reusing one.
           if (sModuleID != null && sModuleID.ToString().CompareTo("") != 0 && sModuleID.ToString().CompareTo("0") != 0)
              { bool bModuleAlreadyExistsOnSomeSyllabus = DoesModuleAlreadyExistOnSomeSyllabus
                   (sModuleID, nSyllabusID.ToString(), userHash, responseBodyArrayList);
                if (bModuleAlreadyExistsOnSomeSyllabus)
                   { AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);
                     sAuthorAdvisory = "The strand you just attempted to insert already is in use on some " +
                        "syllabus, and you may not insert the same strand again. You must either delete the current " +
                        "instance of this strand from the syllabus, or you can insert a new strand and use it to present " +
                        "the same items.  The reason for this restriction is to enable you to  alter the parameters " +
                        "of the new strand apart from those of the strand that's in use.";
                     AppendHtmlAuthorAdvisory (sAuthorAdvisory, userHash, responseBodyArrayList);
                     // The posted EventID must be an integer string here, or Convert.ToInt32
                     // throws before the syllabus is redisplayed.
                     int nEventID = Convert.ToInt32 (sEventID);
                     syllabus.editSyllabus (nEventID, userHash, responseBodyArrayList);
                     return;
                   }
                syllabusModuleID = "0";
                syllabus.insertEventIntoSyllabus
                   (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing,
                    sIndexLabel, sIndexIcon, 
                    sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, true, userHash, responseBodyArrayList);
                int nNewEventID = Convert.ToInt32 (sEventID);
                syllabus.editSyllabus (nNewEventID, userHash, responseBodyArrayList);
              }
           else
              {
                // On success, the new module's ID is turned into a string so it can fill the
                // module slot of the event insert and be passed to editModule.
                int nModuleID = createModuleAndRegisterItInModuleIndex
                     (sTitle, sType, sWeight, sDays, userHash, responseBodyArrayList);
                if (nModuleID == -1) return;
                syllabusModuleID = "0";
                sModuleID = "" + nModuleID;
                int nNewEventID = syllabus.insertEventIntoSyllabus
                     (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing,
                      sIndexLabel, sIndexIcon,  
                      sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, false, userHash, responseBodyArrayList);
                syllabus.loadSyllabusIntoCache (true, nSyllabusID, userHash, responseBodyArrayList);
                string sSyllabusID = "" + nSyllabusID;
                string sNewEventID = "" + nNewEventID;
                editModule (sNewEventID, sModuleID, sSyllabusID, userHash, responseBodyArrayList);
              }
         }
      /// <summary>
      /// Follows the same steps as insertExam for a survey. An existing module is attached to the
      /// posted event, while a missing one is created and then opened in the module editor on the
      /// newly returned event.
      /// </summary>
      public void insertSurvey (Hashtable userHash, ArrayList responseBodyArrayList)
         { int nSyllabusID = (int)userHash["Syllabus"];
           if (nSyllabusID == 0)
              { DisplaySyllabusNotConnectedError (userHash, responseBodyArrayList);
                return;
              }
           string syllabusEventID = "";
           string sAuthorAdvisory = "";
           HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
           string sText = httpRequest["Text"];
           string sFormat = httpRequest["Format"];
           string sModuleID = httpRequest["ModuleID"];
           string sTitle = httpRequest["Title"];
           string sType = httpRequest["Type"];
           string sColumns = httpRequest["Columns"];
           string sWeight = httpRequest["Weight"];
           string sDays = httpRequest["Days"];
           string sEventID = httpRequest["EventID"];
           string sCategory = httpRequest["Category"];
           string sIndexing = httpRequest["Indexing"];
           string sIndexLabel = httpRequest["IndexLabel"];
           string sIndexIcon = httpRequest["IndexIcon"];
           if (sEventID == null || sEventID.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no event ID was provided.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           if (sTitle == null || sTitle.ToString().CompareTo("") == 0)
              { if (sModuleID == null || sModuleID.ToString().CompareTo("") == 0)
                   { AppendHtmlTotalFeedbackMessage
                        ("Survey Not Created",
                         "The survey was not created because no title or ItemID was provided.", "", "", "", userHash, responseBodyArrayList);
                     return;
                   }
              }
           if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no category was specified.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           string syllabusModuleID = "";
           Syllabus syllabus = new Syllabus();
           if (!syllabus.doesUserHaveRightToEditCurrentSyllabus (userHash, responseBodyArrayList))
              { return;
              }
           string titleWithHtmlSymbols = ConvertCriticalCharsToHtmlHexCodes (sTitle);
           if (titleWithHtmlSymbols.Length > 251) titleWithHtmlSymbols = titleWithHtmlSymbols.Substring (0, 252);
           // Reusing a survey module is refused when DoesModuleAlreadyExistOnSomeSyllabus reports
           // it in use anywhere. The author is pointed to insert a new survey instead.
           if (sModuleID != null && sModuleID.ToString().CompareTo("") != 0 && sModuleID.ToString().CompareTo("0") != 0)
              { bool bModuleAlreadyExistsOnSomeSyllabus = DoesModuleAlreadyExistOnSomeSyllabus
                   (sModuleID, nSyllabusID.ToString(), userHash, responseBodyArrayList);
                if (bModuleAlreadyExistsOnSomeSyllabus)
                   { AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);
                     sAuthorAdvisory = "The survey you just attempted to insert already is in use on some " +
                        "syllabus, and you may not insert the same survey again. You must either delete the current " +
                        "instance of this survey from the syllabus, or you can insert a new survey and use it to present " +
                        "the same items.  The reason for this restriction is to enable you to  alter the parameters " +
                        "of the new survey apart from those of the survey that's in use.";
                     AppendHtmlAuthorAdvisory (sAuthorAdvisory, userHash, responseBodyArrayList);
                     int nEventID = Convert.ToInt32 (sEventID);
                     syllabus.editSyllabus (nEventID, userHash, responseBodyArrayList);
                     return;
                   }
                syllabusModuleID = "0";
                syllabus.insertEventIntoSyllabus
                   (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing,
                    sIndexLabel, sIndexIcon, 
                    sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, true, userHash, responseBodyArrayList);
                int nNewEventID = Convert.ToInt32 (sEventID);
                syllabus.editSyllabus (nNewEventID, userHash, responseBodyArrayList);
              }
           else
              {
                // Creation failure (-1) returns without writing feedback from this method, so any
                // message must come from the create call itself.
                int nModuleID = createModuleAndRegisterItInModuleIndex
                     (sTitle, sType, sWeight, sDays, userHash, responseBodyArrayList);
                if (nModuleID == -1) return;
                syllabusModuleID = "0";
                sModuleID = "" + nModuleID;
                int nNewEventID = syllabus.insertEventIntoSyllabus
                     (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing,
                      sIndexLabel, sIndexIcon, 
                      sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, false, userHash, responseBodyArrayList);
                syllabus.loadSyllabusIntoCache (true, nSyllabusID, userHash, responseBodyArrayList);
                string sSyllabusID = "" + nSyllabusID;
                string sNewEventID = "" + nNewEventID;
                editModule (sNewEventID, sModuleID, sSyllabusID, userHash, responseBodyArrayList);
              }
         }
      /// <summary>
      /// Follows the same steps as insertExam for a self-assessment. Only the titles and advisory
      /// text differ, which name it a self-assessment or assessment.
      /// </summary>
      public void insertDiagnostic (Hashtable userHash, ArrayList responseBodyArrayList)
         { int nSyllabusID = (int)userHash["Syllabus"];
           if (nSyllabusID == 0)
              { DisplaySyllabusNotConnectedError (userHash, responseBodyArrayList);
                return;
              }
           string syllabusEventID = "";
           string sAuthorAdvisory = "";
           HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
           string sText = httpRequest["Text"];
           string sFormat = httpRequest["Format"];
           string sModuleID = httpRequest["ModuleID"];
           string sTitle = httpRequest["Title"];
           string sType = httpRequest["Type"];
           string sColumns = httpRequest["Columns"];
           string sWeight = httpRequest["Weight"];
           string sDays = httpRequest["Days"];
           string sEventID = httpRequest["EventID"];
           string sCategory = httpRequest["Category"];
           string sIndexing = httpRequest["Indexing"];
           string sIndexLabel = httpRequest["IndexLabel"];
           string sIndexIcon = httpRequest["IndexIcon"];
           if (sEventID == null || sEventID.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no event ID was provided.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           if (sTitle == null || sTitle.ToString().CompareTo("") == 0)
              { if (sModuleID == null || sModuleID.ToString().CompareTo("") == 0)
                   { AppendHtmlTotalFeedbackMessage
                        ("Self-assessment Not Created",
                         "The self-assessment was not created because no title or ItemID was provided.", "", "", "", userHash, responseBodyArrayList);
                     return;
                   }
              }
           if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
              { AppendHtmlTotalFeedbackMessage
                   ("Item Not Created",
                    "The item was not created because no category was specified.", "", "", "", userHash, responseBodyArrayList);
                return;
              }
           string syllabusModuleID = "";
           Syllabus syllabus = new Syllabus();
           if (!syllabus.doesUserHaveRightToEditCurrentSyllabus (userHash, responseBodyArrayList))
              { return;
              }
           string titleWithHtmlSymbols = ConvertCriticalCharsToHtmlHexCodes (sTitle);
           if (titleWithHtmlSymbols.Length > 251) titleWithHtmlSymbols = titleWithHtmlSymbols.Substring (0, 252);
           // Inserting an existing assessment module reuses the posted event ID. Creating a new
           // one uses the event ID that insertEventIntoSyllabus returns.
           if (sModuleID != null && sModuleID.ToString().CompareTo("") != 0 && sModuleID.ToString().CompareTo("0") != 0)
              { bool bModuleAlreadyExistsOnSomeSyllabus = DoesModuleAlreadyExistOnSomeSyllabus
                   (sModuleID, nSyllabusID.ToString(), userHash, responseBodyArrayList);
                if (bModuleAlreadyExistsOnSomeSyllabus)
                   { AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);
                     sAuthorAdvisory = "The assessment you just attempted to insert already is in use on some " +
                        "syllabus, and you may not insert the same assessment again. You must either delete the current " +
                        "instance of this assessment from the syllabus, or you can insert a new assessment and use it to present " +
                        "the same items.  The reason for this restriction is to enable you to  alter the parameters " +
                        "of the new assessment apart from those of the assessment that's in use.";
                     AppendHtmlAuthorAdvisory (sAuthorAdvisory, userHash, responseBodyArrayList);
                     int nEventID = Convert.ToInt32 (sEventID);
                     syllabus.editSyllabus (nEventID, userHash, responseBodyArrayList);
                     return;
                   }
                syllabusModuleID = "0";
                syllabus.insertEventIntoSyllabus
                   (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing,
                    sIndexLabel, sIndexIcon,
                    sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, true, userHash, responseBodyArrayList);
                int nNewEventID = Convert.ToInt32 (sEventID);
                syllabus.editSyllabus (nNewEventID, userHash, responseBodyArrayList);
              }
           else
              {
                int nModuleID = createModuleAndRegisterItInModuleIndex
                     (sTitle, sType, sWeight, sDays, userHash, responseBodyArrayList);
                if (nModuleID == -1) return;
                syllabusModuleID = "0";
                sModuleID = "" + nModuleID;
                int nNewEventID = syllabus.insertEventIntoSyllabus
                     (sEventID, -1, sCategory, syllabusEventID, sWeight, sDays, sText, sIndexing,
                      sIndexLabel, sIndexIcon, 
                      sModuleID, sColumns, sFormat, syllabusModuleID, nSyllabusID, false, userHash, responseBodyArrayList);
                // The reload comes before editModule, matching the order used by the other
                // module-based inserts.
                syllabus.loadSyllabusIntoCache (true, nSyllabusID, userHash, responseBodyArrayList);
                string sSyllabusID = "" + nSyllabusID;
                string sNewEventID = "" + nNewEventID;
                editModule (sNewEventID, sModuleID, sSyllabusID, userHash, responseBodyArrayList);
              }
         }
      /// <summary>
      /// Adds a section to a module from posted fields and, only if insertSectionIntoModule reports
      /// success, reopens the module editor. The connected-syllabus check uses userHash. The IDs
      /// passed on come from the request fields SyllabusID, ModuleID and EventID.
      /// </summary>
      public void insertSection (Hashtable userHash, ArrayList responseBodyArrayList)
         { int nSyllabusID = (int)userHash["Syllabus"];
           if (nSyllabusID == 0)
              { DisplaySyllabusNotConnectedError (userHash, responseBodyArrayList);
                return;
              }
           HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
           string sTitle = httpRequest["Title"];
           string sWeight = httpRequest["Weight"];
           string sPoolID = httpRequest["PoolID"];
           string sGeneration = httpRequest["Generation"];
           string sCompetency = httpRequest["Competency"];
           string sLength = httpRequest["Length"];
           string sCriterion = httpRequest["Criterion"];
           string sOrigin = httpRequest["Origin"];
           string sScoring = httpRequest["Scoring"];
           string sFeedbackMode = httpRequest["FeedbackMode"];
		       string sHours = httpRequest["Hours"];
           string sMinutes = httpRequest["Minutes"];
           string sSeconds = httpRequest["Seconds"];
           string sSkipping = httpRequest["Skipping"];
           string sChanging = httpRequest["Changing"];
           string sForeward = httpRequest["Foreward"];
           string sAfterward = httpRequest["Afterward"];
           string sFailedLink = httpRequest["FailedLink"];
           string sPassedLink = httpRequest["PassedLink"];
           string sModuleID = httpRequest["ModuleID"];
           string sPosition = httpRequest["Position"];
           string sEventID = httpRequest["EventID"];
           string sSyllabusID = httpRequest["SyllabusID"];
           // Each of these four fields may name a text file instead of holding text. The
           // 8-character "~~file~~" prefix is removed and the rest is read as a relative file
           // name. For example, "~~file~~intro/pass.txt" becomes the contents of "intro/pass.txt".
           // StartsWith is called on each field, so all four must be present in the request.
           if (sForeward.StartsWith( "~~file~~" ))
              { sForeward = readSerfTextFileByRelativeName( sForeward.Substring( 8 ));
              }
           if (sAfterward.StartsWith( "~~file~~" ))
              { sAfterward = readSerfTextFileByRelativeName( sAfterward.Substring( 8 ));
              }
           if (sFailedLink.StartsWith( "~~file~~" ))
              { sFailedLink = readSerfTextFileByRelativeName( sFailedLink.Substring( 8 ));
              }
           if (sPassedLink.StartsWith( "~~file~~" ))
              { sPassedLink = readSerfTextFileByRelativeName( sPassedLink.Substring( 8 ));
              }
           // The section's fields are passed through as posted strings. editModule runs only on a
           // true result, so a failed insert leaves the response to whatever
           // insertSectionIntoModule wrote.
           if (insertSectionIntoModule (sTitle, sWeight, sPoolID, sGeneration, sCompetency, sLength,
                                        sCriterion, sOrigin, sScoring, sFeedbackMode, sHours, sMinutes,
                                        sSeconds, sSkipping, sChanging, sForeward, sAfterward, sFailedLink,
                                        sPassedLink, sModuleID, sPosition, sEventID, sSyllabusID, 
                                        userHash, responseBodyArrayList))
              { editModule (sEventID, sModuleID, sSyllabusID, userHash, responseBodyArrayList);
              }
         }
      /// <summary>
      /// Returns "" instead of reading when the name contains invalid path characters, is rooted,
      /// contains a colon anywhere, or has any segment equal to ".." after trimming. Both slash
      /// kinds count as separators. For example, "a\\..\\b.txt" and "C:x.txt" give "", while
      /// "notes/intro.txt" goes on to GetSerfTextFileIntoString. A rejected name therefore replaces
      /// the posted field with empty text.
      /// </summary>
      private string readSerfTextFileByRelativeName (string sFileName)
         { if (sFileName.IndexOfAny (Path.GetInvalidPathChars()) >= 0) return "";
           if (Path.IsPathRooted (sFileName) || sFileName.IndexOf (':') >= 0) return "";
           // Splitting on both '/' and '\\' catches a ".." segment written with either separator.
           // Trim also catches variants padded with spaces, such as " .. ".
           foreach (string sSegment in sFileName.Split ('/', '\\'))
              { if (sSegment.Trim().CompareTo("..") == 0) return "";
              }
           return GetSerfTextFileIntoString (sFileName);
         }
      } }
