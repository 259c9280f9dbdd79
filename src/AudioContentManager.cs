/*
 * Loads songs and sound effects through a shared ContentManager, stores them under caller-chosen
 * names, and plays them by name. The most recently constructed instance is published through the
 * static Instance, which is how other classes reach it. ImportSong and ImportEffect fill the two
 * dictionaries that PlayMusic and PlayEffect later look up. Music goes through the global
 * MediaPlayer, while effects are played directly as SoundEffect instances. The volume methods set
 * MediaPlayer and SoundEffect master volume together.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace LudumDare41
{
    public class AudioContentManager
    {
        private readonly ContentManager _content;

        /// <summary>
        /// Keyed by the name given to ImportSong; Add throws ArgumentException if the same name is
        /// imported twice.
        /// </summary>
        public Dictionary<string, Song> Music;
        public Dictionary<string, SoundEffect> Effects;

        private Song _currentSong;

        /// <summary>
        /// Set by the constructor, so constructing a second manager replaces the one other classes
        /// see.
        /// </summary>
        public static AudioContentManager Instance { get; private set; }

        public bool LoopMusic { get; set; }
        
        public AudioContentManager(ContentManager contentManager, bool loopMusic = false)
        {
            Music = new Dictionary<string, Song>();
            Effects = new Dictionary<string, SoundEffect>();

            _content = contentManager;
            LoopMusic = loopMusic;

            Instance = this;
        }

        public void Update(float deltaTime)
        {
            if (LoopMusic)
            {
                if (_currentSong != null)
                {
                }
            }
        }

        public void ImportSong(string name,string songPath)
        {
            // Load throws ContentLoadException itself when the asset is missing, so the null check
            // below is reached only if Load returns null.
            var song = _content.Load<Song>(songPath);

            if (song == null)
                throw new ContentLoadException("Failed to load song file." + songPath);
            
            Music.Add(name, song);
        }

        public void ImportEffect(string name, string effectPath)
        {
            var sound = _content.Load<SoundEffect>(effectPath);

            if(sound == null)
                throw new ContentLoadException("Failed to load sound effect file."+effectPath);
            
            Effects.Add(name, sound);
        }

        public void PlayMusic(string song)
        {
            // A song that is already playing is stopped first, so the requested song replaces it
            // rather than being ignored.
            if (MediaPlayer.State == MediaState.Playing)
                MediaPlayer.Stop();

            if (MediaPlayer.State != MediaState.Playing)
            {
                // An indexer lookup, so a name never passed to ImportSong throws
                // KeyNotFoundException.
                MediaPlayer.Play(Music[song]);
                // The song repeats when LoopMusic is set.
                MediaPlayer.IsRepeating = LoopMusic;
            }
        }

        public void StopMusic()
        {
            if (MediaPlayer.State == MediaState.Playing)
                MediaPlayer.Stop();
        }

        public void PlayEffect(string effectName)
        {
            // Throws KeyNotFoundException for a name never passed to ImportEffect.
            var effect = Effects[effectName];
            effect.Play();
        }

        public void Dispose()
        {
            foreach (var song in Music.Values)
            {
                song.Dispose();
            }

            // Both dictionaries are emptied after disposal, so later lookups by name fail instead
            // of returning disposed assets.
            Music.Clear();

            foreach (var sounds in Effects.Values)
            {
                sounds.Dispose();
            }

            Effects.Clear();
        }

        //set the volume to whatever volume we pass in
        public void SetVolume(float level)
        {
            MediaPlayer.Volume = level;
            SoundEffect.MasterVolume = level;
        }

        public void ToggleVolume()
        {
            //if volume is above 0, set it to 0
            if (MediaPlayer.Volume > 0)
            {
                SoundEffect.MasterVolume = 0.0f;
                MediaPlayer.Volume = 0.0f;
            }
            else
            {
                SoundEffect.MasterVolume = 0.2f;
                MediaPlayer.Volume = 0.2f;
            }

        }



    }
}
