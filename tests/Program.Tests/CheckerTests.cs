/*
 * Runs the built Program.dll as a child process against a dtcl executable that answers from a
 * servers file, and checks its exit codes, screen output, command file and log. Each test calls
 * Run, which writes the servers text to test-servers.txt, deletes the previous log, starts dotnet
 * with the given switches and the DTCL_EXE and DTCL_SERVERS variables, then returns the exit code
 * and all of standard output. With puts the four login switches in front of the switches a test
 * adds. The tests share files in the build folder, so they must run one at a time.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

// the checker writes its command file and its log in its own folder: one run at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DoubleTake.Tests
{
    public class CheckerTests
    {
        /// <summary>
        /// The build output folder, where Program.dll, the dtcl executable, the log and the command
        /// file all sit.
        /// </summary>
        static readonly string sDir = System.AppContext.BaseDirectory;
        /// <summary>
        /// Deleted before each run, so a test reads only the log of its own run.
        /// </summary>
        static readonly string sLogFile = Path.Combine(sDir, "Program.dll.txt");

        // one healthy connection (states in other cases) and one that is not
        const string sServers = "server,127.0.0.1,srcpwd\nserver,127.0.0.2,tgtpwd\n" +
            "conid,5,127.0.0.1,127.0.0.2,IDLE,started,REPLICATING,ok\n" +
            "conid,7,127.0.0.1,127.0.0.2,Paused,Stopped,Stopped,Error\n";
        /// <summary>
        /// These match the two server records; a wrong password makes the dtcl login fail and print
        /// "Login to &lt;ip&gt; failed".
        /// </summary>
        static readonly string[] sLogins = { "/src_ip:127.0.0.1", "/src_pwd:srcpwd", "/tgt_ip:127.0.0.2", "/tgt_pwd:tgtpwd" };

        // runs the built checker against the stand-in, returns exit code and standard output
        static (int iExit, string sOut) Run(string[] args, string servers = sServers, string dtclExe = null)
        {
            string sServersFile = Path.Combine(sDir, "test-servers.txt");
            File.WriteAllText(sServersFile, servers);
            File.Delete(sLogFile);
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardInput = true, WorkingDirectory = Path.GetTempPath() };
            psi.ArgumentList.Add(Path.Combine(sDir, "Program.dll"));
            foreach (string s in args)
                psi.ArgumentList.Add(s);
            // A null dtclExe selects the dtcl built beside the tests; MissingDtclFails77 passes a
            // path that does not exist.
            psi.Environment["DTCL_EXE"] = dtclExe ?? Path.Combine(sDir, "dtcl");
            psi.Environment["DTCL_SERVERS"] = sServersFile;
            using var proc = Process.Start(psi);
            // If the checker reads input, it gets end of input at once instead of waiting on the
            // console.
            proc.StandardInput.Close();
            // Reading to the end before WaitForExit keeps a full output pipe from blocking the
            // child forever.
            string sOut = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            return (proc.ExitCode, sOut);
        }

        /// <summary>
        /// For example, With("/fun:m") gives five arguments, with the logins first.
        /// </summary>
        static string[] With(params string[] args) => [.. sLogins, .. args];

        [Fact]
        public void UsageWithoutParametersOrWithQuestionMark()
        {
            // There are two cases: no arguments, and an argument containing "/?". Both must print
            // the help and exit with 0.
            foreach (string[] args in new[] { new string[0], new[] { "/src_ip:1/?" } })
            {
                var (iExit, sOut) = Run(args);
                Assert.Equal(0, iExit);
                Assert.Contains(" /fun:s Used to check status of target ip", sOut);
            }
        }

        [Fact]
        public void MissingDtclFails77()
        {
            var (iExit, sOut) = Run(sLogins, dtclExe: Path.Combine(sDir, "no-such-dtcl"));
            Assert.Equal(77, iExit);
            Assert.Contains("FAIL", sOut);
            Assert.Contains("could not find", sOut);
        }

        [Fact]
        public void MissingParameterFails66WithoutPasswords()
        {
            // tgt_pwd is left out. The output shows password lengths only: "srcpwd" has 6
            // characters and the missing one has 0.
            var (iExit, sOut) = Run(new[] { "/src_ip:127.0.0.1", "/src_pwd:srcpwd", "/tgt_ip:127.0.0.2" });
            Assert.Equal(66, iExit);
            Assert.Contains("FAIL Cannot continue check parameters please.", sOut);
            Assert.Contains("Src Pwd:\t6 characters", sOut);
            Assert.Contains("Tgt Pwd:\t 0 characters", sOut);
            Assert.DoesNotContain("srcpwd", sOut);
        }

        [Fact]
        public void ConnectionsListedOrWrongLoginFails88()
        {
            Assert.Contains("Created ConnectionList = 5,7\r\n", Run(sLogins).sOut);
            // With the wrong source password, login fails and no connections are found, and the
            // command file is still left empty.
            var (iExit, sOut) = Run(new[] { "/src_ip:127.0.0.1", "/src_pwd:wrong", "/tgt_ip:127.0.0.2", "/tgt_pwd:tgtpwd" });
            Assert.Equal(88, iExit);
            Assert.Contains("FAIL no connections found", sOut);
            Assert.Equal("", File.ReadAllText(Path.Combine(sDir, "dtcl-cmd.file")).Trim());
        }

        [Theory]
        [InlineData("/fun:m", "Mirror")]
        [InlineData("/fun:t", "Transmit")]
        [InlineData("/fun:r", "Replicate")]
        public void ConnectionCheckPassesGoodAndFailsBad(string sFun, string sName)
        {
            // Connection 5's states count as good and connection 7's as bad; a single bad result
            // makes the whole status FAIL.
            string sOut = Run(With(sFun)).sOut;
            Assert.Contains("SUCCESS " + sName + " results are OKAY for conn#5", sOut);
            Assert.Contains("FAIL " + sName + " results are BAD for conn#7", sOut);
            Assert.StartsWith("RBA START STATUS:\r\n\r\nFAIL", sOut);
        }

        [Fact]
        public void TargetStatusNeedsOkAtRowEnd()
        {
            string sOut = Run(With("/fun:s")).sOut;
            Assert.Contains("SUCCESS [OK] 5 127.0.0.1 127.0.0.2 ok", sOut);
            Assert.Contains("FAIL no [OK] 7 127.0.0.1 127.0.0.2 Error", sOut);
            // no connections to this target: no header in the output, so the check fails
            sOut = Run(With("/fun:s"), sServers.Replace("127.0.0.1,127.0.0.2,", "127.0.0.1,127.0.0.3,")).sOut;
            Assert.Contains("RBA START STATUS:\r\n\r\nFAIL", sOut);
        }

        [Fact]
        public void HealthyRunReportsSuccessAndLogsWithoutPasswords()
        {
            // Connection 7 now has healthy values whose case differs from connection 5's, and the
            // run still expects Success.
            string sHealthy = sServers.Replace("Paused,Stopped,Stopped,Error", "Idle,Started,Ready,OK");
            var (iExit, sOut) = Run(With("/fun:m", "/fun:t", "/fun:r", "/fun:s"), sHealthy);
            Assert.Equal(0, iExit);
            Assert.StartsWith("RBA START STATUS:\r\n\r\nSuccess", sOut);
            Assert.Contains("Confirmed that Command File was overwritten", sOut);
            // The log holds the screen report and the raw dtcl replies, but neither password.
            string sLog = File.ReadAllText(sLogFile);
            Assert.Contains("***SCREEN REPORT START***\r\nRBA START STATUS:\r\n\r\nSuccess", sLog);
            Assert.Contains("***DETAILED OUTPUT START****", sLog);
            Assert.Contains("Replication status is Ready", sLog);
            Assert.DoesNotContain("srcpwd", sLog);
            Assert.DoesNotContain("tgtpwd", sLog);
            // The command file held login statements with passwords, and after the run it is
            // empty.
            Assert.Equal("", File.ReadAllText(Path.Combine(sDir, "dtcl-cmd.file")).Trim());
        }
    }
}
