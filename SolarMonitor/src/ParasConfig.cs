/*
 * Mirrors a block of device maintenance parameters in properties, fills them from a register-read
 * reply, and writes a subset back in a write frame. QueryParas is meant to be called repeatedly.
 * It limits itself to one request every five seconds and runs the exchange on a thread-pool
 * thread, holding the shared DataPort.lckInt flag while it does. GetQueryData builds that request,
 * and ParseFromBytes_15000 checks the reply's CRC and decodes it into the properties. DownloadData
 * sends the frame from GetDownloadData on the caller's thread and reports success when any reply
 * arrives. Multi-byte values on the wire are big-endian 16-bit words, and both frame builders put
 * the CRC high byte first.
 */
using System;
using System.Threading;
using EndPort;

namespace PowerPlant
{
    /// <summary>
    /// State here is touched from two threads: the caller's thread runs QueryParas and
    /// DownloadData, while a pool thread overwrites the properties, OnQuery and dtQrLast when a
    /// query completes.
    /// </summary>
    public class ParasConfig
    {
        #region 维护数据参数

        /// <summary>
        /// QueryParas returns at once while this is false, so no read request goes out; setting it
        /// true starts polling on the next call once five seconds have passed since dtQrLast.
        /// </summary>
        public bool    QueryON { get; set; }//是否轮询维护参数
        /// <summary>
        /// Written into byte 0 of both the read request and the write frame; ParseFromBytes_15000
        /// does not change it.
        /// </summary>
        public byte    Address { get; set; }
        public byte    FunctionCode { get; set; }
        /// <summary>
        /// ParseFromBytes_15000 overwrites this with the reply's byte count, and GetDownloadData
        /// sets it to 33 as the write frame's register count, so its value depends on which of the
        /// two ran last.
        /// </summary>
        public byte    DataLength { get; set; }
        /// <summary>
        /// Read from reply bytes 3-4 and written to write-frame bytes 10-11.
        /// </summary>
        public uint    FunctionMask { get; set; }
        /// <summary>
        /// Sent at write-frame bytes 14-15; the read reply does not update it, so it keeps whatever
        /// value the caller last set.
        /// </summary>
        public uint    TmStopMachine { get; set; }
        public uint    TmRunCheck { get; set; }
        public uint    TmReconnect { get; set; }
        /// <summary>
        /// The four VoltageLimit values hold whole numbers. The parser stores the signed 16-bit
        /// word without scaling, and GetDownloadData casts back to Int16, dropping any fraction, so
        /// 250.9 is sent as 250.
        /// </summary>
        public double  VoltageLimitUpInside { get; set; }
        public double  VoltageLimitDownInside { get; set; }
        public double  VoltageLimitUpOutside { get; set; }
        public double  VoltageLimitDownOutside { get; set; }
        public int    TmVoltageLimitUpInside { get; set; }
        public int    TmVoltageLimitUpOutside { get; set; }
        public int    FrequencyLimitUpOutside { get; set; }
        public int    FrequencyLimitUpInside { get; set; }
        public int    FrequencyLimitDownInside { get; set; }
        public int    FrequencyLimitDownOutside { get; set; }
        public int    TmFrequencyLimitUpInside { get; set; }
        public int    TmFrequencyLimitDownInside { get; set; }
        /// <summary>
        /// Like the voltage limits, this is read as a raw signed word and sent after an Int16 cast,
        /// so a fraction set here is lost on download.
        /// </summary>
        public double    PF_SetValue{get;set;}
        public double    Power_SetValue{get;set;}
        public int    PV1_V_Emend{get;set;}
        public int    PV2_V_Emend{get;set;}
        public int    R_V_Emend{get;set;}
        public int    S_V_Emend{get;set;}
        public int    T_V_Emend{get;set;}
        public int    R_P_Emend{get;set;}
        public int    S_P_Emend{get;set;}
        public int    T_P_Emend{get;set;}
        public int    InputMode{get;set;}
        public int    EnableSendOfDsp{get;set;}
        public int    RemoteControl{get;set;}
        public int    ReadDspAddress{get;set;}
        public int    SystemState{get;set;}
        public int    MachineSeries{get;set;}
        public int    InputType{get;set;}
        public int    MPPTMode{get;set;}
        public int    MPPT1{get;set;}
        public int    MPPT2{get;set;}
        public int    Boost1State{get;set;}
        public int    Boost2State{get;set;}
        public int    Boost1CMD{get;set;}
        public int    Boost2CMD{get;set;}
        /// <summary>
        /// VertionDateH and VertionDateL are decoded without the Int16 cast, so they range from 0
        /// to 65535; the parser does not fill VertionDate.
        /// </summary>
        public int    VertionDateH{get;set;}
        public int    VertionDateL{get;set;}
        public int    VertionDate{get;set;}
        public int    Phase{get;set;}
        /// <summary>
        /// Power_VRS through Total_VPower are signed words divided by 10: bytes 0x08,0xFC give 2300
        /// and then 230.0, and 0xFF,0xF6 give -10 and then -1.0.
        /// </summary>
        public double    Power_VRS{get;set;}
        public double    Power_VST{get;set;}
        public double    Power_VTR{get;set;}
        public double    Contravariant_VRS{get;set;}
        public double    Contravariant_VST{get;set;}
        public double    Contravariant_VTR{get;set;}
        public double    ImpedanceRx{get;set;}
        public double    ImpedanceRy{get;set;}
        public double    Contravariant_VRS_Diff{get;set;}
        public double    Contravariant_VST_Diff{get;set;}
        public double    Contravariant_VTR_Diff{get;set;}
        public double    Total_Power{get;set;}
        public double    Total_RPower{get;set;}
        public double    Total_VPower{get;set;}
        public int    DC_R{get;set;}
        public int    DC_S{get;set;}
        public int    DC_T{get;set;}
        public int    LeakCurrent{get;set;}
        public int    MachineFunctionCode{get;set;}
        /// <summary>
        /// Scaled by 10 like the values above but decoded as unsigned, so 0xFF,0xFF gives 6553.5
        /// rather than -0.1.
        /// </summary>
        public double    VLimitUpOutside{get;set;}
        public double    VLimitUpInside{get;set;}
        public int    TmVLimitUp{get;set;}
        public int    VLimitDownInside{get;set;}
        public int    VLimitDownOutside{get;set;}
        public int    TmVLimitDown{get;set;}
        /// <summary>
        /// Reserve1 through PV2V_ratio are decoded as unsigned words, from 0 to 65535.
        /// </summary>
        public uint    Reserve1{get;set;}
        public uint    Reserve2{get;set;}
        public uint    Reserve3{get;set;}
        public uint    Reserve4{get;set;}
        public uint    PV1_give{get;set;}
        public uint    PV1_adc{get;set;}
        public uint    PV2_give{get;set;}
        public uint    PV2_adc{get;set;}
        public uint    Bus_give{get;set;}
        public uint    BUs_adc{get;set;}
        public uint    Max_GridP{get;set;}
        public uint    Max_GridI{get;set;}
        public uint    Max_PVP{get;set;}
        public uint    Max_PVI{get;set;}
        public uint    Max_Id{get;set;}
        public uint    Max_Idcon{get;set;}
        public uint    Limit_GridP{get;set;}
        public uint    Limit_GridF{get;set;}
        public uint    Limit_PV1P{get;set;}
        public uint    Limit_PV2P{get;set;}
        public uint    Limit_Back{get;set;}
        public uint    Limit_Temp{get;set;}
        public uint    GridVR_ratio{get;set;}
        public uint    GridVS_ratio{get;set;}
        public uint    GridVT_ratio{get;set;}
        public uint    GridPR_ratio{get;set;}
        public uint    GridPS_ratio{get;set;}
        public uint    GridPT_ratio{get;set;}
        public uint    PV1V_ratio{get;set;}
        public uint    PV2V_ratio{get;set;}
        /// <summary>
        /// DSP_Catch and ID01 to ID15 are the last sixteen words read, reply bytes 197 to 228,
        /// decoded as signed.
        /// </summary>
        public int    DSP_Catch{get;set;}
        public int    ID01{get;set;}
        public int    ID02{get;set;}
        public int    ID03{get;set;}
        public int    ID04{get;set;}
        public int    ID05{get;set;}
        public int    ID06{get;set;}
        public int    ID07{get;set;}
        public int    ID08{get;set;}
        public int    ID09{get;set;}
        public int    ID10{get;set;}
        public int    ID11{get;set;}
        public int    ID12{get;set;}
        public int    ID13{get;set;}
        public int    ID14{get;set;}
        public int    ID15{get;set;}
        /// <summary>
        /// No method of this class assigns it; ParseFromBytes_15000 checks the reply CRC in a local
        /// variable.
        /// </summary>
        public int    Crc{get;set;}
        /// <summary>
        /// Copies bytes 3 to 18 of btData into SerialNumber in reverse order: SerialNumber[0] gets
        /// btData[18] and SerialNumber[15] gets btData[3]. btData needs at least 19 bytes, or an
        /// IndexOutOfRangeException escapes, since nothing here catches it. No CRC is checked.
        /// </summary>
        public void LoadFromBytes_10000(byte[] btData)
        {
            for (int n = 0; n < 16; n++)
            {
                SerialNumber[n] = btData[18-n];
            }
        }
        /// <summary>
        /// Set true once a reply passes the CRC check in ParseFromBytes_15000 and never cleared in
        /// this class, so it marks that at least one reply with a matching CRC has been decoded.
        /// </summary>
        public bool CanUpdate { get;set;}
        #region 主信息查询
        /// <summary>
        /// Builds an 8-byte request: address, Cmd, then the start register and register count as
        /// big-endian words, then the CRC16 of the first six bytes with its high byte at index 6.
        /// Only the low 16 bits of Reg and dataleng are kept, so Reg 0x3a98 becomes 0x3A, 0x98.
        /// </summary>
        public byte[] GetQueryData(int Cmd, int Reg, int dataleng)
        {
            byte[] buffer = new byte[8];

            buffer[0] = Address; //modbus地址域

            buffer[1] = (byte)Cmd;//modbus功能码

            buffer[2] = (byte)(Reg >> 8);//启始地址高字节
            buffer[3] = (byte)(Reg);//启始地址低字节

            buffer[4] = (byte)(dataleng >> 8);//数据帧长度高字节
            buffer[5] = (byte)(dataleng);//数据帧长度低字节

            //求出CRC校验码
            int crc = CRC.CRC16(buffer, 6);

            buffer[6] = (byte)(crc >> 8);
            buffer[7] = (byte)(crc);

            return buffer;
        }
        /// <summary>
        /// Set by QueryParas before queuing the work item and cleared by the work item after the
        /// exchange, which keeps later QueryParas calls from queuing another query while one is
        /// pending.
        /// </summary>
        bool OnQuery = false;
        /// <summary>
        /// Starts at construction time, so the first request goes out only five seconds after the
        /// object is created; the work item refreshes it after every attempt, whether or not a
        /// reply came.
        /// </summary>
        DateTime dtQrLast = DateTime.Now;
        /// <summary>
        /// Returns immediately; the decoded values appear in the properties later, when the pool
        /// thread finishes, so callers read them on later passes.
        /// </summary>
        public void QueryParas()
        {
            if ((OnQuery) || (QueryON == false)) return;

            TimeSpan ts = DateTime.Now - dtQrLast;
            // A clock that moved backwards gives a negative elapsed time; resetting dtQrLast
            // restarts the five-second wait from now. This call still returns at the next check,
            // because ts is not recomputed.
            if (ts.TotalSeconds < 0)
            {
                dtQrLast = DateTime.Now;
            }

            // Five-second gap between query attempts, measured from the end of the previous
            // attempt.
            if (ts.TotalSeconds < 5) return;

            OnQuery = true;

            // The port round trip runs on a pool thread so the caller is not blocked while waiting
            // for the reply.
            ThreadPool.QueueUserWorkItem(q =>
            {
                while (true)
                {
                    // Spins until it swaps lckInt from 0 to 1; a 0 return means this thread now
                    // holds the flag. Any other holder must write 0 back, or this loop keeps
                    // spinning with no sleep.
                    if (Interlocked.Exchange(ref DataPort.lckInt, 1) == 0)
                    {
                        SysMsg.AddMsg("开始查询维护数据");

                        // Function 0x03 from register 0x3a98 (15000 decimal, the number in the
                        // parser's name) for 112 registers. A full reply carries 224 data bytes
                        // and is 229 bytes with header and CRC, which matches index 228, the
                        // highest one ParseFromBytes_15000 reads.
                        byte[] buffer = GetQueryData(0x03, 0x3a98, 112);

                        byte[] btRt = DataPort.SendData(buffer, buffer.Length);

                        // A null reply skips parsing but still resets the timer and releases the
                        // flag below, so the next attempt waits another five seconds.
                        if (btRt != null)
                        {
                            string strRecv = "";
                            for (int m = 0; m < btRt.Length; m++)
                            {
                                strRecv += string.Format("0x{0:X2},", btRt[m]);
                            }

                            SysMsg.AddMsg(strRecv);

                            // False means a frame too short for its CRC or a CRC mismatch; the
                            // properties keep their earlier values in that case.
                            if (ParseFromBytes_15000(btRt) == false)
                                SysMsg.AddMsg("解析实时数据失败");
                        }

                        // dtQrLast and OnQuery are reset before lckInt is released, and the break
                        // ends the spin loop so the work item finishes.
                        dtQrLast = DateTime.Now;
                        OnQuery = false;

                        Interlocked.Exchange(ref DataPort.lckInt, 0);
                        break;
                    }
                }
            });
        }
        #endregion

