using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Web;

namespace Serf
{
	public partial class Utility
	{
		//<summary>Item.InsertElementForm.cs reads c's members as Utility.c.X.</summary>
		public class c : Serf.c {}

		//<summary>Where Serf.config is: the application's folder (beside Default.aspx), or the program's folder outside the web.</summary>
		static string DefaultPathToSerfConfig()
		{
			string sFolder = HttpRuntime.AppDomainAppPath;
			if (sFolder == null || sFolder.Length == 0) sFolder = AppDomain.CurrentDomain.BaseDirectory;
			return Path.Combine(sFolder, "Serf.config");
		}

		//<summary>The name = value settings of a Serf.config file (# starts a comment line).</summary>
		static Hashtable ReadSerfConfigFile(string sPath)
		{
			Hashtable settings = new Hashtable();
			foreach (string sRawLine in File.ReadAllLines(sPath))
			{
				string sLine = sRawLine.Trim();
				if (sLine.Length == 0 || sLine.StartsWith("#")) continue;
				int iEquals = sLine.IndexOf('=');
				if (iEquals <= 0) continue;
				settings[sLine.Substring(0, iEquals).Trim()] = sLine.Substring(iEquals + 1).Trim();
			}
			return settings;
		}

		//<summary>Reads Serf.config into c's static fields by name, converting each value to the field's type, and works
		//out the directories and URLs that follow from sSerfDirectory and sMyIPAddress unless the file sets them itself.</summary>
		public void ReadConfigurationParameters()
		{
			lock (configLock)
			{
				string sPath = (c.sFilenameOfSerfConfig != null) ? c.sFilenameOfSerfConfig : DefaultPathToSerfConfig();
				// A request that waited here while another read the file finds it read.
				if (c.sFilenameOfSerfConfig != null && File.Exists(sPath) && c.dtDateTimeOfSerfConfig == File.GetLastWriteTime(sPath)) return;
				c.bReadConfigurationParametersIsAlreadyUnderway = true;
				try
				{
					ReadSerfConfigFileIntoSettings(sPath);
				}
				finally
				{
					c.bReadConfigurationParametersIsAlreadyUnderway = false;
				}
			}
		}

		static Object configLock = new Object();

