/*
 * Supplies the fixed menu content for the main pages: LoadData fills four tile lists (read, write,
 * settings and music) with hard-coded titles and asset paths, then sets IsDataLoaded. All four
 * lists stay null until LoadData has run. The class also carries a shared newtag field, which the
 * tag data page uses as its DataContext.
 */
using System.Collections.Generic;


namespace nfc_Commander.ViewModels
{
    public class MainViewModel
    {
        /// <summary>
        /// Tag shared between pages: tagdata's OnNavigatedTo binds to it when that page has no
        /// DataContext. Nothing in this class assigns it, so it is null until some caller sets it.
        /// </summary>
        public NFCtag newtag;

        public List<Tile> ReadItems { get; set; }
        public List<Tile> WriteItems { get; set; }
        public List<Tile> SettingsItems { get; set; }
        public List<Tile> MusicItems { get; set; }

        /// <summary>
        /// Becomes true only as LoadData's last step, after all four lists exist.
        /// </summary>
        public bool IsDataLoaded { get; set; }

        /// <summary>
        /// Builds new lists on every call and replaces the old ones, so a caller still holding an
        /// earlier list keeps its old instance. Calling it twice is harmless but allocates again.
        /// </summary>
        public void LoadData()
        {
            this.ReadItems = CreateReadItems();
            this.WriteItems = CreateWriteItems();
            this.SettingsItems = CreateSettingsItems();
            this.MusicItems = CreateMusicItems();
            this.IsDataLoaded = true;
            
        }


        /// <summary>
        /// Returns five music tiles; every entry uses the same image path, so only the titles tell
        /// them apart.
        /// </summary>
        private List<Tile> CreateMusicItems()
        {
            List<Tile> list = new List<Tile>();
            list.Add(new Tile() { Title = "nokia music launcher", ImagePath = "/Assets/myTiles/music.png" });
            list.Add(new Tile() { Title = "play artist mix", ImagePath = "/Assets/myTiles/music.png" });
            list.Add(new Tile() { Title = "show artist details", ImagePath = "/Assets/myTiles/music.png" });
            list.Add(new Tile() { Title = "gigs around me", ImagePath = "/Assets/myTiles/music.png" });
            list.Add(new Tile() { Title = "show mixes", ImagePath = "/Assets/myTiles/music.png" });

            return list;
        }

        /// <summary>
        /// Returns seven settings tiles, each with its own icon path; the location entry uses
        /// location.round.png, not the location.png used in the write list.
        /// </summary>
        private List<Tile> CreateSettingsItems()
        {
            List<Tile> list = new List<Tile>();
            list.Add(new Tile() { Title = "airplane mode", ImagePath = "/Assets/myTiles/plane.png" });
            list.Add(new Tile() { Title = "bluetoooth", ImagePath = "/Assets/myTiles/bluetooth.png" });
            list.Add(new Tile() { Title = "cellular", ImagePath = "/Assets/myTiles/cellular.png" });
            list.Add(new Tile() { Title = "email and accounts", ImagePath = "/Assets/myTiles/email.png" });
            list.Add(new Tile() { Title = "location", ImagePath = "/Assets/myTiles/location.round.png" });
            list.Add(new Tile() { Title = "lockscreen", ImagePath = "/Assets/myTiles/lock.png" });
            list.Add(new Tile() { Title = "wifi", ImagePath = "/Assets/myTiles/wifi.png" });

            return list;
        }
        
        /// <summary>
        /// Returns nine write tiles; email.png and music.png are shared with the settings and music
        /// lists.
        /// </summary>
        private List<Tile> CreateWriteItems()
        {
            List<Tile> list = new List<Tile>();
            list.Add(new Tile() { Title = "simple text", ImagePath = "/Assets/myTiles/simpletext.png" });
            list.Add(new Tile() { Title = "location", ImagePath = "/Assets/myTiles/location.png" });
            list.Add(new Tile() { Title = "app launcher", ImagePath = "/Assets/myTiles/applaunch.png" });
            list.Add(new Tile() { Title = "email someone", ImagePath = "/Assets/myTiles/email.png" });
            list.Add(new Tile() { Title = "send sms", ImagePath = "/Assets/myTiles/sendsms.png" });
            list.Add(new Tile() { Title = "make a call", ImagePath = "/Assets/myTiles/phone.png" });
            list.Add(new Tile() { Title = "open web link", ImagePath = "/Assets/myTiles/web.png" });
            list.Add(new Tile() { Title = "windows phone settings", ImagePath = "/Assets/myTiles/settings.png" });
            list.Add(new Tile() { Title = "nokia music", ImagePath = "/Assets/myTiles/music.png" });

            return list;
        }

        /// <summary>
        /// Returns three read tiles, the shortest of the four lists.
        /// </summary>
        private List<Tile> CreateReadItems()
        {
            List<Tile> list = new List<Tile>();
            list.Add(new Tile() { Title = "tag information", ImagePath = "/Assets/myTiles/info.png" });
            list.Add(new Tile() { Title = "data in the tag", ImagePath = "/Assets/myTiles/data.png" });
            list.Add(new Tile() { Title = "raw data", ImagePath = "/Assets/myTiles/rawdata.png" });

            return list;
        }

    }
}