        /// <summary>
        /// Expects a read reply laid out as address, function code, byte count, data, then CRC high
        /// and low bytes. Byte 2 gives the data length leng; the CRC sits at leng+3 and leng+4 and
        /// covers the first leng+3 bytes. For a 224-byte payload, bytes 0-226 are checked against
        /// bytes 227-228.
        /// </summary>
        public bool ParseFromBytes_15000(byte[] btData)
        {
            try
            {
                int leng = btData[2];
                // A frame shorter than leng+5 bytes throws here, and the catch turns that into a
                // logged false return.
                int crcHave = (btData[leng + 3] << 8) | btData[leng + 4];

                int crc = CRC.CRC16(btData, (ushort)(leng + 3));

                if (crc != crcHave) return false;

            }
            catch (Exception ex)
            {
                SysMsg.AddMsg(ex.Message);
                return false;
            }

            // Set before decoding, so it becomes true even if decoding below stops partway.
            CanUpdate = true;

            // Each value is a big-endian word at offset 3+2k. A frame too short for a later field
            // throws partway through: fields before it keep their new values, the rest keep their
            // old ones, and the method still returns true.
            try
            {
                FunctionCode = btData[1];
                DataLength = btData[2];
                FunctionMask = (uint)(btData[3] << 8) | (btData[4]);
                TmRunCheck = (uint)(btData[5] << 8) | (btData[6]);
                TmReconnect = (uint)(btData[7] << 8) | (btData[8]);
                // The Int16 cast turns words of 0x8000 and above negative, so 0xFF,0x38 is stored
                // as -200.
                VoltageLimitUpOutside = (Int16)((btData[9] << 8) | (btData[10]));
                VoltageLimitUpInside = (Int16)((btData[11] << 8) | (btData[12]));
                VoltageLimitDownInside = (Int16)((btData[13] << 8) | (btData[14]));
                VoltageLimitDownOutside = (Int16)((btData[15] << 8) | (btData[16]));
                TmVoltageLimitUpInside = (Int16)((btData[17] << 8) | (btData[18]));
                TmVoltageLimitUpOutside = (Int16)((btData[19] << 8) | (btData[20]));
                FrequencyLimitUpOutside = (Int16)((btData[21] << 8) | (btData[22]));
                FrequencyLimitUpInside = (Int16)((btData[23] << 8) | (btData[24]));
                FrequencyLimitDownInside = (Int16)((btData[25] << 8) | (btData[26]));
                FrequencyLimitDownOutside = (Int16)((btData[27] << 8) | (btData[28]));
                TmFrequencyLimitUpInside = (Int16)((btData[29] << 8) | (btData[30]));
                TmFrequencyLimitDownInside = (Int16)((btData[31] << 8) | (btData[32]));
                PF_SetValue = (Int16)((btData[33] << 8) | (btData[34]));
                Power_SetValue = (Int16)((btData[35] << 8) | (btData[36]));
                PV1_V_Emend = (Int16)((btData[37] << 8) | (btData[38]));
                PV2_V_Emend = (Int16)((btData[39] << 8) | (btData[40]));
                R_V_Emend = (Int16)((btData[41] << 8) | (btData[42]));
                S_V_Emend = (Int16)((btData[43] << 8) | (btData[44]));
                T_V_Emend = (Int16)((btData[45] << 8) | (btData[46]));
                R_P_Emend = (Int16)((btData[47] << 8) | (btData[48]));
                S_P_Emend = (Int16)((btData[49] << 8) | (btData[50]));
                T_P_Emend = (Int16)((btData[51] << 8) | (btData[52]));
                InputMode = (Int16)((btData[53] << 8) | (btData[54]));
                EnableSendOfDsp = (Int16)((btData[55] << 8) | (btData[56]));
                RemoteControl = (Int16)((btData[57] << 8) | (btData[58]));
                ReadDspAddress = (Int16)((btData[59] << 8) | (btData[60]));
                SystemState = (Int16)((btData[61] << 8) | (btData[62]));
                MachineSeries = (Int16)((btData[63] << 8) | (btData[64]));
                InputType = (Int16)((btData[65] << 8) | (btData[66]));
                MPPTMode = (Int16)((btData[67] << 8) | (btData[68]));
                MPPT1 = (Int16)((btData[69] << 8) | (btData[70]));
                MPPT2 = (Int16)((btData[71] << 8) | (btData[72]));
                Boost1State = (Int16)((btData[73] << 8) | (btData[74]));
                Boost2State = (Int16)((btData[75] << 8) | (btData[76]));
                Boost1CMD = (Int16)((btData[77] << 8) | (btData[78]));
                Boost2CMD = (Int16)((btData[79] << 8) | (btData[80]));
                VertionDateH = ((btData[81] << 8) | (btData[82]));
                VertionDateL = ((btData[83] << 8) | (btData[84]));
                Phase = (Int16)((btData[85] << 8) | (btData[86]));
                Power_VRS = (double)(Int16)((btData[87] << 8) | (btData[88])) / 10;
                Power_VST = (double)(Int16)((btData[89] << 8) | (btData[90])) / 10;
                Power_VTR = (double)(Int16)((btData[91] << 8) | (btData[92])) / 10;
                Contravariant_VRS = (double)(Int16)((btData[93] << 8) | (btData[94])) / 10;
                Contravariant_VST = (double)(Int16)((btData[95] << 8) | (btData[96])) / 10;
                Contravariant_VTR = (double)(Int16)((btData[97] << 8) | (btData[98])) / 10;
                ImpedanceRx = (double)(Int16)((btData[99] << 8) | (btData[100])) / 10;
                ImpedanceRy = (double)(Int16)((btData[101] << 8) | (btData[102])) / 10;
                Contravariant_VRS_Diff = (double)(Int16)((btData[103] << 8) | (btData[104])) / 10;
                Contravariant_VST_Diff = (double)(Int16)((btData[105] << 8) | (btData[106])) / 10;
                Contravariant_VTR_Diff = (double)(Int16)((btData[107] << 8) | (btData[108])) / 10;
                Total_Power = (double)(Int16)((btData[109] << 8) | (btData[110])) / 10;
                Total_RPower = (double)(Int16)((btData[111] << 8) | (btData[112])) / 10;
                Total_VPower = (double)(Int16)((btData[113] << 8) | (btData[114])) / 10;
                DC_R = (Int16)((btData[115] << 8) | (btData[116]));
                DC_S = (Int16)((btData[117] << 8) | (btData[118]));
                DC_T = (Int16)((btData[119] << 8) | (btData[120]));
                LeakCurrent = (Int16)((btData[121] << 8) | (btData[122]));
                MachineFunctionCode = (Int16)((btData[123] << 8) | (btData[124]));
                VLimitUpOutside = (double)((btData[125] << 8) | (btData[126])) / 10;
                VLimitUpInside = (double)((btData[127] << 8) | (btData[128])) / 10;
                TmVLimitUp = (Int16)((btData[129] << 8) | (btData[130]));
                VLimitDownInside = (Int16)((btData[131] << 8) | (btData[132]));
                VLimitDownOutside = (Int16)((btData[133] << 8) | (btData[134]));
                TmVLimitDown = (Int16)((btData[135] << 8) | (btData[136]));
                Reserve1 = (uint)(btData[137] << 8) | (btData[138]);
                Reserve2 = (uint)(btData[139] << 8) | (btData[140]);
                Reserve3 = (uint)(btData[141] << 8) | (btData[142]);
                Reserve4 = (uint)(btData[143] << 8) | (btData[144]);
                PV1_give = (uint)(btData[145] << 8) | (btData[146]);
                PV1_adc = (uint)(btData[147] << 8) | (btData[148]);
                PV2_give = (uint)(btData[149] << 8) | (btData[150]);
                PV2_adc = (uint)(btData[151] << 8) | (btData[152]);
                Bus_give = (uint)(btData[153] << 8) | (btData[154]);
                BUs_adc = (uint)(btData[155] << 8) | (btData[156]);
                Max_GridP = (uint)(btData[157] << 8) | (btData[158]);
                Max_GridI = (uint)(btData[159] << 8) | (btData[160]);
                Max_PVP = (uint)(btData[161] << 8) | (btData[162]);
                Max_PVI = (uint)(btData[163] << 8) | (btData[164]);
                Max_Id = (uint)(btData[165] << 8) | (btData[166]);
                Max_Idcon = (uint)(btData[167] << 8) | (btData[168]);
                Limit_GridP = (uint)(btData[169] << 8) | (btData[170]);
                Limit_GridF = (uint)(btData[171] << 8) | (btData[172]);
                Limit_PV1P = (uint)(btData[173] << 8) | (btData[174]);
                Limit_PV2P = (uint)(btData[175] << 8) | (btData[176]);
                Limit_Back = (uint)(btData[177] << 8) | (btData[178]);
                Limit_Temp = (uint)(btData[179] << 8) | (btData[180]);
                GridVR_ratio = (uint)(btData[181] << 8) | (btData[182]);
                GridVS_ratio = (uint)(btData[183] << 8) | (btData[184]);
                GridVT_ratio = (uint)(btData[185] << 8) | (btData[186]);
                GridPR_ratio = (uint)(btData[187] << 8) | (btData[188]);
                GridPS_ratio = (uint)(btData[189] << 8) | (btData[190]);
                GridPT_ratio = (uint)(btData[191] << 8) | (btData[192]);
                PV1V_ratio = (uint)(btData[193] << 8) | (btData[194]);
                PV2V_ratio = (uint)(btData[195] << 8) | (btData[196]);
                DSP_Catch = (Int16)((btData[197] << 8) | (btData[198]));
                ID01 = (Int16)((btData[199] << 8) | (btData[200]));
                ID02 = (Int16)((btData[201] << 8) | (btData[202]));
                ID03 = (Int16)((btData[203] << 8) | (btData[204]));
                ID04 = (Int16)((btData[205] << 8) | (btData[206]));
                ID05 = (Int16)((btData[207] << 8) | (btData[208]));
                ID06 = (Int16)((btData[209] << 8) | (btData[210]));
                ID07 = (Int16)((btData[211] << 8) | (btData[212]));
                ID08 = (Int16)((btData[213] << 8) | (btData[214]));
                ID09 = (Int16)((btData[215] << 8) | (btData[216]));
                ID10 = (Int16)((btData[217] << 8) | (btData[218]));
                ID11 = (Int16)((btData[219] << 8) | (btData[220]));
                ID12 = (Int16)((btData[221] << 8) | (btData[222]));
                ID13 = (Int16)((btData[223] << 8) | (btData[224]));
                ID14 = (Int16)((btData[225] << 8) | (btData[226]));
                ID15 = (Int16)((btData[227] << 8) | (btData[228]));
            }
            catch (Exception ex)
            {
                SysMsg.AddMsg(ex.Message);
            }
            // True means only that the CRC matched, not that every field was decoded.
            return true;
        }
        /// <summary>
        /// 下发数据
        /// </summary>
        /// <returns></returns>
        public bool DownloadData()
        {
            #region 下发数据
            // Runs on the caller's thread and, unlike the QueryParas work item, does not take
            // DataPort.lckInt.
            byte[] btDownload = GetDownloadData();

            SysMsg.AddMsg("维护数据更新:");

            string strDown = "";

            // The frame is logged as two-digit hex bytes without the 0x prefix used for replies;
            // all 120 bytes are logged, including the zero tail after the CRC.
            for (int m = 0; m < btDownload.Length; m++)
            {
                strDown += string.Format("{0:X2},", btDownload[m]);
            }

            SysMsg.AddMsg(strDown);

            if (btDownload != null)
            {
                // SendData gets the full buffer length of 120, so bytes 74 to 119, which stay
                // zero, follow the CRC on the wire.
                byte[] btRt = DataPort.SendData(btDownload, btDownload.Length);

                if (btRt != null)
                {
                    string strRecv = "";
                    for (int m = 0; m < btRt.Length; m++)
                    {
                        strRecv += string.Format("0x{0:X2},", btRt[m]);
                    }

                    SysMsg.AddMsg(strRecv);
                    SysMsg.AddMsg("更新维护数据完成");

                    // Any non-null reply counts as success; its content is logged but its function
                    // code and CRC are not checked.
                    return true;

                }
                // A null reply from SendData gives false.
                return false;

            }
            return false;
            #endregion

        }

