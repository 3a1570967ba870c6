/*
 * Searches the phone app store for a term typed by the user or spoken to the speech recognizer,
 * and turns a chosen result into a launch-app action for writing to a tag. ExecuteSearch resets
 * the result collections and UI, then startServerRequest sends an asynchronous GET whose
 * RequestState reaches HTTPWebRequestCallBack. That callback marshals reading and parsing the HTML
 * onto the UI thread, filling ApplistSet and AppList from the result anchors. Typed searches bind
 * the results for selection, while voice searches take the first result, speak it and go straight
 * to TapNFC.xaml. ListenForSearchTerm drives recognition, asking for a yes or no when confidence
 * is low.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.Net;
using System.IO;
using Windows.Phone.Speech.Recognition;
using Windows.Phone.Speech.Synthesis;
using System.Diagnostics;

namespace NFCAppLauncher
{
    /// <summary>
    /// One search result row; Guid holds the app id already wrapped in braces, and ImageUri is the
    /// result image's src value.
    /// </summary>
    public class SearchListItem
    {
        public SearchListItem(string name, string guid, string uri)
        {
            Name = name;
            Guid = guid;
            ImageUri = uri;
        }
        public string Name { get; set; }

        public string Guid { get; set; }

        public string ImageUri { get; set; }
    }

    /// <summary>
    /// Passed as the async state of BeginGetResponse so the callback can finish the same request
    /// and knows whether the search came from voice.
    /// </summary>
    public class RequestState
    {
        public bool VoiceActivated;
        public HttpWebRequest HttpRequest;
        public RequestState()
        {
        }
    }

    /// <summary>
    /// Presents a UI to perform actions for a set of Nfc Tags used for searching the windows marketspace for older applications.
    /// </summary>
    public partial class Search : PhoneApplicationPage
    {
        /// <summary>
        /// Ids already added for the current search, used to drop repeated results; it must be
        /// cleared together with AppList.
        /// </summary>
        private HashSet<String> ApplistSet = new HashSet<string>();

        /// <summary>
        /// Results in page order; the bound list is always a ToList copy, so later clears here do
        /// not empty what is shown.
        /// </summary>
        private List<SearchListItem> AppList = new List<SearchListItem>();

        public Search()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle navigation to this page.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            ProcessAccessibilityChange();
            // Focus is queued on the dispatcher so it runs after this navigation handler returns
            // rather than during it.
            Deployment.Current.Dispatcher.BeginInvoke(() => { SearchTerm.Focus(); });
        }

        /// <summary>
        /// The term is appended to the store search query as given; the response arrives on a
        /// background thread in HTTPWebRequestCallBack.
        /// </summary>
        public void startServerRequest(string searchterm, bool voiceActivated)
        {
            RequestState rs = new RequestState();

            rs.VoiceActivated = voiceActivated;

            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(new Uri("http://www.windowsphone.com/en-us/store/search?q=" + searchterm));
            rs.HttpRequest = httpRequest;

            httpRequest.BeginGetResponse(new AsyncCallback(HTTPWebRequestCallBack), rs);
        }

        private void AppList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (e.AddedItems[0] == null) // Don't ask me why this can be null - but many other people seem to indicate it's true... http://stackoverflow.com/questions/5664656/alternative-onselectionchanged-method-when-using-listbox-in-wpmm
                return;
            
            // The Guid is the braced id built in HTTPWebRequestCallBack; the resulting action is
            // stored in App.EnQueuedData before moving to TapNFC.xaml.
            ActionItem actionItem = ActionItem.GetLaunchAppActionItem(((SearchListItem)e.AddedItems[0]).Guid);

            App.EnQueuedData = actionItem;

            NavigationService.Navigate(new Uri("/TapNFC.xaml", UriKind.Relative));

            // Clearing the selection lets the same item be chosen again, since reselecting an
            // already selected item would raise no SelectionChanged.
            SearchAppList.SelectedItem = null;  // Remove the selection immediately.
        }

        /// <summary>
        /// Runs on a background thread; the lock serialises callbacks, and the collections are
        /// cleared before the UI-thread work that refills them is queued.
        /// </summary>
        private void HTTPWebRequestCallBack(IAsyncResult result)
        {
            lock (this)
            {
                Action a = null;
                {
                    RequestState rs = (RequestState)result.AsyncState;

                    ApplistSet.Clear();
                    AppList.Clear();

                    string strResponse = "";

                    // This catch only covers failures while queuing the work; its recovery hides
                    // the progress panel and shows the no-results panel if nothing is bound.
                    try
                    {
                        Deployment.Current.Dispatcher.BeginInvoke(a=() =>
                            {
                                try
                                {
                                    WebRequest httpRequest = rs.HttpRequest;
                                    // Ending the request inside the dispatcher lambda means
                                    // network errors surface in the inner catch, after which the
                                    // UI update below still runs.
                                    WebResponse webResponse = httpRequest.EndGetResponse(result);
                                    Stream stream = webResponse.GetResponseStream();
                                    StreamReader streamReader = new StreamReader(stream);
                                    strResponse = streamReader.ReadToEnd();
                                    var doc = new HtmlDocument();
                                    doc.OptionFixNestedTags = true;
                                    doc.LoadHtml(strResponse);
                                    // SelectNodes returns null rather than an empty collection
                                    // when no anchor carries the storeSearchResult marker, hence
                                    // the check before iterating.
                                    if (doc.DocumentNode.SelectNodes("//a[@data-os2='storeSearchResult']") != null)
                                    {
                                        foreach (HtmlNode node in doc.DocumentNode.SelectNodes("//a[@data-os2='storeSearchResult']"))
                                        {
                                            string html = node.InnerHtml;
                                            HtmlAttribute valueAttribute = node.Attributes["data-ov"];

                                            string value = valueAttribute.Value;

                                            // Possible values: "[AppType];[AppGuid];...

                                            String[] valueSplit = value.Split(new char[] { ';', ' ' });

                                            // Splitting "A;B;C" on ';' and space gives
                                            // ["A","B","C"], so index 1 is the id; values with
                                            // fewer than two parts or an id already seen are
                                            // skipped.
                                            if (valueSplit == null || valueSplit.Length < 2 || ApplistSet.Contains(valueSplit[1]))
                                                continue;

                                            HtmlNode imageNode = node.SelectSingleNode("img");

                                            // Text comes in as '&#x46C7; &#x5EFA;&#x7829; &#x306D;&#x304D;' or as Name;  We want
                                            // The Name.

                                            string imageName = Utils.GetUnicodeDisplayString(imageNode.Attributes["alt"].Value);


                                            // A result is dropped when GetUnicodeDisplayString
                                            // yields null or the anchor has no inner HTML, keeping
                                            // only rows with a displayable name.
                                            if (imageName == null ||
                                               html == "")
                                                continue;

                                            string imageUri = imageNode.Attributes["src"].Value;

                                            ApplistSet.Add(valueSplit[1]); // No Duplicates allowed.
                                            // The id is wrapped in braces here, so an id X is
                                            // stored as "{X}" and later passed in that form to
                                            // GetLaunchAppActionItem.
                                            AppList.Add(new SearchListItem(imageName, "{" + valueSplit[1] + "}", imageUri));
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Debugger.Break();
                                }

                                // Typed searches only show the results; the user picks one through
                                // AppList_SelectionChanged.
                                if (!rs.VoiceActivated)
                                {
                                    if (AppList.Count > 0)
                                    {
                                        // When AppList is empty, ItemsSource stays the empty copy
                                        // bound by ExecuteSearch, so the count check below shows
                                        // the no-results panel.
                                        SearchAppList.ItemsSource = AppList.ToList<SearchListItem>();
                                    }

                                    // Display a no search results message.
                                    if (SearchAppList.ItemsSource == null || SearchAppList.ItemsSource.Count == 0)
                                    {
                                        NoSearchResultsPanel.Visibility = Visibility.Visible;
                                    }
                                }
                                else
                                {
                                    // Voice searches use only the first result; when there are
                                    // none, nothing is spoken and only the progress panel is
                                    // hidden.
                                    if (AppList.Count > 0)
                                    {
                                        ActionItem actionItem = ActionItem.GetLaunchAppActionItem(AppList[0].Guid);

                                        App.EnQueuedData = actionItem;

                                        var synthesizer = new SpeechSynthesizer();

                                        // Speech is started without awaiting, so navigation to
                                        // TapNFC.xaml happens while the sentence is still being
                                        // spoken.
                                        synthesizer.SpeakTextAsync("Found Marketplace App " + AppList[0].Name + ". Please tap a NFC tag on the back of your phone.");

                                        NavigationService.Navigate(new Uri("/TapNFC.xaml", UriKind.Relative));
                                    }
                                }

                                // Runs on every path through the lambda, including after a parse
                                // or network failure.
                                ProgressPanel.Visibility = Visibility.Collapsed;
                                SearchProgress.IsEnabled = false;
                            }); 
                    }
                    catch (Exception e)
                    {
                        Debugger.Break();
                        // Queued on the dispatcher because this catch runs on the background
                        // callback thread, where UI elements cannot be touched.
                        Deployment.Current.Dispatcher.BeginInvoke(()=> {
                            ProgressPanel.Visibility = Visibility.Collapsed;
                            SearchProgress.IsEnabled = false;
                            // Display a no search results message.
                            if (SearchAppList.ItemsSource == null || SearchAppList.ItemsSource.Count == 0)
                            {
                                NoSearchResultsPanel.Visibility = Visibility.Visible;
                            }
                        });
                    }
                }
            }

        }

        /// <summary>
        /// Shows or hides the control for voice activating a search.
        /// </summary>
        private void ProcessAccessibilityChange()
        {

            // The voice-search button is shown only while App.accessibilityEnabled is set; this is
            // evaluated on each navigation to the page.
            if (App.accessibilityEnabled)
            {
                AccessibilityButton.Visibility = Visibility.Visible;
            }
            else
            {
                AccessibilityButton.Visibility = Visibility.Collapsed;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ExecuteSearch();
        }

        private void SearchTerm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Moving focus to the page takes it off the text box before the search starts.
                base.Focus();
                ExecuteSearch();
            }

        }

        /// <summary>
        /// Executes the search.
        /// </summary>
        private void ExecuteSearch(string inputText = null, bool voiceActicated = false)
        {

            // A null inputText means a typed search, so the text box supplies the term; voice
            // searches pass the recognised text.
            string searchTerm = inputText ?? SearchTerm.Text;

            ApplistSet.Clear();
            AppList.Clear();

            // The previous results are cleared and an empty copy is bound, so old rows disappear
            // while the new request is running.
            if (SearchAppList.ItemsSource != null)
                SearchAppList.ItemsSource.Clear();

            SearchAppList.ItemsSource = AppList.ToList<SearchListItem>();

            NoSearchResultsPanel.Visibility = Visibility.Collapsed;

            ProgressPanel.Visibility = Visibility.Visible;

            SearchingText.Text = "Searching for " + searchTerm;

            startServerRequest(searchTerm, voiceActicated);
        }

        private void SearchTerm_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Selecting all only when nothing is selected lets a new term replace the old one
            // without wiping a selection the user made.
            if (tb.SelectedText == "")
                tb.SelectAll();
        }

        async private void ListenForSearchTerm()
        {
            // The WebSearch grammar suits free-form phrases; ReadoutEnabled is off because results
            // are spoken explicitly below.
            SpeechRecognizerUI sr = new SpeechRecognizerUI();

            sr.Recognizer.Grammars.AddGrammarFromPredefinedType("Search", SpeechPredefinedGrammar.WebSearch);
            sr.Settings.ReadoutEnabled = false;

            SpeechRecognitionUIResult result = await sr.RecognizeWithUIAsync();

            switch (result.ResultStatus)
            {
                case SpeechRecognitionUIStatus.Succeeded:
                          
                    // High or medium confidence searches at once; the prompt is awaited so it
                    // finishes before the results arrive and are spoken over.
                    if (result.RecognitionResult.TextConfidence == SpeechRecognitionConfidence.High||result.RecognitionResult.TextConfidence == SpeechRecognitionConfidence.Medium)  
                    {
                        var synthesizer = new SpeechSynthesizer();

                        await synthesizer.SpeakTextAsync("Searching for " + result.RecognitionResult.Text);
                        ExecuteSearch(result.RecognitionResult.Text, true);
                    }
                    else if (result.RecognitionResult.TextConfidence == SpeechRecognitionConfidence.Low)  // Confirm the search term...
                    {
                        var synthesizer = new SpeechSynthesizer();

                        await synthesizer.SpeakTextAsync("Did you mean " + result.RecognitionResult.Text + "? Please say Yes or No");

                        SpeechRecognizerUI srConfirm = new SpeechRecognizerUI();
                        // A two-word list grammar limits the confirmation to "yes" or "no", so the
                        // text comparison below matches exactly.
                        srConfirm.Recognizer.Grammars.AddGrammarFromList("Yesno", new[]{"yes","no"});
                        srConfirm.Settings.ReadoutEnabled = false;
                        srConfirm.Settings.ExampleText = "Please say 'Yes' or 'No'";

                        SpeechRecognitionUIResult resultConfirm = await srConfirm.RecognizeWithUIAsync();

                        // Only a confident "yes" searches; anything else, including "no" or a
                        // cancelled dialog, restarts listening from the beginning.
                        if (resultConfirm.ResultStatus == SpeechRecognitionUIStatus.Succeeded && 
                            (resultConfirm.RecognitionResult.TextConfidence == SpeechRecognitionConfidence.High ||
                             resultConfirm.RecognitionResult.TextConfidence == SpeechRecognitionConfidence.Medium)&&
                            resultConfirm.RecognitionResult.Text == "yes")
                        {
                            await synthesizer.SpeakTextAsync("Searching for " + result.RecognitionResult.Text);

                            ExecuteSearch(result.RecognitionResult.Text, true);
                        }
                        else
                            ListenForSearchTerm();
                    }  
                   // Statuses other than Succeeded, and Succeeded with a confidence outside the
                   // three handled levels, end without searching.
                   break;
            }
        }    

        private void Button_Click_Listen(object sender, RoutedEventArgs e)
        {
            // Called without awaiting, so the click handler returns while the recognition dialog
            // runs.
            ListenForSearchTerm();
        }
    }
}
