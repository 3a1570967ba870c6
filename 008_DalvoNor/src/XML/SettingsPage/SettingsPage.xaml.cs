/*
 * Keeps a toggle switch in step with the App-wide AllowGps flag. When the switch loads, it takes
 * its state from the flag. Only after that are the Checked and Unchecked handlers attached, and
 * they write the new state back.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace DalvoNor.XML.SettingsPage
{


    public partial class SettingsPage : PhoneApplicationPage
    {

        public SettingsPage()
        {
            InitializeComponent();

            m_ToggleSwitchUseGPS.Loaded += new RoutedEventHandler(m_ToggleSwitchUseGPS_Loaded);
        }

        #region On Button Loaded

        private void m_ToggleSwitchUseGPS_Loaded(object sender, RoutedEventArgs e)
        {
            // IsChecked is set before the handlers are attached, so this first sync does not write
            // back to AllowGps.
            m_ToggleSwitchUseGPS.IsChecked = (Application.Current as App).AllowGps;

            m_ToggleSwitchUseGPS.Checked += new EventHandler<RoutedEventArgs>(ToggleSwitchUseGPS_StateChangedChecked);

            m_ToggleSwitchUseGPS.Unchecked += new EventHandler<RoutedEventArgs>(ToggleSwitchUseGPS_StateChangedUnCheked);
        
        }

        #endregion 

        #region On State Changed

        private void ToggleSwitchUseGPS_StateChangedUnCheked(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).AllowGps = false;
        }

        private void ToggleSwitchUseGPS_StateChangedChecked(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).AllowGps = true;
        }

        #endregion
    }
}
