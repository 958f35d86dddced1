/*
 * Client-side callback signatures for SocketsV02. Each passes the ClientBaseClass that raised it
 * first, and there is one per connection event and one per received unit: char, byte, byte array,
 * string or object. Connect carries no ident here.
 */
using System;
using System.Net.Sockets;
using System.Windows.Ink;
using EvtaDor.Security;

namespace EvtaDor.SocketsV02
{
    #region Delegate Calls

    public delegate void DelegateClientConnect(ClientBaseClass client);
    public delegate void DelegateClientDisConnect(ClientBaseClass client);
    public delegate void DelegateClientException(ClientBaseClass client, Exception e);



    public delegate void DelegateClientReceiveChar(ClientBaseClass client, Char value);

    public delegate void DelegateClientReceiveByte(ClientBaseClass client, Byte value);

    public delegate void DelegateClientReceiveBytes(ClientBaseClass client, Byte[] values);

    public delegate void DelegateClientReceiveString(ClientBaseClass client, String value);
    public delegate void DelegateClientReceiveObject(ClientBaseClass client, Object value);


    #endregion DelegateS
}
