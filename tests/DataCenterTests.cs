/*
 * Checks the static DataCenter converters. HtmlTo* strip trailing unit text and an optional 0x
 * prefix before parsing, and return 0 on unparseable or empty text. DbTo* map DBNull or null to
 * "", 0, 0.0 or DateTime.MinValue and pass real values through.
 */
using System;
using EndPort;
using Xunit;

namespace PowerPlant.Tests
{
    public class DataCenterTests
    {
        [Fact]
        public void HtmlTextLosesUnitsAndHexPrefix()
        {
            Assert.Equal(230, DataCenter.HtmlToInt("230V"));
            Assert.Equal(50u, DataCenter.HtmlToUint("50HZ"));
            Assert.Equal(230u, DataCenter.HtmlToUint("230 V"));
            // With base 16 the 0x prefix is dropped in either letter case, so 0x1A and 0x1a both
            // give 26.
            Assert.Equal(26, DataCenter.HtmlToInt("0x1A", 16));
            Assert.Equal(26u, DataCenter.HtmlToUint("0x1a", 16));
            Assert.Equal(12.5, DataCenter.HtmlToDouble("12.5KWH"));
            Assert.Equal(0, DataCenter.HtmlToInt("abc"));
            Assert.Equal(0u, DataCenter.HtmlToUint(""));
        }

        [Fact]
        public void DbValuesFallBackOnNullAndBadDates()
        {
            Assert.Equal("", DataCenter.DbToString(DBNull.Value));
            Assert.Equal(0, DataCenter.DbToInt(DBNull.Value));
            Assert.Equal(0.0, DataCenter.DbToDouble(null));
            Assert.Equal(DateTime.MinValue, DataCenter.DbToDateTime(DBNull.Value));
            Assert.Equal("SN1", DataCenter.DbToString("SN1"));
            Assert.Equal(42, DataCenter.DbToInt(42L));
            Assert.Equal(2.5, DataCenter.DbToDouble(2.5));
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), DataCenter.DbToDateTime("2026-01-02 03:04:05"));

            // Draining SysMsg first means the Contains check below sees only the message logged by
            // the failed date parse.
            SysMsg.GetMutMsg();
            Assert.Equal(DateTime.MinValue, DataCenter.DbToDateTime("not a date"));
            Assert.Contains("DbToDateTime:", SysMsg.GetMutMsg());
        }
    }
}
