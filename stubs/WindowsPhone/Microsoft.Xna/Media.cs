// Stand-in of Microsoft.Xna.Framework.Media: the phone's music library (a few songs) and its player, which prints what it plays and keeps playing while the app restarts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PhoneStandIn;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped = 0, Playing = 1, Paused = 2 }

    public sealed class Artist
    {
        internal Artist(string name) { Name = name; }
        public string Name { get; private set; }
        public override string ToString() { return Name; }
    }

    public sealed class Genre
    {
        internal Genre(string name) { Name = name; }
        public string Name { get; private set; }
        public override string ToString() { return Name; }
    }

    public sealed class Song
    {
        internal Song(string name, string artist, string genre) { Name = name; Artist = new Artist(artist); Genre = new Genre(genre); }
        public string Name { get; private set; }
        public Artist Artist { get; private set; }
        public Genre Genre { get; private set; }
        public override string ToString() { return Name; }
    }

    public sealed class SongCollection : IEnumerable<Song>
    {
        private readonly List<Song> songs;
        internal SongCollection(IEnumerable<Song> songs) { this.songs = songs.ToList(); }
        public int Count { get { return songs.Count; } }
        public Song this[int index] { get { return songs[index]; } }
        public IEnumerator<Song> GetEnumerator() { return songs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class MediaLibrary : IDisposable
    {
        /// <summary>
        /// Every library holds these same three songs, on any phone, where the real MediaLibrary
        /// lists the user's own music.
        /// </summary>
        private static readonly Song[] OnThePhone =
        {
            new Song("Morning Light", "The Northern Lakes", "Pop"),
            new Song("Harbour Blues", "Ann Lee", "Blues"),
            new Song("Kantele", "Forest Choir", "Folk"),
        };

        public SongCollection Songs { get { return new SongCollection(OnThePhone); } }
        public void Dispose() { }
    }

    public static class MediaPlayer
    {
        private static List<Song> queue = new List<Song>();
        private static MediaState state;
        private static string phone;

        /// <summary>The player belongs to the phone: it keeps playing while the app restarts, and a new phone starts stopped.</summary>
        public static MediaState State
        {
            get
            {
                if (phone != Handset.StorageFolder) { phone = Handset.StorageFolder; state = MediaState.Stopped; queue = new List<Song>(); }
                return state;
            }
            private set { phone = Handset.StorageFolder; state = value; }
        }

        public static void Play(Song song)
        {
            // Nothing sounds or advances here: only the queue, the state and a printed line
            // change. This stub also plays without the FrameworkDispatcher.Update that the phone's
            // XNA player needs first.
            queue = new List<Song> { song };
            State = MediaState.Playing;
            Handset.Print("music", "playing \"" + song.Name + "\"");
        }

        public static void Play(SongCollection songs)
        {
            queue = songs.ToList();
            State = MediaState.Playing;
            Handset.Print("music", "playing " + songs.Count + " songs from \"" + songs[0].Name + "\"");
        }

        public static void Pause()
        {
            if (State != MediaState.Playing) return;
            State = MediaState.Paused;
            Handset.Print("music", "paused");
        }

        public static void Resume()
        {
            if (State != MediaState.Paused) return;
            State = MediaState.Playing;
            Handset.Print("music", "resumed");
        }

        public static void Stop()
        {
            State = MediaState.Stopped;
            Handset.Print("music", "stopped");
        }
    }
}
