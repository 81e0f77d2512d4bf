/*
 * Bridges a local virtual serial port to a remote device through a server. Starting a session
 * creates the virtual port and asks the server whether the device is online. It then tries to set
 * up a direct UDP path to the device, and falls back to relaying through the server's
 * publish/subscribe channel if any step fails. Each session runs keep-alive, send and receive
 * workers plus an indicator worker. These share the running flag, the chunk queue filled by the
 * port's receive event, the payloads that buttons set, the resend fields and, in relay mode,
 * sessionKey. A named pipe lets another process fill in the port and device and trigger connect or
 * disconnect.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.ComponentModel;
using System.IO.Pipes;
using System.Collections.Generic;

using Microsoft.Win32;

using ServiceStack.Text;

using App;

namespace RemoteSerial
{
	using Strings = Resources2.Strings;

	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window, INotifyPropertyChanged
	{
		internal const string ProductName = "RemoteSerial";
		internal const string RegistryPath = "SOFTWARE\\ZENVAREX\\RemoteSerial";

		/// <summary>
		/// Every worker loop tests this flag. Disconnect clears it, so all session workers stop
		/// after their current pass.
		/// </summary>
		private bool running;
		/// <summary>
		/// Copied from DeviceIdTextBox when a session starts and sent as gid in the server
		/// requests.
		/// </summary>
		private string gid = null;
		private string serverHost;
		private Dictionary<string, string> requestHeaders;
		/// <summary>
		/// One-shot payloads set by the buttons. The send workers pick them up only when no serial
		/// data is waiting, then clear them.
		/// </summary>
		private string pendingText;
		private byte[] pendingRaw;
		/// <summary>
		/// Queued payloads are moved into the pending fields by the send worker and then sent three
		/// times instead of once.
		/// </summary>
		private string queuedText;
		private byte[] queuedRaw;
		/// <summary>
		/// A single zero byte set by OnDtrChanged when DTR drops and rises again within a second.
		/// </summary>
		private byte[] pendingBreak;
		/// <summary>
		/// When true, server requests go through SendRequestBytes over HTTP; otherwise they go
		/// through the UDP clients.
		/// </summary>
		private bool useHttp;
		/// <summary>
		/// Derived by DoRelayReceive from the server's key exchange. While it is null, DoRelaySend
		/// only sleeps and DoRelayReceive restarts its state machine at 0.
		/// </summary>
		private byte[] sessionKey;
		/// <summary>
		/// Taken from a subscribe response; DoRelaySend puts it on the outer, unencrypted request.
		/// </summary>
		private string secId;
		private bool debugMode;
		private bool autoConnect;
		/// <summary>
		/// LED countdowns that DoUpdateIndicators sets to 1 and lowers by one each 100 ms tick; the
		/// byte counters are raised by the send and receive paths.
		/// </summary>
		private int txLed;
		private int rxLed;
		private int rxBytes;
		private int txBytes;
		private DateTime connectTime;
		private SelectDeviceWindow selectDeviceWindow;
		private VSPortLib.VSPortAx virtualPort;
		/// <summary>
		/// Held in a field so MainWindow_Closing can close it and end the listener's wait.
		/// </summary>
		private NamedPipeServerStream pipeServer;
		private UdpClient publishClient;
		private UdpClient subscribeClient;
		/// <summary>
		/// UDP socket for the direct path and the peer-info queries; it is bound to an ephemeral
		/// port of the server's address family.
		/// </summary>
		private UdpClient p2pClient;
		/// <summary>
		/// Server address resolved in StartButton_Click. IPv4 is preferred, and IPv6 is used only
		/// when no IPv4 address exists.
		/// </summary>
		private IPEndPoint serverEndPoint;
		/// <summary>
		/// Set in DoConnect to either the device's LAN address or its NAT address; every direct
		/// datagram goes here.
		/// </summary>
		private IPEndPoint peerEndPoint;
		private bool rtsState;
		private bool dtrState;
		/// <summary>
		/// Set by the P2P keep-alive before it restarts the session. While set, Disconnect keeps
		/// the port and buttons, and StartButton_Click skips recreating the port.
		/// </summary>
		private bool reconnecting;
		/// <summary>
		/// Last payload sent or received, kept for the 5-second resend. resendCount limits how many
		/// resends happen until data arrives again.
		/// </summary>
		private byte[] lastSent;
		private byte[] lastReceived;
		private int resendCount;
		/// <summary>
		/// Set by DoP2PReceive when the peer answers a keep-alive; DoP2PKeepAlive clears it each
		/// time it sends.
		/// </summary>
		private bool keepAliveAcknowledged;

		private string appName = Strings.aE();
		private string appVersion = Strings.ae();
		/// <summary>
		/// Formatted from a random non-negative number once per window and sent as nid in publish
		/// and subscribe requests.
		/// </summary>
		private string nid = string.Format(Strings.aF(), Math.Abs(new Random().Next()));
		private DateTime lastSendTime = DateTime.UtcNow;
		private DateTime lastReceiveTime = DateTime.UtcNow;
		/// <summary>
		/// Milliseconds. Used as the UDP receive timeout for subscriptions and also sent as the
		/// subscription's to value, which the HTTP path parses back.
		/// </summary>
		private int subscribeTimeout = 60000;
		private string vbPasswordEncrypted = Strings.af();
		private string vbStickyRegCommand = Strings.aG();
		private string empServerDefault = Strings.ag();
		private int httpPort = 80;
		/// <summary>
		/// Default UDP port; the embedded config resource's ChannelPort line can replace it.
		/// </summary>
		private int empUDPPortDefault = 10089;
		private string empProductKeyDefault = Strings.aH();
		/// <summary>
		/// Raw chunks from OnDataReceived, kept in arrival order. Every access locks the list
		/// itself because the port event and the send worker run on different threads.
		/// </summary>
		private List<byte[]> serialBuffer = new List<byte[]>();
		private DateTime lastDsrOff = DateTime.MinValue;
		/// <summary>
		/// Time of the latest serial chunk. ReadSerialData holds data back until 50 ms have passed
		/// since then, so a burst goes out as one message.
		/// </summary>
		private DateTime lastSerialRead = DateTime.UtcNow;

		public MainWindow()
		{
			// Setup the user interface.
			this.InitializeComponent();

			bool resetVB = false;

			// Reads the argument array that the application stored in its properties under the key
			// from Strings.aD().
			string[] arguments = (string[])Application.Current.Properties[Strings.aD()];

			// Unknown arguments are ignored. aldebexip is acted on only when another argument
			// follows it.
			for (int i = 0; i < arguments.Length; i++)
			{
				var argument = arguments[i];
				if (argument.Equals("showconsole"))
				{
					debugMode = true;
				}

				else if (argument.Equals("autoconnect"))
				{
					autoConnect = true;
				}

				else if (argument.Equals("vb"))
				{
					resetVB = true;
				}

				else if (argument.Equals("aldebexip") && (i + 1 < arguments.Length))
				{
					// The pre-increment consumes the host value so the loop does not test it as an
					// argument; host values other than the two recognised ones are skipped.
					string server = arguments[++i];
					if (server.Equals("localhost", StringComparison.InvariantCultureIgnoreCase))
					{
						empServerDefault = "localhost";
					}
					else if (server.Equals("portal.example", StringComparison.InvariantCultureIgnoreCase))
					{
						empServerDefault = "portal.example";
					}
				}
			}

			RootGrid.Visibility = Visibility.Collapsed;

			// The compact border appears only with showconsole, which also enlarges the window to
			// 1000 by 500.
			CompactBorder.Visibility = debugMode ? Visibility.Visible : Visibility.Collapsed;

			if (debugMode)
			{
				this.Width = 1000;
				this.Height = 500;
			}

			requestHeaders = new Dictionary<string, string>();
			// Passed as extra headers on every HTTP request.
			requestHeaders.Add("VB_DATA_SEND_PRESSED", "VB_DATA_SEND_PRESSED");

			// Fills the text boxes from the registry before SetupUI runs, so config resource
			// values change the defaults used in code but not the boxes.
			LoadSettings();

			if (resetVB)
			{
				// Builds the key by inserting two Base64 fragments around the first 12 characters
				// of vbPasswordEncrypted and then lowering byte 5 by one.
				var numArray = Convert.FromBase64String(vbPasswordEncrypted.Substring(0, 12) + "MAAAAA==" + vbPasswordEncrypted.Substring(12) + "MQAAAA==");
				numArray[5]--;
				var encrypted = Convert.FromBase64String(vbStickyRegCommand);
				TransportHelper.DecryptInPlace(encrypted, numArray);
				var password = System.Text.Encoding.ASCII.GetString(encrypted).Trim();
				// In a 64-bit process the prefix is "uninstall 32 "; otherwise the slot stays
				// empty.
				var prepend = string.Format("uninstall {0} ", Environment.Is64BitProcess ? "32" : "");
				var removeProcess = new System.Diagnostics.Process();
				removeProcess.StartInfo.FileName = @"sccvhdlm.cmd";
				removeProcess.StartInfo.Arguments = prepend + "CPM-USB-0";
				removeProcess.Start();
				// Waiting for each script run ensures the reinstall starts only after the
				// uninstall has finished.
				removeProcess.WaitForExit();
				var addProcess = new System.Diagnostics.Process();
				addProcess.StartInfo.FileName = @"sccvhdlm.cmd";
				addProcess.StartInfo.Arguments = prepend + "CPM-USB-0 \"" + password + "\"";
				addProcess.Start();
				addProcess.WaitForExit();
				// Shutdown only requests exit; the constructor still carries on through SetupUI
				// and starts the pipe listener.
				Application.Current.Shutdown();
			}

			SetupUI();

			this.ConnectingPanel.Visibility = System.Windows.Visibility.Collapsed;
			this.ConnectingLabel.Visibility = System.Windows.Visibility.Collapsed;
			this.OnlinePanel.Visibility = System.Windows.Visibility.Collapsed;
			this.OfflineLabel.Visibility = System.Windows.Visibility.Collapsed;

			this.ActivityPanel.Visibility = System.Windows.Visibility.Collapsed;
			this.ActivityLabel.Visibility = System.Windows.Visibility.Collapsed;

			// The pipe listener runs on a background worker, so the blocking WaitForConnection
			// never holds the UI thread.
			try
			{
				var worker = new BackgroundWorker();
				worker.DoWork += ReceiveVBCommands;
				worker.RunWorkerAsync();
			}

			catch (Exception)
			{
			}
		}

		void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// The update check runs off the UI thread; CheckForUpdates closes the window through
			// the dispatcher if the helper asks for it.
			var worker = new BackgroundWorker();
			worker.DoWork += CheckForUpdates;
			worker.RunWorkerAsync();
		}

		void ReceiveVBCommands(object sender, DoWorkEventArgs e)
		{
			try
			{
				// A new server stream is created after each client leaves, so only one client is
				// served at a time and later clients can still connect.
				while (true)
				{
					pipeServer = new NamedPipeServerStream(Strings.ao(), PipeDirection.InOut);
					pipeServer.WaitForConnection();

					try
					{
						var sr = new StreamReader(pipeServer);

						string line;
						while ((line = sr.ReadLine()) != null)
						{
							// Each line holds ';'-separated items. A key:value item whose key
							// matches Strings.aP() sets the device id, and one matching
							// Strings.ap() sets the port name. An item equal to Strings.aQ()
							// requests connect, and one equal to Strings.aq() requests disconnect.
							string[] items = line.Split(new char[] { ';' });

							bool connect = false;
							bool disconnect = false;
							string portName = null;
							string deviceId = null;
							foreach (string item in items)
							{
								// Items are lower-cased before matching, so values are lower-cased
								// too; the port name is upper-cased again, but the device id stays
								// lower-case.
								string opt = item.ToLower().Trim();
								string[] args = opt.Split(new char[] { ':' });
								if (args.Length == 2)
								{
									if (args[0].Equals(Strings.aP()))
									{
										deviceId = args[1];
									}

									if (args[0].Equals(Strings.ap()))
									{
										portName = args[1].ToUpper();
									}
								}

								if (opt.Equals(Strings.aQ()))
								{
									connect = true;
								}

								if (opt.Equals(Strings.aq()))
								{
									disconnect = true;
								}
							}

							if (portName != null)
							{
								// The text boxes belong to the UI thread, so each change is
								// marshalled through Dispatcher.Invoke and this worker waits for
								// it to finish.
								this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Windows.Threading.DispatcherOperationCallback(delegate
								{
									HostTextBox.Text = portName;
									return null;
								}), new object[] { portName });
							}

							if (deviceId != null)
							{
								this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Windows.Threading.DispatcherOperationCallback(delegate
								{
									DeviceIdTextBox.Text = deviceId;
									return null;
								}), new object[] { deviceId });
							}

							if (connect)
							{
								// When one line asks for both, connect wins and the disconnect is
								// dropped.
								disconnect = false;

								this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Windows.Threading.DispatcherOperationCallback(delegate
								{
									// The simulated click runs only while the button is enabled,
									// so a repeated connect during a session has no effect.
									if (StartButton.IsEnabled)
									{
										StartButton_Click(null, null);
									}
									return null;
								}), new object[] { });
							}

							if (disconnect)
							{
								this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Windows.Threading.DispatcherOperationCallback(delegate
								{
									if (DisconnectButton.IsEnabled)
									{
										DisconnectButton_Click(null, null);
									}
									return null;
								}), new object[] { });
							}
						}
					}

					catch (Exception)
					{
					}

					try
					{
						// Closing the stream after the client leaves frees the pipe name for the
						// next iteration; errors are swallowed so the loop keeps listening.
						pipeServer.Close();
						pipeServer = null;
					}

					catch (Exception)
					{
					}
				}
			}

			catch (Exception)
			{
			}
		}

		void SetupUI()
		{
			// Loads the title logo from an embedded resource; a missing resource or an image error
			// leaves the default.
			using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Strings.aR()))
			{
				if (resourceStream != null)
				{
					try
					{
						var logoDownload = new BitmapImage();
						logoDownload.BeginInit();
						logoDownload.StreamSource = resourceStream;
						logoDownload.EndInit();
						TitleImage.Source = logoDownload;
						TitleImage.Height = 45;
					}

					catch (Exception)
					{
					}
				}
			}

			using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Strings.ar()))
			{
				if (resourceStream != null)
				{
					try
					{
						this.Icon = BitmapFrame.Create(resourceStream);
					}

					catch (Exception)
					{
					}
				}
			}


			// Reads key=value lines from an embedded config resource. Only lines that split into
			// exactly two parts count, so a line with a second '=' is ignored.
			using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Strings.aS()))
			{
				if (resourceStream != null)
				{
					using (var reader = new StreamReader(resourceStream))
					{
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							var parts = line.Split(new char[] { '=' });
							if (parts.Length == 2)
							{
								if (parts[0].Equals("ChannelHost"))
								{
									empServerDefault = parts[1];
								}

								else if (parts[0].Equals(Strings.aT()))
								{
									// int.Parse requires a numeric value here; this port is used
									// for HTTP, including the update check and the device browser.
									httpPort = int.Parse(parts[1]);
								}

								else if (parts[0].Equals("ChannelPort"))
								{
									empUDPPortDefault = int.Parse(parts[1]);
								}

								else if (parts[0].Equals("ID"))
								{
									empProductKeyDefault = parts[1];
								}

								else if (parts[0].Equals("Title"))
								{
									// Goes through the AppName setter so bound controls are
									// notified.
									AppName = parts[1];
								}
							}
						}

						return;
					}
				}
			}
		}

		public string AppName
		{
			get { return appName; }
			set
			{
				appName = value;
				// Raises PropertyChanged with the name from Strings.aV() so bindings on this
				// property refresh.
				OnPropertyChanged(Strings.aV());
			}
		}

		public string AppVersion
		{
			get { return appVersion; }
			set
			{
				appVersion = value;
				OnPropertyChanged(Strings.av());
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			// Copying the handler to a local first means a concurrent unsubscribe cannot null it
			// between the check and the call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		/// <summary>
		/// Raised by the virtual port when the application using it changes RTS. When
		/// SecureCheckBox is ticked, RTS is echoed back as CTS on the same port; otherwise it is
		/// only logged.
		/// </summary>
		private void OnRtsChanged(bool state)
		{
			bool secure = false;
			// The checkbox is read on the UI thread because this event arrives on another thread.
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				secure = SecureCheckBox.IsChecked == true;
				return null;
			}), new object[] { });

			string logPrefix = Strings.aW();
			rtsState = state;
			if (secure)
			{
				virtualPort.SetCTS(rtsState);
				Log(logPrefix + Strings.aw() + (rtsState ? Strings.ax() : Strings.aX()) + Strings.aY());
				return;
			}

			Log(logPrefix + Strings.aw() + (rtsState ? Strings.ax() : Strings.aX()) + Strings.ay());
		}

		/// <summary>
		/// Mirrors DTR to DSR when the tunnel or direct mode is ticked. If DTR goes off at 0.2 s
		/// and back on at 0.9 s, the 0.7 s gap is under one second, so pendingBreak is set and the
		/// send worker transmits one zero byte.
		/// </summary>
		private void OnDtrChanged(bool state)
		{
			bool tunnel = false;
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				tunnel = TunnelCheckBox.IsChecked == true || DirectCheckBox.IsChecked == true;
				return null;
			}), new object[] { });

			string logPrefix = Strings.aW();
			dtrState = state;
			if (tunnel)
			{
				virtualPort.SetDSR(dtrState);
				Log(logPrefix + Strings.aZ() + (dtrState ? Strings.ax() : Strings.aX()) + Strings.az());
				if (dtrState)
				{
					if ((DateTime.Now - lastDsrOff).TotalSeconds < 1)
					{
						pendingBreak = new byte[1];
						Log(logPrefix + Strings.BA());
					}
				}
				else
				{
					// Only the off edge records the time, so the break check measures the length
					// of the last off period.
					lastDsrOff = DateTime.Now;
				}
			}
		}

		private void OnDataReceived(int count)
		{
			// Updating the timestamp before queuing the chunk makes ReadSerialData hold off while
			// data is still arriving.
			lastSerialRead = DateTime.UtcNow;
			// Reads exactly the count reported by the event and appends it as one chunk.
			byte[] data = virtualPort.ReadArray(count) as byte[];
			lock (serialBuffer)
			{
				serialBuffer.Add(data);
			}
		}

		/// <summary>
		/// On the UI thread it appends a timestamped line and trims the log. Calls from other
		/// threads are re-run on the UI thread with a blocking Invoke, so the calling worker waits.
		/// </summary>
		private void Log(string message)
		{
			if (Thread.CurrentThread == this.Dispatcher.Thread)
			{
				LogTextBox.AppendText(DateTime.Now.ToString(Strings.Ba()) + Strings.BB() + message);

				// The cap is 51200 characters, doubled to 102400 while the user has text selected.
				int maxLength = 51200;
				if (LogTextBox.SelectionLength > 0)
				{
					maxLength *= 2;
				}

				if (LogTextBox.Text.Length > maxLength)
				{
					// Trims down to four fifths of the cap: at 51300 characters it removes 51300 -
					// 40960 = 10340, leaving the newest 40960.
					int removeCount = LogTextBox.Text.Length - maxLength / 5 * 4;
					string text = LogTextBox.Text.Remove(0, removeCount);
					LogTextBox.Clear();
					LogTextBox.AppendText(text);
				}

				// Auto-scrolling is skipped while text is selected so the user's view is not
				// moved.
				if (LogTextBox.SelectionLength == 0)
				{
					LogTextBox.ScrollToEnd();
				}
			}
			else
			{
				this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
				{
					Log(message);
					return null;
				}), new object[] { message });
			}
		}

		/// <summary>
		/// Reads the port's current RTS and DTR into the state fields; it returns false if the port
		/// throws, which StartButton_Click treats as a failed start.
		/// </summary>
		private bool ReadPortState()
		{
			string logPrefix = Strings.Bf();
			bool success = false;
			try
			{
				rtsState = virtualPort.Rts;
				dtrState = virtualPort.Dtr;
				success = true;
			}
			catch (Exception)
			{
			}

			Log(logPrefix + (success ? Strings.BF() : Strings.Be()));
			return success;
		}

		/// <summary>
		/// Creates the port object and wires its three events only once; later calls reuse that
		/// object and only call Create again with the name in HostTextBox. Any exception returns
		/// false.
		/// </summary>
		private bool CreateVirtualPort()
		{
			bool success = false;
			try
			{
				if (virtualPort == null)
				{
					virtualPort = new VSPortLib.VSPortAx();
					virtualPort.OnRTS += OnRtsChanged;
					virtualPort.OnDTR += OnDtrChanged;
					virtualPort.OnRxChar += OnDataReceived;
				}

				success = virtualPort.Create(HostTextBox.Text);
			}
			catch (Exception)
			{
			}

			return success;
		}

		/// <summary>
		/// Called by the button, by the pipe listener and by the P2P keep-alive for a reconnect. It
		/// locks the inputs, prepares the port and server endpoint, and starts DoConnect. On any
		/// failure it logs, deletes the port and unlocks the inputs.
		/// </summary>
		void StartButton_Click(object sender, RoutedEventArgs e)
		{
			StartButton.IsEnabled = false;
			HostTextBox.IsEnabled = false;
			ServerComboBox.IsEnabled = false;
			DeviceIdTextBox.IsEnabled = false;
			BrowseButton.IsEnabled = false;
			StatusText.Text = Strings.BG();

			bool success = false;
			string logPrefix = Strings.Bg();

			// Counters, resend state and panels are reset only on a fresh start, so a reconnect
			// continues the same totals.
			if (!reconnecting)
			{
				txLed = 0;
				rxLed = 0;
				rxBytes = 0;
				txBytes = 0;
				RxCountLabel.Text = Strings.u();
				TxCountLabel.Text = Strings.u();
				lastSent = null;
				lastReceived = null;
				ConnectingPanel.Visibility = Visibility.Collapsed;
				ConnectingLabel.Visibility = Visibility.Collapsed;
				OnlinePanel.Visibility = Visibility.Collapsed;
				OfflineLabel.Visibility = Visibility.Collapsed;
				LogoImage.Visibility = Visibility.Collapsed;
				ActivityPanel.Visibility = Visibility.Collapsed;
				ActivityLabel.Visibility = Visibility.Collapsed;
			}

			connectTime = DateTime.Now;

			try
			{
				if (reconnecting)
				{
					// A reconnect keeps the existing virtual port and clears the flag so the next
					// stop or start behaves normally.
					success = true;
					reconnecting = false;
				}
				else
				{
					// Deleting first lets a reused port object be created again, possibly under a
					// new name.
					DeletePort();
					success = CreateVirtualPort();
					if (success)
					{
						success = ReadPortState();
					}

					ConnectingPanel.Visibility = success ? Visibility.Visible : Visibility.Collapsed;
					ConnectingLabel.Visibility = !success ? Visibility.Visible : Visibility.Collapsed;
				}

				if (success)
				{
					// An empty device id ends the start here and shows the offline label.
					success = DeviceIdTextBox.Text.Length > 0;
				}

				if (success)
				{
					success = false;
					// The server comes from the command line or the config resource;
					// ServerComboBox text is used only as the device name in keep-alives.
					serverHost = empServerDefault;
					gid = DeviceIdTextBox.Text;

					if (!useHttp)
					{
						// Both UDP clients are connected to the server's host and port; publishes
						// use publishClient and subscriptions use subscribeClient.
						publishClient = new UdpClient(serverHost, empUDPPortDefault);
						subscribeClient = new UdpClient(serverHost, empUDPPortDefault);
					}

					IPEndPoint ipv6EndPoint = null;
					// The first IPv4 address wins and ends the search. An IPv6 address listed
					// before it is remembered but dropped below, so IPv6 is used only when no IPv4
					// address exists.
					foreach (IPAddress address in Dns.GetHostEntry(serverHost).AddressList)
					{
						if (address.AddressFamily == AddressFamily.InterNetwork)
						{
							serverEndPoint = new IPEndPoint(address, empUDPPortDefault);
							break;
						}

						if (address.AddressFamily == AddressFamily.InterNetworkV6)
						{
							ipv6EndPoint = new IPEndPoint(address, empUDPPortDefault);
						}
					}

					if (serverEndPoint != null)
					{
						ipv6EndPoint = null;
					}
					else
					{
						serverEndPoint = ipv6EndPoint;
					}

					if (serverEndPoint != null)
					{
						if (ipv6EndPoint != null)
						{
							// With IPv6 only, autoConnect is set, which makes DoConnect skip every
							// direct-path step and go straight to relay mode.
							Log(logPrefix + Strings.BH());
							autoConnect = true;
							p2pClient = new UdpClient(new IPEndPoint(IPAddress.IPv6Any, 0));
						}
						else
						{
							p2pClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
						}

						// Set before the workers start so their loops do not exit immediately.
						running = true;

						var worker = new BackgroundWorker();
						worker.DoWork += DoConnect;
						worker.RunWorkerAsync();

						SendTextButton.IsEnabled = true;
						DisconnectButton.IsEnabled = true;
						SendPingButton.IsEnabled = true;
						SendRawButton.IsEnabled = true;
						SendQueuedTextButton.IsEnabled = true;
						SendQueuedRawButton.IsEnabled = true;
						success = true;
					}
				}
				else
				{
					OnlinePanel.Visibility = Visibility.Collapsed;
					OfflineLabel.Visibility = Visibility.Visible;
				}
			}
			catch (Exception)
			{
			}

			if (success)
			{
				Log(logPrefix + Strings.Bh());
				return;
			}

			// The failure path also covers exceptions such as a DNS lookup error, which the catch
			// above swallows.
			Log(logPrefix + Strings.Be());
			DeletePort();
			StartButton.IsEnabled = true;
			HostTextBox.IsEnabled = true;
			ServerComboBox.IsEnabled = true;
			DeviceIdTextBox.IsEnabled = true;
			BrowseButton.IsEnabled = true;
			StatusText.Text = Strings.aC();
		}

		void SendTextButton_Click(object sender, RoutedEventArgs e)
		{
			// Only sets the field; the active send worker transmits it on its next pass with no
			// serial data.
			pendingText = Strings.BI();
		}

		private bool ConfirmDisconnect()
		{
			// Always returns true, so a disconnect or window close is never held back.
			return true;
		}

		void DisconnectButton_Click(object sender, RoutedEventArgs e)
		{
			if (ConfirmDisconnect())
			{
				Disconnect();
			}
		}

		/// <summary>
		/// Stops the session workers through running and closes the UDP clients. During a reconnect
		/// it leaves the buttons enabled and the virtual port in place for the next start.
		/// </summary>
		private void Disconnect()
		{
			if (!reconnecting)
			{
				SendTextButton.IsEnabled = false;
				DisconnectButton.IsEnabled = false;
				SendPingButton.IsEnabled = false;
				SendRawButton.IsEnabled = false;
				SendQueuedTextButton.IsEnabled = false;
				SendQueuedRawButton.IsEnabled = false;
			}

			running = false;

			if (publishClient != null)
			{
				try
				{
					publishClient.Close();
				}
				catch (Exception)
				{
				}
				publishClient = null;
			}

			if (subscribeClient != null)
			{
				try
				{
					subscribeClient.Close();
				}
				catch (Exception)
				{
				}
				subscribeClient = null;
			}

			if (p2pClient != null)
			{
				try
				{
					p2pClient.Close();
				}
				catch (Exception)
				{
				}
				p2pClient = null;
			}

			if (!reconnecting)
			{
				DeletePort();
			}
		}

		/// <summary>
		/// Connecting a datagram socket sends nothing; it only makes the system choose the local
		/// address that would route to the target. If that fails, the first IPv4 address of the
		/// host name is used. Returns null when neither yields an address.
		/// </summary>
		public static string getLocalIPAddress()
		{
			string localIP = null;
			try
			{
				using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
				{
					socket.Connect(Strings.BJ(), 65530);
					localIP = (socket.LocalEndPoint as IPEndPoint).Address.ToString();
				}
			}
			catch (Exception)
			{
			}

			if (localIP == null)
			{
				foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
				{
					if (address.AddressFamily == AddressFamily.InterNetwork)
					{
						localIP = address.ToString();
						break;
					}
				}
			}

			return localIP;
		}

		private bool IsSameSubnet(string address1, string address2)
		{
			byte[] bytes1 = IPAddress.Parse(address1).GetAddressBytes();
			byte[] bytes2 = IPAddress.Parse(address2).GetAddressBytes();
			return bytes1[0] == bytes2[0] && bytes1[1] == bytes2[1] && bytes1[2] == bytes2[2];
		}

		/// <summary>
		/// Runs the connection setup as chained stages, each gated on canProceed. It checks the
		/// device's status, publishes a p2p command, polls for peer addresses, publishes this
		/// side's address, then tries a direct handshake. Any failed stage leaves canProceed false,
		/// and the session then starts relay workers instead of direct ones.
		/// </summary>
		void DoConnect(object sender, DoWorkEventArgs e)
		{
			string logPrefix = Strings.Bj();
			// With autoConnect every direct-path stage is skipped and the session goes straight to
			// relay.
			bool canProceed = !autoConnect;

			if (canProceed)
			{
				canProceed = false;
				Log(logPrefix + Strings.BK());
				var request = new P2PRequest() { gid = gid };
				string uri = Strings.Bk();
				if (!useHttp)
				{
					// Over UDP there is no URL, so the target path travels inside the JSON body as
					// uri.
					request.uri = uri;
				}

				string json = JsonSerializer.SerializeToString(request);
				byte[] data = Encoding.UTF8.GetBytes(json);
				byte[] response = null;
				if (useHttp)
				{
					response = TransportHelper.SendRequestBytes(Strings.X(), Strings.BL() + serverHost + uri, data, 3000, requestHeaders, null, null);
				}
				else
				{
					response = TransportHelper.SendUdpAndReceive(publishClient, data, 3000);
				}

				if (response != null)
				{
					PublishResponse publishResponse;
					if ((publishResponse = JsonSerializer.DeserializeFromString<PublishResponse>(Encoding.UTF8.GetString(response))) != null)
					{
						// A reply counts as success only when it parsed and carries no e value.
						canProceed = publishResponse.e == null;
					}
				}
			}

			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				// The online panel reflects only the first stage; a missing or failed reply there
				// shows the offline label.
				OnlinePanel.Visibility = canProceed ? Visibility.Visible : Visibility.Collapsed;
				OfflineLabel.Visibility = !canProceed ? Visibility.Visible : Visibility.Collapsed;
				return null;
			}), new object[] { });

			if (canProceed)
			{
				canProceed = false;
				Log(logPrefix + Strings.Bl());
				string p2pCommand = Strings.BM();
				var request = new CommandPublishRequest() { gid = gid, ch = Strings.Bm(), nid = nid, d = new CommandChannelData() { p2p = p2pCommand } };
				string uri = Strings.BN();
				if (!useHttp)
				{
					request.uri = uri;
				}

				string json = JsonSerializer.SerializeToString(request);
				byte[] data = Encoding.UTF8.GetBytes(json);
				byte[] response = null;
				if (useHttp)
				{
					response = TransportHelper.SendRequestBytes(Strings.X(), Strings.BL() + serverHost + uri, data, 3000, requestHeaders, null, null);
				}
				else
				{
					response = TransportHelper.SendUdpAndReceive(publishClient, data, 3000);
				}

				if (response != null)
				{
					PublishResponse publishResponse;
					if ((publishResponse = JsonSerializer.DeserializeFromString<PublishResponse>(Encoding.UTF8.GetString(response))) != null)
					{
						canProceed = publishResponse.e == null;
					}
				}
			}

			bool isOnline = false;
			string natIP = null;
			int natPort = 0;
			string deviceLocalIP = null;
			int deviceLocalPort = 0;
			string myIP = null;
			int myPort = 0;

			if (canProceed)
			{
				canProceed = false;
				// Polls up to 15 times. A reply with e set, or no reply at all, stops the loop at
				// once; a reply lacking addresses waits one second and asks again. The worst case
				// is about 15 × (3 + 1) = 60 seconds.
				for (int attempt = 0; attempt < 15; attempt++)
				{
					var request = new P2PRequest() { gid = gid };
					string uri = Strings.Bn();
					Log(logPrefix + Strings.BO());
					if (!useHttp)
					{
						request.uri = uri;
					}

					string json = JsonSerializer.SerializeToString(request);
					byte[] data = Encoding.UTF8.GetBytes(json);
					byte[] response = null;
					if (useHttp)
					{
						response = TransportHelper.SendRequestBytes(Strings.X(), Strings.BL() + serverHost + uri, data, 3000, requestHeaders, null, null);
					}
					else
					{
						response = TransportHelper.SendUdpAndReceive(p2pClient, serverEndPoint, data, 3000);
					}

					P2PAldebexResponse p2pResponse = null;
					if (response != null)
					{
						if ((p2pResponse = JsonSerializer.DeserializeFromString<P2PAldebexResponse>(Encoding.UTF8.GetString(response))) != null)
						{
							json = JsonSerializer.SerializeToString(p2pResponse);
							Log(logPrefix + Strings.Bo() + json + Strings.ay());
							canProceed = p2pResponse.e == null;
						}
					}

					if (!canProceed)
					{
						break;
					}

					int onlineValue;
					// Online means the isOnline string parses to exactly 1.
					isOnline = p2pResponse.isOnline != null && int.TryParse(p2pResponse.isOnline, out onlineValue) && onlineValue == 1;
					natIP = p2pResponse.deviceNatIP;
					natPort = 0;
					if (p2pResponse.deviceNatPort != null)
					{
						// An unparseable port leaves 0, which fails the completeness check below.
						int.TryParse(p2pResponse.deviceNatPort, out natPort);
					}

					deviceLocalIP = p2pResponse.deviceLocalIP;
					deviceLocalPort = 0;
					if (p2pResponse.deviceLocalPort != null)
					{
						int.TryParse(p2pResponse.deviceLocalPort, out deviceLocalPort);
					}

					myIP = p2pResponse.myIP;
					myPort = 0;
					if (p2pResponse.myPort != null)
					{
						int.TryParse(p2pResponse.myPort, out myPort);
					}

					// All seven values must be present and non-zero before the direct path is
					// tried.
					canProceed = isOnline && natIP != null && natPort != 0 && deviceLocalIP != null && deviceLocalPort != 0 && myIP != null && myPort != 0;
					if (canProceed)
					{
						break;
					}

					Thread.Sleep(1000);
				}
			}

			if (canProceed)
			{
				Log(logPrefix + Strings.BP());
				canProceed = false;
				string myAddress = Strings.Bp();
				var request = new CommandPublishRequest() { gid = gid, uri = Strings.BN(), ch = Strings.Bm(), nid = nid, d = new CommandChannelData() { p2p = myAddress } };
				string json = JsonSerializer.SerializeToString(request);
				byte[] data = Encoding.UTF8.GetBytes(json);
				TransportHelper.SendUdpAndReceive(p2pClient, peerEndPoint, data, 0);

				string peerAddress;
				bool sameNetwork = false;
				string localIP = null;
				// The same network is assumed only when the device's public address equals this
				// side's and the local addresses share their first three bytes. Then the device's
				// LAN address and this socket's local port are used. Otherwise the NAT address and
				// the server-reported public address and port are used.
				if (natIP.Equals(myIP))
				{
					localIP = getLocalIPAddress();
					sameNetwork = localIP != null && IsSameSubnet(localIP, deviceLocalIP);
				}

				if (sameNetwork)
				{
					peerEndPoint = new IPEndPoint(IPAddress.Parse(deviceLocalIP), deviceLocalPort);
					myAddress = string.Format(Strings.BQ(), localIP, ((IPEndPoint)p2pClient.Client.LocalEndPoint).Port);
					peerAddress = string.Format(Strings.Bq(), deviceLocalIP, deviceLocalPort);
				}
				else
				{
					peerEndPoint = new IPEndPoint(IPAddress.Parse(natIP), natPort);
					myAddress = string.Format(Strings.BQ(), myIP, myPort);
					peerAddress = string.Format(Strings.Bq(), natIP, natPort);
				}

				Log(logPrefix + Strings.BR() + myAddress + Strings.Br() + peerAddress + Strings.BS());

				request = new CommandPublishRequest() { gid = gid, ch = Strings.Bm(), nid = nid, d = new CommandChannelData() { p2p = myAddress } };
				string uri = Strings.BN();
				if (!useHttp)
				{
					request.uri = uri;
				}

				json = JsonSerializer.SerializeToString(request);
				data = Encoding.UTF8.GetBytes(json);
				byte[] response = null;
				if (useHttp)
				{
					response = TransportHelper.SendRequestBytes(Strings.X(), Strings.BL() + serverHost + uri, data, 3000, requestHeaders, null, null);
				}
				else
				{
					// This publish waits up to 5 seconds instead of the 3 used by the earlier
					// stages.
					response = TransportHelper.SendUdpAndReceive(publishClient, data, 5000);
				}

				if (response != null)
				{
					PublishResponse publishResponse;
					if ((publishResponse = JsonSerializer.DeserializeFromString<PublishResponse>(Encoding.UTF8.GetString(response))) != null)
					{
						canProceed = publishResponse.e == null;
					}
				}
			}

			if (canProceed)
			{
				canProceed = false;
				// Makes up to 5 handshakes over the direct socket, each waiting 5 seconds. A reply
				// on channel Strings.BU() whose p2p starts with Strings.Bs() completes it. One
				// starting with Strings.Bu() lowers attempt so that try is not counted: from
				// attempt 2 the decrement and the loop's increment leave it at 2 again.
				for (int attempt = 0; attempt < 5; attempt++)
				{
					string handshake = Strings.Bs();
					var request = new CommandPublishRequest() { gid = gid, ch = Strings.Bm(), nid = nid, d = new CommandChannelData() { p2p = handshake } };
					string uri = Strings.BN();
					if (!useHttp)
					{
						request.uri = uri;
					}

					string json = JsonSerializer.SerializeToString(request);
					byte[] data = Encoding.UTF8.GetBytes(json);
					Log(logPrefix + Strings.BT());
					byte[] response = TransportHelper.SendUdpAndReceive(p2pClient, peerEndPoint, data, 5000);
					if (response != null)
					{
						P2PResponse p2pResponse;
						if ((p2pResponse = JsonSerializer.DeserializeFromString<P2PResponse>(Encoding.UTF8.GetString(response))) != null)
						{
							json = JsonSerializer.SerializeToString(p2pResponse);
							Log(logPrefix + Strings.Bt() + json + Strings.ay());
							if (Strings.BU().Equals(p2pResponse.ch) && p2pResponse.d != null && p2pResponse.d.p2p != null)
							{
								if (p2pResponse.d.p2p.StartsWith(Strings.Bs()))
								{
									canProceed = true;
								}
								else if (p2pResponse.d.p2p.StartsWith(Strings.Bu()))
								{
									attempt--;
								}
							}
						}
					}

					if (canProceed)
					{
						break;
					}
				}
			}

			if (canProceed)
			{
				this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
				{
					StatusText.Text = Strings.bZ();
					return null;
				}), new object[] { });

				// Direct mode uses the P2P keep-alive, send and receive workers; all of them talk
				// only to peerEndPoint.
				var keepAliveWorker = new BackgroundWorker();
				keepAliveWorker.DoWork += DoP2PKeepAlive;
				keepAliveWorker.RunWorkerAsync();

				var sendWorker = new BackgroundWorker();
				sendWorker.DoWork += DoP2PSend;
				sendWorker.RunWorkerAsync();

				var receiveWorker = new BackgroundWorker();
				receiveWorker.DoWork += DoP2PReceive;
				receiveWorker.RunWorkerAsync();
			}
			else
			{
				this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
				{
					StatusText.Text = Strings.bz();
					return null;
				}), new object[] { });

				// Relay mode keeps all traffic on the server's publish and subscribe channels.
				var keepAliveWorker = new BackgroundWorker();
				keepAliveWorker.DoWork += DoRelayKeepAlive;
				keepAliveWorker.RunWorkerAsync();

				var sendWorker = new BackgroundWorker();
				sendWorker.DoWork += DoRelaySend;
				sendWorker.RunWorkerAsync();

				var receiveWorker = new BackgroundWorker();
				receiveWorker.DoWork += DoRelayReceive;
				receiveWorker.RunWorkerAsync();
			}

			// The indicator worker runs in both modes and stops when running is cleared.
			var indicatorWorker = new BackgroundWorker();
			indicatorWorker.DoWork += DoUpdateIndicators;
			indicatorWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Polls every 100 ms. A change in a byte counter updates its label and sets the LED
		/// countdown to 1, and each tick lowers the countdown by one. So txBytes changing lights
		/// the LED green (0,255,0) on that tick, and it returns to (240,255,240) on the next tick
		/// unless more bytes arrive.
		/// </summary>
		void DoUpdateIndicators(object sender, DoWorkEventArgs e)
		{
			int txLedState = 0;
			int rxLedState = 0;
			int shownRxBytes = 0;
			int shownTxBytes = 0;

			while (running)
			{
				try
				{
					if (rxBytes != shownRxBytes)
					{
						shownRxBytes = rxBytes;
						rxLed = 1;
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
						{
							RxCountLabel.Text = string.Format(Strings.aF(), shownRxBytes);
							return null;
						}), new object[] { });
					}

					if (txBytes != shownTxBytes)
					{
						shownTxBytes = txBytes;
						txLed = 1;
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
						{
							TxCountLabel.Text = string.Format(Strings.aF(), shownTxBytes);
							return null;
						}), new object[] { });
					}

					// Math.Min treats every positive countdown as lit, so the brush changes only
					// on the edge between lit and unlit.
					if (Math.Min(txLed, 1) != Math.Min(txLedState, 1))
					{
						txLedState = txLed;
						byte ledValue = (byte)(txLedState == 0 ? 240 : 0);
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
						{
							LeftLedBorder.Background = new SolidColorBrush(Color.FromRgb(ledValue, 255, ledValue));
							return null;
						}), new object[] { });
					}

					if (Math.Min(rxLed, 1) != Math.Min(rxLedState, 1))
					{
						rxLedState = rxLed;
						byte ledValue = (byte)(rxLedState == 0 ? 240 : 0);
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
						{
							RightLedBorder.Background = new SolidColorBrush(Color.FromRgb(255, ledValue, ledValue));
							return null;
						}), new object[] { });
					}

					txLed = Math.Max(txLed - 1, 0);
					rxLed = Math.Max(rxLed - 1, 0);
				}
				catch (Exception)
				{
				}

				Thread.Sleep(100);
			}

			// When the session ends, both LEDs are set to their unlit colours.
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				byte off = 240;
				LeftLedBorder.Background = new SolidColorBrush(Color.FromRgb(off, 255, off));
				RightLedBorder.Background = new SolidColorBrush(Color.FromRgb(255, off, off));
				return null;
			}), new object[] { });
		}

		private void ShowActivity()
		{
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				ActivityPanel.Visibility = Visibility.Visible;
				ActivityLabel.Visibility = Visibility.Collapsed;
				return null;
			}), new object[] { });
		}

		/// <summary>
		/// Publishes a keep-alive through the server every 45 seconds; replies are ignored.
		/// lastKeepAlive starts one interval back, so the first one goes out at once. It then
		/// advances by exactly the interval, keeping a fixed schedule: start at t0, send at t0,
		/// next due at t0 + 45 s.
		/// </summary>
		void DoRelayKeepAlive(object sender, DoWorkEventArgs e)
		{
			string logPrefix = Strings.BV();
			int interval = 45000;
			DateTime lastKeepAlive = DateTime.Now.AddMilliseconds(-interval);

			string deviceName = null;
			bool direct = false;
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				// The keep-alive text includes the device name from ServerComboBox and, in direct
				// mode, an extra suffix; both are read on the UI thread.
				deviceName = ServerComboBox.Text;
				direct = DirectCheckBox.IsChecked == true;
				return null;
			}), new object[] { });

			string keepAlive = string.Format(Strings.Bv(), interval, deviceName);
			if (direct)
			{
				keepAlive += Strings.BW();
			}

			while (running)
			{
				if ((DateTime.Now - lastKeepAlive).TotalMilliseconds >= interval)
				{
					lastKeepAlive = lastKeepAlive.AddMilliseconds(interval);
					Log(logPrefix + string.Format(Strings.Bw(), interval) + Strings.ay());

					var request = new CommandPublishRequest() { gid = gid, ch = Strings.Bm(), nid = nid, d = new CommandChannelData() { rxe = keepAlive } };
					if (!useHttp)
					{
						request.uri = Strings.BN();
					}

					string json = JsonSerializer.SerializeToString(request);
					byte[] data = Encoding.UTF8.GetBytes(json);
					if (useHttp)
					{
						TransportHelper.SendRequestBytes(Strings.X(), Strings.BL() + serverHost + Strings.BN(), data, 10000, requestHeaders, null, null);
					}
					else
					{
						TransportHelper.SendUdpAndReceive(publishClient, data, 10000);
					}

					ShowActivity();
				}

				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Sends a keep-alive to the peer every 15 seconds and tolerates one missed
		/// acknowledgement. Suppose the one sent at t0 is never answered: at t15 a single retry
		/// goes out and allowRetry is cleared. If that is not answered either, at t30 the session
		/// restarts. An acknowledgement in between resets allowRetry.
		/// </summary>
		void DoP2PKeepAlive(object sender, DoWorkEventArgs e)
		{
			string logPrefix = Strings.BX();
			int interval = 15000;
			DateTime lastKeepAlive = DateTime.Now.AddMilliseconds(-interval);
			bool allowRetry = true;
			keepAliveAcknowledged = true;

			string deviceName = null;
			bool direct = false;
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				deviceName = ServerComboBox.Text;
				direct = DirectCheckBox.IsChecked == true;
				return null;
			}), new object[] { });

			string keepAlive = string.Format(Strings.Bv(), interval, deviceName);
			if (direct)
			{
				keepAlive += Strings.Bx();
			}

			while (running)
			{
				if ((DateTime.Now - lastKeepAlive).TotalMilliseconds >= interval)
				{
					bool send = keepAliveAcknowledged;
					if (!keepAliveAcknowledged && allowRetry)
					{
						send = true;
						allowRetry = false;
					}

					if (send)
					{
						if (keepAliveAcknowledged)
						{
							allowRetry = true;
						}

						keepAliveAcknowledged = false;
						lastKeepAlive = lastKeepAlive.AddMilliseconds(interval);
						Log(logPrefix + string.Format(Strings.Bw(), interval) + Strings.ay());

						string json = JsonSerializer.SerializeToString(new CommandPublishRequest() { ch = Strings.Bm(), d = new CommandChannelData() { rxe = keepAlive } });
						byte[] data = Encoding.UTF8.GetBytes(json);
						// A timeout of 0 means no reply is waited for; DoP2PReceive reports the
						// acknowledgement.
						TransportHelper.SendUdpAndReceive(p2pClient, peerEndPoint, data, 0);

						ShowActivity();
					}
					else
					{
						// The restart runs on the UI thread. Disconnect with reconnecting set
						// keeps the port and buttons, and StartButton_Click then sees the flag and
						// skips recreating the port. The one-second sleep blocks the UI for that
						// time.
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
						{
							reconnecting = true;
							Disconnect();
							Thread.Sleep(1000);
							reconnecting = true;
							StartButton_Click(null, null);
							return null;
						}), new object[] { });
						// This worker ends here because the new session starts its own keep-alive
						// worker.
						return;
					}
				}

				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Moves queued chunks into buffer, up to its length, but only once 50 ms have passed since
		/// the last serial arrival; otherwise it returns 0. A chunk that does not fit is split, and
		/// its remainder goes back to the front of the queue. With a 600-byte buffer and chunks of
		/// 400 and 300, it copies 400, then 200, and requeues 100.
		/// </summary>
		private int ReadSerialData(byte[] buffer, DateTime now)
		{
			int length = 0;
			int read = 1;
			// The loop stops after a pass that copies nothing or once the buffer is full; every
			// pass sleeps 10 ms.
			while (read > 0 && length < buffer.Length)
			{
				read = 0;
				try
				{
					lock (serialBuffer)
					{
						if (serialBuffer.Count > 0)
						{
							// now is fixed when the call starts, so a chunk that arrives during
							// the call makes the difference negative and halts further copying.
							if ((now - lastSerialRead).TotalMilliseconds >= 50)
							{
								byte[] chunk = serialBuffer[0];
								int count = Math.Min(buffer.Length - length, chunk.Length);
								if (count > 0)
								{
									Array.Copy(chunk, 0, buffer, length, count);
									serialBuffer.RemoveAt(0);
									if (count < chunk.Length)
									{
										int rest = chunk.Length - count;
										byte[] remainder = new byte[rest];
										Array.Copy(chunk, count, remainder, 0, rest);
										serialBuffer.Insert(0, remainder);
									}

									length += count;
									read = count;
								}
								else
								{
									break;
								}
							}
						}
					}
				}
				catch (Exception)
				{
				}

				Thread.Sleep(10);
			}

			return length;
		}

		private bool IsResendChecked()
		{
			bool resend = false;
			// The checkbox can only be read on the UI thread, so the worker waits on a blocking
			// Invoke.
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				resend = ResendCheckBox.IsChecked == true;
				return null;
			}), new object[] { });
			return resend;
		}

		/// <summary>
		/// Returns true only when every byte is in 32..126 and is not a double quote, backslash or
		/// slash, which are characters JSON may escape. An empty range returns true.
		/// </summary>
		private bool IsPrintable(byte[] buffer, int length)
		{
			for (int i = 0; i < length; i++)
			{
				if (buffer[i] < 32 || buffer[i] > 126 || buffer[i] == 34 || buffer[i] == 92 || buffer[i] == 47)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Relay sender. Serial data goes first. With none, a queued or pending manual payload is
		/// sent, and with none of those, lastSent is resent after 5 seconds without a send. The
		/// request is serialized, padded and encrypted with sessionKey, then sent as the sm of an
		/// outer request that carries only secid.
		/// </summary>
		void DoRelaySend(object sender, DoWorkEventArgs e)
		{
			string logPrefix = Strings.BY();
			Log(logPrefix + Strings.By());
			byte[] buffer = new byte[600];

			while (running)
			{
				// Nothing is sent until the receive worker has derived the session key.
				byte[] key = sessionKey;
				if (key == null)
				{
					Thread.Sleep(100);
					continue;
				}

				DateTime now = DateTime.UtcNow;
				int length = ReadSerialData(buffer, now);

				bool isText = true;
				bool resendQueued = false;
				if (length == 0)
				{
					if (pendingText != null || pendingRaw != null || queuedText != null || queuedRaw != null || pendingBreak != null)
					{
						// Queued payloads replace any pending ones and mark the send for the
						// repeated transmission below.
						if (queuedText != null || queuedRaw != null)
						{
							pendingText = queuedText;
							pendingRaw = queuedRaw;
							queuedText = null;
							queuedRaw = null;
							resendQueued = true;
						}

						// Raw bytes take precedence over a break, and a break over text. Raw bytes
						// also skip the printable check and always go as Base64.
						byte[] manual = pendingRaw != null ? pendingRaw : pendingBreak != null ? pendingBreak : Encoding.UTF8.GetBytes(pendingText);
						manual.CopyTo(buffer, 0);
						length = manual.Length;

						if (pendingRaw != null)
						{
							isText = false;
						}

						pendingText = null;
						pendingRaw = null;
						pendingBreak = null;
					}
				}

				bool isResend = false;
				if (length == 0 && lastSent != null)
				{
					// The resend fires only after 5 seconds without sending. It is counted as a
					// resend even when the checkbox is off, in which case nothing is sent. On the
					// pass where the counter is already 15, lastSent is dropped, which ends
					// resending until WriteReceivedData resets the counter.
					if ((now - lastSendTime).TotalMilliseconds >= 5000)
					{
						byte[] previous = lastSent;
						if (previous != null)
						{
							if (IsResendChecked())
							{
								length = previous.Length;
								Array.Copy(previous, 0, buffer, 0, length);
								Log(logPrefix + Strings.BZ());
							}

							if (resendCount++ >= 15)
							{
								lastSent = null;
							}

							isResend = true;
						}
					}
				}

				if (length > 0)
				{
					lastSendTime = now;
					// txBytes counts payload bytes, not the size of the JSON or encrypted message.
					txBytes += length;

					var request = new PublishRequest() { gid = gid, ch = Strings.Bz(), nid = nid, d = new SerialChannelData() };
					if (!useHttp)
					{
						request.uri = Strings.BN();
					}

					if (isText)
					{
						isText = IsPrintable(buffer, length);
					}

					if (isText)
					{
						// Printable data goes as text after the Strings.bA() prefix; anything else
						// goes as Base64 after Strings.bb(). WriteReceivedData tells the two apart
						// by these prefixes.
						request.d.d = Strings.bA() + Encoding.UTF8.GetString(buffer, 0, length);
						Log(logPrefix + Strings.ba() + request.d.d + Strings.bB());
					}
					else
					{
						request.d.d = Strings.bb() + Convert.ToBase64String(buffer, 0, length);
						string hex = BitConverter.ToString(buffer, 0, length).Replace(Strings.aC(), Strings.bC());
						Log(logPrefix + Strings.bc() + hex + Strings.ay());
					}

					var secureRequest = new PublishRequest() { secid = secId };
					string json = JsonSerializer.SerializeToString(request);
					// Two string replacements are applied to the serialized JSON before padding.
					json = json.Replace(Strings.bD(), Strings.bd()).Replace(Strings.bE(), Strings.be());
					Log(logPrefix + Strings.bF() + json + Strings.ay());
					// Pads the inner JSON with Strings.bC() until its length is a multiple of 16,
					// then encrypts its ASCII bytes in place with the session key.
					while ((json.Length & 15) != 0)
					{
						json += Strings.bC();
					}

					byte[] block = Encoding.ASCII.GetBytes(json);
					TransportHelper.EncryptInPlace(block, key);
					secureRequest.sm = Convert.ToBase64String(block);
					json = JsonSerializer.SerializeToString(secureRequest);
					Log(logPrefix + Strings.bf() + json + Strings.ay());

					byte[] data = Encoding.UTF8.GetBytes(json);
					byte[] response = null;
					if (useHttp)
					{
						response = TransportHelper.SendRequestBytes(Strings.X(), Strings.BL() + serverHost + Strings.BN(), data, 10000, requestHeaders, null, null);
					}
					else
					{
						if (resendQueued)
						{
							// A queued payload goes out twice more before the normal send, so
							// three times in total, and txBytes adds twice the length for the
							// extra copies.
							response = TransportHelper.SendUdpAndReceive(publishClient, data, 10000);
							response = TransportHelper.SendUdpAndReceive(publishClient, data, 10000);
							txBytes += length * 2;
						}

						response = TransportHelper.SendUdpAndReceive(publishClient, data, 10000);
					}

					// Only fresh payloads are stored for resending, so a resend does not replace
					// the original or its timing.
					if (!isResend)
					{
						byte[] copy = new byte[length];
						Array.Copy(buffer, 0, copy, 0, length);
						lastSent = copy;
					}

					PublishResponse publishResponse = null;
					if (response != null)
					{
						publishResponse = JsonSerializer.DeserializeFromString<PublishResponse>(Encoding.UTF8.GetString(response));
					}

					if (publishResponse != null)
					{
						json = JsonSerializer.SerializeToString(publishResponse);
						Log(logPrefix + Strings.Bo() + json + Strings.ay());
						if (publishResponse.sm != null)
						{
							// An encrypted reply is decrypted with the same key; only its e value
							// is copied to the outer reply for the log.
							block = Convert.FromBase64String(publishResponse.sm);
							TransportHelper.DecryptInPlace(block, key);
							var innerResponse = JsonSerializer.DeserializeFromString<PublishResponse>(Encoding.UTF8.GetString(block));
							if (innerResponse.e != null)
							{
								publishResponse.e = innerResponse.e;
							}

							publishResponse.sm = null;
							json = JsonSerializer.SerializeToString(publishResponse);
							Log(logPrefix + Strings.bG() + json + Strings.ay());
						}
					}
					else
					{
						Log(logPrefix + Strings.bg());
					}

					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Direct-mode sender. Payloads are selected exactly as in DoRelaySend, but the JSON goes
		/// unencrypted straight to peerEndPoint, without gid or nid, and no reply is awaited.
		/// </summary>
		void DoP2PSend(object sender, DoWorkEventArgs e)
		{
			string logPrefix = Strings.bH();
			Log(logPrefix + Strings.By());
			byte[] buffer = new byte[600];

			while (running)
			{
				DateTime now = DateTime.UtcNow;
				int length = ReadSerialData(buffer, now);

				bool isText = true;
				bool resendQueued = false;
				if (length == 0)
				{
					if (pendingText != null || pendingRaw != null || queuedText != null || queuedRaw != null || pendingBreak != null)
					{
						if (queuedText != null || queuedRaw != null)
						{
							pendingText = queuedText;
							pendingRaw = queuedRaw;
							queuedText = null;
							queuedRaw = null;
							resendQueued = true;
						}

						byte[] manual = pendingRaw != null ? pendingRaw : pendingBreak != null ? pendingBreak : Encoding.UTF8.GetBytes(pendingText);
						manual.CopyTo(buffer, 0);
						length = manual.Length;

						if (pendingRaw != null)
						{
							isText = false;
						}

						pendingText = null;
						pendingRaw = null;
						pendingBreak = null;
					}
				}

				bool isResend = false;
				if (length == 0 && lastSent != null)
				{
					if ((now - lastSendTime).TotalMilliseconds >= 5000)
					{
						byte[] previous = lastSent;
						if (previous != null)
						{
							if (IsResendChecked())
							{
								length = previous.Length;
								Array.Copy(previous, 0, buffer, 0, length);
								Log(logPrefix + Strings.BZ());
							}

							if (resendCount++ >= 15)
							{
								lastSent = null;
							}

							isResend = true;
						}
					}
				}

				if (length > 0)
				{
					lastSendTime = now;
					txBytes += length;

					var request = new PublishRequest() { ch = Strings.Bz(), d = new SerialChannelData() };

					if (isText)
					{
						isText = IsPrintable(buffer, length);
					}

					if (isText)
					{
						request.d.d = Strings.bA() + Encoding.UTF8.GetString(buffer, 0, length);
						Log(logPrefix + Strings.ba() + request.d.d + Strings.bB());
					}
					else
					{
						request.d.d = Strings.bb() + Convert.ToBase64String(buffer, 0, length);
						string hex = BitConverter.ToString(buffer, 0, length).Replace(Strings.aC(), Strings.bC());
						Log(logPrefix + Strings.bc() + hex + Strings.ay());
					}

					string json = JsonSerializer.SerializeToString(request);
					Log(logPrefix + Strings.bf() + json + Strings.ay());
					byte[] data = Encoding.UTF8.GetBytes(json);

					if (resendQueued)
					{
						// As in relay mode, a queued payload is sent three times in total.
						TransportHelper.SendUdpAndReceive(p2pClient, peerEndPoint, data, 10000);
						TransportHelper.SendUdpAndReceive(p2pClient, peerEndPoint, data, 10000);
						txBytes += length * 2;
					}

					TransportHelper.SendUdpAndReceive(p2pClient, peerEndPoint, data, 0);

					if (!isResend)
					{
						byte[] copy = new byte[length];
						Array.Copy(buffer, 0, copy, 0, length);
						lastSent = copy;
					}

					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Decodes one received message by its prefix and writes the bytes to the virtual port. The
		/// payload starts after two characters, so both prefixes are treated as two characters
		/// long. Invalid Base64 is swallowed and treated as empty.
		/// </summary>
		private void WriteReceivedData(string logPrefix, string message)
		{
			byte[] received = null;
			// Time since the last send, written into the log line as the reply delay.
			long elapsed = (long)(DateTime.UtcNow - lastSendTime).TotalMilliseconds;

			if (message.StartsWith(Strings.bb()))
			{
				try
				{
					received = Convert.FromBase64String(message.Substring(2));
				}
				catch (Exception)
				{
				}

				if (received != null && received.Length != 0)
				{
					string hex = BitConverter.ToString(received, 0, received.Length).Replace(Strings.aC(), Strings.bC());
					Log(logPrefix + string.Format(Strings.bM(), elapsed) + hex + Strings.ay());
				}
			}
			else if (message.StartsWith(Strings.bA()))
			{
				received = Encoding.UTF8.GetBytes(message.Substring(2));
				if (received.Length != 0)
				{
					Log(logPrefix + string.Format(Strings.bm(), elapsed) + message + Strings.bB());
				}
			}

			bool isResend = false;
			// With no data, and 5 seconds after the last write, lastReceived may be written again
			// if the resend box is ticked. It follows the same counter and limit as the send side.
			if (received == null || received.Length == 0)
			{
				if (lastReceived != null)
				{
					if ((DateTime.UtcNow - lastReceiveTime).TotalMilliseconds >= 5000)
					{
						byte[] previous = lastReceived;
						if (previous != null)
						{
							if (IsResendChecked())
							{
								received = previous;
								Log(logPrefix + Strings.BZ());
							}

							if (resendCount++ >= 15)
							{
								lastReceived = null;
							}

							isResend = true;
						}
					}
				}
			}

			if (received != null && received.Length != 0)
			{
				virtualPort.WriteArray(received);
				rxBytes += received.Length;
				// Incoming data clears lastSent and resets the counter, so send-side resends stop
				// once the other end has answered.
				lastSent = null;
				resendCount = 0;
				lastReceived = null;
				// Only fresh data is remembered for a later resend, and its time restarts the
				// 5-second wait.
				if (!isResend)
				{
					lastReceived = received;
					lastReceiveTime = DateTime.UtcNow;
				}
			}
		}

		/// <summary>
		/// Builds a fresh subscription with initial values from Strings and the timeout as text. It
		/// is used when the relay receiver starts and again after any error reply.
		/// </summary>
		private SubscribeRequest CreateSubscription()
		{
			var subscription = new SubscribeRequest() { gid = gid, ch = Strings.bi(), nid = nid, ts = Strings.bJ(), to = string.Format(Strings.aF(), subscribeTimeout), sid = Strings.bj(), secid = Strings.bj() };
			if (!useHttp)
			{
				subscription.uri = Strings.bK();
			}

			return subscription;
		}

		/// <summary>
		/// Relay receiver built as a state machine. State 0 sends a plain request with only secid,
		/// and a reply with sec yields the session key. State 1 sends the full subscription,
		/// encrypted. State 2 sends sid and ts after a reply carried ts. State 3 sends only sid.
		/// Every encrypted request sets the state to 3, so ts is sent once per ts reply.
		/// </summary>
		void DoRelayReceive(object sender, DoWorkEventArgs e)
		{
			string logPrefix = Strings.bh();
			Log(logPrefix + Strings.bI());
			int state = 0;
			SubscribeRequest subscription = CreateSubscription();

			while (running)
			{
				try
				{
					var request = new SubscribeRequest() { secid = subscription.secid };
					// Without a key, the machine always restarts at 0.
					if (sessionKey == null)
					{
						state = 0;
					}

					if (state == 0)
					{
						// State 0 only moves to 1 on this pass, so the request below goes out with
						// no sm.
						state++;
					}
					else if (state == 1 || state == 2 || state == 3)
					{
						SubscribeRequest innerRequest;
						if (state == 1)
						{
							request.sec = subscription.sec;
							// A JSON round trip gives an independent copy, so clearing secid does
							// not touch subscription.
							innerRequest = JsonSerializer.DeserializeFromString<SubscribeRequest>(JsonSerializer.SerializeToString(subscription));
							innerRequest.secid = null;
						}
						else
						{
							innerRequest = new SubscribeRequest() { sid = subscription.sid };
							if (state == 2)
							{
								innerRequest.ts = subscription.ts;
							}
						}

						// Strings.bk() is appended and the bytes are cut down to a multiple of 16,
						// because & -16 clears the low four bits: 70 bytes become 64 and the last
						// 6 are dropped.
						string innerJson = JsonSerializer.SerializeToString(innerRequest) + Strings.bk();
						byte[] innerBytes = Encoding.ASCII.GetBytes(innerJson);
						byte[] block = new byte[innerBytes.Length & -16];
						Array.Copy(innerBytes, 0, block, 0, block.Length);
						TransportHelper.EncryptInPlace(block, sessionKey);
						request.sm = Convert.ToBase64String(block);
						state = 3;
					}

					string json = JsonSerializer.SerializeToString(request);
					Log(logPrefix + Strings.bF() + json + Strings.ay());
					byte[] data = Encoding.UTF8.GetBytes(json);
					byte[] response = null;
					if (useHttp)
					{
						// Over HTTP the timeout is the subscription's to value; over UDP it is
						// subscribeTimeout.
						response = TransportHelper.SendRequestBytes(Strings.X(), Strings.BL() + serverHost + Strings.bK(), data, int.Parse(subscription.to), requestHeaders, null, null);
					}
					else
					{
						response = TransportHelper.SendUdpAndReceive(subscribeClient, data, subscribeTimeout);
					}

					SubscribeResponse subscribeResponse = null;
					if (response != null)
					{
						subscribeResponse = JsonSerializer.DeserializeFromString<SubscribeResponse>(Encoding.UTF8.GetString(response));
					}

					if (subscribeResponse != null)
					{
						json = JsonSerializer.SerializeToString(subscribeResponse);
						Log(logPrefix + Strings.Bo() + json + Strings.ay());

						// Non-null fields of the decrypted inner reply overwrite those of the
						// outer reply before the fields are handled.
						if (subscribeResponse.sm != null)
						{
							byte[] block = Convert.FromBase64String(subscribeResponse.sm);
							TransportHelper.DecryptInPlace(block, sessionKey);
							var innerResponse = JsonSerializer.DeserializeFromString<SubscribeResponse>(Encoding.UTF8.GetString(block));
							if (innerResponse.ts != null)
							{
								subscribeResponse.ts = innerResponse.ts;
							}

							if (innerResponse.d != null)
							{
								subscribeResponse.d = innerResponse.d;
							}

							if (innerResponse.dm != null)
							{
								subscribeResponse.dm = innerResponse.dm;
							}

							if (innerResponse.sid != null)
							{
								subscribeResponse.sid = innerResponse.sid;
							}

							if (innerResponse.sec != null)
							{
								subscribeResponse.sec = innerResponse.sec;
							}

							if (innerResponse.e != null)
							{
								subscribeResponse.e = innerResponse.e;
							}

							subscribeResponse.sm = null;
							json = JsonSerializer.SerializeToString(subscribeResponse);
							Log(logPrefix + Strings.bG() + json + Strings.ay());
						}

						if (subscribeResponse.ts != null)
						{
							subscription.ts = subscribeResponse.ts;
							// A reply carrying ts moves the machine to state 2, so the new ts goes
							// out on the next request.
							state = 2;
						}

						if (subscribeResponse.sid != null)
						{
							subscription.sid = subscribeResponse.sid;
						}

						if (subscribeResponse.secid != null)
						{
							subscription.secid = subscribeResponse.secid;
							secId = subscribeResponse.secid;
						}

						if (subscribeResponse.sec != null)
						{
							// sec holds three hex numbers: modulus, generator and server public
							// value. Any other count is ignored. A random 128-bit secret gives the
							// client public value g^s mod p, which is sent back as sec. The shared
							// value server^s mod p becomes sessionKey, and it is derived again
							// whenever sec arrives.
							string[] parts = subscribeResponse.sec.Split(new char[] { ';' });
							if (parts.Length == 3)
							{
								int bits = 128;
								var modulus = new LargeNumber(parts[0], 16);
								var generator = new LargeNumber(parts[1], 16);
								var serverPublic = new LargeNumber(parts[2], 16);
								LargeNumber secret = LargeNumber.GenerateSecret(bits);
								LargeNumber clientPublic = generator.ModPow(secret, modulus);
								subscription.sec = clientPublic.ToString(16u);
								LargeNumber shared = serverPublic.ModPow(secret, modulus);
								sessionKey = shared.GetBytes();
							}
						}

						bool isOnline = true;
						if (subscribeResponse.e != null)
						{
							// Any error restarts the handshake with a fresh subscription. The
							// error equal to Strings.bL() counts as offline.
							state = 0;
							subscription = CreateSubscription();
							if (subscribeResponse.e.Equals(Strings.bL()))
							{
								isOnline = false;
							}
						}

						this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
						{
							OnlinePanel.Visibility = isOnline ? Visibility.Visible : Visibility.Collapsed;
							OfflineLabel.Visibility = !isOnline ? Visibility.Visible : Visibility.Collapsed;
							return null;
						}), new object[] { });

						if (!isOnline)
						{
							// Offline ends the session through the disconnect handler, shows a
							// message box from this worker and leaves the loop.
							this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
							{
								DisconnectButton_Click(null, null);
								return null;
							}), new object[] { });
							MessageBox.Show(Strings.bl());
							break;
						}

						// A reply carries either one message in d or several in dm; they are
						// written to the port in order.
						string[] messages = new string[0];
						if (subscribeResponse.d != null && subscribeResponse.d.d != null)
						{
							messages = new string[] { subscribeResponse.d.d };
						}
						else if (subscribeResponse.dm != null && subscribeResponse.dm.d != null)
						{
							messages = subscribeResponse.dm.d;
						}

						foreach (string message in messages)
						{
							WriteReceivedData(logPrefix, message);
						}
					}
					else
					{
						if (response == null)
						{
							Log(logPrefix + Strings.bN());
						}
						else
						{
							Log(logPrefix + Strings.bn() + Encoding.UTF8.GetString(response) + Strings.ay());
						}

						// No usable reply: it is logged and the loop waits a second. Over UDP each
						// wait may already have lasted up to 60 seconds.
						Thread.Sleep(1000);
					}

					// A relay session is disconnected one hour after connectTime; clearing running
					// then ends every worker.
					if ((DateTime.Now - connectTime).TotalHours >= 1)
					{
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
						{
							Disconnect();
							return null;
						}), new object[] { });
					}
				}
				catch (Exception ex)
				{
					// Exceptions are logged and the loop carries on while running is set.
					Log(logPrefix + Strings.bO() + ex.ToString() + Strings.ay());
				}
			}

			// Once the loop ends, the connect inputs are enabled again on the UI thread.
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(EnableConnectControls), new object[] { });
		}

		/// <summary>
		/// Direct-mode receiver. Each pass waits up to 13 seconds for a datagram from peerEndPoint.
		/// Channel Strings.Bz() carries serial data, and channel Strings.BU() with an rxe value
		/// acknowledges a keep-alive.
		/// </summary>
		void DoP2PReceive(object sender, DoWorkEventArgs e)
		{
			string logPrefix = Strings.bo();
			Log(logPrefix + Strings.bI());

			while (running)
			{
				try
				{
					byte[] response = TransportHelper.ReceiveUdpFrom(p2pClient, peerEndPoint, 13000);
					if (response != null)
					{
						P2PSubscribeResponse p2pResponse;
						if ((p2pResponse = JsonSerializer.DeserializeFromString<P2PSubscribeResponse>(Encoding.UTF8.GetString(response))) != null)
						{
							string json = JsonSerializer.SerializeToString(p2pResponse);
							Log(logPrefix + Strings.Bo() + json + Strings.ay());
							if (p2pResponse.ch != null && p2pResponse.d != null)
							{
								if (p2pResponse.ch.Equals(Strings.Bz()))
								{
									string message = p2pResponse.d.d;
									if (message != null)
									{
										WriteReceivedData(logPrefix, message);
									}
								}
								else if (p2pResponse.ch.Equals(Strings.BU()) && p2pResponse.d.rxe != null)
								{
									keepAliveAcknowledged = true;
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Log(logPrefix + Strings.bO() + ex.ToString() + Strings.ay());
				}
			}

			// During a reconnect the inputs stay locked because StartButton_Click is already
			// running again.
			if (!reconnecting)
			{
				this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(EnableConnectControls), new object[] { });
			}
		}

		void SendPingButton_Click(object sender, RoutedEventArgs e)
		{
			pendingText = Strings.bP();
		}

		void SendQueuedTextButton_Click(object sender, RoutedEventArgs e)
		{
			// The queued variants go through the queued fields, so the send worker sends them
			// three times.
			queuedText = Strings.bP();
		}

		void SendRawButton_Click(object sender, RoutedEventArgs e)
		{
			// Raw payloads are ASCII bytes and always sent as Base64.
			pendingRaw = Encoding.ASCII.GetBytes(Strings.bp());
		}

		void SendQueuedRawButton_Click(object sender, RoutedEventArgs e)
		{
			queuedRaw = Encoding.ASCII.GetBytes(Strings.bp());
		}

		/// <summary>
		/// Opens the settings key at Strings.bQ(), falls back to Strings.bq(), and creates the
		/// first key if neither exists. Each value falls back to a default from Strings.
		/// </summary>
		private void LoadSettings()
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(Strings.bQ());
			if (key == null)
			{
				key = Registry.CurrentUser.OpenSubKey(Strings.bq());
			}

			if (key == null)
			{
				key = Registry.CurrentUser.CreateSubKey(Strings.bQ());
			}

			HostTextBox.Text = key.GetValue(Strings.bR(), Strings.br()) as string;
			ServerComboBox.Text = key.GetValue(Strings.bS(), Strings.bs()) as string;
			DeviceIdTextBox.Text = key.GetValue(Strings.bT(), Strings.v()) as string;
			// The direct mode box is ticked only when the stored value equals Strings.V().
			if (key.GetValue(Strings.bt(), Strings.u()).Equals(Strings.V()))
			{
				DirectCheckBox.IsChecked = true;
			}

			key.Close();
		}

		private void SaveSettings()
		{
			// Always writes to the key at Strings.bQ(), so settings read from the fallback key are
			// saved under the first key.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(Strings.bQ(), true);
			if (key == null)
			{
				key = Registry.CurrentUser.CreateSubKey(Strings.bQ());
			}

			key.SetValue(Strings.bR(), HostTextBox.Text);
			key.SetValue(Strings.bS(), ServerComboBox.Text);
			key.SetValue(Strings.bT(), DeviceIdTextBox.Text);
			key.SetValue(Strings.bt(), DirectCheckBox.IsChecked == true ? Strings.V() : Strings.u());
			key.Close();
		}

		private void DeletePort()
		{
			// Deletes only a port that exists and was created; calling it again is harmless.
			if (virtualPort != null && virtualPort.IsCreated)
			{
				virtualPort.Delete();
			}
		}

		void MainWindow_Closing(object sender, CancelEventArgs e)
		{
			// Because ConfirmDisconnect returns true, closing always disconnects, deletes the port
			// and saves the settings.
			if (ConfirmDisconnect())
			{
				Disconnect();
				DeletePort();
				SaveSettings();
			}
			else
			{
				e.Cancel = true;
			}

			try
			{
				// Closing the pipe ends a pending wait or read in ReceiveVBCommands; the exception
				// that follows is swallowed there.
				pipeServer.Close();
			}
			catch (Exception)
			{
			}
		}

		void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			string server = empServerDefault;
			// The device browser uses the HTTP port over HTTP and the UDP port otherwise.
			int port = useHttp ? httpPort : empUDPPortDefault;
			selectDeviceWindow = new SelectDeviceWindow(server, port, useHttp);
			selectDeviceWindow.Closed += SelectDeviceWindow_Closed;
			selectDeviceWindow.ShowDialog();
		}

		void SelectDeviceWindow_Closed(object sender, EventArgs e)
		{
			// A closed browser with no selection leaves the device id unchanged.
			if (selectDeviceWindow.SelectedID != null)
			{
				DeviceIdTextBox.Text = selectDeviceWindow.SelectedID;
			}
		}

		void LogoImage_MouseUp(object sender, MouseButtonEventArgs e)
		{
			MessageBox.Show(Strings.bU());
		}

		/// <summary>
		/// Keeps direct and relay modes exclusive: checking one unchecks the other, disables itself
		/// and enables the other. For example, with relay active and direct enabled, ticking direct
		/// unchecks relay, disables direct and enables relay.
		/// </summary>
		void ModeCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			if (sender == DirectCheckBox && !RelayCheckBox.IsEnabled)
			{
				RelayCheckBox.IsChecked = false;
				DirectCheckBox.IsEnabled = false;
				RelayCheckBox.IsEnabled = true;
			}

			if (sender == RelayCheckBox && !DirectCheckBox.IsEnabled)
			{
				DirectCheckBox.IsChecked = false;
				DirectCheckBox.IsEnabled = true;
				RelayCheckBox.IsEnabled = false;
			}
		}

		void CheckForUpdates(object sender, DoWorkEventArgs e)
		{
			// If the helper reports an update, the window is closed on the UI thread, which runs
			// MainWindow_Closing and saves the settings.
			if (TransportHelper.CheckForUpdate(this.Dispatcher, empServerDefault, httpPort, Strings.bQ(), empProductKeyDefault, appVersion))
			{
				this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
				{
					Close();
					return 0;
				}), null);
			}
		}

		/// <summary>
		/// Matches the DispatcherOperationCallback signature so the receive workers can pass it to
		/// Invoke directly.
		/// </summary>
		private object EnableConnectControls(object arg)
		{
			StartButton.IsEnabled = true;
			HostTextBox.IsEnabled = true;
			ServerComboBox.IsEnabled = true;
			DeviceIdTextBox.IsEnabled = true;
			BrowseButton.IsEnabled = true;
			StatusText.Text = Strings.aC();
			return null;
		}

		/// <summary>
		/// d holds one serial message with the text or Base64 prefix that WriteReceivedData checks.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class SerialChannelData
		{
			public string d { get; set; }
		}

		/// <summary>
		/// Holds several messages delivered in one subscribe reply.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class SerialChannelMultipleData
		{
			public string[] d { get; set; }
		}

		/// <summary>
		/// Used both as the inner relay message, which carries gid, ch, nid and d, and as the outer
		/// wrapper, which carries only secid and the encrypted sm.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class PublishRequest
		{
			public string uri { get; set; }
			public string gid { get; set; }
			public string ch { get; set; }
			public string nid { get; set; }
			public string f { get; set; }
			public SerialChannelData d { get; set; }
			public string secid { get; set; }
			public string sm { get; set; }
		}

		/// <summary>
		/// A reply is treated as successful when e is null; sm, when present, is decrypted with the
		/// session key.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class PublishResponse
		{
			public string e { get; set; }
			public string secid { get; set; }
			public string sm { get; set; }
		}

		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class CmdRChannelData
		{
			public string p2p { get; set; }
		}

		/// <summary>
		/// Handshake reply from the peer; DoConnect checks ch and the start of d.p2p.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class P2PResponse
		{
			public string ch { get; set; }
			public CmdRChannelData d { get; set; }
		}

		/// <summary>
		/// The subscription state sent by DoRelayReceive. The outer request carries secid, plus sec
		/// in state 1; the encrypted inner request carries the remaining fields.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class SubscribeRequest
		{
			public string uri { get; set; }
			public string gid { get; set; }
			public string nid { get; set; }
			public string ch { get; set; }
			public string to { get; set; }
			public string ts { get; set; }
			public string f { get; set; }
			public string sid { get; set; }
			public string sec { get; set; }
			public string secid { get; set; }
			public string sm { get; set; }
		}

		/// <summary>
		/// Fields decrypted from sm overwrite these before DoRelayReceive reads them.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class SubscribeResponse
		{
			public SerialChannelData d { get; set; }
			public SerialChannelMultipleData dm { get; set; }
			public string ts { get; set; }
			public string sid { get; set; }
			public string sec { get; set; }
			public string secid { get; set; }
			public string e { get; set; }
			public string sm { get; set; }
		}

		/// <summary>
		/// A direct datagram carries serial data in d or a keep-alive acknowledgement in rxe.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class P2PData
		{
			public string d { get; set; }
			public string p2p { get; set; }
			public string rxe { get; set; }
		}

		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class P2PSubscribeResponse
		{
			public P2PData d { get; set; }
			public string ch { get; set; }
		}

		/// <summary>
		/// p2p carries setup and handshake commands; rxe carries keep-alive text.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class CommandChannelData
		{
			public string rxe { get; set; }
			public string p2p { get; set; }
		}

		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class CommandPublishRequest
		{
			public string uri { get; set; }
			public string gid { get; set; }
			public string ch { get; set; }
			public string nid { get; set; }
			public CommandChannelData d { get; set; }
		}

		/// <summary>
		/// Asks the server about the device named by gid; uri is set only over UDP.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class P2PRequest
		{
			public string uri { get; set; }
			public string gid { get; set; }
		}

		/// <summary>
		/// All values arrive as strings; DoConnect parses the ports and the online flag and
		/// requires every value before using the direct path.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		private class P2PAldebexResponse
		{
			public string isOnline { get; set; }
			public string deviceNatIP { get; set; }
			public string deviceNatPort { get; set; }
			public string deviceLocalIP { get; set; }
			public string deviceLocalPort { get; set; }
			public string myIP { get; set; }
			public string myPort { get; set; }
			public string e { get; set; }
		}
    }
}
