/*
 * Intercepts incoming navigation URIs and turns custom-scheme launches into app actions before any
 * page is chosen. MapUri URL-decodes the URI into tempUri and branches on substrings. An alarm
 * link maps to the alarm page, a play link looks up a song by name in the media library, and a
 * pause link toggles playback. Any other URI containing "sms" opens an SMS composer. Most handled
 * branches land on the main page, and a URI that no branch returns for is passed through
 * unchanged.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DalvoNor.Resources;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

using Windows.Networking.Proximity;
using System.Device.Location;
using Windows.Storage;



using DalvoNor.HelperClasses;
using DalvoNor.GoogleAddress;

using Microsoft.Phone.Tasks;
using Windows.System;
using Microsoft.Phone;

using Microsoft.Phone.Maps.Controls;
using Newtonsoft.Json;

using Microsoft.Devices;

using System.Net.NetworkInformation;
using Microsoft.Xna.Framework.Media;


using Facebook;

namespace DalvoNor
{
    class CustomUriMapper : UriMapperBase
    {
        /// <summary>
        /// Decoded text of the URI being mapped; overwritten on every MapUri call, so it only
        /// reflects the latest navigation.
        /// </summary>
        string tempUri;
            
        public override Uri MapUri(Uri uri)
        {
            // Decoding first lets percent-escaped text match, so "%20" in a song name becomes a
            // space before the name comparison below.
            tempUri = System.Net.HttpUtility.UrlDecode(uri.ToString());

            // Checked before "sms", so a URI containing both strings is handled only here; one
            // matching none of the sub-branches falls through to the final return of the original
            // uri.
            if (tempUri.Contains("nokianfcwriter"))
            {
                if (tempUri.Contains("nokianfcwriter://alarm="))
                {
                    try
                    {
                        return new Uri("/XML/AlarmClock/ReadyAlarm.xaml", UriKind.Relative);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(AppResources.sorrysomethingwentwrong, AppResources.Oops, MessageBoxButton.OK);
                    }
                }



                if (tempUri.Contains("nokianfcwriter://play/song="))
                {
                    try
                    {
                        string SearchSong;
                        SearchSong = tempUri.Substring(tempUri.IndexOf("nokianfcwriter://play/song=") + 27, tempUri.Length - (tempUri.IndexOf("nokianfcwriter://play/song=") + 27));
                        bool isfind = false;
                        MediaLibrary library = new MediaLibrary();
                        foreach (Song song in library.Songs)
                        {
                            // Exact, case-sensitive title comparison; the first matching song is
                            // played and the loop stops.
                            if (song.Name == SearchSong)
                            {
                                MediaPlayer.Play(song);
                                isfind = true;
                                break;
                            }
                        }
                        if (isfind == false)
                        {
                            MessageBoxResult result = MessageBox.Show("Nokia NFC Writer can't find this song on your device. Would you like to search for it in Store.", "Oops...", MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                // The launch is not awaited, so MapUri goes on to return the main
                                // page while the store search opens; the song name is inserted
                                // into the query as-is.
                                Launcher.LaunchUriAsync(new Uri("zune:search?keyword=" + SearchSong + "&contenttype=music"));
                            }
                        }

                        
                    }
                    catch (Exception)
                    {
                       MessageBox.Show(AppResources.NokiaNFCWritercould, AppResources.Oops, MessageBoxButton.OK);
                       return new Uri("/MainPage.xaml", UriKind.Relative);
                    }
                    try
                    {
                        // Whether or not the song was found, the play branch navigates to the main
                        // page.
                        return new Uri("/MainPage.xaml", UriKind.Relative);
                    }
                    catch (Exception)
                    {
                    }

                }
                if (tempUri.Contains("nokianfcwriter://pause/")) 
                try
                {
                    // Acts only when the App flag is set and clears it afterwards, so a repeated
                    // pause link does nothing until something sets the flag again.
                    if ((Application.Current as App).IsMediaPlayerLaunch)
                    {
                        // A playing player is paused; otherwise the whole library is queued, or a
                        // message is shown when it holds no songs.
                        if (MediaPlayer.State == MediaState.Playing)
                        {
                            MediaPlayer.Pause();
                        }
                        else
                        {
                            MediaLibrary library = new MediaLibrary();
                            if (library.Songs.Count < 1)
                            {
                                MessageBox.Show(AppResources.NokiaNFCWritersongs, AppResources.Oops, MessageBoxButton.OK);
                            }
                            else
                            {
                                MediaPlayer.Play(library.Songs);
                            }
                        } 
                        (Application.Current as App).IsMediaPlayerLaunch = false;
                    }
                    return new Uri("/MainPage.xaml", UriKind.Relative);
                }
                catch (Exception)
                {
                    MessageBox.Show(AppResources.sorrysomethingwentwrong, AppResources.Oops, MessageBoxButton.OK);
                }
            }
            else if (tempUri.Contains("sms"))
            {
                try
                {
                    SmsComposeTask smsTask = new SmsComposeTask();

                    // To is the text between "sms:" (4 chars) and "?body=", and Body is everything
                    // after "?body=" (6 chars): "sms:12345?body=Hi" gives To "12345" and Body
                    // "Hi". Without "?body=", the negative length throws, and the catch shows an
                    // error and returns the main page.
                    smsTask.To = tempUri.Substring(tempUri.IndexOf("sms:") + 4, tempUri.IndexOf("?body=") - (tempUri.IndexOf("sms:") + 4));
                    smsTask.Body = tempUri.Substring(tempUri.IndexOf("?body=") + 6, tempUri.Length - (tempUri.IndexOf("?body=") + 6));
                    smsTask.Show();

                    return new Uri("/MainPage.xaml", UriKind.Relative);
                }
                catch (Exception)
                { MessageBox.Show(AppResources.sorrysomethingwentwrong, AppResources.Oops, MessageBoxButton.OK);
                return new Uri("/MainPage.xaml", UriKind.Relative);
                }
            }


            // default map to the supplied URI
            return uri;
        }
    }
}
