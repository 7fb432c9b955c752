/*
 * Runs one keyboard-button action per start, chosen by the command line. Construction finds the
 * executable's folder, loads LangCountry.xml from it and reads the processor architecture from the
 * registry; Main then computes the UI locale before dispatching on the parameter type taken from
 * CmdParams, because the localized actions read that locale. Actions start a program, page or URL
 * through the shell, show or message a window found by its title, or write localized strings and
 * settings under local machine keys, using the Wow6432Node branch when the system is 64-bit.
 * Exceptions are swallowed, so a failed action ends without output.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using KbdUtil.Properties;

namespace KbdUtil
{
	public class KbdUtil
	{
		CmdParams _cmdParams;
		HelperFunc _hf;
		SimpleXmlParser _xmlParser;
		WindowsHelper _winHelper;

		string _defaultLC = string.Empty;
		string[] _cmdLine;
		string[] _ehome = new string[]{"Windows", @"\ehome", "ehshell.exe"};
		string[] _etray = new string[]{"Windows", @"\ehome", "ehtray.exe"};
		/// <summary>
		/// Upper-case "language_country" such as "EN_US", set by GetLocaleInformation;
		/// ProcessCreateVFCommands expects an underscore in it.
		/// </summary>
		string _locale;
		/// <summary>
		/// True only when the registry's PROCESSOR_ARCHITECTURE equals "amd64" in any letter case;
		/// it selects the Wow6432Node branch for every registry write below.
		/// </summary>
		bool _is64Bit;
		/// <summary>
		/// Executable folder with a trailing backslash, or empty if it could not be read; it
		/// prefixes LangCountry.xml and the static pages.
		/// </summary>
		string currentDir;

		public KbdUtil(string[] cmdLine)
		{
			this._cmdLine = cmdLine;
			this._cmdParams = new CmdParams(cmdLine);
			this._hf = new HelperFunc();
			this._winHelper = new WindowsHelper();
			this._locale = string.Empty;
			this._defaultLC = string.Empty;
			currentDir = _hf.GetCurrentProcessDir();
			this._xmlParser = new SimpleXmlParser(currentDir + @"LangCountry.xml");
			GetProcessorArchitecture();
		}

		/// <summary>
		/// Reads the machine-wide PROCESSOR_ARCHITECTURE environment value straight from the
		/// registry; values such as "x86" leave _is64Bit false.
		/// </summary>
		private void GetProcessorArchitecture()
		{
			RegistryKey regKey = Registry.LocalMachine;
			regKey = regKey.OpenSubKey(@"System\CurrentControlSet\Control\Session Manager\Environment", false);
			string processorArch = regKey.GetValue("PROCESSOR_ARCHITECTURE").ToString();
			regKey.Close();
			if (processorArch.ToLowerInvariant().Equals("amd64"))
			{
				this._is64Bit = true;
			}
		}
		#region Cmd Parse Routine
		/// <summary>
		/// Filled by GetSystemInfo; LaunchRecordApp reads only the architecture from the union.
		/// </summary>
		public struct SYSTEM_INFO
		{
			internal _PROCESSOR_INFO_UNION uProcessorInfo;
			public uint dwPageSize;
			public uint lpMinimumApplicationAddress;
			public uint lpMaximumApplicationAddress;
			public uint dwActiveProcessorMask;
			public uint dwNumberOfProcessors;
			public uint dwProcessorType;
			public uint dwAllocationGranularity;
			public uint dwProcessorLevel;
			public uint dwProcessorRevision;
		}

		/// <summary>
		/// dwOemId shares offset 0 with wProcessorArchitecture, so the low half of one is the
		/// other, with wReserved at offset 2.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct _PROCESSOR_INFO_UNION
		{
			[FieldOffset(0)]
			internal uint dwOemId;
			[FieldOffset(0)]
			internal ushort wProcessorArchitecture;
			[FieldOffset(2)]
			internal ushort wReserved;
		}

		[DllImport("kernel32.dll")]
		public static extern void GetSystemInfo([MarshalAs(UnmanagedType.Struct)] ref SYSTEM_INFO lpSystemInfo);

		/// <summary>
		/// Runs the action selected by the command-line parameter.
		/// </summary>
		/// <returns>
		/// always false
		/// </returns>
		public bool ParseCmdParam()
		{
			bool retVal = false; 
			try
			{
				// Invalid parameters end the run with no action.
				if (!_cmdParams.IsCmdParamsValide())
				{
					return retVal;
				}

				switch (this._cmdParams.ParamType)
				{
					case ParamsTypeCode.KBDSTOP:
						_hf.FindAndKillProcess("kbd.exe");
						break;
					case ParamsTypeCode.MAX:
						ShowMCE(WindowShowStyle.ShowMaximized);
						break;
					case ParamsTypeCode.MIN:
						ShowMCE(WindowShowStyle.Minimize);
						break;
					case ParamsTypeCode.VISTAIM:
						LaunchMessenger();
						break;
					case ParamsTypeCode.MCE:
						LaunchMCE();
						break;
					case ParamsTypeCode.INTERNET:
						LaunchStartMenuInternet();
						break;
					case ParamsTypeCode.EMAIL:
						LaunchEmail();
						break;
                    case ParamsTypeCode.SEARCH:
                        LaunchSearch();
                        break;
					case ParamsTypeCode.CYCLE:
						// The second command-line argument, when present, is stored as the cycle
						// value; otherwise "82" is written.
						if (_cmdLine.Length > 1)
							SetCycleParameter(_cmdLine[1], _is64Bit);
						else
							SetCycleParameter("82", _is64Bit);
						break;
					// These actions depend on the locale-derived language, so they go through
					// ProcessCreateVFCommands.
					case ParamsTypeCode.LANG:
					case ParamsTypeCode.REC:
					case ParamsTypeCode.ARWARNING:
					case ParamsTypeCode.ARNAME:
					case ParamsTypeCode.MUTE:
					case ParamsTypeCode.RECONFIG:
					case ParamsTypeCode.HELP:
					case ParamsTypeCode.HPCLUB:
						ProcessCreateVFCommands(this._cmdParams.ParamType);
						break;
					case ParamsTypeCode.UNKNOWN:
					default:
						break;

				}
			}
			catch(Exception)
			{
			}
			return retVal;
		}

		/// <summary>
		/// Writes the Cycle string under the keyboard key, choosing the Wow6432Node branch on
		/// 64-bit systems; the write's success is not checked.
		/// </summary>
		public void SetCycleParameter(string cycle, bool is64Bit)
		{
			RegistryKey regKey = Registry.LocalMachine;
			if (is64Bit)
			{
				CreateRegistryStringValue(regKey,
										"Software\\Wow6432Node\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
										"Cycle",
										cycle); 
			}
			else
			{
				CreateRegistryStringValue(regKey,
									"Software\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
									"Cycle",
									cycle); 
			}
		}

        /// <summary>
        /// Fills a Redirector from the stored Cycle and PC_Type values, setting each only when
        /// non-empty, plus the locale in lower case, so "EN_US" becomes "en_us"; the resulting Url
        /// opens through the shell only when it is non-empty.
        /// </summary>
        public void SetHPClubUrl()
        {
            Redirector redirector = new Redirector();
            string cycle = String.Empty;
            RegistryKey regKey = Registry.LocalMachine;

            // Reads the key that SetCycleParameter writes: under Wow6432Node on 64-bit systems.
            string hpoobeKey = this._is64Bit ? COMMON.KBDLC64_REGISTRY_KEY : COMMON.KBDLC_REGISTRY_KEY;
            ReadRegistryStringValue(regKey,
                                    hpoobeKey,
                                    "Cycle",
                                    out cycle);
            if (cycle != String.Empty)
            {
                redirector.Cycle = cycle;
            }
            string type_code = String.Empty;

            ReadRegistryStringValue(regKey,
                                    hpoobeKey,
                                    "PC_Type",
                                    out type_code);
            if (type_code != String.Empty)
            {
                redirector.Brand = type_code;
            }

            redirector.Locale = _locale.ToLowerInvariant();
            

            string path = redirector.Url;
            if (path != String.Empty)
            {
                LaunchApp(path, "", "", false);
            }
        }

		/// <summary>
		/// Joins the UI culture's two-letter language and the WindowsHelper country string, both
		/// upper-cased, so "en" and "us" give "EN_US".
		/// </summary>
		public void GetLocaleInformation()
		{
			System.Globalization.CultureInfo ci =  System.Globalization.CultureInfo.CurrentUICulture;
			_locale = ci.TwoLetterISOLanguageName.ToUpperInvariant() + "_" + _winHelper.GetCountryInfo().ToUpperInvariant();
		}

		/// <summary>
		/// "Program Files" maps to the Program Files folder and "Windows" to the parent of the
		/// system folder, so "C:\Windows\System32" gives "C:\Windows"; any other name gives an
		/// empty prefix. appDirName is appended as is, so it needs its own leading backslash, as in
		/// "\ehome".
		/// </summary>
		public string GetWorkingDir(string sysDirName, string appDirName)
		{
			string sysDir = string.Empty;

			if (string.Compare(sysDirName, "Program Files", true) == 0)
				sysDir = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			else if (string.Compare(sysDirName, "Windows", true) == 0)
			{
				sysDir = System.Environment.GetFolderPath(Environment.SpecialFolder.System);
				sysDir = sysDir.Substring(0, sysDir.LastIndexOf(@"\"));
			}

			string retVal = sysDir + appDirName;
			return retVal; 
		}
		public bool LaunchWindowMaximized(uint hwnd)
		{
            return true;
		}
		/// <summary>
		/// Opens static\&lt;lang&gt;\buttonconfig.htm under the executable folder through the
		/// shell, so "EN" opens "...\static\EN\buttonconfig.htm".
		/// </summary>
		public void LaunchReconfigPage(string lang)
		{
			LaunchApp(currentDir + @"static\" + lang + @"\buttonconfig.htm", "", "", false);
		}
		/// <summary>
		/// A help shortcut is used when it exists; otherwise the same configuration page opens.
		/// </summary>
		public void LaunchHelpPage(string lang)
		{
			if (File.Exists(@"C:\windows\help\hsc.lnk"))
				LaunchApp(@"C:\windows\help\hsc.lnk", "", "", false);
			else
				LaunchApp(currentDir + @"static\" + lang + @"\buttonconfig.htm", "", "", false);
		}
		/// <summary>
		/// Reads the default value of two App Paths entries in turn, the second only when the first
		/// fails, from the Wow6432Node branch when GetSystemInfo reports architecture 9.
		/// </summary>
		public void LaunchRecordApp(string lang)
		{
			string recorderPath = string.Empty;
			bool rv;

			SYSTEM_INFO systemInfo;
			systemInfo = new SYSTEM_INFO();
			GetSystemInfo(ref systemInfo);

			RegistryKey regKey = Registry.LocalMachine;
			if (systemInfo.uProcessorInfo.wProcessorArchitecture == 9) // PROCESSOR_ARCHITECTURE_AMD64 
			{
				rv = ReadRegistryStringValue(regKey,
											 "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Roxio_Central33.exe",
											 "",
											 out recorderPath);

				if (rv == false)
					rv = ReadRegistryStringValue(regKey,
											 "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\App Paths\\PowerStarter",
											 "",
											 out recorderPath);
			}
			else
			{
				rv = ReadRegistryStringValue(regKey,
											 "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Roxio_Central33.exe",
											 "",
											 out recorderPath);

				if (rv == false)
					rv = ReadRegistryStringValue(regKey,
											 "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\PowerStarter",
											 "",
											 out recorderPath);
			}

			// File.Exists is false for an empty path, so an empty default value also leads to the
			// configuration page.
			if (rv == false || File.Exists(recorderPath) == false)
				LaunchApp(currentDir + @"static\" + lang + @"\buttonconfig.htm", "", "", false);
			else
			{
				if (recorderPath != string.Empty)
				{
					LaunchApp(recorderPath, "", "", false);
				}
			}
		}

		/// <summary>
		/// Reads only the Wow6432Node App Paths entry, with no second entry and no fallback page;
		/// if nothing is found nothing starts.
		/// </summary>
		public void LaunchRecordAppIn64()
		{
			string recorderPath = string.Empty;

			RegistryKey regKey = Registry.LocalMachine;
			ReadRegistryStringValue(regKey,
									"Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Roxio_Central33.exe",
									"",
									out recorderPath);
			
			if (recorderPath != string.Empty)
			{
				LaunchApp(recorderPath, "", "", false);
			}
		}
		public void LaunchMessenger()
		{
			string messengerPath = string.Empty;
			RegistryKey regKey = Registry.LocalMachine;
			// The Path value is joined straight to the executable name, so it must end with a
			// backslash; it also serves as the working directory. Without it a web page opens
			// instead.
			if (ReadRegistryStringValue(regKey,
										"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\MSNMSGR.EXE",
										"Path",
										out messengerPath)
				==
				true)
				LaunchApp(messengerPath + "MSNMSGR.EXE", messengerPath, "", false);
			else
				LaunchApp("http://go.microsoft.com/fwlink/?LinkId=68748", "", "", false);
		}
		/// <summary>
		/// Finds the window by its title and passes the show style to WindowsHelper.
		/// </summary>
		public void ShowMCE(WindowShowStyle nCmdShow)
		{
			IntPtr hwnd = _winHelper.FindAWindow("eHome Render Window");
			_winHelper.ShowAWindow(hwnd, nCmdShow);
		}
		public void LaunchMCE()
		{
			IntPtr hwnd = _winHelper.FindAWindow("eHome Render Window");
			hwnd = _winHelper.FindAWindow("Media Center Tray Applet");
			// Sends the named message with arguments 0 and 1 to the window titled "Media Center
			// Tray Applet".
			_winHelper.SendMessages(hwnd, "Media Center Navigate To Page", 0, 1);
		}
		/// <summary>
		/// With UseShellExecute the name may be a program, document, shortcut or URL. When isWait
		/// is true the call blocks until the process exits. Returns false when starting throws,
		/// such as for an empty name or a missing file.
		/// </summary>
		public bool LaunchApp(string appName, string workingDir, string cmdLine, bool isWait)
		{
			Process curProc = new Process();
			curProc.StartInfo.WorkingDirectory = workingDir;
			curProc.StartInfo.UseShellExecute = true;
			curProc.StartInfo.FileName = appName;
			curProc.StartInfo.Arguments = cmdLine;
			try
			{
				curProc.Start();

				if (isWait == true)
				{
					while (curProc.HasExited != true)
					{
						curProc.WaitForExit();
					}
				}
			}
			catch (Exception )
			{
				curProc.Close();
				return false;
			}
			return true;
		}
		public bool CreateRegistryStringValue(RegistryKey regKey, string registryKey, string valueName, string value)
		{
			try
			{
				// Opens or creates the subkey for writing and stores the value as a string;
				// returns false when the subkey is null or any step throws, such as on denied
				// access.
				regKey = regKey.CreateSubKey(registryKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
				if (regKey == null)
					return false;
				regKey.SetValue(valueName, value);
				regKey.Close();
			}
			catch(Exception )
			{
				regKey = null;
				return false;
			}
			return true;
		}
		public bool ReadRegistryStringValue(RegistryKey regKey, string registryKey, string valueName, out string value)
		{
			bool retVal = false;
			value = string.Empty;

			try
			{
				// An empty valueName reads the key's default value. A missing key returns false; a
				// non-string value makes the cast throw, which leaves an empty value and false.
				regKey = regKey.OpenSubKey(registryKey, RegistryKeyPermissionCheck.ReadSubTree);
				if (regKey == null)
					return retVal;

				// A missing value leaves an empty string and the result false, so callers fall back.
				value = (string)regKey.GetValue(valueName);
				regKey.Close();
				retVal = value != null;
				value = value ?? string.Empty;
			}
			catch(Exception )	
			{
				regKey = null;
			}
			return retVal;
		}
		public bool GetDefaultLangCountryValue()
		{
			if (_hf.GetCurrentLocale() == 0)
				return false;

			// Takes the tag stored by GetCurrentLocale, so "en-US" sets Lang to "en", which is
			// then looked up in the XML for its LangCountry entry.
			if (this._hf.ReformatRFC(this._hf.LangCountry) == false)
				return false;

			this._defaultLC = _xmlParser.NavigateLangCountry("STRINGS/LANG", _hf.Lang, "LangCountry");
			if (this._defaultLC == String.Empty)
				return false;
			return true;
		}
		public void ProcessCreateVFCommands(ParamsTypeCode param)
		{
			string lang = String.Empty;
			// These locales keep both parts (language and country)
			if (_locale == "ZH_CN" || _locale == "FR_CA" || _locale == "ES_ES")
			{
				lang = _locale;
			}
			else
			{
				// Keeps the part before the underscore, so "DE_DE" gives "DE" and "NN_NO" gives
				// "NB".
				lang = _locale.Substring(0, _locale.IndexOf("_"));

				// Norway has two languages, Bokmal and Nynorsk
				if (lang == "NN" || lang == "NO")
					lang = "NB";
			}
			// Reached only when _locale starts with an underscore, such as "_US".
			if (lang == String.Empty)
				lang = "EN";
			// The remaining cases listed below do nothing here.
			switch (param)
			{
				case ParamsTypeCode.LANG:
					SetDefaultLangCountryForKbd(lang, this._is64Bit);
					break;
				case ParamsTypeCode.ARNAME:
					SetLocalizedARName(lang, this._is64Bit);
					break;
				case ParamsTypeCode.ARWARNING:
					ShowWarningMessage(lang);
					break;
				case ParamsTypeCode.MUTE:
					SetMuteLocalizedString(lang, this._is64Bit);
					break;
				case ParamsTypeCode.REC:
					LaunchRecordApp(lang);
					break;
				case ParamsTypeCode.RECONFIG:
					LaunchReconfigPage(lang);
					break;
				case ParamsTypeCode.HELP:
					LaunchHelpPage(lang);
					break;
				case ParamsTypeCode.HPCLUB:
					SetHPClubUrl();
					break;
				case ParamsTypeCode.IM:
				case ParamsTypeCode.VISTAIM:
				case ParamsTypeCode.MAX:
				case ParamsTypeCode.MIN:
				case ParamsTypeCode.MCE:
				case ParamsTypeCode.SEARCH:
				default:
					break;
			}
		}
		/// <summary>
		/// Looks up MuteOn and then MuteOff for the language, each falling back to "EN", and writes
		/// both under the keyboard key; the results are written even when a lookup comes back
		/// empty.
		/// </summary>
		public void SetMuteLocalizedString(string lang, bool is64Bit)
		{
			string retVal = String.Empty;
			try
			{
				retVal = _xmlParser.NavigateLangCountry("STRINGS/LANG", lang, "MuteOn");
				if (retVal == String.Empty)
				{
					retVal = _xmlParser.NavigateLangCountry("STRINGS/LANG", "EN", "MuteOn");
				}
				RegistryKey regKey = Registry.LocalMachine;
				if (is64Bit)
				{
					CreateRegistryStringValue(regKey,
										"Software\\Wow6432Node\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
										"MuteOn",
										retVal); 
				}
				else
				{
					CreateRegistryStringValue(regKey,
										"Software\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
										"MuteOn",
										retVal); 
				}

				retVal = _xmlParser.NavigateLangCountry("STRINGS/LANG", lang, "MuteOff");
				if (retVal == String.Empty)
				{
					retVal = _xmlParser.NavigateLangCountry("STRINGS/LANG", "EN", "MuteOff");
				}
				if (is64Bit)
				{
					CreateRegistryStringValue(regKey,
										"Software\\Wow6432Node\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
										"MuteOff",
										retVal); 
				}
				else
				{
					CreateRegistryStringValue(regKey,
										"Software\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
										"MuteOff",
										retVal); 
				}
			}
			catch(Exception )
			{
			}
			return;
		}
		public void ShowWarningMessage(string lang)
		{
			String strMsgToBeShown = String.Empty;

			try
			{
				// The message box appears only when the language or the "EN" fallback has an
				// entry.
				strMsgToBeShown = _xmlParser.NavigateLangCountry("STRINGS/LANG", lang, "AddRemoveWarning");
				if (strMsgToBeShown == String.Empty)
				{
					strMsgToBeShown = _xmlParser.NavigateLangCountry("STRINGS/LANG", "EN", "AddRemoveWarning");
				}
				if (strMsgToBeShown != String.Empty)
					MessageBox.Show(strMsgToBeShown);
			}
			catch(Exception )
			{
			}
		}
		/// <summary>
		/// Writes the localized display name into the uninstall entry named KBD, only when the
		/// language or the "EN" fallback gives a non-empty string.
		/// </summary>
		public void SetLocalizedARName(string lang, bool is64Bit)
		{
			String retVal = String.Empty;

			try
			{
				retVal = _xmlParser.NavigateLangCountry("STRINGS/LANG", lang, "AddRemoveName");
				if (retVal == String.Empty)
				{
					retVal = _xmlParser.NavigateLangCountry("STRINGS/LANG", "EN", "AddRemoveName");
				}
				if (retVal != String.Empty)
				{
					RegistryKey regKey = Registry.LocalMachine;
					if(is64Bit)
					{
						CreateRegistryStringValue(regKey, @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\KBD",
													 "DisplayName", retVal);
					}
					else
					{
						CreateRegistryStringValue(regKey, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\KBD",
													 "DisplayName", retVal);
					}
				}
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// Stores the XML LangCountry entry for the language, or the "EN" one, as Lang_Country
		/// under the keyboard key; nothing is written when both are empty.
		/// </summary>
		public void SetDefaultLangCountryForKbd(string lang, bool is64Bit)
		{
			String langCountry = String.Empty;
			try
			{
				langCountry = _xmlParser.NavigateLangCountry("STRINGS/LANG", lang, "LangCountry");
				if (langCountry == String.Empty)
				{
					langCountry = _xmlParser.NavigateLangCountry("STRINGS/LANG", "EN", "LangCountry");
				}
				if (langCountry != String.Empty)
				{
					RegistryKey regKey = Registry.LocalMachine;
					if (is64Bit)
					{
						CreateRegistryStringValue(regKey,
										"Software\\Wow6432Node\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
										"Lang_Country",
										langCountry); 
					}
					else
					{
						CreateRegistryStringValue(regKey,
										"Software\\MELLADOR\\Pavilion\\Keyboard\\1.0\\HPOOBE\\",
										"Lang_Country",
										langCountry); 
					}
				}
			}
			catch (Exception )
			{
			}

			return;
		}

        /// <summary>
        /// Reads the DefaultScope name under the given root, then finds the scope subkey whose name
        /// matches it case-insensitively and reads its URL; any missing step leaves an empty URL.
        /// </summary>
        private string GetSearchUrl(RegistryKey regKey)
        {
            string defaultScope = String.Empty, url = String.Empty;

            ReadRegistryStringValue(regKey,
                                    @"Software\Microsoft\Internet Explorer\SearchScopes",
                                    "DefaultScope",
                                    out defaultScope);

            if (defaultScope != String.Empty)
            {
                regKey = regKey.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScopes", RegistryKeyPermissionCheck.ReadSubTree);
                if (regKey != null)
                {
                    string[] names = regKey.GetSubKeyNames();
                    foreach (string name in names)
                    {
                        if (name.ToLowerInvariant() == defaultScope.ToLowerInvariant())
                        {
                            ReadRegistryStringValue(regKey,
                                    name,
                                    "URL",
                                    out url);
                            break;
                        }
                    }
                    regKey.Close();
                }
            }

            return url;
        }

        private void LaunchSearch()
        {
            RegistryKey regKey = Registry.CurrentUser;

            // The current user's search scope wins; local machine settings are read only when it
            // gives no URL.
            string url = GetSearchUrl(regKey);

            if (url == String.Empty) {
                regKey = Registry.LocalMachine;
                url = GetSearchUrl(regKey);
            }

            int i = url.IndexOf("{searchTerms}");
            // Removes the "{searchTerms}" placeholder so the search page opens with an empty
            // query; a URL without it opens as it is.
            if (i >= 0)
            {
                // Only the first placeholder is removed, so "x?q={searchTerms}&b=1" becomes
                // "x?q=&b=1". An empty URL makes LaunchApp return false.
                string queryString = url.Substring(i + "{searchTerms}".Length, url.Length - i - "{searchTerms}".Length);
                url = url.Substring(0, i) + queryString;
            }

            LaunchApp(url, "", "", false);
        }

        /// <summary>
        /// subRegKey must end with a backslash, as in "Mail\". The current user's chosen client
        /// name is read first, then that client's open command from the local machine.
        /// </summary>
        public string GetClientAppPath(string subRegKey)
        {
            string client = string.Empty, clientPath = String.Empty;
            RegistryKey regKey = Registry.CurrentUser;

            ReadRegistryStringValue(regKey,
            "Software\\Clients\\" + subRegKey,
            "",
            out client);
            if (client != string.Empty){
                regKey = Registry.LocalMachine;
                ReadRegistryStringValue(regKey,
                    "Software\\Clients\\" + subRegKey + client + @"\shell\open\command\",
                    "",
                    out clientPath);
            }
            // If either step fails, the local machine clients are scanned for the first with a
            // Capabilities\StartMenu subkey, and its open command is read.
            if (client == string.Empty || clientPath == String.Empty)
            {
                regKey = Registry.LocalMachine;
                regKey = regKey.OpenSubKey("Software\\Clients\\" + subRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (regKey != null)
                {
                    RegistryKey regSubKey = null;
                    string[] subKeys = regKey.GetSubKeyNames();
                    foreach (string name in subKeys)
                    {
                        regSubKey = regKey.OpenSubKey(name + @"\Capabilities\StartMenu\", RegistryKeyPermissionCheck.ReadSubTree);
                        if (regSubKey != null)
                        {
                            ReadRegistryStringValue(regKey,
                                    name + @"\shell\open\command\",
                                    "",
                                    out clientPath);
                            regSubKey.Close();
                            break;
                        }
                    }
                    // If no client has that subkey, the first listed client's command is used; the
                    // count check keeps an empty list from being indexed.
                    if (clientPath == string.Empty && regKey.SubKeyCount > 0)
                    {
                        ReadRegistryStringValue(regKey,
                                    subKeys[0] + @"\shell\open\command\",
                                    "",
                                    out clientPath);
                    }
                    regKey.Close();
                }
            }

            return clientPath;
        }

        private void LaunchStartMenuInternet()
        {
            try {
                string browserPath = GetClientAppPath(@"StartMenuInternet\");
                if (browserPath != string.Empty)
                {
                    string browserArgs = string.Empty;
                    // A stored command like "\"C:\p\b.exe\" -x" is split so the quoted path and "
                    // -x" go to LaunchApp separately.
                    _hf.ProcessCommand(browserPath, out browserPath, out browserArgs);
                    LaunchApp(browserPath, "", browserArgs, false);
                }
            }
            catch (Exception)
            {
            }
        }

        private void LaunchEmail()
        {
            try
            {
                string emailPath = GetClientAppPath(@"Mail\");
                if (emailPath != string.Empty)
                {
                    string emailArgs = string.Empty;
                    // The mail client's command is split into path and arguments the same way as
                    // the browser's.
                    _hf.ProcessCommand(emailPath, out emailPath, out emailArgs);
                    LaunchApp(emailPath, "", emailArgs, false);
                }
            }
            catch (Exception)
            {
            }
        } 

		#endregion Cmd Parse Routine
		#region Main driver routines
		[STAThread]
		static int Main(string[] cmdLine)
		{
			int retVal = 0;

			// The locale must be set before ParseCmdParam, because the localized actions read it;
			// the exit code is 0 whatever the outcome.
			KbdUtil app = new KbdUtil(cmdLine);
			app.GetLocaleInformation();
			app.ParseCmdParam();
			return retVal;
		}
		#endregion Main driver routines
	}
}
