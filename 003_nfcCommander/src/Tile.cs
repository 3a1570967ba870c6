/*
 * Holds one menu tile's caption and image path; MainViewModel fills its four tile lists with
 * these.
 */
using System;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Threading;
using System.IO.IsolatedStorage;

namespace nfc_Commander
{
    public class Tile
    {
        public String Title { get; set; }
        public String ImagePath { get; set; }
    }

    

    
}
