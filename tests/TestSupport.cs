/*
 * Shared helpers for the tests: TestDb makes a fresh temporary database and polls for conditions,
 * Frames builds answer frames and parsed Converter readings, and InverterStub runs
 * stubs/inverter.py on a temporary link used as the serial port. TestDb.Create and InverterStub
 * both write the static System.Config.AppConfig, so create the database before the stub, or the
 * new config drops the stub's port name. Parallel runs are off because tests share that static
 * config, the stub and files beside the program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PowerPlant.Tests
{
    /// <summary>
    /// 测试用: 临时数据库, 建表同Program.Main
    /// </summary>
    static class TestDb
    {
        public static void Create()
        {
            System.Config.AppConfig = new System.Config();
            // A new GUID-named file per call keeps each test's rows apart.
            System.Config.AppConfig.DatabaseFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            SqliteHelper.CreateDB(System.Config.AppConfig.DatabaseFile, false);
            SqliteHelper helper = new SqliteHelper(System.Config.AppConfig.DatabaseFile, false);
            foreach (string sql in new[] { Sql.t_Inverter, Sql.t_VisitorData, Sql.t_AlertList, Sql.t_DayPower, Sql.t_MonthPower })
            {
                Assert.Equal("", helper.ExecuteSql(sql));
            }
        }

        /// <summary>
        /// Polls every 100 ms until done returns true or the time runs out. It returns either way,
        /// so callers assert afterwards.
        /// </summary>
        public static void WaitFor(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end) Thread.Sleep(100);
        }
    }

    /// <summary>
    /// 测试用: 应答帧
    /// </summary>
    static class Frames
    {
        /// <summary>
        /// 地址, 功能码3, 字节数, 数据, CRC
        /// </summary>
        public static byte[] Answer(int address, byte[] data)
        {
            byte[] frame = new byte[data.Length + 5];
            frame[0] = (byte)address;
            frame[1] = 3;
            frame[2] = (byte)data.Length;
            data.CopyTo(frame, 3);
            // The CRC covers address, function, count and data, and is stored high byte first. The
            // count byte only holds lengths up to 255.
            int crc = CRC.CRC16(frame, (ushort)(data.Length + 3));
            frame[data.Length + 3] = (byte)(crc >> 8);
            frame[data.Length + 4] = (byte)crc;
            return frame;
        }

        /// <summary>
        /// 按帧内字节位置写16位寄存器
        /// </summary>
        public static void Put(byte[] data, int frameOffset, int value)
        {
            // frameOffset includes the 3 header bytes, so Put(data, 9, x) writes data[6] and
            // data[7], high byte first. Only the low 16 bits of value are kept.
            data[frameOffset - 3] = (byte)(value >> 8);
            data[frameOffset - 2] = (byte)value;
        }

        /// <summary>
        /// 解析过的一条实时数据和序列号
        /// </summary>
        public static Converter Reading(int address, string sn, int acPower, int fault, DateTime time)
        {
            byte[] data = new byte[68];
            // Every reading gets 12345 at offset 9 and DayPower 125, which is 12.5 after scaling.
            Put(data, 9, 12345);
            Put(data, 13, 125);
            Put(data, 37, acPower);
            Put(data, 45, fault);
            Converter c = new Converter { Address = address };
            Assert.True(c.ParseVisitorDataFromBytes(Answer(address, data)));
            Assert.True(c.ParseSerialNumberFromBytes(Answer(address, Encoding.ASCII.GetBytes(sn.PadRight(16, '\0')))));
            // Set after parsing, so callers can date readings in the past, as the history and
            // energy tests do.
            c.operate_time = time;
            return c;
        }
    }

    /// <summary>
    /// 测试用: 启动stubs/inverter.py模拟逆变器
    /// </summary>
    sealed class InverterStub : IDisposable
    {
        private readonly Process mProcess;
        public readonly string Link = Path.Combine(Path.GetTempPath(), "inv" + Guid.NewGuid().ToString("N"));

        public InverterStub(string args)
        {
            // Walks up from the test binaries' directory until it finds stubs/inverter.py.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "inverter.py"))) dir = Path.GetDirectoryName(dir);
            mProcess = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "inverter.py") + "\" \"" + Link + "\" " + args) { UseShellExecute = false });
            // The stub creates the link file. Waiting up to 10 seconds for it keeps the first port
            // open from racing the stub's start.
            TestDb.WaitFor(() => File.Exists(Link), 10);
            System.Config.AppConfig.PortName = Link;
        }

        public void Dispose()
        {
            mProcess.Kill();
            mProcess.WaitForExit();
        }
    }
}
