/*
 * Queues crash reports, keeps the queue encrypted on disk and sends the reports to a fixed server
 * in the background. The static constructor sets the URI, the file path and an empty queue.
 * StartSendServer reloads saved reports once and starts Run, a loop that sends at most one report
 * every ten seconds. SendReport records the call stack and message, appends the report and
 * rewrites the file under reportQueueLock, the lock it shares with the sender.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;

namespace DistanceMobileCore {
    public static class CrashReportManager {
        private static readonly Uri crashReportUri;
        
        private static Queue<CrashReport> reportQueue;
        private static readonly object reportQueueLock = new object();
        private static bool isStarted;
        private static readonly string crashReportFilePath;

        /// <summary>
        /// Only the first call does any work; later calls return straight away.
        /// </summary>
        public static void StartSendServer() {
            if (isStarted) {
                return;
            }

            try {
                var encrypted = FileManager.ReadFile(crashReportFilePath);
                var decrypted = CryptoManager.GetInstance().DecryptByDefaultKey(encrypted);
                var crash = JsonLib.Deserialize<Queue<CrashReport>>(decrypted);
                foreach (var crashReport in crash) {
                    reportQueue.Enqueue(crashReport);    
                }
            } catch (Exception) {
                // If the file is missing or cannot be read, decrypted or parsed, the queue is
                // replaced with an empty one, which drops anything already in it.
                reportQueue = new Queue<CrashReport>();
            }
            
            isStarted = true;
            // Run is async void, so this call starts the loop and returns without waiting. Errors
            // inside Run never reach this caller.
            Run();
        }

        private static async void Run() {
            CrashReport report = null;
            
            void PushCrashReport() {
                try {
                    lock (reportQueueLock) {
                        var json = JsonLib.Serialize(reportQueue);
                        var encrypted = CryptoManager.GetInstance().EncryptByDefaultKey(json);
                        FileManager.WriteFile(crashReportFilePath, encrypted);
                    }
                } catch (Exception) {
                    //ignore
                }
            }
            
            var httpCommunicator = new HttpCommunicator();
            var report_protocol = new CrashReportProtocol();
            while (true) {
                try {
                    // Each pass sends at most one report, so a backlog of 5 takes about 50 seconds
                    // to drain.
                    if (reportQueue.Count > 0) {
                        lock (reportQueueLock)
                            report = reportQueue.Dequeue();
                        report_protocol.SetReport(report);

                        await httpCommunicator.Post(crashReportUri, report_protocol);
                    }
                } catch (Exception) {
                    // A failed post puts the report back at the tail of the queue, which can
                    // change the order. New communicator and protocol objects are created for the
                    // next try.
                    lock (reportQueueLock)
                        reportQueue.Enqueue(report);
                    httpCommunicator = new HttpCommunicator();
                    report_protocol = new CrashReportProtocol();
                }

                // The file is rewritten after every pass, so a report that was sent successfully
                // is also removed from disk.
                PushCrashReport();
                await Task.Delay(10 * 1000);
            }
        }

        public static void SendReport(Exception exception) {
            SendReport(exception, exception.Message);
        }

        public static void SendReport(NPRuntimeException exception) {
            SendReport(exception, exception.Message);
        }

        public static void SendReport(string message) {
            SendReport(null, message);
        }

        public static void SendReport(Exception exception, string message) {
            // Every failure is swallowed, so reporting never throws into the code that is already
            // handling an error.
            try {
                // The sender loads the saved queue first, so this report is not read back twice.
                StartSendServer();
                // Captures the stack at this call, not the exception's own trace, so the recorded
                // names include the SendReport frames and the chain of callers above them.
                StackFrame[] stackFrames = new StackTrace(true).GetFrames();
                CrashReport crashReport = new CrashReport();
                for (int i = 0; i < stackFrames.Length; i++) {
                    StackFrame stackFrame = stackFrames[i];
                    crashReport.StackTrace.Add(stackFrame.GetMethod().Name);
                }
                crashReport.UserMessage = message;
                crashReport.Exception = exception;
                lock (reportQueueLock) {
                    reportQueue.Enqueue(crashReport);
                    try {
                        var json = JsonLib.Serialize(reportQueue);
                        var encrypted = CryptoManager.GetInstance().EncryptByDefaultKey(json);
                        // Saving the whole queue at once keeps the report even if the app dies
                        // before the sender's next pass.
                        FileManager.WriteFile(crashReportFilePath, encrypted);
                    } catch (Exception) {
                        //ignore
                    }
                }
            } catch (Exception) {
            }
        }

        static CrashReportManager() {
            crashReportUri = new Uri("http://203.0.113.10:7777/bug/bug_report_mobile/debug/");
            crashReportFilePath = FileManager.GetFilePath("CRASH_REPORT.dat");
            reportQueue = new Queue<CrashReport>();
        }
    }
}
