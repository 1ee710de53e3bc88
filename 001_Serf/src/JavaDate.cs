using System;

namespace Serf
{
	//<summary>
	//JavaDate is the date with java.util.Date's meaning that Serf's pages and tables use:
	//a count of milliseconds since 1 January 1970 (UTC), read as local time, with the year
	//counted from 1900, the month from 0 and overflowing fields carried into the next.
	//</summary>
	public class JavaDate
	{
		static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		long milliseconds;

		public JavaDate() : this((long)(DateTime.UtcNow - epoch).TotalMilliseconds) {}

		public JavaDate(long milliseconds)
		{
			this.milliseconds = milliseconds;
		}

		public JavaDate(int year, int month, int date) : this(year, month, date, 0, 0, 0) {}

		public JavaDate(int year, int month, int date, int hrs, int min) : this(year, month, date, hrs, min, 0) {}

		public JavaDate(int year, int month, int date, int hrs, int min, int sec)
		{
			DateTime local = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Local)
				.AddYears(year).AddMonths(month).AddDays(date - 1).AddHours(hrs).AddMinutes(min).AddSeconds(sec);
			milliseconds = (long)(local.ToUniversalTime() - epoch).TotalMilliseconds;
		}

		DateTime Local
		{
			get { return epoch.AddMilliseconds(milliseconds).ToLocalTime(); }
		}

		public long getTime() { return milliseconds; }
		public int getYear() { return Local.Year - 1900; }
		public int getMonth() { return Local.Month - 1; }
		public int getDate() { return Local.Day; }
		public int getDay() { return (int)Local.DayOfWeek; }
		public int getHours() { return Local.Hour; }
		public int getMinutes() { return Local.Minute; }
		public int getSeconds() { return Local.Second; }
		public String toLocaleString() { return Local.ToString("MMM d, yyyy h:mm:ss tt"); }
		public override String ToString() { return Local.ToString("ddd MMM dd HH:mm:ss yyyy"); }
	}
}
