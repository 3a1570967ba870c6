/*
 * Holds four strings for one list row (image path, action, description and id), with no logic or
 * validation.
 */
namespace DalvoNor.HelperClasses
{
    public class ListItemFavHist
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

        public string m_ID
        {
            get;
            set;
        }
    }
}
