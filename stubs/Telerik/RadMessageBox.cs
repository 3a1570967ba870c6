// Stand-in of Telerik's RadMessageBox: prints the box like the phone's MessageBox and answers from the host's queue (OK by default).
using System.Threading.Tasks;
using System.Windows;
using PhoneStandIn;

namespace Telerik.Windows.Controls
{
    public enum MessageBoxButtons { OK, OKCancel, YesNo, YesNoCancel }

    public class MessageBoxClosedEventArgs
    {
        /// <summary>The button's text; null when the box was closed without a button (back key).</summary>
        public object ClickedButton { get; internal set; }
        public int ButtonIndex { get; internal set; }
    }

    public static class RadMessageBox
    {
        public static Task<MessageBoxClosedEventArgs> ShowAsync(string content, string title)
        {
            return Show(title, content, MessageBoxButtons.OK);
        }

        public static Task<MessageBoxClosedEventArgs> ShowAsync(string content, string title, MessageBoxButtons buttons)
        {
            return Show(title, content, buttons);
        }

        public static Task<MessageBoxClosedEventArgs> ShowAsync(string content, MessageBoxButtons buttons)
        {
            return Show(null, content, buttons);
        }

        public static Task<MessageBoxClosedEventArgs> ShowAsync(string title, MessageBoxButtons buttons, string message)
        {
            return Show(title, message, buttons);
        }

        public static Task<MessageBoxClosedEventArgs> ShowAsync(string title, MessageBoxButtons buttons, string message, string checkBoxContent,
            bool isCheckBoxChecked, bool vibrate, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            return Show(title, message, buttons);
        }

        /// <summary>The host's next answer picks a button: ok is the first, cancel the last of two or more
        /// (else the back key), N the button at N; the result comes back on the UI thread once the box closes.</summary>
        private static Task<MessageBoxClosedEventArgs> Show(string title, string content, MessageBoxButtons buttons)
        {
            string[] names = buttons == MessageBoxButtons.OK ? new[] { "ok" } : buttons == MessageBoxButtons.OKCancel ? new[] { "ok", "cancel" }
                : buttons == MessageBoxButtons.YesNo ? new[] { "yes", "no" } : new[] { "yes", "no", "cancel" };
            string answer = Handset.MessageBoxAnswers.Count > 0 ? Handset.MessageBoxAnswers.Dequeue() : "ok";
            int index = answer == "ok" || answer == "yes" ? 0 : answer == "no" ? 1 : answer == "cancel" ? (names.Length > 1 ? names.Length - 1 : -1)
                : int.TryParse(answer, out int n) && n >= 0 && n < names.Length ? n : -1;
            MessageBoxClosedEventArgs result = new MessageBoxClosedEventArgs { ButtonIndex = index, ClickedButton = index < 0 ? null : names[index] };
            Handset.Print("messagebox", (string.IsNullOrEmpty(title) ? "" : title + ": ") + content + " -> " + (index < 0 ? "back" : names[index]));
            TaskCompletionSource<MessageBoxClosedEventArgs> closed = new TaskCompletionSource<MessageBoxClosedEventArgs>();
            Deployment.Current.Dispatcher.BeginInvoke(() => closed.SetResult(result));
            return closed.Task;
        }
    }
}
