/*
 * Loads the ldwatch program under an extern alias, with LdMsg as its own SysMsg, and drives its
 * Form1 inside the test process. Heartbeats go to DefWndProc as WM_COPYDATA messages, and the
 * private timer handler is called by reflection. The tests check how the last-heard time moves on
 * good and bad text, and that silence over five seconds runs Program.MainFileName, logging when
 * that fails.
 */
extern alias ldwatch;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;
using LdMsg = ldwatch::EndPort.SysMsg;

namespace PowerPlant.Tests
{
    public class WatchdogTests
    {
        /// <summary>
        /// ldwatch主窗体, 在本进程内收消息和走定时器
        /// </summary>
        class Watchdog : ldwatch::elrelio.Form1
        {
            /// <summary>
            /// The private dtLastRecvMessage field is read and written by reflection to set up and
            /// check the last heartbeat time.
            /// </summary>
            private static readonly FieldInfo LastHeardField = typeof(ldwatch::elrelio.Form1).GetField("dtLastRecvMessage", BindingFlags.NonPublic | BindingFlags.Instance);

            public DateTime LastHeard
            {
                get { return (DateTime)LastHeardField.GetValue(this); }
                set { LastHeardField.SetValue(this, value); }
            }

            /// <summary>
            /// Marshals a COPYDATASTRUCT holding the text into unmanaged memory and passes it as
            /// lParam of 0x004A, WM_COPYDATA; cbData counts a terminating zero. DestroyStructure
            /// frees the marshaled string before FreeHGlobal frees the block.
            /// </summary>
            public void Receive(string text)
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds.lpData = text;
                cds.cbData = text.Length + 1;
                IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
                Marshal.StructureToPtr(cds, p, false);
                Message m = Message.Create(IntPtr.Zero, 0x004A, IntPtr.Zero, p);
                // Calling DefWndProc directly needs no window handle, so hwnd stays zero.
                DefWndProc(ref m);
                Marshal.DestroyStructure(p, typeof(COPYDATASTRUCT));
                Marshal.FreeHGlobal(p);
            }

            public void Tick()
            {
                typeof(ldwatch::elrelio.Form1).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { null, EventArgs.Empty });
            }
        }

        [Fact]
        public void HeartbeatMovesLastHeardAndBadTextIsLogged()
        {
            using (Watchdog w = new Watchdog())
            {
                w.LastHeard = DateTime.Now.AddMinutes(-1);
                w.Receive("2026-01-02 03:04:05");
                Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), w.LastHeard);

                LdMsg.GetMutMsg();
                w.Receive("not a date");
                // Unparseable text is logged with a DefWndProc: prefix and is expected to reset
                // LastHeard to about now.
                Assert.True((DateTime.Now - w.LastHeard).TotalSeconds < 5);
                Assert.Contains("DefWndProc:", LdMsg.GetMutMsg());
            }
        }

        [Fact]
        public void SilenceOverFiveSecondsStartsTheProgramAndFailedStartIsLogged()
        {
            string dir = Path.GetDirectoryName(typeof(ldwatch::elrelio.Form1).Assembly.Location);
            string marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The target script is written beside the ldwatch assembly and only creates the marker
            // file, which proves it ran.
            File.WriteAllText(Path.Combine(dir, "watchdog_target.sh"), "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x \"" + Path.Combine(dir, "watchdog_target.sh") + "\"").WaitForExit();

            using (Watchdog w = new Watchdog())
            {
                LdMsg.GetMutMsg();
                ldwatch::elrelio.Program.MainFileName = "watchdog_target.sh";
                w.LastHeard = DateTime.Now.AddSeconds(-4);
                w.Tick();
                // Four seconds of silence is under the limit, so the tick starts nothing and logs
                // nothing.
                Assert.Equal("", LdMsg.GetMutMsg());

                ldwatch::elrelio.Program.MainFileName = "missing_target.exe";
                w.LastHeard = DateTime.Now.AddSeconds(-6);
                w.Tick();
                string[] lines = LdMsg.GetMutMsg().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // A missing target logs two lines, the first containing 重启PFCC.
                Assert.Equal(2, lines.Length);
                Assert.Contains("重启PFCC", lines[0]);

                ldwatch::elrelio.Program.MainFileName = "watchdog_target.sh";
                w.LastHeard = DateTime.Now.AddSeconds(-6);
                w.Tick();
                TestDb.WaitFor(() => File.Exists(marker), 10);
                Assert.True(File.Exists(marker));
                // A successful start also resets LastHeard to about now.
                Assert.True((DateTime.Now - w.LastHeard).TotalSeconds < 5);
            }
        }
    }
}
