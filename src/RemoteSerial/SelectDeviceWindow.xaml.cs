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
        private string ip;
        private int port;
        private bool isTCP;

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

        public class AIDevice
        {
            private string _gid;
            public string gid { get { return _gid; } set { _gid = value; } }

            private AIDeviceCfg _cfg;
            public AIDeviceCfg cfg { get { return _cfg; } set { _cfg = value; } }
        }

        private string _selectedID;
        public string SelectedID { get { return _selectedID; } set { _selectedID = value; } }

        public class Device
        {
            private string _name;
            public string Name { get { return _name; } set { _name = value; } }

            private string _id;
            public string ID { get { return _id; } set { _id = value; } }
        }

        private ObservableCollection<Device> _devices = new ObservableCollection<Device>();
        public ObservableCollection<Device> Devices { get { return _devices; } set { _devices = value; } }  // .NET compat.

        public SelectDeviceWindow(string ip, int port, bool isTCP)
        {
            InitializeComponent();
            this.ip = ip;
            this.port = port;
            this.isTCP = isTCP;
        }

        private void SelectDeviceListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selectButton.IsEnabled = deviceList.SelectedIndex >= 0;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedID = Devices[deviceList.SelectedIndex].ID;
            this.Close();
        }

        public static string CreateMD5(string username, string password, string method, string uri,
                string realm, string nonce)
        {
            using MD5 md = MD5.Create();
            string us = username + /* : */Resources2.Strings.ab() + realm + /* : */Resources2.Strings.ab() + password;
            string HA1 = BitConverter.ToString(md.ComputeHash(Encoding.ASCII.GetBytes(us))).Replace(/* - */Resources2.Strings.aC(), string.Empty).ToLower();
            string txt = method.ToUpper() + /* : */Resources2.Strings.ab() + uri;
            string HA2 = BitConverter.ToString(md.ComputeHash(Encoding.ASCII.GetBytes(txt))).Replace(/* - */Resources2.Strings.aC(), string.Empty).ToLower();
            string rv = HA1 + /* : */Resources2.Strings.ab() + nonce;
            rv += /* : */Resources2.Strings.ab() + HA2;
            return BitConverter.ToString(md.ComputeHash(Encoding.ASCII.GetBytes(rv))).Replace(/* - */Resources2.Strings.aC(), string.Empty).ToLower();
        }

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

        private void RunDiscovery(string username, string password)
        {
            UdpClient udpClient = null;
            Dictionary<string, string> hrds = null;

            // ignore failure if it occurs
            if (isTCP)
            {
                hrds = new Dictionary<string, string>();
                hrds.Add(/* Content-Type */Resources2.Strings.z(), Resources2.Strings.x());
            }
            else udpClient = new UdpClient(ip, port);


            GetInfoRequest gireq = new GetInfoRequest { secid = Resources2.Strings.bj() };

            int timeout = 10000;
            byte[] key = null;
            string turi = Resources2.Strings.bY();

            byte[] data = null;

            if (isTCP)
            {
                data = TransportHelper.SendRequestBytes(/* POST */Resources2.Strings.X(), /* http:// */Resources2.Strings.BL() + ip +
                    /* : */Resources2.Strings.ab() + port + turi, Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(gireq)),
                     timeout, hrds);
            }
            else
            {
                data = TransportHelper.SendUdpAndReceive(udpClient, Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(gireq)), timeout);
            }
            gireq.secid = null;

            GetInfoResponse gire = null;
            if (data != null)
            {
                gire = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));
                if (gire != null)
                {
                    if (gire.secid != null)
                    {
                        gireq.secid = gire.secid;
                    }

                    if (gire.sec != null)
                    {
                        string[] es = gire.sec.Split(new char[] { ';' });
                        if (es.Length == 3)
                        {
                            int strn = 128;

                            LargeNumber modulus = new LargeNumber(es[0], 16);
                            LargeNumber generator = new LargeNumber(es[1], 16);
                            LargeNumber serverPublic = new LargeNumber(es[2], 16);

                            LargeNumber secret = LargeNumber.GenerateSecret(strn);

                            LargeNumber server_enc_key = generator.ModPow(secret, modulus);
                            gireq.sec = server_enc_key.ToString(16);

                            LargeNumber server_key = serverPublic.ModPow(secret, modulus);
                            key = server_key.GetBytes();
                        }
                    }
                }
            }


            bool okDone = gireq.secid != null && gireq.sec != null;

            GetInfoRequest gireqin = new GetInfoRequest { username = username, aid = username };
            if (!isTCP) gireqin.uri = turi;

            if (okDone)
            {
                okDone = false;

                string enc = JsonSerializer.SerializeToString(gireqin);
                while ((enc.Length & 15) != 0)
                {
                    enc += /* ' ' */Resources2.Strings.bC();
                }

                data = Encoding.ASCII.GetBytes(enc);

                // encrypt msg.
                TransportHelper.EncryptInPlace(data, key);

                gireq.sm = Convert.ToBase64String(data);

                data = Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(gireq));

                gireq.sec = null;

                if (isTCP)
                {
                    data = TransportHelper.SendRequestBytes(/* POST */Resources2.Strings.X(), /* http:// */Resources2.Strings.BL() + ip +
                        /* : */Resources2.Strings.ab() + port + Resources2.Strings.bY(), data, timeout, hrds);
                }
                else
                {
                    data = TransportHelper.SendUdpAndReceive(udpClient, data, timeout);
                }

                if (data != null)
                {
                    gire = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));
                    if (gire != null)
                    {
                        if (gire.sm != null)
                        {
                            // decrypt
                            data = Convert.FromBase64String(gire.sm);
                            TransportHelper.DecryptInPlace(data, key);

                            GetInfoResponse giresr = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));

                            if (giresr.e != null)
                            {
                                gire.e = giresr.e;
                            }

                            if (giresr.nonce != null)
                            {
                                gire.nonce = giresr.nonce;
                            }
                            if (giresr.realm != null)
                            {
                                gire.realm = giresr.realm;
                            }
                        }

                        if (gire.e != null && gire.e.Equals(/* RemotelyProtected */Resources2.Strings.by()) && gire.nonce != null && gire.realm != null)
                        {
                            string md5 = SelectDeviceWindow.CreateMD5(username, password, /* POST */Resources2.Strings.X(), turi, gire.realm, gire.nonce);
                            gireqin.nonce = gire.nonce;
                            gireqin.response = md5;
                            okDone = true;
                        }
                    }
                }
            }


            if (okDone)
            {
                string enc = JsonSerializer.SerializeToString(gireqin);
                while ((enc.Length & 15) != 0)
                {
                    enc += /* ' ' */Resources2.Strings.bC();
                }

                data = Encoding.ASCII.GetBytes(enc);

                // encrypt msg.
                TransportHelper.EncryptInPlace(data, key);

                gireq.sm = Convert.ToBase64String(data);

                data = Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(gireq));

                if (isTCP)
                {
                    data = TransportHelper.SendRequestBytes(/* POST */Resources2.Strings.X(), /* http:// */Resources2.Strings.BL() + ip +
                        /* : */Resources2.Strings.ab() + port + Resources2.Strings.bY(), data, timeout, hrds);
                }
                else
                {
                    data = TransportHelper.SendUdpAndReceive(udpClient, data, timeout);
                }

                if (data != null)
                {
                    GetInfoResponse df = JsonSerializer.DeserializeFromString<GetInfoResponse>(Encoding.UTF8.GetString(data));
                    if (df != null && df.sm != null)
                    {
                        data = Convert.FromBase64String(df.sm);
                        TransportHelper.DecryptInPlace(data, key);

                        string cont = Encoding.UTF8.GetString(data);
                        GetInfoResponse dfin = JsonSerializer.DeserializeFromString<GetInfoResponse>(cont);
                        if (dfin.accountInfo != null && dfin.accountInfo.devices != null)
                        {
                            Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(
                                delegate
                                {
                                    foreach (AIDevice dev in dfin.accountInfo.devices)
                                    {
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

            if (udpClient != null) udpClient.Close();

            Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(
            delegate
            {
                connectButton.IsEnabled = true;
                return null;
            }), new object[] { });
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && connectButton.IsEnabled)
            {
                refreshButton_Click(null, null);
            }
        }
    }
}
