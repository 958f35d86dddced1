/*
 * Server-side callback signatures for SocketServerMultiClient, each passing the server first.
 * Connect and disconnect also pass the SocketClientServer involved, and exceptions carry no
 * client. Receive callbacks pass the sender as ClientBaseClass together with one char, byte, byte
 * array, string or object.
 */
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Media;

namespace EvtaDor.SocketsV02
{
    #region Delegate Calls

    public delegate void DelegateServerClientConnect(SocketServerMultiClient server, SocketClientServer client);
    public delegate void DelegateServerClientDisConnect(SocketServerMultiClient server, SocketClientServer client);
    public delegate void DelegateServerClientException(SocketServerMultiClient server, Exception e);

    public delegate void DelegateServerReceiveChar(SocketServerMultiClient server, ClientBaseClass client, Char value);

    public delegate void DelegateServerReceiveByte(SocketServerMultiClient server, ClientBaseClass client, Byte value);

    public delegate void DelegateServerReceiveBytes(SocketServerMultiClient server, ClientBaseClass client, Byte[] values);

    public delegate void DelegateServerReceiveString(SocketServerMultiClient server, ClientBaseClass client, String value);
    public delegate void DelegateServerReceiveObject(SocketServerMultiClient server, ClientBaseClass client, Object value);


    #endregion DelegateS
}
