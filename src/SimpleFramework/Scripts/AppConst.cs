/*
 * Process-wide client state kept in mutable public static fields, starting as not a phone client
 * and with an empty server address and name.
 */
namespace SimpleFramework
{
    public class AppConst
    {
        public static bool IsPhoneClient = false;
        public static string ServerAddress = string.Empty;
        public static string ServerName = string.Empty;
        /// <summary>
        /// 寄售当前页
        /// </summary>
        public static int PageIndex = 0;
        /// <summary>
        /// 寄售类型，-1为全部
        /// </summary>
        public static int SaleType = -1;
    }
}
