/*
 * Runs one TCP connection, either as a listening server or as a connecting client. DataMode
 * decides how the stream is framed: single bytes, fixed-size byte chunks, characters, text lines
 * or BinaryFormatter objects. Address, Port and DataMode must be set before connecting, because
 * ClientSocketOpen builds the reader and writer for the mode at that point and ClientSocketClose
 * releases them by the mode current at close time. With ReceiveByEvent on, a background thread
 * reads items and raises the matching event for each one on that thread. With it off, the caller
 * polls the Read methods. The stream fields and stop flags are shared between that thread and the
 * caller's thread.
 */
namespace EvtaDor.Sockets
{
    using System;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Objekt pre komunikaciu pomocou socketov
    /// </summary>
    public class SocketUniversal01
    {

        #region Privatne premenne

        /// <summary>
        /// Controls only the message boxes for connect failures and text-send failures.
        /// </summary>
        private bool printExceptions = false;

        private enum EnumSocketConnectType { None, Server, Client };
        /// <summary>
        /// Set by the connect methods and reset to None on disconnect.
        /// </summary>
        private EnumSocketConnectType socketConnectType = EnumSocketConnectType.None; // typ pripojenia       

        private string address;     // IP adresa 
        private int port;           // port

        /// <summary>
        /// Picks which reader and writer ClientSocketOpen creates and which branch of the receive
        /// loop runs.
        /// </summary>
        private EnumDataMode dataMode = EnumDataMode.Char;   // mod vymeny dat

        /// <summary>
        /// When false, no receive loop runs and the data is read through the Read methods.
        /// </summary>
        private bool receiveByEvent = true;             // priznak, ze prijem dat ide cez post eventy

        /// <summary>
        /// Used in the message box titles of Read.
        /// </summary>
        private string name = "Socket";                 // meno socketu pre potreby event-handlingu
        #endregion

        #region Verejne premenne
        /// <summary>
        /// Mod pre vymenu dat 
        /// </summary>
        public enum EnumDataMode { Binary, BinaryField, Char, String, Object };

        /// <summary>
        /// Vytvorenie objektu pre vymenu dat; implicitny mod je pre vymenu znakov
        /// </summary>
        public SocketUniversal01()
        {

        }

        /// <summary>
        /// Vytvorenie objektu pre vymenu dat s danym modom
        /// </summary>
        /// <param name="modeSocket"></param>
        public SocketUniversal01(EnumDataMode modeSocket)
        {
            dataMode = modeSocket;
        }

        /// <summary>
        /// Realizacne eventy
        /// </summary>

        private DelegateClientConnect delegateClientConnect = null;
        private DelegateClientDisConnect delegateClientDisConnect = null;
        /// <summary>
        /// The three exception delegates split receive errors: a SocketException, an IOException
        /// and any other exception each raise only their own event.
        /// </summary>
        private DelegateClientException delegateClientExceptionSocket = null;
        private DelegateClientException delegateClientExceptionIO = null;
        private DelegateClientException delegateClientException = null;

        /// <summary>
        /// Only the receive delegate that matches the current DataMode is ever raised.
        /// </summary>
        private DelegateReceiveBinary delegateReceiveBinary = null;
        private DelegateReceiveBinaryField delegateReceiveBinaryField = null;
        private DelegateReceiveChar delegateReceiveChar = null;
        private DelegateReceiveString delegateReceiveString = null;
        private DelegateReceiveObject delegateReceiveObject = null;

        /// <summary>
        /// Each event wraps a private delegate field. Handlers run on the receive thread, not on
        /// the thread that subscribed.
        /// </summary>
        public event DelegateReceiveBinary OnReceiveBinary
        {
            add { delegateReceiveBinary += value; }
            remove { delegateReceiveBinary -= value; }
        }

        public event DelegateReceiveBinaryField OnReceiveBinaryField
        {
            add { delegateReceiveBinaryField += value; }
            remove { delegateReceiveBinaryField -= value; }
        }

        public event DelegateReceiveChar OnReceiveChar
        {
            add { delegateReceiveChar += value; }
            remove { delegateReceiveChar -= value; }
        }

