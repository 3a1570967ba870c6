using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NFCLegoRobot
{
    public partial class App : Application
    {
        /// <summary>
        /// The root frame of the Windows Phone application.
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
        }

        // Set the root visual once the first page is shown
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
