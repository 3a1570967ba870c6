// Stand-in of the phone itself: the state the host drives (network, queued answers, output) for the Windows Phone stand-in.
using System;
using System.Collections.Generic;

namespace PhoneStandIn
{
    /// <summary>What the host sets and reads: the phone's output lines, queued answers and device state.</summary>
    public static partial class Handset
    {
        /// <summary>Receives each line the phone shows or does: (what, text).</summary>
        public static Action<string, string> Output = (what, text) => Console.WriteLine(what + " " + text);
        public static readonly Queue<string> MessageBoxAnswers = new Queue<string>();
        public static readonly Queue<string> ChooserResults = new Queue<string>();
        public static bool WifiEnabled = true;
        public static string WifiName = "HomeWlan";
        public static double? Latitude, Longitude;
        public static bool Terminated;

        public static void Print(string what, string text)
        {
            Output?.Invoke(what, text);
        }

        /// <summary>Clears every piece of state so the next app starts as on a fresh phone.</summary>
        public static void Reset()
        {
            MessageBoxAnswers.Clear();
            ChooserResults.Clear();
            Terminated = false;
            ResetHandlers?.Invoke();
        }

        public static event Action ResetHandlers;
    }
}
