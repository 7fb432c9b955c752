/*
 * Runs KbdUtil jobs end to end, each inside a fresh StandInWindows, and checks what they leave
 * behind: registry values written into the XML-backed hives, the launch lines they print, and the
 * .ran records of scripts they start. Each test seeds keys with Set, calls Run with a switch, then
 * reads back with Get or Ran. Disposing the instance deletes its folder, so no registry state
 * carries from one test to the next. The Arch field decides which registry view the program is
 * expected to use, so several tests run once per architecture.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace KbdUtil.Tests
{
    public class JobTests
    {
        const string HPOOBE = @"Software\MELLADOR\Pavilion\Keyboard\1.0\HPOOBE";
        /// <summary>
        /// Where the keys land when Arch is AMD64: the 32-bit view under Wow6432Node, as the cycle
        /// and brand tests assert.
        /// </summary>
        const string HPOOBE64 = @"Software\Wow6432Node\MELLADOR\Pavilion\Keyboard\1.0\HPOOBE";
        /// <summary>
        /// Read by /SEARCH from both hives, with the user hive taking precedence once it has a
        /// default scope.
        /// </summary>
        const string SCOPES = @"Software\Microsoft\Internet Explorer\SearchScopes";

        [Fact]
        public void CycleWritesTheValueOr82()
        {
            using (StandInWindows w = new StandInWindows())
            {
                // The value after /CYCLE is written as given. With no value (the second,
                // lower-case run) 82 is written, which also shows that the switch is matched
                // ignoring case.
                w.Run("/CYCLE", "90");
                Assert.Equal("90", w.Get(StandInWindows.HKLM, HPOOBE, "Cycle"));
                w.Run("/cycle");
                Assert.Equal("82", w.Get(StandInWindows.HKLM, HPOOBE, "Cycle"));
            }
            using (StandInWindows w = new StandInWindows { Arch = "AMD64" })
            {
                w.Run("/CYCLE", "90");
                Assert.Equal("90", w.Get(StandInWindows.HKLM, HPOOBE64, "Cycle"));
                // Under AMD64 nothing goes to the plain key, so Get finds no values.xml there and
                // returns null.
                Assert.Null(w.Get(StandInWindows.HKLM, HPOOBE, "Cycle"));
            }
        }

        [Theory]
        [InlineData("x86", HPOOBE)]
        [InlineData("AMD64", HPOOBE64)]
        public void HpClubHandsOnTheCycleAndBrand(string arch, string key)
        {
            using (StandInWindows w = new StandInWindows { Arch = arch, Lang = "en_US.UTF-8" })
            {
                // With no PC_Type or Cycle set yet, both bd and c come out empty at the end of the
                // printed URL.
                Assert.EndsWith("&bd=&c=\n", w.Run("/HPCLUB"));
                w.Set(StandInWindows.HKLM, key, "PC_Type", "desktop");
                w.Run("/CYCLE", "90");
                // locale is the LANG value before the dot, lower-cased, so en_US.UTF-8 gives
                // en_us. bd and c carry the PC_Type and Cycle values from the architecture's key.
                Assert.Equal("launch: http://redirect.vendor.example/svs/rdr?TYPE=4&s=hpclub&tp=keyboard&pf=cndt&locale=en_us&bd=desktop&c=90\n", w.Run("/HPCLUB"));
            }
        }

        /// <summary>
        /// Registers two client scripts under HKLM Software\Clients\&lt;clients&gt;, each with a
        /// shell\open\command of its path plus -arg and its index. Returns their paths at indexes 0
        /// and 1 so a test can check which one ran.
        /// </summary>
        static string[] Clients(StandInWindows w, string clients)
        {
            string[] programs = new string[2];
            for (int i = 0; i < 2; i++)
            {
                programs[i] = w.Program("client" + i + ".exe");
                w.Set(StandInWindows.HKLM, @"Software\Clients\" + clients + @"\client" + i + @"\shell\open\command", "", programs[i] + " -arg " + i);
            }
            return programs;
        }

        [Theory]
        [InlineData("/INTERNET", "StartMenuInternet", 0)]
        [InlineData("/EMAIL", "Mail", 1)]
        public void InternetAndEmailStartTheUsersClient(string job, string clients, int chosen)
        {
            using (StandInWindows w = new StandInWindows())
            {
                string[] programs = Clients(w, clients);
                // The HKCU default value names the user's chosen client subkey; only that client
                // should run, even though both are registered.
                w.Set(StandInWindows.HKCU, @"Software\Clients\" + clients, "", "client" + chosen);
                w.Run(job);
                // The script echoes its arguments and then its working folder, so the record
                // starts with the command's own arguments followed by a space.
                Assert.StartsWith("-arg " + chosen + " ", w.Ran(programs[chosen]));
                // Checked with File.Exists rather than Ran, which would wait about ten seconds for
                // a record that should never appear.
                Assert.False(File.Exists(programs[1 - chosen] + ".ran"));
            }
        }

        [Theory]
        [InlineData("/INTERNET", "StartMenuInternet", 1)]
        [InlineData("/EMAIL", "Mail", 0)]
        public void ClientWithStartMenuCapabilitiesWinsOverTheFirst(string job, string clients, int capable)
        {
            using (StandInWindows w = new StandInWindows())
            {
                string[] programs = Clients(w, clients);
                // No HKCU choice is set; the client with a Capabilities\StartMenu key must win
                // whether it sits at index 0 or 1.
                w.Set(StandInWindows.HKLM, @"Software\Clients\" + clients + @"\client" + capable + @"\Capabilities\StartMenu", "", "");
                w.Run(job);
                Assert.NotNull(w.Ran(programs[capable]));
                Assert.False(File.Exists(programs[1 - capable] + ".ran"));
            }
        }

        [Fact]
        public void InternetAndEmailWithoutClientsStartNothing()
        {
            using (StandInWindows w = new StandInWindows())
            {
                // With no clients registered, both jobs print nothing; concatenating the outputs
                // checks both in one assertion.
                Assert.Equal("", w.Run("/INTERNET") + w.Run("/EMAIL"));
            }
        }

        [Fact]
        public void VistaImStartsMessengerInItsPath()
        {
            using (StandInWindows w = new StandInWindows())
            {
                string messenger = w.Program("MSNMSGR.EXE");
                // The Path value ends with a slash, and the program is expected to start the
                // script there.
                w.Set(StandInWindows.HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\MSNMSGR.EXE", "Path", w.Dir + "/");
                w.Run("/VISTAIM");
                // Equality with w.Dir shows the script ran with no arguments and in that folder;
                // the shell's $PWD has no trailing slash.
                Assert.Equal(w.Dir, w.Ran(messenger));
            }
        }

        [Fact]
        public void VistaImWithoutMessengerOpensTheDownloadPage()
        {
            using (StandInWindows w = new StandInWindows())
            {
                Assert.Equal("launch: http://go.microsoft.com/fwlink/?LinkId=68748\n", w.Run("/VISTAIM"));
                w.Set(StandInWindows.HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\MSNMSGR.EXE", "", "");
                // A key with only an empty default value and no Path counts as missing, so the
                // download page is printed again.
                Assert.Equal("launch: http://go.microsoft.com/fwlink/?LinkId=68748\n", w.Run("/VISTAIM"));
            }
        }

        [Fact]
        public void SearchOpensTheUsersScopeElseTheMachinesWithoutSearchTerms()
        {
            using (StandInWindows w = new StandInWindows())
            {
                w.Set(StandInWindows.HKLM, SCOPES, "DefaultScope", "{Machine}");
                w.Set(StandInWindows.HKLM, SCOPES + @"\{Machine}", "URL", "http://machine.example/?q={searchTerms}");
                // {searchTerms} is replaced by nothing, leaving q= empty.
                Assert.Equal("launch: http://machine.example/?q=\n", w.Run("/SEARCH"));
                w.Set(StandInWindows.HKCU, SCOPES, "DefaultScope", "{User}");
                w.Set(StandInWindows.HKCU, SCOPES + @"\{User}", "URL", "http://user.example/?q={searchTerms}&ie=utf-8");
                // The user scope's own extra parameters survive; only the {searchTerms}
                // placeholder is emptied.
                Assert.Equal("launch: http://user.example/?q=&ie=utf-8\n", w.Run("/SEARCH"));
            }
        }

        [Fact]
        public void KbdStopKillsOnlyKbdExe()
        {
            using (StandInWindows w = new StandInWindows())
            {
                string kbd = Path.Combine(w.Dir, "kbd.exe");
                // A copy of sleep named kbd.exe gives a process with that name, so /KBDSTOP can be
                // seen to end it while a plain sleep keeps running.
                File.Copy("/bin/sleep", kbd);
                Process.Start("chmod", "+x " + kbd).WaitForExit();
                using (Process target = Process.Start(kbd, "60"))
                using (Process other = Process.Start("/bin/sleep", "60"))
                {
                    w.Run("/KBDSTOP");
                    Assert.True(target.WaitForExit(5000));
                    Assert.False(other.HasExited);
                    // Ends the surviving sleep so it does not outlive the test.
                    other.Kill();
                }
            }
        }

        [Theory]
        [InlineData()]
        [InlineData("/UNKNOWN")]
        [InlineData("/IM")]
        public void NoOrUnknownSwitchDoesNothing(params string[] args)
        {
            using (StandInWindows w = new StandInWindows())
            {
                Assert.Equal("", w.Run(args));
                Assert.Equal(0, w.ExitCode);
                // The folder must hold exactly one values.xml after the run; a job that wrote a
                // value to another key would add a second one.
                Assert.Single(Directory.GetFiles(w.Dir, "values.xml", SearchOption.AllDirectories));
            }
        }
    }
}
