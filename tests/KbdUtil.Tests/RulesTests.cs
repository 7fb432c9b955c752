/*
 * Tests parsing pieces of the program directly, without starting a process. CmdParams reads the
 * first argument as a switch, HelperFunc.ProcessCommand splits a command line into path and
 * arguments, and SimpleXmlParser looks up per-language text in the XML file found beside the test
 * assembly.
 */
using System;
using System.IO;
using Xunit;

namespace KbdUtil.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData("/cycle", ParamsTypeCode.CYCLE, true)]
        [InlineData("/Warning", ParamsTypeCode.ARWARNING, true)]
        [InlineData("/WARN", ParamsTypeCode.UNKNOWN, false)]
        public void CmdParamsMatchTheFirstArgumentIgnoringCase(string arg, ParamsTypeCode type, bool valid)
        {
            CmdParams p = new CmdParams(new[] { arg, "/MAX" });
            Assert.Equal(valid, p.IsCmdParamsValide());
            Assert.Equal(type, p.ParamType);
        }

        [Theory]
        [InlineData("/usr/bin/browser.exe -new", "/usr/bin/browser.exe")]
        [InlineData("\"C:\\a b\\mail.exe\" -new", "\"C:\\a b\\mail.exe\"")]
        public void ProcessCommandSplitsPathFromArguments(string command, string expectedPath)
        {
            string path, args;
            new HelperFunc().ProcessCommand(command, out path, out args);
            Assert.Equal(expectedPath, path);
            Assert.Equal(" -new", args);
        }
    
        [Fact]
        public void XmlLookupMatchesTheLanguageIgnoringCase()
        {
            SimpleXmlParser parser = new SimpleXmlParser(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, COMMON.XMLFILE));
            Assert.StartsWith("La suppression", parser.NavigateLangCountry(COMMON.LANGXPATH, "fr_ca", COMMON.WARNINGNODE));
            // A bare language code with no country part finds nothing and gives an empty string.
            Assert.Equal("", parser.NavigateLangCountry(COMMON.LANGXPATH, "DE", COMMON.WARNINGNODE));
        }

        [Fact]
        public void XmlLookupOnAMissingFileGivesEnUsOrNothing()
        {
            SimpleXmlParser parser = new SimpleXmlParser("missing.xml");
            // With no file, the language-country node falls back to EN_US while other nodes give
            // an empty string.
            Assert.Equal("EN_US", parser.NavigateLangCountry(COMMON.LANGXPATH, "FR_CA", COMMON.LANGCOUNTRYNODE));
            Assert.Equal("", parser.NavigateLangCountry(COMMON.LANGXPATH, "FR_CA", COMMON.MUTEONNODE));
        }
    }
}
