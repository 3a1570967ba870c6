/*
 * Holds one list entry as six strings passed to the constructor. The action is stored as a
 * resource key and only turned into display text when m_Action is read, by a lookup in the
 * application's resources.
 */
namespace DalvoNor.FavouriteHistoryClasses
{
    using DalvoNor.Resources;

    public class FavoriteHistoryClass
    {
        /// <summary>
        /// The arguments come in the order action, icon path, category, description, tag size, id,
        /// so category comes before description.
        /// </summary>
        public FavoriteHistoryClass(string act, string icop, string categ, string desc, string tagS, string Id)
        {
            _act = act;
            m_IconPath = icop;
            m_Description = desc;
            m_Category = categ;
            m_TagSize = tagS;
            m_TagID = Id;
        }

        public string _act;

        /// <summary>
        /// The getter looks up _act on every read, and ResourceManager.GetString returns null for
        /// an unknown key. The setter stores the raw key, so reading back after a set gives the
        /// looked-up text, not the value that was assigned.
        /// </summary>
        public string m_Action
        {
            get
            {
                return AppResources.ResourceManager.GetString(_act);
            }

            set
            {
                _act = value;
            }
        }

        public string m_Description
        {
            get;
            set;
        }

        public string m_Category
        {
            get;
            set;
        }

        public string m_IconPath
        {
            get;
            set;
        }

        public string m_TagSize
        {
            get;
            set;
        }

        public string m_TagID
        {
            get;
            set;
        }
    }
}
