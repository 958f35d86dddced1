/*
 * Runs the socket classes over loopback in each data mode and checks what arrives at each side.
 * Event handlers push received values into BlockingCollections, and Take waits on them for a
 * bounded time, so a lost message fails the test instead of hanging it. Each scenario takes a new
 * port and starts the server before the client. Both ends are disconnected before the next
 * scenario begins.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using EvtaDor.Sockets;
using EvtaDor.SocketsV02;
using EvtaDor.WPFTable;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Payload for Object mode; it is marked Serializable, and its fields are compared after the
  /// round trip.
  /// </summary>
  [Serializable]
  public class Measurement
  {
    public string Name;
    public int[] Values;
  }

  public class SocketTests
  {
    /// <summary>
    /// Bound for every wait below: Take, the connect helpers, the SpinUntil polls and the hang
    /// check on disconnect.
    /// </summary>
    static readonly TimeSpan wait = TimeSpan.FromSeconds(10);

    static T Take<T>(BlockingCollection<T> from)
    {
      // TryTake with a timeout turns a missing event into an assertion failure with the text
      // "nothing arrived".
      Assert.True(from.TryTake(out T item, wait), "nothing arrived");
      return item;
    }

    /// <summary>
    /// Connects the client and waits until its receive thread has opened the streams.
    /// </summary>
    static SocketUniversal01 Connected(SocketUniversal01 client, int port)
    {
      ManualResetEventSlim opened = new ManualResetEventSlim();
      // Subscribing before ConnectAsClient means the connect event cannot fire before the handler
      // is in place.
      client.OnClientConnect += (ptr, count) => opened.Set();
      Assert.True(client.ConnectAsClient("127.0.0.1", port));
      Assert.True(opened.Wait(wait));
      return client;
    }

    /// <summary>
    /// Connects once the server listens and waits until the client's streams are open.
    /// </summary>
    static SocketClient Connected(SocketClient client)
    {
      ManualResetEventSlim opened = new ManualResetEventSlim();
      client.OnClientConnect += c => opened.Set();
      // Connect is retried until Client is set, bounded by the same wait.
      Assert.True(SpinWait.SpinUntil(() => { client.Connect(); return client.Client != null; }, wait));
      Assert.True(opened.Wait(wait));
      return client;
    }

    [Fact]
    public void SingleConnectionExchangesStringsBytesAndObjectsThenDisconnects()
    {
      // String mode, both ways, then the server disconnects while the client is connected.
      int port = TempDir.FreePort();
      BlockingCollection<string> atServer = new BlockingCollection<string>(), atClient = new BlockingCollection<string>();
      SocketUniversal01 server = new SocketUniversal01(SocketUniversal01.EnumDataMode.String);
      // The echo goes back through ptr, the connection the string arrived on.
      server.OnReceiveString += (ptr, value) => { atServer.Add(value); ptr.Send("echo " + value); };
      server.OnClientDisConnect += ptr => atServer.Add("<gone>");
      Assert.True(server.ConnectAsServer("127.0.0.1", port));
      SocketUniversal01 client = new SocketUniversal01(SocketUniversal01.EnumDataMode.String);
      client.OnReceiveString += (ptr, value) => atClient.Add(value);
      client.OnClientDisConnect += ptr => atClient.Add("<gone>");
      // The client sends right after the connect, before its receive thread has run.
      Assert.True(client.ConnectAsClient("127.0.0.1", port));
      Assert.True(client.Send("hello"));
      Assert.Equal("hello", Take(atServer));
      Assert.Equal("echo hello", Take(atClient));
      // Stopping the server raises the disconnect event on both ends.
      server.DisConnectAsServer();
      Assert.False(server.IsConnected);
      Assert.Equal("<gone>", Take(atServer));
      Assert.Equal("<gone>", Take(atClient));
      client.DisConnectAsClient();
      Assert.False(client.IsConnected);

      // Binary mode: single bytes and a field.
      port = TempDir.FreePort();
      BlockingCollection<byte> bytes = new BlockingCollection<byte>();
      server = new SocketUniversal01(SocketUniversal01.EnumDataMode.Binary);
      server.OnReceiveBinary += (ptr, value) => bytes.Add(value);
      server.ConnectAsServer("127.0.0.1", port);
      client = Connected(new SocketUniversal01(SocketUniversal01.EnumDataMode.Binary), port);
      Assert.True(client.Send((byte)0x7F));
      Assert.True(client.Send(new byte[] { 1, 2 }));
      // In Binary mode a single byte and a two-byte array arrive as three separate bytes, in the
      // order they were sent.
      Assert.Equal(new byte[] { 0x7F, 1, 2 }, new[] { Take(bytes), Take(bytes), Take(bytes) });
      // An array longer than 65535 bytes goes out whole.
      byte[] large = new byte[65538];
      // Only the last of the 65538 bytes is 0x42 and all others are zero, so draining until 0x42
      // shows the whole array crossed, 3 bytes past 65535.
      large[65537] = 0x42;
      Assert.True(client.Send(large));
      while (Take(bytes) != 0x42) { }
      client.DisConnectAsClient();
      server.DisConnectAsServer();

      // A client that reads on request takes no more than its buffer holds.
      port = TempDir.FreePort();
      server = new SocketUniversal01(SocketUniversal01.EnumDataMode.Binary);
      server.OnClientConnect += (ptr, count) => ptr.Send(new byte[] { 1, 2, 3, 4 });
      server.ConnectAsServer("127.0.0.1", port);
      client = new SocketUniversal01(SocketUniversal01.EnumDataMode.Binary) { ReceiveByEvent = false };
      Assert.True(client.ConnectAsClient("127.0.0.1", port));
      byte[] two = new byte[2];
      // With ReceiveByEvent off, Read fills at most the two-byte buffer, so only 1 and 2 of the
      // four bytes sent are taken.
      Assert.True(SpinWait.SpinUntil(() => client.Read(ref two) > 0, wait));
      Assert.Equal(new byte[] { 1, 2 }, two);
      client.DisConnectAsClient();
      server.DisConnectAsServer();

      // BinaryField mode: fields of two bytes both ways; the server's read ends when the client leaves.
      port = TempDir.FreePort();
      BlockingCollection<byte[]> fields = new BlockingCollection<byte[]>();
      server = new SocketUniversal01(SocketUniversal01.EnumDataMode.BinaryField);
      // The server answers only the second field, so the third item taken is the reply that
      // reached the client.
      server.OnReceiveBinaryField += (ptr, values) => { fields.Add(values); if (values.SequenceEqual(new byte[] { 2, 3 })) ptr.Send(new byte[] { 0xFE, 0xFF }); };
      server.ConnectAsServer("127.0.0.1", port);
      client = new SocketUniversal01(SocketUniversal01.EnumDataMode.BinaryField);
      client.OnReceiveBinaryField += (ptr, values) => fields.Add(values);
      Connected(client, port);
      Assert.True(client.Send(new byte[] { 0x41, 1, 2, 3 }));
      // The four bytes sent arrive as the two fields {0x41, 1} and {2, 3}.
      Assert.Equal(new[] { new byte[] { 0x41, 1 }, new byte[] { 2, 3 }, new byte[] { 0xFE, 0xFF } }, new[] { Take(fields), Take(fields), Take(fields) });
      client.DisConnectAsClient();
      // The disconnect runs on a task so that a hang fails after the wait instead of blocking the
      // test run.
      Assert.True(Task.Run(server.DisConnectAsServer).Wait(wait), "the server's disconnect hangs");

      // Object mode, and a client that reads text on request instead of by event.
      port = TempDir.FreePort();
      BlockingCollection<object> objects = new BlockingCollection<object>();
      server = new SocketUniversal01(SocketUniversal01.EnumDataMode.Object);
      server.OnReceiveObject += (ptr, value) => objects.Add(value);
      server.ConnectAsServer("127.0.0.1", port);
      client = Connected(new SocketUniversal01(SocketUniversal01.EnumDataMode.Object), port);
      // The cast selects the object overload of Send.
      client.Send((object)new Measurement { Name = "ch1", Values = new[] { 1, -2 } });
      Measurement got = Assert.IsType<Measurement>(Take(objects));
      Assert.Equal("ch1", got.Name);
      Assert.Equal(new[] { 1, -2 }, got.Values);
      client.DisConnectAsClient();
      server.DisConnectAsServer();

      port = TempDir.FreePort();
      server = new SocketUniversal01(SocketUniversal01.EnumDataMode.String);
      server.OnClientConnect += (ptr, count) => ptr.Send("line one");
      server.ConnectAsServer("127.0.0.1", port);
      client = new SocketUniversal01(SocketUniversal01.EnumDataMode.String) { ReceiveByEvent = false };
      Assert.True(client.ConnectAsClient("127.0.0.1", port));
      string line = null;
      // Read returns the length of the line read, and "line one" has 8 characters; the call is not
      // polled, so it is expected to return the line on its first call.
      Assert.Equal(8, client.Read(ref line));
      Assert.Equal("line one", line);
      client.DisConnectAsClient();
      server.DisConnectAsServer();

      // A client with default settings reports failure when no server has been started on the
      // port.
      Assert.False(new SocketUniversal01().ConnectAsClient("127.0.0.1", TempDir.FreePort()));
    }

    [Fact]
    public void MultiClientServerPassesOnStringsCharsAndErrorsAndBroadcasts()
    {
      int port = TempDir.FreePort();
      BlockingCollection<string> events = new BlockingCollection<string>();
      SocketServerMultiClient server = new SocketServerMultiClient { Address = "127.0.0.1", Port = port };
      // Events from all connections share one collection, so each Take checks the next event in
      // arrival order.
      server.OnClientConnect += (s, c) => events.Add("connect " + c.Ident);
      server.OnClientDisConnect += (s, c) => events.Add("disconnect");
      server.OnReceiveString += (s, c, value) => events.Add("string " + value);
      server.Start();

      BlockingCollection<string> atClients = new BlockingCollection<string>();
      SocketClient first = new SocketClient { Address = "127.0.0.1", Port = port };
      SocketClient second = new SocketClient { Address = "127.0.0.1", Port = port };
      first.OnClientReceiveString += (c, value) => atClients.Add("first " + value);
      second.OnClientReceiveString += (c, value) => atClients.Add("second " + value);
      Connected(first);
      Assert.StartsWith("connect", Take(events));
      Connected(second);
      Assert.StartsWith("connect", Take(events));

      Assert.True(first.Send("from first"));
      Assert.Equal("string from first", Take(events));
      server.Send("to all");
      // Both clients get the broadcast in no fixed order, so the two texts are sorted before
      // comparing.
      Assert.Equal(new[] { "first to all", "second to all" }, Sorted(Take(atClients), Take(atClients)));

      first.DisConnect();
      Assert.Equal("disconnect", Take(events));
      // Stop disconnects the remaining client, raises one more disconnect event and leaves
      // ClientsCount at zero.
      server.Stop();
      Assert.Equal("disconnect", Take(events));
      Assert.False(server.IsConnected);
      Assert.Equal(0, server.ClientsCount);

      // Char mode, then a peer whose bytes are no object in Object mode.
      port = TempDir.FreePort();
      server = new SocketServerMultiClient { Address = "127.0.0.1", Port = port, DataMode = EnumDataMode.Char };
      server.OnReceiveChar += (s, c, value) => events.Add("char " + value);
      server.Start();
      SocketClient chars = Connected(new SocketClient { Address = "127.0.0.1", Port = port, DataMode = EnumDataMode.Char });
      Assert.True(chars.Send("x"));
      Assert.Equal("char x", Take(events));
      chars.DisConnect();
      server.Stop();

      // BinaryField mode: the server sees the client leave.
      port = TempDir.FreePort();
      server = new SocketServerMultiClient { Address = "127.0.0.1", Port = port, DataMode = EnumDataMode.BinaryField };
      // A new collection keeps leftovers from the earlier servers out of this scenario; lambdas
      // capture the events variable, not its value, so handlers added earlier now write here too.
      events = new BlockingCollection<string>();
      server.OnReceiveBytes += (s, c, values) => events.Add("bytes " + BitConverter.ToString(values));
      server.OnClientDisConnect += (s, c) => events.Add("disconnect");
      server.Start();
      SocketClient fields = Connected(new SocketClient { Address = "127.0.0.1", Port = port, DataMode = EnumDataMode.BinaryField });
      Assert.True(fields.Send(new byte[] { 0x41, 1, 2, 3 }));
      // As in the single-connection test, four bytes arrive as two two-byte fields, shown as hex
      // by BitConverter.ToString.
      Assert.Equal(new[] { "bytes 41-01", "bytes 02-03" }, new[] { Take(events), Take(events) });
      byte[] large = new byte[65538];
      large[65536] = 0x41;
      // The 65538 bytes make 32769 fields; only the last one, bytes 65536 and 65537, is 41-42 and
      // the rest are 00-00, so the loop ends once the whole array has arrived.
      large[65537] = 0x42;
      Assert.True(fields.Send(large));
      while (Take(events) != "bytes 41-42") { }
      fields.DisConnect();
      Assert.Equal("disconnect", Take(events));
      server.Stop();

      port = TempDir.FreePort();
      server = new SocketServerMultiClient { Address = "127.0.0.1", Port = port, DataMode = EnumDataMode.Object };
      server.OnClientException += (s, e) => events.Add("error");
      server.Start();
      TcpClient peer = null;
      // The TcpClient constructor throws SocketException until the listener accepts, so it is
      // retried within the wait.
      Assert.True(SpinWait.SpinUntil(() => { try { peer = new TcpClient("127.0.0.1", port); return true; } catch (SocketException) { return false; } }, wait));
      using (peer)
      {
        // Twenty raw bytes that form no serialized object should make the Object-mode server raise
        // OnClientException.
        peer.GetStream().Write(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 });
        string next;
        // Entries that start with "char" are skipped, and the first other entry must be "error".
        do next = Take(events); while (next.StartsWith("char"));
        Assert.Equal("error", next);
      }
      server.Stop();
    }

    [Fact]
    public void SocketUtilsOffersTheLoopbackAddress()
    {
      // PossibleServerAddresses must include loopback, and MyFirstIPAddress must not be empty.
      Assert.Contains("127.0.0.1", SocketUtils.PossibleServerAddresses);
      Assert.False(string.IsNullOrEmpty(SocketUtils.MyFirstIPAddress));
    }

    [Fact]
    public void TableStartsEmptyAndTakesDefaultTexts()
    {
      TableOneBlock[,] table = WPFTableMain.CreateEmptyTable(3, 2);
      // The table's first dimension comes from the first argument, 3.
      Assert.Equal(3, table.GetLength(0));
      Assert.All(table.Cast<TableOneBlock>(), cell => Assert.Equal(string.Empty, cell.Text));
      // SetTextsDefaultToAll overwrites every cell, and each cell starts as an empty string.
      WPFTableMain.SetTextsDefaultToAll(table, "---");
      Assert.All(table.Cast<TableOneBlock>(), cell => Assert.Equal("---", cell.Text));
    }

    /// <summary>
    /// Sorts the given texts ordinally in place and returns the sorted array, so the two broadcast
    /// texts compare in a fixed order.
    /// </summary>
    static string[] Sorted(params string[] items)
    {
      Array.Sort(items, StringComparer.Ordinal);
      return items;
    }
  }
}
