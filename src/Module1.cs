/*
 * The module that the Charge dialog talks through. The program hosting the dialog sets LoginType,
 * NeedSoftID and ServerUrl (the recharge server's address, ending in '/') before it opens it.
 * UserRecharge and UserRechargeSure post their values to the server over HTTP. The server answers
 * with the status on the first line, which goes into HttpStatus, and the text after it, which they
 * return: 10 = topped up (the text begins with the expiry date, yyyy-MM-dd), 2 = the server asks
 * for confirmation (the text is the prompt), anything else = refused.
 */
namespace InjectDLL
{
    using System.Collections.Specialized;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Text;

    public static class Module1
    {
        public static int HttpStatus;
        public static int LoginType;
        public static unsafe sbyte* MacID = null;
        public static int NeedSoftID;
        public static string ServerUrl;

        /// <summary>
        /// Returns the MAC address of the first adapter that has one, as a null-terminated 8-bit
        /// string (an empty one when there is none). It is never freed: the caller keeps it.
        /// </summary>
        public static unsafe sbyte* GetMACAddressStr()
        {
            string mac = "";
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();
                if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.GetAddressBytes().Length != 0)
                {
                    mac = address.ToString();
                    break;
                }
            }
            return (sbyte*)Marshal.StringToHGlobalAnsi(mac);
        }

        public static string UserRecharge(string account, string cardId, string cardCode, int loginType, int softId)
        {
            return Post("recharge", new NameValueCollection { { "account", account }, { "cardId", cardId }, { "cardCode", cardCode }, { "loginType", loginType.ToString() }, { "softId", softId.ToString() } });
        }

        public static string UserRechargeSure(string account, string cardId, string cardCode)
        {
            return Post("sure", new NameValueCollection { { "account", account }, { "cardId", cardId }, { "cardCode", cardCode } });
        }

        private static string Post(string path, NameValueCollection values)
        {
            string answer;
            using (WebClient client = new WebClient())
            {
                answer = Encoding.UTF8.GetString(client.UploadValues(ServerUrl + path, values));
            }
            int end = answer.IndexOf('\n');
            HttpStatus = int.Parse(answer.Substring(0, end));
            return answer.Substring(end + 1);
        }
    }
}
