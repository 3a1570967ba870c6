/*
 * Shows the progress of publishing an NDEF message to a tag or to another device, and lets the
 * user choose whether the tag is locked. OnNavigatedTo reads the target and icon from the query
 * string, replays the NFC manager's last published status, and only then subscribes
 * HandleNfcMsgEvent to the manager's events. OnNavigatedFrom unsubscribes and stops publishing.
 * Events may arrive on the NFC thread, so status text and images are pushed through the
 * dispatcher. Two fields carry state across events: the tag-or-device target and whether a write
 * has already succeeded during this visit.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using NfcInteractor.Analytics;
using NfcInteractor.Composer;
using NfcInteractor.FileHandling;
using NfcInteractor.Nfc;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace NfcInteractor.Pages
{
    public partial class PublishPage : PhoneApplicationPage
    {
        /// <summary>
        /// Chooses the status image; None means the event leaves the image unchanged, and
        /// SetImageStatus returns without doing anything for it.
        /// </summary>
        private enum ImageStatusOptions
        {
            Tap,
            Arrived,
            Written,
            Error,
            None
        }

        /// <summary>
        /// True to write to a tag, false to push to a device; it chooses the page title, the target
        /// word in the image file name, the analytics target and whether the lock-tag option can
        /// stay visible.
        /// </summary>
        private bool _publishToTag;
        /// <summary>
        /// Set once a write succeeds. Unless endless writing is enabled, it makes HandleNfcMsgEvent
        /// drop every later event except another write. It is also passed to CreateWriteTagMessage
        /// when a device departs.
        /// </summary>
        private bool _alreadySuccessfullyPublished;

        /// <summary>
        /// Filled with a target word and an action word; for example, tag and written give
        /// /Assets/Images/publish-tag-written.png.
        /// </summary>
        private const string StatusImgFileName = "/Assets/Images/publish-{0}-{1}.png";
        private const string StatusImgTag = "tag";
        private const string StatusImgDevice = "device";
        private const string StatusImgTap = "tap";
        private const string StatusImgArrived = "arrived";
        private const string StatusImgWritten = "written";
        private const string StatusImgError = "error";


        public PublishPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            SystemTrayHandler.SetBusy(false, this);


            // check if we should be doing anything here
            if (!NfcAppLogic.NfcManager.IsPublishingMessage() && !NfcAppLogic.NfcManager.IsWaitingToEraseTag())
            {
                // With nothing to publish or erase, the page returns to the previous page when
                // there is one; the rest of OnNavigatedTo still runs.
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                // The success flag is reset only when work is pending, so a new visit starts from
                // no successful write.
                _alreadySuccessfullyPublished = false;
            }




            // default
            _publishToTag = true;

            // use publish mode from query string if present
            if (NavigationContext.QueryString.ContainsKey("publishMode"))
            {
                // LiveTileCreator.PublishToTagOrDevice turns the query value into the target;
                // without the key the target stays tag.
                _publishToTag = LiveTileCreator.PublishToTagOrDevice(NavigationContext.QueryString["publishMode"]);
            }

            PageTitle.Text = _publishToTag ? AppResources.PageTitlePublishTag : AppResources.PageTitlePublishDevice;

            // start with publish image
            SetImageStatus(ImageStatusOptions.Tap, false);


            // Returns -1 when the query string has no iconNumber; the number is also used below to
            // look up the message-type name for analytics.
            int iconNumber = UpdateTagMessageImage();


            // show status of the last published message
            HandleNfcMsgEvent(null, NfcAppLogic.NfcManager.LastPublishedMessage);


            // analytics tracking
            var analyticsAdditionalData = new Dictionary<string, object>
                                              {
                                                  { "Target", _publishToTag ? PublishPage.StatusImgTag : PublishPage.StatusImgDevice }
                                              };
            var tagName = NfcDefinitions.GetNameForMessageType(iconNumber);
            if (!string.IsNullOrEmpty(tagName))
                analyticsAdditionalData.Add("MsgType", tagName);
            AnalyticsInsights.LogEvent("Phone/Nfc/Write", analyticsAdditionalData);


            // start polling nfc events
            NfcAppLogic.NfcManager.NfcMsgEvent += HandleNfcMsgEvent;


            // look for previously set settings to update lock tag status
            SetLockTagStatusInUi();

            // The orientation is taken from the root frame, and the background image is then
            // chosen for the page's own orientation.
            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame) Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(this.Orientation);

            AnalyticsInsights.LogPageView("Phone/Page/Publish");
        }

        /// <summary>
        /// Loads the message icon. A parsable iconNumber selects an icon through NfcRecordModel;
        /// with no key, the icon of the message being published is used; any null result falls back
        /// to the generic small tile icon. A key that fails to parse returns 0, not -1, because
        /// int.TryParse sets its out value to 0 on failure.
        /// </summary>
        private int UpdateTagMessageImage()
        {
            Uri img = null;
            int iconNumber = -1;

            // get icon to show from query string, else use generic icon
            if (NavigationContext.QueryString.ContainsKey("iconNumber"))
            {
                if (int.TryParse(NavigationContext.QueryString["iconNumber"], out iconNumber))
                {
                    img = NfcRecordModel.GetNdefMessageIconUri(iconNumber, true, true);
                }
            }
            else
            {
                img = LiveTileCreator.GetIconUriForPublishingMessage(true, true);
            }

            if (img == null)
            {
                img = new Uri(LiveTileCreator.LiveTileIconSmallUriGeneric, UriKind.Relative);
            }

            TagMessageImage.Source = new BitmapImage(img);

            return iconNumber;
        }

        /// <summary>
        /// Checks the box when the manager is already waiting to lock the next tag. Otherwise it
        /// hides the whole lock-tag grid when publishing to a device, when erasing, or when locking
        /// is unsupported. Nothing is hidden if AppSettings is null.
        /// </summary>
        private void SetLockTagStatusInUi()
        {
            if (NfcAppLogic.NfcManager.IsWaitingToLockTag())
            {
                if (LockTagCheckBox != null)
                    LockTagCheckBox.IsChecked = true;
            }
            else
            {
                if (NfcAppLogic.AppSettings != null)
                {
                    // check if settings enabled
                    // if enabled, but computing a tag to erase, disable
                    if (!_publishToTag || NfcAppLogic.NfcManager.IsWaitingToEraseTag() ||
                        NfcAppLogic.AppSettings.SettingLockTagsSupported ==
                        AppSettings.LockTagsSupportedOptions.NoSupport)
                    {
                        if (LockTagGrid != null)
                            LockTagGrid.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes before stopping, so events raised while publishing stops no longer reach
        /// this page; returns early when there is no manager.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (NfcAppLogic.NfcManager == null)
                return;

            NfcAppLogic.NfcManager.NfcMsgEvent -= HandleNfcMsgEvent;

            // pause publishing, or exit if we're erasing a tag
            NfcAppLogic.NfcManager.StopPublishingMessage(true);
        }

        /// <summary>
        /// Turns a manager event into an image, a busy indicator and status text. Arrival shows
        /// busy. Departure returns to the tap image and recomputes the text. Writes and errors
        /// clear busy. Tag and message read events change nothing, and status events update only
        /// the text. Any other event type throws.
        /// </summary>
        private void HandleNfcMsgEvent(object sender, NfcMsgEventArgs e)
        {
            // default assume the same message as before
            var newMsg = e.Message;
            var imgStatus = ImageStatusOptions.None;

            // assume
            bool skipSetStatus = false;

            switch (e.EventType)
            {
                case NfcEventType.NfcDeviceArrived:
                    imgStatus = ImageStatusOptions.Arrived;
                    SystemTrayHandler.SetBusy(true, this);
                    break;
                case NfcEventType.NfcDeviceDeparted:
                    imgStatus = ImageStatusOptions.Tap;
                    // The text prepared for the next tap depends on whether this visit has already
                    // written once.
                    newMsg = NfcAppLogic.NfcManager.CreateWriteTagMessage(_alreadySuccessfullyPublished);
                    // Busy is cleared here even when the check below then drops the event. For
                    // example, on a departure after a successful write with endless writing off,
                    // the image stays on written and the text is unchanged, but the tray is no
                    // longer busy.
                    SystemTrayHandler.SetBusy(false, this);
                    break;
                case NfcEventType.NfcMessageWritten:
                    imgStatus = ImageStatusOptions.Written;
                    _alreadySuccessfullyPublished = true;
                    SystemTrayHandler.SetBusy(false, this);
                    break;
                case NfcEventType.NfcStatusError:
                case NfcEventType.NfcErrorHelp:
                case NfcEventType.NfcMessageWriteError:
                    imgStatus = ImageStatusOptions.Error;
                    SystemTrayHandler.SetBusy(false, this);
                    break;

                case NfcEventType.NfcTag:
                case NfcEventType.NfcMessage:
                case NfcEventType.NfcMessageRawBytes:
                case NfcEventType.NfcMessageParseError:
                    // don't do anything for some events
                    skipSetStatus = true;
                    break;

                // Status events keep imgStatus at None, so only the text changes below.
                case NfcEventType.NfcStatusInitialized:
                case NfcEventType.NfcStatusUpdate:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // if writing successful and not endless writing, ignore all events except when NfcEventType.NfcMessageWritten
            if (!NfcAppLogic.AppSettings.SettingEndlessWrite && _alreadySuccessfullyPublished && e.EventType != NfcEventType.NfcMessageWritten)
                return;

            // let's not change the currently set message
            if (skipSetStatus)
                return;

            // finally: assign images
            if (imgStatus != ImageStatusOptions.None)
            {
                SetImageStatus(imgStatus, true);
            }

            // Receives the event's own message unless a departure replaced it; for status events
            // this is the only visible change.
            SetStatusText(newMsg);
        }

        /// <summary>
        /// BeginInvoke queues the assignment on the UI dispatcher, so this can be called from the
        /// NFC thread and returns without waiting.
        /// </summary>
        private void SetStatusText(string newText)
        {
            // dispatch message from nfc thread to UI thread
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                PublishStatus.Text = newText;
            });
        }

        /// <summary>
        /// Maps the option to an action word and builds the image for the current target. Callers
        /// already on the UI thread pass false so the image is assigned at once; the event handler
        /// passes true. targetWord is read at call time, before any dispatch.
        /// </summary>
        private void SetImageStatus(ImageStatusOptions imgStatus, bool dispatchToUiThread)
        {
            var targetWord = _publishToTag ? StatusImgTag : StatusImgDevice;

            string targetAction;
            switch (imgStatus)
            {
                case ImageStatusOptions.Tap:
                    targetAction = StatusImgTap;
                    break;
                case ImageStatusOptions.Arrived:
                    targetAction = StatusImgArrived;
                    break;
                case ImageStatusOptions.Written:
                    targetAction = StatusImgWritten;
                    break;
                case ImageStatusOptions.Error:
                    targetAction = StatusImgError;
                    break;
                default:
                    return;
            }

            if (dispatchToUiThread)
            {
                // dispatch action from thread to UI thread
                Deployment.Current.Dispatcher.BeginInvoke(() => AssignImageStatus(targetWord, targetAction));
            }
            else
            {
                AssignImageStatus(targetWord, targetAction);
            }
        }

        /// <summary>
        /// Creates a new BitmapImage each time; for example, device and error give the relative URI
        /// /Assets/Images/publish-device-error.png.
        /// </summary>
        private void AssignImageStatus(string targetWord, string targetAction)
        {
            var img = new BitmapImage
                          {
                              UriSource = new Uri(String.Format(StatusImgFileName, targetWord, targetAction), UriKind.Relative)
                          };

            ImgPublish.Source = img;
        }

        private void LockTagHelpButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(AppResources.LockTagHelpText, AppResources.LockTagHelpTitle, MessageBoxButton.OK);
        }

        /// <summary>
        /// Static and dispatched, so it can show an error from any thread. When ex is given,
        /// message is a format string and ex.Message fills {0}; when ex is null, message is shown
        /// as it stands and its braces are not processed.
        /// </summary>
        public static void ShowErrorDialog(string title, string message, Exception ex)
        {
            var msgText = ex == null ? message : String.Format(message, ex.Message);

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show(msgText, title, MessageBoxButton.OK);
            });
        }

        /// <summary>
        /// Passes true only when the box is checked; an unset IsChecked counts as false. After the
        /// call, or after a NotSupportedException shown as an error dialog, the box is reset to the
        /// manager's lock state so it shows what the manager will actually do.
        /// </summary>
        private void ToggleLockTag(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
                return;

            if (NfcAppLogic.NfcManager == null)
                return;

            try
            {
                NfcAppLogic.NfcManager.SetLockTags(checkbox.IsChecked != null && checkbox.IsChecked.Value);
            }
            catch (NotSupportedException)
            {
                ShowErrorDialog(AppResources.ErrorLockTagsUnsupportedTitle, AppResources.ErrorLockTagsUnsupportedText, null);
            }

            checkbox.IsChecked = NfcAppLogic.NfcManager.IsWaitingToLockTag();
        }
    }
}
