/*
 * Wraps the default proximity device to read NDEF messages, write them to tags or nearby devices,
 * erase tags and make tags read-only, and reports every outcome through NfcMsgEvent. Initialize
 * must run first to fetch the device. Activate then hooks arrival and departure and subscribes for
 * "NDEF" and "WriteableTag" messages, and Deactivate undoes this. An erase waits until the tag's
 * writable size arrives through the WriteableTag subscription, then publishes a random-data record
 * built for that size. The write, lock and departure handlers reset the shared publishing fields,
 * and one-shot timers raise help hints when nothing happens two seconds after a device arrives.
 */
using System;
using System.Linq;
using NdefLibrary.Ndef;
using Windows.Networking.Proximity;
using Windows.Storage.Streams;
using System.Windows;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Collections.Generic;
using NdefExtensions;
using NfcInteractor;
using NfcInteractor.Analytics;

namespace NfcInteractor.Nfc
{
    public class NfcManager : IDisposable
    {
        /// <summary>
        /// Set by OnNfcMsgEvent before any handler runs, even when no handler is attached, so it
        /// always holds the most recently raised event args.
        /// </summary>
        public NfcMsgEventArgs LastPublishedMessage;
        public event EventHandler<NfcMsgEventArgs> NfcMsgEvent;

        /// <summary>
        /// Stays null until Initialize succeeds, and every public path except PublishMessage and
        /// TestIfLockingTagsIsSupported quietly does nothing while it is null.
        /// </summary>
        ProximityDevice _device;
        /// <summary>
        /// Subscription and publication ids use -1 to mean none is active, and the
        /// IsPublishingMessage, IsWaitingToLockTag and StopSubscribing checks all rely on that
        /// value.
        /// </summary>
        private long _subscribedMessageId = -1;
        private long _subscribedWritableTagId = -1;
        private long _publishingMessageId = -1;
        private NdefMessage _publishingMessage;
        private uint _publishingMessageSize;
        private bool _publishingToTag;
        private bool _deviceInProximity;
        /// <summary>
        /// The tag's writable byte count, which is -1 until a 4-byte WriteableTag message reports
        /// it; arrival and departure both reset it, so a size never carries over to the next tag.
        /// </summary>
        private int _writableTagSize = -1;
        private long _publishingLockId = -1;
        /// <summary>
        /// Raised by an erase request and cleared only in StopPublishingMessage, so it survives
        /// ResetPublishedMessage and lets the next tag that arrives be erased.
        /// </summary>
        private bool _waitingToEraseTag;
        private readonly NdefParser _ndefParser;
        private Timer _noTagWrittenHelpTimer;
        private Timer _noTagReadHelpTimer;
        private Timer _noTagSizeEraseHelpTimer;
        private bool _lockTag;

        public NfcManager()
        {
            _ndefParser = new NdefParser();
        }

        public void Initialize()
        {
            _device = ProximityDevice.GetDefault();
            // Failure here leaves _device null, so a later Activate silently does nothing.
            if (_device == null)
                throw new NfcException(NfcInteractor.Resources.AppResources.InfoInitFailed);
        }

        public void Activate()
        {
            if (_device != null)
            {
                _device.DeviceArrived += DeviceArrivedHandler;
                _device.DeviceDeparted += DeviceDepartedHandler;
                // Passing false raises the initialized status event once both subscriptions exist.
                SubscribeMessage(false);
            }
        }

        public void Deactivate()
        {
            if (_device != null)
            {
                _device.DeviceArrived -= DeviceArrivedHandler;
                _device.DeviceDeparted -= DeviceDepartedHandler;
                // Passing false keeps it from re-subscribing for messages, which the two calls
                // after it would otherwise have to undo.
                StopPublishingMessage(false);
                StopSubscribingMessage();
                StopSubscribingWritableTag();
            }
        }

