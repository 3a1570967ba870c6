using System;


namespace NfcInteractor.Nfc
{
    /// <summary>
    /// Exception type which can be used while debugging.
    /// </summary>
    public class NfcException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NfcException() : base() { }


        /// <summary>
        /// Constructor with message specified.
        /// </summary>
        public NfcException(String message) : base(message) { }


        /// <summary>
        /// Constructor with inner exception specified.
        /// </summary>
        public NfcException(String message, Exception inner) : base(message, inner) { }
    }
}