        public event DelegateReceiveString OnReceiveString
        {
            add { delegateReceiveString += value; }
            remove { delegateReceiveString -= value; }
        }

        public event DelegateReceiveObject OnReceiveObject
        {
            add { delegateReceiveObject += value; }
            remove { delegateReceiveObject -= value; }
        }        

        /// <summary>
        /// Raised from ReceiveClient, so a client with ReceiveByEvent off never raises it.
        /// </summary>
        public event DelegateClientConnect OnClientConnect
        {
            add { delegateClientConnect += value; }
            remove { delegateClientConnect -= value; }
        }

        /// <summary>
        /// Raised once when the receive loop ends, after a normal close or an error alike.
        /// </summary>
        public event DelegateClientDisConnect OnClientDisConnect
        {
            add { delegateClientDisConnect += value; }
            remove { delegateClientDisConnect -= value; }
        }

        public event DelegateClientException OnClientExceptionSocket
        {
            add { delegateClientExceptionSocket += value; }
            remove { delegateClientExceptionSocket -= value; }
        }

        public event DelegateClientException OnClientExceptionIO
        {
            add { delegateClientExceptionIO += value; }
            remove { delegateClientExceptionIO -= value; }
        }

        public event DelegateClientException OnClientException
        {
            add { delegateClientException += value; }
            remove { delegateClientException -= value; }
        }
        #endregion
                
        #region Verejne vlastnosti
        /// <summary>
        /// Vrati/nastavi IP adresu. Musi byt nastavene pred otvorenim  spojenia
        /// </summary>
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// vrati/nastavi port. Port musi byt nstaveny pred otvorenim  spojenia
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// Vrati/nastavi mod k vymene dat. Musi byt nastayeny pred otvorenim  spojenia
        /// </summary>
        public EnumDataMode DataMode
        {
            get { return dataMode; }
            set { dataMode = value; }
        }

        /// <summary>
        /// Vrati/nastavi priznak, ze sa ma cakat na prijate data, alebo sa ma prijima iba na poziadanie
        /// </summary>
        public bool ReceiveByEvent
        {
            get { return receiveByEvent; }
            set { receiveByEvent = value; }
        }

        /// <summary>
        /// Vrati/nastavi meno objektu
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Vrati/nastavi lubovolny pouzivatelsky objekt
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Chunk size for BinaryField receiving; each event carries at most this many bytes.
        /// </summary>
        private int binaryFieldLength = 2;

        /// <summary>
        /// Vrati/nastavi dlzku pola v binarnom mode BinaryField
        /// </summary>
        public int BinaryFieldLength
        {
            get { return binaryFieldLength; }
            set { binaryFieldLength = value; }
        }

