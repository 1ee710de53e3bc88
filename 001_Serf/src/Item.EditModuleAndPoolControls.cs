/*
 * Builds the inline edit links for a syllabus module section and for a pool item, appending each
 * anchor to the shared response body list in the order it should appear on screen. Every link
 * points at Default.aspx with a query string that is a command word joined directly to
 * dot-separated values, with no key or equals sign. The page receiving the link therefore has to
 * match the command prefix and split the rest on dots.
 */
using System.Web;
using System.Collections;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;

namespace Serf
{
    public partial class Item : Serf.Utility
    {
        public void appendHtmlEditModuleControls(int iModuleID, int iPosition, string sEventID, string sReturnToSyllabusID, string sIPAddress, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //Insert
            string sHyperlink = sIPAddress + "/Default.aspx?InsertSection" + iModuleID + "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID;
            AppendHtmlHypertextAnchor("Insert", sHyperlink, false, userHash, responseBodyArrayList);
            // A "|" separator goes between links, never after the last one, so the row ends
            // cleanly on Delete.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            //Move
            sHyperlink = sIPAddress + "/Default.aspx?MoveSection" + iModuleID + "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID;
            AppendHtmlHypertextAnchor("Move", sHyperlink, false, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            //Delete
            sHyperlink = sIPAddress + "/Default.aspx?DeleteSection" + iModuleID + "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID;
            AppendHtmlHypertextAnchor("Delete", sHyperlink, false, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Gives pool items a fourth action, Edit, and adds the module ID and syllabus position to
        /// each link, so every link carries six dot-separated fields after the command word.
        /// </summary>
        public void appendHtmlEditPoolControls(int iPoolID, int iPosition, string sModuleID, string sSyllabusPosition, string sEventID, string sReturnToSyllabusID, string sIPAddress, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //Insert
            string sHyperlink = sIPAddress + "/Default.aspx?InsertPoolItem" + iPoolID + "." + iPosition + "." + sModuleID + "." + sSyllabusPosition + "." + sEventID + "." + sReturnToSyllabusID;
            AppendHtmlHypertextAnchor("Insert", sHyperlink, false, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            //Edit
            sHyperlink = sIPAddress + "/Default.aspx?EditPoolItem" + iPoolID + "." + iPosition + "." + sModuleID + "." + sSyllabusPosition + "." + sEventID + "." + sReturnToSyllabusID;
            AppendHtmlHypertextAnchor("Edit", sHyperlink, false, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            //Move
            sHyperlink = sIPAddress + "/Default.aspx?MovePoolItem" + iPoolID + "." + iPosition + "." + sModuleID + "." + sSyllabusPosition + "." + sEventID + "." + sReturnToSyllabusID;
            AppendHtmlHypertextAnchor("Move", sHyperlink, false, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            //Delete
            sHyperlink = sIPAddress + "/Default.aspx?DeletePoolItem" + iPoolID + "." + iPosition + "." + sModuleID + "." + sSyllabusPosition + "." + sEventID + "." + sReturnToSyllabusID;
            // Delete is the last link, so no separator follows it.
            AppendHtmlHypertextAnchor("Delete", sHyperlink, false, userHash, responseBodyArrayList);
        }


    }
}
