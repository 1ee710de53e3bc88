/*
 * Two request handlers run a two-step search and replace over database records: a preview request
 * and a request that applies the replacements. The preview reads the search options from the HTTP
 * request and passes them to performGutsOfSearchAndReplace with true as the first argument. If
 * there are hits, it writes a form that carries the same options forward and posts to
 * searchReplaceDoIt. That handler reads the same fields, calls the same routine with false,
 * reloads the syllabus cache and reports how many records changed. Both handlers take the request
 * and response from userHash and end by appending the options block to responseBodyArrayList.
 */
using System.Web;
using System.Net.Sockets;
using System.Drawing.Imaging;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Serf
{
    public partial class SystemRequest : Utility
    {
        // Handles request "searchReplacePreview" for search and replace of strings in the DB.
        public void searchReplacePreview(Hashtable userHash,
                                         ArrayList responseBodyArrayList)
        {
            // The request and response are taken from userHash under fixed keys; a missing entry
            // gives null and the first indexer call fails, while an entry of another type makes
            // the cast throw.
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string searchTitles = request["SearchTitles"];
            string searchTextContent = request["SearchTextContent"];
            string searchItems = request["SearchItems"];
            string searchModules = request["SearchModules"];
            string searchCalendars = request["SearchCalendars"];
            string searchFor = request["SearchFor"];
            string replaceWith = request["ReplaceWith"];
            // The request indexer returns null for a field that was not sent, so each value is
            // turned into an empty string. Later comparisons and the shared routine then get
            // strings without null checks; a request with no SearchFor reaches the empty check
            // below as "".
            if (searchTitles == null) searchTitles = "";
            if (searchTextContent == null) searchTextContent = "";
            if (searchItems == null) searchItems = "";
            if (searchModules == null) searchModules = "";
            if (searchCalendars == null) searchCalendars = "";
            if (searchFor == null) searchFor = "";
            if (replaceWith == null) replaceWith = "";
            string html = "";
            HttpResponse response = (HttpResponse)userHash["HttpResponse"];
            string snippetString = "";
            // The heading goes straight to the response, not into responseBodyArrayList, and is
            // flushed so it is sent before the search starts.
            html = "<h1>Preview Search and Replace</h1>";
            response.Write(html);
            response.Flush();
            // An empty search string ends the request before the shared routine is called, and the
            // same options block as the other exits is still appended.
            if (searchFor == "")
            {
                html = "<p>You did not specify a string to search for. Therefore, there is nothing to search.<p>";
                response.Write(html);
                response.Flush();
                AppendHtmlOptionsForUserTypeAndLevel(
                      false,
                      true,
                      userHash,
                      c.bCenteringDueToSidebar,
                      responseBodyArrayList);
                return;
            }
            // Only the true first argument differs from the call in searchReplaceDoIt; the
            // returned count decides the next branch, and zero is treated as no hits.
            int numberOfRecordsAffected = performGutsOfSearchAndReplace(true,
                                                                        searchFor,
                                                                        replaceWith,
                                                                        searchTitles,
                                                                        searchTextContent,
                                                                        searchItems,
                                                                        searchModules,
                                                                        userHash,
                                                                        responseBodyArrayList);
            // With zero hits the handler stops here, so no Replace form is offered.
            if (numberOfRecordsAffected == 0)
            {
                html = "<p>The search you specified yielded no hits. Therefore, there is nothing to replace.<p>";
                response.Write(html);
                response.Flush();
                AppendHtmlOptionsForUserTypeAndLevel(
                      false,
                      true,
                      userHash,
                      c.bCenteringDueToSidebar,
                      responseBodyArrayList);
                return;
            }
            // The message is written in pieces and flushed once at the end, so the four sentences
            // appear together as one paragraph.
            snippetString = "<p>Serf is all done searching the database. ";
            response.Write(snippetString);
            snippetString = "Do you want to make all of the replacements listed in this preview? ";
            response.Write(snippetString);
            snippetString = "Remember that there is no undo function for these replacements. ";
            response.Write(snippetString);
            snippetString = "Click the Replace button to make the replacements, or scroll down for other options.";
            response.Write(snippetString);
            response.Flush();
            // The form posts to the searchReplaceDoIt request at the address held in
            // c.sMyIPAddress, which is the handler below.
            BeginHtmlForm("post",
                          true,
                          c.sMyIPAddress + "/Default.aspx?searchReplaceDoIt",
                          responseBodyArrayList);
            // Each option goes into the form as a type 3 field under the same name it was read
            // from. searchReplaceDoIt reads those names again, so the second request receives the
            // values this preview used.
            AppendHtmlField(null,
                            3,
                            "SearchFor",
                            searchFor,
                            0,
                            0,
                            false,
                            responseBodyArrayList);
            AppendHtmlField(null,
                            3,
                            "ReplaceWith",
                            replaceWith,
                            0,
                            0,
                            false,
                            responseBodyArrayList);
            AppendHtmlField(null,
                            3,
                            "SearchTitles",
                            searchTitles,
                            0,
                            0,
                            false,
                            responseBodyArrayList);
            AppendHtmlField(null,
                            3,
                            "SearchTextContent",
                            searchTextContent,
                            0,
                            0,
                            false,
                            responseBodyArrayList);
            AppendHtmlField(null,
                            3,
                            "SearchItems",
                            searchItems,
                            0,
                            0,
                            false,
                            responseBodyArrayList);
            AppendHtmlField(null,
                            3,
                            "SearchModules",
                            searchModules,
                            0,
                            0,
                            false,
                            responseBodyArrayList);
            // The submit button is added before ConcludeHtmlForm closes the form, and the options
            // block is appended after the form is closed.
            AppendHtmlSubmitButton("Replace",
                                   false,
                                   responseBodyArrayList);
            ConcludeHtmlForm(true,
                             responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(
                  false,
                  true,
                  userHash,
                  c.bCenteringDueToSidebar,
                  responseBodyArrayList);
        }

        // Handles request "searchReplaceDoIt" for search and replace of strings in the DB.
        public void searchReplaceDoIt(Hashtable userHash,
                                      ArrayList responseBodyArrayList)
        {
            // The syllabus id is unboxed straight from userHash, so a missing entry or a value
            // that is not an int throws before any output is written. The id is kept for the cache
            // reload after the replacements.
            int syllabusShowingRightNow = (int)userHash["Syllabus"];
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string searchTitles = request["SearchTitles"];
            string searchTextContent = request["SearchTextContent"];
            string searchItems = request["SearchItems"];
            string searchModules = request["SearchModules"];
            string searchCalendars = request["SearchCalendars"];
            // These values come from the fields the preview form carried. This handler has no
            // empty-string check, so an empty SearchFor reaches the shared routine as "".
            string searchFor = request["SearchFor"];
            string replaceWith = request["ReplaceWith"];
            if (searchTitles == null) searchTitles = "";
            if (searchTextContent == null) searchTextContent = "";
            if (searchItems == null) searchItems = "";
            if (searchModules == null) searchModules = "";
            if (searchCalendars == null) searchCalendars = "";
            if (searchFor == null) searchFor = "";
            if (replaceWith == null) replaceWith = "";
            string html = "";
            HttpResponse response = (HttpResponse)userHash["HttpResponse"];
            string snippetString = "";
            html = "<h1>Search and Replace Results</h1>";
            response.Write(html);
            response.Flush();
            // The same routine as the preview is called with false as its first argument; the
            // count it returns is the number reported at the end.
            int numberOfRecordsAffected = performGutsOfSearchAndReplace(false,
                                                                        searchFor,
                                                                        replaceWith,
                                                                        searchTitles,
                                                                        searchTextContent,
                                                                        searchItems,
                                                                        searchModules,
                                                                        userHash,
                                                                        responseBodyArrayList);
            // After the routine returns, the syllabus whose id was read at the start is loaded
            // into the cache again, with true as the first argument.
            Syllabus syllabusObject = new Syllabus();
            syllabusObject.loadSyllabusIntoCache(true,
                                                 syllabusShowingRightNow,
                                                 userHash,
                                                 responseBodyArrayList);
            // The count is put directly into the message; a count of 4 produces "In all, 4 records
            // changed."
            snippetString = "<p>Serf is  done processing your search and replace request. ";
            snippetString += "In all, " + numberOfRecordsAffected + " records changed.<p>";
            response.Write(snippetString);
            response.Flush();
            // Like every exit path in both handlers, this one ends by appending the options block,
            // with the same arguments each time.
            AppendHtmlOptionsForUserTypeAndLevel(
                  false,
                  true,
                  userHash,
                  c.bCenteringDueToSidebar,
                  responseBodyArrayList);
        }
    }
}
