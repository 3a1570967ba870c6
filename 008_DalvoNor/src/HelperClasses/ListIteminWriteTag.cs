/*
 * Holds five strings for one list row. m_Bytes and m_BorderItemColor are strings too, so any
 * numeric or colour conversion happens in the code that sets or reads them.
 */
namespace DalvoNor.HelperClasses
{
    public class ListIteminWriteTag
    {
        public string m_ImagePath
        {
            get;
            set;
        }

        public string m_Action
        {
            get;
            set;
        }

        public string m_Description
        {
            get;
            set;
        }

        public string m_Bytes
        {
            get;
            set;
        }

        public string m_BorderItemColor
        {
            get;
            set;
        }
    }
}
