/*
 * Declares one static class that holds only string constants. They cover an XML file name with its
 * node names and an XPath, and registry key paths in plain and Wow6432Node forms with their subkey
 * and value names. They also cover window title and class text, command-line switches, and
 * registry paths for search scopes, mail and browser clients. Being const, each value is copied
 * into the code that reads it when that code is compiled.
 */
using System;

namespace KbdUtil
{
    public static class COMMON
    {
        // xml file names
        public const string XMLFILE = @"LangCountry.xml";
        /// <summary>
        /// An XPath location path that selects the LANG children of STRINGS elements, relative to
        /// the node it is evaluated against.
        /// </summary>
        public const string LANGXPATH = @"STRINGS/LANG";
        public const string WARNINGNODE = "AddRemoveWarning";
        public const string MUTEONNODE = @"MuteOn";
        public const string MUTEOFFNODE = @"MuteOff";
        public const string ARNAMENODE = @"AddRemoveName";
        public const string LANGCOUNTRYNODE = @"LangCountry";
        /// <summary>
        /// Holds the same text as LANGCOUNTRYNODE, so either constant names the same node.
        /// </summary>
        public const string LCNode = @"LangCountry";

        // Registries
        public const string KBDLC_REGISTRY_KEY = @"Software\MELLADOR\Pavilion\Keyboard\1.0\HPOOBE\";
        /// <summary>
        /// On 64-bit Windows the 32-bit registry view appears under Wow6432Node, so each key here
        /// has a second form with that segment inserted after the first one.
        /// </summary>
        public const string KBDLC64_REGISTRY_KEY = @"Software\Wow6432Node\MELLADOR\Pavilion\Keyboard\1.0\HPOOBE\";
        public const string KBD_UNINSTALL_REG_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\KBD";
        public const string KBD64_UNINSTALL_REG_KEY = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\KBD";
        /// <summary>
        /// Registry key names ignore case, so this and MSAPP_PATH_KEY name the same key.
        /// </summary>
        public const string APPPATH_REG_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";
        public const string CYCLE_SUB_REG_KEY = @"Cycle";
        public const string PCTYPE_SUB_REG_KEY = @"PC_Type";
        public const string LANGCOUNTRY_SUB_REG_KEY = @"Lang_Country";
        public const string MSNMSGR_EXE_NAME = @"MSNMSGR.EXE";
        public const string MSNMSGR_PATH_REG = @"Path";
        public const string MSNMSGR_DOWNLOAD_URL = @"http://go.microsoft.com/fwlink/?LinkId=68748";
        public const string UNINSTALL_DISPLAY_NAME = @"DisplayName";
        public const string KBDLC_REGISTRY_STRING = @"Lang_Country";


        public const string EHTRAYWINDOWNAME = "eHome Render Window";
        public const string EHTRAYWINDOWCLASS = "Media Center Tray Applet";
        public const string MCEMESSEBGERCMD = "/IM";
        public const string SEPARATOR = @"/";
        public const string PROGRAMFILES = @"Program Files";
        public const string WINDOWS = @"Windows";
        public const string EHTRAYNAVIGATEEHSHELL = "Media Center Navigate To Page";
        public const string MCECOMMAND = @"/directmedia:general";

        // search
        public const string MSAPP_PATH_KEY = @"Software\Microsoft\Windows\CurrentVersion\App Paths\";
        public const string MSAPPWOW64_PATH_KEY = @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\App Paths\";
        public const string SONIC_APP_NAME = @"Roxio_Central33.exe";
        public const string CYBERLINK_APP_NAME = @"PowerStarter";
        public const string HELPPATH = @"C:\windows\help\hsc.lnk";
        public const string SEARCHSUBKEY = @"Software\Microsoft\Internet Explorer\SearchScopes";
        public const string EMAILSUBKEY = @"Software\Clients\Mail";
        public const string EMAILCOMMANDSUBKEY = @"shell\open\command";
        public const string DEFAULTSCOPE = @"DefaultScope";
        public const string URLSTRING = @"URL";

        // "http://www.google.com/search?q={searchTerms}&ie=utf-8&oe=utf-8&aq=t&rls=com.microsoft:en-us&client=avantgo"
        public const string URLSEPARATOR = @"{searchTerms}"; 
        /// <summary>
        /// In a verbatim string a doubled quote stands for one quote, so this holds a single
        /// double-quote character.
        /// </summary>
        public const string DOUBLEQUOTE = @"""";

        // xp browser and mail
        public const string EXETYPE = ".exe";
        public const string clientsRegKey = @"Software\Clients\";
        public const string internetRegKey = @"StartMenuInternet\";
        public const string mailRegKey = @"Mail\";
        /// <summary>
        /// These are regular strings, so each doubled backslash is one backslash, and the leading
        /// one lets them follow a name directly. For example, clientsRegKey + internetRegKey + name
        /// + shellOpenRegKey gives Software\Clients\StartMenuInternet\name\shell\open\command\.
        /// </summary>
        public const string shellOpenRegKey = "\\shell\\open\\command\\";
        public const string capabilitiesRegKey = "\\Capabilities\\StartMenu\\";

        public const string processorEnvVariable = @"PROCESSOR_ARCHITECTURE";
        public const string environmentKey = @"System\CurrentControlSet\Control\Session Manager\Environment";
        public const string KBD_EXE = @"kbd.exe";
    }
}
