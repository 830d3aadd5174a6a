/*
 * Checks command-line parsing by Arguments. Names ignore case, and a value follows = or comes as
 * the next quoted word with its quotes stripped. The value splits at the first =, a repeated
 * switch keeps its first value, and a word without a prefix is dropped.
 */
using Velvotra.Starter;
using Xunit;

namespace Velvotra.Tests.Lower
{
    public class StarterArgumentsTests
    {
        [Fact]
        public void ParsesSwitches()
        {
            var args = new Arguments(new[] { "--exec=\"C:\\Client\\Client.exe\"", "--group", "\"Тест 1\"", "/run", "--a=b=c", "--a=other", "stray" });

            Assert.Equal("C:\\Client\\Client.exe", args["EXEC"]);
            Assert.Equal("Тест 1", args["group"]);
            Assert.True(args.Contains("run"));
            Assert.Equal(string.Empty, args["run"]);
            Assert.Equal("b=c", args["a"]);
            Assert.False(args.Contains("stray"));
            Assert.Null(args["pipeName"]);
        }
    }
}
