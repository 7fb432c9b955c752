/*
 * Tests either set the Windows field to a semicolon-separated list of window titles, which Run
 * passes on as STANDIN_WINDOWS, or register scripts under App Paths. They then check the printed
 * window calls or which script ran. Arch decides whether the Wow6432Node view or the plain
 * Software view is searched for the recorder.
 */
using System.IO;
using Xunit;

namespace KbdUtil.Tests
{
    /// <summary>The jobs that reach the kernel32 and user32 stand-ins.</summary>
    public class StandInJobTests
    {
        /// <summary>
        /// Joined after Software\ or Software\Wow6432Node\ to form an App Paths key.
        /// </summary>
        const string APPPATHS = @"Microsoft\Windows\CurrentVersion\App Paths\";

        [Fact]
        public void MaxAndMinShowTheMediaCenterWindow()
        {
            using (StandInWindows w = new StandInWindows { Windows = "Other;eHome Render Window" })
            {
                // Each switch prints one window call carrying the window title and the show code
                // the program uses for it.
                Assert.Equal("ShowWindow \"eHome Render Window\" 3\n", w.Run("/MAX"));
                Assert.Equal("ShowWindow \"eHome Render Window\" 6\n", w.Run("/MIN"));
                w.Windows = "Other";
                // Once that window is no longer listed, neither switch prints any call.
                Assert.Equal("", w.Run("/MAX") + w.Run("/MIN"));
            }
        }

        [Fact]
        public void MceSendsNavigateToTheTrayApplet()
        {
            using (StandInWindows w = new StandInWindows { Windows = "Media Center Tray Applet" })
            {
                // The call names the target window, the message name and two numeric arguments, as
                // printed.
                Assert.Equal("SendMessage \"Media Center Tray Applet\" \"Media Center Navigate To Page\" 0 1\n", w.Run("/MCE"));
            }
        }

        [Theory]
        [InlineData("AMD64", @"Software\Wow6432Node\", @"Software\")]
        [InlineData("x86", @"Software\", @"Software\Wow6432Node\")]
        public void RecStartsTheRecorderOfTheProcessorsView(string arch, string view, string otherView)
        {
            using (StandInWindows w = new StandInWindows { Arch = arch })
            {
                string recorder = w.Program("recorder");
                string other = w.Program("other");
                w.Set(StandInWindows.HKLM, view + APPPATHS + "Roxio_Central33.exe", "", recorder);
                w.Set(StandInWindows.HKLM, otherView + APPPATHS + "Roxio_Central33.exe", "", other);
                w.Run("/REC");
                Assert.NotNull(w.Ran(recorder));
                Assert.False(File.Exists(other + ".ran"));
            }
        }

        [Fact]
        public void RecStartsPowerStarterWithoutTheFirstRecorder()
        {
            using (StandInWindows w = new StandInWindows())
            {
                string recorder = w.Program("recorder");
                // With only the second App Paths entry present, the program falls back to it.
                w.Set(StandInWindows.HKLM, @"Software\" + APPPATHS + "PowerStarter", "", recorder);
                w.Run("/REC");
                Assert.NotNull(w.Ran(recorder));
                // Deletes the record so the next Ran sees only the second run.
                File.Delete(recorder + ".ran");
                // A recorder key with a Path but no default command still leads to the fallback
                // entry.
                w.Set(StandInWindows.HKLM, @"Software\" + APPPATHS + "Roxio_Central33.exe", "Path", w.Dir);
                w.Run("/REC");
                Assert.NotNull(w.Ran(recorder));
            }
        }

        [Theory]
        [InlineData("fr_CA.UTF-8", "fr_ca")]
        [InlineData("en_US.UTF-8", "en_us")]
        public void HpClubHandsOnTheUsersLocale(string lang, string locale)
        {
            using (StandInWindows w = new StandInWindows { Lang = lang })
            {
                // The locale is the LANG value before the dot, lower-cased.
                Assert.Contains("&locale=" + locale + "&", w.Run("/HPCLUB"));
            }
        }
    }
}
