// Stand-in of the phone's speech (Windows.Phone.Speech.Recognition, .Synthesis): the recognizer UI hears the host's next `choose` value (`cancel` or none cancels), the synthesizer prints what it speaks.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using PhoneStandIn;

namespace Windows.Phone.Speech.Recognition
{
    public enum SpeechPredefinedGrammar { Dictation = 0, WebSearch = 1 }
    public enum SpeechRecognitionUIStatus { Succeeded = 0, Busy = 1, Cancelled = 2, PrivacyPolicyDeclined = 3 }
    public enum SpeechRecognitionConfidence { High = 0, Medium = 1, Low = 2, Rejected = 3 }

    public sealed class SpeechGrammarSet
    {
        /// <summary>
        /// Nothing is stored here, so grammars have no effect on what is heard; on the phone they
        /// shape recognition.
        /// </summary>
        public void AddGrammarFromPredefinedType(string key, SpeechPredefinedGrammar predefinedGrammarType) { }
        public void AddGrammarFromList(string key, IEnumerable<string> phrases) { }
    }

    public sealed class SpeechRecognizer
    {
        public SpeechGrammarSet Grammars { get; } = new SpeechGrammarSet();
    }

    public sealed class SpeechRecognizerUISettings
    {
        public bool ReadoutEnabled { get; set; }
        public string ExampleText { get; set; }
    }

    public sealed class SpeechRecognitionResult
    {
        internal SpeechRecognitionResult(string text) { Text = text; }
        public string Text { get; private set; }
        /// <summary>
        /// This is always High in this stub, while the phone reports how sure the recognizer was.
        /// </summary>
        public SpeechRecognitionConfidence TextConfidence { get { return SpeechRecognitionConfidence.High; } }
    }

    public sealed class SpeechRecognitionUIResult
    {
        internal SpeechRecognitionUIResult(SpeechRecognitionUIStatus status, SpeechRecognitionResult result) { ResultStatus = status; RecognitionResult = result; }
        public SpeechRecognitionUIStatus ResultStatus { get; private set; }
        public SpeechRecognitionResult RecognitionResult { get; private set; }
    }

    public sealed class SpeechRecognizerUI
    {
        public SpeechRecognizer Recognizer { get; } = new SpeechRecognizer();
        public SpeechRecognizerUISettings Settings { get; } = new SpeechRecognizerUISettings();

        public IAsyncOperation<SpeechRecognitionUIResult> RecognizeWithUIAsync()
        {
            // There is no UI or microphone: the next queued host answer is the heard text, and an
            // empty queue counts as cancel.
            string heard = Handset.ChooserResults.Count > 0 ? Handset.ChooserResults.Dequeue() : "cancel";
            Handset.Print("listen", heard == "cancel" ? "cancelled" : "heard \"" + heard + "\"");
            SpeechRecognitionUIResult result = heard == "cancel"
                ? new SpeechRecognitionUIResult(SpeechRecognitionUIStatus.Cancelled, null)
                : new SpeechRecognitionUIResult(SpeechRecognitionUIStatus.Succeeded, new SpeechRecognitionResult(heard));
            return Task.FromResult(result).AsAsyncOperation();
        }
    }
}

namespace Windows.Phone.Speech.Synthesis
{
    public sealed class SpeechSynthesizer
    {
        public IAsyncAction SpeakTextAsync(string text)
        {
            Handset.Print("speech", text);
            return Task.CompletedTask.AsAsyncAction();
        }
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>The phone opens the app that handles the URI.</summary>
        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            Handset.Print("launch", uri.ToString());
            return Task.FromResult(true).AsAsyncOperation();
        }
    }
}
