/*
 * Static conversion helpers. The Db* methods turn database cell values into .NET values, with a
 * fixed default for null or DBNull. The Html* methods turn display text carrying units or a 0x
 * prefix into numbers, and return 0 instead of throwing on bad input.
 */
using System;
using System.Windows.Forms;
using EndPort;




namespace PowerPlant
{
    public class DataCenter
    {
        public static string DbToString(object obj)
        {
            if (obj == null || obj == DBNull.Value) return "";
            return obj.ToString();
        }
        public static int DbToInt(object obj)
        {
            if (obj == null || obj == DBNull.Value) return 0;
            return Convert.ToInt32(obj);
        }
        /// <summary>
        /// Values that fail to parse are logged and give DateTime.MinValue, the same result as
        /// NULL.
        /// </summary>
        public static DateTime DbToDateTime(object obj)
        {
            if (obj == null || obj == DBNull.Value) return DateTime.MinValue;
            try
            {
                return Convert.ToDateTime(obj);
            }
            catch(Exception ex) 
            { 
                SysMsg.AddMsg("DbToDateTime:" + ex.Message);
            }
            return DateTime.MinValue;
        }
        /// <summary>
        /// Conversion failures are logged and yield 0.0, the same result as NULL.
        /// </summary>
        public static double DbToDouble(object obj)
        {
            if (obj == null || obj == DBNull.Value) return 0.0;
            double dVal = 0.0;
            try
            {
                dVal = Convert.ToDouble(obj);
            }
            catch (Exception ex)
            {
                SysMsg.AddMsg("DbToDateTime:" + ex.Message);
            }
            return dVal;
        }

        /// <summary>
        /// Upper-casing first lets the removals catch lower-case units too. KWH is stripped before
        /// W, which otherwise would leave "KH". Example: "0x1a" with fromBase 16 becomes "1A" and
        /// gives 26, and "230V" with base 10 gives 230. Any failure, including a base other than 2,
        /// 8, 10 or 16, returns 0.
        /// </summary>
        public static UInt32 HtmlToUint(string txt, int fromBase) 
        {
            if (String.IsNullOrEmpty(txt)) return 0;

            txt = txt.ToUpper();
            txt = txt.Replace("0X", "").Replace("KWH", "").Replace("V", "").Replace("M", "").Replace("S", "").Replace("W", "").Replace("HZ", "").Trim();            

            UInt32 iVal = 0;
            try
            {
                iVal = Convert.ToUInt32(txt, fromBase);
            }
            catch
            {
                iVal = 0;

            }
            return iVal;
        }

        /// <summary>
        /// Parses decimal text with the same unit stripping.
        /// </summary>
        public static UInt32 HtmlToUint(string txt)
        {
            return HtmlToUint(txt, 10);
        }

        /// <summary>
        /// Applies the same cleaning as HtmlToUint but parses a signed value, so "-5W" gives -5.
        /// </summary>
        public static Int32 HtmlToInt(string txt, int fromBase)
        {
            if (String.IsNullOrEmpty(txt)) return 0;

            txt = txt.ToUpper();
            txt = txt.Replace("0X", "").Replace("KWH", "").Replace("V", "").Replace("M", "").Replace("S", "").Replace("W", "").Replace("HZ", "").Trim();            

            Int32 iVal = 0;
            try
            {
                iVal = Convert.ToInt32(txt, fromBase);
            }
            catch
            {
                iVal = 0;

            }
            return iVal;
        }

        public static Int32 HtmlToInt(string txt)
        {
            return HtmlToInt(txt, 10);
        }
        public static double HtmlToDouble(string txt)
        {
            if (String.IsNullOrEmpty(txt)) return 0;

            txt = txt.ToUpper();
            txt = txt.Replace("0X", "").Replace("KWH", "").Replace("V", "").Replace("M", "").Replace("S", "").Replace("W", "").Replace("HZ", "");            

            double dVal = 0;
            try
            {
                dVal = Convert.ToDouble(txt);
            }
            catch
            {
                dVal = 0;
            }
            return dVal;
        }
    }
}
