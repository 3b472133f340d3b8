/*
 * Runs the Converter save methods and the ConverterList readers against a fresh SQLite file from
 * TestDb.Create, using parsed readings from Frames.Reading as input. The cases show which tables
 * keep one row per inverter or day and which append. They also cover page-wise reads of history
 * and alerts, deleting an alert by id, and how month, year and total energy combine stored days
 * with live inverter values.
 */
using System;
using System.Data;
using System.Linq;
using EndPort;
using Xunit;

namespace PowerPlant.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Counts all rows of a table through a new SqliteHelper on the current test database; an
        /// empty return string from ExecDataSet means the query succeeded.
        /// </summary>
        private static int Rows(string table)
        {
            DataSet ds;
            Assert.Equal("", new SqliteHelper(System.Config.AppConfig.DatabaseFile, false).ExecDataSet("select * from " + table, out ds));
            return ds.Tables[0].Rows.Count;
        }

        [Fact]
        public void ParsedReadingIsStoredOncePerDayAndReadBack()
        {
            TestDb.Create();
            Converter c = Frames.Reading(2, "SN-A", 3000, 0x2, DateTime.Now);
            // Saving the same reading twice shows which tables deduplicate. The serial and the
            // same-day alert and day energy stay at one row each, while live data gets a second
            // row.
            for (int i = 0; i < 2; i++)
            {
                c.SaveSNToDatabase();
                Assert.Equal("", c.SaveDataToDatabase());
                c.SaveAlertToDatabase();
                c.SaveDayPowerToDatabase();
            }
            Assert.Equal(1, Rows("t_Inverter"));
            Assert.Equal(2, Rows("t_VisitorData"));
            Assert.Equal(1, Rows("t_AlertList"));
            Assert.Equal(1, Rows("t_DayPower"));

            ConverterList data = new ConverterList();
            Assert.True(data.Read_VisitorData(DateTime.Now, 0, 10));
            Assert.Equal(2, data.Count);
            Assert.Equal("SN-A", data[0].SNString);
            Assert.Equal(2, data[0].Address);
            Assert.Equal(3000, data[0].ACPower);
            // DayPower comes from the 125 that Frames.Reading writes at frame offset 13, divided
            // by 10 to give 12.5.
            Assert.Equal(12.5, data[0].DayPower, 6);

            ConverterList alerts = new ConverterList();
            Assert.True(alerts.Read_VisitorAlert(DateTime.Now, 0, 10));
            Assert.Equal(0x2, alerts.Single().FaultState);

            ConverterList list = new ConverterList();
            // CreatConverter(2) makes addresses 1 and 2 and fills serials from t_Inverter, so only
            // address 2, saved above as SN-A, gets one.
            list.CreatConverter(2);
            Assert.Null(list[0].SNString);
            Assert.Equal("SN-A", list[1].SNString);

            Converter healthy = Frames.Reading(1, "SN-B", 100, 0, DateTime.Now);
            healthy.SaveAlertToDatabase();
            // A reading with fault 0 adds no alert row, so the count stays at one.
            Assert.Equal(1, Rows("t_AlertList"));
        }

        [Fact]
        public void HistoryIsReadAPageAtATime()
        {
            TestDb.Create();
            DateTime start = DateTime.Now.AddHours(-1);
            for (int i = 0; i < 25; i++)
            {
                Frames.Reading(1, "SN" + i, i, 0, start.AddSeconds(i)).SaveDataToDatabase();
            }
            ConverterList page = new ConverterList();
            // Of 25 readings stamped one second apart, starting at row 10 with a page size of 10
            // returns SN10 through SN19 in time order.
            Assert.True(page.Read_VisitorData(DateTime.Now, 10, 10));
            Assert.Equal(Enumerable.Range(10, 10).Select(i => "SN" + i), page.Select(c => c.SNString));
        }

        [Fact]
        public void AlertIsDeletedByIdAndBadIdRefused()
        {
            TestDb.Create();
            Frames.Reading(1, "SN1", 100, 0x4, DateTime.Now).SaveAlertToDatabase();
            Frames.Reading(2, "SN2", 100, 0x8, DateTime.Now).SaveAlertToDatabase();
            ConverterList alerts = new ConverterList();
            alerts.Read_VisitorAlert(DateTime.Now, 0, 10);

            Assert.True(new ConverterList().Delete_VisitorAlert(alerts[0].Id.ToString()));
            ConverterList left = new ConverterList();
            left.Read_VisitorAlert(DateTime.Now, 0, 10);
            Assert.Equal("SN2", left.Single().SNString);

            SysMsg.GetMutMsg();
            // An empty id is refused with an "Invalid id" message and deletes nothing, so one of
            // the two alerts remains.
            Assert.False(new ConverterList().Delete_VisitorAlert(""));
            Assert.Contains("Invalid id", SysMsg.GetMutMsg());
            Assert.Equal(1, Rows("t_AlertList"));
        }

        [Fact]
        public void MonthYearAndTotalEnergyAddEarlierDaysToInverters()
        {
            TestDb.Create();
            DateTime today = DateTime.Today.AddHours(12);
            DateTime[] days = { today.AddDays(-1), today.AddMonths(-1), today.AddYears(-1), today };
            double[] energy = { 10, 20, 40, 80 };
            for (int i = 0; i < days.Length; i++)
            {
                Converter c = Frames.Reading(1, "SN1", 999, 0, days[i]);
                c.DayPower = energy[i];
                c.SaveDayPowerToDatabase();
            }
            // The expected sums are computed rather than fixed, because yesterday or a month ago
            // can fall in another month or year depending on the run date. Today's stored 80 is
            // skipped.
            double month = 0, year = 0;
            for (int i = 0; i < days.Length; i++)
            {
                if (days[i].Date == today.Date) continue;
                if (days[i].Year == today.Year) year += energy[i];
                if (days[i].Year == today.Year && days[i].Month == today.Month) month += energy[i];
            }

            ConverterList list = new ConverterList();
            list.CreatConverter(2);
            list[0].DayPower = 5;
            list[0].TotalPower = 1000;
            list[1].DayPower = 7;
            list[1].TotalPower = 2000;
            // Today's energy is only the live DayPower of the two inverters, 5 + 7 = 12. Month and
            // year add that to the earlier stored days, and TotalEnergy is just 1000 + 2000 from
            // TotalPower.
            Assert.Equal(12, list.TodayEnergy);
            Assert.Equal(month + 12, list.MonthlyEnergy);
            Assert.Equal(year + 12, list.YearlyEnergy);
            Assert.Equal(3000, list.TotalEnergy);
        }
    }
}