        /// <summary>
        /// Vrati moju prvu IP adresu
        /// </summary>
        public string MyFirstIPAddress
        {
            get
            {
                // Takes entry 0 of the address list the host name resolves to.
                string localHostName = Dns.GetHostName();
                IPHostEntry hostEntry = Dns.GetHostByName(localHostName);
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

        /// <summary>
        /// Privatna premenna indikujuca, ci je socket pripojeny
        /// </summary>
        private bool connected = false;

        /// <summary>
        /// Vrati, ci je socket pripojeny
        /// </summary>
        public bool IsConnected
        {
            get { return connected; }
            set { connected = value; }
        }

        /// <summary>
        /// Privatny citac pre ukladanie cisla klienta
        /// </summary>
        private uint count = 1;

        #endregion

        #region Verejne metody

        /// <summary>
        /// Otvorenie kommunikacie metodou server socketu na danej adrese a porte
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool ConnectAsServer(string address, int port)
        {
            // Stores the values in the fields that the parameterless overload uses.
            this.address = address;
            this.port = port;

            return ConnectAsServer();
        }

        /// <summary>
        /// Otvorenie komunikacie metodou server socketu na adrese a porte nastavenej stavovymi vlastnostmi
        /// </summary>
        /// <returns></returns>
        public bool ConnectAsServer()
        {
            receiveServerStop = false;

            // IPAddress.Parse throws for a non-numeric address such as a host name, and Start
            // throws if the port is taken. Both errors reach the caller before any thread starts.
            tcpListener = new TcpListener(IPAddress.Parse(address), port);
            tcpListener.Start();

            // The thread serves accepted clients one after another. As a background thread it does
            // not keep the process alive.
            receiveThread = new Thread(new ThreadStart(ReceiveServer));
            receiveThread.IsBackground = true;
            receiveThread.Start();
            
            socketConnectType = EnumSocketConnectType.Server;
            // Client numbering restarts at 1 on each server start.
            count = 1;

            // Here, connected means listening; it does not mean a client has arrived.
            connected = true;
            return true;
        }

        /// <summary>
        /// Odopojenie komunikacie metodou server socketu
        /// </summary>
        public void DisConnectAsServer()
        {
            // Stopping the listener makes a pending AcceptTcpClient throw, which ends the loop in
            // ReceiveServer through its catch.
            receiveServerStop = true;
            tcpListener.Stop();
            
            // Ends a blocked read of the connected client, so that the receive thread closes it and stops.
            try { tcpClient?.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }

            // Waits until the receive thread has finished with its current client and left its
            // loop.
            receiveThread.Join();

            // ClientSocketClose null-checks every field, so calling it after the thread has closed
            // the streams does nothing more.
            ClientSocketClose();

            socketConnectType = EnumSocketConnectType.None;
            connected = false;
        }

        /// <summary>
        /// Otvorenie komunikacie metodou client socketu na danej adrese a porte
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool ConnectAsClient(string address, int port)
        {
            this.address = address;
            this.port = port;

            return ConnectAsClient();
        }

        /// <summary>
        /// Otvorenie komunikacie metodou client socketu pripajania sa na adrese a porte nastavenej stavovymi vlastnostmi
        /// </summary>
        /// <returns></returns>
        public bool ConnectAsClient()
        {
            try
            {                
                // An existing TcpClient is reused; otherwise a new one is created.
                if (tcpClient == null) tcpClient = new TcpClient();

                // Connect blocks until the connection is made. If it fails it throws, which sends
                // control to the catch.
                tcpClient.Connect(address, port);

                bool b = tcpClient.Connected;

                if (receiveByEvent)
                {
                    receiveClientStop = false;
                    // The streams are opened before the thread starts, so a Send right after the
                    // connect finds its writer.
                    ClientSocketOpen();
                    // ReceiveClient finds networkStream already set, so it does not open the
                    // streams again.
                    receiveThread = new Thread(new ThreadStart(ReceiveClient));
                    receiveThread.IsBackground = true;
                    receiveThread.Start();
                }
                else
                {
                    ClientSocketOpen();
                }

                socketConnectType = EnumSocketConnectType.Client;
                connected = true;
                return true;
            }
            catch (Exception e)
            {
                if (printExceptions) MessageBox.Show("Pripojeni = " + e.ToString());
                // The failed client is closed and dropped, so the next ConnectAsClient creates a
                // new one.
                tcpClient.Close();
                tcpClient = null;
                return false;
            }
        }

        /// <summary>
        /// Odpojenie komunikacie metodou client socketu od servera
        /// </summary>
        public void DisConnectAsClient()
        {
            // Tells the receive loop to stop after its current read.
            receiveClientStop = true;

            if (receiveThread != null)
            {
                // Closing the stream ends the blocked read; the receive thread then closes the rest.
                if (networkStream != null)
                {
                    networkStream.Close();
                }

                receiveThread.Join();

                receiveThread = null;
            }

            // With no receive thread, this call is what closes the connection. Otherwise it finds
            // the fields already null.
            ClientSocketClose();
            socketConnectType = EnumSocketConnectType.None;
            connected = false;
        }

        #endregion

        #region Privatne metody

        /// <summary>
        /// Otvorenie komunikacie pokral treba na socketoch, konkretne jednotlivych adapteroch podla modu
        /// </summary>
        void ClientSocketOpen()
        {
            // Every adapter wraps this one stream, so the reader and writer share the connection.
            networkStream = tcpClient.GetStream();

            switch (dataMode)
            {
                case EnumDataMode.Binary:
                case EnumDataMode.BinaryField:
                    binaryWriter = new BinaryWriter(networkStream);
                    binaryReader = new BinaryReader(networkStream);
                    break;
                case EnumDataMode.Char:
                case EnumDataMode.String:
                    // Text is ASCII: characters outside ASCII are written as '?'.
                    textWriter = new StreamWriter(networkStream, Encoding.ASCII);
                    textReader = new StreamReader(networkStream, Encoding.ASCII);
                    break;
                case EnumDataMode.Object:
                    // Objects are serialized directly onto the network stream.
                    objectStream = networkStream;
                    break;
            }
        }

        /// <summary>
        /// Zatvorenie komunikacie pokial treba na socketoch
        /// </summary>
        void ClientSocketClose()
        {
            // Releases the stream, then the client, then the adapters for the current DataMode.
            // Each field is null-checked and set to null, so a second call does nothing.
            if (networkStream != null)
            {
                networkStream.Close();
                networkStream = null;
            }

            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }


            switch (dataMode)
            {
                case EnumDataMode.Binary:
                case EnumDataMode.BinaryField:
                    if (binaryReader != null)
                    {
                        binaryReader.Close();
                        binaryReader = null;
                    }
                    if (binaryWriter != null)
                    {
                        binaryWriter.Close();
                        binaryWriter = null;
                    }
                    break;
                case EnumDataMode.Char:
                case EnumDataMode.String:
                    if (textReader != null) 
                    {
                        textReader.Close();
                        textReader = null;
                    }
                    if (textWriter != null) 
                    {
                        textWriter.Close();
                        textWriter = null;
                    }
                    break;
                case EnumDataMode.Object:
                    if (objectStream != null)
                    {
                        objectStream.Close();
                        objectStream = null;
                    }
                    break;
            }
        }


        /// <summary>
        /// Funkcia, ktora sa vykonava v separatnom threade a caka na ziadost z TCP/IP portu
        /// </summary>
        void ReceiveServer()
        {
            // Handlers raised from this thread format numbers and dates with en-US rules.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");

            while (!receiveServerStop)
            {
                try
                {
                    // Blocks until a client connects. The accepted client replaces tcpClient and
                    // runs through ReceiveClient on this thread before the next accept.
                    tcpClient = tcpListener.AcceptTcpClient();

                    ReceiveClient();
                }
                catch
                {
                    // Any accept error, including the one caused by stopping the listener, ends
                    // the loop.
                    break;
                }
            }

            // Cleared so that a later server start begins with the flag down.
            receiveServerStop = false;
        }

        /// <summary>
        /// Funkcia, ktora sa vykonava v separatnom threade pripojeneho klienta a za pomocu post eventov
        /// caka na ziadost zo streamu
        /// </summary>
        void ReceiveClient()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");

            // A client's streams are already open; a server opens those of each accepted client.
            if (networkStream == null) ClientSocketOpen();

            if (delegateClientConnect != null)
            {
                // The first connection gets 1. The counter advances only while a connect handler
                // is attached.
                delegateClientConnect.Invoke(this, count);
                count++;
            }

            // Without ReceiveByEvent the streams stay open for the Read methods and no loop runs;
            // the connect event has still been raised.
            if (!receiveByEvent) return;

            byte inByte = 0;
            byte[] inByteArray = null;
            int inChar = 0;
            string inLine = null;
            object object1 = null;

            while (!receiveClientStop)
            {
                try
                {
                    switch (dataMode)
                    {
                        case EnumDataMode.Binary:
                            // ReadByte throws EndOfStreamException when the peer closes. That is
                            // an IOException, so the loop ends through the IO exception event.
                            inByte = binaryReader.ReadByte();
                            if (delegateReceiveBinary != null) delegateReceiveBinary.Invoke(this, inByte);
                            break;
                        case EnumDataMode.BinaryField:
                            // ReadBytes waits for the full length unless the stream ends. With
                            // length 2 and three bytes sent before a close, the events carry
                            // [b0,b1] and then [b2], and the third read comes back empty and stops
                            // the loop.
                            inByteArray = binaryReader.ReadBytes(binaryFieldLength);
                            if (inByteArray.Length == 0)
                            {
                                receiveClientStop = true;
                            }
                            else
                                if (delegateReceiveBinaryField != null) delegateReceiveBinaryField.Invoke(this, inByteArray);
                            break;
                        case EnumDataMode.Char:
                            // -1 marks the end of the stream.
                            inChar = textReader.Read();
                            if (inChar == -1)
                            {
                                receiveClientStop = true;
                            }
                            else
                                if (delegateReceiveChar != null) delegateReceiveChar.Invoke(this, (char)inChar);
                            break;
                        case EnumDataMode.String:
                            // Raises one event per line, without its line ending. Null means the
                            // peer closed.
                            inLine = textReader.ReadLine();                            
                            if (inLine == null)
                            {
                                receiveClientStop = true;
                            }
                            if (inLine != null && delegateReceiveString != null) delegateReceiveString.Invoke(this, inLine);                                
                            break;
                        case EnumDataMode.Object:
                            // Deserialize blocks until one whole object has arrived. End of stream
                            // or bad data throws and lands in a catch.
                            object1 = iFormatter.Deserialize(objectStream);
                            if (delegateReceiveObject != null) delegateReceiveObject.Invoke(this, object1);
                            break;
                    }
                }
                catch (SocketException se)
                {
                    // Each kind of error raises only its own event and then stops the loop. If no
                    // handler is attached for that kind, the error is dropped.
                    if (delegateClientExceptionSocket != null)
                    {
                        delegateClientExceptionSocket.Invoke(this, se);
                    }
                    receiveClientStop = true;
                }
                catch (IOException ioe)
                {
                    if (delegateClientExceptionIO != null)
                    {
                        delegateClientExceptionIO.Invoke(this, ioe);
                    }
                    receiveClientStop = true;
                }
                catch (Exception ex)
                {
                    if (delegateClientException != null)
                    {
                        delegateClientException.Invoke(this, ex);
                    }
                    receiveClientStop = true;
                }

                if (receiveClientStop)
                {
                    break;
                }
            }

            if (delegateClientDisConnect != null)
            {
                delegateClientDisConnect.Invoke(this);
            }  
            // Closes this client's streams here, so in server mode networkStream is null again and
            // the next accepted client gets new streams.
            ClientSocketClose();

            // Reset so that the loop for the next accepted client in server mode runs again.
            receiveClientStop = false;
        }

