using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{


    /// <summary>
    /// The States class maintains the user security system on SERF (whether or not they belong to this space/SERF course)
    /// </summary>
    // ***************************************************************

    public class States : Utility
    {

        // Constructor 
        // **********    
        public States()
        {
        }


        /// <summary>
        ///  This function deletes the user rows in the States table, whose time-stamp has expired
        ///  with respect to the application global settings - c.iExpiredTimeThresholdMinutes
        /// </summary>
        /// <returns>returns the number of rows affected.</returns>
        public int DeleteExpiredStates(Hashtable userHash)
        {

            // Rows whose DateTime is older than now minus c.iExpiredTimeThresholdMinutes are
            // removed. With a 30-minute threshold, the cutoff is now minus 1,800,000 ms.
            int iNumAffectedRows;

            // **********
            long lExpiredTimeThresholdMilliSeconds = 60000 * c.iExpiredTimeThresholdMinutes;
            long lCurrentJavaTime = GetCurrentJavaTime();
            long lExpiredTime = lCurrentJavaTime - lExpiredTimeThresholdMilliSeconds;

            // DateTime holds the millisecond count written by recordStateInfo, so the cutoff must
            // also be in milliseconds.
            string sExecString = "delete from States where DateTime < '" + lExpiredTime + "'";

            iNumAffectedRows = SubmitSQLExecuteNonQuery(sExecString, userHash);

            return iNumAffectedRows;

        }



        /// <summary>
        /// Determines the user's type from the stored state information. Expired states make the user a visitor;
        /// portal callers get a visit recorded and their course settings loaded. For a valid user the userHash is
        /// filled with the state values, otherwise a log-on screen can be printed.
        /// </summary>
        /// <returns>returns a flag - iUserType, which specifies whether the user is valid or trusted user (or just a visitor).</returns>
        public int isUserTrusted(Hashtable userHash, bool bPrintRejectionMessage)
        {

            //Exam obj is used to restore the module state of the user
            Exam examObj = new Exam();

            ArrayList conArrayList = (ArrayList)userHash["RBAL"];
            ArrayList responseBodyArrayList = conArrayList;

            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            int iUserID = 0;
            int iUserType = 0;
            int iChosenLevel = 0;
            long lTime = -1;
            int iCourse = 0;
            int iSyllabus = 0;
            int iEvent = 0;
            int iStyle = 0;
            int iCalendar = 0;

            int iTimeZone = 0;

            string sExecString = null;

            Hashtable tempUserHash = new Hashtable();

            //First, IMPORTANTLY, we fill the tempUserHash with the user details prior to any updation/TTL's: 
            tempUserHash = GetUserStateValuesFromStatesTable(userHash, request);

            // A missing or empty state makes the caller a visitor at once. This return skips the
            // portal lookup and never prints the log-on screen.
            if (tempUserHash == null || tempUserHash.Count == 0) { return 0; }   //   0 = Visitor

            iUserID = (int)tempUserHash["iUserID"];

            // These columns come back boxed as short. Unboxing needs the exact type, so casting
            // them straight to int would throw.
            iUserType = (short)tempUserHash["iUserType"];
            iChosenLevel = (short)tempUserHash["iChosenLevel"];
            lTime = (long)tempUserHash["lTime"];
            iCourse = (int)tempUserHash["iCourse"];
            iSyllabus = (int)tempUserHash["iSyllabus"];
            iEvent = (int)tempUserHash["iEvent"];
            iStyle = (int)tempUserHash["iStyle"];
            iCalendar = (int)tempUserHash["iCalendar"];


            // This is the stored course's zone. The portal branch below replaces it with the
            // portal course's zone.
            iTimeZone = GetTimeZoneForCourse(iCourse, userHash, responseBodyArrayList);


            bool bExpired = false;
            // A stored time of -1 is never checked, so such a state never expires here.
            if (lTime != -1)
            {
                //Check the time-stamp to see if the load is still valid (time-to-live)
                double dCurrentJavaTime = GetCurrentJavaTime();  //GetCurrentJavaTime returns the time in MILLISECONDS
                double dExpiredTimeThresholdMilliSeconds = 60000 * c.iExpiredTimeThresholdMinutes;
                // The comparison is strict, so a state exactly at the threshold is still valid.
                // With 30 minutes, an age of 1,800,001 ms expires but 1,800,000 does not.
                if (dCurrentJavaTime - (double)(lTime) > dExpiredTimeThresholdMilliSeconds) // global var=c.iExpiredTimeThresholdMinutes
                { bExpired = true; iUserType = 0; }
            }





            ///////////////////////////////
            if (iUserType == 0 && userHash.ContainsKey("PortalID") && userHash.ContainsKey("PortalCourseID"))
            {
                //For "portalize" users, we have yet another indirect way of looking up state information. 
                long lToken = 0;
                // With no Token cookie, lToken stays 0 and a new visit is recorded. A cookie value
                // must parse as a 64-bit integer.
                HttpCookie cookie = request.Cookies["Token"];
                if (cookie != null) { lToken = System.Convert.ToInt64(cookie.Value); }

                /////////////////////////////////////////////
                if (lToken < 0)
                {  //then it's already a visitor ID
                    // A negative token is a visitor ID already issued below. Reusing it avoids
                    // inserting another Visits row.
                    iUserID = System.Convert.ToInt32(lToken);
                }
                else
                {


                    /////////////////////////////////////////////
                    int iVisitID = GetIdentityForColumnInTable("Visits", "VisitID", userHash, responseBodyArrayList);
                    // A single retry only. If it is still 0, the visit row is inserted with ID 0.
                    if (iVisitID == 0)
                    {
                        //Allow a second try just in case SQLServer gets 'into sync' after another user process commits a transaction resulting in an identity hole.
                        iVisitID = GetIdentityForColumnInTable("Visits", "VisitID", userHash, responseBodyArrayList);
                    }

                    JavaDate dtNow = new JavaDate();

                    sExecString = "insert into Visits values (" + iVisitID + ", '" + dtNow.getTime() + "', " + (int)userHash["PortalID"]
                        + ", '" + ConvertCriticalCharsToHtmlHexCodes((string)userHash["URL"]) + "', '', 0, " + userHash["PortalCourseID"] + ")";

                    SubmitSQLExecuteNonQuery(sExecString, userHash);
                    // Visitor IDs are the negated VisitID, so VisitID 42 becomes user ID -42. This
                    // keeps them apart from real user IDs, which random tokens never collide with
                    // because tokens are never negative.
                    iUserID = iVisitID * -1;
                }
                ///////////////
                iUserType = 5;
                iChosenLevel = 5;
                iCourse = (int)userHash["PortalCourseID"];


                sExecString = "select * from Courses where CourseID = " + iCourse;
                // If the course row is missing, Syllabus, Calendar and Style keep the values read
                // from the States row, and the time zone keeps the stored course's zone.
                SqlDataReader courseDataReader = SubmitSqlExecuteReader(sExecString, true, userHash);
                if (courseDataReader.Read())
                {
                    iSyllabus = (int)courseDataReader["SyllabusID"];
                    iCalendar = (int)courseDataReader["CalendarID"];
                    iStyle = (int)courseDataReader["StyleID"];
                    // Reset first so that a missing or unreadable TimeZone column falls back to 0,
                    // which TimeZone shows as server local time.
                    iTimeZone = 0;
                    //This choice of a try/catch block because u cant do   IF (Object rowObj = CurrentUser.Read("TimeZone") != null) etc. 
                    try { iTimeZone = (int)courseDataReader["TimeZone"]; }
                    catch { }
                }
                // The reader is closed before further SQL is submitted on this request.
                if (courseDataReader != null) { courseDataReader.Close(); }


            }
            ///////////////////////////////







            //////////////////////////////////
            //If the user is still considered valid, fill the userHash with the (newly acquired) values.
            if (iUserType > 0)
            {

                // Hashtable.Add throws on an existing key, and Remove does nothing when the key is
                // absent. So each pair overwrites whether or not the key was already there.
                userHash.Remove("ID"); userHash.Add("ID", iUserID);
                userHash.Remove("Type"); userHash.Add("Type", iUserType);
                userHash.Remove("Level"); userHash.Add("Level", iChosenLevel);
                userHash.Remove("Course"); userHash.Add("Course", iCourse);
                userHash.Remove("TimeZone"); userHash.Add("TimeZone", iTimeZone);

                userHash.Remove("Syllabus"); userHash.Add("Syllabus", iSyllabus);
                userHash.Remove("Event"); userHash.Add("Event", iEvent);
                userHash.Remove("Calendar"); userHash.Add("Calendar", iCalendar);

                userHash.Remove("Style"); userHash.Add("Style", iStyle);
                // Runs after "Style" is set so the style parameters match the stored style ID.
                FillHashWithStyleParameters(iStyle, userHash, userHash, responseBodyArrayList);

                //Re-derive Associated CD from the prior: 
                string sCd = GetCdInfo(userHash);
                userHash.Remove("CD"); userHash.Add("CD", sCd);

                //Maintain module state between script-loads within a given session.
                bool bModuleStatusValuesCopied = examObj.fillHashWithModuleStatusValues(userHash);
                if (bModuleStatusValuesCopied == true)
                {

                    // Once the module status values are copied, ModuleID and ModuleSection are
                    // expected in userHash as ints.
                    int iModuleID = (int)userHash["ModuleID"];
                    examObj.fillHashWithModuleParameters(iModuleID, userHash);

                    int iModuleSection = (int)userHash["ModuleSection"];
                    // The stored section is offset by one, so a stored ModuleSection of 2 loads
                    // the parameters for section 3.
                    examObj.fillHashWithModuleSectionParameters(iModuleID, iModuleSection + 1, userHash, responseBodyArrayList);

                }//if(bModuleStatusValuesCopied==true)


                //Make sure the CopyAndPaste Element is saved as a CourseSetting for this User in any Course:
                if (iUserType < 4) //Types 4 and above are excluded from copy and paste interaction 
                {
                    // Only types 1 to 3 get this, since types 4 and above are excluded.
                    TransferCopyAndPasteSettingsToUserHash(userHash);
                }

            }//if (iUserType > 0)



            //////////////////////////////////
            //If the user is still considered invalid, print an intercept 
            if (iUserType == 0)
            {


                // Without the flag, the caller just gets 0 and userHash keeps whatever it held.
                if (bPrintRejectionMessage == true)
                {

                    //Clear the userHash except for the session variables and reload it with the default style values
                    ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);
                    FillHashWithCriticalStyleValues(userHash);
                    // Style 0 supplies the default look for the rejection page.
                    FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);

                    BeginHtmlFile(responseBodyArrayList, true, userHash);
                    SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
                    SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
                    SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

                    // The log-on form posts back to the home page at the configured address.
                    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?HomePage", responseBodyArrayList);
                    AppendHtmlMenuBar(userHash, 0, responseBodyArrayList); AppendHtmlBanner(userHash, 0, responseBodyArrayList);

                    String sTranslationText;

                    sTranslationText = GetTranslatedOrDefaultText(c.TRANS_SecurityCheckHeading, userHash, responseBodyArrayList);
                    AppendHtmlHeading(sTranslationText, true, false, 2, userHash, responseBodyArrayList);

                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                    sTranslationText = GetTranslatedOrDefaultText(c.TRANS_SecurityCheckText, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTranslationText, false, responseBodyArrayList);



                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                    AppendHtmlBreak(responseBodyArrayList);

                    AppendHtmlLogonForm(true, false, userHash, responseBodyArrayList);

                    ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
                }



            }//if (iUserType==0)


            // 0 means visitor, 5 means portal caller, and any other value is the type stored in
            // States.
            return iUserType;

        }// isUserTrusted



        /// <summary>
        /// This function records the information about the connection. 
        /// This function is called only after the system verifies that the user is valid or that the user is a visitor. 
        /// Here, if the user does not exist in the States table, a new record is inserted. Otherwise an existing record gets updated.
        /// </summary> 
        /// <returns><br>returns the Token. For a visitor, the token can be the iUserID when a userID can not be issued by the system.</br>
        /// used by for AUTHENTICATEbySESSIONIDinURL</returns>
        // ********************************************************************
        public long recordStateInfo(int iUserID, string url, int iUserType, int iChosenLevel, int iCourse, int iSyllabus, int iEvent, int  iCalendar, int iStyle, Hashtable userHash)
        {

            long lToken = -1;
            string tableName = "States";
            string sExecString = "";
            string token_string = "";
            bool update_record = false;
            // A null URL becomes empty. Doubling single quotes keeps a quote in the URL from
            // ending the SQL string literal.
            string sSafeUrl = (url ?? "").Replace("'", "''");

            // In these modes the user ID itself is the token, and the row is looked up by ID only.
            if ((c.iAuthentication == c.AUTHENTICATEbyUSERIDandIPADDRESS) || (c.iAuthentication == c.AUTHENTICATEbyUSERID))
            {
                //When the userID is the token: newly created record 
                lToken = iUserID;
                token_string = lToken.ToString();
                sExecString = "select * from " + tableName + " where ID = " + iUserID;

            }
            else if (c.iAuthentication == c.AUTHENTICATEbySESSIONIDinURL)
            {

                //We use SessionID as if it was a token.
                token_string = (string)userHash["SessionIDinURL"];
                // userHash must already hold a string under SessionIDinURL. In this mode lToken
                // stays -1, so the session ID goes only into the Token column.
                if (token_string.Length == 0)
                {
                    //If the SessionID is not set yet, take it from the ASP.NET built-in session: 
                    token_string = HttpContext.Current.Session.SessionID;
                    userHash["SessionIDinURL"] = token_string;
                }
                ////
                sExecString = "select * from " + tableName + " where ID = " + iUserID;

            }
            else
            {

                //random number is generated to be used as a token
                lToken = generateRandomToken();
                token_string = lToken.ToString();
                // Random-token mode also matches on URL, so a row left from the same address is
                // reused instead of a new one being inserted.
                sExecString = "select * from " + tableName + " where ID = " + iUserID + " or URL = '" + sSafeUrl + "'";

            }



            ///////////////////////////////////////////
            SqlDataReader currentUser = SubmitSqlExecuteReader(sExecString, true, userHash);
            // Only existence matters here; the row's contents are never read.
            if (currentUser.Read()) { update_record = true; }
            if (currentUser != null) { currentUser.Close(); }
            ///////////////////////////////////////////
                
            JavaDate dtNow = new JavaDate();
            // This millisecond stamp is what isUserTrusted and DeleteExpiredStates measure age
            // against. The update reuses the select's where clause, so it rewrites exactly the
            // rows the select matched. In random-token mode that can be more than one row.
            long t = dtNow.getTime() ;


           



            ////// but update the state table with the user information.
            if (update_record)
            {
                //update the row that the select found (by ID, or by this address), which now holds this user
                sExecString = "update " + tableName + " set ID = " + iUserID + ", DateTime = '" + t.ToString() + "', URL = '" + sSafeUrl + "', Token = '" + token_string + "', Type = " + iUserType +   
                    ", Aim = " + iChosenLevel + ", Course = " + iCourse + ", Syllabus = " + iSyllabus + ", Event = " + iEvent + ", Calendar = " + iCalendar + ", Style = " + iStyle + sExecString.Substring(sExecString.IndexOf(" where "));
            }
            else  //A new user or a visitor: insert                          
            {
                // The values are positional and rely on the States columns being in this order:
                // ID, DateTime, URL, Token, Type, Aim, Course, Syllabus, Event, Calendar, Style.
                sExecString = "insert into " + tableName + " values (" + iUserID + ", '" + t.ToString() + "', '" + sSafeUrl + "', '" + token_string +
                                "', " + iUserType + ", " + iChosenLevel + ", " + iCourse + ", " + iSyllabus + ", " + iEvent + ", " + iCalendar + ", " + iStyle + ")";
            }
           

            SubmitSQLExecuteNonQuery(sExecString, userHash);  //Submit the insert  (or update)  query
            // The token is stored as a long. It is -1 in session-ID mode.
            userHash["Token"] = lToken;

            return lToken;

        }  //recordStateInfo()



        /// <summary>
        /// This function generates a random token used by recordStateInfo().
        /// </summary>
        /// <returns>returns a random number between 0 and 10^14.</returns>
        // **********************************************************
        public long generateRandomToken()
        {
            // Create a cryptographically strong random number generator:
            byte[] randomBytes = new byte[8];
            // The using block disposes the provider once the eight bytes are filled.
            using (System.Security.Cryptography.RNGCryptoServiceProvider generator = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                generator.GetBytes(randomBytes);
            }

            // Limit the random number to the token range:
            long randomNumberLong = (long)(BitConverter.ToUInt64(randomBytes, 0) % 100000000000001UL);

            // The remainder of the unsigned value by 100,000,000,000,001 lies in 0 to
            // 100,000,000,000,000 inclusive. So the token fits a long and is never negative,
            // leaving negative tokens for visitor IDs.
            return randomNumberLong;

        }  //generateRandomToken()


        /// <summary>
        /// This function is just a client of the recordStateInfo(). 
        /// This function takes care of both first time logins as well as maintaining user information once the user logs in the system. 
        /// Thus, this function records and updates the user's state information.
        /// </summary>
        /// <returns><br>returns the token returned by recordStateInfo().</br>
        /// used by Default.aspx.
        /// </returns>
        // *******************************************************
        public long updateStateInfo(Hashtable userHash, ArrayList responseBodyArrayList)
        {

            long iTemp = 0;
            string url = "";

            url = (string)userHash["URL"];
            // Every key read here must hold a boxed int, as isUserTrusted stores them. A missing
            // key or another numeric type makes the cast throw.
            int iUserType = (int)userHash["Type"];
            int iUserID = 0;
            iUserID = (int)userHash["ID"];

            int iChosenLevel = (int)userHash["Level"];
            int iCourse = (int)userHash["Course"];
            int iSyllabus = (int)userHash["Syllabus"];
            int iEvent = (int)userHash["Event"];


            int iCalendar = (int)userHash["Calendar"];
            int iStyle = (int)userHash["Style"];



            // The token is also left in userHash["Token"] by recordStateInfo.
            iTemp = recordStateInfo(iUserID, url, iUserType, iChosenLevel, iCourse, iSyllabus, iEvent,  iCalendar, iStyle, userHash);

            
            return iTemp;

        }

    }   // class States

}  // namespace Serf
