/*
 * Network and cipher helpers: an HTTP request wrapper, UDP send and receive wrappers, in-place AES
 * block transforms and a once-a-day update check. SendRequestBytes builds each request through
 * GetResponse, follows one 301 redirect itself and returns the whole body. The UDP helpers return
 * null instead of throwing. CheckForUpdate combines these: it reads a per-company date from the
 * current user's registry and posts a JSON query only if that date is not today. It then asks the
 * user on the dispatcher's thread whether to open the download page.
 */
using System;
using System.Collections.Generic;

using System.Net;

using System.IO;
using System.Reflection;
using System.Security.Cryptography;

using System.Net.Sockets;
using ServiceStack.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace App
{
    class TransportHelper
    {
        //  method : GET, POST
        private static HttpWebResponse GetResponse(string method, string url, byte[] data, int timeout, Dictionary<string, string> headers,
                string user = null, string pass = null)
        {
            // The headers argument is passed in but never applied to the request.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            // Gives the request's proxy the process's default network credentials.
            webRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;
            // Explicit credentials are used only when both user and pass are non-null; otherwise
            // the process's default credentials are sent.
            if (user != null && pass != null)
            {
                webRequest.Credentials = new NetworkCredential(user, pass);
            }
            else webRequest.UseDefaultCredentials = true;

            // With keep-alive off, every call opens and closes its own connection.
            webRequest.KeepAlive = false;
            webRequest.Method = method;
            webRequest.ProtocolVersion = HttpVersion.Version11;
            // Each request gets a new, empty CookieContainer, so cookies from one response are not
            // sent on a later call, including the redirect in SendRequestBytes.
            webRequest.CookieContainer = new CookieContainer();
            // Both limits are the caller's timeout plus 5000 ms; the 10000 used by callers gives
            // 15000 ms.
            webRequest.Timeout = timeout + 5000;
            webRequest.ReadWriteTimeout = timeout + 5000;
            // Redirects are left to SendRequestBytes, which resends the same method and body to
            // the new location.
            webRequest.AllowAutoRedirect = false;

            // Only a method equal to this resource string sends a body. data must be non-null on
            // that path, and ContentLength is set before the request stream is opened.
            if (method.Equals(/* POST */Resources2.Strings.X()))
            {
                webRequest.ContentLength = data.Length;
                webRequest.ContentType = /* application/json */Resources2.Strings.x();
                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
            }
            // Error status codes make GetResponse throw a WebException. A 301 is returned normally
            // here because automatic redirects are off.
            return (HttpWebResponse)webRequest.GetResponse();
        }

        //  method : GET, POST
        internal static byte[] SendRequestBytes(string method, string url, byte[] data, int timeout, Dictionary<string, string> headers,
            string user = null, string pass = null)
        {
            // Only one redirect is followed. A second 301, or another redirect code such as 302,
            // is read as an ordinary body. Network and HTTP errors are not caught, so they reach
            // the caller.
            HttpWebResponse resp = GetResponse(method, url, data, timeout, headers, user, pass);

            // follow a single permanent redirect
            if (resp.StatusCode == HttpStatusCode.MovedPermanently)
            {
                string location = resp.Headers[/* Location */Resources2.Strings.Y()];
                // The first response is closed before the second request so its connection is
                // released.
                resp.Close();
                resp = GetResponse(method, location, data, timeout, headers,
                    user, pass);
            }

            using (resp)
            using (MemoryStream ms = new MemoryStream())
            {
                // The whole body is buffered in memory and returned as one array.
                resp.GetResponseStream().CopyTo(ms);
                return ms.ToArray();
            }
        }



        /// <summary>
        /// Sends on a client already connected to its remote host, then waits for one datagram. A
        /// timeout of 0 or less sends only and returns null. Otherwise the receive timeout is
        /// timeout+3000 ms. Any exception, including a receive timeout, is swallowed and gives
        /// null.
        /// </summary>
        internal static byte[] SendUdpAndReceive(UdpClient client, byte[] data, int timeout)
        {
            byte[] ret = null;

            try
            {
                client.Send(data, data.Length);
                if (timeout > 0)
                {
                    client.Client.ReceiveTimeout = timeout + 3000;
                    // IPAddress.Any with port 0 accepts a reply from any sender; Receive then
                    // overwrites it with the actual source.
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    ret = client.Receive(ref from);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Works like the connected overload but sends to endPoint. Receive overwrites this
        /// method's copy of endPoint with the reply's source, and the caller's variable is not
        /// changed.
        /// </summary>
        internal static byte[] SendUdpAndReceive(UdpClient client, IPEndPoint endPoint, byte[] data, int timeout)
        {
            byte[] ret = null;

            try
            {
                client.Send(data, data.Length, endPoint);
                if (timeout > 0)
                {
                    client.Client.ReceiveTimeout = timeout + 3000;
                    ret = client.Receive(ref endPoint);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Waits for one datagram without sending. A null endPoint accepts any source, and the
        /// timeout is used as given with no extra margin. Returns null on timeout or any other
        /// error.
        /// </summary>
        internal static byte[] ReceiveUdpFrom(UdpClient client, IPEndPoint endPoint, int timeout)
        {
            byte[] ret = null;

            try
            {
                client.Client.ReceiveTimeout = timeout;
                if (endPoint == null)
                {
                    endPoint = new IPEndPoint(IPAddress.Any, 0);
                }
                ret = client.Receive(ref endPoint);
            }
            catch (Exception)
            {
            }

            return ret;
        }



        /// <summary>
        /// Encrypts data with AES-ECB without padding and writes the ciphertext back over the
        /// input. Without padding, the length must be a multiple of 16, which is why callers pad
        /// their JSON; the output is then the same length as the input. The key must be a size AES
        /// accepts, and ECB does not use the IV.
        /// </summary>
        internal static void EncryptInPlace(byte[] data, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = new byte[16];
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (var dstream = new MemoryStream())
                using (var cstream = new CryptoStream(dstream, encryptor, CryptoStreamMode.Write))
                {
                    cstream.Write(data, 0, data.Length);
                    // Pushes the final block through the transform before dstream is read, so enc
                    // holds every block.
                    cstream.FlushFinalBlock();
                    byte[] enc = dstream.ToArray();
                    Array.Copy(enc, 0, data, 0, enc.Length);
                }
            }
        }

        /// <summary>
        /// Reverses EncryptInPlace with the same mode, padding and key rules, copying the plaintext
        /// back over the start of data.
        /// </summary>
        internal static void DecryptInPlace(byte[] data, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = new byte[16];
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (var dstream = new MemoryStream())
                using (var cstream = new CryptoStream(dstream, decryptor, CryptoStreamMode.Write))
                {
                    cstream.Write(data, 0, data.Length);
                    byte[] dec = dstream.ToArray();
                    Array.Copy(dec, 0, data, 0, dec.Length);
                }
            }
        }



        /// <summary>
        /// Body of the update query; ServiceStack.Text uses the lowercase property names as the
        /// JSON keys.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        class GetUpdateVersionRequest
        {
            public string company { get; set; }
            public string category { get; set; }
        }

        /// <summary>
        /// Reply to the update query; both version and url must be non-null for any prompt to
        /// appear.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        class GetUpdateVersionResponse
        {
            public string version { get; set; }
            public string url { get; set; }
        }

        /// <summary>
        /// Returns true only when the server reports a version different from currentVersion and
        /// the user answers Yes. Every failure, including network errors and bad JSON, is swallowed
        /// and gives false.
        /// </summary>
        public static bool CheckForUpdate(Dispatcher dispatcher, string server, int port, string registryKey, string company, string currentVersion)
        {
            bool ret = false;
            RegistryKey key = null;
            try
            {
                string lastCheck = null;
                // The key is opened writable so the date can be stored later. If it is missing, it
                // is created instead; a failed create leaves key null, so the check still runs but
                // nothing is saved.
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKey, true);
                if (key != null)
                {
                    try
                    {
                        lastCheck = key.GetValue(/* lastTimeUpdateCheck_ */Resources2.Strings.y() + company) as string;
                    }
                    catch
                    { }
                }

                if (key == null)
                {
                    try
                    {
                        key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registryKey);
                    }
                    catch
                    { }
                }

                // The stored date is written only when the user answers No. After Yes or Cancel,
                // the check runs again on the next call.
                string today = DateTime.Now.ToString(/* yyyyMMdd */Resources2.Strings.Z());

                if (lastCheck == null || !lastCheck.Equals(today))
                {

                    // ignore failure if it occurs
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add(/* Content-Type */Resources2.Strings.z(), Resources2.Strings.x());

                    GetUpdateVersionRequest request = new GetUpdateVersionRequest { company = company, category = /* win_app_remote_serial */Resources2.Strings.aA() };
                    string json = ServiceStack.Text.JsonSerializer.SerializeToString(request);
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    // The formatted base URL is used for the request and is also placed before
                    // update.url when the download page is opened.
                    string baseUrl = String.Format(Resources2.Strings.aa(), server, port);

                    // The 10000 ms timeout becomes 15000 ms inside GetResponse.
                    byte[] response = SendRequestBytes(/* POST */Resources2.Strings.X(), baseUrl + /* /v1/misc/get_update_version/ */Resources2.Strings.aB(), data, 10000, headers);

                    if (response != null)
                    {
                        GetUpdateVersionResponse update = JsonSerializer.DeserializeFromString<GetUpdateVersionResponse>(Encoding.UTF8.GetString(response));
                        if (update != null && update.version != null && update.url != null)
                        {
                            if (!update.version.Equals(currentVersion))
                            {
                                // Invoke runs the dialog on the dispatcher's thread and blocks
                                // until it closes, so ret is set before this method returns.
                                dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(
                                    delegate
                                    {
                                        MessageBoxResult answer = MessageBox.Show(String.Format(/* New version {0} is available!\n\nGo to website to download now? */Resources2.Strings.bX(), update.version), /* Update | RemoteSerial */Resources2.Strings.bx(), MessageBoxButton.YesNoCancel);
                                        if (answer == MessageBoxResult.Yes)
                                        {
                                            Process.Start(baseUrl + update.url);
                                            ret = true;
                                        }

                                        if (answer == MessageBoxResult.No && key != null)
                                        {
                                            try
                                            {
                                                key.SetValue(/* lastTimeUpdateCheck_ */ Resources2.Strings.y() + company, today, RegistryValueKind.String);
                                            }
                                            catch
                                            { }
                                        }
                                        return 0;
                                    }), null);

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path, including after the dialog and after swallowed errors.
                if (key != null) key.Close();
            }

            return ret;
        }
    }
}
