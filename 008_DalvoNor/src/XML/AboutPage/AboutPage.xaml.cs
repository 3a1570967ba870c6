/*
 * An about page that shows the app's version, opens an email composer on tap, and can swap its
 * body for a privacy statement. Opening the privacy view through the tap handler sets the IsPP
 * flag, so that the next back-key press restores the about view instead of leaving the page.
 */
using Microsoft.Phone.Tasks;
using DalvoNor.Resources;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace DalvoNor.XML.AboutPage
{
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();

            // The version text is filled on Loaded, after InitializeComponent has created the
            // named controls.
            this.Loaded += new RoutedEventHandler(AboutPageLoaded);
        }

        private void AboutPageLoaded(object sender, RoutedEventArgs e)
        {
            // Parses the executing assembly's full name to read its version, so the text becomes
            // the localized version label, a space, then a value such as 1.0.0.0.
            var appName = new System.Reflection.AssemblyName(System.Reflection.Assembly.GetExecutingAssembly().FullName);
            m_TextBlockVersion.Text = AppResources.version + " " + appName.Version;
        }

        private void OnTextBlockTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Opens the system email composer with the recipient filled in; the user still writes
            // and sends the message.
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "support@app-support.example";
            emailComposeTask.Show();
        }

        private void OnButtonLinkClick(object sender, RoutedEventArgs e)
        {
            m_GridPageBody.Visibility = Visibility.Collapsed;
            m_TextBlockPrivacy.Visibility = Visibility.Visible;
            m_TextBlockTitle.Text = DalvoNor.Resources.AppResources.privacystatement;
        }

        private void OnTextBlockPS(object sender, System.Windows.Input.GestureEventArgs e)
        {
            m_GridPageBody.Visibility = Visibility.Collapsed;
            m_TextBlockPrivacy.Visibility = Visibility.Visible;
            m_TextBlockTitle.Text = DalvoNor.Resources.AppResources.privacystatement;
            m_TextBlockPrivacyS.Visibility = Visibility.Collapsed;
            
            // English keeps the title's current size; French gets its own resize value, and any
            // other language gets the shared resize value.
            if (!HelperClasses.ConstantsFontSize.IsItEnglish())
            {
                if (HelperClasses.ConstantsFontSize.IsItFrench())
                    m_TextBlockTitle.FontSize = HelperClasses.ConstantsFontSize.AboutPageFrenchResizeFont;
                else
                    m_TextBlockTitle.FontSize = HelperClasses.ConstantsFontSize.AboutPageResizeFont;
            }

            // Marks the privacy view as open so that OnBackKeyPress can undo these changes.
            IsPP = true;
        }

        private bool IsPP;
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the privacy view is open, this restores every element the tap handler changed,
            // including the title size and the secondary text block. Setting Cancel to true keeps
            // the page open; otherwise back navigation goes ahead normally.
            if (IsPP==true)
            {
                IsPP = false;
                m_GridPageBody.Visibility = Visibility.Visible;
                m_TextBlockPrivacy.Visibility = Visibility.Collapsed;
                m_TextBlockTitle.Text = DalvoNor.Resources.AppResources.about;
                m_TextBlockTitle.FontSize = HelperClasses.ConstantsFontSize.AboutPageNormalFont;
                m_TextBlockPrivacyS.Visibility = Visibility.Visible;
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }
    }
}
