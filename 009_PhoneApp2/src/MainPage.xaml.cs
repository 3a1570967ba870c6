using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Net.Sockets;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Tasks;
using Windows.Networking.Proximity;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Windows.Threading;
using Microsoft.Phone.Info;


namespace PhoneApp2
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Null until Button_Click_1 runs, and set back to null by ConnectAsync on a network
        /// mismatch. SendTo and ReceiveFrom assume it is non-null.
        /// </summary>
        private Socket _socket;
        private ProximityDevice prDevice;
        
        private string ip;
        private string ap;
        private int port;
        private int tagsRead = 0;
        /// <summary>
        /// -1 means no address-tag subscription is active. Connected stops it once and resets the
        /// value to -1.
        /// </summary>
        private long addressId = -1;
        private bool firstsend = true;
        private SolidColorBrush sB;
        Color failC = Color.FromArgb(255, 200,0,55);
        Color okC = Color.FromArgb(255, 0, 200, 55);
        /// <summary>
        /// Repeats the last tag text every 4 s until SetText stops it on the first reply.
        /// </summary>
        DispatcherTimer resendTimer;
        string SendToText;
        public byte[] uMsg;

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            prDevice = ProximityDevice.GetDefault();
            // Until a connection is made, every "WindowsUri" tag goes to addressMessageReceived.
            addressId = prDevice.SubscribeForMessage("WindowsUri", addressMessageReceived);
            sB = new SolidColorBrush();
            sB.Color = Color.FromArgb(255, 0, 0, 0);
            resendTimer = new DispatcherTimer();
            resendTimer.Interval = TimeSpan.FromMilliseconds(4000);
            resendTimer.Tick += resendTimer_Tick;
            textBox1.Background = sB;

        }
        void resendTimer_Tick(object sender, EventArgs e)
        {
            // SendText assigns SendToText before it starts the timer, so this always resends the
            // most recent tag.
            SendTo(SendToText);

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ap = ApBox.Text;
            if (DeviceNetworkInformation.IsWiFiEnabled)
            {
                ip = IpBox.Text;
                // Without an address and a port number there is nothing to connect to.
                if (ip.Length == 0 || !Int32.TryParse(PortBox.Text, out port))
                {
                    sB.Color = failC;
                    textBox1.Text = "Tap to robot tag";
                    return;
                }

                DnsEndPoint hostEntry = new DnsEndPoint(ip, port);

                // For UDP, ConnectAsync only fixes the default remote endpoint and exchanges no
                // packet. Success therefore does not show the robot is reachable, which is why
                // tags are resent until a reply comes.
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                textBox1.Text = "Connecting....\n";

                SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
                socketEventArg.RemoteEndPoint = hostEntry;
                socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(ConnectAsync);
                // An IP address completes at once, without raising Completed.
                if (!_socket.ConnectAsync(socketEventArg)) ConnectAsync(_socket, socketEventArg);
                
            }
            else
            {
                // Opens the Wi-Fi settings page. The user must press the button again afterwards.
                connectWlan();
                sB.Color = failC;
                textBox1.Text = "Connect to wlan AP: " + ap + " first!";

            }
           
        }
        private void connectWlan()
        {
            ConnectionSettingsTask connectionSettingsTask = new ConnectionSettingsTask();
            connectionSettingsTask.ConnectionSettingsType = ConnectionSettingsType.WiFi;
            connectionSettingsTask.Show();
        }
        private void animate()
        {
            DoubleAnimation growDoubleAnimation = new DoubleAnimation();
            growDoubleAnimation.From = 100;
            growDoubleAnimation.To = 400.0;
            growDoubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(2));
            growDoubleAnimation.AutoReverse = true;
            growDoubleAnimation.RepeatBehavior = RepeatBehavior.Forever;

            // This animation changes the Background color from Blue to Red.
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = Colors.Blue;

            ColorAnimation foregroundColorChange = new ColorAnimation();
            foregroundColorChange.From = Colors.Blue;
            foregroundColorChange.To = Colors.Red;
            foregroundColorChange.Duration = new Duration(TimeSpan.FromMilliseconds(3000.0));
            foregroundColorChange.AutoReverse = true;
            foregroundColorChange.RepeatBehavior = RepeatBehavior.Forever;
            Button1.Background = brush;

            // Create a storyboard to contain the animations. Animations set to run on the same storyboard will run simultaneously.
            Storyboard storyboard = new Storyboard();
            storyboard.Duration = new Duration(TimeSpan.FromSeconds(12));
            storyboard.RepeatBehavior = RepeatBehavior.Forever;

            // Add the animations to the storyboard's list of children and explicitly state the target and target properties of the animation.
            storyboard.Children.Add(growDoubleAnimation);
            storyboard.Children.Add(foregroundColorChange);

            Storyboard.SetTarget(growDoubleAnimation, Button1);
            Storyboard.SetTarget(foregroundColorChange, brush);

            Storyboard.SetTargetProperty(growDoubleAnimation, new PropertyPath("(Button.Width)"));
            Storyboard.SetTargetProperty(foregroundColorChange, new PropertyPath("(SolidColorBrush.Color)"));

            this.LayoutRoot.Resources.Add("unique_id", storyboard);
            storyboard.Begin();
        }
        void messageReceived(ProximityDevice device, ProximityMessage message)
        {
        
            String tagStr;
            // Convert the incoming message data to a string.
            IBuffer buff = message.Data;
            byte[] msgBytes = buff.ToArray();
            // Encoding.Unicode is UTF-16LE with 2 bytes per character, so dropping 2 bytes removes
            // exactly one trailing character. For example, 10 bytes give 4 characters.
            tagStr = Encoding.Unicode.GetString(msgBytes, 0, msgBytes.Length - 2); // Last character is a 0 which is an error and therefore is removed.
            tagsRead++;
            // Asynchronously updates the UI thread with the subscribed message type and the converted message data.
            Dispatcher.BeginInvoke(new UICB(SendText), tagStr); 
        }
        public delegate void UICB(String _text);
        void addressMessageReceived(ProximityDevice device, ProximityMessage message)
        {
            String roboStr;
            // Convert the incoming message data to a string.
            IBuffer buff = message.Data;
            byte[] msgBytes = buff.ToArray();
            roboStr = Encoding.Unicode.GetString(msgBytes, 0, msgBytes.Length - 2);

            int iStart = roboStr.IndexOf("robot://");
            
            if (iStart > -1)
            {
                parseRobotMsg(roboStr);
                // The appended status goes to the display only. ip, port and ap were already
                // extracted, or ip left null when the tag is no robot address.
                roboStr += ip != null ? "\nOk robot tag.. ->Start" : "\nTap to robot tag";
            }
            else
            {
                roboStr += "\nTap to robot tag";
            }
            Dispatcher.BeginInvoke(new UICB(roboText), roboStr); 
        }

        void roboText(String text)
        {
            sB.Color = failC;
            // ip is non-null once a robot tag, a launch URI or a button press has filled the
            // fields.
            if (ip != null)
            {
                sB.Color = okC;
                IpBox.Text = ip;
                ApBox.Text = ap;
                PortBox.Text = port.ToString();
            }

            textBox1.Text = text;
        }
        void SendText(String text)
        {
            SendToText = text;
            // Sent once right away. The indicator stays red and the timer keeps resending until
            // any datagram reaches SetText.
            SendTo(text);
            sB.Color = failC;
            resendTimer.Start();
            textBox1.Text = tagsRead.ToString() +  ": " + text;

        }
        void SetText(String text)
        {
            sB.Color = okC;
            // Any received datagram counts as the reply. It is not matched against the text that
            // was sent.
            resendTimer.Stop();
            textBox1.Text = tagsRead.ToString() + ": " + text;

        }
        void SetConnectText(String text)
        {
            sB.Color = okC;
            
            // Unhooking the handler makes Connect one-shot. After this the button only animates
            // and shows proximity state.
            Button1.Click -= Button_Click_1;
            animate();
            Button1.Content = "-  -  -";
            textBox1.Text = text;
            
            
        }
        void SetDeviceText(String text)
        {
           
            Button1.Content = text;


        }
        void Connected(String text)
        {
            // Null here only when ConnectAsync closed the socket because the connect failed or
            // the interface name differed from ap.
            if (_socket != null)
            {
                // Stop the current subscription as another is being made in a different thread.
                if (addressId > -1)
                {
                    prDevice.StopSubscribingForMessage(addressId);
                    addressId = -1;
                }
                
                // The returned id is not kept, so this subscription lasts for the life of the
                // page.
                prDevice.SubscribeForMessage("WindowsUri", messageReceived);

                prDevice.DeviceArrived += prDevice_DeviceArrived;
                prDevice.DeviceDeparted += prDevice_DeviceDeparted;

                // Asynchronously update the UI thread with the connection status.
                SetConnectText(text);

                ReceiveFrom();
                // SendToText is untouched here, so the resend timer never repeats this version
                // string.
                SendTo(DeviceStatus.DeviceFirmwareVersion+" : " + System.Environment.OSVersion.Version);
            }
            else
            { 
               connectWlan();
               sB.Color = failC;
               textBox1.Text = text; 
            }
        }

        void prDevice_DeviceDeparted(ProximityDevice sender)
        {
            String msg = "-  -  -";
            Dispatcher.BeginInvoke(new UICB(SetDeviceText), msg); 
        }

        void prDevice_DeviceArrived(ProximityDevice sender)
        {
            String msg = "o  O  o" ;
            Dispatcher.BeginInvoke(new UICB(SetDeviceText), msg); 
        }

        void ConnectAsync(object s, SocketAsyncEventArgs e)
        {
            // A connect that failed (e.g. the host name not found) has no remote endpoint.
            if (e.SocketError != SocketError.Success)
            {
                _socket.Close();
                _socket = null;
                Dispatcher.BeginInvoke(new UICB(Connected), e.SocketError.ToString());
                return;
            }
            string textStr = _socket.RemoteEndPoint.ToString();
            NetworkInterfaceInfo connectedAP = SocketExtensions.GetCurrentNetworkInterface(_socket);
            textStr = connectedAP.InterfaceName;
            // String.Compare is case-sensitive, so ap must match the interface name exactly, or
            // the socket is closed and Connected opens the Wi-Fi settings.
            if (String.Compare(connectedAP.InterfaceName, ap) != 0)
            {
                textStr = "Connect to:" + ap + " and try again";
                _socket.Close();
                _socket = null;
            }

            Dispatcher.BeginInvoke(new UICB(Connected), textStr); // Asynchronously updates the UI thread with the connection status.
        }

        void SendTo(string data)
        {
            SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
            socketEventArg.RemoteEndPoint = _socket.RemoteEndPoint;
            socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(SendAsync);

            socketEventArg.UserToken = null;

            // Text goes out as UTF-8, although tags are decoded from UTF-16.
            byte[] payload = Encoding.UTF8.GetBytes(data);
            socketEventArg.SetBuffer(payload, 0, payload.Length);
            _socket.SendAsync(socketEventArg);
        }

        void SendAsync(object s, SocketAsyncEventArgs e)
        {
            // Each send creates a fresh args object, so detaching only releases this one.
            e.Completed -= SendAsync;
        }

        void ReceiveFrom()
        {
            SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
            socketEventArg.RemoteEndPoint = _socket.RemoteEndPoint;
            socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(ReceiveAsync);
            // A reply must fit in 256 bytes, because a longer datagram does not fit this buffer.
            socketEventArg.SetBuffer(new Byte[256], 0, 256);
            if (!_socket.ReceiveAsync(socketEventArg)) ReceiveAsync(_socket, socketEventArg);
        }

        void ReceiveAsync(object s, SocketAsyncEventArgs e)
        {
            // Only a non-empty datagram posts the next receive. After an empty one, no receive is
            // pending.
            if (e.BytesTransferred > 0)
            {
                String response = Encoding.UTF8.GetString(e.Buffer, e.Offset, e.BytesTransferred);
                Dispatcher.BeginInvoke(new UICB(SetText), response); // Asynchronously updates the UI thread with data received.
                // Reuses the same args and buffer. The text was decoded before the buffer can be
                // overwritten.
                if (!_socket.ReceiveAsync(e)) ReceiveAsync(_socket, e);
            }
            else
            {
                
                if (firstsend)
                {
                    firstsend = false;
                }
               
              
            }
        }

        /// <summary>
        /// Reads ip, port and ap from a robot link, but it produces no display text. It is called
        /// for robot tags by addressMessageReceived and for launch URIs by OnNavigatedTo, which
        /// then show the result with roboText.
        /// </summary>
        void parseRobotMsg(string rMsg)
        {
            int iStart = rMsg.IndexOf("robot://");
            if (iStart > -1)
            {
                try
                {
                    // Searches for the first "//" in the whole string, not from iStart, so text
                    // before the scheme must not contain "//".
                    int iIp = rMsg.IndexOf("//") + 2;
                    int eIp = rMsg.IndexOf(':', iIp);

                    ip = rMsg.Substring(iIp, eIp - iIp);
                    int iPort = eIp + 1;
                    // ap is everything after the first "?" that follows the colon, up to the end
                    // of the string.
                    int eAp = rMsg.IndexOf("?", eIp);

                    string pTxt = rMsg.Substring(iPort, eAp - iPort);
                    port = Int32.Parse(pTxt);

                    int iAp = eAp + 1;

                    ap = rMsg.Substring(iAp, rMsg.Length - iAp);
                }
                catch (Exception)
                {
                    // Without its ':', its '?' or a port number the link is no robot address.
                    ip = null;
                }
            }

        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            string msg = "";
            // msg holds the decoded launch URI that AssociationUriMapper places in the query
            // string.
            if (NavigationContext.QueryString.TryGetValue("msg", out msg))
            {
                parseRobotMsg(msg);
                roboText(msg);
            }

        }
    }
}
