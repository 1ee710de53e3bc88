/*
 * Finds event records in parallel ArrayLists and checks whether an event's heading and text pass
 * the search filters posted with the current HTTP request. The two lookup methods scan from index
 * 0 and return the first matching position, or -1. searchHeadingAndTextForValues reads the
 * Category, Keyword, And1 to And3 and Not1 to Not3 values from the HttpRequest stored in userHash,
 * applies each filter in turn and stops at the first one that fails. isKeywordInText does the
 * case-insensitive substring test for each term, expanding "~~file~~" text first.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;

namespace Serf
{
    public partial class Syllabus : Utility
    {
        /// <summary>
        /// Linear scan that returns the index of the first element equal to iEventsEventID, or -1
        /// if nothing matches or the list is empty. Each element must be a boxed int, or the cast
        /// throws. userHash and responseBodyArrayList are not read here.
        /// </summary>
        public int findRecordOfEventInEventIDArrayList(
            int iEventsEventID,
            ArrayList eventIDArrayList,
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            int iReturnValue = -1;
            bool bFoundTheRecord = false;
            int i = 0;
            int iCurrentEventID = 0;

            // The one flag ends the loop in two cases: on a match, or when i runs past the end of
            // the list.
            while (!bFoundTheRecord)
            {
                if (i < eventIDArrayList.Count)
                {
                    iCurrentEventID = (Int32)eventIDArrayList[i];
                    if (iCurrentEventID == iEventsEventID)
                    {
                        iReturnValue = i;
                        bFoundTheRecord = true;
                    }
                    else
                    {
                        i = i + 1;
                    }
                }
                else
                {
                    // Example: searching {4, 7, 9} for 5 takes i to 3, so the loop ends here with
                    // iReturnValue still -1.
                    bFoundTheRecord = true;
                }
            }
            return iReturnValue;

        }

        /// <summary>
        /// Same scan, but the two lists are treated as parallel, so index i must match both the
        /// event ID and the item ID. itemIDArrayList must be at least as long as eventIDArrayList,
        /// or indexing it throws.
        /// </summary>
        public int findRecordOfEventInItemEventIDArrayList(
            int iItemsEventID,
            string sItemID,
            ArrayList eventIDArrayList,
            ArrayList itemIDArrayList,
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            int iReturnValue = -1;
            bool bFoundTheRecord = false;
            int i = 0;
            int iCurrentEventID = 0;
            int iCurrentItemID = 0;

            // Converted once, before the loop. A non-numeric sItemID throws FormatException, and a
            // null one becomes 0.
            int iItemIDConvertedFromString = Convert.ToInt32(sItemID);

            while (!bFoundTheRecord)
            {
                if (i < eventIDArrayList.Count)
                {
                    iCurrentEventID = (Int32)eventIDArrayList[i];
                    iCurrentItemID = (Int32)itemIDArrayList[i];
                    if (iCurrentEventID == iItemsEventID &&
                        iCurrentItemID == iItemIDConvertedFromString)
                    {
                        iReturnValue = i;
                        bFoundTheRecord = true;
                    }
                    else
                    {
                        i = i + 1;
                    }
                }
                else
                {
                    bFoundTheRecord = true;
                }
            }
            return iReturnValue;

        }

        /// <summary>
        /// Returns true only when the event passes every filter. sHeading and sText must be
        /// non-null, because isKeywordInText calls StartsWith on them. valueArrayList is not used.
        /// </summary>
        public bool searchHeadingAndTextForValues(
            int iEventType,
            string sHeading, 
            string sText,
            ArrayList valueArrayList,
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            HttpRequest hrRequest = (HttpRequest)userHash["HttpRequest"];

            string sCategory = hrRequest["Category"];

            string sKeyword = hrRequest["Keyword"];
            string sAnd1 = hrRequest["And1"];
            string sAnd2 = hrRequest["And2"];
            string sAnd3 = hrRequest["And3"];
            string sNot1 = hrRequest["Not1"];
            string sNot2 = hrRequest["Not2"];
            string sNot3 = hrRequest["Not3"];

            // A Category of "0" turns the category filter off. Any other value must parse as an
            // int equal to iEventType. Category must be present in the request, because Equals is
            // called on it.
            if (!sCategory.Equals("0"))
            {
                int iCategoryID = Convert.ToInt32(sCategory);

                if (iEventType != iCategoryID)
                {
                    return false;
                }
            }

            // Keyword and each And term must appear in the heading or the text. A missing or empty
            // term skips its check.
            if (sKeyword != null && !sKeyword.Equals(""))
            {
                if (!isKeywordInText(sHeading, sKeyword, userHash, responseBodyArrayList) &&
                    !isKeywordInText(sText, sKeyword, userHash, responseBodyArrayList))
                {
                    return false;
                }
            }

            if (sAnd1 != null && !sAnd1.Equals(""))
            {
                if (!isKeywordInText(sHeading, sAnd1, userHash, responseBodyArrayList) &&
                    !isKeywordInText(sText, sAnd1, userHash, responseBodyArrayList))
                {
                    return false;
                }
            }

            if (sAnd2 != null && !sAnd2.Equals(""))
            {
                if (!isKeywordInText(sHeading, sAnd2, userHash, responseBodyArrayList) &&
                    !isKeywordInText(sText, sAnd2, userHash, responseBodyArrayList))
                {
                    return false;
                }
            }

            if (sAnd3 != null && !sAnd3.Equals(""))
            {
                if (!isKeywordInText(sHeading, sAnd3, userHash, responseBodyArrayList) &&
                    !isKeywordInText(sText, sAnd3, userHash, responseBodyArrayList))
                {
                    return false;
                }
            }

            // A Not term rejects the event if it appears in either the heading or the text.
            if (sNot1 != null && !sNot1.Equals(""))
            {
                if (isKeywordInText(sHeading, sNot1, userHash, responseBodyArrayList) ||
                    isKeywordInText(sText, sNot1, userHash, responseBodyArrayList))
                {
                    return false;
                }
            }

            if (sNot2 != null && !sNot2.Equals(""))
            {
                if (isKeywordInText(sHeading, sNot2, userHash, responseBodyArrayList) ||
                    isKeywordInText(sText, sNot2, userHash, responseBodyArrayList))
                {
                    return false;
                }
            }

            if (sNot3 != null && !sNot3.Equals(""))
            {
                if (isKeywordInText(sHeading, sNot3, userHash, responseBodyArrayList) ||
                    isKeywordInText(sText, sNot3, userHash, responseBodyArrayList))
                {
                    return false;
                }
            }

            return true;


        }

        /// <summary>
        /// Both strings are lower-cased, so the match ignores case. Example: "Spring Fair" with
        /// "FAIR" gives index 7, so the result is true.
        /// </summary>
        public bool isKeywordInText(
            string sText,
            string sKeyword,
            Hashtable userHash,
            ArrayList responseBodyArrayList
            )
        {
            string sTextToCheck = sText;
            // Substring(8) strips the 8-character marker. The remainder goes to
            // GetSegmentsFromLongStringIntoString, and the string it returns is searched instead
            // of sText.
            if (sText.StartsWith("~~file~~"))
            {
                sTextToCheck = GetSegmentsFromLongStringIntoString(
                        sText.Substring(8),
                        false,
                        userHash,
                        responseBodyArrayList);
            }

            if (sTextToCheck.ToLower().IndexOf(sKeyword.ToLower()) != -1)
            {
                return true;
            }

            return false;

        }

    }
}
