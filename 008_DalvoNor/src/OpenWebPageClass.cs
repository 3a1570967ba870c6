/*
 * Holds a page title and address as two strings; the class is internal to the assembly and does no
 * validation.
 */
namespace DalvoNor
{
    class OpenWebPageClass
    {
        public string m_TitleWebPage
        {
            get;
            set;
        }

        public string m_UriWebPage
        {
            get;
            set;
        }
    }
}
