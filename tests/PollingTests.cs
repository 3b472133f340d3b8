/*
 * Polls inverters served by stubs/inverter.py over a linked serial path and checks how
 * ConverterList and ParasConfig fill in from the answers. Each case builds a new database and
 * starts the stub. It then waits just over five seconds, sends one query round and polls until the
 * results are marked ready.
 */
using System;
using System.Threading;
using Xunit;

namespace PowerPlant.Tests
{
    /// <summary>
    /// 经串口对stubs/inverter.py模拟逆变器
    /// </summary>
    public class PollingTests
    {
        /// <summary>
        /// 启动模拟逆变器, 建count台并查询一轮
        /// </summary>
        private static ConverterList Poll(string stubArgs, int count)
        {
            TestDb.Create();
            using (new InverterStub(stubArgs))
            {
                ConverterList list = new ConverterList();
                list.CreatConverter(count);
                Thread.Sleep(5100);
                list.QueryReal();
                // Ready means the list reports CanUpdate and the static ConverterList.lckInt is
                // back at 0. WaitFor gives up silently after 15 seconds, leaving the asserts to
                // decide.
                TestDb.WaitFor(() => list.CanUpdate && ConverterList.lckInt == 0, 15);
                return list;
            }
        }

        [Fact]
        public void StandInInvertersComeOnlineAndUnservedAddressStaysOffline()
        {
            ConverterList list = Poll("--count 2 --power 1200 --sn INV", 3);
            Assert.True(list[0].IsOnline);
            Assert.True(list[1].IsOnline);
            Assert.False(list[2].IsOnline);
            Assert.Equal("INV1", list[0].SNString);
            Assert.Equal("INV2", list[1].SNString);
            Assert.Equal(1200, list[1].ACPower);
            // PowerNow sums the online inverters, 2 × 1200 = 2400, and the unserved third address
            // adds nothing.
            Assert.Equal(2400, list.PowerNow);
            Assert.Equal(0x0F, list[0].iCanSave);

            list = Poll("--count 2 --sn INV --no-sn 1", 2);
            Assert.Null(list[0].SNString);
            // Without a serial for address 1, that converter keeps a null SNString and iCanSave 0,
            // where a full read above gave 0x0F.
            Assert.Equal(0, list[0].iCanSave);
            Assert.True(list[1].IsOnline);
            Assert.Equal("INV2", list[1].SNString);
        }

        [Fact]
        public void ParametersAreReadDownloadedAndReadBack()
        {
            TestDb.Create();
            using (InverterStub stub = new InverterStub("--count 2"))
            {
                ParasConfig paras = new ParasConfig { Address = 2, QueryON = true };
                Thread.Sleep(5100);
                paras.QueryParas();
                TestDb.WaitFor(() => paras.CanUpdate, 10);
                Assert.Equal(300u, paras.TmReconnect);

                paras.TmReconnect = 450;
                paras.MachineSeries = 9;
                Assert.True(paras.DownloadData());
                // Clearing CanUpdate makes the next wait hold until the fresh read after the
                // download arrives.
                paras.CanUpdate = false;
                Thread.Sleep(5100);
                paras.QueryParas();
                TestDb.WaitFor(() => paras.CanUpdate, 10);
                Assert.Equal(450u, paras.TmReconnect);
                Assert.Equal(9, paras.MachineSeries);

                paras.Address = 7;
                // The stub serves only addresses 1 and 2, so a download to address 7 is expected
                // to fail.
                Assert.False(paras.DownloadData());
            }
        }
    }
}
