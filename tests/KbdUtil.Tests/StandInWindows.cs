/*
 * Each instance owns a unique temporary folder, with HKLM values under hklm/LocalMachine and HKCU
 * values under home/.mono/registry/CurrentUser, one values.xml per key. Set and Get read and write
 * those files directly, and Program and Ran create scripts and collect what they recorded. Run
 * starts stubs/kbdutil under bash, with environment variables pointing the registry, home,
 * processor architecture, locale and window list at this instance. Dispose removes the whole
 * folder, which is why the tests hold each instance in a using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace KbdUtil.Tests
{
    /// <summary>
    /// A Windows of its own for each test: an HKLM and an HKCU in Mono's registry layout under a
    /// temporary folder, and KbdUtil run in it through stubs/kbdutil.
    /// </summary>
    internal class StandInWindows : IDisposable
    {
        /// <summary>
        /// These strings are also the folder names for the hives, which ValuesFile relies on.
        /// </summary>
        public const string HKLM = "LocalMachine";
        public const string HKCU = "CurrentUser";

        /// <summary>
        /// Located once, by walking up from the test output folder.
        /// </summary>
        private static readonly string _start = FindStart();

        /// <summary>
        /// The GUID makes the folder unique, so tests running in parallel never share registry
        /// files.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "kbdutil-" + Guid.NewGuid().ToString("N"));
        public string Arch = "x86";
        /// <summary>
        /// Null leaves LANG unset for the run, since Run removes any inherited LANG and LC_ALL.
        /// </summary>
        public string Lang;
        /// <summary>
        /// Semicolon-separated window titles handed to the run as STANDIN_WINDOWS.
        /// </summary>
        public string Windows;
        /// <summary>
        /// Set by each Run from the finished process.
        /// </summary>
        public int ExitCode;

        public StandInWindows()
        {
            // HOME for the run points here, so HKCU writes land under it.
            Directory.CreateDirectory(Path.Combine(this.Dir, "home"));
        }

        public void Set(string hive, string key, string name, string value)
        {
            string file = ValuesFile(hive, key);
            XElement values = File.Exists(file) ? XElement.Load(file) : new XElement("values");
            // Removing any value of the same name first makes Set overwrite rather than add a
            // duplicate.
            values.Elements("value").Where(v => (string)v.Attribute("name") == name).Remove();
            // Every value is stored with type string.
            values.Add(new XElement("value", new XAttribute("name", name), new XAttribute("type", "string"), value));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, values.ToString());
        }

        public string Get(string hive, string key, string name)
        {
            string file = ValuesFile(hive, key);
            if (!File.Exists(file))
                return null;
            // Returns null when the key file or the named value is missing; casting an XElement to
            // string gives its text.
            return (string)XElement.Load(file).Elements("value").FirstOrDefault(v => (string)v.Attribute("name") == name);
        }

        /// <summary>A script with its run bit that writes its arguments and folder to name + ".ran".</summary>
        public string Program(string name)
        {
            string path = Path.Combine(this.Dir, name);
            // $0 is the script's own path, so the record lands beside it, holding the arguments
            // and $PWD on one line.
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" \"$PWD\" > \"$0.ran\"\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        /// <summary>What the program made by Program wrote when it ran, or null when it did not.</summary>
        public string Ran(string path)
        {
            // Waits up to about ten seconds, since the program may start the script without
            // waiting for it to finish.
            for (int i = 0; i < 100 && !File.Exists(path + ".ran"); i++)
                Thread.Sleep(100);
            return File.Exists(path + ".ran") ? File.ReadAllText(path + ".ran").Trim() : null;
        }

        public string Run(params string[] args)
        {
            // Arguments are joined with single spaces and no quoting, so each one should be a
            // single word.
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + _start + "\" " + string.Join(" ", args));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(this.Dir, "hklm");
            psi.EnvironmentVariables["HOME"] = Path.Combine(this.Dir, "home");
            psi.EnvironmentVariables["PROCESSOR_ARCHITECTURE"] = this.Arch;
            // Keeps the host's locale from reaching the run, so only Lang sets it.
            psi.EnvironmentVariables.Remove("LC_ALL");
            psi.EnvironmentVariables.Remove("LANG");
            if (this.Lang != null)
                psi.EnvironmentVariables["LANG"] = this.Lang;
            psi.EnvironmentVariables["STANDIN_WINDOWS"] = this.Windows;
            using (Process p = Process.Start(psi))
            {
                // Reading all output before WaitForExit keeps a full pipe from stalling the child.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                this.ExitCode = p.ExitCode;
                return output;
            }
        }

        public void Dispose()
        {
            // Recursive, so the registry files and any scripts go with the folder.
            Directory.Delete(this.Dir, true);
        }

        private string ValuesFile(string hive, string key)
        {
            // Only HKLM maps under hklm; any other hive string goes to the HKCU location.
            string root = hive == HKLM ? Path.Combine(this.Dir, "hklm", HKLM) : Path.Combine(this.Dir, "home", ".mono", "registry", HKCU);
            // The key is trimmed of backslashes, lower-cased and turned into folders, so
            // Software\Clients\Mail becomes software/clients/mail/values.xml, and lookups ignore
            // the key's case.
            return Path.Combine(root, key.Trim('\\').ToLowerInvariant().Replace('\\', '/'), "values.xml");
        }

        private static string FindStart()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one parent at a time until a folder holding stubs/kbdutil is found. TrimEnd
            // drops the trailing slash so GetDirectoryName goes up a level rather than returning
            // the same folder.
            while (!File.Exists(Path.Combine(dir, "stubs", "kbdutil")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return Path.Combine(dir, "stubs", "kbdutil");
        }
    }
}