        /// <summary>
        /// Each subscription is created only while its id is -1, so repeated calls never duplicate
        /// it, and both route to MessageReceivedHandler, which tells them apart by SubscriptionId.
        /// Any failure is rethrown as an NfcException carrying the original message.
        /// </summary>
        private void SubscribeMessage(bool silent)
        {
            if (_device != null)
            {
                try
                {
                    if (_subscribedMessageId == -1)
                        _subscribedMessageId = _device.SubscribeForMessage("NDEF", MessageReceivedHandler);
                    if (_subscribedWritableTagId == -1)
                        _subscribedWritableTagId = _device.SubscribeForMessage("WriteableTag", MessageReceivedHandler);
                    if (!silent)
                        OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.InfoInitialized, NfcEventType.NfcStatusInitialized));
                }
                catch (Exception ex)
                {
                    throw new NfcException(string.Format(NfcInteractor.Resources.AppResources.InfoFailedNdefRegistration, ex.Message));
                }
            }
        }

        private void StopSubscribingMessage()
        {
            if (_device != null && (_subscribedMessageId != -1))
            {
                _device.StopSubscribingForMessage(_subscribedMessageId);
                _subscribedMessageId = -1;
            }
        }

        private void StopSubscribingWritableTag()
        {
            if (_device != null && (_subscribedWritableTagId != -1))
            {
                _device.StopSubscribingForMessage(_subscribedWritableTagId);
                _subscribedWritableTagId = -1;
            }
        }

        /// <summary>
        /// Acts only while a message is published or an erase is pending. With
        /// switchBackToReadingMode it restores the NDEF subscription silently, which publishing to
        /// a device removes, and announces read mode.
        /// </summary>
        public void StopPublishingMessage(bool switchBackToReadingMode)
        {
            if (_device != null)
            {
                if ((_publishingMessageId != -1) || (_waitingToEraseTag))
                {
                    _waitingToEraseTag = false;
                    ResetPublishedMessage();
                    if (switchBackToReadingMode)
                    {
                        SubscribeMessage(true);
                        OnNfcMsgEvent(new NfcMsgEventArgs(string.Format(NfcInteractor.Resources.AppResources.InfoSwitchToReadMode), NfcEventType.NfcStatusUpdate));
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the message and lock publications and clears the size and message but leaves
        /// _waitingToEraseTag set, which is how a cancelled erase stays pending for the next tag.
        /// </summary>
        private void ResetPublishedMessage()
        {
            if (_device != null)
            {
                StopNoTagWrittenHelpTimer();
                StopNoTagSizeEraseHelpTimer();
                if (_publishingMessageId != -1)
                    _device.StopPublishingMessage(_publishingMessageId);
                if (_publishingLockId != -1)
                    _device.StopPublishingMessage(_publishingLockId);
                _publishingMessageId = -1;
                _publishingLockId = -1;
                _lockTag = false;
                _publishingMessageSize = 0;
                _publishingMessage = null;
            }
        }

        public NdefMessage GetPublishingMessage()
        {
            return _publishingMessage;
        }

        /// <summary>
        /// Returns without effect while a message is already published, so replacing one needs
        /// StopPublishingMessage first. An erase request publishes nothing here and defers to
        /// EraseTag, which calls back into this method with eraseTag false.
        /// </summary>
        public void PublishMessage(NdefMessage message, bool publishToTag, bool eraseTag, bool lockTag)
        {
            if (_device == null)
                throw new NfcException(NfcInteractor.Resources.AppResources.InfoPublishNoDevice);
            if (_publishingMessageId != -1)
                return;

            App app = (Application.Current as App);
            // The trial cap refuses writes once more than 10 have been counted: at 10 a write is
            // still allowed, at 11 it is refused.
            if ((app != null) && app.IsTrial && (NfcAppLogic.AppSettings.CountTagsWritten > 10))
            {
                OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.TrialExceeded, NfcEventType.NfcMessageWriteError));
                return;
            }

            // Locking applies only to a tag write that is not an erase, so both other cases drop
            // it.
            if (!publishToTag && lockTag)
                lockTag = false;
            if (eraseTag && lockTag)
                lockTag = false;

            StopNoTagReadHelpTimer();
            if (eraseTag && publishToTag)
            {
                _waitingToEraseTag = true;
                // EraseTag does nothing until the tag size is known; in that case the erase
                // happens in MessageReceivedHandler when the WriteableTag size arrives.
                if (_deviceInProximity)
                    EraseTag();
                else
                    OnNfcMsgEvent(new NfcMsgEventArgs(string.Format(NfcInteractor.Resources.AppResources.InfoTapTagToErase), NfcEventType.NfcStatusUpdate));
                return;
            }

            uint size = _device.MaxMessageBytes;
            byte[] rawMessage = message.ToByteArray();
            // A message larger than MaxMessageBytes is rejected before any state changes.
            if (rawMessage.Length > size)
                throw new NfcException(NfcInteractor.Resources.AppResources.InfoNdefTooLong);

            IBuffer buffer = rawMessage.AsBuffer();
            // The byte count is kept for the status text and for the tag-too-small check in
            // MessageReceivedHandler.
            _publishingMessageSize = buffer.Length;
            _publishingMessage = message;
            try
            {
                _publishingToTag = publishToTag;
                if (publishToTag)
                {
                    _publishingMessageId = _device.PublishBinaryMessage("NDEF:WriteTag", buffer, MessageWrittenHandler);
                    // The lock publication is added after the write publication, so both stay
                    // active for the same tag tap.
                    SetLockTags(lockTag);
                }
                else
                {
                    // Publishing to a device drops the NDEF read subscription, and
                    // StopPublishingMessage(true) brings it back.
                    StopSubscribingMessage();
                    _publishingMessageId = _device.PublishBinaryMessage("NDEF", buffer, MessageWrittenHandler);
                }

                // A prompt to tap is raised only when nothing is in range yet.
                if (!_deviceInProximity)
                {
                    string status = CreateWriteTagMessage(false);
                    OnNfcMsgEvent(new NfcMsgEventArgs(status, NfcEventType.NfcStatusUpdate));
                }
            }
            catch (Exception ex)
            {
                OnNfcMsgEvent(new NfcMsgEventArgs(string.Format(NfcInteractor.Resources.AppResources.InfoTagPublishError, ex.Message), NfcEventType.NfcMessageWriteError));
                // The caller gets both the error event and the exception.
                throw;
            }
        }

        /// <summary>
        /// Probes support by publishing and immediately withdrawing an empty SetTagReadOnly
        /// message, and treats any exception as unsupported. It refuses to run while any
        /// publication or erase is active.
        /// </summary>
        public bool TestIfLockingTagsIsSupported()
        {
            if (IsPublishingMessage() || IsWaitingToEraseTag() || IsWaitingToLockTag())
            {
                throw new InvalidOperationException("Can't test for locking tag support if publishing.");
            }

            try
            {
                byte[] content = new byte[0];
                long id = _device.PublishBinaryMessage("SetTagReadOnly", content.AsBuffer(), TagLockedHandler);
                _device.StopPublishingMessage(id);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing unless the requested state differs from _lockTag. Enabling publishes an
        /// empty SetTagReadOnly message and turns a failure into NotSupportedException, and
        /// disabling withdraws it.
        /// </summary>
        public void SetLockTags(bool lockTag)
        {
            if ((_lockTag != lockTag) && (_device != null))
            {
                if (lockTag)
                {
                    if (_publishingLockId == -1)
                    {
                        try
                        {
                            byte[] content = new byte[0];
                            _publishingLockId = _device.PublishBinaryMessage("SetTagReadOnly", content.AsBuffer(), TagLockedHandler);
                            _lockTag = true;
                        }
                        catch (Exception)
                        {
                            throw new NotSupportedException("The device is unable to lock tags - please deactivate the feature.");
                        }
                    }
                }
                else
                {
                    if (_publishingLockId != -1)
                    {
                        _device.StopPublishingMessage(_publishingLockId);
                        _publishingLockId = -1;
                        _lockTag = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the status prompt from the target, its verb, an optional again phrase and the
        /// stored size. For example, a 42-byte tag write with publishAgain false yields the tag
        /// wording, the tag verb, an empty again phrase and 42.
        /// </summary>
        public string CreateWriteTagMessage(bool publishAgain)
        {
            if (IsWaitingToEraseTag() && publishAgain)
            {
                return NfcInteractor.Resources.AppResources.PublishTargetMessageEraseAgain;
            }

            string publishTo = (_publishingToTag) ? NfcInteractor.Resources.AppResources.PublishTargetTag : NfcInteractor.Resources.AppResources.PublishTargetDevice;
            string publishVerb = (_publishingToTag) ? NfcInteractor.Resources.AppResources.PublishTargetTagVerb : NfcInteractor.Resources.AppResources.PublishTargetDeviceVerb;
            string writeAgain = (publishAgain) ? NfcInteractor.Resources.AppResources.PublishTargetAgain : string.Empty;
            return string.Format(NfcInteractor.Resources.AppResources.PublishTargetMessage, publishTo, publishVerb, writeAgain, _publishingMessageSize);
        }

        public bool IsPublishingMessage()
        {
            return (_publishingMessageId != -1);
        }

        public bool IsWaitingToEraseTag()
        {
            return _waitingToEraseTag;
        }

        public bool IsWaitingToLockTag()
        {
            return (_publishingLockId != -1);
        }

        /// <summary>
        /// Joins the items' ToString results inside brackets; {1, 2, 3} with ", " gives "[1, 2,
        /// 3]".
        /// </summary>
        public static string ToString<T>(IEnumerable<T> l, string separator)
        {
            return "[" + string.Join(separator, l.Select(i => i.ToString()).ToArray()) + "]";
        }

        private void EraseTag()
        {
            // No size has been reported yet, so the erase waits for the WriteableTag message.
            if (_writableTagSize <= -1) return;
            try
            {
                NdefEraseRecord record = new NdefEraseRecord();
                record.FillPayloadWithRandomData(_writableTagSize, true);

                NdefMessage message = new NdefMessage { record };
                // eraseTag false sends this through the normal write path while _waitingToEraseTag
                // stays set, and it is ignored if a publication is already active. Only
                // NdefException is caught here, so an NfcException from PublishMessage reaches the
                // caller.
                PublishMessage(message, true, false, false);
            }
            catch (NdefException ex)
            {
                OnNfcMsgEvent(new NfcMsgEventArgs(string.Format(NfcInteractor.Resources.AppResources.InfoTagPublishError, ex.Message), NfcEventType.NfcMessageWriteError));
                StopNoTagSizeEraseHelpTimer();
            }
        }

        /// <summary>
        /// Starts at most one one-shot timer, with a 2000 ms delay and period -1 so it never
        /// repeats, and only when help is enabled. A pending erase has priority over a pending
        /// write, which has priority over reading, and a timer that already exists is not replaced.
        /// </summary>
        private void StartNoTagInteractionHelpTimer()
        {
            if (NfcAppLogic.AppSettings.SettingShowHelp)
            {
                if (_waitingToEraseTag && (_noTagSizeEraseHelpTimer == null))
                {
                    _noTagSizeEraseHelpTimer = new Timer(NoTagSizeEraseHelpCallback, null, 2000, -1);
                }
                else if (IsPublishingMessage() && (_noTagWrittenHelpTimer == null))
                {
                    _noTagWrittenHelpTimer = new Timer(NoTagWrittenHelpCallback, null, 2000, -1);
                }
                else if (!IsPublishingMessage() && (_noTagReadHelpTimer == null))
                {
                    _noTagReadHelpTimer = new Timer(NoTagReadHelpCallback, null, 2000, -1);
                }
            }
        }

        /// <summary>
        /// Each Stop method disposes its timer and nulls the field, which lets
        /// StartNoTagInteractionHelpTimer create a fresh one on the next arrival.
        /// </summary>
        private void StopNoTagWrittenHelpTimer()
        {
            if (_noTagWrittenHelpTimer != null)
            {
                _noTagWrittenHelpTimer.Dispose();
                _noTagWrittenHelpTimer = null;
            }
        }

        private void StopNoTagReadHelpTimer()
        {
            if (_noTagReadHelpTimer != null)
            {
                _noTagReadHelpTimer.Dispose();
                _noTagReadHelpTimer = null;
            }
        }

        private void StopNoTagSizeEraseHelpTimer()
        {
            if (_noTagSizeEraseHelpTimer != null)
            {
                _noTagSizeEraseHelpTimer.Dispose();
                _noTagSizeEraseHelpTimer = null;
            }
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread, so the event handlers here are called off
        /// the UI thread.
        /// </summary>
        private void NoTagWrittenHelpCallback(object state)
        {
            OnNfcMsgEvent(new NfcMsgEventArgs(_publishingToTag ? NfcInteractor.Resources.AppResources.NoTagWrittenHelp : NfcInteractor.Resources.AppResources.NoProximityWrittenHelp, NfcEventType.NfcErrorHelp));
            StopNoTagWrittenHelpTimer();
        }

        private void NoTagReadHelpCallback(object state)
        {
            OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.NoDeviceReadHelp, NfcEventType.NfcErrorHelp));
            StopNoTagReadHelpTimer();
        }

        private void NoTagSizeEraseHelpCallback(object state)
        {
            OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.NoTagSizeEraseHelp, NfcEventType.NfcErrorHelp));
            StopNoTagSizeEraseHelpTimer();
        }

        private void DeviceDepartedHandler(ProximityDevice sender)
        {
            _deviceInProximity = false;
            _writableTagSize = -1;
            StopNoTagWrittenHelpTimer();
            StopNoTagReadHelpTimer();
            StopNoTagSizeEraseHelpTimer();
            // An erase publication aimed at the departed tag is cancelled, but the erase stays
            // pending for the next tag.
            if (_waitingToEraseTag && IsPublishingMessage())
                ResetPublishedMessage();
            OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.InfoNfcDeviceDeparted, NfcEventType.NfcDeviceDeparted));
        }

        private void DeviceArrivedHandler(ProximityDevice sender)
        {
            _deviceInProximity = true;
            // A new tag's size arrives only through a later WriteableTag message, so the old value
            // must not be reused.
            _writableTagSize = -1;
            OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.InfoNfcDeviceArrived, NfcEventType.NfcDeviceArrived));
            StartNoTagInteractionHelpTimer();
        }

        private void MessageReceivedHandler(ProximityDevice sender, ProximityMessage message)
        {
            Byte[] rawMsg = message.Data.ToArray();
            // Messages from the WriteableTag subscription carry only the tag size and never reach
            // the NDEF parsing below.
            if (message.SubscriptionId == _subscribedWritableTagId)
            {
                // The first received message tells us the amount of available space on the tag.
                if (rawMsg.Length != 4)
                    return;
                // BitConverter reads the four bytes in the machine's byte order.
                _writableTagSize = BitConverter.ToInt32(message.Data.ToArray(), 0);
                OnNfcMsgEvent(new NfcMsgEventArgs(string.Format(NfcInteractor.Resources.AppResources.InfoWritableTagSize, _writableTagSize), NfcEventType.NfcTag));

                // Do we already have something to publish and is it possible to fit the new message on the tag?
                if (IsPublishingMessage())
                {
                    // For example, a 200-byte message against a 137-byte tag raises the too-small
                    // hint and stops the write-help timer, but leaves the publication in place.
                    if ((_publishingMessageSize > 0) && (_publishingMessageSize > _writableTagSize))
                    {
                        OnNfcMsgEvent(new NfcMsgEventArgs(string.Format(NfcInteractor.Resources.AppResources.InfoTagTooSmall, _writableTagSize, _publishingMessageSize), NfcEventType.NfcErrorHelp));
                        StopNoTagWrittenHelpTimer();
                    }
                }
                else if (_waitingToEraseTag)
                    EraseTag();
                return;
            }
            // Incoming NDEF content is ignored while an erase is pending.
            if (_waitingToEraseTag)
                return;

            App app = (Application.Current as App);
            // The read cap works like the write cap: once more than 20 reads are counted, content
            // is no longer parsed.
            if ((app != null) && app.IsTrial && (NfcAppLogic.AppSettings.CountTagsRead > 20))
            {
                AnalyticsInsights.LogEvent("Phone/Trial/Expired", new Dictionary<string, object> { {"Reason", "Tagread"}});

                OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.TrialExceeded, NfcEventType.NfcStatusError));
                return;
            }

            // Parsing and clipboard work run on the UI dispatcher. The read counter rises only
            // when parsing succeeds, and parse failures become NfcMessageParseError events.
            Deployment.Current.Dispatcher.BeginInvoke((async () =>
            {
                StopNoTagReadHelpTimer();
                try
                {
                    NdefMessage ndefMessage = NdefMessage.FromByteArray(rawMsg);
                    string status = await _ndefParser.ParseNdefMessage(ndefMessage, true);
                    NfcAppLogic.AppSettings.CountTagsRead++;
                    OnNfcMsgEvent(new NfcMsgEventArgs(status, NfcEventType.NfcMessage, ndefMessage));
                }
                catch (NdefException ex)
                {
                    OnNfcMsgEvent(new NfcMsgEventArgs(ex.Message, NfcEventType.NfcMessageParseError));
                }
                catch (Exception ex)
                {
                    OnNfcMsgEvent(new NfcMsgEventArgs(string.Format(NfcInteractor.Resources.AppResources.ErrorNdefParse, ex.Message), NfcEventType.NfcMessageParseError));
                }

                // The clipboard step runs whether or not parsing succeeded, and a denied clipboard
                // write is reported instead of thrown.
                if (NfcAppLogic.AppSettings.SettingCopyToClipboard && (_ndefParser.ClipboardContent != NdefParser.ClipboardContents.ClipboardEmpty))
                {
                    try
                    {
                        Clipboard.SetText(_ndefParser.ClipboardText);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.ErrorStoreClipboard, NfcEventType.NfcStatusError));
                    }
                }
            }));
        }

        /// <summary>
        /// Runs after each completed write of the published message, erase writes included.
        /// </summary>
        private void MessageWrittenHandler(ProximityDevice sender, long messageid)
        {
            AnalyticsInsights.LogEvent("Phone/Nfc/WriteSuccess", new Dictionary<string, object>{{"Target", _publishingToTag ? "tag" : "device"}});

            StopNoTagWrittenHelpTimer();
            StopNoTagSizeEraseHelpTimer();
            // Erases count toward the write limit too. The count comes before the written event,
            // so the rate reminder it raises sums this write.
            NfcAppLogic.AppSettings.CountTagsWritten++;
            if (_waitingToEraseTag)
                OnNfcMsgEvent(new NfcMsgEventArgs(NfcInteractor.Resources.AppResources.InfoTagErased, NfcEventType.NfcMessageWritten));
            else
            {
                string publishVerb = (_publishingToTag) ? NfcInteractor.Resources.AppResources.PublishedTargetTagVerb : NfcInteractor.Resources.AppResources.PublishedTargetDeviceVerb;
                OnNfcMsgEvent(new NfcMsgEventArgs(string.Format("Message successfully {0}", publishVerb), NfcEventType.NfcMessageWritten));
            }

            // Past the write limit, the publication stops and the app returns to read mode.
            App app = (Application.Current as App);
            if ((app != null) && app.IsTrial && (NfcAppLogic.AppSettings.CountTagsWritten > 10))
            {
                AnalyticsInsights.LogEvent("Phone/Trial/Expired", new Dictionary<string, object>{{"Reason", "Tagwrite"}});

                // When this runs, the StopPublishingMessage(true) call further down finds nothing
                // active and does nothing.
                StopPublishingMessage(true);
            }

            // Without endless writing, publishing ends here unless a lock is pending, in which
            // case TagLockedHandler ends it. With endless writing, a normal message stays
            // published for the next tap, while an erase publication is reset so the next tag
            // triggers a new erase at its own size.
            if (!NfcAppLogic.AppSettings.SettingEndlessWrite)
            {
                if (!IsWaitingToLockTag())
                    StopPublishingMessage(true);
            }
            else if (_waitingToEraseTag)
                ResetPublishedMessage();
        }

        private void TagLockedHandler(ProximityDevice sender, long messageid)
        {
            OnNfcMsgEvent(new NfcMsgEventArgs("Message successfully written and tag locked", NfcEventType.NfcMessageWritten));
            AnalyticsInsights.LogEvent("Phone/Nfc/LockedTag");

            // As with writes, endless writing leaves the message and lock published for further
            // tags.
            if (!NfcAppLogic.AppSettings.SettingEndlessWrite)
                StopPublishingMessage(true);
        }


        protected virtual void OnNfcMsgEvent(NfcMsgEventArgs e)
        {
            // The delegate is read once into a local, so the null check and the call use the same
            // delegate.
            EventHandler<NfcMsgEventArgs> handler = NfcMsgEvent;
            LastPublishedMessage = e;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Only the help timers are released, and the subscriptions and publications stay until
        /// Deactivate is called.
        /// </summary>
        public void Dispose()
        {
            StopNoTagWrittenHelpTimer();
            StopNoTagReadHelpTimer();
            StopNoTagSizeEraseHelpTimer();
        }
    }
}
