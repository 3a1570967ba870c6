/*
 * Describes one mix in a group: its name, id, app-to-app URI and thumbnail URI. UpdateInterval
 * returns a freshly randomized time-span string on every read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace NFCToolkit.Helpers
{
    public class MixesInGroupDataClass
    {

        public string MixName
        {
            get;
            set;


        }
        public string MixId
        {
            get;
            set;


        }



        string updateInterval = "00:00:02";
        public string UpdateInterval
        {
            get
            {
                // The upper bound is exclusive, so j is 2, 3 or 4; for example, 3 gives
                // "00:00:03".
                int j = new Random().Next(2, 5);//um eine Zufallszahl zwischen 2 und 4 zu generieren
                return this.updateInterval = string.Format("00:00:0{0}", j);
            }
        }

        public Uri MixAppToAppUri { get; set; }
        public Uri MixThumbUri { get; set; }



    }
}
