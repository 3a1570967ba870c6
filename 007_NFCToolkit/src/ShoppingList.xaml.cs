using System;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NFCToolkit
{
    /// <summary>
    /// The shopping list a tag hands over: its launch arguments after "NFCT:SL:", one item per
    /// comma. Opened without a tag, the list is empty.
    /// </summary>
    public partial class ShoppingList : PhoneApplicationPage
    {
        public ShoppingList()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            ShoppingListBox.ItemsSource = ListFromTag.Items(App.ShoppingListFromTag, "NFCT:SL");
        }
    }

    /// <summary>The items a list tag carries after its marker, e.g. "NFCT:SL:milk,bread".</summary>
    public static class ListFromTag
    {
        public static string[] Items(string launchArgs, string marker)
        {
            if (launchArgs == null || !launchArgs.Contains(marker))
            {
                return new string[0];
            }
            return launchArgs.Substring(launchArgs.IndexOf(marker) + marker.Length).TrimStart(':').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
