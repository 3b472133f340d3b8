/*
 * Checks that System.Config persists as Config.xml in the program directory. Defaults are written
 * when the file is missing, and each set field survives a save and reload. Also checks that SysMsg
 * removes a log dated 31 days back and lists the current month's logs.
 */
using System;
using System.IO;
using EndPort;
using Xunit;

namespace PowerPlant.Tests
{
    public class SettingsAndLogTests
    {
        [Fact]
        public void SettingsAreSavedBesideTheProgramAndLoadedBack()
        {
            string file = Path.Combine(System.Config.CurrDirectory, "Config.xml");
            File.Delete(file);
            // With no file present, LoadConfig returns defaults (port COM1) and writes Config.xml.
            Assert.Equal("COM1", System.Config.LoadConfig().PortName);
            Assert.True(File.Exists(file));

            System.Config c = new System.Config();
            c.PortName = "/dev/ttyUSB9";
            c.Bandrate = 19200;
            c.Parity = 2;
            c.SampleInterval = 30;
            c.Converters = 4;
            c.CompanyName = "阳光电站";
            c.Price = 0.45;
            c.MonetaryUnitInext = 2;
            c.SaveConfig();
            System.Config loaded = System.Config.LoadConfig();
            Assert.Equal("/dev/ttyUSB9", loaded.PortName);
            Assert.Equal(19200, loaded.Bandrate);
            Assert.Equal(2, loaded.Parity);
            Assert.Equal(30, loaded.SampleInterval);
            Assert.Equal(4, loaded.Converters);
            Assert.Equal("阳光电站", loaded.CompanyName);
            Assert.Equal(0.45, loaded.Price);
            // MonetaryUnitInext 2 is expected to make MonetaryUnit() return ￥.
            Assert.Equal("￥", loaded.MonetaryUnit());
        }

        [Fact]
        public void OldLogsAreDeletedAndAMonthsLogsListed()
        {
            SysMsg.AddMsg("log test " + Guid.NewGuid());
            string today = SysMsg.GetCurrLogFileName();
            Assert.True(File.Exists(today));
            // The old file uses the same yyyyMMdd_SolarMonitor.log naming as current logs but is
            // dated 31 days back, so DeleteOldFile treats it as expired.
            string old = Path.Combine(SysMsg.GetCurrLogDirectory(), DateTime.Now.AddDays(-31).ToString("yyyyMMdd") + "_SolarMonitor.log");
            File.WriteAllText(old, "old");

            SysMsg.GetMutMsg();
            SysMsg.DeleteOldFile();
            // An empty message buffer shows the deletion logged no error.
            Assert.Equal("", SysMsg.GetMutMsg());
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(today));
            Assert.Contains(Path.GetFileNameWithoutExtension(today), SysMsg.GetLogFileList(DateTime.Now.Year, DateTime.Now.Month).Split(','));
        }
    }
}
