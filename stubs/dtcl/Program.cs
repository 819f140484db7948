// Stand-in for dtcl.exe, the replication tool's command-line client. The real tool logs in to
// the source and target servers and commands them; those servers are not rebuilt here. This
// program answers from the servers file that the environment variable DTCL_SERVERS names, one
// record a line:
//   server,<ip>,<rack password>
//   conid,<id>,<source ip>,<target ip>,<mirror state>,<transmit state>,<replication state>,<target state>
// It is called as: dtcl -f <command file>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DtclStandIn
{
    class Program
    {
        // every line ends in "\r\n", as the checker splits the output on it
        static void Out(string sLine)
        {
            Console.Write(sLine + "\r\n");
        }

        static int Main(string[] args)
        {
            string sServersFile = Environment.GetEnvironmentVariable("DTCL_SERVERS") ?? "";
            if (args.Length < 2 || args[0] != "-f" || !File.Exists(args[1]) || !File.Exists(sServersFile))
            {
                Out("Usage: dtcl -f <command file>, with DTCL_SERVERS naming the servers file");
                return 1;
            }
            // read the servers and their connections
            var dictRackPwds = new Dictionary<string, string>();
            var lstConns = new List<string[]>();
            foreach (string sLine in File.ReadAllLines(sServersFile))
            {
                string[] sFields = sLine.Trim().Split(',');
                if (sFields[0] == "server" && sFields.Length == 3)
                    dictRackPwds[sFields[1]] = sFields[2];
                if (sFields[0] == "conid" && sFields.Length == 8)
                    lstConns.Add(sFields.Skip(1).ToArray());
            }
            // statements end in ';', words may stand in double quotes
            foreach (string sStatement in File.ReadAllText(args[1]).Split(';'))
            {
                string[] sWords = Regex.Matches(sStatement, "\"([^\"]*)\"|(\\S+)")
                    .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
                if (sWords.Length == 0)
                    continue;
                string sVerb = sWords[0].ToLower() + (sWords.Length > 1 ? " " + sWords[1].ToLower() : "");
                string sArg = sWords.Length > 2 ? sWords[2] : "";
                if (sWords[0].ToLower() == "login")
                {
                    string sPwd;
                    if (sWords.Length < 4 || sWords[2].ToLower() != "rack" || !dictRackPwds.TryGetValue(sWords[1], out sPwd) || sPwd != sWords[3])
                    {
                        Out("Login to " + (sWords.Length > 1 ? sWords[1] : "") + " failed");
                        return 1;
                    }
                }
                else if ((sWords[0].ToLower() == "target" || sWords[0].ToLower() == "source") && sWords.Length == 2)
                { }
                else if (sVerb == "conid list" && sWords.Length == 3)
                {
                    var lstRows = lstConns.Where(c => c[1] == sArg).ToList();
                    if (lstRows.Count == 0)
                        Out("No connections for " + sArg);
                    else
                        Out("ConId Source Target");
                    foreach (string[] c in lstRows)
                        Out(c[0] + " " + c[1] + " " + c[2]);
                }
                else if ((sVerb == "status mirror" || sVerb == "status transmit" || sVerb == "status replicate") && sWords.Length == 3)
                {
                    string[] conn = lstConns.FirstOrDefault(c => c[0] == sArg);
                    if (conn == null)
                        Out("Connection " + sArg + " not found");
                    else if (sVerb == "status mirror")
                        Out("Mirror status is " + conn[3]);
                    else if (sVerb == "status transmit")
                        Out("Transmission status is " + conn[4]);
                    else
                        Out("Replication status is " + conn[5]);
                }
                else if (sVerb == "status target" && sWords.Length == 3)
                {
                    var lstRows = lstConns.Where(c => c[2] == sArg).ToList();
                    if (lstRows.Count == 0)
                        Out("No connections for " + sArg);
                    else
                        Out("ConId Source Target State");
                    foreach (string[] c in lstRows)
                        Out(c[0] + " " + c[1] + " " + c[2] + " " + c[6]);
                }
                else
                    Out("Unknown command " + sStatement.Trim());
            }
            return 0;
        }
    }
}
