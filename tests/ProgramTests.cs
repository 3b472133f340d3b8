/*
 * Runs the monitor end to end in two ways. First it starts a separate mono process with no config
 * or database and checks the log, the recreated Config.xml and the five tables. Then it opens the
 * main form in this process against the inverter stub and checks the grid, the total label, a
 * language switch and a new inverter count saved through btnSave.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PowerPlant.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Works like TestDb.WaitFor but pumps the WinForms message loop every 50 ms, so the form's
        /// timers and grid updates run on this thread while it waits.
        /// </summary>
        private static void WaitUi(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
        }

        [Fact]
        public void StartCreatesConfigAndTablesLogsAndRunsTheMainWindow()
        {
            string dir = System.Config.CurrDirectory;
            string db = Path.Combine(dir, "PowerPlant.db");
            File.Delete(db);
            File.Delete(Path.Combine(dir, "Config.xml"));
            string log = EndPort.SysMsg.GetCurrLogFileName();
            // Only log text written after this point is searched, so lines from earlier runs on
            // the same day can't satisfy the checks.
            string before = File.Exists(log) ? File.ReadAllText(log) : "";
            Func<string> started = () => File.ReadAllText(log).Substring(before.Length);

            Process p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "SolarMonitor.exe") + "\"") { UseShellExecute = false });
            try
            {
                TestDb.WaitFor(() => started().Contains("查询 ID:01"), 30);
            }
            finally
            {
                // pkill -P ends the children of the mono process first, then mono itself is killed
                // if it is still running.
                Process.Start("pkill", "-P " + p.Id).WaitForExit();
                if (!p.HasExited) p.Kill();
            }
            Assert.Contains("start EF", started());
            Assert.Contains("查询 ID:01", started());
            Assert.True(File.Exists(Path.Combine(dir, "Config.xml")));
            DataSet ds;
            Assert.Equal("", new SqliteHelper(db, false).ExecDataSet("select name from sqlite_master where type='table' order by name", out ds));
            // The query sorts table names, which gives this fixed comma-joined list.
            Assert.Equal("t_AlertList,t_DayPower,t_Inverter,t_MonthPower,t_VisitorData", string.Join(",", ds.Tables[0].AsEnumerable().Select(r => r[0])));
        }

        [Fact]
        public void MainWindowShowsPolledInvertersSwitchesLanguageAndTakesNewCount()
        {
            TestDb.Create();
            System.Config.AppConfig.Converters = 2;
            using (InverterStub stub = new InverterStub("--count 2 --power 2500 --fault 0x2"))
            using (mainform form = new mainform())
            {
                form.Show();
                DataGridView grid = (DataGridView)form.Controls.Find("dgvReal", true)[0];
                Func<int, int, string> cell = (row, col) => grid.Rows[row].Cells[col].Value.ToString();
                // Waits up to 20 seconds for both rows to appear and for the second row's status
                // column (index 2) to read 在线.
                WaitUi(() => grid.Rows.Count == 2 && cell(1, 2) == "在线", 20);
                Assert.Equal("在线", cell(0, 2));
                Assert.Equal("在线", cell(1, 2));
                Assert.Equal("SN2", cell(1, 1));
                Assert.Equal("未接电网,", cell(0, 7));
                // The total is 2 × 2500 W from the two stub inverters.
                Assert.Contains("5000.00 W", form.Controls.Find("lblTotal", true)[0].Text);

                ((ComboBox)form.Controls.Find("cmbLanguage", true)[0]).SelectedIndex = 1;
                // The fault text in column 7 follows the language selection, changing from the
                // Chinese text for fault 0x2 to English.
                Assert.Equal("No Grid Connect,", cell(0, 7));

                ((TabControl)form.Controls.Find("tabControl1", true)[0]).SelectedIndex = 4;
                System.Config.AppConfig.Converters = 3;
                ((Button)form.Controls.Find("btnSave", true)[0]).PerformClick();
                // After saving with Converters set to 3, the grid gains a row for an address the
                // stub doesn't serve, and the count is written to Config.xml.
                Assert.Equal(3, grid.Rows.Count);
                Assert.Equal("离线", cell(2, 2));
                Assert.Equal(3, System.Config.LoadConfig().Converters);
            }
        }
    }
}
