/*
 * Reads an ID card on the port named by the first argument and prints the result string, then each
 * field, showing byte-array values such as the photo by length only.
 */
using System;
using System.Collections;

namespace IdValroRen.Example
{
    /// <summary>
    /// 示例：读取参数所给端口上的身份证，如 COM3
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                Hashtable ht;
                // A missing argument makes args[0] throw, which is caught below so only its
                // message is printed.
                Console.WriteLine(new IDInterfaceInvoke().ReadCardId(args[0], out ht));
                foreach (DictionaryEntry entry in ht)
                {
                    byte[] photo = entry.Value as byte[];
                    Console.WriteLine(entry.Key + ": " + (photo == null ? entry.Value : photo.Length + " bytes"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
