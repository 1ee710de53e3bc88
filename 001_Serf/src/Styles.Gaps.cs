using System;
using System.Collections;
using System.Web;

namespace Serf
{
   public partial class Styles : Utility
   {
        //<summary>the title of a style (StyleIndex), "" when there is no such style
        public string GetStyleTitle(string sStyleID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iStyleID;
            if (sStyleID == null || !int.TryParse(sStyleID.Trim(), out iStyleID)) {return "";}
            return GetItemsSqlString("select Title from StyleIndex where StyleID = @p0", iStyleID);
        }

        //<summary>the posted values of the named form fields, in their order; false when the form lacks one of them
        public bool ParseRequestIntoValuesForNames(ArrayList valuesArrayList, ArrayList namesArrayList, HttpRequest request)
        {
            if (request == null) {return false;}
            for (int i = 0; i < namesArrayList.Count; ++i)
            {
                string sValue = request.Form[(string)namesArrayList[i]];
                if (sValue == null) {return false;}
                valuesArrayList.Add(sValue);
            }
            return true;
        }
   }
}
