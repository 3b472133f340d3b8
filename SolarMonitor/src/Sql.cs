/*
 * Holds the CREATE TABLE IF NOT EXISTS statements for the SQLite tables, so running them against
 * an existing database leaves existing tables untouched.
 */
namespace PowerPlant
{
    /// <summary>
    /// 建表语句
    /// </summary>
    public static class Sql
    {
        /// <summary>
        /// 实时数据各列
        /// </summary>
        private const string DataColumns = "id integer, SerialNumber text, Address integer, operate_time datetime"
            + ", PhaseR_V real, PhaseR_A real, PhaseR_P real, PhaseS_V real, PhaseS_A real, PhaseS_P real, PhaseT_V real, PhaseT_A real, PhaseT_P real"
            + ", PV1_V real, PV1_A real, PV1_P real, PV2_V real, PV2_A real, PV2_P real, PV3_V real, PV3_A real, PV3_P real"
            + ", Model integer, InverterStatus integer, TotalPower real, DayPower real, pPBUS real, sPBUS real, ACPower real, Frequency real, PF real, FaultState integer"
            + ", AlertCode integer, Temperature real, TemperatureOfRadiator real, ARM_builds integer, DSP_builds integer";

        public static string t_Inverter = "create table if not exists t_Inverter (id integer, SerialNumber text, Address integer)";
        public static string t_VisitorData = "create table if not exists t_VisitorData (" + DataColumns + ")";
        public static string t_AlertList = "create table if not exists t_AlertList (id integer, SerialNumber text, operate_time datetime, FaultState integer, AlertCode integer)";
        public static string t_DayPower = "create table if not exists t_DayPower (" + DataColumns + ")";
        /// <summary>
        /// The monthly table keeps only the identity and time columns plus the two energy totals.
        /// </summary>
        public static string t_MonthPower = "create table if not exists t_MonthPower (id integer, SerialNumber text, Address integer, operate_time datetime, TotalPower real, DayPower real)";
    }
}
