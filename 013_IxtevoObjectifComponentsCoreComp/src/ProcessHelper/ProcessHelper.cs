using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.ProcessHelper
{
    /// <summary>
    /// Helper methods for Process informations based on netstat.exe
    /// </summary>
    public static class ProcessHelper
    {
        public static readonly ILog _logger = LogManager.GetLogger(typeof(ProcessHelper));

        public static bool KillProcessListeningOnPort(int port)
        {
            var process = GetListeningProcess(port);

            if (process != null)
            {
                try
                {
                    // The PID can name a process that has already exited, or one this account may
                    // not stop; either throws, is logged and ends in false.
                    System.Diagnostics.Process.GetProcessById(process.PID).Kill();
                    // The captured stack trace is logged so the caller that asked for the kill can
                    // be traced afterwards.
                    var st = new StackTrace();
                    _logger.InfoFormat("Process killed listening on port: {0}. ({1})", port, st);
                    return true;
                }
                catch(Exception ex)
                {
                    _logger.Error(ex);
                }
            }
            return false;
        }

        public static int GetProcessIdListeningOnPort(int port)
        {
            // Returns 0 when no listening row matches, and also when netstat failed, since
            // GetAllProcesses then yields an empty list.
            var process = GetListeningProcess(port);

            if (process != null)
            {
                try
                {
                    return process.PID;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }
            return 0;
        }

        /// <summary>
        /// Only a TCP row whose local port matches and whose foreign end is unset (a listening
        /// socket) is used, so a process that merely has a connection from that port is not taken.
        /// </summary>
        private static ProcessInfo GetListeningProcess(int port)
        {
            return GetAllProcesses().FirstOrDefault(p => p?.Port == port && p.Protocol == "TCP"
                && p.ForeignAddress != null && p.ForeignAddress.EndsWith(":0"));
        }

        /// <summary>
        /// Parses netstat results to gather info abut system processes
        /// </summary>
        /// <returns>list of process informations</returns>
        public static List<ProcessInfo> GetAllProcesses()
        {
            // Any failure, whether starting netstat, a non-zero exit code or a line that will not
            // parse, is swallowed and gives an empty list, so callers cannot tell "no process"
            // from "netstat failed".
            try
            {
                //Check with netstat how the process is bound and on which ports. A lot of ports
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = "netstat.exe";
                start.Arguments = "-a -n -o";
                start.WindowStyle = ProcessWindowStyle.Maximized;
                start.UseShellExecute = false;
                start.RedirectStandardInput = true;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;

                var process = new Process { StartInfo = start };
                process.Start();

                // Standard output is read to the end before WaitForExit; waiting first could block
                // once the redirected output buffer fills up.
                string srStandardOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception("Process exited with exit code greater then 0");
                }

                var traffic = new List<ProcessInfo>();
                // Output is split on CRLF only; blank and title lines give fewer than three fields
                // and are skipped below.
                foreach (string line in Regex.Split(srStandardOutput, "\r\n"))
                {
                    //Ignore first row with the header names 
                    if (!line.Trim().StartsWith("Proto"))
                    {
                        var splitLine = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                        var splitLineCount = splitLine.Length;

                        if (splitLineCount > 2)
                        {
                            // UDP rows have no state column, so the PID is taken from the last
                            // field rather than from a fixed position.
                            traffic.Add(new ProcessInfo
                                {
                                    Protocol = splitLine[0],
                                    // Port - local address
                                    Port = int.Parse(splitLine[1].Split(':').Last()),
                                    // Foreign address
                                    ForeignAddress = splitLine[2],
                                    //PID - Process ID
                                    PID = int.Parse(splitLine[splitLineCount - 1]),
                                });
                        }
                    }
                }
                return traffic;
            }
            catch (Exception)
            {
                return new List<ProcessInfo>();
            }
        }
    }

    /// <summary>
    /// One netstat row: the local port and owning PID of a single socket, so one process may appear
    /// many times.
    /// </summary>
    public class ProcessInfo
    {
        /// <summary>
        /// Process ID
        /// </summary>
        public int PID { get; set; }

        /// <summary>
        /// Process listening port
        /// </summary>
        public int Port { get; set; }
        
        /// <summary>
        /// Process lifecycle protocol
        /// </summary>
        public string Protocol { get; set; }

        /// <summary>
        /// Foreign address of the socket
        /// </summary>
        public string ForeignAddress { get; set; }
    }
}
