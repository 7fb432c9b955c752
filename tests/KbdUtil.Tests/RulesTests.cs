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
    }
}
