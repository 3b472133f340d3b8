/*
 * Keeps a list of Converter objects, one per device address, and derives plant-wide figures by
 * summing the members' live readings. These figures are current power, day, month, year and total
 * energy, income, and their display strings. Month and year figures also add prior-period totals
 * read from the SQLite database. CreatConverter builds the list and loads those totals and the
 * stored serial numbers. QueryReal and SaveReal then run on thread-pool threads: QueryReal polls
 * each device and sets iCanSave bits on it, and SaveReal writes the flagged records and clears the
 * bits. Read_VisitorData and Read_VisitorAlert instead append history or alert rows as Converter
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using static System.Config;
using EndPort;

namespace PowerPlant
{
    public class ConverterList : List<Converter>
    {
        /// <summary>
        /// End time of the last poll pass. QueryReal measures its throttle interval from this
        /// value, and resets it when the clock appears to have gone backwards.
        /// </summary>
        private DateTime dtLastQuery = DateTime.Now;//上次查询时间     
        /// <summary>
        /// Plays the same role for SaveReal's fixed 10-second throttle.
        /// </summary>
        private DateTime dtLastSave = DateTime.Now; 
        /// <summary>
        /// Busy flag for QueryReal, taken and released with Interlocked.Exchange so that only one
        /// poll pass runs at a time. It is static, so every ConverterList instance shares it.
        /// </summary>
        public static int lckInt = 0;
        /// <summary>
        /// Busy flag for SaveReal, used the same way as lckInt and likewise shared by all
        /// instances.
        /// </summary>
        public static int lckIntS = 0;

        /// <summary>
        /// 语言
        /// </summary>
        private int _Language = 0;
        /// <summary>
        /// A value of 0 selects the Chinese unit text in TreesPlantedString; any other value
        /// selects English.
        /// </summary>
        public int Language
        {
            get { return _Language; }
            set { _Language = value; }
        }
        /// <summary>
        /// 可以更新
        /// </summary>
        private bool _CanUpdate = false;
        /// <summary>
        /// QueryReal sets this to true after any device's real-time data parses; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool CanUpdate
        {
            get { return _CanUpdate; }
            set { _CanUpdate = value; }
        }

        /// <summary>
        /// 种树
        /// </summary>
        private double _TreesPlanted = 0.0;
        public double TreesPlanted
        {
            get { return _TreesPlanted; }
            set { _TreesPlanted = value; }
        }
        /// <summary>
        /// 种树
        /// </summary>
        public string TreesPlantedString
        {
            // The result is derived from TodayEnergy, not from the TreesPlanted field. Example:
            // TodayEnergy 50 gives 50 × 0.1229 / 5.023 ≈ 1.2234, which shows as 1.22 with the
            // culture's default two decimals.
            get {
                if (Language == 0)
                {
                    return String.Format("{0:f} 棵", TodayEnergy * 0.1229 / 5.023);
                }
                else
                {
                    return String.Format("{0:f} Tree", TodayEnergy * 0.1229 / 5.023);
                } }
        }

        /// <summary>
        /// 碳排放
        /// </summary>
        private double _CarbonOffset = 0.0;
        public double CarbonOffset
        {
            get { return _CarbonOffset; }
            set { _CarbonOffset = value; }
        }
        /// <summary>
        /// 碳排放
        /// </summary>
        public string CarbonOffsetString
        {
            // The result is computed from lifetime TotalEnergy rather than the CarbonOffset field.
            // For example, TotalEnergy 1000 gives 997.00.
            get { return String.Format("{0:f} 吨", TotalEnergy * 0.997); }
        }

        /// <summary>
        /// 收入
        /// </summary>
        private double _Income = 0.0;
        public double Income
        {
            get { return _Income; }
            set { _Income = value; }
        }
        /// <summary>
        /// 收入
        /// </summary>
        public string IncomeString
        {
            // Income is the configured Price times TodayEnergy, prefixed with the configured
            // currency text. For example, Price 0.5 and 40 kWh give 20.00.
            get { return String.Format("{0} {1:f}", AppConfig.MonetaryUnit(),AppConfig.Price * TodayEnergy); }
        }

        /// <summary>
        /// Sum of ACPower over this year's stored days before today, filled by
        /// Read_OldEnergyOfYear.
        /// </summary>
        private double _OldPowerOfYear = 0.0;
        public double OldPowerOfYear
        {
            get { return _OldPowerOfYear; }
            set { _OldPowerOfYear = value; }
        }

        /// <summary>
        /// Sum of ACPower over this month's stored days before today, filled by
        /// Read_OldEnergyOfMonth.
        /// </summary>
        private double _OldPowerOfMonth = 0.0;
        public double OldPowerOfMonth
        {
            get { return _OldPowerOfMonth; }
            set { _OldPowerOfMonth = value; }
        }

        /// <summary>
        /// Energy from t_DayPower rows earlier this year, excluding today. YearlyEnergy adds
        /// today's live total to it.
        /// </summary>
        private double _OldEnergyOfYear = 0.0;
        public double OldEnergyOfYear
        {
            get { return _OldEnergyOfYear; }
            set { _OldEnergyOfYear = value; }
        }

        /// <summary>
        /// Energy from t_DayPower rows earlier this month, excluding today. MonthlyEnergy adds
        /// today's live total to it.
        /// </summary>
        private double _OldEnergyOfMonth = 0.0;
        public double OldEnergyOfMonth
        {
            get { return _OldEnergyOfMonth; }
            set { _OldEnergyOfMonth = value; }
        }


        /// <summary>
        /// 取当前功率
        /// </summary>
        public double PowerNow
        {
            // Sums ACPower across the converters; an empty list yields 0.
            get
            {
                double dPower = 0.0;
                for(int i=0;i< this.Count;i++)
                {
                    dPower += this[i].ACPower;
                }
                return dPower;
            }
        }
        /// <summary>
        /// 取当前功率
        /// </summary>
        public string PowerNowString
        {
            get { return String.Format("{0:f} W", PowerNow ); }
        }

        /// <summary>
        /// 取今日发电量
        /// </summary>
        public double TodayEnergy
        {
            // Sums each converter's DayPower as last parsed. The month, year, income and tree
            // figures all build on this value.
            get
            {
                double dPower = 0.0;
                for (int i = 0; i < this.Count; i++)
                {
                    dPower += this[i].DayPower;
                }
                return dPower;
            }
        }
        /// <summary>
        /// 取今日发电量
        /// </summary>
        public string TodayEnergyString
        {
            get { return String.Format("{0:f} KWH", TodayEnergy); }
        }

        /// <summary>
        /// 取当月发电量
        /// </summary>
        public double MonthlyEnergy
        {
            // Adds the month's earlier days from the database to today's live sum; for example,
            // 120 kWh stored plus 15 kWh today gives 135. The query excludes today so that today
            // is not counted twice.
            get { return OldEnergyOfMonth+ TodayEnergy; }
        }
        /// <summary>
        /// 取当月发电量
        /// </summary>
        public string MonthlyEnergyString
        {
            get { return String.Format("{0:f} KWH", MonthlyEnergy); }
        }

        /// <summary>
        /// 取当年发电量
        /// </summary>
        public double YearlyEnergy
        {
            // Adds the year's earlier days from the database to today's live sum; for example,
            // 2400 kWh stored plus 15 kWh today gives 2415.
            get { return OldEnergyOfYear + TodayEnergy; }
        }
        /// <summary>
        /// 取当年发电量
        /// </summary>
        public string YearlyEnergyString
        {
            get { return String.Format("{0:f} KWH", YearlyEnergy); }
        }

        /// <summary>
        /// 取总发电量
        /// </summary>
        public double TotalEnergy
        {
            // Sums each device's TotalPower counter. CarbonOffsetString also reads this value.
            get {
                double dPower = 0.0;
                for (int i = 0; i < this.Count; i++)
                {
                    dPower += this[i].TotalPower;
                }
                return dPower;
            }
        }
        /// <summary>
        /// 取总发电量
        /// </summary>
        public string TotalEnergyString
        {
            get { return String.Format("{0:f} KWH", TotalEnergy); }
        }
        

        /// <summary>
        /// 创建变换器
        /// </summary>
        /// <param name="Count">数量</param>
        public void CreatConverter(int Count)
        {
            // Existing converters are discarded first. A Count of zero or less leaves the list
            // empty.
            this.Clear();
            for (int i = 0; i < Count; i++)
            {
                Converter converter = new Converter();
                // Addresses run from 1 to Count, so a stored row whose address is missing (read as
                // 0) matches no converter in ReadSNFromDatabase.
                converter.Address = i + 1;
                this.Add(converter);
            }
            this.Read_OldEnergyOfMonth();
            this.Read_OldEnergyOfYear();
            // Serial numbers load after the list is built because ReadSNFromDatabase assigns each
            // one by matching the row's Address against converters that already exist.
            ReadSNFromDatabase();
        }
        /// <summary>
        /// 查询
        /// </summary>
        public void QueryReal()
        {
            // The work runs on a thread-pool thread, so the caller returns at once. A call that
            // arrives too early, or while another pass is running, does nothing.
            System.Threading.ThreadPool.QueueUserWorkItem((param =>
            {
                try
                {
                    TimeSpan ts = DateTime.Now - dtLastQuery;
                    // A negative span means the system clock moved backwards. The timestamp is
                    // reset so that the interval restarts from now.
                    if (ts.TotalSeconds < 0)
                    {
                        dtLastQuery = DateTime.Now;
                        return;
                    }

                    // The minimum gap between passes is SampleInterval seconds, and any value
                    // below 10 falls back to 5. For example, SampleInterval 7 waits 5 s and 30
                    // waits 30 s.
                    if (ts.TotalSeconds < (AppConfig.SampleInterval < 10
                       ? 5
                       : AppConfig.SampleInterval))
                        return;

                    // Exchange returns the previous value, so a 1 means another pass holds the
                    // flag. This path returns without clearing the flag and leaves the release to
                    // that pass.
                    if (Interlocked.Exchange(ref lckInt, 1) == 1)
                        return;
                    
                    // Each device gets a real-time request, and only if that reply parses does it
                    // also get a serial-number request.
                    for (int i = 0; i < this.Count; i++)
                    {//一次查询 数据,序列号
                        SysMsg.AddMsg(string.Format("查询 ID:{0:X2}", this[i].Address));
                        byte[] SendData = this[i ].GetQueryData(3,0,34);
                        // The reply comes back from DataPort within this call, and a null reply is
                        // treated as no answer from that address.
                        byte[] RecvData = DataPort.SendData(SendData, SendData.Length);
                        if (RecvData != null)
                        {
                            string txt = "";
                             // Reply bytes are logged as a hex list for diagnosis.
                             for (int j = 0; j < RecvData.Length; j++) txt += String.Format("0x{0:X2}, ", RecvData[j]);
                             SysMsg.AddMsg(txt);
                             if (this[i].ParseVisitorDataFromBytes(RecvData))
                             {                                  
                                // A successful parse stamps the reading time, marks the list as
                                // updatable and resets the no-reply counter.
                                this[i].operate_time = DateTime.Now;
                                _CanUpdate = true;
                                this[i].NoRetNum = 0;
                                SysMsg.AddMsg("解析数据成功。");
                                //-------------------序列号---------------------
                                SendData = this[i].GetQueryData(3, 10000, 8);                               
                                RecvData = DataPort.SendData(SendData, SendData.Length);
                                 txt = "";
                                // The second reply may be null, so this logging loop guards
                                // against it.
                                for (int j = 0; RecvData != null && j < RecvData.Length; j++) txt += String.Format("0x{0:X2}, ", RecvData[j]);
                                 SysMsg.AddMsg(txt);
                                if (RecvData != null && this[i].ParseSerialNumberFromBytes(RecvData))
                                {
                                    SysMsg.AddMsg("解析序列号成功");
                                    // iCanSave is a bit set that SaveReal consumes: 0x01 serial
                                    // number, 0x02 data, 0x04 alerts, 0x08 day energy. The first
                                    // two bits are set whenever the serial number parses.
                                    this[i].iCanSave |= 0x01;  //将当前数据保存到数据库
                                    
                                    SysMsg.AddMsg("保存序列号成功");

                                    this[i].iCanSave |= 0x02;
                                    SysMsg.AddMsg("保存数据成功");
                                    // Alert and day-energy saves are queued only when the
                                    // converter holds a non-empty serial number.
                                    if( !string.IsNullOrEmpty(this[i].SNString))
                                    {
                                        this[i ].iCanSave |= 0x04;  //将当前数据保存到数据库
                                        this[i].iCanSave |= 0x08;  //将当前数据保存到数据库
                                    }
                                }
                                else
                                {
                                    SysMsg.AddMsg("解析序列号失败");
                                    // continue skips the 100 ms pause below, so the next device is
                                    // polled immediately after a parse failure.
                                    continue;
                                }
                            }
                            else
                            {
                                SysMsg.AddMsg("解析实时数据失败");
                                continue;
                            }
                        }
                        else
                        {
                            // With no reply the counter goes up, capped at 10, and the next parsed
                            // reply resets it to 0.
                            this[i].NoRetNum++;
                            if (this[i].NoRetNum > 10) this[i].NoRetNum = 10;
                        }
                        // This pause between devices runs after a fully handled reply or after no
                        // reply at all.
                        System.Threading.Thread.Sleep(100);
                        
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the pass early and is only logged. The timestamp and flag
                    // below are still updated, so polling resumes on later calls.
                    SysMsg.AddMsg(ex.Message);                    
                }
                // This line is reached after both full and aborted passes, so the next interval is
                // measured from the end of this pass.
                dtLastQuery = DateTime.Now;
                // Releases the busy flag taken above so that the next call can start a pass.
                Interlocked.Exchange(ref lckInt, 0);
            
            }));
           
        }
        /// <summary>
        /// 保存数据到数据库
        /// </summary>
        public void SaveReal()
        {
            // Follows the same throttle and busy-flag pattern as QueryReal, with a fixed 10-second
            // gap and its own flag and timestamp.
            System.Threading.ThreadPool.QueueUserWorkItem((param =>
            {
                try
                {
                    TimeSpan ts = DateTime.Now - dtLastSave;
                    if (ts.TotalSeconds < 0)
                    {
                        dtLastSave = DateTime.Now;
                        return;
                    }

                    if (ts.TotalSeconds < 10)
                        return;

                    if (Interlocked.Exchange(ref lckIntS, 1) == 1)
                        return;

                    for (int i = 0; i < this.Count; i++)
                    {
                        // Each bit is cleared only after its save call returns. If a save throws,
                        // that bit and any later ones stay set, the remaining converters are
                        // skipped, and the next pass retries them.
                        if ((this[i].iCanSave & 0x01) > 0)
                        {
                            this[i].SaveSNToDatabase();
                            this[i].iCanSave &= ~0x01;
                        }
                        if ((this[i].iCanSave & 0x02) > 0)
                        {
                            this[i].SaveDataToDatabase();
                            this[i].iCanSave &= ~0x02;
                        }
                        if ((this[i].iCanSave & 0x04) > 0)
                        {
                            this[i].SaveAlertToDatabase();
                            this[i].iCanSave &= ~0x04;
                        }
                        if ((this[i].iCanSave & 0x08) > 0)
                        {
                            this[i].SaveDayPowerToDatabase();
                            this[i].iCanSave &= ~0x08;
                        }
                    }

                }
                catch (Exception ex)
                {
                    SysMsg.AddMsg(ex.Message);
                }
                dtLastSave = DateTime.Now;
                Interlocked.Exchange(ref lckIntS, 0);

            }));

        }
        
        /// <summary>
        /// 从数据库查询序列号
        /// </summary>
        public void ReadSNFromDatabase()
        {
            SqliteHelper sqlH = new SqliteHelper(AppConfig.DatabaseFile, false);
            //读出化信息
            string strSql = "select * from t_Inverter";
            DataSet ds;
            string sRet = sqlH.ExecDataSet(strSql,out ds);
            // A non-empty return from ExecDataSet is treated as error text; the query and that
            // text are logged and no serial numbers change.
            if (sRet != "")
            {
                SysMsg.AddMsg(strSql );
                SysMsg.AddMsg(sRet);
            }
            else
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    try
                    {
                        int iAddress = 0;
                        string strSN = "";
                        // NULL columns keep their defaults: an empty serial number and address 0.
                        if (ds.Tables[0].Rows[i]["SerialNumber"] != DBNull.Value) strSN = ds.Tables[0].Rows[i]["SerialNumber"].ToString();
                        // Convert.ToInt16 throws for non-numeric text or values outside
                        // -32768..32767. The catch below logs the error and skips only that row.
                        if (ds.Tables[0].Rows[i]["Address"] != DBNull.Value) iAddress = Convert.ToInt16(ds.Tables[0].Rows[i]["Address"]);

                        // The first converter with a matching address takes the serial number.
                        // Rows with no match are ignored, and a later row with the same address
                        // overwrites an earlier one.
                        for (int j = 0; j < this.Count; j++)
                        {
                            if (this[j].Address == iAddress)
                            {
                                this[j].SNString = strSN;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SysMsg.AddMsg(strSql);
                        SysMsg.AddMsg(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// 查询本月以前发电量
        /// </summary>
        /// <returns></returns>
        public bool Read_OldEnergyOfMonth()
        {
            SqliteHelper sqlH = new SqliteHelper(AppConfig.DatabaseFile, false);
            
            //读出化信息
            string strSql = "SELECT "
                        +"  sum(ACPower) as mACPower,sum(DayPower) as mDayPower "
                        +"  FROM   t_DayPower";
            // Selects this month's rows but excludes today's date, because today's energy comes
            // live from TodayEnergy. The current time is inserted as 'yyyy-MM-dd HH:mm:ss' text,
            // which SQLite's strftime and date accept.
            strSql += @" where strftime('%Y-%m',operate_time)=strftime('%Y-%m','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"')"
                    + @" and date(operate_time)<>date('" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"') ";

            DataSet ds;
            string sRet = sqlH.ExecDataSet(strSql,out ds);
            if (sRet != "")
            {
                SysMsg.AddMsg(strSql);
                SysMsg.AddMsg(sRet);
                return false;
            }
            // An aggregate query without GROUP BY returns one row even when nothing matches. SUM
            // is then NULL, and DbToDouble turns it into 0.
            if( ds.Tables[0].Rows.Count>0)
            {
                 OldPowerOfMonth = DataCenter.DbToDouble(ds.Tables[0].Rows[0]["mACPower"]);
                 OldEnergyOfMonth = DataCenter.DbToDouble(ds.Tables[0].Rows[0]["mDayPower"]);
            }
            return true;
        }
        /// <summary>
        /// 查询本年以前发电量
        /// </summary>
        /// <returns></returns>
        public bool Read_OldEnergyOfYear()
        {
            SqliteHelper sqlH = new SqliteHelper(AppConfig.DatabaseFile, false);
            
            //读出化信息
            string strSql = "SELECT "
                        +"  sum(ACPower) as mACPower,sum(DayPower) as mDayPower "
                        +"  FROM   t_DayPower";
            // Same filter as the monthly query, narrowed by year instead of year and month, and
            // still excluding today.
            strSql += @" where strftime('%Y',operate_time)=strftime('%Y','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"')"
                    + @" and date(operate_time)<>date('" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"') ";

            DataSet ds;
            string sRet = sqlH.ExecDataSet(strSql,out ds);
            if (sRet != "")
            {
                SysMsg.AddMsg(strSql);
                SysMsg.AddMsg(sRet);
                return false;
            }
            // As in the monthly read, an empty year yields NULL sums, which become 0.
            if( ds.Tables[0].Rows.Count>0)
            {
                 OldPowerOfYear = DataCenter.DbToDouble(ds.Tables[0].Rows[0]["mACPower"]);
                 OldEnergyOfYear = DataCenter.DbToDouble(ds.Tables[0].Rows[0]["mDayPower"]);
            }
            return true;
        }

        /// <summary>
        /// 从数据库查询数据
        /// </summary>
        /// <param name="dtQuery">时间</param>
        /// <param name="startRow">开始行</param>
        /// <param name="rowCount">行数</param>
        /// <returns></returns>
        public bool Read_VisitorData(DateTime dtQuery, int startRow, int rowCount)
        {
            // Rows are appended to whatever the list already holds; nothing is cleared first.
            SqliteHelper sqlH = new SqliteHelper(AppConfig.DatabaseFile, false);
            //读出变换器数据
            string strSql = "SELECT  "
                        +" *,rowid as RowNumber "
                        + " FROM   t_VisitorData";
            // Paging uses SQLite's LIMIT offset,count over all rows in time order. For example,
            // startRow 20 and rowCount 10 return the 21st to 30th oldest rows.
            strSql += @" order by datetime(operate_time) asc limit  " + startRow.ToString() + "," + rowCount.ToString();

            DataSet ds;
            string sRet = sqlH.ExecDataSet(strSql,out ds);
            if (sRet != "")
            {
                SysMsg.AddMsg(strSql);
                SysMsg.AddMsg(sRet);
                return false;
            }

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                Converter visitor = new Converter();
                // rowid and id are read with Convert.ToInt32, so a NULL in either throws and ends
                // the method. The other columns go through DataCenter helpers, which turn NULL
                // into 0, empty text or DateTime.MinValue.
                visitor.RowId = Convert.ToInt32(ds.Tables[0].Rows[i]["RowNumber"]);
                visitor.Id = Convert.ToInt32(ds.Tables[0].Rows[i]["id"]);
                visitor.SNString = DataCenter.DbToString(ds.Tables[0].Rows[i]["SerialNumber"]);
                visitor.Address = DataCenter.DbToInt(ds.Tables[0].Rows[i]["Address"]);
                visitor.operate_time = DataCenter.DbToDateTime(ds.Tables[0].Rows[i]["operate_time"]);
                visitor.Model = DataCenter.DbToInt(ds.Tables[0].Rows[i]["Model"]);
                visitor.InverterStatus = DataCenter.DbToInt(ds.Tables[0].Rows[i]["InverterStatus"]);
                visitor.TotalPower = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["TotalPower"]);
                visitor.DayPower = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["DayPower"]);
                visitor.pPBUS = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["pPBUS"]);
                visitor.sPBUS = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["sPBUS"]);
                visitor.PhaseRV = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseR_V"]);
                visitor.PhaseRA = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseR_A"]);
                visitor.PhaseRP = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseR_P"]);
                visitor.PhaseSV = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseS_V"]);
                visitor.PhaseSA = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseS_A"]);
                visitor.PhaseSP = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseS_P"]);
                visitor.PhaseTV = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseT_V"]);
                visitor.PhaseTA = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseT_A"]);
                visitor.PhaseTP = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PhaseT_P"]);
                visitor.PV1_V = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV1_V"]);
                visitor.PV1_A = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV1_A"]);
                visitor.PV1_P = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV1_P"]);
                visitor.PV2_V = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV2_V"]);
                visitor.PV2_A = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV2_A"]);
                visitor.PV2_P = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV2_P"]);
                visitor.PV3_V = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV3_V"]);
                visitor.PV3_A = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV3_A"]);
                visitor.PV3_P = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PV3_P"]);
                visitor.ACPower = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["ACPower"]);
                visitor.Frequency = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["Frequency"]);
                visitor.PF = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["PF"]);
                visitor.FaultState = DataCenter.DbToInt(ds.Tables[0].Rows[i]["FaultState"]);
                visitor.AlertCode = DataCenter.DbToInt(ds.Tables[0].Rows[i]["AlertCode"]);
                visitor.Temperature = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["Temperature"]);
                visitor.TemperatureOfRadiator = DataCenter.DbToDouble(ds.Tables[0].Rows[i]["TemperatureOfRadiator"]);
                visitor.ARM_builds = DataCenter.DbToInt(ds.Tables[0].Rows[i]["ARM_builds"]);
                visitor.DSP_builds = DataCenter.DbToInt(ds.Tables[0].Rows[i]["DSP_builds"]);
                this.Add(visitor);
            }

            return true;
        }
        /// <summary>
        /// Deletes one t_AlertList row by id. It returns false when the id is not an integer or the
        /// delete reports an error.
        /// </summary>
        public bool Delete_VisitorAlert(string Id)
        {
            SqliteHelper sqlH = new SqliteHelper(AppConfig.DatabaseFile, false);

            long lId;
            // Parsing to long first means only an integer value reaches the SQL text. For example,
            // "12" deletes id 12, while "12a" is rejected and logged.
            if (!long.TryParse(Id, out lId))
            {
                SysMsg.AddMsg("Invalid id: " + Id);
                return false;
            }

            string strSql = "delete "
                        + "   FROM   t_AlertList";                               
            strSql += " where id=" + lId.ToString();

            // ExecuteSql follows the same convention as ExecDataSet: an empty string means
            // success, and anything else is logged as an error.
            string sRet = sqlH.ExecuteSql(strSql);
            if (sRet != "")
            {
                SysMsg.AddMsg(strSql);
                SysMsg.AddMsg(sRet);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 从数据库查询数据
        /// </summary>
        /// <param name="dtQuery">时间</param>
        /// <param name="startRow">开始行</param>
        /// <param name="rowCount">行数</param>
        /// <returns></returns>
        public bool Read_VisitorAlert(DateTime dtQuery, int startRow, int rowCount)
        {
            SqliteHelper sqlH = new SqliteHelper(AppConfig.DatabaseFile, false);
            //读出变换器数据
            string strSql = "SELECT  "
                        + " id,SerialNumber, operate_time,FaultState,AlertCode,"
                        + "rowid as RowNumber "
                        + " FROM   t_AlertList";
            strSql += " where  ";
            // Only alerts whose operate_time falls on dtQuery's calendar date are returned,
            // because date() drops the time part on both sides.
            strSql += @"   date(operate_time)=date('" + dtQuery.ToString("yyyy-MM-dd HH:mm:ss") + @"')";

            // Paging works as in Read_VisitorData, but is applied after the date filter.
            strSql += @" order by datetime(operate_time) asc limit  " + startRow.ToString() + "," + rowCount.ToString();

            DataSet ds;
            string sRet = sqlH.ExecDataSet(strSql, out ds);
            if (sRet != "")
            {
                SysMsg.AddMsg(strSql);
                SysMsg.AddMsg(sRet);
                return false;
            }

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // Each alert becomes a Converter that carries only identity, time, alert code and
                // fault state; its other fields keep their defaults.
                Converter visitor = new Converter();
                visitor.RowId = Convert.ToInt32(ds.Tables[0].Rows[i]["RowNumber"]);
                visitor.Id = Convert.ToInt32(ds.Tables[0].Rows[i]["id"]);
                visitor.SNString = DataCenter.DbToString(ds.Tables[0].Rows[i]["SerialNumber"]);
                visitor.operate_time = DataCenter.DbToDateTime(ds.Tables[0].Rows[i]["operate_time"]);
                visitor.AlertCode = DataCenter.DbToInt (ds.Tables[0].Rows [i]["AlertCode"]);
                visitor.FaultState = DataCenter.DbToInt(ds.Tables[0].Rows[i]["FaultState"]);
                this.Add(visitor);
            }

            return true;
        }
    }
}
