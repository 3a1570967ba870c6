/*
 * Lists the saved tag files found in isolated storage and lets the user either load one into the
 * shared record model or delete it from a context menu. Reading the files runs on a worker thread
 * started on each navigation to the page, and the list is handed back to the UI through the
 * dispatcher. SetBusy and ShowError share BusyText and FileSelector: while loading or on error,
 * BusyText is shown and the list is hidden. When loading succeeds, the list is shown and BusyText
 * is hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using NfcInteractor.Analytics;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;

namespace NfcInteractor.FileHandling
{
    public partial class LoadTagPage
    {
        /// <summary>
        /// Filled by LoadAvailableFiles on the worker thread, and reduced by
        /// ContextMenuDelete_Click, whose Remove reaches the bound list through
        /// ObservableCollection change notifications.
        /// </summary>
        public ObservableCollection<NfcDataFileInfo> FileList { get; set; }

        public LoadTagPage()
        {
            InitializeComponent();
            SystemTrayHandler.SetBusy(false, this);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Shows the loading text and hides the list until LoadAvailableFiles reports either
            // entries or an error.
            SetBusy(true);
            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(Orientation);
            // A new thread reads the files so that file access stays off the UI thread; all UI
            // updates from it go through the dispatcher.
            new Thread(LoadAvailableFiles).Start();
            AnalyticsInsights.LogPageView("Phone/Page/LoadFile");
        }

        private void LoadAvailableFiles()
        {
            try
            {
                // LoadFilesBasicInfo accepts only SaveTag and returns null rather than an empty
                // list when the storage directory has not been created yet.
                FileList = NfcDataFileHandler.LoadFilesBasicInfo(NfcDataFileHandler.NdefStorageType.SaveTag);
                // ItemsSource is a UI property, so it is assigned through the dispatcher because
                // this method runs on the worker thread.
                Deployment.Current.Dispatcher.BeginInvoke(() => FileSelector.ItemsSource = FileList);
                // Both null and empty give the same message; ShowError leaves the list collapsed,
                // so an empty list is never displayed.
                if (FileList == null || FileList.Count == 0)
                {
                    ShowError(AppResources.ErrorNoSavedTags);
                }
                else
                {
                    SetBusy(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the files replaces the list with the formatted error
                // text.
                ShowError(String.Format(AppResources.ErrorLoadSavedTags, ex.Message));
            }
        }

        private void FileSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var longListSelector = sender as LongListSelector;
            if (longListSelector == null)
            {
                return;
            }

            // SelectedItem can be null, for example when the selection is cleared, and that case
            // is ignored.
            var fileName = longListSelector.SelectedItem as NfcDataFileInfo;
            if (fileName == null)
            {
                return;
            }

            AnalyticsInsights.LogEvent("Phone/NfcTools/LoadFile");
            // LoadDataFileToModel shows its own error and applies the data to the model later
            // through the dispatcher, so the page goes back whatever the result.
            NfcDataFileHandler.LoadDataFileToModel(fileName.FileName, NfcDataFileHandler.NdefStorageType.SaveTag);
            if (NavigationService.CanGoBack)
            {
                // Going back is queued on the dispatcher instead of being run inside the
                // selection-changed handler.
                Dispatcher.BeginInvoke(() => NavigationService.GoBack());
            }
        }

        private void ContextMenuDelete_Click(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null || frameworkElement.DataContext == null)
            {
                return;
            }

            // The context menu item's DataContext is the list entry it was opened on.
            var entry = frameworkElement.DataContext as NfcDataFileInfo;
            if (entry == null)
            {
                return;
            }

            try
            {
                // The file is deleted first, and the entry leaves the list only if DeleteDataFile
                // does not throw.
                NfcDataFileHandler.DeleteDataFile(entry.FileName, NfcDataFileHandler.NdefStorageType.SaveTag);
                FileList.Remove(entry);
                // Removing the last entry switches to the same empty-list message that the initial
                // load shows.
                if (FileList.Count == 0)
                {
                    ShowError(AppResources.ErrorNoSavedTags);
                }
            }
            catch (Exception ex)
            {
                ShowError(String.Format(AppResources.ErrorDeleteSavedTagFile, ex.Message));
            }
        }

        /// <summary>
        /// Busy and list visibility are mutually exclusive: true shows BusyText and hides the list,
        /// and false does the reverse. The dispatcher lets this be called from the worker thread.
        /// </summary>
        private void SetBusy(bool isBusy)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                BusyText.Visibility = !isBusy ? Visibility.Collapsed : Visibility.Visible;
                FileSelector.Visibility = isBusy ? Visibility.Collapsed : Visibility.Visible;
                SystemTrayHandler.SetBusy(isBusy, this);
                return;
            });
        }

        /// <summary>
        /// Reuses BusyText as the message area and turns off the system tray busy indicator, so the
        /// page does not keep showing progress after a failure.
        /// </summary>
        private void ShowError(string errorText)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                BusyText.Text = errorText;
                BusyText.Visibility = Visibility.Visible;
                FileSelector.Visibility = Visibility.Collapsed;
                SystemTrayHandler.SetBusy(false, this);
                return;
            });
        }

        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);
            PageSettings.SwitchPageOrientation(e.Orientation);
        }
    }
}
