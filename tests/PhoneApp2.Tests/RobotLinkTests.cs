using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhoneApp2.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own socket, which Dispose
    /// closes afterwards.
    /// </summary>
    public class RobotLinkTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back from the bound endpoint.
        /// </summary>
        private readonly UdpClient robot = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private int Port { get { return ((IPEndPoint)robot.Client.LocalEndPoint).Port; } }

        public void Dispose() { robot.Dispose(); }

        /// <summary>An NDEF message with one URI record holding <paramref name="uri"/> (no prefix).</summary>
        private static string UriTag(string uri)
        {
            byte[] text = Encoding.UTF8.GetBytes(uri);
            // The length byte counts the text plus one prefix byte, which is 00 here. For example,
            // "forward" is 7 bytes, so its length is written as 08.
            return "D101" + (text.Length + 1).ToString("X2") + "5500" + Convert.ToHexString(text);
        }

        private static string Element(List<string> shown, string name)
        {
            // The trailing space stops one name from matching a longer name with the same start.
            // Single throws if there is no matching line or more than one.
            return shown.Single(l => l.StartsWith("  " + name + " "));
        }

        private string Receive()
        {
            // The timeout makes a missing datagram fail the test with a socket error instead of
            // hanging it.
            robot.Client.ReceiveTimeout = 3000;
            IPEndPoint from = null;
            return Encoding.UTF8.GetString(robot.Receive(ref from));
        }

        private PhoneEngine Connected(string host)
        {
            PhoneEngine phone = new PhoneEngine("PhoneApp2");
            // The WLAN matches ApBox, so connecting is not sent to the WiFi settings.
            phone.Run("wifi on RobotNet");
            phone.Run("type IpBox " + host);
            phone.Run("type PortBox " + Port);
            phone.Run("type ApBox RobotNet");
            // The fields must be filled before Button1 is tapped, since the tap reads them.
            phone.Run("tap Button1");
            return phone;
        }

        [Fact]
        public void RobotTagFillsTheFieldsOtherTagAsksForARobotTag()
        {
            PhoneEngine phone = new PhoneEngine("PhoneApp2");
            phone.Run("tag " + UriTag("http://example.com/x"));
            // A URI that is not a robot link is shown together with the hint, on a red background.
            Assert.Equal("  textBox1 TextBox \"http://example.com/x\\nTap to robot tag\" background=#FFC80037", Element(phone.Run("show"), "textBox1"));
            phone.Run("untag");
            phone.Run("tag " + UriTag("robot://localhost:4711?RobotNet"));
            List<string> shown = phone.Run("show");
            Assert.Equal("  IpBox TextBox \"localhost\"", Element(shown, "IpBox"));
            Assert.Equal("  PortBox TextBox \"4711\"", Element(shown, "PortBox"));
            Assert.Equal("  ApBox TextBox \"RobotNet\"", Element(shown, "ApBox"));
            Assert.Equal("  textBox1 TextBox \"robot://localhost:4711?RobotNet\\nOk robot tag.. ->Start\" background=#FF00C837", Element(shown, "textBox1"));
            phone.Run("untag");
            // A port that is not numeric is refused, so PortBox keeps 4711 from the previous tag.
            phone.Run("tag " + UriTag("robot://localhost:port?RobotNet"));
            shown = phone.Run("show");
            Assert.Equal("  PortBox TextBox \"4711\"", Element(shown, "PortBox"));
            Assert.Equal("  textBox1 TextBox \"robot://localhost:port?RobotNet\\nTap to robot tag\" background=#FFC80037", Element(shown, "textBox1"));
        }

        [Fact]
        public void ConnectWithWifiOffOpensWifiSettings()
        {
            PhoneEngine phone = new PhoneEngine("PhoneApp2");
            phone.Run("wifi off");
            phone.Run("type ApBox RobotNet");
            // With WiFi off, the tap opens the WiFi settings task.
            Assert.Contains("task ConnectionSettingsTask ConnectionSettingsType=WiFi", phone.Run("tap Button1"));
            Assert.Contains("\"Connect to wlan AP: RobotNet first!\"", Element(phone.Run("show"), "textBox1"));
        }

        [Fact]
        public void ConnectOnOtherWlanClosesAndAsksToChange()
        {
            PhoneEngine phone = new PhoneEngine("PhoneApp2");
            phone.Run("wifi on CafeNet");
            phone.Run("type IpBox 127.0.0.1");
            phone.Run("type PortBox " + Port);
            phone.Run("type ApBox RobotNet");
            Assert.Contains("task ConnectionSettingsTask ConnectionSettingsType=WiFi", phone.Run("tap Button1"));
            List<string> shown = phone.Run("show");
            // On a different WLAN, the link is closed and the button goes back to "connect".
            Assert.Contains("\"Connect to:RobotNet and try again\" background=#FFC80037", Element(shown, "textBox1"));
            Assert.Equal("  Button1 Button \"connect\"", Element(shown, "Button1"));
        }

        [Fact]
        public void ConnectWithoutAPortOrToAnAddressThatFailsAsksAgain()
        {
            PhoneEngine phone = new PhoneEngine("PhoneApp2");
            phone.Run("wifi on RobotNet");
            // With no host or port typed, only the hint is shown.
            phone.Run("tap Button1");
            Assert.Equal("  textBox1 TextBox \"Tap to robot tag\" background=#FFC80037", Element(phone.Run("show"), "textBox1"));
            phone.Run("type IpBox ::1");
            phone.Run("type PortBox " + Port);
            phone.Run("type ApBox RobotNet");
            Assert.Contains("task ConnectionSettingsTask ConnectionSettingsType=WiFi", phone.Run("tap Button1"));
            // Connecting to the IPv6 loopback is expected to open settings and show "NoData".
            Assert.Equal("  textBox1 TextBox \"NoData\" background=#FFC80037", Element(phone.Run("show"), "textBox1"));
        }

        [Theory]
        [InlineData("127.0.0.1")]
        [InlineData("localhost")]
        public void ConnectSendsVersionAndAnimatesButton(string host)
        {
            PhoneEngine phone = Connected(host);
            // The first datagram after a connect is a version line whose number has the form
            // digits.digits.
            Assert.Matches("^StandIn\\.1\\.0 : \\d+\\.\\d+", Receive());
            List<string> shown = phone.Run("show");
            Assert.Equal("  Button1 Button \"-  -  -\" background=#FF0000FF", Element(shown, "Button1"));
            Assert.Equal("  textBox1 TextBox \"RobotNet\" background=#FF00C837", Element(shown, "textBox1"));
        }

        [Fact]
        public void TagTextIsResentUntilTheRobotAnswersAndTheAnswerIsShown()
        {
            PhoneEngine phone = Connected("127.0.0.1");
            // Discards the version line so that the next receive gets the tag text.
            Receive();
            phone.Run("tag " + UriTag("forward"));
            Assert.Equal("forward", Receive());
            Assert.Contains("\"1: forward\" background=#FFC80037", Element(phone.Run("show"), "textBox1"));
            // After 4300 ms with no answer, the same text is expected to be sent again.
            phone.Run("wait 4300");
            IPEndPoint from = null;
            robot.Client.ReceiveTimeout = 3000;
            Assert.Equal("forward", Encoding.UTF8.GetString(robot.Receive(ref from)));
            // The answer goes back to the endpoint that the resend came from.
            robot.Send(Encoding.UTF8.GetBytes("turning"), from);
            phone.Run("wait 300");
            Assert.Contains("\"1: turning\" background=#FF00C837", Element(phone.Run("show"), "textBox1"));
        }

        [Fact]
        public void PhoneNearAndLeavingShowOnTheButton()
        {
            PhoneEngine phone = Connected("127.0.0.1");
            // A nearby phone shows "o  O  o" on the button, and untag brings back the idle dashes.
            phone.Run("peer");
            Assert.Contains("\"o  O  o\"", Element(phone.Run("show"), "Button1"));
            phone.Run("untag");
            Assert.Contains("\"-  -  -\"", Element(phone.Run("show"), "Button1"));
        }

        [Fact]
        public void LaunchByRobotLinkKeepsTheAddressForTheNextTag()
        {
            // The second argument launches the app with a robot link. The first line is the
            // navigation carrying it in the msg query.
            PhoneEngine phone = new PhoneEngine("PhoneApp2", "robot://localhost:4712?LaunchNet");
            Assert.StartsWith("page /MainPage.xaml?msg=", phone.Lines[0]);
            Assert.Equal("  PortBox TextBox \"4712\"", Element(phone.Run("show"), "PortBox"));
            // A plain tag that follows leaves the host, port and access point taken from the
            // launch link.
            phone.Run("tag " + UriTag("plain"));
            List<string> shown = phone.Run("show");
            Assert.Equal("  IpBox TextBox \"localhost\"", Element(shown, "IpBox"));
            Assert.Equal("  PortBox TextBox \"4712\"", Element(shown, "PortBox"));
            Assert.Equal("  ApBox TextBox \"LaunchNet\"", Element(shown, "ApBox"));
            // A launch link with no port leaves the status red.
            phone = new PhoneEngine("PhoneApp2", "robot://localhost");
            Assert.Contains("background=#FFC80037", Element(phone.Run("show"), "textBox1"));
        }
    }
}