		void ReadSerfConfigFileIntoSettings(string sPath)
		{
			try
			{
				Hashtable settings = ReadSerfConfigFile(sPath);
				foreach (DictionaryEntry setting in settings)
				{
					FieldInfo field = typeof(Serf.c).GetField((string)setting.Key, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
					if (field == null || field.IsLiteral || field.IsInitOnly)
					{
						AppendToSerfMonitorTable("Serf.config: no setting is named " + setting.Key);
						continue;
					}
					try
					{
						field.SetValue(null, Convert.ChangeType(setting.Value, field.FieldType));
					}
					catch (Exception)
					{
						AppendToSerfMonitorTable("Serf.config: " + setting.Key + " cannot be " + setting.Value);
					}
				}
				if (c.sSerfDirectory != null && c.sSerfDirectory.Length > 0)
				{
					if (!Path.IsPathRooted(c.sSerfDirectory)) c.sSerfDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sPath)), c.sSerfDirectory));
					if (!c.sSerfDirectory.EndsWith("/") && !c.sSerfDirectory.EndsWith("\\")) c.sSerfDirectory += "/";
					if (!settings.ContainsKey("sSerfWebDirectory")) c.sSerfWebDirectory = c.sSerfDirectory + "serfweb/";
					if (!settings.ContainsKey("sSerfTextDirectory")) c.sSerfTextDirectory = c.sSerfDirectory + "serftext/";
					if (!settings.ContainsKey("sSerfBackupDirectory")) c.sSerfBackupDirectory = c.sSerfDirectory + "serfbackup/";
					if (!settings.ContainsKey("sSerfDebugDirectory")) c.sSerfDebugDirectory = c.sSerfDirectory + "serfdebug/";
					if (!settings.ContainsKey("sSerfBackpackDirectory")) c.sSerfBackpackDirectory = c.sSerfDirectory + "serfbackpack/";
					if (!settings.ContainsKey("sSerfSubmitDirectory")) c.sSerfSubmitDirectory = c.sSerfDirectory + "serfSubmit/";
					if (!settings.ContainsKey("sSerfLibraryDirectory")) c.sSerfLibraryDirectory = c.sSerfDirectory + "serflibrary/";
					if (!settings.ContainsKey("sSerfEzineDirectory")) c.sSerfEzineDirectory = c.sSerfDirectory + "serfezine/";
					if (!settings.ContainsKey("sSerfSocializationDirectory")) c.sSerfSocializationDirectory = c.sSerfDirectory + "serfsocialization/";
					foreach (string sDirectory in new string[] {c.sSerfWebDirectory, c.sSerfTextDirectory, c.sSerfBackupDirectory, c.sSerfDebugDirectory,
						c.sSerfBackpackDirectory, c.sSerfSubmitDirectory, c.sSerfLibraryDirectory, c.sSerfEzineDirectory, c.sSerfSocializationDirectory})
					{
						Directory.CreateDirectory(sDirectory);
					}
				}
				if (c.sMyIPAddress != null)
				{
					c.sMyIPAddress = c.sMyIPAddress.TrimEnd('/');
					if (!settings.ContainsKey("sSerfWebDirectoryURL")) c.sSerfWebDirectoryURL = c.sMyIPAddress + "/serfweb/";
					if (!settings.ContainsKey("sSerfSocializationDirectoryURL")) c.sSerfSocializationDirectoryURL = c.sMyIPAddress + "/serfsocialization/";
				}
				c.sFilenameOfSerfConfig = sPath;
				c.dtDateTimeOfSerfConfig = File.GetLastWriteTime(sPath);
			}
			catch (Exception e)
			{
				AppendToSerfMonitorTable("Serf.config could not be read: " + e.Message);
			}
		}

		//<summary>For the designers of the controls: the sSqlConnectionString of the Serf.config at sPathToSerfConfig,
		//or the one in use if that file does not give it.</summary>
		public string GetForDesignerSqlConnectionStringFromSerfConfig(string sPathToSerfConfig)
		{
			try
			{
				Hashtable settings = ReadSerfConfigFile(sPathToSerfConfig);
				if (settings.ContainsKey("sSqlConnectionString")) return (string)settings["sSqlConnectionString"];
			}
			catch (Exception)
			{
			}
			return c.sSqlConnectionString;
		}

		//<summary>For the designers of the controls: writes a Serf.config with the main settings where none exists yet.</summary>
		public void CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist()
		{
			string sPath = DefaultPathToSerfConfig();
			if (File.Exists(sPath)) return;
			try
			{
				File.WriteAllLines(sPath, new string[] {
					"# Serf.config: one setting a line, name = value, the name being a setting of Serf (c's static fields).",
					"sSqlConnectionString = " + c.sSqlConnectionString,
					"sSerfDirectory = " + Path.GetDirectoryName(sPath),
					"sMyIPAddress = " + (c.sMyIPAddress == null ? "" : c.sMyIPAddress),
					"sSmtpServer = " + c.sSmtpServer,
					"sSysadminEmailAddress = " + c.sSysadminEmailAddress,
					"sServerEmailFromAddress = " + c.sServerEmailFromAddress
				});
			}
			catch (Exception)
			{
			}
		}

		//<summary>Learns the URL of the web files folder from the request when Serf.config has not given it.</summary>
		public void setDefaultSerfWebDirectory(HttpContext context)
		{
			if (c.sSerfWebDirectoryURL != null && c.sSerfWebDirectoryURL.Length > 0) return;
			if (c.sSerfWebDirectoryConfigSetting != null && c.sSerfWebDirectoryConfigSetting.Length > 0)
			{
				c.sSerfWebDirectoryURL = c.sSerfWebDirectoryConfigSetting;
				return;
			}
			if (context == null) return;
			c.sSerfWebDirectoryURL = context.Request.ApplicationPath.TrimEnd('/') + "/serfweb/";
		}
	}
}
