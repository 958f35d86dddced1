/*
 * Callback signatures for SocketUniversal01 events: connect with a 32-bit ident, disconnect,
 * exception, and receipt of data as a char, byte, byte array, string or object. Each passes the
 * socket instance first, so one handler can serve several sockets.
 */
using System;
using EvtaDor.Security;
using System.Net.Sockets;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using EvtaDor.Constants;

namespace EvtaDor.Sockets
{
    #region Delegate Calls

    public delegate void DelegateClientConnect(SocketUniversal01 ptr, UInt32 ident);
    public delegate void DelegateClientDisConnect(SocketUniversal01 ptr);
    public delegate void DelegateClientException(SocketUniversal01 ptr, Exception e);

    public delegate void DelegateReceiveChar(SocketUniversal01 ptr, Char value);

    public delegate void DelegateReceiveBinary(SocketUniversal01 ptr, Byte value);

    public delegate void DelegateReceiveBinaryField(SocketUniversal01 ptr, Byte[] values);

    public delegate void DelegateReceiveString(SocketUniversal01 ptr, String value);
    public delegate void DelegateReceiveObject(SocketUniversal01 ptr, Object value);


    #endregion DelegateS

}
