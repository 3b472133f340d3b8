/*
 * Pairs a data-type name with an enabled flag, written by XmlSerializer as attributes rather than
 * child elements.
 */
using System.Xml.Serialization;

namespace System
{
    public class ConfigDataType
    {
        private string dataType = null;
        private bool enabled = false;

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public ConfigDataType()
        {
        }

        public ConfigDataType(string dataType, bool enabled)
        {
            this.dataType = dataType;
            this.enabled = enabled;
        }

        [XmlAttribute("dataType")]
        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        [XmlAttribute("enabled")]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }

}
