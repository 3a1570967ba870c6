/*
 * Shows one of six fixed entries picked by the "Id" query-string value. Each entry sets a date
 * text, a resource text and an image, and then either stores a page path on the link button's Tag
 * or collapses the button. OnButtonLinkClick later reads that Tag and navigates to it, so the Tag
 * set here is the only link between the two methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DalvoNor.Resources;

namespace DalvoNor.XML
{
    public partial class PopularIdea : PhoneApplicationPage
    {
        public PopularIdea()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // With no "Id" key, or a value other than "1" to "6", no control is touched and the
            // page keeps the values its XAML gives.
            if (NavigationContext.QueryString.ContainsKey("Id"))
            {
                string m_p = NavigationContext.QueryString["Id"];

                switch (m_p)
                {
                    case "1":

                        m_TextBlockDate.Text = "12/17/2012";

                        m_TextBlockContent.Text = AppResources.FirstPopularIdea;
                        m_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/popular/ThisPerson.jpg", UriKind.Relative));
                        // The relative page path stored here is what OnButtonLinkClick turns into
                        // a navigation URI.
                        m_ButtonLink.Tag = "/XML/ContactWeb/SendTextMessagePage.xaml";

                        break;
                        
                    case "2":
                        
                        m_TextBlockDate.Text = "11/30/2012"; 
                        m_TextBlockContent.Text = AppResources.SecondPopularIdea;
                         m_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/popular/thisperson3.jpg", UriKind.Relative));
                        m_ButtonLink.Tag = "/XML/ContactWeb/OpenWebpage.xaml";

                        break;

                    case "3":
                       
                        m_TextBlockDate.Text = "12/08/2012";
                        m_TextBlockContent.Text = AppResources.ThirdPopularIdea + "";
                         m_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/popular/ThisPerson2.jpg", UriKind.Relative));
                       
                        m_ButtonLink.Tag = "/XML/ContactWeb/OpenWebpage.xaml";

                        break;

                    case "4":
                        
                       
                        m_TextBlockDate.Text = "11/12/2012";
                        m_TextBlockContent.Text = AppResources.FourthPopularIdea;
                         m_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/popular/thispesrson4.jpg", UriKind.Relative));
                        // Entries 4 and 5 collapse the button instead of giving it a Tag, so there
                        // is no link to follow for them.
                        m_ButtonLink.Visibility = System.Windows.Visibility.Collapsed;

                        break;

                    case "5":

                        m_TextBlockDate.Text = "11/08/2012";
                        m_TextBlockContent.Text = AppResources.FifthPopularIdea;
                         m_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/popular/ThisPerson5.jpg", UriKind.Relative));
                        m_ButtonLink.Visibility = System.Windows.Visibility.Collapsed;
                        break;

                    case "6":
                        m_TextBlockDate.Text = "11/21/2012"; 
                        m_TextBlockContent.Text = AppResources.SixthPopularIdea;
                        m_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/popular/ThisPerson6.jpg", UriKind.Relative));
                               
                     
                        m_ButtonLink.Tag = "/XML/SocialPages/FoursquareCheckInPage.xaml";

                          break;

                }

              
            }
        }

        private void OnButtonLinkClick(object sender, RoutedEventArgs e)
        {
            // The sender is cast straight to Button, and its Tag string is used as a relative URI;
            // for entry 2 that is "/XML/ContactWeb/OpenWebpage.xaml".
            Button m_b = (Button)sender;

            NavigationService.Navigate(new Uri(m_b.Tag.ToString(), UriKind.Relative));
        }
    }
}
