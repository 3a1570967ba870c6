/*
 * Runs a search by downloading a JSON response from a formatted URL and appending each returned
 * item to GoogleCollection, so repeated calls build up successive result pages. LoadPage sets
 * IsLoading and starts the asynchronous download. OnGoogleDownloadStringCompleted then
 * deserializes the response into m_GPR and maps each item into the collection. ItemsReset empties
 * both before a fresh search. Property changes reach listeners through PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Windows;
using DalvoNor.Resources;
using DalvoNor.GooglePlus;
using Microsoft.Devices;

namespace DalvoNor.GoogleViewModel
{
    public class GoogleViewModel : INotifyPropertyChanged
    {
        public GooglePlusResponce m_GPR;
        private bool _isLoading;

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
        public GoogleViewModel()
        {
            this.GoogleCollection = new ObservableCollection<DalvoNor.GoogleModel.GoogleItemResult>();
            this.IsLoading = false;
        }
        public ObservableCollection<DalvoNor.GoogleModel.GoogleItemResult> GoogleCollection { get; private set; }

        /// <summary>
        /// Call before starting a new search, because the completion handler only appends to the
        /// collection and never replaces its contents.
        /// </summary>
        public void ItemsReset()
        {
            GoogleCollection.Clear();
            m_GPR = new GooglePlusResponce();
        }
        public void LoadPage(string _url, String searchTerm)
        {
            IsLoading = true;
            WebClient PageHandler = new WebClient();
            PageHandler.DownloadStringCompleted += new DownloadStringCompletedEventHandler(OnGoogleDownloadStringCompleted);
            // The {0} placeholder in _url receives searchTerm; the result arrives later in
            // OnGoogleDownloadStringCompleted.
            PageHandler.DownloadStringAsync(new Uri(string.Format(_url, searchTerm)));



        }
        private void OnGoogleDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            try
            {
                // A download error shows its message and adds nothing; the finally block still
                // clears IsLoading.
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                }
                if (e.Error == null)
                {
                    m_GPR = JsonConvert.DeserializeObject<GooglePlusResponce>(e.Result);
                    // An empty page with nothing loaded yet means no results at all; if earlier
                    // pages already filled the collection, a 200 ms vibration marks that no more
                    // items came.
                    if (m_GPR == null || m_GPR.Items == null || m_GPR.Items.Count < 1)
                    {
                        if (this.GoogleCollection.Count < 1)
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

                        foreach (var result in m_GPR.Items)
                        {
                            // GoogleID joins the id and the display name with a pipe, so an item
                            // with id "42" and name "Page" becomes "42|Page".
                            this.GoogleCollection.Add(new GoogleModel.GoogleItemResult()
                            {
                                GoogleObjectType = "category: " + result.ObjectType,
                                GoogleDisplayName = result.DisplayName,
                                GoogleID = result.Id + "|" + result.DisplayName,
                                GoogleImagePath = result.Image.Url

                            });
                        }
                        this.IsLoading = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs on every path, including deserialization exceptions, so IsLoading always
                // ends false after a response.
                this.IsLoading = false;
            }

        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when at least one handler is attached.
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
