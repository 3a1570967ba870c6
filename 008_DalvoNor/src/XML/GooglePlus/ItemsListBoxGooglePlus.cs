/*
 * Plain data holder for one item, with four string properties: object type, display name, ID and
 * image path. It has no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Windows.Storage;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using DalvoNor.HelperClasses;
using System.Device.Location;
using System.Net.NetworkInformation;
using System.Windows.Controls.Primitives;
using System.Runtime.Serialization.Json;
using Windows.Phone.Speech.Recognition;
using Newtonsoft.Json;
using TweetSharp;
using DalvoNor.XML.GooglePlus;



namespace DalvoNor.XML.GooglePlus
{
    class ItemsListBoxGooglePlus
    {
        public string GoogleObjectType { get; set; }

        public string GoogleDisplayName { get; set; }

        public string GoogleID { get; set; }

        public string GoogleImagePath { get; set; }

    }
}
