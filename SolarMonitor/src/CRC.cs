/*
 * Computes the Modbus CRC-16 over the first length bytes, starting from 0xFFFF and using the
 * reflected polynomial 0xA001.
 */
namespace PowerPlant
{
    /// <summary>
    /// Modbus CRC16校验
    /// </summary>
    public static class CRC
    {
        /// <summary>
        /// 计算前length个字节的CRC, 低字节在高8位(先发送)
        /// </summary>
        public static int CRC16(byte[] data, ushort length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            // Swaps the two CRC bytes so the low byte comes first, for example 0x1234 is returned
            // as 0x3412.
            return (crc & 0xFF) << 8 | crc >> 8;
        }
    }
}
