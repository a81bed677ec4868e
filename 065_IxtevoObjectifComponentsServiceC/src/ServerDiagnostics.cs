/*
 * Runs a background thread that, once the class is first touched, writes a block of server health
 * figures to the ServerDiagnostics log at a configurable interval. The static constructor reads
 * the interval from appSettings and starts the thread. Start has an empty body and serves only to
 * trigger that constructor. Each pass lists the running web service hosts, CPU load for this
 * process, the machine and each core, free memory, memory and processor-time figures of this
 * process, and thread counts by state. Errors inside a pass are swallowed, so logging resumes
 * after the sleep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using log4net;
using System.Timers;
using System.Configuration;
using System.Resources;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using log4net.Config;
using System.ServiceProcess;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    internal static class ServerDiagnostics
    {
        private static ILog _logger = LogManager.GetLogger("ServerDiagnostics");
        private static Thread _logServiceDiagnosticsThread;
        /// <summary>
        /// Default of 5 minutes, replaced by GetLogInterval before the thread starts.
        /// </summary>
        private static TimeSpan _logInverval = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Runs once, on the first access to any member. The thread is a background thread, so it
        /// does not keep the process alive at shutdown.
        /// </summary>
        static ServerDiagnostics()
        {
            _logInverval = GetLogInterval();

            _logServiceDiagnosticsThread = new Thread(LogServiceDiagnostics)
            {
                Name = "LogServiceDiagnostics",
                IsBackground = true
            };
            _logServiceDiagnosticsThread.Start();
        }

        /// <summary>
        /// Initializes this class resulting in the same as calling constructor explicitly.
        /// @see ServerDiagnostics()
        /// </summary>
        internal static void Start()
        {} 

        private static void LogServiceDiagnostics()
        {
            try
            {
                _logger.InfoFormat("Starting server diagnostics logging ...");

                // Counters are created once and reused so each NextValue measures the span since
                // the previous pass; the first reading of a % Processor Time counter is 0, so the
                // first block shows 0 % CPU.
                var cpuCounterProcess = new PerformanceCounter("Process", "% Processor Time", Process.GetCurrentProcess().ProcessName);
                var cpuCounterTotal = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                var ramCounter = new PerformanceCounter("Memory", "Available MBytes");
                
                int core_count = Environment.ProcessorCount;
                var coreCounters = new PerformanceCounter[core_count];
                for (int i = 0; i < core_count; i++)
                {
                    // Per-core instances are named by index from 0 to ProcessorCount - 1; with 4
                    // cores they are "0" to "3".
                    coreCounters[i] = new PerformanceCounter("Processor", "% Processor Time", String.Format("{0}", i));
                }


                // Never ends on its own; only an exception escaping the inner try, such as a
                // thread abort, stops the loop and the thread.
                while (true)
                {
                    try
                    { 
                        var diagnostics = new List<string>();

                        diagnostics.Add("===================================================================");
                        // The host list is fetched twice, once for the count and once for the
                        // names.
                        diagnostics.Add(string.Format("RunningServiceHosts: {0} ({1})", ProductlineService.GetRunningWebServices().Count(), String.Join(", ", ProductlineService.GetRunningWebServices())));
                        diagnostics.Add("===================================================================");

                        // The per-process counter sums over all cores, so on a multi-core machine
                        // it can exceed 100 %.
                        diagnostics.Add(string.Format("% CPU (Server): {0:0.0} %", cpuCounterProcess.NextValue()));
                        diagnostics.Add(string.Format("% CPU (Total): {0:0.0} %", cpuCounterTotal.NextValue()));

                        for(int counter = 0; counter < core_count; counter++)
                        {
                            diagnostics.Add(string.Format("\t% CPU (Total -> Core {0}): {1:0.0} %", counter, coreCounters[counter].NextValue()));
                        }

                        diagnostics.Add(string.Format("Free Memory: {0} MB", ramCounter.NextValue()));

                        var process = Process.GetCurrentProcess();
                        // Refresh drops cached values so the memory and time figures below reflect
                        // this pass.
                        process.Refresh();

                        // Integer division truncates to whole megabytes, e.g. 157,810,688 bytes /
                        // 1024 / 1024 = 150 MB.
                        diagnostics.Add(string.Format("Process.WorkingSet64: {0} MB", process.WorkingSet64 / 1024 / 1024));
                        diagnostics.Add(string.Format("Process.BasePriority: {0}", process.BasePriority));
                        diagnostics.Add(string.Format("Process.PriorityClass: {0}", process.PriorityClass));
                        diagnostics.Add(string.Format("Process.UserProcessorTime: {0:0.00} h", process.UserProcessorTime.TotalHours));
                        diagnostics.Add(string.Format("Process.PrivilegedProcessorTime: {0:0.00} h", process.PrivilegedProcessorTime.TotalHours));
                        diagnostics.Add(string.Format("Process.TotalProcessorTime: {0:0.00} h", process.TotalProcessorTime.TotalHours));
                        diagnostics.Add(string.Format("Process.PagedSystemMemorySize64: {0} MB", process.PagedSystemMemorySize64 / 1024 / 1024));
                        diagnostics.Add(string.Format("Process.PagedMemorySize64: {0} MB", process.PagedMemorySize64 / 1024 / 1024));
                        diagnostics.Add(string.Format("Process.PeakPagedMemorySize64: {0} MB", process.PeakPagedMemorySize64 / 1024 / 1024));
                        diagnostics.Add(string.Format("Process.PeakVirtualMemorySize64: {0} MB", process.PeakVirtualMemorySize64 / 1024 / 1024));
                        diagnostics.Add(string.Format("Process.PeakWorkingSet64: {0} MB", process.PeakWorkingSet64 / 1024 / 1024));

                        diagnostics.Add("-------------------------------------------------------------------");

                        // Thread states come from a fresh Process snapshot taken at this point.
                        var threads = Process.GetCurrentProcess().Threads;
                        diagnostics.Add(string.Format("# Threads: {0}", threads.Count));

                        var processThreads = threads.OfType<ProcessThread>();
                        // processThreads is a lazy query, so each Count enumerates the thread
                        // collection again.
                        diagnostics.Add(string.Format("\t# Running: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Running; })));
                        diagnostics.Add(string.Format("\t# Initialized: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Initialized; })));
                        diagnostics.Add(string.Format("\t# Ready: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Ready; })));
                        diagnostics.Add(string.Format("\t# Standby: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Standby; })));
                        diagnostics.Add(string.Format("\t# Terminated: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Terminated; })));
                        diagnostics.Add(string.Format("\t# Wait: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Wait; })));
                        diagnostics.Add(string.Format("\t# Transition: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Transition; })));
                        diagnostics.Add(string.Format("\t# Unknown: {0}", processThreads.Count(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Unknown; })));

                        // for more details see http://msdn.microsoft.com/en-us/library/system.threading.threadstate%28v=vs.110%29.aspx
                        foreach (var thread in processThreads.Where(delegate (ProcessThread t) { return t.ThreadState == System.Diagnostics.ThreadState.Running; }))
                        {
                            // Only threads in the Running state are detailed; StartTime uses the
                            // current culture's default format.
                            diagnostics.Add(string.Format("Thread Id: {0}, ThreadState: {1}, ThreadPriorityLevel: {2}, StartTime: {3}", thread.Id, thread.ThreadState, thread.PriorityLevel, thread.StartTime.ToString()));
                        }
                        diagnostics.Add("-------------------------------------------------------------------");

                        // Written as one log entry; the leading newline puts the block on lines of
                        // its own below the log prefix.
                        _logger.Info(Environment.NewLine + string.Join(Environment.NewLine, diagnostics));

                    }
                    catch
                    {
                    }
                    // Sleeps after every pass, including a failed one, so a pass that keeps
                    // failing does not spin.
                    Thread.Sleep(_logInverval);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
            }
        }

        private static TimeSpan GetLogInterval()
        {
            try
            {
                var mySettings = new AppSettingsReader();
                // A missing or unconvertible ServerDiagnosticsInterval setting throws, which falls
                // through to the 5-minute default.
                var intervalMinutes = (uint)mySettings.GetValue("ServerDiagnosticsInterval", typeof(uint));
                // Math.Max turns 0 into 1 minute; a setting of 15 gives 15 minutes.
                return TimeSpan.FromMinutes(Math.Max(intervalMinutes, 1));
            }
            catch
            {
            }

            return TimeSpan.FromMinutes(5);
        }
    }
}
