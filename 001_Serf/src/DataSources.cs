/*
 * Builds the HTML pages for listing, registering, unregistering and reconfiguring rows of the
 * DataSources table, and handles the database and full-text search actions posted from item forms.
 * Each method appends markup to the shared responseBodyArrayList through inherited Utility
 * helpers, and reads the current request, user settings and identity from userHash. The forms here
 * post back to Default.aspx queries whose fields are read by the action methods in the same class.
 * Most pages end with the options links from displayDataSourcesGenericWhatToDoMenu and the user's
 * options block. UpdateDatabaseViewer and ProcessSearchForm share search results under the
 * SerfSearchResults key in userHash and the session, and both finish by redrawing the syllabus or
 * item view chosen by the posted Purpose.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;

namespace Serf
{
	public partial class DataSources : Serf.Utility
	{
		/// <summary>
		/// Shows the data source landing page: a heading, a framed explanation, the four action
		/// links and the user's options block.
		/// </summary>
		public void DisplayDataSourcesMenu(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// ColCellPadding arrives as a string. A missing or empty value leaves the padding at
			// 0, and any other text must be numeric, because Convert.ToInt32 throws on anything
			// else. The same parsing is repeated in the form methods below.
			string sString = (string)userHash["ColCellPadding"];
			int iCellPadding = 0;
			if (sString != null && sString.CompareTo("") != 0)
				iCellPadding = Convert.ToInt32(sString);

			string sFillColor = (string)userHash["FillColor1"];
			
			// The heading goes outside the frame. Each BeginHtmlGenericFieldFrame is matched by a
			// ConcludeHtmlGenericFieldFrame before the options block is appended, so the frames
			// close in the order they were opened.
			AppendHtmlHeading("Data Source Options", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf data sources enable you to register databases", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "upon which Serf database objects can operate.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What would you like to do?  Click one of the options listed below.", true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			// The spacers keep the link table apart from the frame text. The helper opens and
			// closes its own table inside this frame.
			displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			// The user's options block is appended last, after every frame and form on the page
			// has been closed.
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Writes a one-cell table with four links. Each link appends a different Default.aspx
		/// query to the same base prefix: ListDataSources, CreateDataSource, DeleteDataSource or
		/// ReconfigureDataSource. The method opens and closes its own table, row and cell, so
		/// callers can place it inside any open frame.
		/// </summary>
		public void displayDataSourcesGenericWhatToDoMenu(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Only the percentage width is non-zero. Both widths are passed to
			// BeginHtmlSizedTable.
			int iTabWidthPercent = 12;
			int iTabWidthPixels = 0;

			BeginHtmlSizedTable (true, 1, 0, iTabWidthPercent, iTabWidthPixels, "", "ffffff", "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			
			// The link text is ready-made anchor markup passed through AppendHtmlText. Only the
			// query word after '?' differs between the four links.
			string sActionFile = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ListDataSources\">List the Data Sources</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sActionFile, true, responseBodyArrayList);
			
			sActionFile = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateDataSource\">Register a Data Source</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sActionFile, true, responseBodyArrayList);

			sActionFile = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteDataSource\">Unregister a Data Source</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sActionFile, true, responseBodyArrayList);

			sActionFile = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ReconfigureDataSource\">Reconfigure a Data Source</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sActionFile, true, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

		}

		/// <summary>
		/// Lists every row of DataSources, ordered by DataSourceID, and then repeats the options
		/// links. If SubmitSqlExecuteReader returns null, the page shows the query text in place of
		/// a table.
		/// </summary>
		public void ListDataSources(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlHeading ("Data Sources", true, false, 2, userHash, responseBodyArrayList);
			
			string cSql = "Select * from DataSources order by DataSourceID";
			SqlDataReader dr = SubmitSqlExecuteReader(cSql, true, userHash);
			// A null reader is the only failure case checked here. A valid reader with no rows
			// still goes to AppendHtmlDataReader.
			if (dr == null)
			{
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				string sTemp = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, cSql, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlDataReader(dr, "Data Sources", true, 16, 4, false, userHash, responseBodyArrayList);
				// The reader is closed only on this path, after AppendHtmlDataReader has consumed
				// it.
				dr.Close();
			}

			AppendHtmlBreak(responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Builds the registration form whose Title, DataSource and OwnerID fields CreateDataSource
		/// reads back. The frame and the Register button sit inside the form, so the button posts
		/// those fields. The options links are appended after the form is closed.
		/// </summary>
		public void DisplayCreateDataSourceForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sString = (string)userHash["ColCellPadding"];
			int iCellPadding = 0;
			if (sString != null && sString.CompareTo("") != 0)
				iCellPadding = Convert.ToInt32(sString);

			string sFillColor = (string)userHash["FillColor1"];

			// The form posts to the createDataSource query. The field names below must match the
			// request keys CreateDataSource reads.
			BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?createDataSource", responseBodyArrayList);
			AppendHtmlHeading("Register a Data Source", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blanks to give this data source", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "a titleand a database connection string.", true, responseBodyArrayList);

			// Table padding and fill colour come from the user's settings read above, as in the
			// other forms in this class.
			BeginHtmlSizedTable (true, 1, 0, iCellPadding, 0, "", sFillColor, "", responseBodyArrayList);

			BeginHtmlTableRow (responseBodyArrayList);

				BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
					
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					// Title and DataSource are the two request keys CreateDataSource requires to
					// be non-empty.
					AppendHtmlField("", 1, "Title", null, 70, 252, true, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow (responseBodyArrayList);
				
				// The posted DataSource value is what CreateDataSource encodes and stores as the
				// connection string.
				BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Connection String", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlField("", 1, "DataSource", null, 70, 252, true, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the person who will own this data source.", true, responseBodyArrayList);

			BeginHtmlSizedTable (true, 1, 0, iCellPadding, 0, "", sFillColor, "", responseBodyArrayList);

			BeginHtmlTableRow (responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Owner", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
					
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					// The owner menu is fed from the Users table, filtered by UserType < 4, and
					// posts a UserID under the name OwnerID. 'None Right Now' is passed with the
					// value '0', the same owner value CreateDataSource falls back to when OwnerID
					// does not parse.
					AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "None Right Now", "0", "UserID", 
						"UserType < 4", 
						"", "LastName", ", ", "FirstName", " -- ", "SerfName", "",
						"", "", "", 60,
						userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the data source, click the Register button.", true, responseBodyArrayList);
			// The submit button is appended before the frame and the form are concluded, so it
			// lies inside the form and posts the fields above.
			AppendHtmlSubmitButton("Register", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);

			// After the form closes, a separate frame repeats the options links. These are plain
			// links and do not submit the form.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Shows the unregister form under its standard title, followed by the options frame and
		/// the user's options block. The form body comes from displayDeleteDataSourceFormGuts,
		/// which DeleteDataSource also calls after a successful unregister.
		/// </summary>
		public void DisplayDeleteDataSourceForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayDeleteDataSourceFormGuts("Unregister a Data Source", userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Builds the unregister form: a heading with the caller's title, a dropdown over the
		/// DataSources table, and an Unregister button.
		/// </summary>
		public void displayDeleteDataSourceFormGuts(string sTitle, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sString = (string)userHash["ColCellPadding"];
			int iCellPadding = 0;
			if (sString != null && sString.CompareTo("") != 0)
				iCellPadding = Convert.ToInt32(sString);

			string sTemp = null;
			
			// The form posts to the deleteDataSource query. The dropdown's name, DataSourceID, is
			// the request key DeleteDataSource reads.
			BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?deleteDataSource", responseBodyArrayList);
			AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sTemp = "Pull down the menu to select the data source you want to";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "disconnect, and click the Unregister button.", true, responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable ("DataSourceID", 1, "DataSources", "", "", "DataSourceID",
				"",
				"", "Title", "", "", "", "", "",
				"", "", "", 60,
				userHash, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlSubmitButton("Unregister", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
		}
		
		/// <summary>
		/// Handles the unregister post. It validates DataSourceID, then deletes the row or blanks
		/// its fields depending on how the ID compares with identityDataSourceIDinDataSourcesTable,
		/// and redraws the unregister form on success.
		/// </summary>
		public void DeleteDataSource(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest Req = (HttpRequest)userHash["HttpRequest"];
			string sDataSourceID = Req["DataSourceID"];
			bool bError = false;

		    // A missing or empty DataSourceID stops here with a feedback page, and nothing is
		    // written to the table.
		    if (sDataSourceID == null || sDataSourceID.Length == 0)
		        bError = true;

			if (bError)
			{
				AppendHtmlTotalFeedbackMessage("Unregister a DataSource", "You left a field blank on the Data Source Unregister page.", "The data source was not deleted.", "", "", userHash, responseBodyArrayList);
				return;
			}
			
			string sSql = "";
			// Convert.ToInt32 throws when the posted value is not numeric. The reconfigure methods
			// use TryParse for the same field instead.
			int iDelete = Convert.ToInt32(sDataSourceID.ToString());
			// IDs below identityDataSourceIDinDataSourcesTable are deleted outright. An ID at or
			// above it keeps its row: owner and type are set to 0 and the text columns are
			// emptied, so the ID stays in the table. For example, if that value were 10, ID 4
			// would be deleted and ID 12 blanked.
			if (iDelete < c.identityDataSourceIDinDataSourcesTable)
			{
				sSql = "delete from DataSources where DataSourceID = " + iDelete;
			}
			else
			{
                sSql = "update DataSources set OwnerID = 0, TimeCreated = '', Type = 0, DataSource = '', Title = '' where DataSourceID = " + iDelete;
			}
			
			// A row count of 0 is treated as failure, whichever of the two statements ran.
			int iRowsDeleted = SubmitSQLExecuteNonQuery(sSql, userHash);
			if (iRowsDeleted != 0)
			{		
				// On success the unregister form is drawn again under the title 'Data Source
				// Unregistered', followed by the usual options frame.
				displayDeleteDataSourceFormGuts("Data Source Unregistered", userHash, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
               AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Options", true, responseBodyArrayList);
               AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
               AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				// Any zero row count, including an ID that matches no row, ends with this message
				// and no form.
				AppendHtmlTotalFeedbackMessage("Data Source Not Unregistered", "An error has occured.", "The data source was not unregistered.", "", "", userHash, responseBodyArrayList);
			}
		}
		
		/// <summary>
		/// Shows the first reconfigure step: a dropdown of data sources that posts DataSourceID to
		/// the reconfigureSpecificDataSource query. DisplayReconfigureSpecificDataSourceForm reads
		/// that key.
		/// </summary>
		public void DisplayReconfigureDataSourceForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlHeading("Reconfigure an Existing Data Source", true, false, 2, userHash, responseBodyArrayList);
			
			string sString = (string)userHash["ColCellPadding"];
			int iCellPadding = 0;
			if (sString != null && sString.CompareTo("") != 0)
				iCellPadding = Convert.ToInt32(sString);

			string sFillColor = (string)userHash["FillColor1"];

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			// The form is begun inside the frame, so the heading above stays outside both.
			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureSpecificDataSource", responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the data source you want", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);
			BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", sFillColor, "", responseBodyArrayList);

			BeginHtmlTableRow (responseBodyArrayList);
				
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source", false, responseBodyArrayList);

					// This is the same dropdown as on the unregister form, posting the chosen
					// row's DataSourceID.
					AppendHtmlDropdownMenuFedFromTable ("DataSourceID", 1, "DataSources", "", "", "DataSourceID",
						"",
						"", "Title", "", "", "", "", "",
						"", "", "", 60,
						userHash, responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}


		/// <summary>
		/// Second reconfigure step. It reads the chosen row and fills a form with its title,
		/// connection string and owner, then posts to reconfigureDataSource. The row's ID is
		/// carried in a field named DataSourceID so that ReconfigureDataSource updates the same
		/// row.
		/// </summary>
		public void DisplayReconfigureSpecificDataSourceForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest Req = (HttpRequest)userHash["HttpRequest"];
			string sDataSourceID = Req["DataSourceID"];
			bool bError = false;

		    // An empty selection stops with a feedback page before any query runs.
		    if (sDataSourceID == null || sDataSourceID.Length == 0)
		        bError = true;

			if (bError)
			{
				AppendHtmlTotalFeedbackMessage("Reconfigure a Data Source", "You left a field blank on the Reconfigure Data Source page.", "The data source was not modified.", "", "", userHash, responseBodyArrayList);
				return;
			}
			
			string ownerID = "";
			string Title = "";
			string DataSource = "";
			
			int iDataSourceID = 0;
			// TryParse leaves the ID at 0 for non-numeric input, so the lookup below searches for
			// DataSourceID 0 instead of throwing.
			int.TryParse(sDataSourceID, out iDataSourceID);
			string cSql = "Select * from DataSources where DataSourceID = " + iDataSourceID;
			SqlDataReader dr = SubmitSqlExecuteReader(cSql, true, userHash);
			if (dr != null)
			{
				// Only the first row is read. When no row matches, title, connection string and
				// owner stay empty, and the form is shown blank instead of failing.
				if (dr.Read())
				{
					// The owner is turned into a string because the owner dropdown below takes the
					// current owner as text.
					ownerID = "" + (int)dr["OwnerID"];
					Title = (string)dr["Title"];
				    // Surrounding spaces are trimmed before the value is shown in the form.
				    if (Title != null)
						Title = Title.Trim();
					else
						Title = "";

					DataSource = (string)dr["DataSource"];
				    if (DataSource != null)
						DataSource = DataSource.Trim();
					else
						DataSource = "";

				}
				
				// The reader is closed whether or not a row was found.
				dr.Close();
			}

			AppendHtmlHeading("Reconfigure a Data Source", true, false, 2, userHash, responseBodyArrayList);

			string sString = (string)userHash["ColCellPadding"];
			int iCellPadding = 0;
			if (sString != null && sString.CompareTo("") != 0)
				iCellPadding = Convert.ToInt32(sString);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?reconfigureDataSource", responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the data source named", true, responseBodyArrayList);
			// Titles and connection strings are stored with critical characters hex-encoded by
			// CreateDataSource and ReconfigureDataSource. They are decoded here for display and
			// encoded again when the form is posted back.
			string sTemp = ConvertHtmlHexCodesToChars(Title, false) + ".";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
			// The original posted ID string, not the parsed number, is written into the type 3
			// field named DataSourceID that ReconfigureDataSource reads.
			AppendHtmlField(null, 3, "DataSourceID", sDataSourceID.ToString(), 0, 0, true, responseBodyArrayList);
			
			string sFillColor = (string)userHash["FillColor1"];
			BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", sFillColor, "", responseBodyArrayList);

			BeginHtmlTableRow (responseBodyArrayList);

				BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
					
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(Title, false), 70, 252, true, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow (responseBodyArrayList);
				
				BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Connection String", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlField("", 1, "DataSource", ConvertHtmlHexCodesToChars(DataSource, false), 70, 252, true, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the person who will own this data source.", true, responseBodyArrayList);

			BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", sFillColor, "", responseBodyArrayList);

			BeginHtmlTableRow (responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Owner", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
					
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					// This is the same owner menu as on the create form. Here the UserID column
					// name and the current ownerID are passed where the create form passes empty
					// strings.
					AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "None Right Now", "0", "UserID", 
						"UserType < 4", 
						"", "LastName", ", ", "FirstName", " -- ", "SerfName", "",
						"", "UserID", ownerID, 60,
						userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, click the Reconfigure button.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Data Source Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
		/// <summary>
		/// Handles the registration post. It requires a title and a connection string, rejects a
		/// title that already exists in DataSources, gets a new DataSourceID, and inserts the row
		/// with the given owner, type 1 and the current time.
		/// </summary>
		public void CreateDataSource(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest Req = (HttpRequest)userHash["HttpRequest"];
			string sTitle      = Req["Title"];
			string sDataSource = Req["DataSource"];
			string sUserID     = Req["OwnerID"];

			// OwnerID is not checked here. A missing or non-numeric owner becomes 0 further down.
			if (sTitle == null || sTitle.CompareTo("") == 0 || sDataSource == null || sDataSource.CompareTo("") == 0)
			{
				AppendHtmlTotalFeedbackMessage("Data Source Not Created", "The data source was not created because of a blank", "not completed on the Data Source Creation page.", "", "", userHash, responseBodyArrayList);
				return;
			}
			
			// Here check whether the target database for the data source name already exists.
			string sSql = "select DataSourceID from DataSources where ";
			// Titles are stored hex-encoded, so the lookup encodes the posted title the same way.
			// Comparing the raw title would miss stored titles that contain encoded characters.
			sSql = sSql + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";

			bool bAlreadyExists = false;
			// Any non-null scalar, meaning at least one row with that title, counts as a
			// duplicate.
			object oScalar = SubmitSqlExecuteScalar(sSql, userHash);
			if (oScalar != null)
				bAlreadyExists = true;

			if (bAlreadyExists)
			{
				AppendHtmlTotalFeedbackMessage("Data Source Not Created", "The data source \"" + sTitle + "\"", "was not created because it already exists.", "", "The title must be unique.", userHash, responseBodyArrayList);
				return;
			}
			
			// GetIdentityForColumnInTable is asked a second time when it returns 0, and whatever
			// the second call returns is used.
			int iDataSourceID = GetIdentityForColumnInTable("DataSources", "DataSourceID", userHash, responseBodyArrayList);
			if (iDataSourceID == 0)
			    iDataSourceID = GetIdentityForColumnInTable("DataSources", "DataSourceID", userHash, responseBodyArrayList);

			JavaDate oNow = new JavaDate();

			int iOwnerID = 0;
			// A missing or non-numeric OwnerID becomes 0.
			int.TryParse(sUserID, out iOwnerID);

			// The insert names no columns, so its six values are positional: the new ID, the
			// owner, the literal type 1, the time from JavaDate.getTime, then the encoded title
			// and connection string. Adding or reordering columns in DataSources changes what this
			// statement writes.
			sSql = "insert into DataSources values ("
					+ iDataSourceID + ", " + iOwnerID + ", 1, '" + oNow.getTime() + "', '"
					+ ConvertCriticalCharsToHtmlHexCodes(sTitle) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sDataSource) + "')";
			
			// Any non-zero row count counts as success.
			int iRowsInserted = SubmitSQLExecuteNonQuery(sSql, userHash);
			if (iRowsInserted != 0)
			{		

			    AppendHtmlHeading("Data Source Created", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The data source was created as you requested.", true, responseBodyArrayList);
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlBreak (responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				string sTemp = "";

					sTemp = "The data source \"" + sTitle + "\" was not created.";
				
				// The error text echoes the raw posted title, not its encoded form.
				AppendHtmlTotalFeedbackMessage("Data Source Not Created", "An error has occurred.", sTemp, "", "", userHash, responseBodyArrayList);
			}
		}
						
		/// <summary>
		/// Handles the final reconfigure post. It writes owner, title and connection string back to
		/// the row named by DataSourceID. Only the title is required, so an empty connection string
		/// is accepted.
		/// </summary>
		public void ReconfigureDataSource(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest Req = (HttpRequest)userHash["HttpRequest"];
			string sDataSourceID = Req["DataSourceID"];
			string sTitle      = Req["Title"];
			string sDataSource = Req["DataSource"];
			string sOwnerID    = Req["OwnerID"];

			if (sTitle == null || sTitle.CompareTo("") == 0)
			{
				AppendHtmlTotalFeedbackMessage("Data Source Not Modified", "The data source was not created because of a blank", "not completed on the Reconfigure Data Source page.", "", "", userHash, responseBodyArrayList);
				return;
			}
			
			int iOwnerID = 0;
			// A bad DataSourceID becomes 0. Unless a row with ID 0 exists, the update then affects
			// no rows and the error page is shown.
			int.TryParse(sOwnerID, out iOwnerID);
			int iDataSourceID = 0;
			int.TryParse(sDataSourceID, out iDataSourceID);

			// Title and connection string are encoded the same way as on insert, so the title
			// lookup in CreateDataSource still matches them. This update does not check for
			// duplicate titles itself.
			string sSql = "update DataSources set OwnerID = " + iOwnerID +
					", Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'"
					+ ", DataSource = '" + ConvertCriticalCharsToHtmlHexCodes(sDataSource) + "'"
					+ " where DataSourceID = " + iDataSourceID;
			
			int iRowsModified = SubmitSQLExecuteNonQuery(sSql, userHash);
			if (iRowsModified != 0)
			{		

			    AppendHtmlHeading("Data Source Reconfigured", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The data source was reconfigured as you requested.", true, responseBodyArrayList);
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				displayDataSourcesGenericWhatToDoMenu(userHash, responseBodyArrayList);
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlBreak (responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				string sTemp = "";

					sTemp = "The data source \"" + sTitle + "\" was not reconfigured.";
				
				AppendHtmlTotalFeedbackMessage("Data Source Not Reconfigured", "An error has occurred.", sTemp, "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Handles a post from a database-driven item. It first finds the DB button that was
		/// clicked and fills that button's branch-variable string with the posted values. A second
		/// walk over the item's elements runs retrieval queries into a DataSet, tracks scrolling
		/// sequencers, records next, previous and update bookmarks, and submits queued SQL. Finally
		/// it stores the chosen branch variables and redraws the view picked by Purpose. Both walks
		/// rebuild the same sequencer state from the same six parallel lists, so the form-field
		/// names they compute agree.
		/// </summary>
		public void UpdateDatabaseViewer(int iPurpose, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The context is used only to read the session copy of the search results.
			HttpContext ctx = HttpContext.Current;

			// Level decides whether a failed retrieval query is also shown to the user as an
			// author advisory: only levels 3 and below see it.
			int iServerLevel = (int)userHash["Level"];
			string sTemp1 = "";
			string sItemKey = "";
			string sSql = "";

			DataSet dsAccumulateResults = null;
			DataSet dsSearchResults = null;
			
			HttpRequest Req = (HttpRequest)userHash["HttpRequest"];
			string sItemID      = Req["ItemID"];
			string sPurpose     = Req["Purpose"];
			string sLocation    = Req["Var1"];

			// Without an item ID there are no elements to walk, so the request ends here.
			if (sItemID == null || sItemID.Length == 0)
			{
				AppendHtmlTotalFeedbackMessage(
				   "Incomplete Database View",
				   "The view did not occur because you left a field blank",
				   "on the form. Please click your browser's Back button",
				   "and make sure all the fields are filled in.",
				   "", userHash, responseBodyArrayList);

				// This early return also completes the response with
				// ConcludeHtmlFileAndCreateHeaders. The matching check in ProcessSearchForm does
				// not make that call.
				ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
				return;
			}

			string sNextItem = "";
			string sBranchVariables = "";
			string sButtonBranchVariables = "";
			string sClickedButton = "";

			int iSyllabus = (int)userHash["Syllabus"];
			int iUserID = (int)userHash["ID"];
			
			string sSerfName = "";
			string sFirstName = "";
			string sLastName = "";
			string sEmail = "";

			// The user's row supplies the values for the SerfUserName, SerfFirstName, SerfLastName
			// and SerfEmail placeholders. If no row is found they stay empty, while SerfUserID
			// still uses the ID from userHash.
			sSql = "Select * from users where UserID = " + iUserID;

			SqlDataReader dr = SubmitSqlExecuteReader(sSql, true, userHash);
			if (dr != null)
			{
				if (dr.Read())
				{
					sSerfName = (string)dr["SerfName"];
					sFirstName = (string)dr["FirstName"];
					sLastName = (string)dr["LastName"];
					sEmail = (string)dr["Email"];
				}
				
				dr.Close();
			}

			// Load the item entries from the client into arraylists.
			int iSequencerItemCount = 0;
			// Sequencer state: count is how many times the body repeats, and starts is the list
			// index of the begin tag. Sequence numbers the sequencers from 1 in list order, and
			// origin is the current repetition, counted from 1. Item count is the row counter for
			// the current repetition, rows selected is the offset the page was showing, and max
			// rows caps the next-page bookmark.
			int iSequencerCount = 0;
			int iSequencerStarts = -1;
			int iSequencerSequence = 0;
			int iSequencerOrigin = 0;
			int iSequencerRowsSelected = 0;
			int iSequencerMaxRows = 0;
			bool bSequencerWorking = false;

			// These lists are filled in parallel by collectItemEntriesIntoArrayLists. Index i
			// describes the item's element i, and this method builds the DB form-field names from
			// that same index.
			ArrayList daElement = new ArrayList();
			ArrayList daName = new ArrayList();
			ArrayList daMandatory = new ArrayList();
			ArrayList daRetain = new ArrayList();
			ArrayList daClientValue = new ArrayList();
			ArrayList daDataSource = new ArrayList();

			Item oItem = new Item();
			oItem.collectItemEntriesIntoArrayLists(sItemID,
				daElement, daName, daMandatory, daRetain, daClientValue, daDataSource,
				userHash, responseBodyArrayList);

			// Count + 1 lies past every element index, so no element counts as the clicked one
			// unless a DBbutton key is found below.
			int iPositionOfViewedElement = daElement.Count + 1;

			// Determine the element position of the last database button submitted.
			for (int i = 0; i < Req.Form.Count; i++)
			{
				// Every form key is scanned, and a later DBbutton key overwrites an earlier one,
				// so only the last one in form order counts.
				sItemKey = Req.Form.GetKey(i);
				if (sItemKey.StartsWith("DBbutton"))
				{
					string sTemp4 = GetValueFromDoubleTildeComboValue(sItemKey, 1);
					int p4 = sTemp4.IndexOf(".");
					if (p4 == -1)
						iPositionOfViewedElement = Convert.ToInt16(sTemp4.Substring(8));
					else
						iPositionOfViewedElement = Convert.ToInt16(sTemp4.Substring(8, p4-8));
					// The full name with its suffixes is kept, so the second walk can match a
					// button clicked inside one particular sequencer repetition.
					sClickedButton = sTemp4;
					
					// The text that follows the button name plus five more characters is the
					// branch-variable string the button carries. A key no longer than that leaves
					// the string empty.
					if (sItemKey.Length > (sTemp4.Length + 5))
						sButtonBranchVariables = sItemKey.Substring(sTemp4.Length + 5);

				}
			}

			// The first walk runs only when the clicked button carried branch variables. It fills
			// their values from the posted fields, so the string is complete before any SQL is
			// built in the second walk.
			if (sButtonBranchVariables.Length > 0)
			{
				for (int i = 0; i < daElement.Count; i++)
				{
					int iElement = (int)daElement[i];
					string iName = (string)daName[i];
					int iRetain = (int)daRetain[i];
					string iClientValue = (string)daClientValue[i];
					string iDataSource = (string)daDataSource[i];

					if (iElement == c.ELEMENT_RETRIEVE_SEARCH_RESULTS)
					{
						// The session copy of the search results takes precedence over the one in
						// userHash. The DataSet is copied, so later fills and the final Clear do
						// not touch the stored results.
						dsSearchResults = (DataSet)userHash["SerfSearchResults"];
						if (ctx.Session["SerfSearchResults"] != null)
							dsSearchResults = (DataSet)ctx.Session["SerfSearchResults"];
						
						if (dsSearchResults != null)
							dsAccumulateResults = dsSearchResults.Copy();
					}
					else if (iElement == c.ELEMENT_DB_BEGIN_SEQUENCER)
					{
						// Initialize the sequencer controls for multiple occurrences, and to enable next & previous buttons;
						iSequencerCount = iRetain;

						if (iClientValue.Length > 0 && !iClientValue.Equals("-1"))
						{
							int j = iSequencerSequence;
							iSequencerOrigin = 1;
							bool bNoMore = false;
							while (!bNoMore)
							{
								sItemKey = "DB_SEQUENCER_ORIGIN." + (j + 1) + "." + iSequencerOrigin + "." + sItemID + "." + iElement;
								if (Req.Form[sItemKey] != null)
									j++;
								else
									bNoMore = true;
							}
						}

						// Save the POSITION this sequence will occur in.
						iSequencerStarts = i;
						
						// The begin tag is visited once per sequencer, because the end tag jumps
						// back to its index and the loop's i++ then moves past it. Sequences are
						// therefore numbered from 1 in list order.
						iSequencerSequence++;
						iSequencerOrigin = 1;
						iSequencerItemCount = 0;

						if (iSequencerCount > 0)
						{
							// The DB_SEQUENCER_ORIGIN field for this sequence holds the row offset
							// the page was showing. It seeds both the running row counter and the
							// offset used by the navigation buttons; without it, both start at 0.
							sItemKey = "DB_SEQUENCER_ORIGIN." + iSequencerSequence + "." + iSequencerOrigin + "." + sItemID + "." + iElement;
							if (Req.Form[sItemKey] != null)
								iSequencerItemCount = Convert.ToInt32(Req.Form[sItemKey]);
							iSequencerRowsSelected = iSequencerItemCount;
							bSequencerWorking = true;
						}

					}
					else if (iElement == c.ELEMENT_DB_END_SEQUENCER)
					{
						// If we're still in a loop, go back to the begin sequencer tag;
						// don't increment the count just yet, though.
						
						iSequencerOrigin++;
						// Origin and the row counter advance together, one step per repetition.
						// Setting i to the begin tag's index makes i++ resume at the first element
						// of the body. With a count of 3 the body runs for origins 1, 2 and 3, and
						// at origin 4 the sequencer ends. With a count of 0 the body still runs
						// once, but outside sequencer mode.
						iSequencerItemCount++;

						if (iSequencerOrigin <= iSequencerCount)
						{
							i = iSequencerStarts;
						}
						else
						{
							bSequencerWorking = false;
							iSequencerItemCount = 0;
						}
					}
					else if (iElement == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
					{
						// Only the clicked button's own element writes a bookmark. The key
						// combines the item ID and the element type, so next, previous and update
						// each keep a separate entry.
						if (iPositionOfViewedElement == i)
						{
							// Next moves forward one page but never past the last full page. With
							// offset 10, page size 5 and 22 rows, 15 is stored. From offset 15 the
							// result would be 20, which exceeds 22 - 5 = 17, so 17 is stored.
							int iBookmark = iSequencerRowsSelected + iSequencerCount;
							if (iBookmark > iSequencerMaxRows - iSequencerCount)
								iBookmark = iSequencerMaxRows - iSequencerCount;

							sItemKey = "DB_NEXT_RECORD." + sItemID + "." + iElement;
							// Hashtable.Add throws on an existing key, so the old bookmark is
							// removed first.
							userHash.Remove(sItemKey);
							userHash.Add(sItemKey, iBookmark);
						}
					}
					else if (iElement == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
					{
						if (iPositionOfViewedElement == i)
						{
							// Previous moves back one page and stops at 0: from offset 3 with page
							// size 5, 0 is stored.
							int iBookmark = iSequencerRowsSelected - iSequencerCount;
							if (iBookmark < 0)
								iBookmark = 0;

							sItemKey = "DB_NEXT_RECORD." + sItemID + "." + iElement;
							userHash.Remove(sItemKey);
							userHash.Add(sItemKey, iBookmark);
						}
					}
					else if (iElement == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
					{
						if (iPositionOfViewedElement == i)
						{
							// Update stores the current offset unchanged, floored at 0.
							int iBookmark = iSequencerRowsSelected;
							if (iBookmark < 0)
								iBookmark = 0;

							sItemKey = "DB_NEXT_RECORD." + sItemID + "." + iElement;
							userHash.Remove(sItemKey);
							userHash.Add(sItemKey, iBookmark);
						}
					}
					else if (iElement == c.ELEMENT_DB_EDIT_FIELD)
					{
						// An edit field's branch-variable name is the data source text, a dot, and
						// the element name.
						string s1 = iDataSource + "." + iName;
						sTemp1 = string.Concat("DB", i);
						string sValue = null;
						sValue = Req[sTemp1];
						// A missing plain value becomes an empty string for edit fields, whereas
						// the menu branch below uses the text 'null'.
						if (sValue == null) { sValue = ""; }

						// If this is a sequencer, the response is different than the original request.
						if (bSequencerWorking)
						{
							string sPosition = "DB" + i + "."
								+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;

							sItemKey = Req[sPosition];
							if (sItemKey != null)
								sValue = sItemKey;
						}

						// Values are hex-encoded the same way as stored text before they go into
						// the branch-variable string.
						sValue = ConvertCriticalCharsToHtmlHexCodes(sValue);

						// Save this branch-variable into an ALL-INCLUSIVE list.
						sButtonBranchVariables = ReplaceNullValuesIfFoundInBranchVariableString(sButtonBranchVariables, sValue, s1, userHash, responseBodyArrayList);
	                }
					else if (iElement == c.ELEMENT_DB_DISPLAY_MENU)
					{
						// For a menu, the data source text holds double-tilde tokens, and token 1
						// completes the variable name. For example, element name 'Dept', client
						// value 'Staff' and token 'ID' give 'Dept.Staff.ID'.
						string s1 = GetValueFromDoubleTildeComboValue(iDataSource, 1);
						string sMultipleBuys = GetValueFromDoubleTildeComboValue(iDataSource, 3);
						string s2 = iName + "." + iClientValue + "." + s1;

						sTemp1 = string.Concat("DB", i);
						string sValue = null;
						sValue = Req[sTemp1];
						// An unposted menu contributes the text 'null'.
						if (sValue == null)
							sValue = "null";

						// If this is a sequencer, the response is different than the original request.
						if (bSequencerWorking)
						{
							string sPosition = "DB" + i + "."
								+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;

							sItemKey = Req[sPosition];
							if (sItemKey != null)
								sValue = sItemKey;
						}

						// Save this branch-variable into an ALL-INCLUSIVE list.
						sButtonBranchVariables = ReplaceNullValuesIfFoundInBranchVariableString(sButtonBranchVariables, sValue, s2, userHash, responseBodyArrayList);
					}
					else if (iElement == c.ELEMENT_DB_ENTRY_FIELD)
					{
						// An entry field's variable name is token 1 of its data source text, a
						// dot, and the element name.
						string s1 = GetValueFromDoubleTildeComboValue(iDataSource, 1);
						string s2 = GetValueFromDoubleTildeComboValue(iDataSource, 2);
						string s3 = s1 + "." + iName;
						
						sTemp1 = string.Concat("DB", i);
						string sValue = null;
						sValue = Req[sTemp1];

						// If this is a sequencer, the response is different than the original request.
						if (bSequencerWorking)
						{
							string sPosition = "DB" + i + "."
								+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;

							sItemKey = Req[sPosition];
							if (sItemKey != null)
								sValue = sItemKey;
						}

						sValue = ConvertCriticalCharsToHtmlHexCodes(sValue);

						// Save this branch-variable into an ALL-INCLUSIVE list.
						sButtonBranchVariables = ReplaceNullValuesIfFoundInBranchVariableString(sButtonBranchVariables, sValue, s3, userHash, responseBodyArrayList);
					}

					else if (iElement == c.ELEMENT_DB_DATE_EDIT_FIELD)
					{
						// A date edit field's variable name is built the same way as an edit
						// field's: the data source text, a dot, and the element name.
						string s1 = iDataSource + "." + iName;
						string sValueYear = "";
						string sValueMonth = "";
						string sValueDate = "";
						
						// Dates arrive as three separate fields, suffixed Year, Month and Date.
						sTemp1 = string.Concat("DB", i, "Year");
						sValueYear = Req[sTemp1];

						sTemp1 = string.Concat("DB", i, "Month");
						sValueMonth = Req[sTemp1];

						sTemp1 = string.Concat("DB", i, "Date");
						sValueDate = Req[sTemp1];

						// If this is a sequencer, the response is different than the original request.
						if (bSequencerWorking)
						{
							// Inside a sequencer, the presence of the base positional field
							// decides whether the positional Year, Month and Date fields replace
							// the plain ones.
							string sPosition = "DB" + i + "." 
								+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;
							
							sItemKey = Req[sPosition];
							if (sItemKey != null)
							{
								sValueYear = Req[sPosition + "Year"];
								sValueMonth = Req[sPosition + "Month"];
								sValueDate = Req[sPosition + "Date"];
							}
						}
						
						string sValue = "";
						// All three parts must be present, non-empty and not '-1'; otherwise the
						// value becomes the text 'null'. Valid parts are joined as month/day/year.
						if (sValueYear != null && !sValueYear.Equals("-1") && sValueYear.Length > 0
							&& sValueMonth != null && !sValueMonth.Equals("-1") && sValueMonth.Length > 0
							&& sValueDate != null && !sValueDate.Equals("-1") && sValueDate.Length > 0)
						{
							sValue = sValueMonth + "/" + sValueDate + "/" + sValueYear;
						}
						else
						{
							sValue = "null";
						}
						
						// Save this branch-variable into an ALL-INCLUSIVE list.
						sButtonBranchVariables = ReplaceNullValuesIfFoundInBranchVariableString(sButtonBranchVariables, sValue, s1, userHash, responseBodyArrayList);
					}

					else if (iElement == c.ELEMENT_DB_DATE_ENTRY_FIELD)
					{
						// Date entry fields use the whole data source text plus the element name
						// as the variable name, and follow the same three-part rules as date edit
						// fields.
						string s3 = iDataSource;
						string s1 = s3 + "." + iName;
						string sValueYear = "";
						string sValueMonth = "";
						string sValueDate = "";
						
						sTemp1 = string.Concat("DB", i, "Year");
						sValueYear = Req[sTemp1];

						sTemp1 = string.Concat("DB", i, "Month");
						sValueMonth = Req[sTemp1];

						sTemp1 = string.Concat("DB", i, "Date");
						sValueDate = Req[sTemp1];

						// If this is a sequencer, the response is different than the original request.
						if (bSequencerWorking)
						{
							string sPosition = "DB" + i + "." 
								+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;
							
							sItemKey = Req[sPosition];
							if (sItemKey != null)
							{
								sValueYear = Req[sPosition + "Year"];
								sValueMonth = Req[sPosition + "Month"];
								sValueDate = Req[sPosition + "Date"];
							}
						}
						
						string sValue = "";
						if (sValueYear != null && !sValueYear.Equals("-1") && sValueYear.Length > 0
							&& sValueMonth != null && !sValueMonth.Equals("-1") && sValueMonth.Length > 0
							&& sValueDate != null && !sValueDate.Equals("-1") && sValueDate.Length > 0)
						{
							sValue = sValueMonth + "/" + sValueDate + "/" + sValueYear;
						}
						else
						{
							sValue = "null";
						}
											
						// Save this branch-variable into an ALL-INCLUSIVE list.
						sButtonBranchVariables = ReplaceNullValuesIfFoundInBranchVariableString(sButtonBranchVariables, sValue, s1, userHash, responseBodyArrayList);
					}

				}
			}

			// Initialize the sequencer controls for multiple occurrences, and to enable next & previous buttons;
			iSequencerItemCount = 0;
			// The sequencer state is reset so the second walk numbers sequences, repetitions and
			// rows exactly as the first walk did.
			iSequencerCount = 0;
			iSequencerStarts = -1;
			iSequencerSequence = 0;
			iSequencerOrigin = 0;
			iSequencerRowsSelected = 0;
			iSequencerMaxRows = 0;
			bSequencerWorking = false;

			// Second walk. It picks the target item, fills results, writes bookmarks and submits
			// queued SQL. Elements are handled in list order, so a retrieval has to come before
			// any sequencer or queued statement that reads its table.
			for (int i = 0; i < daElement.Count; i++)
			{
				int iElement = (int)daElement[i];
				string iName = (string)daName[i];
				int iRetain = (int)daRetain[i];
				string iClientValue = (string)daClientValue[i];
				string iDataSource = (string)daDataSource[i];
				
				// Action buttons and update-sequencer buttons decide where the user goes next. An
				// update-sequencer element is checked here and again in the else-if chain below,
				// where it writes its bookmark.
				if (iElement == c.ELEMENT_DB_ACTION_BUTTON || iElement == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
				{
					string sCheckboxHash = "";		// This is the name of the Checkbox that the user MIGHT have checked

					if (bSequencerWorking)
					{
						// Inside a sequencer several repetitions share one element index. The
						// clicked one is found by rebuilding the full button name for the current
						// repetition and comparing it with the name captured from the form.
						sCheckboxHash = "DBbutton" + i + "." + iSequencerSequence + "." + iSequencerOrigin + "."  + iSequencerItemCount;
					}
					if (  (!bSequencerWorking && iPositionOfViewedElement == i) 
						|| (bSequencerWorking && sClickedButton.Equals(sCheckboxHash) ) 
						)
					{
						// The button's client value names the next item, and the branch-variable
						// string built in the first walk goes with it.
						sNextItem = iClientValue;
						sBranchVariables = sButtonBranchVariables;
					}
				}

				if (iElement == c.ELEMENT_RETRIEVE_SEARCH_RESULTS)
				{
					dsSearchResults = (DataSet)userHash["SerfSearchResults"];
					if (ctx.Session["SerfSearchResults"] != null)
						dsSearchResults = (DataSet)ctx.Session["SerfSearchResults"];
					
					if (dsSearchResults != null)
						dsAccumulateResults = dsSearchResults.Copy();
				}
				else if (iElement == c.ELEMENT_DB_RETRIEVE_RECORD)
				{
					// The retrieval SQL is the element name with its hex codes decoded. Branch
					// variables are substituted first, then the user's fields, and then the query
					// runs against the data source whose ID is held in Retain.
					string sSqlCommand = ConvertHtmlHexCodesToChars(iName, false);
					
					bool bErrorOccured = false;
					
					string sVarName;
					string sVarValue;
						
						// Branch variables come from userHash first, then from the posted
						// BranchVars field. When both are empty the clicked button's string is
						// used, and when that is empty too, no tilde substitution happens.
						string sCurrentBranchVariables = (string)userHash["BranchVariables"];
						if (sCurrentBranchVariables == null)
							sCurrentBranchVariables = Req.Form["BranchVars"];

						if (sCurrentBranchVariables == null)
							sCurrentBranchVariables = "";

						// previous to user submitting newly created BranchVariables from a previous interaction.
						if (sCurrentBranchVariables.Length == 0 && sButtonBranchVariables.Length > 0)
							sCurrentBranchVariables = sButtonBranchVariables;

						if (sCurrentBranchVariables.Length == 0)
							bErrorOccured = true;
						int iBranchVariableToken = 1;

					while (!bErrorOccured)
					{
						// Tokens are consumed in pairs: odd ones are names, even ones are values.
						// The loop stops at the first empty value, so an empty value also hides
						// every pair after it.
						sVarName = GetValueFromDoubleTildeComboValue (sCurrentBranchVariables, iBranchVariableToken++);
						sVarValue = GetValueFromDoubleTildeComboValue (sCurrentBranchVariables, iBranchVariableToken++);
						if (sVarValue.Length == 0)
						{
							bErrorOccured = true;
						}
						else
						{
							// Single quotes are doubled because the values are placed inside SQL
							// string literals.
							sVarValue = sVarValue.Replace("'", "''");
							// First look for the variable name as previously written in the SQL
							string sComparison1 = "~" + sVarName + "~";
							sSqlCommand = ReplaceSubstringInString (sSqlCommand, sComparison1,
								sVarValue, userHash, responseBodyArrayList);

							// Each name is tried both with and without the 'this.' prefix. A value
							// named 'this.Dept' fills both '~this.Dept~' and '~Dept~', and one
							// named 'Dept' fills both as well.
							if (!sVarName.StartsWith("this."))
							{
								sComparison1 = "~this." + sVarName + "~";
								sSqlCommand = ReplaceSubstringInString (sSqlCommand, sComparison1,
									sVarValue, userHash, responseBodyArrayList);
							}
							else
							{
								// remove the "this." from the name and retry the substitution.
								sComparison1 = "~" + sVarName.Substring(5)  + "~";
								sSqlCommand = ReplaceSubstringInString (sSqlCommand, sComparison1,
									sVarValue, userHash, responseBodyArrayList);
							}
						}
					}
					
					// The user placeholders are plain words with no tildes, and they are replaced
					// wherever they occur in the query text.
					sSqlCommand  = ReplaceSubstringInString (sSqlCommand, "SerfUserID", iUserID.ToString(),
						userHash, responseBodyArrayList);
					sSqlCommand  = ReplaceSubstringInString (sSqlCommand, "SerfFirstName", sFirstName,
						userHash, responseBodyArrayList);
					sSqlCommand  = ReplaceSubstringInString (sSqlCommand, "SerfLastName", sLastName,
						userHash, responseBodyArrayList);
					sSqlCommand  = ReplaceSubstringInString (sSqlCommand, "SerfEmail", sEmail,
						userHash, responseBodyArrayList);
					sSqlCommand  = ReplaceSubstringInString (sSqlCommand, "SerfUserName", sSerfName,
						userHash, responseBodyArrayList);
			

					// For database elements, Retain holds a data source ID, so each retrieval can
					// target a different registered database.
					string sConnectString = GetDataSourceConnectionString (iRetain,
							userHash, responseBodyArrayList) ;
					if (dsAccumulateResults == null)
						dsAccumulateResults = new DataSet();

					SqlDataAdapter da = new SqlDataAdapter (sSqlCommand, sConnectString);
					try
					{
						// Rows go into a table named by the decoded client value, so later
						// sequencers can find them by that name, and filling the same name again
						// adds rows to the existing table. The next-page cap is then read from the
						// dataset's first table.
						da.Fill(dsAccumulateResults, ConvertHtmlHexCodesToChars(iClientValue, false));
						
						// Get total capacity for sequence
						iSequencerMaxRows = dsAccumulateResults.Tables[0].Rows.Count;
					}
					catch (Exception ee)
					{
						// Failures are written to the monitor table. They are also shown on the
						// page only for levels 3 and below, and only when Purpose is not syllabus
						// edit or item edit.
						sTemp1 = "An error occured retrieving the record for parameter " + i + "; the SQL command is:<p>"
							+ sSqlCommand + "<p>The error message is:<p>";
						AppendToSerfMonitorTable(sTemp1);
						AppendToSerfMonitorTable(ee.Message);

						if (iServerLevel <= 3
							&& !sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString())
							&& !sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString())
							)
							AppendHtmlAuthorAdvisory(sTemp1 + ee.Message, userHash, responseBodyArrayList);

					}
				}
				else if (iElement == c.ELEMENT_DB_BEGIN_SEQUENCER)
				{
					
					// Initialize the sequencer controls for multiple occurrences, and to enable next & previous buttons;
					iSequencerCount = iRetain;			// Originally this is a static count; then is updated to the actual rows returned;
					
					// If requested data source is in the dataset, replace originally-defined
					// sequencer size with actual size;
					
					if (iClientValue.Length > 0 && dsAccumulateResults != null)
					{
						// A table named by the client value replaces the static repeat count with
						// its row count; for example, a retrieved table of 8 rows makes the body
						// repeat 8 times. If the table is missing, the count from Retain is kept.
						DataTable dt = dsAccumulateResults.Tables[iClientValue];
						if (dt != null)
							iSequencerCount = dt.Rows.Count;
					}
					
					iSequencerStarts = i;
					iSequencerSequence++;
					iSequencerOrigin = 1;
					iSequencerItemCount = 0;
					
					// The offset is seeded from DB_SEQUENCER_ORIGIN as in the first walk. A count
					// of 0 leaves sequencer mode off.
					if (iSequencerCount > 0)
					{
						sItemKey = "DB_SEQUENCER_ORIGIN." + iSequencerSequence + "." + iSequencerOrigin + "." + sItemID + "." + iElement;
						if (Req.Form[sItemKey] != null)
							iSequencerItemCount = Convert.ToInt32(Req.Form[sItemKey]);
						iSequencerRowsSelected = iSequencerItemCount;
						bSequencerWorking = true;
					}
				}
				else if (iElement == c.ELEMENT_DB_END_SEQUENCER)
				{
					// If we're still in a loop, go back to the begin sequencer tag;
					// don't increment the count just yet, though.
					
					iSequencerOrigin++;
					iSequencerItemCount++;
					// Same loop-back rule as in the first walk.
					if (iSequencerOrigin <= iSequencerCount)
					{
						i = iSequencerStarts;
					}
					else
					{
						bSequencerWorking = false;
						iSequencerItemCount = 0;
					}
				}
				else if (iElement == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
				{
					if (iPositionOfViewedElement == i)
					{
						// Same bookmark rules as in the first walk, but here the cap uses the row
						// count from the latest retrieval.
						int iBookmark = iSequencerRowsSelected + iSequencerCount;
						if (iBookmark > iSequencerMaxRows - iSequencerCount)
							iBookmark = iSequencerMaxRows - iSequencerCount;

						sItemKey = "DB_NEXT_RECORD." + sItemID + "." + iElement;
						userHash.Remove(sItemKey);
						userHash.Add(sItemKey, iBookmark);
					}
				}
				else if (iElement == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
				{
					if (iPositionOfViewedElement == i)
					{
						int iBookmark = iSequencerRowsSelected - iSequencerCount;
						if (iBookmark < 0)
							iBookmark = 0;

						sItemKey = "DB_NEXT_RECORD." + sItemID + "." + iElement;
						userHash.Remove(sItemKey);
						userHash.Add(sItemKey, iBookmark);
					}
				}
				else if (iElement == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
				{
					if (iPositionOfViewedElement == i)
					{
						int iBookmark = iSequencerRowsSelected;
						if (iBookmark < 0)
							iBookmark = 0;

						sItemKey = "DB_NEXT_RECORD." + sItemID + "." + iElement;
						userHash.Remove(sItemKey);
						userHash.Add(sItemKey, iBookmark);
					}
				}
				else if (iElement == c.ELEMENT_DB_QUEUE_SQL)
				{
					// al holds the statements to run. It starts with one, and a multi-valued menu
					// can expand it into several, which is why every substitution below loops over
					// all entries.
					ArrayList al = new ArrayList();

					string cSqlCommand = ConvertHtmlHexCodesToChars(iName, false);
					// A command starting with '~~file~~' refers to stored text. The rest of the
					// element name is passed to GetSegmentsFromLongStringIntoString, and the
					// decoded result becomes the command.
					if (cSqlCommand.StartsWith("~~file~~"))
						cSqlCommand = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(iName.Substring(8), false, userHash, responseBodyArrayList), false);

					bool bValidToSubmit = true;
					
					// User placeholders are replaced before any posted values are substituted.
					cSqlCommand = ReplaceSubstringInString (cSqlCommand, "SerfUserID", iUserID.ToString(),
						userHash, responseBodyArrayList);
					cSqlCommand  = ReplaceSubstringInString (cSqlCommand, "SerfFirstName", sFirstName,
						userHash, responseBodyArrayList);
					cSqlCommand  = ReplaceSubstringInString (cSqlCommand, "SerfLastName", sLastName,
						userHash, responseBodyArrayList);
					cSqlCommand  = ReplaceSubstringInString (cSqlCommand, "SerfEmail", sEmail,
						userHash, responseBodyArrayList);
					cSqlCommand  = ReplaceSubstringInString (cSqlCommand, "SerfUserName", sSerfName,
						userHash, responseBodyArrayList);
					al.Add(cSqlCommand);
					
					// Iterate through the DB Elements;
					for (int k = 0; k < daElement.Count; k++)
					{
						// Every element of the item is scanned for posted values, not only those
						// near this statement. Inside a sequencer, the positional field names for
						// the current repetition are used.
						int kElement = (int)daElement[k];
						string kName = (string)daName[k];
						string kClientValue = (string)daClientValue[k];
						string kDataSource = (string)daDataSource[k];

						if (kElement == c.ELEMENT_DB_EDIT_FIELD)
						{
							// Edit-field placeholders have the form ~DataSource.Name~, matching
							// the branch-variable name the first walk gives the same field.
							string cSqlTarget3 = "~" + kDataSource + "." + kName + "~";

							sTemp1 = string.Concat("DB", k);
							string cQueryValue = null;
							cQueryValue = Req[sTemp1];
							if (cQueryValue == null) { cQueryValue = ""; }

							if (bSequencerWorking)
							{
								string sPosition = "DB" + k + "."
									+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;
							
								sItemKey = Req[sPosition];
								if (sItemKey != null)
									cQueryValue = sItemKey;
							}

							cQueryValue = ConvertCriticalCharsToHtmlHexCodes (cQueryValue);
							
							// A blank value blocks the whole statement only when its placeholder
							// appears in this queue element's client value. A placeholder that
							// appears only in the SQL is simply filled with the blank.
							if (iClientValue.IndexOf(cSqlTarget3) != -1 && cQueryValue.Trim().Length == 0)
								bValidToSubmit = false;
								
							for (int m = 0; m < al.Count; m++)
							{
								cSqlCommand = (string)al[m];
								cSqlCommand = ReplaceSubstringInString (cSqlCommand, cSqlTarget3,
											cQueryValue, userHash, responseBodyArrayList);
								al[m] = cSqlCommand;
							}
						}
						else if (kElement == c.ELEMENT_DB_DISPLAY_MENU)
						{
							// Menu placeholders have the form ~Name.ClientValue.Token1~. A token 3
							// of '1' marks a menu that may post several comma-separated values.
							string sQueryValue = GetValueFromDoubleTildeComboValue(kDataSource, 1);
							string sMultipleBuys = GetValueFromDoubleTildeComboValue(kDataSource, 3);
							string cSqlTarget5 = kClientValue + "." + sQueryValue;
							string cSqlTarget4 = "~" + kName + "." + cSqlTarget5 + "~";

							// Process the delivered item so-as to trigger any database changes;
							sTemp1 = string.Concat("DB", k);

							string sTemp2 = null;
							sTemp2 = Req[sTemp1];
							if (sTemp2 == null) { sTemp2 = "null"; }

							if (bSequencerWorking)
							{
								string sPosition = "DB" + k + "."
									+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;
							
								sItemKey = Req[sPosition];
								if (sItemKey != null)
									sTemp2 = sItemKey;
							}

							if (iClientValue.IndexOf(cSqlTarget4) != -1 && sTemp2.Trim().Length == 0)
								bValidToSubmit = false;
								
							// Quotes are doubled because the menu value is placed inside a SQL
							// literal.
							sTemp2 = sTemp2.Replace("'", "''");
							// When a multi-value menu posts a value containing a comma, the value
							// is handed to
							// ReplaceSubstringInStringFromCommaSeparatedListOfMultipleValues, and
							// the list it returns replaces al from here on.
							if (sMultipleBuys.Equals("1") && sTemp2.IndexOf(",") != -1)
							{
								al = ReplaceSubstringInStringFromCommaSeparatedListOfMultipleValues(cSqlCommand,
									al, cSqlTarget4, sTemp2, userHash, responseBodyArrayList);
							}
							else
							{
								for (int m = 0; m < al.Count; m++)
								{
									cSqlCommand = (string)al[m];
									cSqlCommand = ReplaceSubstringInString (cSqlCommand, cSqlTarget4,
												sTemp2, userHash, responseBodyArrayList);
									al[m] = cSqlCommand;
								}
							}
						}

						else if (kElement == c.ELEMENT_DB_ENTRY_FIELD)
						{
							string sQueryValue = GetValueFromDoubleTildeComboValue(kDataSource, 1);
							string cSqlTarget2 = GetValueFromDoubleTildeComboValue(kDataSource, 2);
							// Entry-field placeholders have the form ~Token1.Name~, built from the
							// entry field's data source text.
							string cSqlTarget4 = "~" + sQueryValue + "." + kName + "~";

							sTemp1 = string.Concat("DB", k);
							string sTemp2 = null;
							
							sTemp2 = Req[sTemp1];
							
							if (bSequencerWorking)
							{
								string sPosition = "DB" + k + "."
									+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;
							
								sItemKey = Req[sPosition];
								if (sItemKey != null)
									sTemp2 = sItemKey;
							}
							
							sTemp2 = ConvertCriticalCharsToHtmlHexCodes (sTemp2);

							if (iClientValue.IndexOf(cSqlTarget4) != -1 && sTemp2.Trim().Length == 0)
								bValidToSubmit = false;
								
							for (int m = 0; m < al.Count; m++)
							{
								cSqlCommand = (string)al[m];
								cSqlCommand = ReplaceSubstringInString (cSqlCommand, cSqlTarget4,
											sTemp2, userHash, responseBodyArrayList);
								al[m] = cSqlCommand;
							}
						}
						else if (kElement == c.ELEMENT_DB_DATE_EDIT_FIELD)
						{
							// Date edit placeholders use the ~DataSource.Name~ form, and their
							// three-part values follow the same rules as in the first walk.
							string cSqlTarget3 = "~" + kDataSource + "." + kName + "~";

							string sValueYear = "";
							string sValueMonth = "";
							string sValueDate = "";
														
							sTemp1 = string.Concat("DB", k, "Year");
							sValueYear = Req[sTemp1];
							sTemp1 = string.Concat("DB", k, "Month");
							sValueMonth = Req[sTemp1];
							sTemp1 = string.Concat("DB", k, "Date");
							sValueDate = Req[sTemp1];

							if (bSequencerWorking)
							{
								string sPosition = "DB" + k + "."
									+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;
							
								sItemKey = Req[sPosition];
								if (sItemKey != null)
								{
									sValueYear = Req[sPosition + "Year"];
									sValueMonth = Req[sPosition + "Month"];
									sValueDate = Req[sPosition + "Date"];
								}
							}

							string sValue = "";
							
							if (sValueYear != null && !sValueYear.Equals("-1") && sValueYear.Length > 0
								&& sValueMonth != null && !sValueMonth.Equals("-1") && sValueMonth.Length > 0
								&& sValueDate != null && !sValueDate.Equals("-1") && sValueDate.Length > 0)
							{
								string val1 = sValueMonth + "/" + sValueDate + "/" + sValueYear;
								sValue = val1;
							}
							else
							{
								sValue = "null";
							}

							if (iClientValue.IndexOf(cSqlTarget3) != -1 && sValue.Trim().Length == 0)
								bValidToSubmit = false;
								
							for (int m = 0; m < al.Count; m++)
							{
								// A real date replaces the bare placeholder. 'null' instead
								// replaces the quoted form '~X~', quotes included, so the SQL
								// receives NULL rather than the string 'null'.
								if (!sValue.Equals("null"))
								{
									cSqlCommand = (string)al[m];
									cSqlCommand = ReplaceSubstringInString (cSqlCommand, cSqlTarget3,
												sValue.Replace("'", "''"), userHash, responseBodyArrayList);
									al[m] = cSqlCommand;
								}
								else
								{
									cSqlCommand = (string)al[m];
									cSqlCommand = ReplaceSubstringInString (cSqlCommand, "'" + cSqlTarget3 + "'",
												sValue, userHash, responseBodyArrayList);
									al[m] = cSqlCommand;
								}
							}
						}
						else if (kElement == c.ELEMENT_DB_DATE_ENTRY_FIELD)
						{
							string s3 = kDataSource;
							// Date entry fields use the same placeholder form and the same NULL
							// handling as date edit fields.
							string cSqlTarget3 = "~" + s3 + "." + kName + "~";

							string sValueYear = "";
							string sValueMonth = "";
							string sValueDate = "";
								
							sTemp1 = string.Concat("DB", k, "Year");
							sValueYear = Req[sTemp1];
							sTemp1 = string.Concat("DB", k, "Month");
							sValueMonth = Req[sTemp1];
							sTemp1 = string.Concat("DB", k, "Date");
							sValueDate = Req[sTemp1];

							if (bSequencerWorking)
							{
								string sPosition = "DB" + k + "."
									+ iSequencerSequence + "." + iSequencerOrigin + "." + iSequencerItemCount;
							
								sItemKey = Req[sPosition];
								if (sItemKey != null)
								{
									sValueYear = Req[sPosition + "Year"];
									sValueMonth = Req[sPosition + "Month"];
									sValueDate = Req[sPosition + "Date"];
								}
							}

							string sValue = "";
							
							if (sValueYear != null && !sValueYear.Equals("-1") && sValueYear.Length > 0
								&& sValueMonth != null && !sValueMonth.Equals("-1") && sValueMonth.Length > 0
								&& sValueDate != null && !sValueDate.Equals("-1") && sValueDate.Length > 0)
							{
								string val1 = sValueMonth + "/" + sValueDate + "/" + sValueYear;
								sValue = val1;
							}
							else
							{
								sValue = "null";
							}

							if (iClientValue.IndexOf(cSqlTarget3) != -1 && sValue.Trim().Length == 0)
								bValidToSubmit = false;
								
							for (int m = 0; m < al.Count; m++)
							{
									if (!sValue.Equals("null"))
									{
								cSqlCommand = (string)al[m];
								cSqlCommand = ReplaceSubstringInString (cSqlCommand, cSqlTarget3,
											sValue, userHash, responseBodyArrayList);
								al[m] = cSqlCommand;
									}
									else
									{
										cSqlCommand = (string)al[m];
										cSqlCommand = ReplaceSubstringInString (cSqlCommand, "'" + cSqlTarget3 + "'",
											sValue, userHash, responseBodyArrayList);
										al[m] = cSqlCommand;
									}
							}
						}

					}
												
					// Tilde variables still left after the posted values are resolved from the
					// accumulated results at the current row counter.
					for (int k = 0; k < al.Count; k++)
					{
						cSqlCommand = (string)al[k];
						cSqlCommand = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, cSqlCommand, 
							dsAccumulateResults, iSequencerItemCount, null, -1, userHash, responseBodyArrayList);
						al[k] = cSqlCommand;
					}

					// Use the branch variables and submitted-from-form values to replace
					// additional tilded variables in the query strings;
					for (int k = 0; k < al.Count; k++)
					{
						// Branch variables are applied last, with the same pairing, quote doubling
						// and 'this.' handling as for retrieval queries.
						cSqlCommand = (string)al[k];

						bool bErrorOccured = false;
						string sVarName;
						string sVarValue;
						
						// The source of the branch variables is chosen again for each statement,
						// in the same order as for retrieval.
						string sCurrentBranchVariables = (string)userHash["BranchVariables"];
						if (sCurrentBranchVariables == null)
							sCurrentBranchVariables = Req.Form["BranchVars"];
						
						if (sCurrentBranchVariables == null)
							sCurrentBranchVariables = "";
						
						// previous to user submitting newly created BranchVariables from a previous interaction.
						if (sCurrentBranchVariables.Length == 0 && sButtonBranchVariables.Length > 0)
							sCurrentBranchVariables = sButtonBranchVariables;

						if (sCurrentBranchVariables.Length == 0)
							bErrorOccured = true;
						int iBranchVariableToken = 1;

						while (!bErrorOccured)
						{
							sVarName = GetValueFromDoubleTildeComboValue (sCurrentBranchVariables, iBranchVariableToken++);
							sVarValue = GetValueFromDoubleTildeComboValue (sCurrentBranchVariables, iBranchVariableToken++);
							if (sVarValue.Length == 0)
							{
								bErrorOccured = true;
							}
							else
							{
								sVarValue = sVarValue.Replace("'", "''");
								// First look for the variable name as previously written in the SQL
								string sComparison1 = "~" + sVarName + "~";
								cSqlCommand = ReplaceSubstringInString (cSqlCommand, sComparison1,
									sVarValue, userHash, responseBodyArrayList);
								
								if (!sVarName.StartsWith("this."))
								{
									sComparison1 = "~this." + sVarName + "~";
									cSqlCommand = ReplaceSubstringInString (cSqlCommand, sComparison1,
										sVarValue, userHash, responseBodyArrayList);
								}
								else
								{
									// remove the "this." from the name and retry the substitution.
									sComparison1 = "~" + sVarName.Substring(5)  + "~";
									cSqlCommand = ReplaceSubstringInString (cSqlCommand, sComparison1,
										sVarValue, userHash, responseBodyArrayList);
								}
							}
						}
						
						al[k] = cSqlCommand;
					}

					// Execute the modification strings.  Only if there's a user interface property
					// indicating the button is NOT part of a scrolling sequencer, or if the
					// button is PART of a scrolling sequencer, but the user checked the box.

					int iPositionOfPriorButton = getPositionOfPriorButton(iPositionOfViewedElement,
						daElement, userHash, responseBodyArrayList);
					int iPositionOfNextButton = getPositionOfNextButton(iPositionOfViewedElement,
						daElement, userHash, responseBodyArrayList);

					// Whether the statement runs depends on its index i relative to the clicked
					// button and its neighbours. With prior button 3, clicked button 8 and next
					// button 12, a statement at 2 is skipped, one at 5 runs, one at 10 is skipped,
					// and one at 14 meets neither test and runs. With no prior button (-1),
					// position never blocks a statement.
					if (iPositionOfPriorButton != -1 && i < iPositionOfPriorButton)
					{
						bValidToSubmit = false;
					}
					else if (iPositionOfPriorButton != -1 && i < iPositionOfNextButton)
					{
						if (i > iPositionOfViewedElement)
							bValidToSubmit = false;

						if (i <= iPositionOfPriorButton || iPositionOfPriorButton >= iPositionOfViewedElement)
							bValidToSubmit = false;
					}
					
					// Each statement runs in list order against the data source ID held in Retain.
					if (bValidToSubmit)
					{
						for (int k = 0; k < al.Count; k++)
						{
							cSqlCommand = (string)al[k];
							SubmitSQLExecuteNonQuerySpecifyDatasource(cSqlCommand, iRetain,
								userHash, responseBodyArrayList);
						}
					}

					// The list is emptied so nothing carries over to the next queued element.
					al.Clear();
					
				}
			}

			// clear the search results
			if (dsAccumulateResults != null)
				dsAccumulateResults.Clear();

			// The accumulated rows were cleared just above. The results stored in userHash and the
			// session were only copied from, so they remain.
			Syllabus os = new Syllabus();
			string sJumpPosition = sLocation;

			if (sNextItem.Length > 0)
			{
				// '#bookmark' and everything after it are cut from the next-item text, matched in
				// any letter case.
				int k = sNextItem.ToLower().IndexOf("#bookmark");
				if (k != -1)
					sNextItem = sNextItem.Substring(0, k);
				
				// When there is a next item, the old BranchVariables entry is always removed. It
				// is replaced only if the clicked button produced a non-empty string.
				if (userHash.ContainsKey("BranchVariables"))
					userHash.Remove("BranchVariables");
				if (sBranchVariables.Length > 0)
					userHash.Add("BranchVariables", sBranchVariables);

				string sEventNumber = sNextItem;
				// The 'EventID' prefix is stripped so only the number remains: 'EventID42' gives
				// '42'.
				if (sEventNumber.StartsWith("EventID"))
						 sEventNumber = sEventNumber.Substring("EventID".Length);

				// Viewing needs a syllabus position, which is looked up from the event number. The
				// edit purposes use the event number directly, and pool edit keeps Var1.
				if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
				{
					sJumpPosition = WhatSyllabusPositionIsThisEventID(iSyllabus,
						 Convert.ToInt16(sEventNumber),
						 userHash, responseBodyArrayList).ToString() ;
					}
					else if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
					{
					sJumpPosition = sEventNumber;
				}
				else if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
				{
					sJumpPosition = sEventNumber;
				}
				else if (sPurpose.Equals(c.DISPLAYforPOOL_EDIT.ToString()))
				{
					sJumpPosition = sJumpPosition;
				}
			}

			// Convert.ToInt16 throws if the jump position is not numeric, and viewSyllabus is
			// given the position minus one. A Purpose that matches none of the three branches
			// draws nothing further here.
			if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
			{
				os.viewSyllabus(5, Convert.ToInt16(sJumpPosition) - 1, null, false, 
					false, false, false,
					userHash, responseBodyArrayList);
			}
			else if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
			{
				os.editSyllabus(Convert.ToInt16(sJumpPosition), userHash, responseBodyArrayList);
			}
			else if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
			{
				oItem.editItem(sJumpPosition, sItemID, "", iSyllabus.ToString(), "", "", "", "",
					userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Runs a full-text search defined by an item's search elements and stores the resulting
		/// DataSet. Phrase, AND and NOT inputs are collected and joined into one CONTAINS
		/// condition, which is run against each selected table. When a CONTAINS query fails, a
		/// charindex query with the same terms is tried instead. Results are stored in userHash and
		/// the session under SerfSearchResults, where UpdateDatabaseViewer reads them. The view is
		/// then redrawn the same way UpdateDatabaseViewer does it.
		/// </summary>
		public void ProcessSearchForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sTemp1 = "";
			HttpRequest Req = (HttpRequest)userHash["HttpRequest"];
			HttpContext ctx1 = (HttpContext)userHash["HttpContext"];
			HttpContext ctx = HttpContext.Current;
			
			string sItemID      = Req["ItemID"];
			string sPurpose     = Req["Purpose"];
			string sLocation    = Req["Var1"];

			// Without an item ID there are no search elements to read, so only the feedback page
			// is produced.
			if (sItemID == null || sItemID.Length == 0)
			{
				AppendHtmlTotalFeedbackMessage(
				   "Incomplete Database View",
				   "The view did not occur because you left a field blank",
				   "on the form. Please click your browser's Back button",
				   "and make sure all the fields are filled in.",
				   "", userHash, responseBodyArrayList);

				return;
			}

			ArrayList daElement = new ArrayList();
			ArrayList daName = new ArrayList();
			ArrayList daMandatory = new ArrayList();
			ArrayList daRetain = new ArrayList();
			ArrayList daClientValue = new ArrayList();
			ArrayList daDataSource = new ArrayList();

			Item oItem = new Item();
			oItem.collectItemEntriesIntoArrayLists(sItemID,
				daElement, daName, daMandatory, daRetain, daClientValue, daDataSource,
				userHash, responseBodyArrayList);

			string sNextItem = "";
			string sBranchVariables = "";

			int iSyllabus = (int)userHash["Syllabus"];
			int iUserID = (int)userHash["ID"];

			int iServerLevel = (int)userHash["Level"];

			// These lists hold the search terms and targets. As named, Retain keeps phrase terms,
			// ClientValue keeps AND terms and DataSource keeps NOT terms. The five database lists
			// stay aligned by index, one entry per search target.
			ArrayList daSerfSearchRetain = new ArrayList();
			ArrayList daSerfSearchClientValue = new ArrayList();
			ArrayList daSerfSearchDataSource = new ArrayList();
			ArrayList daSerfDatabaseTable = new ArrayList();
			ArrayList daSerfDatabasePath = new ArrayList();
			ArrayList daSerfDatabaseColumn = new ArrayList();
			ArrayList daSerfDatabaseLink = new ArrayList();
			ArrayList daSerfDatabaseSource = new ArrayList();

			for (int i = 0; i < daElement.Count; i++)
			{
				int iElement = (int)daElement[i];
				string iName = (string)daName[i];
				int iRetain = (int)daRetain[i];
				string iClientValue = (string)daClientValue[i];
				string iDataSource = (string)daDataSource[i];
				
				// Iteratively walk the items and get the values for the search elements
				if (iElement == c.ELEMENT_SEARCH_BUTTON)
				{
					// The last search button in the list decides the next item.
					sNextItem = iClientValue;
				}
				else if (iElement == c.ELEMENT_SEARCH_PHRASE)
				{
					string sTemp = "Search" + i;
					sTemp1 = Req[sTemp];
					if (sTemp1 != null && sTemp1.Length > 0)
					{
						// Each term's field name is 'Search' plus the element index. Non-empty
						// terms are kept, with single quotes doubled for the SQL literals below.
						daSerfSearchRetain.Add(sTemp1.Replace("'", "''"));
					}
				}
				else if (iElement == c.ELEMENT_SEARCH_AND)
				{
					string sTemp = "Search" + i;
					sTemp1 = Req[sTemp];
					if (sTemp1 != null && sTemp1.Length > 0)
					{
						daSerfSearchClientValue.Add(sTemp1.Replace("'", "''"));
					}
				}
				else if (iElement == c.ELEMENT_SEARCH_NOT)
				{
					string sTemp = "Search" + i;
					sTemp1 = Req[sTemp];
					if (sTemp1 != null && sTemp1.Length > 0)
					{
						daSerfSearchDataSource.Add(sTemp1.Replace("'", "''"));
					}
				}
				else if (iElement == c.ELEMENT_SEARCH_IN)
				{
					// A search-in element needs both a data source text and a name. The name is
					// the searched column, token 1 is the table, token 2 is the join column, token
					// 3 is the table rows are returned from, and Retain is the data source ID.
					if (iDataSource.Length > 0 && iName.Length > 0)
					{
						daSerfDatabasePath.Add(iName);
						
						string sTable = GetValueFromDoubleTildeComboValue(iDataSource, 1);
						daSerfDatabaseTable.Add(sTable);
					
						string sColumn = GetValueFromDoubleTildeComboValue(iDataSource, 2);
						daSerfDatabaseColumn.Add(sColumn);

						string sLink = GetValueFromDoubleTildeComboValue(iDataSource, 3);
						daSerfDatabaseLink.Add(sLink);
						
						daSerfDatabaseSource.Add(iRetain);
					}
				}
				else if (iElement == c.ELEMENT_SEARCH_IN_CHECKBOX)
				{
					string s3 = "Search" + i;
					sTemp1 = Req[s3];
					
					// A checkbox target is added only when its field posts '1'. It searches the
					// table named in its data source text with no join, so the plain query form is
					// used.
					if (sTemp1 != null && sTemp1.Equals("1"))
					{
						daSerfDatabaseTable.Add(iDataSource);
						daSerfDatabasePath.Add(iName);
						daSerfDatabaseColumn.Add("");
						daSerfDatabaseLink.Add("");
						daSerfDatabaseSource.Add(iRetain);
					}
				}
			}

			// Now that we have pretty good instructions as to what the user would like to see,
			// start the searching. The following typical path:                    

			// SELECT * from rows inner join users on rows.userid = users.userid WHERE contains(rows.gradenames, '"pharmacology" OR "cardiology"')
			
			// Additionally, AND and NOT will be honored if tagged in the XML;
			
			DataSet dsSearchResults = null;
			// Phrases and AND terms are quoted and joined by AND, and each NOT term is appended
			// with AND NOT. Phrase 'heart', AND term 'lung' and NOT term 'rib' give "heart"  AND
			// "lung"  AND NOT "rib" with trailing spaces.
			string sSearch2 = "";

			for (int i = 0; i < daSerfSearchRetain.Count; i++)
			{
				if (sSearch2.Length > 0)
				{
					sSearch2 = sSearch2 + " AND ";
				}
				sSearch2 = sSearch2 + "\"" + daSerfSearchRetain[i] + "\" ";
			}
			for (int i = 0; i < daSerfSearchClientValue.Count; i++)
			{
				if (sSearch2.Length > 0)
				{
					sSearch2 = sSearch2 + " AND ";
				}
				sSearch2 = sSearch2 + "\"" + daSerfSearchClientValue[i] + "\" ";
			}
			for (int i = 0; i < daSerfSearchDataSource.Count; i++)
			{
				sSearch2 = sSearch2 + " AND NOT ";
				sSearch2 = sSearch2 + "\"" + daSerfSearchDataSource[i] + "\" ";
			}
			
			for (int i = 0; i < daSerfDatabaseTable.Count; i++)
			{
				// Each target's five aligned entries are read back by the same index.
				string sFirstTable = (string)daSerfDatabaseTable[i];
				string sSearchColumn = (string)daSerfDatabasePath[i];
				string sSequeueColumn = (string)daSerfDatabaseColumn[i];
				string sFromTable = (string)daSerfDatabaseLink[i];
				int iDataSourceHit = (int)daSerfDatabaseSource[i];

				// Without a join column, rows come straight from the searched table. With one,
				// rows of the token 3 table are returned whose join column value appears among the
				// matching rows.
				string sSql = "select * from " + sFirstTable
					+ " WHERE CONTAINS (" + sSearchColumn + ", '" + sSearch2 + "')";
				if (sSequeueColumn != null && sSequeueColumn.Length > 0)
				{
					sSql = "select * from " + sFromTable + " where "
						+ sSequeueColumn + " IN (select " + sSequeueColumn 
						+ " from " + sFirstTable 
						+ " WHERE CONTAINS (" + sSearchColumn + ", '" + sSearch2  + "'))";
				}

				// Each target can point at a different registered database through its data source
				// ID.
				string sConnectString = GetDataSourceConnectionString (iDataSourceHit,
					userHash, responseBodyArrayList) ;
				SqlDataAdapter da = new SqlDataAdapter (sSql, sConnectString);

				if (dsSearchResults == null)
					dsSearchResults = new DataSet();

				bool bErrorOccurred = false;
				try
				{
					// The result table is named after the table the rows come from, so two targets
					// on the same table add rows to one DataTable.
					if (sSequeueColumn != null && sSequeueColumn.Length > 0)
						 da.Fill(dsSearchResults, ConvertHtmlHexCodesToChars(sFromTable, false));
					else
						 da.Fill(dsSearchResults, ConvertHtmlHexCodesToChars(sFirstTable, false));
				}
				catch (Exception ee)
				{
					string sTemp = "An error occured conducting the search; the SQL command is:<p>" 
						+ sSql + "<p>The error message is:<p>";
					AppendToSerfMonitorTable(sTemp);
					AppendToSerfMonitorTable(ee.Message);

					// A failed CONTAINS query is logged and marked for the fallback, not reported
					// on the page.
					bErrorOccurred = true;
				}

				// If searching the column fails, the user might have entered only a few consecutive characters
				// which is often called a "wild" search.  To accomplish, fall back to a dumb-like search
				if (bErrorOccurred)
				{
					// The fallback keeps the same table choice and join shape, and replaces
					// CONTAINS with one charindex test per term.
					sSql = "Select * from " + sFirstTable + " where ";
					if (sSequeueColumn != null && sSequeueColumn.Length > 0)
					{
						sSql = "select * from " + sFromTable + " where "
							+ sSequeueColumn + " IN (select " + sSequeueColumn 
							+ " from " + sFirstTable + " WHERE ";
					}

					bool bFlag = false;
					
					// We use "charIndex" cause the data type might be an "Image" rather than text
					// charindex is a raw dump, with no translation of the packed image, so we look
					// for the exact string the user typed.
					for (int j = 0; j < daSerfSearchRetain.Count; j++)
					{
						if (bFlag) { sSql += " AND "; }
						// Terms were quote-doubled when collected, so they can sit inside the
						// charindex literals.
						sSql += "charindex('" + daSerfSearchRetain[j] + "', " + sSearchColumn + ") <> 0 ";
						bFlag = true;
					}
					
					for (int j = 0; j < daSerfSearchClientValue.Count; j++)
					{
						if (bFlag) { sSql += " AND "; }
						sSql += "charindex('" + daSerfSearchClientValue[j] + "', " + sSearchColumn + ") <> 0 ";
						bFlag = true;
					}
					for (int j = 0; j < daSerfSearchDataSource.Count; j++)
					{
						if (bFlag) { sSql += " AND "; }
						// NOT terms require the text to be absent, which is why they test for = 0.
						sSql += "charindex('" + daSerfSearchDataSource[j] + "', " + sSearchColumn + ") = 0 ";
					}
					if (sSequeueColumn != null && sSequeueColumn.Length > 0)
					{
						sSql += ")";
					}
					// With no terms at all, the plain form ends in 'where ', so '1 = 2' is added
					// to make a valid query that returns no rows.
					if (sSql.EndsWith("where "))
						sSql += "1 = 2";
					
					// If the fallback also fails, the error is logged and, for levels 3 and below
					// outside the edit purposes, shown as an author advisory. The loop then moves
					// on to the next target.
					SqlDataAdapter da1 = new SqlDataAdapter (sSql, sConnectString);
					try
					{
						if (sSequeueColumn != null && sSequeueColumn.Length > 0)
							 da1.Fill(dsSearchResults, ConvertHtmlHexCodesToChars(sFromTable, false));
						else
							 da1.Fill(dsSearchResults, ConvertHtmlHexCodesToChars(sFirstTable, false));
					}
					catch (Exception ee)
					{
						sTemp1 = "An error occured conducting the search; the SQL command is:<p>" 
							+ sSql + "<p>The error message is:<p>";
						AppendToSerfMonitorTable(sTemp1);
						AppendToSerfMonitorTable(ee.Message);

						if (iServerLevel <= 3
							&& !sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString())
							&& !sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString())
							)
							AppendHtmlAuthorAdvisory(sTemp1 + ee.Message, userHash, responseBodyArrayList);

					}
				}
			}
			
			// dsSearchResults stays null when no target was selected, and that null is stored too.
			if (userHash.Contains("SerfSearchResults"))
				userHash.Remove("SerfSearchResults");
			userHash.Add("SerfSearchResults", dsSearchResults);
			// Session.Add replaces an existing entry, so each search overwrites the previous
			// results.
			ctx.Session.Add("SerfSearchResults", dsSearchResults);

			Syllabus os = new Syllabus();
			string sJumpPosition = sLocation;

			if (sNextItem.Length > 0)
			{
				int k = sNextItem.ToLower().IndexOf("#bookmark");
				if (k != -1)
					sNextItem = sNextItem.Substring(0, k);
				
				if (userHash.ContainsKey("BranchVariables"))
					userHash.Remove("BranchVariables");
				// sBranchVariables is never set in this method, so a search with a next item
				// always removes BranchVariables from userHash.
				if (sBranchVariables.Length > 0)
					userHash.Add("BranchVariables", sBranchVariables);

				string sEventNumber = sNextItem;
				if (sEventNumber.StartsWith("EventID"))
					 sEventNumber = sEventNumber.Substring("EventID".Length);

				if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
				{
					sJumpPosition = WhatSyllabusPositionIsThisEventID(iSyllabus,
						 Convert.ToInt16(sEventNumber),
						 userHash, responseBodyArrayList).ToString() ;
				}
				else if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
				{
					sJumpPosition = sEventNumber;
				}
				else if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
				{
					sJumpPosition = sEventNumber;
				}
				else if (sPurpose.Equals(c.DISPLAYforPOOL_EDIT.ToString()))
				{
					sJumpPosition = sJumpPosition;
				}
			}
			// Same view dispatch as in UpdateDatabaseViewer, including the one-less position
			// passed to viewSyllabus.
			if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
			{
				os.viewSyllabus(5, Convert.ToInt16(sJumpPosition) - 1, null, false, 
					false, false, false,
					userHash, responseBodyArrayList);
			}
			else if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
			{
				os.editSyllabus(Convert.ToInt16(sJumpPosition), userHash, responseBodyArrayList);
			}
			else if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
			{
				oItem.editItem(sJumpPosition, sItemID, "", iSyllabus.ToString(), "", "", "", "",
					userHash, responseBodyArrayList);
			}
		}
	}
}
