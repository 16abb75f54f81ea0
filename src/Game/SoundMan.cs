/*
 * Plays one-shot effects and looping music from clips loaded out of Resources by key, with sound
 * and music each switched on or off by a flag kept in PlayerPrefs. Both audio sources sit on one
 * GameObject, made on the first play and kept across scene loads, and loaded clips are cached by
 * key. A delayed play is handed to UIMan's Delay and comes back with zero delay, so the on/off
 * check runs again when the time is up.
 */
using System.Collections.Generic;
using SYROTO;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Sound effects and music from Resources clips; the on/off choices are kept in PlayerPrefs.
    /// </summary>
    public class SoundMan : GSingleton<SoundMan>
    {
        public class SFXKeys
        {
            public readonly string Fire = "sound/sfx_fire";
            public readonly string Merge = "sound/sfx_merge";
            public readonly string EndTurn = "sound/sfx_end_turn";
            public readonly string FinishTarget = "sound/sfx_finish_target";
            public readonly string Hammer = "sound/sfx_hammer";
            public readonly string HammerBg = "sound/sfx_hammer_bg";
            public readonly string Bomb = "sound/sfx_bomb";
            public readonly string SuperRedPacket = "sound/sfx_super_red_packet";

            /// <summary>
            /// Gives "sound/sfx_combo_3" for combo 3; combo is not range-checked, so a missing clip
            /// just plays nothing.
            /// </summary>
            public string ComboVoicePath(int combo)
            {
                return $"sound/sfx_combo_{combo}";
            }
        }

        private const string K_SOUND = "sound_enabled";
        private const string K_MUSIC = "music_enabled";

        public readonly SFXKeys SFX = new SFXKeys();

        private AudioSource _music;
        private AudioSource _effect;
        private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

        public bool SoundEnabled
        {
            // A flag never written reads as 1, so sound starts on.
            get => PlayerPrefs.GetInt(K_SOUND, 1) == 1;
            set
            {
                // Written to disk at once rather than waiting for the player to save PlayerPrefs.
                PlayerPrefs.SetInt(K_SOUND, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool MusicEnabled
        {
            get => PlayerPrefs.GetInt(K_MUSIC, 1) == 1;
            set
            {
                PlayerPrefs.SetInt(K_MUSIC, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public string GetBGMKey(string name)
        {
            return "music/" + name;
        }

        private void EnsureSources()
        {
            // Only _music is tested because both sources are always made together.
            if (_music == null)
            {
                var go = new GameObject("SoundMan");
                Object.DontDestroyOnLoad(go);
                _music = go.AddComponent<AudioSource>();
                _music.loop = true;
                // Effects use PlayOneShot on this second source, so they can overlap without
                // cutting off the music.
                _effect = go.AddComponent<AudioSource>();
            }
        }

        private AudioClip GetClip(string key)
        {
            // A key cached as null, or whose clip was destroyed, is loaded again on each call.
            if (!_clips.TryGetValue(key, out var clip) || clip == null)
            {
                clip = Resources.Load<AudioClip>(key);
                _clips[key] = clip;
            }
            return clip;
        }

        /// <summary>
        /// Plays a one-shot effect after delay seconds, at the given pitch; nothing while sound is
        /// off.
        /// </summary>
        public void Play(string key, float delay = 0, float pitch = 1)
        {
            if (!SoundEnabled)
            {
                return;
            }
            if (delay > 0)
            {
                // Turning sound off during the delay still stops the effect, because the re-entry
                // checks SoundEnabled again.
                UIMan.Instance.Delay(delay, () => Play(key, 0, pitch));
                return;
            }
            EnsureSources();
            var clip = GetClip(key);
            if (clip != null)
            {
                _effect.pitch = pitch;
                _effect.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// Loops the music clip, after delay seconds; nothing while music is off.
        /// </summary>
        public void PlayMusic(string key, float delay = 0)
        {
            if (!MusicEnabled)
            {
                return;
            }
            if (delay > 0)
            {
                UIMan.Instance.Delay(delay, () => PlayMusic(key, 0));
                return;
            }
            EnsureSources();
            _music.clip = GetClip(key);
            _music.Play();
        }

        public void StopMusic()
        {
            // Stays null until music or an effect has played once.
            if (_music != null)
            {
                _music.Stop();
            }
        }
    }
}
