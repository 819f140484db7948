/*
 * Runs health checks on replication connections by driving the dtcl.exe command-line tool and
 * turning its text output into a pass/fail report. Main first checks that the tool exists and that
 * source and target addresses and passwords were given. It then writes login commands plus one
 * query into a shared command file beside the executable, runs the tool on that file and parses
 * connection ids from the output. For each id it runs the mirror, transmit and replicate checks
 * chosen by /fun flags, then an optional target status check, rewriting the same command file
 * before each run and blanking it afterwards. The report, framed by START/END markers, goes to the
 * console and is appended with the tool's detailed output to a log file.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace DoubleTake
{
    /// <summary>
    /// All members are static; dtcExeNeeded is read both by Main and by runDoubleTakeCmd, so every
    /// tool run uses the executable that Main checked for.
    /// </summary>
    class Program
    {
        // dtcl.exe is found here, or where the environment variable DTCL_EXE points
        static string dtcExeNeeded = Environment.GetEnvironmentVariable("DTCL_EXE") ?? @"C:\Program Files\Double-Take Software\Double-Take\dtcl.exe";

        static void Main(string[] args)
        {
            // Element 0 of the command line is this program's own path, so the log sits next to it
            // with ".txt" appended, e.g. "checker.exe" gives "checker.exe.txt".
            string cmdNameAndFullPath = Environment.GetCommandLineArgs()[0];
            string sSaveToLogFullPath = cmdNameAndFullPath + ".txt";
            string sOutputToMail;
            // cr joins every report line, and tool output is later split on the same "\r\n"
            // sequence.
            string cr = "\r\n";
            string qt="\"";
            //add some error handling vars
            string sCannotCont = "CANNOT-CONTINUE";
            string sFailNoExe = "FAIL COULD-NOT-FIND-EXE ";
            //
            string dtcExeOnly = "dtcl.exe";

            string sSrcIp = "";
            string sSrcPwd = "";
            string sTgtIp = "";
            string sTgtPwd = "";
            //screen reporting prep-related variables
            String success_status = @"RBA START STATUS:" + cr + cr + "Success" + cr + cr + "RBA END STATUS:";
            String fail_status = @"RBA START STATUS:" + cr + cr + "FAIL" + cr + cr + "RBA END STATUS:";
            String beginDescription = @"RBA START DATA:";
            String endDescription = @"RBA END DATA:";

            //
            char[] charSeparators = new char[] { ',' };
            // Built up as a comma-separated list of connection ids taken from the conid list
            // output.
            String sTargetConnIDs = "";
            String sTmpName;
            bool bProcessNextLine;
            //string command variables
            string sCommandsForLogging, sCommandsForDoubleTakeToRun;

            // The #...# placeholders are swapped for real values with String.Replace just before
            // the command is written to the command file.
            string sCMDConnList = "conid list #srcIp#;";
            string sReplicateStatusCommand = "status replicate #connID#;";
            // A comma-separated list of accepted phrases that checkCmdOutput splits on ',', so no
            // single phrase may itself contain a comma.
            string sReplicateStatusGoodResults = "Replication status is Replicating,Replication status is Ready";

            // Each bXxxCheck starts true and only becomes false when a requested check fails, so a
            // check that was never requested counts as passed in the final verdict; the bRunXxx
            // flags come from the /fun switches.
            bool bReplicateCheck = true;
            bool bRunReplicationChecks = false;
            string sMirrorStatusCommand = @"status mirror #connID#;";
            // Some phrases end in a space, and that space is part of the text that must appear in
            // the output for a match.
            string sMirrorStatusGoodResults = "Replication status is Replicating,Mirror status is Idle,Mirror status is Restoring ,Mirror status is Verifying ,Mirror status is Calculating,Mirror status is Removing Orphans,Mirror status is Archiving ,Mirror status is Recalling,Mirror status is Previewing";
            bool bMirrorCheck = true;
            bool bRunMirrorChecks = false;

            string sTransmitStatusCommand = @"status transmit #connID#;";
            string sTransmitStatusGoodResults = "Transmission status is Started";
            bool bTransmitCheck = true;
            bool bRunTransmitChecks = false;


            string sTargetStatusCommand = @"status target #tgtIP#;";
            bool bTargetStatusCheck = true;
            bool bRunTargetStatusChecks = false;

            //misc
            sCommandsForLogging = "NULL";
            // sTmp accumulates the short screen report, while sCommandsForLogging gathers the raw
            // tool output for the detailed log section.
            string sTmp = "NULL";
            Boolean bRemoveCmdOut;


            //start-see if dtcl.exe exists if not - exit
            if (File.Exists(dtcExeNeeded))
            {
                //write logging info to console and file
                sTmp = "Found " + dtcExeOnly + cr;
                // Only the log is written here; the "Found" text stays in sTmp and appears in the
                // final screen report.
                WriteToLog(sSaveToLogFullPath, cmdNameAndFullPath + " started. Found " + dtcExeOnly + cr + @"---------------------------------------------------------" + cr + @"---------------------------------------------------------");
            }
            else
            {
                WriteToLog(sSaveToLogFullPath, @"Cannot continue, could not find " + dtcExeNeeded + " exiting");
                Console.WriteLine(fail_status);
                Console.WriteLine(beginDescription);
                Console.WriteLine("Cannot continue, could not find " + dtcExeNeeded + " exiting");
                Console.WriteLine(endDescription);
                if (Debugger.IsAttached)  Console.ReadLine();
                // Exit code 77 is used for a missing executable and also when the command file
                // cannot be written.
                Environment.Exit(77);
            }
            //end-see if dtcl.exe exists if not - exit

            //start-see if command line parameters passed if not - exit
            if (args.Length == 0)
            {
                // With no arguments at all the usage text is printed under the FAIL header, yet
                // the process exits with code 0.
                WriteToLog(sSaveToLogFullPath, @"No parameters provided, exiting");
                Console.WriteLine(fail_status);
                Console.WriteLine(beginDescription);
                Console.WriteLine(" /src_ip: Used to designate source servers' NAT e.g. /src_ip:10.3.130.5");
                Console.WriteLine(" /src_pwd: Used to designate source servers' rack pwd /src_pwd:examplepwd");
                Console.WriteLine(" /tgt_ip: Used to designate target servers' NAT e.g. /tgt_ip:10.3.130.5");
                Console.WriteLine(" /tgt_pwd: Used to designate target servers' rack pwd /tgt_pwd:examplepwd");
                Console.WriteLine(" /fun:m Used to check mirroring");
                Console.WriteLine(" /fun:t Used to check transmit");
                Console.WriteLine(" /fun:r Used to check replicate");
                Console.WriteLine(" /fun:s Used to check status of target ip");
                Console.WriteLine(endDescription);
                if (Debugger.IsAttached)  Console.ReadLine();
                Environment.Exit(0);
            }
            // Every argument is tested against every switch independently, and a repeated switch
            // overwrites the earlier value; Replace strips the prefix, so "/src_pwd:abc" yields
            // "abc".
            foreach (string s in args)
            {
                // "/?" anywhere in any argument prints usage and exits 0 at once, whatever other
                // arguments were given.
                if (s.Contains(@"/?"))
                {
                    //write logging info to console
                    Console.WriteLine(fail_status);
                    Console.WriteLine(beginDescription);
                    Console.WriteLine(" /src_ip: Used to designate source servers' NAT e.g. /src_ip:10.3.130.5");
                    Console.WriteLine(" /src_pwd: Used to designate source servers' rack pwd /src_pwd:examplepwd");
                    Console.WriteLine(" /tgt_ip: Used to designate target servers' NAT e.g. /tgt_ip:10.3.130.5");
                    Console.WriteLine(" /tgt_pwd: Used to designate target servers' rack pwd /tgt_pwd:examplepwd");
                    Console.WriteLine(" /fun:m Used to check mirroring");
                    Console.WriteLine(" /fun:t Used to check transmit");
                    Console.WriteLine(" /fun:r Used to check replicate");
                    Console.WriteLine(" /fun:s Used to check status of target ip");
                    Console.WriteLine(endDescription);
                    if (Debugger.IsAttached)  Console.ReadLine();
                    Environment.Exit(0);
                }
                if (s.Contains(@"/src_ip:"))
                { 
                    sSrcIp = s.Replace("/src_ip:", "");
                }
                if (s.Contains(@"/src_pwd:"))
                {
                    sSrcPwd = s.Replace("/src_pwd:", "");
                }
                if (s.Contains(@"/tgt_ip:"))
                {
                    sTgtIp = s.Replace("/tgt_ip:", "");
                }
                if (s.Contains(@"/tgt_pwd:"))
                {
                    sTgtPwd = s.Replace("/tgt_pwd:", "");
                }
                if (s.Contains(@"/fun:m"))
                {
                    bRunMirrorChecks = true;
                }
                if (s.Contains(@"/fun:r"))
                {
                    bRunReplicationChecks = true;
                }
                if (s.Contains(@"/fun:t"))
                {
                    bRunTransmitChecks = true;
                }
                if (s.Contains(@"/fun:s"))
                {
                    bRunTargetStatusChecks = true;
                }
            }
            //end-see if command line parameters passed if not - exit
            //start-see if all 4 parameters provided if not - exit

            if ((sSrcIp.Length > 0) && (sSrcPwd.Length > 0) && (sTgtIp.Length > 0) && (sTgtPwd.Length > 0))
            {
                //detailed logging
                sCommandsForLogging = @"SUCCESS parameters passed found target/source IP & Rack PWD" + cr;
                sCommandsForLogging = sCommandsForLogging + @"Src Ip:	" + sSrcIp + cr;
                // Passwords are logged only as their character counts, never as their text.
                sCommandsForLogging = sCommandsForLogging + @"Src Pwd:	" + sSrcPwd.Length + " characters" + cr;
                sCommandsForLogging = sCommandsForLogging + @"Tgt Ip:	 " + sTgtIp + cr;
                sCommandsForLogging = sCommandsForLogging + @"Tgt Pwd:	 " + sTgtPwd.Length + " characters" + cr;
            }
            else
            {
                //write logging info to console
                Console.WriteLine(fail_status);
                Console.WriteLine(beginDescription);
                Console.WriteLine("FAIL Cannot continue check parameters please.");
                Console.WriteLine(@"Src Ip:	" + sSrcIp);
                Console.WriteLine(@"Src Pwd:	" + sSrcPwd.Length + " characters");
                Console.WriteLine(@"Tgt Ip:	 " + sTgtIp);
                Console.WriteLine(@"Tgt Pwd:	 " + sTgtPwd.Length + " characters");
                Console.WriteLine(endDescription);
                if (Debugger.IsAttached)  Console.ReadLine();
                // Exit code 66 means at least one of the four required values was empty; the
                // console shows which by printing each IP and each password length.
                Environment.Exit(66);
            }
            //end-see if all 4 parameters provided if not - exit

            //start-prepare -login variables for use later
            sCommandsForDoubleTakeToRun = @"login " + qt + sTgtIp + qt + " rack " + qt + sTgtPwd + qt + ";" + cr + "target " + qt + sTgtIp + qt + ";" + cr +
                           @"login " + qt + sSrcIp + qt + " rack " + qt + sSrcPwd + qt + ";" + cr + "source " + qt + sSrcIp + qt + ";" + cr;

            //end-prepare -login variables for use later
            // first we need to run the ConList command to get the list of connections
            // but we need to write a file to do this since we need to login
            // a file dtcl-cmd.file will be used
            try
            {
                // The command file lives in the application's base directory, which runCmd also
                // sets as the tool's working directory, so the relative "-f dtcl-cmd.file"
                // argument reaches this same file. StreamWriter replaces any earlier contents.
                TextWriter tw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "dtcl-cmd.file");
                // write a line of text to the file
                tw.WriteLine(sCommandsForDoubleTakeToRun);
                // The file holds the target login and selection, the source login and selection,
                // then the conid list query for the quoted source IP.
                tw.WriteLine(sCMDConnList.Replace("#srcIp#", qt + sSrcIp + qt));
                // close the stream
                tw.Close();
            }
            catch (Exception e)
            {
                WriteToLog(sSaveToLogFullPath, "exception " + e + "Exiting.");
                Console.WriteLine(fail_status);
                Console.WriteLine(beginDescription);
                Console.WriteLine("{0} Exception caught.", e);
                Console.WriteLine("FAIL could not create cmd file");
                Console.WriteLine(endDescription);
                Environment.Exit(77);
            }

            sTmp = sTmp + @"Built cmd file, about to run it.";
            // This first run only lists connections; every later check reuses the login lines but
            // writes a different query.
            String runDtcCmdResults = runCmd(dtcExeNeeded, @" -f dtcl-cmd.file");
            sCommandsForLogging = sCommandsForLogging + @"Output from first cmd file(to get connections (below):" + cr + runDtcCmdResults + cr;

            // need to parse output of ConList
            // looking for key word conid
            if (runDtcCmdResults.ToLower().Contains("conid"))
            { }
            else
            {
                // clear the login lines from the command file before exiting
                RemoveCmdFile();
                // Reached when the output has no "conid" text, compared case-insensitively; the
                // command file is blanked first, then the process exits with code 88.
                WriteToLog(sSaveToLogFullPath, sCommandsForLogging);
                WriteToLog(sSaveToLogFullPath, "FAIL no connections found after command file was run. Exiting");
                Console.WriteLine(fail_status);
                Console.WriteLine(beginDescription);
                Console.WriteLine(cr + "FAIL no connections found after command file was run.");
                Console.WriteLine("---Connections on the server may be paused.");
                Console.WriteLine("---There maybe logon or other issues.");
                Console.WriteLine("---Exiting.");
                Console.WriteLine(endDescription);
                Environment.Exit(88);
            }
            // parse for connection ids and build a csv list
            String[] sOut;
            String strTmp;
            // Every line after the first line containing "conid" is treated as one connection row,
            // and each row contributes its first space-separated token.
            sOut = runDtcCmdResults.Split(new[] { "\r\n" }, StringSplitOptions.None);
            bProcessNextLine = false;
            foreach (string s in sOut)
            {
                if (bProcessNextLine == true)
                {
                    // we need to strip spaces, and tabs --- re-build the string
                    strTmp = s.Trim();
                    // A leading comma is added for every row, blank rows included, which the
                    // trimming below has to undo.
                    sTargetConnIDs = sTargetConnIDs + "," + strTmp.Split(' ')[0];
                }
                else
                {
                    if (s.ToLower().Contains("conid"))
                        bProcessNextLine = true;
                }   
            }
            // strip off comma before, if a line followed the header
            if (sTargetConnIDs.Length > 0)
                sTargetConnIDs = sTargetConnIDs.Substring(1, sTargetConnIDs.Length - 1);
            // Trace: rows "1 a b", "2 c d" and a final empty line give ",1,2,"; Substring(1) makes
            // "1,2," and TrimEnd gives "1,2".
            sTargetConnIDs = sTargetConnIDs.TrimEnd(',');
            //screen reporting
            sTmp = sTmp + @"Created ConnectionList = " + sTargetConnIDs + cr;
            sCommandsForLogging = sCommandsForLogging + @"Created ConnectionList = " + sTargetConnIDs + cr;

            String[] sConnectionListTokenized;
            // If no ids were found, Split on an empty string returns one empty entry, so the loop
            // below still runs once with an empty id.
            sConnectionListTokenized = sTargetConnIDs.Split(charSeparators);
            foreach (string sTmpConnection in sConnectionListTokenized)
            {
                sCommandsForLogging = sCommandsForLogging + "********************************" + cr + "Processing Connection# " + sTmpConnection + cr;

                if (bRunMirrorChecks)
                { 
                    // runDoubleTakeCmd rewrites the command file with the login lines plus this
                    // single status query and runs it; the file is blanked again right after the
                    // result is judged.
                    runDtcCmdResults = runDoubleTakeCmd(sMirrorStatusCommand.Replace("#connID#", sTmpConnection), sCommandsForDoubleTakeToRun);
                    sCommandsForLogging = sCommandsForLogging + runDtcCmdResults + cr;
                // Passes if the output contains any accepted phrase, compared case-insensitively.
                if (checkCmdOutput(sMirrorStatusGoodResults,runDtcCmdResults))
                {
                    sTmp = sTmp + "SUCCESS Mirror results are OKAY for conn#" + sTmpConnection + cr;
                }
                else
	            {
                    // A single failing connection marks the whole run as failed, but the loop
                    // still goes on to check the remaining connections.
                    bMirrorCheck = false;
                    sTmp = sTmp + "FAIL Mirror results are BAD for conn#" + sTmpConnection + cr;
	            }
                // Blanking after every run means the passwords in the login lines sit in the file
                // only while the tool is running.
                if (RemoveCmdFile())
                    sTmp = sTmp + "Command File was overwritten" + cr;
                else
                    sTmp = sTmp + "FAIL Command File was NOT overwritten, ***log into server and overwrite C:\\Program Files\\Double-Take Software\\Double-Take\\dtcl-cmd.file***" + cr;
            }

            if (bRunTransmitChecks)
            { 
                // Same rewrite, run, judge and blank sequence as the mirror check, using the
                // transmit query.
                runDtcCmdResults = runDoubleTakeCmd(sTransmitStatusCommand.Replace("#connID#", sTmpConnection), sCommandsForDoubleTakeToRun);
                sCommandsForLogging = sCommandsForLogging + runDtcCmdResults + cr;
                if (checkCmdOutput(sTransmitStatusGoodResults,runDtcCmdResults))
                {
                    sTmp = sTmp + "SUCCESS Transmit results are OKAY for conn#" + sTmpConnection + cr;
                }
                else
	            {
                    bTransmitCheck = false;
                    sTmp = sTmp + "FAIL Transmit results are BAD for conn#" + sTmpConnection + cr;
	            }
                if (RemoveCmdFile())
                    sTmp = sTmp + "Command File was overwritten" + cr;
                else
                    sTmp = sTmp + "FAIL Command File was NOT overwritten, ***log into server and overwrite C:\\Program Files\\Double-Take Software\\Double-Take\\dtcl-cmd.file***" + cr;
            }

            if (bRunReplicationChecks)
            {
                // Same sequence again with the replicate query and its accepted phrases.
                runDtcCmdResults = runDoubleTakeCmd(sReplicateStatusCommand.Replace("#connID#", sTmpConnection), sCommandsForDoubleTakeToRun);
                sCommandsForLogging = sCommandsForLogging + runDtcCmdResults + cr;
                if (checkCmdOutput(sReplicateStatusGoodResults,runDtcCmdResults))
                {
                    sTmp = sTmp + "SUCCESS Replicate results are OKAY for conn#" + sTmpConnection + cr;
                }
                else
	            {
                    bReplicateCheck = false;
                    sTmp = sTmp + "FAIL Replicate results are BAD for conn#" + sTmpConnection + cr;
	            }
                if (RemoveCmdFile())
                    sTmp = sTmp + "Command File was overwritten" + cr;
                else
                    sTmp = sTmp + "FAIL Command File was NOT overwritten, ***log into server and overwrite C:\\Program Files\\Double-Take Software\\Double-Take\\dtcl-cmd.file***" + cr;
            }
            }// end foreach connection id

            // Runs once, outside the per-connection loop, because the query is keyed on the target
            // IP rather than on a connection id.
            if (bRunTargetStatusChecks)
            {
                // need to re-write the command file as it may have been updated to logout or dis-connect from source to report status on target ip
                try
                {
                    // The file is written fresh with the login lines, since earlier steps left it
                    // blanked; unlike the source IP, the target IP goes into the query without
                    // quotes.
                    TextWriter tw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "dtcl-cmd.file");
                    // write a line of text to the file
                    tw.WriteLine(sCommandsForDoubleTakeToRun);
                    // on new format only -based of tgt
                    tw.WriteLine(sTargetStatusCommand.Replace("#tgtIP#", sTgtIp));
                    // close the stream
                    tw.Close();
                    // The file is blanked straight after this run, before its output is parsed.
                    runDtcCmdResults = runCmd(dtcExeNeeded, @" -f dtcl-cmd.file");
                    if (RemoveCmdFile())
                        sTmp = sTmp + "Command File was overwritten" + cr;
                    else
                        sTmp = sTmp + "FAIL Command File was NOT overwritten, ***log into server and overwrite C:\\Program Files\\Double-Take Software\\Double-Take\\dtcl-cmd.file***" + cr;
                    //update log output
                    sCommandsForLogging = sCommandsForLogging + cr + "Output from processing status check on target IP:" + cr + runDtcCmdResults;
                }
                catch (Exception e)
                {
                    //dump whole result
                    WriteToLog(sSaveToLogFullPath, sTmp);
                    // If writing or running throws, everything gathered so far is logged and
                    // shown, and the process exits with code 88.
                    WriteToLog(sSaveToLogFullPath, sCommandsForLogging);
                    WriteToLog(sSaveToLogFullPath, "FAIL exception writing to file for CheckStatusTarget" + e);

                    Console.WriteLine(fail_status);
                    Console.WriteLine(beginDescription);
                    Console.WriteLine(sTmp);
                    Console.WriteLine("{0} Exception caught.", e);
                    Console.WriteLine(endDescription);
                    Environment.Exit(88);
                }
                // The same "conid" header rule as the connection list decides whether there are
                // rows to judge.
                if (runDtcCmdResults.ToLower().Contains("conid"))
                {
                    sTmp = sTmp + "Results of status check on tgt ip:" + cr;
                    // This line also puts a line break in front of the whole detailed log
                    // collected so far.
                    sCommandsForLogging = cr + sCommandsForLogging + "Results of status check on tgt ip:" + cr;
                    String[] sStatusCheckResult;
                    sStatusCheckResult = runDtcCmdResults.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    bProcessNextLine = false;
                    foreach (string s in sStatusCheckResult)
                    {
                        if (bProcessNextLine == true)
                        {
                            // only run if no blank
                            if (s.Length != 0)
                            {
                                // Reassigning the array variable does not disturb the foreach,
                                // which keeps walking the array it started with.
                                sStatusCheckResult = s.Split(' ');
                                // The last space-separated token decides the row, compared
                                // case-insensitively: "1 host OK" ends in "OK" and passes, and any
                                // other ending fails the check.
                                sTmpName = sStatusCheckResult[sStatusCheckResult.Length - 1];
                                if (sTmpName.ToLower() == @"ok")
                                {
                                    sTmp = sTmp + "SUCCESS [OK] " + s + cr;
                                    sCommandsForLogging = sCommandsForLogging + "SUCCESS [OK] " + s + cr;
                                }
                                else
                                {
                                    bTargetStatusCheck = false;
                                    sTmp = sTmp + "FAIL no [OK] " + s + cr;
                                    sCommandsForLogging = sCommandsForLogging + "FAIL no [OK] " + s + cr;
                                } //end else
                            }
                        }
                        else
                        {
                            if (s.ToLower().Contains("conid"))
                                bProcessNextLine = true;
                        }
                    }
                }
                else
                {
                    // This is written straight to the console and is not added to the report text,
                    // but the check counts as failed.
                    bTargetStatusCheck = false;
                    Console.WriteLine(cr + "Cannot continue bad results from running status check on target IP, conid not found cannot compelte this check");
                }
                if (RemoveCmdFile())
                    sTmp = sTmp + "Command File was overwritten" + cr;
                else
                    sTmp = sTmp + "FAIL Command File was NOT overwritten, ***log into server and overwrite C:\\Program Files\\Double-Take Software\\Double-Take\\dtcl-cmd.file***" + cr;
            }//end of bruntargetstatuschecks section
            //remove dtcl-cmd.file contents
            if ((RemoveCmdFile()) && (CheckFileContent(AppDomain.CurrentDomain.BaseDirectory + "dtcl-cmd.file").Length == 0))
            {
                // RemoveCmdFile writes one empty line, ReadAllLines returns that as a single ""
                // entry, and the joined length is 0; a read error returns "FAIL", length 4, so
                // that path counts as not blanked.
                bRemoveCmdOut = true;
                sTmp = sTmp + cr + "Confirmed that Command File was overwritten" + cr;
            }
            else
            {
                bRemoveCmdOut = false;
                sTmp = sTmp + cr + "FAIL Command File was NOT overwritten, ***log into server and overwrite C:\\Program Files\\Double-Take Software\\Double-Take\\dtcl-cmd.file***" + cr;
            }
            // All five flags must hold for Success; this is the only place the screen report gets
            // its header and markers.
            if ((bMirrorCheck) && (bTransmitCheck) && (bReplicateCheck) && (bTargetStatusCheck) && (bRemoveCmdOut))
            {
                sTmp = success_status + cr + beginDescription + cr + sTmp + endDescription;
            }
            else
            {
                sTmp = fail_status + cr + beginDescription + cr + sTmp + endDescription;
            }
            
            // The same framed report goes to the console and then into the log, followed by the
            // detailed tool output.
            Console.WriteLine(sTmp);
            WriteToLog(sSaveToLogFullPath, "***SCREEN REPORT START***" + cr + sTmp);
            WriteToLog(sSaveToLogFullPath, "***SCREEN REPORT END***" + cr);
            WriteToLog(sSaveToLogFullPath, "***DETAILED OUTPUT START****" + cr + sCommandsForLogging);
            WriteToLog(sSaveToLogFullPath, "***DETAILED OUTPUT END***");

            if (Debugger.IsAttached) Console.ReadLine();

        } //end Main

        // second metod to run double take command and return output
        public static String runCmd(string sCmd1, string sArguments)
        {
            // "0" is what comes back if starting the process or reading its output throws, since
            // the catch only prints the exception.
            string sOut = "0";
            string sFailCouldNotFindExe = "FAIL COULD-NOT-FIND-EXE ";
            if (File.Exists(sCmd1)) {
                var proc1 = new System.Diagnostics.Process();
                // UseShellExecute must be false for standard output to be redirected.
                proc1.StartInfo.UseShellExecute = false;
                proc1.StartInfo.RedirectStandardOutput = true;
                proc1.StartInfo.FileName = sCmd1;
                proc1.StartInfo.Arguments = sArguments;
                // Setting the working directory lets relative file arguments, such as the command
                // file, resolve against the base directory.
                proc1.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                try
                {
                    proc1.Start();
                    // ReadToEnd blocks until the tool closes its output, so the call returns only
                    // after the tool has finished writing; standard error is not captured.
                    sOut = proc1.StandardOutput.ReadToEnd();
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} Exception caught.", e);
                }
            } else {
                // When the executable is missing, a FAIL message stands in as the output, so the
                // callers' checks and the log show the reason.
                sOut = sFailCouldNotFindExe + sCmd1 + " will execute next cmd (if any).";
            }
            return sOut;
        }
        //write to file 
        public static Boolean WriteToLog(string sFileName, string sInputText)
        {
            try
            {
                // Opened in append mode, so every call adds a timestamped entry to the existing
                // log.
                StreamWriter sw = new StreamWriter(sFileName, true);
                sw.WriteLine(System.DateTime.Now.ToString() + " - " + sInputText);
                sw.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                // A logging failure is printed to the console and reported as false; Main never
                // looks at the return value.
                return false;
            }
            return true;

        }
        // third metod for running DT command and returning result
        public static string runDoubleTakeCmd(string sCMD, string sLoginCmdsPassed)
        {
            // The executable path is dtcExeNeeded, the same that Main checks.
            string sCMDOut="an error occurred";
            try
            {
                // Overwrites the shared command file with the login lines followed by one command,
                // then runs the tool on it; the caller blanks the file afterwards.
                TextWriter tw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "dtcl-cmd.file");
                // write a line of text to the file
                tw.WriteLine(sLoginCmdsPassed);
                tw.WriteLine(sCMD);
                // close the stream
                tw.Close();
                sCMDOut = runCmd(dtcExeNeeded, @" -f dtcl-cmd.file");
            }
            catch (Exception e)
            {
                // Any error while writing the file blanks it, if possible, and ends the whole
                // program with exit code 77 rather than returning.
                Console.WriteLine("{0} Exception caught.", e);
                if (RemoveCmdFile())
                { }
                else
                    Console.WriteLine("FAIL Command File was NOT overwritten, ***log into server and overwrite C:\\Program Files\\Double-Take Software\\Double-Take\\dtcl-cmd.file***");
            Environment.Exit(77);
            }
            return sCMDOut;
        }
        // fourth metod for checking output based on results sent
        public static bool checkCmdOutput(string sGoodResults, string sActualOutput)
        {
            bool bResult = false;
            // Returns true on the first accepted phrase found: with "Transmission status is
            // Started" as the list, output "transmission status is started" matches because both
            // sides are lowercased.
            foreach (string s in sGoodResults.Split(','))
            {
                if (sActualOutput.ToLower().Contains(s.ToLower()))
                {
                    bResult = true;
                    return bResult;
                }
            }
            return bResult;

        }// end of checkCmdOutput
        // fifth method for clean up of command file i.e. overwrite with nothing
        public static bool RemoveCmdFile()
        {
            bool bResult = true;
        // attempt to overwrite cmd
            try
            {
                // Overwriting with a single empty line removes the login lines and passwords from
                // the file; false is returned only if that write throws.
                TextWriter tw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "dtcl-cmd.file");
                // write a line of text to the file
                tw.WriteLine();
                // close the stream
                tw.Close();
            }
            catch (Exception)
            {
                bResult = false;
                return bResult;
            }
            return bResult;
        }
        // sixth method check file contents
        public static string CheckFileContent(string sFile)
        {
            string sOut = "";
            try
            {
                // Lines are joined with no separator, so the result is empty only when every line
                // in the file is empty.
                string[] lines = System.IO.File.ReadAllLines(sFile);

                foreach (string line in lines)
                {
                    sOut = sOut + line;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                // "FAIL" is returned on a read error so the caller's zero-length test fails
                // instead of passing.
                return "FAIL";
            }
            return sOut;
        }// end of CheckFileContent
   } // end Class



} // en Namespace
