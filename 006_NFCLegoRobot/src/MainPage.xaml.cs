/*
 * Makes the page turn white with black text while an NFC device is in range, and black with white
 * text once it leaves, focusing the primary camera with flash on as a device arrives. The flash is
 * set and the proximity handlers are attached only after the camera reports it is initialized, so
 * no proximity event is handled before then. The handlers queue colour changes through the page
 * dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Windows.Networking.Proximity;
using Microsoft.Devices;

namespace NFCLegoRobot
{
    public partial class MainPage : PhoneApplicationPage
    {
        private ProximityDevice prDevice;
        private PhotoCamera pC;

        /// <summary>
        /// failC is opaque black and okC opaque white; the constructor gives them to the brushes
        /// the proximity handlers reuse.
        /// </summary>
        Color failC = Color.FromArgb(255, 0, 0, 0);
        Color okC = Color.FromArgb(255, 255, 255, 255);

        SolidColorBrush sBWhite = new SolidColorBrush();
        SolidColorBrush sBlack = new SolidColorBrush();
        SolidColorBrush sB = new SolidColorBrush();

        public MainPage()
        {
            InitializeComponent();
            InitCamera();

            sBlack.Color = failC;
            sBWhite.Color = okC;
        }

        private void InitCamera() {
            pC = new Microsoft.Devices.PhotoCamera(Microsoft.Devices.CameraType.Primary);

            // Event is fired when the PhotoCamera object has been initialized.
            pC.Initialized += new EventHandler<Microsoft.Devices.CameraOperationCompletedEventArgs>(pC_Initialized);

            pC.IsFlashModeSupported(FlashMode.On);

            VideoBrush oVideoBrush = new VideoBrush();
            oVideoBrush.SetSource(pC);
        }

        void pC_Initialized(object sender, Microsoft.Devices.CameraOperationCompletedEventArgs e)
        {
            pC.FlashMode = Microsoft.Devices.FlashMode.On;

            //start proximity detection
            prDevice = ProximityDevice.GetDefault();
            // Without a proximity device no handlers are attached, so the page never changes
            // colour.
            if (prDevice == null)
            {
                return;
            }
            prDevice.DeviceArrived += new DeviceArrivedEventHandler(prDevice_DeviceArrived);
            prDevice.DeviceDeparted += new DeviceDepartedEventHandler(prDevice_DeviceDeparted);
        }

        void prDevice_DeviceDeparted(ProximityDevice sender)
        {
            // Any exception from cancelling focus is swallowed so the colour switch below still
            // runs.
            try
            {
                pC.CancelFocus();
            }
            catch (Exception e)
            {
            }

            // BeginInvoke queues the update on the page's UI thread, because this handler may run
            // on another thread.
            Dispatcher.BeginInvoke(delegate
            {
                T1.Foreground = sBWhite;
                T2.Foreground = sBWhite;
                LayoutRoot.Background = sBlack;
            });
        }

        void prDevice_DeviceArrived(ProximityDevice sender)
        {
            // Focus errors are ignored so the display still turns white.
            try
            {
                pC.Focus();
            }
            catch (Exception e)
            {
            }

            Dispatcher.BeginInvoke(delegate
            {
                sB.Color = okC;
                T1.Foreground = sBlack;
                T2.Foreground = sBlack;
                LayoutRoot.Background = sBWhite;
            });
        }
    }
}
