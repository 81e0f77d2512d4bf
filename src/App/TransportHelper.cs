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
        private static HttpWebResponse GetResponse(string method, string url, byte[] data, int timeout, Dictionary<string, string> hrds,
                string user = null, string pass = null)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;
            if (user != null && pass != null)
            {
                webRequest.Credentials = new NetworkCredential(user, pass);
            }
            else webRequest.UseDefaultCredentials = true;

            webRequest.KeepAlive = false;
            webRequest.Method = method.ToString();
            webRequest.ProtocolVersion = HttpVersion.Version11;
            webRequest.CookieContainer = new CookieContainer();
            webRequest.Timeout = timeout + 5000;
            webRequest.ReadWriteTimeout = timeout + 5000;
            webRequest.AllowAutoRedirect = false;

            if (method.Equals(/* POST */Resources2.Strings.X()))
            {
                webRequest.ContentLength = data.Length;
                webRequest.ContentType = /* application/json */Resources2.Strings.x();
                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
            }
            return (HttpWebResponse)webRequest.GetResponse();
        }

        //  method : GET, POST
        internal static byte[] SendRequestBytes(string method, string url, byte[] data, int timeout, Dictionary<string, string> hrds,
            string user = null, string pass = null)
        {
            byte[] ret = null;

            try
            {
                HttpWebResponse resp = GetResponse(method, url, data, timeout, hrds, user, pass);

                // follow a single permanent redirect
                if (resp.StatusCode == HttpStatusCode.MovedPermanently)
                {
                    string location = resp.Headers[/* Location */Resources2.Strings.Y()];
                    resp.Close();
                    resp = GetResponse(method, location, data, timeout, hrds,
                        user, pass);
                }

                using (resp)
                using (MemoryStream ms = new MemoryStream())
                {
                    resp.GetResponseStream().CopyTo(ms);
                    ret = ms.ToArray();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return ret;
        }



        internal static byte[] ReceiveUdp(UdpClient udpc, byte[] data, int timeout)
        {
            byte[] ret = null;

            try
            {
                udpc.Send(data, data.Length);
                if (timeout > 0)
                {
                    udpc.Client.ReceiveTimeout = timeout + 3000;
                    IPEndPoint ip = new IPEndPoint(IPAddress.Any, 0);
                    ret = udpc.Receive(ref ip);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        internal static byte[] SendUdpAndReceive(UdpClient udpc, IPEndPoint ip, byte[] data, int timeout)
        {
            byte[] ret = null;

            try
            {
                udpc.Send(data, data.Length, ip);
                if (timeout > 0)
                {
                    udpc.Client.ReceiveTimeout = timeout + 3000;
                    ret = udpc.Receive(ref ip);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        internal static byte[] ReceiveUdpFrom(UdpClient udpc, IPEndPoint ip, int timeout)
        {
            byte[] ret = null;

            try
            {
                udpc.Client.ReceiveTimeout = timeout;
                if (ip == null)
                {
                    ip = new IPEndPoint(IPAddress.Any, 0);
                }
                ret = udpc.Receive(ref ip);
            }
            catch (Exception)
            {
            }

            return ret;
        }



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
                    cstream.FlushFinalBlock();
                    byte[] enc = dstream.ToArray();
                    Array.Copy(enc, 0, data, 0, enc.Length);
                }
            }
        }

        internal static void DecryptInPlace(byte[] data, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = new byte[16];
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                var encryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (var dstream = new MemoryStream())
                using (var cstream = new CryptoStream(dstream, encryptor, CryptoStreamMode.Write))
                {
                    cstream.Write(data, 0, data.Length);
                    byte[] dec = dstream.ToArray();
                    Array.Copy(dec, 0, data, 0, dec.Length);
                }
            }
        }



        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        class GetUpdateVersionRequest
        {
            public string company { get; set; }
            public string category { get; set; }
        }

        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        class GetUpdateVersionResponse
        {
            public string version { get; set; }
            public string url { get; set; }
        }

        public static bool CheckForUpdate(Dispatcher disp, string surl, int sport, string regkey, string company, string curVersion)
        {
            bool ret = false;
            RegistryKey rk_w = null;
            try
            {
                string skv = null;
                rk_w = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regkey, true);
                if (rk_w != null)
                {
                    try
                    {
                        skv = rk_w.GetValue(/* lastTimeUpdateCheck_ */Resources2.Strings.y() + company) as string;
                    }
                    catch
                    { }
                }

                if (rk_w == null)
                {
                    try
                    {
                        rk_w = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regkey);
                    }
                    catch
                    { }
                }

                string dt = DateTime.Now.ToString(/* yyyyMMdd */Resources2.Strings.Z());

                if (skv == null || !skv.Equals(dt))
                {

                    // ignore failure if it occurs
                    Dictionary<string, string> hrds = new Dictionary<string, string>();
                    hrds.Add(/* Content-Type */Resources2.Strings.z(), Resources2.Strings.x());

                    GetUpdateVersionRequest vreq = new GetUpdateVersionRequest { company = company, category = /* win_app_remote_serial */Resources2.Strings.aA() };
                    string sreq = ServiceStack.Text.JsonSerializer.SerializeToString(vreq);
                    byte[] breq = Encoding.UTF8.GetBytes(sreq);
                    string turl = String.Format(Resources2.Strings.aa(), surl, sport);

                    byte[] rin = SendRequestBytes(/* POST */Resources2.Strings.X(), turl + /* /v1/misc/get_update_version/ */Resources2.Strings.aB(), breq, 10000, hrds);

                    if (rin != null)
                    {
                        GetUpdateVersionResponse de = null;
                        if (rin != null)
                        {
                            de = JsonSerializer.DeserializeFromString<GetUpdateVersionResponse>(Encoding.UTF8.GetString(rin));
                            if (de != null && de.version != null && de.url != null)
                            {
                                if (!de.version.Equals(curVersion))
                                {
                                    disp.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(
                                        delegate
                                        {
                                            MessageBoxResult answer = MessageBox.Show(String.Format(/* New version {0} is available!\n\nGo to website to download now? */Resources2.Strings.bX(), de.version), /* Update | RemoteSerial */Resources2.Strings.bx(), MessageBoxButton.YesNoCancel);
                                            if (answer == MessageBoxResult.Yes)
                                            {
                                                Process.Start(turl + de.url);
                                                ret = true;
                                            }

                                            if (answer == MessageBoxResult.No && rk_w != null)
                                            {
                                                try
                                                {
                                                    rk_w.SetValue(/* lastTimeUpdateCheck_ */ Resources2.Strings.y() + company, dt, RegistryValueKind.String);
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
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rk_w != null) rk_w.Close();
            }

            return ret;
        }
    }
}
