/*
 * Runs a live clock for a CarDashboard. The constructor starts a dispatcher timer at once, and
 * each tick writes the current local time and date into the dashboard's two text blocks.
 */
#pragma warning disable 1591

namespace NFCToolkit.Helpers
{
    using Microsoft.Phone.Controls;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public class Clock
    {
        private System.Windows.Threading.DispatcherTimer dispatcherTimer;
        CarDashboard cardashboard;

        public Clock(CarDashboard cardashboard)
        {
            this.cardashboard = cardashboard;
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // A one-second interval keeps the seconds shown in the time text current.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();
        }

        /// <summary>
        /// Dispatcher timer ticks run on the UI thread, so the text blocks can be set directly.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;

            // "H" gives the hour in 24-hour form without a leading zero, so 9:05:03 PM shows as
            // 21:05:03.
            cardashboard.TimeTextBlock.Text = now.ToString(@"H:mm:ss");     // -------------- Set textBlock Time
            // Two lines: the full weekday name, then the culture's short date.
            cardashboard.DateTextBlock.Text = String.Format("{0}\n{1}",
                                                            now.ToString("dddd"),        // day of week as string
                                                            now.ToString("d")); // -------------- Set textBlock Date
        }

    }
}
#pragma warning restore 1591
