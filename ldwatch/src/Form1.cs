/*
 * Runs as a hidden watchdog that restarts the watched program when its heartbeats stop. Heartbeats
 * arrive as WM_COPYDATA messages in DefWndProc, which writes their timestamp into
 * dtLastRecvMessage. The two-second timer reads that same field and, once more than five seconds
 * have passed, logs the event and launches the program again. The timer and the message handler
 * share no other state.
 */
using System;
using System.Windows.Forms;

using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace elrelio
{
    public partial class Form1 : Form
    {
        const int WM_COPYDATA = 0x004A;
        public static string DesFile = "";

        
        /// <summary>
        /// Laid out to match the Win32 COPYDATASTRUCT so GetLParam can copy it from the pointer
        /// carried in lParam; lpData is read as an ANSI string.
        /// </summary>
        public struct COPYDATASTRUCT //进程间传递的结构体
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }


        public Form1()
        {
            InitializeComponent();
            WindowState = FormWindowState.Minimized;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.Visible = false;
            timer1.Start();
        }

        DateTime dtLastRecvMessage = DateTime.Now; //最后独到PFCC的报文时间
        /// <summary>
        /// 2秒定时器，监控PFCC通讯
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // With the 2000 ms interval, a heartbeat last seen 6 s before a tick gives 6 > 5 and a
            // restart, so silence is caught within about seven seconds.
            TimeSpan ts = DateTime.Now - dtLastRecvMessage;

            // A negative span, caused by the clock moving back or a heartbeat stamped in the
            // future, resets the reference time instead of waiting for it to pass.
            if (ts.TotalSeconds < 0) dtLastRecvMessage = DateTime.Now;

            if (ts.TotalSeconds > 5)
            {
                EndPort.SysMsg.AddMsg("重启PFCC");
                // Resetting before the launch gives the new process a fresh five seconds to send
                // its first heartbeat.
                dtLastRecvMessage = DateTime.Now;
                RunPFCC();
            }
        }

        /// <summary>
        /// 启动PFCC程序
        /// </summary>
        void RunPFCC()
        {
            // The executable is looked up beside this one, named by the first command-line
            // argument or PFCC_PC.exe when none was given.
            string strSPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName) + (string.IsNullOrEmpty(Program.MainFileName) ? "\\PFCC_PC.exe" : "\\" + Program.MainFileName); //根据指定文件名查找文件名
            try
            {
                Process.Start(strSPath);
            }
            catch (Exception ex)
            {
                EndPort.SysMsg.AddMsg(ex.Message);
            }
        }
        /// <summary>
        /// 监听程序的响应指令
        /// </summary>
        /// <param name="m"></param>
        protected override void DefWndProc(ref Message m)//监听消息
        {
            switch (m.Msg)
            {
                case WM_COPYDATA:
                    COPYDATASTRUCT cds = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                    //接受接收到的值，根据消息类型相应操作
                    try
                    {
                        // The sender's text becomes the heartbeat time, so the sender's clock and
                        // format decide the span; text that cannot be parsed still counts as a
                        // heartbeat received now.
                        dtLastRecvMessage = Convert.ToDateTime(cds.lpData);
                    }
                    catch (Exception ex)
                    {
                        dtLastRecvMessage = DateTime.Now;
                        EndPort.SysMsg.AddMsg("DefWndProc:" + ex.Message);
                    }

                    break;
                default:
                    base.DefWndProc(ref m);
                    break;
            }

        }






    }
}
