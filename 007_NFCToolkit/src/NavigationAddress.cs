using System;
using System.Windows.Input;

namespace NFCToolkit
{
    /// <summary>
    /// A saved address to navigate to: its text, its coordinates as text and the name shown for it.
    /// Stored as JSON in the settings under "SavedAdressesListString".
    /// </summary>
    public class NavigationAddress
    {
        public string AdressString { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string AdressForNavigationName { get; set; }
    }

    /// <summary>
    /// Hands a route to the navigation app: with useParameterOnly the route is NavigationLinkExtra,
    /// else the parameter given to Execute.
    /// </summary>
    public class NavigationForNFCCommand : ICommand
    {
        public string NavigationLinkExtra { get; set; }
        public bool useParameterOnly { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            var route = useParameterOnly ? NavigationLinkExtra : Convert.ToString(parameter);
            await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-drive-to:?destination.name=" + route));
        }
    }
}
