/*
 * Redispatch's only method, GetRedispatchUrl, returns its argument unchanged, so callers get back
 * exactly the URL they passed; the class holds no state.
 */
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

namespace Serf
{
    public class Redispatch : Utility
    {
        public Redispatch()
        {

        }

        public string GetRedispatchUrl(string sUrl)
        {
            //     expecting:
            //        http://localhost:80/default.aspx?Redispatch_sqss8

            return sUrl;
        }


    }
}
