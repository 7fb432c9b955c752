/*
 * Checks the jobs that take their text from a per-language table chosen by the LANG the program
 * runs with, and the jobs that open the button configuration page. Each test runs KbdUtil in a
 * fresh StandInWindows with Lang set, then reads the written registry values back or inspects the
 * printed launch line. The warning test drives a real dialog on the X display through xdotool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace KbdUtil.Tests
{
    /// <summary>The jobs that read LangCountry.xml or open a button configuration page.</summary>
    public class LangCountryTests
    {
        const string HPOOBE = @"Software\MELLADOR\Pavilion\Keyboard\1.0\HPOOBE";
        /// <summary>
        /// Appended after SOFTWARE\ or SOFTWARE\Wow6432Node\ by the display-name test, depending on
        /// Arch.
        /// </summary>
        const string UNINSTALL = @"Microsoft\Windows\CurrentVersion\Uninstall\KBD";

        /// <summary>
        /// nn_NO maps to NB_NO, and languages with no entry of their own, such as es_MX and de_DE,
        /// fall back to EN_US.
        /// </summary>
        [Theory]
        [InlineData("fr_CA.UTF-8", "FR_CA")]
        [InlineData("zh_CN.UTF-8", "ZH_CN")]
        [InlineData("nn_NO.UTF-8", "NB_NO")]
        [InlineData("es_MX.UTF-8", "EN_US")]
        [InlineData("de_DE.UTF-8", "EN_US")]
        public void LangWritesTheLanguagesLangCountry(string lang, string langCountry)
        {
            using (StandInWindows w = new StandInWindows { Lang = lang })
            {
                w.Run("/LANG");
                Assert.Equal(langCountry, w.Get(StandInWindows.HKLM, HPOOBE, "Lang_Country"));
            }
        }

        [Theory]
        [InlineData("x86", @"SOFTWARE\")]
        [InlineData("AMD64", @"SOFTWARE\Wow6432Node\")]
        public void ArNameWritesTheLanguagesDisplayName(string arch, string view)
        {
            using (StandInWindows w = new StandInWindows { Arch = arch, Lang = "es_ES.UTF-8" })
            {
                w.Run("/ARNAME");
                Assert.Equal("Botones del teclado", w.Get(StandInWindows.HKLM, view + UNINSTALL, "DisplayName"));
            }
        }

        [Theory]
        [InlineData("fr_CA.UTF-8", "Sourdine activée", "Sourdine désactivée")]
        [InlineData("de_DE.UTF-8", "Mute On", "Mute Off")]
        public void MuteWritesTheLanguagesWords(string lang, string on, string off)
        {
            using (StandInWindows w = new StandInWindows { Lang = lang })
            {
                w.Run("/MUTE");
                Assert.Equal(on, w.Get(StandInWindows.HKLM, HPOOBE, "MuteOn"));
                Assert.Equal(off, w.Get(StandInWindows.HKLM, HPOOBE, "MuteOff"));
            }
        }

        /// <summary>
        /// Runs xdotool with the given arguments and returns its trimmed standard output. The
        /// output is read fully before waiting, so a full pipe cannot stall the child.
        /// </summary>
        static string Xdotool(string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void WarningShowsAMessageBoxUntilOk()
        {
            // The dialog needs an X display; without DISPLAY the test fails at once rather than
            // polling.
            Assert.NotNull(Environment.GetEnvironmentVariable("DISPLAY"));
            using (StandInWindows w = new StandInWindows { Lang = "fr_CA.UTF-8" })
            {
                // The run blocks while the message box is open, so it goes on a worker task.
                Task<string> run = Task.Run(() => w.Run("/WARNING"));
                string ok = "";
                // Polls every 100 ms, up to about ten seconds, for a visible window named exactly
                // OK.
                for (int i = 0; i < 100 && ok == ""; i++)
                {
                    Thread.Sleep(100);
                    ok = Xdotool("search --onlyvisible --name ^OK$");
                }
                Assert.NotEqual("", ok);
                // The program must still be waiting while the box is shown.
                Assert.False(run.IsCompleted);
                // xdotool prints one window id per line. Clicking at 5,5 inside the first one
                // should close the box and let the run finish within ten seconds.
                Xdotool("mousemove --window " + ok.Split('\n')[0] + " 5 5 click 1");
                Assert.True(run.Wait(10000));
            }
        }

        [Theory]
        [InlineData("/RECONFIG")]
        [InlineData("/HELP")]
        [InlineData("/REC")]
        public void ButtonConfigurationPageOpensInTheLanguage(string job)
        {
            using (StandInWindows w = new StandInWindows { Lang = "zh_CN.UTF-8" })
            {
                // Stripping the "launch: " prefix leaves the page path, which must be an absolute,
                // existing file in the language's folder.
                string page = w.Run(job).Replace("launch: ", "").Trim();
                Assert.EndsWith("/static/ZH_CN/buttonconfig.htm", page);
                Assert.True(Path.IsPathRooted(page) && File.Exists(page));
            }
        }
    }
}