        /// <summary>
        /// Posle dane na serevr
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Send(byte value)
        {
            // Only Binary and BinaryField modes create binaryWriter; in other modes this returns
            // false.
            if (binaryWriter == null) return false;
            binaryWriter.Write(value);
            return true;
        }

        /// <summary>
        /// Posle dane na serevr
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool Send(byte[] values)
        {
            return Send(values, values.Length);                        
        }

        /// <summary>
        /// Posle dane na serevr
        /// </summary>
        /// <param name="values"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public bool Send(byte[] values, int length)
        {
            if (binaryWriter == null) return false;
            // Writes the first length bytes. A length past the end of the array makes Write throw.
            binaryWriter.Write(values, 0, length);
            return true;
        }

        /// <summary>
        /// Posle dane na serevr
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Send(string value)
        {            
            // Checks the connection, not the writer. Outside Char and String modes textWriter is
            // null, so WriteLine throws and the catch returns false.
            if (tcpClient == null) return false;

            try
            {
                textWriter.WriteLine(value);
                // StreamWriter buffers its output, so the flush is what sends the line now.
                textWriter.Flush();
                return true;
            }
            catch (Exception e)
            {
                if (printExceptions) MessageBox.Show(
                                     e.ToString(), "!!! Socket Send (Text) !!!");
                return false;
            }
        }
        /// <summary>
        /// Posle dane na serevr
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Send(object value)
        {
            if (objectStream == null) return false;

            // A write blocked for longer than 30000 ms, that is 30 seconds, throws, and the catch
            // returns false.
            objectStream.WriteTimeout = 30000;

            try
            {
                iFormatter.Serialize(objectStream, value);
            }
            catch (Exception e)
            {
                // Unlike the other Send overloads, this message box does not depend on
                // printExceptions.
                MessageBox.Show(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prijme data zo servera, vrati pocet prijatych dat
        /// </summary>
        /// <param name="readData"></param>
        /// <returns></returns>
        public int Read(ref byte[] readData)
        {
            if (tcpClient == null) return 0;
            if (binaryReader == null) return 0;

            int length = 0;
            // The 10 ms timeout keeps the call from blocking long. The IOException a timeout
            // raises is swallowed and 0 is returned.
            binaryReader.BaseStream.ReadTimeout = 10;

            try
            {
                // Reads at most what is already waiting and fits the buffer. With 5 bytes
                // available and a 16-byte buffer it reads up to 5; with nothing available it reads
                // nothing and returns 0.
                length = binaryReader.Read(readData, 0, System.Math.Min(tcpClient.Available, readData.Length));
            }
            catch (SocketException se)
            {
                MessageBox.Show(se.ToString(), "System.Net.Sockets.SocketExceptio " + name);
            }
            catch (IOException)
            {
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "System.SocketExceptio " + name);
            }

            return length;
        }

        /// <summary>
        /// Prijem dat v BinaryField mode, vrati kolko sa ma prijat
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public byte[] ReadBinaryField(int count)
        {
            byte[] values = null;
            try
            {
                // Blocks until count bytes arrive; at end of stream the array is shorter. On any
                // error, including a null reader outside the binary modes, a message box is shown
                // and null is returned.
                values = binaryReader.ReadBytes(count);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Chyba");
            }

            return values;
        }

        /// <summary>
        /// Prijme data zo servera, vrati pocet prijatych dat
        /// </summary>
        /// <param name="readData"></param>
        /// <returns></returns>
        public int Read(ref string readData)
        {
            if (textReader == null) return 0;

            try
            {
                // Blocks until a full line arrives; no timeout is set here.
                readData = textReader.ReadLine();
            }
            catch (IOException)
            {
                readData = null;
            }

            // An empty line and the end of the stream both give 0. readData tells them apart: an
            // empty string against null.
            return (readData == null) ? 0 : readData.Length;
        }

        /// <summary>
        /// Prijme objekt v socket streame
        /// </summary>
        /// <param name="anyObject"></param>
        /// <returns></returns>
        public bool Read(ref object anyObject)
        {
            try
            {
                // Waits up to 100 ms. On any failure, including a timeout or a null stream outside
                // Object mode, anyObject keeps its old value and false is returned.
                objectStream.ReadTimeout = 100;
                anyObject = iFormatter.Deserialize(objectStream);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Privatne premenne

        /// <summary>
        /// Privatny priznak, ci treba prerusit prijem - server
        /// </summary>
        private bool receiveServerStop = false;

        /// <summary>
        /// Privatny priznak, ci treba prerusit prijem - client
        /// </summary>
        private bool receiveClientStop = false;
        /// <summary>
        /// Nastavovaci TCP/IP objekt - pre server
        /// </summary>
        private TcpListener tcpListener = null; 

        /// <summary>
        /// Tcp/IP objekt - pre client
        /// </summary>
        private TcpClient tcpClient = null;

        /// <summary>
        /// Separatny thread pre poska komunikacie
        /// </summary>
        private Thread receiveThread = null;

        /// <summary>
        /// Privatny objekt pre stream pre client
        /// </summary>
        private NetworkStream networkStream = null;

        /// <summary>
        /// Privatny otvoreneho streamu pre mode binary-read, receive thread
        /// </summary>
        private BinaryReader binaryReader = null;

        /// <summary>
        /// Privatny otvoreneho streamu pre mode binaz-write, pre client
        /// </summary>
        private BinaryWriter binaryWriter = null;

        /// <summary>
        /// Privatny otvoreneho streamu pre mode text-read, receive thread
        /// </summary>
        private TextReader textReader = null;

        /// <summary>
        /// Privatny otvoreneho streamu pre mode text-write, pre client
        /// </summary>
        private TextWriter textWriter = null;

        /// <summary>
        /// Priatny objekt pre seretovanie objektu posielanych v streame
        /// </summary>
        private IFormatter iFormatter = new BinaryFormatter();

        /// <summary>
        /// Privatny objekt pre stream pri serializacii objektov
        /// </summary>
        private Stream objectStream = null;

        #endregion
    }
}
