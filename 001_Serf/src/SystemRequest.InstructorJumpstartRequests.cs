/*
 * Handles a request for an instructor demo account: it checks the posted form, creates a user, a
 * course and its four named parts, and writes a page that logs the new instructor in.
 * autoRequestInstructorJumpstart does the work in a fixed order: form and config checks, then a
 * duplicate-email check, then a per-request cap, then ticket choice, then the inserts, then the
 * logon page. When the cap is reached, inactivateOldestUnexpiredUserFromDemoRequests frees a slot
 * by retiring one expired demo. Every failure ends the request with a full error page, built
 * inline or by appendTotalHtmlUserRequestError, and returns before any later step runs.
 */
using System;
using System.Collections;
using System.Web;
using System.Data.SqlClient;



namespace Serf {
public partial class SystemRequest:Utility {

	/// <summary>
	/// Reads the form fields from the HttpRequest stored in userHash and appends the whole response
	/// page to responseBodyArrayList. Each check either writes one complete page and returns, or
	/// falls through to the next check, so exactly one page is built per call. The request value,
	/// lowercased, is the key into the config tables and into the DemoRequests rows.
	/// </summary>
	public void autoRequestInstructorJumpstart(Hashtable userHash,ArrayList responseBodyArrayList) {
		string sError="";
		string g="";
		object o;
		int i=0;

		string sColCellPadding=(string)userHash["ColCellPadding"];
		if (sColCellPadding!=null && sColCellPadding.CompareTo("")!=0) {
			int iCellPadding=Convert.ToInt32(sColCellPadding);
			}

		
		// Form values are read through the request indexer, so each name may come from the query
		// string, form, cookies or server variables.
		System.Web.HttpRequest httpRequest=(System.Web.HttpRequest)userHash["HttpRequest"];
		
		string sFirstName=(String)(httpRequest)["FirstName"];
		string sLastName=(String)(httpRequest)["LastName"];
		string sEmail=(String)(httpRequest)["Email"];
		string sPlace=(String)(httpRequest)["Place"];
		string sPosition=(String)(httpRequest)["Position"];
		string sStreet=(String)(httpRequest)["Street"];
		string sCity=(String)(httpRequest)["City"];
		string sState=(String)(httpRequest)["State"];
		string sZip=(String)(httpRequest)["Zip"];
		string sLicense=(String)(httpRequest)["License"];
		string sRequest=(String)(httpRequest)["Request"];

		// Every field except License must be non-null and non-empty; License only has to be
		// present, so an empty License passes.
		if (sFirstName==null || sFirstName.CompareTo("")==0 ||
			sLastName==null || sLastName.CompareTo("")==0 ||
			sEmail==null || sEmail.CompareTo("")==0 ||
			sPlace==null || sPlace.CompareTo("")==0 ||
			sLicense==null ||
			sPosition==null || sPosition.CompareTo("")==0 ||
			sStreet==null || sStreet.CompareTo("")==0 ||
			sCity==null || sCity.CompareTo("")==0 ||
			sState==null || sState.CompareTo("")==0 ||
			sZip==null || sZip.CompareTo("")==0) {
			this.BeginHtmlFile(responseBodyArrayList,true,userHash);
			this.SuppressDefaultMenuBar(userHash);
			this.SuppressDefaultBanner(userHash);
			this.SuppressDefaultTrailer(userHash);
				
			this.AppendHtmlHeading("Missing Information",true,false,2,userHash,responseBodyArrayList);
			this.BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You left a field blank on the ticket request form.",true,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You must fill in all of the blanks before you",true,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"can be given a ticket to use Serf.",true,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please click your browser's Back button and complete the form.",true,responseBodyArrayList);
			this.ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			this.ConcludeHtmlForm(true,responseBodyArrayList);
			this.ConcludeHtmlFile(true,true,14,userHash,responseBodyArrayList);
			return;
			}

		bool bFailure=false;
		string sSchool="";
		string sPrefix="";
		string sTerm="";
		// The config entry for the request is expected to look like "school-prefix-term". A
		// request with no entry becomes "", which has no dash and so fails below.
		string sRequestInfo=(string)c.hashRequestsJumpstartAuthor[sRequest.ToLower()];
		if (sRequestInfo==null)
			sRequestInfo="";
		int iStart=-1;
		int iBreak=-1;
		// The split uses the first two dashes, so "abc-101-fall" gives school "abc", prefix "101"
		// and term "fall". With "a-b-c-d", the term keeps the later dash and becomes "c-d".
		iStart=sRequestInfo.IndexOf("-");
		if (iStart==-1)
			bFailure=true;
		if (!bFailure) {
			sSchool=""+sRequestInfo.Substring(0,iStart);
			iBreak=sRequestInfo.IndexOf("-",iStart+1);
			if (iBreak==-1)
				bFailure=true;
			}
		if (!bFailure) {
			sPrefix=""+sRequestInfo.Substring(iStart+1,iBreak-(iStart+1));
			sTerm=""+sRequestInfo.Substring(iBreak+1);
			}
		// An entry such as "-101-fall" or "abc--fall" finds both dashes but leaves a part empty,
		// so it is rejected here too.
		if (sSchool.Length==0 || sPrefix.Length==0 || sTerm.Length==0) {
			bFailure=true;
			}
		
		if (bFailure) {
			this.BeginHtmlFile(responseBodyArrayList,true,userHash);
			this.SuppressDefaultMenuBar(userHash);
			this.SuppressDefaultBanner(userHash);
			this.SuppressDefaultTrailer(userHash);
				
			this.AppendHtmlHeading("Invalid Course Name",true,false,2,userHash,responseBodyArrayList);
			this.BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"The course name supplied for this demo logon is invalid.  This is not your fault.",true,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"Please contact your Serf system administrator for help fixing this problem.",true,
				responseBodyArrayList);
			// The raw config entry is shown to the user so the administrator can find the bad
			// line.
			sError="Tell the sysadmin that the course name "+sRequestInfo+" is invalid in the Serf.config file.";
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError,true,responseBodyArrayList); 
			// The mailto link is added only when an administrator address is configured. That
			// address is stored hex-encoded and is converted back to characters before it goes
			// into the href.
			if (c.sSysadminEmailAddress.Length > 0) {
				this.AppendHtmlBreak(responseBodyArrayList);
				sError="You may <a href=\"mailto:"+
					this.ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress,false)+"\">"+
					"send e-mail to the Serf systadmin</a> to expedite this.";
				this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError,true,
					responseBodyArrayList);
				}
			this.ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			this.ConcludeHtmlForm(true,responseBodyArrayList);
			this.ConcludeHtmlFile(true,true,14,userHash,responseBodyArrayList);
			return;
			}

		// Only the first '@' is checked, and it must be neither the first nor the last character:
		// "a@b" passes, while "@b" and "a@" fail.
		int iAt=sEmail.IndexOf("@");
		if (iAt==-1 || iAt==0 || iAt==sEmail.Length-1) {
			this.BeginHtmlFile(responseBodyArrayList,true,userHash);
			this.SuppressDefaultMenuBar(userHash);
			this.SuppressDefaultBanner(userHash);
			this.SuppressDefaultTrailer(userHash);
				
			this.AppendHtmlHeading("Invalid E-mail Address",true,false,2,userHash,responseBodyArrayList);
			this.BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"The e-mail address you entered into the e-mail field is not valid.",true,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"Please click your browser's Back button and correct the e-mail address.",true,
				responseBodyArrayList);
			this.ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			this.ConcludeHtmlForm(true,responseBodyArrayList);
			this.ConcludeHtmlFile(true,true,14,userHash,responseBodyArrayList);
			return;
			}

		int iUserIDAllocated=-1;
		string sTeacherFirst="";
		string sTeacherLast="";
		// Values are run through ConvertCriticalCharsToHtmlHexCodes before being compared, the
		// same encoding used when DemoRequests rows are inserted below, so the comparison matches
		// the stored form. Status 1 marks a demo that is still active.
		g="select UserID, FirstName, LastName from DemoRequests where Email = '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sEmail)+"' and Status = 1 and Request = '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower())+"'";
		SqlDataReader reader=SubmitSqlExecuteReader(g,true,userHash);
		if (reader!=null) {
			if (reader.Read()) {
				iUserIDAllocated=(int)reader["UserID"];
				sTeacherFirst=(string)reader["FirstName"];
				if (sTeacherFirst!=null) {
					sTeacherFirst=sTeacherFirst.Trim();
					}
				else {
					sTeacherFirst="";
					}
				sTeacherLast=(string)reader["LastName"];
				if (sTeacherLast!=null) {
					sTeacherLast=sTeacherLast.Trim();
					}
				else {
					sTeacherLast="";
					}
				}
			reader.Close();
			}
		// A non-negative UserID from an active row with the same email and request means a demo
		// already exists. The first and last names are read but not used afterwards.
		if (iUserIDAllocated!=-1) {
			this.BeginHtmlFile(responseBodyArrayList,true,userHash);
			this.SuppressDefaultMenuBar(userHash);
			this.SuppressDefaultBanner(userHash);
			this.SuppressDefaultTrailer(userHash);
				
			this.AppendHtmlHeading("Duplicate E-mail Address",true,false,2,userHash,responseBodyArrayList);
			this.BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"Someone has already received a demonstration logon",true,
				responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"using the e-mail address you entered on the demo request form.",true,
				responseBodyArrayList);
			this.AppendHtmlBreak(responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"If that person isn't you, or if you've forgotten your logon name",true,
				responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
				"or password, contact your Serf system administrator for help.",true,
				responseBodyArrayList);
			if (c.sSysadminEmailAddress.Length > 0) {
				this.AppendHtmlBreak(responseBodyArrayList);
				sError="You may <a href=\"mailto:"+
					this.ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress,false)+"\">"+
					"send e-mail to the Serf systadmin</a> to expedite this.";
				this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError,true,
					responseBodyArrayList);
				}
			this.ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			this.ConcludeHtmlForm(true,responseBodyArrayList);
			this.ConcludeHtmlFile(true,true,14,userHash,responseBodyArrayList);
			return;
			}

		// Counts the active demos for this request by reading every row, one per increment.
		int iRemaining=0;
		g="select UserID from DemoRequests where Status = 1 and Request = '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower())+"'";
		reader=SubmitSqlExecuteReader(g,true,userHash);
		if (reader!=null) {
			while (reader.Read()) {
				iRemaining++;
				}
			reader.Close();
			}
		// With no MaxUsers entry for the request there is no cap. With one, reaching it (for
		// example, a cap of 5 with 5 active demos) tries to retire an expired demo. Only if that
		// fails is the user told the limit is exceeded.
		string sMaxUsers=(string)c.hashRequestsMaxUsers[sRequest.ToLower()];
		if (sMaxUsers!=null) {
			int iMaxUsers=Convert.ToInt32(sMaxUsers);
			if (iMaxUsers <= iRemaining) {
				bool bSuccess=this.inactivateOldestUnexpiredUserFromDemoRequests(
					sRequest.ToLower(),userHash,responseBodyArrayList);
				if (bSuccess==false) {
					this.BeginHtmlFile(responseBodyArrayList,true,userHash);
					this.SuppressDefaultMenuBar(userHash);
					this.SuppressDefaultBanner(userHash);
					this.SuppressDefaultTrailer(userHash);
						
					this.AppendHtmlHeading("Maximum Number Of Demos Permitted Exceeded",true,false,2,userHash,
						responseBodyArrayList);
					this.BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
					this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
						"Unfortunately, the maximum number of demo logons permitted on this server has",true,
						responseBodyArrayList);
					this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
						"been exceeded.  Please try again in a couple of days.  If this creates a serious",true,
						responseBodyArrayList);
					this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
						"problem for you, however, you can contact your Serf system administrator for help.",true,
						responseBodyArrayList);
					if (c.sSysadminEmailAddress.Length > 0) {
						this.AppendHtmlBreak(responseBodyArrayList);
						sError="You may <a href=\"mailto:"+
							this.ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress,false)+
							"\">"+"send e-mail to the Serf systadmin</a> to expedite this.";
						this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError,true,
							responseBodyArrayList);
						}
					this.ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
					this.ConcludeHtmlForm(true,responseBodyArrayList);
					this.ConcludeHtmlFile(true,true,14,userHash,responseBodyArrayList);
					return;
					}
				}
			}

		// Picks the first ticket no Users row holds: first the email itself, then "Logon2:" plus
		// the email, then "Logon3:" plus the email, and so on. The loop ends only when the scalar
		// lookup returns null.
		string sTicket="";
		int iLogonCounter=0;
		while (sTicket.Length==0) {
			string sCandidateTicket="";
			iLogonCounter++;
			if (iLogonCounter==1) {
				sCandidateTicket=sEmail;
				}
			else {
				sCandidateTicket="Logon"+iLogonCounter+":"+sEmail;
				}
			g="select UserID from Users where Ticket = '"+
				this.ConvertCriticalCharsToHtmlHexCodes(sCandidateTicket)+"'";
			o=SubmitSqlExecuteScalar(g,userHash);
			if (o==null) {
				sTicket=sCandidateTicket;
				}
			}

		string sTeacherIndex="";
		// A zero id from GetIdentityForColumnInTable stops the request here, and this method
		// appends nothing more.
		int iUserID=this.GetIdentityForColumnInTable("Users","UserID",userHash,responseBodyArrayList);
		if (iUserID==0) {
			return;
			}
		// The new user row carries the encoded names and ticket. The value 3 here is also passed
		// to the logon page builder at the end.
		g="insert into Users values ("+iUserID+", '', '', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sFirstName.ToString())+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sLastName.ToString())+
			"', 3, '', '', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sTicket.ToString())+"', 0, 0, '')";
		i=SubmitSQLExecuteNonQuery(g,userHash);
		// A nonzero result from SubmitSQLExecuteNonQuery counts as success. The user id is then
		// read back by ticket, and that value, as text, becomes the owner id for every part
		// created below.
		if (i!=0) {
			g="select UserID from Users where ";
			g=g+"Ticket = '"+this.ConvertCriticalCharsToHtmlHexCodes(sTicket)+"'";
			int iTeacherID=0;
			o=SubmitSqlExecuteScalar(g,userHash);
			if (o!=null) {
				iTeacherID=(int)o;
				}
			if (iTeacherID!=0) {
				sTeacherIndex=""+iTeacherID;
				}
			else {
				this.appendTotalHtmlUserRequestError("Jumpstart Error",
					"The new instructor's userID could not be retrieved",
					"after the new instructor got created.",
					"Please report this error to your Serf system staff.","",
					userHash,responseBodyArrayList);
				return;
				}
			}
		else {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"The new instructor could not be created because an SQL error occurred.",
				"Please report this error to your Serf system staff.","","",
				userHash,responseBodyArrayList);
			return;
			}

		bool bFound=false;
		int iFind=0;
		string sFind="";
		// Searches for the first unused section number, starting at 001. If sections 001 and 002
		// already exist for this school, prefix and term, the result is 003. From 1000 on the
		// number is not padded.
		while (!bFound) {
			iFind++;
			// Create a section string that is three digits long.
			if (iFind<10) {
				sFind="00"+iFind;
				}
			else if (iFind<100) {
				sFind="0"+iFind;
				}
			else {
				sFind=""+iFind;
				}

			// The school goes into the Prefix column and the configured prefix into the Suffix
			// column; the Courses insert below uses the same layout.
			g="select CourseID from Courses where Prefix = '"+
				this.ConvertCriticalCharsToHtmlHexCodes(sSchool)+"' and Suffix = '"+
				this.ConvertCriticalCharsToHtmlHexCodes(sPrefix)+"' and Sect = '"+sFind+
				"' and Term = '"+this.ConvertCriticalCharsToHtmlHexCodes(sTerm)+"'";
			o=SubmitSqlExecuteScalar(g,userHash);
			if (o==null) {
				bFound=true;
				}
			}
		// For example, "abc-101-003-fall". The four part titles are this key plus " syllabus", "
		// calendar", " roster" or " style".
		string sCourseKey=sSchool+"-"+sPrefix+"-"+sFind+"-"+sTerm;

		string sSyllabusTitle=sCourseKey+" syllabus";
		int iSyllabusID=-1;
		int iSyllabusIDAllocated=-1;

		string sCalendarTitle=sCourseKey+" calendar";
		int iCalendarID=-1;
		int iCalendarIDAllocated=-1;

		string sRosterTitle=sCourseKey+" roster";
		int iRosterID=-1;
		int iRosterIDAllocated=-1;

		string sStyleTitle=sCourseKey+" style";
		int iStyleID=-1;
		int iStyleIDAllocated=-1;

		// All four titles are checked for clashes before any of the four parts is inserted. A
		// clash therefore stops the request with no parts created, though the Users row inserted
		// above stays.
		g="select SyllabusID from Syllabi where "+
			"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sSyllabusTitle)+"'";
		o=SubmitSqlExecuteScalar(g,userHash);
		if (o!=null) {
			iSyllabusIDAllocated=(int)o;
			}
		if (iSyllabusIDAllocated!=-1) {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"A syllabus that has the name",
				sSyllabusTitle,
				"already exists.  You must choose a unique title.",
				"Press your browser's Back button to correct this problem.",
				userHash,responseBodyArrayList);
			return;
			}

		g="select CalendarID from CalendarIndex where "+
			"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sCalendarTitle)+"'";
		o=SubmitSqlExecuteScalar(g,userHash);
		if (o!=null) {
			iCalendarIDAllocated=(int)o;
			}
		if (iCalendarIDAllocated!=-1) {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"A calendar that has the name",
				sCalendarTitle,
				"already exists.  You must choose a unique title.",
				"Press your browser's Back button to correct this problem.",
				userHash,responseBodyArrayList);
			return;
			}

		g="select StyleID from StyleIndex where "+
			"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sStyleTitle)+"'";
		o=SubmitSqlExecuteScalar(g,userHash);
		if (o!=null) {
			iStyleIDAllocated=(int)o;
			}
		if (iStyleIDAllocated!=-1) {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"A style that has the name",
				sStyleTitle,
				"already exists.  You must choose a unique title.",
				"Press your browser's Back button to correct this problem.",
				userHash,responseBodyArrayList);
			return;
			}

		g="select RosterID from RosterIndex where "+
			"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sRosterTitle)+"'";
		o=SubmitSqlExecuteScalar(g,userHash);
		if (o!=null) {
			iRosterIDAllocated=(int)o;
			}
		if (iRosterIDAllocated!=-1) {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"A roster that has the name",
				sRosterTitle,
				"already exists.  You must choose a unique title.",
				"Press your browser's Back button to correct this problem.",
				userHash,responseBodyArrayList);
			return;
			}

		// Each part follows the same steps: allocate an id, insert (id, owner, title), then read
		// the id back by title into the Allocated variable. The Courses row uses those read-back
		// ids.
		iSyllabusID=this.GetIdentityForColumnInTable("Syllabi","SyllabusID",userHash,responseBodyArrayList);
		if (iSyllabusID==0) {
			return;
			}
		g="insert into Syllabi values ("+iSyllabusID+", "+
			sTeacherIndex+", '"+this.ConvertCriticalCharsToHtmlHexCodes(sSyllabusTitle.ToString())+
			"')";
		i=SubmitSQLExecuteNonQuery(g,userHash);
		// If the read-back fails, the Allocated value stays -1 from its initialisation, which
		// signals the error.
		if (i!=0) {
			g="select SyllabusID from Syllabi where ";
			g=g+"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sSyllabusTitle)+"'";
			o=SubmitSqlExecuteScalar(g,userHash);
			if (o!=null) {
				iSyllabusIDAllocated=(int)o;
				}
			if (iSyllabusIDAllocated==-1) {
				this.appendTotalHtmlUserRequestError("Jumpstart Error",
					"The new syllabus could not be identified",
					"after the new syllabus got created.",
					"Please report this error to your Serf system staff.","",
					userHash,responseBodyArrayList);
				return;
				}
			}
		else {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"The new syllabus could not be created.",
				"Please report this error to your Serf system staff.","","",
				userHash,responseBodyArrayList);
			return;
			}
		
		iCalendarID=this.GetIdentityForColumnInTable(
			"CalendarIndex","CalendarID",userHash,responseBodyArrayList);
		if (iCalendarID==0) {
			return;
			}
		g="insert into CalendarIndex values ("+iCalendarID+", "+
			sTeacherIndex+", '"+this.ConvertCriticalCharsToHtmlHexCodes(sCalendarTitle.ToString())+
			"')";
		i=SubmitSQLExecuteNonQuery(g,userHash);
		if (i!=0) {
			g="select CalendarID from CalendarIndex where ";
			g=g+"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sCalendarTitle)+"'";
			o=SubmitSqlExecuteScalar(g,userHash);
			if (o!=null) {
				iCalendarIDAllocated=(int)o;
				}
			if (iCalendarIDAllocated==-1) {
				this.appendTotalHtmlUserRequestError("Jumpstart Error",
					"The new calendar could not be identified",
					"after the new calendar got created.",
					"Please report this error to your Serf system staff.","",
					userHash,responseBodyArrayList);
				return;
				}
			}
		else {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"The new calendar could not be created.",
				"Please report this error to your Serf system staff.","","",
				userHash,responseBodyArrayList);
			return;
			}
		
		iStyleID=this.GetIdentityForColumnInTable(
			"StyleIndex","StyleID",userHash,responseBodyArrayList);
		if (iStyleID==0) {
			return;
			}
		g="insert into StyleIndex values ("+iStyleID+", "+
			sTeacherIndex+", '"+this.ConvertCriticalCharsToHtmlHexCodes(sStyleTitle.ToString())+
			"')";
		i=SubmitSQLExecuteNonQuery(g,userHash);
		if (i!=0) {
			g="select StyleID from StyleIndex where ";
			g=g+"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sStyleTitle)+"'";
			o=SubmitSqlExecuteScalar(g,userHash);
			if (o!=null) {
				iStyleIDAllocated=(int)o;
				}
			if (iStyleIDAllocated==-1) {
				this.appendTotalHtmlUserRequestError("Jumpstart Error",
					"The new style could not be identified",
					"after the new style got created.",
					"Please report this error to your Serf system staff.","",
					userHash,responseBodyArrayList);
				return;
				}
			}
		else {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"The new style could not be created.",
				"Please report this error to your Serf system staff.","","",
				userHash,responseBodyArrayList);
			return;
			}
		
		iRosterID=this.GetIdentityForColumnInTable(
			"RosterIndex","RosterID",userHash,responseBodyArrayList);
		if (iRosterID==0) {
			return;
			}
		g="insert into RosterIndex values ("+iRosterID+", "+
			sTeacherIndex+", '"+this.ConvertCriticalCharsToHtmlHexCodes(sRosterTitle.ToString())+
			"')";
		i=SubmitSQLExecuteNonQuery(g,userHash);
		if (i!=0) {
			g="select RosterID from RosterIndex where ";
			g=g+"Title = '"+this.ConvertCriticalCharsToHtmlHexCodes(sRosterTitle)+"'";
			o=SubmitSqlExecuteScalar(g,userHash);
			if (o!=null) {
				iRosterIDAllocated=(int)o;
				}
			if (iRosterIDAllocated==-1) {
				this.appendTotalHtmlUserRequestError("Jumpstart Error",
					"The new roster could not be identified",
					"after the new roster got created.",
					"Please report this error to your Serf system staff.","",
					userHash,responseBodyArrayList);
				return;
				}
			}
		else {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"The new roster could not be created.",
				"Please report this error to your Serf system staff.","","",
				userHash,responseBodyArrayList);
			return;
			}

		// Builds the course display name from sRequest after offset 24: each dot-separated piece
		// gets a leading space. If the text from index 25 on is "intro.bio", the result is " intro
		// bio".
		string sDisplayRequest="";
		bool bBreak=false;
		int iStop=24;
		while  (!bBreak) {
			int iStart2=iStop;
			iStop=sRequest.IndexOf(".",iStart2+1);
			if (iStop==-1) {
				sDisplayRequest=sDisplayRequest+" "+sRequest.Substring(iStart2+1);
				bBreak=true;
				}
			else {
				sDisplayRequest=sDisplayRequest+" "+sRequest.Substring(iStart2+1,
					iStop-(iStart2+1));
				}
			}

		int iCourseID=0;
		iCourseID=this.GetIdentityForColumnInTable("Courses","CourseID",
			userHash,responseBodyArrayList);
		if (iCourseID==0) {
			return;
			}
		// The column order is: id, school, prefix, section, term, display name, owner, then the
		// roster, syllabus, calendar and style ids, then two zeros.
		g="insert into Courses values ("+
			iCourseID+", '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sSchool.ToString())+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sPrefix.ToString())+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sFind.ToString())+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sTerm.ToString())+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sDisplayRequest)+"', "+
			sTeacherIndex+", "+
			iRosterIDAllocated+", "+iSyllabusIDAllocated+", "+iCalendarIDAllocated+", "+iStyleIDAllocated+", "+"0, 0)";
		i=SubmitSQLExecuteNonQuery(g,userHash);
		if (i==0) {
			this.appendTotalHtmlUserRequestError("Jumpstart Error",
				"The new course could not be created,",
				"although its components were created.",
				"Please report this error to your Serf system staff.","",
				userHash,responseBodyArrayList);
			return;
			}

		// The getTime value is stored as text in DateTime.
		// inactivateOldestUnexpiredUserFromDemoRequests later parses it back and compares it with
		// the same clock.
		JavaDate jdToday=new JavaDate();
		long lSecondsNow=jdToday.getTime();
		// Recording the demo with Status 1 makes it count toward the cap and the duplicate-email
		// check on later requests. If this insert fails, the method returns without writing a
		// page.
		g="insert into DemoRequests values ("+
			iUserID+", '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sFirstName)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sLastName)+"', '"+
			lSecondsNow+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower())+
			"', 1, '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sTicket)+	"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sEmail)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sPlace)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sPosition)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sLicense)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sStreet)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sCity)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sState)+"', '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sZip)+"')";
		i=SubmitSQLExecuteNonQuery(g,userHash);
		if (i==0) {
			return;
			}

		// Generate an HTML page that will login the new instructor automatically.
		this.BeginHtmlFile(responseBodyArrayList,true,userHash);
		this.SuppressDefaultMenuBar(userHash);
		this.SuppressDefaultBanner(userHash);
		this.SuppressDefaultTrailer(userHash);
		
		// The form posts back to the configured server address, so the logon handler receives the
		// fields filled in by LogonRequest.
		this.BeginHtmlForm("post",true,c.sMyIPAddress+
			"/Default.aspx?UserSelectedNameAndPassword",responseBodyArrayList);
		
		// Passes the chosen ticket, the raw "school-prefix-term" entry and the display name to the
		// shared logon form builder.
		LogonRequest logonRequest=new LogonRequest();
		logonRequest.DisplaySelectSerfNameAndPasswordGuts(3,"",sTicket,
			sRequestInfo,sDisplayRequest,userHash,responseBodyArrayList);

		this.ConcludeHtmlFile(true,true,14,userHash,responseBodyArrayList);
			
		return;
		}		// autoRequestInstructorJumpstart

	/// <summary>
	/// Frees one slot under the demo cap for the given request. It returns false when the request
	/// has no DaysActive entry or no active demo is old enough, and true once a candidate has been
	/// retired.
	/// </summary>
	public bool inactivateOldestUnexpiredUserFromDemoRequests(string sRequest,Hashtable userHash,ArrayList responseBodyArrayList) {
		string sError="";

		// Without a DaysActive entry nothing is ever treated as expired, so the caller shows the
		// limit-exceeded page.
		string sDaysActive=(string)c.hashRequestsDaysActive[sRequest.ToLower()];
		if (sDaysActive==null) {
			return false;
			}
		int iDaysActive=Convert.ToInt32(sDaysActive);
		JavaDate jdToday=new JavaDate();
		long lSecondsNow=jdToday.getTime();
		// The cut-off is the current getTime value minus 8640000 times the configured day count. A
		// demo is expired only if its stored time is below this.
		long lExpirationDate=lSecondsNow-(8640000*iDaysActive);

		int iVictimID=-1;
		string sVictimTicket="";
		// DateTime is stored as text, so rows are sorted by length and then by value. For digit
		// strings of the same form this gives numeric order, placing "999" before "1000", so the
		// oldest demo comes first.
		sError="select UserID, Ticket, DateTime from DemoRequests where "+
			"Status = 1 and Request = '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower())+
			"' order by datalength(DateTime), DateTime";
		SqlDataReader reader=SubmitSqlExecuteReader(sError,true,userHash);
		if (reader!=null) {
			// Stops at the first row older than the cut-off. Because rows come oldest first, that
			// is the oldest expired demo.
			while (reader.Read() && iVictimID==-1) {
				int iCandidateID=(int)reader["UserID"];
				string sCandidateTicket=(string)reader["Ticket"];
				if (sCandidateTicket!=null) {
					sCandidateTicket=sCandidateTicket.Trim();
					}
				else {
					sCandidateTicket="";
					}
				string sCreationTime=(string)reader["DateTime"];
				if (sCreationTime!=null) {
					sCreationTime=sCreationTime.Trim();
					}
				else {
					sCreationTime="";
					}
				long lCreationDate=Convert.ToInt64(sCreationTime);
				if (lCreationDate < lExpirationDate) {
					iVictimID=iCandidateID;
					sVictimTicket=sCandidateTicket;
					}
				}
			reader.Close();
			}
		if (iVictimID==-1) {
			return false;
			}

		// Marks the demo with Status 2 so it no longer counts as active, and keeps the row. The
		// update results are not checked, so the method returns true even if either statement
		// affects nothing.
		sError="update DemoRequests set Status = 2 where UserID = "+
			iVictimID+" and Request = '"+
			this.ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower())+"'";
		this.SubmitSQLExecuteNonQuery(sError,userHash);
		// The ticket read back from the table is already in its stored, encoded form, so only its
		// quotes are doubled to match the stored Users ticket.
		sError="delete from Users where Ticket = '"+
			sVictimTicket.Replace("'","''")+"'";
		this.SubmitSQLExecuteNonQuery(sError,userHash);

		return true;
		}

	/// <summary>
	/// Writes a complete error page made of a heading and four text lines, in the same layout as
	/// the inline error pages above. Callers pass "" for lines they do not need.
	/// </summary>
	public void appendTotalHtmlUserRequestError(string sHeading,
		string sError1,string sError2,string sError3,string sError4,
		Hashtable userHash,ArrayList responseBodyArrayList) {
			
		this.BeginHtmlFile(responseBodyArrayList,true,userHash);
		this.SuppressDefaultMenuBar(userHash);
		this.SuppressDefaultBanner(userHash);
		this.SuppressDefaultTrailer(userHash);
			
		this.AppendHtmlHeading(sHeading,true,false,2,userHash,responseBodyArrayList);
		this.BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
		this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError1,true,responseBodyArrayList);
		this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError2,true,
			responseBodyArrayList);
		this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError3,true,responseBodyArrayList);
		this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError4,true,responseBodyArrayList);
		this.ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
		this.ConcludeHtmlForm(true,responseBodyArrayList);
		this.ConcludeHtmlFile(true,true,14,userHash,responseBodyArrayList);

		return;
		}		// appendTotalHtmlUserRequestError
		
	}       // class SystemRequest
}       // namespace Serf
