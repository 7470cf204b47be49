/*
 * Starts the Python test server as a child process on a free loopback port and calls ServerRequest
 * against it. IClassFixture makes xUnit build one ApiServer for all tests in the class and dispose
 * it afterwards, which kills the process. One test checks that the right token connects with 200
 * and the printer name, and that a waiting order file is handed out once. The other checks that a
 * wrong token gives 401 with no JSON and that a port with no listener throws WebException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VelraVio.Tests
{
    /// <summary>
    /// The API stand-in (stubs/api_server.py) on a free loopback port, accepting the token "secret".
    /// </summary>
    public class ApiServer : IDisposable
    {
        public readonly string Url;
        /// <summary>
        /// JSON files placed in this folder become entries in the server's print queue.
        /// </summary>
        public readonly string Orders = Sample.NewFolder();
        private readonly Process process;

        public ApiServer()
        {
            var port = FreePort();
            Url = $"http://127.0.0.1:{port}/";
            process = Process.Start(new ProcessStartInfo("python3",
                $"\"{Path.Combine(Sample.Folder, "api_server.py")}\" {port} secret \"{Orders}\"") { UseShellExecute = false });
            // Waits up to about 10 seconds, 100 tries 100 ms apart, for the port to accept a
            // connection; if none succeeds, the constructor returns without error.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public static int FreePort()
        {
            // Port 0 asks the OS for any free port; stopping the listener releases it for the
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    public class ServerRequestTests : IClassFixture<ApiServer>
    {
        private readonly ApiServer server;

        public ServerRequestTests(ApiServer server)
        {
            this.server = server;
        }

        [Fact]
        public void ConnectThenTheQueueHandsOutEachWaitingOrderOnce()
        {
            // Copied as 1.json, the sample order becomes the single waiting entry.
            File.Copy(Sample.OrderFile, Path.Combine(server.Orders, "1.json"));

            var connect = ServerRequest.Connect(server.Url, "secret", "RECIBO");
            Assert.Equal(200, connect.statusCode);
            Assert.Equal("RECIBO", connect.jsonObject["printer_name"]);

            var queue = ServerRequest.GetPrintQueue();
            Assert.Equal(200, queue.statusCode);
            var entry = Assert.Single((JArray)queue.jsonObject["data"]);
            Assert.Equal("000123", new Order(entry).OrderNumber);
            // A second read comes back empty, since the server does not hand out an order again.
            Assert.Empty((JArray)ServerRequest.GetPrintQueue().jsonObject["data"]);
        }

        [Fact]
        public void ErrorReplyGivesItsStatusAndAnUnreachableServerThrows()
        {
            var wrongToken = ServerRequest.Connect(server.Url, "wrong", "RECIBO");
            Assert.Equal(401, wrongToken.statusCode);
            // A non-200 reply gives its status and a null jsonObject instead of throwing.
            Assert.Null(wrongToken.jsonObject);

            // A freshly freed port has no listener, so the connection is refused and the
            // WebException reaches the caller.
            Assert.Throws<WebException>(() =>
                ServerRequest.Connect($"http://127.0.0.1:{ApiServer.FreePort()}/", "secret", "RECIBO"));
        }
    }
}
