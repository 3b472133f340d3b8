/*
 * Keeps an in-memory queue of timestamped messages and appends each message to a per-day log file
 * under a log folder beside the executable. AddMsg feeds both the queue and the file. GetMsg and
 * GetMutMsg drain the queue oldest first. The remaining methods build the log path, open today's
 * log, prune old files and list a month's logs. They rely on log names starting with a yyyyMMdd
 * date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace EndPort
{
    class SysMsg
    {
        private static List<string> listMsg = new List<string>();
        //添加消息到显示日志
        private static List<string> listDisplay = new List<string>();
        /// <summary>
        /// Holds only the previous message, so only back-to-back repeats are dropped: A, A logs
        /// once, but A, B, A logs three times.
        /// </summary>
        private static string lastMsg = "";
        /// <summary>
        /// 字典Value值为该错误下次收到时距离初次时间秒数
        /// </summary>
        private static Dictionary<string, string> DicErrMsg = new Dictionary<string, string>();

        public static void AddMsg(string msg)
        {
            if (lastMsg == msg) return;
            lastMsg = msg;
            string strTemp = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", new object[] { DateTime.Now, msg });
            listMsg.Add(strTemp);
            // SaveLog swallows every exception, so a failed write leaves the message queued but
            // absent from the file.
            SaveLog(strTemp + "\r\n");
        }

        /// <summary>
        /// Returns the oldest message plus a line break, or an empty string when the queue is
        /// empty.
        /// </summary>
        public static string GetMsg()
        {
            if (listMsg.Count > 0)
            {
                string strTemp = listMsg[0];
                listMsg.RemoveAt(0);
                return strTemp + "\r\n";
            }
            return "";
        }


        /// <summary>
        /// Removes and concatenates all queued messages, oldest first, each followed by a line
        /// break.
        /// </summary>
        public static string GetMutMsg()
        {
            if (listMsg.Count <= 0) return "";
            StringBuilder sb = new StringBuilder();
            while (listMsg.Count > 0)
            {
                string strTemp = listMsg[0];
                listMsg.RemoveAt(0);
                sb.Append(strTemp + "\r\n");
            }
            if (sb.Length <= 0) return "";

            return sb.ToString();
        }

        /// <summary>
        /// 取得当前程序日志完整文件名
        /// </summary>
        /// <returns></returns>
		public static string GetCurrLogFileName()
        {
            // The date prefix comes from the current time, so the name changes at midnight and
            // later messages go to a new file. A module X.exe gives yyyyMMdd_X.log.
            return System.IO.Path.Combine(GetCurrLogDirectory(), DateTime.Now.ToString("yyyyMMdd") + "_" + System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().ManifestModule.Name) + ".log");
        }

        /// <summary>
        /// 取得日志路径
        /// </summary>
        /// <returns></returns>
        public static string GetCurrLogDirectory()
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName), "log");

        }

        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="text"></param>
        static void SaveLog(string text)
        {
            try
            {
                // Creates the log folder on first use so AppendAllText has somewhere to write.
                if (!System.IO.Directory.Exists(GetCurrLogDirectory())) System.IO.Directory.CreateDirectory(GetCurrLogDirectory());
                if (GetCurrLogFileName() != "") System.IO.File.AppendAllText(GetCurrLogFileName(), text);
            }
            catch { }
        }


        /// <summary>
        /// 打开日志
        /// </summary>
        public static void LookLog()
        {
            try
            {
                if (System.IO.File.Exists(GetCurrLogFileName())) System.Diagnostics.Process.Start(GetCurrLogFileName());
            }
            catch (Exception ex)
            {
                AddMsg(ex.Message);
            }
        }
        /// <summary>
        /// 删除历史日志30天以前的
        /// </summary>
        public static void DeleteOldFile()
        {
            try
            {
                string[] strFileName = System.IO.Directory.GetFiles(GetCurrLogDirectory(), "*.log");//读文件名
                for (int i = 0; i < strFileName.Length; i++)
                {
                    string name = System.IO.Path.GetFileName(strFileName[i]);
                    // The first eight characters are read as year, month and day. A date that does
                    // not exist, such as month 13, fails TryParse and the file is deleted.
                    int year = Convert.ToInt16(name.Substring(0, 4));
                    int month = Convert.ToInt16(name.Substring(4, 2));
                    int day = Convert.ToInt16(name.Substring(6, 2));
                    DateTime filedate;
                    if (DateTime.TryParse(year + "-" + month + "-" + day, out filedate))
                    {
                        TimeSpan ts = DateTime.Now - filedate;//判断日期相差天数
                        // Age is measured from midnight of the file's date, so a file is removed
                        // once more than 30 whole days have passed since that midnight.
                        if (ts.TotalDays > 30) System.IO.File.Delete(strFileName[i]);//删除相差30天以前的日志文件
                    }
                    else
                    {
                        System.IO.File.Delete(strFileName[i]);
                    }

                }
            }
            catch (Exception ex)
            {
                AddMsg(ex.Message);
            }
        }


        public static string GetLogFileList(int year, int month)
        {
            string strList = "";

            // The year is padded to four digits and the month to two, so month 3 matches names
            // that begin with the year followed by 03.
            string[] strFileName = System.IO.Directory.GetFiles(GetCurrLogDirectory(), year.ToString("0000") + month.ToString("00") + "*.log");
            for (int i = 0; i < strFileName.Length; i++)
            {
                // Names are returned without extension and joined by commas with no trailing
                // comma; no match returns an empty string.
                if (i == 0)
                    strList += System.IO.Path.GetFileNameWithoutExtension(strFileName[i]);
                else
                    strList += "," + System.IO.Path.GetFileNameWithoutExtension(strFileName[i]);
            }


            return strList;

        }


    }
}
