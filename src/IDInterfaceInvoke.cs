/*
 * Reads an ID card through the Comm.IValroRen device calls, then builds its result from files on
 * disk. ReadCardId opens the port, authenticates, requests the card content and closes the port.
 * It then loads and deletes an optional ZP.bmp photo and decodes a fixed-width text record from
 * wz.txt. The fields from that record go into a Hashtable. Any failed device step throws instead
 * of returning.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;

namespace IdValroRen
{
    #region 身份证阅读器

    /// <summary>
    /// 身份证阅读器
    /// </summary>
    public class IDInterfaceInvoke
    {
        /// <summary>
        /// 读取身份证信息
        /// </summary>
        /// <param name="port">串口</param>
        /// <param name="ht">输出身份证信息</param>
        /// <returns></returns>
        public string ReadCardId(string port, out Hashtable ht)
        {
            Comm.Idport hard = new Comm.Idport();
            // A status of 0 means initialisation failed; the port is still closed before the
            // exception is thrown.
            int statu = Comm.IValroRen.InitComm(hard.ModeByHardface(Comm.ShengTypes.IDCard, port));
            Hashtable htdata = new Hashtable();
            if (statu == 0)
            {
                Comm.IValroRen.CloseComm();
                throw new Exception("初始化卡失败，检查设备连接是否正常");
            }
            else
            {
                // Only a return value of 1 counts as success, here and for Read_Content below.
                int hand = Comm.IValroRen.Authenticate();
                if (hand != 1)
                {
                    Comm.IValroRen.CloseComm();
                    throw new Exception("身份证阅读器认证失败！");
                }
                else
                {
                    byte[] PhotoByte = null;
                    int flag = Comm.IValroRen.Read_Content(1);
                    // The port is closed before the flag is checked, so both the success and the
                    // failure path release it.
                    Comm.IValroRen.CloseComm();
                    if (flag != 1)
                    {
                        throw new Exception("身份证阅读器读取基本信息失败！");
                    }
                    string strbmp = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "ZP.bmp";//照片路径文件
                    if (File.Exists(strbmp))
                    {
                        PhotoByte = File.ReadAllBytes(strbmp);
                        // The photo is deleted after reading, so a later call finds it only if the
                        // file is created again.
                        File.Delete(strbmp);
                    }

                    using (FileStream fs = new FileStream(Path.Combine(Environment.CurrentDirectory, "wz.txt"), FileMode.Open))
                    {
                        // ReadExactly throws EndOfStreamException if wz.txt holds fewer than 256
                        // bytes.
                        fs.ReadExactly(data, 0, data.Length);
                        fs.Close();
                    }
                    Decoder deco = Encoding.BigEndianUnicode.GetDecoder();
                    // The 256 bytes decode as big-endian UTF-16 into 128 chars; chardata's last
                    // 128 slots stay '\0'.
                    deco.GetChars(data, 0, data.Length, chardata, 0);
                    string strinfo = new string(chardata);
                    // Fields are cut at fixed character offsets and trimmed of padding: for
                    // example the birth date is chars 18–25 and the certificate number is chars
                    // 61–78.
                    string Name = strinfo.Substring(0, 15).Trim();
                    string Sex = strinfo.Substring(15, 1).Trim();
                    string ND = strinfo.Substring(16, 2).Trim();
                    string csrq = strinfo.Substring(18, 8).Trim();
                    string address = strinfo.Substring(26, 35).Trim();
                    string CertNo = strinfo.Substring(61, 18).Trim();
                    string Organization = strinfo.Substring(79, 15).Trim();
                    string QianSanDate = strinfo.Substring(94, 8).Trim();
                    string QianbanDate = strinfo.Substring(102, 8).Trim();
                    
                    // Any value other than "男" maps to 0.
                    short sex = Sex == "男" ? (short)1 : (short)0;
                    #region 返回Hashtable

                    htdata.Add("Name", Name);//姓名
                    htdata.Add("Sex", sex);//性别
                    htdata.Add("CertNo", CertNo);//身份证号
                    htdata.Add("Birthday", csrq);//出生日期
                    htdata.Add("Address", address);//身份证住址
                    htdata.Add("Photo", PhotoByte);//身份证照片

                    #endregion
                    // ht is assigned only on this path; every failure exits through an exception.
                    ht = htdata;
                }
                return "Success";
            }
        }
        /// <summary>
        /// The byte and char buffers are instance fields, so calls on the same object reuse and
        /// overwrite them.
        /// </summary>
        public byte[] data = new byte[256];
        public char[] chardata = new char[256];
    }

    #endregion
}
