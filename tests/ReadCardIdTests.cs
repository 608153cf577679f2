/*
 * Tests ReadCardId by writing card text into a file named after the port, then checking the
 * returned fields, the Sex code and the photo bytes, or the message of the step that fails.
 */
using System;
using System.Collections;
using System.IO;
using IdValroRen;
using Xunit;

namespace IdValroRen.Tests
{
    /// <summary>
    /// 读卡测试：阅读器为工作目录中的COMn或USBn文件（见stubs/termb.c）
    /// </summary>
    public class ReadCardIdTests
    {
        public ReadCardIdTests()
        {
            // The port and photo files below use relative names, so they land next to the test
            // binaries.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
        }

        [Fact]
        public void ReadsCardWithPhoto()
        {
            byte[] photo = new byte[] { 66, 77, 1, 2, 3 };
            File.WriteAllBytes("card.bmp", photo);
            File.WriteAllText("COM3", "张三\n男\n汉\n19900101\n北京市东城区\n110101199001011234\n公安局\n20200101\n20400101\ncard.bmp\n");
            Hashtable ht;

            Assert.Equal("Success", new IDInterfaceInvoke().ReadCardId("COM3", out ht));
            Assert.Equal("张三", ht["Name"]);
            Assert.Equal((short)1, ht["Sex"]);
            Assert.Equal("110101199001011234", ht["CertNo"]);
            Assert.Equal("19900101", ht["Birthday"]);
            Assert.Equal("北京市东城区", ht["Address"]);
            Assert.Equal(photo, (byte[])ht["Photo"]);
            // A successful read leaves no ZP.bmp behind.
            Assert.False(File.Exists("ZP.bmp"));
        }

        [Fact]
        public void FemaleCardWithoutPhotoHasSexZeroAndNoPhoto()
        {
            File.WriteAllText("USB1", "李四\n女\n汉\n19851231\n上海\n310101198512312345\n公安局\n20100101\n20300101\n");
            Hashtable ht;

            new IDInterfaceInvoke().ReadCardId("USB1", out ht);
            // Female maps to 0 and male, above, to 1; with no photo line Photo is null.
            Assert.Equal((short)0, ht["Sex"]);
            Assert.Null(ht["Photo"]);
        }

        [Theory]
        [InlineData("COM9", null, "初始化卡失败，检查设备连接是否正常")]
        [InlineData("COM4", "", "身份证阅读器认证失败！")]
        [InlineData("COM5", "王五\n男\n", "身份证阅读器读取基本信息失败！")]
        public void FailedStepThrowsItsMessage(string port, string card, string message)
        {
            // With no port file the port fails to open; an empty file fails authentication and a
            // cut-short one fails the read.
            File.Delete(port);
            if (card != null)
            {
                File.WriteAllText(port, card);
            }
            Hashtable ht;

            Exception ex = Assert.Throws<Exception>(() => new IDInterfaceInvoke().ReadCardId(port, out ht));
            Assert.Equal(message, ex.Message);
        }
    }
}
