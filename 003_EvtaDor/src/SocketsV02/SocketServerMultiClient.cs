/*
 * Runs a TCP server that accepts many clients, plus a TCP client, and both are built on one
 * receive loop in ClientBaseClass. The server's accept thread wraps each accepted TcpClient in a
 * SocketClientServer. It copies the server's DataMode and TextEncoding into it, subscribes to all
 * of its events and starts the client's own receive thread. Each receive thread opens the readers
 * or writers for its DataMode and raises one event per item read. On end of stream or an error it
 * closes everything and raises disconnect, which makes the server drop that client from its
 * shared, locked list. Server events repeat each client event with the server as sender.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using System.Net;
using System.Net.Sockets;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using System.Threading;
using EvtaDor.Text;

namespace EvtaDor.SocketsV02
{
    /// <summary>
    /// Třída pro vytvoření jednoduchého serveru - více klientů
    /// </summary>
    public class SocketServerMultiClient
    {
        #region Delegates
        /// <summary>
        /// Private multicast delegates behind the public events below. Each event's add and remove
        /// only combine into or remove from its field, and each handler further down raises the
        /// field only when it is not null.
        /// </summary>
        private DelegateServerClientConnect delServerClientConnect = null;
        private DelegateServerClientDisConnect delServerClientDisConnect = null;

        /// <summary>
        /// The three exception delegates are raised with the server and the exception only, so the
        /// client that failed is not passed on.
        /// </summary>
        private DelegateServerClientException delServerClientExceptionSocket = null;
        private DelegateServerClientException delServerClientExceptionIO = null;
        private DelegateServerClientException delServerClientException = null;

        // výměna dat

        private DelegateServerReceiveByte delServerReceiveByte = null;
        private DelegateServerReceiveBytes delServerReceiveBytes = null;
        private DelegateServerReceiveChar delServerReceiveChar = null;
        private DelegateServerReceiveString delServerReceiveString = null;
        private DelegateServerReceiveObject delServerReceiveObject = null;
        #endregion
        #region Události
        public event DelegateServerClientConnect OnClientConnect
        {
            add { this.delServerClientConnect += value; }
            remove { this.delServerClientConnect -= value; }
        }

        public event DelegateServerClientDisConnect OnClientDisConnect
        {
            add { this.delServerClientDisConnect += value; }
            remove { this.delServerClientDisConnect -= value; }
        }

        public event DelegateServerClientException OnClientExceptionSocket
        {
            add { this.delServerClientExceptionSocket += value; }
            remove { this.delServerClientExceptionSocket -= value; }
        }
        public event DelegateServerClientException OnClientExceptionIO
        {
            add { this.delServerClientExceptionIO += value; }
            remove { this.delServerClientExceptionIO -= value; }
        }
        public event DelegateServerClientException OnClientException
        {
            add { this.delServerClientException += value; }
            remove { this.delServerClientException -= value; }
        }

        /// <summary>
        /// Receive events pass the server, the originating client and the value read, so one
        /// handler can serve every connected client.
        /// </summary>
        public event DelegateServerReceiveByte OnReceiveByte
        {
            add { this.delServerReceiveByte += value; }
            remove { this.delServerReceiveByte -= value; }
        }
        public event DelegateServerReceiveBytes OnReceiveBytes
        {
            add { this.delServerReceiveBytes += value; }
            remove { this.delServerReceiveBytes -= value; }
        }
        public event DelegateServerReceiveChar OnReceiveChar
        {
            add { this.delServerReceiveChar += value; }
            remove { this.delServerReceiveChar -= value; }
        }
        public event DelegateServerReceiveString OnReceiveString
        {
            add { this.delServerReceiveString += value; }
            remove { this.delServerReceiveString -= value; }
        }
        public event DelegateServerReceiveObject OnReceiveObject
        {
            add { this.delServerReceiveObject += value; }
            remove { this.delServerReceiveObject -= value; }
        }

        #endregion
        #region Public Classes
        /// <summary>
        /// Copied into each client when it is accepted, so a change after Start affects only
        /// clients accepted later. The peer has to use the same mode and encoding for the reads to
        /// line up.
        /// </summary>
        public EnumDataMode DataMode { get; set; } = EnumDataMode.String;
        public Encoding TextEncoding { get; set; } = Encoding.ASCII;


        #endregion
        #region Private Classes
        /// <summary>
        /// Shared by the accept thread, every client's receive thread (through RemoveClient) and
        /// callers of Send, ClientsCount and Stop, so every access is made under a lock on the list
        /// itself.
        /// </summary>
        private List<SocketClientServer> clients = new List<SocketClientServer>();
        private System.Threading.Thread serverReceiveThread = null;
        /// <summary>
        /// Set by Start and Stop and read by the accept loop. Because AcceptTcpClient blocks, the
        /// loop usually ends when Stop closes the listener rather than when it sees this flag.
        /// </summary>
        private bool serverReceiveStop = false;
        /// <summary>
        /// Next Ident to hand out. It starts at 1 and changes only on the accept thread, so the
        /// first client gets 1 and the second gets 2, and numbers are not reused after a client
        /// leaves.
        /// </summary>
        private int count=1;
        private TcpListener tcpListener = null;
        #endregion
        #region Constructor
        public SocketServerMultiClient()
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// IP adresa serveru
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Port serveru
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Nepřímá informace o připojení serveru
        /// </summary>
        public bool IsConnected { get; protected set; } 
        /// <summary>
        /// Jméno serveru
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// TAG serveru if required
        /// </summary>
        public object Tag { get; set; }
        /// <summary>
        /// Pocet klientu, kteří jsou aktualne k serveru připojeni
        /// </summary>
        public int ClientsCount
        {
            get
            {
                lock (clients)
                {
                    return clients.Count;
                }
            }
        }
        #endregion
        #region ServerStart - Stop
        /// <summary>
        /// Start serveru
        /// </summary>
        public void Start()
        {
            // The listener is created on the new thread, not here, so IsConnected is already true
            // before the listener is bound.
            serverReceiveStop = false;
            serverReceiveThread = new Thread(new ThreadStart(ServerReceiveThread));
            serverReceiveThread.IsBackground = true;
            serverReceiveThread.Start();
            this.IsConnected = true;
        }
        /// <summary>
        /// Stop příjmu informací
        /// </summary>
        public void Stop()
        {
            // Does nothing if Start was never called or the accept thread has already ended.
            if (serverReceiveThread==null || serverReceiveThread.ThreadState == System.Threading.ThreadState.Stopped)
                return;
            serverReceiveStop = true;
            // Stopping the listener makes the blocked AcceptTcpClient throw, and the accept loop's
            // catch turns that into a break. Join then waits for that thread to finish.
            tcpListener.Stop();
            serverReceiveThread.Join();
            // Clients are stopped from a copy outside the lock. ReceiveStop joins each client's
            // thread, and that thread's disconnect handler calls RemoveClient, which needs the
            // same lock and removes entries from the list.
            SocketClientServer[] tempClients;
            lock (clients)
            {
                tempClients = clients.ToArray();
            }
            foreach (var tempClient in tempClients)
            {
                tempClient.ReceiveStop();
            }
            lock (clients)
            {
                // Clears whatever entries the disconnect handlers have not already removed.
                clients.Clear();
            }
            this.IsConnected = false;
        }
        #endregion

        #region Server Receive Thread
        private void ServerReceiveThread()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");
            // Address must be a literal IP address, since IPAddress.Parse does no name lookup.
            tcpListener = new TcpListener(IPAddress.Parse(Address), Port);
            tcpListener.Start();
            TcpClient tcpClient = null;

            while (!serverReceiveStop)
            {
                try
                {
                    // Blocks until a client connects, and each accepted connection gets its own
                    // receive thread, so this loop only accepts. Any exception, including the one
                    // caused by Stop closing the listener, ends the loop.
                    tcpClient = tcpListener.AcceptTcpClient();
                    AddClient(tcpClient);
                }
                catch
                {
                    break;
                }
            }
            tcpListener.Stop();
        }

        /// <summary>
        /// Builds the per-connection wrapper, taking the ident and advancing count before the
        /// client is published in the list.
        /// </summary>
        private void AddClient(TcpClient tcpClient)
        {
            var tempClient = new SocketClientServer
            {
                // shodna nastaveni jako server
                DataMode = this.DataMode,
                TextEncoding = this.TextEncoding,
                // Puvodni informace
                Client = tcpClient,
                Ident = count,
            };
            count++;

            // Each handler is a new delegate to the same instance method. RemoveClient can later
            // unsubscribe with fresh delegates because delegate equality compares target and
            // method.
            tempClient.OnClientConnect += new DelegateClientConnect(OnServerClientConnect);
            tempClient.OnClientReceiveByte += new DelegateClientReceiveByte(OnServerClientReceiveByte);
            tempClient.OnClientReceiveBytes += new DelegateClientReceiveBytes(OnServerClientReceiveBytes);
            tempClient.OnClientReceiveChar += new DelegateClientReceiveChar(OnServerClientReceiveChar);
            tempClient.OnClientExceptionSocket += new DelegateClientException(OnServerClientExceptionSocket);
            tempClient.OnClientExceptionIO += new DelegateClientException(OnServerClientExceptionIO);
            tempClient.OnClientException += new DelegateClientException(OnServerClientException);
            tempClient.OnClientReceiveString += new DelegateClientReceiveString(OnServerClientReceiveString);
            tempClient.OnClientReceiveObject += new DelegateClientReceiveObject(OnServerClientReceiveObject);
            tempClient.OnClientDisConnect += new DelegateClientDisConnect(OnServerClientDisConnect);
            
            // The client is added before ReceiveStart, so a disconnect raised at once from the
            // client's thread still finds it in the list to remove.
            lock (clients)
            {
                clients.Add(tempClient);
            }
            tempClient.ReceiveStart();
        }
        /// <summary>
        /// Called only from the disconnect handler, so it runs on the client's own receive thread
        /// after ClientSocketClose has set Client to null. The ReceiveStop call therefore only sets
        /// the stop flag and skips the Join.
        /// </summary>
        private void RemoveClient(SocketClientServer client)
        {
            lock (clients)
            {
                clients.Remove(client);
            }
            client.ReceiveStop();

            client.OnClientConnect -= new DelegateClientConnect(OnServerClientConnect);
            client.OnClientReceiveByte -= new DelegateClientReceiveByte(OnServerClientReceiveByte);
            client.OnClientReceiveBytes -= new DelegateClientReceiveBytes(OnServerClientReceiveBytes);
            client.OnClientReceiveChar -= new DelegateClientReceiveChar(OnServerClientReceiveChar);
            client.OnClientExceptionSocket -= new DelegateClientException(OnServerClientExceptionSocket);
            client.OnClientExceptionIO -= new DelegateClientException(OnServerClientExceptionIO);
            client.OnClientException -= new DelegateClientException(OnServerClientException);
            client.OnClientReceiveString -= new DelegateClientReceiveString(OnServerClientReceiveString);
            client.OnClientReceiveObject -= new DelegateClientReceiveObject(OnServerClientReceiveObject);
            client.OnClientDisConnect -= new DelegateClientDisConnect(OnServerClientDisConnect);
        }


        #endregion
        #region Onsocket event
        /// <summary>
        /// These handlers run on the calling client's receive thread, so server events can fire
        /// concurrently from as many threads as there are clients.
        /// </summary>
        private void OnServerClientConnect(ClientBaseClass clientTemp)
        {
            if (delServerClientConnect != null)
            {
                delServerClientConnect(this, (SocketClientServer)clientTemp);
            }
        }
        /// <summary>
        /// The client is removed before the server's own disconnect event is raised, so
        /// ClientsCount read inside that handler already excludes it.
        /// </summary>
        private void OnServerClientDisConnect(ClientBaseClass clientTemp)
        {
            RemoveClient((SocketClientServer)clientTemp);
            if (delServerClientDisConnect != null)
            {
                delServerClientDisConnect(this, (SocketClientServer)clientTemp);
            }
        }
        private void OnServerClientReceiveByte(ClientBaseClass client, byte value)
        {
            if (delServerReceiveByte != null)
            {
                delServerReceiveByte(this, client, value);
            }
        }
        private void OnServerClientReceiveBytes(ClientBaseClass client, byte[] value)
        {
            if (delServerReceiveBytes != null)
            {
                delServerReceiveBytes(this, client, value);
            }
        }
        private void OnServerClientReceiveChar(ClientBaseClass client, char value)
        {
            if (delServerReceiveChar != null)
            {
                delServerReceiveChar(this, client, value);
            }
        }
        private void OnServerClientExceptionSocket(ClientBaseClass client, Exception e)
        {
            if (delServerClientExceptionSocket != null)
            {
                delServerClientExceptionSocket(this, e);
            }
        }
        private void OnServerClientExceptionIO(ClientBaseClass client, Exception e)
        {
            if (delServerClientExceptionIO != null)
            {
                delServerClientExceptionIO(this, e);
            }
        }
        private void OnServerClientException(ClientBaseClass client, Exception e)
        {
            if (delServerClientException != null)
            {
                delServerClientException(this, e);
            }
        }
        private void OnServerClientReceiveString(ClientBaseClass client, string value)
        {
            if (delServerReceiveString != null)
            {
                delServerReceiveString(this, client, value);
            }
        }
        private void OnServerClientReceiveObject(ClientBaseClass client, object value)
        {
            if (delServerReceiveObject != null)
            {
                delServerReceiveObject(this, client, value);
            }
        }
        #endregion

        /// <summary>
        /// Odeslání dat všem klientům
        /// </summary>
        /// <param name="value">informace, která se poasílá clientům</param>
        public void Send(string value)
        {
            // The lock is held for the whole loop, so accepts and disconnects wait until every
            // client has been written to. A failing client makes its Send return false, and that
            // result is ignored here.
            lock (clients)
            {
                foreach (var clientTemp in clients)
                {
                    clientTemp.Send(value);
                }
            }
        }
    }

    /// <summary>
    /// Shared base for both ends of a connection. It owns the TcpClient, the reader and writer pair
    /// chosen by DataMode, and the receive thread that turns incoming data into events.
    /// </summary>
    public abstract class ClientBaseClass
    {
        #region Delegates
        protected DelegateClientConnect delClientConnect = null;
        protected DelegateClientDisConnect delClientDisConnect = null;

        protected DelegateClientException delClientExceptionSocket = null;
        protected DelegateClientException delClientExceptionIO = null;
        protected DelegateClientException delClientException = null;

        // výměna dat

        protected DelegateClientReceiveByte delClientReceiveByte = null;
        protected DelegateClientReceiveBytes delClientReceiveBytes = null;
        protected DelegateClientReceiveChar delClientReceiveChar = null;
        protected DelegateClientReceiveString delClientReceiveString = null;
        protected DelegateClientReceiveObject delClientReceiveObject = null;
        #endregion
        #region Události
        public event DelegateClientConnect OnClientConnect
        {
            add { this.delClientConnect += value; }
            remove { this.delClientConnect -= value; }
        }

        public event DelegateClientDisConnect OnClientDisConnect
        {
            add { this.delClientDisConnect += value; }
            remove { this.delClientDisConnect -= value; }
        }

        public event DelegateClientException OnClientExceptionSocket
        {
            add { this.delClientExceptionSocket += value; }
            remove { this.delClientExceptionSocket -= value; }
        }
        public event DelegateClientException OnClientExceptionIO
        {
            add { this.delClientExceptionIO += value; }
            remove { this.delClientExceptionIO -= value; }
        }
        public event DelegateClientException OnClientException
        {
            add { this.delClientException += value; }
            remove { this.delClientException -= value; }
        }

        public event DelegateClientReceiveByte OnClientReceiveByte
        {
            add { this.delClientReceiveByte += value; }
            remove { this.delClientReceiveByte -= value; }
        }
        public event DelegateClientReceiveBytes OnClientReceiveBytes
        {
            add { this.delClientReceiveBytes += value; }
            remove { this.delClientReceiveBytes -= value; }
        }
        public event DelegateClientReceiveChar OnClientReceiveChar
        {
            add { this.delClientReceiveChar += value; }
            remove { this.delClientReceiveChar -= value; }
        }
        public event DelegateClientReceiveString OnClientReceiveString
        {
            add { this.delClientReceiveString += value; }
            remove { this.delClientReceiveString -= value; }
        }
        public event DelegateClientReceiveObject OnClientReceiveObject
        {
            add { this.delClientReceiveObject += value; }
            remove { this.delClientReceiveObject -= value; }
        }
        #endregion
        #region Public Classes
        /// <summary>
        /// Must be set and connected before ReceiveStart, because the receive thread reads from it;
        /// ClientSocketClose sets it back to null.
        /// </summary>
        public TcpClient Client { get; set; }

        public EnumDataMode DataMode { get; set; } = EnumDataMode.String;
        public Encoding TextEncoding { get; set; } = Encoding.ASCII;
        /// <summary>
        /// Number of bytes requested per read in BinaryField mode, default 2.
        /// </summary>
        public int BinaryFieldLength
        {
            get { return binaryFieldLength; }
            set { binaryFieldLength = value; }
        }

        /// <summary>
        /// Follows TcpClient.Connected, which reflects the last socket operation, and is false once
        /// Client has been closed and set to null.
        /// </summary>
        public bool IsConnected
        {
            get { return Client != null && Client.Connected; }
        }
        /// <summary>
        /// Název klienta
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// TAG pro klienta kromě jména
        /// </summary>
        public object Tag { get; set; }
        #endregion
        #region Private Classes
        // výměna dat
        protected NetworkStream networkStream = null;
        protected BinaryReader binaryReader = null;
        protected BinaryWriter binaryWriter = null;
        protected int binaryFieldLength = 2;
        protected TextReader textReader = null;
        protected TextWriter textWriter = null;
        /// <summary>
        /// Used in Object mode both to read in the receive loop and to write in Send(object), so
        /// one instance serves two threads.
        /// </summary>
        protected IFormatter iFormatter = new BinaryFormatter();
        protected Stream objectStream = null;
        // příjem dat
        protected Thread clientReceiveThread = null;
        /// <summary>
        /// Set by ReceiveStop, or by the loop itself on end of stream or error. It is checked once
        /// per item read, so a blocked read ends only when the connection closes.
        /// </summary>
        protected bool clientReceiveStop = false;
        #endregion
        #region Constructor
        public ClientBaseClass()
        {
        }
        #endregion
        #region Start - Stop
        /// <summary>
        /// Start příjmu informací od klienta
        /// </summary>
        public void ReceiveStart()
        {
            // Each call starts a new thread. Readers and writers are opened on that thread, so the
            // Send overloads that check a writer return false until it has run.
            clientReceiveStop = false;
            clientReceiveThread = new Thread(new ThreadStart(ClientReceiveThread));
            clientReceiveThread.IsBackground = true;
            clientReceiveThread.Start();
        }
        /// <summary>
        /// Stop příjmu informací od klienta
        /// </summary>
        public void ReceiveStop()
        {
            clientReceiveStop = true;
            if (Client != null && Client.Connected)
            {
                // Closing the client ends the blocked read, and with it the receive thread.
                Client.Close();
                // Join waits for the loop to close the streams and raise disconnect. When Client
                // is already null or not connected, only the flag is set and any running thread
                // stops at its next check.
                clientReceiveThread.Join();
                clientReceiveThread = null;
            }
        }
        #endregion
        #region SocketOpen - Close
        protected void ClientSocketOpen()
        {
            // Only the wrappers for the current DataMode are created, so the Send overloads for
            // other modes find null fields.
            networkStream = Client.GetStream();

            switch (DataMode)
            {
                case EnumDataMode.Binary:
                case EnumDataMode.BinaryField:
                    binaryWriter = new BinaryWriter(networkStream);
                    binaryReader = new BinaryReader(networkStream);
                    break;
                case EnumDataMode.Char:
                case EnumDataMode.String:
                    // StreamReader buffers ahead, so in Char and String modes all reading has to
                    // go through textReader to keep the data in order.
                    textWriter = new StreamWriter(networkStream, TextEncoding);
                    textReader = new StreamReader(networkStream, TextEncoding);
                    break;
                case EnumDataMode.Object:
                    // Object mode reads and writes serialized objects straight on the network
                    // stream, with no extra wrapper.
                    objectStream = networkStream;
                    break;
            }
        }
        protected void ClientSocketClose()
        {
            // Closes the wrappers that ClientSocketOpen made for this DataMode, then the network
            // stream and Client, and nulls each one. Closing a reader or writer also closes the
            // stream under it, and the later repeat Close on networkStream is allowed by streams.
            switch (DataMode)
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
            if (networkStream != null)
            {
                networkStream.Close();
                networkStream = null;
            }
            if (Client != null)
            {
                Client.Close();
                Client = null;
            }
        }
        #endregion
        #region Client Receive Thread
        protected void ClientReceiveThread()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");
            // Streams are opened here on the receive thread and only then is connect raised, so
            // connect handlers can already send.
            ClientSocketOpen();
            if (delClientConnect != null)
            {
                delClientConnect(this);
            }
            Byte receiveByte = 0;
            byte[] receiveBytes = null;
            int receiveChar1 = 0;
            string receiveString = null;
            object receiveObject = null;

            while (!clientReceiveStop)
            {
                // Each pass reads one unit for the current DataMode and raises one event. End of
                // stream sets the stop flag, so the loop breaks after this pass. The catches below
                // report SocketException and IOException on their own events and everything else
                // on the general one, and each ends the connection.
                try
                {
                        
                    switch (DataMode)
                    {
                        case EnumDataMode.Binary:
                            // ReadByte throws EndOfStreamException, an IOException, when the peer
                            // closes, so Binary mode ends through the IOException handler instead
                            // of a length check.
                            receiveByte = binaryReader.ReadByte();
                            if (delClientReceiveByte != null) delClientReceiveByte(this, receiveByte);
                            break;
                        case EnumDataMode.BinaryField:
                            // ReadBytes returns fewer bytes only at end of stream. With length 2,
                            // a peer that sends 5 bytes and then closes yields events of 2, 2 and
                            // 1 bytes, then an empty array that stops the loop.
                            receiveBytes = binaryReader.ReadBytes(binaryFieldLength);
                            if (receiveBytes.Length == 0)
                            {
                                clientReceiveStop = true;
                            }
                            else if (delClientReceiveBytes != null) delClientReceiveBytes(this, receiveBytes);
                            break;
                        case EnumDataMode.Char:
                            // Read returns -1 at end of stream; otherwise the int is a UTF-16 code
                            // unit and is cast back to char.
                            receiveChar1 = textReader.Read();
                            if (receiveChar1 == -1)
                            {
                                clientReceiveStop = true;
                            }
                            else if (delClientReceiveChar != null) delClientReceiveChar(this, (char)receiveChar1);

                            break;
                        case EnumDataMode.String:
                            // ReadLine strips the line terminator and returns null only at end of
                            // stream. An empty line arrives as an empty string and is still
                            // raised.
                            receiveString = textReader.ReadLine();
                            if (receiveString == null)
                            {
                                clientReceiveStop = true;
                            }
                            if (receiveString != null && delClientReceiveString != null) 
                            delClientReceiveString(this, receiveString);
                            break;
                        case EnumDataMode.Object:
                            // Blocks until a whole serialized object has arrived; a closed
                            // connection or unreadable data throws and is handled below.
                            receiveObject = iFormatter.Deserialize(objectStream);
                            if (delClientReceiveObject != null) delClientReceiveObject(this, receiveObject);
                            break;
                    }
                }
                catch (SocketException s)
                {
                    if (delClientExceptionSocket != null)
                    {
                        delClientExceptionSocket(this, s);
                    }
                    clientReceiveStop = true;
                }
                catch (IOException i)
                {
                    if (delClientExceptionIO != null)
                    {
                        delClientExceptionIO(this, i);
                    }
                    clientReceiveStop = true;
                }
                catch (Exception e)
                {
                    if (delClientException != null)
                    {
                        delClientException(this, e);
                    }
                    clientReceiveStop = true;
                }
                if (clientReceiveStop)
                    break;
            }
            // Cleanup and the disconnect event follow every exit from the loop, whatever stopped
            // it.
            ClientSocketClose();
            if (delClientDisConnect != null)
            {
                delClientDisConnect(this);
            }
            // Cleared after the disconnect event, during which the server's RemoveClient sets it
            // again through ReceiveStop.
            clientReceiveStop = false;
        }
        #endregion
        #region Send
        /// <summary>
        /// The byte overloads need binaryWriter, which exists only in Binary and BinaryField modes
        /// after the receive thread has opened the streams. Otherwise they return false without
        /// writing.
        /// </summary>
        public bool Send(byte value)
        {
            if (binaryWriter == null)
                return false;

            binaryWriter.Write(value);
            return true;
        }

        /// <summary>
        /// Odeslání binarního pole dat
        /// </summary>
        /// <param name="values">pole přenášených dat</param>
        /// <returns></returns>
        public bool Send(byte[] values)
        {
            return Send(values, values.Length);
        }
        /// <summary>
        /// Odeslání binarního pole dat
        /// </summary>
        /// <param name="values">pole přenášených dat</param>
        /// <param name="length">počet přenášených dat</param>
        /// <returns></returns>
        public bool Send(byte[] values, int length)
        {
            if (binaryWriter == null)
                return false;

            // Writes the first length bytes of values with no length prefix, so the receiver's
            // BinaryFieldLength decides how the bytes are grouped.
            binaryWriter.Write(values, 0, length);
            return true;

        }
        /// <summary>
        /// Odeslání string informace
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Send(string value)
        {
            // Checks Client, not textWriter. Each line is flushed at once so it goes out without
            // waiting for more data, and any failure, including a null writer outside the text
            // modes, returns false.
            if (Client == null)
                return false;

            try
            {
                textWriter.WriteLine(value);
                textWriter.Flush();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Odeslání objektu - nutná serializace odeslaných dat
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Send(object value)
        {
            if (objectStream == null)
                return false;
            // 30000 ms, so a write stalled for 30 seconds fails and ends up in the catch.
            objectStream.WriteTimeout = 30000;
            try
            {
                // No delimiter is written; the receiver's Deserialize relies on the formatter's
                // own framing to find where each object ends.
                iFormatter.Serialize(objectStream, value);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
                return false;
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Server-side wrapper of one accepted connection, with Ident taken from the server's counter.
    /// </summary>
    public class SocketClientServer : ClientBaseClass
    {
        #region Public Classes
        public int Ident { get; set; }
        #endregion
        /// <summary>
        /// Reads the remote address from the underlying socket, so it is valid only while Client is
        /// set, which ends once the connection has closed.
        /// </summary>
        public string IncomminAddress { get { return ((IPEndPoint)Client.Client.RemoteEndPoint).Address.ToString(); } }
    }

    /// <summary>
    /// Client end that opens its own connection and then reuses the shared receive loop.
    /// </summary>
    public class SocketClient : ClientBaseClass
    {
        public string Address { get; set; }
        public int Port { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// TAG pro klienta kromě jména
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Blocks until the TCP connection is made or fails. Any failure closes and nulls Client
        /// and is not reported, so callers see it only through IsConnected.
        /// </summary>
        public void Connect()
        {
            try
            {
                Client = new TcpClient();
                Client.Connect(Address, Port);
                if (!Client.Connected)
                {
                    return;
                }
                ReceiveStart();
            }
            catch (Exception)
            {
                if (Client != null)
                {
                    Client.Close();
                    Client = null;
                }
            }
        }
        /// <summary>
        /// Waits, like ReceiveStop, for the receive thread to close the streams and raise
        /// disconnect.
        /// </summary>
        public void DisConnect()
        {
            ReceiveStop();
        }
    }
}
