/*
 * Static helpers that resolve the local host name to its addresses, for showing or choosing an
 * address to listen on, without creating a socket object.
 */
namespace EvtaDor.Sockets
{
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;

    /// <summary>
    /// Objekt pre komunikaciu pomocou socketov
    /// </summary>
    public class SocketUtils
    {
        /// <summary>
        /// Vrati moju prvu IP adresu
        /// </summary>
        public static string MyFirstIPAddress
        {
            get
            {
                string localHostName = Dns.GetHostName();
                IPHostEntry hostEntry = Dns.GetHostByName(localHostName);
                // Resolves the host name on every get and returns entry 0 of the list.
                return hostEntry.AddressList[0].ToString();
            }
        }

        /// <summary>
        /// Vrati pole moznych IP adries na moznosti spojenia, vsetky podporovane IP
        /// </summary>
        public static string[] PossibleServerAddresses
        {
            get
            {
                IPHostEntry hostEntry = Dns.GetHostByName(Dns.GetHostName());

                string[] stringArray = new string[hostEntry.AddressList.Length + 2];

                for (int i = 0; i < hostEntry.AddressList.Length; i++)
                {
                    IPAddress ipAddress = hostEntry.AddressList[i];
                    stringArray[i] = ipAddress.ToString();
                }

                stringArray[stringArray.Length - 2] = "0.0.0.0";
                stringArray[stringArray.Length - 1] = "127.0.0.1";

                return stringArray;
            }
        }
    }
}
