/*
 * Holds a user name and an image path as a plain settable pair, with no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DalvoNor.Resources;
using TweetSharp;
using System.Device.Location;
using System.Windows.Threading;
using DalvoNor.FavouriteHistoryClasses;
using NdefLibrary.Ndef;
using System.IO.IsolatedStorage;
using System.Windows.Resources;



namespace DalvoNor.XML.SocialPages
{
    public class TwitterItem
    {
        public string UserName { get; set; }
        public string ImagePath { get; set; }
    }
}
