/*
 * Sends a file from the server's disk back as the HTTP response, or appends a "File Not Found"
 * message to the page body when the file is absent. serveLocalFile turns the command into a local
 * path, clears the response, sets Content-Type and optionally an attachment Content-Disposition
 * header, and then streams the file. getContentTypeForFileType maps a name's extension to a MIME
 * type for it. Request state is shared through userHash, which supplies the HttpResponse and
 * receives a "ServedLocalFile" flag on success.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections;
using System.Net.Mail;
using System.IO;
using System.Data.OleDb;

namespace Serf {
    /// <summary>
    /// ConvertHtmlHexCodesToChars and AppendHtmlTotalFeedbackMessage are called through this but
    /// not declared here, so they come from the Serf.Utility base class.
    /// </summary>
    public class WebServerRequest : Serf.Utility {

        public WebServerRequest() {
        }

        /// <summary>
        /// sOriginalFilenameExtension chooses between download and inline modes: when it is
        /// non-empty, the file is offered as an attachment and its MIME type comes from that
        /// extension; otherwise the type comes from the local path itself.
        /// </summary>
        public void serveLocalFile(
                string sCommand,
                string sOriginalFilenameExtension,
                string sPassedFilenameForHeader,
                Hashtable userHash,
                ArrayList responseBodyArrayList) {
            
            // userHash must already hold an HttpResponse under this key; a missing entry casts to
            // null and the ClearContent call below then throws.
            HttpResponse response =
                (HttpResponse)userHash["HttpResponse"];
            
            string slocalfile = "";
            // A command such as "/C|/docs/a.pdf" has "|" at index 2 after a leading slash, so it
            // becomes "C" + ":" + "/docs/a.pdf" = "C:/docs/a.pdf"; any other command is used as
            // the path unchanged.
            int i = sCommand.IndexOf("|");
            if ((sCommand.StartsWith("/")) && (i == 2)) {
                slocalfile = sCommand.Substring(1, 1);
                slocalfile += ":";
                slocalfile += sCommand.Substring(3);
            }
            else {
                slocalfile = sCommand;
            }
            // Encoded characters in the path are decoded only after the drive-letter rewrite, so
            // the "|" test above sees the command as received.
            slocalfile = this.ConvertHtmlHexCodesToChars(slocalfile, false);
            
            // Clearing both body and headers first keeps earlier buffered output and headers out
            // of the file response.
            response.ClearContent();
            response.ClearHeaders();

            if (sOriginalFilenameExtension != null && sOriginalFilenameExtension != "") {
                response.ContentType =
                    this.getContentTypeForFileType(sOriginalFilenameExtension);


                string sfilename = slocalfile;
                // Only the part after the last backslash is kept, so "C:\docs\report" yields
                // "report"; with no backslash the whole path stays as the name.
                int j = slocalfile.LastIndexOf("\\");
                if (j != -1) {
                    sfilename = slocalfile.Substring(j + 1);
                }


                // A caller-supplied name overrides the name taken from the path.
                if (sPassedFilenameForHeader != "") {
                    sfilename = sPassedFilenameForHeader;
                }

                // The extension is appended to the name, so name "report" with extension ".pdf"
                // gives "attachment; filename=report.pdf".
                response.AddHeader("Content-Disposition", "attachment; filename=" + sfilename + sOriginalFilenameExtension);
            }
            else {
                response.ContentType =
                    this.getContentTypeForFileType(slocalfile);
            }

            if (File.Exists(slocalfile)) {
                FileInfo fileInfo = new FileInfo(slocalfile);
                long fileLength = fileInfo.Length;
                
                // Content-Length is set from the file's size on disk before the body is written.
                response.AddHeader("Content-Length", fileLength.ToString());
                response.WriteFile(slocalfile);

                // Hashtable.Add throws on a key that already exists, so any earlier flag is
                // removed before the flag is set to true.
                userHash.Remove("ServedLocalFile");
                userHash.Add("ServedLocalFile", true);
            }
            else {
                // Nothing is written to the file response in this case; the message goes into
                // responseBodyArrayList, while the headers cleared and the Content-Type set above
                // remain on the response.
                this.AppendHtmlTotalFeedbackMessage(
                    "File Not Found",
                    "A problem occurred finding the file named:",
                    slocalfile,
                    "Please tell your Serf administrator about this.",
                    "",
                    userHash,
                    responseBodyArrayList);
            }
        }

        /// <summary>
        /// Matching is a case-insensitive suffix test, so both a full path such as "C:\x\Movie.AVI"
        /// and a bare extension such as ".avi" give "video/x-msvideo". Checks run in order and the
        /// first match returns.
        /// </summary>
        public String getContentTypeForFileType(string sFilename) {
            if (sFilename.ToLower().EndsWith(".avi")) {
                return "video/x-msvideo";
            }
            if (sFilename.ToLower().EndsWith(".bin")) {
                return "application/octet-stream";
            }
            if (sFilename.ToLower().EndsWith(".doc")) {
                return "application/msword";
            }
            // Because every test includes the leading dot, ".doc" does not catch "a.docx", and the
            // same holds for the other pairs such as ".htm"/".html" and ".ra"/".ram".
            if (sFilename.ToLower().EndsWith(".docx")) {
                return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
            }
            if (sFilename.ToLower().EndsWith(".exe")) {
                return "application/x-exe";
            }
            if (sFilename.ToLower().EndsWith(".gif")) {
                return "image/gif";
            }
            if (sFilename.ToLower().EndsWith(".html")) {
                return "text/html";
            }
            if (sFilename.ToLower().EndsWith(".htm")) {
                return "text/html";
            }
            if (sFilename.ToLower().EndsWith(".jpg")) {
                return "image/jpeg";
            }
            if (sFilename.ToLower().EndsWith(".mid")) {
                return "audio/x-midi";
            }
            if (sFilename.ToLower().EndsWith(".midi")) {
                return "audio/x-midi";
            }
            if (sFilename.ToLower().EndsWith(".mpg")) {
                return "video/mpeg";
            }
            if (sFilename.ToLower().EndsWith(".mpeg")) {
                return "video/mpeg";
            }
            if (sFilename.ToLower().EndsWith(".mov")) {
                return "video/quicktime";
            }
            if (sFilename.ToLower().EndsWith(".mw5")) {
                return "application/x-msword5";
            }
            if (sFilename.ToLower().EndsWith(".mw6")) {
                return "application/x-msword6";
            }
            if (sFilename.ToLower().EndsWith(".mw7")) {
                return "application/x-msword7";
            }
            if (sFilename.ToLower().EndsWith(".mw8")) {
                return "application/x-msword8";
            }
            if (sFilename.ToLower().EndsWith(".pdf")) {
                return "application/pdf";
            }
            if (sFilename.ToLower().EndsWith(".ppt")) {
                return "application/x-powerpoint";
            }
            if (sFilename.ToLower().EndsWith(".pptx")) {
                return "application/vnd.openxmlformats-officedocument.presentationml.presentation";
            }
            if (sFilename.ToLower().EndsWith(".swf")) {
                return "application/x-shockwave-flash";
            }
            if (sFilename.ToLower().EndsWith(".qt")) {
                return "video/quicktime";
            }
            if (sFilename.ToLower().EndsWith(".ra")) {
                return "audio/x-pn-realaudio";
            }
            if (sFilename.ToLower().EndsWith(".ram")) {
                return "audio/x-pn-realaudio";
            }
            if (sFilename.ToLower().EndsWith(".rm")) {
                return "audio/x-pn-realaudio";
            }
            if (sFilename.ToLower().EndsWith(".rpm")) {
                return "audio/x-pn-realaudio-plugin";
            }
            if (sFilename.ToLower().EndsWith(".rtf")) {
                return "application/rtf";
            }
            if (sFilename.ToLower().EndsWith(".tif")) {
                return "image/tif";
            }
            if (sFilename.ToLower().EndsWith(".tiff")) {
                return "image/tif";
            }
            if (sFilename.ToLower().EndsWith(".txt")) {
                return "text/plain";
            }
            if (sFilename.ToLower().EndsWith(".wdb")) {
                return "application/x-msworks";
            }
            if (sFilename.ToLower().EndsWith(".wp5")) {
                return "application/wordperfect5.1";
            }
            if (sFilename.ToLower().EndsWith(".wp6")) {
                return "application/wordperfect6.0";
            }
            if (sFilename.ToLower().EndsWith(".wks")) {
                return "application/x-msworks";
            }
            if (sFilename.ToLower().EndsWith(".wps")) {
                return "application/x-msworks";
            }
            if (sFilename.ToLower().EndsWith(".wav")) {
                return "audio/x-wav";
            }
            if (sFilename.ToLower().EndsWith(".mp3")) {
                return "audio/mpeg";
            }
            if (sFilename.ToLower().EndsWith(".xl4")) {
                return "application/x-excel4";
            }
            if (sFilename.ToLower().EndsWith(".xl5")) {
                return "application/x-excel5";
            }
            if (sFilename.ToLower().EndsWith(".xls")) {
                return "application/x-excel";
            }
            if (sFilename.ToLower().EndsWith(".xlsx")) {
                return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }
            if (sFilename.ToLower().EndsWith(".zip")) {
                return "application/zip";
            }
            if (sFilename.ToLower().EndsWith(".rmf")) {
                return "audio/x-rmf";
            }
            if (sFilename.ToLower().EndsWith(".au")) {
                return "audio/basic";
            }
            if (sFilename.ToLower().EndsWith(".aiff")) {
                return "audio/x-aiff";
            }
            if (sFilename.ToLower().EndsWith(".js")) {
                return "application/x-javascript";
            }

            // A name with no listed extension, including an empty string or a name without any
            // dot, falls through to this generic binary type.
            return "application/octet-stream";
        }
    }
}
