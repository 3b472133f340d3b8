/*
 * Checks the Modbus-style frames that Converter and ParasConfig build and parse, using Frames.Put
 * and Frames.Answer to assemble answers with known register values. Parsing has to reject a wrong
 * address or CRC, scale raw registers into engineering values and join register pairs into 32-bit
 * values.
 */
using System.Text;
using Xunit;

namespace PowerPlant.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void QueryFrameHasAddressFunctionRegisterCountAndCrc()
        {
            Converter c = new Converter { Address = 1 };
            // Address 1, function 3, start register 0 and count 0x0022 = 34, followed by two CRC
            // bytes.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x22, 0xC5, 0xD3 }, c.GetQueryData(3, 0, 34));
        }

        [Fact]
        public void LiveAndSerialAnswersAreParsedAndBadFramesRefused()
        {
            byte[] data = new byte[68];
            Frames.Put(data, 3, 7);
            Frames.Put(data, 7, 0x0001);
            Frames.Put(data, 9, 0x0002);
            Frames.Put(data, 13, 125);
            Frames.Put(data, 19, 2301);
            Frames.Put(data, 23, 1000);
            Frames.Put(data, 37, 3000);
            Frames.Put(data, 39, 5001);
            Frames.Put(data, 43, 0x0001);
            Frames.Put(data, 45, 0x0040);
            Frames.Put(data, 51, 355);
            Frames.Put(data, 69, 1500);
            // Frame offsets include the 3 header bytes, so offset 69 writes the last two of the 68
            // data bytes.
            byte[] live = Frames.Answer(1, data);

            Converter c = new Converter { Address = 1 };
            Assert.True(c.ParseVisitorDataFromBytes(live));
            Assert.Equal(7, c.Model);
            // Offsets 7 and 9 form one 32-bit value, 0x0001 high and 0x0002 low, so TotalPower is
            // 65538 / 10 = 6553.8. FaultState joins offsets 43 and 45 the same way into 0x10040.
            Assert.Equal(0x10002 / 10.0, c.TotalPower, 6);
            Assert.Equal(12.5, c.DayPower, 6);
            // Voltage 2301 and temperature 355 are divided by 10, and frequency 5001 by 100.
            Assert.Equal(230.1, c.PhaseRV, 6);
            Assert.Equal(1000, c.PhaseRP);
            Assert.Equal(3000, c.ACPower);
            Assert.Equal(50.01, c.Frequency, 6);
            Assert.Equal(0x10040, c.FaultState);
            Assert.Equal(35.5, c.Temperature, 6);
            Assert.Equal(1500, c.PV2_P);

            Assert.False(new Converter { Address = 2 }.ParseVisitorDataFromBytes(live));
            // Flipping one bit of a data byte breaks the CRC, so the same frame is now refused.
            live[20] ^= 0x01;
            Assert.False(new Converter { Address = 1 }.ParseVisitorDataFromBytes(live));

            byte[] sn = Frames.Answer(1, Encoding.ASCII.GetBytes("AB12345678\0\0\0\0\0\0"));
            Assert.True(c.ParseSerialNumberFromBytes(sn));
            // Trailing zero bytes of the 16-byte serial are dropped.
            Assert.Equal("AB12345678", c.SNString);
            sn[sn.Length - 1] ^= 0x01;
            Assert.False(new Converter().ParseSerialNumberFromBytes(sn));
        }

        [Fact]
        public void MaintenanceAnswerIsParsedAndDownloadFrameBuilt()
        {
            byte[] data = new byte[224];
            Frames.Put(data, 3, 0x0102);
            Frames.Put(data, 7, 300);
            Frames.Put(data, 9, 2760);
            Frames.Put(data, 59, 7);
            Frames.Put(data, 63, 5);
            Frames.Put(data, 87, 2301);
            ParasConfig p = new ParasConfig { Address = 3 };
            Assert.True(p.ParseFromBytes_15000(Frames.Answer(3, data)));
            Assert.True(p.CanUpdate);
            Assert.Equal(0x0102u, p.FunctionMask);
            Assert.Equal(300u, p.TmReconnect);
            Assert.Equal(2760, p.VoltageLimitUpOutside);
            Assert.Equal(7, p.ReadDspAddress);
            Assert.Equal(5, p.MachineSeries);
            Assert.Equal(230.1, p.Power_VRS, 6);

            byte[] down = p.GetDownloadData();
            Assert.Equal(120, down.Length);
            Assert.Equal(new byte[] { 3, 16, 0, 0, 0, 33, 0x55 }, new[] { down[0], down[1], down[2], down[3], down[4], down[5], down[6] });
            // Register values go out high byte first: FunctionMask 0x0102 and MachineSeries 5 at
            // bytes 10–13, and TmReconnect 300 = 0x012C and 2760 = 0x0AC8 at bytes 18–21.
            Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x05 }, new[] { down[10], down[11], down[12], down[13] });
            Assert.Equal(new byte[] { 0x01, 0x2C, 0x0A, 0xC8 }, new[] { down[18], down[19], down[20], down[21] });
            // The CRC covers only the first 72 of the 120 bytes and sits at 72 and 73, high byte
            // first.
            int crc = CRC.CRC16(down, 72);
            Assert.Equal(new byte[] { (byte)(crc >> 8), (byte)crc }, new[] { down[72], down[73] });

            byte[] bad = Frames.Answer(3, data);
            bad[100] ^= 0x01;
            Assert.False(new ParasConfig().ParseFromBytes_15000(bad));
        }
    }
}
