/*
 * Window that logs in to a server, lists the account's devices and, when OK is clicked, leaves the
 * chosen device's ID in SelectedID. The refresh button starts RunDiscovery on a BackgroundWorker,
 * which runs a three-step exchange over HTTP POST or UDP. First a Diffie–Hellman exchange yields a
 * shared AES key. Next an encrypted query returns a nonce and realm. Last an encrypted digest
 * response returns the device list. Devices are added and the connect button is re-enabled through
 * the window's Dispatcher, because the worker thread cannot touch the controls.
 */
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.ComponentModel;
using System.Net.Sockets;

using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using App;

using System.Reflection;
namespace RemoteSerial
{
    /// <summary>
    /// Interaction logic for SelectDeviceWindow.xaml
    /// </summary>
    public partial class SelectDeviceWindow : Window
    {
        /// <summary>
        /// Set once in the constructor; useHttp chooses between the HTTP and UDP paths in
        /// RunDiscovery.
        /// </summary>
        private string server;
        private int port;
        private bool useHttp;

        /// <summary>
        /// One shape serves both the outer envelope (secid, sec, sm) and the encrypted inner
        /// message (username, aid, nonce, response, uri). ServiceStack.Text leaves null properties
        /// out of the JSON, so clearing a field drops it from later messages.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        class GetInfoRequest
        {
            public string secid { get; set; }
            public string aid { get; set; }
            public string username { get; set; }
            public string nonce { get; set; }
            public string response { get; set; }
            public string uri { get; set; }
            public string sec { get; set; }
            public string sm { get; set; }
        }

        /// <summary>
        /// Used for both the outer reply and the decrypted inner reply; RunDiscovery merges fields
        /// from the two.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        class GetInfoResponse
        {
            public string secid { get; set; }
            public string sec { get; set; }
            public string sm { get; set; }
            public string e { get; set; }
            public string nonce { get; set; }
            public string realm { get; set; }
            public AccountInfo accountInfo { get; set; }
        }

        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        class AccountInfo
        {
            public AIDevice[] devices { get; set; }
        }

        public class AIDeviceCfg
        {
            private string _name;
            public string name { get { return _name; } set { _name = value; } }
        }

        /// <summary>
        /// Entries with a null gid are skipped when the list is filled.
        /// </summary>
        public class AIDevice
        {
            private string _gid;
            public string gid { get { return _gid; } set { _gid = value; } }

            private AIDeviceCfg _cfg;
            public AIDeviceCfg cfg { get { return _cfg; } set { _cfg = value; } }
        }

        /// <summary>
        /// Stays null when the window closes without OK.
        /// </summary>
        private string _selectedID;
        public string SelectedID { get { return _selectedID; } set { _selectedID = value; } }

        public class Device
        {
            private string _name;
            public string Name { get { return _name; } set { _name = value; } }

            private string _id;
            public string ID { get { return _id; } set { _id = value; } }
        }

        /// <summary>
        /// OkButton_Click indexes this collection with deviceList.SelectedIndex, so the list must
        /// show these items in this order.
        /// </summary>
        private ObservableCollection<Device> _devices = new ObservableCollection<Device>();
        public ObservableCollection<Device> Devices { get { return _devices; } set { _devices = value; } }  // .NET compat.

        public SelectDeviceWindow(string server, int port, bool useHttp)
        {
            InitializeComponent();
            this.server = server;
            this.port = port;
            this.useHttp = useHttp;
        }

        /// <summary>
        /// Enabling the button only when something is selected keeps OkButton_Click from indexing
        /// with -1.
        /// </summary>
        private void SelectDeviceListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selectButton.IsEnabled = deviceList.SelectedIndex >= 0;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedID = Devices[deviceList.SelectedIndex].ID;
            this.Close();
        }

