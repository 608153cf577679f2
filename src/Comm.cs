/*
 * Turns a port name into the integer port number passed to the reader driver, and declares the
 * driver's native calls for opening a port, finding a card, reading it and closing the port.
 */
using System.Runtime.InteropServices;

namespace Comm
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum ShengTypes
    {
        /// <summary>
        /// 身份证阅读器
        /// </summary>
        IDCard
    }

    /// <summary>
    /// 设备端口
    /// </summary>
    public class Idport
    {
        /// <summary>
        /// 按端口的接口取阅读器端口号：串口COMn为n，USBn为1000+n，其它为0
        /// </summary>
        public int ModeByHardface(ShengTypes type, string port)
        {
            int number = 0;
            // The prefix match is case-sensitive, so "com3" gives 0; "COM3" gives 3, and a failed
            // parse of the rest also ends at 0.
            if (port.StartsWith("COM") && int.TryParse(port.Substring(3), out number))
            {
                return number;
            }
            if (port.StartsWith("USB") && int.TryParse(port.Substring(3), out number))
            {
                // "USB1" gives 1001. The type argument is not used.
                return 1000 + number;
            }
            return 0;
        }
    }

    /// <summary>
    /// 身份证阅读器驱动
    /// </summary>
    public static class IValroRen
    {
        /// <summary>
        /// 打开端口，1成功，0失败
        /// </summary>
        [DllImport("termb.dll")]
        public static extern int InitComm(int port);

        /// <summary>
        /// 寻卡认证，阅读器上有卡时为1
        /// </summary>
        [DllImport("termb.dll")]
        public static extern int Authenticate();

        /// <summary>
        /// 读卡，将文字写入wz.txt、照片写入ZP.bmp，成功为1
        /// </summary>
        [DllImport("termb.dll")]
        public static extern int Read_Content(int active);

        /// <summary>
        /// 关闭端口
        /// </summary>
        [DllImport("termb.dll")]
        public static extern int CloseComm();
    }
}
