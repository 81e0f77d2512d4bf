/*
 * Runs TransportHelper against loopback servers that each test starts for itself: an HttpListener
 * task that answers a set number of requests, and a UdpClient echo. The tests cover a JSON POST
 * that follows a redirect, UDP send and receive on connected and unconnected sockets, and a
 * receive that times out. They also cover in-place block encryption and decryption with a 16-byte
 * key, and an update check whose reply carries the caller's own version. Each server task is
 * awaited with a time limit, so a missing request fails the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using App;
using ServiceStack.Text;
using Xunit;

namespace RemoteSerial.Tests
{
    public class TransportHelperTests
    {
        private static int FreePort()
        {
            // Binding to port 0 lets the operating system choose a free port. The listener is
            // stopped at once so that ServeHttp can bind the same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Serves the given number of requests on 127.0.0.1, each answered by the handler, which gets the path and body.
        private static Task ServeHttp(int port, int requests, Action<string, string, HttpListenerResponse> handler)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            // The listener starts before the task does, so the client's first request cannot
            // arrive before the listener is accepting.
            listener.Start();
            return Task.Run(() =>
            {
                // Exactly the given number of requests are served before the listener stops. If
                // fewer arrive, the task stays blocked in GetContext, which the caller's Wait
                // timeout then reports.
                for (int i = 0; i < requests; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    // The whole body is read here so that the handler gets it as text.
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    handler(context.Request.Url.AbsolutePath, body, context.Response);
                    // Closing the response sends the status, headers and any body that Reply
                    // wrote.
                    context.Response.Close();
                }
                listener.Stop();
            });
        }

        private static void Reply(HttpListenerResponse response, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        [Fact]
        public void SendRequestBytesPostsJsonAndFollowsOneRedirect()
        {
            int port = FreePort();
            string url = "http://127.0.0.1:" + port;
            var seen = new List<string>();
            Task server = ServeHttp(port, 2, (path, body, response) =>
            {
                seen.Add(path + " " + body);
                if (path == "/old")
                {
                    // The first request, to /old, is answered with 301 and a location pointing at
                    // /new, and the request to /new gets a JSON body.
                    response.StatusCode = 301;
                    response.RedirectLocation = url + "/new";
                }
                else
                {
                    Reply(response, "{\"e\":null}");
                }
            });

            byte[] reply = TransportHelper.SendRequestBytes("POST", url + "/old", Encoding.UTF8.GetBytes("{\"gid\":\"7\"}"), 3000,
                new Dictionary<string, string>());

            Assert.True(server.Wait(5000));
            Assert.Equal("{\"e\":null}", Encoding.UTF8.GetString(reply));
            // Both entries carry the same JSON, so the body is sent again on the redirected
            // request.
            Assert.Equal(new[] { "/old {\"gid\":\"7\"}", "/new {\"gid\":\"7\"}" }, seen);
        }

        [Fact]
        public void UdpRequestsReturnTheReplyOrNullWhenNoneComes()
        {
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (var connected = new UdpClient())
            using (var unconnected = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var serverEndPoint = (IPEndPoint)server.Client.LocalEndPoint;
                // The echo sends "re:" plus each datagram back to its sender for exactly two
                // datagrams, then the task ends.
                Task echo = Task.Run(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        IPEndPoint from = null;
                        byte[] got = server.Receive(ref from);
                        byte[] back = Encoding.ASCII.GetBytes("re:" + Encoding.ASCII.GetString(got));
                        server.Send(back, back.Length, from);
                    }
                });
                // Only this client is connected, which exercises the overload without an endpoint;
                // the other client passes serverEndPoint itself.
                connected.Connect(serverEndPoint);

                byte[] first = TransportHelper.SendUdpAndReceive(connected, Encoding.ASCII.GetBytes("one"), 1000);
                byte[] second = TransportHelper.SendUdpAndReceive(unconnected, serverEndPoint, Encoding.ASCII.GetBytes("two"), 1000);

                Assert.True(echo.Wait(5000));
                Assert.Equal("re:one", Encoding.ASCII.GetString(first));
                Assert.Equal("re:two", Encoding.ASCII.GetString(second));
                // By now the echo task has finished, so nothing arrives within the 200 passed as
                // the timeout and the call returns null.
                Assert.Null(TransportHelper.ReceiveUdpFrom(unconnected, null, 200));
            }
        }

        [Fact]
        public void EncryptedBlockDecryptsToThePaddedJson()
        {
            // The 16 ASCII bytes make a 128-bit key.
            byte[] key = Encoding.ASCII.GetBytes("0123456789abcdef");
            string json = "{\"gid\":\"device-1\",\"ch\":\"s\"}";
            // The 27-character JSON gains 5 spaces to reach 32, two whole 16-byte blocks, because
            // in-place encryption keeps the length.
            while ((json.Length & 15) != 0)
            {
                json += " ";
            }
            byte[] block = Encoding.ASCII.GetBytes(json);

            TransportHelper.EncryptInPlace(block, key);
            Assert.NotEqual(json, Encoding.ASCII.GetString(block));
            TransportHelper.DecryptInPlace(block, key);

            Assert.Equal(json, Encoding.ASCII.GetString(block));

            // a part block can't be encrypted in place: it must fail, not stay plaintext
            Assert.Throws<CryptographicException>(() => TransportHelper.EncryptInPlace(new byte[20], key));
        }

        [Fact]
        public void CheckForUpdatePostsTheProductAndKeepsAnEqualVersion()
        {
            int port = FreePort();
            string seenPath = null;
            Dictionary<string, string> seenRequest = null;
            Task server = ServeHttp(port, 1, (path, body, response) =>
            {
                seenPath = path;
                seenRequest = JsonSerializer.DeserializeFromString<Dictionary<string, string>>(body);
                Reply(response, "{\"version\":\"1.2.3\",\"url\":\"/download\"}");
            });

            // The update check gets the current dispatcher, the host, the port, a key path string,
            // a company and the current version "1.2.3".
            bool updating = TransportHelper.CheckForUpdate(Dispatcher.CurrentDispatcher, "127.0.0.1", port,
                "SOFTWARE\\RemoteSerial.Tests", "company-1", "1.2.3");

            Assert.True(server.Wait(5000));
            // The server reports the same version that was passed in, so the call returns false.
            Assert.False(updating);
            // The request path and category must equal the values that Resources2.Strings.aB() and
            // aA() return.
            Assert.Equal(Resources2.Strings.aB(), seenPath);
            Assert.Equal("company-1", seenRequest["company"]);
            Assert.Equal(Resources2.Strings.aA(), seenRequest["category"]);
        }
    }
}
