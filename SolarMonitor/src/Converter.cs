/*
 * Keeps one inverter's latest readings, builds the 8-byte request frames sent to it, decodes its
 * serial-number and data replies, and writes the values to database tables. A reply goes through
 * ParseSerialNumberFromBytes or ParseVisitorDataFromBytes, which check the trailing CRC and then
 * fill the properties. The Save methods read those same properties, plus SNString and
 * operate_time, and turn them into SQL text. For the alert, daily-power and inverter tables, a
 * select runs first and its outcome chooses between update and insert, so each key keeps one row;
 * SaveDataToDatabase adds a new row on every call. ExecuteSql returns error text, which is logged
 * through SysMsg or handed back to the caller.
 */
using System;
using System.Text;
using static System.Config;
using System.Data;
using EndPort;

namespace PowerPlant
{
    public class Converter
    {

        /// <summary>
        /// Picks the text set used by GetAlertString: 0 gives the Chinese texts, 1 gives the
        /// English texts, and any other value gives an empty string.
        /// </summary>
        public int Language
        {
            get { return mLanguage; }
            set { mLanguage = value; }
        }

        public int iCanSave
        {
            get { return mSave; }
            set { mSave = value; }
        }


        /// <summary>
        /// Reads as online only while NoRetNum is 0 or 1. Because the backing field starts at 3, a
        /// new instance reports offline until NoRetNum is set below 2.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return mNoRetNum < 2;
            }
        }

        public int NoRetNum
        {
            get { return mNoRetNum; }
            set { mNoRetNum = value; }
        }
        public int CountRow { get; set; }
        public int RowId { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// Starts at 3, which is above the online threshold in IsOnline.
        /// </summary>
        private int mNoRetNum = 3;
        public bool CanUpdate { get; set; }
        public int Address { get; set; }
        public int FunctionCode
        {
            get { return mFunctionCode; }
            set { mFunctionCode = value; }
        }
        private int mFunctionCode = 3;
        public int Model { get; set; }
        public int InverterStatus { get; set; }


        public double TotalPower { get; set; }
        public double DayPower { get; set; }

        //母线

        public double pPBUS { get; set; }
        public double sPBUS { get; set; }

        //输出

        public double PhaseRV { get; set; }
        public double PhaseRA { get; set; }
        public double PhaseRP { get; set; }

        public double PhaseSV { get; set; }
        public double PhaseSA { get; set; }
        public double PhaseSP { get; set; }

        public double PhaseTV { get; set; }
        public double PhaseTA { get; set; }
        public double PhaseTP { get; set; }

        public double ACPower { get; set; }
        public double Frequency { get; set; }
        public double PF { get; set; }

        public int FaultState { get; set; }
        public int AlertCode { get; set; }
        /// <summary>
        /// Walks FaultState bit by bit from 0x1 up to 0x100000 and appends one comma-terminated
        /// text for each set bit, in ascending bit order. Example: FaultState 0x6 has bits 0x2 and
        /// 0x4 set, so it yields two texts. Bits above 0x100000 add nothing. AlertCode is not read
        /// here.
        /// </summary>
        public string GetAlertString()
        {
            string reStr="";
            if (Language == 0)
            {
                if ((FaultState & 0x1) > 0)
                    reStr += "自检失败,";

                if ((FaultState & 0x2) > 0)
                    reStr += "未接电网,";
                if ((FaultState & 0x4) > 0)
                    reStr += "直流过压,";
                if ((FaultState & 0x8) > 0)
                    reStr += "绝缘故障,";
                if ((FaultState & 0x10) > 0)
                    reStr += "漏电流故障,";
                if ((FaultState & 0x20) > 0)
                    reStr += "电网频率故障,";
                if ((FaultState & 0x40) > 0)
                    reStr += "电网电压故障,";
                if ((FaultState & 0x80) > 0)
                    reStr += "一致性故障,";
                if ((FaultState & 0x100) > 0)
                    reStr += "过温,";
                if ((FaultState & 0x200) > 0)
                    reStr += "继电器故障,";
                if ((FaultState & 0x400) > 0)
                    reStr += "直流分量故障,";
                if ((FaultState & 0x800) > 0)
                    reStr += "存储失败,";
                if ((FaultState & 0x1000) > 0)
                    reStr += "通讯故障,";
                if ((FaultState & 0x2000) > 0)
                    reStr += "母线过压,";
                if ((FaultState & 0x4000) > 0)
                    reStr += "母线欠压,";
                if ((FaultState & 0x8000) > 0)
                    reStr += "升压电流或电压故障,";
                if ((FaultState & 0x10000) > 0)
                    reStr += "漏电保护装置故障,";
                if ((FaultState & 0x20000) > 0)
                    reStr += "逆变过流,";
                if ((FaultState & 0x40000) > 0)
                    reStr += "风扇故障,";
                if ((FaultState & 0x80000) > 0)
                    reStr += "时钟故障,";
                if ((FaultState & 0x100000) > 0)
                    reStr += "外部通讯故障,";

            }
            else if (Language == 1)
            {
                // English branch: it tests the same bits in the same order as the Chinese branch,
                // so the two lists must stay aligned when a bit is added.
                if ((FaultState & 0x1) > 0)
                    reStr += "Auto Test does not pass,";

                if ((FaultState & 0x2) > 0)
                    reStr += "No Grid Connect,";
                if ((FaultState & 0x4) > 0)
                    reStr += "PV panel Voltage is too high,";
                if ((FaultState & 0x8) > 0)
                    reStr += "Insulation Problem of PV panel,";
                if ((FaultState & 0x10) > 0)
                    reStr += "leakage current is too high,";
                if ((FaultState & 0x20) > 0)
                    reStr += "Grid frequency is out of range,";
                if ((FaultState & 0x40) > 0)
                    reStr += "Grid voltage is out of range,";
                if ((FaultState & 0x80) > 0)
                    reStr += "Consistent Fault,";
                if ((FaultState & 0x100) > 0)
                    reStr += "Internal temperature abnormal,";
                if ((FaultState & 0x200) > 0)
                    reStr += "Output relay Fault,";
                if ((FaultState & 0x400) > 0)
                    reStr += "Output Current DC Offset too high,";
                if ((FaultState & 0x800) > 0)
                    reStr += "EEPROM Fault,";
                if ((FaultState & 0x1000) > 0)
                    reStr += "Communication Fault,";
                if ((FaultState & 0x2000) > 0)
                    reStr += "DC Bus over-voltage,";
                if ((FaultState & 0x4000) > 0)
                    reStr += "DC Bus under-voltage,";
                if ((FaultState & 0x8000) > 0)
                    reStr += "Boost Current or Voltage Fault,";
                if ((FaultState & 0x10000) > 0)
                    reStr += "GFCI Device is damaged,";
                if ((FaultState & 0x20000) > 0)
                    reStr += "Inverter output current too high,";
                if ((FaultState & 0x40000) > 0)
                    reStr += "Fan Lock,";
                if ((FaultState & 0x80000) > 0)
                    reStr += "Real Time Clock IC Fault,";
                // Bits 0x1000 and 0x100000 both append "Communication Fault," here, so with both
                // set that text appears twice.
                if ((FaultState & 0x100000) > 0)
                    reStr += "Communication Fault,";
            }
            // A non-empty result always ends with a comma. The result is empty when no listed bit
            // is set or when Language is neither 0 nor 1.
            return reStr;
        }


        public double Temperature { get; set; }
        public double TemperatureOfRadiator { get; set; }

        public int ARM_builds { get; set; }
        public int DSP_builds { get; set; }


        //PV

        public double PV1_V { get; set; }
        public double PV1_A { get; set; }
        public double PV1_P { get; set; }

        public double PV2_V { get; set; }
        public double PV2_A { get; set; }
        public double PV2_P { get; set; }

        public double PV3_V { get; set; }
        public double PV3_A { get; set; }
        public double PV3_P { get; set; }


        public string SNString { get; set; }
        public bool IsChangeOfSN { get; set; }
        /// <summary>
        /// Never set in this class. Every Save method formats it into its SQL and the per-day
        /// methods match rows on its calendar date, so callers must set it before saving.
        /// </summary>
        public DateTime operate_time;
        #region 解析数据

        private int mLanguage;
        private int mSave;
        public bool isChangeOfData { get; set; }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal. A
        /// null becomes an empty string, so SNString may be null without throwing here.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps at most one alert row per serial number per calendar day and returns at once when
        /// no fault bit is set.
        /// </summary>
        public void SaveAlertToDatabase()
        {
            if (FaultState == 0)
                return;
            //是否有索引 有就更新无数据插入。
            SqliteHelper sqlh = new SqliteHelper(AppConfig.DatabaseFile, false);
            string strSQL, result;
            // date() on both sides drops the time part. Any reading from the same day therefore
            // matches an existing row, whatever its time.
            strSQL = "select * from t_AlertList where SerialNumber='" + SqlText(SNString) + "'" + " and   date(operate_time)=date('" + operate_time.ToString("yyyy-MM-dd HH:mm:ss") + "')";

            // A true result from CheckField for this select leads to an update of that day's row.
            // Any other result inserts a new row.
            if (sqlh.CheckField(strSQL) == true)
            {
                strSQL = "update t_AlertList set FaultState={3},alertCode={4},"
                    + "operate_time='{2}' "
                    + "where SerialNumber='{1}' and  date(operate_time)=date('{2}')";
                // The update also moves operate_time to the latest reading while still matching on
                // the date alone. The row therefore stays on the same day and records the most
                // recent time.
                strSQL = string.Format(strSQL, FunctionCode, SqlText(SNString), operate_time.ToString("yyyy-MM-dd HH:mm:ss"), FaultState, AlertCode);
            }
            else
            {
                strSQL = "insert into t_AlertList (id,SerialNumber,operate_time,FaultState,alertCode) values ({0},'{1}','{2}',{3},{4} )";
                // GetNewId supplies the id. Placeholders {0} to {4} line up with id, serial, time,
                // FaultState and AlertCode in that order.
                strSQL = string.Format(strSQL, sqlh.GetNewId("t_AlertList", "id"), SqlText(SNString), operate_time.ToString("yyyy-MM-dd HH:mm:ss"), FaultState, AlertCode);
            }

            // A non-empty result is error text. Both the statement and the error go to SysMsg, and
            // nothing is returned to the caller.
            result = sqlh.ExecuteSql(strSQL);
            if (result != "")
            {
                SysMsg.AddMsg(strSQL);
                SysMsg.AddMsg(result);
            }

        }
        /// <summary>
        /// Keeps one row per serial number per day in t_DayPower. The select, the update and the
        /// insert all key on the serial and on date(operate_time).
        /// </summary>
        public void SaveDayPowerToDatabase()
        {
            //是否有索引 有就更新无数据插入。
            SqliteHelper sqlh = new SqliteHelper(AppConfig.DatabaseFile, false);
            string strSQL, result;
            strSQL = "select * from t_DayPower where SerialNumber='" + SqlText(SNString) + "'" + " and date(operate_time)==date('" + operate_time.ToString("yyyy-MM-dd HH:mm:ss") + "' )";
            // Every day-power save logs its select, not only failed ones.
            SysMsg.AddMsg(strSQL);
            if (sqlh.CheckField(strSQL) == true)
            {
                strSQL = "update t_DayPower set ";
                strSQL += " SerialNumber='{0}',Address={1}";
                strSQL += ",PhaseR_V={2} ,PhaseR_A={3},PhaseR_P={4}   ,PhaseS_V={5}   ,PhaseS_A={6}   ,PhaseS_P={7}   ,PhaseT_V={8}   ,PhaseT_A={9}  ,PhaseT_P={10}   ";
                strSQL += ",PV1_V={11} ,PV1_A={12} ,PV1_P={13} ,PV2_V={14},PV2_A={15}  ,PV2_P={16} ,PV3_V={17}  ,PV3_A={18} ,PV3_P={19} ";
                strSQL += ",ACPower={20},TotalPower={21}, DayPower={22},Temperature={23},TemperatureOfRadiator={24}";
                // The WHERE clause is appended before string.Format runs, so the only placeholders
                // left are {0} to {24}. Those indices must match the 25 arguments below in order.
                strSQL = strSQL + "  where SerialNumber='" + SqlText(SNString) +"' and date(operate_time)=date('" + operate_time.ToString("yyyy-MM-dd") + "' )";

                // The update rewrites the serial, the address, the three phase triples, the three
                // PV triples, the AC power, the energy counters and both temperatures. Model,
                // status, bus values, frequency, PF, fault codes, build numbers and operate_time
                // keep the values from the day's first insert.
                strSQL = string.Format(strSQL
                      , SqlText(SNString)
                      , Address
                      , PhaseRV
                      , PhaseRA
                      , PhaseRP
                      , PhaseSV
                      , PhaseSA
                      , PhaseSP
                      , PhaseTV
                      , PhaseTA
                      , PhaseTP
                      , PV1_V
                      , PV1_A
                      , PV1_P
                      , PV2_V
                      , PV2_A
                      , PV2_P
                      , PV3_V
                      , PV3_A
                      , PV3_P
                      , ACPower
                      , TotalPower
                      , DayPower
                      , Temperature
                      , TemperatureOfRadiator
                      );
            }
            else
            {
                //插入一条新的记录
                strSQL = "insert into t_DayPower (";
                // The 37 column names here must stay in the same order as placeholders {0} to {36}
                // and the argument list below. Adding a column means editing all three together.
                strSQL += "id,  SerialNumber  ,Address ,operate_time";
                strSQL += ",PhaseR_V ,PhaseR_A,PhaseR_P   ,PhaseS_V   ,PhaseS_A   ,PhaseS_P   ,PhaseT_V   ,PhaseT_A  ,PhaseT_P   ";
                strSQL += ",PV1_V ,PV1_A ,PV1_P ,PV2_V,PV2_A  ,PV2_P ,PV3_V  ,PV3_A ,PV3_P ";
                strSQL += ",Model    ,InverterStatus   ,TotalPower   ,DayPower   ,pPBUS  ,sPBUS ,ACPower   ,Frequency   ,PF  ,FaultState";
                strSQL += ",AlertCode   ,Temperature               ,TemperatureOfRadiator     ,ARM_builds ,DSP_builds ";
                strSQL += ") values (";
                strSQL += "{0},'{1}',{2},'{3}'";
                strSQL += ",{4},{5},{6},{7},{8},{9},{10},{11},{12}";
                strSQL += ",{13},{14},{15},{16},{17},{18},{19},{20},{21}";
                strSQL += ",{22},{23},{24},{25},{26},{27},{28},{29},{30},{31}";
                strSQL += ",{32},{33},{34},{35},{36}";
                strSQL += ")";

                // The first argument is a fresh id from GetNewId. The remaining arguments follow
                // the column order above, one for one.
                strSQL = string.Format(strSQL
                    , sqlh.GetNewId("t_DayPower", "id")
                    , SqlText(SNString)
                    , Address
                    , operate_time.ToString("yyyy-MM-dd HH:mm:ss")
                    , PhaseRV
                    , PhaseRA
                    , PhaseRP
                    , PhaseSV
                    , PhaseSA
                    , PhaseSP
                    , PhaseTV
                    , PhaseTA
                    , PhaseTP
                    , PV1_V
                    , PV1_A
                    , PV1_P
                    , PV2_V
                    , PV2_A
                    , PV2_P
                    , PV3_V
                    , PV3_A
                    , PV3_P
                    , Model
                    , InverterStatus
                    , TotalPower
                    , DayPower
                    , pPBUS
                    , sPBUS
                    , ACPower
                    , Frequency
                    , PF
                    , FaultState
                    , AlertCode
                    , Temperature
                    , TemperatureOfRadiator
                    , ARM_builds
                    , DSP_builds
                    );
            }
            result = sqlh.ExecuteSql(strSQL);
            if (result != "")
            {
                SysMsg.AddMsg(strSQL);
                SysMsg.AddMsg(result);
            }
        }
        /// <summary>
        /// Keeps one t_Inverter row per serial number. An existing row only gets its Address
        /// replaced, and a new serial is inserted with a fresh id.
        /// </summary>
        public void SaveSNToDatabase()
        {
            //是否有索引 有就更新无数据插入。
            SqliteHelper sqlh = new SqliteHelper(AppConfig.DatabaseFile, false);

            string strSQL=  "select * from t_Inverter where SerialNumber='" + SqlText(SNString) + "'";
            SysMsg.AddMsg(strSQL);
            string result;
            if (sqlh.CheckField(strSQL) == true)
            {
                // The address is concatenated as an integer, so it needs no quoting. The serial
                // still passes through SqlText because it sits inside quotes.
                strSQL = "update t_Inverter set Address=" + Address.ToString() + " where SerialNumber='" + SqlText(SNString) + "' ";
            }
            else
            {
                strSQL = "insert into t_Inverter (id,SerialNumber,Address) values ({0},'{1}',{2} )";
                strSQL = string.Format(strSQL, sqlh.GetNewId("t_Inverter", "id"), SqlText(SNString), Address);
            }
            result = sqlh.ExecuteSql(strSQL);
            if (result != "")
            {
                SysMsg.AddMsg(strSQL);
                SysMsg.AddMsg(result);
            }
        }
        /// <summary>
        /// Unlike the other Save methods, this one always inserts a new t_VisitorData row. On
        /// failure it returns the error text to the caller and logs only the statement; on success
        /// it returns an empty string.
        /// </summary>
        public string SaveDataToDatabase()
        {
            //插入一条新的记录
            SqliteHelper sqlh = new SqliteHelper(AppConfig.DatabaseFile, false);
            // The column list and placeholder layout match the t_DayPower insert, so the same 37
            // values go to both tables.
            string strSQL= "insert into t_VisitorData (";
            strSQL += "id,  SerialNumber  ,Address ,operate_time";
            strSQL += ",PhaseR_V ,PhaseR_A,PhaseR_P   ,PhaseS_V   ,PhaseS_A   ,PhaseS_P   ,PhaseT_V   ,PhaseT_A  ,PhaseT_P   ";
            strSQL += ",PV1_V ,PV1_A ,PV1_P ,PV2_V,PV2_A  ,PV2_P ,PV3_V  ,PV3_A ,PV3_P ";
            strSQL += ",Model    ,InverterStatus   ,TotalPower   ,DayPower   ,pPBUS  ,sPBUS ,ACPower   ,Frequency   ,PF  ,FaultState";
            strSQL += ",AlertCode   ,Temperature               ,TemperatureOfRadiator     ,ARM_builds ,DSP_builds ";
            strSQL += ") values (";
            strSQL += "{0},'{1}',{2},'{3}'";
            strSQL += ",{4},{5},{6},{7},{8},{9},{10},{11},{12}";
            strSQL += ",{13},{14},{15},{16},{17},{18},{19},{20},{21}";
            strSQL += ",{22},{23},{24},{25},{26},{27},{28},{29},{30},{31}";
            strSQL += ",{32},{33},{34},{35},{36}";
            strSQL += ")";

            strSQL = string.Format(strSQL
                , sqlh.GetNewId("t_VisitorData", "id")
                , SqlText(SNString)
                , Address
                , operate_time.ToString("yyyy-MM-dd HH:mm:ss")
                , PhaseRV
                , PhaseRA
                , PhaseRP
                , PhaseSV
                , PhaseSA
                , PhaseSP
                , PhaseTV
                , PhaseTA
                , PhaseTP
                , PV1_V
                , PV1_A
                , PV1_P
                , PV2_V
                , PV2_A
                , PV2_P
                , PV3_V
                , PV3_A
                , PV3_P
                , Model
                , InverterStatus
                , TotalPower
                , DayPower
                , pPBUS
                , sPBUS
                , ACPower
                , Frequency
                , PF
                , FaultState
                , AlertCode
                , Temperature
                , TemperatureOfRadiator
                , ARM_builds
                , DSP_builds
                );
            string result = sqlh.ExecuteSql(strSQL);
            if (result != "")
            {
                SysMsg.AddMsg(strSQL);
                return result;
            }
            else
                return "";
        }
        #endregion

        #region 创建请求
        /// <summary>
        /// Builds the request frame: device address, command, register number as two bytes with the
        /// high byte first, count as two bytes with the high byte first, then the CRC of the first
        /// six bytes. Example: Address 1, Cmd 3, Reg 0x0010 and dataleng 2 give 01 03 00 10 00 02
        /// followed by two CRC bytes.
        /// </summary>
        public byte[] GetQueryData(int Cmd, int Reg, int dataleng)
        {
            //设备号 指令  寄存器号 
            byte[] buf = new byte[8];
            // The cast keeps only the low 8 bits, so an Address above 255 wraps.
            buf[0] = (byte)Address;

            buf[1] = (byte)Cmd;

            buf[2] = (byte)(Reg >> 8);
            buf[3] = (byte)Reg;

            buf[4] = (byte)(dataleng >> 8);
            buf[5] = (byte)dataleng;


            // The CRC covers bytes 0 to 5 only. It is stored with the high byte first, which is
            // the same order the Parse methods expect in replies.
            int crc = CRC.CRC16(buf, 6);
            buf[6] = (byte)(crc >> 8);
            buf[7] = (byte)crc;

            return buf;
        }
        #endregion

        #region 解析响应

        /// <summary>
        /// Expects a reply laid out as address, command, byte count, data, then a two-byte CRC.
        /// Returns false when the CRC does not match or decoding throws, and leaves SNString
        /// unchanged in the CRC case.
        /// </summary>
        public bool ParseSerialNumberFromBytes(byte[] btData)
        {

            // Byte 2 gives the payload length. The frame must hold at least datalength + 5 bytes,
            // otherwise the CRC reads below throw IndexOutOfRangeException outside the try block.
            int datalength = btData[2];

            // The received CRC sits right after the data, high byte first. With datalength 20, it
            // is read from bytes 23 and 24.
            int recvcrc = btData[datalength + 3] << 8 | btData[datalength + 4];
            // Computed over the header and the data, datalength + 3 bytes in all, so it matches
            // the way GetQueryData builds its CRC.
            int compcrc = CRC.CRC16(btData, (ushort)(datalength + 3));

            if (compcrc != recvcrc)
                return false;

            try
            {
                // NUL padding is removed before the empty check, so an all-NUL field counts as
                // empty.
                this.SNString = System.Text.Encoding.ASCII.GetString(btData, 3, datalength).Replace("\0", "");
                // An empty decoded serial is replaced by a fixed 14-character string, so later
                // saves always have a serial to key on.
                if (SNString == "")
                    SNString = "123456789ABCDE";
                SysMsg.AddMsg("序列号:" + SNString);
                // Trim runs after logging, so the logged value may still carry spaces.
                SNString = SNString.Trim();
            }
            catch (Exception ex)
            {
                SysMsg.AddMsg(ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Decodes the data reply into the reading properties using fixed offsets from byte 3 to
        /// byte 70. The frame therefore needs at least 71 bytes, and datalength at least 68 so that
        /// the CRC bytes fall after the data.
        /// </summary>
        public bool ParseVisitorDataFromBytes(byte[] btData)
        {

            int datalength = btData[2];

            int recvcrc = btData[datalength + 3] << 8 | btData[datalength + 4];
            int compcrc = CRC.CRC16(btData, (ushort)(datalength + 3));

            if (compcrc != recvcrc)
                return false;

            // Checked after the CRC: a valid frame from another address is rejected, and no
            // property changes.
            if (btData[0] != Address)
                return false;

            // Set only after both checks pass. The flag stays true across later failed parses,
            // because this method never clears it.
            CanUpdate = true;
            Model = btData[3] << 8 | btData[4];
            InverterStatus = btData[5] << 8 | btData[6];

             

            // Two 16-bit registers form one 32-bit value with the high word first, scaled by 0.1.
            // Example: bytes 00 01 00 02 give 0x00010002 = 65538, so TotalPower is 6553.8.
            int iTotalPower = btData[7] << 8 | btData[8];
            iTotalPower <<= 16;
            iTotalPower |=(btData[9] << 8 | btData[10]) ;
            TotalPower = iTotalPower / 10.0;

            int iDayPower = btData[11] << 8 | btData[12];
            iDayPower <<= 16;
            iDayPower |= (btData[13] << 8 | btData[14]) ;
            DayPower = iDayPower / 10.0;



            // Each single register is big-endian and divided by 10. For example, bytes 0x0F 0xA0
            // give 4000, which is 400.0.
            pPBUS = (btData[15] << 8 | btData[16]) / 10.0;
            sPBUS = (btData[17] << 8 | btData[18]) / 10.0;



            PhaseRV = (btData[19] << 8 | btData[20]) / 10.0;
            PhaseRA = (btData[21] << 8 | btData[22]) / 10.0;
            // Phase power values use the raw register with no scaling, unlike voltage and current.
            PhaseRP = btData[23] << 8 | btData[24];



            PhaseSV = (btData[25] << 8 | btData[26]) / 10.0;
            PhaseSA = (btData[27] << 8 | btData[28]) / 10.0;
            PhaseSP = btData[29] << 8 | btData[30];


            PhaseTV = (btData[31] << 8 | btData[32]) / 10.0;
            PhaseTA = (btData[33] << 8 | btData[34]) / 10.0;
            PhaseTP = btData[35] << 8 | btData[36];

            ACPower = btData[37] << 8 | btData[38];
            // Frequency is scaled by 0.01: a raw value of 5000 becomes 50.00.
            Frequency = (btData[39] << 8 | btData[40]) / 100.0;
            // PF is divided by 10, not 100. A raw value of 10 gives 1.0.
            PF = (btData[41] << 8 | btData[42]) / 10.0;



            // FaultState and AlertCode are each built from two registers with the high word first.
            // GetAlertString reads FaultState directly, bit by bit.
            FaultState = btData[43] << 8 | btData[44];
            FaultState <<= 16;
            FaultState |= (btData[45] << 8 | btData[46]);
            AlertCode = btData[47] << 8 | btData[48];
            AlertCode <<= 16;
            AlertCode |= (btData[49] << 8 | btData[50]);

            Temperature = (btData[51] << 8 | btData[52]) / 10.0;
            TemperatureOfRadiator = (btData[53] << 8 | btData[54]) / 10.0;

            // The build numbers are stored raw, with no scaling.
            ARM_builds = btData[55] << 8 | btData[56];
            DSP_builds = btData[57] << 8 | btData[58];


            // PV1 and PV2 are decoded from this frame. PV3 is not set here, so PV3_V, PV3_A and
            // PV3_P keep their earlier values, which the Save methods still write.
            PV1_V = (btData[59] << 8 | btData[60]) / 10.0;
            PV1_A = (btData[61] << 8 | btData[62]) / 10.0;
            PV1_P = btData[63] << 8 | btData[64];


            PV2_V = (btData[65] << 8 | btData[66]) / 10.0;
            PV2_A = (btData[67] << 8 | btData[68]) / 10.0;
            PV2_P = btData[69] << 8 | btData[70];


            // Reaching here means every property from Model through PV2 has been overwritten with
            // this frame's values.
            return true;
        }



        #endregion
    }
}
