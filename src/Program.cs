/*
 * Runs the main command at most once per machine-wide mutex name. The GLS argument picks a
 * separate name, so one plain and one GLS instance can run side by side, but not two of either
 * kind. Exceptions from the command are reported rather than left to end the process.
 */
using DalnoRen.An.Client.WinApp.Command;
using DalnoRen.An.Client.WinApp.Helpers;
using System;
using System.Device.Location;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace DalnoRen.An.Client.WinApp
{
    class Program
    {
        static void Main(string[] args)
        {
            // Mutex名を作る
            var mutexSecurity = new MutexSecurity();
            var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            // Granting the World SID Modify and Synchronize lets processes of any account open and
            // wait on the mutex.
            var mutexRule = new MutexAccessRule(sid, MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow);
            
            mutexSecurity.AddAccessRule(mutexRule);
            
            string restrictStr;
            if (Array.IndexOf(Environment.GetCommandLineArgs(), "GLS") > -1)
                restrictStr = @"Global\DalnorenAnClientWinApp.exeGLS";
            else
                restrictStr = @"Global\DalnorenAnClientWinApp.exe";

            bool isNewMutex;
            using (var mutex = new Mutex(false, restrictStr, out isNewMutex, mutexSecurity))
            {
                try
                {
                    // A zero timeout makes this a non-blocking check, so a second instance exits
                    // at once.
                    bool acquired;
                    try
                    {
                        acquired = mutex.WaitOne(0, false);
                    }
                    catch (AbandonedMutexException)
                    {
                        // The previous owner ended without releasing it; the mutex is ours now.
                        acquired = true;
                    }
                    if (!acquired)
                    {
                        Console.WriteLine("Don'T multi boot DalnorenAnClientWinApp.exe");
                        return;
                    }

                    ThreadHelper.Execute(new MainCommand());
                }
                catch (Exception ex) {
                    ReportLogHelper.Execute("E", "Program","Execute",ex.Message);
                }


                mutex.ReleaseMutex();
            }
        }
    }
}
