/*
 * Holds a phone number and message text as two strings with no checks; the class is internal.
 */
namespace DalvoNor
{
    class SendTextMessageClass
    {
        public string m_PhoneNumber
        {
            get;
            set;
        }

        public string m_TextMessage
        {
            get;
            set;
        }
    }
}
