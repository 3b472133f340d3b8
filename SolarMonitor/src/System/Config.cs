/*
 * Holds serial-port, sampling, pricing and contact settings and persists them as Config.xml in the
 * directory of the executing assembly's module. LoadConfig reads that file through XmlSerializer,
 * or, when it is absent, builds an instance with the field defaults and saves it first, so the
 * file exists after any load. SaveConfig overwrites the file with the current instance.
 * XmlSerializer handles public read/write properties, so each field reaches disk through its
 * property.
 */
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace System
{
    public class Config
    {
        /// <summary>
        /// These initial values are what a first LoadConfig writes out when no file exists; an
        /// empty XmlSerializer element leaves them in place.
        /// </summary>
        private string mPortName = "COM1";
        private int mBandrate = 9600;
        private int mDatabits = 8;
        private int mStopbits = 1;
        private int mParity;
        private int mSampleInterval = 5;
        private int mConverters = 1;
        private string mCompanyName;
        private string mDatabaseFile;
        private string mTelphone;
        private double mPrice;
        private int mMonetaryUnit;
        private int mlastParasAddress = 1;
        /// <summary>
        /// Resolved once when the type initializes; CurrDirectory recomputes the same directory on
        /// each call.
        /// </summary>
        private static string mConfigFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName), "Config.xml");

        public static Config AppConfig;

        public static string CurrDirectory
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            }
        }

        public string DatabaseFile
        {
            get { return mDatabaseFile; }
            set { mDatabaseFile = value; }
        }

        public string CompanyName
        {
            get { return mCompanyName; }
            set { mCompanyName = value; }
        }

        public string Telphone
        {
            get { return mTelphone; }
            set { mTelphone = value; }
        }

        public string PortName
        {
            get { return mPortName; }
            set { mPortName = value; }
        }

        public int Bandrate
        {
            get { return mBandrate; }
            set { mBandrate = value; }
        }

        public int Databits
        {
            get { return mDatabits; }
            set { mDatabits = value; }
        }

        public int Stopbits
        {
            get { return mStopbits; }
            set { mStopbits = value; }
        }

        public int Parity
        {
            get { return mParity; }
            set { mParity = value; }
        }

        public int SampleInterval
        {
            get { return mSampleInterval; }
            set { mSampleInterval = value; }
        }

        public int Converters
        {
            get { return mConverters; }
            set { mConverters = value; }
        }

        public double Price
        {
            get { return mPrice; }
            set { mPrice = value; }
        }

        public int MonetaryUnitInext
        {
            get { return mMonetaryUnit; }
            set { mMonetaryUnit = value; }
        }

        /// <summary>
        /// Indexes a three-entry table by mMonetaryUnit: 0 gives an empty string and 1 or 2 a
        /// currency symbol. Any other stored value, including one loaded from the file, throws
        /// IndexOutOfRangeException. Being a method, it is not serialized.
        /// </summary>
        public string MonetaryUnit()
        {
            string[] coinStrs = { "", "$", "￥", };
            return coinStrs[mMonetaryUnit];
        }

        private long mInterval = 0;

        public long Interval
        {
            get { return mInterval; }
            set { mInterval = value; }
        }

        public int lastParasAddress
        {
            get { return mlastParasAddress; }
            set { mlastParasAddress = value; }
        }

        public static Config LoadConfig()
        {
            // Saving the defaults here means the next LoadConfig reads the same values back from
            // disk.
            if (!File.Exists(mConfigFile))
            {
                Config newConfig = new Config();
                newConfig.SaveConfig();
                return newConfig;
            }

            XmlSerializer xs = new XmlSerializer(typeof(Config));
            using (StreamReader read = new StreamReader(mConfigFile))
            {
                // Malformed XML makes Deserialize throw InvalidOperationException rather than
                // return null.
                Config tempConfig = xs.Deserialize(read) as Config;
                return tempConfig;
            }
        }

        public void SaveConfig()
        {
            XmlSerializer xs = new XmlSerializer(typeof(Config));
            // StreamWriter creates or truncates the file; disposing it at the end of using flushes
            // the XML to disk.
            using (StreamWriter write = new StreamWriter(mConfigFile))
            {
                xs.Serialize(write, this);
            }
        }

    }
}
