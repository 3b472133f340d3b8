/*
 * Starts the application: ends other running copies of this executable and any ldwatch process,
 * relaunches ldwatch with this program's file name as its argument, and loads the configuration.
 * It then points the configuration at the PowerPlant.db file, runs five table statements from Sql
 * against it, and runs the main form until it closes.
 */
using System.Windows.Forms;
using System;
using System.Diagnostics;

namespace PowerPlant
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            EndPort.SysMsg.AddMsg("检查重复实例");
            Process[] mcProcess = Process.GetProcesses();
            for (int i = 0; i < mcProcess.Length; i++)
            {
                // A matching name with a different Id means another copy, so only this newly
                // started copy survives.
                if (mcProcess[i].ProcessName == Process.GetCurrentProcess().ProcessName &&
                    mcProcess[i].Id != Process.GetCurrentProcess().Id)
                {
                    mcProcess[i].Kill();
                }
                if (mcProcess[i].ProcessName == "ldwatch")
                {                    
                    // ldwatch is ended here so that the launch below leaves a single watcher
                    // running.
                    mcProcess[i].Kill();
                }
            }
            // 启动监视程序
            try
            {
                string fileRunPath = System.Config.CurrDirectory + "\\" + "ldwatch.exe";
                // Any launch failure is swallowed, and startup continues without a watcher.
                Process.Start(fileRunPath, "SolarMonitor.exe");
            }
            catch
            {
            }
            
            System.Config.AppConfig = System.Config.LoadConfig();

            // 数据库文件
            string filename = "PowerPlant.db";
            // This must come after LoadConfig, which replaces the whole AppConfig object and would
            // discard the file name.
            System.Config.AppConfig.DatabaseFile = filename;

            SqliteHelper.CreateDB(System.Config.AppConfig.DatabaseFile, false);

            SqliteHelper MySqliteHelper
                = new SqliteHelper(System.Config.AppConfig.DatabaseFile, false);

            // Each ExecuteSql result overwrites sResult and is never checked, so a failed
            // statement does not stop startup.
            string sResult = "";
            //逆变器信息表
            sResult = MySqliteHelper.ExecuteSql(Sql.t_Inverter);
            //用户信息表
            sResult = MySqliteHelper.ExecuteSql(Sql.t_VisitorData);
            //报警信息表
            sResult = MySqliteHelper.ExecuteSql(Sql.t_AlertList);
            //日发电量信息表
            sResult = MySqliteHelper.ExecuteSql(Sql.t_DayPower);
            //月发电量信息表
            sResult = MySqliteHelper.ExecuteSql(Sql.t_MonthPower);

            EndPort.SysMsg.AddMsg("start EF " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            Application.Run(new mainform());
        }
    }

}
