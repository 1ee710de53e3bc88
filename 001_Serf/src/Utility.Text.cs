using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Serf
{
	public partial class Utility
	{
		// ---------------- TEXT ----------------

		//<summary>Writes the characters that would break an SQL literal or an HTML attribute as HTML hex codes (&#xHH;).</summary>
		public string ConvertCriticalCharsToHtmlHexCodes(string s)
		{
			if (s == null) return "";
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char ch in s)
			{
				if (ch == '\'' || ch == '"' || ch == '\\') sb.Append("&#x").Append(((int)ch).ToString("X2")).Append(';');
				else sb.Append(ch);
			}
			return sb.ToString();
		}

		//<summary>Turns HTML hex (and decimal) character codes back into characters; with bAllEntities every HTML entity.</summary>
		public string ConvertHtmlHexCodesToChars(string s, bool bAllEntities)
		{
			if (s == null) return "";
			if (bAllEntities) return HttpUtility.HtmlDecode(s);
			return Regex.Replace(s, @"&#(x[0-9A-Fa-f]+|[0-9]+);", delegate(Match m) {
				string sCode = m.Groups[1].Value;
				int iCode = sCode.StartsWith("x") ? Convert.ToInt32(sCode.Substring(1), 16) : Convert.ToInt32(sCode);
				return ((char)iCode).ToString();
			});
		}

		//<summary>Makes stored text ready to show: its hex codes and ~~CR~~/~~LF~~ codes become characters again.</summary>
		public string ReplaceSerfSpecialCodesInText(string s, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ReplaceCRLFCodeWithCRLF(ConvertHtmlHexCodesToChars(s, false), userHash, responseBodyArrayList);
		}

		//<summary>The ~~CR~~ and ~~LF~~ codes of backups and exports become carriage returns and line feeds.</summary>
		public string ReplaceCRLFCodeWithCRLF(string s, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (s == null) return "";
			return s.Replace("~~CR~~", "\r").Replace("~~LF~~", "\n");
		}

		//<summary>Replaces every occurrence of sFind in s with sReplacement.</summary>
		public string ReplaceSubstringInString(string s, string sFind, string sReplacement, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (s == null) return "";
			if (sFind == null || sFind.Length == 0) return s;
			return s.Replace(sFind, sReplacement == null ? "" : sReplacement);
		}

		//<summary>The value at a position (from 1) of a "~~|~~" combo value; "" if there is none.</summary>
		public string GetValueFromDoubleTildeComboValue(string sCombo, int iPosition)
		{
			if (sCombo == null || iPosition < 1) return "";
			string[] values = sCombo.Split(new string[] {"~~|~~"}, StringSplitOptions.None);
			return (iPosition <= values.Length) ? values[iPosition - 1] : "";
		}

		//<summary>The text without its HTML tags.</summary>
		public string StripHtml(string s)
		{
			if (s == null) return "";
			return Regex.Replace(s, "<[^>]*>", "");
		}

		//<summary>Checks that the HTML tags in a text are complete and that the tags which need closing are closed in order;
		//null if they are, else a message that tells what is wrong.</summary>
		public string VerifyHtmlInString(string s, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (s == null) return null;
			string[] paired = {"a", "b", "i", "u", "em", "strong", "table", "tr", "td", "th", "ul", "ol", "div", "span", "center", "font", "pre", "form", "select", "textarea", "h1", "h2", "h3", "h4", "h5", "h6", "sup", "sub", "blockquote", "tt", "big", "small", "script", "style"};
			Stack open = new Stack();
			int i = 0;
			while ((i = s.IndexOf('<', i)) >= 0)
			{
				int iEnd = s.IndexOf('>', i);
				if (iEnd < 0) return "A tag begun with < is never closed with >: " + HttpUtility.HtmlEncode(s.Substring(i, Math.Min(40, s.Length - i)));
				int iNext = s.IndexOf('<', i + 1);
				if (iNext >= 0 && iNext < iEnd) return "A tag begun with < holds another <: " + HttpUtility.HtmlEncode(s.Substring(i, iNext - i + 1));
				string sTag = s.Substring(i + 1, iEnd - i - 1).Trim();
				i = iEnd + 1;
				if (sTag.StartsWith("!")) continue;
				bool bClosing = sTag.StartsWith("/");
				Match m = Regex.Match(sTag, @"^/?\s*([A-Za-z][A-Za-z0-9]*)");
				if (!m.Success) continue;
				string sName = m.Groups[1].Value.ToLower();
				if (Array.IndexOf(paired, sName) < 0 || sTag.EndsWith("/")) continue;
				if (!bClosing) { open.Push(sName); continue; }
				if (open.Count == 0 || (string)open.Peek() != sName) return "The closing tag &lt;/" + sName + "&gt; has no matching opening tag.";
				open.Pop();
			}
			if (open.Count > 0) return "The tag &lt;" + open.Peek() + "&gt; is never closed.";
			return null;
		}

		//<summary>Shows plain text as HTML: line breaks become &lt;br&gt; (bBreaks) and runs of spaces keep their width (bSpaces).</summary>
		public string FormatAsciiForHtmlAppearance(string s, bool bBreaks, bool bSpaces)
		{
			if (s == null) return "";
			if (bSpaces) s = s.Replace("  ", " &nbsp;");
			if (bBreaks) s = s.Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\r", "<br>");
			return s;
		}

		//<summary>Wraps a text at word boundaries so no line is longer than iMaxLength; with bHtmlBreaks the lines end in &lt;br&gt;.</summary>
		public string ReformatStringSoLongestLineIsLimitedInLength(int iMaxLength, string s, bool bHtmlBreaks, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (s == null) return "";
			string sNewLine = bHtmlBreaks ? "<br>" : "\n";
			StringBuilder sb = new StringBuilder();
			string[] lines = s.Replace("\r\n", "\n").Split('\n');
			for (int iLine = 0; iLine < lines.Length; iLine++)
			{
				string sLine = lines[iLine];
				while (sLine.Length > iMaxLength)
				{
					int iBreak = sLine.LastIndexOf(' ', iMaxLength);
					if (iBreak <= 0) iBreak = iMaxLength;
					sb.Append(sLine.Substring(0, iBreak)).Append(sNewLine);
					sLine = sLine.Substring(iBreak).TrimStart(' ');
				}
				sb.Append(sLine);
				if (iLine < lines.Length - 1) sb.Append(sNewLine);
			}
			return sb.ToString();
		}

		//<summary>Ends a sentence with sTerminator unless it already ends in punctuation.</summary>
		public string AddTerminatorToEndOfSentenceIfAppropriate(string s, string sTerminator, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (s == null) return "";
			string sTrimmed = s.TrimEnd();
			if (sTrimmed.Length == 0 || ".!?:;,".IndexOf(sTrimmed[sTrimmed.Length - 1]) >= 0) return s;
			return sTrimmed + sTerminator;
		}

		//<summary>The text with its first letter in capitals.</summary>
		public string Capitalize(string s)
		{
			if (s == null || s.Length == 0) return "";
			return s.Substring(0, 1).ToUpper() + s.Substring(1);
		}

		//<summary>True if the text is one or more digits.</summary>
		public bool IsStringAllNumeric(string s, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return s != null && Regex.IsMatch(s.Trim(), @"^[0-9]+$");
		}

		//<summary>A number rounded to one decimal place, as text.</summary>
		public string RoundFloatToNearestDecimal(double f)
		{
			return Math.Round(f, 1, MidpointRounding.AwayFromZero).ToString("0.0");
		}

		//<summary>A number rounded to a whole number, as text.</summary>
		public string RoundFloatToNearestInteger(double f)
		{
			return Math.Round(f, 0, MidpointRounding.AwayFromZero).ToString("0");
		}

		// ---------------- FILES ----------------

		//<summary>The contents of a file in Serf's text directory; "" if it cannot be read.</summary>
		public string GetSerfTextFileIntoString(string sFileName)
		{
			try
			{
				return File.ReadAllText(c.sSerfTextDirectory + sFileName);
			}
			catch (Exception)
			{
				return "";
			}
		}

		//<summary>Adds the lines of a file to the list, each with its line end; false if the file cannot be read.</summary>
		public bool GetFileIntoArrayList(string sPath, ArrayList lines)
		{
			try
			{
				lines.AddRange(Regex.Split(File.ReadAllText(sPath), "(?<=\n)"));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// ---------------- DATES AND TIMES ----------------

		//<summary>Now, in Java time: milliseconds since 1 January 1970.</summary>
		public long GetCurrentJavaTime()
		{
			return new JavaDate().getTime();
		}

		//<summary>Moves a Java time from the server's clock to the time zone of the user's course (userHash "TimeZone"), if any.</summary>
		public long AdjustDateTimeAccordingToTimeZone(long lJavaTime, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (userHash == null || !(userHash["TimeZone"] is int) || (int)userHash["TimeZone"] <= 0) return lJavaTime;
			TimeZone timeZone = new TimeZone((int)userHash["TimeZone"]);
			return lJavaTime + ((long)timeZone.getHourValueShifter() * 60 + timeZone.getMinuteValueShifter()) * 60000L;
		}

		//<summary>Whole days from lBaseline to lJavaTime (negative if before).</summary>
		public int DaysSinceBaseline(long lBaseline, long lJavaTime)
		{
			return (int)Math.Floor((lJavaTime - lBaseline) / (double)c.lMillisecondsPerDay);
		}

		//<summary>The hour and minute of a Java time in the user's time zone, e.g. "3:05 PM".</summary>
		public string DisplayHourMinute(Hashtable userHash, long lJavaTime)
		{
			JavaDate date = new JavaDate(AdjustDateTimeAccordingToTimeZone(lJavaTime, userHash, null));
			int iHour = date.getHours() % 12;
			return (iHour == 0 ? 12 : iHour) + ":" + date.getMinutes().ToString("00") + (date.getHours() < 12 ? " AM" : " PM");
		}

		static string[] sDayNames = {"Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"};
		static string[] sMonthNames = {"January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December"};

		//<summary>A date as Serf shows it, e.g. "Mon January 5, 2026 3:05 PM": bTimeZone shifts it to the user's zone,
		//bDay puts the day of the week in front (4 characters), bTime adds hour and minute, bAmPm AM or PM,
		//bSeconds the seconds, bZoneName the name of the user's time zone.</summary>
		public string SerfDateString(bool bTimeZone, Hashtable userHash, long lJavaTime, bool bDay, bool bTime, bool bAmPm, bool bSeconds, bool bZoneName)
		{
			if (bTimeZone) lJavaTime = AdjustDateTimeAccordingToTimeZone(lJavaTime, userHash, null);
			JavaDate date = new JavaDate(lJavaTime);
			string s = (bDay ? sDayNames[date.getDay()] + " " : "") + sMonthNames[date.getMonth()] + " " + date.getDate() + ", " + (date.getYear() + 1900);
			if (bTime)
			{
				int iHour = date.getHours();
				if (bAmPm) { iHour = iHour % 12; if (iHour == 0) iHour = 12; }
				s += " " + iHour + ":" + date.getMinutes().ToString("00");
				if (bSeconds) s += ":" + date.getSeconds().ToString("00");
				if (bAmPm) s += (date.getHours() < 12) ? " AM" : " PM";
			}
			if (bZoneName && userHash != null && userHash["TimeZone"] is int && (int)userHash["TimeZone"] > 0)
				s += " " + new TimeZone((int)userHash["TimeZone"]).getBriefDisplayName();
			return s;
		}

		// ---------------- PASSWORDS ----------------

		//<summary>A random salt of iBytes bytes, as base 64 (10 bytes give the 16 characters of Users.Password).</summary>
		public static string CreateSalt(int iBytes)
		{
			byte[] salt = new byte[iBytes];
			new RNGCryptoServiceProvider().GetBytes(salt);
			return Convert.ToBase64String(salt);
		}

		//<summary>The SHA-256 hash of the password followed by its salt, as 64 hex digits (Users.Hash).</summary>
		public static string CreatePasswordHash(string sPassword, string sSalt)
		{
			byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes((sPassword == null ? "" : sPassword) + (sSalt == null ? "" : sSalt)));
			StringBuilder sb = new StringBuilder(64);
			foreach (byte b in hash) sb.Append(b.ToString("X2"));
			return sb.ToString();
		}

		// ---------------- TRANSLATIONS ----------------

		static Object translationKeysLock = new Object();

		//<summary>Registers every TRANS_ constant of c as a translation key: its name without TRANS_ is the Parameter
		//of the Translations table, and the name spelled out in words is its default text.</summary>
		void LoadTranslationKeys()
		{
			lock (translationKeysLock)
			{
				if (c.iTranslationKeyCount > 0) return;
				int iRow = 0;
				foreach (System.Reflection.FieldInfo field in typeof(Serf.c).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
				{
					if (!field.Name.StartsWith("TRANS_") || field.FieldType != typeof(int)) continue;
					int iConstant = (int)field.GetValue(null);
					if (iConstant < 0 || iConstant >= c.iNumberOfTranslationKeys || iRow >= c.iNumberOfTranslationKeys) continue;
					string sKey = field.Name.Substring(6);
					c.sTransKeys[iRow] = sKey;
					c.sTransTitles[iRow] = Regex.Replace(sKey, "(?<=[a-z0-9])(?=[A-Z])", " ");
					c.iTransConstant[iRow] = iConstant;
					c.iLoadedRowOfTransConstant[iConstant] = iRow;
					iRow++;
				}
				c.iTranslationKeyCount = iRow;
			}
		}

		//<summary>The text of a translation constant: from the Translations table for the translation that the user's
		//style names (style parameter "Translation"), else the default text of the key.</summary>
		public string GetTranslatedOrDefaultText(int iTransConstant, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			LoadTranslationKeys();
			if (c.bActivateTranslations && userHash != null && userHash["Translation"] != null)
			{
				string sTransID = userHash["Translation"].ToString().Trim();
				if (sTransID.Length > 0 && sTransID != "0")
				{
					string sTranslated = new Translations().GetTranslatedStringFromTranslationsTable(iTransConstant, sTransID, userHash, responseBodyArrayList);
					if (sTranslated != null) return sTranslated;
				}
			}
			string sDefault = c.sTransTitles[c.iLoadedRowOfTransConstant[iTransConstant]];
			return (sDefault == null) ? "" : sDefault;
		}

		// ---------------- TRACING AND MONITORING ----------------

		static Object traceLock = new Object();

		//<summary>Adds a line to the trace file (trace.txt in the debug directory).</summary>
		public void WriteTraceMessage(string sMessage, Hashtable userHash)
		{
			try
			{
				lock (traceLock)
				{
					File.AppendAllText(c.sSerfDebugDirectory + "trace.txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sMessage + Environment.NewLine);
				}
			}
			catch (Exception)
			{
			}
		}

		//<summary>Keeps a message, with its time, in the monitor lists (at most c.iQueueCapacity of them, oldest dropped).</summary>
		public void AppendToSerfMonitorTable(string sMessage)
		{
			lock (c.monitorMessageArrayList)
			{
				c.monitorDateTimeArrayList.Add(DateTime.Now);
				c.monitorMessageArrayList.Add(sMessage);
				while (c.monitorMessageArrayList.Count > c.iQueueCapacity)
				{
					c.monitorDateTimeArrayList.RemoveAt(0);
					c.monitorMessageArrayList.RemoveAt(0);
				}
			}
		}

		//<summary>Logs an event; there is no Windows event log here, so it goes to the trace file and the monitor lists.</summary>
		public void WriteMessageToEventLog(string sSource, string sLog, string sMessage, EventLogEntryType entryType, int iEventID)
		{
			string sLine = sSource + " " + sLog + " " + entryType + " " + iEventID + ": " + sMessage;
			WriteTraceMessage(sLine, null);
			AppendToSerfMonitorTable(sLine);
		}
	}
}
