/*
 * Runs one request and reply at a time over a single shared serial port. SendData holds a lock for
 * the whole exchange. It calls OpenPort, which reuses the port or reopens it when the AppConfig
 * serial settings have changed. It then clears stale input and writes the request. It waits up to
 * about one second for the first byte, then keeps reading until a 50 ms pause passes with nothing
 * new. On timeout or any exception it logs through SysMsg and returns null, and an exception also
 * closes and drops the port so the next call opens it afresh.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using EndPort;
using static System.Config;

namespace PowerPlant
{
    /// <summary>
    /// 串口通讯, 一问一答
    /// </summary>
    public static class DataPort
    {
        public static int lckInt = 0;
        private static SerialPort mPort;
        private static object mLock = new object();

        /// <summary>
        /// 按当前设置打开串口, 设置改变时重新打开
        /// </summary>
        private static void OpenPort()
        {
            // The port is kept only while it is open and every one of the five settings still
            // matches; any difference falls through to close and reopen.
            if (mPort != null && mPort.IsOpen && mPort.PortName == AppConfig.PortName && mPort.BaudRate == AppConfig.Bandrate
                && mPort.Parity == (Parity)AppConfig.Parity && mPort.DataBits == AppConfig.Databits && mPort.StopBits == (StopBits)AppConfig.Stopbits)
                return;
            if (mPort != null) mPort.Close();
            mPort = new SerialPort(AppConfig.PortName, AppConfig.Bandrate, (Parity)AppConfig.Parity, AppConfig.Databits, (StopBits)AppConfig.Stopbits);
            mPort.Open();
        }

        /// <summary>
        /// 发送并等待应答, 无应答返回null
        /// </summary>
        public static byte[] SendData(byte[] data, int length)
        {
            lock (mLock)
            {
                try
                {
                    OpenPort();
                    // Drops leftover bytes so that a late reply to an earlier request is not read
                    // as this answer.
                    mPort.DiscardInBuffer();
                    mPort.Write(data, 0, length);

                    List<byte> recv = new List<byte>();
                    DateTime dtSend = DateTime.Now;
                    while (mPort.BytesToRead == 0)
                    {
                        if ((DateTime.Now - dtSend).TotalMilliseconds > 1000)
                        {
                            SysMsg.AddMsg(string.Format("{0} 无应答", mPort.PortName));
                            return null;
                        }
                        Thread.Sleep(10);
                    }
                    //读到线路静止
                    while (mPort.BytesToRead > 0)
                    {
                        byte[] buf = new byte[mPort.BytesToRead];
                        recv.AddRange(new ArraySegment<byte>(buf, 0, mPort.Read(buf, 0, buf.Length)));
                        // Each 50 ms sleep lets more bytes arrive; once a pause ends with nothing
                        // waiting, the frame is taken as complete.
                        Thread.Sleep(50);
                    }
                    return recv.ToArray();
                }
                catch (Exception ex)
                {
                    SysMsg.AddMsg(AppConfig.PortName + ":" + ex.Message);
                    if (mPort != null) mPort.Close();
                    mPort = null;
                    return null;
                }
            }
        }
    }
}
