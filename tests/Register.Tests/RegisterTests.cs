/*
 * Tests start register.exe under mono as a separate process and check its exit code, standard
 * output and standard error. Run finds the exe next to the test assembly, reads both streams to
 * the end and returns the exit code, which every test expects to be 0.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Register.Tests
{
    /// <summary>
    /// Runs the built register.exe under mono, as its users do.
    /// </summary>
    public class RegisterTests
    {
        private static int Run(string pArguments, out string pOutput, out string pError)
        {
            string lExe = Path.Combine(Path.GetDirectoryName(typeof(RegisterTests).Assembly.Location), "register.exe");
            // The exe path is quoted so that a folder name with spaces stays one argument.
            var lInfo = new ProcessStartInfo("mono", "\"" + lExe + "\" " + pArguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var lProcess = Process.Start(lInfo))
            {
                pOutput = lProcess.StandardOutput.ReadToEnd();
                pError = lProcess.StandardError.ReadToEnd();
                lProcess.WaitForExit();
                return lProcess.ExitCode;
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("/register a.dll b.dll")]
        public void OtherArgumentsPrintTheUsage(string pArguments)
        {
            // An empty argument list and an option followed by two assemblies both fall back to
            // the three usage lines on standard output.
            Assert.Equal(0, Run(pArguments, out string lOutput, out string lError));
            // TrimEnd drops the final line break and the split is on '\n', so the output lines are
            // expected to end in a bare line feed.
            Assert.Equal(new[] { "Usage:", "register.exe /register <assembly>", "register.exe /unregister <assembly>" },
                lOutput.TrimEnd().Split('\n'));
            Assert.Equal("", lError);
        }

        [Theory]
        [InlineData("/register", "Error registering assembly '")]
        [InlineData("/unregister", "Error unregistering assembly '")]
        public void NoAssemblyIsReportedOnStandardError(string pOption, string pMessage)
        {
            // The temporary file holds plain text, so loading it as an assembly fails, yet the
            // exit code is still 0.
            string lPath = Path.GetTempFileName();
            File.WriteAllText(lPath, "no assembly");

            Assert.Equal(0, Run(pOption + " \"" + lPath + "\"", out string lOutput, out string lError));
            var lLines = lError.TrimEnd().Split('\n');
            // The first error line quotes the given path, and a second non-empty line must follow
            // with details.
            Assert.Equal(pMessage + lPath + "'", lLines[0]);
            Assert.True(lLines.Length > 1 && lLines[1].Length > 0);
            Assert.Equal("", lOutput);
            // The file is deleted only when every assertion before it passes.
            File.Delete(lPath);
        }
    }
}
