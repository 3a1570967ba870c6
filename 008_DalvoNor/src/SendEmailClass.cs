/*
 * Holds an address, body and subject for an email as three plain strings with no checks; the class
 * is internal to the assembly.
 */
namespace DalvoNor
{
    class SendEmailClass
    {
        public string m_EmailAddress
        {
            get;
            set;
        }

        public string m_EmailBody
        {
            get;
            set;
        }

        public string m_EmailSubject
        {
            get;
            set;
        }
    }
}
