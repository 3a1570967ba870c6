namespace NdefLibrary.Ndef
{
    /// <summary>
    /// An e-mail to send: a mailto smart URI with the address, subject and body.
    /// </summary>
    public class RsmailRecord : NdefMailtoRecord
    {
        public string Email
        {
            get { return Address; }
            set { Address = value; }
        }

        public string EmailSubject
        {
            get { return Subject; }
            set { Subject = value; }
        }

        public string EmailBody
        {
            get { return Body; }
            set { Body = value; }
        }
    }
}
