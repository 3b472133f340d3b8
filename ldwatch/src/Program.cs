/*
 * Stores an optional first argument as the watched program's file name. It then kills every other
 * process with this program's name, so only one watchdog runs. Finally it runs the hidden form
 * until that form closes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace elrelio
{
    static class Program
    {
        private static string strMainFileName;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] arg)
        {

            if (arg.Length > 0) MainFileName = arg[0];


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //杀掉残留进程

            Process[] proc = Process.GetProcesses();
            for (int i = 0; i < proc.Length; i++)
            {
                // Matching is by process name only, so copies started from other folders are
                // killed too.
                if (proc[i].ProcessName == Process.GetCurrentProcess().ProcessName && proc[i].Id != Process.GetCurrentProcess().Id)
                {
                    proc[i].Kill();
                }
            }

            Application.Run(new Form1());

        }

        public static string MainFileName { get => strMainFileName; set => strMainFileName = value; }
    }
}
