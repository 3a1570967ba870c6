/*
 * Plain data holder for one calendar appointment, with no logic of its own.
 */
using System;

namespace NFCToolkit
{
    public class AppointmentItem
    {
        public string Subject { get; set; }
        /// <summary>
        /// Start and end each exist as text and as a DateTime; nothing here keeps each pair in
        /// step.
        /// </summary>
        public string Start { get; set; }
        public DateTime StartDateTime { get; set; }
        public string End { get; set; }
        public DateTime EndDateTime { get; set; }
        public string Details { get; set; }
        public string Location { get; set; }
        public bool isAllDayEvent { get; set; }
        public string AccountName { get; set; }
    }
}
