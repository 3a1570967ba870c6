/*
 * Builds a pivot page that describes each NDEF record of a tag, one pivot item per record. The
 * constructor reads an NFCtag from PhoneApplicationService state under "taginfo", asks NdefLibrary
 * for each record's specialized type, and fills a StackPanel with text lines for that type's
 * fields. A record whose type matches no branch, or whose parsing throws, gets a message that the
 * tag is not in standard NDEF format. OnNavigatedTo separately sets the page's DataContext to the
 * view model's shared tag if none is set.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Windows.Storage;
using Windows.Storage.Streams;
using NdefLibrary.Ndef;
using Windows.Networking.Proximity;
using System.Text;
using System.Runtime.Serialization.Json;

namespace nfc_Commander
{
    public partial class tagdata : PhoneApplicationPage
    {

        /// <summary>
        /// Tag taken from application state in the constructor; its records list decides how many
        /// pivot items the page gets.
        /// </summary>
        NFCtag tag;

        public tagdata()
        {
            InitializeComponent();

            // The previous page must have stored an NFCtag under "taginfo" before this page is
            // built; if the key is missing or holds another type, the constructor throws before
            // any pivot item is added.
            tag = PhoneApplicationService.Current.State["taginfo"] as NFCtag;

            // Gives 1-based headers: a tag with three records yields pivot items named record1,
            // record2 and record3.
            int cont = 1;

            foreach (NdefRecord record in tag.records)
            {
                string header = "record" + cont.ToString();
                cont++;

                // One pivot item per record, even for records that fail to parse, because the
                // finally block always attaches it.
                var test = new PivotItem();
                test.Header = header;
                StackPanel panel = new StackPanel();
                
                try
                {
                    // Yields a single Type, and the branches below compare it by exact equality,
                    // so each record runs at most one branch and their order does not change the
                    // result.
                    Type recordType = record.CheckSpecializedType(true);
                    // Added before any branch, so it shows even for unknown types. If a later step
                    // throws, this line stays in the panel and the catch appends the fallback
                    // message below it. If detection itself throws, only the fallback appears.
                    var typeText = new TextBlock(){Text = "Record type: "+System.Text.Encoding.UTF8.GetString(record.Type,0,record.Type.Length)};
                    typeText.TextWrapping = TextWrapping.Wrap;
                    typeText.Margin = new Thickness(10, 0, 10, 0);
                    panel.Children.Add(typeText);
                    if (recordType == typeof(NdefSmsRecord))
                    {
                        // Each branch re-parses the generic record as its specialized class to
                        // read typed fields; a malformed payload throws in that constructor and
                        // lands in the catch.
                        NdefSmsRecord smsRecord = new NdefSmsRecord(record);
                        var b = new TextBlock(){Text = "send SMS to: "+smsRecord.SmsNumber};
                        b.TextWrapping = TextWrapping.Wrap;
                        b.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(b);

                        var x = new TextBlock(){Text = "SMS body: "+smsRecord.SmsBody};
                        x.TextWrapping = TextWrapping.Wrap;
                        x.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(x);
                    }
                    else if (recordType == typeof(NdefMailtoRecord))
                    {
                        // Mailto records show three lines (address, subject and body), each with a
                        // 20-unit top margin like the other detail lines in this branch group.
                        NdefMailtoRecord mailRecord = new NdefMailtoRecord(record);

                        var b = new TextBlock(){Text = "send email to: "+mailRecord.Address};
                        b.TextWrapping = TextWrapping.Wrap;
                        b.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(b);

                        var s = new TextBlock(){Text = "Subject: "+mailRecord.Subject};
                        s.TextWrapping = TextWrapping.Wrap;
                        s.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(s);

                        var m = new TextBlock(){Text = "email body: "+mailRecord.Body};
                        m.TextWrapping = TextWrapping.Wrap;
                        m.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(m);

                    }
                    else if (recordType == typeof(NdefTelRecord))
                    {
                        // Telephone records show only the number to call.
                        NdefTelRecord telefono = new NdefTelRecord(record);

                        var t = new TextBlock(){Text = "call: "+telefono.TelNumber};
                        t.TextWrapping = TextWrapping.Wrap;
                        t.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(t);
                    }
                    else if (recordType == typeof(NdefNokiaAccessoriesRecord))
                    {
                        // Accessory records show the product name and the serial number.
                        NdefNokiaAccessoriesRecord naRecord = new NdefNokiaAccessoriesRecord(record);

                        var a = new TextBlock(){Text = "Accessorie: "+naRecord.ProductName};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(a);

                        var ans = new TextBlock() { Text = "Serial Number: " + naRecord.SerialNumber };
                        ans.TextWrapping = TextWrapping.Wrap;
                        ans.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(ans);
                        
                    }
                    else if (recordType == typeof(NdefWpSettingsRecord))
                    {
                        // Settings records show only which settings app the tag opens.
                        NdefWpSettingsRecord wpSettings = new NdefWpSettingsRecord(record);

                        var a = new TextBlock(){Text = "Setting: "+wpSettings.SettingsApp};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(a);
                    }
                    else if (recordType == typeof(NdefNearSpeakRecord))
                    {
                        // No fields are parsed for this type; the page shows only a message asking
                        // the user to install another app to read it.
                        var a = new TextBlock(){Text = "Please download NearSpeak app from the store to read this tag"};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(a);
                    }
                    else if (recordType == typeof(NdefUriRecord))
                    {
                        // Plain URI records show the URI alone with a 15-unit top margin.
                        NdefUriRecord uriRecord = new NdefUriRecord(record);

                        var a = new TextBlock(){Text = "URI: "+uriRecord.Uri};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 15, 10, 0);
                        panel.Children.Add(a);

                    }
                    else if (recordType == typeof(NdefSpRecord))
                    {
                        // Smart-poster records expand into several lines: the URI, the number of
                        // titles, each title with its language code, and then the action and MIME
                        // type if present.
                        NdefSpRecord spRecord = new NdefSpRecord(record);

                        var uri = new TextBlock(){Text = "URI: "+spRecord.Uri};
                        uri.TextWrapping = TextWrapping.Wrap;
                        uri.Margin = new Thickness(10, 20, 10, 0);
                        panel.Children.Add(uri);

                        var title = new TextBlock() { Text = "Titles: " + spRecord.TitleCount() };
                        title.TextWrapping = TextWrapping.Wrap;
                        title.Margin = new Thickness(10, 15, 10, 10);
                        panel.Children.Add(title);

                        // 1-based numbering, so two titles appear as "1. language code" and "2.
                        // language code", each followed by its text.
                        int i = 1;
                        foreach (NdefTextRecord txtRecord in spRecord.Titles)
                        {
                            var lc = new TextBlock() { Text = i.ToString() + ". language code: " + txtRecord.LanguageCode };
                            lc.TextWrapping = TextWrapping.Wrap;
                            panel.Children.Add(lc);

                            var s = new TextBlock() { Text = "Title: " + txtRecord.Text };
                            s.TextWrapping = TextWrapping.Wrap;
                            // Title text uses a left margin of 0 and a larger bottom margin so
                            // each numbered title is spaced from the next.
                            s.Margin = new Thickness(0, 5, 10, 15);
                            panel.Children.Add(s);
                            i++;
                        }

                        // Action and MIME type are optional in a smart poster; each line is added
                        // only when the record reports that part as in use.
                        if (spRecord.ActionInUse())
                        {
                            var act = new TextBlock() { Text = "Action set: " + spRecord.NfcAction };
                            act.TextWrapping = TextWrapping.Wrap;
                            act.Margin = new Thickness(10, 15, 10, 0);
                            panel.Children.Add(act);
                        }
                        if (spRecord.MimeTypeInUse())
                        {
                            var type = new TextBlock() { Text = "mime type: " + spRecord.NfcMimeType };
                            type.TextWrapping = TextWrapping.Wrap;
                            type.Margin = new Thickness(10, 15, 10, 0);
                            panel.Children.Add(type);
                        }

                    }
                    else if (recordType == typeof(NdefTextRecord))
                    {
                        // Text records show the text, its language code and its encoding, added in
                        // that order below.
                        NdefTextRecord ndefTextRecord = new NdefTextRecord(record);

                        var a = new TextBlock(){Text = "Text: "+ndefTextRecord.Text};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 15, 10, 0);
                        var l = new TextBlock() { Text = "Language code: " + ndefTextRecord.LanguageCode };
                        l.TextWrapping = TextWrapping.Wrap;
                        l.Margin = new Thickness(10, 15, 10, 0);
                        // Only two labels exist: any value other than Utf8 is shown as UTF-16.
                        string coding = ndefTextRecord.TextEncoding == NdefTextRecord.TextEncodingType.Utf8 ? "UTF-8" : "UTF-16";
                        var t = new TextBlock() { Text = "Encoding: " + coding };
                        t.TextWrapping = TextWrapping.Wrap;
                        t.Margin = new Thickness(10, 15, 10, 0);

                        // The three blocks are built first and added here, so the on-screen order
                        // is text, language, encoding.
                        panel.Children.Add(a);
                        panel.Children.Add(l);
                        panel.Children.Add(t);

                    }
                    else if (recordType == typeof(NdefSpActRecord))
                    {
                        // Smart-poster action records show only the action value.
                        NdefSpActRecord actRecord = new NdefSpActRecord(record);

                        var a = new TextBlock(){Text = "Action: "+actRecord.NfcAction};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 15, 10, 0);
                        panel.Children.Add(a);

                    }
                    else if (recordType == typeof(NdefSpSizeRecord))
                    {
                        // Size records show the numeric size converted to a string.
                        NdefSpSizeRecord sizeRecord = new NdefSpSizeRecord(record);

                        var a = new TextBlock(){Text = "Size: "+sizeRecord.NfcSize.ToString()};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 15, 10, 0);
                        panel.Children.Add(a);
                    }
                    else if (recordType == typeof(NdefSpMimeTypeRecord))
                    {
                        // MIME type records show only the type string.
                        NdefSpMimeTypeRecord mimeTypeRecord = new NdefSpMimeTypeRecord(record);

                        var a = new TextBlock(){Text = "Mime type: "+mimeTypeRecord.NfcMimeType};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 15, 10, 0);
                        panel.Children.Add(a);
                    }
                    else if (recordType == typeof(NdefLaunchAppRecord))
                    {
                        // Launch-app records show one line per platform and app-id pair, then the
                        // arguments. With no platform entries only the arguments line appears.
                        NdefLaunchAppRecord launchAppRecord = new NdefLaunchAppRecord(record);
                        
                        foreach (KeyValuePair<string, string> item in launchAppRecord.PlatformIds)
                        {
                            var p = new TextBlock(){Text = "Plaform: "+item.Key+ "      app ID: "+ item.Value };
                            p.TextWrapping = TextWrapping.Wrap;
                            p.Margin = new Thickness(10, 15, 10, 0);
                            panel.Children.Add(p);
                        }
                        var a = new TextBlock(){Text = "Arguments: "+launchAppRecord.Arguments};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 15, 10, 0);
                        panel.Children.Add(a);
                        
                    }
                    else if (recordType == typeof(NdefAndroidAppRecord))
                    {
                        // Android app records show only the package name.
                        NdefAndroidAppRecord androidApp = new NdefAndroidAppRecord(record);

                        var p = new TextBlock(){Text = "Package: "+androidApp.PackageName};
                        p.TextWrapping = TextWrapping.Wrap;
                        p.Margin = new Thickness(10, 15, 10, 0);
                        panel.Children.Add(p);
                    }
                    else
                    {
                        // Reached when the detected type equals none of the branch types above;
                        // the message matches the catch block's so both cases look the same to the
                        // user.
                        var a = new TextBlock(){Text = "This tag is not written with standar NDEF format. Search for an application that can read this type of tag"};
                        a.TextWrapping = TextWrapping.Wrap;
                        a.Margin = new Thickness(10, 15, 10, 0);
                        panel.Children.Add(a);
                    }
                }
                catch
                {
                    // Any exception from type detection, type-name decoding or a specialized
                    // constructor ends here. Lines already added before the failure stay, and this
                    // message is appended after them.
                    var a = new TextBlock(){Text = "This tag is not written with standar NDEF format. Search for an application that can read this type of tag"};
                    a.TextWrapping = TextWrapping.Wrap;
                    a.Margin = new Thickness(10, 15, 10, 0);
                    panel.Children.Add(a);
                }
                finally
                {
                    // Runs on success and failure alike, so every record gets exactly one pivot
                    // item and the count of pivot items always equals the count of records.
                    test.Content = panel;
                    recordpivot.Items.Add(test);
                }
            }
            
        }

        /// <summary>
        /// DataContext is assigned only when empty, so a context set earlier survives repeated
        /// navigation to this page. It comes from App.ViewModel.newtag, which nothing here ties to
        /// the tag read from state in the constructor.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (DataContext == null)
            {
                DataContext = App.ViewModel.newtag;
            }
        }




        
    }
}