        /// <summary>
        /// Computes MD5(HA1:nonce:HA2), where HA1 = MD5(username:realm:password) and HA2 =
        /// MD5(METHOD:uri). Each hash is lowercase hex without dashes. Text is ASCII-encoded, so
        /// non-ASCII characters become '?' before hashing.
        /// </summary>
        public static string CreateMD5(string username, string password, string method, string uri,
                string realm, string nonce)
        {
            using MD5 md5 = MD5.Create();
            string a1 = username + /* : */Resources2.Strings.ab() + realm + /* : */Resources2.Strings.ab() + password;
            string HA1 = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(a1))).Replace(/* - */Resources2.Strings.aC(), string.Empty).ToLower();
            string a2 = method.ToUpper() + /* : */Resources2.Strings.ab() + uri;
            string HA2 = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(a2))).Replace(/* - */Resources2.Strings.aC(), string.Empty).ToLower();
            string combined = HA1 + /* : */Resources2.Strings.ab() + nonce;
            combined += /* : */Resources2.Strings.ab() + HA2;
            return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(combined))).Replace(/* - */Resources2.Strings.aC(), string.Empty).ToLower();
        }

        /// <summary>
        /// Reads the credentials on the UI thread before the worker starts, since the worker cannot
        /// read controls. connectButton stays disabled until RunDiscovery re-enables it; if
        /// RunDiscovery throws, the completed handler re-enables it and shows the message.
        /// </summary>
        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
            connectButton.IsEnabled = false;
            Devices.Clear();

            string username = usernameBox.Text;
            string password = passwordBox.Password;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate { RunDiscovery(username, password); };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
            {
                if (args.Error != null)
                {
                    connectButton.IsEnabled = true;
                    MessageBox.Show(args.Error.Message);
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread, and results reach the window only through Dispatcher.Invoke.
        /// Each step needs the one before it: on UDP a lost reply gives null and skips the later
        /// steps. On HTTP, network errors throw out to the worker's completed handler.
        /// </summary>
        private void RunDiscovery(string username, string password)
        {
            UdpClient udpClient = null;
            Dictionary<string, string> headers = null;

            // ignore failure if it occurs
            if (useHttp)
            {
                headers = new Dictionary<string, string>();
                headers.Add(/* Content-Type */Resources2.Strings.z(), Resources2.Strings.x());
            }
            else udpClient = new UdpClient(server, port);


            GetInfoRequest request = new GetInfoRequest { secid = Resources2.Strings.bj() };

            int timeout = 10000;
            byte[] key = null;
            string uri = Resources2.Strings.bY();

            byte[] data = null;

            if (useHttp)
            {
                data = TransportHelper.SendRequestBytes(/* POST */Resources2.Strings.X(), /* http:// */Resources2.Strings.BL() + server +
                    /* : */Resources2.Strings.ab() + port + uri, Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(request)),
                     timeout, headers);
            }
            else
            {
                // The UdpClient was built with server and port, so it is connected and the
                // single-target overload is used throughout.
                data = TransportHelper.SendUdpAndReceive(udpClient, Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(request)), timeout);
            }
            // Cleared so the next messages carry the server's secid. If the reply has none,
            // canProceed stays false and the exchange stops.
            request.secid = null;

            GetInfoResponse response = null;
            if (data != null)
            {
                response = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));
                if (response != null)
                {
                    if (response.secid != null)
                    {
                        request.secid = response.secid;
                    }

                    if (response.sec != null)
                    {
                        // sec must hold exactly three hex numbers separated by ';': modulus,
                        // generator and the server's public value.
                        string[] parts = response.sec.Split(new char[] { ';' });
                        if (parts.Length == 3)
                        {
                            int bits = 128;

                            LargeNumber modulus = new LargeNumber(parts[0], 16);
                            LargeNumber generator = new LargeNumber(parts[1], 16);
                            LargeNumber serverPublic = new LargeNumber(parts[2], 16);

                            // The client secret is requested at 128 bits; generator^secret mod
                            // modulus is sent back in request.sec.
                            LargeNumber secret = LargeNumber.GenerateSecret(bits);

                            LargeNumber clientPublic = generator.ModPow(secret, modulus);
                            request.sec = clientPublic.ToString(16);

                            LargeNumber shared = serverPublic.ModPow(secret, modulus);
                            // serverPublic^secret mod modulus gives the shared value whose bytes
                            // become the AES key, so its byte length must be one that AES accepts.
                            key = shared.GetBytes();
                        }
                    }
                }
            }


            bool canProceed = request.secid != null && request.sec != null;

            GetInfoRequest innerRequest = new GetInfoRequest { username = username, aid = username };
            // uri is added to the inner request only on the UDP path.
            if (!useHttp) innerRequest.uri = uri;

            if (canProceed)
            {
                canProceed = false;

                string json = JsonSerializer.SerializeToString(innerRequest);
                // Pads the JSON until its length is a multiple of 16 to suit the unpadded AES
                // blocks; 37 characters grow to 48. ASCII encoding keeps one byte per character,
                // so the byte count stays a multiple of 16.
                while ((json.Length & 15) != 0)
                {
                    json += /* ' ' */Resources2.Strings.bC();
                }

                data = Encoding.ASCII.GetBytes(json);

                // encrypt msg.
                TransportHelper.EncryptInPlace(data, key);

                // The ciphertext travels base64-encoded in sm of the outer envelope, which still
                // carries secid and sec.
                request.sm = Convert.ToBase64String(data);

                data = Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(request));

                // Cleared after serializing, so the final message carries only secid and sm.
                request.sec = null;

                if (useHttp)
                {
                    data = TransportHelper.SendRequestBytes(/* POST */Resources2.Strings.X(), /* http:// */Resources2.Strings.BL() + server +
                        /* : */Resources2.Strings.ab() + port + Resources2.Strings.bY(), data, timeout, headers);
                }
                else
                {
                    data = TransportHelper.SendUdpAndReceive(udpClient, data, timeout);
                }

                if (data != null)
                {
                    response = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));
                    if (response != null)
                    {
                        if (response.sm != null)
                        {
                            // decrypt
                            data = Convert.FromBase64String(response.sm);
                            // A decrypted inner field replaces the outer one only when it is
                            // non-null, so either layer can supply e, nonce and realm.
                            TransportHelper.DecryptInPlace(data, key);

                            GetInfoResponse innerResponse = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));

                            if (innerResponse.e != null)
                            {
                                response.e = innerResponse.e;
                            }

                            if (innerResponse.nonce != null)
                            {
                                response.nonce = innerResponse.nonce;
                            }
                            if (innerResponse.realm != null)
                            {
                                response.realm = innerResponse.realm;
                            }
                        }

                        // Continues only when e matches the resource value and both a nonce and a
                        // realm are present. The digest is then built with the POST method string
                        // and the uri from the first message.
                        if (response.e != null && response.e.Equals(/* RemotelyProtected */Resources2.Strings.by()) && response.nonce != null && response.realm != null)
                        {
                            string md5 = SelectDeviceWindow.CreateMD5(username, password, /* POST */Resources2.Strings.X(), uri, response.realm, response.nonce);
                            innerRequest.nonce = response.nonce;
                            innerRequest.response = md5;
                            canProceed = true;
                        }
                    }
                }
            }


            if (canProceed)
            {
                // Sends the same inner request again, now carrying the nonce and the digest
                // response, under the same key and padding rule.
                string json = JsonSerializer.SerializeToString(innerRequest);
                while ((json.Length & 15) != 0)
                {
                    json += /* ' ' */Resources2.Strings.bC();
                }

                data = Encoding.ASCII.GetBytes(json);

                // encrypt msg.
                TransportHelper.EncryptInPlace(data, key);

                request.sm = Convert.ToBase64String(data);

                data = Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(request));

                if (useHttp)
                {
                    data = TransportHelper.SendRequestBytes(/* POST */Resources2.Strings.X(), /* http:// */Resources2.Strings.BL() + server +
                        /* : */Resources2.Strings.ab() + port + Resources2.Strings.bY(), data, timeout, headers);
                }
                else
                {
                    data = TransportHelper.SendUdpAndReceive(udpClient, data, timeout);
                }

                if (data != null)
                {
                    GetInfoResponse accountResponse = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));
                    if (accountResponse != null && accountResponse.sm != null)
                    {
                        data = Convert.FromBase64String(accountResponse.sm);
                        TransportHelper.DecryptInPlace(data, key);

                        string decrypted = Encoding.UTF8.GetString(data);
                        GetInfoResponse innerAccountResponse = JsonSerializer.DeserializeFromString<GetInfoResponse>(decrypted);
                        // Devices are added on the UI thread because Devices feeds the list
                        // control.
                        if (innerAccountResponse.accountInfo != null && innerAccountResponse.accountInfo.devices != null)
                        {
                            Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(
                                delegate
                                {
                                    foreach (AIDevice dev in innerAccountResponse.accountInfo.devices)
                                    {
                                        // A device without a cfg or a name still appears, labelled
                                        // with the resource text.
                                        string name = dev.cfg != null && dev.cfg.name != null ? dev.cfg.name : /* not set */Resources2.Strings.v();
                                        if (dev.gid != null)
                                        {
                                            Devices.Add(new Device { Name = name, ID = dev.gid });
                                        }
                                    }
                                    return null;
                                }), new object[] { });
                        }
                    }
                }
            }

            // The UDP client is closed after the last exchange on the normal path.
            if (udpClient != null) udpClient.Close();

            // Re-enables the connect button on the UI thread whether or not any devices were
            // found.
            Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(
            delegate
            {
                connectButton.IsEnabled = true;
                return null;
            }), new object[] { });
        }

        /// <summary>
        /// Enter starts a refresh only while connectButton is enabled, so a discovery already
        /// running is not started twice.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && connectButton.IsEnabled)
            {
                refreshButton_Click(null, null);
            }
        }
    }
}
