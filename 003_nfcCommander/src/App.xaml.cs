using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using nfc_Commander.ViewModels;

namespace nfc_Commander
{
    public partial class App : Application
    {
        private static MainViewModel viewModel = null;

        /// <summary>
        /// The view model of the tile lists and of the tag last read, created on first use.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get { return viewModel ?? (viewModel = new MainViewModel()); }
        }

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
