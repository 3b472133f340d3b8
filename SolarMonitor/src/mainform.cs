/*
 * Main window of the monitor. A one-second timer polls the inverters through ConverterList, saves
 * and shows their real-time values, and polls ParasConfig. Each tick also moves SysMsg messages
 * into the log box and sends a heartbeat to another window. Switching tabs or pressing buttons
 * loads history pages and alerts from the database into grids through ShowTable. Saving settings
 * rebuilds the converter list while holding both ConverterList spin flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using EndPort;
using static System.Config;

namespace PowerPlant
{
    public partial class mainform : Form
    {
        /// <summary>
        /// Windows message that hands a block of data to another process's window.
        /// </summary>
        const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Rows per history page, also used by btnNext_Click to tell whether the shown page was
        /// full.
        /// </summary>
        const int HistoryPageSize = 20;

        /// <summary>
        /// Field order and types follow the Win32 COPYDATASTRUCT, and lpData is marshalled as a
        /// pointer to an ANSI string.
        /// </summary>
        public struct COPYDATASTRUCT //进程间传递的结构体
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Live list polled on every tick; the history and alert views build their own temporary
        /// lists instead.
        /// </summary>
        private ConverterList mConverters = new ConverterList();
        private ParasConfig mParas = new ParasConfig();
        /// <summary>
        /// Zero-based row offset of the current history page, moved in steps of HistoryPageSize and
        /// never below 0.
        /// </summary>
        private int mHistoryStart = 0;
        /// <summary>
        /// Once set by a failed send, heartbeats stop for the rest of the run.
        /// </summary>
        private bool mHeartbeatFailed = false;

        public mainform()
        {
            InitializeComponent();
        }

        private void mainform_Load(object sender, EventArgs e)
        {
            SysMsg.DeleteOldFile();
            mConverters.CreatConverter(AppConfig.Converters);
            mParas.Address = (byte)AppConfig.lastParasAddress;
            // Setting the control after mParas raises nudAddress_ValueChanged only if the value
            // differs from 1, and that handler saves the config again.
            nudAddress.Value = mParas.Address;
            pgParas.SelectedObject = mParas;
            pgConfig.SelectedObject = AppConfig;
            // Changing the index from -1 to 0 raises cmbLanguage_SelectedIndexChanged, which
            // applies the language and calls ShowReal before the timer starts.
            cmbLanguage.SelectedIndex = 0;
            ShowTitle();
            timer1.Start();
        }

        /// <summary>
        /// 1秒定时器: 查询, 保存, 显示, 心跳
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Order matters: values are queried first and then saved, so each save uses the data
            // just read.
            mConverters.QueryReal();
            mConverters.SaveReal();
            // The grid is rebuilt only when the list reports new data, and the flag is cleared so
            // the next tick does not redraw it again.
            if (mConverters.CanUpdate)
            {
                ShowReal();
                mConverters.CanUpdate = false;
            }
            mParas.QueryParas();
            if (mParas.CanUpdate)
            {
                mParas.CanUpdate = false;
                pgParas.Refresh();
            }
            // Keeps the log box bounded by wiping it once it holds more than 20000 characters.
            if (txtLog.TextLength > 20000) txtLog.Clear();
            txtLog.AppendText(SysMsg.GetMutMsg());
            SendHeartbeat();
        }

        private void ShowTitle()
        {
            Text = string.Format("光伏电站监控 {0} {1}", AppConfig.CompanyName, AppConfig.Telphone);
        }

        /// <summary>
        /// 表格显示, 列名以逗号分隔
        /// </summary>
        private static void ShowTable(DataGridView dgv, string columns, List<object[]> rows)
        {
            DataTable dt = new DataTable();
            // Column names come from splitting on commas, so each row array must match them in
            // count and order; ShowReal passes 8 names and 8 values.
            foreach (string col in columns.Split(',')) dt.Columns.Add(col);
            foreach (object[] row in rows) dt.Rows.Add(row);
            dgv.DataSource = dt;
        }

        /// <summary>
        /// 显示电站合计和各逆变器实时数据
        /// </summary>
        private void ShowReal()
        {
            lblTotal.Text = string.Format("当前功率: {0}\r\n今日发电: {1}\r\n本月发电: {2}\r\n本年发电: {3}\r\n累计发电: {4}\r\n种树: {5}\r\n减排CO2: {6}\r\n收入: {7}",
                mConverters.PowerNowString, mConverters.TodayEnergyString, mConverters.MonthlyEnergyString, mConverters.YearlyEnergyString,
                mConverters.TotalEnergyString, mConverters.TreesPlantedString, mConverters.CarbonOffsetString, mConverters.IncomeString);
            List<object[]> rows = new List<object[]>();
            foreach (Converter c in mConverters)
            {
                rows.Add(new object[] { c.Address, c.SNString, c.IsOnline ? "在线" : "离线", c.ACPower, c.DayPower, c.TotalPower, c.Temperature, c.GetAlertString() });
            }
            ShowTable(dgvReal, "地址,序列号,在线,交流功率(W),日发电量(KWH),总发电量(KWH),温度,故障", rows);
        }

        /// <summary>
        /// 历史数据, 一次一页
        /// </summary>
        private void ShowHistory()
        {
            ConverterList list = new ConverterList();
            // Loads one page: rows from offset mHistoryStart, at most HistoryPageSize of them,
            // selected using the current time.
            list.Read_VisitorData(DateTime.Now, mHistoryStart, HistoryPageSize);
            List<object[]> rows = new List<object[]>();
            foreach (Converter c in list)
            {
                rows.Add(new object[] { c.operate_time.ToString("yyyy-MM-dd HH:mm:ss"), c.Address, c.SNString, c.InverterStatus, c.ACPower, c.DayPower, c.TotalPower, c.pPBUS, c.sPBUS,
                    c.PhaseRV, c.PhaseRA, c.PhaseRP, c.PhaseSV, c.PhaseSA, c.PhaseSP, c.PhaseTV, c.PhaseTA, c.PhaseTP, c.Frequency, c.PF,
                    c.PV1_V, c.PV1_A, c.PV1_P, c.PV2_V, c.PV2_A, c.PV2_P, c.FaultState, c.AlertCode, c.Temperature, c.TemperatureOfRadiator });
            }
            ShowTable(dgvHistory, "时间,地址,序列号,状态,交流功率,日发电量,总发电量,pPBUS,sPBUS,R_V,R_A,R_P,S_V,S_A,S_P,T_V,T_A,T_P,频率,PF,"
                + "PV1_V,PV1_A,PV1_P,PV2_V,PV2_A,PV2_P,FaultState,AlertCode,温度,散热器温度", rows);
        }

        /// <summary>
        /// 今日报警
        /// </summary>
        private void ShowAlert()
        {
            ConverterList list = new ConverterList();
            // Loads up to 1000 alert records from offset 0, with no paging.
            list.Read_VisitorAlert(DateTime.Now, 0, 1000);
            List<object[]> rows = new List<object[]>();
            foreach (Converter c in list)
            {
                // Gives each alert the live list's language, so GetAlertString text matches the
                // real-time view.
                c.Language = mConverters.Language;
                // Id goes in column 0, which btnAlertDelete_Click reads to choose the record to
                // delete.
                rows.Add(new object[] { c.Id, c.operate_time.ToString("yyyy-MM-dd HH:mm:ss"), c.SNString, c.FaultState, c.AlertCode, c.GetAlertString() });
            }
            ShowTable(dgvAlert, "id,时间,序列号,FaultState,AlertCode,故障", rows);
        }

        private void SetLanguage()
        {
            // The combo index is used as the language code: 0 for the first item and 1 for the
            // second.
            mConverters.Language = cmbLanguage.SelectedIndex;
            foreach (Converter c in mConverters) c.Language = mConverters.Language;
        }

        /// <summary>
        /// 向监视程序ldwatch发送心跳
        /// </summary>
        private void SendHeartbeat()
        {
            if (mHeartbeatFailed) return;
            try
            {
                // The receiver is found only by its window title; if no such window exists, this
                // tick sends nothing and no error is raised.
                IntPtr hWnd = FindWindow(null, "wdelrelio");
                if (hWnd == IntPtr.Zero) return;
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds.lpData = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Byte count of the timestamp in the system ANSI code page plus one for the
                // terminating zero, so a 19-character timestamp gives 20.
                cds.cbData = Encoding.Default.GetBytes(cds.lpData).Length + 1;
                SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref cds);
            }
            catch (Exception ex)
            {
                mHeartbeatFailed = true;
                SysMsg.AddMsg("心跳:" + ex.Message);
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both views query the database again every time their tab is selected.
            if (tabControl1.SelectedTab == tabHistory) ShowHistory();
            if (tabControl1.SelectedTab == tabAlert) ShowAlert();
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            // Steps back one page, clamped at zero: 40 becomes 20, and 0 stays 0.
            mHistoryStart = Math.Max(0, mHistoryStart - HistoryPageSize);
            ShowHistory();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Rows.Count equals the data rows because adding rows is disabled. A page shorter than
            // 20 rows is the last one, so Next only reloads it.
            if (dgvHistory.Rows.Count == HistoryPageSize) mHistoryStart += HistoryPageSize;
            ShowHistory();
        }

        private void btnAlertRefresh_Click(object sender, EventArgs e)
        {
            ShowAlert();
        }

        private void btnAlertDelete_Click(object sender, EventArgs e)
        {
            // With no row selected, an empty id is passed.
            new ConverterList().Delete_VisitorAlert(dgvAlert.CurrentRow == null ? "" : dgvAlert.CurrentRow.Cells[0].Value.ToString());
            ShowAlert();
        }

        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetLanguage();
            ShowReal();
        }

        private void nudAddress_ValueChanged(object sender, EventArgs e)
        {
            mParas.Address = (byte)nudAddress.Value;
            AppConfig.lastParasAddress = mParas.Address;
            // Each change of address is written to the config at once.
            AppConfig.SaveConfig();
        }

        private void chkQuery_CheckedChanged(object sender, EventArgs e)
        {
            mParas.QueryON = chkQuery.Checked;
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            // DownloadData reports success as a bool, and false is shown as the inverter giving no
            // reply.
            MessageBox.Show(mParas.DownloadData() ? "下发成功" : "下发失败: 逆变器无应答");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Saves the settings first, then spins on ConverterList.lckInt and after it lckIntS,
            // sleeping 10 ms per try; Interlocked.Exchange returns the old value, so 1 means the
            // flag is already taken.
            AppConfig.SaveConfig();
            while (System.Threading.Interlocked.Exchange(ref ConverterList.lckInt, 1) == 1) System.Threading.Thread.Sleep(10);
            while (System.Threading.Interlocked.Exchange(ref ConverterList.lckIntS, 1) == 1) System.Threading.Thread.Sleep(10);
            // The list is rebuilt only while both flags are held, and both are released right
            // afterwards.
            mConverters.CreatConverter(AppConfig.Converters);
            System.Threading.Interlocked.Exchange(ref ConverterList.lckInt, 0);
            System.Threading.Interlocked.Exchange(ref ConverterList.lckIntS, 0);
            // The new converters take the current language, and then the title and grid are
            // refreshed with the saved settings.
            SetLanguage();
            ShowTitle();
            ShowReal();
        }

        private void btnLookLog_Click(object sender, EventArgs e)
        {
            // Logs this month's log file list before opening the log.
            SysMsg.AddMsg("本月日志: " + SysMsg.GetLogFileList(DateTime.Now.Year, DateTime.Now.Month));
            SysMsg.LookLog();
        }
    }
}
