/*
 * Runs a Facebook search and turns each returned entry into a FacebookModelResult in an observable
 * collection that a view can bind to. LoadPage sets IsLoading and starts GetQuery without awaiting
 * it, so it returns before any results arrive. GetQuery first obtains an app access token, then
 * requests the search URL and passes the response text to LoadFaceBookData. LoadFaceBookData
 * deserializes the text into m_FBR, appends one item per entry, clears IsLoading and raises
 * LoadedResults. Results build up across calls until ItemReset clears them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DalvoNor.Resources;
using Newtonsoft.Json;
using System.Net;
using System.Windows;
using DalvoNor.Facebook;
using Facebook;
using Microsoft.Devices;

namespace DalvoNor.FacebookViewModels
{
    public class FacebookViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the most recently deserialized response; it is replaced on every load and by
        /// ItemReset.
        /// </summary>
        public FacebookResponse m_FBR;
        private bool _isLoading;

        /// <summary>
        /// Raised with null event args only after a non-empty batch has been appended in
        /// LoadFaceBookData.
        /// </summary>
        public event EventHandler LoadedResults;

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                NotifyPropertyChanged("IsLoading");
            }
        }

        public Boolean IsFirstCall = true;
        public FacebookViewModel()
        {
            this.FacebookCollection = new ObservableCollection<DalvoNor.FacebookModel.FacebookModelResult>();
            this.IsLoading = false;
        }
        public ObservableCollection<DalvoNor.FacebookModel.FacebookModelResult> FacebookCollection { get; private set; }

        /// <summary>
        /// After a reset the collection is empty, so a following search with no hits shows the
        /// no-result message instead of vibrating.
        /// </summary>
        public void ItemReset()
        {
            FacebookCollection.Clear();
            m_FBR = new FacebookResponse();
        }
        /// <summary>
        /// _url is a format string whose {0} is replaced by searchTerm in GetQuery; for example
        /// "search?q={0}&amp;type=page" with "cafe" becomes "search?q=cafe&amp;type=page".
        /// </summary>
        public void LoadPage(string _url, String searchTerm)
        {
             IsLoading = true;
             GetQuery(_url, searchTerm);
        }
        /// <summary>
        /// Handles a download-completed result the same way LoadFaceBookData does, but it shows a
        /// message on a download error and swallows any exception thrown while parsing.
        /// </summary>
        private void OnFacebookDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            try
            {
                if (e.Error != null)
                {
                    MessageBox.Show("Unable to get results matching your entry at this time", "Nokia NFC Writer", MessageBoxButton.OK);
                }
                if (e.Error == null)
                {
                    m_FBR = JsonConvert.DeserializeObject<FacebookResponse>(e.Result);
                    // An empty Data list means no new entries: a message if nothing is shown yet,
                    // otherwise a short vibration.
                    if (m_FBR.Data.Count() == 0)
                    {
                        if (this.FacebookCollection.Count < 1)
                        {
                            MessageBox.Show(AppResources.Noresult);
                        }
                        else
                        {
                            VibrateController.Default.Start(TimeSpan.FromMilliseconds(200));
                        }
                    }
                    else
                    {

                        foreach (var result in m_FBR.Data)
                        {
                            this.FacebookCollection.Add(new FacebookModel.FacebookModelResult()
                            {
                                FacebookCategory = "category: " + result.Category,
                                FacebookPageName = result.Name,
                                FacebookId = result.Id + "|" + result.Name,
                            });
                        }
                        this.IsLoading = false;
                    }

                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// The token request must finish before the search request, because the search call relies
        /// on fb.AccessToken being set.
        /// </summary>
        private async Task GetQuery(string _url, String searchTerm)
        {
            try
            {
                //Getting the Access Token
                FacebookClient fb = new FacebookClient();
                var accessToken = await fb.GetTaskAsync("oauth/access_token", new { client_id = "YOUR_FACEBOOK_APP_ID", client_secret = "YOUR_FACEBOOK_APP_SECRET", redirect_uri = "http://www.tagwriter.example", grant_type = "client_credentials" });
                // The token response is read through dynamic so that its access_token member can
                // be taken from the returned object.
                dynamic Token = accessToken;
                fb.AccessToken = Token.access_token;
                //Calling the Search
                var parameters = new Dictionary<string, object>();
                parameters["q"] = searchTerm;
                parameters["type"] = "page";

                // string.Format places searchTerm into the {0} slot of _url; the request is sent
                // with no extra parameters object.
                var posttasks = await fb.GetTaskAsync(string.Format(_url, searchTerm), null);
                var fbObj = posttasks;
                // The returned object is converted to a string, which LoadFaceBookData then
                // deserializes into FacebookResponse.
                var result = fbObj.ToString();
                LoadFaceBookData(result);
            }
            catch (Exception)
            {
                // LoadFaceBookData runs inside this try, so a failure in the token request, the
                // search request or parsing all end here.
                this.IsLoading = false;
                MessageBox.Show("Unable to get results matching your entry at this time", "Nokia NFC Writer", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// This method is public, so JSON text can also be fed in directly without a network
        /// request.
        /// </summary>
        public void LoadFaceBookData(String jsonData)
        {
            m_FBR = JsonConvert.DeserializeObject<FacebookResponse>(jsonData);
            if (m_FBR.Data.Count() == 0)
            {
                this.IsLoading = false;
                if (this.FacebookCollection.Count < 1)
                {
                    MessageBox.Show(AppResources.Noresult);
                    return;
                }
                // Earlier results stay in place; the 200 ms vibration marks that the latest
                // request added nothing.
                VibrateController.Default.Start(TimeSpan.FromMilliseconds(200));
                return;
            }

            foreach (var result in m_FBR.Data)
            {
                this.FacebookCollection.Add(new FacebookModel.FacebookModelResult()
                {
                    FacebookCategory = "category: " + result.Category,
                    FacebookPageName = result.Name,
                    FacebookId = result.Id + "|" + result.Name,
                });
            }
            this.IsLoading = false;
            if (this.LoadedResults != null)
                this.LoadedResults(this, null);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate check and invocation on the handler so that bound views refresh when
        /// IsLoading changes.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
