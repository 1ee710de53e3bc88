/*
 * Renders and processes password changes, writing HTML fragments into the shared response body
 * list. displayPasswordForm builds the form for changing one's own password, either as a
 * standalone form posting to Default.aspx?changePassword or, inside a control, with a postback
 * button keyed by the user's UniqueID. displayChangeSomePasswordForm builds a form for changing
 * another user's password, with a dropdown of user names. changePassword reads the posted fields
 * from the HttpRequest held in userHash, validates them and checks the caller's Level against the
 * target's UserType. It then writes a new salt and salted hash to the Users table. The field names
 * Password1, Password2 and SerfName must match between the forms and changePassword.
 */
using Serf;
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Serf
{
	/// <summary>
	/// Locales for password-changing functionality
	/// </summary>
	public class ChangePassword : Utility
	{
		public ChangePassword ()
		{ }

		/// <summary>
		/// Builds the form for changing one's own password. When bThisIsChangePasswordControl is
		/// false, it adds the form element and its closing tag, closes the spacer table and appends
		/// the options menu. When it is true, all of those are left out and a postback submit
		/// button replaces the plain one.
		/// </summary>
		public void displayPasswordForm (bool bThisIsChangePasswordControl,
										 Hashtable userHash,
										 ArrayList responseBodyArrayList)
		{
			if (!bThisIsChangePasswordControl) {
				BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?changePassword", responseBodyArrayList);
			}
			BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);

			AppendHtmlHeading ("Change Password", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame (true,                       // Indent
										"",                         // Margin color
										7,                          // Width
										userHash,                   // Hash
										responseBodyArrayList);     // Response body
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"Type your new password into both of the blanks provided, then press the Change button.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"In order for your password to be changed, what you type into these blanks must match.", true, responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"&nbsp;", true, responseBodyArrayList);

			// Password1 and Password2 are the request keys changePassword reads, so renaming these
			// fields means the posted values are no longer found.
			AppendHtmlField ("New Password", 1, "P", 2,
							 "Password1", null, 10, 16, true, responseBodyArrayList);

			AppendHtmlField ("Type It Again", 2, "2", 2,
							 "Password2", null, 10, 16, true, responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"&nbsp;", true, responseBodyArrayList);

			if (bThisIsChangePasswordControl) {
				// UniqueID must already be in userHash as a string, or the cast throws; it is
				// handed to the postback button so the submit is routed back to this control.
				string uniqueID = ( string ) userHash[ "UniqueID" ];
				AppendHtmlSubmitButtonForPostback ("Change", false, uniqueID, "changePassword", responseBodyArrayList);
			} else {
				AppendHtmlSubmitButton ("Change", false, responseBodyArrayList);
			}

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);

			if (!bThisIsChangePasswordControl) {
				ConcludeHtmlForm (true, responseBodyArrayList);

				ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);

				// Options menu
				AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Builds the form for changing another user's password, posting to
		/// Default.aspx?changeSomePassword, and ends with the options menu.
		/// </summary>
		public void displayChangeSomePasswordForm (Hashtable userHash,
												   ArrayList responseBodyArrayList)
		{
			int iLevel = ( int ) userHash[ "Level" ];

			BeginHtmlForm ("post", true, c.sMyIPAddress + "/Default.aspx?changeSomePassword", responseBodyArrayList);
			AppendHtmlHeading ("Change Someone's Password", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame (true,                       // Indent
										"",                         // Margin color
										7,                          // Width
										userHash,                   // Hash
										responseBodyArrayList);     // Response body

			// Message and form
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"Pull down the menu and choose the user name of the person", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"whose password you want to change.", true, responseBodyArrayList);

			// Lists users whose UserType is larger than the caller's Level, so a lower Level
			// number carries more authority; for example, a Level 3 caller sees UserType 4 and
			// above. Level 1 is widened to every UserType above 0.
			string condition = "UserType > " + iLevel;
			if (iLevel == 1) {
				condition = "UserType > 0";
			}
			// The dropdown's value column is SerfName, which changePassword reads back as the
			// target user name; the visible text is built from the LastName, FirstName, SerfName
			// and Ticket columns.
			AppendHtmlDropdownMenuFedFromTable ("SerfName",
												1,
												"Users",
												" ",
												"0",
												"SerfName",
												condition,
												"", "LastName", ", ", "FirstName", " ", "SerfName", " ", "Ticket", "",
												"",
												60,
												userHash,
												responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"<br>Type the new password into both of the blanks provided, then press the Change button.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
			"In order for the password to be changed, what you type into these blanks must match.", true, responseBodyArrayList);

			AppendHtmlField ("New Password", 2, "Password1", null, 10, 16, true, responseBodyArrayList);

			AppendHtmlField ("Type It Again", 2, "Password2", null, 10, 16, true, responseBodyArrayList);

			AppendHtmlBreak (responseBodyArrayList);

			AppendHtmlBreak (responseBodyArrayList);

			AppendHtmlSubmitButton ("Change", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);

			// Process and present the Options menu.
			AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Applies a posted password change. An iWhose of 0 changes the caller's own password,
		/// found through userHash["ID"]; any other value changes the password of the user named in
		/// SerfName. Exactly one outcome is written: blank field, mismatch, missing user name,
		/// unknown user, insufficient level, or success.
		/// </summary>
		public void changePassword (int iWhose,
									bool bThisIsChangePasswordControl,
									Hashtable userHash,
									ArrayList responseBodyArrayList)
		{
			HttpRequest request = ( HttpRequest ) userHash[ "HttpRequest" ];
			string sUsername = request[ "SerfName" ];
			string sPassword1 = request[ "Password1" ];
			string sPassword2 = request[ "Password2" ];
			bool bGoAheadAndChangePassword = false;
			bool bPasswordLeftBlank = false;

			// A field that is absent from the request counts as blank, so the comparison below
			// never sees null.
			if (sPassword1 == null || sPassword1.Length == 0 ||
				sPassword2 == null || sPassword2.Length == 0 ){
				bPasswordLeftBlank = true;
			}
			if (bPasswordLeftBlank) {
				BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
				AppendHtmlHeading ("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame (true,                       // Indent
											"",                         // Margin color
											7,                          // Width
											userHash,                   // Hash
											responseBodyArrayList);     // Response body
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
				"You left a field blank on the change password page.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else if (sPassword1.ToString()
				.CompareTo (sPassword2.ToString()) != 0) {
				// Reached when String.CompareTo reports any difference between the two entries;
				// nothing is written to the database in this case.
				BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
				AppendHtmlHeading ("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame (true,                       // Indent
											"",                         // Margin color
											7,                          // Width
											userHash,                   // Hash
											responseBodyArrayList);     // Response body
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
				"The two words didn't match, so the password wasn\'t changed.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			} else if (iWhose > 0 && sUsername.Length == 0) {
				// Tell the user the password can't be changed.
				AppendHtmlTotalFeedbackMessage ("Password Not Changed",
												"The user whose password you attempted to change",
												"has not yet chosen a user name and password.",
												"Therefore, you cannot change the password.", "",
												userHash, responseBodyArrayList);
				// Returns early after the full feedback message, so the options menu and
				// spacer-table close at the end of this method are not appended in this case.
				return;
			} else {
				// Opened here and, outside a control, closed at the end of the method after the
				// options menu.
				BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);

				// Meet criteria for changing password
				if (iWhose == 0) {
					// For oneself
					bGoAheadAndChangePassword = true;
				} else {
					// For someone else
					int iUserType = 0;   // UserType
					int iFoundID = 0;   // ID
					// Single quotes in the user name are doubled so the name stays inside the SQL
					// string literal.
					string sql = "select UserID, UserType from Users where SerfName = '"
								+ sUsername.Replace ("'", "''")
								+ "'";
					SqlDataReader myDataReader;
					myDataReader = SubmitSqlExecuteReader (sql, true, userHash);
					// Only the first matching row is read; if there is no row, iFoundID stays 0
					// and the target is reported as an unknown user.
					if (myDataReader.Read()) {
						iFoundID = ( int ) myDataReader[ "UserID" ];
						// UserType is unboxed as Int16 and then widened to int, so the column must
						// hold a 16-bit integer or the cast throws.
						iUserType = ( Int16 ) myDataReader[ "UserType" ];
					}
					myDataReader.Close();
					int iLevel = ( int ) userHash[ "Level" ];

					// Evaluate ability to change someone else's password.
					if (iFoundID == 0) {
						AppendHtmlHeading ("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
						BeginHtmlGenericFieldFrame (true,                       // Indent
													"",                         // Margin color
													7,                          // Width
													userHash,                   // Hash
													responseBodyArrayList);     // Response body
						string sMessage1 = "No user exists by the name of " + HttpUtility.HtmlEncode (sUsername) + ".";
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
						sMessage1, true, responseBodyArrayList);
						ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);

					} else if (iUserType > iLevel) {
						// The target may be changed when its UserType is larger than the caller's
						// Level. For example, a Level 2 caller may change a UserType 3 user, but
						// not a UserType 2 or 1 user; only Level 1 gets past that rule.
						bGoAheadAndChangePassword = true;
					} else if (iLevel == 1) {
						// Level 1 can change anyone's password.
						bGoAheadAndChangePassword = true;
					} else {
						AppendHtmlHeading ("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
						BeginHtmlGenericFieldFrame (true,                       // Indent
													"",                         // Margin color
													7,                          // Width
													userHash,                   // Hash
													responseBodyArrayList);     // Response body
						string sMessage1 = "Your level of access does not permit you to change the password of user "
											+ sUsername + ".";
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
						sMessage1, true, responseBodyArrayList);
						ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
					}
				}

				// Process the change of password, if criteria are met.
				if (bGoAheadAndChangePassword) {
					// The salt from CreateSalt(10) is stored in the Password column, and the hash
					// built from it and the first entry is stored in Hash. Both are written in one
					// update, so the stored salt and hash always belong together.
					string sPasswordSaltAndHash = CreateSalt (10); // Password is "salted" with random string.
					string sPasswordHash        = CreatePasswordHash (sPassword1, sPasswordSaltAndHash); // Hash version of salt + password

					string sql2 = null;
					if (iWhose == 0) {
						// Themselves
						int iID = ( int ) userHash[ "ID" ];
						// The caller's own row is selected by the numeric ID held in userHash, not
						// by the posted SerfName.
						sql2 = "update Users"
							  + " set Password = '"
							  + sPasswordSaltAndHash
							  + "', Hash = '"
							  + sPasswordHash
							  + "' where UserID = "
							  + iID;
					} else {
						// Someone else
						sql2 = "update Users"
							  + " set Password = '"
							  + sPasswordSaltAndHash
							  + "', Hash = '"
							  + sPasswordHash
							  + "' where SerfName = '"
							  + ConvertCriticalCharsToHtmlHexCodes (sUsername)
							  + "'";
					}
					SubmitSQLExecuteNonQuery (sql2, userHash);

					// Report the success.
					AppendHtmlHeading ("Password Changed", true, false, 2, userHash, responseBodyArrayList);
					BeginHtmlGenericFieldFrame (true,                       // Indent
												"",                         // Margin color
												7,                          // Width
												userHash,                   // Hash
												responseBodyArrayList);     // Response body
					if (iWhose == 0) {
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
						"Your password has been changed; be sure to remember it.", true, responseBodyArrayList);
					} else {
						string sMessage2 = "The password has been changed for the user named "
											+ sUsername + ".";
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
						sMessage2, true, responseBodyArrayList);
					}
					ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
				}
			}

			// Outside a control, the result page ends with the options menu and closes the spacer
			// table opened by whichever branch ran above.
			if (!bThisIsChangePasswordControl) {
				AppendHtmlNewParagraph (responseBodyArrayList);

				// Options menu
				AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

				ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
			}
		}

	} // ChangePassword class
} // Serf namespace