        /// <summary>
        /// Builds a write frame: address, function 16, start register 0, register count 33, then 33
        /// big-endian words from byte 6 to byte 71, and the CRC16 of bytes 0-71 at bytes 72-73,
        /// high byte first. The buffer is 120 bytes, so bytes 74-119 stay zero. Returns null, after
        /// logging, only if building throws.
        /// </summary>
        public byte[] GetDownloadData()
        {
            try
            {
                // n offsets every payload index; with n = 0 the payload starts at byte 6.
                int n = 0;

                byte[] buffer = new byte[120];
                buffer[0] = Address; //modbus地址域
                buffer[1] = 16;//modbus功能码

                buffer[2] = 0x00;//modbus启始地址高字节
                buffer[3] = 0x00;//modbus起始地址低字节

                // 33 registers are 66 bytes, exactly bytes 6 to 71: two words of start code and
                // zeros, then 31 parameter words. Adding a field means raising this count and
                // moving the CRC index; this line also overwrites the DataLength property.
                DataLength = 33;
                buffer[4] = (byte)((DataLength >> 8) & 0xff);//数据帧长度高字节
                buffer[5] = (byte)((DataLength) & 0xff);//数据帧长度低字节

                // 0x55 is the byte the existing comment calls the start code; it and the three
                // zeros after it fill the first two words.
                buffer[n + 6] = 0x55;//启动码

                buffer[n + 7] = 0x00;
                buffer[n + 8] = 0x00;
                buffer[n + 9] = 0x00;

                // The write order differs from the read reply. Here MachineSeries and
                // TmStopMachine sit between FunctionMask and TmRunCheck, while the reply has
                // TmRunCheck right after FunctionMask, so the two byte maps must be edited
                // separately.
                buffer[n+10] = (byte)((FunctionMask >> 8) & 0xff);//功能屏蔽
                buffer[n+11] = (byte)((FunctionMask) & 0xff);

                buffer[n+12] = (byte)((MachineSeries >> 8) & 0xff);//机器型号
                buffer[n+13] = (byte)((MachineSeries) & 0xff);

                buffer[n+14] = (byte)((TmStopMachine >> 8) & 0xff);//已并网未发电超多少时间
                buffer[n+15] = (byte)((TmStopMachine) & 0xff);

                buffer[n+16] = (byte)((TmRunCheck >> 8) & 0xff);//运行检测时间
                buffer[n+17] = (byte)((TmRunCheck) & 0xff);

                buffer[n+18] = (byte)((TmReconnect >> 8) & 0xff);//并网重连时间
                buffer[n+19] = (byte)((TmReconnect) & 0xff);

                // Double values are cast to Int16 first, dropping the fraction toward zero, and
                // then split into two bytes, so -20.0 becomes 0xFF,0xEC.
                buffer[n+20] = (byte)(((Int16)VoltageLimitUpOutside >> 8) & 0xff);//超电压
                buffer[n+21] = (byte)(((Int16)VoltageLimitUpOutside) & 0xff);

                buffer[n+22] = (byte)(((Int16)VoltageLimitUpInside >> 8) & 0xff);//过电压
                buffer[n+23] = (byte)(((Int16)VoltageLimitUpInside) & 0xff);

                buffer[n+24] = (byte)(((Int16)VoltageLimitDownInside >> 8) & 0xff);//欠电压
                buffer[n+25] = (byte)(((Int16)VoltageLimitDownInside) & 0xff);

                buffer[n+26] = (byte)(((Int16)VoltageLimitDownOutside >> 8) & 0xff);//低电压
                buffer[n+27] = (byte)(((Int16)VoltageLimitDownOutside) & 0xff);

                // Int properties are split directly and only their low 16 bits survive, so 70000
                // (0x11170) is sent as 0x11,0x70.
                buffer[n+28] = (byte)((TmVoltageLimitUpInside >> 8) & 0xff);//过电压 保护时间
                buffer[n+29] = (byte)((TmVoltageLimitUpInside) & 0xff);

                buffer[n+30] = (byte)((TmVoltageLimitUpOutside >> 8) & 0xff);//超电压保护时间
                buffer[n + 31] = (byte)((TmVoltageLimitUpOutside) & 0xff);

                buffer[n+32] = (byte)((FrequencyLimitUpOutside >> 8) & 0xff);//超频
                buffer[n+33] = (byte)((FrequencyLimitUpOutside) & 0xff);

                buffer[n+34] = (byte)((FrequencyLimitUpInside >> 8) & 0xff);//过频
                buffer[n+35] = (byte)((FrequencyLimitUpInside) & 0xff);

                buffer[n+36] = (byte)((FrequencyLimitDownInside >> 8) & 0xff);//欠频
                buffer[n+37] = (byte)((FrequencyLimitDownInside) & 0xff);

                buffer[n+38] = (byte)((FrequencyLimitDownOutside >> 8) & 0xff);//低频
                buffer[n+39] = (byte)((FrequencyLimitDownOutside) & 0xff);

                buffer[n+40] = (byte)((TmFrequencyLimitUpInside >> 8) & 0xff);//过频率时间
                buffer[n+41] = (byte)((TmFrequencyLimitUpInside) & 0xff);

                buffer[n+42] = (byte)((TmFrequencyLimitDownInside >> 8) & 0xff);//欠频率时间
                buffer[n+43] = (byte)((TmFrequencyLimitDownInside) & 0xff);

                buffer[n+44] = (byte)(((Int16)PF_SetValue >> 8) & 0xff);//功率因数设置值
                buffer[n+45] = (byte)(((Int16)PF_SetValue) & 0xff);

                buffer[n+46] = (byte)(((Int16)Power_SetValue >> 8) & 0xff);//功率设置值
                buffer[n+47] = (byte)(((Int16)Power_SetValue) & 0xff);

                buffer[n+48] = (byte)((PV1_V_Emend >> 8) & 0xff);
                buffer[n+49] = (byte)((PV1_V_Emend) & 0xff);

                buffer[n+50] = (byte)((PV2_V_Emend >> 8) & 0xff);
                buffer[n+51] = (byte)((PV2_V_Emend) & 0xff);

                buffer[n+52] = (byte)((R_V_Emend >> 8) & 0xff);
                buffer[n+53] = (byte)((R_V_Emend) & 0xff);

                buffer[n+54] = (byte)((S_V_Emend >> 8) & 0xff);
                buffer[n+55] = (byte)((S_V_Emend) & 0xff);

                buffer[n+56] = (byte)((T_V_Emend >> 8) & 0xff);
                buffer[n+57] = (byte)((T_V_Emend) & 0xff);

                buffer[n+58] = (byte)((R_P_Emend >> 8) & 0xff);
                buffer[n+59] = (byte)((R_P_Emend) & 0xff);

                buffer[n+60] = (byte)((S_P_Emend >> 8) & 0xff);
                buffer[n+61] = (byte)((S_P_Emend) & 0xff);

                buffer[n+62] = (byte)((T_P_Emend >> 8) & 0xff);
                buffer[n+63] = (byte)((T_P_Emend) & 0xff);

                buffer[n+64] = (byte)((InputMode >> 8) & 0xff);
                buffer[n+65] = (byte)((InputMode) & 0xff);

                buffer[n+66] = (byte)((EnableSendOfDsp >> 8) & 0xff);
                buffer[n+67] = (byte)((EnableSendOfDsp) & 0xff);

                buffer[n+68] = (byte)((RemoteControl >> 8) & 0xff);
                buffer[n+69] = (byte)((RemoteControl) & 0xff);

                buffer[n+70] = (byte)((ReadDspAddress >> 8) & 0xff);
                buffer[n+71] = (byte)((ReadDspAddress) & 0xff);

                // The CRC covers bytes 0 to 71 and is stored high byte first, the same order
                // GetQueryData uses and ParseFromBytes_15000 expects in replies.
                int crc = CRC.CRC16(buffer, (ushort)(n + 72));
                buffer[n + 72] = (byte)((crc >> 8) & 0xff);
                buffer[n + 73] = (byte)((crc) & 0xff);

                return buffer;
            }
            catch (Exception ex)
            {
                // Logs the exception and falls through to return null.
                SysMsg.AddMsg(ex.Message);
            }

            return null;
        }
        #endregion

        #region 与机器有关参数
        /// <summary>
        /// Sixteen bytes filled by LoadFromBytes_10000; the array is created with the object, so it
        /// stays all zeros until that method runs.
        /// </summary>
        public byte[] SerialNumber = new byte[16];
        #endregion
    }
}
