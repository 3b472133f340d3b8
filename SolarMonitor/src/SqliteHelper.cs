/*
 * Wraps SQLite access to one database file, whose location is resolved against
 * Config.CurrDirectory. Each call opens a fresh connection from the stored connection string and
 * disposes it, so no connection is held between calls. ExecuteSql and ExecDataSet report success
 * with an empty string and failure with the exception message. CheckField and GetNewId build on
 * ExecDataSet: on failure they log the SQL and the error through SysMsg, then fall back to false
 * or 1.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace PowerPlant
{
    /// <summary>
    /// SQLite数据库访问
    /// </summary>
    public class SqliteHelper
    {
        private string mConnectionString;

        /// <summary>
        /// 数据库文件, 相对路径放在程序目录下
        /// </summary>
        /// <param name="file">文件名</param>
        /// <param name="readOnly">只读打开</param>
        public SqliteHelper(string file, bool readOnly)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            // Path.Combine returns file unchanged when it is already rooted, so an absolute path
            // is used as given.
            builder.DataSource = FullName(file);
            builder.ReadOnly = readOnly;
            mConnectionString = builder.ToString();
        }

        private static string FullName(string file)
        {
            return Path.Combine(Config.CurrDirectory, file);
        }

        /// <summary>
        /// 创建数据库文件
        /// </summary>
        /// <param name="file">文件名</param>
        /// <param name="overwrite">已存在时重建</param>
        public static void CreateDB(string file, bool overwrite)
        {
            // With overwrite set, CreateFile replaces any existing file, and its tables and data
            // are lost.
            if (overwrite || !File.Exists(FullName(file))) SQLiteConnection.CreateFile(FullName(file));
        }

        /// <summary>
        /// 执行SQL, 成功返回"", 否则返回错误信息
        /// </summary>
        public string ExecuteSql(string sql)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mConnectionString))
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                {
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 查询, 成功返回"", 否则返回错误信息
        /// </summary>
        public string ExecDataSet(string sql, out DataSet ds)
        {
            // Created before the try so the caller always gets a DataSet, left empty when the
            // query fails.
            ds = new DataSet();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mConnectionString))
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, conn))
                {
                    // Fill opens and closes the connection itself when it is closed, so no Open
                    // call is needed here.
                    adapter.Fill(ds);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 查询有无记录
        /// </summary>
        public bool CheckField(string sql)
        {
            DataSet ds;
            string sRet = ExecDataSet(sql, out ds);
            if (sRet != "")
            {
                EndPort.SysMsg.AddMsg(sql);
                EndPort.SysMsg.AddMsg(sRet);
                return false;
            }
            // Only the first result table is checked, and any returned row counts as found.
            return ds.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// 取新编号: 最大值加1
        /// </summary>
        public int GetNewId(string table, string field)
        {
            DataSet ds;
            string strSql = "select max(" + field + ") from " + table;
            string sRet = ExecDataSet(strSql, out ds);
            if (sRet != "")
            {
                EndPort.SysMsg.AddMsg(strSql);
                EndPort.SysMsg.AddMsg(sRet);
                return 1;
            }
            // Adds one to the largest value, so a table whose highest id is 7 gives 8.
            return DataCenter.DbToInt(ds.Tables[0].Rows[0][0]) + 1;
        }
    }
}
