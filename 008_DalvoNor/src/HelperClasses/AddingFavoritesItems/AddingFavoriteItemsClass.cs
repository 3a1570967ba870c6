/*
 * Bindable data for a row that shows two favourite items side by side, left and right, each with
 * image path, time, title, border colour and a further string. The derived class changes only the
 * titles: it treats an assigned title as a resource key and stores the localised text instead.
 */
using DalvoNor.Resources;
using System.Text;

namespace DalvoNor.HelperClasses.AddingFavoritesItems
{
    class ToDerivedFavoriteItemsClass
    {
        //Left side Item
        public string fav_ImgPathL
        {
            get;
            set;
        }
        public string fav_TimePathL
        {
            get;
            set;
        }
        public virtual string fav_TitleL
        {
            get;
            set;
        }
        public string fav_BorderColorL
        {
            get;
            set;
        }
        public string fav_DL
        {
            get;
            set;
        }


        //Right side Item
        public string fav_ImgPathR
        {
            get;
            set;
        }
        public string fav_TimePathR
        {
            get;
            set;
        }
        public virtual string fav_TitleR
        {
            get;
            set;
        }
        public string fav_BorderColorR
        {
            get;
            set;
        }
        public string fav_DR
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Setting fav_TitleL or fav_TitleR to a key stores ResourceManager.GetString(key). Reading it
    /// back returns that translated text, not the key. An unknown key stores null, and a null key
    /// throws ArgumentNullException.
    /// </summary>
    class AddingFavoriteItemsClass : ToDerivedFavoriteItemsClass
    {
        private string tr;
        private string tl;
        public override string fav_TitleR
        {

            get
            {
                return tr;
            }
            set
            {
                tr = (string)AppResources.ResourceManager.GetString(value);
            }
        }

        public override string fav_TitleL
        {
            get { return tl; }
            set
            {
                tl =(string) AppResources.ResourceManager.GetString(value);
            }
        }

        

        
    }



}
