/*
 * Small Windows utilities for the keyboard tool: finding the executable's folder, ending processes
 * by module name, reading the current culture tag and rewriting it from dash to underscore form,
 * reading a local machine registry string, and splitting a command into program path and
 * arguments. The instance holds two strings: GetCurrentLocale fills LangCountry, and ReformatRFC
 * rewrites LangCountry and sets Lang. Failures are swallowed and come back as empty strings, 0 or
 * false.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.XPath;
using Microsoft.Win32;
using KbdUtil.Properties;
using System.Security.Principal;


namespace KbdUtil
{
	internal class HelperFunc
	{
		public enum BUTTONTYPE
		{
			SEARCHBUTTON = 1,
			EMAILBUTTON
		}
		const string DASH_SEP = "-";
		const string UNDERLINE_SEP = "_";
		[DllImport("kernel32.dll")]
		public static extern ushort GetSystemDefaultLangID();

		private string _langCountry;
		public string LangCountry
		{
			get { return this._langCountry; }
			set { this._langCountry = value;}
		}

		private string _lang;
		public string Lang
		{
			get { return this._lang; }
			set { this._lang = value;}
		}

		public HelperFunc()
		{
			this.LangCountry = "";
			this.Lang = "";
		}

		/// <summary>
		/// Cuts the main module's file name after its last backslash, keeping the backslash, so
		/// "C:\a\b.exe" gives "C:\a\"; any exception leaves an empty string.
		/// </summary>
		public string GetCurrentProcessDir()
		{
			string path ="";

			try
			{
				Process curProc = Process.GetCurrentProcess();
				ProcessModule curMod = curProc.MainModule;
				string curFile = curMod.FileName;
				int last = curFile.LastIndexOf("\\");
				path = curFile.Substring(0, last+1);
			}
			catch (Exception )
			{
			}
			return path;
		}

		public int FindAndKillProcess(string processName)
		{
			int found = 0;
			Process[] processes = Process.GetProcesses();
			// Compares each process's first module name case-insensitively, so "KBD.EXE" matches
			// "kbd.exe". Process Id 0 is skipped, and processes whose modules cannot be read throw
			// and are passed over. Returns 1 if any process was killed, otherwise 0.
			for (int i = processes.GetLength(0), j = 0; j < i; j++)
			{
				Process process = processes[j];
				if (process.Id != 0)
				{
					try
					{
						ProcessModuleCollection  pModCol = process.Modules;
						string pName = pModCol[0].ModuleName;

						if (pName.ToLower().CompareTo(processName.ToLower())== 0)
						{
							process.Kill();
							found = 1;
						}
					}
					catch (Exception)
					{
					}
				}
				process.Dispose();
			}
			return found;
		}

		/// <summary>
		/// Copies the thread culture's IETF tag, such as "en-US", into LangCountry and returns 1;
		/// on an exception LangCountry becomes "en-us" and the result is 0.
		/// </summary>
		public int GetCurrentLocale()
		{
			int retVal = 0;
			try
			{
				ushort id = GetSystemDefaultLangID();
				CultureInfo ci = Thread.CurrentThread.CurrentCulture;
				int lcid = ci.CompareInfo.LCID;
				this.LangCountry = ci.IetfLanguageTag;
				ci.ClearCachedData();
				retVal = 1;
			}
			catch (Exception )
			{
				LangCountry = "en-us";
			}
			return retVal;
		}

		public bool ReformatRFC(string langCountry)
		{
			//sample:  en-us input
			//sample:  en_us  -- output
			string locale = langCountry;
			int dashSepAt = locale.IndexOf(DASH_SEP);
			// Only a first dash at index 2 passes: "en-US" gives Lang "en" and LangCountry
			// "en_US", while "fil-PH" or "en" return false and leave both properties unchanged.
			if (dashSepAt < 0 || dashSepAt != 2)
				return false;

			try
			{
				this.Lang = locale.Substring(0, dashSepAt);
				this.LangCountry = locale.Substring(0, dashSepAt) + UNDERLINE_SEP + locale.Substring(dashSepAt + DASH_SEP.Length);
			}
			catch (Exception )
			{
				return false;
			}
			return true; 
		}

		// Retrieves values from HKEY_LOCAL_MACHINE registry
		public string GetRegistryValue(string registryKey, string registryValueName)
		{
			string registryValueValue = string.Empty;
			try
			{
				// A missing key makes OpenSubKey return null, so the call throws and the result
				// stays empty; a missing value under an existing key yields null.
				using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(registryKey))
					registryValueValue = (string)regKey.GetValue(registryValueName);
			}
			catch (Exception )
			{
			}
			return registryValueValue;
		}

		public void ProcessCommand(string command, out string path, out string args)
		{
            int exeEndOffset = 4;
            if (command[0] == '\"')
            {
                exeEndOffset = 5;
            }

			// Keeps the path through ".exe" plus one closing quote when the command starts with a
			// quote. Example: "\"C:\\a\\b.exe\" -x" gives "\"C:\\a\\b.exe\"" and " -x". If ".exe"
			// is absent, the whole command is the path.
			int exeLoc = command.ToLowerInvariant().IndexOf(".exe");
			exeLoc = exeLoc < 0 ? command.Length : exeLoc + exeEndOffset;
			path = command.Substring(0, exeLoc); 
			// The arguments keep their leading space, such as " -x", and are empty when ".exe" is
			// not found.
			args = command.Substring(path.Length, (command.Length - (path.Length)));
		}
	}
}
